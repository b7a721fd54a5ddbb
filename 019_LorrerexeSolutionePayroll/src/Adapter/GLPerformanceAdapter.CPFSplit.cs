/*
 * Reshapes payroll rows in a DataTable before GL posting, working in place on the table passed by
 * ref. Most split methods find rows by PAYCODE, and sometimes CYCLE. They add one row holding only
 * the employee amount and one holding only the employer amount, then remove the source row.
 * Split_BONUSDF instead swaps each match for a single employer-side row. Split_CPFEMP adds in the
 * VOLEECPF and VOLERCPF rows that Split_VOLCPF writes and takes whatever CPFEMP rows the
 * cycle-specific splits have left. InsertAWOWCPFEMPER adds rows from a separate source array, and
 * Get_GLHeaderNew expands the first header row it gets into separate debit and credit lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    public partial class GLPerformanceAdapter
    {
        /// <summary>
        /// Replaces every CPFEMP row whose CYCLE is S with an AWSCPFEE row carrying only the
        /// employee amount and an AWSCPFER row carrying only the employer amount. Example: a row
        /// with AMT_EE 200 and AMT_ER 340 becomes AWSCPFEE (200, 0) and AWSCPFER (0, 340), so each
        /// side's total is kept.
        /// </summary>
        private void Split_AWSCPFEMP(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            // Select returns a fixed array, so rows added and removed inside the loop do not
            // change what is iterated, and the new paycodes never match this filter anyway.
            DataRow[] drAWSCPFEMP = dtTemp2.Select("PAYCODE = 'CPFEMP' AND CYCLE='S'");
            if (drAWSCPFEMP.Length > 0)
            {
                foreach (var item in drAWSCPFEMP)
                {
                    // Columns not set below, such as COMPANY, keep the default NewRow gives them.
                    // EMPCODE, TRIAL_RUN, SELECT, CATEGORY and CYCLE are copied trimmed, and the
                    // amounts are copied as they are.
                    DataRow dr = dtTemp2.NewRow();
                    dr["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr["PAYCODE"] = "AWSCPFEE";
                    dr["AMT_EE"] = item["AMT_EE"];
                    dr["AMT_ER"] = 0;
                    dr["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr["CYCLE"] = item["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr);
                    DataRow dr1 = dtTemp2.NewRow();
                    dr1["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr1["PAYCODE"] = "AWSCPFER";
                    dr1["AMT_EE"] = 0;
                    dr1["AMT_ER"] = item["AMT_ER"];
                    dr1["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr1["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr1["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr1["CYCLE"] = item["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr1);
                    // Removing the source row after both halves are added makes this a replacement
                    // rather than a copy, so a later Split_CPFEMP call, which selects CPFEMP of
                    // any cycle, does not split it again. AcceptChanges then commits the added
                    // rows.
                    dtTemp2.Rows.Remove(item);
                    dtTemp2.AcceptChanges();
                }
            }
        }


        /// <summary>
        /// Same replacement as Split_AWSCPFEMP, but for CPFEMP rows with CYCLE B, producing a
        /// BONUCPFEE employee row and a BONUCPFER employer row.
        /// </summary>
        private void Split_BONUCPFEMP(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            DataRow[] drBONUCPFEMP = dtTemp2.Select("PAYCODE = 'CPFEMP' AND CYCLE='B'");
            if (drBONUCPFEMP.Length > 0)
            {
                foreach (var item in drBONUCPFEMP)
                {
                    DataRow dr = dtTemp2.NewRow();
                    dr["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr["PAYCODE"] = "BONUCPFEE";
                    dr["AMT_EE"] = item["AMT_EE"];
                    dr["AMT_ER"] = 0;
                    dr["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr["CYCLE"] = item["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr);
                    DataRow dr1 = dtTemp2.NewRow();
                    dr1["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr1["PAYCODE"] = "BONUCPFER";
                    dr1["AMT_EE"] = 0;
                    dr1["AMT_ER"] = item["AMT_ER"];
                    dr1["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr1["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr1["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr1["CYCLE"] = item["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr1);
                    dtTemp2.Rows.Remove(item);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Replaces each VOLCPF row, of any cycle, with a VOLEECPF employee row and a VOLERCPF
        /// employer row. It also copies extra columns depending on GLObj.CODE and the contract
        /// currency flag. Those columns must exist in the table whenever the matching code or flag
        /// applies, because the DataRow indexer throws on an unknown column.
        /// </summary>
        private void Split_VOLCPF(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            DataRow[] drVOLCPF = dtTemp2.Select("PAYCODE = 'VOLCPF'");
            if ((drVOLCPF != null) && (drVOLCPF.Length > 0))
                foreach (var item in drVOLCPF)
                {
                    DataRow dr = dtTemp2.NewRow();
                    dr["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr["PAYCODE"] = "VOLEECPF";
                    dr["AMT_EE"] = item["AMT_EE"];
                    dr["AMT_ER"] = 0;
                    dr["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr["CYCLE"] = item["CYCLE"].ToString().Trim();
                    // GARVILIO and BS need only COMPANY. STAD below takes COMPANY too, plus cost
                    // centre description, period and a fixed description naming the side.
                    if ((GLObj.CODE == "GARVILIO") || (GLObj.CODE == "BS")) dr["COMPANY"] = item["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr["COMPANY"] = item["COMPANY"].ToString().Trim();
                        dr["PAYCODE_DESC"] = "EMPLOYEE CPF";
                        dr["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                        dr["Period"] = item["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND") dr["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                    // FCURR_CODE is copied only when isIncludeContractCurrency is true; otherwise
                    // it keeps the NewRow default.
                    if (isIncludeContractCurrency) dr["FCURR_CODE"] = item["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr);
                    // The employer row mirrors the employee row: the amounts swap sides, and STAD
                    // gets the employer label instead.
                    DataRow dr1 = dtTemp2.NewRow();
                    dr1["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr1["PAYCODE"] = "VOLERCPF";
                    dr1["AMT_EE"] = 0;
                    dr1["AMT_ER"] = item["AMT_ER"];
                    dr1["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr1["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr1["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr1["CYCLE"] = item["CYCLE"].ToString().Trim();
                    if ((GLObj.CODE == "GARVILIO") || (GLObj.CODE == "BS")) dr1["COMPANY"] = item["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr1["COMPANY"] = item["COMPANY"].ToString().Trim();
                        dr1["PAYCODE_DESC"] = "EMPLOYER CPF";
                        dr1["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                        dr1["Period"] = item["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND") dr1["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                    if (isIncludeContractCurrency) dr1["FCURR_CODE"] = item["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr1);
                    dtTemp2.Rows.Remove(item);
                    dtTemp2.AcceptChanges();
                }
        }

        /// <summary>
        /// Renames each SDF row with CYCLE B to BONUSDF, keeping only the employer amount. Unlike
        /// the other splits it adds a single row, and AMT_EE is set to 0 whatever the source held.
        /// Example: SDF (0, 15) in cycle B becomes BONUSDF (0, 15).
        /// </summary>
        private void Split_BONUSDF(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            DataRow[] drBONUSDF = dtTemp2.Select("PAYCODE = 'SDF' AND CYCLE='B'");
            if (drBONUSDF.Length > 0)
            {
                foreach (var item in drBONUSDF)
                {
                    DataRow dr = dtTemp2.NewRow();
                    dr["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr["PAYCODE"] = "BONUSDF";
                    dr["AMT_EE"] = 0;
                    dr["AMT_ER"] = item["AMT_ER"];
                    dr["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr["CYCLE"] = item["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr);
                    dtTemp2.Rows.Remove(item);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Splits every remaining CPFEMP row, of any cycle, into CPFEE and CPFER, adjusting each
        /// side by the voluntary rows for the same employee. Because it matches any cycle, S and B
        /// rows are kept out of it only if Split_AWSCPFEMP and Split_BONUCPFEMP have already
        /// removed them. VOLEECPF and VOLERCPF are the codes Split_VOLCPF writes; where none match,
        /// the CPFEMP amounts pass through unchanged.
        /// </summary>
        private void Split_CPFEMP(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            DataRow[] drCPFEMP = dtTemp2.Select("PAYCODE = 'CPFEMP'");
            // The voluntary rows are read once before the loop and are not removed here, so they
            // stay in the table alongside the adjusted CPFEE and CPFER rows.
            DataRow[] drVOLEECPF = dtTemp2.Select("PAYCODE = 'VOLEECPF'");
            DataRow[] drVOLERCPF = dtTemp2.Select("PAYCODE = 'VOLERCPF'");
            if (drCPFEMP.Length > 0)
            {
                foreach (var item in drCPFEMP)
                {
                    DataRow dr = dtTemp2.NewRow();
                    dr["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr["PAYCODE"] = "CPFEE";
                    // The voluntary employee amount is added to the employee line. The VOLEECPF
                    // row is matched to this row on EMPCODE.
                    DataRow[] drEmpVOLEECPF = drVOLEECPF.Where(v => v["EMPCODE"].ToString().Trim() == item["EMPCODE"].ToString().Trim()).ToArray();
                    // Only the first matching row is used, and a DBNull amount on it leaves the
                    // employee amount as it was. Both values go through decimal.Parse on their
                    // string form. Example: CPFEMP AMT_EE 500 with VOLEECPF AMT_EE 100 gives CPFEE
                    // 600.
                    if ((drEmpVOLEECPF != null) && (drEmpVOLEECPF.Count() > 0) && (!(drEmpVOLEECPF[0]["AMT_EE"] is DBNull)))
                        dr["AMT_EE"] = decimal.Parse(item["AMT_EE"].ToString()) + decimal.Parse(drEmpVOLEECPF[0]["AMT_EE"].ToString());
                    else
                        dr["AMT_EE"] = item["AMT_EE"];
                    dr["AMT_ER"] = 0;
                    dr["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr["CYCLE"] = item["CYCLE"].ToString().Trim();
                    if ((GLObj.CODE == "GARVILIO") || (GLObj.CODE == "BS")) dr["COMPANY"] = item["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr["COMPANY"] = item["COMPANY"].ToString().Trim();
                        dr["PAYCODE_DESC"] = "EMPLOYEE CPF";
                        dr["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                        dr["Period"] = item["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND") dr["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                    if (isIncludeContractCurrency) dr["FCURR_CODE"] = item["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr);
                    DataRow dr1 = dtTemp2.NewRow();
                    dr1["EMPCODE"] = item["EMPCODE"].ToString().Trim();
                    dr1["PAYCODE"] = "CPFER";
                    dr1["AMT_EE"] = 0;
                    // The voluntary employer amount is taken out of the employer line, which is
                    // the reverse of the employee side. As above, the VOLERCPF row is matched on
                    // EMPCODE.
                    DataRow[] drEmpVOLERCPF = drVOLERCPF.Where(v => v["EMPCODE"].ToString().Trim() == item["EMPCODE"].ToString().Trim()).ToArray();
                    // Example: CPFEMP AMT_ER 800 with VOLERCPF AMT_ER 50 gives CPFER 750. As on
                    // the employee side, only the first match counts, and a DBNull amount leaves
                    // AMT_ER unchanged.
                    if ((drEmpVOLERCPF != null) && (drEmpVOLERCPF.Count() > 0) && (!(drEmpVOLERCPF[0]["AMT_ER"] is DBNull)))
                        dr1["AMT_ER"] = (decimal.Parse(item["AMT_ER"].ToString()) - decimal.Parse(drEmpVOLERCPF[0]["AMT_ER"].ToString()));
                    else
                        dr1["AMT_ER"] = item["AMT_ER"];
                    dr1["TRIAL_RUN"] = item["TRIAL_RUN"].ToString().Trim();
                    dr1["SELECT"] = item["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr1["CATEGORY"] = item["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr1["CYCLE"] = item["CYCLE"].ToString().Trim();
                    if ((GLObj.CODE == "GARVILIO") || (GLObj.CODE == "BS")) dr1["COMPANY"] = item["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr1["COMPANY"] = item["COMPANY"].ToString().Trim();
                        dr1["PAYCODE_DESC"] = "EMPLOYER CPF";
                        dr1["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                        dr1["Period"] = item["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND") dr1["COST_CENTRE_DESC"] = item["COST_CENTRE_DESC"].ToString().Trim();
                    if (isIncludeContractCurrency) dr1["FCURR_CODE"] = item["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr1);
                    dtTemp2.Rows.Remove(item);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Adds employer-only rows from a separate source array whose rows use EMP_CODE,
        /// AWCPFEMPER, OWCPFEMPER and CYCLE columns. Each source row yields zero, one or two rows,
        /// with paycodes #AWCPFEMPER and #OWCPFEMPER. Nothing is removed and AcceptChanges is not
        /// called, so the added rows stay in the Added state for the caller.
        /// </summary>
        private void InsertAWOWCPFEMPER(ref DataTable dtTemp2, GL GLObj, DataRow[] drAWOWCPFEMPER)
        {
            foreach (DataRow item in drAWOWCPFEMPER)
            {
                // Zero amounts are skipped. Example: AWCPFEMPER 0 and OWCPFEMPER 120 yield only a
                // #OWCPFEMPER row with AMT_ER 120. The value is converted from its trimmed string,
                // so it must parse as a decimal.
                if (Convert.ToDecimal(item["AWCPFEMPER"].ToString().Trim()) != 0)
                {
                    DataRow dr = dtTemp2.NewRow();
                    dr["EMPCODE"] = item["EMP_CODE"].ToString().Trim();
                    dr["PAYCODE"] = "#AWCPFEMPER";
                    dr["AMT_EE"] = 0;
                    dr["AMT_ER"] = item["AWCPFEMPER"];
                    // TRIAL_RUN, SELECT and CATEGORY come from the table's first row, not from the
                    // source row, so dtTemp2 must already hold at least one row; only CYCLE comes
                    // from the source.
                    dr["TRIAL_RUN"] = dtTemp2.Rows[0]["TRIAL_RUN"].ToString().Trim();
                    dr["SELECT"] = dtTemp2.Rows[0]["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr["CATEGORY"] = dtTemp2.Rows[0]["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr["CYCLE"] = item["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr);
                }
                if (Convert.ToDecimal(item["OWCPFEMPER"].ToString().Trim()) != 0)
                {
                    DataRow dr = dtTemp2.NewRow();
                    dr["EMPCODE"] = item["EMP_CODE"].ToString().Trim();
                    dr["PAYCODE"] = "#OWCPFEMPER";
                    dr["AMT_EE"] = 0;
                    dr["AMT_ER"] = item["OWCPFEMPER"];
                    dr["TRIAL_RUN"] = dtTemp2.Rows[0]["TRIAL_RUN"].ToString().Trim();
                    dr["SELECT"] = dtTemp2.Rows[0]["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) dr["CATEGORY"] = dtTemp2.Rows[0]["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) dr["CYCLE"] = item["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr);
                }
            }
        }

        /// <summary>
        /// Builds the GL header lines for one lookup. The rows from Get_GLHeaderNewPerformance are
        /// copied into a new table, and its first row serves as a template. A debit row is appended
        /// from the _DR columns and a credit row from the _CR columns, each only when its GL code
        /// is not blank. IsSwap is only passed through by ref. With no rows found, an empty table
        /// with no columns is returned.
        /// </summary>
        private DataTable Get_GLHeaderNew(ref bool IsSwap, GL GLObj, DataTable dtHeaderNew)
        {
            GlheadernewDAL objGlheadernewDAL = new GlheadernewDAL();
            DataTable dtTemp3 = new DataTable();
            DataRow[] dtTemp4 = Get_GLHeaderNewPerformance(ref IsSwap, GLObj, dtHeaderNew);

            // CopyToDataTable needs at least one row, hence the length check; the copy also gives
            // the result the same columns as the source rows.
            if (dtTemp4.Length > 0)
                dtTemp3 = dtTemp4.CopyToDataTable();

            if (dtTemp3.Rows.Count > 0)
            {

                // A blank GLCODE_DR skips the debit row; if both codes are blank, no line is made
                // from the template at all.
                if (dtTemp3.Rows[0]["GLCODE_DR"].ToString().Trim() != "")
                {
                    DataRow dr = dtTemp3.NewRow();
                    dr["CATEGORY"] = dtTemp3.Rows[0]["CATEGORY"].ToString().Trim();
                    dr["GLCODE"] = dtTemp3.Rows[0]["GLCODE_DR"].ToString().Trim();
                    dr["GLCodeDesc"] = dtTemp3.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                    // A GLDESC of GLLINE takes the line description from DRLineDesc; any other
                    // setting reuses the GL code description.
                    if (GLObj.GLDESC == "GLLINE")
                        dr["LineDesc"] = dtTemp3.Rows[0]["DRLineDesc"].ToString().Trim();
                    else
                        dr["LineDesc"] = dtTemp3.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                    if (GLObj.HasSubCode)
                    {
                        dr["SubCodeID"] = dtTemp3.Rows[0]["DRSubCodeID"].ToString().Trim();
                    }

                    // DEBIT_CREDIT marks the side. Only the debit-side DRCtr, DRProfit and DRBreak
                    // are filled, so the credit-side counterparts keep their NewRow default on
                    // this row.
                    dr["GLTYPE"] = dtTemp3.Rows[0]["GLCODE_DR_GLTYPE"].ToString().Trim();
                    dr["DEBIT_CREDIT"] = "D";
                    dr["DRCtr"] = dtTemp3.Rows[0]["DRCtr"].ToString().Trim();
                    dr["DRProfit"] = dtTemp3.Rows[0]["DRProfit"].ToString().Trim();
                    dr["DRBreak"] = dtTemp3.Rows[0]["DRBreak"].ToString().Trim();
                    // The blocks below copy extra columns for particular GLObj.CODE values; each
                    // source and target column must exist in the copied table when that code is
                    // used.
                    if (GLObj.CODE == "BS")

                    {
                        dr["DR_COSTCTR"] = dtTemp3.Rows[0]["DR_COSTCTR"].ToString().Trim();
                        dr["FUNCTIONAL_AREA"] = dtTemp3.Rows[0]["FUNCTIONAL_AREA"].ToString().Trim();
                    }
                    if (GLObj.CODE == "SEA")
                        dr["CompanySplit"] = (dtTemp3.Rows[0]["CompanySplit"].ToString().ToUpper().Trim() == "TRUE");
                    if (GLObj.CODE == "SMIT")
                    {
                        dr["DR_EXCLUDE"] = dtTemp3.Rows[0]["DR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["CR_EXCLUDE"] = dtTemp3.Rows[0]["CR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["PayItemDesc"] = dtTemp3.Rows[0]["PayItemDesc"].ToString().Trim();
                    }

                    if (GLObj.CODE == "RAKUTEN")
                    {
                        dr["WELFARE"] = dtTemp3.Rows[0]["WELFARE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["REIMBURSE"] = dtTemp3.Rows[0]["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["BENEFIT"] = dtTemp3.Rows[0]["BENEFIT"].ToString().ToUpper().Trim() == "TRUE";
                        dr["DEPOSIT"] = dtTemp3.Rows[0]["DEPOSIT"].ToString().ToUpper().Trim() == "TRUE";
                    }
                    if (GLObj.CODE == "EXCLITAS")
                    {
                        // EXCLITAS maps its debit-specific cost, profit and business area columns
                        // into the shared GLCODE_* columns, upper-cased, so both lines use the
                        // same column names.
                        dr["GLCODE_COST_CENTRE"] = dtTemp3.Rows[0]["GLCODE_DR_COST_CENTRE"].ToString().ToUpper().Trim();
                        dr["GLCODE_PROFIT_CENTRE"] = dtTemp3.Rows[0]["GLCODE_DR_PROFIT_CENTRE"].ToString().ToUpper().Trim();
                        dr["GLCODE_BUSINESS_AREA"] = dtTemp3.Rows[0]["GLCODE_DR_BUSINESS_AREA"].ToString().ToUpper().Trim();
                    }

                    if (GLObj.CODE == "GARVOVAN")
                    {
                        dr["SAP_TEXT_CODE_DR"] = dtTemp3.Rows[0]["SAP_TEXT_CODE_DR"].ToString().Trim();
                        dr["SAP_INTERNAL_CODE"] = dtTemp3.Rows[0]["SAP_INTERNAL_CODE"].ToString().Trim();
                    }
                    // For the customexcel report type, GARVOVAN also takes line ID and sorting
                    // from the DR-specific columns into the shared LineID and LineSorting.
                    if (GLObj.CODE == "GARVOVAN" && GLObj.CustomGLReportType == "customexcel")
                    {
                        dr["LineSorting"] = dtTemp3.Rows[0]["DRLineSorting"].ToString().Trim();
                        dr["LineID"] = dtTemp3.Rows[0]["DRLineID"].ToString().Trim();
                    }
                    if (GLObj.CODE == "DMES")
                    {
                        // DMES copies both the debit and credit vendor codes and line IDs onto the
                        // debit row; the credit row below does the same, so both lines carry
                        // identical values for these four columns.
                        dr["DR_VENDOR_CODE"] = dtTemp3.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        dr["DRLineID"] = dtTemp3.Rows[0]["DRLineID"].ToString().Trim();
                        dr["CR_VENDOR_CODE"] = dtTemp3.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        dr["CRLineID"] = dtTemp3.Rows[0]["CRLineID"].ToString().Trim();
                    }
                    if (GLObj.CODE == "ROCKET")
                    {
                        dr["CONTROL"] = dtTemp3.Rows[0]["CONTROL"].ToString().Trim();

                    }
                    if (GLObj.CODE == "RES")
                    {
                        dr["TRANSFER"] = dtTemp3.Rows[0]["TRANSFER"].ToString().ToUpper().Trim() == "TRUE";
                        dr["DEP_MAPCODE"] = dtTemp3.Rows[0]["DEP_MAPCODE"].ToString().ToUpper().Trim();
                    }
                    if (GLObj.CODE == "APBS")
                    {
                        // APBS keeps only the debit remark on the debit row and blanks CRGLRemark;
                        // the credit row does the reverse.
                        dr["DRGLRemark"] = dtTemp3.Rows[0]["DRGLRemark"].ToString().Trim();
                        dr["CRGLRemark"] = "";
                        dr["PayItemGroupCode"] = dtTemp3.Rows[0]["PayItemGroupCode"].ToString().Trim();
                    }


                    dtTemp3.Rows.Add(dr);
                }

                // The credit line is built the same way from the _CR columns with DEBIT_CREDIT C.
                // It still reads Rows[0] because the debit row was appended after the template,
                // not before it.
                if (dtTemp3.Rows[0]["GLCODE_CR"].ToString().Trim() != "")
                {
                    DataRow dr = dtTemp3.NewRow();
                    dr["CATEGORY"] = dtTemp3.Rows[0]["CATEGORY"].ToString().Trim();
                    dr["GLCODE"] = dtTemp3.Rows[0]["GLCODE_CR"].ToString().Trim();
                    dr["GLCodeDesc"] = dtTemp3.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                    if (GLObj.GLDESC == "GLLINE")
                        dr["LineDesc"] = dtTemp3.Rows[0]["CRLineDesc"].ToString().Trim();
                    else
                        dr["LineDesc"] = dtTemp3.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                    if (GLObj.HasSubCode)
                    {
                        dr["SubCodeID"] = dtTemp3.Rows[0]["CRSubCodeID"].ToString().Trim();
                    }

                    dr["GLTYPE"] = dtTemp3.Rows[0]["GLCODE_CR_GLTYPE"].ToString().Trim();
                    dr["DEBIT_CREDIT"] = "C";
                    dr["CRCtr"] = dtTemp3.Rows[0]["CRCtr"].ToString().Trim();
                    dr["CRProfit"] = dtTemp3.Rows[0]["CRProfit"].ToString().Trim();
                    dr["CRBreak"] = dtTemp3.Rows[0]["CRBreak"].ToString().Trim();
                    if (GLObj.CODE == "BS")
                    {
                        dr["CR_COSTCTR"] = dtTemp3.Rows[0]["CR_COSTCTR"].ToString().Trim();
                        dr["FUNCTIONAL_AREA"] = dtTemp3.Rows[0]["FUNCTIONAL_AREA"].ToString().Trim();
                    }
                    if (GLObj.CODE == "SEA")
                        dr["CompanySplit"] = (dtTemp3.Rows[0]["CompanySplit"].ToString().ToUpper().Trim() == "TRUE");
                    if (GLObj.CODE == "SMIT")
                    {
                        dr["DR_EXCLUDE"] = dtTemp3.Rows[0]["DR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["CR_EXCLUDE"] = dtTemp3.Rows[0]["CR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["PayItemDesc"] = dtTemp3.Rows[0]["PayItemDesc"].ToString().Trim();
                    }

                    if (GLObj.CODE == "RAKUTEN")
                    {
                        dr["WELFARE"] = dtTemp3.Rows[0]["WELFARE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["REIMBURSE"] = dtTemp3.Rows[0]["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE";
                        dr["BENEFIT"] = dtTemp3.Rows[0]["BENEFIT"].ToString().ToUpper().Trim() == "TRUE";
                        dr["DEPOSIT"] = dtTemp3.Rows[0]["DEPOSIT"].ToString().ToUpper().Trim() == "TRUE";
                    }
                    if (GLObj.CODE == "EXCLITAS")
                    {
                        dr["GLCODE_COST_CENTRE"] = dtTemp3.Rows[0]["GLCODE_CR_COST_CENTRE"].ToString().ToUpper().Trim();
                        dr["GLCODE_PROFIT_CENTRE"] = dtTemp3.Rows[0]["GLCODE_CR_PROFIT_CENTRE"].ToString().ToUpper().Trim();
                        dr["GLCODE_BUSINESS_AREA"] = dtTemp3.Rows[0]["GLCODE_CR_BUSINESS_AREA"].ToString().ToUpper().Trim();
                    }
                    if (GLObj.CODE == "GARVOVAN")
                    {
                        dr["SAP_TEXT_CODE_CR"] = dtTemp3.Rows[0]["SAP_TEXT_CODE_CR"].ToString().Trim();
                        dr["SAP_INTERNAL_CODE"] = dtTemp3.Rows[0]["SAP_INTERNAL_CODE"].ToString().Trim();
                    }
                    if (GLObj.CODE == "GARVOVAN" && GLObj.CustomGLReportType == "customexcel")
                    {
                        dr["LineID"] = dtTemp3.Rows[0]["CRLineID"].ToString().Trim();
                        dr["LineSorting"] = dtTemp3.Rows[0]["CRLineSorting"].ToString().Trim();
                    }

                    if (GLObj.CODE == "DMES")
                    {

                        dr["CR_VENDOR_CODE"] = dtTemp3.Rows[0]["CR_VENDOR_CODE"].ToString().Trim();
                        dr["CRLineID"] = dtTemp3.Rows[0]["CRLineID"].ToString().Trim();
                        dr["DR_VENDOR_CODE"] = dtTemp3.Rows[0]["DR_VENDOR_CODE"].ToString().Trim();
                        dr["DRLineID"] = dtTemp3.Rows[0]["DRLineID"].ToString().Trim();
                    }

                    if (GLObj.CODE == "ROCKET")
                    {
                        dr["CONTROL"] = dtTemp3.Rows[0]["CONTROL"].ToString().Trim();

                    }
                    if (GLObj.CODE == "RES")
                    {
                        dr["TRANSFER"] = dtTemp3.Rows[0]["TRANSFER"].ToString().ToUpper().Trim() == "TRUE";
                        dr["DEP_MAPCODE"] = dtTemp3.Rows[0]["DEP_MAPCODE"].ToString().ToUpper().Trim();
                    }
                    if (GLObj.CODE == "APBS")
                    {
                        dr["DRGLRemark"] = "";
                        dr["CRGLRemark"] = dtTemp3.Rows[0]["CRGLRemark"].ToString().Trim();
                        dr["PayItemGroupCode"] = dtTemp3.Rows[0]["PayItemGroupCode"].ToString().Trim();
                    }
                    dtTemp3.Rows.Add(dr);
                }
                // All reads from Rows[0] must finish before this line. Delete followed by
                // AcceptChanges takes the template out of the table and commits the new lines.
                // Only the first copied row is expanded, so any further rows from the array stay
                // in the result unchanged, ahead of the appended debit and credit rows.
                dtTemp3.Rows[0].Delete();
                dtTemp3.AcceptChanges();
            }
            return dtTemp3;
        }
    }
}
