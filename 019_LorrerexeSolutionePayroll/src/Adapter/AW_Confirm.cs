/*
 * Reads and writes payroll tables for CPF reporting, long service awards, reimbursement status and
 * overtime batches. Each method builds one SQL statement and runs it through the shared DB helper
 * with a dictionary of named parameters. The CPF report method fetches summed year-to-date wage
 * rows, then fills placeholder columns row by row using calculation helpers from the rest of the
 * partial class. Award rules have their own insert, update and delete methods, while generated
 * award entries go into TABLE_REF tagged with a document name so they can be removed together.
 * Failures come back as false or null, with the database message copied into ErrMsg or sErrMsg.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
#endregion

namespace Lorrerex.eSolution.ePayroll.Adapter
{
public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
{	
    /// <summary>
    /// Returns one row per employee, period and cycle within the given employee and period ranges,
    /// limited to employees that have a CPFMAX row for YEAR. Wage and CPF columns are sums, and the
    /// zero columns are placeholders that are overwritten per row below. Null filter arguments
    /// become empty strings, so a null ToEmployee makes '' the upper bound and the range then
    /// matches no non-blank employee number.
    /// </summary>
    public DataTable GetCPFMaxReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR,
        string LOGIN_CYCLE, string COUNTRY, bool IsCpfMax)
    {
        var dtCPFMaxReport = new DataTable();
        var dtCPFMaxReportFinal = new DataTable();
        // Each summed column is the expression Query.Decrypt returns for that column under
        // EPayrollSession.IsEncrypt. ISNULL turns a missing date into '', which SQL Server reads
        // as 1900-01-01, so a blank hire, termination or last payment date prints as 01/01/1900 in
        // style 103 (dd/mm/yyyy). IS_MALAYSIA_PAYROLL falls back to 'F' when the company has no
        // profile for the given country.
        string SQL = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, YTDEMPL.CYCLE, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
 SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) +
 ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) +
 ") AS CPFOWWAGE, " + Environment.NewLine +
 " SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", EPayrollSession.IsEncrypt) +
 ") AS EMPLOYEECPF, SUM(" + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) +
 ") AS EMPLOYERCPF, " + Environment.NewLine +
 " SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) +
 @") AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=@COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO BETWEEN @FROMEMPLOYEE AND @TOEMPLOYEE 
 AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= @STARTPERIOD AND YTDEMPL.PERIOD  <= @ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = @YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,YTDEMPL.CYCLE,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";
        Dictionary<string, object> ParamList = new Dictionary<string, object>();
        ParamList.Add("COUNTRY", COUNTRY ?? string.Empty);
        ParamList.Add("FROMEMPLOYEE", FromEmployee ?? string.Empty);
        ParamList.Add("TOEMPLOYEE", ToEmployee ?? string.Empty);
        ParamList.Add("STARTPERIOD", STARTPERIOD ?? string.Empty);
        ParamList.Add("ENDPERIOD", ENDPERIOD ?? string.Empty);
        ParamList.Add("YEAR", YEAR ?? string.Empty);

        DB.FillTable(SQL, false, ref dtCPFMaxReport, ParamList);
        var rworig = dtCPFMaxReport.NewRow();
        // NEW_SALARY is written before CalculateOtherCPFMAXFields receives the same row, so that
        // call sees the new value. The eight derived columns are then copied back from the row it
        // returns. Each call gets that row's own PERIOD, while LOGIN_CYCLE and IsCpfMax are passed
        // unchanged for every row.
        for (int I = 0; dtCPFMaxReport != null && I < dtCPFMaxReport.Rows.Count; I++)
        {
            if (dtCPFMaxReport.Rows[I] != null)
            {
                dtCPFMaxReport.Rows[I]["NEW_SALARY"] = GetCPFMaxNewSalary(dtCPFMaxReport.Rows[I]);
                rworig = CalculateOtherCPFMAXFields(dtCPFMaxReport.Rows[I], dtCPFMaxReport.Rows[I]["PERIOD"].ToString(), LOGIN_CYCLE, IsCpfMax);
                dtCPFMaxReport.Rows[I]["CPFMAX"] = rworig["CPFMAX"];
                dtCPFMaxReport.Rows[I]["VARIANCE"] = rworig["VARIANCE"];
                dtCPFMaxReport.Rows[I]["CPFWAGE"] = rworig["CPFWAGE"];
                dtCPFMaxReport.Rows[I]["ADVCPFWAGE"] = rworig["ADVCPFWAGE"];
                dtCPFMaxReport.Rows[I]["YTDOWLIMIT"] = rworig["YTDOWLIMIT"];
                dtCPFMaxReport.Rows[I]["ACCUMAW"] = rworig["ACCUMAW"];
                dtCPFMaxReport.Rows[I]["YTDAW"] = rworig["YTDAW"];
                dtCPFMaxReport.Rows[I]["YTDOW"] = rworig["YTDOW"];
                // Accepting changes after each row marks the edits as unchanged, so the returned
                // table carries no pending modifications.
                dtCPFMaxReport.AcceptChanges();
            }
        }
        return dtCPFMaxReport;
    }

    /// <summary>
    /// Overwrites ACTUAL_AW_PAID for the YTDEMPL record keyed by employee, period and cycle. On
    /// failure the database message is copied into sErrMsg and false is returned.
    /// </summary>
    public bool UpdateActualPaid(string EmpNo, string Period, string Cycle, decimal ActualAwPaid)
    {
        string strSQL = "UPDATE YTDEMPL SET ACTUAL_AW_PAID=@ACTUAL_AW_PAID WHERE EMP_CODE=@EMPCODE AND PERIOD =@PERIOD AND CYCLE = @CYCLE";
        Dictionary<string, object> ParamList = new Dictionary<string, object>();
        ParamList.Add("PERIOD", Period);
        ParamList.Add("CYCLE", Cycle);
        ParamList.Add("EMPCODE", EmpNo);
        ParamList.Add("ACTUAL_AW_PAID", ActualAwPaid);
        if (!DB.ExecuteNonQuery(strSQL, false, ParamList))
        {
            this.sErrMsg = DB.ErrMsg;
            return false;
        }
        return true;
    }
    #region LongServiceAward Table
    /// <summary>
    /// Fills dataTable with every LongServiceAward row, or returns false with the database message
    /// in ErrMsg.
    /// </summary>
    public bool GetLongServiceAward(ref DataTable dataTable)
    {
        bool status = true;
        string sQLString = "select * from LongServiceAward";
        if (!DB.FillTable(sQLString, TRANSACTIONS, ref dataTable))
        {
            ErrMsg = DB.ErrMsg;
            status = false;
        }
        return status;
    }

    /// <summary>
    /// Adds one award rule made of length of service, factor and amount, and returns false with
    /// ErrMsg set when the insert fails.
    /// </summary>
    public bool InsertLongServiceAward(decimal LengthOfService, decimal Factor, decimal Amount)
    {
        bool status = true;
        try
        {

            Dictionary<string, object> ParamList = new Dictionary<string, object>();
            ParamList.Add(DB.GetParamSyntax() + "LOS", LengthOfService);
            ParamList.Add(DB.GetParamSyntax() + "FACTOR", Factor);
            ParamList.Add(DB.GetParamSyntax() + "AMOUNT", Amount);
            string sQLString = "INSERT INTO LongServiceAward (LOS, FACTOR, AMOUNT) VALUES (" + DB.GetParamSyntax() + "LOS, " + DB.GetParamSyntax() + "FACTOR, " + DB.GetParamSyntax() + "AMOUNT)";
            if (!DB.ExecuteNonQuery(sQLString, TRANSACTIONS, ParamList))
            {
                ErrMsg = DB.ErrMsg;
                status = false;
            }
        }
        catch (Exception ex)
        {
            status = false;
            // Any exception is rethrown as a plain Exception carrying only the original message,
            // so callers cannot catch it by its original type, and the false set just above is
            // never returned.
            throw new Exception(ex.Message);
        }
        return status;
    }

    /// <summary>
    /// Rewrites all three values of the award row with the given ID and returns the helper's result
    /// directly, without copying any message into ErrMsg.
    /// </summary>
    public bool UpdateLongServiceAward(int ID, decimal LengthOfService, decimal Factor, decimal Amount)
    {
        Dictionary<string, object> ParamList = new Dictionary<string, object>();
        ParamList.Add(DB.GetParamSyntax() + "ID", ID);
        ParamList.Add(DB.GetParamSyntax() + "LOS", LengthOfService);
        ParamList.Add(DB.GetParamSyntax() + "FACTOR", Factor);
        ParamList.Add(DB.GetParamSyntax() + "AMOUNT", Amount);
        return DB.ExecuteNonQuery("UPDATE LongServiceAward SET LOS=" + DB.GetParamSyntax() + "LOS, FACTOR=" + DB.GetParamSyntax() + "FACTOR,AMOUNT=" + DB.GetParamSyntax() + "AMOUNT WHERE ID= " + DB.GetParamSyntax() + "ID ", TRANSACTIONS, ParamList);
    }

    /// <summary>
    /// Removes the award row with the given ID, returning the helper's result unchanged, the same
    /// way the update does.
    /// </summary>
    public bool DeleteLongServiceAward(int ID)
    {
        Dictionary<string, object> ParamList = new Dictionary<string, object>();
        ParamList.Add(DB.GetParamSyntax() + "ID", ID);
        return DB.ExecuteNonQuery("DELETE FROM LongServiceAward  WHERE ID= " + DB.GetParamSyntax() + "ID ", TRANSACTIONS, ParamList);
    }

    /// <summary>
    /// Removes every TABLE_REF row tagged with DocName, which clears all entries written by
    /// InsertTableRefFromLongServiceAward under that document name.
    /// </summary>
    public bool DeleteTableRefByDocName(string DocName)
    {
        Dictionary<string, object> ParamList = new Dictionary<string, object>();
        ParamList.Add(DB.GetParamSyntax() + "DOCNAME", DocName);
        return DB.ExecuteNonQuery("DELETE FROM TABLE_REF  WHERE DOCNAME= " + DB.GetParamSyntax() + "DOCNAME ", TRANSACTIONS, ParamList);
    }

    /// <summary>
    /// Query is appended verbatim after the non-blank EMP_NO condition, so it must begin with a
    /// continuation such as AND or ORDER BY; an empty string returns every employee with an
    /// employee number.
    /// </summary>
    public bool GetAllEmployee(string Query, ref DataTable dt)
    {
        string sql = "SELECT EMP_NO,EMP_NAME,HIRED_DATE,ORI_HIRED_DATE,DEPARTMENT_CODE,COST_CENTRE_CODE FROM EMPLOYEE WHERE EMP_NO<> ''" + Query;
        return DB.FillTable(sql, TRANSACTIONS, ref dt);
    }

    /// <summary>
    /// Writes one TABLE_REF row from obj, taking the employee number from obj.Employee.No and the
    /// period from obj.Period.Value.
    /// </summary>
    public bool InsertTableRefFromLongServiceAward(TableRef obj)
    {


        string sql = @"INSERT INTO TABLE_REF ([USERID],[Field],[Value_EE],[Frequency],[Emp_No],[Period],[Cycle],[Table_Name],[Rate],[Curr_code],[RateType],[TempType],[DOCNAME]) Values(@USERID,@Field,@Value_EE,@Frequency,@Emp_No,@Period,@Cycle,@TableName, @Rate, @CurrCode, @RateType, @TempType,@DocName) ";


        Dictionary<string, object> parm = new Dictionary<string, object>
        {
            { DB.ParamSyntax + "USERID", obj.UserID },
            { DB.ParamSyntax + "Field", obj.Field },
            { DB.ParamSyntax + "Value_EE", obj.ValueEE },
            { DB.ParamSyntax + "Frequency", obj.Frequency },
            { DB.ParamSyntax + "Emp_No", obj.Employee.No },
            { DB.ParamSyntax + "Period", obj.Period.Value },
            { DB.ParamSyntax + "Cycle", obj.Cycle },
            { DB.ParamSyntax + "TableName", obj.TableName },
            { DB.ParamSyntax + "Rate", obj.Rate },
            { DB.ParamSyntax + "CurrCode", obj.CurrCode },
            { DB.ParamSyntax + "RateType", obj.RateType },
            { DB.ParamSyntax + "TempType", obj.TempType },
            { DB.ParamSyntax + "DocName", obj.DocName }
        };
        try
        {
            DB.ExecuteNonQuery(sql, TRANSACTIONS, parm);
            // Success is judged by DB.ErrMsg being blank after the call, not by the return value
            // of ExecuteNonQuery.
            if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
            {

                return false;
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            parm = null;
        }
        return true;
    }

    /// <summary>
    /// Adds one row to dtReport for each ALLOW transaction with paycode AllowCode in the given
    /// period and cycle for an employee listed in dtEmpNo. dtReport must already have EMP_NO and
    /// AMOUNT columns. An employee without such a transaction gets no row, and one with several
    /// gets several.
    /// </summary>
    public bool GetLongServiceAwardReportData(DataTable dtEmpNo, ref DataTable dtReport, string Period, string Cycle, string AllowCode)
    {
        // Builds the inside of the IN list by trimming each number, doubling its single quotes and
        // joining the numbers with ','. For example, A1 and O'B give A1','O''B, which the quotes
        // around it in the SQL turn into 'A1','O''B'. An empty dtEmpNo gives IN (''), which
        // matches only blank EMPCODE values.
        string lstEmp = string.Join("','", dtEmpNo.AsEnumerable()
                                    .Select(x => x.Field<string>("EMP_NO")
                                                .ToString().Trim().Replace("'", "''")).ToArray());

        string sql = @"SELECT EMPCODE,AMT_EE FROM P_HTRX WHERE EMPCODE IN ('" + lstEmp + @"') AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND PAYCODE = @PAYCODE AND TRANSTYPE = 'ALLOW'";
        DataTable dtAmount = new DataTable();
        Dictionary<string, object> p = new Dictionary<string, object>();
        p.Add("PERIOD", Period);
        p.Add("CYCLE", Cycle);
        p.Add("PAYCODE", AllowCode);
        try
        {
            if (!DB.FillTable(sql, false, ref dtAmount, p))
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }

            if (dtAmount != null && dtAmount.Rows.Count > 0)
            {
                foreach (DataRow drAmt in dtAmount.Rows)
                {
                    DataRow dr = dtReport.NewRow();
                    dr["EMP_NO"] = drAmt["EMPCODE"].ToString().Trim();
                    dr["AMOUNT"] = drAmt["AMT_EE"];
                    dtReport.Rows.Add(dr);
                }
            }

        }
        catch (Exception ex)
        {
            // An exception is only recorded in ErrMsg and the method still returns true, so
            // callers have to check ErrMsg as well as the result.
            ErrMsg = ex.Message;
        }

        return true;

    }

    /// <summary>
    /// True only when the query succeeds and CPFNEW2 holds at least one row for YEAR; a failed
    /// query also yields false.
    /// </summary>
    public bool IsValidCPFTable(string YEAR)
    {
        int countData = 0;
        Dictionary<string, object> ParamList = new Dictionary<string, object>();
        ParamList.Add("YEAR", YEAR);
        bool success = DB.ExecuteScalar("SELECT COUNT(*) FROM CPFNEW2 WHERE  YEAR= " + DB.GetParamSyntax() + "YEAR ", false, ref countData, ParamList);
        if (success)
        {
            return (countData > 0) ? true : false;
        }
        return false;
    }

    /// <summary>
    /// Inside the caller's transaction, sets Status, PayPeriod and PayCycle on every reimbursement
    /// of the employee whose status is currently 'Paid'. Once Status is set to anything other than
    /// 'Paid', repeating the call for the same employee finds no rows to change.
    /// </summary>
    public bool UpdateReimbursementStatus(string PayPeriod, string PayCycle, string Status, string EmployeeId, IDbTransaction dbTransaction)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add(DB.GetParamSyntax() + "EmpNo", EmployeeId);
        param.Add(DB.GetParamSyntax() + "PayPeriod", PayPeriod);
        param.Add(DB.GetParamSyntax() + "PayCycle", PayCycle);
        param.Add(DB.GetParamSyntax() + "Status", Status);
        string strSQL = "UPDATE ReimbursementList SET Status=" + DB.GetParamSyntax() + "Status, PayPeriod=" + DB.GetParamSyntax() + "PayPeriod, PayCycle=" + DB.GetParamSyntax() + "PayCycle WHERE EmpNo= " + DB.GetParamSyntax() + "EmpNo AND Status='Paid'";
        return DB.ExecuteNonQuery(strSQL, dbTransaction, param);
    }

    /// <summary>
    /// Summarises OTDATA for one period and cycle as one row per BATCHNO, with its record count and
    /// its distinct employee count. QueryString is appended verbatim to the WHERE clause, so it
    /// must begin with AND or a similar continuation. On failure it returns null and copies the
    /// message from DbConn.ErrMsg, although the query itself runs through DB.
    /// </summary>
    public DataTable LoadOTDataGroupByBatch(string Period, string Cycle, string QueryString)
    {
        DataTable dt = new DataTable();
        string strSQL = @"	SELECT 
     BATCHNO,  
     COUNT(*) AS TOTAL_RECORD_COUNT, 
     COUNT(DISTINCT OTDATA.EMP_NO) AS EMP_COUNT 
 FROM 
     OTDATA, EMPLOYEE 
 WHERE 
     PERIOD = @PERIOD 
     AND CYCLE = @CYCLE 
     AND EMPLOYEE.EMP_NO = OTDATA.EMP_NO 
     AND EMPLOYEE.EMP_NO <> '' " + QueryString + @"
 GROUP BY 
     BATCHNO ";
        Dictionary<string, object> parm = new Dictionary<string, object>();
        parm.Add("PERIOD", Period);
        parm.Add("CYCLE", Cycle);
        bool result = DB.FillTable(strSQL, false, ref dt, parm);
        if (!result)
        {
            this.sErrMsg = this.DbConn.ErrMsg;
            return null;
        }
        return dt;
    }

    /// <summary>
    /// Lists each OTDATA employee for the period and cycle once, because grouping by EMP_NO
    /// collapses that employee's multiple entries. Filtering and failure handling match
    /// LoadOTDataGroupByBatch.
    /// </summary>
    public DataTable LoadAllOTEmployee(string Period, string Cycle, string QueryString)
    {
        DataTable dt = new DataTable();
        string strSQL = @"	SELECT EMPLOYEE.EMP_NO 
 FROM 
     OTDATA, EMPLOYEE 
 WHERE 
     OTDATA.PERIOD = @PERIOD 
     AND OTDATA.CYCLE = @CYCLE 
     AND EMPLOYEE.EMP_NO = OTDATA.EMP_NO 
     AND EMPLOYEE.EMP_NO <> '' " + QueryString + @"
 GROUP BY 
     EMPLOYEE.EMP_NO ";
        Dictionary<string, object> parm = new Dictionary<string, object>();
        parm.Add("PERIOD", Period);
        parm.Add("CYCLE", Cycle);
        bool result = DB.FillTable(strSQL, true, ref dt, parm);
        if (!result)
        {
            this.sErrMsg = this.DbConn.ErrMsg;
            return null;
        }
        return dt;
    }

    /// <summary>
    /// Gives the same summary over OT_OTDATA but groups by PERIOD, aliased as BATCHNO so the
    /// columns match LoadOTDataGroupByBatch. Because the filter fixes PERIOD to one value, the
    /// result has at most one row.
    /// </summary>
    public DataTable LoadOTEntryGroupByPeriod(string Period, string Cycle, string QueryString)
    {
        DataTable dt = new DataTable();
        string strSQL = @"	SELECT 
     PERIOD as BATCHNO,  
     COUNT(*) AS TOTAL_RECORD_COUNT, 
     COUNT(DISTINCT OT_OTDATA.EMP_NO) AS EMP_COUNT 
 FROM 
     OT_OTDATA, EMPLOYEE 
 WHERE 
     PERIOD = @PERIOD 
     AND CYCLE = @CYCLE 
     AND EMPLOYEE.EMP_NO = OT_OTDATA.EMP_NO 
     AND EMPLOYEE.EMP_NO <> '' " + QueryString + @"
 GROUP BY 
     PERIOD ";
        Dictionary<string, object> parm = new Dictionary<string, object>();
        parm.Add("PERIOD", Period);
        parm.Add("CYCLE", Cycle);
        bool result = DB.FillTable(strSQL, false, ref dt, parm);
        if (!result)
        {
            this.sErrMsg = this.DbConn.ErrMsg;
            return null;
        }
        return dt;
    }
    #endregion
}

/// <summary>
/// Holds a page number and an id counter, with page_id and the pageId property both starting at 1.
/// </summary>
public class PdfPage
{
    int page_id = 1;
    int nextId = 1;
    int new_num_pid = 1;

    public PdfPage()
    {
    }

    /// <summary>
    /// nextId is recomputed from new_num_pid, which nothing in this class changes, so every call
    /// returns 1 + 3 = 4.
    /// </summary>
    public int GetNextId()
    {
        nextId = new_num_pid + 3;
        return nextId;
    }

    public int pageId
    {
        get
        {
            return page_id;
        }
        set
        {
            this.page_id = value;
        }
    }
}
}
