/*
 * Turns a text change into watcher values kept on the object (new text, start, removed and added
 * counts, last character and length), then calls the handler with the watcher as sender so it can
 * read them.
 */
using System;
using Xamarin.Forms;
using Interfaces;
using JalreRio;

namespace PriveVel.Utils
{
    public class WkTextWatcher : IWkTextWatcher
    {
        private readonly EventHandler _onTextChanged;

        public string s { get; private set; }

        public int start { get; private set; }

        public int before { get; private set; }

        public int count { get; private set; }

        public char lastchar { get; private set; }

        public int Length { get; private set; }        

        public WkTextWatcher(EventHandler onTextChanged)
        {
            _onTextChanged = onTextChanged;
        }

        public void OnTextChanged(TextChangedEventArgs args, int cursorPosition)
        {
            s = args.NewTextValue;
            var anOldText = args.OldTextValue;

            // Without a handler or new text, nothing but s is updated and no event is raised.
            if ((_onTextChanged == null) || (s == null)) return;
            if (anOldText == null)
                anOldText = string.Empty;
            // A text set from none to empty is no change for the watcher, as on Android.
            if (anOldText == s)
                return;

            Length = s.Length;
            lastchar = '\0';
            if (Length > 0) lastchar = s[Length - 1];
            before = 0;
            count = 0;
            // Only the length difference counts, so an equal-length replacement gives 0 for both.
            // For example, "abc" to "abcd" with the cursor at 4 gives count 1, before 0 and start
            // 4.
            if (anOldText.Length < s.Length)
                count = s.Length - anOldText.Length;
            else
                before = anOldText.Length - s.Length;

            start = cursorPosition - before;
            // With "abcd" cut to "ab" and the cursor at 0, start would be -2, so it is clamped to
            // 0.
            if (start < 0) start = 0;
            _onTextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
