/*
 * Maps notification types and product name strings to icon sprites and to tint materials. Each
 * sprite is a SpriteAssetID that pairs a spritesheet path with a sprite name inside it. The
 * material table uses the nested Material class of AssetIDs.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Game.Profile;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    /// <summary>
    /// Constants and data table regarding the game's UI
    /// </summary>
    public class UIDefines
    {

        public const string UIParticleEmitter = "UIParticleEmitter";
        public const string UI_SPRITESHEET_PATH = "Textures/UI/ui_icons";

        /// <summary>
        /// The collection initialiser calls Add, so a duplicate key would throw when the type is
        /// initialised. Reading an unlisted NotificationType through the indexer throws
        /// KeyNotFoundException. Donation is the only entry drawn from the "Textures/UI/firebug"
        /// sheet. PrayerPhrase and Sticker share one sprite.
        /// </summary>
        public static readonly Dictionary<NotificationType, SpriteAssetID> NOTIFICATION_ICONS = new Dictionary<NotificationType, SpriteAssetID>
            {   {NotificationType.Quiz, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_quizz")},
                {NotificationType.BibleStory, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_book")},
                {NotificationType.Video, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_cam_s")},
                {NotificationType.NewFollower, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_followers")},
                {NotificationType.Register, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_write")},
                {NotificationType.Donation, new SpriteAssetID("Textures/UI/firebug", "firebug")},
				{NotificationType.PrayerPhrase, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_stickers")},
                {NotificationType.Sticker, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_stickers")},
                {NotificationType.Bpm, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_play_l")},
                { NotificationType.Prompt, new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_thought_bubble") }
            };

        /// <summary>
        /// The keys use the default case-sensitive comparer, so "donation" matches only in
        /// lowercase while the other keys are capitalised. PrayerPhrase uses "ui_stickers text",
        /// not the "ui_stickers" sprite used in the notification table.
        /// </summary>
        public static readonly Dictionary<string, SpriteAssetID> PRODUCT_ICONS = new Dictionary<string, SpriteAssetID>
            {   {"Quiz", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_quizz")},
                {"BibleStory", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_book")},
                {"Bpm", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_play_l")},
                {"Video", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_cam_s")},
                {"Sticker", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_stickers")},
                {"PrayerPhrase", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_stickers text")},
                {"Prompt", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_thought_bubble")},
                {"XP", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_xp") },
                {"donation", new SpriteAssetID(UI_SPRITESHEET_PATH, "ui_xp") }
            };


        /// <summary>
        /// The key set differs from PRODUCT_ICONS: it has "currency" but no "donation". A product
        /// may therefore be found in one table and missing from the other. Material here is the
        /// nested class below, not UnityEngine.Material.
        /// </summary>
        public static readonly Dictionary<string, AssetID> PRODUCT_ICONS_COLOURS = new Dictionary<string, AssetID>
            {   {"Quiz", Material.Green},
                {"BibleStory", Material.Blue},
                {"Bpm", Material.Red},
                {"Video", Material.Red},
                {"Sticker", Material.Orange},
                {"PrayerPhrase", Material.Brown},
                {"Prompt", Material.Brown},
                {"XP", Material.Blue},
                {"currency", Material.Purple}
            };

        /// <summary>
        /// Inside UIDefines this nested name hides UnityEngine.Material, so code here that needs
        /// Unity's type must name it in full.
        /// </summary>
        public static class Material
        {
            /// <summary>
            /// Each colour below is this folder plus the colour name, for example
            /// "Materials/UI/Tint/Blue".
            /// </summary>
            private const string UI_COLOR_MATERIAL_PATH = "Materials/UI/Tint/";

            public static readonly AssetID Blue = new AssetID(UI_COLOR_MATERIAL_PATH + "Blue");
            public static readonly AssetID Brown = new AssetID(UI_COLOR_MATERIAL_PATH + "Brown");
            public static readonly AssetID Green = new AssetID(UI_COLOR_MATERIAL_PATH + "Green");
            public static readonly AssetID Orange = new AssetID(UI_COLOR_MATERIAL_PATH + "Orange");
            public static readonly AssetID Purple = new AssetID(UI_COLOR_MATERIAL_PATH + "Purple");
            public static readonly AssetID Red = new AssetID(UI_COLOR_MATERIAL_PATH + "Red");
        }
    }
}
