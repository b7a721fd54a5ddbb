/*
 * Saves one career progression entry for an employee, either inserting a new row or updating the
 * selected one, and carries the result into the employee master, employment and service records.
 * Input checks and the pay period are handled first. Then btnNew.CommandArgument picks the insert
 * or update path, and each path builds column-name-to-value dictionaries from the form for the
 * adapters to write. Inside a database transaction it writes the career row and the master and
 * employment rows, commits, and then runs leave entitlement, cost centre generation and
 * service-row steps. Page fields such as sEffDatePeriod, IsLatestesPayeffDate, msg and
 * bIsShowAllocate carry state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;


using Lorrerex.DataUtil;

using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.eSolution.Adapter;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.Class;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using Lorrerex.eSolution.ePayroll.PayrollSetup;

using Lorrerex.WebUtil;
using Lorrerex.Engine.Leave;

using System.Data.OleDb;
using System.Data.OracleClient;

using CrystalDecisions.Shared;
using Aspose.Cells;
using Newtonsoft.Json;
using RestSharp;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSCareer : EPayrollBasePage
    {

        /// <summary>
        /// Runs the whole save for one postback. Every failed check shows a message box and returns
        /// at once. When that happens, the resets after the outer try block (UserAccess,
        /// MoveButtonDisable, clearing isCodeSetupAdded and btnNew.CommandArgument, SetDirtyOff) do
        /// not run. They run only when a path reaches its end.
        /// </summary>
        protected void SaveEmpPros()
        {


            // The employee ID and name text boxes are checked only when sShowDropdownList is "F".
            // The ID is tested first, so with both blank only the ID warning appears. Either check
            // stops the save before any database call.
            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee ID cannot be blank.", false);
                    return;
                }
                else
                    if (txtEmployeeSearchName.Text == string.Empty)
                    {

                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee Name cannot be blank.", false);

                        return;
                    }
            }

            // The progression code is trimmed and upper-cased once here. Later steps use it for
            // the FJOIN/FSTART duplicate rule, the hire-date rules and GenerateCostCentre.
            string sActionCode = ddlProgressionCode.SelectedValue.Trim().ToUpper();

            bool IsPayEffUpdate;
            // dLastUpdateDate is reused as a scratch date all through the method: for the period,
            // for the confirmation dates and for the service-year base. Its starting value of now
            // matters only if no later step assigns it.
            DateTime dLastUpdateDate = DateTime.Now;


            hfIsCustApp.Value = "";
            // sEffDatePeriod is built as a yyyyMM string from the paid date. If the paid date box
            // is empty, none of this runs and sEffDatePeriod keeps the value it already held on
            // the page. The text must convert with Convert.ToDateTime; otherwise an exception is
            // thrown.
            if (!string.IsNullOrEmpty(dtpIncrePaidDate.Text))
            {

                dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                int year = dLastUpdateDate.Year;

                dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                int month = dLastUpdateDate.Month;
                if (!string.IsNullOrEmpty(sProjectYear))
                {


                    // sProjectYear must parse as an Int16. When it is later than the paid year,
                    // the period snaps to January of that year. Example: project year "2025" with
                    // paid date 15 Mar 2024 gives "202501". An equal or earlier project year falls
                    // to the else branch and uses the paid month: "2024" with the same date gives
                    // "202403".
                    if (Convert.ToInt16(sProjectYear) > Convert.ToDateTime(dtpIncrePaidDate.Text).Year)
                    {


                        year = Convert.ToInt32(sProjectYear);
                        sEffDatePeriod = year.ToString() + "01";

                    }
                    else
                    {
                        sEffDatePeriod = year.ToString() + month.ToString().PadLeft(2, '0');


                    }


                }
                else if (year > 2010)
                {

                    // Paid years after 2010 with no project year use their own year and month.
                    // Example: paid date 5 Nov 2023 gives "202311", with PadLeft turning month 11
                    // into "11" and month 3 into "03".
                    dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                    year = dLastUpdateDate.Year;
                    sEffDatePeriod = year.ToString() + month.ToString().PadLeft(2, '0');
                }
                else
                {
                    // Here sProjectYear is empty, so the paid date's own year and month are used.
                    // Paid years of 2010 or earlier reach it.
                    year = dLastUpdateDate.Year;
                    sEffDatePeriod = year.ToString() + month.ToString().PadLeft(2, '0');
                }
            }


            IsPayEffUpdate = false;
            // IsPayEffUpdate is cleared and then passed by reference together with the EMPSERV
            // table, the PERIOD and EMP_NO columns, the period and the employee. After the save,
            // this flag decides whether UpdateEmpServTrigger runs or a new service record is built
            // with CreateEmpServ. If the call fails, the adapter's ErrMsg is shown and the
            // transaction is rolled back.
            if (!adtEmsGlobal.CheckHasRecord(ref DbConn, true, ref IsPayEffUpdate, "EMPSERV", "PERIOD", "EMP_NO", sEffDatePeriod, empID))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            // dtCreationDate is filled by reference for this employee, action code and sPeriod. It
            // is looked up before any write, so a failure here rolls back with nothing saved.
            if (!adtEmsGlobal.GetCreationDate(ref DbConn, true, ref dtCreationDate, empID, sActionCode, sPeriod))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            // The salary range check runs only while btnYesSalaryRnage.CommandArgument is "YES".
            // GetMaxMinSalary is given the selected salary scale; the result is then judged
            // through bCheckSalaryRange and the dMinSalary and dMaxSalary fields.
            if (btnYesSalaryRnage.CommandArgument == "YES")
            {
                if (!GetMaxMinSalary(ddlSalaryRange.SelectedValue.Trim()))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                    return;
                }
                if (!bCheckSalaryRange)
                {
                    // The label text changes only when dNewsalary is below the minimum or above
                    // the maximum. If neither holds, the label keeps its earlier text, but the
                    // popup is still shown whenever bCheckSalaryRange is false.
                    if (dNewsalary < dMinSalary)
                    {
                        lblSalExceedMsg.Text = "Salary amount deceed MINIMUN salary range.  Do you wish to continue?";
                    }
                    else if (dNewsalary > dMaxSalary)
                    {
                        lblSalExceedMsg.Text = "Salary amount exceed  MAXIMUM salary range.  Do you wish to continue?";
                    }

                    // The popup is shown, the connection is closed and the method returns, so
                    // nothing is written on this postback.
                    mpeSalaryRangePopup.Show();

                    CloseDB();
                    return;
                }
            }
            // The argument is set back to "YES" on every save that gets past the range check, so
            // the next save is checked again.
            btnYesSalaryRnage.CommandArgument = "YES";

            if (bIsDelete == true)
            {

                // IsLatestesPayeffDate is refreshed here only when bIsDelete is true. Otherwise it
                // keeps whatever value the page field already had. The flag later decides whether
                // the employee master row and the employee audit trail are written.
                if (!adtEmp.IsLatestPayEffDateRecord(ref DbConn, true, Extensions.ToDateTime(dtpIncrePaidDate.Text), carrierID, empID, ref IsLatestesPayeffDate))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                    return;
                }
            }


            try
            {

                // "AddNew" in btnNew.CommandArgument selects the insert path. Any other value,
                // including empty, selects the update path, which works on the row named by
                // hfCarrerID or on the first grid row.
                if (btnNew.CommandArgument == "AddNew")
                {
                    #region Added

                    try
                    {
                        // The stored career ID is cleared, so no row ID from an earlier edit stays
                        // in view state while a new row is added.
                        this.ViewState["carrierID"] = null;

                        #region Duplicate Check


                        // For the insert path, the single FJOIN/FSTART rule is checked only when
                        // the grid already lists at least one career row. With an empty grid, the
                        // first join record is never refused here.
                        if (gvEmpUpdateCareer.Rows.Count > 0)
                        {
                            if (sActionCode == "FJOIN" || sActionCode == "FSTART")
                            {
                                bool isRecDuplicate = false;
                                if (!adtEmsGlobal.CheckDuplicateFjoinFstart(ref DbConn, true, ref isRecDuplicate, empID))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                    CloseDB();
                                    return;
                                }
                                if (isRecDuplicate)
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, sActionCode + " not allow to create!.", false);
                                    CloseDB();
                                    return;
                                }
                            }
                        }

                        // recExist is set by reference for the same employee, code and progression
                        // date. A match stops the insert. The connection for this return is closed
                        // by the finally block below.
                        bool recExist = false;

                        adtEmp.CheckDuplicateCareer(ref DbConn, true, empID, sActionCode, ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text), ref recExist);
                        if (recExist)
                        {
                            msg = "Duplicate Progression Code and Progression Date Found.\\nSave not Successful.";

                            MsgBoxPayroll(this.Page, MessageIcon.Info, msg, false);

                            return;
                        }

                        #endregion


                        // Each key is a column name of the career table, and the whole dictionary
                        // is handed to InsertCareerProgression. A key must not be added twice,
                        // because Dictionary.Add throws on a duplicate key.
                        Dictionary<string, object> rowEmpCareer = new Dictionary<string, object>();
                        rowEmpCareer.Add("PROGRESSION_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                        rowEmpCareer.Add("PAY_EFFECTIVE_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncrePaidDate.Text));

                        // When isCodeSetupAdded is "IsAdded", each value is read straight from the
                        // posted form. The name is built from the ClientID with '_' replaced by
                        // '$'. A value posted by the browser therefore arrives even if it is not
                        // in the server-side item list that SelectedValue depends on.
                        if (isCodeSetupAdded.Value == "IsAdded")
                        {
                            rowEmpCareer.Add("CODE", Request.Form[ddlProgressionCode.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("DEPARTMENT", Request.Form[ddlDepartment.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("SALARY_SCALE", Request.Form[ddlSalaryRange.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("SECTION", Request.Form[ddlSection.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("JOBGRADE", Request.Form[ddlJobGrade.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("CATEGORY", Request.Form[ddlCategory.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("OCCUPATION", Request.Form[ddlOccupation.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("GRADE", Request.Form[ddlAppraisalGrade.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("COST_CENTRE", Request.Form[ddlCostCenter.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("DIVISION", Request.Form[ddlDivisionCode.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("CLASSIFICATION_CODE", Request.Form[ddlClassification.ClientID.Replace('_', '$')]);




                        }
                        else
                        {
                            rowEmpCareer.Add("CODE", ddlProgressionCode.SelectedValue);
                            rowEmpCareer.Add("DEPARTMENT", ddlDepartment.SelectedValue);
                            rowEmpCareer.Add("SALARY_SCALE", ddlSalaryRange.SelectedValue);
                            rowEmpCareer.Add("SECTION", ddlSection.SelectedValue);
                            rowEmpCareer.Add("JOBGRADE", ddlJobGrade.SelectedValue);
                            rowEmpCareer.Add("CATEGORY", ddlCategory.SelectedValue);
                            rowEmpCareer.Add("OCCUPATION", ddlOccupation.SelectedValue);
                            rowEmpCareer.Add("GRADE", ddlAppraisalGrade.SelectedValue);
                            rowEmpCareer.Add("COST_CENTRE", ddlCostCenter.SelectedValue);
                            rowEmpCareer.Add("DIVISION", ddlDivisionCode.SelectedValue);
                            rowEmpCareer.Add("CLASSIFICATION_CODE", ddlClassification.SelectedValue);

                        }


                        // COMPANYCODE always comes from the company list's SelectedValue, in both
                        // branches above.
                        rowEmpCareer.Add("COMPANYCODE", ddlCompany.SelectedValue);

                        // An empty review date or next increment date is stored as DBNull, not
                        // converted. Other text goes through ConvertUtil.ConvertObjToDateTime.
                        if (dtpIncreRevDate.Text == string.Empty)
                        {
                            rowEmpCareer.Add("INCRE_REVIEW_DATE", DBNull.Value);
                        }
                        else
                        {
                            rowEmpCareer.Add("INCRE_REVIEW_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreRevDate.Text));
                        }

                        if (dtpTransferPromotionRev.Text == string.Empty)
                        {
                            rowEmpCareer.Add("NEXT_INCR_DATE", DBNull.Value);
                        }
                        else
                        {
                            rowEmpCareer.Add("NEXT_INCR_DATE", ConvertUtil.ConvertObjToDateTime(dtpTransferPromotionRev.Text));
                        }

                        // testAmt is overwritten by each TryParse, so only the new salary's result
                        // is kept in isOKSalary. When it fails, none of the three salary columns
                        // is added. When it succeeds, an empty old salary or increment is stored
                        // as 0. Example: old "", increment "200", new "5200" gives 0, 200 and
                        // 5200.
                        double testAmt = 0;

                        double.TryParse(txtOldSalary.Value, out testAmt);
                        double.TryParse(txtIncrement.Value, out testAmt);
                        bool isOKSalary = double.TryParse(txtNewSalary.Value, out testAmt);

                        if (isOKSalary == true)
                        {
                            rowEmpCareer.Add("OLD_SALARY", string.IsNullOrEmpty(txtOldSalary.Value) ? 0 : Convert.ToDouble(txtOldSalary.Value));
                            rowEmpCareer.Add("INCREMENT_AMT", string.IsNullOrEmpty(txtIncrement.Value) ? 0 : Convert.ToDouble(txtIncrement.Value));
                            rowEmpCareer.Add("NEW_SALARY", Convert.ToDouble(txtNewSalary.Value));
                        }

                        rowEmpCareer.Add("SALTYPE", ddlSalaryType.SelectedValue);
                        rowEmpCareer.Add("PERCENTAMT", txtSalaryTypePercent.Text.Trim());
                        rowEmpCareer.Add("REASONS", txtReason.Text.Trim());
                        rowEmpCareer.Add("REMARKS", txtRemark.Text.Trim());
                        rowEmpCareer.Add("EMP_NO", empID);
                        rowEmpCareer.Add("IS_DELETE", 0);
                        rowEmpCareer.Add("CREATION_DATE", DateTime.Now);
                        rowEmpCareer.Add("LASTUPDATEDATE", DateTime.Now);

                        // *********** MVC *************** //

                        if (isOKSalary == true)
                        {
                            // The page fields smvcscheme, smvcmethod and smvcround are filled from
                            // their hidden fields only when empty. A value already held by the
                            // page wins over the hidden field.
                            if (string.IsNullOrEmpty(smvcscheme))
                            {
                                smvcscheme = hfMvcScheme.Value.Trim();
                            }

                            if (string.IsNullOrEmpty(smvcmethod))
                            {
                                smvcmethod = hfMvcMethod.Value;
                            }
                            if (string.IsNullOrEmpty(smvcround))
                            {
                                smvcround = hfMvcRound.Value;
                            }


                            // A scheme of "0" or empty skips every MVC column, so the NVC columns
                            // are simply absent from the insert.
                            if (smvcscheme != "0" && smvcscheme != string.Empty)
                            {

                                // Blank inputs are written back into the controls as "0", so that
                                // the double.Parse calls below do not throw on empty text.
                                if (string.IsNullOrEmpty(txtNewSalary.Value))
                                {
                                    txtNewSalary.Value = "0";
                                }

                                if (string.IsNullOrEmpty(txtOldSalary.Value))
                                {
                                    txtOldSalary.Value = "0";
                                }
                                if (string.IsNullOrEmpty(textMVCIncrePercent.Value))
                                {
                                    textMVCIncrePercent.Value = "0";
                                }
                                if (string.IsNullOrEmpty(textMVCAccumPercent.Value))
                                {
                                    textMVCAccumPercent.Value = "0";
                                }

                                // Example: new salary 5000, old salary 4800, increment percent 4
                                // and accumulation percent 10 give dAMAccum 200, dNEWAccum 192 and
                                // dAccum 500. double.Parse throws on text that is not numeric, and
                                // that error is not a SqlException.
                                double dAMAccum = double.Parse(txtNewSalary.Value) * double.Parse(textMVCIncrePercent.Value) / 100;
                                double dNEWAccum = double.Parse(txtOldSalary.Value) * double.Parse(textMVCIncrePercent.Value) / 100;
                                double dAccum = double.Parse(txtNewSalary.Value) * double.Parse(textMVCAccumPercent.Value) / 100;
                                double dNP = Extensions.ToDouble(textMVCIncrePercent.Value);
                                double dAIP = Extensions.ToDouble(textAIncrePercent.Value);
                                double dAIAmt = Extensions.ToDouble(textAIncrementAmount.Value);
                                double dNMvcAccum = Extensions.ToDouble(textMVCAccumPercent.Value);

                                // Each of the four percent and amount values is checked for
                                // infinity before rounding, and any infinite value stops the
                                // insert with a message.
                                if (double.IsInfinity(dAIP))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Info, msg, false);
                                    CloseDB();
                                    return;
                                }

                                if (double.IsInfinity(dNP))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Input!", false);
                                    CloseDB();
                                    return;
                                }

                                if (double.IsInfinity(dAIAmt))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Input!", false);
                                    CloseDB();
                                    return;
                                }

                                if (double.IsInfinity(dNMvcAccum))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Input!", false);
                                    CloseDB();
                                    return;
                                }

                                // smvcround picks the second argument given to RoundNumber: "1"
                                // passes 1, "3" passes 2, "4" passes 3 and "5" passes 5. Any other
                                // value, including "2" or empty, leaves all seven values as
                                // computed.
                                if (smvcround == "1")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 1);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 1);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 1);
                                    dNP = adtMvc.RoundNumber(dNP, 1);
                                    dAIP = adtMvc.RoundNumber(dAIP, 1);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 1);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 1);
                                }

                                if (smvcround == "3")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 2);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 2);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 2);
                                    dNP = adtMvc.RoundNumber(dNP, 2);
                                    dAIP = adtMvc.RoundNumber(dAIP, 2);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 2);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 2);
                                }

                                if (smvcround == "4")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 3);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 3);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 3);
                                    dNP = adtMvc.RoundNumber(dNP, 3);
                                    dAIP = adtMvc.RoundNumber(dAIP, 3);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 3);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 3);
                                }

                                if (smvcround == "5")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 5);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 5);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 5);
                                    dNP = adtMvc.RoundNumber(dNP, 5);
                                    dAIP = adtMvc.RoundNumber(dAIP, 5);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 5);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 5);
                                }

                                // Method "M" stores the value based on the new salary. Every other
                                // method stores the value based on the old salary. In the example
                                // above, "M" gives NVC "200" and other methods give "192".
                                if (smvcmethod == "M")
                                {
                                    rowEmpCareer.Add("NVC", dAMAccum.ToString());
                                }
                                else
                                {
                                    rowEmpCareer.Add("NVC", dNEWAccum.ToString());
                                }


                                // NVC and NVCACCUM are stored as strings from ToString, which
                                // follows the current culture. The remaining four MVC columns are
                                // stored as doubles.
                                rowEmpCareer.Add("NVCACCUM", dAccum.ToString());
                                rowEmpCareer.Add("NVCPERCENT", dNP);
                                rowEmpCareer.Add("AIPERCENT", dAIP);
                                rowEmpCareer.Add("ANNUALINC", dAIAmt);
                                rowEmpCareer.Add("NVCMAX", dNMvcAccum);
                            }
                        }

                        // *********** MVC *************** //



                        #region TORMENEX

                        if (sEpayCusTORMENEX == "1")
                        {
                            // Only txtTotal's parse result decides whether the extra salary
                            // columns are written. The other TryParse calls have no effect on
                            // testAmtTORMENEX by the time it is read.
                            double testAmtTORMENEX = 0;

                            double.TryParse(txtHolidayEncashment.Value, out testAmtTORMENEX);
                            double.TryParse(txtAnnualLeaveEncashment.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow4.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow5.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow6.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow7.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow8.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow9.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow10.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow11.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow12.Value, out testAmtTORMENEX);

                            double.TryParse(txtGrossRate.Value, out testAmtTORMENEX);
                            double.TryParse(txtNewSalaryGr.Value, out testAmtTORMENEX);

                            if (double.TryParse(txtTotal.Value, out testAmtTORMENEX) == true)
                            {
                                // EXTRA_SALARY1 to EXTRA_SALARY12 take the holiday encashment, the
                                // annual leave encashment and the allowance boxes 3 to 12, in that
                                // order.
                                rowEmpCareer.Add("EXTRA_SALARY1", Extensions.ToDouble(txtHolidayEncashment.Value));
                                rowEmpCareer.Add("EXTRA_SALARY2", Extensions.ToDouble(txtAnnualLeaveEncashment.Value));
                                rowEmpCareer.Add("EXTRA_SALARY3", Extensions.ToDouble(txtAllow3.Value));
                                rowEmpCareer.Add("EXTRA_SALARY4", Extensions.ToDouble(txtAllow4.Value));
                                rowEmpCareer.Add("EXTRA_SALARY5", Extensions.ToDouble(txtAllow5.Value));
                                rowEmpCareer.Add("EXTRA_SALARY6", Extensions.ToDouble(txtAllow6.Value));
                                rowEmpCareer.Add("EXTRA_SALARY7", Extensions.ToDouble(txtAllow7.Value));
                                rowEmpCareer.Add("EXTRA_SALARY8", Extensions.ToDouble(txtAllow8.Value));
                                rowEmpCareer.Add("EXTRA_SALARY9", Extensions.ToDouble(txtAllow9.Value));
                                rowEmpCareer.Add("EXTRA_SALARY10", Extensions.ToDouble(txtAllow10.Value));
                                rowEmpCareer.Add("EXTRA_SALARY11", Extensions.ToDouble(txtAllow11.Value));
                                rowEmpCareer.Add("EXTRA_SALARY12", Extensions.ToDouble(txtAllow12.Value));

                                // GROSS_PAY is the sum of the twelve extra amounts plus the new
                                // salary. Example: holiday 100, annual leave 50, the rest 0 and
                                // new salary 5000 give 5150. dGrossRate is a page field, so the
                                // total also stays on the page.
                                dGrossRate = Extensions.ToDouble(txtHolidayEncashment.Value) + Extensions.ToDouble(txtAnnualLeaveEncashment.Value) + Extensions.ToDouble(txtAllow3.Value) +
                                    Extensions.ToDouble(txtAllow4.Value) + Extensions.ToDouble(txtAllow5.Value) + Extensions.ToDouble(txtAllow6.Value) +
                                    Extensions.ToDouble(txtAllow7.Value) + Extensions.ToDouble(txtAllow8.Value) + Extensions.ToDouble(txtAllow9.Value) +
                                    Extensions.ToDouble(txtAllow10.Value) + Extensions.ToDouble(txtAllow11.Value) + Extensions.ToDouble(txtAllow12.Value);

                                dGrossRate += Extensions.ToDouble(txtNewSalary.Value);

                                rowEmpCareer.Add("GROSS_PAY", dGrossRate);
                            }
                        }
                        #endregion TORMENEX

                        // When sChangeCategory is "0", SetPayGroupByCategory runs first. PAY_GROUP
                        // is then taken from the trimmed lblEmpPayGroup text.
                        if (sChangeCategory == "0")
                        {
                            if (!SetPayGroupByCategory())
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Error occured during Generate Pay Group.", false);
                                CloseDB();
                                return;
                            }
                        }

                        rowEmpCareer.Add("PAY_GROUP", lblEmpPayGroup.Text.Trim());

                        // The audit trail entry is written before the career row is inserted.
                        AuditTrailInsert();

                        // A failed insert rolls back the transaction and closes the connection, so
                        // the audit step above and the insert are discarded together.
                        if (!adtEmp.InsertCareerProgression(ref DbConn, true, rowEmpCareer))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        // The employee-level audit trail runs only when this pay effective date is
                        // the latest one. The same flag gates the master update below.
                        if (IsLatestesPayeffDate == true)
                        {
                            AuditTrailUpdateEmployee();
                        }

                        // sProgressionCode is trimmed but not upper-cased, unlike sActionCode. The
                        // hire-date tests below that use it match only list values that are
                        // already upper case.
                        string sProgressionCode = ddlProgressionCode.SelectedValue.Trim();

                        //Update empmaster
                        Dictionary<string, object> primaryKey = new Dictionary<string, object>();

                        primaryKey.Add("EMP_NO", empID);


                        // rowEmp holds the employee master columns, whose names differ from the
                        // career columns. For example, JOBGRADE in the career row is
                        // JOB_GRADE_CODE here.
                        Dictionary<string, object> rowEmp = new Dictionary<string, object>();

                        // handler for Migrate Data
                        if (isCodeSetupAdded.Value == "IsAdded")
                        {
                            rowEmp.Add("JOB_GRADE_CODE", Request.Form[ddlJobGrade.ClientID.Replace('_', '$')]);
                            rowEmp.Add("COST_CENTRE_CODE", Request.Form[ddlCostCenter.ClientID.Replace('_', '$')]);
                            rowEmp.Add("DEPARTMENT_CODE", Request.Form[ddlDepartment.ClientID.Replace('_', '$')]);
                            rowEmp.Add("CATEGORY_CODE", Request.Form[ddlCategory.ClientID.Replace('_', '$')]);
                            rowEmp.Add("OCCUPATION_CODE", Request.Form[ddlOccupation.ClientID.Replace('_', '$')]);
                            rowEmp.Add("DIVISION_CODE", Request.Form[ddlDivisionCode.ClientID.Replace('_', '$')]);
                            rowEmp.Add("SECTION_CODE", Request.Form[ddlSection.ClientID.Replace('_', '$')]);
                            rowEmp.Add("GRADE", Request.Form[ddlAppraisalGrade.ClientID.Replace('_', '$')]);
                            rowEmp.Add("CLASSIFICATION_CODE", Request.Form[ddlClassification.ClientID.Replace('_', '$')]);


                        }

                        else
                        {
                            rowEmp.Add("JOB_GRADE_CODE", ddlJobGrade.SelectedValue);
                            rowEmp.Add("COST_CENTRE_CODE", ddlCostCenter.SelectedValue);
                            rowEmp.Add("DEPARTMENT_CODE", ddlDepartment.SelectedValue);
                            rowEmp.Add("CATEGORY_CODE", ddlCategory.SelectedValue);
                            rowEmp.Add("OCCUPATION_CODE", ddlOccupation.SelectedValue);
                            rowEmp.Add("DIVISION_CODE", ddlDivisionCode.SelectedValue);

                            rowEmp.Add("SECTION_CODE", ddlSection.SelectedValue);
                            rowEmp.Add("GRADE", ddlAppraisalGrade.SelectedValue);
                            rowEmp.Add("CLASSIFICATION_CODE", ddlClassification.SelectedValue);

                        }

                        // The company is written under both COMPANYCODE and COMPANY_CODE, and
                        // sCompanyCode is set for the comparison that follows.
                        rowEmp.Add("COMPANYCODE", ddlCompany.SelectedValue);
                        rowEmp.Add("COMPANY_CODE", ddlCompany.SelectedValue);

                        sCompanyCode = ddlCompany.SelectedValue;

                        // When the selected company differs from hidCompany, the company-dependent
                        // fields are reset: employer CPF reference, retire age, notice period,
                        // retirement date, probation and the two confirmation dates. If the
                        // company is unchanged, none of these columns is touched.
                        if (hidCompany.Value != sCompanyCode)
                        {

                            if (!adtEmsGlobal.GetEmployerCPF(ref DbConn, true, sCompanyCode, country, ref sArrCompanyStatutory))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                CloseDB();
                                return;
                            }

                            // Only the first item of sArrCompanyStatutory is used. An empty list
                            // or a blank first item both store an empty string.
                            if (sArrCompanyStatutory.Count != 0)
                            {
                                sCompanyCPFAcc = sArrCompanyStatutory[0].ToString().Trim();
                                if (!string.IsNullOrEmpty(sCompanyCPFAcc))
                                {
                                    rowEmp.Add("EMPLOYER_CPF_REF", sCompanyCPFAcc);
                                }
                                else
                                {
                                    rowEmp.Add("EMPLOYER_CPF_REF", string.Empty);
                                }
                            }
                            else
                            {
                                rowEmp.Add("EMPLOYER_CPF_REF", string.Empty);
                            }

                            rowEmp.Add("RETIRE_AGE", GetRetiredAge(ddlCompany.SelectedValue.Trim()));
                            // NOTICE_PRD comes from the iPbPrd field as it stands at this point.
                            rowEmp.Add("NOTICE_PRD", iPbPrd);

                            // An empty retirement date string is stored as DBNull. Any other text
                            // must convert with Convert.ToDateTime.
                            string sRetirementDate = GetRetirementDate();


                            if (string.IsNullOrEmpty(sRetirementDate))
                            {
                                rowEmp.Add("RETIRE_AGE_DATE", DBNull.Value);

                            }
                            else
                            {
                                rowEmp.Add("RETIRE_AGE_DATE", Convert.ToDateTime(sRetirementDate));

                            }

                            // The probation setting is stored as text in PROBATION_PRD and
                            // converted to an int to add months to the progression date.
                            string sProbationDay = adtEmp.GetSystemSettingByCmpanyCode(ref DbConn, true, ddlCompany.SelectedValue, country);


                            rowEmp.Add("PROBATION_PRD", sProbationDay);

                            string sNewConfirmOnDate = string.Empty;
                            string SNewConfirmDueDate = string.Empty;
                            if (dtpIncreEffDate.Text != string.Empty)
                            {
                                // Example: progression date 1 Jan 2024 with probation "3" gives a
                                // confirm-on date of 1 Apr 2024 and a confirm-due date of 31 Mar
                                // 2024. The date makes a round trip through ToShortDateString, so
                                // it must parse back under the same culture.
                                dLastUpdateDate = ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text).AddMonths(ConvertUtil.ConvertObjToInt(sProbationDay));

                                sNewConfirmOnDate = dLastUpdateDate.ToShortDateString();

                                dLastUpdateDate = ConvertUtil.ConvertObjToDateTime(sNewConfirmOnDate);

                                dLastUpdateDate = dLastUpdateDate.AddDays(-1);

                                SNewConfirmDueDate = dLastUpdateDate.ToShortDateString();
                            }


                            // An empty progression date leaves both confirmation strings empty, so
                            // both columns are stored as DBNull.
                            if (sNewConfirmOnDate == string.Empty)
                            {
                                rowEmp.Add("CONFIRM_ON_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmp.Add("CONFIRM_ON_DATE", ConvertUtil.ConvertObjToDateTime(sNewConfirmOnDate));
                            }

                            if (SNewConfirmDueDate == string.Empty)
                            {
                                rowEmp.Add("CONFIRM_DUE_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmp.Add("CONFIRM_DUE_DATE", ConvertUtil.ConvertObjToDateTime(SNewConfirmDueDate));
                            }
                        }

                        // These join and rehire codes set HIRED_DATE from the progression date, or
                        // DBNull when it is empty. FJOIN and FSTART with a date also set
                        // ORI_HIRED_DATE. Note the mix: "REHIRE" is tested on sActionCode and
                        // "REHIRED" on sProgressionCode.
                        if (sProgressionCode == "FJOIN" || sProgressionCode == "FSTART" || sProgressionCode == "REJOIN" || sProgressionCode == "REHIRED" || sActionCode == "REHIRE")
                        {
                            if (dtpIncreEffDate.Text == string.Empty)
                            {
                                rowEmp.Add("HIRED_DATE", DBNull.Value);

                            }
                            else
                            {
                                rowEmp.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));



                                if (sProgressionCode == "FJOIN" || sProgressionCode == "FSTART")
                                {
                                    rowEmp.Add("ORI_HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                                }
                            }
                        }

                        else if (inputGenerateHiredDate.Checked == true)
                        {
                            if (dtpIncreEffDate.Text == string.Empty)
                            {
                                rowEmp.Add("HIRED_DATE", DBNull.Value);

                            }
                            else
                            {
                                rowEmp.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                            }

                            if (sProgressionCode == "FJOIN" || sProgressionCode == "FSTART")
                            {
                                rowEmp.Add("ORI_HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                            }
                        }


                        rowEmp.Add("LASTUPDATEDATE", DateTime.Now);

                        // The master row is updated only when this career row carries the latest
                        // pay effective date. An older entry is saved to the career history
                        // without changing the master.
                        if (IsLatestesPayeffDate == true)
                        {
                            if (!adtEmp.UpdateEmpProfile(ref DbConn, true, rowEmp, primaryKey))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }

                        // REJOIN and REHIRED codes add an employment record with status "AC" on
                        // the progression date, before the commit below.
                        if (sActionCode == "REJOIN" || sActionCode == "REHIRED")
                        {
                            adtEmsGlobal.AddResignRecordEmloyment(ref DbConn, true, empID, dtpIncreEffDate.Text, "AC", false);
                        }


                        // Everything written so far is committed here. Steps after this line that
                        // return on error do not undo the career insert or the master update.
                        DbConn.TransCommit();


                        // ************ LEAVE ************ 

                        if (Lorrerex.WebUtil.LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            // Entitlement is recalculated only for join or hire changes where the
                            // effective date differs from the one loaded. A failure here is added
                            // to the message and the rest of the success handling still runs.
                            if (sProgressionCode == "FJOIN" || sProgressionCode == "FSTART" || sProgressionCode == "REJOIN" || sProgressionCode == "REHIRED" || inputGenerateHiredDate.Checked == true)
                            {
                                //Recalculate entitlement			
                                Leave_Handler lvHandle = new Leave_Handler();
                                if (hfEffectiveDate.Value != dtpIncreEffDate.Text || inputGenerateHiredDate.Checked == true)
                                {

                                    if (!lvHandle.EnterpriseCalculateEntitlement(empID, Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Company, Lorrerex.WebUtil.LoginSession.Year, Lorrerex.WebUtil.LoginSession.DeptMapField))
                                    {
                                        // The appended text holds a literal backslash-n pair
                                        // rather than a newline character. A failed leave
                                        // calculation does not stop the rest of the success
                                        // handling.
                                        msg += "Leave entitlement calculation NOT success.\\n\\n";
                                    }
                                }
                            }
                        }




                        // When codes were added on the client side, CareerDataBinding runs again
                        // after the save, and then the lists and buttons are re-enabled.
                        if (isCodeSetupAdded.Value == "IsAdded")
                        {
                            CareerDataBinding();
                        }

                        ddlEnableDisable(true);
                        btnEnableDisable(true);

                        // sEpayCusTORMENEX is forced to "1" here, so GenerateCostCentre always runs
                        // and the else branch is not reached from this point.
                        sEpayCusTORMENEX = "1";
                        if (sEpayCusTORMENEX == "1")
                        {
                            // GenerateCostCentre is given the selected cost centre, department,
                            // period, action code and paid date with mode "INSERT", and it sets
                            // bIsShowAllocate by reference. Convert.ToDateTime throws if the paid
                            // date box is empty.
                            if (!adtSetup.GenerateCostCentre(ref DbConn, empID, ddlCostCenter.SelectedValue,
                                                             ddlDepartment.SelectedValue, sEffDatePeriod, sActionCode,
                                                             Convert.ToDateTime(dtpIncrePaidDate.Text),
                                                             null, "INSERT", ref bIsShowAllocate))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);

                                CloseDB();
                                return;

                            }

                        }
                        else
                        {
                            bIsShowAllocate = true;
                        }

                        // The "temp2" table of the connection's dataset is read for periods.
                        // Example: periods 202401 and 202402 give the prompt text followed by
                        // "202401, 202402, " with a trailing comma. With no rows, or with no
                        // allocation to show, the prompt is empty.
                        if (bIsShowAllocate)
                        {
                            DataTable odtb = DbConn.dbDataSet.Tables["temp2"];


                            if (odtb.Rows.Count > 0)
                            {
                                sSplitCostPrompt = "The following period found split cost center.\\n\\n";

                                for (int i = 0; i < odtb.Rows.Count; i++)
                                {

                                    sSplitCostPrompt = sSplitCostPrompt + odtb.Rows[i]["PERIOD"].ToString().Trim() + ", ";

                                }
                            }
                            else
                            {
                                sSplitCostPrompt = "";

                            }
                        }
                        else
                        {
                            sSplitCostPrompt = "";
                        }


                        // The payroll record check runs, the insert mode is cleared and the
                        // progression grid is rebound for this employee.
                        CheckPayrollRecord_Delete_New();
                        btnNew.CommandArgument = "";

                        ProgressionGVDataBind(empID);

                        // When a service record already exists for the period, the latest pay
                        // effective flag is refreshed, and UpdateEmpServTrigger runs only if this
                        // entry is now the latest. Otherwise a new service record is built through
                        // CreateEmpServ.
                        if (IsPayEffUpdate == true)
                        {

                            if (!adtEmp.IsLatestPayEffDateRecord(ref DbConn, true, Extensions.ToDateTime(dtpIncrePaidDate.Text), carrierID, empID, ref IsLatestesPayeffDate))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);

                                CloseDB();
                                return;
                            }


                            if (IsLatestesPayeffDate == true)
                            {
                                UpdateEmpServTrigger();
                            }
                        }
                        else
                        {
                            // The start year for the service record is the paid year, replaced by
                            // sProjectYear when that year is the same or later. With no project
                            // year, any paid year before 2010 is raised to "2010".
                            // TempProYearTemp2 is the current year.
                            dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                            string TempProYearTemp = dLastUpdateDate.Year.ToString();


                            dLastUpdateDate = Convert.ToDateTime(System.DateTime.Now);
                            string TempProYearTemp2 = dLastUpdateDate.Year.ToString();

                            if (!string.IsNullOrEmpty(sProjectYear))
                            {
                                if (Convert.ToInt16(sProjectYear) >= Convert.ToDateTime(dtpIncrePaidDate.Text).Year)
                                {
                                    TempProYearTemp = sProjectYear;
                                }
                                else
                                {
                                    dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                                    TempProYearTemp = dLastUpdateDate.Year.ToString();

                                }

                            }
                            else
                            {

                                dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                                if (dLastUpdateDate.Year >= 2010)
                                {
                                    dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                                    TempProYearTemp = dLastUpdateDate.Year.ToString();
                                }
                                else
                                {
                                    TempProYearTemp = "2010";

                                }
                            }


                            // The month count covers every year from the start year to the current
                            // year inclusive. Example: start 2023 and current year 2025 give (2025
                            // - 2023 + 1) * 12 = 36. A start year later than the current year
                            // gives 0 or a negative count.
                            int iTempProMonth = (int.Parse(TempProYearTemp2) - int.Parse(TempProYearTemp) + 1) * 12;

                            DateTime dTempProReportDate = DateTime.Now;

                            // CreateEmpServ is given the page's sPaygroup field and the current
                            // time as the report date. A failure here calls TransRollback after
                            // the commit above.
                            if (!adtEmp.CreateEmpServ(ref DbConn, empID, TempProYearTemp, sPaygroup, iTempProMonth, dTempProReportDate))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                DbConn.TransRollback();

                                CloseDB();
                                return;
                            }
                        }


                        lblCareerMessage.Text = "SAVE SUCCESSFUL.";

                        // When bIsProcess is set, the message names sEffectivePeriod as the first
                        // period whose pay records need to be saved again.
                        if (bIsProcess == true)
                        {
                            sAlreadyProcess = "This employee already has payroll transaction for the Progression/Effective date changed, Please go to modify pay record and Save again, Period >= " + sEffectivePeriod;
                        }

                        // handling some successful msg prompt
                        if (sSplitCostPrompt != string.Empty)
                        {
                            // The split cost prompt and the already-processed note are appended to
                            // msg. msg is a page field, so any text it held earlier, such as the
                            // leave failure note, stays in front.
                            msg = msg + sSplitCostPrompt + "\\n\\n";
                        }
                        if (sAlreadyProcess != string.Empty)
                        {
                            msg += sAlreadyProcess;
                        }

                        // A msg of more than 30 characters is shown as an info box with the full
                        // text. A shorter one, such as an empty msg, shows the standard update
                        // success message instead.
                        if (msg.Length > 30)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info, msg, false);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                        }


                        if (bIsShowAllocate)
                        {
                            // These session keys pass the cost centre, department, period,
                            // employee name and cost centre description to the allocation page
                            // loaded into the iframe. The page is then shown in the modal popup.
                            Session["costctr"] = ddlCostCenter.SelectedValue.ToUpper().Trim();
                            Session["dept"] = ddlDepartment.SelectedValue.ToUpper().Trim();
                            Session["period"] = sEffDatePeriod;
                            Session["empname"] = ddlEmployeeName.SelectedItem.Text;
                            Session["costdesc"] = ddlCostCenter.SelectedItem.Text;

                            IFrameCostCenterAllocation.Attributes["src"] = "../PayrollCodeSetup/CostCenterAllocation.aspx?IsChangeCostCtrl=T";
                            mpeCostCenter.Show();
                        }

                        CloseDB();
                    }
                    catch (SqlException SQLexc)
                    {
                        // A SqlException rolls back and closes the connection. It is then rethrown
                        // as a plain Exception that carries only the message. The finally block
                        // closes the connection on every exit from this try, including the early
                        // returns.
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(SQLexc.Message);
                    }
                    finally
                    {
                        CloseDB();
                    }

                    #endregion
                }
                else
                {
                    #region Update

                    try
                    {
                        // The update path opens the connection itself and upper-cases the selected
                        // company, so the company comparison below uses the trimmed, upper-case
                        // code.
                        OpenDB();
                        sCompanyCode = ddlCompany.SelectedValue.Trim().ToUpper();

                        this.ViewState["AddNew"] = null;

                        // With no hidden career ID, the first grid row's key is edited. Otherwise
                        // commas at either end of the hidden value are trimmed before conversion.
                        // Example: ",42," gives career ID 42, and a value with a comma in the
                        // middle throws.
                        if (hfCarrerID.Value == string.Empty)
                        {
                            carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);
                        }
                        else
                        {
                            char[] delimiter = { ',' };
                            carrierID = Convert.ToInt32(hfCarrerID.Value.Trim(delimiter));
                        }
                        this.ViewState["carrierID"] = carrierID;



                        // The update matches on both CAREERID and EMP_NO, so a career ID belonging
                        // to another employee updates nothing.
                        Dictionary<string, object> primaryKeyCareer = new Dictionary<string, object>();
                        primaryKeyCareer.Add("CAREERID", carrierID);
                        primaryKeyCareer.Add("EMP_NO", empID);


                        Dictionary<string, object> rowEmpCareer = new Dictionary<string, object>();
                        string EmpNewAction = ddlProgressionCode.SelectedValue.Trim().ToUpper();


                        // The FJOIN/FSTART duplicate rule applies only when the code differs from
                        // the one loaded into hfProCode. Saving an existing join row with the same
                        // code skips the check.
                        if (sActionCode != hfProCode.Value.Trim().ToUpper())
                        {

                            if (sActionCode == "FJOIN" || sActionCode == "FSTART")
                            {
                                bool isRecDuplicate = false;
                                if (!adtEmsGlobal.CheckDuplicateFjoinFstart(ref DbConn, true, ref isRecDuplicate, empID))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                    CloseDB();
                                    return;
                                }
                                if (isRecDuplicate)
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, sActionCode + " not allow to update!", false);
                                    CloseDB();
                                    return;
                                }

                            }


                        }


                        // Unlike the insert path, the update path writes DBNull for an empty
                        // progression date or paid date instead of converting the empty text.
                        if (dtpIncreEffDate.Text == string.Empty)
                        {
                            rowEmpCareer.Add("PROGRESSION_DATE", DBNull.Value);
                        }
                        else
                        {
                            rowEmpCareer.Add("PROGRESSION_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                        }

                        if (dtpIncrePaidDate.Text == string.Empty)
                        {
                            rowEmpCareer.Add("PAY_EFFECTIVE_DATE", DBNull.Value);
                        }
                        else
                        {
                            rowEmpCareer.Add("PAY_EFFECTIVE_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncrePaidDate.Text));
                        }

                        if (isCodeSetupAdded.Value == "IsAdded")
                        {
                            rowEmpCareer.Add("CODE", Request.Form[ddlProgressionCode.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("DEPARTMENT", Request.Form[ddlDepartment.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("SALARY_SCALE", Request.Form[ddlSalaryRange.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("SECTION", Request.Form[ddlSection.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("JOBGRADE", Request.Form[ddlJobGrade.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("CATEGORY", Request.Form[ddlCategory.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("OCCUPATION", Request.Form[ddlOccupation.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("GRADE", Request.Form[ddlAppraisalGrade.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("COST_CENTRE", Request.Form[ddlCostCenter.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("DIVISION", Request.Form[ddlDivisionCode.ClientID.Replace('_', '$')]);
                            rowEmpCareer.Add("CLASSIFICATION_CODE", Request.Form[ddlClassification.ClientID.Replace('_', '$')]);
                        }
                        else
                        {
                            rowEmpCareer.Add("CODE", ddlProgressionCode.SelectedValue);
                            rowEmpCareer.Add("DEPARTMENT", ddlDepartment.SelectedValue);
                            rowEmpCareer.Add("SALARY_SCALE", ddlSalaryRange.SelectedValue);
                            rowEmpCareer.Add("SECTION", ddlSection.SelectedValue);
                            rowEmpCareer.Add("JOBGRADE", ddlJobGrade.SelectedValue);
                            rowEmpCareer.Add("CATEGORY", ddlCategory.SelectedValue);
                            rowEmpCareer.Add("OCCUPATION", ddlOccupation.SelectedValue);
                            rowEmpCareer.Add("GRADE", ddlAppraisalGrade.SelectedValue);
                            rowEmpCareer.Add("COST_CENTRE", ddlCostCenter.SelectedValue);
                            rowEmpCareer.Add("DIVISION", ddlDivisionCode.SelectedValue);
                            rowEmpCareer.Add("CLASSIFICATION_CODE", ddlClassification.SelectedValue);
                        }


                        rowEmpCareer.Add("COMPANYCODE", ddlCompany.SelectedValue);


                        if (dtpIncreRevDate.Text == string.Empty)
                        {
                            rowEmpCareer.Add("INCRE_REVIEW_DATE", DBNull.Value);

                        }
                        else
                        {
                            rowEmpCareer.Add("INCRE_REVIEW_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreRevDate.Text));

                        }

                        if (dtpTransferPromotionRev.Text == string.Empty)
                        {
                            rowEmpCareer.Add("NEXT_INCR_DATE", DBNull.Value);

                        }
                        else
                        {
                            rowEmpCareer.Add("NEXT_INCR_DATE", ConvertUtil.ConvertObjToDateTime(dtpTransferPromotionRev.Text));

                        }

                        double testAmt = 0;

                        double.TryParse(txtOldSalary.Value, out testAmt);
                        double.TryParse(txtIncrement.Value, out testAmt);
                        bool isOKNewSalary = double.TryParse(txtNewSalary.Value, out testAmt);

                        if (isOKNewSalary == true)
                        {
                            // Commas are removed before conversion, so "5,200" is stored as 5200.
                            // The new salary TryParse above still decides whether these three
                            // columns are written at all.
                            rowEmpCareer.Add("OLD_SALARY", string.IsNullOrEmpty(txtOldSalary.Value) ? 0 : Convert.ToDouble(txtOldSalary.Value.Replace(",", "")));
                            rowEmpCareer.Add("INCREMENT_AMT", string.IsNullOrEmpty(txtIncrement.Value) ? 0 : Convert.ToDouble(txtIncrement.Value.Replace(",", "")));
                            rowEmpCareer.Add("NEW_SALARY", Convert.ToDouble(txtNewSalary.Value.Replace(",", "")));
                        }

                        rowEmpCareer.Add("SALTYPE", ddlSalaryType.SelectedValue);
                        rowEmpCareer.Add("PERCENTAMT", txtSalaryTypePercent.Text.Trim());
                        rowEmpCareer.Add("REASONS", txtReason.Text.Trim());
                        rowEmpCareer.Add("REMARKS", txtRemark.Text.Trim());
                        rowEmpCareer.Add("EMP_NO", empID);
                        rowEmpCareer.Add("LASTUPDATEDATE", DateTime.Now);


                        #region MVC & TORMENEX RUN

                        if (isOKNewSalary == true)
                        {
                            if (string.IsNullOrEmpty(smvcscheme))
                            {
                                smvcscheme = hfMvcScheme.Value.Trim();
                            }

                            if (string.IsNullOrEmpty(smvcmethod))
                            {
                                smvcmethod = hfMvcMethod.Value;
                            }
                            if (string.IsNullOrEmpty(smvcround))
                            {
                                smvcround = hfMvcRound.Value;
                            }

                            if (smvcscheme != "0" && smvcscheme != string.Empty)
                            {
                                if (string.IsNullOrEmpty(txtNewSalary.Value))
                                {
                                    txtNewSalary.Value = "0";
                                }

                                if (string.IsNullOrEmpty(txtOldSalary.Value))
                                {
                                    txtOldSalary.Value = "0";
                                }
                                if (string.IsNullOrEmpty(textMVCIncrePercent.Value))
                                {
                                    textMVCIncrePercent.Value = "0";
                                }
                                if (string.IsNullOrEmpty(textMVCAccumPercent.Value))
                                {
                                    textMVCAccumPercent.Value = "0";
                                }

                                // The MVC values are computed as in the insert path. Example: new
                                // 5000, old 4800 and increment percent 4 give 200 and 192, and
                                // accumulation percent 10 gives 500.
                                double dAMAccum = double.Parse(txtNewSalary.Value) * double.Parse(textMVCIncrePercent.Value) / 100;
                                double dNEWAccum = double.Parse(txtOldSalary.Value) * double.Parse(textMVCIncrePercent.Value) / 100;
                                double dAccum = double.Parse(txtNewSalary.Value) * double.Parse(textMVCAccumPercent.Value) / 100;
                                double dNP = Extensions.ToDouble(textMVCIncrePercent.Value);
                                double dAIP = Extensions.ToDouble(textAIncrePercent.Value);
                                double dAIAmt = Extensions.ToDouble(textAIncrementAmount.Value);
                                double dNMvcAccum = Extensions.ToDouble(textMVCAccumPercent.Value);

                                // An infinite annual increment percent stops the update with a
                                // message about the old salary label.
                                if (double.IsInfinity(dAIP))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please check " + lblOldSalary.Text + ". Old salary should not be Zero!", false);
                                    CloseDB();
                                    return;
                                }

                                if (double.IsInfinity(dNP))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Input!", false);
                                    CloseDB();
                                    return;
                                }

                                if (double.IsInfinity(dAIAmt))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Input!", false);
                                    CloseDB();
                                    return;
                                }

                                if (double.IsInfinity(dNMvcAccum))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Input!", false);
                                    CloseDB();
                                    return;
                                }

                                // The rounding choices match the insert path: "1", "3", "4" and
                                // "5" pass 1, 2, 3 and 5 to RoundNumber, and any other value
                                // leaves the values as computed.
                                if (smvcround == "1")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 1);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 1);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 1);
                                    dNP = adtMvc.RoundNumber(dNP, 1);
                                    dAIP = adtMvc.RoundNumber(dAIP, 1);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 1);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 1);
                                }

                                if (smvcround == "3")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 2);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 2);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 2);
                                    dNP = adtMvc.RoundNumber(dNP, 2);
                                    dAIP = adtMvc.RoundNumber(dAIP, 2);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 2);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 2);
                                }

                                if (smvcround == "4")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 3);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 3);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 3);
                                    dNP = adtMvc.RoundNumber(dNP, 3);
                                    dAIP = adtMvc.RoundNumber(dAIP, 3);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 3);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 3);
                                }

                                if (smvcround == "5")
                                {
                                    dAccum = adtMvc.RoundNumber(dAccum, 5);
                                    dAMAccum = adtMvc.RoundNumber(dAMAccum, 5);
                                    dNEWAccum = adtMvc.RoundNumber(dNEWAccum, 5);
                                    dNP = adtMvc.RoundNumber(dNP, 5);
                                    dAIP = adtMvc.RoundNumber(dAIP, 5);
                                    dAIAmt = adtMvc.RoundNumber(dAIAmt, 5);
                                    dNMvcAccum = adtMvc.RoundNumber(dNMvcAccum, 5);
                                }

                                if (smvcmethod == "M")
                                {
                                    rowEmpCareer.Add("NVC", dAMAccum.ToString());
                                }
                                else
                                {
                                    rowEmpCareer.Add("NVC", dNEWAccum.ToString());
                                }


                                rowEmpCareer.Add("NVCACCUM", dAccum.ToString());
                                rowEmpCareer.Add("NVCPERCENT", dNP);
                                rowEmpCareer.Add("AIPERCENT", dAIP);
                                rowEmpCareer.Add("ANNUALINC", dAIAmt);
                                rowEmpCareer.Add("NVCMAX", dNMvcAccum);
                            }
                        }

                        #region TORMENEX

                        // The TORMENEX columns follow the same rule as the insert path. They are
                        // written only when txtTotal parses, and GROSS_PAY is the twelve extras
                        // plus the new salary.
                        if (sEpayCusTORMENEX == "1")
                        {
                            double testAmtTORMENEX = 0;

                            double.TryParse(txtHolidayEncashment.Value, out testAmtTORMENEX);
                            double.TryParse(txtAnnualLeaveEncashment.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow4.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow5.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow6.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow7.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow8.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow9.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow10.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow11.Value, out testAmtTORMENEX);
                            double.TryParse(txtAllow12.Value, out testAmtTORMENEX);

                            double.TryParse(txtGrossRate.Value, out testAmtTORMENEX);
                            double.TryParse(txtNewSalaryGr.Value, out testAmtTORMENEX);

                            if (double.TryParse(txtTotal.Value, out testAmtTORMENEX) == true)
                            {
                                rowEmpCareer.Add("EXTRA_SALARY1", Extensions.ToDouble(txtHolidayEncashment.Value));
                                rowEmpCareer.Add("EXTRA_SALARY2", Extensions.ToDouble(txtAnnualLeaveEncashment.Value));
                                rowEmpCareer.Add("EXTRA_SALARY3", Extensions.ToDouble(txtAllow3.Value));
                                rowEmpCareer.Add("EXTRA_SALARY4", Extensions.ToDouble(txtAllow4.Value));
                                rowEmpCareer.Add("EXTRA_SALARY5", Extensions.ToDouble(txtAllow5.Value));
                                rowEmpCareer.Add("EXTRA_SALARY6", Extensions.ToDouble(txtAllow6.Value));
                                rowEmpCareer.Add("EXTRA_SALARY7", Extensions.ToDouble(txtAllow7.Value));
                                rowEmpCareer.Add("EXTRA_SALARY8", Extensions.ToDouble(txtAllow8.Value));
                                rowEmpCareer.Add("EXTRA_SALARY9", Extensions.ToDouble(txtAllow9.Value));
                                rowEmpCareer.Add("EXTRA_SALARY10", Extensions.ToDouble(txtAllow10.Value));
                                rowEmpCareer.Add("EXTRA_SALARY11", Extensions.ToDouble(txtAllow11.Value));
                                rowEmpCareer.Add("EXTRA_SALARY12", Extensions.ToDouble(txtAllow12.Value));

                                dGrossRate = Extensions.ToDouble(txtHolidayEncashment.Value) + Extensions.ToDouble(txtAnnualLeaveEncashment.Value) + Extensions.ToDouble(txtAllow3.Value) +
                                    Extensions.ToDouble(txtAllow4.Value) + Extensions.ToDouble(txtAllow5.Value) + Extensions.ToDouble(txtAllow6.Value) +
                                    Extensions.ToDouble(txtAllow7.Value) + Extensions.ToDouble(txtAllow8.Value) + Extensions.ToDouble(txtAllow9.Value) +
                                    Extensions.ToDouble(txtAllow10.Value) + Extensions.ToDouble(txtAllow11.Value) + Extensions.ToDouble(txtAllow12.Value);

                                dGrossRate += Extensions.ToDouble(txtNewSalary.Value);

                                rowEmpCareer.Add("GROSS_PAY", dGrossRate);
                            }
                        }
                        #endregion TORMENEX

                        #endregion


                        if (sChangeCategory == "0")
                        {
                            if (!SetPayGroupByCategory())
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Error occured during Generate Pay Group.", false);

                                CloseDB();
                                return;
                            }
                        }

                        // Unlike the insert path, the pay group label text is stored here without
                        // trimming.
                        rowEmpCareer.Add("PAY_GROUP", lblEmpPayGroup.Text);


                        // Both audit trail calls run before the career row is updated. The
                        // employee audit runs only when this entry holds the latest pay effective
                        // date.
                        AuditTrailUpdate();

                        if (IsLatestesPayeffDate == true)
                        {
                            AuditTrailUpdateEmployee();
                        }

                        // A failed career update shows the adapter message and stops before any
                        // master or employment write.
                        if (adtEmp.UpdateCareerProgression(ref DbConn, true, rowEmpCareer, primaryKeyCareer) == false)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);

                            CloseDB();
                            return;
                        }




                        Dictionary<string, object> primaryKeyEmp = new Dictionary<string, object>();

                        primaryKeyEmp.Add("EMP_NO", empID);


                        // For FJOIN or FSTART with a progression date, the employment
                        // EFFECTIVE_DATE is set for every employment row matched by EMP_NO alone.
                        if (!string.IsNullOrEmpty(dtpIncreEffDate.Text))
                        {
                            if (sActionCode == "FJOIN" || sActionCode == "FSTART")
                            {
                                Dictionary<string, object> rowEmplmnt = new Dictionary<string, object>();

                                rowEmplmnt.Add("EFFECTIVE_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                                if (!adtEmp.UpdateEmployment(ref DbConn, true, rowEmplmnt, primaryKeyEmp))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                    DbConn.TransRollback();
                                    CloseDB();
                                    return;
                                }
                            }
                        }


                        //Update empmaster
                        Dictionary<string, object> rowEmpMaster = new Dictionary<string, object>();

                        if (isCodeSetupAdded.Value == "IsAdded")
                        {
                            rowEmpMaster.Add("JOB_GRADE_CODE", Request.Form[ddlJobGrade.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("COST_CENTRE_CODE", Request.Form[ddlCostCenter.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("DEPARTMENT_CODE", Request.Form[ddlDepartment.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("CATEGORY_CODE", Request.Form[ddlCategory.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("OCCUPATION_CODE", Request.Form[ddlOccupation.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("DIVISION_CODE", Request.Form[ddlDivisionCode.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("SECTION_CODE", Request.Form[ddlSection.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("GRADE", Request.Form[ddlAppraisalGrade.ClientID.Replace('_', '$')]);
                            rowEmpMaster.Add("CLASSIFICATION_CODE", Request.Form[ddlClassification.ClientID.Replace('_', '$')]);
                        }
                        else
                        {
                            rowEmpMaster.Add("JOB_GRADE_CODE", ddlJobGrade.SelectedValue);
                            rowEmpMaster.Add("COST_CENTRE_CODE", ddlCostCenter.SelectedValue);
                            rowEmpMaster.Add("DEPARTMENT_CODE", ddlDepartment.SelectedValue);
                            rowEmpMaster.Add("CATEGORY_CODE", ddlCategory.SelectedValue);
                            rowEmpMaster.Add("OCCUPATION_CODE", ddlOccupation.SelectedValue);
                            rowEmpMaster.Add("DIVISION_CODE", ddlDivisionCode.SelectedValue);
                            rowEmpMaster.Add("SECTION_CODE", ddlSection.SelectedValue);
                            rowEmpMaster.Add("GRADE", ddlAppraisalGrade.SelectedValue);
                            rowEmpMaster.Add("CLASSIFICATION_CODE", ddlClassification.SelectedValue);
                        }

                        rowEmpMaster.Add("COMPANYCODE", ddlCompany.SelectedValue);
                        rowEmpMaster.Add("COMPANY_CODE", ddlCompany.SelectedValue);
                        rowEmpMaster.Add("LASTUPDATEDATE", DateTime.Now);

                        // These are declared outside the company-change block, so the employment
                        // update further down can reuse them. When the company has not changed,
                        // they stay empty.
                        string sNewConfirmOnDate = string.Empty;
                        string sNewConfirmDueDate = string.Empty;
                        string sProbationDay = string.Empty;

                        // The company-change rules match the insert path: CPF reference, retire
                        // age, notice period, retirement date, probation and confirmation dates.
                        // Example: progression date 1 Jan 2024 with probation "3" gives confirm-on
                        // 1 Apr 2024 and confirm-due 31 Mar 2024.
                        if (hidCompany.Value != sCompanyCode)
                        {
                            if (!adtEmsGlobal.GetEmployerCPF(ref DbConn, true, sCompanyCode, country, ref sArrCompanyStatutory))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                CloseDB();
                                return;
                            }

                            if (sArrCompanyStatutory.Count != 0)
                            {
                                sCompanyCPFAcc = sArrCompanyStatutory[0].ToString().Trim();
                                if (!string.IsNullOrEmpty(sCompanyCPFAcc))
                                {
                                    rowEmpMaster.Add("EMPLOYER_CPF_REF", sCompanyCPFAcc);
                                }
                                else
                                {
                                    rowEmpMaster.Add("EMPLOYER_CPF_REF", string.Empty);
                                }
                            }
                            else
                            {
                                rowEmpMaster.Add("EMPLOYER_CPF_REF", string.Empty);
                            }

                            rowEmpMaster.Add("RETIRE_AGE", GetRetiredAge(ddlCompany.SelectedValue.Trim()));
                            rowEmpMaster.Add("NOTICE_PRD", iPbPrd);

                            string sRetirementDate = GetRetirementDate();

                            if (string.IsNullOrEmpty(sRetirementDate))
                            {
                                rowEmpMaster.Add("RETIRE_AGE_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmpMaster.Add("RETIRE_AGE_DATE", Convert.ToDateTime(sRetirementDate));
                            }

                            sProbationDay = adtEmp.GetSystemSettingByCmpanyCode(ref DbConn, true, ddlCompany.SelectedValue, country);

                            rowEmpMaster.Add("PROBATION_PRD", sProbationDay);

                            if (dtpIncreEffDate.Text != string.Empty)
                            {
                                dLastUpdateDate = ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text).AddMonths(ConvertUtil.ConvertObjToInt(sProbationDay));

                                sNewConfirmOnDate = dLastUpdateDate.ToShortDateString();

                                dLastUpdateDate = ConvertUtil.ConvertObjToDateTime(sNewConfirmOnDate);

                                dLastUpdateDate = dLastUpdateDate.AddDays(-1);

                                sNewConfirmDueDate = dLastUpdateDate.ToShortDateString();
                            }

                            if (sNewConfirmOnDate == string.Empty)
                            {
                                rowEmpMaster.Add("CONFIRM_ON_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmpMaster.Add("CONFIRM_ON_DATE", ConvertUtil.ConvertObjToDateTime(sNewConfirmOnDate));
                            }

                            if (sNewConfirmDueDate == string.Empty)
                            {
                                rowEmpMaster.Add("CONFIRM_DUE_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmpMaster.Add("CONFIRM_DUE_DATE", ConvertUtil.ConvertObjToDateTime(sNewConfirmDueDate));
                            }
                        }

                        // These codes, or the checkbox, set HIRED_DATE from the progression date,
                        // or DBNull when it is empty. ORI_HIRED_DATE below is set for FJOIN/FSTART
                        // without an empty-date test.
                        if (EmpNewAction == "FJOIN" || EmpNewAction == "FSTART" || EmpNewAction == "REJOIN" || EmpNewAction == "REHIRED" || sActionCode == "REHIRE")
                        {
                            if (dtpIncreEffDate.Text == string.Empty)
                            {
                                rowEmpMaster.Add("HIRED_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmpMaster.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                            }
                        }
                        else if (inputGenerateHiredDate.Checked == true)
                        {
                            if (dtpIncreEffDate.Text == string.Empty)
                            {
                                rowEmpMaster.Add("HIRED_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmpMaster.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                            }
                        }

                        if (EmpNewAction == "FJOIN" || EmpNewAction == "FSTART")
                        {
                            rowEmpMaster.Add("ORI_HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                        }

                        // As in the insert path, the master row changes only when this entry holds
                        // the latest pay effective date.
                        if (IsLatestesPayeffDate == true)
                        {
                            if (!adtEmp.UpdateEmpProfile(ref DbConn, true, rowEmpMaster, primaryKeyEmp))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }

                        // On a company change, the employment rows are also updated: IS_DELETE set
                        // to 0, the new probation text, the confirmation dates (or DBNull) and
                        // IC_CHECK_NO set to "M".
                        if (hidCompany.Value != sCompanyCode)
                        {
                            Dictionary<string, object> rowEmployment = new Dictionary<string, object>();
                            rowEmployment.Add("IS_DELETE", 0);
                            rowEmployment.Add("PROBATION_PRD", sProbationDay);

                            if (sNewConfirmDueDate == string.Empty)
                            {
                                rowEmployment.Add("CONFIRM_DUE_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmployment.Add("CONFIRM_DUE_DATE", Convert.ToDateTime(sNewConfirmDueDate));
                            }

                            if (sNewConfirmOnDate == string.Empty)
                            {
                                rowEmployment.Add("CONFIRM_ON_DATE", DBNull.Value);
                            }
                            else
                            {
                                rowEmployment.Add("CONFIRM_ON_DATE", Convert.ToDateTime(sNewConfirmOnDate));
                            }

                            rowEmployment.Add("IC_CHECK_NO", "M");
                            rowEmployment.Add("LASTUPDATEDATE", DateTime.Now);

                            if (!adtEmp.UpdateEmployment(ref DbConn, true, rowEmployment, primaryKeyEmp))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }

                        // When the code changes away from a loaded REJOIN or REHIRED, the rejoin
                        // markers are undone in three steps. The service row's
                        // REJOIN_CREATION_DATE is cleared, the "AC" employment row on the
                        // progression date is deleted, and UpdateHiredDate recomputes the hired
                        // date into dHiredDate.
                        if (hfProCode.Value != sActionCode)
                        {
                            if (hfProCode.Value == "REJOIN" || hfProCode.Value == "REHIRED")
                            {
                                Dictionary<string, object> rowRejoin = new Dictionary<string, object>();
                                rowRejoin.Add("REJOIN_CREATION_DATE", DBNull.Value);

                                Dictionary<string, object> primaryKeyRejoin = new Dictionary<string, object>();
                                // Both keys use the employee number, the new progression date and
                                // the old code.
                                primaryKeyRejoin.Add("EMP_NO", empID);
                                primaryKeyRejoin.Add("REJOIN_CREATION_DATE", DateTime.Parse(dtpIncreEffDate.Text));
                                primaryKeyRejoin.Add("CODE", hfProCode.Value);

                                if (!adtEmp.UpdateEmpServ(ref DbConn, true, rowRejoin, primaryKeyRejoin))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                    DbConn.TransRollback();
                                    return;
                                }

                                Dictionary<string, object> primaryKeyEmployment = new Dictionary<string, object>();
                                primaryKeyEmployment.Add("EMP_NO", empID);
                                primaryKeyEmployment.Add("EMPLOYMENT_STATUS", "AC");
                                primaryKeyEmployment.Add("EFFECTIVE_DATE", DateTime.Parse(dtpIncreEffDate.Text));

                                if (!adtEmp.DeleteEmployment(ref DbConn, true, primaryKeyEmployment))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                    DbConn.TransRollback();
                                    return;
                                }

                                if (!adtEmsGlobal.UpdateHiredDate(ref DbConn, true, empID, ref dHiredDate))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                    DbConn.TransRollback();
                                    return;
                                }
                            }
                        }


                        //update EmpServ
                        Dictionary<string, object> row = new Dictionary<string, object>();
                        // NEW_SALARY is written to every service row matched by EMP_NO alone, and
                        // only when the new salary text parses.
                        Dictionary<string, object> primaryKey = new Dictionary<string, object>();

                        primaryKey.Add("EMP_NO", empID);

                        double teAmount = 0;

                        if (double.TryParse(txtNewSalary.Value, out teAmount) == true)
                        {
                            row.Add("NEW_SALARY", Convert.ToDouble(txtNewSalary.Value));
                            if (adtEmp.UpdateEmpServ(ref DbConn, true, row, primaryKey) == false)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                DbConn.TransRollback();
                                return;
                            }
                        }

                        // The update path's writes are committed here. The leave step at the end
                        // calls TransRollback after this point if it fails.
                        DbConn.TransCommit();

                        //handling some successful msg prompt
                        if (hidCompany.Value != sCompanyCode && hidCompany.Value != "NONE")
                        {
                            sDefaultSetMsg = "The follwing field(s) has been reset to Global Default Values\\n Please check on the Employment Tab.\\n\\n 1. Retired Age \\n 2. Retirement Date \\n 3. Probation Period\\n 4. Confirmation Due\\n 5. Confirmation On";
                        }
                        else
                        {
                            sDefaultSetMsg = "";
                        }



                        if (isCodeSetupAdded.Value == "IsAdded")
                        {
                            CareerDataBinding();
                        }



                        sEpayCusTORMENEX = "1";
                        if (sEpayCusTORMENEX == "1")
                        {
                            // The call matches the insert path, mode "INSERT" included. The paid
                            // date box must hold a date, or Convert.ToDateTime throws.
                            if (!adtSetup.GenerateCostCentre(ref DbConn, empID, ddlCostCenter.SelectedValue,
                                                             ddlDepartment.SelectedValue, sEffDatePeriod, sActionCode,
                                                             Convert.ToDateTime(dtpIncrePaidDate.Text),
                                                             null, "INSERT", ref bIsShowAllocate))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);

                                CloseDB();
                                return;

                            }

                        }
                        else
                        {
                            bIsShowAllocate = true;
                        }

                        if (bIsShowAllocate)
                        {
                            // In the update path the session keys are set and the allocation popup
                            // is shown before the messages are built. The split prompt here uses a
                            // single "\\n" after its heading.
                            Session["costctr"] = ddlCostCenter.SelectedValue.ToUpper().Trim();
                            Session["dept"] = ddlDepartment.SelectedValue.ToUpper().Trim();
                            Session["period"] = sEffDatePeriod;
                            Session["empname"] = ddlEmployeeName.SelectedItem.Text;
                            Session["costdesc"] = ddlCostCenter.SelectedItem.Text;

                            DataTable odtb = DbConn.dbDataSet.Tables["temp2"];

                            if (odtb.Rows.Count > 0)
                            {
                                sSplitCostPrompt = "The following period found split cost center.\\n";

                                for (int i = 0; i < odtb.Rows.Count; i++)
                                {
                                    sSplitCostPrompt = sSplitCostPrompt + odtb.Rows[i]["PERIOD"].ToString().Trim() + ", ";
                                }
                            }
                            else
                            {
                                sSplitCostPrompt = "";
                            }

                            IFrameCostCenterAllocation.Attributes["src"] = "../PayrollCodeSetup/CostCenterAllocation.aspx?IsChangeCostCtrl=T";
                            mpeCostCenter.Show();
                        }



                        // The update path uses CheckPayrollRecord, not the _Delete_New variant
                        // used after an insert, and then rebinds the grid.
                        CheckPayrollRecord();

                        ProgressionGVDataBind(empID);

                        // With an existing service record, UpdateEmpServTrigger runs without first
                        // refreshing the latest pay effective flag. RESIGNED, TERMINATED and PURGE
                        // codes then build a termination/rejoin record.
                        if (IsPayEffUpdate == true)
                        {
                            UpdateEmpServTrigger();

                            if (EmpNewAction == "RESIGNED" || EmpNewAction == "TERMINATED" || EmpNewAction == "PURGE")
                            {
                                DateTime dResignDate = Convert.ToDateTime(hidResignationCreateDate.Value);
                                DateTime dEffDate = Convert.ToDateTime(dtpIncreEffDate.Text);
                                // The period is the progression date's year and two-digit month.
                                // Example: 31 Jul 2024 gives "202407". hidResignationCreateDate
                                // must also convert to a date, and a failed
                                // GenerateTerReJoinRecord shows an error and closes the connection
                                // without returning.
                                string sResignDate = dEffDate.Year.ToString() + dEffDate.Month.ToString().PadLeft(2, '0');


                                if (!GenerateTerReJoinRecord(ref DbConn, empID, sResignDate, dResignDate.ToShortDateString()))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);

                                    CloseDB();
                                }
                            }

                        }
                        else
                        {
                            // The start year and month count follow the insert path. Example: paid
                            // year 2008 with no project year gives start "2010", and a current
                            // year of 2025 gives (2025 - 2010 + 1) * 12 = 192 months.
                            dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                            string TempProYearTemp = dLastUpdateDate.Year.ToString();


                            dLastUpdateDate = Convert.ToDateTime(System.DateTime.Now);
                            string TempProYearTemp2 = dLastUpdateDate.Year.ToString();

                            if (!string.IsNullOrEmpty(sProjectYear))
                            {

                                if (Convert.ToInt16(sProjectYear) >= Convert.ToDateTime(dtpIncrePaidDate.Text).Year)
                                {
                                    TempProYearTemp = sProjectYear;
                                }
                                else
                                {
                                    dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                                    TempProYearTemp = dLastUpdateDate.Year.ToString();

                                }

                            }
                            else
                            {
                                dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);

                                if (dLastUpdateDate.Year >= 2010)
                                {
                                    dLastUpdateDate = Convert.ToDateTime(dtpIncrePaidDate.Text);
                                    TempProYearTemp = dLastUpdateDate.Year.ToString();
                                }
                                else
                                {
                                    TempProYearTemp = "2010";

                                }
                            }


                            int iTempProMonth = (int.Parse(TempProYearTemp2) - int.Parse(TempProYearTemp) + 1) * 12;

                            DateTime dTempProReportDate = DateTime.Now;

                            if (!adtEmp.CreateEmpServ(ref DbConn, empID, TempProYearTemp, sPaygroup, iTempProMonth, dTempProReportDate))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }


                        // Success messages are built only when bIsDelete is false, so a
                        // delete-driven save shows none of them.
                        if (bIsDelete == false)
                        {

                            lblCareerMessage.Text = "UPDATE SUCCESSFUL.";
                            if (bIsProcess == true)
                            {
                                sAlreadyProcess = "This employee already has payroll transaction for the Progression/Effective date changed, Please go to modify pay record and Save again, Period >= " + sEffectivePeriod;
                            }
                            else if (dHiredDate != null)
                            {
                                sAlreadyProcess = "Hired date also updated(" + Convert.ToDateTime(dHiredDate).ToShortDateString() + ")";
                            }
                            else
                            {
                                sAlreadyProcess = "";
                            }

                            // handling some successful msg prompt
                            if (sDefaultSetMsg != string.Empty)
                            {
                                // Assignment, not append, is used here: when the default-values
                                // message is present, it replaces whatever msg held before.
                                msg = sDefaultSetMsg + "\\n\\n";
                            }
                            if (sSplitCostPrompt != string.Empty)
                            {
                                msg = msg + sSplitCostPrompt + "\\n\\n";
                            }
                            if (sAlreadyProcess != string.Empty)
                            {
                                msg += sAlreadyProcess;
                            }

                            // The same 30-character threshold as the insert path chooses between
                            // the full info text and the standard update success message.
                            if (msg.Length > 30)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, msg, false);
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                            }
                        }


                        if (Lorrerex.WebUtil.LoginSession.RuneLeave.ToUpper().Trim() != "")
                        {
                            //Recalculate entitlement	
                            if (sActionCode == "FJOIN" || sActionCode == "FSTART" || sActionCode == "REJOIN" || sActionCode == "REHIRED" || inputGenerateHiredDate.Checked == true)
                            {
                                // Unlike the insert path, a failed leave entitlement calculation
                                // here shows an error and returns. That skips the connection close
                                // below and the resets after the try block.
                                if (hfEffectiveDate.Value != dtpIncreEffDate.Text || inputGenerateHiredDate.Checked == true)
                                {
                                    Leave_Handler lvHandle = new Leave_Handler();
                                    if (!lvHandle.EnterpriseCalculateEntitlement(empID, Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Company, Lorrerex.WebUtil.LoginSession.Year, Lorrerex.WebUtil.LoginSession.DeptMapField))
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Leave entitlement calculation NOT success. \\n" + DbConn.ErrMsg, false);
                                        DbConn.TransRollback();
                                        CloseDB();
                                        return;
                                    }


                                }

                            }
                        }


                        CloseDB();

                    }
                    catch (SqlException SQLexc)
                    {
                        DbConn.TransRollback();
                        CloseDB();
                        throw new Exception(SQLexc.Message);


                    }
                    #endregion

                }
            }

            catch (SqlException SQLexc)
            {
                // A SqlException that escapes both paths is rethrown as a plain Exception that
                // carries only its message.
                throw new Exception(SQLexc.Message);


            }

            // These resets run only when a path finishes without an early return. They restore
            // button access, clear the client-side code flag and leave insert mode.
            UserAccess();
            MoveButtonDisable();
            isCodeSetupAdded.Value = string.Empty;
            btnNew.CommandArgument = "";

            // SetDirtyOff runs only when page validation passed.
            if (Page.IsValid)
            {
                SetDirtyOff();
            }

        }






    }
}
