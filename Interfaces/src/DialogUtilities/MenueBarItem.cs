/*
 * Pairs a display text with an EventHandler, both fixed at construction because their setters are
 * private.
 */
using System;

using JalreRio;

namespace DialogUtilities
{

    public class MenueBarItem
    {
        public string Text { get; private set; }
        public EventHandler EvHndBtn    { get; private set; }

        public MenueBarItem(string text, EventHandler evHndBtn)
        {
            Text = text;
            EvHndBtn = evHndBtn;
        }
    }
}
