/*
 * Shows a Bluetooth page that lists paired devices, each with an icon for the last connection
 * action it reported, plus entries to open the system Bluetooth settings and to rescan. Register
 * must run first. It creates the three static tables, keyed by prefix, name and address, and hooks
 * the static BTConnectionListener. That listener writes each device event into the tables and
 * passes the device on to a scheduler the open dialog listens on. The tables are static, so they
 * outlive a dialog, and a refresh builds a new dialog that reads what the listener gathered.
 * Picking a device pings it and may then call the selection handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalreRio;
using Interfaces;

namespace BusinessLogik 
{
  public class CBlueToothDlg : PageBase.CMDEPage {
    /// <summary>
    /// Starts tracking before any dialog exists; calling it again replaces the tables with empty
    /// ones, which drops every recorded status and timestamp.
    /// </summary>
    public static void Register(
      IWkOs osAdapter) 
    {
      m_AvailableBTdev = new Hashtable();
      m_ActualBTdevStatus = new Hashtable();
      m_BTconnectionTimestamp = new Hashtable();

      // Events reach BTConnectionListener through this registration even while no dialog is open,
      // which is what lets a later dialog show states gathered in the meantime.
      osAdapter.GetBTConnection().RegisterListener(BTConnectionListener);
    }

    /// <summary>
    /// Nothing more is needed after construction, because the constructor itself builds the page
    /// through InitializePage.
    /// </summary>
    public static CBlueToothDlg ShowDialog(
        IWkGrafik grafikAdapter
      , IWkBasicDialog parent
      , IWkOs osAdapter
      , string headline
      , EventHandler onSelectBTdevice) 
    {
      return new CBlueToothDlg(
          grafikAdapter
        , parent
        , osAdapter
        , headline
        , onSelectBTdevice
      );
    }

    /// <summary>
    /// These are compared by value against IWkBluetoothDevice.Action strings, both when picking
    /// icons and when deciding whether a device counts as connected.
    /// </summary>
    private static readonly string ACL_DISCONNECTED = CWKLNG.NOWKT("ACL_DISCONNECTED");
    private static readonly string ACL_CONNECTED = CWKLNG.NOWKT("ACL_CONNECTED");
    private static readonly string UNKNOWN = CWKLNG.NOWKT("UNKNOWN");
    private static readonly string FOUND = CWKLNG.NOWKT("FOUND");
    private static readonly string ACL_DISCONNECT_REQUESTED = CWKLNG.NOWKT("ACL_DISCONNECT_REQUESTED");
    private static readonly string BOND_STATE_CHANGED = CWKLNG.NOWKT("BOND_STATE_CHANGED");

    private static readonly string
          IDI_OK              = CWKLNG.NOWKT("check2.ico");
    private static readonly string 
          IDI_CANCEL          = WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("Home.key") : CWKLNG.NOWKT("home.ico");

    private static readonly string
          IDI_BT_UNKNOWN      = CWKLNG.NOWKT("empty.png");
    private static readonly string
          IDI_BT_FOUND        = CWKLNG.NOWKT("eye.ico");
    private static readonly string
          IDI_BT_CONNECTED    = CWKLNG.NOWKT("icon1.ico");
    private static readonly string
          IDI_BT_DISCONNECTED = CWKLNG.NOWKT("delete2.ico");
    private static readonly string
          IDI_BT_UNDEFINED    = CWKLNG.NOWKT("help2.ico");
    private static readonly string
          IDI_BT_CONFIG       = CWKLNG.NOWKT("einstell.ico");
    private static readonly string
          IDI_BT_REFRESH      = CWKLNG.NOWKT("recycle.ico");

    /// <summary>
    /// Starts every device key and chooser ID, so a key stored in the tables equals the chooser's
    /// element name and OnClickChooser can look the device up by that name.
    /// </summary>
    private static readonly string aktionPrefix = CWKLNG.NOWKT("AKTION_");

    protected IWkOs   m_OsAdapter;
    /// <summary>
    /// Static, so each new dialog replaces the handler of any earlier one; a refreshed dialog
    /// passes the same handler on.
    /// </summary>
    protected static EventHandler m_OnSelectBTdevice;
    protected string  m_headline;
    /// <summary>
    /// Maps each key to the latest IWkBluetoothDevice object seen for it, filled both from the
    /// paired list and from connection events.
    /// </summary>
    protected static Hashtable m_AvailableBTdev;
    /// <summary>
    /// Maps each key to the last Action string reported by BTConnectionListener; a key that has had
    /// no event yet is absent.
    /// </summary>
    private   static Hashtable m_ActualBTdevStatus;
    /// <summary>
    /// Holds the time of the most recent ACL_CONNECTED event only; disconnect events leave it
    /// unchanged, so it measures time since the last connect.
    /// </summary>
    private   static Hashtable m_BTconnectionTimestamp;
    /// <summary>
    /// Set to each paired device in turn while the list is built and left on the last one;
    /// GetBTIcon only checks that it is not null.
    /// </summary>
    private IWkBluetoothDevice m_BTDev;

    public CBlueToothDlg(
        IWkGrafik adapter
      , IWkBasicDialog parent
      , IWkOs osAdapter
      , string headline
      , EventHandler onSelectBTdevice) : base(adapter, 640, parent, true) 
    {
      // Null becomes an empty headline, so the first label never gets null text.
      SetHeadline(headline);
      m_OsAdapter = osAdapter;
      m_OnSelectBTdevice = onSelectBTdevice;
      InitializePage();
    }

    public void SetHeadline(string str) {
      if (str == null) {
        m_headline = "";
        return;
      }
      m_headline = str;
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
      // On iOS with a back-press question set, a back icon that calls OnCancel is placed first and
      // the app icon follows it; on other systems the app icon comes first.
      if (QuestionTextIfBackpressed != null && WkEnvironment.Instance.OS == WkEnvironment.OS_IOS) {
        ab.AddDrawable(CWKLNG.NOWKT("navigate_back.ico"), ab.PlaceNotSpecified,
          (s, r) => OnCancel(s, r));
        ab.AddDrawable(CWKLNG.NOWKT("Icon.png"), ab.RightOFLastElement, null);
      }
      else {
        ab.AddDrawable(CWKLNG.NOWKT("Icon.png"), ab.PlaceNotSpecified, null);
      }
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

    public override void InitializePage() {
      // These guards let the page build even when Register has not created the tables.
      if (m_AvailableBTdev == null) {
        m_AvailableBTdev = new Hashtable();
      }
      if (m_ActualBTdevStatus == null) {
        m_ActualBTdevStatus = new Hashtable();
      }
      if (m_BTconnectionTimestamp == null) {
        m_BTconnectionTimestamp = new Hashtable();
      }
      if (m_OsAdapter == null) {
        ShowError(
          LNG.DE(CWKLNG.WKT_(77919)/*{&(module)}*/
          , CWKLNG.NOWKT("CBlueToothDlg")
        ) + CWKLNG.COLONBL + LNG.DE(CWKLNG.NOWKT("OS-Adapter ist null")));
      }

      SetDefaultOrientationMode();
      EnableBackButtonWithoutMessage();
      SetTitel(LNG.DE(CWKLNG.WKT_(78060)/*{Bluetooth}*/));
      AddMenueBarItem(IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)/*{Abbr&uchen}*/), OnCancel);
      AddMenueBarItem(IDI_OK, VISIBLE, LNG.DE(CWKLNG.WKT_(77636)/*{Bluetooth &Konfiguration}*/), OnClickBTconfig);

      string txt;
      // The settings entry is labelled to switch Bluetooth on when it is off; both labels lead to
      // StartBTconfig.
      if (m_OsAdapter.BtIsEnabled) {
        txt = LNG.DE(CWKLNG.WKT_(77636)/*{Bluetooth &Konfiguration}*/);
      }
      else {
        txt = LNG.DE(CWKLNG.WKT_(77920)/*{&Bluetooth einschalten}*/);
      }

      RootElement = AddLabel(AutoID, PlaceNotSpecified, Size_WrapContent, m_headline, NullWkEventHandler);
      AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
      AddFiller(AutoID, BelowPreviousElement, 1);
      AddChooser(
          AutoID
        , BelowPreviousElement
        , m_GrafikAdapter.GetImage(IDI_BT_CONFIG)
        , txt
        , null
        , new WkEventHandler(OnClickBTconfig)
        , WkChooserStyle.Borderless
      );
      AddChooser(
          AutoID
        , BelowPreviousElement
        , m_GrafikAdapter.GetImage(IDI_BT_REFRESH)
        , LNG.DE(CWKLNG.WKT_(3666)/*{Aktualisieren}*/)
        , null
        , new WkEventHandler(OnClickRefresh)
        , WkChooserStyle.Borderless
      );
      AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
      AddLabel(AutoID, BelowPreviousElement, Size_WrapContent
        , CWKLNG.CRLF + CWKLNG.NOWKT("Pairing-") + LNG.DE(CWKLNG.WKT_(77921)/*{Bluetooth-Ger&&ote}*/) + CWKLNG.COLONBL
        , NullWkEventHandler);

      // Registered before the device list is read, so events that arrive while the page is open
      // show as toasts.
      WkScheduler<IWkBluetoothDevice>.Instance.AddListener(DlgBTConnectionListener);

      ICollection<IWkExternalDevice> ergebnis = m_OsAdapter.GetPairedBtDevices();
      // A null or empty paired list shows an error whose extra line depends on whether Bluetooth
      // is on, and no device entries are added.
      if (ergebnis == null || ergebnis.Count == 0) {
        txt = LNG.DE(CWKLNG.WKT_(77922) + CWKLNG.NOWKT("!"));
        if (!m_OsAdapter.BtIsEnabled) {
          txt += CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(77923) + CWKLNG.NOWKT("."));
        }
        else {
          txt += CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(77924) + CWKLNG.NOWKT(".")) + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(92016)/*{Bluetooth-Ger&&ote koppeln}*/);
        }
        m_GrafikAdapter.ShowError(txt, (s, r) => { });
      }
      else {
        foreach (IWkExternalDevice dev in ergebnis) {
          // Every paired device is cast to IWkBluetoothDevice, since the dialog needs its Name,
          // Address and Ping.
          m_BTDev = (IWkBluetoothDevice)dev;
          string name = m_BTDev.Name;
          string address = m_BTDev.Address;
          // Uses the same key format as BTConnectionListener; two devices with the same name and
          // address share one entry, and the later one wins.
          string idc = aktionPrefix + name + CWKLNG.NOWKT("_") + address;

          // Assigning instead of calling Add avoids the exception Hashtable.Add throws for an
          // existing key, which would otherwise happen on every rebuild.
          if (m_AvailableBTdev.ContainsKey(idc)) {
            m_AvailableBTdev[idc] = m_BTDev;
          }
          else {
            m_AvailableBTdev.Add(idc, m_BTDev);
          }
          string icon;
          // A device whose last action was ACL_DISCONNECTED but which connected recently still
          // shows as found rather than disconnected.
          if((String)m_ActualBTdevStatus[idc] == ACL_DISCONNECTED 
            && m_BTconnectionTimestamp.ContainsKey(idc)
            ) 
          {
            DateTime acl_connected = (DateTime)m_BTconnectionTimestamp[idc];
            // Example: a device that connected 4 minutes ago and then disconnected gets
            // IDI_BT_FOUND; one that connected 12 minutes ago gets IDI_BT_DISCONNECTED.
            if(DateTime.Now - acl_connected < TimeSpan.FromMinutes(10)) {
              icon = IDI_BT_FOUND;
            } else {
              icon = IDI_BT_DISCONNECTED;
            }
          }
          else {
            // A device with no recorded action passes null here, because Hashtable returns null
            // for a missing key.
            icon = GetBTIcon((String)m_ActualBTdevStatus[idc]);
          }
          // Using the key as the element ID ties the chooser back to m_AvailableBTdev when it is
          // clicked.
          AddChooser(
              idc
            , BelowPreviousElement
            , m_GrafikAdapter.GetImage(icon)
            , name
            , address
            , new WkEventHandler(OnClickChooser)
            , WkChooserStyle.Borderless
          );
        }
      }

      ResumePageLayout(RootElement);
    }

    /// <summary>
    /// Null devices are ignored; any other device has its name, action and action id shown as a
    /// toast.
    /// </summary>
    private void DlgBTConnectionListener(IWkBluetoothDevice dev) {
      if (dev == null) {
        return;
      }
      m_GrafikAdapter.ShowToast(dev.Name + CWKLNG.BL + dev.Action + CWKLNG.NOWKT(" (") + dev.ActionId + CWKLNG.NOWKT(")"), true);
    }

    /// <summary>
    /// Static, so it works without an open dialog; the sender must be the IWkBluetoothDevice that
    /// raised the event. Each event stores the device object, records its action as the current
    /// status and, on ACL_CONNECTED, stamps the current time.
    /// </summary>
    private static void BTConnectionListener(object sender, EventArgs args) {
      IWkBluetoothDevice dev = (IWkBluetoothDevice)sender;
      string name = dev.Name;
      string idc = aktionPrefix + dev.Name + CWKLNG.NOWKT("_") + dev.Address;

      string action = dev.Action;

      if (m_AvailableBTdev.ContainsKey(idc)) {
        m_AvailableBTdev[idc] = dev;
      }
      else {
        m_AvailableBTdev.Add(idc, dev);
      }

      if (m_ActualBTdevStatus.ContainsKey(idc)) {
        m_ActualBTdevStatus[idc] = action;
      }
      else {
        m_ActualBTdevStatus.Add(idc, action);
      }

      // Only connect events are timestamped; InitializePage and OnClickChooser both use this time
      // for their ten-minute window.
      if (action == ACL_CONNECTED) {
        if (m_BTconnectionTimestamp.ContainsKey(idc)) {
          m_BTconnectionTimestamp[idc] = DateTime.Now;
        }
        else {
          m_BTconnectionTimestamp.Add(idc, DateTime.Now);
        }    
      }

      // Passes the device to the same scheduler instance on which the dialog registers
      // DlgBTConnectionListener.
      WkScheduler<IWkBluetoothDevice>.Instance.ScheduleData(dev);
    }

    /// <summary>
    /// Maps an action string to an icon; BOND_STATE_CHANGED shares the unknown icon, and any string
    /// not listed falls through to IDI_BT_UNDEFINED.
    /// </summary>
    private string GetBTIcon(string acl) {
      if (m_BTDev == null) {
        return IDI_BT_UNKNOWN;
      }
      if (acl == UNKNOWN) {
        return IDI_BT_UNKNOWN;
      }
      if (acl == FOUND) {
        return IDI_BT_FOUND;
      }
      if (acl == ACL_CONNECTED) {
        return IDI_BT_CONNECTED;
      }
      if (acl == ACL_DISCONNECT_REQUESTED) {
        return IDI_BT_DISCONNECTED;
      }
      if (acl == BOND_STATE_CHANGED) {
        return IDI_BT_UNKNOWN;
      }
      if (acl == ACL_DISCONNECTED) {
        return IDI_BT_DISCONNECTED;
      }
      return IDI_BT_UNDEFINED;
    }

    /// <summary>
    /// Applies the same mapping to integer action codes, compared against the constants exposed by
    /// m_BTDev.
    /// </summary>
    private string GetBTIcon(int acl) {
      if (m_BTDev == null) {
        return IDI_BT_UNKNOWN;
      }
      if (acl == m_BTDev.UNKNOWN) {
        return IDI_BT_UNKNOWN;
      }
      if (acl == m_BTDev.FOUND) {
        return IDI_BT_FOUND;
      }
      if (acl == m_BTDev.ACL_CONNECTED) {
        return IDI_BT_CONNECTED;
      }
      if (acl == m_BTDev.ACL_DISCONNECT_REQUESTED) {
        return IDI_BT_DISCONNECTED;
      }
      if (acl == m_BTDev.BOND_STATE_CHANGED) {
        return IDI_BT_UNKNOWN;
      }
      if (acl == m_BTDev.ACL_DISCONNECTED) {
        return IDI_BT_DISCONNECTED;
      }
      return IDI_BT_UNDEFINED;
    }

    /// <summary>
    /// Pings every known device inside a wait cursor and waits, so event replies can reach the
    /// static tables. It then replaces this dialog with a new one that rebuilds its list from those
    /// tables.
    /// </summary>
    public override void RefreshDialog() {
      IWkWaitCursor cur = m_OsAdapter.WaitCursor();
      cur.Start(
          LNG.DE(CWKLNG.WKT_(77925)/*{Suche Bluetooth-Ger&&ete ...}*/) + CWKLNG.NOWKT(" ...")
        , 30
        , (s, r) => {
            foreach (DictionaryEntry entry in m_AvailableBTdev) {
              ((IWkBluetoothDevice)entry.Value).Ping();
            }
            WkUtil.Sleep(4500);
            cur.Cancel();

            // Listeners are removed before the new dialog is built, so this instance stops
            // receiving scheduler data; OnCancel makes the same call.
            SchedulerContainer.Instance.RemoveAllListeners(this);
            // The new dialog draws itself in its constructor, so the reference is not kept; it
            // reuses this page's parent, OS adapter, headline and handler.
            CBlueToothDlg dlg = new CBlueToothDlg(this.m_Parent.m_GrafikAdapter
              , this.m_Parent
              , m_OsAdapter
              , this.m_headline
              , m_OnSelectBTdevice);
            // This page is disposed only after its replacement exists.
            Dispose();
          }
      );

    }

    private void OnClickRefresh(object sender, EventArgs args) {
      this.RefreshDialog();
    }

    private void OnClickBTconfig(object sender, EventArgs args) {
      m_OsAdapter.StartBTconfig();
    }

    public IWkBluetoothDevice Device { get; private set; }

    /// <summary>
    /// Looks up the device by the clicked element's name, pings it and shows its name and address.
    /// After the message it decides whether to call the selection handler.
    /// </summary>
    private void OnClickChooser(object sender, EventArgs args) {
      IWkGrafikElement chooser = (IWkGrafikElement)sender;
      string selected_BT = chooser.Name;
      // An element without a name cannot match a key, so it is rejected before the lookup.
      if (String.IsNullOrEmpty(selected_BT)) {
        ShowError(CWKLNG.WKT_(1984)/*{Ungültige}*/+CWKLNG.BL+CWKLNG.WKT_(73794)/*{Chooser}*/);
        return;
      }
      // A name that is not in the table gets an error, and Device is left unchanged.
      if (!m_AvailableBTdev.Contains(selected_BT)) {
        ShowError(LNG.DE(CWKLNG.WKT_(77926)/*{Kann Bluetooth-Ger&&ate nicht finden} */) + CWKLNG.NOWKT("!"));
        return;
      }

      Device = (IWkBluetoothDevice)m_AvailableBTdev[selected_BT];
      Device.Ping();
      ShowInformation(LNG.DE(CWKLNG.WKT_(77927)/*{Verbinde}*/) + CWKLNG.COLONBL + Device.Name + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(15513)/*{Adresse}*/) + CWKLNG.COLONBL + Device.Address,
        (s, r) => 
        {
          // A short pause, so a connect event caused by the ping can update the tables before they
          // are read.
          WkUtil.Sleep(1000);

          String acl_status = (string)m_ActualBTdevStatus[selected_BT];
          DateTime acl_connected;
          // With no connect time recorded, the current time is used, so the ten-minute test below
          // passes and the handler runs for such a device too.
          if(!m_BTconnectionTimestamp.ContainsKey(selected_BT)) {
            acl_connected = DateTime.Now;
          } 
          else {
            acl_connected = (DateTime)m_BTconnectionTimestamp[selected_BT];
          }

          if(m_OnSelectBTdevice != null) {
            // Example: status ACL_DISCONNECTED with the last connect 3 minutes ago calls the
            // handler, while 15 minutes ago does nothing. The handler gets this dialog as sender,
            // so it can read Device.
            if(acl_status == ACL_CONNECTED || DateTime.Now - acl_connected < TimeSpan.FromMinutes(10)) {
              m_OnSelectBTdevice(this, EventArgs.Empty);
              return;
            }
          }
        }
      );
    }

    public override void OnDestroy() {
      EventLog(LNG.DE(CWKLNG.WKT_(72971)/*{Aktueller Dialog}*/, GetType().ToString()));
    }

    public override void OnCancel(object sender, EventArgs args) {
      // Stops scheduler data to this page before returning to the parent.
      SchedulerContainer.Instance.RemoveAllListeners(this);
      ReturnToParent(true);
    }
  }
}
