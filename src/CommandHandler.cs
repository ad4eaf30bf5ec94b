/*
 * Maps command codes to new message instances, runs the send sequence and reacts to received
 * messages.
 */
using UnityEngine;

public class CommandHandler
{
    static public CGMessage GetMessage(short cmd)
    {
        CGMessage message = null;
        switch (cmd)
        {
            // Codes not listed here, GC_LOGIN_RESULT included, leave message null and log an
            // error.
            case CommandType.CG_HANDSHAKE: message = new CGHandShake(); break;
            case CommandType.GC_HANDSHAKE: message = new GCHandShake(); break;
            case CommandType.CG_PLAYER_LOGIN: message = new CGPlayerLogin(); break;
        }

        if (message == null)
        {
            Debug.LogError("GetMessage:[" + cmd + "]");
        }

        return message;
    }

    static public void SendMessage(short cmd)
    {
        CGMessage message = CommandHandler.GetMessage(cmd);
        CommandHandler.SendMessage(message);
    }

    static public void SendMessage(CGMessage message)
    {
        // SetWrite must run first because it creates the stream the later steps write to; WriteUse
        // comes before Close because sending reads that stream.
        message.SetWrite();
        message.SetContent();
        message.Write();
        message.WriteUse();
        message.Close();
    }

    static public void receiveMessage(CGMessage message)
    {
        short cmd = message.GetCmdType();
        switch (cmd)
        {
            case CommandType.GC_HANDSHAKE:
                LoginStageEvent.OnSendLogin();
                break;
        }
    }
}
