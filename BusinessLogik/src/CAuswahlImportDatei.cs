using System;
using System.IO;

using Interfaces;
using PageBase;

using JalreRio;

namespace BusinessLogik {
	/// <summary>
	/// Lists the .txt files in an import directory as buttons; the chosen name is handed back with
	/// ".txt" appended.
	/// </summary>
	public class CAuswahlImportDatei
		:PrabordBasePage, IWkModalDlg {
		private CStringArray m_arrAvailableImports = new CStringArray();
		public String m_strImportDatei;

		private string m_strImportPfad;

		private IWkModalDlgEventHandler m_ModalEvent;

		public static CAuswahlImportDatei ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strImportPfad) {
			return new CAuswahlImportDatei(grafikAdapter, parent, strImportPfad);
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public CAuswahlImportDatei (IWkGrafik grafikAdapter, IWkBasicDialog parent, string strImportPfad)
			:base (636, grafikAdapter, parent, true) {

        	// Must be stored before InitializeData, which reads it.
        	m_strImportPfad = strImportPfad;

			InitializeData();
			InitializePage ();
		}

		// Modales Warten
		public new WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)	{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Fills the list of available import files.
		/// </summary>
		/// <remarks>Does not change display elements on screen!</remarks>
		private void InitializeData() {
			// An empty prefix means every .txt file in the directory is offered.
			Available_Import_Files(m_strImportPfad, "");
		}
		
		/// <summary>
		/// Gets the available import files.
		/// </summary>
		private void Available_Import_Files(string path, string pattern) {
			// A missing path, missing directory or any I/O failure leaves the list empty rather
			// than raising an error.
			if (String.IsNullOrEmpty(path)) {
				return;
			}

			string[] coll;
			string strFileName;

			try {
				if (!Directory.Exists(path)) {
					return;
				}

				// Translate the modifier into a search pattern.
				string strSearchePattern = pattern + CWKLNG.NOWKT("*.txt");

				// Get the files from the directory.
				coll = Directory.GetFiles(path, strSearchePattern);
			}
			catch {
				return;
			}

			// Now loop through the returned files.
			foreach (string strFullFileName in coll) {
				strFileName = Path.GetFileNameWithoutExtension(strFullFileName);

				// Add the file to the list if not already contained.
				if (!m_arrAvailableImports.Contains(strFileName)) {
					m_arrAvailableImports.Add(strFileName);
				}
			}
		}

		public override void InitializePage() {
			EnableBackButtonWithoutMessage();
			SetTitel(m_strImportPfad);
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.2, 0.1);

			// Each button is named after its file, which OnClickChooser reads back.
			for (int i = 0; i < m_arrAvailableImports.GetSize(); i++) {
				AddButton(m_arrAvailableImports.GetAt(i), BelowPreviousElement, EditTextProps(1.0), m_arrAvailableImports.GetAt(i), new WkEventHandler(OnClickChooser));
			}
			if (m_arrAvailableImports.GetSize() == 0) {
				AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73028)), NullWkEventHandler);
			}

			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// Action to do when a chooser button has been clicked.
		/// </summary>
		private void OnClickChooser(Object sender, EventArgs args)	{
			IWkGrafikElement element = (IWkGrafikElement)sender;
			// The button name is the file name without extension, so ".txt" is put back, e.g.
			// "Tour1" becomes "Tour1.txt".
			m_strImportDatei = element.Name + CWKLNG.NOWKT(".txt");

			// Without a registered callback the error is shown and the parent restored directly;
			// the dialog is disposed either way.
			if (m_ModalEvent == null)
			  {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			  }
			else 
				m_ModalEvent(this, WkModalDlgResult.Ok);	

			Dispose();
		}		

		/// <summary>
		/// Action to do when the Cancel button has been clicked.
		/// </summary>
		public override void OnCancel(Object sender, EventArgs args) {
			if (m_ModalEvent == null)
			  {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			  }
			else 
				m_ModalEvent(this, WkModalDlgResult.Cancel);

			Dispose();
		  } 

        bool IWkModalDlg.ReturnToParent(bool refreshDialog) { return base.ReturnToParent(refreshDialog);}
	}
}
