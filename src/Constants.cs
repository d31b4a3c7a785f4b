/// <summary>
/// Holds the game's tuning values as compile-time constants and a few static readonly arrays,
/// grouped into regions by feature and read directly by the managers. ClutterManager uses
/// OFFLINE_POOP_INTERVAL to turn time away into pending poops, VIDEO_REWARD_POOP_TIME as its
/// rewarded-video cooldown table, and NOTIFY_FREE_POOP as the free-poop notification name. The
/// class has no instance state; the arrays are readonly references whose elements can still be
/// written, so an assignment into one changes the value for every reader.
/// </summary>
public class Constants
{

	// This file hold all the default game constants. If something is not defaulted then it goes in the Manager itself.
	#region Pet AI Timer Constants

	public const float MAX_NEED_WAIT_TIME = 8;
	public const float MIN_NEED_WAIT_TIME = 5;
	public const float EXTRA_NEED_WAIT_TIME = 30;
	public const float NEED_WAIT_TIME_CYCLE_INCREMENT = 5;

	public const float NEXT_CYCLE_COUNT = 3;

	public const float SICKNESS_CYCLE_COUNT = 3;
	public const double CYCLE_RESET_SECONDS = 3600; // 60 minutes

	public const float BORED_REACTION_TIME = 2;

	public const float PAT_MIN = 3;
	public const float PAT_MAX = 6;

	public const float DEAD_TIME = 3.5f;

	public const float HUNGRY_MIN = 1;
	public const float HUNGRY_MAX = 2;

	public const float TUBE_MIN = 12.5f;
	public const float TUBE_MAX = 9;

	public const float FOOD_TIMER = 0.2f;

	public const int COINS_GAINED_HUNGER = 5;
	public const int COINS_GAINED_HUNGER_COMPLETION = 50;
	public const int EXP_GAINED_HUNGER = 5;
	public const int EXP_GAINED_HUNGER_COMPLETION = 50;

	public const int COINS_GAINED_HYGENE = 10;
	public const int COINS_GAINED_HYGENE_COMPLETION = 50;
	public const int EXP_GAINED_HYGENE = 10;
	public const int EXP_GAINED_HYGENE_COMPLETION = 50;

	public const int COINS_GAINED_SLEEP = 3;
	public const int COINS_GAINED_SLEEP_COMPLETION = 50;
	public const int EXP_GAINED_SLEEP = 3;
	public const int EXP_GAINED_SLEEP_COMPLETION = 50;

	public const int COINS_GAINED_BOREDOM = 10;
	public const int COINS_GAINED_BOREDOM_COMPLETION = 50;
	public const int EXP_GAINED_BOREDOM = 10;
	public const int EXP_GAINED_BOREDOM_COMPLETION = 50;

	public const int FIRST_TRAP_REQUIRMENT = 250;
	public const int SECOND_TRAP_REQUIRMENT = 500;

	#endregion

	#region Traps

	public const float MAX_DRAG_DISTANCE = 1;
	public const float MAX_FLY_TIME = 1.25f;
	public const float FLY_PAUSE_TIME = 0.25f;
	public const float RETURN_TO_SPEED = 100;

	#endregion

	#region Movement constants

	public const float INITIAL_MOVE_SPEED = 15;
	public const float INCREMENT_MOVE_SPEED = 15;
    public const float INITIAL_FLYING_SPEED = 50;
    public const float INCREMENT_FLYING_SPEED = 10;

	public const float BORDER_X_OFFSET = 0;
	public const float BORDER_Y_OFFSET = 4;

    public const float GRAVITY = 10;

    public const float MINIMUM_ALTITUDE = -30;

	public const float MAX_TIME_TO_DO_ACTION = 4;
	public const float MIN_TIME_TO_DO_ACTION = 6;

	#region Saved in PlayerPrefs

	/// <summary>
	/// Static readonly because C# allows no const arrays; each array holds seven entries, the same
	/// as MAX_LEVEL, so any index above six throws IndexOutOfRangeException.
	/// </summary>
	public static readonly int[] EVO_SCORE_REQUIREMENTS = { 50, 300, 600, 1200, 3000, 6000, 12000 };
	public static readonly int[] EVO_TIME = { 15, 900, 3600, 21600, 43200, 86400, 172800 };

	public const float STARVATION_TIME = 10;
	public const float STARVATION_TIMER_INCREASE = 0.1f;
	public const float STARVATION_TIMER_SUPER_INCREASE = 0.25f;

	/// <summary>
	/// PlayerPrefs key; renaming it leaves any data saved under the old key unread.
	/// </summary>
	public const string PREF_PET_DATA = "PetData";

	#endregion

	#endregion

	#region Wallet Constants

	public const int DEFAULT_WALLET = 1000;
	public const int LV1_WALLET = 5000;
	public const int LV2_WALLET = 20000;
	public const int LV3_WALLET = 100000;
	public const int LV4_WALLET = 1000000;

	#endregion

	#region Diet constants
	public const int BALANCE_DIET_INDEX = 1;
	public const int BALANCE_DIET_INDEX_INCREMENT = 1;

	#endregion

	#region Food Constants

	public const float DEFAULT_FOOD_SPAWN_RATE = 1;
	public const float FOOD_SPAWN_DECREASE_UPGRADE = 0.15f;

	#endregion

	#region Boredom Constants

	public const float DEFAULT_BOREDOM_TIMER = 7;
	public const float BOREDOM_TIMER_INCREASE = 0.1f;
	public const float BOREDOM_TIMER_SUPER_INCREASE = 0.25f;

	#endregion

	#region Pat Constants

	public const float INTERVAL_BETWEEN_PAT = 0.3f;
	public const float INTERVAL_BETWEEN_PAT_DECREASE = 0.15f;
	public const float PAT_PET_EXTRA_COIN_CHANCE = 0.5f;

	#endregion

	#region No Sleep Constants

	public const float DEFAULT_NO_SLEEP_TIMER = 7;
	public const float NO_SLEEP_TIMER_INCREASE = 0.1f;
	public const float NO_SLEEP_TIMER_SUPER_INCREASE = 0.25f;

	#endregion

	#region Hygene Constants

	public const float DEFAULT_HYGENE_TIMER = 7;
	public const float HYGENE_TIMER_INCREASE = 0.35f;
	public const float HYGENE_TIMER_SUPER_INCREASE = 0.50f;

	#endregion

	#region Shower Constants

	public const float DEFAULT_SHOWER_INVULNERABLE_TIME = 4;
	public const float SHOWER_INVULNERABLE_INCREASE_TIME = 1;

	#endregion

	#region Evolution Constants

	public const int DEFAULT_STARTING_EXP = 10;
	public const float LV1_EXP_UPGRADE = 0.1f;
	public const float LV2_EXP_UPGRADE = 0.2f;
	public const float LV3_EXP_UPGRADE = 0.3f;
	public const float LV4_EXP_UPGRADE = 0.4f;

	#endregion

	#region Event Constants

	public const float DEFAULT_EVENT_TIME = 3600;

	#endregion

	#region File Location
	/// <summary>
	/// These end without a slash, unlike PREFAB_BODY_PART_DIRECTORY, so they are complete paths
	/// rather than prefixes.
	/// </summary>
	public const string UPGRADE_DATABASE_FILE_LOCATION = "Databases/UpgradeDatabase";
	public const string EVENT_DATABASE_FILE_LOCATION = "Databases/EventDatabase";
	public const string ENERGY_DATABASE_FILE_LOCATION = "Databases/EnergyDatabase";
	public const string MUTATION_DATABASE_FILE_LOCATION = "Databases/MutationDatabase";
	#endregion

	#region Poop Constants

	public const int POOP_HP = 1;
	public const int GOLDEN_POOP_HP = 1;
	public const int POOP_DANGER_COUNT = 3;

	public const float RADIOACTIVE_POOP_CHANCE = 0.1f;

	#endregion

	#region Efficiency Constants

	public const double EFFICIENCY_DURATION = 600;
	public const double EFFICIENCY_RESET_DURATION = 3600;
	#endregion

	#region Default values

	public const string PREF_LEVEL_DEFAULT_VALUE = "1|0|1 1 1";
	public const double LOW_ENERGY = 300;
	/// <summary>
	/// Seconds of time away per pending poop; ClutterManager.Load divides the elapsed seconds by it
	/// and truncates, so an hour away gives 3600 / 36 = 100 poops before the cap is applied. Being
	/// double keeps the division fractional until that cast.
	/// </summary>
	public const double OFFLINE_POOP_INTERVAL = 36;
	public const float DIARRHEA_INVULNERABLE_TIME = 10;

	#endregion

	#region Minigame constants

	public const int CLAW_GAME_COST = 25;

	#endregion

	#region Revive constants

	public const int STARTING_ALLOWABLE_BUY_PET_COUNT = 10;
	public const int REVIVE_LIMB_COST = 25;
	public const int REVIVE_BODYPART_COST = 10;
	public const int REVIVE_BASE_COST = 10;
	public const int MAX_ALLOWABLE_BUY_PET_COUNT = 5;
			
	public const int SYRINGE_UNLOCK_COST = 200;
	public const int DEFAULT_UNLOCK_SLOTS = 8;

	#endregion

	#region Mutation unlock constants

	public const float MUTATION_COST_PER_MINUTE = 1;

	#endregion

	#region BodyParts Prefab Location

	/// <summary>
	/// The trailing slash lets a part name be appended directly.
	/// </summary>
	public const string PREFAB_BODY_PART_DIRECTORY = "Prefabs/BodyParts/";

	#endregion

	#region Evolution

	public const int MAX_LEVEL = 7;
	public const float EVOLUTION_COST_PER_MINUTE = 1;
	public const int REWARD_SCORE = 25;

	#endregion

	#region Booster Counter

	public const int DEFAULT_BOOSTER_COUNTER = 600;
	public const int DEFAULT_SKINNER_COUNTER = 45;
	public const int FASTER_SKINNER_COUNTER = 15;
	public const int BOOSTED_SKINNER_COUNTER = 2;
	public const int SKINNER_COIN_PRIZE_1 = 10;
	public const int SKINNER_COIN_PRIZE_2 = 20;
	public const int SKINNER_COIN_PRIZE_3 = 200;

	#endregion

	#region Potions

	/// <summary>
	/// Cooldown seconds, indexed by the reward count and clamped to the last entry; ClutterManager
	/// raises the count before it sets the cooldown, so its first reward waits 180 seconds and the
	/// third and later rewards wait 1800.
	/// </summary>
	public static readonly int[] VIDEO_REWARD_POOP_TIME = { 0, 180, 900, 1800 };

	#endregion

	#region Mutation

	public const int MAX_MUTATION_SCREENSHOTS = 85;
	public const int MAX_VIDEO_REVIVE = 3;

	#endregion

	#region Notifications

	public const string NOTIFY_MUTATION_COMPLETE = "Mutation Complete";
	public const string NOTIFY_EVOLUTION_COMPLETE = "Evolution Complete";
	public const string NOTIFY_LOW_ENERGY = "Low Energy";
	/// <summary>
	/// Passed by ClutterManager as the name when it schedules the free-poop reminder.
	/// </summary>
	public const string NOTIFY_FREE_POOP = "Free Poop";

	#endregion

	#region Debug

	public const bool SYRINGE_TEST_MODE = false;

	#endregion

	#region Tags

	public const string KILLER_TAG = "Killer";
	public const string REWARD_TAG = "Reward";

	#endregion

	public const float DISTANCE_ASK_REVIEW = 2000;

	public const int OFFLINE_STAMINA_EVERY_SECOND = 12;
	public const int DEFAULT_STAMINA_TIME_SECONDS = 300;
	public const int MAX_STAMINA_TIME_SECONDS = 300;
	public const int COST_PER_STAMINA = 1;

	public const float REWARD_BOX_X_OFFSET = 100;
	public const float REWARD_BOX_X_DROP_OFFSET = 20;

	public const float TIER1_REQUIRED_POINTS = 400;
	public const float TIER2_REQUIRED_POINTS = 100;
	public const float TIER3_REQUIRED_POINTS = 50;
	public const int TIER1_MAX_REWARD_COUNT = 20;
	public const int TIER2_MAX_REWARD_COUNT = 100;
	public const int TIER3_MAX_REWARD_COUNT = 200;
	public const float BONUS_PRIZE_REQUIRED_DISTANCE = 500.00f;

	public const int TUTORIAL_REWARD_COMPLETION_AMOUNT = 20;

	public const int HEAD_SYRINGE_BUY_COST = 25;
	public const int HEAD_SYRINGE_BUY_INCREMENT_COST = 25;
	public const int HEAD_SYRINGE_SELL_COST = 1;

	public const int LEG_SYRINGE_BUY_COST = 150;
	public const int LEG_SYRINGE_BUY_INCREMENT_COST = 50;
	public const int LEG_SYRINGE_SELL_COST = 2;

	public const int WING_SYRINGE_BUY_COST = 250;
	public const int WING_SYRINGE_BUY_INCREMENT_COST = 50;
	public const int WING_SYRINGE_SELL_COST = 5;

	public const int LIMB_SYRINGE_BUY_COST = 150;
	public const int LIMB_SYRINGE_BUY_INCREMENT_COST = 50;
	public const int LIMB_SYRINGE_SELL_COST = 40;

	public const int RARE_SELL_VALUE = 20;
	public const int UNCOMMON_SELL_VALUE = 2;
	public const int COMMON_SELL_VALUE = 1;
}
