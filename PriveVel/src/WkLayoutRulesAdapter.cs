/*
 * Gives the layout rules integer codes in one enum and exposes them as int properties through
 * IWkLayoutRules. Callers can hold a rule as a plain int that WkLayoutParams.AddRule(int, …) casts
 * back to the same enum value.
 */
namespace PriveVel
{
    public class WkLayoutRulesAdapter : global::Interfaces.IWkLayoutRules
    {
        /// <summary>
        /// True is -1, so LeftOf starts at 0 and each later rule counts up by one, up to
        /// AlignParentEnd at 21.
        /// </summary>
        public enum LayoutRules : int
        {
            True = -1,
            LeftOf,
            RightOf,
            Above,
            Below,
            AlignBaseline,
            AlignLeft,
            AlignTop,
            AlignRight,
            AlignBottom,
            AlignParentLeft,
            AlignParentTop,
            AlignParentRight,
            AlignParentBottom,
            CenterInParent,
            CenterHorizontal,
            CenterVertical,
            StartOf,
            EndOf,
            AlignStart,
            AlignEnd,
            AlignParentStart,
            AlignParentEnd,
        }

        /// <summary>
        /// Each property returns the enum value cast to int. Only the rules through CenterVertical
        /// are exposed, and the Start/End rules have no property.
        /// </summary>
        public int True { get => (int)LayoutRules.True; }
        public int LeftOf { get => (int)LayoutRules.LeftOf; }
        public int RightOf { get => (int)LayoutRules.RightOf; }
        public int Above { get => (int)LayoutRules.Above; }
        public int Below { get => (int)LayoutRules.Below; }
        public int AlignBaseline { get => (int)LayoutRules.AlignBaseline; }
        public int AlignLeft { get => (int)LayoutRules.AlignLeft; }
        public int AlignTop { get => (int)LayoutRules.AlignTop; }
        public int AlignRight { get => (int)LayoutRules.AlignRight; }
        public int AlignBottom { get => (int)LayoutRules.AlignBottom; }
        public int AlignParentLeft { get => (int)LayoutRules.AlignParentLeft; }
        public int AlignParentTop { get => (int)LayoutRules.AlignParentTop; }
        public int AlignParentRight { get => (int)LayoutRules.AlignParentRight; }
        public int AlignParentBottom { get => (int)LayoutRules.AlignParentBottom; }
        public int CenterInParent { get => (int)LayoutRules.CenterInParent; }
        public int CenterHorizontal { get => (int)LayoutRules.CenterHorizontal; }
        public int CenterVertical { get => (int)LayoutRules.CenterVertical; }

    }
}
