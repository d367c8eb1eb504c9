namespace Interfaces
{
	/// <summary>
	/// Device actions that PerformAction can simulate.
	/// </summary>
	public enum WkButtonType
	{
		Undefined,
		Home, //e.g. simulates 'HOME-button' to unlock with pin-code (not usefull in Android 4+ ?!?)
		Back
	};
}
