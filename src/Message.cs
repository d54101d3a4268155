/// <summary>
/// Collects the string keys used with Messenger. Each value equals its own field name, so a literal
/// with the same text matches the constant.
/// </summary>
public class Message
{
	/// <summary>
	/// These first keys are const, so their text is compiled into every caller, while the static
	/// readonly ones below are read from this class at run time. Changing a const value needs its
	/// callers rebuilt.
	/// </summary>
	public const string MESSAGE_QUIT_GAME = "MESSAGE_QUIT_GAME";
	public const string MESSAGE_LOGIN_RETRY_WITH_SIMPLE_CONNECTION = "MESSAGE_LOGIN_RETRY_WITH_SIMPLE_CONNECTION";
	/// <summary>
	/// PauseSystem broadcasts these two keys with no argument and without requiring a listener.
	/// </summary>
	public const string MESSAGE_PAUSE = "MESSAGE_PAUSE";
	public const string MESSAGE_RESUME = "MESSAGE_RESUME";

	public const string MESSAGE_MISSION_WAVE_CLEARED = "MESSAGE_MISSION_WAVE_CLEARED";
	public const string MESSAGE_MISSION_NEXT_WAVE = "MESSAGE_MISSION_NEXT_WAVE";

	public const string MESSAGE_INVENTORY_UPDATED = "MESSAGE_INVENTORY_UPDATED";

	public static readonly string MESSAGE_SITUATION_ROOM_ACTIVATE				= "MESSAGE_SITUATION_ROOM_ACTIVATE";
	public static readonly string MESSAGE_SET_ACCOUNT_TYPE               = "MESSAGE_SET_ACCOUNT_TYPE";
	public static readonly string MESSAGE_UPDATED_ACCOUNT_TYPE           = "MESSAGE_UPDATED_ACCOUNT_TYPE";
	public static readonly string MESSAGE_UPDATE_FRIEND_LIST             = "MESSAGE_UPDATE_FRIEND_LIST";
	/// <summary>
	/// This key lacks the MESSAGE_ prefix, but as with the others its value is exactly the field
	/// name.
	/// </summary>
	public static readonly string SET_PLAYER_GENDER                      = "SET_PLAYER_GENDER";
	public static readonly string MESSAGE_LOCALPLAYER_UPDATE_ARMOR       = "MESSAGE_LOCALPLAYER_UPDATE_ARMOR";
	public static readonly string MESSAGE_LOCALPLAYER_UPDATE_WEAPON      = "MESSAGE_LOCALPLAYER_UPDATE_WEAPON";
	public static readonly string MESSAGE_LOCALPLAYER_UPDATE_BULLETS     = "MESSAGE_LOCALPLAYER_UPDATE_BULLETS";
	public static readonly string MESSAGE_LOCALPLAYER_UPDATE_TACTICS     = "MESSAGE_LOCALPLAYER_UPDATE_TACTICS";

	public static readonly string MESSAGE_LOCALPLAYER_EMPTY_BULLET       = "MESSAGE_LOCALPLAYER_EMPTY_BULLET";

	public static readonly string MESSAGE_LOCALPLAYER_USE_GRENADE        = "MESSAGE_LOCALPLAYER_USE_GRENADE";
	public static readonly string MESSAGE_LOCALPLAYER_USE_SUPPORTER      = "MESSAGE_LOCALPLAYER_USE_SUPPORTER";
	public static readonly string MESSAGE_LOCALPLAYER_LEVEL_UP			 = "MESSAGE_LOCALPLAYER_LEVEL_UP";

	/// <summary>
	/// There is one key per slot, so a handler that cares about both slots must register twice.
	/// </summary>
	public static readonly string WEAPON_SLOT1_CHANGED					 = "WEAPON_SLOT1_CHANGED";
	public static readonly string WEAPON_SLOT2_CHANGED					 = "WEAPON_SLOT2_CHANGED";

	/// <summary>
	/// Start and end are separate keys, and nothing here ties one to the other.
	/// </summary>
	public static readonly string MESSAGE_WEAPON_RELOAD_START			 = "MESSAGE_WEAPON_RELOAD_START";
	public static readonly string MESSAGE_WEAPON_RELOAD_END				 = "MESSAGE_WEAPON_RELOAD_END";

	public static readonly string MESSAGE_LOCALPLAYER_WEAPON_CHANGED	 = "MESSAGE_LOCALPLAYER_WEAPON_CHANGED";


	public static readonly string MESSAGE_MISSION_COMPLETED              = "MESSAGE_MISSION_COMPLETED";
	public static readonly string MESSAGE_MISSION_SURRENDER              = "MESSAGE_MISSION_SURRENDER";
	public static readonly string MESSAGE_EXIT_FROM_PLAYSCENE            = "MESSAGE_EXIT_FROM_PLAYSCENE";
	
	public static readonly string MESSAGE_LOCALPLAYER_DIE                = "MESSAGE_LOCALPLAYER_DIE";
	public static readonly string MESSAGE_LOCALPLAYER_RESURRECTION       = "MESSAGE_LOCALPLAYER_RESURRECTION";
	public static readonly string MESSAGE_REMOTEPLAYER_DIE               = "MESSAGE_REMOTEPLAYER_DIE";
	
	public static readonly string MESSAGE_UPDATE_COINS                   = "MESSAGE_UPDATE_COINS";
	public static readonly string MESSAGE_UPDATE_BUCKS                   = "MESSAGE_UPDATE_BUCKS";
	
	public static readonly string MESSAGE_OPEN_OPTION_DIALOG             = "MESSAGE_OPEN_OPTION_DIALOG";
	public static readonly string MESSAGE_CLOSE_OPTION_DIALOG            = "MESSAGE_CLOSE_OPTION_DIALOG";
	/// <summary>
	/// Closing uses two distinct keys, and a listener registered for one does not receive the
	/// other.
	/// </summary>
	public static readonly string MESSAGE_CLOSE_OPTION_DIALOG_PAUSED     = "MESSAGE_CLOSE_OPTION_DIALOG_PAUSED";

	public static readonly string MESSAGE_ITEM_UPGRADE_COMPLETED         = "MESSAGE_ITEM_UPGRADE_COMPLETED";

	public static readonly string MESSAGE_ACHIEVEMENT_COMPLETED          = "MESSAGE_ACHIEVEMENT_COMPLETED";
	public static readonly string MESSAGE_ACHIEVEMENT_REWARD_COLLECTED   = "MESSAGE_ACHIEVEMENT_REWARD_COLLECTED";
	public static readonly string MESSAGE_EXCHANGE_BUCK_WITH_AD_POINTS_COMPLETED = "MESSAGE_EXCHANGE_BUCK_WITH_AD_POINTS_COMPLETED";
}
