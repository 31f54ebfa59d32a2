/*
 * Each method hands the object's transform to the ComponentExtensions method of the same name, so
 * name and path matching, depth-first order and inactive children work just as they do there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    /// <summary>
    /// The ComponentExtensions look-ups, started from a GameObject's transform.
    /// </summary>
    public static class GameObjectExtensions
    {
        public static T GetComponentNamed<T>(this GameObject gameObject, string name) where T : Component
        {
            return gameObject.transform.GetComponentNamed<T>(name);
        }

        public static List<T> GetAllComponentsInChildren<T>(this GameObject gameObject) where T : Component
        {
            return gameObject.transform.GetAllComponentsInChildren<T>();
        }

        public static T GetFirstInChildren<T>(this GameObject gameObject) where T : Component
        {
            // Falls back to Unity's GetComponentInChildren only when the depth-first walk finds
            // nothing.
            return gameObject.transform.GetFirstInChildren<T>();
        }
    }
}
