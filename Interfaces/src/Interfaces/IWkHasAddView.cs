namespace Interfaces
{
	/// <summary>
	/// Wrapper-Interface für die Methode AddView aus IRecsActivity
	/// </summary>
    public interface IWkHasAddView
    {
		/// <summary>
		/// Adds an element with separate layout rules for portrait and landscape.
		/// </summary>
		void AddView(IWkGrafikElement element,LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape);
    }
}
