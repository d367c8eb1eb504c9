/*
 * Sends requests to a remote server and parses its XML replies. Each request method builds an XML
 * input, either through SoapEnvelopGenerator items or by formatting strings. It passes the input
 * with a RemFunc code to the CLagFunkSessionCallLagFunkFunction delegate and stores the reply in
 * the static xmlOutput. readServerStatus then turns the reply's Status and Text elements into a
 * CWkErr. The static helpers read that same shared reply: tag lookups through xDoc,
 * XPath-to-DataTable conversion, stream parsers for tour data and load sums, and decoding of
 * delimited SQL results. Any parsing must therefore happen before the next request overwrites
 * xmlOutput.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Valralix.RemotingUtils;
using JalreRio;

#endregion

namespace Valralix.RemotingUtils
{
    /// <summary>
    /// Baseclass for CRemoteFunctionsNewAPI / CRemoteFunctions.
    /// Remote function calls are only allowed in this class.
    /// Client implementations have to call LagFunkSession.CallLagFunkFunction() by using a delegate.
    /// </summary>
    public class CRemoteFunctionsBase
    {

        /// <summary>
        /// Shared parse target for the static tag helpers; resetAndLoadXmlDocument reloads it from
        /// xmlOutput on every use, so it only ever mirrors the latest reply.
        /// </summary>
        protected static XmlDocument xDoc = new XmlDocument();
        /// <summary>
        /// Reply of the most recent remote call, written by every request method and read by
        /// readServerStatus, the tag helpers and the Read... parsers; being static, it is shared by
        /// all instances and each call replaces the previous reply.
        /// </summary>
        public static string xmlOutput = string.Empty;

        //NewApi API Session wird als Delegate übergeben und in der Klasse CRemoteFunctionsNewAPI zugewiesen
        protected delegate string CLagFunkSession_CallLagFunkFunction(RemFunc RF_GETSQLRESULT, string XmlInput);
        /// <summary>
        /// Must be assigned before any request method runs, since invoking a null delegate throws
        /// NullReferenceException; it takes the function code and the XML input and returns the
        /// server's XML reply.
        /// </summary>
        protected CLagFunkSession_CallLagFunkFunction CLagFunkSessionCallLagFunkFunction;

        /// <summary>
        /// Instance accessor for the shared static reply, so it returns whatever the last call on
        /// any instance left there.
        /// </summary>
        public string getXmlOutput()
        {
            return xmlOutput;
        }

        /// <summary>
        /// Rebuilds xDoc from xmlOutput: a null reply throws a localized exception, an empty reply
        /// leaves xDoc empty, and anything else must be well-formed XML or LoadXml throws.
        /// </summary>
        public static void resetAndLoadXmlDocument()
        {
            if (xmlOutput == null)
            {
                throw new Exception(CWKLNG.WKT_(74113)); //"no xml-output available"
            }
            // Clearing first matters for the empty-reply case: LoadXml is skipped then, and
            // without RemoveAll the previous reply's nodes would still answer the tag helpers.
            xDoc.RemoveAll(); //necessary if, we have to read more than one xml-output at the same time.
            if (xmlOutput.Length > 0)
            {
                xDoc.LoadXml(xmlOutput);
            }
        }

        /// <summary>
        /// Reparses xmlOutput on every call into the same xDoc object, so a document returned
        /// earlier is emptied and refilled in place whenever any helper runs again.
        /// </summary>
        public static XmlDocument getXmlDocument()
        {
            resetAndLoadXmlDocument();
            return xDoc;
        }

        /// <summary>
        /// Returns the inner text of the first element with this name at any depth of the current
        /// reply, or null if there is none; e.g. for
        /// &lt;R&gt;&lt;dbType&gt;4&lt;/dbType&gt;&lt;/R&gt; and "dbType" it returns "4".
        /// </summary>
        public static string GetValueByTagName(string tagName)
        {
            XmlNodeList xmlNodeList = getXmlDocument().GetElementsByTagName(tagName);
            if (xmlNodeList.Count > 0)
            {
                return xmlNodeList[0].InnerText;
            }
            return null;
        }

        public static XmlNodeList GetElementsByTagName(string tagName)
        {
            // The nodes belong to xDoc, which the next helper call clears and reloads.
            return getXmlDocument().GetElementsByTagName(tagName);
        }

        /// <summary>
        /// Maps the reply to err: a null or empty reply gives NOT_OK with a localized message, a
        /// reply without a Status element counts as OK, and otherwise Status is parsed as an
        /// integer, with Text elements supplying the message when it is not OK. It parses into a
        /// local document, so xDoc is left untouched.
        /// </summary>
        public void readServerStatus(CWkErr err)
        {
            if (String.IsNullOrEmpty(xmlOutput))
            {
                err.Status = CWkErr.NOT_OK;
                err.Message = CWKLNG.WKT_(28658); //Webau Test lib. Keine XML

                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.RemoveAll(); //necessary if, we have to read more than one xml-output at the same time.
            try
            {
                xmlDoc.LoadXml(xmlOutput);
                // Only the first Status element counts, wherever it sits in the reply.
                XmlNodeList statusNodeList = xmlDoc.GetElementsByTagName(CWKLNG.NOWKT("Status"));
                if (statusNodeList.Count == 0)
                {
                    // A plain data reply without any Status element is treated as success;
                    // err.Message is left as it was.
                    err.Status = CWkErr.OK;
                    return;
                }
                else
                {
                    // Non-numeric Status text makes Convert throw, which the catch below reports
                    // as BadXMLFormat; err.Status keeps its earlier value then.
                    err.Status = Convert.ToInt32(statusNodeList[0].InnerText);
                    if (err.Status == CWkErr.OK)
                    {
                        return;
                    }

                    // server liefert Text jetzt immer so: <Response><Text screen="MAIN">Fehler Meldung</Text></Response>  !!!!
                    XmlNodeList textNodeList = xmlDoc.GetElementsByTagName(CWKLNG.NOWKT("Text"));
                    // Each Text element overwrites the message, so with several only the last
                    // one's text remains, and with none err.Message stays unchanged.
                    for (int i = 0; i < textNodeList.Count; i++)
                    {
                        err.Message = textNodeList[i].InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in the block, from LoadXml or from Convert, surfaces as
                // BadXMLFormat with the original exception message formatted into the localized
                // text.
                throw new BadXMLFormat(String.Format(CWKLNG.WKT_(77388), ex.Message)); //"XML nicht wohlgeformt. Quelle: {0}"
            }
        }

        /// <summary>
        /// Gibt den Wert in einem XML-Dokument zurück. 
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="tagName">Der Name des Tags im XML-Dokument.</param>
        /// <returns></returns>
        public static string GetValueByTagName(XmlDocument xmlDocument, string tagName)
        {
            // Same first-match lookup as the parameterless overload, but on a caller-supplied
            // document, so xmlOutput and xDoc are not involved.
            XmlNodeList xmlNodeList = xmlDocument.GetElementsByTagName(tagName);
            if (xmlNodeList.Count > 0)
            {
                return xmlNodeList[0].InnerText;
            }
            return null;
        }

        public static XmlNodeList GetElementsByTagName(XmlDocument xmlDocument, string tagName)
        {
            return xmlDocument.GetElementsByTagName(tagName);
        }

        public static DataTable GetDataTableFromXmlUsingXPath(XmlDocument xmlDocument, string xpath)
        {
            // Child-element mode: attributes are ignored; the three-argument overload describes
            // the resulting table.
            return GetDataTableFromXmlUsingXPath(xmlDocument, xpath, false);
        }

        /// <summary>
        /// Collects the union of child node names across all selected nodes as string columns in
        /// first-seen order and returns how many it added; e.g.
        /// &lt;a&gt;&lt;x/&gt;&lt;y/&gt;&lt;/a&gt; and &lt;a&gt;&lt;y/&gt;&lt;z/&gt;&lt;/a&gt; give
        /// columns x, y, z and the count 3. A text child yields a column named "#text".
        /// </summary>
        private static int createColumnsFromNodes(DataTable dt, XmlNodeList nodeList)
        {
            int colCount = 0;
            foreach (XmlNode node in nodeList)
            {                
                XmlNodeList childNodes = node.ChildNodes;
                if (childNodes != null && childNodes.Count > 0)
                {
                     foreach( XmlNode childNode in childNodes)
                     {
                         // Names already present are skipped, so a tag repeated within one node or
                         // across nodes yields a single column.
                         if (!dt.Columns.Contains(childNode.Name))
                         {
                             dt.Columns.Add(childNode.Name, typeof(string));
                             colCount++;
                         }
                     }
                }
            }
            return colCount;
        }


        /// <summary>
        /// Die Kinder werden 'flach' als Column in DataTable gespeichert. Der Tag-Name ist der Spaltenname.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static DataTable GetDataTableFromXmlUsingXPath(XmlNode root, string xpath, bool UseAttributes)
        {
            // A null root or xpath returns null, while an empty or unmatched xpath returns an
            // empty table without columns; callers must handle both results.
            if (xpath == null || root == null)
            {
                return null;
            }
            DataTable dt = new DataTable();
            // Trimming precedes the emptiness check, so a whitespace-only xpath also returns the
            // empty table.
            xpath = xpath.Trim();
            if (String.IsNullOrEmpty(xpath))
            {
                return dt;
            }
            XmlNodeList nodeList = root.SelectNodes(xpath);
            if (nodeList == null || nodeList.Count == 0)
            {
                return dt;
            }
            // The table starts empty, so colCnt equals dt.Columns.Count here; the child-element
            // branch sizes its row arrays with it.
            int colCnt = createColumnsFromNodes(dt, nodeList);

            // WICHTIG ist noch das es Attribute statt baumstruktur gibt!

            bool firstLoop = true;
            // Each selected node becomes at most one row, in the order SelectNodes returns them.
            foreach (XmlNode node in nodeList)
            {
                if (UseAttributes)
                {
                    XmlAttributeCollection xmlAttrCol = node.Attributes;
                    
                    //Spalten machen
                    if (firstLoop)
                    {
                        // Only the first node's attributes create columns; later nodes must carry
                        // a subset of them, because setting an unknown column through the DataRow
                        // indexer throws ArgumentException.
                        foreach (XmlAttribute xmlAttr in xmlAttrCol)
                        {
                            // An attribute whose name equals a child-element column already
                            // created by createColumnsFromNodes reaches the else branch and throws
                            // as a duplicate.
                            if (!dt.Columns.Contains(xmlAttr.Name))
                            {
                                dt.Columns.Add(xmlAttr.Name, typeof(string));                                                          
                            }
                            else
                            {
                                //Darf eigentlich nicht vorkommen
                                throw new Exception(CWKLNG.NOWKT("Fehler im XML-Aufbau. Der XML-Tag <") + node.Name + CWKLNG.NOWKT("/") + xmlAttr.Name + CWKLNG.NOWKT("> ist mehrfach vorhanden."));
                                
                            }
                        }
                    }
                    //Attribute werden ausgelesen und gespeichert
                    DataRow dr = dt.NewRow();
                    foreach (XmlAttribute xmlAttr in xmlAttrCol)
                    {
                        // Attribute values fill the row; columns that came from child elements
                        // stay DBNull in this mode.
                        dr[xmlAttr.Name] = xmlAttr.Value;
                    }
                    dt.Rows.Add(dr);
                }
                else
                {
                    XmlNodeList childNodes = node.ChildNodes;
                    // Nodes without children add no row, so the row count can be lower than
                    // nodeList.Count.
                    if (childNodes == null || childNodes.Count == 0)
                    {
                        continue;
                    }
                    // Cells for names this node lacks stay null and end up DBNull; in the x/y/z
                    // example the rows are [x, y, null] and [null, y, z], holding the texts of
                    // those elements.
                    Object[] s = new Object[colCnt];

                    foreach (XmlNode childNode in childNodes)
                    {
                        // Every child name was already added as a column while scanning all nodes,
                        // so the index is found; the bound check still protects the array write.
                        int index = dt.Columns.IndexOf(childNode.Name);
                        if (index >= 0)
                        {
                            // InnerText flattens any deeper structure of the child into one
                            // string.
                            s[index] = childNode.InnerText;
                        }
                    }
                    dt.Rows.Add(s);
                }

                // Cleared after the first node so attribute columns are built only once.
                firstLoop = false;
            }
            
            return dt;
        }

        public static DataTable GetDataTableXPathQuery(string xpath)
        {
            // Runs the attribute query on the freshly reloaded current reply, with unprefixed
            // attribute names and without outer XML.
            return GetDataTableXPathQuery(getXmlDocument(), xpath, true, false);
        }

        public static DataTable GetDataTableXPathQuery(XmlDocument xmlDocument, string xpath)
        {
            // Same query on a caller-supplied document, leaving xmlOutput and xDoc untouched.
            return GetDataTableXPathQuery(xmlDocument, xpath, true, false);
        }

        /// <summary>
        /// Gibt alle Tags <nodeTag> die unter /root/node[@tagval='<the_name>'] zurück.
        /// Die Tags innerhalb von nodeTag werden 'flach' als Column in DataTable gespeichert. Der Tag-Name ist der Spaltenname
        /// Die Attribute von nodeTag werden ebenfalls 'flach' als Column in DataTable gespeichert. Das Attribut muss als ein xpath übergeben werden, einzeln.
        /// Falls xpath in XML Dokumet nichts findet, wird eine leere datatable zurückgegeben.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static DataTable GetDataTableXPathQuery(XmlNode root, string xpath, bool noAttributePrefix, bool alsoGetOuterXML)
        {
            // A null root or xpath returns null; an empty xpath or one matching nothing returns an
            // empty table without columns.
            if (xpath == null || root == null)
            {
                return null;
            }
            DataTable dt = new DataTable();
            if (String.IsNullOrEmpty(xpath))
            {
                return dt;
            }
            // The emptiness check above runs before trimming, so a whitespace-only xpath reaches
            // SelectNodes as an empty string.
            xpath = xpath.Trim();
            var nodeList = root.SelectNodes(xpath);
            if (nodeList == null || nodeList.Count == 0)
            {
                return dt;
            }

            // The two fixed columns come first; attribute columns follow in first-seen order
            // across all selected nodes.
            dt.Columns.Add(CWKLNG.NOWKT("TAG_NAME"), typeof(string)); //measn: tag name
            dt.Columns.Add(CWKLNG.NOWKT("TAG_VALUE"), typeof(string)); //means tag value

            //Spalten machen
            foreach (XmlNode node in nodeList)
            {
                if (node.Attributes != null)
                {
                    foreach (XmlAttribute xmlAttr in node.Attributes)
                    {
                        String columnName;
                        if (noAttributePrefix)
                        {
                            columnName = xmlAttr.Name;
                        }
                        else
                        {
                            // With prefixing, columns are named tag.attribute, e.g. Item.id, so
                            // equal attribute names on different tags stay separate.
                            columnName = node.Name + CWKLNG.NOWKT(".") + xmlAttr.Name;
                        }
                        // Existing names are reused, so an unprefixed attribute named TAG_NAME or
                        // TAG_VALUE shares that fixed column and its value overwrites the one
                        // written in the row pass.
                        if (dt.Columns.Contains(columnName) || columnName == CWKLNG.NOWKT("#text"))
                        {
                            continue;
                        }
                        dt.Columns.Add(columnName, typeof(string));
                    }
                }
            }
            // Second pass, one row per node: unlike the child-element converter, nodes without
            // children still yield a row here.
            foreach (XmlNode node in nodeList)
            {
                DataRow dataRow = dt.NewRow();
                dataRow[CWKLNG.NOWKT("TAG_NAME")] = node.Name;
                // Only a node whose first child is a text node gets its InnerText; e.g. <Item
                // id="7">abc</Item> gives TAG_NAME Item, TAG_VALUE abc and 7 in the id or Item.id
                // column.
                if (node.FirstChild != null && node.FirstChild.Name == CWKLNG.NOWKT("#text"))
                {
                    dataRow[CWKLNG.NOWKT("TAG_VALUE")] = node.InnerText;
                }
                else if (alsoGetOuterXML == true)
                {
                    // For element content the node's full markup, tags and attributes included, is
                    // stored as the value when requested.
                    dataRow[CWKLNG.NOWKT("TAG_VALUE")] = node.OuterXml;
                }
                else
                {
                    // Otherwise element content is reduced to an empty string, leaving only
                    // TAG_NAME and the attribute columns.
                    dataRow[CWKLNG.NOWKT("TAG_VALUE")] = "";
                }
                if (node.Attributes != null)
                {
                    String columnName;
                    foreach (XmlAttribute xmlAttr in node.Attributes)
                    {
                        if (noAttributePrefix)
                        {
                            columnName = xmlAttr.Name;
                        }
                        else
                        {
                            columnName = node.Name + CWKLNG.NOWKT(".") + xmlAttr.Name;
                        }
                        // Column names follow the same rule as the first pass, so every attribute
                        // finds its column.
                        dataRow[columnName] = xmlAttr.Value;
                    }
                }
                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// Splits one header record into one DataColumn per piece, each of string type by default;
        /// null or empty input returns null. Split always yields at least one piece, so non-empty
        /// input passes the length check, and repeated names would make the later AddRange throw.
        /// </summary>
        private static DataColumn[] createColumns(string res, char[] columnDelimeters)
        {
            if (res != null && res.Length > 0)
            {
                string[] strColumns = res.Split(columnDelimeters);
                if (strColumns.Length > 0)
                {
                    DataColumn[] dc = new DataColumn[strColumns.Length];
                    int i = 0;
                    foreach (string spalte in strColumns)
                    {
                        DataColumn column = new DataColumn(spalte);
                        dc[i] = column;
                        i++;
                    }
                    return dc;
                }
            }
            return null;
        }

        /// <summary>
        /// Holt eine DataTable aus dem Server anhand einer SQL-Abfrage
        /// (für den allg. Gebrauch)
        /// </summary>
        /// <param name="strSQLCommand">Der [parametrisierte] SQL-Befehl</param>
        /// <param name="values">Parameter in der Reihenfolge der Platzhalter ({0}, {1}, ..)</param>
        /// <returns>Ein DataTable-Objekt</returns>
        public DataTable GetSQLAsDataTable(string strSQLCommand, params string[] values)
        {
            // Each {i} placeholder is replaced by the i-th value with single quotes doubled; e.g.
            // "a = '{0}' AND b = {1}" with ("x'y", "5") becomes "a = 'x''y' AND b = 5". Braces are
            // part of the search text, so {1} never touches {10}.
            if (values != null)
            {
                int ii = 0;
                foreach (string par in values)
                {
                    // Placeholders without a matching value stay literal, and a null value removes
                    // its placeholder, since String.Replace deletes matches when the replacement
                    // is null.
                    strSQLCommand = strSQLCommand.Replace(CWKLNG.NOWKT("{") + ii.ToString() + CWKLNG.NOWKT("}"), EscapeSqlValue(par));
                    ii++;
                }
            }

            // Either the decoded table is returned or an exception carries the server's error.
            return GetSQLAsDataTableIntern(strSQLCommand);
        }

        /// <summary>
        /// Only single quotes are doubled; null stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace(CWKLNG.NOWKT("'"), CWKLNG.NOWKT("''"));
        }

        /// <summary>
        /// Decodes an SQL result reply: it takes the inner text of the first SQL element and strips
        /// its last two characters. Escape sequences are then resolved, and the result is split
        /// into a header record followed by data records.
        /// </summary>
        protected DataTable GetStringAsDataTable(string strInputXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Parses its argument into a fresh document, independent of xDoc.
            xmlDoc.LoadXml(strInputXml);

            XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(SoapEnvelopGenerator.SQL);

            string strXMLInput = "";

            // The reply must contain at least one SQL element, and its text needs two or more
            // characters for the Remove below.
            if (xmlNodeList != null)
            {
                strXMLInput = xmlNodeList[0].InnerText;
                // Drops the last two characters of the payload; e.g. "abcXY" becomes "abc".
                strXMLInput = strXMLInput.Remove(strXMLInput.Length-2,2);
            }

            // As the Split calls below use them, 0x01 separates records and 0x02 separates the
            // fields within one record.
            char[] COLUMN_DELIMITER = new char[] { (char)0x01 };
            char[] ROW_DELIMITER = new char[] { (char)0x02 };
            //Read input string in our special format
            int result = strXMLInput.Length;
            StringReader sr = new StringReader(strXMLInput);
            StringBuilder sb = new StringBuilder(result);
            char char_read;

            // StringReader.Read returns -1 at the end of the text, which becomes char.MaxValue
            // after the cast and ends the loop.
            while (char.MaxValue != (char_read = (char)sr.Read()))
            {
                // 0x5C opens a two-character escape: 0x5C 0x5C yields one 0x5C, 0x5C 0x2A yields
                // 0x01 and 0x5C 0x7C yields 0x02. Any other follower is dropped together with the
                // escape, and an escape at the very end adds nothing.
                if (char_read == 0x5C)
                {
                    //Escape
                    char_read = (char)sr.Read();
                    if (char_read == 0x5C)
                    { //sonst Fehler: \\ kommt als \<fake delimiter>
                        sb.Append(char_read);
                    }
                    else if (char_read == 0x2A)
                    { //Original Zeichen: COLUMN_DELIMITER
                        sb.Append(COLUMN_DELIMITER);
                    }
                    else if (char_read == 0x7C)
                    { //Orignial Zeichen: ROW_DELIMITER
                        sb.Append(ROW_DELIMITER);
                    }
                }
                else
                {
                    sb.Append(char_read);
                }
            }
            // The decoded text has the shape header-fields, 0x01, record fields, 0x01, and so on,
            // with fields joined by 0x02; e.g. A 0x02 B 0x01 1 0x02 2 gives columns A, B and one
            // row 1, 2.
            strXMLInput = sb.ToString();

            // Record 0 is the header; every later record becomes one data row.
            string[] resultStringRow = strXMLInput.Split(COLUMN_DELIMITER);

            int iter = 0;

            DataTable dtResult = new DataTable(CWKLNG.NOWKT("resultTable"));
            // The invariant locale keeps the table's comparisons and formatting independent of the
            // device culture.
            dtResult.Locale = CultureInfo.InvariantCulture;
            foreach (string row in resultStringRow)
            {
                // iter only separates the header from the data records; after the first record it
                // stays 1.
                if (iter == 0)
                {
                    DataColumn[] Columns = createColumns(row, ROW_DELIMITER); //eigene Methode bzw. new capabiltys für WkBase
                    dtResult.Columns.AddRange(Columns);
                    iter++;
                }
                else if (iter > 0)
                {
                    string[] resultcolumn = row.Split(ROW_DELIMITER);
                    // Rows.Add fills columns by position: a record with more fields than columns
                    // throws, and one with fewer leaves the remaining cells DBNull.
                    dtResult.Rows.Add(resultcolumn);
                }
            }

            return dtResult;
        }

        protected DataTable GetSQLAsDataTableIntern(string strSQLCommand)
        {
            // Sends the query; any non-OK status is rethrown as an exception carrying err's text,
            // otherwise the shared reply is decoded right away before another request can replace
            // it.
            CWkErr err = GetXmlResultFromSQLQuery(strSQLCommand);
            if (err.Status != CWkErr.OK)
            {
                throw new Exception(err.ToString());
            }
            return GetStringAsDataTable(xmlOutput);
        }

        /// <summary>
        /// Holt ein XML mit einer SQL-Abfrage
        /// (für den allg. Gebrauch)
        /// </summary>
        /// <param name="strSQL">Der SQL-Befehl</param>
        /// <returns>Ein Status-Objekt, Bei OK-> xmlOutput</returns>
        public CWkErr GetXmlResultFromSQLQuery(string strSQL)
        {
            // Returns only the status; on OK the result set stays in xmlOutput for
            // GetStringAsDataTable or the caller.
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            // The SQL text travels as the envelope's SQL item, and the reply's SQL element carries
            // the encoded result.
            soap.AddItem(SoapEnvelopGenerator.SQL, strSQL);
            /***************************************************/
            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_GETSQLRESULT, soap.XmlInput);
            // readServerStatus only checks the reply; it does not decode the data.
            readServerStatus(err);


            return err;
        }

        /// <summary>
        /// Database kinds selected from the reply's dbType code by getDatabaseType.
        /// </summary>
        protected enum DBType { dbtNone, dbtBtrieve, dbtOra, dbtOracle, dbtMSSQL, dbtDbLink };
        /// <summary>
        /// Set only by getDatabaseType; it keeps its previous value when that method throws on an
        /// unknown code.
        /// </summary>
        protected DBType curDbType { get; set; }

        /// <summary>
        /// SQL string-concatenation operator for the current database: " || " for both Oracle
        /// kinds, " + " for MSSQL and empty otherwise; it is meant to be placed between operands
        /// when SQL text is assembled.
        /// </summary>
        public string CONCAT { get; set; }

        /// <summary>
        /// True only after getDatabaseType has read code "4".
        /// </summary>
        public bool IsDbTypeMSSQL()
        {
            return curDbType == DBType.dbtMSSQL;
        }

        /// <summary>
        /// PKW Tour Daten holen
        /// </summary>
        /// <param name="strNumber">Die Tournummer</param>
        /// <param name="strDate">Der Tourtag</param>
        /// <returns>Ein Status-Objekt, Bei OK-> xmlOutput</returns>
        public CWkErr GetTourDataXML(string strNumber, string strDate, string ThermoRestrictNo, string laderaumIdent)
        {                        
            // A single space stands in when the element is left out, so the template below stays
            // well-formed.
            String thermoRestrictNoXML = " ";
            // Only "0" leaves the thermo restriction out; any other value, including null or
            // empty, is wrapped in ThermoBesNr.
            if (ThermoRestrictNo != CWKLNG.NOWKT("0"))
            {
                thermoRestrictNoXML = CWKLNG.NOWKT(" <ThermoBesNr>") + ThermoRestrictNo + CWKLNG.NOWKT("</ThermoBesNr> ");
            }
            String strLaderaumIDent = " ";
            if (!String.IsNullOrEmpty(laderaumIdent))
            {
                strLaderaumIDent = CWKLNG.NOWKT("<LaderaumIdentifizieren>") + laderaumIdent + CWKLNG.NOWKT("</LaderaumIdentifizieren> ");
            }
            // With an empty laderaumIdent and ThermoRestrictNo "0", both trailing slots are single
            // spaces, so only the tour number and tour date elements are sent.
            String strInput = String.Format(CWKLNG.NOWKT("<MDE_Input> <PLTOP.tonr>{0}</PLTOP.tonr> <PLTOP.todatum>{1}</PLTOP.todatum>{2}{3}</MDE_Input>"), strNumber, strDate, strLaderaumIDent, thermoRestrictNoXML);
            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_LOADINGTOUR, strInput);

            CWkErr err = new CWkErr();
            // Only the status is set here; the caller reads the tour data from xmlOutput with
            // ReadTourData.
            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Liest die Tourdaten (Zielladung) aus dem XML ein
        /// </summary>
        /// <param name="xmlOutput">Tourdaten (Zielladung)</param>
        /// <param name="tourPosHeadData">Kopfdaten der Pos</param>
        /// <param name="lstTrailer">die Trailer-Liste</param>
        /// <param name="lstTourData">Die Positionsdatenliste</param>
        /// <returns></returns>
        public static CWkErr ReadTourData(ref string xmlOutput, ref TourPosHeadData tourPosHeadData, List<string> lstTrailer, List<TourDataRec> lstTourData)
        {
            // Reads the ref parameter, which hides the static field of the same name, so the
            // caller must pass the reply; each text node is assigned by the name of the last start
            // element seen.
            XmlReader xmlreader = XmlReader.Create(new StringReader(xmlOutput));
            TourDataRec tourDataRec;
            // Whitespace between elements is reported as a whitespace node type, not as Text, so
            // only real element content reaches the inner switch.
            string lastName = "";
            CWkErr err = new CWkErr();

            // Empty initial record
            tourDataRec.TourPos = "";
            // RunningNumber -1 marks a position whose PLTO.lfnr never arrived.
            tourDataRec.RunningNumber = -1;
            tourDataRec.CustomerNumber = "";
            tourDataRec.CustomerName = "";
            tourDataRec.CustomerName1 = "";
            tourDataRec.CustomerStreet = "";
            tourDataRec.CustomerPostCode = "";
            tourDataRec.CustomerPlace = "";
            tourDataRec.IsAllProduced = false;
            tourDataRec.SumVp = 0;
            tourDataRec.SumVpLoaded = 0;
            tourDataRec.SumLgtLoaded = 0;
            tourDataRec.IsSeparated = 0;
            tourDataRec.LoadingModeNo = 0;
            tourDataRec.ShuttleOrderNo = "";
            tourDataRec.ShuttleOrderSubNo = "";
            
            try
            {
                // Empty elements produce no text node, so the matching field keeps its reset
                // value.
                while (xmlreader.Read())
                {
                    switch (xmlreader.NodeType)
                    {
                        case XmlNodeType.Element:
                            lastName = xmlreader.Name;
                            break;

                        case XmlNodeType.Text:
                            // Header fields go to tourPosHeadData and trailer numbers to
                            // lstTrailer as they appear; position fields collect in tourDataRec
                            // until SummePLVPlose closes the position.
                            switch (lastName) //lastName = element.Name
                            {
                                case "PLTOP.bezeichnung":
                                    tourPosHeadData.TourContent = xmlreader.Value;
                                    break;
                                case "LaderaumIdentifizieren":
                                    // Any positive integer switches on the cargo-space scan;
                                    // non-numeric text throws and ends up in the catch.
                                    tourPosHeadData.ScanLaderaum = xmlreader.ReadContentAsInt() > 0;
                                    break;
                                case "LkwIstThermo":
                                    // ReadContentAsBoolean accepts the XML Schema forms true,
                                    // false, 1 and 0; any other text throws.
                                    tourPosHeadData.LorryIsThermo = xmlreader.ReadContentAsBoolean();
                                    break;
                                case "HaengerIstThermo":
                                    tourPosHeadData.TrailerIsThermo = xmlreader.ReadContentAsBoolean();                                    
                                    break;
                                case "PLKOF.nr":
                                    lstTrailer.Add(xmlreader.Value);
                                    break;
                                case "PLTO.toposnr":
                                    // Only the position number is trimmed; the other strings are
                                    // stored as sent.
                                    tourDataRec.TourPos = xmlreader.Value.Trim();
                                    break;
                                case "PLTO.lfnr":
                                    tourDataRec.RunningNumber = xmlreader.ReadContentAsInt();
                                    break;
                                case "PLTO.l_kdnr":
                                    tourDataRec.CustomerNumber = xmlreader.Value;
                                    break;
                                case "PLKD.name":
                                    tourDataRec.CustomerName = xmlreader.Value;
                                    break;
                                case "PLKD.name1":
                                    tourDataRec.CustomerName1 = xmlreader.Value;
                                    break;
                                case "PLKD.ort":
                                    tourDataRec.CustomerPlace = xmlreader.Value;
                                    break;
                                case "PLKD.strasse":
                                    tourDataRec.CustomerStreet = xmlreader.Value;
                                    break;
                                case "PLKD.plz":
                                    tourDataRec.CustomerPostCode = xmlreader.Value;
                                    break;
                                case "GruppierungVerlademodus":
                                    // In the default unchecked context a negative value wraps when
                                    // cast to uint, e.g. -1 becomes 4294967295; the same holds for
                                    // the sums below.
                                    tourDataRec.LoadingModeNo = (uint)xmlreader.ReadContentAsInt();
                                    break;
                                case "ShuttlePLAU.au_nr":
                                    tourDataRec.ShuttleOrderNo = xmlreader.Value;
                                    break;
                                case "ShuttlePLAU.au_unter_nr":
                                    tourDataRec.ShuttleOrderSubNo = xmlreader.Value;
                                    break;
                                case "ProduktionKomplettFertig":
                                    // Any nonzero result of WkUtil.ToInt marks the position as
                                    // fully produced.
                                    tourDataRec.IsAllProduced = WkUtil.ToInt(xmlreader.Value) != 0;
                                    break;
                                case "SummePLVP":
                                    tourDataRec.SumVp = (uint)xmlreader.ReadContentAsInt();
                                    break;
                                case "SummePLVPverladen":
                                    tourDataRec.SumVpLoaded = (uint)xmlreader.ReadContentAsInt();
                                    break;
                                case "SummePLVPaufGestell":
                                    tourDataRec.SumLgtLoaded = (uint)xmlreader.ReadContentAsInt();
                                    break;
                                // SummePLVPlose must be the last field of each position: reading
                                // it appends the record and resets every field, so fields sent
                                // after it count toward the next position, and a position without
                                // it is never added.
                                case "SummePLVPlose":
                                    tourDataRec.IsSeparated = (uint)xmlreader.ReadContentAsInt();
                                    lstTourData.Add(tourDataRec);
                                    tourDataRec.TourPos = "";
                                    tourDataRec.RunningNumber = -1;
                                    tourDataRec.CustomerNumber = "";
                                    tourDataRec.CustomerName = "";
                                    tourDataRec.CustomerName1 = "";
                                    tourDataRec.CustomerStreet = "";
                                    tourDataRec.CustomerPostCode = "";
                                    tourDataRec.CustomerPlace = "";
                                    tourDataRec.IsAllProduced = false;
                                    tourDataRec.SumVp = 0;
                                    tourDataRec.SumVpLoaded = 0;
                                    tourDataRec.SumLgtLoaded = 0;
                                    tourDataRec.IsSeparated = 0;
                                    tourDataRec.LoadingModeNo = 0;
                                    tourDataRec.ShuttleOrderNo = "";
                                    tourDataRec.ShuttleOrderSubNo = "";
                                    break;
                            }
                            break;
                    }
                }
         
            }
            catch (Exception ex)
            {
               // On any parse error both lists are cleared so callers see no partial result;
               // tourPosHeadData may still hold fields set before the error. The message joins two
               // localized texts and, after a line break, the exception text.
               err.Status = 0;
               err.Message = CWKLNG.WKT_(101905) + CWKLNG.BL +
                CWKLNG.WKT_(101906);                
                err.Message =  err.Message + CWKLNG.CRLF + ex.Message;
                lstTrailer.Clear();
                lstTourData.Clear();
                return err;
            }

            // On success err keeps the state a new CWkErr starts with.
            return err;
        }





        /// <summary>
        /// XML-Version: Sendet Request an Server um Detailinformationen einer Position eingeschränkt nach Ladedaten
        /// zu erhalten
        /// </summary>
        /// <param name="strTourNr"></param>
        /// <param name="strTourDate"></param>
        /// <param name="strTourPos"></param>
        /// <returns></returns>
        public CWkErr GetVpOfTourPosXML(string strTourNr, string strTourDate, string strTourPos)
        {
            // The tour position goes along with tour number and date, restricting the reply to
            // that position.
            String strSoapInput =
                String.Format(CWKLNG.NOWKT("<MDE_Input> <PLTOP.tonr>{0}</PLTOP.tonr> <PLTOP.todatum>{1}</PLTOP.todatum> <PLTO.toposnr>{2}</PLTO.toposnr>") +
                              CWKLNG.NOWKT(" </MDE_Input>"), strTourNr, strTourDate, strTourPos);

            // The position details stay in xmlOutput for the caller to parse.
            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_LISTTOURPOS, strSoapInput);

            CWkErr err = new CWkErr();
            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Datenübergabe an den Server, startet den Verladevorgang
        /// </summary>
        /// <param name="eingabeParams">Parameter, nach denen die Auftragslistenpositionen gefiltert werden</param>
        public CWkErr LadelisteLaden(LadelisteParameter eingabeParams)
        {
            // All ten filter values are sent in this order, whether set or not; useExtBarcode goes
            // as bool.ToString(), i.e. "True" or "False".
            CWkErr err = new CWkErr();


            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            soap.AddItem(SoapEnvelopGenerator.VL_TONR, eingabeParams.tonr);
            soap.AddItem(SoapEnvelopGenerator.VL_TODATUM, eingabeParams.todatum);
            soap.AddItem(SoapEnvelopGenerator.VL_TOPOSNR, eingabeParams.toposnr);
            soap.AddItem(SoapEnvelopGenerator.VL_AU_NR, eingabeParams.aunr);
            soap.AddItem(SoapEnvelopGenerator.VL_AU_UNTER_NR, eingabeParams.auUnternr);
            soap.AddItem(SoapEnvelopGenerator.VL_DATUM_BEGINN, eingabeParams.datumBeginn);
            soap.AddItem(SoapEnvelopGenerator.VL_DATUM_ENDE, eingabeParams.datumEnde);
            soap.AddItem(SoapEnvelopGenerator.VL_FILTER_AUFTRAGSTYP, eingabeParams.filterAuftragsTyp);
            soap.AddItem(SoapEnvelopGenerator.VL_THERMO_NR, eingabeParams.thermoNummer);
            soap.AddItem(SoapEnvelopGenerator.VL_EXT_BARCODE, eingabeParams.useExtBarcode.ToString());
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_LADELISTE, soap.XmlInput);
            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Datenübergabe an den Server, beendet den Verladevorgang
        /// </summary>
        /// <param name="strTourNr">aktuelle Tournummer</param>
        /// <param name="strTourDate">aktuelles Tourdatum</param>
        /// <param name="positionNo">bestätigte Standort-Nr (Trailer- oder Lorry-Nr)</param>
        /// <param name="positionType">bestätigter Standort-Typ (Trailer oder Lorry)</param>
        public CWkErr FinishTourLoad(string strTourNr, string strTourDate, string positionNo, string positionType)
        {
            CWkErr err = new CWkErr();
            string strSoapInput;
            // Without a position number only tour number and date are sent, and positionType is
            // ignored.
            if (string.IsNullOrEmpty(positionNo))
            {
                strSoapInput = String.Format(CWKLNG.NOWKT("<MDE_Input> <PLTOP.tonr>{0}</PLTOP.tonr> <PLTOP.todatum>{1}</PLTOP.todatum> </MDE_Input>"),
                                             strTourNr, strTourDate);
            }
            else
            {
                strSoapInput =
                    String.Format(CWKLNG.NOWKT("<MDE_Input> <PLTOP.tonr>{0}</PLTOP.tonr> <PLTOP.todatum>{1}</PLTOP.todatum> <PLVP.vp_standort_nr>{2}</PLVP.vp_standort_nr> ") +
                                               CWKLNG.NOWKT("<PLVP.vp_standort_art>{3}</PLVP.vp_standort_art> </MDE_Input>"),
                        strTourNr, strTourDate, positionNo, positionType);
            }
            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_LOADEND, strSoapInput);

            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Datenübergabe an den Server, setzt den Detailstatus der Tourposition im Status "Ladung per Scan bestätigt"
        /// </summary>
        /// <param name="tourNo">aktuelle Tournummer</param>
        /// <param name="tourDate">aktuelles Tourdatum</param>
        /// <param name="tourPos">ausgewaehlter PosNr</param>
        public CWkErr SetTourPosStatBelScan(string tourNo, string tourDate, string tourPos)
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            soap.AddItem(SoapEnvelopGenerator.PLTO_TONR, tourNo);
            soap.AddItem(SoapEnvelopGenerator.PLTO_TODATUM, tourDate);
            // Pads to three characters with leading spaces, e.g. "7" becomes "  7"; a null tourPos
            // throws here.
            soap.AddItem(SoapEnvelopGenerator.PLTO_TOPOSNR, tourPos.PadLeft(3, ' '));
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_SETZETOURPOSSTATBELSCAN, soap.XmlInput);

            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Datenübergabe an den Server, Verteilen der verladeten und nicht verladenen Packstueck auf zwei neue Aufträge
        /// </summary>
        /// <param name="plauNo">aktuelle Auftragsnummer</param>
        /// <param name="plauSubNo">aktuelle Auftragsunternummer</param>
        public CWkErr NichtVerladeneVerpackungenAusAuftragTeilen(string plauNo, string plauSubNo)
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            // Only the order number and sub-number are sent; the splitting itself happens on the
            // server.
            soap.AddItem(SoapEnvelopGenerator.PLAU_NR, plauNo);
            soap.AddItem(SoapEnvelopGenerator.PLAU_UNTER_NR, plauSubNo);
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_SPLITORDER, soap.XmlInput);

            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Datenübergabe an den Server um PL-Verpackungen umzulagern
        /// </summary>
        /// <param name="stVpeLhm">zu verlagernde Verpackung (VPE oder LHM)</param>
        /// <param name="stStorage">Zielstandort (langhaendig, muss vorher als Lagerplatz angelegt sein)</param>
        /// <param name="nlsgIst">Auswahl des zu verstendern Nieder-, Mutter, alle Kindnieder</param>
        public CWkErr PutStorageArea(string[] stVpeLhm, string stStorage, int nNbaCode, int nlsgIst, bool isTraeger)
        {
            CWkErr err = new CWkErr();
            // List entries are numbered from 1 in their ID attribute.
            int ctr = 1;

            /*************** Format Soap Envelop ***************/
            string strSoapInput = CWKLNG.NOWKT("<MDE_Input> <Liste Titel=\"PLVP\" Anzahl=\"") + stVpeLhm.GetLength(0).ToString() + CWKLNG.NOWKT("\"> ");
            foreach (string vpelhm in stVpeLhm)
            {
                strSoapInput += CWKLNG.NOWKT("<PLVP ID=\"") + (ctr++).ToString() + CWKLNG.NOWKT("\"> ");
                // Exactly five characters marks an LHM number, sent as lgtnr left-padded with
                // zeros to ten, e.g. "12345" becomes "0000012345"; any other length goes as an
                // NVE, and the unused element of the pair is sent empty.
                if (vpelhm.Length != 5)
                {
                    strSoapInput += String.Format(CWKLNG.NOWKT("<PLVP.vp_lgt_nve>{0}</PLVP.vp_lgt_nve> <LGLTRM.lgtnr></LGLTRM.lgtnr> "), vpelhm);
                }
                else
                {
                    strSoapInput += String.Format(CWKLNG.NOWKT("<PLVP.vp_lgt_nve></PLVP.vp_lgt_nve> <LGLTRM.lgtnr>{0}</LGLTRM.lgtnr> "), vpelhm.PadLeft(10, '0'));
                }
                strSoapInput += CWKLNG.NOWKT("</PLVP> ");
            }
            // isTraeger sends the target as a carrier NVE instead of a storage place.
            if (isTraeger)
            {
                strSoapInput += String.Format(CWKLNG.NOWKT("</Liste> <PLVP_traeger.vp_lgt_nve>{0}</PLVP_traeger.vp_lgt_nve> "), stStorage);
            }
            else
            {
                strSoapInput += String.Format(CWKLNG.NOWKT("</Liste> <PLVP.vp_lagerplatz>{0}</PLVP.vp_lagerplatz> "), stStorage);
            }
            strSoapInput += String.Format(CWKLNG.NOWKT("<NlsgIst>{0}</NlsgIst> "), nlsgIst.ToString());
            // A negative code leaves the nba_code element out entirely.
            if (nNbaCode < 0)
            {
                strSoapInput += CWKLNG.NOWKT("</MDE_Input>");
            }
            else
            {
                strSoapInput += String.Format(CWKLNG.NOWKT("<PLVP.nba_code>{0}</PLVP.nba_code> </MDE_Input>"), nNbaCode.ToString());
            }

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_PUTVPELHMLOC, strSoapInput);
            /***************************************************/

            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Ladeabschluss 
        /// </summary>
        /// <param name="iSumLoaded">Summe der verladenen Verpackungen</param>
        /// <param name="iSum">Gesamtsumme der Verpackungen</param>
        public static void ReadFinishTourLoad(CWkErr err, out uint iSumLoaded, out uint iSum)
        {
            // Zero stays the result for any sum tag that is missing; the method reads the static
            // reply, so it must run right after FinishTourLoad, and xmlOutput must not be null
            // because the StringReader is created before the try.
            iSum = 0;
            iSumLoaded = 0;
            XmlReader xmlreader = XmlReader.Create(new StringReader(xmlOutput));
            string lastName = "";

            // err is cleared first, so it reports only this parse; any failure sets status 0 with
            // the localized connection message.
            err.Clear();
            try
            {
                while (xmlreader.Read())
                {
                    switch (xmlreader.NodeType)
                    {
                        case XmlNodeType.Element:
                            lastName = xmlreader.Name;
                            break;

                        case XmlNodeType.Text:
                            switch (lastName) //lastName = element.Name
                            {
                                case "SummePLVP":
                                    // If a tag occurs more than once, the last occurrence wins.
                                    iSum = (uint)xmlreader.ReadContentAsInt();
                                    break;
                                case "SummePLVPverladen":
                                    iSumLoaded = (uint)xmlreader.ReadContentAsInt();
                                    break;
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                err.Status = 0;
                err.Message = CWKLNG.WKT_(76659); //"Verbindungsfehler zum Server";
            }
        }

        /// <summary>
        /// Tour laden bzw. entladen
        /// </summary>
        /// <param name="bLoad">Ist die Verpackung zu verladen</param>
        /// <param name="bIsVpe">Wenn eine VPE vorliegt wird true uebergeben, sonst false</param>
        /// <param name="strVpeLhm">Nummer der VPE oder LHM</param>
        /// <param name="strPos">Tourpos (maximal 3-stellig)</param>
        /// <param name="iSumLoaded">Verladesumme fuer Positionen</param>
        public CWkErr PutVpeLhmToTour(bool bLoad, bool bIsVpe, string strVpeLhm, string strPos, bool isScan, string orderNo,
                                      string orderSubNo, string laderaumID, string nbaCode, out uint iSumLoaded)
        {
            string strSoapInput = "";
            iSumLoaded = 0;
            CWkErr err = new CWkErr();

            // Optional parts become empty strings when not given, leaving their template slots
            // empty.
            String strLaderaumIdentifizierenXML = "";
            if (!String.IsNullOrEmpty(laderaumID))
            {
                strLaderaumIdentifizierenXML = CWKLNG.NOWKT("<LaderaumBarcode>") + laderaumID + CWKLNG.NOWKT("</LaderaumBarcode> ");
            }
            String strNbaCodeXML = "";
            if (!String.IsNullOrEmpty(nbaCode))
            {
                strNbaCodeXML = CWKLNG.NOWKT("<NBACode>") + nbaCode + CWKLNG.NOWKT("</NBACode> ");
            }

            // Without an order number the load and unload branches build identical text and only
            // the remote function chosen below differs; with one, loading sends PLAU.nr tags while
            // unloading sends Shuttle_PLAU tags.
            if (String.IsNullOrEmpty(orderNo))
            {
                if (bLoad)
                {
                    // A VPE number goes as vp_lgt_nve unchanged, an LHM number as vp_lgtnr
                    // left-padded with zeros to ten; Bestaetigungsart is "3" for a scan and "1"
                    // otherwise.
                    if (bIsVpe)
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgt_nve>{1}</PLVP.vp_lgt_nve> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> {3} {4}</MDE_Input>"), strPos, strVpeLhm,
                                          isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                    else
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgtnr>{1}</PLVP.vp_lgtnr> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> {3} {4}</MDE_Input>"), strPos,
                                          strVpeLhm.PadLeft(10, '0'),
                                          isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                }
                else
                {
                    if (bIsVpe)
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgt_nve>{1}</PLVP.vp_lgt_nve> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> {3} {4}</MDE_Input>"), strPos, strVpeLhm,
                                          isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                    else
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgtnr>{1}</PLVP.vp_lgtnr> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> {3} {4}</MDE_Input>"), strPos,
                                          strVpeLhm.PadLeft(10, '0'),
                                          isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                }
            }
            else
            {
                if (bLoad)
                {
                    if (bIsVpe)
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgt_nve>{1}</PLVP.vp_lgt_nve> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> <PLAU.nr>{3}</PLAU.nr> <PLAU.unter_nr>{4}</PLAU.unter_nr> {5} {6}</MDE_Input>"),
                                          strPos, strVpeLhm, isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), orderNo, orderSubNo, strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                    else
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgtnr>{1}</PLVP.vp_lgtnr> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> <PLAU.nr>{3}</PLAU.nr> <PLAU.unter_nr>{4}</PLAU.unter_nr> {5} {6}</MDE_Input>"),
                                          strPos, strVpeLhm.PadLeft(10, '0'), isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), orderNo, orderSubNo,
                                          strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                }
                else
                {
                    if (bIsVpe)
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgt_nve>{1}</PLVP.vp_lgt_nve> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> <Shuttle_PLAU.nr>{3}</Shuttle_PLAU.nr> <Shuttle_PLAU.unter_nr>{4}</Shuttle_PLAU.unter_nr> {5} {6}</MDE_Input>"),
                                          strPos, strVpeLhm, isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), orderNo, orderSubNo, strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                    else
                    {
                        strSoapInput =
                            string.Format(CWKLNG.NOWKT("<MDE_Input> <PLTO.toposnr>{0}</PLTO.toposnr> <PLVP.vp_lgtnr>{1}</PLVP.vp_lgtnr> ") +
                                          CWKLNG.NOWKT("<Bestaetigungsart>{2}</Bestaetigungsart> <Shuttle_PLAU.nr>{3}</Shuttle_PLAU.nr> <Shuttle_PLAU.unter_nr>{4}</Shuttle_PLAU.unter_nr> {5} {6}</MDE_Input>"),
                                          strPos, strVpeLhm.PadLeft(10, '0'), isScan ? CWKLNG.NOWKT("3") : CWKLNG.NOWKT("1"), orderNo, orderSubNo, strLaderaumIdentifizierenXML, strNbaCodeXML);
                    }
                }
            } // else

            // bLoad picks RF_PUTVPETOTOUR, otherwise RF_RELEASEVPELHM.
            xmlOutput = CLagFunkSessionCallLagFunkFunction(bLoad ? RemFunc.RF_PUTVPETOTOUR : RemFunc.RF_RELEASEVPELHM, strSoapInput);

            // The guard keeps ReadVpeLhmToTour from building a StringReader on null, which throws
            // ArgumentNullException.
            if (xmlOutput != null)
            {
                // err is replaced by the parse result, but readServerStatus sets Status on every
                // path; a parse message survives unless the reply is empty or carries a non-OK
                // Status with Text elements.
                err = ReadVpeLhmToTour(ref iSumLoaded);
            }

            // A null reply skips the parse and is reported here as NOT_OK.
            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// VPE/LHM auf Tour buchen
        /// </summary>
        /// <param name="iSumLoaded">verbuchter Wert - geladen</param>
        /// <returns></returns>
        private CWkErr ReadVpeLhmToTour(ref uint iSumLoaded)
        {
            // Parses the static reply; iSumLoaded keeps its incoming value when SummePLVPverladen
            // is missing, and the last occurrence wins.
            CWkErr err = new CWkErr();

            XmlReader xmlreader = XmlReader.Create(new StringReader(xmlOutput));
            string lastName = "";

            err.Clear();
            try
            {
                while (xmlreader.Read())
                {
                    switch (xmlreader.NodeType)
                    {
                        case XmlNodeType.Element:
                            lastName = xmlreader.Name;
                            break;

                        case XmlNodeType.Text:
                            if (lastName == "SummePLVPverladen")
                            {
                                iSumLoaded = (uint)xmlreader.ReadContentAsInt();
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // The full exception goes to the log; the caller only gets the localized message.
                WkEnvironment.Instance.Logger.log(e.ToString());
                err.Status = 0;
                err.Message = CWKLNG.WKT_(76659); //"Verbindungsfehler zum Server";
            }

            return err;
        }

        /// <summary>
        /// Umpacken von VPE
        /// </summary>
        /// <param name="sourceVpe">Herkunfts-VPE</param>
        /// <param name="targetVpe">Ziel-VPE</param>
        public CWkErr PackingVpe(string sourceVpe, string targetVpe, string shuttleOrderNo, string shuttleSubOrderNo)
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            soap.AddItem(SoapEnvelopGenerator.SOURCEVPE, sourceVpe);
            soap.AddItem(SoapEnvelopGenerator.TARGETVPE, targetVpe);
            // Shuttle elements are sent only with an order number; the sub-number is padded to two
            // with a leading space, e.g. "5" becomes " 5", and a null sub-number throws here.
            if (!string.IsNullOrEmpty(shuttleOrderNo))
            {
                soap.AddItem(SoapEnvelopGenerator.PLAU_NR_SHUTTLE, shuttleOrderNo);
                soap.AddItem(SoapEnvelopGenerator.PLAU_UNTER_NR_SHUTTLE, shuttleSubOrderNo.PadLeft(2, ' '));
            }
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_PACKINGVPE, soap.XmlInput);

            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Umpacken von VPE
        /// </summary>
        /// <param name="sourceVpe">Herkunftsquell-VPE</param>
        /// <param name="areaNumber">Lagerplatz</param>
        public CWkErr UnpackingVpe(string sourceVpe, string areaNumber, string shuttleOrderNo, string shuttleSubOrderNo)
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            soap.AddItem(SoapEnvelopGenerator.VP_LGT_NVE, sourceVpe);
            // The storage place is optional and left out when empty.
            if (!string.IsNullOrEmpty(areaNumber))
            {
                soap.AddItem(SoapEnvelopGenerator.VP_AREA, areaNumber);
            }
            if (!string.IsNullOrEmpty(shuttleOrderNo))
            {
                soap.AddItem(SoapEnvelopGenerator.PLAU_NR_SHUTTLE, shuttleOrderNo);
                soap.AddItem(SoapEnvelopGenerator.PLAU_UNTER_NR_SHUTTLE, shuttleSubOrderNo.PadLeft(2, ' '));
            }
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_UNPACKINGVPE, soap.XmlInput);


            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Sends all eight order and packaging values in this order without checking them, then
        /// reports the server status.
        /// </summary>
        public CWkErr VerpackungUndAuftragAnlegen(AddNewVPAndOrderRecord inputData)
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            soap.AddItem(SoapEnvelopGenerator.PLAU_NR, inputData.plauNo);
            soap.AddItem(SoapEnvelopGenerator.PLAU_UNTER_NR, inputData.plauSubNo);
            soap.AddItem(SoapEnvelopGenerator.PLVP_VP_EXTERNER_BARCODE, inputData.vpExternBarcode);
            soap.AddItem(SoapEnvelopGenerator.PLVP_VP_PRODUKTIONS_BARCODE, inputData.vpProdktsBarcode);
            soap.AddItem(SoapEnvelopGenerator.PLAU_NR_SHUTTLE, inputData.shuttlePlauNo);
            soap.AddItem(SoapEnvelopGenerator.PLAU_UNTER_NR_SHUTTLE, inputData.shuttlePlauSubNo);
            soap.AddItem(SoapEnvelopGenerator.PLTOP_TONR, inputData.pltopTourNo);
            soap.AddItem(SoapEnvelopGenerator.PLTOP_TODATUM, inputData.pltopTourDate);
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_ADDVPANDORDER, soap.XmlInput);


            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Wird nach dem Login benötigt, um den Datenbanktypen zu ermitteln.
        /// Dimensionierung der Zeichenketten-Serien in den SQL-Befehlen
        /// Siehe auch SHSTAT.SQL <-> SHSTAT2.SQL
        /// </summary>
        protected void getDatabaseType()
        {
            // Reset first, so CONCAT stays empty for dbtNone and for every case that throws.
            CONCAT = "";
            // Reads dbType from the current reply through xDoc, so it must run while the login
            // reply is still in xmlOutput.
            string strDitTyp = GetValueByTagName(CWKLNG.NOWKT("dbType"));
            if (strDitTyp == null || strDitTyp.Equals(CWKLNG.NOWKT("")) || strDitTyp.Equals(CWKLNG.NOWKT("0")))
            {
                curDbType = DBType.dbtNone;
                return;
            }

            switch (strDitTyp)
            {
                case "1":
                    curDbType = DBType.dbtBtrieve;
                    // Codes "1" and "5" record the type before throwing, so curDbType reflects
                    // them even though the call fails.
                    throw new Exception(String.Format(CWKLNG.WKT_(74112), CWKLNG.NOWKT("Btrieve"))); //"Datenbank nicht unterstuetzt"

                case "2":
                    curDbType = DBType.dbtOra;
                    CONCAT = CWKLNG.NOWKT(" || ");
                    break;

                case "3":
                    curDbType = DBType.dbtOracle;
                    CONCAT = CWKLNG.NOWKT(" || ");
                    break;

                case "4":
                    curDbType = DBType.dbtMSSQL;
                    CONCAT = CWKLNG.NOWKT(" + ");
                    break;

                case "5":
                    curDbType = DBType.dbtDbLink;
                    throw new Exception(String.Format(CWKLNG.WKT_(74112), (CWKLNG.NOWKT("DbLink"))));//"Datenbank nicht unterstuetzt");

                default:
                    // An unknown code leaves curDbType at its previous value.
                    throw new Exception(CWKLNG.WKT_(74116)); //"Datenbank nicht bekannt");
            }
        }

        /// <summary>
        /// Sends an envelope without items; the branch list stays in xmlOutput for the caller.
        /// </summary>
        public CWkErr GetNiederlassungen()
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_GETBRANCHES, soap.XmlInput);

            readServerStatus(err);

            return err;
        }
        
        /// <summary>
        /// Passes the number 998 cast to RemFunc and reports the reply through readServerStatus
        /// like any other call.
        /// </summary>
        public CWkErr RFnotExists()
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction((RemFunc)998, soap.XmlInput);

            readServerStatus(err);

            return err;
        }
        /// <summary>
        /// Sends RF_NOTIMPLEMENTED with an empty envelope; only the reply's status is evaluated.
        /// </summary>
        public CWkErr RFnotImplemented()
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_NOTIMPLEMENTED, soap.XmlInput);

            readServerStatus(err);

            return err;
        }

        /// <summary>
        /// Sends the branch id as the only item; the reply is reduced to its status.
        /// </summary>
        public CWkErr SetBranch(string brancheId)
        {
            CWkErr err = new CWkErr();

            /*************** Format Soap Envelop ***************/
            SoapEnvelopGenerator soap = SoapEnvelopGenerator.getInstance();
            soap.AddItem(SoapEnvelopGenerator.NIEDERLASSUNG_ID, brancheId);
            /***************************************************/

            xmlOutput = CLagFunkSessionCallLagFunkFunction(RemFunc.RF_SETNLSG, soap.XmlInput);

            readServerStatus(err);

            return err;
        }
    }
}
