// Stand-in of the Unity engine: namespaces the scripts import without using anything from them.
namespace UnityEngine.SceneManagement { internal static class Imported { } }
namespace UnityEngine.Analytics { internal static class Imported { } }
namespace UnityEngine.Assertions { internal static class Imported { } }
namespace UnityEngine.Serialization { internal static class Imported { } }
