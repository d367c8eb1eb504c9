/*
 * Part of PrabordDB that holds shared statics and a parser for single column lines of a table
 * definition. Parse yields the column name, its type and a default literal chosen by type: an
 * empty string for VARCHAR, the current date and time for DATETIME, and 0 for everything else. The
 * nested CWKLNG class shadows the global one inside PrabordDB and routes each constant through
 * PrabordDB._T.
 */
using System;


namespace BusinessLogik
{
    public partial class PrabordDB
    {

        private static object semaphore = new object();

        /// <summary>
        /// Set once, when the type is first initialised, to the current time in milliseconds.
        /// </summary>
        private static long m_TimeDB = JalreRio.WkUtil.CurrentTimeMillis();

        static readonly string NOWKT_CREATE = global::CWKLNG.NOWKT("CREATE ");
        static readonly string NOWKT_CREATE2 = global::CWKLNG.NOWKT("CREATE TABLE IF NOT EXISTS");
        static readonly string NOWKT_VARCHAR = global::CWKLNG.NOWKT("VARCHAR");
        static readonly string NOWKT_DATETIME = global::CWKLNG.NOWKT("DATETIME");



        private class ColDescr
        {
            public string colname;
            public string coltype;
            public string defval;

            public bool endOfStatement;

            /// <summary>
            /// Returns null for empty input, for a line with PRIMARY KEY after some leading text,
            /// for a line with no separator after a non-empty name, or when the type text has at
            /// most one character.
            /// </summary>
            public static ColDescr Parse(string str)
            {
                if (string.IsNullOrEmpty(str)) return null;
                // Upper-casing makes the keyword tests case-insensitive and also upper-cases the
                // column name. Tabs become spaces so the split below also works on tab-indented
                // lines.
                str = str.ToUpper().Replace('\t', ' ');
                if (str.IndexOf(global::CWKLNG.NOWKT(" PRIMARY KEY")) > 0) return null;
                int m_TabPos;
                // The column name is everything before the first BL. A BL at position 0, or none
                // at all, rejects the line.
                m_TabPos = str.IndexOf(global::CWKLNG.BL);
                if (m_TabPos <= 0) return null;

                ColDescr descr = new ColDescr();
                descr.colname = JalreRio.StringUtils.Substring(str, 0, m_TabPos).Trim();
                descr.coltype = JalreRio.StringUtils.Substring(str, m_TabPos).Trim();
                descr.endOfStatement = descr.coltype.EndsWith(global::CWKLNG.BRE);
                if (descr.coltype.Length <= 1) return null;
                descr.coltype = JalreRio.StringUtils.Substring(descr.coltype, 0, descr.coltype.Length - 1).Trim();
                if (descr.coltype.StartsWith(NOWKT_VARCHAR))
                {
                    descr.defval = global::CWKLNG.NOWKT("''");
                    // If the VARCHAR type no longer ends in BRE, the dropped character was that
                    // BRE. It is put back and the flag cleared, so the statement is not treated as
                    // ending here.
                    if (!descr.coltype.EndsWith(global::CWKLNG.BRE))
                    {
                        descr.endOfStatement = false;
                        descr.coltype = descr.coltype + global::CWKLNG.BRE;
                    }
                }
                else if (descr.coltype.StartsWith(NOWKT_DATETIME))
                {
                    JalreRio.COleDateTime dat = new JalreRio.COleDateTime();
                    // The default is the current date and time in SQL text form, between HYQ
                    // marks, taken when Parse runs and not when the row is written.
                    descr.defval = global::CWKLNG.HYQ + dat.ToSqlDateTime() + global::CWKLNG.HYQ;
                }
                else
                    descr.defval = global::CWKLNG.NOWKT("0");

                return descr;
            }
        }

        /// <summary>
        /// Nested copy of the global string constants: each value is passed through NOWKT and
        /// therefore through PrabordDB._T.
        /// </summary>
        public class CWKLNG
        {
            public static readonly string CR = global::CWKLNG.NOWKT(global::CWKLNG.CR);
            public static readonly string CRLF = global::CWKLNG.NOWKT(global::CWKLNG.CRLF);
            public static readonly string BL = global::CWKLNG.NOWKT(global::CWKLNG.BL);
            public static readonly string BL2 = global::CWKLNG.NOWKT(global::CWKLNG.BL2);
            public static readonly string BEB = global::CWKLNG.NOWKT(global::CWKLNG.BEB);
            public static readonly string BEE = global::CWKLNG.NOWKT(global::CWKLNG.BEE);
            public static readonly string BRB = global::CWKLNG.NOWKT(global::CWKLNG.BRB);
            public static readonly string BRE = global::CWKLNG.NOWKT(global::CWKLNG.BRE);
            public static readonly string COLONBL = global::CWKLNG.NOWKT(global::CWKLNG.COLONBL);
            public static readonly string SHARP = global::CWKLNG.NOWKT(global::CWKLNG.SHARP);
            public static readonly string HYP = global::CWKLNG.NOWKT(global::CWKLNG.HYP);
            public static readonly string HYQ = global::CWKLNG.NOWKT(global::CWKLNG.HYQ);

            public static string NOWKT(string str)
            {
                return PrabordDB._T(str);
            }
        }
    }
}
