/*
 * Validates a scanned package code against the database by turning the enabled Options flags into
 * one UNION ALL query. Each part of that query returns a marker row id only when its condition
 * holds. RunValidate clears earlier results, stores the input, builds the query, runs it through
 * LagfunkHandler and collects the rows as id/result pairs. CheckSqlResult then sets an Error bit
 * for each enabled check whose marker id is missing, and GetErrorText turns the first set bit into
 * a localized message. Assigning TourKey or TourPosition switches the tour and tour-position
 * checks on or off.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
 
namespace BusinessLogik
{
    public class ValidationPackage
    {
        /// <summary>
        /// NOERROR is a real bit (1) used as the success value of Error, so Error == 0 only means
        /// no check has been evaluated since the last Clear.
        /// </summary>
        [Flags]
        public enum Options
        {
            NOERROR = 0x01,
            PREVALIDATION = 0x02,
            CHECK_IF_EXISTS_IN_DB = 0x04,
            CHECK_IF_EXISTS_ON_TOUR = 0x08,
            CHECK_IF_EXISTS_ON_TOURPOS = 0x10,
            CHECK_IF_NOT_PACKAGED = 0x20,
            CHECK_IF_STORED = 0x40,
            CHECK_IF_TRAEGER = 0x80
        };

        /// <summary>
        /// Rows of the last server call; Clear empties it and RunValidate replaces it.
        /// </summary>
        private KeyValueStringList resultList;

        public string ID => "VP";
        public string Description { get => CWKLNG.WKT_(22288); }

        public Options Option { get; set; } // used to determine whether it can be empty or not
        public Options Error { get; protected set; } // used to determine whether the data is valid or not & what information is missing use bitwise opperands

        private string _UserInput;
        public string UserInput { get => _UserInput; set => _UserInput = value;}
  
        private TourKey _TourKey;
        /// <summary>
        /// Assigning a key with a null or empty Number removes CHECK_IF_EXISTS_ON_TOUR, and any
        /// other number adds it. Writing _TourKey directly, as Clear does, leaves Option untouched.
        /// </summary>
        public TourKey TourKey { 
            get => _TourKey; 
            set
            {
                _TourKey = value;
                if (string.IsNullOrEmpty(_TourKey.Number))
                { 
                    Option &= ~Options.CHECK_IF_EXISTS_ON_TOUR;
                }
                else
                {
                    Option |= Options.CHECK_IF_EXISTS_ON_TOUR;
                }
            }
        }

        public string BasisValue => "";

        private string _TourPosition = "";
        /// <summary>
        /// The value is stored left-padded to three characters, e.g. "7" is kept as "  7" and read
        /// back as "7". The padded form goes into the tour-position query. A blank value removes
        /// CHECK_IF_EXISTS_ON_TOURPOS and anything else adds it; null throws at PadLeft.
        /// </summary>
        public string TourPosition { 
            get => _TourPosition.TrimStart(); 
            set
            {
                _TourPosition = value.PadLeft(3, ' ');
                if (string.IsNullOrEmpty(_TourPosition.Trim()))
                {
                    Option &= ~Options.CHECK_IF_EXISTS_ON_TOURPOS;
                }
                else
                {
                    Option |= Options.CHECK_IF_EXISTS_ON_TOURPOS;
                }
            }
        }

        public ValidationPackage() {
            // PREVALIDATION is set here but adds no query part in GetSqlQuery and no test in
            // CheckSqlResult.
            Option = Options.PREVALIDATION | Options.CHECK_IF_EXISTS_IN_DB;
            resultList = new KeyValueStringList();
        }
                
        /// <summary>
        /// Runs the query text and turns each distinct (id, result) row into a trimmed pair; a null
        /// table yields an empty list.
        /// </summary>
        protected KeyValueStringList GetDataFromServer(StringBuilder sqlQuery)
        {
            DataTable dt = null;
            KeyValueStringList res = new KeyValueStringList();

			dt = LagfunkHandler.BaseInstance.GetSQLAsDataTable(sqlQuery.ToString());
            
            if (dt != null)
            {
                // The same id and result pair is kept once, so setting the primary key does not
                // throw.
                dt = dt.DefaultView.ToTable(true, "id", "result");
                dt.PrimaryKey = new DataColumn[] { dt.Columns["id"], dt.Columns["result"] };
                foreach (DataRow dr in dt.Rows)
                    res.Add(dr["id"].ToString().Trim(), dr["result"].ToString().Trim());
            }

            if (dt != null)
            {
                // The table is disposed only after its rows have been copied into res.
                dt.Dispose();
                dt = null;
            }

            return res;
        }

        /*
         *  this function checks the data the user entered only on the Result-sql-query
         *  to see if there were any errors.
         *  the FIRING-query should not be run for the first time, only when the Next-button is clicked.
         *  
         *  return value: if the Error-variable is set
         *  Error: no errors = the Error-variable is empty
         *  Error: errors = variable for whatever the errors may be
         *  Error: how to get errors = CheckError(input_error) where input_error are all the possible errors to check for
         *                             the function will return true for any error that is set in the Error-variable
         */
        public bool RunValidate(string userInput) {
            StringBuilder query = new StringBuilder();
            // Keeps Option, TourKey and TourPosition but drops the last rows, the error and the
            // input, so each run starts from Error == 0.
            Clear(false);

            // Set after Clear, because Clear blanks the input.
            _UserInput = userInput;

            //get prevalidation rules
            if (!RunPreValidation())
                return false;

            //build query
            GetSqlQuery(query);

            //get data from server
            if (query.Length > 0)
            {
                // The rows are kept in the field, and the result of this call is CheckSqlResult's.
                resultList = GetDataFromServer(query);
                return CheckSqlResult(resultList);
            }
            else
            {
                // With no query part enabled, no server call is made and the input counts as
                // valid.
                Error = Options.NOERROR;
            }

            return true;
            
        }

        // this function is used to determine whether or not to fire the server at all.
        // instead the app may be able to take care of unnecessary server call
        internal bool RunPreValidation() {
            return true;
        }

        // here it builds the sql-query that gets sent to the server
        internal void GetSqlQuery(StringBuilder sqlQuery) {
            // Each enabled check appends one SELECT, and every part after the first is prefixed
            // with "UNION ALL ", so the parts follow the order of these tests. Example:
            // PREVALIDATION | CHECK_IF_EXISTS_IN_DB | CHECK_IF_EXISTS_ON_TOUR gives the VP_EXIST
            // select, then "UNION ALL ", then the VP_EXISTSONTOUR select.
            if ((Option & Options.CHECK_IF_EXISTS_IN_DB) == Options.CHECK_IF_EXISTS_IN_DB)
            {
                if (sqlQuery.Length > 0) sqlQuery.Append("UNION ALL ");
                getSqlExistInDb(sqlQuery);
            }

            if ((Option & Options.CHECK_IF_EXISTS_ON_TOUR) == Options.CHECK_IF_EXISTS_ON_TOUR)
            {
                if (sqlQuery.Length > 0) sqlQuery.Append("UNION ALL ");
                getSqlExistInTour(sqlQuery);
            }
            if ((Option & Options.CHECK_IF_EXISTS_ON_TOURPOS) == Options.CHECK_IF_EXISTS_ON_TOURPOS)
            {
                if (sqlQuery.Length > 0) sqlQuery.Append("UNION ALL ");
                getSqlExistInTourAndPos(sqlQuery);
            }
            if ((Option & Options.CHECK_IF_NOT_PACKAGED) == Options.CHECK_IF_NOT_PACKAGED)
            {
                if (sqlQuery.Length > 0) sqlQuery.Append("UNION ALL ");
                getSqlVpStatus(sqlQuery);
            }
            if ((Option & Options.CHECK_IF_STORED) == Options.CHECK_IF_STORED)
            {
                if (sqlQuery.Length > 0) sqlQuery.Append("UNION ALL ");
                getSqlVpStored(sqlQuery);
            }
            if ((Option & Options.CHECK_IF_TRAEGER) == Options.CHECK_IF_TRAEGER)
            {
                if (sqlQuery.Length > 0) sqlQuery.Append("UNION ALL ");
                getSqlVpTraeger(sqlQuery);
            }
        }

        // this function checks the result of the sql-query according to the rules set by the Error-variable
        internal bool CheckSqlResult(KeyValueStringList resultList) {
            // An enabled check fails when its marker id is absent from the rows. This first test
            // assigns Error instead of OR-ing into it, which replaces any earlier bits; the later
            // tests add theirs.
            if ((Option & Options.CHECK_IF_EXISTS_IN_DB) == Options.CHECK_IF_EXISTS_IN_DB && !resultList.ContainsKey("VP_EXIST"))
            {
                Error = Options.CHECK_IF_EXISTS_IN_DB;
            }
            if ((Option & Options.CHECK_IF_EXISTS_ON_TOUR) == Options.CHECK_IF_EXISTS_ON_TOUR && !resultList.ContainsKey("VP_EXISTSONTOUR"))
            {
                Error |= Options.CHECK_IF_EXISTS_ON_TOUR;
            }
            if ((Option & Options.CHECK_IF_EXISTS_ON_TOURPOS) == Options.CHECK_IF_EXISTS_ON_TOURPOS && !resultList.ContainsKey("VP_EXISTSONTOURPOS"))
            {
                Error |= Options.CHECK_IF_EXISTS_ON_TOURPOS;
            }
            if ((Option & Options.CHECK_IF_NOT_PACKAGED) == Options.CHECK_IF_NOT_PACKAGED && !resultList.ContainsKey("VP_NOTPACKAGED"))
            {
                Error |= Options.CHECK_IF_NOT_PACKAGED;
            }
            if ((Option & Options.CHECK_IF_STORED) == Options.CHECK_IF_STORED && !resultList.ContainsKey("VP_STORED"))
            {
                Error |= Options.CHECK_IF_STORED;
            }
            if ((Option & Options.CHECK_IF_TRAEGER) == Options.CHECK_IF_TRAEGER && !resultList.ContainsKey("VP_TRAEGER"))
            {
                Error |= Options.CHECK_IF_TRAEGER;
            }

            // No failure leaves Error at 0, which is mapped to NOERROR. For example, only a
            // missing VP_STORED row gives Error = CHECK_IF_STORED and a false result.
            if (Error == 0)
            {
                Error = Options.NOERROR;
            }
            return Error == Options.NOERROR;
        }

        // this function returns an error-string of the error
        // since this function checks for a single error even if there may be multiple errors, 
        // it is important to check for the errors in the order that they appear in the if-statement
        internal string GetErrorText() {
            if ((Error & Options.PREVALIDATION) == Options.PREVALIDATION)
            {
                // invalid input
                return string.Format(CWKLNG.WKT_(79838), _UserInput);
            }
            else if ((Error & Options.CHECK_IF_EXISTS_IN_DB) == Options.CHECK_IF_EXISTS_IN_DB)
            {
                return string.Format(CWKLNG.WKT_(76993), _UserInput);
            }
            else if ((Error & Options.CHECK_IF_EXISTS_ON_TOUR) == Options.CHECK_IF_EXISTS_ON_TOUR)
            {
                return string.Format(CWKLNG.WKT_(79839), _UserInput, TourKey.Number, TourKey.Date);
            }
            else if ((Error & Options.CHECK_IF_EXISTS_ON_TOURPOS) == Options.CHECK_IF_EXISTS_ON_TOURPOS)
            {
                // TourPosition here is the trimmed getter value, while the query used the padded
                // field.
                return string.Format(CWKLNG.WKT_(79840), _UserInput, TourPosition, TourKey.Number, TourKey.Date);
            }
            else if ((Error & Options.CHECK_IF_NOT_PACKAGED) == Options.CHECK_IF_NOT_PACKAGED)
            {
                return string.Format(CWKLNG.WKT_(79841), _UserInput);
            }
            else if ((Error & Options.CHECK_IF_STORED) == Options.CHECK_IF_STORED)
            {
                return string.Format(CWKLNG.WKT_(79842), _UserInput);
            }
            else if ((Error & Options.CHECK_IF_TRAEGER) == Options.CHECK_IF_TRAEGER)
            {
                return string.Format(CWKLNG.WKT_(79843), _UserInput);
            }
            // Reached when Error is NOERROR or 0, since neither matches any branch above.
            return "";
        }

        internal void Clear(bool all) {
            if (all)
            {
                // Clear(true) leaves only NOERROR in Option, so a following RunValidate builds no
                // query and returns true until TourKey, TourPosition or Option are set again.
                // Because the backing fields are written directly, the setters' flag updates do
                // not run.
                Option = Options.NOERROR;
                _TourKey.Number = "";
                _TourKey.Date = "";
                _TourPosition = "";
            }
            resultList.Clear();

            Error = 0;
            _UserInput = "";
        }

        //private funcs
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so the value can sit inside the '...' literals of the query,
            // e.g. ab'c becomes ab''c. Null is returned unchanged, and string.Format then inserts
            // an empty text.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Yields a VP_EXIST row for each package whose external barcode, production barcode or
        /// vp_lgt_nve column equals the input; zero rows fail the check.
        /// </summary>
        private void getSqlExistInDb(StringBuilder sqlQuery)
        {
            string sql =
                CWKLNG.NOWKT("SELECT 'VP_EXIST' id, '' result ") +
                CWKLNG.NOWKT("FROM plvp ") +
                CWKLNG.NOWKT("WHERE (vp_lgt_externer_barcode = '{0}' or vp_produktions_barcode = '{0}' or vp_lgt_nve = '{0}') ");

            sql = string.Format(sql, EscapeSql(_UserInput));
            sqlQuery.Append(sql);
        }

        /// <summary>
        /// Joins the package, package-to-order and order tables, and requires the order's tour_nr
        /// and tour_datum to equal TourKey's number and date.
        /// </summary>
        private void getSqlExistInTour(StringBuilder sqlQuery)
        {
            string sql =
                CWKLNG.NOWKT("SELECT 'VP_EXISTSONTOUR' id, '' result ") +
                CWKLNG.NOWKT("FROM plvp INNER JOIN ") +
                CWKLNG.NOWKT("plauvp ON plvp.apnr = plauvp.apnr AND plvp.lfnr = plauvp.lfnr INNER JOIN ") +
                CWKLNG.NOWKT("plau ON plauvp.au_nr = plau.au_nr AND plauvp.au_unter_nr = plau.au_unter_nr ") +
                CWKLNG.NOWKT("WHERE (vp_lgt_externer_barcode = '{0}' or vp_produktions_barcode = '{0}' or vp_lgt_nve = '{0}') AND (plau.tour_nr = '{1}') AND (plau.tour_datum = '{2}') ");

            sql = string.Format(sql, EscapeSql(_UserInput), EscapeSql(TourKey.Number), EscapeSql(TourKey.Date));
            sqlQuery.Append(sql);
        }

        /// <summary>
        /// Also joins the tour table and matches its number, date and position; the space-padded
        /// _TourPosition is compared with plto.toposnr.
        /// </summary>
        private void getSqlExistInTourAndPos(StringBuilder sqlQuery)
        {
            string sql =
                CWKLNG.NOWKT("SELECT 'VP_EXISTSONTOURPOS' id, '' result ") +
                CWKLNG.NOWKT("FROM plvp INNER JOIN ") +
                CWKLNG.NOWKT("plauvp ON plvp.apnr = plauvp.apnr AND plvp.lfnr = plauvp.lfnr INNER JOIN ") +
                CWKLNG.NOWKT("plau ON plauvp.au_nr = plau.au_nr AND plauvp.au_unter_nr = plau.au_unter_nr INNER JOIN ") +
                CWKLNG.NOWKT("plto ON plau.tour_nr = plto.tonr AND plau.tour_datum = plto.todatum AND plau.richt_nr = plto.toposnr ") +
                CWKLNG.NOWKT("WHERE (vp_lgt_externer_barcode = '{0}' or vp_produktions_barcode = '{0}' or vp_lgt_nve = '{0}') AND (plto.tonr = '{1}') AND (plto.todatum = '{2}') AND (plto.toposnr = '{3}') ");

            sql = string.Format(sql, EscapeSql(_UserInput), EscapeSql(TourKey.Number), EscapeSql(TourKey.Date), EscapeSql(_TourPosition));
            sqlQuery.Append(sql);
        }

        /// <summary>
        /// Returns the marker only for a matching package whose vp_parent_lfnr is empty or NULL.
        /// </summary>
        private void getSqlVpStatus(StringBuilder sqlQuery)
        {
            string sql =
                CWKLNG.NOWKT("SELECT 'VP_NOTPACKAGED' id, '' result ") +
                CWKLNG.NOWKT("FROM plvp  ") +
                CWKLNG.NOWKT("WHERE (vp_lgt_externer_barcode = '{0}' or vp_produktions_barcode = '{0}' or vp_lgt_nve = '{0}') AND ((vp_parent_lfnr = '') OR (vp_parent_lfnr IS NULL)) ");

            sql = string.Format(sql, EscapeSql(_UserInput));
            sqlQuery.Append(sql);
        }

        /// <summary>
        /// Returns the marker when vp_lagerplatz is not empty; a NULL vp_lagerplatz does not
        /// satisfy &lt;&gt; '' under SQL comparison rules, so it yields no row.
        /// </summary>
        private void getSqlVpStored(StringBuilder sqlQuery)
        {
            string sql =
                CWKLNG.NOWKT("SELECT 'VP_STORED' id, '' result ") +
                CWKLNG.NOWKT("FROM plvp  ") +
                CWKLNG.NOWKT("WHERE (vp_lgt_externer_barcode = '{0}' OR vp_produktions_barcode = '{0}' OR vp_lgt_nve = '{0}') AND (vp_lagerplatz <> '') ");

            sql = string.Format(sql, EscapeSql(_UserInput));
            sqlQuery.Append(sql);
        }

        /// <summary>
        /// Looks for any package whose parent apnr/lfnr equals the scanned package's apnr/lfnr,
        /// i.e. the scanned package is a parent of at least one other. With bRowLimit true, TOP 1
        /// returns at most one marker row and the ROWNUM suffix is not appended.
        /// </summary>
        private void getSqlVpTraeger(StringBuilder sqlQuery)
        {
            bool bRowLimit = true;

            string sql =
                CWKLNG.NOWKT(bRowLimit ? "SELECT TOP 1 'VP_TRAEGER' id, '' result " : "SELECT 'VP_TRAEGER' id, '' result ") +
                CWKLNG.NOWKT("FROM plvp INNER JOIN ") +
                CWKLNG.NOWKT("(SELECT apnr, lfnr ") +
                CWKLNG.NOWKT("FROM plvp ") +
                CWKLNG.NOWKT("WHERE (vp_lgt_externer_barcode = '{0}') OR (vp_produktions_barcode = '{0}') OR (vp_lgt_nve = '{0}')) traeger ") +
                CWKLNG.NOWKT("ON plvp.vp_parent_apnr = traeger.apnr AND plvp.vp_parent_lfnr = traeger.lfnr ");

            sql = string.Format(sql, EscapeSql(_UserInput));
            if (!bRowLimit)
            {
                sql = sql + CWKLNG.NOWKT(" AND (ROWNUM < 2) ");
            }
            sqlQuery.Append(sql);
        }
    }
}
