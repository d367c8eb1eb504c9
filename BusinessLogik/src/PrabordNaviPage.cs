/*
 * A page with two entry fields for a latitude and a longitude, plus buttons that start navigation
 * to that point or leave the page. The constructor builds the layout at once, so ShowDialog only
 * creates the object. StarteNavigation reads both fields and rejects the point 0,0. It then passes
 * the coordinates, together with settings from the Navigation section of the system INI, to the OS
 * adapter.
 */
using System;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    //-----------------------------------------------------------------------------------------------------------------------------
    public class PrabordNaviPage : PrabordBasePage
    //-----------------------------------------------------------------------------------------------------------------------------
    {
        //-----------------------------------------------------------------------------------------------------------------------------
        public static PrabordNaviPage ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            // Creating the page is enough to build it, because the constructor calls
            // InitializePage; nothing else is shown or started here.
            PrabordNaviPage p = new PrabordNaviPage(grafikAdapter, parent);
            return p;
        }

        //-----------------------------------------------------------------------------------------------------------------------------
        public PrabordNaviPage(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(4, grafikAdapter, parent, true)
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            InitializePage();
        }

        //-----------------------------------------------------------------------------------------------------------------------------
        public override void InitializePage()
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            SetDefaultOrientationMode();
            SetMessageOnBackPressed(LNG.DE(CWKLNG.WKT_(73161)));
            SetTitel(LNG.DE(CWKLNG.WKT_(73162)));

            // Elements are placed relative to the one added before, so the order of the calls sets
            // the layout: each label gets its edit box to its right and a filler line below.
            RootElement = AddLabel("label1", PlaceNotSpecified, Size_WrapContent,
                    CWKLNG.WKT_(17489) + "\n",
                    NullWkEventHandler);

            AddLabel("labely", BelowPreviousElement, Size_WrapContent,
                    CWKLNG.WKT_(70624) + ":  ",
                    NullWkEventHandler);
            // editboxy holds the latitude; StarteNavigation looks it up by this name, so both
            // places must use the same name.
            AddEditBox("editboxy", LocateRightOfPreviousElement, EditTextProps(0.8), "", NullWkEventHandler);
            AddLabel("filler1", BelowPreviousElement, Size_WrapContent, CWKLNG.BL, NullWkEventHandler);

            AddLabel("labelx", BelowPreviousElement, Size_WrapContent,
                    CWKLNG.WKT_(70623) + ":  ",
                    NullWkEventHandler);
            // editboxx holds the longitude, which StarteNavigation reads into xcoord.
            AddEditBox("editboxx", LocateRightOfPreviousElement, EditTextProps(0.8), "", NullWkEventHandler);
            AddLabel("filler2", BelowPreviousElement, Size_WrapContent, CWKLNG.BL, NullWkEventHandler);

            // Clicking runs StarteNavigation with the current field values; the exit button added
            // next leaves through ReturnToParentOnClick.
            AddButton("NaviButton", BelowPreviousElement + Place_at(Locate.CenterHorizontal, "MAINLAYOUT"), BelowPreviousElement, Size_WrapContent, "\n"+CWKLNG.WKT_(73720)+"\n", new WkEventHandler(StarteNavigation));
            AddButton("ExitButton", BelowPreviousElement + Place_at(Locate.CenterHorizontal, "MAINLAYOUT"), Below("filler2") + Place_at(Locate.AlignParentRight, "MAINLAYOUT"), Size_WrapContent, "\n" + CWKLNG.WKT_(73721) + "\n", new WkEventHandler(ReturnToParentOnClick));

            // Called once, after every element has been added, with the first label as the layout
            // root.
            ResumePageLayout(RootElement);
        }

        //-----------------------------------------------------------------------------------------------------------------------------
        public override void OnCancel(Object sender, EventArgs args)
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            // Cancelling returns to the parent with false.
            ReturnToParent(false);
        }

        //-----------------------------------------------------------------------------------------------------------------------------
        public override void OnDestroy()
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
        }

        //-----------------------------------------------------------------------------------------------------------------------------
        public void StarteNavigation(Object sender, EventArgs e)
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            // Starts from the session's current longitude and latitude, but the entered values
            // overwrite both coordinates below, so the session values are never used as a
            // fallback.
            WkAddress a = new WkAddress(WkSessionData.Instance.m_Longitude, WkSessionData.Instance.m_Latitude);
            string strLatitude = ((IWkHasText)GetElement(CWKLNG.NOWKT("editboxy"))).Text;
            string strLongitude = ((IWkHasText)GetElement(CWKLNG.NOWKT("editboxx"))).Text;
            // Takes positions 0 and 1 of the comma-separated NavigationDelay value; with the
            // default of 4,2, they give 4 and 2.
            int navipausestop = WkUtil.ToInt(WkSessionData.Instance.INI_System.GetIniValueFromPos(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("NavigationDelay"), 2, 0, CWKLNG.NOWKT("4,2")));
            int navipauseatunderspeed = WkUtil.ToInt(WkSessionData.Instance.INI_System.GetIniValueFromPos(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("NavigationDelay"), 2, 1, CWKLNG.NOWKT("4,2")));

            // The longitude field goes to xcoord and the latitude field to ycoord.
            a.xcoord = WkUtil.ToDouble(strLongitude);
            a.ycoord = WkUtil.ToDouble(strLatitude);

            // Only the exact point 0,0 is rejected; a latitude of 0 with a longitude of 8.5
            // passes.
            if (a.xcoord == 0 && a.ycoord == 0)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(73163)));
                return;
            }

            // When the INI lacks them, navigation enabled and alternative routes default to 1 and
            // the app name to an empty string.
            MobileMain.GetOsAdapter().StartNavi(a,
                    WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("NavigationAktiviert"), 1),
                    WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("Navapp"), ""),
                    WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("NavigationMitAlternativrouten"), 1),
                    navipausestop, navipauseatunderspeed);
        }
    }
}
