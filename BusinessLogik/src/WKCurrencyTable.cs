/*
 * Collects tax amounts per tax rate and converts between net and gross amounts with rounding to
 * cents. Calculate rounds the incoming amount and adds it to a caller-supplied running total. It
 * then computes the opposite amount and files the difference as tax under the rate in a sorted
 * list of WkCurrency values. With single rounding (Einzelrundung) both amounts are rounded before
 * the difference is taken and the rounded result is returned; otherwise unrounded values are used.
 * WkCurrency wraps a double: its named methods change the instance in place, while its operators
 * work on a copy.
 */
namespace BusinessLogik
{
    using System;
    using System.Collections;
    using JalreRio;

    public class WkCurrencyTable : IEnumerable
    {
        /// <summary>
        /// Static, so one value is shared by all tables; each constructor resets it to false, and
        /// Calculate reads it to decide whether the input is gross or net.
        /// </summary>
        public static bool BruttoKontext { get; private set; } = false;
        public bool Einzelrundung { get; private set; } = true;

        /// <summary>
        /// One shared instance, returned by Get for an empty key; because Add, Mul and the like
        /// modify in place, callers must copy it before calculating with it.
        /// </summary>
        public static readonly WkCurrency Null = WkCurrency.Create(0);

        private SortedList m_values;

        public WkCurrencyTable()
        {
            BruttoKontext = false;
            Einzelrundung = true;
            m_values = new SortedList();
        }
        public WkCurrencyTable(bool bEinzelrundung)
        {
            BruttoKontext = false;
            Einzelrundung = bEinzelrundung;
            m_values = new SortedList();
        }

        /// <summary>
        /// Example with single rounding in net context: 8.40 at rate 19 gives about 9.996 gross,
        /// rounded to 10.00. The entry for 19 grows by 10.00 − 8.40, rounded to 1.60, and 10.00 is
        /// returned. aSumme is changed itself, not copied.
        /// </summary>
        public double Calculate(WkCurrency aSumme, double dBetrag, double dSteuersatz)
        {
            dBetrag = WkCurrency.Round(dBetrag);        // für rechnerische Richtigkeit: logisch korrekt!!

            aSumme.Add(dBetrag);         // global, evtl. Einzelrundung?

            if (BruttoKontext)
            {
                double d_netto = NettoVonBrutto(dBetrag, dSteuersatz);

                if (Einzelrundung)
                {
                    Add(dSteuersatz, (WkCurrency.Round(dBetrag) - WkCurrency.Round(d_netto)), this.Einzelrundung);

                    return WkCurrency.Round(d_netto);
                }
                else
                {
                    Add(dSteuersatz, (dBetrag - d_netto), this.Einzelrundung);

                    return d_netto;
                }
            }
            else
            {
                double d_brutto = BruttoVonNetto(dBetrag, dSteuersatz);

                if (Einzelrundung)
                {
                    Add(dSteuersatz, (WkCurrency.Round(d_brutto) - WkCurrency.Round(dBetrag)), this.Einzelrundung);

                    return WkCurrency.Round(d_brutto);
                }
                else
                {
                    Add(dSteuersatz, d_brutto - dBetrag, this.Einzelrundung);

                    return d_brutto;
                }
            }
        }

        /// <summary>
        /// Example: 100 net at 19 gives 119 gross; NettoVonBrutto turns 119 back into 100.
        /// </summary>
        public static double BruttoVonNetto(double dNettoBetrag, double dSteuersatz)
        {
            return (dNettoBetrag) * ((dSteuersatz / 100.0) + 1);
        }

        public static double NettoVonBrutto(double dBruttoBetrag, double dSteuersatz)
        {
            return (dBruttoBetrag) / ((dSteuersatz / 100.0) + 1);
        }

        public IEnumerator GetEnumerator()
        {
            return m_values.GetEnumerator();
        }

        public ICollection Keys
        {
            get { return m_values.Keys; }
        }

        public WkCurrency Get(string key)
        {
            if (string.IsNullOrEmpty(key))
                return Null;

            // An unknown key yields null from the SortedList indexer, not the shared Null.
            return (WkCurrency)m_values[key];
        }

        public string GetFormattedRoundCent(string key)
        {
            return string.Format(CWKLNG.NOWKT("{0:0.00}"), Get(key).ToDoubleRoundCent());
        }

        public void Add(double dKey, WkCurrency val, bool doRound)
        {
            if (val == null)
                return;

            // Rates become keys with two decimals, right-aligned in six characters in the current
            // culture, for example "  7.00" and " 19.00"; Get expects keys in this same format.
            string key = string.Format(CWKLNG.NOWKT("{0,6:0.00}"), dKey);

            // An existing entry is changed in place; a new key stores a copy, rounded when doRound
            // is set, so later changes to val do not reach the table.
            if (m_values.ContainsKey(key))
            {
                if (doRound)
                    ((WkCurrency)m_values[key]).Add(val.ToDoubleRoundCent());
                else
                    ((WkCurrency)m_values[key]).Add(val.ToDouble());
            }
            else
                m_values.Add(key, val.Clone(doRound));
        }

        public void Add(double dKey, double val, bool doRound)
        {
            string key = string.Format(CWKLNG.NOWKT("{0,6:0.00}"), dKey);

            if (doRound)
                val = WkCurrency.Round(val);

            if (m_values.ContainsKey(key))
                ((WkCurrency)m_values[key]).Add(val);
            else
                m_values.Add(key, WkCurrency.Create(val));
        }
    }

    public class WkCurrency
    {
        public bool Einzelrundung { get; private set; } = true;

        private double val;

        /// <summary>
        /// Returns null for empty or unparseable text; parsing follows the current culture.
        /// </summary>
        public static WkCurrency Parse(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;

            double d;
            if (!double.TryParse(str, out d))
                return null;

            return WkCurrency.Create(d);
        }

        public static WkCurrency Create(double d) { return new WkCurrency(d); }

        /// <summary>
        /// Halves round away from zero, for example 0.125 gives 0.13 and −0.125 gives −0.13.
        /// </summary>
        public static double Round(double val)
        {
            return Math.Round(val, 2, MidpointRounding.AwayFromZero);
        }

        public WkCurrency Round()
        {
            return Create(Round(val));
        }

        /// <summary>
        /// These methods change this instance and return it for chaining; dividing by zero or
        /// inverting zero gives infinity or NaN, as plain double arithmetic does.
        /// </summary>
        public WkCurrency Div(double d)
        {
            val /= d;
            return this;
        }

        public WkCurrency Mul(double d)
        {
            val *= d;
            return this;
        }

        public WkCurrency Add(double d)
        {
            val += d;
            return this;
        }

        public WkCurrency Minus()
        {
            val = -val;
            return this;
        }

        public WkCurrency Inv()
        {
            val = 1.0 / val;
            return this;
        }

        /// <summary>
        /// Each operator first clones the left operand unrounded, so neither operand is modified.
        /// </summary>
        public static WkCurrency operator +(WkCurrency d1, WkCurrency d2)
        {
            var ret = d1.Clone(false);

            ret.Add(d2.val);
            return ret;
        }

        public static WkCurrency operator +(WkCurrency d1, double d2)
        {
            var ret = d1.Clone(false);

            ret.Add(d2);
            return ret;
        }

        public static WkCurrency operator -(WkCurrency d1, WkCurrency d2)
        {
            var ret = d1.Clone(false);

            ret.Add(-d2.val);
            return ret;
        }

        public static WkCurrency operator -(WkCurrency d1, double d2)
        {
            var ret = d1.Clone(false);

            ret.Add(-d2);
            return ret;
        }

        public static WkCurrency operator *(WkCurrency d1, WkCurrency d2)
        {
            var ret = d1.Clone(false);

            ret.Mul(d2.val);
            return ret;
        }

        public static WkCurrency operator *(WkCurrency d1, double d2)
        {
            var ret = d1.Clone(false);

            ret.Mul(d2);
            return ret;
        }

        public static WkCurrency operator /(WkCurrency d1, WkCurrency d2)
        {
            var ret = d1.Clone(false);

            ret.Div(d2.val);
            return ret;
        }

        public static WkCurrency operator /(WkCurrency d1, double d2)
        {
            var ret = d1.Clone(false);

            ret.Div(d2);
            return ret;
        }

        public WkCurrency Clone(bool doRound)
        {
            if (doRound)
                return Create(Round(this.val));
            else
                return Create(this.val);
        }

        public double ToDouble()
        {
            return this.val;
        }

        public double ToDoubleRoundCent()
        {
            return Round(this.val);
        }

        public string FormatRoundCent()
        {
            return string.Format(CWKLNG.NOWKT("{0:0.00}"), ToDoubleRoundCent());
        }

        public bool EQ0()
        {
            // Exact comparison without rounding: a result such as 0.1 + 0.2 − 0.3 is not zero
            // here.
            return val == 0;
        }

        public bool NEQ0()
        {
            return val != 0;
        }

        private WkCurrency(double d)
        {
            Einzelrundung = true;
            val = d;
        }
    }
}
