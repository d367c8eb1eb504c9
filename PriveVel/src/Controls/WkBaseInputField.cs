/*
 * An abstract PancakeView that wraps an inner input control of type T and forwards most interface
 * calls (text, focus, selection, events, colours) to it. The constructor creates T by reflection
 * and applies the element properties, with fallbacks for size, text size, font, keyboard and
 * colours. Create must then be called to build the visual tree on the UI thread: a RelativeLayout
 * with an SKCanvasView that draws an outline, and the inner control stacked above it. The
 * _wasCreated flag, set by Create, lets later SetTextSize calls ask the subclass to recompute
 * height and corner radius. Most visual changes are queued through Thread.RunOnUiThread.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using PriveVel.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace PriveVel.Controls
{
    public abstract class WkBaseInputField<T> : PancakeView, global::Interfaces.IWkGrafikElement,
        global::Interfaces.IWkHasElementSize, global::Interfaces.IWkHasInput, global::Interfaces.IWkEditText,
        global::Interfaces.IWkHasText, global::Interfaces.IWkHasBgColor, global::Interfaces.IWkSelectable,
        global::Interfaces.IWkEventClick, global::Interfaces.IWkEventTextChanged, global::Interfaces.IWkCreatable
        where T : InputView, Interfaces.IEditText
    {
        /// <summary>
        /// Queues a re-measure and re-layout on the UI thread and returns before either runs.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
                InvalidateLayout();
            });
        }


        /// <summary>
        /// Portrait and landscape rule lists, passed unchanged to the container in
        /// AddElementToView.
        /// </summary>
        private readonly global::Interfaces.LayoutRuleList _layoutRules;
        private readonly global::Interfaces.LayoutRuleList _layoutRulesLandscape;

        private readonly global::Interfaces.WkElementProperties _elementProperties;

        private readonly WkGrafikHandler _grafikHandler;

        /// <summary>
        /// The inner control that receives most forwarded calls; it is built in the constructor.
        /// </summary>
        protected readonly T _wkEditText;

        /// <summary>
        /// Non-empty once SetBgColorKey has received a key; from then on SetBgColor ignores every
        /// call.
        /// </summary>
        private string _bgColorKey;

        /// <summary>
        /// Set at the end of Create's UI-thread action, so SetTextSize calls
        /// UpdateHeightAndCornerRadius only after the view tree exists.
        /// </summary>
        private bool _wasCreated;

        public WkBaseInputField(WkGrafikHandler elementHandler, string name, int id, global::Interfaces.LayoutRuleList layoutRules,
            global::Interfaces.LayoutRuleList layoutRulesLandscape, global::Interfaces.WkElementProperties elementProperties)
        {
            // Only this wrapper gets the prefixed name; the inner control receives the plain name
            // and id 0.
            Name = "WkBaseInputField_" + name;
            Id = id;

            _grafikHandler = elementHandler;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _elementProperties = elementProperties;
            // T needs a public constructor taking these six arguments in this order, or Activator
            // throws at runtime. The inner control gets null properties; this constructor applies
            // them itself afterwards.
            _wkEditText =
                (T) Activator.CreateInstance(typeof(T), elementHandler, name, 0, layoutRules, layoutRulesLandscape, null);
            _wkEditText.HorizontalOptions = LayoutOptions.FillAndExpand;
            _wkEditText.VerticalOptions = LayoutOptions.FillAndExpand;

            if (elementProperties != null)
            {
                // The Inputtype setter forwards to the inner control; without an input type, the
                // plain text keyboard is used.
                if (elementProperties.Inputtype != null)
                {
                    Inputtype = elementProperties.Inputtype;
                }
                else
                {
                    _wkEditText.Keyboard = Keyboard.Text;
                }
            }
            else
            {
                _wkEditText.Keyboard = Keyboard.Text;
            }

            if (elementProperties == null)
            {
                width = -2;
                height = -2;
                SetTextSize(WkLayout.TEXT_SIZE);
            }
            else
            {
                // Only zero or absent sizes fall back to -2; any nonzero value, negative included,
                // is kept as given.
                if (elementProperties.width != 0)
                {
                    width = elementProperties.width;
                }
                else
                {
                    width = -2;
                }

                if (elementProperties.height != 0)
                {
                    height = elementProperties.height;
                }
                else
                {
                    height = -2;
                }

                // Only a positive size is used; 0 or a negative value falls back to
                // WkLayout.TEXT_SIZE. _wasCreated is still false here, so no height update is
                // queued.
                if (elementProperties.TextSize > 0)
                {
                    SetTextSize(elementProperties.TextSize);
                }
                else
                {
                    SetTextSize(WkLayout.TEXT_SIZE);
                }
            }

            // The custom font is applied only when no FontFamily is given, including when
            // properties are null. An empty custom font leaves the inner control's default font.
            if (elementProperties?.FontFamily == null)
            {
                if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                {
                    _wkEditText.FontFamily = XFormsWkResources.Instance.CustomFont;
                }
            }

            if (elementProperties != null)
            {
                // With no FontFamily, this passes the inner control's current family, which may be
                // the custom font set just above.
                _wkEditText.SetTextStyle(
                    elementProperties.FontFamily == null ? _wkEditText.FontFamily : elementProperties.FontFamily,
                    elementProperties.FontStyle);
            }

            if (elementProperties?.Color != null)
            {
                SetTextcolor(elementProperties.Color);
            }

            // These resource colours are applied after the property colour above; the resource
            // text colour is used only when elementProperties.Color is not given. The background colour is set here,
            // before SetBgColorKey runs, because once a key is stored SetBgColor ignores every
            // call.
            SetBgColor(XFormsWkResources.Instance.InputFieldBackgroundColor);
            if (elementProperties?.Color == null)
            {
                SetTextcolor(XFormsWkResources.Instance.InputFieldTextColor);
            }

            // Null keys are passed too; SetBgColorKey returns at once on a null or empty key.
            SetTextColorKey(elementProperties?.TextColorKey);
            SetBgColorKey(elementProperties?.BgColorKey);

            // Copied side by side into a Xamarin Thickness.
            if (elementProperties?.Margin != null)
            {
                Margin = new Thickness(elementProperties.Margin.Left, elementProperties.Margin.Top,
                    elementProperties.Margin.Right, elementProperties.Margin.Bottom);
            }
        }

        /// <summary>
        /// Subclass hook, run on the UI thread from Create and from SetTextSize after creation; the
        /// CornerRadius it sets is read by the paint handler.
        /// </summary>
        protected abstract void UpdateHeightAndCornerRadius();

        /// <summary>
        /// Builds the tree asynchronously, so the content does not exist yet when this method
        /// returns.
        /// </summary>
        public void Create()
        {
            PriveVel.Utils.Thread.RunOnUiThread(new Action(() =>
            {
                HorizontalOptions = LayoutOptions.FillAndExpand;

                UpdateHeightAndCornerRadius();

                Padding = 0;
                HasShadow = false;

                var grid = new RelativeLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Added to the layout before the inner control, so it is drawn beneath it; both
                // are sized to the full layout by the constraints.
                var canvasView = new SKCanvasView()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                canvasView.PaintSurface += SkCanvas_PaintSurface;

                grid.Children.Add(canvasView,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => p.Height));

                // A horizontal inset of 6 keeps the text clear of the drawn outline.
                _wkEditText.Margin = new Thickness(6, 0);

                grid.Children.Add(_wkEditText,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => p.Height));

                Content = grid;
                _wasCreated = true;
                
            }));
        }

        /// <summary>
        /// Draws a blurred black stroke. The rectangle reaches 100 pixels past the right and bottom
        /// edges, so only the top and left edges fall inside the surface.
        /// </summary>
        private void SkCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            var canvas = e.Surface.Canvas;

            var height = info.Height;
            var width = info.Width;

            canvas.Clear();
            using (var paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.Color = Color.Black.ToSKColor();
                paint.StrokeWidth = 5f;
                paint.MaskFilter = SKMaskFilter.CreateBlur(SKBlurStyle.Normal, 5);

                // The corner radius is scaled from device-independent units to pixels, because the
                // canvas surface is measured in pixels; for example, TopLeft 10 at density 2.5
                // gives 25 px.
                var r = (float)(CornerRadius.TopLeft * DeviceDisplay.MainDisplayInfo.Density);

                canvas.DrawRoundRect(0,0, width + 100, height + 100, r, r, paint);
            }
        }


        /// <summary>
        /// False when there is no inner control.
        /// </summary>
        public bool OnTextChangedAdded => _wkEditText?.OnTextChangedAdded ?? false;
        public global::Interfaces.FktDrawNext DrawNext { get; set; }
        public int Id { get; set; }
        public string Name { get; internal set; }
        public bool IsMinimized => false;
        public global::Interfaces.IWkGrafikElement NextFocusableElement => _wkEditText?.NextFocusableElement;
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }
        /// <summary>
        /// Get-only; both sizes are assigned only in the constructor.
        /// </summary>
        public int width { get; }
        public int height { get; }

        /// <summary>
        /// Write-only; forwarded to the inner control when one exists.
        /// </summary>
        public global::Interfaces.IWkInputType Inputtype
        {
            set
            {
                if (_wkEditText != null)
                {
                    _wkEditText.Inputtype = value;
                }
            }
        }

        public string Text
        {
            get => _wkEditText?.Text;
            set
            {
                if (_wkEditText != null)
                {
                    _wkEditText.Text = value;
                }
            }
        }

        public void AddOnTextChanged(EventHandler onTextChanged)
        {
            _wkEditText?.AddOnTextChanged(onTextChanged);
        }

        public void AddElementToView(global::Interfaces.IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        public void Visible(bool visible)
        {
            // The visibility change is queued on the UI thread, not applied at once.
            PriveVel.Utils.Thread.RunOnUiThread(new Action(() => IsVisible = visible));
        }

        public void Minimized(bool minimized)
        {
            // Minimizing hides the field; restoring shows it again.
            Visible(!minimized);
        }

        public void SetNextFocus(global::Interfaces.IWkGrafikElement element)
        {
            _wkEditText?.SetNextFocus(element);
        }

        public void DoFocus(int iInputMethod)
        {
            _wkEditText?.DoFocus(iInputMethod);
        }

        public void ClearFocus()
        {
            // The inner control loses focus at once on the calling thread; the wrapper's own
            // Unfocus is queued on the UI thread.
            _wkEditText?.Unfocus();
            PriveVel.Utils.Thread.RunOnUiThread(new Action(Unfocus));
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            _wkEditText?.SetOnFocus(evh, unfocusEvh);
        }

        public object GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Looks up "MAINLAYOUT" through the handler and raises this view to the top of its
        /// z-order; does nothing if that element is not a RelativeLayout.
        /// </summary>
        public void BringtoFront()
        {
            (_grafikHandler?.Get("MAINLAYOUT") as RelativeLayout)?.RaiseChild(this);
        }

        public void SetNightMode(bool night)
        {
        }

        public void SetEnabled(bool enabled)
        {
            _wkEditText?.SetEnabled(enabled);
        }

        public void RemoveAllEvents()
        {
            _wkEditText?.RemoveAllEvents();
        }

        /// <summary>
        /// Only the inner control is disposed; the canvas and its paint handler stay attached.
        /// </summary>
        public void Dispose()
        {
            _wkEditText?.Dispose();
        }

        public void DispatchKeyEvent(int mode)
        {
            _wkEditText?.DispatchKeyEvent(mode);
        }

        public void Append(string text)
        {
            _wkEditText?.Append(text);
        }

        public void SetTextcolor(global::Interfaces.IWkColor color)
        {
            _wkEditText?.SetTextcolor(color);
        }

        public void SetTextColorKey(string key)
        {
            _wkEditText?.SetTextColorKey(key);
        }

        /// <summary>
        /// The inner size changes at once; after Create, the subclass also recomputes height and
        /// corner radius on the UI thread.
        /// </summary>
        public void SetTextSize(int textsize)
        {
            _wkEditText?.SetTextSize(textsize);

            if (_wasCreated)
            {
                PriveVel.Utils.Thread.RunOnUiThread(new Action(UpdateHeightAndCornerRadius));
            }
        }


        public void SetBgColor(global::Interfaces.IWkColor bgColor)
        {
            // The key check comes first, so a stored key blocks even non-null colours.
            if (!string.IsNullOrEmpty(_bgColorKey)) return;
            if (bgColor == null) return;
            // The colour is converted inside the queued action, so ToXFColor runs on the UI
            // thread.
            PriveVel.Utils.Thread.RunOnUiThread(new Action(() => BackgroundColor = bgColor.ToXFColor()));
        }

        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            _bgColorKey = key;
            // A dynamic resource binding that follows later changes to the resource stored under
            // this key.
            SetDynamicResource(BackgroundColorProperty, key);
        }

        public void SelectAll()
        {
            _wkEditText?.SelectAll();
        }

        public void SetSelection(int index)
        {
            _wkEditText?.SetSelection(index);
        }

        public void SetSelection(int start, int stop)
        {
            _wkEditText?.SetSelection(start, stop);
        }

        public void AddClick(EventHandler click)
        {
            _wkEditText?.AddClick(click);
        }

        public void AddLongClick(EventHandler longClick)
        {
            _wkEditText?.AddLongClick(longClick);
        }
    }
}
