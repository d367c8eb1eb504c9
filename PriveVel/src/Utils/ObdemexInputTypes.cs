using System;

namespace PriveVel.Utils
{
    //
    // Summary:
    //     Flags defining the form of input.
    public enum ObdemexInputTypes
    {
        /// <summary>
        /// Several names share 0, so a value of 0 means the plain variation of whichever class is
        /// set.
        /// </summary>
        DatetimeVariationNormal = 0,
        Null = 0,
        NumberVariationNormal = 0,
        TextVariationNormal = 0,
        //
        // Summary:
        //     A class of input types for a text editor.
        ClassText = 1,
        //
        // Summary:
        //     A class of input types for a numeric editor.
        ClassNumber = 2,
        //
        // Summary:
        //     A class of input types for a phone number editor.
        ClassPhone = 3,
        //
        // Summary:
        //     A class of input types for a datetime editor.
        ClassDatetime = 4,
        //
        // Summary:
        //     Mask of bits that determine the overall class of input for an editor.
        MaskClass = 15,
        /// <summary>
        /// Variation values are only meaningful together with their class: 16 is a password for
        /// numbers, a URI for text and a date for datetime.
        /// </summary>
        NumberVariationPassword = 16,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a URI.
        TextVariationUri = 16,
        //
        // Summary:
        //     Use this input type for the ClassDatetime to allow entering just a date.
        DatetimeVariationDate = 16,
        //
        // Summary:
        //     Use this input type for the ClassDatetime to allow entering just a time.
        DatetimeVariationTime = 32,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering an e-mail address.
        TextVariationEmailAddress = 32,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a subject line for an
        //     e-mail message.
        TextVariationEmailSubject = 48,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a short, possibly informal,
        //     text message.
        TextVariationShortMessage = 64,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a long, possibly informal,
        //     text message.
        TextVariationLongMessage = 80,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering the name of a person.
        TextVariationPersonName = 96,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a postal mailing address.
        TextVariationPostalAddress = 112,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a password.
        TextVariationPassword = 128,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a password as visible
        //     text.
        TextVariationVisiblePassword = 144,
        /// <summary>
        /// Text variations step by 16 and all lie inside MaskVariation, e.g.
        /// TextVariationWebPassword 224 masked with 4080 stays 224.
        /// </summary>
        TextVariationWebEditText = 160,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering filter text.
        TextVariationFilter = 176,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering text for phonetic spelling.
        TextVariationPhonetic = 192,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering an e-mail address.
        TextVariationWebEmailAddress = 208,
        //
        // Summary:
        //     Use this input type for the ClassText to allow entering a password in an web context.
        TextVariationWebPassword = 224,
        /// <summary>
        /// 4080 is bits 4 to 11; combine with MaskClass (15) to split a value, e.g. 33 = ClassText
        /// (1) plus TextVariationEmailAddress (32).
        /// </summary>
        MaskVariation = 4080,
        /// <summary>
        /// Number and text flags reuse the same bits, so 4096 means signed numbers or all caps
        /// depending on the class.
        /// </summary>
        NumberFlagSigned = 4096,
        //
        // Summary:
        //     Use this flag in conjunction with ClassText to request that the given text editor's
        //     input method capitalize letters. This is a hint to the input method, and support
        //     for it is dependent on the input method being used.
        TextFlagCapCharacters = 4096,
        NumberFlagDecimal = 8192,
        //
        // Summary:
        //     Use this flag in conjunction with ClassText to request that the given text editor's
        //     input method capitalize each word of letters. This is a hint to the input method,
        //     and support for it is dependent on the input method being used.
        TextFlagCapWords = 8192,
        //
        // Summary:
        //     Use this flag in conjunction with ClassText to request that the given text editor's
        //     input method capitalize the first letter of sentences. This is a hint to the
        //     input method, and support for it is dependent on the input method being used.
        TextFlagCapSentences = 16384,
        //
        // Summary:
        //     Use this flag in conjunction with ClassText to request that the given text editor's
        //     input method perform auto-correction of the text being input. This is a hint
        //     to the input method, and support for it is dependent on the input method being
        //     used.
        TextFlagAutoCorrect = 32768,
        //
        // Summary:
        //     Use this flag in conjunction with ClassText to request that the given text editor's
        //     input method provide auto-completion of partial text being input. This is a hint
        //     to the input method, and support for it is dependent on the input method being
        //     used.
        TextFlagAutoComplete = 65536,
        /// <summary>
        /// Flags are single bits from 4096 upward and may be ORed together, e.g. 1 | 16384 is text
        /// with sentence capitals.
        /// </summary>
        TextFlagMultiLine = 131072,
        TextFlagImeMultiLine = 262144,
        //
        // Summary:
        //     Use this flag to provide suggestions or not by the input method.
        TextFlagNoSuggestions = 524288,
        /// <summary>
        /// 16773120 covers bits 12 to 23, all flag bits above MaskVariation.
        /// </summary>
        MaskFlags = 16773120
    }
}
