/*
 * Fills client-specific output columns on one GL journal row (`dr`) by choosing a block from the
 * GL object's CODE, sometimes narrowed by report-type flags. Each block copies values from the
 * employee row, the transaction row, the GL header row, the period or the GL object itself. It
 * then calls Render helpers of this partial class, which write more columns into the same row, and
 * in some cases looks up code mappings through CodeDAL. The first two checks are standalone ifs.
 * Everything from the third check on is a single if/else-if chain, so at most one of those blocks
 * runs per call. Several blocks read columns that earlier statements in the same block wrote, so
 * the order of calls inside a block matters. Some blocks rely on class-level state such as cached
 * parameters, lookup tables and fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.Class;
using EpayrollServiceLibrary;
using System.ComponentModel;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Globalization;
using Lorrerex.Misc;

using DataTable = System.Data.DataTable;



namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        /// <summary>
        /// Process custom insert
        /// </summary>
        /// <param name="dr">dr</param>
        /// <param name="glObj">glObj</param>
        /// <param name="accesstoken">accesstoken</param>
        private void ProcessCustomInsert(ref DataRow dr, GL glObj,Period period, DataRow drEmployee, DataRow drTransaction, DataRow drGLHeaderNew, AccessToken accesstoken)
        {
            // One CodeDAL instance serves every mapping lookup below, except in the two blocks
            // that replace it with a fresh instance. codeObj is filled in only by the blocks that
            // query by category and code.
            CodeDAL codeDAL = new CodeDAL();
            Code codeObj = new Code();

            #region process Custom Insert for GLCode
            // Runs only when both the code matches and the GL object is flagged as a custom GL
            // report. A matching code without the flag falls through to the chain below and
            // matches none of its branches.
            if (glObj.CODE == "SIDLEY" && glObj.IsCustomGLReport)
            {
                // Organisation columns start from the employee row, and the contract currency
                // comes from the transaction's FCURR_CODE. GLType B rows overwrite some of these
                // straight after.
                dr["DIVISION"] = drEmployee["DIVISION"].ToString().Trim();
                dr["CLASSIFICATION"] = drEmployee["CLASSIFICATION"].ToString().Trim();
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                dr["CONTRACT_CURRENCY"] = drTransaction["FCURR_CODE"].ToString().Trim();

                // For GLType B rows, cost centre, company and division become fixed codes,
                // replacing the employee values copied just above.
                if (dr["GLType"].ToString().Trim() == "B")
                {
                    dr["Cost_Centre"] = "000";
                    dr["COMPANY"] = "311";
                    dr["DIVISION"] = "011";
                }

                // VALUE6 is blanked on every row of this block, whatever its type.
                dr["VALUE6"] = "";
                // When amounts are summed per employee, GLType B rows get an empty EMPCODE. Any
                // other GLType keeps the employee's code, so only non-B lines stay split by
                // employee.
                if (glObj.IsSumAndInsertByEmployee)
                {
                    if (dr["GLType"].ToString().Trim() == "B")
                        dr["EMPCODE"] = string.Empty;
                    else
                        dr["EMPCODE"] = drEmployee["EMP_CODE"].ToString().Trim();
                }

                // Swaps between two GL codes based on the contract currency set above. The second
                // test runs after the first, but it only fires for SGD while the first only fires
                // for USD. A row is therefore never swapped back: a USD row moved to 000101503000
                // fails the SGD test and stays there.
                if (dr["GLCode"].ToString().Trim() == "000101501000" && dr["CONTRACT_CURRENCY"].ToString().Trim() == "USD")
                    dr["GLCode"] = "000101503000";
                if (dr["GLCode"].ToString().Trim() == "000101503000" && dr["CONTRACT_CURRENCY"].ToString().Trim() == "SGD")
                    dr["GLCode"] = "000101501000";
            }

            // Also a standalone if, not part of the chain that follows.
            if (glObj.CODE == "CBM")
            {
                RenderDepartment(ref dr, glObj);
                RenderDepartmentDescription(ref dr, glObj);
                // The format string holds a backslash-escaped apostrophe, so the period renders as
                // an abbreviated month, a literal apostrophe, then a two-digit year.
                RenderPeriod(ref dr, period, "MMM\\'yy");

                // The department columns were rendered for every row, but GLType B rows end with
                // empty cost centre columns.
                if (dr["GLType"].ToString().Trim() == "B")
                {
                    dr["Cost_Centre"] = string.Empty;
                    dr["COST_CENTRE_DESC"] = string.Empty;
                }
            }

            // The if/else-if chain starts here, so from this point only the first matching branch
            // runs.
            if (glObj.CODE == "BMWL")
            {
                RenderDepartment(ref dr, glObj);
                RenderDepartmentDescription(ref dr, glObj);
                // The company code is rendered without a GL object (null third argument), and
                // company-code mapping data is rendered after it. The later steps of this block
                // read the TimeKeeper and SAPOfficeCode columns of the row.
                RenderCompanyCode(ref dr, drEmployee, null);
                RenderEmployeeName(ref dr, drEmployee);
                RenderCompanyCodeMappingData(ref dr, drEmployee, accesstoken);

                // The time keeper is rendered only for GLType P rows.
                if (dr["GLType"].ToString().Trim() == "P")
                    RenderTimeKeeper(ref dr, drEmployee);

                // A condition built from the GL object's pay code and category decides whether an
                // assignment exists. The pay item description is rendered only when
                // IsAssignmentSet returns true.
                GLHeaderNew asgnCond = new GLHeaderNew();
                asgnCond.AllowCode = glObj.PAYCODE;
                asgnCond.Category = glObj.Category;

                if (IsAssignmentSet(asgnCond, accesstoken))
                    RenderPayItemDescription(ref dr, glObj);

                // For P rows, the cost centre and its description survive only when TimeKeeper is
                // empty; otherwise both are blanked. All other rows get SAPOfficeCode plus a fixed
                // suffix in both columns, for example office code "AB" gives "AB002S19".
                if (dr["GLType"].ToString().Trim() == "P")
                {
                    dr["Cost_Centre"] = dr["TimeKeeper"].ToString().Trim() == "" ? dr["Cost_Centre"].ToString().Trim() : "";
                    dr["COST_CENTRE_DESC"] = dr["TimeKeeper"].ToString().Trim() == "" ? dr["COST_CENTRE_DESC"].ToString().Trim() : "";
                }
                else
                {
                    dr["Cost_Centre"] = dr["SAPOfficeCode"].ToString().Trim() + "002S19";
                    dr["COST_CENTRE_DESC"] = dr["SAPOfficeCode"].ToString().Trim() + "002S19";
                }

                // Output GL mapping is applied to debit lines only; credit lines keep their GL
                // code.
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                    RenderGLOutputMapping(ref dr, drEmployee, accesstoken);
            }

            else if (glObj.CODE == "PSSB")
            {
                // Company code and code mapping data are rendered before the row's PayingCode and
                // ChargingCode columns are read below.
                RenderCompanyCode(ref dr, drEmployee, null);
                RenderCodeMappingData(ref dr, drEmployee);

                // department mapping
                Dictionary<string, object> cond = new Dictionary<string, object> { { "Category", "COM" }, { "Code", drEmployee["COMPANY"].ToString().Trim() } };
                DataTable tblDetails1 = codeDAL.Load(new CodeMapping(), cond, DefaultConnectionObj);
                // The department lookup uses category DEP and the GL object's department code.
                cond = new Dictionary<string, object> { { "Category", "DEP" }, { "Code", glObj.Department.Trim() } };
                tblDetails1 = codeDAL.Load(new CodeMapping(), cond, DefaultConnectionObj);
                string departmentCode = string.Empty;
                // Only the first mapping row is used. A missing table, no rows or a DBNull MAPCODE
                // all leave departmentCode empty.
                if (tblDetails1 != null && tblDetails1.Rows.Count > 0)
                    // Department mapcode
                    departmentCode = tblDetails1.Rows[0]["MAPCODE"] is DBNull ? "" : tblDetails1.Rows[0]["MAPCODE"].ToString().Trim();

                // P rows get PayingCode, ChargingCode and the department map code joined with no
                // separator: "01", "02" and "D3" give "0102D3". Other rows get an empty cost
                // centre, and the description mirrors whatever the cost centre became.
                dr["Cost_Centre"] = dr["GLType"].ToString().Trim() == "P" ? dr["PayingCode"].ToString() + dr["ChargingCode"].ToString() + departmentCode : "";
                dr["COST_CENTRE_DESC"] = dr["Cost_Centre"];
                // The department is rendered for every row, but its description is filled only for
                // P rows. Other rows get an empty DEPARTMENT_DESC.
                RenderDepartment(ref dr, glObj);
                if (dr["GLType"].ToString().Trim() == "P")
                {
                    RenderDepartmentDescription(ref dr, glObj);
                }
                else
                {
                    dr["DEPARTMENT_DESC"] = "";
                }

                // P rows have the department description appended to LineDesc after one space,
                // using the value set just above.
                if (dr["GLType"].ToString().Trim() == "P")
                    dr["LineDesc"] = dr["LineDesc"].ToString().Trim() +' ' + dr["DEPARTMENT_DESC"].ToString().Trim();

            }

            else if (glObj.CODE == "YMCA")
            {
                // Only pay code PARK is remapped: debit lines get one fixed cost centre and credit
                // lines another. Rows with other pay codes, or a Debit_Credit value other than D
                // or C, keep their cost centre.
                if (dr["Paycode"] != null && dr["Paycode"].ToString() == "PARK" && dr["Debit_Credit"].ToString().Trim() == "D")
                    dr["Cost_Centre"] = "101010";
                else if (dr["Paycode"] != null && dr["Paycode"].ToString() == "PARK" && dr["Debit_Credit"].ToString().Trim() == "C")
                    dr["Cost_Centre"] = "401000";
            }

            else if (glObj.CODE == "CHEERSC" && glObj.IsCustomGLReport)
            {
                // Department and its description are rendered, and only when the custom-report
                // flag is also set.
                RenderDepartment(ref dr, glObj);
                RenderDepartmentDescription(ref dr, glObj);
            }

            else if (glObj.CODE == "TGS")
            {
                // Applies only to the text report type.
                if (glObj.GLProcessReportType.Trim() == "text")
                {
                    // balansheet_cst is a class field used as a cache. It is fetched once through
                    // GLPara_GetParameter with KEY CST_BS, and later rows reuse it while it is
                    // non-empty. The KEY assignment stays on the caller's GL object.
                    if (balansheet_cst == string.Empty)
                    {
                        glObj.KEY = "CST_BS";
                        balansheet_cst = GLPara_GetParameter(glObj, accesstoken);
                    }
                    // A row whose cost centre equals the cached parameter gets a fixed
                    // description. Any other row gets its description from
                    // RenderCostCentreDescription.
                    if (dr["Cost_Centre"].ToString().Trim() == balansheet_cst) dr["COST_CENTRE_DESC"] = "Default Singapore";
                    else RenderCostCentreDescription(ref dr, glObj);
                }
            }

            else if (glObj.CODE == "JCD" &&
                glObj.GLProcessReportType == "text")
            {
                // Applies only to the text report type. PayItemDesc and Department must be
                // rendered before TEXT is built from them on the last line of this block.
                RenderCostCentre(ref dr, glObj, drEmployee);
                RenderProfitCentre(ref dr, glObj, drEmployee);
                RenderOrderId(ref dr, glObj, drEmployee);
                RenderTransactionType(ref dr, glObj);
                RenderCompanyCode(ref dr, drEmployee, glObj);
                RenderPayItemDescription(ref dr, glObj);
                RenderDepartment(ref dr, glObj);
                // TEXT is the pay item description, one space, then the department, for example
                // "Salary" and "Finance" give "Salary Finance".
                dr["TEXT"] = dr["PayItemDesc"].ToString().Trim() + " " + dr["Department"].ToString().Trim();
            }

            else if (glObj.CODE == "APE" && glObj.GLProcessReportType == "text")
            {
                // Cost centre is rendered without an employee row (null argument), then company
                // code and department.
                RenderCostCentre(ref dr, glObj, null);
                RenderCompanyCode(ref dr, drEmployee, glObj);
                RenderDepartment(ref dr, glObj);
            }
            else if (glObj.CODE == "SOAP" &&
                     glObj.GLProcessReportType == "text")
            {
                // Status and company are rendered, then the TEXT column, which also receives the
                // period.
                RenderStatus(ref dr, glObj);
                RenderCOMPANY(ref dr, drEmployee, glObj);
                // ENTRY_DATE is today's local date in yyyyMMdd form, built from separate parts
                // with month and day left-padded to two digits, so month 3 becomes "03". It comes
                // from the clock, not from the payroll period.
                dr["ENTRY_DATE"] = DateTime.Now.Year.ToString().Trim() + DateTime.Now.Month.ToString().PadLeft(2, '0').Trim() + DateTime.Now.Day.ToString().PadLeft(2, '0').Trim();
                RenderTEXT(ref dr, glObj, period);


                // SHIP_CODE carries the department only on P rows; other rows get an empty string.
                if (dr["GLType"].ToString().Trim() == "P")
                    dr["SHIP_CODE"] = glObj.Department.Trim();
                else
                    dr["SHIP_CODE"] = "";

                // ENTRY_PERIOD is today's yyyyMM, and CURR_DATE repeats the yyyyMMdd pattern used
                // for ENTRY_DATE.
                dr["ENTRY_PERIOD"] = DateTime.Now.Year.ToString().Trim() + DateTime.Now.Month.ToString().PadLeft(2, '0').Trim();
                dr["CURR_DATE"] = DateTime.Now.Year.ToString().Trim() + DateTime.Now.Month.ToString().PadLeft(2, '0').Trim() + DateTime.Now.Day.ToString().PadLeft(2, '0').Trim();

                // A GL code whose first two characters are "52" gets ledger type 4, and only then
                // does LEDGER_CODE_1 carry the employee code. A trimmed GL code shorter than two
                // characters makes Substring throw ArgumentOutOfRangeException.
                dr["LEDGER_TYPE_1"] = dr["GLCODE"].ToString().Trim().Substring(0, 2) == "52" ? "4" : "";
                dr["LEDGER_CODE_1"] = dr["LEDGER_TYPE_1"].ToString().Trim() == "4" ? dr["EMPCODE"] : "";
            }
            else if (glObj.CODE == "ANH" && glObj.GLProcessReportType == "text")
            {
                // After the company is rendered, the employee's company code is looked up under
                // category COM. COMPANY_DESC is set from the first match and left unchanged when
                // there is none.
                RenderCOMPANY(ref dr, drEmployee, glObj);
                Dictionary<string, object> cond = new Dictionary<string, object> { { "Category", "COM" }, { "Code", drEmployee["COMPANY"].ToString().Trim() } };
                DataTable dt = codeDAL.Load(new CodeMapping(), cond, DefaultConnectionObj);

                if (dt.Rows.Count > 0)
                {
                    dr["COMPANY_DESC"] = dt.Rows[0]["DESC"].ToString().Trim();
                }
            }
            else if (glObj.CODE == "SEA" && glObj.GLProcessReportType == "text")
            {
                // The account id and division are rendered first, because the lookup below reads
                // the DIVISION column just written.
                RenderACCTID(ref dr, glObj);
                RenderDivision(ref dr, glObj, drEmployee);
                Dictionary<string, object> cond = new Dictionary<string, object> { { "Category", "DIV" }, { "Code", dr["DIVISION"].ToString().Trim() } };
                string DivisionCode = dr["DIVISION"].ToString().Trim();
                DataTable acc = codeDAL.Load(new CodeMapping(), cond, DefaultConnectionObj);
                // With a mapping found, DivisionDesc is its description. When a posting date is
                // set (anything other than DateTime.MinValue), a hyphen and the posting month as
                // MMMyy are appended. Without a mapping, DivisionDesc is left as it was.
                if (acc.Rows.Count > 0)
                {
                    if (glObj.DateofPosting != DateTime.MinValue)
                        dr["DivisionDesc"] = acc.Rows[0]["DESC"].ToString().Trim() + "-" + glObj.DateofPosting.ToString("MMMyy");
                    else
                        dr["DivisionDesc"] = acc.Rows[0]["DESC"].ToString().Trim();
                }
                // Journal debit/credit indicator, transaction amount and source currency amount
                // are rendered in that order.
                RenderJRNLDRCR(ref dr, glObj);
                RenderTRANSAMT(ref dr, glObj);
                RenderSCURNAMT(ref dr, glObj);

                // The transaction description receives the division's mapped description, or an
                // empty string when the lookup found nothing.
                if (acc.Rows.Count > 0)
                    RenderTRANSDESC(ref dr, glObj, acc.Rows[0]["DESC"].ToString().Trim());
                else
                    RenderTRANSDESC(ref dr, glObj, "");
            }
            else if (glObj.CODE == "OMD")
            {
                // Company comes from the employee row. TYPEDRCR is "DR" for D and "CR" for every
                // other Debit_Credit value, including empty.
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                dr["TYPEDRCR"] = dr["Debit_Credit"].ToString().Trim() == "D" ? "DR" : "CR";

                // The pay item description is rendered before the narration and GL code, which
                // follow in that order.
                RenderPayItemDescription(ref dr, glObj);
                RenderNARRATION(ref dr, glObj, period, drEmployee, DefaultConnectionObj);
                RenderGLCode(ref dr, glObj);
                // JOURNAL_REFERENCE is "JV" followed by the period start date as six digits
                // yyMMdd. The start date is turned into a string and parsed back with
                // Convert.ToDateTime before formatting.
                dr["JOURNAL_REFERENCE"] = "JV" + Convert.ToDateTime(period.StartDate.ToString().Trim()).ToString("yyMMdd");
                // The cost centre comes straight from the employee's COSTCENTER, and its
                // description is rendered from that employee row afterwards.
                dr["COST_CENTRE"] = drEmployee["COSTCENTER"].ToString().Trim();
                RenderCOSTCENTREDescription(ref dr, glObj, drEmployee);
                RenderEmployeeName(ref dr, drEmployee);

                
            }
            else if (glObj.CODE == "SCS")
            {
                // Centre_Code takes the GL object's department. The line description, commitment
                // code and fund code are then rendered in order.
                dr["Centre_Code"] = glObj.Department.ToString().Trim();

                RenderLineDesc(ref dr, glObj, period);
                RenderCommCode(ref dr, glObj);
                RenderFundCode(ref dr, glObj);
                // COSTCENTRE is copied from the GL object before the program code is rendered.
                dr["COSTCENTRE"] = glObj.Cost_Centre.ToString().Trim();
                RenderProgramCode(ref dr, glObj);
            }
            else if (glObj.CODE == "NCH")
            {
                // The document number, pay item description and description are rendered first,
                // for every row type.
                RenderDocNo(ref dr, glObj, period, accesstoken);
                RenderPayItemDescription(ref dr, glObj);
                RenderDescription(ref dr, glObj, period);
                // GLType B rows read a parameter keyed by the GL object's company under the code
                // returned by GetCODE. When the value contains a comma, the second comma-separated
                // part becomes the cost centre, so "A,B,C" yields "B"; without a comma the cost
                // centre is empty. Non-B rows use the GL object's trimmed cost centre.
                if (dr["GLType"].ToString().Trim() == "B")
                {
                    string glPara = GLPara_GetParameter(new GL { CODE = GetCODE(accesstoken), KEY = glObj.COMPANY.Trim() }, accesstoken);
                    if (glPara.Contains(','))
                    {
                        string[] splitRes = glPara.Split(',');
                        dr["Cost_Centre"] = splitRes[1].ToString();
                    }
                    else dr["Cost_Centre"] = "";
                }
                else
                    dr["Cost_Centre"] = glObj.Cost_Centre.Trim();
            }
            else if (glObj.CODE == "YKGW")
            {
                // Document header, company code (the overload that takes the GL object) and item
                // text are rendered in that order.
                RenderDocumentHeader(ref dr, glObj, period);
                RenderCompanyCode(ref dr, glObj);
                RenderItemText(ref dr, glObj, period);
            }
            else if (glObj.CODE == "ITSO")
            {
                // The division code is rendered first, then OU, DEPT, PROD and CF2, which also
                // receive the transaction row. The journal line description, job grade and finally
                // the GL code follow.
                RenderDivisionCode(ref dr, glObj, drEmployee);
                RenderOU(ref dr, glObj, drEmployee, drTransaction);
                RenderDEPT(ref dr, glObj, drEmployee, drTransaction);
                RenderPROD(ref dr, glObj, drEmployee, drTransaction);
                RenderCF2(ref dr, glObj, drEmployee, drTransaction);
                RenderJournalLineDesc(ref dr, glObj, drEmployee, period, accesstoken);
                RenderJOB_GRADE(ref dr, glObj, drEmployee);
                RenderGLCode(ref dr, glObj);
            }
            else if (glObj.CODE == "AMORE")
            {
                // POSTING_DATE is the GL object's posting date as dd/MM/yyyy. TRAN_AMOUNT is
                // AMOUNT1 converted to decimal under the current culture, so an empty or
                // non-numeric AMOUNT1 throws FormatException.
                RenderCOSTCENTREDescription(ref dr, glObj, drEmployee);
                dr["POSTING_DATE"] = glObj.DateofPosting.ToString("dd/MM/yyyy");
                dr["TRAN_AMOUNT"] = Convert.ToDecimal(dr["AMOUNT1"].ToString());
            }
            else if (glObj.CODE == "ROCKET")
            {
                // The department and its description are rendered, then the description is blanked
                // for GLType B rows. DataRow column names are matched case-insensitively, so
                // Department_Desc here addresses the same column as DEPARTMENT_DESC.
                RenderDepartment(ref dr, glObj);
                RenderDepartmentDescription(ref dr, glObj);
                if (dr["GLType"].ToString().Trim() == "B")
                {
                    dr["Department_Desc"] = string.Empty;
                }
                // CLASS and LOCATION take the transaction's section and location descriptions,
                // except on B rows, where both are empty.
                dr["CLASS"] = dr["GLType"].ToString().Trim() == "B" ? string.Empty : drTransaction["Section_Desc"].ToString().Trim();
                dr["LOCATION"] = dr["GLType"].ToString().Trim() == "B" ? string.Empty : drTransaction["Location_Desc"].ToString().Trim();
                // The GL object's POSTING_DATE must be exactly dd/MM/yyyy, or ParseExact throws
                // FormatException. It is rewritten as dd-MMM-yy, with the month abbreviation taken
                // from the current culture.
                dr["POSTING_DATE"] = DateTime.ParseExact(glObj.POSTING_DATE, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("dd-MMM-yy").Trim();
                // SUBSIDIARY is one fixed literal, the same on every row.
                dr["SUBSIDIARY"] = "Northwind Global Inc : Northwind International Pty Ltd : Northwind Pty Ltd : Northwind Sdn Bhd";
                // CONTROL comes from the GL header row, not from the employee or transaction.
                dr["CONTROL"] = drGLHeaderNew["CONTROL"].ToString().Trim();
            }
            else if (glObj.CODE == "PELVEZO")
            {
                int setdebitcredit;
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    setdebitcredit = 0;
                }
                else
                {
                    setdebitcredit = 0;
                }
                // AnalysisCode1 is fixed for every row. AnalysisCode2 is empty on B rows and
                // otherwise the employee's cost centre.
                dr["AnalysisCode1"] = "PKL";
                if (dr["GLType"].ToString().Trim() == "B")
                {
                    dr["AnalysisCode2"] = string.Empty;
                }
                else
                {
                    dr["AnalysisCode2"] = drEmployee["COSTCENTER"].ToString().Trim();
                }
                // DebitCredit copies the trimmed Debit_Credit value unchanged.
                dr["DebitCredit"] = dr["Debit_Credit"].ToString().Trim();
                dr["Amount"] = setdebitcredit;
            }
            else if (glObj.CODE == "ZALSAZO")
            {
                // The only custom step in this branch is rendering the GL code.
                RenderGLCode(ref dr, glObj);
            }
            else if (glObj.CODE == "PAN")
            {
                // Pay item description, section, posting key, profit centre and line item text are
                // rendered before the cost centre is looked up, so the lookup uses the Cost_Centre
                // value as it stands after those calls.
                RenderPayItemDescription(ref dr, glObj);
                RenderSection(ref dr, glObj, drEmployee);
                RenderPOSTING_KEY(ref dr, glObj, drTransaction);
                RenderProfit_Center(ref dr, glObj);
                RenderLine_Item_Text(ref dr, glObj, period);
                // The cost centre is looked up under category CST. With a match, P rows get the
                // mapped description and other rows an empty one. Without a match,
                // COST_CENTRE_DESC keeps its previous value.
                Dictionary<string, object> cond = new Dictionary<string, object> { { "Category", "CST" }, { "Code", dr["Cost_Centre"].ToString().Trim() } };
                DataTable tblDetails = codeDAL.Load(new CodeMapping(), cond, DefaultConnectionObj);
                if (tblDetails.Rows.Count > 0)
                {
                    if (dr["GLTYPE"].ToString().Trim() == "P")
                        dr["COST_CENTRE_DESC"] = tblDetails.Rows[0]["DESC"].ToString().Trim();
                    else
                        dr["COST_CENTRE_DESC"] = "";
                }
                // The employee name is rendered last, for all row types.
                RenderEmployeeName(ref dr, drEmployee);
            }
            else if (glObj.CODE == "PAN_CL")
            {
                RenderPayItemDescription(ref dr, glObj);
                RenderPOSTING_KEY(ref dr, glObj, drTransaction);
                RenderProfit_Center(ref dr, glObj);
                // PostingDate is the period end date formatted dd.MM.yyyy.
                dr["PostingDate"] = period.EndDate.ToString("dd.MM.yyyy");
                Dictionary<string, object> cond = new Dictionary<string, object> { { "Category", "CST" }, { "Code", dr["Cost_Centre"].ToString().Trim() } };
                // The untouched cost centre is saved in COST_CENTRE_ORI before the mapping step.
                // COST_CENTRE addresses the same column as Cost_Centre, because DataRow lookups
                // ignore case, and it may be rewritten below.
                dr["COST_CENTRE_ORI"] = dr["Cost_Centre"].ToString().Trim();
                DataTable tblDetails = codeDAL.Load(new CodeMapping(), cond, DefaultConnectionObj);
                // For P rows with a CST mapping, the description is set and the cost centre
                // becomes the fixed prefix followed by MAPCODE, so MAPCODE "42" gives "913331142".
                // An empty MAPCODE gives an empty cost centre. Non-P rows only get their
                // description blanked, and rows without a mapping are left alone.
                if (tblDetails.Rows.Count > 0)
                {
                    if (dr["GLTYPE"].ToString().Trim() == "P")
                    {
                        dr["COST_CENTRE_DESC"] = tblDetails.Rows[0]["DESC"].ToString().Trim();
                        dr["COST_CENTRE"] = tblDetails.Rows[0]["MAPCODE"].ToString().Trim() == "" ? "" : "9133311" + tblDetails.Rows[0]["MAPCODE"].ToString().Trim();
                    }
                    else
                        dr["COST_CENTRE_DESC"] = "";
                }

                // The line item text is rendered only after the cost centre columns have been
                // rewritten above.
                RenderLine_Item_Text(ref dr, glObj, period);
            }
            else if (glObj.CODE == "KAER")
            {
                // SECTION and COMPANY are copied from the employee before the company mapping is
                // rendered. Pay item description, department, document number, posting date and
                // memo follow.
                dr["SECTION"] = drEmployee["SECTION"].ToString().Trim();
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                RenderCOMMAP(ref dr, drEmployee, glObj);
                RenderPayItemDescription(ref dr, glObj);
                RenderDepartment(ref dr, glObj);
                RenderDOC_NO(ref dr, drEmployee, glObj, period);
                RenderPostingDate(ref dr, glObj, period);
                RenderMemo(ref dr, glObj);
            }
            else if (glObj.CODE == "RAKUTEN")
            {
                // The pay item type must be rendered first, because the condition below reads
                // PayItemType from the row.
                RenderPayItemType(ref dr, glObj, drGLHeaderNew);
                // This applies only when the free-field setting is F2 and the item is not
                // REIMBURSE. GL code 9999999999 is excluded everywhere in this block, so those
                // rows keep their code and type.
                if (glObj.FreeField == "F2" && dr["PayItemType"].ToString().Trim() != "REIMBURSE")
                {
                    // Debit lines already on 2070010018 have ShowDebit negated, so 100 becomes
                    // -100. Every non-excluded debit line is then moved to 2070010018 with GLTYPE
                    // B. A debit on any other code, with ShowDebit 100, keeps 100 and is only
                    // re-coded. decimal.Parse throws on an empty or non-numeric amount.
                    if (dr["Debit_Credit"].ToString().Trim() == "D")
                    {
                        if (dr["GLCode"].ToString().Trim() == "2070010018")
                            dr["ShowDebit"] = decimal.Negate(decimal.Parse(dr["ShowDebit"].ToString()));

                        if (dr["GLCode"].ToString().Trim() != "9999999999")
                        {
                            dr["GLCode"] = "2070010018";
                            dr["GLTYPE"] = "B";
                        }
                    }
                    else if (dr["Debit_Credit"].ToString().Trim() == "C")
                    {
                        // Credit lines not on 2070010018 or 9999999999 have ShowCredit negated.
                        // Every credit line not on 9999999999 is then moved to 1010023E01 with
                        // GLTYPE B.
                        if (dr["GLCode"].ToString().Trim() != "2070010018" && dr["GLCode"].ToString().Trim() != "9999999999")
                            dr["ShowCredit"] = decimal.Negate(decimal.Parse(dr["ShowCredit"].ToString()));

                        if (dr["GLCode"].ToString().Trim() != "9999999999")
                        {
                            dr["GLCode"] = "1010023E01";
                            dr["GLTYPE"] = "B";
                        }
                    }
                }

                // The remaining renders run after the GL code and type changes above, so they see
                // the updated values.
                RenderDocumentUnit(ref dr, glObj);
                RenderDocHeaderText(ref dr, glObj);
                RenderProfit_Center(ref dr, glObj);
                RenderCost_Centre(ref dr, glObj);
                RenderItemText(ref dr, glObj, period);
                RenderSourceDocumentNo(ref dr, glObj, period);
                RenderReferenceKey(ref dr, glObj, period);
            }
            else if (glObj.CODE == "EXCLITAS")
            {
                // DIVISION and Cost_Centre are copied without trimming, unlike most blocks. The
                // posting key and the header-driven profit centre, business area and cost centre
                // follow, then the line text.
                dr["DIVISION"] = drEmployee["DIVISION"].ToString();
                dr["Cost_Centre"] = glObj.Cost_Centre.ToString();
                RenderPOSTING_KEY(ref dr, glObj, drTransaction);
                RenderGLCODE_PROFIT_CENTRE(ref dr, glObj, drGLHeaderNew);
                RenderGLCODE_BUSINESS_AREA(ref dr, glObj, drGLHeaderNew);
                RenderGLCODE_COST_CENTRE(ref dr, glObj, drGLHeaderNew);
                RenderLine_Text(ref dr, glObj, drEmployee, period);
            }
            else if (glObj.CODE == "SMIT")
            {
                // The custom report type selects one of three layouts, and the last layout covers
                // every type other than the two named here.
                if (glObj.CustomGLReportType == "SMITSMY")
                {
                    // SECTION and Department come from the employee row ahead of the financial
                    // company, business partner, free field, transaction reference, business unit
                    // and line-order renders.
                    dr["SECTION"] = drEmployee["SECTION"].ToString().Trim();
                    dr["Department"] = drEmployee["Department"].ToString().Trim();
                    RenderFINANCIAL_COMPANY(ref dr, glObj, drEmployee);
                    RenderBUSINESS_PARTNER(ref dr, glObj, drEmployee);
                    RenderFreeField(ref dr, glObj, drEmployee);
                    RenderTransactionReference(ref dr, glObj, drEmployee, period);
                    RenderBUSINESS_UNITS(ref dr, glObj, drEmployee);
                    RenderLineOrder(ref dr, glObj, drEmployee, period);
                    // Debit_Credit_Desc is "Debit" for D and "Credit" for anything else.
                    dr["Debit_Credit_Desc"] = dr["Debit_Credit"].ToString().Trim() == "D" ? "Debit" : "Credit";
                }
                else if (glObj.CustomGLReportType == "SMITSEC")
                {
                    RenderBUSINESS_PARTNER(ref dr, glObj, drEmployee);
                    // RegistrationDate is today's UTC date as dd/MM/yyyy with a fixed " 00:00"
                    // time appended.
                    dr["RegistrationDate"] = DateTime.UtcNow.Date.ToString("dd/MM/yyyy") + " 00:00";
                    RenderFreeField(ref dr, glObj, drEmployee);
                    RenderDescription(ref dr, glObj, drEmployee, period);
                    RenderFINANCIAL_COMPANY(ref dr, glObj, drEmployee);
                }
                else
                {
                    // DIM2 is copied from the employee only when the report type is DIM2.
                    // PayItemDesc always comes from the GL header row.
                    if (glObj.CustomGLReportType == "DIM2")
                        dr["DIM2"] = drEmployee["DIM2"].ToString().Trim();

                    dr["PayItemDesc"] = drGLHeaderNew["PayItemDesc"].ToString().Trim();

                    // A credit line for NETT_WAGE gets LineOrder 2 and an empty PayCode. Every
                    // other line gets LineOrder 1.
                    if (dr["Debit_Credit"].ToString().Trim() == "C" && dr["PayCode"].ToString().Trim() == "NETT_WAGE")
                    {
                        dr["LineOrder"] = 2;
                        dr["PayCode"] = "";
                    }
                    else
                        dr["LineOrder"] = 1;
                }
            }
            else if (glObj.CODE == "HIP")
            {
                // COMID comes from a class-level value, and the posting key is rendered before the
                // cost centre lookup.
                dr["COMID"] = COMID.Trim();
                RenderPOSTING_KEY(ref dr, glObj, drTransaction);
                // The code query uses category CST and the row's current cost centre. Returned
                // rows are filtered again on CODE, trimmed and upper-cased on both sides, so "cc01
                // " matches "CC01".
                codeObj.Category.Code = "CST";
                codeObj.CODE = dr["Cost_Centre"].ToString().Trim();
                DataTable dtmapping = new DataTable();
                dtmapping = codeDAL.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(codeObj, DefaultConnectionObj);
                var mappinginfo = dtmapping
                                  .AsEnumerable()
                                  .Where(r => r.Field<string>("CODE").Trim().ToUpper() == codeObj.CODE.Trim().ToUpper())
                                  .ToList();
                // Each matching mapping row overwrites the cost centre: P rows get MAPCODE, other
                // rows an empty string. With several matches the last one wins; with none,
                // Cost_Centre stays unchanged.
                foreach (var eachcodelist in mappinginfo)
                {
                    if (dr["GLTYPE"].ToString().Trim() == "P")
                        dr["Cost_Centre"] = eachcodelist["MAPCODE"].ToString().Trim();
                    else
                        dr["Cost_Centre"] = "";
                }
            }
            else if (glObj.CODE == "RES")
            {
                // The employee name has each apostrophe doubled, so "Ann's" becomes "Ann''s".
                // DEPARTMENT comes from the GL object.
                dr["EMPNAME"] = drEmployee["EMP_NAME"].ToString().Trim().Replace("'", "''");
                dr["DEPARTMENT"] = glObj.Department.Trim();
                // DEP_MAPCODE is taken from the GL header row first. Only when that is blank is
                // the department looked up under category DEP, where a DBNull or blank MAPCODE
                // leaves it empty. When the header supplied a value, Category is blanked instead.
                dr["DEP_MAPCODE"] = drGLHeaderNew["DEP_MAPCODE"].ToString().Trim();
                if (dr["DEP_MAPCODE"].ToString().Trim() == "")
                {
                    Dictionary<string, object> cond = new Dictionary<string, object> { { "Category", "DEP" }, { "Code", glObj.Department.Trim() } };
                    DataTable dt = codeDAL.Load(new CodeMapping(), cond, DefaultConnectionObj);
                    string depCode = string.Empty;
                    if (dt != null && dt.Rows.Count > 0)
                        depCode = dt.Rows[0]["MAPCODE"] is DBNull || dt.Rows[0]["MAPCODE"].ToString().Trim() == "" ? "" : dt.Rows[0]["MAPCODE"].ToString().Trim();

                    dr["DEP_MAPCODE"] = depCode;
                }
                else
                {
                    dr["Category"] = "";
                }

                // The GL object's cost centre is looked up under category CST. costCode is
                // MAPCODE, falling back to the mapping's own CODE when MAPCODE is DBNull or blank.
                // costDesc has its apostrophes doubled.
                Dictionary<string, object> condCost = new Dictionary<string, object> { { "Category", "CST" }, { "Code", glObj.Cost_Centre.Trim() } };

                DataTable tblDetails1 = codeDAL.Load(new CodeMapping(), condCost, DefaultConnectionObj);
                string costCode = string.Empty;
                string costDesc = string.Empty;
                if (tblDetails1 != null && tblDetails1.Rows.Count > 0)
                {
                    costCode = tblDetails1.Rows[0]["MAPCODE"] is DBNull || tblDetails1.Rows[0]["MAPCODE"].ToString().Trim() == "" ? tblDetails1.Rows[0]["CODE"].ToString().Trim() : tblDetails1.Rows[0]["MAPCODE"].ToString().Trim();
                    costDesc = tblDetails1.Rows[0]["DESC"].ToString().Trim().Replace("'", "''");
                }
                // B rows get an empty COST_CENTRE and keep their existing description. Other rows
                // get both the mapped code and the description.
                if (dr["GLTYPE"].ToString().Trim() == "B")
                    dr["COST_CENTRE"] = "";
                else
                {
                    dr["COST_CENTRE"] = costCode;
                    dr["COST_CENTRE_DESC"] = costDesc;
                }

                // P lines read: upper-case month abbreviation plus two-digit year of the period
                // end, the category, LineDesc, then in brackets the cost centre description. When
                // the mapped cost centre is DUM, the department goes in the brackets instead.
                // Apostrophes in LineDesc and the department are doubled.
                if (dr["GLTYPE"].ToString().Trim() == "P")
                {
                    if (dr["COST_CENTRE"].ToString().Trim() != "DUM")
                    {
                        dr["LineDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim()+" " + glObj.Category + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + " (" + dr["COST_CENTRE_DESC"].ToString().Trim() + ")";
                    }
                    else
                    {
                        dr["LineDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim() + " " + glObj.Category + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + " (" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''") + ")";
                    }
                }
                else
                {
                    // Non-P lines use a different order: period, LineDesc, a space and hyphen
                    // before the category, then the department in brackets.
                    dr["LineDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim()+ " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + " -" + glObj.Category + " (" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''") + ")";
                }

                // Descriptions longer than 45 characters are cut to 45, and then every apostrophe
                // is removed, so the result can be shorter than 45. A 50-character text with two
                // apostrophes in its first 45 ends at 43 characters. Shorter texts keep their
                // doubled apostrophes.
                if (dr["LineDescription"].ToString().Trim() != "" && dr["LineDescription"].ToString().Trim().Length > 45)
                    dr["LineDescription"] = dr["LineDescription"].ToString().Trim().Substring(0, 45).Replace("'", "");

                // JournalDescription is the same period prefix followed by " Payroll Cost (" and
                // the GL object's trimmed company.
                dr["JournalDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim() +" Payroll Cost (" + glObj.COMPANY.Trim() + ")";

            }
            else if (glObj.CODE == "ST")
            {
                // DEPARTMENT_MAPCODE comes from the employee row before the GL account,
                // description and line description are rendered.
                dr["DEPARTMENT_MAPCODE"] = drEmployee["DEPARTMENT_MAPCODE"].ToString().Trim();
                RenderGLAccountAndDesc(ref dr, glObj, drEmployee);
                RenderLineDescription(ref dr, glObj, drEmployee, period);
                // Fiscal_Period stores the period month as a 16-bit integer. Convert.ToInt16
                // throws if the month value cannot be converted.
                dr["Fiscal_Period"] = Convert.ToInt16(period.Month);
            }
            else if (glObj.CODE == "NIPPON")
            {
                // Posting key, business area with text, and cost centre are rendered in that
                // order.
                RenderPK(ref dr, glObj);
                RenderBusAandTEXT(ref dr, glObj, period);
                RenderCost_Ctr(ref dr, glObj);
            }
            else if (glObj.CODE == "GARVOVAN")
            {
                // Every report type except customexcel gets the SAP company area, SAP code,
                // internal code, memo line and text code renders, some of them from the GL header
                // row.
                if (glObj.CustomGLReportType != "customexcel")
                {
                    RenderSAP_COMPANY_AREACODE(ref dr, glObj);
                    RenderSAPCODE(ref dr, glObj);
                    RenderSAP_INTERNALCODE(ref dr, glObj, drGLHeaderNew);
                    RenderGL_MEMOLINE(ref dr, glObj, period);
                    RenderSAP_TEXTCODE(ref dr, glObj, drGLHeaderNew);
                }

                // The splittext type additionally renders the CL description after the SAP renders
                // above.
                if (glObj.CustomGLReportType == "splittext")
                    RenderSAP_CLDESC(ref dr, glObj);

                // customexcel rows take department and cost centre from the employee row, blank
                // Category, and look up the cost centre in the class-level table
                // dtCodeCstTableGarvovan.
                if (glObj.CustomGLReportType == "customexcel")
                {
                    dr["DEPARTMENT"] = drEmployee["Department"].ToString().Trim();
                    dr["Cost_Centre"] = drEmployee["COSTCENTER"].ToString().Trim();
                    dr["Category"] = "";
                    codeDAL = new CodeDAL();

                    // The cost centre goes into a DataTable.Select filter inside single quotes, so
                    // apostrophes are doubled to keep the filter expression valid.
                    DataRow[] drCstRows = dtCodeCstTableGarvovan.Select("Code='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''") + "'");
                    var mapcode = string.Empty;

                    if (drCstRows != null && drCstRows.Count() > 0)
                    {
                        mapcode = drCstRows[0]["MAPCODE"] is DBNull || drCstRows[0]["MAPCODE"].ToString().Trim() == "" ? "" : drCstRows[0]["MAPCODE"].ToString().Trim();
                    }

                    // SAPCODE drops the first two characters of a map code longer than two, so
                    // "AB1234" becomes "1234". Codes of two characters or fewer, including empty,
                    // are kept whole.
                    dr["SAPCODE"] = mapcode.Length > 2 ? mapcode.Substring(2) : mapcode;

                    // Only the seven listed pay codes get LineSorting "L"; other rows keep
                    // whatever LineSorting already holds.
                    if (dr["PayCode"].ToString().Trim() == "PROVAWS" ||
                        dr["PayCode"].ToString().Trim() == "PROVAWSCPFER" ||
                        dr["PayCode"].ToString().Trim() == "PROVTARBONU" ||
                        dr["PayCode"].ToString().Trim() == "PROVTBCPFER" ||
                        dr["PayCode"].ToString().Trim() == "PROVVARBONU" ||
                        dr["PayCode"].ToString().Trim() == "PROVVBCPFER" ||
                        dr["PayCode"].ToString().Trim() == "PROVTTLBONU")
                        dr["LineSorting"] = "L";
                }
            }
            else if (glObj.CODE == "HNF")
            {
                // CYCLE is copied from the transaction first, because both account overrides below
                // depend on it.
                dr["CYCLE"] = drTransaction["CYCLE"].ToString().Trim();

                // In cycle B, CPFER lines get the bonus CPF employer account. Otherwise, in cycle
                // B, pay codes listed in paycodeIsFundMapList get the bonus map account. CPFER is
                // tested first, so it wins even if it is also in that list.
                if (dr["CYCLE"].ToString().Trim() == "B" && dr["PayCode"].ToString().Trim() == "CPFER")
                {
                    RenderBonuCpfErAccount(ref dr);
                }
                else if (dr["CYCLE"].ToString().Trim() == "B" && paycodeIsFundMapList.Contains(dr["PayCode"].ToString().Trim()))
                {
                    RenderBonuMapAccount(ref dr);
                }

                // Dimensions, account type, VAT product and head count table are rendered for
                // every row, whatever the cycle.
                RenderDIM1_2_3_6(ref dr, drEmployee, glObj);
                RenderAccountType(ref dr);
                RenderVatProd(ref dr);
                RenderHeadCountTable(ref dr);
            }
            else if (glObj.CODE == "APBS")
            {
                // The GL account and its description are rendered first, then the remark and
                // amount grouping, followed by the subledger and the coded analysis fields from
                // the employee row.
                RenderGLAccount(ref dr, glObj, drEmployee);
                RenderGLDESC(ref dr, glObj);
                RenderRemark(ref dr, glObj, drEmployee, drGLHeaderNew);
                RenderForAmountGroupping(ref dr);
                RenderSubledger(ref dr, glObj, drEmployee);
                RenderSubledgerType(ref dr, glObj, drEmployee);
                RenderCodeType2B(ref dr, glObj, drEmployee);
                RenderCO2BrandLineExtnPackTy(ref dr, glObj, drEmployee);
                RenderCOType3T(ref dr, glObj, drEmployee);
                RenderTradingPartner(ref dr, glObj, drEmployee);
                RenderCOType4M_C(ref dr, glObj, drEmployee);
                RenderCO4MovementType_Channel(ref dr, glObj, drEmployee);
            }
            else if (glObj.CODE == "CBTL")
            {
                // DMALLOCATION is "T" only when the employee's DM_ALLOCATION is exactly T,
                // otherwise "F". A FTTRAINEE division is shortened to "FT" in both DIVISION and
                // CATEGORY, and other divisions are copied as they are.
                dr["DMALLOCATION"] = drEmployee["DM_ALLOCATION"].ToString().Trim() == "T" ? "T" : "F";
                dr["DIVISION"] = drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim();
                dr["CATEGORY"] = drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim();

                // Employees with DM_ALLOCATION T have their P rows charged to the class's
                // DefaultCostCentre. GLType is compared untrimmed here.
                if (drEmployee["DM_ALLOCATION"].ToString().Trim() == "T" && dr["GLType"].ToString() == "P")
                    dr["COST_CENTRE"] = this.DefaultCostCentre;

                // Account type, non-ledger account, main account and account are rendered in that
                // order, then invoice/document and description.
                RenderAccount_Type(ref dr, glObj, drEmployee);
                RenderNon_ledgerAccount(ref dr, glObj, drEmployee);
                RenderMain_Account(ref dr, glObj, drEmployee);
                RenderAccount(ref dr, glObj, drEmployee);
                RenderInvoiceANDDocument(ref dr, glObj, drEmployee, period);
                RenderDescription(ref dr, glObj, drEmployee, period);
            }
            else if (glObj.CODE == "BEYONICS")
            {
                // Ledger_ID and GL_Company come from class-level values. Creation_Date is today's
                // UTC date as yyyy/MM/dd. Business is "00" on B rows, otherwise the employee's job
                // grade.
                dr["Ledger_ID"] = Ledger_ID.Trim();
                dr["Creation_Date"] = DateTime.UtcNow.Date.ToString("yyyy/MM/dd");
                dr["GL_Company"] = GL_Company.Trim();
                dr["Business"] = dr["GLType"].ToString() == "B" ? "00" : drEmployee["JOB_GRADE"].ToString().Trim();
                // LineDesc becomes category, LineDesc, " - ", then the period shown as MMM/yyyy.
                // The period Value must parse as exactly yyyyMM, or ParseExact throws
                // FormatException.
                dr["LineDesc"] = glObj.Category.ToString() + " " + dr["LineDesc"].ToString() + " - " + DateTime.ParseExact(period.Value.ToString(), "yyyyMM", null).ToString("MMM/yyyy");


                // A section longer than two characters is split: the first two go to Industry
                // ("00" on B rows), and the rest, with dots removed, goes to Customer. "AB1.2"
                // gives "AB" and "12". Shorter sections go to Industry whole, and Customer is
                // empty.
                if (drEmployee["Section"].ToString().Trim().Length > 2)
                {
                    dr["Industry"] = dr["GLType"].ToString() == "B" ? "00" : drEmployee["Section"].ToString().Trim().Substring(0, 2);
                    dr["Customer"] = drEmployee["Section"].ToString().Trim().Substring(2, drEmployee["Section"].ToString().Trim().Length - 2).Replace(".", "");
                }
                else
                {
                    dr["Industry"] = dr["GLType"].ToString() == "B" ? "00" : drEmployee["Section"].ToString().Trim();
                    dr["Customer"] = "";
                }

                // A section of NONE, in any case, clears both Industry and Customer, even the "00"
                // set for B rows.
                if (drEmployee["Section"].ToString().Trim().ToUpper() == "NONE")
                {
                    dr["Industry"] = "";
                    dr["Customer"] = "";
                }

                // Cost_Center is "000" on B rows, otherwise the employee's department.
                // InterCompany falls back to "000" when the employee's CODE15 is blank.
                dr["Cost_Center"] = dr["GLType"].ToString() == "B" ? "000" : drEmployee["DEPARTMENT"].ToString().Trim();
                dr["InterCompany"] = drEmployee["CODE15"].ToString().Trim() == "" ? "000" : drEmployee["CODE15"].ToString().Trim();
            }
            else if (glObj.CODE == "GHOTEL"
                     || glObj.CODE == "YORK")
            {
                // For text reports, the two amount and two show columns are scaled by 100 as
                // doubles parsed in the current culture, with an empty value counted as 0. So 12.5
                // becomes 1250.
                if (glObj.GLProcessReportType == "text")
                {
                    dr["Amount1"] = (dr["Amount1"].ToString().Trim() == "" ? 0 : double.Parse(dr["Amount1"].ToString().Trim())) * 100;
                    dr["Amount2"] = (dr["Amount2"].ToString().Trim() == "" ? 0 : double.Parse(dr["Amount2"].ToString().Trim())) * 100;
                    dr["ShowDebit"] = (dr["ShowDebit"].ToString().Trim() == "" ? 0 : double.Parse(dr["ShowDebit"].ToString().Trim())) * 100;
                    dr["ShowCredit"] = (dr["ShowCredit"].ToString().Trim() == "" ? 0 : double.Parse(dr["ShowCredit"].ToString().Trim())) * 100;

                    // B rows take GLCodeDesc from the header's LineDesc. Other rows prefix it with
                    // at most the first seven characters of the employee's cost centre and " - ".
                    // Math.Min keeps Substring in range, so "CC12" stays whole and "ABCDEFGHIJ"
                    // becomes "ABCDEFG".
                    if (dr["GLType"].ToString().Trim() == "B")
                    {
                        dr["GLCodeDesc"] = drGLHeaderNew["LineDesc"].ToString().Trim();
                    }
                    else
                    {
                        dr["GLCodeDesc"] = drEmployee["COSTCENTER"].ToString().Trim().Substring(0,
                                                                                                Math.Min(drEmployee["COSTCENTER"].ToString().Trim().
                                                                                                              Length,
                                                                                                              7)) + " - " +
                                           drGLHeaderNew["LineDesc"].ToString().Trim();
                    }
                }

                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                // GL_BONUCPFER_SETUP supplies the pay-code to GL-code setup. Only debit lines
                // whose pay code matches an ALLW_DED_CODE are re-coded, from the first match, with
                // the pay code's apostrophes doubled for the Select filter.
                DataTable dtSetup = GL_BONUCPFER_SETUP();

                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    DataRow[] drs = dtSetup.Select("ALLW_DED_CODE='" + dr["PayCode"].ToString().Trim().Replace("'", "''") + "'");
                    if (drs.Length != 0)
                    {
                        GLCodeDAL glCodeDAL = new GLCodeDAL();

                        dr["GLCODE"] = drs[0]["GLCODE"].ToString().Trim();
                        // The new GL code is also written back to the GL object, so the caller's
                        // object carries it after this call.
                        glObj.GLCODE = dr["GLCODE"].ToString().Trim();
                    }
                }

                // A GL code containing XXX has every occurrence replaced with the CST map code of
                // the GL object's cost centre. "61XXX00" with map code "A1" becomes "61A100". With
                // no mapping, or a blank one, XXX is simply removed.
                if (dr["GLCode"].ToString().Trim().Contains("XXX"))
                {
                    codeDAL = new CodeDAL();
                    Dictionary<string, object> cond1 = new Dictionary<string, object>
																	{{"Category", "CST"},
																	 {"Code", glObj.Cost_Centre.Trim()}};
                    DataTable dt = codeDAL.Load(new CodeMapping(), cond1, DefaultConnectionObj);

                    var mapcode = string.Empty;
                    var desc = string.Empty;

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        mapcode = dt.Rows[0]["MAPCODE"] is DBNull || dt.Rows[0]["MAPCODE"].ToString().Trim() == "" ?
                                  "" : dt.Rows[0]["MAPCODE"].ToString().Trim();
                    }

                    dr["GLCode"] = dr["GLCode"].ToString().Replace("XXX", mapcode);
                }

                // The GL object's cost centre description is copied only when the row has a
                // non-empty cost centre.
                if (dr["Cost_Centre"].ToString().Trim() != "")
                    dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc.Trim();
            }
            else if (glObj.CODE == "DMES")
            {
                // Company and section come from the employee. The split-by-employee flag is
                // derived first, because the account, subledger type and subledger steps all take
                // it.
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                dr["SECTION"] = drEmployee["SECTION"].ToString().Trim();

                bool IsSplitByEmployee = getDMESIsSplitByEmployee(ref dr, drGLHeaderNew);
                dr["ACCOUNT_NUMBER"] = renderDMESAccount(drEmployee, drGLHeaderNew, IsSplitByEmployee, dr["Debit_Credit"].ToString().Trim(), dr["GLType"].ToString().Trim());
                renderDMESSubledgerType(ref dr, glObj, IsSplitByEmployee);
                renderDMESSubledger(ref dr, drEmployee, IsSplitByEmployee);

                // The remark is rendered last, from the GL object and period.
                renderDMESRemark(ref dr, glObj, period);
            }
            else if (glObj.CODE == "SCC")
            {
                // The row's cost centre is looked up under category CST. The first returned row
                // whose CODE matches case-insensitively supplies MAPCODE and DESC. When there is
                // no match, or the value is empty, the column gets an empty string.
                codeObj.Category.Code = "CST";
                codeObj.CODE = dr["Cost_Centre"].ToString().Trim();
                DataTable dtmapping = new DataTable();
                dtmapping = codeDAL.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(codeObj, DefaultConnectionObj);

                var mappingcodeinfo = dtmapping
                                      .AsEnumerable()
                                      .Where(r => r.Field<string>("CODE").Trim().ToUpper() == codeObj.CODE.Trim().ToUpper()).FirstOrDefault();

                dr["COSTCENTRE_MAPCODE"] = mappingcodeinfo != null && !string.IsNullOrEmpty(mappingcodeinfo["MAPCODE"].ToString()) ? mappingcodeinfo["MAPCODE"].ToString().Trim() : "";
                dr["COST_CENTRE_DESC"] = mappingcodeinfo != null && !string.IsNullOrEmpty(mappingcodeinfo["DESC"].ToString()) ? mappingcodeinfo["DESC"].ToString().Trim() : "";
                // DATE is the period end as dd/MM/yyyy.
                dr["DATE"] = period.EndDate.ToString("dd/MM/yyyy");
                // renderSCCAccount is called twice with the same row: its first result fills
                // CST_ACC, and the second call, made after CST_ACC is set, fills GLCODE.
                dr["CST_ACC"] = renderSCCAccount(ref dr, drEmployee, drGLHeaderNew, dr["GLType"].ToString().Trim());
                dr["GLCODE"] = renderSCCAccount(ref dr, drEmployee, drGLHeaderNew, dr["GLType"].ToString().Trim());
                dr["CLASSIFICATION"] = drEmployee["CLASSIFICATION"].ToString().Trim();
                // CLASSIFICATION is copied from the employee before the reference is rendered.
                renderSCCReference(ref dr, glObj, period, drEmployee);
            }
            else if (glObj.CODE == "PLPP")
            {
                // SEQ takes DEBIT_SEQ for debit lines and CREDIT_SEQ for all others from the GL
                // header row. Convert.ToInt32 throws FormatException on a blank or non-numeric
                // value.
                dr["SEQ"] = dr["Debit_Credit"].ToString().Trim() == "D" ? Convert.ToInt32(drGLHeaderNew["DEBIT_SEQ"].ToString().Trim()) : Convert.ToInt32(drGLHeaderNew["CREDIT_SEQ"].ToString().Trim());
                // Company, department and cost centre come from the employee before the
                // allow/deduct code and its description are rendered.
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                dr["DEPARTMENT"] = drEmployee["DEPARTMENT"].ToString().Trim();
                dr["COST_CENTRE"] = drEmployee["COSTCENTER"].ToString().Trim();
                renderPLPPAllowDeductCode(ref dr);
                renderPLPPCodeDescription(ref dr);
            }
            else if (glObj.CODE == "MONGODBSG")
            {
                // DEPARTMENT is copied from the employee, then the split requirement is computed
                // first because the memo render at the end of the block takes it.
                dr["DEPARTMENT"] = drEmployee["DEPARTMENT"].ToString().Trim();
                bool isRequireSplit = renderMongoDbSgIsRequireSplit(ref dr);
                renderMongoDbSgJEHeader(ref dr, period);
                renderMongoDbSgAccountName(ref dr);
                renderMongoDbSgLocationExternalId(ref dr, drEmployee);
                renderMongoDbSgDeptExternalId(ref dr, drEmployee);
                renderMongoDbSgMemo(ref dr, isRequireSplit);

            }
            else if (glObj.CODE == "SASS")
            {
                // The split flag comes from IS_DEBIT_SPLIT on debit lines and IS_CREDIT_SPLIT
                // otherwise. bool.Parse accepts only "True" or "False" (any case), so values such
                // as "T" or "1" throw FormatException.
                bool IsRequireSplitByEmp = dr["Debit_Credit"].ToString().Trim() == "D" ? bool.Parse(drGLHeaderNew["IS_DEBIT_SPLIT"].ToString().Trim()) : bool.Parse(drGLHeaderNew["IS_CREDIT_SPLIT"].ToString().Trim());
                // The journal number is written to the row and also passed to the entry render, so
                // both use the same value.
                string journal = "70";
                dr["JOURNAL"] = journal;
                dr["Company"] = drEmployee["COMPANY"].ToString().Trim();
                dr["GL"] = dr["GLCode"].ToString().Trim();
                dr["IS_NEGATIVE_NETTWAGE"] = drEmployee["IS_NEGATIVE_NETTWAGE"].ToString().Trim();

                // The split-by-employee marker, financial year and period, record date and entry
                // are rendered before GL is copied again.
                renderIsSplitByEmployee(ref dr, IsRequireSplitByEmp);
                renderSASS_FinancialYearPeriod(ref dr, glObj, period);
                renderSASS_DateRecord(ref dr, period);
                renderSASS_Entry(ref dr, period, journal);

                // GL and GL_DESCRIPTION are taken from GLCode and GLCodeDesc after the render
                // calls above have run.
                dr["GL"] = dr["GLCode"].ToString().Trim();
                dr["GL_DESCRIPTION"] = dr["GLCodeDesc"].ToString().Trim();

                // Pay item description and employee number depend on the split flag; creditor,
                // our-reference, cost centre (P rows only) and claim sort handling follow.
                renderSASS_PayitemDescription(ref dr, period, drGLHeaderNew, IsRequireSplitByEmp);
                renderSASS_EeNo(ref dr, drEmployee, IsRequireSplitByEmp);
                renderSASS_Creditor(ref dr);
                renderSASS_OurRef(ref dr);
                dr["COST_CENTRE"] = dr["GLType"].ToString() == "P" ? drEmployee["COSTCENTER"].ToString().Trim() : "";
                renderSASS_ClaimSortHandling(ref dr, drTransaction);

                
                // IS_SKIP_LUMPSUM is "T" when the GL code is in skipLumpList, otherwise "F".
                if (skipLumpList.Contain(dr["GLCode"].ToString().Trim()))
                {
                    dr["IS_SKIP_LUMPSUM"] = "T";
                }
                else
                {
                    dr["IS_SKIP_LUMPSUM"] = "F";
                }
            }
            else if (glObj.CODE == "ACCOR" &&
                     glObj.IsCustomGLReport &&
                     glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
            {
                // Requires the custom-report flag and a report type of PAYROLL after trimming and
                // upper-casing. The base amount is rendered in USD, and the contract currency
                // comes from the transaction.
                RenderPayItemDescription(ref dr, glObj, drEmployee, period);
                dr["CONTRACT_CURRENCY"] = drTransaction["FCURR_CODE"].ToString().Trim();
                RenderBaseAmount(ref dr, "USD", glObj, period, accesstoken);
                RenderClassificationDesc(ref dr, glObj, drEmployee, false, accesstoken);
                RenderCostCentre(ref dr, glObj, drEmployee);
                RenderGLAccIndicator(ref dr, glObj);
                // DIVISION is the employee's division on P rows and the fixed value "SHO" on all
                // others.
                dr["DIVISION"] = dr["GLType"].ToString() == "P" ? drEmployee["DIVISION"].ToString().Trim() : "SHO";
                RenderEmpReferenceNumber(ref dr, glObj, drEmployee);
                RenderIsEmpRefNoEmpty(ref dr, glObj);
                // T10 is "OEX" only for GL code 6620900, otherwise "ZZ". CurrencyType is copied as
                // the raw employee column value.
                dr["T10"] = dr["GLCODE"].ToString().Trim() == "6620900" ? "OEX" : "ZZ";
                dr["CurrencyType"] = drEmployee["CURR_TYPE"];
                RenderCompanyCode(ref dr, drEmployee, null);
            }
            else if (glObj.CODE == "QANTAS" &&
                     glObj.IsCustomGLReport &&
                     glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
            {
                // Same sequence as the branch above, but the contract currency and base amount are
                // fixed to SGD, and GLAccIndicator, Division and CurrencyType are blanked instead
                // of rendered.
                RenderPayItemDescription(ref dr, glObj, drEmployee, period);
                dr["CONTRACT_CURRENCY"] = "SGD";
                RenderBaseAmount(ref dr, "SGD", glObj, period, accesstoken);
                RenderClassificationDesc(ref dr, glObj, drEmployee, false, accesstoken);
                RenderCostCentre(ref dr, glObj, drEmployee);
                dr["GLAccIndicator"] = "";
                dr["Division"] = "";
                RenderEmpReferenceNumber(ref dr, glObj, drEmployee);
                RenderIsEmpRefNoEmpty(ref dr, glObj);
                dr["CurrencyType"] = "";
                RenderCompanyCode(ref dr, drEmployee, null);
            }
            else if ((glObj.CODE == "ACCOR" ||
                      glObj.CODE == "QANTAS") &&
                     glObj.IsCustomGLReport &&
                     glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU")
            {
                // The bonus-accrual report type is shared by two codes, and only the first of them
                // carries the employee's currency type. The bonus accrual amount comes from the
                // transaction, and REF is rendered last.
                RenderPayItemDescription(ref dr, glObj, drEmployee, period);
                dr["CONTRACT_CURRENCY"] = drTransaction["FCURR_CODE"].ToString().Trim();
                RenderClassificationDesc(ref dr, glObj, drEmployee, false, accesstoken);
                RenderCostCentre(ref dr, glObj, drEmployee);
                RenderGLAccIndicator(ref dr, glObj);
                dr["DIVISION"] = dr["GLType"].ToString() == "P" ? drEmployee["DIVISION"].ToString().Trim() : "SHO";
                RenderEmpReferenceNumber(ref dr, glObj, drEmployee);
                RenderIsEmpRefNoEmpty(ref dr, glObj);
                dr["CurrencyType"] = glObj.CODE == "ACCOR" ? drEmployee["CURR_TYPE"] : "";
                RenderBonusAccrualAmt(ref dr, glObj, drTransaction);
                RenderCompanyCode(ref dr, drEmployee, null);
                RenderREF(ref dr, glObj, drTransaction, period);
            }
            else if ((glObj.CODE == "ACCOR" ||
                      glObj.CODE == "QANTAS") &&
                     glObj.IsCustomGLReport &&
                     glObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")
            {
                // The annual-leave accrual type mirrors the bonus-accrual branch but renders the
                // annual leave accrual amount and no REF.
                RenderPayItemDescription(ref dr, glObj, drEmployee, period);
                dr["CONTRACT_CURRENCY"] = drTransaction["FCURR_CODE"].ToString().Trim();
                RenderClassificationDesc(ref dr, glObj, drEmployee, false, accesstoken);
                RenderCostCentre(ref dr, glObj, drEmployee);
                RenderGLAccIndicator(ref dr, glObj);
                dr["DIVISION"] = dr["GLType"].ToString() == "P" ? drEmployee["DIVISION"].ToString().Trim() : "SHO";
                RenderEmpReferenceNumber(ref dr, glObj, drEmployee);
                RenderIsEmpRefNoEmpty(ref dr, glObj);
                dr["CurrencyType"] = glObj.CODE == "ACCOR" ? drEmployee["CURR_TYPE"] : "";
                RenderAnnualLeaveAccrualAmt(ref dr, glObj, drTransaction);
                RenderCompanyCode(ref dr, drEmployee, null);
            }
            else if (glObj.CODE == "BRH")
            {
                // Report section and its order come from the transaction. The cost centre
                // description is set on P rows only, before the comments are rendered.
                dr["REPORT_SECTION"] = drTransaction["REPORT_SECTION"].ToString();
                dr["REPORT_SECTION_ORDER"] = drTransaction["REPORT_SECTION_ORDER"].ToString();
                dr["Cost_Centre_Desc"] = dr["GLType"].ToString().Trim() == "P" ? glObj.Cost_Centre_Desc : "";
                RenderComments(ref dr, drGLHeaderNew, glObj, drTransaction, period);
            }
            else if (glObj.CODE == "SDIC")
            {
                // The cost centre description is copied for every row type. Report type and
                // original pay code come from the transaction, and ten analysis, date, reference,
                // currency and account renders follow in a fixed order.
                dr["Cost_Centre_Desc"] = glObj.Cost_Centre_Desc;
                dr["REPORT_TYPE"] = drTransaction["REPORT_TYPE"].ToString().Trim();
                dr["ORI_PAYCODE"] = drTransaction["ORI_PAYCODE"].ToString().Trim();
                RenderAnalysisL1(ref dr, drGLHeaderNew, glObj, drTransaction, period, drEmployee);
                RenderTransDate(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderTransRef(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderTranDes(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderCURR(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderAnalysisL2(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderAnalysisL3(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderAnalysisL4(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderAnalysisL5(ref dr, drGLHeaderNew, glObj, drTransaction, period, drEmployee);
                RenderAccCode(ref dr, drGLHeaderNew, glObj, drTransaction, period);
                RenderMISCDES1(ref dr, glObj, drTransaction, period);
            }
            else if (glObj.CODE == "QUESS")
            {
                // NO and INDICATOR come from the transaction before the company, document, posting
                // key, line item, account, cost centre, profit centre and login employee renders.
                dr["NO"] = drTransaction["NO"].ToString().Trim();
                dr["INDICATOR"] = drTransaction["INDICATOR"].ToString().Trim();

                RenderQuessCompany(ref dr, drTransaction);
                RenderDocumentType(ref dr);
                RenderDocumentDate(ref dr, glObj);
                RenderQuessReferenceNo(ref dr, drTransaction);
                RenderQuessHeaderText(ref dr);
                RenderQuessPostingKey(ref dr);
                RenderLineItemText(ref dr, drTransaction);
                RenderQuessGLAccount(ref dr);
                RenderQuessCost_Centre(ref dr, glObj);
                RenderPROFIT_CENTRE(ref dr, glObj);
                RenderLOGIN_EMPLOYEE_NO(ref dr);
            } else if (glObj.CODE == "NBSG"){
                // Account and description are rendered, and the description render receives the
                // employee row and period.
                RenderAccount(ref dr, glObj);
                RenderDescription(ref dr, drEmployee, glObj ,period);
            } else if (glObj.CODE == "RSS")
            {
                // GL_Account is copied from GLCode before header text, company, reference,
                // department, cost centre and text are rendered.
                dr["GL_Account"] = dr["GLCode"].ToString().Trim(); 
                RenderHeaderText(ref dr, period);
                RenderRssCompany(ref dr, drEmployee);
                RenderRef(ref dr, period);
                RenderDepartment(ref dr, drEmployee, glObj);
                RenderCostCenter(ref dr, glObj);
                RenderText(ref dr, drEmployee);
            }
            else if (glObj.CODE == "LPMK")
            {
                // Cost centre description comes from the GL object and company from the employee;
                // nothing is rendered.
                dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc;
                dr["Company"] = drEmployee["COMPANY"].ToString().Trim();
            }
            else if (glObj.CODE == "TLM")
            {
                // LAST_DAY_POSTING_DATE is the period end as dd/MM/yyyy. Division map code,
                // description and the lump-sum requirement from the header row are rendered after
                // company is set.
                dr["LAST_DAY_POSTING_DATE"] = period.EndDate.ToString("dd/MM/yyyy");
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                RenderTLMDivisionMapCode(ref dr, glObj);
                RenderTLMDescription(ref dr, glObj, period);
                RenderIsRequireLumpSum(ref dr, glObj, drGLHeaderNew);
            }
            else if (glObj.CODE == "PANDORA")
            {
                // Account type, ledger dimension and text are rendered in that order.
                renderPandoraAccountType(ref dr);
                renderPandoraLedgerDimension(ref dr, glObj, drEmployee);
                renderPandoraTXT(ref dr , period);
            }
            else if (glObj.CODE == "KDF")
            {
                // COST_CENTRE_MAPCODE starts as the GL object's CUSTOM_MAPCODE, and
                // renderKDFCostCentreMapcode runs after it. POSTING_DATE is the period end as
                // dd/MM/yyyy.
                dr["ACCOUNT_DESCRIPTION"] = dr["GLCodeDesc"].ToString().Trim();
                dr["POSTING_DATE"] = period.EndDate.ToString("dd/MM/yyyy").Trim();
                dr["COST_CENTRE_MAPCODE"] = glObj.CUSTOM_MAPCODE;

                renderKDFLineDescription(ref dr, period, glObj, drEmployee);
                renderKDFCostCentreMapcode(ref dr, glObj, drEmployee);
            }
            else if (glObj.CODE == "KOUFU")
            {
                // Company, a fixed recurring frequency of "1M" and the GL object's posting date
                // are set before the document number, account and outlet renders.
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                dr["RECURRING_FREQUENCY"] = "1M";
                dr["POSTING_DATE"] = glObj.PostingDate;

                renderKOUFUDocumentNo(ref dr, period, drEmployee);
                renderKOUFUAccountType(ref dr);
                renderKOUFUAccountNo(ref dr);
                renderKOUFUAccountName(ref dr, drEmployee);
                renderKOUFUOriginalOutlet(ref dr, glObj, drEmployee);
                renderKOUFUOutlet(ref dr, glObj, drEmployee);
                renderKOUFUActivity(ref dr, glObj, drEmployee);
                renderKOUFUDescription(ref dr, drEmployee);
            }
            else if (glObj.CODE == "UCT")
            {
                // POSTING_KEY is the integer 40 on debit lines and 50 on every other line.
                dr["POSTING_KEY"] = dr["Debit_Credit"].ToString().Trim() == "D" ? 40 : 50;
                renderUCTCompanyMapcode(ref dr, drEmployee);
                renderUCTCostCentre(ref dr, drEmployee);
                renderUCTProfitCenter(ref dr, drEmployee);
                renderUCTText(ref dr);
            }
            else if (glObj.CODE == "GEPL")
            {
                // GL_CODE_INTERNAL_ID takes the header's debit internal id on debit lines and the
                // credit one otherwise, ahead of the name and sub-department renders.
                dr["GL_CODE_INTERNAL_ID"] = dr["Debit_Credit"].ToString().Trim() == "D" ? drGLHeaderNew["DR_GL_INTERNAL_ID"].ToString().Trim() : drGLHeaderNew["CR_GL_INTERNAL_ID"].ToString().Trim();
                renderGEPLNameOnLine(ref dr, drEmployee, glObj);
                renderGEPLSubDepartment(ref dr, drEmployee, glObj);
                renderGEPLName(ref dr, drEmployee, glObj);
                renderGEPLAccountLogic(ref dr);
            }
            else if (glObj.CODE == "WLE")
            {
                // Project, variable project, AU, text and tax code are rendered, some from the GL
                // header row.
                renderWLEProject(ref dr, drEmployee, drGLHeaderNew);
                renderWLEVarProj(ref dr, drEmployee, drGLHeaderNew);
                renderWLEAU(ref dr);
                renderWLEText(ref dr, period, drEmployee, drGLHeaderNew);
                renderWLETaxCode(ref dr, drGLHeaderNew);
            }
            else if (glObj.CODE == "TUAS")
            {
                // Cost centre first, then the transaction-driven field.
                renderTUASCostCentre(ref dr);
                renderTUASField(ref dr, drTransaction, glObj);
            }
            else if (glObj.CODE == "PANDUIT")
            {
                // CORP and DIV come from class-level fixed values. DEPT is the GL object's cost
                // centre on P rows and "0000" otherwise, and Cost_Centre mirrors DEPT. The
                // remaining segments are fixed runs of zeros.
                dr["CORP"] = FIX_CORP;
                dr["DIV"] = FIX_DIV;
                dr["DEPT"] = dr["GLType"].ToString().Trim() == "P" ? glObj.Cost_Centre : "0000";
                dr["Cost_Centre"] = dr["DEPT"].ToString().Trim();
                dr["PROD"] = "0000";
                dr["CNTY"] = "0000";
                dr["STAT"] = "000000";
                dr["FUTURE"] = "000000";

            }
            else if (glObj.CODE == "AESEN")
            {
                // Cost centre map code, reference and text are rendered in that order.
                renderAESENCostCenterMapcode(ref dr, glObj, drEmployee);
                renderAESENReference(ref dr, period);
                renderAESENText(ref dr, period);
            }
            else if (glObj.CODE == "AWAC")
            {
                // Business area, cost centre map code, profit map code and line item text are
                // rendered in that order.
                renderAWACBusinessArea(ref dr, glObj, drEmployee);
                renderAWACCostCenterMapcode(ref dr, glObj, drEmployee);
                renderAWACProfitMapcode(ref dr, glObj, drEmployee);
                renderAWACLineItemText(ref dr, glObj, period);
            }
            else if (glObj.CODE == "TSA_SAP")
            {
                // The breakdown flag is computed from the row and header before the renders, and
                // only the description render takes it.
                bool isBreakDown = this.isBreakDown(dr, drGLHeaderNew);
                renderTSASAPCostCentre(ref dr, glObj, drGLHeaderNew);
                renderTSASAPDescription(ref dr, drEmployee, isBreakDown);
            }

            else if (glObj.CODE == "TSA_DIS")
            {
                // DEPARTMENT comes from the employee before the company code, map code, three cost
                // centre segments and custom description are rendered.
                dr["DEPARTMENT"] = drEmployee["DEPARTMENT"].ToString().Trim();
                renderTSADIS_COMPANY_CODE(ref dr, glObj, drEmployee);
                renderTSADIS_COMPANY_MAPCODE(ref dr, glObj, drEmployee);
                renderTSADIS_COST_CENTER_C1(ref dr, glObj);
                renderTSADIS_COST_CENTER_C2(ref dr, glObj);
                renderTSADIS_COST_CENTER_C3(ref dr, glObj);
                renderTSADIS_CUSTOM_DESCRIPTION(ref dr, drEmployee, period);
            }
            else if (glObj.CODE == "STRACO")
            {
                // addedNumberOfLine is an offset passed to description renders 4 to 10, and it
                // grows by 30 before each call from 5 onward. With no special medical code, the
                // offsets are 0, 30, 60, 90, 120, 150, 180. TRNSPORT starts at -60, giving -60,
                // -30, 0, then 30, 60, 90, 120. ENT resets to 0 after render 6, so renders 7 to 10
                // get 30, 60, 90, 120.
                int addedNumberOfLine = 0;
                if(drTransaction["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                    addedNumberOfLine = addedNumberOfLine - 60;
                // RemarkLength starts as the trimmed NOTE length and is passed with each offset.
                // For ENT it switches to the REMARK length before renders 7 to 10.
                int RemarkLength = drTransaction["NOTE"].ToString().Trim().Length;

                // Layout and JournalType are fixed values written on every row, around the
                // department render.
                dr["Layout"] = "6;7";

                renderStracoDepartment(ref dr, glObj);
                dr["JournalType"] = "P1020";

                // IS_CLAIM_GST is blank on B rows. ORI_PAYCODE is blanked before
                // renderStracoOriPaycode sets it. ORI_AMT carries AMT_EE only for transaction pay
                // code A091 on non-B rows.
                dr["IS_CLAIM_GST"] = dr["GLType"].ToString() == "B" ? "" : drTransaction["IS_CLAIM_GST"].ToString().Trim();
                dr["ORI_PAYCODE"] = "";
                dr["ORI_AMT"] = (drTransaction["PAYCODE"].ToString().Trim() == "A091" && dr["GLType"].ToString() != "B") ? drTransaction["AMT_EE"].ToString().Trim() : "" ;

                // Original pay code, transaction reference, accounting period, date, counter,
                // ticket, customer mix, outlet, GST, event type and transaction type are rendered
                // before the descriptions.
                renderStracoOriPaycode(ref dr , drTransaction);
                renderStracoTransactionRef(ref dr, drEmployee, period);
                renderStracoAccountingPeriod(ref dr, period);
                renderStracoTransDate(ref dr, period);
                renderStracoSalesCounter(ref dr, drEmployee);
                renderStracoTicketType(ref dr);
                renderStracoCustomerMix(ref dr);
                renderStracoRetailOutlet(ref dr);
                renderStracoGST(ref dr, drTransaction);
                renderStracoEventType(ref dr);
                renderStracoTransType(ref dr);


                // Additional Description renders
                renderStracoDescription(ref dr, drTransaction, glObj);
                renderStracoAddDescription1(ref dr, glObj);
                renderStracoAddDescription2(ref dr, drTransaction);
                renderStracoAddDescription3(ref dr, drTransaction, drEmployee, glObj, period);
                renderStracoAddDescription4(ref dr, drTransaction, drEmployee, glObj, period, addedNumberOfLine, RemarkLength);
                renderStracoAddDescription5(ref dr, drTransaction, drEmployee, glObj, addedNumberOfLine += 30, RemarkLength);
                renderStracoAddDescription6(ref dr, drTransaction, drEmployee, glObj, addedNumberOfLine += 30, RemarkLength);
                if (drTransaction["MEDICAL_CODE"].ToString().Trim() == "ENT")
                {
                    addedNumberOfLine = 0;
                    RemarkLength = drTransaction["REMARK"].ToString().Trim().Length;
                }
                renderStracoAddDescription7(ref dr, drTransaction, drEmployee, glObj, addedNumberOfLine += 30, RemarkLength);
                renderStracoAddDescription8(ref dr, drTransaction, drEmployee, glObj, addedNumberOfLine += 30, RemarkLength);
                renderStracoAddDescription9(ref dr, drTransaction, drEmployee, glObj, addedNumberOfLine += 30, RemarkLength);
                renderStracoAddDescription10(ref dr, drTransaction, drEmployee, glObj, addedNumberOfLine += 30, RemarkLength);
            }
            else if (glObj.CODE == "DKSH")
            {
                // override mapping

                dr["COMPANY_CODE"] = "";
                // These header-level columns are blanked on each row before the tax code, business
                // area, profit centre, cost centre and text renders.
                dr["YEAR"] = "";
                dr["DOCUMENT_TYPE"] = "";
                dr["DOCUMENT_DATE"] = "";
                dr["POSTING_DATE"] = "";
                dr["POSTING_PERIOD"] = "";
                dr["EXCHANGE_RATE"] = "";
                dr["CURRENCY"] = "";
                dr["REFERENCE"] = "";

                renderDKSH_TAX_CODE(ref dr, drEmployee);
                renderDKSH_BUSINESS_AREA(ref dr, glObj);
                renderDKSH_PROFIT_CENTER(ref dr, glObj);
                renderDKSH_COST_CENTER(ref dr, glObj);
                renderDKSH_TEXT(ref dr, glObj, period);
            }
            else if (glObj.CODE == "TLL")
            {
                // The only custom step copies the GL object's cost centre description.
                dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc;
            } else if (glObj.CODE == "WICA")
            {
                // The cost centre is empty on B rows and the GL object's cost centre otherwise.
                // Account type and transaction text follow, then the reverse-entry render runs
                // before the reverse date.
                dr["Cost_Centre"] = dr["GLType"].ToString().Trim() == "B" ? "" : glObj.Cost_Centre;
                renderWICAAccountType(ref dr, drGLHeaderNew);
                renderWICATransactionText(ref dr, period);
                renderWICAReverseEntry(ref dr, drTransaction, glObj);
                renderWICAReverseDate(ref dr, drTransaction, glObj);
            }
            #endregion
        }
    }
}
