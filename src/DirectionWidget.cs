/*
 * Connects two on-screen joysticks to the local player. The movement stick feeds its normalized
 * direction into Visual.Move and stops movement on release. The light stick shows the player's
 * light and turns it along the drag direction. That stick's press state is kept in _lightPressed
 * by its down and up callbacks, and Update reapplies it to the light every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using Zalvevex.RPG.GameClient;

public class DirectionWidget
{
    private ScrollCircle _joy;

    private ScrollCircle _lightJoy;
    bool _lightPressed;
    public DirectionWidget(GameObject root)
    {
        // Both ScrollCircle children must exist under the root, and assigning their callbacks here
        // replaces any that were set earlier.
        _joy = root.FindComponent<ScrollCircle>("Joy");
        _joy.OnDragCallback = OnDrag;
        _joy.OnUp = OnUp;

        _lightJoy = root.FindComponent<ScrollCircle>("LightJoy");
        _lightJoy.OnDragCallback = OnLightDrag;
        _lightJoy.OnDragBeginCallback = OnLightDragBegin;
        _lightJoy.OnDragEndCallback = OnLightDragEnd;
        _lightJoy.OnUp = OnLightUp;
        _lightJoy.OnDown = OnLightDown;
    }

    private void OnLightUp()
    {
        _lightPressed = false;
    }

    private void OnLightDown()
    {
        _lightPressed = true;
    }

    private void OnDrag(Vector2 vec)
    {
        // The handlers and Update skip when there is no local player.
        var me = GameMaster.Master.Battle.Me;
        if (me == null)
        {
            return;
        }
        me.Visual.Move(vec, true);
    }

    private void OnUp()
    {
        var me = GameMaster.Master.Battle.Me;
        if (me == null)
        {
            return;
        }
        me.Visual.Move(Vector2.zero, false);
    }

    private void OnLightDragBegin(Vector2 vec)
    {
    }

    private void OnLightDrag(Vector2 vec)
    {
        var me = GameMaster.Master.Battle.Me;
        if (me == null)
        {
            return;
        }
        // The stick's 2D direction is laid on the ground plane, x to x and y to z, so (0, 1)
        // points the light along +z.
        me.ThirdPerson.ShowLight(true, new Vector3(vec.x, 0, vec.y));
        me.ThirdPerson.RotateLight(new Vector3(vec.x, 0, vec.y));
    }

    private void OnLightDragEnd(Vector2 vec, bool moved, bool longPressed)
    {
        var me = GameMaster.Master.Battle.Me;
        if (me == null)
        {
            return;
        }
        me.ThirdPerson.ShowLight(false, new Vector3(vec.x, 0, vec.y));
    }

    public void Init()
    {
    }

    /// <summary>
    /// Runs every frame and, while there is a local player, forces the light on or off from the press
    /// state, with a zero direction.
    /// </summary>
    public void Update()
    {
        if (GameMaster.Master.Battle.Me == null)
        {
            return;
        }
        // Both branches pass a zero direction, so only visibility is set here; aiming happens in
        // OnLightDrag.
        if (!_lightPressed)
        {
            var me = GameMaster.Master.Battle.Me;
            me.ThirdPerson.ShowLight(false, Vector3.zero);
        }
        if (_lightPressed)
        {
            var me = GameMaster.Master.Battle.Me;
            me.ThirdPerson.ShowLight(true, Vector3.zero);
        }
    }
}
