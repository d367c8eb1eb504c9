/*
 * Integer codes for screen orientation, plus a test that treats every code other than the two
 * portrait codes as horizontal.
 */
namespace PageBase
{
    public class ScreenOrientation
    {
        public const int UNSPECIFIED = 0;   // Keine Orientierung
        public const int PORTRAIT = 1;      // Hochformat
        public const int LANDSCAPE = 2;     // Querformat
        public const int REVERSEPORTRAIT = 3;
        public const int REVERSELANDSCAPE = 4;

        /// <summary>
        /// UNSPECIFIED (0) and unknown values such as 7 both return true.
        /// </summary>
        public static bool IsScreenHorizontal(int orientation)
        {
            if (orientation == ScreenOrientation.PORTRAIT || orientation == ScreenOrientation.REVERSEPORTRAIT) return false;
            return true;
        }
    }
}
