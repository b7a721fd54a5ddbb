/*
 * Loads the miscellaneous payroll reports for ReportBAL and returns them to callers as DataSets or
 * simple values. Every method except UpdateDataToUpperCase first turns the access token into a
 * DbToken. Most of them then reuse the shared zo connection field, opening it only while it is
 * null, and hand it to a data-access class that returns the rows. Several reports reshape those
 * rows in memory before returning them: OT comparison adds pay rates and overtime amounts, payroll
 * customize filters by pay type and builds a header row, FTE computes running monthly averages,
 * and the payroll summary counts non-zero values. Most methods leave zo open for later calls on
 * the same instance, while ETSTemplateHeader, TimeSheetTransfer and EmprBankCodeCount close it
 * themselves.
 */
#region Using
using System;
using System.Web;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Net.Mail;
using System.Threading;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        /// <summary>
        /// Pass-through report that wraps the recurrent-report rows in a DataSet as a single table
        /// named "Result". The shared zo connection is created and opened only when it is null, so
        /// a connection already opened by an earlier call on this instance is reused and left open
        /// afterwards. WPRReport, ExceptionReport, CrewAccountabilityReport and
        /// NegativeWorkHourReport follow the same pattern, each with a different loader.
        /// </summary>
        public DataSet RecurrentReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.LoadRecurrentReport(reportUtil, query, zo);
                dtRep.TableName = "Result";
                ds.Tables.Add(dtRep);

            }
            catch (Exception ex)
            {                
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Same pattern as RecurrentReport, but the single "Result" table comes from the WPR
        /// loader.
        /// </summary>
        public DataSet WPRReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.LOADWPRReport(reportUtil, query, zo);
                dtRep.TableName = "Result";
                ds.Tables.Add(dtRep);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Same pattern as RecurrentReport, but the single "Result" table comes from the
        /// exception-report loader.
        /// </summary>
        public DataSet ExceptionReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.LOADExceptionReport(reportUtil, query, zo);
                dtRep.TableName = "Result";
                ds.Tables.Add(dtRep);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        
        /// <summary>
        /// Same pattern as RecurrentReport, but the single "Result" table comes from the crew
        /// accountability loader.
        /// </summary>
        public DataSet CrewAccountabilityReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.CrewAccountability(reportUtil, query, zo);
                dtRep.TableName = "Result";
                ds.Tables.Add(dtRep);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Loads the overtime comparison rows, then fills in pay figures for each row from the
        /// Singapore pay engine. The employees found in the report are passed to the pay engine as
        /// a filter, so only those employees are processed.
        /// </summary>
        public DataSet LoadOTComparison(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();

            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.LoadOTComparison(reportUtil, query, zo);

                DataTable dtFilterEmp = new DataTable();
                if (dtRep.Rows.Count > 0)
                {
                    // Distinct EMP_NO values, so each employee appears only once in the filter
                    // string.
                    dtFilterEmp = new DataView(dtRep).ToTable(true,new string[] { "EMP_NO" });

                    for (int i = 0; i < dtFilterEmp.Rows.Count; i++)
                    {
                        // Appends each number to EMPFROMTO, joined by the three characters
                        // quote-comma-quote. For example, employees A, B and C starting from an
                        // empty value give A','B','C. The first number is appended to whatever
                        // EMPFROMTO already held. The last-row and middle-row branches build the
                        // same text.
                        if (i == 0)
                            reportUtil.EMPFROMTO += dtFilterEmp.Rows[i]["EMP_NO"].ToString().Trim();
                        else if (i == (dtFilterEmp.Rows.Count - 1))
                            reportUtil.EMPFROMTO = reportUtil.EMPFROMTO + "','" + dtFilterEmp.Rows[i]["EMP_NO"].ToString().Trim();
                        else
                            reportUtil.EMPFROMTO = reportUtil.EMPFROMTO + "','" + dtFilterEmp.Rows[i]["EMP_NO"].ToString().Trim();
                    }
                }

                SingaporePayEngineBAL sp1 = new SingaporePayEngineBAL();

                FilterBy fltBy = new FilterBy(); 

                fltBy.EmpNo = reportUtil.EMPFROMTO;
                fltBy.Period.Value = reportUtil.PERIODFROMTO;
                // The year is taken from the first four characters of PERIODFROMTO, so Substring
                // throws if that value is shorter than four characters.
                fltBy.Period.Year = reportUtil.PERIODFROMTO.Substring(0, 4);
                fltBy.Period.sCycle = reportUtil.Cycle;
                fltBy.Code = reportUtil.profilecode;

                // The pay engine shares the same open zo connection, and only the first table of
                // its result is used.
                DataTable dtPay = sp1.ProcessForReport(fltBy, accesstoken, zo).Tables[0];

                for (int i = 0; i < dtRep.Rows.Count; i++)
                {
                    DataRow dr = dtRep.Rows[i];

                    // Matches each report row to the pay result by EMP_NO. Only the first match is
                    // used, and rows with no match keep their loaded values untouched.
                    DataRow[] drCheck = dtPay.Select("EMP_NO = '" + dr["EMP_NO"]?.ToString() + "'");
                    if (drCheck != null && drCheck.Length > 0)
                    {
                        dr["HOURLY_B"] = Decimal.Round(Convert.ToDecimal(drCheck[0]["HOURLY_RATE"]), 2);
                        // Decimal.Round with no mode uses banker's rounding. MONTHLY_B is zero for
                        // pay type HR1 and takes BASIC otherwise.
                        dr["MONTHLY_B"] = Decimal.Round(dr["PAY_TYPE"].ToString().Trim() != "HR1" ? Convert.ToDecimal(drCheck[0]["BASIC"]) : 0, 2);

                        // Employees in categories TOP, MGT and G&A get no overtime amount.
                        if (Array.Exists(new string[] { "TOP", "MGT", "G&A" }, element => element == dr["CATEGORY_CODE"].ToString().Trim()))
                        {
                            dr["OT_AMT_D"] = 0;
                            dr["OT_AMT_W"] = 0;
                        }
                        else
                        {
                            // Overtime is hours times the hourly rate times 1.5, rounded first to
                            // 6 places and then to 2 places away from zero. For example, 1 hour at
                            // 10.03 gives 15.045, which becomes 15.05 here, where banker's
                            // rounding would give 15.04.
                            dr["OT_AMT_D"] = (Math.Round(Math.Round((Convert.ToDecimal(dr["OT_HRS_D"]) * (Convert.ToDecimal(drCheck[0]["HOURLY_RATE"]) * Convert.ToDecimal(1.5))), 6), 2, MidpointRounding.AwayFromZero));
                            dr["OT_AMT_W"] = (Math.Round(Math.Round((Convert.ToDecimal(dr["OT_HRS_W"]) * (Convert.ToDecimal(drCheck[0]["HOURLY_RATE"]) * Convert.ToDecimal(1.5))), 6), 2, MidpointRounding.AwayFromZero));
                        }

                        // The final overtime amount is the larger of the weekly and daily amounts.
                        // When the two are equal, the daily one is taken, which has the same
                        // value.
                        if (Convert.ToDecimal(dr["OT_AMT_W"]) > Convert.ToDecimal(dr["OT_AMT_D"]))
                            dr["F_OT_AMT"] = Decimal.Round(Convert.ToDecimal(dr["OT_AMT_W"]), 2);
                        else
                            dr["F_OT_AMT"] = Decimal.Round(Convert.ToDecimal(dr["OT_AMT_D"]), 2);
                    }
                }

                dtRep.TableName = "Result";
                ds.Tables.Add(dtRep);               

            }
            catch (Exception ex)
            {                
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Returns three tables in this order: "Header", holding one row with the comma-separated
        /// column captions; "PayType", a fixed lookup of the five payment link codes; and "Result",
        /// the payroll rows kept for the requested pay types.
        /// </summary>
        public DataSet LoadPayrollCustomize(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();

            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable tbpaytype = new DataTable("PayType");
                tbpaytype.Columns.Add("LINK_ID");
                tbpaytype.Columns.Add("DESC");

                // The rows set "Desc" while the column was added as "DESC". DataRow column lookup
                // falls back to a case-insensitive match, so these writes reach the DESC column.
                DataRow dr1 = tbpaytype.NewRow();
                dr1["LINK_ID"] = "COM";
                dr1["Desc"] = "Company";
                tbpaytype.Rows.Add(dr1);

                dr1 = tbpaytype.NewRow();
                dr1["LINK_ID"] = "CST";
                dr1["Desc"] = "Cost";
                tbpaytype.Rows.Add(dr1);

                dr1 = tbpaytype.NewRow();
                dr1["LINK_ID"] = "BANK";
                dr1["Desc"] = "Bank";
                tbpaytype.Rows.Add(dr1);

                dr1 = tbpaytype.NewRow();
                dr1["LINK_ID"] = "CASH";
                dr1["Desc"] = "Cash";
                tbpaytype.Rows.Add(dr1);

                dr1 = tbpaytype.NewRow();
                dr1["LINK_ID"] = "CHEQ";
                dr1["Desc"] = "Cheq";
                tbpaytype.Rows.Add(dr1);

                PHtrxDAL phtrxD = new PHtrxDAL();

                DataTable dtRep = phtrxD.LoadPayrollCustomizeReport(reportUtil,query, zo);

                DataRow[] foundRows = null;
                DataTable dt = new DataTable();
                // Clone copies only the schema, so dt starts empty and receives just the rows for
                // the requested pay types.
                dt = dtRep.Clone();

                // ReportType holds a comma-separated list of LINK_ID codes, for example BANK,CASH.
                // Rows are appended code by code in the order of that list, and a code with no
                // rows adds nothing.
                String[] pryType = reportUtil.ReportType.Split(',');
                for (int i = 0; i < pryType.Length; i++)
                {
                    foundRows = dtRep.Select("LINK_ID='" + pryType[i].ToString() + "'");
                    if (foundRows != null && foundRows.Length > 0)
                    {

                        DataTable newTable = foundRows.CopyToDataTable();
                        dt.Merge(newTable);
                    }
                }

                dt.TableName = "Result";

                //Use the allowance descriptions to override the ALLOW_CODE column names
                AllowanceDAL _allowD = new AllowanceDAL();
                Allowance _allow = new Allowance();
                // The allowance descriptions are looked up for the year in the first four
                // characters of PERIODFROMTO.
                _allow.Period.Year = reportUtil.PERIODFROMTO.Substring(0, 4);

                DataTable dtAlw = _allowD.GetTitleCaseDescByYear(_allow, zo);

                // dt1 is a schema-only copy used just to build the header text; it is never added
                // to the DataSet. Removing the fixed employee columns leaves only the pay and
                // allowance columns. Columns.Remove throws if any of these names is missing from
                // the loader's result.
                DataTable dt1 = dt.Clone();

                dt1.Columns.Remove("LINK_ID");
                dt1.Columns.Remove("Count");
                dt1.Columns.Remove("Period");
                dt1.Columns.Remove("EMP_NO");
                dt1.Columns.Remove("EMP_NAME");
                dt1.Columns.Remove("HIRED_DATE");
                dt1.Columns.Remove("TERMINATION_DATE");
                dt1.Columns.Remove("GB");
                dt1.Columns.Remove("NEW_SALARY");
                dt1.Columns.Remove("Years_Served");
                dt1.Columns.Remove("Cost_Center");
                dt1.Columns.Remove("Designation");

                // The header begins with eight fixed captions for the employee fields. One caption
                // is then added for each remaining column, using the allowance description when
                // the column name matches an ALLOW_CODE and the raw column name otherwise.
                string header = "Employee ID,Employee Name,Date Joined,Date Left,Years Served,Cost Center, Designation,Basic Pay";
                for (int j = 0; j < dt1.Columns.Count; j++)
                {
                    DataRow[] foundRows1;
                    foundRows1 = dtAlw.Select("ALLOW_CODE='" + dt1.Columns[j].ColumnName + "'");
                    if (foundRows1 != null && foundRows1.Length > 0)
                    {
                        // Renaming here changes only dt1; the Result table keeps the original code
                        // as its column name.
                        dt1.Columns[j].ColumnName = foundRows1[0]["DESC"].ToString();
                    }
                    header = header + "," + dt1.Columns[j].ColumnName;
                }

                DataTable dtHeader = new DataTable();
                dtHeader.Columns.Add();
                DataRow dtRow = dtHeader.NewRow();
                dtRow[0] = header;
                dtHeader.Rows.Add(dtRow);

                dtHeader.TableName = "Header";

                // replace '.', '(' and ')' in column names with '_'
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // For example, a column named OT(1.5) becomes OT_1_5_. The header row still
                    // shows the unchanged caption.
                    dt.Columns[j].ColumnName = dt.Columns[j].ColumnName.Replace('.', '_').Replace('(', '_').Replace(')', '_');
                }

                ds.Tables.Add(dtHeader);
                ds.Tables.Add(tbpaytype);
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Returns a "Title" table followed by a "Result" table. ReportType H passes the loaded
        /// head-count rows through unchanged. ReportType F converts each row's monthly figures into
        /// running averages over twelve months.
        /// </summary>
        public DataSet LoadFTEAndHeadCount(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();

            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                EmployeeDAL empD = new EmployeeDAL();

                DataTable dtMain = new DataTable();
                DataTable dt3 = new DataTable();
                DataTable dtTitle = new DataTable();
                DataTable dt2 = new DataTable();

                dt2 = empD.LoadFTEAndHeadCount(reportUtil,query,zo);

                // FTE mode works on a copy so that the original monthly values in dt2 can still be
                // read while H1 to H12 are overwritten in dt3.
                if (reportUtil.ReportType == "F")
                {
                    dt3 = dt2.Copy();

                    // With no rows in FTE mode, the method returns null instead of a DataSet.
                    if (dt2.Rows.Count > 0)
                    {
                        int rowcount = 0;
                        decimal monthamt;
                        monthamt = 0;
                        
                        foreach (DataRow rowpayh in dt3.Rows)
                        {
                            monthamt = 0;
                            // Monthly values start at column index 6 and are summed cumulatively.
                            // The column at index i writes its running total divided by 12 into
                            // H(i-5). For example, twelve months of 12 each give H1 = 1, H2 = 2,
                            // up to H12 = 12. Columns past index 17 still add to the sum but write
                            // nothing.
                            for (int i = 6; i < dt2.Columns.Count; i++)
                            {
                                // rowcount keeps the dt2 row in step with the current dt3 row,
                                // which works because Copy keeps the same row order.
                                // Convert.ToDecimal on the text of an empty or non-numeric cell
                                // throws.
                                monthamt = monthamt + Convert.ToDecimal(dt2.Rows[rowcount][i].ToString());

                                if (i == 6)
                                    rowpayh["H1"] = (monthamt) / 12;
                                else if (i == 7)
                                    rowpayh["H2"] = (monthamt) / 12;
                                else if (i == 8)
                                    rowpayh["H3"] = (monthamt) / 12;
                                else if (i == 9)
                                    rowpayh["H4"] = (monthamt) / 12;
                                else if (i == 10)
                                    rowpayh["H5"] = (monthamt) / 12;
                                else if (i == 11)
                                    rowpayh["H6"] = (monthamt) / 12;
                                else if (i == 12)
                                    rowpayh["H7"] = (monthamt) / 12;
                                else if (i == 13)
                                    rowpayh["H8"] = (monthamt) / 12;
                                else if (i == 14)
                                    rowpayh["H9"] = (monthamt) / 12;
                                else if (i == 15)
                                    rowpayh["H10"] = (monthamt) / 12;
                                else if (i == 16)
                                    rowpayh["H11"] = (monthamt) / 12;
                                else if (i == 17)
                                    rowpayh["H12"] = (monthamt) / 12;
                            }
                            rowcount = rowcount + 1;
                        }
                    }
                    else
                        return null;

                }

                // Any ReportType other than H takes dt3. dt3 only has rows and columns when the F
                // branch filled it.
                dtMain = (reportUtil.ReportType == "H") ? dt2 : dt3;

                DataView dv = dtMain.DefaultView;
                // OrderBy 1 sorts by company, employee and department; any other value sorts by
                // company, department and employee. ToTable materialises the sorted view into a
                // new table.
                dv.Sort = (reportUtil.OrderBy == "1") ? "COMPANY,EMP_NO,DEPARTMENT" : "COMPANY,DEPARTMENT,EMP_NO";
                dtMain = dv.ToTable();

                dtMain.TableName = "Result";

                
                dtTitle=empD.LoadFTEAndHeadCountTitle(reportUtil,query,zo);

                dtTitle.TableName = "Title";

                ds.Tables.Add(dtTitle);
                ds.Tables.Add(dtMain);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Returns the summary rows as "Result" and a one-row "Count" table with, for each
        /// payment-related column, how many rows hold a non-zero value.
        /// </summary>
        public DataSet LoadCustomize_Payroll_Summary_Report(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            
            DataSet ds = new DataSet();

            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                PHtrxDAL phtrxD = new PHtrxDAL();

                // The encryption flag is copied from the access token onto the shared connection
                // before the loader runs.
                zo.IsEncrypt = accesstoken.IsEncrypt;

                DataTable dtPht = phtrxD.LoadCustomized_Payroll_Summary_Report(period, reportUtil, query, zo);
                dtPht.TableName = "Result";
                ds.Tables.Add(dtPht);

                DataTable dtTab = new DataTable("Count");
                dtTab.Columns.Add("NEG_NETT");
                dtTab.Columns.Add("Bank");
                dtTab.Columns.Add("Cash");
                dtTab.Columns.Add("Cheq");
                dtTab.Columns.Add("SDF");
                dtTab.Columns.Add("FWL");

                dtTab.Rows.Add();

                // Compute counts only the rows that pass the filter col <> 0, so zeros are left
                // out of each count. Every one of these columns must exist in the Result table, or
                // Compute throws.
                dtTab.Rows[0]["NEG_NETT"] = dtPht.Compute("Count(NEG_NETT)", "NEG_NETT <> 0");
                dtTab.Rows[0]["Bank"] = dtPht.Compute("Count(Bank)", "Bank <> 0");
                dtTab.Rows[0]["Cash"] = dtPht.Compute("Count(Cash)", "Cash <> 0");
                dtTab.Rows[0]["Cheq"] = dtPht.Compute("Count(Cheq)", "Cheq <> 0");
                dtTab.Rows[0]["SDF"] = dtPht.Compute("Count(SDF)", "SDF <> 0");
                dtTab.Rows[0]["FWL"] = dtPht.Compute("Count(FWL)", "FWL <> 0");


                ds.Tables.Add(dtTab);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Returns the stored footer message from the first row found, or an empty string when
        /// there are no rows. It throws when the footer table does not exist in the database.
        /// </summary>
        public string BindTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            string textData = string.Empty;
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite
                PayPara1DAL pay1Dal = new PayPara1DAL();
                bool _messageExist = pay1Dal.IsTableExist_ReportFooter(zo);
                try
                {
                    if (!_messageExist)
                        throw new Exception(" [REPORT_FOOTER] table not exist.");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                DataTable dt1 = pay1Dal.LoadReportMessage(repUtil, zo);
                DataRow dr1 = null;
                if (dt1.Rows.Count > 0)
                {
                    dr1 = dt1.Rows[0];
                    textData = dr1["FOOTER_MSG"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return textData;
        }

        /// <summary>
        /// Upserts the report footer: if a row already exists for repUtil.ReportFooterFormat it is
        /// updated, otherwise a new row is inserted. The DAL's result is returned as the status.
        /// </summary>
        public bool SaveTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            string textData = string.Empty;
            bool status = false;
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                PayPara1DAL pay1Dal = new PayPara1DAL();
                bool isValueExist = pay1Dal.IsReportFooterFormatExist(zo, repUtil.ReportFooterFormat);
                if (isValueExist)
                    status = pay1Dal.SaveReportMessage(repUtil, zo);
                else
                    status = pay1Dal.InsertReportMessage(repUtil, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return status;
        }

        /// <summary>
        /// Deletes the report footer described by repUtil and returns the DAL's status.
        /// </summary>
        public bool DeleteTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            string textData = string.Empty;
            bool status = false;
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                PayPara1DAL pay1Dal = new PayPara1DAL();
                status = pay1Dal.DeleteReportMessage(repUtil, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return status;
        }

        /// <summary>
        /// Same pattern as RecurrentReport, but the single "Result" table comes from the negative
        /// work hour loader.
        /// </summary>
        public DataSet NegativeWorkHourReport(ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.LoadNegativeWorkHourReport(reportUtil, query, zo);
                dtRep.TableName = "Result";
                ds.Tables.Add(dtRep);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Loads the ETS template header for the given type as a table named "Header". Unlike the
        /// report methods above, it closes the shared connection in finally once the load finishes
        /// or fails, without setting zo back to null.
        /// </summary>
        public DataSet ETSTemplateHeader(string type, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.LoadETSTemplateHeader(type, zo);
                dtRep.TableName = "Header";
                ds.Tables.Add(dtRep);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                zo.CloseConnection();
            }
            return ds;
        }

        /// <summary>
        /// Loads the timesheet transfer rows as "Result" and closes the shared connection in
        /// finally, in the same way as ETSTemplateHeader.
        /// </summary>
        public DataSet TimeSheetTransfer(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            PHtrxDAL phtrxD = new PHtrxDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }
                zo.Timeout = 0; // infinite

                DataTable dtRep = phtrxD.LoadTimeSheetTransferReport(reportUtil, query, zo);
                dtRep.TableName = "Result";
                ds.Tables.Add(dtRep);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                zo.CloseConnection();
            }
            return ds;
        }

        /// <summary>
        /// Uppercases the address fields of an "Addresses" table in place and returns the same
        /// table instance. CP22 also uppercases PagerNumber and Email; CP22A and CP21 uppercase the
        /// same five columns. Any other table or report name leaves the table unchanged. Because
        /// DBNull.ToString returns an empty string, null cells become empty strings. A missing
        /// column in a handled report throws.
        /// </summary>
        public DataTable UpdateDataToUpperCase(DataTable passingTable, string TableName, string ReportName)
        {
            if (TableName == "Addresses")
            {
                //update to upper case
                switch (ReportName)
                {
                    case "CP22A":
                        foreach (DataRow dr in passingTable.Rows)
                        {
                            dr["Address1"] = dr["Address1"].ToString().ToUpper();
                            dr["Address2"] = dr["Address2"].ToString().ToUpper();
                            dr["Address3"] = dr["Address3"].ToString().ToUpper();
                            dr["EmergencyContact"] = dr["EmergencyContact"].ToString().ToUpper();
                            dr["DesignationDesc"] = dr["DesignationDesc"].ToString().ToUpper();
                        }
                        break;
                    case "CP22":
                        foreach (DataRow dr in passingTable.Rows)
                        {
                            dr["Address1"] = dr["Address1"].ToString().ToUpper();
                            dr["Address2"] = dr["Address2"].ToString().ToUpper();
                            dr["Address3"] = dr["Address3"].ToString().ToUpper();
                            dr["EmergencyContact"] = dr["EmergencyContact"].ToString().ToUpper();
                            dr["PagerNumber"] = dr["PagerNumber"].ToString().ToUpper();
                            dr["DesignationDesc"] = dr["DesignationDesc"].ToString().ToUpper();
                            dr["Email"] = dr["Email"].ToString().ToUpper();
                        }
                        break;
                    case "CP21":
                        foreach (DataRow dr in passingTable.Rows)
                        {
                            dr["Address1"] = dr["Address1"].ToString().ToUpper();
                            dr["Address2"] = dr["Address2"].ToString().ToUpper();
                            dr["Address3"] = dr["Address3"].ToString().ToUpper();
                            dr["EmergencyContact"] = dr["EmergencyContact"].ToString().ToUpper();
                            dr["DesignationDesc"] = dr["DesignationDesc"].ToString().ToUpper();
                        }
                        break;
                }
            }

            return passingTable;
        }

        /// <summary>
        /// Builds the staff discount report. Per-employee discount amounts are placed into
        /// FIRST_HALF and SECOND_HALF from the period rows, and the DEFAULT profile's parameters
        /// are added as a second table. This method opens its connection through the base OpenDB
        /// and calls CloseDB after the tables are built, rather than using the null check on zo.
        /// </summary>
        public DataSet GetStaffDiscountReport(FilterBy obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            base.OpenDB(dbToken);
            PHtrxDAL pht = new PHtrxDAL();
            EmployeeDAL emp = new EmployeeDAL();
            PayPara1DAL pay = new PayPara1DAL();
            DataSet dataset = new DataSet();
            Profile profile = new Profile();
            profile.Code = "DEFAULT";
            try
            {
                DataTable dt1 = pht.GetAmountOfStaffDiscount(obj, zo);
                DataTable dtPeriods = pht.GetStaffDisCount(obj, zo);
                ArrayList periodList = new ArrayList();
                // FromPeriod is read as four year characters followed by two month characters.
                // Month 02 uses two periods: month 08 of the previous year, then FromPeriod
                // itself. For example, year Y with month 02 gives Y-1 followed by 08, then Y
                // followed by 02. Any other month uses only FromPeriod.
                if (obj.FromPeriod.Substring(4, 2) == "02")
                {
                    periodList.Add((Convert.ToInt32(obj.FromPeriod.Substring(0, 4)) - 1).ToString() + "08");
                    periodList.Add(obj.FromPeriod);
                }
                else
                {
                    periodList.Add(obj.FromPeriod);
                }
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        if (periodList.Count > 0)
                        {
                            if (obj.FromPeriod.Substring(4, 2) == "02")
                            {
                                // The earlier period fills FIRST_HALF and FromPeriod fills
                                // SECOND_HALF. A half with no matching row keeps the value it was
                                // loaded with.
                                DataRow[] rows = dtPeriods.Select("EMP_NO='" + dt1.Rows[i]["EMP_NO"].ToString() + "' AND DIS_PERIOD='" + periodList[0].ToString() + "'");
                                if (rows.Count() > 0)
                                {
                                    dt1.Rows[i]["FIRST_HALF"] = rows[0]["DIS_AMT"];
                                }
                                rows = dtPeriods.Select("EMP_NO='" + dt1.Rows[i]["EMP_NO"].ToString() + "' AND DIS_PERIOD='" + periodList[1].ToString() + "'");
                                if (rows.Count() > 0)
                                {
                                    dt1.Rows[i]["SECOND_HALF"] = rows[0]["DIS_AMT"];
                                }
                            }
                            else
                            {
                                // Outside month 02, only FIRST_HALF is filled, from FromPeriod.
                                DataRow[] rows = dtPeriods.Select("EMP_NO='" + dt1.Rows[i]["EMP_NO"].ToString() + "' AND DIS_PERIOD='" + periodList[0].ToString() + "'");
                                if (rows.Count() > 0)
                                {
                                    dt1.Rows[i]["FIRST_HALF"] = rows[0]["DIS_AMT"];
                                }
                            }
                        }

                    }
                }


                dataset.Tables.Add(dt1);
                dataset.Tables.Add(pay.LoadByProfileCode(profile, zo));
                // The discount table is renamed "dt_Staff_Disc"; the profile parameter table keeps
                // its loader name.
                if (dataset.Tables[0] != null)
                    dataset.Tables[0].TableName = "dt_Staff_Disc";

            }
            catch (Exception ex)
            {
                throw ex;
            }
            CloseDB();
            return dataset;
        }

        /// <summary>
        /// Returns how many employer bank rows match the given parameters. createDBConnection
        /// records whether this call opened zo, so a connection already open when the method starts
        /// is left open for the caller.
        /// </summary>
        public Int32 EmprBankCodeCount(Dictionary<string, object> param, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployerBankDAL employerbankD = new EmployerBankDAL();
            Int32 rowCount = 0;
            Boolean createDBConnection = false;
            try
            {
                if (zo == null)
                {
                    createDBConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }

                rowCount = employerbankD.GetRowCountByEmprBankCode(param, zo);
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only a connection created here is closed and cleared, and setting zo to null
                // lets the next call open a fresh one.
                if (createDBConnection)
                {
                    if (zo != null)
                        zo.CloseConnection();

                    zo = null;
                }
            }
            return rowCount;
        }
    }
}
