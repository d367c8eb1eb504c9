// Stand-in for the package Xamarin.Toolkit.Effects (not served): the effect the app adds. It is a
// RoutingEffect: the platform part that shrinks the font to the label's width would resolve it;
// without a platform it does nothing.
using Xamarin.Forms;

namespace Xamarin.Toolkit.Effects
{
    public class LabelSizeFontToFit : RoutingEffect
    {
        public LabelSizeFontToFit() : base("Xamarin.Toolkit.Effects.LabelSizeFontToFitEffect")
        {
        }
    }
}
