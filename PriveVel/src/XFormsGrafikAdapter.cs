/*
 * Implements the framework's graphics interface for one Xamarin.Forms ContentPage. Each adapter
 * owns a WkGrafikHandler and passes it the element factories, lookups by name, removal and layout
 * calls. Calls that change an element's text, enabled state or focus are queued with
 * Thread.RunOnUiThread, so they return before the change is made. Message boxes, toasts, loading
 * indicators, browser and URL opening, orientation locking and image export go to CWkMessageBox,
 * UserDialogs, Xamarin.Essentials, the device-orientation plugin and platform services. Those
 * services are resolved from DependencyService in the constructor. Child adapters keep a reference
 * to their parent, and UpdateContainer and EnableContainer copy state from another adapter's
 * elements by matching element names.
 */
using Acr.UserDialogs;
using DialogUtilities;
using Interfaces;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PriveVel.Controls;
using PriveVel.Popups;
using PriveVel.Utils;
using JalreRio;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriveVel
{
    /// <summary>
    /// Each instance has its own WkGrafikHandler, so an element added through one adapter is found
    /// by that adapter's GetElement. Adapters made by CreateAdapter and CreateAdapterForChildPage
    /// share the ContentPage but not the handler.
    /// </summary>
    public class XFormsGrafikAdapter : IWkGrafik, IWkHasAddView, IDisposable
    {
        /// <summary>
        /// The four services are resolved once in the constructor from DependencyService. The
        /// platform project must register them before the first adapter is built, or the methods
        /// that use them will fail.
        /// </summary>
        private readonly ICurrentFocusService _currentFocusService;
        private readonly BaseImageService _imageService;
        private readonly IMeasureSizeService _measureSizeService;
        private readonly IOpenUrlService _openUrlService;

        /// <summary>
        /// Every Add*, GetElement, RemoveElement and layout call of this adapter goes to this
        /// handler. A new one is created for every adapter, including child adapters.
        /// </summary>
        private readonly WkGrafikHandler m_WkGrafikHandler;

        /// <summary>
        /// Created per instance by the field initializer and returned unchanged by WkLayoutRules.
        /// </summary>
        private readonly WkLayoutRulesAdapter m_WkLayoutRulesAdapter = new WkLayoutRulesAdapter();

        #region constructor

        /// <summary>
        /// The parent is null for a top-level adapter; only CreateAdapterForChildPage passes one.
        /// Each construction also calls InitTheme on the shared XFormsWkResources instance with the
        /// current app theme, so every adapter re-applies the theme to that singleton.
        /// </summary>
        public XFormsGrafikAdapter(ContentPage contentPage, XFormsGrafikAdapter parent = null)
        {
            ParentAdapter = parent;
            m_WkGrafikHandler = new WkGrafikHandler();
            _imageService = DependencyService.Get<BaseImageService>();
            _measureSizeService = DependencyService.Get<IMeasureSizeService>();
            _currentFocusService = DependencyService.Get<ICurrentFocusService>();
            _openUrlService = DependencyService.Get<IOpenUrlService>();

            // CreateAdapter and CreateAdapterForChildPage pass this same page on, so all adapters
            // derived from this one work on one page.
            ContentPage = contentPage;

            ((XFormsWkResources)WkResources).InitTheme(WkEnvironment.Instance.AppTheme);
        }

        #endregion constructor

        #region implementation of IWkGrafik

        /// <summary>
        /// Stays null unless this adapter was made by CreateAdapterForChildPage. CreateAdapter
        /// leaves it null even though it is called on an existing adapter.
        /// </summary>
        public XFormsGrafikAdapter ParentAdapter { get; }

        public IWkLayoutRules WkLayoutRules
        {
            get { return m_WkLayoutRulesAdapter; }
        }

        /// <summary>
        /// A shared singleton: every adapter returns the same color object. GetColor builds new
        /// color objects instead.
        /// </summary>
        public IWkColor WkColor => WkColors.Instance;

        /// <summary>
        /// A shared singleton. The constructor casts it to XFormsWkResources to set the theme, and
        /// ExportImageIfNotExists uses it to resolve ".key" names.
        /// </summary>
        public BaseWkResources WkResources => XFormsWkResources.Instance;

        /// <summary>
        /// A new WkInputType is built on every read, so two reads never give the same instance.
        /// GetKbdInputType builds one for a given id instead.
        /// </summary>
        public IWkInputType KbdInputType => new WkInputType();

        /// <summary>
        /// A fixed constant of -2, not measured from the page. WrapContentWidth returns the same
        /// value.
        /// </summary>
        public int WrapContentHeigh => -2;

        public int WrapContentWidth => -2;

        public ContentPage ContentPage { get; }

        public void GetWindowMargins(out int viewTop, out int viewBaseline, out int viewBottom)
        {
           throw new WkNotImplementedException("GetWindowMargins only used in MDE5 App");
        }

        /// <summary>
        /// Like the other simple Add* methods, this passes the element type as the generic argument
        /// to the handler's Add. The name is the key that GetElement, RemoveElement,
        /// EnableContainer and UpdateContainer later pass to the handler.
        /// </summary>
        public IWkGrafikElement AddButton(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkButton>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddCheckBox(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkCheckBox>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddSimpleChooser(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkSimpleChooser>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddVerticalChooser(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkVerticalChooser>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddChooser(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkChooser>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddComboBox(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkComboBox>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// The date value travels in WkElementContent, the same container the text-based elements
        /// use.
        /// </summary>
        public IWkGrafikElement AddDatePicker(string name, WkElementContent date, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkDatePicker>(name, date, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// The file key string is wrapped in a WkElementContent, so the handler receives the same
        /// argument shape as for text elements.
        /// </summary>
        public IWkGrafikElement AddSvgDrawable(string name, string fileKey, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkSvgDrawable>(name, new WkElementContent(fileKey), onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// The file name is wrapped as content, and loading the image from it is left to the
        /// WkDrawable created by the handler.
        /// </summary>
        public IWkGrafikElement AddDrawable(string name, string filename, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkDrawable>(name, new WkElementContent(filename), onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// The element is first created with empty content and then given the raw bytes through
        /// IWkImage.SetImage. The cast relies on WkDrawable implementing IWkImage.
        /// </summary>
        public IWkGrafikElement AddDrawable(string name, byte[] image, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            WkDrawable element = this.m_WkGrafikHandler.Add<WkDrawable>(name, new WkElementContent(""), onclick, layoutRules, layoutRulesLandscape, size);
            ((IWkImage)element).SetImage(image);
            return element;
        }

        /// <summary>
        /// A null size always gives a single-line field. For example, properties with Multiline set
        /// give a WkMultilineInputField; null or Multiline false gives a WkInputField.
        /// </summary>
        public IWkGrafikElement AddEditText(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            if (size != null && size.Multiline)
                return this.m_WkGrafikHandler.Add<WkMultilineInputField>(name, text, onclick, layoutRules, layoutRulesLandscape, size);

            return this.m_WkGrafikHandler.Add<WkInputField>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// The HTML element is wrapped as content. AddWebView does the same with a different
        /// element type.
        /// </summary>
        public IWkGrafikElement AddHtml(string name, WkHtmlElement html, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkHtml>(name, new WkElementContent(html), onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddItemPicker(string name, WkElementContent dateTime, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkItemPicker>(name, dateTime, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddLabel(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkLabel>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// Categories take no click handler, so null is passed in the onclick position.
        /// </summary>
        public IWkGrafikElement AddCategory(string name, WkElementContent text, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkCategory>(name, text, null, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// A line has no content, so null is passed as its content. Only its size, rules and
        /// optional click handler matter.
        /// </summary>
        public IWkGrafikElement AddLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, WkEventHandler onclick)
        {
            return this.m_WkGrafikHandler.Add<WkLine>(name, null, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// Builds a default size with CreateSizePx(-1, 1), a height of 1 px and the width value -1,
        /// then delegates to the overload above.
        /// </summary>
        public IWkGrafikElement AddLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkEventHandler onclick)
        {
            WkElementProperties size = WkElementProperties.CreateSizePx(-1, 1);
            return this.AddLine(name, layoutRules, layoutRulesLandscape, size, onclick);
        }

        /// <summary>
        /// List views go through the handler's separate AddList method, carrying the adapter that
        /// supplies the rows and the headline.
        /// </summary>
        public IWkGrafikElement AddListView<T>(string name, WkElementContent headline, IWkListAdapter<T> listAdapter, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.AddList<T>(name, headline, listAdapter, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// System tab lists take their items as a ready-made list rather than content, and have no
        /// click handler.
        /// </summary>
        public IWkGrafikElement AddSystemTabListView(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, List<WkSystemTabBaseItem> items)
        {
            return this.m_WkGrafikHandler.AddSystemTabListView(name, layoutRules, layoutRulesLandscape, size, items);
        }

        public IWkGrafikElement AddMultiLine(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkMultiLine>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddPassword(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkPassword>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        public IWkGrafikElement AddTimePicker(string name, WkElementContent dateTime, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return m_WkGrafikHandler.Add<WkTimePicker>(name, dateTime, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// Like AddDrawable by file name, the file name is wrapped as content for a WkUnterSchrift
        /// element.
        /// </summary>
        public IWkGrafikElement AddUnterschrift(string name, string filename, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkUnterSchrift>(name, new WkElementContent(filename), onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// Places an element that already exists with the given portrait and landscape rules. No
        /// element is constructed here, unlike the Add* methods.
        /// </summary>
        public void AddView(IWkGrafikElement element, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape)
        {
            this.m_WkGrafikHandler.AddView(element, layoutRules, layoutRulesLandscape);
        }

        public IWkGrafikElement AddWebView(string name, WkHtmlElement html, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Add<WkWebView>(name, new WkElementContent(html), onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// Passed to this adapter's handler, so it affects only the elements managed by this
        /// adapter.
        /// </summary>
        public void BringToFront()
        {
            this.m_WkGrafikHandler.BringToFront();
        }

        /// <summary>
        /// The handler is readonly and assigned in the constructor; the check only guards the call.
        /// </summary>
        public void ClearContainer()
        {
            if (m_WkGrafikHandler != null)
                this.m_WkGrafikHandler.ClearContainer();
        }

        /// <summary>
        /// Focus is cleared through the platform focus service, queued on the UI thread so it can
        /// be called from any thread.
        /// </summary>
        public void ClearCurrentFocus()
        {
            Thread.RunOnUiThread(_currentFocusService.ClearCurrentFocus);
        }

        public bool CopyImageJPG(string srcfile, string dstfile, int maxsize)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like ExportImageIfNotExists, but the image ends up in the attachment directory, where
        /// list rows point to it by file path.
        /// </summary>
        public bool ExportImgAttachmentIfNotExists(string filename)
        {
            string attachmentDir = WkEnvironment.Instance.GetAttachmentDir();
            string target = Path.Combine(attachmentDir, filename);
            if (File.Exists(target))
            {
                return true;
            }
            // This makes sure the image exists in the drawable directory first, since the copy
            // below reads it from there.
            if (!ExportImageIfNotExists(filename))
            {
                return false;
            }
            // CreateDirectory does nothing if the directory already exists, so it is safe to call
            // before every first copy.
            Directory.CreateDirectory(attachmentDir);
            // File.Copy without the overwrite flag throws if the target file appeared after the
            // File.Exists check above.
            File.Copy(Path.Combine(WkEnvironment.Instance.GetDrawableDir(), filename), target);
            return true;
        }

        public IWkActionBarList CreateActionbarList(string text)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The action bar is built on this adapter's handler, so it works with the same element
        /// collection as the page.
        /// </summary>
        public IWkActionBarStandard CreateActionbarStandard(string name)
        {
            return new WkActionBarStandard(m_WkGrafikHandler);
        }

        /// <summary>
        /// Builds a tab action bar with a custom view only: home, up, title and logo are switched
        /// off. The idi_ok drawable is then added on the right edge with onOk as its handler.
        /// </summary>
        public IWkActionBarTab CreateActionbarTab(string text, string idi_ok, EventHandler onOk)
        {
            var actionBarTab = new WkActionBarTab(this.m_WkGrafikHandler);

            actionBarTab.ShowCustomEnabled(true);
            actionBarTab.HomeAsUpEnabled(false);
            actionBarTab.ShowHomeEnabled(false);
            actionBarTab.ShowTitleEnabled(false);
            actionBarTab.UseLogoEnabled(false);

            actionBarTab.AddDrawable(idi_ok, actionBarTab.AlignParentRight, onOk);
            return actionBarTab;
        }

        /// <summary>
        /// Makes a sibling adapter on the same page with a fresh, empty handler and no parent
        /// reference.
        /// </summary>
        public IWkGrafik CreateAdapter()
        {
            return new XFormsGrafikAdapter(ContentPage);
        }

        /// <summary>
        /// create an adapter for a WkBasicDialog or Dialog-page
        /// reason for child class: we need a new child m_WkGrafikHandler AND the reference to the parent XFormsGrafikAdapter:
        /// this instance needs access to the elements of the parent grafikhandler (pagesArea - menubar,toolbarundpagebackground)
        /// </summary> 
        public IWkGrafik CreateAdapterForChildPage(IWkBasicDialog page, bool scrollLayout)
        {
            // Passes this adapter as the parent, so the child can reach the parent's elements
            // through ParentAdapter while using its own new handler.
            return new XFormsGrafikAdapter(ContentPage, this);
        }

        /// <summary>
        /// This EventHandler overload sets the click handler directly, even when it is null. The
        /// WkEventHandler overload below splits a non-null handler into click and long-click parts.
        /// </summary>
        public IWkListAdapter<IWkDataItem> CreateDataItemAdapter(WkArray<IWkDataItem> data, EventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkDataItemAdapter<IWkDataItem> retVal = new WkDataItemAdapter<IWkDataItem>();

            retVal.SetItems(data);
            retVal.SetOnClickItem(onclickItem);
            retVal.SetPrimaryKeyColumn(primaryKeyColumnName);

            return retVal;
        }

        /// <summary>
        /// When onclickItem is null, neither click nor long-click handlers are set, and the adapter
        /// keeps its defaults.
        /// </summary>
        public IWkListAdapter<IWkDataItem> CreateDataItemAdapter(WkArray<IWkDataItem> data, WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkDataItemAdapter<IWkDataItem> retVal = new WkDataItemAdapter<IWkDataItem>();

            retVal.SetItems(data);
            if (onclickItem != null)
            {
                retVal.SetOnClickItem(onclickItem.GetOnClick());
                retVal.SetOnLongClickItem(onclickItem.GetOnLongClick());
            }

            retVal.SetPrimaryKeyColumn(primaryKeyColumnName);

            return retVal;
        }

        /// <summary>
        /// Unlike the other EventHandler overloads, the click handler is only set when it is not
        /// null. The alignment value is passed through to the adapter.
        /// </summary>
        public IWkListAdapter<DataRow> CreateDataRowAdapter(WkArray<DataRow> data, EventHandler onclickItem,
      string[] primaryKeyColumnName, int[] ColumnsWidth, int alignment)
        {
            WkDataItemAdapter<DataRow> retVal = new WkDataItemAdapter<DataRow>();

            retVal.SetItems(data);
            if (onclickItem != null)
            {
                retVal.SetOnClickItem(onclickItem);
            }
            retVal.SetPrimaryKeyColumn(primaryKeyColumnName);
            retVal.SetAlignment(alignment);
            return retVal;
        }

        /// <summary>
        /// Works the same as the WkEventHandler overload for data items, but for DataRow rows.
        /// </summary>
        public IWkListAdapter<DataRow> CreateDataRowAdapter(WkArray<DataRow> data, WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkDataItemAdapter<DataRow> retVal = new WkDataItemAdapter<DataRow>();

            retVal.SetItems(data);
            if (onclickItem != null)
            {
                retVal.SetOnClickItem(onclickItem.GetOnClick());
                retVal.SetOnLongClickItem(onclickItem.GetOnLongClick());
            }
            retVal.SetPrimaryKeyColumn(primaryKeyColumnName);
            return retVal;
        }

        /// <summary>
        /// Element lists take the EventHandler as it is, null included, like the data-item
        /// overload.
        /// </summary>
        public IWkListAdapter<IWkGrafikElement> CreateGrafikElementAdapter(WkArray<IWkGrafikElement> data,
      EventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkDataItemAdapter<IWkGrafikElement> retVal = new WkDataItemAdapter<IWkGrafikElement>();

            retVal.SetItems(data);
            retVal.SetOnClickItem(onclickItem);
            retVal.SetPrimaryKeyColumn(primaryKeyColumnName);

            return retVal;
        }

        /// <summary>
        /// Splits the WkEventHandler into click and long-click parts only when it is non-null.
        /// </summary>
        public IWkListAdapter<IWkGrafikElement> CreateGrafikElementAdapter(WkArray<IWkGrafikElement> data,
          WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkDataItemAdapter<IWkGrafikElement> retVal = new WkDataItemAdapter<IWkGrafikElement>();

            retVal.SetItems(data);
            if (onclickItem != null)
            {
                retVal.SetOnClickItem(onclickItem.GetOnClick());
                retVal.SetOnLongClickItem(onclickItem.GetOnLongClick());
            }
            retVal.SetPrimaryKeyColumn(primaryKeyColumnName);

            return retVal;
        }

        /// <summary>
        /// Passes this adapter along so the handler can refer back to it while it builds the
        /// layout.
        /// </summary>
        public object CreateLayout(bool ScrollLayout)
        {
            return this.m_WkGrafikHandler.CreateLayout(ScrollLayout, this);
        }

        /// <summary>
        /// Menu elements are created by this adapter's handler, like the page's other elements.
        /// </summary>
        public IWkMenueElement CreateMenueElement(string iconname, bool visible)
        {
            return this.m_WkGrafikHandler.CreateMenueElement(iconname, visible);
        }

        public IWkMenueElement CreateMenueElement(string iconname, bool visible, int imgW, int imgH)
        {
            return this.m_WkGrafikHandler.CreateMenueElement(iconname, visible);
        }

        public IWkMenueElement CreateTextMenueElement(string text, bool visible, int height, int width)
        {
            // The width passed on is always 0, and the height and width arguments are not passed on.
            int w = 0;
            return this.m_WkGrafikHandler.CreateTextMenueElement(text, visible, w);
        }

        /// <summary>
        /// A new message box is built on every call. Each Show* method of this class gets its own
        /// box from here.
        /// </summary>
        public IWkMessageBox CreateMessageBox()
        {
            return new CWkMessageBox();
        }

        /// <summary>
        /// Uses the handler's Create rather than Add. AddView is the method here that places an
        /// element built elsewhere.
        /// </summary>
        public IWkGrafikElement CreateMultiLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return this.m_WkGrafikHandler.Create<WkMultiLine>(name, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// There are two overloads: one takes whole-number sizes, the other fractions. Both go to
        /// the handler's CreateSpaceIcon.
        /// </summary>
        public IWkMenueElement CreateSpaceIcon(int w, int h)
        {
            return this.m_WkGrafikHandler.CreateSpaceIcon(w, h);
        }

        public IWkMenueElement CreateSpaceIcon(float frac_w, float frac_h)
        {
            return this.m_WkGrafikHandler.CreateSpaceIcon(frac_w, frac_h);
        }

        /// <summary>
        /// The width is 0 in portrait and WkLayout.SIZE_FOR_RIGHT_BAR in landscape. For example,
        /// isLandscape true passes SIZE_FOR_RIGHT_BAR as the width.
        /// </summary>
        public IWkMenueElement CreateTextMenueElement(string text, bool visible, bool isLandscape)
        {
            int w = 0;
            if (isLandscape)
            {
                w = WkLayout.SIZE_FOR_RIGHT_BAR;
            }
            return this.m_WkGrafikHandler.CreateTextMenueElement(text, visible, w);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The download is done by the OsAdapter of the page, which is cast to MainPage. Any
        /// exception, including a failed cast, is caught, shown through ShowError with the
        /// exception text after a localized prefix, and turned into false.
        /// </summary>
        public Boolean Download(WkUrl url, String targetfile)
        {
            WkEnvironment.Instance.Logger.log("Download() Start");
            try
            {
                ((MainPage)ContentPage).OsAdapter.Download(url, targetfile);
                return true;
            }
            catch (Exception e1)
            {
                ShowError("" +(JalreRio.LNG.DE(72935) + CWKLNG.COLONBL + e1), null);
                return false;
            }
        }

        /// <summary>
        /// Keys come from the source adapter's handler, but the elements are looked up in this
        /// adapter. A name that exists only in the source is skipped. For example, if the source
        /// has "a" and "b" and this adapter only has "a", only "a" is enabled or disabled.
        /// </summary>
        public void EnableContainer(IWkGrafik source, bool bEnable)
        {
            foreach (string sKey in ((XFormsGrafikAdapter)source).m_WkGrafikHandler.Keys())
            {
                var element = GetElement(sKey);
                if (element != null)
                    element.SetEnabled(bEnable);
            }
        }

        /// <summary>
        /// A ".key" name is first turned into a file name through the resources, and a null or
        /// empty result returns false. A file already present in the drawable directory returns
        /// true without exporting; otherwise the image service's result is returned.
        /// </summary>
        public Boolean ExportImageIfNotExists(String filename)
        {
            if (Path.GetExtension(filename) == ".key")
            {
                filename = WkResources.GetResource(filename);
            }

            if (String.IsNullOrEmpty(filename))
            {
                return false;
            }

            String filepathAndName = Path.Combine(WkEnvironment.Instance.GetDrawableDir(), filename);

            //Source Bild vorhanden??
            if (File.Exists(filepathAndName))
            {
                return true;
            }
            return _imageService.ExportImage(filename);
        }

        /// <summary>
        /// Returns true once the focus call is queued on the UI thread, not after focus is taken. A
        /// null sender returns false. A sender of any type not listed throws
        /// WkElementNotFoundException.
        /// </summary>
        public Boolean Focus(Object sender)
        {
            if (sender == null)
            {
                return false;
            }

            // The type checks run in order and the first match wins.
            if (sender is WkButton button)
            {
                Thread.RunOnUiThread(() => button.Focus());
                return true;
            }
            if (sender is WkLabel label)
            {
                Thread.RunOnUiThread(() => label.Focus());
                return true;
            }
            if (sender is WkInputField wkEditText)
            {
                Thread.RunOnUiThread(() => wkEditText.Focus());
                return true;
            }
            if (sender is WkMultilineInputField wkMultilineEditText)
            {
                Thread.RunOnUiThread(() => wkMultilineEditText.Focus());
                return true;
            }
            if (sender is WkChooser wkChooser)
            {
                Thread.RunOnUiThread(() => wkChooser.Focus());
                return true;
            }
            throw new PageBase.WkElementNotFoundException(JalreRio.LNG.DE(72941, sender +""));
        }

        /// <summary>
        /// Each overload builds a new WkColors: from a packed ARGB value, from separate components,
        /// or from a name.
        /// </summary>
        public IWkColor GetColor(int argb)
        {
            return new WkColors(argb);
        }

        public IWkColor GetColor(int r, int g, int b, int a)
        {
            return new WkColors(r, g, b, a);
        }

        public IWkColor GetColor(string colorName)
        {
            return new WkColors(colorName);
        }

        /// <summary>
        /// Searches the page's content tree for the focused view. Returns null when the page has no
        /// content or nothing has focus.
        /// </summary>
        public Object GetCurrentFocus()
        {
            return GetFocusedElement(ContentPage.Content);
        }

        /// <summary>
        /// A depth-first walk over LogicalChildren. Layouts are searched recursively but never
        /// tested for focus themselves; every other child is cast to View and its IsFocused read.
        /// The first focused view found in child order is returned.
        /// </summary>
        private Object GetFocusedElement(Element view)
        {
            if (view == null)
            {
                return null;
            }
            foreach (Element element in view.LogicalChildren)
            {
                if (element is Layout)
                {
                    var focused = GetFocusedElement(element);
                    if (focused != null)
                        return focused;
                }
                else if (((View) element).IsFocused)
                {
                    return element;
                }
            }
            return null;
        }

        public IWkGrafikElement GetElement(string name)
        {
            return this.m_WkGrafikHandler.Get(name);
        }

        /// <summary>
        /// Chooses the image type by extension. Null, empty or extension-less names give null. For
        /// example, "logo.key" gives an SVG image and "logo.png" gives a WkDrawable loaded from
        /// that file.
        /// </summary>
        public IWkImage GetImage(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }
            switch (Path.GetExtension(filename))
            {
                case "":
                    return null;
                case ".key":
                    return new WKSvgImage(filename);
                default:
                    // A stand-alone WkDrawable with no name, handlers or rules, given a fresh id
                    // from WkGrafikHandler.NextId so it does not clash with ids of managed
                    // elements.
                    var elem = new WkDrawable(null, filename, WkGrafikHandler.NextId(), null, null, null);
                    elem.LoadImageFromFile(filename);
                    return elem;
            }
        }

        /// <summary>
        /// Loads the file from an explicit directory and, unlike the one-argument overload, does no
        /// ".key" or empty-extension check.
        /// </summary>
        public IWkImage GetImage(string path, string filename)
        {
            var element = new WkDrawable(null, filename, WkGrafikHandler.NextId(), null, null, null);
            element.LoadImageFromFile(path, filename);
            return element;
        }

        /// <summary>
        /// An empty string is passed in the third position of LoadImageFromFile, followed by the
        /// resize factor.
        /// </summary>
        public IWkImage GetImage(string path, string filename, double resizeFactor)
        {
            var element = new WkDrawable(null, filename, WkGrafikHandler.NextId(), null, null, null);
            element.LoadImageFromFile(path, filename, "", resizeFactor);
            return element;
        }

        /// <summary>
        /// Same as the resize overload, with doCache passed through to the loader.
        /// </summary>
        public IWkImage GetImage(string path, string filename, double resizeFactor, bool doCache)
        {
            var element = new WkDrawable(null, filename, WkGrafikHandler.NextId(), null, null, null);
            element.LoadImageFromFile(path, filename, "", resizeFactor, doCache);
            return element;
        }

        /// <summary>
        /// Limits the image by a maximum size instead of a resize factor. The int type of the
        /// argument picks this overload over the double one.
        /// </summary>
        public IWkImage GetImage(string path, string filename, int maxImageSize)
        {
            var element = new WkDrawable(null, filename, WkGrafikHandler.NextId(), null, null, null);
            element.LoadImageFromFile(path, filename, "", maxImageSize);
            return element;
        }

        /// <summary>
        /// The maximum-size variant with doCache passed through.
        /// </summary>
        public IWkImage GetImage(string path, string filename, int maxImageSize, bool doCache)
        {
            var element = new WkDrawable(null, filename, WkGrafikHandler.NextId(), null, null, null);
            element.LoadImageFromFile(path, filename, "", maxImageSize, doCache);
            return element;
        }

        /// <summary>
        /// A new input type is built for the given id; KbdInputType builds one without an id.
        /// </summary>
        public IWkInputType GetKbdInputType(int id)
        {
            return new WkInputType(id);
        }

        /// <summary>
        /// A new keyboard manager is returned on every call.
        /// </summary>
        public IWkKbdManager GetKbdManager()
        {
            return new WkKbdManager();
        }

        /// <summary>
        /// Maps the plugin's orientation to the private constants. SetOrientation maps them back,
        /// so the two round-trip: LandscapeLeft gives LANDSCAPE_RIGHT (2), and SetOrientation(2)
        /// locks LandscapeLeft again. Any value not listed, such as Undefined, gives UNSPECIFIED
        /// (0).
        /// </summary>
        public Int32 GetOrientationCurrent()
        {
            switch (Plugin.DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation)
            {
                case Plugin.DeviceOrientation.Abstractions.DeviceOrientations.LandscapeLeft:
                    return SCREEN_ORIENTATION.LANDSCAPE_RIGHT;

                case Plugin.DeviceOrientation.Abstractions.DeviceOrientations.LandscapeRight:
                    return SCREEN_ORIENTATION.REVERSE_LANDSCAPE;

                case Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait:
                    return SCREEN_ORIENTATION.PORTRAIT;

                case Plugin.DeviceOrientation.Abstractions.DeviceOrientations.PortraitUpsideDown:
                    return SCREEN_ORIENTATION.REVERSE_PORTRAIT;

                default:
                    return SCREEN_ORIENTATION.UNSPECIFIED;
            }
        }

        /// <summary>
        /// Reads Text directly on the calling thread, with no UI-thread marshalling. Null gives
        /// null; an object without IWkHasText throws WkElementNotFoundException.
        /// </summary>
        public string GetText(object sender)
        {
            if (sender == null)
            {
                return null;
            }

            if (sender is IWkHasText element)
            {
                return element.Text;
            }
            throw new PageBase.WkElementNotFoundException(JalreRio.LNG.DE(72940, sender + ""));
        }

        /// <summary>
        /// Device.IsInvokeRequired is false on the main thread, so this returns true there.
        /// </summary>
        public bool IamUiThread()
        {
            return !Device.IsInvokeRequired;
        }

        /// <summary>
        /// A color counts as parsable when Xamarin.Forms' ColorTypeConverter accepts it; any
        /// exception from the converter gives false. For example, "#FF0000" is accepted.
        /// </summary>
        public bool IsParsableColor(string colorName)
        {
            bool retVal = false;
            try
            {
                new ColorTypeConverter().ConvertFromInvariantString(colorName);
                retVal = true;
            }
            catch
            {
                //noop
            }
            return retVal;
        }

        /// <summary>
        /// The four Measure* methods hand text and properties to the platform measuring service and
        /// return its integer result unchanged.
        /// </summary>
        public Int32 MeasureButtonHeight(string text, WkElementProperties props)
        {
            return _measureSizeService.MeasureButtonHeight(text, props);
        }

        public Int32 MeasureButtonWidth(string text, WkElementProperties props)
        {
            return _measureSizeService.MeasureButtonWidth(text, props);
        }

        public Int32 MeasureHeight(string text, WkElementProperties props)
        {
            return _measureSizeService.MeasureHeight(text, props);
        }

        public Int32 MeasureWidth(string text, WkElementProperties props)
        {
            return _measureSizeService.MeasureWidth(text, props);
        }

        /// <summary>
        /// The result comes from the platform URL service unchanged.
        /// </summary>
        public bool OpenURLWithType(string url, string type)
        {
            return _openUrlService.OpenURLWithType(url, type);
        }

        /// <summary>
        /// Returns the handler's result for removing the element registered under this name.
        /// </summary>
        public Boolean RemoveElement(String name)
        {
            return this.m_WkGrafikHandler.Remove(name);
        }

        /// <summary>
        /// Applies to the whole container held by this adapter's handler.
        /// </summary>
        public void RequestInvalidate()
        {
            this.m_WkGrafikHandler.RequestInvalidate();
        }

        /// <summary>
        /// Passes this adapter along with the scroll and tab-host flags so the handler can rebuild
        /// with it.
        /// </summary>
        public void ResetDrawnState(bool scrollLayout, bool isTabHost)
        {
            m_WkGrafikHandler.ResetDrawnState(scrollLayout, isTabHost, this);
        }

        /// <summary>
        /// Only the log line runs at once. The handler's layout resume and the following
        /// RequestInvalidate are posted together to the main thread in that order, so the method
        /// returns before the layout is resumed.
        /// </summary>
        public void ResumePageLayout(PageBase.WkMenueBar menueBar, PageBase.WkToolBar toolBar, bool bFullScreen, IWkFloatingButton floatingButton)
        {
            WkEnvironment.Instance.Logger.debug("ResumePageLayout() GrafikLayout.Width=");
            MainThread.BeginInvokeOnMainThread(() =>
            {
                m_WkGrafikHandler.ResumePageLayout(menueBar, toolBar, floatingButton);
                RequestInvalidate();
            });
        }

        /// <summary>
        /// Queues the action without waiting. RunOnUiThreadSync below is the variant that hands the
        /// action to the synchronous helper.
        /// </summary>
        public void RunOnUiThread(Action process)
        {
            Thread.RunOnUiThread(process);
        }

        public void RunOnUiThreadSync(Action process)
        {
            Thread.RunOnUiThreadSync(process);
        }

        /// <summary>
        /// Scrolls the container of this adapter's handler.
        /// </summary>
        public void ScrollToEnd(PageBase.CMDEPage page)
        {
            this.m_WkGrafikHandler.ScrollToEnd();
        }

        /// <summary>
        /// Uses the same type dispatch as Focus: null gives false, listed types return true once
        /// queued, and other types throw WkElementNotFoundException.
        /// </summary>
        public Boolean SetEnabledStat(Object sender, Boolean enabled)
        {
            if (sender == null)
            {
                return false;
            }

            if (sender is WkButton wkButton)
            {
                Thread.RunOnUiThread(() => wkButton.SetEnabled(enabled));
                return true;
            }
            if (sender is WkLabel wkLabel)
            {
                Thread.RunOnUiThread(() => wkLabel.SetEnabled(enabled));
                return true;
            }
            if (sender is WkInputField wkEditText)
            {
                Thread.RunOnUiThread(() => wkEditText.SetEnabled(enabled));
                return true;
            }
            if (sender is WkMultilineInputField wkMultilineEditText)
            {
                Thread.RunOnUiThread(() => wkMultilineEditText.SetEnabled(enabled));
                return true;
            }
            if (sender is WkChooser wkChooser)
            {
                // A chooser is invalidated after its enabled state changes; the other element
                // types are not invalidated here.
                Thread.RunOnUiThread(() =>
                {
                    wkChooser.SetEnabled(enabled);
                    wkChooser.InvalidateThis();
                });
                return true;
            }
            throw new PageBase.WkElementNotFoundException(JalreRio.LNG.DE(72939, sender + ""));
        }

        /// <summary>
        /// The integers exchanged with callers of GetOrientationCurrent and SetOrientation. The
        /// mapping to the plugin's enum is defined only by the two switch statements below.
        /// </summary>
        private static class SCREEN_ORIENTATION
        {
            public const int UNSPECIFIED = 0;
            public const int PORTRAIT = 1;
            public const int LANDSCAPE_RIGHT = 2;
            public const int REVERSE_PORTRAIT = 3;
            public const int REVERSE_LANDSCAPE = 4;
        }

        /// <summary>
        /// Locks the device to the orientation matching the constant, using the inverse of
        /// GetOrientationCurrent's mapping. For example, REVERSE_LANDSCAPE (4) locks
        /// LandscapeRight. Values outside 0 to 4 fall to default and change nothing.
        /// </summary>
        public void SetOrientation(Int32 iScreenOrientation)
        {
            switch (iScreenOrientation)
            {
                case SCREEN_ORIENTATION.PORTRAIT:
                    Plugin.DeviceOrientation.CrossDeviceOrientation.Current?.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait);
                    break;

                case SCREEN_ORIENTATION.REVERSE_PORTRAIT:
                    Plugin.DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.PortraitUpsideDown);
                    break;

                case SCREEN_ORIENTATION.REVERSE_LANDSCAPE:
                    Plugin.DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.LandscapeRight);
                    break;

                case SCREEN_ORIENTATION.LANDSCAPE_RIGHT:
                    Plugin.DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.LandscapeLeft);
                    break;

                case SCREEN_ORIENTATION.UNSPECIFIED:
                    Plugin.DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Undefined);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the current orientation and locks to it. When the current orientation is not one
        /// of the four listed, the round trip gives UNSPECIFIED, which locks Undefined.
        /// </summary>
        public void SetOrientationToCurrent()
        {
            Int32 screenOrientCurrent = GetOrientationCurrent();
            this.SetOrientation(screenOrientCurrent);
        }

        /// <summary>
        /// Locks Undefined directly, the same lock that SetOrientation(UNSPECIFIED) sets.
        /// </summary>
        public void SetOrientationUnspecified()
        {
            Plugin.DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Undefined);
        }

        /// <summary>
        /// A null content or empty text leaves the title as it is, so this method can't set an
        /// empty title. The title is set on the UI thread.
        /// </summary>
        public void SetTitel(WkElementContent text)
        {
            if (text == null)
                return;

            if (String.IsNullOrEmpty(text.Text))
                return;

            Thread.RunOnUiThread(() => ContentPage.Title = text.Text);
        }

        /// <summary>
        /// Passes all three button labels and handlers straight to a new message box, with the
        /// caller's icon id and title.
        /// </summary>
        public void Show(String message, String title, Int32 iconId, String strButton1, EventHandler evHndClick_Button1,
                String strButton2, EventHandler evHndClick_Button2, String strButton3, EventHandler evHndClick_Button3)
        {
            IWkMessageBox messageBox = this.CreateMessageBox();

            messageBox.ShowMessageBox(iconId, title, message, strButton1, evHndClick_Button1, strButton2,
                    evHndClick_Button2, strButton3, evHndClick_Button3);
        }

        /// <summary>
        /// Shows a box with icon 0 and one localized OK button. The button's lambda calls evhOK
        /// with this adapter as sender only when evhOK is not null, so a null handler just closes
        /// the box.
        /// </summary>
        public void ShowError(String message, EventHandler evhOK)
        {
            IWkMessageBox messageBox = this.CreateMessageBox();

            messageBox.ShowMessageBox(0, JalreRio.LNG.DE(7945), message, JalreRio.LNG.DE(22799), (a, b) =>
                    {
                        if (evhOK != null)
                            evhOK.Invoke(this, EventArgs.Empty);
                    }, null, null, null, null);
        }

        /// <summary>
        /// Uses a different localized title from the other ShowError overload, and passes the
        /// caller's two buttons and handlers without wrapping them.
        /// </summary>
        public void ShowError(String strMessage, String strButton1, EventHandler evHndClick_Button1, String strButton2, EventHandler evHndClick_Button2)
        {
            IWkMessageBox messageBox = this.CreateMessageBox();

            messageBox.ShowMessageBox(0, JalreRio.LNG.DE(3895), strMessage, strButton1, evHndClick_Button1, strButton2, evHndClick_Button2, null, null);
        }

        /// <summary>
        /// Icon 1 and a single OK button whose handler does nothing. The box is returned so the
        /// caller can keep a reference to it.
        /// </summary>
        public IWkMessageBox ShowInformation(String message)
        {
            IWkMessageBox messageBoxIf = this.CreateMessageBox();

            messageBoxIf.ShowMessageBox(
                    1,
                    JalreRio.LNG.DE(21904),
                    message,
                    JalreRio.LNG.DE(22799), (a,b)=>{}, null, null,
                    null, null);
            return messageBoxIf;
        }

        /// <summary>
        /// Like the overload above, but the OK button calls onOk with this adapter as sender when
        /// onOk is not null.
        /// </summary>
        public IWkMessageBox ShowInformation(String message, EventHandler onOk)
        {
            IWkMessageBox messageBoxIf = this.CreateMessageBox();

            messageBoxIf.ShowMessageBox(1, JalreRio.LNG.DE(21904), message, JalreRio.LNG.DE(22799), (a, b) =>
                {
                    if (onOk != null)
                        onOk.Invoke(this, EventArgs.Empty);
                }, null, null, null, null);
            return messageBoxIf;
        }

        /// <summary>
        /// When browserExternal is true the URL opens in an external browser; otherwise the
        /// platform's preferred in-app browser is used.
        /// </summary>
        public async Task OpenBrowser(string url, bool browserExternal)
        {
            if (browserExternal)
                await Browser.OpenAsync(url, BrowserLaunchMode.External);
            else
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// Icon 2 with localized yes and no labels. The first button gets evHndClick_JA and the
        /// second gets evHndClick_NEIN.
        /// </summary>
        public void ShowQuestion(String message, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN)
        {
            IWkMessageBox messageBox = this.CreateMessageBox();

            messageBox.ShowMessageBox(
                    2, JalreRio.LNG.DE(19711), message, JalreRio.LNG.DE(401),
                    evHndClick_JA, JalreRio.LNG.DE(72936), evHndClick_NEIN, null, null);
        }

        /// <summary>
        /// strRight is passed as the first button, with the JA handler, and strLeft as the second,
        /// with the NEIN handler, so the argument order differs from the order on the box.
        /// </summary>
        public void ShowQuestion(String message, String strLeft, String strRight, EventHandler evHndClick_JA,
                EventHandler evHndClick_NEIN)
        {
            IWkMessageBox messageBox = this.CreateMessageBox();

            messageBox.ShowMessageBox(2, JalreRio.LNG.DE(19711), message, strRight,
                    evHndClick_JA, strLeft, evHndClick_NEIN, null, null);
        }

        /// <summary>
        /// The third button is added only when both its text and handler are given. Otherwise the
        /// box matches the two-button ShowQuestion.
        /// </summary>
        public void ShowQuestion3(String strMessage, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN,
                String optText, EventHandler evHndClick_Opt)
        {
            IWkMessageBox messageBox = this.CreateMessageBox();
            if (String.IsNullOrEmpty(optText) || evHndClick_Opt == null)
            {
                messageBox.ShowMessageBox(2, JalreRio.LNG.DE(19711), strMessage,
                        JalreRio.LNG.DE(401), evHndClick_JA, JalreRio.LNG.DE(72936), evHndClick_NEIN, null, null);
            }
            else
            {
                messageBox.ShowMessageBox(2, JalreRio.LNG.DE(19711), strMessage,
                        JalreRio.LNG.DE(401), evHndClick_JA, JalreRio.LNG.DE(72936), evHndClick_NEIN, optText, evHndClick_Opt);
            }
        }

        /// <summary>
        /// A short toast lasts 2000 ms and a long one 3500 ms.
        /// </summary>
        public void ShowToast(String strMessage, Boolean bShort)
        {
            var shortDuration = TimeSpan.FromMilliseconds(2000);
            var longDuration = TimeSpan.FromMilliseconds(3500);

            UserDialogs.Instance.Toast(strMessage, bShort ? shortDuration : longDuration);
        }

        public void ShowWarning(String message, EventHandler onOk)
        {
            // Uses the warning title with icon 0. The OK button calls onOk with this adapter as
            // sender only when onOk is not null.
            IWkMessageBox messageBox = this.CreateMessageBox();
            messageBox.ShowMessageBox(0, JalreRio.LNG.DE(28012), message, JalreRio.LNG.DE(22799), (a, b) =>
                    {
                        if (onOk != null)
                            onOk.Invoke(this, EventArgs.Empty);
                    }, null, null, null, null);
        }

        /// <summary>
        /// The warning title with the yes and no labels. The handlers are passed without wrapping,
        /// so a null handler reaches the message box as null.
        /// </summary>
        public void ShowWarning(String message, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN)
        {
            IWkMessageBox messageBox = this.CreateMessageBox();

            messageBox.ShowMessageBox(0, JalreRio.LNG.DE(28012), message, JalreRio.LNG.DE(401), evHndClick_JA, JalreRio.LNG.DE(72936), evHndClick_NEIN, null, null);
        }
        /// <summary>
        /// The loading indicator is shown with an empty title and posted to the UI thread.
        /// HideLoadingPopup removes it the same way.
        /// </summary>
        public void ShowLoadingPopup()
        {
            RunOnUiThread(() =>
            {
                UserDialogs.Instance.ShowLoading(string.Empty);
            });
        }

        public void HideLoadingPopup()
        {
            RunOnUiThread(() =>
            {
                UserDialogs.Instance.HideLoading();
            });
        }

        public void ShowWkMenueBar(bool b)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Copies visibility and text from the source adapter's elements to the elements here with
        /// the same name. Names in the exclusion list only get night mode. The return value counts
        /// the elements actually refreshed: with source keys a, b and c, b excluded and c missing
        /// here, it returns 1.
        /// </summary>
        public int UpdateContainer(IWkGrafik source, params string[] excludeElementFromRefreshing)
        {
            XFormsGrafikAdapter sourceContainer = (XFormsGrafikAdapter)source;

            // A null result is replaced by an empty set below, so a null or empty exclusion list
            // means nothing is excluded.
            var excludeElementFromRefreshingHash = JalreRio.WkUtil.ToHashSet(excludeElementFromRefreshing);

            if (excludeElementFromRefreshingHash == null)
                excludeElementFromRefreshingHash = new HashSet<string>();

            int iCount = 0;

            // Night mode is read once before the loop. Elements are only ever switched on to night
            // mode here, never off.
            bool nightMode = WkDisplayMode.NightMode(this);

            foreach (string sKey in sourceContainer.m_WkGrafikHandler.Keys())
            {
                var elementDest = GetElement(sKey);

                if (elementDest != null)
                {
                    if (excludeElementFromRefreshingHash.Contains(sKey))
                    {
                        if (nightMode)
                            elementDest.SetNightMode(true);
                    }
                    else
                    {
                        IWkGrafikElement elementSource = sourceContainer.GetElement(sKey);
                        iCount++;
                        try
                        {
                            // Any exception from copying visibility is swallowed, so the text
                            // update and night mode below still run for this element.
                            elementDest.Visible(elementSource.IsVisible);
                        }
                        catch { }
                        
                        // Text is copied only from sources with text, through UpdateText, which
                        // queues the change on the UI thread.
                        if (elementSource is IWkHasText)
                            UpdateText(elementDest, ((IWkHasText)elementSource).Text);

                        if (nightMode)
                            elementDest.SetNightMode(true);
                    }
                }
            }
            return iCount;
        }

        public bool UpdateListView(IWkGrafikElement listView, IWkListAdapter<DataRow> dt)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Dispatches on the runtime type in a fixed order and returns true once the update is
        /// queued, before the text changes. Null gives false, and a type matching no branch throws
        /// WkElementNotFoundException.
        /// </summary>
        public bool UpdateText(Object sender, String text)
        {
            if (sender == null)
            {
                return false;
            }

            // WkDashButton is tested before WkButton and is always updated and invalidated. The
            // other branches skip the update when the text is already equal.
            if (sender is WkDashButton)
            {
                Thread.RunOnUiThread(() =>
                {
                    ((WkDashButton)sender).SetText(text);
                    ((WkDashButton)sender).InvalidateThis();
                });
                return true;
            }
            if (sender is WkButton)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (((WkButton)sender).Text == text)
                        return;

                    ((WkButton)sender).Text = text;
                    ((WkButton)sender).InvalidateThis();
                });
                return true;                
            }
            if (sender is WkLabel)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (((WkLabel)sender).Text == text)
                        return;

                    ((WkLabel)sender).Text = text;
                    ((WkLabel)sender).InvalidateThis();
                });
                return true;
            }
            if (sender is WkInputField)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (((WkInputField)sender).Text == text)
                        return;

                    ((WkInputField)sender).Text = text;
                    ((WkInputField)sender).InvalidateThis();
                });
                return true;
            }
            // Choosers and check boxes get their new text through SetText rather than the Text
            // property. Both are invalidated afterwards.
            if (sender is WkChooser)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (((WkChooser)sender).Text == text)
                        return;

                    ((WkChooser)sender).SetText(text);
                    ((WkChooser)sender).InvalidateThis();
                });
                return true;
            }
            if (sender is WkComboBox)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (((WkComboBox)sender).Text == text)
                        return;

                    ((WkComboBox)sender).Text = text;
                    ((WkComboBox)sender).InvalidateThis();
                });
                return true;
            }
            if (sender is WkCheckBox)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (((WkCheckBox)sender).Text == text)
                        return;

                    ((WkCheckBox)sender).SetText(text);
                    ((WkCheckBox)sender).InvalidateThis();
                });
                return true;
            }
            // Menu elements are matched by interface, after all the concrete element types above.
            if (sender is IWkMenueElement)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (((IWkMenueElement)sender).Text == text)
                        return;

                    ((IWkMenueElement)sender).Text = text;
                    ((IWkMenueElement)sender).InvalidateThis();
                });
                return true;
            }

            // The fallback for any other text holder. It is invalidated only if it is also an
            // IWkGrafikElement; otherwise only Text changes.
            if (sender is IWkHasText element)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (element.Text == text)
                        return;

                    element.Text = text;
                    if (sender is IWkGrafikElement grafikElement)
                        grafikElement.InvalidateThis();
                });
                return true;
            }
            throw new PageBase.WkElementNotFoundException(JalreRio.LNG.DE(72938, sender +""));
        }


        /// <summary>
        /// Passed to this adapter's handler, the same handler that ResumePageLayout later resumes
        /// with a menu bar.
        /// </summary>
        public void SetMenueBar(PageBase.WkMenueBar menueBar)
        {
            this.m_WkGrafikHandler.SetMenueBar(menueBar);
        }

        public void OpenOptionsMenu()
        {
            throw new NotImplementedException();
        }

        public IWkGrafikElement AddSortableListView(string name,
                WkElementContent headline, DataTable dataTable, LayoutRuleList layoutRules,
           LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Dash buttons are added through the handler like the other elements. UpdateText gives
        /// them their own branch.
        /// </summary>
        public IWkGrafikElement AddDashButton(string name, WkElementContent text, WkEventHandler onclick,
                LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return m_WkGrafikHandler.Add<WkDashButton>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// A WkTourChooser is added through the same generic path as the other choosers.
        /// </summary>
        public IWkGrafikElement AddTourChooser(string name, WkElementContent text, WkEventHandler onclick, 
            LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            return m_WkGrafikHandler.Add<WkTourChooser>(name, text, onclick, layoutRules, layoutRulesLandscape, size);
        }

        /// <summary>
        /// The checks run in order: an empty selection first, then null items, no items, and a
        /// selection missing from the items. For example, items {"A","B"} with "C" selected throws
        /// the last check. Because the method is async void, these exceptions are not returned to
        /// the caller through a task; they are raised on the synchronization context.
        /// </summary>
        public async void ShowRadioButtonsPopup(IEnumerable<string> items, string selectedItem, Action<string> itemSelectedHandler)
        {
            if (string.IsNullOrEmpty(selectedItem))
            {
                throw new ArgumentException("SelectedItem param cannot be null or empty.");
            }
            if (items == null)
            {
                throw new ArgumentException("Items collection cannot be null.");
            }
            if (items.Count() == 0)
            {
                throw new ArgumentException("Items collection cannot be empty.");
            }
            if (!items.Contains(selectedItem))
            {
                throw new ArgumentException($"Collection doesn't contain item: {selectedItem}");
            }
            // After validation, the popup is pushed through Rg.Plugins.Popup's navigation. The
            // handler passed in receives the chosen item from the popup.
            var radioButtonsPopup = new RadioButtonsPopup(items, selectedItem, itemSelectedHandler);
            await PopupNavigation.Instance.PushAsync(radioButtonsPopup);
        }

        #endregion implementation of IWkGrafik
    }
}
