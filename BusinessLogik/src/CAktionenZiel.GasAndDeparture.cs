/*
 * Walks the driver through a gas or hydrogen stop as a chain of modal dialogs: arrival checklist,
 * tank level or tank identification, loading or delivery capture, then departure. Each step opens
 * its dialog with DoModalNotBlocking and continues only inside that dialog's callback, so the
 * order of steps is the nesting of callbacks, not a sequence of returns. The path depends on
 * m_iGasRueckerfassung (values 8 to 11), on m_bQuelle (source stop versus customer stop), on
 * INI_Ablauf settings and on whether the tour runs the hydrogen flow. The steps share tour and
 * position IDs and the vehicle through CBcSetup.Instance, and tour movement data through
 * CTourBewegungsDaten.Instance. Completed capture steps end in Abfahrt_VonKunde, which records
 * departure, advances to the next target and goes on through Abfahrt_VonKunde1 and
 * Abfahrt_VonKunde2.
 */
using System;
using Interfaces;
using PageBase;
using static CWKLNG;
using System.Text;

using JalreRio;


namespace BusinessLogik
{
  public partial class CAktionenZiel : PrabordBasePage
  {
    // Checklisten beim Kunden
    void OnChecklisteBearbKundenAnkunft()
    {
      // A source stop skips the arrival checklist and goes straight to capture. In mode 11 a
      // customer stop also skips it here, but OnLadeQuelleLiefernKunde or OnTankIdentifikation may
      // show the same checklist later, after the article or tank check.
      if (m_bQuelle)
      {
        OnLadeQuelleLiefernKunde();
        return;
      }
      else if (m_iGasRueckerfassung == 11) 
      {
        OnLadeQuelleLiefernKunde();
        return;
      }

      // When ShowCheckListe returns false, no dialog opens and the flow continues at once. The
      // same check-then-show pattern recurs throughout this class.
      if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOURPOS_BEGINN))
      {
        CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOURPOS_BEGINN, "", false).DoModalNotBlocking(
          delegate (IWkModalDlg s, WkModalDlgResult r)
          {
            // Only CANCEL and OK are handled. Cancel hands control back to the parent page, and OK
            // moves on to capture.
            if (r.Status == WkModalDlgResult.CANCEL)
            {
              s.ReturnToParent(true);
            }
            else if (r.Status == WkModalDlgResult.OK)
            {
              OnLadeQuelleLiefernKunde();
            }
          });
      }
      else
      {
        OnLadeQuelleLiefernKunde();
      }

    } // OnChecklisteBearbKundenAnkunft

    void OnLadeQuelleLiefernKunde()
    {
      // The hydrogen flow takes precedence over m_bQuelle and the mode. The current position is
      // compared with the start and end position IDs in the tour's hydrogen data, and a position
      // that matches neither opens no dialog here.
      if (TourenUtils.WASSERSTOFF_Ablauf())
      {
        var WasserstoffDaten = TourenUtils.GetWasserstoffDaten(CBcSetup.Instance.m_strTourID);

        if (CBcSetup.Instance.m_strTourPosID == WasserstoffDaten.strStartingPointTourPosID)
        {
          OnStartingPoint_Wasserstoff_Gas_9();
        }
        else if (CBcSetup.Instance.m_strTourPosID == WasserstoffDaten.strEndPointTourPosID)
        {
          OnEndPoint_Wasserstoff_Gas_9();
        }
      }
      else if (m_bQuelle)
      {
        // Tankfuellstand erfassen
        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("FuellstandEingabe"), 1) == 1)
        {
          // The INI value FuellstandEingabe in section "Gas-/Gefahr- u. Kühltransport" (default 1)
          // decides whether the tank level dialog comes first. With or without that dialog, the
          // mode then picks the source loading step.
          CTankfuellstand.ShowDialog(m_GrafikAdapter, this, 1).DoModalNotBlocking(
            delegate (IWkModalDlg s, WkModalDlgResult r)
            {
              if (r.Status == WkModalDlgResult.CANCEL)
              {
                s.ReturnToParent(true);
              }
              else
              {
                CTankfuellstand dlg = (CTankfuellstand)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                  int iTankfuellstand = dlg.m_iTankfuellstand;

                  // Fuellstand kann nur einmal pro Tour erfasst bzw. uebertragen werden
                  TOUR_BEWEGUNGS_DATEN pBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
                  // The level is stored only if the tour's movement data exists and its start
                  // level is still 0, so the first nonzero entry of a tour wins. For example, if
                  // 4500 is entered at the first source stop and 3000 at a later one, the stored
                  // value stays 4500. An entered 0 leaves the field at 0, so a later entry can
                  // still fill it.
                  if (pBewegungsDaten != null && pBewegungsDaten.iTankFuellstandTourStart == 0)
                  {
                    CTourBewegungsDaten.Instance.SetTankFuellstandTourStart(CBcSetup.Instance.m_strTourID, iTankfuellstand);
                  }

                  // Mode 8 captures directly, mode 9 shows a preview before capture, mode 10
                  // starts with a type selection, and mode 11 captures with the soft keyboard
                  // hidden afterwards. Any other mode value continues with no further step.
                  if (m_iGasRueckerfassung == 8)
                  {
                    OnLademengeQuelleErfassen_Gas_8();
                  }
                  else if (m_iGasRueckerfassung == 9)
                  {
                    OnLademengeQuelleVorschau();
                  }
                  else if (m_iGasRueckerfassung == 10)
                  {
                    OnLademengeQuelleErfassen_Gas_10();
                  }
                  else if (m_iGasRueckerfassung == 11)
                  {
                    OnLademengeQuelleErfassen_Gas_11();
                  }
                }
              }
            });
        }
        else
        {
          // This is the same mode dispatch as in the callback above, used when tank level entry is
          // switched off.
          if (m_iGasRueckerfassung == 8)
          {
            OnLademengeQuelleErfassen_Gas_8();
          }
          else if (m_iGasRueckerfassung == 9)
          {
            OnLademengeQuelleVorschau();
          }
          else if (m_iGasRueckerfassung == 10)
          {
            OnLademengeQuelleErfassen_Gas_10();
          }
          else if (m_iGasRueckerfassung == 11)
          {
            OnLademengeQuelleErfassen_Gas_11();
          }
        }
      }
      else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("TankIdentifikation"), 1) == 1 && m_iGasRueckerfassung != 10)
      {
        //
        // Frage nach Ladestation bearbeiten? Kundenauftrag Benzin / Diesel?
        //
        if(m_iGasRueckerfassung == 11)
        {
          // This branch runs when INI TankIdentifikation (default 1) is 1 and the mode is not 10.
          // In mode 11 the order's article number decides the path: the two listed numbers get
          // tank identification, and any other number skips it and goes through the checklist to
          // the mode 11 delivery capture.
          string artikelNr = TourenUtils.GetArtikelNrFromAuftrag(CBcSetup.Instance.m_strTourPosID);
          //artikelnummer Benzin oder Diesel 
          if (artikelNr == CWKLNG.NOWKT("9018") || artikelNr == CWKLNG.NOWKT("9012")) 
          {
            OnTankIdentifikation();
          }
          else
          {
            // Prüfung VKST Vor- bzw. Nachtankvorgang durchführen.
            if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOURPOS_BEGINN))
            {
              // Here the checklist is opened with true as its last argument, unlike the arrival
              // checklist, which passes false.
              CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOURPOS_BEGINN, "", true).DoModalNotBlocking(
                delegate (IWkModalDlg s, WkModalDlgResult r)
                {
                  if (r.Status == WkModalDlgResult.CANCEL)
                  {
                    s.ReturnToParent(true);
                  }
                  else if (r.Status == WkModalDlgResult.OK)
                  {
                    OnLiefermengeTankErfassen_Gas_11(); //Vor- bzw. NachtankVorgang
                  }
                });
            }
            else
            {
              OnLiefermengeTankErfassen_Gas_11(); //Vor- bzw. NachtankVorgang
            }
          }
        }
        else
        {
          OnTankIdentifikation();
        }

      } // if
      else
      {
        // Without tank identification, either because the setting is off or because the mode is
        // 10, the mode picks the customer delivery step directly. Mode 9 starts with the customer
        // preview.
        if (m_iGasRueckerfassung == 8)
        {
          OnLiefermengeTankErfassen_Gas_8();
        }
        else if (m_iGasRueckerfassung == 9)
        {
          OnLiefermengeKundeVorschau();
        }
        else if (m_iGasRueckerfassung == 10)
        {
          OnLiefermengeTankErfassen_Gas_10();
        }
        else if (m_iGasRueckerfassung == 11)
        {
          OnLiefermengeTankErfassen_Gas_11();
        }
      }

    } // OnLadeQuelleLiefernKunde

    void OnStartingPoint_Wasserstoff_Gas_9()
    {
      // The vehicle is read before the dialog opens. If the dialog is cancelled after a trailer
      // change, this captured value is written back to m_strFahrzeug and persisted, restoring the
      // vehicle the stop began with.
      var trailer = CBcSetup.Instance.m_strFahrzeug;

      CWasserstoffAufnahmeTrailer.ShowDialog(m_GrafikAdapter, this, trailer).DoModalNotBlocking(
        delegate (IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            if (((CWasserstoffAufnahmeTrailer)s).m_bTrailerGeaendert)
            {
              CBcSetup.Instance.m_strFahrzeug = trailer;
              // Single quotes are doubled so the value fits inside the quoted clause, and null
              // becomes an empty string. For example, a vehicle named O'B becomes O''B.
              string strFahrzeug = (CBcSetup.Instance.m_strFahrzeug ?? "").Replace("'", "''");
              string strClause = string.Format(CWKLNG.NOWKT("SETUP_FAHRZEUG = '{0}'"), strFahrzeug);
              CBcSetup.Instance.WriteSetup(strClause);
            }
            s.ReturnToParent(false);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            // On OK the position is closed, a record of type 120 is written with empty name and
            // signature, and departure starts.
            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
            Abfahrt_VonKunde();
          }
        });
    }

    void OnEndPoint_Wasserstoff_Gas_9()
    {
      // The help text shows the customer name and the delivered quantity of the start point's
      // capture record, not the current position's. For example, "Depot" and 12.5 produce "Depot",
      // a line break, and "12.5 CBM".
      string locationName = TourenUtils.GetKundenName(m_strTourId, m_strTourPosId);
      DB_KUNDEN_DATEN pKundenDaten = DB_KUNDEN_DATEN.GetKundenDaten(m_strTourId, m_strTourPosId);
      DB_RUECKERFASSUNG_DATEN pRueckerfassung = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(TourenUtils.GetWasserstoffDaten(m_strTourId).strStartingPointTourPosID);

      string Data = string.Format(CWKLNG.NOWKT("{0} CBM"), pRueckerfassung.dLiefermenge_CBM);
      string helpText = string.Format(CWKLNG.NOWKT("{0}\r\n{1}"), locationName, Data);

      CUnterschrift.ShowDialog(m_GrafikAdapter, this, helpText).
        DoModalNotBlocking(
          delegate (IWkModalDlg s, WkModalDlgResult r)
          {
            if (r.Status == WkModalDlgResult.CANCEL)
            {
              s.ReturnToParent(false);
            }
            else if (r.Status == WkModalDlgResult.OK)
            {
              // The signature dialog is cast to read the employee name and signature, which go
              // into the record of type 120 below.
              CUnterschrift dlg = (CUnterschrift)s;

              string strVE = "";  // VE-ID
              string strArtNr = "";  // Artikelnummer
              string strBestellNr = "";  // Kunden-Auftrags-Nr.

              // Both VE statuses start at their setup defaults. A source stop with loading VE data
              // zeroes the unloading status, and a customer stop with unloading VE data zeroes the
              // loading status. If no VE data is found, both defaults stay and the VE, article and
              // order strings remain empty.
              int iVEStatLaden = CBcSetup.Instance.m_nVEStatLadenDefault;
              int iVEStatEntladen = CBcSetup.Instance.m_nVEStatEntladenDefault;

              if (m_bQuelle)
              {
                VE_LADEN_DATA pVEDaten = VE_LADEN_DATA.Create(CBcSetup.Instance.m_strTourPosID);
                if (pVEDaten != null)
                {
                  strVE = pVEDaten.strVEID;
                  strArtNr = pVEDaten.strArtikelNummer;
                  strBestellNr = pVEDaten.strBestellNr;
                  iVEStatEntladen = 0;
                }
              }
              else
              {
                VE_ENTLADEN_DATA pVEDaten = VE_ENTLADEN_DATA.Create(CBcSetup.Instance.m_strTourPosID);
                if (pVEDaten != null)
                {

                  strVE = pVEDaten.strVEID;
                  strArtNr = pVEDaten.strArtikelNummer;
                  strBestellNr = pVEDaten.strBestellNr;
                  iVEStatLaden = 0;
                }
              }

              FAHRZEUG_DATEN pFzgDaten = new FAHRZEUG_DATEN();
              TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, pFzgDaten);

              GAS_WASSERSTOFF_DATEN WasserstoffDaten = TourenUtils.GetWasserstoffDaten(CBcSetup.Instance.m_strTourID);

              { // Kundenabholung

                // Bezeichnung NOWKT gefordert
                double quantity = CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);
                // The record's quantity is the tour's summed source loading quantity, not the CBM
                // value shown in the signature dialog.
                string TDN = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID).strTDN;
                string deliveryQuantityUnit1 = CWKLNG.NOWKT("CBM"); // Einheit

                TOUR_BEWEGUNGS_DATEN pTourDaten1 = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);

                // If the tour's movement data is missing, both the production date and the loading
                // date stay as newly constructed COleDateTime values.
                COleDateTime DTProdu = new COleDateTime();
                if (pTourDaten1 != null)
                {
                  DTProdu = pTourDaten1.odtProduktionsDatum;
                }
                COleDateTime DTLaden = new COleDateTime();
                if (pTourDaten1 != null)
                {
                  DTLaden = pTourDaten1.odtVerladeDatum;
                }

                // The original order number comes from the capture record of the tour's source
                // position. Every "XEXF" is removed from the XF number, so "XEXF0042" becomes
                // "0042".
                string strQuelleOrgAuNr1 = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(TourenUtils.GetTourPosIDFromQuelle(m_strTourId)).strOrgAuNr; // OrgAuftrag-Nr.
                string strQuelleXFNr1 = TourenUtils.GetXFNr(m_strTourId, m_strTourPosId, true);
                strQuelleXFNr1 = strQuelleXFNr1.Replace(CWKLNG.NOWKT("XEXF"), "");

                // The summed quantity is passed both as the provisional quantity and as the amount
                // in stock. Both status dates are the current time.
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(strVE, iVEStatLaden,
                  "", COleDateTime.Current(), iVEStatEntladen, "", COleDateTime.Current(),
                  0.0, 0.0, quantity, // Menge, gescanntGesamt, vorlaeufig
                  strQuelleXFNr1,     // Lieferschein-Nr.
                  TDN,                // benutzerdefinierte Nummer
                  0,                  // Länge
                  0,                  // Breite
                  0.0,                // Höhe
                  0,                  // Volumen
                  0,                  // Durchmesser
                  1,                  // Anzahl
                  strArtNr,           // Artikelnummer
                  strQuelleOrgAuNr1, strBestellNr,   // Orgauftrag- und Bestellnummer
                  DTProdu, DTLaden,   // Lieferdatum und Holdatum
                  0.0, quantity, 0.0, // Mengenverlust, im Prabord-Lager vorhanden, noch nötig
                  "",                 // other input
                  -1,                 // Prüfstation
                  "", "",             // Prüf- und Ladeadresse
                  "",                 // Werkzeug
                  "",                 // Waagennummer
                  0,                  // Palettenmanuellzuordnung
                  deliveryQuantityUnit1, // Einheit
                  1,                  // Angenommen Kennzeichen
                  0, 0,               // Zuordnung von MHD und ob Palette
                  "");                // Charge

                // The VE is set to the default loading status whichever side supplied the VE data.
                TourenUtils.UpdateVEStatus(strVE, CBcSetup.Instance.m_nVEStatLadenDefault, true, TOURVE_SCANBARCODE.ZUORD_AUTO, "", false);

                // The order of steps is: close the position, write the signed record of type 120,
                // then depart.
                TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);

                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, dlg.m_MitarbeiterName, dlg.Unterschrift, false, 0, 0.0, -999, -999);

                Abfahrt_VonKunde();
              }
            }
          });
    }

    // Geschaeftsprozess 2.3.8
    void OnLademengeQuelleErfassen_Gas_8()
    {
      // Unlike the customer-side mode 8 step, the source-side step itself closes the position and
      // writes a record of type 120 before departure.
      CLademengeQuelleErfassen.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
            Abfahrt_VonKunde();
          }
        });
    } // OnLademengeQuelleErfassen_Gas_8


    void OnTankIdentifikation()
    {
      // Mode 10 never reaches tank identification, because of the guard in
      // OnLadeQuelleLiefernKunde. Modes 8, 9 and 11 each continue to their own delivery step.
      CTankIdentifikation.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            if (m_iGasRueckerfassung == 8)
            {
              OnLiefermengeTankErfassen_Gas_8();
            }
            else if (m_iGasRueckerfassung == 9)
            {
              OnLiefermengeKundeVorschau();
            }
            else if (m_iGasRueckerfassung == 11)
            {
              // Prüfung VKST Vor- bzw. Nachtankvorgang durchführen.
              if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOURPOS_BEGINN))
              {
                CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOURPOS_BEGINN, "", true).DoModalNotBlocking(
                  delegate(IWkModalDlg s2, WkModalDlgResult r2)
                  {
                    if (r2.Status == WkModalDlgResult.CANCEL)
                    {
                      s2.ReturnToParent(true);
                    }
                    else if (r2.Status == WkModalDlgResult.OK)
                    {
                      OnLiefermengeTankErfassen_Gas_11(); //Vor- bzw. NachtankVorgang
                    }
                  });
              }
              else
              {
                OnLiefermengeTankErfassen_Gas_11(); //Vor- bzw. NachtankVorgang
              }
            }
          }
        });
    } // OnTankIdentifikation

    void OnLiefermengeTankErfassen_Gas_8()
    {
      // On OK this method only starts departure. It does not update the position status or write a
      // record of type 120.
      CRueckerfassung.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            Abfahrt_VonKunde();
          }
        });
    } // OnLiefermengeTankErfassen_Gas_8

    void OnLiefermengeTankErfassen_Gas_10()
    {
      // On OK this method starts departure without updating the position status itself.
      CAuswahlTypRueckerfassung_2.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            Abfahrt_VonKunde();
          }
        });
    } // OnLiefermengeTankErfassen_Gas_10

    void OnLiefermengeTankErfassen_Gas_11()
    {
      // For a customer stop with one of the two listed article numbers, the VKST info must carry
      // data. Its two parts are joined, decoded and split on '|' by DatenAufbereiten. An empty
      // joined string, or an empty first or second field, marks the customer container as missing.
      bool isVKSTPickUp = false;
      bool KundenbehaelterNichtVorhanden = false;
      if (!m_bQuelle)
      {
        string artNr = TourenUtils.GetArtikelNrFromAuftrag(CBcSetup.Instance.m_strTourPosID);
        if (artNr == CWKLNG.NOWKT("9018") || artNr == CWKLNG.NOWKT("9012"))
        {
          isVKSTPickUp = true;
          string strVKSTInfo1, strVKSTInfo2;
          TourenUtils.GetVKSTInfo(CBcSetup.Instance.m_strTourPosID, out strVKSTInfo1, out strVKSTInfo2);
          string pickupHelper = strVKSTInfo1 + strVKSTInfo2;

          if (string.IsNullOrEmpty(pickupHelper))
          {
            KundenbehaelterNichtVorhanden = true;
          }
          else
          {
            pickupHelper = WkUtil.DecodeString(pickupHelper);
            CStringArray pickupData = new CStringArray();
            TourenUtils.DatenAufbereiten(pickupHelper, pickupData, 3, '|');
            if (string.IsNullOrEmpty(pickupData.GetAt(0)) || string.IsNullOrEmpty(pickupData.GetAt(1)))
            {
              KundenbehaelterNichtVorhanden = true;
            }
          }
        }
      }

      // A pickup with a missing container shows an information message and returns to the parent
      // page without any capture or departure.
      if (isVKSTPickUp && KundenbehaelterNichtVorhanden)
      {
        ShowInformation(LNG.DE(CWKLNG.WKT_(88800)));
        ReturnToParent(true);
      }
      else
      {
        CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, "",
          false, //Weiter
          false, // Behälter hier
          false, // Ware im LKW
          false).DoModalNotBlocking(
            delegate(IWkModalDlg s, WkModalDlgResult r)
            {
              if (r.Status == WkModalDlgResult.CANCEL)
              {
                s.ReturnToParent(true);
              }
              else
              {
                CVEStatusAuswahl dlg = (CVEStatusAuswahl)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                  int iVerEntladenStatus = dlg.m_iStatusID;
                  // A status other than the default unloading status is recorded directly: a
                  // record of type 130 with that status (when VE data exists), position closed,
                  // departure, and no quantity entry. The default status opens the capture dialog
                  // for quantities instead.
                  if (iVerEntladenStatus != CBcSetup.Instance.m_nVEStatEntladenDefault)
                  {
                    VE_ENTLADEN_DATA pVEDaten = VE_ENTLADEN_DATA.Create(CBcSetup.Instance.m_strTourPosID);
                    if (pVEDaten != null)
                    {
                      // One timestamp serves as both status dates and as the delivery and pickup
                      // dates, so they match exactly.
                      COleDateTime statusdatum = COleDateTime.Current();

                      // Satzart 130
                      PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(pVEDaten.strVEID, 0,
                        "", statusdatum, iVerEntladenStatus, "", statusdatum,
                        0.0, 0.0, 0.0,    // Menge, gescanntGesamt, vorlaeufig
                        pVEDaten.strLSNr, // Lieferschein-Nr.
                        "",               // benutzerdefinierte Nummer
                        0,                // Länge
                        0,                // Breite
                        0.0,              // Höhe
                        0,                // Volumen
                        0,                // Durchmesser
                        TOURVE_SCANBARCODE.ZUORD_AUTO, // Anzahl
                        pVEDaten.strArtikelNummer,     // Artikelnummer
                        pVEDaten.strOrgAuNr, pVEDaten.strBestellNr, // Orgauftrag- und Bestellnummer
                        statusdatum, statusdatum,      // Lieferdatum und Holdatum
                        0.0, 0.0, 0.0,    // Mengenverlust, im Prabord-Lager vorhanden, noch nötig
                        "",               // other input
                        -1,               // Prüfstation
                        "", "",           // Prüf- und Ladeadresse
                        "",               // Werkzeug
                        "",               // Waagennummer
                        0,                // Palettenmanuellzuordnung
                        pVEDaten.strEinheit, // Einheit
                        0,                // Angenommen Kennzeichen
                        0, 0,             // Zuordnung von MHD und ob Palette
                        "");              // Charge
                    }

                    // gleich Vorschlag und weiter
                    TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                    // The position is closed and the record of type 120 is written even when no VE
                    // data was found and no record of type 130 was written.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
                    Abfahrt_VonKunde();
                  }
                  else
                  {
                    CRueckerfassung.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
                      delegate(IWkModalDlg s1, WkModalDlgResult r1)
                      {
                        // The soft keyboard is hidden before the result is checked, so it
                        // disappears on both cancel and OK.
                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                        if (r1.Status == WkModalDlgResult.CANCEL)
                        {
                          s1.ReturnToParent(true);
                        }
                        else if (r1.Status == WkModalDlgResult.OK)
                        {
                          Abfahrt_VonKunde();
                        }
                      });
                  }
                }
              }
            });
      }
    } // OnLiefermengeTankErfassen_Gas_11

    void OnLademengeQuelleVorschau()
    {
      // The gas data chosen in the source preview is handed to the mode 9 loading capture.
      CLademengeQuelleVorschau.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else
          {
            CLademengeQuelleVorschau dlg = (CLademengeQuelleVorschau)s;
            if (r.Status == WkModalDlgResult.OK)
            {
              DTO_GAS aGasDaten = null;
              aGasDaten = dlg.m_aGasDaten;
              OnLademengeQuelleErfassen_Gas_9(aGasDaten);
            }
          }
        });
    } // OnLademengeQuelleVorschau

    void OnLademengeQuelleErfassen_Gas_9(DTO_GAS aGasDaten)
    {
      CLademengeQuelleErfassen_3.ShowDialog(m_GrafikAdapter, this, aGasDaten).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            Abfahrt_VonKunde();
          }
        });
    } // OnLademengeQuelleErfassen_Gas_9

    void OnLademengeQuelleErfassen_Gas_10()
    {
      // On OK the position is closed and a record of type 120 is written before departure, as in
      // the mode 8 and mode 11 source steps.
      CAuswahlTypLadenQuelle_2.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
            Abfahrt_VonKunde();
          }
        });
    } // OnLademengeQuelleErfassen_Gas_10

    void OnLademengeQuelleErfassen_Gas_11()
    {
      CLademengeQuelleErfassen.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          // The keyboard is hidden first, so it is gone whichever result the capture dialog
          // returns.
          m_GrafikAdapter.GetKbdManager().HideSoftKbd();
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else if (r.Status == WkModalDlgResult.OK)
          {
            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
            Abfahrt_VonKunde();
          }
        });
    } // OnLademengeQuelleErfassen_Gas_11

    void OnLiefermengeKundeVorschau()
    {
      // In mode 9 a customer stop runs preview, then hint box, then optional checklist, then
      // delivery capture. The record found in the preview travels through every step as aGasDaten.
      CLiefermengeKundeVorschau.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
        delegate(IWkModalDlg s, WkModalDlgResult r)
        {
          if (r.Status == WkModalDlgResult.CANCEL)
          {
            s.ReturnToParent(true);
          }
          else
          {
            CLiefermengeKundeVorschau dlg = (CLiefermengeKundeVorschau)s;
            if (r.Status == WkModalDlgResult.OK)
            {
              // Mit den Daten des gefundenen Satzes weitermachen
              OnLiefermengeKundeHinweis(dlg.m_aGasDaten);
            }
          }
        });
    } // OnLiefermengeKundeVorschau

    void OnLiefermengeKundeHinweis(DTO_GAS aGasDaten)
    {
      // The hint is shown in large dark red text.
      WkElementProperties elementProps = WkElementProperties.CreateSize(1);
      elementProps.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
      elementProps.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkRed));

      string iconText = CR + WKT_(99516); //"Flaschennummer, \r\nLieferscheinnummer\r\nprüfen";
      string helpText = CR + WKT_(99517); //"Liegt der eingegebene Lieferschein SAP-seitig vor?\r\n\r\n Erneuter \r\nScan-Vorgang der Flasche nötig!!";

      CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 0, iconText, helpText, "",
                    MessageBoxBtn.MB_OKCANCEL,
                    LNG.DE(WKT_(37551)),      // OK
                    "",
                    null, elementProps).
        DoModalNotBlocking(
          delegate(IWkModalDlg s, WkModalDlgResult r)
          {
            // Any result other than CANCEL, not only OK, continues to the checklist.
            if (r.Status == WkModalDlgResult.CANCEL)
            {
              s.ReturnToParent(true);
            }
            else
            {
              OnLiefermengeKundeCheckliste(aGasDaten);
            }
          });
    } // OnLiefermengeKundeHinweis

    void OnLiefermengeKundeCheckliste(DTO_GAS aGasDaten)
    {
      // Tätigkeit currentAction, wie Setup, umstellen: bisheriger aktion, Checkliste aufrufen, restoreAction
      int iLastActivity;
      // The activity ID comes from INI section Checklisten, key Taetigkeit_2 (default "0"), and is
      // mapped to a checklist ID. While the checklist is open, the current activity and vehicle
      // state switch to that ID, and a record of type 211 is written. For example, activity 3
      // becomes 7 during the checklist and returns to 3 after it.
      string valueTaet = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
        CWKLNG.NOWKT("Taetigkeit_2"), CWKLNG.NOWKT("0"));
      int IDTaet = WkUtil.ToInt(valueTaet);
      int ID = TourenUtils.GetAktionCheckListenID(IDTaet);
      if (CCheckListe.ShowCheckListe(ID))
      {
        iLastActivity = ThreadData.Instance.m_nCurActivity;
        ThreadData.Instance.m_nCurActivity = IDTaet;
        WkSessionData.Instance.Set_VEHICLE_STATE(IDTaet);

        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);

        CCheckListe.ShowDialog(m_GrafikAdapter, this, ID, valueTaet, true).DoModalNotBlocking(
          delegate(IWkModalDlg s, WkModalDlgResult r)
          {
            // The previous activity is restored, and another record of type 211 written, before
            // the result is tested, so cancel restores it too.
            ThreadData.Instance.m_nCurActivity = iLastActivity;
            WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);
            // Here, unlike the hint box, any result other than OK returns to the parent page.
            if (r.Status == WkModalDlgResult.OK)
            {
              OnLiefermengeTankErfassen_Gas_9(aGasDaten);
            }
            else
            {
              s.ReturnToParent(true);
            }
          });
      }
      else
      {
        OnLiefermengeTankErfassen_Gas_9(aGasDaten);
      }
    } // OnLiefermengeKundeCheckliste

    void OnLiefermengeTankErfassen_Gas_9(DTO_GAS aGasDaten)
    {
      // The capture dialog gets the current tour and position IDs together with the gas data
      // chosen in the preview.
      CRueckerfassung_3.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID,
        CBcSetup.Instance.m_strTourPosID, aGasDaten, true).DoModalNotBlocking(
          delegate(IWkModalDlg s, WkModalDlgResult r)
          {
            if (r.Status == WkModalDlgResult.CANCEL)
            {
              s.ReturnToParent(true);
            }
            else if (r.Status == WkModalDlgResult.OK)
            {
              Abfahrt_VonKunde();
            }
          });
    } // OnLiefermengeTankErfassen_Gas_9

    void Abfahrt_VonKunde()
    {
      // ShowDialogAllowed uses the customer arrival time of the current position and returns the
      // target and actual standing times. Whatever the result of the standing-time dialog,
      // departure continues in Abfahrt_VonKunde1.
      int iStandzeitSoll, iStandzeitIst;
      if (CAbweichendeStandzeiten.ShowDialogAllowed(CTourBewegungsDaten.Instance.
          GET_TourPosDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID).odtKundeAnkunft,
          out iStandzeitSoll, out iStandzeitIst))
      {
        CAbweichendeStandzeiten.ShowDialog(m_GrafikAdapter, this, iStandzeitSoll, iStandzeitIst).DoModalNotBlocking(
          delegate(IWkModalDlg s, WkModalDlgResult r)
          {
            Abfahrt_VonKunde1();
          });
      }
      else
      {
        Abfahrt_VonKunde1();
      }
    }

    void Abfahrt_VonKunde1()
    {
      // Departure time is stored before the next target is set, so it is recorded against the
      // position being left.
      COleDateTime now = COleDateTime.Current();
      CTourBewegungsDaten.Instance.SetKundeAbfahrt(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, now);

      // Only -1 makes bUnterbrochen true. Any other value, such as 2, makes it false.
      int iUnterbrochen = CBcSetup.Instance.m_iTourPosUnterbrochen;
      bool bUnterbrochen = true;
      if (iUnterbrochen != -1)
        bUnterbrochen = false;

      // Save last position for calculating arrival time of target position
      string strLastTourPosID = CBcSetup.Instance.m_strTourPosID;

      // The position ID is saved before SetNextTarget and stored as the last done position
      // afterwards. The minutes are then computed between that saved position and whatever
      // m_strTourPosID holds after the call.
      TourenUtils.SetNextTarget(false, bUnterbrochen,
        this /* Option to abort is only allowed here, since the basic page is left */
        );

      CBcSetup.Instance.m_strLastDoneTourPosID = strLastTourPosID;


      int iMin = TourenUtils.GetMinutesToNextTarget(CBcSetup.Instance.m_strTourPosID,
        CBcSetup.Instance.m_strLastDoneTourPosID);

      // A negative result skips the arrival notice and goes on to Abfahrt_VonKunde2. Zero or more
      // is passed on, so 25 calls AnkunftAvisieren(25).
      if (iMin >= 0)
        AnkunftAvisieren(iMin);
      else
        Abfahrt_VonKunde2();
    }

    void Abfahrt_VonKunde2()
    {
      // The cash page needs a warehouse target, a cash payer on the tour and role 0, and it
      // appears only when the current cash balance is not zero. Every other case goes straight to
      // Abfahrt_VonKunde3.
      bool showBargeldSeite = false;

      if (TourenUtils.IstZielLager(m_strTourPosId) && TourenUtils.BarzahlerIstAufTour(m_strTourId))
      {
        showBargeldSeite = true;
      }

      if (showBargeldSeite && CBcSetup.Instance.m_iRolle == 0)
      { // read only Person hat hier nichts verloren
        if (!TOURPOS_BARGELD_DATEN.AktuellerBargeldBestandIstNull())
        {
          CBargeld.ShowDialog(m_GrafikAdapter, this, 1).DoModalNotBlocking(
                                  delegate(IWkModalDlg s, WkModalDlgResult r)
                                  {
                                    // Cancelling the cash dialog returns with false and does not
                                    // continue departure. OK continues to Abfahrt_VonKunde3.
                                    if (r.Status == WkModalDlgResult.CANCEL)
                                    {
                                      s.ReturnToParent(false);
                                    }
                                    else if (r.Status == WkModalDlgResult.OK)
                                    {
                                      Abfahrt_VonKunde3();
                                    }
                                  });
        }
        else
        {
          Abfahrt_VonKunde3();
        }
      }
      else
      {
        Abfahrt_VonKunde3();
      }
    }
  }
}
