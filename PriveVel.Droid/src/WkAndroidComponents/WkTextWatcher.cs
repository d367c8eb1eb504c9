/*
 * Turns Android text-change callbacks into a .NET event handler. On each change it copies the
 * text, its last character and the change span into its own properties, then calls the handler
 * with itself as sender, so listeners read the snapshot from those properties.
 */
using Android.Text;
using Interfaces;
using System;
using Xamarin.Forms;

namespace WkAndroidComponents
{
    /// <summary>
    /// FUENTE : https://docs.microsoft.com/es-es/xamarin/xamarin-forms/user-interface/text/custom-renderer
    /// </summary>
    public class WkTextWatcher : Java.Lang.Object, IWkTextWatcher
    {
        /// <summary>
        /// Set once by the constructor; while null, OnTextChanged returns without updating any
        /// property.
        /// </summary>
        private EventHandler m_EvhOnTextChanged = null;
        public string s { get; private set; }
        public int start { get; private set; }
        public int before { get; private set; }
        public int count { get; private set; }
        public char lastchar { get; private set; }
        public int Length { get; private set; }

        public WkTextWatcher(EventHandler evhOnTextChanged)
        {
            m_EvhOnTextChanged = evhOnTextChanged; 
        }

        public void AfterTextChanged(IEditable se) { }

        public void BeforeTextChanged(Java.Lang.ICharSequence st, int start, int count, int after) { }

        public void OnTextChanged(Java.Lang.ICharSequence st, int start, int before, int count)
        {
            if (m_EvhOnTextChanged is null || (st is null)) return;

            Length = st.Length();
            // Empty text is skipped unless characters were removed: clearing "a" gives Length 0
            // and before 1, so the handler still fires.
            if (Length == 0 && before < 1) return;
            // Reset so that empty text leaves '\0' rather than the previous last character.
            lastchar = '\0';
            if (Length > 0) lastchar = st.CharAt(Length - 1);
            s = st.ToString();
            this.start = start;
            this.before = before;
            this.count = count;
            m_EvhOnTextChanged(this, System.EventArgs.Empty);
        }
    }
}
