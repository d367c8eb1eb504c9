/*
 * Describes the keyboard for an input field with a packed int: a class in the low four bits, a
 * variation in bits 4 to 11 and flags in bits 12 to 23, plus an IME action and its label. Callers
 * combine the constant properties with bitwise OR and split a value with the masks. For example,
 * ClassText | TextVariationPassword gives 0x81, and 0x81 & MaskClass gives 1. A constructor sets
 * the value once, and the parameterless one sets it to 0.
 */
using Interfaces;

namespace PriveVel.Utils
{
    public class WkInputType : IWkInputType
    {
        public WkInputType(int id)
        {
            value = id;
        }

        public WkInputType()
        {
            value = Null;
        }

        /// <summary>
        /// Any int is accepted; the parts are not checked against the masks.
        /// </summary>
        public int value { get; private set; }

        public WkImeAction ImeAction { get; private set; }

        public string ImeActionLabel { get; private set; }

        /// <summary>
        /// The parameters share the property names, so the assignments need this.
        /// </summary>
        public void SetImeAction(string ImeActionLabel, WkImeAction ImeAction)
        {
            this.ImeAction = ImeAction;
            this.ImeActionLabel = ImeActionLabel;
        }

        /// <summary>
        /// The normal variations and Null are 0, so OR-ing them in changes nothing; they only stand
        /// for the absence of a variation.
        /// </summary>
        public int DatetimeVariationNormal
        {
            get { return 0; }
        }

        public int Null
        {
            get { return 0; }
        }

        public int TextVariationNormal
        {
            get { return 0; }
        }

        public int NumberVariationNormal
        {
            get { return 0; }
        }

        public int ClassText
        {
            get { return 0x00000001; }
        }

        public int ClassNumber
        {
            get { return 0x00000002; }
        }

        public int ClassPhone
        {
            get { return 0x00000003; }
        }

        public int ClassDatetime
        {
            get { return 0x00000004; }
        }

        public int MaskClass
        {
            get { return 0x0000000f; }
        }

        /// <summary>
        /// Variation values overlap across classes. For example, 0x10 is a number password, a date
        /// or a text URI, so a variation has meaning only together with its class.
        /// </summary>
        public int NumberVariationPassword
        {
            get { return 0x00000010; }
        }

        public int DatetimeVariationDate
        {
            get { return 0x00000010; }
        }

        public int TextVariationUri
        {
            get { return 0x00000010; }
        }

        public int TextVariationEmailAddress
        {
            get { return 0x00000020; }
        }

        public int DatetimeVariationTime
        {
            get { return 0x00000020; }
        }

        public int TextVariationEmailSubject
        {
            get { return 0x00000030; }
        }

        public int TextVariationShortMessage
        {
            get { return 0x00000040; }
        }

        public int TextVariationLongMessage
        {
            get { return 0x00000050; }
        }

        public int TextVariationPersonName
        {
            get { return 0x00000060; }
        }

        public int TextVariationPostalAddress
        {
            get { return 0x00000070; }
        }

        public int TextVariationPassword
        {
            get { return 0x00000080; }
        }

        public int TextVariationVisiblePassword
        {
            get { return 0x00000090; }
        }

        public int TextVariationWebEditText
        {
            get { return 0x000000a0; }
        }

        public int TextVariationFilter
        {
            get { return 0x000000b0; }
        }

        public int TextVariationPhonetic
        {
            get { return 0x000000c0; }
        }

        public int TextVariationWebEmailAddress
        {
            get { return 0x000000d0; }
        }

        public int TextVariationWebPassword
        {
            get { return 0x000000e0; }
        }

        /// <summary>
        /// Covers bits 4 to 11, e.g. 0x81 &amp; 0xff0 gives the password variation 0x80.
        /// </summary>
        public int MaskVariation
        {
            get { return 0x00000ff0; }
        }

        /// <summary>
        /// Flags overlap too: 0x1000 means signed for numbers but capital characters for text.
        /// </summary>
        public int NumberFlagSigned
        {
            get { return 0x00001000; }
        }

        public int TextFlagCapCharacters
        {
            get { return 0x00001000; }
        }

        public int NumberFlagDecimal
        {
            get { return 0x00002000; }
        }

        public int TextFlagCapWords
        {
            get { return 0x00002000; }
        }

        public int TextFlagCapSentences
        {
            get { return 0x00004000; }
        }

        public int TextFlagAutoCorrect
        {
            get { return 0x00008000; }
        }

        public int TextFlagAutoComplete
        {
            get { return 0x00010000; }
        }

        public int TextFlagMultiLine
        {
            get { return 0x00020000; }
        }

        public int TextFlagImeMultiLine
        {
            get { return 0x00040000; }
        }

        public int TextFlagNoSuggestions
        {
            get { return 0x00080000; }
        }

        /// <summary>
        /// Covers bits 12 to 23, where the capitalisation, correction, multiline and suggestion
        /// flags live.
        /// </summary>
        public int MaskFlags
        {
            get { return 0x00fff000; }
        }
    }
}
