/*
 * Multiline text input that reuses the base input field and only overrides how its height and
 * corner radius are derived, sizing it for MaxLines lines of the current font.
 */
using Interfaces;
using Xamarin.Forms;
using PriveVel.Controls.Ancillary;
using PriveVel.Utils;

namespace PriveVel.Controls
{
    public class WkMultilineInputField : WkBaseInputField<WkMultilineEditText>
    {
        private const int MaxLines = 10;

        public WkMultilineInputField(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties elementProperties) : base(elementHandler, name,
            id, layoutRules, layoutRulesLandscape, elementProperties)
        {
        }

        
        /// <summary>
        /// Height is MaxLines × FontSize + 10 and the radius is half that, capped at 10; for
        /// example FontSize 14 gives 150 and radius 10.
        /// </summary>
        protected override void UpdateHeightAndCornerRadius()
        {
            double heightRequest = MaxLines * _wkEditText.FontSize + 10;
            double cornerRadius = heightRequest/2 > 10 
                      ? 10 
                      : heightRequest/2;

            Thread.RunOnUiThread(() =>
            {
                HeightRequest = heightRequest;
                CornerRadius = cornerRadius;
            });
        }
    }
}
