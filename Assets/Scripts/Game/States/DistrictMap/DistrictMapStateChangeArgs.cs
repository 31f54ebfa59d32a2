/*
 * Carries the target district for a district map state change, with the HUD shown by default and
 * the delay and fade time left unset.
 */
namespace Assets.Scripts.Game.States.DistrictMap
{
	public class DistrictMapStateChangeArgs
	{
        public DistrictMapStateChangeArgs( string district )
        {
            ShowHud = true;
            District = district;
        }

        public string District { get; set; }
		public bool ShowHud { get; set; }
        public float? Delay { get; set; }
        public float? FadeTime { get; set; }
	}
}
