/*
 * Lets a page collect top buttons through AddTopButton and later lay them out with SetHeader, as
 * one row or, when the environment asks for vertical top buttons, as a column. SetHeader sizes
 * every button from shared resources. Buttons in a row split the screen width evenly and share one
 * measured height, while stacked buttons each span the full width and get their own height. Except
 * on Windows, each button with a handler is also mirrored as a menu-bar item. The class also
 * replaces the action bar with a logo-and-title bar and can add a default row of tab-stop labels.
 */
using System;
using System.Collections.Generic;
using JalreRio;
using Interfaces;

namespace PageBase
{
    public abstract class CMDEPage2 : CMDEPage
    {

        /// <summary>
        /// Filled by AddTopButton in call order and read by SetHeader; it is never cleared, so
        /// calling SetHeader again adds the same buttons to the page a second time.
        /// </summary>
        private List<TopButton> m_TopButtons = new List<TopButton>();

        #region Structs
        /// <summary>
        /// Per-button state; textWidth and ctrlWidth are filled during SetHeader's measuring pass.
        /// </summary>
        private class TopButton
        {
            public string Label;
            public WkEventHandler EventHandler;
            public bool Emphasize;
            public int textWidth;
            public int ctrlWidth;
        }
        #endregion

        protected CMDEPage2(IWkGrafik grafikAdapter, int dialogNummer, IWkBasicDialog parent, bool ScrollLayout) :
            base(grafikAdapter, dialogNummer, parent, ScrollLayout)
        {
        }

        /// <summary>
        /// Only records the button; nothing appears until SetHeader runs. A null or empty txt is
        /// replaced with the text from CWKLNG.NOWKT("null").
        /// </summary>
        public void AddTopButton(string txt, JalreRio.WkEventHandler eventHandler, bool emphasize = false)
        {
            TopButton newTopButton = new TopButton();
            if (string.IsNullOrEmpty(txt))
                newTopButton.Label = CWKLNG.NOWKT("null");
            else
                newTopButton.Label = txt;
            newTopButton.EventHandler = CatchInvalidInstance(eventHandler);
            newTopButton.Emphasize = emphasize;
            m_TopButtons.Add(newTopButton);
        }

        /// <summary>
        /// Order matters: every label is measured with the first button's properties before any
        /// button is added, so one height can be reused for the whole row.
        /// </summary>
        public void SetHeader()
        {
            bool bVertical = JalreRio.WkEnvironment.Instance.TopButtonVerticalLayout;

            if (m_TopButtons.Count > 0)
            {
                // Example: three buttons in a row each get 1/3 of the screen dimension chosen by
                // CreateSize; in vertical layout each gets the full width.
                double _dScaleX = 1.0 / m_TopButtons.Count;
                if (bVertical)
                    _dScaleX = 1.0;
                WkElementProperties wkProps = WkElementProperties.CreateSize(_dScaleX);

                if (!JalreRio.WkEnvironment.Instance.IsXForm)
                    wkProps.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSize);
                else {
                    wkProps.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSizeLarge);
                    wkProps.SetFontFamily(m_GrafikAdapter.WkResources.CustomFont);
                }

                // A single button uses ActiveColorKey; with several, the first uses
                // SecondaryColorKey and the others use ActiveColorKey.
                wkProps.SetBgColorKey(m_TopButtons.Count > 1 ? m_GrafikAdapter.WkResources.SecondaryColorKey : m_GrafikAdapter.WkResources.ActiveColorKey);
                wkProps.CornerRadius = m_GrafikAdapter.WkResources.PrimaryCornerRadius;

                int screenMarginH = m_GrafikAdapter.WkResources.ScreenMarginH;
                int buttonMarginH = m_GrafikAdapter.WkResources.ButtonMarginH;
                int buttonMarginV = m_GrafikAdapter.WkResources.ButtonMarginV;
                int buttonPaddingH = m_GrafikAdapter.WkResources.ButtonPaddingH;
                int buttonPaddingV = m_GrafikAdapter.WkResources.ButtonPaddingV;

                // The first button keeps the screen margin on its left, and on its right too when
                // it is alone or stacked; in a row it leaves only the button gap on its right.
                if (m_TopButtons.Count == 1 || bVertical)
                    wkProps.Margin = new Offset(screenMarginH, buttonMarginV, screenMarginH, buttonMarginV);
                else
                    wkProps.Margin = new Offset(screenMarginH, buttonMarginV, buttonMarginH, buttonMarginV);

                // Both branches set the same text colour key; emphasis only adds the flag and the
                // white text colour.
                if (m_TopButtons[0].Emphasize == true)
                {
                    wkProps.emphasized = true;
                    wkProps.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                    wkProps.SetTextColorKey(m_TopButtons.Count > 1 ? m_GrafikAdapter.WkResources.TextDarkColorKey : m_GrafikAdapter.WkResources.TextLightColorKey);
                }
                else
                    wkProps.SetTextColorKey(m_TopButtons.Count > 1 ? m_GrafikAdapter.WkResources.TextDarkColorKey : m_GrafikAdapter.WkResources.TextLightColorKey);

                // bSafe turns false when any upper-cased label is wider than the control width,
                // and iMaxHeight collects the tallest measured height.
                bool bSafe = true;
                int iMaxHeight = 0;
                for (int iLoop = 0; iLoop < m_TopButtons.Count; iLoop++)
                {
                    wkProps.SizeFontToFit = IsSizeToFitRequired(m_TopButtons[iLoop].Label);
                    m_TopButtons[iLoop].ctrlWidth = wkProps.width;
                    m_TopButtons[iLoop].textWidth = m_GrafikAdapter.MeasureButtonWidth(m_TopButtons[iLoop].Label.ToUpper(), wkProps);
                    if (m_TopButtons[iLoop].textWidth > m_TopButtons[iLoop].ctrlWidth)
                        bSafe = false;

                    int height = m_GrafikAdapter.MeasureButtonHeight(m_TopButtons[iLoop].Label, wkProps);
                    iMaxHeight = (height > iMaxHeight) ? height : iMaxHeight;
                }

                // Restores the first label's fit setting, which the loop left at the last label's
                // value.
                wkProps.SizeFontToFit = IsSizeToFitRequired(m_TopButtons[0].Label);
                // In a row the tallest label's height is used; in vertical layout, or when no
                // measurement was positive, the first label is measured on its own.
                int iUseHeight = iMaxHeight > 0 && !bVertical ? iMaxHeight : m_GrafikAdapter.MeasureButtonHeight(m_TopButtons[0].Label, wkProps);
                // Outside XForms, a label that did not fit makes the height 1.6 times larger,
                // truncated, e.g. 50 px becomes 80 px.
                if (!JalreRio.WkEnvironment.Instance.IsXForm && !bSafe)
                    iUseHeight = (int)(1.6 * iUseHeight);
                // On XForms the height is never below the height that CreateSize stored in
                // wkProps.
                if (JalreRio.WkEnvironment.Instance.IsXForm) {
                    iUseHeight = iUseHeight < wkProps.height ? wkProps.height : iUseHeight;
                }
                wkProps.SetHeigthPx(iUseHeight);
                AddButton(AutoID, bVertical ? BelowPreviousElement : LocateRightOfPreviousElement, wkProps, m_TopButtons[0].Label, m_TopButtons[0].EventHandler);

                // Windows gets no menu-bar entry; elsewhere each button with a handler is repeated
                // there, followed by a small spacer.
                if (m_TopButtons[0].EventHandler != null && JalreRio.WkEnvironment.Instance.OS != JalreRio.WkEnvironment.OS_WINDOWS)
                {
                    AddMenueBarItem("", CMDEPage.VISIBLE, m_TopButtons[0].Label, m_TopButtons[0].EventHandler.GetOnClick());
                    AddMenueBarSpace(0.2, 0.1);
                }

                // Each later button gets fresh properties with a left margin of 0, the gap coming
                // from the previous button's right margin; only the last one takes the screen
                // margin on its right.
                for (int iLoop = 1; iLoop < m_TopButtons.Count; iLoop++)
                {
                    wkProps = WkElementProperties.CreateSize(_dScaleX);
                    wkProps.SetBgColorKey(m_GrafikAdapter.WkResources.ActiveColorKey);
                    if (bVertical)
                        wkProps.Margin = new Offset(screenMarginH, 0, screenMarginH, buttonMarginV);
                    else if (iLoop == (m_TopButtons.Count-1))
                        wkProps.Margin = new Offset(0, buttonMarginV, screenMarginH, buttonMarginV);
                    else
                        wkProps.Margin = new Offset(0, buttonMarginV, buttonMarginH, buttonMarginV);
                    if (!JalreRio.WkEnvironment.Instance.IsXForm)
                        wkProps.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSize);
                    else {
                        wkProps.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSizeLarge);
                        wkProps.SetFontFamily(m_GrafikAdapter.WkResources.CustomFont);
                    }
                    wkProps.CornerRadius = m_GrafikAdapter.WkResources.PrimaryCornerRadius;
                    
                    if (m_TopButtons[iLoop].Emphasize == true)
                    {
                        wkProps.emphasized = true;
                        wkProps.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                        wkProps.SetTextColorKey(m_GrafikAdapter.WkResources.TextLightColorKey);
                    }
                    else
                        wkProps.SetTextColorKey(m_GrafikAdapter.WkResources.TextLightColorKey);

                    wkProps.SizeFontToFit = IsSizeToFitRequired(m_TopButtons[iLoop].Label);
                    // In a row every button reuses iUseHeight so the heights match; stacked
                    // buttons are measured one by one.
                    wkProps.SetHeigthPx(bVertical ? m_GrafikAdapter.MeasureButtonHeight(m_TopButtons[iLoop].Label, wkProps) : iUseHeight);
                    AddButton(AutoID, bVertical ? BelowPreviousElement : LocateRightOfPreviousElement, wkProps, m_TopButtons[iLoop].Label, m_TopButtons[iLoop].EventHandler);

                    if (m_TopButtons[iLoop].EventHandler != null && JalreRio.WkEnvironment.Instance.OS != JalreRio.WkEnvironment.OS_WINDOWS)
                    {
                        AddMenueBarItem("", CMDEPage.VISIBLE, m_TopButtons[iLoop].Label, m_TopButtons[iLoop].EventHandler.GetOnClick());
                        AddMenueBarSpace(0.2, 0.1);
                    }
                }
            }
        }

        /// <summary>
        /// True only on XForms and only for a single word on one line, e.g. "OK" gives true while
        /// "Save all" and "Line1\nLine2" give false.
        /// </summary>
        private bool IsSizeToFitRequired(string text) {
            if (!JalreRio.WkEnvironment.Instance.IsXForm)
                return false;
            if (text.Split(' ').Length > 1 || text.Split('\n').Length > 1)
                return false;
            return true;
        }

        /// <summary>
        /// The bar flags are set first, then the header image and the title to its right are added;
        /// SetActionBar is called last to apply the built bar.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
            IWkActionBarStandard ab = m_GrafikAdapter.CreateActionbarStandard(dlgtitel);

            ab.ShowCustomEnabled(true);
            ab.HomeAsUpEnabled(false);
            ab.ShowHomeEnabled(false);
            ab.ShowTitleEnabled(false);
            ab.UseLogoEnabled(false);

            ab.AddDrawable(CWKLNG.NOWKT("appheader.png"), ab.PlaceNotSpecified, null);
            ab.AddText(dlgtitel, ab.RightOFLastElement, WkEnvironment.Instance.PreferredTextSize, null);
            ab.SetActionBar();

        }
        /// <summary>
        /// Adds four labels one pixel high: the first below the previous element, the rest with
        /// LocateSameAsPreviousElement.
        /// </summary>
        public void AddTabulatorenDefault()
        {

            // Portrait widths are 2%, 55%, 2% and 55% of WidthPixels; landscape widths are 2%,
            // 25%, 50% and 75% of HeightPixels. Example: WidthPixels 1080 gives 21, 594, 21 and
            // 594 px.
            if (JalreRio.WkEnvironment.Instance.OrientationPortrait())
            {

                AddLabel(CWKLNG.NOWKT("BLOCK1_SPALTE1"), BelowPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.WidthPixels * 0.02), 1), "", NullWkEventHandler);
                AddLabel(CWKLNG.NOWKT("BLOCK1_SPALTE2"), LocateSameAsPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.WidthPixels * 0.55), 1), "", NullWkEventHandler);
                AddLabel(CWKLNG.NOWKT("BLOCK2_SPALTE1"), LocateSameAsPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.WidthPixels * 0.02), 1), "", NullWkEventHandler);
                AddLabel(CWKLNG.NOWKT("BLOCK2_SPALTE2"), LocateSameAsPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.WidthPixels * 0.55), 1), "", NullWkEventHandler);
            }
            else
            {
                AddLabel(CWKLNG.NOWKT("BLOCK1_SPALTE1"), BelowPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.02), 1), "", NullWkEventHandler);
                AddLabel(CWKLNG.NOWKT("BLOCK1_SPALTE2"), LocateSameAsPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.25), 1), "", NullWkEventHandler);
                AddLabel(CWKLNG.NOWKT("BLOCK2_SPALTE1"), LocateSameAsPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.5), 1), "", NullWkEventHandler);
                AddLabel(CWKLNG.NOWKT("BLOCK2_SPALTE2"), LocateSameAsPreviousElement, WkElementProperties.CreatePx((int)(JalreRio.WkEnvironment.Instance.HeightPixels * 0.75), 1), "", NullWkEventHandler);
            }


        }

    }
}
