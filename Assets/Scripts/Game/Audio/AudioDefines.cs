/*
 * Asset IDs for the game's music and sound effects, built from resource paths.
 */
using Assets.Scripts.Engine.Assets;

namespace Assets.Scripts.Game.Audio
{
    public static class AudioDefines
    {
        public static class Music
        {
            /// <summary>
            /// Created once, when the type is first used, and shared by every caller as a static
            /// readonly AssetID.
            /// </summary>
            public static readonly AssetID ValtevoTheme = new AssetID("Audio/Music/ValtevoTheme");
        }

        public static class SoundFX
        {
            /// <summary>
            /// Sound paths are ROOT plus a folder plus a name, e.g. ROOT + UI + "default_click"
            /// gives "Audio/SoundFX/UI/default_click".
            /// </summary>
            public const string ROOT = "Audio/SoundFX/";
            public const string UI = "UI/";
            public const string VALTEVO = "Valtevo/";

            public static readonly AssetID DefaultClick = new AssetID(ROOT + UI + "default_click");
            public static readonly AssetID CloseClick = new AssetID(ROOT + UI + "close_click");
            public static readonly AssetID ToggleClick = new AssetID(ROOT + UI + "toggle_click");

            public static readonly AssetID NotificationPanelClose = new AssetID(ROOT + UI + "Notification_menu_close");
            public static readonly AssetID NotificationPanelOpen = new AssetID(ROOT + UI + "Notification_menu_slide_open");

            public static readonly AssetID LightTheSpire = new AssetID(ROOT + VALTEVO + "light_the_spire");
            public static readonly AssetID FirebugArrive = new AssetID(ROOT + VALTEVO + "firebug_arrive");
            public static readonly AssetID FirebugCollect = new AssetID(ROOT + VALTEVO + "firebug_collect");
        }
    }
}
