/*
 * Binary buffer for the network protocol, where integers are big-endian and strings carry a 16-bit
 * byte-count prefix. One constructor makes a read-only view over a slice of received bytes, the
 * other an expandable write buffer; each instance has only a reader or only a writer, so it serves
 * one direction. GetData finalizes a write buffer by storing its total length in the first two
 * bytes.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

public class DataStream
{
    MemoryStream stream;
    BinaryReader reader;
    BinaryWriter writer;

    public DataStream(byte[] data, int offset, int size)
    {
        stream = new MemoryStream(data, offset, size, false);
        reader = new BinaryReader(stream);
    }

    public DataStream()
    {
        stream = new MemoryStream();
        writer = new BinaryWriter(stream);
    }

    public Int16 ReadInt16()
    {
        Int16 data = IPAddress.NetworkToHostOrder(reader.ReadInt16());
        return data;
    }

    public Int32 ReadInt32()
    {
        Int32 data = IPAddress.NetworkToHostOrder(reader.ReadInt32());
        return data;
    }

    public Int64 ReadInt64()
    {
        Int64 data = IPAddress.NetworkToHostOrder(reader.ReadInt64());
        return data;
    }

    public float ReadFloat()
    {
        // Floats have no NetworkToHostOrder overload, so the four bytes are reversed by hand,
        // mirroring WriteFloat.
        byte[] data = reader.ReadBytes(4);
        Array.Reverse(data);
        float val = BitConverter.ToSingle(data, 0);
        return val;
    }

    public string ReadString()
    {
        // The prefix counts UTF-8 bytes, not characters; ReadBytes returns fewer bytes if the
        // buffer ends early.
        short len = IPAddress.NetworkToHostOrder(reader.ReadInt16());
        byte[] str = reader.ReadBytes(len);
        string result = Encoding.UTF8.GetString(str);
        return result;
    }

    public void WriteInt16(Int16 data)
    {
        Int16 val = IPAddress.HostToNetworkOrder(data);
        writer.Write(val);
    }

    public void WriteInt32(int data)
    {
        Int32 val = IPAddress.HostToNetworkOrder(data);
        writer.Write(val);
    }

    public void WriteInt64(Int64 data)
    {
        Int64 val = IPAddress.HostToNetworkOrder(data);
        writer.Write(val);
    }

    public void WriteFloat(float data)
    {
        byte[] val = BitConverter.GetBytes(data);
        Array.Reverse(val);
        stream.Write(val, 0, 4);
    }

    public void WriteDouble(double data)
    {
        byte[] val = BitConverter.GetBytes(data);
        Array.Reverse(val);
        stream.Write(val, 0, 8);
    }

    public void WriteString(string data)
    {
        // The prefix is the UTF-8 byte count, so "é" gives 2; as a signed 16-bit value it covers
        // at most 32767 bytes.
        byte[] chars = Encoding.UTF8.GetBytes(data);
        Int16 len = (Int16)chars.Length;
        Int16 l = IPAddress.HostToNetworkOrder(len);
        writer.Write(l);
        stream.Write(chars, 0, chars.Length);
    }

    public byte[] GetData()
    {
        // Seeking by 0 from Current returns the bytes written so far; a handshake with account
        // "ab" gives 2 length + 2 command + 2 prefix + 2 text = 8, stored over the placeholder.
        // The position is left just after the length field, so writes after this would overwrite
        // payload.
        Int16 len  = (Int16)writer.Seek(0, SeekOrigin.Current);
        Int16 l = IPAddress.HostToNetworkOrder(len);
        writer.Seek(0, SeekOrigin.Begin);
        writer.Write(l);
        byte[] data = stream.ToArray();
        return data;
    }

    public void Close()
    {
        // Null checks plus the resets below make a second Close a no-op.
        if (null != stream)
        {
            stream.Close();
        }
        if (null != reader)
        {
            reader.Close();
        }
        if (null != writer)
        {
            writer.Close();
        }
        stream = null;
        reader = null;
        writer = null;
    }

    public void Log(string message)
    {
    }
}
