/*
 * Static character lookup data: character names mapped to sprites on a single spritesheet, plus
 * citizen names and avatar body-part keys.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;

namespace Assets.Scripts.Game.Assets
{
    public static class CharacterDefines
    {
        // we can actually use any spritesheet for these
        const string CHARACTER_SHEET_1 = "Textures/UI/Npc/characters_spritesheet";

        /// <summary>
        /// Keys are short character names; each value pairs the sheet path with a sprite name
        /// inside that sheet.
        /// </summary>
        public static readonly Dictionary<string, SpriteAssetID> CHARACTER_SPRITES = new Dictionary<string, SpriteAssetID>
        {
            { "Kal", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Kal B")},
            { "Fabula", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Fabula B")},
            { "Keeper", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Keeper B")},
            { "Shiner", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Shiner B")},
            { "Antiqua", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Antiqua B")},
            { "Swift", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Swift B")},
            { "GuildMaster", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Guild Keeper B")},
            { "BoyAvatar", new SpriteAssetID(CHARACTER_SHEET_1, "Avatar Male")},
            { "GirlAvatar", new SpriteAssetID(CHARACTER_SHEET_1, "Valtevo Female")},
            { "Servant", new SpriteAssetID(CHARACTER_SHEET_1, "Servant")},
            { "RomanOfficer", new SpriteAssetID(CHARACTER_SHEET_1, "Roman Officer")},
            { "RomanSoldier", new SpriteAssetID(CHARACTER_SHEET_1, "Roman Soldier")}
        };

        /// <summary>
        /// Unknown names return null instead of throwing; a null name still throws from
        /// ContainsKey, because Dictionary rejects null keys.
        /// </summary>
        public static SpriteAssetID GetCharacterSpriteAssetID(string name)
        {
            return (CHARACTER_SPRITES.ContainsKey(name)) ? CHARACTER_SPRITES[name] : null;
        }

        /// <summary>
        /// Citizen names have no entry in CHARACTER_SPRITES, so GetCharacterSpriteAssetID returns
        /// null for them.
        /// </summary>
        public static readonly string[] CITIZENS = { "Ancoran_Citizen_Female", "Ancoran_Citizen_Male", "Ancoran_Citizen_Child" };

        public static class AvatarBodyPartsNames
        {
            public const string BODY = "body";
            public const string HEAD = "head";
            public const string HAIR = "hair";
            public const string CLOTHES = "clothes";
        }
    }
}
