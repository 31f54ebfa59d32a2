/*
 * Audio channels a sound can belong to: effects, music or Bible readings.
 */
namespace Assets.Scripts.Engine.Audio
{
   public enum AudioChannelType { SFX, Music, BibleReadings }
}
