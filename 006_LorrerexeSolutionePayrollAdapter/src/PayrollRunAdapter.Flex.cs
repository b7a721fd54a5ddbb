using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// The CPF max reports over an employee list with the CPF max flag (the CPF max report pages
    /// of 019's ReportFlex call these); joined from 019's copy of the class.
    /// </summary>
    public partial class PayrollRunAdapter
    {
        public DataTable GetCPFMaxReport(string EMPLIST, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, bool bHideWageQuery, string sIsVariance, bool IsCpfMax)
        {
            DataTable rTable = new DataTable();
            DataTable dt1 = new DataTable();
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            String strSQL = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
 SUM("+ Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + " ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + @") AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + ") AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=" + DB.ParamSyntax + @"COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO IN (" + EMPLIST + ")";
            if (bHideWageQuery)
            {
                strSQL = strSQL + " AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQUERY + ")";
            }
            strSQL = strSQL + @" AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= " + DB.ParamSyntax + @"STARTPERIOD AND YTDEMPL.PERIOD  <= " + DB.ParamSyntax + @"ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = " + DB.ParamSyntax + @"YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(DB.ParamSyntax + "COUNTRY", COUNTRY ?? "");
            parameters.Add(DB.ParamSyntax + "STARTPERIOD", STARTPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "ENDPERIOD", ENDPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "YEAR", YEAR ?? "");
            DB.FillTable(strSQL, false, ref dt1, parameters);
            DataRow dr = dt1.NewRow();
            List<DataRow> rlist = new List<DataRow>();
            for (int i = 0; dt1 != null && i < dt1.Rows.Count; i++)
            {
                if (dt1.Rows[i] != null)
                {
                    dt1.Rows[i]["NEW_SALARY"] = GetCPFMaxNewSalary(dt1.Rows[i]);
                    DateTime LAST_PAYMENT_DATE = dt1.Rows[i]["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                    if (LAST_PAYMENT_DATE != Convert.ToDateTime("01/01/1900"))
                    {
                        int ENDING_PERIOD = Convert.ToInt32(ENDPERIOD.Substring(4, 2));
                        if (LAST_PAYMENT_DATE.Month <= ENDING_PERIOD)
                            dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    }
                    if (ENDPERIOD.Substring(4, 2) == "12")
                        dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    dr = CalculateOtherCPFMAXFields(dt1.Rows[i], dt1.Rows[i]["PERIOD"].ToString(), LOGIN_CYCLE, IsCpfMax);
                    if (sIsVariance == "T")//只显示差异
                    {
                        if (Convert.ToInt32(dr["VARIANCE"]) == 0)
                        {
                            rlist.Add(dt1.Rows[i]);
                            continue;
                        }
                    }
                    dt1.Rows[i]["CPFMAX"] = dr["CPFMAX"];
                    dt1.Rows[i]["VARIANCE"] = dr["VARIANCE"];
                    dt1.Rows[i]["CPFWAGE"] = dr["CPFWAGE"];
                    dt1.Rows[i]["ADVCPFWAGE"] = dr["ADVCPFWAGE"];
                    dt1.Rows[i]["YTDOWLIMIT"] = dr["YTDOWLIMIT"];
                    dt1.Rows[i]["ACCUMAW"] = dr["ACCUMAW"];
                    dt1.Rows[i]["YTDAW"] = dr["YTDAW"];
                    dt1.Rows[i]["YTDOW"] = dr["YTDOW"];
                    dt1.AcceptChanges();
                }
            }
            if (rlist.Count > 0)
            {
                foreach (DataRow r in rlist)
                {
                    dt1.Rows.Remove(r);
                }
            }
            return dt1;
        }

        public DataTable GetCPFMaxSummaryReport(string EMPLIST, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY,bool bHideWageQuery, string sIsVariance, bool IsCpfMax)
        {
            DataTable dtCPFMaxHistoryDetail = new DataTable();
            DataTable dtEmployee = new DataTable();
            string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            Library oLib = new Library();

            string sQuery = string.Format(@"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, MAX(YTDEMPL.PERIOD) PERIOD, 
 SUM( " + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=@COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO IN ({0})", EMPLIST);

            if (bHideWageQuery) { sQuery = sQuery + " AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")"; }

            sQuery = sQuery + @"  AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= @ENDPERIOD AND YTDEMPL.PERIOD  <= @ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = @YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME; ";

            Dictionary<string, object> oRecordParam = new Dictionary<string, object>();
            oRecordParam.Add("COUNTRY", COUNTRY ?? "");
            oRecordParam.Add("ENDPERIOD", ENDPERIOD ?? "");
            oRecordParam.Add("YEAR", YEAR ?? "");
            DB.FillTable(sQuery, false, ref dtEmployee, oRecordParam);

            DataRow row = dtCPFMaxHistoryDetail.NewRow();
            List<DataRow> RemovedDataRowList = new List<DataRow>();

            for (int i = 0; dtEmployee != null && i < dtEmployee.Rows.Count; i++)
            {
                string sEMP_NO = (dtEmployee.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[i]["EMP_NO"].ToString()) ? dtEmployee.Rows[i]["EMP_NO"].ToString() : "");
                dtCPFMaxHistoryDetail = GetCPFMaxReport(sEMP_NO, sEMP_NO, ENDPERIOD, ENDPERIOD, YEAR, LOGIN_CYCLE, COUNTRY, sIsVariance, IsCpfMax);

                double dSUM_NEW_SALARY = 0.0, dSUM_CPFMAX = 0.0, dSUM_VARIANCE = 0.0, dSUM_CPFWAGE = 0.0, dSUM_ADVCPFWAGE = 0.0, dSUM_YTDOWLIMIT = 0.0, dSUM_ACCUMAW = 0.0, dSUM_YTDAW = 0.0, dSUM_YTDOW = 0.0;

                for (int j = 0; dtCPFMaxHistoryDetail != null && j < dtCPFMaxHistoryDetail.Rows.Count; j++)
                {
                    row = dtCPFMaxHistoryDetail.Rows[j];

                    dSUM_NEW_SALARY += (row["NEW_SALARY"] != null && !string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) && oLib.isNumeric(row["NEW_SALARY"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["NEW_SALARY"].ToString()) : 0);
                    dSUM_CPFMAX += (row["CPFMAX"] != null && !string.IsNullOrEmpty(row["CPFMAX"].ToString()) && oLib.isNumeric(row["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFMAX"].ToString()) : 0);
                    dSUM_VARIANCE += (row["VARIANCE"] != null && !string.IsNullOrEmpty(row["VARIANCE"].ToString()) && oLib.isNumeric(row["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["VARIANCE"].ToString()) : 0);
                    dSUM_CPFWAGE += (row["CPFWAGE"] != null && !string.IsNullOrEmpty(row["CPFWAGE"].ToString()) && oLib.isNumeric(row["CPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFWAGE"].ToString()) : 0);
                    dSUM_ADVCPFWAGE += (row["ADVCPFWAGE"] != null && !string.IsNullOrEmpty(row["ADVCPFWAGE"].ToString()) && oLib.isNumeric(row["ADVCPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ADVCPFWAGE"].ToString()) : 0);
                    dSUM_YTDOWLIMIT += (row["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(row["YTDOWLIMIT"].ToString()) && oLib.isNumeric(row["YTDOWLIMIT"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOWLIMIT"].ToString()) : 0);
                    dSUM_ACCUMAW += (row["ACCUMAW"] != null && !string.IsNullOrEmpty(row["ACCUMAW"].ToString()) && oLib.isNumeric(row["ACCUMAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ACCUMAW"].ToString()) : 0);
                    dSUM_YTDAW += (row["YTDAW"] != null && !string.IsNullOrEmpty(row["YTDAW"].ToString()) && oLib.isNumeric(row["YTDAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDAW"].ToString()) : 0);
                    dSUM_YTDOW += (row["YTDOW"] != null && !string.IsNullOrEmpty(row["YTDOW"].ToString()) && oLib.isNumeric(row["YTDOW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOW"].ToString()) : 0);
                }

                if (sIsVariance == "T")
                {
                    if (dSUM_VARIANCE == 0)
                    {
                        RemovedDataRowList.Add(dtEmployee.Rows[i]);
                        continue;
                    }
                }
                dtEmployee.Rows[i]["NEW_SALARY"] = dSUM_NEW_SALARY;
                dtEmployee.Rows[i]["CPFMAX"] = dSUM_CPFMAX;
                dtEmployee.Rows[i]["VARIANCE"] = dSUM_VARIANCE;
                dtEmployee.Rows[i]["CPFWAGE"] = dSUM_CPFWAGE;
                dtEmployee.Rows[i]["ADVCPFWAGE"] = dSUM_ADVCPFWAGE;
                dtEmployee.Rows[i]["YTDOWLIMIT"] = dSUM_YTDOWLIMIT;
                dtEmployee.Rows[i]["ACCUMAW"] = dSUM_ACCUMAW;
                dtEmployee.Rows[i]["YTDAW"] = dSUM_YTDAW;
                dtEmployee.Rows[i]["YTDOW"] = dSUM_YTDOW;
            }

            dtEmployee.AcceptChanges();

            if(RemovedDataRowList.Count >0)
            {
                foreach(DataRow dr in RemovedDataRowList)
                {
                    dtEmployee.Rows.Remove(dr);
                }
            }
            return dtEmployee;
        }
    }
}
