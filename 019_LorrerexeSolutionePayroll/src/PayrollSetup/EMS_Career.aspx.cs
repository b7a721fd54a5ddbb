/*
 * Shows and edits an employee's progression records in payroll setup: progression codes, effective
 * and review dates, organisational codes, salary amounts and optional extra salary columns. When
 * an employee is chosen, the handlers reload the grid through ProgressionGVDataBind, read the pay
 * group and reset the button state. CareerDataBinding and CompanyDataBindByCountry load the lookup
 * lists the record form uses. Each of the four audit methods builds a fresh AUDIT object on
 * DbConn's connection and transaction, queues form values with Add and passes them to Generate.
 * UserAccess and IsHideWage both set the New, Save, Delete and Cancel buttons from the session
 * EPayrollToken, and IsHideWage also masks wage figures, including grid rows that are already
 * bound.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EO.Web;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore;
using ePayroll = Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSCareer : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Sets button visibility from this page's row in the session token's user-access table.
        /// With no token or no matching row, the buttons keep their current visibility. Delete
        /// follows ALLOW_DELETE alone, while Save and Cancel depend on both ALLOW_ADD and
        /// ALLOW_EDIT. For example, ALLOW_ADD "T" with ALLOW_EDIT "F" hides Save and Cancel unless
        /// btnNew.CommandArgument is "AddNew", so a user who may only add still gets them while
        /// entering a new record.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)(this.Session["EPayrollToken"])).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "NODE_ID = '200011'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnNew.Visible = true;
                    }
                    else
                    {
                        btnNew.Visible = false;
                        btnCancel.Visible = false;
                    }
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDelete.Visible = true;
                    }
                    else
                    {
                        btnDelete.Visible = false;
                    }
                    // With edit rights, Save and Cancel are shown and New is hidden only when
                    // adding is refused ("F"). When both rights are "T", Save and Cancel keep
                    // whatever visibility they already had.
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = true;
                            btnNew.Visible = false;
                            btnCancel.Visible = true;
                        }
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCancel.Visible = false;
                        // Without edit rights, Save and Cancel appear only in add mode, which is
                        // marked by the "AddNew" command argument. The employee-change handlers
                        // reset that argument to empty.
                        if (btnNew.CommandArgument.ToString() == "AddNew")
                        {
                            btnSave.Visible = true;
                            btnCancel.Visible = true;
                        }
                        else
                        {
                            btnSave.Visible = false;
                            btnCancel.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Audits a new EMP_PROS row from the form's current values. Unlike AuditTrailUpdate, it
        /// passes empty strings where the update passes the CAREERID key and its value and type. It
        /// also logs the dates as raw trimmed text and adds an IS_DELETE value of "0".
        /// </summary>
        private void AuditTrailInsert()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("EMP_PROS", "PROGRESSION_DATE", "STRING", "", "", "", dtpIncreEffDate.Text.Trim());
            auditmain.Add("EMP_PROS", "PAY_EFFECTIVE_DATE", "STRING", "", "", "", dtpIncrePaidDate.Text.Trim());
            auditmain.Add("EMP_PROS", "DEPARTMENT", "STRING", "", "", "", ddlDepartment.SelectedValue);
            auditmain.Add("EMP_PROS", "CATEGORY", "STRING", "", "", "", ddlCategory.SelectedValue);
            auditmain.Add("EMP_PROS", "OCCUPATION", "STRING", "", "", "", ddlOccupation.SelectedValue);
            auditmain.Add("EMP_PROS", "COST_CENTRE", "STRING", "", "", "", ddlCostCenter.SelectedValue);
            auditmain.Add("EMP_PROS", "COMPANYCODE", "STRING", "", "", "", ddlCompany.SelectedValue);
            auditmain.Add("EMP_PROS", "INCRE_REVIEW_DATE", "STRING", "", "", "", dtpIncreRevDate.Text.Trim());
            auditmain.Add("EMP_PROS", "NEXT_INCR_DATE", "STRING", "", "", "", dtpTransferPromotionRev.Text.Trim());
            // Whether the three salary entries are queued depends only on txtNewSalary parsing as
            // a double. The entries carry the fields' raw text, not parsed numbers. A field masked
            // with asterisks by HideWage fails this parse, so nothing from this group is queued.
            double num;
            double.TryParse(txtOldSalary.Value, out num);
            double.TryParse(txtIncrement.Value, out num);
            if (double.TryParse(txtNewSalary.Value, out num))
            {
                auditmain.Add("EMP_PROS", "OLD_SALARY", "DOUBLE", "", "", "", txtOldSalary.Value);
                auditmain.Add("EMP_PROS", "INCREMENT_AMT", "DOUBLE", "", "", "", txtIncrement.Value);
                auditmain.Add("EMP_PROS", "NEW_SALARY", "DOUBLE", "", "", "", txtNewSalary.Value);
            }
            auditmain.Add("EMP_PROS", "SECTION", "STRING", "", "", "", ddlSection.SelectedValue);
            auditmain.Add("EMP_PROS", "JOBGRADE", "STRING", "", "", "", ddlJobGrade.SelectedValue);
            auditmain.Add("EMP_PROS", "GRADE", "STRING", "", "", "", ddlAppraisalGrade.SelectedValue);
            auditmain.Add("EMP_PROS", "DIVISION", "STRING", "", "", "", ddlDivisionCode.SelectedValue);
            auditmain.Add("EMP_PROS", "SALTYPE", "STRING", "", "", "", ddlSalaryType.SelectedValue);
            auditmain.Add("EMP_PROS", "SALARY_SCALE", "STRING", "", "", "", ddlSalaryRange.SelectedValue);
            auditmain.Add("EMP_PROS", "PERCENTAMT", "STRING", "", "", "", txtSalaryTypePercent.Text.Trim());
            auditmain.Add("EMP_PROS", "REASONS", "STRING", "", "", "", txtReason.Text.Trim());
            auditmain.Add("EMP_PROS", "REMARKS", "STRING", "", "", "", txtRemark.Text.Trim());

            // The employee number is queued like any other field, but it comes from the empID
            // field rather than from a control.
            auditmain.Add("EMP_PROS", "EMP_NO", "STRING", "", "", "", empID);
            auditmain.Add("EMP_PROS", "IS_DELETE", "STRING", "", "", "", "0");
            // The twelve extra salary columns and the gross pay exist only when sEpayCusTORMENEX is
            // "1". The same flag controls them in HideWage and AuditTrailUpdate.
            if (sEpayCusTORMENEX == "1")
            {
                double num2;
                double.TryParse(txtHolidayEncashment.Value, out num2);
                double.TryParse(txtAnnualLeaveEncashment.Value, out num2);
                double.TryParse(txtAllow3.Value, out num2);
                double.TryParse(txtAllow4.Value, out num2);
                double.TryParse(txtAllow5.Value, out num2);
                double.TryParse(txtAllow6.Value, out num2);
                double.TryParse(txtAllow7.Value, out num2);
                double.TryParse(txtAllow8.Value, out num2);
                double.TryParse(txtAllow9.Value, out num2);
                double.TryParse(txtAllow10.Value, out num2);
                double.TryParse(txtAllow11.Value, out num2);
                double.TryParse(txtAllow12.Value, out num2);
                // As with the base salary, only txtGrossRate decides whether all thirteen extra
                // entries are queued. An empty or masked gross rate skips them all, even when the
                // allowance fields hold numbers.
                if (double.TryParse(txtGrossRate.Value, out num2))
                {
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY1", "DOUBLE", "", "", "", txtHolidayEncashment.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY2", "DOUBLE", "", "", "", txtAnnualLeaveEncashment.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY3", "DOUBLE", "", "", "", txtAllow3.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY4", "DOUBLE", "", "", "", txtAllow4.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY5", "DOUBLE", "", "", "", txtAllow5.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY6", "DOUBLE", "", "", "", txtAllow6.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY7", "DOUBLE", "", "", "", txtAllow7.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY8", "DOUBLE", "", "", "", txtAllow8.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY9", "DOUBLE", "", "", "", txtAllow9.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY10", "DOUBLE", "", "", "", txtAllow10.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY11", "DOUBLE", "", "", "", txtAllow11.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY12", "DOUBLE", "", "", "", txtAllow12.Value);
                    auditmain.Add("EMP_PROS", "GROSS_PAY", "DOUBLE", "", "", "", txtGrossRate.Value);
                }
            }

            // Generate is called once for the queued entries for this employee, period and cycle.
            // A second call adds a separate "Change hired date." entry marked INSERT, but only
            // when the hired-date box is checked. That second call passes userID, whereas the
            // first passes epayrollUserID.
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            if (inputGenerateHiredDate.Checked)
            {
                auditmain.Generate("EMP_PROS", "Change hired date", "", "YES", userID, DateTime.Now, empID, "INSERT", "Change hired date.", "", sPeriod, sCycle);
            }

            // The AUDIT object is not kept between calls. Each audit method creates a new one
            // every time it runs.
            auditmain = null;
        }

        /// <summary>
        /// Audits the EMPLOYEE row's organisational codes, keyed by EMP_NO with empID, using the
        /// same dropdowns as the progression form. It includes the classification code, which the
        /// EMP_PROS audits do not, and leaves out salaries, dates and the hired-date entry.
        /// </summary>
        private void AuditTrailUpdateEmployee()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("EMPLOYEE", "EMP_NO", "STRING", "EMP_NO", empID, "STRING", empID);
            auditmain.Add("EMPLOYEE", "JOB_GRADE_CODE", "STRING", "EMP_NO", empID, "STRING", ddlJobGrade.SelectedValue);
            auditmain.Add("EMPLOYEE", "COST_CENTRE_CODE", "STRING", "EMP_NO", empID, "STRING", ddlCostCenter.SelectedValue);
            auditmain.Add("EMPLOYEE", "DEPARTMENT_CODE", "STRING", "EMP_NO", empID, "STRING", ddlDepartment.SelectedValue);
            auditmain.Add("EMPLOYEE", "CATEGORY_CODE", "STRING", "EMP_NO", empID, "STRING", ddlCategory.SelectedValue);
            auditmain.Add("EMPLOYEE", "OCCUPATION_CODE", "STRING", "EMP_NO", empID, "STRING", ddlOccupation.SelectedValue);
            auditmain.Add("EMPLOYEE", "DIVISION_CODE", "STRING", "EMP_NO", empID, "STRING", ddlDivisionCode.SelectedValue);
            auditmain.Add("EMPLOYEE", "SECTION_CODE", "STRING", "EMP_NO", empID, "STRING", ddlSection.SelectedValue);
            auditmain.Add("EMPLOYEE", "COMPANYCODE", "STRING", "EMP_NO", empID, "STRING", ddlCompany.SelectedValue);
            auditmain.Add("EMPLOYEE", "GRADE", "STRING", "EMP_NO", empID, "STRING", ddlAppraisalGrade.SelectedValue);
            auditmain.Add("EMPLOYEE", "CLASSIFICATION_CODE", "STRING", "EMP_NO", empID, "STRING", ddlClassification.SelectedValue);


            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Audits an edit of the EMP_PROS record identified by carrierID, passing CAREERID and its
        /// value with each field. A date field is queued only when its text is non-empty, so a
        /// cleared date produces no entry at all rather than a blank one.
        /// </summary>
        private void AuditTrailUpdate()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("EMP_PROS", "CODE", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlProgressionCode.SelectedValue);
            // The effective and paid dates go through Convert.ToDateTime, which throws
            // FormatException for text that is not a date. They are logged in the default DateTime
            // string format. The two review dates below are logged exactly as typed.
            if (dtpIncreEffDate.Text != string.Empty)
            {
                auditmain.Add("EMP_PROS", "PROGRESSION_DATE", "STRING", "CAREERID", carrierID.ToString(), "STRING", Convert.ToDateTime(dtpIncreEffDate.Text).ToString());
            }
            if (dtpIncrePaidDate.Text != string.Empty)
            {
                auditmain.Add("EMP_PROS", "PAY_EFFECTIVE_DATE", "STRING", "CAREERID", carrierID.ToString(), "STRING", Convert.ToDateTime(dtpIncrePaidDate.Text).ToString());
            }
            auditmain.Add("EMP_PROS", "DEPARTMENT", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlDepartment.SelectedValue);
            auditmain.Add("EMP_PROS", "CATEGORY", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlCategory.SelectedValue);
            auditmain.Add("EMP_PROS", "OCCUPATION", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlOccupation.SelectedValue);
            auditmain.Add("EMP_PROS", "COST_CENTRE", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlCostCenter.SelectedValue);
            auditmain.Add("EMP_PROS", "COMPANYCODE", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlCompany.SelectedValue);
            if (dtpIncreRevDate.Text != string.Empty)
            {
                auditmain.Add("EMP_PROS", "INCRE_REVIEW_DATE", "STRING", "CAREERID", carrierID.ToString(), "STRING", Convert.ToString(dtpIncreRevDate.Text).ToString());
            }
            if (dtpTransferPromotionRev.Text != string.Empty)
            {
                auditmain.Add("EMP_PROS", "NEXT_INCR_DATE", "STRING", "CAREERID", carrierID.ToString(), "STRING", Convert.ToString(dtpTransferPromotionRev.Text).ToString());
            }
            double num;
            double.TryParse(txtOldSalary.Value, out num);
            double.TryParse(txtIncrement.Value, out num);
            if (double.TryParse(txtNewSalary.Value, out num))
            {
                auditmain.Add("EMP_PROS", "OLD_SALARY", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtOldSalary.Value);
                auditmain.Add("EMP_PROS", "INCREMENT_AMT", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtIncrement.Value);
                auditmain.Add("EMP_PROS", "NEW_SALARY", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtNewSalary.Value);
            }
            auditmain.Add("EMP_PROS", "SECTION", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlSection.SelectedValue);
            auditmain.Add("EMP_PROS", "JOBGRADE", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlJobGrade.SelectedValue);
            auditmain.Add("EMP_PROS", "GRADE", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlAppraisalGrade.SelectedValue);
            auditmain.Add("EMP_PROS", "DIVISION", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlDivisionCode.SelectedValue);
            auditmain.Add("EMP_PROS", "SALTYPE", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlSalaryType.SelectedValue);
            auditmain.Add("EMP_PROS", "SALARY_SCALE", "STRING", "CAREERID", carrierID.ToString(), "STRING", ddlSalaryRange.SelectedValue);
            auditmain.Add("EMP_PROS", "PERCENTAMT", "STRING", "CAREERID", carrierID.ToString(), "STRING", txtSalaryTypePercent.Text.Trim());
            auditmain.Add("EMP_PROS", "REASONS", "STRING", "CAREERID", carrierID.ToString(), "STRING", txtReason.Text.Trim());
            auditmain.Add("EMP_PROS", "REMARKS", "STRING", "CAREERID", carrierID.ToString(), "STRING", txtRemark.Text.Trim());
            // Unlike the insert audit, no IS_DELETE entry is queued here.
            auditmain.Add("EMP_PROS", "EMP_NO", "STRING", "CAREERID", carrierID.ToString(), "STRING", empID);
            if (sEpayCusTORMENEX == "1")
            {
                double num2;
                double.TryParse(txtHolidayEncashment.Value, out num2);
                double.TryParse(txtAnnualLeaveEncashment.Value, out num2);
                double.TryParse(txtAllow3.Value, out num2);
                double.TryParse(txtAllow4.Value, out num2);
                double.TryParse(txtAllow5.Value, out num2);
                double.TryParse(txtAllow6.Value, out num2);
                double.TryParse(txtAllow7.Value, out num2);
                double.TryParse(txtAllow8.Value, out num2);
                double.TryParse(txtAllow9.Value, out num2);
                double.TryParse(txtAllow10.Value, out num2);
                double.TryParse(txtAllow11.Value, out num2);
                double.TryParse(txtAllow12.Value, out num2);
                if (double.TryParse(txtGrossRate.Value, out num2))
                {
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY1", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtHolidayEncashment.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY2", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAnnualLeaveEncashment.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY3", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow3.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY4", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow4.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY5", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow5.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY6", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow6.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY7", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow7.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY8", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow8.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY9", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow9.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY10", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow10.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY11", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow11.Value);
                    auditmain.Add("EMP_PROS", "EXTRA_SALARY12", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtAllow12.Value);
                    auditmain.Add("EMP_PROS", "GROSS_PAY", "DOUBLE", "CAREERID", carrierID.ToString(), "STRING", txtGrossRate.Value);
                }
            }

            // Uses the same two Generate calls as the insert audit, but the hired-date entry is
            // marked UPDATE instead of INSERT.
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            if (inputGenerateHiredDate.Checked)
            {
                auditmain.Generate("EMP_PROS", "Change hired date", "", "YES", userID, DateTime.Now, empID, "UPDATE", "Change hired date.", "", sPeriod, sCycle);
            }

            auditmain = null;
        }

        /// <summary>
        /// Writes a single DELETE entry and queues nothing with Add. The description puts the
        /// trimmed progression code and effective-date text, comma separated, in parentheses after
        /// EMP_NO, and the selected code is passed again on its own. Both values are read from the
        /// form, so it must still show the deleted record when this runs.
        /// </summary>
        private void AuditTrailDelete()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("EMP_PROS", "EMP_NO (" + ddlProgressionCode.SelectedValue.Trim() + "," + dtpIncreEffDate.Text.Trim() + ")", empID, "", epayrollUserID, DateTime.Now, empID, "DELETE", "DELETE-EMS CAREER", ddlProgressionCode.SelectedValue, sPeriod, sCycle);
            auditmain = null;
        }
        /// <summary>
        /// Decides from the session token whether wage figures are masked for this employee and
        /// records the result in the isHideWage hidden value. Mode "Y" masks for everyone. Mode "Q"
        /// masks only when empid is among the EMP_NO values returned by the token's WQUERY filter.
        /// Any other mode masks nothing. A masked page also disables New, Save, Delete and Cancel.
        /// </summary>
        private void IsHideWage(string empid)
        {
            sHideWage = ((EPayrollToken)(this.Session["EPayrollToken"])).SIsWageHIde;
            WQuery = ((EPayrollToken)(this.Session["EPayrollToken"])).WQUERY;
            // The value is cleared first so that a "Y" from an earlier postback does not carry
            // over to a different employee.
            isHideWage.Value = "";
            if (sHideWage == "Y")
            {
                HideWage();
                isHideWage.Value = "Y";
            }
            if (sHideWage == "Q")
            {
                Dictionary<string, Object> prams = new Dictionary<string, Object>();
                // WQuery is appended to the SQL as-is. It must therefore be empty or begin with a
                // connective such as AND to extend the EMP_NO<>'' condition.
                string selectSQL = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''" + WQuery;
                if (DbConn.OpenTable(selectSQL, "dtWQuery", prams))
                {
                    DataTable dt = DbConn.dbDataSet.Tables["dtWQuery"];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string emp = dt.Rows[i]["EMP_NO"].ToString();
                        // Stored employee numbers are trimmed before the comparison but empid is
                        // not, so the caller must pass a trimmed ID.
                        if (empid == emp.Trim())
                        {
                            HideWage();
                            isHideWage.Value = "Y";
                            break;
                        }
                    }

                }
            }
            if (isHideWage.Value == "Y")
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
            }
        }
        /// <summary>
        /// Overwrites the wage inputs with ten asterisks and each grid row's salary labels with
        /// eight. Only rows already in gvEmpUpdateCareer are masked, so rows bound after this call
        /// show their own values. The extra salary inputs, the gross-pay variant and the total are
        /// masked only under the sEpayCusTORMENEX "1" flag.
        /// </summary>
        private void HideWage()
        {
            txtNewSalary.Value = "**********";
            txtOldSalary.Value = "**********";
            txtIncrement.Value = "**********";
            textAIncrementAmount.Value = "**********";
            textAIncrePercent.Value = "**********";
            textMVCAccumAmount.Value = "**********";
            textMVCAccumPercent.Value = "**********";
            textMvcIncrementAmount.Value = "**********";
            textMVCIncrePercent.Value = "**********";
            txtGrossRate.Value = "**********";
            if (sEpayCusTORMENEX == "1")
            {
                txtHolidayEncashment.Value = "**********";
                txtAnnualLeaveEncashment.Value = "**********";
                txtAllow3.Value = "**********";
                txtAllow4.Value = "**********";
                txtAllow5.Value = "**********";
                txtAllow6.Value = "**********";
                txtAllow7.Value = "**********";
                txtAllow8.Value = "**********";
                txtAllow9.Value = "**********";
                txtAllow10.Value = "**********";
                txtAllow11.Value = "**********";
                txtAllow12.Value = "**********";
                txtGrossRate.Value = "**********";
                txtNewSalaryGr.Value = "**********";
                txtTotal.Value = "**********";
            }

            // Each row template must contain the four labels named here. FindControl returns null
            // for a missing label, and the assignment then throws.
            if (gvEmpUpdateCareer.Rows.Count > 0)
            {
                for (int i = 0; i < gvEmpUpdateCareer.Rows.Count; i++)
                {
                    ((Label)gvEmpUpdateCareer.Rows[i].FindControl("lblNewSalary")).Text = "********";
                    ((Label)gvEmpUpdateCareer.Rows[i].FindControl("lblIncrementAmt")).Text = "********";
                    ((Label)gvEmpUpdateCareer.Rows[i].FindControl("lblOldSalary")).Text = "********";
                    ((Label)gvEmpUpdateCareer.Rows[i].FindControl("lblGrossRate")).Text = "********";
                }
            }
        }

        private void HideSelectColumn()
        {
            if (gvEmpUpdateCareer.Columns.Count > 0)
                gvEmpUpdateCareer.Columns[0].Visible = false;
            else
            {
                gvEmpUpdateCareer.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow gvr in gvEmpUpdateCareer.Rows)
                {
                    gvr.Cells[0].Visible = false;
                }
            }
        }
        /// <summary>
        /// Looks up the pay group for the empID field through adtEmp, which fills sPaygroup by
        /// reference. The result is shown on the page and kept in Session["paygroup"]. On failure
        /// the error is shown, the connection is closed and the label and session are left
        /// unchanged. The calling handlers carry on after it returns.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                base.CloseDB();
                return;
            }
            lblEmpPayGroup.Text = sPaygroup;
            Session["paygroup"] = sPaygroup;
        }

        /// <summary>
        /// Sets up employee selection in one of two modes, chosen by sShowDropdownList. With "F",
        /// the dropdowns are hidden and the employee comes from dtTemp through the search text
        /// boxes. dtTemp, the current index and the total count are kept in ViewState. Otherwise
        /// both dropdowns are filled, and Session["empID"] is kept pointing at an employee that
        /// exists in the ID list.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;
                WebControl wc = new WebControl();
                wc.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, sYear);
                if (DbConn != null && DbConn.dbDataSet.Tables["dtTemp"] != null)
                {
                    dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                    DataView dv = new DataView(dtTemp);
                    dv.Sort = "EMP_NO";

                    // ToTable materialises the sorted view, so the lookups below and
                    // dtTemp.Rows[0] follow EMP_NO order.
                    dtTemp = dv.ToTable();

                }
                if (dtTemp.Rows.Count > 0)
                {
                    // An ID kept in session from an earlier selection takes priority over the
                    // first employee in the table.
                    if (Session["empIDSelected"] != null)
                    {
                        empID = (string)Session["empIDSelected"];
                    }
                    else
                    {
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                    }

                    // Each hidden dropdown holds just the chosen ID as both text and value, so
                    // SelectedValue on either one returns that ID.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;
                    this.ViewState["dtTemp"] = dtTemp;
                    DataView dv = new DataView(dtTemp);
                    dv.RowFilter = "EMP_NO='" + empID.Trim() + "'";
                    // When the chosen ID has no row in dtTemp, the first row is used instead.
                    // SRNO, and so intCurIndex, is read only when a match exists.
                    if (dv == null || dv.Count == 0)
                    {
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                        empName = dtTemp.Rows[0]["EMP_NAME"].ToString().Trim();
                    }
                    else
                    {
                        intCurIndex = dv[0]["SRNO"].ToInt();
                        empName = dv[0]["EMP_NAME"].ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(empName))
                    {

                        txtEmployeeSearchName.Text = empName;
                    }
                    this.ViewState["intCurIndex"] = intCurIndex;
                    intTotalcount = dtTemp.Rows.Count;
                    this.ViewState["intTotalcount"] = intTotalcount;
                }

            }
            else
            {
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;
                WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, FromDate, ToDate, true, sYear);
                WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, sYear);
                // An empty ID list clears the stored employee. Otherwise an existing session value
                // is kept only if the loop below finds it in the list.
                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
                {
                    if (Session["empID"] == null)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = null;
                }

                if (Session["empID"] != null)
                {
                    bool found = false;
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        // ListItem.ToString returns the item's text, so this compares the
                        // displayed ID, trimmed on both sides.
                        if (ddlEmployeeID.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    // When the list was empty, this stores the empty SelectedValue.
                    // Session["empID"] therefore ends as an empty string rather than null.
                    Session["empID"] = ddlEmployeeID.SelectedValue;
                }
            }
        }
        /// <summary>
        /// Reloads the page for the employee picked by ID, all within one open and close of the
        /// database. Clearing the command argument ends any add in progress, which UserAccess
        /// recognises as "AddNew". The name dropdown is then moved to the same value so the two
        /// lists agree.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            btnNew.CommandArgument = "";
            empID = ddlEmployeeID.SelectedValue;

            ProgressionGVDataBind(empID);
            ddlEmployeeName.SelectedValue = empID;
            getEmpPayGroup(empID);
            SetDirtyOff();
            MoveButtonDisable();
            base.CloseDB();
        }

        /// <summary>
        /// Handles a pick in the name list. Its selected value is copied into empName and then set
        /// as the ID list's selection, so both lists must use the same values. The grid and pay
        /// group are loaded for the empID field as it stands when the handler runs.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            btnNew.CommandArgument = "";
            empName = ddlEmployeeName.SelectedValue;
            ProgressionGVDataBind(empID);
            ddlEmployeeID.SelectedValue = empName;
            getEmpPayGroup(empID);
            SetDirtyOff();
            MoveButtonDisable();
            base.CloseDB();
        }

        /// <summary>
        /// Fills each lookup dropdown from the code table by its category code, keeping only active
        /// entries. It then inserts an empty first item in each list so a field can be left unset,
        /// and the audit methods record that empty selection as "". ddlSalaryType is not filled
        /// here but still gets a blank first item. ddlCompany gets its blank item inside
        /// CompanyDataBindByCountry.
        /// </summary>
        private void CareerDataBinding()
        {
            WebControl.FillDropDownList(DbConn, ddlProgressionCode, "Code", "Code", "Desc", "Category", "PRO", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlDepartment, "Code", "Code", "Desc", "Category", "DEP", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlCategory, "Code", "Code", "Desc", "Category", "CAT", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlOccupation, "Code", "Code", "Desc", "Category", "OCU", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlCostCenter, "Code", "Code", "Desc", "Category", "CST", "IsActive", "1", true);

            CompanyDataBindByCountry();


            WebControl.FillDropDownList(DbConn, ddlSection, "Code", "Code", "Desc", "Category", "SEC", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlJobGrade, "Code", "Code", "Desc", "Category", "JOB", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlAppraisalGrade, "Code", "Code", "Desc", "Category", "OVL", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlDivisionCode, "Code", "Code", "Desc", "Category", "DIV", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlSalaryRange, "Code", "Code", "Desc", "Category", "SAL", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlClassification, "Code", "Code", "Desc", "Category", "CLS", "IsActive", "1", true);
            ddlProgressionCode.Items.Insert(0, new ListItem("", ""));
            ddlDepartment.Items.Insert(0, new ListItem("", ""));
            ddlCategory.Items.Insert(0, new ListItem("", ""));
            ddlOccupation.Items.Insert(0, new ListItem("", ""));
            ddlCostCenter.Items.Insert(0, new ListItem("", ""));
            ddlSection.Items.Insert(0, new ListItem("", ""));
            ddlJobGrade.Items.Insert(0, new ListItem("", ""));
            ddlAppraisalGrade.Items.Insert(0, new ListItem("", ""));
            ddlDivisionCode.Items.Insert(0, new ListItem("", ""));
            ddlClassification.Items.Insert(0, new ListItem("", ""));

            ddlSalaryRange.Items.Insert(0, new ListItem("", ""));
            ddlSalaryType.Items.Insert(0, new ListItem("", ""));


        }

        /// <summary>
        /// Loads the companies for the session token's country into stblComp, binds them to
        /// ddlCompany and removes the "ALL" entry. Unless sShowAllCompany is "1", the item matching
        /// an empty string is removed as well. A blank item is then inserted at the top, so the
        /// list starts with an empty choice. A failed lookup reports the error, closes the database
        /// and returns before that blank item is added.
        /// </summary>
        protected void CompanyDataBindByCountry()
        {
            country = (Session["EPayrollToken"] as EPayrollToken).Country;

            if (!adtComp.GetCompanyByCountry(ref DbConn, "stblComp", country))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                base.CloseDB();
                return;
            }

            // A missing or empty stblComp leaves ddlCompany unfilled, but the blank item is still
            // inserted below.
            if (DbConn.dbDataSet.Tables["stblComp"] != null && DbConn.dbDataSet.Tables["stblComp"].Rows.Count > 0)
            {
                WebControl.FillDropDownList(DbConn.dbDataSet.Tables["stblComp"], ddlCompany, "COMPANYCODE", "COMPANYNAME");
                ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("ALL"));
                if (sShowAllCompany != "1")
                {
                    ddlCompany.Items.Remove("");
                    ddlCompany.DataBind();
                }
                else
                {
                    ddlCompany.DataBind();
                }
            }

            ddlCompany.Items.Insert(0, new ListItem("", ""));
        }
    }
}
