/*
 * Single-line input field whose inner edit text is put into password mode when constructed;
 * everything else comes from WkInputField.
 */
using Interfaces;
using PriveVel.Controls.Ancillary;

namespace PriveVel.Controls
{
    public class WkPassword : WkInputField
    {
        public WkPassword(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties elementProperties) : base(elementHandler, name,
            id, layoutRules, layoutRulesLandscape, elementProperties)
        {
            _wkEditText.IsPassword = true;
        }
    }
}
