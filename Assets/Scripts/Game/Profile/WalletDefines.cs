namespace Assets.Scripts.Game.Profile {
	public static class WalletDefines
	{
		// A transaction where the currency is received by the wallet/manager,
		// but the app is slightly unaware of the actual destination of those funds
		public static class Receiver
		{
			public const string DistrictUnlock				    = "DistrictUnlock";
			/// <summary>
			/// Quest is a receiver only; no sender shares its string.
			/// </summary>
			public const string Quest = "Quest";
			
		}



		// The end point of transaction, the source of the transfer.
		public static class Sender
		{
			public const string Debug							= "Debug";
			public const string StartingCurrency				= "StartingCurrency";
			public const string AccountRegistration				= "AccountRegistration";
			public const string FactualQuiz							= "FactualQuiz";
			public const string ProfileQuiz						= "ProfileQuiz";
			/// <summary>
			/// LightingTheSpire aliases FactualQuiz, so both senders record the same string and
			/// cannot be told apart.
			/// </summary>
			public const string LightingTheSpire				= FactualQuiz;

			public const string GenerousCitizen					= "GenerousCitizen";

			public const string DailyQuestion					= "DailyQuestion";
			

		}

	}
}
