// Stand-in for UnityEngine (Unity engine): SystemInfo.
namespace UnityEngine
{
    public static class SystemInfo
    {
        // Stand-in: settable device identifier (fixed default).
        public static string deviceUniqueIdentifier { get; set; } = "device-0001";
    }
}
