/*
 * Reads and writes the payroll setup tables, and builds the month-by-month cost-centre allocation
 * rows in COSTCTR. Each public method takes the caller's DbConnect by reference and runs one or
 * more SQL statements or stored procedures through it. It returns true on success, or copies
 * DbConn.ErrMsg into ErrMsg on failure. Queries load their rows into DbConn.dbDataSet under a
 * table name, and the code reads that table right after the query, because several methods reuse
 * names such as "Temp" and "temp". Most inserts, updates and deletes go through DbConn's
 * Prepare*Statement and GetParamDictionary helpers. The allocation routines combine these helpers
 * with EMP_PROS history to decide which periods get which cost centre and department.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.Adapter;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// Holds no database state of its own: the connection, the open transaction and the result
    /// tables all live in the DbConnect passed to each call, so one adapter instance can serve
    /// several connections. The only field is the last error text.
    /// </summary>
    public class SetupAdapter
    {
        /// <summary>
        /// Last failure message, written by whichever method failed most recently. Success never
        /// clears it, so a value read after a true return may be stale. For the void methods it is
        /// the only sign of failure.
        /// </summary>
        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        //START CPFNEW
        public bool OpenTableCPF(ref DbConnect DbConn, string sTableName, string year, string PERIOD)
        {
            string sSQLCmd = string.Empty;
            // Starts from the caller's year. The period ladder below may replace it, because some
            // payroll periods read the rates stored under a different YEAR row.
            int cpfYear = Convert.ToInt16(year);
            //special case
            Dictionary<string, object> param = new Dictionary<string, object>();

            // PERIOD is compared as a yyyyMM integer. Example: PERIOD "201210" with year "2012"
            // falls in 201209–201312, so YEAR 2014 is queried. PERIOD "201104" with year "2011"
            // reaches the last branch and queries 2012. PERIOD 201401 and later, and periods
            // before 201103 or between 201113 and 201200, keep the given year. int.Parse throws on
            // a PERIOD that is not all digits.
            if (int.Parse(PERIOD) >= int.Parse("201209") && int.Parse(PERIOD) <= int.Parse("201312"))
                cpfYear = 2014;
            else if (int.Parse(PERIOD) >= int.Parse("201109") && int.Parse(PERIOD) <= int.Parse("201112"))
                cpfYear = 2013;

            else if (int.Parse(PERIOD) >= int.Parse("201201") && int.Parse(PERIOD) <= int.Parse("201208"))
                cpfYear = 2013;

            else if (int.Parse(PERIOD) >= int.Parse("201401"))
                cpfYear = Convert.ToInt16(year);

            else if (int.Parse(PERIOD) >= int.Parse("201103") && int.Parse(PERIOD) <= int.Parse("201108")) cpfYear++;


            // The key carries DbConn.ParamSyntax so that it matches the placeholder written into
            // the SQL text below.
            param.Add(DbConn.ParamSyntax + "YEAR", cpfYear);

            // Periods from 201009 onward read CPFNEW2, and earlier periods read CPFNEW. GetCPFByID
            // and the two update methods must follow the same cutoff, or an ID will point into the
            // wrong table.
            if (int.Parse(PERIOD) >= int.Parse("201009"))
            {
                sSQLCmd = "SELECT * FROM CPFNEW2 WHERE YEAR= " + DbConn.ParamSyntax + "YEAR";
            }
            else
            {
                sSQLCmd = "SELECT * FROM CPFNEW WHERE YEAR= " + DbConn.ParamSyntax + "YEAR";
            }

            // The rows land in DbConn.dbDataSet under sTableName, where the caller picks them up.
            // The method itself returns only the success flag.
            bool bRet = DbConn.OpenTable(sSQLCmd, sTableName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool GetCPFByID(ref DbConnect DbConn, string sTbleName, int id, string PERIOD)
        {
            string sSQLCmd = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Uses the same 201009 period cutoff as OpenTableCPF, so the id must come from a row
            // read for the same PERIOD.
            param.Add(DbConn.ParamSyntax + "ID", id);

            if (int.Parse(PERIOD) >= int.Parse("201009"))
            {
                sSQLCmd = "SELECT * FROM CPFNEW2 WHERE ID= " + DbConn.ParamSyntax + "ID";
            }
            else
            {
                sSQLCmd = "SELECT * FROM CPFNEW WHERE ID= " + DbConn.ParamSyntax + "ID";
            }

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        public bool UpdateCPFNew(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // In param, keys are bare column names holding the new values. In condition, keys are
            // bare column names forming the row filter. GetParamDictionary then turns both into
            // the placeholder dictionary, using DbConn.ConditionText for the condition side. The
            // same pattern is used by every Update* method below.
            string sSQLCmd = DbConn.PrepareUpdateStatement("CPFNEW", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, false, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool UpdateCPFNew2(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Counterpart of UpdateCPFNew for rows of CPFNEW2. The caller chooses between the two
            // by the same 201009 period cutoff used when reading.
            string sSQLCmd = DbConn.PrepareUpdateStatement("CPFNEW2", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, false, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        //END CPFNEW

        //START C_FUND

        public bool GetAllFund(ref DbConnect DbConn, string sTbleName)
        {
            // Reads every CFUND row, with no filter and no ordering, into sTbleName.
            string sSQLCmd = "SELECT * FROM CFUND";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        

        public bool GetSDF(ref DbConnect DbConn, string sTbleName, string PERIOD)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Selects the SDF rows whose PERIODSTART..PERIODEND range includes PERIOD at both
            // ends. Example: PERIOD "202405" matches a row with start "202401" and end "202412".
            // The same key appears twice in the SQL, so one dictionary entry serves both
            // placeholders.
            param.Add(DbConn.ParamSyntax + "PERIOD", PERIOD);
            string oAR = "SELECT * FROM SDF WHERE PERIODSTART <= " + DbConn.ParamSyntax + "PERIOD AND PERIODEND >=  " + DbConn.ParamSyntax + "PERIOD";

            bool bRet = DbConn.OpenTable(oAR, sTbleName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool UpdateCFund(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates CFUND. Column values go in param and the row filter in condition, as with
            // the other Update* methods.
            string sSQLCmd = DbConn.PrepareUpdateStatement("CFUND", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

         public bool UpdatSDF(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates SDF rows chosen by condition with the column values in param. It passes
            // bWithTrans through, so it can join a transaction already open on DbConn.
            string sSQLCmd = DbConn.PrepareUpdateStatement("SDF", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        //END C_FUND

        //START FW_LEVY

        public bool GetForeighLevy(ref DbConnect DbConn, string sTbleName, string category,string sYear)
        {
			// Lists the FW_LEVY rows for one category and year, highest ID first. A caller that
			// takes Rows[0] therefore gets the row with the largest ID.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(DbConn.ParamSyntax + "CAT", category);
			param.Add(DbConn.ParamSyntax + "YEAR", sYear);
            string sSQLCmd = "SELECT * FROM FW_LEVY WHERE CATEGORY= " + DbConn.ParamSyntax + "CAT AND YEAR=" + DbConn.ParamSyntax + "YEAR ORDER BY ID DESC";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool GetForeighLevy(ref DbConnect DbConn, string sTbleName, string sYear)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "YEAR", sYear);
            // Same as the overload above, without the category filter: every FW_LEVY row of the
            // year, highest ID first.
            string sSQLCmd = "SELECT * FROM FW_LEVY WHERE YEAR=" + DbConn.ParamSyntax + "YEAR ORDER BY ID DESC";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool GetForeignLevyByID(ref DbConnect DbConn, string sTblName, int Id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "ID", Id);
            // Reads one FW_LEVY row by its ID into sTblName. If no row matches, the table is
            // simply empty.
            string sSQLCmd = "SELECT * FROM FW_LEVY WHERE ID= " + DbConn.ParamSyntax + "ID";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTblName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool InsertForeignLevy(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // PrepareInsertStatement builds the column list from the keys of param, so the keys
            // must be bare FW_LEVY column names. The single-argument GetParamDictionary makes the
            // matching placeholders.
            string sSQLCmd = DbConn.PrepareInsertStatement("FW_LEVY", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool UpdateForeignLevy(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates the FW_LEVY rows matched by condition, setting the columns listed in param.
            string sSQLCmd = DbConn.PrepareUpdateStatement("FW_LEVY", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool DeleteForeignLevy(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // For deletes, param is the row filter itself, not a set of values. An empty
            // dictionary would give no filter for the helper to build from.
            string sSQLCmd = DbConn.PrepareDeleteStatement("FW_LEVY", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool GetAllFwLevy(ref DbConnect DbConn, ref DataTable dtFwLevy, int year, string search_param, int pstart, int pend)
        {
            // Cleared first so the caller sees null, not an old table, when the query fails or
            // finds nothing.
            dtFwLevy = null;

            string sSQLCmd = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "YEAR", year);

            // Pages the year's rows by ROW_NUMBER ordered by CLASS, with ranks starting at 1.
            // Example: pstart 11 and pend 20 return ranks 11 to 20, both ends included, which is
            // the second page of ten.
            sSQLCmd = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER (ORDER BY CLASS) AS RANK FROM FW_LEVY";
            // search_param is pasted straight after the YEAR test inside the inner query. It must
            // therefore be empty or begin with a condition joiner such as " AND ...", and
            // GetRowCountFwLevy must get the same text for the count to match the pages.
            sSQLCmd += " WHERE FW_LEVY.[YEAR]=" + DbConn.ParamSyntax + "YEAR" + search_param + " ) AS FWLEVY";
            sSQLCmd += " WHERE RANK BETWEEN  '" + pstart.ToString() +  "' AND '" + pend.ToString() + "'";

            bool bRet = DbConn.OpenTable(sSQLCmd, "tblTempfwlevy", param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else
            {
                // dtFwLevy refers to the DataTable held in dbDataSet, not a copy. A later query
                // into "tblTempfwlevy" on the same DbConnect can change what the caller holds.
                if ( DbConn.dbDataSet.Tables["tblTempfwlevy"] != null && DbConn.dbDataSet.Tables["tblTempfwlevy"].Rows.Count > 0)
                {
                     dtFwLevy = DbConn.dbDataSet.Tables["tblTempfwlevy"];
                }
                return bRet;
            }

        }

        public bool GetRowCountFwLevy(ref DbConnect DbConn, int year, string searchparam, ref int rowcount)
        {
            // Reset so that a failed query reports 0. COUNT(*) always returns one row, so a
            // successful query sets the count even when it is zero.
            rowcount = 0;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "YEAR", year);
            // The count is aliased CLASS and read back under that name. The WHERE clause mirrors
            // GetAllFwLevy's, including the appended searchparam, so the total and the pages
            // agree.
            string sSQLCmd = "SELECT COUNT(*)AS CLASS FROM FW_LEVY WHERE YEAR=" + DbConn.ParamSyntax + "YEAR " + searchparam ;

            bool bRet = DbConn.OpenTable(sSQLCmd, "tblTempcount", param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tblTempcount"] != null && DbConn.dbDataSet.Tables["tblTempcount"].Rows.Count > 0)
                {
                    // ToInt is an extension used throughout this code to turn the cell value into
                    // an int.
                    rowcount = DbConn.dbDataSet.Tables["tblTempcount"].Rows[0]["CLASS"].ToInt();
                }
                return bRet;
            }

        }

        //END FW_LEVY

        //START CODE

        public bool GetCodeByID(ref DbConnect DbConn, string sTbleName,int ID)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "ID", ID);
            // Reads one CODE row by ID into sTbleName.
            string sSQLCmd = "SELECT * FROM CODE WHERE ID= " + DbConn.ParamSyntax + "ID";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool GetCodeByCodeType(ref DbConnect DbConn, string sTblName, string CATEGORY)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "CATEGORY", CATEGORY);
            // CATEGORY is the code type, such as "CST" or "DEP" used in the cost-centre joins
            // below. The rows come back sorted by CODE.
            string sSQLCmd = "SELECT * FROM CODE WHERE CATEGORY= " + DbConn.ParamSyntax + "CATEGORY ORDER BY CODE";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTblName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        public bool InsertCodeTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Inserts one CODE row from bare column keys. InsertCode below builds the same
            // statement.
            string sSQLCmd = DbConn.PrepareInsertStatement("CODE", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool UpdateCodeTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sSQLCmd = DbConn.PrepareUpdateStatement("CODE", param, condition);
            // Updates the CODE rows matched by condition. UpdateCode below is an identical route.
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

		public bool InsertCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
		{
			// Builds the same INSERT into CODE as InsertCodeTable. Either name can be used.
			string sSQLCmd = DbConn.PrepareInsertStatement("CODE", param);
			Dictionary<string, object> _param = DbConn.GetParamDictionary(param);
		
			bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}

			return bRet;
		}

		public bool UpdateCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
		{
			// Builds the same UPDATE on CODE as UpdateCodeTable.
			string sSQLCmd = DbConn.PrepareUpdateStatement("CODE", param, condition);
			Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
		
			bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}

			return bRet;
		}

        public bool DeleteCodeTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Deletes the CODE rows matched by param. DeleteCode below does the same.
            string sSQLCmd = DbConn.PrepareDeleteStatement("CODE", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

		public bool DeleteCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
		{
			// Same DELETE on CODE as DeleteCodeTable. Before deleting a code, callers can use
			// CheckIsUsedCode to see whether any employee table still refers to it.
			string sSQLCmd = DbConn.PrepareDeleteStatement("CODE", param);
			Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);
		
			bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}

			return bRet;
		}

        protected void GetColumnAndTable(string sCodeType, ref string sTblName, ref string sColumnName, ref string sColumnName2,ref int index)
        {
            // The index chooses one of seven tables. Each slot holds a different name, so exactly
            // one of the blocks below runs per call. That block always sets sTblName, but sets
            // sColumnName only when sCodeType has a case there. A code type with no case leaves
            // the column empty, which CheckIsUsedCode treats as "skip this table". The array
            // length must stay equal to iTableCount in CheckIsUsedCode.
            string[] sTableArray = new string[7];
            sTableArray[0]="EMPLOYEE";
            sTableArray[1]="EMPLOYMT";
            sTableArray[2]="EMP_PROS";
            sTableArray[3]="LEV_BEF_SCHEME";
            sTableArray[4]="TERMINATION";
            sTableArray[5]="P_HTRX";
            sTableArray[6]="FAMILY";

            //EMPLOYEE
            if(sTableArray[index]=="EMPLOYEE")
            {
                // EMPLOYEE covers the most code types. LAN, WRI, HOB, LSC and BEN also fill
                // sColumnName2, because those codes live in two columns of the same row.
                sTblName = "EMPLOYEE";
                switch (sCodeType)
                {
                    case "SEX":
                        sColumnName = "SEX_TITLE";
                        break;
                    case "RAC":
                        sColumnName = "RELIGION_CODE";
                        break;
                    case "REL":
                        sColumnName = "RACE_CODE";
                        break;
                    case "NAT":
                        sColumnName = "NATIONAL_CODE";
                        break;
                    case "EDU":
                        sColumnName = "EDUCATION_CODE";
                        break;
                    case "MAS":
                        sColumnName = "MARITAL_STATUS";
                        break;
                    case "BLT":
                        sColumnName = "BLOOD_TYPE";
                        break;
                    case "COB":
                        sColumnName = "DOBCTRY";
                        break;
                    case "CTY":
                        sColumnName = "CITIZEN_CODE";
                        break;
                    case "LAN":
                        sColumnName = "SPOKEN_1";
                        sColumnName2 = "SPOKEN_2";
                        break;
                    case "WRI":
                        sColumnName = "WRITTEN_1";
                        sColumnName2 = "WRITTEN_2";
                        break;
                    case "HOB":
                        sColumnName = "HOBBY_1";
                        sColumnName2 = "HOBBY_2";
                        break;
                    case "DEP":
                        sColumnName = "DEPARTMENT_CODE";
                        break;
                    case "CAT":
                        sColumnName = "CATEGORY_CODE";
                        break;
                    case "OCU":
                        sColumnName = "OCCUPATION_CODE";
                        break;
                    case "CST":
                        sColumnName = "COST_CENTRE_CODE";
                        break;
                    case "SEC":
                        sColumnName = "SECTION_CODE";
                        break;
                    case "JOB":
                        sColumnName = "JOB_GRADE_CODE";
                        break;
                    case "OVL":
                        sColumnName = "GRADE";
                        break;
                    case "DIV":
                        sColumnName = "DIVISION_CODE";
                        break;
                    case "CLS":
                        sColumnName = "CLASSIFICATION_CODE";
                        break;
                    case "CUR":
                        sColumnName = "FCURR_CODE";
                        break;
                    case "ESS":
                        sColumnName = "TERMINATION_STATUS";
                        break;
                    case "LSC":
                        sColumnName = "LEAVE_SCHEME";
                        sColumnName2 = "OLD_LV_SCHEME";
                        break;
                    case "BEN":
                        sColumnName = "BENEFIT_SCHEME";
                        sColumnName2 = "OLD_BF_SCHEME";
                        break;
                    case "TER":
                        sColumnName = "REASON_TERMINATE_CODE";
                        break;
                    case "RE":
                        sColumnName = "EMG_CONTACT_RELATION";
                        break;
                }
            }
            //EMP_PROS
            if (sTableArray[index] == "EMP_PROS")
            {
                // EMP_PROS holds the department, cost centre and grade codes under its own column
                // names, which differ from EMPLOYEE's (for example DEPARTMENT, not
                // DEPARTMENT_CODE).
                sTblName = "EMP_PROS";
                switch (sCodeType)
                {
                    case "PRO":
                        sColumnName = "CODE";
                        break;
                    case "DEP":
                        sColumnName = "DEPARTMENT";
                        break;
                    case "CAT":
                        sColumnName = "CATEGORY";
                        break;
                    case "OCU":
                        sColumnName = "OCCUPATION";
                        break;
                    case "CST":
                        sColumnName = "COST_CENTRE";
                        break;
                    case "SEC":
                        sColumnName = "SECTION";
                        break;
                    case "JOB":
                        sColumnName = "JOBGRADE";
                        break;
                    case "OVL":
                        sColumnName = "GRADE";
                        break;
                    case "DIV":
                        sColumnName = "DIVISION";
                        break;
                    case "SAL":
                        sColumnName = "SALARY_SCALE";
                        break;
                    case "CLS":
                        sColumnName = "CLASSIFICATION_CODE";
                        break;
                }
            }
            //EMPLOYMT
            if (sTableArray[index] == "EMPLOYMT")
            {
                // EMPLOYMT shares only OCU, CUR and ESS with EMPLOYEE, and maps them to its own
                // columns.
                sTblName = "EMPLOYMT";
                switch (sCodeType)
                {
                     case "OCU":
                        sColumnName = "SUBTOCCP";
                        break;
                    case "LVL":
                        sColumnName = "JOBLEVEL";
                        break;
                    case "SVS":
                        sColumnName = "SERVICE_GRADE";
                        break;
                    case "UNT":
                        sColumnName = "UNIT";
                        break;
                    case "CUR":
                        sColumnName = "CURR_CODE";
                        break;
                    case "TEN":
                        sColumnName = "TENURE_SERV";
                        break;
                    case "ESS":
                        sColumnName = "EMPLOYMENT_STATUS";
                        break;
                }
            }
            //LEV_BEF_SCHEME
            if (sTableArray[index] == "LEV_BEF_SCHEME")
            {
                // LEV_BEF_SCHEME uses the same current and old scheme column pairs as EMPLOYEE for
                // LSC and BEN.
                sTblName = "LEV_BEF_SCHEME";
                switch (sCodeType)
                {
                    case "LSC":
                        sColumnName = "LEAVE_SCHEME";
                        sColumnName2 = "OLD_LV_SCHEME";
                        break;
                    case "BEN":
                        sColumnName = "BENEFIT_SCHEME";
                        sColumnName2 = "OLD_BF_SCHEME";
                        break;
                }
            }
            //TERMINATION

            if (sTableArray[index] == "TERMINATION")
            {
                // TERMINATION answers only TER. Every other code type leaves the column empty
                // here.
                sTblName = "TERMINATION";
                switch (sCodeType)
                {
                    case "TER":
                        sColumnName = "REASON_TERMINATE_CODE";
                        break;
                }
            }
            //P_HTRX  =DATA ENTRY(FIX DEPARTMENT,FIX COSTCENTRE,FIX CATEGORY,CURRENCY)
            if (sTableArray[index] == "P_HTRX")
            {
                // For CUR, both the local and foreign currency columns of P_HTRX are tested.
                sTblName = "P_HTRX";
                switch (sCodeType)
                {
                    case "DEP":
                        sColumnName = "DEPARTMENT";
                        break;
                    case "CST":
                        sColumnName = "COSTCENTER";
                        break;
                    case "CAT":
                        sColumnName = "CATEGORY";
                        break;
                    case "CUR":
                        sColumnName = "CURR_CODE";
                        sColumnName2 = "FCURR_CODE";
                        break;
                }
            }
            //FAMILY
            if (sTableArray[index] == "FAMILY")
            {
                // FAMILY answers only RE, through its RELATIONSHIP column.
                sTblName = "FAMILY";
                switch (sCodeType)
                {
                    case "RE":
                        sColumnName = "RELATIONSHIP";
                        break;
                }
            }
            
        }
        public bool CheckIsUsedCode(ref DbConnect DbConn, bool bWithTrans, string sCode, string sCodeType, ref string sUsedTable, ref bool bUsedCode)
        {
            // bResult starts true and never becomes false. The outcome is reported through
            // bUsedCode, sUsedTable and ErrMsg instead.
            bool bResult = true;
            string sSQLCmd = "";
            bool bFound = false;
            string sColumnName = string.Empty;
            string sColumnName2 = string.Empty;
            string sTblName = string.Empty;
            // Must match the size of sTableArray in GetColumnAndTable, which indexes that array
            // with i.
            int iTableCount=7;

            for (int i = 0; i < iTableCount; i++)
            {
                // Example for sCodeType "DEP": slot 0 gives EMPLOYEE.DEPARTMENT_CODE, slot 1
                // (EMPLOYMT) has no DEP case and is skipped, slot 2 gives EMP_PROS.DEPARTMENT, and
                // slot 5 gives P_HTRX.DEPARTMENT. The search stops at the first table holding the
                // code.
                GetColumnAndTable(sCodeType, ref sTblName, ref sColumnName, ref sColumnName2, ref i);
                // With a single column, the second half of the OR repeats the first column, so one
                // SQL shape serves both one- and two-column codes.
                if (sColumnName2 == string.Empty)
                    sColumnName2 = sColumnName;
                //for getting all other table  which is still using the delete code
                if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColumnName))
                {
                     Dictionary<string, object> param = new Dictionary<string, object>();
                     param.Add(DbConn.ParamSyntax + "CODE", sCode);
                     // The table and column names come only from the fixed mapping above. Only the
                     // code value goes in as a parameter.
                     sSQLCmd = "SELECT * FROM " + sTblName + " WHERE " + sColumnName + "=" + DbConn.ParamSyntax + "CODE OR " + sColumnName2 + "=" + DbConn.ParamSyntax + "CODE";
                               
                    try
                    {
                        // A failed query ends the whole scan at once. The method returns true with
                        // ErrMsg set and bUsedCode unchanged.
                        if (!DbConn.OpenTable(sSQLCmd, bWithTrans, "CHK", param))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        bResult = true;

                        // The break comes before the clean-up below. That order keeps sTblName
                        // holding the matching table, which is then handed back as sUsedTable.
                        bFound = DbConn.dbDataSet.Tables["CHK"].Rows.Count > 0;
                        if (bFound)
                        {
                            break;
                        }
                    }
                    catch(Exception ex)
                    {
                        // A thrown exception is recorded, and the loop moves on to the next table
                        // after clearing the names.
                        sErrMsg = ex.ToString();
                    }

                    //clear up all value
                    sTblName = "";
                    // Emptied after each query so the next slot's mapping starts clean. A slot
                    // with no case for the code type then stays empty and is skipped.
                    sColumnName = "";
                    sColumnName2 = "";
                }
            }
             
            

            // bUsedCode is only ever set to true here. A caller that reuses a variable must set it
            // to false before the call.
            if (bFound)
            {
                sUsedTable = sTblName;
                bUsedCode = true;
                bResult = true;
                return bResult;
            }

            return bResult;
        }

        public bool GetGroupCodeByCodeType(ref DbConnect DbConn, string sCodeType, ref string sGroupCode, ref string sCode1, ref string sCode2)
        {
            // Cleared up front, so every output is empty when the code type has no CATEGORYTABLE
            // row.
            sGroupCode = string.Empty;
            sCode1 = string.Empty;
            sCode2 = string.Empty;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "CODE", sCodeType);
            string sSQLCmd = "SELECT * FROM CATEGORYTABLE WHERE CODE= " + DbConn.ParamSyntax + "CODE";

            bool bRet = DbConn.OpenTable(sSQLCmd, "tblTempGroupCode", param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            // This check runs even after a failed query, so the outputs come from whatever
            // "tblTempGroupCode" the dataset still holds. The return value tells the caller
            // whether the query itself succeeded.
            if (DbConn.dbDataSet.Tables["tblTempGroupCode"] != null && DbConn.dbDataSet.Tables["tblTempGroupCode"].Rows.Count > 0)
            {
                sGroupCode = DbConn.dbDataSet.Tables["tblTempGroupCode"].Rows[0]["GROUPCODE"].ToString().Trim();
                sCode1 = DbConn.dbDataSet.Tables["tblTempGroupCode"].Rows[0]["CODE_COMPLETE1"].ToString().Trim();
                sCode2 = DbConn.dbDataSet.Tables["tblTempGroupCode"].Rows[0]["CODE_COMPLETE2"].ToString().Trim();
            }

            return bRet;
        }

        public bool InsertCostcentreSetupTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Inserts one COSTCTR row from bare column keys. This is the insert used by the three
            // Allocate* methods.
            string sSQLCmd = DbConn.PrepareInsertStatement("COSTCTR", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, true, _param);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool DeleteCostcentreItembyEmpNoPeriod(ref DbConnect DbConn, bool bWithTrans, EmployeeProfileItem itemEmployee)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Removes every COSTCTR row for the employee and period, which includes all the split
            // rows that share the month.
            param.Add(DbConn.ParamSyntax + "EMPCODE", itemEmployee.EmpNo);
            param.Add(DbConn.ParamSyntax + "PERIOD", itemEmployee.Period);

            string SqlText = "delete from COSTCTR where EMPCODE=" + DbConn.ParamSyntax + "EMPCODE and PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            bool bRet = DbConn.ExecuteNonQuery(SqlText, bWithTrans, param);
           
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool SelectCostcentreItembyEmpNoPeriod(ref DbConnect DbConn, bool bWithTrans, EmployeeProfileItem itemEmployee, string sTableName)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMPCODE", itemEmployee.EmpNo);
            param.Add(DbConn.ParamSyntax + "PERIOD", itemEmployee.Period);

            // The implicit join keeps only rows whose COST_CENTRE is a CODE of category CST. An
            // allocation pointing at an unknown code does not appear. The columns are renamed for
            // display (Costcentre, Description, Percent).
            string sSQLCmd = "select EMPCODE,PERIOD,COST_CENTRE Costcentre, [DESC] Description, D_PERCENT [Percent],COSTCTR.DEPARTMENT,MAN_DAYS from COSTCTR, CODE where COST_CENTRE=Code AND CODE.CATEGORY='CST' and EMPCODE=" + DbConn.ParamSyntax + "EMPCODE and PERIOD=" + DbConn.ParamSyntax + "PERIOD";

            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, sTableName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool SelectDepartmentItembyEmpNoPeriod(ref DbConnect DbConn, bool bWithTrans, EmployeeProfileItem itemEmployee, string sTableName)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMPCODE", itemEmployee.EmpNo);
            param.Add(DbConn.ParamSyntax + "PERIOD", itemEmployee.Period);

            // Same shape as the cost-centre query, but the CODE join is on DEPARTMENT with
            // category DEP. Rows whose department has no DEP code are dropped.
            string sSQLCmd = "select EMPCODE,PERIOD,COSTCTR.DEPARTMENT Department, [DESC], D_PERCENT [Percent],COST_CENTRE Costcentre,MAN_DAYS from COSTCTR, CODE where COSTCTR.DEPARTMENT=Code AND CODE.CATEGORY='DEP' and EMPCODE=" + DbConn.ParamSyntax + "EMPCODE and PERIOD=" + DbConn.ParamSyntax + "PERIOD";

            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, sTableName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool SelectWorkDayFromTmsTransJob(ref DbConnect DbConn, bool bWithTrans, ProjectCostingProfileItem item, string sTableName)
        {

            // Sums each employee's WORKDAY between the two dates, with both ends included and
            // missing values counted as 0. The result is one row per EMP_NO. The dates go into the
            // SQL text as yyyy-MM-dd literals rather than as parameters.
            string sSQLCmd = "SELECT SUM(ISNULL(WORKDAY,0))WORKDAY,EMP_NO FROM TMS_TRANS_JOB " +
                             " WHERE[DATE] BETWEEN '" + item.FromDate.ToString("yyyy-MM-dd") + "' AND '" + item.ToDate.ToString("yyyy-MM-dd") + "' GROUP BY EMP_NO";

            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, sTableName);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }


        public void AllocateByEmpPros(ref DbConnect DbConn, bool bWithTrans, string sPeriod, string sEmpNo, string sCostcentre, string sDepartment, string sCostChangeFlag)
        {
           
            //if sCostChangeFlg = T,Update record First:
            if (sCostChangeFlag == "T")
            {
                // With flag "T", every COSTCTR row of the employee for sPeriod is first moved to
                // the new cost centre and department at 100 percent, before the later months are
                // rebuilt.
                Dictionary<string, object> updateParam = new Dictionary<string, object>();
                updateParam.Add(DbConn.ParamSyntax + "COST_CENTRE", sCostcentre);
                updateParam.Add(DbConn.ParamSyntax + "DEPARTMENT", sDepartment);
                updateParam.Add(DbConn.ParamSyntax + "EMPCODE", sEmpNo);
                updateParam.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);
                string SqlText1 = "update COSTCTR set COST_CENTRE=" + DbConn.ParamSyntax + "COST_CENTRE, DEPARTMENT=" + DbConn.ParamSyntax + "DEPARTMENT,D_PERCENT=100 where EMPCODE=" + DbConn.ParamSyntax + "EMPCODE and PERIOD=" + DbConn.ParamSyntax + "PERIOD ";
                DbConn.ExecuteNonQuery(SqlText1, bWithTrans, updateParam);
            }

            //get the year
            string sYear = sPeriod.Substring(0, 4);
            // Example: sPeriod "202404" gives "202412". The rebuild below is confined to the same
            // calendar year.
            string sDecemberPeriod = sYear + "12";

            //remove the record
            Dictionary<string, object> deleteParam = new Dictionary<string, object>();
            deleteParam.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);
            deleteParam.Add(DbConn.ParamSyntax + "ENDPERIOD", sDecemberPeriod);
            deleteParam.Add(DbConn.ParamSyntax + "EMPCODE", sEmpNo);
            // The lower bound is exclusive, so the starting period's own rows stay. With "202404",
            // periods 202405 to 202412 are deleted.
            string SqlText = "delete from COSTCTR where PERIOD >" + DbConn.ParamSyntax + "PERIOD and PERIOD <=" + DbConn.ParamSyntax + "ENDPERIOD and EMPCODE=" + DbConn.ParamSyntax + "EMPCODE ";
            DbConn.ExecuteNonQuery(SqlText, bWithTrans, deleteParam);

            //Insert record
            int Smonth;
            string sOrgPeriod;
            // Month numbers below 10 get a leading zero, so 5 becomes "202405" and matches the
            // six-character period format.
            Smonth = int.Parse(sPeriod.Substring(4, 2));
            sOrgPeriod = "";
            for (int i = Smonth; i <= 12; i++)
            {
                if (i < 10)
                    sOrgPeriod = sYear + "0" + i.ToString();
                else
                    sOrgPeriod = sYear + i.ToString();

                EmployeeProfileItem item = new EmployeeProfileItem();
                item.Period = sOrgPeriod;
                item.EmpNo = sEmpNo;
                // Because the later months were just deleted, normally only the starting month
                // finds rows here. Every later month falls to the empty case below.
                OpenCostcenterSettingTablebyFilter(ref DbConn, bWithTrans, item, "Temp");   //check the record existing or not
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    for (int j = 0; j < DbConn.dbDataSet.Tables["Temp"].Rows.Count; j++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[j];
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("EMPCODE", item.EmpNo);
                        param.Add("PERIOD", sPeriod);
                        param.Add("COST_CENTRE", dr["COST_CENTRE"]);
                        param.Add("DEPARTMENT", dr["DEPARTMENT"]);
                        param.Add("D_PERCENT", dr["D_PERCENT"]);
                        InsertCostcentreSetupTable(ref DbConn, true, param);
                    }
                }
                // Each month with no rows gets one row for the given cost centre and department at
                // 100 percent. Example: with sPeriod "202404", months 202405 through 202412 each
                // get such a row.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("EMPCODE", item.EmpNo);
                    param.Add("PERIOD", sOrgPeriod);
                    param.Add("COST_CENTRE",sCostcentre);
                    param.Add("DEPARTMENT", sDepartment);
                    param.Add("D_PERCENT", 100);
                    InsertCostcentreSetupTable(ref DbConn, true, param);
                }
            }
        }

        public void AllocateByEmpNoToPeriod(ref DbConnect DbConn, bool bWithTrans, string sPeriod, string sToPeriod, string sEmpNo)
        {
            //get the year
            string sYear = sPeriod.Substring(0, 4);
            //remove the record
            Dictionary<string, object> deleteParam = new Dictionary<string, object>();
            deleteParam.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);
            deleteParam.Add(DbConn.ParamSyntax + "TOPERIOD", sToPeriod);
            deleteParam.Add(DbConn.ParamSyntax + "EMPCODE", sEmpNo);
            // The delete runs before the source rows are checked. If sPeriod itself has no rows,
            // the range still ends up empty and nothing is inserted.
            string SqlText = "delete from COSTCTR where PERIOD >" + DbConn.ParamSyntax + "PERIOD and PERIOD <=" + DbConn.ParamSyntax + "TOPERIOD and EMPCODE=" + DbConn.ParamSyntax + "EMPCODE ";
            DbConn.ExecuteNonQuery(SqlText, bWithTrans, deleteParam);

            //Insert record
            int Smonth;
            int Emonth;
            string sOrgPeriod;

            Smonth = int.Parse(sPeriod.Substring(4, 2));
            // The year always comes from sPeriod, and only the month is taken from sToPeriod.
            // Example: "202403" to "202406" clears 202404 to 202406 and copies into those three
            // months.
            Emonth = int.Parse(sToPeriod.Substring(4, 2));
            sOrgPeriod = "";

            EmployeeProfileItem item = new EmployeeProfileItem();
            item.Period = sPeriod;
            item.EmpNo = sEmpNo;
            // The starting period's rows are read once into "Temp", and that same split is copied
            // into every target month.
            OpenCostcenterSettingTablebyFilter(ref DbConn, bWithTrans, item, "Temp");
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Starts after the source month, so the source period is never rewritten. The
                // inner loop copies each split row, keeping its cost centre, department and
                // percentage.
                for (int i = Smonth + 1; i <= Emonth; i++)
                {
                    if (i < 10)
                        sOrgPeriod = sYear + "0" + i.ToString();
                    else
                        sOrgPeriod = sYear + i.ToString();

                    for (int j = 0; j < DbConn.dbDataSet.Tables["Temp"].Rows.Count; j++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[j];
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("EMPCODE", item.EmpNo);
                        param.Add("PERIOD", sOrgPeriod);
                        param.Add("COST_CENTRE", dr["COST_CENTRE"]);
                        param.Add("DEPARTMENT", dr["DEPARTMENT"]);
                        param.Add("D_PERCENT", dr["D_PERCENT"]);


                        InsertCostcentreSetupTable(ref DbConn, true, param);
                    }
                }
            }

        }

        public void AllocateByEmpNoPeriod(ref DbConnect DbConn, bool bWithTrans, string sPeriod, string sEmpNo)
        {
            //get the year
            string sYear = sPeriod.Substring(0, 4);
            // Same as AllocateByEmpNoToPeriod with the end fixed at December of sPeriod's year.
            string sDecemberPeriod = sYear + "12";
            //remove the record
            Dictionary<string, object> deleteParam = new Dictionary<string, object>();
            deleteParam.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);
            deleteParam.Add(DbConn.ParamSyntax + "ENDPERIOD", sDecemberPeriod);
            deleteParam.Add(DbConn.ParamSyntax + "EMPCODE", sEmpNo);
            string SqlText = "delete from COSTCTR where PERIOD >" + DbConn.ParamSyntax + "PERIOD and PERIOD <=" + DbConn.ParamSyntax + "ENDPERIOD and EMPCODE=" + DbConn.ParamSyntax + "EMPCODE ";
            DbConn.ExecuteNonQuery(SqlText, bWithTrans, deleteParam);
            
            //Insert record
            int Smonth;
            string sOrgPeriod;

            Smonth = int.Parse(sPeriod.Substring(4, 2));
            sOrgPeriod = "";

            EmployeeProfileItem item = new EmployeeProfileItem();
            item.Period = sPeriod;
            item.EmpNo = sEmpNo;
            // The split of sPeriod is the template. If it has no rows, the later months of the
            // year remain empty after the delete above.
            OpenCostcenterSettingTablebyFilter(ref DbConn, bWithTrans, item, "Temp");
            if(DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Example: sPeriod "202409" with two split rows (60 and 40) gives two rows in each
                // of 202410, 202411 and 202412.
                for (int i = Smonth + 1; i <= 12; i++)
                {
                    if (i < 10)
                        sOrgPeriod = sYear + "0" + i.ToString();
                    else
                        sOrgPeriod = sYear + i.ToString();

                    for (int j = 0; j < DbConn.dbDataSet.Tables["Temp"].Rows.Count; j++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[j];
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("EMPCODE", item.EmpNo);
                        param.Add("PERIOD", sOrgPeriod);
                        param.Add("COST_CENTRE", dr["COST_CENTRE"]);
                        param.Add("DEPARTMENT",dr["DEPARTMENT"]);
                        param.Add("D_PERCENT", dr["D_PERCENT"]);
                        

                        InsertCostcentreSetupTable(ref DbConn, true, param);
                    }
                }
            }
           
        }

        public bool OpenCostcenterSettingTablebyFilter(ref DbConnect DbConn, bool bWithTrans, EmployeeProfileItem itemEmployee, string sTableName)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMPCODE", itemEmployee.EmpNo);
            param.Add(DbConn.ParamSyntax + "PERIOD", itemEmployee.Period);

            // Returns every split row for one employee and period. The Allocate methods use it to
            // copy a month's allocation.
            string sSQLCmd = "select * from COSTCTR where EMPCODE=" + DbConn.ParamSyntax + "EMPCODE and PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            
            
            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, sTableName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool OpenCostcenterSettingbyQuery(ref DbConnect DbConn, bool bWithTrans, EmployeeProfileItem itemEmployee, string sTableName)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Both ranges are inclusive through BETWEEN, and compare as the columns' own types.
            param.Add(DbConn.ParamSyntax + "PERIODFROM", itemEmployee.PeriodFrom);
            param.Add(DbConn.ParamSyntax + "PERIODTO", itemEmployee.PeriodTo);
            param.Add(DbConn.ParamSyntax + "EMPNOFROM", itemEmployee.EmpNoFrom);
            param.Add(DbConn.ParamSyntax + "EMPNOTO", itemEmployee.EmpNoTo);

            // Groupby1 is appended as the ORDER BY list, so it must name columns of this select,
            // such as COSTCTR.PERIOD. DEPARTMENT is returned as "code(description)" through the
            // left join on DEP codes.
            string sSQLCmd = "select DISTINCT EMPLOYEE.EMP_NAME,COSTCTR.PERIOD,COSTCTR.EMPCODE, COSTCTR.COST_CENTRE,COSTCTR.DEPARTMENT+'('+ rtrim([DESC]) +')' as DEPARTMENT, COSTCTR.D_PERCENT from COSTCTR left outer join CODE on COSTCTR.DEPARTMENT=CODE.CODE and CODE.CATEGORY='DEP' left outer join EMPLOYEE on COSTCTR.EMPCODE=EMPLOYEE.EMP_NO where PERIOD between " + DbConn.ParamSyntax + "PERIODFROM and " + DbConn.ParamSyntax + "PERIODTO  and EMPCODE between " + DbConn.ParamSyntax + "EMPNOFROM and " + DbConn.ParamSyntax + "EMPNOTO ORDER BY " + itemEmployee.Groupby1;

            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, sTableName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            // Each row's COST_CENTRE is rewritten in place to "code(description)". That costs one
            // GetDescription call per row. Afterwards the column holds display text, not a code,
            // so these rows should not be written back.
            if (bRet && DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
            {
                CompanynameAdapter ca = new CompanynameAdapter();
                foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                {
                    dr["COST_CENTRE"] = dr["COST_CENTRE"].ToString() + "(" + ca.GetDescription(ref DbConn, bWithTrans, dr["COST_CENTRE"].ToString().Trim(), "CST") + ")";

                }
            }        

            return bRet;
        }
        public bool GetAllFormulaCode(ref DbConnect DbConn, string sTbleName)
        {
            // Lists every FORMULACODE row sorted by VAID. GetFormulaCodeVAID relies on the same
            // ordering to find the highest id.
            string sSQLCmd = "SELECT * FROM FORMULACODE ORDER BY VAID";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool UpdateAllowance(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates ALLOWNCE rows chosen by condition. GetID below finds a row's ID by allowance
            // code and year.
            string sSQLCmd = DbConn.PrepareUpdateStatement("ALLOWNCE", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool GetFormulaCodeVAID(ref DbConnect DbConn, bool bWithTrans, ref string sVAID)
        {

            // Takes the last three characters of the highest VAID in the column's sort order. The
            // next id is derived from those characters alone.
            string sSQLCmd = "SELECT TOP 1 RIGHT(VAID,3) VAID FROM FORMULACODE ORDER BY VAID DESC";
            
            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, "VAIDTemp");
            if (!bRet)
            {
                sVAID = "";
                return bRet;
            }
            else
            {
                if ( DbConn.dbDataSet.Tables["VAIDTemp"] != null && DbConn.dbDataSet.Tables["VAIDTemp"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["VAIDTemp"].Rows[0];
                    // Example: highest VAID "VA012" gives "012", then 13, then "VA013". The "000"
                    // format pads to three digits but does not cut: 999 becomes "VA1000".
                    // int.Parse throws if the last three characters are not digits.
                    sVAID = "VA" + (int.Parse(dr["VAID"].ToString()) + 1).ToString("000");
                }
                else
                {
                    // An empty FORMULACODE table starts the sequence at "VA000".
                    sVAID = "VA000";
                }
                   
                return bRet;
            }
        }

		public bool InsertFormulaCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
		{
			// Inserts a FORMULACODE row. The VAID value is normally the one produced by
			// GetFormulaCodeVAID.
			string sSQLCmd = DbConn.PrepareInsertStatement("FORMULACODE", param);
			Dictionary<string, object> _param = DbConn.GetParamDictionary(param);
		
			bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}

			return bRet;
		}

		public bool UpdateFormulaCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
		{
			// Updates FORMULACODE rows matched by condition.
			string sSQLCmd = DbConn.PrepareUpdateStatement("FORMULACODE", param, condition);
			Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
		
			bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}

			return bRet;
		}

		public bool DeleteFormulaCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
		{
			// Deletes FORMULACODE rows matched by param.
			string sSQLCmd = DbConn.PrepareDeleteStatement("FORMULACODE", param);
			Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);
		
			bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}

			return bRet;
		}

        //START ALLOWNCE
		public bool GetID(ref DbConnect DbConn, bool bWithTrans, string syear,string scode,ref int id)
		{
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "ALLOW_CODE", scode);
            param.Add(DbConn.ParamSyntax + "YEAR", syear);
            // Looks up the ALLOWNCE row for one allowance code and year. Only the first row is
            // used if several match.
            string sSQLCmd = "SELECT ID FROM ALLOWNCE WHERE ALLOW_CODE= " + DbConn.ParamSyntax + "ALLOW_CODE AND YEAR= " + DbConn.ParamSyntax + "YEAR";

            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, "IdTemp", param);
            if (!bRet)
            {
                // On a failed query, id keeps whatever value the caller passed in.
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["IdTemp"] != null && DbConn.dbDataSet.Tables["IdTemp"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["IdTemp"].Rows[0];
                    id = dr["ID"].ToInt();
                }
                else
                {
                    // 0 means that no row exists for this code and year.
                    id = 0;
                }

                return bRet;
            }

		}
        //END ALLOWNCE

        //START REPORTCODE

        public bool GetReportCodeID(ref DbConnect DbConn, bool bWithTrans, ref string sID)
        {
            // Reads the highest ID from REPORTCODE_M to derive the next one.
            string sSQLCmd = "SELECT TOP 1 ID FROM REPORTCODE_M ORDER BY ID DESC";
            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, "RptCodeIDTemp");

            if (!bRet)
            {
                sID = "";
                return bRet;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["RptCodeIDTemp"] != null && DbConn.dbDataSet.Tables["RptCodeIDTemp"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["RptCodeIDTemp"].Rows[0];
                    int iMax = int.Parse(dr["ID"].ToString());
                    // Example: highest ID 41 gives "42". No zero padding is applied here, unlike
                    // the "0000" used for an empty table.
                    sID = (iMax + 1).ToString();
                }
                else
                {
                    // "0000" is returned as-is when REPORTCODE_M has no rows.
                    sID = "0000";
                }

                return bRet;
            }
        }

        public bool InsertReportCodeM(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Inserts a REPORTCODE_M row, whose ID normally comes from GetReportCodeID.
            string sSQLCmd = DbConn.PrepareInsertStatement("REPORTCODE_M", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool UpdateReportCodeM(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates REPORTCODE_M rows matched by condition.
            string sSQLCmd = DbConn.PrepareUpdateStatement("REPORTCODE_M", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool DeleteReportCodeM(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Deletes REPORTCODE_M rows matched by param.
            string sSQLCmd = DbConn.PrepareDeleteStatement("REPORTCODE_M", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }
        //END REPORTCODE

        //START YRCODE

        public bool GetAllYRCode(ref DbConnect DbConn, string sTbleName)
        {
            // Lists every YRCODE row sorted by its YRCODE column.
            string sSQLCmd = "SELECT * FROM YRCODE ORDER BY YRCODE";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool GetYRCodeByYR(ref DbConnect DbConn, string sTbleName,int ID)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "ID", ID);
            // Despite the method name, this filters by the ID column.
            string sSQLCmd = "SELECT * FROM YRCODE WHERE ID= " + DbConn.ParamSyntax + "ID";

            bool bRet = DbConn.OpenTable(sSQLCmd, sTbleName, param);

            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        public bool UpdateYRCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates YRCODE rows matched by condition.
            string sSQLCmd = DbConn.PrepareUpdateStatement("YRCODE", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool InsertYRCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Inserts a YRCODE row. CheckDuplicateYRCode lets a caller test the YRCODE and CODE
            // pair first.
            string sSQLCmd = DbConn.PrepareInsertStatement("YRCODE", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool DeleteYRCode(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Deletes YRCODE rows matched by param.
            string sSQLCmd = DbConn.PrepareDeleteStatement("YRCODE", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool CheckDuplicateYRCode(ref DbConnect DbConn, string sYrCode, string sCode, ref bool bHasRecord)
        {
            // Reset first, so a failed or empty query reports no duplicate.
            bHasRecord = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "YRCODE", sYrCode);
            param.Add(DbConn.ParamSyntax + "CODE", sCode);
            // A duplicate means that the same YRCODE and CODE pair already exists. Either value
            // alone may repeat.
            string sSQLCmd = "SELECT * FROM YRCODE WHERE YRCODE = " + DbConn.ParamSyntax + "YRCODE AND CODE=" + DbConn.ParamSyntax + "CODE";

            bool bRet = DbConn.OpenTable(sSQLCmd, "Temp", param);

            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else if (DbConn.dbDataSet.Tables["Temp"] != null)
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    bHasRecord = true;
                    return bRet;
                }
                else
                    return bRet;
            }
            else
                return bRet;
        }

        //END YRCODE

        //START COSTCTR

        public bool GetCostCentreByEmpAndPeriod(ref DbConnect DbConn,string empno,string period,ref DataTable dtCostCentre)
        {
			// Stays null when the period has no allocation rows or the query fails.
			dtCostCentre = null;

			Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMPCODE", empno);
            param.Add(DbConn.ParamSyntax + "PERIOD", period);
            string sSQLCmd = "SELECT EMPCODE,PERIOD,COST_CENTRE Costcentre, [DESC], D_PERCENT [Percent],COSTCTR.DEPARTMENT,MAN_DAYS,COSTCTR.ID";
			// Joins to CST codes for the description. COSTCTR.ID is included so that the caller
			// can later update or delete each split row by its ID.
			sSQLCmd += " FROM COSTCTR, CODE WHERE COST_CENTRE=CODE AND CATEGORY='CST'AND EMPCODE= " + DbConn.ParamSyntax + "EMPCODE AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";

            bool bRet = DbConn.OpenTable(sSQLCmd, "TempCostCentre", param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}
			else
			{
                if (DbConn.dbDataSet.Tables["TempCostCentre"] != null && DbConn.dbDataSet.Tables["TempCostCentre"].Rows.Count > 0)
				{
					dtCostCentre = DbConn.dbDataSet.Tables["TempCostCentre"];
				}
				return bRet;
			}
		}

        public bool GetPeriodbyYear(ref DbConnect DbConn, int year, ref DataTable dtPeriod)
        {
            dtPeriod = null;

            // Returns each PERIOD appearing in PGRP_TRX for the year once, in ascending order. The
            // year goes into the SQL text as a quoted literal.
            string sSQLCmd = "SELECT DISTINCT(PERIOD)PERIOD FROM PGRP_TRX WHERE [YEAR]='" + year.ToString() + "' ORDER BY PERIOD";

            bool bRet = DbConn.OpenTable(sSQLCmd, "TempPeriod");
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            // As in GetGroupCodeByCodeType, this check does not depend on bRet.
            if (DbConn.dbDataSet.Tables["TempPeriod"] != null && DbConn.dbDataSet.Tables["TempPeriod"].Rows.Count > 0)
            {
                dtPeriod = DbConn.dbDataSet.Tables["TempPeriod"];
            }

            return bRet;
        }

        public bool UpdateCostCentre(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // GenerateCostCentre passes D_PERCENT "100" in the condition, so its updates touch
            // only single, undivided allocations.
            string sSQLCmd = DbConn.PrepareUpdateStatement("COSTCTR", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool InsertCostCentre(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Inserts a COSTCTR row from bare column keys. Used by both GenerateCostCentre
            // overloads and by CheckCostCentrePercent.
            string sSQLCmd = DbConn.PrepareInsertStatement("COSTCTR", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool DeleteCostCentre(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sSQLCmd = DbConn.PrepareDeleteStatement("COSTCTR", param);
            // Deletes COSTCTR rows matched by param.
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool DeleteCostCentreByPeriod(ref DbConnect DbConn, bool bWithTrans, string startperiod, string endperiod,string empno)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "STARTPERIOD", startperiod);
            param.Add(DbConn.ParamSyntax + "ENDPERIOD", endperiod);
            param.Add(DbConn.ParamSyntax + "EMPCODE", empno);

            // Unlike the Allocate* deletes, both ends are inclusive here. Example: "202401" to
            // "202403" removes three months for the employee.
            string sSQLCmd = "DELETE FROM COSTCTR WHERE PERIOD >=" + DbConn.ParamSyntax + "STARTPERIOD AND PERIOD <=" + DbConn.ParamSyntax + "ENDPERIOD AND EMPCODE=" + DbConn.ParamSyntax + "EMPCODE ";
            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }
        public bool GenerateCostCentre(ref DbConnect DbConn,string empno,string costcentre,string department,string startperiod,string code,DateTime dtPayEffectiveDate,DataTable dt,string status,ref bool bIsShowAllocate)
        {
            bool bRet = false;
            string endperiod = "";
            string sSQLCmd = "";
            // dt is a by-value parameter, so assigning it here only changes the local reference.
            // The caller's DataTable is not filled.
            dt = new DataTable();

            bIsShowAllocate = false;

            Dictionary<string,object> param = new Dictionary<string,object>();
            param.Add("EMP_NO", empno);

            // Newest career entry first: latest PAY_EFFECTIVE_DATE, and the higher CAREERID when
            // dates tie. The branches below depend on this order.
            sSQLCmd = "SELECT * FROM EMP_PROS WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            bRet = DbConn.OpenTable(sSQLCmd, "temp", param);
            if(!bRet)
            {
				sErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else
            {
				if ( DbConn.dbDataSet.Tables["temp"] != null && DbConn.dbDataSet.Tables["temp"].Rows.Count > 0)
				{
					dt = DbConn.dbDataSet.Tables["temp"];
				}
				else
				{
					// An employee with no EMP_PROS rows gets no allocation, and the call still
					// succeeds.
					return true;
				}

                //EMP_PROS has only one record
				if (dt.Rows.Count == 1)
				{
					// A single career row runs open-ended, up to December of the current calendar
					// year. Example: startperiod "202403" in 2025 upserts every month from 202403
					// to 202512.
					endperiod = System.DateTime.Now.Year.ToString() + "12";
					bRet = GenerateCostCentre(ref DbConn, 
                                                    empno,
                                                    startperiod,
                                                    endperiod,
                                                    costcentre,
                                                    department);
					if (!bRet)
					{
						sErrMsg = DbConn.ErrMsg;
						return bRet;
					}
                    else
                    {   // check the record is allocate or not
                        // After writing, bIsShowAllocate becomes true if any month in the range is
                        // split (some row not at 100 percent).
                        CheckAllocate(ref DbConn, startperiod, endperiod, empno, ref bIsShowAllocate);
                        return bRet;
                    }            
				}
				else	//EMP_PROS has more than one record
				{
					// same code，did not change
					if (dt.Rows[0]["CODE"].ToString().Trim() == code && Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]) == dtPayEffectiveDate)
					{
						// The newest row is the one being saved, so no later change limits it and
						// the range again ends in December of the current year.
						endperiod = System.DateTime.Now.Year.ToString() + "12";
						bRet = GenerateCostCentre(ref DbConn,
                                                     empno,
                                                     startperiod,
                                                     endperiod,
                                                     costcentre,
                                                     department);
						if (!bRet)
						{
							sErrMsg = DbConn.ErrMsg;
							return bRet;
						}
						else
						{   // check the record is allocate or not
							CheckAllocate(ref DbConn, startperiod, endperiod, empno, ref bIsShowAllocate);
							return bRet;
						} 
					}
                    else	//changing record
                    {
                        // Row 0 was already tested by the same condition above and failed, so a
                        // match can only happen at i of 1 or more, and i-1 never goes below 0. The
                        // code is trimmed on the stored side only, and the date must match
                        // exactly, time included.
                        for(int i = 0; i < dt.Rows.Count; i++)
                        {
                             // same code，did not change
                            if (dt.Rows[i]["CODE"].ToString().Trim() == code && Convert.ToDateTime(dt.Rows[i]["PAY_EFFECTIVE_DATE"]) == dtPayEffectiveDate)
                            {
                                // The range ends the month before the next newer career row takes
                                // effect. Example: rows [B from 2024-07-01, A from 2024-01-01],
                                // saving A with startperiod "202401", gives end "202406", so
                                // 202401 to 202406 are upserted.
                                endperiod = ConvertPeriod(Convert.ToDateTime(dt.Rows[i-1]["PAY_EFFECTIVE_DATE"]).AddMonths(-1));

                                bRet = GenerateCostCentre(ref DbConn,
                                                            empno,
                                                            startperiod,
                                                            endperiod,
                                                            costcentre,
                                                            department);
                                if (!bRet)
                                {
                                    sErrMsg = DbConn.ErrMsg;
                                    return bRet;
                                }
                                else
                                {   // check the record is allocate or not
                                    CheckAllocate(ref DbConn, startperiod, endperiod, empno, ref bIsShowAllocate);
                                    return bRet;
                                } 
                             }
					     }
						// No row matched the code and date, so nothing is written and the earlier
						// successful query result is returned.
						return bRet;
					}
                }
            }
        }


        protected bool CheckAllocate(ref DbConnect DbConn, string startperiod, string endperiod, string empno, ref bool bIsAllocate)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMPCODE", empno);
            param.Add(DbConn.ParamSyntax + "STARTPERIOD", startperiod);
            param.Add(DbConn.ParamSyntax + "ENDPERIOD", endperiod);

            // GROUP BY PERIOD yields one row per split month. Any row at all means that at least
            // one month in the range is not a single 100 percent allocation.
            string sSQLCmd = "SELECT PERIOD FROM COSTCTR WHERE D_PERCENT <> 100 AND EMPCODE = " + DbConn.ParamSyntax + "EMPCODE AND PERIOD BETWEEN " + DbConn.ParamSyntax + "STARTPERIOD AND " + DbConn.ParamSyntax + "ENDPERIOD GROUP BY PERIOD";

            bool bRet = DbConn.OpenTable(sSQLCmd, "temp2", param);
            if (!bRet)
            {
                sErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["temp2"] != null && DbConn.dbDataSet.Tables["temp2"].Rows.Count > 0)
                {
                    // The flag is only ever raised here, never cleared. The public
                    // GenerateCostCentre clears it before calling.
                    bIsAllocate = true;
                }
                return bRet;
            }
        }

        protected string ConvertPeriod(DateTime dt)
        {
            // Formats a date as a yyyyMM period. Example: 2024-03-15 gives "202403", with the
            // month zero-padded.
            return dt.Year.ToString() + dt.Month.ToString().PadLeft(2, '0');
        }

        private List<string> PeriodInAYearRange(int iStartYear, int iStartMonth, int iEndYear, int iEndMonth)
        {
            // Lists every yyyyMM from the start month through the end month across years. Example:
            // 2023/11 to 2025/02 gives 202311, 202312, the twelve months of 2024, 202501 and
            // 202502, which is 16 periods. A start year after the end year gives an empty list.
            List<string> PeriodList = new List<string>();

            for (int year = iStartYear; year <= iEndYear; year++)
            {
                if (year == iStartYear)
                {
                    for (int month = iStartMonth; month <= 12; month++)
                        PeriodList.Add(year.ToString() + month.ToString().PadLeft(2, '0'));
                }
                else if (year == iEndYear)
                {
                    for (int month = 1; month <= iEndMonth; month++)
                        PeriodList.Add(year.ToString() + month.ToString().PadLeft(2, '0'));
                }
                else
                {
                    for (int month = 1; month <= 12; month++)
                        PeriodList.Add(year.ToString() + month.ToString().PadLeft(2, '0'));
                }
            }
            return PeriodList;
        }


        protected bool GenerateCostCentre(ref DbConnect DbConn,string sEmpno,string startperiod, string endperiod, string costcentre, string department)
        {
            EMSGlobal oEMSGlobal = new EMSGlobal();
            
			bool bRet = false;
            bool bHasRecord = false;

            // Despite their names, smonth holds startperiod's four-digit year and emonth its
            // month. They are passed to PeriodInAYearRange as the start year and start month.
            int smonth = int.Parse(startperiod.ToString().Substring(0, 4));
            int emonth = int.Parse(startperiod.ToString().Substring(4, 2));
            int ryear = int.Parse(endperiod.ToString().Substring(0, 4));
            int rmonth = int.Parse(endperiod.ToString().Substring(4, 2));

            // An empty range, such as a start after the end year, writes nothing and counts as
            // success.
            List<string> rList = PeriodInAYearRange(smonth, emonth, ryear, rmonth);
            if (rList.Count == 0)
                return bRet = true;
            else
            {
                for(int i = 0; i < rList.Count; i++)
                {
                    Dictionary<string, object> costcentreparam = new Dictionary<string,object>();
                    costcentreparam.Add("COST_CENTRE", costcentre);
                    costcentreparam.Add("DEPARTMENT", department);

                    Dictionary<string, object> costcentreconditionparam = new Dictionary<string,object>();
                    costcentreconditionparam.Add("PERIOD", rList[i]);
                    costcentreconditionparam.Add("EMPCODE", sEmpno);
                    // Including D_PERCENT "100" in the condition means that an update leaves split
                    // months (for example 60/40) untouched.
                    costcentreconditionparam.Add("D_PERCENT", "100");

                    // The bHasRecord flag, set from the COSTCTR rows for this period and employee,
                    // chooses between insert and update.
                    bRet = oEMSGlobal.CheckHasRecord(ref DbConn,true, ref bHasRecord, "COSTCTR", "PERIOD", "EMPCODE", rList[i], sEmpno);
                    if (!bHasRecord)
                    {
                        costcentreparam.Add("EMPCODE", sEmpno);
                        costcentreparam.Add("PERIOD", rList[i]);
                        costcentreparam.Add("D_PERCENT", "100");

                        // A missing month gets a full 100 percent row. Any failure stops the loop
                        // and leaves the months already written in place.
                        bRet = InsertCostCentre(ref DbConn, true, costcentreparam);
                        if (!bRet)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return bRet;
                        }
                    }
                    else
                    {
                        // Only rows already at 100 percent receive the new cost centre and
                        // department.
                        bRet = UpdateCostCentre(ref DbConn, true, costcentreparam, costcentreconditionparam);
                        if (!bRet)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return bRet;
                        }
                    }
                }

                return bRet;
            }
        }


        public bool CheckCostCentrePercent(ref DbConnect DbConn, string sEmpno, string sPeriod, ref bool bIsShowAllocate,
                                            string costcentre, string department, bool IsLastRecord, DateTime dtPayeffdate)
        {
            string sSQLCmd = string.Empty;
            string sEndPeriod =string.Empty;
            bool bHasRecord = false;
            string sYear = sPeriod.Substring(0, 4);
            // Default end is December of sPeriod's year, and iMonth is the matching month bound.
            // Both can be narrowed when a later career row exists.
            sEndPeriod = sYear + "12";
            int iMonth = 12;
			bIsShowAllocate = false;
            bool bRet = false;
            string sPercent = "";

            DataTable dtCostCentrePercent = null;
            EMSGlobal oEMSGlobal = new EMSGlobal();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PERIOD",sPeriod);
            param.Add("EMPCODE", sEmpno);

            sSQLCmd = "SELECT * FROM COSTCTR WHERE PERIOD= " + DbConn.ParamSyntax + "PERIOD AND EMPCODE=" + DbConn.ParamSyntax + "EMPCODE";

            // Inspects the current allocation of the starting period to choose between
            // overwriting, flagging or filling.
            bRet = DbConn.OpenTable(sSQLCmd, "TempCheckCostCentre", param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else
            {
				if ( DbConn.dbDataSet.Tables["TempCheckCostCentre"] != null && DbConn.dbDataSet.Tables["TempCheckCostCentre"].Rows.Count > 0)
				{
					dtCostCentrePercent = DbConn.dbDataSet.Tables["TempCheckCostCentre"];
					for (int i = 0; i < dtCostCentrePercent.Rows.Count; i++)
					{
						// Compared as trimmed text against exactly "100". Only the first such row
						// triggers the rewrite below.
						sPercent = dtCostCentrePercent.Rows[i]["D_PERCENT"].ToString().Trim();
						if (sPercent == "100")
						{
                            // When this is not the last career record, the range stops before the
                            // next career change so that the change's own allocation is kept.
                            if (!IsLastRecord)
                            {
                                Dictionary<string, object> empProsParam = new Dictionary<string, object>();
                                empProsParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpno);
                                empProsParam.Add(DbConn.ParamSyntax + "PAYEFFDATE", dtPayeffdate.ToString());

                                sSQLCmd = "SELECT TOP 1 PAY_EFFECTIVE_DATE FROM EMP_PROS";
                                sSQLCmd = sSQLCmd + " WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO AND PAY_EFFECTIVE_DATE > " + DbConn.ParamSyntax + "PAYEFFDATE";
                                sSQLCmd += " ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";

                                bRet = DbConn.OpenTable(sSQLCmd, "TempEmpProsCostCentre", empProsParam);
                                if (!bRet)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return bRet;
                                }
                                if (DbConn.dbDataSet.Tables["TempEmpProsCostCentre"] != null && DbConn.dbDataSet.Tables["TempEmpProsCostCentre"].Rows.Count > 0)
                                {
                                    DateTime dtNextDate = Convert.ToDateTime(DbConn.dbDataSet.Tables["TempEmpProsCostCentre"].Rows[0]["PAY_EFFECTIVE_DATE"]);
                                    string sNextYear = dtNextDate.Year.ToString();
                                    // Example: next effective date 2024-09-15 gives month 8, so
                                    // sEndPeriod is "202408" and the months run to 08. A January
                                    // date gives 0, and then no month is written.
                                    string sNextMonth = (dtNextDate.Month - 1).ToString();
                                    sEndPeriod = sNextYear + sNextMonth.PadLeft(2, '0');
                                    iMonth = Convert.ToInt16(sNextMonth);
                                }
                            }

							bIsShowAllocate = false;
							int smonth = int.Parse(sPeriod.Substring(4, 2));
							string sOrgPeriod = "";
							// Months run in sPeriod's year from its month to iMonth. Here the
							// update has no D_PERCENT condition, so every row of an existing month
							// takes the new cost centre and department at 100 percent.
							for (int i1 = smonth; i1 <= iMonth; i1++)
							{
								if (i1 < 10)
									sOrgPeriod = sYear + "0" + i1.ToString();
								else
									sOrgPeriod = sYear + i1.ToString();

                                Dictionary<string, object> costcentreparam = new Dictionary<string, object>();
                                Dictionary<string, object> costcentreconditionparam = new Dictionary<string, object>();
                                costcentreconditionparam.Add("PERIOD", sOrgPeriod);
                                costcentreconditionparam.Add("EMPCODE", sEmpno);

                                costcentreparam.Add("COST_CENTRE", costcentre);
                                costcentreparam.Add("DEPARTMENT", department);
                                costcentreparam.Add("D_PERCENT", "100");
								
								bRet = oEMSGlobal.CheckHasRecord(ref DbConn,true, ref bHasRecord, "COSTCTR", "PERIOD","EMPCODE", sOrgPeriod, sEmpno);

								if (!bHasRecord)
								{
									costcentreparam.Add("EMPCODE", sEmpno);
									costcentreparam.Add("PERIOD", sOrgPeriod);
									bRet = InsertCostCentre(ref DbConn,true, costcentreparam);
									if (!bRet)
									{
										ErrMsg = DbConn.ErrMsg;
										return bRet;
									}
								}
								else
								{
									bRet = UpdateCostCentre(ref DbConn,true, costcentreparam, costcentreconditionparam);
									if (!bRet)
									{
										ErrMsg = DbConn.ErrMsg;
										return bRet;
									}
								}
							}
							// Returns after handling the first 100 percent row. The remaining rows
							// of the period are not examined.
							return bRet;
						}

					}
					// The period exists but none of its rows is at 100 percent, so it is already
					// split. Nothing is written, and the caller is told to show the allocation.
					bIsShowAllocate = true;
				}
				else
				{
					int smonth = int.Parse(sPeriod.Substring(4, 2));
					string sOrgPeriod = "";
					// No rows for the starting period: every month through December that has no
					// record gets a 100 percent row. Months that already have rows are left as
					// they are.
					for (int i = smonth; i <= iMonth; i++)
					{
						if (i < 10)
							sOrgPeriod = sYear + "0" + i.ToString();
						else
							sOrgPeriod = sYear + i.ToString();

						Dictionary<string, object> costcentreparam = new Dictionary<string,object>();
						costcentreparam.Add("COST_CENTRE", costcentre);
						costcentreparam.Add("DEPARTMENT", department);
						costcentreparam.Add("D_PERCENT", "100");

						bRet = oEMSGlobal.CheckHasRecord(ref DbConn, true, ref bHasRecord, "COSTCTR", "PERIOD", "EMPCODE", sOrgPeriod, sEmpno);

						if (!bHasRecord)
						{
							costcentreparam.Add("EMPCODE", sEmpno);
							costcentreparam.Add("PERIOD", sOrgPeriod);
							bRet = InsertCostCentre(ref DbConn, true, costcentreparam);
							if (!bRet)
							{
								ErrMsg = DbConn.ErrMsg;
								return bRet;
							}
						}
					}	
				}
				return bRet;
			}
		}

        //START DATAENTRY

        public bool GetColumnSeq(ref DbConnect DbConn,bool bWithTrans,ref string sColumnSeq)
        {
            // The next sequence number is computed in SQL as one more than the current maximum
            // COLUMNSEQ.
            string sSQLCmd = "SELECT COLUMNSEQ = MAX(COLUMNSEQ)  + 1 FROM IMPORTTRXDT";
            bool bRet = DbConn.OpenTable(sSQLCmd, bWithTrans, "TempImportTrxDt");
            if (!bRet)
            {
                sColumnSeq = "";
                return bRet;
            }
            else
            {
                if ( DbConn.dbDataSet.Tables["TempImportTrxDt"] != null && DbConn.dbDataSet.Tables["TempImportTrxDt"].Rows.Count > 0)
                {
                    sColumnSeq = DbConn.dbDataSet.Tables["TempImportTrxDt"].Rows[0]["COLUMNSEQ"].ToString().Trim();
                }
                else
                {
                    // "0" is used only when the query returns no row at all.
                    sColumnSeq = "0";
                }
                  return bRet;
            }
        }
        public bool InsertImportTrxDt(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Inserts an IMPORTTRXDT row. Its COLUMNSEQ normally comes from GetColumnSeq.
            string sSQLCmd = DbConn.PrepareInsertStatement("IMPORTTRXDT", param);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool UpdateImportTrxDt(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates IMPORTTRXDT rows matched by condition.
            string sSQLCmd = DbConn.PrepareUpdateStatement("IMPORTTRXDT", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

		public bool DeleteImportTrxDt(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
		{
			// Deletes IMPORTTRXDT rows matched by param.
			string sSQLCmd = DbConn.PrepareDeleteStatement("IMPORTTRXDT", param);
			Dictionary<string, object> _param = DbConn.GetParamDictionary(param, DbConn.ConditionText);
		
			bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
			if (!bRet)
			{
				ErrMsg = DbConn.ErrMsg;
				return bRet;
			}

			return bRet;
		}

        //END DATAENTRY

        //E_Setup0

        public bool UpdateESetup0(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // Updates E_SETUP0 rows chosen by condition. GetSetup0SubCategory reads this table
            // back.
            string sSQLCmd = DbConn.PrepareUpdateStatement("E_SETUP0", param, condition);
            Dictionary<string, object> _param = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sSQLCmd, bWithTrans, _param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }

            return bRet;
        }

        public bool GetSetup0SubCategory(ref DbConnect DbConn, bool bWithTrans, ref string subCategory, string Param)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PARAM", Param);
            // Only a setting whose VALUE is '1' counts. The SQL text uses the literal @Param
            // placeholder, not DbConn.ParamSyntax.
            string sSQLCmd = "SELECT SUB_CATEGORY FROM E_SETUP0 WHERE [PARAM]=@Param AND [VALUE]='1'";
            bool bRet = DbConn.OpenTable(sSQLCmd, "temp_esetup", param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["temp_esetup"] != null && DbConn.dbDataSet.Tables["temp_esetup"].Rows.Count > 0)
                {
                    // subCategory is left unchanged when no enabled setting matches, so callers
                    // should set a default before the call.
                    subCategory = DbConn.dbDataSet.Tables["temp_esetup"].Rows[0]["SUB_CATEGORY"].ToString().Trim();
                }

                return bRet;
            }
        }

        //MAPPING
        public DataTable GetCustomProrateSetup(ref DbConnect DbConn, bool bWithTrans, string AllowCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "AllowCode", AllowCode);

            DataTable dt = new DataTable();
            // Returns all CUSTOM_ALLOCATE rows for one code. On failure the new, empty table comes
            // back, with the reason in ErrMsg.
            string sSQLCmd = "SELECT * FROM CUSTOM_ALLOCATE WHERE CODE = @AllowCode";
            
            bool bRet = DbConn.FillTable(sSQLCmd, bWithTrans, ref dt, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return dt;
            }

            return dt;
        }

        public void DeleteCustomProratSetup(ref DbConnect DbConn, bool bWithTrans, string Id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Id must be numeric text: Convert.ToInt32 throws on anything else before the
            // procedure runs. A failure is visible only through ErrMsg.
            param.Add(DbConn.ParamSyntax + "ID", Convert.ToInt32(Id));
            if (!DbConn.ExecuteStoredProcedure("usp_DeleteCustomAllocate", param))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        public void SaveCustomProrateSetup(ref DbConnect DbConn, Dictionary<string, object> param)
        {
            // The caller builds the procedure's parameters itself, including their prefixed names.
            // Failure is reported only through ErrMsg.
            if (!DbConn.ExecuteStoredProcedure("usp_UpsertCustomAllocate", param))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        public void GetPicklistDataTable(DbConnect DbConn, ref DataTable dtResults, string setCode, string tenantCode = null, string companyCode = null)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // tenantCode and companyCode default to null and are passed to the procedure as such.
            // The rows arrive in dtResults.
            param.Add(DbConn.ParamSyntax + "SetCode", setCode);
            param.Add(DbConn.ParamSyntax + "TenantCode", tenantCode);
            param.Add(DbConn.ParamSyntax + "CompanyCode", companyCode);
            if (!DbConn.ExecuteStoredProcedure("SP_GET_Picklist", ref dtResults, param))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }


        public DataTable GaldalorLoadPeriods(ref DbConnect DbConn, bool bWithTrans, string Year)
        {
            // Lists one year's PERIOD_LISTING rows in period order, as a new DataTable rather than
            // a dbDataSet entry.
            string sSQLCmd = @"SELECT *
                                  FROM PERIOD_LISTING 
                                  WHERE YEAR = @Year
                                  ORDER BY PERIOD";

            Dictionary<string, object> param = new Dictionary<string, object>() { { "@Year", Year } };

            DataTable dt = new DataTable();
            bool bRet = DbConn.FillTable(sSQLCmd, bWithTrans, ref dt,param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return dt;
            }

            return dt;
        }


        public bool GaldalorSetupPeriods(ref DbConnect DbConn, bool bWithTrans, string Year)
        {
            Dictionary<string, object> param = new Dictionary<string, object>() { { "@YEAR", Year } };


            // Setting up a year's periods is done entirely by the stored procedure. This method
            // only reports success or the error.
            if (!DbConn.ExecuteStoredProcedure("sp_SetupPayPeriods", param))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }


        public bool GaldalorUpdatePeriod(ref DbConnect DbConn, bool bWithTrans, string Period, string UserId, string Lock)
        {
            // Lock is passed through as text for the procedure's @LOCKED parameter, together with
            // the user who made the change.
            Dictionary<string, object> param = new Dictionary<string, object>() { { "@PERIOD", Period }, { "@LOCKED", Lock }, { "@USERID", UserId } };


            if (!DbConn.ExecuteStoredProcedure("sp_LockUnlockPeriod", param))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }


        public DataTable GaldalorDelectSelectedPeriod(ref DbConnect DbConn, bool bWithTrans, string Period)
        {
            // Removes every EXPORT_SALARY_DETAIL row for the period. A DELETE returns no result
            // set, so the returned table only comes back with ErrMsg telling whether it failed.
            string sSQLCmd = @"DELETE FROM EXPORT_SALARY_DETAIL WHERE PERIOD = @PERIOD";
            Dictionary<string, object> param = new Dictionary<string, object>() { { "@PERIOD", Period }};

            DataTable dt = new DataTable();
            bool bRet = DbConn.FillTable(sSQLCmd, bWithTrans, ref dt, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return dt;
            }

            return dt;
        }


        public DataTable GaldalorCostCenterCodeAndName(ref DbConnect DbConn, string Period, bool bWithTrans)
        {
            // Lists each cost-centre code found in the period's salary detail, with its CST
            // description. Both sides are trimmed so that padded codes still match. Note the
            // argument order (Period before bWithTrans), which differs from the other methods
            // here.
            string sSQLCmd = @"SELECT DISTINCT COSTCENTRECODE, RTRIM(CODE.[DESC])COST_CENTRE_NAME
	                            FROM EXPORT_SALARY_DETAIL
	                            INNER JOIN CODE 
	                            ON TRIM(CODE.CODE) = TRIM(EXPORT_SALARY_DETAIL.COSTCENTRECODE) AND CODE.CATEGORY='CST'
                            WHERE PERIOD = @PERIOD
                            ORDER BY COSTCENTRECODE";

            Dictionary<string, object> param = new Dictionary<string, object>() { { "@PERIOD", Period } };

            DataTable dt = new DataTable();
            bool bRet = DbConn.FillTable(sSQLCmd, bWithTrans, ref dt, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return dt;
            }

            return dt;
        }
 

    }
}
