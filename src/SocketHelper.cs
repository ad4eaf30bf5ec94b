using System;
using System.Text;
using System.Security.Cryptography;

using System.Net.Sockets;
using System.Net;

public class SocketHelper
{
    /// <summary>
    /// Convert addr and port to a key
    /// </summary>
    /// <param name="addr"></param>
    /// <param name="port"></param>
    /// <returns></returns>
    public static UInt64 GetKey(string addr, int port)
    {
        // Reads the first four address bytes as a UInt32 in machine byte order; an IPv6 address
        // contributes only those four.
        UInt64 IP = System.BitConverter.ToUInt32(System.Net.IPAddress.Parse(addr).GetAddressBytes(), 0);
        // IP value 1 with port 80 gives 65536 + 80 = 65616.
        return (IP << 16) + (UInt16)port;
    }

    /// <summary>
    /// convert a byte array to a string
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static string ToHexString(byte[] bytes)
    {
        string ret = string.Empty;

        if (bytes != null)
        {
            StringBuilder sb = new StringBuilder();
            // Bytes are written last to first: hex first, then decimal after a tab.
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                sb.Append(bytes[i].ToString("X2"));
            }
            sb.Append("\t");
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                sb.Append(bytes[i].ToString());
            }

            ret = sb.ToString();
        }

        return ret;
    }
}
