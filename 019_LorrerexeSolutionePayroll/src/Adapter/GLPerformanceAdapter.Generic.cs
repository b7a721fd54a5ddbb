/*
 * Builds general-ledger lines from payroll transaction rows and merges them into one output
 * DataTable. NormalInsert gets a new row from PrepareData, sets its cost centre, fills
 * client-specific columns through ProcessCustomInsert for GARVOVAN, SELDEVO and SELTADEX, and then
 * either appends the row or passes it to SumAndInsert. SumAndInsert builds a grouping key from
 * glObj.CODE, the row's GLType and the report types, and adds the row's amounts into a matching
 * row already in the table. IsSwapPostKeyRequired, SwapPostingKey and CheckDebitCredit work on the
 * posting side and the unsigned ShowDebit/ShowCredit amounts that SumAndInsert adds up. The output
 * table and its DefaultView are the state that all inserts share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLPerformanceAdapter
    {
        /// <summary>
        /// Returns the trimmed Desc of the first row whose ID matches, or an empty string when no
        /// row matches. The ID is placed into the filter unquoted, so it is compared as a number.
        /// For example, "5" gives the filter "ID=5".
        /// </summary>
        public string GetGLLINEDescByID(string ID, DataTable dtGLLine)
        {
            String desc = "";
            DataRow[] drLine = dtGLLine.Select("ID=" + ID);
            if (drLine.Count() > 0)
                desc = drLine[0]["Desc"].ToString().Trim();
            return desc;
        }
        /// <summary>
        /// Same lookup as GetGLLINEDescByID, but it returns the trimmed Report_Sorting value, or an
        /// empty string when no row matches.
        /// </summary>
        public string GetGLLINESortingByID(string ID, DataTable dtGLLine)
        {
            String desc = "";
            DataRow[] drLine = dtGLLine.Select("ID=" + ID);
            if (drLine.Count() > 0)
                desc = drLine[0]["Report_Sorting"].ToString().Trim();
            return desc;
        }
        #region Generic Functions


        /// <summary>
        /// Returns true when the sign of Amount1 goes against the GL_IDENTIFIER set for the row's
        /// pay code, so the posting side must be flipped. For example, identifier "+" with Amount1
        /// -50 gives true, and identifier "+" with Amount1 50 gives false. A null row, a blank pay
        /// code or a blank amount returns false.
        /// </summary>
        private bool IsSwapPostKeyRequired(DataRow dr, Period period, DataTable dtAllowanceForSwap)
        {
            // DBNull.ToString() is empty, so rows with no pay code or no amount stop here.
            if (dr != null && dr["Paycode"].ToString() != string.Empty && dr["Amount1"].ToString() != string.Empty)
            {
                 // Only the first matching allowance row is used. If the pay code is not in
                 // dtAllowanceForSwap, the identifier stays empty and no swap is reported.
                 DataRow[] drAllow = dtAllowanceForSwap.Select("ALLOW_CODE='" + dr["PayCode"].ToString().Trim() + "'");
            
                 object objGL_IDENTIFIER = string.Empty;
                 if (drAllow.Count() > 0)
                     objGL_IDENTIFIER = drAllow[0]["GL_IDENTIFIER"].ToString().Trim();

                //Forced Debit,(-) Transaction : posting by Credit

                if (objGL_IDENTIFIER != null && objGL_IDENTIFIER.ToString().Trim() != string.Empty)
                {
                    string identifier = objGL_IDENTIFIER.ToString().Trim();

                    // Amount1 must hold a boxed decimal, because an unboxing cast to decimal
                    // throws InvalidCastException for any other stored type. An amount of exactly
                    // zero never triggers a swap.
                    if (identifier == "+" && (decimal)dr["Amount1"] < 0)
                        return true;

                    //Forced Credit,(+) Transaction : posting by Debit

                    if (identifier == "-" && (decimal)dr["Amount1"] > 0)
                        return true;


                }
            }
            // Reached for an unknown pay code, an identifier other than "+" or "-", or an amount
            // whose sign already agrees with the identifier.
            return false;
        }

        /// <summary>
        /// Flips "D" to "C" and "C" to "D". Any other value, and a null row, leaves the row
        /// unchanged.
        /// </summary>
        private void SwapPostingKey(ref DataRow dr)
        {
            if (dr != null && dr["Debit_Credit"].ToString().Trim() == "D")
                dr["Debit_Credit"] = "C";
            else if (dr != null && dr["Debit_Credit"].ToString().Trim() == "C")
                dr["Debit_Credit"] = "D";
        }

        // Keep the Transaction in its original way
        private void CheckDebitCredit(ref DataRow dr, Lorrerex.eSolution.ePayroll.BO.GL glObj)
        {
            // Both branches compute the same result, so SELDEVO and every other code share the
            // same behaviour here.
            if (glObj.CODE == "SELDEVO")
            {
                // Any value other than "D", including blank, is treated as credit.
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    // The sign of Amount1 is dropped, so only Debit_Credit decides the column. For
                    // example, Amount1 -120 with "D" gives ShowDebit 120 and ShowCredit 0.
                    dr["ShowDebit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    // The opposite column is set to zero rather than left empty, because
                    // SumAndInsert decimal.Parses both columns.
                    dr["ShowCredit"] = 0;
                }
                else
                {
                    dr["ShowCredit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    dr["ShowDebit"] = 0;
                }
            }
            else
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["ShowDebit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    dr["ShowCredit"] = 0;
                }
                else
                {
                    dr["ShowCredit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    dr["ShowDebit"] = 0;
                }
            }

        }

        /// <summary>
        /// For GLType "B" rows the cost centre is blanked for TORRIVAN, SELDEVO and SELTADEX. Every
        /// other case takes glObj.Cost_Centre.
        /// </summary>
        private void InsertCostCentre(Lorrerex.eSolution.ePayroll.BO.GL glObj, DataRow dr, AccessToken accesstoken)
        {


            // No need to render for others.
            if (dr["GLType"].ToString().Trim() == "B")
            {
                // For TORRIVAN, ProcessCustomInsert does not change the row afterwards. Its
                // SumAndInsert key includes Cost_Centre, so the blank value merges balance rows
                // across all cost centres.
                if (glObj.CODE == "TORRIVAN" || glObj.CODE == "SELDEVO" || glObj.CODE == "SELTADEX")
                {
                    dr["Cost_Centre"] = "";
                }
                else
                {
                    // glObj.Cost_Centre comes from the GL setup object, not from the transaction
                    // row.
                    dr["Cost_Centre"] = glObj.Cost_Centre;
                }
            }
            else
                dr["Cost_Centre"] = glObj.Cost_Centre;


        }

        /// <summary>
        /// Fills the client-specific columns that SumAndInsert later uses as grouping keys. Each
        /// block runs only for its own glObj.CODE, and a code with no block leaves the row
        /// unchanged.
        /// </summary>
        private void ProcessCustomInsert(ref DataRow dr, Lorrerex.eSolution.ePayroll.BO.GL glObj, Period period, DataTable dtCodeTableByCst, DataTable dtCodeTableByCLS, DataRow drEmployee, DataRow drTransaction, DataRow drGLHeaderNew, AccessToken accesstoken)
        {
            CodeDAL codeDAL = new CodeDAL();
            Code code = new Code();


            if (glObj.CODE == "GARVOVAN")
            {


                // These SAP columns and GL_MEMOLINE are the key fields of the GARVOVAN text
                // filters in SumAndInsert, so they must be filled before grouping.
                if (glObj.CustomGLReportType != "customexcel")
                {
                    RenderSAP_COMPANY_AREACODE(ref dr, glObj);
                    RenderSAPCODE(ref dr, dtCodeTableByCst, glObj);
                    RenderSAP_INTERNALCODE(ref dr, glObj, drGLHeaderNew);
                    RenderGL_MEMOLINE(ref dr, glObj, period);
                    RenderSAP_TEXTCODE(ref dr, glObj, drGLHeaderNew);
                }

                // Render CL_DESC
                if (glObj.CustomGLReportType == "splittext")
                    RenderSAP_CLDESC(ref dr, dtCodeTableByCLS, glObj);


                // Create an Excel file, copying the text into the Excel file
                if (glObj.CustomGLReportType == "customexcel")
                {
                    // DEPARTMENT, SAPCODE and LineSorting are part of the customexcel grouping key
                    // in SumAndInsert.
                    dr["DEPARTMENT"] = glObj.Department.ToString().Trim(); //DEPT - To group
                    // Overwrites whatever InsertCostCentre set, and is read back on the next lines
                    // to look up the map code.
                    dr["Cost_Centre"] = glObj.Cost_Centre.ToString().Trim();	//To get mapcode dyna
                    dr["Category"] = ""; // shown blank, not required for display

                    codeDAL = new CodeDAL();
                    // Only the first code-table row with this cost centre is used. If none
                    // matches, strMapCode stays empty.
                    DataRow[] drCost = dtCodeTableByCst.Select("Code='" + dr["Cost_Centre"].ToString().Trim() + "'");
                    string strMapCode = string.Empty;
                    if (drCost != null && drCost.Count() > 0)
                    {
                        // A DBNull or blank MAPCODE gives an empty string.
                        strMapCode = ((drCost[0]["MAPCODE"] is DBNull) || (drCost[0]["MAPCODE"].ToString().Trim() == "")) ? "" : drCost[0]["MAPCODE"].ToString().Trim();
                    }

                    // Drops the first two characters when the map code is longer than two. For
                    // example, "AB1234" becomes "1234", while "AB" and "A" are kept whole.
                    dr["SAPCODE"] = strMapCode.Length > 2 ? strMapCode.Substring(2) : strMapCode; //To Group									

                    // For these provision pay codes, debit lines get LineSorting "L" and credit
                    // lines get "". Because LineSorting is in the customexcel key, their debit
                    // lines never merge with rows that have an empty LineSorting.
                    if (dr["PayCode"].ToString().Trim() == "PROVAWS" || dr["PayCode"].ToString().Trim() == "PROVAWSCPFER" || dr["PayCode"].ToString().Trim() == "PROVTARBONU" || dr["PayCode"].ToString().Trim() == "PROVTBCPFER" || dr["PayCode"].ToString().Trim() == "PROVVARBONU" || dr["PayCode"].ToString().Trim() == "PROVVBCPFER" || dr["PayCode"].ToString().Trim() == "PROVTTLBONU")
                        dr["LineSorting"] = (dr["Debit_Credit"].ToString().Trim() == "D" ? "L" : "");
                }


            }

            if (glObj.CODE == "SELDEVO")
            {
                RenderCostCentreMapcode(ref dr);
                // Any value other than "T", including blank or DBNull, becomes "F". This keeps
                // DMALLOCATION to two values in the SELDEVO grouping key.
                dr["DMALLOCATION"] = (drEmployee["DM_ALLOCATION"].ToString().Trim() == "T" ? "T" : "F");
                // FTTRAINEE is shortened to "FT", and other divisions are copied trimmed. DIVISION
                // is a SELDEVO grouping field.
                dr["DIVISION"] = (drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim());
                dr["CATEGORY"] = (drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim());
                RenderAccount(ref dr, glObj, drEmployee);
                RenderAccount_Type(ref dr, glObj, drEmployee);
                RenderNon_ledgerAccount(ref dr, glObj, drEmployee);
                RenderMain_Account(ref dr, glObj, drEmployee);
                RenderInvoiceANDDocument(ref dr, glObj, drEmployee, period);
                RenderDescription(ref dr, glObj, drEmployee, period);
            }

            // SELTADEX
            if (glObj.CODE == "SELTADEX")
            {

                // move to fixed : COMPANY
                dr["COMPANY"] = drEmployee["COMPANY"].ToString().Trim();
                // move to fixed : SECTION
                dr["SECTION"] = drEmployee["SECTION"].ToString().Trim();

                // other fields that require further processing,filtering
                // check is_split
                bool isSplit = getDMESIsSplitByEmployee(ref dr, drGLHeaderNew);
                // The account number depends on the split flag, the posting side and the GLType.
                // Debit_Credit must already be final here, because a later swap would not
                // recompute it.
                dr["ACCOUNT_NUMBER"] = renderDMESAccount(drEmployee, drGLHeaderNew, isSplit, dr["Debit_Credit"].ToString().Trim(), dr["GLType"].ToString().Trim(), dr["DR_VENDOR_CODE"].ToString().Trim(), dr["CR_VENDOR_CODE"].ToString().Trim());
                renderDMESSubledgerType(ref dr, isSplit);
                renderDMESSubledger(ref dr, drEmployee, isSplit);
                renderDMESRemark(ref dr, period);

            }
        }

        /// <summary>
        /// Merges dr into dt. It filters dt's DefaultView by a key taken from dr. If a row matches,
        /// dr's ShowDebit and ShowCredit are added to the first matching row and dr is discarded;
        /// otherwise dr is appended.
        /// </summary>
        private void SumAndInsert(Lorrerex.eSolution.ePayroll.BO.GL glObj, DataRow dr, System.Data.DataTable dt)
        {
            // Setting RowFilter changes dt.DefaultView itself, and the last filter stays on that
            // view after this method returns.
            DataView dv = dt.DefaultView;



            if (dr["GLType"].ToString().Trim() == "P")
            {

                if (glObj.CODE == "GARVOVAN")
                {
                    // Memo and description values have their single quotes doubled, as DataView
                    // filter string literals require.
                    if (glObj.GLProcessReportType == "text" && glObj.CustomGLReportType == "")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim() + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                    else if (glObj.GLProcessReportType == "text" && glObj.CustomGLReportType == "splittext")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim() + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim() + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                    else if (glObj.GLProcessReportType == "customexcel")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND LineSorting='" + dr["LineSorting"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    else
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim() + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                }
                else if (glObj.CODE == "TORRIVAN")
                {
                    // TORRIVAN groups by side, GL code, cost centre and line description. The same
                    // key is used for every GLType.
                    dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCODE='" + dr["GLCODE"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                }
                else if (glObj.CODE == "SELDEVO")
                {
                    // Both branches use the same filter. SELDEVO does not filter on GLType, so "P"
                    // rows and other rows with equal fields merge into one line.
                    if (glObj.GLProcessReportType == "text")
                        dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim() + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim() + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim() + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim() + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim() + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim() + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim() + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim() + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "'";
                    else
                        dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim() + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim() + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim() + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim() + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim() + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim() + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim() + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim() + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "'";
                }
                else if (glObj.CODE == "SELTADEX")
                {
                    // For GLType "P" under SELTADEX the key never includes EMPCODE, whatever
                    // IS_SPLIT is.
                    dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                      + "' AND ACCOUNT_NUMBER = '"
                        + dr["ACCOUNT_NUMBER"].ToString().Trim() +

                          "' AND REMARK='" + dr["REMARK"].ToString().Trim().Replace("'", "''") + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim() + "'";
                }
                else
                {
                    // With text output, all rows that share GLType, side and GL code become one
                    // line. For example, two debit rows for GL 5000 with ShowDebit 100 and 50 end
                    // up as one row with ShowDebit 150. Other outputs also keep PayCode and
                    // Category apart.
                    if (glObj.GLProcessReportType == "text")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    else
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim() + "'";
                }
            }
            else
            {

                // Rows whose GLType is not "P" use these keys.
                if (glObj.CODE == "GARVOVAN")
                {
                    // Unlike the "P" key for the same case, this key also includes CL_DESC.
                    if (glObj.GLProcessReportType == "text" && glObj.CustomGLReportType == "")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim() + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "' AND CL_DESC='" + dr["CL_DESC"].ToString().Trim() + "'";
                    else if (glObj.GLProcessReportType == "text" && glObj.CustomGLReportType == "splittext")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim() + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim() + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                    else if (glObj.GLProcessReportType == "customexcel")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND LineSorting='" + dr["LineSorting"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                    else
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim() + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim() + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim() + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                }
                else if (glObj.CODE == "TORRIVAN")
                {
                    dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCODE='" + dr["GLCODE"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                }
                else if (glObj.CODE == "SELDEVO")
                {
                    // The SELDEVO key has no GLType term, so rows of every GLType with equal
                    // fields merge into one line.
                    if (glObj.GLProcessReportType == "text")
                        dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim() + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim() + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim() + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim() + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim() + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim() + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim() + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim() + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "'";
                    else
                        dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND DMALLOCATION='" + dr["DMALLOCATION"].ToString().Trim() + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim() + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim() + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim() + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim() + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim() + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim() + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim() + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "'";
                }
                else if (glObj.CODE == "SELTADEX")
                {

                    // For SELTADEX rows marked as split, EMPCODE is part of the key, so each
                    // employee keeps a separate line. Unsplit rows are merged across employees.
                    if (dr["IS_SPLIT"].ToString().Trim() == "T")
                    {
                        // IS_SPLIT "T" adds EMPCODE to the key.
                        dv.RowFilter = "GLType = '" + dr["GLType"].ToString().Trim()
                        + "' AND ACCOUNT_NUMBER = '"
                        + dr["ACCOUNT_NUMBER"].ToString().Trim()

                         + "' AND REMARK='" + dr["REMARK"].ToString().Trim().Replace("'", "''") + "' AND Debit_Credit = '" + dr["Debit_Credit"].ToString().Trim()
                         + "' AND EMPCODE = '"
                        + dr["EMPCODE"].ToString().Trim() + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim() + "'";

                    }
                    else
                    {
                        // without empcode
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND ACCOUNT_NUMBER = '" + dr["ACCOUNT_NUMBER"].ToString().Trim() + "' AND REMARK='" + dr["REMARK"].ToString().Trim().Replace("'", "''") + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim() + "'";
                    }

                }
                else
                {
                    // Same default keys as the "P" branch.
                    if (glObj.GLProcessReportType == "text")
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                    else
                        dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim() + "'";
                }
            }




            // Both rows need parseable ShowDebit and ShowCredit values, because an empty or DBNull
            // value makes decimal.Parse throw FormatException.
            if (dv.Count > 0)
            {
                dv[0]["ShowDebit"] = decimal.Parse(dv[0]["ShowDebit"].ToString()) + decimal.Parse(dr["ShowDebit"].ToString());
                dv[0]["ShowCredit"] = decimal.Parse(dv[0]["ShowCredit"].ToString()) + decimal.Parse(dr["ShowCredit"].ToString());
            }
            else
            {
                // A row with an empty GLCode is not added when nothing matches. Rows.Add needs dr
                // to follow dt's schema and not already belong to a table.
                if (!string.IsNullOrEmpty(dr["GLCode"].ToString()))
                    dt.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Builds one output row and places it in dt. BONU and IsSwap are passed by reference, so
        /// changes made by PrepareData reach the caller.
        /// </summary>
        private void NormalInsert(ref int BONU, ref bool IsSwap, Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Period period, Cycle cycle, DataSet ds, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, AccessToken accesstoken)
        {
            List<DataRow> drArr = new List<DataRow>();
            bool isProcess = true;
            string strRestdaySubstitutionMaxWD = string.Empty;
            DataTable dtSettingTemp = null;
            DataRow drSettingTemp = null;
            if (isProcess)
            {

                DataRow drNew = null;
                if (drSettingTemp != null)
                    drNew = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, ds, drTemp1, drTemp2, drSettingTemp, dtTemp4, accesstoken);
                else
                    drNew = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, ds, drTemp1, drTemp2, drTemp3, dtTemp4, accesstoken);

                // When dtTemp4 has no rows, the cost centre stays as PrepareData set it.
                if (dtTemp4.Rows.Count > 0)
                {
                    InsertCostCentre(glObj, drNew, accesstoken);
                }


                // This runs after InsertCostCentre and may overwrite Cost_Centre, as GARVOVAN
                // customexcel does. Both must finish before grouping, because the SumAndInsert
                // filters read the columns they fill.
                if (glObj.CODE == "GARVOVAN" || glObj.CODE == "SELDEVO" || glObj.CODE == "SELTADEX")
                    ProcessCustomInsert(ref drNew, glObj, period, ds.Tables["dtCodeTableByCst"], ds.Tables["dtCodeTableByCLS"], drTemp1, drTemp2, drTemp3, accesstoken);

                drArr.Add(drNew);

                foreach (DataRow dritem in drArr)
                {

                        // For excel and pdf, rows are merged only when GroupBy1 is "Cost_Centre".
                        // Otherwise each row is appended as its own line, and an empty GLCode is
                        // not checked. Every other format always goes through SumAndInsert.
                        if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                        {
                            if (reportUtil.GroupBy1 == "Cost_Centre")
                                SumAndInsert(glObj, dritem, dt);
                            else
                                dt.Rows.Add(dritem);
                        }
                        else
                            SumAndInsert(glObj, dritem, dt);
                }


            }


        }

        #endregion
    }
}
