using System;
using System.Runtime.InteropServices;

/// <summary>
/// Copies blittable structs to and from bytes in the host's memory layout (little-endian), which is
/// the wire layout of the pack heads and the gateway structs.
/// </summary>
public static class ByteUtil
{
    public static object BytesToStuct(byte[] bytes, Type type, int size)
    {
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.Copy(bytes, 0, ptr, size);
            return Marshal.PtrToStructure(ptr, type);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }

    public static byte[] StructToBytes(object obj, int size)
    {
        byte[] bytes = new byte[size];
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, bytes, 0, size);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return bytes;
    }
}
