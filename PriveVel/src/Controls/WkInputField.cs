/*
 * An input field built around a WkEditText; on the UI thread it sets its height to twice the
 * entry's font size and its corner radius to that size, so a 14-unit font gives a height of 28 and
 * a radius of 14.
 */
using Interfaces;
using PriveVel.Controls;
using PriveVel.Utils;
using Xamarin.Forms;
using Thread = PriveVel.Utils.Thread;

namespace PriveVel.Controls
{
    public class WkInputField : WkBaseInputField<WkEditText>
    {
        public WkInputField(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties elementProperties) : base(elementHandler, name, id, layoutRules, layoutRulesLandscape, elementProperties)
        {
        }

        protected override void UpdateHeightAndCornerRadius()
        {
            Thread.RunOnUiThread(() =>
            {
                HeightRequest = 2.0 * _wkEditText.FontSize;
                CornerRadius = _wkEditText.FontSize;
            });
        }
    }
}
