/*
 * Writes field-level audit rows for payroll data, each one saved through _AUDIT on the connection
 * and transaction the caller assigns. Callers first queue pending changes with Add, one
 * AUDITFIELDS entry per table field holding its key and intended new value. They then call a list
 * overload of Generate or GenerateWD, which reads the value now stored for each entry, compares it
 * with the new value by field type, and saves an UPDATE or INSERT row only on a difference.
 * Because the stored value becomes OLD_VALUE, those overloads must run before the new values are
 * written. Generate_EMP_CLD works the other way round, taking earlier calendar rows and reading
 * the stored ones as the new state.
 */
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    /// <summary>
    /// Holds the shared connection and transaction, the queue of pending field entries, and the
    /// working _AUDIT instance that every Generate variant fills and saves row by row.
    /// </summary>
    public class AUDIT
    {
        /// <summary>
        /// Working audit writer. Each list overload replaces it with a fresh instance for every
        /// entry and sets it to null when the loop ends, so it carries no state from one call to
        /// the next.
        /// </summary>
        _AUDIT audit;
        /// <summary>
        /// Calendar reader used only by Generate_EMP_CLD to load the current stored row for each
        /// employee and date.
        /// </summary>
        _EMPLOYEECALENDAR employeecal;
        IDbConnection _CONNECTIONS;
        /// <summary>
        /// Passed to every _AUDIT, _EMPLOYEECALENDAR and DbConnect created here, so the lookups and
        /// the audit saves all run on this one connection. It must be set before any Generate call.
        /// </summary>
        public IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }
        IDbTransaction _TRANSACTIONS;
        /// <summary>
        /// Handed on together with CONNECTIONS, so the reads and the audit saves share whatever
        /// transaction the caller has open.
        /// </summary>
        public IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
            set { _TRANSACTIONS = value; }
        }

        List<AUDITFIELDS> _ALIST;
        /// <summary>
        /// Queue of pending entries built by Add and walked in order by the list overloads.
        /// Generate overwrites each entry's OLD_VALUE but never removes entries, so a second call
        /// audits the same list again.
        /// </summary>
        public List<AUDITFIELDS> ALIST
        {
            get { return _ALIST; }
            set { _ALIST = value; }
        }
        /// <summary>
        /// Last entry built by Add. ALIST holds the entry itself, so changes made through ALIST
        /// later show up here as well.
        /// </summary>
        AUDITFIELDS af;
        /// <summary>
        /// Creates the empty queue, so Add and the list overloads can use ALIST without a null
        /// check.
        /// </summary>
        public AUDIT() 
        { 
            _ALIST=new List<AUDITFIELDS>();
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so the queue exists before the connection
        /// and transaction are stored.
        /// </summary>
        public AUDIT(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            this.TRANSACTIONS = TRANSACTIONS;
            this.CONNECTIONS = CONNECTIONS;
        }
        /// <summary>
        /// Saves exactly one audit row from the values given, with no table lookup and no
        /// comparison. Any exception thrown while filling or saving makes it return false, and the
        /// message is dropped.
        /// </summary>
        public bool Generate(string TABLENAME, string FIELDNAME, string OLD_VALUE, string NEW_VALUE, string USERID, 
            DateTime TRANSTAMP, string EMP_NO, string OP, string OP_DESC, string OTHER_DESC, string PERIOD, string CYCLE)
        {
            bool bResult = false;
            try
            {
                audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);

                audit.AddNew();
                audit.TABLENAME = TABLENAME;
                audit.FIELDNAME = FIELDNAME;
                audit.OLD_VALUE = OLD_VALUE;
                audit.NEW_VALUE = NEW_VALUE;
                audit.USERID = USERID;
                audit.TRANSTAMP = TRANSTAMP;
                audit.EMP_NO = EMP_NO;
                audit.OP = OP;
                audit.OP_DESC = OP_DESC;
                audit.OTHER_DESC = OTHER_DESC;
                audit.PERIOD = PERIOD;
                audit.CYCLE = CYCLE;

                audit.Save();
                bResult = true;
            }
            catch (Exception er)
            {
                string i = er.Message.ToString();
                bResult = false;
            }
            // Cleared whether or not the save succeeded, so the next call starts from a new
            // writer.
            audit = null;
            return bResult;
        }
        /// <summary>
        /// Checks a non-string key before it is placed unquoted in the WHERE clause. The text is
        /// trimmed and must parse as a decimal with NumberStyles.Float under the invariant culture;
        /// it is returned as written, not reformatted. "  42 " gives "42", "1.5e3" is accepted as
        /// is, and "1,000" or "abc" throw FormatException, which the calling loop counts as a
        /// failed entry.
        /// </summary>
        private static string NumericKeyLiteral(string sKeyValue)
        {
            string sValue = sKeyValue.ToString().Trim();
            decimal dValue;
            if (!decimal.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                throw new FormatException("Invalid numeric key value: " + sValue);
            return sValue;
        }
        /// <summary>
        /// Audits every queued entry against the stored data. A row is saved for each entry whose
        /// value changed (UPDATE) or that has no key (INSERT). Failures are counted per entry, so
        /// one bad entry does not stop the rest, and the method returns false if any entry failed.
        /// </summary>
        public bool Generate(string USERID, DateTime TRANSTAMP, string EMP_NO, string PERIOD, string CYCLE,string OTHER_DESC)
        {
            bool bResult = true;
            string sSQL = "";
            int iError = 0;

            // DbConnect runs the lookups on the caller's connection and transaction instead of
            // opening its own.
            DbConnect dbConn = new DbConnect();
            dbConn.dbConn = CONNECTIONS;
            dbConn.dbTrans = TRANSACTIONS;

            string stroperation;
            string stroperationdesc;
            // Entries are handled in the order they were added. Each pass sets stroperation in
            // every branch below before it is tested.
            for (int i = 0; i < ALIST.Count; i++)
            {
                audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
                try
                {
                    string sNewField = "";
                    // The lookup runs only when a key field is given. Without one, sNewField stays
                    // empty and only the INSERT or no-op branch can apply.
                    if (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0)
                    {
                        // KEY_TYPE must equal "STRING" exactly, since it is neither trimmed nor
                        // upper-cased. The key value is then quoted with its single quotes
                        // doubled, so O'Neil becomes 'O''Neil'. Any other key type goes through
                        // NumericKeyLiteral and is left unquoted.
                        if (ALIST[i].KEY_TYPE == "STRING")
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = '" + ALIST[i].KEYVALUE.ToString().Trim().Replace("'", "''") + "';";
                        }
                        else
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = " + NumericKeyLiteral(ALIST[i].KEYVALUE) + ";";
                        }
                        // The scalar result is written into sNewField through ref. Despite its
                        // name, it holds the value currently stored, and it becomes the entry's
                        // OLD_VALUE below.
                        dbConn.ExecuteScalar(sSQL, true, ref sNewField);
                        // When DATE_CHAR is set, the stored value is parsed with
                        // Convert.ToDateTime and rewritten as dd/MM/yyyy if DATE_CHAR is "/", and
                        // as yyyy-MM-dd otherwise. NEW_VALUE is not reformatted, so the caller
                        // must supply it in that same pattern for the comparison to match. A
                        // stored value that cannot be parsed ends the entry in the catch.
                        sNewField = ALIST[i].DATE_CHAR != null && !string.IsNullOrEmpty(ALIST[i].DATE_CHAR)
                            ? ALIST[i].DATE_CHAR.Trim() == "/" ? Convert.ToDateTime(sNewField).ToString("dd/MM/yyyy") : Convert.ToDateTime(sNewField).ToString("yyyy-MM-dd")
                            : sNewField;
                    }

                    // This branch is taken only when a key field is present and at least one of
                    // the two values is non-empty. For example, stored "2000" against NEW_VALUE
                    // "2500" on a DOUBLE field yields an UPDATE row with OLD_VALUE 2000.
                    if ((!string.IsNullOrEmpty(sNewField) || !string.IsNullOrEmpty(ALIST[i].NEW_VALUE)) && (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length>0))
                    {
                        // The stored value is copied onto the entry so that the audit row below
                        // can record it.
                        ALIST[i].OLD_VALUE = sNewField;
                        if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "BOOLEAN")
                        {
                            bool bnewfield = false;
                            bool boldfield = false;
                            try
                            {
                                // Each flag is true when its value is "0", "F" or "FALSE", after
                                // trimming and ignoring case. Any other text, including "1", "T"
                                // or "TRUE", leaves it false. A null value throws inside the try
                                // and also leaves it false.
                                bnewfield = ALIST[i].NEW_VALUE.Trim() == "0" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "F" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }
                            try
                            {
                                boldfield = ALIST[i].OLD_VALUE.Trim() == "0" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "F" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }

                            // Only a change of side counts. Stored "1" against new "0" gives false
                            // and true, so an UPDATE is written; stored "True" against new "1"
                            // gives false on both sides, and the entry is skipped with OLD_VALUE
                            // cleared.
                            if (boldfield != bnewfield)
                            {
                                stroperation = "UPDATE";
                                stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                            }
                            else
                            {
                                stroperation = "";
                                stroperationdesc = "";
                                ALIST[i].OLD_VALUE = "";
                            }
                        }
                        // The BOOLEAN result above is joined to this if/else chain. Its final
                        // else runs for any type that is not BOOLEAN, INTEGER, DOUBLE or STRING,
                        // and for equal values.
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "INTEGER" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToInt32(ALIST[i].OLD_VALUE)) != Convert.ToInt32(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "DOUBLE" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToDouble(ALIST[i].OLD_VALUE)) != Convert.ToDouble(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "STRING" && (ALIST[i].OLD_VALUE.Trim() != ALIST[i].NEW_VALUE.Trim()))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else
                        {
                            stroperation = "";
                            stroperationdesc = "";
                            ALIST[i].OLD_VALUE = "";
                        }
                    }
                    else if ((ALIST[i].KEYVALUE == "" || ALIST[i].KEYVALUE == null) && ALIST[i].NEW_VALUE != "")
                    {
                        // Reached when the entry has no key value and a NEW_VALUE that is not "".
                        // With a key field present, the first branch has usually already taken the
                        // entry, so this case in practice covers entries queued without a key
                        // field.
                        stroperation = "INSERT";
                        stroperationdesc = "INSERTED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        ALIST[i].OLD_VALUE = "";
                    }
                    else
                    {
                        stroperation = "";
                        stroperationdesc = "";
                        ALIST[i].OLD_VALUE = "";
                    }

                    // An empty operation means no difference was found, and nothing is saved for
                    // that entry. The OLD_VALUE and NEW_VALUE saved are trimmed.
                    if (stroperation != "")
                    {
                        audit.AddNew();
                        audit.TABLENAME = ALIST[i].TABLENAME.ToString().Trim();
                        audit.FIELDNAME = ALIST[i].FIELD_NAME.ToString().Trim();
                        audit.OLD_VALUE = ALIST[i].OLD_VALUE.ToString().Trim();
                        audit.NEW_VALUE = ALIST[i].NEW_VALUE.ToString().Trim();
                        audit.USERID = USERID;
                        audit.TRANSTAMP = TRANSTAMP;
                        audit.EMP_NO = EMP_NO;
                        audit.OP = stroperation;
                        audit.OP_DESC = stroperationdesc;
                        audit.OTHER_DESC = OTHER_DESC;
                        audit.PERIOD = PERIOD;
                        audit.CYCLE = CYCLE;

                        audit.Save();
                    }
                }
                catch (Exception er)
                {
                    // The message is discarded. Only the count matters, and it decides the return
                    // value. Rows already saved for earlier entries are not touched here.
                    string sError = er.Message.ToString();
                    iError++;
                }
            }
            audit = null;
            dbConn = null;
            // Returns true only when every entry finished without an exception, including entries
            // that needed no row.
            if (iError > 0) bResult = false;
            return bResult;
        }
        /// <summary>
        /// Same process as the list overload above, except that stored values for DOUBLE and FLOAT
        /// fields are first formatted to iDecimals decimal places. The formatted text is then both
        /// compared and recorded as OLD_VALUE.
        /// </summary>
        public bool Generate(string USERID, DateTime TRANSTAMP, string EMP_NO, string PERIOD, string CYCLE, string OTHER_DESC,int iDecimals)
        {
            bool bResult = true;
            string sSQL = "";
            int iError = 0;

            DbConnect dbConn = new DbConnect();
            dbConn.dbConn = CONNECTIONS;
            dbConn.dbTrans = TRANSACTIONS;

            string stroperation;
            string stroperationdesc;
            for (int i = 0; i < ALIST.Count; i++)
            {
                audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
                try
                {
                    string sNewField = "";
                    if (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0)
                    {
                        if (ALIST[i].KEY_TYPE == "STRING")
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = '" + ALIST[i].KEYVALUE.ToString().Trim().Replace("'", "''") + "';";
                        }
                        else
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = " + NumericKeyLiteral(ALIST[i].KEYVALUE) + ";";
                        }
                        dbConn.ExecuteScalar(sSQL, true, ref sNewField);

                        sNewField = ALIST[i].DATE_CHAR != null && !string.IsNullOrEmpty(ALIST[i].DATE_CHAR)
                            ? ALIST[i].DATE_CHAR.Trim() == "/" ? Convert.ToDateTime(sNewField).ToString("dd/MM/yyyy") : Convert.ToDateTime(sNewField).ToString("yyyy-MM-dd")
                            : sNewField;
                        // The "n" format applies the current culture's group separator and rounds
                        // to iDecimals places. With iDecimals 2, stored "1234.5" becomes
                        // "1,234.50" under an English culture, and an empty stored value becomes
                        // "0.00". The field type is upper-cased here but not trimmed. Only DOUBLE
                        // has a comparison case below; a FLOAT entry is formatted and then reaches
                        // the chain's final else.
                        sNewField = (!string.IsNullOrEmpty(sNewField) && (ALIST[i].FIELD_TYPE.ToUpper() == "DOUBLE" || ALIST[i].FIELD_TYPE.ToUpper() == "FLOAT"))
                            ? string.Format("{0:n" + iDecimals.ToString() + "}", Convert.ToDouble(sNewField))
                            : (string.IsNullOrEmpty(sNewField) && (ALIST[i].FIELD_TYPE.ToUpper() == "DOUBLE" || ALIST[i].FIELD_TYPE.ToUpper() == "FLOAT"))
                                ? string.Format("{0:n" + iDecimals.ToString() + "}", Convert.ToDouble("0.00"))
                                : sNewField;
                    }

                    // Because an empty DOUBLE value was turned into a zero string above, the
                    // non-empty test always passes for DOUBLE entries that have a key field.
                    if ((!string.IsNullOrEmpty(sNewField) || !string.IsNullOrEmpty(ALIST[i].NEW_VALUE)) && (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0))
                    {
                        ALIST[i].OLD_VALUE = sNewField;
                        if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "BOOLEAN")
                        {
                            bool bnewfield = false;
                            bool boldfield = false;
                            try
                            {
                                bnewfield = ALIST[i].NEW_VALUE.Trim() == "0" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "F" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }
                            try
                            {
                                boldfield = ALIST[i].OLD_VALUE.Trim() == "0" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "F" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }

                            if (boldfield != bnewfield)
                            {
                                stroperation = "UPDATE";
                                stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                            }
                            else
                            {
                                stroperation = "";
                                stroperationdesc = "";
                                ALIST[i].OLD_VALUE = "";
                            }
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "INTEGER" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToInt32(ALIST[i].OLD_VALUE)) != Convert.ToInt32(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "DOUBLE" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToDouble(ALIST[i].OLD_VALUE)) != Convert.ToDouble(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "STRING" && (ALIST[i].OLD_VALUE.Trim() != ALIST[i].NEW_VALUE.Trim()))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else
                        {
                            stroperation = "";
                            stroperationdesc = "";
                            ALIST[i].OLD_VALUE = "";
                        }
                    }
                    else if ((ALIST[i].KEYVALUE == "" || ALIST[i].KEYVALUE == null) && ALIST[i].NEW_VALUE != "")
                    {
                        stroperation = "INSERT";
                        stroperationdesc = "INSERTED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        ALIST[i].OLD_VALUE = "";
                    }
                    else
                    {
                        stroperation = "";
                        stroperationdesc = "";
                        ALIST[i].OLD_VALUE = "";
                    }

                    if (stroperation != "")
                    {
                        audit.AddNew();
                        audit.TABLENAME = ALIST[i].TABLENAME.ToString().Trim();
                        audit.FIELDNAME = ALIST[i].FIELD_NAME.ToString().Trim();
                        audit.OLD_VALUE = ALIST[i].OLD_VALUE.ToString().Trim();
                        audit.NEW_VALUE = ALIST[i].NEW_VALUE.ToString().Trim();
                        audit.USERID = USERID;
                        audit.TRANSTAMP = TRANSTAMP;
                        audit.EMP_NO = EMP_NO;
                        audit.OP = stroperation;
                        audit.OP_DESC = stroperationdesc;
                        audit.OTHER_DESC = OTHER_DESC;
                        audit.PERIOD = PERIOD;
                        audit.CYCLE = CYCLE;

                        audit.Save();
                    }
                }
                catch (Exception er)
                {
                    string sError = er.Message.ToString();
                    iError++;
                }
            }
            audit = null;
            dbConn = null;
            if (iError > 0) bResult = false;
            return bResult;
        }
        /// <summary>
        /// Same process as the first list overload, except that OP1 replaces "UPDATE" as the
        /// operation code whenever a change is found. The description still reads "UPDATED ...
        /// FIELD". If OP1 is null or empty, the code falls back to "UPDATE".
        /// </summary>
        public bool Generate(string USERID, DateTime TRANSTAMP, string EMP_NO, string PERIOD, string CYCLE, string OTHER_DESC,string OP1)
        {
            bool bResult = true;
            string sSQL = "";
            int iError = 0;

            DbConnect dbConn = new DbConnect();
            dbConn.dbConn = CONNECTIONS;
            dbConn.dbTrans = TRANSACTIONS;

            string stroperation = "";
            string stroperationdesc;
            for (int i = 0; i < ALIST.Count; i++)
            {
                audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
                try
                {
                    // Reloaded for every entry because the no-change branches clear stroperation.
                    // Without this line, an entry following a skipped one would be recorded as a
                    // plain UPDATE.
                    stroperation = OP1;
                    string sNewField = "";
                    if (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0)
                    {
                        if (ALIST[i].KEY_TYPE == "STRING")
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = '" + ALIST[i].KEYVALUE.ToString().Trim().Replace("'", "''") + "';";
                        }
                        else
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = " + NumericKeyLiteral(ALIST[i].KEYVALUE) + ";";
                        }
                        dbConn.ExecuteScalar(sSQL, true, ref sNewField);
                        sNewField = ALIST[i].DATE_CHAR != null && !string.IsNullOrEmpty(ALIST[i].DATE_CHAR)
                            ? ALIST[i].DATE_CHAR.Trim() == "/" ? Convert.ToDateTime(sNewField).ToString("dd/MM/yyyy") : Convert.ToDateTime(sNewField).ToString("yyyy-MM-dd")
                            : sNewField;
                    }

                    if ((!string.IsNullOrEmpty(sNewField) || !string.IsNullOrEmpty(ALIST[i].NEW_VALUE)) && (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0))
                    {
                        ALIST[i].OLD_VALUE = sNewField;
                        if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "BOOLEAN")
                        {
                            bool bnewfield = false;
                            bool boldfield = false;
                            try
                            {
                                bnewfield = ALIST[i].NEW_VALUE.Trim() == "0" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "F" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }
                            try
                            {
                                boldfield = ALIST[i].OLD_VALUE.Trim() == "0" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "F" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }

                            if (boldfield != bnewfield)
                            {
                                // Keeps OP1 if one was given. With OP1 "RECALC", a changed field
                                // is saved with OP "RECALC" and OP_DESC "UPDATED <field> FIELD".
                                if (string.IsNullOrEmpty(stroperation))
                                    stroperation = "UPDATE";

                                stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                            }
                            else
                            {
                                stroperation = "";
                                stroperationdesc = "";
                                ALIST[i].OLD_VALUE = "";
                            }
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "INTEGER" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToInt32(ALIST[i].OLD_VALUE)) != Convert.ToInt32(ALIST[i].NEW_VALUE)))
                        {
                            if (string.IsNullOrEmpty(stroperation))
                                stroperation = "UPDATE";

                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "DOUBLE" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToDouble(ALIST[i].OLD_VALUE)) != Convert.ToDouble(ALIST[i].NEW_VALUE)))
                        {
                            if (string.IsNullOrEmpty(stroperation))
                                stroperation = "UPDATE";

                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "STRING" && (ALIST[i].OLD_VALUE.Trim() != ALIST[i].NEW_VALUE.Trim()))
                        {
                            if (string.IsNullOrEmpty(stroperation))
                                stroperation = "UPDATE";

                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        }
                        else
                        {
                            stroperation = "";
                            stroperationdesc = "";
                            ALIST[i].OLD_VALUE = "";
                        }
                    }
                    else if ((ALIST[i].KEYVALUE == "" || ALIST[i].KEYVALUE == null) && ALIST[i].NEW_VALUE != "")
                    {
                        // The INSERT case overrides OP1, so entries without a key are always saved
                        // with "INSERT".
                        stroperation = "INSERT";
                        stroperationdesc = "INSERTED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD";
                        ALIST[i].OLD_VALUE = "";
                    }
                    else
                    {
                        stroperation = "";
                        stroperationdesc = "";
                        ALIST[i].OLD_VALUE = "";
                    }

                    if (stroperation != "")
                    {
                        audit.AddNew();
                        audit.TABLENAME = ALIST[i].TABLENAME.ToString().Trim();
                        audit.FIELDNAME = ALIST[i].FIELD_NAME.ToString().Trim();
                        audit.OLD_VALUE = ALIST[i].OLD_VALUE.ToString().Trim();
                        audit.NEW_VALUE = ALIST[i].NEW_VALUE.ToString().Trim();
                        audit.USERID = USERID;
                        audit.TRANSTAMP = TRANSTAMP;
                        audit.EMP_NO = EMP_NO;
                        audit.OP = stroperation;
                        audit.OP_DESC = stroperationdesc;
                        audit.OTHER_DESC = OTHER_DESC;
                        audit.PERIOD = PERIOD;
                        audit.CYCLE = CYCLE;

                        audit.Save();
                    }
                }
                catch (Exception er)
                {
                    string sError = er.Message.ToString();
                    iError++;
                }
            }
            audit = null;
            dbConn = null;
            if (iError > 0) bResult = false;
            return bResult;
        }
        /// <summary>
        /// Same change detection as the first list overload. Each description ends with ADD_DESC,
        /// trimmed, in brackets: a FIELD_NAME of "RATE" with ADD_DESC " ALLOWANCE " gives "UPDATED
        /// RATE FIELD (ALLOWANCE)". ADD_DESC is read only when a row is actually written.
        /// </summary>
        public bool GenerateWD(string USERID, DateTime TRANSTAMP, string EMP_NO, string PERIOD, string CYCLE, string OTHER_DESC,string ADD_DESC)
        {
            bool bResult = true;
            string sSQL = "";
            int iError = 0;

            DbConnect dbConn = new DbConnect();
            dbConn.dbConn = CONNECTIONS;
            dbConn.dbTrans = TRANSACTIONS;

            string stroperation;
            string stroperationdesc;
            for (int i = 0; i < ALIST.Count; i++)
            {
                audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
                try
                {
                    string sNewField = "";
                    if (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0)
                    {
                        if (ALIST[i].KEY_TYPE == "STRING")
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = '" + ALIST[i].KEYVALUE.ToString().Trim().Replace("'", "''") + "';";
                        }
                        else
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = " + NumericKeyLiteral(ALIST[i].KEYVALUE) + ";";
                        }
                        dbConn.ExecuteScalar(sSQL, true, ref sNewField);
                        sNewField = ALIST[i].DATE_CHAR != null && !string.IsNullOrEmpty(ALIST[i].DATE_CHAR)
                            ? ALIST[i].DATE_CHAR.Trim() == "/" ? Convert.ToDateTime(sNewField).ToString("dd/MM/yyyy") : Convert.ToDateTime(sNewField).ToString("yyyy-MM-dd")
                            : sNewField;
                    }

                    if ((!string.IsNullOrEmpty(sNewField) || !string.IsNullOrEmpty(ALIST[i].NEW_VALUE)) && (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0))
                    {
                        ALIST[i].OLD_VALUE = sNewField;
                        if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "BOOLEAN")
                        {
                            bool bnewfield = false;
                            bool boldfield = false;
                            try
                            {
                                bnewfield = ALIST[i].NEW_VALUE.Trim() == "0" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "F" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }
                            try
                            {
                                boldfield = ALIST[i].OLD_VALUE.Trim() == "0" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "F" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }

                            if (boldfield != bnewfield)
                            {
                                stroperation = "UPDATE";
                                // Only OP_DESC carries ADD_DESC. FIELDNAME in the saved row stays
                                // the plain field name.
                                stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                            }
                            else
                            {
                                stroperation = "";
                                stroperationdesc = "";
                                ALIST[i].OLD_VALUE = "";
                            }
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "INTEGER" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToInt32(ALIST[i].OLD_VALUE)) != Convert.ToInt32(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "DOUBLE" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToDouble(ALIST[i].OLD_VALUE)) != Convert.ToDouble(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "STRING" && (ALIST[i].OLD_VALUE.Trim() != ALIST[i].NEW_VALUE.Trim()))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        }
                        else
                        {
                            stroperation = "";
                            stroperationdesc = "";
                            ALIST[i].OLD_VALUE = "";
                        }
                    }
                    else if ((ALIST[i].KEYVALUE == "" || ALIST[i].KEYVALUE == null) && ALIST[i].NEW_VALUE != "")
                    {
                        stroperation = "INSERT";
                        // The INSERT description gets the same bracketed suffix as the update
                        // cases.
                        stroperationdesc = "INSERTED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        ALIST[i].OLD_VALUE = "";
                    }
                    else
                    {
                        stroperation = "";
                        stroperationdesc = "";
                        ALIST[i].OLD_VALUE = "";
                    }

                    if (stroperation != "")
                    {
                        audit.AddNew();
                        audit.TABLENAME = ALIST[i].TABLENAME.ToString().Trim();
                        audit.FIELDNAME = ALIST[i].FIELD_NAME.ToString().Trim();
                        audit.OLD_VALUE = ALIST[i].OLD_VALUE.ToString().Trim();
                        audit.NEW_VALUE = ALIST[i].NEW_VALUE.ToString().Trim();
                        audit.USERID = USERID;
                        audit.TRANSTAMP = TRANSTAMP;
                        audit.EMP_NO = EMP_NO;
                        audit.OP = stroperation;
                        audit.OP_DESC = stroperationdesc;
                        audit.OTHER_DESC = OTHER_DESC;
                        audit.PERIOD = PERIOD;
                        audit.CYCLE = CYCLE;

                        audit.Save();
                    }
                }
                catch (Exception er)
                {
                    string sError = er.Message.ToString();
                    iError++;
                }
            }
            audit = null;
            dbConn = null;
            if (iError > 0) bResult = false;
            return bResult;
        }

        /// <summary>
        /// Like the other GenerateWD, and in addition the saved FIELDNAME carries ADD_FIELD_DESC in
        /// brackets, cut to its first 25 characters after trimming.
        /// </summary>
        public bool GenerateWD(string USERID, DateTime TRANSTAMP, string EMP_NO, string PERIOD, string CYCLE, string OTHER_DESC, string ADD_FIELD_DESC, string ADD_DESC)
        {
            bool bResult = true;
            string sSQL = "";
            int iError = 0;

            DbConnect dbConn = new DbConnect();
            dbConn.dbConn = CONNECTIONS;
            dbConn.dbTrans = TRANSACTIONS;

            string stroperation;
            string stroperationdesc;
            for (int i = 0; i < ALIST.Count; i++)
            {
                audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
                try
                {
                    string sNewField = "";
                    if (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0)
                    {
                        if (ALIST[i].KEY_TYPE == "STRING")
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = '" + ALIST[i].KEYVALUE.ToString().Trim().Replace("'", "''") + "';";
                        }
                        else
                        {
                            sSQL = "SELECT " + ALIST[i].FIELD_NAME.ToString().Trim() + " FROM " + ALIST[i].TABLENAME.ToString().Trim()
                                + " WHERE " + ALIST[i].KEYFIELD.ToString().Trim() + " = " + NumericKeyLiteral(ALIST[i].KEYVALUE) + ";";
                        }
                        dbConn.ExecuteScalar(sSQL, true, ref sNewField);
                        sNewField = ALIST[i].DATE_CHAR != null && !string.IsNullOrEmpty(ALIST[i].DATE_CHAR)
                            ? ALIST[i].DATE_CHAR.Trim() == "/" ? Convert.ToDateTime(sNewField).ToString("dd/MM/yyyy") : Convert.ToDateTime(sNewField).ToString("yyyy-MM-dd")
                            : sNewField;
                    }

                    if ((!string.IsNullOrEmpty(sNewField) || !string.IsNullOrEmpty(ALIST[i].NEW_VALUE)) && (ALIST[i].KEYFIELD != null && ALIST[i].KEYFIELD.Length > 0))
                    {
                        ALIST[i].OLD_VALUE = sNewField;
                        if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "BOOLEAN")
                        {
                            bool bnewfield = false;
                            bool boldfield = false;
                            try
                            {
                                bnewfield = ALIST[i].NEW_VALUE.Trim() == "0" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "F" || ALIST[i].NEW_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }
                            try
                            {
                                boldfield = ALIST[i].OLD_VALUE.Trim() == "0" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "F" || ALIST[i].OLD_VALUE.Trim().ToUpper() == "FALSE" ? true : false;
                            }
                            catch { }

                            if (boldfield != bnewfield)
                            {
                                stroperation = "UPDATE";
                                // As in the other GenerateWD, the bracketed suffix comes from
                                // ADD_DESC, while ADD_FIELD_DESC is used only in FIELDNAME.
                                stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                            }
                            else
                            {
                                stroperation = "";
                                stroperationdesc = "";
                                ALIST[i].OLD_VALUE = "";
                            }
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "INTEGER" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToInt32(ALIST[i].OLD_VALUE)) != Convert.ToInt32(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "DOUBLE" && (string.IsNullOrEmpty(ALIST[i].OLD_VALUE) || string.IsNullOrEmpty(ALIST[i].NEW_VALUE) || (Convert.ToDouble(ALIST[i].OLD_VALUE)) != Convert.ToDouble(ALIST[i].NEW_VALUE)))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        }
                        else if (ALIST[i].FIELD_TYPE.Trim().ToUpper() == "STRING" && (ALIST[i].OLD_VALUE.Trim() != ALIST[i].NEW_VALUE.Trim()))
                        {
                            stroperation = "UPDATE";
                            stroperationdesc = "UPDATED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        }
                        else
                        {
                            stroperation = "";
                            stroperationdesc = "";
                            ALIST[i].OLD_VALUE = "";
                        }
                    }
                    else if ((ALIST[i].KEYVALUE == "" || ALIST[i].KEYVALUE == null) && ALIST[i].NEW_VALUE != "")
                    {
                        stroperation = "INSERT";
                        stroperationdesc = "INSERTED " + ALIST[i].FIELD_NAME.ToString().Trim() + " FIELD (" + ADD_DESC.Trim() + ")";
                        ALIST[i].OLD_VALUE = "";
                    }
                    else
                    {
                        stroperation = "";
                        stroperationdesc = "";
                        ALIST[i].OLD_VALUE = "";
                    }

                    if (stroperation != "")
                    {
                        audit.AddNew();
                        audit.TABLENAME = ALIST[i].TABLENAME.ToString().Trim();
                        // A 30-character description keeps only its first 25 characters, so RATE
                        // with that description saves as "RATE(" followed by those 25 characters
                        // and ")". A description of 25 characters or fewer is kept whole after
                        // trimming.
                        audit.FIELDNAME = ALIST[i].FIELD_NAME.ToString().Trim() + "(" + (ADD_FIELD_DESC == null || ADD_FIELD_DESC.Trim().Length <= 25 ? ADD_FIELD_DESC.Trim() : ADD_FIELD_DESC.Trim().Substring(0,25)) + ")";
                        audit.OLD_VALUE = ALIST[i].OLD_VALUE.ToString().Trim();
                        audit.NEW_VALUE = ALIST[i].NEW_VALUE.ToString().Trim();
                        audit.USERID = USERID;
                        audit.TRANSTAMP = TRANSTAMP;
                        audit.EMP_NO = EMP_NO;
                        audit.OP = stroperation;
                        audit.OP_DESC = stroperationdesc;
                        audit.OTHER_DESC = OTHER_DESC;
                        audit.PERIOD = PERIOD;
                        audit.CYCLE = CYCLE;

                        audit.Save();
                    }
                }
                catch (Exception er)
                {
                    string sError = er.Message.ToString();
                    iError++;
                }
            }
            audit = null;
            dbConn = null;
            if (iError > 0) bResult = false;
            return bResult;
        }
        /// <summary>
        /// Compares earlier calendar rows in dtOld, which need EMP_NO, DATE and WORKCODE columns,
        /// with the rows stored now. One UPDATE row is saved for each date whose work code differs.
        /// Here the stored value is recorded as NEW_VALUE, so it must be called after the calendar
        /// has been saved. The first exception stops the loop and makes it return false.
        /// </summary>
        public bool Generate_EMP_CLD(DataTable dtOld, string USERID, string PERIOD, string CYCLE)
        {
            bool bResult = true;
            try
            {
                // One writer is created for all rows and reused through repeated AddNew and Save
                // calls, unlike the list overloads, which create one per entry.
                audit = new _AUDIT(CONNECTIONS, TRANSACTIONS);
                employeecal = new _EMPLOYEECALENDAR(CONNECTIONS, TRANSACTIONS);

                if (dtOld.Rows.Count > 0)
                {
                    for (int i = 0; i < dtOld.Rows.Count; i++)
                    {
                        // Clears rows left from the previous iteration before the next key is
                        // loaded.
                        if (employeecal != null && employeecal.RowCount > 0) employeecal.ClearDataSet();
                        string sempno = dtOld.Rows[i]["EMP_NO"].ToString().Trim();
                        DateTime ddate = Convert.ToDateTime(dtOld.Rows[i]["DATE"].ToString().Trim());
                        // Formatting to yyyy-MM-dd and parsing again drops the time of day, so a
                        // DATE holding an afternoon time is looked up at midnight of the same day.
                        ddate = Convert.ToDateTime(ddate.ToString("yyyy-MM-dd"));

                        if (employeecal != null && employeecal.RowCount > 0) employeecal.ClearDataSet();
                        // A date with no stored calendar row produces no audit row, even if dtOld
                        // had a work code for it.
                        if (employeecal.LoadByKey(sempno, ddate))
                        {
                            // Work codes are compared trimmed and without regard to case, so "am1"
                            // and "AM1 " count as unchanged.
                            if (employeecal.WORKCODE.Trim().ToUpper() != dtOld.Rows[i]["WORKCODE"].ToString().Trim().ToUpper())
                            {
                                audit.AddNew();
                                audit.TABLENAME = "EMP_CLD";
                                // The date is added to the field name because every row has the
                                // same table and field. This keeps one row per day distinct, in
                                // the form WORKCODE-yyyy-MM-dd.
                                audit.FIELDNAME = "WORKCODE-" + ddate.ToString("yyyy-MM-dd");
                                audit.OLD_VALUE = dtOld.Rows[i]["WORKCODE"].ToString().Trim();
                                audit.NEW_VALUE = employeecal.WORKCODE.Trim();
                                audit.USERID = USERID;
                                // Uses the current clock time rather than a caller-supplied stamp,
                                // which the other Generate methods take as a parameter.
                                audit.TRANSTAMP = DateTime.Now;
                                audit.EMP_NO = sempno;
                                audit.OP = "UPDATE";
                                audit.OP_DESC = "UPDATE EMP_CLD";
                                audit.OTHER_DESC = "";
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;

                                audit.Save();
                            }
                        }
                    }
                }
                // Cleared only when the loop completes. After an exception, both references stay
                // set until the next call replaces them.
                audit = null;
                employeecal = null;
            }
            catch (Exception er)
            {
                // Any failure, such as a DATE that will not parse or a missing column, returns
                // false. Rows saved before the failure are not undone here.
                string i = er.Message.ToString();
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// Queues one field for a later list Generate call and always returns true. Nothing is
        /// checked at this point, so bad key values or field types surface only as failed entries
        /// during Generate. This overload leaves DATE_CHAR unset, so the stored value is compared
        /// as read.
        /// </summary>
        public bool Add(string sTableName, string sFieldName, string sFieldType, string sKeyField, string sKeyValue, string sKeyType, string sNewValue)
        {
            bool bResult = true;
            af = new AUDITFIELDS();
            af.TABLENAME = sTableName;
            af.FIELD_NAME = sFieldName;
            af.FIELD_TYPE = sFieldType;
            af.KEYFIELD = sKeyField;
            af.KEYVALUE = sKeyValue;
            af.KEY_TYPE = sKeyType;
            af.NEW_VALUE = sNewValue;
            // Entries are appended, never merged, so adding the same field twice audits it twice.
            ALIST.Add(af);

            return bResult;
        }
        /// <summary>
        /// Same as the other Add, but DATE_CHAR makes Generate parse the stored value as a date and
        /// reformat it: "/" gives dd/MM/yyyy, and any other non-empty text gives yyyy-MM-dd.
        /// </summary>
        public bool Add(string sTableName, string sFieldName, string sFieldType, string sKeyField, string sKeyValue, string sKeyType, string sNewValue, string sDateChar)
        {
            bool bResult = true;
            af = new AUDITFIELDS();
            af.TABLENAME = sTableName;
            af.FIELD_NAME = sFieldName;
            af.FIELD_TYPE = sFieldType;
            af.KEYFIELD = sKeyField;
            af.KEYVALUE = sKeyValue;
            af.KEY_TYPE = sKeyType;
            af.NEW_VALUE = sNewValue;
            // An empty string here has the same effect as leaving DATE_CHAR unset, since Generate
            // tests it with IsNullOrEmpty.
            af.DATE_CHAR = sDateChar;
            ALIST.Add(af);

            return bResult;
        }
    }
}
