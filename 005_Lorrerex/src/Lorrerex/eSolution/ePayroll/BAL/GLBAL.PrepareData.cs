/*
 * Builds one GL output row for one employee, one pay item and one GL line definition. It reads the
 * employee row (drTemp1), the pay-amount row (drTemp2) and the GL line row (drTemp3). For bonus
 * cycles with split settings, it re-reads the GL header under a substitute allowance code and
 * picks debit and credit accounts, crossing them when IsSwap is set or the amount's sign calls for
 * it. It then fills a new row of dt with accounts, descriptions, pay code and amount, runs
 * posting-key swapping, adds columns chosen by glObj.CODE and returns the row. It changes glObj
 * (Allow_Code, KEY, GLCODE), the caller's BONU counter and class members such as tmpId.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using System.Transactions;
using System.IO.Compression;
using Renci.SshNet;
using Ionic.Zip;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.SQS;
using Amazon.SQS.Model;
using Lorrerex.WebUtil.APS;

using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;


using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.WebUtil;


using Lorrerex.Misc;
using Newtonsoft.Json;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {

        /// <summary>
        /// Returns a row made by dt.NewRow, so it has dt's columns but is not yet in dt.Rows; the
        /// caller must add it. Every column name written below must exist in dt for the active
        /// glObj.CODE, or the indexer throws ArgumentException. BONU is passed by ref so the caller
        /// sees each increment. IsSwap is passed by ref but is only read here. glObj is changed in
        /// place: Allow_Code, KEY and GLCODE keep the last values set, and later calls see them.
        /// </summary>
        private DataRow PrepareData(ref int BONU, ref bool IsSwap, GL glObj, Cycle cycle, Period period, DataTable dt,
            DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, DbConnect dbconn, AccessToken accessToken = null)
        {
            // Locals come in pairs. The unsuffixed value (GLCODE, LineDesc, lineID, LineSorting,
            // LineGroup, LineOrder) feeds a debit row, and the value ending in 1 feeds a credit
            // row. GLTYPE is the exception: the row-building code gives a debit row GLTYPE1 and a
            // credit row GLTYPE. The empty defaults stay in place whenever no split-bonus block
            // below runs.
            string GLCODE = "";
            string GLCODE1 = "";
            string GLTYPE = "";
            string GLTYPE1 = "";
            string LineDesc = String.Empty;
            string LineDesc1 = String.Empty;
            string LineGroup = String.Empty;
            string LineGroup1 = String.Empty;
            string LineOrder = String.Empty;
            string LineOrder1 = String.Empty;
            string LineSorting = String.Empty;
            string LineSorting1 = string.Empty;
            string lineID1 = string.Empty;
            string lineID = string.Empty;

            // Starting sub codes come from the GL line row. Only the side that matches drTemp3's
            // Debit_Credit gets a value, so at most one of the two is non-zero. An empty
            // SubCodeId, or HasSubCode false, gives 0. A non-numeric SubCodeId makes
            // Convert.ToInt32 throw FormatException. The split-bonus blocks below replace both
            // values with the header's sub codes.
            int intDrSubCode = (glObj.HasSubCode && drTemp3["Debit_Credit"].ToString().Trim() == "D" && drTemp3["SubCodeId"].ToString().Trim() != "") ? Convert.ToInt32(drTemp3["SubCodeId"].ToString().Trim()) : 0;
            int intCrSubCode = (glObj.HasSubCode && drTemp3["Debit_Credit"].ToString().Trim() == "C" && drTemp3["SubCodeId"].ToString().Trim() != "") ? Convert.ToInt32(drTemp3["SubCodeId"].ToString().Trim()) : 0;
            bool isSplitBonusCpfER = false;
            // The flag is true when sCycle contains "B" or any digit from 1 to 5, and BONUPARA is
            // set. For example, sCycle "M" gives false, and "B2" gives true if BONUPARA is
            // non-empty. This local is separate from this.isSplitBonusCpfER, which is read further
            // down.
            if ((cycle.sCycle.Contains("B") || cycle.sCycle.Contains("1") || cycle.sCycle.Contains("2") || cycle.sCycle.Contains("3") || cycle.sCycle.Contains("4") || cycle.sCycle.Contains("5")) && !string.IsNullOrEmpty(glObj.BONUPARA))
                isSplitBonusCpfER = true;
            // BONUCPF 
            if ((glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "JKNER" || glObj.PAYCODE == "JMPER" || glObj.PAYCODE == "EIS_ER" || glObj.PAYCODE == "EPF_ER" || glObj.PAYCODE == "SOCSO_ER" || glObj.PAYCODE == "") && isSplitBonusCpfER)
            {
                // This block is entered for the listed employer codes and also when glObj.PAYCODE
                // is empty; the row-building test further down does not accept the empty code. A
                // pay row whose CYCLE is E, M or S keeps its own PAYCODE as the allowance code,
                // and any other cycle looks up the header under BONUCPF. Allow_Code is written
                // into glObj, so it persists after this call.
                if (drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M" || drTemp2["CYCLE"].ToString() == "S")
                    glObj.Allow_Code = glObj.PAYCODE;
                else
                    glObj.Allow_Code = "BONUCPF";

                GlheadernewDAL glheadernew = new GlheadernewDAL();
                // Only the first header row is used. If the lookup for this Allow_Code returns no
                // rows, the Rows[0] access throws IndexOutOfRangeException before any account is
                // chosen.
                DataTable dt2 = glheadernew.GLHeaderNew_GetByCategoryAllow_Code(glObj, dbconn);
                // dt3 describes the header's DR account and dt4 describes its CR account, both
                // read from the "GLCODE" table of the returned set. Their DESC and GLTYPE columns
                // are the fallbacks below when HasGLLine is false or when a GL line row lacks a
                // type.
                DataTable dt3 = Load_GL_CODE_ByID(new ReportUtility { Condition = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim(), GLID = glObj.CODE }, accessToken).Tables["GLCODE"];
                DataTable dt4 = Load_GL_CODE_ByID(new ReportUtility { Condition = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim(), GLID = glObj.CODE }, accessToken).Tables["GLCODE"];
                LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;

                // Extra line fields are filled only for custom Excel reports. GARVOVAN gets
                // LineSorting plus the line IDs, and GHOTEL or YORK get REPORT_GROUP and
                // REPORT_ORDER plus the line IDs. Any other CODE leaves these strings empty, and
                // the row-building code writes them only under the same conditions.
                if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                {
                    LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                    LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                    lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                    lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();

                }
                if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                {
                    // GetGLLINEGroupByOrderByID is called once for the group and again for the
                    // order, so each line ID costs two lookups. Each call indexes Rows[0], so an
                    // unknown line ID throws when HasGLLine is true.
                    LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                    LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                    LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                    LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                    lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                    lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();
                }
                intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                // A negative employer amount on a non-swapped pay row crosses the header's
                // accounts. GLCODE takes the CR account, so a debit row posts to CR_ACCOUNT and a
                // credit row posts to DR_ACCOUNT. For example, with AMT_ER -120 and Debit_Credit
                // "D", the row gets CR_ACCOUNT. For a numeric value, Convert.ToInt32 rounds first,
                // so -0.4 becomes 0 and does not count as negative.
                if ((object.Equals(drTemp2["PAYCODE"], "CPFER") || object.Equals(drTemp2["PAYCODE"], "JKNER") || object.Equals(drTemp2["PAYCODE"], "JMPER") || object.Equals(drTemp2["PAYCODE"], "EIS_ER") || object.Equals(drTemp2["PAYCODE"], "EPF_ER") || object.Equals(drTemp2["PAYCODE"], "SOCSO_ER")) && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    // Without GL lines, each description falls back to the DESC of the account it
                    // now stands for. LineDesc1 comes from the DR account in dt3, and LineDesc
                    // comes from the CR account in dt4. When the lookup is empty, the description
                    // is empty.
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    // The types cross along with the accounts. GLTYPE1 gets the CR account's type
                    // because the debit row uses GLCODE (now CR) together with GLTYPE1. Either
                    // falls back to drTemp3's GLTYPE when its lookup has no rows.
                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    // Sub codes follow the same crossing: the credit side gets the header's DR sub
                    // code and the debit side gets its CR sub code. An empty ID or HasSubCode
                    // false gives 0.
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if ((object.Equals(drTemp2["PAYCODE"], "CPFEE") || object.Equals(drTemp2["PAYCODE"], "JKNEE") || object.Equals(drTemp2["PAYCODE"], "EIS_EE") || object.Equals(drTemp2["PAYCODE"], "EPF_EE") || object.Equals(drTemp2["PAYCODE"], "SOCSO_EE")) && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // Employee-side codes cross on the opposite sign: a positive AMT_EE on a
                    // non-swapped pay row posts the debit row to the header's CR account. The
                    // else-if chain compares drTemp2's PAYCODE, which can differ from
                    // glObj.PAYCODE; the outer block only needs glObj.PAYCODE to be an employer
                    // code or empty.
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }
                else if ((object.Equals(drTemp2["PAYCODE"], "SDF") || object.Equals(drTemp2["PAYCODE"], "HRD")) && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // SDF and HRD cross on a negative AMT_ER. Unlike the other branches, their
                    // descriptions have no dt3 or dt4 fallback, so without GL lines LineDesc and
                    // LineDesc1 stay empty.
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if (object.Equals(drTemp2["PAYCODE"], "FWL") && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // FWL follows the employer-side rule: a negative AMT_ER crosses the accounts,
                    // descriptions, line fields, types and sub codes, the same way as the branches
                    // above.
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }
                else if (object.Equals(drTemp2["PAYCODE"], "CDAC") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // CDAC, and MOSQ, SINDA and EUCF below, each cross the accounts when AMT_EE is
                    // positive and IsSwap is false. The branches are identical except for the pay
                    // code they test. A pay row that matches none of them falls through to the
                    // IsSwap test at the end.
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }
                else if (object.Equals(drTemp2["PAYCODE"], "MOSQ") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                }
                else if (object.Equals(drTemp2["PAYCODE"], "SINDA") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // Same crossing as the CDAC branch above, keyed on SINDA with a positive
                    // AMT_EE.
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }
                else if (object.Equals(drTemp2["PAYCODE"], "EUCF") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }
                else
                {
                    // IsSwap crosses the accounts whatever the amount's sign, with the same field
                    // assignments as the sign-driven branches. The sign branches above all require
                    // IsSwap to be false, so a swapped pay row always reaches this point.
                    if (IsSwap)
                    {
                        GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                        LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }

                        if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                        {
                            LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }
                        GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                    }

                    else
                    {
                        // Normal orientation: a debit row gets DR_ACCOUNT with the DR line's
                        // description, sorting and group, and a credit row gets the CR side.
                        // GLTYPE1 holds the DR type here so that it pairs with GLCODE.
                        GLCODE = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        GLCODE1 = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                        LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }

                        if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                        {
                            LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }
                        // GLTYPE1 comes from dt3 (DR) and GLTYPE from dt4 (CR). Following the
                        // pairing rule, the debit row built from GLCODE (DR) reads GLTYPE1, the DR
                        // type.
                        GLTYPE1 = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPE = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                    }
                }
            }

            // END BONUCPF

            // BONUSV - Start
            bool isSplitBonusSV = false;
            // The BONUSV split applies only when sCycle contains "B" and glObj.BONUSV equals
            // "BONUSV" exactly. Cycle digits 1 to 5 do not turn it on, unlike the flag above.
            if (cycle.sCycle.Contains("B") && (!string.IsNullOrEmpty(glObj.BONUSV) && glObj.BONUSV == "BONUSV"))
                isSplitBonusSV = true;

            // CPFER, SDF and BONUSV are re-pointed here, so the rows built further down for them
            // get their accounts.
            if ((glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "SDF" || glObj.PAYCODE == "BONUSV") && isSplitBonusSV)
            {

                // When both flags are true for CPFER, this block runs second and overwrites the
                // accounts, lines, types and sub codes chosen above. The row-building test for the
                // first flag is checked first, though, so that row keeps the BONUCPF pay code
                // while carrying these accounts. A pay row whose CYCLE is E, M or S keeps its own
                // PAYCODE as the allowance code; otherwise BONUSV is used.
                if (drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M" || drTemp2["CYCLE"].ToString() == "S")
                    glObj.Allow_Code = glObj.PAYCODE;
                else
                    glObj.Allow_Code = "BONUSV";

                GlheadernewDAL glheadernew = new GlheadernewDAL();
                // Same lookup pattern as the block above, so an empty header result throws at
                // Rows[0] here as well.
                DataTable dt2 = glheadernew.GLHeaderNew_GetByCategoryAllow_Code(glObj, dbconn);
                DataTable dt3 = Load_GL_CODE_ByID(new ReportUtility { Condition = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim(), GLID = glObj.CODE }, accessToken).Tables["GLCODE"];
                DataTable dt4 = Load_GL_CODE_ByID(new ReportUtility { Condition = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim(), GLID = glObj.CODE }, accessToken).Tables["GLCODE"];
                LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;

                if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                {
                    LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                    LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                    lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                    lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();

                }
                if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                {
                    LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                    LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                    LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                    LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                    lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                    lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();
                }
                intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;

                // In this block only CPFER crosses on a negative AMT_ER. The other employer codes
                // listed in the block above are not tested here and fall to the IsSwap test.
                if (object.Equals(drTemp2["PAYCODE"], "CPFER") && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                    }

                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }

                else if ((object.Equals(drTemp2["PAYCODE"], "SDF") || object.Equals(drTemp2["PAYCODE"], "HRD")) && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // SDF and HRD cross on a negative AMT_ER, again with no dt3 or dt4 fallback
                    // for the descriptions.
                    GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                    LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;

                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                        LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                        lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                        lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();

                    }

                    GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                    intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                    intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                }
                else
                {
                    // IsSwap crosses the BONUSV header's accounts regardless of amount, like the
                    // matching branch in the block above.
                    if (IsSwap)
                    {
                        GLCODE1 = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        GLCODE = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                        LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }

                        if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                        {
                            LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            lineID1 = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }
                        GLTYPE = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPE1 = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                    }

                    else
                    {
                        // Normal orientation for the BONUSV header: the debit row uses DR_ACCOUNT
                        // and the credit row uses CR_ACCOUNT.
                        GLCODE = dt2.Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        GLCODE1 = dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim();
                        LineDesc = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                        LineDesc1 = glObj.HasGLLine ? GetGLLINEDescByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                        if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                        {
                            LineSorting = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            LineSorting1 = glObj.HasGLLine ? GetGLLINESortingByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Trim() : string.Empty;
                            lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }
                        if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                        {
                            LineGroup = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineGroup1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_GROUP"].ToString().Trim() : string.Empty;
                            LineOrder = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["DRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            LineOrder1 = glObj.HasGLLine ? GetGLLINEGroupByOrderByID(dt2.Rows[0]["CRLineID"].ToString().Trim(), accessToken).Rows[0]["REPORT_ORDER"].ToString().Trim() : string.Empty;
                            lineID = dt2.Rows[0]["DRLineID"].ToString().Trim();
                            lineID1 = dt2.Rows[0]["CRLineID"].ToString().Trim();
                        }
                        GLTYPE1 = dt3 != null && dt3.Rows.Count > 0 ? dt3.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        GLTYPE = dt3 != null && dt4.Rows.Count > 0 ? dt4.Rows[0]["GLTYPE"].ToString().Trim() : drTemp3["GLTYPE"].ToString().Trim();
                        intDrSubCode = (glObj.HasSubCode && dt2.Rows[0]["DRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["DRSubCodeID"].ToString().Trim()) : 0;
                        intCrSubCode = (glObj.HasSubCode && dt2.Rows[0]["CRSubCodeID"].ToString().Trim() != "") ? Convert.ToInt32(dt2.Rows[0]["CRSubCodeID"].ToString().Trim()) : 0;
                    }
                }
            }
            // BONUSV - End


            DataRow dr1 = dt.NewRow();
            // EMPCODE and Category are written for every row, before the pay-code-specific account
            // logic.
            dr1["EMPCODE"] = drTemp1["EMP_CODE"].ToString().Trim();
            dr1["Category"] = glObj.Category.Trim();

            // Rows take the accounts chosen above only for these six employer codes while the
            // first flag is true. An empty glObj.PAYCODE can enter the lookup block but is not
            // matched here, so it takes the default path with drTemp3's own accounts.
            if ((glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "JKNER" || glObj.PAYCODE == "JMPER" || glObj.PAYCODE == "EIS_ER" || glObj.PAYCODE == "EPF_ER" || glObj.PAYCODE == "SOCSO_ER") && isSplitBonusCpfER)
            {

                // Only "D" selects the debit side. Any other Debit_Credit value, including empty,
                // builds the credit side.
                if (drTemp3["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr1["GLCode"] = GLCODE;
                    dr1["GLCodeDesc"] = GLCODE;
                    dr1["LineDesc"] = LineDesc;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID.Trim();
                        dr1["LineSorting"] = LineSorting.Trim();
                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID.Trim();
                        dr1["REPORT_GROUP"] = LineGroup.Trim();
                        dr1["REPORT_ORDER"] = LineOrder.Trim();
                    }
                    dr1["GLType"] = GLTYPE1;
                    // The debit sub code resolved above is rendered into the row. When accounts
                    // were crossed, this already holds the header's CR sub code.
                    if (glObj.HasSubCode) RenderSubCode(ref dr1, glObj, intDrSubCode, accessToken);
                    // Rows from E, M or S cycles keep glObj.PAYCODE; any other cycle is labelled
                    // BONUCPF, matching the allowance code used for the lookup.
                    if (drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M" || drTemp2["CYCLE"].ToString() == "S")
                        dr1["PayCode"] = glObj.PAYCODE;
                    else
                        dr1["PayCode"] = "BONUCPF";
                    // BONU counts debit rows built through the split paths. Credit rows do not add
                    // to it, so one debit and one credit line for a split item raise it by 1.
                    BONU++;
                }
                else
                {
                    // Credit side: the suffix-1 values plus GLTYPE, and the credit sub code.
                    dr1["GLCode"] = GLCODE1;
                    dr1["GLCodeDesc"] = GLCODE1;
                    dr1["LineDesc"] = LineDesc1;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID1.Trim();
                        dr1["LineSorting"] = LineSorting1.Trim();
                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID1.Trim();
                        dr1["REPORT_GROUP"] = LineGroup1.Trim();
                        dr1["REPORT_ORDER"] = LineOrder1.Trim();
                    }
                    dr1["GLType"] = GLTYPE;
                    if (glObj.HasSubCode) RenderSubCode(ref dr1, glObj, intCrSubCode, accessToken);
                    if (drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M" || drTemp2["CYCLE"].ToString() == "S")
                        dr1["PayCode"] = glObj.PAYCODE;
                    else
                        dr1["PayCode"] = "BONUCPF";
                }
            }
            else if ((glObj.PAYCODE == "BONUSV" || glObj.PAYCODE == "CPFER" || glObj.PAYCODE == "SDF") && isSplitBonusSV)
            {
                // Same debit/credit split as above, but with the BONUSV header's accounts.
                if (drTemp3["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr1["GLCode"] = GLCODE;
                    dr1["GLCodeDesc"] = GLCODE;
                    dr1["LineDesc"] = LineDesc;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID.Trim();
                        dr1["LineSorting"] = LineSorting.Trim();
                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID.Trim();
                        dr1["REPORT_GROUP"] = LineGroup.Trim();
                        // This column name is the same REPORT_ORDER used in the other
                        // branches.
                        dr1["REPORT_ORDER"] = LineOrder.Trim();
                    }
                    dr1["GLType"] = GLTYPE1;
                    if (glObj.HasSubCode) RenderSubCode(ref dr1, glObj, intDrSubCode, accessToken);
                    // Pay code labelling for BONUSV rows. For example, CPFER in cycle "B" becomes
                    // BONUSV_CPFER, SDF in cycle "B" becomes BONUSV_SDF, BONUSV stays BONUSV, and
                    // any item in cycle E, M or S keeps glObj.PAYCODE. The ITSO block below keys
                    // its account remapping on these exact labels.
                    if (drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M" || drTemp2["CYCLE"].ToString() == "S")
                        dr1["PayCode"] = glObj.PAYCODE;
                    else if (glObj.PAYCODE == "CPFER")
                        dr1["PayCode"] = "BONUSV_CPFER";
                    else if (glObj.PAYCODE == "SDF")
                        dr1["PayCode"] = "BONUSV_SDF";
                    else
                        dr1["PayCode"] = "BONUSV";
                    // Debit rows on the BONUSV path also add to the caller's BONU counter.
                    BONU++;
                }
                else
                {
                    dr1["GLCode"] = GLCODE1;
                    dr1["GLCodeDesc"] = GLCODE1;
                    dr1["LineDesc"] = LineDesc1;
                    if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID1.Trim();
                        dr1["LineSorting"] = LineSorting1.Trim();
                    }
                    if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                    {
                        dr1["LineID"] = lineID1.Trim();
                        dr1["REPORT_GROUP"] = LineGroup1.Trim();
                        dr1["REPORT_ORDER"] = LineOrder1.Trim();
                    }
                    dr1["GLType"] = GLTYPE;
                    if (glObj.HasSubCode) RenderSubCode(ref dr1, glObj, intCrSubCode, accessToken);
                    if (drTemp2["CYCLE"].ToString() == "E" || drTemp2["CYCLE"].ToString() == "M" || drTemp2["CYCLE"].ToString() == "S")
                        dr1["PayCode"] = glObj.PAYCODE;
                    else if (glObj.PAYCODE == "CPFER")
                        dr1["PayCode"] = "BONUSV_CPFER";
                    else if (glObj.PAYCODE == "SDF")
                        dr1["PayCode"] = "BONUSV_SDF";
                    else
                        dr1["PayCode"] = "BONUSV";
                }
            }
            else
            {
                // Rows outside the split paths copy account, descriptions and line fields straight
                // from the GL line row, and take their pay code from the pay-amount row, not from
                // glObj.
                dr1["GLCode"] = drTemp3["GLCODE"].ToString().Trim();
                dr1["GLCodeDesc"] = drTemp3["GLCodeDesc"].ToString().Trim();
                dr1["LineDesc"] = drTemp3["LineDesc"].ToString().Trim();
                if (glObj.CODE == "GARVOVAN" && glObj.CustomGLReportType == "customexcel")
                {
                    dr1["LineID"] = drTemp3["LineID"].ToString().Trim();
                    dr1["LineSorting"] = drTemp3["LineSorting"].ToString().Trim();
                }
                if ((glObj.CODE == "GHOTEL" || glObj.CODE == "YORK") && glObj.CustomGLReportType == "customexcel")
                {
                    dr1["LineID"] = drTemp3["LineID"].ToString().Trim();
                    dr1["REPORT_GROUP"] = drTemp3["REPORT_GROUP"].ToString().Trim();
                    dr1["REPORT_ORDER"] = drTemp3["REPORT_ORDER"].ToString().Trim();
                }
                dr1["PayCode"] = drTemp2["PAYCODE"].ToString().Trim();
                dr1["GLType"] = drTemp3["GLTYPE"].ToString().Trim();
                // The sub code for the row's own side is rendered. On this path no header was
                // re-read, so these are still the values taken from drTemp3 at the top.
                if (glObj.HasSubCode && drTemp3["Debit_Credit"].ToString().Trim() == "D") // e.g EPF assigned to CPF
                    RenderSubCode(ref dr1, glObj, intDrSubCode, accessToken);
                else if (glObj.HasSubCode && drTemp3["Debit_Credit"].ToString().Trim() == "C") // e.g EPF assigned to CPF
                    RenderSubCode(ref dr1, glObj, intCrSubCode, accessToken);
            }
            // LINE and Debit_Credit always come from the GL line row, even when accounts were
            // crossed. The credit/debit flag therefore describes the line definition, not the
            // account that was chosen.
            dr1["LINE"] = drTemp3["LINE"].ToString().Trim();
            dr1["Debit_Credit"] = drTemp3["Debit_Credit"].ToString().Trim();

            // The amount defaults to AMT_EE. Only the listed employer codes, such as SDL or
            // OWCPFER, take AMT_ER. A code not listed, such as BONUSV, reads AMT_EE. The per-CODE
            // checks that follow can then switch particular pay codes to AMT_ER.
            if (!((glObj.PAYCODE == "SDF" || glObj.PAYCODE == "HRD" || glObj.PAYCODE == "SDL")
                || (glObj.PAYCODE == "CPFER"
                || glObj.PAYCODE == "JKNER"
                || glObj.PAYCODE == "JMPER"
                || glObj.PAYCODE == "EIS_ER"
                || glObj.PAYCODE == "EPF_ER"
                || glObj.PAYCODE == "SOCSO_ER"
                || glObj.PAYCODE == "VOLERCPF"
                || glObj.PAYCODE == "#AWCPFEMPER" || glObj.PAYCODE == "#OWCPFEMPER" ||
                glObj.PAYCODE == "AWCPFER" || glObj.PAYCODE == "OWCPFER"
                )))
            {
                dr1["Amount1"] = drTemp2["AMT_EE"];
            }
            else
            {
                dr1["Amount1"] = drTemp2["AMT_ER"];
            }
            // For CBTL, DMES and LPMK, the listed pay codes are moved to the AMT_ER amount after
            // the general rule above.
            if (glObj.CODE == "CBTL")
            {
                if (glObj.PAYCODE == "BONUCPFER" || glObj.PAYCODE == "BONUSDF")
                    dr1["Amount1"] = drTemp2["AMT_ER"];
            }
            if (glObj.CODE == "DMES")
            {
                if (glObj.PAYCODE == "BONUCPFER" || glObj.PAYCODE == "&ANLCPFER")
                    dr1["Amount1"] = drTemp2["AMT_ER"];
            }
            if (glObj.CODE == "LPMK")
            {
                if (glObj.PAYCODE == "BONUCPFER")
                    dr1["Amount1"] = drTemp2["AMT_ER"];
            }
            // This reads the class member isSplitBonusCpfER, not the local of the same name set at
            // the top. It moves BONUCPFER to AMT_ER for every CODE when that member is true.
            if (this.isSplitBonusCpfER)
            {
                if (glObj.PAYCODE == "BONUCPFER")
                    dr1["Amount1"] = drTemp2["AMT_ER"];
            }
            if (glObj.CODE == "YORK")
            {
                // YORK moves AWSCPFER, and any code formed by an entry of Split_CPFER_List plus
                // "CPFER", to AMT_ER. For example, an entry "X" matches pay code "XCPFER".
                if (glObj.PAYCODE == "AWSCPFER" || Split_CPFER_List.Any(paycode => glObj.PAYCODE == paycode + "CPFER"))
                {
                    dr1["Amount1"] = drTemp2["AMT_ER"];
                }
            }

            // The posting-key check runs after Amount1 and the accounts are final, and before the
            // per-CODE columns are added. dr1 is passed by ref to SwapPostingKey only when the
            // check returns true.
            if (IsSwapPostKeyRequired(dr1, period, accessToken))
            {
                SwapPostingKey(ref dr1);
            }
            // Custom Logic
            if (glObj.CODE == "GARVILIO" || glObj.CODE == "ADCO")
            {
                // GARVILIO and ADCO add the employee's company and glObj's Department.
                dr1["COMPANY"] = drTemp1["COMPANY"].ToString().Trim();
                dr1["DEPARTMENT"] = glObj.Department;
            }
            if (glObj.CODE == "APE")
            {
                dr1["COMPANY"] = drTemp1["COMPANY"].ToString().Trim();
                // Single quotes in the name are doubled, so a name with one apostrophe is stored
                // with two. COND, DRANOZO, PELVEZO and ROCKET below do the same.
                dr1["EMPNAME"] = drTemp1["EMP_NAME"].ToString().Trim().Replace("'", "''");
                RenderPayItemDescription(ref dr1, glObj, null, null);
                dr1["Cycle"] = drTemp2["CYCLE"].ToString().Trim();
            }
            // Custom Logic
            if (glObj.CODE == "OMD")
            {
                dr1["Cycle"] = drTemp2["CYCLE"].ToString().Trim();
            }
            // Custom Logic
            if (glObj.CODE == "SEA")
            {
                dr1["DEPARTMENT"] = glObj.Department.ToString().Trim();
                dr1["EMPNAME"] = drTemp1["EMP_NAME"].ToString().Trim().Replace("'", "''");
                dr1["Cycle"] = drTemp2["CYCLE"].ToString().Trim();
                // For a row whose cycle is "S", SEA writes the month before the payroll period;
                // every other cycle gets period.Value unchanged.
                if (dr1["Cycle"].ToString().Trim() == "S")
                {
                    string previousPeriod = "";
                    int previousYear;
                    if (int.Parse(period.Month) > 1)
                    {
                        // Month 3 gives Year followed by "02", and month 11 gives Year followed by
                        // "10"; single digits are zero-padded. Despite its name, previousYear
                        // holds the previous month in this branch. Month 1 is handled separately
                        // below.
                        previousYear = int.Parse(period.Month) - 1;
                        previousPeriod = period.Year.ToString().Trim() + (previousYear.ToString().Length == 1 ? "0" + (int.Parse(period.Month) - 1).ToString() : (int.Parse(period.Month) - 1).ToString());
                    }
                    else if (int.Parse(period.Month) == 1)
                    {
                        // Month 1 rolls back to December of the prior year: Year minus 1 followed
                        // by "12". A month below 1 matches neither test and leaves Period empty.
                        previousYear = int.Parse(period.Year) - 1;
                        previousPeriod = previousYear.ToString() + "12";
                    }
                    dr1["Period"] = previousPeriod;
                }
                else
                {
                    dr1["Period"] = period.Value;
                }
            }
            // Custom Logic
            if (glObj.CODE == "BS")
            {

                dr1["COMPANY"] = drTemp1["COMPANY"].ToString().Trim();
                dr1["DEPARTMENT"] = glObj.Department;
                // BS maps credit rows to posting key "50" and debit rows to "40". Any other
                // Debit_Credit value leaves PKEY unset.
                if (dr1["Debit_Credit"].ToString() == "C")
                    dr1["PKEY"] = "50";
                else if (dr1["Debit_Credit"].ToString() == "D")
                    dr1["PKEY"] = "40";
                // Two specific GL codes get fixed prefixes (BSJ plus the employee's first name, or
                // CPF); every other code uses the row's pay code. The posting month is then
                // appended in MMMyy format after a hyphen. POSTING_DATE must convert to a DateTime
                // or this throws.
                dr1["ASSIGNMENT"] = (dr1["GLCode"].ToString() == "117800" ? "BSJ-" + drTemp1["FIRSTNAME"].ToString() : dr1["GLCode"].ToString() == "621082" ? "CPF" : dr1["PayCode"].ToString()) + "-" + Convert.ToDateTime(glObj.POSTING_DATE).ToString("MMMyy");
            }
            if (glObj.CODE == "STAD")
            {
                dr1["COMPANY"] = drTemp1["COMPANY"].ToString().Trim();
                dr1["PAYCODE_DESC"] = drTemp2["PAYCODE_DESC"].ToString().Trim();
                // STAD copies the pay item's own description and period from the pay-amount row.
                dr1["Period"] = drTemp2["Period"].ToString().Trim();
            }
            if (glObj.CODE == "COND" || glObj.CODE == "DRANOZO")
            {
                // For COND and DRANOZO, when the line is marked as a break on either side, the
                // employee name and a hyphen are put in front of the description that was already
                // set.
                if (drTemp3["DRBreak"].ToString().Trim() == "Y" || drTemp3["CRBreak"].ToString().Trim() == "Y")
                    dr1["LineDesc"] = drTemp1["EMP_NAME"].ToString().Trim().Replace("'", "''") + "-" + dr1["LineDesc"];
            }
            if (glObj.CODE == "PELVEZO")
            {
                if (drTemp3["DRBreak"].ToString().Trim() == "Y" || drTemp3["CRBreak"].ToString().Trim() == "Y") // for CSMY where need to append Employee Name to the Headers.
                    dr1["LineDesc"] = drTemp1["EMP_NAME"].ToString().Trim().Replace("'", "''") + "-" + dr1["LineDesc"];

                // PELVEZO uses a fixed first analysis code. The second analysis code is the
                // employee's cost centre except on GLType "B" lines, where it is empty.
                dr1["AnalysisCode1"] = "PKL";

                if (dr1["GLType"].ToString().Trim() == "B")
                {
                    dr1["AnalysisCode2"] = string.Empty;
                }
                else
                {
                    dr1["AnalysisCode2"] = drTemp1["COSTCENTER"].ToString().Trim();
                }

                // DebitCredit is a separate column from Debit_Credit and is filled from the same
                // GL line value.
                dr1["DebitCredit"] = drTemp3["Debit_Credit"].ToString().Trim();
            }
            if (glObj.CODE == "ROCKET")
            { // GL Header wise
                // For ROCKET, "B" lines get "<LineDesc> for <period>"; other lines add " - <name>
                // - <employee code>".
                if (dr1["GLType"].ToString().Trim() == "B")
                {
                    dr1["LineMemo"] = dr1["LineDesc"].ToString().Trim() + " for " + period.Value.ToString().Trim();
                }
                else
                {
                    dr1["LineMemo"] = dr1["LineDesc"].ToString().Trim() + " for " + period.Value.ToString().Trim() + " - " + drTemp1["EMP_NAME"].ToString().Trim().Replace("'", "''") + " - " + drTemp1["EMP_CODE"].ToString().Trim();
                }
                dr1["EMPNAME"] = drTemp1["EMP_NAME"].ToString().Trim().Replace("'", "''");
            }

            if (glObj.CODE == "SEA")
            {
                // SEA renders the pay-item description here, after LineDesc and the other columns
                // are final, rather than inside its earlier block.
                RenderPayItemDescription(ref dr1, glObj, null, null);
            }
            if (glObj.CODE == "CBTL")
            {
                // Any DM_ALLOCATION other than exactly "T", including empty, becomes "F".
                dr1["DMALLOCATION"] = drTemp1["DM_ALLOCATION"].ToString().Trim() == "T" ? "T" : "F";
            }
            if (glObj.CODE == "ITSO")
            {
                dr1["Cycle"] = drTemp2["CYCLE"].ToString().Trim();
                dr1["COMPANY"] = drTemp1["COMPANY"].ToString().Trim();
                // The employee's JOB_GRADE is looked up in the JOB code category, and its MAPCODE
                // (fstr) selects an account in the parameter lists below. An empty lookup makes
                // the Rows[0] access throw.
                CodeDAL cd = new CodeDAL();
                Code co = new Code();
                co.Category.Code = "JOB";
                co.CODE = drTemp1["JOB_GRADE"].ToString().Trim();
                DataTable codeGradeMapping = cd.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(co, dbconn);
                DataRow[] jobGradeMap = codeGradeMapping.Select("CODE='" + drTemp1["JOB_GRADE"].ToString().Trim() + "'");
                string fstr = codeGradeMapping.Rows[0]["MAPCODE"].ToString().Trim();

                // KEY is overwritten on glObj and keeps whichever value was set last. The DEFAULT
                // parameter read here becomes the credit account for BONUSV rows.
                glObj.KEY = "DEFAULT";
                string glPara = GLPara_GetParameter(glObj, accessToken);
                string glPara_Value = "";
                // These tests read the pay-code labels set by the BONUSV row logic above.
                // INDO_Mapping runs later, so the labels are still unmapped here.
                if (dr1["PayCode"].ToString().Trim() == "BONUSV")
                {
                    glObj.KEY = "BONUSV";
                    glPara_Value = GLPara_GetParameter(glObj, accessToken);
                    // The parameter is a comma-separated list of "grade|account" entries. For
                    // example, "G1|A,G2|B" with fstr "G2" sends a debit row to account B. An entry
                    // without a "|" makes strJobGrade[1] throw. If several entries match, the last
                    // one wins; if none match, the row keeps the account chosen earlier.
                    string[] strGLCode = glPara_Value.Split(',');
                    foreach (var str in strGLCode)
                    {
                        string[] strJobGrade = str.Split('|');
                        if (strJobGrade[0].ToString().Trim() == fstr)
                        {
                            // Debit rows take the grade's mapped account, and credit rows take the
                            // DEFAULT parameter. Rows with any other Debit_Credit keep their GL
                            // code but still get the description and type refreshed.
                            if (dr1["Debit_Credit"].ToString() == "D")
                                dr1["GLCode"] = strJobGrade[1].ToString().Trim();
                            else if (dr1["Debit_Credit"].ToString() == "C")
                                dr1["GLCode"] = glPara.ToString().Trim();

                            GLCodeDAL gld = new GLCodeDAL();
                            glObj.GLCODE = dr1["GLCODE"].ToString().Trim();
                            // DataRow column lookup is case-insensitive, so "GLCODE" reads the
                            // GLCode column. The code is looked up twice, once for DESC and once
                            // for GLTYPE, and each lookup throws if the account is unknown.
                            dr1["GLCodeDesc"] = gld.Load_GL_CODE_ByID(glObj, dbconn).Rows[0]["DESC"].ToString().Trim();
                            dr1["GLType"] = gld.Load_GL_CODE_ByID(glObj, dbconn).Rows[0]["GLTYPE"].ToString().Trim();
                        }
                    }
                }
                else if (dr1["PayCode"].ToString().Trim() == "BONUSV_SDF")
                {
                    // BONUSV_SDF reads the BVSDF list. Debit rows use the grade's account; credit
                    // rows always use one fixed account code instead of the DEFAULT parameter.
                    glObj.KEY = "BVSDF";
                    glPara_Value = GLPara_GetParameter(glObj, accessToken);
                    string[] strGLCode = glPara_Value.Split(',');
                    foreach (var str in strGLCode)
                    {
                        string[] strJobGrade = str.Split('|');
                        if (strJobGrade[0].ToString().Trim() == fstr)
                        {
                            if (dr1["Debit_Credit"].ToString() == "D")
                                dr1["GLCode"] = strJobGrade[1].ToString().Trim();
                            else if (dr1["Debit_Credit"].ToString() == "C")
                                dr1["GLCode"] = "2131550";
                            GLCodeDAL gld = new GLCodeDAL();
                            glObj.GLCODE = dr1["GLCODE"].ToString().Trim();
                            dr1["GLCodeDesc"] = gld.Load_GL_CODE_ByID(glObj, dbconn).Rows[0]["DESC"].ToString().Trim();
                            dr1["GLType"] = gld.Load_GL_CODE_ByID(glObj, dbconn).Rows[0]["GLTYPE"].ToString().Trim();
                        }
                    }
                }
                else if (dr1["PayCode"].ToString().Trim() == "BONUSV_CPFER")
                {
                    // BONUSV_CPFER reads the BVCPFER list, with the same fixed credit account as
                    // BONUSV_SDF.
                    glObj.KEY = "BVCPFER";
                    glPara_Value = GLPara_GetParameter(glObj, accessToken);
                    string[] strGLCode = glPara_Value.Split(',');
                    foreach (var str in strGLCode)
                    {
                        string[] strJobGrade = str.Split('|');

                        if (strJobGrade[0].ToString().Trim() == fstr)
                        {
                            if (dr1["Debit_Credit"].ToString() == "D")
                                dr1["GLCode"] = strJobGrade[1].ToString().Trim();
                            else if (dr1["Debit_Credit"].ToString() == "C")
                                dr1["GLCode"] = "2131550";
                            GLCodeDAL gld = new GLCodeDAL();
                            glObj.GLCODE = dr1["GLCODE"].ToString().Trim();
                            dr1["GLCodeDesc"] = gld.Load_GL_CODE_ByID(glObj, dbconn).Rows[0]["DESC"].ToString().Trim();
                            dr1["GLType"] = gld.Load_GL_CODE_ByID(glObj, dbconn).Rows[0]["GLTYPE"].ToString().Trim();
                        }
                    }
                }
            }

            if (glObj.CODE == "SNCF")
            {

                // An empty result from getMapAccount means the GL code has no mapped account. The
                // account type, account number, description and dimension below all branch on
                // that.
                string accountType = getMapAccount(dr1["GLCode"].ToString().Trim());

                RenderAccountType(ref dr1, accountType);

                dr1["JOURNAL_TEMPLATE_NAME"] = "PAYMENTS";
                dr1["JOURNAL_BATCH_NAME"] = glObj.CustomGLReportType == "CLAIM" ? "CLAIMS" : "PAYROLL";
                dr1["DOCUMENT_TYPE"] = "Payment";
                // CLAIM reports leave the document number empty for lump-sum rows ("T") and use
                // the pay row's TRANS_NO otherwise. Every other report type uses "PAYROLL " plus
                // the posting date in "dd MMM yyyy" form. IS_LUMP_SUM and IS_CCC are read from dr1
                // itself, so they must already be set on the row.
                dr1["EXTERNAL_DOCUMENT_NO"] =
                    glObj.CustomGLReportType == "CLAIM" ?
                        dr1["IS_LUMP_SUM"].ToString() == "T" ?
                            ""
                            : drTemp2["TRANS_NO"].ToString().Trim()
                        : "PAYROLL " + glObj.DateofPosting.ToString("dd MMM yyyy");
                // An unmapped code, or a row flagged IS_CCC "T", posts as "G/L Account". A mapped
                // code posts as "Bank Account", using the mapped value as the account number.
                dr1["ACCOUNT_TYPE"] = accountType == "" || dr1["IS_CCC"].ToString().Trim() == "T" ? "G/L Account" : "Bank Account";
                dr1["ACCOUNT_NO"] = accountType == "" ? dr1["GLCode"].ToString().Trim() : accountType;
                // Non-CLAIM rows take the period from dtTemp4's first row, so dtTemp4 must have at
                // least one row for SNCF. Unmapped claim rows add the employee name to the
                // description.
                dr1["DESCRIPTION"] = glObj.CustomGLReportType == "CLAIM" ? accountType == "" ? drTemp3["LineDesc"] + " " + drTemp1["EMP_NAME"] : drTemp3["LineDesc"] : dtTemp4.Rows[0]["Period"].ToString() + " " + drTemp3["LineDesc"].ToString();
                dr1["PAYMENT_METHOD_CODE"] = "GIRO";
                if (glObj.CustomGLReportType == "CLAIM")
                {
                    dr1["GEN_POSTING_TYPE"] = accountType == "" ? "Purchase" : "";
                    dr1["GEN_BUS_POSTING_GROUP"] = "";
                    dr1["GEN_PROD_POSTING_GROUP"] = accountType == "" ? "MISC" : "";
                    dr1["VAT_BUS_POSTING_GROUP"] = "";
                    dr1["VAT_PROD_POSTING_GROUP"] = "";
                    // Each mapped claim row increments the shared tmpId before writing it. If
                    // tmpId is 4, this row gets "5" and the next mapped claim row gets "6", so
                    // numbering carries across calls.
                    dr1["ID_FOR_INDIVIDUAL_CLAIM"] = accountType == "" ? "" : (tmpId += 1).ToString().Trim();
                }
                // Only unmapped rows get a dimension: the employee's department for claims and
                // glObj's Cost_Centre otherwise.
                dr1["SHORTCUT_DIMENSION_1_CODE"] = accountType == "" ? (glObj.CustomGLReportType == "CLAIM" ? drTemp1["DEPARTMENT"].ToString().Trim() : glObj.Cost_Centre) : "";
                dr1["SHORTCUT_DIMENSION_2_CODE"] = "";

            }

            if (glObj.CODE == "MELRARA")
            {
                // The filter puts Cost_Centre inside single quotes, so the value must not contain
                // a quote. With no match, the mapping code is empty.
                DataRow[] drCCM = dtCostCentreMapping.Select("CODE = '" + glObj.Cost_Centre + "'");
                string costCentreMappingCode = drCCM.Length == 0 ? "" : drCCM[0]["MapCode"].ToString().Trim();

                DataRow[] drCATM = dtCategoryMapping.Select("CODE = '" + drTemp1["CATEGORY"].ToString().Trim() + "'");
                string categoryMappingCode = drCATM.Length == 0 ? "" : drCATM[0]["MapCode"].ToString().Trim();

                dr1["COMPANY"] = drTemp1["COMPANY"].ToString().Trim();
                dr1["NOTATION"] = "";
                // ACC_NAME joins userIdMapcode, the line description, characters 4 and 5 of
                // period.Value, the job level and the category map code, with no separators.
                // period.Value must be at least 6 characters long or Substring throws.
                dr1["ACC_NAME"] = userIdMapcode + drTemp3["LineDesc"].ToString().Trim() + period.Value.Substring(4, 2) + drTemp1["JOBLEVEL"].ToString().Trim() + categoryMappingCode;
                dr1["ACC_NUM"] = dr1["GLCode"].ToString().Trim();
                // The cost-centre code is written only for GLType "P" lines and is empty for any
                // other type.
                dr1["COST_CENTRE_CODE"] = dr1["GLType"].ToString().Trim() == "P" ? costCentreMappingCode : "";
                dr1["JOBLEVEL"] = drTemp1["JOBLEVEL"].ToString().Trim();

            }
            if (glObj.CODE == "SABRE")
            {

                // SABRE maps the employee's own COSTCENTER, while MELRARA above maps
                // glObj.Cost_Centre. Each mapping code falls back to empty when there is no match.
                DataRow[] drCCM = dtCostCentreMapping.Select("CODE = '" + drTemp1["COSTCENTER"].ToString().Trim() + "'");
                string costCentreMappingCode = drCCM.Length == 0 ? "" : drCCM[0]["MapCode"].ToString().Trim();
                string costCentreMapping2Code = drCCM.Length == 0 ? "" : drCCM[0]["MapCode2"].ToString().Trim();

                dr1["COMPANY_CODE"] = drTemp1["COMPANY"].ToString().Trim();
                dr1["BRANCH_NAME"] = costCentreMappingCode;
                // OUTLET_CODE uses the second mapping code only on GLType "P" lines; the column
                // lookup ignores case.
                dr1["OUTLET_CODE"] = dr1["GLTYPE"].ToString().Trim() == "P" ? costCentreMapping2Code : "";
                dr1["STALL_CODE"] = "NA";
                // documentCount is a class member and is copied, not incremented, so each row in
                // one run shares the same voucher number unless it changes elsewhere.
                dr1["JOURNAL_VOUCHER_NO"] = documentCount;
                dr1["POSTING_DATE"] = glObj.DateofPosting.ToString("yyyyMMdd");
                dr1["ACCOUNT_CODE"] = dr1["GLCODE"].ToString().Trim();

            }

            // The pay code is rewritten through INDO_Mapping after every branch that reads it, so
            // the mapped value is the one that goes out with the row.
            dr1["PayCode"] = INDO_Mapping(glObj, dr1["PayCode"].ToString());

            // CheckDebitCredit gets the finished row by ref as the last step, after the amount,
            // any posting-key swap and every per-CODE column are in place.
            CheckDebitCredit(ref dr1, glObj);
            return dr1;
        }
    }
}
