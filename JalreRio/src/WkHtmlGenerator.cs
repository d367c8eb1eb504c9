/*
 * Base HTML generator that holds process-wide static settings shared by every instance, the names
 * of script functions, and the strings used as click links and click hashtags. Its Generate
 * overloads return the element unchanged. Its virtual properties forward to the static values, so
 * subclasses change behaviour by overriding them.
 */
namespace JalreRio
{
    public class WkHtmlGenerator : IWkHtmlGenerator
    {

        public const string INTERNAL_CLICK_PREFIX = "internal://click";
        /// <summary>
        /// When false, the click strings gain the internal-click prefix and WkHtmlPageGenerator
        /// leaves out its head, style and script markup.
        /// </summary>
        public static bool bJavaScriptNotLimited = true;
        public static int SdkInt = 99;
        /// <summary>
        /// Used by WkHtmlPageGenerator whenever it is given no style of its own.
        /// </summary>
        protected static string GlobalCustomStyle = string.Empty;

        public const string CallbackFunctionName = "resolvePromise";
        public static class FunctionName
        {
            public const string Log = "Log";
            public const string OnLongClick = "OnLongClick";
            public const string SetColorSelect = "SetColorSelect";
            public const string GetColor = "GetColor";
            public const string OnClick = "OnClick";
            public const string IsSelected = "IsSelected";
            public const string Unselect = "Unselect";
        }

        public static void SetGlobalCustomStyle(string style)
        {
            // Null and empty both reset the shared style to string.Empty, so readers never see
            // null.
            if(string.IsNullOrEmpty(style))
            {
                GlobalCustomStyle = string.Empty;
                return;
            }
            GlobalCustomStyle = style;
        }

        /// <summary>
        /// Static and evaluated at each read, so the value follows the current setting of
        /// bJavaScriptNotLimited.
        /// </summary>
        public static string INTERNAL_CLICK
        {
            get
            {
                return bJavaScriptNotLimited? CWKLNG.NOWKT("#INTERNALKEY#")
                    : INTERNAL_CLICK_PREFIX + CWKLNG.NOWKT("#INTERNALKEY#");
            }
        }
        public static string INTERNAL_CLICK_EXTRA
        {
            get
            {
                return bJavaScriptNotLimited ? CWKLNG.NOWKT("#INTERNALKEYEXTRA#")
                    : INTERNAL_CLICK_PREFIX + CWKLNG.NOWKT("#INTERNALKEYEXTRA#") ;
            }
        }
        public static string INTERNAL_CLICK_EXTRA_2
        {
            get
            {
                return  bJavaScriptNotLimited ? CWKLNG.NOWKT("#INTERNALKEYEXTRA2#")
                    : INTERNAL_CLICK_PREFIX + CWKLNG.NOWKT("#INTERNALKEYEXTRA2#");
            }
        }
        /// <summary>
        /// Instance members default to the static click strings; a subclass can override them per
        /// generator.
        /// </summary>
        public virtual string InternalClickUrl
        {
            get
            {
                return INTERNAL_CLICK;
            }
        }
        public virtual string InternalClickUrlExtra
        {
            get
            {
                return INTERNAL_CLICK_EXTRA;
            }
        }
        public virtual string InternalClickUrlExtra2
        {
            get
            {
                return INTERNAL_CLICK_EXTRA_2;
            }
        }

        public virtual string ClickHashTag
        {
            get
            {
                return CWKLNG.NOWKT("#INTERNALCLICK(TR)#");
            }
        }
        public virtual string ClickHashTagExtra
        {
            get
            {
                return CWKLNG.NOWKT("#INTERNALCLICK(TE)#");
            }
        }
        public virtual string ClickHashTagExtra2
        {
            get
            {
                return CWKLNG.NOWKT("#INTERNALCLICK(TF)#");
            }
        }

        /// <summary>
        /// Both overloads return the same element untouched unless a subclass overrides them.
        /// </summary>
        public virtual WkHtmlElement Generate(WkHtmlElement html, int selectedPos)
        {
            return html;
        }

        public virtual WkHtmlElement Generate(WkHtmlElement html, string style= null)
        {
            return html;
        }
    }
}
