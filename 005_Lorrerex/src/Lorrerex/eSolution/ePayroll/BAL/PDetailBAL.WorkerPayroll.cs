/*
 * Deletes, clears and reads worker payroll import data for a period and cycle, and turns imported
 * rows into job costing records. Most public methods build a DbToken from the access token and
 * open a connection in the shared zo field. They pass zo to every DAL call, then close it and set
 * it to null in finally; LoadDocumentAndPeriodAndCycleByUserIDAndDocName instead reuses zo when it
 * is already open. The delete methods write an Audit row on the same connection after the data
 * change. ProcessJobCostingInterface works on a connection from its caller: it checks allowance
 * columns, loads period lookups once, then calls JobCostingImport and JobCostingProcess for each
 * import row and gathers their messages into msg.
 */
using System;
using System.Linq;
using ObjectLayer.BO;
using Lorrerex.eSolution.Class;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using System.Web.UI;
using System.Globalization;
using FlexCel.Render;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.WebUtil;
using Microsoft.SqlServer.Server;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.PayrollCore;
using System.Dynamic;

namespace Lorrerex.eSolution.ePayroll.BAL
{
  public partial class PDetailBAL : BaseBAL, IPDetailBAL
  {
    /// <summary>
    /// Deletes master rows first, then table references, then writes the audit row. Any exception
    /// jumps past the remaining steps, so the audit row is only written when both deletes returned
    /// normally. EmpNoList goes to both DAL calls unchanged.
    /// </summary>
    public void DeleteWorkerPayrollMasterByPeriodAndCycle(String EmpNoList, string Period, string Cycle, AccessToken accesstoken)
    {
      Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
      try
      {
        // zo is a field of the class, so this connection is the one every DAL call below receives;
        // finally resets it to null so the next call opens its own.
        this.zo = new Lorrerex.DbUtil.DbConnect();
        this.zo.OpenConnection(dbtoken);
        WorkerPayrollImportDAL dal = new WorkerPayrollImportDAL();
        TableRefDAL tDAL = new TableRefDAL();
        // The master object only carries the filter values (period, cycle, employee list) for the
        // DAL delete.
        WorkerPayrollMaster obj = new WorkerPayrollMaster();
        obj.Period.Value = Period;
        obj.Cycle.Code = Cycle;
        obj.EmpNo = EmpNoList;

        dal.DeleteWorkerPayrollMaster(obj, zo);
        tDAL.DeleteTableRefByEmpNo(EmpNoList, Period, Cycle, zo);

        AuditDAL dalAd = new AuditDAL();
        Audit obj1 = new Audit();
        obj1.NewValue = "";
        obj1.OldValue = "";
        obj1.Description = "Delete Worker Payroll, Delete Table Ref.";
        obj1.Otherdesciption = "";
        obj1.Operation = "DELETE";
        obj1.TranStamp = System.DateTime.Now;
        obj1.User.UserID = accesstoken.User.UserID;
        obj1.Period.Value = Period;
        obj1.Cycle.Code = Cycle;
        obj1.TableName = "WorkersPayImportMaster";

        dalAd.Insert(obj1, zo);
      }
      catch (Exception ex)
      {
        // Rethrows a plain Exception with the original message; the finally block still closes the
        // connection.
        throw new Exception(ex.Message);
      }
      finally
      {
        if (this.zo != null)
        {
          this.zo.CloseConnection();
          this.zo = null;
        }
      }
    }

    /// <summary>
    /// Removes the table references tied to UserID and then updates the matching master rows. The
    /// update receives ImportStatus "C" and the list of employee numbers found for that user,
    /// period and cycle.
    /// </summary>
    public void DeleteTableRef(String UserID, string Period, string Cycle, AccessToken accesstoken)
    {
      Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
      try
      {
        this.zo = new Lorrerex.DbUtil.DbConnect();
        this.zo.OpenConnection(dbtoken);
        TableRefDAL dal = new TableRefDAL();
        WorkerPayrollImportDAL wDAL = new WorkerPayrollImportDAL();
        WorkerPayrollMaster obj = new WorkerPayrollMaster();
        obj.Period.Value = Period;
        obj.Cycle.Code = Cycle;
        obj.EmpNo = UserID;
        obj.ImportStatus = "C";
        // The employee numbers are read before DeleteTableRefByWorkerPayroll runs, and the update
        // further down uses that earlier list.
        DataTable dt = dal.GetEmpNo(UserID, Period, Cycle, zo);
        dal.DeleteTableRefByWorkerPayroll(UserID, Period, Cycle, zo);
        String EMPNOList = String.Empty;

        if (dt != null && dt.Rows.Count > 0)
        {
          for (int i = 0; i < dt.Rows.Count; i++)
          {
            // Each value is trimmed, its single quotes are doubled, and "','" is appended. For
            // rows "A1" and "B'2" this gives A1','B''2',' and the Substring below cuts the last
            // three characters to leave A1','B''2, with no outer quotes.
            EMPNOList = EMPNOList + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "','";
          }
          if (!string.IsNullOrEmpty(EMPNOList))
          {
            EMPNOList = EMPNOList.Substring(0, EMPNOList.Length - 3);
          }
        }
        // Replaces the UserID set above. When GetEmpNo returns no rows, the update is still called
        // with an empty EmpNo.
        obj.EmpNo = EMPNOList;
        wDAL.UpdateWorkerPayrollMasterAllEmpNo(obj, zo);

        AuditDAL dalAd = new AuditDAL();
        Audit obj1 = new Audit();
        obj1.NewValue = "";
        obj1.OldValue = "";
        obj1.Description = "Clear Table Ref from Worker Payroll";
        obj1.Otherdesciption = "";
        obj1.Operation = "DELETE";
        obj1.TranStamp = System.DateTime.Now;
        obj1.User.UserID = accesstoken.User.UserID;
        obj1.Period.Value = Period;
        obj1.Cycle.Code = Cycle;
        obj1.TableName = "WorkersPayImportMaster";

        dalAd.Insert(obj1, zo);
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
      finally
      {
        if (this.zo != null)
        {
          this.zo.CloseConnection();
          this.zo = null;
        }
      }
    }

    /// <summary>
    /// Deletes by the file identified in obj. The audit row stores the file name in Otherdesciption
    /// and takes the period and cycle from obj rather than from separate arguments.
    /// </summary>
    public void DeleteWorkerPayrollMasterByFileID(WorkerPayroll obj, AccessToken accesstoken)
    {
      Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
      try
      {
        this.zo = new Lorrerex.DbUtil.DbConnect();
        this.zo.OpenConnection(dbtoken);
        WorkerPayrollImportDAL dal = new WorkerPayrollImportDAL();

        dal.DeleteWorkerPayrollByFileID(obj, zo);

        AuditDAL dalAd = new AuditDAL();
        Audit obj1 = new Audit();
        obj1.NewValue = "";
        obj1.OldValue = "";
        obj1.Description = "Delete Worker Payroll";
        obj1.Otherdesciption = obj.FileName;
        obj1.Operation = "DELETE";
        obj1.TranStamp = System.DateTime.Now;
        obj1.User.UserID = accesstoken.User.UserID;
        obj1.Period.Value = obj.Period.Value;
        obj1.Cycle.Code = obj.Cycle.Code;
        obj1.TableName = "WorkersPayImportMaster";

        dalAd.Insert(obj1, zo);
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
      finally
      {
        if (this.zo != null)
        {
          this.zo.CloseConnection();
          this.zo = null;
        }
      }
    }

    /// <summary>
    /// Returns a DataSet whose first table is the period/cycle row list and whose second is the
    /// master list with seven added hour totals per master row. The totals are computed from each
    /// master's detail rows over fixed date windows.
    /// </summary>
    public DataSet GetDataWorkerPayroll(string Query, string Period, string Cycle, AccessToken accesstoken)
    {
      DataSet ds = new DataSet();
      Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

      try
      {
        this.zo = new Lorrerex.DbUtil.DbConnect();
        this.zo.OpenConnection(dbtoken);
        WorkerPayrollImportDAL wDAL = new WorkerPayrollImportDAL();
        WorkerPayrollMaster obj = new WorkerPayrollMaster();
        obj.Period.Value = Period;
        obj.Cycle.Code = Cycle;
        obj.query = Query;


        DataTable dt = new DataTable();
        dt.TableName = "tblWp";
        DataTable dt1 = new DataTable();
        dt1.TableName = "tblWpM";
        dt = wDAL.GetWokerPayrollByPeriodAndCycle(obj, zo);
        dt.Columns.Add(new System.Data.DataColumn("TotalCount", typeof(int)));
        dt1 = wDAL.GetWokerPayrollMasterByPeriodAndCycle(obj, zo);
        dt1.Columns.Add(new System.Data.DataColumn("NH", typeof(decimal)));
        dt1.Columns.Add(new System.Data.DataColumn("OT10L", typeof(decimal)));
        dt1.Columns.Add(new System.Data.DataColumn("OT15L", typeof(decimal)));
        dt1.Columns.Add(new System.Data.DataColumn("OT20L", typeof(decimal)));
        dt1.Columns.Add(new System.Data.DataColumn("OT10C", typeof(decimal)));
        dt1.Columns.Add(new System.Data.DataColumn("OT15C", typeof(decimal)));
        dt1.Columns.Add(new System.Data.DataColumn("OT20C", typeof(decimal)));
        // Period must be six digits in yyyyMM form or ParseExact throws. For Period "202403":
        // fromCDate 2024-03-01, toCDate 2024-03-31 (first of next month minus a day), fromDate
        // 2024-02-23, endDate 2024-02-29 and result 2024-03-22.
        DateTime fromCDate = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
        DateTime toCDate, fromDate, endDate;
        DateTime strdate1 = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
        strdate1 = strdate1.AddMonths(1);
        toCDate = strdate1.AddDays(-1);

        DateTime string1 = DateTime.ParseExact(Period + "23", "yyyyMMdd", CultureInfo.InvariantCulture);
        fromDate = string1.AddMonths(-1);

        DateTime str1 = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
        endDate = str1.AddDays(-1);

        DateTime dateString = DateTime.ParseExact(Period + "23", "yyyyMMdd", CultureInfo.InvariantCulture);
        var result = dateString.AddDays(-1);

        // One GetDetailsByMasterID query runs per master row, keyed by its AUTOID.
        foreach (DataRow dr in dt1.Rows)
        {
          int id = Convert.ToInt32(dr["AUTOID"]);
          DataTable dtDetails = wDAL.GetDetailsByMasterID(id, zo);
          decimal OT1015 = 0;
          decimal OT1515 = 0;
          decimal OT2015 = 0;
          decimal OT1020 = 0;
          decimal OT1520 = 0;
          decimal OT2020 = 0;
          decimal NH = 0;
          // A master row with no detail rows keeps DBNull in all seven new columns instead of
          // zero.
          if (dtDetails != null && dtDetails.Rows.Count > 0)
          {
            foreach (DataRow dr1 in dtDetails.Rows)
            {
              // L totals cover the previous month's 23rd through its last day, inclusive. With
              // Period "202403" that is 2024-02-23 to 2024-02-29.
              if (Convert.ToDateTime(dr1["WORK_DATE"]) >= fromDate && Convert.ToDateTime(dr1["WORK_DATE"]) <= endDate)
              {
                OT1015 = OT1015 + Convert.ToDecimal(dr1["OT1_0"]);
                OT1515 = OT1515 + Convert.ToDecimal(dr1["OT1_5"]);
                OT2015 = OT2015 + Convert.ToDecimal(dr1["OT2_0"]);
              }
              // C totals cover the current month's 1st through the 22nd, inclusive. A work date on
              // the 23rd or later adds to neither the C nor the L totals.
              if (Convert.ToDateTime(dr1["WORK_DATE"]) >= fromCDate && Convert.ToDateTime(dr1["WORK_DATE"]) <= result)
              {
                OT1020 = OT1020 + Convert.ToDecimal(dr1["OT1_0"]);
                OT1520 = OT1520 + Convert.ToDecimal(dr1["OT1_5"]);
                OT2020 = OT2020 + Convert.ToDecimal(dr1["OT2_0"]);
              }
              // NH sums normal hours over the whole current month, so it overlaps the C window.
              if (Convert.ToDateTime(dr1["WORK_DATE"]) >= fromCDate && Convert.ToDateTime(dr1["WORK_DATE"]) <= toCDate)
              {
                NH = NH + Convert.ToDecimal(dr1["NORMAL_HOUR"]);
              }
            }

            dr["OT10L"] = OT1015;
            dr["OT15L"] = OT1515;
            dr["OT20L"] = OT2015;
            dr["OT10C"] = OT1020;
            dr["OT15C"] = OT1520;
            dr["OT20C"] = OT2020;
            dr["NH"] = NH;
            // Marks every row of the table unchanged, so the returned data shows no pending edits
            // from these assignments.
            dt1.AcceptChanges();
          }
        }

        // The order of adding fixes the indexes: Tables[0] is the row list and Tables[1] is the
        // master list with totals.
        ds.Tables.Add(dt);
        ds.Tables.Add(dt1);
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
      finally
      {
        if (this.zo != null)
        {
          this.zo.CloseConnection();
          this.zo = null;
        }
      }

      return ds;
    }

    /// <summary>
    /// Wraps the detail rows of one master record in a DataSet of a single table.
    /// </summary>
    public DataSet GetWorkerPayrollDetailsByMasterID(int ID, AccessToken accesstoken)
    {
      DataSet ds = new DataSet();
      Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
      WorkerPayrollImportDAL wDAL = new WorkerPayrollImportDAL();
      try
      {
        this.zo = new Lorrerex.DbUtil.DbConnect();
        this.zo.OpenConnection(dbtoken);
        DataTable dt = wDAL.GetDetailsByMasterID(ID, zo);
        ds.Tables.Add(dt);
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
      finally
      {
        if (this.zo != null)
        {
          this.zo.CloseConnection();
          this.zo = null;
        }
      }

      return ds;
    }

    private DataTable GetWorkDate(DataTable data, DataTable dtHeader)
    {
      return null;
    }

    /// <summary>
    /// Looks up the user's entries under the fixed document name "Transfer from Worker Payroll
    /// Import".
    /// </summary>
    public DataSet LoadDocumentAndPeriodAndCycleByUserIDAndDocName(string UserID, AccessToken accesstoken)
    {
      Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
      DataSet ds = new DataSet();
      TableRefDAL dal = new TableRefDAL();
      // Records whether this method opened zo, so it closes only a connection it owns. A
      // connection already opened by the caller stays open.
      bool newConnection = false;
      try
      {
        if (this.zo == null)
        {
          newConnection = true;
          this.zo = new Lorrerex.DbUtil.DbConnect();
          this.zo.OpenConnection(dbtoken);
        }
        ds.Tables.Add(dal.GetDocumentNameAndPeriodAndCycleAndDocName(UserID, "Transfer from Worker Payroll Import", zo));
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        if (newConnection)
        {
          zo.CloseConnection();
          zo = null;
        }
        dal = null;
      }
      return ds;
    }

    /// <summary>
    /// Builds an empty table whose columns match the names GetDataWorkerPayroll reads from detail
    /// rows, plus update stamp and MASTER_ID columns.
    /// </summary>
    private DataTable CreateWorkerPayrollDetails()
    {
      DataTable dt = new DataTable();
      dt.Columns.Add(new System.Data.DataColumn("WORK_DATE", typeof(DateTime)));
      dt.Columns.Add(new System.Data.DataColumn("NORMAL_HOUR", typeof(decimal)));
      dt.Columns.Add(new System.Data.DataColumn("OT1_0", typeof(decimal)));
      dt.Columns.Add(new System.Data.DataColumn("OT1_5", typeof(decimal)));
      dt.Columns.Add(new System.Data.DataColumn("OT2_0", typeof(decimal)));
      dt.Columns.Add(new System.Data.DataColumn("REMARKS", typeof(string)));
      dt.Columns.Add(new System.Data.DataColumn("LAST_UPDATE_DATE", typeof(DateTime)));
      dt.Columns.Add(new System.Data.DataColumn("LAST_UPDATE_BY", typeof(string)));
      dt.Columns.Add(new System.Data.DataColumn("MASTER_ID", typeof(int)));

      return dt;
    }

    private DataTable ReadTextFile()
    {
      DataTable dt = new DataTable();

      return dt;
    }

    /// <summary>
    /// Writes job costing data for Period on the caller's dbconn. On return, msg holds either the
    /// invalid allowance list, the collected import/process messages, or an empty string.
    /// </summary>
    private void ProcessJobCostingInterface(DataTable dtImport, DataTable tdetail, String Period, String Cycle, ref string msg,
      DbUtil.DbConnect dbconn, string CompanyKey, String UserID)
    {
      string prevCol = "";
      string importmsg = "";
      string processmsg = "";
      try
      {
        Lorrerex.eSolution.ePayroll.DAL.JobCostingInterfaceDAL jDAL = new JobCostingInterfaceDAL();
        Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL pDAL = new Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL();
        Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL alDAL = new AllowanceDAL();
        Lorrerex.eSolution.ePayroll.DAL.EmpServDAL eDAL = new EmpServDAL();

        DataTable dtAmountColumn = new DataTable();
        dtAmountColumn.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
        dtAmountColumn.Columns.Add(new DataColumn("PAYCODE", typeof(string)));
        dtAmountColumn.Columns.Add(new DataColumn("AMT", typeof(decimal)));


        // The period's job costing rows are deleted before validation, so they are already gone
        // when the method returns early on an invalid allowance code.
        jDAL.DeleteByPeriod(Period, dbconn);
        // Allowance codes are loaded for the year given by the first four characters of Period.
        DataTable dtAllow = alDAL.GetCodeAndDescription(Period.Substring(0, 4), dbconn);

        msg = "Invalid Allowance Code\r\n--------------------\r\n";
        bool isValidate = false;
        foreach (DataRow importRow in dtImport.Rows)
        {
          // Template rows from index 6 onward describe import columns by position: template row i
          // names the allowance whose amount sits in importRow[i]. Names containing "_1" are
          // skipped, and only column type "AT" counts as an allowance.
          for (int i = 6; i < tdetail.Rows.Count; i++)
          {
            string allowcode = tdetail.Rows[i]["TDExternalColumnName"].ToString();
            string coltype = tdetail.Rows[i]["TDColumnType"].ToString().Trim().ToUpper();
            if (allowcode.Contains("_1"))
              continue;
            else if (coltype == "AT")
            {
              // The match compares trimmed codes with case taken into account, although the stored
              // PAYCODE is upper-cased.
              var rows = dtAllow.AsEnumerable().Where(x => x["CODE"].ToString().Trim() == allowcode.Trim());

              if (rows == null || rows.Count() == 0)
              {
                // A bad code is added once per import row, so a three-row import lists it three
                // times.
                msg = msg + "Allownace Code : " + allowcode + "\r\n";
                isValidate = true;
              }
              else
              {
                DataRow amountRow = dtAmountColumn.NewRow();
                amountRow["EMP_NO"] = importRow[0].ToString().Trim();
                amountRow["PAYCODE"] = allowcode.ToUpper().Trim();
                // A blank cell counts as zero, and zero amounts are not stored. The collected
                // amounts are keyed by the employee number in the first import column.
                decimal amount = importRow[i].ToString().Trim() == "" ? 0 : ConvertDecimal(importRow[i].ToString());
                if (amount != 0)
                {
                  amountRow["AMT"] = amount;
                  dtAmountColumn.Rows.Add(amountRow);
                }
              }
            }
          }
        }

        // On any invalid code, msg keeps the invalid code list and nothing is imported.
        if (isValidate)
          return;

        msg = "";


        // These keys go to the DAL lookups and differ per user and company. For UserID "ab cd" and
        // CompanyKey "K1" the wages key is #ab_cdK1_Wages.
        String BankKey = "#" + UserID.Replace(" ", "_") + CompanyKey + "_BankAmout";
        String WagKey = "#" + UserID.Replace(" ", "_") + CompanyKey + "_Wages";
        String AllonceKey = "#" + UserID.Replace(" ", "_") + CompanyKey + "_Allowance";
        String OverTimeKey = "#" + UserID.Replace(" ", "_") + CompanyKey + "_OverTime";
        // Builds a quoted-inner list of every EMPCODE with single quotes doubled, for example
        // E1','E2.
        String EmpNoString = string.Join("','", dtImport.AsEnumerable().Select(x => x.Field<string>("EMPCODE").ToString().Trim().Replace("'", "''")).ToArray());

        DataTable dtb = pDAL.GetBankAmountAll(Period, BankKey, EmpNoString, dbconn);
        DataTable dtwages = pDAL.GetWageAll(Period, WagKey, EmpNoString, dbconn);
        DataTable dtallow = pDAL.GeAllowanceAll(Period, AllonceKey, EmpNoString, dbconn);
        DataTable dtdept = eDAL.GetDepartmentByPeriod(Period, dbconn);
        // Template rows 5 to 8 name the four hour columns used for the overtime lookup, so tdetail
        // must have at least nine rows.
        String column7 = tdetail.Rows[5]["TDExternalColumnName"].ToString();
        String column8 = tdetail.Rows[6]["TDExternalColumnName"].ToString();
        String column9 = tdetail.Rows[7]["TDExternalColumnName"].ToString();
        String column10 = tdetail.Rows[8]["TDExternalColumnName"].ToString();
        String Combine = column7.Replace("'", "''") + "','" + column8.Replace("'", "''") + "','" + column9.Replace("'", "''") + "','" + column10.Replace("'", "''");
        DataTable dtovertime = pDAL.GetOverTimeAndRestDayAll(Period, Combine, OverTimeKey, EmpNoString, dbconn);
        DataTable dtot = new DataTable();
        DataTable dtallowimport = new DataTable();
        DataTable dtwagesdup = new DataTable();
        DataTable dtbdup = new DataTable();
        decimal nhdays, othours;
        nhdays = 0;
        othours = 0;

        // Per-employee lookups and totals are rebuilt only when the employee code differs from the
        // previous row. Totals come from a Select over all import rows for that employee, so rows
        // keep the same totals whether they are grouped or not; grouping only avoids repeated
        // work.
        foreach (DataRow item in dtImport.Rows)
        {
          string col = item[tdetail.Rows[0]["TDExternalColumnName"].ToString()].ToString().Trim();
          string Cpfcode = string.Empty;
          if (prevCol != col)
          {
            nhdays = 0;
            othours = 0;
            dtot = new DataTable();
            dtbdup = new DataTable();
            dtwagesdup = new DataTable();
            dtallowimport = new DataTable();

            string colFilter = col.Replace("'", "''");
            DataRow[] rowsTw = dtwages.Select("EMPCODE='" + colFilter + "'");
            if (rowsTw != null && rowsTw.Count() > 0)
            {
              dtwagesdup = rowsTw.CopyToDataTable();
            }
            DataRow[] rowsOT = dtovertime.Select("EMPCODE='" + colFilter + "'");
            if (rowsOT != null && rowsOT.Count() > 0)
            {
              dtot = rowsOT.CopyToDataTable();
            }
            DataRow[] rowsAll = dtallow.Select("EMPCODE='" + colFilter + "'");
            if (rowsAll != null && rowsAll.Count() > 0)
            {
              dtallowimport = rowsAll.CopyToDataTable();
            }
            DataRow[] rowsBanl = dtb.Select("EMP_NO='" + colFilter + "'");
            if (rowsBanl != null && rowsBanl.Count() > 0)
            {
              dtbdup = rowsBanl.CopyToDataTable();
            }
            DataRow[] rowsExcel = dtImport.Select(dtImport.Columns[0].ColumnName + "='" + colFilter + "'");
            if (rowsExcel != null && rowsExcel.Count() > 0)
            {
              for (int i = 0; i < rowsExcel.Count(); i++)
              {
                // Column 4 adds to nhdays and columns 5 to 8 add to othours. Two rows with 8 |
                // 2,0,0,1 and 8 | 1,0,0,0 give nhdays 16 and othours 4.
                nhdays = nhdays + ConvertDecimal(rowsExcel[i][4].ToString());
                othours = othours + ConvertDecimal(rowsExcel[i][5].ToString());
                othours = othours + ConvertDecimal(rowsExcel[i][6].ToString());
                othours = othours + ConvertDecimal(rowsExcel[i][7].ToString());
                othours = othours + ConvertDecimal(rowsExcel[i][8].ToString());
              }
            }
          }
          // prevCol also names the employee in the catch message if a later step throws.
          prevCol = col;

          // Cpfcode is reset for each row and takes the first matching DEPARTMENT, or stays empty
          // when the employee has no department row.
          if (dtdept != null && dtdept.Rows.Count > 0)
          {
            var rowsDEPT = dtdept.Select("EMP_NO='" + col.Replace("'", "''") + "'");
            if (rowsDEPT != null && rowsDEPT.Count() > 0)
            {
              Cpfcode = rowsDEPT[0]["DEPARTMENT"].ToString().Trim();
            }
          }
          // Both helpers run for every import row, including repeated rows of the same employee,
          // with that employee's totals. Their returned text is appended in order.
          importmsg = importmsg + JobCostingImport(item, nhdays, dtwagesdup, dtot, tdetail, dtAllow,
            Period, col, Cpfcode, jDAL, dtAmountColumn, dbconn);

          processmsg = processmsg + JobCostingProcess(item, nhdays, othours, dtwagesdup, dtallowimport, dtbdup, tdetail,
            dtAllow, Period, col, Cpfcode, dtAmountColumn, jDAL, dbconn);

        }
      }
      catch (Exception ex)
      {
        // The rethrown message ends with the employee code of the row being processed.
        throw new Exception(ex.Message + ": EmpNo: " + prevCol);
      }
      // msg is assembled only after the loop. Import errors replace it, process errors append to
      // it, and with neither it stays the empty string set before the loop.
      if (importmsg != string.Empty)
      {
        msg = "Import Error Checking\r\n===================\r\n";
        msg = msg + importmsg + "\r\n----End------\r\n";
      }
      if (processmsg != string.Empty)
      {
        msg = msg + "Process Error Checking\r\n===================\r\n";
        msg = msg + processmsg + "\r\n----End------\r\n";
      }
    }
  }
}
