/*
 * Shows a single photo file at full size on its own page. The static ShowDialog builds the page,
 * and the constructor stores the path and then lays out the title and one image element. Back or
 * cancel returns to the parent without a refresh.
 */
using System;
using JalreRio;
using BusinessLogik;
using WkBase;

namespace BusinessLogik {
	public class CFotoViewer: PrabordBasePage {

		private string m_strFileName;
		private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

		public static CFotoViewer ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strFileName) {
			return new CFotoViewer(grafikAdapter, parent, strFileName);
		}

		/// <summary>
		/// Stores the continuation and returns this page, so the caller can chain it directly after
		/// ShowDialog.
		/// </summary>
		public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter) {
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// The photo at full width, loaded from its file.
		/// </summary>
		public override void InitializePage() {
			EnableBackButtonWithoutMessage();

			// The title shows only the bare file name, without its directory.
			SetTitel(System.IO.Path.GetFileName(m_strFileName));

			AddChooser(CWKLNG.NOWKT("IDC_FOTO"), BelowPreviousElement, Interfaces.WkElementProperties.CreateSize(1),
				m_GrafikAdapter.GetImage(System.IO.Path.GetDirectoryName(m_strFileName), System.IO.Path.GetFileName(m_strFileName), 1.0),
				string.Empty, null, NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		//overridden virtual functions
		public override void OnCancel(Object sender, EventArgs args) {
			ReturnToParent(false);
		}

		//constructor
		public CFotoViewer(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strFileName)
		: base(381, grafikAdapter, parent, true) {
			// The path must be stored before InitializePage runs, because that method reads it for
			// both the title and the image.
			m_strFileName = strFileName;

			InitializePage();
		}
	}
}
