/*
 * Abstract base for dialog pages that builds each page's elements through a graphics adapter and
 * moves between pages. The constructor picks or derives the adapter and layout. The Add methods
 * create elements through m_GrafikAdapter and mostly wrap their handlers with
 * CatchInvalidInstance, so the handlers go silent after Dispose. They record the new element as
 * PreviousElement and the first one as RootElement, so BelowPreviousElement and its siblings place
 * each element relative to the last one added. ReturnToThisPage, ReturnToParent and
 * BackPressedReturnToParent switch the shared CurrentPage, restore the target's orientation, title
 * and layout, then dispose the page being left. Scanner input reaches the focused edit text only
 * while the page is in front.
 */
using System;
using System.Data;
using System.IO;
using JalreRio;
using CommonUtilities;
using Interfaces;

namespace PageBase
{
    /// <summary>
    /// Klasse für das Layout eines Dialogs
    /// </summary>
    public abstract class CMDEPage : WkBasicDialog, IWkDisposable
    {
        /// <summary>
        /// Not assigned in this class, so it holds null unless a derived page sets it. The
        /// composite AddChooser passes it where the separator line and the right-hand icon need no
        /// handler, and CatchInvalidInstance hands a null handler back unchanged.
        /// </summary>
        protected WkEventHandler NullWkEventHandler;

        /// <summary>
        /// Named values for the bool visible parameters of the tool and menu bar methods, so call
        /// sites read VISIBLE or HIDDEN instead of true or false.
        /// </summary>
        protected static readonly bool VISIBLE = true;
        protected static readonly bool HIDDEN = false;

        /// <summary>
        /// Both are null. They name the null argument at call sites: Size_WrapContent for a size,
        /// PlaceNotSpecified for layout rules. BelowPreviousElement and its siblings return
        /// PlaceNotSpecified while no element has been added yet.
        /// </summary>
        protected static readonly WkElementProperties Size_WrapContent = null;
        protected static readonly LayoutRuleList PlaceNotSpecified = null;

        #region abstract methods
        /// <summary>
        /// Concrete pages build their elements here with the Add methods. Nothing in this class
        /// calls it, so its timing relative to the constructor is up to the caller.
        /// </summary>
        public abstract void InitializePage();
        #endregion

        /// <summary>
        /// Receives the title text on every navigation path. SetTitel calls it with Titel.Text.
        /// ReturnToThisPage and ReturnToParent call it with "[" + dialog number + "]" when the
        /// target page has no Titel.
        /// </summary>
        public abstract void SetActionBar(string dlgTitel);

        #region CMDEPage
        /// <summary>
        /// A page with no parent uses grafikAdapter as given. A child page asks an adapter for a
        /// new one bound to the parent: the given adapter, or the parent's when null is passed.
        /// Each child page therefore holds its own adapter, which Dispose and the return methods
        /// later clear.
        /// </summary>
        protected CMDEPage(IWkGrafik grafikAdapter, int dialogNummer, IWkBasicDialog parent, bool ScrollLayout)
        {
            // Each new page becomes the shared CurrentPage at once, before its layout exists.
            // IamForeground and the return methods compare against this value.
            CurrentPage = this;
            WkEnvironment.Instance.Logger.log("Mem: " + GC.GetTotalMemory(false) + " Page: " + GetType().Name);
            // LayoutRulePair keeps static state used by CreateList and
            // LocateSameAsPreviousElement. It is reset here, before this page builds any rule.
            LayoutRulePair.Reset();
            // Stored first, because a child adapter is derived from the parent and ReturnToParent
            // later navigates back through this reference.
            m_Parent = parent;

            if (parent == null)
            {
                m_GrafikAdapter = grafikAdapter;
            }
            else
            {
                if (grafikAdapter == null)
                {
                    // Falls back to the parent's adapter, so a child page can be constructed with
                    // null as grafikAdapter.
                    grafikAdapter = parent.m_GrafikAdapter;
                }
                m_GrafikAdapter = grafikAdapter.CreateAdapterForChildPage(parent, ScrollLayout);
            }

            // The layout and the rule constants in Locate come from the adapter just chosen, so
            // these lines must follow the adapter selection. AddListView and AddIconListView later
            // read ScrollLayout back from GrafikLayout.
            GrafikLayout = m_GrafikAdapter.CreateLayout(ScrollLayout);
            Locate = m_GrafikAdapter.WkLayoutRules;

            m_DialogNummer = dialogNummer;
            // The empty string makes a back press cancel without a question; see
            // BackPressedReturnToParent.
            QuestionTextIfBackpressed = "";
        }

        /// <summary>
        /// Counter behind AutoID, starting at 100 for each page instance.
        /// </summary>
        private long m_AutoID = 100;
        /// <summary>
        /// Each read returns a new name and advances the counter. The first read yields the fixed
        /// prefix followed by 100, the next the prefix followed by 101. The chooser methods use it
        /// to name their separator lines, so any read, even for logging, consumes a number.
        /// </summary>
        public string AutoID { get { return JalreRio.LNG.NOWKT("Â§Â§") + m_AutoID++; } }

        /// <summary>
        /// Set by the Add methods to the element just created. BelowPreviousElement,
        /// LocateRightOfPreviousElement and related properties anchor the next element to it, so
        /// the order of the Add calls decides the layout.
        /// </summary>
        protected IWkGrafikElement PreviousElement = null;
        /// <summary>
        /// Rules the previous element was placed with, one list per orientation.
        /// LocateRightOfPreviousElement reuses them so the next element shares the previous
        /// element's anchors.
        /// </summary>
        protected LayoutRuleList PreviousLayoutRulesPortrait = null;
        protected LayoutRuleList PreviousLayoutRulesLandscape = null;
        /// <summary>
        /// Last button, password or edit box added. The next such element becomes its next focus
        /// target, which forms a focus chain in the order of creation.
        /// </summary>
        protected IWkGrafikElement PreviousFocusableElement = null;
        /// <summary>
        /// Rule constants such as Below, RightOf, AlignTop and AlignBottom, supplied by the adapter
        /// and assigned in the constructor.
        /// </summary>
        protected IWkLayoutRules Locate = null;

        /// <summary>
        /// BackPressedReturnToParent shows this text as a question before leaving. A null or empty
        /// text makes back cancel without asking.
        /// </summary>
        public void SetMessageOnBackPressed(string text)
        {
            QuestionTextIfBackpressed = text;
        }

        public void DisableBackButton()
        {
            QuestionTextIfBackpressed = null;
        }

        public void EnableBackButtonWithoutMessage()
        {
            QuestionTextIfBackpressed = "";
        }

        public void EventLog(string msg)
        {
            // Logs with the runtime type name, so entries from different derived pages can be told
            // apart.
            JalreRio.WkEnvironment.Instance.Logger.log("EVENT (" + GetType().ToString() + "): " + msg);
        }

        /// <summary>
        /// Tears the page down. ReturnToThisPage, ReturnToParent and the back question's first
        /// handler call it on the page being left.
        /// </summary>
        public void Dispose()
        {
            JalreRio.WkEnvironment.Instance.Logger.debug("Mem: " + GC.GetTotalMemory(false) + " Dispose Page: " + GetType().Name);

            // Set first, so handlers wrapped by CatchInvalidInstance and later AddScanListener
            // calls ignore anything that arrives during and after the teardown.
            InstanceIsInvalid = true;

            if (m_GrafikAdapter != null)
            {
                // ClearContainer runs before the reference is dropped, because after the next line
                // the adapter can no longer be reached from this page.
                m_GrafikAdapter.ClearContainer();
                m_GrafikAdapter = null;
            }

            // Without RootElement a later ResumePageLayout on this instance has no element tree to
            // re-add.
            if (RootElement != null)
            {
                RootElement = null;
            }
            if (m_MenueBar != null)
            {
                // Clears and drops the bars built by the tool and menu bar methods. A later Add
                // call creates a new, empty bar.
                m_MenueBar.Clear();
                m_MenueBar = null;
            }
            if (m_ToolBar != null)
            {
                m_ToolBar.Clear();
                m_ToolBar = null;
            }
            // The base class is disposed last, after this class has released its own state.
            base.Dispose();
        }

        /// <summary>
        /// Redraws the page from its stored elements in a fixed order. The drawn state is reset,
        /// the element tree is re-added from RootElement, the title is set, and then the adapter
        /// shows the menu bar, tool bar and floating button. The return methods call this on the
        /// page they switch to.
        /// </summary>
        public override void ResumePageLayout()
        {
            WkEnvironment.Instance.Logger.debug("ResetDrawnState() " + GetType().ToString());
            // The reset comes before AddElementToView so the tree is added to a fresh drawn state.
            // m_GrafikAdapter must not be null here, so this cannot run on a disposed page.
            m_GrafikAdapter.ResetDrawnState(false, false);
            if (RootElement != null)
            {
                // A failure while re-adding the elements is logged and swallowed, so the title and
                // bars below are still set.
                try
                {
                    RootElement.AddElementToView(m_GrafikAdapter);
                }
                catch (Exception exc)
                {
                    JalreRio.WkEnvironment.Instance.Logger.log("DrawElement(null, null) : " + exc.ToString());
                }
            }
            // Reapplies the stored Titel through SetActionBar after the elements are back.
            SetTitel();
            m_GrafikAdapter.ResumePageLayout(m_MenueBar, m_ToolBar, false, m_FloatingButton);
        }

        /// <summary>
        /// Empty hook. The return methods call it on the target before ResumePageLayout when
        /// refreshDialog is true, and the back question's first handler calls it unconditionally.
        /// </summary>
        public virtual void RefreshDialog()
        {
        }

        /// <summary>
        /// Empty hook. ReturnToParent calls it on a non-tab parent after the parent has been
        /// redrawn and before this page is disposed.
        /// </summary>
        public virtual void OnReturnToMe()
        {
        }

        /// <summary>
        /// Zu einem bestehenden Dialog zurückkehren.
        /// Dieser Dialog wird als letzter geladen (letzter Screen).
        /// </summary>
        public bool ReturnToThisPage(IWkBasicDialog page, bool refreshDialog = true)
        {
            // Returns false for a null target or one already disposed. CurrentPage is not changed
            // then, so the caller stays where it is.
            if (page == null)
            {
                return false;
            }
            if (page.InstanceIsInvalid)
            {
                WkEnvironment.Instance.Logger.error("Error ReturnToThisPage " + page.GetType().Name + ": InstanceIsInvalid in " + GetType().Name);
                return false;
            }

            // The target must be a CMDEPage, or the cast throws InvalidCastException.
            CurrentPage = (CMDEPage)page;

            // Returning to this very page only refreshes it; the dispose step below runs only when
            // another page is the target.
            var newPageIsOtherPage = !ReferenceEquals(this, CurrentPage);

            // Without a title, the action bar shows the dialog number of the page being left, not
            // the target's. Example: m_DialogNummer 12 gives "[12]".
            if (CurrentPage.Titel != null)
            {
                ((CMDEPage)CurrentPage).SetActionBar(CurrentPage.Titel.ToString());
            }
            else
            {
                ((CMDEPage)CurrentPage).SetActionBar("[" + m_DialogNummer + "]");
            }
            // With refreshDialog false only the layout is redrawn. With true the target first
            // reloads through RefreshDialog and is then redrawn.
            if (!refreshDialog)
            {
                ((CMDEPage)CurrentPage).ResumePageLayout();
                ((CMDEPage)CurrentPage).SetTitel();
            }
            else
            {
                ((CMDEPage)CurrentPage).RefreshDialog();
                CurrentPage.ResumePageLayout();
                ((CMDEPage)CurrentPage).SetTitel();
            }

            // The page being left is disposed only after the target has been shown, so an
            // exception above leaves it intact.
            if (newPageIsOtherPage)
            {
                Dispose();

                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ClearContainer();
                    m_GrafikAdapter.Dispose();
                    m_GrafikAdapter = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Zum letzten Dialog zurückkehren (die Klasse wird ohne Nachfrage aufgelöst) und den Parent-Dialog neu anzeigen.
        /// </summary>
        public bool ReturnToParent(bool refreshDialog = true)
        {
            // A root page has no parent to return to. This case throws, while a parent without
            // adapter only returns false.
            if (m_Parent == null)
            {
                throw new WkException(LNG.NOWKT("m_Parent ist NULL"));
            }

            // The work runs through the parent's adapter, because this page's own adapter is
            // disposed inside the lambda.
            IWkGrafik grafikAdapter = m_Parent.m_GrafikAdapter;
            if (grafikAdapter == null)
            {
                // The parent has no adapter, as after its Dispose, so nothing is switched.
                WkEnvironment.Instance.Logger.warn("ReturnToParent: grafikAdapter == null in " + GetType().Name + "\r\n" + Environment.StackTrace);
                return false;
            }

            bool bOk = false;
            // bOk is read after RunOnUiThreadSync returns, so the result depends on the lambda
            // having run by then. A return inside the lambda only ends the lambda.
            grafikAdapter.RunOnUiThreadSync(() =>
            {
                // An already disposed page only logs and shows a warning; the return still goes
                // ahead.
                if (InstanceIsInvalid)
                {
                    WkEnvironment.Instance.Logger.warn("ReturnToParent InstanceIsInvalid in " + GetType().Name + "\r\n" + Environment.StackTrace);
                    grafikAdapter.ShowWarning("Ungültiger Aufruf bei 'Abbrechen'" + "\r\n(" + GetType().Name + ")", null);
                }

                // Focus is cleared before the switch, so no field of the page being left keeps
                // input focus.
                grafikAdapter.ClearCurrentFocus();

                // Tab holder parents are skipped: the walk climbs m_Parent links until it reaches
                // a page that is not a tab holder. Example: child, holder, holder, list page ends
                // at the list page. If every ancestor is a holder, the walk reaches null and the
                // call fails with bOk false. m_Parent is overwritten, so later calls start from
                // the ancestor found.
                if (m_Parent is IWkIsTabHolderPage)
                {
                    IWkBasicDialog parentPage = m_Parent;
                    while (parentPage != null && parentPage is IWkIsTabHolderPage)
                    {
                        parentPage = ((WkBasicDialog)parentPage).m_Parent;
                    }
                    if (parentPage == null)
                    {
                        bOk = false;
                        return;
                    }
                    m_Parent = parentPage;
                }

                // A tab page parent is reactivated through its tab holder. With refreshDialog
                // true, RecreateTabActionBar and SelectThis take the place of RefreshDialog and
                // ResumePageLayout, and OnReturnToMe is not called in this branch.
                if (m_Parent is IWkTabPage)
                {
                    // Orientation follows the parent's declared form. Portrait gives 1, or 3 when
                    // ThisDialogDisplayReverse is set. Landscape gives 2, or 4 when reversed. A
                    // dialog that declares neither keeps the current orientation.
                    if (m_Parent.ThisIsAPortraitDialog)
                    {
                        grafikAdapter.SetOrientation(m_Parent.ThisDialogDisplayReverse ? 3 : 1);
                    }
                    else if (m_Parent.ThisIsALandscapeDialog)
                    {
                        grafikAdapter.SetOrientation(m_Parent.ThisDialogDisplayReverse ? 4 : 2);
                    }

                    CurrentPage = (WkBasicDialog)m_Parent; // IWkTabPage (WkBasicDialog)
                    if (!refreshDialog)
                    {
                        CurrentPage.ResumePageLayout();
                        ((CMDEPage)CurrentPage).SetTitel();
                    }
                    else
                    {
                        ((IWkTabPage)CurrentPage).RecreateTabActionBar();
                        ((IWkTabPage)CurrentPage).SelectThis();
                    }

                    // The page being left is disposed after the parent is shown. Finalization is
                    // then suppressed because Dispose has already run.
                    Dispose();
                    if (m_GrafikAdapter != null)
                    {
                        m_GrafikAdapter.ClearContainer();
                        m_GrafikAdapter.Dispose();
                        m_GrafikAdapter = null;
                    }
                    GC.SuppressFinalize(this);
                    bOk = true;
                    return;
                }


                // Same orientation rule as in the tab page branch above.
                if (m_Parent.ThisIsAPortraitDialog)
                {
                    grafikAdapter.SetOrientation(m_Parent.ThisDialogDisplayReverse ? 3 : 1);
                }
                else if (m_Parent.ThisIsALandscapeDialog)
                {
                    grafikAdapter.SetOrientation(m_Parent.ThisDialogDisplayReverse ? 4 : 2);
                }

                // From here the parent must be a CMDEPage. A parent without Titel shows this
                // page's dialog number, as in ReturnToThisPage.
                CurrentPage = (CMDEPage)m_Parent;
                if (CurrentPage.Titel != null)
                {
                    ((CMDEPage)CurrentPage).SetActionBar(CurrentPage.Titel.ToString());
                }
                else
                {
                    ((CMDEPage)CurrentPage).SetActionBar("[" + m_DialogNummer.ToString() + "]");
                }

                if (!refreshDialog)
                {
                    CurrentPage.ResumePageLayout();
                    ((CMDEPage)CurrentPage).SetTitel();
                }
                else
                {
                    ((CMDEPage)CurrentPage).RefreshDialog();
                    ((CMDEPage)CurrentPage).ResumePageLayout();
                    ((CMDEPage)CurrentPage).SetTitel();
                }

                ((CMDEPage)CurrentPage).OnReturnToMe();
                // Disposal follows the parent's OnReturnToMe hook, so the hook runs while this
                // page still exists.
                Dispose();
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ClearContainer();
                    m_GrafikAdapter.Dispose();
                    m_GrafikAdapter = null;
                }
                GC.SuppressFinalize(this);
                bOk = true;
            });

            // False when the walk found no ancestor that is not a tab holder, or when the lambda
            // did not run to its end; true after a completed switch.
            return bOk;
        }

        /// <summary>
        /// Back key handling. Returns false when there is no parent, or when the walk over tab
        /// holders finds none, which tells the caller the press was not handled. With no question
        /// text it cancels at once through OnCancel. Otherwise it shows the question and returns
        /// true before any answer, leaving the switch to the first handler.
        /// </summary>
        public bool BackPressedReturnToParent()
        {
            if (m_Parent == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(QuestionTextIfBackpressed))
            {
                // OnCancel is inherited from the base class and receives this page as sender.
                OnCancel(this, EventArgs.Empty);
                return true;
            }

            // Same walk over tab holder parents as in ReturnToParent; m_Parent is replaced by the
            // ancestor found.
            IWkBasicDialog parentPage = m_Parent;
            while (parentPage != null && parentPage is IWkIsTabHolderPage)
            {
                parentPage = ((WkBasicDialog)parentPage).m_Parent;
            }
            if (parentPage == null)
            {
                return false;
            }
            m_Parent = parentPage;

            // The first handler restores the parent's orientation when the parent still has an
            // adapter. It then makes the parent CurrentPage, refreshes and redraws it, and
            // disposes this page. The second handler does nothing, so on that answer this page
            // stays open.
            ShowQuestion(QuestionTextIfBackpressed, new EventHandler((a, b) =>
            {
                if (m_Parent.m_GrafikAdapter != null)
                {
                    if (m_Parent.ThisIsAPortraitDialog)
                    {
                        m_Parent.m_GrafikAdapter.SetOrientation(m_Parent.ThisDialogDisplayReverse ? 3 : 1);
                    }
                    else if (m_Parent.ThisIsALandscapeDialog)
                    {
                        m_Parent.m_GrafikAdapter.SetOrientation(m_Parent.ThisDialogDisplayReverse ? 4 : 2);
                    }
                }
                CurrentPage = (WkBasicDialog)m_Parent;
                ((CMDEPage)CurrentPage).RefreshDialog();
                CurrentPage.ResumePageLayout();
                ((CMDEPage)CurrentPage).SetTitel();
                Dispose();
                GC.SuppressFinalize(this);
            }),
                new EventHandler((o, s) =>
                {
                    // nothing to do
                }));

            return true;
        }
        #endregion

        /// <summary>
        /// Wraps each non-null handler of eventHandler in a delegate that returns at once when
        /// InstanceIsInvalid is set. Null handlers stay null, and a null eventHandler is returned
        /// as is. The wrapper fetches the handler from eventHandler again on each call, so a
        /// handler replaced there later is the one invoked. Most Add methods route their handlers
        /// through here, so events after Dispose reach no page code.
        /// </summary>
        protected WkEventHandler CatchInvalidInstance(WkEventHandler eventHandler)
        {
            if (eventHandler == null)
            {
                return eventHandler;
            }
            EventHandler clickEH = eventHandler.GetOnClick();
            if (clickEH != null)
            {
                clickEH = new EventHandler((s, r) =>
                {
                    if (InstanceIsInvalid)
                    {
                        return;
                    }
                    eventHandler.GetOnClick().Invoke(s, r);
                });
            }
            EventHandler longClickEH = eventHandler.GetOnLongClick();
            if (longClickEH != null)
            {
                longClickEH = new EventHandler((s, r) =>
                {
                    if (InstanceIsInvalid)
                    {
                        return;
                    }
                    eventHandler.GetOnLongClick().Invoke(s, r);
                });
            }
            EventHandler textchangedEH = eventHandler.GetOnTextChanged();
            if (textchangedEH != null)
            {
                textchangedEH = new EventHandler((s, r) =>
                {
                    if (InstanceIsInvalid)
                    {
                        return;
                    }
                    eventHandler.GetOnTextChanged().Invoke(s, r);
                });
            }
            // The constructor takes click, text changed and long click, in that order.
            return new WkEventHandler(clickEH, textchangedEH, longClickEH);
        }

        #region ActionBar
        /// <summary>
        /// Only the custom view of the tab is shown; home, up, title and logo are turned off on the
        /// tab the adapter creates.
        /// </summary>
        public IWkActionBarTab CreateActionbarTab(string txt, string idi_ok, EventHandler onOk)
        {
            IWkActionBarTab actionBar = m_GrafikAdapter.CreateActionbarTab(txt, idi_ok, onOk);

            actionBar.ShowCustomEnabled(true);
            actionBar.HomeAsUpEnabled(false);
            actionBar.ShowHomeEnabled(false);
            actionBar.ShowTitleEnabled(false);
            actionBar.UseLogoEnabled(false);

            return actionBar;
        }

        public IWkActionBarList CreateActionbarList(string txt)
        {
            return m_GrafikAdapter.CreateActionbarList(txt);
        }
        #endregion

        #region MenuBar und ToolBar
        /// <summary>
        /// The tool bar is created on the first item. Each call adds a group of one element with
        /// its one handler. The element is returned so the caller can change it later, such as its
        /// visibility.
        /// </summary>
        protected IWkMenueElement AddToolBarItem(string iconname, bool visible, EventHandler onclick)
        {
            IWkMenueElement me = m_GrafikAdapter.CreateMenueElement(iconname, visible);
            if (m_ToolBar == null)
            {
                m_ToolBar = new WkToolBar();
            }
            IWkMenueElement[] me1 = new IWkMenueElement[1] { me };
            EventHandler[] eh1 = new EventHandler[1] { onclick };
            m_ToolBar.AddElement(me1, eh1);
            return me;
        }

        /// <summary>
        /// A null or empty iconnames returns null without creating a bar. A visibles array shorter
        /// than iconnames makes the remaining items visible; three icons with visibles {false} give
        /// false, true, true. onclicks goes to the bar unchanged, so WkToolBar.AddElement decides
        /// how handlers pair with elements.
        /// </summary>
        protected IWkMenueElement[] AddToolBarItems(string[] iconnames, bool[] visibles, EventHandler[] onclicks)
        {
            if (iconnames == null || iconnames.Length == 0)
            {
                return null;
            }
            if (m_ToolBar == null)
            {
                m_ToolBar = new WkToolBar();
            }
            IWkMenueElement[] melist = new IWkMenueElement[iconnames.Length];
            for (int i = 0; i < iconnames.Length; i++)
            {
                bool visible;
                if (visibles.Length > i)
                {
                    visible = visibles[i];
                }
                else
                {
                    visible = true; // Default
                }
                melist[i] = m_GrafikAdapter.CreateMenueElement(iconnames[i], visible);
            }
            m_ToolBar.AddElement(melist, onclicks);
            return melist;
        }

        /// <summary>
        /// Casts the stored entry back to the element array it was added as. m_ToolBar exists only
        /// after an item or space has been added.
        /// </summary>
        protected IWkMenueElement[] GetToolBarElement(int id)
        {
            return (IWkMenueElement[])m_ToolBar[id];
        }

        /// <summary>
        /// Adds a spacer element with an empty handler array. The size is passed as int here;
        /// AddToolBarSpace below passes float values.
        /// </summary>
        protected void AddToolBarSpacePx(int w, int h)
        {
            IWkMenueElement me = m_GrafikAdapter.CreateSpaceIcon(w, h);
            if (m_ToolBar == null)
            {
                m_ToolBar = new WkToolBar();
            }
            IWkMenueElement[] melist = new IWkMenueElement[] { me };
            EventHandler[] evNull = new EventHandler[] { };
            m_ToolBar.AddElement(melist, evNull);
        }

        protected void AddToolBarSpace(double w, double h)
        {
            IWkMenueElement me = m_GrafikAdapter.CreateSpaceIcon((float)w, (float)h);
            if (m_ToolBar == null)
            {
                m_ToolBar = new WkToolBar();
            }
            IWkMenueElement[] melist = new IWkMenueElement[] { me };
            EventHandler[] evNull = new EventHandler[] { };
            m_ToolBar.AddElement(melist, evNull);
        }

        /// <summary>
        /// The text is set on the element after it has been added to the bar. The returned array is
        /// the one passed to AddElement.
        /// </summary>
        protected IWkMenueElement[] AddMenueBarItem(string iconname, bool visible, string text, EventHandler onclick)
        {
            IWkMenueElement me = m_GrafikAdapter.CreateMenueElement(iconname, visible);
            if (m_MenueBar == null)
            {
                m_MenueBar = new WkMenueBar();
            }
            IWkMenueElement[] me1 = new IWkMenueElement[1] { me };
            EventHandler[] eh1 = new EventHandler[1] { onclick };
            m_MenueBar.AddElement(me1, eh1);
            me1[0].Text = text;
            return me1;
        }

        /// <summary>
        /// The element is built from text alone, with ThisIsALandscapeDialog passed along to the
        /// adapter.
        /// </summary>
        protected IWkMenueElement[] AddMenueBarTextItem(string iconname, bool visible, string text, EventHandler onclick)
        {
            IWkMenueElement me = m_GrafikAdapter.CreateTextMenueElement(text, visible, ThisIsALandscapeDialog);
            if (m_MenueBar == null)
            {
                m_MenueBar = new WkMenueBar();
            }
            IWkMenueElement[] me1 = new IWkMenueElement[1] { me };
            EventHandler[] eh1 = new EventHandler[1] { onclick };
            m_MenueBar.AddElement(me1, eh1);
            me1[0].Text = text;
            return me1;
        }

        /// <summary>
        /// Works like AddToolBarItems, with optional texts. A null texts array, or one shorter than
        /// iconnames, leaves the later items without a text set here.
        /// </summary>
        protected IWkMenueElement[] AddMenueBarItems(string[] iconnames, bool[] visibles, string[] texts, EventHandler[] onclicks)
        {
            if (iconnames == null || iconnames.Length == 0)
            {
                return null;
            }
            if (m_MenueBar == null)
            {
                m_MenueBar = new WkMenueBar();
            }
            IWkMenueElement[] melist = new IWkMenueElement[iconnames.Length];
            for (int i = 0; i < iconnames.Length; i++)
            {
                bool visible;
                if (visibles.Length > i)
                {
                    visible = visibles[i];
                }
                else
                {
                    visible = true; // Default
                }
                melist[i] = m_GrafikAdapter.CreateMenueElement(iconnames[i], visible);
                if (texts != null && i < texts.Length)
                {
                    melist[i].Text = texts[i];
                }
            }
            m_MenueBar.AddElement(melist, onclicks);
            return melist;
        }

        /// <summary>
        /// Casts the stored menu bar entry back to its element array; m_MenueBar must have been
        /// created by an earlier Add call.
        /// </summary>
        protected IWkMenueElement[] GetMenueBarElement(int id)
        {
            return (IWkMenueElement[])m_MenueBar[id];
        }

        protected IWkMenueElement AddMenueBarSpace(double frac_w = 0, double frac_h = 0)
        {
            return null;
        }
        #endregion

        #region Layout
        #region Hilfsmethoden
        /// <summary>
        /// Handler that only writes a log line; it fits where an EventHandler is required.
        /// </summary>
        protected void MethodNotImplementedEventHandler(object sender, EventArgs e)
        {
            EventLog(LNG.DE("Methode ist nicht implementiert"));
        }
        #endregion

        #region Neu für XForms-Portierung
        /// <summary>
        /// Resolves a handler by method name through reflection. GetMethod finds a public method of
        /// the runtime type by that name, and CreateDelegate binds it to this page with the
        /// EventHandler signature. A missing method is logged and gives null. Overloads sharing the
        /// name, or a method with another signature, throw inside the try and also give null. The
        /// returned delegate calls through DynamicInvoke, so an exception in the handler arrives
        /// wrapped in TargetInvocationException.
        /// </summary>
        public EventHandler GetEventHandler(string EventHandlerName)
        {
            if (string.IsNullOrEmpty(EventHandlerName))
            {
                return null;
            }
            try
            {
                System.Reflection.MethodInfo method = GetType().GetMethod(EventHandlerName);
                if (method == null)
                {
                    WkEnvironment.Instance.Logger.log(LNG.DE("Methode {0} ist nicht implementiert (Dialog {1})", EventHandlerName, GetType().ToString()));
                    return null;
                }
                Delegate del = Delegate.CreateDelegate(typeof(EventHandler), this, method);
                return delegate (object sender, EventArgs e)
                {
                    del.DynamicInvoke(new object[] { sender, e });
                };
            }
            catch (Exception exc)
            {
                exc.ToString();
                return null;
            }
        }

        /// <summary>
        /// Never throws, unlike GetElement. Returns false for a page without adapter, as after
        /// Dispose, and for an unknown name.
        /// </summary>
        public virtual bool ExistsElement(string name)
        {
            if (m_GrafikAdapter == null)
            {
                return false;
            }
            return m_GrafikAdapter.GetElement(name) != null;
        }

        /// <summary>
        /// Throws WkException rather than returning null, both without an adapter and for an
        /// unknown name. The Place_at overloads that take names rely on this, so a misspelled
        /// anchor fails while the page is built.
        /// </summary>
        public virtual IWkGrafikElement GetElement(string name)
        {
            if (m_GrafikAdapter == null)
            {
                throw new WkException(LNG.DE("Object m_GrafikAdapter is NULL!" + " GetElement: " + name));
            }
            IWkGrafikElement ele = m_GrafikAdapter.GetElement(name);
            if (ele == null)
            {
                throw new WkException(
                    LNG.DE("Das Element '{0}' existiert nicht!",
                        (name == null) ? "" : name));
            }
            return ele;
        }

        // ++++++++++++++ AdapterList an der Basis erzeugen ooooooooooooooooooooo

        public IWkListAdapter<IWkGrafikElement> CreateDataList(IWkGrafikElement[] items, EventHandler onclickItem, string[] primaryKeyColumnName)
        {
            // The CreateDataList overloads differ only in item type and in taking a plain
            // EventHandler or a WkEventHandler. Each wraps the items in a WkArray and hands it to
            // the adapter. None of them passes the handler through CatchInvalidInstance.
            WkArray<IWkGrafikElement> data = new WkArray<IWkGrafikElement>();
            data.SetData(items);
            return m_GrafikAdapter.CreateGrafikElementAdapter(data, onclickItem, primaryKeyColumnName);
        }
        public IWkListAdapter<IWkGrafikElement> CreateDataList(IWkGrafikElement[] items, WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkArray<IWkGrafikElement> data = new WkArray<IWkGrafikElement>();
            data.SetData(items);
            return m_GrafikAdapter.CreateGrafikElementAdapter(data, onclickItem, primaryKeyColumnName);
        }

        public IWkListAdapter<IWkDataItem> CreateDataList(WkDataItem[] items, EventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkArray<IWkDataItem> data = new WkArray<IWkDataItem>();
            data.SetData(items);
            return m_GrafikAdapter.CreateDataItemAdapter(data, onclickItem, primaryKeyColumnName);
        }
        public IWkListAdapter<IWkDataItem> CreateDataList(WkDataItem[] items, WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkArray<IWkDataItem> data = new WkArray<IWkDataItem>();
            data.SetData(items);
            return m_GrafikAdapter.CreateDataItemAdapter(data, onclickItem, primaryKeyColumnName);
        }

        public IWkListAdapter<IWkDataItem> CreateDataList(IWkDataCursor items, EventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkArray<IWkDataItem> data = new WkArray<IWkDataItem>();
            // The cursor reaches SetData through a cast to IWkDataItem, so the object must
            // implement both interfaces or the cast throws InvalidCastException.
            data.SetData((IWkDataItem)items);
            return m_GrafikAdapter.CreateDataItemAdapter(data, onclickItem, primaryKeyColumnName);
        }
        public IWkListAdapter<IWkDataItem> CreateDataList(IWkDataCursor items, WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkArray<IWkDataItem> data = new WkArray<IWkDataItem>();
            data.SetData((IWkDataItem)items);
            return m_GrafikAdapter.CreateDataItemAdapter(data, onclickItem, primaryKeyColumnName);
        }

        public IWkListAdapter<DataRow> CreateDataRowList(WkArray<DataRow> data, EventHandler onclickItem, string[] primaryKeyColumnName, int[] ColumnsWidth)
        {
            return m_GrafikAdapter.CreateDataRowAdapter(data, onclickItem, primaryKeyColumnName, ColumnsWidth);
        }
        public IWkListAdapter<DataRow> CreateDataRowList(WkArray<DataRow> data, WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            return m_GrafikAdapter.CreateDataRowAdapter(data, onclickItem, primaryKeyColumnName);
        }

        public IWkListAdapter<DataRow> CreateDataRowList(WkDataTable dataTable, EventHandler onclickItem, string[] primaryKeyColumnName, int[] ColumnsWidth = null)
        {
            WkArray<DataRow> data = new WkArray<DataRow>();
            // Only the first row of the table is given to SetData, and only when the table has
            // rows. An empty table leaves the WkArray as constructed.
            if (((DataTable)dataTable).Rows.Count > 0)
            {
                data.SetData(((DataTable)dataTable).Rows[0]);
            }
            return m_GrafikAdapter.CreateDataRowAdapter(data, onclickItem, primaryKeyColumnName, ColumnsWidth);
        }
        public IWkListAdapter<DataRow> CreateDataRowList(WkDataTable dataTable, WkEventHandler onclickItem, string[] primaryKeyColumnName)
        {
            WkArray<DataRow> data = new WkArray<DataRow>();
            if (((DataTable)dataTable).Rows.Count > 0)
            {
                data.SetData(((DataTable)dataTable).Rows[0]);
            }
            return m_GrafikAdapter.CreateDataRowAdapter(data, onclickItem, primaryKeyColumnName);
        }

        /// <summary>
        /// Wrap-content sizes as reported by the current adapter. m_GrafikAdapter is null after
        /// Dispose, so reading them then throws.
        /// </summary>
        public int WrapHeight => m_GrafikAdapter.WrapContentHeigh;
        public int WrapWidth => m_GrafikAdapter.WrapContentWidth;

        /// <summary>
        /// The width is a fraction of WidthPixels in portrait and of HeightPixels otherwise,
        /// truncated to int; the height is the adapter's wrap-content height. Example: WidthPixels
        /// 720 in portrait with 0.5 gives 360.
        /// </summary>
        public WkElementProperties SizeWidth(double wFracScreenWidth)
        {
            int w;
            if (WkEnvironment.Instance.OrientationPortrait())
            {
                w = (int)(WkEnvironment.Instance.WidthPixels * wFracScreenWidth);
            }
            else
            {
                w = (int)(WkEnvironment.Instance.HeightPixels * wFracScreenWidth);
            }
            return WkElementProperties.CreateSizePx(w, m_GrafikAdapter.WrapContentHeigh);
        }
        /// <summary>
        /// Same width rule as SizeWidth, but the result is built with CreatePx. The default 1.0
        /// gives the full WidthPixels in portrait. The choosers and AddMultiLine use it for
        /// full-width elements.
        /// </summary>
        public WkElementProperties EditTextProps(double wFracScreenWidth = 1.0)
        {
            int w;
            if (WkEnvironment.Instance.OrientationPortrait())
            {
                w = (int)(WkEnvironment.Instance.WidthPixels * wFracScreenWidth);
            }
            else
            {
                w = (int)(WkEnvironment.Instance.HeightPixels * wFracScreenWidth);
            }
            return WkElementProperties.CreatePx(w, m_GrafikAdapter.WrapContentHeigh);
        }
        /// <summary>
        /// Same computation as EditTextProps, without a default for the fraction.
        /// </summary>
        public WkElementProperties TextInputProps(double wFracScreenWidth)
        {
            int w;
            if (WkEnvironment.Instance.OrientationPortrait())
            {
                w = (int)(WkEnvironment.Instance.WidthPixels * wFracScreenWidth);
            }
            else
            {
                w = (int)(WkEnvironment.Instance.HeightPixels * wFracScreenWidth);
            }
            return WkElementProperties.CreatePx(w, m_GrafikAdapter.WrapContentHeigh);
        }
        /// <summary>
        /// With one value the height is the wrap-content height; with two, both are taken as given.
        /// </summary>
        public WkElementProperties SizePx(int w)
        {
            return WkElementProperties.CreateSizePx(w, m_GrafikAdapter.WrapContentHeigh);
        }
        public WkElementProperties SizePx(int w, int h)
        {
            return WkElementProperties.CreateSizePx(w, h);
        }

        /// <summary>
        /// Square size from the environment's preferred small icon size. The icon size properties
        /// below follow the same pattern, each with its own preference.
        /// </summary>
        public WkElementProperties IconSizeSmall
        {
            get
            {
                int px = WkEnvironment.Instance.PreferredIconSizeSmall;
                return WkElementProperties.CreateSizePx(px, px);
            }
        }
        public WkElementProperties IconSizeMedium
        {
            get
            {
                int px = WkEnvironment.Instance.PreferredIconSizeMedium;
                return WkElementProperties.CreateSizePx(px, px);
            }
        }
        public WkElementProperties IconSizeLarge
        {
            get
            {
                int px = WkEnvironment.Instance.PreferredIconSizeLarge;
                return WkElementProperties.CreateSizePx(px, px);
            }
        }
        public WkElementProperties IconSizeHuge
        {
            get
            {
                int px = WkEnvironment.Instance.PreferredIconSizeHuge;
                return WkElementProperties.CreateSizePx(px, px);
            }
        }
        public WkElementProperties DefaultIconSize
        {
            get
            {
                int px = WkEnvironment.Instance.PreferredIconSize;
                return WkElementProperties.CreateSizePx(px, px);
            }
        }
        public WkElementProperties DefaultIconCtrlSize
        {
            get
            {
                int px = WkEnvironment.Instance.PreferredIconCtrlSize;
                return WkElementProperties.CreateSizePx(px, px);
            }
        }

        /// <summary>
        /// The overloads that take names resolve each anchor with GetElement, which throws for an
        /// unknown name, and pass the element's Id; the overloads that take elements use Id
        /// directly. Rules pair up in argument order. Example: Place_at(Locate.Below, "A",
        /// Locate.AlignParentRight, "B") lists Below A, then AlignParentRight B.
        /// </summary>
        public LayoutRuleList Place_at(int layoutRule1, string parentId1)
        {
            IWkGrafikElement ele = GetElement(parentId1);
            return LayoutRulePair.CreateList(layoutRule1, ele.Id);
        }
        public LayoutRuleList Place_at(int layoutRule1, IWkGrafikElement element1)
        {
            return LayoutRulePair.CreateList(layoutRule1, element1.Id);
        }
        public LayoutRuleList Place_at(int layoutRule1, string parentId1, int layoutRule2, string parentId2)
        {
            IWkGrafikElement ele1 = GetElement(parentId1);
            IWkGrafikElement ele2 = GetElement(parentId2);
            return LayoutRulePair.CreateList(layoutRule1, ele1.Id, layoutRule2, ele2.Id);
        }
        public LayoutRuleList Place_at(int layoutRule1, IWkGrafikElement element1, int layoutRule2, IWkGrafikElement element2)
        {
            return LayoutRulePair.CreateList(layoutRule1, element1.Id, layoutRule2, element2.Id);
        }
        public LayoutRuleList Place_at(int layoutRule1, string parentId1, int layoutRule2, string parentId2, int layoutRule3, string parentId3)
        {
            IWkGrafikElement ele1 = GetElement(parentId1);
            IWkGrafikElement ele2 = GetElement(parentId2);
            IWkGrafikElement ele3 = GetElement(parentId3);
            return LayoutRulePair.CreateList(layoutRule1, ele1.Id, layoutRule2, ele2.Id, layoutRule3, ele3.Id);
        }
        public LayoutRuleList Place_at(int layoutRule1, IWkGrafikElement element1, int layoutRule2, IWkGrafikElement element2, int layoutRule3, IWkGrafikElement element3)
        {
            return LayoutRulePair.CreateList(layoutRule1, element1.Id, layoutRule2, element2.Id, layoutRule3, element3.Id);
        }
        public LayoutRuleList Place_at(int layoutRule1, string parentId1, int layoutRule2, string parentId2, int layoutRule3, string parentId3, int layoutRule4, string parentId4)
        {
            IWkGrafikElement ele1 = GetElement(parentId1);
            IWkGrafikElement ele2 = GetElement(parentId2);
            IWkGrafikElement ele3 = GetElement(parentId3);
            IWkGrafikElement ele4 = GetElement(parentId4);
            return LayoutRulePair.CreateList(layoutRule1, ele1.Id, layoutRule2, ele2.Id, layoutRule3, ele3.Id, layoutRule4, ele4.Id);
        }
        public LayoutRuleList Place_at(int layoutRule1, IWkGrafikElement element1, int layoutRule2, IWkGrafikElement element2, int layoutRule3, IWkGrafikElement element3, int layoutRule4, IWkGrafikElement element4)
        {
            return LayoutRulePair.CreateList(layoutRule1, element1.Id, layoutRule2, element2.Id, layoutRule3, element3.Id, layoutRule4, element4.Id);
        }
        /// <summary>
        /// PlaceNotSpecified (null) before the first Add call; otherwise a single Below rule on
        /// PreviousElement.
        /// </summary>
        public LayoutRuleList BelowPreviousElement
        {
            get
            {
                if (PreviousElement == null)
                    return PlaceNotSpecified;
                return Place_at(Locate.Below, PreviousElement);
            }
        }
        /// <summary>
        /// Returns the list LayoutRulePair currently holds. PreviousElement is only checked for
        /// null and is not used to build the rules.
        /// </summary>
        public LayoutRuleList LocateSameAsPreviousElement
        {
            get
            {
                if (PreviousElement == null)
                    return PlaceNotSpecified;
                return LayoutRulePair.list;
            }
        }
        public LayoutRuleList Below(string elementname)
        {
            return Place_at(Locate.Below, elementname);
        }
        public LayoutRuleList RightOf(string elementname)
        {
            return Place_at(Locate.RightOf, elementname);
        }
        /// <summary>
        /// Combines the previous element's portrait rules with RightOf that element. The new
        /// element thus keeps the previous element's anchors and sits to its right. Example: a
        /// previous element placed Below "Title" gives Below Title plus RightOf the previous
        /// element.
        /// </summary>
        public LayoutRuleList LocateRightOfPreviousElement
        {
            get
            {
                if (PreviousElement == null)
                    return PlaceNotSpecified;
                return PreviousLayoutRulesPortrait + Place_at(Locate.RightOf, PreviousElement);
            }
        }
        /// <summary>
        /// Same combination, built from the previous element's landscape rules.
        /// </summary>
        public LayoutRuleList LocateRightOfPreviousElementLandscape
        {
            get
            {
                if (PreviousElement == null)
                    return PlaceNotSpecified;
                return PreviousLayoutRulesLandscape + Place_at(Locate.RightOf, PreviousElement);
            }
        }
        /// <summary>
        /// XForms has a single CenterVertical rule. Elsewhere the AlignTop and AlignBottom rules on
        /// the same view are combined instead.
        /// </summary>
        protected LayoutRuleList CenterVerticalAtAnotherView(string viewId)
        {
            if (WkEnvironment.Instance.IsXForm)
            {
                return Place_at(Locate.CenterVertical, viewId);
            }
            else
            {
                return Place_at(Locate.AlignTop, viewId) + Place_at(Locate.AlignBottom, viewId);
            }
        }
        protected LayoutRuleList CenterVerticalAtAnotherView(IWkGrafikElement view)
        {
            if (WkEnvironment.Instance.IsXForm)
            {
                return Place_at(Locate.CenterVertical, view);
            }
            else
            {
                return Place_at(Locate.AlignTop, view) + Place_at(Locate.AlignBottom, view);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Sets nothing when text is empty and the dialog number is 0. Outside XForms, with a
        /// positive number and the static display flag on, the number is put in front in three
        /// digits. Example: number 12 with "Stock" gives "[012]" + LNG.BL + "Stock", then trimmed.
        /// Titel stores LNG.BL in front of the text, and SetActionBar receives Titel.Text.
        /// </summary>
        public void SetTitel(string text)
        {
            if (string.IsNullOrEmpty(text) && m_DialogNummer == 0)
            {
                return;
            }

            if (m_DialogNummer > 0 && WkBasicDialog.m_DialogNummerAnzeigen && !WkEnvironment.Instance.IsXForm)
            {
                if (text == null)
                {
                    text = "";
                }

                // The format {0:000} pads to at least three digits: 5 gives 005, while 1234 stays
                // 1234.
                text = ("[" + string.Format("{0:000}", m_DialogNummer) + "]" + LNG.BL + text).Trim();
            }

            Titel = new WkElementContent(LNG.BL + text);
            SetActionBar(Titel.Text);
        }

        /// <summary>
        /// Reapplies the stored Titel. Nothing happens before the first SetTitel(string), or when
        /// Titel.Text is empty.
        /// </summary>
        public void SetTitel()
        {
            if (Titel == null)
            {
                return;
            }

            if (WkEnvironment.Instance.IsXForm && this is IWkTabPage)
            {
                return; // Titel nur am Holder-Dialog
            }

            if (!string.IsNullOrEmpty(Titel.Text))
            {
                SetActionBar(Titel.Text);
            }
        }

        #region "OptionsMenu"
        /// <summary>
        /// Needs a live adapter, so it must not be called after Dispose.
        /// </summary>
        public void OpenOptionsMenu()
        {
            m_GrafikAdapter.OpenOptionsMenu();
        }

        /// <summary>
        /// Has the EventHandler shape, so the options menu can be bound as a click handler or found
        /// by GetEventHandler.
        /// </summary>
        public void OpenOptions(object sender, EventArgs e)
        {
            OpenOptionsMenu();
        }
        #endregion

        #region private
        /// <summary>
        /// The content is built from the headlines and the data item. The element gets full width
        /// from EditTextProps(1.0) and a border of 1 in light gray. Like the other element methods,
        /// it updates PreviousElement and the previous rules, and sets RootElement if it is the
        /// first element.
        /// </summary>
        public IWkGrafikElement AddMultiLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, string[] innerTableHeadlines, IWkDataItem dataItem, WkEventHandler onclick)
        {
            WkElementContent text = WkElementContent.Create(innerTableHeadlines, dataItem);
            WkElementProperties eleSize = EditTextProps(1.0);
            eleSize.Border = 1;
            eleSize.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            PreviousElement = m_GrafikAdapter.AddMultiLine(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, eleSize);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;
            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }
            return PreviousElement;
        }

        #region Filler
        /// <summary>
        /// An invisible label that reserves space. Its text is LNG.BL followed by iLines − 1 copies
        /// of LNG.CR, so iLines 3 gives BL, CR, CR and any value up to 1 gives BL alone. Although
        /// invisible, it becomes PreviousElement and anchors the next element.
        /// </summary>
        public IWkGrafikElement AddFiller(string name, LayoutRuleList layoutRules, int iLines = 1)
        {
            string text = LNG.BL;
            for (int i = 1; i < iLines; i++)
            {
                text += LNG.CR;
            }
            PreviousElement = m_GrafikAdapter.AddLabel(name, new WkElementContent(text), null, layoutRules, layoutRules, null);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;
            PreviousElement.Visible(false);

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }
        /// <summary>
        /// Same invisible filler, sized by eleSize instead of a line count. The composite
        /// AddChooser uses it as a 1-pixel-wide offset above its right-hand icon.
        /// </summary>
        public IWkGrafikElement AddFiller(string name, LayoutRuleList layoutRules, WkElementProperties eleSize)
        {
            string text = LNG.BL;
            PreviousElement = m_GrafikAdapter.AddLabel(name, new WkElementContent(text), null, layoutRules, layoutRules, eleSize);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;
            PreviousElement.Visible(false);

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }
        /// <summary>
        /// Full form with separate landscape rules and a wrapped click handler.
        /// </summary>
        public IWkGrafikElement AddFiller(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, int iLines, WkEventHandler onclick)
        {
            string text = LNG.BL;
            for (int i = 1; i < iLines; i++)
            {
                text += LNG.CR;
            }
            PreviousElement = m_GrafikAdapter.AddLabel(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;
            PreviousElement.Visible(false);

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// A visible label made of iSpace − 1 copies of LNG.BL. iSpace 4 gives three copies; 1 or
        /// less gives empty text. The AddCheckBox overload without text uses it with 4 as the box's
        /// left neighbour.
        /// </summary>
        public IWkGrafikElement AddSpacer(string name, LayoutRuleList layoutRules, int iSpace)
        {
            string text = "";
            for (int i = 1; i < iSpace; i++)
            {
                text = text + LNG.BL;
            }
            PreviousElement = m_GrafikAdapter.AddLabel(name, new WkElementContent(text), null, layoutRules, layoutRules, null);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }
        /// <summary>
        /// Full form with separate landscape rules, explicit size and a wrapped click handler.
        /// </summary>
        public IWkGrafikElement AddSpacer(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, int iSpace, WkEventHandler onclick)
        {
            string text = "";
            for (int i = 1; i < iSpace; i++)
            {
                text = text + LNG.BL;
            }
            PreviousElement = m_GrafikAdapter.AddLabel(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }
        #endregion

        /// <summary>
        /// When the adapter returns no element and a root exists, PreviousElement falls back to
        /// RootElement, so BelowPreviousElement still has an anchor instead of returning
        /// PlaceNotSpecified. The choosers call this with AutoID and no handler to draw their
        /// separator lines.
        /// </summary>
        public IWkGrafikElement AddLine(string name, LayoutRuleList layoutRules, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddLine(name, layoutRules, layoutRules, CatchInvalidInstance(onclick));
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;
            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }
            else
            {
                if (PreviousElement == null)
                {
                    PreviousElement = RootElement;
                }
            }

            return PreviousElement;
        }
        /// <summary>
        /// Same as above, with an explicit size passed to the adapter.
        /// </summary>
        public IWkGrafikElement AddLine(string name, LayoutRuleList layoutRules, WkElementProperties size, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddLine(name, layoutRules, layoutRules, size, CatchInvalidInstance(onclick));
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;
            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }
            else
            {
                if (PreviousElement == null)
                {
                    PreviousElement = RootElement;
                }
            }

            return PreviousElement;
        }
        /// <summary>
        /// Separate landscape rules; the adapter's result is stored as PreviousElement as returned.
        /// </summary>
        public IWkGrafikElement AddLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddLine(name, layoutRules, layoutRulesLandscape, CatchInvalidInstance(onclick));
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;
            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// The string overloads wrap the text in a new WkElementContent. The WkElementContent
        /// overloads pass the caller's content unchanged.
        /// </summary>
        public IWkGrafikElement AddLabel(string name, LayoutRuleList layoutRules, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddLabel(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;
            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }
            return PreviousElement;
        }

        /// <summary>
        /// Label with separate portrait and landscape rules, both recorded as the previous rules.
        /// </summary>
        public IWkGrafikElement AddLabel(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddLabel(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddLabel(string name, LayoutRuleList layoutRules, WkElementProperties size, WkElementContent text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddLabel(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;
            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddLabel(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, WkElementContent text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddLabel(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Check box with a text label next to the box; the same previous-element bookkeeping as
        /// the labels.
        /// </summary>
        public IWkGrafikElement AddCheckBox(string name, LayoutRuleList layoutRules, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddCheckBox(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddCheckBox(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddCheckBox(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddCheckBox(string name, LayoutRuleList layoutRules, WkElementProperties size, WkElementContent text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddCheckBox(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Check box without text. A spacer named from the SPACER_ prefix and name is placed with
        /// layoutRules first. The box then goes to its right through LocateRightOfPreviousElement,
        /// which at that point combines the spacer's rules with RightOf the spacer. Both previous
        /// rule lists end up as layoutRules, the same lists the spacer was given.
        /// </summary>
        public IWkGrafikElement AddCheckBox(string name, LayoutRuleList layoutRules, WkElementProperties size, WkEventHandler onclick)
        {
            AddSpacer(LNG.NOWKT("SPACER_") + name, layoutRules, 4);
            PreviousElement = m_GrafikAdapter.AddCheckBox(name, null, CatchInvalidInstance(onclick), LocateRightOfPreviousElement, LocateRightOfPreviousElement, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddCheckBox(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, WkElementContent text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddCheckBox(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Combo box with initial text. Its click handler is wrapped like the other element
        /// handlers.
        /// </summary>
        public IWkGrafikElement AddComboBox(string name, LayoutRuleList layoutRules, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddComboBox(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddComboBox(string name, LayoutRuleList layoutRules, WkElementProperties size, WkElementContent text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddComboBox(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// HTML element from a WkHtmlElement, with the same portrait rules for landscape.
        /// </summary>
        public IWkGrafikElement AddHtml(string name, LayoutRuleList layoutRules, WkElementProperties size, WkHtmlElement text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddHtml(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Web view from a WkHtmlElement. AddIconListView hands its generated table to this method.
        /// </summary>
        public IWkGrafikElement AddWebView(string name, LayoutRuleList layoutRules, WkElementProperties size, WkHtmlElement text, WkEventHandler onclick)
        {
            text.ToHtmlString();

            PreviousElement = m_GrafikAdapter.AddWebView(name, text, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// 2019: Kategorie (Trennelement).
        /// </summary>
        public IWkGrafikElement AddCategory(string name, LayoutRuleList layoutRules, string text)
        {
            // Fixed category look: full width through CreateSize(1.0), text and background colors
            // from the adapter's resource keys, margin 16, 8, 16, 0, corner radius 8, XForms
            // padding 12 and 2, text size 10. The overload below takes all properties from the
            // caller instead.
            WkElementContent content = new WkElementContent(text);
            WkElementProperties props = WkElementProperties.CreateSize(1.0);
            props.SetTextColorKey(m_GrafikAdapter.WkResources.TextLightColorKey);
            props.SetBgColorKey(m_GrafikAdapter.WkResources.ActiveColorKey);
            props.Margin = new Offset(16, 8, 16, 0);
            props.CornerRadius = 8;
            props.XFormsPadding = new Offset(12, 2);
            props.SetTextSize(10);
            PreviousElement = m_GrafikAdapter.AddCategory(name, content, layoutRules, layoutRules, props);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// 2019: Kategorie (Trennelement).
        /// </summary>
        public IWkGrafikElement AddCategory(string name, LayoutRuleList layoutRules, string text, WkElementProperties props)
        {
            // Caller-supplied properties are passed unchanged; no style is added here.
            WkElementContent content = new WkElementContent(text);
            PreviousElement = m_GrafikAdapter.AddCategory(name, content, layoutRules, layoutRules, props);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Kann bei Image oder ohne sein.
        /// </summary>
        private IWkGrafikElement AddSimpleChooser(string name, LayoutRuleList layoutRules, IWkImage icon, string text, string headline, WkEventHandler onclick, WkChooserStyle chooserStyle = WkChooserStyle.Settings)
        {
            // Forwards to the WkChooserSetting overload with a null setting.
            return AddSimpleChooser(name, layoutRules, (WkChooserSetting)null, icon, text, headline, onclick);
        }

        /// <summary>
        /// Kann bei Image oder ohne sein.
        /// </summary>
        private IWkGrafikElement AddSimpleChooser(string name, LayoutRuleList layoutRules, WkElementProperties props, IWkImage icon, string text, string headline, WkEventHandler onclick)
        {
            // Outside XForms this becomes a regular chooser with props. On XForms the content gets
            // text, header and icon, and the adapter's simple chooser is used with props
            // unchanged.
            if (!WkEnvironment.Instance.IsXForm)
            {
                return AddChooser(name, layoutRules, props, icon, text, headline, onclick);
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);
            content.SetImage(icon);

            PreviousElement = m_GrafikAdapter.AddSimpleChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, props);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Kann bei Image oder ohne sein.
        /// </summary>
        private IWkGrafikElement AddSimpleChooser(string name, LayoutRuleList layoutRules, WkChooserSetting chooserSetting, IWkImage icon, string text, string headline, WkEventHandler onclick)
        {
            // Outside XForms this becomes the Borderless chooser with an icon. On XForms the
            // properties get full width from EditTextProps(1.0) and take chooserSetting, which may
            // be null.
            if (!WkEnvironment.Instance.IsXForm)
            {
                return AddChooser(name, layoutRules, icon, text, headline, onclick, WkChooserStyle.Borderless);
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);
            content.SetImage(icon);

            WkElementProperties size = EditTextProps(1.0);
            size.ChooserSetting = chooserSetting;
            PreviousElement = m_GrafikAdapter.AddSimpleChooser(name, content, onclick, layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        private IWkGrafikElement AddSimpleChooser(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, IWkImage icon, string text, string headline, WkEventHandler onclick, WkChooserStyle chooserStyle = WkChooserStyle.Borderless)
        {
            // Outside XForms this forwards to AddChooser with both rule lists. On XForms it builds
            // a full-width simple chooser with a light gray border of 1 and a setting holding the
            // given style.
            if (!WkEnvironment.Instance.IsXForm)
            {
                return AddChooser(name, layoutRules, layoutRulesLandscape, icon, text, headline, onclick, chooserStyle);
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);
            content.SetImage(icon);
            WkElementProperties size = EditTextProps(1.0);
            size.Border = 1;
            size.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            size.ChooserSetting = new WkChooserSetting() { ChooserStyle = chooserStyle };
            PreviousElement = m_GrafikAdapter.AddSimpleChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            if (!WkEnvironment.Instance.IsXForm)
            {
                PreviousElement = AddLine(AutoID, BelowPreviousElement, null);
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddChooser(string name, LayoutRuleList layoutRules, WkElementProperties size, string text, string headline, WkEventHandler onclick)
        {
            // The adapter method follows the style in size. On XForms, Vertical and Tour get their
            // own choosers, and styles other than WithBorder get the simple one. WithBorder and
            // anything outside XForms use the bordered chooser. On XForms with no style in size,
            // one is stored: WithBorder when a headline is given, Borderless otherwise, so size
            // must not be null there.
            WkChooserStyle? chooserStyle = size?.ChooserSetting?.ChooserStyle;

            if (WkEnvironment.Instance.IsXForm && chooserStyle == null)
            {
                WkChooserStyle choose = string.IsNullOrEmpty(headline) ? WkChooserStyle.Borderless : WkChooserStyle.WithBorder;
                if (size.ChooserSetting == null)
                {
                    size.ChooserSetting = new WkChooserSetting() { ChooserStyle = choose };
                }
                else
                {
                    size.ChooserSetting.ChooserStyle = choose;
                }
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);

            if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Vertical)
            {
                PreviousElement = m_GrafikAdapter.AddVerticalChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Tour)
            {
                PreviousElement = m_GrafikAdapter.AddTourChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else if (WkEnvironment.Instance.IsXForm && chooserStyle != WkChooserStyle.WithBorder)
            {
                PreviousElement = m_GrafikAdapter.AddSimpleChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else
            {
                PreviousElement = m_GrafikAdapter.AddChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddChooser(string name, LayoutRuleList layoutRules, string text, string headline, WkEventHandler onclick, WkChooserStyle chooserStyle = WkChooserStyle.Borderless)
        {
            // On XForms a Borderless chooser with a headline is raised to WithBorder. Outside
            // XForms the bordered chooser is used whatever the style. A separator line is then
            // added below it; the line becomes PreviousElement and is returned instead of the
            // chooser, so a caller that needs the chooser must look it up by name.
            if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Borderless && !string.IsNullOrEmpty(headline))
            {
                chooserStyle = WkChooserStyle.WithBorder;
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);

            WkElementProperties size = EditTextProps(1.0);
            size.Border = 1;
            size.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            size.ChooserSetting = new WkChooserSetting() { ChooserStyle = chooserStyle };

            if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Vertical)
            {
                PreviousElement = m_GrafikAdapter.AddVerticalChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Tour)
            {
                PreviousElement = m_GrafikAdapter.AddTourChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else if (chooserStyle == WkChooserStyle.WithBorder || !WkEnvironment.Instance.IsXForm)
            {
                PreviousElement = m_GrafikAdapter.AddChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else
            {
                PreviousElement = m_GrafikAdapter.AddSimpleChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            if (!WkEnvironment.Instance.IsXForm)
            {
                PreviousElement = AddLine(AutoID, BelowPreviousElement, null);
            }

            return PreviousElement;
        }

        /// <summary>
        /// Kann bei Image oder ohne sein.
        /// </summary>
        public IWkGrafikElement AddChooser(string name, LayoutRuleList layoutRules, IWkImage icon, string text, string headline, WkEventHandler onclick, WkChooserStyle chooserStyle = WkChooserStyle.Borderless)
        {
            // On XForms a Borderless chooser with a headline becomes WithBorder, and a remaining
            // Borderless or Settings style goes to AddSimpleChooser. Vertical gets the vertical
            // chooser, and any other style the bordered one. Outside XForms the bordered chooser
            // and a separator line are built, and the line is returned.
            if (WkEnvironment.Instance.IsXForm)
            {
                if (chooserStyle == WkChooserStyle.Borderless && !string.IsNullOrEmpty(headline))
                {
                    chooserStyle = WkChooserStyle.WithBorder;
                }
                if (chooserStyle == WkChooserStyle.Borderless || chooserStyle == WkChooserStyle.Settings)
                {
                    return AddSimpleChooser(name, layoutRules, icon, text, headline, onclick, chooserStyle);
                }
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);
            content.SetImage(icon);

            WkElementProperties size = EditTextProps(1.0);
            size.Border = 1;
            size.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Vertical)
            {
                PreviousElement = m_GrafikAdapter.AddVerticalChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else
            {
                PreviousElement = m_GrafikAdapter.AddChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            if (!WkEnvironment.Instance.IsXForm)
            {
                PreviousElement = AddLine(AutoID, BelowPreviousElement, null);
            }

            return PreviousElement;
        }

        /// <summary>
        /// Kann bei Image oder ohne sein.
        /// </summary>
        public IWkGrafikElement AddChooser(string name, LayoutRuleList layoutRules, WkElementProperties props, IWkImage icon, string text, string headline, WkEventHandler onclick)
        {
            if (WkEnvironment.Instance.IsXForm)
            {
                // props must not be null on XForms. A missing style is filled in on props itself,
                // WithBorder with a headline and Borderless without, so the caller's object is
                // changed. Outside XForms props is used as given, and a separator line is added
                // and returned.
                WkChooserStyle? chooserStyle = props?.ChooserSetting?.ChooserStyle;

                if (chooserStyle == null)
                {
                    WkChooserStyle choose = string.IsNullOrEmpty(headline) ? WkChooserStyle.Borderless : WkChooserStyle.WithBorder;
                    if (props.ChooserSetting == null)
                    {
                        props.ChooserSetting = new WkChooserSetting() { ChooserStyle = choose };
                    }
                    else
                    {
                        props.ChooserSetting.ChooserStyle = choose;
                    }
                }

                if (chooserStyle == WkChooserStyle.Borderless || chooserStyle == WkChooserStyle.Settings)
                {
                    return AddSimpleChooser(name, layoutRules, props, icon, text, headline, onclick);
                }
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);
            content.SetImage(icon);
            // The style is read from props again here, so a style stored just above counts for the
            // Vertical test.
            if (WkEnvironment.Instance.IsXForm && props.ChooserSetting.ChooserStyle == WkChooserStyle.Vertical)
            {
                PreviousElement = m_GrafikAdapter.AddVerticalChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, props);
            }
            else
            {
                PreviousElement = m_GrafikAdapter.AddChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, props);
            }
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            if (!WkEnvironment.Instance.IsXForm)
            {
                PreviousElement = AddLine(AutoID, BelowPreviousElement, null);
            }

            return PreviousElement;
        }

        /// <summary>
        /// Kann bei Image oder ohne sein.
        /// </summary>
        public IWkGrafikElement AddChooser(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, IWkImage icon, string text, string headline, WkEventHandler onclick, WkChooserStyle chooserStyle = WkChooserStyle.Borderless)
        {
            // Same style rules as the icon overload without landscape rules. The bordered chooser
            // receives both rule lists, and both are recorded as the previous rules.
            if (WkEnvironment.Instance.IsXForm)
            {
                if (chooserStyle == WkChooserStyle.Borderless && !string.IsNullOrEmpty(headline))
                {
                    chooserStyle = WkChooserStyle.WithBorder;
                }
                if (chooserStyle == WkChooserStyle.Borderless || chooserStyle == WkChooserStyle.Settings)
                {
                    return AddSimpleChooser(name, layoutRules, layoutRulesLandscape, icon, text, headline, onclick, chooserStyle);
                }
            }

            WkElementContent content = new WkElementContent(text);
            content.SetHeader(headline);
            content.SetImage(icon);

            WkElementProperties size = EditTextProps(1.0);
            size.Border = 1;
            size.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Vertical)
            {
                PreviousElement = m_GrafikAdapter.AddVerticalChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else
            {
                PreviousElement = m_GrafikAdapter.AddChooser(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            }
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            if (!WkEnvironment.Instance.IsXForm)
            {
                PreviousElement = AddLine(AutoID, BelowPreviousElement, null);
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddChooser(string componentId, string chooserHeader, string strName,
            string strIconLeft, string strIconRight, WkEventHandler hwnd, WkChooserStyle chooserStyle = WkChooserStyle.Borderless)
        {
            WkElementProperties eleSize;

            // Composite chooser placed below the previous element. Its width is full through
            // EditTextProps(1.0) on XForms and 0.8 of the screen otherwise. On XForms a Borderless
            // style with a header becomes WithBorder, as in the other overloads.
            if (WkEnvironment.Instance.IsXForm)
            {
                eleSize = EditTextProps(1.0);
                if (chooserStyle == WkChooserStyle.Borderless && !string.IsNullOrEmpty(chooserHeader))
                {
                    chooserStyle = WkChooserStyle.WithBorder;
                }
            }
            else
            {
                eleSize = EditTextProps(0.8);
            }

            // BelowPreviousElement is read once, before the chooser exists. These rules therefore
            // anchor to the element before the chooser, and the filler further down reuses them.
            LayoutRuleList layoutRules = new LayoutRuleList();
            layoutRules.AddList(BelowPreviousElement);

            IWkGrafikElement result;
            // On XForms the style picks the simple, vertical or regular chooser. The left icon is
            // loaded by name through the adapter for the simple and regular forms.
            if (WkEnvironment.Instance.IsXForm && (chooserStyle == WkChooserStyle.Borderless || chooserStyle == WkChooserStyle.Settings))
            {
                result = AddSimpleChooser(LNG.NOWKT(componentId), layoutRules, eleSize,
                    m_GrafikAdapter.GetImage(strIconLeft), strName, chooserHeader, CatchInvalidInstance(hwnd));
            }
            else if (WkEnvironment.Instance.IsXForm && chooserStyle == WkChooserStyle.Vertical)
            {
                WkElementContent content = new WkElementContent(strName);
                result = m_GrafikAdapter.AddVerticalChooser(LNG.NOWKT(componentId), content, CatchInvalidInstance(hwnd), layoutRules, layoutRules, eleSize);
            }
            else
            {
                result = AddChooser(LNG.NOWKT(componentId), layoutRules, eleSize,
                    m_GrafikAdapter.GetImage(strIconLeft), strName, chooserHeader, CatchInvalidInstance(hwnd));
            }

            // Outside XForms a separator line is placed below componentId and returned. With a
            // right icon, an invisible filler named componentId + "--F1" and the icon, aligned to
            // MAINLAYOUT's right edge below the filler, are added as well.
            if (!WkEnvironment.Instance.IsXForm)
            {
                IWkGrafikElement line1 = AddLine(AutoID, Place_at(Locate.Below, componentId), NullWkEventHandler);   // Trennlinie zum nächsten Element
                if (string.IsNullOrEmpty(strIconRight))
                {
                    return line1;
                }
                // The filler is 1 pixel wide, and its height is the control icon height divided by
                // 2.7, truncated. A height of 54 gives 20, so the icon below the filler starts 20
                // pixels below the anchor the chooser uses.
                AddFiller(componentId + "--F1", layoutRules, WkElementProperties.CreateSizePx(1, (int)(DefaultIconCtrlSize.height / 2.7))).Visible(false);
                AddDrawable(AutoID, Place_at(Locate.Below, componentId + "--F1", Locate.AlignParentRight, "MAINLAYOUT"), DefaultIconCtrlSize, strIconRight, NullWkEventHandler);
                // IconButton am rechten Bildschirmrand
                return line1;
            }

            return result;
        }

        /// <summary>
        /// Date and time pickers get no click handler and take the initial value as content.
        /// </summary>
        public IWkGrafikElement AddDatePicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, DateTime dateTime, WkElementProperties props)
        {
            WkElementContent content = new WkElementContent(dateTime);
            PreviousElement = m_GrafikAdapter.AddDatePicker(name, content, null, layoutRules, layoutRulesLandscape, props);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddTimePicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, DateTime dateTime, WkElementProperties props)
        {
            WkElementContent content = new WkElementContent(dateTime);
            PreviousElement = m_GrafikAdapter.AddTimePicker(name, content, null, layoutRules, layoutRulesLandscape, props);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// The string array becomes the content; the private overload below does the shared
        /// previous-element bookkeeping.
        /// </summary>
        public IWkGrafikElement AddItemPicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, string[] items, WkElementProperties props)
        {
            WkElementContent content = new WkElementContent(items);
            return AddItemPicker(name, layoutRules, layoutRulesLandscape, props, content);
        }

        private IWkGrafikElement AddItemPicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties props, WkElementContent wkst)
        {
            PreviousElement = m_GrafikAdapter.AddItemPicker(name, wkst, null, layoutRules, layoutRulesLandscape, props);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddItemPicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape,
            int min, int max, WkElementProperties props)
        {
            // Items are the whole numbers from min to max as strings; a max below min is raised to
            // min, which gives one item. Example: min 3 and max 6 give "3","4","5","6".
            if (max < min)
            {
                max = min;
            }

            string[] items = new string[max - min + 1];
            WkElementContent wkst;
            int i = min;
            while (i - min < items.Length)
            {
                items[i - min] = i.ToString();
                i++;
            }

            wkst = new WkElementContent(items);

            // Without props, a number keyboard input type is set. SetSize(0.3) is applied in both
            // cases, so a props object passed by the caller is changed.
            if (props == null)
            {
                props = WkElementProperties.Create();
                props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            }

            props.SetSize(0.3);

            return AddItemPicker(name, layoutRules, layoutRulesLandscape, props, wkst);
        }

        public IWkGrafikElement AddItemPicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape,
            int min, int max, WkElementProperties props, WkElementContent wkst)
        {
            // Same range rule as above, but the items are written into the caller's content with
            // SetItems.
            if (max < min)
            {
                max = min;
            }

            string[] items = new string[max - min + 1];
            for (int i = min; i <= max; i++)
            {
                items[i - min] = i.ToString();
            }

            wkst.SetItems(items);

            if (props == null)
            {
                props = WkElementProperties.Create();
                props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            }

            props.SetSize(0.3);

            return AddItemPicker(name, layoutRules, layoutRulesLandscape, props, wkst);
        }

        public IWkGrafikElement AddItemPicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape,
            double min, double max, WkElementProperties props, WkElementContent wkst)
        {
            if (max < min)
            {
                max = min;
            }

            // Bounds are truncated toward zero before the range is built: min 1.7 and max 4.2 give
            // "1" to "4", and min -1.5 with max 2.5 gives "-1" to "2". The loop compares against
            // the untruncated max, which for these values ends at the same number.
            string[] items = new string[(int)max - (int)min + 1];
            for (int i = (int)min; i <= max; i++)
            {
                items[i - (int)min] = i.ToString();
            }

            wkst.SetItems(items);

            if (props == null)
            {
                props = WkElementProperties.Create();
                props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            }

            props.SetSize(0.3);

            return AddItemPicker(name, layoutRules, layoutRulesLandscape, props, wkst);
        }

        public IWkGrafikElement AddItemPicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape,
            double min, double dSchrittweite, int iAnzSchritte, WkElementProperties props)
        {
            // Builds iAnzSchritte + 1 values starting at min, each dSchrittweite apart. A step
            // below 0.1 is raised to 0.1, and a count below 1 to 1. Example: min 1.0, step 0.5 and
            // count 4 give 1.0, 1.5, 2.0, 2.5, 3.0.
            if (dSchrittweite < 0.1)
            {
                dSchrittweite = 0.1;
            }
            if (iAnzSchritte < 1)
            {
                iAnzSchritte = 1;
            }
            string[] items = new string[iAnzSchritte + 1];
            WkElementContent wkst;
            for (int i = 0; i < items.Length; i++)
            {
                // One decimal in the current culture, so the decimal separator follows the device
                // settings. Drift from the repeated addition is rounded to one decimal and usually
                // does not show.
                items[i] = string.Format("{0:#0.0}", min);
                min += dSchrittweite;
            }

            wkst = new WkElementContent(items);

            if (props == null)
            {
                props = WkElementProperties.Create();
                props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            }

            props.SetSize(0.3);

            return AddItemPicker(name, layoutRules, layoutRulesLandscape, props, wkst);
        }

        public IWkGrafikElement AddItemPicker(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape,
            int min, int iSchrittweite, int iAnzSchritte, WkElementProperties props, WkElementContent wkst)
        {
            // Integer form of the step picker: a step below 1 becomes 1, and a count below 1
            // becomes 1. Example: min 10, step 5 and count 3 give 10, 15, 20, 25, written into
            // wkst.
            if (iSchrittweite < 1)
            {
                iSchrittweite = 1;
            }
            if (iAnzSchritte < 1)
            {
                iAnzSchritte = 1;
            }
            string[] items = new string[iAnzSchritte + 1];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = min.ToString();
                min += iSchrittweite;
            }

            wkst.SetItems(items);

            if (props == null)
            {
                props = WkElementProperties.Create();
                props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            }

            props.SetSize(0.3);

            return AddItemPicker(name, layoutRules, layoutRulesLandscape, props, wkst);
        }
        /// <summary>
        /// The base class returns UNDEFINED; derived pages can override this.
        /// </summary>
        public virtual WkScannerTypes GetScannerTypes()
        {
            return new WkScannerTypes(WkScannerTypes.UNDEFINED);
        }
        /// <summary>
        /// Ignored once the page is disposed. Otherwise the handler goes to the scheduler's
        /// AddOrReplaceListener. AddScannerTextField registers OnProcessScanningEdittext here, and
        /// RemoveScanListener removes by passing this page.
        /// </summary>
        public void AddScanListener(WkScheduler<IWkScanResult>.ChangedEventHandler sl)
        {
            if (InstanceIsInvalid)
                return;

            WkScheduler<IWkScanResult>.Instance.AddOrReplaceListener(sl);
        }
        public void RemoveScanListener()
        {
            WkScheduler<IWkScanResult>.Instance.RemoveListener(this);
        }
        /// <summary>
        /// Returns the focused element only when it belongs to this page's adapter. Outside XForms,
        /// the element registered under the focused element's name must be the same object. On
        /// XForms, the registered element's name must end with the focused name. In all other
        /// cases, and without adapter or focus, the result is null.
        /// </summary>
        protected object GetMyCurrentFocus()
        {
            if (m_GrafikAdapter == null)
            {
                return null;
            }
            object curEle = m_GrafikAdapter.GetCurrentFocus();
            if (curEle == null)
            {
                return null;
            }

            if (!WkEnvironment.Instance.IsXForm)
            {
                if (Object.ReferenceEquals(m_GrafikAdapter.GetElement(((IWkGrafikElement)curEle).Name), curEle))
                {
                    return curEle;
                }
            }
            else
            {
                string curName = ((IWkGrafikElement)curEle).Name;
                if (m_GrafikAdapter.GetElement(((IWkGrafikElement)curEle).Name)?.Name.EndsWith(curName) == true)
                {
                    return curEle;
                }
            }

            return null;
        }
        /// <summary>
        /// A disposed page is never in front. A tab page inside a tab holder counts only while the
        /// holder shows it as the current tab and CurrentPage is a tab page. Any other page counts
        /// only while it is CurrentPage.
        /// </summary>
        protected bool IamForeground()
        {
            if (InstanceIsInvalid)
                return false;

            if (this is IWkTabPage && m_Parent != null && m_Parent is IWkIsTabHolderPage)
            {
                MDETabholder tabholder = ((IWkIsTabHolderPage)m_Parent).Tabholder;
                if (tabholder == null)
                    return false;
                return ReferenceEquals(tabholder.GetAktuelleTabPage(), this) && CurrentPage is IWkTabPage;
            }
            return ReferenceEquals(CurrentPage, this);
        }
        /// <summary>
        /// Scan callback. Null results and scans that arrive while another page is in front are
        /// ignored. Otherwise the barcode is written into this page's focused edit text, and a scan
        /// with focus on another kind of element is dropped.
        /// </summary>
        protected void OnProcessScanningEdittext(IWkScanResult scanResult)
        {
            if (scanResult == null || !IamForeground())
            {
                return;
            }

            var curEle = GetMyCurrentFocus();
            if (curEle != null)
            {
                if (curEle is IWkEditText)
                {
                    // The text is written on the UI thread and waited for. The key event
                    // afterwards confirms it as if the user had typed it.
                    m_GrafikAdapter.RunOnUiThreadSync(() =>
                    {
                        m_GrafikAdapter.UpdateText(curEle, scanResult.Barcode);
                        ((IWkEditText)curEle).DispatchKeyEvent(0); // Callback EditChanged auslösen
                    });
                }
            }
        }
        public IWkGrafikElement AddScannerTextField(string name, LayoutRuleList layoutRules, WkElementProperties size, bool bLeft, IWkScannerHandler scannerHandler, EventHandler OnProcessScanning)
        {
            // The portrait rules also serve as the landscape rules.
            return AddScannerTextField(name, layoutRules, layoutRules, size, bLeft, scannerHandler, OnProcessScanning);
        }

        public IWkGrafikElement AddScannerTextField(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, bool bLeft, IWkScannerHandler scannerHandler, EventHandler OnEditTextChanged)
        {
            // Registers the page's scan callback, then adds an edit box with empty text. The
            // caller's handler runs from the box's click event, and text changes get an empty
            // handler, so typing alone does not reach the caller. AddEditBox wraps both handlers,
            // so they stop after Dispose.
            AddScanListener(OnProcessScanningEdittext);
            return AddEditBox(name, layoutRules, layoutRulesLandscape, size, "",
                new WkEventHandler(
                    onClick: new EventHandler(delegate (object sender, EventArgs e)
                    {
                        // The soft keyboard is hidden when the entry is confirmed, by the
                        // keyboard's action key or by a scan.
                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                        OnEditTextChanged?.Invoke(sender, e);
                    }),
                    onTextChanged: new EventHandler(delegate (object sender, EventArgs e) { })));
        }

        /// <summary>
        /// Info box with up to three buttons. A page without adapter shows nothing and calls no
        /// handler.
        /// </summary>
        public void ShowMessageBoxFrage(string strTitle, string strMessage,
            string strTextBtn1, EventHandler evHndBtn1,
            string strTextBtn2, EventHandler evHndBtn2,
            string strTextBtn3 = null, EventHandler evHndBtn3 = null)
        {
            if (m_GrafikAdapter == null)
            {
                return;
            }

            m_GrafikAdapter.CreateMessageBox().ShowMessageBox(MessageType2.Info, strTitle, strMessage, strTextBtn1, evHndBtn1, strTextBtn2, evHndBtn2, strTextBtn3, evHndBtn3);
        }

        /// <summary>
        /// Warning box with one button.
        /// </summary>
        public void ShowMessageBoxHinweis(string strTitle, string strMessage,
            string strTextBtn, EventHandler evHndBtn = null)
        {
            if (m_GrafikAdapter == null)
            {
                evHndBtn.Invoke(this, EventArgs.Empty);
                return;
            }

            m_GrafikAdapter.CreateMessageBox().ShowMessageBox(MessageType2.Warning, strTitle, strMessage, strTextBtn, evHndBtn, null, null, null, null);
        }

        /// <summary>
        /// Posted through RunOnUiThread rather than shown directly. timeMillis is handed to the box
        /// with the button and handler.
        /// </summary>
        public void ShowMessageBoxAutoClose(string strTitle, string strMessage, int timeMillis,
        string strTextBtn, EventHandler evHndBtn)
        {
            if (m_GrafikAdapter == null)
            {
                return;
            }

            m_GrafikAdapter.RunOnUiThread(() =>
            {
                m_GrafikAdapter.CreateMessageBox().ShowMessageBoxAutoClose(MessageType2.Warning, strTitle, strMessage, timeMillis, strTextBtn, evHndBtn, null, null, null, null);
            });
        }

        /// <summary>
        /// Error box with up to three buttons. A page without adapter shows nothing and calls no
        /// handler.
        /// </summary>
        public void ShowMessageBoxFehler(string strTitle, string strMessage,
            string strTextBtn1, EventHandler evHndBtn1 = null,
            string strTextBtn2 = null, EventHandler evHndBtn2 = null,
            string strTextBtn3 = null, EventHandler evHndBtn3 = null)
        {
            if (m_GrafikAdapter == null)
            {
                return;
            }

            m_GrafikAdapter.CreateMessageBox().ShowMessageBox(MessageType2.Error, strTitle, strMessage, strTextBtn1, evHndBtn1, strTextBtn2, evHndBtn2, strTextBtn3, evHndBtn3);
        }


        /// <summary>Button with an image (and an optional text), as the status bar shows driver, mail and connection.</summary>
        public IWkGrafikElement AddDashButton(string name, LayoutRuleList layoutRules, WkElementProperties size, IWkImage image, string text, WkEventHandler onclick)
        {
            WkElementContent content = new WkElementContent(text);
            content.SetImage(image);
            PreviousElement = m_GrafikAdapter.AddDashButton(name, content, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;
            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }
            return PreviousElement;
        }

        /// <summary>
        /// Buttons, password fields and edit fields join the focus chain: the field added before
        /// gets this one as its next focus. Example: AddEditBox "a" followed by AddButton "b" makes
        /// b the next focus of a. Labels and other elements leave PreviousFocusableElement
        /// unchanged.
        /// </summary>
        public IWkGrafikElement AddButton(string name, LayoutRuleList layoutRules, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddButton(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRules, size);

            if (PreviousFocusableElement != null)
            {
                PreviousFocusableElement.SetNextFocus(PreviousElement);
            }
            PreviousFocusableElement = PreviousElement;
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddButton(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddButton(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);

            if (PreviousFocusableElement != null)
            {
                PreviousFocusableElement.SetNextFocus(PreviousElement);
            }
            PreviousFocusableElement = PreviousElement;
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Same bookkeeping as AddButton, including the focus chain, for a password field.
        /// </summary>
        public IWkGrafikElement AddPassword(string name, LayoutRuleList layoutRules, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddPassword(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRules, size);

            if (PreviousFocusableElement != null)
            {
                PreviousFocusableElement.SetNextFocus(PreviousElement);
            }
            PreviousFocusableElement = PreviousElement;
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Password field with separate landscape rules; it joins the focus chain like the buttons.
        /// </summary>
        public IWkGrafikElement AddPassword(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddPassword(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);

            if (PreviousFocusableElement != null)
            {
                PreviousFocusableElement.SetNextFocus(PreviousElement);
            }
            PreviousFocusableElement = PreviousElement;
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Edit field that joins the focus chain. AddScannerTextField builds on the landscape form
        /// below.
        /// </summary>
        public IWkGrafikElement AddEditBox(string name, LayoutRuleList layoutRules, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddEditText(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRules, size);

            if (PreviousFocusableElement != null)
            {
                PreviousFocusableElement.SetNextFocus(PreviousElement);
            }
            PreviousFocusableElement = PreviousElement;
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddEditBox(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, string text, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddEditText(name, new WkElementContent(text), CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);

            if (PreviousFocusableElement != null)
            {
                PreviousFocusableElement.SetNextFocus(PreviousElement);
            }
            PreviousFocusableElement = PreviousElement;
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// On XForms a file with the extension .key, compared case-sensitively, goes to the SVG
        /// drawable. Other files, and any file outside XForms, use the regular drawable. The
        /// landscape overload below uses the regular one whatever the file.
        /// </summary>
        public IWkGrafikElement AddDrawable(string name, LayoutRuleList layoutRules, WkElementProperties size, string filename, WkEventHandler onclick)
        {
            if (Path.GetExtension(filename) == ".key" && WkEnvironment.Instance.IsXForm)
            {
                PreviousElement = m_GrafikAdapter.AddSvgDrawable(name, filename, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }
            else
            {
                PreviousElement = m_GrafikAdapter.AddDrawable(name, filename, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            }

            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddDrawable(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, string filename, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddDrawable(name, filename, CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Passes filename and the wrapped handler to the adapter's AddUnterschrift with the same
        /// rules for both orientations.
        /// </summary>
        public IWkGrafikElement AddUnterschrift(string name, LayoutRuleList layoutRules, WkElementProperties size, string filename, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddUnterschrift(name, filename, CatchInvalidInstance(onclick), layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }
        /// <summary>
        /// Same with separate landscape rules.
        /// </summary>
        public IWkGrafikElement AddUnterschrift(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, string filename, WkEventHandler onclick)
        {
            PreviousElement = m_GrafikAdapter.AddUnterschrift(name, filename, CatchInvalidInstance(onclick), layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddIconListView<T>(string name, LayoutRuleList layoutRules, WkElementProperties size, WkElementContent headline, IWkListAdapter<T> listAdapter, WkEventHandler evh, string id, string icon, string iconlabel)
        {
            // A page with a scroll layout is rejected with WkException before anything is built.
            if (GrafikLayout is IWkMayHaveScrollLayout && ((IWkMayHaveScrollLayout)GrafikLayout).ScrollLayout)
            {
                throw new WkException(LNG.DE("Ein Dialog, der das ScrollLayout-Attribut besitzt, kann keine IconListView enthalten."));
            }

            // The list is rendered as an HTML table and shown through AddWebView, and the full
            // HTML is logged.
            WkHtmlElement html = GetIconListViewContent(size, listAdapter, id, icon, iconlabel);
            string ergtxt = html.ToHtmlString();
            WkEnvironment.Instance.Logger.log("#### HTML" + "\r\n" + ergtxt);
            return AddWebView(name, layoutRules, size, html, evh);
        }

        public WkHtmlElement GetIconListViewContent<T>(WkElementProperties size, IWkListAdapter<T> listAdapter, string id, string icon, string iconlabel)
        {
            // Only DataRow items are accepted, checked on the first item. An empty or null adapter
            // passes the check.
            if (listAdapter != null)
            {
                if (listAdapter.Count > 0)
                {
                    if (!(listAdapter[0] is DataRow))
                    {
                        throw new WkException("Für Template 'T' ist nur DataRow implementiert.");
                    }
                }
            }

            // The text size comes from the list adapter. The environment's web view preference is
            // used when there is no adapter or it reports 0.
            int tsize;
            if (listAdapter != null)
            {
                tsize = listAdapter.TextSize;
            }
            else
            {
                tsize = WkEnvironment.Instance.PreferredTextSizeWebView;
            }
            if (tsize == 0)
            {
                tsize = WkEnvironment.Instance.PreferredTextSizeWebView;
            }
            WkEnvironment.Instance.Logger.log("***** GetIconListViewContent textsize=" + tsize);

            string tableAttr = "width='100%' border='0' cellpadding='1' cellspacing='0'";
            WkHtmlTableGenerator gener = new WkHtmlTableGenerator("<html><head><meta charset=\"utf-8\">\r\n", "</body></html>", tableAttr);
            WkHtmlElement mlist = new WkHtmlElement(string.Empty);
            // Cells are grouped cols to a row. With 5 items and cols 2, rows open at items 0, 2
            // and 4, and close after items 1 and 3.
            if (listAdapter != null && listAdapter.Count > 0)
            {
                DataRow row;
                int cols = 1;
                // A null size, or a Columns value below 2, gives one column.
                if (size != null && size.Columns > 1)
                {
                    cols = size.Columns;
                }
                string eintrag = string.Empty;
                for (int i = 0; i < listAdapter.Count; i++)
                {
                    row = listAdapter[i] as DataRow;
                    if (i % cols == 0)
                    {
                        mlist.Add("<tr style='text-decoration : none; font-size: " + tsize + "pt; background-color: #BGCOLOR#' >");
                    }
                    eintrag = "<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#><center>" + row[icon]?.ToString() + "<br>" + row[iconlabel]?.ToString() + "</center></td>";
                    // The click placeholder is replaced by the generator's internal click URL, and
                    // #INTERNALKEY# by the HTML-encoded value of the id column. A click on a cell
                    // can therefore be traced to its row.
                    eintrag = eintrag.Replace(gener.ClickHashTag, gener.InternalClickUrl);
                    eintrag = eintrag.Replace("#INTERNALKEY#", WkUtil.ToStringHtmlEncode(row[id]));
                    mlist.Add(eintrag);
                    if ((i + 1) % cols == 0)
                    {
                        mlist.Add("</tr>");
                    }
                }
            }
            else
            {
                // An empty or null list renders one centered row with a localized text.
                mlist.Add("<tr><td><center>" + LNG.DE(JalreRio.LNG.WKT_(73106)) + "</center></td></tr>");
            }

            WkHtmlElement htmle = gener.Generate(mlist);
            WkEnvironment.Instance.Logger.log("***** GetIconListViewContent 2021.04 htmle=" + htmle.ToHtmlString());
            return htmle;
        }

        public IWkGrafikElement AddListView<T>(string name, LayoutRuleList layoutRules, WkElementProperties size, WkElementContent headline, IWkListAdapter<T> listAdapter)
        {
            // As with AddIconListView, a page with a scroll layout is rejected before the list is
            // built.
            if (GrafikLayout is IWkMayHaveScrollLayout && ((IWkMayHaveScrollLayout)GrafikLayout).ScrollLayout)
            {
                throw new WkException(LNG.DE("Ein Dialog, der das ScrollLayout-Attribut besitzt, kann keine ListView enthalten."));
            }

            PreviousElement = m_GrafikAdapter.AddListView(name, headline, listAdapter, layoutRules, layoutRules, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRules;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        /// <summary>
        /// Native list with separate landscape rules; both rule lists are recorded as the previous
        /// rules.
        /// </summary>
        public IWkGrafikElement AddListView<T>(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, WkElementContent headline, IWkListAdapter<T> listAdapter)
        {
            PreviousElement = m_GrafikAdapter.AddListView(name, headline, listAdapter, layoutRules, layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }

        public IWkGrafikElement AddSortableListView(string name, LayoutRuleList layoutRules, WkElementProperties size,
            WkElementContent headline, System.Data.DataTable listAdapter)
        {
            // The portrait rules also serve as the landscape rules.
            return AddSortableListView(name, layoutRules, layoutRules, size, headline,
                listAdapter);
        }

        public IWkGrafikElement AddSortableListView(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size,
           WkElementContent headline, System.Data.DataTable listAdapter)
        {
            // The DataTable goes to the adapter directly, without a WkArray wrapper.
            PreviousElement = m_GrafikAdapter.AddSortableListView(name, headline, listAdapter, layoutRules,
                layoutRulesLandscape, size);
            PreviousLayoutRulesPortrait = layoutRules;
            PreviousLayoutRulesLandscape = layoutRulesLandscape;

            if (RootElement == null)
            {
                RootElement = PreviousElement;
            }

            return PreviousElement;
        }
        #endregion

        #region Android ActionBarActivity / MenuItems

        public void AddTitleBar(string strContent, string stBaseName)
        {
            throw new WkNotImplementedException(LNG.NOWKT("AddTitleBar ist nicht implementiert"));
        }
        #endregion
    }
}
