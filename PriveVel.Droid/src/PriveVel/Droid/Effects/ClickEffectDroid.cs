/*
 * Xamarin.Forms platform effect, exported as ClickEffect in the PriveVel group, that makes the
 * native view clickable and runs the command attached through ClickEffect on each click. It hooks
 * Control when there is one and otherwise Container. The _attached flag keeps repeated attach or
 * detach calls from adding or removing the handler twice.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PriveVel.Effects;
using PriveVel.Droid.Effects;

[assembly: ResolutionGroupName("PriveVel")]
[assembly: ExportEffect(typeof(ClickEffectDroid), "ClickEffect")]
namespace PriveVel.Droid.Effects
{
    public class ClickEffectDroid : PlatformEffect
    {
        private bool _attached;

        public static void Initialize()
        {
        }

        protected override void OnAttached()
        {
            if (!_attached)
            {
                if (Control != null)
                {
                    Control.Clickable = true;
                    Control.Click += ControlOnClick;
                }
                else
                {
                    Container.Clickable = true;
                    Container.Click += ControlOnClick;
                }
                _attached = true;
            }
        }

        /// <summary>
        /// Command and parameter are read from the element at click time, so later changes to the
        /// attached properties take effect; without a command the click is ignored.
        /// </summary>
        void ControlOnClick(object sender, EventArgs e)
        {
            ICommand command = ClickEffect.GetCommand(Element);
            if (command != null)
                command.Execute(ClickEffect.GetCommandParameter(Element));
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                // Uses the same Control-or-Container test as OnAttached, so the handler is removed
                // from the view it was added to as long as Control has not changed in between.
                if (Control != null)
                {
                    Control.Click -= ControlOnClick;
                }
                else
                {
                    Container.Click -= ControlOnClick;
                }
                _attached = false;
            }
        }
    }
}
