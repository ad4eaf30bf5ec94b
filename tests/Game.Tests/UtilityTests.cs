using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.adjust.sdk;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalvevex.RPG.GameClient;

public class UtilityTests
{
    const string StatsUrl = "http://stats.example/client/loading";

    [Fact]
    public void JsonHelpersRoundTripTheDataModelsAndTheTestButtonsRun()
    {
        Scene.Start();
        new GameObject("Test").AddComponent<Test>();
        GUI.InjectClick(new Vector2(50, 25));
        GUI.InjectClick(new Vector2(170, 25));
        Scene.Run(2);
        Assert.Empty(Scene.Errors());

        var school = new DataModel.SchoolJsonData();
        school.TList.Add(new DataModel.StudentJsonData { ID = 2, Name = "name2", Age = 24 });
        var back = JsonParser.Convert2Type<DataModel.SchoolJsonData>(JsonParser.Convert2Json(school));
        Assert.Equal(24, back.TList[0].Age);
        var list = JsonParser.Convert2ListType<DataModel.StudentJsonData>(JsonParser.ConvertList2Json(school.TList));
        Assert.Equal("name2", list.Single().Name);

        // MessageId ends in 1700000000123, and the expected time is 1700000000, the same value
        // divided by 1000.
        var chat = JsonParser.Convert2Type<DataModel.LMWorldChatJson>("{\"ID\":\"7\",\"Name\":\"7\",\"MessageId\":\"m_1700000000123\"}");
        Assert.True(chat.ParserChatData());
        Assert.Equal(1700000000L, chat.time);

        // Malformed JSON gives null instead of throwing, for both the object helper and the list
        // helper.
        Assert.Null(JsonParser.Convert2Type<DataModel.SchoolJsonData>("{bad"));
        Assert.Null(JsonParser.Convert2ListType<DataModel.StudentJsonData>("[1,"));
        // A list that contains itself cannot be serialised, and ConvertList2Json returns "" for
        // it.
        var loop = new List<object>();
        loop.Add(loop);
        Assert.Equal("", JsonParser.ConvertList2Json(loop));
    }

    [Fact]
    public void SdkManagerStartsAdjustAfterTenSecondsAndEventsCarryTheProjectTokens()
    {
        // Resets the private static flag so that Adjust starts again in this test even if another
        // test started it first.
        typeof(AdjustSdkUtil).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Scene.Start();
        // No session is tracked after 30 frames, but one is after 310, which bears out the delayed
        // start the test name gives.
        Scene.Run(30);
        Assert.DoesNotContain(Scene.Logs, l => l.Contains("Session tracked successfully!"));
        Scene.Run(280);
        Assert.Contains(Scene.Logs, l => l.Contains("Session tracked successfully!"));
        Assert.Equal("YOUR_ADJUST_APP_TOKEN", Adjust.Config.AppToken);
        Assert.Equal(AdjustEnvironment.Production, Adjust.Config.Environment);
        Assert.Equal(AdjustLogLevel.Verbose, Adjust.Config.LogLevel);

        AdjustSdkUtil.tracePayEvent("order-1", 4.99, "USD");
        AdjustEvent pay = Adjust.TrackedEvents.Last();
        Assert.Equal("cb3s9l", pay.EventToken);
        Assert.Equal(4.99, pay.Revenue);
        Assert.Equal("USD", pay.Currency);
        Assert.Equal("order-1", pay.TransactionId);
        Assert.Contains(Scene.Logs, l => l.Contains("EventToken: cb3s9l"));
        AdjustSdkUtil.traceEvent(AdjustSdkUtil.Purchase);
        Assert.Equal("5w64q6", Adjust.TrackedEvents.Last().EventToken);
    }

    /// <summary>
    /// ToDictionary throws if a form carries the same key twice.
    /// </summary>
    static Dictionary<string, string> Fields(WWW post)
    {
        return post.form.Fields.ToDictionary(f => f.Key, f => f.Value);
    }

    [Fact]
    public void StatsPostsCarryTheFormFieldsAndAFailedPostIsRetriedFiveTimes()
    {
        WWW.Requests.Clear();
        Scene.Start();
        Scene.Run(3);
        var posts = WWW.Requests.Where(r => r.url == StatsUrl).Select(Fields).ToList();
        // Launch is posted before EnterBattle, and those are the first two stats posts.
        Assert.Equal(new[] { "BI_Launch", "BI_EnterBattle" }, posts.Select(f => f["step"]).Take(2));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, posts[0]["uid"]);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, posts[0]["deviceId"]);
        Assert.Equal(Application.platform.ToString(), posts[0]["platform"]);
        Assert.Equal("15", posts[0]["prod"]);
        Assert.Equal(1, (int)JsonMapper.ToObject(posts[1]["ext"])["ActionType"]);

        WWW.Requests.Clear();
        // Every request fails with this message until it is reset in finally, which keeps later
        // tests online.
        WWW.FailWith = "offline";
        try
        {
            BIManager.DoAction(BIAction_战斗结束.Create(2, 3));
            Scene.Run(10);
        }
        finally
        {
            WWW.FailWith = null;
        }
        var exits = WWW.Requests.Select(Fields).Where(f => f["step"] == "BI_ExitBattle").ToList();
        // Six posts arrive, the first attempt plus five retries, and five log lines end with the
        // failure.
        Assert.Equal(6, exits.Count);
        // The last retry still carries rank 2 and kill 3 from Create(2, 3).
        JsonData ext = JsonMapper.ToObject(exits[5]["ext"]);
        Assert.Equal(2, (int)ext["rank"]);
        Assert.Equal(3, (int)ext["kill"]);
        Assert.Equal(5, Scene.Logs.Count(l => l.EndsWith(": offline")));
    }

    [Fact]
    public void KillingTipLivesSixSecondsAndPoolsHandBackResetTips()
    {
        Assert.True(new KillingTip().IsTimeOut());
        var pools = Singleton<RecyclableManager>.Instance;
        pools.Clear<KillingTip>();
        var tip = pools.Reuse<KillingTip>();
        tip.Reuse("killer", "killed", true);
        // Still alive at 5999 ms and gone after a further tick, so the lifetime is 6000 ms.
        tip.Tick(5999);
        Assert.False(tip.IsTimeOut());
        tip.Tick(int.MaxValue);
        Assert.True(tip.IsTimeOut());

        // With a limit of -1, Unit is 0 rather than a negative ratio.
        var counter = new Counter(-1);
        Assert.Equal(0f, counter.Unit);
        counter.Redefine(6000);
        counter.Increase(3000);
        // A negative step is ignored, so 3000 / 6000 stays 0.5 (2995 / 6000 would fail the check).
        counter.Increase(-5);
        Assert.Equal(0.5f, counter.Unit);

        // Recycling resets the tip, so KillerName becomes null. The next Reuse hands back that
        // same instance, and the one after it builds a new one because the pool is empty.
        pools.Recycle(tip);
        Assert.Null(tip.KillerName);
        Assert.Same(tip, pools.Reuse<KillingTip>());
        Assert.NotSame(tip, pools.Reuse<KillingTip>());
        pools.Recycle(tip);
        // Clear drops pooled instances, so Reuse must build a new tip.
        pools.Clear<KillingTip>();
        Assert.NotSame(tip, pools.Reuse<KillingTip>());

        var pool = new RecyclablePool();
        pool.Recycle(tip);
        pool.Clear();
        Assert.Null(pool.Reuse());
    }

    [Fact]
    public void EntityIdsStayInTheirBlocksAndWrap()
    {
        int first = EntityIdManager.GetPlayerEntityId();
        Assert.True(first >= 80000);
        // Player ids are handed out one after another from 80000 upward.
        Assert.Equal(first + 1, EntityIdManager.GetPlayerEntityId());
        AssertBlock(EntityIdManager.GetBulletEntityId, 10000, 19998);
        AssertBlock(EntityIdManager.GetEffectEntityId, 20000, 29998);
        AssertBlock(EntityIdManager.GetBuffEntityId, 30000, 39998);
    }

    static void AssertBlock(System.Func<int> next, int low, int high)
    {
        // Draws twice the block size. For bullets, 10000–19998 holds 9999 ids, so 19998 are drawn.
        // The min, max and distinct count then show that every id in the block comes out and the
        // ids wrap back to the low end.
        var seen = Enumerable.Range(0, 2 * (high - low + 1)).Select(i => next()).ToList();
        Assert.Equal(low, seen.Min());
        Assert.Equal(high, seen.Max());
        Assert.Equal(high - low + 1, seen.Distinct().Count());
    }

    [Fact]
    public void UIManagerPushesPopsShowsAndHidesPanels()
    {
        Scene.Start();
        Scene.Run(60);
        var ui = Singleton<UIManager>.Instance;
        // The singleton and the master's UI are the same object.
        Assert.Same(GameMaster.Master.UI, ui);
        Assert.True(ui.GetUI<UIKillingTips>().IsVisible());

        ui.PushUI<TipsUILogic>(new TipsUILogicData { Desc = "hello" });
        // A second push with no data keeps "hello" and does not add the panel twice. The second
        // PopUI already hides UIKillingTips, which was open from the start, and MainUILogic stays
        // visible beneath it.
        ui.PushUI<TipsUILogic>();
        var tips = ui.GetUI<TipsUILogic>();
        Assert.Equal("hello", tips.GetItem<Text>("Desc").text);
        ui.PopUI();
        Assert.False(tips.IsVisible());
        ui.PopUI();
        Assert.False(ui.GetUI<UIKillingTips>().IsVisible());
        Assert.True(ui.GetUI<MainUILogic>().IsVisible());

        // ShowUI does not push, so the following PopUI leaves the tips visible.
        ui.ShowUI<TipsUILogic>();
        ui.PopUI();
        Assert.True(tips.IsVisible());
        ui.HideUI<TipsUILogic>();
        Assert.False(tips.IsVisible());
        // A hidden panel shows again; hiding a panel never shown does nothing.
        ui.PushUI<UIKillingTips>();
        Assert.True(ui.GetUI<UIKillingTips>().IsVisible());
        // Hiding a panel that was created but never shown raises no error.
        ui.HideUI(ui.CreateUI<UIBattleResult>());
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void CreateUIWindowStoresTheWindowForGetUIWindow()
    {
        var windows = Singleton<UIWindowManager>.Instance;
        var window = windows.CreateUIWindow<UIBattleResult>();
        Assert.NotNull(window);
        Assert.Same(window, windows.GetUIWindow<UIBattleResult>());
        // A second create returns the cached window instead of making a new one.
        Assert.Same(window, windows.CreateUIWindow<UIBattleResult>());
    }
}
