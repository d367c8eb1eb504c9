/*
 * Compiles an HTML template once into literal text fragments and column references, then fills it
 * from the records of an IWkEnumerator, HTML-encoding each column value. Create splits the
 * template at tags made of a column name between two hashtag symbols. It stores each preceding
 * fragment, the column index and the column name in parallel lists. Every Generate method walks
 * those lists for the current record before advancing, so the enumerator must already sit on a
 * valid record. WkGroupedHashtagHandler pairs two handlers, rendering one header record and then
 * the following item records that share its grouping-column value, group after group.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace JalreRio
{
    public class WkHashtagHandler
    {
        public static readonly string BGCOLOR = CWKLNG.NOWKT("BGCOLOR");
        public string HashtagSymbol { get; private set; }
        public string UnknownSymbol { get; private set; }
        public string[] ColumNames { get; private set; }

        /// <summary>
        /// Literal text that precedes each tag. Create always leaves one more entry than there are
        /// tags, the last holding the text after the final tag (possibly empty). The list stays
        /// null when the template lacks CWKLNG.SHARP.
        /// </summary>
        private List<string> m_FragmentList;
        private List<string> m_Hashtags;
        /// <summary>
        /// Parallel to m_Hashtags: for each tag, the index into ColumNames, which is also the index
        /// passed to IWkEnumerator.GetObject.
        /// </summary>
        private List<int> m_ColindexList;
        /// <summary>
        /// Index of the background-color pseudo-column that Create appends; it stays -99 when the
        /// template has no such tag, so no column index ever matches it.
        /// </summary>
        private int BGCOLOR_IDX = -99;

        private WkHashtagHandler()
        {
        }

        private static string HtmlValue(object value)
        {
            return WebUtility.HtmlEncode(WkUtil.ToString(value));
        }

        public static WkHashtagHandler Create(string[] columNames, string template)
        {
            return WkHashtagHandler.Create(columNames, template, false, CultureInfo.CurrentCulture);
        }

        public static WkHashtagHandler Create(string[] columNames, string template,
            bool ignoreCase, CultureInfo cultureInfo)
        {
            // Missing columns or an empty template give null rather than an exception, so callers
            // must check the result.
            if (columNames == null || columNames.Length == 0 || string.IsNullOrEmpty(template))
            {
                return null;
            }
            WkHashtagHandler result = new WkHashtagHandler();

            result.HashtagSymbol = CWKLNG.NOWKT("#");
            result.UnknownSymbol = CWKLNG.NOWKT("?");
            result.Template = template;

            // A background-color tag adds a pseudo-column after the real ones so the parser treats
            // it as a known tag; Generate writes a color for it instead of reading the record.
            if (template.IndexOf(result.HashtagSymbol + BGCOLOR + result.HashtagSymbol) >= 0)
            {
                result.ColumNames = new string[columNames.Length + 1];
                for (int i = 0; i < columNames.Length; ++i)
                {
                    result.ColumNames[i] = columNames[i];
                }
                result.BGCOLOR_IDX = result.ColumNames.Length - 1;
                result.ColumNames[result.BGCOLOR_IDX] = BGCOLOR;
            }
            else
            {
                result.ColumNames = new string[columNames.Length];
                for (int i = 0; i < columNames.Length; ++i)
                {
                    result.ColumNames[i] = columNames[i];
                }
            }

            // Without this marker the fragment lists stay null, so every Generate call on this
            // handler returns -1.
            if (template.IndexOf(CWKLNG.SHARP)< 0)
            {
                return result;
            }

            int hashtagLen = result.HashtagSymbol.Length;
            result.m_FragmentList = new List<string>();
            result.m_Hashtags = new List<string>();
            result.m_ColindexList = new List<int>();

            string fragment;
            int index = 0;
            StringBuilder builder = new StringBuilder();
            // A doubled symbol escapes a literal one: a fragment that starts with it has its first
            // symbol dropped before being kept.
            string selfTag = result.HashtagSymbol + result.HashtagSymbol;
            index = template.IndexOf(CWKLNG.SHARP);
            while (true)
            {
                // No tag remains, so the rest of the template becomes the final fragment, together
                // with any text kept from skipped unknown tags.
                if (index < 0)
                {
                    builder.Append(template);
                    result.m_FragmentList.Add(builder.ToString());
                    break;
                }

                fragment = StringUtils.Substring(template, 0, index);
                if(fragment.StartsWith(selfTag))
                {
                    builder.Append(fragment.Substring(hashtagLen));
                }else
                    builder.Append(fragment);

                template = StringUtils.Substring(template, index);

                bool found = false;
                // Column names are tried in order, and the first whose complete tag starts the
                // remaining text wins; ignoreCase and cultureInfo apply to this comparison.
                for (int i = 0; i < result.ColumNames.Length; ++i)
                {
                    if(template.StartsWith(
                        result.HashtagSymbol + result.ColumNames[i] + result.HashtagSymbol,
                        ignoreCase, cultureInfo))
                    {
                        result.m_ColindexList.Add(i);
                        result.m_Hashtags.Add(result.ColumNames[i]);
                        result.m_FragmentList.Add(builder.ToString());
                        // Skips the whole tag: the name length plus both symbols. For example, a
                        // three-letter name with one-character symbols advances 5 characters.
                        template = StringUtils.Substring(template, 
                            result.ColumNames[i].Length + 2* hashtagLen);
                        found = true;
                        break;
                    }
                }

                if(!found)
                {
                    // An unrecognised tag is kept as text with its opening symbol replaced by
                    // UnknownSymbol, so it is not matched again. A doubled symbol is left alone
                    // for the escape handling above.
                    if (!template.StartsWith(selfTag))
                    {
                        template = result.UnknownSymbol 
                            + StringUtils.Substring(template, hashtagLen);
                    }
                    // Jumps past the unknown tag by finding its closing symbol and then the next
                    // symbol after it, which becomes the next split point. Taking the symbols as #
                    // and ?, in "?X# ab #C#" the closing symbol is at 2 and the next split is at
                    // 7.
                    index = template.IndexOf(result.HashtagSymbol, hashtagLen);
                    if (index >= 0)
                    {
                        index = template.IndexOf(result.HashtagSymbol, 
                            index + hashtagLen);
                    }
                }else{
                    index = template.IndexOf(result.HashtagSymbol);
                    // The stored fragment is complete; text kept from unknown tags accumulates
                    // only until the next matched tag.
                    builder.Clear();
                };
                
            }

            return result;
        }

        public string Template { get; private set; }

        // return -1 for invalid params
        // return 1 for normal
        public int Generate1(StringBuilder strResult, IWkEnumerator data)
        {
            if (data == null || strResult == null || this.m_FragmentList == null
                || this.m_ColindexList == null)
            {
                return -1;
            }

            // Trailing text after the last tag is written only when a fragment exists beyond the
            // tag count.
            bool lastAsFragment = this.m_FragmentList.Count > this.m_ColindexList.Count;
            for (int j = 0; j < this.m_ColindexList.Count; ++j)
            {
                strResult.Append(this.m_FragmentList[j]);
                // Renders the current record once without moving the enumerator, so a
                // background-color tag always gets the first color.
                if (this.m_ColindexList[j] == this.BGCOLOR_IDX)
                {
                    strResult.Append(CWKLNG.NOWKT("FFFFFF"));
                }
                else
                {
                    strResult.Append(HtmlValue(data.GetObject(this.m_ColindexList[j])));
                }

            }
            if (lastAsFragment)
            {
                strResult.Append(this.m_FragmentList[this.m_ColindexList.Count]);
            }

            return 1;
        }

        // return -1 for invalid params
        public int Generate(StringBuilder strResult, IWkEnumerator data, int maxcount)
        {
            if (data == null || strResult == null || this.m_FragmentList == null
                || this.m_ColindexList == null)
            {
                return -1;
            }

            int retcount = 0;
            // Zero or a negative maxcount means no limit.
            int itemscount = maxcount <= 0 ? int.MaxValue : maxcount;
            bool lastAsFragment = this.m_FragmentList.Count > this.m_ColindexList.Count;

            while(true)
            {
                for (int j = 0; j < this.m_ColindexList.Count; ++j)
                {
                    strResult.Append(this.m_FragmentList[j]);
                    if (this.m_ColindexList[j] == this.BGCOLOR_IDX)
                    {
                        // Alternating row colors: records rendered at even counts (first, third,
                        // ...) get the first color and odd counts the second. Counting restarts at
                        // 0 on each call.
                        strResult.Append(retcount % 2 == 0 ? CWKLNG.NOWKT("FFFFFF") : CWKLNG.NOWKT("F8ECE0"));
                    }
                    else
                    {
                        strResult.Append(HtmlValue(data.GetObject(this.m_ColindexList[j])));
                    }

                }
                if(lastAsFragment)
                {
                    strResult.Append(this.m_FragmentList[this.m_ColindexList.Count]);
                }

                ++retcount;

                // The enumerator advances after every rendered record, including the one that
                // reaches the limit. On return it sits past the last record written unless data
                // ran out. For example, maxcount 2 renders two records, calls MoveNext twice and
                // returns 2.
                if (!data.MoveNext())
                {
                    break;
                }

                if (--itemscount <= 0)
                {
                    break;
                }

            }

            return retcount;
        }

        public int Generate(StringBuilder strResult, int headerIdx, IWkEnumerator data,
            int maxcount, out bool bIsheader)
        {
            bIsheader = false;
            // headerIdx is checked against ColumNames, which includes the background-color
            // pseudo-column when one was added.
            if (data == null || strResult == null || headerIdx < 0 || headerIdx >= this.ColumNames.Length
                || this.m_FragmentList == null || this.m_ColindexList == null)
            {
                return -1;
            }

            int retcount = 0;
            int itemscount = maxcount <= 0 ? int.MaxValue : maxcount;
            bool lastAsFragment = this.m_FragmentList.Count > this.m_ColindexList.Count;
            // Grouping value of the first record, compared as a string. Rendering continues while
            // each record carries the same value.
            string cur = WkUtil.ToString(data.GetObject(headerIdx));

            while (true)
            {
                string newval = WkUtil.ToString(data.GetObject(headerIdx));
                // A changed value stops the loop before that record is written and sets bIsheader.
                // The enumerator is left on the first record of the next group for the caller.
                if (cur != newval)
                {
                    bIsheader = true;
                    break;
                }
                for (int j = 0; j < this.m_ColindexList.Count; ++j)
                {
                    strResult.Append(this.m_FragmentList[j]);
                    if (this.m_ColindexList[j] == this.BGCOLOR_IDX)
                    {
                        strResult.Append(retcount % 2 == 0 ? CWKLNG.NOWKT("FFFFFF") : CWKLNG.NOWKT("F8ECE0"));
                    }
                    else
                    {
                        strResult.Append(HtmlValue(data.GetObject(this.m_ColindexList[j])));
                    }

                }
                if (lastAsFragment)
                {
                    strResult.Append(this.m_FragmentList[this.m_ColindexList.Count]);
                }

                ++retcount;

                if (!data.MoveNext())
                {
                    break;
                }

                if (--itemscount <= 0)
                {
                    break;
                }

            }

            return retcount;
        }
    }

    public class WkGroupedHashtagHandler
    {
        /// <summary>
        /// Position of the grouping column among the item handler's columns. It stays -1 when
        /// Create finds no match, which makes Generate return -1.
        /// </summary>
        private int headeridx = -1;
        private WkHashtagHandler itemsTemplate;
        private WkHashtagHandler headerTemplate;

        public static WkGroupedHashtagHandler Create(WkHashtagHandler header, WkHashtagHandler item, string itemcolname)
        {
            if (header == null || item == null || string.IsNullOrEmpty(itemcolname))
            {
                return null;
            }
            WkGroupedHashtagHandler result = new WkGroupedHashtagHandler();

            result.itemsTemplate = item;
            result.headerTemplate = header;
            for(int i =0; i < item.ColumNames.Length;++i)
            {
                // Exact, case-sensitive comparison; the first matching column is used.
                if (itemcolname.Equals(item.ColumNames[i]))
                {
                    result.headeridx = i;
                    break;
                }
            }

            return result;
        }

        // return -1 for invalid params
        // return -2 for missing result or data
        public int Generate(WkHtmlElement aResult, IWkEnumerator data, int mcount)
        {
            if (aResult == null || data == null)
            {
                return -2;
            }

            StringBuilder strResult = new StringBuilder();
            int res = this.Generate(strResult, data, mcount);
            // A negative result adds nothing to aResult.
            if (res < 0)
            {
                return res;
            }
            aResult.Add(strResult);
            return res;
        }

        // return -1 for invalid params
        public int Generate(StringBuilder strResult, IWkEnumerator data, int mcount)
        {
            if (data == null || strResult == null || this.headeridx < 0)
            {
                return -1;
            }
            int count = 0;
            // The loop stops once the running total reaches mcount, because a remaining limit of
            // zero or below would mean no limit to the item handler.
            int itemscount = mcount <= 0 ? int.MaxValue : mcount;
            bool isNewHeader = false;
            do
            {
                // The header handler renders the current record, the first of its group. The item
                // handler then renders that same record and the following ones with the same
                // grouping value.
                this.headerTemplate.Generate1(strResult, data);
                // The remaining limit passed is always at least 1, because the loop breaks once
                // count reaches itemscount. For example, with mcount 5 and groups of 3 and 4
                // records, the first call gets 5 and returns 3 with isNewHeader set. The second
                // gets 2 and returns 2, and count reaches 5.
                int retV = this.itemsTemplate.Generate(strResult, this.headeridx, data, itemscount - count, out isNewHeader);
                if (retV < 0)
                {
                    break;
                }
                count += retV;
                if (count >= itemscount)
                {
                    break;
                }
            } while (isNewHeader || !data.IsLast());

            return count;
        }
    }
}
