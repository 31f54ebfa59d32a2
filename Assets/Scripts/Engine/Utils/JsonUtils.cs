using SimpleJson;

namespace Assets.Scripts.Engine.Utils
{
    /// <summary>
    /// Unity values as JSON objects: a Vector3 is {"x":..,"y":..,"z":..}.
    /// </summary>
    public static class JsonUtils
    {
        public static JsonNode Vector3(UnityEngine.Vector3 vector)
        {
            JsonClass node = new JsonClass();
            node["x"].AsFloat = vector.x;
            node["y"].AsFloat = vector.y;
            node["z"].AsFloat = vector.z;
            return node;
        }

        /// <summary>
        /// Missing members read as 0.
        /// </summary>
        public static UnityEngine.Vector3 Vector3(JsonClass node)
        {
            return new UnityEngine.Vector3(node["x"].AsFloat, node["y"].AsFloat, node["z"].AsFloat);
        }
    }
}
