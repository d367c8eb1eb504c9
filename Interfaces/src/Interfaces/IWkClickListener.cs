namespace Interfaces
{
	/// <summary>
	/// delegate class for ClickListener
	/// das delegate kann auch benutzt werden, um das Bearbeiten von Clicks aus der UI HAUPTTHREAD zu delegieren
	/// </summary>
	public delegate bool IWkClickListener(object sender);
}
