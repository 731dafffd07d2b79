/*
 * Gathers the game's fixed names in one place. Several enums give levels, bonuses, bundles and
 * accessory categories small integer values, and one static class holds the string constants:
 * bundle names, text keys, coroutine names and a preference key. Nothing here holds state or runs
 * logic, and every member is a compile-time constant. A const value is copied into each caller
 * when it is compiled, so code built against an older value keeps that value until it is rebuilt.
 * Most string constants hold exactly their own identifier as value, so the name in code and the
 * key in data read the same.
 */
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    /// <summary>
    /// Five members with implicit values 0 to 4 in declaration order. The members are bare
    /// lowercase words, not the ...bundle strings in Constantes. Those strings also name music and
    /// backgrounds bundles that have no member here, so an enum value cannot be turned into a
    /// bundle name by index or by name alone.
    /// </summary>
    public enum AssetsBundlesEnum
    {
        languages,
        sounds,
        sprites,
        ui,
        stuff
    }

    /// <summary>
    /// Eight levels with values 0 to 7, so Level01 is 0 and Level08 is 7. Inserting a level
    /// anywhere but the end shifts the number of every later member, which matters wherever these
    /// values are stored or compared as integers. The trailing comma after Level08 is allowed in C#
    /// and adds no member.
    /// </summary>
    public enum LevelEnum
    {
        Level01, Level02, Level03, Level04, Level05, Level06, Level07, Level08,
    };

    /// <summary>
    /// Five bonuses, Bonus_001 as 0 through Bonus_005 as 4, so the numeric suffix is always one
    /// more than the underlying value.
    /// </summary>
    public enum BonusEnum
    {
        Bonus_001,
        Bonus_002,
        Bonus_003,
        Bonus_004,
        Bonus_005
    };

    /// <summary>
    /// Eight accessory slots, character as 0 up to pants as 7. Strings from ToString or read by
    /// Enum.Parse must match these identifiers exactly, spelling and case included, so tatoo stays
    /// as written.
    /// </summary>
    public enum StuffCategoryEnum
    {
        character,
        seat,
        glasses,
        hat,
        tatoo,
        wings,
        gloves,
        pants
    };

    /// <summary>
    /// Static and made only of const fields, so there is no instance and no initialization order to
    /// respect. Each value is inlined at the place it is read.
    /// </summary>
    public static class Constantes
    {
        //////////// intitulés des ressources
        public const string SOUNDS_BUNDLE_NAME = "soundsbundle";
        /// <summary>
        /// Unlike the text keys further down, these values are not equal to their identifiers: each
        /// is a lowercase word followed by bundle, for example MUSIC_BUNDLE_NAME holds musicbundle.
        /// </summary>
        public const string MUSIC_BUNDLE_NAME = "musicbundle";
        public const string SPRITES_BUNDLE_NAME = "spritesbundle";
        public const string BACKGROUNDS_BUNDLE_NAME = "backgroundsbundle";
        public const string LANGUAGES_BUNDLE_NAME = "languagesbundle";
        public const string UI_BUNDLE_NAME = "uibundle";
        public const string STUFF_BUNDLE_NAME = "stuffbundle";
        /// <summary>
        /// Holds a readable English sentence rather than an identifier-shaped key; it is the only
        /// value in this class that contains spaces.
        /// </summary>
        public const string LOCALIZED_TEXT_NOT_FOUND = "Localized text not found";

        ////////////////// labels sur boutons, titres de panels, etc...
        // global
        public const string ONLINE_LAST_SAVED_GAME = "LAST_SAVED_GAME";

        // bulles d'aide et de blabla

        public const string BULLE_BD_I_AM_HUNGRY = "BULLE_BD_I_AM_HUNGRY";
        /// <summary>
        /// Each BULLE_BD_ value equals its own identifier; renaming a constant without its string,
        /// or the reverse, breaks the pairing the rest of this group keeps.
        /// </summary>
        public const string BULLE_BD_WANNA_EAT_ALMOST_ALL_THE_FLIES = "BULLE_BD_WANNA_EAT_ALMOST_ALL_THE_FLIES";
        public const string BULLE_BD_THOU_SHALL_NOT_PASS = "BULLE_BD_THOU_SHALL_NOT_PASS";
        public const string BULLE_BD_HM_TASTY = "BULLE_BD_HM_TASTY";
        public const string BULLE_BD_GOOD_BECAUSE_FAT = "BULLE_BD_GOOD_BECAUSE_FAT";
        public const string BULLE_BD_FAT_IS_LIFE = "BULLE_BD_FAT_IS_LIFE";
        public const string BULLE_BD_HM_HOT = "BULLE_BD_HM_HOT";
        public const string BULLE_BD_TASTY_FIREBACK = "BULLE_BD_TASTY_FIREBACK";
        public const string BULLE_BD_I_SHOULD_LET_IT_PASS = "BULLE_BD_I_SHOULD_LET_IT_PASS";
        public const string BULLE_BD_YEAH_PLUMP = "BULLE_BD_YEAH_PLUMP";
        public const string BULLE_BD_OH_NOOO = "BULLE_BD_OH_NOOO";
        public const string BULLE_BD_STILL_HUNGRY = "BULLE_BD_STILL_HUNGRY";
        public const string BULLE_BD_NEW_RECORD = "BULLE_BD_NEW_RECORD";
        public const string BULLE_BD_NOT_LOOKING_GOOD = "BULLE_BD_NOT_LOOKING_GOOD";
        public const string BULLE_BD_OULA_OULA = "BULLE_BD_OULA_OULA";
        public const string BULLE_BD_FEAR_OF_HEIGHTS = "BULLE_BD_FEAR_OF_HEIGHTS";
        public const string BULLE_BD_TASTE_WE_WILL_TASTE = "BULLE_BD_TASTE_WE_WILL_TASTE";
        public const string BULLE_BD_IT_IS_GOOOOD = "BULLE_BD_IT_IS_GOOOOD";
        public const string BULLE_BD_WORLD_CHAMPION = "BULLE_BD_WORLD_CHAMPION";

        /// <summary>
        /// JOKE0 is a single key, while JOKE1 is split into one QUESTION key and two ANSWER keys.
        /// The digits are part of the key text, not enum values.
        /// </summary>
        public const string BULLE_BD_JOKE0 = "BULLE_BD_JOKE0";
        public const string BULLE_BD_JOKE1_QUESTION = "BULLE_BD_JOKE1_QUESTION";
        public const string BULLE_BD_JOKE1_ANSWER1 = "BULLE_BD_JOKE1_ANSWER1";
        public const string BULLE_BD_JOKE1_ANSWER2 = "BULLE_BD_JOKE1_ANSWER2";

        public const string BULLE_BD_I_EAT_THEM_ALL = "BULLE_BD_I_EAT_THEM_ALL";
        public const string BULLE_BD_OR_NOT = "BULLE_BD_OR_NOT";
        public const string BULLE_BD_BOMB_APPROACHING = "BULLE_BD_BOMB_APPROACHING";
        public const string BULLE_BD_BOMB_INCOMING = "BULLE_BD_BOMB_INCOMING";
        public const string BULLE_BD_IT_HURTS = "BULLE_BD_IT_HURTS";
        public const string BULLE_BD_GETTING_BOMBED = "BULLE_BD_GETTING_BOMBED";

        // Tutorial
        // Tutorial Text to be displayed   
        public const string TUTORIAL_001_INTRO_SEE_HOW_TO_PLAY = "TUTORIAL_001_INTRO_SEE_HOW_TO_PLAY";
        /// <summary>
        /// The three-digit prefixes 001 to 029 run in the same order as the declarations here. Each
        /// BIS key reuses the number of the step it sits beside, so 006BIS sorts right after 006,
        /// and several steps have no BIS key at all.
        /// </summary>
        public const string TUTORIAL_002_RULE_THEY_SHALL_NOT_PASS = "TUTORIAL_002_RULE_THEY_SHALL_NOT_PASS";
        public const string TUTORIAL_003_SEE_THEN_DO = "TUTORIAL_003_SEE_THEN_DO";
        public const string TUTORIAL_004_HOW_TO_STRETCH_TONGUE = "TUTORIAL_004_HOW_TO_STRETCH_TONGUE";
        public const string TUTORIAL_005_LOOK_WHEN_I_PUT_MY_FINGER = "TUTORIAL_005_LOOK_WHEN_I_PUT_MY_FINGER";
        public const string TUTORIAL_006_YOUR_TURN_STRETCH_TONGUE = "TUTORIAL_006_YOUR_TURN_STRETCH_TONGUE";
        public const string TUTORIAL_006BIS_TRY_AGAIN_YOUR_TURN_STRETCH_TONGUE = "TUTORIAL_006BIS_TRY_AGAIN_YOUR_TURN_STRETCH_TONGUE";
        public const string TUTORIAL_007_THE_TONGUE_FOLLOWS = "TUTORIAL_007_THE_TONGUE_FOLLOWS";
        public const string TUTORIAL_008_YOUR_TURN_KEEP_TOUCHING_THE_TONGUE_FOLLOWS = "TUTORIAL_008_YOUR_TURN_KEEP_TOUCHING_THE_TONGUE_FOLLOWS";
        public const string TUTORIAL_008BIS_TRY_AGAIN_KEEP_TOUCHING = "TUTORIAL_008BIS_TRY_AGAIN_KEEP_TOUCHING";
        public const string TUTORIAL_009_RELEASE = "TUTORIAL_009_RELEASE";
        public const string TUTORIAL_009BIS_RELEASE = "TUTORIAL_009BIS_RELEASE";
        public const string TUTORIAL_010_A_FLY_I_SHOW_YOU = "TUTORIAL_010_A_FLY_I_SHOW_YOU";
        public const string TUTORIAL_011_A_FLY_YOUR_TURN_CATCH_IT = "TUTORIAL_011_A_FLY_YOUR_TURN_CATCH_IT";
        public const string TUTORIAL_011BIS_TRY_AGAIN_TAP_THE_FLY = "TUTORIAL_011BIS_TRY_AGAIN_TAP_THE_FLY";
        public const string TUTORIAL_012_YOU_KNOW_HOW_TO_CATCH_LITTLE_ONES = "TUTORIAL_012_YOU_KNOW_HOW_TO_CATCH_LITTLE_ONES";
        public const string TUTORIAL_013_WARNING_ANOTHER_ONE = "TUTORIAL_013_WARNING_ANOTHER_ONE";
        public const string TUTORIAL_014_THIS_ONES_TOUGHER = "TUTORIAL_014_THIS_ONES_TOUGHER";
        public const string TUTORIAL_015_FIRST_WAY_TOUCH_LONGER = "TUTORIAL_015_FIRST_WAY_TOUCH_LONGER";
        public const string TUTORIAL_015BIS_FIRST_WAY_WATCH = "TUTORIAL_015BIS_FIRST_WAY_WATCH";
        public const string TUTORIAL_016_SECOND_WAY_TAP_MORE_TIMES = "TUTORIAL_016_SECOND_WAY_TAP_MORE_TIMES";
        public const string TUTORIAL_016BIS_SECOND_WAY_WATCH = "TUTORIAL_016BIS_SECOND_WAY_WATCH";
        public const string TUTORIAL_017_THIRD_WAY_IN_AND_OUT = "TUTORIAL_017_THIRD_WAY_IN_AND_OUT";
        public const string TUTORIAL_017BIS_THIRD_WAY_WATCH = "TUTORIAL_017BIS_THIRD_WAY_WATCH";
        public const string TUTORIAL_018_YOUR_TURN_FOR_A_TOUGHER = "TUTORIAL_018_YOUR_TURN_FOR_A_TOUGHER";
        public const string TUTORIAL_018BIS_TRY_AGAIN_FOR_A_TOUGHER = "TUTORIAL_018BIS_TRY_AGAIN_FOR_A_TOUGHER";
        public const string TUTORIAL_019_TOXIC_ONE = "TUTORIAL_019_TOXIC_ONE";
        public const string TUTORIAL_019BIS_TOXIC_ONE_LET_IT_PASS = "TUTORIAL_019BIS_TOXIC_ONE_LET_IT_PASS";
        public const string TUTORIAL_020_TOXIC_ONE_YOUR_TURN = "TUTORIAL_020_TOXIC_ONE_YOUR_TURN";
        public const string TUTORIAL_020BIS_TRY_AGAIN_TOXIC_ONE = "TUTORIAL_020BIS_TRY_AGAIN_TOXIC_ONE";
        public const string TUTORIAL_021_TOXIC_ONE_EFFECT = "TUTORIAL_021_TOXIC_ONE_EFFECT";
        public const string TUTORIAL_022_GOOD_ONE_LAST_STEP = "TUTORIAL_022_GOOD_ONE_LAST_STEP";
        public const string TUTORIAL_023_BOMBS = "TUTORIAL_023_BOMBS";
        public const string TUTORIAL_023BIS_BOMBS = "TUTORIAL_023BIS_BOMBS";
        public const string TUTORIAL_024_BOMB_WARNING = "TUTORIAL_024_BOMB_WARNING";
        public const string TUTORIAL_025_AVOID_BOMB_BY_JUMPING = "TUTORIAL_025_AVOID_BOMB_BY_JUMPING";
        public const string TUTORIAL_026_DOUBLE_TAP_TO_JUMP = "TUTORIAL_026_DOUBLE_TAP_TO_JUMP";
        public const string TUTORIAL_027_I_SHOW_YOU_HOW_TO_JUMP = "TUTORIAL_027_I_SHOW_YOU_HOW_TO_JUMP";
        public const string TUTORIAL_028_YOUR_TURN_TO_JUMP = "TUTORIAL_028_YOUR_TURN_TO_JUMP";
        public const string TUTORIAL_028BIS_TRY_AGAIN_JUMP = "TUTORIAL_028BIS_TRY_AGAIN_JUMP";
        public const string TUTORIAL_029_NICE_DODGE = "TUTORIAL_029_NICE_DODGE";
        /// <summary>
        /// These three keys carry no step number. Under ordinal string order digits sort before
        /// letters, so TUTORIAL_DO_NOT_HESITATE_TO_TRAIN, TUTORIAL_END and TUTORIAL_QUIT_OR_REDO
        /// all land after TUTORIAL_029_NICE_DODGE, in that order.
        /// </summary>
        public const string TUTORIAL_END = "TUTORIAL_END";
        public const string TUTORIAL_DO_NOT_HESITATE_TO_TRAIN = "TUTORIAL_DO_NOT_HESITATE_TO_TRAIN";
        public const string TUTORIAL_QUIT_OR_REDO = "TUTORIAL_QUIT_OR_REDO";

        // Tutorial - bonus et accessoires
        public const string TUTO_BONUSES_INTRO_01 = "TUTO_BONUSES_INTRO_01";
        /// <summary>
        /// The TUTO_BONUSES_ keys run in sections INTRO, CATCH, BONUS1 to BONUS5, COMBINE and
        /// OUTRO. Each section has its own two-digit counter starting at 01, and section sizes
        /// differ: INTRO has 10, CATCH 7, BONUS1 9, BONUS2 and BONUS3 8 each, BONUS4 6, BONUS5 7,
        /// COMBINE 6 and OUTRO 3.
        /// </summary>
        public const string TUTO_BONUSES_INTRO_02 = "TUTO_BONUSES_INTRO_02";
        public const string TUTO_BONUSES_INTRO_03 = "TUTO_BONUSES_INTRO_03";
        public const string TUTO_BONUSES_INTRO_04 = "TUTO_BONUSES_INTRO_04";
        public const string TUTO_BONUSES_INTRO_05 = "TUTO_BONUSES_INTRO_05";
        public const string TUTO_BONUSES_INTRO_06 = "TUTO_BONUSES_INTRO_06";
        public const string TUTO_BONUSES_INTRO_07 = "TUTO_BONUSES_INTRO_07";
        public const string TUTO_BONUSES_INTRO_08 = "TUTO_BONUSES_INTRO_08";
        public const string TUTO_BONUSES_INTRO_09 = "TUTO_BONUSES_INTRO_09";
        public const string TUTO_BONUSES_INTRO_10 = "TUTO_BONUSES_INTRO_10";
        public const string TUTO_BONUSES_CATCH_01 = "TUTO_BONUSES_CATCH_01";
        public const string TUTO_BONUSES_CATCH_02 = "TUTO_BONUSES_CATCH_02";
        public const string TUTO_BONUSES_CATCH_03 = "TUTO_BONUSES_CATCH_03";
        public const string TUTO_BONUSES_CATCH_04 = "TUTO_BONUSES_CATCH_04";
        public const string TUTO_BONUSES_CATCH_05 = "TUTO_BONUSES_CATCH_05";
        public const string TUTO_BONUSES_CATCH_06 = "TUTO_BONUSES_CATCH_06";
        public const string TUTO_BONUSES_CATCH_07 = "TUTO_BONUSES_CATCH_07";
        /// <summary>
        /// There are five BONUS sections, the same count as BonusEnum's five members, though
        /// nothing in this class links the two. Counters are separate per section, so BONUS1_09 has
        /// no BONUS2 counterpart.
        /// </summary>
        public const string TUTO_BONUSES_BONUS1_01 = "TUTO_BONUSES_BONUS1_01";
        public const string TUTO_BONUSES_BONUS1_02 = "TUTO_BONUSES_BONUS1_02";
        public const string TUTO_BONUSES_BONUS1_03 = "TUTO_BONUSES_BONUS1_03";
        public const string TUTO_BONUSES_BONUS1_04 = "TUTO_BONUSES_BONUS1_04";
        public const string TUTO_BONUSES_BONUS1_05 = "TUTO_BONUSES_BONUS1_05";
        public const string TUTO_BONUSES_BONUS1_06 = "TUTO_BONUSES_BONUS1_06";
        public const string TUTO_BONUSES_BONUS1_07 = "TUTO_BONUSES_BONUS1_07";
        public const string TUTO_BONUSES_BONUS1_08 = "TUTO_BONUSES_BONUS1_08";
        public const string TUTO_BONUSES_BONUS1_09 = "TUTO_BONUSES_BONUS1_09";
        public const string TUTO_BONUSES_BONUS2_01 = "TUTO_BONUSES_BONUS2_01";
        public const string TUTO_BONUSES_BONUS2_02 = "TUTO_BONUSES_BONUS2_02";
        public const string TUTO_BONUSES_BONUS2_03 = "TUTO_BONUSES_BONUS2_03";
        public const string TUTO_BONUSES_BONUS2_04 = "TUTO_BONUSES_BONUS2_04";
        public const string TUTO_BONUSES_BONUS2_05 = "TUTO_BONUSES_BONUS2_05";
        public const string TUTO_BONUSES_BONUS2_06 = "TUTO_BONUSES_BONUS2_06";
        public const string TUTO_BONUSES_BONUS2_07 = "TUTO_BONUSES_BONUS2_07";
        public const string TUTO_BONUSES_BONUS2_08 = "TUTO_BONUSES_BONUS2_08";
        public const string TUTO_BONUSES_BONUS3_01 = "TUTO_BONUSES_BONUS3_01";
        public const string TUTO_BONUSES_BONUS3_02 = "TUTO_BONUSES_BONUS3_02";
        public const string TUTO_BONUSES_BONUS3_03 = "TUTO_BONUSES_BONUS3_03";
        public const string TUTO_BONUSES_BONUS3_04 = "TUTO_BONUSES_BONUS3_04";
        public const string TUTO_BONUSES_BONUS3_05 = "TUTO_BONUSES_BONUS3_05";
        public const string TUTO_BONUSES_BONUS3_06 = "TUTO_BONUSES_BONUS3_06";
        public const string TUTO_BONUSES_BONUS3_07 = "TUTO_BONUSES_BONUS3_07";
        public const string TUTO_BONUSES_BONUS3_08 = "TUTO_BONUSES_BONUS3_08";
        public const string TUTO_BONUSES_BONUS4_01 = "TUTO_BONUSES_BONUS4_01";
        public const string TUTO_BONUSES_BONUS4_02 = "TUTO_BONUSES_BONUS4_02";
        public const string TUTO_BONUSES_BONUS4_03 = "TUTO_BONUSES_BONUS4_03";
        public const string TUTO_BONUSES_BONUS4_04 = "TUTO_BONUSES_BONUS4_04";
        public const string TUTO_BONUSES_BONUS4_05 = "TUTO_BONUSES_BONUS4_05";
        public const string TUTO_BONUSES_BONUS4_06 = "TUTO_BONUSES_BONUS4_06";
        public const string TUTO_BONUSES_BONUS5_01 = "TUTO_BONUSES_BONUS5_01";
        public const string TUTO_BONUSES_BONUS5_02 = "TUTO_BONUSES_BONUS5_02";
        public const string TUTO_BONUSES_BONUS5_03 = "TUTO_BONUSES_BONUS5_03";
        public const string TUTO_BONUSES_BONUS5_04 = "TUTO_BONUSES_BONUS5_04";
        public const string TUTO_BONUSES_BONUS5_05 = "TUTO_BONUSES_BONUS5_05";
        public const string TUTO_BONUSES_BONUS5_06 = "TUTO_BONUSES_BONUS5_06";
        public const string TUTO_BONUSES_BONUS5_07 = "TUTO_BONUSES_BONUS5_07";
        public const string TUTO_BONUSES_COMBINE_01 = "TUTO_BONUSES_COMBINE_01";
        public const string TUTO_BONUSES_COMBINE_02 = "TUTO_BONUSES_COMBINE_02";
        public const string TUTO_BONUSES_COMBINE_03 = "TUTO_BONUSES_COMBINE_03";
        public const string TUTO_BONUSES_COMBINE_04 = "TUTO_BONUSES_COMBINE_04";
        public const string TUTO_BONUSES_COMBINE_05 = "TUTO_BONUSES_COMBINE_05";
        public const string TUTO_BONUSES_COMBINE_06 = "TUTO_BONUSES_COMBINE_06";
        public const string TUTO_BONUSES_OUTRO_01 = "TUTO_BONUSES_OUTRO_01";
        public const string TUTO_BONUSES_OUTRO_02 = "TUTO_BONUSES_OUTRO_02";
        public const string TUTO_BONUSES_OUTRO_03 = "TUTO_BONUSES_OUTRO_03";

        // buttons, popup, messages
        // win & lose
        public const string MSG_WIN = "MSG_WIN";
        /// <summary>
        /// The MSG_, BTN_, LBL_ and TXT_ prefixes are part of each key string itself, so changing a
        /// prefix changes the key, not just the constant name.
        /// </summary>
        public const string MSG_LOSE = "MSG_LOSE";
        public const string BTN_RETRY = "BTN_RETRY";
        public const string BTN_NEXT = "BTN_NEXT";
        public const string LBL_LEVEL = "LBL_LEVEL";
        public const string LBL_SPEED = "LBL_SPEED";
        public const string LBL_SECONDS = "LBL_SECONDS";
        public const string LBL_SCORE_GAIN = "LBL_SCORE_GAIN";
        // titres des panels
        public const string NO_SAVED_GAME = "NO_SAVED_GAME";
        public const string LBL_STARS = "LBL_STARS";
        public const string LBL_UNLOCKED_LEVELS = "LBL_UNLOCKED_LEVELS";
        public const string LBL_SAVED_AT = "LBL_SAVED_AT";
        // connexion
        public const string LBL_SIGNING_IN = "LBL_SIGNING_IN";
        public const string LBL_SIGNIN_FAILED = "LBL_SIGNIN_FAILED";
        public const string LBL_WAIT_WHILE_SIGN_IN = "LBL_WAIT_WHILE_SIGN_IN";
        public const string LBL_WAIT_WHILE_SIGN_OUT = "LBL_WAIT_WHILE_SIGN_OUT";
        // sign out
        public const string BTN_SIGNED_IN_AS = "BTN_SIGNED_IN_AS";
        public const string BTN_SIGN_OUT = "BTN_SIGN_OUT";
        // sign in
        public const string LBL_NOT_SIGNED_IN = "LBL_NOT_SIGNED_IN";
        public const string BTN_SIGN_IN = "BTN_SIGN_IN";
        // GPGS settings
        public const string BTN_GOOGLE_PLAY_GAMES = "BTN_GOOGLE_PLAY_GAMES";
        /// <summary>
        /// These two keys differ only by the NO_ placed before SYNCHRO; each still equals its own
        /// identifier.
        /// </summary>
        public const string LBL_GOOGLE_PLAY_GAMES_AUTO_SCORE_NO_SYNCHRO_REMINDER = "LBL_GOOGLE_PLAY_GAMES_AUTO_SCORE_NO_SYNCHRO_REMINDER";
        public const string LBL_GOOGLE_PLAY_GAMES_AUTO_SCORE_SYNCHRO_REMINDER = "LBL_GOOGLE_PLAY_GAMES_AUTO_SCORE_SYNCHRO_REMINDER";
        // shopping cart
        public const string BTN_CANCEL = "BTN_CANCEL";
        public const string BTN_NOT_ENOUGH_STARS = "BTN_NOT_ENOUGH_STARS";
        public const string TXT_SHOPPING_CART_LEVELS_AND_ACCESSORIES_DETAILS = "TXT_SHOPPING_CART_LEVELS_AND_ACCESSORIES_DETAILS";
        // equip accessories
        public const string LBL_CATEGORY = "LBL_CATEGORY";
        public const string TXT_CONFIRM_EQUIP_STUFF_DETAILS = "TXT_CONFIRM_EQUIP_STUFF_DETAILS";
        public const string TXT_CONFIRM_REMOVE_STUFF_DETAILS = "TXT_CONFIRM_REMOVE_STUFF_DETAILS";
        // shopping preview
        public const string TXT_SHOPPING_CART_DETAILS = "TXT_SHOPPING_CART_DETAILS";


        // nom des coroutines
        public const string COROUTINE_SAYSOMETHING = "SaySomething";
        /// <summary>
        /// Coroutine values are method-style names, not identifier copies like the text keys. Most
        /// are PascalCase, while animVentre starts lowercase. A string passed to Unity's
        /// string-based StartCoroutine or StopCoroutine must match a method name exactly, case
        /// included, so a renamed method needs its string changed here as well.
        /// </summary>
        public const string COROUTINE_SNAP = "Snap";
        public const string COROUTINE_JUMP = "Jump";
        public const string COROUTINE_PLAYPROUT = "PlayProut";
        public const string COROUTINE_EATFLIES = "EatFlies";
        public const string COROUTINE_MALADE = "Malade";
        public const string COROUTINE_PLAYSOUND = "PlaySound";
        public const string COROUTINE_ANIMVENTRE = "animVentre";
        public const string COROUTINE_DISPLAYMESSAGE = "DisplayMessage";
        public const string COROUTINE_DISPLAYMESSAGELONGER = "DisplayMessageLonger";
        /// <summary>
        /// The three DISPLAYMESSAGE values share a common start and differ only by their suffix, so
        /// each must be spelled in full to stay distinct.
        /// </summary>
        public const string COROUTINE_DISPLAYMESSAGELONGERANDKEEPDISPLAYED = "DisplayMessageLongerAndKeepDisplayed";
        public const string COROUTINE_MAJBONUSESBUTTONS = "MajBonusesButtons";

        // sharedpreferences
        public const string LANGUE = "langue";

        /// <summary>
        /// Though placed after the preference key, these are coroutine-name values like the
        /// COROUTINE_ group above. They share one base name, and two of them add a Training or
        /// Hardcore suffix.
        /// </summary>
        public const string COROUTINE_DEROULERLENIVEAU = "DeroulerLeNiveau";
        public const string COROUTINE_DEROULERLENIVEAUTRAINING = "DeroulerLeNiveauTraining";
        public const string COROUTINE_DEROULERLENIVEAUHARDCORE = "DeroulerLeNiveauHardcore";
    }
}
