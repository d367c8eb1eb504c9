/*
 * Builds a list-row style element on a RelativeLayout: an optional icon, a spacer label, an
 * optional headline to its right, and a two-column grid of captions and data values below. Create
 * reads Image, Headline, Text, m_MultiLineLabels and m_dataItem once and adds the children. Those
 * properties must therefore be set before it is called, and later changes to them are not shown.
 * The constructor settles the size values and applies a background resource key when one is given;
 * SetBgColor then yields to that key. Click and long-press handlers reach the caller through
 * Commands attached by effects.
 */
using System;
using System.Text;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel
{
	public class WkMultiLine : RelativeLayout, IWkMultiLine, IWkHasText, IWkHasBgColor, IWkCreatable, IWkGrafikElement, IWkHasElementSize, IWkEventClick
	{
		private readonly LayoutRuleList _layoutRules;
		private readonly LayoutRuleList _layoutRulesLandscape;
		private readonly WkGrafikHandler _wkElementHandler;

		private Image _imageView;
		private WkElementProperties mWkElementProperties;

        private EventHandler _longClick = null;
        private EventHandler _shortClick = null;
        private EventHandler mOnFocusEvh = null;
        private EventHandler mOnUnfocusEvh = null;

		public WkMultiLine(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
						   LayoutRuleList layoutRulesLandscape, WkElementProperties size)
		{
			Name = name;
			Id = id;
			_layoutRules = layoutRules;
			_layoutRulesLandscape = layoutRulesLandscape;
			_wkElementHandler = elementHandler;
			mWkElementProperties = size;
			_imageView = null;
			// Without properties both sizes are -2, and each non-positive dimension also becomes
			// -2. For example, width 120 with height 0 gives width 120 and height -2.
			if (size == null)
			{
				width = -2;
				height = -2;
			}
			else
			{
				if (size.width > 0)
				{
					this.width = size.width;
				}
				else
				{
					this.width = -2;
				}
				if (size.height > 0)
				{
					this.height = size.height;
				}
				else
				{
					this.height = -2;
				}
			}

			Padding = new Thickness(WkLayout.PADDING);

			// A null or empty key leaves the background unchanged; see SetBgColorKey.
			SetBgColorKey(mWkElementProperties?.BgColorKey);
			SetTextColorKey(mWkElementProperties?.TextColorKey);
		}

		public int width { get; }

		public int height { get; }

		public FktDrawNext DrawNext { get; set; }

		public string Name { get; }

		public string Headline { get; set; }

		public string Text { get; set; }

		public IWkImage Image { get; set; }

		public IWkDataItem m_dataItem { get; set; }

		public string[] m_MultiLineLabels { get; set; }

		public IWkGrafikElement NextFocusableElement { get; private set; }

		public bool IsMinimized => false;
		public bool Activated { get; set; }
		public object ReferencingObject { get; set; }

		public int Id { get; set; }

        public Command LongPressCommand { get; set; }

        public Command ShortPressCommand { get; set; }


        public void AddClick(EventHandler click)
        {
            if (click == null) return;
            // Stored on every call. The command is built once and reads _shortClick when it runs,
            // so a later call swaps the handler without adding a second effect.
            this._shortClick = click;
            if (ShortPressCommand == null)
            {
                ShortPressCommand = new Command(() => { _shortClick?.Invoke(this, System.EventArgs.Empty); });
                var clickEffect = new ClickEffect();
                ClickEffect.SetCommand(this, ShortPressCommand);
                Effects.Add(clickEffect);
            }

        }

        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            // Same pattern as AddClick: the handler is replaced on each call, and the command and
            // effect are created only while LongPressCommand is null.
            this._longClick = longClick;
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => { _longClick?.Invoke(this, System.EventArgs.Empty); });
                var longpressEffect = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(longpressEffect);
            }
        }

        public void AddElementToView(IWkHasAddView sender)
		{
			sender.AddView(this, _layoutRules, _layoutRulesLandscape);
		}

		public void BringtoFront()
		{
			(_wkElementHandler?.Get($"{CWKLNG.NOWKT("MAINLAYOUT")}") as RelativeLayout)?.RaiseChild(this);
		}


		public void ClearFocus()
		{
			Thread.RunOnUiThread(Unfocus);
		}


		public void Dispose()
		{
            // Only the click and long-press handlers are released; effects and children stay in
            // place.
            RemoveAllEvents();
		}

		public void DoFocus(int iInputMethod)
		{
			Thread.RunOnUiThread(() => { Focus(); });
		}


		public object GetParent()
		{
			return Parent;
		}

		public void InvalidateThis()
		{
			Thread.RunOnUiThread(() =>
			{
				InvalidateMeasure();
				// Layout is invalidated as well as measure so the children are placed again by
				// their relative constraints.
				InvalidateLayout();
			});
		}

		public void Minimized(bool minimized)
		{
			throw new WkNotImplementedException(CWKLNG.NOWKT("WkMultiLine - Minimized not tested"));
		}

		public void RemoveAllEvents()
		{
            // Each command is nulled only when its handler was set. The focus handlers stored by
            // SetOnFocus are left as they are.
            if (_longClick != null)
            {
                _longClick = null;
                this.LongPressCommand = null;
            }

            if (_shortClick != null)
            {
                _shortClick = null;
                this.ShortPressCommand = null;
            }


        }

		public void SetEnabled(bool enabled)
		{
			Thread.RunOnUiThread(() => { IsEnabled = enabled; });
		}

		public void SetNextFocus(IWkGrafikElement element)
		{
			NextFocusableElement = element;
		}

        public void SetNightMode(bool night)
        {
        }

		public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
		{
            mOnFocusEvh = evh;
            mOnUnfocusEvh = unfocusEvh;

		}

		public void Visible(bool visible)
		{
			Thread.RunOnUiThread(() =>
			{
				IsVisible = visible;
				if (visible)
				{
					if (WkDisplayMode.NightMode(this))
					{
						SetNightMode(true);
					}
				}

				// IsEnabled follows visibility, so hiding disables the element and showing enables
				// it again, even after SetEnabled(false).
				IsEnabled = visible;
			});
		}

		public void Append(string text)
		{
			// Append("a") on a null Text gives "a"; a further Append("b") gives "ab".
			if (Text == null)
			{
				Text = text;
			}
			else
			{
				Text += text;
			}
		}

		public void Create()
		{
			// Ids stay -1 until a part is created and then get a positive value from
			// WkGrafikHandler.NextId. Later steps only test them for > 0 to know which parts
			// exist.
			int imageId = -1;
			int headlineId = -1;
			int textId = -1;

			if (Image != null)
			{
				// Image must be a Xamarin.Forms Image for this cast to succeed.
				_imageView = (Image)Image;

				if (imageId <= 0)
				{
					imageId = WkGrafikHandler.NextId();
				}

				try
				{
					_imageView.VerticalOptions = LayoutOptions.Center;
					// The icon gets no x or y constraint and a square size of PreferredIconSize.
					Children.Add(_imageView, null, null, Constraint.Constant(WkEnvironment.Instance.PreferredIconSize),
								 Constraint.Constant(WkEnvironment.Instance.PreferredIconSize));
				}
				catch (Exception ex)
				{
					ex.ToString();
				}
			}

			// haveHeadline is always true, so the spacer label is always created and textId is
			// positive in every later check.
			var haveHeadline = true;

			Label textLabel = null;

			if (haveHeadline)
			{
				textLabel = new Label
				{
					BackgroundColor = Color.Transparent
				};
				// The spacer's text is only blank lines: one break when Headline or Text is null,
				// two when both are set. Text has no other effect on the row.
				if (Headline == null || Text == null)
				{
					textLabel.Text = CWKLNG.NOWKT(" \n ");
				}
				else
				{
					textLabel.Text = CWKLNG.NOWKT(" \n \n ");
				}

				textLabel.FontSize = WkEnvironment.Instance.PreferredTextSizeSmall;

				textId = WkGrafikHandler.NextId();

				// With an icon, the spacer's x is the icon's width; without one, the spacer has no
				// x constraint.
				if (_imageView != null)
					Children.Add(
						textLabel,
						Constraint.RelativeToView(
							_imageView,
							(parent, sibling) => { return _imageView.Width; }),
						Constraint.Constant(0),
						null,
						null
					);
				else
				{
					Children.Add(textLabel, null, Constraint.Constant(0), null, null);
				}
			}

			Label headlineLabel = null;
			if (!string.IsNullOrEmpty(Headline))
			{
				headlineLabel = new Label
				{
					BackgroundColor = Color.Transparent
				};

				headlineLabel.Text = Headline;

				headlineLabel.FontSize = WkEnvironment.Instance.PreferredTextSizeSmall;
				// The custom font, when one is configured, is applied only to the headline.
				if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
				{
					headlineLabel.FontFamily = XFormsWkResources.Instance.CustomFont;
				}

				headlineId = WkGrafikHandler.NextId();

				// The headline starts where the spacer ends, at the spacer's X plus its Width.
				var x = Constraint.Constant(0);

				if (textId > 0)
				{
					x = Constraint.RelativeToView(
						textLabel,
						(parent, sibling) => { return sibling.Width + sibling.X; });
				}
				else
				{
					x = Constraint.RelativeToView(
						textLabel,
						(parent, sibling) => { return sibling.Width + sibling.X; }
					);
				}

				Children.Add(headlineLabel, x, Constraint.Constant(0), null, null);
			}

			if (m_MultiLineLabels != null && m_MultiLineLabels.Length > 0)
			{
				Grid multiLineLabels = new Grid();
				string[] propertyNames = null;
				// Without a data item the grid holds captions only.
				if (m_dataItem != null)
				{
					propertyNames = m_dataItem.GetColumnNames();

				}
				for (var i = 0; i < m_MultiLineLabels.Length; i++)
				{
					var key = new Label
					{
						BackgroundColor = Color.Transparent
					};

					var keylabel = key;
					keylabel.Text = m_MultiLineLabels[i];

					multiLineLabels.Children.Add(keylabel, 0, i);

					if (propertyNames != null)
					{
						// A value is added only for rows with a matching column name. For example,
						// 3 captions against 2 column names fill rows 0 and 1 with values and
						// leave row 2 with its caption alone.
						if (propertyNames.Length > i)
						{
							var value = new Label();

							// The value is looked up by column name from the data item, not by the
							// caption text.
							value.Text = m_dataItem.GetString(propertyNames[i]);
							multiLineLabels.Children.Add(value, 1, i);
						}
					}
				}

				// The grid sits below the headline when there is one, otherwise at y 0, and to the
				// right of the spacer label.
				Constraint x = Constraint.Constant(0), y = Constraint.Constant(0);
				if (headlineId > 0)
				{
					y = Constraint.RelativeToView(
						headlineLabel,
						(parent, sibling) => { return sibling.Height + sibling.Y; });
				}

				if (textId > 0)
				{
					x = Constraint.RelativeToView(
						textLabel,
						(parent, sibling) => { return sibling.Width + sibling.X; }
					);
				}
				else if (imageId > 0)
				{
					x = Constraint.RelativeToView(
						_imageView,
						(parent, sibling) => { return sibling.Width + sibling.X; }
					);
				}

				// The grid width is 40% of WidthPixels, for example 432 when WidthPixels is 1080.
				Children.Add(multiLineLabels, x, y,
							 Constraint.Constant(WkEnvironment.Instance.WidthPixels * 0.4), null);
			}
		}

		public void SetBgColor(IWkColor bgColor)
		{
			// A set BgColorKey takes precedence: the fixed color is ignored so the dynamic
			// resource binding stays in place.
			if (!string.IsNullOrEmpty(mWkElementProperties?.BgColorKey))
				return;

			this.BackgroundColor = bgColor.ToXFColor();
		}

		public void SetText(string text)
		{
		}

		public void SetTextcolor(IWkColor color)
		{
		}

		public void SetTextSize(int textsize)
		{
		}

		public void SetTextColorKey(string key)
		{
		}

		public void SetBgColorKey(string key)
		{
			if (string.IsNullOrEmpty(key))
				return;

			// Binds BackgroundColor to the resource so the background follows later changes to
			// that key.
			this.SetDynamicResource(VisualElement.BackgroundColorProperty, key);
		}
	}
}
