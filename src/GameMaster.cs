/*
 * Scene-wide singleton that builds and owns the game's managers and ticks UI and networking every
 * frame. Start creates the metadata, battle, UI, network and effect managers in that order and
 * then enters a level, so Net and UI stay null until Start has run.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour
{
    private static GameMaster m_instance = null;
    public static GameMaster Master
    {
        get
        {
            return m_instance;
        }
    }

    public MetaManager Meta { get; private set; }

    public static MetaManager MetaMgr
    {
        get
        {
            return Master.Meta;
        }
    }

    public BattleController Battle { get; set; }
    public UIManager UI { get; private set; }
    public NetManager Net { get; private set; }
    public UIEffectComp UIEffect { get; private set; }

    public static bool Test = false;
    //===============================================================================================
    void Awake()
    {
        // A second instance destroys only this component, not its GameObject, and skips SDK init.
        if (null != m_instance)
        {
            Destroy(this);
            return;
        }

        m_instance = this;

        SdkManager.Init();
    }

    // Use this for initialization
    void Start()
    {
        Meta = new MetaManager();
        Meta.Load();

        if (null == Battle)
        {
            Battle = gameObject.AddComponent<BattleController>();
        }

        UI = Singleton<UIManager>.Instance;
        UI.Init();
        Net = new NetManager();
        Net.Init();
        UIEffect = new UIEffectComp();
        // Test picks level002 instead of level001.
        Battle.EnterLevel(Test ? "level002" : "level001");
    }

    // Update is called once per frame
    void Update()
    {
        UI.Update();
        Net.Update();
    }
}
