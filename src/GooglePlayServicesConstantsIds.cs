using UnityEngine;

/** Class containing string IDs for different GPS achievements. */
public static class GooglePlayServicesConstantsIds {
	public const string achievement_speedster_ii="ACHIEVEMENT_ID_SPEEDSTER_II"; 
	public const string achievement_skys_the_limit_ii="ACHIEVEMENT_ID_SKYS_THE_LIMIT_II";
	public const string achievement_on_fire_i="ACHIEVEMENT_ID_ON_FIRE_I";
	public const string achievement_on_fire_ii="ACHIEVEMENT_ID_ON_FIRE_II";
	public const string achievement_skys_the_limit_i="ACHIEVEMENT_ID_SKYS_THE_LIMIT_I";
	public const string achievement_skys_the_limit_iv="ACHIEVEMENT_ID_SKYS_THE_LIMIT_IV";
	public const string achievement_close_call="ACHIEVEMENT_ID_CLOSE_CALL";
	public const string achievement_on_fire_v="ACHIEVEMENT_ID_ON_FIRE_V";
	/// <summary>
	/// Single achievements like this one have no tier suffix in either the field name or the value.
	/// </summary>
	public const string achievement_noob="ACHIEVEMENT_ID_NOOB";
	public const string achievement_hooked_i="ACHIEVEMENT_ID_HOOKED_I";
	public const string achievement_skys_the_limit_v="ACHIEVEMENT_ID_SKYS_THE_LIMIT_V";
	public const string achievement_the_dictionary_i="ACHIEVEMENT_ID_THE_DICTIONARY_I";
	/// <summary>
	/// Da Bomb, like Speedster, stops at tier III.
	/// </summary>
	public const string achievement_da_bomb_ii="ACHIEVEMENT_ID_DA_BOMB_II";
	public const string achievement_not_now="ACHIEVEMENT_ID_NOT_NOW";
	public const string achievement_on_fire_iv="ACHIEVEMENT_ID_ON_FIRE_IV";
	public const string achievement_hooked_v="ACHIEVEMENT_ID_HOOKED_V";
	/// <summary>
	/// Checkmate has five tiers; IV appears before I, II and III.
	/// </summary>
	public const string achievement_checkmate_iv="ACHIEVEMENT_ID_CHECKMATE_IV";	
	public const string achievement_the_dictionary_ii="ACHIEVEMENT_ID_THE_DICTIONARY_II";
	public const string achievement_hooked_ii="ACHIEVEMENT_ID_HOOKED_II";
	public const string achievement_on_fire_iii="ACHIEVEMENT_ID_ON_FIRE_III";
	public const string achievement_skys_the_limit_iii="ACHIEVEMENT_ID_SKYS_THE_LIMIT_III";
	/// <summary>
	/// As const strings these are copied into callers when compiled, so changing an ID needs every
	/// assembly that uses it rebuilt.
	/// </summary>
	public const string achievement_tie="ACHIEVEMENT_ID_TIE";
	public const string achievement_underdog="ACHIEVEMENT_ID_UNDERDOG";
	public const string achievement_speedster_i="ACHIEVEMENT_ID_SPEEDSTER_I";	
	public const string achievement_the_ultimate_move="ACHIEVEMENT_ID_THE_ULTIMATE_MOVE";
	public const string achievement_speedster_iii="ACHIEVEMENT_ID_SPEEDSTER_III";
	public const string achievement_the_dictionary_iv="ACHIEVEMENT_ID_THE_DICTIONARY_IV";
	public const string achievement_hooked_iv="ACHIEVEMENT_ID_HOOKED_IV";
	public const string achievement_the_challenge="ACHIEVEMENT_ID_THE_CHALLENGE";
	public const string achievement_checkmate_ii="ACHIEVEMENT_ID_CHECKMATE_II";	
	public const string achievement_checkmate_iii="ACHIEVEMENT_ID_CHECKMATE_III";	
	public const string achievement_going_the_distance_v="ACHIEVEMENT_ID_GOING_THE_DISTANCE_V";	
	public const string achievement_checkmate_i="ACHIEVEMENT_ID_CHECKMATE_I";	
	public const string achievement_lemon="ACHIEVEMENT_ID_LEMON";
	public const string achievement_going_the_distance_ii="ACHIEVEMENT_ID_GOING_THE_DISTANCE_II";
	public const string achievement_sweet_sixteen="ACHIEVEMENT_ID_SWEET_SIXTEEN";
	public const string achievement_the_dictionary_iii="ACHIEVEMENT_ID_THE_DICTIONARY_III";
	public const string achievement_globetrotter="ACHIEVEMENT_ID_GLOBETROTTER";
	public const string achievement_checkmate_v="ACHIEVEMENT_ID_CHECKMATE_V";
	public const string achievement_top_notch="ACHIEVEMENT_ID_TOP_NOTCH";
	public const string achievement_juggernaut="ACHIEVEMENT_ID_JUGGERNAUT";
	public const string achievement_going_the_distance_iv="ACHIEVEMENT_ID_GOING_THE_DISTANCE_IV";
	public const string achievement_bookworm="ACHIEVEMENT_ID_BOOKWORM";
	public const string achievement_friendly="ACHIEVEMENT_ID_FRIENDLY";
	public const string achievement_da_bomb_iii="ACHIEVEMENT_ID_DA_BOMB_III";
	public const string achievement_going_the_distance_iii="ACHIEVEMENT_ID_GOING_THE_DISTANCE_III";
	public const string achievement_going_the_distance_i="ACHIEVEMENT_ID_GOING_THE_DISTANCE_I";	
	public const string achievement_fantastic_four="ACHIEVEMENT_ID_FANTASTIC_FOUR";
	public const string achievement_hooked_iii="ACHIEVEMENT_ID_HOOKED_III";	
	public const string achievement_da_bomb_i="ACHIEVEMENT_ID_DA_BOMB_I";
	public const string achievement_the_dictionary_v="ACHIEVEMENT_ID_THE_DICTIONARY_V";
}
