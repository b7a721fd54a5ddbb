/*
 * Builds the DataSets for zakat reports and several payroll reports from the same shared DbConnect
 * field zo. The two zakat methods put a new connection in zo, add temporary keys to the caller's
 * param dictionary around the query, and close zo at the end or in the catch. The form method also
 * splits rows into fixed-size pages with per-page carry-forward totals and blank filler rows. The
 * other report loaders reuse zo when it is already set and never close it. GetPastPeriodsAndCycles
 * builds the period header row that LoadBonusDueReport returns next to its data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;

using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using DataAccess;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// Returns a DataSet with tables Main (one row per page with carried and page totals), the
        /// address table, Report (the zakat rows, tagged with page Id and padded to whole pages),
        /// GrandTotal (one row per page, totals only on the last) and ZAKAT_ACC. The caller's param
        /// is changed in place: the query keys are added and removed again, but CompanyIn stays.
        /// </summary>
        public DataSet GetZakatFormSubmission(Dictionary<String, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                // Dictionary.Add throws on an existing key, so param must not already hold these
                // four keys or CompanyIn when this is called.
                param.Add("PAYCOD_EMP", String.Empty);
                param.Add("TOTAL_PAYCODE", String.Empty);
                param.Add("PAYCODE_WAGE", String.Empty);
                param.Add("ZAKAT", param["ZAKAT_CODE"].ToString());

                StatutoryBAL sat = new StatutoryBAL();
                String str = sat.GetCompanyIn(accessTokenDB, param["CZAKAT_NO"].ToString(), "CZAKAT_NO");
                param.Add("CompanyIn", str);

                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                // zo is replaced with a new connection, so any DbConnect the field held before is
                // no longer used by this object.
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                String isHideWage = param["IsHideWage"].ToString();

                DataTable dtAdd = GetCompanyInformation(param, "Addresses");

                // Database failures show up in zo.ErrMsg, so it is checked after each query and
                // turned into an exception, which the catch handles by closing zo.
                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                BankSubmissionDAL dal = new BankSubmissionDAL();
                DataTable dtuwage = dal.EPFSOCSOZAKATQueryForZakatFormOnly(zo, param);

                int no = 0;
                // Removing the keys right after the query lets a later call Add them again, but
                // CompanyIn is not removed.
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");

                // Sets the rows per page: 30 for branch SGR and 45 for all others, which also get
                // a ZAKAT_TYPE column.
                if (param["BRANCH_CODE"].ToString() != "SGR")
                {
                    dtuwage.Columns.Add("ZAKAT_TYPE", typeof(String));
                    no = 45;
                }
                else
                {
                    no = 30;
                }

                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                if (dtuwage != null && dtuwage.Rows.Count > 0)
                {
                    // RowNo runs 1, 2, 3… in query order; the filler rows added at the end
                    // continue from the last value.
                    int count = 1;
                    foreach (DataRow dr in dtuwage.Rows)
                    {
                        dr["RowNo"] = count;
                        count++;
                    }
                }

                dtuwage.TableName = "Report";


                // TransType is only present for this one lookup and is taken out again before the
                // paging code reads param.
                param.Add("TransType", "CZAKAT_NO");
                DataTable dtManager = dal.GetZakatAccountNumberByCompanyCode(zo, param);
                param.Remove("TransType");
                dtManager.TableName = "ZAKAT_ACC";

                // GrandTotal starts with the row for page 1 and gets one more row per page break;
                // only the last row is filled after the loop.
                DataTable dtTemp = new DataTable("GrandTotal");
                dtTemp.Columns.Add("Id", typeof(Int32));
                dtTemp.Columns.Add("Total", typeof(Double));
                dtTemp.Columns.Add("PrevTotal", typeof(Double));
                dtTemp.Columns.Add("DiffTotal", typeof(Double));

                DataRow drTemp = dtTemp.NewRow();
                drTemp["Id"] = 1;
                dtTemp.Rows.Add(drTemp);


                DataTable dtTemp2 = new DataTable("Main");
                if (param["BRANCH_CODE"].ToString() == "USRDFN")
                {
                    dtTemp2.Columns.Add("Id", typeof(Int32));
                    dtTemp2.Columns.Add("Desc", typeof(String));
                    dtTemp2.Columns.Add("ZAKATAMT", typeof(Double));
                    dtTemp2.Columns.Add("PreviousZakatAmt", typeof(Double));
                    dtTemp2.Columns.Add("PageZakatAmt", typeof(Double));
                }
                else
                {
                    dtTemp2.Columns.Add("Id", typeof(Int32));
                    dtTemp2.Columns.Add("Desc", typeof(String));
                    dtTemp2.Columns.Add("ZAKATAMT", typeof(Double));
                    dtTemp2.Columns.Add("PrevAmount", typeof(Double));
                    dtTemp2.Columns.Add("DiffAmount", typeof(Double));
                    dtTemp2.Columns.Add("PrevZkAmt", typeof(Double));
                    dtTemp2.Columns.Add("PrevPAmt", typeof(Double));
                    dtTemp2.Columns.Add("PrevDAmt", typeof(Double));
                    dtTemp2.Columns.Add("CrZkAmt", typeof(Double));
                    dtTemp2.Columns.Add("CrPAmt", typeof(Double));
                    dtTemp2.Columns.Add("CrDAmt", typeof(Double));
                }

                DataRow drTemp2 = dtTemp2.NewRow();
                drTemp2["Id"] = 1;
                dtTemp2.Rows.Add(drTemp2);

                // Id holds the page number of each row and is what ties Report rows to their Main
                // and GrandTotal rows.
                dtuwage.Columns.Add("Id");

                int totalCount = 1;
                // The three sub totals collect one page in the non-USRDFN layout and are reset at
                // each break; subPageTotalAmount is never reset and keeps a running ZAKATAMT sum
                // over all rows.
                Double subTotalAmount = 0;
                Double prevSubTotalAmount = 0;
                Double diffSubTotalAmount = 0;
                Double subPageTotalAmount = 0;

                for (int i = 0; i < dtuwage.Rows.Count; i++)
                {
                    if (param["BRANCH_CODE"].ToString() != "SGR")
                    {
                        dtuwage.Rows[i]["ZAKAT_TYPE"] = "PENDAPATAN";
                    }

                    // With no = 45, rows 0–44 are added here and rows 45 and 90 go to the
                    // page-break branch instead. An empty amount makes Double.Parse throw.
                    if (i % no != 0 || i == 0)
                    {
                        //Total Amount sum by mukasurat
                        prevSubTotalAmount = Double.Parse(dtuwage.Rows[i]["PREVZAKATAMT"].ToString()) + prevSubTotalAmount;
                        subTotalAmount = Double.Parse(dtuwage.Rows[i]["ZAKATAMT"].ToString()) + subTotalAmount;
                        diffSubTotalAmount = Double.Parse(dtuwage.Rows[i]["AMTDIFF"].ToString()) + diffSubTotalAmount;
                        subPageTotalAmount = Double.Parse(dtuwage.Rows[i]["ZAKATAMT"].ToString()) + subPageTotalAmount;

                    }

                    //Load data and amount sum by mukasurat
                    if (i % no == 0 && i != 0)
                    {
                        // A page break: finish the previous page's Main row, then open a new Main
                        // row and GrandTotal row for page totalCount.
                        totalCount = totalCount + 1;
                        drTemp2 = dtTemp2.NewRow();
                        drTemp2["Id"] = totalCount;

                        if (param["BRANCH_CODE"].ToString() == "USRDFN")
                        {
                            drTemp2["Desc"] = "Jumlah yang dibawa dari mukasurat terdahulu (jika ada)";
                            drTemp2["PreviousZakatAmt"] = subPageTotalAmount;
                            // DataRow column lookup ignores case here, so pagezakatamt sets the
                            // PageZakatAmt column of the previous page's row to the running total.
                            dtTemp2.Rows[dtTemp2.Rows.Count - 1]["pagezakatamt"] = subPageTotalAmount;
                        }
                        else
                        {
                            drTemp2["Desc"] = "Jumlah yang dibawa dari mukasurat terdahulu (jika ada)";
                            // The new page's carried values are the sums of the page just
                            // finished, taken before the reset below.
                            drTemp2["PrevPAmt"] = prevSubTotalAmount;
                            drTemp2["PrevZkAmt"] = subTotalAmount;
                            drTemp2["PrevDAmt"] = diffSubTotalAmount;
                            dtTemp2.Rows[dtTemp2.Rows.Count - 1]["ZAKATAMT"] = subTotalAmount;
                            dtTemp2.Rows[dtTemp2.Rows.Count - 1]["PrevAmount"] = prevSubTotalAmount;
                            dtTemp2.Rows[dtTemp2.Rows.Count - 1]["DiffAmount"] = diffSubTotalAmount;
                            dtTemp2.Rows[dtTemp2.Rows.Count - 1]["CrZkAmt"] = subTotalAmount;
                            dtTemp2.Rows[dtTemp2.Rows.Count - 1]["CrPAmt"] = prevSubTotalAmount;
                            dtTemp2.Rows[dtTemp2.Rows.Count - 1]["CrDAmt"] = diffSubTotalAmount;
                            subTotalAmount = 0;
                            prevSubTotalAmount = 0;
                            diffSubTotalAmount = 0;
                        }
                       
                        dtTemp2.Rows.Add(drTemp2);


                        drTemp = dtTemp.NewRow();
                        drTemp["Id"] = totalCount;
                        dtTemp.Rows.Add(drTemp);


                        // The boundary row was skipped by the first branch, so its amounts are
                        // added here as the first entry of the new page.
                        subTotalAmount = Double.Parse(dtuwage.Rows[i]["ZAKATAMT"].ToString()) + subTotalAmount;
                        prevSubTotalAmount = Double.Parse(dtuwage.Rows[i]["PREVZAKATAMT"].ToString()) + prevSubTotalAmount;
                        diffSubTotalAmount = Double.Parse(dtuwage.Rows[i]["AMTDIFF"].ToString()) + diffSubTotalAmount;

                        subPageTotalAmount = Double.Parse(dtuwage.Rows[i]["ZAKATAMT"].ToString()) + subPageTotalAmount;
                    }

                    dtuwage.Rows[i]["Id"] = totalCount;
                }

                // The last page's Main row gets its ZAKATAMT here, because the loop only fills a
                // page's row when the next page starts.
                dtTemp2.Rows[dtTemp2.Rows.Count - 1]["ZAKATAMT"] = subTotalAmount;
                drTemp = dtTemp.Rows[dtTemp.Rows.Count - 1];
                // Compute returns DBNull when Report has no rows; its ToString is empty, so the
                // totals fall back to 0.
                var totalAmount = dtuwage.Compute("SUM(ZAKATAMT)", "");
                var prevTotalAmount = dtuwage.Compute("SUM(PREVZAKATAMT)", "");
                var diffTotalAmount = dtuwage.Compute("SUM(AMTDIFF)", "");
                drTemp["Total"] = String.IsNullOrEmpty(totalAmount.ToString()) ? 0.00 : Double.Parse(totalAmount.ToString());
                drTemp["PrevTotal"] = String.IsNullOrEmpty(prevTotalAmount.ToString()) ? 0.00 : Double.Parse(prevTotalAmount.ToString());
                drTemp["DiffTotal"] = String.IsNullOrEmpty(diffTotalAmount.ToString()) ? 0.00 : Double.Parse(diffTotalAmount.ToString());
                // Total is overwritten with the running ZAKATAMT sum kept during the loop,
                // replacing the Compute value written just above.
                drTemp["Total"] = subPageTotalAmount;

                // Pads the last page with blank rows. Example: 100 rows and no = 45 gives 100 % 45
                // = 10, so 35 rows with Id 3 and RowNo 101–135 are added. With no rows nothing is
                // added.
                int x = dtuwage.Rows.Count % no;
                if (x != 0)
                {
                    x = no - x;
                    DataRow dtrowcanvas = null;
                    int rowcount = Convert.ToInt32(dtuwage.Rows[dtuwage.Rows.Count - 1]["RowNo"].ToString());
                    for (int i = 0; i < x; i++)
                    {
                        dtrowcanvas = dtuwage.NewRow();
                        dtrowcanvas["Id"] = totalCount;
                        rowcount = rowcount + 1;
                        dtrowcanvas["RowNo"] = rowcount;
                        dtuwage.Rows.Add(dtrowcanvas);
                    }
                }


                // Tables are added in this order: Main, addresses, Report, GrandTotal, ZAKAT_ACC.
                ds.Tables.Add(dtTemp2);
                ds.Tables.Add(dtAdd);
                ds.Tables.Add(dtuwage);
                ds.Tables.Add(dtTemp);
                ds.Tables.Add(dtManager);

                dtAdd.Dispose();
                dtuwage.Dispose();
                dtTemp.Dispose();
                zo.CloseConnection();

                return ds;
            }
            catch (Exception ex)
            {
                // The connection opened above is closed before the exception is rethrown.
                zo.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns a DataSet with an optional HEADER table (only when CODE is AABZ) and a DETAILS
        /// table with one row per employee whose ZAKATAMT is above zero. param is changed in place
        /// in the same way as in GetZakatFormSubmission.
        /// </summary>
        public DataSet GetZakatBankSubmission(Dictionary<String, Object> param, AccessTokenDB accessTokenDB)
        {
            StatutoryBAL sat = new StatutoryBAL();
            String str = String.Empty;
            
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                // Same temporary keys as the form method; they must be absent on entry because
                // Dictionary.Add throws on duplicates.
                param.Add("PAYCOD_EMP", String.Empty);
                param.Add("TOTAL_PAYCODE", String.Empty);
                param.Add("PAYCODE_WAGE", String.Empty);
                param.Add("ZAKAT", param["ZAKAT_CODE"].ToString());

                str = sat.GetCompanyIn(accessTokenDB, param["CZAKAT_NO"].ToString(), "CZAKAT_NO");
                param.Add("CompanyIn", str);

                DataTable dtuwage = EPFSOCSOZAKATQuery(param);

                if (!String.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");


                if (param["CODE"].ToString() == "AABZ")
                {
                    DataTable dt = new DataTable();
                    dt.TableName = "HEADER";
                    dt.Columns.Add("EmployerReferenceNo", typeof(String));
                    dt.Columns.Add("EmployerName", typeof(String));

                    DataRow dr = dt.NewRow();
                    // The zakat number is passed through RemovespecicCharacters with a pattern for
                    // whitespace, hyphens, dots, commas and parentheses, then cut to 10
                    // characters. The company name is cut to 50.
                    dr[0] = ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(param["CZAKAT_NO"].ToString(), "\\s+|-|\\.|,|\\(|\\)"), 10);//ZakatNo
                    dr[1] = ReturnSubstringStringWhenExistsLength(param["CompanyName"].ToString(), 50);//CompanyName

                    dt.Rows.Add(dr);

                    ds.Tables.Add(dt);
                    dt.Dispose();
                }

                DataTable dtDetails = new DataTable();
                dtDetails.TableName = "DETAILS";
                dtDetails.Columns.Add("IC_NO", typeof(String));
                dtDetails.Columns.Add("EMP_NAME", typeof(String));
                dtDetails.Columns.Add("CONT_AMT", typeof(Double));

                if (dtuwage.Rows.Count > 0)
                {
                    // count advances for every source row, including skipped ones, so it always
                    // matches the row's index in dtuwage, which
                    // GetIDFromGenerateTypeAndRelatedItem uses.
                    int count = 0;
                    foreach (DataRow dr in dtuwage.Rows)
                    {

                        decimal DecAmt;
                        decimal DecEmployer;
                        bool test = false;

                        test = decimal.TryParse(dr["EMPEE"].ToString(), out DecAmt);
                        if (!test)
                            DecAmt = 0;

                        test = decimal.TryParse(dr["EMPER"].ToString(), out DecEmployer);
                        if (!test)
                            DecEmployer = 0;

                        DataRow dataRow = dtDetails.NewRow();
                        // IC_NO is cut to 12 characters and EMP_NAME is trimmed and cut to 40.
                        dataRow[0] = ReturnSubstringStringWhenExistsLength(GetIDFromGenerateTypeAndRelatedItem("ZAKAT", dtuwage, count,""), 12);//ICNO
                        dataRow[1] = ReturnSubstringStringWhenExistsLength(dr["EMP_NAME"].ToString().Trim(), 40);//EmployeeName
                        dataRow[2] = dr["ZAKATAMT"];//ZAKATAMT
                        // Rows with a zero or negative amount are left out of DETAILS. An empty
                        // ZAKATAMT makes Convert.ToDecimal throw, and the catch then closes zo.
                        if (Convert.ToDecimal(dataRow[2].ToString()) > 0)
                        {
                            dtDetails.Rows.Add(dataRow);
                        }
                        count++;
                    }
                }

                ds.Tables.Add(dtDetails);
                dtDetails.Dispose();

                dtuwage.Dispose();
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
        /// Cuts passingValue to its first totalWidth characters; shorter values come back
        /// unchanged. Example: "ABCDEFGHIJKL" with width 10 gives "ABCDEFGHIJ". A null value
        /// throws.
        /// </summary>
        public String ReturnSubstringStringWhenExistsLength(String passingValue, Int32 totalWidth)
        {
            if (passingValue.Length > totalWidth)
            {
                passingValue = passingValue.Substring(0, totalWidth);
            }

            return passingValue;
        }

        /// <summary>
        /// Runs the PHtrxDAL CheckESERV query and returns its table as "Result".
        /// </summary>
        public DataSet CheckESERV(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHtrxDAL phtrxDAL = new PHtrxDAL();
            try
            {
                // Opens a connection only when zo is null; otherwise it uses whatever DbConnect
                // the field already holds. The connection is left open on return.
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                DataTable dt = phtrxDAL.CheckESERV(period, reportUtil, query, zo);
                dt.TableName = "Result";
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Returns the demographic report rows as table "Result" on the shared zo connection, which
        /// is opened only if zo is null and is not closed here.
        /// </summary>
        public DataSet LoadDemographicReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHtrxDAL phtrxDAL = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                zo.Timeout = 0; //clear timeout, set it to no time
                DataTable dt = phtrxDAL.LoadDemographicReport(reportUtil, query, zo);
                dt.TableName = "Result";
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Returns the bonus due rows as "Result" plus a "Periods" table with one header row for
        /// the report's period columns.
        /// </summary>
        public DataSet LoadBonusDueReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHtrxDAL phtrxDAL = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                zo.Timeout = 0; //clear timeout, set it to no time

                DataTable dt = phtrxDAL.LoadBonusDueReport(reportUtil, query, zo);
                dt.TableName = "Result";
                ds.Tables.Add(dt);

                // 11 past periods with mid cycle included gives 2 × 11 + 1 = 23 period columns.
                DataTable dtPeriods = GetPastPeriodsAndCycles(reportUtil.PeriodFrom, reportUtil.Cycle, 11, true);
                ds.Tables.Add(dtPeriods);

                
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// currPeriod must be in yyyyMM form. Returns a one-row table with columns "1/N" to "N/N".
        /// Cells are filled from the right, starting at the month before currPeriod and going back,
        /// each month as an "/E" value and, when mid cycle is included, an "/M" value to its left.
        /// </summary>
        public DataTable GetPastPeriodsAndCycles(String currPeriod, String currCycle, int numberOfPastPeriods, bool isMidCycleIncluded)
        {
            DataTable dtReturn = new DataTable("Periods");
            int year = Convert.ToInt32(currPeriod.Substring(0, 4));
            int mth = Convert.ToInt32(currPeriod.Substring(4, 2));

            int lastPerYr = year;
            int lastPerMth = mth;

            int totalColumns = numberOfPastPeriods;
            // With mid cycles each month takes two columns; the extra column holds either the
            // current period's mid cycle or one more end cycle at the far left.
            if (isMidCycleIncluded) totalColumns = (numberOfPastPeriods * 2) + 1;

            for (int i = 1; i <= totalColumns; i++) dtReturn.Columns.Add(i.ToString() + "/" + totalColumns.ToString());

            DataRow dr = dtReturn.NewRow();
            int mm = mth - 1;
            int yy = year;
            int c = 0;

            // For cycle E or F (either case) the rightmost column is the current period's mid
            // cycle. Example: 11 periods gives 23 columns: 1 for this and 22 for 11 months of E/M
            // pairs. For other cycles the 11 pairs fill columns 23 down to 2, and column 1 gets
            // the /E of a twelfth month back.
            if ((currCycle.ToUpper() == "E" || currCycle.ToUpper() == "F") & isMidCycleIncluded)
            {
                dr[totalColumns.ToString() + "/" + totalColumns.ToString()] = currPeriod + "/M";
                c = 1;
            }

            while (c < totalColumns)
            {
                // When the month count falls to zero, it changes to December of the year before
                // currPeriod. Example: from month 02 the months written are 01, then 12, 11… of
                // the previous year.
                if (mm <= 0)
                {
                    mm = 12;
                    yy = year - 1;
                }
                // (totalColumns - c) moves leftward one column per value, so the newest period is
                // always the rightmost column.
                dr[(totalColumns - c).ToString() + "/" + totalColumns.ToString()] = yy.ToString() + mm.ToString("00") + "/E";
                c++;
                // The check on c stops the /M value when the end-cycle value just filled the last
                // free column.
                if (isMidCycleIncluded && c < totalColumns)
                {
                    dr[(totalColumns - c).ToString() + "/" + totalColumns.ToString()] = yy.ToString() + mm.ToString("00") + "/M";
                    c++;
                }
                mm--;
            }


            dtReturn.Rows.Add(dr);

            return dtReturn;
        }

        /// <summary>
        /// Returns the pay journal rows as table "Result" on the shared zo connection, opened only
        /// if zo is null and left open, with the command timeout cleared first.
        /// </summary>
        public DataSet LoadPayJournalReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PHtrxDAL phtrxDAL = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                zo.Timeout = 0; //clear timeout, set it to no time
                DataTable dt = phtrxDAL.LoadPayJournalReport(reportUtil, query, zo);
                dt.TableName = "Result";
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

    }
}
