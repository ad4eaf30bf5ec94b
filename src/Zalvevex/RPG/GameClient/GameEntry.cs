/*
 * Acts as a single scene entry point. In Awake it stores itself in a static field and caches one
 * instance of each game-framework component found on its own object or its children, then exposes
 * them through static properties. Every accessor reads s_Instance directly, so calling one before
 * Awake has run throws a NullReferenceException. IsAvailable reports whether the field is set, and
 * GetCacheComponent requires exactly one component of each type.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Zalvevex.RPG.GameClient
{
    public sealed class GameEntry : MonoBehaviour
    {
        private EventComponent m_Event = null;
         private EntityComponent m_Entity = null;
        private SceneComponent m_Scene = null;
        private LocalizationComponent m_Localization = null;
        private ProcedureComponent m_Procedure = null;
        private ResourceComponent m_Resource = null;
        private BaseComponent m_Base = null;
        private SoundComponent m_Sound = null;
        private UIComponent m_UI = null;
         private DataTableComponent m_DataTable = null;
          private LoadingComponent m_Loading = null;
          private SettingComponent m_Setting = null;
          private DownloadComponent m_Download = null;

        /// <summary>
        /// GameEntry derives from a Unity object, so this uses Unity's overloaded equality and also
        /// returns false once the GameEntry has been destroyed.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return s_Instance != null;
            }
        }

        public static BaseComponent GameBase
        {
            get
            {
                // Like every accessor below, this returns the field cached in Awake without a new
                // lookup, so it gives the component that was present when Awake ran.
                return s_Instance.m_Base;
            }
        }

        public static EntityComponent Entity
        {
            get
            {
                return s_Instance.m_Entity;
            }
        }

        public static EventComponent Event
        {
            get
            {
                return s_Instance.m_Event;
            }
        }

        public static LocalizationComponent Localization
        {
            get
            {
                return s_Instance.m_Localization;
            }
        }

        public static ProcedureComponent Procedure
        {
            get
            {
                return s_Instance.m_Procedure;
            }
        }

        public static ResourceComponent Resource
        {
            get
            {
                return s_Instance.m_Resource;
            }
        }

        public static SoundComponent Sound
        {
            get
            {
                return s_Instance.m_Sound;
            }
        }

        
        public static UIComponent UI
        {
            get
            {
                return s_Instance.m_UI;
            }
        }

        public static SceneComponent Scene
        {
            get { return s_Instance.m_Scene; }
        }

        public static DataTableComponent DataTable
        {
            get
            {
                return s_Instance.m_DataTable;
            }
        }

        public static LoadingComponent Loading
        {
            get
            {
                return s_Instance.m_Loading;
            }
        }
        public static SettingComponent Setting
        {
            get { return s_Instance.m_Setting; }
        }

        public static DownloadComponent DownLoad
        {
            get
            {
                return s_Instance.m_Download;
            }
        }


        /// <summary>
        /// This is set only in Awake. If a second GameEntry awakes, it replaces the first as the
        /// instance that every accessor returns.
        /// </summary>
        private static GameEntry s_Instance = null;

        /// <summary>
        /// s_Instance must be assigned first because GetCacheComponent searches from it.
        /// </summary>
        private void Awake()
        {
            s_Instance = this;
            // Each lookup stands alone, so the order of these calls does not change the results.
            // If Log.Fatal returns for a missing or duplicated component, that field is left null.
            m_Base = GetCacheComponent<BaseComponent>();
            m_Entity = GetCacheComponent<EntityComponent>();
            m_Event = GetCacheComponent<EventComponent>();
            m_Procedure = GetCacheComponent<ProcedureComponent>();
            m_Resource = GetCacheComponent<ResourceComponent>();
            m_Scene = GetCacheComponent<SceneComponent>();
            m_Sound = GetCacheComponent<SoundComponent>();
            m_UI = GetCacheComponent<UIComponent>();
            m_Setting = GetCacheComponent<SettingComponent>();
            m_Download = GetCacheComponent<DownloadComponent>();
            m_Loading = GetCacheComponent<LoadingComponent>();
            m_Localization = GetCacheComponent<LocalizationComponent>();
            m_DataTable = GetCacheComponent<DataTableComponent>();
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public static void Restart()
        {
        }

        public static void ShutDown()
        {
        }

        /// <summary>
        /// Returns the single T found on the GameEntry's object or its children. With zero matches,
        /// or more than one, it logs a fatal message and returns null; for example, two
        /// SoundComponents give null rather than either one.
        /// </summary>
        private static T GetCacheComponent<T>() where T : Component
        {
            // GetComponentsInChildren includes the object's own components and, by default, skips
            // inactive children.
            T[] components = s_Instance.GetComponentsInChildren<T>();
            if (components.Length > 1)
            {
                GameFramework.Log.Fatal("Game framework must have only one '{0}' type component.", typeof(T).Name);
            }
            else if (components.Length == 1)
            {
                return components[0];
            }
            else
            {
                GameFramework.Log.Fatal("Game framework must have '{0}' type component.", typeof(T).Name);
            }

            return null;
        }
    }
}
