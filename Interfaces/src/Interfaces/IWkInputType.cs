/*
 * Exposes the platform's input-type constants as properties, plus an IME action and its label,
 * which are always set together. An input type is built by OR-ing one Class, one Variation of that
 * class and any Flags.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkInputType
    {
        //https://developer.android.com/reference/android/text/InputType
        int DatetimeVariationNormal { get; }
        int Null { get; }
        int TextVariationNormal { get; }
        int NumberVariationNormal { get; }
        int ClassText { get; }
        int ClassNumber { get; }
        int ClassPhone { get; }
        int ClassDatetime { get; }
        /// <summary>
        /// AND a combined input type with MaskClass to get its class back, e.g. (ClassNumber |
        /// NumberFlagDecimal) &amp; MaskClass gives ClassNumber.
        /// </summary>
        int MaskClass { get; }
        int NumberVariationPassword { get; }
        int DatetimeVariationDate { get; }
        int TextVariationUri { get; }
        int TextVariationEmailAddress { get; }
        int DatetimeVariationTime { get; }
        int TextVariationEmailSubject { get; }
        int TextVariationShortMessage { get; }
        int TextVariationLongMessage { get; }
        int TextVariationPersonName { get; }
        int TextVariationPostalAddress { get; }
        int TextVariationPassword { get; }
        int TextVariationVisiblePassword { get; }
        int TextVariationWebEditText { get; }
        int TextVariationFilter { get; }
        int TextVariationPhonetic { get; }
        int TextVariationWebEmailAddress { get; }
        int TextVariationWebPassword { get; }

        /// <summary>
        /// AND with MaskVariation to get the variation, such as TextVariationPassword, while
        /// ignoring class and flag bits.
        /// </summary>
        int MaskVariation { get; }

        int NumberFlagSigned { get; }
        int TextFlagCapCharacters { get; }
        int NumberFlagDecimal { get; }
        int TextFlagCapWords { get; }
        int TextFlagCapSentences { get; }
        int TextFlagAutoCorrect { get; }
        int TextFlagAutoComplete { get; }
        int TextFlagMultiLine { get; }
        int TextFlagImeMultiLine { get; }
        int TextFlagNoSuggestions { get; }
        /// <summary>
        /// AND with MaskFlags to test flags such as TextFlagMultiLine without the class or
        /// variation bits.
        /// </summary>
        int MaskFlags { get; }

        WkImeAction ImeAction { get; }
        string ImeActionLabel { get; }
        /// <summary>
        /// Both values are passed in one call, so the label and the action cannot be changed
        /// separately.
        /// </summary>
        void SetImeAction(string ImeActionLabel, WkImeAction ImeAction);
    }

}
