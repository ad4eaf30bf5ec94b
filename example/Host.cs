// The host's part (what Unity and the battle scene do for the game): settings, the scene's root objects, the
// frame loop. No game logic lives here.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UltimateJoystickExample.ThirdPerson;
using UnityGameFramework.Runtime;
using Zalvevex.RPG.GameClient;

public static class Host
{
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// A fresh engine with the login address and level set before the first frame, and the first scene built.
    /// </summary>
    public static void Start(string loginIp, int loginPort, bool test)
    {
        PlayerLoop.Reset();
        NetManager.LoginIp = loginIp;
        NetManager.LoginPort = loginPort;
        GameMaster.Test = test;
        SceneManager.SceneBuilder = BuildScene;
        SceneManager.BuildNow(LaunchScene);
    }

    /// <summary>
    /// The first scene: only the GameFramework root, whose procedures load the battle scene.
    /// </summary>
    public const string LaunchScene = "Launch";

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Step(FrameTime);
            Report.Track();
        }
    }

    /// <summary>
    /// A scene's root objects, as the scene file holds them: the launch scene's GameFramework root (kept across
    /// scene loads by its BaseComponent, so built once), the battle scene's objects for any other scene. Each root
    /// is filled while inactive and then activated, so every Awake sees the whole scene, as in Unity.
    /// </summary>
    public static void BuildScene(string name)
    {
        if (GameObject.Find("GameFramework") == null)
        {
            Framework();
        }
        if (name != LaunchScene)
        {
            Battle();
        }

        foreach (GameObject root in s_Roots)
        {
            root.SetActive(true);
        }
        s_Roots.Clear();
    }

    static void Battle()
    {
        Root("LogManager").AddComponent<LogManager>();

        var camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var freeLook = Root("FreeLookCamera");
        var pivot = Child(freeLook, "Pivot");
        Child(pivot, "Camera").AddComponent<Camera>();
        freeLook.AddComponent<FreeLookCam>();

        var ui = Root("UICanvas1");
        ui.AddComponent<Canvas>();
        MiniMap(ui);
        // The older goods list and treatment button that the scene's GoodsManager works on.
        var goods = Child(ui, "Goods");
        goods.AddComponent<CanvasGroup>();
        Child(Child(Child(goods, "ScrollView"), "Viewport"), "Content").AddComponent<RectTransform>();
        Child(ui, "treatment").AddComponent<UnityEngine.UI.Button>();
        Root("GoodsManager").AddComponent<GoodsManager>();
        var sticks = Root("Canvas");
        sticks.AddComponent<Canvas>();
        for (int i = 0; i < 4; i++)
        {
            Child(sticks, "Skill" + i).AddComponent<UltimateJoystick>().joystickName = "Skill" + i;
        }

        Points("MainPlayerStartPointGroup", 4, 0f);
        Points("PlayerStartPointGroup", 60, 40f);
        Points("goodspointglobal", 8, 20f);

        // The restart canvas that ThirdPersonUserControl.ShowRestartUI/HideRestartUI fill and toggle.
        var close = Root("close");
        close.AddComponent<Canvas>();
        var closePanel = Child(close, "Panel");
        closePanel.SetActive(false);
        var closeBg = Child(closePanel, "bg");
        Child(closeBg, "rank").AddComponent<UnityEngine.UI.Text>();
        Child(closeBg, "kill").AddComponent<UnityEngine.UI.Text>();

        Root("BattleManager").AddComponent<BattleManager>();
        Root("GameMaster").AddComponent<GameMaster>();
    }

    /// <summary>
    /// The GameFramework root: GameEntry with one of each framework component, the procedures as the scene sets
    /// them, and the loading mask the LoadingComponent refers to.
    /// </summary>
    static void Framework()
    {
        var framework = Root("GameFramework");
        framework.AddComponent<GameEntry>();
        var procedure = Child(framework, "Procedure").AddComponent<ProcedureComponent>();
        procedure.m_AvailableProcedureTypeNames = new[] { typeof(ProcedureLaunch).FullName, typeof(ProcedureLoading).FullName,
            typeof(ProcedureLoadBattle).FullName, typeof(ProcedureBattle).FullName };
        procedure.m_EntranceProcedureTypeName = typeof(ProcedureLoading).FullName;
        Child(framework, "Base").AddComponent<BaseComponent>();
        Child(framework, "Entity").AddComponent<EntityComponent>();
        Child(framework, "Event").AddComponent<EventComponent>();
        Child(framework, "Resource").AddComponent<ResourceComponent>();
        Child(framework, "Scene").AddComponent<SceneComponent>();
        Child(framework, "Sound").AddComponent<SoundComponent>();
        Child(framework, "UI").AddComponent<UIComponent>();
        Child(framework, "Setting").AddComponent<SettingComponent>();
        Child(framework, "Download").AddComponent<DownloadComponent>();
        Child(framework, "Localization").AddComponent<LocalizationComponent>();
        Child(framework, "DataTable").AddComponent<DataTableComponent>();
        var loading = Child(framework, "Loading").AddComponent<LoadingComponent>();
        var mask = Child(loading.gameObject, "LoadingMask");
        mask.SetActive(false);
        typeof(LoadingComponent).GetField("m_LoadingMask", System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Instance).SetValue(loading, mask.AddComponent<LoadingMask>());
    }

    static readonly System.Collections.Generic.List<GameObject> s_Roots = new System.Collections.Generic.List<GameObject>();

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        s_Roots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The minimap as the scene holds it, enabled: the player and enemy icons (children 0 and 1), the zone circles,
    /// the stage bar and timer, and the projector that draws the zone on the ground.
    /// </summary>
    static void MiniMap(GameObject ui)
    {
        var map = Child(ui, "MiniMap");
        map.AddComponent<RectTransform>().pivot = new Vector2(1f, 1f);
        foreach (string icon in new[] { "player", "enemy", "deadCircle", "circle" })
        {
            var image = Child(map, icon).AddComponent<RectTransform>().gameObject.AddComponent<UnityEngine.UI.Image>();
            image.material = new Material();
        }
        var manager = map.AddComponent<MiniMapManager>();
        manager.showEnemy = true;
        // A tap on the map opens or closes the big map (the scene's button event).
        map.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(manager.OpenMap);
        manager.timeprocessbar = Child(map, "bar").AddComponent<UnityEngine.UI.Slider>();
        var time = Child(map, "time");
        manager.leftTime = Child(time, "leftTime").AddComponent<UnityEngine.UI.Text>();
        Child(time, "item");
        Root("globalprojector").AddComponent<Projector>().material = new Material();
    }

    /// <summary>
    /// A group of spawn or goods points on a circle of the given radius (radius 0: a small cluster) around the map
    /// centre (500, 0, 500), inside the first safe circle (MiniMapManager: centre near (500, 500), radius 320), where
    /// Wander keeps the units.
    /// </summary>
    static void Points(string name, int count, float radius)
    {
        var group = Root(name);
        for (int i = 0; i < count; i++)
        {
            float a = 2f * Mathf.PI * i / count;
            float r = radius > 0f ? radius * (0.5f + 0.5f * (i % 2)) : 2f;
            Child(group, name + "_" + i).transform.position = new Vector3(500f + r * Mathf.Cos(a), 0f, 500f + r * Mathf.Sin(a));
        }
    }
}
