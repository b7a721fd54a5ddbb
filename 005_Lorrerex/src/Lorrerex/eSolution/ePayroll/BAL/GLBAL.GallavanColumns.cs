/*
 * Fills the report-specific columns of a general-ledger export row. Each render method writes one
 * named column of the DataRow dr, using the row's own GLType, GLCode, LineDesc and PAYCODE values,
 * the source transaction row, the employee row, the GL settings object and the pay period. Many
 * methods treat rows whose GLType is "B" differently, either leaving the column empty or writing a
 * fixed filler such as "ZZ". Some methods read columns that other methods write, so the caller
 * must keep an order: Department before SalesCounter and AddDescription3, and ANALYSISL1 before
 * ACC_CODE and ANALYSISL4. The AddDescription4 to AddDescription10 methods each take a window of
 * up to 30 characters of note or remark text, starting at a caller-supplied index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.ComponentModel;
using Microsoft.SqlServer.Server;
using EpayrollServiceLibrary;
using Lorrerex.Misc;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Report;
using Renci.SshNet;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        #region Custom description
        private void renderMIVIVAN_CUSTOM_DESCRIPTION(ref DataRow dr, DataRow drEmployee, Period period)
        {
            // The column is cleared before the value is built, so if building it throws, the
            // column holds an empty string rather than an older value.
            dr["CUSTOM_DESCRIPTION"] = "";
            dr["CUSTOM_DESCRIPTION"] = getMIVIVAN_CUSTOM_DESCRIPTION(dr["LineDesc"].ToString().Trim(), drEmployee, period);
        }
        private string getMIVIVAN_CUSTOM_DESCRIPTION(string lineDesc, DataRow drEmployee, Period period)
        {
            // For example, an end date of 31 Mar 2024 with branch "SG01" and line "Salary" gives
            // "MAR24-SG01-Salary". The month abbreviation comes from the current culture and is
            // then upper-cased.
            return period.EndDate.ToString("MMMyy").Trim().ToUpper() + "-" + drEmployee["BRANCH_CODE"].ToString().Trim() + "-" + lineDesc;
        }
        #endregion

        #region Custom GL columns
        private void renderGallavanDepartment(ref DataRow dr, GL glObj)
        {
            // Rows of type "B" get the filler "ZZ". Every other row takes its own trimmed
            // Cost_Centre value, which SalesCounter later reads.
            dr["Department"] = (dr["GLType"].ToString() == "B") ? "ZZ" : dr["Cost_Centre"].ToString().Trim();
        }
        private void renderGallavanOriPaycode(ref DataRow dr, DataRow drTransaction)
        {
            dr["ORI_PAYCODE"] = "";
            // Only original paycodes found in the shared list are copied, and "B" rows still get
            // an empty value. Unlisted paycodes keep the empty string set just above.
            if (customOriPaycodeList.Contain(drTransaction["ORI_PAYCODE"].ToString().Trim()))
            {
                dr["ORI_PAYCODE"] = (dr["GLType"].ToString() == "B") ? "" : drTransaction["ORI_PAYCODE"].ToString().Trim();
            }
            else
            {

            }
        }
        private void renderGallavanTransactionRef(ref DataRow dr, DataRow drEmployee, Period period)
        {
            // For example, a start date of 1 Mar 2024 gives "240301". An employee in a part-time
            // paygroup gets "PT240301"; every other employee gets "FT240301".
            string tempDate = period.StartDate.ToString("yyMMdd").Trim();
            dr["TransactionRef"] = parttimePaygroupList.Contain(drEmployee["Paygroup"].ToString().Trim()) ? "PT" + tempDate : "FT" + tempDate;
        }
        private void renderGallavanAccountingPeriod(ref DataRow dr, Period period)
        {
            // The "0" is a literal character in the format string, so March 2024 becomes
            // "2024/003", which pads the month to three digits.
            dr["AccountingPeriod"] = period.StartDate.ToString("yyyy/0MM").Trim();
        }
        private void renderGallavanTransDate(ref DataRow dr, Period period)
        {
            // Gives the period end, such as "31/03/2024". The "/" in a custom format is the
            // current culture's date separator.
            dr["TransDate"] = period.EndDate.ToString("dd/MM/yyyy").Trim();
        }
        private void renderGallavanSalesCounter(ref DataRow dr, DataRow drEmployee)
        {
            // Every row, including "B" rows, starts with the filler "ZZ".
            dr["SalesCounter"] = "ZZ";
            // Reads Department, so renderGallavanDepartment must run before this method. Only
            // department 1055 takes the employee SECTION.
            if (dr["Department"].ToString().Trim() == "1055")
                dr["SalesCounter"] = drEmployee["SECTION"].ToString().Trim();
        }
        private void renderGallavanTicketType(ref DataRow dr)
        {
            // A fixed filler for every row, with no dependence on other inputs.
            dr["TicketType"] = "ZZ";
        }
        private void renderGallavanCustomerMix(ref DataRow dr)
        {
            // CustomerMix is always written empty.
            dr["CustomerMix"] = "";
        }
        private void renderGallavanRetailOutlet(ref DataRow dr)
        {
            // RetailOutlet is always written empty.
            dr["RetailOutlet"] = "";
        }
        private void renderGallavanGST(ref DataRow dr, DataRow drTransaction)
        {
            // "ZZ" stays for "B" rows and for any row that matches none of the rules below.
            dr["GST"] = "ZZ";
            if (dr["GLType"].ToString() == "B") return;
            // The transport check comes before the claim check, so transport rows get "IE"
            // whatever their IS_CLAIM value. Among claims, only ENT rows change: taxable ones get
            // "I9" and the rest get "IO". Other claims and non-claims keep "ZZ".
            if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
            {
                dr["GST"] = "IE";
            }
            else if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
            {
                if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                {
                    if (drTransaction["GST_TAXABLE"].ToString().Trim() == "1")
                    {
                        dr["GST"] = "I9";
                        return;
                    }
                    dr["GST"] = "IO";
                }
                else
                {

                }
            }
            else
            {

            }
        }
        private void renderGallavanEventType(ref DataRow dr)
        {
            // EventType is always written empty.
            dr["EventType"] = "";
        }
        private void renderGallavanTransType(ref DataRow dr)
        {
            // TransType is always written empty.
            dr["TransType"] = "";
        }
        private void renderGallavanDescription(ref DataRow dr, DataRow drTransaction, GL glObj)
        {
            // "B" rows show the GL code description, and other rows show their line description.
            dr["Description"] = dr["GLType"].ToString() == "B" ? dr["GLCodeDesc"].ToString().Trim() : dr["LineDesc"].ToString().Trim();
        }
        private void renderGallavanAddDescription1(ref DataRow dr, GL glObj)
        {
            // The two sources swap for "B" rows: those rows show the line description here, while
            // other rows show the GL object's cost-centre description.
            dr["AddDescription1"] = dr["GLType"].ToString() == "B" ? dr["LineDesc"].ToString().Trim() : glObj.Cost_Centre_Desc;
        }
        private void renderGallavanAddDescription2(ref DataRow dr, DataRow drTransaction)
        {
            dr["AddDescription2"] = "";
            if (dr["GLType"].ToString() == "B") return;
            // The list check uses the row's PAYCODE, but the text it writes comes from the
            // transaction's PAYCODE_DESCRIPTION.
            if (customDescription2PaycodeList.Contain(dr["PAYCODE"].ToString().Trim()))
            {
                dr["AddDescription2"] = drTransaction["PAYCODE_DESCRIPTION"].ToString().Trim();
            }
            else
            {

            }
        }
        private void renderGallavanAddDescription3(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, Period period)
        {
            dr["AddDescription3"] = "";
            if (dr["GLType"].ToString() == "B") return;
            // Claim rows show the employee name for every report type, before any report-type test
            // is made.
            if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
            {
                dr["AddDescription3"] = drEmployee["EMP_NAME"].ToString().Trim();
            }
            else
            {
                if (glObj.CustomGLReportType == "FT")
                {
                    if (dr["GLCode"].ToString().Trim() == "30001020")
                    {
                        // The digits in "13 MMM" and "12 MMM" are literal characters, so only the
                        // month names come from the dates. For example, an end date of 31 Mar 2024
                        // goes back a month to 29 Feb and gives "13 Feb-12 Mar". In FT reports, GL
                        // codes other than 30001020 stay empty.
                        dr["AddDescription3"] = period.EndDate.AddMonths(-1).ToString("13 MMM").Trim() + "-" + period.EndDate.ToString("12 MMM").Trim();
                    }
                }
                else if (glObj.CustomGLReportType == "PT")
                {
                    // Reads Department, so renderGallavanDepartment must run before this method.
                    // Department 1054 shows the actual period dates, for example "01 Mar-31 Mar".
                    if (dr["Department"].ToString().Trim() == "1054")
                    {
                        dr["AddDescription3"] = period.StartDate.ToString("dd MMM").Trim() + "-" + period.EndDate.ToString("dd MMM").Trim();
                    }
                    else
                    {
                        // Every PT department other than 1054 gets the same 13th-to-12th span used
                        // for FT.
                        dr["AddDescription3"] = period.EndDate.AddMonths(-1).ToString("13 MMM").Trim() + "-" + period.EndDate.ToString("12 MMM").Trim();
                    }
                }
                else
                {
                }
            }
        }
        private void renderGallavanAddDescription4(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, Period period, int startIndex, int noteLength)
        {
            dr["AddDescription4"] = "";
            if (dr["GLType"].ToString() == "B") return;
            // This PT-only case ignores the note window entirely. A posting date of 5 Apr 2024
            // gives "Pay Date On 05 Apr 2024".
            if (glObj.CustomGLReportType == "PT" && dr["GLCode"].ToString().Trim() == "30001025")
            {
                dr["AddDescription4"] = "Pay Date On " + glObj.DateofPosting.ToString("dd MMM yyyy").Trim();
            }
            else
            {
                // The window is 30 characters, cut down to what remains when fewer than 30
                // characters lie past startIndex. Transport rows skip the cut because this method
                // builds their text from currency fields rather than NOTE. For example, noteLength
                // 45 with startIndex 30 gives subLength 15. When nothing remains, the column stays
                // empty.
                int subLength = 30;
                if (noteLength - startIndex < 30 && drTransaction["MEDICAL_CODE"].ToString().Trim() != "TRNSPORT")
                {
                    subLength = noteLength - startIndex;
                    if (subLength <= 0) return;
                }
                if (glObj.CustomGLReportType == "FT")
                {
                    // Listed paycodes are checked before the claim rules. With a period ending in
                    // March 2024 they get "For Feb 2024".
                    if (customDescription4PaycodeList.Contain(dr["PAYCODE"].ToString().Trim()))
                    {
                        dr["AddDescription4"] = "For " + period.EndDate.AddMonths(-1).ToString("MMM yyyy").Trim();
                    }
                    else if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                    {
                        if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                        {
                            // The slice is taken from the trimmed NOTE, so noteLength must be at
                            // least startIndex plus subLength measured on that trimmed text.
                            dr["AddDescription4"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength);
                            return;
                        }
                        if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                        {
                            // Transport claims show the CURRENCY3 and CURRENCY4 values behind the
                            // labels exactly as written here.
                            dr["AddDescription4"] = "Millage : " + drTransaction["CURRENCY3"].ToString().Trim() + " ERP : " + drTransaction["CURRENCY4"].ToString().Trim();
                        }
                        else
                        {

                        }
                    }
                    else
                    {

                    }
                }
            }
        }
        private void renderGallavanAddDescription5(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int startIndex, int noteLength)
        {
            dr["AddDescription5"] = "";
            if (dr["GLType"].ToString() == "B") return;
            int subLength = 30;
            // The same window rule as AddDescription4: transport rows keep the full 30 because
            // this method gives them CURRENCY5 instead of note text.
            if (noteLength - startIndex < 30 && drTransaction["MEDICAL_CODE"].ToString().Trim() != "TRNSPORT")
            {
                subLength = noteLength - startIndex;
                if (subLength <= 0) return;
            }
            dr["AddDescription5"] = "";
            if (glObj.CustomGLReportType == "FT")
            {
                if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                {
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                    {
                        // ENT claims take the same NOTE window, measured on the trimmed note.
                        dr["AddDescription5"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength) ?? "";
                        return;
                    }
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                    {
                        // Transport claims show only the CURRENCY5 value, after the "Parking : "
                        // label.
                        dr["AddDescription5"] = "Parking : " + drTransaction["CURRENCY5"].ToString().Trim();
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }
        private void renderGallavanAddDescription6(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int startIndex, int noteLength)
        {
            dr["AddDescription6"] = "";
            if (dr["GLType"].ToString() == "B") return;
            int subLength = 30;
            // Unlike AddDescription4 and AddDescription5, transport rows are not exempt from the
            // cut here, because in this method they also read NOTE.
            if (noteLength - startIndex < 30)
            {
                subLength = noteLength - startIndex;
                if (subLength <= 0) return;
            }

            if (glObj.CustomGLReportType == "FT")
            {
                if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                {
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                    {
                        // ENT claims show the note window from startIndex.
                        dr["AddDescription6"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength) ?? "";
                        return;
                    }
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                    {
                        // Transport claims also show the note window, so both ENT and transport
                        // rows carry note text in this column.
                        dr["AddDescription6"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength) ?? "";
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }
        private void renderGallavanAddDescription7(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int startIndex, int noteLength)
        {


            dr["AddDescription7"] = "";
            if (dr["GLType"].ToString() == "B") return;
            int subLength = 30;
            // The window is cut exactly as in AddDescription6; once startIndex reaches noteLength,
            // the column stays empty.
            if (noteLength - startIndex < 30)
            {
                subLength = noteLength - startIndex;
                if (subLength <= 0) return;
            }
            dr["AddDescription7"] = "";
            if (glObj.CustomGLReportType == "FT")
            {
                if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                {
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                    {
                        // ENT claims read REMARK rather than NOTE, at the same start index. The
                        // extra length test and Math.Min clip the slice to what REMARK holds. For
                        // example, a 40-character remark with startIndex 30 and subLength 30
                        // yields 10 characters.
                        if (startIndex < noteLength && startIndex < drTransaction["REMARK"].ToString().Trim().Length)
                        {
                            dr["AddDescription7"] = drTransaction["REMARK"].ToString().Trim().Substring(startIndex, Math.Min(subLength, drTransaction["REMARK"].ToString().Trim().Length - startIndex)) ?? "";
                        }
                        // ENT claims stop here even when REMARK is too short to slice, which
                        // leaves the column empty.
                        return;
                    }
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                    {
                        // Transport claims take the NOTE window.
                        if (startIndex < noteLength)
                        {
                            dr["AddDescription7"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength) ?? "";
                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }
        private void renderGallavanAddDescription8(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int startIndex, int noteLength)
        {
            dr["AddDescription8"] = "";
            if (dr["GLType"].ToString() == "B") return;
            int subLength = 30;
            // Follows the same rules as AddDescription7, applied to the next window of text and
            // written to AddDescription8.
            if (noteLength - startIndex < 30)
            {
                subLength = noteLength - startIndex;
                if (subLength <= 0) return;
            }
            if (glObj.CustomGLReportType == "FT")
            {
                if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                {
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                    {
                        // As in AddDescription7, ENT claims slice REMARK clipped to its own
                        // length, and a short remark leaves the column empty.
                        if (startIndex < noteLength && startIndex < drTransaction["REMARK"].ToString().Trim().Length)
                        {
                            dr["AddDescription8"] = drTransaction["REMARK"].ToString().Trim().Substring(startIndex, Math.Min(subLength, drTransaction["REMARK"].ToString().Trim().Length - startIndex)) ?? "";
                        }
                        return;
                    }
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                    {
                        if (startIndex < noteLength)
                        {
                            dr["AddDescription8"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength) ?? "";
                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }
        private void renderGallavanAddDescription9(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int startIndex, int noteLength)
        {
            dr["AddDescription9"] = "";
            if (dr["GLType"].ToString() == "B") return;
            int subLength = 30;
            // Follows the same rules as AddDescription7, applied to the next window and written to
            // AddDescription9.
            if (noteLength - startIndex < 30)
            {
                subLength = noteLength - startIndex;
                if (subLength <= 0) return;
            }
            if (glObj.CustomGLReportType == "FT")
            {
                if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                {
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                    {
                        // ENT claims slice REMARK, clipped to its length; the return follows
                        // whether or not anything was written.
                        if (startIndex < noteLength && startIndex < drTransaction["REMARK"].ToString().Trim().Length)
                        {
                            dr["AddDescription9"] = drTransaction["REMARK"].ToString().Trim().Substring(startIndex, Math.Min(subLength, drTransaction["REMARK"].ToString().Trim().Length - startIndex)) ?? "";
                        }
                        return;
                    }
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                    {
                        if (startIndex < noteLength)
                        {
                            dr["AddDescription9"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength) ?? "";
                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }
        private void renderGallavanAddDescription10(ref DataRow dr, DataRow drTransaction, DataRow drEmployee, GL glObj, int startIndex, int noteLength)
        {
            dr["AddDescription10"] = "";
            if (dr["GLType"].ToString() == "B") return;
            int subLength = 30;
            // Follows the same rules as AddDescription7, applied to the next window and written to
            // AddDescription10.
            if (noteLength - startIndex < 30)
            {
                subLength = noteLength - startIndex;
                if (subLength <= 0) return;
            }
            if (glObj.CustomGLReportType == "FT")
            {
                if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                {
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                    {
                        // ENT claims slice REMARK, clipped to its length, and transport claims
                        // below take the NOTE window.
                        if (startIndex < noteLength && startIndex < drTransaction["REMARK"].ToString().Trim().Length)
                        {
                            dr["AddDescription10"] = drTransaction["REMARK"].ToString().Trim().Substring(startIndex, Math.Min(subLength, drTransaction["REMARK"].ToString().Trim().Length - startIndex)) ?? "";
                        }
                        return;
                    }
                    if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                    {
                        if (startIndex < noteLength)
                        {
                            dr["AddDescription10"] = drTransaction["NOTE"].ToString().Trim().Substring(startIndex, subLength) ?? "";
                        }
                    }
                    else
                    {

                    }
                }
                else
                {

                }
            }
        }
        #endregion

        #region Tax and business area columns
        private void renderCALDAREN_TAX_CODE(ref DataRow dr, DataRow drEmployee)
        {
            dr["TAX_CODE"] = "";
            // The lookup key joins the employee's company code and the row's GL code, for example
            // "C01_30001020". With no matching key, TAX_CODE stays empty.
            string temp = drEmployee["COMPANY_CODE"].ToString().Trim() + "_" + dr["GLCode"].ToString().Trim();
            if (taxDict.ContainsKey(temp))
            {
                dr["TAX_CODE"] = taxDict[temp].ToString().Trim();
            }
        }
        private void renderCALDAREN_BUSINESS_AREA(ref DataRow dr, GL glObj)
        {
            dr["BUSINESS_AREA"] = "";
            // The first three characters of the cost centre form the business-area key, so
            // Substring needs a Cost_Centre at least three characters long. A key with no match
            // leaves the column empty.
            string temp = glObj.Cost_Centre.Substring(0, 3) ?? "";
            if (businessMapcodeDict.ContainsKey(temp))
            {
                dr["BUSINESS_AREA"] = businessMapcodeDict[temp].ToString().Trim();
            }
        }
        private void renderCALDAREN_PROFIT_CENTER(ref DataRow dr, GL glObj)
        {
            // Every row gets the full cost centre as its profit center, whatever its type.
            dr["PROFIT_CENTER"] = glObj.Cost_Centre;
        }
        private void renderCALDAREN_COST_CENTER(ref DataRow dr, GL glObj)
        {
            dr["COST_CENTER"] = "";
            // The test uses the GL object's GLTYPE, not the row's GLType column. Only type "P"
            // gets a cost center; all others stay empty.
            if (glObj.GLTYPE == "P")
                dr["COST_CENTER"] = glObj.Cost_Centre;
        }
        private void renderCALDAREN_TEXT(ref DataRow dr, GL glObj, Period period)
        {
            // TEXT starts as the line description. BONUS_ACCRUAL appends the month, so "Bonus"
            // becomes "Bonus Mar 2024". LEAVE_ACCRUAL replaces the text entirely.
            dr["TEXT"] = dr["LineDesc"].ToString().Trim();
            if (glObj.CustomGLReportType == "BONUS_ACCRUAL")
            {
                dr["TEXT"] += " " + period.EndDate.ToString("MMM yyyy");
            }
            if (glObj.CustomGLReportType == "LEAVE_ACCRUAL")
            {
                dr["TEXT"] = "Accrual of leave balance as at " + period.EndDate.ToString("MMM yyyy");
            }
        }

        #endregion

        #region Phase 2 Mapping Rule
        private void RenderComments(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            // The department code doubles as its own description until a match is found. Doubling
            // any apostrophe keeps the code valid inside the DataTable.Select filter string. Only
            // the first matching row's DESC is used.
            string desc = drTransaction["DEPARTMENT"].ToString().Trim();
            DataRow[] arrDr = DepartmentCodeList.Select("code = '" + drTransaction["DEPARTMENT"].ToString().Trim().Replace("'", "''") + "'");
            if (arrDr.Length > 0)
            {
                desc = arrDr[0]["DESC"].ToString().Trim();
            }
            // The comment text depends first on the report type and then on REPORT_SECTION or
            // GLType. A report type not handled here leaves COMMENTS unwritten.
            if (glObj.CustomGLReportType == "CASUAL_LABOUR_RUN")
            {
                if (dr["REPORT_SECTION"].ToString().Trim() == "PAY_RUN")
                {
                    // For example, header line "Basic" on a "P" row in department "D10", described
                    // as "Kitchen", gives "Basic D10 Kitchen Pay Run". Other rows get "Basic  Pay
                    // Run", with two spaces.
                    dr["COMMENTS"] = drGLHeaderNew["LineDesc"].ToString().Trim() + " " + (dr["GLType"].ToString().Trim() == "P" ? drTransaction["DEPARTMENT"].ToString().Trim() + " " + desc : "") + " Pay Run";
                }
                else
                {
                    // Sections other than PAY_RUN take the transaction's department and ignore the
                    // header line description.
                    dr["COMMENTS"] = "Actual Paid Hrs " + drTransaction["DEPARTMENT"].ToString().Trim() + " " + desc + " Pay Run";
                }
            }
            else if (glObj.CustomGLReportType == "PAY_RUN")
            {
                if (dr["REPORT_SECTION"].ToString().Trim() == "PAY_RUN")
                {
                    // Unlike casual-labour runs, this uses the GL object's cost centre and
                    // description rather than the transaction's department.
                    dr["COMMENTS"] = drGLHeaderNew["LineDesc"].ToString().Trim() + " " + (dr["GLType"].ToString().Trim() == "P" ? glObj.Cost_Centre + " " + glObj.Cost_Centre_Desc : "") + " Pay Run";
                }
                else if (dr["REPORT_SECTION"].ToString().Trim() == "REGULAR_WORK_HOUR")
                {
                    dr["COMMENTS"] = "Regular Work Hrs " + glObj.Cost_Centre + " " + glObj.Cost_Centre_Desc + " Pay Run";
                }
                else if (dr["REPORT_SECTION"].ToString().Trim() == "NO_PAY_LEAVE_HOUR")
                {
                    // NO_PAY_LEAVE_HOUR builds the same text as the fallback branch below.
                    dr["COMMENTS"] = drGLHeaderNew["LineDesc"].ToString().Trim() + " " + glObj.Cost_Centre + " " + glObj.Cost_Centre_Desc + " Pay Run";
                }
                else
                {
                    dr["COMMENTS"] = drGLHeaderNew["LineDesc"].ToString().Trim() + " " + glObj.Cost_Centre + " " + glObj.Cost_Centre_Desc + " Pay Run";
                }
            }
            else if (glObj.CustomGLReportType == "LEAVE_TAKEN")
            {
                // Only the two amount sections get "Taken $"; every other section is treated as
                // hours.
                if (dr["REPORT_SECTION"].ToString().Trim() == "ANNUAL_LEAVE_TAKEN_AMT" || dr["REPORT_SECTION"].ToString().Trim() == "OTHER_LEAVE_TAKEN_AMT")
                {
                    dr["COMMENTS"] = drGLHeaderNew["LineDesc"].ToString().Trim() + " Taken $ " + glObj.Cost_Centre + " " + glObj.Cost_Centre_Desc;
                }
                else
                {
                    dr["COMMENTS"] = drGLHeaderNew["LineDesc"].ToString().Trim() + " Hours Taken " + glObj.Cost_Centre + " " + glObj.Cost_Centre_Desc;
                }
            }
            else if (glObj.CustomGLReportType == "ANNUAL_LEAVE_BALANCE")
            {
                if (dr["GLType"].ToString().Trim() == "P")
                {
                    // For example, a period starting in March 2024 with cost centre "CC100",
                    // described as "Admin", gives "AL Balance Mar 2024 CC100 Admin".
                    dr["COMMENTS"] = "AL Balance " + period.StartDate.ToString("MMM yyyy").Trim() + " " + glObj.Cost_Centre + " " + glObj.Cost_Centre_Desc;
                }
                else
                {
                    dr["COMMENTS"] = drGLHeaderNew["LineDesc"].ToString().Trim() + " " + period.StartDate.ToString("MMM yyyy").Trim();
                }
            }
            else if (glObj.CustomGLReportType == "ACCRUAL_OT_SHIFT_ALLOWANCE")
            {
                if (dr["GLType"].ToString().Trim() == "P")
                {
                    // "P" rows whose section is none of the three listed here leave COMMENTS
                    // unwritten.
                    if (dr["REPORT_SECTION"].ToString().Trim() == "ACCRUED_SHIFT_ALLOWANCE")
                    {
                        dr["COMMENTS"] = "ACCR " + drGLHeaderNew["LineDesc"].ToString().Trim() + " " + glObj.Cost_Centre.ToString().Trim() + " " + glObj.Cost_Centre_Desc.ToString().Trim();
                    }
                    else if (dr["REPORT_SECTION"].ToString().Trim() == "ACCRUED_OT_AMT")
                    {
                        dr["COMMENTS"] = "ACCR " + drGLHeaderNew["LineDesc"].ToString().Trim() + " $ " + glObj.Cost_Centre.ToString().Trim() + " " + glObj.Cost_Centre_Desc.ToString().Trim();
                    }
                    else if (dr["REPORT_SECTION"].ToString().Trim() == "ACCRUAL_OT_HOURS")
                    {
                        dr["COMMENTS"] = "ACCR " + drGLHeaderNew["LineDesc"].ToString().Trim() + " Hours " + glObj.Cost_Centre.ToString().Trim() + " " + glObj.Cost_Centre_Desc.ToString().Trim();
                    }
                }
                else
                {
                    // Rows other than "P" get only the "ACCR" prefix and the header line
                    // description, whatever their section.
                    dr["COMMENTS"] = "ACCR " + drGLHeaderNew["LineDesc"].ToString().Trim();
                }
            }
        }

        private void RenderAccCode(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            // This reads ANALYSISL1 from the row, so RenderAnalysisL1 must run first. For example,
            // "30001020" with "D1" gives "30001020D1".
            dr["ACC_CODE"] = dr["GLCode"].ToString().Trim() + dr["ANALYSISL1"].ToString().Trim();
        }
        private void RenderTransDate(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            dr["TRANS_DATE"] = "";
            // Only claim rows that are not "B" use the claim's MEDICAL_DATE, parsed with
            // Convert.ToDateTime under the current culture. All other rows, including "B" claim
            // rows, fall through to the posting date. Both are written as ddMMyyyy, such as
            // "05042024".
            if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
            {
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    dr["TRANS_DATE"] = Convert.ToDateTime(drTransaction["MEDICAL_DATE"].ToString().Trim()).ToString("ddMMyyyy");
                    return;
                }
            }
            dr["TRANS_DATE"] = Convert.ToDateTime(glObj.DateofPosting).ToString("ddMMyyyy");
        }
        private void RenderTransRef(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            dr["TRANS_REF"] = "";
            // Claim rows that are not "B" take the bill number. Everything else, including "B"
            // claim rows, takes the GL object's FreeField.
            if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
            {
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    dr["TRANS_REF"] = drTransaction["BILL_NO"].ToString().Trim();
                    return;
                }
            }
            dr["TRANS_REF"] = glObj.FreeField.ToString().Trim();
        }
        private void RenderTranDes(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            // Under FORMAT1, "B" rows get "PAYROLL/" plus the posting year and month, such as
            // "PAYROLL/2404". Claims join the employee code, "/", the year and month, LineDesc and
            // STRING1, with no separator among the last three. Other formats always use the year
            // and month, a space and LineDesc.
            if (glObj.CustomGLReportType == "FORMAT1")
            {
                if (dr["GLType"].ToString().Trim() == "B")
                {
                    dr["TRANS_DES"] = "PAYROLL/" + glObj.DateofPosting.ToString("yyMM").Trim();
                }
                else
                {
                    if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                    {
                        dr["TRANS_DES"] = drTransaction["EMPCODE"].ToString().Trim() + "/" + glObj.DateofPosting.ToString("yyMM").Trim() + dr["LineDesc"].ToString().Trim() + drTransaction["STRING1"].ToString().Trim();
                    }
                    else
                    {
                        dr["TRANS_DES"] = glObj.DateofPosting.ToString("yyMM").Trim() + " " + dr["LineDesc"].ToString().Trim();
                    }
                }
            }
            else
            {
                dr["TRANS_DES"] = glObj.DateofPosting.ToString("yyMM").Trim() + " " + dr["LineDesc"].ToString().Trim();
            }
        }
        private void RenderCURR(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            // The currency is fixed for every row.
            dr["CURR"] = "SGD";
        }
        private void RenderAnalysisL1(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period, DataRow drEmployee)
        {
            dr["ANALYSISL1"] = "";
            // FORMAT1 claims take SECTOR_CODE without any GLType check, so "B" claim rows use it
            // too. Every other row takes the employee's DIVISION.
            if (glObj.CustomGLReportType == "FORMAT1")
            {
                if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                {
                    dr["ANALYSISL1"] = drTransaction["SECTOR_CODE"].ToString().Trim();
                    return;
                }
            }
            dr["ANALYSISL1"] = drEmployee["DIVISION"].ToString().Trim();
        }
        private void RenderAnalysisL2(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            // Every row takes the GL object's FreeField.
            dr["ANALYSISL2"] = glObj.FreeField.ToString().Trim();
        }
        private void RenderAnalysisL3(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            dr["ANALYSISL3"] = "";
            // Only taxable rows that are not "B" in FORMAT1 take STRING2; every other row gets
            // "-".
            if (glObj.CustomGLReportType == "FORMAT1")
            {
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    if (drTransaction["GST_TAXABLE"].ToString().Trim() == "1")
                    {
                        dr["ANALYSISL3"] = drTransaction["STRING2"].ToString().Trim();
                        return;
                    }
                }
            }
            dr["ANALYSISL3"] = "-";
        }
        private void RenderAnalysisL4(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period)
        {
            // Only taxable rows that are not "B" in FORMAT1 get "I09" in front of the row's
            // ANALYSISL1, so RenderAnalysisL1 must run first. Unlike ANALYSISL3, other rows stay
            // empty rather than "-".
            dr["ANALYSISL4"] = "";
            if (glObj.CustomGLReportType == "FORMAT1")
            {
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    if (drTransaction["GST_TAXABLE"].ToString().Trim() == "1")
                    {
                        dr["ANALYSISL4"] = "I09" + dr["ANALYSISL1"].ToString().Trim();
                    }
                    else
                    {
                    }
                }
            }
        }
        private void RenderAnalysisL5(ref DataRow dr, DataRow drGLHeaderNew, GL glObj, DataRow drTransaction, Period period, DataRow drEmployee)
        {
            dr["ANALYSISL5"] = "";
            // These six paycodes, plus "CPFEE", never receive a value in FORMAT1 non-claim rows or
            // in FORMAT2.
            List<string> customPaycodeList = new List<string> { "CDAC", "EUCF", "MOSQ", "SINDA", "UNI", "UNION" };
            if (glObj.CustomGLReportType == "FORMAT1")
            {
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    if (drTransaction["IS_CLAIM"].ToString().Trim() == "1")
                    {
                        // FORMAT1 claims fill the column only when IS_CLAIM_GST is not "1", and
                        // they read Cost_Centre_Desc from the transaction. Non-claims read it from
                        // the row itself.
                        if (drTransaction["IS_CLAIM_GST"].ToString().Trim() != "1")
                        {
                            dr["ANALYSISL5"] = drTransaction["Cost_Centre_Desc"].ToString().Trim();
                        }
                        else
                        {

                        }
                    }
                    else
                    {
                        if (customPaycodeList.Contains(dr["PAYCODE"].ToString().Trim()) || dr["PAYCODE"].ToString().Trim() == "CPFEE")
                        {

                            return;
                        }
                        dr["ANALYSISL5"] = dr["Cost_Centre_Desc"].ToString().Trim();
                    }
                }
            }
            else if (glObj.CustomGLReportType == "FORMAT2")
            {
                // FORMAT2 leaves "B" rows and the excluded paycodes empty; every other row takes
                // the row's cost-centre description.
                if (customPaycodeList.Contains(dr["PAYCODE"].ToString().Trim()) || dr["PAYCODE"].ToString().Trim() == "CPFEE" || dr["GLType"].ToString().Trim() == "B")
                {

                }
                else
                {
                    dr["ANALYSISL5"] = dr["Cost_Centre_Desc"].ToString().Trim();
                }
            }
            else if (glObj.CustomGLReportType == "FORMAT3")
            {
                // FORMAT3 fills every row that is not "B". Report types other than the three
                // formats leave the column empty.
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    dr["ANALYSISL5"] = dr["Cost_Centre_Desc"].ToString().Trim();
                }
            }
        }
        #endregion
    }
}
