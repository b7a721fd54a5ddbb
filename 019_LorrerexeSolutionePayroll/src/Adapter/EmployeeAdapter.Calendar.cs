/*
 * Data-access methods for pay-group calendars, bank lists and employee calendar rows, all run
 * through a DbConnect the caller passes by ref. Each method either writes its own SQL with values
 * bound through a dictionary keyed by DbConn.ParamSyntax plus a name, or has DbConnect build
 * INSERT, UPDATE or DELETE text from column and condition dictionaries. Query results land in
 * DbConn.dbDataSet under a table name, or are copied into ref arguments. A bool-returning method
 * that fails copies DbConn.ErrMsg into ErrMsg and returns false; GetUserDefinedDays throws
 * instead. DeleteEmpCldByEmpNo and UpdateShiftNGroupCodeByEmpNo are meant as a pair sharing one
 * backup table name: the first copies an employee's calendar rows aside and deletes them, and the
 * second later restores SHIFT and GROUP_CODE onto rows that exist again, then drops the copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        #region BankMaster Methods

        /// <summary>
        /// Counts BANKMASTER rows for one country so a pager can size itself before
        /// GetAllBankMaster fetches a page. searchparam is appended verbatim after the COUNTRY
        /// condition, so it must be ready-made SQL that begins with a connector such as " AND ...",
        /// or be empty.
        /// </summary>
        public bool GetRowCountBankMaster(ref DbConnect DbConn, string scountry, string searchparam, ref int rowcount)
        {
            // Reset first, so a failed query or an empty result leaves the count at 0 rather than
            // at whatever the caller passed in.
            rowcount = 0;
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(DbConn.ParamSyntax + "COUNTRY", scountry);
            // The count is aliased BANK_ID and read back under that name below, so the alias and
            // the read must change together.
            string strSql = "SELECT COUNT(*)AS BANK_ID FROM BANKMASTER WHERE COUNTRY=" + DbConn.ParamSyntax + "COUNTRY " + searchparam + "";
            bool blnResult = DbConn.OpenTable(strSql, "tblBankCount", dicParam);
            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tblBankCount"] != null && DbConn.dbDataSet.Tables["tblBankCount"].Rows.Count > 0)
                {
                    rowcount = DbConn.dbDataSet.Tables["tblBankCount"].Rows[0]["BANK_ID"].ToInt();
                }
                return blnResult;
            }
        }

        /// <summary>
        /// Returns one page of a country's banks, numbered by ROW_NUMBER over BANK_ID. The rank
        /// window is inclusive at both ends, so pstart 11 and pend 20 yield ranks 11 to 20, ten
        /// rows when at least twenty match. search_param is joined directly after the COUNTRY
        /// placeholder with no space, so it must begin with its own space.
        /// </summary>
        public bool GetAllBankMaster(ref DbConnect DbConn, ref DataTable dtBankMaster, string sCountry, string search_param, int pstart, int pend)
        {
            // Null marks "no rows"; it stays null on failure and on an empty page.
            dtBankMaster = null;
            string strSql = string.Empty;
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(DbConn.ParamSyntax + "COUNTRY", sCountry);
            strSql = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER (ORDER BY BANK_ID) AS RANK FROM BANKMASTER";
            strSql = strSql + " WHERE BANKMASTER.COUNTRY=" + DbConn.ParamSyntax + "COUNTRY" + search_param + " ) AS BANKMASTER";
            // The bounds are concatenated as quoted literals rather than bound parameters, and
            // BETWEEN includes both of them.
            strSql = strSql + " WHERE RANK BETWEEN  '" + pstart + "' AND '" + pend + "'";
            bool blnResult = DbConn.OpenTable(strSql, "tblTempBankMaster", dicParam);
            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tblTempBankMaster"] != null && DbConn.dbDataSet.Tables["tblTempBankMaster"].Rows.Count > 0)
                {
                    dtBankMaster = DbConn.dbDataSet.Tables["tblTempBankMaster"];
                }
                return blnResult;
            }
        }

        #endregion

        #region Calendar Settings
        /// <summary>
        /// Loads every PAYGROUPDETAILS row, with no filter, into the dataset table named by
        /// sTblName.
        /// </summary>
        public bool getAllCalendarWeeklySetting(ref DbConnect DbConn, string sTblName)
        {
            string strSql = "SELECT * FROM PAYGROUPDETAILS";
            bool blnResult = DbConn.OpenTable(strSql, sTblName);
            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// Inserts one PAYGROUPMASTER row. Both the statement text and the bound values come from
        /// the same paramMaster dictionary, so its keys decide the columns written.
        /// </summary>
        public bool InsertCalendarGlobalSettingMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> paramMaster)
        {
            string strSql = DbConn.PrepareInsertStatement("PAYGROUPMASTER", paramMaster);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(paramMaster);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, true, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }
        /// <summary>
        /// Same insert pattern as the master method, targeting the PAYGROUPDETAILS child table.
        /// </summary>
        public bool InsertCalendarGlobalSettingChild(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> paramChild)
        {
            string strSql = DbConn.PrepareInsertStatement("PAYGROUPDETAILS", paramChild);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(paramChild);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, true, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }

        /// <summary>
        /// Updates PAYGROUPMASTER: param supplies the SET columns and condition the WHERE filter.
        /// GetParamDictionary merges both sets of values and receives DbConn.ConditionText, which
        /// is read after the statement has been prepared.
        /// </summary>
        public bool UpdateCalendarGlobalSettingMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string strSql = DbConn.PrepareUpdateStatement("PAYGROUPMASTER", param, condition);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, true, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }

        /// <summary>
        /// Same update pattern as the master method, applied to PAYGROUPDETAILS.
        /// </summary>
        public bool UpdateCalendarGlobalSettingChild(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string strSql = DbConn.PrepareUpdateStatement("PAYGROUPDETAILS", param, condition);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, true, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }

        /// <summary>
        /// Deletes the PAYGROUPDETAILS rows matching param; the rows affected depend only on the
        /// condition keys the caller supplies, and WithTrans is forwarded to the execution.
        /// </summary>
        public bool DeleteAllGlobalSettingChild(ref DbConnect DbConn, bool WithTrans, Dictionary<string, object> param)
        {
            string strSql = DbConn.PrepareDeleteStatement("PAYGROUPDETAILS", param);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, WithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }

        /// <summary>
        /// Removes PAYGROUPMASTER rows only. Detail and transaction rows for the same group are
        /// removed through DeletePayGroupDetail and DeletePgrpTrx, which are separate calls.
        /// </summary>
        public bool DeletePayGroupMaster(ref DbConnect DbConn, bool WithTrans, Dictionary<string, object> param)
        {
            string strSql = DbConn.PrepareDeleteStatement("PAYGROUPMASTER", param);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, WithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }

        /// <summary>
        /// Issues the same PAYGROUPDETAILS delete as DeleteAllGlobalSettingChild.
        /// </summary>
        public bool DeletePayGroupDetail(ref DbConnect DbConn, bool WithTrans, Dictionary<string, object> param)
        {
            string strSql = DbConn.PrepareDeleteStatement("PAYGROUPDETAILS", param);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, WithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }
        /// <summary>
        /// Deletes PGRP_TRX period rows matching param, forwarding WithTrans.
        /// </summary>
        public bool DeletePgrpTrx(ref DbConnect DbConn, bool WithTrans, Dictionary<string, object> param)
        {
            string strSql = DbConn.PrepareDeleteStatement("PGRP_TRX", param);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, WithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }
        /// <summary>
        /// Lists one pay group's period rows for a year. Placeholder values are turned into NULL: a
        /// START_DATE of '1900-01-01' comes back as NULL, and a WORK_DAY1 of 0 does too, while
        /// TOTAL is returned as stored. Each CASE result is re-aliased to its column name, so the
        /// dataset keeps the table's own column names.
        /// </summary>
        public bool getAllPayGroupTransaction(ref DbConnect DbConn, string sTblName, string paygroup, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "YEAR", year);
            parameter.Add(DbConn.ParamSyntax + "PAYGROUP", paygroup);

            string strSql = "SELECT PAY_GROUP,YEAR,PERIOD,WEEKNUMBER, CASE WHEN [START_DATE] = '1900-01-01' THEN NULL ELSE [START_DATE] END [START_DATE], CASE WHEN [MID_DATE] = '1900-01-01' THEN NULL ELSE [MID_DATE] END [MID_DATE], CASE WHEN [END_DATE] = '1900-01-01' THEN NULL ELSE [END_DATE] END [END_DATE], CASE WHEN [WORK_DAY1] = 0 THEN NULL ELSE [WORK_DAY1] END [WORK_DAY1], CASE WHEN [WORK_DAY2] = 0 THEN NULL ELSE [WORK_DAY2] END [WORK_DAY2], TOTAL,  CASE WHEN [OT_START_DATE] = '1900-01-01' THEN NULL ELSE [OT_START_DATE] END [OT_START_DATE], CASE WHEN [OT_MID_DATE] = '1900-01-01' THEN NULL ELSE [OT_MID_DATE] END [OT_MID_DATE], CASE WHEN [OT_END_DATE] = '1900-01-01' THEN NULL ELSE [OT_END_DATE] END [OT_END_DATE] FROM PGRP_TRX WHERE YEAR=" + DbConn.ParamSyntax + "YEAR AND PAY_GROUP=" + DbConn.ParamSyntax + "PAYGROUP";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// This overload narrows the result to one PERIOD and returns the raw columns, so
        /// '1900-01-01' and 0 placeholders appear as stored rather than as NULL.
        /// </summary>
        public bool getAllPayGroupTransaction(ref DbConnect DbConn, string sTblName, string paygroup, string period, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "YEAR", year);
            parameter.Add(DbConn.ParamSyntax + "PAYGROUP", paygroup);
            parameter.Add(DbConn.ParamSyntax + "PERIOD", period);

            string strSql = "SELECT * FROM PGRP_TRX WHERE YEAR=" + DbConn.ParamSyntax + "YEAR AND PAY_GROUP=" + DbConn.ParamSyntax + "PAYGROUP AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// The year is bound to the YRCODE column and value to CODE; rows land in sTblName.
        /// </summary>
        public bool GetYRCODE(ref DbConnect DbConn, string sTblName, int year, string value)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "YRCODE", year);
            parameter.Add(DbConn.ParamSyntax + "CODE", value);

            string strSql = "SELECT * FROM YRCODE WHERE YRCODE=" + DbConn.ParamSyntax + "YRCODE AND CODE=" + DbConn.ParamSyntax + "CODE";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// Reads CODE16 from PAYPARA1 for an employee, linking EMPLOYEE to Companies_Countries by
        /// company code and Companies_Countries to PAYPARA1 by profile code. The query runs on
        /// dbconn.dbTrans, so it shares the connection's current transaction. Unlike the bool
        /// methods, a failure is raised as an exception, so callers must catch rather than test a
        /// return value.
        /// </summary>
        public double GetUserDefinedDays(ref DbConnect dbconn, string EmpNo, string Country)
        {
            double DAYS = 0;
            string sql = "SELECT P.CODE16 FROM PAYPARA1 P,EMPLOYEE E,Companies_Countries C  \r\n" +
                        " WHERE E.COMPANYCODE = C.COMPANYCODE AND P.PROFILECODE = C.PROFILECODE AND EMP_NO=@EMP_NO AND COUNTRY=@COUNTRY";
            // The SQL is written with @ placeholders and then rewritten to the provider's
            // parameter prefix, so every @ in the text is replaced, including any added later
            // outside a placeholder.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> dicparam = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                {dbconn.ParamSyntax + "COUNTRY",Country}
            };
            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref DAYS, dicparam);

                // Success is judged by an empty DbConnect error message rather than by a return
                // value; any message becomes an exception carrying that text.
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dicparam = null;
            }
            return DAYS;
        }
        /// <summary>
        /// Updates PGRP_TRX rows matching condition with the values in param, using the same
        /// prepare-then-bind sequence as the pay-group update methods.
        /// </summary>
        public bool UpdatePGRPTRAX(ref DbConnect DbConn, bool bWthTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string strSql = DbConn.PrepareUpdateStatement("PGRP_TRX", param, condition);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, true, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }

        /// <summary>
        /// Loads every PAYGROUPMASTER row for the year into sTblName.
        /// </summary>
        public bool getPayGroupMaster(ref DbConnect DbConn, string sTblName, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "YEAR", year);

            string strSql = "SELECT * FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// This overload narrows to one pay group. It runs the same query as
        /// getPayGroupMasterByPayGroup and getPayGroupMasterByPayGroupAndYear, which differ only in
        /// argument order.
        /// </summary>
        public bool getPayGroupMaster(ref DbConnect DbConn, string sTblName, int year, string sPayGroup)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add(DbConn.ParamSyntax + "YEAR", year);
            parameter.Add(DbConn.ParamSyntax + "PAYGROUP", sPayGroup);

            string strSql = "SELECT * FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR AND PAYGROUP=" + DbConn.ParamSyntax + "PAYGROUP";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// Returns only trimmed PAYGROUP codes for the year, for lists that need the code alone.
        /// </summary>
        public bool GetPayGroupMasterDataBind(ref DbConnect DbConn, string sTblName, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "YEAR", year);

            string strSql = "SELECT RTRIM(PAYGROUP)PAYGROUP FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        public bool getPayGroupMasterByPayGroup(ref DbConnect DbConn, string sTblName, string paygroup, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "YEAR", year);
            parameter.Add(DbConn.ParamSyntax + "PAYGROUP", paygroup);

            string strSql = "SELECT * FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR AND PAYGROUP=" + DbConn.ParamSyntax + "PAYGROUP";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Looks up the PayGroupMaster ID for a pay-group code and a year given as a string. It
        /// reads through the bWithTrans overload, so the query can run inside the caller's
        /// transaction. id becomes 0 when no row matches and is left untouched when the query
        /// fails.
        /// </summary>
        public bool GetID(ref DbConnect DbConn, bool bWithTrans, string syear, string scode, ref int id)
        {

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(DbConn.ParamSyntax + "PAYGROUP", scode);
            dicParam.Add(DbConn.ParamSyntax + "YEAR", syear);

            string strSql = "SELECT ID FROM PayGroupMaster WHERE PAYGROUP= " + DbConn.ParamSyntax + "PAYGROUP AND YEAR= " + DbConn.ParamSyntax + "YEAR";
            bool blnResult = DbConn.OpenTable(strSql, bWithTrans, "IdPGTemp", dicParam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["IdPGTemp"] != null && DbConn.dbDataSet.Tables["IdPGTemp"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["IdPGTemp"].Rows[0];
                    id = dr["ID"].ToInt();
                }
                else
                {
                    id = 0;
                }

                return blnResult;
            }
        }
        #endregion

        #region Employee Calendar
        /// <summary>
        /// Loads one employee's EMP_CLD rows whose DATE lies between startdate and enddate, both
        /// ends included.
        /// </summary>
        public bool getAllEmployeeCalendar(ref DbConnect DbConn, string sTblName, string empid, DateTime startdate, DateTime enddate)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "STARTDATE", startdate);
            parameter.Add(DbConn.ParamSyntax + "EMP_NO", empid);
            parameter.Add(DbConn.ParamSyntax + "ENDDATE", enddate);


            string strSql = "SELECT * FROM EMP_CLD WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO AND DATE >=" + DbConn.ParamSyntax + "STARTDATE AND DATE <=" + DbConn.ParamSyntax + "ENDDATE";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Returns the employee's EMPLOYEEPAYGROUPDETAILS rows together with TOTALWEEK, TOTALDAY,
        /// STARTDATE and ENDDATE from the matching PAYGROUPMASTER year. The join on EMPLOYEE also
        /// requires the employee's current PAY_GROUP to equal the detail row's group, so details
        /// kept under an earlier group are excluded.
        /// </summary>
        public bool getAllEmployeePayGroupDetails(ref DbConnect DbConn, string sTblName, string empNo, string payGroup, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "EMPNO", empNo);
            parameter.Add(DbConn.ParamSyntax + "PAY_GROUP", payGroup);
            parameter.Add(DbConn.ParamSyntax + "YEAR", year);


            string strSql = "SELECT EPGD.*,PM.TOTALWEEK,PM.TOTALDAY,PM.STARTDATE,PM.ENDDATE FROM EMPLOYEEPAYGROUPDETAILS AS EPGD";
            strSql += " INNER JOIN EMPLOYEE AS EMP ON EMP.EMP_NO=EPGD.EMP_NO AND EMP.PAY_GROUP=EPGD.PAYGROUP";
            strSql += " INNER JOIN PAYGROUPMASTER AS PM ON PM.PAYGROUP=EPGD.PAYGROUP  AND EPGD.YEAR=PM.YEAR";
            strSql = strSql + " WHERE EMP.EMP_NO=" + DbConn.ParamSyntax + "EMPNO AND EMP.PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP AND PM.YEAR=" + DbConn.ParamSyntax + "YEAR";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Returns the employee's pay group trimmed of trailing blanks, in a one-column table.
        /// </summary>
        public bool getPayGroupByEmpId(ref DbConnect DbConn, string sTblname, string empNo)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add(DbConn.ParamSyntax + "EMP_NO", empNo);

            string strSql = "SELECT RTRIM(PAY_GROUP)PAY_GROUP FROM EMPLOYEE WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            bool blnResult = DbConn.OpenTable(strSql, sTblname, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Reads pay group, cost centre and department for one employee into the ref strings. All
        /// three are reset to "" first, so a missing employee or a failed query leaves them empty.
        /// ToString turns a DBNull column into "". The pay group is not trimmed here, unlike in
        /// getPayGroupByEmpId.
        /// </summary>
        public bool getPayGroupCostCenterAndDepartment(ref DbConnect DbConn, string empno, ref string spaygorup, ref string costcentre, ref string department)
        {
            spaygorup = "";
            costcentre = "";
            department = "";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "EMP_NO", empno);

            string strSql = "SELECT PAY_GROUP,COST_CENTRE_CODE,DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            bool blnResult = DbConn.OpenTable(strSql, "tempGetPCD", parameter);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempGetPCD"] != null && DbConn.dbDataSet.Tables["tempGetPCD"].Rows.Count > 0)
                {
                    spaygorup = DbConn.dbDataSet.Tables["tempGetPCD"].Rows[0]["PAY_GROUP"].ToString();
                    costcentre = DbConn.dbDataSet.Tables["tempGetPCD"].Rows[0]["COST_CENTRE_CODE"].ToString();
                    department = DbConn.dbDataSet.Tables["tempGetPCD"].Rows[0]["DEPARTMENT_CODE"].ToString();
                }
                return blnResult;
            }


        }
        /// <summary>
        /// Fills a fresh DataTable with a single PAYGROUP_COUNT row holding the number of EMPLOYEE
        /// rows assigned to the group. Only the EMPLOYEE table is counted, so a value above 0 means
        /// at least one employee is currently in it.
        /// </summary>
        public bool CheckPayGroupIsUsed(ref DbConnect DbConn, bool bWithTrans, string sPayGroup, ref DataTable dt)
        {
            dt = new DataTable();

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add(DbConn.ParamSyntax + "PAY_GROUP", sPayGroup);

            string strSql = "SELECT COUNT(*)PAYGROUP_COUNT FROM EMPLOYEE WHERE PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP";
            bool blnResult = DbConn.FillTable(strSql, bWithTrans, ref dt, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// First half of the calendar backup pair: copies the employee's EMP_CLD rows in the date
        /// range into the table named by sTblname, then deletes them from EMP_CLD in the same
        /// batch. Table names cannot be bound as parameters, so the name is checked against a
        /// character whitelist before being concatenated into the SQL.
        /// </summary>
        public bool DeleteEmpCldByEmpNo(ref DbConnect DbConn, string sTblname, string empNo, DateTime startDate, DateTime endDate)
        {
            // Only letters, digits, underscore, #, dot and square brackets pass. "#tmpCld" and
            // "dbo.[CLD_BAK]" are accepted; "a b" is rejected; a null name is tested as "" and
            // rejected.
            if (!Regex.IsMatch(sTblname ?? "", @"^[A-Za-z0-9_#\.\[\]]+$"))
            {
                ErrMsg = "Invalid table name.";
                return false;
            }

            Dictionary<string, object> dicparam = new Dictionary<string, object>();
            dicparam.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            dicparam.Add(DbConn.ParamSyntax + "STARTDATE", startDate);
            dicparam.Add(DbConn.ParamSyntax + "ENDDATE", endDate);

            // The order matters: an existing table of that name is dropped so SELECT INTO can
            // recreate it, and the copy is taken before the DELETE, so the rows survive in the
            // backup table once they are gone from EMP_CLD.
            string strSql = @"IF OBJECT_ID('" + sTblname + @"', 'U') IS NOT NULL 
                                DROP TABLE " + sTblname + @";

                            SELECT * INTO  " + sTblname + @" FROM EMP_CLD WHERE EMP_NO = @EMP_NO AND [DATE] >= @STARTDATE AND [DATE] <= @ENDDATE

                            DELETE FROM EMP_CLD WHERE EMP_NO = @EMP_NO AND [DATE] >= @STARTDATE AND [DATE] <= @ENDDATE";

            bool blnResult = DbConn.ExecuteNonQuery(strSql, true, dicparam);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Second half of the pair: when the backup table exists, it copies SHIFT and GROUP_CODE
        /// back onto EMP_CLD rows with the same EMP_NO and DATE, then drops the backup. Only rows
        /// present in EMP_CLD at that moment are updated. The update is filtered by the backup's
        /// contents, not by empNo. When the table does not exist the batch does nothing and still
        /// returns true.
        /// </summary>
        public bool UpdateShiftNGroupCodeByEmpNo(ref DbConnect DbConn, string sTblname, string empNo, DateTime startDate, DateTime endDate)
        {
            // Same identifier whitelist as DeleteEmpCldByEmpNo, because the name is concatenated
            // into the batch three times.
            if (!Regex.IsMatch(sTblname ?? "", @"^[A-Za-z0-9_#\.\[\]]+$"))
            {
                ErrMsg = "Invalid table name.";
                return false;
            }

            Dictionary<string, object> dicparam = new Dictionary<string, object>();
            dicparam.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            dicparam.Add(DbConn.ParamSyntax + "STARTDATE", startDate);
            dicparam.Add(DbConn.ParamSyntax + "ENDDATE", endDate);

            string strSql = @"IF OBJECT_ID('" + sTblname + @"', 'U') IS NOT NULL
                            BEGIN
                            UPDATE E
                            SET E.[SHIFT] = C.[SHIFT], E.GROUP_CODE = C.GROUP_CODE
                            FROM EMP_CLD E
                            INNER JOIN " + sTblname + @"  C
                            ON E.EMP_NO = C.EMP_NO
                            AND E.[DATE] = C.[DATE];
                            
                            DROP TABLE " + sTblname + @";
                            END ";

            bool blnResult = DbConn.ExecuteNonQuery(strSql, true, dicparam);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Loads the PAYGROUPMASTER row for one group and year into sTblName.
        /// </summary>
        public bool getPayGroupMasterByPayGroupAndYear(ref DbConnect DbConn, string sTblName, string payGroup, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "PAYGROUP", payGroup);
            parameter.Add(DbConn.ParamSyntax + "YEAR", year);

            string strSql = "SELECT * FROM PAYGROUPMASTER WHERE PAYGROUP=" + DbConn.ParamSyntax + "PAYGROUP AND YEAR=" + DbConn.ParamSyntax + "YEAR";
            bool blnResult = DbConn.OpenTable(strSql, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }

        /// <summary>
        /// Loads a group's PAYGROUPDETAILS rows for the year through the transaction-aware
        /// OpenTable overload selected by bWithTrans.
        /// </summary>
        public bool getPayGroupDetailsByPayGroup(ref DbConnect DbConn, string sTblName, bool bWithTrans, string payGroup, int year)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "PAYGROUP", payGroup);
            parameter.Add(DbConn.ParamSyntax + "YEAR", year);

            string strSql = "SELECT * FROM PAYGROUPDETAILS WHERE PAYGROUP=" + DbConn.ParamSyntax + "PAYGROUP AND YEAR=" + DbConn.ParamSyntax + "YEAR";
            bool blnResult = DbConn.OpenTable(strSql, bWithTrans, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// Loads one employee's EMPLOYEEPAYGROUPDETAILS rows for a group and year, reading within
        /// the transaction when bWithTrans is set.
        /// </summary>
        public bool getEmpPayGroupDetails(ref DbConnect DbConn, string sTblName, bool bWithTrans, string payGroup, int year, string empNo)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(DbConn.ParamSyntax + "PAYGROUP", payGroup);
            parameter.Add(DbConn.ParamSyntax + "YEAR", year);
            parameter.Add(DbConn.ParamSyntax + "EMP_NO", empNo);

            string strSql = "SELECT * FROM EMPLOYEEPAYGROUPDETAILS WHERE PAYGROUP=" + DbConn.ParamSyntax + "PAYGROUP AND YEAR=" + DbConn.ParamSyntax + "YEAR AND EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";

            bool blnResult = DbConn.OpenTable(strSql, bWithTrans, sTblName, parameter);

            if (!blnResult) ErrMsg = DbConn.ErrMsg;
            return blnResult;
        }
        /// <summary>
        /// Inserts an EMPLOYEEPAYGROUPDETAILS row built from param's keys and values, forwarding
        /// bWithTrans.
        /// </summary>
        public bool InsertEmpPayGroupDetails(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string strSql = DbConn.PrepareInsertStatement("EMPLOYEEPAYGROUPDETAILS", param);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, bWithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }
        /// <summary>
        /// Updates EMPLOYEEPAYGROUPDETAILS rows matching condition with the values in param,
        /// forwarding bWithTrans.
        /// </summary>
        public bool UpdateEmpPayGroupDetails(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string strSql = DbConn.PrepareUpdateStatement("EMPLOYEEPAYGROUPDETAILS", param, condition);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, bWithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }
        /// <summary>
        /// Updates EMP_CLD rows matching condition with the values in param, using the same
        /// prepare-then-bind sequence.
        /// </summary>
        public bool UpdateEmpCalendar(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string strSql = DbConn.PrepareUpdateStatement("EMP_CLD", param, condition);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, bWithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }
        /// <summary>
        /// Deletes the EMPLOYEEPAYGROUPDETAILS rows matching param, forwarding bWithTrans.
        /// </summary>
        public bool DeleteEmpPayGroupDetails(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string strSql = DbConn.PrepareDeleteStatement("EMPLOYEEPAYGROUPDETAILS", param);
            Dictionary<string, object> sqlparam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool blnResult = DbConn.ExecuteNonQuery(strSql, bWithTrans, sqlparam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
                return blnResult;
        }

        /// <summary>
        /// Lists EMP_NO for employees in the pay group who are still being paid in Year. dtEmployee
        /// is assigned only when rows come back, so an empty result leaves the caller's table
        /// unchanged rather than null.
        /// </summary>
        public bool GetEmployeeByPayGroup(ref DbConnect DbConn, bool bWithTrans, ref DataTable dtEmployee, string sPayGroup, string Year)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("PAY_GROUP", sPayGroup);
            // The year bounds are built as date strings: Year "2023" gives "2023-01-01" and
            // "2023-12-31".
            dicParam.Add("FROMDATE", Year + "-01-01");
            dicParam.Add("TODATE", Year + "-12-31");
            dicParam.Add("YEAR", Year);

            // An employee qualifies if the last payment date falls inside the year, is NULL, is
            // the '1900-01-01' placeholder, or lies in a later year. For 2023, a date of
            // 2022-06-30 is excluded, while 2023-05-31 and 2024-03-31 are included.
            string strSql = "SELECT EMP_NO FROM EMPLOYEE WHERE PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP AND  (LAST_PAYMENT_DATE BETWEEN " + DbConn.ParamSyntax + "FROMDATE AND " + DbConn.ParamSyntax + "TODATE OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01'OR " + DbConn.ParamSyntax + "YEAR<YEAR(LAST_PAYMENT_DATE))";

            bool blnResult = DbConn.OpenTable(strSql, bWithTrans, "sTemEmpID", dicParam);

            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTemEmpID"] != null && DbConn.dbDataSet.Tables["sTemEmpID"].Rows.Count > 0)
                {
                    dtEmployee = DbConn.dbDataSet.Tables["sTemEmpID"];
                }
                return blnResult;
            }
        }
        #endregion
    }
}
