/*
 * Kinds of loadable asset, with Unknown as the zero default value.
 */
namespace Assets.Scripts.Engine.Assets
{
   public enum AssetType
    {
        Unknown,
        AssetBundle,
        Prefab,
        Texture,
        Sprite,
        Video,
        Audio,
        Text,
        Font,
        Material
    }

}
