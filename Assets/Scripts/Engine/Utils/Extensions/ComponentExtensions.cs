using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// The T on the first object below this one (depth first, inactive objects included)
        /// that is named name and has a T. Failing that, name is taken as a path for
        /// Transform.Find. Null when nothing matches.
        /// </summary>
        public static T GetComponentNamed<T>(this Component component, string name) where T : Component
        {
            return (T)FindNamed(component.transform, name, t => t.GetComponent<T>());
        }

        public static Component GetComponentNamed(this Component component, Type type, string name)
        {
            return FindNamed(component.transform, name, t => t.GetComponent(type));
        }

        /// <summary>
        /// Every T on this object and all below it, inactive ones included, depth first.
        /// </summary>
        public static List<T> GetAllComponentsInChildren<T>(this Component component) where T : Component
        {
            List<T> found = new List<T>();
            Collect(component.transform, found);
            return found;
        }

        /// <summary>
        /// The first T on this object or below it (inactive ones included), else null.
        /// </summary>
        public static T GetFirstInChildren<T>(this Component component) where T : Component
        {
            List<T> found = GetAllComponentsInChildren<T>(component);
            return found.Count > 0 ? found[0] : component.GetComponentInChildren<T>();
        }

        private static Component FindNamed(Transform root, string name, Func<Transform, Component> getComponent)
        {
            Component found = FindInDescendants(root, name, getComponent);
            if (found == null)
            {
                Transform child = root.Find(name);
                if (child != null)
                {
                    found = getComponent(child);
                }
            }
            return found;
        }

        private static Component FindInDescendants(Transform parent, string name, Func<Transform, Component> getComponent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                {
                    Component component = getComponent(child);
                    if (component != null)
                    {
                        return component;
                    }
                }
                Component below = FindInDescendants(child, name, getComponent);
                if (below != null)
                {
                    return below;
                }
            }
            return null;
        }

        private static void Collect<T>(Transform transform, List<T> found) where T : Component
        {
            found.AddRange(transform.GetComponents<T>());
            for (int i = 0; i < transform.childCount; i++)
            {
                Collect(transform.GetChild(i), found);
            }
        }
    }
}
