/*
 * Builds the per-period data behind a pay-history report: employee counts, four CPF paycode rows
 * and MSO totals. Two methods run SQL against the payroll history tables and load the results into
 * the class-level tables dtEmployeeCount and dtMSOANDMSOADD. FillOWAWCPFEMPEEER folds rows from
 * dtOWAWCPFEMPEEER into a report table as one row per group and paycode, so that table must be
 * filled, ordered by group, before it runs. Each query names its period column AMOUNT plus the
 * month read from characters 5 and 6 of PERIOD, and those names are used as report column names.
 * Query failures do not throw here; they set ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Data;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Util = Lorrerex.DataUtil.Dot;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        #region Class Only Methods

        /// <summary>
        /// Counts the distinct employees per period and group who have a nonzero employee amount on
        /// at least one listed paycode, and loads the result into dtEmployeeCount. The optional
        /// sqlTempEmp text goes ahead of the SELECT in the same batch, after a line break, so
        /// whatever it defines runs before the count. For a Printby value other than Y, D, C or E,
        /// no SELECT is added and only that prefix, possibly empty, is sent.
        /// </summary>
        private void EmployeeCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string sqlMaster = string.Empty;

            // Handle temp employee selection
            if (!string.IsNullOrEmpty(sqlTempEmp))
                sqlMaster += sqlTempEmp + "\r\n ";

            // Set grouping based on printby type
            switch (itmPayhis.Printby)
            {
                // The switch matches Printby exactly, with no trim, unlike FillOWAWCPFEMPEEER. The
                // inner DISTINCT keeps one row per employee, period and company, so an employee
                // with several qualifying paycodes in a period counts once. SQLForCount sits
                // between the inner select list and an AND, so it has to supply the FROM and an
                // open WHERE clause. For PERIOD 202403, SUBSTRING(...,5,2) gives 03, NUMERIC(2)
                // drops the leading zero, and AMOUNT becomes AMOUNT3.
                case "Y":
                    sqlMaster += @"
SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB 
FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + @"
AND P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC') AND " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" <> 0)A 
GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                    break;
                // Same count with the department code in GB.
                case "D":
                    sqlMaster += @"
SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB 
FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT " + SQLForCount + @"
AND P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC') AND " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" <> 0)A 
GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                    break;
                // Same count with the cost centre in GB.
                case "C":
                    sqlMaster += @"
SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB 
FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER " + SQLForCount + @" 
AND P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC') AND " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" <> 0)A 
GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                    break;
                // Groups by employee, period and company over a DISTINCT on those same columns, so
                // EMPCOUNT is at most 1 per row. GB is the employee code and GB2 the company. This
                // case also accepts FWL and TOTAL_CPF on the employee amount and SDF on the
                // employer amount, so an employee whose only nonzero line is SDF still counts.
                case "E":
                    sqlMaster += @"
SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 
FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + @" 
AND (( P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC','FWL','TOTAL_CPF') AND " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @" <> 0 ) OR (P_HTRX.PAYCODE IN ('SDF') AND " + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + @" <> 0)))A 
GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB,GB2, AMOUNT";
                    break;
            }

            // A false return copies DbConn.ErrMsg into ErrMsg. This method does not reset
            // dtEmployeeCount, so callers must check ErrMsg rather than the table's contents.
            if (!MultiCurrencyHelper.OpenTable(DbConn, sqlMaster, ref dtEmployeeCount))
            {
                ErrMsg = DbConn.ErrMsg;
            }
            else
            {

            }
        }

        /// <summary>
        /// Adds output rows to dt2 for four paycodes, OWCPFEMPEE, OWCPFEMPER, AWCPFEMPEE and
        /// AWCPFEMPER, using the per-period values in dtOWAWCPFEMPEEER. Each source row gives a
        /// group in GB (and GB2) and a period column name in AMOUNT. Consecutive rows with the same
        /// group update the same four output rows, so the source must be ordered by group for each
        /// group to get one set. A source row whose group has no existing row in dt2 is skipped,
        /// because new rows copy their descriptive columns from that row. Every row added gets
        /// EmployeeCount in IDSORT.
        /// </summary>
        private void FillOWAWCPFEMPEEER(ref System.Data.DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            // Condition and Condition2 are class fields, not locals; they name the dt2 columns
            // compared with GB and GB2. Condition2 is only assigned in the employee branch, which
            // is also the only branch that reads it.
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
            {
                Condition = "EMP_NO";
                Condition2 = "COMPANY";
            }
            // OldId and OldId2 hold the group of the last source row that matched. They decide
            // whether a row starts new output rows or adds to the current ones.
            string OldId = string.Empty;
            string OldId2 = string.Empty;
            DataRow[] RR;
            // i, j, k and l are the current output rows for the four paycodes. They persist across
            // loop passes, so later periods of the same group write into rows created earlier.
            DataRow i = null;
            DataRow j = null;
            DataRow k = null;
            DataRow l = null;
            for (int x = 0; x < dtOWAWCPFEMPEEER.Rows.Count; x++)
            {
                DataRow PaycodeRow = dtOWAWCPFEMPEEER.Rows[x];
                // Finds the existing dt2 rows for this group. Quotes are doubled because
                // DataTable.Select parses the filter as an expression with quoted string literals;
                // a group code a'b is written as 'a''b'.
                if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    RR = dt2.Select(Condition + "='" + PaycodeRow["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + PaycodeRow["GB2"].ToString().Trim().Replace("'", "''") + "'");
                else
                    RR = dt2.Select(Condition + "='" + PaycodeRow["GB"].ToString().Trim().Replace("'", "''") + "'");
                // On the first row OldId is set to that row's own group, so the group-change tests
                // below need the x == 0 term to create the first set of rows.
                if (x == 0)
                {
                    OldId = PaycodeRow["GB"].ToString().Trim();
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        OldId2 = PaycodeRow["GB2"].ToString().Trim();
                }
                // With no dt2 row for this group, nothing is written for this source row in any of
                // the four blocks.
                if (RR.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        // A new group, or the first row, starts a new OWCPFEMPEE row. Otherwise
                        // the value goes into the row created earlier for this group.
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim() || OldId2 != PaycodeRow["GB2"].ToString().Trim())
                        {
                            i = dt2.NewRow();
                            // Copies each column from the first matching row except per-period
                            // columns. A column is treated as per-period when its name equals
                            // AMOUNT followed by its index minus 4: a column AMOUNT1 at index 5 is
                            // skipped, so the template's period values are not carried over.
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    i[hh] = RR[0][hh];
                                }
                            }
                            // The source AMOUNT field holds a column name such as AMOUNT3, so this
                            // writes the value into that period's column of the new row.
                            i[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPEE"];
                            i["PAYCODE"] = "OWCPFEMPEE";
                            i["PAYCODE_SORT"] = "OWCPFEMPEE";
                            i["IDSORT"] = EmployeeCount;
                            // TAMOUNT is this output row's running total across periods.
                            // decimal.Parse works on the text form, so each amount must be text
                            // that parses as a decimal, or the call throws.
                            i["TAMOUNT"] = decimal.Parse(PaycodeRow["OWCPFEMPEE"].ToString());
                            dt2.Rows.Add(i);

                        }
                        else
                        {
                            // Same group as the previous row: the period cell is set, overwriting
                            // it if the same period repeats, and the value is added to TAMOUNT.
                            // Example: AMOUNT1 = 100 and then AMOUNT2 = 50 for one employee and
                            // company give one row with those two cells and TAMOUNT 150.
                            i[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPEE"];
                            i["TAMOUNT"] = decimal.Parse(i["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["OWCPFEMPEE"].ToString());
                        }
                    }
                    else
                    {
                        // The non-employee groupings compare GB alone. Two source rows with the
                        // same GB but a different GB2 therefore fall into the same output rows.
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim())
                        {
                            i = dt2.NewRow();
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    i[hh] = RR[0][hh];
                                }
                            }
                            i[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPEE"];
                            i["PAYCODE"] = "OWCPFEMPEE";
                            i["PAYCODE_SORT"] = "OWCPFEMPEE";
                            i["IDSORT"] = EmployeeCount;
                            i["TAMOUNT"] = decimal.Parse(PaycodeRow["OWCPFEMPEE"].ToString());
                            dt2.Rows.Add(i);

                        }
                        else
                        {
                            i[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPEE"];
                            i["TAMOUNT"] = decimal.Parse(i["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["OWCPFEMPEE"].ToString());
                        }
                    }
                }

                // Same pattern for OWCPFEMPER into row j. OldId is not updated until the end of
                // the pass, so all four blocks see the same group-change result.
                if (RR.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim() || OldId2 != PaycodeRow["GB2"].ToString().Trim())
                        {
                            j = dt2.NewRow();
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    j[hh] = RR[0][hh];
                                }
                            }
                            j[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPER"];
                            j["PAYCODE"] = "OWCPFEMPER";
                            j["PAYCODE_SORT"] = "OWCPFEMPER";
                            j["IDSORT"] = EmployeeCount;
                            j["TAMOUNT"] = decimal.Parse(PaycodeRow["OWCPFEMPER"].ToString());
                            dt2.Rows.Add(j);

                        }
                        else
                        {
                            j[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPER"];
                            j["TAMOUNT"] = decimal.Parse(j["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["OWCPFEMPER"].ToString());
                        }
                    }
                    else
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim())
                        {
                            j = dt2.NewRow();
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    j[hh] = RR[0][hh];
                                }
                            }
                            j[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPER"];
                            j["PAYCODE"] = "OWCPFEMPER";
                            j["PAYCODE_SORT"] = "OWCPFEMPER";
                            j["IDSORT"] = EmployeeCount;
                            j["TAMOUNT"] = decimal.Parse(PaycodeRow["OWCPFEMPER"].ToString());
                            dt2.Rows.Add(j);

                        }
                        else
                        {
                            j[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["OWCPFEMPER"];
                            j["TAMOUNT"] = decimal.Parse(j["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["OWCPFEMPER"].ToString());
                        }
                    }
                }

                // Same pattern for AWCPFEMPEE into row k.
                if (RR.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim() || OldId2 != PaycodeRow["GB2"].ToString().Trim())
                        {
                            k = dt2.NewRow();
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    k[hh] = RR[0][hh];
                                }
                            }
                            k[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPEE"];
                            k["PAYCODE"] = "AWCPFEMPEE";
                            k["PAYCODE_SORT"] = "AWCPFEMPEE";
                            k["IDSORT"] = EmployeeCount;
                            k["TAMOUNT"] = decimal.Parse(PaycodeRow["AWCPFEMPEE"].ToString());
                            dt2.Rows.Add(k);

                        }
                        else
                        {
                            k[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPEE"];
                            k["TAMOUNT"] = decimal.Parse(k["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["AWCPFEMPEE"].ToString());
                        }
                    }
                    else
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim())
                        {
                            k = dt2.NewRow();
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    k[hh] = RR[0][hh];
                                }
                            }
                            k[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPEE"];
                            k["PAYCODE"] = "AWCPFEMPEE";
                            k["PAYCODE_SORT"] = "AWCPFEMPEE";
                            k["IDSORT"] = EmployeeCount;
                            k["TAMOUNT"] = decimal.Parse(PaycodeRow["AWCPFEMPEE"].ToString());
                            dt2.Rows.Add(k);

                        }
                        else
                        {
                            k[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPEE"];
                            k["TAMOUNT"] = decimal.Parse(k["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["AWCPFEMPEE"].ToString());
                        }
                    }
                }
                // The lookup runs again here, so RR now also includes the rows the blocks above
                // just added. A group that matched before still matches.
                if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    RR = dt2.Select(Condition + "='" + PaycodeRow["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + PaycodeRow["GB2"].ToString().Trim().Replace("'", "''") + "'");
                else
                    RR = dt2.Select(Condition + "='" + PaycodeRow["GB"].ToString().Trim().Replace("'", "''") + "'");
                // Same pattern for AWCPFEMPER into row l.
                if (RR.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim() || OldId2 != PaycodeRow["GB2"].ToString().Trim())
                        {
                            l = dt2.NewRow();
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    l[hh] = RR[0][hh];
                                }
                            }
                            l[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPER"];
                            l["PAYCODE"] = "AWCPFEMPER";
                            l["PAYCODE_SORT"] = "AWCPFEMPER";
                            l["IDSORT"] = EmployeeCount;
                            l["TAMOUNT"] = decimal.Parse(PaycodeRow["AWCPFEMPER"].ToString());
                            dt2.Rows.Add(l);

                        }
                        else
                        {
                            l[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPER"];
                            l["TAMOUNT"] = decimal.Parse(l["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["AWCPFEMPER"].ToString());
                        }
                    }
                    else
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim())
                        {
                            l = dt2.NewRow();
                            for (int hh = 0; hh < dt2.Columns.Count; hh++)
                            {
                                if (dt2.Columns[hh].ColumnName != "AMOUNT" + (hh - 4).ToString())
                                {
                                    l[hh] = RR[0][hh];
                                }
                            }
                            l[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPER"];
                            l["PAYCODE"] = "AWCPFEMPER";
                            l["PAYCODE_SORT"] = "AWCPFEMPER";
                            l["IDSORT"] = EmployeeCount;
                            l["TAMOUNT"] = decimal.Parse(PaycodeRow["AWCPFEMPER"].ToString());
                            dt2.Rows.Add(l);

                        }
                        else
                        {
                            l[PaycodeRow["AMOUNT"].ToString()] = PaycodeRow["AWCPFEMPER"];
                            l["TAMOUNT"] = decimal.Parse(l["TAMOUNT"].ToString()) + decimal.Parse(PaycodeRow["AWCPFEMPER"].ToString());
                        }
                    }
                }

                // The group is recorded only after all four paycodes are handled. A source row
                // whose group has no match in dt2 leaves OldId unchanged.
                if (RR.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim() || OldId2 != PaycodeRow["GB2"].ToString().Trim())
                        {
                            OldId = PaycodeRow["GB"].ToString().Trim();

                            OldId2 = PaycodeRow["GB2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (x == 0 || OldId != PaycodeRow["GB"].ToString().Trim())
                        {
                            OldId = PaycodeRow["GB"].ToString().Trim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums the MSO and MSOADD values from YTDEMPL per period and group, and loads them into
        /// dtMSOANDMSOADD in the same GB, GB2 and AMOUNT shape. Each YTDEMPL row is joined to
        /// P_HTRX on employee, period and cycle and kept only for the BASIC paycode. The period
        /// range, the cycle list, the session token's XQuery and ReportEngine.UQuery add further
        /// filters. It reads HttpContext.Current.Session, so it needs a current web request with a
        /// session.
        /// </summary>
        private void MSOANDMSOADDByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string sqlMaster = string.Empty;

            // Handle temp employee selection
            if (!string.IsNullOrEmpty(sqlTempEmp))
                sqlMaster += sqlTempEmp + "\r\n ";

            // Unlike EmployeeCountByPeriod, this switch also handles DD and CD, and both build the
            // same query as E.
            switch (itmPayhis.Printby)
            {
                // Company grouping puts the company in both GB and GB2 to keep the two-key shape.
                // Rows are narrowed only by period, cycle and the shared filters, with no
                // employee, department or cost-centre list.
                case "Y":
                    string Query2 = " and P_HTRX.COMPANY= '" + EscapeSqlLiteral(itmPayhis.Company) + "' ";
                    // ReportEngine.UQuery gets a map from the two EMPLOYEE company column names to
                    // P_HTRX.COMPANY. Its text is followed directly by "and P_HTRX.PERIOD", so it
                    // must end where another condition can follow.
                    sqlMaster += @"Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", PayrollSession.IsEncrypt) + @",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", PayrollSession.IsEncrypt) + @",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COMPANY GB, P_HTRX.COMPANY GB2
from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = 
YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + @" " + ReportEngine.UQuery(new Dictionary<string, string>
                        {
                            {"EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY"}
                        }) + @"and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + @"' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itmPayhis.Cycle) + @"') 
and(MSO <> 0 or MSOADD <> 0 )
Group by  P_HTRX.COMPANY,P_HTRX.PERIOD
ORDER BY GB,GB2, AMOUNT";
                    break;
                case "DD":
                    // ReportEngine.GetEmployeeListQueryString gets the employee list and the
                    // trimmed EmpNoFrom and EmpNoTo values. Its result is placed inside IN (...)
                    // on YTDEMPL.EMP_CODE.
                    string EmployeeList_2 = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());
                    sqlMaster += @"Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", PayrollSession.IsEncrypt) + @",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", PayrollSession.IsEncrypt) + @",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2
from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = 
YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + EmployeeList_2 + @") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + @" " + ReportEngine.UQuery(new Dictionary<string, string>
                        {
                            {"EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY"}
                        }) + @"and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + @"' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itmPayhis.Cycle) + @"') 
and(MSO <> 0 or MSOADD <> 0 )
Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD
ORDER BY GB,GB2, AMOUNT";
                    break;
                case "CD":
                    string EmployeeList_2_B = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());
                    sqlMaster += @"Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", PayrollSession.IsEncrypt) + @",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", PayrollSession.IsEncrypt) + @",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2
from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = 
YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + EmployeeList_2_B + @") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + @" " + ReportEngine.UQuery(new Dictionary<string, string>
                        {
                            {"EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY"}
                        }) + @"and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + @"' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itmPayhis.Cycle) + @"') 
and(MSO <> 0 or MSOADD <> 0 )
Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD
ORDER BY GB,GB2, AMOUNT";
                    break;
                case "D":
                    // The department list is read from the PayHistory_Department session value and
                    // placed as is inside IN (...), so it must already be SQL list text. ToString
                    // throws if that session key is absent.
                    string DepartmentList = HttpContext.Current.Session["PayHistory_Department"].ToString();
                    sqlMaster += @"Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", PayrollSession.IsEncrypt) + @",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", PayrollSession.IsEncrypt) + @",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.DEPARTMENT GB, P_HTRX.COMPANY GB2
from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = 
YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.DEPARTMENT IN (" + DepartmentList + @") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + @" " + ReportEngine.UQuery(new Dictionary<string, string>
                        {
                            {"EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY"}
                        }) + @"and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + @"' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itmPayhis.Cycle) + @"') 
and(MSO <> 0 or MSOADD <> 0 )
Group by P_HTRX.DEPARTMENT, P_HTRX.COMPANY,P_HTRX.PERIOD
ORDER BY GB,GB2, AMOUNT";
                    break;
                case "C":
                    // Cost-centre grouping works the same way with the PayHistory_CostCentre
                    // session value. GB2 carries the company, so the same cost centre in two
                    // companies stays in separate rows.
                    string CostCentreList = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    sqlMaster += @"Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", PayrollSession.IsEncrypt) + @",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", PayrollSession.IsEncrypt) + @",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COSTCENTER GB, P_HTRX.COMPANY GB2
from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = 
YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.COSTCENTER IN (" + CostCentreList + @") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + @" " + ReportEngine.UQuery(new Dictionary<string, string>
                        {
                            {"EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY"}
                        }) + @"and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + @"' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itmPayhis.Cycle) + @"') 
and(MSO <> 0 or MSOADD <> 0 )
Group by P_HTRX.COSTCENTER, P_HTRX.COMPANY,P_HTRX.PERIOD
ORDER BY GB,GB2, AMOUNT";
                    break;
                case "E":
                    // Employee grouping builds the same list and query as DD and CD.
                    string EmployeeList_3 = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());
                    sqlMaster += @"Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", PayrollSession.IsEncrypt) + @",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", PayrollSession.IsEncrypt) + @",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2
from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = 
YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + EmployeeList_3 + @") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + @" " + ReportEngine.UQuery(new Dictionary<string, string>
                        {
                            {"EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY"}
                        }) + @"and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + @"' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itmPayhis.Cycle) + @"') 
and(MSO <> 0 or MSOADD <> 0 )
Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD
ORDER BY GB,GB2, AMOUNT";
                    break;
            }
            // As in EmployeeCountByPeriod, a false return copies DbConn.ErrMsg into ErrMsg and
            // this method does not reset dtMSOANDMSOADD.
            if (!MultiCurrencyHelper.OpenTable(DbConn, sqlMaster, ref dtMSOANDMSOADD))
            {
                ErrMsg = DbConn.ErrMsg;
            }
            else
            {

            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. Convert.ToString returns an empty string for a null argument instead of throwing.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
        #endregion
    }
}
