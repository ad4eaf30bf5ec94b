using System.Runtime.InteropServices;

/// <summary>
/// Gateway protocol (pack type 0): command ids and the fixed-size bodies, laid out as on the wire
/// (little-endian, no padding; sizes as in GameNetPackDefine).
/// </summary>
public static class PROTO_GATEWAY
{
    public enum SM_GATE
    {
        SM_GATE_INIT_CRYPTO = 1,
        SM_GATE_KEEPACTIVE = 2,
        SM_GATE_KEEPACTIVE_RESULT = 3,
    }

    public enum CM_GATE
    {
        CM_GATE_KEEPACTIVE = 1,
        CM_GATE_INIT_CRYPTO_RESULT = 2,
        CM_GATE_KEEPACTIVE_RESULT = 3,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSM_GATE_INIT_CRYPTO
    {
        public uint unDecode;
        public uint unEncode;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCM_GATE_INIT_CRYPTO_RESULT
    {
        public uint unDecode;
        public uint unEncode;
        public uint unClientVersion;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSM_GATE_KEEPACTIVE
    {
        public uint unGateTime;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCM_GATE_KEEPACTIVE_RESULT
    {
        public uint unGateTime;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCM_GATE_KEEPACTIVE
    {
        public uint unClientTime;
    }
}
