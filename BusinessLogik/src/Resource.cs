namespace BusinessLogik
{
	/// <summary>
	/// Layout ids of the two screens that name their Android layout (what the Android build
	/// generates for a library as Resource.designer.cs). BusinessLogik cannot see PriveVel.Droid's Resource class,
	/// so the ids stand here; the screens pass them on as their dialog number.
	/// </summary>
	public partial class Resource
	{
		public partial class Layout
		{
			public const int BrennstoffeArtikelauswahlIxsania = 0x7f0b0003;
			public const int CTourVerladenTourPositionen = 0x7f0b0004;
		}
	}
}
