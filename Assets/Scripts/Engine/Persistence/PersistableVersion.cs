/*
 * An attribute that carries a version string set through its constructor.
 */
using System;

namespace Assets.Scripts.Engine.Persistence
{
    class PersistableVersion : Attribute
    {
        public PersistableVersion(string version)
        {
            Version = version;
        }

        public string Version { get; private set; }
    }
}
