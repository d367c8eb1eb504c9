/*
 * Builds a modal page that shows the stop information for one tour stop. The constructor replaces
 * null inputs with empty strings, then InitializeData joins and decodes the two info halves and
 * turns them into the display text, the heading line and the age-check flags. The layout depends
 * on the configured firm and the gas settings. InitializePage then builds one of three layouts:
 * the delivery sheet from Layout_Gas10, the server web view from HtmlLayout, or the plain text
 * from StdLayout. OK and cancel both go through OnOk, which reports Ok to the handler, after an
 * age-check prompt when the flag is set. InitializeData must run before any layout, because every
 * layout and OnOk read the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
	public partial class CVKSTInfo : ObdemexBasePage, IWkModalDlg
	{
        /// <summary>
        /// Receives the dialog result from OnOk. It must be set before InitializeData runs, because
        /// in the age-check-only case OnOk is called from inside the constructor. A null handler
        /// makes OnOk show an error and return to the parent without a result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Tour and stop ids used for the warehouse-stop test in InitializeData, for the database
        /// lookups in Layout_Gas10 and for the customer name in the age-check prompt. The shorter
        /// ShowDialog overload takes both from CBcSetup.
        /// </summary>
        private string m_strTourId;
        private string m_strTourPosId;

        /// <summary>
        /// The two halves of the encoded info text. They are never null after the constructor.
        /// InitializeData and Layout_Gas10 each join them in this order and then decode the result.
        /// </summary>
        private string m_strVKSTInfo1;
        private string m_strVKSTInfo2;
        /// <summary>
        /// The stop remark. Only the InitializeData branch that appends a remark reads it, and the
        /// same branch uses it in its no-text test and its age-check-only test.
        /// </summary>
        private string m_strTourPosBemerkung;

        /// <summary>
        /// Heading shown above the text by HtmlLayout and StdLayout when it is not empty.
        /// InitializeData sets it for one firm value only. Layout_Gas10 does not use it.
        /// </summary>
        private string m_strTitelzeile;
        /// <summary>
        /// The finished display text for HtmlLayout and StdLayout. After InitializeData it is
        /// either built text or the no-text message. It stays empty only on the GasRueckerfassen 10
        /// path, where Layout_Gas10 builds its own content, and on the age-check-only return, where
        /// no page is built.
        /// </summary>
        private string m_strAnzeige;

        /// <summary>
        /// Starts false and is changed only from field 1 in the two branches that read an age-check
        /// field. When true, OnOk shows the reminder prompt and reports the result only after it is
        /// confirmed.
        /// </summary>
        private bool m_bJugendschutz;
        /// <summary>
        /// Set only together with an early return from InitializeData. The constructor reads it to
        /// skip InitializePage.
        /// </summary>
        private bool m_bNurJugendschutz;


        /// <summary>
        /// Returns a dialog that the constructor has already prepared. InitializeData has run, and
        /// either the page is built or, in the age-check-only case, OnOk has already started the
        /// prompt. The caller has nothing more to call.
        /// </summary>
        public static CVKSTInfo ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVKSTInfo1, string strVKSTInfo2, string strTourPosBemerkung, IWkModalDlgEventHandler weiter)
        {
            return new CVKSTInfo(grafikAdapter, parent, strVKSTInfo1, strVKSTInfo2, strTourPosBemerkung, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, weiter);
        }

        /// <summary>
        /// Same as the first overload, but with explicit tour and stop ids instead of the ones held
        /// by CBcSetup.
        /// </summary>
        public static CVKSTInfo ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVKSTInfo1, string strVKSTInfo2, string strTourPosBemerkung, string strTourId, string strTourPosId, IWkModalDlgEventHandler weiter)
        {
            return new CVKSTInfo(grafikAdapter, parent, strVKSTInfo1, strVKSTInfo2, strTourPosBemerkung, strTourId, strTourPosId, weiter);
        }

        /// <summary>
        /// The order of steps matters. The handler and ids are stored first because InitializeData
        /// reads m_strTourPosId and may lead straight into OnOk, which needs m_ModalEvent. The
        /// three text inputs are stored before InitializeData reads them.
        /// </summary>
        public CVKSTInfo(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVKSTInfo1, string strVKSTInfo2, string strTourPosBemerkung, string strTourId, string strTourPosId, IWkModalDlgEventHandler weiter) : base (365, grafikAdapter, parent, true)
        {
            m_ModalEvent = weiter;

            m_strTourId = strTourId;
            m_strTourPosId = strTourPosId;

            // An absent value and an empty one are treated the same. After these three
            // assignments, later code can join, split and test the texts without null checks.
            if (strVKSTInfo1 != null)
            {
                m_strVKSTInfo1 = strVKSTInfo1;
            }
            else
            {
                m_strVKSTInfo1 = "";
            }

            if (strVKSTInfo2 != null)
            {
                m_strVKSTInfo2 = strVKSTInfo2;
            }
            else
            {
                m_strVKSTInfo2 = "";
            }

            if (strTourPosBemerkung != null)
            {
                m_strTourPosBemerkung = strTourPosBemerkung;
            }
            else
            {
                m_strTourPosBemerkung = "";
            }

            // Fills m_strAnzeige and m_strTitelzeile, sets the age-check flags and may show the
            // reminder box, all before any page element exists.
            InitializeData();

            // When the age check is the only content, the page is never built; OnOk runs at once,
            // shows the age-check prompt and then closes the dialog.
            if (m_bNurJugendschutz == true)
            {
                OnOk(null, EventArgs.Empty);
                return;
            }

            // Only reached when the page has more to show than the age check, so the handlers
            // attached here lead back to OnOk.
            InitializePage();
        }

        /// <summary>
        /// Only the blocking flow through the constructor is supported; calling this always throws.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // The exception message joins two localised texts with a colon and a blank, and the
            // second text gets the runtime type name as its argument.
            throw new WkException(LNG.DE(CWKLNG.WKT_(74700)) + CWKLNG.COLONBL +
                                  LNG.DE(CWKLNG.WKT_(74701), GetType().Name));
        }

        /// <summary>
        /// Splits strDaten at cDelim into exactly iDatenAnz entries, capped at 50, and always adds
        /// that many. The text after the last delimiter is used once, and any slots after it are
        /// filled with "". Example: "a|b" with 4 slots gives a, b, "", "". Each entry has
        /// CWKLNG.HYQ replaced by a doubled quote.
        /// </summary>
        void DatenAufbereiten(string strDaten, CStringArray strArrDaten, int iDatenAnz, char cDelim)
        {
            // Zeile aufteilen in das Array

            string t;
            // Becomes true once the text left after the last delimiter has been stored, so every
            // later slot gets an empty string.
            Boolean grundZuRueckerfassung = false;

            // The cap keeps the array at no more than 50 slots, which is the largest index range
            // the per-firm layouts read (indices 0 to 49).
            if (iDatenAnz > 50)
            {
                iDatenAnz = 50;
            }

            // Each pass stores one slot. Fields beyond the slot count are lost. Example with 2
            // slots and "a|b|c": the first pass stores a and leaves "b|c", the second stores b and
            // leaves "c", and the loop ends without storing c. With iDatenAnz at 0 or less nothing
            // is added.
            for (int i = 0; i < iDatenAnz; i++)
            {
                // strDaten must not be null, because IndexOf is called on it on every pass.
                int index = strDaten.IndexOf(cDelim);

                if (index >= 0)
                {
                    t = StringUtils.Substring(strDaten, 0, index);
                    // Drops the stored field and its delimiter, so the next pass starts right
                    // after the delimiter. Two delimiters in a row therefore give an empty field.
                    strDaten = StringUtils.Substring(strDaten, index + 1);
                }
                else if (grundZuRueckerfassung == false) 
                {
                    t = strDaten;
                    // This flag makes sure the remainder is used only once. Without it every later
                    // slot would repeat the last field.
                    grundZuRueckerfassung = true;
                }
                else
                {
                    t = "";
                }

                // The entry is appended and the array is not cleared first, so a caller that
                // reuses an array must empty it before the call. Layout_Gas10 calls RemoveAll for
                // this reason. Otherwise GetAt(0) would still read the earlier entries.
                strArrDaten.Add(t.Replace(CWKLNG.HYQ, CWKLNG.NOWKT("''")));
            }
        }

        /// <summary>
        /// Doubles single quotes so values can be put inside '...' SQL literals. Null stays null.
        /// </summary>
        private static string SqlLiteral(string strValue)
        {
            // Layout_Gas10 passes every id through this before formatting it into its SELECT
            // statements.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Builds m_strTitelzeile and m_strAnzeige from the pipe-separated info text. The layout
        /// depends on the configured firm and on the BrennTreibstoffe setting. It may set
        /// m_bJugendschutz, m_bNurJugendschutz and show a reminder box.
        /// </summary>
        private void InitializeData()
        {
            // Both outputs are reset first. m_strAnzeige must not be null, because the code after
            // the label calls Trim on it even when a branch jumps there without setting it.
            m_strTitelzeile = "";
            m_strAnzeige = "";
            m_bNurJugendschutz = false;
            // Set only by field 7 being exactly "1" in the two branches that read a reminder
            // field. It is checked after the label, so the reminder can appear even when the
            // age-check prompt follows later in OnOk.
            bool bErinnerungAnzeigen = false;

            // With GasRueckerfassen set to 10 the method returns before the empty-text fallback
            // runs, so m_strTitelzeile and m_strAnzeige stay empty and no reminder is shown.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
            {
                return;
            }

            string sVKSTInfo;

            // The halves are joined before decoding, so one field may start in the first half and
            // end in the second.
            string strVKSTInfo = m_strVKSTInfo1 + m_strVKSTInfo2;
            strVKSTInfo = WkUtil.DecodeString(strVKSTInfo);

            // sVKSTInfo starts as the full decoded text. A path that never assigns it again keeps
            // this raw text in the output.
            sVKSTInfo = strVKSTInfo;

            // Ten slots by default. The two firm values that read up to index 49 raise this to 50,
            // which matches the cap inside DatenAufbereiten.
            int maxVKSTInfo = 10;

            // The firm value is read again for every comparison in this method, each time with the
            // same section, key and default.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SELNONIA"))
            {
                maxVKSTInfo = 50;
            }

            // Branches reached without the split below read from this empty array and rely on what
            // GetAt returns for missing indices.
            CStringArray strArrVKSTinfo = new CStringArray();

            // The array is filled only here. For OBTANO, or when BrennTreibstoffe is non-zero, it
            // stays empty and the raw decoded text is used later instead.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("OBTANO") &&
                WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) == 0)
            {
                DatenAufbereiten(strVKSTInfo, strArrVKSTinfo, maxVKSTInfo, '|');

                // An empty result is not expected after DatenAufbereiten, because it always adds
                // maxVKSTInfo entries unless maxVKSTInfo is 0 or less.
                if (strArrVKSTinfo.Count == 0)
                {
                    goto AnzeigeZusammenbauen;
                }
            }

            // Each firm gets its own field order and labels. The index positions below must match
            // the field order of the incoming data for that firm.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                // Lagerfahrt nicht anzeigen

                if (TourenUtils.IstLager(m_strTourPosId))
                {
                    goto AnzeigeZusammenbauen;
                }

                bool bZeileMitText = false;

                // Only the first 7 fields count when deciding whether there is any text. Fields 7
                // and 8 are still shown if the first seven are not all blank.
                for (int i = 0; i < 7; i++)
                {
                    // A null entry counts as empty, and spaces alone do not count as text.
                    string strInfo = strArrVKSTinfo.GetAt(i);

                    if (strInfo == null)
                    {
                        strInfo = "";
                    }
                    else
                    {
                        strInfo = strInfo.Trim();
                    }

                    if (strInfo != "")
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73238));
                }
                else
                {
                    string Block1 = "";
                    string Block2 = "";
                    string Block3 = "";
                    string Block4 = "";
                    string Block5 = "";
                    string Block6 = "";
                    string Block7 = "";
                    string Block8 = "";

                    if (string.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)) == false)
                    {
                        // The localised label is followed by a blank and the value. Each block
                        // ends with two line breaks, so consecutive blocks are separated by one
                        // empty line.
                        Block1 = string.Format(LNG.DE(CWKLNG.WKT_(83366)) + " {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(0));
                    }
                    // Field 1 is shown only if it parses to a number greater than 0. It is put
                    // into the text through the placeholder inside the localised format string.
                    if (WkUtil.ToInt(strArrVKSTinfo.GetAt(1)) > 0)
                    {
                        Block2 = string.Format(LNG.DE(CWKLNG.WKT_(73240)) + "\r\n\r\n", strArrVKSTinfo.GetAt(1));
                    }
                    if (string.IsNullOrEmpty(strArrVKSTinfo.GetAt(2)) == false)
                    {
                        Block3 = string.Format(LNG.DE(CWKLNG.WKT_(73241)) + " {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(2));
                    }
                    if (string.IsNullOrEmpty(strArrVKSTinfo.GetAt(3)) == false)
                    {
                        Block4 = string.Format(LNG.DE(CWKLNG.WKT_(73242)) + " {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(3));
                    }
                    // Fields 4 and 5 are switches. Only exactly "1" adds their fixed text, and any
                    // other value adds nothing.
                    if (strArrVKSTinfo.GetAt(4) == CWKLNG.NOWKT("1"))
                    {
                        Block5 = LNG.DE(CWKLNG.NOWKT("ISS VKST")) + "\r\n\r\n";
                    }
                    if (strArrVKSTinfo.GetAt(5) == CWKLNG.NOWKT("1"))
                    {
                        Block6 = LNG.DE(CWKLNG.WKT_(73243)) + "\r\n\r\n";
                    }
                    if (string.IsNullOrEmpty(strArrVKSTinfo.GetAt(6)) == false)
                    {
                        // The label stands on its own line and the value follows on the next line
                        // after a blank.
                        Block7 = string.Format(LNG.DE(CWKLNG.WKT_(73244)) + "\r\n" + " {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(6));
                    }

                    if (string.IsNullOrEmpty(strArrVKSTinfo.GetAt(7)) == false)
                    {
                        // Field 7 gets no label and no trailing empty line. Only BlockFLP follows
                        // it, and BlockFLP starts with its own two line breaks.
                        Block8 = string.Format(CWKLNG.NOWKT("{0}"), strArrVKSTinfo.GetAt(7));
                        // "&lf;" in the data stands for a line break.
                        Block8 = Block8.Replace("&lf;", "\r\n");
                    }

                    string BlockFLP = "";
                    if (string.IsNullOrEmpty(strArrVKSTinfo.GetAt(8)) == false)
                    {
                        BlockFLP = string.Format(CWKLNG.NOWKT("\r\n\r\n{0}"), strArrVKSTinfo.GetAt(8));
                        // In the BlockFLP field, ';' separates lines.
                        BlockFLP = BlockFLP.Replace(CWKLNG.NOWKT(";"), CWKLNG.NOWKT("\r\n"));
                    }
                    // In this branch the display order equals the field order.
                    sVKSTInfo = Block1 + Block2 + Block3 + Block4 + Block5 + Block6 + Block7 + Block8 + BlockFLP;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SYVEVEL") ||
                     WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") ||
                     WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX"))
            {
                // Lagerfahrt nicht anzeigen

                if (TourenUtils.IstLager(m_strTourPosId))
                {
                    goto AnzeigeZusammenbauen;
                }

                bool bZeileMitText = false;

                // Fields 0 to 7 are tested for text, which are the same eight fields that are
                // shown below.
                for (int i = 0; i < 8; i++)
                {
                    string strInfo = strArrVKSTinfo.GetAt(i);

                    if (strInfo == null)
                    {
                        strInfo = "";
                    }
                    else
                    {
                        strInfo = strInfo.Trim();
                    }

                    if (strInfo != "")
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73238));
                }
                else
                {
                    string Block1 = "";
                    string Block2 = "";
                    string Block3 = "";
                    string Block4 = "";
                    string Block5 = "";
                    string Block6 = "";
                    string Block7 = "";
                    string Block8 = "";

                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)))
                    {
                        Block1 = strArrVKSTinfo.GetAt(0) + "\r\n\r\n";
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(1)))
                    {
                        Block2 = strArrVKSTinfo.GetAt(1) + "\r\n\r\n";
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(2)))
                    {
                        Block3 = strArrVKSTinfo.GetAt(2) + "\r\n\r\n";
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(3)))
                    {
                        Block4 = strArrVKSTinfo.GetAt(3) + "\r\n\r\n";
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(4)))
                    {
                        Block5 = strArrVKSTinfo.GetAt(4) + "\r\n\r\n";
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(5)))
                    {
                        Block6 = strArrVKSTinfo.GetAt(5) + "\r\n\r\n";
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(6)))
                    {
                        Block7 = strArrVKSTinfo.GetAt(6) + "\r\n\r\n";
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(7)))
                    {
                        Block8 = strArrVKSTinfo.GetAt(7) + "\r\n\r\n";
                    }

                    sVKSTInfo = Block1 + Block2 + Block3 + Block4 + Block5 + Block6 + Block7 + Block8;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VELRONIX"))
            {
                bool bZeileMitText = false;

                // Only the first three fields are tested and shown. The no-text message here uses
                // a different text id than the branches above. Because it is not empty, the
                // fallback after the label does not replace it.
                for (int i = 0; i < 3; i++)
                {
                    string strInfo = strArrVKSTinfo.GetAt(i);

                    if (strInfo != null && strInfo.Trim().Length > 0)
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73245));
                }
                else
                {
                    string strStreifen = "";
                    string strRoadSafety = "";
                    string strTransport = "";

                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)))
                    {
                        // Label, colon and line break, then the value. The third block has no
                        // trailing line break, so the text ends right after its value.
                        strStreifen = string.Format(LNG.DE(CWKLNG.WKT_(73246)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(0));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(1)))
                    {
                        strRoadSafety = string.Format(LNG.DE(CWKLNG.WKT_(73247)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(1));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(2)))
                    {
                        strTransport = string.Format(LNG.DE(CWKLNG.WKT_(73248)) + ": {0}", strArrVKSTinfo.GetAt(2));
                    }

                    sVKSTInfo = strStreifen + strRoadSafety + strTransport;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("COOP-RETAIL"))
            {
                bool bZeileMitText = false;

                // Fields 0 to 8 are tested for text. Field 1 (the age check) and field 7 (the
                // reminder) also count, even though neither produces a visible block.
                for (int i = 0; i < 9; i++)
                {
                    string strInfo = strArrVKSTinfo.GetAt(i);

                    if (strInfo != null && strInfo.Trim().Length > 0)
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                // The no-text message is used only when there are no fields and no stop remark
                // either. Otherwise the remark alone is shown.
                if (!bZeileMitText && string.IsNullOrEmpty(m_strTourPosBemerkung))
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73238));
                }

                if (bZeileMitText)
                {
                    string Block1 = "";
                    string Block2 = "";
                    string Block3 = "";
                    string Block4 = "";
                    string Block5 = "";
                    string Block6 = "";
                    string Block7 = "";

                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)))
                    {
                        Block1 = string.Format(LNG.DE(CWKLNG.WKT_(73249)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(0));
                    }
                    // Field 1 sets the age-check flag and produces no block. "1" turns it on; any
                    // other non-empty value turns it off.
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(1)))
                    {
                        m_bJugendschutz = false;

                        if (strArrVKSTinfo.GetAt(1) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            m_bJugendschutz = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(2)))
                    {
                        // Fields 2 and 6 are shown as the localised yes or no text. Exactly "1"
                        // gives yes, and any other non-empty value gives no.
                        string strIntelSec = LNG.DE(CWKLNG.WKT_(146));	// Nein

                        if (strArrVKSTinfo.GetAt(2) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            strIntelSec = LNG.DE(CWKLNG.WKT_(145));
                        }

                        Block2 = string.Format(LNG.DE(CWKLNG.WKT_(73250)) + ": {0}" + "\r\n\r\n", strIntelSec);
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(3)))
                    {
                        // Fields 3, 4, 5 and 8 are shown with their labels and their raw values.
                        Block3 = string.Format(LNG.DE(CWKLNG.WKT_(9812)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(3));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(4)))
                    {
                        Block4 = string.Format(LNG.DE(CWKLNG.WKT_(73251)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(4));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(5)))
                    {
                        Block5 = string.Format(LNG.DE(CWKLNG.WKT_(73252)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(5));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(6)))
                    {
                        string strINS = LNG.DE(CWKLNG.WKT_(146));	// Nein

                        if (strArrVKSTinfo.GetAt(6) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            strINS = LNG.DE(CWKLNG.WKT_(145));
                        }

                        Block6 = string.Format(LNG.DE(CWKLNG.WKT_(75427)) + ": {0}" + "\r\n\r\n", strINS);
                    }
                    // Field 7 set to "1" only triggers the reminder box at the end of
                    // InitializeData and adds no text.
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(7)) &&
                        strArrVKSTinfo.GetAt(7) == CWKLNG.NOWKT("1"))
                    {	// Ja
                        bErinnerungAnzeigen = true;
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(8)))
                    {
                        Block7 = string.Format(LNG.DE(CWKLNG.WKT_(75428)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(8));
                    }

                    // If the age check is the only content and there is no stop remark, the method
                    // returns before any text is built. The constructor then skips the page and goes
                    // straight to the prompt.
                    if (m_bJugendschutz == true &&
                        string.IsNullOrEmpty(Block1) && string.IsNullOrEmpty(Block2) && string.IsNullOrEmpty(Block3) && string.IsNullOrEmpty(Block4) &&
                        string.IsNullOrEmpty(Block5) && string.IsNullOrEmpty(Block6) && string.IsNullOrEmpty(Block7) &&
                        string.IsNullOrEmpty(m_strTourPosBemerkung))
                    {
                        m_bNurJugendschutz = true;
                        return;
                    }

                    // The display order differs from the field order: Block6 comes before Block3.
                    sVKSTInfo = Block1 + Block2 + Block6 + Block3 + Block4 + Block5 + Block7;
                }

                if (!string.IsNullOrEmpty(m_strTourPosBemerkung))
                {
                    string sBemerkung = "";

                    if (bZeileMitText)
                    {
                        // The separating blank line is added only when field text comes before the
                        // remark.
                        sBemerkung = sBemerkung + CWKLNG.CRLF + CWKLNG.CRLF;
                    }

                    // ';' splits the remark into lines. Blank and whitespace-only parts are
                    // dropped.
                    string[] temp = m_strTourPosBemerkung.Split(';');

                    // Example: a remark "x; ;y" gives the lines x and y, each ending with CRLF.
                    // The middle part is blank after trimming and is dropped.
                    foreach (string str in temp)
                    {
                        string sTemp = str;

                        sTemp = sTemp.Trim();

                        if (string.IsNullOrEmpty(sTemp) == false)
                        {
                            sBemerkung += sTemp;
                            sBemerkung += CWKLNG.CRLF;
                        }
                    }

                    // The remark always comes last, after any field blocks.
                    sVKSTInfo = sVKSTInfo + sBemerkung;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("COOP@HOME"))
            {
                bool bZeileMitText = false;

                // Checks and reads one field more than the COOP-RETAIL branch. Field 9 becomes an
                // extra yes or no block, and this branch never looks at the stop remark.
                for (int i = 0; i < 10; i++)
                {
                    string strInfo = strArrVKSTinfo.GetAt(i);

                    if (strInfo != null && strInfo.Trim().Length > 0)
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73238));
                }

                if (bZeileMitText)
                {
                    string Block1 = "";
                    string Block2 = "";
                    string Block3 = "";
                    string Block4 = "";
                    string Block5 = "";
                    string Block6 = "";
                    string Block7 = "";
                    string Block8 = "";

                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)))
                    {
                        Block1 = string.Format(LNG.DE(CWKLNG.WKT_(73249)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(0));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(1)))
                    {
                        m_bJugendschutz = false;

                        if (strArrVKSTinfo.GetAt(1) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            m_bJugendschutz = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(2)))
                    {
                        string strIntelSec = LNG.DE(CWKLNG.WKT_(146));	// Nein

                        if (strArrVKSTinfo.GetAt(2) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            strIntelSec = LNG.DE(CWKLNG.WKT_(145));
                        }

                        Block2 = string.Format(LNG.DE(CWKLNG.WKT_(73250)) + ": {0}" + "\r\n\r\n", strIntelSec);
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(3)))
                    {
                        Block3 = string.Format(LNG.DE(CWKLNG.WKT_(9812)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(3));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(4)))
                    {
                        Block4 = string.Format(LNG.DE(CWKLNG.WKT_(73251)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(4));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(5)))
                    {
                        Block5 = string.Format(LNG.DE(CWKLNG.WKT_(73252)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(5));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(6)))
                    {
                        string strINS = LNG.DE(CWKLNG.WKT_(146));	// Nein

                        if (strArrVKSTinfo.GetAt(6) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            strINS = LNG.DE(CWKLNG.WKT_(145));
                        }

                        Block6 = string.Format(LNG.DE(CWKLNG.WKT_(75427)) + ": {0}" + "\r\n\r\n", strINS);
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(7)) &&
                        strArrVKSTinfo.GetAt(7) == CWKLNG.NOWKT("1"))
                    {	// Ja
                        bErinnerungAnzeigen = true;
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(8)))
                    {
                        Block7 = string.Format(LNG.DE(CWKLNG.WKT_(75428)) + ": {0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(8));
                    }
                    if (!string.IsNullOrEmpty(strArrVKSTinfo.GetAt(9)))
                    {
                        string strVisa = LNG.DE(CWKLNG.WKT_(146));	// Nein

                        if (strArrVKSTinfo.GetAt(9) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            strVisa = LNG.DE(CWKLNG.WKT_(145));
                        }

                        Block8 = string.Format(LNG.DE(CWKLNG.WKT_(99748)) + ": {0}" + "\r\n\r\n", strVisa);
                    }

                    // This test has no remark condition, because this branch never adds the remark
                    // to the text.
                    if (m_bJugendschutz == true &&
                        string.IsNullOrEmpty(Block1) && string.IsNullOrEmpty(Block2) && string.IsNullOrEmpty(Block3) && string.IsNullOrEmpty(Block4) &&
                        string.IsNullOrEmpty(Block5) && string.IsNullOrEmpty(Block6) && string.IsNullOrEmpty(Block7) && string.IsNullOrEmpty(Block8))
                    {
                        m_bNurJugendschutz = true;
                        return;
                    }

                    // As in the COOP-RETAIL branch, Block6 is moved ahead of Block3.
                    sVKSTInfo = Block1 + Block2 + Block6 + Block3 + Block4 + Block5 + Block7 + Block8;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") &&
                WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) == 0)
            {
                // For CALRILIA the decoded text is shown as it is, without splitting.
                sVKSTInfo = strVKSTInfo;
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("KRAFT"))
            {
                // The first four fields are tested and shown with fixed labels. The default branch
                // at the end of the chain uses the same four labels.
                bool bZeileMitText = false;

                for (int i = 0; i < 4; i++)
                {
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(i)))
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73245));
                }
                else
                {
                    string strStreifen = "";
                    string strRoadSafety = "";
                    string strTransport = "";
                    string sSelfUnloading = "";

                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)))
                    {
                        strStreifen = string.Format(LNG.DE(CWKLNG.WKT_(75826)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(0));
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(1)))
                    {
                        strRoadSafety = string.Format(LNG.DE(CWKLNG.WKT_(75827)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(1));
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(2)))
                    {
                        strTransport = string.Format(LNG.DE(CWKLNG.WKT_(21192)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(2));
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(3)))
                    {
                        // Field 3 is shown as yes only when it is exactly "1", and as no for any
                        // other non-empty value.
                        string strYesNo = LNG.DE(CWKLNG.WKT_(146));	// Nein

                        if (strArrVKSTinfo.GetAt(3) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            strYesNo = LNG.DE(CWKLNG.WKT_(145));
                        }

                        sSelfUnloading = string.Format(LNG.DE(CWKLNG.WKT_(75828)) + ": {0}" + "\r\n\r\n", strYesNo);
                    }

                    sVKSTInfo = strStreifen + strRoadSafety + strTransport + sSelfUnloading;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("OBTANO") ||
                     WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0)
            {
                sVKSTInfo = strVKSTInfo;

                // The markers are removed only to test whether any real text is left. The actual
                // layout below splits the original text.
                sVKSTInfo = sVKSTInfo.Replace(CWKLNG.NOWKT("_!_"), "");
                sVKSTInfo = sVKSTInfo.Replace(CWKLNG.NOWKT("_?_"), "");

                sVKSTInfo = sVKSTInfo.Trim();

                if (string.IsNullOrEmpty(sVKSTInfo))
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73245));
                }
                else
                {
                    // Splitting at "_!_" alternates plain segments (even indices) with segments
                    // split further at "_?_" (odd indices). Example: "A_!_x_?_y_!_B" gives the
                    // lines A, x, y, then a blank line, then B.
                    string[] strTemp = strVKSTInfo.Split(new string[] { CWKLNG.NOWKT("_!_") }, StringSplitOptions.None);

                    sVKSTInfo = "";

                    // Empty segments are skipped entirely. From the second plain segment on, an
                    // extra line break puts an empty line before it.
                    for (int i = 0; i < strTemp.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(strTemp[i]))
                        {
                            if (i % 2 == 0)
                            {
                                if (i > 0)
                                {
                                    sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                                }
                                sVKSTInfo = sVKSTInfo + strTemp[i];
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                            }
                            else
                            {
                                // Each non-empty part between "_?_" markers gets its own line.
                                // Empty parts from adjacent markers are dropped.
                                string[] strTemp2 = strTemp[i].Split(new string[] { CWKLNG.NOWKT("_?_") }, StringSplitOptions.None);

                                for (int j = 0; j < strTemp2.Length; j++)
                                {
                                    if (!string.IsNullOrEmpty(strTemp2[j]))
                                    {
                                        sVKSTInfo = sVKSTInfo + strTemp2[j];
                                        sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA"))
            {
                bool bZeileMitText = false;

                // All 50 slots are tested, because this firm's rows can start anywhere in the
                // padded array.
                for (int i = 0; i < 50; i++)
                {
                    string strInfo = strArrVKSTinfo.GetAt(i);

                    if (strInfo != null && strInfo.Trim().Length > 0)
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73245));
                }
                else
                {
                    string strExpress = "";

                    // Fields 0 and 1 become labelled blocks, with the label and a colon on one
                    // line and the value on the next.
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)))
                    {
                        strExpress = string.Format(LNG.DE(CWKLNG.WKT_(9880)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(0));
                    }

                    string strSRGS = "";

                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(1)))
                    {
                        strSRGS = string.Format(LNG.DE(CWKLNG.WKT_(24086)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(1));
                    }

                    CStringArray strArrInVKSTInfo = new CStringArray();
                    CStringArray strArrOutVKSTInfo = new CStringArray();
                    CStringArray strArrVKSTText1Info = new CStringArray();

                    int iZeileGas = 0;

                    // Fields from index 2 onward hold "type;text" pairs. B goes to the first list,
                    // L to the second and TEXT1 to the third. The first other type with text ends
                    // the loop, and its index is used as the gas line.
                    for (int i = 2; i < 50; i++)
                    {
                        string strTemp = strArrVKSTinfo.GetAt(i);

                        CStringArray strArrTemp = new CStringArray();

                        TourenUtils.DatenAufbereiten(strTemp, strArrTemp, 2, ';');

                        // Both parts are upper-cased and trimmed. The type test therefore ignores
                        // case, and the collected text is shown in upper case.
                        string strTyp = strArrTemp.GetAt(0).ToUpper().Trim(); // IN/OUT /TEXT1
                        string strInfo = strArrTemp.GetAt(1).ToUpper().Trim();

                        // A row with an empty text part is ignored whatever its type, so it cannot
                        // end the loop.
                        if (!string.IsNullOrEmpty(strInfo))
                        {
                            if (strTyp == CWKLNG.NOWKT("B"))
                            {
                                strArrInVKSTInfo.Add(strInfo);
                            }
                            else if (strTyp == CWKLNG.NOWKT("L"))
                            {
                                strArrOutVKSTInfo.Add(strInfo);
                            }
                            else if (strTyp == CWKLNG.NOWKT("TEXT1"))
                            {
                                strArrVKSTText1Info.Add(strInfo);
                            }
                            else
                            {
                                // If no other type is found, iZeileGas stays 0, so field 0 and
                                // field 1 are parsed as the gas lines below.
                                if (!string.IsNullOrEmpty(strTemp))
                                {
                                    iZeileGas = i;
                                    break;
                                }
                            }
                        }
                    }

                    // The display order is the B list under its heading, then the TEXT1 lines
                    // without a heading, then the L list under its heading. Each list that has
                    // entries ends with an empty line.
                    string strIN = "";

                    if (strArrInVKSTInfo.Count > 0)
                    {
                        strIN = LNG.DE(CWKLNG.WKT_(96070)) + ":\r\n";

                        for (int i = 0; i < strArrInVKSTInfo.Count; i++)
                        {
                            strIN += strArrInVKSTInfo.GetAt(i);
                            strIN += CWKLNG.NOWKT("\r\n");
                        }

                        strIN += CWKLNG.NOWKT("\r\n");
                    }

                    string strInRText1 = "";

                    if (strArrVKSTText1Info.Count > 0)
                    {
                        for (int i = 0; i < strArrVKSTText1Info.Count; i++)
                        {
                            strInRText1 += strArrVKSTText1Info.GetAt(i);
                            strInRText1 += CWKLNG.NOWKT("\r\n");
                        }

                        strInRText1 += CWKLNG.NOWKT("\r\n");
                    }

                    string strOut = "";

                    if (strArrOutVKSTInfo.Count > 0)
                    {
                        strOut = LNG.DE(CWKLNG.WKT_(96071)) + ":\r\n";

                        for (int i = 0; i < strArrOutVKSTInfo.Count; i++)
                        {
                            strOut += strArrOutVKSTInfo.GetAt(i);
                            strOut += CWKLNG.NOWKT("\r\n");
                        }

                        strOut += CWKLNG.NOWKT("\r\n");
                    }

                    string strInGas = "";
                    string strGas = "";
                    string strInGas10 = "";

                    // The gas lines come from the first row whose type was not recognised, and
                    // from the row after it. Example: if field 5 is the first such row, fields 5
                    // and 6 are shown as the two gas lines.
                    strGas = strArrVKSTinfo.GetAt(iZeileGas);

                    if (!StringUtils.IsNullOrEmpty(strGas))
                    {
                        CStringArray strArrTemp = new CStringArray();

                        // Uses this class's own splitter: the part before ';' is the gas name and
                        // the part after it is the seven-character flag string.
                        DatenAufbereiten(strGas, strArrTemp, 2, ';');

                        strGas = strArrTemp.GetAt(0);

                        string sFlags = strArrTemp.GetAt(1);

                        // The flags are used only when they are exactly 7 characters long. Each
                        // '1' adds one localised label. The leading blank and the trailing comma
                        // are trimmed off.
                        if (sFlags.Count() == 7)
                        {
                            // Example: flags "1100000" add the first two labels, each with a
                            // leading blank and a trailing comma. After trimming, the result is
                            // the two labels joined by a comma and a blank.
                            if (sFlags[0] == '1')
                            {
                                strInGas += (CWKLNG.BL + CWKLNG.WKT_(5657) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[1] == '1')
                            {
                                strInGas += (CWKLNG.BL + CWKLNG.WKT_(5658) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[2] == '1')
                            {
                                strInGas += (CWKLNG.BL + CWKLNG.WKT_(5659) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[3] == '1')
                            {
                                strInGas += (CWKLNG.BL + CWKLNG.WKT_(5660) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[4] == '1')
                            {
                                strInGas += (CWKLNG.BL + CWKLNG.WKT_(5661) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[5] == '1')
                            {
                                strInGas += (CWKLNG.BL + CWKLNG.WKT_(5662) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[6] == '1')
                            {
                                strInGas += (CWKLNG.BL + CWKLNG.WKT_(5640));
                            }

                            strInGas = strInGas.TrimStart(' ');
                            strInGas = strInGas.TrimEnd(',');
                        }

                        // The heading, the name and the flag labels each get their own line. When
                        // the flags are not exactly seven characters long, the flag line is empty
                        // but is still added.
                        strInGas10 = LNG.DE(CWKLNG.WKT_(86166)) + ":\r\n";
                        strInGas10 = strInGas10 + strGas + CWKLNG.NOWKT("\r\n");
                        strInGas10 = strInGas10 + strInGas + CWKLNG.NOWKT("\r\n");
                    }

                    string strOutGas = "";
                    string strOutGas10 = "";

                    strGas = strArrVKSTinfo.GetAt(iZeileGas + 1);

                    if (!string.IsNullOrEmpty(strGas))
                    {
                        CStringArray strArrTemp = new CStringArray();

                        DatenAufbereiten(strGas, strArrTemp, 2, ';');

                        strGas = strArrTemp.GetAt(0);

                        string sFlags = strArrTemp.GetAt(1);

                        if (sFlags.Count() == 7)
                        {
                            if (sFlags[0] == '1')
                            {
                                strOutGas += (CWKLNG.BL + CWKLNG.WKT_(5657) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[1] == '1')
                            {
                                strOutGas += (CWKLNG.BL + CWKLNG.WKT_(5658) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[2] == '1')
                            {
                                strOutGas += (CWKLNG.BL + CWKLNG.WKT_(5659) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[3] == '1')
                            {
                                strOutGas += (CWKLNG.BL + CWKLNG.WKT_(5660) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[4] == '1')
                            {
                                strOutGas += (CWKLNG.BL + CWKLNG.WKT_(5661) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[5] == '1')
                            {
                                strOutGas += (CWKLNG.BL + CWKLNG.WKT_(5662) + CWKLNG.NOWKT(","));
                            }
                            if (sFlags[6] == '1')
                            {
                                strOutGas += (CWKLNG.BL + CWKLNG.WKT_(5640));
                            }

                            strOutGas = strOutGas.TrimStart(' ');
                            strOutGas = strOutGas.TrimEnd(',');
                        }

                        // The second gas line gets no heading of its own and follows straight
                        // after the first.
                        strOutGas10 = strOutGas10 + strGas + CWKLNG.NOWKT("\r\n");
                        strOutGas10 = strOutGas10 + strOutGas + CWKLNG.NOWKT("\r\n");
                    }

                    // Blocks that were not filled are empty strings, so they add nothing to the
                    // joined text.
                    sVKSTInfo = strExpress + strSRGS + strIN + strInRText1 + strOut + strInGas10 + strOutGas10;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SELNONIA"))
            {
                bool bZeileMitText = false;

                // All 50 slots are tested for text, as in the previous branch.
                for (int i = 0; i < 50; i++)
                {
                    string strInfo = strArrVKSTinfo.GetAt(i);

                    if (strInfo != null && strInfo.Trim().Length > 0)
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73245));
                }
                else
                {
                    string sContent;

                    sVKSTInfo = "";

                    string strFileToSave = "";

                    // AUFTRAG starts a new order section, and DRUCK lines are collected. The
                    // collected lines are written out under a heading at the next AUFTRAG or at
                    // the next row of any other type. Lines still pending after the last row are
                    // not written out.
                    for (int i = 0; i < 50; i++)
                    {
                        string strTemp = strArrVKSTinfo.GetAt(i);

                        CStringArray strArrTemp = new CStringArray();

                        // Each row has the form type;value;value. All three parts are upper-cased
                        // and trimmed before use.
                        TourenUtils.DatenAufbereiten(strTemp, strArrTemp, 3, ';');

                        string Block1 = strArrTemp.GetAt(0).ToUpper().Trim();
                        string Block2 = strArrTemp.GetAt(1).ToUpper().Trim();
                        string Block3 = strArrTemp.GetAt(2).ToUpper().Trim();

                        if (Block1 == CWKLNG.NOWKT("AUFTRAG"))
                        {
                            if (!string.IsNullOrEmpty(strFileToSave))
                            {
                                // Pending DRUCK lines are written before the new order starts: the
                                // heading, the lines, a rule line and an empty line.
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n") + CWKLNG.NOWKT("\r\n");
                                sVKSTInfo = sVKSTInfo + LNG.DE(CWKLNG.WKT_(21904)) + CWKLNG.NOWKT("\r\n");
                                sVKSTInfo = sVKSTInfo + strFileToSave;
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("__________________________________________");
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");

                                strFileToSave = "";
                            }
                            else if (i > 0)
                            {
                                // With no pending lines, a rule line still separates this order
                                // from the previous output. An AUFTRAG in slot 0 gets no
                                // separator.
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("__________________________________________");
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                                sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n");
                            }

                            // The order text starts with a localised heading, and each non-empty
                            // value follows on its own line.
                            sContent = LNG.DE(CWKLNG.WKT_(5844)) + CWKLNG.NOWKT("\r\n");

                            if (!string.IsNullOrEmpty(Block2))
                            {
                                sContent = sContent + CWKLNG.NOWKT("\r\n") + Block2;
                            }
                            if (!string.IsNullOrEmpty(Block3))
                            {
                                sContent = sContent + CWKLNG.NOWKT("\r\n") + Block3;
                            }
                            // The order heading is added only when the order row has at least one
                            // of its two values.
                            if (!string.IsNullOrEmpty(Block2) || !string.IsNullOrEmpty(Block3))
                            {
                                sVKSTInfo = sVKSTInfo + sContent;
                            }
                            continue;
                        }

                        if (Block1 == CWKLNG.NOWKT("DRUCK"))
                        {
                            if (!StringUtils.IsNullOrEmpty(Block2))
                            {
                                // Each DRUCK value starts with its own line break, so the
                                // collected text has one value per line. A DRUCK row with an empty
                                // value adds nothing.
                                strFileToSave = strFileToSave + CWKLNG.NOWKT("\r\n") + Block2;
                            }
                            continue;
                        }

                        // Any row that is neither AUFTRAG nor DRUCK writes the pending lines under
                        // their heading. Unlike the write at AUFTRAG, this one adds no rule line
                        // after them.
                        if (!string.IsNullOrEmpty(strFileToSave))
                        {
                            sVKSTInfo = sVKSTInfo + CWKLNG.NOWKT("\r\n") + CWKLNG.NOWKT("\r\n");
                            sVKSTInfo = sVKSTInfo + LNG.DE(CWKLNG.WKT_(21904)) + CWKLNG.NOWKT("\r\n");
                            sVKSTInfo = sVKSTInfo + strFileToSave;
                            strFileToSave = "";
                        }
                    }
                }
            }
            else
            {
                bool bZeileMitText = false;

                // This fallback applies to every firm value not matched above. It shows four
                // fields with the same labels as the KRAFT branch.
                for (int i = 0; i < 4; i++)
                {
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(i)))
                    {
                        // Hier stehen die Texte, wenn eingetragen
                        bZeileMitText = true;
                        break;
                    }
                }

                if (!bZeileMitText)
                {
                    // Kein Text da
                    sVKSTInfo = LNG.DE(CWKLNG.WKT_(73245));
                }
                else
                {
                    string strExpress = "";
                    string strPassenger = "";
                    string strVisa = "";
                    string sSelfUnloading = "";

                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(0)))
                    {
                        strExpress = string.Format(LNG.DE(CWKLNG.WKT_(75826)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(0));
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(1)))
                    {
                        strPassenger = string.Format(LNG.DE(CWKLNG.WKT_(75827)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(1));
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(2)))
                    {
                        strVisa = string.Format(LNG.DE(CWKLNG.WKT_(21192)) + ":\r\n{0}" + "\r\n\r\n", strArrVKSTinfo.GetAt(2));
                    }
                    if (!StringUtils.IsNullOrEmpty(strArrVKSTinfo.GetAt(3)))
                    {
                        string strYesNo = LNG.DE(CWKLNG.WKT_(146));	// Nein

                        if (strArrVKSTinfo.GetAt(3) == CWKLNG.NOWKT("1"))
                        {	// Ja
                            strYesNo = LNG.DE(CWKLNG.WKT_(145));
                        }

                        sSelfUnloading = string.Format(LNG.DE(CWKLNG.WKT_(75828)) + ": {0}" + "\r\n\r\n", strYesNo);
                    }

                    sVKSTInfo = strExpress + strPassenger + strVisa + sSelfUnloading;
                }
            }

            // Normalising CRLF to CR and back turns every line break, whether CRLF or a lone CR,
            // into exactly one CRLF; a lone LF is left as it is. This is skipped when a branch
            // jumps straight to AnzeigeZusammenbauen, so m_strAnzeige keeps the empty value set at
            // the start of the method.
            m_strAnzeige = sVKSTInfo.Replace(CWKLNG.CRLF, CWKLNG.CR).Replace(CWKLNG.CR, CWKLNG.CRLF);

        // Every path that reaches this label with nothing to show gets the no-text message,
        // including the empty-split and warehouse-stop jumps. The only ways past it are the early
        // return on GasRueckerfassen == 10 and the age-check-only returns.
        AnzeigeZusammenbauen:

            if (string.IsNullOrEmpty(m_strAnzeige.Trim()))
            {
                m_strAnzeige = LNG.DE(CWKLNG.WKT_(73238));
            }

            // The heading is set even when a warehouse-stop jump skipped the text, so the page
            // then shows the heading above the no-text message.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                m_strTitelzeile = LNG.DE(CWKLNG.WKT_(73254));
            }

            // The reminder box appears while the constructor is still running, before the page is
            // built. Its confirm handler does nothing.
            if (bErinnerungAnzeigen)
            {
                string strTitel = LNG.DE(CWKLNG.WKT_(73256));	// Erinnerung!
                string strFrage = LNG.DE(CWKLNG.WKT_(75429)) + CWKLNG.NOWKT("\n\n") + LNG.DE(CWKLNG.WKT_(75430));

                ShowMessageBoxHinweis(strTitel, strFrage, LNG.DE(CWKLNG.WKT_(22799)),	// OK
                    new EventHandler(delegate (Object s, EventArgs r)
                    {
                        return;
                    }));
            }
        }

		/// <summary>
		/// Builds the detailed delivery sheet. The info text is split into five fields: two gas
		/// lines in "name;flags" form, two texts and a remark.
		/// </summary>
		private void Layout_Gas10()
		{
			string sVKSTInfo;
			string sVKSTInfo1 = "";
			string sVKSTInfo2 = "";
			string sVKSTText1 = "";

			string strVKSTInfo = m_strVKSTInfo1 + m_strVKSTInfo2;
			strVKSTInfo = WkUtil.DecodeString(strVKSTInfo);

			CStringArray strArrVKSTinfo = new CStringArray();

			DatenAufbereiten(strVKSTInfo, strArrVKSTinfo, 5, '|');

			sVKSTInfo1 = strArrVKSTinfo.GetAt(0);
			sVKSTInfo2 = strArrVKSTinfo.GetAt(1);
			sVKSTText1 = strArrVKSTinfo.GetAt(2);
			string sVKSTText2 = strArrVKSTinfo.GetAt(3);
			string sRemark = strArrVKSTinfo.GetAt(4);

			CStringArray strArrGasKlasseInfo = new CStringArray();

			// The first gas line has the form name;flags. The name replaces sVKSTInfo1, and the
			// flags are turned into labels below.
			DatenAufbereiten(sVKSTInfo1, strArrGasKlasseInfo, 2, ';');

			sVKSTInfo1 = strArrGasKlasseInfo.GetAt(0);
			string sFlags = strArrGasKlasseInfo.GetAt(1);

			string sFlags1 = "";

			// As in the TORTARA gas lines, a 7-character flag string is turned into labels.
			// Trim(',') removes the trailing comma and leaves the leading blank.
			if (sFlags.Count() == 7)
			{
				if (sFlags[0] == '1')
				{
					sFlags1 += (CWKLNG.BL + CWKLNG.WKT_(5657) + CWKLNG.NOWKT(","));
				}

				if (sFlags[1] == '1')
				{
					sFlags1 += (CWKLNG.BL + CWKLNG.WKT_(5658) + CWKLNG.NOWKT(","));
				}

				if (sFlags[2] == '1')
				{
					sFlags1 += (CWKLNG.BL + CWKLNG.WKT_(5659) + CWKLNG.NOWKT(","));
				}

				if (sFlags[3] == '1')
				{
					sFlags1 += (CWKLNG.BL + CWKLNG.WKT_(5660) + CWKLNG.NOWKT(","));
				}

				if (sFlags[4] == '1')
				{
					sFlags1 += (CWKLNG.BL + CWKLNG.WKT_(5661) + CWKLNG.NOWKT(","));
				}

				if (sFlags[5] == '1')
				{
					sFlags1 += (CWKLNG.BL + CWKLNG.WKT_(5662) + CWKLNG.NOWKT(","));
				}

				if (sFlags[6] == '1')
				{
					sFlags1 += (CWKLNG.BL + CWKLNG.WKT_(5640));
				}

				sFlags1 = sFlags1.Trim(',');
			}

			// Required before the second split, because DatenAufbereiten only appends. Without it
			// GetAt(0) would return the first gas name again.
			strArrGasKlasseInfo.RemoveAll();

			DatenAufbereiten(sVKSTInfo2, strArrGasKlasseInfo, 2, ';');

			sVKSTInfo2 = strArrGasKlasseInfo.GetAt(0);
			string sFlags2 = strArrGasKlasseInfo.GetAt(1);

			string sFlags3 = "";

			if (sFlags2.Count() == 7)
			{
				if (sFlags2[0] == '1')
				{
					sFlags3 += (CWKLNG.BL + CWKLNG.WKT_(5657) + CWKLNG.NOWKT(","));
				}

				if (sFlags2[1] == '1')
				{
					sFlags3 += (CWKLNG.BL + CWKLNG.WKT_(5658) + CWKLNG.NOWKT(","));
				}

				if (sFlags2[2] == '1')
				{
					sFlags3 += (CWKLNG.BL + CWKLNG.WKT_(5659) + CWKLNG.NOWKT(","));
				}

				if (sFlags2[3] == '1')
				{
					sFlags3 += (CWKLNG.BL + CWKLNG.WKT_(5660) + CWKLNG.NOWKT(","));
				}

				if (sFlags2[4] == '1')
				{
					sFlags3 += (CWKLNG.BL + CWKLNG.WKT_(5661) + CWKLNG.NOWKT(","));
				}

				if (sFlags2[5] == '1')
				{
					sFlags3 += (CWKLNG.BL + CWKLNG.WKT_(5662) + CWKLNG.NOWKT(","));
				}

				if (sFlags2[6] == '1')
				{
					sFlags3 += (CWKLNG.BL + CWKLNG.WKT_(5640));
				}

				sFlags3 = sFlags3.Trim(',');
			}

			TOURPOS_DATA startDaten = null;
			TOURPOS_BEWEGUNGS_DATEN startBewegungsDaten = null;

			CStringArray arrTourPositionen = new CStringArray();

			// Fills the array with the tour's stop ids in tour order. Both loops below depend on
			// that order.
			TourenUtils.GetTourPositionenZurTour(m_strTourId, arrTourPositionen);

			int anzTourStationen = arrTourPositionen.GetCount();

			// The last stop is never checked for the start warehouse.
			for (int i = 0; i < anzTourStationen - 1; i++)
			{
				string TourStationId = arrTourPositionen.GetAt(i);

				// The first matching stop supplies the planned and actual departure times that the
				// duration rows measure from.
				if (TourenUtils.IstStartLager(TourStationId))
				{
					startDaten = TOURPOS_DATA.Create(m_strTourId, TourStationId);
					startBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(m_strTourId, TourStationId);
					break;
				}
			}

			int tpStat = TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId);
			TOURPOS_DATA tourPosDaten = TOURPOS_DATA.Create(m_strTourId, m_strTourPosId);
			// This uses the tour from CBcSetup rather than m_strTourId. The two differ when the
			// dialog was opened with an explicit tour id.
			TOURPOS_BEWEGUNGS_DATEN tourPosBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, m_strTourPosId);

			TOURPOS_DATA nextDaten = null;

			// Looks for the stop after the current one. The current stop is never found when it is
			// the last one, so nextDaten stays null.
			for (int i = 0; i < (anzTourStationen - 1); i++)
			{
				// Finds the current stop's position and reads the data of the stop that follows
				// it. Row 11 shows that stop's planned arrival.
				if ((arrTourPositionen.GetAt(i) == m_strTourPosId) && (i < (anzTourStationen - 1)))
				{
					string strNextTourPosId = arrTourPositionen.GetAt(i + 1);

					nextDaten = TOURPOS_DATA.Create(m_strTourId, strNextTourPosId);
					break;
				}
			}

			KUNDEN_DATEN kundenDaten = new KUNDEN_DATEN();

			// Ids pass through SqlLiteral before they go into the quoted literals. When no row
			// matches, kundenDaten stays a fresh default instance and the labels show its default
			// values.
			string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlLiteral(m_strTourPosId), SqlLiteral(m_strTourId));

			CDbCursorSql cursor1 = new CDbCursorSql();

			cursor1.SQLQuery(sql);

			if (cursor1.MoveFirst())
			{
				kundenDaten = KUNDEN_DATEN.Load(cursor1);
			}

			DB_KUNDEN_DATEN ourCompanyData = DB_KUNDEN_DATEN.GetKundenDaten(m_strTourId, m_strTourPosId);

			// The unit is compared after trimming and with exact case, so only upper-case KG, CBM
			// and M3 choose the weight field or the cubic-metre field.
			string deliveryUnit = kundenDaten.strRueckerfassungEinheit;
			deliveryUnit = deliveryUnit.Trim();

			string VE_artNo = "";
			string VE_artName = "";
			string VE_door = "";

			CDbCursorSql cursorVE = new CDbCursorSql();

			// For stops of type "Q" the shipping unit is looked up by its loading stop; for all
			// others by its unloading stop. Only the first row is used.
			if (tourPosDaten.strKdArt == CWKLNG.NOWKT("Q"))
			{
				sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_TOR FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' "), SqlLiteral(m_strTourPosId));
			}
			else
			{
				sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_TOR FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlLiteral(m_strTourPosId));
			}

			// Only the first matching shipping unit is read. When there is none, the article
			// number, article name and door stay empty.
			cursorVE.Open(sql);

			if (cursorVE.MoveFirst())
			{
				VE_artNo = cursorVE.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
				VE_artName = cursorVE.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
				VE_door = cursorVE.GetString(PrabordDB.CWKLNG.NOWKT("VE_TOR"));
			}

			DB_TANK_DATEN tankdaten = DB_TANK_DATEN.GetTankDaten(TourenUtils.GetTourPosTankID(m_strTourPosId, m_strTourId), m_strTourPosId);

			if (tankdaten == null)
			{
				tankdaten = new DB_TANK_DATEN();
			}

			List<DB_EINZEL_TANK_DATEN> einzelTankdaten = DB_EINZEL_TANK_DATEN.GetEinzelTankDaten(TourenUtils.GetFirstOrderID(m_strTourPosId, false));

			string sCapacity = "";

			// KG shows the weight. Every other unit, including CBM and M3, shows the volume.
			if (deliveryUnit == CWKLNG.NOWKT("KG"))
			{
				sCapacity = string.Format(CWKLNG.NOWKT("{0:F2}"), kundenDaten.dGewicht);
			}
			else if (deliveryUnit == CWKLNG.NOWKT("CBM") || deliveryUnit == CWKLNG.NOWKT("M3"))
			{
				sCapacity = string.Format(CWKLNG.NOWKT("{0:F2}"), kundenDaten.dVolumen);
			}
			else
			{
				sCapacity = string.Format(CWKLNG.NOWKT("{0:F2}"), kundenDaten.dVolumen);
			}

			string sDeliveredCapacity = "";

			// A delivered quantity exists only for finished stops. Its unit follows the same
			// choice as above, except that units other than KG, CBM or M3 use the litre field.
			if (tpStat == TourposStatus.Beendet)
			{
				DB_RUECKERFASSUNG_DATEN rueckerfassung = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(m_strTourPosId);

				if (deliveryUnit == CWKLNG.NOWKT("KG"))
				{
					sDeliveredCapacity = string.Format(CWKLNG.NOWKT("{0:F2}"), rueckerfassung.dLiefermenge_KG);
				}
				else if (deliveryUnit == CWKLNG.NOWKT("CBM") || deliveryUnit == CWKLNG.NOWKT("M3"))
				{
					sDeliveredCapacity = string.Format(CWKLNG.NOWKT("{0:F2}"), rueckerfassung.dLiefermenge_CBM);
				}
				else
				{
					sDeliveredCapacity = string.Format(CWKLNG.NOWKT("{0:F2}"), rueckerfassung.dLiefermenge_LTR);
				}
			}

			// Four empty anchor labels. The first size argument is 0.05, 0.25, 0.5 and 0.85 of the
			// screen height in pixels, for example 40, 200, 400 and 680 for a height of 800. Every
			// later row is placed right of BLOCK1_SPALTE1 for its label or BLOCK2_SPALTE1 for its
			// value, so these anchors must be added first.
			AddLabel(CWKLNG.NOWKT("BLOCK1_SPALTE1"), BelowPreviousElement,
					Interfaces.WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.05), 1), "", NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("BLOCK1_SPALTE2"), LocateSameAsPreviousElement,
					Interfaces.WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.25), 1), "", NullWkEventHandler);

			AddLabel(CWKLNG.NOWKT("BLOCK2_SPALTE1"), LocateSameAsPreviousElement,
					Interfaces.WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.5), 1), "", NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("BLOCK2_SPALTE2"), LocateSameAsPreviousElement,
					Interfaces.WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.85), 1), "", NullWkEventHandler);

			// Style for the two section titles. Larger dark-red bold text.
			WkElementProperties cmdepTitle = EditTextProps(1.0);
			cmdepTitle.SetTextSize(22);
			cmdepTitle.SetFontStyle(CWKLNG.NOWKT("Bold"));
			cmdepTitle.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkRed));

			// Style shared by the left-hand labels of both sections.
			WkElementProperties cmdep = EditTextProps(0.48);

			// The caption text depends on whether the stop is finished.
			if (tpStat == TourposStatus.Beendet)
			{
				AddLabel(CWKLNG.NOWKT("IDC_CAPTION"), BelowPreviousElement, cmdepTitle, CWKLNG.WKT_(86153) + CWKLNG.CRLF, NullWkEventHandler);
			}
			else
			{
				AddLabel(CWKLNG.NOWKT("IDC_CAPTION"), BelowPreviousElement, cmdepTitle, CWKLNG.WKT_(86154) + CWKLNG.CRLF, NullWkEventHandler);
			}

			string sText1 = LNG.DE(CWKLNG.WKT_(320));
			string sText2 = VE_artName + CWKLNG.BL + CWKLNG.BRB + VE_artNo + CWKLNG.BRE;

			// Each row is a named label placed below the previous named label, with an unnamed
			// value label next to it. Because each row refers to the previous id, inserting a row
			// means changing the reference in the row after it.
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_1"), BelowPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sText2, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(44614));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_2"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_1"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					tourPosDaten.odtAnkunftPlan.ToString(CWKLNG.NOWKT("dd.MM.yyyy HH:mm")), NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(52125));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_3"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_2"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					tourPosDaten.odtAbfahrtPlan.ToString(CWKLNG.NOWKT("dd.MM.yyyy HH:mm")), NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86155));
			string sText2b = "";

			// The planned travel time runs from the start warehouse's planned departure to this
			// stop's planned arrival. It is empty when the tour has no start warehouse before its
			// last stop.
			if (startDaten != null && tourPosDaten != null)
			{
				sText2b = ZeitDifferenzText(startDaten.odtAbfahrtPlan, tourPosDaten.odtAnkunftPlan);
			}

			AddLabel(CWKLNG.NOWKT("IDC_LINKS_4"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_3"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sText2b, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86156));
			string sText2c = "";

			// The door number is shown only when the shipping unit has one, followed by a
			// localised word.
			if (!string.IsNullOrEmpty(VE_door))
			{
				sText2c = VE_door + CWKLNG.BL2 + LNG.DE(CWKLNG.WKT_(17302));
			}

			AddLabel(CWKLNG.NOWKT("IDC_LINKS_5"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_4"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sText2c, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86157));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_6"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_5"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sCapacity + CWKLNG.BL + deliveryUnit, NullWkEventHandler);

			// Rows 7 to 13 exist only for finished stops. The second section starts below the
			// previous element, not below a named row, so it does not depend on these rows.
			if (tpStat == TourposStatus.Beendet)
			{
				string sText2d = "";
				string sText2e = "";
				TOURPOS_BEWEGUNGS_DATEN tourPosBewegungsdaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(m_strTourId, m_strTourPosId);

				if (tourPosBewegungsdaten != null)
				{
					// A time is shown only when IsValid accepts it against WkUtil.DATETIME_2002.
					// Otherwise the value stays empty.
					if (tourPosBewegungsdaten.odtKundeAbfahrt.IsValid(WkUtil.DATETIME_2002))
					{
						sText2d = tourPosBewegungsdaten.odtKundeAbfahrt.ToString(CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
					}

					if (tourPosBewegungsdaten.odtKundeAnkunft.IsValid(WkUtil.DATETIME_2002))
					{
						sText2e = tourPosBewegungsdaten.odtKundeAnkunft.ToString(CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
					}
				}

				// Row 7 shows the actual arrival and row 8 the actual departure at this stop.
				sText1 = LNG.DE(CWKLNG.WKT_(83466));
				AddLabel(CWKLNG.NOWKT("IDC_LINKS_7"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_6"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
						sText1 + CWKLNG.COLONBL, NullWkEventHandler);
				AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
						sText2e, NullWkEventHandler);

				sText1 = LNG.DE(CWKLNG.WKT_(83465));
				AddLabel(CWKLNG.NOWKT("IDC_LINKS_8"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_7"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
						sText1 + CWKLNG.COLONBL, NullWkEventHandler);
				AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
						sText2d, NullWkEventHandler);

				sText1 = LNG.DE(CWKLNG.WKT_(86177));
				// If either movement record is missing, sText2b is not assigned again, and this
				// row and the next repeat the planned duration from row 4.
				if (startBewegungsDaten != null && tourPosBewegungsDaten != null)
				{
					// Measures from the actual departure at the start warehouse to the actual
					// arrival at this stop. The next row measures to the actual departure.
					sText2b = ZeitDifferenzText(startBewegungsDaten.odtKundeAbfahrt, tourPosBewegungsDaten.odtKundeAnkunft);
				}
				AddLabel(CWKLNG.NOWKT("IDC_LINKS_9"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_8"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
						sText1 + CWKLNG.COLONBL, NullWkEventHandler);
				AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
						sText2b, NullWkEventHandler);

				sText1 = LNG.DE(CWKLNG.WKT_(86178));
				if (startBewegungsDaten != null && tourPosBewegungsDaten != null)
				{
					sText2b = ZeitDifferenzText(startBewegungsDaten.odtKundeAbfahrt, tourPosBewegungsDaten.odtKundeAbfahrt);
				}
				AddLabel(CWKLNG.NOWKT("IDC_LINKS_10"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_9"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
						sText1 + CWKLNG.COLONBL, NullWkEventHandler);
				AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
						sText2b, NullWkEventHandler);

				sText1 = LNG.DE(CWKLNG.WKT_(86179));
				sText2c = "";
				// At the last stop there is no next stop, so the value stays empty.
				if (nextDaten != null)
				{
					sText2c = nextDaten.odtAnkunftPlan.ToString(CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
				}
				AddLabel(CWKLNG.NOWKT("IDC_LINKS_11"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_10"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
						sText1 + CWKLNG.COLONBL, NullWkEventHandler);
				AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
						sText2c, NullWkEventHandler);

				sText1 = LNG.DE(CWKLNG.WKT_(86158));
				AddLabel(CWKLNG.NOWKT("IDC_LINKS_12"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_11"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
						sText1 + CWKLNG.COLONBL, NullWkEventHandler);
				// This row always shows the fixed text "...".
				AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
						CWKLNG.NOWKT("..."), NullWkEventHandler);

				sText1 = LNG.DE(CWKLNG.WKT_(86159));
				AddLabel(CWKLNG.NOWKT("IDC_LINKS_13"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_12"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
						sText1 + CWKLNG.COLONBL, NullWkEventHandler);
				AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
						sDeliveredCapacity + CWKLNG.BL + deliveryUnit, NullWkEventHandler);
			}

			// The filler separates the two sections before the second title.
			AddFiller(AutoID, BelowPreviousElement);

			AddLabel(AutoID, BelowPreviousElement, cmdepTitle, CWKLNG.WKT_(86160) + CWKLNG.CRLF, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86892));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_14"), BelowPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), Size_WrapContent,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strTankNr, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(320));
			sText2 = VE_artName + CWKLNG.BL + CWKLNG.BRB + VE_artNo + CWKLNG.BRE;
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_15"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_14"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sText2, NullWkEventHandler);

			// A localised label with a fixed suffix added after a blank.
			sText1 = LNG.DE(CWKLNG.WKT_(85327)) + CWKLNG.BL + CWKLNG.NOWKT("JDE");
			string strJDENo = "";
			// Any part of the customer number from the first '#' onward is removed. A '#' at
			// position 0 leaves the number as it is.
			int iOffset = kundenDaten.strKdNr.IndexOf(CWKLNG.NOWKT("#"));
			if (iOffset > 0)
			{
				strJDENo = StringUtils.Substring(kundenDaten.strKdNr, 0, iOffset);
			}
			else
			{
				strJDENo = kundenDaten.strKdNr;
			}
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_16"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_15"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					strJDENo, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86161));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_17"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_16"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("IDC_RECHTS_17"), LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strName1, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86162));
			// Rows after a value that can wrap are placed below both the previous label and the
			// previous value, so a value spanning several lines does not overlap the next row.
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_18"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_17"), Locate.Below, CWKLNG.NOWKT("IDC_RECHTS_17"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("IDC_RECHTS_18"), LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strName2, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86163));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_19"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_18"), Locate.Below, CWKLNG.NOWKT("IDC_RECHTS_18"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					ourCompanyData.strSteuerNr, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86164));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_20"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_19"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					ourCompanyData.strUmsatzSteuerID, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(24462));

			// The label gets two parts separated by a carriage return, so it shows on two lines.
			sText1 = sText1 + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(86210));

			// The tax code is parsed as a number and shown with one decimal and a percent sign.
			// Example: "19" is shown as "19.0%".
			double taxRate = WkUtil.ToDouble(ourCompanyData.strSteuerCodeRechnung);

			string sTaxRateText = string.Format(CWKLNG.NOWKT("{0:0.0}%"), taxRate);

			// Operating code, settlement code and tax rate, joined by " / ".
			string sText2a = ourCompanyData.strBetriebsCode + CWKLNG.NOWKT(" / ") + ourCompanyData.strSteuerCodeAbrechnung.ToString() +
							 CWKLNG.NOWKT(" / ") + sTaxRateText;

			AddLabel(CWKLNG.NOWKT("IDC_LINKS_21"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_20"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sText2a, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86165));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_22"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_21"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strBemerkung1, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(15513));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_23"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_22"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("IDC_RECHTS_23"), LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strStrasse, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(85851));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_24"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_23"), Locate.Below, CWKLNG.NOWKT("IDC_RECHTS_23"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("IDC_RECHTS_24"), LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					ourCompanyData.strOrtsZusatz, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(8277));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_25"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_24"), Locate.Below, CWKLNG.NOWKT("IDC_RECHTS_24"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("IDC_RECHTS_25"), LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strOrt, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(12012));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_26"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_25"), Locate.Below, CWKLNG.NOWKT("IDC_RECHTS_25"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strPLZ, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(86151));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_27"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_26"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					ourCompanyData.strStaatsCode, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(12805));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_28"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_27"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.iKapazitaet.ToString(), NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(720));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_29"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_28"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					ourCompanyData.iBehaelterDruck.ToString(), NullWkEventHandler);

			// Each single tank adds five rows. The tank index is added to their ids so that the
			// ids stay unique. A filler goes before the first tank and after each tank.
			if (einzelTankdaten != null)
			{
				WkElementProperties cmdep10 = EditTextProps(0.45);

				int iTankIndex = 0;

				foreach (DB_EINZEL_TANK_DATEN item in einzelTankdaten)
				{
					if (iTankIndex == 0)
					{
						AddFiller(AutoID, BelowPreviousElement);
					}

					// Three double blanks indent the tank rows below the main rows.
					sText1 = (CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2) + CWKLNG.WKT_(29768);
					AddLabel((CWKLNG.NOWKT("IDC_LINKS_30_") + (iTankIndex).ToString()), BelowPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep10,
							sText1 + CWKLNG.COLONBL, NullWkEventHandler);
					AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
							item.strTankNr, NullWkEventHandler);

					sText1 = CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.NOWKT("WM") + CWKLNG.BL + CWKLNG.WKT_(692);
					AddLabel((CWKLNG.NOWKT("IDC_LINKS_31_") + (iTankIndex).ToString()), Place_at(Locate.Below, (CWKLNG.NOWKT("IDC_LINKS_30_") + (iTankIndex).ToString()), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep10,
							sText1 + CWKLNG.COLONBL, NullWkEventHandler);
					AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
							item.strBehaelterTyp, NullWkEventHandler);

					sText1 = (CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2) + CWKLNG.WKT_(86214);
					AddLabel((CWKLNG.NOWKT("IDC_LINKS_32_") + (iTankIndex).ToString()), Place_at(Locate.Below, (CWKLNG.NOWKT("IDC_LINKS_31_") + (iTankIndex).ToString()), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep10,
							sText1 + CWKLNG.COLONBL, NullWkEventHandler);
					AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
							item.iKapazitaetInFuellstandMessungEinheit.ToString(), NullWkEventHandler);

					sText1 = (CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2) + CWKLNG.WKT_(86215);
					AddLabel((CWKLNG.NOWKT("IDC_LINKS_33_") + (iTankIndex).ToString()), Place_at(Locate.Below, (CWKLNG.NOWKT("IDC_LINKS_32_") + (iTankIndex).ToString()), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep10,
							sText1 + CWKLNG.COLONBL, NullWkEventHandler);
					AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
							item.iKapazitaetInINCH.ToString(), NullWkEventHandler);

					sText1 = (CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2) + CWKLNG.WKT_(86180);
					// The stored factor is inverted for display and shown with 3 decimals.
					// Example: 0.25 is shown as 4.000.
					double div = 1.0 / item.dFktFuellstand2Inch;
					string cmpl = string.Format(CWKLNG.NOWKT("{0:F3}"), div);
					AddLabel((CWKLNG.NOWKT("IDC_LINKS_34_") + (iTankIndex).ToString()), Place_at(Locate.Below, (CWKLNG.NOWKT("IDC_LINKS_33_") + (iTankIndex).ToString()), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep10,
							sText1 + CWKLNG.COLONBL, NullWkEventHandler);
					AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
							cmpl, NullWkEventHandler);
					AddFiller(AutoID, BelowPreviousElement);

					iTankIndex++;
				}
			}

			sText1 = LNG.DE(CWKLNG.WKT_(86166));

			// A gas line shows the name, then a colon and the flag labels when any flag was set.
			// The second line follows on a new line only when it is not empty.
			if (!string.IsNullOrEmpty(sFlags1))
			{
				sVKSTInfo1 = sVKSTInfo1 + CWKLNG.COLONBL + sFlags1;
			}
			if (!string.IsNullOrEmpty(sFlags3))
			{
				sVKSTInfo2 = sVKSTInfo2 + CWKLNG.COLONBL + sFlags3;
			}

			sVKSTInfo = sVKSTInfo1;

			if (!string.IsNullOrEmpty(sVKSTInfo2))
			{
				sVKSTInfo = sVKSTInfo + CWKLNG.CRLF + sVKSTInfo2;
			}

			// Placed below the last element added, which is the last tank filler when tanks exist.
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_35"), BelowPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("IDC_RECHTS_35"), LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sVKSTInfo, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(79099));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_36"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_35"), Locate.Below, CWKLNG.NOWKT("IDC_RECHTS_35"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sRemark, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(12184));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_37"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_36"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strTelefon, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(71395));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_38"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_37"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					kundenDaten.strAnsprech1, NullWkEventHandler);

			string sText2f = "";

			// Only exactly 1 gives yes. Every other value gives no.
			if (kundenDaten.iFeiertagsBelieferung == 1)
			{
				sText2f = LNG.DE(CWKLNG.WKT_(145));		// ja
			}
			else
			{
				sText2f = LNG.DE(CWKLNG.WKT_(146));		// Nein
			}

			sText1 = LNG.DE(CWKLNG.WKT_(85856));
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_39"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_38"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sText2f, NullWkEventHandler);

			sText1 = LNG.DE(CWKLNG.WKT_(78553));
			// Text fields 1 and 2 from the info string are separated by an empty line. The empty
			// line is left out when text 2 is empty.
			sVKSTInfo = sVKSTText1;

			if (!string.IsNullOrEmpty(sVKSTText2))
			{
				sVKSTInfo = sVKSTInfo + CWKLNG.CRLF + CWKLNG.CRLF + sVKSTText2;
			}
			AddLabel(CWKLNG.NOWKT("IDC_LINKS_40"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_LINKS_39"), Locate.RightOf, CWKLNG.NOWKT("BLOCK1_SPALTE1")), cmdep,
					sText1 + CWKLNG.COLONBL, NullWkEventHandler);
			AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, CWKLNG.NOWKT("BLOCK2_SPALTE1")), Size_WrapContent,
					sVKSTInfo, NullWkEventHandler);
		}

		/// <summary>
		/// Formats the time from odtVon to odtBis as days, hours and minutes, leaving out zero
		/// parts. A zero or negative span gives a fixed text. Example: 1 day 2:05 becomes "1
		/// &lt;day&gt; 2 &lt;hours&gt; 5 &lt;minutes&gt;".
		/// </summary>
		private string ZeitDifferenzText(COleDateTime odtVon, COleDateTime odtBis)
		{
			// Both times are converted with GetDateTime, and the span is arrival minus departure.
			TimeSpan compTS = odtBis.GetDateTime() - odtVon.GetDateTime();

			if (compTS.Ticks <= 0)
			{
				return (CWKLNG.WKT_(49205));
			}

			string sReturn = "";
			string sDay = CWKLNG.WKT_(11365);
			string sHour = CWKLNG.WKT_(12529);
			string sMinute = CWKLNG.WKT_(17188);

			// The singular word is chosen only when the whole span is exactly 1 unit, so 1 day and
			// 3 hours still uses the plural for the day.
			if (compTS.TotalDays == 1)
			{
				sDay = CWKLNG.WKT_(2238);
			}

			if (compTS.TotalHours == 1)
			{
				sHour = CWKLNG.WKT_(21485);
			}

			if (compTS.TotalMinutes == 1)
			{
				sMinute = CWKLNG.WKT_(43237);
			}

			// Only the day, hour and minute parts are used, and seconds are dropped. Example: a
			// positive span under one minute passes the check above but returns an empty string.
			// Exactly 1 hour gives the singular hour word, while 2:00 gives 2 with the plural
			// word.
			if (compTS.Days > 0)
			{
				sReturn = sReturn + compTS.Days.ToString() + CWKLNG.BL + sDay + CWKLNG.BL2 + CWKLNG.BL2;
			}

			if (compTS.Hours > 0)
			{
				sReturn = sReturn + compTS.Hours.ToString() + CWKLNG.BL + sHour + CWKLNG.BL2 + CWKLNG.BL2;
			}

			if (compTS.Minutes > 0)
			{
				sReturn = sReturn + compTS.Minutes.ToString() + CWKLNG.BL + sMinute;
			}

			return (sReturn);
		}

		/// <summary>
		/// Returns false when no server is configured. Otherwise it builds a web view that shows
		/// the text followed by two files loaded from the server.
		/// </summary>
		private bool HtmlLayout()
		{
			// An empty server value means there is no web view. InitializePage then falls back to
			// the standard layout.
			string sServer = WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), "");

			if (string.IsNullOrEmpty(sServer))
			{
				return false;
			}

			// The port is added to the host only when it is not 80.
			int iServerPort = WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("serverport"), 80);

			if (iServerPort != 80)
			{
				sServer = sServer + CWKLNG.COLON + iServerPort.ToString();
			}

			// The path is made of fixed parts: host, optional port, the fixed folder and then the
			// fixed segment 1000. Both file names below are added to this base.
			sServer = sServer + CWKLNG.NOWKT("/xchg/pup/DATA/VKST/");

			string toDC = CWKLNG.NOWKT("1000");

			sServer = sServer + toDC + CWKLNG.NOWKT("/");

			// In this layout the OK chooser becomes RootElement, which InitializePage later passes
			// to ResumePageLayout. It replaces the top button used by the other two layouts.
			RootElement = AddChooser(CWKLNG.NOWKT("IDC_OK"), PageBase.CMDEPage.PlaceNotSpecified, EditTextProps(0.6),
					m_GrafikAdapter.GetImage(ObdemexBasePage.ObdemexIcons.IDI_OK), LNG.DE(CWKLNG.WKT_(22799)),  // OK
					null, new WkEventHandler(OnOk));

			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			if (!string.IsNullOrEmpty(m_strTitelzeile))
			{
				AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strTitelzeile, NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}

			StringBuilder sb = new StringBuilder();

			// m_strAnzeige is added to the HTML body as it is.
			sb.Append(m_strAnzeige);

			sb.Append(CWKLNG.NOWKT("<hr/><br/>"));

			// The first file is shown in a framed, scrollable box 40 pixels high and the full
			// width. The second is shown in a box 540 pixels high without a frame.
			sb.Append(CWKLNG.NOWKT("<iframe src='") + sServer + CWKLNG.NOWKT("info.txt") + CWKLNG.NOWKT("' frameborder='1' width='100%' height='40' scrolling='yes'></iframe>"));

			sb.Append(CWKLNG.NOWKT("<hr/><br/>"));

			sb.Append(CWKLNG.NOWKT("<iframe src='") + sServer + CWKLNG.NOWKT("info2.txt") + CWKLNG.NOWKT("' frameborder='0' height='540'></iframe>"));

			// The page generator gets the HTML head with a charset and a script, the closing tags
			// and a background color.
			WkHtmlPageGenerator WkGen = new WkHtmlPageGenerator(CWKLNG.NOWKT("<html><head><meta charset=\"utf-8\">\r\n") +
					CWKLNG.NOWKT("<script language='javascript' type='text/javascript'>") +
					CWKLNG.NOWKT("\r\nfunction resizeIframe(obj) {") +
					CWKLNG.NOWKT("  obj.style.height = obj.contentWindow.document.body.scrollHeight + 'px'; }") +
					CWKLNG.NOWKT("\r\n</script>") +
					CWKLNG.NOWKT("\r\n</head><body>"),
					CWKLNG.NOWKT("</body></html>"), "#b0b3b8");

			WkHtmlElement body = new WkHtmlElement(sb.ToString());

			this.AddWebView(AutoID, BelowPreviousElement, Size_WrapContent, WkGen.Generate(body), NullWkEventHandler);

			return (true);
		}

		/// <summary>
		/// The delivery sheet for GasRueckerfassen 10, else the web view with the server's files,
		/// else the plain text; cancel and OK both end in OnOk.
		/// </summary>
		public override void InitializePage()
		{
			// The cancel item is added for every layout and leads to OnCancel, which continues
			// like OK.
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));

			// This is the same setting that makes InitializeData return early. This layout
			// therefore uses none of m_strAnzeige and builds everything from the database and the
			// info string itself.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
			{
				AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
				SetHeader();
				Layout_Gas10();
			}
			else if (!HtmlLayout())
			{
				AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
				SetHeader();
				StdLayout();
			}
			// RootElement must be set by this point. The web view sets it to its OK chooser.
			ResumePageLayout(RootElement);
		}

		private void StdLayout()
		{
			// The heading line is separated from the text by a line, as in the web view.
			if (!string.IsNullOrEmpty(m_strTitelzeile))
			{
				AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strTitelzeile, NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}

			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strAnzeige, NullWkEventHandler);
		}

		/// <summary>
		/// Cancel is treated like OK, so the caller always gets WkModalDlgResult.Ok and the
		/// age-check prompt cannot be bypassed by cancelling.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			OnOk(sender, args);
		}

		private void OnOk(object sender, EventArgs args)
		{
			// If no handler is set there is nobody to report to, so an error is shown and control
			// goes back to the parent without a result.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));

				ReturnToParent(false);
				return;
			}

			// Without the age-check flag the result is reported and the dialog is disposed
			// straight away. With the flag set, the same happens only after the prompt is
			// confirmed.
			if (m_bJugendschutz == false)
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
				Dispose();
				return;
			}

			string strTitel = LNG.DE(CWKLNG.WKT_(73256));	// Erinnerung!

			string bemerkungNummer;

			// The customer name is placed between HYQ marks in the prompt text. It is empty when
			// no customer data is found.
			DB_KUNDEN_DATEN pData = TourenUtils.GetKundenDaten(m_strTourId, m_strTourPosId);
			if (pData != null)
			{
				bemerkungNummer = CWKLNG.HYQ + pData.strName1 + CWKLNG.HYQ;
			}
			else
			{
				bemerkungNummer = "";
			}

			// The first localised text gets the name as its argument. An empty line separates the
			// second text.
			string strFrage = LNG.DE(CWKLNG.WKT_(73257), bemerkungNummer) + CWKLNG.NOWKT("\n\n") + LNG.DE(CWKLNG.WKT_(73258));

			ShowMessageBoxHinweis(strTitel, strFrage, LNG.DE(CWKLNG.WKT_(22799)),	// OK
				new EventHandler(delegate (Object s, EventArgs r)
				{
					// The result is reported and the dialog disposed only from this confirm
					// handler. Until the prompt is confirmed, the caller gets nothing.
					m_ModalEvent(this, WkModalDlgResult.Ok);
					Dispose();
					return;
				}));
		}

		/// <summary>
		/// Explicit interface implementation that only forwards to the base class.
		/// </summary>
		Boolean IWkModalDlg.ReturnToParent(Boolean refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
	}
}
