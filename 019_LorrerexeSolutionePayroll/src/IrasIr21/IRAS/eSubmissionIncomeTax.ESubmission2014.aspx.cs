/*
 * Turns each employee's share-plan rows into fixed-layout, CRLF-terminated text segments, and
 * provides the lookups, checks and download helpers that the submission page uses around that
 * output. SectionDPAT reads the employee's rows from the shared dt_DERIS table and writes the
 * first 15 to one StringBuilder and the rest to another. It sums three amounts per group into the
 * MOA346/347/348 fields, then adds those group sums into MOA730/731/732, which this code never
 * resets. The pay-code helpers each ask CommonAdapter for a value using the shared DbConn and
 * item, and close the connection if the lookup fails. CheckInvalidEmpNo and GenerateTextFile send
 * a plain-text report as the whole HTTP response, and the XML button opens the connection and
 * hands off to ProcessMainEngine.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Diagnostics;
using Ionic.Zip;
using ObjectLayer;
using DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter; 
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region "Appendix E Submission"

        /// <summary>
        /// Appends segment text for one employee (mainrow) to the caller's builders without
        /// clearing them: rows 1–15 go to sb and rows 16 onward go to sb1, each group ending with
        /// its own three total lines. dt_DERIS must already be in DbConn.dbDataSet, because
        /// DataTableCollection returns null for a missing name and the next lines would then fail.
        /// The incoming itemrow value is replaced by each row in turn.
        /// </summary>
        protected void SectionDPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname)
        {
            DataTable dt = new DataTable();
            DataTable dt_DERIS = DbConn.dbDataSet.Tables["dt_DERIS"];
            // Copy followed by Clear keeps the dt_DERIS columns with no rows, so ImportRow can
            // copy rows across with their values. A DataRow cannot be added to a second table
            // directly.
            DataTable dt1 = dt_DERIS.Copy();
            // Single quotes in EMP_NO are doubled so the value stays one string literal inside the
            // Select filter. For example, O'Neil becomes 'O''Neil'. Rows come back sorted by
            // GRPID, and that order decides which rows fall into the first 15.
            DataRow[] dr = dt_DERIS.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dt1.Clear();
            int i = 0;
            DataTable dt2 = dt_DERIS.Copy();
            dt2.Clear();
            // Exactly 15 rows or fewer take the else branch and all go to dt1, which gives the
            // same result the split would.
            if (dr.Count() > 15)
            {
                foreach (DataRow rw in dr)
                {
                    i += 1;
                    // i is increased before the test, so it runs 1, 2, 3 and so on, and i < 16
                    // keeps rows 1–15 in dt1. For example, 20 matching rows give dt1 rows 1–15 and
                    // dt2 rows 16–20. Every row past 15 goes to dt2, however many there are.
                    if (i < 16)
                    {
                        dt1.ImportRow(rw);
                    }
                    else
                    {
                        dt2.ImportRow(rw);
                    }
                }
            }
            else
            {
                foreach (DataRow rw in dr)
                {
                    dt1.ImportRow(rw);
                }
            }

            // These are instance fields, so they must be zeroed here. Otherwise totals from an
            // earlier call or employee would carry into this group.
            this.MOA346 = 0;
            this.MOA347 = 0;
            this.MOA348 = 0;
            // i1 is the row's position in dt1, and it is also used as the LIN sequence number
            // further down.
            for (int i1 = 0; i1 < dt1.Rows.Count; i1++)
                {
                    decimal ldExempt = 0;
                    decimal ldTaxableIncome = 0;
                    decimal ldIncomeTaxPaid = 0;

                    if (dt1.Rows.Count > i1)
                    {
                        itemrow = dt1.Rows[i1];
                    }
                    else
                    {
                        return;
                    }

                    // A row whose NUM_SHARE_ACQ is blank or exactly "0" writes no lines and adds
                    // nothing to the totals. This is a text comparison, so a value such as "0.00"
                    // still passes. Skipped rows still use up their i1, so LIN numbers can have
                    // gaps, for example 1, 3, 4.
                    if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() != string.Empty && itemrow["NUM_SHARE_ACQ"].ToString().Trim() != "0")
                    {
                        // Each counted row writes 14 lines in a fixed order: LIN, three RFF, NAD,
                        // MOA 340 to 345, DTM 430 and 431, and QTY 530. Each SpaceFill or ZeroFill
                        // call gets two bounds and a value. Within a line the bounds follow on
                        // from each other (1–5, 6–8, 9–…), so any change to one bound must keep
                        // the later fields in line.
                        sb.Append(adt.SpaceFill(1, 5, "LIN"));
                        sb.Append(adt.SpaceFill(6, 8, (i1 + 1).ToString()));
                        sb.Append(adt.SpaceFill(9, 11, " "));
                        sb.Append(adt.SpaceFill(12, 14, "LN4"));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWY"));
                        sb.Append(adt.SpaceFill(9, 13, "NSOP"));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWZ"));
                        sb.Append(adt.SpaceFill(9, 13, " "));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWB"));
                        // SHARE_TYPE is the only row value in the RFF lines, and the same value
                        // later decides whether the row counts towards the totals.
                        sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "NAD"));
                        sb.Append(adt.SpaceFill(6, 8, "R3"));
                        // The NAD line puts RCB_NO_DESC and COMPY_NAME_DESC in two separate
                        // bounded fields and pads the gaps and the tail with blanks up to bound
                        // 104.
                        sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(21, 49, " "));
                        sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(70, 78, " "));
                        sb.Append(adt.SpaceFill(79, 84, " "));
                        sb.Append(adt.SpaceFill(85, 104, " "));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "340"));
                        // The three raw column values are passed to ZeroFill as strings with 5 as
                        // the third argument. The computed amounts below are formatted with
                        // "{0:f2}" first and passed with 2.
                        sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "341"));
                        sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "342"));
                        sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                        sb.Append("\r\n");
                        // ERIS and GROSS_NQTE go through double into CommonAdapter.Truncate with
                        // 2, then back to decimal. ldIncomeTaxPaid is their sum. For example,
                        // 100.50 and 20.25 give 120.75, and the three values are written as
                        // 100.50, 20.25 and 120.75.
                        ldExempt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                        ldTaxableIncome = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                        ldIncomeTaxPaid = ldExempt + ldTaxableIncome;
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "343"));
                        sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ldExempt), 2, false));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "344"));
                        sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ldTaxableIncome), 2, false));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "345"));
                        sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ldIncomeTaxPaid), 2, false));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "430"));
                        // Both DTM lines pass the trimmed date text through adt.GetDateTimeString,
                        // blank-fill bounds 17–43, and put the fixed "102" in 44–46.
                        sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                        sb.Append(adt.SpaceFill(17, 43, " "));
                        sb.Append(adt.SpaceFill(44, 46, "102"));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "431"));
                        sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                        sb.Append(adt.SpaceFill(17, 43, " "));
                        sb.Append(adt.SpaceFill(44, 46, "102"));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "QTY"));
                        sb.Append(adt.SpaceFill(6, 8, "530"));
                        // NUM_SHARE_ACQ is written from its raw string, the same value that
                        // decided at the top of the loop whether this row is written at all.
                        sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                        sb.Append("\r\n");

                        // Rows other than ESOP always add to the group totals. An ESOP row adds
                        // only when DATE_SOG is on or after 2003-01-01, but its segment lines are
                        // written either way. So totals can be lower than the sum of the MOA
                        // 343–345 lines shown. An ESOP row needs a DATE_SOG that
                        // Convert.ToDateTime accepts.
                        if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                        {
                            if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                            {
                                this.MOA346 += ldExempt;
                                this.MOA347 += ldTaxableIncome;
                                this.MOA348 += ldIncomeTaxPaid;
                            }
                        }
                        else
                        {
                            this.MOA346 += ldExempt;
                            this.MOA347 += ldTaxableIncome;
                            this.MOA348 += ldIncomeTaxPaid;
                        }
                    }
                }

                    // The three total lines are written to sb even when no row was counted, and
                    // then they show zero amounts. Their ZeroFill upper bound is 20, where the
                    // per-row amounts use 21.
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "346"));
                    sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", this.MOA346), 2, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "347"));
                    sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", this.MOA347), 2, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "348"));
                    sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", this.MOA348), 2, false));
                    sb.Append("\r\n");

                    // The group totals roll up into MOA730/731/732. These are not zeroed here, so
                    // they keep growing across groups and across calls until something else resets
                    // them.
                    MOA730 = MOA730 + this.MOA346;
                    MOA731 = MOA731 + this.MOA347;
                    MOA732 = MOA732 + this.MOA348;

                    //second sb
                    if (dt2.Rows.Count > 0)
                    {
                        // The second group starts from zero, so sb1's total lines cover only rows
                        // 16 onward. Its rollup still adds into the same MOA730/731/732 as the
                        // first group.
                        this.MOA346 = 0;
                        this.MOA347 = 0;
                        this.MOA348 = 0;
                        // The first dt2 row is numbered LIN 1 again, because i1 restarts for this
                        // table.
                        for (int i1 = 0; i1 < dt2.Rows.Count; i1++)
                        {
                            decimal ldExempt = 0;
                            decimal ldTaxableIncome = 0;
                            decimal ldIncomeTaxPaid = 0;

                            if (dt2.Rows.Count > i1)
                            {
                                itemrow = dt2.Rows[i1];
                            }
                            else
                            {
                                return;
                            }

                            // Same skip rule, line layout, amount arithmetic and ESOP date rule as
                            // the first group, but everything is written to sb1.
                            if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() != string.Empty && itemrow["NUM_SHARE_ACQ"].ToString().Trim() != "0")
                            {
                                sb1.Append(adt.SpaceFill(1, 5, "LIN"));
                                sb1.Append(adt.SpaceFill(6, 8, (i1 + 1).ToString()));
                                sb1.Append(adt.SpaceFill(9, 11, " "));
                                sb1.Append(adt.SpaceFill(12, 14, "LN4"));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                                sb1.Append(adt.SpaceFill(6, 8, "AWY"));
                                sb1.Append(adt.SpaceFill(9, 13, "NSOP"));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                                sb1.Append(adt.SpaceFill(6, 8, "AWZ"));
                                sb1.Append(adt.SpaceFill(9, 13, " "));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                                sb1.Append(adt.SpaceFill(6, 8, "AWB"));
                                sb1.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "NAD"));
                                sb1.Append(adt.SpaceFill(6, 8, "R3"));
                                sb1.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                                sb1.Append(adt.SpaceFill(21, 49, " "));
                                sb1.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                                sb1.Append(adt.SpaceFill(70, 78, " "));
                                sb1.Append(adt.SpaceFill(79, 84, " "));
                                sb1.Append(adt.SpaceFill(85, 104, " "));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                                sb1.Append(adt.SpaceFill(6, 8, "340"));
                                sb1.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                                sb1.Append(adt.SpaceFill(6, 8, "341"));
                                sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                                sb1.Append(adt.SpaceFill(6, 8, "342"));
                                sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                                sb1.Append("\r\n");
                                ldExempt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                                ldTaxableIncome = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                                ldIncomeTaxPaid = ldExempt + ldTaxableIncome;
                                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                                sb1.Append(adt.SpaceFill(6, 8, "343"));
                                sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ldExempt), 2, false));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                                sb1.Append(adt.SpaceFill(6, 8, "344"));
                                sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ldTaxableIncome), 2, false));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                                sb1.Append(adt.SpaceFill(6, 8, "345"));
                                sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ldIncomeTaxPaid), 2, false));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                                sb1.Append(adt.SpaceFill(6, 8, "430"));
                                sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                                sb1.Append(adt.SpaceFill(17, 43, " "));
                                sb1.Append(adt.SpaceFill(44, 46, "102"));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                                sb1.Append(adt.SpaceFill(6, 8, "431"));
                                sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                                sb1.Append(adt.SpaceFill(17, 43, " "));
                                sb1.Append(adt.SpaceFill(44, 46, "102"));
                                sb1.Append("\r\n");
                                sb1.Append(adt.SpaceFill(1, 5, "QTY"));
                                sb1.Append(adt.SpaceFill(6, 8, "530"));
                                sb1.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                                sb1.Append("\r\n");

                                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                                {
                                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                                    {
                                        this.MOA346 += ldExempt;
                                        this.MOA347 += ldTaxableIncome;
                                        this.MOA348 += ldIncomeTaxPaid;
                                    }
                                }
                                else
                                {
                                    this.MOA346 += ldExempt;
                                    this.MOA347 += ldTaxableIncome;
                                    this.MOA348 += ldIncomeTaxPaid;
                                }
                            }
                        }
                        // Written only when dt2 has rows, so sb1 gets nothing at all for employees
                        // with 15 rows or fewer.
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "346"));
                        sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", this.MOA346), 2, false));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "347"));
                        sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", this.MOA347), 2, false));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "348"));
                        sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", this.MOA348), 2, false));
                        sb1.Append("\r\n");
                        MOA730 = MOA730 + this.MOA346;
                        MOA731 = MOA731 + this.MOA347;
                        MOA732 = MOA732 + this.MOA348;
                    }
        }

        #endregion

        #region "IR8E"
        private bool GetAppendixESubmission2014(IR8ParamItem itemIR8)
        {
            return true;
        }

        private bool GetIR8AESubmission2014(IR8ParamItem itemIR8)
        {
            return true;
        }

        private bool GetIR8ASupplementESubmission2014(IR8ParamItem itemIR8)
        {
            return true;
        }

        private bool GetIR8SESubmission2014(IR8ParamItem itemIR8)
        {
            return true;
        }
        #endregion

        #region "Appendix 8BE"

        private bool GetAppendix8BESubmission2014(CommonClass item)
        {
            return true;
        }
        #endregion

        #region "Common Function"

        /// <summary>
        /// Each pay-code helper in this region follows the same pattern. It calls one CommonAdapter
        /// lookup with the shared DbConn, true and the page's item, and the lookup fills
        /// sVar_Column. On success that text is returned. On failure the user is shown
        /// DbConn.ErrMsg and the connection is closed, and the method still returns whatever
        /// sVar_Column holds, which is empty unless the adapter set it. Callers cannot tell failure
        /// from an empty result by the return value alone.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetGrossSalaryPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetBonusPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetBonusPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetDirectorPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetDirectorPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetCommissionPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetCommisionPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetPensionPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetPensionPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetTransportPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetTransportPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetEntertainmentPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetEntertainmentPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetOtherAllowPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetOtherAllowPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetGratuityPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetGratuityPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetCompensationPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetCompensionPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetNoticePayPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetNoticePayPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetExGratiaPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetExGratiaPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        protected string GetOtherLumpSumPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetOtherLumpSumPayCode(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        /// <summary>
        /// Unlike the other helpers, this lookup also returns sField. It is stored in item.sBfield
        /// only when the call succeeds, so after a failure item.sBfield keeps its previous value.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            string sField = string.Empty;
            if (!adt.GetBenefitInKind(ref DbConn, true, item, ref sVar_Column, ref sField))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            item.sBfield = sField;
            return sVar_Column;
        }

        protected string GetOtherFundContribution() 
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetOtherFundContribution(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        /// <summary>
        /// Same pattern as the other helpers, but the failure message is shown through
        /// MsgBoxPayroll with the error icon instead of MsgBox.ErrPrompt.
        /// </summary>
        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter adt = new CommonAdapter();
            string sVar_Column = string.Empty;
            if (!adt.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref sVar_Column))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return sVar_Column;
            }
            return sVar_Column;
        }

        /// <summary>
        /// Returns true only when the adapter call succeeds and its table is null or empty. If the
        /// call fails, the message is shown and false is returned. If it returns employees, a text
        /// report is sent as the download InvalidEmployee.txt and false is returned, and by then
        /// the response has already been completed.
        /// </summary>
        public bool CheckInvalidEmpNo()
        {
            CommonAdapter adt = new CommonAdapter();
            StringBuilder sb = new StringBuilder();
            DataTable dtEmployee = new DataTable();
            if (adt.IsFutureHiredDateHavePayrollThisYear(ref DbConn, true, item, ref dtEmployee, true))
            {
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    // The report text goes out exactly as built here. It has two header lines, a
                    // dashed rule, a blank line, column titles and another rule, then one line per
                    // employee.
                    sb.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\nPlease check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> Update commencement/cessation date page.");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append("     Employee No        \t\tName                                                  Hired Date");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    for (int i = 0; i < dtEmployee.Rows.Count; i++)
                    {
                        // Columns are separated by fixed runs of spaces rather than padded to a
                        // width, so names of different lengths do not line up. HIRED_DATE must
                        // convert to a date, and ToShortDateString uses the server's current
                        // culture.
                        sb.Append("     " + dtEmployee.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dtEmployee.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dtEmployee.Rows[i]["HIRED_DATE"]).ToShortDateString());
                        sb.Append("\r\n");
                    }
                    GenerateTextFile(sb, "InvalidEmployee.txt");
                    return false;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the whole response with sb's text as a file attachment named fileName. Nothing
        /// else from the page reaches the client after this call.
        /// </summary>
        protected void GenerateTextFile(StringBuilder sb, string fileName)
        {
            MemoryStream memoryStream = new MemoryStream();
            // StreamWriter(Stream) encodes as UTF-8 without a byte-order mark. Closing the writer
            // also closes the MemoryStream, but ToArray still works on a closed MemoryStream, so
            // the bytes can be read afterwards.
            StreamWriter sw = new StreamWriter(memoryStream);
            byte[] ret = null;
            sw.Write(sb.ToString());
            sw.Flush();
            sw.Close();

            ret = memoryStream.ToArray();
            memoryStream.Flush();
            memoryStream.Close();
            // All earlier headers and buffered output are cleared, so the byte count in
            // Content-Length matches the body exactly.
            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = Encoding.UTF8;
            // fileName goes into the header unquoted, so a name containing spaces or semicolons
            // would be split by the client.
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            Response.AddHeader("Content-Length", ret.Length.ToString());
            Response.BinaryWrite(ret);
            // The fileDownloadToken cookie carries TokenValue.Value and is sent on the same
            // response as the file.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.Flush();
            // SuppressContent stops the page's own rendered markup from being added after the file
            // bytes. CompleteRequest then skips the remaining pipeline events without aborting the
            // thread.
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
        #endregion

        #region "Button Event"

        /// <summary>
        /// Click Event - Process Main Engine XML
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnXMLClick(object sender, EventArgs e)
        {
            // "XML" is the mode string passed to ProcessMainEngine, which does the whole
            // submission run inside the open connection.
            string process = "XML";
            try
            {
                base.OpenDB();
                // Timeout is set to 0 on the shared connection before the run, and it stays at
                // that value for everything ProcessMainEngine does.
                DbConn.Timeout = 0;
                CommonAdapter adt = new CommonAdapter();
                ProcessMainEngine(process);
                base.CloseDB();
            }
            catch (Exception ex)
            {
                // Any exception from opening the connection or from the engine is shown to the
                // user as its message text, and the click handler then returns normally.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }
        #endregion
    }
}
