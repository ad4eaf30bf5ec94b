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
        SceneManager.BuildNow("Battle");
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Step(FrameTime);
        }
    }

    /// <summary>
    /// The battle scene's root objects, as the scene file holds them. Each root is filled while inactive and then
    /// activated, so every Awake sees the whole scene, as in Unity.
    /// </summary>
    public static void BuildScene(string name)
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
        Child(framework, "Loading").AddComponent<LoadingComponent>();


        var camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var freeLook = Root("FreeLookCamera");
        var pivot = Child(freeLook, "Pivot");
        Child(pivot, "Camera").AddComponent<Camera>();
        freeLook.AddComponent<FreeLookCam>();

        Root("UICanvas1").AddComponent<Canvas>();
        var sticks = Root("Canvas");
        sticks.AddComponent<Canvas>();
        for (int i = 0; i < 4; i++)
        {
            Child(sticks, "Skill" + i).AddComponent<UltimateJoystick>().joystickName = "Skill" + i;
        }

        Points("MainPlayerStartPointGroup", 4, 0f);
        Points("PlayerStartPointGroup", 60, 40f);
        Points("goodspointglobal", 8, 20f);

        Root("BattleManager").AddComponent<BattleManager>();
        Root("GameMaster").AddComponent<GameMaster>();

        foreach (GameObject root in s_Roots)
        {
            root.SetActive(true);
        }
        s_Roots.Clear();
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
    /// A group of spawn or goods points on a circle of the given radius (radius 0: a small cluster).
    /// </summary>
    static void Points(string name, int count, float radius)
    {
        var group = Root(name);
        for (int i = 0; i < count; i++)
        {
            float a = 2f * Mathf.PI * i / count;
            float r = radius > 0f ? radius * (0.5f + 0.5f * (i % 2)) : 2f;
            Child(group, name + "_" + i).transform.position = new Vector3(r * Mathf.Cos(a), 0f, r * Mathf.Sin(a));
        }
    }
}
