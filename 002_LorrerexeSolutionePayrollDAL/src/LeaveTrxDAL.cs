/*
 * Reads leave transactions from LEAV_TRX and leave balances from EMP_LVTX, and returns them as
 * DataTables for charts, for NSP/CP38 month labels and day counts, and for single-employee leave
 * lookups. Each method writes its SQL with @ placeholders, replaces every @ with
 * dbconn.ParamSyntax, builds a parameter dictionary whose keys carry the same prefix, and passes
 * both to dbconn.FillTable. The two chart loaders build the same filter, which turns
 * comma-separated group values and cycles into OR groups. The NSP methods take their leave code
 * from PAYPARA1 for the caller's profile. The param field is shared state that every call
 * overwrites.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using System.Security.Cryptography;
using Lorrerex.eSolution.ePayroll.BO;



namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class LeaveTrxDAL
    {
        
        /// <summary>
        /// Rebuilt by every method just before its query runs, so it only ever holds the parameters
        /// of the latest call.
        /// </summary>
        System.Collections.Generic.Dictionary<string,object> param;

        public const string tablename = "LEAV_TRX";

        /// <summary>
        /// Sums approved leave of one leave code (graphicgroup.ReportType) between PeriodFrom's
        /// start and PeriodTo's end. The sums are grouped by the CODE description that each
        /// employee's EMPSERV grouping column maps to. Returns ITEM and AMT columns, where AMT is
        /// summed DAY plus summed HOUR divided by 8.
        /// </summary>
        public DataTable LoadCodeDescriptionandSumLeavebyGraphicGroupandUXQuery(Query query, GraphicGroup graphicgroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // graphtype is an EMPSERV column name looked up from the cleaned SearchType. It goes
            // into both the SQL text and the parameter names, so it has to be a plain identifier.
            string graphtype = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(graphicgroup.GroupBy.SearchType));
            // Split keeps empty entries, so an empty SearchParam yields one empty value and a
            // filter that matches an empty column, not a missing filter.
            string[] SearchParams = graphicgroup.GroupBy.SearchParam.Split(',');
            string[] Cycles = graphicgroup.Cycles.Split(',');


            // UQuery and XQuery are appended as raw SQL straight after the period test and before
            // "and {Condition}", so each non-empty fragment has to begin with its own connector
            // such as "and". {Condition} is a text placeholder filled in further down.
            string sql = @"select RTRIM([DESC]) as ITEM,sum(LEAV_TRX.[DAY]) + sum(HOUR)/8 as AMT from LEAV_TRX LEFT JOIN EMPSERV ON LEAV_TRX .EMPCODE = EMPSERV.EMP_NO and LEAV_TRX.PERIOD = EMPSERV.PERIOD inner join EMPLOYEE on EMPLOYEE.Emp_no=LEAV_TRX.empcode left join CODE on CODE.Code=EMPSERV." + graphtype + " and CODE.Category=@Category WHERE LEAVE_CODE=@leavecode and APPROVED='Y' and LEAV_TRX.DATE between @periodfrom  and @periodto "
                + query.UQuery + query.XQuery + "and {Condition} group by [DESC]";
            string filter = "";


            // @Category receives the raw SearchType, while the column lookup above only uses it
            // after MiscDAL.RemoveAllKeyValue.
            param = new Dictionary<string, object>() {{                   dbconn.ParamSyntax + "periodfrom",graphicgroup.PeriodFrom.StartDate},
                                                                          {dbconn.ParamSyntax + "periodto",graphicgroup.PeriodTo.EndDate},
                                                                          {dbconn.ParamSyntax + "Category",graphicgroup.GroupBy.SearchType},
                {dbconn.ParamSyntax+"leavecode",graphicgroup.ReportType}};

            try
            {
                // Builds "(EMPSERV.col=@col0 OR EMPSERV.col=@col1 ) " with one parameter per
                // value. For example, SearchParam "A,B" with column DEPT adds DEPT0="A" and
                // DEPT1="B".
                for (int i = 0; i < SearchParams.Length; i++)

                {
                    if (i == 0)
                    {
                        filter = "(";
                    }
                    filter += "EMPSERV." + graphtype + "=@" + graphtype + i.ToString();
                    if (SearchParams.Length == i + 1)
                    {
                        filter += " ) ";
                    }
                    else
                    {
                        filter += " OR ";
                    }

                    param.Add(dbconn.ParamSyntax + graphtype + i.ToString(), SearchParams[i]);
                }

                // Appends the cycles as a second OR group, prefixed with "and (" when a group
                // filter is already present. For example, Cycles "1,2" adds "and
                // (LEAV_TRX.Cycle=@Cycle0 OR LEAV_TRX.Cycle=@Cycle1 ) " with Cycle0="1" and
                // Cycle1="2".
                for (int i = 0; i < Cycles.Length; i++)
                {
                    if (i == 0)
                    {
                        if (filter.Trim().Length == 0)
                        {
                            filter += "(";
                        }
                        else
                        {
                            filter += "and (";
                        }
                    }
                    filter += "LEAV_TRX.Cycle=@Cycle" + i.ToString();
                    if (Cycles.Length == i + 1)
                    {
                        filter += " ) ";
                    }
                    else
                    {
                        filter += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + "Cycle" + i.ToString(), Cycles[i]);
                }

                // The placeholder has to be filled before the @ replacement that follows, so that
                // the generated @col and @Cycle markers are converted as well.
                sql = sql.Replace("{Condition}", filter);
                sql = sql.Replace("@", dbconn.ParamSyntax);
                // This overload passes dbconn.dbTrans, so the read joins whatever transaction the
                // connection currently holds.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }


        /// <summary>
        /// Works like the code-description loader, but names each group by Companies.CompanyName,
        /// joined on EMPSERV.Company. The EMPSERV group filter and the cycle filter are still built
        /// from graphtype and Cycles.
        /// </summary>
        public DataTable LoadCompanyNameandSumLeavebyGraphicGroupandUXQuery(Query query, GraphicGroup graphicgroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string graphtype = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(graphicgroup.GroupBy.SearchType));
            string sql = @"select RTRIM([CompanyName]) as ITEM,sum(LEAV_TRX.[DAY]) + sum(HOUR)/8 as AMT from LEAV_TRX LEFT JOIN EMPSERV ON LEAV_TRX.EMPCODE = EMPSERV.EMP_NO and LEAV_TRX.PERIOD = EMPSERV.PERIOD inner join EMPLOYEE on EMPLOYEE.Emp_no=LEAV_TRX.empcode left join Companies on Companies.CompanyCode=EMPSERV.Company " +
                          " WHERE LEAVE_CODE=@leavecode and APPROVED='Y' and LEAV_TRX.DATE between @periodfrom  and @periodto "
                          + query.UQuery + query.XQuery + "and {Condition} group by [CompanyName]";
            string filter = "";
            string[] SearchParams = graphicgroup.GroupBy.SearchParam.Split(',');
            string[] Cycles = graphicgroup.Cycles.Split(',');


            param = new Dictionary<string, object>() { {dbconn.ParamSyntax+"periodfrom",graphicgroup.PeriodFrom.StartDate},
                                                       {dbconn.ParamSyntax+"periodto",graphicgroup.PeriodTo.EndDate},
                                                       {dbconn.ParamSyntax+"Category",graphicgroup.GroupBy.SearchType},
                                                       {dbconn.ParamSyntax+"leavecode",graphicgroup.ReportType},
            };

            try
            {
                // Uses the same OR-group construction as the first loader; a change to either copy
                // affects only that chart.
                for (int i = 0; i < SearchParams.Length; i++)

                {
                    if (i == 0)
                    {
                        filter = "(";
                    }
                    filter += "EMPSERV." + graphtype + "=@" + graphtype + i.ToString();
                    if (SearchParams.Length == i + 1)
                    {
                        filter += " ) ";
                    }
                    else
                    {
                        filter += " OR ";
                    }

                    param.Add(dbconn.ParamSyntax + graphtype + i.ToString(), SearchParams[i]);
                }

                for (int i = 0; i < Cycles.Length; i++)
                {
                    if (i == 0)
                    {
                        if (filter.Trim().Length == 0)
                        {
                            filter += "(";
                        }
                        else
                        {
                            filter += "and (";
                        }
                    }
                    filter += "LEAV_TRX.Cycle=@Cycle" + i.ToString();
                    if (Cycles.Length == i + 1)
                    {
                        filter += " ) ";
                    }
                    else
                    {
                        filter += " OR ";
                    }
                    param.Add(dbconn.ParamSyntax + "Cycle" + i.ToString(), Cycles[i]);
                }

                sql = sql.Replace("{Condition}", filter);
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Returns C_L_TYPE, DAY and HOUR for one employee's approved leave in a single period,
        /// where the leave code is reportUtil.cNSPCode with surrounding spaces trimmed.
        /// </summary>
        public DataTable Get_Leave_Day(Period period, Employee employee, ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT C_L_TYPE, [DAY], [HOUR] FROM LEAV_TRX WHERE EMPCODE=@EMP_NO AND LEAVE_CODE=@LeaveCode AND PERIOD=@Period AND APPROVED='Y'";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() {
			                         {dbconn.ParamSyntax+"EMP_NO",employee.No},
			                         {dbconn.ParamSyntax+"LeaveCode",reportUtil.cNSPCode.Trim()},
			                         {dbconn.ParamSyntax+"Period",period.Value}};
            try
            {
                dbconn.FillTable(sql, true, ref dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Sums an employee's approved leave for the login period, per transaction ID and per
        /// calendar month of DATE. The leave code is the profile's CP38_CODE, or 'NSP' when that is
        /// null or empty. Rows come back newest month first, with DAY_COUNT equal to summed DAY
        /// plus summed HOUR (null as 0) divided by 8.
        /// </summary>
        public DataTable Get_Leave_Day_by_Year(nsp nspObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // An empty profile code is read as the DEFAULT row of PAYPARA1; a null one is passed
            // through unchanged.
            string profilecode = nspObj.profilecode == "" ? "DEFAULT" : nspObj.profilecode;
            // DATE is converted with style 103 (dd/mm/yyyy), moved back to the first of its month,
            // and formatted YYYYMM by dbo.fnFormatDate, so any date in March of a year becomes
            // that year followed by 03. The PAYPARA1 subquery has to return at most one row per
            // profile for the "=" comparison to succeed.
            string sql = @" SELECT DISTINCT ID,TPERIOD,EMPCODE,SUM(DAY_COUNT)DAY_COUNT FROM(
 SELECT EMPCODE, SUM(DAY) + SUM(ISNULL([HOUR], 0))/8 AS DAY_COUNT, ID,
 DATE,
 dbo.fnFormatDate(Dateadd(Month, Datediff(Month, 0, DATEADD(m, 0, convert(datetime, (DATE), 103))), 0), 'YYYYMM') AS TPERIOD
 FROM LEAV_TRX WHERE
 LEAVE_CODE = (SELECT CASE WHEN CP38_CODE IS NOT NULL AND CP38_CODE <> '' THEN CP38_CODE ELSE 'NSP' END FROM PAYPARA1 WHERE PROFILECODE =@ProfileCode) AND APPROVED = 'Y'AND
 PERIOD IN(@PERIOD) AND EMPCODE = @EMPNO
 GROUP BY ID,EMPCODE,DATE,PERIOD)A GROUP BY A.EMPCODE,A.ID,A.TPERIOD
 ORDER BY EMPCODE, TPERIOD DESC";
			sql = sql.Replace("@", dbconn.ParamSyntax);

			param = new Dictionary<string, object>() {{dbconn.ParamSyntax+"YEAR",nspObj.year},
			                       {dbconn.ParamSyntax+"EMPNO",nspObj.EmpNo},
			                       {dbconn.ParamSyntax+"ProfileCode",profilecode},
			                       {dbconn.ParamSyntax+"PERIOD",nspObj.LoginPeriod}};
			try
			{
                dbconn.FillTable(sql, true, ref dt,param);

			}
			catch(Exception ex){
				throw ex;
			}
			return dt;
		}

		/// <summary>
		/// Returns the earliest approved NSP/CP38 leave date of one employee in the login period,
		/// together with its year as LYEAR and its month as LMONTH.
		/// </summary>
		public DataTable GetLastNSPDate(nsp nspObj,DbConnect dbconn){
			DataTable dt = new DataTable();
			string profilecode = nspObj.profilecode == "" ? "DEFAULT" : nspObj.profilecode;
			// RIGHT('00'+...,2) pads the month to two characters, so 3 becomes "03" while 11 stays
			// "11".
			string sql = @" SELECT TOP 1 [DATE],YEAR([DATE])AS LYEAR, RIGHT('00'+LTRIM(STR(MONTH([DATE]))),2) AS LMONTH 
 FROM LEAV_TRX WHERE EMPCODE = @EMPNO AND PERIOD = @PERIOD AND
 LEAVE_CODE = (SELECT CASE WHEN CP38_CODE IS NOT NULL AND CP38_CODE <> '' THEN CP38_CODE ELSE 'NSP' END FROM PAYPARA1 WHERE PROFILECODE = @ProfileCode) AND APPROVED = 'Y'
 ORDER BY[DATE] ASC";
            sql = sql.Replace("@", dbconn.ParamSyntax);

			param = new Dictionary<string, object>() { {dbconn.ParamSyntax+"PERIOD",nspObj.LoginPeriod},{dbconn.ParamSyntax+"EMPNO",nspObj.EmpNo},{dbconn.ParamSyntax+"ProfileCode",profilecode}};
			try
			{
                dbconn.FillTable(sql, true, ref dt,param);

			}
			catch(Exception ex){
				throw ex;
			}
			return dt;
		}

		/// <summary>
		/// For each listed employee, returns three-letter names of the six months before a
		/// reference month, with MONTH6 the nearest and MONTH1 the furthest. When Method is "1",
		/// the reference is the login period's month and only male employees (SEX = 'M') are
		/// returned. For any other Method, the reference is each employee's earliest approved
		/// NSP/CP38 leave date in the period.
		/// </summary>
		public DataTable GetLabelOfMonths(nsp nspObj,DbConnect dbconn){

			DataTable dt = new DataTable();
			string profilecode = nspObj.profilecode == "" ? "DEFAULT" : nspObj.profilecode;
			string sql = string.Empty;
			// EmpFromTo is split on the separator "','", so "A','B" becomes A and B. Each code
			// gets its own placeholder @EmpFromTo0, @EmpFromTo1 and so on. A null EmpFromTo gives
			// a single empty code.
			string[] empCodes = (nspObj.EmpFromTo ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
			string empCodeList = string.Join(",", empCodes.Select((c, i) => "@EmpFromTo" + i.ToString()));
			if(nspObj.Method=="1"){
				// LoginPeriod is read as YYYYMM, so characters 4–5 give the month: "YYYY06" gives
				// 6. A shorter or non-numeric string throws here.
				int month = Convert.ToInt32(nspObj.LoginPeriod.Substring(4,2));
				// month is an int, so it is concatenated directly into the SQL. DateAdd(month,
				// m-1, 0) is the first day of month m, and subtracting one day lands in month m-1.
				// For m=6, MONTH6 is therefore May, MONTH5 is April and MONTH1 is December.
				sql = @" SELECT EMP_NO AS EMPCODE,
 LEFT(DateName(month, DateAdd(month, "+month+@" - 1, 0 ) -1 ),3) AS MONTH6,
 LEFT(DateName(month, DateAdd(month, "+month+@" - 2, 0 ) -1 ),3) AS MONTH5,
 LEFT(DateName(month, DateAdd(month, "+month+@" - 3, 0 ) -1 ),3) AS MONTH4,
 LEFT(DateName(month, DateAdd(month, "+month+@" - 4, 0 ) -1 ),3) AS MONTH3,
 LEFT(DateName(month, DateAdd(month, "+month+@" - 5, 0 ) -1 ),3) AS MONTH2,
 LEFT(DateName(month, DateAdd(month, "+month+@" - 6, 0 ) -1 ),3) AS MONTH1
 FROM EMPLOYEE
 WHERE EMP_NO IN(" + empCodeList + @")
 AND SEX = 'M' ";
			}
			else
			sql =@" SELECT EMPCODE, 
 LEFT(DATENAME(MONTH,dateadd(month,-1, [DATE])),3)AS MONTH6,
 LEFT(DATENAME(MONTH,dateadd(month,-2, [DATE])),3)AS MONTH5,
 LEFT(DATENAME(MONTH, dateadd(month,-3, [DATE])),3)AS MONTH4,
 LEFT(DATENAME(MONTH, dateadd(month,-4, [DATE])),3)AS MONTH3,
 LEFT(DATENAME(MONTH, dateadd(month,-5, [DATE])),3)AS MONTH2,
 LEFT(DATENAME(MONTH, dateadd(month,-6, [DATE])),3)AS MONTH1
 FROM
 (
 SELECT ROW_NUMBER() OVER(PARTITION BY EMPCODE ORDER BY[DATE] ASC) AS RN,
 EMPCODE,[DATE] FROM LEAV_TRX
 WHERE EMPCODE in (" + empCodeList + @")
 AND PERIOD = @PERIOD
 AND LEAVE_CODE = (SELECT CASE WHEN CP38_CODE IS NOT NULL AND CP38_CODE <> '' THEN CP38_CODE ELSE 'NSP' END FROM PAYPARA1 WHERE PROFILECODE = @ProfileCode)
 AND APPROVED = 'Y')A
 WHERE RN = 1";
			// The replacement also rewrites the generated @EmpFromTo names, which matches the
			// prefixed keys added below.
			sql = sql.Replace("@", dbconn.ParamSyntax);

			param = new Dictionary<string, object>() { {dbconn.ParamSyntax+"PERIOD",nspObj.LoginPeriod},{dbconn.ParamSyntax+"ProfileCode",profilecode}};
			for (int i = 0; i < empCodes.Length; i++)
			{
				param.Add(dbconn.ParamSyntax + "EmpFromTo" + i.ToString(), empCodes[i]);
			}
			try
			{
                dbconn.FillTable(sql, true, ref dt, param);

			}
			catch(Exception ex){
				throw ex;
			}
			return dt;

		}

		/// <summary>
		/// Returns EMP_LVTX rows for one leave code and description, from Year onward, for
		/// employees selected by Filter. Filter is inserted as raw SQL after EMP_NO &lt;&gt; '', so
		/// it needs its own leading AND. LEV_BAL is TXTOTAL + TXFORFEIT + TXBF2 + TXADJU − TXTAKE,
		/// for example 14+0+2+1−5 = 12, and becomes 0 when any term is null.
		/// </summary>
		public DataTable GetDataByDesc(string LeaveDesc,string Filter,string Year,string AnnualCode,DbConnect dbconn){
			DataTable dt = new DataTable();
			string sql = @"SELECT RTRIM(EMPCODE)EMPCODE, [YEAR],  [DESC],TXTOTAL, TXFORFEIT, TXBF2, TXADJU,ENTITLE_DAY,TXTOTAL,TXTAKE,ISNULL(( ( TXTOTAL + TXFORFEIT + TXBF2 + TXADJU ) - TXTAKE ),0)LEV_BAL FROM EMP_LVTX 
 WHERE EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + Filter + @")
 AND EMP_LVTX.LEAVE_CODE =@LeaveCode 
 AND EMP_LVTX.[DESC] = @LeaveDesc 
 AND[YEAR]>=@YEAR ";
			sql = sql.Replace("@", dbconn.ParamSyntax);

			param = new Dictionary<string, object>() {{dbconn.ParamSyntax+"LeaveDesc",LeaveDesc},{dbconn.ParamSyntax+"Year",Year},{dbconn.ParamSyntax+"LeaveCode",AnnualCode}};
			try
			{
                dbconn.FillTable(sql, true, ref dt, param);

			}
			catch(Exception ex){
				throw ex;
			}
			return dt;
		}

		/// <summary>
		/// Returns the first approved NPL, NPLHOUR, ABSENT, ANNU or SICK leave strictly after
		/// startDate. Each row carries the title-cased CODE description of category LEA and the
		/// date as SEND_DATE.
		/// </summary>
		public DataTable GetEmpLeaveByEmpNoAndStartDate(string EmpNo,DateTime startDate,DbConnect dbconn)
		{
			DataTable dt = new DataTable();
			string sql = @"SELECT TOP 1 dbo.udf_TitleCase(RTRIM(CODE.[DESC]))LeaveDescription,EMPCODE,[DATE] AS [SEND_DATE] FROM LEAV_TRX,CODE 
 WHERE EMPCODE = @EMPCODE 
 AND[DATE] > @START_DATE 
 AND LEAVE_CODE IN('NPL', 'NPLHOUR', 'ABSENT', 'ANNU', 'SICK') 
 AND LEAV_TRX.LEAVE_CODE = CODE.CODE 
 AND CODE.CATEGORY = 'LEA' 
 AND APPROVED = 'Y' 
 ORDER BY SEND_DATE ";
			sql = sql.Replace("@", dbconn.ParamSyntax);

			param =new Dictionary<string, object>() {{dbconn.ParamSyntax+"EMPCODE",EmpNo}};
			// A default DateTime, meaning startDate was never set, is sent as DBNull rather than
			// as a date value.
			if(startDate == new DateTime()){
				param.Add(dbconn.ParamSyntax+"START_DATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax+"START_DATE",startDate);
			}
			try
			{
                dbconn.FillTable(sql, true, ref dt, param);
			}
			catch(Exception ex){
				throw ex;
			}
			return dt;
		}

		/// <summary>
		/// Returns per-employee EMP_LVTX rows of one leave code for Year and months "01" through
		/// Month, with the employee name from EMPLOYEE. Null totals are returned as 0. Filter is
		/// appended as raw SQL after the last condition.
		/// </summary>
		public DataTable GetDataByDescAndCompanyCode(string LeaveDesc,string Filter,string AnnualCode,string CompanyCode,string Year,string Month,DbConnect dbconn){
			DataTable dt = new DataTable();
			// The month bounds are string literals, so Month should be zero-padded like "01". The
			// company condition is only added when CompanyCode is not "ALL"; with "ALL", the
			// @CompanyCode parameter is still supplied but not referenced.
			string sql = @"SELECT L.EMPCODE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME,L.LEAVE_CODE,ISNULL(L.TXTOTAL,0)TXTOTAL,ISNULL(L.TXADJU,0)TXADJU, 
 ISNULL(L.TXFORFEIT, 0)TXFORFEIT,ISNULL(TXBF2, 0)TXBF2,ISNULL(L.TXTAKE, 0)TXTAKE,L.[DESC] 
    FROM EMP_LVTX L, EMPLOYEE 
 WHERE LEAVE_CODE = @LeaveCode  AND [YEAR]=@Year and [MONTH] BETWEEN '01' AND @Month
 AND EMPLOYEE.EMP_NO = L.EMPCODE "+(CompanyCode !="ALL"?@" 
 AND EMPLOYEE.COMPANY_CODE = @CompanyCode ":"")+@"
 AND EMPLOYEE.EMP_NO <> '' "+Filter;
			sql =  sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>() {{dbconn.ParamSyntax+"LeaveDesc",LeaveDesc},{dbconn.ParamSyntax+"LeaveCode",AnnualCode},
			                       						{dbconn.ParamSyntax+"Year",Year},{dbconn.ParamSyntax+"Month",Month},{dbconn.ParamSyntax+"CompanyCode",CompanyCode}
			};
			try
			{
                dbconn.FillTable(sql, true, ref dt, param);
			}
			catch(Exception ex){
				throw ex;
			}
			return dt;
		}
    }
}
