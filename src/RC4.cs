/*
 * RC4 stream cipher with separate receive and send states. Init builds a state for one direction
 * from a key, and Works XORs a buffer in place with that direction's keystream, returning false
 * and leaving the data unchanged when the direction has no key. Reset only clears the two ready
 * flags, which turns both directions back into pass-through until Init runs again.
 */
using System.Net.Sockets;
using UnityEngine;

public class RC4
{
    protected RC4_Key Rec_RC4Key;
    protected bool Rec_RC4KeyInit = false;

    protected RC4_Key Send_RC4Key;
    protected bool Send_RC4KeyInit = false;


    #region RC4 KeyInit

    public static void Swap(ref byte a, ref byte b)
    {
        byte temp = a;
        a = b;
        b = temp;
    }

    public void Init(byte[] pszKey, int nKeyLen, RC4WorkType wType)
    {
        if (wType == RC4WorkType.Rcv)
        {
            // The key is scheduled, then encrypted in place with its own keystream, which changes
            // pszKey, and the state is rebuilt from the encrypted bytes. The last two steps use 4
            // bytes whatever nKeyLen is.
            Rec_RC4KeyInit = Init(pszKey, nKeyLen, ref Rec_RC4Key);
            if (Rec_RC4KeyInit)
            {
                Rec_RC4KeyInit = Works(pszKey, 4, ref Rec_RC4Key);
                if (Rec_RC4KeyInit)
                {
                    Rec_RC4KeyInit = Init(pszKey, 4, ref Rec_RC4Key);
                }
            }
        }
        else
        {
            Send_RC4KeyInit = Init(pszKey, nKeyLen, ref Send_RC4Key);
            if (Send_RC4KeyInit)
            {
                Send_RC4KeyInit = Works(pszKey, 4, ref Send_RC4Key);
                if (Send_RC4KeyInit)
                {
                    Send_RC4KeyInit = Init(pszKey, 4, ref Send_RC4Key);
                }
            }
        }
    }

    protected bool Init(byte[] pszKey, int nKeyLen, ref RC4_Key key)
    {
        if (pszKey == null || nKeyLen < 1)
        {
            return false;
        }

        // Key length is capped at 256, the size of the state table.
        nKeyLen = (nKeyLen > 256) ? 256 : nKeyLen;

        key.bySTab = new byte[256];
        for (int i = 0; i < 256; i++)
        {
            key.bySTab[i] = (byte)i;
        }
        key.byIt = 0;
        key.byJt = 0;
        byte nIteratorKey = 0;
        byte temp = 0;
        for (int nIteratorBox = 0; nIteratorBox < 256; nIteratorBox++)
        {
            // temp is a byte, so the running sum wraps modulo 256 and is always a valid table
            // index.
            temp += (byte)(pszKey[nIteratorKey] + key.bySTab[nIteratorBox]);
            RC4.Swap(ref key.bySTab[nIteratorBox], ref key.bySTab[temp]);
            nIteratorKey = (byte)((nIteratorKey + 1) % nKeyLen);
        }

        return true;
    }

    #endregion

    #region  RC4 Works

    public bool Works(byte[] pbyData, int bufferLength, RC4WorkType wType)
    {
        if (wType == RC4WorkType.Rcv)
        {
            if (Rec_RC4KeyInit)
            {
                return Works(pbyData, bufferLength, ref Rec_RC4Key);
            }
        }
        else
        {
            if (Send_RC4KeyInit)
            {
                return Works(pbyData, bufferLength, ref Send_RC4Key);
            }
        }
        return false;
    }



    protected bool Works(byte[] pbyData, int bufferLength, ref RC4_Key Key)
    {
        if (pbyData == null || bufferLength < 0)
        {
            return false;
        }
        for (int i = 0; i < bufferLength; ++i)
        {
            // byIt and byJt are bytes and wrap at 256, and the state carries over between calls,
            // so consecutive buffers continue one keystream.
            Key.byIt++;
            Key.byJt += Key.bySTab[Key.byIt];
            RC4.Swap(ref Key.bySTab[Key.byIt], ref Key.bySTab[Key.byJt]);
            // The index is computed in int and reduced modulo 256. For example, 200 + 100 = 300
            // gives 44.
            pbyData[i] ^= (Key.bySTab[(Key.bySTab[Key.byIt] + Key.bySTab[Key.byJt]) % 256]);
        }
        return true;

    }

    #endregion

    public void Reset()
    {
        Rec_RC4KeyInit = false;
        Send_RC4KeyInit = false;
    }
}
