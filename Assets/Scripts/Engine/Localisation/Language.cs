/*
 * Supported languages, each pinned to an explicit number starting from English at 0.
 */
namespace Assets.Scripts.Engine.Localisation
{
    public enum Language
    {
        English = 0,
        French = 1,
        German = 2,
        Spanish = 3,
        Portuguese = 4
    }
}
