/*
 * Marks a property as persisted, with an optional stored field name and a union or intersection
 * set operator for dictionaries.
 */
using System;

namespace Assets.Scripts.Engine.Persistence
{
    public class Persisted : Attribute
    {
        public Persisted()
        {
        }

        public string PersistedFieldName { get; set; }

        public SetOperator DictionarySetOperator { get; set; }

        public enum SetOperator
        {
            Union,
            Intersection,
        }
    }
}
