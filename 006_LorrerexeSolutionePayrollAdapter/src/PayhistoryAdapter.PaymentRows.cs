/*
 * Builds the rows of payroll report tables and loads the employee list behind them, and also
 * supplies a period-based wage ceiling and a period-window check. UpdateRecord groups each pay
 * item by employee, department, cost centre or company together with its PAYCODE_SORT, and adds
 * the item's amount to a matching row found through the table's primary key. If no row matches, it
 * hands the item to InsertPaymentTable, which creates a row and fills TAX and CPF only for
 * PAYTABLE. OpenEmpTableToDB fills a named table in the connection's data set from EMPLOYEE and
 * each employee's latest career record, then appends occupation descriptions.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Expects a yyyyMM period string; a non-numeric value throws FormatException. Branch order
        /// matters: 201601 onward goes to GetOWWAGELIMIT, 201109–201512 gives 5000, up to 200312
        /// gives 6000, then 2004 gives 5500, 2005 gives 5000, and 2006 to 201108 gives 4500. For
        /// example, "201205" stops at the second test and returns 5000, while "200807" reaches the
        /// last test and returns 4500.
        /// </summary>
        protected double GetCPFParameter(string CPFPERIOD)
        {
            // Stays 0 only when no branch matches, e.g. "200399", which is above 200312 but has
            // year 2003.
            double nCPFWAGELIMIT = 0;
            if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
            {
                nCPFWAGELIMIT = GetOWWAGELIMIT(CPFPERIOD);

            }
            else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
            {
                nCPFWAGELIMIT = 5000;
            }
            else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
            {
                nCPFWAGELIMIT = 6000;
            }
            else if (CPFPERIOD.Substring(0, 4) == "2004")
            {
                nCPFWAGELIMIT = 5500;
            }
            else if (CPFPERIOD.Substring(0, 4) == "2005")
            {
                nCPFWAGELIMIT = 5000;
            }
            else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
            {
                nCPFWAGELIMIT = 4500;
            }

            return nCPFWAGELIMIT;
        }
        /// <summary>
        /// Ceiling for periods from 201601 onward, compared as whole yyyyMM numbers: 202309–202312
        /// gives 6300, 2024 gives 6800, 2025 gives 7400, and 202601 onward gives 8000. Every
        /// earlier period, such as 201601–202308, falls to the else branch and gets 6000. The int
        /// result widens to double in GetCPFParameter.
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            int nCPFWAGELIMIT = 0;
            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312"))
            {
                nCPFWAGELIMIT = 6300;
            }
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412"))
            {
                nCPFWAGELIMIT = 6800;
            }
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512"))
            {
                nCPFWAGELIMIT = 7400;
            }
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601"))
            {
                nCPFWAGELIMIT = 8000;
            }
            else
            {
                nCPFWAGELIMIT = 6000;
            }

            return nCPFWAGELIMIT;
        }

        /// <summary>
        /// Adds a new row built from one pay item. Only the column named by iColumn and TAMOUNT
        /// receive the amount. For example, iColumn 3 writes to "AMOUNT3". Every column assigned
        /// here except COMPANYCODE must exist in dts, or the indexer throws.
        /// </summary>
        public void InsertPaymentTable(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn)
        {
            string iAmount = "AMOUNT" + iColumn.ToString();
            DataRow workRow1 = dts.NewRow();

            workRow1["EMP_NO"] = itmPayhisProfile.EmpNo;
            // In PAYTABLE2, listed frequency-type transtypes and paycodes get " (Frequency)"
            // appended to the displayed PAYCODE. Paycodes are compared in upper case.
            if (dts.TableName == "PAYTABLE2" && (itmPayhisProfile.Transtype == "ABSENT" ||
                            itmPayhisProfile.Transtype == "NPL_DAY" ||
                            itmPayhisProfile.Transtype == "NPL_HOUR" ||
                            itmPayhisProfile.Transtype == "OVERTIME" ||
                            itmPayhisProfile.Transtype == "RESTDAY" ||
                            itmPayhisProfile.Transtype == "SHIFT" ||
                        itmPayhisProfile.Paycode.ToUpper() == "0.5D DAY"
                        || itmPayhisProfile.Paycode.ToUpper() == "0.5LDAY#"
                        || itmPayhisProfile.Paycode.ToUpper() == "1.0LDAY#"
                        || itmPayhisProfile.Paycode.ToUpper() == "1.0D DAY"
                        || itmPayhisProfile.Paycode.ToUpper() == "2.0D DAY"
                        || itmPayhisProfile.Paycode.ToUpper() == "2.0LDAY#" || itmPayhisProfile.Paycode.ToUpper() == "1.5D DAY" || itmPayhisProfile.Paycode.ToUpper() == "1.5LDAY#"
                            ))
            {
                workRow1["PAYCODE"] = itmPayhisProfile.Paycode + " (Frequency)";
            }
            else
                workRow1["PAYCODE"] = itmPayhisProfile.Paycode;

            // TAX and CPF are only set for PAYTABLE. Rows in other tables leave those columns at
            // their defaults.
            if (dts.TableName == "PAYTABLE")
            {
                if (itmPayhisProfile.Transtype == "OVERTIME" ||
                itmPayhisProfile.Transtype == "WAGES" ||
                itmPayhisProfile.Transtype == "NPL_DAY" ||
                itmPayhisProfile.Transtype == "NPL_HOUR" ||
                itmPayhisProfile.Transtype == "ABSENT" ||
                (itmPayhisProfile.Paycode == "NIGHT SHIFT" && itmPayhisProfile.Transtype == "SHIFT"))
                {
                    workRow1["TAX"] = itmPayhisProfile.Tax2;
                }
                else
                {
                    workRow1["TAX"] = itmPayhisProfile.Tax;
                }

                // Outside Indonesia, the listed base, NPL, absent and night-shift paycodes take
                // CPF2 instead of CPF.
                if (PayrollSession.Country != "INDONESIA" && (itmPayhisProfile.Paycode == "BASIC SALARY" || itmPayhisProfile.Paycode == "NPL DAY-N" || itmPayhisProfile.Paycode == "NPL DAY-C" ||
                   itmPayhisProfile.Paycode == "NPL HR-C" || itmPayhisProfile.Paycode == "ABSENT-C" || itmPayhisProfile.Paycode == "ABSENT-N" || itmPayhisProfile.Paycode == "NIGHT SHIFT"))
                    workRow1["CPF"] = itmPayhisProfile.CPF2;
                else
                    workRow1["CPF"] = itmPayhisProfile.CPF;

                // Runs after the previous choice and overrides it. In Singapore, an item flagged
                // IsPPARA_LV with an absent or NPL transtype goes back to CPF.
                if (PayrollSession.Country == "SINGAPORE" && itmPayhisProfile.IsPPARA_LV &&
                  (itmPayhisProfile.Transtype == "ABSENT" || itmPayhisProfile.Transtype == "NPL_DAY" || itmPayhisProfile.Transtype == "NPL_HOUR"))
                    workRow1["CPF"] = itmPayhisProfile.CPF;
            }

            workRow1[iAmount] = itmPayhisProfile.Amount;
            workRow1["TAMOUNT"] = itmPayhisProfile.Amount;

            workRow1["DEPARTMENT"] = itmPayhisProfile.DepFrom;
            workRow1["COSTCENTER"] = itmPayhisProfile.CostcentreFrom;
            workRow1["COMPANY"] = itmPayhisProfile.Company;

            // COMPANYCODE is optional in the table schema, so it is checked before writing.
            if (workRow1.Table.Columns.Contains("COMPANYCODE")) workRow1["COMPANYCODE"] = itmPayhisProfile.Company;
            workRow1["IDSORT"] = itmPayhisProfile.Sort;
            workRow1["TRANSTYPE"] = itmPayhisProfile.Transtype;
            workRow1["PAYCODE_SORT"] = itmPayhisProfile.PAYCODE_SORT;
            workRow1["INTSORT"] = itmPayhisProfile.INTSORT;
            dts.Rows.Add(workRow1);
        }
        /// <summary>
        /// Printby picks the first key column: E uses EmpNo, D uses DepFrom, C uses CostcentreFrom
        /// and Y uses Company. The second key column is the trimmed PAYCODE_SORT. Any other Printby
        /// value leaves dts unchanged. Rows.Find needs a two-column primary key on dts in that
        /// order, or it throws.
        /// </summary>
        public void UpdateRecord(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn)
        {
            string iAmount;
            iAmount = "AMOUNT" + iColumn.ToString();
            if (itmPayhisProfile.Printby == "E")
            {
                string PAYCODE_ = string.Empty;
                PAYCODE_ = itmPayhisProfile.PAYCODE_SORT.Trim();

                object[] findTheseValues2 = new object[] { itmPayhisProfile.EmpNo, PAYCODE_ };
                DataRow icodeRow = dts.Rows.Find(findTheseValues2);
                if (icodeRow != null)
                {
                    // A blank cell counts as 0. For example, a blank AMOUNT2 plus an item amount
                    // of 50 stores 50; "150" plus 50 stores 200.
                    double Amt = (icodeRow[iAmount].ToString().Trim() == "") ? 0d : double.Parse(icodeRow[iAmount].ToString().Trim());
                    icodeRow[iAmount] = Amt + itmPayhisProfile.Amount;
                    double dTAmount = (icodeRow["TAMOUNT"].ToString().Trim() == "") ? 0d : double.Parse(icodeRow["TAMOUNT"].ToString().Trim());
                    icodeRow["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                    // TRANSTYPE and INTSORT take the most recently merged item's values, not the
                    // first item's.
                    icodeRow["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    icodeRow["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                {
                    // The new row always stores EmpNo, DepFrom, CostcentreFrom and Company,
                    // whatever the grouping. The next item with the same key will find this row.
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }
            }

            if (itmPayhisProfile.Printby == "D")
            {
                string PAYCODE_ = string.Empty;
                PAYCODE_ = itmPayhisProfile.PAYCODE_SORT.Trim();
                object[] findTheseValues2 = new object[] { itmPayhisProfile.DepFrom, PAYCODE_ };
                DataRow icodeRow = dts.Rows.Find(findTheseValues2);
                if (icodeRow != null)
                {

                    double Amt = (icodeRow[iAmount].ToString().Trim() == "") ? 0d : double.Parse(icodeRow[iAmount].ToString().Trim());
                    icodeRow[iAmount] = Amt + itmPayhisProfile.Amount;
                    double dTAmount = (icodeRow["TAMOUNT"].ToString().Trim() == "") ? 0d : double.Parse(icodeRow["TAMOUNT"].ToString().Trim());
                    icodeRow["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                    icodeRow["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    icodeRow["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                {
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }
            }
            if (itmPayhisProfile.Printby == "C")
            {
                string PAYCODE_ = string.Empty;
                PAYCODE_ = itmPayhisProfile.PAYCODE_SORT.Trim();
                object[] findTheseValues2 = new object[] { itmPayhisProfile.CostcentreFrom, PAYCODE_ };
                DataRow icodeRow = dts.Rows.Find(findTheseValues2);
                if (icodeRow != null)
                {

                    double Amt = (icodeRow[iAmount].ToString().Trim() == "") ? 0d : double.Parse(icodeRow[iAmount].ToString().Trim());
                    icodeRow[iAmount] = Amt + itmPayhisProfile.Amount;
                    double dTAmount = (icodeRow["TAMOUNT"].ToString().Trim() == "") ? 0d : double.Parse(icodeRow["TAMOUNT"].ToString().Trim());
                    icodeRow["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                    icodeRow["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    icodeRow["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                {
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }
            }

            if (itmPayhisProfile.Printby == "Y")
            {
                string PAYCODE_ = string.Empty;
                PAYCODE_ = itmPayhisProfile.PAYCODE_SORT.Trim();
                object[] findTheseValues2 = new object[] { itmPayhisProfile.Company, PAYCODE_ };
                DataRow icodeRow = dts.Rows.Find(findTheseValues2);
                if (icodeRow != null)
                {
                    double Amt = (icodeRow[iAmount].ToString().Trim() == "") ? 0d : double.Parse(icodeRow[iAmount].ToString().Trim());
                    icodeRow[iAmount] = Amt + itmPayhisProfile.Amount;
                    double dTAmount = (icodeRow["TAMOUNT"].ToString().Trim() == "") ? 0d : double.Parse(icodeRow["TAMOUNT"].ToString().Trim());
                    icodeRow["TAMOUNT"] = dTAmount + itmPayhisProfile.Amount;
                    icodeRow["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    icodeRow["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                {
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                }
            }
        }
 
        /// <summary>
        /// Returns true when sPeriod1 is not after sPeriod2 and the gap is at most 12 months. Both
        /// strings must be yyyyMM.
        /// </summary>
        public bool ComparePeriod(string sPeriod1, string sPeriod2)
        {
            string syear1 = sPeriod1.Substring(0, 4);
            string syear2 = sPeriod2.Substring(0, 4);

            if (syear1 == syear2)
            {
                int iMonth1 = int.Parse(sPeriod1.Substring(4, 2));
                int iMonth2 = int.Parse(sPeriod2.Substring(4, 2));
                // Within one year the gap can never exceed 11 months, so only the month order
                // matters here.
                if (iMonth1 > iMonth2) return false; else return true;
            }
            else if (int.Parse(syear1) > int.Parse(syear2))
                return false;
            else
            {
                int iMonth1 = int.Parse(sPeriod1.Substring(4, 2));
                // Converts period 2 into months counted from January of year 1. For example,
                // 202305 against 202404 gives 12*1+4=16, and 16-5=11 returns true. 202301 against
                // 202402 gives 14-1=13 and returns false.
                int iMonth2 = 12 * (int.Parse(syear2) - int.Parse(syear1)) + int.Parse(sPeriod2.Substring(4, 2));
                if (iMonth2 - iMonth1 > 12) return false; else return true;
            }
        }
        /// <summary>
        /// Fills DbConn.dbDataSet under sTableName with employees in the item's EmpNoFrom–EmpNoTo
        /// range, ordered by EMP_NO. It then appends the description to each row's OCCUPATION. On
        /// failure it copies DbConn.ErrMsg into ErrMsg and returns false.
        /// </summary>
        public bool OpenEmpTableToDB(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            // Style 103 makes SQL Server format DOB and HIRED_DATE as dd/mm/yyyy text.
            string sSelect ="select rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME,convert(varchar(12),EMPLOYEE.DOB,103)DOB,FUND_LEVY,convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,B.PAY_EFFECTIVE_DATE,rtrim(B.DEPARTMENT)DEPARTMENT,B.OCCUPATION,B.COMPANYCODE,rtrim(C.[DESC]) [CODEDESC] ";

            sSelect += "from EMPLOYEE,EMP_PROS B left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' where EMPLOYEE.EMP_NO=B.EMP_NO ";
            // Quotes in the range bounds are doubled so they stay inside the string literals. A
            // null bound becomes an empty string.
            sSelect += "and EMPLOYEE.EMP_NO between '" + (itemPayhis.EmpNoFrom ?? string.Empty).Replace("'", "''") + "' and  '" + (itemPayhis.EmpNoTo ?? string.Empty).Replace("'", "''") + "' ";
            // Joins only the career row with the highest CAREERID not flagged IS_DELETE, giving
            // one row per employee.
            sSelect +=" and CAREERID = (select top 1 CAREERID from EMP_PROS where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IS_DELETE=0 order by CAREERID desc) ";
            // Needs a current web request whose session holds a PayrollToken. Otherwise
            // HttpContext.Current or the cast result is null and this line throws.
            string isWageHide = ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            string wQUERY = ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)HttpContext.Current.Session["PayrollToken"]).WQUERY;

            if (isWageHide == "Y")
            {
                // "Y" limits the result to rows whose EMP_NO is empty.
                sSelect += " and EMPLOYEE.EMP_NO='' ";
            }
            if (isWageHide == "Q")
            {
                // "Q" excludes employees matched by WQUERY. WQUERY is appended verbatim as extra
                // WHERE text after EMP_NO<>''.
                sSelect += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQUERY + ") ";
            }
            // "N" adds no restriction, and any other value behaves the same way.
            if (isWageHide == "N")
            {
            }

            sSelect += " order by EMPLOYEE.EMP_NO ";
            bool bOK = MultiCurrencyHelper.OpenTable(DbConn, sSelect, bWithTrans, sTableName);

            for (int i = 00; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
            {
                DataRow itemRow = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                // Looks up the occupation code under category "OCU". The row then shows
                // "code(description)", or just the trimmed code when the lookup returns empty.
                string sOccupation = adpCompany.GetDescription(ref DbConn, bWithTrans, itemRow["OCCUPATION"].ToString().Trim(), "OCU");
                itemRow["OCCUPATION"] = (sOccupation == "") ? itemRow["OCCUPATION"].ToString().Trim() : itemRow["OCCUPATION"].ToString().Trim() + "(" + sOccupation + ")";
            }
            if (!bOK) ErrMsg = DbConn.ErrMsg;

            
            return bOK;
        }
    }
}
