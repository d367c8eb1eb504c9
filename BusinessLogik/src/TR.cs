/*
 * Begin, End and Abort are static and have empty bodies, so calls do nothing.
 */
namespace BusinessLogik
{
	public class TR
	{

		static public void Begin( )
		{
		}

		static public void End( )
		{
		}

		static public void Abort( )
		{
		}
	}
}
