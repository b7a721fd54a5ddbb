/*
 * Row-level rendering helpers for general-ledger export fill one or a few columns of a result
 * DataRow. Their inputs are the GL settings object, the pay period, the employee row, instance
 * state such as RUN_NO, gstMapList, companyMapcodeDictionary and the claim sequence counters, or
 * lookups made through the shared myDbConnect connection. A few table-level steps rework a whole
 * transaction table: folding negative debits into a lump-sum credit, copying amounts into debit
 * and credit columns, and regrouping lump-sum rows. Many helpers read GLType, LineDesc, GLCode,
 * PayCode or Debit_Credit from the row, so those columns must already be filled before these
 * helpers run. The row is a reference type, so ref is not needed for the column writes; only
 * groupingAfterCompleteLumpSum replaces the caller's table through ref.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel;
using System.ComponentModel;
using EpayrollServiceLibrary;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// 3.22a :: TASK :: GL Split by Employee Option
    /// 
    /// </summary>
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        #region Remove Deduction

        /// <summary>
        /// Folds negative debit lines into the lump-sum credit line and removes them. If the table
        /// has no row with IS_LUMP_SUM 'T' and Debit_Credit 'C', it returns with the table
        /// unchanged.
        /// </summary>
        private void RemoveDeduction(ref DataTable dtTransaction)
        {
            DataRow[] drMinus = dtTransaction.Select("IS_LUMP_SUM = 'T' AND Debit_Credit = 'C'");
            if (drMinus.Length == 0)
            {
                return;
            }
            // When several lump-sum credit rows exist, only the first one returned by Select
            // absorbs the deductions.
            DataRow dr = drMinus[0];
            DataRow[] dr1 = dtTransaction.Select("Amount1 < 0 AND Debit_Credit = 'D'");

            // Each debit row with a negative Amount1 has its ShowDebit subtracted from the
            // credit's ShowCredit. For example, a ShowCredit of 500 with matched ShowDebit values
            // of 20 and 30 ends at 450. Deleting inside the loop is allowed because the loop walks
            // the array returned by Select, not the Rows collection.
            foreach (DataRow drmin in dr1)
            {
                dr["ShowCredit"] = double.Parse(dr["ShowCredit"].ToString().Trim()) - double.Parse(drmin["ShowDebit"].ToString().Trim());
                drmin.Delete();
            }
            // Delete only marks the rows as Deleted; AcceptChanges removes them from the table. It
            // also commits every other pending change in the table.
            dtTransaction.AcceptChanges();
        }

        #endregion

        #region GL-SASS

        #region Financial Year Period

        /// <summary>
        /// Financial year starts in April; the period is counted so that April is period 1 and March is period 12.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="glObj"></param>
        /// <param name="period"></param>
        private void renderSASS_FinancialYearPeriod(ref DataRow dr, GL glObj, Period period)
        {
            // Month and year come from the period end date, not the start date.
            int lintMonth = int.Parse(period.EndDate.ToString("MM"));
            int lintYear = int.Parse(period.EndDate.ToString("yyyy"));
            int lintFinancialYearStart = 4;
            int lintPeriodStart = 3;
            // January to March belong to the financial year that began the previous April, so the
            // year drops by one.
            if (lintMonth < lintFinancialYearStart)
            {
                lintYear--;
            }

            int lintPeriod;
            if (lintMonth == lintPeriodStart)
            {
                lintPeriod = 12;
            }
            else
            {
                // For April, (4 - 3 + 12) % 12 = 1. For January it is (1 - 3 + 12) % 12 = 10, and
                // for December it is 9. March would give 0, which is why it is special-cased to
                // 12.
                lintPeriod = (lintMonth - lintPeriodStart + 12) % 12;
            }

            dr["YEAR"] = lintYear;
            dr["PERIOD"] = lintPeriod;
        }

        #endregion

        /// <summary>
        /// Date fields taken from the period end date.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="period"></param>
        private void renderSASS_DateRecord(ref DataRow dr, Period period)
        {
            // The slash form is for display and the compact ddMMyyyy form is for the CSV columns.
            dr["DATE"] = period.EndDate.ToString("dd/MM/yyyy");
            dr["CSV_DATE"] = period.EndDate.ToString("ddMMyyyy");
            dr["REPORT_DATE"] = period.EndDate.ToString("dd/MM/yyyy");
            dr["CSV_REPORT_DATE"] = period.EndDate.ToString("ddMMyyyy");

        }

        /// <summary>
        /// Entry is the two digit year + journal code + run no.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="period"></param>
        /// <param name="journalCode"></param>
        private void renderSASS_Entry(ref DataRow dr, Period period, string journalCode)
        {
            // The year part is the two-digit year of the period end date. RUN_NO is appended as
            // is, with no padding.
            dr["ENTRY"] = period.EndDate.ToString("yy") + journalCode + this.RUN_NO.ToString();

        }

        /// <summary>
        /// The description is copied from the GL header row only when the row is split by employee;
        /// otherwise it is blanked.
        /// </summary>
        private void renderSASS_PayitemDescription(ref DataRow dr, Period period, DataRow drGLHeaderNew, bool isSplit)
        {
            if (isSplit)
            { dr["PAYCODE_DESCRIPTION"] = drGLHeaderNew["PAYCODE_DESCRIPTION"]; }

            else //only shown for split employee records
            {
                dr["PAYCODE_DESCRIPTION"] = "";
            }

        }

        /// <summary>
        /// get from employee table. put inside row if it is going to split
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="drEmployee"></param>
        /// <param name="isSplit"></param>
        private void renderSASS_EeNo(ref DataRow dr, DataRow drEmployee, bool isSplit)
        {
            // EMP_CODE is trimmed before it is stored; unsplit rows get an empty string.
            if (isSplit)
            {
                dr["EE_NO"] = drEmployee["EMP_CODE"].ToString().Trim();
            }
            else //no need show. 
            {
                dr["EE_NO"] = "";
            }
        }

        /// <summary>
        /// Look up the creditor code from the GST mapping (GLCODE:CREDITOR)
        /// </summary>
        /// <param name="dr"></param>
        private void renderSASS_Creditor(ref DataRow dr)
        {
            // Each gstMapList entry is split on ':' and its first part is compared with the
            // trimmed GLCODE. Later matching entries overwrite earlier ones, so the last match
            // wins. If no entry matches, CREDITOR is left as it was.
            foreach (string mapping in gstMapList)
            {
                List<string> list = mapping.Split(':').ToList<string>();
                if (dr["GLCODE"].ToString().Trim() == list[0].ToString().Trim())
                    dr["CREDITOR"] = list[1].ToString().Trim();
            }

        }

        /// <summary>
        /// OUR_REF is built from the run no.
        /// </summary>
        /// <param name="dr"></param>
        private void renderSASS_OurRef(ref DataRow dr)
        {
            // The string is concatenated, not added: a RUN_NO of 12 gives "800012".
            dr["OUR_REF"] = "8000" + RUN_NO.ToString();
        }

        private void renderSASS_ClaimSortHandling(ref DataRow dr, DataRow drTransaction)
        {
            // Only the exact value "0" skips the claim handling. In that case ORI_PAYCODE and
            // IS_CLAIM_GST are not copied and the sequence is 0.
            if (drTransaction["IS_CLAIM_GST"].ToString().Trim() == "0")
            {
                dr["CLAIM_GST_SEQUENCE"] = 0;
                return;
            }

            dr["ORI_PAYCODE"] = drTransaction["ORI_PAYCODE"].ToString().Trim();
            dr["IS_CLAIM_GST"] = drTransaction["IS_CLAIM_GST"].ToString().Trim();


            // The two counters are instance fields that keep counting across calls. Rows with
            // paycode CLAIM_GST take the next value of sassClaimSequence and all other claim rows
            // take sassClaimGstSequence, so the numbers depend on the order rows are rendered.
            if (drTransaction["PAYCODE"].ToString().Trim() == "CLAIM_GST")
            {

                sassClaimSequence += 1;
                dr["CLAIM_GST_SEQUENCE"] = sassClaimSequence;
            }
            else
            {
                sassClaimGstSequence += 1;
                dr["CLAIM_GST_SEQUENCE"] = sassClaimGstSequence;
            }
        }

        #endregion


        /// <summary>
        /// IS_SPLIT is written as "T" or "F" from the split flag.
        /// </summary>
        private void renderIsSplitByEmployee(ref DataRow dr, bool isSplit)
        {
            if (isSplit) { dr["IS_SPLIT"] = "T"; }
            else dr["IS_SPLIT"] = "F";
        }

        /// <summary>
        /// Logs one GL error for every payroll history line in the period that uses a claim-GST
        /// allowance code but has no matching MEDICAL record. It only logs; it does not throw or
        /// stop the run.
        /// </summary>
        private void ValidateNoManualClaimFromPayroll
            (GL GlObj, Period period,
             ReportUtility reportUtil, Query query, Cycle cycle)
        {
            DataTable dtLowerSalaryError = new DataTable();

            // The LEFT OUTER JOIN with M.ID IS NULL keeps only history rows with no MEDICAL row
            // for the same period, paycode and cycle. The period value and year have their quotes
            // doubled. cycle.sCycle is placed between the IN quotes as given, so a value for
            // several cycles must already carry its own inner quotes and commas. The company and
            // query filters are appended unchanged.
            string strSql = " SELECT P.PAYCODE,P.EMPCODE,P.CYCLE " +
                              " from EMPLOYEE, P_HTRX as P " +
                              " LEFT OUTER JOIN MEDICAL as M on P.PERIOD = M.PERIOD_TO_TRANSFER " +
                              "   AND P.PAYCODE = M.ALLW_DED_CODE AND P.CYCLE = M.CYCLE " +
                              " where EMPLOYEE.EMP_NO = P.EMPCODE " +
                              "  AND P.PERIOD = '" + Convert.ToString(period.Value).Replace("'", "''") + "'" +
                              "  AND P.PAYCODE in (SELECT ALLOW_CODE from ALLOWNCE " +
                              "                    WHERE IS_CLAIM_GST = 'T' and YEAR ='" + Convert.ToString(period.Year).Replace("'", "''") + "' ) " +
                              "  AND P.CYCLE IN ('" + cycle.sCycle + "') " +
                              reportUtil.Company + query.XQuery + query.UQuery +
                              "  and M.ID IS NULL ";
            myDbConnect.FillTable(strSql, false, ref dtLowerSalaryError);

            // GlObj.GLErrorMsg is overwritten on each pass, so after the loop it holds the message
            // for the last offending row.
            foreach (DataRow drError in dtLowerSalaryError.Rows)
            {
                GlObj.GLErrorMsg = "Employee: " + drError["EMPCODE"].ToString().Trim() +
                                   " - Period : " + period.Value.ToString().Trim() +
                                   " - Cycle: " + drError["Cycle"].ToString().Trim() +
                                   " - Paycode: " + drError["PAYCODE"].ToString().Trim() +
                                   " not submited from Claim, Please change to non claim paycode or submit this transaction from claim.";
                glErrorLogDAL.GLErrorLog_Insert(GlObj.GLErrorMsg, myDbConnect);
            }
        }

        private void renderAESENCostCenterMapcode(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            // Balance-sheet rows (GLType "B") get no cost-centre mapcode. Other rows use the GL
            // object's custom mapcode when it is set, otherwise the employee's mapcode.
            if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["COST_CENTRE_MAPCODE"] = "";
            }
            else
                dr["COST_CENTRE_MAPCODE"] = string.IsNullOrEmpty(glObj.CUSTOM_MAPCODE) ? drEmployee["COST_CENTER_MAPCODE"].ToString().Trim() : glObj.CUSTOM_MAPCODE;
        }

        private void renderAESENReference(ref DataRow dr, Period period)
        {
            dr["REFERENCE"] = "";
            var reference = dr["LineDesc"].ToString().Trim() + " For " + period.StartDate.ToString("yyyyMM");
            // " For " plus the six-digit yyyyMM is 11 characters, so the 16-character cap leaves
            // room for only 5 characters of LineDesc. A 6-character description such as "Salary"
            // gives 17 characters, and the last month digit is cut off.
            dr["REFERENCE"] = reference.Substring(0, reference.Length >= 16 ? 16 : reference.Length);
        }

        private void renderAESENText(ref DataRow dr, Period period)
        {
            dr["TEXT"] = "";


            // LineDesc is capped at 30 characters and the suffix is 11 characters, so the text is
            // at most 41 characters before the 50-character cap.
            int len1 = dr["LineDesc"].ToString().Trim().Length >= 30 ? 30 : dr["LineDesc"].ToString().Trim().Length;
            string constText = " For " + period.StartDate.ToString("yyyyMM");
            int len2 = constText.Length >= 20 ? 20 : constText.Length;

            var text = (dr["LineDesc"].ToString().Trim() ?? "").Substring(0, len1);
            text += constText.Substring(0, len2);

            dr["TEXT"] = text.Substring(0, text.Length >= 50 ? 50 : text.Length);
        }

        private void renderAWACBusinessArea(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            dr["BUSINESS_AREA"] = drEmployee["DEPARTMENT_MAPCODE"].ToString().Trim();
        }

        private void renderAWACCostCenterMapcode(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            // The mapcode is chosen first (custom mapcode over the employee's), then read back and
            // suffixed. For example, "1234" becomes "1234ASC".
            dr["COST_CENTER_MAPCODE"] = string.IsNullOrEmpty(glObj.CUSTOM_MAPCODE) ? drEmployee["COST_CENTER_MAPCODE"].ToString().Trim() : glObj.CUSTOM_MAPCODE;

            dr["COST_CENTER_MAPCODE"] = string.Format("{0}ASC", dr["COST_CENTER_MAPCODE"]);

        }

        private void renderAWACProfitMapcode(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            // The mapcode is chosen the same way as the cost centre but gets no suffix.
            dr["PROFIT_MAPCODE"] = string.IsNullOrEmpty(glObj.CUSTOM_MAPCODE) ? drEmployee["COST_CENTER_MAPCODE"].ToString().Trim() : glObj.CUSTOM_MAPCODE;
        }

        private void renderAWACLineItemText(ref DataRow dr, GL glObj, Period period)
        {
            // MMMyy gives the month abbreviation in the current culture followed by a two-digit
            // year. The whole text is then cut to 50 characters.
            dr["LINE_ITEM_TEXT"] = "PAYROLL " + period.StartDate.ToString("MMMyy").Trim() + "-" + dr["LineDesc"].ToString().Trim();

            if (dr["LINE_ITEM_TEXT"].ToString().Length > 50)
            {
                dr["LINE_ITEM_TEXT"] = dr["LINE_ITEM_TEXT"].ToString().Substring(0, 50);
            }
        }

        /// <summary>
        /// Every row with Debit_Credit exactly "D" fills AMOUNT_DEBIT from ShowDebit; every other
        /// value, including padded or empty ones, fills AMOUNT_CREDIT from ShowCredit. Each row
        /// fills only one of the two columns, and the other keeps its previous value.
        /// </summary>
        private void convertAmountDebitCreditBothPositive(ref DataTable dtTransaction)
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
        /// The first generate inserts the records exported to GL, a later generate updates them.
        /// Lump sum records have no duplicate check, so the amounts are grouped and summed here.
        /// ex : 1st time of generate -> $100, 2nd time of generate -> update $100 to $200. Special case for lump sum only
        /// </summary>
        /// <param name="dtTransaction"></param>
        private void groupingAfterCompleteLumpSum(ref DataTable dtTransaction)
        {
            // Rows are grouped on trimmed GLCode, Debit_Credit, COST_CENTRE, EE_NO and
            // PAYCODE_DESCRIPTION; these must be non-null strings or Trim fails. CopyToDataTable
            // throws on an empty sequence, so an empty input table raises an exception here.
            dtTransaction = dtTransaction.AsEnumerable()
                             .GroupBy(r => new { GLCode = r.Field<string>("GLCode").Trim(), DebitCredit = r.Field<string>("Debit_Credit").Trim(), CostCenter = r.Field<string>("COST_CENTRE").Trim(), EENO = r.Field<string>("EE_NO").Trim(), PaycodeDesc = r.Field<string>("PAYCODE_DESCRIPTION").Trim() })
                             .Select(g =>
                             {
                                 // The first row of each group is changed in place and kept, so
                                 // its other columns represent the whole group. For example, two
                                 // rows with ShowDebit 100 and 50 become one row with 150.
                                 DataRow first = g.First();
                                 first.SetField("ShowDebit", g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                                 first.SetField("ShowCredit", g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                                 return first;
                             }).CopyToDataTable();
            // CopyToDataTable builds a new table with a default name, so the name is set again on
            // the replacement table.
            dtTransaction.TableName = "Result";
        }

        private void RenderOrderId(ref DataRow dr, GL glObj, DataRow drEmployee = null)
        {
            // Only this GL code gets an order id, and for every other code OrderId is left
            // untouched. drEmployee defaults to null but is read in this branch. The mapping is
            // looked up by employee company, GL department and the activity "BLANKEMPTY", and only
            // profit-and-loss rows (GLType "P") receive the ORDER_ID.
            if (glObj.CODE == "JCD")
            {
                GLDepActCodeMappingDAL glDepActCodeMappingDAL = new GLDepActCodeMappingDAL();
                DataTable dtDepCostMapping = glDepActCodeMappingDAL.Load(new GLDepActCodeMapping
                {
                    CompanyCode = drEmployee["COMPANY"].ToString().Trim(),
                    DepartmentCode = glObj.Department.Trim(),
                    ActivityCode = "BLANKEMPTY"
                }, myDbConnect);

                if (dtDepCostMapping != null && dtDepCostMapping.Rows.Count > 0 && !(dtDepCostMapping.Rows[0]["ORDER_ID"] is DBNull))
                    dr["OrderId"] = dr["GLType"].ToString() == "P" ? dtDepCostMapping.Rows[0]["ORDER_ID"].ToString().Trim() : "";
                else
                    dr["OrderId"] = "";
            }
        }

        private void RenderDepartmentDescription(ref DataRow dr, GL glObj)
        {
            CodeDAL codeDAL = new CodeDAL();
            Code code = new Code();
            code.Category.Code = "DEP";
            code.CODE = glObj.Department.Trim();
            DataTable dtCode = new DataTable();

            dtCode = codeDAL.LoadCodeandDescriptionbyCategoryandCode(code, myDbConnect);
            // If no DEP code row exists or its DESC is null, the department code itself is used as
            // the description.
            dr["DEPARTMENT_DESC"] = dtCode != null && dtCode.Rows.Count > 0 && !(dtCode.Rows[0]["DESC"] is DBNull)
                ? dtCode.Rows[0]["DESC"].ToString().Trim() : glObj.Department.Trim();

        }

        private void RenderPeriod(ref DataRow dr, Period period, string periodFormat)
        {
            // The format string comes from the caller and is applied to the period end date.
            dr["Period"] = period.EndDate.ToString(periodFormat);
        }

        private void RenderCompanyCode(ref DataRow dr, DataRow drEmployee, GL glObj = null)
        {
            // Only for this GL code are company codes 001, 002 and 003 translated to SG01, SG02
            // and SG07; any other company, or any other GL code, keeps the employee's company
            // code.
            if (glObj != null && glObj.CODE == "JCD")
            {
                string comp = drEmployee["COMPANY"].ToString().Trim();
                if (comp == "001")
                    dr["COMPANY"] = "SG01";
                else if (comp == "002")
                    dr["COMPANY"] = "SG02";
                else if (comp == "003")
                    dr["COMPANY"] = "SG07";
                else
                    dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
            }
            else
            {
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
            }
        }

        private void RenderEmployeeName(ref DataRow dr, DataRow drEmployee)
        {
            dr["EMPNAME"] = drEmployee["EMP_NAME"].ToString().Trim();
        }

        private void RenderCompanyCodeMappingData(ref DataRow dr, DataRow drEmployee, AccessToken accessToken)
        {
            CompanyCodeMappingBAL compCodeMappingBAL = new CompanyCodeMappingBAL();
            DataTable dtCompanyCodeMapping = new DataTable();
            // The mapping is loaded through the company-code BAL with the access token rather than
            // myDbConnect, and the result must contain at least one table. Only the first row is
            // used, and when there is none the three columns are left unchanged.
            dtCompanyCodeMapping = compCodeMappingBAL.Load(accessToken, new CompanyCodeMapping(drEmployee["COMPANY"].ToString().Trim(), "", "")).Tables[0];
            if (dtCompanyCodeMapping.Rows.Count > 0)
            {
                dr["TSCompanyCode"] = dtCompanyCodeMapping.Rows[0]["CODE"].ToString().Trim();
                dr["SAPCompanyCode"] = dtCompanyCodeMapping.Rows[0]["SAP_COMPANY_CODE"].ToString().Trim();
                dr["SAPOfficeCode"] = dtCompanyCodeMapping.Rows[0]["SAP_OFFICE_CODE"].ToString().Trim();
            }


        }

        private void RenderCodeMappingData(ref DataRow dr, DataRow drEmployee)
        {
            // The COM code row for the employee's company supplies the paying, charging and
            // profit-centre codes.
            Dictionary<string, object> htCode = new Dictionary<string, object>() { { "Category", "COM" }, { "Code", drEmployee["COMPANY"].ToString().Trim() } };

            CodeDAL codeDAL = new CodeDAL();
            DataTable dtCodeMapping = codeDAL.Load(new CodeMapping(), htCode, myDbConnect);


            if (dtCodeMapping != null && dtCodeMapping.Rows.Count > 0)
            {
                dr["PayingCode"] = !(dtCodeMapping.Rows[0]["MAPCODE"] is DBNull) ? dtCodeMapping.Rows[0]["MAPCODE"].ToString().Trim() : "";
                dr["ChargingCode"] = !(dtCodeMapping.Rows[0]["N1CLAIM"] is DBNull) ? dtCodeMapping.Rows[0]["N1CLAIM"].ToString().Trim() : "";
                // PROFIT_CTR is filled only for balance-sheet rows with a non-null N2CLAIM and is
                // blank otherwise. When no code row exists, all three columns are left unchanged.
                dr["PROFIT_CTR"] = !(dtCodeMapping.Rows[0]["N2CLAIM"] is DBNull) && dr["GLType"].ToString().Trim() == "B" ? dtCodeMapping.Rows[0]["N2CLAIM"].ToString().Trim() : "";
            }
        }

        private void RenderTimeKeeper(ref DataRow dr, DataRow drEmployee)
        {
            CodeDAL codeDAL = new CodeDAL();
            Code code = new Code();
            code.Category.Code = "CAT";
            code.CODE = drEmployee["CATEGORY"].ToString().Trim();
            DataTable dt = new DataTable();
            // The category lookup returns a data reader, which is loaded into a DataTable so the
            // first row can be read.
            IDataReader dr1 = codeDAL.Load(code, myDbConnect);
            dt.Load(dr1);

            if (dt.Rows.Count > 0)
            {
                // When the category's TIMEKEEPER flag is true, the value is the EMPCODE already on
                // the result row, not a column of the employee row. A false or null flag gives an
                // empty string, and a category with no row leaves the column unchanged.
                dr["TimeKeeper"] = dt.Rows[0]["TIMEKEEPER"] != DBNull.Value ? (Convert.ToBoolean(dt.Rows[0]["TIMEKEEPER"]) ? dr["EMPCODE"].ToString().Trim() : "") : "";
            }
        }

        private void RenderPayItemDescription(ref DataRow dr, GL glObj, DataRow drEmployee = null, Period period = null)
        {
            // The custom branch applies only to the two GL codes named here and only when the GL
            // object is marked as a custom report. This branch reads both period and drEmployee,
            // which default to null.
            if ((glObj.CODE == "ACCOR" || glObj.CODE == "QANTAS") && glObj.IsCustomGLReport)
            {
                if (dr["GLCode"].ToString().Trim() == "CSG099")
                    dr["PayItemDesc"] = "CPF PAYABLE " + period.EndDate.ToString("MMyy");
                else if (dr["GLCode"].ToString().Trim() == "0081200")
                    dr["PayItemDesc"] = "CPF CONTRIBUTION " + period.EndDate.ToString("MMyy") + " (SDL+SINDA/MBMF/CDAC) ";
                else if (dr["GLCode"].ToString().Trim() == "5100318" || dr["GLCode"].ToString().Trim() == "5100317")
                    dr["PayItemDesc"] = "SALARY PAYMENT " + period.EndDate.ToString("MMyy");
                else if (dr["GLCode"].ToString().Trim() == "0060000")
                    dr["PayItemDesc"] = "SALARY PAYMENT " + period.EndDate.ToString("MMyy");
                else
                {
                    // Lines with none of the fixed GL codes are described by report type. The
                    // BONUACCRU type needs the paycode BONUACCRU or EXBONUACCRU to get a bonus
                    // text; any other paycode falls through to the generic form. In each form the
                    // employee alias is used when it is non-empty, otherwise the employee code.
                    if (glObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")
                    {
                        dr["PayItemDesc"] = drEmployee["EMP_ALIAS"].ToString().Trim() == string.Empty ? "ANNU LEAVE BAL - " + period.EndDate.ToString("MMyy") + " - " + drEmployee["EMP_CODE"].ToString().Trim() : "ANNU LEAVE BAL - " + period.EndDate.ToString("MMyy") + " - " + drEmployee["EMP_ALIAS"].ToString().Trim();
                    }
                    else if (glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" && dr["PayCode"].ToString().Trim().ToUpper() == "BONUACCRU")
                    {
                        dr["PayItemDesc"] = drEmployee["EMP_ALIAS"].ToString().Trim() == string.Empty ? "BONUS - " + period.EndDate.ToString("MMyy") + " - " + drEmployee["EMP_CODE"].ToString().Trim() : "BONUS - " + period.EndDate.ToString("MMyy") + " - " + drEmployee["EMP_ALIAS"].ToString().Trim();
                    }
                    else if (glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" && dr["PayCode"].ToString().Trim().ToUpper() == "EXBONUACCRU")
                    {
                        dr["PayItemDesc"] = drEmployee["EMP_ALIAS"].ToString().Trim() == string.Empty ? "EXTRA BONUS - " + period.EndDate.ToString("MMyy") + " - " + drEmployee["EMP_CODE"].ToString().Trim() : "EXTRA BONUS - " + period.EndDate.ToString("MMyy") + " - " + drEmployee["EMP_ALIAS"].ToString().Trim();
                    }
                    else
                    {
                        // Generic form: with an empty alias, employee code "E01" and paycode "OT",
                        // the text is "E01 OT" followed by the MMyy of the period end.
                        dr["PayItemDesc"] = drEmployee["EMP_ALIAS"].ToString().Trim() == string.Empty ? drEmployee["EMP_CODE"].ToString().Trim() + " " + dr["PayCode"].ToString().Trim() + " " + period.EndDate.ToString("MMyy") : drEmployee["EMP_ALIAS"].ToString().Trim() + " " + dr["PayCode"].ToString().Trim() + " " + period.EndDate.ToString("MMyy");
                    }
                }

                // The custom description is trimmed and cut to 50 characters.
                if (dr["PayItemDesc"].ToString().Trim() != "" && dr["PayItemDesc"].ToString().Trim().Length > 50)
                    dr["PayItemDesc"] = dr["PayItemDesc"].ToString().Trim().Substring(0, 50);

            }
            else
            {
                GlheadernewDAL glHeaderNewDAL = new GlheadernewDAL();
                // Outside the custom branch, the description comes from the first allowance row
                // for glObj.PAYCODE, not the row's own PayCode, and is empty when nothing is
                // found.
                DataTable dtParaList = glHeaderNewDAL.GetAllAllowCodesAndDesc(myDbConnect, glObj.PAYCODE);
                if (dtParaList != null && dtParaList.Rows.Count > 0)
                    dr["PayItemDesc"] = dtParaList.Rows[0]["DESCRIPTION"].ToString().Trim();
                else
                    dr["PayItemDesc"] = "";
            }
        }

        /// <summary>
        /// A null header returns false without a query. The shared connection is opened here only
        /// when none exists, and only a connection opened here is closed and reset to null in
        /// finally. A connection the caller already opened is reused and left open.
        /// </summary>
        private bool IsAssignmentSet(GLHeaderNew glHeader, AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            GlheadernewDAL glHeaderNewDAL = new GlheadernewDAL();
            bool isConnOpen = false;
            DataSet dsAssignment = new DataSet();

            try
            {
                if (myDbConnect == null)
                {
                    isConnOpen = true;
                    myDbConnect = new DbConnect();
                    myDbConnect.OpenConnection(dbToken);
                }

                return glHeader != null ? glHeaderNewDAL.IsAssignmentSet(glHeader, myDbConnect) : false;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (isConnOpen)
                {
                    myDbConnect.CloseConnection();
                    myDbConnect = null;
                }
            }
        }

        private bool IsDivisionExcluded(string division, AccessToken accessToken)
        {
            // The excluded-division list is the EXCL_DIV GL parameter for the current company
            // code.
            string strExcludedDivisions = GLPara_GetParameter(new GL { CODE = GetCODE(accessToken), KEY = "EXCL_DIV" }, accessToken);
            // The list may be separated by commas, semicolons, pipes, spaces or single quotes, and
            // empty pieces are dropped. For example, "ADM, HR" yields ADM and HR. Both sides are
            // upper-cased, so "hr" matches.
            string[] excludedDivisions = strExcludedDivisions.ToUpper().Split(new[] { ',', ';', '|', ' ', '\'' }, StringSplitOptions.RemoveEmptyEntries);
            if (excludedDivisions.Any(d => d.Trim() == division.ToUpper().Trim()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Every output-mapping row is loaded on each call and tested against the employee and the
        /// result row. Matching rows write Value1 into the result column named by Key1, and a later
        /// match for the same key overwrites an earlier one.
        /// </summary>
        private void RenderGLOutputMapping(ref DataRow drResult, DataRow drEmployee, AccessToken accessToken)
        {
            DataSet dsMapping = this.Load(new GLOutputMapping(), accessToken);
            DataTable dtMapping = dsMapping != null && dsMapping.Tables.Count > 0 ? dsMapping.Tables[0] : new DataTable();

            foreach (DataRow drMap in dtMapping.Rows)
            {
                //Check condition 1
                string condition1 = drMap["Condition1"].ToString().Trim();
                bool cond1 = false;

                // "==" and "<>" compare the employee column named by Category1 with CatVal1, and
                // are false when the category is blank. Any other operator passes only when the
                // category is blank, which means no condition. A category naming a column the
                // employee row lacks throws when indexed.
                if (condition1 == "==")
                    cond1 = drMap["Category1"].ToString().Trim() != "" ? drEmployee[drMap["Category1"].ToString().Trim()].ToString().Trim() == drMap["CatVal1"].ToString().Trim() : false;
                else if (condition1 == "<>")
                    cond1 = drMap["Category1"].ToString().Trim() != "" ? drEmployee[drMap["Category1"].ToString().Trim()].ToString().Trim() != drMap["CatVal1"].ToString().Trim() : false;
                else
                    cond1 = drMap["Category1"].ToString().Trim() != "" ? false : true;

                //Check condition 2
                string condition2 = drMap["Condition2"].ToString().Trim();
                bool cond2 = false;

                if (condition2 == "==")
                    cond2 = drMap["Category2"].ToString().Trim() != "" ? drEmployee[drMap["Category2"].ToString().Trim()].ToString().Trim() == drMap["CatVal2"].ToString().Trim() : false;
                else if (condition2 == "<>")
                    cond2 = drMap["Category2"].ToString().Trim() != "" ? drEmployee[drMap["Category2"].ToString().Trim()].ToString().Trim() != drMap["CatVal2"].ToString().Trim() : false;
                else
                    cond2 = drMap["Category2"].ToString().Trim() != "" ? false : true;

                //Check Paycode Condition
                bool condPay = drResult["PayCode"].ToString().Trim() == drMap["PayCode"].ToString().Trim();

                // Both employee conditions and an exact, trimmed paycode match are required. A
                // Key1 naming a column the result table lacks is skipped silently.
                if (cond1 && cond2 && condPay)
                {
                    if (drResult.Table.Columns.Contains(drMap["Key1"].ToString().Trim()))
                    {
                        drResult[drMap["Key1"].ToString().Trim()] = drMap["Value1"].ToString().Trim();
                    }
                }


            }
        }

        private void RenderCostCentre(ref DataRow dr, GL glObj, DataRow drEmployee = null)
        {

            // The branches are tried in order and the first match wins. The first code reads the
            // department and activity mapping, and only P rows get its COSTCENTRE_CODE. The later
            // branches give fixed values for certain codes on balance-sheet rows or on one GL
            // code. Everything else takes the GL object's cost centre.
            if (glObj.CODE == "JCD")
            {
                GLDepActCodeMappingDAL glDepActCodeMappingDAL = new GLDepActCodeMappingDAL();
                DataTable dtDepCostMapping = glDepActCodeMappingDAL.Load(new GLDepActCodeMapping
                {
                    CompanyCode = drEmployee["COMPANY"].ToString().Trim(),
                    DepartmentCode = glObj.Department.Trim(),
                    ActivityCode = "BLANKEMPTY"
                }, myDbConnect);

                if (dtDepCostMapping != null && dtDepCostMapping.Rows.Count > 0 && !(dtDepCostMapping.Rows[0]["COSTCENTRE_CODE"] is DBNull))
                    dr["Cost_Centre"] = dr["GLType"].ToString() == "P" ? dtDepCostMapping.Rows[0]["COSTCENTRE_CODE"].ToString().Trim() : "";
                else
                    dr["Cost_Centre"] = "";
            }
            else if (glObj.CODE == "APE" && dr["GLType"].ToString().Trim() == "B")
            {
                dr["Cost_Centre"] = "A9999";
            }
            else if (glObj.CODE == "ACCOR" && glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL" && dr["GLCode"].ToString().Trim() == "6620900")//OT GL Code
                dr["Cost_Centre"] = "50";
            else if ((glObj.CODE == "ACCOR" || glObj.CODE == "QANTAS" || glObj.CODE == "PAN" || glObj.CODE == "PAN_CL") && dr["GLType"].ToString().Trim() == "B")
                dr["Cost_Centre"] = "";
            else
                dr["Cost_Centre"] = glObj.Cost_Centre.Trim();
        }

        private void RenderCostCentreDescription(ref DataRow dr, GL glObj)
        {
            // The description comes from the GL object, trimmed, whatever cost centre the row
            // received.
            dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc.Trim();
        }

        private bool isBreakDown(DataRow dr, DataRow drGlHeaderNew)
        {
            // Debit rows take the header's DrBreak flag and all other rows take CrBreak.
            string istrBreakName = "";
            istrBreakName = dr["Debit_Credit"].ToString().Trim() == "D" ?
                          drGlHeaderNew["DrBreak"].ToString().Trim() : drGlHeaderNew["CrBreak"].ToString().Trim();

            // Only "T", "1" or "Y" count as true, matched case-sensitively, so "y" or "t" gives
            // false.
            if (istrBreakName == "T" || istrBreakName == "1" || istrBreakName == "Y")
            {
                return true;
            }
            return false;
        }

        #region GL-TSADIS

        private void renderTSASAPCostCentre(ref DataRow dr, GL glObj, DataRow drGlHeaderNew)
        {
            // Both columns are cleared first, so balance-sheet rows end with an empty description.
            // Their cost centre is the header's debit or credit profit centre, chosen by the row's
            // side.
            dr["Cost_Centre"] = "";
            dr["Cost_Centre_Desc"] = "";
            if (dr["GLType"].ToString().Trim() == "B")
            {
                dr["Cost_Centre"] = dr["Debit_Credit"].ToString().Trim() == "D" ? drGlHeaderNew["DR_PROFIT_CENTER"].ToString().Trim() : drGlHeaderNew["CR_PROFIT_CENTER"].ToString().Trim();
            }
            else
            {
                dr["Cost_Centre"] = glObj.Cost_Centre;
                dr["Cost_Centre_Desc"] = glObj.Cost_Centre_Desc;
            }
        }

        private void renderTSASAPDescription(ref DataRow dr, DataRow drEmployee, bool isBreakDown)
        {
            dr["Description"] = dr["LineDesc"].ToString().Trim();

            // Breakdown rows append the employee code and name to the line description, separated
            // by spaces.
            if (isBreakDown)
            {
                dr["Description"] = dr["Description"].ToString().Trim() + " " + drEmployee["EMP_CODE"].ToString().Trim() + " " + drEmployee["EMP_NAME"].ToString().Trim();
            }
        }
        #endregion

        #region GL-TSADIS2

        private void renderTSADIS_COMPANY_CODE(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            dr["COMPANY_CODE"] = drEmployee["Company"].ToString().Trim();

        }

        private void renderTSADIS_COMPANY_MAPCODE(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            string COMPANY_MAPCODE = "";
            // On a miss, TryGetValue overwrites the empty-string initial value with null, and that
            // null is written to the column.
            companyMapcodeDictionary.TryGetValue(drEmployee["Company"].ToString().Trim(), out COMPANY_MAPCODE);

            dr["COMPANY_MAPCODE"] = COMPANY_MAPCODE;

        }

        /// <summary>
        /// 3.22a :: TASK :: Added For Split by Cost Center
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="glObj"></param>
        private void renderTSADIS_COST_CENTER_C1(ref DataRow dr, GL glObj)
        {
            // The cost centre is cut into fixed slices at positions 0–4, 5–6 and 7–11, so it must
            // be at least 12 characters long or Substring throws. For example, "ABCDE12FGHIJ"
            // gives "ABCDE", "12" and "FGHIJ".
            dr["COST_CENTER_C1"] = glObj.Cost_Centre.Substring(0, 5);
        }
        private void renderTSADIS_COST_CENTER_C2(ref DataRow dr, GL glObj)
        {
            // The second slice takes the two characters at positions 5 and 6.
            dr["COST_CENTER_C2"] = glObj.Cost_Centre.Substring(5, 2);
        }
        private void renderTSADIS_COST_CENTER_C3(ref DataRow dr, GL glObj)
        {
            // The third slice takes the five characters at positions 7 to 11.
            dr["COST_CENTER_C3"] = glObj.Cost_Centre.Substring(7, 5);
        }

        #endregion
    }
}
