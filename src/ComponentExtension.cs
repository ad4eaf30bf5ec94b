using UnityEngine;

namespace Extension
{
    /// <summary>
    /// The name search and the null-safe switch of UnityExtension, for code that imports this
    /// namespace.
    /// </summary>
    public static class ComponentExtension
    {
        public static T FindComponent<T>(this Transform root, string name) where T : Component
        {
            return UnityExtension.FindComponent<T>(root, name);
        }

        public static void ActiveRoot(this Component c, bool active)
        {
            UnityExtension.ActiveRoot(c, active);
        }
    }
}
