/*
 * Loading screen whose SetProgress caps the value at 1, moves the slider and slides a runner image
 * across.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

public class UILoading : UIBase
{
    private GameObject _runningMan;
    private Slider _slider;
    bool isloaded = false;

    public float Progress { private set; get; }

    protected override void OnLoad()
    {
        _runningMan = GetItem<GameObject>("RunMan");
        _slider = GetItem<Slider>("Slider");
    }

    protected override void OnShow(object param)
    {
        SetProgress(0);

    }



    public float SetProgress(float progress)
    {
        if (progress > 1)
        {
            progress = 1;
        }

        Progress = progress;
        _slider.value = progress;
        // The runner's x is progress times the screen width measured in a 1136x640 reference
        // scale. At 1920x1080 the scale is min(1.690, 1.6875) = 1.6875 and div is 1137, so
        // progress 0.5 gives x 568.5.
        float scale = Mathf.Min((float)Screen.width / 1136f, (float)Screen.height / 640f);
        int div = (int)(Screen.width / scale);

        _runningMan.transform.SetLocalPositionX(progress * div);
        return Progress;
    }

}
