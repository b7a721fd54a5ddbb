/*
 * Reads and writes rows of the YTDEMPL table of year-to-date employee figures, in two styles. In
 * the cursor style, LoadByKey, LoadByKeyOverPeriod or LoadNearest fill dataSet with a single table
 * and point currentRow at its first row; the typed properties then read or write columns of
 * currentRow, and Rewind and MoveNext walk that table's DefaultView. In the direct style, most
 * remaining methods build SQL, swap its "@" placeholders for dbconn.ParamSyntax, put values in the
 * shared param field, run it through DbConnect, turn a non-empty dbconn.ErrMsg into an Exception
 * and set param back to null in finally. Property setters also collect values in param through
 * SetParam, so a direct-style call made between setters discards what they gathered.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class YTDEmployeeDAL
    {
        #region Field
        /// <summary>
        /// Parameter dictionary shared by the property setters and the direct-style methods.
        /// Setters add to it lazily through SetParam. Most direct-style methods replace it with a
        /// new dictionary and reset it to null in their finally blocks, so values collected by
        /// setters do not survive such a call. The cursor-style Load methods declare a local
        /// dictionary of the same name and leave this field untouched.
        /// </summary>
        private Dictionary<string, object> param;
        # endregion
        
        /// <summary>
        /// Row that every typed property reads and writes. It stays null until a Load method or
        /// Rewind finds at least one row; getters then fall back to their defaults through their
        /// catch blocks, while setters fail on the row write.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the DefaultView of the loaded table; only Rewind creates it. While it is
        /// null MoveNext returns false, so walking rows requires Rewind after a Load method.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Holds the table of the last cursor-style load; each Load method clears Tables before
        /// adding its own, so there is at most one table. Rewind and RowCount read Tables[0], so a
        /// Load method should run before them.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        private void SetParam(string key, object value)
        {
            if (param == null) param = new Dictionary<string, object>();
            param[key] = value;
        }

        /// <summary>
        /// YearToDate Employee column name 
        /// </summary>
        public class ColumnNames
        {
            /// <summary>
            /// Each constant's value equals its own name and matches the column string used by the
            /// property of the same name; EMP_CODE, PERIOD and CYCLE are read as strings, ID as an
            /// int and the rest as doubles.
            /// </summary>
            public const string EMP_CODE = "EMP_CODE";
            public const string PERIOD = "PERIOD";
            public const string CYCLE = "CYCLE";
            public const string CPFOWWAGE = "CPFOWWAGE";
            public const string CPFAWWAGE = "CPFAWWAGE";
            public const string EMPLOYEECPF = "EMPLOYEECPF";
            public const string EMPLOYERCPF = "EMPLOYERCPF";
            public const string OTWAGE = "OTWAGE";
            public const string NPLWAGE = "NPLWAGE";
            public const string NPLDAY = "NPLDAY";
            public const string ABSENTDAY = "ABSENTDAY";
            public const string WORKDAY = "WORKDAY";
            public const string GROSSWAGE = "GROSSWAGE";
            public const string GRP_BASIC = "GRP_BASIC";
            public const string GRP_ALLOWANCE = "GRP_ALLOWANCE";
            public const string GRP_TOTAL = "GRP_TOTAL";
            public const string GRP_C_SHIFT = "GRP_C_SHIFT";
            public const string GRP_1_SHIFT = "GRP_1_SHIFT";
            public const string GRP_2_SHIFT = "GRP_2_SHIFT";
            public const string GRP_3_SHIFT = "GRP_3_SHIFT";
            public const string GRP_4_SHIFT = "GRP_4_SHIFT";
            public const string GRP_5_SHIFT = "GRP_5_SHIFT";
            public const string GRP_6_SHIFT = "GRP_6_SHIFT";
            public const string GRP_AVG_SHIFT = "GRP_AVG_SHIFT";
            public const string GRP_D_RATE = "GRP_D_RATE";
            public const string GRP_H_RATE = "GRP_H_RATE";
            public const string ACTUAL_AW_PAID = "ACTUAL_AW_PAID";
            public const string OWCPFEMPEE = "OWCPFEMPEE";
            public const string OWCPFEMPER = "OWCPFEMPER";
            public const string AWCPFEMPEE = "AWCPFEMPEE";
            public const string AWCPFEMPER = "AWCPFEMPER";
            public const string NSPOT = "NSPOT";
            public const string NSPSHIFT = "NSPSHIFT";
            public const string NSPALLW = "NSPALLW";
            public const string NSPDAILY = "NSPDAILY";
            public const string NSPRATE = "NSPRATE";
            public const string MSOWAGE = "MSOWAGE";
            public const string MSO = "MSO";
            public const string BONUSP = "BONUSP";
            public const string BONUSPEE = "BONUSPEE";
            public const string BONUSPER = "BONUSPER";
            public const string ADJCPFWAGE = "ADJCPFWAGE";
            public const string CPFMAXBAL = "CPFMAXBAL";
            public const string MSOADDWAGE = "MSOADDWAGE";
            public const string MSOADD = "MSOADD";
            public const string UNIONWAGE = "UNIONWAGE";
            public const string ORI_OWWAGE = "ORI_OWWAGE";
            public const string ORI_AWWAGE = "ORI_AWWAGE";
            public const string ID = "ID";
        }
        /// <summary>
        /// YTDEmployeeDAL Constructor
        /// </summary>
        public YTDEmployeeDAL()
        {
        }
        /// <summary>
        /// Runs a stored procedure for the given period and returns its result as a table named
        /// CPFMaxTable. The procedure and its parameter set depend on dbconn.IsEncrypt. This method
        /// neither reads nor changes dataSet or currentRow.
        /// </summary>
        public DataTable LoadCPFMaxExcessReport(Period PeriodObj, DbConnect dbconn)
        {
            DataTable dtb = new DataTable();

            // Replaces whatever the property setters had gathered in the shared field; the finally
            // block below resets it to null.
            param = new Dictionary<string, object>();
            param.Add("@IRASPERIOD", PeriodObj.Value);
            // The "@Encrypt" parameter is added only in encrypted mode, so the plain procedure
            // receives "@IRASPERIOD" alone.
            if (dbconn.IsEncrypt == "T")
            {
                param.Add("@Encrypt", dbconn.IsEncrypt);
            }
            try
            {
                // Repeats the flag test made above, so the "_EN" procedure is the one that
                // receives "@Encrypt". Only the exact value "T" selects it; any other value,
                // including "t", uses the plain procedure.
                if (dbconn.IsEncrypt == "T")
                {
                    dbconn.ExecuteStoredProcedure("SP_GETCPFMAXREP_EN", dtb, param);
                }
                else
                    dbconn.ExecuteStoredProcedure("SP_GETCPFMAXREP", dtb, param);

                // DbConnect reports failures through ErrMsg, so a non-empty trimmed message is
                // raised here as an Exception and the table name is not set. The Trim call
                // requires ErrMsg to be non-null.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // The name is set only after a successful call, so a caller can locate the table
                // by this name.
                dtb.TableName = "CPFMaxTable";
            }
            finally
            {
                // Runs on both success and exception, leaving param null for the next caller.
                param = null;
            }

            return dtb;
        }
        /// <summary>
        /// Reset the current row to the first record
        /// </summary>
        public void Rewind()
        {
            // Clears the cursor first, so an empty view leaves currentRow null and makes MoveNext
            // return false.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // Walks the DefaultView rather than Rows, so a RowFilter or Sort set on the
                    // view decides which rows are visited and in what order. The Load methods, by
                    // contrast, set currentRow from Rows[0].
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // A new enumerator sits before the first item, so one MoveNext is needed
                    // before Current; the Count check above guarantees there is a first item.
                    // currentRow is then taken from the DataRowView's underlying Row.
                    enumerator.MoveNext();
                    DataRowView view = enumerator.Current as DataRowView;
                    currentRow = view.Row;
                }
            }
        }
        /// <summary>
        /// Move the current row to the next record
        /// </summary>
        /// <returns>true if there is a next record; else false</returns>
        public bool MoveNext()
        {
            bool returnVal = false;
            // Returns false when Rewind has not run or the view is exhausted; in the latter case
            // currentRow stays on the last row. Example with three rows: Rewind gives row 1,
            // MoveNext returns true with row 2, true with row 3, then false with currentRow still
            // row 3.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView view = enumerator.Current as DataRowView;
                currentRow = view.Row;
                returnVal = true;
            }
            return returnVal;
        }
        /// <summary>
        /// Number of loaded rows
        /// </summary>
        public int RowCount
        {
            get
            {
                int count = 0;
                if (dataSet.Tables[0] != null)
                {
                    // Counts the DefaultView, so it reflects any view filter, whereas the Load
                    // methods test Rows.Count.
                    count = dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }
        /// <summary>
        /// LoadByKeyOverPeriod
        /// </summary>
        /// <param name="EMP_CODE"></param>
        /// <param name="PERIOD"></param>
        /// <returns>true if 1 row is loaded; else return false</returns>
        public virtual bool LoadByKeyOverPeriod(string EMP_CODE, string PERIOD, DbConnect dbconn)
        {
            // Loads every row for the employee whose PERIOD is not below the given one and points
            // currentRow at the first row returned. It returns true whenever at least one row
            // comes back. Walking further rows needs Rewind, because the enumerator is not reset
            // here and may still belong to an earlier table.
            bool returnVal = false;
            DataTable table = new DataTable();
            // create Parameters
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Null arguments are replaced with empty strings so the parameter values are never
            // null.
            if (EMP_CODE == null) EMP_CODE = "";
            if (PERIOD == null) PERIOD = "";
            param.Add("@EMP_CODE", EMP_CODE);
            param.Add("@PERIOD", PERIOD);
            // The placeholders keep the "@" prefix as written, unlike the direct-style methods
            // that swap it for dbconn.ParamSyntax, and false is passed in place of dbconn.dbTrans.
            dbconn.FillTable("SELECT * FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD >= @PERIOD", false, ref table, param);
            // Discards the previously loaded table, so earlier currentRow values are no longer
            // reachable through dataSet.
            dataSet.Tables.Clear();
            dataSet.Tables.Add(table);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnVal = true;
            }
            // Clears the local dictionary only; the shared param field is not involved here.
            param.Clear();
            return returnVal;
        }
        /// <summary>
        /// Returns a numeric column of YTD_Obj, not of this instance, chosen by name. The name is
        /// upper-cased and trimmed, so " grosswage" selects YTD_Obj.GROSSWAGE. Names without a case
        /// below, such as the key columns EMP_CODE, PERIOD and CYCLE, reach the default branch and
        /// give 0. YTD_Obj's properties themselves give 0 when it has no current row.
        /// </summary>
        public double GetYTDValue(string CFIELD, YTDEmployeeDAL YTD_Obj)
        {
            double MediVal = 0;
            // CFIELD must not be null, since ToUpper is called on it directly.
            switch (CFIELD.ToUpper().Trim())
            {
                case "CPFOWWAGE":
                    MediVal = YTD_Obj.CPFOWWAGE;
                    break;
                case "CPFAWWAGE":
                    MediVal = YTD_Obj.CPFAWWAGE;
                    break;
                case "EMPLOYEECPF":
                    MediVal = YTD_Obj.EMPLOYEECPF;
                    break;
                case "EMPLOYERCPF":
                    MediVal = YTD_Obj.EMPLOYERCPF;
                    break;
                case "OTWAGE":
                    MediVal = YTD_Obj.OTWAGE;
                    break;
                case "NPLWAGE":
                    MediVal = YTD_Obj.NPLWAGE;
                    break;
                case "NPLDAY":
                    MediVal = YTD_Obj.NPLDAY;
                    break;
                case "ABSENTDAY":
                    MediVal = YTD_Obj.ABSENTDAY;
                    break;
                case "GROSSWAGE":
                    MediVal = YTD_Obj.GROSSWAGE;
                    break;
                case "GRP_BASIC":
                    MediVal = YTD_Obj.GRP_BASIC;
                    break;
                case "GRP_ALLOWANCE":
                    MediVal = YTD_Obj.GRP_ALLOWANCE;
                    break;
                case "WORKDAY":
                    MediVal = YTD_Obj.WORKDAY;
                    break;
                case "GRP_TOTAL":
                    MediVal = YTD_Obj.GRP_TOTAL;
                    break;
                case "GRP_C_SHIFT":
                    MediVal = YTD_Obj.GRP_C_SHIFT;
                    break;
                case "GRP_1_SHIFT":
                    MediVal = YTD_Obj.GRP_1_SHIFT;
                    break;
                case "GRP_2_SHIFT":
                    MediVal = YTD_Obj.GRP_2_SHIFT;
                    break;
                case "GRP_3_SHIFT":
                    MediVal = YTD_Obj.GRP_3_SHIFT;
                    break;
                case "GRP_4_SHIFT":
                    MediVal = YTD_Obj.GRP_4_SHIFT;
                    break;
                case "GRP_5_SHIFT":
                    MediVal = YTD_Obj.GRP_5_SHIFT;
                    break;
                case "GRP_6_SHIFT":
                    MediVal = YTD_Obj.GRP_6_SHIFT;
                    break;
                case "GRP_AVG_SHIFT":
                    MediVal = YTD_Obj.GRP_AVG_SHIFT;
                    break;
                case "GRP_D_RATE":
                    MediVal = YTD_Obj.GRP_D_RATE;
                    break;
                case "GRP_H_RATE":
                    MediVal = YTD_Obj.GRP_H_RATE;
                    break;
                case "ACTUAL_AW_PAID":
                    MediVal = YTD_Obj.ACTUAL_AW_PAID;
                    break;
                case "OWCPFEMPEE":
                    MediVal = YTD_Obj.OWCPFEMPEE;
                    break;
                case "OWCPFEMPER":
                    MediVal = YTD_Obj.OWCPFEMPER;
                    break;
                case "AWCPFEMPEE":
                    MediVal = YTD_Obj.AWCPFEMPEE;
                    break;
                case "AWCPFEMPER":
                    MediVal = YTD_Obj.AWCPFEMPER;
                    break;
                case "NSPOT":
                    MediVal = YTD_Obj.NSPOT;
                    break;
                case "NSPSHIFT":
                    MediVal = YTD_Obj.NSPSHIFT;
                    break;
                case "NSPALLW":
                    MediVal = YTD_Obj.NSPALLW;
                    break;
                case "NSPDAILY":
                    MediVal = YTD_Obj.NSPDAILY;
                    break;
                case "MSOWAGE":
                    MediVal = YTD_Obj.MSOWAGE;
                    break;
                case "MSO":
                    MediVal = YTD_Obj.MSO;
                    break;
                case "BONUSP":
                    MediVal = YTD_Obj.BONUSP;
                    break;
                case "BONUSPEE":
                    MediVal = YTD_Obj.BONUSPEE;
                    break;
                case "BONUSPER":
                    MediVal = YTD_Obj.BONUSPER;
                    break;
                case "ADJCPFWAGE":
                    MediVal = YTD_Obj.ADJCPFWAGE;
                    break;
                case "CPFMAXBAL":
                    MediVal = YTD_Obj.CPFMAXBAL;
                    break;
                case "MSOADDWAGE":
                    MediVal = YTD_Obj.MSOADDWAGE;
                    break;
                case "MSOADD":
                    MediVal = YTD_Obj.MSOADD;
                    break;
                case "UNIONWAGE":
                    MediVal = YTD_Obj.UNIONWAGE;
                    break;
                case "ORI_OWWAGE":
                    MediVal = YTD_Obj.ORI_OWWAGE;
                    break;
                case "ORI_AWWAGE":
                    MediVal = YTD_Obj.ORI_AWWAGE;
                    break;
                // An unmatched name leaves MediVal at its starting value of 0, which cannot be
                // told apart from a stored zero.
                default:
                    break;
            }
            return MediVal;
        }
        /// <summary>
        /// LoadNearest
        /// </summary>
        /// <param name="EMP_CODE"></param>
        /// <param name="PERIOD"></param>
        /// <returns></returns>
        public virtual bool LoadNearest(string EMP_CODE, string PERIOD, DbConnect dbconn)
        {
            // Loads every row for the employee, ordered by the absolute distance between the
            // numeric PERIOD and the requested one, and makes the closest row current. Example:
            // stored periods 202301 and 202306 with a request of 202304 give differences 3 and 2,
            // so the 202306 row becomes currentRow. The query's ORDER BY does not settle the order
            // of rows at equal distance.
            bool returnVal = false;
            DataTable table = new DataTable();
            // create Parameters
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Nulls become empty strings here as in LoadByKeyOverPeriod.
            if (EMP_CODE == null) EMP_CODE = "";
            if (PERIOD == null) PERIOD = "";
            param.Add("@EMP_CODE", EMP_CODE);
            param.Add("@PERIOD", PERIOD);
            // CAST(PERIOD AS INT) requires each PERIOD stored for this employee to be numeric
            // text; the DIFF column appears first in the loaded table, ahead of the table's own
            // columns.
            dbconn.FillTable("SELECT ABS(CAST(PERIOD AS INT)-@PERIOD) AS DIFF, * FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE ORDER BY DIFF;", false, ref table, param);
            dataSet.Tables.Clear();
            dataSet.Tables.Add(table);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnVal = true;
            }
            param.Clear();
            return returnVal;
        }
        /// <summary>
        /// LoadByKey
        /// </summary>
        /// <returns>true if 1 row is loaded; false if no row is loaded</returns>
        public virtual bool LoadByKey(string EMP_CODE, string PERIOD, string CYCLE, DbConnect dbconn)
        {
            // Exact-key load of the cursor style: rows matching employee, period and cycle fill
            // dataSet and the first becomes currentRow. Unlike the two other cursor loads, the
            // arguments are passed as given, without replacing nulls.
            bool returnVal = false;
            DataTable table = new DataTable();
            // create Parameters
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("@EMP_CODE", EMP_CODE);
            param.Add("@PERIOD", PERIOD);
            param.Add("@CYCLE", CYCLE);
            dbconn.FillTable("SELECT * FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE;", false, ref table, param);
            dataSet.Tables.Clear();
            dataSet.Tables.Add(table);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnVal = true;
            }
            param.Clear();
            return returnVal;
        }
        /// <summary>
        /// Direct-style exact-key lookup that returns the rows as a new table and leaves dataSet
        /// and currentRow unchanged. The values come from obj.EMP_CODE, obj.Period.Value and
        /// obj.Cycle.Code, and the query runs inside dbconn.dbTrans.
        /// </summary>
        public DataTable LoadByKey(YearToDate obj, DbConnect dbconn)
        {
            DataTable dTbl = new DataTable();
            string strSQL = "SELECT * FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            // Replace swaps every "@" in the SQL text for the provider's prefix, and the
            // dictionary keys below are built with that same prefix so the names match. Example:
            // with ParamSyntax ":" the text holds ":EMP_CODE" and the key is ":EMP_CODE".
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_CODE", obj.EMP_CODE }, { dbconn.ParamSyntax + "PERIOD", obj.Period.Value }, { dbconn.ParamSyntax + "CYCLE", obj.Cycle.Code } };

            try
            {

                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception Exp)
            {
                throw Exp;
            }
            finally
            {
                param = null;
            }
            return dTbl;

        }
        # region Property
        public virtual Int32 ID
        {
            get
            {
                try
                {
                    return (int)currentRow["ID"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                SetParam("@ID", value);
            }
        }
        /// <summary>
        /// Pattern shared by the properties below: the getter unboxes the column of currentRow and
        /// returns a default ("" or 0) on any exception, and the setter writes the row first and
        /// then records the value in param. With no current row the row write throws, so SetParam
        /// is not reached.
        /// </summary>
        public virtual string EMP_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["EMP_CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["EMP_CODE"] = value;
                SetParam("@EMP_CODE", value);
            }
        }
        /// <summary>
        /// PERIOD is held as a string, so ordering comparisons in the SQL of this class depend on
        /// how the column is stored; LoadNearest casts it to INT to measure distance.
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
                this.currentRow["PERIOD"] = value;
                SetParam("@PERIOD", value);
            }
        }
        /// <summary>
        /// CYCLE is the third part of the key used by LoadByKey, DeleteByCodePeriodCycle, UpdateCPF
        /// and UpdateOwAw.
        /// </summary>
        public virtual string CYCLE
        {
            get
            {
                try
                {
                    return (string)currentRow["CYCLE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["CYCLE"] = value;
                SetParam("@CYCLE", value);
            }
        }
        /// <summary>
        /// Unboxing with (double) succeeds only when the column holds a double; a decimal or int
        /// value, as well as DBNull, makes the cast throw and the getter return 0. The same holds
        /// for every double property below.
        /// </summary>
        public virtual double CPFOWWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["CPFOWWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["CPFOWWAGE"] = value;
                SetParam("@CPFOWWAGE", value);
            }
        }
        public virtual double CPFAWWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["CPFAWWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["CPFAWWAGE"] = value;
                SetParam("@CPFAWWAGE", value);
            }
        }
        public virtual double EMPLOYEECPF
        {
            get
            {
                try
                {
                    return (double)currentRow["EMPLOYEECPF"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["EMPLOYEECPF"] = value;
                SetParam("@EMPLOYEECPF", value);
            }
        }
        public virtual double EMPLOYERCPF
        {
            get
            {
                try
                {
                    return (double)currentRow["EMPLOYERCPF"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["EMPLOYERCPF"] = value;
                SetParam("@EMPLOYERCPF", value);
            }
        }
        public virtual double OTWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["OTWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["OTWAGE"] = value;
                SetParam("@OTWAGE", value);
            }
        }
        public virtual double NPLWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["NPLWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["NPLWAGE"] = value;
                SetParam("@NPLWAGE", value);
            }
        }
        public virtual double NPLDAY
        {
            get
            {
                try
                {
                    return (double)currentRow["NPLDAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["NPLDAY"] = value;
                SetParam("@NPLDAY", value);
            }
        }
        public virtual double ABSENTDAY
        {
            get
            {
                try
                {
                    return (double)currentRow["ABSENTDAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["ABSENTDAY"] = value;
                SetParam("@ABSENTDAY", value);
            }
        }
        public virtual double WORKDAY
        {
            get
            {
                try
                {
                    return (double)currentRow["WORKDAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["WORKDAY"] = value;
                SetParam("@WORKDAY", value);
            }
        }
        public virtual double GROSSWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["GROSSWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GROSSWAGE"] = value;
                SetParam("@GROSSWAGE", value);
            }
        }
        public virtual double GRP_BASIC
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_BASIC"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_BASIC"] = value;
                SetParam("@GRP_BASIC", value);
            }
        }
        public virtual double GRP_ALLOWANCE
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_ALLOWANCE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_ALLOWANCE"] = value;
                SetParam("@GRP_ALLOWANCE", value);
            }
        }
        public virtual double GRP_TOTAL
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_TOTAL"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_TOTAL"] = value;
                SetParam("@GRP_TOTAL", value);
            }
        }
        public virtual double GRP_C_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_C_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_C_SHIFT"] = value;
                SetParam("@GRP_C_SHIFT", value);
            }
        }
        public virtual double GRP_1_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_1_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_1_SHIFT"] = value;
                SetParam("@GRP_1_SHIFT", value);
            }
        }
        public virtual double GRP_2_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_2_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_2_SHIFT"] = value;
                SetParam("@GRP_2_SHIFT", value);
            }
        }
        public virtual double GRP_3_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_3_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_3_SHIFT"] = value;
                SetParam("@GRP_3_SHIFT", value);
            }
        }
        public virtual double GRP_4_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_4_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_4_SHIFT"] = value;
                SetParam("@GRP_4_SHIFT", value);
            }
        }
        public virtual double GRP_5_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_5_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_5_SHIFT"] = value;
                SetParam("@GRP_5_SHIFT", value);
            }
        }
        public virtual double GRP_6_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_6_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_6_SHIFT"] = value;
                SetParam("@GRP_6_SHIFT", value);
            }
        }
        public virtual double GRP_AVG_SHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_AVG_SHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_AVG_SHIFT"] = value;
                SetParam("@GRP_AVG_SHIFT", value);
            }
        }
        public virtual double GRP_D_RATE
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_D_RATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_D_RATE"] = value;
                SetParam("@GRP_D_RATE", value);
            }
        }
        public virtual double GRP_H_RATE
        {
            get
            {
                try
                {
                    return (double)currentRow["GRP_H_RATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["GRP_H_RATE"] = value;
                SetParam("@GRP_H_RATE", value);
            }
        }
        public virtual double ACTUAL_AW_PAID
        {
            get
            {
                try
                {
                    return (double)currentRow["ACTUAL_AW_PAID"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["ACTUAL_AW_PAID"] = value;
                SetParam("@ACTUAL_AW_PAID", value);
            }
        }
        public virtual double OWCPFEMPEE
        {
            get
            {
                try
                {
                    return (double)currentRow["OWCPFEMPEE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["OWCPFEMPEE"] = value;
                SetParam("@OWCPFEMPEE", value);
            }
        }
        public virtual double OWCPFEMPER
        {
            get
            {
                try
                {
                    return (double)currentRow["OWCPFEMPER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["OWCPFEMPER"] = value;
                SetParam("@OWCPFEMPER", value);
            }
        }
        public virtual double AWCPFEMPEE
        {
            get
            {
                try
                {
                    return (double)currentRow["AWCPFEMPEE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["AWCPFEMPEE"] = value;
                SetParam("@AWCPFEMPEE", value);
            }
        }
        public virtual double AWCPFEMPER
        {
            get
            {
                try
                {
                    return (double)currentRow["AWCPFEMPER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["AWCPFEMPER"] = value;
                SetParam("@AWCPFEMPER", value);
            }
        }
        public virtual double NSPOT
        {
            get
            {
                try
                {
                    return (double)currentRow["NSPOT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["NSPOT"] = value;
                SetParam("@NSPOT", value);
            }
        }
        public virtual double NSPSHIFT
        {
            get
            {
                try
                {
                    return (double)currentRow["NSPSHIFT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["NSPSHIFT"] = value;
                SetParam("@NSPSHIFT", value);
            }
        }
        public virtual double NSPALLW
        {
            get
            {
                try
                {
                    return (double)currentRow["NSPALLW"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["NSPALLW"] = value;
                SetParam("@NSPALLW", value);
            }
        }
        public virtual double NSPDAILY
        {
            get
            {
                try
                {
                    return (double)currentRow["NSPDAILY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["NSPDAILY"] = value;
                SetParam("@NSPDAILY", value);
            }
        }
        /// <summary>
        /// NSPRATE can be read through this property but has no case in GetYTDValue, where the name
        /// falls through to 0.
        /// </summary>
        public virtual double NSPRATE
        {
            get
            {
                try
                {
                    return (double)currentRow["NSPRATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["NSPRATE"] = value;
                SetParam("@NSPRATE", value);
            }
        }
        public virtual double MSOWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["MSOWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["MSOWAGE"] = value;
                SetParam("@MSOWAGE", value);
            }
        }
        public virtual double MSO
        {
            get
            {
                try
                {
                    return (double)currentRow["MSO"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["MSO"] = value;
                SetParam("@MSO", value);
            }
        }
        public virtual double BONUSP
        {
            get
            {
                try
                {
                    return (double)currentRow["BONUSP"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["BONUSP"] = value;
                SetParam("@BONUSP", value);
            }
        }
        public virtual double BONUSPEE
        {
            get
            {
                try
                {
                    return (double)currentRow["BONUSPEE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["BONUSPEE"] = value;
                SetParam("@BONUSPEE", value);
            }
        }
        public virtual double BONUSPER
        {
            get
            {
                try
                {
                    return (double)currentRow["BONUSPER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["BONUSPER"] = value;
                SetParam("@BONUSPER", value);
            }
        }
        public virtual double ADJCPFWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["ADJCPFWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["ADJCPFWAGE"] = value;
                SetParam("@ADJCPFWAGE", value);
            }
        }
        public virtual double CPFMAXBAL
        {
            get
            {
                try
                {
                    return (double)currentRow["CPFMAXBAL"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["CPFMAXBAL"] = value;
                SetParam("@CPFMAXBAL", value);
            }
        }
        public virtual double MSOADDWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["MSOADDWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["MSOADDWAGE"] = value;
                SetParam("@MSOADDWAGE", value);
            }
        }
        public virtual double MSOADD
        {
            get
            {
                try
                {
                    return (double)currentRow["MSOADD"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["MSOADD"] = value;
                SetParam("@MSOADD", value);
            }
        }
        public virtual double UNIONWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["UNIONWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["UNIONWAGE"] = value;
                SetParam("@UNIONWAGE", value);
            }
        }
        public virtual double ORI_OWWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["ORI_OWWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["ORI_OWWAGE"] = value;
                SetParam("@ORI_OWWAGE", value);
            }
        }
        public virtual double ORI_AWWAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["ORI_AWWAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["ORI_AWWAGE"] = value;
                SetParam("@ORI_AWWAGE", value);
            }
        }
        # endregion
        /// <summary>
        /// Adds one parameter per comma separated value and returns the placeholder list
        /// </summary>
        private static string AddListParams(string prefix, string values, string paramSyntax, Dictionary<string, object> parameters)
        {
            // Expands a comma-separated string into one parameter per item and returns the
            // placeholder list for an IN clause. Example: prefix "CycleItem" and values "'A', 'B'"
            // add keys ParamSyntax+"CycleItem_0" and ParamSyntax+"CycleItem_1" with values "A" and
            // "B", and return "@CycleItem_0,@CycleItem_1".
            List<string> names = new List<string>();
            // A null string is treated as empty, which splits into a single empty item, so at
            // least one placeholder is always returned; "A,,B" gives three items, the middle one
            // empty.
            string[] items = (values ?? "").Split(',');
            for (int n = 0; n < items.Length; n++)
            {
                string name = prefix + "_" + n;
                // Placeholders are written with "@" because callers run Replace("@", ParamSyntax)
                // on the whole SQL after inserting this list.
                names.Add("@" + name);
                // Spaces and then single quotes are trimmed from both ends, so "'A'" and " A "
                // both become "A". The indexer overwrites an existing key rather than throwing.
                parameters[paramSyntax + name] = items[n].Trim().Trim('\'');
            }
            return string.Join(",", names.ToArray());
        }
        /// <summary>
        /// Builds a report query that sums CPFOWWAGE, CPFAWWAGE and ACTUAL_AW_PAID per employee
        /// across a period range, joined to EMPSERV for the same period, optionally split by one or
        /// two EMPSERV fields labelled from the CODE table. reportUtil is modified in place, so
        /// callers see the normalized group codes afterwards.
        /// </summary>
        public DataTable YTDEMPL(Cycle cycle, Company company, ReportUtility reportUtil
            , List<Period> periodlst, List<Employee> emplst, DbConnect dbconn)
        {

            // groupbycnt counts how many of GroupBy1 and GroupBy2 are non-empty; "groupbycnt += 1"
            // inside the conditional both increments and yields the new value. Example: GroupBy1
            // "DEPT" and GroupBy2 "  " give 1, since only GroupBy2 is trimmed before its test.
            Int32 groupbycnt = 0;
            groupbycnt = (!string.IsNullOrEmpty(reportUtil.GroupBy1) && reportUtil.GroupBy1 != "") ? groupbycnt += 1 : groupbycnt;
            groupbycnt = (!string.IsNullOrEmpty(reportUtil.GroupBy2) && reportUtil.GroupBy2.Trim() != "") ? groupbycnt += 1 : groupbycnt;
            // "COMPANY" is rewritten to "COM" before the field lookups, so both the EMPSERV field
            // name and the CODE category use the shorter code.
            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2;
            string DBField1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1 ?? ""));
            string DBField2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));
            string queryString = "SELECT EMP_CODE, SUM(CPFOWWAGE) CPFOWWAGE, SUM(CPFAWWAGE) CPFAWWAGE, SUM(ACTUAL_AW_PAID) ACTUAL_AW_PAID ";

            // With a single grouping, the non-empty code is moved into GroupBy1 and DBField1 is
            // recomputed. Example: GroupBy1 null and GroupBy2 "SEC" leave GroupBy1 "SEC", so the
            // query uses @GroupBy1 and one GB1 column.
            if (groupbycnt == 1)
            {
                reportUtil.GroupBy1 = !string.IsNullOrEmpty(reportUtil.GroupBy1) ? reportUtil.GroupBy1.Trim() : reportUtil.GroupBy2.Trim();
                DBField1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
                // GB1 shows the field's trimmed value followed by its CODE description in
                // parentheses, e.g. value "D01" with description "Sales" gives "D01 (Sales)". The
                // description subquery matches CATEGORY against the @GroupBy1 parameter, not the
                // field name.
                queryString += @",RTRIM(EMPSERV." + DBField1 + @") + ' (' + 
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + DBField1 + " AND  CATEGORY= @GroupBy1) +')'" +
                "  GB1 \r\n";
            }
            else if (groupbycnt == 2)
            {
                // Two groupings produce GB1 and GB2 columns in the same form, with categories from
                // @GroupBy1 and @GroupBy2. Here GroupBy1 is used as stored, without the Trim
                // applied in the single-grouping branch.
                queryString += @",RTRIM(EMPSERV." + DBField1 + @") + ' (' + 
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE= EMPSERV." + DBField1 + @" AND  CATEGORY= @GroupBy1 ) + ')'" +
   " GB1 \r\n" +
",RTRIM(EMPSERV." + DBField2 + ") + ' (' + " +
@"
(SELECT RTRIM([DESC]) FROM CODE WHERE CODE= EMPSERV." + DBField2 + @" AND  CATEGORY= @GroupBy2 ) + ')'" +
" GB2 \r\n";
            }

            // The cycle parameters are built in their own dictionary because param is created
            // later by a collection initializer; they are merged into it after that.
            Dictionary<string, object> cycleParam = new Dictionary<string, object>();
            // cycle.sCycle may hold several comma-separated cycle codes, each becoming its own
            // placeholder in the IN list.
            string cycleList = AddListParams("CycleItem", cycle.sCycle, dbconn.ParamSyntax, cycleParam);

            // Both BETWEEN and the two EMP_CODE comparisons include their bounds.
            queryString +=
            "from YTDEMPL,EMPSERV where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO \r\n" +
            "and YTDEMPL.PERIOD between @FromPeriod and @ToPeriod \r\n" +
            "and YTDEMPL.CYCLE in (" + cycleList + ") \r\n" +
            "and YTDEMPL.EMP_CODE >= @FromEmp \r\n" +
            "and YTDEMPL.EMP_CODE <= @ToEmp \r\n";
            // The company filter is added only for a non-empty code, while the "@Code" parameter
            // is supplied either way.
            if (!string.IsNullOrEmpty(company.Code)) queryString += "and EMPSERV.COMPANY=@Code ";
            // Grouping by the same EMPSERV fields used for GB1 and GB2 is what lets those
            // non-aggregated expressions appear beside the SUMs.
            queryString += "Group by EMP_CODE";
            if (groupbycnt == 1)
                queryString += "," + DBField1;
            if (groupbycnt == 2)
                queryString += "," + DBField1 + "," + DBField2;
            // The replacement runs after all SQL text is assembled, so it also converts the
            // placeholders returned by AddListParams.
            queryString = queryString.Replace("@", dbconn.ParamSyntax);


            // periodlst and emplst must each hold at least two items: index 0 is the lower bound
            // and index 1 the upper. GroupBy1 and GroupBy2 are supplied even when no grouping is
            // used. The CycleItem keys cannot collide with these names, so the Add calls below
            // succeed.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FromPeriod", periodlst[0].Value }, { dbconn.ParamSyntax + "ToPeriod", periodlst[1].Value }, { dbconn.ParamSyntax + "FromEmp", emplst[0].Value }, { dbconn.ParamSyntax + "ToEmp", emplst[1].Value }, { dbconn.ParamSyntax + "Code", company.Code }, { dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1 }, { dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2 } };
            foreach (KeyValuePair<string, object> item in cycleParam)
            {
                param.Add(item.Key, item.Value);
            }

            try
            {

                DataTable dTbl = new DataTable();
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                return dTbl;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Lists each YTDEMPL row in the period range with its EMPSERV attributes and the
        /// employee's name and national code. The LEFT OUTER JOIN keeps rows without a matching
        /// EMPLOYEE record, leaving those columns null. RTRIM on the wage columns returns them as
        /// text rather than numbers.
        /// </summary>
        public DataTable GetPivotYTD(Query query, List<Period> periodlst, DbConnect dbconn)
        {

            string queryString = @"select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, RTRIM(B.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(B.DEPARTMENT) DEPARTMENT, RTRIM(B.COST_CENTRE) COST_CENTRE, RTRIM(B.OCCUPATION) OCCUPATION, RTRIM(CPFOWWAGE) CPFOWWAGE, RTRIM(CPFAWWAGE) CPFAWWAGE, RTRIM(ACTUAL_AW_PAID) ACTUAL_AW_PAID, A.CYCLE from YTDEMPL A,EMPSERV B left outer join EMPLOYEE on B.EMP_NO=EMPLOYEE.EMP_NO where A.EMP_CODE = B.EMP_NO and A.PERIOD = B.PERIOD and A.PERIOD between @FromPeriod and @ToPeriod ";
            // WageQuery "Y" keeps only rows whose EMPLOYEE.EMP_NO is empty. "Q" excludes employees
            // matched by the SQL condition in query.WQuery, which is appended after "EMP_NO<>''"
            // and so must begin with a connective such as AND. Any other value adds no filter.
            if (query.WageQuery == "Y")
            {
                queryString += " and EMPLOYEE.EMP_NO='' ";
            }
            if (query.WageQuery == "Q")
            {
                queryString += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") ";
            }
            // XQuery and UQuery are appended as raw SQL text, so any "@" they contain is also
            // converted by the Replace below.
            queryString += query.XQuery;
            queryString += query.UQuery;
            queryString = queryString.Replace("@", dbconn.ParamSyntax);

            // Only the two period bounds are passed as parameters; values inside the appended
            // fragments travel as SQL text.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FromPeriod", periodlst[0].Value }, { dbconn.ParamSyntax + "ToPeriod", periodlst[1].Value } };
            DataTable dTbl = new DataTable();

            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;

        }
        ///<summary>
        /// Deletes rows from the "YTDEMPL" table that match the specified criteria.
        ///</summary>
        ///<param name="obj"></param>
        public void DeleteByCodePeriodCycle(EmployeeQueryItem obj, DbConnect dbconn)
        {
            // Deletes every row matching the period, cycle and employee within dbconn.dbTrans.
            // obj.Period and obj.Cycle are passed as they are, not through a Value or Code member.
            string strSQL = "DELETE FROM YTDEMPL WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMP_CODE=@EMP_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", obj.Period }, { dbconn.ParamSyntax + "CYCLE", obj.Cycle }, { dbconn.ParamSyntax + "EMP_CODE", obj.EmpNo } };
            try
            {

                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }


        }
        public DataTable LoadEmployeeWithLockIndicatorAllCompany(EmployeeSearchParam obj, DbConnect dbconn)
        {
            // Lists employees with a YTD row for the period and cycle in any company with a
            // non-empty company code. LOCK is 0 when IS_LOCK is null or empty and otherwise
            // IS_LOCK itself. An employee is kept when LAST_PAYMENT_DATE is on or after the first
            // date of the period's year, is null, or equals the placeholder date written in the
            // query.
            string queryString = @"SELECT YTDEMPL.ID,EMP_CODE,EMP_NAME,DEPARTMENT_CODE, CASE WHEN ISNULL(IS_LOCK,'') = '' THEN 0 ELSE IS_LOCK END LOCK FROM YTDEMPL,EMPLOYEE WHERE EMP_CODE = EMP_NO AND PERIOD = @PERIOD AND CYCLE =@CYCLE 
 AND EMP_NO<>'' AND COMPANY_CODE<> '' 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE 
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') 
 AND EMP_NO <>''" + obj.XQuery + obj.UQuery + " ORDER BY EMP_CODE";
            // obj.XQuery and obj.UQuery are already part of the text at this point, so their "@"
            // characters are replaced too.
            queryString = queryString.Replace("@", dbconn.ParamSyntax);

            // The cycle is passed as the single value obj.Period.sCycle compared with "=", not
            // expanded into a list as in GetYTDEMPL.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", obj.Period.Value }, { dbconn.ParamSyntax + "CYCLE", obj.Period.sCycle }, { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.Period.FirstDateOfYear } };
            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;
        }
        public DataTable LoadEmployeeWithLockIndicatorByCompany(EmployeeSearchParam obj, DbConnect dbconn)
        {
            // Same listing restricted to a single company through "@COMPANYCODE". Here LOCK is
            // ISNULL(IS_LOCK,''), so an unset flag comes back as an empty string instead of the 0
            // produced by the all-company version; callers reading LOCK need to handle both forms.
            string queryString = @"SELECT YTDEMPL.ID, EMP_CODE,EMP_NAME,DEPARTMENT_CODE, ISNULL(IS_LOCK,'')LOCK FROM YTDEMPL,EMPLOYEE WHERE EMP_CODE = EMP_NO AND PERIOD = @PERIOD AND CYCLE =@CYCLE 
 AND EMP_NO<>'' AND COMPANY_CODE=@COMPANYCODE 
 AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE 
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') 
 AND EMP_NO <>''" + obj.XQuery + obj.UQuery + " ORDER BY EMP_CODE";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", obj.Period.Value }, { dbconn.ParamSyntax + "CYCLE", obj.Period.sCycle }, { dbconn.ParamSyntax + "COMPANYCODE", obj.CompanyCode }, { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.Period.FirstDateOfYear } };
            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;
        }

        /// <summary>
        /// Sets IS_LOCK on the single row with the given ID; the bool is passed as a parameter
        /// value, so its database form is left to the provider.
        /// </summary>
        public void UpdateIsLock(int ID, bool IsLock, DbConnect dbconn)
        {
            string strSQL = @"UPDATE YTDEMPL 
 SET [IS_LOCK] = @IS_LOCK 
   WHERE  [ID] = @ID ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "IS_LOCK", IsLock }, { dbconn.ParamSyntax + "ID", ID } };
            try
            {

                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        public void UpdateIsLockAllEmpNo(string ID, bool IsLock, DbConnect dbconn)
        {
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "IS_LOCK", IsLock }, { dbconn.ParamSyntax + "ID", ID } };
            // AddListParams adds its keys to the param dictionary created just above, so one
            // dictionary carries both the flag and the list.
            string idList = AddListParams("ID", ID, dbconn.ParamSyntax, param);

            string strSQL = @"UPDATE YTDEMPL 
 SET [IS_LOCK] = @IS_LOCK 
   WHERE  [ID] IN (" + idList + ") ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            try
            {

                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Returns the distinct EMP_CODE values among the listed IDs whose IS_LOCK currently equals
        /// the given flag; IDs whose flag differs are left out.
        /// </summary>
        public DataTable GetEmpNoListById(string ID, bool IsLock, DbConnect dbconn)
        {
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "IS_LOCK", IsLock } };
            string idList = AddListParams("ID", ID, dbconn.ParamSyntax, param);

            string queryString = @"SELECT DISTINCT EMP_CODE FROM YTDEMPL 
   WHERE  [ID] IN (" + idList + ") AND IS_LOCK = @IS_LOCK ";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);

            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;

        }

        /// <summary>
        /// Returns the IDs of all YTD rows for the period whose employee belongs to the company,
        /// across every cycle.
        /// </summary>
        public DataTable GetIdByCompanyAndPeriod(string Period, string CompanyCode, DbConnect dbconn)
        {
            string queryString = @"SELECT YTDEMPL.ID FROM YTDEMPL,EMPLOYEE 
 WHERE EMP_CODE = EMP_NO 
 AND PERIOD =@PERIOD 
 AND COMPANY_CODE = @COMPANY_CODE ";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", Period }, { dbconn.ParamSyntax + "COMPANY_CODE", CompanyCode } };
            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;
        }

        /// <summary>
        /// Returns at most one row: the highest PERIOD on or after the given period for the
        /// employee, or an empty table when none exists. ORDER BY DESC with TOP 1 picks the
        /// maximum.
        /// </summary>
        public DataTable CheckProcessRecord(string EmpNo, string Period, string CustomizeCompany, DbConnect dbconn)
        {
            string queryString = string.Empty;
            // Only when CustomizeCompany equals the specific code in this test does the lookup
            // read P_HTRX, whose employee column is EMPCODE; every other value reads YTDEMPL. Both
            // forms keep the "@EMPCODE" placeholder, so one dictionary serves either query.
            if (CustomizeCompany == "ZENREMEX")
                queryString = "SELECT DISTINCT TOP 1 PERIOD FROM P_HTRX WHERE EMPCODE=@EMPCODE AND PERIOD >=@PERIOD ORDER BY PERIOD DESC";
            else
                queryString = "SELECT DISTINCT TOP 1 PERIOD FROM YTDEMPL WHERE EMP_CODE=@EMPCODE AND PERIOD >=@PERIOD ORDER BY PERIOD DESC";

            queryString = queryString.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMPCODE", EmpNo }, { dbconn.ParamSyntax + "PERIOD", Period } };
            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;
        }
        /// <summary>
        /// Direct-style counterpart of LoadByKeyOverPeriod: the same query run in dbconn.dbTrans
        /// with the prefix swap, returned as a new table without touching dataSet or currentRow and
        /// without replacing null arguments.
        /// </summary>
        public DataTable LoadByKeyOverPeriodDataTable(string EmpNo, string Period,DbConnect dbconn)
        {
            string queryString = @"SELECT * FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD >= @PERIOD";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_CODE", EmpNo }, { dbconn.ParamSyntax + "PERIOD", Period } };
            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;
        }
        /// <summary>
        /// Returns the employee's rows for one cycle with PERIOD between the two bounds, both
        /// bounds included.
        /// </summary>
        public DataTable LoadYtdByPeriodAndCycle(string EmpNo, string FromPeriod,string ToPeriod, string Cycle, DbConnect dbconn)
        {
            string queryString = @"SELECT * FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD BETWEEN @FROMPERIOD AND  @TOPERIOD AND CYCLE=@CYCLE";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_CODE", EmpNo }, { dbconn.ParamSyntax + "FROMPERIOD", FromPeriod }, { dbconn.ParamSyntax + "TOPERIOD", ToPeriod }, { dbconn.ParamSyntax + "CYCLE", Cycle } };
            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;
        }
        /// <summary>
        /// Overwrites the three wage columns of the row with the given ID; the values are passed as
        /// decimals, unlike the doubles used by UpdateCPF and UpdateOwAw.
        /// </summary>
        public void UpdateYtdByID(int ID,decimal OW,decimal AW,decimal ACT, DbConnect dbconn)
        {
            string strSQL = @"UPDATE YTDEMPL 
 SET [CPFOWWAGE] = @CPFOWWAGE,CPFAWWAGE=@CPFAWWAGE,ACTUAL_AW_PAID=@ACTUAL_AW_PAID 
   WHERE  [ID] = @ID ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "CPFOWWAGE", OW }, { dbconn.ParamSyntax + "CPFAWWAGE", AW }, { dbconn.ParamSyntax + "ACTUAL_AW_PAID", ACT }, { dbconn.ParamSyntax + "ID", ID } };
            try
            {

                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Half-open range: FromPeriod is included and ToPeriod excluded. Example: from 202301 to
        /// 202304 returns periods 202301 through 202303 when the period strings share one width.
        /// </summary>
        public DataTable LoadByKeyOverPeriodBetweenDataTable(string EmpNo, string FromPeriod, string ToPeriod, DbConnect dbconn)
        {
            string queryString = @"SELECT * FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD >= @PERIOD1 AND PERIOD < @PERIOD2";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_CODE", EmpNo }, { dbconn.ParamSyntax + "PERIOD1", FromPeriod }, { dbconn.ParamSyntax + "PERIOD2", ToPeriod } };
            DataTable dTbl = new DataTable();
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dTbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dTbl;
        }
        /// <summary>
        /// Sets employee and employer CPF on every row matching the employee, period and cycle; the
        /// values go in as parameters.
        /// </summary>
        public void UpdateCPF(string EmpCode, string Period, string Cycle, double EE, double ER, DbConnect dbconn)
        {
            string strSQL = @"UPDATE YTDEMPL 
 SET EMPLOYEECPF= @EMPLOYEECPF,EMPLOYERCPF=@EMPLOYERCPF 
   WHERE  [EMP_CODE] = @EMP_CODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMPLOYEECPF", EE }, { dbconn.ParamSyntax + "EMPLOYERCPF", ER }, { dbconn.ParamSyntax + "EMP_CODE", EmpCode }, { dbconn.ParamSyntax + "PERIOD", Period }, { dbconn.ParamSyntax + "CYCLE", Cycle } };
            try
            {

                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Writes the two wage columns for the employee, period and cycle. The wage values are not
        /// parameters: each is turned into text and passed through Query.Encrypt with
        /// dbconn.IsEncrypt, and the returned SQL text is placed in the statement, so only the
        /// three key values are bound as parameters.
        /// </summary>
        public void UpdateOwAw(string EmpCode, string Period, string Cycle, double Ow, double Aw, DbConnect dbconn)
        {
            string strSQL = @"UPDATE YTDEMPL SET
 CPFOWWAGE = " + Query.Encrypt(Ow.ToString(), dbconn.IsEncrypt) + @",
 CPFAWWAGE =" + Query.Encrypt(Aw.ToString(), dbconn.IsEncrypt) + @"
   WHERE  [EMP_CODE] = @EMP_CODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE ";
            // This Replace also runs over the text produced by Query.Encrypt, since it is already
            // part of the statement.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_CODE", EmpCode }, { dbconn.ParamSyntax + "PERIOD", Period }, { dbconn.ParamSyntax + "CYCLE", Cycle } };
            try
            {

                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

        }
        /// <summary>
        /// Returns employer CPF amounts and ACTUAL_AW_PAID (aliased AW) for every employee in the
        /// trimmed period and the listed cycles, with nulls turned into 0 by ISNULL. Cycle may be a
        /// comma-separated list such as "'01','02'", which AddListParams expands into one
        /// placeholder per code.
        /// </summary>
        public DataTable GetYTDEMPL(string Period,string Cycle, DbConnect dbconn)
        {
            DataTable dtTable = new DataTable();
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", Period.Trim() } };
            string cycleList = AddListParams("CYCLE", Cycle, dbconn.ParamSyntax, param);
            string queryString = @"select EMP_CODE,ISNULL(AWCPFEMPER,0) AWCPFEMPER,ISNULL(OWCPFEMPER,0) OWCPFEMPER,ISNULL(ACTUAL_AW_PAID,0) AW,CYCLE from YTDEMPL where Period= @PERIOD and Cycle in (" + cycleList + ") ";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);
         
                try
                {
                    dbconn.FillTable(queryString, dbconn.dbTrans, dtTable, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                }
                catch (Exception exp)
                {
                    throw exp;
                }
                finally
                {
                    param = null;
                }


            return dtTable;
        }
        /// <summary>
        /// Reads the two wage columns for one key. Each select expression comes from Query.Decrypt
        /// with the column name and dbconn.IsEncrypt, and is aliased back to the plain column name,
        /// so callers read CPFAWWAGE and CPFOWWAGE by the same names in either mode.
        /// </summary>
        public DataTable GetOwAwWages(string EmpCode, string Period,string Cycle, DbConnect dbconn)
        {
            DataTable dtTable = new DataTable();
            string queryString = @"SELECT 
 "+Query.Decrypt("CPFAWWAGE", dbconn.IsEncrypt)+" CPFAWWAGE,\r\n "+
 Query.Decrypt("CPFOWWAGE", dbconn.IsEncrypt) + @" CPFOWWAGE 
 FROM YTDEMPL WHERE EMP_CODE = @EMP_CODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            queryString = queryString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_CODE", EmpCode }, { dbconn.ParamSyntax + "PERIOD", Period }, { dbconn.ParamSyntax + "CYCLE", Cycle } };
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dtTable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }

            return dtTable;

        }
        /// <summary>
        /// Sets IS_LOCK on every YTDEMPL row of the period whose employee belongs to the company,
        /// in any cycle, using the UPDATE ... FROM join form. The placeholders are written with "@"
        /// directly, and the statement is not passed through the ParamSyntax replacement used
        /// elsewhere in this class.
        /// </summary>
        public void UpdateIsLockByEmpNo(bool IsLock, string Period, string Company, DbConnect dbconn)
        {
            string strSQL = @"UPDATE YTDEMPL SET IS_LOCK = @IsLock
 FROM EMPLOYEE 
 WHERE EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD = @Period 
 AND EMPLOYEE.COMPANY_CODE = @Company";

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "IsLock", IsLock }, { dbconn.ParamSyntax + "Period", Period }, { dbconn.ParamSyntax + "Company", Company } };
            try
            {

                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Sums MSO figures per employee and period from the given period onward, filtered by the
        /// SQL text in the Query argument, which is appended after the EMP_NO test and therefore
        /// needs a leading connective such as AND. The argument's name hides the Query class inside
        /// this method.
        /// </summary>
        public DataTable GetMsoDataForSDiC(string Query, string Period, DbConnect dbconn)
        {
            DataTable dtTable = new DataTable();
            // MSO_AW sums MSOADD and MSO_OW sums MSO minus MSOADD. Example: MSO 500 and MSOADD 200
            // give MSO_AW 200 and MSO_OW 300. When MSOADD is null on a row, that row adds 0 to
            // both, because the whole difference is null before ISNULL turns it into 0.
            string queryString = @"SELECT EMP_CODE, PERIOD, SUM(ISNULL(MSOADD,0)) AS MSO_AW,SUM(ISNULL((MSO-MSOADD),0)) AS MSO_OW, SUM(ISNULL(MSOADDWAGE,0)) AS MSOADDWAGE 
 FROM YTDEMPL, EMPLOYEE 
 WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO AND PERIOD >=@PERIOD 
 AND EMPLOYEE.EMP_NO <> '' " + Query + @"
 GROUP By EMP_CODE,PERIOD";

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", Period } };
            try
            {
                dbconn.FillTable(queryString, dbconn.dbTrans, dtTable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
            return dtTable;
        }


    }
}
