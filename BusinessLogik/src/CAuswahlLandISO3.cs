/*
 * Offers one chooser per country for which a print template file exists in the application
 * directory, and puts the chosen ISO3 code into m_strLandISO3. The three static arrays are
 * parallel, so index i gives the icon, ISO3 code and name text of the same country, with index 0
 * as the empty entry. The constructor scans for text files that start with the template name and
 * collects their upper-cased suffixes into a set; InitializePage then shows only countries whose
 * code is in that set. A tap stores the code and reports Ok through the callback from
 * DoModalNotBlocking; Cancel reports Cancel and disposes the page.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public class CAuswahlLandISO3 : PrabordBasePage, IWkModalDlg
    {
        #region constant declarations
        /// <summary>
        /// Prefix of each chooser name. OnClickChooser cuts off its length to get the code back, so
        /// "AKTION_DEU" gives "DEU".
        /// </summary>
        private static readonly string aktionPrefix = CWKLNG.NOWKT("AKTION_");

        /// <summary>
        /// Icon for index 0, the entry with an empty code.
        /// </summary>
        public static readonly string IDI_LEER = CWKLNG.NOWKT("empty.png");

        /// <summary>
        /// On XForm builds, Germany and Great Britain use .key resources; all other flags are
        /// always .ico files.
        /// </summary>
        public static readonly string IDI_LNG_DEUTSCH = WkEnvironment.Instance.IsXForm ?
                                                         CWKLNG.NOWKT("FlagGermany.key") : CWKLNG.NOWKT("flag_germany.ico");
        public static readonly string IDI_LNG_ENGLISCH = WkEnvironment.Instance.IsXForm ?
                                                         CWKLNG.NOWKT("FlagGreatBritain.key") : CWKLNG.NOWKT("flag_great_britain.ico");

        public static readonly string IDI_LNG_FRANZOESISCH = CWKLNG.NOWKT("flag_france.ico");

        public static readonly string IDI_LNG_ITALIENISCH = CWKLNG.NOWKT("flag_italy.ico");

        public static readonly string IDI_LNG_POLNISCH = CWKLNG.NOWKT("flag_poland.ico");

        public static readonly string IDI_LNG_PORTUGIESISCH = CWKLNG.NOWKT("flag_portugal.ico");

        public static readonly string IDI_LNG_SPANISCH = CWKLNG.NOWKT("flag_spain.ico");

        public static readonly string IDI_LNG_NORWEGISCH = CWKLNG.NOWKT("flag_norway.ico");

        public static readonly string IDI_LNG_DAENISCH = CWKLNG.NOWKT("flag_denmark.ico");

        public static readonly string IDI_LNG_NIEDERLAENDISCH = CWKLNG.NOWKT("flag_netherlands.ico");
        public static readonly string IDI_LNG_ROMANIA = CWKLNG.NOWKT("flag_romania.ico");
        public static readonly string IDI_LNG_HUNGARY = CWKLNG.NOWKT("flag_hungary.ico");
        public static readonly string IDI_LNG_CZECH_REPUBLIC = CWKLNG.NOWKT("flag_czech_republic.ico");
        public static readonly string IDI_LNG_AUT = CWKLNG.NOWKT("flag_austria.ico");
        public static readonly string IDI_LNG_SVK = CWKLNG.NOWKT("flag_slovakia.ico");
        public static readonly string IDI_LNG_SMR = CWKLNG.NOWKT("flag_san_marino.ico");
        public static readonly string IDI_LNG_EST = CWKLNG.NOWKT("flag_estonia.ico");
        public static readonly string IDI_LNG_GEO = CWKLNG.NOWKT("flag_georgia.ico");
        public static readonly string IDI_LNG_LVA = CWKLNG.NOWKT("flag_latvia.ico");
        public static readonly string IDI_LNG_LTU = CWKLNG.NOWKT("flag_lithuania.ico");
        public static readonly string IDI_LNG_MDA = CWKLNG.NOWKT("flag_moldova.ico");
        public static readonly string IDI_LNG_RUS = CWKLNG.NOWKT("flag_russia.ico");
        public static readonly string IDI_LNG_UKR = CWKLNG.NOWKT("flag_ukraine.ico");
        public static readonly string IDI_LNG_BLR = CWKLNG.NOWKT("flag_belarus.ico");
        public static readonly string IDI_LNG_GRC = CWKLNG.NOWKT("flag_greece.ico");
        public static readonly string IDI_LNG_BEL = CWKLNG.NOWKT("flag_belgium.ico");
        public static readonly string IDI_LNG_CHE = CWKLNG.NOWKT("flag_switzerland.ico");
        public static readonly string IDI_LNG_SWE = CWKLNG.NOWKT("flag_sweden.ico");
        public static readonly string IDI_LNG_LUX = CWKLNG.NOWKT("flag_luxembourg.ico");
        public static readonly string IDI_LNG_IRL = CWKLNG.NOWKT("flag_ireland.ico");
        public static readonly string IDI_LNG_ALB = CWKLNG.NOWKT("flag_albania.ico");
        public static readonly string IDI_LNG_MLT = CWKLNG.NOWKT("flag_malta.ico");
        public static readonly string IDI_LNG_CYP = CWKLNG.NOWKT("flag_cyprus.ico");
        public static readonly string IDI_LNG_FIN = CWKLNG.NOWKT("flag_finland.ico");
        public static readonly string IDI_LNG_BGR = CWKLNG.NOWKT("flag_bulgaria.ico");
        public static readonly string IDI_LNG_AND = CWKLNG.NOWKT("flag_andorra.ico");
        public static readonly string IDI_LNG_LIE = CWKLNG.NOWKT("flag_liechtenstein.ico");
        public static readonly string IDI_LNG_HRV = CWKLNG.NOWKT("flag_croatia.ico");
        public static readonly string IDI_LNG_SVN = CWKLNG.NOWKT("flag_slovenia.ico");
        public static readonly string IDI_LNG_BIH = CWKLNG.NOWKT("flag_bosnia_and_herzegovina.ico");
        public static readonly string IDI_LNG_MKD = CWKLNG.NOWKT("flag_macedonia.ico");
        public static readonly string IDI_LNG_TUR = CWKLNG.NOWKT("flag_turkey.ico");
        public static readonly string IDI_LNG_MCO = CWKLNG.NOWKT("flag_monaco.ico");
        public static readonly string IDI_LNG_SRB = CWKLNG.NOWKT("flag_serbia_montenegro.ico");

        #endregion

        #region member variables
        /// <summary>
        /// Must stay in the same order as m_LaenderCodesISO3 and m_LaenderNamen. All three hold 45
        /// entries, and InitializePage indexes the other two by the position in the code array.
        /// </summary>
        private static string[] m_LaenderIcons = {
            IDI_LEER,
            IDI_LNG_DEUTSCH,
            IDI_LNG_ENGLISCH,
            IDI_LNG_FRANZOESISCH,
            IDI_LNG_ITALIENISCH,
            IDI_LNG_POLNISCH,
            IDI_LNG_PORTUGIESISCH,
            IDI_LNG_SPANISCH,
            IDI_LNG_NORWEGISCH,
            IDI_LNG_DAENISCH,
            IDI_LNG_NIEDERLAENDISCH,
            IDI_LNG_ROMANIA,
            IDI_LNG_HUNGARY,
            IDI_LNG_CZECH_REPUBLIC,
            IDI_LNG_AUT,
            IDI_LNG_SVK,
            IDI_LNG_SMR,
            IDI_LNG_EST,
            IDI_LNG_GEO,
            IDI_LNG_LVA,
            IDI_LNG_LTU,
            IDI_LNG_MDA,
            IDI_LNG_RUS,
            IDI_LNG_UKR,
            IDI_LNG_BLR,
            IDI_LNG_GRC,
            IDI_LNG_BEL,
            IDI_LNG_CHE,
            IDI_LNG_SWE,
            IDI_LNG_LUX,
            IDI_LNG_IRL,
            IDI_LNG_ALB,
            IDI_LNG_MLT,
            IDI_LNG_CYP,
            IDI_LNG_FIN,
            IDI_LNG_BGR,
            IDI_LNG_AND,
            IDI_LNG_LIE,
            IDI_LNG_HRV,
            IDI_LNG_SVN,
            IDI_LNG_BIH,
            IDI_LNG_MKD,
            IDI_LNG_TUR,
            IDI_LNG_MCO,
            IDI_LNG_SRB

        };

        /// <summary>
        /// Index 0 is the empty code. The set contains "" when a file is named exactly after the
        /// template, for example "TPL.txt" for template "TPL"; that entry then gets a chooser named
        /// just "AKTION_".
        /// </summary>
        private static string[] m_LaenderCodesISO3 = {
            CWKLNG.NOWKT(""),
            CWKLNG.NOWKT("DEU"),
            CWKLNG.NOWKT("GBR"),
            CWKLNG.NOWKT("FRA"),
            CWKLNG.NOWKT("ITA"),
            CWKLNG.NOWKT("POL"),
            CWKLNG.NOWKT("PRT"),
            CWKLNG.NOWKT("ESP"),
            CWKLNG.NOWKT("NOR"),
            CWKLNG.NOWKT("DNK"),
            CWKLNG.NOWKT("NLD"),
            CWKLNG.NOWKT("ROU"),
            CWKLNG.NOWKT("HUN"),
            CWKLNG.NOWKT("CZE"),
            CWKLNG.NOWKT("AUT"),
            CWKLNG.NOWKT("SVK"),
            CWKLNG.NOWKT("SMR"),
            CWKLNG.NOWKT("EST"),
            CWKLNG.NOWKT("GEO"),
            CWKLNG.NOWKT("LVA"),
            CWKLNG.NOWKT("LTU"),
            CWKLNG.NOWKT("MDA"),
            CWKLNG.NOWKT("RUS"),
            CWKLNG.NOWKT("UKR"),
            CWKLNG.NOWKT("BLR"),
            CWKLNG.NOWKT("GRC"),
            CWKLNG.NOWKT("BEL"),
            CWKLNG.NOWKT("CHE"),
            CWKLNG.NOWKT("SWE"),
            CWKLNG.NOWKT("LUX"),
            CWKLNG.NOWKT("IRL"),
            CWKLNG.NOWKT("ALB"),
            CWKLNG.NOWKT("MLT"),
            CWKLNG.NOWKT("CYP"),
            CWKLNG.NOWKT("FIN"),
            CWKLNG.NOWKT("BGR"),
            CWKLNG.NOWKT("AND"),
            CWKLNG.NOWKT("LIE"),
            CWKLNG.NOWKT("HRV"),
            CWKLNG.NOWKT("SVN"),
            CWKLNG.NOWKT("BIH"),
            CWKLNG.NOWKT("MKD"),
            CWKLNG.NOWKT("TUR"),
            CWKLNG.NOWKT("MCO"),
            CWKLNG.NOWKT("SRB")

        };

        /// <summary>
        /// Text ids, turned into display text through LNG.DE when the choosers are built.
        /// </summary>
        private static string[] m_LaenderNamen = {
            CWKLNG.WKT_(6407),
            CWKLNG.WKT_(30780),
            CWKLNG.WKT_(95849),
            CWKLNG.WKT_(62842),
            CWKLNG.WKT_(62847),
            CWKLNG.WKT_(62858),
            CWKLNG.WKT_(62861),
            CWKLNG.WKT_(62843),
            CWKLNG.WKT_(62856),
            CWKLNG.WKT_(62852),
            CWKLNG.WKT_(62838),
            CWKLNG.WKT_(62848),
            CWKLNG.WKT_(62845),
            CWKLNG.WKT_(8216),
            CWKLNG.WKT_(30781),
            CWKLNG.WKT_(62815),
            CWKLNG.WKT_(62816),
            CWKLNG.WKT_(62817),
            CWKLNG.WKT_(62818),
            CWKLNG.WKT_(62819),
            CWKLNG.WKT_(62820),
            CWKLNG.WKT_(62821),
            CWKLNG.WKT_(62822),
            CWKLNG.WKT_(62823),
            CWKLNG.WKT_(62824),
            CWKLNG.WKT_(62825),
            CWKLNG.WKT_(62840),
            CWKLNG.WKT_(62850),
            CWKLNG.WKT_(62854),
            CWKLNG.WKT_(62863),
            CWKLNG.WKT_(62864),
            CWKLNG.WKT_(62868),
            CWKLNG.WKT_(62870),
            CWKLNG.WKT_(62896),
            CWKLNG.WKT_(62872),
            CWKLNG.WKT_(62874),
            CWKLNG.WKT_(62876),
            CWKLNG.WKT_(62878),
            CWKLNG.WKT_(62881),
            CWKLNG.WKT_(62883),
            CWKLNG.WKT_(62885),
            CWKLNG.WKT_(62887),
            CWKLNG.WKT_(62889),
            CWKLNG.WKT_(62891),
            CWKLNG.WKT_(62899)

        };

        #endregion

        #region public member variables
        /// <summary>
        /// Result read by the caller after an Ok result; it stays null until a chooser is tapped.
        /// </summary>
        public string m_strLandISO3;
        private string m_strDruckTemplateName;
        /// <summary>
        /// Null when the application directory is empty, in which case no chooser is shown.
        /// </summary>
        HashSet<string> m_AvailableLng;
        #endregion
        #region Properties

        #endregion

        #region method implementations

        /// <summary>
        /// The one and only Creator
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        /// 
        public static CAuswahlLandISO3 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strDruckTemplateName)
        {
            return new CAuswahlLandISO3(grafikAdapter, parent, strDruckTemplateName);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">The Dialog, that called this Page</param>
        public CAuswahlLandISO3(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strDruckTemplateName) : base(710, grafikAdapter, parent, true)            
        {
            // The template name must be set before InitializeData, because the file pattern is
            // built from it.
            m_strDruckTemplateName = strDruckTemplateName;
            InitializeData();
            InitializePage();
        }


        private void InitializeData()
        {
            m_AvailableLng = Available_Print_Templates(WkEnvironment.Instance.GetApplicationDir());
        }

        /// <summary>
        /// Collects the language suffixes of the print templates found in the given directory.
        /// </summary>
        private HashSet<string> Available_Print_Templates(string path)
        {
            // Returns null, not an empty set, only for an empty path; every other failure yields
            // an empty set.
            if (string.IsNullOrEmpty(path))
                return null;

            HashSet<string> available_lng = new HashSet<string>();
            string[] files;
            string filename;
            int i0, i1;

            try
            {
                if (!System.IO.Directory.Exists(path))
                    return available_lng;
                // For template "LIEF", the pattern "LIEF*.txt" matches a file such as
                // "LIEF_DEU.txt".
                string pattern = m_strDruckTemplateName + "*.txt";
                files = System.IO.Directory.GetFiles(path, pattern);
            }
            catch
            {
                // Any error while listing the directory yields an empty set, so the page shows no
                // choosers.
                return available_lng;
            }

            //den Pfad raustrennen
            foreach (string filepath in files)
            {
                // Both '/' and '\' are taken as separators, which matches Android and desktop paths; when none is
                // found i0 is -1 and the search starts at the first character.
                i0 = filepath.LastIndexOfAny(new char[] { '/', '\\' });
                // Takes the name up to the first dot after the last separator. For
                // ".../LIEF_DEU.txt", that is "LIEF_DEU"; removing every "LIEF" and every "_" then
                // leaves "DEU".
                i1 = filepath.IndexOf('.', i0 + 1);

                filename = filepath.Substring(i0 + 1, i1 - i0 - 1);

                filename = filename.Replace(m_strDruckTemplateName, "");
                filename = filename.Replace("_", "");


                try
                {
                    // Upper-casing lets "lief_deu.txt" match "DEU". A duplicate suffix is simply
                    // not added again.
                    available_lng.Add(filename.ToUpper());
                }
                catch
                {

                }
            }

            return available_lng;
        }

        /// <summary>
        /// method is called when the button is clicked
        /// 
        /// generates the next step
        /// 
        /// </summary>
        /// <param name="sender">The object which called the function</param>
        /// <param name="args">Mouseevent</param>
        /// <summary>
        /// One chooser per country that has a print template; its name carries the ISO3 code that
        /// OnClickChooser reads back.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, PageBase.CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);

            // Choosers appear in array order, not in the order the files were found.
            for (int i = 0; i < m_LaenderCodesISO3.Length; i++)
            {
                if (m_AvailableLng == null || !m_AvailableLng.Contains(m_LaenderCodesISO3[i]))
                    continue;
                // The chooser name carries the ISO3 code, which OnClickChooser reads back.
                AddChooser(aktionPrefix + m_LaenderCodesISO3[i], BelowPreviousElement, m_GrafikAdapter.GetImage(m_LaenderIcons[i]),
                    LNG.DE(m_LaenderNamen[i]), null, new WkEventHandler(OnClickChooser));
            }

            ResumePageLayout(RootElement);
        }

        private void OnClickChooser(object sender, EventArgs args)
        {
            // The sender is the chooser itself; its name minus the prefix is the code.
            IWkGrafikElement grafik = (IWkGrafikElement)sender;
            m_strLandISO3 = grafik.Name.Substring(aktionPrefix.Length);

            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            
        }

        /// <summary>
        /// method is called when the cancel-button is clicked
        /// 
        /// close this dialog and open the parent-dialog
        /// </summary>
        /// <param name="sender">The object which called the function</param>
        /// <param name="args">Mouseevent</param>
        public override void OnCancel(object sender, EventArgs args)
        {
            // Without a callback, an error is shown and the page returns to its parent; in either
            // case, the page is disposed afterwards.
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }
        #endregion

        #region IWkModal Interface
        /// <summary>
        /// Callback set by DoModalNotBlocking; it is null until then.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Returns the page at once and stores the callback that later receives the Ok or Cancel
        /// result.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        #endregion
    }

}
