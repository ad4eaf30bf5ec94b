/// <summary>
/// 惟一单例类型,泛型实现
/// </summary>
public class Singleton<T> where T : class, new()
{
    internal Singleton()
    {
    }

    /// <summary>
    /// The nested class defers creating the single T until Instance is first read.
    /// </summary>
    class Creator
    {
        internal static readonly T Instance = new T();
    }

    public static T Instance
    {
        get { return Creator.Instance; }
    }
}
