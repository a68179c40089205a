/*
 * Groups the string keys for textures, sounds, fonts and music into nested classes, so callers
 * name an asset by a field rather than by a literal. Texture keys that share a prefix use a colon
 * to name a variant, such as a lever or throttle position. Three arrays collect related keys in a
 * fixed order. All fields are static readonly, so each value is set once when its class is
 * initialized.
 */
namespace Strings
{
    public static class Asset
    {
        public class Texture
        {
            public static readonly string GRASS = "grass";
            public static readonly string LOGO = "logo";
            public static readonly string ARROWS = "arrows";

            public static readonly string LEVER_STRAIGHT = "lever:straight";
            public static readonly string LEVER_LEFT = "lever:left";
            public static readonly string LEVER_RIGHT = "lever:right";
            /// <summary>
            /// Holds the three lever keys in the order straight, left, right, which differs from
            /// the Left, Straight, Right order of LeverDirection, so any lookup by index must
            /// follow this array's order.
            /// </summary>
            public static readonly string[] LEVER_POSITIONS = {
                LEVER_STRAIGHT,
                LEVER_LEFT,
                LEVER_RIGHT
            };

            public static readonly string THROTTLE_DECELERATE = "throttle:decelerate";
            public static readonly string THROTTLE_IDLE = "throttle:idle";
            public static readonly string THROTTLE_ACCELERATE = "throttle:accelerate";
            /// <summary>
            /// Runs from slowing down to speeding up, with idle at index 1 in the middle.
            /// </summary>
            public static readonly string[] THROTTLE_POSITIONS = {
                THROTTLE_DECELERATE,
                THROTTLE_IDLE,
                THROTTLE_ACCELERATE
            };

            public static readonly string STATION_WARNING = "station-warning";

            public static readonly string PERSON = "person";
            public static readonly string SPEEDOMETER = "speedometer";
            public static readonly string TIMER = "timer";

            public static readonly string TRAIN = "train";
            public static readonly string CARRIAGE = "carriage";
            public static readonly string COUPLING = "coupling";

            public static readonly string TRACKS_SINGLE = "tracks:single";
            public static readonly string TRACKS_DOUBLE = "tracks:double";
            public static readonly string TRACKS_DOUBLE_SWITCH = "tracks:double-switch";
            public static readonly string TRACKS_TRIPLE = "tracks:triple";
            public static readonly string TRACKS_TRIPLE_SWITCH = "tracks:triple-switch";
            public static readonly string TRACKS_STATION = "tracks:station";
            public static readonly string TRACKS_RATING = "tracks:rating";

            public static readonly string PEOPLE = "people";

            public static readonly string OBSTACLES_FOG = "obstacles:fog";
            public static readonly string OBSTACLES_WOOD = "obstacles:wood";
            public static readonly string OBSTACLES_NO_POWER = "obstacles:no-power";
        }

        public static class Sound
        {
            public static readonly string HORN = "horn";
            /// <summary>
            /// Has the same value, train, as Texture.TRAIN; the two fields are kept apart only by
            /// belonging to different classes.
            /// </summary>
            public static readonly string TRAIN = "train";
            public static readonly string WOOD = "wood";

            public static readonly string SCREAM_1 = "scream_1";
            public static readonly string SCREAM_2 = "scream_2";
            public static readonly string SCREAM_3 = "scream_3";
            public static readonly string SCREAM_4 = "scream_4";
            public static readonly string SCREAM_5 = "scream_5";
            /// <summary>
            /// Lists all five scream keys; readonly fixes only the array reference, so its elements
            /// could still be reassigned.
            /// </summary>
            public static readonly string[] SCREAMS = {
                SCREAM_1,
                SCREAM_2,
                SCREAM_3,
                SCREAM_4,
                SCREAM_5,
            };
        }

        public static class Font
        {
            public static readonly string FONT_8BIT_WONDER = "8bit_wonder";
        }

        public static class Music
        {
            public static readonly string GAME = "game";
        }
    }
}
