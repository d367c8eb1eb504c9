/*
 * Plain record pairing an integer ID with a category text.
 */
namespace BusinessLogik
{
    public class BELEG_KATEGORIEN
    {
        public int iID;
        public string strText;
    }

}
