/*
 * Reads payroll figures for one employee, period and cycle from database tables, builds a table
 * that maps a formula's variable names to values, and evaluates the formula into a result string.
 * An instance either gets an open connection and transaction from its caller, which SetConnection
 * hands to a fresh myDBConnect, or opens its own through NewConnection. Most query methods then go
 * through the DB field and pass true for the transaction flag whenever TRANSACTIONS is set.
 * GetEEValuesFromFormula and GetERValuesFromFormula map each variable to a code through
 * FORMULACODE, fetch an amount chosen by that code, and pass the filled table to GetScriptResult.
 * GetScriptResult picks MathFormulaCalculator or ScriptRunner according to a setting row in
 * E_SETUP0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.PayrollScript.Connection;

namespace Lorrerex.PayrollScript.Adapter
{
    /// <summary>
    /// Holds one myDBConnect plus the connection and transaction it works on. Public fields
    /// ISENCRYPT_MyDB and RateType carry settings and results between calls, so one instance should
    /// serve one run at a time.
    /// </summary>
    public class _SCRIPT_MAIN
    {
        /// <summary>
        /// Replaced by every SetConnection or NewConnection call; all query methods read through
        /// whichever wrapper was built last.
        /// </summary>
        private myDBConnect DB;

        /// <summary>
        /// Either the caller's connection, passed to the constructor, or the one NewConnection
        /// takes from myDBConnect.ActiveConnection.
        /// </summary>
        private IDbConnection _CONNECTIONS;

        /// <summary>
        /// A null value means queries run with the transaction flag false; query methods test
        /// TRANSACTIONS to choose the flag.
        /// </summary>
        private IDbTransaction _TRANSACTIONS;

        public IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
        }

        public IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
        }

        /// <summary>
        /// Only the exact value "T" makes DoSumDecrypt and DoEncryptDecrypt wrap column text; the
        /// default "F" or any other value leaves column names unchanged.
        /// </summary>
        public string ISENCRYPT_MyDB = "F";

        /// <summary>
        /// Starts empty and is set only by GetEEValuesFromFormula when it meets DAILY_RATE or
        /// HOURLY_RATE. Nothing resets it, so after several formulas it holds the last rate type
        /// met.
        /// </summary>
        public string RateType = "";

        /// <summary>
        /// Leaves DB null, so NewConnection must run before any query method can reach the
        /// database.
        /// </summary>
        public _SCRIPT_MAIN() { }
 
        /// <summary>
        /// Stores the caller's connection and transaction first, because SetConnection copies these
        /// fields into the new wrapper; the transaction may be null.
        /// </summary>
        public _SCRIPT_MAIN(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
            SetConnection();
        }

        /// <summary>
        /// Opens a new connection through myDBConnect.OpenDB and adopts it. With bWithTrans true it
        /// begins a transaction on it and stores that transaction in both of the wrapper's
        /// transaction fields, so later calls that pass true run inside it. Nothing here commits
        /// it; the caller reaches it through TRANSACTIONS.
        /// </summary>
        protected void NewConnection(bool bWithTrans)
        {
            DB = new myDBConnect();                
            DB.OpenDB();
            _CONNECTIONS = DB.ActiveConnection;
            // Cleared first so that a transaction from an earlier connection is not kept when
            // bWithTrans is false.
            _TRANSACTIONS = null;

            if (bWithTrans)
            {
                _TRANSACTIONS = _CONNECTIONS.BeginTransaction();
                DB.dbTrans = _TRANSACTIONS;
                DB.TRANSACTIONS = _TRANSACTIONS;
            }
        }

        /// <summary>
        /// DB must be non-null here, so this call belongs after NewConnection or a constructor that
        /// took a connection.
        /// </summary>
        protected void EndConnection()
        {
            DB.CloseDB();
        }

        /// <summary>
        /// Builds a new wrapper and points both of its connection fields and both of its
        /// transaction fields at the stored values. It opens nothing, so the connection passed in
        /// must already be open.
        /// </summary>
        public void SetConnection()
        {
            DB = new myDBConnect();
            DB.CONNECTIONS = _CONNECTIONS;
            DB.dbConn = _CONNECTIONS;
            DB.TRANSACTIONS = _TRANSACTIONS;
            DB.dbTrans = _TRANSACTIONS;
        }

        #region "PAYROLL - FUNCTION"

        /// <summary>
        /// Looks up the CODE that FORMULACODE keeps for a formula variable id. The parameter marker
        /// comes from GetParamSyntax, so the SQL text follows whatever marker the wrapper uses. A
        /// null sVAID throws at Trim before the try is reached.
        /// </summary>
        public bool GetCodeFromID(string sVAID, bool bWithTrans, ref string sPAYCODE)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add("VAID", sVAID.Trim());

            try
            {
                bOK = DB.ExecuteScalar("SELECT CODE FROM FORMULACODE WHERE VAID=" + DB.GetParamSyntax() + "VAID;", bWithTrans, ref sPAYCODE, ht);
            }
            catch (Exception ex)
            {
                // Exceptions from the query are swallowed here and in the methods below: bOK stays
                // false and the ref output keeps the value the caller passed in.
                string err = ex.Message.ToString();
            }

            return bOK;
        }
  
        //[Employee Misc Field] >> FreeField back in payroll
        public bool GetFreeField(string EmpNo, bool bWithTrans, ref decimal dNumeric4, ref decimal dNumeric5)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            DataTable dt = new DataTable();

            ht.Add("EMP_NO", EmpNo.Trim());

            try
            {
                bOK = DB.FillTable("SELECT NUMERIC4,NUMERIC5 FROM EMPMISC WHERE EMP_NO=" + DB.GetParamSyntax() + "EMP_NO;", bWithTrans, ref dt, ht);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // A database NULL arrives as DBNull, whose ToString is empty, so NULL becomes
                    // 0 instead of making Convert.ToDecimal throw. For example a stored 12.5 gives
                    // 12.5m and a NULL gives 0.
                    dNumeric4 = (dt.Rows[0]["NUMERIC4"] != null && dt.Rows[0]["NUMERIC4"].ToString() != "") ? Convert.ToDecimal(dt.Rows[0]["NUMERIC4"]) : 0;
  
                    dNumeric5 = (dt.Rows[0]["NUMERIC5"] != null && dt.Rows[0]["NUMERIC5"].ToString() != "") ? Convert.ToDecimal(dt.Rows[0]["NUMERIC5"]) : 0;

                }
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Sums the FREQUENCY column of P_HTRX over rows that match transaction type, period,
        /// cycle, employee and the NO column. DoSumDecrypt wraps the column before it goes inside
        /// SUM, so with ISENCRYPT_MyDB "T" the sum is taken over decrypted values.
        /// </summary>
        public bool GetFrequencyFromPhtrx(string sTransType, string sPERIOD, string sCYCLE, string sEMP_NO, string sNo, ref double dAMOUNT)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD.Trim());
            ht.Add(DB.GetParamSyntax() + "EMPCODE", sEMP_NO.Trim());
            ht.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE.Trim());
            ht.Add(DB.GetParamSyntax() + "TRANSTYPE", sTransType.Trim());
            ht.Add(DB.GetParamSyntax() + "NO", sNo.Trim());

            try
            {
                // The two calls differ only in the transaction flag. Passing true whenever a
                // transaction exists lets the read see rows this transaction has already written.
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("FREQUENCY") + ") FREQUENCY FROM P_HTRX WHERE TRANSTYPE=@TRANSTYPE AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE AND [NO]=@NO", true, ref dAMOUNT, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("FREQUENCY") + ") FREQUENCY FROM P_HTRX WHERE TRANSTYPE=@TRANSTYPE AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE AND [NO]=@NO", false, ref dAMOUNT, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Same frequency sum, but keyed by PAYCODE instead of TRANSTYPE and NO.
        /// GetEEValuesFromFormula uses it for FREQ_ codes and, with BASIC, for TDW.
        /// </summary>
        public bool GetFrequencyFromPhtrxByPayCode(string PayCode, string sPERIOD, string sCYCLE, string sEMP_NO, ref double dAMOUNT)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD.Trim());
            ht.Add(DB.GetParamSyntax() + "EMPCODE", sEMP_NO.Trim());
            ht.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE.Trim());
            ht.Add(DB.GetParamSyntax() + "PAYCODE", PayCode.Trim());

            try
            {
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("FREQUENCY") + ") FREQUENCY FROM P_HTRX WHERE PAYCODE=@PayCode AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE", true, ref dAMOUNT, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("FREQUENCY") + ") FREQUENCY FROM P_HTRX WHERE PAYCODE=@PayCode AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE", false, ref dAMOUNT, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Sums the RATE column for one transaction type and paycode in the period and cycle.
        /// GetEEValuesFromFormula uses it for the NPL DAY-C code.
        /// </summary>
        public bool GetRateFromPhtrx(string sTransType, string sPERIOD, string sCYCLE, string sEMP_NO, string PayCode, ref double dAMOUNT)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD.Trim());
            ht.Add(DB.GetParamSyntax() + "EMPCODE", sEMP_NO.Trim());
            ht.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE.Trim());
            ht.Add(DB.GetParamSyntax() + "TRANSTYPE", sTransType.Trim());
            ht.Add(DB.GetParamSyntax() + "PAYCODE", PayCode.Trim());

            try
            {
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("RATE") + ") AMT_EE FROM P_HTRX WHERE TRANSTYPE=@TRANSTYPE AND PAYCODE=@PAYCODE  AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE", true, ref dAMOUNT, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("RATE") + ") AMT_EE FROM P_HTRX WHERE TRANSTYPE=@TRANSTYPE AND PAYCODE=@PAYCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE", false, ref dAMOUNT, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Reads a single column, named by sPAYCODE, from the employee's EMPLOYEE row. A column
        /// name cannot be passed as a parameter, so it is pasted into the SQL.
        /// </summary>
        public bool GetAmountFromEmployee(string sPAYCODE, string sEMP_NO, ref double dAMOUNT)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add("EMPCODE", sEMP_NO.Trim());

            // Only an identifier shape is accepted: a letter or underscore, then letters, digits
            // or underscores. For example POINT_AMT passes and "POINT AMT" fails. A null or
            // failing name returns false without querying, leaving dAMOUNT unchanged.
            if (sPAYCODE == null || !System.Text.RegularExpressions.Regex.IsMatch(sPAYCODE, "^[A-Za-z_][A-Za-z0-9_]*$"))
                return bOK;

            try
            {
                string SQL = "SELECT "+ sPAYCODE +" FROM EMPLOYEE WHERE EMP_NO = @EMPCODE;";

                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar(SQL, true, ref dAMOUNT, ht);
                else
                    bOK = DB.ExecuteScalar(SQL, false, ref dAMOUNT, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Same column read as GetAmountFromEmployee, from the EMPSERV row for the employee and
        /// period, and with the same identifier check on sPAYCODE.
        /// </summary>
        public bool GetAmountFromEmpServ(string sPAYCODE, string sPERIOD, string sEMP_NO, ref double dAMOUNT)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add("PERIOD", sPERIOD.Trim());
            ht.Add("EMPCODE", sEMP_NO.Trim());

            if (sPAYCODE == null || !System.Text.RegularExpressions.Regex.IsMatch(sPAYCODE, "^[A-Za-z_][A-Za-z0-9_]*$"))
                return bOK;

            try
            {
                string SQL = "SELECT " + sPAYCODE + " FROM EMPSERV WHERE EMP_NO = @EMPCODE AND PERIOD = @PERIOD ;";

                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar(SQL, true, ref dAMOUNT, ht);
                else
                    bOK = DB.ExecuteScalar(SQL, false, ref dAMOUNT, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Sums AMT_EE in P_HTRX for one paycode, period, cycle and employee, decrypting through
        /// DoSumDecrypt when enabled.
        /// </summary>
        public bool GetAmountEEFromCode(string sPAYCODE, string sPERIOD, string sCYCLE, string sEMP_NO, ref double dAMOUNT)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            string WHERE = "";

            ht.Add("PAYCODE", sPAYCODE.Trim());
            ht.Add("PERIOD", sPERIOD.Trim());
            ht.Add("CYCLE", sCYCLE.Trim());
            ht.Add("EMPCODE", sEMP_NO.Trim());

            // The BASIC test trims and upper-cases the code, so " basic " also adds the fixed
            // DESCR filter. Only BASIC rows with that exact description are summed.
            if (sPAYCODE.Trim().ToUpper() == "BASIC")
                WHERE = " AND DESCR ='DESCRIPTION'";

            try
            {
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("AMT_EE") + ") AMT_EE FROM P_HTRX WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE " + WHERE, true, ref dAMOUNT, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("AMT_EE") + ") AMT_EE FROM P_HTRX WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE" + WHERE, false, ref dAMOUNT, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Employer-side twin of GetAmountEEFromCode. It sums AMT_ER, and no code adds an extra
        /// filter.
        /// </summary>
        public bool GetAmountERFromCode(string sPAYCODE, string sPERIOD, string sCYCLE, string sEMP_NO, ref double dAMOUNT)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add("PAYCODE", sPAYCODE.Trim());
            ht.Add("PERIOD", sPERIOD.Trim());
            ht.Add("CYCLE", sCYCLE.Trim());
            ht.Add("EMPCODE", sEMP_NO.Trim());
  
            try
            {
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("AMT_ER") + ") AMT_ER FROM P_HTRX WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", true, ref dAMOUNT, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("AMT_ER") + ") AMT_ER FROM P_HTRX WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", false, ref dAMOUNT, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Adds dAMOUNT to the AMT_EE already stored on the P_HTRX row keyed by paycode, period,
        /// cycle, employee and transaction type. It reads the current value and then writes back
        /// the sum. Both statements use the same transaction flag, so the write follows the read
        /// within one transaction when one is active.
        /// </summary>
        public bool Update(string sPERIOD, string sCYCLE, string sEMPCODE, string sPAYCODE, string sTRANSTYPE, double dAMOUNT)
        {
            bool bOK = false;
            // Stays 0 when the select finds nothing or fails, because its result is not checked.
            // The update then stores dAMOUNT alone. For example, stored 100 plus dAMOUNT 25 writes
            // 125, and no readable value plus 25 writes 25.
            double dCurVal = 0;
            bool bIsTransaction = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add("PERIOD", sPERIOD.Trim());
            ht.Add("CYCLE", sCYCLE.Trim());
            ht.Add("EMPCODE", sEMPCODE.Trim());
            ht.Add("PAYCODE", sPAYCODE.Trim());
            ht.Add("TRANSTYPE", sTRANSTYPE.Trim());

            if (TRANSACTIONS != null)
                bIsTransaction = true;
            else
                bIsTransaction = false;

            try
            {
                DB.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE;", bIsTransaction, ref dCurVal, ht);

                // Added only after the select, so the select runs with just the five key
                // parameters and the update gets all six. With encryption on, DoEncryptDecrypt
                // wraps the parameter marker, so the value is encrypted inside the statement
                // itself.
                ht.Add("AMT_EE", dAMOUNT + dCurVal);

                // Only the update's outcome is returned.
                bOK = DB.ExecuteNonQuery("UPDATE P_HTRX SET AMT_EE=" + DoEncryptDecrypt(DB.GetParamSyntax() + "AMT_EE", false) + " WHERE PAYCODE=" + DB.GetParamSyntax() + "PAYCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE;", bIsTransaction, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }
            return bOK;
        }

        /// <summary>
        /// XQUERY, UQUERY and WQUERY are appended as raw SQL after the EMP_NO&lt;&gt;'' filter with
        /// no separator, so each must bring its own leading text such as " AND ...". The read
        /// always runs outside the transaction.
        /// </summary>
        public bool GetEmployees(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee)
        {
            bool bOK = false;

            try
            {
                bOK = DB.FillTable("SELECT * FROM EMPLOYEE WHERE EMP_NO<>''" + XQUERY + UQUERY + WQUERY, false, ref dtEmployee);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return bOK;
        }

        /// <summary>
        /// Returns each paycode present for the employee, period, cycle and transaction type once,
        /// sorted, through GROUP BY. On failure the returned table is simply empty, because the
        /// success flag is not returned.
        /// </summary>
        public DataTable GetPaycodeList(string sTRANSTYPE, string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            DataTable dt = new DataTable();

            ht.Add("PERIOD", sPERIOD.Trim());
            ht.Add("CYCLE", sCYCLE.Trim());
            ht.Add("EMPCODE", sEMPCODE.Trim());
            ht.Add("TRANSTYPE", sTRANSTYPE.Trim());

            try
            {
                if (TRANSACTIONS != null)
                    bOK = DB.FillTable("SELECT PAYCODE FROM P_HTRX WHERE EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE GROUP BY PAYCODE ORDER BY PAYCODE", true, ref dt, ht);
                else
                    bOK = DB.FillTable("SELECT PAYCODE FROM P_HTRX WHERE EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND TRANSTYPE=" + DB.GetParamSyntax() + "TRANSTYPE GROUP BY PAYCODE ORDER BY PAYCODE", false, ref dt, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }

            return dt;
        }

        /// <summary>
        /// Reads the FORMULA text stored for a code, period, cycle and employee; sFormula is
        /// unchanged on failure.
        /// </summary>
        public bool GetFormulaCode(string sPaycode, string sPeriod, string sCycle, string sEmpcode, ref string sFormula)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add("CODE", sPaycode.Trim());
            ht.Add("PERIOD", sPeriod.Trim());
            ht.Add("CYCLE", sCycle.Trim());
            ht.Add("EMPCODE", sEmpcode.Trim());

            try
            {
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT FORMULA FROM FORMULA WHERE CODE=" + DB.GetParamSyntax() + "CODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", true, ref sFormula, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT FORMULA FROM FORMULA WHERE CODE=" + DB.GetParamSyntax() + "CODE AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE;", false, ref sFormula, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }
            return bOK;
        }

        /// <summary>
        /// Looks up the formula code of an allowance for the year taken from the period.
        /// </summary>
        public bool GetFormulaAllowCode(string sPaycode, string sPeriod, ref string sFormula)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();

            ht.Add("ALLOW_CODE", sPaycode.Trim());
            // The year is the first four characters of the period, so "202403" gives "2024". A
            // period shorter than four characters throws here, before the try.
            ht.Add("YEAR", sPeriod.Trim().Substring(0, 4));
  
            try
            {
                // TOP 1 without ORDER BY takes any one row when several match the code and year.
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT TOP 1 FORMULA_CODE FROM ALLOWNCE WHERE ALLOW_CODE=" + DB.GetParamSyntax() + "ALLOW_CODE AND [YEAR]=" + DB.GetParamSyntax() + "YEAR;", true, ref sFormula, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT TOP 1 FORMULA_CODE FROM ALLOWNCE WHERE ALLOW_CODE=" + DB.GetParamSyntax() + "ALLOW_CODE AND [YEAR]=" + DB.GetParamSyntax() + "YEAR;", false, ref sFormula, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }
            return bOK;
        }

        /// <summary>
        /// Reads one VALUE from E_SETUP0 by parameter and category. Unlike the other lookups the
        /// inputs are not trimmed, so they must match the stored text exactly.
        /// </summary>
        public bool GetParamControl(string paramControl, string category, ref string paramValue)
        {
            bool bOK = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("PARAM", paramControl);
            ht.Add("CATEGORY", category);

            try
            {
                if (TRANSACTIONS != null)
                    bOK = DB.ExecuteScalar("SELECT [VALUE] FROM E_SETUP0 WHERE PARAM=" + DB.GetParamSyntax() + "PARAM AND [CATEGORY]=" + DB.GetParamSyntax() + "CATEGORY;", true, ref paramValue, ht);
                else
                    bOK = DB.ExecuteScalar("SELECT [VALUE] FROM E_SETUP0 WHERE PARAM=" + DB.GetParamSyntax() + "PARAM AND [CATEGORY]=" + DB.GetParamSyntax() + "CATEGORY;", false, ref paramValue, ht);
            }
            catch (Exception ex)
            {
                string err = ex.Message.ToString();
            }
            return bOK;
        }

       

        /// <summary>
        /// Evaluates a formula against the name-to-value table. If the fast_find_formula_allowance
        /// setting can be read and trims to "1", names are swapped for values in the text and
        /// MathFormulaCalculator computes the result. Otherwise the formula goes to
        /// ScriptRunner.CheckExp together with the table.
        /// </summary>
        public string GetScriptResult(System.Collections.Hashtable ht, string sFormula)
        {
            var result = string.Empty;

            var isNewFormulaLogicEnable = GetParamControl("fast_find_formula_allowance", "ePayroll", ref result);
            string ReturnResult = "";
            // A failed setting read or any value other than "1" takes the ScriptRunner path.
            if(isNewFormulaLogicEnable && result.Trim() == "1")
            {
                try
                {
                    MathFormulaCalculator Calculator = new MathFormulaCalculator();
                    string mathFormula = sFormula;

                    // Each key is replaced wherever its text occurs in the formula, in the table's
                    // enumeration order, with its trimmed value; an empty value removes the name.
                    // For example "VA001*2" with VA001 = "1500.000000" becomes "1500.000000*2".
                    foreach (string key in ht.Keys)
                    {
                        // Replace the key in the math_expression string with its value
                        mathFormula = mathFormula.Replace(key, !string.IsNullOrEmpty(ht[key].ToString()) ? ht[key].ToString().Trim() : "");
                    }

                    object calculated_result = Calculator.Evaluate(mathFormula);
                    // A null result gives "0"; otherwise the numeric result is turned back into
                    // text.
                    ReturnResult = calculated_result != null ? calculated_result.ToString() : "0";
                }
                catch
                {
                    // Any failure in substitution or evaluation, including unknown functions and
                    // mismatched parentheses, gives "0" instead of an exception.
                    ReturnResult = "0";
                }
            } else
            {
                var scriptRunner = new ScriptRunner();
                ReturnResult = sFormula;
                // The Contains checks gate the case-insensitive rewrites. COMPARE(a,b) becomes
                // System.Math.Min(a,b), so COMPARE yields the smaller value, as it does in the
                // calculator. For example "compare(VA001,500)" becomes
                // "System.Math.Min(VA001,500)".
                if (sFormula.ToUpper().Contains("COMPARE("))
                {                    
                    sFormula = System.Text.RegularExpressions.Regex.Replace(sFormula, "COMPARE\\(", "System.Math.Min(", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                if (sFormula.ToUpper().Contains("FLTROUND("))
                {
                    // FLTROUND(x,2) becomes System.Math.Round((double)x,2), so the first argument
                    // is cast to double before rounding.
                    sFormula = System.Text.RegularExpressions.Regex.Replace(sFormula, "FLTROUND\\(", "System.Math.Round((double)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                ReturnResult = scriptRunner.CheckExp(ht, sFormula).ToString();
            }
            
            return ReturnResult;
        }

        /// <summary>
        /// Fills the table for an employee-side formula. Each variable found by InitializeScript is
        /// mapped to a code through FORMULACODE, and the code decides which table and column supply
        /// its value. Every value is stored as text with six decimals, formatted under the current
        /// culture; for example 1234.5 becomes "1234.500000".
        /// </summary>
        public string GetEEValuesFromFormula(string sFormula, string sPeriod, string sCycle,string sEmployee) {

            System.Collections.Hashtable ht = new System.Collections.Hashtable();          
            string[] variables = null;
            bool result = TS.Script.NetScript.InitializeScript(sFormula, ref variables);

            if (result)
            {
                for (int j = 0; j < variables.Length; j++)
                {
                    double dAmount = 0;
                    double dAmountER = 0;
                    string paycode = "";                    
                    // GetCodeFromID always gets true for the transaction flag here. A variable
                    // with no code is left out of the table, so its name stays in the formula
                    // text.
                    if (GetCodeFromID(variables[j].ToString(), true, ref paycode) && paycode != null && paycode.Trim().Length > 0)
                    {
                        string sPaycode = paycode.Trim().ToUpper();
                        // These codes are columns of the EMPLOYEE row itself and are read
                        // directly.
                        if (sPaycode == "HRS_WORK_PERYEAR" || sPaycode == "DAY_WORK_PERWEEK" || sPaycode == "SERVICE_POINT" || sPaycode == "POINT_AMT")
                        {                            
                            GetAmountFromEmployee(sPaycode, sEmployee, ref dAmount);
                            // The ContainsKey check keeps only the first value when a variable
                            // name appears more than once.
                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                        }
                        else if (sPaycode == "LEN_OF_SVS_MTH" || sPaycode == "LEN_OF_SVS_YRS")
                        {                            
                            // Length-of-service codes are columns of EMPSERV for the period.
                            GetAmountFromEmpServ(sPaycode, sPeriod, sEmployee, ref dAmount);
                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                        }
                        else if (sPaycode == "CPFER" || sPaycode == "VOLCPFER" || sPaycode == "SDF" || sPaycode == "EPFER" || sPaycode == "SOCSOER" || sPaycode == "EISER" || sPaycode == "HRDER")
                        {
                            if (sPaycode == "CPFER")
                                paycode = "CPFEMP";

                            if (sPaycode == "VOLCPFER")
                                paycode = "VOLCPF";

                            if (sPaycode == "EPFER")                  
                                paycode = "EPF_EMP";
                            else if (sPaycode == "SOCSOER")
                                paycode = "SOCSO_EMP";
                            else if (sPaycode == "EISER")
                                paycode = "EIS_EMP";
                            else if (sPaycode == "HRDER")
                                paycode = "HRD";
                                                                                   
                            // A failed lookup counts as 0.
                            if (!GetAmountERFromCode(paycode.Trim(), sPeriod, sCycle, sEmployee, ref dAmountER))
                                dAmountER = 0;

                            if (sPaycode == "CPFEMP" )
                            {
                                double dCPFVOL = 0;
                                if (!GetAmountERFromCode("VOLCPF", sPeriod, sCycle, sEmployee, ref dCPFVOL))
                                    dCPFVOL = 0;
                                else
                                    dAmountER = dAmountER - dCPFVOL;                               
                            }
                            if (sPaycode == "EPF_EMP")
                            {
                                double dEPFVOL = 0;
                                if (!GetAmountERFromCode("EPFVOL_EMP", sPeriod, sCycle, sEmployee, ref dEPFVOL))
                                    dEPFVOL = 0;
                                else
                                    dAmountER = dAmountER - dEPFVOL;
                            }
                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmountER));
                        }
                        else if (paycode.StartsWith("OTFREQ_") ||  paycode.StartsWith("SHIFTFREQ_"))
                        {
                            string TransType = string.Empty;
                            string NoPaycode = string.Empty;

                            if (paycode.StartsWith("OTFREQ_"))
                            {
                                TransType = "OVERTIME";
                                // 7 and 10 are the lengths of "OTFREQ_" and "SHIFTFREQ_". For
                                // example "OTFREQ_15" gives type OVERTIME and NO "15".
                                NoPaycode = paycode.Substring(7, paycode.Length - 7);
                            }
                            else
                            {
                                TransType = "SHIFT";
                                NoPaycode = paycode.Substring(10, paycode.Length - 10);
                            }

                            GetFrequencyFromPhtrx(TransType, sPeriod, sCycle, sEmployee, NoPaycode, ref dAmount);
                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                        }
                        else if (sPaycode.StartsWith("FREQ_"))
                        {
                            // Replace removes every occurrence of "FREQ_". For example FREQ_ALLOW1
                            // sums the frequency of paycode ALLOW1.
                            string _PayCode = sPaycode.Replace("FREQ_", "");
                          
                            GetFrequencyFromPhtrxByPayCode(_PayCode, sPeriod, sCycle, sEmployee, ref dAmount);
                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                        }
                        else if (sPaycode == "TDW")
                        {                            
                            // TDW is the summed frequency of BASIC rows.
                            GetFrequencyFromPhtrxByPayCode("BASIC", sPeriod, sCycle, sEmployee, ref dAmount);
                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                        }
                        else if (sPaycode.Trim() == "NPL DAY-C")
                        {                            
                            // GetRateFromPhtrx trims the type, so the trailing space is dropped
                            // and rows with type NPL_DAY are summed.
                            GetRateFromPhtrx("NPL_DAY ", sPeriod, sCycle, sEmployee, sPaycode.Trim(), ref dAmount);
                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                        }
                        else
                        {
                            // Every remaining code sums AMT_EE. These four employee-side codes are
                            // first mapped to their stored paycode, for example CPFEE to CPFEMP
                            // and EISEE to EIS_EMP.
                            if (sPaycode == "CPFEE" || sPaycode == "VOLCPFEE" || sPaycode == "SOCSOEE" || sPaycode == "EISEE")
                            {
                                if (sPaycode == "CPFEE")
                                    paycode = "CPFEMP";

                                if (sPaycode == "VOLCPFEE")
                                    paycode = "VOLCPF";

                                if (sPaycode == "SOCSOEE")                                
                                    paycode = "SOCSO_EMP";                                
                                else if (sPaycode == "EISEE")
                                    paycode = "EIS_EMP";
                            }
                            
                            if (!GetAmountEEFromCode(paycode.Trim(), sPeriod, sCycle, sEmployee, ref dAmount))
                                dAmount = 0;

                            // CPFEMP adds the absolute VOLCPF amount when that lookup succeeds.
                            // For example CPFEMP 300 and VOLCPF -50 give 350.
                            if (sPaycode == "CPFEMP")
                            {
                                double dCPFVOL = 0;
                                if (!GetAmountEEFromCode("VOLCPF", sPeriod, sCycle, sEmployee, ref dCPFVOL))
                                    dCPFVOL = 0;
                                else
                                    dAmount = dAmount + Math.Abs(dCPFVOL);
                            }

                            // Any code that ends up as VOLCPF, whether it came in as VOLCPFEE or
                            // as VOLCPF, has its sign flipped: 50 becomes -50.
                            if (paycode == "VOLCPF")
                              dAmount = dAmount * -1;

                            if (!ht.ContainsKey(variables[j]))
                                ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                        }

                        // The rate codes also fall through to the AMT_EE lookup above; these
                        // checks only record the rate type as a side effect.
                        if (sPaycode == "DAILY_RATE")
                            RateType = "Daily";
                        if (sPaycode == "HOURLY_RATE")
                            RateType = "Hourly";
                    }
                }
            }            

            // Runs even when InitializeScript fails; the table is then empty and the formula is
            // evaluated with its names unreplaced.
            string strRet = GetScriptResult(ht, sFormula);                      

            return strRet;
        }

        /// <summary>
        /// Employer-side variant: every coded variable takes its code's summed AMT_ER as is, with
        /// none of the code mapping or sign rules of GetEEValuesFromFormula. Values use the same
        /// six-decimal text format.
        /// </summary>
        public string GetERValuesFromFormula(string sFormula, string sPeriod, string sCycle, string sEmployee)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            string[] variables = null;
            bool result = TS.Script.NetScript.InitializeScript(sFormula, ref variables);
            if (result)
            {
                for (int j = 0; j < variables.Length; j++)
                {                    
                    double dAmount = 0;
                    string sPaycode = "";
                    if (GetCodeFromID(variables[j].ToString(), true, ref sPaycode) && sPaycode != null && sPaycode.Trim().Length > 0)
                    {
                        if (!GetAmountERFromCode(sPaycode.Trim(), sPeriod, sCycle, sEmployee, ref dAmount))
                            dAmount = 0;
                        if (!ht.ContainsKey(variables[j]))
                            ht.Add(variables[j], string.Format("{0:0.000000}", dAmount));
                    }
                }                
            }

            string strRet = GetScriptResult(ht, sFormula);

            return strRet;
        }

        /// <summary>
        /// With ISENCRYPT_MyDB "T" it returns the SQL text from Query.Decrypt for the column;
        /// otherwise it returns the column name unchanged. Callers paste the result inside
        /// SUM(...).
        /// </summary>
        public string DoSumDecrypt(string column)
        {
            var retval = (ISENCRYPT_MyDB == "T" ? Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, ISENCRYPT_MyDB) : column);
            column = retval;
            return retval;
        }

        /// <summary>
        /// The flag must be "T" for any wrapping; otherwise the text comes back unchanged. With
        /// IsSelect false it returns Query.Encrypt of the text, which Update applies to its
        /// parameter marker.
        /// </summary>
        public string DoEncryptDecrypt(string column,bool IsSelect)
        {
            if (ISENCRYPT_MyDB == "T")
            {
                var retval = (IsSelect ? Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, ISENCRYPT_MyDB) + column : Lorrerex.eSolution.ePayroll.BO.Query.Encrypt(column, ISENCRYPT_MyDB));
                column = retval;
                return retval;                
            } else
            {
                return column;
            }            
        }

        #endregion

        #region "Methods for the recalculate of customized base salary amount"

        /// <summary>
        /// Evaluates a formula with only VA000 bound, to the reference salary given. The formula
        /// reads no payroll tables; only GetScriptResult reads its setting. The value is stored as
        /// a double, so in the calculator path its text follows the current culture's ToString.
        /// </summary>
        public string GetValueEEForCustomization(string sFormula, double ReferenceSalary)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            ht.Add("VA000", ReferenceSalary);

            string strRet = GetScriptResult(ht, sFormula);

            return strRet;
        }

        /// <summary>
        /// True when the formula's variable list contains VA000 after trimming; false when
        /// InitializeScript fails. Callers can use it to decide whether GetValueEEForCustomization
        /// applies.
        /// </summary>
        public bool IsVA000(string sFormula)
        {
            string[] variables = null;
            bool result = TS.Script.NetScript.InitializeScript(sFormula, ref variables);
            if (result)
            {
                for (int j = 0; j < variables.Length; j++)
                {
                    if (variables[j].ToString().Trim() == "VA000")
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region "MyINNER CLASSES"
        /// <summary>
        /// Recursive evaluator for formulas whose names are already replaced by numbers. COMPARE,
        /// FLTROUND and FLTROUND2 calls go to CallFunction, and plain arithmetic goes to
        /// DataTable.Compute. Numeric results come back as decimal, so nested results pass
        /// CallFunction's decimal checks.
        /// </summary>
        private class MathFormulaCalculator
        {
            public object Evaluate(string math_expression)
            {
                return EvaluateExpression(math_expression);
            }

            private object EvaluateExpression(string expression)
            {
                // Check if the expression is a function call
                var functionMatch = System.Text.RegularExpressions.Regex.Match(expression, @"^\(*([A-Za-z]+)\((.*[^\)])\)*$");
                if (functionMatch.Success)
                {
                    string functionName = functionMatch.Groups[1].Value;
                    string arguments = functionMatch.Groups[2].Value;
                    List<object> parsedArguments = new List<object>();

                    // Split the arguments, considering the commas in nested functions
                    int nestedLevel = 0;
                    int start = 0;
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        if (arguments[i] == '(') nestedLevel++;
                        else if (arguments[i] == ')') nestedLevel--;
                        else if (arguments[i] == ',' && nestedLevel == 0)
                        {
                            // Each argument is evaluated recursively, so arguments may themselves
                            // be calls or arithmetic.
                            parsedArguments.Add(EvaluateExpression(arguments.Substring(start, i - start).Trim()));
                            start = i + 1;
                        }
                    }
                    // The text after the last top-level comma is the final argument, so a call
                    // with no comma still gets one argument.
                    parsedArguments.Add(EvaluateExpression(arguments.Substring(start).Trim()));

                    return CallFunction(functionName, parsedArguments);
                }

                int leftParenthesisIndex;
                // The last '(' has no '(' after it, so the first ')' after it closes it and the
                // group is innermost. For "(2+3)*4" the group evaluates to 5 and the text becomes
                // "5*4".
                while ((leftParenthesisIndex = expression.LastIndexOf('(')) != -1)
                {
                    int rightParenthesisIndex = expression.IndexOf(')', leftParenthesisIndex);
                    if (rightParenthesisIndex == -1)
                    {
                        throw new ArgumentException("Mismatched parentheses.");
                    }
                    // Letters just before the '(' mean the group is a call, so the span is widened
                    // to include the name and the call goes through the function branch. For
                    // example "10+FLTROUND(2.346,2)" becomes "10+2.35".
                    int functionStart = leftParenthesisIndex;
                    while (functionStart > 0 && char.IsLetter(expression[functionStart - 1])) functionStart--;
                    // A call that is the whole expression failed the match above (e.g. NAME()); evaluated
                    // whole again it would recurse forever, so only its parentheses are taken.
                    if (functionStart == 0 && rightParenthesisIndex == expression.Length - 1) functionStart = leftParenthesisIndex;
                    string subExpression = functionStart < leftParenthesisIndex
                        ? expression.Substring(functionStart, rightParenthesisIndex - functionStart + 1)
                        : expression.Substring(leftParenthesisIndex + 1, rightParenthesisIndex - leftParenthesisIndex - 1);
                    object result = EvaluateExpression(subExpression);
                    // The group's text, including any function name, is swapped for its result,
                    // and the loop repeats until no '(' remains.
                    expression = expression.Substring(0, functionStart) + result.ToString() + expression.Substring(rightParenthesisIndex + 1);
                }
                try
                {
                    DataTable dataTable = new DataTable();
                    // DataTable.Compute evaluates the rest with its own expression syntax, such as
                    // "5*4" giving 20.
                    object result = dataTable.Compute(expression, "");

                    decimal parsedDecimal;
                    // Results whose text parses as decimal under the current culture become
                    // decimal. Other results, such as True from "5>3", are returned as they are.
                    if (decimal.TryParse(result.ToString(), out parsedDecimal))
                    {
                        return parsedDecimal;
                    }
                    else
                    {
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // Any Compute failure becomes an ArgumentException carrying the rewritten
                    // text; GetScriptResult turns it into "0".
                    throw new ArgumentException("Invalid arithmetic expression: " + expression, ex);
                }
            }
            /// <summary>
            /// Function names match case-insensitively. A non-decimal argument makes COMPARE and
            /// FLTROUND return 0 instead of throwing.
            /// </summary>
            private object CallFunction(string functionName, List<object> arguments)
            {
                switch (functionName.ToUpper())
                {
                    case "COMPARE":
                        if (arguments.Count != 2)
                        {
                            throw new ArgumentException("COMPARE function requires 2 arguments.");
                        }
                        // Returns the smaller of two decimals. For example COMPARE(1500,1200)
                        // gives 1200.
                        return arguments[0] is decimal && arguments[1] is decimal ? Math.Min((decimal)arguments[0], (decimal)arguments[1]) : decimal.Zero;
                    case "FLTROUND":
                    case "FLTROUND2":
                        if (arguments.Count > 1)
                        {
                            // The second argument sets the number of decimal places. Math.Round
                            // defaults to rounding half to even, so FLTROUND(2.345,2) gives 2.34
                            // and FLTROUND(2.355,2) gives 2.36. A digit count outside 0 to 28
                            // throws.
                            return arguments[0] is decimal && arguments[1] is decimal ? Math.Round((decimal)arguments[0], Convert.ToInt32((decimal)arguments[1])) : decimal.Zero;
                        }
                        else if (arguments.Count == 1)
                        {
                            // With one argument the value rounds to a whole number, again half to
                            // even: 2.5 gives 2 and 3.5 gives 4.
                            return arguments[0] is decimal ? Math.Round((decimal)arguments[0]) : decimal.Zero;
                        }
                        else
                        {
                            return 0;
                        }
                    default:
                        // Any other name, including names with no rule such as MAX, throws here.
                        throw new ArgumentException("Unknown function: " + functionName);

                }
            }
        }
        #endregion
    }
}
