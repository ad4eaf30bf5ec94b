/// <summary>
/// Controller with a UIBase window field; SetVisible and onLoaded have empty bodies.
/// </summary>
public class UIController
{
    UIBase _window;

    public void SetVisible(bool isShow)
    {

    }

    void onLoaded()
    {

    }
}
