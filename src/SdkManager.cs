/*
 * Sets up a persistent SdkManager object that sends a launch statistic as soon as the component is
 * added, then starts the Adjust SDK after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SdkManager : MonoBehaviour
{

    void Awake()
    {
        BIManager.DoAction(EmBiAction.BI_Launch);
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        StartCoroutine(DoInit());
    }

    public static void Init()
    {
        GameObject goSdk = GameObject.Find("SdkManager");
        if (goSdk == null)
        {
            goSdk = new GameObject("SdkManager");
        }

        // Reuses an existing object and component, so repeated Init calls create no second manager
        // and send no second launch report.
        SdkManager sm = goSdk.GetComponent<SdkManager>();
        if (null == sm)
        {
            sm = goSdk.AddComponent<SdkManager>();
        }
    }

    IEnumerator DoInit()
    {
        // Waits ten seconds, then starts the analytics SDK.
        yield return new WaitForSeconds(10);
        AdjustSdkUtil.init();
    }
}
