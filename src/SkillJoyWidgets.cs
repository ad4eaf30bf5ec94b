/*
 * Provides Init and Update hooks whose bodies are empty, so calling them does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using UnityGameFramework.Runtime;

public class SkillJoyWidgets
{
    public void Init()
    {
    }

    public void Update()
    {
    }
}
