/*
 * Builds payroll report data and passes record changes to data-access classes. Each public method
 * opens its own database connection from the caller's access token. The EMPCP22 insert, update,
 * delete and fetch methods hand the parameter dictionary straight to LhdnDAL, and they turn any
 * error text left in dbconnect.ErrMsg into an exception. The report methods fetch detail rows and
 * a table from GetAddress or GetCompanyInformation, then add computed tables: per-page subtotals
 * in "Main" and a one-row grand total in "GrandTotal". GetPTPTN also splits detail rows into
 * per-page tables and adds one-row marker tables through the three private helpers at the end.
 * Every public method stores its connection in the shared dbconnect member and closes it on both
 * the normal and the failing path.
 */
using EpayrollServiceLibrary;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        #region LHDN

        /// <summary>
        /// Opens a connection from accessTokenDB, passes param unchanged to LhdnDAL.Insert_EMPCP22A
        /// and closes the connection. The DAL call reports failure through dbconnect.ErrMsg rather
        /// than by throwing, so a non-empty message is raised here as an Exception. The catch block
        /// closes the connection and rethrows. Every method in this region repeats this open, call,
        /// check and close sequence, and only the DAL call differs.
        /// </summary>
        public void Insert_EMPCP22A(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                // IsEncrypt is copied onto the new DbConnect before OpenConnection is called, an
                // order every method in this code keeps.
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Insert_EMPCP22A(dbconnect, param);

                // A null or empty ErrMsg counts as success; any text counts as a failed DAL call
                // and goes to the catch block through the throw.
                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                // Closes whichever DbConnect the dbconnect member holds at that moment, then the
                // bare throw rethrows the exception with its original stack trace.
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence as Insert_EMPCP22A, forwarding param to LhdnDAL.Insert_EMPCP22AC.
        /// </summary>
        public void Insert_EMPCP22AC(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Insert_EMPCP22AC(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence, forwarding param to LhdnDAL.Update_EMPCP22A; which row changes is decided
        /// by the DAL from param.
        /// </summary>
        public void Update_EMPCP22A(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Update_EMPCP22A(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence, forwarding param to LhdnDAL.Update_EMPCP22AC.
        /// </summary>
        public void Update_EMPCP22AC(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Update_EMPCP22AC(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence, forwarding param to LhdnDAL.Delete_EMPCP22A.
        /// </summary>
        public void Delete_EMPCP22A(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Delete_EMPCP22A(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence, forwarding param to LhdnDAL.Delete_EMPCP22AC.
        /// </summary>
        public void Delete_EMPCP22AC(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Delete_EMPCP22AC(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence, forwarding param to LhdnDAL.Delete_EMPCP22AC_ById; the key it deletes by
        /// is read from param by the DAL.
        /// </summary>
        public void Delete_EMPCP22AC_ById(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Delete_EMPCP22AC_ById(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Reads rows through LhdnDAL.Get_EMPCP22 and returns them in a new DataSet as its only
        /// table, named "EMP_CP22" so callers can look it up by that name. A non-empty ErrMsg
        /// throws before the table is added, and no partial DataSet is returned.
        /// </summary>
        public DataSet Get_EMPCP22(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                LhdnDAL LhdnDAL = new LhdnDAL();
                DataTable dt = LhdnDAL.Get_EMPCP22(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                // The table is named before it is added, so the DataSet holds it under "EMP_CP22"
                // and not under whatever name the DAL gave it.
                dt.TableName = "EMP_CP22";
                ds.Tables.Add(dt);
                dt.Dispose();

                dbconnect.CloseConnection();
                return ds;
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same open, call, check and close sequence, forwarding param to LhdnDAL.Insert_EMPCP22.
        /// </summary>
        public void Insert_EMPCP22(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Insert_EMPCP22(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence, forwarding param to LhdnDAL.Update_EMPCP22.
        /// </summary>
        public void Update_EMPCP22(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Update_EMPCP22(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same sequence, forwarding param to LhdnDAL.Delete_EMPCP22.
        /// </summary>
        public void Delete_EMPCP22(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                LhdnDAL LhdnDAL = new LhdnDAL();
                LhdnDAL.Delete_EMPCP22(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dbconnect.CloseConnection();
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        #endregion

        /* Immigration */
        public DataSet GetImmigrationPayment(Dictionary<string, Object> param, AccessTokenDB accessTokenDB, out Int32 totalEmp)
        {
            // Returns a DataSet that holds the GetAddress table first and then the employee rows
            // from GetByCompanyCodeAndEmpPassExpiry, renamed "Report". totalEmp receives the
            // number of those employee rows. It is assigned only on the normal path, because any
            // earlier throw leaves the method through the catch block.
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                // The ErrMsg check that follows stops the method before the employee query runs if
                // the message is already non-empty.
                DataTable dtAddress = this.GetAddress(param, "Addresses");

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                EmployeeDAL employeeDAL = new EmployeeDAL();
                DataTable dt = employeeDAL.GetByCompanyCodeAndEmpPassExpiry(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                // Counted from the table the DAL returned, so an empty result gives totalEmp = 0
                // and an empty "Report" table.
                totalEmp = dt.Rows.Count;

                dt.TableName = "Report";
                ds.Tables.Add(dtAddress);
                ds.Tables.Add(dt);
                dt.Dispose();
                dtAddress.Dispose();

                dbconnect.CloseConnection();
                return ds;
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /* Fomema */
        public DataSet GetFomema(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            // Same shape as GetImmigrationPayment: the GetAddress table, then employee rows from
            // GetEmpByCompanyCodeForLoginYear renamed "Report". No row count is returned.
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                DataTable dtAddress = this.GetAddress(param, "Addresses");

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                EmployeeDAL employeeDAL = new EmployeeDAL();
                DataTable dt = employeeDAL.GetEmpByCompanyCodeForLoginYear(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dt.TableName = "Report";
                ds.Tables.Add(dtAddress);
                ds.Tables.Add(dt);
                dt.Dispose();
                dtAddress.Dispose();

                dbconnect.CloseConnection();
                return ds;
            }
            catch
            {
                dbconnect.CloseConnection();
                throw;
            }
        }

        /* Tabung Haji */
        public DataSet GetTabungHaji(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            // Builds a four-table DataSet. "Main" has one subtotal row per 45-row page. The
            // GetAddress table comes next, then the detail rows as "Report" with a page number in
            // a new Id column, and finally "GrandTotal" with the sum of all amounts. Detail rows
            // whose HideWage is "H" are left out of both the page subtotals and the grand total.
            // When param["IsHideWage"] is "Y", every Main row and the grand-total row get "H" in
            // their own HideWage column.
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                // param must contain IsHideWage; if the key is missing the indexer throws, and the
                // catch block closes the connection that is already open.
                string isHideWage = param["IsHideWage"].ToString();

                DataTable dtAddress = this.GetAddress(param, "Addresses");

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                TabungHajiDAL tabungHajiDAL = new TabungHajiDAL();
                DataTable dt = tabungHajiDAL.Get(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                /* Create Total Amount Datatable*/
                DataTable dtTotal = new DataTable("GrandTotal");
                // GrandTotal always has exactly one row, with Id 1; its Total is filled in after
                // the paging loop.
                dtTotal.Columns.Add("Id", typeof(Int32));
                dtTotal.Columns.Add("Total", typeof(Double));
                dtTotal.Columns.Add("HideWage", typeof(string));
                DataRow drTotal = dtTotal.NewRow();
                drTotal["Id"] = 1;

                dtTotal.Rows.Add(drTotal);

                /* Create sub amount Datatable */
                DataTable dtMain = new DataTable("Main");

                // Main starts with the row for page 1, so the first subtotal has a row to land in
                // even when the detail table is empty.
                dtMain.Columns.Add("Id", typeof(Int32));
                dtMain.Columns.Add("Amount", typeof(Double));
                dtMain.Columns.Add("HideWage");

                DataRow drMain = dtMain.NewRow();
                drMain["Id"] = 1;
                dtMain.Rows.Add(drMain);

                // Added without a type, so this Id column holds strings; each detail row gets the
                // number of the page it falls on.
                dt.Columns.Add("Id");

                // dAmount accumulates the subtotal of the page being built, and iPage is the page
                // that row i belongs to.
                Int32 iPage = 1;
                Double dAmount = 0;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Row 0 and every row whose index is not a multiple of 45 add to the subtotal
                    // here. Rows 45, 90 and so on are counted in the break branch instead, after
                    // the previous page's total has been stored. Example with 100 rows: rows 0–44
                    // are page 1, rows 45–89 are page 2 and rows 90–99 are page 3, which gives
                    // three rows in Main.
                    if ((i % 45 != 0) || i == 0)
                    {
                        if (dt.Rows[i]["HideWage"].ToString() != "H")
                        {
                            dAmount += Double.Parse(dt.Rows[i]["Amount"].ToString());
                        }
                    }

                    // A page break. The subtotal so far belongs to the row last added to Main,
                    // which is the page that just ended. The new page's Main row is then created
                    // and dAmount is restarted.
                    if ((i % 45 == 0) && (i != 0))
                    {
                        iPage += 1;

                        drMain = dtMain.NewRow();
                        drMain["Id"] = iPage;

                        // Written before drMain is added, so Rows.Count - 1 still points at the
                        // ending page's row.
                        dtMain.Rows[dtMain.Rows.Count - 1]["Amount"] = dAmount;

                        dAmount = 0;

                        if (isHideWage == "Y")
                        {
                            dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                        }

                        // The new page's row becomes the last row, so the next break or the code
                        // after the loop writes this page's subtotal into it.
                        dtMain.Rows.Add(drMain);

                        // The page-opening row starts the new page's subtotal, with the same
                        // HideWage check used for the other rows.
                        dAmount = (dt.Rows[i]["HideWage"].ToString() != "H" ? Double.Parse(dt.Rows[i]["Amount"].ToString()) : 0) + dAmount;
                    }

                    // Set after any break, so the row that opens a page carries the new page
                    // number.
                    dt.Rows[i]["Id"] = iPage;
                }

                // The final page never reaches a break, so its subtotal is stored here. With no
                // detail rows, this writes 0 to the page-1 row.
                dtMain.Rows[dtMain.Rows.Count - 1]["Amount"] = dAmount;

                drTotal = dtTotal.Rows[dtTotal.Rows.Count - 1];

                if (isHideWage == "Y")
                {
                    drTotal["HideWage"] = "H";
                }

                object sumObject;
                // The grand total is computed separately from the page subtotals with the same
                // HideWage filter. When no row passes the filter Compute returns DBNull, whose
                // ToString is empty, so Total falls back to 0.
                sumObject = dt.Compute("SUM(Amount)", "HideWage <> 'H'");

                drTotal["Total"] = string.IsNullOrEmpty(sumObject.ToString()) ? 0 : double.Parse(sumObject.ToString());

                if (isHideWage == "Y")
                {
                    // The last Main row was never handled by the break branch, so it gets its "H"
                    // mark here.
                    dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                }

                dt.TableName = "Report";

                // Tables are added in this order: Main, the address table, Report, GrandTotal.
                ds.Tables.Add(dtMain);
                ds.Tables.Add(dtAddress);
                ds.Tables.Add(dt);
                ds.Tables.Add(dtTotal);

                dtAddress.Dispose();
                dt.Dispose();
                dtTotal.Dispose();

                dbconnect.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // Closes the connection before the exception leaves the method.
                dbconnect.CloseConnection();
                throw ex;
            }
        }

        /* PTPTN */
        public DataSet GetPTPTN(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            // Works like GetTabungHaji, but uses GetCompanyInformation for the header table and
            // lays the detail rows out on pages of uneven size with carried-forward totals in
            // Main. After paging, page 1 is returned as "Report" and pages 2–10 as
            // Report2–Report10, the last page's rows move into "ReportLastPage", and one-row
            // marker tables are added and then emptied according to the page count. Main's first
            // row also gets pageCount, the number of the last page used.
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbconnect = new DbConnect();
                dbconnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbconnect.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                // As in GetTabungHaji, a missing IsHideWage key throws once the connection is
                // open, and the catch block closes it.
                string isHideWage = param["IsHideWage"].ToString();

                DataTable dtAddress = this.GetCompanyInformation(param, "Addresses");

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                PtptnDAL ptptnDAL = new PtptnDAL();
                DataTable dt = ptptnDAL.Get(dbconnect, param);

                if (!string.IsNullOrEmpty(dbconnect.ErrMsg))
                {
                    throw new Exception(dbconnect.ErrMsg);
                }

                dt.TableName = "Report";

                /* Create Total Amount Datatable*/
                DataTable dtTotal = new DataTable("GrandTotal");
                dtTotal.Columns.Add("Id", typeof(Int32));
                dtTotal.Columns.Add("Total", typeof(Double));
                dtTotal.Columns.Add("HideWage", typeof(string));
                DataRow drTotal = dtTotal.NewRow();
                drTotal["Id"] = 1;

                dtTotal.Rows.Add(drTotal);

                /* Create sub amount Datatable */
                DataTable dtMain = new DataTable("Main");

                dtMain.Columns.Add("Id", typeof(Int32));
                dtMain.Columns.Add("Amount", typeof(Double));
                dtMain.Columns.Add("HideWage");

                DataRow drMain = dtMain.NewRow();
                drMain["Id"] = 1;
                dtMain.Rows.Add(drMain);

                // Typed Int32; it holds each row's page number, which the "Id = n" filters used
                // after the loop select on.
                dt.Columns.Add("Id", typeof(Int32));
                // Amount2–Amount10 hold the subtotals of pages 2–10. SumUpAmountN holds the
                // running total carried forward into page N. The fixed set of columns means the
                // layout covers at most 10 pages, so page 10 takes all the rows from its start on.
                dtMain.Columns.Add("Amount2", typeof(Double));
                dtMain.Columns.Add("Amount3", typeof(Double));
                dtMain.Columns.Add("Amount4", typeof(Double));
                dtMain.Columns.Add("Amount5", typeof(Double));
                dtMain.Columns.Add("Amount6", typeof(Double));
                dtMain.Columns.Add("Amount7", typeof(Double));
                dtMain.Columns.Add("Amount8", typeof(Double));
                dtMain.Columns.Add("Amount9", typeof(Double));
                dtMain.Columns.Add("Amount10", typeof(Double));
                dtMain.Columns.Add("SumUpAmount2", typeof(Double));
                dtMain.Columns.Add("SumUpAmount3", typeof(Double));
                dtMain.Columns.Add("SumUpAmount4", typeof(Double));
                dtMain.Columns.Add("SumUpAmount5", typeof(Double));
                dtMain.Columns.Add("SumUpAmount6", typeof(Double));
                dtMain.Columns.Add("SumUpAmount7", typeof(Double));
                dtMain.Columns.Add("SumUpAmount8", typeof(Double));
                dtMain.Columns.Add("SumUpAmount9", typeof(Double));
                dtMain.Columns.Add("SumUpAmount10", typeof(Double));

                Int32 iPage = 1;
                Double dAmount = 0;

                // Page 1 holds 10 rows, and later breaks fall on absolute row indexes that are
                // multiples of 45. Rows 0–9 are page 1, rows 10–44 are page 2 (35 rows), rows
                // 45–89 are page 3, and so on, up to page 10, which holds rows 360 onward.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Int32 iMaxRow = 0;

                    // The limit is chosen from the current page before the break test, so i = 10
                    // opens page 2. After that, only multiples of 45 open new pages, up to page 10.
                    if (iPage == 1)
                    {
                        iMaxRow = 10;
                    }
                    else
                    {
                        iMaxRow = 45;
                    }

                    // Example with 12 rows: rows 0–9 add up as page 1. At i = 10 the break branch
                    // stores that sum and row 10 starts page 2. Row 11 then adds to page 2 here.
                    if ((i % iMaxRow != 0) || i == 0 || iPage == 10)
                    {
                        if (dt.Rows[i]["HideWage"].ToString() != "H")
                        {
                            dAmount += Double.Parse(dt.Rows[i]["Amount"].ToString());
                        }
                    }

                    // The iPage < 10 test stops new pages at 10, matching the iPage == 10 case
                    // above, so from then on every row goes into page 10's subtotal.
                    if ((i % iMaxRow == 0) && (i != 0) && iPage < 10)
                    {
                        iPage += 1;

                        drMain = dtMain.NewRow();
                        drMain["Id"] = iPage;

                        // Page 2 opening: the page-1 subtotal goes into both Amount and
                        // SumUpAmount2 of the page-1 row, which is still the last row in Main at
                        // this point.
                        if (iPage == 2)
                        {
                            dtMain.Rows[dtMain.Rows.Count - 1]["Amount"] = dAmount;
                            dtMain.Rows[dtMain.Rows.Count - 1][string.Format("SumUpAmount{0}", iPage)] = dAmount;
                        }
                        else
                        {
                            // Later breaks write the ending page's subtotal to Amount{n-1} on that
                            // page's row, add it to the SumUpAmount{n-1} value already read from
                            // the same row, and copy the result into SumUpAmount{n} of that row.
                            dtMain.Rows[dtMain.Rows.Count - 1][string.Format("Amount{0}", (iPage - 1))] = dAmount;
                            dtMain.Rows[dtMain.Rows.Count - 1][string.Format("SumUpAmount{0}", (iPage - 1))] = dAmount + double.Parse(dtMain.Rows[dtMain.Rows.Count - 1][string.Format("SumUpAmount{0}", (iPage - 1))].ToString());
                            dtMain.Rows[dtMain.Rows.Count - 1][string.Format("SumUpAmount{0}", iPage)] = double.Parse(dtMain.Rows[dtMain.Rows.Count - 1][string.Format("SumUpAmount{0}", (iPage - 1))].ToString());
                        }

                        dAmount = 0;

                        if (isHideWage == "Y")
                        {
                            dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                        }

                        // The page-opening row starts the new page's subtotal with the HideWage
                        // check.
                        dAmount = (dt.Rows[i]["HideWage"].ToString() != "H" ? Double.Parse(dt.Rows[i]["Amount"].ToString()) : 0) + dAmount;
                    }

                    // Set after the break branch, so the row that opens a page is numbered with
                    // its new page.
                    dt.Rows[i]["Id"] = iPage;
                }

                // Added only after the loop; only the last Main row gets a value, which is the
                // last page's own subtotal.
                dtMain.Columns.Add("AmountEnd", typeof(Double));

                // A one-page report keeps its subtotal in Amount. Otherwise the last page's
                // subtotal goes to Amount{iPage} and is added to the SumUpAmount{iPage} value read
                // from that same row.
                if (iPage == 1)
                {
                    dtMain.Rows[dtMain.Rows.Count - 1]["Amount"] = dAmount;
                    dtMain.Rows[dtMain.Rows.Count - 1]["AmountEnd"] = dAmount;
                }
                else
                {
                    dtMain.Rows[dtMain.Rows.Count - 1][string.Format("Amount{0}", iPage)] = dAmount;
                    dtMain.Rows[dtMain.Rows.Count - 1][string.Format("SumUpAmount{0}", iPage)] = dAmount + double.Parse(dtMain.Rows[dtMain.Rows.Count - 1][string.Format("SumUpAmount{0}", iPage)].ToString());
                    dtMain.Rows[dtMain.Rows.Count - 1]["AmountEnd"] = dAmount;
                }

                // The grand-total row and the HideWage marking follow the same steps as in
                // GetTabungHaji.
                drTotal = dtTotal.Rows[dtTotal.Rows.Count - 1];

                if (isHideWage == "Y")
                {
                    drTotal["HideWage"] = "H";
                }

                object sumObject;
                sumObject = dt.Compute("SUM(Amount)", "HideWage <> 'H'");

                drTotal["Total"] = string.IsNullOrEmpty(sumObject.ToString()) ? 0 : double.Parse(sumObject.ToString());

                if (isHideWage == "Y")
                {
                    dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                }

                // Detail rows are split into one table per page, named Report1–Report10, by
                // matching the "Id" column. Pages beyond 10 get no table.
                var reportTable1Table = this.CloneDataTableSet(dt, "Report", 1, "Id = 1");
                var reportTable2Table = this.CloneDataTableSet(dt, "Report", 2, "Id = 2");
                var reportTable3Table = this.CloneDataTableSet(dt, "Report", 3, "Id = 3");
                var reportTable4Table = this.CloneDataTableSet(dt, "Report", 4, "Id = 4");
                var reportTable5Table = this.CloneDataTableSet(dt, "Report", 5, "Id = 5");
                var reportTable6Table = this.CloneDataTableSet(dt, "Report", 6, "Id = 6");
                var reportTable7Table = this.CloneDataTableSet(dt, "Report", 7, "Id = 7");
                var reportTable8Table = this.CloneDataTableSet(dt, "Report", 8, "Id = 8");
                var reportTable9Table = this.CloneDataTableSet(dt, "Report", 9, "Id = 9");
                var reportTable10Table = this.CloneDataTableSet(dt, "Report", 10, "Id = 10");
                // Every case of the switch below reassigns it, so this empty table is never the
                // one returned.
                var reportTableLastPageTable = new DataTable();
                // Each marker table holds one row with Exist set to true. Some of them are emptied
                // later, and whether their row remains is what sets them apart.
                var reportHeaderEnd = this.ReturnReportHeader("ReportHeaderEnd");
                var reportHeader2 = this.ReturnReportHeader("ReportHeader2");
                var reportHeader3 = this.ReturnReportHeader("ReportHeader3");
                var reportHeader4 = this.ReturnReportHeader("ReportHeader4");
                var reportHeader5 = this.ReturnReportHeader("ReportHeader5");
                var reportHeader6 = this.ReturnReportHeader("ReportHeader6");
                var reportHeader7 = this.ReturnReportHeader("ReportHeader7");
                var reportHeader8 = this.ReturnReportHeader("ReportHeader8");
                var reportHeader9 = this.ReturnReportHeader("ReportHeader9");

                // The last page's rows move into ReportLastPage. They are copied out, then the
                // numbered table is cleared so those rows appear only once. Example: with 3 pages,
                // Report3 ends up empty and ReportLastPage holds page 3. With one page, the
                // default case gives ReportLastPage dt's columns and no rows, and page 1 stays in
                // Report.
                switch (iPage)
                {
                    case 2:
                        reportTableLastPageTable = reportTable2Table.Copy();
                        reportTable2Table.Clear();
                        break;
                    case 3:
                        reportTableLastPageTable = reportTable3Table.Copy();
                        reportTable3Table.Clear();
                        break;
                    case 4:
                        reportTableLastPageTable = reportTable4Table.Copy();
                        reportTable4Table.Clear();
                        break;
                    case 5:
                        reportTableLastPageTable = reportTable5Table.Copy();
                        reportTable5Table.Clear();
                        break;
                    case 6:
                        reportTableLastPageTable = reportTable6Table.Copy();
                        reportTable6Table.Clear();
                        break;
                    case 7:
                        reportTableLastPageTable = reportTable7Table.Copy();
                        reportTable7Table.Clear();
                        break;
                    case 8:
                        reportTableLastPageTable = reportTable8Table.Copy();
                        reportTable8Table.Clear();
                        break;
                    case 9:
                        reportTableLastPageTable = reportTable9Table.Copy();
                        reportTable9Table.Clear();
                        break;
                    case 10:
                        reportTableLastPageTable = reportTable10Table.Copy();
                        reportTable10Table.Clear();
                        break;
                    default:
                        reportTableLastPageTable = dt.Clone();
                        break;
                }

                // The full detail table is dropped, and "Report" becomes a copy of Report1, so in
                // the result "Report" holds only page-1 rows.
                dt.Clear();
                dt = reportTable1Table.Copy();
                dt.TableName = "Report";
                reportTableLastPageTable.TableName = "ReportLastPage";
                // pageCount is set only on Main's first row; the other Main rows leave it DBNull.
                dtMain.Columns.Add("pageCount", typeof(Int32));
                dtMain.Rows[0]["pageCount"] = iPage;

                ds.Tables.Add(dt);
                ds.Tables.Add(reportTable2Table);
                ds.Tables.Add(reportTable3Table);
                ds.Tables.Add(reportTable4Table);
                ds.Tables.Add(reportTable5Table);
                ds.Tables.Add(reportTable6Table);
                ds.Tables.Add(reportTable7Table);
                ds.Tables.Add(reportTable8Table);
                ds.Tables.Add(reportTable9Table);
                ds.Tables.Add(reportTable10Table);
                ds.Tables.Add(reportTableLastPageTable);
                ds.Tables.Add(reportHeaderEnd);
                ds.Tables.Add(reportHeader2);
                ds.Tables.Add(reportHeader3);
                ds.Tables.Add(reportHeader4);
                ds.Tables.Add(reportHeader5);
                ds.Tables.Add(reportHeader6);
                ds.Tables.Add(reportHeader7);
                ds.Tables.Add(reportHeader8);
                ds.Tables.Add(reportHeader9);
                // Must run after the ReportHeader tables are in ds, because it finds them by name.
                // With iPage at 10 it clears none of them.
                this.ClearDtReportHeaderDataBasedOnPageCount(iPage, ds);
                // Main, the company table and GrandTotal are added after the page and marker
                // tables, so they come last in the DataSet.
                ds.Tables.Add(dtMain);
                ds.Tables.Add(dtAddress);
                ds.Tables.Add(dtTotal);

                dtAddress.Dispose();

                dt.Dispose();
                dtTotal.Dispose();

                dt.Dispose();
                reportTable2Table.Dispose();
                reportTable3Table.Dispose();
                reportTable4Table.Dispose();
                reportTable5Table.Dispose();
                reportTable6Table.Dispose();
                reportTable7Table.Dispose();
                reportTable8Table.Dispose();
                reportTable9Table.Dispose();
                reportTable10Table.Dispose();
                reportHeaderEnd.Dispose();
                reportHeader2.Dispose();
                reportHeader3.Dispose();
                reportHeader4.Dispose();
                reportHeader5.Dispose();
                reportHeader6.Dispose();
                reportHeader7.Dispose();
                reportHeader8.Dispose();
                reportHeader9.Dispose();

                dbconnect.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // Closes the connection before the exception leaves the method.
                dbconnect.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns a new table with targetTable's columns and only the rows that match expression.
        /// Its name is tableName followed by id, so "Report" and 3 give "Report3". Clone copies the
        /// schema without rows, and ImportRow copies each selected row with its values and row
        /// state, which leaves targetTable unchanged. A filter that matches nothing gives an empty
        /// table with the full schema.
        /// </summary>
        private DataTable CloneDataTableSet(DataTable targetTable, string tableName, Int32 id, string expression)
        {
            var newDataTable = new DataTable();
            var newDataTableName = tableName + id.ToString();
            newDataTable = targetTable.Clone();
            newDataTable.Clear();
            newDataTable.TableName = newDataTableName;
            var dataRows = targetTable.Select(expression);

            foreach (var row in dataRows)
            {
                newDataTable.ImportRow(row);
            }

            return newDataTable;
        }

        /// <summary>
        /// Builds a one-column, one-row table named tableName.Trim() with Exist set to true. The
        /// column and row are the same for every marker; only the name sets one table apart from
        /// another.
        /// </summary>
        private DataTable ReturnReportHeader(string tableName)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("Exist", typeof(System.Boolean));

            var dataRow = dataTable.NewRow();
            dataRow["Exist"] = true;

            dataTable.Rows.Add(dataRow);
            dataTable.TableName = tableName.Trim();

            return dataTable;
        }

        /// <summary>
        /// Empties marker tables from ReportHeader9 down to ReportHeader{page}. When page is 1 the
        /// loop reaches i = 1 and empties ReportHeaderEnd, because there is no ReportHeader1.
        /// Example: page 4 clears ReportHeader9 through ReportHeader4 and keeps ReportHeader2,
        /// ReportHeader3 and ReportHeaderEnd. Page 10 clears nothing, and page 1 clears all nine.
        /// Cleared tables stay in ds with their columns.
        /// </summary>
        private void ClearDtReportHeaderDataBasedOnPageCount(int page, DataSet ds)
        {
            for (int i = 9; i >= page; i--)
            {
                if (i > 1)
                {
                    ds.Tables[$"ReportHeader{i}"].Clear();
                }
                else
                {
                    ds.Tables["ReportHeaderEnd"].Clear();
                }
            }
        }
    }
}
