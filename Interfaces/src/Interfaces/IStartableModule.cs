using System;
using Interfaces;
using WkDbInterface;
using JalreRio;

namespace Interfaces
{
	/// <summary>
	/// A module that the main module can start, resume, restart and shut down.
	/// </summary>
	public interface IStartableModule : IWkStoppable
	{
		/// <summary>
		/// hier werden vom jeweiligen ModulManager die zu implementierenden Mehtoden, Property's und Events festgelegt 
		/// die vom MainModul für das/die gerade verwendete(n) Childmodul(e) bereitgestellt oder zur Verfügung gestellt werden.
		/// </summary>

		void StartModule(Interfaces.IWkGrafik grafikAdapter, WkDbInterface.IWkDbConnectionFactory DbAdapter, Interfaces.IWkOs OsAdapter);

		/// <summary>
		/// Called before the app exits so the module can free its resources.
		/// </summary>
		void CleanUpForExit();

		/// <summary>
		/// Returns true if the module has handled the back key itself.
		/// </summary>
		bool BackPressed();

		string ModuleName { get; }

		void Redraw();

		/// <summary>
		/// Runs cleanup when the module starts and returns an int result.
		/// </summary>
		int CleanUpAtStart();

		string GetExitMessage();

		WkVersion Version { get; }

		/// <summary>
		/// Returns true if the key press has been handled.
		/// </summary>
		bool OnKeyDown(int keyCode);

		void OnRestart();

        void OnResume();

		/// <summary>
		/// Called when the app is opened through an external URI.
		/// </summary>
		void OnExtenalUriReceived(string callingUri);

		/// <summary>
		/// Only the main menu module sets this to true; every other module returns false.
		/// </summary>
		bool MemoryAccessMandatory { get; } // nur für das MainMenu-Modul auf True setzen!
	}

}
