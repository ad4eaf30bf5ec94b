/// <summary>
/// Singleton whose GetController returns default(T), which is null for any controller type.
/// </summary>
public class UIControllerManager : Singleton<UIControllerManager>
{
    public T GetController<T>() where T : UIController
    {
        return default(T);
    }
}
