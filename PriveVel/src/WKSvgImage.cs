/*
 * Shows an SVG through FFImageLoading's cached SVG view, with fade-in turned off and decoding
 * scaled down to the view's size. Its source is never assigned directly. The constructor that
 * takes a key and the LoadImageFromFile overloads bind Source to a resource-dictionary key through
 * SetDynamicResource, so the picture follows whatever that key holds. Taps and long presses reach
 * the caller through a Command stored on the view and an effect added to Effects.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Interfaces;
using PriveVel.Effects;
using Xamarin.Forms;
using Rectangle = Xamarin.Forms.Rectangle;
using Task = System.Threading.Tasks.Task;

namespace PriveVel
{
    public class WKSvgImage : SvgCachedImage, IWkImage, IWkEventClick
    {
        public WKSvgImage()
        {
            // Both fade flags are cleared so cached and freshly loaded images appear without the
            // fade animation.
            FadeAnimationForCachedImages = false;
            FadeAnimationEnabled = false;
            BitmapOptimizations = true;
            DownsampleToViewSize = true;
        }

        public WKSvgImage(string fileKey) : this()
        {
            // fileKey is a resource key, not a path; Source updates whenever the resource stored
            // under that key changes.
            this.SetDynamicResource(CachedImage.SourceProperty, fileKey);
        }

        public Command LongPressCommand { get; set; }
        public Command ClickCommand { get; set; }

        public virtual void AddClick(EventHandler click)
        {
            if (click == null) return;
            // Only the first non-null handler is wired. Once ClickCommand exists, later calls
            // return without adding a second effect or replacing the handler captured below.
            if (ClickCommand == null)
            {
                ClickCommand = new Command(() => { click?.Invoke(this, System.EventArgs.Empty); });
                var clickEffect = new ClickEffect();
                // The command is attached to this view before the effect is added to Effects.
                ClickEffect.SetCommand(this, ClickCommand);
                Effects.Add(clickEffect);
            }
        }

        public virtual void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            // Same rule as AddClick: the first long-press handler stays in place.
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => { longClick?.Invoke(this, System.EventArgs.Empty); });
                var longpressEffect = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(longpressEffect);
            }
        }

        public int DeleteImgFromContainer(string path, string imgFileName)
        {
            throw new NotImplementedException();
        }

        public virtual int GetIntrinsicHeight()
        {
            throw new NotImplementedException();
        }

        public virtual int GetIntrinsicWidth()
        {
            throw new NotImplementedException();
        }

        public bool LoadImageFromFile(string filename)
        {
            // Returns true as soon as the binding is set; nothing checks that the key resolves to
            // an image.
            this.SetDynamicResource(CachedImage.SourceProperty, filename);
            return true;
        }

        public bool LoadImageFromFile(string path, string imgFileName)
        {
            throw new NotImplementedException();
        }

        public bool LoadImageFromFile(string filename, bool doCache)
        {
            // Binds exactly as the one-argument overload does; doCache plays no part in the
            // binding.
            this.SetDynamicResource(CachedImage.SourceProperty, filename);
            return true;
        }

        public bool LoadImageFromFile(string path, string imgFileName, bool doCache)
        {
            throw new NotImplementedException();
        }

        public virtual long SaveImage(string filename)
        {
            throw new NotImplementedException();
        }

        public virtual long SaveImage(string filename, IWkLineCashe elem)
        {
            throw new NotImplementedException();
        }

        public virtual void SetImage(object image)
        {
            throw new NotImplementedException();
        }

        public virtual byte[] ToByteArr(int limit)
        {
            throw new NotImplementedException();
        }

        public virtual byte[][] ToByteArrBW(out int widthInBytes, out int heightInBytes, double scale,
                                            int contrastLimit)
        {
            throw new NotImplementedException();
        }

        public void Visible(bool visible)
        {
            // Sets IsVisible on the calling thread, without posting to the UI thread.
            IsVisible = visible;
        }
    }
}
