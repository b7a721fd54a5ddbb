/*
 * Builds the DataSets behind payslip and EPF return reports. One method assembles a multi-table
 * payslip set whose tables depend on country, customization code and report options. Another
 * returns five fixed sections for an XML payslip, and three thin methods hand clearing, generating
 * and selecting e-payslip records to TpayslipDAL. The five payslip and e-payslip methods share the
 * class's payrollDBConnection: they open one only when the field is null, record that in
 * isCloseFlag, and close and null it in finally. The EPF report always opens its own connection,
 * runs the company-name and address helpers on it, then pages the detail rows seventeen to a page
 * with running subtotals.
 */
using System.Data;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Newtonsoft.Json;
using Lorrerex.PayrollCore;
using Lorrerex.Misc2;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL,IReportBAL
    {
        /// <summary>
        /// Load Payslip
        /// </summary>
        /// <param name="reportUtil">Usage : To Attach By Pass Parameter</param>
        /// <param name="accesstoken">Usage : To Initialize Db Token</param>
        public DataSet LoadPayslip_SG(ref ReportUtility reportUtil, Period period, Cycle cycle,
            Query query, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            // isCloseFlag records whether this call opened the connection. Finally closes only a
            // connection this call owns, and a connection set by the caller is left open for the
            // caller.
            bool isCloseFlag = false;
            EmployeeDAL employeeDAL = new EmployeeDAL();
            EmployeeBAL empBAL = new EmployeeBAL();
            DataSet ds = new DataSet();
            LorrevexDAL lorrevexDAL = new LorrevexDAL();
            ESETUP0DAL esetup0DAL = new ESETUP0DAL();

            try
            {
                if (payrollDBConnection == null) //no connection pass by ref
                {
                    isCloseFlag = true;
                    //To Make the DB Connection Available
                    this.payrollDBConnection = new DbConnect();
                    this.payrollDBConnection.OpenConnection(token);
                    this.payrollDBConnection.Timeout = 0; //infinite time
                }

                // IsEncrypt is copied from the token on every call, including onto a
                // caller-supplied connection, before any DAL query runs.
                this.payrollDBConnection.IsEncrypt = accesstoken.IsEncrypt;
                DataTable dtResultGroupAlw = new DataTable();
                DataTable dtEmployee = new DataTable();
                DataTable dtMid = new DataTable();
                DataTable dtPayslipLogo = new DataTable();
                DataTable dtPayslipYTD = new DataTable();
                DataTable dtBank = new DataTable();
                DataTable dtEarning = new DataTable();
                DataTable dtMidMth = new DataTable();
                DataTable dtReimburse = new DataTable();
                DataTable dtExEmployee = new DataTable();
                // The group-allowance check runs first. If it returns any rows, they are sent back
                // below as the only table instead of a payslip.
                dtResultGroupAlw = employeeDAL.CheckGroupAlw(reportUtil, period, cycle, query, this.payrollDBConnection);

                var parameterName = "EXCLUDE_EMPLOYEE_EPAYSLIP";
                var categoryName = "ePayroll";

                // The exclusion setting is read from the ePayroll category. It is compared after
                // trimming, so a value of " 1 " also enables the exclusion.
                var excludeEmployeeParameterValue = esetup0DAL.GetValueByParameterAndCategory(categoryName, parameterName, this.payrollDBConnection);

                // Exclusion applies only when the setting is "1" and the call is generating
                // e-payslips. reportUtil goes by reference so reprocessEmpNoListToExcludeEmployee
                // can change it before any employee query below reads it.
                if (excludeEmployeeParameterValue.Trim() == "1" && reportUtil.isGenerateEPayslip)
                {
                    dtExEmployee = employeeDAL.GetEmployeeListExcludeFromEPayslip(this.payrollDBConnection);
                    reprocessEmpNoListToExcludeEmployee(ref reportUtil, dtExEmployee);
                }

                // This one ErrMsg check covers the group-allowance, setting and exclusion queries.
                // On error the method returns null and passes the message back through
                // reportUtil.Remarks.
                if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                    return null;
                }
                // A non-empty group-allowance result cuts the report short: the caller gets a
                // DataSet holding only the "Result" table, and finally still closes an owned
                // connection.
                if (dtResultGroupAlw.Rows.Count > 0)
                {
                    dtResultGroupAlw.TableName = "Result";
                    ds.Tables.Add(dtResultGroupAlw);
                    return ds;
                }
                // The logo is loaded only when Status is the exact string "true". The same test
                // decides further down whether dtCompanyLogo is added to the result.
                if(reportUtil.Status == "true")
                dtPayslipLogo = employeeDAL.loadCompanyLogoPayslip(this.payrollDBConnection);
                // EmpIn must be set before loadPayslipEMP_SG, which receives reportUtil. The
                // ErrMsg check after that query also covers the logo query above.
                reportUtil.EmpIn = empBAL.GetEmployeeInQuery(period.Value, reportUtil.EmpFrom, reportUtil.EmpTo, query);
                dtEmployee = employeeDAL.loadPayslipEMP_SG(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken);
                if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                    return null;
                }

                // The three message columns are added only when rows exist and the country is not
                // Malaysia. The Indonesia block below writes to them and relies on this, since it
                // also requires rows.
                if (dtEmployee.Rows.Count > 0 && accesstoken.Country != "MALAYSIA")
                {
                    dtEmployee.Columns.Add("MESSAGE3", typeof(string));
                    dtEmployee.Columns.Add("MESSAGE4", typeof(string));
                    dtEmployee.Columns.Add("MESSAGE5", typeof(string));
                }

                if (accesstoken.Country == "INDONESIA" && accesstoken.Customize_Company == "PPS")
                {
                    if (dtEmployee.Rows.Count > 0)
                    {
                        DataTable tblMessage = new DataTable();

                        // Name picks the message source read by Employee_GetPayslipMessage:
                        // PAYPARA1 for one global message, EMPLOYEE for per-employee messages.
                        reportUtil.Name = reportUtil.PrintGlobalMessage == "TRUE" ? "PAYPARA1" : "EMPLOYEE";

                        employeeDAL = new EmployeeDAL();

                        tblMessage = employeeDAL.Employee_GetPayslipMessage(reportUtil, this.payrollDBConnection);

                        if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                        {
                            reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                            return null;
                        }

                        foreach (DataRow row in dtEmployee.Rows)
                        {
                            DataRow rw = null;

                            // In global mode every employee takes the first message row, so the
                            // query is expected to return at least one row. Otherwise the row is
                            // matched on EMP_NO against the trimmed EMPCODE.
                            if (reportUtil.PrintGlobalMessage == "TRUE")
                                rw = tblMessage.Rows[0];
                            else
                            {
                                if (tblMessage.Select("EMP_NO='" + row["EMPCODE"].ToString().Trim() + "'").Length > 0)
                                    rw = tblMessage.Select("EMP_NO='" + row["EMPCODE"].ToString().Trim() + "'")[0];
                            }

                            // Employees with no matching message row are skipped, and their new
                            // message columns stay unset.
                            if (rw == null)
                                continue;

                            // Global rows read PAY_MESSAGE3 to PAY_MESSAGE5, and per-employee rows
                            // read MESSAGE3 to MESSAGE5. Either way the stored value is the
                            // trimmed text.
                            if (reportUtil.PrintGlobalMessage == "TRUE")
                            {
                                row["MESSAGE3"] = string.IsNullOrEmpty(rw["PAY_MESSAGE3"].ToString().Trim()) ? string.Empty : rw["PAY_MESSAGE3"].ToString().Trim();
                                row["MESSAGE4"] = string.IsNullOrEmpty(rw["PAY_MESSAGE4"].ToString().Trim()) ? string.Empty : rw["PAY_MESSAGE4"].ToString().Trim();
                                row["MESSAGE5"] = string.IsNullOrEmpty(rw["PAY_MESSAGE5"].ToString().Trim()) ? string.Empty : rw["PAY_MESSAGE5"].ToString().Trim();
                            }
                            else
                            {
                                row["MESSAGE3"] = string.IsNullOrEmpty(rw["MESSAGE3"].ToString().Trim()) ? string.Empty : rw["MESSAGE3"].ToString().Trim();
                                row["MESSAGE4"] = string.IsNullOrEmpty(rw["MESSAGE4"].ToString().Trim()) ? string.Empty : rw["MESSAGE4"].ToString().Trim();
                                row["MESSAGE5"] = string.IsNullOrEmpty(rw["MESSAGE5"].ToString().Trim()) ? string.Empty : rw["MESSAGE5"].ToString().Trim();
                            }
                        }

                        // AcceptChanges commits the message edits, so the rows no longer count as
                        // modified in later merges or views.
                        dtEmployee.AcceptChanges();
                    }
                }

               
                // Name is reused here: from this point it carries the customization code. The
                // message query above therefore has to run before this assignment.
                reportUtil.Name = accesstoken.Customize_Company;
                // EMPCODE values are joined with ',' between them, so employees A1 and A2 give
                // A1','A2, and only the inner quotes are added here. An empty employee table gives
                // an empty string.
                reportUtil.EmpNo = string.Join("','", dtEmployee.AsEnumerable().Select(x => x.Field<string>("EMPCODE").ToString()).ToArray());

                // The mid rows also drive the page split further down: each distinct EMPCODE and
                // PAGE pair here can add a page row to dtEmployee.
                dtMid = employeeDAL.loadPayslipMid_SG(reportUtil, period, cycle, query, this.payrollDBConnection);
                if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                    return null;
                }

                // Reimbursement rows are loaded for one customization only. The same condition
                // adds them to the result under "dtReimbursement".
                if (accesstoken.Customize_Company == "ZENNETOR")
                {
                    dtReimburse = employeeDAL.loadPayslipReimburse_SG(reportUtil, period, cycle, query, this.payrollDBConnection);
                    if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                    {
                        reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                        return null;
                    }
                }

                // The earning table is loaded only for the customization that also skips bank
                // rows. The two conditions are paired again when tables are added.
                if (accesstoken.Customize_Company == "CHEERS")
                {
                    dtEarning = employeeDAL.loadPayslipEarning_CHEERS(reportUtil, period, cycle, query, this.payrollDBConnection);
                    if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                    {
                        reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                        return null;
                    }
                }
                // Every customization except one loads year-to-date figures here. For that one,
                // dtPayslipYTD starts as an empty table but is still added to the result.
                if (accesstoken.Customize_Company != "GARVOVAN")
                {
                    dtPayslipYTD = employeeDAL.loadPayslipCYB_SG(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken);
                    if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                    {
                        reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                        return null;
                    }
                }

                // Bank rows are skipped for one customization, matching the later condition that
                // leaves dtBank out of the DataSet.
                if (accesstoken.Customize_Company != "CHEERS")
                {
                    dtBank = employeeDAL.loadPayslipBank(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken.Country);
                    if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                    {
                        reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                        return null;
                    }
                }
                // Mid-month rows are loaded for one customization and added under "dtMidMth" only
                // for that same code.
                if (accesstoken.Customize_Company == "ZENREMEX")
                {
                    dtMidMth = employeeDAL.loadPayslipMidMth(reportUtil, period, query, this.payrollDBConnection);
                    if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                    {
                        reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                        return null;
                    }
                }

                if (reportUtil.PrintYTDAmt)
                {
                    // payslip_paycode_ytd holds a comma-separated list of paycodes. Each paycode
                    // gets its own query, and nothing is added when the setting is empty.
                    var payYTD = esetup0DAL.GetValueByParameterAndCategory("ePayroll", "payslip_paycode_ytd", this.payrollDBConnection);

                    if (!string.IsNullOrEmpty(payYTD))
                    {
                        var payYTDArry = payYTD.Split(',');
                        DataTable dt = new DataTable();
                        // A sequence number starting at 11 is passed with each paycode, and it is
                        // incremented before use. Example: "A,SDF" queries A with "11" and AMT_EE,
                        // then SDF with "12" and AMT_ER.
                        var cnt = 10;

                        foreach (var item in payYTDArry)
                        {
                            var fieldsForAmountYTD = "AMT_EE";
                            cnt = cnt + 1;

                            // SDF is the only paycode read from the AMT_ER column. Every other
                            // paycode uses AMT_EE.
                            if (item == "SDF")
                            {
                                fieldsForAmountYTD = "AMT_ER";
                            }
                            var dtTemp = employeeDAL.loadPayslipPaycodeYtd(reportUtil, period, cycle, query, this.payrollDBConnection, item, cnt.ToString().Trim(), fieldsForAmountYTD);

                            if (dtTemp.Rows.Count > 0)
                            {
                                // The first non-empty result becomes dt, later ones are merged
                                // into it, and empty results are ignored.
                                if(dt.Rows.Count == 0)
                                {
                                    dt = dtTemp;

                                }
                                else
                                {
                                    dt.Merge(dtTemp);
                                }
                            }
                        }

                        if(dt.Rows.Count > 0)
                        {
                            // Merge appends the collected paycode rows to the main YTD table. It
                            // adds any columns that table lacks, which matters when the YTD table
                            // started empty.
                            dtPayslipYTD.Merge(dt);
                        }
                    }
                }

                if (accesstoken.Customize_Company == "QUABEZA")
                {
                    PayGroupTrxDAL pydao = new PayGroupTrxDAL();
                    // The claim window ends on day 21 of the period month, unless GetEndDate
                    // returns a date for EAPP, in which case that date's day is used.
                    int claimEndDate = 21;
                    DateTime ed = pydao.GetEndDate("EAPP",period.Value,this.payrollDBConnection);
                    if (ed != DateTime.MinValue)
                    {
                        claimEndDate = ed.Day;
                    }
                    
                    DateTime stDt = period.FirstDateOfYear;
                    // Year and Month are parsed as integers, and December ends at the period end
                    // date instead. Example: with no stored end date, the range runs from the
                    // first date of the year to day 21 of the period month.
                    DateTime endDt = new DateTime(int.Parse(period.Year), int.Parse(period.Month), claimEndDate);
                    if (period.Month.Trim() == "12")
                    {
                        endDt = period.EndDate;
                    }
                    dtReimburse = employeeDAL.loadPayslipClaim(reportUtil, stDt, endDt, query, this.payrollDBConnection);
                }

                if (accesstoken.Customize_Company == "EVTAVIK")
                {
                    DataTable dt = employeeDAL.LoadPayResultCustomization(reportUtil, period, cycle, query, this.payrollDBConnection);
                    if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                    {
                        reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                        return null;
                    }
                    // This table is named and added at once, so it sits ahead of dtEmployee in the
                    // DataSet's table order.
                    dt.TableName = "dtPayResult";
                    ds.Tables.Add(dt);
                }

                //DataSet payslip
                if (accesstoken.Customize_Company != "GARVOVAN")
                {

                    DataView dv = new DataView(dtEmployee);

                    // Distinct makes each EMPCODE and PAGE pair count once, even when the mid
                    // table holds several lines for the same page.
                    var payrollMid = dtMid.AsEnumerable().Select(x => new { EMPCODE = x.Field<string>("EMPCODE"), PAGE = x.Field<string>("PAGE") }).Distinct();

                    foreach (var mid in payrollMid)
                    {

                        // For each pair whose PAGE is not "1", the employee's page-1 row is copied
                        // and the original is renumbered to that page, leaving the copy as page 1.
                        // Example: mid pages 1, 2 and 3 for A1 leave three A1 rows with PAGE 1, 2
                        // and 3.
                        if (mid.PAGE.ToString().Trim() != "1")
                        {
                            dv.RowFilter = "EMPCODE = '" + mid.EMPCODE.ToString().Trim() + "' AND PAGE='1'";

                            foreach (DataRowView row in dv)
                            {
                                DataRow dr = row.Row;
                                dtEmployee.Rows.Add(dr.ItemArray);
                                dr["PAGE"] = mid.PAGE.ToString().Trim();
                            }
                        }
                    }

                    DataView dv2 = new DataView(dtEmployee);
                    // OrderBy is mapped from employee-table names to dtEmployee columns, and PAGE
                    // is appended. Example: "EMPLOYEE.EMP_NO" becomes "EMPCODE,PAGE ASC". ToTable
                    // then replaces dtEmployee with the sorted copy.
                    var orderBy = reportUtil.OrderBy.Replace("EMP_NO", "EMPCODE").Replace("EMPLOYEE.", "");
                    dv2.Sort = orderBy + ",PAGE ASC";
                    dtEmployee = dv2.ToTable();
                }
                if(accesstoken.Customize_Company == "LORREVEX")
                {
                    // This customization rewrites NEW_SALARY on every employee row before the
                    // table is returned. An error from the subsidy query returns null like the
                    // other loads.
                    var dtSubsidy = lorrevexDAL.LoadSubsidy(reportUtil, this.payrollDBConnection);
                    if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                    {
                        reportUtil.Remarks = this.payrollDBConnection.ErrMsg;
                        return null;
                    }
                    DataTable dtFixRow = new DataTable();
                    WageHeaderDAL wgHeaderDAL = new WageHeaderDAL();
                    foreach (DataRow dr in dtEmployee.Rows)
                    {
                        // A row takes the fixed-amount path only when its trimmed OCCUPATION_CODE
                        // is not in the first list and its trimmed WORKGROUP is not in the second
                        // list.
                        var isFixAmt = !Array.Exists(new[] { "NAFM", "TNFM", "GEL", "BINRDF", "BINRDP", "INRDF", "INRDP", "M-GEL", "EBIKER", "PRCR", "MBINRF", "CASUAL" },
                            element => dr["OCCUPATION_CODE"].ToString().Trim() == element) &&
                            !Array.Exists(new[] { "HF", "MF", "ML" }, element => dr["WORKGROUP"].ToString().Trim() == element);

                        if (isFixAmt)
                        {
                            // An empty NEW_SALARY counts as 0 on the fixed-amount path. The other
                            // path treats it the same way.
                            decimal amt = dr["NEW_SALARY"].ToString() == string.Empty ? 0 : decimal.Parse(dr["NEW_SALARY"].ToString().Trim());
                            // The subsidy RATE is added only when a subsidy row matches the
                            // employee's EMPCODE and has at least one non-null value. The PH
                            // encash rate is always added.
                            var rate = (dtSubsidy.Rows.Count > 0 ) ? dtSubsidy.AsEnumerable().FirstOrDefault(row => row["EMP_NO"].ToString().Trim() == dr["EMPCODE"].ToString().Trim()) : null;
                            if (rate != null && rate.ItemArray.Any(value => value != DBNull.Value))
                            {
                                decimal rateAmt = Convert.ToDecimal(rate["RATE"].ToString().Trim());

                                // Example: NEW_SALARY 1500, RATE 100 and a PH encash rate of 50
                                // give 1650.
                                amt = amt + rateAmt;
                            }
                            var phRate = Convert.ToDecimal(lorrevexDAL.GetPhEncashRate(dr["EMPCODE"].ToString().Trim(), this.payrollDBConnection));
                            amt = amt + phRate;
                            dr["NEW_SALARY"] = amt;
                        }
                        else
                        {
                            // Rows in either code list instead add MIN_AMT, MID_AMT and MAX_AMT
                            // from the first fix-rate row for the employee, period and cycle, or 0
                            // when there is none.
                            dtFixRow = wgHeaderDAL.GetFixRate(dr["EMPCODE"].ToString().Trim(), period.Value, cycle.sCycle, this.payrollDBConnection);
                            decimal fixRate = 0;
                            if (dtFixRow.Rows.Count > 0)
                                fixRate = Convert.ToDecimal(dtFixRow.Rows[0]["MIN_AMT"].ToString().Trim()) + Convert.ToDecimal(dtFixRow.Rows[0]["MID_AMT"].ToString().Trim()) + Convert.ToDecimal(dtFixRow.Rows[0]["MAX_AMT"].ToString().Trim());

                            // Example: NEW_SALARY 1000 with fix amounts 10, 20 and 30 gives 1060.
                            dr["NEW_SALARY"] = ((dr["NEW_SALARY"].ToString() == string.Empty ? 0 : decimal.Parse(dr["NEW_SALARY"].ToString().Trim())) + fixRate);
                        }
                    }

                    // AcceptChanges commits the salary rewrites before the table is renamed and
                    // added.
                    dtEmployee.AcceptChanges();
                }
                // Consumers look tables up by these names. Every table is named here, even though
                // only some are added below.
                dtEmployee.TableName = "dtEmployee";

                dtMid.TableName = "dtMid";

                dtPayslipYTD.TableName = "dtYTD";

                dtBank.TableName = "dtBank";

                dtPayslipLogo.TableName = "dtCompanyLogo";

                dtEarning.TableName = "dtEarning";

                dtMidMth.TableName = "dtMidMth";

                dtReimburse.TableName = "dtReimbursement";
                // QUABEZA claims go in as "dtClaim". ZENNETOR reimbursements are added later under
                // "dtReimbursement". Only one of the two can apply to a given company.
                if (accesstoken.Customize_Company == "QUABEZA")
                {
                    dtReimburse.TableName = "dtClaim";

                    ds.Tables.Add(dtReimburse);
                }




                // dtEmployee, dtMid and dtYTD are always added on this path. The rest depend on
                // the customization code, Status and the earlier branches.
                ds.Tables.Add(dtEmployee);

                ds.Tables.Add(dtMid);

                ds.Tables.Add(dtPayslipYTD);

                if (accesstoken.Customize_Company == "ZENNETOR")
                    ds.Tables.Add(dtReimburse);

                if (accesstoken.Customize_Company != "CHEERS")
                    ds.Tables.Add(dtBank);

                if(reportUtil.Status == "true")
                    ds.Tables.Add(dtPayslipLogo);

                if (accesstoken.Customize_Company == "CHEERS")
                    ds.Tables.Add(dtEarning);

                if (accesstoken.Customize_Company == "ZENREMEX")
                    ds.Tables.Add(dtMidMth);

                return ds;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closing and nulling the field means the next call on this instance finds no
                // connection and opens its own again.
                if (isCloseFlag)
                {
                    this.payrollDBConnection.CloseConnection();
                    this.payrollDBConnection = null;
                }
            }

        }
                 

        /// <summary>
        /// Builds EmpIn first, then runs five section queries in a fixed order. Each result is
        /// renamed to the section name the consumer reads: HEADER, PAYMENTS, DEDUCTIONS,
        /// EMPLOYERCONTRI and PAYSUMMARY.
        /// </summary>
        public DataSet ds_LoadPayslip_XML(ref ReportUtility reportUtil, Period period, Cycle cycle,
           Query query, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            EmployeeBAL empBAL = new EmployeeBAL();
            BankDAL bnDAL = new BankDAL();
            DataSet ds = new DataSet();
            bool isCloseFlag = false;

            try
            {
                DataTable dtHeader = new DataTable();
                DataTable dtPayment = new DataTable();
                DataTable dtDeduction = new DataTable();
                DataTable dtEmployerContri = new DataTable();
                DataTable dtPaySummary = new DataTable();

                // This method opens a connection when none is supplied and closes it on return.
                if (payrollDBConnection == null) //no connection pass by ref
                {
                    isCloseFlag = true;
                    this.payrollDBConnection = new DbConnect();
                    this.payrollDBConnection.OpenConnection(token);
                    this.payrollDBConnection.Timeout = 0; //infinite time
                }

                this.payrollDBConnection.IsEncrypt = accesstoken.IsEncrypt;



                // EmpIn must be in reportUtil before the section queries, since each one receives
                // reportUtil.
                reportUtil.EmpIn = empBAL.GetEmployeeInQuery(period.Value, reportUtil.EmpFrom, reportUtil.EmpTo, query);

                dtHeader = employeeDAL.loadPayslipHeader_XML(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken);
                dtHeader.TableName = "HEADER";

                dtPayment = employeeDAL.loadPayslipPayment_XML(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken);
                dtPayment.TableName = "PAYMENTS";

                dtDeduction = employeeDAL.loadPayslipDeduction_XML(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken);
                dtDeduction.TableName = "DEDUCTIONS";

                dtEmployerContri = employeeDAL.loadPayslipEmployerContri_XML(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken);
                dtEmployerContri.TableName = "EMPLOYERCONTRI";

                dtPaySummary = employeeDAL.loadPayslipPaySummary_XML(reportUtil, period, cycle, query, this.payrollDBConnection, accesstoken);
                dtPaySummary.TableName = "PAYSUMMARY";

                // Tables are added in section order. The caller receives all five, even when a
                // section query returns no rows.
                ds.Tables.Add(dtHeader);
                ds.Tables.Add(dtPayment);
                ds.Tables.Add(dtDeduction);
                ds.Tables.Add(dtEmployerContri);
                ds.Tables.Add(dtPaySummary);
                return ds;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (isCloseFlag)
                {
                    this.payrollDBConnection.CloseConnection();
                    this.payrollDBConnection = null;
                }
            }

        }

        /* procedure to delete records in tpayslip
      */
        public bool ClearEPayslip(ReportUtility reportUtil, Period period, Query query, AccessTokenDB accesstoken)
        {
            // Deletes stored e-payslip rows for the period and query through TpayslipDAL and
            // returns its result unchanged. The connection is opened here only when none is
            // already set.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isCloseFlag = false;
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet ds = new DataSet();

            try
            {
                if (payrollDBConnection == null) //no connection pass by ref
                {
                    isCloseFlag = true;
                    //To Make the DB Connection Available
                    this.payrollDBConnection = new DbConnect();
                    this.payrollDBConnection.OpenConnection(token);
                }
                TpayslipDAL tpDAL = new TpayslipDAL();
                return tpDAL.ClearE_Payslip(reportUtil, period, query, this.payrollDBConnection);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (isCloseFlag)
                {
                    this.payrollDBConnection.CloseConnection();
                    this.payrollDBConnection = null;
                }
            }

        }

        /// <summary>
        /// Hands e-payslip generation for the period to TpayslipDAL on the shared connection. Its
        /// boolean result is returned as is.
        /// </summary>
        public bool GenerateEPayslip(ReportUtility reportUtil, Period period, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isCloseFlag = false;
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet ds = new DataSet();

            try
            {
                if (payrollDBConnection == null) //no connection pass by ref
                {
                    isCloseFlag = true;
                    //To Make the DB Connection Available
                    this.payrollDBConnection = new DbConnect();
                    this.payrollDBConnection.OpenConnection(token);
                }
                // Unlike the payslip loaders, these delegating methods do not set IsEncrypt or
                // Timeout on the connection they open.
                TpayslipDAL tpDAL = new TpayslipDAL();
                return tpDAL.GenerateEPayslip(reportUtil, period, this.payrollDBConnection);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (isCloseFlag)
                {
                    this.payrollDBConnection.CloseConnection();
                    this.payrollDBConnection = null;
                }
            }

        }

        /// <summary>
        /// Wraps a single TpayslipDAL table in a new DataSet. The country test uses
        /// reportUtil.Country, not the access token's country.
        /// </summary>
        public DataSet SelectEpayslipEMP(ReportUtility reportUtil, Period period, Query query, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isCloseFlag = false;
            TpayslipDAL tDAL = new TpayslipDAL();
            DataSet ds = new DataSet();

            try
            {
                if (payrollDBConnection == null) //no connection pass by ref
                {
                    isCloseFlag = true;
                    //To Make the DB Connection Available
                    this.payrollDBConnection = new DbConnect();
                    this.payrollDBConnection.OpenConnection(token);
                }
                if (reportUtil.Country == "MALAYSIA")
                {
                    ds.Tables.Add(tDAL.SelectEpayslipEMPMY(reportUtil, period, query, this.payrollDBConnection));
                }
                else
                {
                    ds.Tables.Add(tDAL.SelectEpayslipEMP(reportUtil, period, query, this.payrollDBConnection));
                }

                return ds;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (isCloseFlag)
                {
                    this.payrollDBConnection.CloseConnection();
                    this.payrollDBConnection = null;
                }
            }

        }

        /* Select EPF Return Report
         */
        public DataSet GetEPFReturnReport(Dictionary<string, object> param,AccessTokenDB accessTokenDB, out string companyName, out int totalEmp, out int page)
        {
            // page starts at 1 and is raised at each 17-row break. companyName and totalEmp are
            // set inside the try block.
            DbToken token;
                token = MiscBAL.initsqlserverDbToken(accessTokenDB);
                page = 1;
                DataSet ds = new DataSet();
            try
            {
                // A new connection is opened whatever the field already held. It is closed on both
                // the return path and the error path.
                this.payrollDBConnection = new DbConnect();
                this.payrollDBConnection.IsEncrypt = accessTokenDB.IsEncrypt;
                this.payrollDBConnection.OpenConnection(token);
                StatutoryBAL sBAL = new StatutoryBAL();
               // CompanyIn is added with Dictionary.Add, so param must not already contain that
               // key, or an ArgumentException is thrown.
               string companyIn =  sBAL.GetCompanyIn(accessTokenDB, param["EmployerEPFAccountNo"].ToString(), "CFUND_NO");

               param.Add("CompanyIn", companyIn);

                // IsHideWage "Y" hides every detail row, "Q" hides only employees returned by
                // GetHideWageEmp, and any other value hides none.
                var isHideWage = param["IsHideWage"].ToString();

                EmployeeDAL employeeDAL = new EmployeeDAL();
                // Each query step checks ErrMsg and turns a message into an exception, which the
                // catch block rethrows after closing the connection.
                DataTable dtHideWage = employeeDAL.GetHideWageEmp(this.payrollDBConnection, param, "HideWageEmp");
                if(!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    throw new Exception(this.payrollDBConnection.ErrMsg);

                }

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    throw new Exception(this.payrollDBConnection.ErrMsg);

                }

                DataTable dtAddresses = GetAddress(param, "Addresses");
                if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    throw new Exception(this.payrollDBConnection.ErrMsg);

                }

                DataTable dtReport = GetReport(param, "Report");
                if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    throw new Exception(this.payrollDBConnection.ErrMsg);

                }

                // Query is overwritten only after GetReport has run. The detail rows therefore use
                // the caller's Query, and only the total uses QueryForTotalEPF.
                param["Query"] = param["QueryForTotalEPF"].ToString();
                DataTable dtTotalEPF = GetTotalEPF(param, "TotalEPF");
                if (!string.IsNullOrEmpty(this.payrollDBConnection.ErrMsg))
                {
                    throw new Exception(this.payrollDBConnection.ErrMsg);

                }

                // HideWage on the total is set only for "Y". Writing to Rows[0] expects
                // GetTotalEPF to return at least one row.
                dtTotalEPF.Columns.Add("HideWage", typeof(string));
                if(isHideWage == "Y")
                {
                    dtTotalEPF.Rows[0]["HideWage"] = "H";
                }

                // GrandTotal and Main each start with one row for page 1 and gain one row per new
                // page. The matching Id values link them to the detail rows.
                DataTable dtGrandTotal = new DataTable("GrandTotal");
                dtGrandTotal.Columns.Add("Id", typeof(int));
                dtGrandTotal.Columns.Add("Total", typeof(double));
                dtGrandTotal.Columns.Add("HideWage", typeof(string));
                DataRow drGrandTotal = dtGrandTotal.NewRow();
                drGrandTotal["Id"] = 1;
                dtGrandTotal.Rows.Add(drGrandTotal);

                DataTable dtMain = new DataTable("Main");
                dtMain.Columns.Add("Id", typeof(int));
                dtMain.Columns.Add("Desc", typeof(string));
                dtMain.Columns.Add("SubER", typeof(double));
                dtMain.Columns.Add("SubEE", typeof(double));
                dtMain.Columns.Add("PreSubER", typeof(double));
                dtMain.Columns.Add("PreSubEE", typeof(double));
                dtMain.Columns.Add("PreHideWage", typeof(string));
                dtMain.Columns.Add("HideWage", typeof(string));
                DataRow drMain = dtMain.NewRow();
                drMain["Id"] = 1;
                dtMain.Rows.Add(drMain);

                dtReport.Columns.Add("Id");
                dtReport.Columns.Add("HideWage", typeof(string));

                double employerTotal = 0;
                double employeeTotal = 0;

                // Row hiding is decided before totals, so rows marked H never add to any subtotal
                // or to the grand total.
                for (int i = 0; i < dtReport.Rows.Count; i++)
                {
                    if(isHideWage == "Y")
                    {
                        dtReport.Rows[i]["HideWage"] = "H";
                    }else if(isHideWage == "Q")
                    {
                        var dr = dtHideWage.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dtReport.Rows[i]["EMP_NO"].ToString().Trim());
                         
                        if(dr != null)
                        {
                            dtReport.Rows[i]["HideWage"] = "H";
                        }
                    }

                    // Rows 0 to 16 are summed here. Row 17, row 34 and so on skip this block and
                    // are summed in the page-break block after the previous page's subtotal is
                    // stored, so each page holds 17 rows.
                    if (i % 17 != 0 || i == 0)
                    {
                        if(dtReport.Rows[i]["HideWage"].ToString() != "H")
                        {
                            employerTotal += double.Parse(dtReport.Rows[i]["EmployerEPF"].ToString());
                            employeeTotal += double.Parse(dtReport.Rows[i]["EmployeeEPF"].ToString());
                        }
                        
                    }


                    // At a break, the closing page's Main row gets the running totals as SubER and
                    // SubEE, and the new page's row carries the same totals as PreSubER and
                    // PreSubEE. Totals are cumulative: with 20 rows of employer EPF 10, page 1
                    // SubER is 170 and page 2 SubER is 200.
                    if (i % 17 == 0 && i != 0)// add +1 to i % 17 ==0 if want to perform new page
                    {
                        page += 1;

                        drMain = dtMain.NewRow();
                        drMain["Id"] = page;
                        drMain["Desc"] = "Jumlah yang dibawa dari mukasurat terdahulu (jika ada)";
                        drMain["PreSubER"] = employerTotal;
                        drMain["PreSubEE"] = employeeTotal;

                        dtMain.Rows[dtMain.Rows.Count - 1]["SubER"] = employerTotal;
                        dtMain.Rows[dtMain.Rows.Count - 1]["SubEE"] = employeeTotal;

                        // With "Y", the closing row's HideWage is set. PreHideWage is set only
                        // from page 3 onward, because page 1's row has no carried totals to hide.
                        if (isHideWage == "Y")
                        {
                            if (page > 2)
                            {
                                dtMain.Rows[dtMain.Rows.Count - 1]["PreHideWage"] = "H";
                            }
                            dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                        }
                        dtMain.Rows.Add(drMain);

                        drGrandTotal = dtGrandTotal.NewRow();
                        drGrandTotal["Id"] = page;
                        dtGrandTotal.Rows.Add(drGrandTotal);

                        if (dtReport.Rows[i]["HideWage"].ToString() != "H")
                        {
                            employerTotal = double.Parse(dtReport.Rows[i]["EmployerEPF"].ToString()) + employerTotal;
                            employeeTotal = double.Parse(dtReport.Rows[i]["EmployeeEPF"].ToString()) + employeeTotal;
                        }
                    }
                    // Id ties each detail row to its page, so a row at a break, such as row 17,
                    // gets the new page number.
                    dtReport.Rows[i]["Id"] = page;
                  
                }

                // After the loop, the last Main row gets the final running totals. Only the last
                // GrandTotal row gets Total, the employee plus employer sum over all unhidden
                // rows.
                dtMain.Rows[dtMain.Rows.Count - 1]["SubER"] = employerTotal;
                dtMain.Rows[dtMain.Rows.Count - 1]["SubEE"] = employeeTotal;
                 drGrandTotal = dtGrandTotal.Rows[dtGrandTotal.Rows.Count - 1];
                if(isHideWage == "Y")
                {
                    drGrandTotal["HideWage"] = "H";
                }
                drGrandTotal["Total"] = employeeTotal + employerTotal;

                if (isHideWage == "Y")
                {
                    dtMain.Rows[dtMain.Rows.Count - 1]["HideWage"] = "H";
                }

                // totalEmp is taken before padding, so it counts only real rows.
                totalEmp = dtReport.Rows.Count;
                // The last page is padded with blank rows up to 17, numbered on from the last
                // row's RowNo. Example: 20 rows give rem 3, so 14 blank rows with Id 2 are added.
                // Zero rows or an exact multiple of 17 add none.
                int rem = dtReport.Rows.Count % 17;
                if(rem != 0)
                {
                    rem = 17 - rem;
                    DataRow drTemp = null;
                    int num = int.Parse(dtReport.Rows[dtReport.Rows.Count - 1]["RowNo"].ToString());
                    for (int i = 0; i < rem; i++)
                    {
                        drTemp = dtReport.NewRow();
                        drTemp["Id"] = page;
                        num++;
                        drTemp["RowNo"] = num;
                        dtReport.Rows.Add(drTemp);

                    }
                    
                }

                // The returned table order is Main, Addresses, Report, GrandTotal and TotalEPF.
                ds.Tables.Add(dtMain);
                ds.Tables.Add(dtAddresses);
                ds.Tables.Add(dtReport);
                ds.Tables.Add(dtGrandTotal);
                ds.Tables.Add(dtTotalEPF);
                dtAddresses.Dispose();
                dtReport.Dispose();
                dtGrandTotal.Dispose();
                dtTotalEPF.Dispose();
                // The connection is closed before returning, but the field still holds the closed
                // DbConnect.
                this.payrollDBConnection.CloseConnection();
                return ds;
            }
            catch (Exception exp)
            {
                this.payrollDBConnection.CloseConnection();
                throw exp;
            }
        }

        /// <summary>
        /// Runs on the connection already held in payrollDBConnection, so it must be called while
        /// that field is open, as GetEPFReturnReport does. Returns the trimmed COMPANYNAME of the
        /// first row, or an empty string when no row matches.
        /// </summary>
        public string GetCompanyNameByCompanyCode(Dictionary<string, object> param,string tableName)
        {
            CompanyDAL companyDAL = new CompanyDAL();
            DataTable dt = companyDAL.GetCompanyNameByCompanyCode(this.payrollDBConnection, param, tableName);
            string companyName = string.Empty;
            if(dt.Rows.Count>0)
            {
                companyName = dt.Rows[0]["COMPANYNAME"].ToString().Trim();
            }
            return companyName;
        }

        /// <summary>
        /// Uses the shared connection as well and passes param and the table name straight to the
        /// address DAL.
        /// </summary>
        public DataTable GetAddress(Dictionary<string, object> param, string tableName)
        {
            AddressDAL adDAL = new AddressDAL();
            return adDAL.GetAddress(this.payrollDBConnection, param, tableName);

        }
        /// <summary>
        /// Uses the same address DAL, but the variant that includes registration numbers, again on
        /// the shared open connection.
        /// </summary>
        public DataTable GetCompanyInformation(Dictionary<string, object> param, string tableName)
        {
            AddressDAL adDAL = new AddressDAL();
            return adDAL.GetAddressWithRegNo(this.payrollDBConnection, param, tableName);

        }

    }
}
