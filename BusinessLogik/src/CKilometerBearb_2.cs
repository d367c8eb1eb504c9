/*
 * Shows and checks the tour's vehicle data in a dialog: tractor and trailer plates, vehicle weight
 * with empty/full boxes, odometer reading, certificate and a remark, with the sections chosen by
 * m_iTourStatus. The constructor loads the tour's tractor and trailer data first and may derive a
 * weight from it; only then is the page built. It runs in two modes: in edit mode OK validates the
 * inputs through CheckDaten, and at tour start switches to display mode by rebuilding the dialog.
 * Otherwise OK reports the result to the caller's callback. Cancel in display mode goes back to
 * edit mode. Every rebuild creates a new instance from the current fields and disposes the old
 * one, so all state that must survive lives in those fields.
 */
using System;
using System.Text;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
  public class CKilometerBearb_2 : PrabordBasePage, IWkModalDlg
  {
    /// <summary>
    /// Placeholder text for the remark label while no remark has been entered;
    /// OnBemerkungenErfassen and OnOk turn it back into an empty remark before it is edited or
    /// returned.
    /// </summary>
    private readonly string KEINE_BEMERKUNG = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("") : CWKLNG.NOWKT("[...]");
    private bool m_bKeinZertifikat;
    private bool m_bFahrzeugLeer;
    private bool m_bFahrzeugVoll;
    /// <summary>
    /// Set only when InitializeData added the empty weight of tractor and trailer to a full
    /// vehicle's weight, so RefreshDialog can subtract it again before the new instance adds it
    /// once more.
    /// </summary>
    private bool m_bLeergewichtAddiert;
    public string m_strBemerkung;
    private int m_iTourStatus;
    /// <summary>
    /// Lower bound for the odometer entry; CheckDaten rejects any smaller reading and, when this is
    /// above zero, any reading more than the configured maximum above it.
    /// </summary>
    private double m_dKilometerLetzterWert;

    public bool bOk { get; private set; }
    public double m_dGewichtFahrzeug { get; private set; }
    public double m_dKmStandManuell { get; private set; }
    public string m_strZertifikat { get; private set; }

    // Modus.
    private bool m_bEditModus;
    /// <summary>
    /// Filled by InitializeData from the current tour; its plates, numbers and weights feed the
    /// choosers, the weight checks and the vehicle selection.
    /// </summary>
    DB_TOUR_FAZ_TRAILER_DATEN m_aDBTourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
    /// <summary>
    /// Set only in edit mode for the gas case at tour start when the tour already has completed
    /// positions; CheckDaten then skips the weight and certificate checks and keeps the values
    /// InitializeData derived.
    /// </summary>
    bool m_bTourFortfuehren;

    /// <summary>
    /// Starts a fresh dialog in edit mode with no weight, no odometer value and no certificate; -1
    /// for weight and odometer leaves both fields blank because InitializePage only prints values
    /// above zero.
    /// </summary>
    public static CKilometerBearb_2 ShowPage(IWkGrafik grafikAdapter, IWkBasicDialog parent,
                                   int iTourStatus, double dKilometerLetzterWert)
    {
      return new CKilometerBearb_2(grafikAdapter, parent, iTourStatus, dKilometerLetzterWert, -1, false, false, -1, "", false, true);
    }

    Interfaces.IWkModalDlgEventHandler m_ModalEvent;

    public CKilometerBearb_2(IWkGrafik grafikAdapter, IWkBasicDialog parent,
                             int iTourStatus, double dKilometerLetzterWert,
                             double dGewichtFahrzeug, bool bFahrzeugLeer, bool bFahrzeugVoll,
                             double dKmStandManuell, string strZertifikat, bool bKeinZertifikat,
                             bool bEditModus)
      : base(230, grafikAdapter, parent, true)
    {
      m_iTourStatus = iTourStatus;
      m_dKilometerLetzterWert = dKilometerLetzterWert;
      m_dGewichtFahrzeug = dGewichtFahrzeug;
      m_bFahrzeugLeer = bFahrzeugLeer;
      m_bFahrzeugVoll = bFahrzeugVoll;
      m_dKmStandManuell = dKmStandManuell;
      m_strZertifikat = strZertifikat;
      m_bKeinZertifikat = bKeinZertifikat;
      m_bEditModus = bEditModus;

      // InitializeData must run before InitializePage, because the page shows the plates and the
      // weight that InitializeData loads or computes.
      m_strBemerkung = KEINE_BEMERKUNG;

      // Zusatzdaten geholt?
      InitializeData();

      // Screen
      InitializePage();

    }

    /// <summary>
    /// Only stores the callback and returns the page; OnOk and OnCancel later report through it,
    /// and RefreshDialog hands it on to each rebuilt instance.
    /// </summary>
    public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
    {
      m_ModalEvent = weiter;
      return this;
    }

    /// <summary>
    /// Tractor and trailer choosers, then by tour status the weight (IDC_GEWICHT with the empty
    /// and full boxes), the odometer IDC_KILOMETER, the certificate (IDC_ZERTIFIKAT with its box)
    /// and the remark IDC_BEMERKUNG. Outside edit mode the inputs are shown disabled.
    /// </summary>
    public override void InitializePage()
    {
      EnableBackButtonWithoutMessage();
      SetDefaultOrientationMode();

      SetTitel(LNG.DE(CWKLNG.WKT_(8559)));

      AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
      SetHeader();

      AddChooser(CWKLNG.NOWKT("IDC_TRUCK"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), m_aDBTourFazTrailerDaten.strFazKennzeichen + CWKLNG.BL, null, new WkEventHandler(OnAuswahlTruckTractor));
      AddChooser(CWKLNG.NOWKT("IDC_TRAILER"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_HAENGER), m_aDBTourFazTrailerDaten.strTrailerKennzeichen + CWKLNG.BL, null, new WkEventHandler(OnAuswahlTrailer));
      AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

      WkElementProperties propsZahl = EditTextProps(0.5);
      propsZahl.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));

      // Weight section only at tour start (0) and tour end (2); CheckDaten reads these elements
      // under the same status test, so the two conditions must stay in step.
      if (m_iTourStatus == 0 /*Tourstart*/ || m_iTourStatus == 2 /*Tourende*/)
      {
        AddCheckBox(CWKLNG.NOWKT("CB_FAHRZEUG_LEER"), BelowPreviousElement, Size_WrapContent, string.Empty, new WkEventHandler(OnClickFahrzeugLeer));
        ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_FAHRZEUG_LEER"))).Checked = m_bFahrzeugLeer;
        AddCheckBox(CWKLNG.NOWKT("CB_FAHRZEUG_VOLL"), LocateRightOfPreviousElement, Size_WrapContent, string.Empty, new WkEventHandler(OnClickFahrzeugVoll));
        ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_FAHRZEUG_VOLL"))).Checked = m_bFahrzeugVoll;

        // The weight is prefilled only for a positive value with neither box checked, truncated to
        // whole kilograms: 18250.7 shows as 18250.
        string strGewicht = (m_dGewichtFahrzeug > 0 && !m_bFahrzeugLeer && !m_bFahrzeugVoll) ? ((int)m_dGewichtFahrzeug).ToString() : string.Empty;
        AddEditBox(CWKLNG.NOWKT("IDC_GEWICHT"), Place_at(Locate.Below, CWKLNG.NOWKT("CB_FAHRZEUG_LEER")), propsZahl, strGewicht, NullWkEventHandler);
        AddLabel(CWKLNG.NOWKT("IDC_GEWICHT_TEXT"), LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + CWKLNG.NOWKT("kg"), NullWkEventHandler);
        // Weight input is editable only in edit mode and only while neither the empty nor the full
        // box is checked.
        bool bGewichtEnabled = m_bEditModus && !m_bFahrzeugLeer && !m_bFahrzeugVoll;
        GetElement(CWKLNG.NOWKT("IDC_GEWICHT")).SetEnabled(bGewichtEnabled);
        GetElement(CWKLNG.NOWKT("IDC_GEWICHT_TEXT")).SetEnabled(bGewichtEnabled);
        AddLine(AutoID, Place_at(Locate.Below, CWKLNG.NOWKT("IDC_GEWICHT")), NullWkEventHandler);
      }

      // Odometer section for statuses 0 and 1; CheckDaten validates IDC_KILOMETER under the same
      // condition.
      if (m_iTourStatus == 0 /*Tourstart*/ || m_iTourStatus == 1)
      {
        // Cast to long drops any fraction, so 123456.9 is shown as 123456; zero or the -1 from
        // ShowPage gives an empty field.
        string strKm = m_dKmStandManuell > 0 ? ((long)m_dKmStandManuell).ToString() : string.Empty;
        AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(8559)) + CWKLNG.COLONBL, NullWkEventHandler);
        AddEditBox(CWKLNG.NOWKT("IDC_KILOMETER"), BelowPreviousElement, propsZahl, strKm, NullWkEventHandler).SetEnabled(m_bEditModus);
        AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + CWKLNG.NOWKT("km"), NullWkEventHandler);
        AddLine(AutoID, Place_at(Locate.Below, CWKLNG.NOWKT("IDC_KILOMETER")), NullWkEventHandler);
      }

      // Certificate section only at tour start; checking the box disables the certificate input.
      if (m_iTourStatus == 0 /*Tourstart*/)
      {
        AddCheckBox(CWKLNG.NOWKT("CB_KEIN_ZERTIFIKAT"), BelowPreviousElement, Size_WrapContent, string.Empty, new WkEventHandler(OnClickCheckboxKeinZertifikat));
        ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_KEIN_ZERTIFIKAT"))).Checked = m_bKeinZertifikat;
        AddLabel(CWKLNG.NOWKT("IDC_ZERTIFIKAT_TEXT"), LocateRightOfPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(81646)), NullWkEventHandler);
        AddEditBox(CWKLNG.NOWKT("IDC_ZERTIFIKAT"), Place_at(Locate.Below, CWKLNG.NOWKT("CB_KEIN_ZERTIFIKAT")), EditTextProps(1), m_strZertifikat, NullWkEventHandler);
        bool bZertifikatEnabled = m_bEditModus && !m_bKeinZertifikat;
        GetElement(CWKLNG.NOWKT("IDC_ZERTIFIKAT")).SetEnabled(bZertifikatEnabled);
        GetElement(CWKLNG.NOWKT("IDC_ZERTIFIKAT_TEXT")).SetEnabled(bZertifikatEnabled);
        AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
      }

      // The remark is a label whose click opens the text editor; its text is m_strBemerkung, which
      // a rebuilt dialog receives only after construction.
      AddLabel(CWKLNG.NOWKT("IDC_BEMERKUNG"), BelowPreviousElement, EditTextProps(1), m_strBemerkung, new WkEventHandler(OnBemerkungenErfassen));

      ResumePageLayout(RootElement);
    }

    private void InitializeData()
    {
      // Tour-Fahrzeug- und -Trailerdaten aus der DB holen.
      TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, m_aDBTourFazTrailerDaten);

      // In display mode the stored weight is turned into a gross weight: full adds the empty
      // weight of tractor and trailer to it, empty replaces it with that sum.
      if (!m_bEditModus)
      {
        // Entweder Gesamtgewicht ...
        if (m_bFahrzeugVoll)
        {
          // Example: weight 20000 with tractor 9000 and trailer 6000 empty weight gives 35000, and
          // m_bLeergewichtAddiert lets RefreshDialog undo the 15000 before rebuilding.
          m_dGewichtFahrzeug += m_aDBTourFazTrailerDaten.iFazLeergewicht +
                               m_aDBTourFazTrailerDaten.iTrailerLeergewicht;
          m_bLeergewichtAddiert = true;
        }
        // ... oder Fahrzeugleergewicht oder
        else if (m_bFahrzeugLeer)
        {
          m_dGewichtFahrzeug =   m_aDBTourFazTrailerDaten.iFazLeergewicht
                               + m_aDBTourFazTrailerDaten.iTrailerLeergewicht;
        }
      }
      else
      {
        // In edit mode the weight is derived here only for the gas case at tour start with
        // completed positions; otherwise it stays as passed in.
        m_bTourFortfuehren = false;

        // Im Fahrzeugeinsatz, im Gasverfahren, genau nach dem Tourstart, muss das Bruttogewicht um
        // die bereits "Rückerfassten" Zertifikaten erhöht werden. Denn die Behälter sind ja bereits wieder
        // auf dem Fahrzeug (Die Gesamtgewicht wird beim Tourstart ins Fahrzeug geschrieben und zu diesem
        // Zeitpunkt noch nicht mit dem Gewicht der Zertifikate mit dem Kommando aktualisiert).
        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10 &&
            m_iTourStatus == 0 /*Tourstart*/)
        {
          // H_16699 - Foodtransporte im Fahrzeugeinsatz
          if (TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(CBcSetup.Instance.m_strTourID, true) > 0 ||
              TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(CBcSetup.Instance.m_strTourID, false) > 0)
          {
            // Either kind of completed position count (true or false argument) is enough to
            // continue the tour with derived values.
            m_bTourFortfuehren = true;
          }

          if (m_bTourFortfuehren)
          {
            m_bTourFortfuehren = true;

            // Kg
            int iFuellmenge = 0;
            string strFuellstandEinheit = CWKLNG.NOWKT("KG");
            // Reads the tour's fill quantity and its unit; the unit starts as KG, so KG is used if
            // the call leaves it unchanged.
            TourenUtils.GetTourFuellstandEinheit(CBcSetup.Instance.m_strTourID, ref iFuellmenge, ref strFuellstandEinheit);
            double dFuellstand = iFuellmenge;

            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
            {
              strFuellstandEinheit = CWKLNG.NOWKT("KG");
            }

            // Eine eventuell "rückerfasste" Versandeinheit -> m3 bzw. l muss ignoriert
            // werden weil eine rückerfasste VE keine Versandeinheit im TourpliManeu war
            // H_20499 - Summe "Rückerfasst" Zertifikate nicht anzeigbar!
            string strTourPosIDErsteQuelle = TourenUtils.GetTourPosIDFromQuelle(CBcSetup.Instance.m_strTourID);
            // Factors default to 1, so without a matching shipping unit row the quantity is used
            // unchanged.
            double dFaktor_KG_2_CBM = 1;
            double dFaktor_KG_2_LTR = 1;

            string strSql = PrabordDB.CWKLNG.NOWKT("SELECT VE_FKT_KG_2_CBM, VE_FKT_KG_2_LTR, VE_ZERTIFIKAT " +
                        "FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'");
            // Single quotes in the position ID are doubled so the value stays one SQL string
            // literal; null becomes an empty string.
            strSql = String.Format(strSql, (strTourPosIDErsteQuelle ?? "").Replace("'", "''"));

            using (CDbCursorSql aDbCurVE = new CDbCursorSql())
            {
              aDbCurVE.Open(strSql);
              // Only the first matching row is read; its certificate replaces m_strZertifikat,
              // which the page then shows.
              if (aDbCurVE.MoveFirst())
              {
                dFaktor_KG_2_CBM = aDbCurVE.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
                dFaktor_KG_2_LTR = aDbCurVE.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));
                // Zero or negative factors fall back to 1, which also keeps the division below
                // from dividing by zero.
                if (dFaktor_KG_2_CBM <= 0)
                {
                  dFaktor_KG_2_CBM = 1;
                }

                if (dFaktor_KG_2_LTR <= 0)
                {
                  dFaktor_KG_2_LTR = 1;
                }

                m_strZertifikat = aDbCurVE.GetString(PrabordDB.CWKLNG.NOWKT("VE_ZERTIFIKAT"));
              }
            }

            // Volume units divide the quantity by the matching factor: 3000 with a factor of 0.5
            // gives 6000; any other unit keeps the quantity as is.
            if (strFuellstandEinheit == CWKLNG.NOWKT("CBM") || strFuellstandEinheit == CWKLNG.NOWKT("M3"))
            {
              dFuellstand = (iFuellmenge / dFaktor_KG_2_CBM);
            }
            else if (strFuellstandEinheit == CWKLNG.NOWKT("LTR") || strFuellstandEinheit == CWKLNG.NOWKT("ZLF"))
            {
              dFuellstand = (iFuellmenge / dFaktor_KG_2_LTR);
            }

            // Leergewicht (TushG - Datenlesen)
            int iLeerGewicht_Fahrzeug_und_Trailer = m_aDBTourFazTrailerDaten.iFazLeergewicht +
                      m_aDBTourFazTrailerDaten.iTrailerLeergewicht;

            // Gross weight = whole part of the converted fill quantity + empty weight of tractor
            // and trailer, e.g. 6000 + 15000 = 21000.
            m_dGewichtFahrzeug = (int)dFuellstand + iLeerGewicht_Fahrzeug_und_Trailer;
          }
        }
      }
    }

    void OnClickFahrzeugLeer(Object sender, EventArgs args)
    {
      // The field follows the box's new state; checking empty unchecks full and clears and
      // disables the weight input, unchecking enables it again.
      m_bFahrzeugLeer = ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_FAHRZEUG_LEER"))).Checked;

      if (m_bFahrzeugLeer)
      {
        ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_FAHRZEUG_VOLL"))).Checked = false;
        m_bFahrzeugVoll = false;

        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_GEWICHT")), CWKLNG.NOWKT(""));
        GetElement("IDC_GEWICHT_TEXT").SetEnabled(false);
        GetElement("IDC_GEWICHT").SetEnabled(false);
      }
      else
      {
        GetElement("IDC_GEWICHT_TEXT").SetEnabled(true);
        GetElement("IDC_GEWICHT").SetEnabled(true);
      }
    }

    void OnClickFahrzeugVoll(Object sender, EventArgs args)
    {
      m_bFahrzeugVoll = ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_FAHRZEUG_VOLL"))).Checked;
      if (m_bFahrzeugVoll)
      {
        // Only at tour start does checking full also uncheck the empty box and clear
        // m_bFahrzeugLeer.
        if(m_iTourStatus == 0)
        {
          ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_FAHRZEUG_LEER"))).Checked = false;
          m_bFahrzeugLeer = false;
        }

        // kein explizietes Gewicht vorhanden
        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_GEWICHT")), CWKLNG.NOWKT(""));
        GetElement("IDC_GEWICHT_TEXT").SetEnabled(false);
        GetElement("IDC_GEWICHT").SetEnabled(false);
      }
      else
      {
        GetElement("IDC_GEWICHT_TEXT").SetEnabled(true);
        GetElement("IDC_GEWICHT").SetEnabled(true);
      }
    }

    private void OnClickCheckboxKeinZertifikat(Object sender, EventArgs args)
    {
      // Checking the box clears the stored and shown certificate and disables its input;
      // unchecking enables the input with an empty value.
      m_bKeinZertifikat = ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_KEIN_ZERTIFIKAT"))).Checked;
      if (m_bKeinZertifikat)
      {
        m_strZertifikat = "";
        
        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_ZERTIFIKAT")), CWKLNG.NOWKT(""));        
        GetElement("IDC_ZERTIFIKAT_TEXT").SetEnabled(false);
        GetElement("IDC_ZERTIFIKAT").SetEnabled(false);
      }
      else
      {
        GetElement("IDC_ZERTIFIKAT_TEXT").SetEnabled(true);
        GetElement("IDC_ZERTIFIKAT").SetEnabled(true);
      }
    }

    public void OnAuswahlTruckTractor(Object sender, EventArgs e)
    {
      // The tractor chooser works only at tour start; other statuses ignore the click.
      if (m_iTourStatus != 0)
      {
        return;
      }

      // The chooser opens with the tour's trailer number as both preset values and state 1.
      int iAuswahlzustand = 1;
      CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_aDBTourFazTrailerDaten.strTrailerNummer, m_aDBTourFazTrailerDaten.strTrailerNummer, iAuswahlzustand, false).DoModalNotBlocking((s, r) =>
        {
          if (r.Status == WkModalDlgResult.OK)
          {
            CTrailerAuswahl nest = (CTrailerAuswahl)s;

            // A selection whose vehicle data has strGestellFahrzeug "1" becomes the vehicle and
            // clears the trailer; any other selection is stored as trailer.
            bool bGestellFahrzeug = false;
            FAHRZEUG_DATEN fahrzeug = new FAHRZEUG_DATEN();

            if (TourenUtils.GetFahrzeugDaten(nest.m_strSelectedRessourcenID, fahrzeug))
            {
              if (fahrzeug.strGestellFahrzeug == CWKLNG.NOWKT("1"))
              {
                bGestellFahrzeug = true;
              }
            }
            if (bGestellFahrzeug)
            {
              CBcSetup.Instance.m_strTrailer = "";
              CBcSetup.Instance.m_strFahrzeug = nest.m_strSelectedRessourcenID;
              TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrzeug, CBcSetup.Instance.m_strTrailer);
            }
            else
            {
              // For a selection stored as trailer, the vehicle is cleared when the current setup
              // vehicle has strGestellFahrzeug "1" or the tour has no tractor number; otherwise
              // the tour's tractor number stays the vehicle.
              bool bGestellFahrzeugTrailer = false;
              if (TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, fahrzeug))
              {
                if (fahrzeug.strGestellFahrzeug == CWKLNG.NOWKT("1"))
                {
                  bGestellFahrzeugTrailer = true;
                }
              }
              if (bGestellFahrzeugTrailer || string.IsNullOrEmpty(m_aDBTourFazTrailerDaten.strFazNummer))
              {
                CBcSetup.Instance.m_strTrailer = nest.m_strSelectedRessourcenID;
                CBcSetup.Instance.m_strFahrzeug = "";
              }
              else
              {
                CBcSetup.Instance.m_strTrailer = nest.m_strSelectedRessourcenID;

                // Vorgegebene Fahrzeug bleibt unverändert.
                CBcSetup.Instance.m_strFahrzeug = m_aDBTourFazTrailerDaten.strFazNummer;
              }
              TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrzeug, CBcSetup.Instance.m_strTrailer);
            }

            // Both setup values are written back with quotes doubled, then a record 211 is written
            // and the dialog rebuilt so the choosers show the new plates.
            string strCondSetup = String.Format(CWKLNG.NOWKT("SETUP_FAHRZEUG = '{0}'"), (CBcSetup.Instance.m_strFahrzeug ?? "").Replace("'", "''"));
            CBcSetup.Instance.WriteSetup(strCondSetup);

            strCondSetup = String.Format(CWKLNG.NOWKT("SETUP_HAENGER = '{0}'"), (CBcSetup.Instance.m_strTrailer ?? "").Replace("'", "''"));
            CBcSetup.Instance.WriteSetup(strCondSetup);

            // Satzart 211/0 „Kilometer-Manuell“
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // 0 = Im Editmodus, also DB-Pflege.

            RefreshDialog();
          }
          else
          {
            // On any non-OK result only the chooser is closed; this dialog and the tour stay
            // unchanged.
            s.ReturnToParent(false);
          }
        }
      );
    }

    public void OnAuswahlTrailer(Object sender, EventArgs e)
    {
      // The trailer chooser works only at tour start, and not when the tour's trailer number
      // resolves to vehicle data with strGestellFahrzeug "1".
      if (m_iTourStatus != 0)
      {
        return;
      }

      // Auswahl eines Trailers nur noch zulässig, wenn FAZ verfügbar und nur TRAILER gestellt ist
      FAHRZEUG_DATEN fahrzeug = new FAHRZEUG_DATEN();
      if (TourenUtils.GetFahrzeugDaten(m_aDBTourFazTrailerDaten.strTrailerNummer, fahrzeug))
      {
        if (fahrzeug.strGestellFahrzeug == CWKLNG.NOWKT("1"))
        {
          return;
        }
      }

      // Opens with the tour's tractor number and state 0; the selection replaces only the vehicle
      // while the tour's trailer number is kept.
      int iAuswahlzustand = 0;
      CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_aDBTourFazTrailerDaten.strFazNummer, m_aDBTourFazTrailerDaten.strFazNummer, iAuswahlzustand, false).DoModalNotBlocking((s, r) =>
        {
          if (r.Status == WkModalDlgResult.OK)
          {
            CTrailerAuswahl nest = (CTrailerAuswahl)s;

            // Only SETUP_FAHRZEUG is rewritten here; the trailer setup value is left as it was.
            CBcSetup.Instance.m_strFahrzeug = nest.m_strSelectedRessourcenID;
            TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrzeug, m_aDBTourFazTrailerDaten.strTrailerNummer);

            string strCondSetup = String.Format(CWKLNG.NOWKT("SETUP_FAHRZEUG = '{0}'"), (CBcSetup.Instance.m_strFahrzeug ?? "").Replace("'", "''"));
            CBcSetup.Instance.WriteSetup(strCondSetup);

            // Satzart 211/0 „Kilometer-Manuell“
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // 0 = Im Editmodus, also DB-Pflege.

            RefreshDialog();
          }
          else
          {
            // Cancel or any other non-OK result just closes the chooser.
            s.ReturnToParent(false);
          }
        }
        );
    }

    public void OnBemerkungenErfassen(Object sender, EventArgs args)
    {
      // The placeholder is cleared first so the text editor opens empty instead of showing it as
      // text.
      if (m_strBemerkung == KEINE_BEMERKUNG)
      {
        m_strBemerkung = "";
      }
      String entryTitle = CWKLNG.WKT_(73727); // Bemerkung erfassen
      // The editor gets the title, the current remark and the value 10; its result arrives in the
      // callback below.
      CTextEingabe.ShowDialog(m_GrafikAdapter, this, entryTitle, m_strBemerkung, 10).DoModalNotBlocking((s, r) =>
          {
            if (r.Status == WkModalDlgResult.CANCEL)
            {
              s.ReturnToParent(false);
              return;
            }
            CTextEingabe nest = (CTextEingabe)s;
            if (r.Status == WkModalDlgResult.OK)
            {
              m_strBemerkung = nest.m_strText;
              // An empty entry restores the placeholder so the label never goes blank; the label
              // is updated in place without rebuilding the dialog.
              if (string.IsNullOrEmpty(m_strBemerkung))
              {
                m_strBemerkung = KEINE_BEMERKUNG;
              }
              m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_BEMERKUNG")), m_strBemerkung);
              s.ReturnToParent(false);
            }
          });
    }

    public override void RefreshDialog()
    {
      IWkGrafik grafikAdapter;

      // The new instance takes the parent's graphics adapter, or the global one when there is no
      // parent.
      if (m_Parent != null)
      {
        grafikAdapter = ((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter;
      }
      else
      {
        grafikAdapter = MobileMain.GetGrafikAdapter();
      }

      // All current fields are passed to a new instance; for a full vehicle whose empty weight was
      // added, that weight is subtracted first because the new constructor adds it again.
      var neuDialog = new CKilometerBearb_2(
          grafikAdapter,
          m_Parent,
          m_iTourStatus,
          m_dKilometerLetzterWert,
          m_bLeergewichtAddiert
            ? m_dGewichtFahrzeug - (m_aDBTourFazTrailerDaten.iFazLeergewicht + m_aDBTourFazTrailerDaten.iTrailerLeergewicht)
            : m_dGewichtFahrzeug,
          m_bFahrzeugLeer,
          m_bFahrzeugVoll,
          m_dKmStandManuell,
          m_strZertifikat,
          m_bKeinZertifikat,
          m_bEditModus)
      {
        // Mit dem neuen Dialog geht man auf den Event geführte Callback weiter.
        m_ModalEvent = this.m_ModalEvent,
        m_strBemerkung = this.m_strBemerkung
      };
      // The remark is set by the initializer after the constructor has built the label with the
      // placeholder, so the label text has to be updated here.
      neuDialog.m_GrafikAdapter.UpdateText(neuDialog.GetElement(CWKLNG.NOWKT("IDC_BEMERKUNG")), neuDialog.m_strBemerkung);

      // The old instance is disposed after the new one exists; callers must not use it afterwards.
      Dispose();
    }

    private bool CheckDaten()
    {
      // The weight is checked only where InitializePage shows it, and not when the tour is
      // continued with a derived weight.
      if (m_iTourStatus == 0 /*Tourstart*/ || m_iTourStatus == 2 /*Tourende*/)
      {
        // H_16699 - Foodtransporte im Fahrzeugeinsatz
        if (m_bTourFortfuehren == false)
        {
          // An empty weight is rejected only when neither box is checked; with a box checked the
          // weight is computed.
          string strFahrzeugGewicht = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_GEWICHT"))).Text;
          if (string.IsNullOrEmpty(strFahrzeugGewicht) && !m_bFahrzeugLeer && !m_bFahrzeugVoll)
          {
            ShowError(LNG.DE(CWKLNG.WKT_(77019))); //Pflichtfeld
            GetElement(CWKLNG.NOWKT("IDC_GEWICHT")).DoFocus(0);
            return false;
          }

          // Titel Gewicht.fxd prüfen
          int iFahrzeugGewicht = 0;
          // When only empty is checked, the weight is the empty weight of tractor plus trailer.
          if (!m_bFahrzeugLeer && !m_bFahrzeugVoll)
          {
            // The typed value is used only with neither box checked; full takes the computed gross
            // weight, empty the sum of both empty weights.
            iFahrzeugGewicht = WkUtil.ToInt(strFahrzeugGewicht);
          }
          // Voll ist aber nicht explizit definiert.
          else if (m_bFahrzeugVoll)
          {
            // Wenn kein Gewicht eingetragen ist beim Tourstart,
            //  so muss das Fahrzeuggewicht aus all def Daten - Faz_Leer + TuSHG, Trailer_Leer + TaSHG +
            //  TuFLM (= Tankfüllstand vom Faz, der beim Tourende nach der Belademenge für den Trailer angegeben wird),
            //  TaFLM = Tankfüllstand vom Trailer(Belademenge) anzuzeigen. ausgegeben werden.
            iFahrzeugGewicht = BerechneGesamtGewicht_Tourstart_Tourende();
          }
          else if (m_bFahrzeugLeer)
          {
            iFahrzeugGewicht = m_aDBTourFazTrailerDaten.iFazLeergewicht + m_aDBTourFazTrailerDaten.iTrailerLeergewicht;
          }

          // Gesamtgewicht maximal: Gesamtgewicht + 10%
          if (!m_bFahrzeugLeer && !m_bFahrzeugVoll)
          {
            // Upper limit = tractor total weight + trailer empty weight + 10 %, truncated: 40000 +
            // 5000 = 45000 gives 4500 and a limit of 49500.
            int iMax10Prozent = (int)(((m_aDBTourFazTrailerDaten.iFazGesamtgewicht + m_aDBTourFazTrailerDaten.iTrailerLeergewicht) * 10) / 100.0);
            int iGesamtgewichtPlus10 = m_aDBTourFazTrailerDaten.iFazGesamtgewicht + m_aDBTourFazTrailerDaten.iTrailerLeergewicht + iMax10Prozent;

            if (iFahrzeugGewicht > iGesamtgewichtPlus10)
            {
              string strError = string.Format(CWKLNG.WKT_(82863),
                   iGesamtgewichtPlus10);
              GetElement(CWKLNG.NOWKT("IDC_GEWICHT")).DoFocus(0);
              ShowError(strError);
              return false;
            }

            // Leergewicht minimal: Leergewicht - 10%
            int iLeergewichtMinus10 = m_aDBTourFazTrailerDaten.iFazLeergewicht + m_aDBTourFazTrailerDaten.iTrailerLeergewicht;
            // Lower limit = empty weight of both minus 10 %, truncated: 15000 gives 1500 and a
            // limit of 13500; both limits apply only to a typed weight.
            iMax10Prozent = (int)(iLeergewichtMinus10 * 10 / 100.0);
            iLeergewichtMinus10 -= iMax10Prozent;
            if (iFahrzeugGewicht < iLeergewichtMinus10)
            {
              ShowError(LNG.DE(CWKLNG.WKT_(86428)));
              GetElement(CWKLNG.NOWKT("IDC_GEWICHT")).DoFocus(0);
              return false;
            }
          }

          // The checked weight is stored only after passing; a failed check leaves
          // m_dGewichtFahrzeug unchanged.
          m_dGewichtFahrzeug = iFahrzeugGewicht;
        }
      }

      if (m_iTourStatus == 0 /*Tourstart*/ || m_iTourStatus == 1)
      {
        // The odometer field is required whenever it is shown (status 0 or 1).
        string strKilometerStand = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_KILOMETER"))).Text;
        if (string.IsNullOrEmpty(strKilometerStand))
        {
          ShowError(LNG.DE(CWKLNG.WKT_(77019))); //Pflichtfeld
          GetElement(CWKLNG.NOWKT("IDC_KILOMETER")).DoFocus(0);
          return false;
        }

        // The integer form rejects zero and anything above 9999999; the double from the same text
        // is what gets stored.
        int iKilometerStand = WkUtil.ToInt(strKilometerStand);
        if (iKilometerStand == 0 || iKilometerStand > 9999999)
        {
          ShowError(LNG.DE(CWKLNG.WKT_(77982))); // Gültigen Wert angeben!
          GetElement(CWKLNG.NOWKT("IDC_KILOMETER")).DoFocus(0);
          return false;
        }
        m_dKmStandManuell = WkUtil.ToDouble(strKilometerStand);
      }

      if (m_iTourStatus == 0 /*Tourstart*/)
      {
        // H_16699 - Foodtransporte im Fahrzeugeinsatz
        if (m_bTourFortfuehren == false)
        {
          // The typed certificate is taken over and required unless the no-certificate box is
          // checked or the tour is continued.
          m_strZertifikat = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_ZERTIFIKAT"))).Text;
          if (string.IsNullOrEmpty(m_strZertifikat)
              && !m_bKeinZertifikat)
          {
            ShowError(LNG.DE(CWKLNG.WKT_(77019))); //Pflichtfeld
            GetElement(CWKLNG.NOWKT("IDC_ZERTIFIKAT")).DoFocus(0);
            return false;
          }
        }
      }

      if (m_iTourStatus == 0 /*Tourstart*/ || m_iTourStatus == 1)
      {
        // Prüfung Zähler
        if (m_dKmStandManuell < m_dKilometerLetzterWert)
        {
          ShowError(LNG.DE(CWKLNG.WKT_(11125)) +
            CWKLNG.BL +
            LNG.DE(CWKLNG.WKT_(73112)) + CWKLNG.CR +
            LNG.DE(CWKLNG.WKT_(73113), m_dKilometerLetzterWert) + CWKLNG.CR +
            LNG.DE(CWKLNG.WKT_(73114), m_dKmStandManuell));
          return false;
        }
        else if (m_dKilometerLetzterWert > 0)
        {
          // With a known last reading, the jump may be at most KmMaxBeiTour, default 2000: last
          // 120000 allows up to 122000, so 122500 is rejected.
          double dDifferenzMax = WkSessionData.Instance.INI_Ablauf.GetDouble(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("KmMaxBeiTour"), 2000);
          if (m_dKmStandManuell > (m_dKilometerLetzterWert + dDifferenzMax))
          {
            ShowError(LNG.DE(CWKLNG.WKT_(11125)) +
              CWKLNG.BL +
              LNG.DE(CWKLNG.WKT_(82817)) + CWKLNG.CR +
              LNG.DE(CWKLNG.WKT_(82818), m_dKilometerLetzterWert) + CWKLNG.CR +
              LNG.DE(CWKLNG.WKT_(82819), m_dKmStandManuell));
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// H_2677 - Bruttogewicht bei Tourstart und Tourende auf dem Fahrzeug
    /// Das Gesamtgewicht wird beim Start aus dem Tourplan (Faz.TushG und Tra.tashG)
    /// auf das Fahrzeug umgestellt und beim Ende neu berechnet (Faz.TushG und Traler.TuFLM (in kg))
    /// </summary>
    private int BerechneGesamtGewicht_Tourstart_Tourende()
    {
      // Statuses other than 0 and 2 return 0.
      int iBruttoGewicht = 0;

      // Tourstart
      // Faz.tushg + Trailer.tashg
      // H_7162 - Bruttogewicht bei Tourstart und Tourende auf dem Fahrzeug.
      if (m_iTourStatus == 0)
      {
         // At tour start the gross weight is the tractor's load weight from the tour data.
         iBruttoGewicht = m_aDBTourFazTrailerDaten.iFazLadegewicht;
      }
      // TourEnde
      // Faz.tushg + Trailer.tashg - Summe aller Liefermenge KG - Summer aller Lademenge KG (Quellen sind aber Lademenge KG!!)
      // H_7162 - Bruttogewicht bei Tourstart und Tourende auf dem Fahrzeug.
      else if (m_iTourStatus == 2)
      {
        TOUR_BEWEGUNGS_DATEN aDBTourBewegung = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);

        int iLeergewicht_Fahrzeug_und_Trailer = m_aDBTourFazTrailerDaten.iFazLeergewicht + m_aDBTourFazTrailerDaten.iTrailerLeergewicht;

        // Kg
        int iFuellmenge_fzg = aDBTourBewegung.iTankFuellstandTourStart;
        int iGestellt_liefer = TourenUtils.GetSumAbgetankteMengeInEinheit(CBcSetup.Instance.m_strTourID, CWKLNG.NOWKT("KG"));

        // Kg
        int iGestellt_Quelle = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);
        // At tour end: empty weight + tank level at tour start + loaded at sources − delivered,
        // e.g. 15000 + 2000 + 20000 − 18000 = 19000.
        iBruttoGewicht = iLeergewicht_Fahrzeug_und_Trailer + iFuellmenge_fzg + iGestellt_Quelle - iGestellt_liefer;
      }

      return iBruttoGewicht;
    }

    private void OnOk(Object sender, EventArgs args)
    {
      m_GrafikAdapter.GetKbdManager().HideSoftKbd();

      // Bei einem Gasverfahren, im Verfahrensschritt "Rückerfassung" werden entsprechend
      // des Identifikationsverfahrens alle GL-Fahrzeuge und in dem Leerzustand alle
      // GL-Fahrzeugtrailer abgemeldet. Daher ist nach der Umstellung auf "Rückerfassung"
      // die Prüfung "Trailer muss verfügbar sein" im diesem Schritt nicht mehr zutreffend.
      if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
      {
        // In the gas case OK is blocked when the tractor's strGestellFahrzeug is "0" and the
        // trailer's is not "0"; a tractor with "1" skips this check.
        bool bAlleFazTrailerVerfuegbar = false;
        bool bFahrzeugGestellt = false;
        bool bTrailerAbgemeldet = false;

        FAHRZEUG_DATEN aDBFahrzeug = new FAHRZEUG_DATEN();
        if (TourenUtils.GetFahrzeugDaten(m_aDBTourFazTrailerDaten.strFazNummer, aDBFahrzeug))
        {
          if (aDBFahrzeug.strGestellFahrzeug == CWKLNG.NOWKT("1"))
          {
            bAlleFazTrailerVerfuegbar = true;
          }
        }

        // FAZ und/ oder Trailer vorhanden?
        if (bAlleFazTrailerVerfuegbar == false)
        {
          // Trailer muss je nach der Vorgabe im Tourplan maneu verfuegbar sein.
          TRAILER_DATEN aDBTrailer = new TRAILER_DATEN();
          if (TourenUtils.GetTrailerDaten(m_aDBTourFazTrailerDaten.strTrailerNummer, aDBTrailer))
          {
            if (aDBTrailer.strGestellFahrzeug == CWKLNG.NOWKT("0"))
            {
              bTrailerAbgemeldet = true;
            }
          }
          if (TourenUtils.GetFahrzeugDaten(m_aDBTourFazTrailerDaten.strFazNummer, aDBFahrzeug))
          {
            if (aDBFahrzeug.strGestellFahrzeug == CWKLNG.NOWKT("0"))
            {
              bFahrzeugGestellt = true;
            }
          }

          // A trailer that cannot be found leaves bTrailerAbgemeldet false, so a tractor with "0"
          // then blocks OK.
          if (bFahrzeugGestellt && !bTrailerAbgemeldet)
          {
            ShowError(LNG.DE(CWKLNG.WKT_(73225)));
            return;
          }
        }
      }

      // bOk becomes true only when the result is actually handed to the callback.
      bOk = false;

      // Wenn im Editmodus und auf "Sichern" geklickt wird.
      if (m_bEditModus)
      {
        // Dann: Prüfung der Daten, wo es vorher noch geht
        // und Umstellung auf den fixen Anzeigemodus.
        if (!CheckDaten())
        {
          return;
        }
        else if (m_iTourStatus == 0 /*Tourstart*/)
        {
          // H_16699 - Foodtransporte im Fahrzeugeinsatz
          // Änderung im Editmodus beim Tourstart dann aber ohne die Übergabe des Wertes - Faz.TuSHG
          // Wenn es der Tourstart ist, kann ab sofort auch auf Tourende geschaltet werden
          m_bEditModus = false;

          // At tour start a valid edit switches to display mode; the rebuilt dialog needs a second
          // OK to return the data.
          RefreshDialog();
          return;
        }
      }

      // Bemerkungen aus der IDC_BEMERKUNG hineinschreiben, ausser mit "[...]" übergeben.
      if (m_strBemerkung == KEINE_BEMERKUNG)
      {
        // The caller never receives the placeholder, only an empty remark.
        m_strBemerkung = "";
      }

      // H_2677 - Bruttogewicht Fahrzeug => beim Tourstart und Tourende wird "TushG" auf dem Fahrzeug 
      // nur noch angerechnet, wenn der Wert für das Bruttogewicht der Fahrzeugeinheit nicht manuell eingegeben wird.
      // Deswegen muss der gemerkte Wert "TushG" jetzt wieder abgezogen werden.
      if (m_iTourStatus == 0 /*Tourstart*/ || m_iTourStatus == 2 /*Tourende*/)
      {
        // For statuses 0 and 2 the returned weight is reduced by the empty weight of tractor and
        // trailer, e.g. 35000 − 15000 = 20000.
        int iLeergewicht_Fahrzeug_und_Trailer = m_aDBTourFazTrailerDaten.iFazLeergewicht + m_aDBTourFazTrailerDaten.iTrailerLeergewicht;
        m_dGewichtFahrzeug -= iLeergewicht_Fahrzeug_und_Trailer;
      }

      // Without a callback the error is shown and the page is closed; otherwise the callback
      // receives this page to read bOk and the public values.
      if (m_ModalEvent == null)
      {
        ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
        ReturnToParent(false);
      }
      else
      {
        bOk = true;
        m_ModalEvent(this, WkModalDlgResult.Ok);
      }

      // Disposed in both branches; the callback must read the values before it returns.
      Dispose();
    }

    public override void OnCancel(Object sender, EventArgs args)
    {
      m_GrafikAdapter.GetKbdManager().HideSoftKbd();

      // In display mode Cancel does not close the dialog but rebuilds it in edit mode.
      bOk = false;

      // Wenn nicht im Editmodus "Abbrechen" geklickt wird
      // Dann schaltet er zurück in den Editmodus.
      if (!m_bEditModus)
      {
        m_bEditModus = true;
        RefreshDialog();
        return;
      }

      // In edit mode Cancel ends the dialog with a Cancel result and nothing is taken over.
      if (m_ModalEvent == null)
      {
        ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
        ReturnToParent(false);
      }
      else
      {
        m_ModalEvent(this, WkModalDlgResult.Cancel);
      }

      Dispose();
    }

    /// <summary>
    /// Explicit interface method that forwards to the base page's ReturnToParent.
    /// </summary>
    bool IWkModalDlg.ReturnToParent(bool refreshDialog)
    {
      return ReturnToParent(refreshDialog);
    }
  }
}
