/*
 * Supplies the fixed string keys that name sound clips. Music, effects, UI and animation sounds
 * are plain const strings. Crowd and umpire lines are per-umpire Dictionary tables, and character
 * lines are tables keyed by Gender. A caller passes one umpire table and an UmpireType to
 * GetSoundByUmpire, which returns that umpire's string, else the UmpireType.Default string, else
 * string.Empty. Every member is static, so all callers share the same values and the same
 * dictionary instances.
 */
using System.Collections.Generic;

/// <summary>
/// The class has no instance members, so everything is reached through the type name, as in
/// SoundConfig.UI_BUY, and creating an instance gains nothing.
/// </summary>
public class SoundConfig
{   
    /// <summary>
    /// These are const fields, so the compiler copies their values into each caller at build time.
    /// Changing a string here means rebuilding any other assembly that reads it, or that assembly
    /// keeps the old value.
    /// </summary>
    public const string MUSIC_RESULT_MATCH_WIN_LOOP    = "result_match_win_lp";
    public const string MUSIC_RESULT_MATCH_LOSE_LOOP   = "result_match_lose_lp";

    /// <summary>
    /// These match outcome keys are separate strings from the result music keys above, so choosing
    /// a result music key does not choose one of these and the reverse.
    /// </summary>
    public const string MATCH_LOSE = "match_lose";
    public const string MATCH_WIN  = "match_win";

    /// <summary>
    /// The whoosh in and whoosh out keys are two independent constants. Neither string is built
    /// from the other, so renaming one clip leaves its partner unchanged.
    /// </summary>
    public const string SPLIT_SCREEN_WHOOSH_IN  = "split_whoosh_in";
    public const string SPLIT_SCREEN_WHOOSH_OUT = "split_whoosh_out";

    public const string CREATE_AVATAR = "create_avatar";

    #region On-Court Sound
    /// <summary>
    /// Each on-court surface has an in and an out key held as two unrelated strings. Nothing in
    /// this class chooses between them, so the caller decides which variant applies.
    /// </summary>
    public const string BALL_IN_BOUNCE          = "ball_in_bounce";
    public const string BALL_OUT_BOUNCE         = "ball_out_bounce";
    public const string BALL_IN_HIT             = "ball_in_hit";
    public const string BALL_OUT_HIT             = "ball_out_hit";
    public const string NET_IN_HIT              = "net_in_hit";
    public const string NET_OUT_HIT             = "net_out_hit";
    public const string PLAYER_SHOE_IN_SQUEAK   = "player_shoe_in_squeak";
    public const string PLAYER_SHOE_OUT_SQUEAK  = "player_shoe_out_squeak";
    /// <summary>
    /// This string does not follow the pattern of the constant's name. Anything that registers or
    /// searches for the clip has to use the string value, not the identifier.
    /// </summary>
    public const string HIGH_LOB_SHOT_SOUND     = "tennis_lobshot_bird_cry";
    #endregion

    #region Power Shot Sound
    /// <summary>
    /// These three general powershot keys sit outside the per-type regions nested below. Each
    /// nested region holds only the extra keys for one shot type.
    /// </summary>
    public const string POWERSHOT_BUILD_UP      = "tennis_powershot_buildup";
    public const string POWERSHOT_HIT_BALL      = "tennis_powershot";
    public const string POWERSHOT_SMASH         = "powershot_smash";
    #region Bomb Shot
    /// <summary>
    /// The fly constant's identifier and its string use different words. Code that matches on clip
    /// names has to use the string, not the identifier.
    /// </summary>
    public const string POWERSHOT_BOMB_FALL     = "powershot_bomb_fall";
    public const string POWERSHOT_BOMB_FLY      = "powershot_bomb_whistle";        
    public const string POWERSHOT_BOMB_EXPLODE  = "powershot_bomb_explode";
    #endregion

    #region Slime Shot
    /// <summary>
    /// Both slime constants hold exactly the same strings as the bomb shot's fly and explode keys,
    /// so the two shot types resolve to the same clips. Giving the slime shot its own sounds only
    /// needs these two values changed.
    /// </summary>
    public const string POWERSHOT_SLIME_BOMB_FLY        = "powershot_bomb_whistle";
    public const string POWERSHOT_SLIME_BOMB_EXPLODE    = "powershot_bomb_explode";
    #endregion

    #region Boomerang
    /// <summary>
    /// The boomerang region has a single key, and its string names a curve ball rather than a
    /// boomerang.
    /// </summary>
    public const string POWERSHOT_CURVE_BALL            = "powershot_curve_ball";
    #endregion

    #region Lightning

    /// <summary>
    /// The lightning region has one key; no loop or end variant exists for it here.
    /// </summary>
    public const string POWERSHOT_LIGHTNING_STRIKE      = "powershot_lightning_strike";

    #endregion

    #region Whirlwind
    /// <summary>
    /// The whirlwind has two keys, a one-off spin key and a separate loop key.
    /// </summary>
    public const string POWERSHOT_WHIRLWIND_SPIN        = "powershot_whirlwind_spin";
    public const string POWERSHOT_WHIRLWIND_LOOP        = "powershot_whirlwind_lp";
    #endregion
    #endregion

    /// <summary>
    /// This key sits with the defend keys, but its string carries a powershot prefix. Any sound
    /// table has to contain the string as written, not a name derived from the identifier.
    /// </summary>
    public const string DEFEND_TIME_SLOW = "powershot_matrix_slow";
    public const string DEFEND_BOOMERANG_LOOP = "defend_boomerang_loop";
    public const string DEFEND_DIVE = "defend_dive";
    public const string DEFEND_SLIDE = "defend_slide";
    public const string DEFEND_DASH = "defend_slide";

    #region Racket Effect
    /// <summary>
    /// The racket glow effect is split into start, loop and end keys, so each phase can be
    /// triggered on its own.
    /// </summary>
    public const string RACKET_EFFECT_START = "tennis_racquet_glow_start";
    public const string RACKET_EFFECT_LOOP = "tennis_racquet_glow_lp";
    public const string RACKET_EFFECT_END = "tennis_racquet_glow_end";
    #endregion

    /// <summary>
    /// The morph has only start and end keys, with no loop key between them.
    /// </summary>
    public const string RACKET_MORPH_START = "tennis_racquet_morph_start";
    public const string RACKET_MORPH_END = "tennis_racquet_morph_end";

    #region Sound Slot
    /// <summary>
    /// Slot keys first cover the spin phases of start, loop and stop. Then comes one key per
    /// outcome, including who serves and who receives. SLOT_NO_PRIZE is the outcome key for when
    /// nothing is won.
    /// </summary>
    public const string SLOT_START_SPIN     = "slot_start_spin";
    public const string SLOT_SPIN_LOOP      = "slot_spin_lp";
    public const string SLOT_STOP_SPIN      = "slot_stop_spin";
    public const string SLOT_PLAYER_SERVE   = "slot_player_serve";
    public const string SLOT_PLAYER_RECEIVE = "slot_player_receive";
    public const string SLOT_COIN_PRIZE     = "slot_coin_prize";
    public const string SLOT_ENERGY_DRINK   = "slot_energy_drink";
    public const string SLOT_FREE_SPIN      = "slot_freespin";
    public const string SLOT_COSTUME_PRIZE  = "slot_costume_prize";
    public const string SLOT_SMOKE_BOMB     = "slot_smoke_bomb";
    public const string SLOT_NO_PRIZE       = "slot_no_prize";
    #endregion

    #region anim sfx

        /// <summary>
        /// These animation keys are single strings, unlike the character tables further down, so
        /// they give the same clip for every character.
        /// </summary>
        public const string ANIM_DIVING_LEFT = "anim_diving_left";
        public const string ANIM_DIVING_RIGHT = "anim_diving_right";
        public const string ANIM_HELICOPTER_SPIN = "anim_helicopter_spin";
        public const string ANIM_IDLE_NEUTRAL = "anim_idle_neutral";
        public const string ANIM_IDLE_RACKET_SWING = "anim_idle_racket_swing";

    #endregion

    /// <summary>
    /// There are three swing keys graded by speed. Nothing in this class maps a speed value to one
    /// of them; the caller picks the constant.
    /// </summary>
    public const string RACKET_SWING_FAST               = "racket_swing_fast";
    public const string RACKET_SWING_MEDIUM             = "racket_swing_medium";
    public const string RACKET_SWING_SLOW               = "racket_swing_slow";

    /// <summary>
    /// The energize and press keys share a powerup prefix. NETPLAY_PRESS is different: its
    /// identifier and its string use different words, so match on the string.
    /// </summary>
    public const string POWERUP_ENERGIZE                = "tennis_powerup_energize";
    public const string POWERUP_PRESS                   = "tennis_powerup_press";
    public const string NETPLAY_PRESS                   = "tennis_playstyle_change";

    /// <summary>
    /// These result screen keys include an XP gauge key whose string ends like the other looping
    /// keys. It is a loop, not a one-off sound.
    /// </summary>
    public const string UI_UNLOCK_ITEM_NOTIFICATION     = "tennis_item_unlock_notification";
    public const string UI_RESULT_LEVEL_UP              = "tennis_results_levelup";
    public const string UI_RESULT_ASSIGN_POINT          = "tennis_results_point_assign";
    public const string UI_RESULT_XP_GAUGE              = "tennis_results_xpgauge_lp";

    /// <summary>
    /// The buy key and its confirm key are separate strings, so a purchase flow can play one
    /// without the other.
    /// </summary>
    public const string UI_BUY                          = "ui_buy";
    public const string UI_BUY_CONFIRM                  = "ui_buy_confirm";

    /// <summary>
    /// These two generic UI feedback keys are distinct from the character's own negative and
    /// positive tables further down.
    /// </summary>
    public const string UI_NEGATIVE                     = "ui_negative";
    public const string UI_POSITIVE                     = "ui_positive";

    /// <summary>
    /// This group of customize screen keys covers scrolling, whooshing, soft selection and a
    /// rejected selection.
    /// </summary>
    public const string UI_CUSTOMIZE_SCROLL             = "ui_customize_scroll";
    public const string UI_CUSTOMIZE_WHOOSH             = "ui_customize_whoosh";
    public const string UI_CUSTOMIZE_SOFTSELECT         = "ui_customize_softselect";
    public const string UI_CUSTOMIZE_ILLEGALSELECT      = "ui_customize_illegalselect";

    /// <summary>
    /// The string spells colour while the identifier spells COLOR. Anything that registers the clip
    /// has to use the string spelling.
    /// </summary>
    public const string UI_COLOR_CHOICE_SCROLL          = "ui_colour_choice_scroll";

    public const string COSTUME_ZIP                     = "tennis_costume_zip";
    
    /// <summary>
    /// SOUND_ON is a const initialised from another const. It always equals UI_CUSTOMIZE_SCROLL's
    /// string and follows it whenever that value changes.
    /// </summary>
    public const string SOUND_ON = UI_CUSTOMIZE_SCROLL;
    /// <summary>
    /// These two strings are in PascalCase, unlike the lowercase strings elsewhere. A
    /// case-sensitive lookup has to use exactly this casing.
    /// </summary>
    public const string COIN_FLIP = "CoinFlip";
    public const string COIN_LAND = "CoinLand";

    #region HOME VOICE
    /// <summary>
    /// The per-umpire tables start here. Each is a public static Dictionary that is not readonly
    /// and is built once with the type. It is shared by every caller and can be edited or
    /// reassigned at runtime, and every later GetSoundByUmpire call would see the change. In the
    /// crowd tables only Remington gets its own string; the other three keys map to one shared
    /// clip.
    /// </summary>
    public static Dictionary<UmpireType, string> CROWD_MATCH_INTRO = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "crowd_match_intro"},
        {UmpireType.Splinter,   "crowd_match_intro"},
        {UmpireType.Squidward,  "crowd_match_intro"},
        {UmpireType.Remington,  "crowd_trailerpark_intro"}
    };
    /// <summary>
    /// Only the Remington entry differs in this table. Default, Splinter and Squidward all return
    /// crowd_point_reached.
    /// </summary>
    public static Dictionary<UmpireType, string> CROWD_POINT_REACHED = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "crowd_point_reached"}, 
        {UmpireType.Splinter,   "crowd_point_reached"},
        {UmpireType.Squidward,  "crowd_point_reached"},
        {UmpireType.Remington,  "crowd_trailerpark_reached"}
    };
    /// <summary>
    /// CROWD_CHEERING holds the same four strings as CROWD_POINT_REACHED, so both tables give the
    /// same clip for any given umpire.
    /// </summary>
    public static Dictionary<UmpireType, string> CROWD_CHEERING = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "crowd_point_reached"},   
        {UmpireType.Splinter,   "crowd_point_reached"},
        {UmpireType.Squidward,  "crowd_point_reached"},
        {UmpireType.Remington,  "crowd_trailerpark_reached"}
    };
    /// <summary>
    /// This loop table follows the same split: a Remington-specific loop string and one shared loop
    /// for the other three.
    /// </summary>
    public static Dictionary<UmpireType, string> CROWD_GENERAL_LOOP = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "crowd_general_lp"}, 
        {UmpireType.Splinter,   "crowd_general_lp"},
        {UmpireType.Squidward,  "crowd_general_lp"},
        {UmpireType.Remington,  "crowd_trailerpark_general_lp"}
    };
    /// <summary>
    /// This table also follows the split: Remington returns crowd_trailerpark_gasping and the
    /// others return crowd_gasping.
    /// </summary>
    public static Dictionary<UmpireType, string> CROWD_GASPING = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "crowd_gasping"}, 
        {UmpireType.Splinter,   "crowd_gasping"},
        {UmpireType.Squidward,  "crowd_gasping"},
        {UmpireType.Remington,  "crowd_trailerpark_gasping"}
    };

    /// <summary>
    /// In the soda table, and in the popcorn table below, all four umpires share one string, so the
    /// chosen umpire makes no difference to the clip for these two actions.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_DRINK_SODA = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "ump_drink_soda"}, 
        {UmpireType.Splinter,   "ump_drink_soda"},
        {UmpireType.Squidward,  "ump_drink_soda"},
        {UmpireType.Remington,  "ump_drink_soda"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_EAT_POPCORN = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "ump_eat_popcorn"},  
        {UmpireType.Splinter,   "ump_eat_popcorn"},
        {UmpireType.Squidward,  "ump_eat_popcorn"},
        {UmpireType.Remington,  "ump_eat_popcorn"}
    };
    #endregion

    /// <summary>
    /// From here on each umpire has a distinct string per line. Every umpire table in this class
    /// lists exactly the keys Default, Splinter, Squidward and Remington. The Default fallback in
    /// GetSoundByUmpire therefore matters only for other UmpireType values or for tables changed at
    /// runtime.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_QUIET = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_qplease"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_qplease"},
        {UmpireType.Squidward,  "tennis_ump_squid_qplease"},
        {UmpireType.Remington,  "tennis_ump_rem_qplease"}
    };
    /// <summary>
    /// GetSoundByUmpire(UMPIRE_FAULT, UmpireType.Remington) finds its key on the first check and
    /// returns tennis_ump_rem_fault without reaching the fallback.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_FAULT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_fault"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_fault"},
        {UmpireType.Squidward,  "tennis_ump_squid_fault"},
        {UmpireType.Remington,  "tennis_ump_rem_fault"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_DOUBLE_FAULT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_dblfault"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_dblfault"},
        {UmpireType.Squidward,  "tennis_ump_squid_dblfault"},
        {UmpireType.Remington,  "tennis_ump_rem_dblfault"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_DEDUCE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_deuce"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_deuce"},
        {UmpireType.Squidward,  "tennis_ump_squid_deuce"},
        {UmpireType.Remington,  "tennis_ump_rem_deuce"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_LET = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_let"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_let"},
        {UmpireType.Squidward,  "tennis_ump_squid_let"},
        {UmpireType.Remington,  "tennis_ump_rem_let"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_OUT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_out"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_out"},
        {UmpireType.Squidward,  "tennis_ump_squid_out"},
        {UmpireType.Remington,  "tennis_ump_rem_out"}
    };
    /// <summary>
    /// The player serve and opponent serve calls are separate tables. The caller picks the table by
    /// whose serve it is, then the entry by umpire.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_PLAYER_SERVE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_p2serve"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_p2serve"},
        {UmpireType.Squidward,  "tennis_ump_squid_p2serve"},
        {UmpireType.Remington,  "tennis_ump_rem_p2serve"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_OPPONENT_SERVE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_o2serve"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_o2serve"},
        {UmpireType.Squidward,  "tennis_ump_squid_o2serve"},
        {UmpireType.Remington,  "tennis_ump_rem_o2serve"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_GAME = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_game"},   
        {UmpireType.Splinter,   "tennis_ump_splinter_game"},
        {UmpireType.Squidward,  "tennis_ump_squid_game"},
        {UmpireType.Remington,  "tennis_ump_rem_game"}
    };
    /// <summary>
    /// The numbered game tables run from one to six, one table per number. Choosing a table from a
    /// game count happens outside this class.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_GAME_1 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_gameone"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_gameone"},
        {UmpireType.Squidward,  "tennis_ump_squid_gameone"},
        {UmpireType.Remington,  "tennis_ump_rem_gameone"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_GAME_2 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_gametwo"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_gametwo"},
        {UmpireType.Squidward,  "tennis_ump_squid_gametwo"},
        {UmpireType.Remington,  "tennis_ump_rem_gametwo"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_GAME_3 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_gamethree"},
        {UmpireType.Splinter,   "tennis_ump_splinter_gamethree"},
        {UmpireType.Squidward,  "tennis_ump_squid_gamethree"},
        {UmpireType.Remington,  "tennis_ump_rem_gamethree"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_GAME_4 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_gamefour"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_gamefour"},
        {UmpireType.Squidward,  "tennis_ump_squid_gamefour"},
        {UmpireType.Remington,  "tennis_ump_rem_gamefour"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_GAME_5 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_gamefive"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_gamefive"},
        {UmpireType.Squidward,  "tennis_ump_squid_gamefive"},
        {UmpireType.Remington,  "tennis_ump_rem_gamefive"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_GAME_6 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_gamesix"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_gamesix"},
        {UmpireType.Squidward,  "tennis_ump_squid_gamesix"},
        {UmpireType.Remington,  "tennis_ump_rem_gamesix"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_GAME_FINAL = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_gamethree"},   
        {UmpireType.Splinter,   "tennis_ump_splinter_gamethree"},
        {UmpireType.Squidward,  "tennis_ump_squid_gamethree"},
        {UmpireType.Remington,  "tennis_ump_rem_gamethree"}
    };
    /// <summary>
    /// The tie break call has its own table rather than being a numbered game entry.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_GAME_TIE_BREAK = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_tiebreak"},   
        {UmpireType.Splinter,   "tennis_ump_splinter_tiebreak"},
        {UmpireType.Squidward,  "tennis_ump_squid_tiebreak"},
        {UmpireType.Remington,  "tennis_ump_rem_tiebreak"}
    };
    /// <summary>
    /// The set call and the match call below are separate tables from the per-game calls above.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_SET = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_set"},   
        {UmpireType.Splinter,   "tennis_ump_splinter_set"},
        {UmpireType.Squidward,  "tennis_ump_squid_set"},
        {UmpireType.Remington,  "tennis_ump_rem_set"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_MATCH = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_match"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_match"},
        {UmpireType.Squidward,  "tennis_ump_squid_match"},
        {UmpireType.Remington,  "tennis_ump_rem_match"}
    };

    /// <summary>
    /// The player win and opponent win calls are separate tables, so the winner decides which table
    /// is passed to GetSoundByUmpire.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_PLAYER_WIN = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_playerwins"},
        {UmpireType.Splinter,   "tennis_ump_splinter_playerwins"},
        {UmpireType.Squidward,  "tennis_ump_squid_playerwins"},
        {UmpireType.Remington,  "tennis_ump_rem_playerwins"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_OPPONENT_WIN = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_oppwins"},    
        {UmpireType.Splinter,   "tennis_ump_splinter_oppwins"}, 
        {UmpireType.Squidward,  "tennis_ump_squid_oppwins"},
        {UmpireType.Remington,  "tennis_ump_rem_oppwins"}
    };
    /// <summary>
    /// UMPIRE_SCORE_LOVE and UMPIRE_SCORE_ALL cover the named parts of a score call. The numeric
    /// point tables follow.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_SCORE_LOVE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_score_love"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_score_love"},
        {UmpireType.Squidward,  "tennis_ump_squid_score_love"},
        {UmpireType.Remington,  "tennis_ump_rem_score_love"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_SCORE_ALL = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_score_all"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_score_all"},
        {UmpireType.Squidward,  "tennis_ump_squid_score_all"},
        {UmpireType.Remington,  "tennis_ump_rem_score_all"}
    };
    /// <summary>
    /// UMPIRE_SCORE_0 holds the same strings as UMPIRE_SCORE_LOVE. A score of zero looked up by
    /// number or by name gets the same love call.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_SCORE_0 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_score_love"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_score_love"},
        {UmpireType.Squidward,  "tennis_ump_squid_score_love"},
        {UmpireType.Remington,  "tennis_ump_rem_score_love"}
    };
    /// <summary>
    /// GetSoundByUmpire(UMPIRE_SCORE_15, UmpireType.Squidward) returns tennis_ump_squid_score_15.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_SCORE_15 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_score_15"},   
        {UmpireType.Splinter,   "tennis_ump_splinter_score_15"},
        {UmpireType.Squidward,  "tennis_ump_squid_score_15"},
        {UmpireType.Remington,  "tennis_ump_rem_score_15"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_SCORE_30 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_score_30"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_score_30"},
        {UmpireType.Squidward,  "tennis_ump_squid_score_30"},
        {UmpireType.Remington,  "tennis_ump_rem_score_30"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_SCORE_40 = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_score_40"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_score_40"},
        {UmpireType.Squidward,  "tennis_ump_squid_score_40"},
        {UmpireType.Remington,  "tennis_ump_rem_score_40"}
    };
    /// <summary>
    /// Advantage uses two tables, one per side, rather than a score value, so the caller picks the
    /// table by which side leads.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_SCORE_ADV_PLAYER = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_advplayer"},  
        {UmpireType.Splinter,   "tennis_ump_splinter_advplayer"},
        {UmpireType.Squidward,  "tennis_ump_squid_advplayer"},
        {UmpireType.Remington,  "tennis_ump_rem_advplayer"}
    };

    public static Dictionary<UmpireType, string> UMPIRE_SCORE_ADV_OPPONENT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_vo_ump_advopponent"}, 
        {UmpireType.Splinter,   "tennis_ump_splinter_advopponent"},
        {UmpireType.Squidward,  "tennis_ump_squid_advopponent"},
        {UmpireType.Remington,  "tennis_ump_rem_advopponent"}
    };
    /// <summary>
    /// Tables from here on use the tennis_sp_ prefix, where the call tables above use tennis_vo_
    /// and tennis_ump_. They name a different set of clips, and the Default entries use ump where
    /// the calls used vo_ump.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_IDLE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_idle"}, 
        {UmpireType.Splinter,   "tennis_sp_splinter_idle"},
        {UmpireType.Squidward,  "tennis_sp_squid_idle"},
        {UmpireType.Remington,  "tennis_sp_rem_idle"}
    };

    /// <summary>
    /// The start-of-match line and the two end-of-match tables below bracket a match, with separate
    /// tables for a player win and a player loss.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_STARTMATCH = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_startmatch"}, 
        {UmpireType.Splinter,   "tennis_sp_splinter_startmatch"},
        {UmpireType.Squidward,  "tennis_sp_squid_startmatch"},
        {UmpireType.Remington,  "tennis_sp_rem_startmatch"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_ENDPLAYERWINS = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_endpwin"},
        {UmpireType.Splinter,   "tennis_sp_splinter_endpwin"},
        {UmpireType.Squidward,  "tennis_sp_squid_endpwin"},
        {UmpireType.Remington,  "tennis_sp_rem_endpwin"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_ENDPLAYERLOSE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_endplose"}, 
        {UmpireType.Splinter,   "tennis_sp_splinter_endplose"},
        {UmpireType.Squidward,  "tennis_sp_squid_endplose"},
        {UmpireType.Remington,  "tennis_sp_rem_endplose"}
    };
    /// <summary>
    /// The point, close score, far score and long rally tables are separate. Deciding which
    /// situation applies is left to the caller.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_POINT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_point"}, 
        {UmpireType.Splinter,   "tennis_sp_splinter_point"},
        {UmpireType.Squidward,  "tennis_sp_squid_point"},
        {UmpireType.Remington,  "tennis_sp_rem_point"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_CLOSESCORE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_closescore"},  
        {UmpireType.Splinter,   "tennis_sp_splinter_closescore"},
        {UmpireType.Squidward,  "tennis_sp_squid_closescore"},
        {UmpireType.Remington,  "tennis_sp_rem_closescore"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_FARSCORE = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_farscore"},  
        {UmpireType.Splinter,   "tennis_sp_splinter_farscore"},
        {UmpireType.Squidward,  "tennis_sp_squid_farscore"},
        {UmpireType.Remington,  "tennis_sp_rem_farscore"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_LONGRALLY = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_longrally"},  
        {UmpireType.Splinter,   "tennis_sp_splinter_longrally"},
        {UmpireType.Squidward,  "tennis_sp_squid_longrally"},
        {UmpireType.Remington,  "tennis_sp_rem_longrally"}
    };
    /// <summary>
    /// There is one special shot commentary table per shot type; the bomb, boomerang and slime
    /// tables follow.
    /// </summary>
    public static Dictionary<UmpireType, string> UMPIRE_SPECIAL_FASTSHOT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_special_fastshot"},  
        {UmpireType.Splinter,   "tennis_sp_splinter_special_fastshot"},
        {UmpireType.Squidward,  "tennis_sp_squid_special_fastshot"},
        {UmpireType.Remington,  "tennis_sp_rem_special_fastshot"}
    };

    public static Dictionary<UmpireType, string> UMPIRE_SPECIAL_BOMBSHOT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_special_bombshot"}, 
        {UmpireType.Splinter,   "tennis_sp_splinter_special_bombshot"},
        {UmpireType.Squidward,  "tennis_sp_squid_special_bombshot"},
        {UmpireType.Remington,  "tennis_sp_rem_special_bombshot"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_SPECIAL_BOOMERANGSHOT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_special_boomerangshot"}, 
        {UmpireType.Splinter,   "tennis_sp_splinter_special_boomerangshot"},
        {UmpireType.Squidward,  "tennis_sp_squid_special_boomerangshot"},
        {UmpireType.Remington,  "tennis_sp_rem_special_boomerangshot"}
    };
    public static Dictionary<UmpireType, string> UMPIRE_SPECIAL_SLIMESHOT = new Dictionary<UmpireType, string>
    {
        {UmpireType.Default,    "tennis_sp_ump_special_slimeshot"},
        {UmpireType.Splinter,   "tennis_sp_splinter_special_slimeshot"},
        {UmpireType.Squidward,  "tennis_sp_squid_special_slimeshot"},
        {UmpireType.Remington,  "tennis_sp_rem_special_slimeshot"}
    };

    #region character sfx
    /// <summary>
    /// These tables are keyed by Gender, not UmpireType, so GetSoundByUmpire cannot read them. Each
    /// starts empty here. Reading a missing key with the indexer throws KeyNotFoundException, so
    /// entries have to be added before a read, or reads have to go through ContainsKey or
    /// TryGetValue.
    /// </summary>
    public static Dictionary<Gender, string> CHARACTER_DIVE = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_SLIDE = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_SERVE = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_GRUNT_HEAVY = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_GRUNT_LIGHT = new Dictionary<Gender, string>();
    /// <summary>
    /// The powershot and smoke bomb grunts are separate tables from the heavy and light grunts
    /// above, each keyed by Gender.
    /// </summary>
    public static Dictionary<Gender, string> CHARACTER_GRUNT_POWERSHOT = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_GRUNT_SMOKEBOMB = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_NEGATIVE = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_POSITIVE = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_UNCERTAIN = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_WAITING = new Dictionary<Gender, string>();
    /// <summary>
    /// The trophy, lose, win, taunt and kiss tables follow the same empty-at-start rule as the rest
    /// of this region.
    /// </summary>
    public static Dictionary<Gender, string> CHARACTER_TROPHY = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_LOSE = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_WIN = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_TAUNT = new Dictionary<Gender, string>();
    public static Dictionary<Gender, string> CHARACTER_KISS = new Dictionary<Gender, string>();

    #endregion

   


    /// <summary>
    /// Resolves one umpire's key with a two-step fallback. A table holding the requested umpire
    /// returns that string. A table lacking it but holding Default returns the Default string. An
    /// empty table returns string.Empty, which is the only signal that no clip was found. A null
    /// p_soundList fails on the first ContainsKey call with a NullReferenceException.
    /// </summary>
    public static string GetSoundByUmpire(Dictionary<UmpireType, string> p_soundList, UmpireType p_umpire)
    {
        // ContainsKey runs before the indexer because Dictionary's indexer throws
        // KeyNotFoundException for a missing key. Checking first turns a miss into a fallback
        // instead of an exception.
        if (p_soundList.ContainsKey(p_umpire))
        {
            return p_soundList[p_umpire];
        }
        else
        {
            // The parameter is not passed by ref, so reassigning it here changes only this call's
            // copy. The caller's variable keeps the umpire it asked for.
            p_umpire = UmpireType.Default;
            // This is the second lookup, for Default. If the caller already passed Default, it
            // repeats the failed first check and falls through to the empty result.
            if (p_soundList.ContainsKey(p_umpire))
            {
                return p_soundList[p_umpire];
            }

            // Reached when neither the requested umpire nor Default is a key. The method returns
            // string.Empty here rather than null.
            return string.Empty;
        }
    }





    

}
