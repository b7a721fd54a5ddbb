/*
 * Builds one general-ledger output row for one employee pay line. The GL account, description,
 * line and vendor data come either straight from a template row or, for bonus-cycle statutory and
 * BONUSV lines, from a fresh lookup in the dtGLCode table of the supplied DataSet. PrepareData
 * reads drTemp1 for the employee code and allocation flag, drTemp2 for the pay code, cycle and
 * amounts, drTemp3 for the template GL line and its Debit_Credit side, and ds for the code, line
 * and swap tables. For re-mapped lines it decides whether debit and credit accounts trade places,
 * from the IsSwap flag or the sign of the employer or employee amount, and then writes only the
 * side named by drTemp3. The finished row passes through IsSwapPostKeyRequired, SwapPostingKey and
 * CheckDebitCredit before it is returned, still not added to dt.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.Solution.Shared;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebChart;
using System.Web;
using FlexCel.Report;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Data.SqlClient;
using Lorrerex.PayrollCore;
using Lorrerex.Web.Misc;
using Lorrerex.PayrollScript;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.Class;
using DataAccess;
using System.Xml.Serialization;
using System.Data.SqlTypes;
using System.Diagnostics.Eventing.Reader;
using Newtonsoft.Json;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLPerformanceAdapter
    {

        /// <summary>
        /// Returns a new row of dt for one drTemp3 template line, and the caller must add it to the
        /// table. BONU goes up by one for each debit-side row built under either bonus rule, so
        /// across repeated calls it counts those rows. When a bonus rule applies, glObj.Allow_Code
        /// is overwritten with the code used for the lookup.
        /// </summary>
        private DataRow PrepareData(ref int BONU, ref bool IsSwap,BO.GL glObj, BO.Cycle cycle, BO.Period period, DataTable dt, DataSet ds, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, AccessToken accessToken = null)
        {
            // Ac1 is the account written to a debit-side row and Ac2 the one written to a
            // credit-side row. The branches below decide which of the mapping's DR_ACCOUNT and
            // CR_ACCOUNT goes into each.
            string Ac1 = "";  //For Debit Credit Swap 
            string Ac2 = "";// For Debit Credit Swap 
            // GLTYPED and GLTYPEC hold the GL type for the debit-side and credit-side row. They
            // follow whichever account ended up on that side.
            string GLTYPED = "";// For Debit Credit Swap 
            string GLTYPEC = "";// For Debit Credit Swap 
            // Each side's description follows its account. In a swap, CreditDesc is taken from the
            // DR line or DR account, and DebitDesc from the CR side.
            string DebitDesc = string.Empty; // For Debit Credit Swap 
            string CreditDesc = string.Empty; // For Debit Credit Swap 
            // Line IDs and their sorting keys are only filled when glObj.CODE is GARVOVAN and
            // CustomGLReportType is customexcel. Only those rows get LineID and LineSorting
            // written further down.
            string DebitLineSorting = string.Empty;
            string CreditLineSorting = string.Empty;
            string DebitLine = string.Empty;
            string CreditLine = string.Empty;
            // Vendor codes are filled, and written to the row, only when glObj.CODE is SELTADEX.
            string DebitVendorCode = "";
            string CreditVendorCode = "";
            // Starting sub-codes come from the template row, and only the side named by its
            // Debit_Credit gets one. With HasSubCode on, Debit_Credit "D" and SubCodeId "12",
            // DebitSubCode is 12 and CreditSubCode is 0. A blank SubCodeId gives 0, while
            // non-numeric text makes Convert.ToInt32 throw a FormatException.
            int DebitSubCode = glObj.HasSubCode && drTemp3["Debit_Credit"].ToString().Trim() == "D" && drTemp3["SubCodeId"].ToString().Trim() != "" ? Convert.ToInt32(drTemp3["SubCodeId"].ToString().Trim()) : 0;
            // Mirror of the line above for the credit side. Since Debit_Credit cannot be both "D"
            // and "C", at most one of the two starting sub-codes is non-zero.
            int CreditSubCode = glObj.HasSubCode && drTemp3["Debit_Credit"].ToString().Trim() == "C" && drTemp3["SubCodeId"].ToString().Trim() != ""  ? Convert.ToInt32(drTemp3["SubCodeId"].ToString().Trim()) : 0;


            //custom code for bonus cycle allocation

            bool isbonusline = false;
            // Contains tests substrings, so any sCycle holding B or a digit from 1 to 5 qualifies,
            // such as "B" or "2", while "M" alone does not. A null or empty BONUPARA turns the
            // rule off whatever the cycle is.
            if ((cycle.sCycle.Contains("B") || cycle.sCycle.Contains("1") || cycle.sCycle.Contains("2") || cycle.sCycle.Contains("3") || cycle.sCycle.Contains("4") || cycle.sCycle.Contains("5")) && !String.IsNullOrEmpty(glObj.BONUPARA))
                isbonusline = true; 

            // The mapping is redone for the six employer statutory codes and for an empty PAYCODE,
            // but only on bonus lines. The output section further down checks only the six named
            // codes, so an empty PAYCODE still takes its output from the template branch there.
            if (((glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "JKNER" || glObj.PAYCODE == "JMPER"
                 || glObj.PAYCODE == "EIS_ER" || glObj.PAYCODE == "EPF_ER" || glObj.PAYCODE == "SOCSO_ER")
                 || (glObj.PAYCODE == "" )) && isbonusline)
            {

                // This cycle comes from the pay row drTemp2, not from cycle.sCycle. For E, M and S
                // the mapping is looked up under the pay code itself. Any other value, including
                // an empty one, uses the BONUCPF allowance code.
                if ((drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M") || (drTemp2["CYCLE"].ToString() == "S"))
                    glObj.Allow_Code = glObj.PAYCODE;
                else
                    glObj.Allow_Code = "BONUCPF";

                GlheadernewDAL glheadernewAdapter = new GlheadernewDAL();
                // Select builds its filter by joining Category and Allow_Code into the expression
                // text. CopyToDataTable throws an InvalidOperationException when no mapping row
                // matches, so a missing mapping stops the whole row. When several rows match, only
                // Rows[0] is used below.
                DataTable dtTemp = ds.Tables["dtGLCode"].Select("CATEGORY = '" + glObj.Category.Trim() + "' " + "AND ALLOW_CODE ='" + glObj.Allow_Code.Trim() + "'").CopyToDataTable();
                // The debit and credit accounts are found again in the same dtGLCode table by
                // GLCODE, to supply their DESC and GLTYPE. CopyToDataTable throws here too if an
                // account has no row.
                DataTable dtDR_ACCOUNT = ds.Tables["dtGLCode"].Select("GLCODE='" + dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim() + "'").CopyToDataTable();
                DataTable dtCR_ACCOUNT = ds.Tables["dtGLCode"].Select("GLCODE='" + dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim() + "'").CopyToDataTable();

                // At this point descriptions come only from the GL line table, and they stay empty
                // without HasGLLine. Every branch below then overwrites them with its own
                // side-specific choice.
                DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                // Line IDs and sorting keys start in the straight orientation, debit from DRLineID
                // and credit from CRLineID. A swap branch below reverses them.
                if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                {
                    DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    DebitLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                    CreditLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                }

                // Vendor codes start straight here as well, and any swap branch reverses them.
                if (glObj.CODE == "SELTADEX")
                {
                    DebitVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                    CreditVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                }

                // These replace the template-based sub-codes from the top of the method with the
                // mapping's DRSubCodeID and CRSubCodeID, so both sides can now be non-zero. An
                // empty ID column gives 0.
                DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                // The branches are tried in order and the first match wins; every one except the
                // final else needs IsSwap to be false. Equals compares the boxed column value, so
                // for a string column the match is exact and untrimmed, and "CPFER " does not
                // match. Convert.ToInt32 rounds a fractional numeric amount first, so an AMT_ER of
                // -0.4 becomes 0 and does not count as negative. A DBNull amount throws an
                // InvalidCastException.
                if ((drTemp2["PAYCODE"].Equals("CPFER") || drTemp2["PAYCODE"].Equals("JKNER") || drTemp2["PAYCODE"].Equals("JMPER")
                    || drTemp2["PAYCODE"].Equals("EIS_ER") || drTemp2["PAYCODE"].Equals("EPF_ER") || drTemp2["PAYCODE"].Equals("SOCSO_ER"))
                     && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // Employer statutory codes with a negative employer amount post the other way
                    // round. The mapping's credit account becomes the debit-side Ac1, and its
                    // debit account becomes Ac2.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();

                    // Descriptions cross over with the accounts. The credit side takes the DR line
                    // description, or, without GL lines, the DESC of the debit account row.
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    // The debit side in turn takes the CR line description, or the credit
                    // account's DESC when HasGLLine is off.
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    // Line IDs and sorting keys cross over in the same way as the accounts, so the
                    // credit-side row shows the DR line.
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    // Vendor codes are swapped too, so the debit side carries the mapping's
                    // CR_VENDOR_CODE.
                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }

                    // GL types follow the swapped accounts: the debit side takes the credit
                    // account's GLTYPE. The template row's GLTYPE is the fallback.
                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    // The credit side takes the debit account's GLTYPE, with the same template
                    // fallback.
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    // Sub-codes are reversed as well, undoing the straight assignment made just
                    // before these branches.
                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }
                else if ((drTemp2["PAYCODE"].Equals("CPFEE") || drTemp2["PAYCODE"].Equals("JKNEE") 
                    || drTemp2["PAYCODE"].Equals("EIS_EE") || drTemp2["PAYCODE"].Equals("EPF_EE") || drTemp2["PAYCODE"].Equals("SOCSO_EE"))                    
                    && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // Employee-side codes swap when AMT_EE is positive, the opposite sign test
                    // from the employer branch above. For example, an AMT_EE of 50 swaps and one
                    // of -50 falls through. The crossed assignments that follow are the same as in
                    // the employer branch.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();

                    // Same fallback as the employer branch, written with parentheses: the GL line
                    // description when HasGLLine is set, otherwise the debit account's DESC for
                    // the credit side.
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : (dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty);
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : (dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty);
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }

                    // GL types cross over here exactly as in the employer branch.
                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    // Sub-codes cross over as well, so the credit side gets DRSubCodeID.
                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if ((drTemp2["PAYCODE"].Equals("SDF") || drTemp2["PAYCODE"].Equals("HRD"))
                   && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // SDF and HRD swap on a negative AMT_ER, like the employer statutory codes.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();

                    // Unlike the neighbouring branches, these descriptions have no fallback to the
                    // account DESC. Without HasGLLine both stay empty.
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }
                    // The GL types still fall back to the account rows and then to the template
                    // row, even though the descriptions above do not.
                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if (drTemp2["PAYCODE"].Equals("FWL")
                  && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // FWL alone swaps on a negative employer amount. The crossed assignments match
                    // the statutory employer branch, including the DESC fallback.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();

                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;


                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }

                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if (drTemp2["PAYCODE"].Equals("CDAC")
                  && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // CDAC, MOSQ, SINDA and EUCF each have their own branch with the same test, a
                    // positive AMT_EE, and the same crossed assignments. For example, an AMT_EE of
                    // 5 swaps the accounts, while 0 or a negative amount falls through to the last
                    // branch.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }
                    // The debit side takes the credit account's GL type, following the swap.
                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();

                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if (drTemp2["PAYCODE"].Equals("MOSQ")
                  && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // Same test and body as the CDAC branch, applied to MOSQ.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }

                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if (drTemp2["PAYCODE"].Equals("SINDA")
                  && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // Same test and body as the CDAC branch, applied to SINDA.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }

                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if (drTemp2["PAYCODE"].Equals("EUCF")
                  && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // Same test and body as the CDAC branch, applied to EUCF.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }

                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else
                {
                    // Reached when no pay-code rule matched, or whenever IsSwap is true, since
                    // every rule above needs IsSwap to be false. With IsSwap set, the accounts
                    // cross over the same way as in the rules, whatever the pay code or sign.
                    if (IsSwap == true)
                    {
                        Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                        CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        // Line data is only crossed for the GARVOVAN customexcel report, as
                        // elsewhere.
                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                            DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                        }
                        if (glObj.CODE == "SELTADEX")
                        {
                            CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                            DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        }
                        GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                        CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                    }
                    else
                    {
                        // Without a swap the mapping is used as written: Ac1 is DR_ACCOUNT and Ac2
                        // is CR_ACCOUNT. Descriptions, lines, vendor codes, GL types and sub-codes
                        // all follow the same side.
                        Ac1 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        Ac2 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                        DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            DebitLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                            CreditLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                        }

                        if (glObj.CODE == "SELTADEX")
                        {
                            DebitVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                            CreditVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        }
                        // GL types come from the debit account for the debit side and from the
                        // credit account for the credit side, with the template row's GLTYPE as
                        // fallback.
                        GLTYPED = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPEC = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();

                        // Straight sub-codes, the same values as those set just before the
                        // branches.
                        DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                    }
                }

            }
           


            //custom for bonus

            bool isbonusvline = false;
            // BONUSV lines need an sCycle containing B and a glObj.BONUSV equal to BONUSV.
            // Digit-only cycles that qualify for the first rule do not qualify here.
            if (cycle.sCycle.Contains("B") && (!String.IsNullOrEmpty(glObj.BONUSV) && glObj.BONUSV == "BONUSV"))
                isbonusvline = true; 

            // This block runs after the first. For a CPFER line that meets both flags, its lookups
            // replace the accounts, descriptions, lines and sub-codes set earlier.
            if ((glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "SDF" || glObj.PAYCODE == "BONUSV") && isbonusvline)
            {

                // Cycles E, S and M keep the pay code's own mapping. Other B cycles use the BONUSV
                // allowance code, which is also written back into glObj.
                if ((drTemp2["CYCLE"].Equals("E")
               || drTemp2["CYCLE"].Equals("S")) || drTemp2["CYCLE"].Equals("M"))
                    glObj.Allow_Code = glObj.PAYCODE;
                else
                    glObj.Allow_Code = "BONUSV";

                GlheadernewDAL glheadernewAdapter = new GlheadernewDAL();
                // The mapping is looked up under the chosen allowance code with the same
                // CopyToDataTable rule: no matching row throws, and the first of several matches
                // is used.
                DataTable dtTemp = ds.Tables["dtGLCode"].Select("CATEGORY = '" + glObj.Category.Trim() + "' " + "AND ALLOW_CODE ='" + glObj.Allow_Code.Trim() + "'").CopyToDataTable();
                // Account rows for DESC and GLTYPE are found by GLCODE, as in the first block.
                DataTable dtDR_ACCOUNT = ds.Tables["dtGLCode"].Select("GLCODE='" + dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim() + "'").CopyToDataTable();
                DataTable dtCR_ACCOUNT = ds.Tables["dtGLCode"].Select("GLCODE='" + dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim() + "'").CopyToDataTable();

                // Straight defaults, as in the first block, set before the swap tests below.
                DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                {
                    DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    DebitLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                    CreditLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                }
                if (glObj.CODE == "SELTADEX")
                {
                    DebitVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                    CreditVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                }

                // The mapping's sub-codes replace whatever an earlier step set.
                DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                // CPFER, SDF and BONUSV reach this block, so of SDF/HRD only SDF can match the
                // branch below.
                if ((drTemp2["PAYCODE"].Equals("CPFER"))
                     && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // A negative CPFER employer amount with IsSwap false crosses the accounts as
                    // in the first block.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();

                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                            : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {

                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }

                    // The debit side's GL type comes from the credit account, matching the crossed
                    // accounts.
                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if ((drTemp2["PAYCODE"].Equals("SDF") || drTemp2["PAYCODE"].Equals("HRD"))
                   && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // SDF with a negative AMT_ER swaps. As in the matching branch of the first
                    // block, descriptions have no DESC fallback.
                    Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                        CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                        DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if (glObj.CODE == "SELTADEX")
                    {
                        CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                    }
                    GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();


                    CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else
                {
                    // IsSwap true crosses the accounts even for BONUSV, which has no sign rule of
                    // its own.
                    if (IsSwap == true)
                    {

                        

                        Ac2 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        Ac1 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                        CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            CreditLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                            DebitLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                        }

                        if (glObj.CODE == "SELTADEX")
                        {
                            CreditVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                            DebitVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        }

                        // GL types cross over with the accounts, as in the other swap branches.
                        GLTYPED = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPEC = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();

                        CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                    }
                    else
                    {
                         // Otherwise the mapping is used straight, with each side's GL type taken
                         // from its own account row.
                         Ac1 = dtTemp.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        Ac2 = dtTemp.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                       DebitDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        CreditDesc = glObj.HasGLLine ? GetGLLINEDescByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim()
                        : dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            DebitLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["DRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            CreditLineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dtTemp.Rows[0]["CRLineID"].ToString().Trim(), ds.Tables["dtGLLine"]).Trim() : string.Empty;
                            DebitLine = dtTemp.Rows[0]["DRLineID"].ToString().Trim();
                            CreditLine = dtTemp.Rows[0]["CRLineID"].ToString().Trim();
                        }

                        if (glObj.CODE == "SELTADEX")
                        {
                            DebitVendorCode = dtTemp.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                            CreditVendorCode = dtTemp.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        }
                        GLTYPED = dtDR_ACCOUNT != null && dtDR_ACCOUNT.Rows.Count > 0 ? dtDR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPEC = dtDR_ACCOUNT != null && dtCR_ACCOUNT.Rows.Count > 0 ? dtCR_ACCOUNT.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();

                        DebitSubCode = glObj.HasSubCode && dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        CreditSubCode = glObj.HasSubCode && dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim() != "" ? Convert.ToInt32(dtTemp.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                    }
                }

            }




            // NewRow gives a row with dt's columns that is not yet in dt.Rows. Every column name
            // written below must exist in dt, or the indexer throws an ArgumentException.
            DataRow drTemp = dt.NewRow();
            // The employee code comes from drTemp1 and the category from glObj; both are trimmed.
            drTemp["EMPCODE"] = drTemp1["EMP_CODE"].ToString().Trim();
            drTemp["Category"] = glObj.Category.Trim();
            // Re-mapped values are written only for the six employer statutory codes on bonus
            // lines. An empty PAYCODE is not in this list, so its row is built from the template
            // in the final branch.
            if (((glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "JKNER" || glObj.PAYCODE == "JMPER" 
                || glObj.PAYCODE == "EIS_ER" || glObj.PAYCODE == "EPF_ER" || glObj.PAYCODE == "SOCSO_ER")
                ) && isbonusline)
            {
                // Any Debit_Credit value other than D, including an empty one, is treated as the
                // credit side. The debit side gets Ac1 both as the code and as the code
                // description text.
                if (drTemp3["Debit_Credit"].ToString().Trim() == "D")
                {
                    drTemp["GLCode"] = Ac1;
                    drTemp["GLCodeDesc"] = Ac1;
                    drTemp["LineDesc"] = DebitDesc;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        drTemp["LineID"] = DebitLine.Trim();
                        drTemp["LineSorting"] = DebitLineSorting.Trim();
                    }
                    if (glObj.CODE == "SELTADEX")
                    {
                        // Both vendor columns are written on either side, so each row carries the
                        // full pair.
                        drTemp["DR_VENDOR_CODE"] = DebitVendorCode.Trim();
                        drTemp["CR_VENDOR_CODE"] = CreditVendorCode.Trim();
                    }
                    // GLTYPED already matches Ac1, whether or not a swap took place.
                    drTemp["GLType"] = GLTYPED;

                    // The PayCode label repeats the cycle test used for the lookup: E, M and S
                    // keep the pay code, and every other cycle reports BONUCPF.
                    if ((drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M") || (drTemp2["CYCLE"].ToString() == "S"))
                        drTemp["PayCode"] = glObj.PAYCODE;
                    else
                        drTemp["PayCode"] = "BONUCPF";
                    // BONU counts debit-side rows only; a credit-side row leaves it unchanged.
                    BONU = BONU + 1;
                }
                else
                {
                    // The credit side takes Ac2 together with the credit-side description, line,
                    // vendor codes and GL type.
                    drTemp["GLCode"] = Ac2;
                    drTemp["GLCodeDesc"] = Ac2;
                    drTemp["LineDesc"] = CreditDesc;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        drTemp["LineID"] = CreditLine.Trim();
                        drTemp["LineSorting"] = CreditLineSorting.Trim();
                    }
                    if (glObj.CODE == "SELTADEX")
                    {
                        drTemp["CR_VENDOR_CODE"] = CreditVendorCode.Trim();
                        drTemp["DR_VENDOR_CODE"] = DebitVendorCode.Trim();
                    }
                    drTemp["GLType"] = GLTYPEC;
                    // Same cycle test as on the debit side, so both sides of one pay line get the
                    // same PayCode label.
                    if ((drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M") || (drTemp2["CYCLE"].ToString() == "S"))
                        drTemp["PayCode"] = glObj.PAYCODE;
                    else
                        drTemp["PayCode"] = "BONUCPF";
                }

            }
            else if ((glObj.PAYCODE == "BONUSV" ||  
                (glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "SDF"))&& isbonusvline)
            {
                // Same side split as the bonus-line branch, using the values from the BONUSV
                // block.
                if (drTemp3["Debit_Credit"].ToString().Trim() == "D")
                {
                    drTemp["GLCode"] = Ac1;
                    drTemp["GLCodeDesc"] = Ac1;
                    drTemp["LineDesc"] = DebitDesc;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        drTemp["LineID"] = DebitLine.Trim();
                        drTemp["LineSorting"] = DebitLineSorting.Trim();
                    }
                    if (glObj.CODE == "SELTADEX")
                    {
                        drTemp["DR_VENDOR_CODE"] = DebitVendorCode.Trim();
                        drTemp["CR_VENDOR_CODE"] = CreditVendorCode.Trim();
                    }
                    drTemp["GLType"] = GLTYPED;

                    // E, M and S keep the pay code. Other cycles label the row by its source code:
                    // CPFER becomes BONUSV_CPFER, SDF becomes BONUSV_SDF, and BONUSV stays BONUSV.
                    if ((drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M") || (drTemp2["CYCLE"].ToString() == "S"))
                        drTemp["PayCode"] = glObj.PAYCODE;
                    else
                    {
                        if (glObj.PAYCODE == "CPFER")
                            drTemp["PayCode"] = "BONUSV_CPFER";
                        else if (glObj.PAYCODE == "SDF")
                            drTemp["PayCode"] = "BONUSV_SDF";
                        else
                            drTemp["PayCode"] = "BONUSV";
                    }
                    // As above, only a debit-side row raises BONU.
                    BONU = BONU + 1;
                }
                else
                {
                    // Credit side of a BONUSV-rule row, using Ac2 and the matching credit-side
                    // values.
                    drTemp["GLCode"] = Ac2;
                    drTemp["GLCodeDesc"] = Ac2;
                    drTemp["LineDesc"] = CreditDesc;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        drTemp["LineID"] = CreditLine.Trim();
                        drTemp["LineSorting"] = CreditLineSorting.Trim();
                    }
                    if (glObj.CODE == "SELTADEX")
                    {
                        drTemp["CR_VENDOR_CODE"] = CreditVendorCode.Trim();
                        drTemp["DR_VENDOR_CODE"] = DebitVendorCode.Trim();
                    }
                    drTemp["GLType"] = GLTYPEC;
                    // The credit side uses the same labelling as the debit side, so both rows of
                    // one pay line report the same PayCode.
                    if ((drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M") || (drTemp2["CYCLE"].ToString() == "S"))
                        drTemp["PayCode"] = glObj.PAYCODE;
                    else
                    {
                        if (glObj.PAYCODE == "CPFER")
                            drTemp["PayCode"] = "BONUSV_CPFER";
                        else if (glObj.PAYCODE == "SDF")
                            drTemp["PayCode"] = "BONUSV_SDF";
                        else
                            drTemp["PayCode"] = "BONUSV";
                    }
                }

            }
            else
            {
                // All other lines are copied from the template row drTemp3, with PayCode taken
                // from the pay row. None of the account re-mapping above affects this path.
                drTemp["GLCode"] = drTemp3["GLCODE"].ToString().Trim();
                drTemp["GLCodeDesc"] = drTemp3["GLCodeDesc"].ToString().Trim();
                drTemp["LineDesc"] = drTemp3["LineDesc"].ToString().Trim();
                if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                {
                    drTemp["LineID"] = drTemp3["LineID"].ToString().Trim();
                    drTemp["LineSorting"] = drTemp3["LineSorting"].ToString().Trim();
                }
                if (glObj.CODE == "SELTADEX")
                {
                    drTemp["DR_VENDOR_CODE"] = drTemp3["DR_VENDOR_CODE"].ToString().Trim();
                    drTemp["CR_VENDOR_CODE"] = drTemp3["CR_VENDOR_CODE"].ToString().Trim();
                }
                // PayCode comes from the trimmed pay-row code, not from glObj.PAYCODE.
                drTemp["PayCode"] = drTemp2["PAYCODE"].ToString().Trim();
                drTemp["GLType"] = drTemp3["GLTYPE"].ToString().Trim();

            }
            // LINE and Debit_Credit come from the template on every path, so the side chosen above
            // always matches the side recorded here.
            drTemp["LINE"] = drTemp3["LINE"].ToString().Trim();
            drTemp["Debit_Credit"] = drTemp3["Debit_Credit"].ToString().Trim();
            // Employer-side codes take AMT_ER and all others take AMT_EE. For example, CPFER or
            // SDL take AMT_ER, while BONUSV, which is not listed, takes AMT_EE. The raw column
            // value is copied with its sign, whatever account swap happened above.
            if ((glObj.PAYCODE != "SDF" && glObj.PAYCODE != "HRD"
                && glObj.PAYCODE != "SDL") && (glObj.PAYCODE != "CPFER" && glObj.PAYCODE != "JKNER"
                && glObj.PAYCODE != "JMPER" && glObj.PAYCODE != "EIS_ER" && glObj.PAYCODE != "EPF_ER"
                && glObj.PAYCODE != "SOCSO_ER" && glObj.PAYCODE != "VOLERCPF" && glObj.PAYCODE != "#AWCPFEMPER"
                && glObj.PAYCODE != "#OWCPFEMPER"))
            {
                // The employee-side amount is used for any pay code not in the employer list.
                drTemp["Amount1"] = drTemp2["AMT_EE"];
            }
            else
            {
                drTemp["Amount1"] = drTemp2["AMT_ER"];
            }
            //custom code for SELDEVO
            if (glObj.CODE == "SELDEVO" && (glObj.PAYCODE == "BONUCPFER" || glObj.PAYCODE == "BONUSDF"))
                drTemp["Amount1"] = drTemp2["AMT_ER"];
              

            // For SELTADEX, BONUCPFER and &ANLCPFER take AMT_ER in the same way.
            if (glObj.CODE == "SELTADEX" && (glObj.PAYCODE == "BONUCPFER" || glObj.PAYCODE == "&ANLCPFER"))
                drTemp["Amount1"] = drTemp2["AMT_ER"];

            // The swap-key check gets the finished row, with accounts, side and amount already
            // set, along with the period and the dtAllowanceForSwap table. When it returns true,
            // SwapPostingKey changes the row in place through ref.
            if (IsSwapPostKeyRequired(drTemp, period, ds.Tables["dtAllowanceForSwap"]))
            {
                SwapPostingKey(ref drTemp);
            }
            if (glObj.CODE == "SELDEVO")
            {
                // Only an exact T after trimming gives T. Any other text, an empty value, or
                // DBNull (whose ToString is empty) gives F.
                drTemp["DMALLOCATION"] = (drTemp1["DM_ALLOCATION"].ToString().Trim() == "T" ? "T" : "F");
            }
            // CheckDebitCredit runs last on the complete row, after any posting-key swap, and can
            // change it through ref before it is returned.
            CheckDebitCredit(ref drTemp, glObj);
            return drTemp;
        
        }
    }
}
