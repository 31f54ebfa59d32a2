/*
 * Caches the details of one property that has the Persisted attribute: its name, getter, setter
 * and attribute. It also stores the name used when saving, which is the attribute's
 * PersistedFieldName if set and the property name if not.
 */
using System;
using System.Reflection;

namespace Assets.Scripts.Engine.Persistence
{
    class PersistedPropertyInfo
    {
        public PersistedPropertyInfo( PropertyInfo property)
        {
            // Takes the first Persisted attribute found. The property must carry one, because
            // indexing an empty array fails.
            var attribute = property.GetCustomAttributes( typeof ( Persisted ), false )[ 0 ];
            if(attribute is Persisted)
            {
                Attribute = (Persisted) attribute;
            }

            PropertyName = property.Name;
            Property = property;
            // GetSetMethod and GetGetMethod return only public accessors, so a non-public one is
            // stored as null.
            Setter = property.GetSetMethod();
            Getter = property.GetGetMethod();
            
            if(Attribute.PersistedFieldName != null)
            {
                PersistedName = Attribute.PersistedFieldName;
            }
            else
            {
                PersistedName = Property.Name;
            }
        }

        public string PropertyName { get; private set; }

        public string PersistedName { get; private set; }

        public PropertyInfo Property { get; private set; }

        public MethodInfo Setter { get; private set; }

        public MethodInfo Getter { get; private set; }

        public Persisted Attribute { get; private set; }
    }
}
