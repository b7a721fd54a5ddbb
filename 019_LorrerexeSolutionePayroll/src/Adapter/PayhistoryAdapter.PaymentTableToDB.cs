/*
 * Builds in-memory DataTables for payroll-history reports by running SQL over the payroll history
 * and turning the result rows into per-employee, per-pay-code rows with one amount column per
 * month. OpenPaymentTableToDB reads history rows and routes each one to either a main table or a
 * second table of employer, overtime, no-pay and statutory-wage lines. Each routed row goes
 * through UpdateRecord with its month number. It then sorts both tables by IDSORT, registers the
 * sorted copies in DbConn.dbDataSet, and appends department, cost centre and company descriptions.
 * NewHiredEmployeeTable and ResignedEmployeeTable count hires and terminations per department per
 * month.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Escapes a quoted list such as the cycle filter, which arrives as values separated by ','
        /// so it can sit inside IN('...'). Each value is escaped on its own so that the separators
        /// stay intact. A null list returns null, and string concatenation then treats it as empty,
        /// giving IN('').
        /// </summary>
        private static string EscapeSqlLiteralList(string value)
        {
            if (value == null)
                return null;
            // For example "M','W" splits into "M" and "W", each goes through EscapeSqlLiteral, and
            // joining them gives back "M','W" around the escaped values.
            string[] parts = value.Split(new string[] { "','" }, StringSplitOptions.None);
            return string.Join("','", Array.ConvertAll(parts, EscapeSqlLiteral));
        }

        /// <summary>
        /// Fills two tables named sTableName and sTableName2 from payroll history for the period,
        /// cycle and employee ranges in itemPayhis, and adds sorted copies of both to
        /// DbConn.dbDataSet. Rows are built as PayhisProfileItem values and written through
        /// UpdateRecord with the month taken from PERIOD. The return value comes from the second
        /// query, and a failure of the first query is recorded in ErrMsg.
        /// </summary>
        public bool OpenPaymentTableToDB(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis)
        {
            //Create table structure
          
            DataTable dtbTempDB = new DataTable(sTableName);
            dtbTempDB.Rows.Clear();
            // ID and IDSORT are integers, and the text columns hold the codes copied from each
            // history row. The twelve AMOUNT columns line up with the 1–12 month number that the
            // loops below pass to UpdateRecord.
            dtbTempDB.Columns.Add("ID", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("CPF", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("TAX", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("AMOUNT1", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT2", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT3", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT4", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT5", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT6", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT7", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT8", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT9", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT10", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT11", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("AMOUNT12", System.Type.GetType("System.Double"));
            // Rows created with NewRow get zero instead of DBNull in months that have no data.
            // TAMOUNT has no default.
            dtbTempDB.Columns["AMOUNT1"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT2"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT3"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT4"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT5"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT6"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT7"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT8"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT9"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT10"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT11"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT12"].DefaultValue = 0;
            dtbTempDB.Columns.Add("TAMOUNT", System.Type.GetType("System.Double"));
            dtbTempDB.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("COSTCENTER", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("COMPANY", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("IDSORT", System.Type.GetType("System.Int32"));


            DataColumn[] keys = null;

            DataTable dtbTempDB2 = new DataTable();

            // The second table is a schema copy of the first, so both tables share the same
            // columns and the same layout. It is renamed so that both tables can be added to the
            // data set side by side.
            dtbTempDB2 = dtbTempDB.Clone();
            dtbTempDB2.TableName = sTableName2;
            string strSQLAllowance = "";
            // Ranks handed to PayhisProfileItem.Sort. Groups are ten apart, and the few related
            // lines take the values in between, for example 40/41 and 50/51/52.
            int sort_basic = 10;
            int sort_allowance = 20;
            int sort_grosswage = 30;
            int sort_socso = 40;
            int sort_socson = 41;
            int sort_socsoe = 50;
            int sort_epfvole = 51;
            int sort_epfvolen = 52;
            int sort_netwage = 60;
            int sort_cpf = 70;
            int sort_cpfn = 71;
            int sort_epfn = 72;
            int sort_permananet = 80;
            int sort_temporary = 90;
            int sort_overtime1 = 100;
            int sort_overtime2 = 110;
            int sort_overtime3 = 120;
            int sort_overtime = 130;
            int sort_npl = 140;
            int sort_mbf = 150;
            int sort_fwl = 160;

            //Employee Payroll History Data
            strSQLAllowance = "SELECT P_HTRX.EMPCODE,P_HTRX.PERIOD,B.IS_FUND,B.IS_TAX,REPORTCODE_M.DESCRIPTION as PAYCODE,P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,AMT_EE,AMT_ER FROM EMPLOYEE,REPORTCODE_M, P_HTRX left outer join ALLOWNCE B on P_HTRX.PAYCODE=B.ALLOW_CODE and B.YEAR= left(PERIOD,4) where P_HTRX.PAYCODE=REPORTCODE_M.Code and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and PERIOD between '"
            + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' and CYCLE in('" + EscapeSqlLiteralList(itemPayhis.Cycle) + "') ";
            // The SELECT above joins history rows with the report-code description, which becomes
            // PAYCODE. It also joins the allowance flags for the same year, taken from the first
            // four characters of PERIOD. Every user value is escaped, and the employee range is
            // added here.
            strSQLAllowance += "and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and  '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
            // Both the hide mode and WQUERY come from the EPayrollToken in the current HTTP
            // session. The method therefore needs a request context whose session holds that
            // token.
            string strWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // Mode "Y" adds a condition that matches only an empty employee number, so ordinary
            // employees drop out of the result.
            if (strWageHIde == "Y")
            {
                strSQLAllowance += " and EMPLOYEE.EMP_NO='' ";
            }
            if (strWageHIde == "Q")
            {
                // Mode "Q" excludes every employee picked out by WQUERY. WQUERY is appended as-is
                // after EMP_NO<>'', so it has to continue that WHERE clause.
                strSQLAllowance += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (strWageHIde == "N")
            {
                //NA
            }


            // The rows are read back afterwards from DbConn.dbDataSet.Tables["TEMP"].
            bool bOk = MultiCurrencyHelper.OpenTable(DbConn, strSQLAllowance, bWithTrans, "TEMP");
            if (!bOk)
                ErrMsg = DbConn.ErrMsg;

            CompanynameAdapter adap = new CompanynameAdapter();

            // Keying each table on EMP_NO plus PAYCODE allows at most one row per employee and pay
            // code in each table.
            keys = new DataColumn[2];
            keys[0] = dtbTempDB.Columns["EMP_NO"];
            keys[1] = dtbTempDB.Columns["PAYCODE"];
            dtbTempDB.PrimaryKey = keys;
            keys = new DataColumn[2];
            keys[0] = dtbTempDB2.Columns["EMP_NO"];
            keys[1] = dtbTempDB2.Columns["PAYCODE"];
            dtbTempDB2.PrimaryKey = keys;

            if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TEMP"].Rows.Count; i++)
                {
                    DataRow rowTemp = DbConn.dbDataSet.Tables["TEMP"].Rows[i];
                    string strPeriod = rowTemp["PERIOD"].ToString().Trim();
                    // PERIOD is read as yyyymm, so "202403" gives month 3. A period shorter than
                    // six characters or with non-digits in positions 4–5 throws.
                    int intMonth = int.Parse(strPeriod.Substring(4, 2));
                    string strEmpNo = rowTemp["EMPCODE"].ToString().Trim();
                    string strPayCode = rowTemp["PAYCODE"].ToString().Trim();
                    string cpf = rowTemp["IS_FUND"].ToString().Trim();
                    string tax = rowTemp["IS_TAX"].ToString().Trim();
                    // An empty or NULL amount counts as zero, because DBNull.ToString() returns an
                    // empty string. Any other text must parse as a double.
                    double dblAmount = (rowTemp["AMT_EE"].ToString().Trim()== "" ? 0: double.Parse(rowTemp["AMT_EE"].ToString().Trim()));
                    double dblAmount2 = (rowTemp["AMT_ER"].ToString().Trim()=="" ? 0: double.Parse(rowTemp["AMT_ER"].ToString().Trim()));
                    string strDepCodeF = rowTemp["DEPARTMENT"].ToString().Trim();
                    string strCosCodeF = rowTemp["COSTCENTER"].ToString().Trim();
                    string strCompCodeF = rowTemp["COMPANY"].ToString().Trim();

                    // These derived or summary codes are dropped before any routing. The check
                    // runs on the raw description, before the underscore and case change below.
                    if (strPayCode != "VOLCPF" && strPayCode != "HOURLY_RATE" && strPayCode != "NPL_AMT" && strPayCode != "SHIFTAMT" && strPayCode != "ABSENT_AMT"
                        && strPayCode != "BASICNVC" && strPayCode != "TOTAL_ALLOWANCE" && strPayCode != "TOTAL_DEDUCTION" && strPayCode != "LATENESS_AMT"
                        && strPayCode != "ANLV_YTD" && strPayCode != "TOTAL_NPL" && strPayCode != "DAILY_RATE" && strPayCode != "OTAMT"
                        && strPayCode != "BANKAMT" && strPayCode != "CASHAMT" && strPayCode != "CHEQAMT" && strPayCode != "TOTAL_BONUS"
                        && strPayCode != "HOURLY_RATE" && strPayCode != "DAILY_RATE" && strPayCode != "TOTAL_ALLOWANCE" && strPayCode != "TOTAL_DEDUCTION")
                    {
                        // Normalises the code so that "epf_emp" becomes "EPF EMP". Every
                        // comparison after this point uses the spaced, upper-case form.
                        strPayCode = strPayCode.Trim().Replace('_', ' ').ToUpper();
                        PayhisProfileItem itemPayment = new PayhisProfileItem();
                        itemPayment.EmpNo = strEmpNo;
                        itemPayment.CPF = cpf;
                        itemPayment.Tax = tax;
                        itemPayment.DepFrom = strDepCodeF;
                        itemPayment.CostcentreFrom = strCosCodeF;
                        itemPayment.Company = strCompCodeF;
                        itemPayment.Paycode = strPayCode;
                        itemPayment.Printby = itemPayhis.Printby;

                        // The main table takes only employee-side amounts that are not zero. It
                        // leaves out the employer, levy and total CPF/EPF codes and any code
                        // starting with OT or NPL, which go to the second table below. A code that
                        // is exactly "OT" passes the prefix guard here because its length is 2.
                        if (strPayCode != "SDF" && strPayCode != "HRD" && strPayCode != "FWL" && strPayCode != "MSO" && strPayCode != "CPFEMP" && strPayCode != "EPF EMP"
                            && strPayCode != "TOTAL CPF" && strPayCode != "TOTAL EPF" && (strPayCode.Length <= 2 || strPayCode.Substring(0, 2) != "OT") && (strPayCode.Length <= 3 || strPayCode.Substring(0, 3) != "NPL") && dblAmount != 0)
                        {
                            // Picks the rank and, for some codes, a report label. For example
                            // "GROSS WAGE" is shown as "GROSS WAGES" with rank 30, and any
                            // unlisted code is treated as an allowance with rank 20.
                            if (strPayCode == "BASIC")
                            {
                                itemPayment.Sort = sort_basic;
                            }
                            else if (strPayCode == "GROSS WAGE")
                            {
                                itemPayment.Paycode = "GROSS WAGES";
                                itemPayment.Sort = sort_grosswage;
                            }
                            else if (strPayCode == "CPF WAGES" || strPayCode == "EPF WAGE")
                            {
                                // For INDONESIA the CPF/EPF wage line is relabelled TAXABLE
                                // INCOME. Other countries keep the normalised code.
                                itemPayment.Paycode = (EPayrollSession.Country == "INDONESIA") ? "TAXABLE INCOME" : strPayCode;
                                itemPayment.Sort = sort_socso;
                            }
                            else if (strPayCode == "SOCSO WAGE")
                            {
                                itemPayment.Paycode = strPayCode;
                                itemPayment.Sort = sort_socson;
                            }
                            else if (strPayCode == "NETT WAGE")
                            {
                                itemPayment.Paycode = "NETT WAGES";
                                itemPayment.Sort = sort_netwage;
                            }
                            else if (strPayCode == "SOCSO EMP")
                            {
                                itemPayment.Paycode = "EMPLOYEE SOCSO";
                                itemPayment.Sort = sort_epfvole;
                            }
                            else if (strPayCode == "EPFVOL EMP")
                            {
                                itemPayment.Paycode = "EMPLOYEE EPF VOL";
                                itemPayment.Sort = sort_epfvolen;
                            }
                            else
                            {
                                itemPayment.Sort = sort_allowance;
                            }

                            // Amount and TotalAmount are both the employee amount for this one
                            // history row.
                            itemPayment.Amount = dblAmount;
                            itemPayment.TotalAmount = dblAmount;
                            UpdateRecord(itemPayment, dtbTempDB, intMonth);
                        }

                        //Update Ot, if it is
                        if (strPayCode.Length >= 2 && strPayCode.Substring(0, 2) == "OT")
                        {
                            itemPayment.Paycode = strPayCode;
                            itemPayment.Sort = sort_overtime;
                            itemPayment.Amount = dblAmount;
                            itemPayment.TotalAmount = dblAmount;
                            UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                        }
                        //Update NPL, if it is
                        if (strPayCode.Length >= 3 && strPayCode.Substring(0, 3) == "NPL")
                        {
                            itemPayment.Paycode = strPayCode;
                            itemPayment.Sort = sort_npl;
                            itemPayment.Amount = dblAmount;
                            itemPayment.TotalAmount = dblAmount;
                            UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                        }

                        //Update Total CPF/EPF
                        if ((strPayCode == "TOTAL CPF" || strPayCode == "TOTAL EPF") && EPayrollSession.Country != "INDONESIA" && dblAmount != 0)
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                DataRow[] dr = DbConn.dbDataSet.Tables["TEMP"].Select("PAYCODE='EPFVOL EMP' AND PERIOD='" + strPeriod + "'");
                            }
                            itemPayment.Paycode = strPayCode;
                            itemPayment.Sort = sort_overtime3;
                            itemPayment.Amount = dblAmount;
                            itemPayment.TotalAmount = dblAmount;
                            UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                        }

                        //update FWL
                        if (strPayCode == "FWL" && dblAmount != 0)
                        {
                            // For INDONESIA this levy line is shown as FUNCTION.
                            itemPayment.Paycode = (EPayrollSession.Country == "INDONESIA") ? "FUNCTION" : "FWL";  //INDONESIA requirement
                            itemPayment.Amount = dblAmount;
                            itemPayment.TotalAmount = dblAmount;
                            itemPayment.Sort = sort_fwl;
                            UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                        }

                        // MSO
                        if (strPayCode == "MSO" && dblAmount != 0)
                        {
                            itemPayment.Paycode = "MSO";
                            itemPayment.Amount = dblAmount;
                            itemPayment.TotalAmount = dblAmount;
                            itemPayment.Sort = sort_mbf;
                            UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                        }
                        // SDF and HRD use the employer amount (AMT_ER), not the employee amount,
                        // and are skipped when that amount is zero.
                        if ((strPayCode == "SDF" || strPayCode == "HRD") && dblAmount2 != 0)
                        {
                            itemPayment.Paycode = (EPayrollSession.Country == "INDONESIA") ? "JAMINAN KESEHATAN JST" : strPayCode;
                            itemPayment.Amount = dblAmount2;
                            itemPayment.TotalAmount = dblAmount2;
                            itemPayment.Sort = sort_overtime2;
                            UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                        }
                        // CPFEMP never reaches the main table. Only its employer amount is
                        // written, as EMPLOYER CPF, or as EMPLOYER JHT for INDONESIA.
                        if (strPayCode == "CPFEMP")
                        {
                            if (dblAmount2 != 0)
                            {
                                itemPayment.Paycode = EPayrollSession.Country=="INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                                itemPayment.Amount = dblAmount2;
                                itemPayment.Sort = sort_cpf;
                                itemPayment.TotalAmount = dblAmount2;
                                UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                            }
                        }
                        if (strPayCode == "EPF EMP")
                        {
                            if (dblAmount2 != 0)
                            {
                                itemPayment.Paycode ="EMPLOYER EPF";
                                itemPayment.Amount = dblAmount2;
                                itemPayment.Sort = sort_cpf;
                                itemPayment.TotalAmount = dblAmount2;
                                UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                            }
                        }
                        // For SOCSO EMP a row with EE 20 and ER 70 produces two lines. "EMPLOYEE
                        // SOCSO" with 20 goes to the main table in the block above, and "EMPLOYER
                        // SOCSO" with 70 goes to the second table here.
                        if (strPayCode == "SOCSO EMP")
                        {
                            if (dblAmount2 != 0)
                            {
                                itemPayment.Paycode = "EMPLOYER SOCSO";
                                itemPayment.Amount = dblAmount2;
                                itemPayment.Sort = sort_cpfn;
                                itemPayment.TotalAmount = dblAmount2;
                                UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                            }
                        }
                        // EPFVOL EMP splits the same way: the employee part goes to the main table
                        // as EMPLOYEE EPF VOL, and the employer part goes here as EMPLOYER EPF
                        // VOL.
                        if (strPayCode == "EPFVOL EMP")
                        {
                            if (dblAmount2 != 0)
                            {
                                itemPayment.Paycode = "EMPLOYER EPF VOL";
                                itemPayment.Amount = dblAmount2;
                                itemPayment.Sort = sort_epfn;
                                itemPayment.TotalAmount = dblAmount2;
                                UpdateRecord(itemPayment, dtbTempDB2, intMonth);
                            }
                        }
                    }
                }
            }
            // The second query reads the ordinary, additional and actual additional wage figures
            // from YTDEMPL. It matches them to history rows by cycle, period and employee, with
            // the same period, cycle and employee filters and the same hide-mode conditions.
            // DISTINCT collapses the repeats that the join to each history line produces.
            strSQLAllowance = "select distinct a.EMP_CODE,P_HTRX.PERIOD,CPFOWWAGE,CPFAWWAGE,ACTUAL_AW_PAID,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY "
                + "from EMPLOYEE,YTDEMPL a,P_HTRX left outer join EMP_ALW c ON P_HTRX.PAYCODE=c.ALLOW_CODE and P_HTRX.EMPCODE=c.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '"
                + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeSqlLiteralList(itemPayhis.Cycle) + "') ";
            strSQLAllowance += "and P_HTRX.EMPCODE between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
            if (strWageHIde == "Y")
            {
                strSQLAllowance += " and EMPLOYEE.EMP_NO='' ";
            }
            if (strWageHIde == "Q")
            {
                strSQLAllowance += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (strWageHIde == "N")
            {
                //NA
            }
            // This result replaces the flag from the first query and becomes the method's return
            // value.
            bOk = MultiCurrencyHelper.OpenTable(DbConn, strSQLAllowance, bWithTrans, "TEMP1");
            for (int i = 0; i < DbConn.dbDataSet.Tables["TEMP1"].Rows.Count; i++)
            {
                DataRow rowTemp = DbConn.dbDataSet.Tables["TEMP1"].Rows[i];
                PayhisProfileItem itemPayment = new PayhisProfileItem();
                itemPayment.DepFrom = rowTemp["DEPARTMENT"].ToString().Trim();
                itemPayment.CostcentreFrom = rowTemp["COSTCENTER"].ToString().Trim();
                itemPayment.Company = rowTemp["COMPANY"].ToString().Trim();
                string strperiod = rowTemp["PERIOD"].ToString();
                int intmonth = int.Parse(strperiod.Substring(4, 2));
                // Ordinary and additional CPF wage lines are added only outside INDONESIA.
                if (EPayrollSession.Country != "INDONESIA")
                {

                    itemPayment.EmpNo = rowTemp["EMP_CODE"].ToString().Trim();
                    itemPayment.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                    itemPayment.CPF = rowTemp["IS_FUND"].ToString().Trim();
                    string taxfrom = rowTemp["IS_TAX"].ToString().Trim();
                    itemPayment.Tax = rowTemp["IS_TAX"].ToString().Trim();
                    // Unlike AMT_EE above, these values are parsed directly, so a NULL (an empty
                    // string after ToString) makes double.Parse throw.
                    itemPayment.Amount = double.Parse(rowTemp["CPFOWWAGE"].ToString());
                    itemPayment.TotalAmount = double.Parse(rowTemp["CPFOWWAGE"].ToString());
                    itemPayment.Sort = sort_permananet;
                    itemPayment.Printby = itemPayhis.Printby;
                    // Only non-zero amounts create or update a row.
                    if (double.Parse(rowTemp["CPFOWWAGE"].ToString()) != 0)
                        UpdateRecord(itemPayment, dtbTempDB2, intmonth);

                    // The same item is then retargeted to the additional-wages line. The
                    // department, cost centre and company set above carry over.
                    itemPayment.EmpNo = rowTemp["EMP_CODE"].ToString().Trim();
                    itemPayment.Paycode = "CPF Additional Wages".ToUpper().Trim();
                    itemPayment.CPF = rowTemp["IS_FUND"].ToString().Trim();
                    itemPayment.Tax = rowTemp["IS_TAX"].ToString().Trim();
                    itemPayment.Amount = double.Parse(rowTemp["CPFAWWAGE"].ToString());
                    itemPayment.TotalAmount = double.Parse(rowTemp["CPFAWWAGE"].ToString());
                    itemPayment.Sort = sort_temporary;
                    itemPayment.Printby = itemPayhis.Printby;
                    if (double.Parse(rowTemp["CPFAWWAGE"].ToString()) != 0)
                        UpdateRecord(itemPayment, dtbTempDB2, intmonth);
                }

                // The actual additional wages paid line is written for every country, with rank
                // 100.
                itemPayment.EmpNo = rowTemp["EMP_CODE"].ToString().Trim();
                itemPayment.Paycode = "Additional Earned Wages".ToUpper().Trim();
                itemPayment.CPF = rowTemp["IS_FUND"].ToString().Trim();
                itemPayment.Tax = rowTemp["IS_TAX"].ToString().Trim();
                itemPayment.Amount = double.Parse(rowTemp["ACTUAL_AW_PAID"].ToString());
                itemPayment.TotalAmount = double.Parse(rowTemp["ACTUAL_AW_PAID"].ToString());
                itemPayment.Sort = sort_overtime1;
                itemPayment.Printby = itemPayhis.Printby;
                if (double.Parse(rowTemp["ACTUAL_AW_PAID"].ToString()) != 0)
                    UpdateRecord(itemPayment, dtbTempDB2, intmonth);

            }
            //Sorting and insert to two tables
            DataTable DTBC1 = null;
            // Select with an empty filter returns all rows ordered by IDSORT. Importing them into
            // an empty clone gives a table whose row order is that sort.
            DataRow[] DRARC1 = dtbTempDB.Select("", "IDSORT");
            DTBC1 = new DataTable(sTableName);
            // Clone keeps the source name (sTableName or sTableName2), the columns and the primary
            // key, so these copies are the tables that get registered.
            DTBC1 = dtbTempDB.Clone();
            DTBC1.Rows.Clear();
            foreach (DataRow DR in DRARC1)
                DTBC1.ImportRow(DR);

            DataTable DTBC2 = null;
            DRARC1 = dtbTempDB2.Select("", "IDSORT");
            DTBC2 = new DataTable(sTableName2);
            DTBC2 = dtbTempDB2.Clone();
            DTBC2.Rows.Clear();
            foreach (DataRow DR in DRARC1)
                DTBC2.ImportRow(DR);

            // DataSet.Tables.Add throws if a table with the same name is already in the data set,
            // so each name can be added only once per data set. The unsorted working tables are
            // never added.
            DbConn.dbDataSet.Tables.Add(DTBC1);
            DbConn.dbDataSet.Tables.Add(DTBC2);

            // Rows already added to the data set are edited in place, so the registered tables end
            // up with labels such as "HR(Human Resources)". A code whose lookup returns an empty
            // string is left unchanged.
            string strATemp = "";
            for (int i = 0; i < DTBC1.Rows.Count; i++)
            {
                DataRow temprow = DTBC1.Rows[i];
                // Each row makes its own lookup calls over DbConn, so a code that repeats across
                // rows is looked up again for each row.
                strATemp = adap.GetDescription(ref DbConn, bWithTrans, temprow["DEPARTMENT"].ToString().Trim(), "DEP");
                if (strATemp != "")
                    temprow["DEPARTMENT"] = temprow["DEPARTMENT"].ToString().Trim() + "(" + strATemp + ")";
                strATemp = adap.GetDescription(ref DbConn, bWithTrans, temprow["COSTCENTER"].ToString().Trim(), "CST");
                if (strATemp != "")
                    temprow["COSTCENTER"] = temprow["COSTCENTER"].ToString().Trim() + "(" + strATemp + ")";
                strATemp = adap.GetCompanyName(ref DbConn, bWithTrans, temprow["COMPANY"].ToString().Trim());
                if (strATemp != "")
                    temprow["COMPANY"] = temprow["COMPANY"].ToString().Trim() + "(" + strATemp + ")"; ;
            }
            // The second table gets the same labelling, with DEP and CST descriptions and the
            // company name.
            for (int i = 0; i < DTBC2.Rows.Count; i++)
            {
                DataRow temprow = DTBC2.Rows[i];
                strATemp = adap.GetDescription(ref DbConn, bWithTrans, temprow["DEPARTMENT"].ToString().Trim(), "DEP");
                if (strATemp != "")
                    temprow["DEPARTMENT"] = temprow["DEPARTMENT"].ToString().Trim() + "(" + strATemp + ")";
                strATemp = adap.GetDescription(ref DbConn, bWithTrans, temprow["COSTCENTER"].ToString().Trim(), "CST");
                if (strATemp != "")
                    temprow["COSTCENTER"] = temprow["COSTCENTER"].ToString().Trim() + "(" + strATemp + ")";
                strATemp = adap.GetCompanyName(ref DbConn, bWithTrans, temprow["COMPANY"].ToString().Trim());
                if (strATemp != "")
                    temprow["COMPANY"] = temprow["COMPANY"].ToString().Trim() + "(" + strATemp + ")";
            }
            // The result reflects the TEMP1 query. The first query's outcome shows only through
            // ErrMsg.
            return bOk;
        }

        /// <summary>
        /// Counts new hires per department and hire month and puts the counts in a table named
        /// sTableName inside DbConn.dbDataSet. Hire dates from the start of PeriodFrom to the end
        /// of PeriodTo are included, limited to the department range and the session filters.
        /// </summary>
        public bool NewHiredEmployeeTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {	//Create table structure
            DataTable dtbTempDB = new DataTable(sTableName);
            dtbTempDB.Rows.Clear();
            dtbTempDB.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
            // Counts are integers: AMOUNT1–AMOUNT12 per month, and TAMOUNT for the whole range.
            dtbTempDB.Columns.Add("AMOUNT1", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT2", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT3", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT4", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT5", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT6", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT7", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT8", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT9", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT10", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT11", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT12", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("TAMOUNT", System.Type.GetType("System.Int32"));

            // Every count starts at zero, so a new row only needs its single month and TAMOUNT
            // set.
            dtbTempDB.Columns["AMOUNT1"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT2"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT3"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT4"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT5"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT6"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT7"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT8"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT9"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT10"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT11"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT12"].DefaultValue = 0;
            dtbTempDB.Columns["TAMOUNT"].DefaultValue = 0;

            // The table is registered before it is filled. A failed query therefore still leaves
            // an empty table in the data set under sTableName.
            DbConn.dbDataSet.Tables.Add(dtbTempDB);

            // MTH is characters 5–6 of the yyyymmdd form of HIRED_DATE, which is the month. The
            // EMPSERV record is the one whose PERIOD equals the hire yyyymm, so the department is
            // the one held in the month of hire. That department is labelled with its CODE
            // description as "code(desc)".
            string strSQL = "select EMPSERV.EMP_NO,substring(convert(char(8),HIRED_DATE,112),5,2)MTH, " +
                "rtrim(EMPSERV.DEPARTMENT)+'('+rtrim([DESC])+')' as DEPARTMENT " +
                "from EMPSERV,EMPLOYEE left outer join CODE on EMPLOYEE.DEPARTMENT_CODE=CODE.Code and CATEGORY='DEP' " +
                "where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and cast(LEFT(convert(char(8),HIRED_DATE,112),6) as nvarchar)= EMPSERV.PERIOD " +
                "and EMPLOYEE.HIRED_DATE between '" + GetBeginDate(itemPayhis.PeriodFrom) + "' " +
                "and '" + GetEndDate(itemPayhis.PeriodTo) + "' " +
                "and EMPSERV.DEPARTMENT between '" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' " +
                "and '" + EscapeSqlLiteral(itemPayhis.DepTo) + "'";
            // The company filter applies only when the session company code is neither empty nor
            // "ALL".
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                strSQL = strSQL + " and EMPLOYEE.COMPANYCODE='" +
                 EscapeSqlLiteral(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            // UQUERY and XQuery are appended directly after the closing quote, so any text they
            // hold has to continue the WHERE clause.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            // The query rows are read from DbConn.dbDataSet.Tables["HireTemp"].
            bool bOk = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "HireTemp");
            if (!bOk)
                return false;
            else
            {
                if (DbConn.dbDataSet.Tables["HireTemp"].Rows.Count > 0)
                {
                    DataRow Row_A = null;
                    DataRow temprow = null;
                    int intMonth = 0;

                    for (int i = 0; i < DbConn.dbDataSet.Tables["HireTemp"].Rows.Count; i++)
                    {
                        Row_A = DbConn.dbDataSet.Tables["HireTemp"].Rows[i];
                        // MTH "03" parses to 3, which selects column AMOUNT3.
                        intMonth = int.Parse(Row_A["MTH"].ToString());
                        // Looks up the department's existing row. The label is escaped because it
                        // is placed inside a quoted DataTable filter expression.
                        DataRow[] FilterTempArr = dtbTempDB.Select("DEPARTMENT='" + EscapeSqlLiteral(Row_A["DEPARTMENT"].ToString().Trim()) + "'");
                        if (FilterTempArr.Length == 0)
                        {
                            // The first hire seen for a department creates its row. For example,
                            // two March hires and one May hire in "HR(Human Resources)" end as
                            // AMOUNT3=2, AMOUNT5=1 and TAMOUNT=3.
                            temprow = dtbTempDB.NewRow();
                            temprow["DEPARTMENT"] = Row_A["DEPARTMENT"].ToString().Trim();
                            temprow["AMOUNT" + intMonth.ToString()] = 1;
                            temprow["TAMOUNT"] = 1;
                            dtbTempDB.Rows.Add(temprow);
                        }
                        else
                        {
                            // Later hires in the same department add one to that month and one to
                            // the total.
                            FilterTempArr[0]["AMOUNT" + intMonth.ToString()] = int.Parse(FilterTempArr[0]["AMOUNT" + intMonth.ToString()].ToString()) + 1;
                            FilterTempArr[0]["TAMOUNT"] = int.Parse(FilterTempArr[0]["TAMOUNT"].ToString()) + 1;
                        }
                    }
                }
                // True is returned whether or not any rows matched.
                return true;
            }
        }

        /// <summary>
        /// Counts terminations per department and termination month in the same shape as the hire
        /// count. Only employees with a non-null TERMINATION_DATE inside the period range are
        /// counted.
        /// </summary>
        public bool ResignedEmployeeTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {	//Create table structure
            DataTable dtbTempDB = new DataTable(sTableName);
            dtbTempDB.Rows.Clear();
            dtbTempDB.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
            dtbTempDB.Columns.Add("AMOUNT1", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT2", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT3", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT4", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT5", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT6", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT7", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT8", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT9", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT10", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT11", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("AMOUNT12", System.Type.GetType("System.Int32"));
            dtbTempDB.Columns.Add("TAMOUNT", System.Type.GetType("System.Int32"));

            dtbTempDB.Columns["AMOUNT1"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT2"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT3"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT4"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT5"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT6"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT7"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT8"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT9"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT10"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT11"].DefaultValue = 0;
            dtbTempDB.Columns["AMOUNT12"].DefaultValue = 0;
            dtbTempDB.Columns["TAMOUNT"].DefaultValue = 0;

            DbConn.dbDataSet.Tables.Add(dtbTempDB);

            // This query matches the hire query except that it keys on TERMINATION_DATE and takes
            // the department from the EMPSERV record of the termination month.
            string strSQL = "select EMPSERV.EMP_NO,substring(convert(char(8),TERMINATION_DATE,112),5,2)MTH, " +
                "rtrim(EMPSERV.DEPARTMENT)+'('+rtrim([DESC])+')' as DEPARTMENT " +
                "from EMPSERV,EMPLOYEE left outer join CODE on EMPLOYEE.DEPARTMENT_CODE=CODE.Code and CATEGORY='DEP' " +
                "where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and cast(LEFT(convert(char(8),TERMINATION_DATE,112),6) as nvarchar)= EMPSERV.PERIOD " +
                "and EMPLOYEE.TERMINATION_DATE is not null and EMPLOYEE.TERMINATION_DATE between '" + GetBeginDate(itemPayhis.PeriodFrom) + "' " +
                "and '" + GetEndDate(itemPayhis.PeriodTo) + "' " +
                "and EMPSERV.DEPARTMENT between '" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' " +
                "and '" + EscapeSqlLiteral(itemPayhis.DepTo) + "'";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                strSQL = strSQL + " and EMPLOYEE.COMPANYCODE='" +
                    EscapeSqlLiteral(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            // The rows go into the same "HireTemp" result name that the hire count uses.
            bool bOk = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "HireTemp");
            if (!bOk)
                return false;
            else
            {
                if (DbConn.dbDataSet.Tables["HireTemp"].Rows.Count > 0)
                {
                    DataRow Row_A = null;
                    DataRow temprow = null;
                    int intMonth = 0;

                    for (int i = 0; i < DbConn.dbDataSet.Tables["HireTemp"].Rows.Count; i++)
                    {
                        Row_A = DbConn.dbDataSet.Tables["HireTemp"].Rows[i];
                        // The month of termination selects the AMOUNT column, for example "11"
                        // selects AMOUNT11.
                        intMonth = int.Parse(Row_A["MTH"].ToString());
                        DataRow[] FilterTempArr = dtbTempDB.Select("DEPARTMENT='" + EscapeSqlLiteral(Row_A["DEPARTMENT"].ToString().Trim()) + "'");
                        if (FilterTempArr.Length == 0)
                        {
                            // A department's first termination creates its row with a count of 1
                            // in that month and in TAMOUNT.
                            temprow = dtbTempDB.NewRow();
                            temprow["DEPARTMENT"] = Row_A["DEPARTMENT"].ToString().Trim();
                            temprow["AMOUNT" + intMonth.ToString()] = 1;
                            temprow["TAMOUNT"] = 1;
                            dtbTempDB.Rows.Add(temprow);
                        }
                        else
                        {
                            // Each later termination in the same department adds one to its month
                            // and to TAMOUNT.
                            FilterTempArr[0]["AMOUNT" + intMonth.ToString()] = int.Parse(FilterTempArr[0]["AMOUNT" + intMonth.ToString()].ToString()) + 1;
                            FilterTempArr[0]["TAMOUNT"] = int.Parse(FilterTempArr[0]["TAMOUNT"].ToString()) + 1;
                        }
                    }
                }
                return true;
            }
        }
    }
}
