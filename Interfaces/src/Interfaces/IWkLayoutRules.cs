/*
 * Exposes the RelativeLayout rule constants as properties, so shared code can place views without
 * naming the platform class.
 */
namespace Interfaces
{
    // RelativeLayout:
    // https://developer.android.com/reference/android/widget/RelativeLayout
    public interface IWkLayoutRules
    {
        /// <summary>
        /// Under RelativeLayout, True is the argument for rules that need no sibling, such as
        /// AlignParentTop or CenterInParent, while LeftOf or Below take a sibling view's id.
        /// </summary>
        int True { get; }
        int LeftOf { get;}
        int RightOf { get;}
        int Above { get;}
        int Below {get;}
        int AlignBaseline { get;}
        int AlignLeft { get; }
        int AlignTop { get; }
        int AlignRight { get; }
        int AlignBottom { get; }
        int AlignParentLeft { get; }
        int AlignParentTop { get; }
        int AlignParentRight { get; }
        int AlignParentBottom { get; }
        int CenterInParent { get; }
        int CenterHorizontal { get; }
        int CenterVertical { get; }
    }
}
