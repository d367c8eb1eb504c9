/*
 * Platform effect exported as LongPressedEffect that makes the native view long-clickable and runs
 * LongPressedEffect's command with its parameter on each long press. Like the click effect, it
 * prefers Control and falls back to Container. Any exception while hooking or unhooking is written
 * to the console and swallowed. _attached is updated even then, so a failed attach is not retried.
 */
using System;
using System.Windows.Input;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PriveVel.Effects;
using PriveVel.Droid.Effects;

[assembly: ExportEffect(typeof(LongPressedEffectDroid), "LongPressedEffect")]
namespace PriveVel.Droid.Effects
{
    public class LongPressedEffectDroid : PlatformEffect
    {
        private bool _attached;

        public static void Initialize()
        {
        }

        protected override void OnAttached()
        {
            if (!_attached)
            {
                try
                {
                    if (Control != null)
                    {
                        Control.LongClickable = true;
                        Control.LongClick += OnControlLongClick;
                    }
                    else
                    {
                        Container.LongClickable = true;
                        Container.LongClick += OnControlLongClick;
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                _attached = true;
            }
        }

        /// <summary>
        /// Command and parameter are read from the element at each long press; without a command
        /// nothing runs.
        /// </summary>
        void OnControlLongClick(object sender, Android.Views.View.LongClickEventArgs e)
        {
            ICommand command = LongPressedEffect.GetCommand(Element);
            if (command != null)
                command.Execute(LongPressedEffect.GetCommandParameter(Element));
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                try
                {
                    if (Control != null)
                    {
                        // Detaching also switches long-clicking off again on the view it hooked.
                        Control.LongClickable = false;
                        Control.LongClick -= OnControlLongClick;
                    }
                    else
                    {
                        Container.LongClickable = false;
                        Container.LongClick -= OnControlLongClick;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                _attached = false;
            }
        }
    }
}
