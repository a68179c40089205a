/*
 * Holds the text shown on screen as public static strings in one class, so all displayed wording
 * is kept together. The fields are not readonly, so they can be reassigned at run time.
 */
namespace Strings
{
    public static class UI
    {
        public static string GAME_NAME = "FastTrack";

        /// <summary>
        /// The \n sequences split the text into lines where it is drawn.
        /// </summary>
        public static string TUTORIAL_PART_ONE = "Use W and S to \naccelerate\nand brake";
        public static string TUTORIAL_PART_TWO = "Use A and D to\nchoose direction\n\nPress space to\nstart the game";

        public static string RESTART_TEXT = "Press Space to Restart or";
        public static string MENU_TEXT = "Press Escape to go to Menu";
        public static string METERS_TRAVELLED = "m traveled";
        public static string GAME_OVER = "Game Over";

        public static string IMPRINT = "Example University\nMultiMediaTechnology\nMMP1  Jordan Miller";
        public static string HIGHSCORE = "Highscore";

        public static string METER_ABBREVIATION = "m";
        /// <summary>
        /// The number is written into the text, so it has to change along with Globals.TimeWarning.
        /// </summary>
        public static string TIME_RUNNING_OUT = "10 seconds remaining";
        public static string NO_POWER = "No Power";
        public static string SECOND_ABBREVIATION = "s";
        public static string WARNING_BRAKE = "Brake";
        public static string STATION_INCOMING = "Station Incoming";
    }
}
