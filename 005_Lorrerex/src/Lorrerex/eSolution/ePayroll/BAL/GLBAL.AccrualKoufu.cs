/*
 * Turns payroll transaction rows into journal lines and fills the columns that each journal export
 * layout needs. The insertPrv* methods replace an employee's source rows in a shared transaction
 * table with derived provision rows. insertPrvSDFAccrual reads the PRVAWS and PRVVARBONU rows that
 * insertPrvSalaryAccrual writes, so it must run after it. Each render* method sets one or a few
 * columns on a single journal row from the employee row, a GL object, header rows, lookup tables
 * and class-level lists. Some render* methods read columns set by others, so their call order
 * matters. The table-wide helpers add employer CPF rows, drop rows, and turn debit and credit into
 * signed or split amounts.
 */
using System;
using System.Collections.Generic;
using System.Data;
#region "* System Namespaces *"
using System.Linq;
#endregion
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using Lorrerex.eSolution.ePayroll.BAL;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.Class;
    using Lorrerex.PayrollCore;
    using Lorrerex.Misc;
    using DAL;
    using FlexCel.Report;
    using Renci.SshNet;
    using DataAccess;
    using Amazon.S3;
    using Amazon.S3.Model;
    using System.Web;
    using Renci.SshNet.Common;
    using System.Data.SqlClient;
    using EpayrollServiceLibrary;

    public partial class GLBAL : BaseBAL, IGLBAL
    {
        /// <summary>
        /// Replaces the employee's first BASIC row with four provision rows and then removes it, so
        /// a second call for the same employee finds nothing and adds nothing. cpferPercent is
        /// multiplied directly, so it must be a fraction such as 0.17, not 17. Example: BASIC 3000
        /// gives PRVAWS 250.00 and, at 0.17, PRVAWSCPFER 42.50.
        /// </summary>
        private void insertPrvSalaryAccrual(ref DataTable dtTransaction, DataRow drEmployee, Period period, decimal cpferPercent)
        {
            // Only drs[0] is used; any further BASIC rows for the same employee stay in the table
            // unchanged.
            DataRow[] drs = dtTransaction.Select("PAYCODE = 'BASIC' and EMPCODE ='" + drEmployee["EMP_CODE"].ToString().Trim() + "'");
            if (drs.Length > 0)
            {
                DataRow drNew = dtTransaction.NewRow();
                drNew["EMPCODE"] = drs[0]["EMPCODE"].ToString().Trim();
                drNew["PAYCODE"] = "PRVAWS";
                // A twelfth of the basic amount, rounded to 2 places with the default banker's
                // rounding.
                drNew["AMT_EE"] = Math.Round(Convert.ToDecimal(drs[0]["AMT_EE"].ToString()) / 12, 2);
                drNew["AMT_ER"] = 0;
                drNew["TRIAL_RUN"] = drs[0]["TRIAL_RUN"].ToString().Trim();
                drNew["SELECT"] = drs[0]["SELECT"].ToString().Trim();
                drNew["COMPANY"] = drs[0]["COMPANY"].ToString().Trim();
                drNew["DEPARTMENT"] = drs[0]["DEPARTMENT"].ToString().Trim();

                // CATEGORY and CYCLE are copied only when the table has those columns, because not
                // every transaction table carries them.
                if (dtTransaction.Columns.Contains("CATEGORY")) drNew["CATEGORY"] = drs[0]["CATEGORY"].ToString().Trim();
                if (dtTransaction.Columns.Contains("CYCLE")) drNew["CYCLE"] = drs[0]["CYCLE"].ToString().Trim();

                dtTransaction.Rows.Add(drNew);

                DataRow drNew2 = dtTransaction.NewRow();
                drNew2["EMPCODE"] = drs[0]["EMPCODE"].ToString().Trim();
                drNew2["PAYCODE"] = "PRVAWSCPFER";
                // Reads the amount already rounded into drNew, so the CPF figure is based on the
                // rounded PRVAWS value.
                drNew2["AMT_EE"] = Math.Round(Convert.ToDecimal(drNew["AMT_EE"].ToString()) * cpferPercent, 2);
                drNew2["AMT_ER"] = 0;
                drNew2["TRIAL_RUN"] = drs[0]["TRIAL_RUN"].ToString().Trim();
                drNew2["SELECT"] = drs[0]["SELECT"].ToString().Trim();
                drNew2["COMPANY"] = drs[0]["COMPANY"].ToString().Trim();
                drNew2["DEPARTMENT"] = drs[0]["DEPARTMENT"].ToString().Trim();

                if (dtTransaction.Columns.Contains("CATEGORY")) drNew2["CATEGORY"] = drs[0]["CATEGORY"].ToString().Trim();
                if (dtTransaction.Columns.Contains("CYCLE")) drNew2["CYCLE"] = drs[0]["CYCLE"].ToString().Trim();

                dtTransaction.Rows.Add(drNew2);


                DataRow drNew3 = dtTransaction.NewRow();
                drNew3["EMPCODE"] = drs[0]["EMPCODE"].ToString().Trim();
                drNew3["PAYCODE"] = "PRVVARBONU";
                // Same monthly twelfth as PRVAWS, scaled by vbFactor before rounding.
                drNew3["AMT_EE"] = Math.Round(Convert.ToDecimal(drs[0]["AMT_EE"].ToString()) / 12 * vbFactor, 2);
                drNew3["AMT_ER"] = 0;
                drNew3["TRIAL_RUN"] = drs[0]["TRIAL_RUN"].ToString().Trim();
                drNew3["SELECT"] = drs[0]["SELECT"].ToString().Trim();
                drNew3["COMPANY"] = drs[0]["COMPANY"].ToString().Trim();
                drNew3["DEPARTMENT"] = drs[0]["DEPARTMENT"].ToString().Trim();

                if (dtTransaction.Columns.Contains("CATEGORY")) drNew3["CATEGORY"] = drs[0]["CATEGORY"].ToString().Trim();
                if (dtTransaction.Columns.Contains("CYCLE")) drNew3["CYCLE"] = drs[0]["CYCLE"].ToString().Trim();

                dtTransaction.Rows.Add(drNew3);

                DataRow drNew4 = dtTransaction.NewRow();
                drNew4["EMPCODE"] = drs[0]["EMPCODE"].ToString().Trim();
                drNew4["PAYCODE"] = "PRVVARBONUCPFER";
                drNew4["AMT_EE"] = Math.Round(Convert.ToDecimal(drNew3["AMT_EE"].ToString()) * cpferPercent, 2);
                drNew4["AMT_ER"] = 0;
                drNew4["TRIAL_RUN"] = drs[0]["TRIAL_RUN"].ToString().Trim();
                drNew4["SELECT"] = drs[0]["SELECT"].ToString().Trim();
                drNew4["COMPANY"] = drs[0]["COMPANY"].ToString().Trim();
                drNew4["DEPARTMENT"] = drs[0]["DEPARTMENT"].ToString().Trim();

                if (dtTransaction.Columns.Contains("CATEGORY")) drNew4["CATEGORY"] = drs[0]["CATEGORY"].ToString().Trim();
                if (dtTransaction.Columns.Contains("CYCLE")) drNew4["CYCLE"] = drs[0]["CYCLE"].ToString().Trim();

                dtTransaction.Rows.Add(drNew4);

                // Removing the source row last keeps drs[0] readable for all four copies above.
                dtTransaction.Rows.Remove(drs[0]);
            }
        }
        /// <summary>
        /// Builds a leave provision from LEAVE_BASIC and ANNU. Example: basic 2600, cpferPercent
        /// 0.17, ANNU 5 gives (2600 + 442) × 12 / 260 × 5 = 702.00 for PRVLV, and 702 × 0.17 =
        /// 119.34 for PRVLVCPFER. cpferPercent must be a fraction here as well.
        /// </summary>
        private void insertPrvLvAccrual(ref DataTable dtTransaction, DataRow drEmployee, Period period, decimal cpferPercent)
        {
            DataRow[] drs = dtTransaction.Select("PAYCODE = 'LEAVE_BASIC' and EMPCODE ='" + drEmployee["EMP_CODE"].ToString().Trim() + "'"); ;
            if (drs.Length > 0)
            {
                decimal basic = Convert.ToDecimal(drs[0]["AMT_EE"].ToString());

                DataRow[] drsAnnu = dtTransaction.Select("PAYCODE = 'ANNU' and EMPCODE ='" + drEmployee["EMP_CODE"].ToString().Trim() + "'"); ;
                // When there is no ANNU row, no provision is added, but LEAVE_BASIC is still
                // removed below.
                if (drsAnnu.Length > 0)
                {
                    decimal annu = Convert.ToDecimal(drsAnnu[0]["AMT_EE"].ToString());
                    DataRow drNew = dtTransaction.NewRow();
                    drNew["EMPCODE"] = drsAnnu[0]["EMPCODE"].ToString().Trim();
                    drNew["PAYCODE"] = "PRVLV";
                    drNew["AMT_EE"] = Math.Round((basic + basic * cpferPercent) * 12 / 260 * annu, 2);
                    drNew["AMT_ER"] = 0;
                    drNew["TRIAL_RUN"] = drsAnnu[0]["TRIAL_RUN"].ToString().Trim();
                    drNew["SELECT"] = drsAnnu[0]["SELECT"].ToString().Trim();
                    drNew["COMPANY"] = drsAnnu[0]["COMPANY"].ToString().Trim();
                    drNew["DEPARTMENT"] = drsAnnu[0]["DEPARTMENT"].ToString().Trim();

                    if (dtTransaction.Columns.Contains("CATEGORY")) drNew["CATEGORY"] = drsAnnu[0]["CATEGORY"].ToString().Trim();
                    if (dtTransaction.Columns.Contains("CYCLE")) drNew["CYCLE"] = drsAnnu[0]["CYCLE"].ToString().Trim();

                    dtTransaction.Rows.Add(drNew);

                    DataRow drNew2 = dtTransaction.NewRow();
                    drNew2["EMPCODE"] = drsAnnu[0]["EMPCODE"].ToString().Trim();
                    drNew2["PAYCODE"] = "PRVLVCPFER";
                    // This amount is not rounded, unlike every other amount in this method.
                    drNew2["AMT_EE"] = (Convert.ToDecimal(drNew["AMT_EE"].ToString().Trim()) * cpferPercent);
                    drNew2["AMT_ER"] = 0;
                    drNew2["TRIAL_RUN"] = drsAnnu[0]["TRIAL_RUN"].ToString().Trim();
                    drNew2["SELECT"] = drsAnnu[0]["SELECT"].ToString().Trim();
                    drNew2["COMPANY"] = drsAnnu[0]["COMPANY"].ToString().Trim();
                    drNew2["DEPARTMENT"] = drsAnnu[0]["DEPARTMENT"].ToString().Trim();

                    if (dtTransaction.Columns.Contains("CATEGORY")) drNew2["CATEGORY"] = drsAnnu[0]["CATEGORY"].ToString().Trim();
                    if (dtTransaction.Columns.Contains("CYCLE")) drNew2["CYCLE"] = drsAnnu[0]["CYCLE"].ToString().Trim();

                    dtTransaction.Rows.Add(drNew2);


                    dtTransaction.Rows.Remove(drsAnnu[0]);
                }

                // The employee's first LEAVE_BASIC row is removed whether or not an ANNU row was
                // found.
                dtTransaction.Rows.Remove(drs[0]);
                
            }
        }

        /// <summary>
        /// Must run after insertPrvSalaryAccrual, because it reads the PRVAWS and PRVVARBONU rows
        /// that method adds. The rows it sums are kept, and a PRVSDF row is added.
        /// </summary>
        private void insertPrvSDFAccrual(ref DataTable dtTransaction, DataRow drEmployee, Period period, decimal cpferPercent)
        {
            DataRow[] drs = dtTransaction.Select("PAYCODE in ('PRVAWS','PRVVARBONU') and EMPCODE ='" + drEmployee["EMP_CODE"].ToString().Trim() + "'");
            if (drs.Length > 0)
            {
                decimal salary = 0;
                decimal sdf = 0;
                foreach (DataRow dr1 in drs)
                {
                    // Each pass adds to salary, so the amount used is the total of the matching
                    // rows.
                    salary += Convert.ToDecimal(dr1["AMT_EE"].ToString());
                }
                // A zero total adds no row. A negative total is not caught by this check and goes
                // on to the calculation.
                if (salary == 0) return;
                if (salary > SDF_MAX_SALARY)
                {
                    salary = SDF_MAX_SALARY;
                }
                // SDF_PERCENT is a whole percent, so it is divided by 100. Example: a total of 500
                // and an SDF_PERCENT of 0.25 give 500 × 0.0025 = 1.25. A total above
                // SDF_MAX_SALARY is first cut down to that cap.
                sdf = salary * (SDF_PERCENT / 100);

                DataRow drNew = dtTransaction.NewRow();
                drNew["EMPCODE"] = drs[0]["EMPCODE"].ToString().Trim();
                drNew["PAYCODE"] = "PRVSDF";
                drNew["AMT_EE"] = Math.Round(sdf, 2);
                drNew["AMT_ER"] = 0;
                drNew["TRIAL_RUN"] = drs[0]["TRIAL_RUN"].ToString().Trim();
                drNew["SELECT"] = drs[0]["SELECT"].ToString().Trim();
                drNew["COMPANY"] = drs[0]["COMPANY"].ToString().Trim();
                drNew["DEPARTMENT"] = drs[0]["DEPARTMENT"].ToString().Trim();

                if (dtTransaction.Columns.Contains("CATEGORY")) drNew["CATEGORY"] = drs[0]["CATEGORY"].ToString().Trim();
                if (dtTransaction.Columns.Contains("CYCLE")) drNew["CYCLE"] = drs[0]["CYCLE"].ToString().Trim();

                dtTransaction.Rows.Add(drNew);
            }
        }

        /// <summary>
        /// DOCUMENT_NO starts empty and stays empty when the employee's company has no entry in the
        /// map-code table.
        /// </summary>
        private void renderKOUFUDocumentNo(ref DataRow dr, Period period, DataRow drEmployee)
        {
            dr["DOCUMENT_NO"] = "";
            DataRow[] drs = dtKoufuCompanyMapcodeTable.Select("Code = '" + drEmployee["COMPANY"].ToString().Trim() + "'");
            if (drs.Length > 0)
            {
                // Replaces the "-MM-" token with the two-digit month of the period end. For
                // example, "JV-MM-PAY" with a March end date becomes "JV-03-PAY".
                string mapcode = drs[0]["MAPCODE"].ToString().Replace("-MM-", "-" + period.EndDate.ToString("MM").Trim() + "-").Trim();
                dr["DOCUMENT_NO"] = mapcode;
            }
        }
        /// <summary>
        /// The row becomes "Customer" only when both the company check and the customer-list check
        /// pass. Every other row becomes "G/L Account". The account number, name and outlet
        /// renderers read this value, so this method must run before them.
        /// </summary>
        private void renderKOUFUAccountType(ref DataRow dr)
        {
            if (dr["COMPANY"].ToString().Trim().Contain("KOUFU"))
            {
                if (koufuCustomerList.Contain(dr["EMPCODE"].ToString().Trim()))
                {
                    dr["ACCOUNT_TYPE"] = "Customer";
                    return;
                }
            }
            dr["ACCOUNT_TYPE"] = "G/L Account";
        }

        private void renderKOUFUAccountNo(ref DataRow dr)
        {
            // Customer rows whose paycode is in KoufuCustomerAllowCodeList keep whatever
            // ACCOUNT_NO they already had. Every other row takes its GlCode.
            if (dr["ACCOUNT_TYPE"].ToString().Trim() == "Customer")
            {

                if (KoufuCustomerAllowCodeList.Contains(dr["PAYCODE"].ToString().Trim()))
                {
                    return;
                }
            }
            dr["ACCOUNT_NO"] = dr["GlCode"].ToString().Trim();
        }

        private void renderKOUFUAccountName(ref DataRow dr, DataRow drEmployee)
        {
            if (dr["ACCOUNT_TYPE"].ToString().Trim() == "Customer")
            {
                if (KoufuCustomerAllowCodeList.Contains(dr["PAYCODE"].ToString().Trim()))
                {
                    // For allowed customer paycodes, the name is the employee number and name
                    // joined by a space.
                    dr["ACCOUNT_NAME"] = drEmployee["EMP_NO"].ToString().Trim() + " " + drEmployee["EMP_NAME"].ToString().Trim();
                    return;
                }
            }
            dr["ACCOUNT_NAME"] = dr["GLCodeDesc"].ToString().Trim();
        }

        private void renderKOUFUOriginalOutlet(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            // The GL object's custom map code wins when it is set. Otherwise the employee's
            // department map code is used. renderKOUFUOutlet reads this column, so this method
            // must run first.
            dr["ORIGINAL_OUTLET"] = string.IsNullOrEmpty(glObj.CUSTOM_MAPCODE) ? drEmployee["DEPARTMENT_MAPCODE"].ToString().Trim() : glObj.CUSTOM_MAPCODE;

        }
        private void renderKOUFUOutlet(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            // Starts from ORIGINAL_OUTLET. Every branch that finds no override returns with that
            // value in place.
            dr["OUTLET"] = dr["ORIGINAL_OUTLET"].ToString().Trim();
            if (dr["ACCOUNT_TYPE"].ToString().Trim() == "Customer")
            {
                if (KoufuCustomerAllowCodeList.Contains(dr["PAYCODE"].ToString().Trim()) && dr["COMPANY"].ToString().Trim() == "KOUFUPL")
                {
                    dr["OUTLET"] = "0012";
                    return;
                }
                else if (dr["PAYCODE"].ToString() == "DORMITOR" || dr["PAYCODE"].ToString() == "DORMREF")
                {
                    dr["OUTLET"] = "9999";
                    return;
                }
                else
                {
                    return;
                }
            }
            else
            {
                string sql1 = "COMPANY = '" + drEmployee["COMPANY"].ToString().Trim() + "' AND GL_CODE = '" + dr["GlCode"].ToString().Trim() + "'";
                DataRow[] drs1 = dtOutletCodeTable.Select(sql1);
                if (drs1.Length > 0)
                {
                    dr["OUTLET"] = drs1[0]["OUTLET"].ToString().Trim();
                    return;
                }
                else
                {
                    string sql2 = "COMPANY = '" + drEmployee["COMPANY"].ToString().Trim() + "' AND GL_CODE = 'ALL' ";
                    DataRow[] drs2 = dtOutletCodeTable.Select(sql2);
                    if (drs2.Length > 0)
                    {
                        dr["OUTLET"] = drs2[0]["OUTLET"].ToString().Trim();
                        return;
                    }
                    else
                    {
                        string sql3 = "COMPANY = 'ALL' AND GL_CODE = '" + dr["GlCode"].ToString().Trim() + "' ";
                        DataRow[] drs3 = dtOutletCodeTable.Select(sql3);
                        if (drs3.Length > 0)
                        {
                            dr["OUTLET"] = drs3[0]["OUTLET"].ToString().Trim();
                            return;
                        }
                        else
                        {
                            return;
                        }
                    }

                }

            }
        }

        private void renderKOUFUActivity(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            // GL codes in glCodeListForEmptyActivity always get an empty ACTIVITY. Other rows
            // prefer CUSTOM_MAPCODE2 over the employee's cost centre map code.
            if (glCodeListForEmptyActivity.Contain(dr["GLCode"].ToString().Trim()))
            {
                dr["ACTIVITY"] = "";
                return;
            }
            dr["ACTIVITY"] = string.IsNullOrEmpty(glObj.CUSTOM_MAPCODE2) ? drEmployee["COST_CENTER_MAPCODE"].ToString().Trim() : glObj.CUSTOM_MAPCODE2;
        }
        private void renderKOUFUDescription(ref DataRow dr, DataRow drEmployee)
        {
            dr["DESCRIPTION"] = dr["LineDesc"].ToString().Trim();
            // For allowed customer paycodes the employee name is appended, so a line such as
            // "Meal" becomes "Meal - <name>".
            if (KoufuCustomerAllowCodeList.Contains(dr["PAYCODE"].ToString().Trim()))
            {
                dr["DESCRIPTION"] = dr["DESCRIPTION"].ToString().Trim() + " - " + drEmployee["EMP_NAME"].ToString().Trim();
            }
        }

        private void renderUCTCompanyMapcode(ref DataRow dr, DataRow drEmployee)
        {
            dr["COMPANY_CODE"] = "";
            string mapcode;
            // When the lookup misses, TryGetValue leaves mapcode null, and the ?? below turns that
            // into an empty COMPANY_CODE.
            if (companyMapcodeDictionary.TryGetValue(drEmployee["Company"].ToString().Trim(), out mapcode))
            {
            }
            dr["COMPANY_CODE"] = mapcode ?? "";
        }

        private void renderUCTCostCentre(ref DataRow dr, DataRow drEmployee)
        {
            // Turns a blank or whitespace-only cost centre into an empty string before anything is
            // appended.
            if (dr["Cost_Centre"].ToString().Trim() == "") dr["Cost_Centre"] = "";
            if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["Cost_Centre"] = "";
            }
            else
            {
                string mapcode;
                if (centerMapcodeDictionary.TryGetValue(drEmployee["Company"].ToString().Trim(), out mapcode))
                {
                }
                // Appends the company's map code to the existing cost centre. On a lookup miss the
                // null mapcode adds nothing to the string, so the cost centre stays as it was.
                dr["Cost_Centre"] = dr["Cost_Centre"].ToString().Trim() + mapcode;
            }
        }

        private void renderUCTProfitCenter(ref DataRow dr, DataRow drEmployee)
        {
            // Balance-sheet rows (GLType "B") keep an empty PROFIT_CENTER. Other rows get the
            // company's center map code, or an empty value when the company is not in the
            // dictionary.
            dr["PROFIT_CENTER"] = "";
            if (dr["GLType"].ToString().Trim() == "B")
            {

            }
            else
            {
                string mapcode;
                if (centerMapcodeDictionary.TryGetValue(drEmployee["Company"].ToString().Trim(), out mapcode))
                {
                }
                dr["PROFIT_CENTER"] = mapcode ?? "";
            }
        }

        private void renderUCTText(ref DataRow dr)
        {
            dr["TEXT"] = "";
            // Balance-sheet rows carry their own line description. All other rows share the single
            // UCTCycleString text.
            if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["TEXT"] = dr["LineDesc"].ToString().Trim();
            }
            else
                dr["TEXT"] = UCTCycleString.ToString().Trim();
        }

        /// <summary>
        /// Adds an ANNU_ACCRUAL_CPFER row for each positive ANNU_ACCRUAL row whose employee has a
        /// non-zero employer CPF rate. Here the rate comes in as a whole percent and is divided by
        /// 100. COMPANY and DEPARTMENT are not copied onto the new row.
        /// </summary>
        private void Generate_ANNUAL_LEAVE_BALANCE_CPFER(ref DataTable dtTemp2, Period period)
        {
            DataRow[] drExpense = dtTemp2.Select("PAYCODE = 'ANNU_ACCRUAL' and AMT_EE > 0");
            // Select returns an array snapshot, so rows added inside the loop are not visited
            // again.
            foreach (DataRow dr in drExpense)
            {
                decimal cpferPercent = CPFEMPER_PERCENT(dr["EMPCODE"].ToString().Trim(), period);
                if (cpferPercent > 0)
                {
                    decimal cpferPercentNo = cpferPercent / 100;
                    // AwayFromZero changes only exact midpoints. Example: 1000.50 × 0.17 = 170.085
                    // rounds to 170.09, where the default banker's rounding would give 170.08.
                    decimal amt = Math.Round(Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * cpferPercentNo, 2, MidpointRounding.AwayFromZero);
                    DataRow dr2 = dtTemp2.NewRow();
                    dr2["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr2["PAYCODE"] = "ANNU_ACCRUAL_CPFER";
                    dr2["AMT_EE"] = amt;
                    dr2["AMT_ER"] = 0;
                    dr2["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr2["SELECT"] = dr["SELECT"].ToString().Trim();

                    if (dtTemp2.Columns.Contains("CATEGORY")) dr2["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr2["CYCLE"] = dr["CYCLE"].ToString().Trim();

                    dtTemp2.Rows.Add(dr2);

                }
            }
            // Commits the added rows so they count as unchanged in any later change tracking.
            dtTemp2.AcceptChanges();
        }

        private void remove_CPFEE(ref DataTable dtTemp2)
        {
            // Removal is safe inside the loop because it walks the snapshot array from Select, not
            // the Rows collection.
            DataRow[] drExpense = dtTemp2.Select("PAYCODE = 'CPFEE' ");
            foreach (DataRow dr in drExpense)
            {
                dtTemp2.Rows.Remove(dr);
            }
            dtTemp2.AcceptChanges();
        }

        private void renderGEPLNameOnLine(ref DataRow dr, DataRow drEmployee, GL glObj)
        {
            // Rows whose GL internal id is "485" are named by employee code. All others use the GL
            // object's custom map code.
            if (dr["GL_CODE_INTERNAL_ID"].ToString().Trim() == "485")
            {
                dr["NAME_ON_LINE"] = drEmployee["EMP_CODE"].ToString().Trim() ?? "";
                return;
            }
            else
            {
                dr["NAME_ON_LINE"] = glObj.CUSTOM_MAPCODE;
            }
        }

        private void renderGEPLSubDepartment(ref DataRow dr, DataRow drEmployee, GL glObj)
        {
            dr["SUB_DEPARTMENT"] = "";
            dr["SUB_DEPT"] = "";
            // The sub-department fields stay empty for internal id "485" and are filled from the
            // employee's internal id for all other rows.
            if (dr["GL_CODE_INTERNAL_ID"].ToString().Trim() != "485")
            {
                dr["SUB_DEPARTMENT"] = drEmployee["INTERNAL_ID"].ToString().Trim();
                dr["SUB_DEPT"] = drEmployee["INTERNAL_ID_DESC"].ToString().Trim();
            }
        }
        private void renderGEPLName(ref DataRow dr, DataRow drEmployee, GL glObj)
        {
            if (dr["GL_CODE_INTERNAL_ID"].ToString().Trim() == "485")
            {
                dr["NAME"] = drEmployee["EMP_NAME"].ToString().Trim();
            }
            else
            {
                dr["NAME"] = glObj.Cost_Centre_Desc;
            }
        }

        /// <summary>
        /// Must run after the name and sub-department renderers, because it clears what they wrote.
        /// GL code "24000" keeps those values even when it is a balance-sheet line.
        /// </summary>
        private void renderGEPLAccountLogic(ref DataRow dr)
        {
            if (dr["GLCode"].ToString().Trim() == "24000")
            {

            }
            else if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["SUB_DEPARTMENT"] = "";
                dr["SUB_DEPT"] = "";
                dr["NAME"] = "";
                dr["NAME_ON_LINE"] = "";
            }
        }

        private void renderWLEVarProj(ref DataRow dr, DataRow drEmployee, DataRow drGLHeaderNew)
        {
            dr["VAR_PROJ"] = "";
            // VAR_PROJ is left empty whenever renderWLEProject has already set a Project, so that
            // method must run first.
            if (dr["Project"].ToString().Trim() != "") return;
            string customCode;
            // The custom code comes from the header's debit or credit side, chosen to match the
            // row's Debit_Credit value.
            if (dr["Debit_Credit"].ToString().Trim() == "D")
            {
                customCode = drGLHeaderNew["DR_CUSTOMCODE1"].ToString().Trim();
            }
            else
            {
                customCode = drGLHeaderNew["CR_CUSTOMCODE1"].ToString().Trim();
            }

            if (customCode == "MOO")
            {
                dr["VAR_PROJ"] = drEmployee["SECTION"].ToString().Trim();
            }
            else if (customCode == "TCH" && drEmployee["SECTION"].ToString().Trim().Length >= 1)
            {
                dr["VAR_PROJ"] = "C" + drEmployee["SECTION"].ToString().Trim().Substring(1);
            }
            else if ((customCode == "PBI" || customCode == "INT") && drEmployee["SECTION"].ToString().Trim().Length >= 3)
            {
                // Keeps the section from index 3 onward behind the custom code. For example,
                // section "ABC789" with "PBI" gives "PBI789".
                dr["VAR_PROJ"] = customCode.Trim() + drEmployee["SECTION"].ToString().Trim().Substring(3);
            }
        }

        private void renderWLEAU(ref DataRow dr)
        {
            dr["AU"] = "";
            if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["AU"] = COMPANY_MAPCODE.Trim();
            }
        }

        private void renderWLEProject(ref DataRow dr, DataRow drEmployee, DataRow drGLHeaderNew)
        {
            dr["Project"] = "";
            // Only sections starting with "S10" get a Project. The row also needs a custom code
            // that parses as a number.
            if (!drEmployee["SECTION"].ToString().Trim().StartsWith("S10", StringComparison.Ordinal))
            {
                return;
            }
            string customCode;
            if (dr["Debit_Credit"].ToString().Trim() == "D")
            {
                customCode = drGLHeaderNew["DR_CUSTOMCODE1"].ToString().Trim();
            }
            else
            {
                customCode = drGLHeaderNew["CR_CUSTOMCODE1"].ToString().Trim();
            }
            double x;
            if (!double.TryParse(customCode, out x))
            {
                return;
            }
            if (drEmployee["SECTION"].ToString().Trim().Length == 9)
            {
                // Example: section "S10123456" (9 characters) with custom code "500" gives
                // "G.0123456.500".
                dr["Project"] = "G." + drEmployee["SECTION"].ToString().Trim().Substring(2) + "." + customCode;
            }
            else if (drEmployee["SECTION"].ToString().Trim().Length == 8)
            {
                // Example: section "S1012345" (8 characters) with custom code "500" gives
                // "G.012345.500". Sections of any other length leave Project empty.
                dr["Project"] = "G.0" + drEmployee["SECTION"].ToString().Trim().Substring(3) + "." + customCode;
            }

        }

        private void renderWLEText(ref DataRow dr, Period period, DataRow drEmployee, DataRow drGLHeaderNew)
        {
            dr["TEXT"] = "";

            string empName = "";
            if (drGLHeaderNew["IS_SPLIT"].ToString().Trim() == "1")
            {
                empName = "-" + drEmployee["EMP_NAME"].ToString().Trim();
            }
            // Builds "<period>-PAY-<line description>". When the header's IS_SPLIT is "1",
            // "-<employee name>" is added, so split journals show one line per employee.
            dr["TEXT"] = string.Format("{0}-PAY-{1}{2}", period.Value, dr["LineDesc"], empName);

        }
        private void renderWLETaxCode(ref DataRow dr, DataRow drGLHeaderNew)
        {
            dr["TAX_CODE"] = "";
            if (dr["Debit_Credit"].ToString().Trim() == "D")
            {
                dr["TAX_CODE"] = drGLHeaderNew["DR_CUSTOMCODE2"].ToString().Trim();
            }
            else
            {
                dr["TAX_CODE"] = drGLHeaderNew["CR_CUSTOMCODE2"].ToString().Trim();
            }
        }

        private void renderTUASCostCentre(ref DataRow dr)
        {
            // The cost centre is cleared for claim paycodes, skip-list paycodes and balance-sheet
            // rows. Any other row keeps the cost centre it had.
            if (claimCodeList.Contain(dr["Paycode"].ToString().Trim()))
            {
                dr["Cost_Centre"] = "";
            }
            else if (paycodeSkipList.Contain(dr["Paycode"].ToString().Trim()))
            {
                dr["Cost_Centre"] = "";
            }
            else if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["Cost_Centre"] = "";
            }
        }

        private void renderTUASField(ref DataRow dr, DataRow drTransaction, GL glObj)
        {
            dr["FIELD"] = "";
            // Rows take their line description unless the report type is "TEXT". Claim paycodes
            // then override FIELD with a fixed prefix and the transaction's STRING1 value,
            // whatever the report type.
            if (glObj.GLProcessReportType != "TEXT")
            {
                dr["FIELD"] = dr["LineDesc"];
            }

            if (claimCodeList.Contain(dr["Paycode"].ToString().Trim()))
            {
                dr["FIELD"] = "CONCUR_" + drTransaction["STRING1"].ToString().Trim();
            }

        }
        private void renderPLPPAllowDeductCode(ref DataRow dr)
        {
            dr["ALLOW_DEDUCT_CODE"] = dr["GlCodeDesc"].ToString().Trim();
        }
        private void renderPLPPCodeDescription(ref DataRow dr)
        {
            dr["CODE_DESCRIPTION"] = dr["GlCodeDesc"].ToString().Trim();
        }
        /// <summary>
        /// Delete only marks the matching rows. The AcceptChanges call after the loop is what
        /// actually takes them out of the table.
        /// </summary>
        private void RemoveBalanceSheetTransaction(ref DataTable dtTransaction)
        {
            foreach (string bs in hideBsList)
            {
                DataRow[] drs = dtTransaction.Select("GLCode = '" + bs + "'");
                foreach (DataRow dr in drs)
                {
                    dr.Delete();
                }
            }
            dtTransaction.AcceptChanges();
        }

        /// <summary>
        /// Debit rows keep a positive amount, and every other row is treated as a credit and
        /// negated. For example, ShowCredit 150 becomes AMOUNT_DC -150. ShowDebit and ShowCredit
        /// must hold numeric text, because Convert.ToDecimal is applied to the trimmed string.
        /// </summary>
        private void convertDebitCreditAmount(ref DataTable dtTransaction)
        {
            foreach (DataRow dr in dtTransaction.Rows)
            {
                if (dr["DEBIT_CREDIT"].ToString().Trim() == "D")
                {
                    dr["AMOUNT_DC"] = Convert.ToDecimal(dr["ShowDebit"].ToString().Trim());
                }
                else
                {
                    dr["AMOUNT_DC"] = Convert.ToDecimal(dr["ShowCredit"].ToString().Trim()) * -1;
                }
            }
            dtTransaction.AcceptChanges();
        }

        /// <summary>
        /// Every profit-and-loss row (GLType "P") is split. A balance-sheet row is split only when
        /// its GL code is in bsSplitList. The return value mirrors IS_SPLIT and is meant to be
        /// passed to renderMongoDbSgMemo.
        /// </summary>
        private bool renderMongoDbSgIsRequireSplit(ref DataRow dr)
        {
            if (dr["GLType"].ToString() == "P")
            {
                dr["IS_SPLIT"] = "T";
                return true;
            }
            else if (bsSplitList.Contains(dr["GLCODE"].ToString().Trim()))
            {
                dr["IS_SPLIT"] = "T";
                return true;
            }
            else
            {
                dr["IS_SPLIT"] = "F";
                return false;
            }
        }

        private void renderMongoDbSgJEHeader(ref DataRow dr, Period period)
        {
            // The month name comes from ToString("MMMM"), so it follows the current thread
            // culture.
            dr["JE_HEADER"] = period.EndDate.ToString("yy.MM") + " DM Singapore Payroll JE " + period.EndDate.ToString("MMMM-yyyy");
        }

        private void renderMongoDbSgAccountName(ref DataRow dr)
        {
            dr["ACCOUNT_NAME"] = dr["GLCODE"].ToString().Trim();
        }

        private void renderMongoDbSgLocationExternalId(ref DataRow dr, DataRow drEmployee)
        {
            // Profit-and-loss rows use the employee's category. All other rows use the shared
            // balance-sheet location id.
            if (dr["GLType"].ToString() == "P")
            {
                dr["LOCATION_EXTERNAL_ID"] = drEmployee["CATEGORY"].ToString().Trim();
            }
            else
                dr["LOCATION_EXTERNAL_ID"] = bsLocationExternalId;
        }

        private void renderMongoDbSgDeptExternalId(ref DataRow dr, DataRow drEmployee)
        {
            if (dr["GLType"].ToString() == "P")
            {
                dr["DEPT_EXTERNAL_ID"] = drEmployee["DEPARTMENT"].ToString().Trim();
            }
            else
                dr["DEPT_EXTERNAL_ID"] = bsDeptExternalID;
        }

        /// <summary>
        /// Reads JE_HEADER, so renderMongoDbSgJEHeader must run first. Single quotes in LineDesc
        /// are doubled, so "it's" becomes "it''s". Profit-and-loss rows and split rows also get
        /// "_EID " plus the employee code.
        /// </summary>
        private void renderMongoDbSgMemo(ref DataRow dr, bool isSplit)
        {
            if (dr["GLType"].ToString() == "P")
            {
                dr["MEMO"] = dr["JE_HEADER"].ToString().Trim() + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "_EID " + dr["EMPCODE"].ToString().Trim();
            }
            else if (isSplit)
            {
                dr["MEMO"] = dr["JE_HEADER"].ToString().Trim() + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "_EID " + dr["EMPCODE"].ToString().Trim();
            }
            else
                dr["MEMO"] = dr["JE_HEADER"].ToString().Trim() + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''");
        }

        /// <summary>
        /// Each row fills only AMOUNT_DEBIT or AMOUNT_CREDIT, and the other column keeps its
        /// existing value. Debit_Credit is compared without Trim, so any value other than exactly
        /// "D" is treated as a credit.
        /// </summary>
        private void convertMongoDbSgAmountDebitCredit(ref DataTable dtTransaction)
        {
            foreach (DataRow dr in dtTransaction.Rows)
            {
                if (dr["Debit_Credit"].ToString() == "D")
                {
                    dr["AMOUNT_DEBIT"] = Convert.ToDecimal(dr["ShowDebit"].ToString().Trim());
                }
                else
                {
                    dr["AMOUNT_CREDIT"] = Convert.ToDecimal(dr["ShowCredit"].ToString().Trim());
                }
            }
        }
        /// <summary>
        /// Each mapAccountList entry has the form "gl:mapped", and the first entry whose left side
        /// equals glAccount wins. For example, "6100:2100" maps 6100 to 2100. When nothing matches,
        /// the result is an empty string.
        /// </summary>
        private string getMapAccount(string glAccount)
        {
            foreach (string mapAccountString in mapAccountList)
            {
                List<string> mapList = mapAccountString.Split(':').ToList();
                if (glAccount == mapList[0].ToString().Trim())
                {
                    return mapList[1].ToString().Trim();
                }
            }
            return "";
        }
        /// <summary>
        /// IS_LUMP_SUM is "T" only when mapAccount is non-empty, which means getMapAccount found a
        /// mapping for the row's GL account.
        /// </summary>
        private void RenderAccountType(ref DataRow dr, string mapAccount)
        {
            dr["IS_CCC"] = "F";
            if (CccMapList.Contains(dr["Paycode"]))
            {
                dr["IS_CCC"] = "T";
            }
            if (mapAccount == "")
            {
                dr["IS_LUMP_SUM"] = "F";
            }
            else
                dr["IS_LUMP_SUM"] = "T";
        }

    }

}
