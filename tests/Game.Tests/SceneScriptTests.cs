/*
 * Tests scene-attached scripts on a reset player loop rather than through the full game start,
 * building each object and its inspector values by hand. Blank resets PlayerLoop and clears
 * Scene.Logs. Obj places a new GameObject at a local position under an optional parent. Frames
 * steps the loop a fixed number of times with one delta time. RunUntil steps until a condition
 * holds or a cap is reached. The login, effects and UI-effect tests need the real game instead, so
 * they call Scene.Start and wait on GameMaster.Master through RunUntil at Host.FrameTime. Static
 * state such as PathStart's groups outlives a single test.
 */
using System.Collections.Generic;
using Colorful;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;

/// <summary>
/// The scripts that only a scene or a prefab attaches: each test builds its objects the way the scene would hold
/// them (plain GameObjects, components, inspector values) on a fresh engine and runs the player loop.
/// </summary>
public class SceneScriptTests
{
    static void Blank()
    {
        PlayerLoop.Reset();
        Scene.Logs.Clear();
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        // The position is local, so a child ends at its parent's position plus this offset. For
        // example, the enemy at (1,0,2) under enemies at (10,0,0) ends at (11,0,2).
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static void Frames(int n, float dt = 1f / 30f)
    {
        for (int i = 0; i < n; i++)
        {
            PlayerLoop.Step(dt);
        }
    }

    static bool RunUntil(System.Func<bool> done, int max, float dt)
    {
        for (int i = 0; i < max && !done(); i++)
        {
            PlayerLoop.Step(dt);
        }
        // done is checked again after the loop, so the result is true if the condition was met on
        // the last step and false if max steps ran out first.
        return done();
    }

    [Fact]
    public void AnimationEventsPlayTheClipAndSpawnTheSkillSoundAtTheEnemy()
    {
        Blank();
        var hero = Obj("hero");
        var audio = hero.AddComponent<AudioSource>();
        var events = hero.AddComponent<AnimEvents>();
        var enemy = Obj("enemy", Obj("enemies", null, 10f, 0f, 0f), 1f, 0f, 2f);
        var skillAudio = Obj("SkillAudio");
        skillAudio.AddComponent<AudioSource>();
        events.audioS = audio;
        events.enemyself = enemy;
        events.SkillAudio = skillAudio;
        Frames(1);

        var step = new AudioClip { name = "step" };
        var blast = new AudioClip { name = "blast" };
        // The messages are sent by name, as animation events would send them.
        hero.SendMessage("PlayAudio", step);
        hero.SendMessage("PlaySkill", blast);

        // PlayAudio plays its clip on the hero's own source at a volume between 0.5 and 0.681.
        // PlaySkill clones SkillAudio at the enemy's world position and plays its clip there.
        Assert.Equal(new List<AudioClip> { step }, audio.PlayedClips);
        Assert.InRange(audio.volume, 0.5f, 0.681f);
        var spawned = GameObject.Find("SkillAudio(Clone)");
        Assert.Equal(new Vector3(11f, 0f, 2f), spawned.transform.position);
        Assert.Equal(new List<AudioClip> { blast }, spawned.GetComponent<AudioSource>().PlayedClips);
        // At 1/30 s per frame, the clone outlives 140 frames (about 4.67 s) and is gone within 20
        // more (about 5.33 s in all).
        Frames(140);
        Assert.True(spawned != null);
        Frames(20);
        Assert.True(spawned == null);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void LightningDrawsItsLineOnStartAndCyclesTheTexture()
    {
        Blank();
        var start = Obj("start");
        var end = Obj("end", null, 10f, 0f, 0f);
        var beam = Obj("beam").AddComponent<CreateLightning>();
        beam.start = start;
        beam.End = end;
        beam.StartWidth = 2f;
        beam.EndWidth = 3f;
        beam.mLight = new Material();
        beam.textures = new Texture[] { new Texture(), new Texture(), new Texture(), new Texture() };
        // After two 0.1 s frames, the 10-long line from start to end has 6 points spaced 2 apart,
        // and its widths come from StartWidth and EndWidth. The material shows the last of the
        // four textures.
        Frames(2, 0.1f);

        var line = start.GetComponent<LineRenderer>();
        Assert.Equal(6, line.positionCount);
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(new Vector3(2f * i, 0f, 0f), line.GetPosition(i));
        }
        Assert.Equal(2f, line.startWidth);
        Assert.Equal(3f, line.endWidth);
        Assert.Same(beam.textures[3], beam.mLight.mainTexture);

        // With end moved to distance 1, the line shrinks to 2 points, and the second point sits at
        // (1,0,0).
        end.transform.position = new Vector3(1f, 0f, 0f);
        Frames(1);
        Assert.Equal(2, line.positionCount);
        Assert.Equal(new Vector3(1f, 0f, 0f), line.GetPosition(1));
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void DelayHidesTheEffectAndShowsItAgainExceptTheDontActiveChild()
    {
        Blank();
        var fx = Obj("fx");
        var part = Obj("part", fx);
        var hidden = Obj("hidden", fx);
        // NcDontActive turns its object off as soon as it is added, before Delay exists.
        hidden.AddComponent<NcDontActive>();
        Assert.False(hidden.activeSelf);
        // With delayTime 0.5 and 0.1 s frames, fx is hidden after 0.1 s and still hidden after 0.4
        // s. After 0.6 s it and part are active again, while hidden stays off.
        fx.AddComponent<Delay>().delayTime = 0.5f;

        Frames(1, 0.1f);
        Assert.False(fx.activeSelf);
        Assert.False(part.activeSelf);
        Frames(3, 0.1f);
        Assert.False(fx.activeSelf);
        Frames(2, 0.1f);
        Assert.True(fx.activeInHierarchy);
        Assert.True(part.activeInHierarchy);
        Assert.False(hidden.activeSelf);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void DetachedObjectFollowsOnlyRuntimeSpeedChanges()
    {
        Blank();
        var effect = Obj("effect");
        var link = Obj("trail");
        var sparks = Obj("sparks", link).AddComponent<ParticleSystem>();
        var detach = NcDetachObject.Create(effect, link);
        Assert.Same(detach, effect.GetComponent<NcDetachObject>());

        // The call with false leaves the speed at 1 even when asked for 3. Only the call with true
        // sets the linked system's playbackSpeed, here to 2.
        detach.OnUpdateEffectSpeed(3f, false);
        Assert.Equal(1f, sparks.playbackSpeed);
        detach.OnUpdateEffectSpeed(2f, true);
        Assert.Equal(2f, sparks.playbackSpeed);
    }

    [Fact]
    public void FootprintFadesPerFrameAndIsDestroyedAtFrame300()
    {
        Blank();
        var feet = Obj("feet");
        var renderer = feet.AddComponent<MeshRenderer>();
        feet.AddComponent<FeetController>();

        // The first 150 frames use 1 s each and bring _alpha to 0.5. The rest use 0.001 s, yet
        // frame 299 keeps the object and frame 300 destroys it.
        Frames(150, 1f);
        Assert.Equal(0.5f, renderer.material.GetFloat("_alpha"), 4);
        Frames(149, 0.001f);
        Assert.True(feet != null);
        Frames(1, 0.001f);
        Assert.True(feet == null);
    }

    [Fact]
    public void LightDirAndWaterWriteTheirSharedMaterials()
    {
        Blank();
        Obj("lamp", Obj("lamps", null, 1f, 0f, 0f), 0f, 2f, 3f).tag = "lightt";
        var wall = Obj("wall");
        var wallMat = new Material();
        wall.AddComponent<MeshRenderer>().sharedMaterial = wallMat;
        wall.AddComponent<LightDir>();
        var water = Obj("water");
        var waterMat = new Material();
        waterMat.SetVector("WaveSpeed", new Vector4(1f, -0.5f, 0.2f, 0f));
        waterMat.SetFloat("_WaveScale", 0.5f);
        water.AddComponent<MeshRenderer>().sharedMaterial = waterMat;
        water.AddComponent<WaterBasic>();

        // Four frames of 25 s each. The wall's _Pos becomes the tagged lamp's world position
        // (1,2,3). With WaveSpeed (1,-0.5,0.2) and _WaveScale 0.5, the water's _WaveOffset must
        // read 0.5, 0.75 and 0.5 on x, y and z.
        Frames(4, 25f);

        Assert.Equal(new Vector4(1f, 2f, 3f, 0f), wallMat.GetVector("_Pos"));
        Vector4 offset = waterMat.GetVector("_WaveOffset");
        Assert.Equal(0.5f, offset.x, 4);
        Assert.Equal(0.75f, offset.y, 4);
        Assert.Equal(0.5f, offset.z, 4);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void CameraScriptsSetShaderAspectBleachAndFollow()
    {
        Blank();
        var flat = Shader.Find("Flat");
        var cam = Obj("camera", null, 0f, 5f, -10f);
        // The object stays inactive while components are added and wired. Their enable-time code
        // therefore runs only at SetActive(true), with flatShader, aspect, Amount and follow
        // already set.
        cam.SetActive(false);
        var camera = cam.AddComponent<Camera>();
        cam.AddComponent<Solidify>().flatShader = flat;
        cam.AddComponent<ForceAspect>().aspect = 1.5f;
        var bleach = cam.AddComponent<BleachBypass>();
        bleach.Amount = 0.6f;
        var follow = cam.AddComponent<FollowCamera>();
        var target = Obj("target");
        follow.follow = target;
        cam.SetActive(true);

        // Solidify sets flatShader as the replacement shader with an empty tag, and ForceAspect
        // fixes the aspect at 1.5.
        Assert.Same(flat, camera.ReplacementShader);
        Assert.Equal("", camera.ReplacementTag);
        Assert.Equal(1.5f, camera.aspect);

        // One frame adds one blit. With Amount 0.6 the blit uses the bleach material carrying that
        // amount, and with Amount 0 the blit still runs but with a null material.
        int blits = Graphics.BlitCount;
        target.transform.position = new Vector3(3f, 1f, 2f);
        Frames(1);
        Assert.Equal(blits + 1, Graphics.BlitCount);
        Assert.Same(bleach.Material, Graphics.LastBlitMaterial);
        Assert.Equal(0.6f, bleach.Material.GetFloat("_Amount"));
        // The target moves from the origin to (3,1,2), and the camera moves by the target's x and
        // y only, from (0,5,-10) to (3,6,-10). TotalMoveDis sums those moves with z left at 0.
        Assert.Equal(new Vector3(3f, 6f, -10f), cam.transform.position);
        Assert.Equal(new Vector3(3f, 1f, 0f), follow.TotalMoveDis);

        bleach.Amount = 0f;
        target.transform.position = new Vector3(4f, 1f, 7f);
        Frames(1);
        Assert.Equal(blits + 2, Graphics.BlitCount);
        Assert.Null(Graphics.LastBlitMaterial);
        Assert.Equal(new Vector3(4f, 6f, -10f), cam.transform.position);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void ColorfulHelpers()
    {
        // Frac returns a non-negative fraction, so -0.25 gives 0.75. Approximately is false at a
        // difference equal to the tolerance 0.5 and true at 0.25.
        Assert.Equal(0.25f, CLib.Frac(1.25f));
        Assert.Equal(0.75f, CLib.Frac(-0.25f));
        Assert.False(CLib.Approximately(1f, 1.5f, 0.5f));
        Assert.True(CLib.Approximately(1f, 1.25f, 0.5f));
        Assert.Equal(Mathf.PI / 2f, CLib.PI_2);
        Assert.Equal(Mathf.PI * 2f, CLib.PI2);
        QualitySettings.activeColorSpace = ColorSpace.Linear;
        Assert.True(CLib.IsLinearColorSpace());
        // The color space is global and is left at Gamma when this test ends.
        QualitySettings.activeColorSpace = ColorSpace.Gamma;
        Assert.False(CLib.IsLinearColorSpace());
        Assert.Equal(3f, new Colorful.MinAttribute(3f).Min);
    }

    [Fact]
    public void NavMeshTestsSetTheirAgentsDestinations()
    {
        Blank();
        var target = Obj("target", null, 5f, 0f, 5f);
        var walker = Obj("walker");
        var agent = walker.AddComponent<NavMeshAgent>();
        walker.AddComponent<navi>().targetObj = target.transform;
        var tester = Obj("tester");
        var testAgent = tester.AddComponent<NavMeshAgent>();
        tester.AddComponent<Movetest>();

        Frames(1);
        target.transform.position = new Vector3(-5f, 0f, 0f);
        Frames(1);

        // navi's destination stays (5,0,5) although the target moved before the second frame.
        // Movetest sets the fixed destination (400,-4.3,250).
        Assert.Equal(new Vector3(5f, 0f, 5f), agent.destination);
        Assert.Equal(new Vector3(400f, -4.3f, 250f), testAgent.destination);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void MainTestLogsItsButtonsClicks()
    {
        Blank();
        // The button is placed at UIRoot/UIBattleResult/confirm before MainTest's first frame. Its
        // click is logged only when invoked.
        var confirm = Obj("confirm", Obj("UIBattleResult", Obj("UIRoot"))).AddComponent<Button>();
        Obj("main").AddComponent<MainTest>();
        Frames(1);
        // These log strings are matched exactly, leading spaces included.
        Assert.Contains("Log:              OnStart", Scene.Logs);
        Assert.DoesNotContain("Log:                OnClick", Scene.Logs);
        confirm.onClick.Invoke();
        Assert.Contains("Log:                OnClick", Scene.Logs);
    }

    [Fact]
    public void ManifestFindsPanelItemsByKeyAndType()
    {
        Blank();
        var panel = Object.Instantiate(Resources.Load<GameObject>("UI/TipsFrame"));
        var manifest = panel.GetComponent<Manifest>();

        Assert.Same(panel.transform.Find("Desc").GetComponent<Text>(), manifest.GetItem<Text>("Desc"));
        Assert.Same(panel.transform.Find("CloseBtn").GetComponent<Button>(), manifest.GetItem<Button>("CloseBtn"));
        // GetItem returns null both when the key names an item of another component type and when
        // no item has the key.
        Assert.Null(manifest.GetItem<Button>("Desc"));
        Assert.Null(manifest.GetItem<Text>("Title"));
    }

    [Fact]
    public void LoginButtonLoadsSceneOneFromTheHost()
    {
        Scene.Start();
        // Waits up to 900 frames for the player's unit. After one more frame, LoadSceneClick has
        // made build index 1 active, destroyed the SceneLogin object and the old GameMaster, and
        // left a new GameMaster.
        Assert.True(RunUntil(() => GameMaster.Master != null && GameMaster.Master.Battle != null && GameMaster.Master.Battle.Me != null, 900, Host.FrameTime));
        var master = GameObject.Find("GameMaster");
        var login = Obj("login").AddComponent<SceneLogin>();
        login.LoadSceneClick();
        Scene.Run(1);

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(login == null);
        Assert.True(master == null);
        Assert.NotNull(GameObject.Find("GameMaster"));
    }

    [Fact]
    public void HordeUnitRunsClimbsFillsHeightGroupsAndLoops()
    {
        Blank();
        // PathStart plus named points: 0_1 to 0_3 on the ground, 4_1 to 4_4 at height 20 with x at
        // -3, 0, 3 and 6, and 0_5 and 0_6 at height 40.
        Obj("PathStart").AddComponent<PathStart>();
        Obj("0_1", null, -5f, 0f, 0f);
        Obj("0_2", null, -5f, 0f, 10f);
        Obj("0_3", null, 5f, 0f, 0f);
        for (int i = 1; i <= 4; i++)
        {
            Obj("4_" + i, null, -6f + 3f * i, 20f, 10f);
        }
        Obj("0_5", null, -5f, 40f, 12f);
        Obj("0_6", null, 5f, 40f, 12f);
        var unit = Object.Instantiate(Resources.Load<GameObject>("zombie1"));
        // The name "7" shows up as the integer key 7 in PathStart's group dictionaries.
        unit.name = "7";
        unit.transform.position = new Vector3(0f, 0f, -20f);
        var dir = unit.GetComponent<PathDir>();
        var animator = unit.GetComponent<Animator>();
        dir.enabled = true;
        Frames(1, 0.1f);

        // After one 0.1 s frame, middleIndex lies from 1 to 4, and an odd value picks 0_5 while an
        // even one picks 0_6. The target lies on z = 0 between x -5 and 5.
        Assert.Equal(1, dir.firstIndex);
        Assert.InRange(dir.middleIndex, 1, 4);
        Assert.Equal(dir.middleIndex % 2 == 1 ? "0_5" : "0_6", dir.finalTarget.name);
        Assert.Equal(0f, dir.target.z, 4);
        Assert.InRange(dir.target.x, -5f, 5f);
        Assert.Equal(new Vector3(0f, 0f, -20f), dir.orig);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("run"));
        // the first leg runs at the rolled run speed: 5 + roll/100 - 0.5, the roll being where the target lies
        Assert.Equal(4.5f + (dir.target.x + 5f) / 10f, Vector3.Distance(dir.orig, unit.transform.position) / 0.1f, 3);

        // Step 1 plays climb with the body pitched to 50 degrees. At step 2 with y at 20.5 or
        // more, key 7 enters group3. At y 30.5 or more, it moves to group5 and leaves group3 and
        // group4.
        Assert.True(RunUntil(() => dir.step == 1, 200, 0.1f));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("climb"));
        Assert.Equal(50f, unit.transform.eulerAngles.x, 2);
        Assert.True(RunUntil(() => dir.step == 2 && unit.transform.position.y >= 20.5f, 200, 0.1f));
        Frames(1, 0.1f);
        Assert.True(PathStart.group3.ContainsKey(7));
        Assert.True(RunUntil(() => unit.transform.position.y >= 30.5f, 200, 0.1f));
        Frames(1, 0.1f);
        Assert.True(PathStart.group5.ContainsKey(7));
        Assert.False(PathStart.group3.ContainsKey(7) || PathStart.group4.ContainsKey(7));

        // Pressing "a" resets the unit: step 0, group5 emptied, back within 1 of its origin and
        // running.
        Input.SetKeyDown("a");
        Frames(1, 0.1f);
        Assert.Equal(0, dir.step);
        Assert.Empty(PathStart.group5);
        Assert.True(Vector3.Distance(dir.orig, unit.transform.position) < 1f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("run"));

        // With no input, the unit repeats the trip, enters group5 within 400 frames, then returns
        // to step 0 near its origin by itself.
        Assert.True(RunUntil(() => PathStart.group5.Count == 1, 400, 0.1f));
        Assert.True(RunUntil(() => dir.step == 0, 100, 0.1f));
        Assert.Empty(PathStart.group5);
        Assert.True(Vector3.Distance(dir.orig, unit.transform.position) < 1f);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void EffectsPlayAfterTheirDelayHideAfterTheirDurationAndUIEffectsAreReused()
    {
        Scene.Start();
        Assert.True(RunUntil(() => GameMaster.Master != null && GameMaster.Master.Battle != null && GameMaster.Master.Battle.Me != null
            && GameMaster.Master.Battle.Me.Visual != null && GameMaster.Master.Battle.Me.Visual.FootTrans != null, 900, Host.FrameTime));
        BattleUnit me = GameMaster.Master.Battle.Me;
        // The foot effect starts with a delay and lasts longer than the shockwave, which plays at
        // once at (3,0,4). The foot clone is created at once but stays inactive until its delay
        // passes.
        me.EffectCmp.PlayEffect(VisualPartEnum.Foot, "fx_heal_cast", 0.5f, 1f);
        me.EffectCmp.PlayEffect(new Vector3(3f, 0f, 4f), "fx_shockwave", 0f, 0.5f);
        Transform foot = me.Visual.GetTrans(VisualPartEnum.Foot).Find("fx_heal_cast(Clone)");
        Assert.False(foot.gameObject.activeSelf);

        Scene.Run(3);
        Transform wave = GameMaster.Master.Battle.EffectTrans.Find("fx_shockwave(Clone)");
        Assert.True(wave.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(3f, 0f, 4f), wave.position);
        Assert.False(foot.gameObject.activeSelf);
        // By frame 18 the foot effect is active and playing, and the shockwave has hidden after
        // its duration. By frame 48 the foot effect has hidden too.
        Scene.Run(15);
        Assert.True(foot.gameObject.activeInHierarchy);
        Assert.True(foot.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(wave.gameObject.activeSelf);
        Scene.Run(30);
        Assert.False(foot.gameObject.activeSelf);

        var button = Obj("button");
        // Playing the same UI effect twice on one parent keeps a single child, and an unknown name
        // adds none, so the button ends with one child.
        GameMaster.Master.UIEffect.Play(button.transform, "ui_jinenganniu");
        GameMaster.Master.UIEffect.Play(button.transform, "ui_jinenganniu");
        GameMaster.Master.UIEffect.Play(button.transform, "no_such_effect");
        Assert.Equal(1, button.transform.childCount);
        Assert.True(button.transform.Find("ui_jinenganniu").GetComponent<ParticleSystem>().isPlaying);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void HordeManagerSpawnsFiveHundredZombiesUnderRoot()
    {
        Blank();
        var root = Obj("root");
        Obj("manager").AddComponent<PathManager>();
        // After 505 frames, 500 spawns sit under the object named root, cycling zombie1, zombie2
        // and zombie3 by index at y 0, with x in 100..199 and z in -150..149.
        Frames(505);

        Assert.Equal(500, root.transform.childCount);
        var zs = new HashSet<float>();
        for (int i = 0; i < 500; i++)
        {
            Transform z = root.transform.GetChild(i);
            Assert.Equal("zombie" + (i % 3 + 1) + "(Clone)", z.name);
            Assert.InRange(z.position.x, 100f, 199f);
            Assert.Equal(0f, z.position.y);
            Assert.InRange(z.position.z, -150f, 149f);
            // z - x is collected only to show that positions vary: more than 100 distinct values
            // among the 500.
            zs.Add(z.position.z - z.position.x);
        }
        Assert.True(zs.Count > 100);
        Assert.Empty(Scene.Errors());
    }
}
