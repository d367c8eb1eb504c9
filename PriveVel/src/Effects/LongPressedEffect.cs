using System.Windows.Input;
using Xamarin.Forms;

namespace PriveVel.Effects
{
    /// <summary>
    /// Forms side of the long-press effect: the command attached to an element runs when the platform
    /// half (LongPressedEffectDroid, "PriveVel.LongPressedEffect") sees a long press on it.
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), null);

        public LongPressedEffect() : base("PriveVel.LongPressedEffect")
        {
        }

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
    }
}
