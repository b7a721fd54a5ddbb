using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;

using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        protected bool IsAllowance(string PayCode, string ProfileCode, string Period, ref bool IsNotAllowedBonus, ref string TransType, ref string SystemCode)
        {
            bool bRet = false;
            IsNotAllowedBonus = false;
            TransType = "";
            bool bSystemCode = false;

            string[] ArrayStringAbsent = new string[] { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O" };
            string[] ArrayStringNPLHrs = new string[] { "NPL Hr-L", "NPL Hr-C" };
            string[] ArrayStringAbsentHrs = new string[] { "Absent-C", "Absent-L", "Absent-N", "Absent-O" };
            string[] ArrayStringRestDay = new string[] { "0.5D Day", "1.0D Day", "1.5D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "1.5LDay#", "2.0LDay#" };
            string[] ArrayFixCode = new string[] { "BASIC", "NVC", "BASICNVC", "NPL_AMT", "LATENESS_AMT", "ABSENT_AMT", "TOTAL_NPL", "SHIFTAMT", "OTAMT", "RESTAMT", "FWL", "ANLV_BAL", "SDF", "CPFEMP", "VOLCPF", "CPF_WAGE", "TOTAL_BONUS", "TOTAL_ALLOWANCE", "TOTAL_DEDUCTION", "TOTAL_CPF", "GROSS_WAGE", "NETT_WAGE" };

            Library lbrRun = new Library();

            Lorrerex.PayrollCore.DataAccess._PPARA_OT tOT;
            Lorrerex.PayrollCore.DataAccess._PPARA_SF tShift;
            Lorrerex.PayrollCore.DataAccess._PPARA_RD tRD;

            tOT = new Lorrerex.PayrollCore.DataAccess._PPARA_OT(CONNECTIONS, TRANSACTIONS);
            tShift = new Lorrerex.PayrollCore.DataAccess._PPARA_SF(CONNECTIONS, TRANSACTIONS);
            tRD = new Lorrerex.PayrollCore.DataAccess._PPARA_RD(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._ALLOWNCE objAllowance = new Lorrerex.PayrollCore.DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            objAllowance.ClearDataSet();
            if (objAllowance.LoadByKey(PayCode.Trim(), Period.Substring(0, 4)))
            {
                bRet = true;
                DataTable dt = objAllowance.GetDataSet.Tables[0];
                if(dt.Columns.Contains("IS_SYSTEM_CODE"))
                {
                    if (dt.Rows[0]["IS_SYSTEM_CODE"].ToString() == "1")
                        bSystemCode = true;
                    else
                        bSystemCode = false;
                }
                if (bSystemCode)
                {
                    if (SystemCode != string.Empty) SystemCode = SystemCode + "\r\n";
                    SystemCode = SystemCode + "System Code " + " [" + PayCode.Trim() + "] - " + TransType + " is not allowed to import.";
                }
            }
            else
                bRet = false;

            if (!bRet)
            {
                if (tOT.LoadByDesc(PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Over Time";
                }
                else if (tShift.LoadByStatusCode(PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Shift";
                }
                else if (lbrRun.CheckArrayString(ArrayStringAbsent, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "NPL";
                }
                else if (lbrRun.CheckArrayString(ArrayStringNPLHrs, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "NPL";
                }
                else if (lbrRun.CheckArrayString(ArrayStringAbsentHrs, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Absent";
                }
                else if (lbrRun.CheckArrayString(ArrayStringRestDay, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Rest Day";
                }
                else if (lbrRun.CheckArrayString(ArrayFixCode, PayCode.Trim()))
                {
                    bRet = true;
                }
                else if (tRD.LoadByKeyRestDaySystemCode(ProfileCode, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Rest Day";
                }
            }
            objAllowance = null;
            tOT = null;
            tShift = null;
            tRD = null;
            return bRet;
        }

        public void UpdateWorkerPayrollMaster(string EmpNo, string Period, string Cycle, DateTime dateTime)
        {
            string s;
            s = "UPDATE WorkersPayImportMaster \r\n"
                  + " SET IMPORT_STATUS=@ImportStatus,\r\n"
                  + " LAST_UPDATE_DATE=@LastUpdateDate WHERE PERIOD=@Period And CYCLE=@Cycle And EMP_NO=@EmpNo";
            s = s.Replace("@", DB.ParamSyntax);
            try
            {
                Dictionary<string, object> paras = new Dictionary<string, object>()
                {
                    {DB.ParamSyntax + "LastUpdateDate", dateTime},
                    {DB.ParamSyntax + "Period", Period},
                    {DB.ParamSyntax + "Cycle", Cycle},
                    {DB.ParamSyntax + "EmpNo", EmpNo},
                    {DB.ParamSyntax + "ImportStatus", 'P'}
                };
                DB.ExecuteNonQuery(s, DB.dbTrans, paras);
                if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
                {
                    throw new Exception(DB.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public decimal GetEmployeeEligibleChildren(Dictionary<string, object> param, string childCategory)
        {
            decimal decEligibleChildren = 0;

            decimal childA100 = 0;
            decimal childA50 = 0;
            decimal childB100 = 0;
            decimal childB50 = 0;
            decimal childC100 = 0;
            decimal childC50 = 0;
            decimal childD100 = 0;
            decimal childD50 = 0;
            decimal childE100 = 0;
            decimal childE50 = 0;

            GetEmployeeEligibleChildrenByPeriod(param, ref childA100, ref childA50, ref childB100, ref childB50,
                ref childC100, ref childC50, ref childD100, ref childD50, ref childE100, ref childE50);

            switch (childCategory)
            {
                case "ccAll":
                    decEligibleChildren = CalculateEligibleChildren(param, childA100, childA50, childB100, childB50,
                        childC100, childC50, childD100, childD50, childE100, childE50);
                    break;
            }

            return decEligibleChildren;
        }

        public void GetEmployeeEligibleChildrenByPeriod(Dictionary<string, object> param,
            ref decimal childA100, ref decimal childA50,
            ref decimal childB100, ref decimal childB50,
            ref decimal childC100, ref decimal childC50,
            ref decimal childD100, ref decimal childD50,
            ref decimal childE100, ref decimal childE50)
        {
            DataTable dt = new DataTable();
            DB.FillTable("SELECT * FROM EMPCHILD WHERE EMP_NO = " +
                DB.GetParamSyntax() + "EMP_NO ORDER BY EMP_NO, [YEAR], PERIOD;", false, ref dt, param);

            if (dt.Rows.Count != 0)
            {
                int iChildRow = 0; //Get latest record

                dt.PrimaryKey = new DataColumn[] { dt.Columns["EMP_NO"], dt.Columns["PERIOD"], dt.Columns["YEAR"] };
                object[] keyValues = new object[] { param["EMP_NO"].ToString().Trim(), param["LoginPeriod"].ToString(), param["LoginYear"].ToString() };
                DataRow row = dt.Rows.Find(keyValues);

                if (row == null)
                {
                    iChildRow = dt.Rows.Count - 1; //Start from the end
                    for (int irCnt = iChildRow; irCnt > 0; irCnt--)
                    {
                        string sPeriod = param["LoginPeriod"].ToString();
                        string sRowPeriod = dt.Rows[irCnt]["PERIOD"].ToString();
                        string sLoginYear = sPeriod.Substring(0, 4);
                        string sLoginMonth = sPeriod.Substring(4);
                        string sRowYear = sRowPeriod.Substring(0, 4);
                        string sRowMonth = sRowPeriod.Substring(4);

                        //Current Year
                        if (Convert.ToInt64(sRowYear) == Convert.ToInt64(sLoginYear))
                        {
                            //Less Than Current Month
                            if (Convert.ToInt64(sRowMonth) < Convert.ToInt64(sLoginMonth))
                            {
                                iChildRow = irCnt;
                                break;
                            }
                            else
                            {
                                iChildRow = irCnt - 1;
                            }
                        }
                    }
                }
                else
                {
                    iChildRow = dt.Rows.IndexOf(row);
                }

                childA100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildA100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildA100"].ToString()) : 0;
                childA50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildA50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildA50"].ToString()) : 0;
                childB100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildB100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildB100"].ToString()) : 0;
                childB50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildB50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildB50"].ToString()) : 0;
                childC100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildC100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildC100"].ToString()) : 0;
                childC50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildC50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildC50"].ToString()) : 0;
                childD100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildD100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildD100"].ToString()) : 0;
                childD50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildD50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildD50"].ToString()) : 0;
                childE100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildE100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildE100"].ToString()) : 0;
                childE50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildE50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildE50"].ToString()) : 0;
            }

            dt.Dispose();
        }

        public decimal CalculateEligibleChildren(Dictionary<string, object> param, decimal childA100, decimal childA50,
            decimal childB100, decimal childB50,
            decimal childC100, decimal childC50,
            decimal childD100, decimal childD50,
            decimal childE100, decimal childE50)
        {
            decimal decEligibleChildren = 0;

            decimal rateA100 = 0;
            decimal rateA50 = 0;
            decimal rateB100 = 0;
            decimal rateB50 = 0;
            decimal rateC100 = 0;
            decimal rateC50 = 0;
            decimal rateD100 = 0;
            decimal rateD50 = 0;
            decimal rateE100 = 0;
            decimal rateE50 = 0;

            DataTable dt = new DataTable();
            DB.FillTable("SELECT * FROM EMPCHILDRATE WHERE [YEAR] = " +
                DB.GetParamSyntax() + "LoginYear AND CODE IN ('A', 'B', 'C', 'D', 'E') ORDER BY [YEAR], CODE;",
                false, ref dt, param);

            rateA100 = 1m;
            rateA50 = 0.5m;
            rateB100 = 1m;
            rateB50 = 0.5m;
            rateC100 = 1m;
            rateC50 = 0.5m;
            rateD100 = 1m;
            rateD50 = 0.5m;
            rateE100 = 1m;
            rateE50 = 0.5m;

            if (dt.Rows.Count != 0)
            {
                dt.PrimaryKey = new DataColumn[] { dt.Columns["CODE"] };
                object[] keyValues = new object[] { "A" };
                DataRow row = dt.Rows.Find(keyValues);

                if (row != null)
                {
                    rateA100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateA50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "B";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateB100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateB50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "C";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateC100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateC50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "D";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateD100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateD50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "E";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateE100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateE50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }
            }

            dt.Dispose();

            decEligibleChildren = (childA100 * rateA100) + (childA50 * rateA50) +
                (childB100 * rateB100) + (childB50 * rateB50) +
                (childC100 * rateC100) + (childC50 * rateC50) +
                (childD100 * rateD100) + (childD50 * rateD50) +
                (childE100 * rateE100) + (childE50 * rateE50);

            return decEligibleChildren;
        }

        public bool IsHasPcbMy(string Year, ref bool HasRecord, bool bTrans)
        {
            string strSQL = "SELECT COUNT(*) FROM PCB_F_MY WHERE[YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            int iCount = 0;
            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "YEAR", Year);

            if (DB.ExecuteScalar(strSQL, bTrans, ref iCount, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }

            if (iCount > 0)
                HasRecord = true;
            else
                HasRecord = false;

            return true;
        }

        public bool IsHasEpf(string Year, ref bool HasRecord, bool bTrans)
        {
            string strSQL = "SELECT COUNT(*) FROM EPF WHERE[YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            int iCount = 0;
            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "YEAR", Year);

            if (DB.ExecuteScalar(strSQL, bTrans, ref iCount, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }

            if (iCount > 0)
                HasRecord = true;
            else
                HasRecord = false;

            return true;
        }

        public DataTable GetEmployeeEncashStaff(string Period, string Query, bool bTrans)
        {
            string strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME FROM EMPLOYEE,EMPLIEU WHERE EMPLOYEE.EMP_NO = EMPLIEU.EMP_NO " +
                "AND EMPLIEU.REMARKS = 'LEAVE ENCASHMENT ADJUSTMENT'  " +
                "AND EMPLOYEE.EMP_NO <>''" + Query + " AND SEND_WHO = @Period";

            DataTable dtEmployee = new DataTable();

            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "Period", Period);

            if (DB.FillTable(strSQL, bTrans, ref dtEmployee, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return dtEmployee;
            }

            return dtEmployee;
        }

        public DataTable GetAnnuEncash(string Period, string Cycle, string Query, bool bTrans)
        {
            string strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,ANNU_ENCASHMENT.EMPLIEU_ID FROM EMPLOYEE,ANNU_ENCASHMENT " +
                "WHERE EMPLOYEE.EMP_NO = ANNU_ENCASHMENT.EMP_NO  " +
                "AND ANNU_ENCASHMENT.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND EMPLOYEE.EMP_NO <> ''";
            strSQL = strSQL + Query;

            DataTable dtEmployee = new DataTable();

            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "PERIOD", Period);
            sqlParas.Add(DB.GetParamSyntax() + "CYCLE", Cycle);

            if (DB.FillTable(strSQL, bTrans, ref dtEmployee, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return dtEmployee;
            }

            return dtEmployee;
        }

        public bool DeleteAnnualEncash(string EmpNo, string Period, string Cycle, int LieuID, bool bWithTrans)
        {
            bool bRet = true;

            try
            {
                Dictionary<string, object> sqlParas = new Dictionary<string, object>();
                sqlParas.Add(DB.GetParamSyntax() + "EMP_NO", EmpNo);
                sqlParas.Add(DB.GetParamSyntax() + "PERIOD", Period);
                sqlParas.Add(DB.GetParamSyntax() + "CYCLE", Cycle);
                sqlParas.Add(DB.GetParamSyntax() + "ID", LieuID);

                string strSQL = "DELETE FROM ANNU_ENCASHMENT WHERE EMP_NO=" + DB.GetParamSyntax() + "EMP_NO AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE";
                DB.ExecuteNonQuery(strSQL, bWithTrans, sqlParas);

                if (LieuID != 0)
                {
                    strSQL = "DELETE FROM EMPLIEU WHERE ID=" + DB.GetParamSyntax() + "ID";
                    DB.ExecuteNonQuery(strSQL, bWithTrans, sqlParas);
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                throw new Exception(ex.Message);
            }

            return bRet;
        }

        public bool InsertAnnualEncash(string EmpNo, string Period, string Cycle, int AdjustmentID, bool bWithTrans)
        {
            bool bRet = true;

            try
            {
                Dictionary<string, object> sqlParas = new Dictionary<string, object>();
                sqlParas.Add(DB.GetParamSyntax() + "EMP_NO", EmpNo);
                sqlParas.Add(DB.GetParamSyntax() + "PERIOD", Period);
                sqlParas.Add(DB.GetParamSyntax() + "CYCLE", Cycle);
                sqlParas.Add(DB.GetParamSyntax() + "EMPLIEU_ID", AdjustmentID);

                this.DeleteAnnualEncash(EmpNo, Period, Cycle, 0, bWithTrans);

                string strSQL = "INSERT INTO ANNU_ENCASHMENT (EMP_NO, PERIOD, CYCLE, EMPLIEU_ID) VALUES (" +
                    DB.GetParamSyntax() + "EMP_NO, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPLIEU_ID)";
                DB.ExecuteNonQuery(strSQL, bWithTrans, sqlParas);
            }
            catch (Exception ex)
            {
                bRet = false;
                throw new Exception(ex.Message);
            }

            return bRet;
        }

        public bool GetHiredTerminateList(string PERIOD, string QUERYALL, string IsHiredOrTerminate, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            string M = PERIOD.Substring(4, 2);
            string Y = PERIOD.Substring(0, 4);
            DateTime dFrom = new DateTime(int.Parse(Y), int.Parse(M), 1);
            DateTime dTo = dFrom.AddMonths(1).AddDays(-1);
            bool bRet = false;
            try
            {
                string strSQL1 = "SELECT Rtrim(EMPLOYEE.EMP_NO)EMP_NO, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE, " +
        "(SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC])) " +
        "FROM CODE " +
        "WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, " +
        "EMPLOYEE.HIRED_DATE, " +
        "EMPLOYEE.TERMINATION_DATE " +
 "FROM   EMPLOYEE " +
 "WHERE  EMPLOYEE.EMP_NO <> '' " + QUERYALL + @"
        AND((EMPLOYEE.HIRED_DATE >= '" + dFrom.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.HIRED_DATE <= '" + dTo.ToString("yyyy-MM-dd") + "' ))";

                string strSQL2 = "SELECT Rtrim(EMPLOYEE.EMP_NO)EMP_NO, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE, " +
        "(SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC])) " +
        "FROM CODE " +
        "WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, " +
        "EMPLOYEE.HIRED_DATE, " +
        "EMPLOYEE.TERMINATION_DATE " +
 "FROM   EMPLOYEE " +
 "WHERE  EMPLOYEE.EMP_NO <> '' " + QUERYALL + @"
        AND ((EMPLOYEE.TERMINATION_DATE >= '" + dFrom.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.TERMINATION_DATE <= '" + dTo.ToString("yyyy-MM-dd") + "' )) ";
                if (IsHiredOrTerminate == "N") bRet = DB.FillTable(strSQL1, false, ref dtEmployee, dParams);
                if (IsHiredOrTerminate == "R") bRet = DB.FillTable(strSQL2, false, ref dtEmployee, dParams);
                bRet = true;
            }
            catch (Exception ex)
            {
                string ss = ex.Message.ToString();
            }

            return bRet;
        }

        private bool GetIsValidatePayroll(string sPeriod, ref DataTable dtAllowance)
        {
            Dictionary<string, object> sqlParas = new Dictionary<string, object>();
            sqlParas.Add("YEAR", sPeriod.Substring(0, 4).Trim());

            return DB.FillTable("SELECT RTRIM(ALLOW_CODE)ALLOW_CODE FROM ALLOWNCE WHERE YEAR= " + DB.GetParamSyntax() + "YEAR AND IS_VALIDATE_PAYROLL='1'", false, ref dtAllowance, sqlParas);
        }

        public DataTable GetProcessEmployeesInYear(string QueryAll, string Year, string HideWage)
        {
            DataTable dtEmployee = new DataTable();
            string strSQL = @" SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME FROM YTDEMPL,EMPLOYEE 
 WHERE EMP_NO = YTDEMPL.EMP_CODE 
 AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD
 AND EMPLOYEE.EMP_NO<>'' " + QueryAll + (HideWage.Trim() != string.Empty ? " AND NOT (EMPLOYEE.EMP_NO <>'' " + Lorrerex.eSolution.ePayroll.EPayrollSession.WQuery + ")" : "") + @"
 AND EMPLOYEE.FUND_LEVY IN('CLASS1', 'PR') 
 GROUP BY EMP_NO,EMP_NAME";

            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            sqlParams.Add("FROMPERIOD", Year + "01");
            sqlParams.Add("TOPERIOD", Year + "12");

            try
            {
                if (!DB.FillTable(strSQL, false, ref dtEmployee, sqlParams))
                {
                    ErrMsg = DB.ErrMsg;
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }

            return dtEmployee;
        }
    }
}
