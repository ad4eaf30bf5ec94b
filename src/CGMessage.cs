/*
 * Base message that wraps a DataStream for reading or writing. Sending runs SetWrite, SetContent,
 * Write, WriteUse, then Close. SetWrite lays down a zero length placeholder and the command code,
 * subclasses append payload through the Write helpers, and GetData patches in the total length
 * before the bytes go to the network manager. Receiving hands in a prepared stream through SetRead
 * and pulls fields with the Read helpers.
 */
using UnityEngine;
using System;

public class CGMessage
{
    protected DataStream _dataStream;
    public byte[] _data;

    public CGMessage()
    {
    }

    public void SetRead(DataStream dataStream)
    {
        _dataStream = dataStream;
    }

    virtual public bool Read()
    {
        return true;
    }


    virtual public void ReadUse()
    {
    }

    //发送方调用
    public void SetWrite()
    {
        // Dropping the cached bytes lets a reused message rebuild its data from the fresh stream.
        _data = null;
        _dataStream = new DataStream();
        _dataStream.WriteInt16(0);
        _dataStream.WriteInt16(GetCmdType());
    }

    virtual public void SetContent()
    {
    }

    virtual public bool Write()
    {
        return true;
    }

    virtual public short GetCmdType()
    {
        return 0;
    }

    public byte[] GetData()
    {
        // Cached, so repeated calls return the same array; DataStream.GetData rewrites the length
        // field and should run once, after all payload is written.
        if (null == _data)
        {
            _data = _dataStream.GetData();
        }

        return _data;
    }

    public void WriteUse()
    {
        GameMaster.Master.Net.SendMessage(GetData());
    }

    public short ReadInt16()
    {
        return _dataStream.ReadInt16();
    }

    public int ReadInt32()
    {
        return _dataStream.ReadInt32();
    }

    public Int64 ReadInt64()
    {
        return _dataStream.ReadInt64();
    }

    public float ReadFloat()
    {
        return _dataStream.ReadFloat();
    }

    public string ReadString()
    {
        return _dataStream.ReadString();
    }

    public void WriteInt16(Int16 data)
    {
        _dataStream.WriteInt16(data);
    }

    public void WriteInt32(int data)
    {
        _dataStream.WriteInt32(data);
    }

    public void WriteInt64(Int64 data)
    {
        _dataStream.WriteInt64(data);
    }

    public void WriteDouble(double data)
    {
        _dataStream.WriteDouble(data);
    }

    public void WriteFloat(float data)
    {
        _dataStream.WriteFloat(data);
    }

    public void WriteString(string data)
    { 
        _dataStream.WriteString(data);
    }

    public void Close()
    {
        _dataStream.Close();
    }
}
