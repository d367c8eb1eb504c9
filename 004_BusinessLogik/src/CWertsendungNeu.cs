using System;

namespace BusinessLogik
{
    /// <summary>
    /// Dialog listing destinations of the tour; picking one and confirming its postcode and town
    /// opens barcode entry for that tour position.
    /// </summary>
    public class CWertsendungNeu : ObdemexBasePage, Interfaces.IWkModalDlg
    {
		Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;

		public static CWertsendungNeu ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
		{
			return new CWertsendungNeu(grafikAdapter, parent);
		}

		public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public CWertsendungNeu(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
			: base(0, grafikAdapter, parent, false)
		{
            InitializePage();
		}

        private void OnClickItem(System.Object sender, System.EventArgs args)
        {
            // Only list items carrying a tag can be chosen; anything else is ignored.
            if (!(sender is Interfaces.IWkHasTag))
                return;
            object tag = ((Interfaces.IWkHasTag)sender).GetTag();
            if (tag == null)
                return;

            // The first tag value is the tour position ID of the chosen entry and is used both for
            // the customer lookup and the barcode dialog.
            string selectedTourPosId = ((Interfaces.IWkHolder<string[]>)tag).Value[0]; // ID in der TourPos Tabelle fuer den gewaehlten Eintrag

            // Zielfiliale anzeigen

            var data = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, selectedTourPosId);
            var strPlzOrt = data.strPLZ + " " + data.strOrt;

            // The postcode and town are shown for confirmation first; answering no does nothing.
            base.ShowQuestion((JalreRio.LNG.DE(97667, new object[]{ strPlzOrt })),
                                    (object s1, EventArgs r1) =>
                                    {
                                        CWertsendungBarcodes.ShowDialog(m_GrafikAdapter, this, selectedTourPosId).DoModalNotBlocking(
                        (Interfaces.IWkModalDlg s2, Interfaces.WkModalDlgResult r2) =>
                        {
                            CWertsendungBarcodes dialog = (CWertsendungBarcodes)s2; // eigenes Fenster

                            // Zurück in den Parent, entweder Modal beenden oder zurueck aufs eigene Fenster
                            s2.ReturnToParent(false);
                        });
                                    },
                  (object s2, System.EventArgs r2) => { return; });
        }

        public void OnOk(System.Object sender, System.EventArgs e)
        {
            // Logisch abgeschlossen beenden
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                // Fehlerbehandlung
                ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
            }
            Dispose();
        }

        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            // nichts ausgesucht abgeschlossen beenden
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                // Fehlerbehandlung
                ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
                ReturnToParent(false);
            }
            else
            {
               m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
			return base.ReturnToParent(refreshDialog);
        }
    }
}
