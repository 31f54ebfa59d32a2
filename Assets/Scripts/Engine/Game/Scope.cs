/*
 * A bag of untyped values keyed by name. Set adds a value or overwrites it, and Get returns null
 * for a missing name. The generic helpers test the runtime type of the stored value. A stored null
 * looks the same as a missing name through Get, so Exists checks the key itself.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Utils;

namespace Assets.Scripts.Engine.Game
{
    public class Scope
    {
        private Dictionary<string, object> scopeData;

        public Scope()
        {
            scopeData = new Dictionary<string, object>();
        }

        public void Set(string name, object value)
        {
            if (!Exists(name))
            {
                scopeData.Add(name, value);
            }
            else
            {
                scopeData[name] = value;
            }
        }

        public object Get(string name)
        {
            object returnValue = null;
            scopeData.TryGetValue(name, out returnValue);
            return returnValue;
        }

        public bool GetAs < T >(string name, out T value)
        {
            var obj = Get(name);

            // A null value or a value of another type fails this test, so value is set to
            // default(T) and false is returned. For example, storing 3 and asking for a string
            // gives null and false.
            if (obj is T)
            {
                value = (T) obj;
                return true;
            }

            value = default(T);
            return false;
        }

        public bool Exists(string name)
        {
            return scopeData.ContainsKey(name);
        }

        public bool ExistsAs < T >(string name)
        {
            var obj = Get(name);

            return obj is T;
        }

        public object this[ string name ]
        {
            get { return Get(name); }
            set { Set(name, value); }
        }
    }
}
