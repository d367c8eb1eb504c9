/*
 * Runs an NFC diagnostic page that reports whether NFC is available and enabled, then shows the
 * barcode, technology, ID and raw data of each NFC scan result. The constructor reads the two NFC
 * flags before it builds the page, because the header label is built from them. Scan results come
 * in through the registered listener OnProcessNfcScanning, which clears the four result labels and
 * then fills and logs them in turn. The test button builds a WkTestNfcHandler with fixed data and
 * passes it through the same listener, so the display can be checked without a real tag.
 */
using System;
using static CWKLNG;
using System.Text;
using JalreRio;
using Interfaces;
using CommonUtilities;

namespace BusinessLogik {
  public class CValidateNfc:PrabordBasePage {
    /// <summary>Klasse fuer den NFC-Adapter für den Tech-Test</summary>
    private class WkTestNfcHandler :IWkNfcAdapter, IWkScanResult {
    #region interface CommonUtilities.IWkScanResult

      #region Properties

      /// <summary>Gibt die aktuelle Anforderung der Activityergebnis-Methode an.
      /// </summary>
      public int RequestCode {
        get;
      }

      /// <summary>Gibt den Typ des Scanners an.
      /// </summary>
      public int ScannerType {
        get;
      }

      /// <summary>Ergebnis des Eingescannten Codes, von diesem Scanner.
      /// </summary>
      public string DecodedData {
        get;
      }

      /// <summary>Art(Label) des Codes den der Scanner eingescannt hat.
      /// </summary>
      public string DecodedLabelType {
        get;
      }

      /// <summary>Ergebnis des Barcodes, falls zutreffend, also eine Typangabe des Codes.
      /// </summary>
      public string Barcode {
        get;
        set;
      }
      #endregion

      #region Methods
      public void SetResult(string strBarcode,string strDecodedData,string strDecodedLabelType) {
      }

      #endregion

    #endregion



    #region interface Interfaces.IWkNfcAdapter

      #region Properties

      /// <summary>Prüft, ob NFC angeschaltet wurde.
      /// </summary>
      public bool IsEnabled {
        get;
      }

      /// <summary>Prüft, ob NFC verfügbar ist.
      /// </summary>
      public bool IsAvailable {
        get;
      }

      public byte[] NfcRawData {
        get;
        set;
      }

      public string ErrorMsg {
        get;
        set;
      }

      public bool Success {
        get;
        set;
      }

      public void ResetServiceNFC() {
      }

      public string[] TechList {
        get;
        set;
      }

      public string CurrentTech {
        get;
        set;
      }

      public byte[] NfcId {
        get;
        set;
      }
      #endregion

      #region Methods

      /// <summary>Startet den Service
      /// </summary>
      public string Init(EventHandler hnd) {
        return null;
      }

      #endregion

    #endregion

    }

    /// <summary>
    /// Both flags stay false when no adapter is returned or when the adapter query throws.
    /// </summary>
    bool bNfcAvailable;
    bool bNfcEnabled;
    public static CValidateNfc ShowDialog(IWkGrafik grafikAdapter,IWkBasicDialog parent, string strStandortNr, string strStandortTyp) {
      return new CValidateNfc(grafikAdapter,parent,strStandortNr,strStandortTyp);
    }
    public CValidateNfc(IWkGrafik grafikAdapter,IWkBasicDialog parent, string strStandortNr, string strStandortTyp):base(694,grafikAdapter,parent,true){
      AddScanListener(OnProcessNfcScanning);
      InitializeData();
      InitializePage();
    }
    public override void InitializePage() {
      EnableBackButtonWithoutMessage();
      SetTitel(string.Empty);
      AddMenueBarItem(PrabordIcons.IDI_CANCEL,VISIBLE,LNG.DE(WKT_(37769)),new EventHandler(OnCancel));
      AddMenueBarSpace(0.7,0.5);
      AddMenueBarItem(PrabordIcons.IDI_LOESCHEN,VISIBLE,LNG.DE(WKT_(22799)),new EventHandler(OnClear));
      AddMenueBarSpace(0.7,0.5);
      AddMenueBarItem(PrabordIcons.IDI_RFID,VISIBLE,"",new EventHandler(OnTest));
      // Writes the flags as bool text, so an adapter that is available but switched off appears as
      // "NFC: True", then BL, then "False".
      AddLabel(AutoID,PlaceNotSpecified,Size_WrapContent,NOWKT("NFC: ")+bNfcAvailable+BL+bNfcEnabled,NullWkEventHandler);
      AddLine(AutoID,BelowPreviousElement,NullWkEventHandler);
      AddLabel(NOWKT("IDC_BARCODE"),BelowPreviousElement,Size_WrapContent,"",NullWkEventHandler);
      AddLabel(NOWKT("IDC_TECHNOLOGIE"),BelowPreviousElement,Size_WrapContent,"",NullWkEventHandler);
      AddLabel(NOWKT("IDC_NFCID"),BelowPreviousElement,Size_WrapContent,"",NullWkEventHandler);
      AddLabel(NOWKT("IDC_RAWDATA"),BelowPreviousElement,Size_WrapContent,"",NullWkEventHandler);
      ResumePageLayout(RootElement);
      // Runs after ResumePageLayout so the four result labels already exist and start out showing
      // "<empty>".
      OnClear(null,EventArgs.Empty);
    }
    public override void SetActionBar(string dlgtitel) {
      CreateStdActionBar(dlgtitel).SetActionBar();
    }
    public void InitializeData() {
      try {
        // If the returned instance is not an IWkNfcAdapter, the cast throws, the empty catch
        // swallows the exception, and both flags stay false.
        IWkNfcAdapter nfcAdapter = (IWkNfcAdapter)MobileMain.GetOsAdapter().GetNfcInstance();
        if (nfcAdapter != null) {
          bNfcAvailable = nfcAdapter.IsAvailable;
          bNfcEnabled = nfcAdapter.IsEnabled;
        }
      } 
      catch {
      }
    }
    /// <summary>
    /// Skips null results and results that arrive while this page is not in the foreground. It
    /// clears the labels before anything else, so every early return below leaves "&lt;empty&gt;"
    /// and no values from an earlier scan.
    /// </summary>
    private void OnProcessNfcScanning(IWkScanResult scanResult) {
      if (scanResult == null) {
        return;
      }
      if (!IamForeground()) {
        return;
      }
      OnClear(null,EventArgs.Empty);
      // A result that is not NFC data shows an information message and leaves the labels empty.
      if (! (scanResult is IWkNfcAdapter)) {
        ShowInformation(LNG.WKT_("Kein NFC-Ergebnis"));
        return;
      }
      var log = WkEnvironment.Instance.Logger;
      var nfcAdapter = (IWkNfcAdapter)scanResult;
      string strErrorMsg = nfcAdapter.ErrorMsg;
      // Any error message ends processing, so no partial data is shown next to the error.
      if (!string.IsNullOrEmpty(strErrorMsg)) {
        ShowError(strErrorMsg);
        if (log!=null) {
          log.log("TestNFC Error: "+strErrorMsg);
        }
        return;
      } // if
      string strBarcode = scanResult.Barcode;
      if ((ExistsElement("IDC_BARCODE"))){
        m_GrafikAdapter.UpdateText(GetElement("IDC_BARCODE"),""+strBarcode);
        if (log!=null) {
          log.log("TestNFC Resultat: "+strBarcode);
        }
      }
      string strTech = nfcAdapter.CurrentTech;
      bool bSuccess = nfcAdapter.Success;
      if ((ExistsElement("IDC_TECHNOLOGIE"))){
        // A "?" prefix marks an unsuccessful read. For example, Success false with the technology
        // "X" shows "?X".
        m_GrafikAdapter.UpdateText(GetElement("IDC_TECHNOLOGIE"),(bSuccess?"":"?")+strTech);
        if (log!=null) {
          log.log("TestNFC Tech: "+(bSuccess?"":"?")+strTech);
        }
      }
      string strOut;
      byte[] byteNfcId= nfcAdapter.NfcId;
      if ((ExistsElement("IDC_NFCID"))){
        // A null or zero-length ID is shown as "-----". Otherwise the ID is shown as uppercased
        // hex.
        if (byteNfcId==null || byteNfcId.Length==0) {
          strOut="-----";
        } else {
          strOut=WkUtil.BytesToHex(byteNfcId,byteNfcId.Length).ToUpper();
        }
        m_GrafikAdapter.UpdateText(GetElement("IDC_NFCID"),strOut);
        if (log!=null) {
          log.log("TestNFC NfcId: "+strOut);
        }
      }
      byte[] byteNfcRawData =nfcAdapter.NfcRawData;
      if ((ExistsElement("IDC_RAWDATA"))){
        if (byteNfcRawData==null  || byteNfcRawData.Length==0) {
          strOut="NULL";
        } else {
          // The initial capacity assumes the three characters "XX " for each byte. The builder
          // grows when the spacers, line breaks and ASCII lines need more room.
          StringBuilder sb = new StringBuilder(byteNfcRawData.Length * 3);
          strOut="";
          sb.Append(" - "+(1)+" - "+CRLF);
          // Dumps the data in blocks of 16 bytes, each block headed " - n - ". The hex is split
          // into lines of 8 bytes, and the block's ASCII line follows it. Bytes from 0x20 to 0x7F
          // appear as themselves, and all other bytes appear as '?'.
          for (int ii=1; ii<=byteNfcRawData.Length; ++ii) {
            var byt = byteNfcRawData[ii-1];
            // Wenn druckbar, dann direkt, sonst Fragezeichen
            char ch = ((byt >= 0x20) && (byt < 0x80)) ? (char)byt : '?';
            // Hexstring anhaengen
            sb.AppendFormat("{0:X2} ", byt);
            // iCount is the 1-based position in the current 16-byte block, and 0 marks its last
            // byte. The extra BL follows positions 2, 4, 6 and 8 only.
            int iCount = ii % 16;
            if (iCount >0 && iCount < 10 && ii%2 == 0) {
              sb.Append(BL);
            }
            strOut+=ch;
            // Jedes 8. Byte Zeilenumbruch
            if (ii % 8 == 0) {
              // Jedes 16. Byte CRLF
              if (iCount == 0 && ii < byteNfcRawData.Length) {
                sb.Append(CRLF);
                sb.Append(strOut);
                sb.Append(CRLF);
                strOut="";
                sb.Append(" - "+(1+(ii/16))+" - ");
              }
                // This line break follows every 8th byte, so each block shows as two hex lines of
                // 8 bytes.
                sb.Append(CRLF);
            }
          }
          // Writes the ASCII line of the last block, whether that block is full or partial. For
          // example, 20 bytes leave 4 characters for this step.
          if (strOut.Length > 0) {
            sb.Append(CRLF);
            sb.Append(strOut);
          }
          strOut = sb.ToString();
        }
        m_GrafikAdapter.UpdateText(GetElement("IDC_RAWDATA"), strOut);
        if (log!=null) {
          log.log("TestNFC RawData: "+strOut);
        }
      }
    }
    /// <summary>
    /// Resets each label that exists to "&lt;empty&gt;". The ExistsElement check keeps it usable on
    /// a page that is not fully built.
    /// </summary>
    void OnClear(object sender,EventArgs args) {
      string inp="<empty>";
      if ((ExistsElement("IDC_BARCODE"))){
        m_GrafikAdapter.UpdateText(GetElement("IDC_BARCODE"),inp);
      }
      if ((ExistsElement("IDC_TECHNOLOGIE"))){
        m_GrafikAdapter.UpdateText(GetElement("IDC_TECHNOLOGIE"),inp);
      }
      if ((ExistsElement("IDC_NFCID"))){
        m_GrafikAdapter.UpdateText(GetElement("IDC_NFCID"),inp);
      }
      if ((ExistsElement("IDC_RAWDATA"))){
        m_GrafikAdapter.UpdateText(GetElement("IDC_RAWDATA"),inp);
      }
    }
    public override void OnCancel(object sender,EventArgs args) {
      // Closes the page through ReturnToParent(true).
      ReturnToParent(true);
    }
    /// <summary>
    /// Builds a successful result with the ID bytes 9 down to 0 and raw bytes 0 to 255. The dump
    /// therefore covers both printable and non-printable bytes and fills exactly 16 blocks.
    /// </summary>
    void OnTest(object sender,EventArgs args) {
      var hd = new WkTestNfcHandler();
      hd.ErrorMsg=null;
      hd.Success=true;
      hd.Barcode="0123456789";
      hd.CurrentTech="CurrentTech";
      hd.TechList=null;
      hd.NfcId=new byte[] {9,8,7,6,5,4,3,2,1,0};
      hd.NfcRawData=new byte[256];
      for (int ii=0;ii<256;ii++) {
        hd.NfcRawData[ii]=(byte)ii;
      }
      OnProcessNfcScanning(hd);
    }
  }
}
