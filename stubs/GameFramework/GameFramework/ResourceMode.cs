// Stand-in for GameFramework.Resource (Game Framework library): ResourceMode.
namespace GameFramework.Resource
{
    public enum ResourceMode
    {
        Package,
    }
}
