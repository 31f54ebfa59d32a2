/*
 * Plain holder for one avatar choice: a profile picture ID, a character ID and four clothing
 * configs for body, clothes, head and hair.
 */
using Assets.Scripts.Engine.Clothing;

namespace Assets.Scripts.Game.UI.Controller
{
    public class AvatarSelection
    {
        public int ProfilePictureID { get; set; }
        public string CharacterID { get; set; }
        public ClothingItemConfigModel Body { get; set; }
        public ClothingItemConfigModel Clothes { get; set; }
        public ClothingItemConfigModel Head { get; set; }
        public ClothingItemConfigModel Hair { get; set; }
    }
}
