using System;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.Engine.Utils
{
    /// <summary>
    /// A list of objects in use, backed by a pool of released ones. CreateObj hands back a
    /// released object when there is one (in whatever state it was released) and makes a new
    /// one otherwise. Enumeration, Count and the indexer cover the objects in use, oldest first.
    /// </summary>
    public class PooledList<T> : IEnumerable<T>
    {
        private readonly Func<T> factory;
        private readonly List<T> active = new List<T>();
        private readonly Stack<T> released = new Stack<T>();

        /// <summary>
        /// New objects come from T's parameterless constructor.
        /// </summary>
        public PooledList() : this(() => (T)Activator.CreateInstance(typeof(T), true))
        {
        }

        public PooledList(Func<T> factory)
        {
            this.factory = factory;
        }

        public int Count
        {
            get { return active.Count; }
        }

        public T this[int index]
        {
            get { return active[index]; }
        }

        public T CreateObj()
        {
            T obj = released.Count > 0 ? released.Pop() : factory();
            active.Add(obj);
            return obj;
        }

        /// <summary>
        /// Returns the object to the pool; nothing happens if it is not in use.
        /// </summary>
        public void DestroyObj(T obj)
        {
            if (active.Remove(obj))
            {
                released.Push(obj);
            }
        }

        public void Clear()
        {
            Clear(null);
        }

        /// <summary>
        /// Returns every object in use to the pool, calling onDestroy on each first.
        /// </summary>
        public void Clear(Action<T> onDestroy)
        {
            foreach (T obj in active)
            {
                if (onDestroy != null)
                {
                    onDestroy(obj);
                }
                released.Push(obj);
            }
            active.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return active.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
