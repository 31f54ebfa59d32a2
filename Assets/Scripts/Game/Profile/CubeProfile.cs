/*
 * Aggregates every persisted section of a player's profile. The constructor needs game definitions
 * because the district and rank sections are built from them.
 */
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Game.Web;
using Assets.Scripts.Game.WorldDefinition;

namespace Assets.Scripts.Game.Profile
{
	public class CubeProfile : BasePersistable
	{
	    /// <summary>
	    /// DistrictData and RankData are seeded from definitions; the other sections start empty
	    /// and are filled from persisted data or during play.
	    /// </summary>
	    public CubeProfile(GameDefinitions gameDefinitions)
		{
            DistrictData = new DistrictData(gameDefinitions.Districts);
            QuizData = new QuizData();
            BPMData = new BPMData();
            StoryData = new StoryData();
            NotificationData = new NotificationData();
			Transactions = new WebServiceTransactionQueue();
            TutorialData = new TutorialData();
            HUBCreations = new HUBCreations();
            WalletTransactions = new WalletTransactions();
            RankData = new RankData(gameDefinitions.RankDefinitions);
            SpireLightData = new SpireLightData();
		    DailyQuestionData = new DailyQuestionData();
		    HubPromptsData = new HubPromptsData();
	    }

        [Persisted]
        public DistrictData DistrictData { get; private set; }

        [Persisted]
        public QuizData QuizData { get; private set; }

        [Persisted]
        public BPMData BPMData { get; private set; }

        [Persisted]
        public StoryData StoryData { get; private set; }

        [Persisted]
        public NotificationData NotificationData { get; private set; }

        [Persisted]
        public TutorialData TutorialData { get; private set; }
        
        /// <summary>
        /// Queue of pending web service transactions, persisted with the profile.
        /// </summary>
        [Persisted]
        public WebServiceTransactionQueue Transactions { get; private set; }

        [Persisted]
        public HUBCreations HUBCreations { get; private set; }

        [Persisted]
        public WalletTransactions WalletTransactions { get; private set; }

        [Persisted]
        public RankData RankData { get; private set; }

        [Persisted]
        public SpireLightData SpireLightData { get; private set; }

        [Persisted]
	    public HubPromptsData HubPromptsData { get; private set; }

        [Persisted]
        public DailyQuestionData DailyQuestionData { get; private set; }
    }
}
