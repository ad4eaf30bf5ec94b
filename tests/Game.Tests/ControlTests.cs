/*
 * Drives the battle HUD as a player would and checks what the player unit does. The move and light
 * sticks get pointer events through EventSystem. The skill sticks get states through
 * UltimateJoystick.SetState, and Tap presses one, runs some frames and lets it go back to rest.
 * Place freezes another unit near the player so a cast has a known target, and Hurt tells whether
 * it was hit.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's controls on the battle HUD: the move and light sticks (pointer events on the ScrollCircles of
/// UI/MainFrame) and the skill sticks Skill0..Skill3 (UltimateJoystick states) read by SkillWidgets and JoyComp.
/// </summary>
public class ControlTests
{
    static Transform Hud(string path)
    {
        return GameMaster.Master.UI.GetUI<MainUILogic>().Root.transform.Find(path);
    }

    /// <summary>
    /// The n-th other unit, held still (tree and agent off) at me + offset, facing yaw.
    /// </summary>
    static BattleUnit Place(int n, Vector3 offset, float yaw)
    {
        // Index n counts only units other than the player, in Units order; turning off the tree
        // and agent keeps the unit where it is put.
        BattleUnit u = GameMaster.Master.Battle.Units.FindAll(x => !x.IsMe())[n];
        u.Bt.Tree.DisableBehavior();
        u.Trans.GetComponent<NavMeshAgent>().enabled = false;
        u.Position = GameMaster.Master.Battle.Me.Position + offset;
        u.Trans.rotation = Quaternion.Euler(0, yaw, 0);
        return u;
    }

    static bool Hurt(BattleUnit u)
    {
        return u.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Hp) < u.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_MaxHp);
    }

    /// <summary>
    /// Release goes back to 0, 0, as a real stick does when let go.
    /// </summary>
    static void Tap(string stick, float h, float v, int frames)
    {
        UltimateJoystick.SetState(stick, h, v, true);
        Scene.Run(frames);
        UltimateJoystick.SetState(stick, 0, 0, false);
    }

    [Fact]
    public void DraggingTheMoveStickTurnsAndMovesThePlayerAtItsSpeed()
    {
        BattleUnit me = Scene.StartBattle();
        GameObject joy = Hud("dir/Joy").gameObject;
        Vector2 at = joy.transform.position;
        Animator anim = me.Visual.GetAnimator();

        // A cast blocks moving.
        me.SkillCmp.BlockTime = 10;
        Vector3 start = me.Position;
        EventSystem.PointerDown(joy, at);
        EventSystem.PointerDrag(joy, at + new Vector2(300, 0));
        Scene.Run(5);
        Assert.Equal(start, me.Position);

        me.SkillCmp.BlockTime = 0;
        float t0 = Time.fixedTime;
        Scene.Run(30);
        float time = Time.fixedTime - t0;
        // sp is 1 while moving and back to 0 three frames after the release.
        Assert.Equal(1, anim.GetInteger("sp"));
        EventSystem.PointerUp(joy, at + new Vector2(300, 0));
        Scene.Run(3);
        Assert.Equal(0, anim.GetInteger("sp"));

        float speed = (float)me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_移动速度);
        Vector3 d = me.Position - start;
        Assert.Equal(90f, me.Rotation.eulerAngles.y, 2);
        // A drag straight right gives yaw 90 and no z movement; the x distance must be speed ×
        // time, less at most one fixed step, with 1e-3 of slack.
        Assert.InRange(d.x, speed * (time - Time.fixedDeltaTime) - 1e-3f, speed * time + 1e-3f);
        Assert.Equal(0f, d.z, 3);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void AHeldKeyTurnsThePlayerThatWay()
    {
        BattleUnit me = Scene.StartBattle();
        Input.SetKey(KeyCode.D, true);
        Scene.Run(30);
        Input.SetKey(KeyCode.D, false);

        Assert.InRange(me.Rotation.eulerAngles.y, 45f, 90f);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void TheLightStickShowsAndTurnsTheVisionLight()
    {
        BattleUnit me = Scene.StartBattle();
        GameObject joy = Hud("dir/LightJoy").gameObject;
        Vector2 at = joy.transform.position;
        Transform light = me.Trans.Find("VisionLight");

        EventSystem.PointerDown(joy, at);
        EventSystem.PointerDrag(joy, at + new Vector2(300, 0));
        Scene.Run(6);
        Assert.True(light.gameObject.activeSelf);
        Assert.InRange(light.rotation.eulerAngles.y, 20f, 60f);

        EventSystem.PointerUp(joy, at);
        Scene.Run(2);
        Assert.False(light.gameObject.activeSelf);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void ADragAndReleaseCastsAtTheAimedPoint()
    {
        BattleUnit me = Scene.StartBattle();
        // The grenade (Skill_2, stick Skill1): range 12, radius 3. Half a push to the right aims 6 to the right.
        BattleUnit aimed = Place(0, new Vector3(6, 0, 0), 0);
        // This unit is 1.5 right and 1.5 behind, so from the aim point 6 right it is √(4.5² +
        // 1.5²) ≈ 4.7 away, beyond radius 3, and must stay unhurt.
        BattleUnit byCaster = Place(1, new Vector3(1.5f, 0, -1.5f), 0);

        // The stick is first pressed at rest for a frame, then pushed half right; the mark should
        // then sit 6 right, its size equal to the radius 3.
        UltimateJoystick.SetState("Skill1", 0, 0, true);
        Scene.Run(1);
        UltimateJoystick.SetState("Skill1", 0.5f, 0, true);
        Scene.Run(3);
        Projector mark = me.Trans.Find("skill2").GetComponent<Projector>();
        Assert.True(mark.gameObject.activeSelf);
        Assert.Equal(me.Position.x + 6, mark.transform.position.x, 2);
        Assert.Equal(3f, mark.orthographicSize);
        // The stick is back at rest on release, as a real stick is.
        UltimateJoystick.SetState("Skill1", 0, 0, false);
        // 45 frames after the release for the grenade to land.
        Scene.Run(45);

        Assert.False(mark.gameObject.activeSelf);
        Assert.NotNull(Hud("skills/Skill_2/ui_gongjianniu1"));
        Assert.NotNull(Hud("skills/Skill_2/ui_gongjianniu_r1"));
        Assert.True(Hurt(aimed));
        Assert.False(Hurt(byCaster));
        // After the cast the player faces the aim point, at yaw 90.
        Assert.Equal(90f, me.Rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void ATapTargetsTheUnitAheadNotOneFacingTheSameWay()
    {
        Scene.StartBattle();
        // ahead is 5 in front, facing back toward the player at yaw 180; behind is 5 back, facing
        // yaw 0. A tap at rest must hit only ahead.
        BattleUnit ahead = Place(0, new Vector3(0, 0, 5), 180);
        BattleUnit behind = Place(1, new Vector3(0, 0, -5), 0);

        Tap("Skill1", 0, 0, 2);
        Scene.Run(45);

        Assert.True(Hurt(ahead));
        Assert.False(Hurt(behind));
    }

    [Fact]
    public void HoldingASkillStickOpensItsTipsAndTheCloseButtonHidesThem()
    {
        Scene.StartBattle();
        TipsUILogic tips = GameMaster.Master.UI.GetUI<TipsUILogic>();

        // Held for 50 frames, the stick shows no tips; they appear once it is released after Tap's
        // 15 more frames.
        UltimateJoystick.SetState("Skill1", 0, 0, true);
        Scene.Run(50);
        Assert.False(tips.IsVisible());
        Tap("Skill1", 0, 0, 15);
        Assert.True(tips.IsVisible());
        Assert.Equal(RpgMeta.GetSkillDesc(70010), tips.GetItem<Text>("Desc").text);
        // The tips show skill 70010's description and icon for stick Skill1.
        Assert.Equal(GameMaster.Master.Meta.Get<skill>(70010).skillIcon, tips.GetItem<Image>("Icon").sprite.name);
        Assert.Empty(Scene.Errors());

        // The click through EventSystem hides the tips at once, with no frame run.
        EventSystem.Click(tips.GetItem<Button>("CloseBtn").gameObject);
        Assert.False(tips.IsVisible());
    }

    [Fact]
    public void AfterACastTheCooldownTextCountsDownToReady()
    {
        Scene.StartBattle();
        // The shock wave (Skill_3, stick Skill2) is a direction skill: a tap with no one near casts ahead.
        Text cd = Hud("skills/Skill_3/CDText").GetComponent<Text>();
        Tap("Skill2", 0, 0, 1);
        Scene.Run(2);
        // Two frames after the tap, the text equals the table cooldown cut to an int.
        int first = int.Parse(cd.text);
        Assert.Equal((int)GameMaster.Master.Meta.Get<skill>(70011).cooldown, first);

        // 40 frames, over one second at 30 frames a second, take one off the number shown.
        Scene.Run(40);
        Assert.Equal(first - 1, int.Parse(cd.text));
        // 30 × first more frames run out the cooldown: the text empties and the CD slider is full
        // at 1.
        Scene.Run(30 * first);
        Assert.Equal(string.Empty, cd.text);
        Assert.Equal(1f, Hud("skills/Skill_3/CD").GetComponent<Slider>().value);
        Assert.NotNull(Hud("skills/Skill_3/ui_jinenganniu"));
    }
}
