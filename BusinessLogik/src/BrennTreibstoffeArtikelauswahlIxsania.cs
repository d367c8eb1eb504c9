/*
 * Lets the user mark, for each measurement row of an order, whether its quantity counts as
 * delivery quantity or as flush quantity, then checks that choice before handing it back. The
 * constructor stores the order text, the rows, the article map and the flush flag, builds the text
 * and check box styles, and lays out one block per row with two check boxes whose names encode
 * product code, name and row index. The click handlers decode those names and write the flags
 * straight into the row objects of the list they were given. OK validates through CheckDaten and
 * reports to the handler set by DoModalNotBlocking, Cancel reports at once, and both then dispose
 * the page.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public partial class BrennTreibstoffeArtikelauswahlIxsania : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Busy flag shared by both click handlers: while it is set, any further click returns
        /// without doing anything, so one handler never runs while the other is still changing
        /// check boxes.
        /// </summary>
        bool                                        m_bLockCB;

        /// <summary>
        /// Text styles: 1 for the measurement number, 2 for the ordered product and quantity, 3 in
        /// bold for the row's product, 4 in italic dark blue for the row's quantity and unit.
        /// </summary>
        Interfaces.WkElementProperties              m_eleText1;
        Interfaces.WkElementProperties              m_eleText2;
        Interfaces.WkElementProperties              m_eleText3;
        Interfaces.WkElementProperties              m_eleText4;
        /// <summary>
        /// Fixed pixel size shared by every check box of the page.
        /// </summary>
        Interfaces.WkElementProperties              m_PropsCB;

        /// <summary>
        /// Expected to hold the product code before the first " | ", which CheckDaten uses as the
        /// left part of the map key.
        /// </summary>
        string                                      m_strBestellProdukt;
        string                                      m_strBestellMenge;
        bool                                        m_bSpuelungMoeglich;
        CMapStringToString                          m_aMapArtikelMIXSANIA;

        /// <summary>
        /// The same list the caller passed in; the handlers change its elements' bLieferMenge and
        /// bSpuelMenge, so the caller reads the result from it.
        /// </summary>
        public List<ABTANK_DATEN>                   m_aListAbtankDaten;

        /// <summary>
        /// Stays null until DoModalNotBlocking is called; OK and Cancel then fall back to an error
        /// message.
        /// </summary>
        IWkModalDlgEventHandler                     m_ModalEvent = null;

        /// <summary>
        /// Only builds the page; the caller still has to call DoModalNotBlocking to receive the
        /// result.
        /// </summary>
        public static BrennTreibstoffeArtikelauswahlIxsania ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strBestellProdukt, string strBestellMenge, List<ABTANK_DATEN> aListAbtankDaten, CMapStringToString aMapArtikelMIXSANIA, bool bSpuelungMoeglich)
        {
            return new BrennTreibstoffeArtikelauswahlIxsania(grafikAdapter, parent, strBestellProdukt, strBestellMenge, aListAbtankDaten, aMapArtikelMIXSANIA, bSpuelungMoeglich);
        }

        public BrennTreibstoffeArtikelauswahlIxsania(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strBestellProdukt, string strBestellMenge, List<ABTANK_DATEN> aListAbtankDaten, CMapStringToString aMapArtikelMIXSANIA, bool bSpuelungMoeglich)
            : base(Resource.Layout.BrennstoffeArtikelauswahlIxsania, grafikAdapter, parent, true)
        {
			m_strBestellProdukt    = strBestellProdukt;
			m_strBestellMenge      = strBestellMenge;
			m_aListAbtankDaten     = aListAbtankDaten;
            m_aMapArtikelMIXSANIA  = aMapArtikelMIXSANIA;
            m_bSpuelungMoeglich    = bSpuelungMoeglich;

            // Styles must exist before InitializePage uses them, and the fields above must already
            // be set because the page reads them.
            InitializeData();
            InitializePage();
        }

        /// <summary>
        /// Stores the result callback and returns this page so the caller can show it.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;

            return this;
        }

        void InitializeData()
        {
            m_eleText1 = Interfaces.WkElementProperties.CreateSize(1);
            m_eleText1.SetTextSize(WkEnvironment.Instance.PreferredTextSizeSmall);

            m_eleText2 = Interfaces.WkElementProperties.CreateSize(0.9);
            m_eleText2.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
            m_eleText2.Margin = new Interfaces.Offset(0, 4);

            m_eleText3 = Interfaces.WkElementProperties.CreateSize(0.9);
            m_eleText3.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
            m_eleText3.SetFontStyle("Bold");

            m_eleText4 = Interfaces.WkElementProperties.CreateSize(0.9);
            m_eleText4.SetTextSize(WkEnvironment.Instance.PreferredTextSize);
            m_eleText4.Margin = new Interfaces.Offset(0, 4);
            m_eleText4.SetFontStyle("Italic");
            m_eleText4.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue));

            // The check boxes are 85% of the preferred icon size, truncated: an icon size of 48
            // gives 40.8, so 40 pixels square.
            m_PropsCB = Interfaces.WkElementProperties.CreateSizePx((int)(WkEnvironment.Instance.PreferredIconSize * .85), (int)(WkEnvironment.Instance.PreferredIconSize * .85));
        }

        /// <summary>
        /// The ordered product and quantity, then per measurement its product, quantity and the two
        /// check boxes IDC_CB_LM_/IDC_CB_SM_ + code|name|index that the click handlers read back.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            AddLabel(AutoID, BelowPreviousElement, m_eleText2, m_strBestellProdukt, NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, m_eleText2, m_strBestellMenge, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // A null list yields only the order header and the line below it.
            for (int i = 0; m_aListAbtankDaten != null && i < m_aListAbtankDaten.Count; i++)
            {
                ABTANK_DATEN daten = m_aListAbtankDaten[i];
                // The key makes every check box name unique and lets the handlers recover the row:
                // code "A7", name "X", row 2 gives "A7|X|2".
                string strKey = daten.strProduktCode + "|" + daten.strProduktName + "|" + i.ToString();
                AddLabel(AutoID, BelowPreviousElement, m_eleText1, daten.strLfNrMessung, NullWkEventHandler);
                AddLabel(AutoID, BelowPreviousElement, m_eleText3, daten.strProduktCode + CWKLNG.BL + daten.strProduktName, NullWkEventHandler);
                AddLabel(AutoID, BelowPreviousElement, m_eleText4, daten.dMenge.ToString() + CWKLNG.BL + daten.strEinheit, NullWkEventHandler);
                AddCheckBox("IDC_CB_LM_" + strKey, BelowPreviousElement, m_PropsCB, string.Empty, new WkEventHandler(OnClickCB_LieferMenge));
                ((IWkHasChecked)GetElement("IDC_CB_LM_" + strKey)).Checked = daten.bLieferMenge;
                // The flush box sits to the right of the delivery box of the same row.
                AddCheckBox("IDC_CB_SM_" + strKey, LocateRightOfPreviousElement, m_PropsCB, string.Empty, new WkEventHandler(OnClickCB_SpuelMenge));
                ((IWkHasChecked)GetElement("IDC_CB_SM_" + strKey)).Checked = daten.bSpuelMenge;
                // Only the flush box depends on m_bSpuelungMoeglich; a disabled box still shows
                // the row's stored bSpuelMenge.
                GetElement("IDC_CB_SM_" + strKey).SetEnabled(m_bSpuelungMoeglich);
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Toggles a row's delivery flag; checking it clears that row's flush flag and the delivery
        /// flag of every row with another product code, so all delivery rows share one product
        /// code.
        /// </summary>
        private void OnClickCB_LieferMenge(object sender, EventArgs args)
        {
            // The lock covers only the test-and-set of the busy flag; every exit path below has to
            // clear it again, or all later clicks are ignored.
            lock (this)
            {
                if (m_bLockCB)
                    return;

                m_bLockCB = true;
            }

            string strTemp = ((IWkGrafikElement)sender).Name;
            // Removing the prefix leaves code|name|index, so the third field is the row index.
            string[] aStrTemp = strTemp.Replace("IDC_CB_LM_", "").Split(new string[] { "|" }, StringSplitOptions.None);
            if (aStrTemp.Length < 3)
            {
                m_bLockCB = false;
                return;
            }

            int nIndex = WkUtil.ToInt(aStrTemp[2]);

            if (m_aListAbtankDaten[nIndex].bLieferMenge == false)
            {
                m_aListAbtankDaten[nIndex].bLieferMenge = true;
                ((IWkHasChecked)GetElement(strTemp)).Checked = true;

                // Delivery and flush exclude each other within one row, so the partner box is
                // found by swapping the prefix.
                m_aListAbtankDaten[nIndex].bSpuelMenge = false;
                string strTemp2 = strTemp.Replace("IDC_CB_LM_", "IDC_CB_SM_");
                ((IWkHasChecked)GetElement(strTemp2)).Checked = false;

                string strProdukt = m_aListAbtankDaten[nIndex].strProduktCode;
                // Rows with the same product code as the clicked row keep their delivery mark, so
                // several rows of one product can be delivered together.
                for (int i = 0; i < m_aListAbtankDaten.Count; i++)
                {
                    if ((i != nIndex) &&
                        (m_aListAbtankDaten[i].bLieferMenge == true) &&
                        (m_aListAbtankDaten[i].strProduktCode != strProdukt))
                    {
                        m_aListAbtankDaten[i].bLieferMenge = false;
                        string strTemp1 = "IDC_CB_LM_" + m_aListAbtankDaten[i].strProduktCode + "|" + m_aListAbtankDaten[i].strProduktName + "|" + i.ToString();
                        ((IWkHasChecked)GetElement(strTemp1)).Checked = false;
                    }
                }
            }
            else
            {
                // Unchecking touches only this row; no other row is changed.
                m_aListAbtankDaten[nIndex].bLieferMenge = false;
                ((IWkHasChecked)GetElement(strTemp)).Checked = false;
            }

            m_bLockCB = false;
        }

        /// <summary>
        /// Mirror of OnClickCB_LieferMenge for the flush flag: checking clears this row's delivery
        /// flag and the flush flag of all rows with a different product code.
        /// </summary>
        private void OnClickCB_SpuelMenge(object sender, EventArgs args)
        {
            lock (this)
            {
                if (m_bLockCB)
                    return;

                m_bLockCB = true;
            }

            string strTemp = ((IWkGrafikElement)sender).Name;
            string[] aStrTemp = strTemp.Replace("IDC_CB_SM_", "").Split(new string[] { "|" }, StringSplitOptions.None);
            if (aStrTemp.Length < 3)
            {
                m_bLockCB = false;
                return;
            }

            int nIndex = WkUtil.ToInt(aStrTemp[2]);

            if (m_aListAbtankDaten[nIndex].bSpuelMenge == false)
            {
                m_aListAbtankDaten[nIndex].bSpuelMenge = true;
                ((IWkHasChecked)GetElement(strTemp)).Checked = true;

                m_aListAbtankDaten[nIndex].bLieferMenge = false;
                string strTemp2 = strTemp.Replace("IDC_CB_SM_", "IDC_CB_LM_");
                ((IWkHasChecked)GetElement(strTemp2)).Checked = false;

                string strProdukt = m_aListAbtankDaten[nIndex].strProduktCode;
                for (int i = 0; i < m_aListAbtankDaten.Count; i++)
                {
                    if ((i != nIndex) &&
                        (m_aListAbtankDaten[i].bSpuelMenge == true) &&
                        (m_aListAbtankDaten[i].strProduktCode != strProdukt))
                    {
                        m_aListAbtankDaten[i].bSpuelMenge = false;
                        string strTemp1 = "IDC_CB_SM_" + m_aListAbtankDaten[i].strProduktCode + "|" + m_aListAbtankDaten[i].strProduktName + "|" + i.ToString();
                        ((IWkHasChecked)GetElement(strTemp1)).Checked = false;
                    }
                }
            }
            else
            {
                m_aListAbtankDaten[nIndex].bSpuelMenge = false;
                ((IWkHasChecked)GetElement(strTemp)).Checked = false;
            }

            m_bLockCB = false;
        }

        /// <summary>
        /// Returns true only if at least one row is marked and every delivery row has an entry in
        /// the article map; the empty-selection message takes priority over the mapping message.
        /// </summary>
        bool CheckDaten()
        {
            bool bEntryChecked = false;
            bool bIsValidData = true;

            string strStammproduktCode = "";
            // The order text is split at " | "; without that separator the whole text becomes the
            // code.
            string[] astrBestellProdukt = m_strBestellProdukt.Split(new string[] { " | " }, StringSplitOptions.None);
            if (astrBestellProdukt.Length > 0)
                strStammproduktCode = astrBestellProdukt[0];

            for (int i = 0; i < m_aListAbtankDaten.Count; i++)
            {
                if ((m_aListAbtankDaten[i].bLieferMenge == true) ||
                    (m_aListAbtankDaten[i].bSpuelMenge == true))
                {
                    bEntryChecked = true;
                }

                if (m_aListAbtankDaten[i].bLieferMenge == true)
                {
                    // Map key is order code, dash, row code: order text "100 | Name" and row code
                    // "7" look up "100-7"; a zero result from Lookup counts as missing. Flush rows
                    // are not looked up.
                    string strSearch = strStammproduktCode + "-" + m_aListAbtankDaten[i].strProduktCode;
                    if (m_aMapArtikelMIXSANIA.Lookup(strSearch, ref strSearch) == 0)
                        bIsValidData = false;
                }
            }

            if (!bEntryChecked)
            {
                ShowError("Bitte wählen Sie mindestens eine Liefermenge oder Spühlmenge aus!");
                return false;
            }

            if (!bIsValidData)
            {
                ShowError("Produktcode ist nicht in der Mapping-Tabelle definiert!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hides the soft keyboard, reports Cancel, and disposes the page in every case.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Without a callback from DoModalNotBlocking the page shows an error and returns to
            // its parent instead.
            if (m_ModalEvent != null)
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            else
            {
                ShowError(LNG.DE("Falscher Aufruf von BasicDialog '{0}'.", GetType().Name));
                ReturnToParent(false);
            }

            Dispose();
        }

        private void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // On failed validation the page stays open and is not disposed, so the user can
            // correct the marks.
            if (!CheckDaten())
                return;

            if (m_ModalEvent != null)
            {
                // The caller gets the marks through the rows of its own list, not through this
                // call.
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            else
            {
                ShowError(LNG.DE("Falscher Aufruf von BasicDialog '{0}'.", GetType().Name));
                ReturnToParent(false);
            }

            // Runs after the callback, so the handler can still read this page's fields.
            Dispose();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base page's ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
