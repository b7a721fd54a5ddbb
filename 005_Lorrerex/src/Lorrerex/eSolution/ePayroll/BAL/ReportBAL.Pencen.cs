/*
 * Builds the DataSets behind several payroll statutory reports. Each public report method opens a
 * DbConnect on the class field zo and runs DAL queries through it. After each query it checks
 * zo.ErrMsg and throws, so the catch block closes the connection before rethrowing. It then
 * reshapes the result tables before returning them: splitting values into numbered columns, paging
 * employees into fixed-size pages padded with blank rows, or filling the missing months of a
 * twelve-month window with zero rows. PreparePeriods builds that window, the two Update…Periods
 * methods insert the zero rows, and MonthsNameInMalaysia turns two-digit months into the Malay
 * month names used in the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.Class;
using System.ServiceModel;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        /// <summary>
        /// Returns a DataSet holding the Statutory, Addresses, Employee and Main tables, and sets
        /// companyName and page (the number of employee pages, eight employees per page, at least
        /// 1). It uses the hired-employee query, and both statutory values and employee rows are
        /// passed through SplittingAlgorithm.
        /// </summary>
        public DataSet GetForm2AllEmp(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out String companyName, out int page)
        {
            try
            {
                // The connection is opened on the field zo, and every later ErrMsg check reads
                // that same field rather than a value returned by the call before it.
                DbToken accessToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                 zo = new DbConnect();
                 zo.IsEncrypt = accessTokenDB.IsEncrypt;
                 zo.OpenConnection(accessToken);
               
                DataSet ds = new DataSet();
                List<string> lstfermat = new List<string>();
                List<string> lstIssue = new List<string>();

                StatutoryDAL statutoryDAL = new StatutoryDAL();
                DataTable dtStatutory = statutoryDAL.GetByTransType(zo, param);
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    // The DAL calls report failures through zo.ErrMsg instead of throwing, so each
                    // step turns a non-empty message into an exception that reaches the catch
                    // block.
                    throw new Exception(zo.ErrMsg);
                }

                // SplittingAlgorithm is called below with count 20 and prefix TRANSVALUE, so every
                // column from TRANSVALUE19 down to TRANSVALUE0 the query did not already return is
                // added. The Contains checks matter because DataColumnCollection.Add throws
                // DuplicateNameException for a name that already exists.
                if (!dtStatutory.Columns.Contains("TRANSVALUE19")) dtStatutory.Columns.Add("TRANSVALUE19");
                if (!dtStatutory.Columns.Contains("TRANSVALUE18")) dtStatutory.Columns.Add("TRANSVALUE18");
                if (!dtStatutory.Columns.Contains("TRANSVALUE17")) dtStatutory.Columns.Add("TRANSVALUE17");
                if (!dtStatutory.Columns.Contains("TRANSVALUE16")) dtStatutory.Columns.Add("TRANSVALUE16");
                if (!dtStatutory.Columns.Contains("TRANSVALUE15")) dtStatutory.Columns.Add("TRANSVALUE15");
                if (!dtStatutory.Columns.Contains("TRANSVALUE14")) dtStatutory.Columns.Add("TRANSVALUE14");
                if (!dtStatutory.Columns.Contains("TRANSVALUE13")) dtStatutory.Columns.Add("TRANSVALUE13");
                if (!dtStatutory.Columns.Contains("TRANSVALUE12")) dtStatutory.Columns.Add("TRANSVALUE12");
                if (!dtStatutory.Columns.Contains("TRANSVALUE11")) dtStatutory.Columns.Add("TRANSVALUE11");
                if (!dtStatutory.Columns.Contains("TRANSVALUE10")) dtStatutory.Columns.Add("TRANSVALUE10");
                if (!dtStatutory.Columns.Contains("TRANSVALUE9")) dtStatutory.Columns.Add("TRANSVALUE9");
                if (!dtStatutory.Columns.Contains("TRANSVALUE8")) dtStatutory.Columns.Add("TRANSVALUE8");
                if (!dtStatutory.Columns.Contains("TRANSVALUE7")) dtStatutory.Columns.Add("TRANSVALUE7");
                if (!dtStatutory.Columns.Contains("TRANSVALUE6")) dtStatutory.Columns.Add("TRANSVALUE6");
                if (!dtStatutory.Columns.Contains("TRANSVALUE5")) dtStatutory.Columns.Add("TRANSVALUE5");
                if (!dtStatutory.Columns.Contains("TRANSVALUE4")) dtStatutory.Columns.Add("TRANSVALUE4");
                if (!dtStatutory.Columns.Contains("TRANSVALUE3")) dtStatutory.Columns.Add("TRANSVALUE3");
                if (!dtStatutory.Columns.Contains("TRANSVALUE2")) dtStatutory.Columns.Add("TRANSVALUE2");
                if (!dtStatutory.Columns.Contains("TRANSVALUE1")) dtStatutory.Columns.Add("TRANSVALUE1");
                if (!dtStatutory.Columns.Contains("TRANSVALUE0")) dtStatutory.Columns.Add("TRANSVALUE0");

                // Each statutory row is passed to SplittingAlgorithm by index with the same two
                // shared lists, lstfermat and lstIssue.
                for (int i = 0; i < dtStatutory.Rows.Count; i++)
                {
                    SplittingAlgorithm(20, i, "TRANSVALUE", false, LeftToRight, dtStatutory, lstfermat, lstIssue);
                }
                dtStatutory.TableName = "Statutory";
                ds.Tables.Add(dtStatutory);
                dtStatutory.Dispose();
                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable dtAddresses = GetAddress(param, "Addresses");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                ds.Tables.Add(dtAddresses);
                dtAddresses.Dispose();

                EmployeeDAL employeeDAL = new EmployeeDAL();
                DataTable dtEmployee = employeeDAL.GetAllHiredEmp(zo, param, "Employee");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Fourteen columns, IC13 to IC0, match the count 14 given to SplittingAlgorithm
                // below. They are added without a Contains check, so the employee query must not
                // already return any of these names.
                dtEmployee.Columns.Add("IC13");
                dtEmployee.Columns.Add("IC12");
                dtEmployee.Columns.Add("IC11");
                dtEmployee.Columns.Add("IC10");
                dtEmployee.Columns.Add("IC9");
                dtEmployee.Columns.Add("IC8");
                dtEmployee.Columns.Add("IC7");
                dtEmployee.Columns.Add("IC6");
                dtEmployee.Columns.Add("IC5");
                dtEmployee.Columns.Add("IC4");
                dtEmployee.Columns.Add("IC3");
                dtEmployee.Columns.Add("IC2");
                dtEmployee.Columns.Add("IC1");
                dtEmployee.Columns.Add("IC0");

                // Main holds one row per page with Id 1, 2, 3 and so on. Each Employee row gets
                // the Id of its page, so the report can group employees under the page rows.
                DataTable dtMain = new DataTable("Main");
                dtMain.Columns.Add("Id", typeof(int));
                DataRow drMain = dtMain.NewRow();
                drMain["Id"] = 1;
                dtMain.Rows.Add(drMain);
                page = 1;

                for (int i = 0; i < dtEmployee.Rows.Count; i++)
                {
                    // A new page starts at every eighth employee after the first. For 20
                    // employees, indexes 0–7 are page 1, 8–15 page 2 and 16–19 page 3, leaving
                    // page at 3 with three Main rows.
                    if (i % 8 == 0 && i != 0)
                    {
                        page = page + 1;
                        drMain = dtMain.NewRow();
                        drMain["Id"] = page;
                        dtMain.Rows.Add(drMain);
                    }
                    // The employee query must return an Id column, since it is overwritten here
                    // with the page number.
                    dtEmployee.Rows[i]["Id"] = page;
                    SplittingAlgorithm(14, i, "IC", false, LeftToRight, dtEmployee, lstfermat, lstIssue);
                }
                // The last page is filled up to eight rows with blank employees. Continuing the
                // 20-employee example, 20 % 8 = 4, so rem becomes 4 and four rows with Id 3 are
                // added. With no employees rem is 0, so Rows[Count - 1] is never read and page
                // stays 1.
                int rem = dtEmployee.Rows.Count % 8;
                if (rem != 0)
                {
                    rem = 8 - rem;
                    DataRow drNew = null;
                    // The padding rows continue the numbering from the last real row's RowNo,
                    // which must parse as an int. For example, if it is 20 the blanks get 21 to
                    // 24.
                    int rowNo = int.Parse(dtEmployee.Rows[dtEmployee.Rows.Count - 1]["RowNo"].ToString());
                    for (int i = 0; i < rem; i++)
                    {
                        drNew = dtEmployee.NewRow();
                        drNew["Id"] = page;
                        rowNo++;
                        drNew["RowNo"] = rowNo;
                        dtEmployee.Rows.Add(drNew);
                    }
                }

                // A copy of the employee table goes into the DataSet, and the local table is then
                // disposed.
                ds.Tables.Add(dtEmployee.Copy());
                ds.Tables.Add(dtMain);
                dtEmployee.Dispose();
                dtMain.Dispose();

                zo.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                zo.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns a DataSet holding the Statutory, Addresses, Employee and Main tables for
        /// terminated employees, with twelve employees per page and no column splitting. It sets
        /// companyName and page the same way GetForm2AllEmp does.
        /// </summary>
        public DataSet GetForm3(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out String companyName, out int page)
        {
            try
            {
                DataSet ds = new DataSet();
                DbToken accessToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                 zo = new DbConnect();
                 zo.IsEncrypt = accessTokenDB.IsEncrypt;
                 zo.OpenConnection(accessToken);
                StatutoryDAL statutoryDAL = new StatutoryDAL();
                DataTable dtStatutory = statutoryDAL.GetByTransType(zo, param);
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                dtStatutory.TableName = "Statutory";
                ds.Tables.Add(dtStatutory);
                dtStatutory.Dispose();

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable dtAddresses = GetAddress(param, "Addresses");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                ds.Tables.Add(dtAddresses);
                dtAddresses.Dispose();
                // The first statutory row's trimmed TRANSVALUE is stored as CSOCSO_NO.
                // Dictionary.Add throws ArgumentException if the caller already supplied that key.
                // If no statutory row is found, the next line needs the caller to have supplied
                // CSOCSO_NO, or the indexer throws KeyNotFoundException.
                if(dtStatutory != null && dtStatutory.Rows.Count>0)
                param.Add("CSOCSO_NO", dtStatutory.Rows[0]["TRANSVALUE"].ToString().Trim());

                StatutoryBAL statutoryBAL = new StatutoryBAL();
                string CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");

                // CompanyIn is added for the terminated-employee query. A param dictionary that
                // already holds CompanyIn makes Add throw, so a fresh dictionary is needed on each
                // call.
                param.Add("CompanyIn", CompanyIn);
                EmployeeDAL employeeDAL = new EmployeeDAL();
                DataTable dtEmployee = employeeDAL.GetTerminateEmp(zo, param, "Employee");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable dtMain = new DataTable("Main");
                dtMain.Columns.Add("Id", typeof(int));
                DataRow drMain = dtMain.NewRow();
                drMain["Id"] = 1;
                dtMain.Rows.Add(drMain);
                page = 1;

                for (int i=0;i<dtEmployee.Rows.Count;i++)
                {
                    // Pages hold twelve employees. For 25 rows, indexes 12 and 24 start pages 2
                    // and 3, so page ends at 3.
                    if (i % 12 == 0 && i != 0)
                    {
                        page = page + 1;
                        drMain = dtMain.NewRow();
                        drMain["Id"] = page;
                        dtMain.Rows.Add(drMain);
                    }
                    dtEmployee.Rows[i]["Id"] = page;
                }

                // For 25 rows, 25 % 12 = 1, so eleven blank rows with Id 3 and RowNo continuing
                // from the last row are added. An empty table adds none.
                int rem = dtEmployee.Rows.Count % 12;
                if (rem != 0)
                {
                    rem = 12 - rem;
                    DataRow drNew = null;
                    int rowNo = int.Parse(dtEmployee.Rows[dtEmployee.Rows.Count - 1]["RowNo"].ToString());
                    for (int i = 0; i < rem; i++)
                    {
                        drNew = dtEmployee.NewRow();
                        drNew["Id"] = page;
                        rowNo++;
                        drNew["RowNo"] = rowNo;
                        dtEmployee.Rows.Add(drNew);
                    }
                }

                ds.Tables.Add(dtEmployee);
                ds.Tables.Add(dtMain);
                dtEmployee.Dispose();
                dtMain.Dispose();

                zo.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                zo.CloseConnection();
                throw ex;
            }
        }
        /// <summary>
        /// Returns a DataSet holding the Addresses, Report and Employee tables for a twelve-month
        /// contribution report. Every employee in Report gets a row for each month of the
        /// PreparePeriods window, ordered by employee and month, with PERIOD rewritten as a Malay
        /// month name and year. The param dictionary must contain CSOCSO_NO, IsHideWage and the
        /// period keys PreparePeriods reads.
        /// </summary>
        public DataSet GetPencen(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DataSet ds = new DataSet();
                DbToken accessToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(accessToken);

                StatutoryBAL statutoryBAL = new StatutoryBAL();
                string CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                param.Add("CompanyIn", CompanyIn);

                // The IsHideWage value is read once here and checked for every report row below.
                // Only "Y" and "Q" change anything.
                string liIsHideWage = param["IsHideWage"].ToString();
                EmployeeDAL employeeDAL = new EmployeeDAL();
                DataTable dtHideEmp = employeeDAL.GetHideWageEmp(zo, param, "HideWageEmp");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable dtAddresses = GetAddress(param, "Addresses");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                ds.Tables.Add(dtAddresses);
                dtAddresses.Dispose();

                List<PeriodRangeItem> pers = PreparePeriods(param);


                PencenDAL pencenDAL = new PencenDAL();
                DataTable dtRpt = pencenDAL.GetPencen(zo, param, "Report");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Passing true to ToTable gives one row per distinct raw EMPCODE value. This list
                // drives the month filling and later decides which employees are kept.
                DataTable items = dtRpt.DefaultView.ToTable(true, "EMPCODE");

                for (int i = 0; i < items.Rows.Count; i++)
                {
                    DataRow drDistRpt = items.Rows[i];

                    // All report rows for this employee are collected, matched on trimmed codes. A
                    // DBNull AMT_EE or Value becomes an empty string, and double.Parse then throws
                    // FormatException.
                    List<RptItem> rows = dtRpt.AsEnumerable().Where(x => x["EMPCODE"].ToString().Trim() == drDistRpt["EMPCODE"].ToString().Trim())
                                          .Select(x => new RptItem
                                          {
                                              EMPCODE = x["EMPCODE"].ToString().Trim(),
                                              PERIOD = x["PERIOD"].ToString().Trim(),
                                               AMT_EE=double.Parse(x["AMT_EE"].ToString()),
                                               Value = double.Parse(x["Value"].ToString())
                                          }).ToList();
                    // Only an employee whose row count is not exactly twelve is passed on for
                    // filling, and that call adds just the window months missing from their rows.
                    if (rows.Count() != 12)
                    {
                        // New rows are appended to dtRpt while the loop walks items, which is a
                        // separate table, so the loop is not disturbed. Later employees are
                        // filtered by their own code, so the added rows do not affect them.
                        UpdatePencenPeriods(param, rows, ref dtRpt, pers);
                    }
                    drDistRpt = null;
                }

                // PERIOD is still a yyyyMM string here, so this sort orders each employee's rows
                // by month. ToTable then builds a new table in that order.
                dtRpt.DefaultView.Sort = "EMPCODE,PERIOD";
                dtRpt = dtRpt.DefaultView.ToTable();

                foreach (DataRow drRpt in dtRpt.Rows)
                {
                    // "Y" masks every row. "Q" masks only employees whose EMP_NO appears in
                    // HideWageEmp. Any other value leaves the HideWage column as the query
                    // returned it, and that column must exist in Report.
                    if (liIsHideWage== "Y")
                    {
                        drRpt["HideWage"] = "H";
                    }
                    else if (liIsHideWage == "Q")
                    {
                        DataRow empToMask = dtHideEmp.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == drRpt["EMPCODE"].ToString().Trim());
                        if (empToMask != null)
                        {
                            drRpt["HideWage"] = "H";
                        }
                    }
                    // PERIOD must be at least six characters in yyyyMM form, or Substring throws.
                    // For example, "202403" becomes "Mac 2024". This runs after the sort, because
                    // the text form no longer sorts by date.
                    string year = drRpt["PERIOD"].ToString().Trim().Substring(0, 4);
                    string month = drRpt["PERIOD"].ToString().Trim().Substring(4, 2);
                    drRpt["PERIOD"] = MonthsNameInMalaysia(month) + " " + year;
                }
                DataTable dtEmp = employeeDAL.GetEmp(zo, param, "Employee");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                DataRow drEmp = null;
                DataRow rptEmp = null;
                // Employees with no rows in the report are removed. After Remove the next row
                // moves into the same index, so i-- makes the loop check that index again. For
                // example, if rows A, B, C lose B, then C is checked at index 1.
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    drEmp = dtEmp.Rows[i];                  
                    rptEmp = items.AsEnumerable().FirstOrDefault(x => x["EMPCODE"].ToString().Trim() == drEmp["EMP_NO"].ToString().Trim());
                    if(rptEmp==null)
                    {
                        dtEmp.Rows.Remove(drEmp);
                        i--;
                    }
                    drEmp = null;
                    rptEmp = null;
                }

                ds.Tables.Add(dtRpt);
                ds.Tables.Add(dtEmp);
                items.Dispose();
                dtRpt.Dispose();
                dtEmp.Dispose();
                zo.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                zo.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// For each month in lst with no entry in rows, appends a zero-amount row for the employee
        /// named by rows[0]. rows comes from existing report rows, so it is never empty when called
        /// from GetPencen. Example: with a January–December 2024 window and rows for 202401 to
        /// 202410, rows for 202411 and 202412 are added with AMT_EE and Value set to 0.
        /// </summary>
        public void UpdatePencenPeriods(Dictionary<string, object> param, List<RptItem> rows, ref DataTable dtRpt, List<PeriodRangeItem> lst)
        {
            RptItem row = null;
            DataRow dr = null;
            for (int i = 0; i < lst.Count; i++)
            {
                // A window month is matched as Year + Month, for example "2024" + "03" = "202403",
                // against the trimmed PERIOD of the employee's rows.
                row = rows.FirstOrDefault(x => x.PERIOD.Trim() == lst[i].Year + lst[i].Month);
                if (row == null)
                {
                    dr = dtRpt.NewRow();
                    dr["EMPCODE"] = rows[0].EMPCODE.Trim();
                    dr["PERIOD"] = lst[i].Year + lst[i].Month;
                    dr["AMT_EE"] = 0;
                    dr["Value"] = 0;
                    dtRpt.Rows.Add(dr);
                }
            }
        }
        /// <summary>
        /// Returns twelve Year/Month string pairs in ascending order. The first eleven are the
        /// months one to eleven before dPeriodEnd, and the last comes from the digits of
        /// iPeriodEnd. dPeriodEnd must be a boxed DateTime, or the cast throws
        /// InvalidCastException. PeriodEndMonth and PeriodEndYear must be present and numeric, or
        /// int.Parse throws.
        /// </summary>
        public List<PeriodRangeItem> PreparePeriods(Dictionary<string, object> param)
        {
            int periodEnd = int.Parse(param["iPeriodEnd"].ToString());
            int month = int.Parse(param["PeriodEndMonth"].ToString());
            int year = int.Parse(param["PeriodEndYear"].ToString());
            DateTime dtPeriodEnd = (DateTime)param["dPeriodEnd"];

            List<PeriodRangeItem> lstItem = new List<PeriodRangeItem>();

            // Counting i down from 11 to 1 adds the oldest month first. For dPeriodEnd in March
            // 2024 this gives April 2023 through February 2024, with months zero-padded to two
            // digits.
            for (int i = 11; i >= 1; i--)
            {
                PeriodRangeItem item = new PeriodRangeItem();
                item.Month = dtPeriodEnd.AddMonths(-i).Month.ToString().PadLeft(2, '0');
                item.Year = dtPeriodEnd.AddMonths(-i).Year.ToString();
                lstItem.Add(item);
            }

            PeriodRangeItem itemOne = new PeriodRangeItem();
            // iPeriodEnd must print as six digits in yyyyMM form. For example, 202403 gives Month
            // "03" and Year "2024". If it names a different month than dPeriodEnd, this last entry
            // does not follow the eleven before it.
            itemOne.Month = periodEnd.ToString().Substring(4, 2);
            itemOne.Year = periodEnd.ToString().Substring(0, 4);
            lstItem.Add(itemOne);

            return lstItem;
        }

        /// <summary>
        /// Maps "01" to "12" to Malay month names. Only the zero-padded two-digit form matches, so
        /// "3" or "13" returns an empty string.
        /// </summary>
        public string MonthsNameInMalaysia(string val)
        {
            string month = string.Empty;
            switch (val)
            {
                case "01":
                    month = "Januari";
                    break;
                case "02":
                    month = "Februari";
                    break;
                case "03":
                    month = "Mac";
                    break;
                case "04":
                    month = "April";
                    break;
                case "05":
                    month = "Mei";
                    break;
                case "06":
                    month = "Jun";
                    break;
                case "07":
                    month = "Julai";
                    break;
                case "08":
                    month = "Ogos";
                    break;
                case "09":
                    month = "September";
                    break;
                case "10":
                    month = "Oktober";
                    break;
                case "11":
                    month = "November";
                    break;
                case "12":
                    month = "Disember";
                    break;
            }
            return month;
        }
        /// <summary>
        /// Returns a DataSet holding the Report, RptSubSum, Employee and Main tables. Each Report
        /// row is numbered 1 to 12 within its employee and gets separate Month and Year columns.
        /// Each employee who appears in the report is given its own Main row and Id, and page is
        /// set to the number of such employees. companyName comes from the company lookup after
        /// CompanyIn is added to param.
        /// </summary>
        public DataSet GetPencenChecking(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out String companyName, out int page)
        {
            try
            {

                DbToken accessToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(accessToken);

                DataSet ds = new DataSet();
                StatutoryBAL statutoryBAL = new StatutoryBAL();
                string CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");

                param.Add("CompanyIn", CompanyIn);
                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                List<PeriodRangeItem> pers = PreparePeriods(param);

                PencenCheckingDAL pencenCheckingDAL = new PencenCheckingDAL();
                DataTable dtRpt = pencenCheckingDAL.GetPencenChecking(zo, param, "Report");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable items = dtRpt.DefaultView.ToTable(true, "EMPCODE");
                DataRow drDistRpt = null;
                for (int i = 0; i < items.Rows.Count; i++)
                {
                    drDistRpt = items.Rows[i];

                    // Only EMPCODE and PERIOD are read here, so these rows need no numeric
                    // parsing.
                    List<RptItem> rows = dtRpt.AsEnumerable().Where(x => x["EMPCODE"].ToString().Trim() == drDistRpt["EMPCODE"].ToString().Trim())
                                          .Select(x => new RptItem
                                          {
                                              EMPCODE = x["EMPCODE"].ToString().Trim(),
                                              PERIOD = x["PERIOD"].ToString().Trim()
                                          }).ToList();
                    if (rows.Count() != 12)
                    {
                        UpdatePencenCheckingPeriods(param, rows, ref dtRpt, pers);
                    }
                    drDistRpt = null;
                }

                dtRpt.DefaultView.Sort = "EMPCODE,PERIOD";
                dtRpt = dtRpt.DefaultView.ToTable();

                // No counts 1 to 12 and resets at every twelfth row. This lines up with employees
                // only when each has exactly twelve rows after filling. For example, rows 0–11 get
                // 1–12 and row 12 starts again at 1.
                int no = 0;
                for (int i = 0; i < dtRpt.Rows.Count; i++)
                {
                    if (i % 12 == 0 && i != 0)
                    {
                        no = 0;
                    }
                    DataRow drRpt = dtRpt.Rows[i];
                    string year = drRpt["PERIOD"].ToString().Trim().Substring(0, 4);
                    string month = drRpt["PERIOD"].ToString().Trim().Substring(4, 2);
                    no++;
                    // The report table must already have No, Month and Year columns, since they
                    // are only assigned here, never added. PERIOD itself stays in yyyyMM form.
                    drRpt["No"] = no;
                    drRpt["Month"] = MonthsNameInMalaysia(month);
                    drRpt["Year"] = year;

                }
                DataTable dtRptSubSummary = pencenCheckingDAL.GetPencenCheckingSubSummary(zo, param, "RptSubSum");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                DataTable dtMain = new DataTable("Main");
                dtMain.Columns.Add("Id", typeof(int));

                EmployeeDAL employeeDAL = new EmployeeDAL();
                DataTable dtEmp = employeeDAL.GetEmp(zo, param, "Employee");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Employees absent from the report are removed, using the same i-- step as in
                // GetPencen. Because of that step, i + 1 for a kept row is its 1-based position
                // among the kept rows. For example, with A, B, C and B removed, A gets Id 1 and C
                // gets Id 2.
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    DataRow drEmp = dtEmp.Rows[i];                   
                    DataRow rptEmp = items.AsEnumerable().FirstOrDefault(x => x["EMPCODE"].ToString().Trim() == drEmp["EMP_NO"].ToString().Trim());
                    if (rptEmp == null)
                    {
                        dtEmp.Rows.Remove(drEmp);
                        i--;
                    }                    
                    else
                    {
                        // Each kept employee gets its own Main row with the same Id set on the
                        // employee row, so each employee forms one page of the report.
                        DataRow drMain = dtMain.NewRow();
                        drMain["Id"] = i + 1;
                        dtMain.Rows.Add(drMain);

                       
                        drEmp["Id"] = i + 1;
                    }
                }

                // page is the number of kept employees, and zero when none appear in the report.
                page = dtEmp.Rows.Count;

                ds.Tables.Add(dtRpt);
                ds.Tables.Add(dtRptSubSummary);
                ds.Tables.Add(dtEmp);
                ds.Tables.Add(dtMain);
                dtRptSubSummary.Dispose();
                items.Dispose();
                dtRpt.Dispose();
                dtEmp.Dispose();
                zo.CloseConnection();
                return ds;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }
        

        /// <summary>
        /// Works like UpdatePencenPeriods for the checking report. Missing window months are
        /// appended for the rows[0] employee with SocsoWages, SocsoEmployee, SocsoEmployer and
        /// SocsoTotal set to 0, which gives each filled employee the twelve rows the numbering in
        /// GetPencenChecking depends on.
        /// </summary>
        public void UpdatePencenCheckingPeriods(Dictionary<string, object> param, List<RptItem> rows, ref DataTable dtRpt, List<PeriodRangeItem> lst)
        {
            RptItem row = null;
            DataRow dr = null;
            for (int i = 0; i < lst.Count; i++)
            {
                row = rows.FirstOrDefault(x => x.PERIOD.Trim() == lst[i].Year + lst[i].Month);
                if (row == null)
                {
                    dr = dtRpt.NewRow();
                    dr["EMPCODE"] = rows[0].EMPCODE.Trim();
                    dr["PERIOD"] = lst[i].Year + lst[i].Month;
                    dr["SocsoWages"] = 0;
                    dr["SocsoEmployee"] = 0;
                    dr["SocsoEmployer"] = 0;
                    dr["SocsoTotal"] = 0;
                    dtRpt.Rows.Add(dr);
                }
            }
        }
    }
}
