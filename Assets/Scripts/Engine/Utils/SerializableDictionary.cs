using System;
using System.Collections.Generic;

namespace Assets.Scripts.Engine.Utils
{
    /// <summary>
    /// A dictionary Unity can serialise: two parallel lists, the value for keys[i] being
    /// values[i].
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue>
    {
        public List<TKey> keys = new List<TKey>();
        public List<TValue> values = new List<TValue>();

        /// <summary>
        /// Throws KeyNotFoundException for a key that is not there.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                int index = keys.IndexOf(key);
                if (index < 0 || index >= values.Count)
                {
                    throw new KeyNotFoundException("No value for key " + key);
                }
                return values[index];
            }
        }
    }
}
