/*
 * Fills the columns of general-ledger export rows from the GL settings object, the pay period, the
 * employee row, the transaction row and the GL header row. It also inserts, updates and reads API
 * status records through the data layer. Each Render routine takes the output row by ref and sets
 * one or a few columns. Several read columns that other routines set, such as PayItemType and
 * GLCODE_BUSINESS_AREA, so the caller's call order matters. The OU, DEPT, PROD and CF2 routines
 * share one decision tree over cycle, GL code, GL type and pay code, taking values from the
 * cost-centre mapping table. Database work goes through the shared accdb field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {       
        #region Property Routines
        /// <summary>
        /// Maps two hard-coded company codes to fixed COMPANY values; any other company leaves the
        /// COMPANY column as it was.
        /// </summary>
        private void RenderCompanyCode(ref DataRow dr, GL glObj)
        {           
            if (glObj.COMPANY.Trim() == "YEI") dr["COMPANY"] = "5K00"; //YEI = 5K00
            else if (glObj.COMPANY.Trim() == "YEA") dr["COMPANY"] = "2400"; // YEA = 2400
        }
        /// <summary>
        /// Reads PayItemType from the row, so RenderPayItemType must already have run for the row.
        /// period.Value is expected to be at least four characters, or Substring(2, 2) throws.
        /// </summary>
        private void RenderItemText(ref DataRow dr, GL glObj, Lorrerex.eSolution.ePayroll.BO.Period period)
        {

            // For this CODE the text is LineDesc, a dash, the upper-case month abbreviation of
            // StartDate and the third and fourth characters of period.Value. For example, LineDesc
            // "BASIC", a March start and Value "202403" give "BASIC-MAR'24". The month
            // abbreviation follows the current culture.
            if (glObj.CODE == "RAKUTEN")
            {
                // A non-custom report always takes the F1 format, whatever FreeField holds.
                if (glObj.FreeField == "F1" || glObj.IsCustomGLReport == false)
                    dr["ItemText"] = dr["LineDesc"].ToString().Trim() + "-" + period.StartDate.ToString("MMM").ToUpper() + "'" + (period.Value).Substring(2, 2);
                else if (glObj.FreeField == "F2")
                {
                    // Under F2, reimbursement lines keep their own description with a "_PAY"
                    // suffix, while other lines get a fixed payable or bank text chosen by the
                    // debit/credit side.
                    if (dr["PayItemType"].ToString().Trim() == "REIMBURSE")
                        dr["ItemText"] = dr["LineDesc"].ToString().Trim() + "_PAY-" + period.StartDate.ToString("MMM").ToUpper() + "'" + (period.Value).Substring(2, 2);
                    else
                    {
                        // A Debit_Credit value other than D or C leaves ItemText unchanged, apart
                        // from the GL code check below.
                        if (dr["Debit_Credit"].ToString().Trim() == "D")
                            dr["ItemText"] = "OTHER PAYABLES_PAYROLL_PAY-" + period.StartDate.ToString("MMM").ToUpper() + "'" + (period.Value).Substring(2, 2);
                        else if (dr["Debit_Credit"].ToString().Trim() == "C")
                            dr["ItemText"] = "BANk_SMBC_10163600_SGD_PAY-" + period.StartDate.ToString("MMM").ToUpper() + "'" + (period.Value).Substring(2, 2);


                        // Runs after the debit/credit choice, so this GL code always ends with
                        // blank text under F2 for non-reimbursement lines.
                        if (dr["GLCode"].ToString().Trim() == "9999999999")
                            dr["ItemText"] = "";
                    }
                }
                else
                    dr["ItemText"] = "";
            }
            else
                dr["Item_Text"] = dr["LineDesc"].ToString().Trim() + " " + period.MonthName.Trim().ToUpper();
        }
        /// <summary>
        /// Copies the employee's division unchanged apart from trimming. Because
        /// RenderBankAccountByDivision matches on DIVISION, this must run before it.
        /// </summary>
        private void RenderDivisionCode(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            dr["DIVISION"] = drEmployee["DIVISION"].ToString().Trim();
        }
        /// <summary>
        /// Sets OU from the first mapping row whose COSTCENTRE_CODE equals the trimmed cost centre.
        /// Single quotes are doubled so the filter expression stays valid.
        /// </summary>
        private void RenderOU(ref DataRow dr, GL glObj, DataRow drEmployee, DataRow drTransaction)
        {

            // The mapping table is fetched again on every call, once per row per dimension.
            DataTable dtCstCtrMappingFactor = GetCstCtrMappingFactor();
            DataRow[] aryRows = dtCstCtrMappingFactor.Select("COSTCENTRE_CODE='" + glObj.Cost_Centre.Trim().Replace("'", "''") + "'");

            // With no mapping row for the cost centre, OU is always blank.
            if (aryRows.Count() > 0)
            {
                // Non-B cycles share one rule for GL code 2131550 and balance-sheet (GLType B)
                // lines: OU is filled only for ALLOW transactions whose pay code is outside the
                // listed statutory codes.
                if (dr["CYCLE"].ToString().Trim() != "B")
                {
                    // A GL code equal to the SIN01 member always gets a blank OU.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["OU"] = "";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        // An ALLOW transaction with pay code FWL gives "", and one with pay code
                        // BASIC gives the mapped OU.
                        if (drTransaction["TRANSTYPE"].ToString() == "ALLOW" && (glObj.PAYCODE != "FWL" && glObj.PAYCODE != "SDF" && glObj.PAYCODE != "EUCF" && glObj.PAYCODE != "MBMF" && glObj.PAYCODE != "CDAC" && glObj.PAYCODE != "SINDA" && glObj.PAYCODE != "CPFEE" && glObj.PAYCODE != "MOSQ"))
                            dr["OU"] = aryRows[0]["OU"].ToString().Trim();
                        else dr["OU"] = "";
                    }
                    else dr["OU"] = aryRows[0]["OU"].ToString().Trim();
                }
                else
                {
                    // In cycle B, balance-sheet lines other than GL code 2131550 always take the
                    // mapped OU. Only 2131550 is further filtered by transaction type and pay
                    // code.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["OU"] = "";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        if (dr["GLCODE"].ToString().Trim() != "2131550")
                            dr["OU"] = aryRows[0]["OU"].ToString().Trim();
                        else if (dr["GLCODE"].ToString().Trim() == "2131550" && drTransaction["TRANSTYPE"].ToString() == "ALLOW" && (glObj.PAYCODE != "FWL" && glObj.PAYCODE != "SDF" && glObj.PAYCODE != "EUCF" && glObj.PAYCODE != "MBMF" && glObj.PAYCODE != "CDAC" && glObj.PAYCODE != "SINDA" && glObj.PAYCODE != "CPFEE" && glObj.PAYCODE != "MOSQ"))
                            dr["OU"] = aryRows[0]["OU"].ToString().Trim();
                        else dr["OU"] = "";
                    }
                    else dr["OU"] = aryRows[0]["OU"].ToString().Trim();

                }


            }
            else
            {
                // No mapping row for the cost centre.
                dr["OU"] = "";
            }

        }
        /// <summary>
        /// Follows the same tree as RenderOU, with two differences. A GL code equal to SIN01 gets a
        /// fixed DEPT value even when the cost centre has no mapping row. In cycle B, GL code
        /// 2131550 is filtered on a non-zero ShowDebit rather than the pay-code list.
        /// </summary>
        private void RenderDEPT(ref DataRow dr, GL glObj, DataRow drEmployee, DataRow drTransaction)
        {
            // The mapping is loaded and filtered per call, as in RenderOU.
            DataTable dtCstCtrMappingFactor = GetCstCtrMappingFactor();
            DataRow[] aryRows = dtCstCtrMappingFactor.Select("COSTCENTRE_CODE='" + glObj.Cost_Centre.Trim().Replace("'", "''") + "'");

            // When the mapping row is absent, the fallback further down still applies the SIN01
            // rule.
            if (aryRows.Count() > 0)
            {               
                // The non-B branch mirrors RenderOU except that the SIN01 GL code yields the fixed
                // department.
                if (dr["CYCLE"].ToString().Trim() != "B")
                {

                    // The fixed department value is set before any mapping check, so it wins over
                    // the mapped DEPT.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["DEPT"] = "20500";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        // ALLOW transactions whose pay code is outside the statutory list take the
                        // mapped DEPT; any other pay code gives a blank department.
                        if (drTransaction["TRANSTYPE"].ToString() == "ALLOW" && (glObj.PAYCODE != "FWL" && glObj.PAYCODE != "SDF" && glObj.PAYCODE != "EUCF" && glObj.PAYCODE != "MBMF" && glObj.PAYCODE != "CDAC" && glObj.PAYCODE != "SINDA" && glObj.PAYCODE != "CPFEE" && glObj.PAYCODE != "MOSQ"))
                            dr["DEPT"] = aryRows[0]["DEPT"].ToString().Trim();
                        else
                            dr["DEPT"] = "";
                    }
                    else
                        dr["DEPT"] = aryRows[0]["DEPT"].ToString().Trim();

                }
                else
                {
                    // In cycle B the SIN01 rule still takes precedence.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim())
                        dr["DEPT"] = "20500";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        // Other balance-sheet GL codes always take the mapped DEPT.
                        if (dr["GLCODE"].ToString().Trim() != "2131550")
                            dr["DEPT"] = aryRows[0]["DEPT"].ToString().Trim();
                        else if (dr["GLCODE"].ToString().Trim() == "2131550" && drTransaction["TRANSTYPE"].ToString() == "ALLOW" && Convert.ToDecimal(dr["ShowDebit"].ToString().Trim()) != 0)
                            dr["DEPT"] = aryRows[0]["DEPT"].ToString().Trim();
                        else dr["DEPT"] = "";
                    }
                    else
                        dr["DEPT"] = aryRows[0]["DEPT"].ToString().Trim();
                }

            }
            else
            {
                // The SIN01 GL code gets its fixed department even without a mapping row; every
                // other code is blanked.
                if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["DEPT"] = "20500";
                else dr["DEPT"] = "";
            }
        }

        /// <summary>
        /// Sets PROD with exactly the RenderDEPT tree, except that the SIN01 GL code gets a blank
        /// value instead of a fixed one.
        /// </summary>
        private void RenderPROD(ref DataRow dr, GL glObj, DataRow drEmployee, DataRow drTransaction)
        {

            // The same cost-centre filter as the other dimension routines.
            DataTable dtCstCtrMappingFactor = GetCstCtrMappingFactor();
            DataRow[] aryRows = dtCstCtrMappingFactor.Select("COSTCENTRE_CODE='" + glObj.Cost_Centre.Trim().Replace("'", "''") + "'");

            // No mapping row means PROD is blank.
            if (aryRows.Count() > 0)
            {
                // For non-B cycles, balance-sheet and 2131550 lines depend on an ALLOW transaction
                // type and a non-statutory pay code.
                if (dr["CYCLE"].ToString().Trim() != "B")
                {

                    // The SIN01 GL code never carries a product value.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["PROD"] = "";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        // The statutory pay-code list matches the one used in RenderOU and
                        // RenderCF2.
                        if (drTransaction["TRANSTYPE"].ToString() == "ALLOW" && (glObj.PAYCODE != "FWL" && glObj.PAYCODE != "SDF" && glObj.PAYCODE != "EUCF" && glObj.PAYCODE != "MBMF" && glObj.PAYCODE != "CDAC" && glObj.PAYCODE != "SINDA" && glObj.PAYCODE != "CPFEE" && glObj.PAYCODE != "MOSQ"))
                            dr["PROD"] = aryRows[0]["PROD"].ToString().Trim();
                        else dr["PROD"] = "";
                    }
                    else dr["PROD"] = aryRows[0]["PROD"].ToString().Trim();
                }
                else
                {
                    // In cycle B, 2131550 is gated on a non-zero ShowDebit, as in RenderDEPT.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["PROD"] = "";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        // Balance-sheet GL codes other than 2131550 keep the mapped PROD.
                        if (dr["GLCODE"].ToString().Trim() != "2131550")
                            dr["PROD"] = aryRows[0]["PROD"].ToString().Trim();
                        else if (dr["GLCODE"].ToString().Trim() == "2131550" && drTransaction["TRANSTYPE"].ToString() == "ALLOW" && Convert.ToDecimal(dr["ShowDebit"].ToString().Trim()) != 0)
                            dr["PROD"] = aryRows[0]["PROD"].ToString().Trim();
                        else dr["PROD"] = "";
                    }
                    else dr["PROD"] = aryRows[0]["PROD"].ToString().Trim();
                }

            }
            else
            {
                // The cost centre is not in the mapping table.
                dr["PROD"] = "";
            }
        }

        /// <summary>
        /// Sets CF2 with the same decision tree as RenderPROD, reading the CF2 column of the
        /// mapping row.
        /// </summary>
        private void RenderCF2(ref DataRow dr, GL glObj, DataRow drEmployee, DataRow drTransaction)
        {

            // The lookup is repeated per call, as in the other dimension routines.
            DataTable dtCstCtrMappingFactor = GetCstCtrMappingFactor();
            DataRow[] aryRows = dtCstCtrMappingFactor.Select("COSTCENTRE_CODE='" + glObj.Cost_Centre.Trim().Replace("'", "''") + "'");

            // An empty match leaves CF2 blank.
            if (aryRows.Count() > 0)
            {
                // Non-B cycles filter ALLOW transactions by the statutory pay-code list.
                if (dr["CYCLE"].ToString().Trim() != "B")
                {

                    // The SIN01 GL code is always blank here.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["CF2"] = "";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        // An ALLOW transaction with a non-listed pay code gets the mapped CF2.
                        if (drTransaction["TRANSTYPE"].ToString() == "ALLOW" && (glObj.PAYCODE != "FWL" && glObj.PAYCODE != "SDF" && glObj.PAYCODE != "EUCF" && glObj.PAYCODE != "MBMF" && glObj.PAYCODE != "CDAC" && glObj.PAYCODE != "SINDA" && glObj.PAYCODE != "CPFEE" && glObj.PAYCODE != "MOSQ"))
                            dr["CF2"] = aryRows[0]["CF2"].ToString().Trim();
                        else dr["CF2"] = "";
                    }
                    else dr["CF2"] = aryRows[0]["CF2"].ToString().Trim();
                }
                else
                {
                    // Cycle B branch; the ShowDebit parse below can throw on non-numeric input.
                    if (dr["GLCODE"].ToString().Trim() == SIN01.Trim()) dr["CF2"] = "";
                    else if (dr["GLCODE"].ToString().Trim() == "2131550" || dr["GLType"].ToString().Trim() == "B")
                    {
                        // Non-2131550 balance-sheet lines keep the mapped CF2.
                        if (dr["GLCODE"].ToString().Trim() != "2131550")
                            dr["CF2"] = aryRows[0]["CF2"].ToString().Trim();
                        else if (dr["GLCODE"].ToString().Trim() == "2131550" && drTransaction["TRANSTYPE"].ToString() == "ALLOW" && Convert.ToDecimal(dr["ShowDebit"].ToString().Trim()) != 0)
                            dr["CF2"] = aryRows[0]["CF2"].ToString().Trim();
                        else dr["CF2"] = "";
                    }
                    else dr["CF2"] = aryRows[0]["CF2"].ToString().Trim();
                }

            }
            else
            {
                // No mapping row for the cost centre.
                dr["CF2"] = "";
            }

        }
        /// <summary>
        /// Builds the journal line text from a GL code parameter, the pay code, the period and the
        /// row's Cycle.
        /// </summary>
        private void RenderJournalLineDesc(ref DataRow dr, GL glObj, DataRow drEmployee, Lorrerex.eSolution.ePayroll.BO.Period period, AccessToken accessToken)
        {
            // Overwrites KEY on the caller's glObj, which stays at DEFAULT after the call.
            glObj.KEY = "DEFAULT";
            // This local SIN01 is the DEFAULT parameter value and hides the class member of the
            // same name inside this method.
            string SIN01 = GLPara_GetParameter(glObj, accessToken);
            // Unlike the dimension routines, this compares without trimming the parameter. Period
            // "202403" and Cycle "A" give "Salary Payment 2403A".
            if (dr["GLCODE"].ToString().Trim() == SIN01)
                dr["Journal_Line_Desc"] = "Salary Payment " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + dr["Cycle"]?.ToString();
            else if (glObj.PAYCODE == "FWL" || glObj.PAYCODE == "SDF" || glObj.PAYCODE == "EUCF" || glObj.PAYCODE == "MBMF" || glObj.PAYCODE == "CDAC" || glObj.PAYCODE == "SINDA" || glObj.PAYCODE == "CPFEE" || glObj.PAYCODE == "MOSQ" || glObj.PAYCODE == "CPFER")
                dr["Journal_Line_Desc"] = glObj.PAYCODE.ToString().Trim() + " payable for " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + dr["Cycle"]?.ToString();
            else
                dr["Journal_Line_Desc"] = glObj.PAYCODE.ToString().Trim() + " for " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + dr["Cycle"]?.ToString();
            
        }
        /// <summary>
        /// For each row carrying the DEFAULT GL code parameter, swaps in the GL code configured for
        /// the row's division and reloads its description. Rows in other divisions are left
        /// unchanged.
        /// </summary>
        private void RenderBankAccountByDivision(ref DataTable dt, Lorrerex.eSolution.ePayroll.BO.Period period, DataTable dtEmp, GL glObj, AccessToken accessToken)
        {
            // The DEFAULT key is read once before the loop, since KEY is reassigned per row inside
            // it.
            glObj.KEY = "DEFAULT";
            string SIN01 = GLPara_GetParameter(glObj, accessToken);
            GLCodeDAL objGLCodeDAL = new GLCodeDAL();
            // Rows are edited in place. Only column values change, so iterating dt.Rows is not
            // disturbed.
            foreach (DataRow dr in dt.Rows)
            {
                // Only rows still holding the default code are redirected.
                if (dr["GLCODE"].ToString().Trim() == SIN01.Trim())
                {
                    // The division value is used directly as the parameter key for the replacement
                    // GL code.
                    if (dr["DIVISION"].ToString().Trim() == "SIN01")
                    {
                        glObj.KEY = "SIN01";
                        // glObj.GLCODE is set from the new code before the lookup, because
                        // Load_GL_CODE_ByID takes the GL object.
                        dr["GLCODE"] = GLPara_GetParameter(glObj, accessToken);
                        glObj.GLCODE = dr["GLCODE"].ToString().Trim();
                        // Rows[0] requires the lookup to return at least one row; an empty result
                        // throws IndexOutOfRangeException.
                        dr["GLCodeDesc"] = objGLCodeDAL.Load_GL_CODE_ByID(glObj, accdb).Rows[0]["DESC"].ToString().Trim();

                    }
                    else if (dr["DIVISION"].ToString().Trim() == "SIN02")
                    {
                        // Same steps as the SIN01 branch, keyed by SIN02.
                        glObj.KEY = "SIN02";
                        dr["GLCODE"] = GLPara_GetParameter(glObj, accessToken);
                        glObj.GLCODE = dr["GLCODE"].ToString().Trim();
                        dr["GLCodeDesc"] = objGLCodeDAL.Load_GL_CODE_ByID(glObj, accdb).Rows[0]["DESC"].ToString().Trim();

                    }
                    else if (dr["DIVISION"].ToString().Trim() == "SIN03")
                    {
                        // Same steps keyed by SIN03.
                        glObj.KEY = "SIN03";
                        dr["GLCODE"] = GLPara_GetParameter(glObj, accessToken);
                        glObj.GLCODE = dr["GLCODE"].ToString().Trim();
                        dr["GLCodeDesc"] = objGLCodeDAL.Load_GL_CODE_ByID(glObj, accdb).Rows[0]["DESC"].ToString().Trim();

                    }
                    else if (dr["DIVISION"].ToString().Trim() == "SIN04")
                    {
                        // Same steps keyed by SIN04. glObj keeps the key and GL code of the last
                        // redirected row.
                        glObj.KEY = "SIN04";
                        dr["GLCODE"] = GLPara_GetParameter(glObj, accessToken);
                        glObj.GLCODE = dr["GLCODE"].ToString().Trim();
                        dr["GLCodeDesc"] = objGLCodeDAL.Load_GL_CODE_ByID(glObj, accdb).Rows[0]["DESC"].ToString().Trim();

                    }
                }


            }
        }
        /// <summary>
        /// Copies the raw value, so a DBNull in the employee row stays DBNull in the output.
        /// </summary>
        private void RenderJOB_GRADE(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            dr["JOB_GRADE"] = drEmployee["JOB_GRADE"];
        }


        /// <summary>
        /// Looks up JOB codes for the employee's job grade and returns the MAPCODE of the rows
        /// whose EMP_CODE matches the employee.
        /// </summary>
        private string GetMapCode(DataRow drEmp)
        {
            CodeDAL objCodeDAL = new CodeDAL();
            Code objCode = new Code();
            // Returns "" when no row matches.
            string mapC = "";
            objCode.Category.Code = "JOB";
            objCode.CODE = drEmp["JOBGRADE"].ToString().Trim();
            DataTable dt = new DataTable();
            dt = objCodeDAL.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(objCode, accdb);
            // The comparison trims and upper-cases the table side but only upper-cases the
            // employee side.
            var Sections =
        from r in dt.AsEnumerable()
        where r.Field<string>("EMP_CODE").Trim().ToUpper() == drEmp["EMP_CODE"].ToString().ToUpper()
        select r;
            // When several rows match, the last one's MAPCODE wins.
            foreach (DataRow dr in Sections.ToList())
                mapC = dr["MAPCODE"].ToString().Trim();
            return mapC;
        }

        /// <summary>
        /// Debit lines get 40 and all others get 50.
        /// </summary>
        private void RenderPOSTING_KEY(ref DataRow dr, GL glObj, DataRow drTransaction)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D") dr["POSTING_KEY"] = 40;
            else dr["POSTING_KEY"] = 50;
            // For this CODE, balance-sheet lines are forced to 50 even when they are debits. This
            // check runs after the debit/credit choice so that it overrides it.
            if (glObj.CODE == "PAN_CL" && dr["GLType"].ToString().Trim() == "B")
                dr["POSTING_KEY"] = 50;
        }


        /// <summary>
        /// Chooses the profit centre by GL code setting and GL type. The two branches write the
        /// Profit_Center and PROFIT_CENTER column names respectively.
        /// </summary>
        private void RenderProfit_Center(ref DataRow dr, GL glObj)
        {
            if (glObj.CODE == "RAKUTEN")
            {
                // F2 rows always get the fixed profit centre, whatever their GL type.
                if (glObj.FreeField == "F2")
                {
                    dr["Profit_Center"] = "3ERHQR_FIN";
                }
                else
                {
                    if (dr["GLTYPE"].ToString().Trim() == "B")
                        dr["Profit_Center"] = "3ERHQR_FIN"; //BALANCE Sheet Rocord
                    else
                    {
                        // Profit-and-loss rows reuse the cost centre as their profit centre.
                        dr["Profit_Center"] = glObj.Cost_Centre.Trim(); // Profit Record
                    }
                }


            }
            else
            {
                // For other codes, only balance-sheet rows get a profit centre.
                if (dr["GLTYPE"].ToString().Trim() == "B")
                    dr["PROFIT_CENTER"] = "3010970"; // BALANCE Sheet Rocord
                else
                    dr["PROFIT_CENTER"] = "";// Profit Record
            }


        }



        /// <summary>
        /// Fills the section code and description for profit-and-loss lines only; all other GL
        /// types get blanks.
        /// </summary>
        private void RenderSection(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLType"].ToString().Trim() == "P")
            {
                // The description comes from the SEC code category, keyed by the employee's
                // section.
                CodeDAL objCodeDAL = new CodeDAL();
                Code objCode = new Code();
                objCode.Category.Code = "SEC";
                objCode.CODE = drEmployee["SECTION"].ToString().Trim();
                DataTable dt = new DataTable();
                dt = objCodeDAL.LoadCodeandDescriptionbyCategoryandCode(objCode, accdb);
                // Falls back to the raw section code when the lookup returns null, no rows or a
                // DBNull description.
                dr["SECTION_DESC"] = (dt != null && dt.Rows.Count > 0 && !( dt.Rows[0]["DESC"] is DBNull)) ? dt.Rows[0]["DESC"].ToString().Trim() : drEmployee["SECTION"].ToString().Trim();
                dr["SECTION"] = drEmployee["SECTION"].ToString().Trim();
                // Descriptions are cut to 18 characters; a 20-character description keeps its
                // first 18.
                if (dr["SECTION_DESC"].ToString().Trim() != "" && dr["SECTION_DESC"].ToString().Trim().Length > 18)
                    dr["SECTION_DESC"] = dr["SECTION_DESC"].ToString().Trim().Substring(0, 18);
            }
            else
            {
                dr["SECTION"] = "";
                dr["SECTION_DESC"] = "";
            }

        }
        /// <summary>
        /// Prefixes the pay item description with the period end as yyMM; an end date of 31 March
        /// 2024 gives "2403 ".
        /// </summary>
        private void RenderLine_Item_Text(ref DataRow dr, GL glObj, Lorrerex.eSolution.ePayroll.BO.Period period)
        {

            // For this CODE, profit-and-loss lines also include the cost centre description, and
            // this branch applies no length limit.
            if (glObj.CODE == "PAN_CL" && dr["GLType"].ToString().Trim() == "P")
            {

                dr["LINE_ITEM_TEXT"] = period.EndDate.ToString("yyMM") + " " + dr["COST_CENTRE_DESC"]?.ToString() + " " + dr["PayItemDesc"].ToString().Trim();
            }
            else
            {
                // All other lines are capped at 50 characters after trimming.
                dr["LINE_ITEM_TEXT"] = period.EndDate.ToString("yyMM") + " " + dr["PayItemDesc"].ToString().Trim();
                if (dr["LINE_ITEM_TEXT"].ToString().Trim() != "" && dr["LINE_ITEM_TEXT"].ToString().Trim().Length > 50)
                    dr["LINE_ITEM_TEXT"] = dr["LINE_ITEM_TEXT"].ToString().Trim().Substring(0, 50);
            }
        }



        /// <summary>
        /// Each COMMAPList entry is split on ':', with the company first and the mapped value
        /// second. Every entry is checked, so the last matching entry wins, and with no match
        /// COMMAP is not touched.
        /// </summary>
        private void RenderCOMMAP(ref DataRow dr, DataRow drEmployee, GL glObj)
        {
            foreach (string commap in COMMAPList)
            {
                // An entry without a ':' has no second part, and listSplit[1] throws when it
                // matches.
                List<string> listSplit = commap.Split(':').ToList();
                if (drEmployee["COMPANY"].ToString().Trim() == listSplit[0].ToString().Trim())
                    dr["COMMAP"] = listSplit[1].ToString().Trim();
            }
        }

        /// <summary>
        /// Joins the employee's company with the period value; company "C1" and period "202403"
        /// give "JV-C1202403".
        /// </summary>
        private void RenderDOC_NO(ref DataRow dr, DataRow drEmployee, GL glObj, Lorrerex.eSolution.ePayroll.BO.Period period)
        {
            dr["DOC_NO"] = "JV-" + drEmployee["COMPANY"].ToString().Trim() + period.Value.ToString().Trim();
        }

        /// <summary>
        /// Period end 31 March 2024 gives "31-Mar-24". The month abbreviation follows the current
        /// culture.
        /// </summary>
        private void RenderPostingDate(ref DataRow dr, GL glObj, Lorrerex.eSolution.ePayroll.BO.Period period)
        {
            dr["PostingDate"] = period.EndDate.ToString("dd-MMM-yy");
        }
        /// <summary>
        /// Pay code and pay item description joined by a colon, both trimmed.
        /// </summary>
        private void RenderMemo(ref DataRow dr, GL glObj)
        {
            dr["Memo"] = dr["PayCode"].ToString().Trim() + ":" + dr["PayItemDesc"].ToString().Trim();
        }


        #endregion
        /// <summary>
        /// Inserts one status record. It uses the shared accdb connection when one is open and
        /// otherwise opens its own for the call.
        /// </summary>
        public void NetSuiteAPIStatus_Insert(NetSuiteAPIStatus netSuiteAPIStatus, AccessToken accesstoken)
        {
            NetSuiteAPIStatusDAL netSuiteAPIStatusDAL = new NetSuiteAPIStatusDAL();
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            // Records whether this call opened the connection, so only that connection is closed
            // here.
            bool localDbSession = false;
            try
            {
                if (accdb == null)
                {
                    localDbSession = true;
                    accdb = new DbConnect();
                    // The connection is opened from the token built from the caller's access
                    // token.
                    accdb.OpenConnection(dbToken);
                }
                netSuiteAPIStatusDAL.NetSuiteAPIStatus_Insert(netSuiteAPIStatus, accdb);
            }
            catch (Exception)
            {
                // Rethrows unchanged; the finally block still closes a locally opened connection.
                throw;
            }
            finally
            {
                if (localDbSession)
                {
                    // Resetting accdb to null lets the next call open a fresh connection.
                    accdb.CloseConnection();
                    accdb = null;
                }
            }
        }
        /// <summary>
        /// Updates a status record with the same connection ownership rule as the insert.
        /// </summary>
        public void NetSuiteAPIStatus_Update(NetSuiteAPIStatus netSuiteAPIStatus, AccessToken accesstoken)
        {
            NetSuiteAPIStatusDAL netSuiteAPIStatusDAL = new NetSuiteAPIStatusDAL();
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool localDbSession = false;
            try
            {
                // A connection owned by the caller is reused and left open.
                if (accdb == null)
                {
                    localDbSession = true;
                    accdb = new DbConnect();
                    accdb.OpenConnection(dbToken);
                }
                // The DAL writes through whichever connection accdb holds.
                netSuiteAPIStatusDAL.NetSuiteAPIStatus_Update(netSuiteAPIStatus, accdb);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (localDbSession)
                {
                    // Only a connection opened in this call is closed.
                    accdb.CloseConnection();
                    accdb = null;
                }
            }
        }
        /// <summary>
        /// Returns the status string for a document number and subsidiary, whatever the DAL gives
        /// back.
        /// </summary>
        public string GetNetSuiteAPIStatus(string DocNo, string Subsidiary, AccessToken accesstoken)
        {
             
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool localDbSession = false;
            try
            {
                // Same open-if-absent rule as the insert and update.
                if (accdb == null)
                {
                    localDbSession = true;
                    accdb = new DbConnect();
                    accdb.OpenConnection(dbToken);
                }
                string NetsuiteAPIStatus = string.Empty;
                NetSuiteAPIStatusDAL netSuiteAPIStatusDAL = new NetSuiteAPIStatusDAL();
                // The value is returned from inside the try block, and the finally block still
                // runs afterwards.
                NetsuiteAPIStatus = netSuiteAPIStatusDAL.GetNetSuiteAPIStatus(DocNo,Subsidiary, accdb);
                return NetsuiteAPIStatus;
               
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (localDbSession)
                {
                    // Closing here happens after the return value has been produced.
                    accdb.CloseConnection();
                    accdb = null;
                }
            }
        }

        /// <summary>
        /// Classifies the line from header flags in fixed precedence: WELFARE, then REIMBURSE,
        /// BENEFIT and DEPOSIT, or "" when none is set. The flags are compared as text, so a
        /// boolean True reads as "TRUE" after ToUpper.
        /// </summary>
        private void RenderPayItemType(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            if (drGLHeaderNew["WELFARE"].ToString().ToUpper().Trim() == "TRUE")
                dr["PayItemType"] = "WELFARE";

            else if (drGLHeaderNew["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE")
                dr["PayItemType"] = "REIMBURSE";

            else if (drGLHeaderNew["BENEFIT"].ToString().ToUpper().Trim() == "TRUE")
                dr["PayItemType"] = "BENEFIT";
            else

            if (drGLHeaderNew["DEPOSIT"].ToString().ToUpper().Trim() == "TRUE")
                dr["PayItemType"] = "DEPOSIT";
			else

             dr["PayItemType"] = "";
        }

        /// <summary>
        /// Reimbursement lines under F2 get the second unit value; every other case, including
        /// unknown FreeField values, gets the first. PayItemType must be set beforehand.
        /// </summary>
        private void RenderDocumentUnit(ref DataRow dr, GL glObj)
        {
            if (glObj.FreeField == "F1")
                dr["DocumentUnit"] = "0000000001";
            else if (glObj.FreeField == "F2" && dr["PayItemType"].ToString().ToUpper().Trim() == "REIMBURSE")
                dr["DocumentUnit"] = "0000000002";
            else
                dr["DocumentUnit"] = "0000000001";
        }

        /// <summary>
        /// Appends glObj.PostingDate as stored; F1 separates welfare from salary, while other
        /// FreeField values separate reimbursement from salary.
        /// </summary>
        private void RenderDocHeaderText(ref DataRow dr, GL glObj)
        {
            if (glObj.FreeField == "F1")
            {
                if (dr["PayItemType"].ToString().Trim() == "WELFARE")
                    dr["DocHeaderText"] = "LEGAL WELFARE-" + glObj.PostingDate;
                else
                    dr["DocHeaderText"] = "SALARY-" + glObj.PostingDate;
            }
            else if (glObj.FreeField == "F2" && dr["PayItemType"].ToString().ToUpper().Trim() == "REIMBURSE")
                dr["DocHeaderText"] = "REIMBURSE_PAY-" + glObj.PostingDate;
            else
                dr["DocHeaderText"] = "SALARY_PAY-" + glObj.PostingDate;
        }
        /// <summary>
        /// Suffixes period.Value by pay item type. A FreeField other than F1 or F2 leaves
        /// SourceDocumentNo untouched.
        /// </summary>
        private void RenderSourceDocumentNo(ref DataRow dr, GL glObj, Lorrerex.eSolution.ePayroll.BO.Period period)
        {
            // Under F1, a DEPOSIT line with period "202403" gives "202403_SO".
            if (glObj.FreeField == "F1")
            {
                if (dr["PayItemType"].ToString().Trim() == "WELFARE")
                    dr["SourceDocumentNo"] = period.Value + "_LegalWelfare";
                else if (dr["PayItemType"].ToString().Trim() == "BENEFIT")
                    dr["SourceDocumentNo"] = period.Value + "_SO Deduct";
                else if (dr["PayItemType"].ToString().Trim() == "DEPOSIT")
                    dr["SourceDocumentNo"] = period.Value + "_SO";
                else
                    dr["SourceDocumentNo"] = period.Value + "_Payroll";
            }
            else if (glObj.FreeField == "F2")
            {
                if (dr["PayItemType"].ToString().Trim() == "REIMBURSE")
                    dr["SourceDocumentNo"] = period.Value + "_Reimburse";
                else
                    dr["SourceDocumentNo"] = period.Value + "_Bank";
            }
        }
        /// <summary>
        /// Only F1 profit-and-loss lines outside the three excluded GL codes get a reference key
        /// built from the period year; every other line is blank.
        /// </summary>
        private void RenderReferenceKey(ref DataRow dr, GL glObj, Lorrerex.eSolution.ePayroll.BO.Period period)
        {
            if (glObj.FreeField == "F1")
            {
                if (dr["GLCode"].ToString().Trim() != "5070083E01" && dr["GLCode"].ToString().Trim() != "5030080002" && dr["GLCode"].ToString().Trim() != "6010140001" && dr["GLTYPE"].ToString().Trim() == "P")
                    dr["ReferenceKey"] = "TBE-" + period.Year;
                else
                    dr["ReferenceKey"] = "";
            }
            else
                dr["ReferenceKey"] = "";

        }

        /// <summary>
        /// Balance-sheet lines and every F2 line get no cost centre; profit-and-loss lines take the
        /// trimmed cost centre from glObj.
        /// </summary>
        private void RenderCost_Centre(ref DataRow dr, GL glObj)
        {
            if (glObj.FreeField == "F2")
            {
                dr["Cost_Centre"] = "";
            }
            else
            {
                if (dr["GLTYPE"].ToString().Trim() == "B")
                    dr["Cost_Centre"] = ""; //BALANCE Sheet Rocord
                else
                {
                    dr["Cost_Centre"] = glObj.Cost_Centre.Trim();
                    // Profit Record
                }
            }
        }

        /// <summary>
        /// Reads GLCODE_BUSINESS_AREA from the output row, so RenderGLCODE_BUSINESS_AREA must run
        /// first. Any business area blanks the cost centre.
        /// </summary>
        private void RenderGLCODE_COST_CENTRE(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            if (dr["GLCODE_BUSINESS_AREA"].ToString().Trim() == string.Empty)
            {
                // A configured blank-cost-centre GL code that matches this line's GL code
                // suppresses the cost centre.
                if (glObj.BlankCostCentreGLCode != string.Empty && glObj.BlankCostCentreGLCode == dr["GLCode"].ToString().Trim())
                {
                    dr["GLCODE_COST_CENTRE"] = "";
                }
                else
                {
                    // The header's own cost centre takes priority, and glObj's cost centre is used
                    // only when the header one is empty.
                    if (drGLHeaderNew["GLCODE_COST_CENTRE"].ToString().Trim() !=  string.Empty)
                        dr["GLCODE_COST_CENTRE"] = drGLHeaderNew["GLCODE_COST_CENTRE"].ToString().Trim();
                    else
                        dr["GLCODE_COST_CENTRE"] = glObj.Cost_Centre.Trim();
                }
            }
            else
                dr["GLCODE_COST_CENTRE"] = "";

        }

        /// <summary>
        /// Copies the header's profit centre, trimmed.
        /// </summary>
        private void RenderGLCODE_PROFIT_CENTRE(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            dr["GLCODE_PROFIT_CENTRE"] = drGLHeaderNew["GLCODE_PROFIT_CENTRE"].ToString().Trim();
        }

        /// <summary>
        /// Copies the header's business area, which RenderGLCODE_COST_CENTRE then reads from the
        /// row.
        /// </summary>
        private void RenderGLCODE_BUSINESS_AREA(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            dr["GLCODE_BUSINESS_AREA"] = drGLHeaderNew["GLCODE_BUSINESS_AREA"].ToString().Trim();
        }
    }
}
