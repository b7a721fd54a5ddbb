/*
 * Reshapes GL payroll rows held in one DataTable by splitting combined CPF, bonus, voluntary and
 * SDF rows into separate employee and employer rows, and builds three one-row header tables for an
 * Excel-style export. Each split selects rows by PAYCODE (and CYCLE where given), adds replacement
 * rows copied from the source, removes the source and calls AcceptChanges. Several methods read
 * rows that other methods create, so call order matters. Split_VOLCPF must run before
 * Split_CPFEMP. Split_CPFEMP must run before Generate_ANLCPF and Split_AWSCPFER. Split_BONUCPFEMP
 * must run before Generate_ANLBONUCPF. The bonus and S-cycle splits must run before Split_CPFEMP,
 * because it consumes every CPFEMP row whatever its cycle.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Linq;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        /// <summary>
        /// Builds tables Header1, Header2 and Header3, each with a single row, and adds them to ds
        /// in that order. Rows from the outgld header whose DESC is HEADER1, HEADER2 or HEADER3
        /// each become one string column named by FIELDTYPE and holding VALUE. ds must not already
        /// hold tables with these names, since DataSet.Tables.Add rejects a duplicate name.
        /// </summary>
        private void CreateHeaderTable_GBExcel(GL glObj, ref DataSet ds,DbConnect dbconn)
        {
            DataTable dt = new DataTable("Header1");
            DataTable dt2 = new DataTable("Header2");
            DataTable dt3 = new DataTable("Header3");

            GlparaDAL dalGLPara = new GlparaDAL();
            OutgldDAL dalOutgld = new OutgldDAL();

            // Supplies the FIELDTYPE/VALUE pairs, grouped by DESC, for all three header tables.
            DataTable dtHeader = dalOutgld.GetGLHeader(glObj, dbconn);
            
            // Only the Parameter value of its first row is read, and only when HEADER3 has at
            // least four entries. If that happens and the table is empty, the indexer throws.
            DataTable dt6 = dalGLPara.GetGLHeader(glObj, dbconn);            

            // Column order in each header table follows the order in which Select returns the
            // matching rows.
            DataRow[] dt5 = dtHeader.Select("DESC='HEADER1'");

            
            for (int j = 0; j < dt5.Length; j++)
            {
                // The single row is created on the first match only. If a group has no matches,
                // its table is still added to ds but has no columns and no rows.
                if (j == 0)
                    dt.Rows.Add();
                // A FIELDTYPE that repeats within one group makes Columns.Add throw
                // DuplicateNameException.
                dt.Columns.Add(dt5[j]["FIELDTYPE"].ToString(), typeof(string));
                dt.Rows[0][dt5[j]["FIELDTYPE"].ToString()] = dt5[j]["VALUE"];
            }

            dt5 = dtHeader.Select("DESC='HEADER2'");
            for (int j = 0; j < dt5.Length; j++)
            {
                if (j == 0)
                    dt2.Rows.Add();
                dt2.Columns.Add(dt5[j]["FIELDTYPE"].ToString(), typeof(string));
                dt2.Rows[0][dt5[j]["FIELDTYPE"].ToString()] = dt5[j]["VALUE"];
            }

            dt5 = dtHeader.Select("DESC='HEADER3'");
            for (int j = 0; j < dt5.Length; j++)
            {
                if (j == 0)
                    dt3.Rows.Add();

                // Before the fourth and fifth HEADER3 entries (j = 3 and 4), extra columns H4 and
                // H5 are inserted, both holding the same Parameter value. With six HEADER3 entries
                // the column order is F0, F1, F2, H4, F3, H5, F4, F5.
                if (j == 3 || j == 4)
                {
                    dt3.Columns.Add("H" + (j+1).ToString(), typeof(string));
                    dt3.Rows[0]["H" + (j+1).ToString()] = dt6.Rows[0]["Parameter"];
                }

                dt3.Columns.Add(dt5[j]["FIELDTYPE"].ToString(), typeof(string));
                dt3.Rows[0][dt5[j]["FIELDTYPE"].ToString()] = dt5[j]["VALUE"];
            }

            ds.Tables.Add(dt);
            ds.Tables.Add(dt2);
            ds.Tables.Add(dt3);    
        }
        /// <summary>
        /// Replaces each CPFEMP row with a CPFEE row carrying only the employee amount and a CPFER
        /// row carrying only the employer amount. Extra columns are copied depending on GLObj.CODE,
        /// so the table must contain those columns for the code in use, or the assignments throw.
        /// </summary>
        private void Split_CPFEMP(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            // Select returns a fixed array, so adding and removing rows inside the loop below does
            // not change which rows are visited. This also picks up S- and B-cycle CPFEMP rows
            // that the cycle-specific splits have not already removed.
            DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = 'CPFEMP'");
            // These are the rows produced by Split_VOLCPF, so that split has to run first for
            // voluntary amounts to be folded in. Only the first match of each with the same
            // EMPCODE as the CPFEMP row is used.
            DataRow[] dtCpfEE = dtTemp2.Select("PAYCODE = 'VOLEECPF'");
            DataRow[] dtCpfER = dtTemp2.Select("PAYCODE = 'VOLERCPF'");

            if (dtCpfEmp.Length > 0)
            {
                foreach (DataRow dr in dtCpfEmp)
                {
                    // NewRow only creates a detached row; the row joins the table at Rows.Add, and
                    // only if it passes the filters below.
                    DataRow dr_new = dtTemp2.NewRow();
                    dr_new["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new["PAYCODE"] = "CPFEE";

                    // Voluntary employee CPF is added to the employee amount. For example, AMT_EE
                    // 500 plus a matching VOLEECPF row of 100 gives a CPFEE row of 600. When a
                    // match exists, the source AMT_EE must parse as a decimal.
                    DataRow volEE = dtCpfEE.FirstOrDefault(v => v["EMPCODE"].ToString().Trim() == dr["EMPCODE"].ToString().Trim());
                    if (volEE != null && !(volEE["AMT_EE"] is DBNull))
                        dr_new["AMT_EE"] = decimal.Parse(dr["AMT_EE"].ToString()) + decimal.Parse(volEE["AMT_EE"].ToString());
                    else
                        dr_new["AMT_EE"] = dr["AMT_EE"];

                    // Each split row carries its amount on one side only, with the other side set
                    // to zero.
                    dr_new["AMT_ER"] = 0;
                    dr_new["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    // The columns copied depend on the GL code. Codes outside these checks get
                    // only the common columns.
                    if (GLObj.CODE == "GARVILIO" || GLObj.CODE == "BS")
                        dr_new["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr_new["COMPANY"] = dr["COMPANY"].ToString().Trim();
                        dr_new["PAYCODE_DESC"] = "EMPLOYEE CPF";
                        dr_new["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();
                        dr_new["Period"] = dr["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND" || GLObj.CODE == "DRANOZO")
                        dr_new["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();

                    if (GLObj.CODE == "WELRINEX")
                    {
                        dr_new["PERIOD"] = dr["PERIOD"].ToString().Trim();
                        dr_new["NO"] = dr["NO"].ToString().Trim();
                        dr_new["INDICATOR"] = dr["INDICATOR"].ToString().Trim();
                        dr_new["QUERY"] = dr["QUERY"].ToString().Trim();
                    }

                    if (GLObj.CODE == "BRH")
                    {
                        dr_new["COMPANY"] = dr["COMPANY"].ToString().Trim();
                        dr_new["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim();
                        dr_new["REPORT_SECTION"] = dr["REPORT_SECTION"].ToString().Trim();
                        dr_new["REPORT_SECTION_ORDER"] = dr["REPORT_SECTION_ORDER"].ToString().Trim();
                    }

                    if (isIncludeContractCurrency == true)
                        dr_new["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();
                                                
                    // For the BRH code, a row whose amount prints as "0" is not added. The check
                    // compares text, so it depends on how the amount is formatted.
                    if (GLObj.CODE == "BRH" && dr_new["AMT_EE"].ToString().Trim() == "0") { }
                    else { dtTemp2.Rows.Add(dr_new); }


                    // The employer row is built from the same source row, independently of whether
                    // the employee row was added.
                    DataRow dr_new_er = dtTemp2.NewRow();
                    dr_new_er["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new_er["PAYCODE"] = "CPFER";
                    dr_new_er["AMT_EE"] = 0;

                    // A matching VOLERCPF amount is subtracted from the employer side, while the
                    // employee side above adds its voluntary amount. For example, AMT_ER 700 with
                    // a VOLERCPF of 50 gives a CPFER row of 650. The VOLEECPF and VOLERCPF rows
                    // themselves remain in the table.
                    DataRow volER = dtCpfER.FirstOrDefault(v => v["EMPCODE"].ToString().Trim() == dr["EMPCODE"].ToString().Trim());
                    if (volER != null && !(volER["AMT_ER"] is DBNull))
                        dr_new_er["AMT_ER"] = decimal.Parse(dr["AMT_ER"].ToString()) - decimal.Parse(volER["AMT_ER"].ToString());
                    else
                        dr_new_er["AMT_ER"] = dr["AMT_ER"];

                    dr_new_er["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new_er["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new_er["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new_er["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    if (GLObj.CODE == "GARVILIO" || GLObj.CODE == "BS")
                        dr_new_er["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr_new_er["COMPANY"] = dr["COMPANY"].ToString().Trim();
                        dr_new_er["PAYCODE_DESC"] = "EMPLOYER CPF";
                        dr_new_er["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();
                        dr_new_er["Period"] = dr["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "BRH")
                    {
                        dr_new_er["COMPANY"] = dr["COMPANY"].ToString().Trim();
                        dr_new_er["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim();
                        dr_new_er["REPORT_SECTION"] = dr["REPORT_SECTION"].ToString().Trim();
                        dr_new_er["REPORT_SECTION_ORDER"] = dr["REPORT_SECTION_ORDER"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND" || GLObj.CODE == "DRANOZO")
                        dr_new_er["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();

                    if (GLObj.CODE == "WELRINEX")
                    {
                        dr_new_er["PERIOD"] = dr["PERIOD"].ToString().Trim();
                        dr_new_er["NO"] = dr["NO"].ToString().Trim();
                        dr_new_er["INDICATOR"] = dr["INDICATOR"].ToString().Trim();
                        dr_new_er["QUERY"] = dr["QUERY"].ToString().Trim();
                    }

                    if (isIncludeContractCurrency == true)
                        dr_new_er["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();

                    // Under SDIC, and under UCT with a PAYROLL report type, the CPFER row is never
                    // added. The source row is still removed below, so the employer amount leaves
                    // the table for those codes.
                    if (GLObj.CODE == "BRH" && dr_new_er["AMT_ER"].ToString().Trim() == "0") { }
                    else 
                    {
                        if (GLObj.CODE == "SDIC") //Do not move the splited CPFER entry into GL
                        { }
                        else if (GLObj.CODE == "UCT" && GLObj.CustomGLReportType == "PAYROLL") //Do not move the splited CPFER entry into GL
                        { }
                        else
                        {
                            dtTemp2.Rows.Add(dr_new_er);
                        }
                    }

                    // The source row is removed whichever new rows were added, so CPFEMP never
                    // survives this method.
                    dtTemp2.Rows.Remove(dr);
                    // Resets all row states to Unchanged, so added and removed rows no longer show
                    // as pending changes.
                    dtTemp2.AcceptChanges();
                }
            }
        }
        /// <summary>
        /// Splits S-cycle CPFEMP rows into AWSCPFEE and AWSCPFER rows and removes each source row.
        /// Split_SPECPFEMP selects exactly the same rows, so whichever of the two runs first
        /// consumes them and the other finds nothing.
        /// </summary>
        private void Split_AWSCPFEMP(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            // The filter names CYCLE directly, so the table must have that column even though the
            // copy below checks for it.
            DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = 'CPFEMP' AND CYCLE='S'");

            if (dtCpfEmp.Length > 0)
            {
                foreach (DataRow dr in dtCpfEmp)
                {
                    DataRow dr_new = dtTemp2.NewRow();
                    dr_new["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new["PAYCODE"] = "AWSCPFEE";
                    dr_new["AMT_EE"] = dr["AMT_EE"];
                    dr_new["AMT_ER"] = 0;
                    dr_new["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    // Unlike Split_CPFEMP, no COMPANY, cost-centre or currency columns are copied
                    // here.
                    dtTemp2.Rows.Add(dr_new);

                    DataRow dr_new_er = dtTemp2.NewRow();
                    dr_new_er["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new_er["PAYCODE"] = "AWSCPFER";
                    dr_new_er["AMT_EE"] = 0;
                    dr_new_er["AMT_ER"] = dr["AMT_ER"];
                    dr_new_er["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new_er["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new_er["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new_er["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr_new_er);

                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }
        /// <summary>
        /// For each non-bonus &amp;ANL row with a positive AMT_EE, works out employee and employer
        /// CPF on that amount. It adds &amp;ANLCPFEE and &amp;ANLCPFER rows and adjusts the CPFEE
        /// and CPFER rows of the same employee and cycle. Split_CPFEMP must already have run, or no
        /// CPFEE/CPFER rows exist and nothing is generated. The &amp;ANL row itself is kept.
        /// </summary>
        private void Generate_ANLCPF(ref DataTable dtTemp2, GL GLObj, Period period, bool isIncludeContractCurrency = false)
        {
            DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = '&ANL' and AMT_EE > 0 and CYCLE<>'B' ");

            foreach (DataRow dr in dtCpfEmp)
            {
                // Only the first matching CPFEE row is adjusted. When none matches, no &ANLCPFEE
                // row is produced.
                DataRow[] dtCpfEE = dtTemp2.Select("PAYCODE = 'CPFEE'  and CYCLE ='" + dr["CYCLE"].ToString().Trim() + "' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (dtCpfEE.Length > 0)
                {
                    // The returned rate is divided by 100, so it is used as a fraction.
                    decimal CPFEMPEE_PERCENT2 = CPFEMPEE_PERCENT(dr["EMPCODE"].ToString().Trim(), period) / 100;
                    // Rounds to two decimals, away from zero. For example, 333.33 at 17% gives
                    // 56.6661, which becomes 56.67, and 1000.00 at 20% gives 200.00.
                    decimal ANLCPFEE_AMOUNT = Math.Round(Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFEMPEE_PERCENT2, 2, MidpointRounding.AwayFromZero);

                    DataRow dr_ANLCPFEE = dtTemp2.NewRow();
                    dr_ANLCPFEE["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_ANLCPFEE["PAYCODE"] = "&ANLCPFEE";
                    dr_ANLCPFEE["AMT_EE"] = ANLCPFEE_AMOUNT;
                    dr_ANLCPFEE["AMT_ER"] = 0;
                    dr_ANLCPFEE["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_ANLCPFEE["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_ANLCPFEE["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_ANLCPFEE["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr_ANLCPFEE);

                    // The employee share is added to the CPFEE row, so that row then includes the
                    // generated &ANLCPFEE amount as well.
                    dtCpfEE[0]["AMT_EE"] = Convert.ToDecimal(dtCpfEE[0]["AMT_EE"].ToString().Trim()) + ANLCPFEE_AMOUNT;
                }

                // This is a separate lookup, so an employer row is produced even when no CPFEE row
                // matched above.
                DataRow[] dtCpfER = dtTemp2.Select("PAYCODE = 'CPFER' and CYCLE ='" + dr["CYCLE"].ToString().Trim() + "' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (dtCpfER.Length > 0)
                {
                    decimal CPFEMPER_PERCENT2 = CPFEMPER_PERCENT(dr["EMPCODE"].ToString().Trim(), period) / 100;
                    // The employer share is also taken from the &ANL row's AMT_EE, not its AMT_ER,
                    // using the employer rate.
                    decimal ANLCPFER_AMOUNT = Math.Round(Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFEMPER_PERCENT2, 2, MidpointRounding.AwayFromZero);

                    DataRow dr_ANLCPFER = dtTemp2.NewRow();
                    dr_ANLCPFER["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_ANLCPFER["PAYCODE"] = "&ANLCPFER";
                    dr_ANLCPFER["AMT_EE"] = 0;
                    dr_ANLCPFER["AMT_ER"] = ANLCPFER_AMOUNT;
                    dr_ANLCPFER["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_ANLCPFER["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_ANLCPFER["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_ANLCPFER["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr_ANLCPFER);

                    // The employer share is taken out of the CPFER row. For example, a CPFER of
                    // 650 with a share of 85.00 becomes 565.00.
                    dtCpfER[0]["AMT_ER"] = Convert.ToDecimal(dtCpfER[0]["AMT_ER"].ToString().Trim()) - ANLCPFER_AMOUNT;
                }

                // Commits the generated rows and the adjusted amounts for this employee before the
                // next &ANL row is handled.
                dtTemp2.AcceptChanges();
            }
        }
        /// <summary>
        /// Works like Generate_ANLCPF, but for B-cycle &amp;ANL rows, adjusting the BONUCPFEE and
        /// BONUCPFER rows that Split_BONUCPFEMP creates, so that method must run first. The
        /// generated rows still use the &amp;ANLCPFEE and &amp;ANLCPFER pay codes.
        /// </summary>
        private void Generate_ANLBONUCPF(ref DataTable dtTemp2, GL GLObj, Period period, bool isIncludeContractCurrency = false)
        {
            DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = '&ANL' and AMT_EE > 0 and CYCLE='B' ");

            foreach (DataRow dr in dtCpfEmp)
            {
                // The match is by employee only, with no cycle condition. Only the first BONUCPFEE
                // row for that employee is adjusted.
                DataRow[] dtCpfEE = dtTemp2.Select("PAYCODE = 'BONUCPFEE' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (dtCpfEE.Length > 0)
                {
                    decimal CPFEMPEE_PERCENT2 = CPFEMPEE_PERCENT(dr["EMPCODE"].ToString().Trim(), period) / 100;
                    decimal ANLCPFEE_AMOUNT = Math.Round(Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFEMPEE_PERCENT2, 2, MidpointRounding.AwayFromZero);

                    DataRow dr_ANLCPFEE = dtTemp2.NewRow();
                    dr_ANLCPFEE["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_ANLCPFEE["PAYCODE"] = "&ANLCPFEE";
                    dr_ANLCPFEE["AMT_EE"] = ANLCPFEE_AMOUNT;
                    dr_ANLCPFEE["AMT_ER"] = 0;
                    dr_ANLCPFEE["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_ANLCPFEE["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_ANLCPFEE["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_ANLCPFEE["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr_ANLCPFEE);

                    dtCpfEE[0]["AMT_EE"] = Convert.ToDecimal(dtCpfEE[0]["AMT_EE"].ToString().Trim()) + ANLCPFEE_AMOUNT;
                }

                // As with the employee side, the employer share is computed from the &ANL row's
                // AMT_EE.
                DataRow[] dtCpfER = dtTemp2.Select("PAYCODE = 'BONUCPFER' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (dtCpfER.Length > 0)
                {
                    decimal CPFEMPER_PERCENT2 = CPFEMPER_PERCENT(dr["EMPCODE"].ToString().Trim(), period) / 100;
                    decimal ANLCPFER_AMOUNT = Math.Round(Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFEMPER_PERCENT2, 2, MidpointRounding.AwayFromZero);

                    DataRow dr_ANLCPFER = dtTemp2.NewRow();
                    dr_ANLCPFER["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_ANLCPFER["PAYCODE"] = "&ANLCPFER";
                    dr_ANLCPFER["AMT_EE"] = 0;
                    dr_ANLCPFER["AMT_ER"] = ANLCPFER_AMOUNT;
                    dr_ANLCPFER["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_ANLCPFER["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_ANLCPFER["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_ANLCPFER["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr_ANLCPFER);

                    // Subtracts the employer share from the first matching BONUCPFER row, in the
                    // same way Generate_ANLCPF adjusts CPFER.
                    dtCpfER[0]["AMT_ER"] = Convert.ToDecimal(dtCpfER[0]["AMT_ER"].ToString().Trim()) - ANLCPFER_AMOUNT;
                }

                dtTemp2.AcceptChanges();
            }
        }
        /// <summary>
        /// Splits B-cycle CPFEMP rows into BONUCPFEE and BONUCPFER rows and removes each source
        /// row. It must run before Split_CPFEMP, which would otherwise consume these rows as plain
        /// CPFEE/CPFER.
        /// </summary>
        private void Split_BONUCPFEMP(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            // Only CPFEMP rows whose CYCLE is B are handled here.
            DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = 'CPFEMP' AND CYCLE='B'");

            if (dtCpfEmp.Length > 0)
            {
                foreach (DataRow dr in dtCpfEmp)
                {
                    DataRow dr_new = dtTemp2.NewRow();
                    dr_new["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new["PAYCODE"] = "BONUCPFEE";
                    dr_new["AMT_EE"] = dr["AMT_EE"];
                    dr_new["AMT_ER"] = 0;
                    dr_new["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr_new);

                    DataRow dr_new_er = dtTemp2.NewRow();
                    dr_new_er["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new_er["PAYCODE"] = "BONUCPFER";
                    dr_new_er["AMT_EE"] = 0;
                    dr_new_er["AMT_ER"] = dr["AMT_ER"];
                    dr_new_er["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new_er["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new_er["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new_er["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(dr_new_er);

                    // Removing the source row means Split_CPFEMP later finds no B-cycle CPFEMP row
                    // to split again.
                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }
        /// <summary>
        /// For each pay code listed in Split_CPFER_List, carves an employer CPF portion out of the
        /// matching CPFER row into a new row whose pay code is that code plus "CPFER". The carved
        /// amount is capped by the employee's remaining AW in dtYTDEMPLMain. Source rows are kept.
        /// Because the AW balance is reduced in place and passed by ref, the caller sees the
        /// reduction.
        /// </summary>
        private void Split_AWSCPFER(ref DataTable dtTemp2, GL GLObj, ref DataTable dtYTDEMPLMain, Period period, bool isIncludeContractCurrency = false)
        {

            // The list order matters. Each pay code uses up AW that is then no longer available to
            // later codes for the same employee and cycle.
            foreach (string s in Split_CPFER_List)
            {
                DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = '" + s.ToString().Trim() + "'");

                if (dtCpfEmp.Length > 0)
                {
                    foreach (DataRow dr in dtCpfEmp)
                    {
                        // Needs the CPFER row that Split_CPFEMP produces for the same cycle and
                        // employee. Without it, the row is skipped.
                        DataRow[] dtCpfER = dtTemp2.Select("PAYCODE = 'CPFER' AND CYCLE = '" + dr["CYCLE"].ToString().Trim() + "' AND EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");

                        if (dtCpfER.Length > 0)
                        {

                            // Year-to-date rows are matched on EMP_CODE, not EMPCODE. Only the
                            // first match is read and updated.
                            DataRow[] drYTDAW = dtYTDEMPLMain.Select("CYCLE = '" + dr["CYCLE"].ToString().Trim() + "' AND EMP_CODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                            if (drYTDAW.Length > 0)
                            {
                                // Takes the smaller of the remaining AW and the row's AMT_EE. For
                                // example, AW 500 and AMT_EE 800 give a cap of 500.
                                decimal AW_CAP = decimal.Parse(drYTDAW[0]["AW"].ToString().Trim()) < decimal.Parse(dr["AMT_EE"].ToString().Trim()) ? decimal.Parse(drYTDAW[0]["AW"].ToString().Trim()) : decimal.Parse(dr["AMT_EE"].ToString().Trim());
                                // Rounded up to a whole unit with Math.Ceiling, unlike the
                                // two-decimal rounding in the Generate methods. For example, a cap
                                // of 333 at 17% gives 56.61, which becomes 57.
                                decimal AWSCPFER_AMOUNT = Math.Ceiling(AW_CAP * CPFEMPER_PERCENT(dr["EMPCODE"].ToString().Trim(), period) / 100);
                                // A zero AW balance gives a zero amount, so nothing is carved and
                                // no AW is consumed.
                                if (AWSCPFER_AMOUNT > 0)
                                {
                                    // The full cap is consumed from AW, not the rounded CPF
                                    // amount. For example, AW 500 with a cap of 500 leaves 0 for
                                    // later pay codes.
                                    drYTDAW[0]["AW"] = decimal.Parse(drYTDAW[0]["AW"].ToString().Trim()) - AW_CAP;
                                    drYTDAW[0].AcceptChanges();

                                    // The carved amount leaves the CPFER row and moves into the
                                    // new row, so the employer total across both rows stays the
                                    // same.
                                    dtCpfER[0]["AMT_ER"] = decimal.Parse(dtCpfER[0]["AMT_ER"].ToString().Trim()) - AWSCPFER_AMOUNT;
                                    dtCpfER[0].AcceptChanges();

                                    DataRow dr_new = dtTemp2.NewRow();
                                    dr_new["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                                    // The pay code is the source pay code with "CPFER" appended.
                                    dr_new["PAYCODE"] = s.ToString().Trim() + "CPFER";
                                    dr_new["AMT_EE"] = 0;
                                    dr_new["AMT_ER"] = AWSCPFER_AMOUNT;
                                    dr_new["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                                    dr_new["SELECT"] = dr["SELECT"].ToString().Trim();
                                    if (dtTemp2.Columns.Contains("CATEGORY"))
                                        dr_new["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                                    if (dtTemp2.Columns.Contains("CYCLE"))
                                        dr_new["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                    dtTemp2.Rows.Add(dr_new);
                                    dtTemp2.AcceptChanges();

                                }
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Splits S-cycle CPFEMP rows into SPECPFEE and SPECPFER rows and removes the sources. It
        /// competes with Split_AWSCPFEMP for the same rows, so only one of the two produces
        /// anything in a given run.
        /// </summary>
        private void Split_SPECPFEMP(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            // The filter is the same as in Split_AWSCPFEMP, so CYCLE must exist in the table.
            DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = 'CPFEMP' AND CYCLE='S'");

            if (dtCpfEmp.Length > 0)
            {
                foreach (DataRow dr in dtCpfEmp)
                {
                    DataRow dr_new = dtTemp2.NewRow();
                    dr_new["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new["PAYCODE"] = "SPECPFEE";
                    dr_new["AMT_EE"] = dr["AMT_EE"];
                    dr_new["AMT_ER"] = 0;
                    dr_new["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new["SELECT"] = dr["SELECT"].ToString().Trim();

                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new["CYCLE"] = dr["CYCLE"].ToString().Trim();

                    dtTemp2.Rows.Add(dr_new);

                    DataRow dr_new_er = dtTemp2.NewRow();
                    dr_new_er["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new_er["PAYCODE"] = "SPECPFER";
                    dr_new_er["AMT_EE"] = 0;
                    dr_new_er["AMT_ER"] = dr["AMT_ER"];
                    dr_new_er["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new_er["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new_er["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new_er["CYCLE"] = dr["CYCLE"].ToString().Trim();

                    dtTemp2.Rows.Add(dr_new_er);

                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Replaces each B-cycle SDF row with a BONUSDF row that carries only the employer amount.
        /// </summary>
        private void Split_BONUSDF(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            DataRow[] dtCpfEmp = dtTemp2.Select("PAYCODE = 'SDF' AND CYCLE='B'");

            if (dtCpfEmp.Length > 0)
            {
                foreach (DataRow dr in dtCpfEmp)
                {
                    DataRow dr_new = dtTemp2.NewRow();
                    dr_new["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new["PAYCODE"] = "BONUSDF";
                    // The employee side is set to zero, so any AMT_EE on the source SDF row does
                    // not carry over to the new row.
                    dr_new["AMT_EE"] = 0;
                    dr_new["AMT_ER"] = dr["AMT_ER"];
                    dr_new["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new["SELECT"] = dr["SELECT"].ToString().Trim();

                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new["CYCLE"] = dr["CYCLE"].ToString().Trim();

                    dtTemp2.Rows.Add(dr_new);
                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Splits each VOLCPF row into a VOLEECPF row holding the employee amount and a VOLERCPF
        /// row holding the employer amount, then removes the source. Split_CPFEMP later reads these
        /// rows by employee code.
        /// </summary>
        private void Split_VOLCPF(ref DataTable dtTemp2, GL GLObj, bool isIncludeContractCurrency = false)
        {
            // Select returns an empty array rather than null when nothing matches, so the length
            // test decides whether the loop runs.
            DataRow[] dtVolCpf = dtTemp2.Select("PAYCODE = 'VOLCPF'");

            if (dtVolCpf != null && dtVolCpf.Length > 0)
            {
                foreach (DataRow dr in dtVolCpf)
                {
                    DataRow dr_new = dtTemp2.NewRow();
                    dr_new["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new["PAYCODE"] = "VOLEECPF";
                    dr_new["AMT_EE"] = dr["AMT_EE"];
                    dr_new["AMT_ER"] = 0;
                    dr_new["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    // The copied columns follow the same GL-code rules as Split_CPFEMP, except
                    // that the BRH and WELRINEX columns are not copied here.
                    if (GLObj.CODE == "GARVILIO" || GLObj.CODE == "BS")
                        dr_new["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr_new["COMPANY"] = dr["COMPANY"].ToString().Trim();
                        dr_new["PAYCODE_DESC"] = "EMPLOYEE CPF";
                        dr_new["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();
                        dr_new["Period"] = dr["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND" || GLObj.CODE == "DRANOZO")
                        dr_new["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();

                    if (isIncludeContractCurrency == true)
                        dr_new["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();

                    // Unlike Split_CPFEMP, the rows are added without any check on a zero amount.
                    dtTemp2.Rows.Add(dr_new);

                    DataRow dr_new_er = dtTemp2.NewRow();
                    dr_new_er["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    dr_new_er["PAYCODE"] = "VOLERCPF";
                    dr_new_er["AMT_EE"] = 0;
                    dr_new_er["AMT_ER"] = dr["AMT_ER"];
                    dr_new_er["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    dr_new_er["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        dr_new_er["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        dr_new_er["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    if (GLObj.CODE == "GARVILIO" || GLObj.CODE == "BS")
                        dr_new_er["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (GLObj.CODE == "STAD")
                    {
                        dr_new_er["COMPANY"] = dr["COMPANY"].ToString().Trim();
                        dr_new_er["PAYCODE_DESC"] = "EMPLOYER CPF";
                        dr_new_er["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();
                        dr_new_er["Period"] = dr["Period"].ToString().Trim();
                    }
                    if (GLObj.CODE == "COND" || GLObj.CODE == "DRANOZO")
                        dr_new_er["COST_CENTRE_DESC"] = dr["COST_CENTRE_DESC"].ToString().Trim();
                    if (isIncludeContractCurrency == true)
                        dr_new_er["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();

                    dtTemp2.Rows.Add(dr_new_er);
                    // The source VOLCPF row is removed. Only the two split rows stay in the table
                    // for Split_CPFEMP to match against.
                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }

       
    }
}
