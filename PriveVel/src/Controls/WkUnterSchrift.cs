/*
 * Drawing surface built on WkDrawable: a semi-transparent pad in the app's secondary color that
 * exposes a point cache. LineCashe holds points and lineIdx an index into them; Clear rewinds that
 * index and asks for a redraw through InvalidateAction.
 */
using Interfaces;
using System;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel.Controls
{
    public class WkUnterSchrift : WkDrawable, IWkLineCashe
    {
        public const int BufferSize = 1024;
        private const double OpacityValue = 0.64;

        public WkUnterSchrift(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size) :
            base(elementHandler, name, id, layoutRules, layoutRulesLandscape, size)
        {
            // With no element properties, the surface takes the full screen size in pixels, set
            // after the base constructor has run.
            if (size == null)
            {
                width = WkEnvironment.Instance.WidthPixels;
                height = WkEnvironment.Instance.HeightPixels;
            }

            // TryGetValue leaves the background unchanged when the key is missing. The stored
            // value is cast to Color, so a resource of another type would throw.
            if (Xamarin.Forms.Application.Current.Resources.TryGetValue(XFormsWkResources.Instance.SecondaryColorKey, out var color))
            {
                BackgroundColor = (Color)color;
            }
            Opacity = OpacityValue;
        }

        public double scale { get; set; }
        public IntPointXY[] LineCashe { get; set; }
        public int lineIdx { get; set; }
        public Action InvalidateAction { get; set; }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;
                if (visible)
                {
                    // Night mode is applied only when the surface becomes visible; hiding it
                    // changes nothing else.
                    if (WkDisplayMode.NightMode(this))
                    {
                        SetNightMode(true);
                    }
                }
            });
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkUnterschrift - Minimized not implemented"));
        }

        /// <summary>
        /// Only the index is reset and the array is kept for reuse. InvalidateAction, when set,
        /// triggers the redraw.
        /// </summary>
        public void Clear()
        {
            lineIdx = 0;
            InvalidateAction?.Invoke();
        }
    }
}
