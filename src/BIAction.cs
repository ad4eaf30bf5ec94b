/*
 * Sends game statistics steps to an HTTP endpoint. DoAction turns an EmBiAction or a BIAction into
 * a step name and a JSON string, then starts a coroutine on GameMaster.Master that posts them as a
 * form. A failed post starts a fresh copy of the coroutine with a higher attempt count. BIAction
 * and its subclasses build the JSON through LitJson, so their public members become the ext
 * payload.
 */
using System.IO;
using LitJson;

/// <summary>
/// 引擎数据统计管理类
/// </summary>
public class BIManager
{
    static string _url = "http://stats.example/client/loading";

    public static void DoAction(EmBiAction biType)
    {
        BIAction bia = BIAction.Create(biType);
        DoAction(bia);
    }
    public static void DoAction(BIAction action)
    {
        // The step field is the enum member's name, and ext is the whole object as JSON,
        // ActionType included.
        DoAction(action.ActionType.ToString(), action.ToJson());
    }

    public static void DoAction(string step, string ext)
    {
        // The coroutine runs on GameMaster.Master, so that object must exist and be active
        // whenever a statistic is sent.
        GameMaster.Master.StartCoroutine(SendPost(step, ext));
    }

    private static System.Collections.IEnumerator SendPost(string step, string ext, int nTimes = 0)
    {
        UnityEngine.WWWForm wform = GetForm(step, ext);
        UnityEngine.WWW postData = new UnityEngine.WWW(_url, wform);

        yield return postData;

        // nTimes counts retries: attempts run with nTimes 0 to 5, so one step is posted at most
        // six times.
        if (postData.error != null && nTimes < 5)
        {
            GameMaster.Master.StartCoroutine(SendPost(step, ext, nTimes + 1));
            UnityEngine.Debug.Log(postData.error);
        }

    }

    static UnityEngine.WWWForm GetForm(string step, string ext)
    {
        UnityEngine.WWWForm wform = new UnityEngine.WWWForm();
        // uid and deviceId both carry the device identifier; platform is the RuntimePlatform name,
        // for example Android.
        wform.AddField("uid", UnityEngine.SystemInfo.deviceUniqueIdentifier);
        wform.AddField("deviceId", UnityEngine.SystemInfo.deviceUniqueIdentifier);
        wform.AddField("platform", GetPlatform());
        wform.AddField("step", step);
        wform.AddField("prod", 15);
        wform.AddField("ext", ext);

        return wform;
    }
    public static string GetPlatform()
    {
        return UnityEngine.Application.platform.ToString();
    }
}

public class BIAction
{
    public BIAction(EmBiAction biType)
    {
        this.ActionType = biType;
    }
    public BIAction(){}

    public static BIAction Create(EmBiAction biType)
    {
        BIAction bia = new BIAction(biType);
        return bia;
    }

    public EmBiAction ActionType { get; protected set; }

    public virtual string ToJson()
    {
        string jsonString = JsonMapper.ToJson(this);
        return jsonString;
    }
}

public class BIAction_战斗结束 : BIAction
{
    public int rank;
    public int kill;

    public BIAction_战斗结束() { }

    /// <summary>
    /// The object initializer can set ActionType because its setter is protected; rank and kill are
    /// public fields, so ToJson includes them.
    /// </summary>
    public static BIAction_战斗结束 Create(int rank, int kill)
    {
        return new BIAction_战斗结束()
        {
            ActionType = EmBiAction.BI_ExitBattle,
            rank = rank,
            kill = kill
        };
    }
}
