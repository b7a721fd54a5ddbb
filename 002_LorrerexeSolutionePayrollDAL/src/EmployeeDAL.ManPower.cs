/*
 * Builds and runs SQL for manpower reports and single-employee lookups against EMPLOYEE and
 * related payroll tables, returning DataTables or a DataRow filled through DbConnect.FillTable.
 * The two manpower methods share one query shape: an inner select computes earned, overtime and
 * leave hours per employee for a period, and an outer select groups those rows by up to two chosen
 * code fields. The report returns hour totals and the sub count returns head counts per group.
 * Methods that bind parameters build them in the class-level param field, and the try/finally
 * methods set it back to null afterwards, so calls on one instance share that field. Errors
 * reported through dbconn.ErrMsg are turned into exceptions, and some methods roll back dbconn's
 * transaction before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        #region View ManPower Report
        /// <summary>
        /// Returns one row per department and group-label pair, or one per employee within them
        /// when ReportType is "D", with worked, overtime and leave hours for the period. GroupBy1
        /// and GroupBy2 on reportUtil are rewritten in place, so after the call the caller sees
        /// "COM" where "COMPANY" was passed.
        /// </summary>
        public DataTable LoadManPowerReport(Period period, ReportUtility reportUtil,Profile profile, Query query, DbConnect dbconn)
        {
            int groupByCount = 0;

            // Counts the group-by codes supplied. GroupBy2 is trimmed first, so blanks count as
            // empty; GroupBy1 is not trimmed. The count alone picks the SQL branch, and the
            // one-field branch uses GroupBy1's column, so a single code must be given in GroupBy1.
            // Example: GroupBy1 "COMPANY" and GroupBy2 "  " give a count of 1.
            groupByCount = string.IsNullOrEmpty(reportUtil.GroupBy1) == false && reportUtil.GroupBy1 != "" ? groupByCount + 1 : groupByCount;
            groupByCount = string.IsNullOrEmpty(reportUtil.GroupBy2) == false && reportUtil.GroupBy2.Trim() != "" ? groupByCount + 1 : groupByCount;

            // COMPANY is mapped to COM before the field lookup and before @GroupBy1/@GroupBy2 are
            // bound, so the CODE table is searched under category COM.
            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2;

            // The returned field names are pasted into the SQL as EMPSERV.<name> in the label
            // expressions and in the inner GROUP BY, so they must be columns of EMPSERV.
            string GB1Code = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GB2Code = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable dt = new DataTable();

            // Outer select over the per-employee rows. The leading SUM(Earn_H) has no alias and
            // returns raw earned hours, while the named Earn_H column is earned hours minus all
            // five leave kinds. ISNULL around each SUM turns a group with no leave rows into 0
            // instead of making the difference NULL.
            string sql = "select SUM(Earn_H)" + (reportUtil.ReportType == "D" ? ",EMP_NO,EMP_NAME," : ",") +
                            "\r\ndepartment,\r\nISNULL(SUM(Earn_H),0)-(ISNULL(SUM(A.ANLVL_H),0)+ISNULL(SUM(A.SICKL_H),0)+ISNULL(SUM(A.HolidayL_H),0)+ISNULL(SUM(A.OTHERL_H),0)+ISNULL(SUM(A.UNPAIDL_H),0))Earn_H,\r\n" +
                            "ISNULL(SUM(A.OT_HOUR),0)OT_HOUR,ISNULL(SUM(A.ANLVL_H),0)ANLV_H,\r\n" +
                            "ISNULL(SUM(A.SICKL_H),0)SICKL_H,ISNULL(SUM(A.HolidayL_H),0)HolidayL_H,ISNULL(SUM(A.OTHERL_H),0)OTHERL_H,\r\n" +
                            "ISNULL(SUM(A.UNPAIDL_H),0)UNPAIDL_H,\r\n" +
                            "(ISNULL(SUM(Earn_H),0)-(ISNULL(SUM(A.ANLVL_H),0)+ISNULL(SUM(A.SICKL_H),0)+ISNULL(SUM(A.HolidayL_H),0)+ISNULL(SUM(A.OTHERL_H),0)+ISNULL(SUM(A.UNPAIDL_H),0)))+\r\n";
            // TOTALL_H adds a second bracket to the worked hours. With IncludeFlag it adds back
            // the leave hours, so TOTALL_H equals earned hours; without it, overtime is added as
            // well. Example: earned 160, annual 8, holiday 8, other kinds 0, OT 10 gives Earn_H
            // 160-16=144, then TOTALL_H 144+16=160 with the flag and 144+10+16=170 without it.
            if (reportUtil.IncludeFlag)
                sql = sql + "(ISNULL(SUM(ANLVL_H),0)+ISNULL(SUM(SICKL_H),0)+ISNULL(SUM(HolidayL_H),0)+ISNULL(SUM(OTHERL_H),0)+ISNULL(SUM(UNPAIDL_H),0)) TOTALL_H \r\n";
            else
                sql = sql + "(ISNULL(SUM(OT_HOUR),0)+ISNULL(SUM(ANLVL_H),0)+ISNULL(SUM(SICKL_H),0)+ISNULL(SUM(HolidayL_H),0)+ISNULL(SUM(OTHERL_H),0)+ISNULL(SUM(UNPAIDL_H),0)) TOTALL_H \r\n";
            // Inner columns: earned hours come from BASIC lines in P_HTRX with non-zero AMT_EE
            // that are not trial runs. For pay types containing HR the FREQUENCY sum is taken as
            // hours; otherwise it is multiplied by the pay group's WorkingHours for @Year, or by 0
            // when that row is absent. Each leave column sums approved LEAV_TRX days in the date
            // range, skipping weekday public holidays with no STATE, times WorkingHours. NPL and
            // ABSENT count as unpaid, and codes other than ANNU and SICK count as other leave. For
            // HR types, holiday hours are PPARA_DR's DAILY_HOUR.
            sql = sql + ",GB1,GB2\r\n" +
                            "FROM(\r\n" +
                            "select EMPLOYEE.EMP_NO,EMP_NAME,\r\n" +
                            "RTRIM(EMPSERV.department) + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV.DEPARTMENT AND  CATEGORY= 'DEP') +')' department,\r\n" +
                            "    case when PAY_TYPE LIKE '%HR%'\r\n" +
                            "        then (select SUM(ISNULL(FREQUENCY,0)) from P_HTRX where EMPCODE=employee.EMP_NO and PERIOD=EMPSERV.PERIOD and PAYCODE='BASIC' and AMT_EE <> 0 AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL))\r\n" +
                            "        else (select SUM(ISNULL(FREQUENCY,0)) from P_HTRX where EMPCODE=employee.EMP_NO and PERIOD=EMPSERV.PERIOD and PAYCODE='BASIC' and AMT_EE <> 0 AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)) * ISNULL((select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ),0)\r\n" +
                            "    end Earn_H ,\r\n" +
                            "    (select SUM(FREQUENCY) from P_HTRX where PERIOD=EMPSERV.PERIOD and EMPCODE=EMPLOYEE.EMP_NO and PAYCODE in (select OT_DESC from PPARA_OT where PROFILECODE=@ProfileCode)) OT_HOUR,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE='ANNU' and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) ANLVL_H,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE='SICK' and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) SICKL_H,\r\n" +
                            "    CASE WHEN PAY_TYPE LIKE '%HR%' \r\n" +
                            "    THEN (SELECT DAILY_HOUR FROM PPARA_DR WHERE PROFILECODE=@ProfileCode and DAY_DESC=PAY_TYPE) \r\n" +
                            "    ELSE (select count(*) from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday') \r\n" +
                            "    AND ([DATE]> EMPLOYEE.HIRED_DATE AND [DATE]< ISNULL(EMPLOYEE.TERMINATION_DATE,'9999-12-31'))) \r\n" +
                            "    * (select convert(float,ISNULL(WorkingHours,0)) from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) END HolidayL_H,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE not in ('ANNU','SICK','NPL','ABSENT') and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) OTHERL_H,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE in ('NPL','ABSENT') and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) UNPAIDL_H\r\n";

            // Group labels read "code (description)", joining the EMPSERV column to the CODE row
            // whose CATEGORY is the group-by code. When no CODE row matches, the concatenation
            // yields NULL and the outer WHERE drops that employee. With no codes both labels are
            // empty strings, so the outer GROUP BY still works.
            if (groupByCount == 1)
                sql = sql + "    ,RTRIM(EMPSERV." + GB1Code + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + GB1Code + " AND  CATEGORY= @GroupBy1) +')'  GB1 \r\n    ,'' GB2\r\n";
            else if (groupByCount == 2)
                sql = sql + "    ,RTRIM(EMPSERV." + GB1Code + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + GB1Code + " AND  CATEGORY= @GroupBy1) +')'  GB1, \r\n    RTRIM(EMPSERV." + GB2Code + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + GB2Code + " AND  CATEGORY= @GroupBy2) +')'  GB2 \r\n";
            else
                sql = sql + "    ,'' GB1,''GB2\r\n";
            // The WHERE on EMPSERV.PERIOD discards employees without a service row for @Period, so
            // the LEFT JOIN acts as an inner join. @PeriodValue is the trimmed period value with
            // 01 appended and is converted with style 111 (yyyy/mm/dd). Employees terminated
            // before that date are excluded.
            sql = sql + "from \r\nEMPLOYEE\r\nLEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO\r\nWHERE EMPSERV.PERIOD=@Period\r\nAND (EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE>=CONVERT(DATETIME,@PeriodValue,111))\r\n";
            
            // IsHideWage "Y" keeps only rows whose EMP_NO is empty. "Q" removes the employees
            // picked by the WQuery fragment, which follows EMP_NO<>'' and so must be empty or
            // begin with a connector such as AND.
            if (query.IsHideWage == "Y")
                sql = sql + " and EMPLOYEE.EMP_NO='' \r\n";
            if (query.IsHideWage == "Q")
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            // XQuery and UQuery are appended raw to the WHERE clause, so each must be empty or
            // begin with AND/OR. The inner GROUP BY collapses repeated employee/period rows.
            // Department here is the EMPSERV column, because SQL Server does not allow select
            // aliases in GROUP BY.
            sql = sql + query.XQuery + query.UQuery + "group by employee.EMP_NO,EMP_NAME,EMPLOYEE.PAY_GROUP,EMPSERV.PERIOD,PAY_TYPE,TERMINATION_DATE,HIRED_DATE,Department\r\n";

            // The columns used by the label expressions must also be grouped, so this branch has
            // to mirror the one that built GB1/GB2.
            if (groupByCount == 1)
                sql = sql + ",EMPSERV." + GB1Code;
            else if (groupByCount == 2)
                sql = sql + ",EMPSERV." + GB1Code + ",EMPSERV." + GB2Code;
            // The derived table is aliased A. The null checks below drop employees whose labels
            // could not be built.
            sql = sql + ")A\r\nWhere\r\n";
            if (groupByCount == 1)
                sql = sql + "GB1 is not null\r\n";
            else if (groupByCount == 2)
                sql = sql + "GB1 is not null and GB2 is not null \r\n";
            // Detail reports keep employee number and name in the grouping; any other ReportType
            // yields department subtotals for each label pair.
            sql = sql + "Group by " + (reportUtil.ReportType == "D" ? "EMP_NO,EMP_NAME," : "") + "Department,GB1,GB2\r\nOrder by GB1,GB2";


            // Keys carry dbconn.ParamSyntax. @GroupBy1/@GroupBy2 receive the rewritten codes, so
            // the CODE lookups see COM rather than COMPANY.
            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "Period",period.Value},
               {dbconn.ParamSyntax + "Year",period.Year},
               {dbconn.ParamSyntax + "ProfileCode",profile.Code },
               {dbconn.ParamSyntax + "SDate",reportUtil.startDate},
               {dbconn.ParamSyntax + "EDate",reportUtil.endDate},
               {dbconn.ParamSyntax + "GroupBy1",reportUtil.GroupBy1},
               {dbconn.ParamSyntax + "GroupBy2",reportUtil.GroupBy2},
               {dbconn.ParamSyntax + "PeriodValue",period.Value.Trim()+"01"}
            };
            
            bool flag = dbconn.FillTable(sql, false, ref dt,param);

            return dt;
        }
        #endregion
        #region Man Power Sub Count
        /// <summary>
        /// Returns a head count per GB1/GB2 label pair, using the same period, filters and group-by
        /// handling as LoadManPowerReport. The hour columns are computed, but only the inner rows
        /// are counted, so each inner row adds one to EMPCOUNT whatever its hours.
        /// </summary>
        public DataTable GetManPowerSubCount(Period period, ReportUtility reportUtil, Profile profile, Query query, DbConnect dbconn)
        {
            int groupByCount = 0;

            groupByCount = string.IsNullOrEmpty(reportUtil.GroupBy1) == false && reportUtil.GroupBy1 != "" ? groupByCount + 1 : groupByCount;
            groupByCount = string.IsNullOrEmpty(reportUtil.GroupBy2) == false && reportUtil.GroupBy2.Trim() != "" ? groupByCount + 1 : groupByCount;

            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2;

            string GB1Code = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GB2Code = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable dt = new DataTable();

            // There is no department grouping here. With no group-by codes, a single row holds the
            // overall count.
            string sql = "select Count(*)EMPCOUNT,GB1,GB2\r\n";
            // Unlike the report, pay type is tested with PAY_TYPE = 'H', BASIC lines are not
            // filtered by amount or trial run, and holiday hours ignore hire and termination
            // dates. None of these columns feeds EMPCOUNT.
            sql = sql + "FROM(\r\n" +
                            "select EMPLOYEE.EMP_NO,\r\n" +
                            "    case when PAY_TYPE ='H'\r\n" +
                            "        then (select SUM(ISNULL(FREQUENCY,0)) from P_HTRX where EMPCODE=employee.EMP_NO and PERIOD=EMPSERV.PERIOD and PAYCODE='BASIC' )\r\n" +
                            "        else (select SUM(ISNULL(FREQUENCY,0)) from P_HTRX where EMPCODE=employee.EMP_NO and PERIOD=EMPSERV.PERIOD and PAYCODE='BASIC' ) * ISNULL((select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ),0)\r\n" +
                            "    end Earn_H ,\r\n" +
                            "    (select SUM(FREQUENCY) from P_HTRX where PERIOD=EMPSERV.PERIOD and EMPCODE=EMPLOYEE.EMP_NO and PAYCODE in (select OT_DESC from PPARA_OT where PROFILECODE=@ProfileCode)) OT_HOUR,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE='ANNU' and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) ANLVL_H,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE='SICK' and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) SICKL_H,\r\n" +
                            "    (select count(*) from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) * (select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) HolidayL_H,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE not in ('ANNU','SICK','NPL','ABSENT') and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) OTHERL_H,\r\n" +
                            "    (select SUM(DAY) from LEAV_TRX where [DATE] NOT IN (SELECT [DATE] from [PUBLIC] where ([STATE] IS NULL OR [STATE]='') AND [DATE] between @SDate and @EDate and DATENAME(dw,DATE) not in ('Saturday','Sunday')) \r\n" +
                            "                     AND [DATE] between @SDate and @EDate and empcode=EMPLOYEE.EMP_NO and LEAVE_CODE in ('NPL','ABSENT') and APPROVED='Y' )*(select WorkingHours from PayGroupMaster where PayGroup=PAY_GROUP and YEAR=@Year ) UNPAIDL_H\r\n";

            if (groupByCount == 1)
                sql = sql + "    ,RTRIM(EMPSERV." + GB1Code + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + GB1Code + " AND  CATEGORY= @GroupBy1) +')'  GB1 \r\n    ,'' GB2\r\n";
            else if (groupByCount == 2)
                sql = sql + "    ,RTRIM(EMPSERV." + GB1Code + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + GB1Code + " AND  CATEGORY= @GroupBy1) +')'  GB1, \r\n    RTRIM(EMPSERV." + GB2Code + ") + ' (' + (SELECT RTRIM([DESC]) FROM CODE WHERE CODE=EMPSERV." + GB2Code + " AND  CATEGORY= @GroupBy2) +')'  GB2 \r\n";
            else
                sql = sql + "    ,'' GB1,''GB2\r\n";
            sql = sql + "from \r\nEMPLOYEE\r\nLEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO\r\nWHERE EMPSERV.PERIOD=@Period\r\nAND (EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE>=CONVERT(DATETIME,@PeriodValue,111))\r\n";
             
            if (query.IsHideWage == "Y")
                sql = sql + " and EMPLOYEE.EMP_NO='' \r\n";
            if (query.IsHideWage == "Q")
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            // EMP_NAME, HIRED_DATE and Department are not selected in this inner query, so they
            // are left out of its grouping.
            sql = sql + query.XQuery + query.UQuery + "group by employee.EMP_NO,EMPLOYEE.PAY_GROUP,EMPSERV.PERIOD,PAY_TYPE,TERMINATION_DATE\r\n";

            if (groupByCount == 1)
                sql = sql + ",EMPSERV." + GB1Code;
            else if (groupByCount == 2)
                sql = sql + ",EMPSERV." + GB1Code + ",EMPSERV." + GB2Code;
            sql = sql + ")A\r\nWhere\r\n";

            if (groupByCount == 1)
                sql = sql + "GB1 is not null\r\n";
            else if (groupByCount == 2)
                sql = sql + "GB1 is not null and GB2 is not null \r\n";
            // Grouping only by the labels gives one count per label pair, ordered the same way as
            // the report so the rows can be matched to it.
            sql = sql + "Group by GB1,GB2\r\nOrder by GB1,GB2";

            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "Period",period.Value},
               {dbconn.ParamSyntax + "Year",period.Year},
               {dbconn.ParamSyntax + "ProfileCode",profile.Code },
               {dbconn.ParamSyntax + "SDate",reportUtil.startDate},
               {dbconn.ParamSyntax + "EDate",reportUtil.endDate},
               {dbconn.ParamSyntax + "GroupBy1",reportUtil.GroupBy1},
               {dbconn.ParamSyntax + "GroupBy2",reportUtil.GroupBy2},
               {dbconn.ParamSyntax + "PeriodValue",period.Value.Trim()+"01"},
            };

            bool flag = dbconn.FillTable(sql, false, ref dt,param);
            return dt;
        }
        #endregion
        #region
        /// <summary>
        /// Loads the full EMPLOYEE row whose EMP_NO equals obj.OldNo, inside dbconn's transaction.
        /// Rows[0] throws when nothing matches, so callers must pass a number that exists.
        /// </summary>
        public DataRow GetAllEmployeeByEmpNo(Employee obj,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT * FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            // Rewrites @ to the connection's parameter prefix so that the placeholder matches the
            // key built with ParamSyntax.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "EMP_NO",obj.OldNo}
            };
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                // An error reported only through ErrMsg is turned into an exception so that the
                // catch block rolls back the transaction.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // The rollback comes before the rethrow, so the caller's transaction is already
                // undone when the exception arrives.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                // Clears the shared param field whether or not the query succeeded.
                param = null;
            }
            // The first row is returned; EMP_NO is expected to pick out at most one employee.
            return dt.Rows[0];
        }
        #endregion
        #region
        /// <summary>
        /// The same lookup, keyed by a plain employee number instead of an Employee object's OldNo.
        /// </summary>
        public DataRow GetAllEmployeeByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT * FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "EMP_NO",EmpNo}
            };
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt.Rows[0];
        }
        #endregion
        #region
        /// <summary>
        /// Returns at most one row holding the employee's department, occupation, cost centre,
        /// company, job grade and category codes. Unlike the lookups above, errors are rethrown
        /// without a rollback, and an empty table comes back when nothing matches.
        /// </summary>
        public DataTable GetEmployeeDataForSuccessFactorAPIByEmpNo(string empNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT TOP 1 EMP_NO, DEPARTMENT_CODE, OCCUPATION_CODE, COST_CENTRE_CODE, COMPANYCODE, JOB_GRADE_CODE, CATEGORY_CODE  \r\n" +
                            " FROM EMPLOYEE  \r\n" +
                            " WHERE EMP_NO = @EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "EMP_NO",empNo}
            };
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Expects lstEmpNos as numbers joined by ',' with no outer quotes, and returns EMP_NO and
        /// EMP_NAME for each number that exists.
        /// </summary>
        public DataTable GetEmpNameForSuccessFactorAPIByEmpNo(string lstEmpNos, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Splits on the separator, doubles the single quotes inside each number and rejoins
            // them, so the text can sit inside a quoted IN list. Example: A1','B'2 becomes
            // A1','B''2 and the query reads IN ('A1','B''2'). Null input gives IN (''), which
            // compares against the empty string only.
            string safeEmpNos = string.Join("','", (lstEmpNos ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None).Select(no => no.Replace("'", "''")));
            string sql = "SELECT EMP_NO, EMP_NAME  \r\n" +
                            " FROM EMPLOYEE  \r\n" +
                            " WHERE EMP_NO IN ('" + safeEmpNos +@"')";
            try
            {
                // No parameter dictionary is passed, because the numbers are embedded in the SQL
                // text.
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // param is not set here; clearing it leaves the shared field in the same state as
                // the other lookups do.
                param = null;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Returns the CAREERID values of REJOIN progression records for the employee whose
        /// progression and pay-effective dates equal the arguments. An empty table means there is
        /// no such rejoin entry.
        /// </summary>
        public DataTable GetEmpProsRejoin(string empNo, DateTime progDate, DateTime effDate, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT CAREERID  \r\n" +
                            " FROM EMP_PROS  \r\n" +
                            " WHERE EMP_NO = @empNo AND CODE = 'REJOIN' " +
                            " AND PROGRESSION_DATE=@progDate AND PAY_EFFECTIVE_DATE = @effDate";

            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "empNo",empNo},
               {dbconn.ParamSyntax + "progDate",progDate},
               {dbconn.ParamSyntax + "effDate",effDate},
            };
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }        
        }
        #endregion
        #region Update BatchUpdateCategorySSP
        /// <summary>
        /// Executes the BatchUpdateCategorySSP stored procedure in dbconn's transaction and returns
        /// any result set it produces. Errors surface through ErrMsg as exceptions, with no
        /// rollback here.
        /// </summary>
        public DataTable UpdateCategorySSp(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "EXEC BatchUpdateCategorySSP";
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region Load Hide Wage Employee
        /// <summary>
        /// Returns the EMP_NOs picked by query.WageQuery, which is appended after EMP_NO&lt;&gt;''
        /// and so must be empty or begin with a connector. The @ rewrite also runs over the
        /// fragment, and no parameters are passed, so the fragment must carry its own values.
        /// </summary>
        public DataTable LoadHideWageEmployee(Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + query.WageQuery;
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Rolls back dbconn's transaction before rethrowing, in the same way as the
                // single-employee lookups.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        #endregion
        #region Load Hide Wage Employee
        /// <summary>
        /// Tests one employee against the hide-wage filter. The result holds that EMP_NO when
        /// obj.WQUERY also matches and is empty otherwise, so callers can test Rows.Count.
        /// </summary>
        public DataTable LoadHideWageEmployeeByEmpNo(EmployeeData obj,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO=@EMP_NO {QUERY}";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
               {dbconn.ParamSyntax + "QUERY",obj.WQUERY}
            };
            // The WQUERY text is spliced into the {QUERY} slot after the @ rewrite, so parameter
            // markers inside it are left as written. Its entry stays in param and is still passed
            // to FillTable.
            sql = sql.Replace("{QUERY}", param["@QUERY"].ToString());
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        #endregion
        #region Load Hide Wage Employee
        /// <summary>
        /// The same check for an EmployeeQueryItem, using EmpNo and Wquery in place of EMP_NO and
        /// WQUERY.
        /// </summary>
        public DataTable LoadHideWageEmployeeByEmpNo(EmployeeQueryItem obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO=@EMP_NO {QUERY}";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
               {dbconn.ParamSyntax + "EMP_NO",obj.EmpNo},
               {dbconn.ParamSyntax + "QUERY",obj.Wquery}
            };
            // Splices the fragment as raw SQL; like the other hide-wage fragments, it must be
            // empty or begin with a connector.
            sql = sql.Replace("{QUERY}", param["@QUERY"].ToString());
            try
            {
                bool result = dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        #endregion
    }
}
