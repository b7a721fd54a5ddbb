/*
 * Maps the P_HIST1 table onto an in-memory DataSet and exposes one current row at a time. Beside
 * that row it keeps a dictionary of named SQL parameter values. The load methods run parameterised
 * SELECT statements, some of them joined to EMPLOYEE and Companies to add name columns, into the
 * shared dataSet and point currentRow at the table's first row; Rewind and MoveNext then walk the
 * table's default view. Property setters write each value into both currentRow and param. Save
 * checks row states and attaches insert, update or delete commands built from param before calling
 * the adapter's Update, then resets param. Other methods send DELETE or built UPDATE text straight
 * to the connection, bypassing the dataSet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Every parameter name here is the GetParamSyntax prefix followed by a column name. That form
    /// is used both as the dictionary key and as the placeholder in the SQL text, so the two must
    /// stay in step whenever a column is added or renamed.
    /// </summary>
    public class _P_HIST1 : myDBConnect
    {

        #region Constructor region

        /// <summary>
        /// Set only by the two-argument constructor and returned unchanged by GetTransaction, so
        /// when it is null the commands built here run without a transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by every load, Save and direct delete, so it holds only the adapter of the most
        /// recent operation.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When non-null, GetConnection returns this instead of the base class's ActiveConnection,
        /// so every command except LoadAll's runs on it.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// Registers one null entry per column so that every key exists before a setter or
        /// InitializeParam assigns it. The param field initialiser runs before this body, so the
        /// dictionary already exists. Calling Add again for an existing key would throw, so the
        /// keys are registered once per instance.
        /// </summary>
        public _P_HIST1()
        {
            param.Add(base.GetParamSyntax() + "USERID", null);
            param.Add(base.GetParamSyntax() + "EMPCODE", null);
            param.Add(base.GetParamSyntax() + "ID", null);
            param.Add(base.GetParamSyntax() + "ALW_CODE", null);
            param.Add(base.GetParamSyntax() + "ALW_DESC", null);
            param.Add(base.GetParamSyntax() + "JAN", null);
            param.Add(base.GetParamSyntax() + "DESC01", null);
            param.Add(base.GetParamSyntax() + "YTD01", null);
            param.Add(base.GetParamSyntax() + "FEB", null);
            param.Add(base.GetParamSyntax() + "DESC02", null);
            param.Add(base.GetParamSyntax() + "YTD02", null);
            param.Add(base.GetParamSyntax() + "MAR", null);
            param.Add(base.GetParamSyntax() + "DESC03", null);
            param.Add(base.GetParamSyntax() + "YTD03", null);
            param.Add(base.GetParamSyntax() + "APR", null);
            param.Add(base.GetParamSyntax() + "DESC04", null);
            param.Add(base.GetParamSyntax() + "YTD04", null);
            param.Add(base.GetParamSyntax() + "MAY", null);
            param.Add(base.GetParamSyntax() + "DESC05", null);
            param.Add(base.GetParamSyntax() + "YTD05", null);
            param.Add(base.GetParamSyntax() + "JUN", null);
            param.Add(base.GetParamSyntax() + "DESC06", null);
            param.Add(base.GetParamSyntax() + "YTD06", null);
            param.Add(base.GetParamSyntax() + "JUL", null);
            param.Add(base.GetParamSyntax() + "DESC07", null);
            param.Add(base.GetParamSyntax() + "YTD07", null);
            param.Add(base.GetParamSyntax() + "AUG", null);
            param.Add(base.GetParamSyntax() + "DESC08", null);
            param.Add(base.GetParamSyntax() + "YTD08", null);
            param.Add(base.GetParamSyntax() + "SEP", null);
            param.Add(base.GetParamSyntax() + "DESC09", null);
            param.Add(base.GetParamSyntax() + "YTD09", null);
            param.Add(base.GetParamSyntax() + "OCT", null);
            param.Add(base.GetParamSyntax() + "DESC10", null);
            param.Add(base.GetParamSyntax() + "YTD10", null);
            param.Add(base.GetParamSyntax() + "NOV", null);
            param.Add(base.GetParamSyntax() + "DESC11", null);
            param.Add(base.GetParamSyntax() + "YTD11", null);
            param.Add(base.GetParamSyntax() + "DEC", null);
            param.Add(base.GetParamSyntax() + "DESC12", null);
            param.Add(base.GetParamSyntax() + "YTD12", null);
            // EMP_NAME and COMPANYNAME get keys as well, although no insert or update text refers
            // to them; among these last four, only PERIOD and FESTIVE_DESC are written back.
            param.Add(base.GetParamSyntax() + "PERIOD", null);
            param.Add(base.GetParamSyntax() + "TRANSTAMP", null);
            param.Add(base.GetParamSyntax() + "COMPANYNAME", null);
            param.Add(base.GetParamSyntax() + "EMP_NAME", null);
            param.Add(base.GetParamSyntax() + "FESTIVE_DESC", null);
        }
        /// <summary>
        /// Chains to the parameterless constructor so the param keys exist first. It then stores
        /// the connection and transaction that GetConnection and GetTransaction hand to every
        /// command built later.
        /// </summary>
        public _P_HIST1(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        #endregion

        #region Column Names
        /// <summary>
        /// Names of the P_HIST1 columns, plus EMP_NAME and COMPANYNAME, which only the joined
        /// EMPLOYEE and Companies queries return. The properties below index rows with the same
        /// names written as literals rather than with these constants, so a rename must change both
        /// places.
        /// </summary>
        public class ColumnNames
        {
            public const string USERID = "USERID";
            public const string EMPCODE = "EMPCODE";
            public const string ID = "ID";
            public const string ALW_CODE = "ALW_CODE";
            public const string ALW_DESC = "ALW_DESC";
            public const string JAN = "JAN";
            public const string DESC01 = "DESC01";
            public const string YTD01 = "YTD01";
            public const string FEB = "FEB";
            public const string DESC02 = "DESC02";
            public const string YTD02 = "YTD02";
            public const string MAR = "MAR";
            public const string DESC03 = "DESC03";
            public const string YTD03 = "YTD03";
            public const string APR = "APR";
            public const string DESC04 = "DESC04";
            public const string YTD04 = "YTD04";
            public const string MAY = "MAY";
            public const string DESC05 = "DESC05";
            public const string YTD05 = "YTD05";
            public const string JUN = "JUN";
            public const string DESC06 = "DESC06";
            public const string YTD06 = "YTD06";
            public const string JUL = "JUL";
            public const string DESC07 = "DESC07";
            public const string YTD07 = "YTD07";
            public const string AUG = "AUG";
            public const string DESC08 = "DESC08";
            public const string YTD08 = "YTD08";
            public const string SEP = "SEP";
            public const string DESC09 = "DESC09";
            public const string YTD09 = "YTD09";
            public const string OCT = "OCT";
            public const string DESC10 = "DESC10";
            public const string YTD10 = "YTD10";
            public const string NOV = "NOV";
            public const string DESC11 = "DESC11";
            public const string YTD11 = "YTD11";
            public const string DEC = "DEC";
            public const string DESC12 = "DESC12";
            public const string YTD12 = "YTD12";
            public const string TRANSTAMP = "TRANSTAMP";
            public const string PERIOD = "PERIOD";
            public const string EMP_NAME = "EMP_NAME";
            public const string COMPANYNAME = "COMPANYNAME";
            public const string FESTIVE_DESC = "FESTIVE_DESC";
        }
        #endregion
        /// <summary>
        /// The WHERE clause is false for every row, so the query returns no data but still gives
        /// the adapter the table's column layout. AddNew needs that layout to create a correctly
        /// shaped empty row.
        /// </summary>
        private string SelectSQL = "SELECT * FROM P_HIST1 WHERE 1=0";
        /// <summary>
        /// The row that every property reads and writes. It is null until a load finds rows, AddNew
        /// runs or Rewind lands on a row, and Rewind sets it back to null on an empty view.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the table's DefaultView, created by Rewind; MoveNext returns false
        /// without moving while it is null.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Shared by every load, and each Fill adds into it. Rows from several loads therefore sit
        /// together in Tables[0] until ClearDataSet is called.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        #region AddNew()
        /// <summary>
        /// Fetches the table layout only when the dataSet has no table yet, then appends a new row
        /// and makes it current. The row's state is Added, so the next Save attaches the insert
        /// command for it. Values must then be assigned through the properties, which fill both the
        /// row and param.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand dbCommand = GetCommand();
                dbCommand.Connection = GetConnection();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Transaction = GetTransaction();
                dbCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = dbCommand;
                // Fill with the zero-row query creates Tables[0] with its columns but no data.
                dataAdapter.Fill(dataSet);
            }
            // If a load ran earlier, the new row joins that load's rows in the same table and
            // takes that table's columns.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        #endregion

        /// <summary>
        /// Parameter values keyed by the prefix plus the column name. The setters keep it in line
        /// with currentRow, and Save builds its insert, update and delete commands from it. Each
        /// command therefore carries the values most recently assigned through the properties.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        #region InitializeParam()
        /// <summary>
        /// Replaces every value with a typed default: empty strings for text, 0 for amounts and
        /// year-to-date columns, and a fixed default date for TRANSTAMP. Save calls it after a
        /// successful Update, so values from one save do not carry into the next.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[base.GetParamSyntax() + "USERID"] = "";
            param[base.GetParamSyntax() + "EMPCODE"] = "";
            param[base.GetParamSyntax() + "ID"] = "";
            param[base.GetParamSyntax() + "ALW_CODE"] = "";
            param[base.GetParamSyntax() + "ALW_DESC"] = "";
            // The numeric defaults are boxed int values, whereas the setters store doubles. The
            // type a parameter holds therefore depends on whether its setter has run since the
            // last reset.
            param[base.GetParamSyntax() + "JAN"] = 0;
            param[base.GetParamSyntax() + "DESC01"] = "";
            param[base.GetParamSyntax() + "YTD01"] = 0;
            param[base.GetParamSyntax() + "FEB"] = 0;
            param[base.GetParamSyntax() + "DESC02"] = "";
            param[base.GetParamSyntax() + "YTD02"] = 0;
            param[base.GetParamSyntax() + "MAR"] = 0;
            param[base.GetParamSyntax() + "DESC03"] = "";
            param[base.GetParamSyntax() + "YTD03"] = 0;
            param[base.GetParamSyntax() + "APR"] = 0;
            param[base.GetParamSyntax() + "DESC04"] = "";
            param[base.GetParamSyntax() + "YTD04"] = 0;
            param[base.GetParamSyntax() + "MAY"] = 0;
            param[base.GetParamSyntax() + "DESC05"] = "";
            param[base.GetParamSyntax() + "YTD05"] = 0;
            param[base.GetParamSyntax() + "JUN"] = 0;
            param[base.GetParamSyntax() + "DESC06"] = "";
            param[base.GetParamSyntax() + "YTD06"] = 0;
            param[base.GetParamSyntax() + "JUL"] = 0;
            param[base.GetParamSyntax() + "DESC07"] = "";
            param[base.GetParamSyntax() + "YTD07"] = 0;
            param[base.GetParamSyntax() + "AUG"] = 0;
            param[base.GetParamSyntax() + "DESC08"] = "";
            param[base.GetParamSyntax() + "YTD08"] = 0;
            param[base.GetParamSyntax() + "SEP"] = 0;
            param[base.GetParamSyntax() + "DESC09"] = "";
            param[base.GetParamSyntax() + "YTD09"] = 0;
            param[base.GetParamSyntax() + "OCT"] = 0;
            param[base.GetParamSyntax() + "DESC10"] = "";
            param[base.GetParamSyntax() + "YTD10"] = 0;
            param[base.GetParamSyntax() + "NOV"] = 0;
            param[base.GetParamSyntax() + "DESC11"] = "";
            param[base.GetParamSyntax() + "YTD11"] = 0;
            param[base.GetParamSyntax() + "DEC"] = 0;
            param[base.GetParamSyntax() + "DESC12"] = "";
            param[base.GetParamSyntax() + "YTD12"] = 0;
            param[base.GetParamSyntax() + "TRANSTAMP"] = DateTime.Parse("01/01/1900");
            param[base.GetParamSyntax() + "PERIOD"] = "";
            param[base.GetParamSyntax() + "EMP_NAME"] = "";
            param[base.GetParamSyntax() + "COMPANYNAME"] = "";
            param[base.GetParamSyntax() + "FESTIVE_DESC"] = "";
        }
        #endregion
        #region LoadAll()
        /// <summary>
        /// Loads every P_HIST1 row and returns true when the table then holds any rows. It finishes
        /// with Rewind, so MoveNext can walk the rows straight away.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool breturn = false;
            // This adapter is built from SQL text and GetConnectString rather than from
            // GetConnection, so only the transaction is attached afterwards.
            dataAdapter = GetAdapter("SELECT * FROM P_HIST1;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.Fill(dataSet);
            // Fill creates Tables[0] even when no rows come back, so this check is reached on an
            // empty result and simply leaves breturn false.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            // Resets currentRow and the enumerator together on the first row of the view, so the
            // next MoveNext goes to the second row.
            Rewind();
            return breturn;
        }


        #endregion
        #region LoadByKey() 
        /// <summary>
        /// Loads the rows for one USERID into the shared dataSet. Like the other key loads, it
        /// points currentRow at Rows[0] of the whole table, which is a row from an earlier load if
        /// the dataSet was not cleared first. It does not call Rewind, so MoveNext returns false
        /// until Rewind is called.
        /// </summary>
        public virtual bool LoadByKeyUser(string USERID)
        {
            bool breturn = false;
            // This local dictionary hides the param field, so the key values passed in here never
            // change the values waiting for Save.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "USERID", USERID);
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "SELECT * FROM P_HIST1 WHERE USERID = " + base.GetParamSyntax() + "USERID;";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            param.Clear();
            return breturn;

        }
        #endregion
        #region LoadByKey() 
        /// <summary>
        /// Looks up rows by EMPCODE, ID and ALW_CODE, all three bound as parameters, and returns
        /// true when the table holds any row after the fill.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string ID, string ALW_CODE)
        {
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(base.GetParamSyntax() + "ID", ID);
            param.Add(base.GetParamSyntax() + "ALW_CODE", ALW_CODE);
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            // The placeholders in the text are built from the same prefix as the dictionary keys,
            // so each condition reads its value from the matching key added above.
            dbCommand.CommandText = "SELECT * FROM P_HIST1 WHERE EMPCODE = " + base.GetParamSyntax() + "EMPCODE AND ID = " + base.GetParamSyntax() + "ID AND ALW_CODE = " + base.GetParamSyntax() + "ALW_CODE;";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            param.Clear();
            return breturn;

        } 
        #endregion
        #region LoadByKey() 
        /// <summary>
        /// Same pattern keyed by EMPCODE and USERID. Several rows can match, but only Rows[0]
        /// becomes current until Rewind and MoveNext are used.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string USERID)
        {
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(base.GetParamSyntax() + "USERID", USERID);
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "SELECT * FROM P_HIST1 WHERE EMPCODE = " + base.GetParamSyntax() + "EMPCODE AND USERID = " + base.GetParamSyntax() + "USERID;";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            param.Clear();
            return breturn;

        } 
        #endregion




        /// <summary>
        /// Retrive Payroll Of Employee By Employee Code and Period
        /// </summary>
        /// <param name="EMPCODE"></param>
        /// <param name="PERIOD"></param>
        /// <returns></returns>
        #region LoadByKey() 
        public virtual bool LoadByKeyPeriod(string EMPCODE, string PERIOD)
        {
            // Joins P_HIST1 to EMPLOYEE on EMPCODE = EMP_NO, so history rows with no matching
            // employee are left out. It adds EMP_NAME and a COMPANYNAME taken from a correlated
            // subquery on Companies; those two columns appear in the table only after one of these
            // joined loads.
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(base.GetParamSyntax() + "PERIOD", PERIOD);
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "SELECT P_HIST1.*, EMPLOYEE.EMP_NAME, (SELECT COMPANIES.CompanyName FROM Companies WHERE COMPANIES.CompanyCode = EMPLOYEE.COMPANYCODE) AS COMPANYNAME " +
                                        " FROM P_HIST1, EMPLOYEE WHERE P_HIST1.EMPCODE = EMPLOYEE.EMP_NO AND P_HIST1.PERIOD = " + base.GetParamSyntax() + "PERIOD AND P_HIST1.EMPCODE = "
                                        + base.GetParamSyntax() + "EMPCODE;";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            // Unlike the other key loads, this one calls Rewind, so its rows can be walked with
            // MoveNext straight away.
            Rewind();
            param.Clear();
            return breturn;

        }
        /// <summary>
        /// Retrive Payroll Of Employees By Period
        /// </summary>
        /// <param name="PERIOD"></param>
        /// <returns></returns>
        public virtual bool LoadByKeyPeriod(string PERIOD)
        {
            // Loads every employee's rows for one period through the same join. There is no Rewind
            // here, so call Rewind before iterating.
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "PERIOD", PERIOD);
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "SELECT P_HIST1.*, EMPLOYEE.EMP_NAME, (SELECT COMPANIES.CompanyName FROM Companies WHERE COMPANIES.CompanyCode = EMPLOYEE.COMPANYCODE) AS COMPANYNAME " +
                                        " FROM P_HIST1, EMPLOYEE WHERE P_HIST1.EMPCODE = EMPLOYEE.EMP_NO AND P_HIST1.PERIOD = " + base.GetParamSyntax() + "PERIOD;";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            param.Clear();
            return breturn;

        }

        /// <summary>
        /// Retrive Pay Head Records By Period
        /// </summary>
        /// <param name="PERIOD"></param>
        /// <param name="sALLOWCODE"></param>
        /// <returns></returns>
        public virtual bool LoadByKeyAllowCode(string PERIOD, string sALLOWCODE)
        {
            // Loads the rows for one period and allowance code through the same join. The code is
            // trimmed before binding, so a null code throws NullReferenceException before any
            // query runs.
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(base.GetParamSyntax() + "ALW_CODE", sALLOWCODE.Trim());
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "SELECT P_HIST1.*, EMPLOYEE.EMP_NAME, (SELECT COMPANIES.CompanyName FROM Companies WHERE COMPANIES.CompanyCode = EMPLOYEE.COMPANYCODE) AS COMPANYNAME " +
                                        " FROM P_HIST1, EMPLOYEE WHERE P_HIST1.EMPCODE = EMPLOYEE.EMP_NO AND P_HIST1.PERIOD = " + base.GetParamSyntax() + "PERIOD AND P_HIST1.ALW_CODE = "
                                        + base.GetParamSyntax() + "ALW_CODE;";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            param.Clear();
            return breturn;

        }
        /// <summary>
        /// Narrows the previous load by FESTIVE_DESC as well, trimming both the code and the
        /// description. Either argument being null throws before the query runs.
        /// </summary>
        public virtual bool LoadByKeyAllowCode(string PERIOD, string sALLOWCODE, string sFESTIVE_DESC)
        {
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(base.GetParamSyntax() + "ALW_CODE", sALLOWCODE.Trim());
            param.Add(base.GetParamSyntax() + "FESTIVE_DESC", sFESTIVE_DESC.Trim());
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "SELECT P_HIST1.*, EMPLOYEE.EMP_NAME, (SELECT COMPANIES.CompanyName FROM Companies WHERE COMPANIES.CompanyCode = EMPLOYEE.COMPANYCODE) AS COMPANYNAME " +
                                        " FROM P_HIST1, EMPLOYEE WHERE P_HIST1.EMPCODE = EMPLOYEE.EMP_NO AND P_HIST1.PERIOD = " + base.GetParamSyntax() + "PERIOD AND P_HIST1.ALW_CODE = "
                                        + base.GetParamSyntax() + "ALW_CODE AND FESTIVE_DESC = " + base.GetParamSyntax() + "FESTIVE_DESC";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            param.Clear();
            return breturn;

        }
        #endregion
        #region LoadByKey() 
        /// <summary>
        /// Four-part lookup on EMPCODE, ID, ALW_CODE and USERID, using the same first-row rule and
        /// the same true-if-any-rows result as the other key loads.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string ID, string ALW_CODE, string USERID)
        {
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(base.GetParamSyntax() + "ID", ID);
            param.Add(base.GetParamSyntax() + "ALW_CODE", ALW_CODE);
            param.Add(base.GetParamSyntax() + "USERID", USERID);
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.Connection = GetConnection();
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "SELECT * FROM P_HIST1 WHERE EMPCODE = " + base.GetParamSyntax() + "EMPCODE AND ID = " + base.GetParamSyntax() + "ID AND ALW_CODE = " + base.GetParamSyntax() + "ALW_CODE AND USERID = " + base.GetParamSyntax() + "USERID;";
            dbCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                breturn = true;
            }
            param.Clear();
            return breturn;

        }
        #endregion
        #region Save()
        /// <summary>
        /// Save based on <br/> iSelection = 1 (monthly amounts only)<br/> otherwise (monthly amounts, descriptions and year-to-date values)
        /// </summary>
        /// <param name="iSelection"></param>
        public virtual void Save(int iSelection)
        {
            // The three flags record which row states occur anywhere in the table. Each DML
            // command is built and attached only when at least one row needs it.
            bool bInsert = false;
            bool bUpdate = false;
            bool bDelete = false;
            try
            {
                // Tables[0] throws when nothing has been loaded or added; that error, like any
                // other in this block, reaches the caller through the catch below.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
                        {
                            case DataRowState.Added:
                                bInsert = true;
                                break;
                            case DataRowState.Modified:
                                bUpdate = true;
                                break;
                            case DataRowState.Deleted:
                                bDelete = true;
                                break;
                        }
                    }
                }
                // A fresh adapter is taken for the write, so the select command from the last load
                // is not reused here.
                dataAdapter = GetAdapter();

                if (bInsert)
                {
                    // Both insert forms bind from the param field. An iSelection of 1 writes
                    // twenty columns: the key and description columns, the twelve monthly amounts,
                    // PERIOD, TRANSTAMP and FESTIVE_DESC. Any other value writes forty-four,
                    // adding DESC01 to DESC12 and YTD01 to YTD12.
                    dataAdapter.InsertCommand = CreateInsertCommand(param, iSelection);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (bUpdate)
                {
                    // The update key depends on iSelection. A value of 1 matches EMPCODE, PERIOD
                    // and USERID; any other value matches EMPCODE and PERIOD only, so it sets
                    // every row for that employee and period to the same values.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelection);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (bDelete)
                {
                    // The delete matches EMPCODE and PERIOD from param, so it reaches every
                    // database row for that employee and period rather than only the row marked
                    // deleted.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update runs the attached command for each added, modified or deleted row in
                // Tables[0].
                dataAdapter.Update(dataSet);
                // The reset runs only after Update succeeds. On failure, param keeps its values,
                // and the rethrown exception carries the original message but not the original
                // exception object.
                InitializeParam();

            }
            catch (Exception ex)
            {
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }
        #endregion
        #region GetConnection()
        /// <summary>
        /// The connection given to the two-argument constructor takes precedence over the base
        /// class's ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return base.ActiveConnection;
        }
        /// <summary>
        /// Each command built by this class gets its transaction through this method.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }
        #endregion
        #region DeleteCurrentRow()
        /// <summary>
        /// Deletes every row for a period directly in the database, bypassing the dataSet, so rows
        /// already loaded stay in memory unchanged. It returns true whenever ExecuteNonQuery raises
        /// no exception, even when no row matched, and false on any error.
        /// </summary>
        public virtual bool DeleteByPeriod(string sPERIOD)
        {
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "PERIOD", sPERIOD);

            try
            {
                IDbCommand dbCommand = CreateParameters(param);
                dbCommand.Connection = GetConnection();

                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = "DELETE FROM P_HIST1 WHERE PERIOD = " + base.GetParamSyntax() + "PERIOD;";
                dbCommand.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                // The command is stored on the adapter's DeleteCommand but executed directly
                // rather than through Update, so no row states are involved.
                dataAdapter.DeleteCommand = dbCommand;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                breturn = true;
            }
            catch
            {
                breturn = false;
            }
            param.Clear();
            return breturn;

        }
        /// <summary>
        /// Same as the period delete but also matches the trimmed FESTIVE_DESC. The Trim runs
        /// before the try, so a null description throws to the caller instead of returning false.
        /// </summary>
        public virtual bool DeleteByPeriod(string sPERIOD, string sFESTIVE_DESC)
        {
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "PERIOD", sPERIOD);
            param.Add(base.GetParamSyntax() + "FESTIVE_DESC", sFESTIVE_DESC.Trim());
            try
            {
                IDbCommand dbCommand = CreateParameters(param);
                dbCommand.Connection = GetConnection();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = "DELETE FROM P_HIST1 WHERE PERIOD = " + base.GetParamSyntax() + "PERIOD AND FESTIVE_DESC = " + base.GetParamSyntax() + "FESTIVE_DESC ";
                dbCommand.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = dbCommand;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                breturn = true;
            }
            catch
            {
                breturn = false;
            }
            param.Clear();
            return breturn;

        }
        /// <summary>
        /// Deletes a user's rows only where ID is the empty string, leaving rows with any other ID
        /// in place. It reports errors as false, like the other direct deletes.
        /// </summary>
        public virtual bool DeleteByUseID(string UserID)
        {
            bool breturn = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(base.GetParamSyntax() + "USERID", UserID);

            try
            {
                IDbCommand dbCommand = CreateParameters(param);
                dbCommand.Connection = GetConnection();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = "DELETE FROM P_HIST1 WHERE USERID = " + base.GetParamSyntax() + "USERID AND ID='';";
                dbCommand.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = dbCommand;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                breturn = true;
            }
            catch
            {
                breturn = false;
            }
            param.Clear();
            return breturn;

        }
        /// <summary>
        /// Marks the current row for deletion so the next Save attaches the delete command.
        /// DataRow.Delete removes a row that is still Added from the table outright, so it never
        /// reaches the database. Does nothing when no row is current.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        #endregion
        #region RowState()
        /// <summary>
        /// Returns the current row's RowState. <br/> RowState enumerated types can be Detached, Deleted, Modified, Added or Unchanged
        /// </summary>
        /// <returns></returns>
        public DataRowState RowState()
        {
            // Tables[0] throws rather than returning null when no table exists. This therefore
            // reports Detached only when a table exists but no row is current, for example after
            // Rewind on an empty view.
            if ((dataSet.Tables[0] != null) && (currentRow != null))
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        #endregion
        #region RowCount
        /// <summary>
        /// Gets Row Counts
        /// </summary>
        public int RowCount
        {
            get
            {
                int Count = 0;
                // The table count is checked first, so this returns 0 before any load instead of
                // throwing.
                if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
                {
                    // DefaultView counts current rows only, so rows marked deleted but not yet
                    // saved are left out. For example, five loaded rows followed by one
                    // DeleteCurrentRow give 4.
                    Count = dataSet.Tables[0].DefaultView.Count;
                }
                return Count;
            }
        }
        #endregion
        #region Rewind()
        /// <summary>
        /// Positions on the first row of the default view and keeps the enumerator there. The usual
        /// walk is: Rewind, read the properties, then loop while MoveNext returns true. On an empty
        /// view, both currentRow and the enumerator end up null.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            // The indexer throws when the dataSet has no table, so Rewind needs a prior load or
            // AddNew.
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The enumerator is advanced once here so it already sits on the first row;
                    // the caller's first MoveNext then goes to the second row.
                    enumerator.MoveNext();
                    DataRowView currentDataRowView = enumerator.Current as DataRowView;
                    currentRow = currentDataRowView.Row;
                }
            }
        }
        #endregion
        #region MoveNext()
        /// <summary>
        /// Moves to the next view row and makes it current. At the end it returns false and leaves
        /// currentRow on the last row. With three rows, Rewind sets row one, MoveNext returns true
        /// for rows two and three, and the fourth call returns false.
        /// </summary>
        public bool MoveNext()
        {
            bool breturn = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView currentDataRowView = enumerator.Current as DataRowView;
                currentRow = currentDataRowView.Row;
                breturn = true;
            }
            return breturn;
        }
        #endregion
        #region ClearDataSet()
        /// <summary>
        /// Removes all rows, including unsaved added, modified and deleted ones, but keeps the
        /// table and its columns. It returns true only when a table exists and is empty afterwards,
        /// and false when nothing was ever loaded. currentRow and the enumerator are not reset, so
        /// call Rewind or a load before reading the properties again.
        /// </summary>
        public bool ClearDataSet()
        {
            bool breturn = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0)
                if (dataSet.Tables[0] != null)
                    if (dataSet.Tables[0].Rows.Count == 0)
                        breturn = true;
            return breturn;
        }

        /// <summary>
        /// Returns the dataSet object itself, so edits made through it change the rows that Save
        /// will write.
        /// </summary>
        public DataSet GetDataSet { get { return dataSet; } }
        #endregion


        #region DML 

        /// <summary>
        /// Builds the insert text over the param dictionary and leaves the connection and
        /// transaction unset; Save attaches both before Update runs.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param, int iSelection)
        {
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.CommandType = CommandType.Text;
            if (iSelection == 1)
                dbCommand.CommandText = "INSERT INTO P_HIST1(USERID, EMPCODE, ID, ALW_CODE, ALW_DESC, JAN, FEB, MAR, APR, MAY, JUN, JUL, AUG, SEP, OCT, NOV, DEC, PERIOD, TRANSTAMP, FESTIVE_DESC) VALUES (" + base.GetParamSyntax() + "USERID, " + base.GetParamSyntax() + "EMPCODE, " + base.GetParamSyntax() + "ID, " + base.GetParamSyntax() + "ALW_CODE, " + base.GetParamSyntax() + "ALW_DESC, " + base.GetParamSyntax() + "JAN, " + base.GetParamSyntax() + "FEB, " + base.GetParamSyntax() + "MAR, " + base.GetParamSyntax() + "APR, " + base.GetParamSyntax() + "MAY, " + base.GetParamSyntax() + "JUN, " + base.GetParamSyntax() + "JUL, " + base.GetParamSyntax() + "AUG, " + base.GetParamSyntax() + "SEP, " + base.GetParamSyntax() + "OCT, " + base.GetParamSyntax() + "NOV, " + base.GetParamSyntax() + "DEC, " + base.GetParamSyntax() + "PERIOD, " + base.GetParamSyntax() + "TRANSTAMP, " + base.GetParamSyntax() + "FESTIVE_DESC);";
            else
                dbCommand.CommandText = "INSERT INTO P_HIST1(USERID, EMPCODE, ID, ALW_CODE, ALW_DESC, JAN, DESC01, YTD01, FEB, DESC02, YTD02, MAR, DESC03, YTD03, APR, DESC04, YTD04, MAY, DESC05, YTD05, JUN, DESC06, YTD06, JUL, DESC07, YTD07, AUG, DESC08, YTD08, SEP, DESC09, YTD09, OCT, DESC10, YTD10, NOV, DESC11, YTD11, DEC, DESC12, YTD12, PERIOD, TRANSTAMP, FESTIVE_DESC) VALUES (" + base.GetParamSyntax() + "USERID, " + base.GetParamSyntax() + "EMPCODE, " + base.GetParamSyntax() + "ID, " + base.GetParamSyntax() + "ALW_CODE, " + base.GetParamSyntax() + "ALW_DESC, " + base.GetParamSyntax() + "JAN, " + base.GetParamSyntax() + "DESC01, " + base.GetParamSyntax() + "YTD01, " + base.GetParamSyntax() + "FEB, " + base.GetParamSyntax() + "DESC02, " + base.GetParamSyntax() + "YTD02, " + base.GetParamSyntax() + "MAR, " + base.GetParamSyntax() + "DESC03, " + base.GetParamSyntax() + "YTD03, " + base.GetParamSyntax() + "APR, " + base.GetParamSyntax() + "DESC04, " + base.GetParamSyntax() + "YTD04, " + base.GetParamSyntax() + "MAY, " + base.GetParamSyntax() + "DESC05, " + base.GetParamSyntax() + "YTD05, " + base.GetParamSyntax() + "JUN, " + base.GetParamSyntax() + "DESC06, " + base.GetParamSyntax() + "YTD06, " + base.GetParamSyntax() + "JUL, " + base.GetParamSyntax() + "DESC07, " + base.GetParamSyntax() + "YTD07, " + base.GetParamSyntax() + "AUG, " + base.GetParamSyntax() + "DESC08, " + base.GetParamSyntax() + "YTD08, " + base.GetParamSyntax() + "SEP, " + base.GetParamSyntax() + "DESC09, " + base.GetParamSyntax() + "YTD09, " + base.GetParamSyntax() + "OCT, " + base.GetParamSyntax() + "DESC10, " + base.GetParamSyntax() + "YTD10, " + base.GetParamSyntax() + "NOV, " + base.GetParamSyntax() + "DESC11, " + base.GetParamSyntax() + "YTD11, " + base.GetParamSyntax() + "DEC, " + base.GetParamSyntax() + "DESC12, " + base.GetParamSyntax() + "YTD12, " + base.GetParamSyntax() + "PERIOD, " + base.GetParamSyntax() + "TRANSTAMP, " + base.GetParamSyntax() + "FESTIVE_DESC);";
            return dbCommand;
        }

        /// <summary>
        /// Sets every listed column, the key columns included, from param, so SET and WHERE share
        /// placeholders and read the same values. An iSelection of 1 also requires USERID to match;
        /// other values match on EMPCODE and PERIOD alone.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int iSelection)
        {
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.CommandType = CommandType.Text;
            if (iSelection == 1)
                dbCommand.CommandText = "UPDATE P_HIST1 SET PERIOD = " + base.GetParamSyntax() + "PERIOD, USERID=" + base.GetParamSyntax() + "USERID, EMPCODE=" + base.GetParamSyntax() + "EMPCODE, ID=" + base.GetParamSyntax() + "ID, ALW_CODE=" + base.GetParamSyntax() + "ALW_CODE, ALW_DESC=" + base.GetParamSyntax() + "ALW_DESC, JAN=" + base.GetParamSyntax() + "JAN, FEB=" + base.GetParamSyntax() + "FEB, MAR=" + base.GetParamSyntax() + "MAR, APR=" + base.GetParamSyntax() + "APR, MAY=" + base.GetParamSyntax() + "MAY, JUN=" + base.GetParamSyntax() + "JUN, JUL=" + base.GetParamSyntax() + "JUL, AUG=" + base.GetParamSyntax() + "AUG, SEP=" + base.GetParamSyntax() + "SEP, OCT=" + base.GetParamSyntax() + "OCT, NOV=" + base.GetParamSyntax() + "NOV, DEC=" + base.GetParamSyntax() + "DEC, FESTIVE_DESC=" + base.GetParamSyntax() + "FESTIVE_DESC WHERE EMPCODE=" + base.GetParamSyntax() + "EMPCODE AND PERIOD=" + base.GetParamSyntax() + "PERIOD AND USERID=" + base.GetParamSyntax() + "USERID; ";
            else
                dbCommand.CommandText = "UPDATE P_HIST1 SET PERIOD = " + base.GetParamSyntax() + "PERIOD, USERID=" + base.GetParamSyntax() + "USERID, EMPCODE=" + base.GetParamSyntax() + "EMPCODE, ID=" + base.GetParamSyntax() + "ID, ALW_CODE=" + base.GetParamSyntax() + "ALW_CODE, ALW_DESC=" + base.GetParamSyntax() + "ALW_DESC, JAN=" + base.GetParamSyntax() + "JAN, DESC01=" + base.GetParamSyntax() + "DESC01, YTD01=" + base.GetParamSyntax() + "YTD01, FEB=" + base.GetParamSyntax() + "FEB, DESC02=" + base.GetParamSyntax() + "DESC02, YTD02=" + base.GetParamSyntax() + "YTD02, MAR=" + base.GetParamSyntax() + "MAR, DESC03=" + base.GetParamSyntax() + "DESC03, YTD03=" + base.GetParamSyntax() + "YTD03, APR=" + base.GetParamSyntax() + "APR, DESC04=" + base.GetParamSyntax() + "DESC04, YTD04=" + base.GetParamSyntax() + "YTD04, MAY=" + base.GetParamSyntax() + "MAY, DESC05=" + base.GetParamSyntax() + "DESC05, YTD05=" + base.GetParamSyntax() + "YTD05, JUN=" + base.GetParamSyntax() + "JUN, DESC06=" + base.GetParamSyntax() + "DESC06, YTD06=" + base.GetParamSyntax() + "YTD06, JUL=" + base.GetParamSyntax() + "JUL, DESC07=" + base.GetParamSyntax() + "DESC07, YTD07=" + base.GetParamSyntax() + "YTD07, AUG=" + base.GetParamSyntax() + "AUG, DESC08=" + base.GetParamSyntax() + "DESC08, YTD08=" + base.GetParamSyntax() + "YTD08, SEP=" + base.GetParamSyntax() + "SEP, DESC09=" + base.GetParamSyntax() + "DESC09, YTD09=" + base.GetParamSyntax() + "YTD09, OCT=" + base.GetParamSyntax() + "OCT, DESC10=" + base.GetParamSyntax() + "DESC10, YTD10=" + base.GetParamSyntax() + "YTD10, NOV=" + base.GetParamSyntax() + "NOV, DESC11=" + base.GetParamSyntax() + "DESC11, YTD11=" + base.GetParamSyntax() + "YTD11, DEC=" + base.GetParamSyntax() + "DEC, DESC12=" + base.GetParamSyntax() + "DESC12, YTD12=" + base.GetParamSyntax() + "YTD12, FESTIVE_DESC=" + base.GetParamSyntax() + "FESTIVE_DESC WHERE EMPCODE=" + base.GetParamSyntax() + "EMPCODE AND PERIOD=" + base.GetParamSyntax() + "PERIOD;";
            return dbCommand;
        }

        /// <summary>
        /// Removes rows by the EMPCODE and PERIOD values held in param; Save supplies that
        /// dictionary and sets the connection and transaction.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = "DELETE FROM P_HIST1 WHERE EMPCODE=" + base.GetParamSyntax() + "EMPCODE AND PERIOD=" + base.GetParamSyntax() + "PERIOD;";
            return dbCommand;
        }



        /// <summary>
        /// Builds UPDATE text from the dictionary keys only and ignores their values. Column names
        /// are bracketed and placeholders carry the prefix; SET items are joined by commas and
        /// WHERE items by AND. For example, table P_HIST1, update keys JAN and FEB and condition
        /// key EMPCODE give UPDATE P_HIST1 SET [JAN] = xJAN, [FEB] = xFEB WHERE [EMPCODE] =
        /// xEMPCODE, where x is the GetParamSyntax prefix.
        /// </summary>
        public string PrepareUpdateStatement(string tableName, Dictionary<string, object> updateItems, Dictionary<string, object> conditionItems)
        {
            System.Text.StringBuilder sqlCommand = new System.Text.StringBuilder("UPDATE");
            sqlCommand.Append(" ");
            sqlCommand.Append(tableName);
            sqlCommand.Append(" ");
            sqlCommand.Append("SET");
            sqlCommand.Append(" ");
            // Counts down so that a separator follows every item except the last. With three items
            // the counter reads 2, 1 and 0, so only the first two get a comma.
            int var = updateItems.Count;
            foreach (KeyValuePair<string, object> pair in updateItems)
            {
                sqlCommand.Append("[");
                sqlCommand.Append(pair.Key);
                sqlCommand.Append("]");
                sqlCommand.Append(" = ");
                sqlCommand.Append(base.GetParamSyntax());
                sqlCommand.Append(pair.Key);
                if (--var > 0)
                    sqlCommand.Append(", ");
            }
            // A null dictionary leaves out WHERE, so the statement updates every row of the table.
            // An empty but non-null dictionary still appends WHERE with no terms after it.
            if (conditionItems != null)
            {
                // A key that appears in both dictionaries produces the same placeholder twice, so
                // one parameter value serves as both the new value and the condition.
                var = conditionItems.Count;
                sqlCommand.Append(" ");
                sqlCommand.Append("WHERE");
                sqlCommand.Append(" ");
                foreach (KeyValuePair<string, object> pair in conditionItems)
                {
                    sqlCommand.Append("[");
                    sqlCommand.Append(pair.Key);
                    sqlCommand.Append("]");
                    sqlCommand.Append(" = ");
                    sqlCommand.Append(base.GetParamSyntax());
                    sqlCommand.Append(pair.Key);
                    if (--var > 0)
                        sqlCommand.Append(" AND ");
                }
            }
            return sqlCommand.ToString();
        }

        /// <summary>
        /// Builds DELETE text the same way as the update builder; with a null dictionary no WHERE
        /// is written, and the statement removes every row. For example, table P_HIST1 and keys
        /// PERIOD and USERID give DELETE FROM P_HIST1 WHERE [PERIOD] = xPERIOD AND [USERID] =
        /// xUSERID.
        /// </summary>
        public string PrepareDeleteStatement(string tableName, Dictionary<string, object> conditionItems)
        {
            System.Text.StringBuilder sqlCommand = new System.Text.StringBuilder("DELETE FROM");
            sqlCommand.Append(" ");
            sqlCommand.Append(tableName);
            if (conditionItems != null)
            {
                int var = conditionItems.Count;
                sqlCommand.Append(" ");
                sqlCommand.Append("WHERE");
                sqlCommand.Append(" ");
                foreach (KeyValuePair<string, object> pair in conditionItems)
                {
                    sqlCommand.Append("[");
                    sqlCommand.Append(pair.Key);
                    sqlCommand.Append("]");
                    sqlCommand.Append(" = ");
                    sqlCommand.Append(base.GetParamSyntax());
                    sqlCommand.Append(pair.Key);
                    if (--var > 0)
                        sqlCommand.Append(" AND ");
                }
            }
            return sqlCommand.ToString();
        }

        /// <summary>
        /// Runs statement text, such as that from the two Prepare methods, with parameters from
        /// dParams. Its keys must match the placeholders, which means they include the
        /// GetParamSyntax prefix. Execution errors return false instead of throwing, but errors
        /// while creating parameters happen outside the try and do propagate.
        /// </summary>
        public bool ExecutePreparedStatement(string sSQL, Dictionary<string, object> dParams)
        {
            bool bSuccess = true;
            IDbCommand dbCommand = CreateParameters(dParams);
            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = sSQL;
            dbCommand.Connection = GetConnection();
            dbCommand.Transaction = GetTransaction();
            try
            {
                dbCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                string sMessage = ex.Message;
                bSuccess = false;
            }
            return bSuccess;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Each getter reads currentRow and returns a default on any exception. A null row, a
        /// missing column or DBNull all read as an empty string here.
        /// </summary>
        public virtual string USERID
        {
            get
            {
                try
                {
                    return (string)currentRow["USERID"];
                }
                catch
                {
                    return "";
                }
            }
            // Setters write the row and param together and have no guard, so they throw when
            // currentRow is null; call AddNew or a successful load first. Assigning to a loaded
            // row changes its state to Modified, which makes Save attach the update command.
            set
            {
                currentRow["USERID"] = value;
                param[base.GetParamSyntax() + "USERID"] = value;
            }
        }
        /// <summary>
        /// EMPCODE is in every Save key, and one placeholder feeds both SET and WHERE. Changing it
        /// on a loaded row therefore makes the update or delete look for rows under the new code.
        /// </summary>
        public virtual string EMPCODE
        {
            get
            {
                try
                {
                    return (string)currentRow["EMPCODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EMPCODE"] = value;
                param[base.GetParamSyntax() + "EMPCODE"] = value;
            }
        }
        /// <summary>
        /// ID takes part in the key loads and in DeleteByUseID's empty-ID filter, but not in Save's
        /// update or delete keys.
        /// </summary>
        public virtual string ID
        {
            get
            {
                try
                {
                    return (string)currentRow["ID"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["ID"] = value;
                param[base.GetParamSyntax() + "ID"] = value;
            }
        }
        /// <summary>
        /// ALW_CODE is not part of Save's update or delete keys. Rows that differ only in allowance
        /// code for one employee and period are therefore all matched together by those commands.
        /// </summary>
        public virtual string ALW_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["ALW_CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["ALW_CODE"] = value;
                param[base.GetParamSyntax() + "ALW_CODE"] = value;
            }
        }
        public virtual string ALW_DESC
        {
            get
            {
                try
                {
                    return (string)currentRow["ALW_DESC"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["ALW_DESC"] = value;
                param[base.GetParamSyntax() + "ALW_DESC"] = value;
            }
        }
        /// <summary>
        /// Unboxing to double succeeds only when the column holds a boxed double; DBNull or a value
        /// stored as another numeric type reads as 0.
        /// </summary>
        public virtual double JAN
        {
            get
            {
                try
                {
                    return (double)currentRow["JAN"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["JAN"] = value;
                param[base.GetParamSyntax() + "JAN"] = value;
            }
        }
        /// <summary>
        /// DESC01 to DESC12 and YTD01 to YTD12 reach the database only when Save is called with an
        /// iSelection other than 1. With 1, values assigned here stay in the dataSet and are not
        /// written.
        /// </summary>
        public virtual string DESC01
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC01"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC01"] = value;
                param[base.GetParamSyntax() + "DESC01"] = value;
            }
        }
        /// <summary>
        /// Year-to-date values are stored exactly as assigned; nothing here derives them from the
        /// monthly amounts.
        /// </summary>
        public virtual double YTD01
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD01"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD01"] = value;
                param[base.GetParamSyntax() + "YTD01"] = value;
            }
        }
        public virtual double FEB
        {
            get
            {
                try
                {
                    return (double)currentRow["FEB"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["FEB"] = value;
                param[base.GetParamSyntax() + "FEB"] = value;
            }
        }
        public virtual string DESC02
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC02"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC02"] = value;
                param[base.GetParamSyntax() + "DESC02"] = value;
            }
        }
        public virtual double YTD02
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD02"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD02"] = value;
                param[base.GetParamSyntax() + "YTD02"] = value;
            }
        }
        public virtual double MAR
        {
            get
            {
                try
                {
                    return (double)currentRow["MAR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["MAR"] = value;
                param[base.GetParamSyntax() + "MAR"] = value;
            }
        }
        public virtual string DESC03
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC03"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC03"] = value;
                param[base.GetParamSyntax() + "DESC03"] = value;
            }
        }
        public virtual double YTD03
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD03"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD03"] = value;
                param[base.GetParamSyntax() + "YTD03"] = value;
            }
        }
        public virtual double APR
        {
            get
            {
                try
                {
                    return (double)currentRow["APR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["APR"] = value;
                param[base.GetParamSyntax() + "APR"] = value;
            }
        }
        public virtual string DESC04
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC04"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC04"] = value;
                param[base.GetParamSyntax() + "DESC04"] = value;
            }
        }
        public virtual double YTD04
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD04"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD04"] = value;
                param[base.GetParamSyntax() + "YTD04"] = value;
            }
        }
        public virtual double MAY
        {
            get
            {
                try
                {
                    return (double)currentRow["MAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["MAY"] = value;
                param[base.GetParamSyntax() + "MAY"] = value;
            }
        }
        public virtual string DESC05
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC05"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC05"] = value;
                param[base.GetParamSyntax() + "DESC05"] = value;
            }
        }
        public virtual double YTD05
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD05"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD05"] = value;
                param[base.GetParamSyntax() + "YTD05"] = value;
            }
        }
        public virtual double JUN
        {
            get
            {
                try
                {
                    return (double)currentRow["JUN"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["JUN"] = value;
                param[base.GetParamSyntax() + "JUN"] = value;
            }
        }
        public virtual string DESC06
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC06"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC06"] = value;
                param[base.GetParamSyntax() + "DESC06"] = value;
            }
        }
        public virtual double YTD06
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD06"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD06"] = value;
                param[base.GetParamSyntax() + "YTD06"] = value;
            }
        }
        public virtual double JUL
        {
            get
            {
                try
                {
                    return (double)currentRow["JUL"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["JUL"] = value;
                param[base.GetParamSyntax() + "JUL"] = value;
            }
        }
        public virtual string DESC07
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC07"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC07"] = value;
                param[base.GetParamSyntax() + "DESC07"] = value;
            }
        }
        public virtual double YTD07
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD07"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD07"] = value;
                param[base.GetParamSyntax() + "YTD07"] = value;
            }
        }
        public virtual double AUG
        {
            get
            {
                try
                {
                    return (double)currentRow["AUG"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["AUG"] = value;
                param[base.GetParamSyntax() + "AUG"] = value;
            }
        }
        public virtual string DESC08
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC08"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC08"] = value;
                param[base.GetParamSyntax() + "DESC08"] = value;
            }
        }
        public virtual double YTD08
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD08"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD08"] = value;
                param[base.GetParamSyntax() + "YTD08"] = value;
            }
        }
        public virtual double SEP
        {
            get
            {
                try
                {
                    return (double)currentRow["SEP"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["SEP"] = value;
                param[base.GetParamSyntax() + "SEP"] = value;
            }
        }
        public virtual string DESC09
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC09"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC09"] = value;
                param[base.GetParamSyntax() + "DESC09"] = value;
            }
        }
        public virtual double YTD09
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD09"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD09"] = value;
                param[base.GetParamSyntax() + "YTD09"] = value;
            }
        }
        public virtual double OCT
        {
            get
            {
                try
                {
                    return (double)currentRow["OCT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["OCT"] = value;
                param[base.GetParamSyntax() + "OCT"] = value;
            }
        }
        public virtual string DESC10
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC10"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC10"] = value;
                param[base.GetParamSyntax() + "DESC10"] = value;
            }
        }
        public virtual double YTD10
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD10"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD10"] = value;
                param[base.GetParamSyntax() + "YTD10"] = value;
            }
        }
        public virtual double NOV
        {
            get
            {
                try
                {
                    return (double)currentRow["NOV"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NOV"] = value;
                param[base.GetParamSyntax() + "NOV"] = value;
            }
        }
        public virtual string DESC11
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC11"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC11"] = value;
                param[base.GetParamSyntax() + "DESC11"] = value;
            }
        }
        public virtual double YTD11
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD11"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD11"] = value;
                param[base.GetParamSyntax() + "YTD11"] = value;
            }
        }
        public virtual double DEC
        {
            get
            {
                try
                {
                    return (double)currentRow["DEC"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["DEC"] = value;
                param[base.GetParamSyntax() + "DEC"] = value;
            }
        }
        public virtual string DESC12
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC12"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC12"] = value;
                param[base.GetParamSyntax() + "DESC12"] = value;
            }
        }
        public virtual double YTD12
        {
            get
            {
                try
                {
                    return (double)currentRow["YTD12"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["YTD12"] = value;
                param[base.GetParamSyntax() + "YTD12"] = value;
            }
        }
        /// <summary>
        /// A missing or null stamp reads as the same fixed default date that InitializeParam
        /// assigns, so an unset stamp cannot be told apart from one holding that date.
        /// </summary>
        public virtual DateTime TRANSTAMP
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["TRANSTAMP"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["TRANSTAMP"] = value;
                param[base.GetParamSyntax() + "TRANSTAMP"] = value;
            }
        }
        /// <summary>
        /// PERIOD is in every Save key, and one placeholder feeds both SET and WHERE. Changing it
        /// on a loaded row therefore makes the update or delete match rows under the new period
        /// rather than the old one.
        /// </summary>
        public virtual string PERIOD
        {
            get
            {
                try
                {
                    return (string)currentRow["PERIOD"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["PERIOD"] = value;
                param[base.GetParamSyntax() + "PERIOD"] = value;
            }
        }
        /// <summary>
        /// Only the joined period and allowance-code loads fill EMP_NAME. After any other load the
        /// column is absent: the getter returns an empty string, and the setter throws because the
        /// row has no such column.
        /// </summary>
        public virtual string EMP_NAME
        {
            get
            {
                try
                {
                    return (string)currentRow["EMP_NAME"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EMP_NAME"] = value;
                param[base.GetParamSyntax() + "EMP_NAME"] = value;
            }
        }
        /// <summary>
        /// Comes from the correlated Companies subquery and is null when no company matches, which
        /// reads as an empty string. No insert or update writes it back.
        /// </summary>
        public virtual string COMPANYNAME
        {
            get
            {
                try
                {
                    return (string)currentRow["COMPANYNAME"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["COMPANYNAME"] = value;
                param[base.GetParamSyntax() + "COMPANYNAME"] = value;
            }
        }
        /// <summary>
        /// Both insert forms and both update forms write this column, and it is the extra filter in
        /// the three-argument LoadByKeyAllowCode and the two-argument DeleteByPeriod. Those two
        /// methods trim their argument, while this setter stores the value exactly as given.
        /// </summary>
        public virtual string FESTIVE_DESC
        {
            get
            {
                try
                {
                    return (string)currentRow["FESTIVE_DESC"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["FESTIVE_DESC"] = value;
                param[base.GetParamSyntax() + "FESTIVE_DESC"] = value;
            }
        }


        #endregion
    }
}
