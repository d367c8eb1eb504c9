/*
 * Platform effect exported as TouchEffect that forwards the native view's raw touch events to the
 * command from TouchEffect. A down event passes TouchType.Started, up passes Completed, and cancel
 * passes Cancelled; moves and other actions are ignored. Unlike the click and long-press effects,
 * it prefers Container over Control. Every touch is left unhandled so the native view still
 * processes it.
 */
using System.Windows.Input;
using Android.Content;
using Android.Views;
using PriveVel.Droid.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Common = PriveVel.Effects;
using Android.Runtime;

[assembly: ExportEffect(typeof(TouchEffectDroid), "TouchEffect")]
namespace PriveVel.Droid.Effects
{
    public class TouchEffectDroid : PlatformEffect
    {
        bool _attached;

        protected override void OnAttached()
        {
            if (!_attached)
            {
                OnAttachedHelper();
                _attached = true;
            }
        }

        /// <summary>
        /// Container takes precedence; Control is hooked only when Container is null.
        /// </summary>
        void OnAttachedHelper()
        {
            if (Container != null)
            {
                Container.Clickable = true;
                Container.Touch += OnTouch;
                return;
            }

            if (Control != null)
            {
                Control.Clickable = true;
                Control.Touch += OnTouch;
            }
        }

        protected override void OnDetached()
        {
            OnDetachedHelper();
            _attached = false;
        }

        /// <summary>
        /// Unhooks both views, so whichever one OnAttachedHelper chose is released; _attached is
        /// cleared afterwards.
        /// </summary>
        void OnDetachedHelper()
        {
            if (Container != null)
            {
                Container.Touch -= OnTouch;
            }

            if (Control != null)
            {
                Control.Touch -= OnTouch;
            }
        }

        private void OnTouch(object sender, Android.Views.View.TouchEventArgs e)
        {
            // The command is looked up on every event, so changing it on the element applies from
            // the next touch.
            ICommand command = Common.TouchEffect.GetCommand(Element);
            switch (e.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                    command?.Execute(Common.TouchType.Started);
                    break;
                case MotionEventActions.Up:
                    command?.Execute(Common.TouchType.Completed);
                    break;
                case MotionEventActions.Cancel:
                    command?.Execute(Common.TouchType.Cancelled);
                    break;
            }
            // Leaving the event unhandled lets the view's own touch processing, such as click
            // detection, still run.
            e.Handled = false;
        }
    }
}
