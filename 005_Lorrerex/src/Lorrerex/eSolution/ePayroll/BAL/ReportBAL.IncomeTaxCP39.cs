/*
 * Builds income tax report data sets and a fixed-width CP39 text return from payroll data. Each
 * public entry point opens a connection into the shared zo field and adds the FORM_E company
 * number to the caller's param dictionary as CompanyIn. It then loads rows through DAL classes,
 * reshapes them in memory, and closes the connection on both success and failure. The calculation
 * methods adjust amounts row by row, and GetCP39Form splits rows into pages with running totals.
 * PrepareCP39DisketteReturn writes a header through HeaderCP39 and one line per row through
 * DetailCP39. Because zo is an instance field, each call on the same ReportBAL replaces the
 * previous connection object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

using IO = System.IO.Compression;
using EpayrollServiceLibrary;
using FlexCel.Report;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Net.Mail;
using Renci.SshNet;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// Returns one table of tax calculation rows with amounts cut to two decimals. It then
        /// fills each employee's "X" row with figures from that employee's "B" row and works out
        /// the MTD4C and MTD5 steps on both rows of the pair.
        /// </summary>
        public DataSet GetIncomeTaxCalculation(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                // The connection lives in the shared zo field, which the DAL calls and the catch
                // block both use; it has to be open before any DAL call below.
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                DataSet dataSet = new DataSet();

                StatutoryBAL _statutoryBAL = new StatutoryBAL();
                // Dictionary.Add throws if "CompanyIn" is already a key, so each call needs a
                // param dictionary that hasn't already been passed to one of these methods.
                string _iNO = _statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", _iNO);

                IncomeTaxMalaysiaDAL _incomeTaxMalaysiaDAL = new IncomeTaxMalaysiaDAL();
                using (DataTable dtReport = _incomeTaxMalaysiaDAL.GetIncomeTaxCalculation(zo, param, "Report"))
                {

                    // DAL failures surface through zo.ErrMsg rather than as exceptions, so each
                    // fetch is followed by this check; a non-empty message is raised here and
                    // reaches the catch, which closes the connection.
                    if (!string.IsNullOrEmpty(zo.ErrMsg))
                    {
                        throw new Exception(zo.ErrMsg);
                    }

                    foreach (DataRow dr in dtReport.Rows)
                    {
                        // Truncates toward zero rather than rounding: 123.456 becomes 12345.6,
                        // then 12345, then 123.45; -1.239 becomes -1.23.
                        dr["Current"] = Math.Truncate(100 * Convert.ToDecimal(dr["Current"].ToString())) / 100;
                        dr["CurrentValue"] = Math.Truncate(100 * Convert.ToDecimal(dr["CurrentValue"].ToString())) / 100;

                        // Only "N" rows have NETT_TAX_AMT passed through RTF_Highest5Cent here; an
                        // "X" row's NETT_TAX_AMT stays as loaded and is used further down.
                        if (dr["TAX_TYPE"].ToString() == "N")
                        {
                            dr["NETT_TAX_AMT"] = RTF_Highest5Cent(Convert.ToDouble(dr["NETT_TAX_AMT"].ToString()));
                        }
                    }

                    // Each B row is paired with the first X row that has the same EMP_NO; B rows
                    // with no X partner are left unchanged.
                    List<DataRow> filterDTRowsB = dtReport.AsEnumerable().Where(x => x["TAX_TYPE"].ToString() == "B").ToList();

                    for (int iRow = 0; iRow < filterDTRowsB.Count; iRow++)
                    {
                        DataRow drB = filterDTRowsB[iRow];

                        // FirstOrDefault takes only the first match, so a second X row for the
                        // same employee receives none of these values.
                        DataRow dr = dtReport.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString() == drB["EMP_NO"].ToString() && x["TAX_TYPE"].ToString() == "X");
                        if (dr != null)
                        {
                            dr["CSText1"] = drB["CSText1"].ToString();
                            dr["CSText2"] = drB["CSText2"].ToString();
                            dr["CSText3"] = drB["CSText3"].ToString();
                            // F_P and TAX_YEAR_AMT land on the X row as formatted strings, e.g.
                            // 1234.5 becomes "1234.50" for F_P and "1,234.50" for TAX_YEAR_AMT.
                            dr["F_P"] = decimal.Parse(drB["F_P"].ToString()).ToString("#0.00");
                            dr["TAX_YEAR_AMT"] = decimal.Parse(drB["TAX_YEAR_AMT"].ToString()).ToString("#,0.00");
                            // The text shows MTDBValue rounded to two places, while the value
                            // below uses it unrounded, so the shown formula and the stored figure
                            // can differ in the last cent.
                            drB["MTD4CText"] = decimal.Parse(drB["TAX_YEAR_AMT"].ToString()).ToString("#,0.00")
                                                        + " - [ "
                                                        + decimal.Round(decimal.Parse(dr["MTDBValue"].ToString()), 2).ToString("#,0.00")
                                                        + " + "
                                                        + decimal.Parse(drB["F_Z"].ToString()).ToString("#,0.00")
                                                        + " ]";
                            // MTD4C = TAX_YEAR_AMT - (MTDBValue + F_Z); every input comes from the
                            // B row except MTDBValue, which comes from the X row.
                            drB["MTD4CValue"] = decimal.Parse(drB["TAX_YEAR_AMT"].ToString())
                                                        - (
                                                            decimal.Parse(dr["MTDBValue"].ToString())
                                                            + decimal.Parse(drB["F_Z"].ToString())
                                                        );
                            // Any result under 10, negatives included, becomes 0: 1200 - (1100 +
                            // 95) = 5 gives 0, while 1200 - (1100 + 50) = 50 is kept.
                            if (decimal.Parse(drB["MTD4CValue"].ToString()) < 10)
                            {
                                drB["MTD4CValue"] = 0.0;
                            }

                            drB["MTD5Text"] = decimal.Parse(dr["NetMTD"].ToString()).ToString("#,0.00")
                                                        + " + "
                                                        + decimal.Parse(drB["MTD4CValue"].ToString()).ToString("#,0.00");

                            // MTD5 adds the X row's NetMTD to the MTD4C just stored on the B row;
                            // NetMTD 300 with MTD4C 50 gives 350.
                            drB["MTD5Value"] = decimal.Parse(dr["NetMTD"].ToString())
                                                    + decimal.Parse(drB["MTD4CValue"].ToString());

                            // The X row gets the same MTD4C text and value from the same inputs,
                            // so both rows of the pair carry matching figures.
                            dr["MTD4CText"] = decimal.Parse(drB["TAX_YEAR_AMT"].ToString()).ToString("#,0.00")
                                                        + " - [ "
                                                        + decimal.Round(decimal.Parse(dr["MTDBValue"].ToString()), 2).ToString("#,0.00")
                                                        + " + "
                                                        + decimal.Parse(drB["F_Z"].ToString()).ToString("#,0.00")
                                                        + " ]";
                            dr["MTD4CValue"] = decimal.Parse(drB["TAX_YEAR_AMT"].ToString())
                                                        - (
                                                            decimal.Parse(dr["MTDBValue"].ToString())
                                                            + decimal.Parse(drB["F_Z"].ToString())
                                                        );
                            // Same under-10 rule as on the B row.
                            if (decimal.Parse(dr["MTD4CValue"].ToString()) < 10)
                            {
                                dr["MTD4CValue"] = 0.0;
                            }

                            dr["MTD5Text"] = decimal.Parse(dr["NetMTD"].ToString()).ToString("#,0.00")
                                                        + " + "
                                                        + decimal.Parse(drB["MTD4CValue"].ToString()).ToString("#,0.00");

                            // Reads MTD4CValue from drB, which came from the same inputs and was
                            // floored the same way, so it equals the X row's own value.
                            dr["MTD5Value"] = decimal.Parse(dr["NetMTD"].ToString())
                                                    + decimal.Parse(drB["MTD4CValue"].ToString());

                            // Overwrites the plain sum just written, so only the X row's MTD5Value
                            // goes through RTF_Highest5Cent; the B row keeps the plain sum.
                            dr["MTD5Value"] = RTF_Highest5Cent(Convert.ToDouble(dr["MTD5Value"].ToString()));

                            // Order matters here. The B row receives the X row's NETT_TAX_AMT as
                            // loaded, before the X row's own MTDCurrent is derived from it through
                            // RTF_Highest5Cent and formatted with two decimals.
                            drB["MTDCurrent"] = dr["NETT_TAX_AMT"].ToString();

                            dr["MTDCurrent"] = RTF_Highest5Cent(Convert.ToDouble(dr["NETT_TAX_AMT"].ToString())).ToString("0.00");
                        }

                    }

                    dataSet.Tables.Add(dtReport);

                }

                // Closed on the success path; on failure the catch closes it and rethrows with
                // throw;, which keeps the original stack trace.
                zo.CloseConnection();

                return dataSet;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Returns two tables. The first holds detail calculation rows with the
        /// Gross_Yearly_PCB_Difference and Step4Value floors applied; the second holds only the
        /// employees that have at least one such row.
        /// </summary>
        public DataSet GetIncomeTaxDetailCalculation(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                DataSet dataSet = new DataSet();

                StatutoryBAL _statutoryBAL = new StatutoryBAL();
                string _iNO = _statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", _iNO);

                IncomeTaxMalaysiaDAL _incomeTaxMalaysiaDAL = new IncomeTaxMalaysiaDAL();
                DataTable dtReport = _incomeTaxMalaysiaDAL.GetIncomeTaxDetailCalculation(zo, param, "Report");


                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                foreach (DataRow dr in dtReport.Rows)
                {
                    if (dr["TAX_TYPE"].ToString() == "N")
                    {
                        // Only N rows with a nonzero CUR_ZAKAT_AMT have NetMTDValue passed through
                        // RTF_Highest5Cent, stored back in string form; all other rows keep the
                        // loaded value.
                        if (Convert.ToDouble(dr["CUR_ZAKAT_AMT"].ToString()) != 0.0)
                        {
                            dr["NetMTDValue"] = RTF_Highest5Cent(Convert.ToDouble(dr["NetMTDValue"].ToString())).ToString();
                        }
                    }
                }

                EmployeeDAL _employeeDAL = new EmployeeDAL();
                DataTable dtEmp = _employeeDAL.GetEmp(zo, param, "Employee");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Keeps only employees whose trimmed EMP_NO matches a report row. Stepping i back
                // after Remove makes the next pass read the row that shifted into the freed slot:
                // for A, B, C with B unmatched, i=1 removes B, drops to 0, and the loop moves on
                // to index 1, now C.
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    DataRow drEmp = dtEmp.Rows[i];
                    DataRow dr = dtReport.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == drEmp["EMP_NO"].ToString().Trim());
                    if (dr == null)
                    {
                        dtEmp.Rows.Remove(drEmp);
                        i--;
                    }
                }

                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    DataRow dr = dtReport.Rows[i];
                    // Difference = TAX_YEAR_AMT - (Gross_Yearly_PCB_BonusTempNormal + F_Z), worked
                    // in double.
                    var _dtDifference = double.Parse(dr["TAX_YEAR_AMT"].ToString()) - (double.Parse(dr["Gross_Yearly_PCB_BonusTempNormal"].ToString()) + double.Parse(dr["F_Z"].ToString()));
                    // With either negative flag set to "Y", only differences from 0 up to but not
                    // including 10 become 0, and negatives pass through unrounded; 9.5 becomes 0
                    // and -25 stays -25.
                    if (dr["NEGATIVE_KT"].ToString() == "Y" || dr["NEGATIVE_YT"].ToString() == "Y")
                    {
                        if (_dtDifference >= 0.0 && _dtDifference < 10.0)
                        {
                            dr["Gross_Yearly_PCB_Difference"] = 0;
                        }
                        else
                        {
                            dr["Gross_Yearly_PCB_Difference"] = _dtDifference;
                        }
                    }
                    else
                    {
                        // Without either flag, anything under 10, negatives included, becomes 0,
                        // so -25 becomes 0 on this path.
                        if (_dtDifference < 10.0)
                        {
                            dr["Gross_Yearly_PCB_Difference"] = 0;
                        }
                        else
                        {
                            // Passes through the double's string form into decimal, so the
                            // rounding works on the printed digits: 12.345 becomes 12.35 with
                            // AwayFromZero, where the default to-even rounding would give 12.34.
                            dr["Gross_Yearly_PCB_Difference"] = decimal.Round(decimal.Parse(_dtDifference.ToString()), 2, MidpointRounding.AwayFromZero);
                        }
                                                
                    }

                    // Step4Value follows the same flag rules as the difference, except that on the
                    // unflagged path values of 10 or more are left as loaded, unrounded.
                    var _dtStep4Value = double.Parse(dr["Step4Value"].ToString());
                    if (dr["NEGATIVE_KT"].ToString() == "Y" || dr["NEGATIVE_YT"].ToString() == "Y")
                    {
                        if (_dtStep4Value >= 0.0  && _dtStep4Value < 10.0)
                        {
                            dr["Step4Value"] = 0;
                        }
                        else
                        {
                            dr["Step4Value"] = _dtStep4Value;
                        }
                    }
                    else
                    {
                        if (_dtStep4Value < 10.0)
                        {
                            dr["Step4Value"] = 0;
                        }
                    }
                }

                // Table order in the DataSet is the report table first, then the filtered employee
                // table.
                dataSet.Tables.Add(dtReport);
                dataSet.Tables.Add(dtEmp);
                dtReport.Dispose();
                dtEmp.Dispose();
                zo.CloseConnection();


                return dataSet;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Returns the tax history rows and the employees that appear in them, without changing any
        /// amounts.
        /// </summary>
        public DataSet GetIncomeTaxHistory(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                DataSet dataSet = new DataSet();

                StatutoryBAL _statutoryBAL = new StatutoryBAL();
                string _iNO = _statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", _iNO);

                IncomeTaxMalaysiaDAL _incomeTaxMalaysiaDAL = new IncomeTaxMalaysiaDAL();
                DataTable dtReport = _incomeTaxMalaysiaDAL.GetIncomeTaxHistory(zo, param, "Report");

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
            

                EmployeeDAL _employeeDAL = new EmployeeDAL();
                DataTable dtEmp = _employeeDAL.GetEmp(zo, param, "Employee");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Same filtering as in GetIncomeTaxDetailCalculation: employees with no matching
                // trimmed EMP_NO are removed, with i stepped back after each removal.
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    DataRow drEmp = dtEmp.Rows[i];
                    DataRow dr = dtReport.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == drEmp["EMP_NO"].ToString().Trim());
                    if (dr == null)
                    {
                        dtEmp.Rows.Remove(drEmp);
                        i--;
                    }
                }


                dataSet.Tables.Add(dtReport);
                dataSet.Tables.Add(dtEmp);
                dtReport.Dispose();
                dtEmp.Dispose();
                zo.CloseConnection();
                return dataSet;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Builds the tables for a paged CP39 form: addresses, company, report rows tagged with a
        /// page number, and a Main table with one row per page holding running PCB and CP38 totals.
        /// The out value page is the number of pages.
        /// </summary>
        public DataSet GetCP39Form(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out int page)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                DataSet dataSet = new DataSet();

                StatutoryBAL _statutoryBAL = new StatutoryBAL();
                string _iNO = _statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", _iNO);

                // IsHideWage and COMPANYCODE must both be keys in param; the indexer throws
                // KeyNotFoundException otherwise.
                string hideWage = param["IsHideWage"].ToString();
                string cCode = param["COMPANYCODE"].ToString();

                DataTable dtAdd = GetAddress(param, "Addresses");
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                dataSet.Tables.Add(dtAdd);
                dtAdd.Dispose();

                CompanyDAL _companyDAL = new CompanyDAL();
                DataTable dtCompany = _companyDAL.GetByCompanyCode(zo, param);
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                // Renamed to Company before joining the DataSet, so the table is reachable under
                // that name.
                dtCompany.TableName = "Company";
                dataSet.Tables.Add(dtCompany);
                dtCompany.Dispose();

                CP39FormDAL _cP39FormDAL = new CP39FormDAL();
                DataTable dtReport = _cP39FormDAL.Get(zo, param);
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Page 1's Main row exists before the loop, so a report with no rows still yields
                // one Main row, page = 1, and zero totals.
                page = 1;
                DataTable dtMain = new DataTable("Main");
                dtMain.Columns.Add("Id", typeof(int));
                dtMain.Columns.Add("PreSubPCB", typeof(double));
                dtMain.Columns.Add("PreSubCP38", typeof(double));
                dtMain.Columns.Add("SubPCB", typeof(double));
                dtMain.Columns.Add("SubCP38", typeof(double));
                dtMain.Columns.Add("GrandJumlah", typeof(double));
                dtMain.Columns.Add("PreHideWage", typeof(string));
                dtMain.Columns.Add("HideWage", typeof(string));
                DataRow row = dtMain.NewRow();
                row["Id"] = 1;
                dtMain.Rows.Add(row);

                dtReport.Columns.Add("Id");

                double subPCB = 0;
                double subCP38 = 0;

                // The break index starts at 10 and grows by 30 at each break, so page 1 holds rows
                // 0–9 and every later page holds 30 rows, with breaks at 10, 40, 70, 100 and so
                // on. Each new limit is the old one plus 30, so the next index divisible by it is
                // the limit itself.
                int totalRecordPerPage = 10;

                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    // Rows that don't start a new page are added to the totals here; a row that
                    // starts a page is added after the carry-forward below. Rows marked HideWage
                    // "H" never enter the totals.
                    if (i % totalRecordPerPage != 0 || i == 0)
                    {
                        if (dtReport.Rows[i]["HideWage"].ToString() != "H")
                        {
                            subPCB += double.Parse(dtReport.Rows[i]["PCB"].ToString());
                            subCP38 += double.Parse(dtReport.Rows[i]["CP38"].ToString());
                        };

                    }

                    // At a break, the previous page's Main row is closed with the totals so far,
                    // and the new page's row opens with those same totals as its PreSub values.
                    // Totals are never reset, so SubPCB is cumulative: with PCB 100 on every
                    // visible row, page 1 closes at 1000 and page 2 at 4000.
                    if (i % totalRecordPerPage == 0 && i != 0)
                    {
                        page = page + 1;
                        row = dtMain.NewRow();
                        row["Id"] = page;
                        row["PreSubPCB"] = subPCB;
                        row["PreSubCP38"] = subCP38;
                        dtMain.Rows[dtMain.Rows.Count - 1]["SubPCB"] = subPCB;
                        dtMain.Rows[dtMain.Rows.Count - 1]["SubCP38"] = subCP38;
                        dtMain.Rows[dtMain.Rows.Count - 1]["GrandJumlah"] = subPCB + subCP38;
                        // With IsHideWage "Y", the row being closed always gets HideWage "H".
                        // PreHideWage "H" is set only at breaks from page 3 onward, so it lands on
                        // pages 2 through the second-to-last; the final block below sets only
                        // HideWage.
                        if (hideWage == "Y")
                        {
                            if (page > 2)
                            {
                                dtMain.Rows[dtMain.Rows.Count - 1]["PreHideWage"] = "H";
                            }
                            dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                        }

                       dtMain.Rows.Add(row);
                       // The first row of a new page is added after the carry-forward, with the
                       // same HideWage check.
                       if (dtReport.Rows[i]["HideWage"].ToString() != "H")
                       {
                           subPCB = double.Parse(dtReport.Rows[i]["PCB"].ToString()) + subPCB;
                           subCP38 = double.Parse(dtReport.Rows[i]["CP38"].ToString()) + subCP38;
                       }

                        // page is at least 2 after the increment, so every break widens the next
                        // page by 30.
                        if (page >= 2)
                        {
                            totalRecordPerPage += 30;
                        }
                    }

                    // Id is set after any break, so the row that starts a page carries the new
                    // page number.
                    dtReport.Rows[i]["Id"] = page;
                }

                // Closes the last page's Main row with the final cumulative totals, which no break
                // does for it.
                dtMain.Rows[dtMain.Rows.Count - 1]["SubPCB"] = subPCB;
                dtMain.Rows[dtMain.Rows.Count - 1]["SubCP38"] = subCP38;
                dtMain.Rows[dtMain.Rows.Count - 1]["GrandJumlah"] = subPCB + subCP38;

                if (hideWage == "Y")
                {
                    dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                }


                // Sorting by RowNo happens after page Ids are assigned, so Ids follow the order
                // the DAL returned. ToTable builds a new table in RowNo order, which is then named
                // Report.
                dtReport.DefaultView.Sort = "RowNo";
                dtReport = dtReport.DefaultView.ToTable();

                dtReport.TableName = "Report";
                dataSet.Tables.Add(dtReport);
                // Final table order in the DataSet: Addresses, Company, Report, Main.
                dataSet.Tables.Add(dtMain);
                dtReport.Dispose();
                dtMain.Dispose();
                zo.CloseConnection();
                return dataSet;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Produces the CP39 text return: a header line, then one fixed-width detail line per row,
        /// then a trailing newline. Rows come from LHDNQuery when CODE is "AMBL" and from
        /// CP39FormDAL otherwise.
        /// </summary>
        public StringBuilder PrepareCP39DisketteReturn(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                DataSet dataSet = new DataSet();

                StatutoryBAL _statutoryBAL = new StatutoryBAL();
                string _iNO = _statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", _iNO);

                CP39FormDAL _cP39FormDAL = new CP39FormDAL();

                var dtReport = new DataTable();

                // ContainsKey guards the lookup, so a missing CODE takes the DAL path.
                if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                {
                    dtReport = LHDNQuery(param);
                }
                else
                {
                    dtReport = _cP39FormDAL.GetCP39DisketteDetail(zo, param);
                }
                
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                var returnData = new StringBuilder();
                // HeaderCP39 queries through zo, so it has to run before the close. It goes first
                // because DetailCP39 starts each record with a newline and adds none ahead of the
                // header.
                returnData = HeaderCP39(returnData, param);
                returnData = DetailCP39(returnData, param, dtReport);
                returnData.Append(Environment.NewLine);

                dtReport.Dispose();
                zo.CloseConnection();
                return returnData;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Appends one header record. It writes "H", the cleaned employer reference twice, and
        /// LoginYear and LoginMonth as given, then PCB and CP38 totals and counts from the header
        /// query. It reads through the open zo connection, and both queries must return at least
        /// one row.
        /// </summary>
        public StringBuilder HeaderCP39(StringBuilder sb, Dictionary<string, object> param)
        {
            sb.Append("H");

            // TAX REFERENCE NO
            StatutoryDAL _statutoryDAL = new StatutoryDAL();
            DataTable dtStat = _statutoryDAL.GetByTransType(zo, param);
            if (!string.IsNullOrEmpty(zo.ErrMsg))
            {
                throw new Exception(zo.ErrMsg);
            }

            // Removes every "E", "-" and space from TRANSVALUE: "E 123-4567" becomes "1234567",
            // padded to "0001234567". Longer values keep their first 10 characters.
            string statutoryValue = dtStat.Rows[0]["TRANSVALUE"].ToString().Replace("E", "").Replace("-", "").Replace(" ", "");

            if (statutoryValue.Length > 10)
            {
                statutoryValue = statutoryValue.Substring(0, 10).PadLeft(10, '0');
            }
            else
            {
                statutoryValue = statutoryValue.PadLeft(10, '0');
            }
            sb.Append(statutoryValue);

            // EMPLOYER E NO
            string eNO = dtStat.Rows[0]["TRANSVALUE"].ToString().Replace("E", "").Replace("-", "").Replace(" ", "");
            if (eNO.Length > 10)
            {
                eNO = eNO.Substring(0, 10).PadLeft(10, '0');
            }
            else
            {
                eNO = eNO.PadLeft(10, '0');
            }
            sb.Append(eNO);
            sb.Append(param["LoginYear"].ToString());
            sb.Append(param["LoginMonth"].ToString());

            CP39FormDAL _cP39FormDAL = new CP39FormDAL();
            DataTable dtReport = _cP39FormDAL.GetCP39DisketteHeader(zo, param);
            if (!string.IsNullOrEmpty(zo.ErrMsg))
            {
                throw new Exception(zo.ErrMsg);
            }

            // Minus signs are dropped, the integer part is left-padded to 10 -
            // defaultDecimalPlace, and the fraction is right-padded to defaultDecimalPlace. If
            // defaultDecimalPlace were 2, "1234.5" gives "00001234" + "50" and "1234" gives
            // "00001234" + "00". PadLeft and PadRight never shorten, so a longer part widens the
            // record.
            string[] arrPcbAmount = dtReport.Rows[0]["PCBAmount"].ToString().Replace("-", "").Split('.');

            if (arrPcbAmount.Length == 1)
            {
                sb.Append(arrPcbAmount[0].PadLeft(10 - defaultDecimalPlace, '0'));
                sb.Append("0".PadLeft(defaultDecimalPlace, '0'));
            }
            else
            {
                sb.Append(arrPcbAmount[0].PadLeft(10 - defaultDecimalPlace, '0'));
                sb.Append(arrPcbAmount[1].PadRight(defaultDecimalPlace, '0'));
            }

            // Counts are left-padded with zeros to five characters and never shortened.
            sb.Append(dtReport.Rows[0]["PCBCount"].ToString().PadLeft(5, '0'));

            // Same layout as the PCB total above.
            string[] arrCP38Amount = dtReport.Rows[0]["CP38Amount"].ToString().Replace("-", "").Split('.');
            if (arrCP38Amount.Length == 1)
            {
                sb.Append(arrCP38Amount[0].PadLeft(10 - defaultDecimalPlace, '0'));
                sb.Append("0".PadLeft(defaultDecimalPlace, '0'));
            }
            else
            {
                sb.Append(arrCP38Amount[0].PadLeft(10 - defaultDecimalPlace, '0'));
                sb.Append(arrCP38Amount[1].PadRight(defaultDecimalPlace, '0'));
            }

            sb.Append(dtReport.Rows[0]["CP38Count"].ToString().PadLeft(5, '0'));
            return sb;
        }
        /// <summary>
        /// Appends one record per row, each on a new line starting with "D". The fields are tax
        /// reference 11, name 60, old IC, new IC and passport 12 each, nationality 2, PCB and CP38
        /// amounts 8 each, and employee number 10, giving 136 characters when every value fits.
        /// CODE "AMBL" changes several fields.
        /// </summary>
        public StringBuilder DetailCP39(StringBuilder sb, Dictionary<string, object> param, DataTable dtReport)
        {
            for (int i = 0; i < dtReport.Rows.Count; i++)
            {
                sb.Append(Environment.NewLine);
                DataRow dr = dtReport.Rows[i];
                string IS_EA_OLD = dr["IS_EA_OLD"].ToString().Trim();
                sb.Append("D");
                // Padded before the length check, so the value is at least 11 characters. A longer
                // one keeps its first 11 digits for AMBL and its last 11 otherwise: "123456789012"
                // gives "12345678901" or "23456789012".
                string taxRefNo = RemoveNonDigit(dr["INCOME_TAX_AC_NO"].ToString()).PadLeft(11, '0');
                if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                {
                    if (taxRefNo.Length > 11)
                    {
                        sb.Append(taxRefNo.Substring(0, 11).PadLeft(11, '0'));
                    }
                    else
                    {
                        sb.Append(taxRefNo.PadLeft(11, '0'));
                    }
                }
                else
                {
                    if (taxRefNo.Length > 11)
                    {
                        sb.Append(taxRefNo.Substring(taxRefNo.Length - 11).PadLeft(11, '0'));
                    }
                    else
                    {
                        sb.Append(taxRefNo.PadLeft(11, '0'));
                    }
                }
                
                // EMPLOYEE NAME
                if (dr["EMP_NAME"].ToString().Length > 60)
                {
                    // Apostrophes become spaces, which keeps the length the check used; names are
                    // cut to 60 characters or right-padded to 60.
                    sb.Append(dr["EMP_NAME"].ToString().Replace("'", " ").Substring(0, 60));
                }
                else
                {
                    sb.Append(dr["EMP_NAME"].ToString().Replace("'", " ").PadRight(60, ' '));
                }

                // OLD IC
                string empOldIC = dr["OLD_IC"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");
                // IS_EA_OLD "1" or "2" fills old and new IC, and "3" fills only the passport. Any
                // other value, empty included, leaves all three as 12 spaces. The old IC is
                // right-aligned for AMBL and left-aligned otherwise.
                if (IS_EA_OLD == "2" || IS_EA_OLD == "1")
                {
                    if (empOldIC.Length > 12)
                    {
                        sb.Append(empOldIC.Substring(0, 12));
                    }
                    else
                    {
                        if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                        {
                            sb.Append(empOldIC.ToString().PadLeft(12, ' '));
                        }
                        else
                        {
                            sb.Append(empOldIC.ToString().PadRight(12, ' '));
                        }
                    }
                }
                else
                {
                    sb.Append(string.Empty.PadRight(12, ' '));
                }

                // NEW IC
                string empNewIC = dr["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");
                if (IS_EA_OLD == "1" || IS_EA_OLD == "2")
                {
                    if (empNewIC.Length > 12)
                    {
                        sb.Append(empNewIC.Substring(0, 12));
                    }
                    else
                    {
                        sb.Append(empNewIC.ToString().PadRight(12, ' '));
                    }
                }
                else
                {
                    sb.Append(string.Empty.PadRight(12, ' '));
                }

                // PASSPORT
                string empPassportNo = dr["PASSPORT_NO"].ToString().Trim().Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");
                if (IS_EA_OLD == "3")
                {
                    if (empPassportNo.Length > 12)
                    {
                        sb.Append(empPassportNo.Substring(0, 12));
                    }
                    else
                    {
                        sb.Append(empPassportNo.ToString().PadRight(12, ' '));
                    }
                }
                else
                {
                    sb.Append(string.Empty.PadRight(12, ' '));
                }

                // NATIONALITY
                if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                {
                    // AMBL takes CP39_COUNTRY_CODE and others take METHOD. Either way the value is
                    // left-padded with spaces to two characters and never cut, so a longer code
                    // widens the record.
                    string cP39CountryCode = dr["CP39_COUNTRY_CODE"].ToString().Trim();
                    if (cP39CountryCode.ToUpper() == "MY")
                    {
                        sb.Append(cP39CountryCode.PadLeft(2, ' '));
                    }
                    else
                    {
                        sb.Append(cP39CountryCode.PadLeft(2, ' '));
                    }
                }
                else
                {
                    string nationality = dr["METHOD"].ToString().Trim();
                    if (nationality.ToUpper() == "MY")
                    {
                        sb.Append(nationality.PadLeft(2, ' '));
                    }
                    else
                    {
                        sb.Append(nationality.PadLeft(2, ' '));
                    }
                }

                // TAX AMOUNT
                string[] arrPcbAmount = new string[0];
                // AMBL reads SumPCB with minus signs removed; others read PCBAmount as is.
                if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                {
                    arrPcbAmount = dr["SumPCB"].ToString().Replace("-", "").Trim().Split('.');
                }
                else
                {
                    arrPcbAmount = dr["PCBAmount"].ToString().Trim().Split('.');
                }
                // With no decimal point, up to the first six characters are parsed as an integer,
                // zero-padded to six, and followed by "00": "250" becomes "00025000". Keeping the
                // first six characters keeps the high digits, so "1234567" becomes "123456".
                if (arrPcbAmount.Length == 1)
                {
                    var _empPcbAmount = "";
                    if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                    {
                        if (dr["SumPCB"].ToString().Replace("-", "").Trim().Length > 6)
                        {
                            _empPcbAmount = dr["SumPCB"].ToString().Replace("-", "").Trim().Substring(0, 6);
                        }
                        else
                        {
                            _empPcbAmount = dr["SumPCB"].ToString().Trim();
                        }
                        sb.Append(int.Parse(_empPcbAmount).ToString().PadLeft(6, '0'));
                    }
                    else
                    {
                        if (dr["PCBAmount"].ToString().Replace("-", "").Trim().Length > 6)
                        {
                            _empPcbAmount = dr["PCBAmount"].ToString().Trim().Substring(0, 6);
                        }
                        else
                        {
                            _empPcbAmount = dr["PCBAmount"].ToString().Trim();
                        }
                        sb.Append(int.Parse(_empPcbAmount).ToString().PadLeft(6, '0'));
                    }
                    sb.Append("00");
                }
                else
                {
                    // With a decimal point, the integer part is cut to its first six characters
                    // and padded to six, and the fraction is right-padded to two and never cut:
                    // "1234.5" becomes "00123450".
                    if (arrPcbAmount[0].Length > 6)
                    {
                        arrPcbAmount[0] = arrPcbAmount[0].Substring(0, 6);
                    }
                    sb.Append(arrPcbAmount[0].PadLeft(6, '0'));
                    sb.Append(arrPcbAmount[1].PadRight(2, '0'));
                }


                // CP38 AMOUNT
                string[] arrCP38Amount = new string[0];
                // CP38 uses the same layout, reading SumCP38 for AMBL and CP38Amount otherwise;
                // here the whole-number path removes minus signs in both branches.
                if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                {
                    arrCP38Amount = dr["SumCP38"].ToString().Replace("-", "").Trim().Split('.');
                }
                else
                {
                    arrCP38Amount = dr["CP38Amount"].ToString().Trim().Split('.');
                }
                if (arrCP38Amount.Length == 1)
                {
                    var _empPcbAmount = "";
                    if (param.ContainsKey("CODE") && (param["CODE"].ToString() == "AMBL"))
                    {
                        if (dr["SumCP38"].ToString().Replace("-", "").Trim().Length > 6)
                        {
                            _empPcbAmount = dr["SumCP38"].ToString().Replace("-", "").Trim().Substring(0, 6);
                        }
                        else
                        {
                            _empPcbAmount = dr["SumCP38"].ToString().Replace("-", "").Trim();
                        }
                        sb.Append(int.Parse(_empPcbAmount).ToString().PadLeft(6, '0'));
                    }
                    else
                    {
                        if (dr["CP38Amount"].ToString().Replace("-", "").Trim().Length > 6)
                        {
                            _empPcbAmount = dr["CP38Amount"].ToString().Replace("-", "").Trim().Substring(0, 6);
                        }
                        else
                        {
                            _empPcbAmount = dr["CP38Amount"].ToString().Replace("-", "").Trim();
                        }
                        sb.Append(int.Parse(_empPcbAmount).ToString().PadLeft(6, '0'));
                    }
                    sb.Append("00");
                }
                else
                {
                    if (arrCP38Amount[0].Length > 6)
                    {
                        arrCP38Amount[0] = arrCP38Amount[0].Substring(0, 6);
                    }
                    sb.Append(arrCP38Amount[0].PadLeft(6, '0'));
                    sb.Append(arrCP38Amount[1].PadRight(2, '0'));
                }

                // CP39 EMPLOYEE NO
                var _cP39EmpNo = dr["EMP_NO"].ToString().Trim();
                // Removepunctuation is called with false, and its result is cut to 10 characters
                // or right-padded with spaces to 10.
                _cP39EmpNo = Removepunctuation(_cP39EmpNo, false);
                if (_cP39EmpNo.Length > 10)
                {
                    sb.Append(_cP39EmpNo.Substring(0, 10));
                }
                else
                {
                    sb.Append(_cP39EmpNo.PadRight(10, ' '));
                }
            }
            // Returns the same builder that was passed in, with every row's record appended.
            return sb;
        }
    }
}
