using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        /// <summary>
        /// Builds the GL dataset for one run (IGLBAL.Fulltime_GLProcess). GARVOVAN, CBTL and DMES take the performance
        /// process, whose working tables the page's performance adapter then reworks; every other client gets the
        /// journal lines of MainGLProcess ("Result"). A GLERRORLOG table with this run's entries is added; a failure is
        /// logged and rethrown, as in the performance process.
        /// </summary>
        public DataSet Fulltime_GLProcess(GL GLObj, ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessToken accesstoken)
        {
            if (GLObj.CODE == "GARVOVAN" || GLObj.CODE == "CBTL" || GLObj.CODE == "DMES")
                return Fulltime_GLProcess_Performance(GLObj, reportUtil, period, cycle, query, accesstoken);

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            GlparaDAL glparaDAL = new GlparaDAL();
            DataSet dsGLReport = new DataSet();
            DbConnect newDbConn = new DbConnect();
            String EMPCODE = string.Empty;
            bool CreateSQLConn = false;
            try
            {
                if (zo == null)
                {
                    CreateSQLConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                zo.Timeout = 0;
                glErrorLogDAL.GLErrorLog_Delete(zo);

                if (GLObj.GLReportFormat == "excel")
                    CreateHeaderTable_GBExcel(GLObj, ref dsGLReport, zo);
                RenderGLParamData(ref GLObj, accesstoken);
                DataTable dtResult = CreateTable(GLObj);
                // The journal lines are sorted by the page's order (the GARVILIO page's COMPANY, DEPARTMENT), which only
                // some ledgers' tables carry.
                foreach (string column in new[] { "COMPANY", "DEPARTMENT" })
                    if (!dtResult.Columns.Contains(column)) dtResult.Columns.Add(column, typeof(string));

                DataTable dtEmp = employeeDAL.getGL_Employee(reportUtil, period, cycle, query, zo);
                DataTable dtTransaction = pHtrxDAL.getGL_Transaction(period, cycle, reportUtil, query, zo);
                EMPSERV(GLObj, reportUtil, period, zo);
                if (dtTransaction.Select("PAYCODE='BONUSV'").Length == 0)
                    GLObj.BONUSV = "BONU";
                this.dtGLHeader = new GlheadernewDAL().GLHeaderNew_GetAll(GLObj, zo);
                // The pay codes' GL identifiers, which the posting-key swap of each line reads (as the performance process loads them).
                dtAllowanceForSwap = new AllowanceBAL().GetFieldValues(new System.Collections.Generic.List<string> { "GL_IDENTIFIER", "ALLOW_CODE" }, new System.Collections.Generic.Dictionary<string, object> { { "YEAR", period.Year } }, accesstoken);
                if ((dtEmp == null || dtEmp.Rows.Count == 0))
                    throw new Exception("No Payroll Transaction Found.");

                // The employees' free fields (GB takes its free field from CHAR1).
                ReportUtility empList = new ReportUtility();
                empList.EmpNo = string.Join("','", dtEmp.Rows.Cast<DataRow>().Select(r => r["EMP_CODE"].ToString().Trim()));
                DataTable dtFreeField = new EmpMiscDAL().GetGL_FreeFieldByColumnName(empList, "CHAR1", zo);

                MainGLProcess(ref dsGLReport, dtResult, ref EMPCODE, GLObj, reportUtil, period, cycle, query, dtEmp, dtTransaction, dtFreeField, glErrorLogDAL, pHtrxDAL, glparaDAL, accesstoken, newDbConn);

                DataTable dtGLErrorLog = glErrorLogDAL.GLErrorLogReport_GetAll(zo);
                dtGLErrorLog.TableName = "GLERRORLOG";
                dsGLReport.Tables.Add(dtGLErrorLog);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("No Payroll Transaction Found.") || ex.Message.Contains("No Data Generated."))
                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "" + ex.Message;
                else
                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE NO :" + EMPCODE + "\r\n" + ex.Message;
                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                throw;
            }
            finally
            {
                if (CreateSQLConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return dsGLReport;
        }
    }
}
