/*
 * Collects a weight in kilograms as a list of part weights, and the sum of these may not exceed a
 * maximum given to the constructor. Each entry typed into IDC_MENGEA is checked in OnAddMenge
 * against the rows already in m_OriginalData. If accepted, it is stored there as formatted text,
 * shown through m_ActualData and the list adapter, and added to the running total in the label
 * IDI_GESAMT. Tapping a row offers to delete it, and deleting the last one rebuilds the whole
 * dialog through RefreshDialog. Callers create the page, register a continuation with
 * DoModalNotBlocking and read Summe inside that continuation, because OnOk and OnCancel call it
 * first and dispose the page afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalreRio;
using Interfaces;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// Dialog zur Eingabe einer Menge in kg. Die Menge kann aus mehreren Teilmengen
    /// zusammengesetzt werden; die Summe darf die Gesamtmenge nicht überschreiten.
    /// </summary>
    public class CMengeEingabeKGM : PrabordBasePage, IWkModalDlg
    {
        private string m_strTitel;
        private string m_strText;
        private string m_strMengenEinheit;
        private string m_editboxLabel;

        /// <summary>
        /// Upper limit in kg for the sum of all part weights, checked by OnAddMenge and OnOk.
        /// </summary>
        private double m_dGesamtMenge;
        /// <summary>
        /// Continuation called by OnOk and OnCancel; while it is null those handlers show an error
        /// and return to the parent instead.
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Part weights entered so far, one row each, in the string columns NR (running number from
        /// m_OriginalDataNr), BL (blanks) and VAL (weight with three decimals followed by a blank
        /// and the unit text).
        /// </summary>
        WkDataTable m_OriginalData;
        int m_OriginalDataNr = 0;
        IWkListAdapter<DataRow> m_ListAdapter;
        IWkGrafikElement m_ListView;

        public double Summe
        {
            // With no rows yet, the value typed into IDC_MENGEA is returned, so a single weight
            // can be confirmed without pressing +. Otherwise each VAL text is cut at its first
            // blank to drop the unit, its comma is replaced by a dot, and the numbers are added:
            // "2,500 kg" becomes "2,500", then "2.500", giving 2.5.
            get
            {
                double dRet = 0;

                if (m_OriginalData == null || m_OriginalData.Count() == 0)
                {
                    string val = ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_MENGEA"))).Text;
                    return WkUtil.ToDouble(val.Replace(',', '.'));
                }

                foreach (DataRow dc in m_OriginalData.Rows)
                {
                    string val = (string)dc[CWKLNG.NOWKT("VAL")];
                    if (val.IndexOf(" ") > 0)
                    {
                        val = val.Substring(0, val.IndexOf(" ")).Trim();
                    }

                    dRet += WkUtil.ToDouble(val.Replace(',', '.'));
                }
                return dRet;
            }
        }

        /// <summary>
        /// Erzeugt den Dialog.
        /// </summary>        
        /// <param name="grafikAdapter">Adapter auf die Oberfläche.</param>
        /// <param name="parent">der Dialog, der die Anzeige ausgelöst hat.</param>
        /// <param name="strTitel">Dialogitel</param>
        /// <param name="strText">Text</param>
        /// <param name="dGesamtMenge">maximal zulässige Gesamtmenge in kg</param>
        /// <param name="dBreiteEingabefeld">Breite des Eingabefeldes 0..1</param>
        /// <param name="strMengenEinheit">Mengeneinheit (es wird immer kg verwendet)</param>
        public static CMengeEingabeKGM ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,
            string strTitel, string strText, double dGesamtMenge, double dBreiteEingabefeld,
            string strMengenEinheit)
        {
            // The edit box label is built from text 5810 plus CWKLNG.COLONBL; the constructor sets
            // the unit to kg itself.
            return new CMengeEingabeKGM(grafikAdapter, parent, strTitel, strText, dGesamtMenge, dBreiteEingabefeld,
              CWKLNG.WKT_(5810) + CWKLNG.COLONBL);
        }

        /// <summary>
        /// Anstoßen des Dialogs (kein Modal - d.h.nachfolgenden Statements werden sofort ausgeführt.)
        /// </summary>
        /// <param name="weiter">Folgestatement, das auszuführen ist</param>
        /// <returns></returns>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Only stores the continuation; the page is already built by its constructor, so this
            // returns at once and the result arrives later through OnOk or OnCancel.
            m_ModalEvent = weiter;                      // Setzen des weiter
            return this;
        }

        double m_dBreiteEingabefeld = 0.3;               // Default für Eingabefeld 30% der Breite
        string m_GesamtMenge = "";
        WkArray<DataRow> m_ActualData = new WkArray<DataRow>();

        public CMengeEingabeKGM(IWkGrafik grafikAdapter, IWkBasicDialog parent,
            string strTitel, string strText, double dGesamtMenge, double dBreiteEingabefeld, string editBoxLabel)
            : base(611, grafikAdapter, parent, false)
        {
            m_strTitel = strTitel;
            m_strText = strText;
            m_dGesamtMenge = dGesamtMenge;
            // Without a positive maximum the string stays empty and the header label shows only
            // the text; a maximum of 12.5 is shown with three decimals.
            if (m_dGesamtMenge > 0) m_GesamtMenge = m_dGesamtMenge.ToString(CWKLNG.NOWKT("F3"));
            m_strMengenEinheit = WkIsoMasseinheit.KGM;
            m_dBreiteEingabefeld = dBreiteEingabefeld;
            m_editboxLabel = editBoxLabel;
            // Widths outside (0, 1] fall back to 30 %, so 0 and 1.5 both give 0.3.
            if ((m_dBreiteEingabefeld <= 0) || (m_dBreiteEingabefeld > 1))
            {
                m_dBreiteEingabefeld = 0.3;             // Default für Eingabefeld
            }
            InitializePage();
        }

        /// <summary>
        /// The weight field IDC_MENGEA with a button that adds it to the list of part weights
        /// (tap a row to remove it), and the running total IDI_GESAMT against the total weight.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strTitel);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // Elements are placed relative to the one added before, so this order decides the
            // layout: header text, running total, label, then edit box and + button on one row,
            // then the list.
            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strText + CWKLNG.BL + m_GesamtMenge, NullWkEventHandler);
            // IDI_GESAMT starts at 0.000; OnAddMenge and OnClickTable replace its text later.
            AddLabel(CWKLNG.NOWKT("IDI_GESAMT"), BelowPreviousElement, Size_WrapContent,
                string.Format(CWKLNG.NOWKT("{0:0.000} {1}"), 0.0, WkIsoMasseinheit.IsoToText(m_strMengenEinheit)), NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_editboxLabel, NullWkEventHandler);
            WkElementProperties props = EditTextProps(m_dBreiteEingabefeld);
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            // Pressing Enter in the field and the + button both run OnAddMenge.
            AddEditBox(CWKLNG.NOWKT("IDC_MENGEA"), LocateRightOfPreviousElement, props, string.Empty, new WkEventHandler(OnAddMenge)).DoFocus();
            AddButton(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.NOWKT("+"), new WkEventHandler(OnAddMenge));

            // Every page build starts with an empty table.
            m_OriginalData = new WkDataTable();
            m_OriginalData.Columns.Add(CWKLNG.NOWKT("NR"), typeof(string));
            m_OriginalData.Columns.Add(CWKLNG.NOWKT("BL"), typeof(string));
            m_OriginalData.Columns.Add(CWKLNG.NOWKT("VAL"), typeof(string));
            m_ActualData.SetData(new DataRow[0]);
            // The adapter shows m_ActualData, not the table itself, so OnAddMenge and OnClickTable
            // push each change through SetData, NotifyDataSetHasChanged and InvalidateThis.
            m_ListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("NR") });
            m_ListView = AddListView(CWKLNG.NOWKT("IDC_MENGEN"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), m_ListAdapter);

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Deletes a tapped row after confirmation. The first string of the tag's IWkHolder value
        /// is used as NR in a DataTable.Select filter "NR='n'", and with no match nothing happens.
        /// On confirmation the row is removed. If the table is then empty, the dialog is rebuilt
        /// through RefreshDialog; otherwise the list is rebound and the total recomputed from
        /// Summe. Declining does nothing.
        /// </summary>
        private void OnClickTable(object sender, EventArgs args)
        {
            DataRow[] rows;
            if (sender is IWkHasTag)
            {
                object tag1 = ((IWkHasTag)sender).GetTag();
                if (tag1 != null)
                {
                    m_GrafikAdapter.GetKbdManager().HideSoftKbd();

                    string nr = ((IWkHolder<string[]>)tag1).Value[0];
                    rows = m_OriginalData.Select(CWKLNG.NOWKT("NR='") + nr + CWKLNG.NOWKT("'"));
                    if (rows.Length == 0) return;

                    ShowQuestion(LNG.DE(CWKLNG.WKT_(86267), rows[0][CWKLNG.NOWKT("VAL")]),
                        (s1, r1) =>
                        {
                            // rows is captured by the lambda, so this removes the row found when
                            // the row was tapped.
                            m_OriginalData.Rows.Remove(rows[0]);
                            if (m_OriginalData.Rows.Count == 0)
                            {
                                RefreshDialog();
                            }
                            else
                            {
                                m_ActualData.SetData(m_OriginalData.Rows[0]);
                                m_ListAdapter.NotifyDataSetHasChanged();
                                m_ListView.InvalidateThis();
                                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDI_GESAMT")),
                                    string.Format(CWKLNG.NOWKT("{0:0.000} {1}"), Summe, WkIsoMasseinheit.IsoToText(WkIsoMasseinheit.KGM)));
                            }
                        },
                        (s2, r2) => { });
                }
            }
        }
        private void OnAddMenge(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            IWkGrafikElement elem = GetElement(CWKLNG.NOWKT("IDC_MENGEA"));
            string input = ((IWkHasText)elem).Text;
            double dNextMng = WkUtil.ToDouble(((IWkHasText)elem).Text);
            // The field is cleared before validation, so a rejected entry has to be typed again.
            m_GrafikAdapter.UpdateText(elem, "");

            // An input of 0 passes this check and is added as a row of 0.000.
            if (dNextMng < 0 || string.IsNullOrEmpty(input) || input.Trim().Length == 0)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77019)),
                    (s, r) =>
                    {
                        elem.DoFocus(1);
                    });
                return;
            }

            // Example: maximum 10 with rows 4 and 5; a new entry of 2 gives 11 and is rejected,
            // while an entry of 1 gives exactly 10 and is accepted.
            double nextSum = dNextMng;

            // vorhandene Menge raufrechnen
            foreach (DataRow dc in m_OriginalData.Rows)
            {
                string val = (string)dc[CWKLNG.NOWKT("VAL")];
                if (val.IndexOf(" ") > 0)
                {
                    val = val.Substring(0, val.IndexOf(" ")).Trim();
                }
                nextSum += WkUtil.ToDouble(val.Replace(',', '.'));
            }

            if (nextSum > m_dGesamtMenge)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(86268), m_dGesamtMenge) + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(86269), string.Format(CWKLNG.NOWKT("{0:0.000} {1}"), nextSum, WkIsoMasseinheit.IsoToText(WkIsoMasseinheit.KGM))) + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(47161)),
                    (s, r) =>
                    {
                        elem.DoFocus(1);
                    });
                return;
            }

            string val2 = string.Format(CWKLNG.NOWKT("{0:0.000} {1}"), dNextMng, WkIsoMasseinheit.IsoToText(WkIsoMasseinheit.KGM));
            // NR comes from a counter that only grows, so numbers stay distinct after rows are
            // deleted.
            m_OriginalData.Rows.Add(m_OriginalDataNr++, "        ", val2);

            m_ActualData.SetData(m_OriginalData.Rows[0]);
            m_ListAdapter.NotifyDataSetHasChanged();
            m_ListView.InvalidateThis();
            // The total label shows nextSum, which is the new entry plus all earlier rows.
            m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDI_GESAMT")), string.Format(CWKLNG.NOWKT("{0:0.000} {1}"), nextSum, WkIsoMasseinheit.IsoToText(WkIsoMasseinheit.KGM)));
        }

        /// <summary>
        /// Compares the value still in IDC_MENGEA with the maximum; the list rows were already
        /// limited when they were added. It then hands Ok to the continuation, which can still read
        /// Summe at that point, and disposes the page.
        /// </summary>
        private void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // GESAMT-MENGE ERREICHT?
            IWkGrafikElement elem = GetElement(CWKLNG.NOWKT("IDC_MENGEA"));
            double value = WkUtil.ToDouble(((IWkHasText)elem).Text.Replace(',', '.'));
            double maxtotal = m_dGesamtMenge;
            if (value > maxtotal)
            {
                // Lade-/Entladevorgang soll erst zurückgesetzt werden bevor eine zu hohe Menge eingegeben werden kann
                ShowError(LNG.DE(CWKLNG.WKT_(86268), m_dGesamtMenge) + CWKLNG.CR + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(47161)),
                    (s, r) =>
                    {
                        elem.DoFocus(1);
                    });
                return;
            }

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // Aufruf des weiteren Vorgangs: Startet Bearbeitung eines neuen Switches
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            // Dispose runs after the continuation returns, and also after the error path.
            Dispose();
        }

        /// <summary>
        /// Works like OnOk without the maximum check and reports Cancel.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // Aufruf des weiteren Vorgangs: Startet Bearbeitung eines neuen Switches
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        public override void RefreshDialog()
        {
            // Builds a new instance with the same title, text, maximum and width on the parent's
            // graphics adapter, moves the continuation to it and disposes this one; the new page
            // starts with an empty list. If the parent is not a CMDEPage, the cast throws.
            ShowDialog(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_strTitel, m_strText, m_dGesamtMenge, m_dBreiteEingabefeld,
                m_strMengenEinheit).m_ModalEvent = m_ModalEvent;
            Dispose();
        }

        #region _WkModalDlg Member

        /// <summary>
        /// Explicit interface member that forwards to the base class method.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        { return base.ReturnToParent(refreshDialog); }

        #endregion

    }
}
