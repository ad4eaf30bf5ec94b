/*
 * Base for UI panels: Show lazily loads a prefab from the UI folder, named by GetName, puts an
 * instance under the UIManager canvas, then activates it and calls OnShow. The load finishes
 * through a callback, so Show calls made before LoadFinish sets Root are queued and run once it
 * does. Subclasses override the On* hooks, and Unload destroys Root and clears the loaded flag so
 * the next Show loads again.
 */
using System;
using UnityEngine;

/// <summary>
/// UI面板的基类，每个专属的UI面板类都应该继承此类
/// </summary>
public class UIBase : IDisposable
{
    /// <summary>
    /// 根节点
    /// </summary>
    public GameObject Root { get; private set; }

    /// <summary>
    /// 面板上的Manifest组件对象
    /// </summary>
    private Manifest _manifest;
    
    /// <summary>
    /// 是否已经被加载过了
    /// </summary>
    private bool _loaded;
    
    /// <summary>
    /// 加载过后，需要通知的回调
    /// </summary>
    private Action _onLoadCallback;
    
    #region public

    /// <summary>
    /// 释放、清理面板
    /// </summary>
    public virtual void Dispose()
    {
        // Only unloads a panel whose Root exists, so disposing a never-shown panel does nothing.
        if (IsNotDestroyed())
        {
            Unload();
        }
    }

    /// <summary>
    /// 根据key值，获取面板下的某个指定物体
    /// </summary>
    /// <param name="key">物体的key值</param>
    /// <typeparam name="T">Unity类型，如GameObject，Transform，Image等</typeparam>
    /// <returns></returns>
    public T GetItem<T>(string key) where T : UnityEngine.Object
    {
        // Returns null until LoadFinish has run, or if the prefab has no Manifest component.
        if (_manifest != null)
        {
            return _manifest.GetItem<T>(key);
        }

        return null;
    }

    public void Show(object param)
    {
        Load(() => { ActiveRoot(true); OnShow(param); });
    }

    public bool Unload()
    {
        if (IsLoaded() && IsNotDestroyed())
        {
            OnUnload();
            // Detaching first takes the panel off the canvas at once, because Unity carries out
            // Destroy later in the frame.
            Root.transform.SetParent(null, true);
            GameObject.Destroy(Root);
            _loaded = false;
            return true;
        }

        return false;
    }

    public void Hide()
    {
        OnHide();
        ActiveRoot(false);
    }

    public bool IsVisible()
    {
        // activeInHierarchy is also false when a parent of Root is inactive, not only when Root
        // itself is hidden.
        if (null != Root && Root.activeInHierarchy)
        {
            return true;
        }

        return false;
    }

    public virtual string GetName()
    {
        //类名中的"UILogic"替换为"Frame"即为对应UI预制体的名字，如：UIDebugUILogic加载的就是UI/UIDebugFrame预制体
        return this.GetType().ToString().Replace("UILogic", "Frame");
    }

    public void ActiveRoot(bool active)
    {
        if (null != Root)
        {
            Root.SetActive(active);
        }
    }

    public bool IsNotDestroyed()
    {
        return Root != null;
    }

    public bool IsLoaded()
    {
        return _loaded;
    }

    public void Update()
    {
        OnUpdate();
    }

    #endregion
    
    /// <summary>
    /// 当面板被刷新了（不关闭，再次打开）时调用
    /// </summary>
    public virtual void ReloadDatas()
    {
    }

    /// <summary>
    /// 显示面板（面板加载完成之后）
    /// </summary>
    protected virtual void OnShow(object param)
    {
    }

    /// <summary>
    /// 隐藏面板（调用ActiveRoot之前）
    /// </summary>
    protected virtual void OnHide()
    {
    }

    protected virtual void OnLoad()
    {
    }

    protected virtual void OnUnload(){}
    
    protected virtual void OnUpdate(){}
    
    #region 面板资源加载

    /// <summary>
    /// 加载面板（Unity物体）并调用OnLoad
    /// </summary>
    private void Load(Action OnLoadCallback)
    {
        if (_loaded)
        {
            if (IsNotDestroyed())
            {
                OnLoadCallback();
            }
            else
            {
                // Loaded but with no Root means the asset is still loading, so this callback joins
                // the queue that LoadFinish will run.
                _onLoadCallback += OnLoadCallback;
            }
            return;
        }
        
        // Set before the asset arrives, so a second Show during loading does not load again; its
        // callback waits for the panel.
        _loaded = true;

        // Assigning rather than adding starts a fresh callback queue for this load.
        _onLoadCallback = OnLoadCallback;
        ResourceLoader.Load<GameObject>(string.Format("UI/{0}", GetName()), LoadFinish);
    }

    private void LoadFinish(GameObject prefab)
    {
        var ui = GameObject.Instantiate(prefab);
        var rectTransform = ui.transform as RectTransform;
        // The size is read before reparenting and written back after it, so the panel keeps the
        // prefab's size under the canvas.
        var size = rectTransform.sizeDelta;

        ui.transform.parent = Singleton<UIManager>.Instance.UICanvas.transform;
        ui.transform.localPosition = new Vector3(0, 0, 0);
        ui.transform.localRotation = Quaternion.identity;
        ui.transform.localScale = Vector3.one;
        rectTransform.sizeDelta = size;
        ui.transform.name = GetName();

        Root = ui;
        _manifest = ui.GetComponent<Manifest>();

        // OnLoad runs before the queued callbacks, so OnShow can already use Root and GetItem.
        OnLoad();

        _onLoadCallback();
    }

    #endregion
}
