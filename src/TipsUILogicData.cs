/// <summary>
/// What the tips panel shows: a description and the path of an icon sprite.
/// </summary>
public class TipsUILogicData
{
    public string Desc;
    public string IconName;
}
