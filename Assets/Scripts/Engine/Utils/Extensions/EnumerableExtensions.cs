/*
 * Runs the action on each item in turn, in whatever order the sequence enumerates them.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Engine.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }
    }
}
