/*
 * An exception whose message gets a "[TypeName] " prefix when a type is passed.
 */
using System;

namespace Assets.Scripts.Engine.Persistence
{
    class BasePersistableException : Exception
    {
        public BasePersistableException ( string msg, Type type = null ) : base ( ( type != null ? "[" + type.Name + "] " : string.Empty ) + msg )
        {
            
        }
    }
}
