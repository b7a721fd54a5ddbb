/*
 * Reads and writes rows of the LEAV_TRX leave-transaction table through ADO.NET interfaces, plus a
 * few lookups that join EMPLEAVE or EMPLOYEE or read P_HTRX, E_SETUP0 and OTHERCODE_EFFDATE. Each
 * loader builds a parameter dictionary, turns it into a command with CreateParameters, fills the
 * shared dataSet and points currentRow at a row of its first table. Rewind and MoveNext then walk
 * that table's default view, and the typed properties read currentRow. Property setters write both
 * currentRow and the param dictionary, and Save builds INSERT, UPDATE or DELETE commands from
 * param according to the row states it finds. Nothing here clears dataSet before a fill, so
 * successive loads add to the same table unless ClearDataSet runs in between, and a row must be
 * loaded or created with AddNew before any setter is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// This object represents the properties and methods of a LEAV_TRX record.
    /// </summary>
    public class _LEAV_TRX : myDBConnect
    {

        /// <summary>
        /// Column-name constants. Each one keys a field of currentRow directly and, prefixed with
        /// GetParamSyntax(), keys the matching entry of param and names the placeholder in the SQL
        /// text. Changing a value here changes all three uses together, so it must stay equal to
        /// the real column name.
        /// </summary>
        public class ColumnNames
        {
            public const string AUTOID = "AUTOID";
            public const string LEAVE_CODE = "LEAVE_CODE";
            public const string EMPCODE = "EMPCODE";
            public const string DATE = "DATE";
            public const string ID = "ID";
            public const string YEAR = "YEAR";
            public const string MONTH = "MONTH";
            public const string PERIOD = "PERIOD";
            public const string CYCLE = "CYCLE";
            public const string DAY = "DAY";
            public const string HOUR = "HOUR";
            public const string APPROVED = "APPROVED";
            public const string C_L_TYPE = "C_L_TYPE";
            public const string IDLIEU = "IDLIEU";
            public const string PAY_CYCLE = "PAY_CYCLE";
            public const string PAY_PERIOD = "PAY_PERIOD";
            /// <summary>
            /// LoadLeaveCodeValidation selects these five names from EMPLOYEE alongside the
            /// LEAV_TRX fields; none of the INSERT, UPDATE or DELETE commands built below writes
            /// them.
            /// </summary>
            public const string IS_SEMI_MTH = "IS_SEMI_MTH"; //PAYROLL
            public const string STOP_IND = "STOP_IND";       //PAYROLL
            public const string PAY_GROUP = "PAY_GROUP";     //PAYROLL
            public const string STOP_STDATE = "STOP_STDATE"; //PAYROLL
            public const string STOP_ENDDATE = "STOP_ENDDATE"; //PAYROLL
        }

        /// <summary>
        /// Transaction attached to every command this class builds; it stays null when the
        /// parameterless constructor is used, and GetTransaction hands it out as it is.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Holds whichever adapter ran last; every loader, Save and the direct updates replace it
        /// with a new one from GetAdapter.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns this connection instead of the base class's
        /// ActiveConnection.
        /// </summary>
        public IDbConnection connection = null;

        /// <summary>
        /// Schema-only query: the condition 1=0 matches no row, so the fill in AddNew creates the
        /// table with LEAV_TRX's columns but without data.
        /// </summary>
        string SelectSQL = "SELECT * FROM LEAV_TRX WHERE 1=0";
        /// <summary>
        /// Row that the typed properties read and write; null until a load finds a row or AddNew
        /// creates one, and every setter except AUTOID throws while it is null.
        /// </summary>
        DataRow currentRow = null;
        /// <summary>
        /// Position in dataSet.Tables[0].DefaultView; created by Rewind and advanced by MoveNext,
        /// and null when the view was empty at the last Rewind.
        /// </summary>
        System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// Single DataSet shared by every loader, AddNew and Save; all row access goes through its
        /// first table.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Pending command values keyed by GetParamSyntax() plus a column name. Setters keep it in
        /// step with currentRow, and Save hands the whole dictionary to the command builders.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Seeds param with one null-valued entry for each of the 21 column names, so the
        /// dictionary has its full key set before any setter or InitializeParam call.
        /// Dictionary.Add throws on a duplicate key, so each name may appear only once here.
        /// </summary>
        public _LEAV_TRX() : base()
        {
            // Initialize column names
            param.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, null);
            param.Add(GetParamSyntax() + ColumnNames.EMPCODE, null);
            param.Add(GetParamSyntax() + ColumnNames.DATE, null);
            param.Add(GetParamSyntax() + ColumnNames.ID, null);
            param.Add(GetParamSyntax() + ColumnNames.YEAR, null);
            param.Add(GetParamSyntax() + ColumnNames.MONTH, null);
            param.Add(GetParamSyntax() + ColumnNames.PERIOD, null);
            param.Add(GetParamSyntax() + ColumnNames.CYCLE, null);
            param.Add(GetParamSyntax() + ColumnNames.DAY, null);
            param.Add(GetParamSyntax() + ColumnNames.HOUR, null);
            param.Add(GetParamSyntax() + ColumnNames.APPROVED, null);
            param.Add(GetParamSyntax() + ColumnNames.C_L_TYPE, null);
            param.Add(GetParamSyntax() + ColumnNames.IDLIEU, null);
            param.Add(GetParamSyntax() + ColumnNames.AUTOID, null);
            param.Add(GetParamSyntax() + ColumnNames.PAY_CYCLE, null);
            param.Add(GetParamSyntax() + ColumnNames.PAY_PERIOD, null);
            param.Add(GetParamSyntax() + ColumnNames.IS_SEMI_MTH, null);
            param.Add(GetParamSyntax() + ColumnNames.STOP_IND, null);
            param.Add(GetParamSyntax() + ColumnNames.PAY_GROUP, null);
            param.Add(GetParamSyntax() + ColumnNames.STOP_STDATE, null);
            param.Add(GetParamSyntax() + ColumnNames.STOP_ENDDATE, null);
        }

        /// <summary>
        /// Uses the given transaction for all commands while GetConnection still falls back to the
        /// base class's ActiveConnection.
        /// </summary>
        public _LEAV_TRX(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }
        /// <summary>
        /// Supplies both the connection and the transaction, so every command runs on that
        /// connection whatever ActiveConnection holds.
        /// </summary>
        public _LEAV_TRX(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #region Stanadard Method

        /// <summary>
        /// This subroutine initializes the params of the command.
        /// </summary>
        public virtual void InitializeParam()
        {
            // Initialize column names
            param[GetParamSyntax() + ColumnNames.LEAVE_CODE] = "";
            // Resets every param entry to a default: empty strings for text columns, 0 for numeric
            // ones, and 1 January 1900 for DATE. Day and month are both 1, so the parse gives that
            // date under either day-month order. Save calls this after each successful update, so
            // the next save starts from these values rather than from the previous row's.
            param[GetParamSyntax() + ColumnNames.EMPCODE] = "";
            param[GetParamSyntax() + ColumnNames.DATE] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + ColumnNames.ID] = 0;
            param[GetParamSyntax() + ColumnNames.YEAR] = 0;
            param[GetParamSyntax() + ColumnNames.MONTH] = 0;
            param[GetParamSyntax() + ColumnNames.PERIOD] = "";
            param[GetParamSyntax() + ColumnNames.CYCLE] = "";
            param[GetParamSyntax() + ColumnNames.DAY] = 0;
            param[GetParamSyntax() + ColumnNames.HOUR] = 0;
            param[GetParamSyntax() + ColumnNames.APPROVED] = "";
            param[GetParamSyntax() + ColumnNames.C_L_TYPE] = "";
            param[GetParamSyntax() + ColumnNames.IDLIEU] = 0;
            param[GetParamSyntax() + ColumnNames.AUTOID] = 0;
            param[GetParamSyntax() + ColumnNames.PAY_CYCLE] = "";
            param[GetParamSyntax() + ColumnNames.PAY_PERIOD] = "";
            param[GetParamSyntax() + ColumnNames.IS_SEMI_MTH] = "";
            param[GetParamSyntax() + ColumnNames.STOP_IND] = "";
            param[GetParamSyntax() + ColumnNames.PAY_GROUP] = "";
            param[GetParamSyntax() + ColumnNames.STOP_STDATE] = "";
            param[GetParamSyntax() + ColumnNames.STOP_ENDDATE] = "";
        }

        /// <summary>
        /// Appends a fresh row to the first table and makes it currentRow. Its state is Added, so
        /// the next Save builds the INSERT command.
        /// </summary>
        public virtual void AddNew()
        {
            // On the first call with an empty dataSet, runs SelectSQL only to create the table
            // schema. Later calls, or calls after a load, reuse the existing table, and the new
            // row takes that table's columns.
            if ((dataSet.Tables.Count == 0))
            {
                IDbCommand command = GetCommand();
                command.Connection = GetConnection();
                command.CommandType = CommandType.Text;
                command.Transaction = GetTransaction();
                command.CommandText = SelectSQL;

                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = command;
                dataAdapter.Fill(dataSet);
            }

            // NewRow only creates a detached row; the Rows.Add that follows attaches it and gives
            // it the Added state that Save looks for.
            currentRow = dataSet.Tables[0].NewRow();
            this.dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// This function loads a records from the database.
        /// </summary>
        /// <returns></returns>
        public virtual bool LoadAll()
        {
            // Returns true when the first table holds at least one row after the fill. Because
            // earlier rows are not cleared, a previous load can make this true even when LEAV_TRX
            // itself returned nothing.
            var blnFlag = false;

            // This overload of GetAdapter receives the SQL and the connect string. The next two
            // statements still attach the transaction and the connection from GetTransaction and
            // GetConnection to its select command.
            dataAdapter = GetAdapter("SELECT * FROM LEAV_TRX;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                // currentRow is set here, but the Rewind that follows sets it again to the first
                // row of the default view.
                currentRow = dataSet.Tables[0].Rows[0];

                blnFlag = true;
            }
            // Rewind runs even when nothing was found; it leaves currentRow null in that case.
            Rewind();
            return blnFlag;
        }

        /// <summary>
        /// Loads by the four-part key LEAVE_CODE, EMPCODE, DATE and ID. DATE is bound as the
        /// DateTime passed in and compared without the CAST to DATE that the date-range loaders
        /// use.
        /// </summary>
        public virtual bool LoadByKey(string LEAVE_CODE, string EMPCODE, DateTime DATE, double ID)
        {
            var blnFlag = false;

            // A new local dictionary per call keeps these lookup values apart from param, so
            // loading never changes what Save would write.
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.DATE, DATE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.ID, ID);

            // The placeholders in the SQL text are built from the same GetParamSyntax() plus name
            // strings as the dictionary keys, so the two must stay identical when either is
            // edited.
            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "DATE = " + this.GetParamSyntax() + ColumnNames.DATE + " AND " +
                "ID = " + this.GetParamSyntax() + ColumnNames.ID + ";";

            // The result goes into the existing dataSet; when its first table already exists, the
            // new rows join the rows already there.
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            // Only currentRow is set. This loader does not call Rewind, so walking the results
            // with MoveNext needs a Rewind first.
            if (dataSet.Tables[0].Rows.Count>0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// This two-argument overload takes LEAVE_CODE first and EMPCODE second, unlike the
        /// three-argument overload, which takes EMPCODE first. A swapped call still compiles
        /// because both are strings.
        /// </summary>
        public virtual bool LoadByKey(string LEAVE_CODE, string EMPCODE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + ";";
            

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Matches LEAVE_CODE, EMPCODE and the PERIOD column. The arguments come in EMPCODE,
        /// LEAVE_CODE, PERIOD order even though the WHERE clause lists LEAVE_CODE first.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string LEAVE_CODE, string PERIOD)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + ";";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                // Rewind after setting currentRow re-creates the enumerator, so a following
                // MoveNext moves to the second row of the default view.
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Same arguments as the three-argument LoadByKey, but the PERIOD value is matched against
        /// the PAY_PERIOD column, so rows are selected by PAY_PERIOD rather than by their own
        /// PERIOD.
        /// </summary>
        public virtual bool LoadByKeyByPayPeriod(string EMPCODE, string LEAVE_CODE, string PERIOD)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // The placeholder keeps the PERIOD name while the column compared is PAY_PERIOD; the
            // dictionary key and the placeholder still have to agree.
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + ";";


            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Adds an exact CYCLE match to the three-argument filter; EMPCODE still comes first in the
        /// argument list.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string LEAVE_CODE, string PERIOD, string CYCLE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + " AND " +
                "CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE + "; ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Matches rows whose PERIOD equals either of two given periods through an IN list, with
        /// LEAVE_CODE, EMPCODE and CYCLE fixed. For example, PERIOD "202403" with LASTPERIOD
        /// "202402" returns both months' rows for that cycle.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string LEAVE_CODE, string PERIOD, string LASTPERIOD, string CYCLE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            // LASTPERIOD has no ColumnNames constant, so its key here and its placeholder below
            // are written as the same literal and must be changed together.
            parameter.Add(this.GetParamSyntax() + "LASTPERIOD", LASTPERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "PERIOD IN (" + this.GetParamSyntax() + ColumnNames.PERIOD + ", "
                 + this.GetParamSyntax() + "LASTPERIOD" + ") " +
                " AND " +
                "CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE + "; ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Returns the employee's rows for one leave code dated on or before ENDDATE, with no lower
        /// bound. The ENDDATE value is bound under the DATE key.
        /// </summary>
        public virtual bool LoadByKeyLessEqual(string EMPCODE, string LEAVE_CODE, DateTime ENDDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(GetParamSyntax() + ColumnNames.DATE, ENDDATE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // The brackets quote DATE as a column identifier; the comparison uses the stored value
            // as it is, without a date-only cast.
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "[DATE] <= " + this.GetParamSyntax() + ColumnNames.DATE + "; ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();

            return blnFlag;
        }

        /// <summary>
        /// Bounds the dates on both sides, with StartDate and ENDDATE both inclusive. The argument
        /// order is ENDDATE before StartDate.
        /// </summary>
        public virtual bool LoadByKeyLessEqualForOtherLeaveCode(string EMPCODE, string LEAVE_CODE, DateTime ENDDATE, DateTime StartDate)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(GetParamSyntax() + ColumnNames.DATE, ENDDATE);
            parameter.Add(GetParamSyntax() + "STARTDATE", StartDate);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "[DATE] <= " + this.GetParamSyntax() + ColumnNames.DATE + " AND " +
                "[DATE] >= " + this.GetParamSyntax() + "STARTDATE" + ";";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();

            return blnFlag;
        }

        /// <summary>
        /// Same inclusive range as LoadByKeyLessEqualForOtherLeaveCode, but it takes the start date
        /// before the end date and binds them under STARTDATE and ENDDATE keys instead of reusing
        /// DATE.
        /// </summary>
        public virtual bool LoadByKeyLessEqualLORREVEX(string EMPCODE, string LEAVE_CODE, DateTime STARTDATE, DateTime ENDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDATE);
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "[DATE] >= " + this.GetParamSyntax() + "STARTDATE" + " AND "
                + "[DATE] <= " + this.GetParamSyntax() + "ENDDATE" + "; ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();

            return blnFlag;
        }

        /// <summary>
        /// Selects the employee's rows for one leave code dated strictly after ENDDATE and assigned
        /// to the given pay run. PERIOD is matched against PAY_PERIOD and CYCLE against PAY_CYCLE,
        /// and a row dated exactly at ENDDATE is excluded.
        /// </summary>
        public virtual bool LoadByKeyLessEqualAndPeriod(string EMPCODE, string LEAVE_CODE, DateTime ENDDATE, string PERIOD, string CYCLE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(GetParamSyntax() + ColumnNames.DATE, ENDDATE);
            parameter.Add(GetParamSyntax() + ColumnNames.CYCLE, CYCLE);
            parameter.Add(GetParamSyntax() + ColumnNames.PERIOD, PERIOD);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "(LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "[DATE] > " + this.GetParamSyntax() + ColumnNames.DATE + " AND " +
                "PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + " AND "+
                "PAY_CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE + ") " ;

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();

            return blnFlag;
        }

        /// <summary>
        /// Finds the employee's rows on one calendar day that either belong to the given PERIOD and
        /// CYCLE or are approved with no PERIOD yet. Approved rows not yet given a period on that
        /// day are therefore returned too.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, DateTime DATE, string PERIOD, string CYCLE)
        {
            Library objLibrary = new Library();
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            // DATE is passed as a yyyy-MM-dd string and compared with CAST([DATE] AS DATE), so any
            // time of day on that date matches. For example, 5 March 2024 at 15:30 is sent as
            // "2024-03-05".
            parameter.Add(this.GetParamSyntax() + ColumnNames.DATE, DATE.ToString("yyyy-MM-dd"));            
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "CAST([DATE] AS DATE) = " + this.GetParamSyntax() + ColumnNames.DATE + " AND " +
                "((PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + " AND " +
                "CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE + ") OR (APPROVED='Y' AND PERIOD IS NULL));";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Mirror of LoadByKeyLessEqual: returns rows for the leave code dated on or after
        /// STARTDATE, with no upper bound.
        /// </summary>
        public virtual bool LoadByKeyMoreEqual(string EMPCODE, string LEAVE_CODE, DateTime STARTDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(GetParamSyntax() + ColumnNames.DATE, STARTDATE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND " +
                "EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND " +
                "[DATE] >= " + this.GetParamSyntax() + ColumnNames.DATE + "; ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();

            return blnFlag;
        }

        /// <summary>
        /// Loads the row whose AUTOID matches, binding AUTOID as an int. Like the four-part
        /// LoadByKey, it does not call Rewind.
        /// </summary>
        public virtual bool LoadByKey(int AUTOID)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.AUTOID, AUTOID);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE " +
                "AUTOID = " + this.GetParamSyntax() + ColumnNames.AUTOID + ";";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }
            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Returns approved NPL, ABSENT and NPLHOUR rows in an inclusive date-only range, and adds
        /// INFANT rows when the E_SETUP0 flag is set.
        /// </summary>
        public virtual bool LoadByKeyLeave(string EMPCODE, DateTime STARTDATE, DateTime ENDDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            // Both bounds go in as yyyy-MM-dd strings and are compared with CAST([DATE] AS DATE),
            // so rows at any time on ENDDATE are included. For example, a row at 2024-03-31 17:00
            // matches ENDDATE 2024-03-31.
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // The batch checks E_SETUP0 on the server. Without a row having PARAM
            // 'auto_deduct_infantleave' and VALUE 1, the first SELECT runs; otherwise the ELSE
            // branch adds 'INFANT' to the codes. Only one branch executes, so the fill sees a
            // single result set either way.
            string sql = "IF NOT EXISTS (SELECT 1 FROM E_SETUP0 WHERE PARAM = 'auto_deduct_infantleave' AND VALUE = 1) \r\n" +
                "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE" +
                " AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE" +
                " AND APPROVED='Y' AND LEAVE_CODE IN ('NPL', 'ABSENT', 'NPLHOUR');";
            // Both branches repeat the same EMPCODE, STARTDATE and ENDDATE placeholders, so one
            // set of three parameters serves whichever branch runs.
            sql += "\r\n ELSE SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE" +
                " AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE" +
                " AND APPROVED='Y' AND LEAVE_CODE IN ('NPL', 'ABSENT', 'NPLHOUR','INFANT');";
            command.CommandText = sql;

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind positions the enumerator on the first view row before currentRow is set
                // to Rows[0]; the two agree unless the default view has been sorted or filtered
                // through GetDataSet.
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Approved NPL, ABSENT and NPLHOUR rows between the dates inclusive, compared by date
        /// only; the codes are written as an IN list.
        /// </summary>
        public virtual bool GetSendDate(string EMPCODE, DateTime STARTDATE, DateTime ENDDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE AND APPROVED='Y' AND LEAVE_CODE IN ('NPL', 'ABSENT', 'NPLHOUR');";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Same filter as GetSendDate, with the three leave codes written as OR-ed equalities
        /// instead of an IN list.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, DateTime STARTDATE, DateTime ENDDATE)
        {
            Library objLibrary = new Library();
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE AND APPROVED='Y' AND ((LEAVE_CODE = 'NPL') OR (LEAVE_CODE = 'ABSENT') OR (LEAVE_CODE = 'NPLHOUR'));";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Lists approved rows not yet tied to a pay run, meaning PAY_CYCLE and PAY_PERIOD are both
        /// null or empty. It takes NPL, NPLHOUR, ABSENT and the codes in LeaveCodeMapped, dated up
        /// to ENDDATE, oldest first.
        /// </summary>
        public virtual bool LoadByKeyNPLNotProcess(string EMPCODE, string LeaveCodeMapped, DateTime ENDDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));
            // BuildInList adds one parameter per comma-separated code to the same dictionary and
            // returns their placeholder names. It must run before CreateParameters reads the
            // dictionary, or the IN list would reference parameters that were never added.
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCodeMapped);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "(PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND " +
                "(PAY_PERIOD IS NULL OR PAY_PERIOD = '') AND " +
                "APPROVED = 'Y' AND " +
                "(LEAVE_CODE = 'NPL' OR LEAVE_CODE = 'NPLHOUR' OR LEAVE_CODE = 'ABSENT' OR LEAVE_CODE IN (" + leaveCodeList + ")) " +
                "AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE" + " " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rows arrive in DATE order, so Rewind followed by MoveNext walks the oldest row
                // first, after any rows left in the table from earlier loads.
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Extends the unassigned selection for reprocessing. A row also qualifies when it is
        /// already tied to this payPeriod and payCycle and its own PERIOD is earlier than the month
        /// before payPeriod.
        /// </summary>
        public virtual bool LoadByKeyNPLReProcessBackPay(string EMPCODE, string LeaveCodeMapped, DateTime ENDDATE, string payPeriod, string payCycle)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "PAYPERIOD", payPeriod);
            parameter.Add(GetParamSyntax() + "PAYCYCLE", payCycle);
            // LASTPAYPERIOD is payPeriod minus one month in yyyyMM form; for example, "202401"
            // gives "202312". ParseExact throws for null or for any string not in yyyyMM form,
            // before any query runs.
            parameter.Add(GetParamSyntax() + "LASTPAYPERIOD", DateTime.ParseExact(payPeriod,"yyyyMM",null).AddMonths(-1).ToString("yyyyMM").Trim());
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCodeMapped);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // AND binds tighter than OR, so the clause reads as (both pay fields empty) OR
            // (earlier PERIOD on this pay run). For example, payPeriod "202403" gives
            // LASTPAYPERIOD "202402". A row with PERIOD "202401" on pay run 202403 matches, and
            // one with PERIOD "202402" does not, because the test is strict.
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "((PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND " +
                "(PAY_PERIOD IS NULL OR PAY_PERIOD = '') OR " +
                "(PERIOD < " + this.GetParamSyntax() + "LASTPAYPERIOD and PAY_PERIOD = " + this.GetParamSyntax() + "PAYPERIOD AND PAY_CYCLE =  " + this.GetParamSyntax() + "PAYCYCLE)) AND " +
                "APPROVED = 'Y' AND " +

                "(LEAVE_CODE = 'NPL' OR LEAVE_CODE = 'NPLHOUR' OR LEAVE_CODE = 'ABSENT' OR LEAVE_CODE IN (" + leaveCodeList + ")) " +
                "AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE" + " " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Returns one SEND_DATE from EMPLEAVE rows linked by ID and EMPCODE to LEAV_TRX rows with
        /// the mapped codes on the given PAY_PERIOD. The query returns only SEND_DATE, which
        /// callers read through GetDataSet because no typed property covers it.
        /// </summary>
        public virtual bool LoadSendDate(string EMPCODE, string PERIOD, string LeaveCodeMapped)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();


            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + ColumnNames.PAY_PERIOD, PERIOD);
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCodeMapped);
            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT DISTINCT TOP 1 SEND_DATE FROM EMPLEAVE,LEAV_TRX WHERE EMPLEAVE.ID = LEAV_TRX.ID AND EMPLEAVE.EMPCODE = LEAV_TRX.EMPCODE AND LEAV_TRX.LEAVE_CODE IN(" + leaveCodeList + ") AND LEAV_TRX.PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PAY_PERIOD + " AND LEAV_TRX.EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + "";


            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Lists EMPCODE, LEAVE_CODE, DAY and ISURGENT for approved ANNU, SICK and NPL rows between
        /// date1 and date2, joining EMPLEAVE on LEAV_TRX.ID = EMPLEAVE.AUTOINC.
        /// </summary>
        public virtual bool LoadLeaveCode(string EMPCODE, DateTime date1, DateTime date2)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + "Date1", date1);
            parameter.Add(this.GetParamSyntax() + "Date2", date2);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // The dates go in as DateTime values and are compared against DATE without a date
            // cast. A date2 at midnight therefore leaves out rows stored later on that same day,
            // when the column carries a time.
            command.CommandText = @"SELECT LEAV_TRX.EMPCODE,LEAV_TRX.LEAVE_CODE,LEAV_TRX.DAY,ISURGENT 
 FROM LEAV_TRX, EMPLEAVE WHERE EMPLEAVE.EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
 " AND LEAV_TRX.EMPCODE = EMPLEAVE.EMPCODE AND LEAV_TRX.ID = EMPLEAVE.AUTOINC " +
 " AND(LEAV_TRX.DATE >=" + this.GetParamSyntax() + "Date1" +
 " AND LEAV_TRX.DATE <= " + this.GetParamSyntax() + "Date2) AND APPROVED = 'Y' " +
 " AND LEAV_TRX.LEAVE_CODE IN('ANNU','SICK','NPL'); ";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Loads EMPLEAVE rows for the leave code and employee that have an END_DATE into the same
        /// dataSet. It sets no currentRow and returns true whenever the fill succeeds, because a
        /// failed fill is thrown again rather than reported through the flag.
        /// </summary>
        public virtual bool LoadEmpLeave(string LEAVE_CODE, string EMPCODE)
        {
            var blnFlag = true;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            
            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM EMPLEAVE WHERE LEAVE_CODE = " + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + " AND END_DATE IS NOT NULL";
            
            try
            {
                this.dataAdapter = this.GetAdapter();
                this.dataAdapter.SelectCommand = command;
                this.dataAdapter.Fill(this.dataSet);
            }
            catch(Exception ex)
            {
                blnFlag = false;
                throw ex;
            }
            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Date-bounded form of LoadByKeyNPLNotProcess: returns unassigned approved NPL, NPLHOUR
        /// and ABSENT rows between STARTDATE and ENDDATE inclusive, oldest first, with no mapped
        /// codes.
        /// </summary>
        public virtual bool LoadByKeyNPLNotProcess(string EMPCODE, DateTime STARTDATE, DateTime ENDDATE)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "(PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND " +
                "(PAY_PERIOD IS NULL OR PAY_PERIOD = '') AND " +
                "APPROVED = 'Y' AND " +
                "(LEAVE_CODE = 'NPL' OR LEAVE_CODE = 'NPLHOUR' OR LEAVE_CODE = 'ABSENT') " +
                "AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE " +
                "AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Date-bounded form of LoadByKeyNPLReProcessBackPay without mapped codes; STARTDATE adds a
        /// lower bound to the same test for unassigned rows or rows from an earlier period.
        /// </summary>
        public virtual bool LoadByKeyNPLReProcessBackPayByPeriod(string EMPCODE, DateTime STARTDATE, DateTime ENDDATE, string payPeriod, string payCycle)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "PAYPERIOD", payPeriod);
            parameter.Add(GetParamSyntax() + "PAYCYCLE", payCycle);
            // Same month-back derivation as the other back-pay loaders; for example, payPeriod
            // "202410" yields LASTPAYPERIOD "202409".
            parameter.Add(GetParamSyntax() + "LASTPAYPERIOD", DateTime.ParseExact(payPeriod, "yyyyMM", null).AddMonths(-1).ToString("yyyyMM").Trim());

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "((PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND " +
                "(PAY_PERIOD IS NULL OR PAY_PERIOD = '') OR " +
                "(PERIOD < " + this.GetParamSyntax() + "LASTPAYPERIOD and PAY_PERIOD = " + this.GetParamSyntax() + "PAYPERIOD AND PAY_CYCLE =  " + this.GetParamSyntax() + "PAYCYCLE)) AND " +
                "APPROVED = 'Y' AND " +
                "(LEAVE_CODE = 'NPL' OR LEAVE_CODE = 'NPLHOUR' OR LEAVE_CODE = 'ABSENT') " +
                "AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE " +
                "AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Restricts the unassigned selection to the mapped codes alone, without the fixed NPL,
        /// NPLHOUR and ABSENT codes. A null or empty LeaveCodeMapped becomes a single empty-string
        /// value, so only rows with an empty LEAVE_CODE could match.
        /// </summary>
        public virtual bool LoadByKeyNPLNotProcess(string EMPCODE, string LeaveCodeMapped, DateTime STARTDATE, DateTime ENDDATE)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCodeMapped);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "(PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND " +
                "(PAY_PERIOD IS NULL OR PAY_PERIOD = '') AND " +
                "APPROVED = 'Y' AND " +
                "LEAVE_CODE IN (" + leaveCodeList + ") " +
                "AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE " +
                "AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Reprocessing selection limited to the mapped codes and to the STARTDATE to ENDDATE
        /// range. It uses the same strict PERIOD &lt; LASTPAYPERIOD test as the other back-pay
        /// loaders.
        /// </summary>
        public virtual bool LoadByKeyNPLReProcessBackPayByLeaveCodeMapped(string EMPCODE, string LeaveCodeMapped, DateTime STARTDATE, DateTime ENDDATE, string payPeriod, string payCycle)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));
            parameter.Add(GetParamSyntax() + "PAYPERIOD", payPeriod);
            parameter.Add(GetParamSyntax() + "PAYCYCLE", payCycle);
            parameter.Add(GetParamSyntax() + "LASTPAYPERIOD", DateTime.ParseExact(payPeriod, "yyyyMM", null).AddMonths(-1).ToString("yyyyMM").Trim());
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCodeMapped);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "((PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND " +
                "(PAY_PERIOD IS NULL OR PAY_PERIOD = '') OR " +
                "(PERIOD < " + this.GetParamSyntax() + "LASTPAYPERIOD and PAY_PERIOD = " + this.GetParamSyntax() + "PAYPERIOD AND PAY_CYCLE =  " + this.GetParamSyntax() + "PAYCYCLE)) AND " +
                "APPROVED = 'Y' AND " +
                "LEAVE_CODE IN (" + leaveCodeList + ") " +
                "AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE " +
                "AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Adds a C_L_TYPE filter to the unassigned NPL, NPLHOUR and ABSENT selection: only rows
        /// whose C_L_TYPE is null or empty and that are dated up to ENDDATE are returned.
        /// </summary>
        public virtual bool LoadByKeyNPLNotProcessWithoutType(string EMPCODE, DateTime ENDDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "(C_L_TYPE IS NULL OR C_L_TYPE = '') AND " +
                "(PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND " +
                "(PAY_PERIOD IS NULL OR PAY_PERIOD = '') AND " +
                "APPROVED = 'Y' AND " +
                "(LEAVE_CODE = 'NPL' OR LEAVE_CODE = 'NPLHOUR' OR LEAVE_CODE = 'ABSENT') " +
                "AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE" + " " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;


        }

        /// <summary>
        /// Returns unassigned approved rows up to ENDDATE for NPL, NPLHOUR, ABSENT, NSP and the
        /// codes in LeaveCode. No C_L_TYPE filter applies, and both pay fields must be empty
        /// together.
        /// </summary>
        public virtual bool LoadByKeyNPLNotProcessWithWithoutType(string EMPCODE,string LeaveCode,DateTime ENDDATE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCode);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND " +
                "((PAY_CYCLE IS NULL OR PAY_CYCLE = '') AND (PAY_PERIOD IS NULL OR PAY_PERIOD = '')) AND " +
                
                " APPROVED = 'Y' AND " +
                "(LEAVE_CODE = 'NPL' OR LEAVE_CODE = 'NPLHOUR' OR LEAVE_CODE = 'ABSENT' OR LEAVE_CODE='NSP'  OR LEAVE_CODE IN (" + leaveCodeList + "))" +
                " AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE" + " " +
                "ORDER BY [DATE] ";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;


        }

        /// <summary>
        /// Returns rows already assigned to one pay run, with PAY_PERIOD and PAY_CYCLE both
        /// matching, for NPL, NPLHOUR, ABSENT, ANNU and SICK. No APPROVED filter applies.
        /// </summary>
        public virtual bool LoadByKeyNPLProcessed(string EMPCODE, string PERIOD, string CYCLE)
        {

            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);


            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE LEAVE_CODE IN ('NPL', 'NPLHOUR', 'ABSENT','ANNU','SICK') AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                        " AND (PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + " AND PAY_CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE + "); ";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }
        /// <summary>
        /// Returns rows of a single leave code assigned to one pay run, with PERIOD and CYCLE
        /// matched against PAY_PERIOD and PAY_CYCLE.
        /// </summary>
        public virtual bool LoadByKeyInfantProcessed(string EMPCODE, string PERIOD, string CYCLE, string LEAVE_CODE)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);


            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE LEAVE_CODE = @LEAVE_CODE AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                        " AND (PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + " AND PAY_CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE + "); ";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Like the three-argument LoadByKeyNPLProcessed, but only for NPL, NPLHOUR and ABSENT and
        /// matching PAY_PERIOD alone, so rows from every pay cycle of that period come back.
        /// </summary>
        public virtual bool LoadByKeyNPLProcessed(string EMPCODE, string PERIOD)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);


            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE LEAVE_CODE IN ('NPL', 'NPLHOUR', 'ABSENT') AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                        " AND PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + "; ";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }
        
        /// <summary>
        /// Returns rows with any of the comma-separated codes in LeaveCode on the given PAY_PERIOD,
        /// from all cycles. For example, "'ANNU','SICK'" binds ANNU and SICK as two separate
        /// parameters.
        /// </summary>
        public virtual bool LoadByKeyAndLeaveCode(string EMPCODE, string LeaveCode, string PERIOD)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCode);


            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE LEAVE_CODE IN (" + leaveCodeList + ") AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                        " AND PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + "; ";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }
        
        /// <summary>
        /// Same as the three-argument overload, with PAY_CYCLE also fixed to CYCLE.
        /// </summary>
        public virtual bool LoadByKeyAndLeaveCode(string EMPCODE, string LeaveCode, string PERIOD, string CYCLE)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCode);


            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM LEAV_TRX WHERE LEAVE_CODE IN (" + leaveCodeList + ") AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                        " AND PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + " AND PAY_CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE;
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Joins LEAV_TRX to EMPLOYEE on EMPCODE = EMP_NO and returns distinct rows with APPROVED
        /// 'c' or 'Y' and code NPL, NPLHOUR, ABSENT, ANNU or nspLeaveCode, dated on or after date.
        /// Each row carries the employee fields that the STOP_IND, STOP_STDATE, STOP_ENDDATE,
        /// IS_SEMI_MTH and PAY_GROUP properties read.
        /// </summary>
        public virtual bool LoadLeaveCodeValidation(string EMPCODE, string nspLeaveCode, DateTime date)
        {
            
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + "NSP", nspLeaveCode);
            parameter.Add(this.GetParamSyntax() + "Date", date);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // The parentheses keep the OR inside the leave-code test. Without them AND would bind
            // first, and rows matching nspLeaveCode would skip the APPROVED, EMPCODE and date
            // conditions.
            command.CommandText = @"SELECT DISTINCT LEAV_TRX.EMPCODE,LEAV_TRX.APPROVED,LEAV_TRX.[STATUS],[DATE],LEAVE_CODE, EMPLOYEE.STOP_IND,EMPLOYEE.STOP_STDATE,EMPLOYEE.STOP_ENDDATE,EMPLOYEE.IS_SEMI_MTH,EMPLOYEE.PAY_GROUP 
 FROM LEAV_TRX, EMPLOYEE 
 WHERE APPROVED IN ('c','Y') AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
 " AND (LEAVE_CODE IN ('NPL', 'NPLHOUR', 'ABSENT', 'ANNU')"+
 " OR LEAVE_CODE = " + this.GetParamSyntax() + "NSP )" +
 " AND [DATE] >=" + this.GetParamSyntax() + "Date" +
 " AND LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Reports whether OTHERCODE_EFFDATE holds any row for the given code. The rows are added
        /// to dataSet, but currentRow is not moved to them.
        /// </summary>
        public virtual bool OtherCodeEffectiveDate(string LEAVECODE)
        {
            Library objLibrary = new Library();
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(GetParamSyntax() + "OTHER_CODE", LEAVECODE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM OTHERCODE_EFFDATE WHERE OTHER_CODE = " + GetParamSyntax() + "OTHER_CODE ";

            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count>0)
            {
                blnFlag = true;
            }


            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Returns the distinct PERIOD values, under the column name LEAVEPERIOD, of rows with the
        /// given codes assigned to the given PAY_PERIOD and PAY_CYCLE. No typed property reads
        /// LEAVEPERIOD, so callers take it from GetDataSet.
        /// </summary>
        public virtual bool GetLeavePeriod(string EMPCODE, string PERIOD, string CYCLE, string LeaveCodeIn)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);
            string leaveCodeList = BuildInList(parameter, "LEAVECODE", LeaveCodeIn);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = " SELECT DISTINCT([PERIOD])LEAVEPERIOD FROM LEAV_TRX "+
                " WHERE LEAVE_CODE IN (" + leaveCodeList + ") " +
                " AND EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND PAY_PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD +
                " AND PAY_CYCLE = " + this.GetParamSyntax() + ColumnNames.CYCLE + "";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Reads P_HTRX rather than LEAV_TRX. For the employee's NPL_DAY and ABSENT transactions in
        /// PERIOD with FREQUENCY above zero, it yields the month before PERIOD when PAYCODE is 'NPL
        /// Day-L' or 'Absent-L', and PERIOD itself otherwise.
        /// </summary>
        public virtual bool GetLastMonthLeaveFromPHtrx(string EMPCODE, string PERIOD, string CYCLE)
        {
            var blnFlag = false;
            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            parameter.Add(this.GetParamSyntax() + ColumnNames.CYCLE, CYCLE);

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // The inner CASE steps a yyyyMM text back one month. "202401" becomes "202312" through
            // the year branch, and "202405" becomes "202404" because RIGHT('0' + '4', 2) restores
            // the leading zero. The outer filter then drops values equal to PERIOD, so only
            // shifted months remain, one row each after GROUP BY.
            command.CommandText = @"SELECT LEAVEPERIOD FROM(SELECT 
     CASE 
         WHEN PAYCODE IN('NPL Day-L', 'Absent-L') AND PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD + 
 @" THEN 
            CASE 
                 WHEN RIGHT(PERIOD, 2) = '01' THEN CAST(CAST(LEFT(PERIOD, 4) AS INT) -1 AS NVARCHAR(4)) +'12' 
                 ELSE CAST(LEFT(PERIOD, 4) AS NVARCHAR(4)) +RIGHT('0' + CAST(CAST(RIGHT(PERIOD, 2) AS INT) - 1 AS NVARCHAR(2)), 2)
             END 
         ELSE PERIOD 
     END AS LEAVEPERIOD 
 FROM P_HTRX 
 WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE + @" 
     AND PERIOD = " + this.GetParamSyntax() + ColumnNames.PERIOD +
     @" AND TRANSTYPE IN('NPL_DAY', 'ABSENT') 
     AND FREQUENCY > 0) AS Subquery  WHERE LEAVEPERIOD <> @PERIOD GROUP BY LEAVEPERIOD;";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                blnFlag = true;
                Rewind();
            }

            parameter.Clear();
            return blnFlag;
        }

        /// <summary>
        /// Sums DAY over the employee's approved rows between the dates inclusive, by date only,
        /// skipping LIEU rows. It returns 0 when the sum cannot be read as a double.
        /// </summary>
        public virtual double GetLeaveDays(string EMPCODE, DateTime STARTDATE,DateTime ENDDATE)
        {
            double dblOut = 0;

            var parameter = new Dictionary<string, object>();
            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyyy-MM-dd"));
            parameter.Add(this.GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyyy-MM-dd"));

            IDbCommand command = this.CreateParameters(parameter);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT SUM(DAY) AS DAYS FROM LEAV_TRX WHERE EMPCODE = " + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND CAST([DATE] AS DATE) >= " + this.GetParamSyntax() + "STARTDATE" +
                " AND CAST([DATE] AS DATE) <= " + this.GetParamSyntax() + "ENDDATE" +
                " AND APPROVED='Y' AND LEAVE_CODE <> 'LIEU'";

            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = command;

            try
            {
                // ExecuteScalar runs the command directly, and unlike Fill it does not open a
                // closed connection, so the connection must already be open. The unboxing cast
                // needs a boxed double: when no rows match, SUM yields NULL, which arrives as
                // DBNull, the cast throws, and 0 is returned.
                dblOut = (double)dataAdapter.SelectCommand.ExecuteScalar();
            }
            catch (Exception ex)
            {
                // sErrMsg is inherited. It keeps the last failure's message, and nothing here
                // resets it after a successful call.
                sErrMsg = ex.Message.ToString();
            }
            
            
            parameter.Clear();
            return dblOut;
        }
        /// <summary>
        /// Writes the first table's pending changes back to LEAV_TRX, with iSelection choosing the
        /// UPDATE form in CreateUpdateCommand. Any exception, including the one raised when dataSet
        /// has no table yet, is thrown again as a new Exception carrying only the message text.
        /// </summary>
        public virtual void Save(int iSelection)
        {
            var blnFlagForInsert = false;
            var blnFlagForUpdate = false;
            var blnFlagForDelete = false;
            try
            {   
                // The scan only records which kinds of change exist, so each command is built at
                // most once. Rows in Unchanged or Detached state set no flag.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow tmpRow in dataSet.Tables[0].Rows)
                    {
                        switch (tmpRow.RowState)
                        {
                            case DataRowState.Added:
                                blnFlagForInsert = true;
                                break;
                            case DataRowState.Modified:
                                blnFlagForUpdate = true;
                                break;
                            case DataRowState.Deleted:
                                blnFlagForDelete = true;
                                break;
                        }
                    }
                }


                // A fresh adapter receives only the commands for the row states found, each with
                // the current connection and transaction. The CreateInsertCommand,
                // CreateUpdateCommand and CreateDeleteCommand builders leave both of these unset.
                dataAdapter = this.GetAdapter();
                if (blnFlagForInsert)
                {
                    // Each command is built from param, whose values the setters keep in step with
                    // currentRow, so the properties for the row being saved must be set through
                    // this object before Save.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }

                if (blnFlagForUpdate)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelection);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }

                if (blnFlagForDelete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // DataAdapter.Update runs the attached command matching each Added, Modified or
                // Deleted row.
                var result = dataAdapter.Update(dataSet);
                // After a successful update, param returns to its defaults, so values set for this
                // save do not carry into the next one; if Update throws, this reset is skipped and
                // param keeps them.
                this.InitializeParam();
            }
            catch (Exception e)
            {
                // If the function detects an error, terminate the function and propagate the error.
                throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

        /// <summary>
        /// Prefers the connection given to the constructor and otherwise returns the base class's
        /// ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null) return connection;
            return this.ActiveConnection;
        }

        /// <summary>
        /// May return null, in which case commands run without a transaction.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Splits a comma-separated list into one named parameter per item and returns the
        /// placeholder list for an IN clause. With prefix "LEAVECODE" and values "'ANNU', SICK",
        /// the items "'ANNU'" and " SICK" become ANNU and SICK under GetParamSyntax()+"LEAVECODE0"
        /// and GetParamSyntax()+"LEAVECODE1", and the return value is those two names joined by ",
        /// ".
        /// </summary>
        private string BuildInList(Dictionary<string, object> parameter, string prefix, string values)
        {
            var names = new List<string>();
            // A null list is treated as empty, and splitting "" yields one empty item, so the IN
            // list still gets one parameter, bound to an empty string.
            var items = (values ?? "").Split(',');

            for (int index = 0; index < items.Length; index++)
            {
                string name = this.GetParamSyntax() + prefix + index;
                // Trimming spaces, then single quotes, then spaces again accepts codes both quoted
                // SQL-style and bare. Add throws if the dictionary already holds a key with the
                // same prefix and index.
                parameter.Add(name, items[index].Trim().Trim('\'').Trim());
                names.Add(name);
            }

            return string.Join(", ", names);
        }

        /// <summary>
        /// Marks currentRow for deletion; a row still in Added state is removed outright by Delete.
        /// The DELETE that Save builds matches LEAVE_CODE, EMPCODE, DATE and ID taken from param,
        /// which the loaders do not fill from the row.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if ((currentRow != null))
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Releases the employee's rows from one pay run by setting PAY_PERIOD and PAY_CYCLE to
        /// empty strings wherever both equal the given values. The argument order is EMPCODE,
        /// CYCLE, PERIOD, and the method returns false when anything throws, because the catch
        /// discards the exception.
        /// </summary>
        public virtual bool UpdateDirect1(string EMPCODE, string CYCLE, string PERIOD)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PAY_CYCLE, CYCLE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PAY_PERIOD, PERIOD);

            try
            {
                IDbCommand command = this.CreateParameters(parameter);
                command.Connection = this.GetConnection();
                command.CommandType = CommandType.Text;
                command.CommandText = "update LEAV_TRX set PAY_PERIOD='', PAY_CYCLE='' " +
                    "where PAY_PERIOD=" + this.GetParamSyntax() + ColumnNames.PAY_PERIOD + " " +
                    "and PAY_CYCLE=" + this.GetParamSyntax() + ColumnNames.PAY_CYCLE + " " +
                    "and EMPCODE=" + this.GetParamSyntax() + ColumnNames.EMPCODE + " ";
                command.Transaction = this.GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = command;
                // ExecuteNonQuery runs immediately on the connection from GetConnection, which
                // must already be open; the adapter only holds the command here.
                dataAdapter.UpdateCommand.ExecuteNonQuery();

                parameter.Clear();
                blnFlag = true;
            }
            catch { }

            return blnFlag;
        }
        /// <summary>
        /// Sets PAY_PERIOD and PAY_CYCLE to the given PERIOD and CYCLE on every row whose AUTOID
        /// appears in the comma-separated AUTOID list, returning false if anything throws.
        /// </summary>
        public virtual bool UpdateDirect2(string AUTOID, string PERIOD, string CYCLE)
        {
            var blnFlag = false;

            var parameter = new Dictionary<string, object>();

            parameter.Add(this.GetParamSyntax() + ColumnNames.AUTOID, AUTOID);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PAY_CYCLE, CYCLE);
            parameter.Add(this.GetParamSyntax() + ColumnNames.PAY_PERIOD, PERIOD);

            var autoIds = new List<string>();
            // Only items that parse as int are kept and written back as plain digits, so the IN
            // list holds numbers only; for example, "12, x, 7" becomes IN (12, 7). If nothing
            // parses, the text ends in IN (), the database rejects it, and the catch returns
            // false.
            foreach (string item in (AUTOID ?? "").Split(','))
            {
                int autoId;
                if (int.TryParse(item.Trim(), out autoId)) autoIds.Add(autoId.ToString());
            }

            try
            {
                IDbCommand command = this.CreateParameters(parameter);
                command.Connection = this.GetConnection();
                command.CommandType = CommandType.Text;
                command.CommandText = "UPDATE LEAV_TRX SET PAY_PERIOD=" + this.GetParamSyntax() + ColumnNames.PAY_PERIOD + ", " +
                    "PAY_CYCLE=" + this.GetParamSyntax() + ColumnNames.PAY_CYCLE + " " +
                    "WHERE AUTOID IN (" + string.Join(", ", autoIds) + ")";
                command.Transaction = this.GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = command;
                dataAdapter.UpdateCommand.ExecuteNonQuery();

                parameter.Clear();
                blnFlag = true;
            }
            catch { }

            return blnFlag;
        }

        // <summary>
        // This procedure gets the row state
        // </summary>


        public DataRowState RowState()
        {
            // Reports currentRow's state, or Detached when there is none. dataSet.Tables[0] throws
            // when the set has no table, so call this after a load or AddNew.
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
        /// <summary>
        /// Counts the rows visible in the default view. Deleted rows are hidden by its default
        /// state filter, so three rows with one marked deleted count as two, and a set without a
        /// table counts as 0.
        /// </summary>
        public int RowCount
        {
            get
            {
                int intRecordCount = 0;
                if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
                {
                    intRecordCount = dataSet.Tables[0].DefaultView.Count;
                }
                return intRecordCount;
            }
        }

        /// <summary>
        /// Resets iteration to the first row of the default view and makes that row currentRow;
        /// with no visible rows, both currentRow and the enumerator end as null. A dataSet with no
        /// table makes Tables[0] throw here as well.
        /// </summary>
        public void Rewind()
        {
            this.currentRow = null;
            this.enumerator = null;
            DataRowView tmpDV = null;

            if ((this.dataSet.Tables[0] != null))
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This first MoveNext places the enumerator on row one, so the caller's next
                    // MoveNext returns the second row. The usual walk is Rewind, read the
                    // properties, then repeat while MoveNext returns true.
                    enumerator.MoveNext();
                    tmpDV = (DataRowView)enumerator.Current;
                    currentRow = tmpDV.Row;
                }
            }
        }

        /// <summary>
        /// Advances to the next view row and updates currentRow. It returns false, with currentRow
        /// unchanged, at the end of the view or when no enumerator exists.
        /// </summary>
        public bool MoveNext()
        {
            DataRowView tmpDV = null;
            bool blnFlag = false;

            if ((this.enumerator != null))
            {
                if (enumerator.MoveNext())
                {
                    tmpDV = (DataRowView)enumerator.Current;
                    currentRow = tmpDV.Row;
                    blnFlag = true;
                }
            }

            return blnFlag;
        }
        /// <summary>
        /// Removes all rows from every table while keeping their columns, so a later AddNew reuses
        /// the kept schema. It returns true only when a first table exists and is now empty, and
        /// false when the set has no table. currentRow and the enumerator are left as they were.
        /// </summary>
        public bool ClearDataSet()
        {
            var blnFlag = false;
            this.dataSet.Clear();

            if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0)) blnFlag = true;
            return blnFlag;
        }
        /// <summary>
        /// Exposes the live dataSet rather than a copy, so edits made through it are seen by Save
        /// and by the properties.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return this.dataSet;
            }
        }

        #region Create CommandObjects

        /// <summary>
        /// The INSERT lists the 13 columns from LEAVE_CODE through IDLIEU. AUTOID, PAY_CYCLE,
        /// PAY_PERIOD and the EMPLOYEE fields are left out, so values set for them are not
        /// inserted, and Save attaches the connection and transaction.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand command = this.CreateParameters(param);

            command.CommandType = CommandType.Text;
            command.CommandText = "INSERT INTO LEAV_TRX(" + 
                "LEAVE_CODE, " + 
                "EMPCODE, " + 
                "DATE, " + 
                "ID, " + 
                "YEAR, " + 
                "MONTH, " + 
                "PERIOD, " + 
                "CYCLE, " + 
                "DAY, " + 
                "HOUR, " + 
                "APPROVED, " + 
                "C_L_TYPE, " + 
                "IDLIEU) VALUES (" + 
                GetParamSyntax() + ColumnNames.LEAVE_CODE + ", " + 
                GetParamSyntax() + ColumnNames.EMPCODE + ", " + 
                GetParamSyntax() + ColumnNames.DATE + ", " + 
                GetParamSyntax() + ColumnNames.ID + ", " + 
                GetParamSyntax() + ColumnNames.YEAR + ", " + 
                GetParamSyntax() + ColumnNames.MONTH + ", " + 
                GetParamSyntax() + ColumnNames.PERIOD + ", " + 
                GetParamSyntax() + ColumnNames.CYCLE + ", " + 
                GetParamSyntax() + ColumnNames.DAY + ", " + 
                GetParamSyntax() + ColumnNames.HOUR + ", " +
                GetParamSyntax() + ColumnNames.APPROVED + ", " +
                GetParamSyntax() + ColumnNames.C_L_TYPE + ", " +
                GetParamSyntax() + ColumnNames.IDLIEU + ");";
            return command;
        }

        /// <summary>
        /// iSelection 0 sets the pay-run fields by the four-part key, 1 does the same by AUTOID, 3
        /// sets C_L_TYPE by AUTOID, and 4 sets C_L_TYPE and PERIOD by AUTOID. Any other value, 2
        /// included, rewrites all 13 insertable columns by the four-part key.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int iSelection)
        {
            IDbCommand command = this.CreateParameters(param);

            command.CommandType = CommandType.Text;

            if (iSelection == 0)
            {
                command.CommandText = "UPDATE LEAV_TRX SET " +
                    "PAY_CYCLE=" + this.GetParamSyntax() + ColumnNames.PAY_CYCLE + ", " +
                    "PAY_PERIOD=" + this.GetParamSyntax() + ColumnNames.PAY_PERIOD + " " +
                    "WHERE LEAVE_CODE=" + this.GetParamSyntax() + ColumnNames.LEAVE_CODE +
                    " AND EMPCODE=" + this.GetParamSyntax() + ColumnNames.EMPCODE +
                    " AND DATE=" + this.GetParamSyntax() + ColumnNames.DATE +
                    " AND ID=" + this.GetParamSyntax() + ColumnNames.ID + ";";
            }
            else if (iSelection == 1)
            {
                // AUTOID reaches param only through the AUTOID setter, so it must be assigned
                // before Save for selections 1, 3 and 4; otherwise the WHERE clause gets the
                // constructor's null or InitializeParam's 0.
                command.CommandText = "UPDATE LEAV_TRX SET " +
                    "PAY_CYCLE=" + this.GetParamSyntax() + ColumnNames.PAY_CYCLE + ", " +
                    "PAY_PERIOD=" + this.GetParamSyntax() + ColumnNames.PAY_PERIOD + " " +
                    "WHERE AUTOID=" + this.GetParamSyntax() + ColumnNames.AUTOID + ";";
            }
            else if (iSelection == 3)
            {
                command.CommandText = "UPDATE LEAV_TRX SET " +
                    "C_L_TYPE =" + this.GetParamSyntax() + ColumnNames.C_L_TYPE + " " +
                    "WHERE AUTOID=" + this.GetParamSyntax() + ColumnNames.AUTOID + ";";
            }
            else if (iSelection == 4)
            {
                command.CommandText = "UPDATE LEAV_TRX SET " +
                    "C_L_TYPE =" + this.GetParamSyntax() + ColumnNames.C_L_TYPE + ", " +
                    "PERIOD=" + this.GetParamSyntax() + ColumnNames.PERIOD + " " +
                    "WHERE AUTOID=" + this.GetParamSyntax() + ColumnNames.AUTOID + ";";
            }
            else
            {
                // SET and WHERE read the same four key placeholders, so this form finds the row by
                // those values and writes the same values back; it cannot move a row to a new key.
                command.CommandText = "UPDATE LEAV_TRX SET " +
                "LEAVE_CODE=" + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + ", " +
                "EMPCODE=" + this.GetParamSyntax() + ColumnNames.EMPCODE + ", " +
                "DATE=" + this.GetParamSyntax() + ColumnNames.DATE + ", " +
                "ID=" + this.GetParamSyntax() + ColumnNames.ID + ", " +
                "YEAR=" + this.GetParamSyntax() + ColumnNames.YEAR + ", " +
                "MONTH=" + this.GetParamSyntax() + ColumnNames.MONTH + ", " +
                "PERIOD=" + this.GetParamSyntax() + ColumnNames.PERIOD + ", " +
                "CYCLE=" + this.GetParamSyntax() + ColumnNames.CYCLE + ", " +
                "DAY=" + this.GetParamSyntax() + ColumnNames.DAY + ", " +
                "HOUR=" + this.GetParamSyntax() + ColumnNames.HOUR + ", " +
                "APPROVED=" + this.GetParamSyntax() + ColumnNames.APPROVED + ", " +
                "C_L_TYPE=" + this.GetParamSyntax() + ColumnNames.C_L_TYPE + ", " +
                "IDLIEU=" + this.GetParamSyntax() + ColumnNames.IDLIEU + " " +
                "WHERE LEAVE_CODE=" + this.GetParamSyntax() + ColumnNames.LEAVE_CODE + 
                    " AND EMPCODE=" + this.GetParamSyntax() + ColumnNames.EMPCODE +
                    " AND DATE=" + this.GetParamSyntax() + ColumnNames.DATE +
                    " AND ID=" + this.GetParamSyntax() + ColumnNames.ID + ";";
            }
                return command;
        }

        /// <summary>
        /// Matches the four-part key alone, with the key values read from param.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            var command = this.CreateParameters(param);

            command.CommandType = CommandType.Text;
            command.CommandText = "DELETE FROM LEAV_TRX WHERE " +
                "LEAVE_CODE=" + this.GetParamSyntax() + ColumnNames.LEAVE_CODE +
                " AND  EMPCODE=" + this.GetParamSyntax() + ColumnNames.EMPCODE +
                " AND  DATE=" + this.GetParamSyntax() + ColumnNames.DATE +
                " AND  ID=" + this.GetParamSyntax() + ColumnNames.ID + ";";
            return command;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads AUTOID from currentRow as an Int32, giving 0 when there is no row, the value is
        /// DBNull, or the column holds another type. The setter writes only param and leaves the
        /// row untouched, which is what the AUTOID-based update forms need.
        /// </summary>
        public virtual Int32 AUTOID
        {
            get
            {
                try
                {
                    return ((Int32)currentRow[ColumnNames.AUTOID]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                param[GetParamSyntax() + ColumnNames.AUTOID] = value;
            }
        }

        /// <summary>
        /// Returns "" on any failure, including a DBNull value, since the string cast throws.
        /// Setting it needs a current row and writes both the row and param.
        /// </summary>
        public virtual string LEAVE_CODE
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.LEAVE_CODE]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.LEAVE_CODE] = value;
                param[GetParamSyntax() + ColumnNames.LEAVE_CODE] = value;
            }
        }

        /// <summary>
        /// Same pattern as LEAVE_CODE. Setting it changes the key value that the DELETE and the
        /// key-based UPDATE forms match on.
        /// </summary>
        public virtual string EMPCODE
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.EMPCODE]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.EMPCODE] = value;
                param[GetParamSyntax() + ColumnNames.EMPCODE] = value;
            }
        }

        /// <summary>
        /// Falls back to 1 January 1900 when the row or value is missing, matching the DATE default
        /// that InitializeParam puts in param.
        /// </summary>
        public virtual DateTime DATE
        {
            get
            {
                try
                {
                    return ((DateTime)currentRow[ColumnNames.DATE]);
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE] = value;
                param[GetParamSyntax() + ColumnNames.DATE] = value;
            }
        }

        /// <summary>
        /// Held as double, the same type the four-part LoadByKey takes for ID. A column value of
        /// another numeric type makes the unboxing cast fail, and the getter returns 0.
        /// </summary>
        public virtual double ID
        {
            get
            {
                try
                {
                    return ((double)currentRow[ColumnNames.ID]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.ID] = value;
                param[GetParamSyntax() + ColumnNames.ID] = value;
            }
        }

        /// <summary>
        /// Unboxes to Int32, so only an int column value reads back; anything else, DBNull
        /// included, returns 0.
        /// </summary>
        public virtual int YEAR
        {
            get
            {
                try
                {
                    return ((Int32)currentRow[ColumnNames.YEAR]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.YEAR] = value;
                param[GetParamSyntax() + ColumnNames.YEAR] = value;
            }
        }

        /// <summary>
        /// Same Int32 rule as YEAR. The setter writes the row first, so with no current row it
        /// throws before param changes.
        /// </summary>
        public virtual int MONTH
        {
            get
            {
                try
                {
                    return ((Int32)currentRow[ColumnNames.MONTH]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.MONTH] = value;
                param[GetParamSyntax() + ColumnNames.MONTH] = value;
            }
        }

        /// <summary>
        /// Compared as text by many loaders. The setter's value goes into the INSERT, the full
        /// UPDATE and the iSelection 4 update.
        /// </summary>
        public virtual string PERIOD
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.PERIOD]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.PERIOD] = value;
                param[GetParamSyntax() + ColumnNames.PERIOD] = value;
            }
        }

        /// <summary>
        /// Text value. The setter feeds CYCLE in the INSERT and the full UPDATE; the pay-run fields
        /// have their own PAY_CYCLE property.
        /// </summary>
        public virtual string CYCLE
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.CYCLE]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CYCLE] = value;
                param[GetParamSyntax() + ColumnNames.CYCLE] = value;
            }
        }

        /// <summary>
        /// Read as double, with 0 on DBNull or another type; GetLeaveDays sums this column on the
        /// server rather than through this property.
        /// </summary>
        public virtual double DAY
        {
            get
            {
                try
                {
                    return ((double)currentRow[ColumnNames.DAY]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.DAY] = value;
                param[GetParamSyntax() + ColumnNames.DAY] = value;
            }
        }
        /// <summary>
        /// Read as double with the same 0 fallback as DAY; written by the INSERT and the full
        /// UPDATE.
        /// </summary>
        public virtual double HOUR
        {
            get
            {
                try
                {
                    return ((double)currentRow[ColumnNames.HOUR]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.HOUR] = value;
                param[GetParamSyntax() + ColumnNames.HOUR] = value;
            }
        }
        /// <summary>
        /// Most loaders filter on 'Y', while LoadLeaveCodeValidation also accepts 'c'.
        /// </summary>
        public virtual string APPROVED
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.APPROVED]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.APPROVED] = value;
                param[GetParamSyntax() + ColumnNames.APPROVED] = value;
            }
        }

        /// <summary>
        /// Not part of the INSERT. It reaches the database only through the iSelection 0 and 1
        /// updates, or through UpdateDirect1 and UpdateDirect2.
        /// </summary>
        public virtual string PAY_CYCLE
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.PAY_CYCLE]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.PAY_CYCLE] = value;
                param[GetParamSyntax() + ColumnNames.PAY_CYCLE] = value;
            }
        }

        /// <summary>
        /// A null or empty value marks a row as unassigned for the NPLNotProcess loaders, and
        /// UpdateDirect1 resets it to empty.
        /// </summary>
        public virtual string PAY_PERIOD
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.PAY_PERIOD]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.PAY_PERIOD] = value;
                param[GetParamSyntax() + ColumnNames.PAY_PERIOD] = value;
            }
        }

        /// <summary>
        /// Written by the INSERT, the full UPDATE and the iSelection 3 and 4 updates.
        /// LoadByKeyNPLNotProcessWithoutType picks only rows where it is null or empty.
        /// </summary>
        public virtual string C_L_TYPE
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.C_L_TYPE]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.C_L_TYPE] = value;
                param[GetParamSyntax() + ColumnNames.C_L_TYPE] = value;
            }
        }

        /// <summary>
        /// Unboxes to Int32 with 0 as the fallback; written by the INSERT and the full UPDATE.
        /// </summary>
        public virtual int IDLIEU
        {
            get
            {
                try
                {
                    return ((Int32)currentRow[ColumnNames.IDLIEU]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.IDLIEU] = value;
                param[GetParamSyntax() + ColumnNames.IDLIEU] = value;
            }
        }

        /// <summary>
        /// Filled when the current row comes from the EMPLOYEE join in LoadLeaveCodeValidation. No
        /// command built here writes it, so setting it changes only the in-memory row and param.
        /// </summary>
        public virtual string IS_SEMI_MTH
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.IS_SEMI_MTH]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.IS_SEMI_MTH] = value;
                param[GetParamSyntax() + ColumnNames.IS_SEMI_MTH] = value;
            }
        }

        /// <summary>
        /// Same source and rule as IS_SEMI_MTH: read from EMPLOYEE through LoadLeaveCodeValidation,
        /// never written back to the database.
        /// </summary>
        public virtual string STOP_IND
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.STOP_IND]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.STOP_IND] = value;
                param[GetParamSyntax() + ColumnNames.STOP_IND] = value;
            }
        }

        /// <summary>
        /// Employee field from the same join; it falls back to "" when the current row lacks the
        /// column or holds DBNull.
        /// </summary>
        public virtual string PAY_GROUP
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.PAY_GROUP]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.PAY_GROUP] = value;
                param[GetParamSyntax() + ColumnNames.PAY_GROUP] = value;
            }
        }

        /// <summary>
        /// Read through a string cast, so a value of any other type, or DBNull, returns "".
        /// </summary>
        public virtual string STOP_STDATE
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.STOP_STDATE]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.STOP_STDATE] = value;
                param[GetParamSyntax() + ColumnNames.STOP_STDATE] = value;
            }
        }

        /// <summary>
        /// Same string-cast rule as STOP_STDATE; setting it needs a row that has this column, or
        /// the DataRow indexer throws.
        /// </summary>
        public virtual string STOP_ENDDATE
        {
            get
            {
                try
                {
                    return ((string)currentRow[ColumnNames.STOP_ENDDATE]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.STOP_ENDDATE] = value;
                param[GetParamSyntax() + ColumnNames.STOP_ENDDATE] = value;
            }
        }
        #endregion

    }

}
