/*
 * Several small helpers share this namespace. WkEventHandler holds three optional delegates, and
 * WkAsyncEventHandler hands out wrappers that run each one on a new thread. WkRetardEventHandler
 * fires one callback once after a delay. LNG and WkStringExtensions capitalise and format text,
 * and their DE calls go through StringUtils.Format. BijectiveTable keeps a two-way map in two
 * hashtables. WkStringBuilderHandler edits a copy of a text and can reset it, and StringUtils
 * holds prefix, search, split and out-of-range-tolerant substring helpers.
 */
namespace JalreRio
{
    /// <summary>
    /// Each getter returns a new delegate bound to a private forwarder rather than the stored
    /// delegate, so the caller raising the event does not wait for the handler, which runs on a
    /// thread of its own.
    /// </summary>
    public class WkAsyncEventHandler : WkEventHandler
    {
        public WkAsyncEventHandler(System.EventHandler onClick) : base(onClick)
        {
        }
        public WkAsyncEventHandler(System.EventHandler onClick, System.EventHandler onTextChanged) : base(onClick, onTextChanged)
        {
        }
        public WkAsyncEventHandler(System.EventHandler onClick, System.EventHandler onTextChanged, System.EventHandler onLongClick) : base(onClick, onTextChanged, onLongClick)
        {
        }

        /// <summary>
        /// Null when no click delegate was given, so callers can skip wiring the event. The same
        /// holds for the other two getters.
        /// </summary>
        public override System.EventHandler GetOnClick()
        {
            if (m_OnClick == null)
                return null;
            return new System.EventHandler(AsyncEventhandler);
        }
        private void AsyncEventhandler(object sender, System.EventArgs args)
        {
            // The field is read when the event fires, not when the wrapper was fetched. After
            // Dispose the wrapper therefore starts no thread.
            System.EventHandler handler = m_OnClick;
            if (handler == null)
                return;
            // Each event gets its own new thread, with no pooling or joining. Two quick events can
            // run the handler at the same time.
            System.Threading.Thread t = new System.Threading.Thread(
                (System.Threading.ThreadStart)delegate ()
                {
                    handler(sender, args);
                });
            t.Start();
        }

        public override System.EventHandler GetOnTextChanged()
        {
            if (m_OnTextChanged == null)
                return null;
            return new System.EventHandler(AsyncOnTextChangedEventhandler);
        }
        /// <summary>
        /// Same pattern as the click forwarder, for the text-changed delegate.
        /// </summary>
        private void AsyncOnTextChangedEventhandler(object sender, System.EventArgs args)
        {
            System.EventHandler handler = m_OnTextChanged;
            if (handler == null)
                return;
            System.Threading.Thread t = new System.Threading.Thread(
                (System.Threading.ThreadStart)delegate ()
                {
                    handler(sender, args);
                });
            t.Start();
        }

        public override System.EventHandler GetOnLongClick()
        {
            if (m_OnLongClick == null)
                return null;
            return new System.EventHandler(AsyncOnLongClickEventhandler);
        }
        /// <summary>
        /// Same pattern as the click forwarder, for the long-click delegate.
        /// </summary>
        private void AsyncOnLongClickEventhandler(object sender, System.EventArgs args)
        {
            System.EventHandler handler = m_OnLongClick;
            if (handler == null)
                return;
            System.Threading.Thread t = new System.Threading.Thread(
                (System.Threading.ThreadStart)delegate ()
                {
                    handler(sender, args);
                });
            t.Start();
        }
    }
    /// <summary>
    /// A one-shot delay: the callback runs once on a timer thread after the given milliseconds,
    /// unless Cancel takes the timer first.
    /// </summary>
    public class WkRetardEventHandler
    {
        protected System.EventHandler m_OnClick = null;
        private System.Threading.Timer timer = null;
        public WkRetardEventHandler(int timeMillis, System.EventHandler onTimeElapsed)
        {
            // A negative delay or null callback leaves the object inert: no timer is created and
            // GetEvhOnTimeElapsed returns null.
            if (timeMillis < 0 || onTimeElapsed == null)
                return;
            m_OnClick = onTimeElapsed;
            // The timer is created stopped (due time and period -1) and started only after the
            // field is assigned. With a delay of 0 the callback could otherwise run before the
            // timer field exists and find nothing to take.
            timer = new System.Threading.Timer((s) =>
            {
                // The callback and Cancel both swap the field to null. Whichever does it first
                // owns the timer, so the callback runs at most once, and a Cancel that wins stops
                // it.
                System.Threading.Timer t = System.Threading.Interlocked.Exchange(ref timer, null);
                if (t == null)
                    return;
                // Stops the timer before the callback runs, so a slow callback cannot be
                // overlapped by another tick.
                t.Change(-1, -1);
                m_OnClick(this, System.EventArgs.Empty);
                t.Dispose();
            }, null, -1, -1);
            // The period of -1 makes it fire a single time. For example, 500 starts one call about
            // half a second later.
            timer.Change(timeMillis, -1);
        }

        public virtual System.EventHandler GetEvhOnTimeElapsed()
        {
            return m_OnClick;
        }
        public virtual void Cancel()
        {
            // If the callback has already taken the timer, Cancel does nothing and the callback
            // still runs.
            System.Threading.Timer t = System.Threading.Interlocked.Exchange(ref timer, null);
            if (t == null)
                return;
            t.Dispose();
        }
    }
    /// <summary>
    /// Holds up to three delegates, each of which may be null. Subclasses override the getters to
    /// change how they are invoked.
    /// </summary>
    public class WkEventHandler : System.IDisposable
    {
        protected System.EventHandler m_OnClick;
        protected System.EventHandler m_OnLongClick;
        protected System.EventHandler m_OnTextChanged;
        public WkEventHandler(System.EventHandler onClick)
        {
            m_OnClick = onClick;
        }
        public WkEventHandler(System.EventHandler onClick, System.EventHandler onTextChanged) : this(onClick)
        {
            m_OnTextChanged = onTextChanged;
        }
        public WkEventHandler(System.EventHandler onClick, System.EventHandler onTextChanged, System.EventHandler onLongClick)
            : this(onClick, onTextChanged)
        {
            m_OnLongClick = onLongClick;
        }
        public virtual System.EventHandler GetOnClick() { return m_OnClick; }
        public virtual System.EventHandler GetOnTextChanged() { return m_OnTextChanged; }
        public virtual System.EventHandler GetOnLongClick() { return m_OnLongClick; }
        /// <summary>
        /// Dispose only drops the delegates. From then on the base getters return null, and the
        /// async wrappers fetched earlier return without calling anything.
        /// </summary>
        public void Dispose()
        {
            m_OnLongClick = null;
            m_OnClick = null;
            m_OnTextChanged = null;
        }
    }
    public class LNG : CWKLNG
    {
        /// <summary>LNG.DE with the text of number id (CWKLNG.WKT_).</summary>
        public static string DE(int id, params object[] args)
        {
            return DE(WKT_(id), args);
        }
        // literals that are not translated, like NOWKT
        public static string NOTRANSLATE(string str) { return str; }
        public static string NOLNG(string str) { return str; }
        public static string SQL(string str) { return str; }
        /// <summary>
        /// Like NOTRANSLATE, NOLNG and SQL, this returns its argument unchanged.
        /// </summary>
        public static string _(string str) { return str; }

        /// <summary>A text named by a constant, not by a number: WKT is the placeholder naming it.</summary>
        public class NamedText
        {
            private readonly string m_Name;
            public NamedText(string name) { m_Name = name; }
            /// <summary>
            /// The name is prefixed with CWKLNG's SHARP, so each constant names itself through
            /// nameof and its field name is its key.
            /// </summary>
            public string WKT { get { return SHARP + m_Name; } }
        }
        public static readonly NamedText TXT_MEHRERE_POS = new NamedText(nameof(TXT_MEHRERE_POS));
        public static readonly NamedText TXT_MEHRERE_POS_INFO = new NamedText(nameof(TXT_MEHRERE_POS_INFO));
        public static readonly NamedText TXT_KEINE_POS = new NamedText(nameof(TXT_KEINE_POS));
        public static readonly NamedText TXT_NEBENSPESEN = new NamedText(nameof(TXT_NEBENSPESEN));
        public static readonly NamedText TXT_AUSLAGEN = new NamedText(nameof(TXT_AUSLAGEN));
        public static readonly NamedText TXT_TANKBELEG = new NamedText(nameof(TXT_TANKBELEG));
        public static readonly NamedText TXT_FAEHRE = new NamedText(nameof(TXT_FAEHRE));
        public static readonly NamedText TXT_HOTEL = new NamedText(nameof(TXT_HOTEL));
        public static readonly NamedText TXT_BUSSKARTEN = new NamedText(nameof(TXT_BUSSKARTEN));
        public static readonly NamedText TXT_REPARATURRECHNUNGEN = new NamedText(nameof(TXT_REPARATURRECHNUNGEN));
        public static readonly NamedText TXT_BELEG_BEMERKUNGEN = new NamedText(nameof(TXT_BELEG_BEMERKUNGEN));
        public static readonly NamedText MSG_INF_BEL_CAPTION = new NamedText(nameof(MSG_INF_BEL_CAPTION));
        public static readonly NamedText zIGGBezahlung = new NamedText(nameof(zIGGBezahlung));

        /// <summary>
        /// With no args the text is returned without string.Format, so braces in it need no
        /// escaping. With args the text is a composite format string.
        /// </summary>
        public static string DE(string str, params object[] args)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            // A one-character text is formatted but not upper-cased.
            if (str.Length <= 1)
                return StringUtils.Format(str, args);
            // Only the first character is upper-cased, culture-independently. For example,
            // DE("menge {0}", 3) gives "Menge 3".
            return StringUtils.Format(str.Substring(0, 1).ToUpperInvariant() + str.Substring(1), args);
        }
    }
    /// <summary>The LNG and WkUtil helpers as extension methods on a text or value.</summary>
    public static class WkStringExtensions
    {
        public static string NOWKT(this string str) { return str; }
        public static string DE(this string str, params object[] args) { return LNG.DE(str, args); }
        /// <summary>
        /// LNGX is the same call as DE.
        /// </summary>
        public static string LNGX(this string str, params object[] args) { return LNG.DE(str, args); }
        public static int ToInt(this string str) { return WkUtil.ToInt(str); }
        public static double ToDouble(this object value) { return WkUtil.ToDouble(value); }
        public static string URLDecode(this string str) { return WkUtil.URLDecode(str); }
        public static string ToStringHtmlEncode(this object value) { return WkUtil.ToStringHtmlEncode(value); }
    }
    /// <summary>
    /// Each pair is stored as left→right in one table and right→left in the other. Lookups in
    /// either direction therefore cost the same, and both sides must stay unique.
    /// </summary>
    public class BijectiveTable
    {
        private System.Collections.Hashtable m_Left = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_Right = new System.Collections.Hashtable();
        public System.Collections.ICollection LeftKeys { get { return m_Left.Keys; } }

        public void Clear()
        {
            m_Left.Clear();
            m_Right.Clear();
        }
        public void Add(object left, object right)
        {
            if (left == null || right == null)
                return;

            // Hashtable.Add throws ArgumentException when a key is already present. A repeated
            // left or right value therefore throws rather than replacing the old pair.
            m_Left.Add(left, right);
            m_Right.Add(right, left);
        }
        public bool ContainsLeft(object left)
        {
            if (left == null)
                return false;
            return m_Left.ContainsKey(left);
        }
        public bool ContainsRight(object right)
        {
            if (right == null)
                return false;
            return m_Right.ContainsKey(right);
        }
        /// <summary>
        /// Takes a left key and returns its right partner. GetRight does the reverse. A missing key
        /// yields null from the Hashtable indexer.
        /// </summary>
        public object GetLeft(object left)
        {
            if (left == null)
                return null;
            return m_Left[left];
        }
        public object GetRight(object right)
        {
            if (right == null)
                return null;
            return m_Right[right];
        }
        /// <summary>
        /// Removes the pair from both tables. It returns false if the left key is absent, and also
        /// if its partner is missing from the right table after the left entry is already gone.
        /// </summary>
        public bool RemoveLeft(object left)
        {
            if (left == null)
                return false;
            if (!m_Left.ContainsKey(left))
                return false;
            object r = GetLeft(left);
            m_Left.Remove(left);
            if (!m_Right.ContainsKey(r))
                return false;
            m_Right.Remove(r);
            return true;
        }
        public bool RemoveRight(object right)
        {
            if (right == null)
                return false;
            if (!m_Right.ContainsKey(right))
                return false;
            object l = GetRight(right);
            m_Right.Remove(right);
            if (!m_Left.ContainsKey(l))
                return false;
            m_Left.Remove(l);
            return true;
        }
    }
    /// <summary>
    /// Keeps the start text twice: end-trimmed in m_String for queries and Reset, and untrimmed in
    /// the builder for edits.
    /// </summary>
    public class WkStringBuilderHandler
    {
        private System.Text.StringBuilder m_StrBuilder;
        private string m_String;
        public System.Text.StringBuilder Data { get { return m_StrBuilder; } }
        public string Str { get { return m_String; } }
        public WkStringBuilderHandler(string str)
        {
            if (str == null)
                str = string.Empty;
            // For "abc  ", Str is "abc" but ToString() gives "abc  " until Reset, which leaves
            // "abc".
            m_String = str.TrimEnd();
            m_StrBuilder = new System.Text.StringBuilder(str);
        }

        public WkStringBuilderHandler Replace(string oldStr, string newStr)
        {
            m_StrBuilder.Replace(oldStr, newStr);
            return this;
        }
        /// <summary>
        /// Contains and IsEmpty look at the stored start text and ignore any Replace done since.
        /// </summary>
        public bool Contains(string str)
        {
            return m_String.Contains(str);
        }
        public void Reset()
        {
            m_StrBuilder.Clear();
            m_StrBuilder.Append(m_String);
        }
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Str);
        }
        public override string ToString()
        {
            return m_StrBuilder.ToString();
        }
    }
    public class StringUtils
    {
        public const string ASCI_CHARS_AZ = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        public const string ASCI_CHARS_az = "abcdefghijklmnopqrstuvwxyz";
        public const string ASCI_CHARS_NUM = "0123456789";
        public const string ASCI_CHARS_SYM = "_+-*/@";

        /// <summary>
        /// Unlike string.IsNullOrEmpty, whitespace-only text also counts as empty.
        /// </summary>
        public static bool IsNullOrEmpty(string str)
        {
            if (string.IsNullOrEmpty(str))
                return true;
            return str.Trim().Length == 0;
        }
        /// <summary>
        /// True when every character of str appears in validchars. For example, "A_1" against
        /// ASCI_CHARS_AZ + ASCI_CHARS_NUM + ASCI_CHARS_SYM passes.
        /// </summary>
        public static bool StringIsValid(string str, string validchars)
        {
            // Null or empty str counts as valid. A non-empty str with no allowed characters does
            // not.
            if (string.IsNullOrEmpty(str))
                return true;
            if (string.IsNullOrEmpty(validchars))
                return false;

            char ch;
            for (int i = 0; i < str.Length; i++)
            {
                ch = str[i];
                if (validchars.IndexOf((char)ch) >= 0)
                    continue;
                return false;
            }
            return true;
        }
        public static string ConvertToString(float fValue)
        {
            // If the invariant text contains a comma, the N2 pattern (two decimals with group
            // separators) is used. Otherwise the plain invariant text is returned.
            if (fValue.ToString(System.Globalization.CultureInfo.InvariantCulture).IndexOf(',') > -1)
            {
                return fValue.ToString(CWKLNG.NOWKT("N2"), System.Globalization.CultureInfo.InvariantCulture);
            }
            return fValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string ConvertToString(double dValue)
        {
            return dValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// With null or empty args, str comes back untouched, so stray braces in plain text do not
        /// throw.
        /// </summary>
        public static string Format(string str, params object[] args)
        {
            if (args == null || args.Length == 0)
                return str;
            return string.Format(str, args);
        }
        public static string Trim(string stringValue)
        {
            if (stringValue == null)
                return null;
            stringValue = stringValue.Trim();
            return stringValue;
        }
        /// <summary>
        /// Skips null and blank items and trims the rest; the delimiter after the last item is
        /// removed. Concat(" ", " a ", null, "b") gives "a b".
        /// </summary>
        public static string Concat(string delim, params string[] args)
        {
            if (args == null || args.Length == 0)
                return "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string s;
            for (int call = 0; call < args.Length; call++)
            {
                if (string.IsNullOrEmpty(args[call])) continue;
                s = args[call].Trim();
                if (s.Length == 0) continue;

                sb.Append(s);
                if (!string.IsNullOrEmpty(delim))
                    sb.Append(delim);
            }
            // Drops the delimiter added after the last item, and the final Trim removes whitespace
            // at both ends. For example, Concat(", ", "a", "b") builds "a, b, " and returns "a,
            // b".
            if (sb.Length > 0 && !string.IsNullOrEmpty(delim))
                sb.Length -= delim.Length;
            return sb.ToString().Trim();
        }
        /// <summary>
        /// Returns the length of the common prefix. For example, "abcd" and "abxy" give 2. Null or
        /// empty on either side gives 0.
        /// </summary>
        public static int BeginEqual(string str1, string str2)
        {
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
                return 0;
            int endindex = str1.Length;
            if (endindex > str2.Length)
                endindex = str2.Length;

            int ret = 0;
            for (; ret < endindex; ret++)
            {
                if (str1[ret] != str2[ret])
                    break;
            }
            return ret;
        }
        public static int BeginEqual(byte[] arr, string str2)
        {
            if (arr == null || string.IsNullOrEmpty(str2))
                return 0;
            int endindex = arr.Length;
            if (endindex > str2.Length)
                endindex = str2.Length;

            int ret = 0;
            for (; ret < endindex; ret++)
            {
                // Each byte is compared with the character's code value, so only characters below
                // 256 can match.
                if (arr[ret] != str2[ret])
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Plain search for suchstring inside charArr from startindex, returning the match's start
        /// index or -1.
        /// </summary>
        public static int IndexOf(string suchstring, char[] charArr, int startindex)
        {
            // These early exits return 0 rather than -1.
            if (charArr == null || string.IsNullOrEmpty(suchstring) || startindex > charArr.Length)
                return 0;
            int len = charArr.Length;
            int k = 0, j = 0;
            for (k = startindex; k < len; k++)
            {
                if (charArr[k] != suchstring[j])
                {
                    // On a mismatch, k steps back to the start of the partial match, and the
                    // loop's k++ then tries one position later. Searching "aab" in "aaab" fails at
                    // index 2, restarts at 1 and returns 1.
                    k -= j;
                    j = 0;
                    continue;
                }
                j++;
                // The match ends at k, so it starts at k - length + 1.
                if (j == suchstring.Length)
                    return k - suchstring.Length + 1;
            }
            return -1;
        }
        public static int BeginEqual(System.Text.StringBuilder str1, string str2)
        {
            if (str1 == null || string.IsNullOrEmpty(str2))
                return 0;
            int endindex = str1.Length;
            if (endindex > str2.Length)
                endindex = str2.Length;

            int ret = 0;
            for (; ret < endindex; ret++)
            {
                if (str1[ret] != str2[ret])
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Splits on every occurrence of a whole delimiter string and keeps empty pieces. For
        /// example, Split("a,,b", ",") gives "a", "", "b", and a trailing delimiter adds a final
        /// "".
        /// </summary>
        public static string[] Split(string s, string delim)
        {
            if(s == null)
                return new string[] {};
            // Empty text or an empty delimiter yields a single element holding s.
            if (s.Length == 0 || string.IsNullOrEmpty(delim))
                return new string[] { s };
            int idx = s.IndexOf(delim);
            if (idx < 0)
                return new string[] {s};
            System.Collections.Generic.List<string> tstr = new System.Collections.Generic.List<string>();
            // Each pass cuts off the text before the delimiter and continues after it. The rest
            // after the last delimiter is added once the loop ends.
            do
            {
                tstr.Add(s.Substring(0, idx));
                s = s.Substring(idx+delim.Length);
                idx = s == null ? -1 : s.IndexOf(delim);
            } while (idx >= 0);
            tstr.Add(s);
            return tstr.ToArray();
        }

        /// <summary>
        /// Returns all of the characters in this string starting at begin.
        /// This method behaves differently than <code>String.Substring(begin)</code> in that it
        /// will not throw ArgumentOutOfRangeException if begin is out of bounds, rather it will return
        /// an empty string.  If begin is negative it will start from the beginning of the string.
        ///
        /// If this string is null, this method will return null.
        /// </summary>
        public static string Substring(string s, int begin)
        {
            if(s == null)
                return null;
            if (begin < 0)
                begin = 0;
            if (begin >= s.Length)
                return "";
            try
            {
                return s.Substring(begin);
            }
            catch{}
            return "";
        }
        /// <summary>
        /// Returns len characters of this string starting at begin.
        /// This method behaves differently than <code>String.Substring(begin, len)</code>
        /// in that it will not throw ArgumentOutOfRangeException if begin or len is
        /// out of bounds, rather it will return the substring using valid values
        /// for begin and len and not throw any exceptions.
        /// </summary>
        public static string Substring(string s, int begin, int len)
        {
            // A negative len gives null, while len 0 or a begin past the end gives "".
            if (s == null || len < 0)
                return null;
            if (begin < 0)
                begin = 0;
            if (begin >= s.Length || len < 1)
                return "";
            try
            {
                return s.Substring(begin, len);
            }
            catch { }
            // Reached when begin + len runs past the end, so the rest from begin is returned. For
            // example, Substring("abc", 1, 10) gives "bc".
            if ((begin + len) >= s.Length)
                return s.Substring(begin);
            return "";
        }
    }
}
