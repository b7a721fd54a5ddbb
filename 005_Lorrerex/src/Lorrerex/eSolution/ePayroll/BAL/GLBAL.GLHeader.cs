/*
 * Builds general-ledger posting lines from a header lookup and fills the cost-centre columns on a
 * GL line row. Get_GLHeaderNew takes the table from GlheadernewDAL and reads only its first row.
 * It adds a debit row when that row has a debit account and a credit row when it has a credit
 * account. Each new row carries the account code, descriptions, centre flags and extra columns
 * that depend on the client CODE, and the source row is then removed. InsertCostCentre writes
 * Cost_Centre onto a row passed in by the caller, and for some codes also COST_CENTRE_DESC and
 * MAPCODE. It chooses the value by GL type, client CODE, the flags in the class's dtGLHeader table
 * and code mappings. It reads dtGLHeader for CODE "GB" and dtCode for "BS" and "SAS", so those
 * tables must be filled before it runs for those codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Web;


using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

using Lorrerex.DbUtil;
using System.Security.Cryptography;
using Lorrerex.eSolution.ePayroll;
using System.Net.Mail;
using static System.Net.WebRequestMethods;
using File = System.IO.File;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        #region GetGLHeader
        /// <summary>
        /// Reshapes the DAL result so each GL account becomes its own row, tagged "D" or "C" in
        /// DEBIT_CREDIT, with the debit row added first. IsSwap is only passed through to the DAL
        /// and is not read here. Rows are built with NewRow, so the DAL's table must already hold
        /// every target column (GLCODE, LineDesc, DEBIT_CREDIT, SubCodeID and the per-client
        /// columns), or the assignments throw. When the DAL returns no rows, the empty table comes
        /// back unchanged.
        /// </summary>
        private DataTable Get_GLHeaderNew(ref bool IsSwap, GL GLObj, DbConnect dbconn)
        {
            GlheadernewDAL objGlheaderDAL = new GlheadernewDAL();
            // Only Rows[0] of this result is split into posting lines; any further rows the DAL
            // returns are left as they are.
            DataTable dtResult = objGlheaderDAL.Get_GLHeaderNew(ref IsSwap, GLObj, dbconn);
            if (dtResult.Rows.Count != 0)
            {
                // A blank or DBNull debit code (ToString gives "") means no debit line is added
                // for this header.
                if (dtResult.Rows[0]["GLCODE_DR"].ToString().Trim() != "")
                {
                    DataRow dr = dtResult.NewRow();
                    dr["CATEGORY"] = dtResult.Rows[0]["CATEGORY"].ToString().Trim();
                    dr["GLCODE"] = dtResult.Rows[0]["GLCODE_DR"].ToString().Trim();
                    dr["GLCodeDesc"] = dtResult.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                    // With GLDESC "GLLINE" the line text comes from the header's own line
                    // description; in every other case the account description is reused as the
                    // line text.
                    if (GLObj.GLDESC == "GLLINE") dr["LineDesc"] = dtResult.Rows[0]["DRLineDesc"].ToString().Trim();
                    else dr["LineDesc"] = dtResult.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                    // SubCodeID is filled only when the GL object uses sub codes; otherwise it
                    // keeps the column default.
                    if (GLObj.HasSubCode)
                    {
                        dr["SubCodeID"] = dtResult.Rows[0]["DRSubCodeID"].ToString().Trim();
                    }
                    dr["GLTYPE"] = dtResult.Rows[0]["GLCODE_DR_GLTYPE"].ToString().Trim();
                    // Downstream code tells the two generated lines apart by this marker, not by
                    // row position.
                    dr["DEBIT_CREDIT"] = "D";
                    dr["DRCtr"] = dtResult.Rows[0]["DRCtr"].ToString().Trim();
                    dr["DRProfit"] = dtResult.Rows[0]["DRProfit"].ToString().Trim();
                    dr["DRBreak"] = dtResult.Rows[0]["DRBreak"].ToString().Trim();

                    // Each block below fires only for a single client CODE, so each line gets at
                    // most one client-specific set of columns, apart from GARVOVAN, which has two
                    // blocks.
                    if (GLObj.CODE == "BS")
                    {
                        dr["DR_COSTCTR"] = dtResult.Rows[0]["DR_COSTCTR"].ToString().Trim();
                        dr["FUNCTIONAL_AREA"] = dtResult.Rows[0]["FUNCTIONAL_AREA"].ToString().Trim();
                    }

                    // Text flags become booleans by a case-insensitive match on "TRUE" after
                    // trimming: for example " True" gives true, while "1", "Y" or DBNull give
                    // false.
                    if (GLObj.CODE == "SEA") dr["CompanySplit"] = dtResult.Rows[0]["CompanySplit"].ToString().ToUpper().Trim() == "TRUE" ? true : false;

                    if (GLObj.CODE == "SMIT")
                    {
                        // The debit line gets both the debit and the credit exclude flags, so each
                        // generated line carries both.
                        dr["DR_EXCLUDE"] = dtResult.Rows[0]["DR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["CR_EXCLUDE"] = dtResult.Rows[0]["CR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["PayItemDesc"] = dtResult.Rows[0]["PayItemDesc"].ToString().Trim();
                    }

                    if (GLObj.CODE == "RAKUTEN")
                    {
                        dr["WELFARE"] = dtResult.Rows[0]["WELFARE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["REIMBURSE"] = dtResult.Rows[0]["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["BENEFIT"] = dtResult.Rows[0]["BENEFIT"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["DEPOSIT"] = dtResult.Rows[0]["DEPOSIT"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                    }

                    if (GLObj.CODE == "EXCLITAS")
                    {
                        // The debit-side cost, profit and business-area codes go into neutral
                        // GLCODE_* columns, upper-cased, so later code reads the same columns on
                        // debit and credit lines.
                        dr["GLCODE_COST_CENTRE"] = (dtResult.Rows[0]["GLCODE_DR_COST_CENTRE"].ToString().ToUpper().Trim());
                        dr["GLCODE_PROFIT_CENTRE"] = (dtResult.Rows[0]["GLCODE_DR_PROFIT_CENTRE"].ToString().ToUpper().Trim());
                        dr["GLCODE_BUSINESS_AREA"] = (dtResult.Rows[0]["GLCODE_DR_BUSINESS_AREA"].ToString().ToUpper().Trim());
                    }


                    if (GLObj.CODE == "GARVOVAN")
                    {
                        dr["SAP_TEXT_CODE_DR"] = dtResult.Rows[0]["SAP_TEXT_CODE_DR"].ToString().Trim();
                        dr["SAP_INTERNAL_CODE"] = dtResult.Rows[0]["SAP_INTERNAL_CODE"].ToString().Trim();
                    }
                    // The sort key and line id are added only for the "customexcel" report type;
                    // other GARVOVAN reports get only the SAP codes above.
                    if (GLObj.CODE == "GARVOVAN" && GLObj.CustomGLReportType == "customexcel")
                    {
                        dr["LineSorting"] = dtResult.Rows[0]["DRLineSorting"].ToString().Trim();
                        dr["LineID"] = dtResult.Rows[0]["DRLineID"].ToString().Trim();
                    }
                    // GHOTEL and YORK custom Excel reports group and order their lines through
                    // REPORT_GROUP and REPORT_ORDER, taken from the debit-side line settings here.
                    if ((GLObj.CODE == "GHOTEL" || GLObj.CODE=="YORK") && GLObj.CustomGLReportType == "customexcel")
                    {
                        dr["REPORT_GROUP"] = dtResult.Rows[0]["DRLineGROUP"].ToString().Trim();
                        dr["REPORT_ORDER"] = dtResult.Rows[0]["DRLineORDER"].ToString().Trim();
                        dr["LineID"] = dtResult.Rows[0]["DRLineID"].ToString().Trim();
                    }
                    if (GLObj.CODE == "ROCKET")
                    {
                        dr["CONTROL"] = dtResult.Rows[0]["CONTROL"].ToString().Trim();
                    }

                    // TRANSFER uses the same "TRUE" test, while DEP_MAPCODE is upper-cased and
                    // trimmed.
                    if (GLObj.CODE == "RES")
                    {
                        dr["TRANSFER"] = dtResult.Rows[0]["TRANSFER"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["DEP_MAPCODE"] = dtResult.Rows[0]["DEP_MAPCODE"].ToString().ToUpper().Trim();
                    }
                    // Both vendor codes and both line ids are copied, so a DMES line keeps its
                    // partner side's values as well as its own.
                    if (GLObj.CODE == "DMES")
                    {
                        dr["DR_VENDOR_CODE"] = dtResult.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        dr["CR_VENDOR_CODE"] = dtResult.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        dr["DRLineID"] = dtResult.Rows[0]["DRLineID"].ToString().Trim();
                        dr["CRLineID"] = dtResult.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if (GLObj.CODE == "PLPP")
                    {
                        dr["DEBIT_SEQ"] = dtResult.Rows[0]["DEBIT_SEQ"].ToString().Trim();
                        dr["CREDIT_SEQ"] = dtResult.Rows[0]["CREDIT_SEQ"].ToString().Trim();
                    }
                    if (GLObj.CODE == "SASS")
                    {
                        dr["IS_DEBIT_SPLIT"] = dtResult.Rows[0]["IS_DEBIT_SPLIT"].ToString().Trim();
                        dr["IS_CREDIT_SPLIT"] = dtResult.Rows[0]["IS_CREDIT_SPLIT"].ToString().Trim();
                        dr["PAYCODE_DESCRIPTION"] = dtResult.Rows[0]["PAYCODE_DESCRIPTION"].ToString().Trim();
                    }
                    if(GLObj.CODE == "GEPL")
                    {
                        dr["DR_GL_INTERNAL_ID"] = dtResult.Rows[0]["DR_GL_INTERNAL_ID"].ToString().Trim();
                        dr["CR_GL_INTERNAL_ID"] = dtResult.Rows[0]["CR_GL_INTERNAL_ID"].ToString().Trim();
                    }
                    if (GLObj.CODE == "TSA_SAP")
                    {
                        dr["DR_PROFIT_CENTER"] = dtResult.Rows[0]["DR_PROFIT_CENTER"].ToString().Trim();
                        dr["CR_PROFIT_CENTER"] = dtResult.Rows[0]["CR_PROFIT_CENTER"].ToString().Trim();
                    }
                    if (GLObj.CODE == "WICA") 
                    {
                        dr["DR_ACCOUNT_TYPE"] = dtResult.Rows[0]["DR_ACCOUNT_TYPE"].ToString().Trim();
                        dr["CR_ACCOUNT_TYPE"] = dtResult.Rows[0]["CR_ACCOUNT_TYPE"].ToString().Trim();
                    }
                    if(GLObj.CODE == "WLE")
                    {
                        dr["DR_CUSTOMCODE1"] = dtResult.Rows[0]["DR_CUSTOMCODE1"].ToString().Trim();
                        dr["DR_CUSTOMCODE2"] = dtResult.Rows[0]["DR_CUSTOMCODE2"].ToString().Trim();
                        dr["CR_CUSTOMCODE1"] = dtResult.Rows[0]["CR_CUSTOMCODE1"].ToString().Trim();
                        dr["CR_CUSTOMCODE2"] = dtResult.Rows[0]["CR_CUSTOMCODE2"].ToString().Trim();
                        dr["IS_SPLIT"] = dtResult.Rows[0]["IS_SPLIT"].ToString().Trim();
                    }
                    // For APBS only the debit remark is kept on the debit line, and the credit
                    // remark is blanked; the credit line does the reverse.
                    if (GLObj.CODE == "APBS")
                    {
                        dr["DRGLRemark"] = dtResult.Rows[0]["DRGLRemark"].ToString().Trim();
                        dr["CRGLRemark"] = "";
                        dr["PayItemGroupCode"] = dtResult.Rows[0]["PayItemGroupCode"].ToString().Trim();
                    }



                    // The new row goes after the source row, so Rows[0] still points to the header
                    // for the credit block below.
                    dtResult.Rows.Add(dr);
                }
                // Checked on its own, so a header with both codes gives two lines, one with only a
                // credit code gives a single "C" line, and one with neither code leaves the table
                // empty once the source row is deleted.
                if (dtResult.Rows[0]["GLCODE_CR"].ToString().Trim() != "")
                {
                    DataRow dr = dtResult.NewRow();
                    dr["CATEGORY"] = dtResult.Rows[0]["CATEGORY"].ToString().Trim();
                    dr["GLCODE"] = dtResult.Rows[0]["GLCODE_CR"].ToString().Trim();
                    dr["GLCodeDesc"] = dtResult.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                    // Same "GLLINE" choice as the debit side, drawn from the credit-side line
                    // description.
                    if (GLObj.GLDESC == "GLLINE") dr["LineDesc"] = dtResult.Rows[0]["CRLineDesc"].ToString().Trim();
                    else dr["LineDesc"] = dtResult.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                    if (GLObj.HasSubCode)
                    {
                        dr["SubCodeID"] = dtResult.Rows[0]["CRSubCodeID"].ToString().Trim();
                    }
                    dr["GLTYPE"] = dtResult.Rows[0]["GLCODE_CR_GLTYPE"].ToString().Trim();
                    // The credit line copies the CR-prefixed centre and break columns into its own
                    // CR columns; the DR ones stay at their defaults.
                    dr["DEBIT_CREDIT"] = "C";
                    dr["CRCtr"] = dtResult.Rows[0]["CRCtr"].ToString().Trim();
                    dr["CRProfit"] = dtResult.Rows[0]["CRProfit"].ToString().Trim();
                    dr["CRBreak"] = dtResult.Rows[0]["CRBreak"].ToString().Trim();

                    if (GLObj.CODE == "BS")
                    {
                        dr["CR_COSTCTR"] = dtResult.Rows[0]["CR_COSTCTR"].ToString().Trim();
                        dr["FUNCTIONAL_AREA"] = dtResult.Rows[0]["FUNCTIONAL_AREA"].ToString().Trim();
                    }

                    // CompanySplit is a header-level flag, so both lines get the same value.
                    if (GLObj.CODE == "SEA") dr["CompanySplit"] = dtResult.Rows[0]["CompanySplit"].ToString().ToUpper().Trim() == "TRUE" ? true : false;

                    if (GLObj.CODE == "SMIT")
                    {
                        dr["DR_EXCLUDE"] = dtResult.Rows[0]["DR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["CR_EXCLUDE"] = dtResult.Rows[0]["CR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["PayItemDesc"] = dtResult.Rows[0]["PayItemDesc"].ToString().Trim();
                    }

                    if (GLObj.CODE == "RAKUTEN")
                    {
                        dr["WELFARE"] = dtResult.Rows[0]["WELFARE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["REIMBURSE"] = dtResult.Rows[0]["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["BENEFIT"] = dtResult.Rows[0]["BENEFIT"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["DEPOSIT"] = dtResult.Rows[0]["DEPOSIT"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                    }

                    if (GLObj.CODE == "EXCLITAS")
                    {
                        dr["GLCODE_COST_CENTRE"] = (dtResult.Rows[0]["GLCODE_CR_COST_CENTRE"].ToString().ToUpper().Trim());
                        dr["GLCODE_PROFIT_CENTRE"] = (dtResult.Rows[0]["GLCODE_CR_PROFIT_CENTRE"].ToString().ToUpper().Trim());
                        dr["GLCODE_BUSINESS_AREA"] = (dtResult.Rows[0]["GLCODE_CR_BUSINESS_AREA"].ToString().ToUpper().Trim());
                    }


                    if (GLObj.CODE == "GARVOVAN")
                    {
                        dr["SAP_TEXT_CODE_CR"] = dtResult.Rows[0]["SAP_TEXT_CODE_CR"].ToString().Trim();
                        dr["SAP_INTERNAL_CODE"] = dtResult.Rows[0]["SAP_INTERNAL_CODE"].ToString().Trim();
                    }
                    // The credit line's id and sort key come from the CR-prefixed line settings.
                    if (GLObj.CODE == "GARVOVAN" && GLObj.CustomGLReportType == "customexcel")
                    {
                        dr["LineID"] = dtResult.Rows[0]["CRLineID"].ToString().Trim();
                        dr["LineSorting"] = dtResult.Rows[0]["CRLineSorting"].ToString().Trim();
                    }
                    if ((GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK") && GLObj.CustomGLReportType == "customexcel")
                    {
                        dr["LineID"] = dtResult.Rows[0]["CRLineID"].ToString().Trim();
                        dr["REPORT_GROUP"] = dtResult.Rows[0]["CRLineGroup"].ToString().Trim();
                        dr["REPORT_ORDER"] = dtResult.Rows[0]["CRLineOrder"].ToString().Trim();
                    }
                    if (GLObj.CODE == "ROCKET")
                    {
                        dr["CONTROL"] = dtResult.Rows[0]["CONTROL"].ToString().Trim();
                    }
                    if (GLObj.CODE == "RES")
                    {
                        dr["TRANSFER"] = dtResult.Rows[0]["TRANSFER"].ToString().ToUpper().Trim() == "TRUE" ? true : false;
                        dr["DEP_MAPCODE"] = dtResult.Rows[0]["DEP_MAPCODE"].ToString().ToUpper().Trim();
                    }
                    if (GLObj.CODE == "DMES")
                    {
                        dr["DR_VENDOR_CODE"] = dtResult.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        dr["CR_VENDOR_CODE"] = dtResult.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        dr["DRLineID"] = dtResult.Rows[0]["DRLineID"].ToString().Trim();
                        dr["CRLineID"] = dtResult.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if (GLObj.CODE == "PLPP")
                    {
                        dr["DEBIT_SEQ"] = dtResult.Rows[0]["DEBIT_SEQ"].ToString().Trim();
                        dr["CREDIT_SEQ"] = dtResult.Rows[0]["CREDIT_SEQ"].ToString().Trim();
                    }
                    if (GLObj.CODE == "SASS")
                    {
                        dr["IS_DEBIT_SPLIT"] = dtResult.Rows[0]["IS_DEBIT_SPLIT"].ToString().Trim();
                        dr["IS_CREDIT_SPLIT"] = dtResult.Rows[0]["IS_CREDIT_SPLIT"].ToString().Trim();
                        dr["PAYCODE_DESCRIPTION"] = dtResult.Rows[0]["PAYCODE_DESCRIPTION"].ToString().Trim();
                    }
                    if (GLObj.CODE == "GEPL")
                    {
                        dr["DR_GL_INTERNAL_ID"] = dtResult.Rows[0]["DR_GL_INTERNAL_ID"].ToString().Trim();
                        dr["CR_GL_INTERNAL_ID"] = dtResult.Rows[0]["CR_GL_INTERNAL_ID"].ToString().Trim();
                    }
                    if (GLObj.CODE == "TSA_SAP")
                    {
                        dr["DR_PROFIT_CENTER"] = dtResult.Rows[0]["DR_PROFIT_CENTER"].ToString().Trim();
                        dr["CR_PROFIT_CENTER"] = dtResult.Rows[0]["CR_PROFIT_CENTER"].ToString().Trim();
                    }
                    if (GLObj.CODE == "WICA") 
                    {
                        dr["DR_ACCOUNT_TYPE"] = dtResult.Rows[0]["DR_ACCOUNT_TYPE"].ToString().Trim();
                        dr["CR_ACCOUNT_TYPE"] = dtResult.Rows[0]["CR_ACCOUNT_TYPE"].ToString().Trim();
                    }
                    if(GLObj.CODE == "WLE")
                    {
                        dr["DR_CUSTOMCODE1"] = dtResult.Rows[0]["DR_CUSTOMCODE1"].ToString().Trim();
                        dr["DR_CUSTOMCODE2"] = dtResult.Rows[0]["DR_CUSTOMCODE2"].ToString().Trim();
                        dr["CR_CUSTOMCODE1"] = dtResult.Rows[0]["CR_CUSTOMCODE1"].ToString().Trim();
                        dr["CR_CUSTOMCODE2"] = dtResult.Rows[0]["CR_CUSTOMCODE2"].ToString().Trim();
                        dr["IS_SPLIT"] = dtResult.Rows[0]["IS_SPLIT"].ToString().Trim();
                    }
                    // Mirror of the debit-side APBS block: the credit remark is kept and the debit
                    // remark is blanked.
                    if (GLObj.CODE == "APBS")
                    {
                        dr["DRGLRemark"] = "";
                        dr["CRGLRemark"] = dtResult.Rows[0]["CRGLRemark"].ToString().Trim();
                        dr["PayItemGroupCode"] = dtResult.Rows[0]["PayItemGroupCode"].ToString().Trim();
                    }


                    // Added last, so when both sides exist the finished table holds the debit line
                    // and then the credit line.
                    dtResult.Rows.Add(dr);
                }


                //delete first row
                dtResult.Rows[0].Delete();
                // The delete runs only after both new rows have read their values from the source
                // row. AcceptChanges then drops the deleted row from the collection and moves the
                // generated lines up to index 0.
                dtResult.AcceptChanges();

            }
            return dtResult;
        }
        #endregion
        #region InsertCostCentre
        /// <summary>
        /// Sets the cost centre on a GL line row in place, so the change shows up in the caller's
        /// table. The mapping step at the end for "BS" and "SAS" runs on every path, including the
        /// "B" type path.
        /// </summary>
        private void InsertCostCentre(GL glObj, System.Data.DataRow dr, AccessToken accesstoken, DbConnect dbconn)
        {
            // Rows of GL type "B" take their cost centre from InsertCostCentreAccordingGLPARA, and
            // none of the CODE-based rules in the else branch apply to them.
            if (dr["GLType"].ToString().Trim() == "B") InsertCostCentreAccordingGLPARA(glObj, dr, accesstoken, dbconn);
            else
            {
                if (glObj.CODE == "GB")
                {
                    // Default for GB; the lookup below may replace it with FreeField or the profit
                    // value.
                    dr["Cost_Centre"] = glObj.Cost_Centre;
                    if (dr["Debit_Credit"].ToString() == "D")
                    {
                        // Finds header rows whose debit or credit account matches this line's GL
                        // code under the current pay code. The first match is read directly, so at
                        // least one matching row must exist.
                        DataRow[] drGLRow = dtGLHeader.Select("(DR_ACCOUNT='" + dr["GLCode"] + "' OR CR_ACCOUNT= '" + dr["GLCode"] + "') AND ALLOW_CODE='" + glObj.PAYCODE + "'");
                        // The profit value, when present, wins over both FreeField and the
                        // default. For example, with DrCtr "Y", FreeField "F100" and DRProfit ""
                        // the result is "F100". With DRProfit "P20" it is "P20". With DrCtr "N"
                        // and DRProfit "" it stays glObj.Cost_Centre.
                        if (drGLRow[0]["DrCtr"].ToString() == "Y")
                        {
                            dr["Cost_Centre"] = glObj.FreeField;
                            if (!string.IsNullOrEmpty(drGLRow[0]["DRProfit"].ToString())) dr["Cost_Centre"] = drGLRow[0]["DRProfit"];
                        }
                        else
                        {
                            // With the flag not "Y", the GB default is kept unless a debit profit
                            // value replaces it.
                            if (!string.IsNullOrEmpty(drGLRow[0]["DRProfit"].ToString())) dr["Cost_Centre"] = drGLRow[0]["DRProfit"];
                        }
                    }
                    else
                    {
                        // Same lookup as the debit side, with the same need for at least one
                        // match.
                        DataRow[] drGLRow = dtGLHeader.Select("(DR_ACCOUNT='" + dr["GLCode"] + "' OR CR_ACCOUNT= '" + dr["GLCode"] + "') AND ALLOW_CODE='" + glObj.PAYCODE + "'");
                        // On the credit side the "Y" flag is read from CrCtr and the override from
                        // CRProfit, whether or not the flag is "Y".
                        if (drGLRow[0]["CrCtr"].ToString() == "Y")
                        {
                            dr["Cost_Centre"] = glObj.FreeField;
                            if (!string.IsNullOrEmpty(drGLRow[0]["CRProfit"].ToString())) dr["Cost_Centre"] = drGLRow[0]["CRProfit"];
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(drGLRow[0]["CRProfit"].ToString())) dr["Cost_Centre"] = drGLRow[0]["CRProfit"];
                        }
                    }
                }
                else
                {
                    // These client codes also get the cost-centre description. CHEERSC joins them
                    // only for custom GL reports, and any other code gets just the cost-centre
                    // code.
                    if (glObj.CODE == "STAD" || glObj.CODE == "COND" || glObj.CODE == "DRANOZO" || glObj.CODE == "BMWL" || glObj.CODE == "CBM" || (glObj.CODE == "CHEERSC" && glObj.IsCustomGLReport) || glObj.CODE == "ANH" || glObj.CODE == "SEA" || glObj.CODE == "GHOTEL" || glObj.CODE == "YORK")
                    {
                        // With CST mapping turned on, the cost centre is turned into its mapped
                        // code through the "CST" category of the code-mapping table.
                        if (glObj.CODE == "COND" && glObj.CST_MAPPING.Trim() == "T")
                        {
                            CodeDAL objCode = new CodeDAL();
                            Dictionary<string, object> loaddict = new Dictionary<string, object>() { { "Category", "CST" }, { "Code", glObj.Cost_Centre } };
                            // When no mapping row exists, neither Cost_Centre nor COST_CENTRE_DESC
                            // is written, so the row keeps whatever values it already had.
                            DataTable dt = objCode.Load(new CodeMapping(), loaddict, dbconn);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    // A DBNull mapping gives an empty cost centre, and the next
                                    // line then also blanks the description.
                                    dr["Cost_Centre"] = dt.Rows[0]["MAPCODE"] is System.DBNull ? "" : dt.Rows[0]["MAPCODE"].ToString().Trim();
                                    dr["COST_CENTRE_DESC"] = dr["Cost_Centre"].ToString().Trim() != "" ? glObj.Cost_Centre_Desc : "";
                                }
                            }
                        }
                        else if ((glObj.CODE == "DRANOZO" && glObj.CST_MAPPING.Trim() == "T") )
                        {
                            // DRANOZO uses the same "CST" mapping rule as COND; CST_MAPPING is
                            // only read when CODE is one of these two.
                            CodeDAL objCode = new CodeDAL();
                            Dictionary<string, object> loaddict = new Dictionary<string, object>() { { "Category", "CST" }, { "Code", glObj.Cost_Centre } };
                            DataTable dt = objCode.Load(new CodeMapping(), loaddict, dbconn);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    dr["Cost_Centre"] = dt.Rows[0]["MAPCODE"] is System.DBNull ? "" : dt.Rows[0]["MAPCODE"].ToString().Trim();
                                    dr["COST_CENTRE_DESC"] = dr["Cost_Centre"].ToString().Trim() != "" ? glObj.Cost_Centre_Desc : "";
                                }
                            }
                        }
                        else
                        {
                            // Without a mapping, the listed codes copy both the cost centre and
                            // its description straight from the GL object.
                            dr["Cost_Centre"] = glObj.Cost_Centre;
                            dr["COST_CENTRE_DESC"] = glObj.Cost_Centre_Desc;
                        }
                    }
                    else dr["Cost_Centre"] = glObj.Cost_Centre;
                }
            }

            // Runs after the cost centre is settled, so the lookup uses the final value, whether
            // mapped, from FreeField, from the profit value or from the "B" type path.
            if (glObj.CODE == "BS"|| glObj.CODE == "SAS")
            {
                // Looks up the cost centre in the class's dtCode table, matching on its CODE
                // column.
                DataRow[] drRow = dtCode.Select("CODE='" + dr["Cost_Centre"].ToString().Trim() + "'");
                // With no match MAPCODE is not written and keeps its earlier value.
                if (drRow != null && drRow.Length != 0) dr["MAPCODE"] = drRow[0]["MAPCODE"];
                if (glObj.CODE == "SAS")
                {
                    // SAS falls back to the cost centre itself when no non-blank map code is
                    // present: for example Cost_Centre "C10" with no dtCode match and an empty
                    // MAPCODE gives MAPCODE "C10".
                    if (string.IsNullOrEmpty(dr["MAPCODE"].ToString().Trim())) dr["MAPCODE"] = dr["Cost_Centre"].ToString().Trim();
                }
            }
        }
        #endregion
    }
}
