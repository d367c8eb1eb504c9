using System.Windows.Input;
using Xamarin.Forms;

namespace PriveVel.Effects
{
    /// <summary>
    /// Forms side of the click effect: the command attached to an element runs when the platform
    /// half (ClickEffectDroid, "PriveVel.ClickEffect") sees a click on it.
    /// </summary>
    public class ClickEffect : RoutingEffect
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(ClickEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(ClickEffect), null);

        public ClickEffect() : base("PriveVel.ClickEffect")
        {
        }

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
    }
}
