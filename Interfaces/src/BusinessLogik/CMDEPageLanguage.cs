/*
 * Lets the user pick the program's language from a fixed list, narrowed to the languages installed
 * in the application directory. ShowDialog stores the ini section in the static LngSection before
 * building the page, and LoadLanguage later writes the choice under that section. Choosing an
 * entry asks for confirmation in the chosen language. On yes, the language is requested inside a
 * wait cursor and saved to the ini if the request succeeds. The page then updates its label on the
 * UI thread and returns to its parent.
 */
using System;
using System.Collections.Generic;
using JalreRio;
using Interfaces;

namespace BusinessLogik 
{
  public class CMDEPageLanguage : PageBase.CMDEPage {
    public static CMDEPageLanguage ShowDialog(
        IWkGrafik grafikAdapter
      , IWkBasicDialog parent
      , IWkOs osAdapter
      , WkProperty     iniLngConf
      , string lngSection) 
    {
      // Set before construction because it is static and read when the choice is saved; it also
      // applies to every page opened afterwards.
      LngSection = lngSection;
      return new CMDEPageLanguage(grafikAdapter, parent, osAdapter, iniLngConf);
    }

    private static readonly string IDI_OK     = CWKLNG.NOWKT("check2.ico");
    private static readonly string IDI_CANCEL = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Home.key") : CWKLNG.NOWKT("home.ico");

    /// <summary>
    /// Blank image used as the icon of each language chooser.
    /// </summary>
    public static readonly string IDI_LEER    = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("LanguageImagePath.key") : CWKLNG.NOWKT("empty.png");

    /// <summary>
    /// Prefixes each chooser ID; OnClickChooser removes exactly its length to get the language code
    /// back.
    /// </summary>
    private static readonly string aktionPrefix = CWKLNG.NOWKT("AKTION_");

    /// <summary>
    /// Language codes; m_LngNames must hold the display name at the same index, so both arrays have
    /// to change together and keep the same length.
    /// </summary>
    private static readonly string[] m_Lngs = new string[] {
          CWKLNG.NOWKT("DEU")
        , CWKLNG.NOWKT("GBR")
        , CWKLNG.NOWKT("FRA")
        , CWKLNG.NOWKT("ITA")
        , CWKLNG.NOWKT("POL")
        , CWKLNG.NOWKT("PRT")
        , CWKLNG.NOWKT("ESP")
        , CWKLNG.NOWKT("NOR")
        , CWKLNG.NOWKT("DNK")
        , CWKLNG.NOWKT("NLD")
        , CWKLNG.NOWKT("ROU")
        , CWKLNG.NOWKT("HUN")
        , CWKLNG.NOWKT("CZE")
        , CWKLNG.NOWKT("SRB")
        , CWKLNG.NOWKT("SVN")
        , CWKLNG.NOWKT("SVK")
        , CWKLNG.NOWKT("HRV")
        , CWKLNG.NOWKT("BIH")
        , CWKLNG.NOWKT("TUR")
        , CWKLNG.NOWKT("RUS_TRANSLIT")
    };

    private static string[] m_LngNames = new string[] {
          CWKLNG.NOWKT("Deutsch") 
        , CWKLNG.NOWKT("English") 
        , CWKLNG.NOWKT("Français") 
        , CWKLNG.NOWKT("Italiano") 
        , CWKLNG.NOWKT("Polski") 
        , CWKLNG.NOWKT("Portuguese") 
        , CWKLNG.NOWKT("Español") 
        , CWKLNG.NOWKT("Norsk") 
        , CWKLNG.NOWKT("Dansk") 
        , CWKLNG.NOWKT("Nederlands") 
        , CWKLNG.NOWKT("Românesc") 
        , CWKLNG.NOWKT("Magyar") 
        , CWKLNG.NOWKT("Český") 
        , CWKLNG.NOWKT("Cрпски") 
        , CWKLNG.NOWKT("Slovensko") 
        , CWKLNG.NOWKT("Slovenský") 
        , CWKLNG.NOWKT("Hrvatski") 
        , CWKLNG.NOWKT("Bosanski") 
        , CWKLNG.NOWKT("Türk")
        , CWKLNG.NOWKT("Russkij Jazyk")
    };

    private IWkOs  m_OsAdapter;
    private WkProperty m_IniLngConf;

    /// <summary>
    /// Ini section name for the saved language, shared by all pages.
    /// </summary>
    public static string LngSection {get; protected set;}

    /// <summary>
    /// Codes installed in the application directory; when this is null, no choosers are shown.
    /// </summary>
    private HashSet<string> availableLng;

    public CMDEPageLanguage(
        IWkGrafik      grafikAdapter
      , IWkBasicDialog parent
      , IWkOs          osAdapter
      , WkProperty     iniLngConf
      ) 
      : base(grafikAdapter, 635, parent, true) 
    {
      m_IniLngConf  = iniLngConf;
      m_OsAdapter   = osAdapter;
      InitializePage();
    }

    public IWkActionBarStandard CreateBasicActionBar(string txt) {
      IWkActionBarStandard ab = m_GrafikAdapter.CreateActionbarStandard(txt);
      ab.ShowCustomEnabled(true);
      ab.HomeAsUpEnabled(false);
      ab.ShowHomeEnabled(false);
      ab.ShowTitleEnabled(false);
      ab.UseLogoEnabled(false);
      return ab;
    }

    public IWkActionBarStandard CreateStdActionBar(string txt) {
      IWkActionBarStandard ab = CreateBasicActionBar(txt);
      if (QuestionTextIfBackpressed != null && WkEnvironment.Instance.OS == WkEnvironment.OS_IOS) {
        // On iOS with a back-press question set, both the return-to-parent action and a back icon
        // route to OnCancel.
        ab.SetReturnToParentAction(()=> OnCancel(this, new EventArgs()));
        ab.AddDrawable(CWKLNG.NOWKT("navigate_back.ico"), ab.PlaceNotSpecified,
          (s, r) => OnCancel(s, r));
        ab.AddDrawable(CWKLNG.NOWKT("about.ico"), ab.RightOFLastElement, null);
      }
      else {
        ab.AddDrawable(CWKLNG.NOWKT("about.ico"), ab.PlaceNotSpecified, null);
      }
      ab.SetTitle(DialogNummer, txt);
      ab.AddText(txt, ab.RightOFLastElement, WkEnvironment.Instance.PreferredTextSize, null);

      return ab;
    }

    public IWkActionBarStandard CreateOkActionBar(string txt, string idi_ok, EventHandler onOk) {
      IWkActionBarStandard ab = CreateStdActionBar(txt);
      ab.AddDrawable(idi_ok, ab.AlignParentRight, onOk);

      return ab;
    }

    public override void SetActionBar(string dlgTitel) {
      CreateStdActionBar(dlgTitel).SetActionBar();
    }

    /// <summary>
    /// Returns a new list copied from the codes, so callers can change it without affecting m_Lngs.
    /// </summary>
    public static List<string> GetLanguages() {
      return new List<string>(m_Lngs);
    }

    /// <summary>
    /// Searches the codes in order and returns the name at the matching index; null, empty or
    /// unlisted codes all return the same fallback text. Example: the code at index 2 returns the
    /// name at index 2.
    /// </summary>
    private string GetLngName(string strLng) {
      if (String.IsNullOrEmpty(strLng)) {
        return CWKLNG.NOWKT("unknown");
      }

      for (int i = 0; i < m_Lngs.Length; i++) {
        if (strLng.Equals(m_Lngs[i])) {
          return m_LngNames[i];
        }
      }

      return CWKLNG.NOWKT("unknown");
    }

    public override void InitializePage() {
      SetDefaultOrientationMode();
      EnableBackButtonWithoutMessage();
      SetTitel(LNG.DE(CWKLNG.WKT_(73768))); /*{Sprache}*/
      AddMenueBarItem(IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel); /*{Abbr&uchen}*/
      AddMenueBarItem(IDI_OK, VISIBLE, LNG.DE(CWKLNG.WKT_(22799)), OnOK); /*{Oe&k}*/

      availableLng = CWKLNG.WKT_Available_Languages(WkEnvironment.Instance.GetApplicationDir());

      // Given a fixed ID, so LoadLanguage can find this label again and rewrite it.
      RootElement = AddLabel(
          CWKLNG.NOWKT("IDC_AKTUELLE_SPRACHE")
        , PlaceNotSpecified, Size_WrapContent
        , LNG.DE(CWKLNG.WKT_(73769))/*{Aktuelle Sprache}*/ + CWKLNG.COLONBL + GetLngName(CWKLNG.m_CurrentLanguage)
        , NullWkEventHandler
      );
      AddFiller(AutoID, BelowPreviousElement, 1);
      // Without installed languages or an OS adapter, a single explanatory label replaces the
      // list.
      if (availableLng == null || m_OsAdapter == null) {
        AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73770))/*{Es sind keine Sprachen vorhanden}*/, NullWkEventHandler);
      }
      else {
        // Only codes found in both m_Lngs and availableLng get an entry, and they appear in m_Lngs
        // order.
        for (int i = 0; i < m_Lngs.Length; i++) {
          if (availableLng.Contains(m_Lngs[i])) {
            WkElementProperties prop = EditTextProps(1);
            prop.Border = 2;
            // The current language has a light gray background and its entry is disabled, so it
            // cannot be picked from the list.
            if (m_Lngs[i] == CWKLNG.m_CurrentLanguage) {
              prop.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
            }
            IWkGrafikElement element = AddChooser(
                aktionPrefix + m_Lngs[i]
              , BelowPreviousElement
              , prop
              , m_GrafikAdapter.GetImage(IDI_LEER)
              , m_LngNames[i]
              , null
              , new WkEventHandler(OnClickChooser)
            );
            if (m_Lngs[i] == CWKLNG.m_CurrentLanguage) {
              element.SetEnabled(false);
            }
          }
        }
      }

      ResumePageLayout(RootElement);

      // The error is shown after layout, so the page still appears.
      if(m_OsAdapter == null) {
        ShowError(LNG.DE(CWKLNG.WKT_(73787)/*{OS-Adapter ist null}*/));
      }
    }

    /// <summary>
    /// Clicks are ignored without an OS adapter, since loading needs its wait cursor and UI thread.
    /// </summary>
    private void OnClickChooser(object sender, EventArgs args) {
      if(m_OsAdapter == null) {
        return;
      }
      // Example: an element ID made of the prefix plus a code yields that code; an ID equal to the
      // prefix yields an empty string and an error.
      string selected_Language = ((IWkGrafikElement)sender).Name.Substring(aktionPrefix.Length);
      if(String.IsNullOrEmpty(selected_Language)) {
        ShowError(CWKLNG.WKT_(1984)/*{Ungültige}*/+CWKLNG.BL+CWKLNG.WKT_(73794)/*{Chooser}*/);
        return;
      }
      // A code not in the installed set is reported with its code and name and is not loaded.
      if(!availableLng.Contains(selected_Language)) {
        ShowError(String.Format(CWKLNG.WKT_(73796), selected_Language, GetLngName(selected_Language))/*{Die Sprache[{0}][{1}] ist nicht installiert}*/);
        return;
      }
      // Switching to a different language calls WkIsoMasseinheit.Init first; re-selecting the
      // current one skips that call.
      if(selected_Language == CWKLNG.m_CurrentLanguage) {
        LoadLanguage(selected_Language);
      }
      else {
        WkIsoMasseinheit.Init();
        LoadLanguage(selected_Language);
      }
    }

    /// <summary>
    /// Asks for confirmation and, in the first handler, requests the language, saves it and updates
    /// the page.
    /// </summary>
    private void LoadLanguage(string selected_Language) {

      CWKLNG.WKT_(79998);
      CWKLNG.WKT_(73790);
      CWKLNG.WKT_(401);
      CWKLNG.WKT_(72936);

      string frage;

      // The question and button texts come from the selected language through GetWkt, so the user
      // reads the prompt in the language being chosen.
      if (selected_Language == CWKLNG.m_CurrentLanguage) {
        frage = LNG.DE(CWKLNG.GetWkt(selected_Language, 79998), GetLngName(selected_Language)); /*{Die Sprache [{0}] wurde zuletzt verwendet.}*/
      }
      else {
        frage = LNG.DE(CWKLNG.GetWkt(selected_Language, 73790), GetLngName(selected_Language)); /*{Ist die Sprache [{0}] Ihr aktuell zu verwendendes System?}*/
      }

      String yes    = LNG.DE(CWKLNG.GetWkt(selected_Language, 401)); /*{&Ja}*/
      String cancel = LNG.DE(CWKLNG.GetWkt(selected_Language, 72936)); /*{&Nein}*/

      // The cancel text is passed before the yes text; the first handler does the load and the
      // second does nothing.
      ShowQuestion(frage, cancel, yes
      , (s1, r2) => {
        IWkWaitCursor cur = m_OsAdapter.WaitCursor();
        cur.Start(LNG.DE(CWKLNG.WKT_(73791), selected_Language/*{Starte laden von [{0}] ...}*/) + CWKLNG.NOWKT(" ..."), 120
        , (s, r) => {
          // The ini is written only when the request succeeds, and this happens before the UI is
          // touched.
          bool ok = CWKLNG.RequestLanguage(selected_Language);
          if (ok) {
            m_IniLngConf.Set(LngSection, CWKLNG.NOWKT("Language"), selected_Language);
            m_IniLngConf.SaveThis();
          }
          // The cursor is stopped on both success and failure.
          cur.Cancel();
          // The error, the label update and the return are posted to the UI thread, because they
          // run from the wait cursor's callback.
          m_OsAdapter.RunOnUiThread(
              () => {
                if (!ok) {
                  ShowError(LNG.DE(CWKLNG.WKT_(73792)/*{Sprache[{0}] nicht auffindbar!}*/, GetLngName(selected_Language)));
                  return;
                }
                // Reads m_CurrentLanguage after the request, so the label shows the newly loaded
                // language.
                m_GrafikAdapter.UpdateText(
                    GetElement(CWKLNG.NOWKT("IDC_AKTUELLE_SPRACHE"))
                  , LNG.DE(CWKLNG.WKT_(73769))/*{Aktuelle Sprache}*/ + CWKLNG.COLONBL + GetLngName(CWKLNG.m_CurrentLanguage) + CWKLNG.BL2
                );
                ReturnToParent(true); 
              }
          );
        });
      }
      , (s2, r2) => {}
      );
    }

    public override void OnDestroy() {
      EventLog(LNG.DE(CWKLNG.WKT_(72971)/*{Aktueller Dialog}*/, GetType().ToString()));
    }

    public override void OnCancel(object sender, EventArgs args) {
      ReturnToParent(true);
    }

    /// <summary>
    /// Both OK and cancel only return to the parent; a choice has already been saved in
    /// LoadLanguage.
    /// </summary>
    public void OnOK(object sender, EventArgs e) {
      ReturnToParent(true);
    }
  }
}
