using JalreRio;

namespace DialogUtilities
{
	/// <summary>
	/// Interface für das Anzeigen von MessgeBoxen
	/// </summary>
	public interface IWkMessageBox
	{
		/// <summary>
		/// Shows a message box with up to three buttons; each button's handler runs when that
		/// button is pressed.
		/// </summary>
		void ShowMessageBox(int iIcon, string strTitle, string strMessage, 
		                    string strTextBtn1, System.EventHandler evHndBtn1, 
		                    string strTextBtn2, System.EventHandler evHndBtn2, 
		                    string strTextBtn3, System.EventHandler evHndBtn3);

		/// <summary>
		/// A second variant with the same parameter list as ShowMessageBox, kept as its own entry
		/// point.
		/// </summary>
		void ShowMessageBox2(int iIcon, string strTitle, string strMessage, 
		                    string strTextBtn1, System.EventHandler evHndBtn1, 
		                    string strTextBtn2, System.EventHandler evHndBtn2, 
		                    string strTextBtn3, System.EventHandler evHndBtn3);

		/// <summary>
		/// Same as ShowMessageBox, but the message body comes from a WkDataTable instead of a
		/// string.
		/// </summary>
		void ShowMessageBox(int iIcon, string strTitle, WkDataTable message,
						   string strTextBtn1, System.EventHandler evHndBtn1,
						   string strTextBtn2, System.EventHandler evHndBtn2,
						   string strTextBtn3, System.EventHandler evHndBtn3);

		/// <summary>
		/// Eine MsgBox kann angezeigt werden, ohne das ein Button gedrückt wird.
		/// Über das Paramter timeMillis kann die Zeit der Anzeige gesteuert werden.
		/// Nach Ablauf von timeMillis wird ein bereits sichtbare Msgbox automatisch schließen.
		/// </summary>
		/// <param name="iIcon">I icon.</param>
		/// <param name="strTitle">String title.</param>
		/// <param name="strMessage">String message.</param>
		/// <param name="timeMillis">Time millis.</param>
		/// <param name="strTextBtn1">String text button1.</param>
		/// <param name="evHndBtn1">Ev HND button1.</param>
		/// <param name="strTextBtn2">String text button2.</param>
		/// <param name="evHndBtn2">Ev HND button2.</param>
		/// <param name="strTextBtn3">String text button3.</param>
		/// <param name="evHndBtn3">Ev HND button3.</param>
		void ShowMessageBoxAutoClose(int iIcon, string strTitle, string strMessage, int timeMillis,
							 string strTextBtn1, System.EventHandler evHndBtn1,
							 string strTextBtn2, System.EventHandler evHndBtn2,
							 string strTextBtn3, System.EventHandler evHndBtn3);

        void SetTitle(string title);

		/// <summary>
		/// Closes the message box from code, without a button being pressed.
		/// </summary>
		void Close();
	}
}
