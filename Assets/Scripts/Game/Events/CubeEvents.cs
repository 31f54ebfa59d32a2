/*
 * Event name strings for taps on city features such as districts, citizens, the spire, the theatre
 * and quest points.
 */
namespace Assets.Scripts.Game.Events
{
	public static class CubeEvents
	{
		public const string GENEROUS_CITIZEN_CLICKED 		= "GenerousCitizenClicked";

		public const string DISTRICT_CLICKED 				= "DistrictClicked";

		public const string CITIZEN_CLICKED 				= "CitizenClicked";

		public const string CONTACT_CLICKED	 				= "ContactClicked";

		public const string SPIRE_CLICKED 					= "SpireClicked";

		public const string THEATRE_CLICKED	 				= "TheatreClicked";

		public const string HALL_OF_MEMORIES_CLICKED		= "HallOfMemoriesClicked";

		public const string QUEST_POINT_CLICKED 			= "QuestPointClicked";

		/// <summary>
		/// The value is "Register", without the Clicked suffix that the other values carry, so text
		/// comparisons must use "Register" exactly.
		/// </summary>
		public const string REGISTRATION_CLICKED 			= "Register";
	}

}
