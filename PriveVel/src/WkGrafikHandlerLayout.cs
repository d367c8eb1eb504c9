using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Interfaces;
using PageBase;
using JalreRio;
using PriveVel.Controls;
using PriveVel.Interfaces;
using PriveVel.Utils;
using Xamarin.Forms;

/**
 * @class WkGrafikHandlerLayout
 * @brief Handles Layout and elements in layout for the Graphical function of the application layer
 */
namespace PriveVel
{
	public class WkGrafikHandler : IWkHasAddView
	{
		/// <summary>
		/// Pool ids start at ID_BASE, so they stay clear of the 1000000-based ids that ToId builds
		/// for "§§" names.
		/// </summary>
		private const int ID_BASE = 100000001;

		private readonly Hashtable m_Container;
		private readonly Hashtable m_ElementIDs;
		private readonly Hashtable m_EventContainer;

		/// <summary>
		/// id for the next object
		/// </summary>
		private static int m_id = ID_BASE;

		private static readonly object semaphore = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="WkGrafikHandler" /> class.
		/// </summary>
		public WkGrafikHandler()
		{
			m_Container = new Hashtable();
			m_ElementIDs = new Hashtable();
			m_EventContainer = new Hashtable();
			// m_id is static, so creating any handler restarts the shared id pool for all
			// handlers.
			m_id = ID_BASE;
		}

		/// <summary>
		/// Get or Set the layout which is used in the page
		/// </summary>
		/// <value>The main layout of the page.</value>
		private WkLayout GrafikLayout { get; set; }

		// Remember the menüEntris when not layout av lost
		private WkMenueBar _menueBar;

		/// <summary>
		/// gets the menü bar we need in case the layout is used before initialized
		/// </summary>
		private WkMenueBar Menu => GrafikLayout?.MenueBar ?? _menueBar;

		/// <summary>
		/// Adds a view to the main Layout
		/// </summary>
		/// <param name="element">Element.</param>
		/// <param name="layoutRules">layoutRulesPortrait</param>
		/// <param name="layoutRulesLandscape"></param>
		public void AddView(IWkGrafikElement element, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape)
		{
			try
			{
				var layoutParams = new WkLayoutParams((View)element, element.width, element.height);
				// Landscape rules win only when they are given and the device is not in portrait.
				// Otherwise the portrait rules are used, and if both are null the view is added
				// with no rules.
				if (layoutRulesLandscape != null && !WkEnvironment.Instance.OrientationPortrait())
				{
					for (int i = 0; i < layoutRulesLandscape.Count; i++)
					{
						// A parentId of zero or less means the rule is relative to the parent
						// layout, which is passed as null. A positive id must already be
						// registered in m_ElementIDs, so the referenced element has to be added
						// before this one.
						if (layoutRulesLandscape[i].parentId > 0)
							layoutParams.AddRule(layoutRulesLandscape[i].layoutRule, GetViewFromId(layoutRulesLandscape[i].parentId));
						else
							layoutParams.AddRule(layoutRulesLandscape[i].layoutRule, null);
					}
				}
				else if (layoutRules != null)
				{
					for (int i = 0; i < layoutRules.Count; i++)
					{
						if (layoutRules[i].parentId > 0)
							layoutParams.AddRule(layoutRules[i].layoutRule, GetViewFromId(layoutRules[i].parentId));
						else
							layoutParams.AddRule(layoutRules[i].layoutRule, null);
					}
				}

				// Every failure here, including a null GrafikLayout or an element that is not a
				// View, is logged and flushed. Nothing is thrown to the caller.
				GrafikLayout.AddView((View)element, layoutParams);
			}
			catch (Exception ex)
			{
				WkEnvironment.Instance.Logger.error("WkGrafikHandler.AddView " + element.Name + "|" + ex);
				WkEnvironment.Instance.Logger.Flush();
			}
		}

		/// <summary>
		/// Gets fired when the visibility of a menu bar item changes
		/// </summary>
		public event Action MenuBarItemVisibleChanged;

		/// <summary>
		/// Clears the container.
		/// </summary>
		public void ClearContainer()
		{
			// m_EventContainer and m_ElementIDs are guarded by the same m_Container lock.
			lock (m_Container.SyncRoot)
			{
				foreach (DictionaryEntry de in m_EventContainer)
				{
					IWkGrafikElement element = (IWkGrafikElement)de.Key;
					WkEventHandler eventHandler = (WkEventHandler)de.Value;
					// Events are removed from each element before the maps are cleared. Once the
					// maps are cleared, the handler no longer holds a reference to the elements.
					element.RemoveAllEvents();
				}

				m_ElementIDs.Clear();
				m_Container.Clear();
				m_EventContainer.Clear();
				prevElement = null;
			}

			// The pool is restarted after the maps are cleared, so ids given out after this can
			// repeat earlier ones.
			m_id = ID_BASE;
		}

		/// <summary>
		/// Creates the layout.
		/// </summary>
		/// <param name="ScrollLayout">if set to <c>true</c> [scroll layout].</param>
		/// <param name="ga">Ga.</param>
		/// <returns></returns>
		public object CreateLayout(bool ScrollLayout, XFormsGrafikAdapter ga)
		{
			GrafikLayout = WkLayout.Create(ScrollLayout, ga);

			// The layout is registered by its id, so layout rules can name the main layout as a
			// parent.
			if (!m_ElementIDs.ContainsKey(GrafikLayout.Id))
				m_ElementIDs.Add(GrafikLayout.Id, GrafikLayout);

			return GrafikLayout;
		}

		/// <summary>
		/// Scrolls to end.
		/// </summary>
		public void ScrollToEnd()
		{
			GrafikLayout.ScrollToEnd();
		}

		/// <summary>
		/// Next identifier.
		/// </summary>
		/// <returns></returns>
		public static int NextId()
		{
			lock (semaphore)
			{
				// The lock keeps concurrent callers from getting the same id. Callers still share
				// one counter across all handlers.
				return m_id++;
			}
		}

		// Force the Layout onto foregrond
		// Necessary if we have more than 1 native Control, 
		// like the Webcontrol and the Progressbar
		// If this is not done, both will drawn randomely
		/// <summary>
		/// Bringtoes the front.
		/// </summary>
		public void BringToFront()
		{
			if (GrafikLayout != null)
			{
				PriveVel.Utils.Thread.RunOnUiThread(() => { GrafikLayout.BringtoFront(); });
			}
		}

		/// <summary>
		/// Requests the invalidate.
		/// </summary>
		public void RequestInvalidate()
		{
			GrafikLayout?.InvalidateThis();
		}

		/// <summary>
		/// Sets the background from shape.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="shapeName">Name of the shape.</param>
		/// <param name="props">The properties.</param>
		/// <returns></returns>
		public static bool SetBackgroundFromShape(object element, string shapeName, WkElementProperties props)
		{
			if (element == null || string.IsNullOrEmpty(shapeName))
				return false;
			if (!(element is View))
				return false;

			return true;
		}

		/// <summary>
		/// Creates the menue element.
		/// </summary>
		/// <param name="imgFileName">Name of the img file.</param>
		/// <param name="visible"></param>
		/// <returns>IWkMenueElement.</returns>
		public IWkMenueElement CreateMenueElement(string imgFileName, bool visible)
		{
			// Create Icon from file
			var p = WkElementProperties.CreateSizePx(WkLayout.SIZE_IMG_W, WkLayout.SIZE_IMG_H);
			// The item reports changes to its visibility through OnMenuBarItemVisibleChanged,
			// which raises MenuBarItemVisibleChanged.
			var layoutparams = new WkToolbarItem(visible, OnMenuBarItemVisibleChanged)
			{
				Name = imgFileName,
				Order = ToolbarItemOrder.Secondary,
				IconImageSource = FileImageCustomSource.FromFile(string.Empty, imgFileName, p.width, true)
			};
			return layoutparams;
		}

		/// <summary>
		/// Creates the text menue element.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="visible"></param>
		/// <param name="width">The width.</param>
		/// <returns>IWkMenueElement.</returns>
		public IWkMenueElement CreateTextMenueElement(string text, bool visible, int width)
		{
			return CreateMenueElement(string.Empty, visible);
		}

		/// <summary>
		/// Creates the space icon.
		/// </summary>
		/// <param name="w">The w.</param>
		/// <param name="h">The h.</param>
		/// <returns>IWkMenueElement.</returns>
		public IWkMenueElement CreateSpaceIcon(int w, int h)
		{
			return null;
		}

		/// <summary>
		/// Creates the space icon by a fraction of standard icon size
		/// </summary>
		/// <param name="frac_w">Fraction of the standard icon width.</param>
		/// <param name="frac_h">Fraction of the standard icon height.</param>
		/// <returns>
		/// IWkMenueElement.
		/// </returns>
		public IWkMenueElement CreateSpaceIcon(float frac_w, float frac_h)
		{
			// Create space icon
			var w = (int)(WkLayout.SIZE_IMG_W * frac_w);
			// Fractions scale the standard icon size. For example, a fraction of 0.5 on a width of
			// 48 gives 24. The result is truncated toward zero.
			var h = (int)(WkLayout.SIZE_IMG_H * frac_h);
			return CreateSpaceIcon(w, h);
		}

		/// <summary>
		/// Redraws the container for Frames
		/// </summary>
		public void RedrawContainer()
		{
			lock (m_Container.SyncRoot)
			{
				// The elements are drawn again in Hashtable order, which is not the order in which
				// they were added.
				foreach (DictionaryEntry de in m_Container)
				{
					var key = (string)de.Key;
					((IWkGrafikElement)m_Container[key]).AddElementToView(this);
				}
			}
		}

		/// <summary>
		/// Resets the drawn state.
		/// </summary>
		/// <param name="scrollLayout">Scroll Layout</param>
		/// <param name="isTabHost">if set to <c>true</c> [is tab host].</param>
		/// <param name="grafikAdapter">The grafik adapter.</param>
		public void ResetDrawnState(bool scrollLayout, bool isTabHost, XFormsGrafikAdapter grafikAdapter)
		{
			PriveVel.Utils.Thread.RunOnUiThreadSync(() =>
			{
				// With UseDrawNext the layout is rebuilt from scratch. Otherwise the existing
				// layout is emptied and refilled from the container. A layout is created only when
				// none exists yet.
				if (WkLayout.UseDrawNext)
				{
					GrafikLayout?.Children.Clear();
					GrafikLayout = WkLayout.Create(scrollLayout, grafikAdapter);
				}
				else if (GrafikLayout == null)
					GrafikLayout = WkLayout.Create(scrollLayout, grafikAdapter);
				else
				{
					GrafikLayout.Children.Clear();
					RedrawContainer();
				}
				// Night mode is applied after the layout is rebuilt, because a new layout starts
				// without it.
				if (WkDisplayMode.NightMode(this))
					GrafikLayout.SetNightMode(true);
			});
		}

		/// <summary>
		/// Resumes the drawn state.
		/// </summary>
		/// <param name="menueBar">The menue bar.</param>
		/// <param name="toolBar">The tool bar.</param>
		/// <param name="floatingButton">The Floating Action Button.</param>
		public void ResumePageLayout(WkMenueBar menueBar, WkToolBar toolBar, IWkFloatingButton floatingButton = null)
		{
			WkEnvironment.Instance.Logger.debug("ResumePageLayout() GrafikLayout.Width=" + GrafikLayout.Width + " h=" + GrafikLayout.Height);

			GrafikLayout.SetContentView(menueBar, toolBar, floatingButton);
		}

		/// <summary>
		/// Return a Collection of all keys
		/// </summary>
		/// <returns></returns>
		public System.Collections.ICollection Keys()
		{
			return m_Container.Keys;
		}

		/// <summary>
		/// Gets the object fromHandler the container.
		/// </summary>
		/// <param name="name">Object name</param>
		/// <returns>the object</returns>
		public IWkGrafikElement Get(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			// "MAINLAYOUT" is reserved: it returns the page layout and never an element stored
			// under that name.
			if (name == "MAINLAYOUT")
				return GrafikLayout;
			IWkGrafikElement element = null;
			lock (m_Container.SyncRoot)
			{
				if (m_Container.ContainsKey(name)) element = (IWkGrafikElement)m_Container[name];
			}

			return element;
		}

		/// <summary>
		/// Removes the Object from the container.
		/// </summary>
		/// <param name="name">Objectname</param>
		/// <returns>false if the object was not found</returns>
		public bool Remove(string name)
		{
			lock (m_Container.SyncRoot)
			{
				if (string.IsNullOrEmpty(name))
					return false;
				if (!m_Container.ContainsKey(name))
					return false;

				// The id entry is removed as well, so layout rules can no longer resolve the
				// removed element.
				m_ElementIDs.Remove(((IWkGrafikElement)m_Container[name]).Id);
				m_Container.Remove(name);
			}

			return true;
		}

		/// <summary>
		/// Gets the view fromHandler id.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		private IWkGrafikElement GetViewFromId(int id)
		{
			return (IWkGrafikElement)m_ElementIDs[id];
		}

		// Dont use JalreRio.WkUtil.ComputeHashUiId !
		// Internal Elements doesnt use this for ids exampleAdd but there is a cs script "mainStart.cs", 
		//      where a element can set "Id"
		//      Like the cwkMainData entity WMenuee
		//      Better to remove this from scripts than implementing a id pool
		// ------------
		// WKUtil.computeHashUiId is TOO small.
		// A "§§1234" gets 1234 !
		// if id is not given we take the next of a pool
		/// <summary>
		/// To the identifier.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		internal static int ToId(string name)
		{
			// An empty or null name takes the next pool id. A "§§" name maps into the 1000000
			// range. Any other name is hashed.
			if (string.IsNullOrEmpty(name))
				return NextId();
			if (name.StartsWith("§§"))
				return 1000000 + WkUtil.toInt(name.Substring(2));
			return WkUtil.ComputeHashUiId(name);
		}

		/// <summary>
		/// Creates the grafik element.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="name">The name.</param>
		/// <param name="layoutrules">The LayoutRules.</param>
		/// <param name="layoutRulesLandscape"></param>
		/// <param name="size">The size.</param>
		/// <returns></returns>
		/// <exception cref="JalreRio.WkException">
		/// Memory error  {0}\n{1}
		/// or
		/// Exception error  {0}\n{1}
		/// </exception>
		private IWkGrafikElement CreateGrafikElement(Type type, string name, LayoutRuleList layoutrules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
		{
			IWkGrafikElement element = null;
			try
			{
				// Set ID fromHandler name.
				// We take the WKUtil.computeHashUiId(exampleAdd - name))
				var newId = ToId(name);
				// The element type must have a constructor taking (handler, name, id, portrait
				// rules, landscape rules, size) in that order.
				element = (IWkGrafikElement)Activator.CreateInstance(type, new Object[] { this, name, newId, layoutrules, layoutRulesLandscape, size });
			}
			catch (Exception ex)
			{
				// Out-of-memory failures get their own message. All other failures are wrapped
				// with the element name.
				if (ex.ToString().Contains("OutOfMemory"))
					throw new WkException(LNG.DE("Memory error {0}\n{1}", name, ex.ToString()));
				throw new WkException(LNG.DE(CWKLNG.WKT_(72930), name, ex.Message));
			}

			return element;
		}

		/// <summary>
		/// Creates an instance of a control object and adds the control to the form.
		/// </summary>
		/// <param name="type">Type of element ("C" ')</param>
		/// <param name="name">Name of element</param>
		/// <param name="text">Text of element</param>
		/// <param name="onEvent">Event handlers.</param>
		/// <param name="layoutrules">Rules for layout in a RelativeLayout</param>
		/// <param name="layoutRulesLandscape">Rules for layout in a RelativeLayout if Device is in landscape</param>
		/// <param name="size">SizeownProperties the element (and font ownProperties in future)</param>
		/// <returns></returns>
		private IWkGrafikElement AddElement(Type type, string name, WkElementContent text, WkEventHandler onEvent, LayoutRuleList layoutrules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
		{
			IWkGrafikElement element = null;
			lock (m_Container.SyncRoot)
			{
				// A duplicate name is logged and null is returned. In that case Add<T> returns
				// default(T) instead of throwing.
				if (m_Container.ContainsKey(name))
				{
					WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(72931), name));
					return null;
				}

				element = CreateGrafikElement(type, name, layoutrules, layoutRulesLandscape, size);
				// Handlers, content and Create() are set on the UI thread and waited for, so the
				// element is fully set up before it is stored and drawn below. The work runs while
				// the container lock is still held.
				PriveVel.Utils.Thread.RunOnUiThreadSync(() =>
				{
					// If we have an ClickEvent, add it to the View (future: add to Element)
					if (onEvent != null)
					{
						// Events are recorded per element so that ClearContainer can detach them
						// later. Hashtable.Add throws if the same element is added twice.
						m_EventContainer.Add(element, onEvent);
						if (element is IWkEventClick)
						{
							((IWkEventClick)element).AddClick(onEvent.GetOnClick());
							((IWkEventClick)element).AddLongClick(onEvent.GetOnLongClick());
						}

						if (element is IWkEventTextChanged)
							((IWkEventTextChanged)element).AddOnTextChanged(onEvent.GetOnTextChanged());
					}

					if (element is IWkHasText && text != null)
						((IWkHasText)element).Text = text.Text;

					if (element is IWkHasHtml && text != null)
						((IWkHasHtml)element).SetHtml(text.Text);

					if (element is IWkHasDate && text != null)
						((IWkHasDate)element).dateTime = text.dateTime;

					if (element is IWkHasTime && text != null)
					{
						((IWkHasTime)element).hours = text.dateTime.Hour;
						((IWkHasTime)element).minutes = text.dateTime.Minute;
					}

					if (element is IWkStringItemContainer && text != null)
						((IWkStringItemContainer)element).Items = text.Items;

					// A path starting with "/" or "\" is split at the last separator of either
					// kind. For example, "/img/a/logo.png" gives the folder "/img/a/" and the file
					// "logo.png". Any other text is passed whole as one file name. With no size
					// given, images are cached.
					if (element is IWkImage && text != null)
						if (!string.IsNullOrEmpty(text.Text))
							if (text.Text.StartsWith("/") || text.Text.StartsWith(@"\"))
							{
								string p = "";
								string f = "";
								var t = text.Text.LastIndexOf('/');
								if (t < text.Text.LastIndexOf('\\')) t = text.Text.LastIndexOf('\\');
								p = text.Text.Substring(0, t + 1);
								f = text.Text.Substring(t + 1, text.Text.Length - t - 1);
								if (size == null)
									((IWkImage)element).LoadImageFromFile(p, f, true);
								else
									((IWkImage)element).LoadImageFromFile(p, f, size.cacheImg);
							}
							else
							{
								if (size == null)
									((IWkImage)element).LoadImageFromFile(text.Text, true);
								else
									((IWkImage)element).LoadImageFromFile(text.Text, size.cacheImg);
							}

					if (element is IWkChooser && text != null)
					{
						((IWkChooser)element).Image = text.Image;
						((IWkChooser)element).Text = text.Text;
						((IWkChooser)element).Headline = text.Header;
					}

					if (element is IWkDashButton && text != null)
					{
						((IWkDashButton)element).Image = text.Image;
					}

					if (element is IWkMultiLine && text != null)
					{
						((IWkMultiLine)element).Image = text.Image;
						((IWkMultiLine)element).Text = text.Text;
						((IWkMultiLine)element).m_dataItem = text.m_dataItem;
						((IWkMultiLine)element).m_MultiLineLabels = text.m_MultiLineLabels;
						((IWkMultiLine)element).Headline = text.Header;
					}

					if (element is IWkItemPicker && text != null)
					{
						((WkItemPicker)element).Headline = text.Header;
						((WkItemPicker)element).HeaderColor = text.HeaderColor;
						((WkItemPicker)element).HeaderColorKey = text.HeaderColorKey;
						((WkItemPicker)element).HeaderTextSize = text.HeaderTextSize;
						((WkItemPicker)element).FontStyle = text.FontStyle;
					}

					if (element is IWkCreatable wkView2)
						wkView2.Create();
				});
				m_Container.Add(name, element);
				// Ids can collide, because hashed names and pool ids share one number range. The
				// first element keeps the id slot, so GetViewFromId and layout rules resolve to
				// it, and a later duplicate is only logged.
				if (!m_ElementIDs.ContainsKey(element.Id))
				{
					m_ElementIDs.Add(element.Id, element);
				}
				else
				{
					var e1 = (IWkGrafikElement)m_ElementIDs[element.Id];
					WkEnvironment.Instance.Logger.warn("Different elements have same id " + element.Id + ": -" + element.Name + "- | -" + e1.Name + "-");
				}
			}

			// With UseDrawNext set, an element is not drawn here; it is chained to the previous
			// element's DrawNext, so elements appear in the order they were added. Without it, the
			// element is drawn at once.
			if (WkLayout.UseDrawNext)
			{
				if (prevElement != null)
					prevElement.DrawNext = element.AddElementToView;
			}
			else
				element.AddElementToView(this);
			if (WkDisplayMode.NightMode(this))
				element.SetNightMode(true);

			// prevElement is the tail of the DrawNext chain and is shared by AddElement,
			// AddSystemTabListView and AddList. It is reset in ClearContainer, so the first
			// element after a clear starts a new chain.
			prevElement = element;

			return element;
		}

		IWkGrafikElement prevElement = null;

		/// <summary>
		/// Creates an instance of a control object
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="name">Name of element</param>
		/// <param name="layoutrules">Rules for layout in a RelativeLayout</param>
		/// <param name="layoutRulesLandscape">Rules for layout in a RelativeLayout if Device is in landscape</param>
		/// <param name="size">Size ownProperties the element (and font ownProperties in future)</param>
		/// <returns></returns>
		public T Create<T>(string name, LayoutRuleList layoutrules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
		{
			// Create<T> only builds the element. It is not stored, drawn or given events.
			return (T)CreateGrafikElement(typeof(T), name, layoutrules, layoutRulesLandscape, size);
		}

		/// <summary>
		/// Creates and adds an instance of a control object and adds the control to the form.
		/// </summary>
		/// <typeparam name="T">Type of Element that handles the Event</typeparam>
		/// <param name="name">Name of element</param>
		/// <param name="text">Text of element</param>
		/// <param name="onClick">Event handlers.</param>
		/// <param name="layoutrules">Rules for layout in a RelativeLayout</param>
		/// <param name="layoutRulesLandscape">Rules for layout in a RelativeLayout if Device is in landscape</param>
		/// <param name="size">Size ownProperties the element (and font ownProperties in future)</param>
		/// <returns></returns>
		public T Add<T>(string name, WkElementContent text, WkEventHandler onClick, LayoutRuleList layoutrules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
		{
			return (T)AddElement(typeof(T), name, text, onClick, layoutrules, layoutRulesLandscape, size);
		}

		/// <summary>
		/// Adds the system tab list view.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="layoutRules">The layout rules portrait.</param>
		/// <param name="layoutRulesLandscape">The layout rules landscape.</param>
		/// <param name="size">The size.</param>
		/// <param name="items">The items.</param>
		/// <returns>IWkGrafikElement.</returns>
		/// <exception cref="WkException">{0} already used as name of a element</exception>
		public IWkGrafikElement AddSystemTabListView(string name,
			LayoutRuleList layoutRules,
			LayoutRuleList layoutRulesLandscape,
			WkElementProperties size,
			List<WkSystemTabBaseItem> items)
		{
			lock (m_Container.SyncRoot)
			{
				IWkGrafikElement element = null;
				if (m_Container.ContainsKey(name))
					throw new WkException(LNG.DE(CWKLNG.WKT_(72932), name));

				// Tab list views always take a pool id, never one built from the name.
				element = new WkSystemTabListView(this, name, NextId(), layoutRules, layoutRulesLandscape, size, items);

				m_Container.Add(name, element);
				if (!m_ElementIDs.ContainsKey(element.Id))
				{
					m_ElementIDs.Add(element.Id, element);
				}
				else
				{
					var e1 = (IWkGrafikElement)m_ElementIDs[element.Id];
					WkEnvironment.Instance.Logger.warn("Different elements have same id " + element.Id + ": -" + element.Name + "- | -" + e1.Name + "-");
				}

				if (WkLayout.UseDrawNext)
				{
					if (prevElement != null)
						prevElement.DrawNext = element.AddElementToView;
				}
				else
					element.AddElementToView(this);

				prevElement = element;
				return element;
			}
		}

		/// <summary>
		/// Creates and adds an instance of a control object
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="name">Name of element</param>
		/// <param name="headline">Text of element</param>
		/// <param name="listAdapter">.</param>
		/// <param name="layoutrules">Rules for layout in a RelativeLayout</param>
		/// <param name="layoutRulesLandscape">Rules for layout in a RelativeLayout if Device is in landscape</param>
		/// <param name="size">Size ownProperties the element (and font ownProperties in future)</param>
		/// <returns></returns>
		public IWkGrafikElement AddList<T>(string name, WkElementContent headline,
			IWkListAdapter<T> listAdapter,
			LayoutRuleList layoutrules,
			LayoutRuleList layoutRulesLandscape,
			WkElementProperties size)
		{
			lock (m_Container.SyncRoot)
			{
				IWkGrafikElement element = null;
				if (m_Container.ContainsKey(name))
					throw new WkException(LNG.DE(CWKLNG.WKT_(72932), name));

				// A TextSize of zero means the size is not set, and the adapter keeps its own
				// size.
				if (size != null && size.TextSize != 0)
					listAdapter.TextSize = size.TextSize;

				element = new WkListView(this, name, NextId(), layoutrules, layoutRulesLandscape, size, (IWkListAdapter<DataRow>)listAdapter);
				if (element is ListView)
				{
					// Create all native controls and so on
					m_Container.Add(name, element);
					// Unlike AddElement, this uses Add and not a guarded add, so an id that is
					// already present throws.
					m_ElementIDs.Add(element.Id, element);

					if (WkLayout.UseDrawNext)
					{
						if (prevElement != null)
							prevElement.DrawNext = element.AddElementToView;
					}
					else
						element.AddElementToView(this);

					if (WkDisplayMode.NightMode(this))
						element.SetNightMode(true);

					prevElement = element;
					return element;
				}
			}

			// This is reached only when the created view is not a ListView.
			throw new WkException(LNG.DE(CWKLNG.WKT_(72933), name));
		}


		/// <summary>
		/// Sets the menu bar.
		/// </summary>
		/// <param name="menueBar">The menue bar.</param>
		public void SetMenueBar(WkMenueBar menueBar)
		{
			_menueBar = menueBar;
			// The bar is stored even with no layout, so later callers reach it through Menu.
			GrafikLayout?.SetMenueBar(menueBar);
		}

		public async void ShowContextMenu(View anchorView)
		{
			if (Menu == null)
			{
				return;
			}

			// Get toolbar items from layout
			var toolbarItems = new List<WkToolbarItem>();
			// Each menu entry is expected to be an array whose first item is the WkToolbarItem.
			// Entries of any other shape are skipped.
			foreach (var item in Menu as ArrayList)
			{
				var twItem = (item as IWkMenueElement[])?.FirstOrDefault() as WkToolbarItem;
				if (twItem != null)
				{
					toolbarItems.Add(twItem);
				}
			}

			if (toolbarItems.Count == 0)
			{
				return;
			}

			//Create Menu Options
			var menuOptions = new List<string>();

			foreach (var toolbarItem in toolbarItems)
			{
				// Hidden items are left out of the options but stay in toolbarItems. Because the
				// selected option is matched back by text, two items with the same text always
				// resolve to the first one.
				if (toolbarItem.IsVisible)
					menuOptions.Add(toolbarItem.Text);
			}

			//Android
			if (Device.RuntimePlatform == Device.Android)
			{
				IContextMenuService contextMenuService = Xamarin.Forms.DependencyService.Resolve<IContextMenuService>();
				// The returned choice is handled in the callback. The method returns at once,
				// without waiting for it.
				contextMenuService.Show(anchorView, AndroidOnContextMenuResult,
					menuOptions.ToArray());
				return;

				void AndroidOnContextMenuResult(string option)
				{
					var selectedItem =
						toolbarItems.FirstOrDefault(item => item.Text == option);
					selectedItem?.Command?.Execute(default);
				}
			}

			//iOS
			if (Device.RuntimePlatform == Device.iOS)
			{
				string cancel = null; // optional, can be null
				string destruction = null;

				// A cancel button is shown only when OS is OS_IOS. Otherwise cancel stays null.
				if (WkEnvironment.Instance.OS == WkEnvironment.OS_IOS)
				{
					cancel = CWKLNG.WKT_(6012);
				}

				// This requires MainPage to be a NavigationPage. The method is async void, so an
				// exception thrown after the await is not seen by the caller.
				var button = await (Xamarin.Forms.Application.Current.MainPage as NavigationPage)
					.CurrentPage.DisplayActionSheet
						(
							null,
							cancel,
							destruction,
							menuOptions.ToArray());

				// onTap will be fired here first
				var selectedItem =
					toolbarItems.FirstOrDefault(item => item.Text == button);

				selectedItem?.Command?.Execute(default);

				// close popup: go back event
				if (selectedItem == null && button == CWKLNG.NOWKT("<<<"))
				{
					((MainPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage)?.BusinessImplementierung?.BackPressed();
				}

				return;
			}
		}

		public IEnumerable<WkToolbarItem> GetToolbarItems()
		{
			var toolbarItems = new List<WkToolbarItem>();
			if (Menu != null)
			{
				// Unlike ShowContextMenu, this casts every entry and takes item[0] directly, so an
				// entry of a different shape throws.
				foreach (IWkMenueElement[] item in Menu as ArrayList)
				{
					toolbarItems.Add((WkToolbarItem)item[0]);
				}
			}
			
			return toolbarItems;
		}

		private void OnMenuBarItemVisibleChanged()
		{
			MenuBarItemVisibleChanged?.Invoke();
		}
	}
}
