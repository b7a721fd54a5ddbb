/*
 * Serves script-callable web methods that move pay data between the browser and the payroll
 * back-end service client. Most methods pass the caller's access token straight through to
 * WebBlock helpers or to a new PhtrxBALClient. The export and pivot-table methods share one path:
 * they rebuild the sign-in cycle and periods from LoginSession and look up a report utility and
 * query by keys held in the session. They then fetch a DataSet and either render it to Excel bytes
 * or flatten its first table into an ArrayList. Every method enables session state, so the Session
 * and EPayrollSession values set by earlier requests must already be present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Security.Principal;
using System.Web;
using System.Web.Services;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.WebUtil;

/// <summary>
/// Summary description for EPayroll
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.ComponentModel.ToolboxItem(false)]
[System.Web.Script.Services.ScriptService]
public partial class EPayroll : System.Web.Services.WebService
{
    public EPayroll()
    {
    }

    // The sign-in's cycle and period (its LoginToken), which the pay data entry works on.
    private static Lorrerex.eSolution.ePayroll.BO.Cycle SignInCycle => new Lorrerex.eSolution.ePayroll.BO.Cycle { sCycle = LoginSession.Cycle };
    /// <summary>
    /// Both elements carry the same LoginSession.Period. Each access builds a new array with new
    /// Period objects, so a caller can change what it receives without touching other calls.
    /// </summary>
    private static Lorrerex.eSolution.ePayroll.BO.Period[] SignInPeriods => new[] { new Lorrerex.eSolution.ePayroll.BO.Period { Value = LoginSession.Period }, new Lorrerex.eSolution.ePayroll.BO.Period { Value = LoginSession.Period } };
    #region Download Data
    /// <summary>
    /// Builds the same DataSet as PV_GetPivotTableValue but returns it as workbook bytes. The
    /// result stays null if any step throws, so a null return means the export did not complete.
    /// </summary>
    [WebMethod(EnableSession=true)]
    public byte[] Export_DownloadExcel(int id, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken)
    {
        byte[] bytes = null;
        try
        {
            // A new service client is created for each call, so no client is shared between
            // requests.
            Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bal = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();
            Lorrerex.eSolution.ePayroll.BO.Cycle Cycle = SignInCycle;
            Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil = null;
            Lorrerex.eSolution.ePayroll.BO.Query query = null;

            // The report utility key is read from Session["OUT_REPORT_UTIL_PK"], which an earlier
            // request must have stored.
            reportUtil = (Lorrerex.eSolution.ePayroll.BO.ReportUtility)WebBlock.ReportUtilityGetByPk(Convert.ToString(Session["OUT_REPORT_UTIL_PK"]), Accesstoken);
            query = (Lorrerex.eSolution.ePayroll.BO.Query)WebBlock.QueryGetByPk(EPayrollSession.QueryID, Accesstoken);

            System.Data.DataSet ds = bal.GetPivotTableValue(Cycle, reportUtil, query, SignInPeriods, Accesstoken);

            ds.DataSetName = "Report";

            // The template path is resolved against the application root returned by MapPath("~"),
            // and the data goes into the sheet named ReportSheet.
            bytes = DBUtil.ExportExcel(ds, true, "/ePayroll/Template/ExcelReport.xls", HttpContext.Current.Server.MapPath("~"), "ReportSheet");
        }
        catch (Exception ex)
        {

        }
        return bytes;
    }

    [WebMethod(EnableSession = true)]
    public byte[] Export_DownloadExcelDataEntry(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken)
    {
        byte[] bytes = null;
        try
        {
            Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bal = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();
            Lorrerex.eSolution.ePayroll.BO.Query query = null;

            query = (Lorrerex.eSolution.ePayroll.BO.Query)WebBlock.QueryGetByPk(EPayrollSession.QueryID, Accesstoken);

            // Unlike the report export, this passes an empty ReportUtility instead of one looked
            // up from the session, so only the saved query and the sign-in cycle and periods shape
            // the data.
            System.Data.DataSet ds = bal.GetPivotTableValue(SignInCycle, new Lorrerex.eSolution.ePayroll.BO.ReportUtility(), query, SignInPeriods, Accesstoken);
            ds.DataSetName = "Report";

            bytes = DBUtil.ExportExcel(ds, true, "/ePayroll/Template/ExcelReport.xls", HttpContext.Current.Server.MapPath("~"), "ReportSheet");
        }
        catch (Exception ex)
        {

        }
        return bytes;
    }
    #endregion

    #region PivotTableCommon
    /// <summary>
    /// These three loaders hand the client-supplied report utility to WebBlock;
    /// ED_LoadEarnDeduction maps to WebBlock's combined allowance-and-deduction loader.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public Object ED_LoadAllowance(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil)
    {
        return WebBlock.ED_LoadAllowance(reportUtil, Accesstoken);
    }

    [WebMethod(EnableSession = true)]
    public Object ED_LoadDeduction(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil)
    {
        return WebBlock.ED_LoadDeduction(reportUtil, Accesstoken);
    }

    [WebMethod(EnableSession = true)]
    public Object ED_LoadEarnDeduction(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil)
    {
        return WebBlock.ED_LoadAllowanceDeduction(reportUtil, Accesstoken);
    }

    /// <summary>
    /// These four per-employee loaders differ only in which WebBlock method they call; cycle,
    /// employee, period and isCycle pass through unchanged.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public Object ED_loadAW(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, String cycle, string emp_no, string period, bool isCycle)
    {
        return WebBlock.ED_loadAW(cycle, emp_no, period, Accesstoken, isCycle);
    }

    [WebMethod(EnableSession = true)]
    public Object ED_loadDE(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, String cycle, string emp_no, string period, bool isCycle)
    {
        return WebBlock.ED_loadDE(cycle, emp_no, period, Accesstoken, isCycle);
    }

    [WebMethod(EnableSession = true)]
    public Object ED_loadOT(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, String cycle, string emp_no, string period, bool isCycle)
    {
        return WebBlock.ED_loadOT(cycle, emp_no, period, Accesstoken, isCycle);
    }

    [WebMethod(EnableSession = true)]
    public Object ED_loadTRX(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, String cycle, string emp_no, string period, bool isCycle)
    {
        return WebBlock.ED_loadTRX(cycle, emp_no, period, Accesstoken, isCycle);
    }

    [WebMethod(EnableSession = true)]
    public Boolean ED_LoadUpdate(String Data, String Type, String PayCode, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, String cycle, string emp_no, string period, bool isCycle)
    {
        // Stays false unless WebBlock reports success, and an exception from the update also
        // leaves it false.
        Boolean anySuccess = false;
        // The cast yields null when the session has no job id, and that null is passed on to the
        // update.
        string JobID = (string)Session[ePayrollConstantVariables.jobIdSessionKey];

        // Turns each backslash-quote pair into a plain quote, so {\"a\":1} becomes {"a":1}. This
        // runs before the try block, so a null Data throws to the caller.
        Data = Data.Replace("\\\"", "\"");
        try
        {
            anySuccess = WebBlock.ED_LoadUpdate(Data, Type, PayCode, Accesstoken, JobID, cycle, emp_no, period, isCycle);
        }
        catch (Exception ex)
        {

        }
       
        
        return anySuccess;
    }
    #endregion
    #region Pivot Data
    [WebMethod(EnableSession = true)]
    public Object PV_GetAWDetail(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, String emp_no, String period, String cycle, String code)
    {
        Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bal = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();
        var lstAW = bal.RetrieveAWData(emp_no, period, cycle, code, Accesstoken);

        // Reads the first row of the result's third table: column 0 is cast to int and chooses the
        // branch, and column 1 becomes RowSeq. The cast throws unless the value is a boxed int.
        var awData = lstAW.Tables[2].Rows[0].ItemArray[0];
        DataTable dt = new DataTable();
        dt.Columns.Add("Amount");
        dt.Columns.Add("RowSeq");
        DataRow dr = dt.NewRow();
        // If column 0 holds 250, Amount is 250. If it holds 0 or less, that value is sent as the
        // code to RetrieveDEData, and the amount comes from the first row of that result's third
        // table.
        if ((int)awData > 0)
        {
            dr["Amount"] = awData;
        }
        else
        {
            Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bAL = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();
            var byBBFData = bAL.RetrieveDEData(emp_no, period, cycle, Convert.ToString(awData), Accesstoken);

            // When that second lookup has no rows, Amount stays DBNull in the returned row.
            if (byBBFData != null && byBBFData.Tables.Count > 0 && byBBFData.Tables[2].Rows.Count > 0)
            {
                dr["Amount"] = (int)byBBFData.Tables[2].Rows[0].ItemArray[0];
            }
        }

        dr["RowSeq"] = lstAW.Tables[2].Rows[0].ItemArray[1];
        dt.Rows.Add(dr);
        lstAW.Tables.Add(dt);
        // The client receives only the one-row table holding Amount and RowSeq.
        return WebBlock.DataTable2ArrayList(dt);
    }

    [WebMethod(EnableSession = true)]
    public Object PV_GetDeductionCount(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, Object obj)
    {
        Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bal = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();
        // obj arrives as an ArrayList of positional arguments: indexes 0, 1 and 3 are converted to
        // strings and index 2 to a bool, in the order RetrieveDeductionCount takes them.
        var lstParam = (ArrayList)obj;
        Lorrerex.eSolution.ePayroll.BO.Query query = (Lorrerex.eSolution.ePayroll.BO.Query)WebBlock.QueryGetByPk(EPayrollSession.QueryID, Accesstoken);
        return WebBlock.DataTable2ArrayList(bal.RetrieveDeductionCount(Convert.ToString(lstParam[0]), Convert.ToString(lstParam[1]), Convert.ToBoolean(lstParam[2]), Convert.ToString(lstParam[3]), Accesstoken, query).Tables[0]);
    }

    [WebMethod(EnableSession = true)]
    public Object PV_GetAllowanceCount(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, Object obj)
    {
        Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bal = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();
        // Here indexes 0 to 2 are converted to strings and index 3 to a bool.
        var lstParam = (ArrayList)obj;
        Lorrerex.eSolution.ePayroll.BO.Query query = (Lorrerex.eSolution.ePayroll.BO.Query)WebBlock.QueryGetByPk(EPayrollSession.QueryID, Accesstoken);
        // isMultiCurrency is true exactly when CmpyCtryFK returns null for the saved query.
        bool isMultiCurrency = WebBlock.CmpyCtryFK(query) == null;
        return WebBlock.DataTable2ArrayList(bal.RetrieveAllowanceCount(Convert.ToString(lstParam[0]), Convert.ToString(lstParam[1]), Convert.ToString(lstParam[2]), Convert.ToBoolean(lstParam[3]), Accesstoken, query, isMultiCurrency).Tables[0]);
    }

    [WebMethod(EnableSession = true)]
    public Object PV_GetPivotTableValue(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, Object[] obj)
    {
        Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bal = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();

        Lorrerex.eSolution.ePayroll.BO.Cycle Cycle = SignInCycle;
        Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil = null;
        Lorrerex.eSolution.ePayroll.BO.Query query = null;

        // The lookups match Export_DownloadExcel, so the grid and its Excel download show the same
        // data.
        reportUtil = (Lorrerex.eSolution.ePayroll.BO.ReportUtility)WebBlock.ReportUtilityGetByPk(Convert.ToString(Session["OUT_REPORT_UTIL_PK"]), Accesstoken);
        query = (Lorrerex.eSolution.ePayroll.BO.Query)WebBlock.QueryGetByPk(EPayrollSession.QueryID, Accesstoken);

        Lorrerex.eSolution.ePayroll.BO.Period[] PayrollPeriod = SignInPeriods;

        DataSet ds = bal.GetPivotTableValue(Cycle, reportUtil, query, PayrollPeriod, Accesstoken);
        
        // The flag is set only after the fetch returns; if the service call throws, the session is
        // left unchanged.
        Session["PROCEED_WARNING_INFO"] = "Y";
        // Only the first table of the result is returned, flattened to an ArrayList.
        return WebBlock.DataTable2ArrayList(ds.Tables[0]);
    }

    [WebMethod(EnableSession = true)]
    public object GetCpfReferenceByEmpCode(Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
    {
        // Unlike the other methods, this takes a database access token and a free-form parameter
        // dictionary, both passed unchanged to the service, and flattens the returned table
        // directly.
        Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient bal = new Lorrerex.eSolution.ePayroll.PhtrxService.PhtrxBALClient();
        return WebBlock.DataTable2ArrayList(bal.GetCpfReferenceByEmpCode(param, accessTokenDB));
    }
    #endregion

    #region Single Payroll
    [WebMethod(EnableSession = true)]
    public Object ED_LoadPeriod(Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, String CYCLE, String emp_no)
    {
        // WebBlock takes cycle and employee first and the token last, so the argument order
        // differs from this method's signature.
        return WebBlock.ED_LoadPeriod(CYCLE, emp_no, Accesstoken);
    }
    #endregion
}
