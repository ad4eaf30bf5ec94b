// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): VarString and VarBool.
using GameFramework;

namespace UnityGameFramework.Runtime
{
    public sealed class VarString : Variable<string>
    {
    }

    public sealed class VarBool : Variable<bool>
    {
    }
}
