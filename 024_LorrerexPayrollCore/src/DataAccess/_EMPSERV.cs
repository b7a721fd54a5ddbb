/*
 * Keeps an in-memory DataSet of EMPSERV rows and looks them up by employee number and period
 * through parameterised SELECTs. Each lookup returns a different set of columns. Every load adds
 * its rows to the one shared dataSet and points currentRow at the first row it read. Rewind and
 * MoveNext walk the table's default view, and the typed column properties read and write whichever
 * row is current. Each property setter writes to the row and also to the param dictionary, which
 * the constructor seeds with every parameter key and InitializeParam resets to defaults. A
 * separate group of properties near the end holds plain values that have no link to any row.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;


namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Relies on its base class for GetParamSyntax, CreateParameters, GetAdapter, GetCommand and
	/// ActiveConnection. Every parameter name here is GetParamSyntax() followed by a column name.
	/// </summary>
	public class _EMPSERV : Lorrerex.PayrollCore.Connection.myDBConnect
    {
        #region gazes
        #region Column Names
        /// <summary>
        /// Holds column names as constants so callers can index rows without string literals. It
        /// covers only some of the keys that the constructor puts in param.
        /// </summary>
        public class ColumnNames
        {
            public const string EMP_NO = "EMP_NO";
            public const string PAYMENT_DATE = "PAYMENT_DATE";
            public const string NEW_SALARY = "NEW_SALARY";
            public const string OLD_SALARY = "OLD_SALARY";
            public const string OLD_EMPLOYMENT_TYPE = "OLD_EMPLOYMENT_TYPE";
            public const string EMPLOYMENT_TYPE = "EMPLOYMENT_TYPE";
            public const string DEPARTMENT = "DEPARTMENT";
            public const string COST_CENTRE = "COST_CENTRE";
            public const string COMPANY = "COMPANY";
            public const string GRADE = "GRADE";
            public const string CATEGORY = "CATEGORY";
            public const string OCCUPATION = "OCCUPATION";
        }
        #endregion

        #region Private members

        private const string _table = "EMPSERV";
        private const string _key = "ID";
        /// <summary>
        /// Backing fields for the plain properties at the end of the class. Loads, setters and
        /// param never read or write them, and they start as empty strings, 0 or DateTime.MinValue.
        /// </summary>
        private int? _id;
        private string _empNo = string.Empty;
        private string _period = string.Empty;
        private double _bonus = 0;
        private DateTime _dob = DateTime.MinValue;
        private string _fund_levy = string.Empty;
        private DateTime _prApprovedDate = DateTime.MinValue;
        #endregion
        #endregion
        /// <summary>
        /// Public and settable at any time. GetTransaction returns it unchanged, so while it is
        /// null the commands run without a transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by every load and by AddNew, so it always holds the adapter from the most
        /// recent fill.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When this is non-null, GetConnection returns it instead of the inherited
        /// ActiveConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// WHERE 1=0 matches no rows. Filling with this query therefore gives Tables[0] the full
        /// EMPSERV column set and zero rows, which is how AddNew uses it.
        /// </summary>
        private string SelectSQL = "SELECT * FROM EMPSERV WHERE 1=0";
        /// <summary>
        /// The row that every column property reads and writes. It is null until a load or AddNew
        /// runs; while it is null the getters return their fallbacks and the setters throw.
        /// </summary>
        private System.Data.DataRow currentRow = null;
        /// <summary>
        /// Created by Rewind over the default view and advanced by MoveNext. It stays null when the
        /// view was empty at the last Rewind, and then MoveNext returns false.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Shared by all loads. Rows that Fill adds stay in the first table until ClearDataSet
        /// runs.
        /// </summary>
        protected System.Data.DataSet dataSet = new DataSet();

        /// <summary>
        /// Keys are the parameter prefix plus a column name. The setters copy values into it, but
        /// the loads do not, so after a load it still holds whatever was last set or initialised.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Sets only the transaction. GetConnection then falls back to ActiveConnection, and
        /// ADO.NET requires a command's transaction to belong to the connection it runs on.
        /// </summary>
        public _EMPSERV(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so param is seeded before either field is
        /// assigned.
        /// </summary>
        public _EMPSERV(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }


        /// <summary>
        /// 创建 <see cref="_EMPSERV"/> 类的新实例。
        /// </summary>
		public _EMPSERV()
        {
            // Dictionary.Add throws on a duplicate key, so each name appears once. Every value
            // starts as null until InitializeParam or a setter replaces it.
            param.Add(GetParamSyntax() + "EMP_NO", null);
            param.Add(GetParamSyntax() + "NEW_SALARY", null);
            param.Add(GetParamSyntax() + "EMP_STATUS", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "AGE", null);
            param.Add(GetParamSyntax() + "LEN_OF_SVS_YRS", null);
            param.Add(GetParamSyntax() + "LEN_OF_SVS_MTH", null);
            param.Add(GetParamSyntax() + "OLD_SALARY", null);
            param.Add(GetParamSyntax() + "INCREMENT_SALARY", null);
            param.Add(GetParamSyntax() + "EFFECTIVE_DATE", null);
            param.Add(GetParamSyntax() + "PAYMENT_DATE", null);
            param.Add(GetParamSyntax() + "COST_CENTRE", null);
            param.Add(GetParamSyntax() + "SECTION", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DIVISION", null);
            param.Add(GetParamSyntax() + "DEPARTMENT", null);
            param.Add(GetParamSyntax() + "OCCUPATION", null);
            param.Add(GetParamSyntax() + "NVCAMT", null);
            param.Add(GetParamSyntax() + "ANNUALINC", null);
            param.Add(GetParamSyntax() + "AIPERCENT", null);
            param.Add(GetParamSyntax() + "NVCPERCENT", null);
            param.Add(GetParamSyntax() + "NVCACCUM", null);
            param.Add(GetParamSyntax() + "NVCMAX", null);
            param.Add(GetParamSyntax() + "COMPANY", null);
            param.Add(GetParamSyntax() + "GROSS_WAGE", null);
            param.Add(GetParamSyntax() + "SVC", null);
            param.Add(GetParamSyntax() + "SVCTOTAL", null);
            param.Add(GetParamSyntax() + "GRADE", null);
            param.Add(GetParamSyntax() + "JOB_GRADE", null);
            param.Add(GetParamSyntax() + "LAST_SALARY", null);
            param.Add(GetParamSyntax() + "LAST_INCREMENT", null);
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "OLD_DIVISION", null);
            param.Add(GetParamSyntax() + "OLD_CATEGORY", null);
            param.Add(GetParamSyntax() + "OLD_DEPARTMENT", null);
            param.Add(GetParamSyntax() + "OLD_COMPANY", null);
            param.Add(GetParamSyntax() + "OLD_SECTION", null);
            param.Add(GetParamSyntax() + "OLD_COST_CENTRE", null);
            param.Add(GetParamSyntax() + "OLD_PROGRESSION", null);
            param.Add(GetParamSyntax() + "OLD_SCALE", null);
            param.Add(GetParamSyntax() + "OLD_OCCUPATION", null);
            param.Add(GetParamSyntax() + "OLD_GRADE", null);
            param.Add(GetParamSyntax() + "OLD_JOBGRADE", null);
            param.Add(GetParamSyntax() + "USERID", null);
            param.Add(GetParamSyntax() + "REJOIN_CREATION_DATE", null);
            param.Add(GetParamSyntax() + "NEWHIRE_CREATION_DATE", null);
            param.Add(GetParamSyntax() + "RESIGN_CREATION_DATE", null);
            param.Add(GetParamSyntax() + "id", null);
            param.Add(GetParamSyntax() + "EMPLOYMENT_TYPE", null);
            param.Add(GetParamSyntax() + "OLD_EMPLOYMENT_TYPE", null);

        }

        /// <summary>
        /// Initialize all the Parameters with their default values during Insert, Update and Delete operations
        /// </summary>
        public virtual void InitializeParam()
        {
            // Uses the indexer rather than Add, so it overwrites the keys the constructor created
            // instead of failing on them. Text keys become "", numeric keys 0, and date keys 1
            // January 1900.
            param[GetParamSyntax() + "EMP_NO"] = "";
            param[GetParamSyntax() + "NEW_SALARY"] = 0;
            param[GetParamSyntax() + "EMP_STATUS"] = "";
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "AGE"] = 0;
            param[GetParamSyntax() + "LEN_OF_SVS_YRS"] = 0;
            param[GetParamSyntax() + "LEN_OF_SVS_MTH"] = 0;
            param[GetParamSyntax() + "OLD_SALARY"] = 0;
            param[GetParamSyntax() + "INCREMENT_SALARY"] = 0;
            param[GetParamSyntax() + "EFFECTIVE_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "PAYMENT_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "COST_CENTRE"] = "";
            param[GetParamSyntax() + "SECTION"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DIVISION"] = "";
            param[GetParamSyntax() + "DEPARTMENT"] = "";
            param[GetParamSyntax() + "OCCUPATION"] = "";
            param[GetParamSyntax() + "NVCAMT"] = 0;
            param[GetParamSyntax() + "ANNUALINC"] = 0;
            param[GetParamSyntax() + "AIPERCENT"] = 0;
            param[GetParamSyntax() + "NVCPERCENT"] = 0;
            param[GetParamSyntax() + "NVCACCUM"] = 0;
            param[GetParamSyntax() + "NVCMAX"] = 0;
            param[GetParamSyntax() + "COMPANY"] = "";
            param[GetParamSyntax() + "GROSS_WAGE"] = 0;
            param[GetParamSyntax() + "SVC"] = 0;
            param[GetParamSyntax() + "SVCTOTAL"] = 0;
            param[GetParamSyntax() + "GRADE"] = 0;
            param[GetParamSyntax() + "JOB_GRADE"] = 0;
            param[GetParamSyntax() + "LAST_SALARY"] = 0;
            param[GetParamSyntax() + "LAST_INCREMENT"] = 0;
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "OLD_DIVISION"] = "";
            param[GetParamSyntax() + "OLD_CATEGORY"] = "";
            param[GetParamSyntax() + "OLD_DEPARTMENT"] = "";
            param[GetParamSyntax() + "OLD_COMPANY"] = "";
            param[GetParamSyntax() + "OLD_SECTION"] = "";
            param[GetParamSyntax() + "OLD_COST_CENTRE"] = "";
            param[GetParamSyntax() + "OLD_PROGRESSION"] = "";
            param[GetParamSyntax() + "OLD_SCALE"] = "";
            param[GetParamSyntax() + "OLD_OCCUPATION"] = "";
            param[GetParamSyntax() + "OLD_GRADE"] = "";
            param[GetParamSyntax() + "OLD_JOBGRADE"] = "";
            param[GetParamSyntax() + "USERID"] = "";
            param[GetParamSyntax() + "REJOIN_CREATION_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "NEWHIRE_CREATION_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "RESIGN_CREATION_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "id"] = 0;
            param[GetParamSyntax() + "EMPLOYMENT_TYPE"] = 0;
            param[GetParamSyntax() + "OLD_EMPLOYMENT_TYPE"] = 0;
        }

        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string OLD_EMPLOYMENT_TYPE
        {
            get
            {
                try
                {
                    // Any failure is caught and gives "". That includes a null currentRow, a
                    // column missing from the last SELECT, DBNull, and a value that is not a
                    // string.
                    return (string)currentRow["OLD_EMPLOYMENT_TYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Unlike the getter, this has no try, so currentRow must be set. Writing to an
                // Unchanged row makes it Modified, while an Added row stays Added.
                currentRow["OLD_EMPLOYMENT_TYPE"] = value;
                param[GetParamSyntax() + "OLD_EMPLOYMENT_TYPE"] = value;
            }
        }
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string EMPLOYMENT_TYPE
        {
            get
            {
                try
                {
                    // Only LoadEmploymentType and the three-argument LoadByKey called with
                    // "LORREVEX" select this column. Rows from other loads leave it missing or
                    // DBNull, and the getter then returns "".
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
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual DateTime PAYMENT_DATE
        {
            get
            {
                try
                {
                    // The unbox needs a real DateTime. DBNull, a missing column or a null row
                    // falls back to 1 January 1900, the same date InitializeParam puts in the
                    // parameter.
                    return (DateTime)currentRow["PAYMENT_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                // The row is written before param. If that write throws, because there is no row
                // or no such column, param keeps its old value.
                currentRow["PAYMENT_DATE"] = value;
                param[GetParamSyntax() + "PAYMENT_DATE"] = value;
            }
        }
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string EMP_NO
        {
            get
            {
                try
                {
                    // None of the load queries selects EMP_NO. A value here therefore comes from a
                    // row made by AddNew or from this setter; otherwise the getter falls back to
                    // "".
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
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual double OLD_SALARY
        {
            get
            {
                try
                {
                    // The value must unbox exactly as double, so a decimal, a float or DBNull
                    // lands in the catch and returns 0. In the load queries this column comes from
                    // a DoEncryptDecrypt expression, and the getter finds it only if that result
                    // column is named OLD_SALARY.
                    return (double)currentRow["OLD_SALARY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["OLD_SALARY"] = value;
                param[GetParamSyntax() + "OLD_SALARY"] = value;
            }
        }
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual double NEW_SALARY
        {
            get
            {
                try
                {
                    // Follows the same exact-double rule as OLD_SALARY. For example, a boxed
                    // decimal 2500.00 returns 0, not 2500.
                    return (double)currentRow["NEW_SALARY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NEW_SALARY"] = value;
                param[GetParamSyntax() + "NEW_SALARY"] = value;
            }
        }
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string DEPARTMENT
        {
            get
            {
                try
                {
                    // Only the three-argument LoadByKey selects this column. After the other loads
                    // the value is missing or DBNull, and the getter returns "".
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
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string COST_CENTRE
        {
            get
            {
                try
                {
                    // Like DEPARTMENT, this is filled only by the three-argument LoadByKey.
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
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string COMPANY
        {
            get
            {
                try
                {
                    // Returns "" when the current row came from a load that does not list COMPANY.
                    return (string)currentRow["COMPANY"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["COMPANY"] = value;
                param[GetParamSyntax() + "COMPANY"] = value;
            }
        }
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string GRADE
        {
            get
            {
                try
                {
                    // The getter casts to string, so a numeric GRADE value is caught and comes
                    // back as "".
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
        /// Retrieve the Value and update the param for parsing
        /// </summary>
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
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string OCCUPATION
        {
            get
            {
                try
                {
                    // Falls back to "" in the same cases as the other text columns.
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

        /// <summary>
        /// Loads salary and payment date for one employee and period. It returns true when
        /// this fill reads at least one row; rows from earlier loads stay in Tables[0].
        /// </summary>
        public virtual bool LoadByKey(string EMPNO, string PERIOD)
        {
            // If the query reads no rows, result stays false and currentRow and the enumerator
            // keep whatever they held before.
            bool result = false;
            // This local dictionary hides the param field, so a load never changes the values the
            // setters queued.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_NO", EMPNO);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);


            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // EMP_NO and PERIOD are bound as parameters. Only the column list is built as text,
            // and myDBConnect.DoEncryptDecrypt supplies the two salary expressions.
            cmd.CommandText = "SELECT "+ myDBConnect.DoEncryptDecrypt("NEW_SALARY", true) + ","+ myDBConnect.DoEncryptDecrypt("OLD_SALARY", true)+ ", PAYMENT_DATE  FROM EMPSERV " +
                                " WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO " +
                                " AND PERIOD = " + GetParamSyntax() + "PERIOD";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // Fill adds to the existing Tables[0]. The rows just read are the last ones in Rows,
            // so the first of them is picked below.
            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                // Rewind sets currentRow to the first row in the default view; the next line then
                // overrides it with the first row just read. MoveNext continues from the
                // enumerator that Rewind created.
                Rewind();
                this.currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                result = true;
            }

            // Clears only the local dictionary; the param field keeps its contents.
            param.Clear();
            return result;
        }

        /// <summary>
        /// Follows the same flow as the two-argument overload but selects more columns.
        /// CustomizeCompany only decides whether EMPLOYMENT_TYPE is included, by a case-sensitive
        /// comparison with "LORREVEX".
        /// </summary>
        public virtual bool LoadByKey(string CustomizeCompany, string EMPNO, string PERIOD)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_NO", EMPNO);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT "+ myDBConnect.DoEncryptDecrypt("NEW_SALARY", true)+ ","+ myDBConnect.DoEncryptDecrypt("OLD_SALARY", true)+ ", PAYMENT_DATE " +
                (CustomizeCompany == "LORREVEX" ? ",EMPLOYMENT_TYPE" : " ") +
                " ,DEPARTMENT,COST_CENTRE,COMPANY,GRADE,CATEGORY,OCCUPATION " 
                + " FROM EMPSERV " +
                                " WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO " +
                                " AND PERIOD = " + GetParamSyntax() + "PERIOD";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                Rewind();
                // Worked example: with 4 rows already in Tables[0] and 1 row filled, Rows.Count is
                // 5 and the index is 5 - 1 = 4, which is the new row.
                this.currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                result = true;
            }

            param.Clear();
            return result;
        }


        /// <summary>
        /// Loads only the current and previous employment type. This leaves the salary and date
        /// getters at their fallback values.
        /// </summary>
        public virtual bool LoadEmploymentType(string EMPNO, string PERIOD)
        {
            // Follows the same flow as LoadByKey but selects only the two employment-type columns.
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_NO", EMPNO);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);


            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT EMPLOYMENT_TYPE,OLD_EMPLOYMENT_TYPE  FROM EMPSERV " +
                                " WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO " +
                                " AND PERIOD = " + GetParamSyntax() + "PERIOD";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                Rewind();
                // If this employee and period were loaded before, the table now holds both copies,
                // and this line picks the newer one.
                this.currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                result = true;
            }

            param.Clear();
            return result;
        }

        /// <summary>
        /// Create a new row in the dataTable
        /// </summary>
        public virtual void AddNew()
        {
            // The schema fill runs only while no table exists. After any load, the new row gets
            // only the columns that the earlier SELECT lists produced.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = this.SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            // NewRow makes a detached row with the table's column defaults. Rows.Add then attaches
            // it in the Added state, and currentRow points at it.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        public IDbConnection GetConnection()
        {
            // Prefers the connection passed to the constructor or set on the field; otherwise uses
            // the inherited ActiveConnection.
            if (connection != null) return connection;
            return ActiveConnection;
        }

        /// <summary>
        /// Returns null when no transaction was passed in or assigned.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Delete currentRow from the dataTable
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            // Does nothing when there is no current row. On an Added row, Delete removes the row
            // from the table. On a loaded row it marks the row Deleted, and the getters then fall
            // back because a deleted row's current values cannot be read.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Open dataTable and retrieve the state of the current row
        /// </summary>
        public System.Data.DataRowState RowState()
        {
            // Returns Detached when there is no current row, and also after DeleteCurrentRow
            // removes an Added row.
            if ((dataSet.Tables[0] != null) && (currentRow != null))
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// Open dataTabale and retrieve the row count
        /// </summary>
        public int RowCount
        {
            // Counts the default view, which by default leaves out Deleted rows, so the count can
            // be lower than Rows.Count. It returns 0 when no table exists.
            get
            {
                int cnt = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    cnt = dataSet.Tables[0].DefaultView.Count;
                }
                return cnt;
            }
        }
        /// <summary>
        /// Rewind dataTable to its starting position
        /// </summary>
        public void Rewind()
        {
            // Both cursor fields are cleared first. If the view is empty, currentRow is left null
            // and MoveNext returns false.
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The first step happens here, so currentRow starts on the first view row and
                    // the caller's first MoveNext goes to the second.
                    enumerator.MoveNext();
                    System.Data.DataRowView view = enumerator.Current as System.Data.DataRowView;
                    this.currentRow = view.Row;
                }
            }
        }
        /// <summary>
        /// Get next datarow
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;
            // At the end of the view this returns false and leaves currentRow on the last row
            // visited.
            if (enumerator != null && enumerator.MoveNext())
            {
                System.Data.DataRowView view = enumerator.Current as System.Data.DataRowView;
                this.currentRow = view.Row;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Clear all the rows in the dataTable
        /// </summary>
        public bool ClearDataSet()
        {
            bool result = false;

            // DataSet.Clear removes the rows of every table but keeps the tables and their
            // columns, so a later AddNew skips its schema fill.
            dataSet.Clear();

            // Returns false when no table was ever filled and true otherwise, because Clear leaves
            // zero rows. currentRow and the enumerator are not reset here.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                result = true;

            return result;

        }

        /// <summary>
        /// Retrieve all the dataTable from dataSet
        /// </summary>
        public System.Data.DataSet GetDataSet
        {
            get
            {
                // Returns the live dataSet, so any change a caller makes through it shows up in
                // RowCount, Rewind and the column properties.
                return dataSet;
            }
        }


        /// <summary>
        /// 获取或设置 ID
        /// </summary>
        public int? Id
        {
            // Id and the properties after it only read and write private fields. Loads, currentRow
            // and param never change them.
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
        /// <summary>
        /// 获取或设置 员工号
        /// </summary>
        public string EmpNo
        {
            get
            {
                return this._empNo;
            }
            set
            {
                this._empNo = value;
            }
        }
        /// <summary>
        /// 获取或设置 周期
        /// </summary>
        public string Period
        {
            get
            {
                return this._period;
            }
            set
            {
                this._period = value;
            }
        }
        /// <summary>
        /// 获取或设置 BONUS
        /// </summary>
        public double Bonus
        {
            get
            {
                return this._bonus;
            }
            set
            {
                this._bonus = value;
            }
        }

        /// <summary>
        /// Auto-property that is null until set, unlike Bonus, which starts at 0.
        /// </summary>
        public double? BonusCpf { get; set; }

        /// <summary>
        /// 获取或设置 出生日
        /// </summary>
        public DateTime Dob
        {
            get
            {
                // Defaults to DateTime.MinValue, not the 1900 date that the PAYMENT_DATE getter
                // falls back to.
                return this._dob;
            }
            set
            {
                this._dob = value;
            }
        }
        /// <summary>
        /// 获取或设置 FUND_LEVY
        /// </summary>
        public string Fund_levy
        {
            get
            {
                return this._fund_levy;
            }
            set
            {
                this._fund_levy = value;
            }
        }
        /// <summary>
        /// 获取或设置 普担批核日
        /// </summary>
        public DateTime PrApprovedDate
        {
            get
            {
                // Also defaults to DateTime.MinValue until assigned.
                return this._prApprovedDate;
            }
            set
            {
                this._prApprovedDate = value;
            }
        }
    }
}
