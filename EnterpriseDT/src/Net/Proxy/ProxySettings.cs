using System.ComponentModel;

namespace EnterpriseDT.Net.Proxy
{
	/// <summary>
	/// Settings for a proxy between client and server. This project sets none, so connections
	/// go direct; the connection listens for changes through PropertyChangeHandler.
	/// </summary>
	public class ProxySettings
	{
		public PropertyChangedEventHandler PropertyChangeHandler { get; set; }
	}
}
