using System.Windows.Input;
using Xamarin.Forms;

namespace PriveVel.Effects
{
    /// <summary>
    /// Forms side of the touch effect: the platform half (TouchEffectDroid, "PriveVel.TouchEffect")
    /// runs the attached command with the TouchType of each touch phase.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);

        public TouchEffect() : base("PriveVel.TouchEffect")
        {
        }

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
    }
}
