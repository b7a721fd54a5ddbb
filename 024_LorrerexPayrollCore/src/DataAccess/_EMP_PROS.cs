/*
 * Wraps the employee career progression and salary table in an in-memory DataSet. Load methods run
 * a parameterised SELECT into the shared dataSet and point currentRow at the first row. The typed
 * properties read that row and, on set, also copy the value into the param dictionary. Save turns
 * pending row changes into insert, update or delete commands built from param. Money and rate
 * columns pass through DoEncryptDecrypt both when selected and when written. A new row needs
 * AddNew before its properties can be set, and successive loads add to the rows already held
 * unless ClearDataSet runs first.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lorrerex.WebUtil;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Takes its command, adapter, parameter-prefix and connection helpers from the base connection
    /// class. One instance holds one DataSet and one cursor, and every load, property and Save call
    /// reads and changes them.
    /// </summary>
    public class _EMP_PROS : Connection.myDBConnect
    {
        /// <summary>
        /// Optional transaction that GetTransaction hands to every command built here; while it is
        /// null, commands are given no transaction.
        /// </summary>
        public System.Data.IDbTransaction transaction;
        /// <summary>
        /// Reassigned by each load, by Save and by AddNew's schema fetch, so it holds the adapter
        /// of the latest of these.
        /// </summary>
        public System.Data.IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns it instead of the base class's ActiveConnection.
        /// </summary>
        public System.Data.IDbConnection connection;

        #region DefaultQuery String

        /// <summary>
        /// The condition 1=0 matches no rows, so filling with this query yields the table's columns
        /// and no data; AddNew uses it to get a schema for new rows.
        /// </summary>
        string SelectSQL = "SELECT * FROM EMP_PROS WHERE 1=0";

        /// <summary>
        /// Row that the typed properties read and write. It is set by the loads, AddNew, Rewind and
        /// MoveNext, and it stays null until one of them finds a row.
        /// </summary>
        System.Data.DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the first table's DefaultView; Rewind creates it and MoveNext advances
        /// it, and it is null when there was nothing to walk.
        /// </summary>
        System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Single DataSet reused by every load; DataAdapter.Fill adds rows to the table already
        /// there rather than replacing it.
        /// </summary>
        protected System.Data.DataSet dataSet = new System.Data.DataSet();
        #endregion

        /// <summary>
        /// Values for the insert, update and delete statements, keyed by the parameter prefix plus
        /// the column name. Only the property setters and InitializeParam write it; loads never
        /// touch it.
        /// </summary>
        public Dictionary<string, Object> param = new Dictionary<string, Object>();

        /// <summary>
        /// Static, so one value is shared by every instance in the process. GetEMP_PROSQuery
        /// overwrites it whenever the session yields a value and leaves the previous value in place
        /// otherwise.
        /// </summary>
        public static string CustomizeCompany = "";

        /// <summary>
        /// Registers a null entry for each writable column so later commands find these keys;
        /// Dictionary.Add would throw if a key were repeated. NVCMAX, EMPLOYMENT_TYPE, PB_BONUS and
        /// LAST_AWS_DATE are not registered here and appear only once a setter or InitializeParam
        /// writes them through the indexer.
        /// </summary>
        public _EMP_PROS()
        {
            param.Add(GetParamSyntax() + "CAREERID", null);
            param.Add(GetParamSyntax() + "PAY_EFFECTIVE_DATE", null);
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "PROGRESSION_DATE", null);
            param.Add(GetParamSyntax() + "COST_CENTRE", null);
            param.Add(GetParamSyntax() + "DEPARTMENT", null);
            param.Add(GetParamSyntax() + "JOBGRADE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "OCCUPATION", null);
            param.Add(GetParamSyntax() + "DIVISION", null);
            param.Add(GetParamSyntax() + "SECTION", null);
            param.Add(GetParamSyntax() + "GRADE", null);
            param.Add(GetParamSyntax() + "LEAVE_TYPE", null);
            param.Add(GetParamSyntax() + "OLD_SALARY", null);
            param.Add(GetParamSyntax() + "INCREMENT_AMT", null);
            param.Add(GetParamSyntax() + "NEW_SALARY", null);
            param.Add(GetParamSyntax() + "REASONS", null);
            param.Add(GetParamSyntax() + "REMARKS", null);
            param.Add(GetParamSyntax() + "NVC", null);
            param.Add(GetParamSyntax() + "NVCINCPERCENT", null);
            param.Add(GetParamSyntax() + "ANNUALINC", null);
            param.Add(GetParamSyntax() + "AIPERCENT", null);
            param.Add(GetParamSyntax() + "NVCACCUM", null);
            param.Add(GetParamSyntax() + "NVCPERCENT", null);
            param.Add(GetParamSyntax() + "NEXT_INCR_DATE", null);
            param.Add(GetParamSyntax() + "GROSS_PAY", null);
            param.Add(GetParamSyntax() + "SALARY_SCALE", null);
            param.Add(GetParamSyntax() + "HOLDER_INDICATOR", null);
            param.Add(GetParamSyntax() + "CONFIDENTIAL", null);
            param.Add(GetParamSyntax() + "SCALE_INDICATOR", null);
            param.Add(GetParamSyntax() + "MVP_INDICATOR", null);
            param.Add(GetParamSyntax() + "NEXT_INCR_VALUE", null);
            param.Add(GetParamSyntax() + "MKT_ADJ_INDICATOR", null);
            param.Add(GetParamSyntax() + "MAA_AMOUNT", null);
            param.Add(GetParamSyntax() + "INCRE_REVIEW_DATE", null);
            param.Add(GetParamSyntax() + "MVP", null);
            param.Add(GetParamSyntax() + "MVP2000", null);
            param.Add(GetParamSyntax() + "GROSS_WAGE", null);
            param.Add(GetParamSyntax() + "NEXT_INCR_PAY", null);
            param.Add(GetParamSyntax() + "MVP2000_INDICATOR", null);
            param.Add(GetParamSyntax() + "SALTYPE", null);
            param.Add(GetParamSyntax() + "PERCENTAMT", null);
            param.Add(GetParamSyntax() + "STEP", null);
            param.Add(GetParamSyntax() + "REV_NEW_SALARY", null);
            param.Add(GetParamSyntax() + "SVC", null);
            param.Add(GetParamSyntax() + "SVCTOTAL", null);
            param.Add(GetParamSyntax() + "CURRENCYCODE", null);
            param.Add(GetParamSyntax() + "EMP_NO", null);
            param.Add(GetParamSyntax() + "COMPANYCODE", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY1", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY2", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY3", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY4", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY5", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY6", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY7", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY8", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY9", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY10", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY11", null);
            param.Add(GetParamSyntax() + "EXTRA_SALARY12", null);
            param.Add(GetParamSyntax() + "AWS_DATE", null);
            param.Add(GetParamSyntax() + "NEXT_AWS_DATE", null);
            param.Add(GetParamSyntax() + "PRO_TYPE", null);
            param.Add(GetParamSyntax() + "REF_SALARY", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor for the param keys, then attaches the
        /// transaction; the connection still comes from ActiveConnection.
        /// </summary>
        public _EMP_PROS(System.Data.IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Supplies both the connection and the transaction, so GetConnection uses this connection
        /// instead of ActiveConnection for every command.
        /// </summary>
        public _EMP_PROS(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Column-name constants for callers; the methods of this class spell column names as
        /// string literals instead.
        /// </summary>
        public class ColumnNames
        {
            public const string CAREERID = "CAREERID";
            public const string PAY_EFFECTIVE_DATE = "PAY_EFFECTIVE_DATE";
            public const string CODE = "CODE";
            public const string PROGRESSION_DATE = "PROGRESSION_DATE";
            public const string COST_CENTRE = "COST_CENTRE";
            public const string DEPARTMENT = "DEPARTMENT";
            public const string JOBGRADE = "JOBGRADE";
            public const string CATEGORY = "CATEGORY";
            public const string OCCUPATION = "OCCUPATION";
            public const string DIVISION = "DIVISION";
            public const string SECTION = "SECTION";
            public const string GRADE = "GRADE";
            public const string LEAVE_TYPE = "LEAVE_TYPE";
            public const string OLD_SALARY = "OLD_SALARY";
            public const string INCREMENT_AMT = "INCREMENT_AMT";
            public const string NEW_SALARY = "NEW_SALARY";
            public const string REASONS = "REASONS";
            public const string REMARKS = "REMARKS";
            public const string NVC = "NVC";
            public const string NVCINCPERCENT = "NVCINCPERCENT";
            public const string ANNUALINC = "ANNUALINC";
            public const string AIPERCENT = "AIPERCENT";
            public const string NVCACCUM = "NVCACCUM";
            public const string NVCMAX = "NVCMAX";
            public const string NVCPERCENT = "NVCPERCENT";
            public const string NEXT_INCR_DATE = "NEXT_INCR_DATE";
            public const string GROSS_PAY = "GROSS_PAY";
            public const string SALARY_SCALE = "SALARY_SCALE";
            public const string HOLDER_INDICATOR = "HOLDER_INDICATOR";
            public const string CONFIDENTIAL = "CONFIDENTIAL";
            public const string SCALE_INDICATOR = "SCALE_INDICATOR";
            public const string MVP_INDICATOR = "MVP_INDICATOR";
            public const string NEXT_INCR_VALUE = "NEXT_INCR_VALUE";
            public const string MKT_ADJ_INDICATOR = "MKT_ADJ_INDICATOR";
            public const string MAA_AMOUNT = "MAA_AMOUNT";
            public const string INCRE_REVIEW_DATE = "INCRE_REVIEW_DATE";
            public const string MVP = "MVP";
            public const string MVP2000 = "MVP2000";
            public const string GROSS_WAGE = "GROSS_WAGE";
            public const string NEXT_INCR_PAY = "NEXT_INCR_PAY";
            public const string MVP2000_INDICATOR = "MVP2000_INDICATOR";
            public const string SALTYPE = "SALTYPE";
            public const string PERCENTAMT = "PERCENTAMT";
            public const string STEP = "STEP";
            public const string REV_NEW_SALARY = "REV_NEW_SALARY";
            public const string SVC = "SVC";
            public const string SVCTOTAL = "SVCTOTAL";
            public const string CURRENCYCODE = "CURRENCYCODE";
            public const string EMP_NO = "EMP_NO";
            public const string COMPANYCODE = "COMPANYCODE";
            public const string EMPLOYMENT_TYPE = "EMPLOYMENT_TYPE";
            public const string PB_BONUS = "PB_BONUS";
            public const string EXTRA_SALARY1 = "EXTRA_SALARY1";
            public const string EXTRA_SALARY2 = "EXTRA_SALARY2";
            public const string EXTRA_SALARY3 = "EXTRA_SALARY3";
            public const string EXTRA_SALARY4 = "EXTRA_SALARY4";
            public const string EXTRA_SALARY5 = "EXTRA_SALARY5";
            public const string EXTRA_SALARY6 = "EXTRA_SALARY6";
            public const string EXTRA_SALARY7 = "EXTRA_SALARY7";
            public const string EXTRA_SALARY8 = "EXTRA_SALARY8";
            public const string EXTRA_SALARY9 = "EXTRA_SALARY9";
            public const string EXTRA_SALARY10 = "EXTRA_SALARY10";
            public const string EXTRA_SALARY11 = "EXTRA_SALARY11";
            public const string EXTRA_SALARY12 = "EXTRA_SALARY12";
            public const string AWS_DATE = "AWS_DATE";
            public const string NEXT_AWS_DATE = "NEXT_AWS_DATE";
            public const string PRO_TYPE = "PRO_TYPE";
            public const string LAST_AWS_DATE = "LAST_AWS_DATE";
            public const string REF_SALARY = "REF_SALARY";
        }

        /// <summary>
        /// Resets param to neutral values: zero for numbers, an empty string for text and 1 January
        /// 1900 for dates. The insert and update builders call ToString on the encrypted columns'
        /// param entries, so those entries must be non-null. The constructor leaves them null, so
        /// run this method or set each of those properties before Save.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "CAREERID"] = 0;
            // The text 01/01/1900 reads as the same date under both day-first and month-first
            // cultures, so this parse gives the same date whichever order the locale uses.
            param[GetParamSyntax() + "PAY_EFFECTIVE_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "PROGRESSION_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "COST_CENTRE"] = "";
            param[GetParamSyntax() + "DEPARTMENT"] = "";
            param[GetParamSyntax() + "JOBGRADE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "OCCUPATION"] = "";
            param[GetParamSyntax() + "DIVISION"] = "";
            param[GetParamSyntax() + "SECTION"] = "";
            param[GetParamSyntax() + "GRADE"] = "";
            param[GetParamSyntax() + "LEAVE_TYPE"] = "";
            param[GetParamSyntax() + "OLD_SALARY"] = 0;
            param[GetParamSyntax() + "INCREMENT_AMT"] = 0;
            param[GetParamSyntax() + "NEW_SALARY"] = 0;
            param[GetParamSyntax() + "REASONS"] = "";
            param[GetParamSyntax() + "REMARKS"] = "";
            param[GetParamSyntax() + "NVC"] = 0;
            param[GetParamSyntax() + "NVCINCPERCENT"] = 0;
            param[GetParamSyntax() + "ANNUALINC"] = 0;
            param[GetParamSyntax() + "AIPERCENT"] = 0;
            param[GetParamSyntax() + "NVCACCUM"] = 0;
            param[GetParamSyntax() + "NVCPERCENT"] = 0;
            param[GetParamSyntax() + "NEXT_INCR_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "GROSS_PAY"] = 0;
            param[GetParamSyntax() + "SALARY_SCALE"] = "";
            param[GetParamSyntax() + "HOLDER_INDICATOR"] = "";
            param[GetParamSyntax() + "CONFIDENTIAL"] = "";
            param[GetParamSyntax() + "SCALE_INDICATOR"] = "";
            param[GetParamSyntax() + "MVP_INDICATOR"] = "";
            param[GetParamSyntax() + "NEXT_INCR_VALUE"] = 0;
            param[GetParamSyntax() + "MKT_ADJ_INDICATOR"] = "";
            param[GetParamSyntax() + "MAA_AMOUNT"] = 0;
            param[GetParamSyntax() + "INCRE_REVIEW_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "MVP"] = 0;
            param[GetParamSyntax() + "MVP2000"] = 0;
            param[GetParamSyntax() + "GROSS_WAGE"] = 0;
            param[GetParamSyntax() + "NEXT_INCR_PAY"] = 0;
            param[GetParamSyntax() + "MVP2000_INDICATOR"] = "";
            param[GetParamSyntax() + "SALTYPE"] = "";
            param[GetParamSyntax() + "PERCENTAMT"] = 0;
            param[GetParamSyntax() + "STEP"] = 0;
            param[GetParamSyntax() + "REV_NEW_SALARY"] = 0;
            param[GetParamSyntax() + "SVC"] = 0;
            param[GetParamSyntax() + "SVCTOTAL"] = 0;
            param[GetParamSyntax() + "CURRENCYCODE"] = "";
            // EMPLOYMENT_TYPE and PB_BONUS are not registered by the constructor; the indexer adds
            // them to param here.
            param[GetParamSyntax() + "EMPLOYMENT_TYPE"] = "";
            param[GetParamSyntax() + "PB_BONUS"] = 0;
            param[GetParamSyntax() + "AWS_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "NEXT_AWS_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "EMP_NO"] = "";
            param[GetParamSyntax() + "COMPANYCODE"] = "";
            param[GetParamSyntax() + "COMPANYCODE"] = "";
            param[GetParamSyntax() + "EXTRA_SALARY1"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY2"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY3"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY4"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY5"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY6"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY7"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY8"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY9"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY10"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY11"] = 0;
            param[GetParamSyntax() + "EXTRA_SALARY12"] = 0;
            param[GetParamSyntax() + "PRO_TYPE"] = string.Empty;
            param[GetParamSyntax() + "REF_SALARY"] = 0;
            return;
        }

        /// <summary>
        /// Appends an empty row and makes it current; its state is Added, so the next Save issues
        /// an insert for it. The schema fetch runs only when the DataSet has no table yet. After a
        /// load, the new row takes the columns that load produced, so setting a property whose
        /// column was not selected throws.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                System.Data.IDbCommand selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = System.Data.CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCommand;
                // Filling with the zero-row query creates the first table with its columns and no
                // rows.
                dataAdapter.Fill(dataSet);
            }
            currentRow = dataSet.Tables[0].NewRow();
            // Adding the row to the table gives it the Added state that Save looks for; a row from
            // NewRow alone stays Detached and Save would not see it.
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Builds the column list that every full load places between SELECT and FROM. It holds the
        /// plain columns, then the company-specific extras, then the encrypted columns wrapped by
        /// DoEncryptDecrypt. It first refreshes the static CustomizeCompany from the session, so
        /// two calls in the same process can return different column sets.
        /// </summary>
        protected string GetEMP_PROSQuery()
        {
            // Reads the Customize_Company member of the session object through the reflection
            // helper; a null result keeps whatever CustomizeCompany already held.
            object EPayrollSessionVal = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.GetSessionInstanceValue(
                                      "EPayrollToken",
                                      "Lorrerex.eSolution.ePayroll",
                                      "Lorrerex.eSolution.ePayroll.EPayrollSession",
                                      "Customize_Company");

            if (EPayrollSessionVal != null)
                CustomizeCompany = EPayrollSessionVal.ToString();

            // Plain columns, each in brackets and separated by a comma and a line break. The last
            // one has no trailing comma, which the branch that follows supplies.
            string SQL = " [CAREERID],\r\n" +
                    " [PAY_EFFECTIVE_DATE],\r\n" +
                    " [CODE],\r\n" +
                    " [PROGRESSION_DATE],\r\n" +
                    " [COST_CENTRE],\r\n" +
                    " [DEPARTMENT],\r\n" +
                    " [JOBGRADE],\r\n" +
                    " [CATEGORY],\r\n" +
                    " [OCCUPATION],\r\n" +
                    " [DIVISION],\r\n" +
                    " [SECTION],\r\n" +
                    " [GRADE],\r\n" +
                    " [LEAVE_TYPE],\r\n" +
                    " [REASONS],\r\n" +
                    " [REMARKS],\r\n" +
                    " [NVCINCPERCENT],\r\n" +
                    " [NEXT_INCR_DATE],\r\n" +
                    " [HOLDER_INDICATOR],\r\n" +
                    " [CONFIDENTIAL],\r\n" +
                    " [SCALE_INDICATOR],\r\n" +
                    " [MVP_INDICATOR],\r\n" +
                    " [NEXT_INCR_VALUE],\r\n" +
                    " [MKT_ADJ_INDICATOR],\r\n" +
                    " [MAA_AMOUNT],\r\n" +
                    " [INCRE_REVIEW_DATE],\r\n" +
                    " [MVP],\r\n" +
                    " [MVP2000],\r\n" +
                    " [GROSS_WAGE],\r\n" +
                    " [NEXT_INCR_PAY],\r\n" +
                    " [MVP2000_INDICATOR],\r\n" +
                    " [SALTYPE],\r\n" +
                    " [PERCENTAMT],\r\n" +
                    " [STEP],\r\n" +
                    " [REV_NEW_SALARY],\r\n" +
                    " [SVC],\r\n" +
                    " [SVCTOTAL],\r\n" +
                    " [CURRENCYCODE],\r\n" +
                    " [EMP_NO],\r\n" +
                    " [COMPANYCODE],\r\n" +
                    " [IS_DELETE],\r\n" +
                    " [IMPORT_ID],\r\n" +
                    " [IMPORT_BY],\r\n" +
                    " [IMPORT_DATE],\r\n" +
                    " [QUANTUM],\r\n" +
                    " [POINT_AMT],\r\n" +
                    " [CLASSIFICATION_CODE],\r\n" +
                    " [CREATION_DATE],\r\n" +
                    " [PAY_GROUP],\r\n" +
                    " [LASTUPDATEDATE]";

            // Each branch must end with a comma because the encrypted column list is appended
            // directly afterwards. LORREVEX adds employment type, bonus and AWS date columns.
            // CALRILIO and DRAVOVEX add REF_SALARY. For any other company, the properties of these
            // columns fall back to their defaults.
            if (CustomizeCompany == "LORREVEX")
                SQL += "\r\n" +
                       " ,[EMPLOYMENT_TYPE],[PB_BONUS],AWS_DATE,NEXT_AWS_DATE,PRO_TYPE,";
            else if (CustomizeCompany == "CALRILIO" || CustomizeCompany == "DRAVOVEX")
                SQL += "\r\n" +
                       " ,[REF_SALARY],";
            else
                SQL += ",";

            // Each encrypted column gets the expression that DoEncryptDecrypt returns when called
            // with true, and SALARY_SCALE goes through the varchar variant. Commas separate the
            // entries with none after NEW_SALARY, because the callers put FROM directly after this
            // text.
            SQL += DoEncryptDecrypt("GROSS_PAY", true) + "," +
                    DoEncryptDecryptVarchar("SALARY_SCALE", true) + "," +
                    DoEncryptDecrypt("NVCPERCENT", true) + "," +
                    DoEncryptDecrypt("NVCACCUM", true) + "," +
                    DoEncryptDecrypt("AIPERCENT", true) + "," +
                    DoEncryptDecrypt("NVCMAX", true) + "," +
                    DoEncryptDecrypt("ANNUALINC", true) + "," +
                    DoEncryptDecrypt("NVC", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY1", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY2", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY3", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY4", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY5", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY6", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY7", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY8", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY9", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY10", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY11", true) + "," +
                    DoEncryptDecrypt("EXTRA_SALARY12", true) + "," +

                    DoEncryptDecrypt("OLD_SALARY", true) + "," +
                    DoEncryptDecrypt("INCREMENT_AMT", true) + "," +
                    DoEncryptDecrypt("NEW_SALARY", true);

            return SQL;
        }

        /// <summary>
        /// Fills the DataSet with every row of the table, unfiltered and unordered, and returns
        /// true if the first table has any rows. Fill adds to the rows already held, so the check
        /// also counts rows from earlier loads unless ClearDataSet ran first.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool returnValue = false;

            // This GetAdapter overload receives the query text and the connection string. The next
            // two lines attach this instance's transaction and connection to the adapter's select
            // command.
            dataAdapter = GetAdapter("SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = this.GetTransaction();
            dataAdapter.SelectCommand.Connection = this.GetConnection();
            dataAdapter.Fill(dataSet);

            // If the table is empty the method returns false, and Rewind still runs and leaves
            // currentRow null.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }
            // Rewind rebuilds the enumerator so MoveNext can walk the loaded rows; with no rows it
            // leaves currentRow null.
            this.Rewind();
            return returnValue;
        }

        /// <summary>
        /// Loads the rows whose CAREERID equals ID and returns true when the first table holds any
        /// row. currentRow becomes Rows[0], which is a row from an earlier load if the DataSet was
        /// not cleared.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool returnValue = false;
            // A separate dictionary holds only the filter value, so the shared param that Save
            // reads is left untouched.
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "CAREERID", ID);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // The key travels as a command parameter; only the column list and the parameter name
            // are joined into the text.
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE CAREERID = " + GetParamSyntax() + "CAREERID;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            // Fill adds the matching rows to the first table, or creates that table on a fresh
            // DataSet.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind restarts the view enumerator, and the next line sets currentRow to
                // Rows[0] explicitly, so a successful load starts at the table's first row and
                // MoveNext then continues from the view's second row.
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Loads all rows for one employee in an ordering chosen by the caller. Because that
        /// ordering is joined into the SQL text, it is first stripped of every character except
        /// word characters, whitespace, commas, dots and square brackets.
        /// </summary>
        public virtual bool LoadByKey(string emp_no, string asc_field_order)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            // Example: "CAREERID DESC;" becomes "CAREERID DESC", because the semicolon is dropped.
            // A null ordering becomes empty, which leaves ORDER BY with nothing after it and the
            // server rejects the statement, so callers must pass at least one column.
            string safeOrder = Regex.Replace(asc_field_order ?? "", @"[^\w\s,\.\[\]]", "");

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // The employee number is a parameter, but the filtered ordering text is appended after
            // ORDER BY exactly as left by the replacement.
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY " + safeOrder;
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Matches the employee's rows whose PAY_EFFECTIVE_DATE falls on the given calendar day,
        /// newest first and then highest CAREERID.
        /// </summary>
        public virtual bool LoadByKey(string emp_no, DateTime payeffectivedate)
        {
            var lorrerexlib = new PayrollCore.Lib.Library();
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            // The argument is sent as text in the library's DATEFORMAT. A match therefore needs
            // that text to have the same form as the server-side conversion below.
            selectParam.Add(GetParamSyntax() + "PAY_EFFECTIVE_DATE", payeffectivedate.ToString(lorrerexlib.DATEFORMAT));
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // Style 103 converts the column to dd/mm/yyyy text, so time of day drops out; for
            // example 5 March 2024 at 14:30 becomes 05/03/2024.
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND (CONVERT(VARCHAR(11), PAY_EFFECTIVE_DATE,103) = " + GetParamSyntax() + "PAY_EFFECTIVE_DATE) ORDER BY PAY_EFFECTIVE_DATE DESC , CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Loads the employee's rows effective on or before the given moment, latest first, so
        /// currentRow is the row in force at that point. For example, with rows on 1 January and 1
        /// June and an argument of 15 March, the 1 January row comes first.
        /// </summary>
        public virtual bool LoadByKeyPayEffective(string EMP_NO, DateTime PAYEFFECTIVEDATE)
        {
            var lorrerexlib = new PayrollCore.Lib.Library();
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
            // Unlike the date overload of LoadByKey, the date goes in as a DateTime and is
            // compared as a date, time of day included.
            selectParam.Add(GetParamSyntax() + "PAY_EFFECTIVE_DATE", PAYEFFECTIVEDATE);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // Rows sharing the latest date are ordered by descending CAREERID, so the highest id
            // among them becomes current.
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND PAY_EFFECTIVE_DATE <= " + GetParamSyntax() + "PAY_EFFECTIVE_DATE ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Finds the single latest row whose progression date and pay effective date both fall
        /// before the cut-off derived from PERIOD. PERIOD is read as the year in characters 0–3 and
        /// the month in characters 4–5, so it needs at least six characters or Substring throws.
        /// </summary>
        public virtual bool LoadByKeyNPLLCheck(string EMP_NO, string PERIOD)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();
            PayrollCore.Lib.Library lorrerexlib = new PayrollCore.Lib.Library();
            // For "202403" the pieces passed are month "03", day "01" and year "2024".
            DateTime startdate = lorrerexlib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            // One month is added to the built date, and the query compares against the result with
            // a strict less-than, so rows dated in PERIOD's own month still qualify.
            startdate = startdate.AddMonths(1);
            selectParam.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
            // The cut-off is sent as yyyy-MM-dd text, and the server converts it when comparing it
            // with the date columns.
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate.ToString("yyyy-MM-dd"));
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // TOP 1 with this ordering keeps only the row with the latest progression date, with
            // ties broken by pay effective date and then by CAREERID.
            selectCommand.CommandText = "SELECT  TOP 1 " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO=" + GetParamSyntax() + "EMP_NO AND PROGRESSION_DATE < " + GetParamSyntax() + "STARTDATE AND PAY_EFFECTIVE_DATE < " + GetParamSyntax() + "STARTDATE ORDER BY PROGRESSION_DATE DESC, PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Loads the employee's rows whose progression date, converted to text, lies between the
        /// two bounds, with the newest progression date first.
        /// </summary>
        public virtual bool LoadByKeyProgressionDate(string EMP_NO, DateTime PERIODSTARTDATE, DateTime PERIODENDDATE)
        {
            var lorrerexlib = new PayrollCore.Lib.Library();
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
            // Both bounds are formatted with the library's DATEFORMAT, and BETWEEN then compares
            // them with the style-103 text of the column, so the comparison is between strings
            // rather than dates.
            selectParam.Add(GetParamSyntax() + "PERIODSTARTDATE", PERIODSTARTDATE.ToString(lorrerexlib.DATEFORMAT));
            selectParam.Add(GetParamSyntax() + "PERIODENDDATE", PERIODENDDATE.ToString(lorrerexlib.DATEFORMAT));

            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND CONVERT(VARCHAR(11), PROGRESSION_DATE,103) BETWEEN " + GetParamSyntax() + "PERIODSTARTDATE AND " + GetParamSyntax() + "PERIODENDDATE ORDER BY PROGRESSION_DATE DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Loads every row of the employee, latest pay effective date first and highest CAREERID
        /// first within a date, so currentRow is the most recent entry.
        /// </summary>
        public virtual bool LoadByKey(string EMP_NO, int VALUE)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "Emp_No", EMP_NO);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Same employee filter, ordered only by progression date descending. Rows sharing a
        /// progression date come back in no guaranteed order, so the server decides which of them
        /// becomes currentRow.
        /// </summary>
        public virtual bool LoadByKey(string emp_no)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "Emp_No", emp_no);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY PROGRESSION_DATE DESC";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Loads every row for the employee, most recent pay effective date first, with descending
        /// CAREERID as the tie-breaker.
        /// </summary>
        public virtual bool LoadByEffective(string EMP_NO)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Same CAREERID lookup as the int overload, with the argument sent as a DateTime
        /// parameter.
        /// </summary>
        public virtual bool LoadByKey(DateTime CAREERID)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "CAREERID", CAREERID);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE CAREERID = " + GetParamSyntax() + "CAREERID;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Loads only the employee's rows whose CODE is 'DBTRANS', latest first; the code is
        /// written into the SQL as a literal, not passed as a parameter.
        /// </summary>
        public virtual bool LoadByTransferEmployee(string EMP_NO)
        {

            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND [CODE] = 'DBTRANS' ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Ranks the employee's rows by how many days their pay effective date lies from startdate
        /// in either direction, closest first, skipping CODE 'RESIGNED' and 'RESIGN'. Ties go to
        /// the highest CAREERID. For example, with startdate 10 March and rows on 1 March (9 days)
        /// and 15 March (5 days), the 15 March row is chosen.
        /// </summary>
        public virtual bool LoadNearest(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);

            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // DATEDIFF(day, ...) counts the day boundaries crossed, so times of day do not change
            // the distance. DDIFF comes back as an extra first column of the result.
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO  AND CODE NOT IN ('RESIGNED','RESIGN') ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }
        /// <summary>
        /// Same distance ranking as LoadNearest but with no CODE filter, so resigned rows can be
        /// chosen.
        /// </summary>
        public virtual bool LoadNearestAsc(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);

            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO  ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Skips CODE 'RESIGNED' and 'PURGE' instead of 'RESIGN'. Ties on distance go to the lowest
        /// CAREERID: if ids 7 and 9 are both 3 days away, row 7 wins, the opposite of the other
        /// nearest loads.
        /// </summary>
        public virtual bool LoadNearestAscExcludeResigned(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);

            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO  AND CODE NOT IN ('RESIGNED','PURGE') ORDER BY DDIFF, CAREERID;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Runs the same query as LoadNearestAsc: nearest pay effective date in either direction,
        /// no code filter, highest CAREERID on ties.
        /// </summary>
        public virtual bool LoadNearestFilterPayEffective(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);


            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Only rows effective on or before startdate qualify, so the nearest is the latest one not
        /// after it. With rows on 1 and 15 March and startdate 10 March, the 1 March row is chosen
        /// even though 15 March is closer.
        /// </summary>
        public virtual bool LoadNearestFilterPayEffectivePlus(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);


            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND PAY_EFFECTIVE_DATE <= " + GetParamSyntax() + "STARTDATE ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Adds CODE &lt;&gt; 'RESIGNED' to the on-or-before filter. A NULL CODE also fails this
        /// comparison in SQL, so such rows are skipped too.
        /// </summary>
        public virtual bool LoadNearestFilterPayEffectiveWithNoResignedCode(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);


            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND PAY_EFFECTIVE_DATE <= " + GetParamSyntax() + "STARTDATE AND CODE <> 'RESIGNED' ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Distance is measured from startdate but the cut-off is enddate, so the winner can lie
        /// after startdate. For example, with start 10 March, end 31 March and rows on 2 March (8
        /// days) and 12 March (2 days), the 12 March row is chosen; resigned rows are excluded.
        /// </summary>
        public virtual bool FindNearestOTFlag(string emp_no, DateTime startdate, DateTime enddate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);
            selectParam.Add(GetParamSyntax() + "ENDDATE", enddate);


            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND PAY_EFFECTIVE_DATE <= " + GetParamSyntax() + "ENDDATE AND CODE <> 'RESIGNED' ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Mirror of the on-or-before variant: only rows effective on or after startdate qualify,
        /// so it finds the earliest one from that day on. With rows on 1 and 15 March and startdate
        /// 10 March, the 15 March row is chosen.
        /// </summary>
        public virtual bool LoadNearestIncrementPayEffectivePlus(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);

            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PAY_EFFECTIVE_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND PAY_EFFECTIVE_DATE >= " + GetParamSyntax() + "STARTDATE ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Measures distance to PROGRESSION_DATE instead of PAY_EFFECTIVE_DATE and applies no date
        /// or code filter, so the nearest progression in either direction wins.
        /// </summary>
        public virtual bool LoadNearestIncrementProgressionPlus(string emp_no, DateTime startdate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "STARTDATE", startdate);

            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;

            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "STARTDATE, PROGRESSION_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Only rows whose CODE is one of the six join or rehire codes in the list and whose
        /// progression date is on or before enddate qualify. Distance is measured from enddate, so
        /// the chosen row is the latest such join or rehire up to that date.
        /// </summary>
        public virtual bool LoadNearestNewHireProgressionEffectivePlus(string emp_no, DateTime enddate)
        {
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", emp_no);
            selectParam.Add(GetParamSyntax() + "ENDDATE", enddate);


            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // The code list is literal SQL; a code spelled differently in the data, for example
            // with other letter case under a case-sensitive collation, is not matched.
            selectCommand.CommandText = "SELECT ABS(DATEDIFF(day, " + GetParamSyntax() + "ENDDATE, PROGRESSION_DATE)) AS DDIFF, " + this.GetEMP_PROSQuery() + " FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND PROGRESSION_DATE <= " + GetParamSyntax() + "ENDDATE AND CODE IN ('REJOIN', 'REJOINED', 'REHIRED', 'FJOIN', 'FSTART', 'REHIRE') ORDER BY DDIFF, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Returns only CAREERID, AWS_DATE and NEXT_AWS_DATE of the employee's latest row by pay
        /// effective date, ties going to the higher CAREERID.
        /// </summary>
        public virtual bool LoadTop1ByAWS_DATE(string EMP_NO, DateTime AWS_DATE)
        {
            var lorrerexlib = new PayrollCore.Lib.Library();
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
            selectParam.Add(GetParamSyntax() + "AWS_DATE", AWS_DATE);
            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // On a fresh DataSet this creates a three-column table, so other getters return their
            // defaults and other setters throw until a full load adds the missing columns.
            selectCommand.CommandText = "SELECT TOP 1 CAREERID,AWS_DATE,NEXT_AWS_DATE FROM EMP_PROS WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Selects only AWS_DATE and LAST_AWS_DATE for one CAREERID.
        /// </summary>
        public virtual bool LoadCareerByBonusDueCareerID(int CAREERID)
        {
            var lorrerexlib = new PayrollCore.Lib.Library();
            bool returnValue = false;
            Dictionary<string, Object> selectParam = new Dictionary<string, Object>();

            selectParam.Add(GetParamSyntax() + "CAREERID", CAREERID);

            System.Data.IDbCommand selectCommand = CreateParameters(selectParam);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            // CAREERID is not in this result, so on a table created by this load the CAREERID
            // getter returns 0.
            selectCommand.CommandText = "SELECT AWS_DATE,LAST_AWS_DATE FROM EMP_PROS WHERE CAREERID = " + GetParamSyntax() + "CAREERID;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            selectParam.Clear();

            return returnValue;
        }

        /// <summary>
        /// Writes the pending changes of the first table back in one DataAdapter.Update call. It
        /// builds only the commands that the row states call for, because Update needs a command
        /// for every kind of change present. Statement values come from param rather than from the
        /// rows. Pass 1 to replace the full update with the AWS date shift.
        /// </summary>
        public virtual void Save(int i = 0)
        {
            bool addNew = false;
            bool update = false;
            bool delete = false;

            try
            {

                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // Every row in the table is scanned, so one Added row anywhere is enough to
                    // attach the insert command.
                    foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
                    {
                        // Unchanged rows set no flag, and Update skips them.
                        switch (row.RowState)
                        {
                            case System.Data.DataRowState.Added:
                                addNew = true;
                                break;
                            case System.Data.DataRowState.Modified:
                                update = true;
                                break;
                            case System.Data.DataRowState.Deleted:
                                delete = true;
                                break;
                        }
                    }
                }

                // Gets a fresh adapter so that commands from an earlier load or Save are not
                // reused.
                dataAdapter = GetAdapter();

                if (addNew)
                {
                    // The insert text already contains the encrypted values built from param at
                    // this moment, so param must hold the intended values before Save is called.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = this.GetConnection();
                    dataAdapter.InsertCommand.Transaction = this.GetTransaction();
                }

                if (update)
                {
                    // A value of 1 selects the narrow update that touches only the three AWS date
                    // columns; any other value, including the default 0, rewrites every column in
                    // CreateUpdateCommand's list.
                    if (i == 1)
                        dataAdapter.UpdateCommand = UpdateFromBonusDue(param);
                    else
                        dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
                }

                if (delete)
                {
                    // The delete key comes from param's CAREERID, so that property must be set
                    // before a deleted row is saved.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = this.GetConnection();
                    dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
                }

                // Update runs the matching command for each changed row and, on success, accepts
                // the changes so those rows become Unchanged.
                dataAdapter.Update(dataSet);
                // Runs only after Update succeeds; param then holds the defaults rather than the
                // values just saved.
                this.InitializeParam();
            }
            catch (Exception e1)
            {
                // Every failure, including a missing first table or a null param entry, resurfaces
                // as a plain Exception whose message carries the original message; the original
                // exception is not attached as its inner exception.
                throw new Exception("Error found with details: \n\t" + e1.Message);
            }
        }

        /// <summary>
        /// A connection passed to the two-argument constructor or assigned to the public field
        /// wins; otherwise every command uses the base class's ActiveConnection.
        /// </summary>
        public System.Data.IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Null unless a transaction was given to a constructor or assigned to the public field.
        /// </summary>
        public System.Data.IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Marks the current row for deletion so Save issues a delete. A row added by AddNew and
        /// never saved is removed from the table outright instead, so Save sends nothing for it.
        /// Nothing happens when there is no current row.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Reports whether the current row is new, changed, deleted or unchanged; with no current
        /// row it reports Detached. It reads Tables[0], so a table must already exist.
        /// </summary>
        public System.Data.DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return System.Data.DataRowState.Detached;
            }
        }
        /// <summary>
        /// Counts rows through DefaultView, whose default filter hides deleted rows, so a row
        /// marked by DeleteCurrentRow no longer counts. It is 0 while no table exists.
        /// </summary>
        public int RowCount
        {
            get
            {
                int rowCount = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    rowCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowCount;
            }
        }
        /// <summary>
        /// Moves the cursor back to the first row of the default view, skipping deleted rows. With
        /// an empty view, currentRow and the enumerator both end up null and MoveNext returns
        /// false. It reads Tables[0], so a table must exist.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This first MoveNext positions the enumerator on row one, so the caller's
                    // next MoveNext call lands on the second row.
                    enumerator.MoveNext();
                    System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
                    currentRow = rowView.Row;
                }
            }
        }
        /// <summary>
        /// Advances to the next row in the view and makes it current. It returns false at the end
        /// or before any Rewind, and then leaves currentRow on the last row reached. A load
        /// followed by do { ... } while (MoveNext()) visits every row once.
        /// </summary>
        public bool MoveNext()
        {
            bool returnValue = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
                currentRow = rowView.Row;
                returnValue = true;
            }
            return returnValue;
        }

        public bool ClearDataSet()
        {
            bool returnValue = false;
            // DataSet.Clear removes the rows of every table but keeps the tables and their
            // columns, so later loads fill the same schema.
            dataSet.Clear();

            // Returns true only when the first table exists and is now empty. currentRow and the
            // enumerator are left unchanged, so run a load, Rewind or AddNew before reading
            // properties again.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// Returns the live DataSet, not a copy; changes made through it are what Save sends.
        /// </summary>
        public System.Data.DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }

        /// <summary>
        /// Builds the insert statement from param. Most values are passed as parameters, but each
        /// encrypted column is filled with the expression that DoEncryptDecrypt returns for the
        /// text of its param value when called with false, joined directly into the statement.
        /// </summary>
        protected System.Data.IDbCommand CreateInsertCommand(Dictionary<string, Object> param)
        {
            System.Data.IDbCommand returnCommand = CreateParameters(param);
            returnCommand.CommandType = System.Data.CommandType.Text;
            // The column list ends at COMPANYCODE, so EXTRA_SALARY1–12, the AWS dates, PRO_TYPE,
            // REF_SALARY, EMPLOYMENT_TYPE, PB_BONUS and NVCMAX are not written by inserts.
            returnCommand.CommandText = "INSERT INTO EMP_PROS(" +
                    "CAREERID, PAY_EFFECTIVE_DATE, CODE, PROGRESSION_DATE, COST_CENTRE, DEPARTMENT, JOBGRADE, CATEGORY, OCCUPATION, DIVISION, SECTION, GRADE, LEAVE_TYPE, OLD_SALARY, INCREMENT_AMT, NEW_SALARY, REASONS, REMARKS, NVC, NVCINCPERCENT, ANNUALINC, AIPERCENT, NVCACCUM, NVCPERCENT, NEXT_INCR_DATE, GROSS_PAY, SALARY_SCALE, HOLDER_INDICATOR, CONFIDENTIAL, SCALE_INDICATOR, MVP_INDICATOR, NEXT_INCR_VALUE, MKT_ADJ_INDICATOR, MAA_AMOUNT, INCRE_REVIEW_DATE, MVP, MVP2000, GROSS_WAGE, NEXT_INCR_PAY, MVP2000_INDICATOR, SALTYPE, PERCENTAMT, STEP, REV_NEW_SALARY, SVC, SVCTOTAL, CURRENCYCODE, EMP_NO, COMPANYCODE) VALUES (" +
                    GetParamSyntax() + "CAREERID, " + GetParamSyntax() + "PAY_EFFECTIVE_DATE, " + GetParamSyntax() +
                    "CODE, " + GetParamSyntax() + "PROGRESSION_DATE, " + GetParamSyntax() + "COST_CENTRE, " + GetParamSyntax() +
                    "DEPARTMENT, " + GetParamSyntax() + "JOBGRADE, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() +
                    "OCCUPATION, " + GetParamSyntax() + "DIVISION, " + GetParamSyntax() + "SECTION, " + GetParamSyntax() +
                    "GRADE, " + GetParamSyntax() + "LEAVE_TYPE, " +

                    DoEncryptDecrypt(param[GetParamSyntax() + "OLD_SALARY"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "INCREMENT_AMT"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "NEW_SALARY"].ToString(), false) + "," +

                    GetParamSyntax() + "REASONS, " + GetParamSyntax() + "REMARKS, " +

                    DoEncryptDecrypt(param[GetParamSyntax() + "NVC"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "NVCINCPERCENT"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "ANNUALINC"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "AIPERCENT"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "NVCACCUM"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "NVCPERCENT"].ToString(), false) + "," +

                    GetParamSyntax() + "NEXT_INCR_DATE, " +

                    DoEncryptDecrypt(param[GetParamSyntax() + "GROSS_PAY"].ToString(), false) + "," +
                    DoEncryptDecryptVarchar(param[GetParamSyntax() + "SALARY_SCALE"].ToString(), false) + "," +

                    GetParamSyntax() + "HOLDER_INDICATOR, " + GetParamSyntax() + "CONFIDENTIAL, " +
                    GetParamSyntax() + "SCALE_INDICATOR, " + GetParamSyntax() + "MVP_INDICATOR, " +
                    GetParamSyntax() + "NEXT_INCR_VALUE, " + GetParamSyntax() + "MKT_ADJ_INDICATOR, " +
                    GetParamSyntax() + "MAA_AMOUNT, " + GetParamSyntax() + "INCRE_REVIEW_DATE, " +
                    GetParamSyntax() + "MVP, " + GetParamSyntax() + "MVP2000, " + GetParamSyntax() +
                    "GROSS_WAGE, " + GetParamSyntax() + "NEXT_INCR_PAY, " + GetParamSyntax() +
                    "MVP2000_INDICATOR, " + GetParamSyntax() + "SALTYPE, " + GetParamSyntax() +
                    "PERCENTAMT, " + GetParamSyntax() + "STEP, " + GetParamSyntax() + "REV_NEW_SALARY, " +
                    GetParamSyntax() + "SVC, " + GetParamSyntax() + "SVCTOTAL, " + GetParamSyntax() +
                    "CURRENCYCODE, " + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "COMPANYCODE" +
                    ");";
            return returnCommand;
        }

        /// <summary>
        /// Rewrites every column that the insert writes, using the same mix of parameters and
        /// joined encrypted expressions. It targets the row whose CAREERID equals param's CAREERID.
        /// </summary>
        protected System.Data.IDbCommand CreateUpdateCommand(Dictionary<string, Object> param)
        {
            System.Data.IDbCommand returnCommand = CreateParameters(param);
            returnCommand.CommandType = System.Data.CommandType.Text;
            // That key comes from param, so the CAREERID property must have been set on this
            // instance before Save; a load alone leaves param's entry null or at its reset value.
            returnCommand.CommandText = "UPDATE EMP_PROS SET " +
                    "CAREERID=" + GetParamSyntax() + "CAREERID, PAY_EFFECTIVE_DATE=" + GetParamSyntax() + "PAY_EFFECTIVE_DATE, CODE=" + GetParamSyntax() + "CODE, " +
                    "PROGRESSION_DATE=" + GetParamSyntax() + "PROGRESSION_DATE, COST_CENTRE=" + GetParamSyntax() + "COST_CENTRE, DEPARTMENT=" + GetParamSyntax() +
                    "DEPARTMENT, JOBGRADE=" + GetParamSyntax() + "JOBGRADE, CATEGORY=" + GetParamSyntax() + "CATEGORY, OCCUPATION=" + GetParamSyntax() +
                    "OCCUPATION, DIVISION=" + GetParamSyntax() + "DIVISION, SECTION=" + GetParamSyntax() + "SECTION, GRADE=" + GetParamSyntax() +
                    "GRADE, LEAVE_TYPE=" + GetParamSyntax() + "LEAVE_TYPE," +

                    "OLD_SALARY =" + DoEncryptDecrypt(param[GetParamSyntax() + "OLD_SALARY"].ToString(), false) + "," +
                    "INCREMENT_AMT =" + DoEncryptDecrypt(param[GetParamSyntax() + "INCREMENT_AMT"].ToString(), false) + "," +
                    "NEW_SALARY =" + DoEncryptDecrypt(param[GetParamSyntax() + "NEW_SALARY"].ToString(), false) + "," +

                    "REASONS=" + GetParamSyntax() + "REASONS, REMARKS=" + GetParamSyntax() + "REMARKS," +

                    "NVC=" + DoEncryptDecrypt(param[GetParamSyntax() + "NVC"].ToString(), false) + "," +
                    "NVCINCPERCENT =" + DoEncryptDecrypt(param[GetParamSyntax() + "NVCINCPERCENT"].ToString(), false) + "," +
                    "ANNUALINC =" + DoEncryptDecrypt(param[GetParamSyntax() + "ANNUALINC"].ToString(), false) + "," +
                    "AIPERCENT =" + DoEncryptDecrypt(param[GetParamSyntax() + "AIPERCENT"].ToString(), false) + "," +
                    "NVCACCUM =" + DoEncryptDecrypt(param[GetParamSyntax() + "NVCACCUM"].ToString(), false) + "," +
                    "NVCPERCENT =" + DoEncryptDecrypt(param[GetParamSyntax() + "NVCPERCENT"].ToString(), false) + "," +

                    "NEXT_INCR_DATE=" + GetParamSyntax() + "NEXT_INCR_DATE," +

                    "GROSS_PAY=" + DoEncryptDecrypt(param[GetParamSyntax() + "GROSS_PAY"].ToString(), false) + "," +
                    "SALARY_SCALE=" + DoEncryptDecryptVarchar(param[GetParamSyntax() + "SALARY_SCALE"].ToString(), false) + "," +

                    "HOLDER_INDICATOR=" + GetParamSyntax() + "HOLDER_INDICATOR," +
                    "CONFIDENTIAL=" + GetParamSyntax() + "CONFIDENTIAL, " +
                    "SCALE_INDICATOR=" + GetParamSyntax() + "SCALE_INDICATOR, " +
                    "MVP_INDICATOR=" + GetParamSyntax() + "MVP_INDICATOR, " +
                    "NEXT_INCR_VALUE=" + GetParamSyntax() + "NEXT_INCR_VALUE, " +
                    "MKT_ADJ_INDICATOR=" + GetParamSyntax() + "MKT_ADJ_INDICATOR, " +
                    "MAA_AMOUNT=" + GetParamSyntax() + "MAA_AMOUNT, " +
                    "INCRE_REVIEW_DATE=" + GetParamSyntax() + "INCRE_REVIEW_DATE, " +
                    "MVP=" + GetParamSyntax() + "MVP, " +
                    "MVP2000=" + GetParamSyntax() + "MVP2000, " +
                    "GROSS_WAGE=" + GetParamSyntax() + "GROSS_WAGE, " +
                    "NEXT_INCR_PAY=" + GetParamSyntax() + "NEXT_INCR_PAY, " +
                    "MVP2000_INDICATOR=" + GetParamSyntax() + "MVP2000_INDICATOR, " +
                    "SALTYPE=" + GetParamSyntax() + "SALTYPE, " +
                    "PERCENTAMT=" + GetParamSyntax() + "PERCENTAMT, " +
                    "STEP=" + GetParamSyntax() + "STEP, " +
                    "REV_NEW_SALARY=" + GetParamSyntax() + "REV_NEW_SALARY, " +
                    "SVC=" + GetParamSyntax() + "SVC, " +
                    "SVCTOTAL=" + GetParamSyntax() + "SVCTOTAL, " +
                    "CURRENCYCODE=" + GetParamSyntax() + "CURRENCYCODE, " +
                    "EMP_NO=" + GetParamSyntax() + "EMP_NO, " +
                    "COMPANYCODE=" + GetParamSyntax() + "COMPANYCODE " +
                    "WHERE " +
                    "CAREERID=" + GetParamSyntax() + "CAREERID" +
                    ";";
            return returnCommand;
        }

        /// <summary>
        /// Deletes by the CAREERID held in param, not the one in the deleted row, so set CAREERID
        /// before calling Save for a deletion.
        /// </summary>
        protected System.Data.IDbCommand CreateDeleteCommand(Dictionary<string, Object> param)
        {
            System.Data.IDbCommand returnCommand = CreateParameters(param);
            returnCommand.CommandType = System.Data.CommandType.Text;
            returnCommand.CommandText = "DELETE FROM EMP_PROS WHERE " +
                    "CAREERID=" + GetParamSyntax() +
                    "CAREERID;";
            return returnCommand;
        }
        /// <summary>
        /// Shifts the stored AWS date into LAST_AWS_DATE and writes new AWS_DATE and NEXT_AWS_DATE
        /// values in one statement. Parameter names here carry a literal @ prefix instead of coming
        /// from GetParamSyntax.
        /// </summary>
        protected System.Data.IDbCommand UpdateFromBonusDue(Dictionary<string, Object> param)
        {
            System.Data.IDbCommand returnCommand = CreateParameters(param);
            returnCommand.CommandType = System.Data.CommandType.Text;
            // SQL Server evaluates each right-hand side against the row as it was before the
            // update, so LAST_AWS_DATE receives the old AWS_DATE, not the new one.
            returnCommand.CommandText = "UPDATE EMP_PROS \r\n" +
                                        " SET    LAST_AWS_DATE=AWS_DATE, AWS_DATE=@AWS_DATE,NEXT_AWS_DATE=@NEXT_AWS_DATE WHERE CAREERID=@CAREERID";
            return returnCommand;
        }
        #region Column Name Properties

        /// <summary>
        /// The getter unboxes an int; a DBNull cell, a missing column or a missing current row all
        /// give 0. The setter also fills param's CAREERID, which the update and delete statements
        /// use as their key.
        /// </summary>
        public virtual int CAREERID
        {
            get
            {
                try
                {
                    return (int)currentRow["CAREERID"];
                }
                catch
                {
                    return default(int);
                }
            }
            set
            {
                // Each setter writes the row first, so with no current row it throws before param
                // is touched; the same holds for every property below.
                currentRow["CAREERID"] = value;
                param[GetParamSyntax() + "CAREERID"] = value;
            }
        }

        /// <summary>
        /// Reads return 1 January 1900 when the cell is empty or absent, the same date that
        /// InitializeParam stores in param.
        /// </summary>
        public virtual DateTime PAY_EFFECTIVE_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["PAY_EFFECTIVE_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["PAY_EFFECTIVE_DATE"] = value;
                param[GetParamSyntax() + "PAY_EFFECTIVE_DATE"] = value;
            }
        }

        /// <summary>
        /// CODE values such as 'RESIGNED', 'DBTRANS' or the rehire codes drive the filters of
        /// several loads. A DBNull cell makes the string cast throw, so it reads as an empty
        /// string.
        /// </summary>
        public virtual string CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CODE"] = value;
                param[GetParamSyntax() + "CODE"] = value;
            }
        }

        /// <summary>
        /// Column that LoadByKey(string), LoadByKeyNPLLCheck, LoadByKeyProgressionDate and the
        /// progression-based nearest loads sort or filter on; it falls back to 1 January 1900.
        /// </summary>
        public virtual DateTime PROGRESSION_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["PROGRESSION_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["PROGRESSION_DATE"] = value;
                param[GetParamSyntax() + "PROGRESSION_DATE"] = value;
            }
        }

        /// <summary>
        /// Plain text column that insert and update pass as a parameter; an empty or absent cell
        /// reads as an empty string.
        /// </summary>
        public virtual string COST_CENTRE
        {
            get
            {
                try
                {
                    return (string)currentRow["COST_CENTRE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["COST_CENTRE"] = value;
                param[GetParamSyntax() + "COST_CENTRE"] = value;
            }
        }

        /// <summary>
        /// Like the other plain text columns, it is sent as a parameter, and an empty string is
        /// what InitializeParam stores.
        /// </summary>
        public virtual string DEPARTMENT
        {
            get
            {
                try
                {
                    return (string)currentRow["DEPARTMENT"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DEPARTMENT"] = value;
                param[GetParamSyntax() + "DEPARTMENT"] = value;
            }
        }

        public virtual string JOBGRADE
        {
            get
            {
                try
                {
                    return (string)currentRow["JOBGRADE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["JOBGRADE"] = value;
                param[GetParamSyntax() + "JOBGRADE"] = value;
            }
        }

        public virtual string CATEGORY
        {
            get
            {
                try
                {
                    return (string)currentRow["CATEGORY"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CATEGORY"] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
            }
        }

        public virtual string OCCUPATION
        {
            get
            {
                try
                {
                    return (string)currentRow["OCCUPATION"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OCCUPATION"] = value;
                param[GetParamSyntax() + "OCCUPATION"] = value;
            }
        }

        public virtual string DIVISION
        {
            get
            {
                try
                {
                    return (string)currentRow["DIVISION"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DIVISION"] = value;
                param[GetParamSyntax() + "DIVISION"] = value;
            }
        }

        public virtual string SECTION
        {
            get
            {
                try
                {
                    return (string)currentRow["SECTION"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["SECTION"] = value;
                param[GetParamSyntax() + "SECTION"] = value;
            }
        }

        public virtual string GRADE
        {
            get
            {
                try
                {
                    return (string)currentRow["GRADE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["GRADE"] = value;
                param[GetParamSyntax() + "GRADE"] = value;
            }
        }

        /// <summary>
        /// Plain text column, written as a parameter by insert and update.
        /// </summary>
        public virtual string LEAVE_TYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["LEAVE_TYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["LEAVE_TYPE"] = value;
                param[GetParamSyntax() + "LEAVE_TYPE"] = value;
            }
        }

        /// <summary>
        /// Unboxing to double succeeds only when the cell holds a double, so a cell of another
        /// numeric type reads as 0, as DBNull does. On save, the text of the param value is passed
        /// to DoEncryptDecrypt and the returned expression is joined into the statement.
        /// </summary>
        public virtual double OLD_SALARY
        {
            get
            {
                try
                {
                    return (double)currentRow["OLD_SALARY"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["OLD_SALARY"] = value;
                param[GetParamSyntax() + "OLD_SALARY"] = value;
            }
        }

        /// <summary>
        /// Encrypted on write like OLD_SALARY; no code here derives it from OLD_SALARY or
        /// NEW_SALARY, so each of the three is stored as set.
        /// </summary>
        public virtual double INCREMENT_AMT
        {
            get
            {
                try
                {
                    return (double)currentRow["INCREMENT_AMT"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["INCREMENT_AMT"] = value;
                param[GetParamSyntax() + "INCREMENT_AMT"] = value;
            }
        }

        /// <summary>
        /// Last entry of the encrypted select list, so it is the final column of every full load's
        /// result.
        /// </summary>
        public virtual double NEW_SALARY
        {
            get
            {
                try
                {
                    return (double)currentRow["NEW_SALARY"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NEW_SALARY"] = value;
                param[GetParamSyntax() + "NEW_SALARY"] = value;
            }
        }

        /// <summary>
        /// Plain text column, written as a parameter; empty when unset.
        /// </summary>
        public virtual string REASONS
        {
            get
            {
                try
                {
                    return (string)currentRow["REASONS"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["REASONS"] = value;
                param[GetParamSyntax() + "REASONS"] = value;
            }
        }

        public virtual string REMARKS
        {
            get
            {
                try
                {
                    return (string)currentRow["REMARKS"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["REMARKS"] = value;
                param[GetParamSyntax() + "REMARKS"] = value;
            }
        }

        /// <summary>
        /// Selected through DoEncryptDecrypt and written through it by insert and update.
        /// </summary>
        public virtual double NVC
        {
            get
            {
                try
                {
                    return (double)currentRow["NVC"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NVC"] = value;
                param[GetParamSyntax() + "NVC"] = value;
            }
        }

        /// <summary>
        /// Written through DoEncryptDecrypt by insert and update, with the text of the param value
        /// as input.
        /// </summary>
        public virtual double NVCINCPERCENT
        {
            get
            {
                try
                {
                    return (double)currentRow["NVCINCPERCENT"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NVCINCPERCENT"] = value;
                param[GetParamSyntax() + "NVCINCPERCENT"] = value;
            }
        }

        public virtual double ANNUALINC
        {
            get
            {
                try
                {
                    return (double)currentRow["ANNUALINC"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["ANNUALINC"] = value;
                param[GetParamSyntax() + "ANNUALINC"] = value;
            }
        }

        public virtual double AIPERCENT
        {
            get
            {
                try
                {
                    return (double)currentRow["AIPERCENT"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["AIPERCENT"] = value;
                param[GetParamSyntax() + "AIPERCENT"] = value;
            }
        }

        public virtual double NVCACCUM
        {
            get
            {
                try
                {
                    return (double)currentRow["NVCACCUM"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NVCACCUM"] = value;
                param[GetParamSyntax() + "NVCACCUM"] = value;
            }
        }

        /// <summary>
        /// Selected through DoEncryptDecrypt by every full load. No insert or update here writes it
        /// and the constructor registers no param key for it, so the setter adds one through the
        /// indexer.
        /// </summary>
        public virtual double NVCMAX
        {
            get
            {
                try
                {
                    return (double)currentRow["NVCMAX"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NVCMAX"] = value;
                param[GetParamSyntax() + "NVCMAX"] = value;
            }
        }

        public virtual double NVCPERCENT
        {
            get
            {
                try
                {
                    return (double)currentRow["NVCPERCENT"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NVCPERCENT"] = value;
                param[GetParamSyntax() + "NVCPERCENT"] = value;
            }
        }

        /// <summary>
        /// Plain date parameter on save; reads fall back to 1 January 1900.
        /// </summary>
        public virtual DateTime NEXT_INCR_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["NEXT_INCR_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["NEXT_INCR_DATE"] = value;
                param[GetParamSyntax() + "NEXT_INCR_DATE"] = value;
            }
        }

        /// <summary>
        /// First of the encrypted select columns and encrypted again on insert and update.
        /// </summary>
        public virtual double GROSS_PAY
        {
            get
            {
                try
                {
                    return (double)currentRow["GROSS_PAY"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["GROSS_PAY"] = value;
                param[GetParamSyntax() + "GROSS_PAY"] = value;
            }
        }

        /// <summary>
        /// Text column that goes through the varchar variant of DoEncryptDecrypt, both in the
        /// select list and in insert and update.
        /// </summary>
        public virtual string SALARY_SCALE
        {
            get
            {
                try
                {
                    return (string)currentRow["SALARY_SCALE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["SALARY_SCALE"] = value;
                param[GetParamSyntax() + "SALARY_SCALE"] = value;
            }
        }

        public virtual string HOLDER_INDICATOR
        {
            get
            {
                try
                {
                    return (string)currentRow["HOLDER_INDICATOR"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["HOLDER_INDICATOR"] = value;
                param[GetParamSyntax() + "HOLDER_INDICATOR"] = value;
            }
        }

        public virtual string CONFIDENTIAL
        {
            get
            {
                try
                {
                    return (string)currentRow["CONFIDENTIAL"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CONFIDENTIAL"] = value;
                param[GetParamSyntax() + "CONFIDENTIAL"] = value;
            }
        }

        public virtual string SCALE_INDICATOR
        {
            get
            {
                try
                {
                    return (string)currentRow["SCALE_INDICATOR"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["SCALE_INDICATOR"] = value;
                param[GetParamSyntax() + "SCALE_INDICATOR"] = value;
            }
        }

        public virtual string MVP_INDICATOR
        {
            get
            {
                try
                {
                    return (string)currentRow["MVP_INDICATOR"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["MVP_INDICATOR"] = value;
                param[GetParamSyntax() + "MVP_INDICATOR"] = value;
            }
        }

        /// <summary>
        /// Numeric but stored and written as an ordinary parameter, not encrypted.
        /// </summary>
        public virtual double NEXT_INCR_VALUE
        {
            get
            {
                try
                {
                    return (double)currentRow["NEXT_INCR_VALUE"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NEXT_INCR_VALUE"] = value;
                param[GetParamSyntax() + "NEXT_INCR_VALUE"] = value;
            }
        }

        public virtual string MKT_ADJ_INDICATOR
        {
            get
            {
                try
                {
                    return (string)currentRow["MKT_ADJ_INDICATOR"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["MKT_ADJ_INDICATOR"] = value;
                param[GetParamSyntax() + "MKT_ADJ_INDICATOR"] = value;
            }
        }

        public virtual double MAA_AMOUNT
        {
            get
            {
                try
                {
                    return (double)currentRow["MAA_AMOUNT"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["MAA_AMOUNT"] = value;
                param[GetParamSyntax() + "MAA_AMOUNT"] = value;
            }
        }

        /// <summary>
        /// Plain date parameter on save; an empty cell reads as 1 January 1900.
        /// </summary>
        public virtual DateTime INCRE_REVIEW_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["INCRE_REVIEW_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["INCRE_REVIEW_DATE"] = value;
                param[GetParamSyntax() + "INCRE_REVIEW_DATE"] = value;
            }
        }

        public virtual double MVP
        {
            get
            {
                try
                {
                    return (double)currentRow["MVP"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["MVP"] = value;
                param[GetParamSyntax() + "MVP"] = value;
            }
        }

        public virtual double MVP2000
        {
            get
            {
                try
                {
                    return (double)currentRow["MVP2000"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["MVP2000"] = value;
                param[GetParamSyntax() + "MVP2000"] = value;
            }
        }

        public virtual double GROSS_WAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["GROSS_WAGE"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["GROSS_WAGE"] = value;
                param[GetParamSyntax() + "GROSS_WAGE"] = value;
            }
        }

        public virtual double NEXT_INCR_PAY
        {
            get
            {
                try
                {
                    return (double)currentRow["NEXT_INCR_PAY"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["NEXT_INCR_PAY"] = value;
                param[GetParamSyntax() + "NEXT_INCR_PAY"] = value;
            }
        }

        public virtual string MVP2000_INDICATOR
        {
            get
            {
                try
                {
                    return (string)currentRow["MVP2000_INDICATOR"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["MVP2000_INDICATOR"] = value;
                param[GetParamSyntax() + "MVP2000_INDICATOR"] = value;
            }
        }

        public virtual string SALTYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["SALTYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["SALTYPE"] = value;
                param[GetParamSyntax() + "SALTYPE"] = value;
            }
        }

        /// <summary>
        /// An empty cell is replaced by 100 before it is read, so the getter returns 100 and also
        /// changes the row: an Unchanged row becomes Modified and the next Save issues an update
        /// for it.
        /// </summary>
        public virtual double PERCENTAMT
        {
            get
            {
                try
                {
                    // A DataRow cell holding no value returns DBNull, whose text is empty, so it
                    // is the ToString test that triggers the replacement.
                    if (currentRow["PERCENTAMT"] == null || currentRow["PERCENTAMT"].ToString() == "")
                        currentRow["PERCENTAMT"] = 100;

                    // The cast then depends on the column type: if the stored 100 is not a double,
                    // the catch returns 0.
                    return (double)currentRow["PERCENTAMT"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["PERCENTAMT"] = value;
                param[GetParamSyntax() + "PERCENTAMT"] = value;
            }
        }

        /// <summary>
        /// Read as an int, so a cell of any other numeric type reads as 0.
        /// </summary>
        public virtual int STEP
        {
            get
            {
                try
                {
                    return (int)currentRow["STEP"];
                }
                catch
                {
                    return default(int);
                }
            }
            set
            {
                currentRow["STEP"] = value;
                param[GetParamSyntax() + "STEP"] = value;
            }
        }

        public virtual double REV_NEW_SALARY
        {
            get
            {
                try
                {
                    return (double)currentRow["REV_NEW_SALARY"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["REV_NEW_SALARY"] = value;
                param[GetParamSyntax() + "REV_NEW_SALARY"] = value;
            }
        }

        public virtual double SVC
        {
            get
            {
                try
                {
                    return (double)currentRow["SVC"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["SVC"] = value;
                param[GetParamSyntax() + "SVC"] = value;
            }
        }

        public virtual double SVCTOTAL
        {
            get
            {
                try
                {
                    return (double)currentRow["SVCTOTAL"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["SVCTOTAL"] = value;
                param[GetParamSyntax() + "SVCTOTAL"] = value;
            }
        }

        public virtual string CURRENCYCODE
        {
            get
            {
                try
                {
                    return (string)currentRow["CURRENCYCODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CURRENCYCODE"] = value;
                param[GetParamSyntax() + "CURRENCYCODE"] = value;
            }
        }

        /// <summary>
        /// The setter changes only the row and param; the loads take the employee number as an
        /// argument instead.
        /// </summary>
        public virtual string EMP_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["EMP_NO"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EMP_NO"] = value;
                param[GetParamSyntax() + "EMP_NO"] = value;
            }
        }

        /// <summary>
        /// Last column of both the insert and the update lists.
        /// </summary>
        public virtual string COMPANYCODE
        {
            get
            {
                try
                {
                    return (string)currentRow["COMPANYCODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["COMPANYCODE"] = value;
                param[GetParamSyntax() + "COMPANYCODE"] = value;
            }
        }
        /// <summary>
        /// Present in the result only when CustomizeCompany selects the first extra-column branch;
        /// otherwise the getter falls back to empty. Insert and update do not write it.
        /// </summary>
        public virtual string EMPLOYMENT_TYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["EMPLOYMENT_TYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EMPLOYMENT_TYPE"] = value;
                param[GetParamSyntax() + "EMPLOYMENT_TYPE"] = value;
            }
        }

        /// <summary>
        /// Comes from the same company branch as EMPLOYMENT_TYPE and, like it, is not written by
        /// insert or update.
        /// </summary>
        public virtual decimal PB_BONUS
        {
            get
            {
                try
                {
                    // Convert.ToDecimal accepts any numeric type or numeric text; DBNull or a
                    // missing column throws and the catch returns zero.
                    return Convert.ToDecimal(currentRow["PB_BONUS"]);
                }
                catch
                {
                    return decimal.Zero;
                }
            }
            set
            {
                currentRow["PB_BONUS"] = value;
                param[GetParamSyntax() + "PB_BONUS"] = value;
            }
        }

        /// <summary>
        /// The twelve EXTRA_SALARY columns are selected through DoEncryptDecrypt but are not in the
        /// insert or update column lists, so values set here reach only the row and param.
        /// </summary>
        public virtual double EXTRA_SALARY1
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY1"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY1"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY1"] = value;
            }
        }

        public virtual double EXTRA_SALARY2
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY2"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY2"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY2"] = value;
            }
        }

        public virtual double EXTRA_SALARY3
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY3"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY3"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY3"] = value;
            }
        }

        public virtual double EXTRA_SALARY4
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY4"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY4"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY4"] = value;
            }
        }

        public virtual double EXTRA_SALARY5
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY5"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY5"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY5"] = value;
            }
        }

        public virtual double EXTRA_SALARY6
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY6"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY6"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY6"] = value;
            }
        }

        public virtual double EXTRA_SALARY7
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY7"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY7"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY7"] = value;
            }
        }

        public virtual double EXTRA_SALARY8
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY8"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY8"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY8"] = value;
            }
        }

        public virtual double EXTRA_SALARY9
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY9"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY9"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY9"] = value;
            }
        }

        public virtual double EXTRA_SALARY10
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY10"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY10"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY10"] = value;
            }
        }

        public virtual double EXTRA_SALARY11
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY11"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY11"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY11"] = value;
            }
        }

        /// <summary>
        /// Last of the twelve EXTRA_SALARY columns; it follows the same rules as EXTRA_SALARY1.
        /// </summary>
        public virtual double EXTRA_SALARY12
        {
            get
            {
                try
                {
                    return (double)currentRow["EXTRA_SALARY12"];
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["EXTRA_SALARY12"] = value;
                param[GetParamSyntax() + "EXTRA_SALARY12"] = value;
            }
        }



        /// <summary>
        /// Full loads select it only in the first company branch, while LoadTop1ByAWS_DATE and
        /// LoadCareerByBonusDueCareerID always do. Save(1) writes it from param.
        /// </summary>
        public virtual DateTime AWS_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["AWS_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["AWS_DATE"] = value;
                param[GetParamSyntax() + "AWS_DATE"] = value;
            }
        }

        /// <summary>
        /// Written only by the Save(1) path; the full update does not touch it.
        /// </summary>
        public virtual DateTime NEXT_AWS_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["NEXT_AWS_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["NEXT_AWS_DATE"] = value;
                param[GetParamSyntax() + "NEXT_AWS_DATE"] = value;
            }
        }

        /// <summary>
        /// Empty-string default; selected only in the first company branch and not written by
        /// insert or update.
        /// </summary>
        public virtual string PRO_TYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["PRO_TYPE"];
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                currentRow["PRO_TYPE"] = value;
                param[GetParamSyntax() + "PRO_TYPE"] = value;
            }
        }

        /// <summary>
        /// Not part of the full column list; only LoadCareerByBonusDueCareerID reads it.
        /// UpdateFromBonusDue sets it on the server from the old AWS_DATE, not from param.
        /// </summary>
        public virtual DateTime LAST_AWS_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["LAST_AWS_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["LAST_AWS_DATE"] = value;
                param[GetParamSyntax() + "LAST_AWS_DATE"] = value;
            }
        }

        /// <summary>
        /// Selected only in the second company branch of GetEMP_PROSQuery and not written by insert
        /// or update.
        /// </summary>
        public virtual double REF_SALARY
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["REF_SALARY"]);
                }
                catch
                {
                    return default(double);
                }
            }
            set
            {
                currentRow["REF_SALARY"] = value;
                param[GetParamSyntax() + "REF_SALARY"] = value;
            }
        }
        #endregion
    }
}
