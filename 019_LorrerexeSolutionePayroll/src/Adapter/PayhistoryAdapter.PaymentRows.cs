/*
 * Turns pay history items into rows of a payment report table, and supplies period-based limits
 * and checks for the callers that fill it. GetCPFParameter maps a YYYYMM period to a ceiling and
 * hands periods from 201601 onward to GetOWWAGELIMIT. UpdateRecord looks up an existing row by a
 * grouping value and PAYCODE_SORT and adds the item's amount to it, or falls back to
 * InsertPaymentTable, which fills a new row whose TAX and CPF choices depend on the table name,
 * EPayrollSession.Country, the paycode and the transtype. ComparePeriod compares two YYYYMM
 * strings. OpenEmpTableToDB loads the latest career row of each employee into a named table of the
 * connection's dataset, filtered by the session token, and then rewrites occupation codes with
 * their descriptions.
 */
using System;
using System.Web;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Periods are parsed as integers, so a YYYYMM string compares numerically, and the
        /// branches run from the newest range down. For example, "200508" misses the first three
        /// tests and matches year "2005", giving 5000, while "201001" falls to the last branch and
        /// gives 4500. A non-numeric period makes int.Parse throw a FormatException.
        /// </summary>
        protected double GetCPFParameter(string CPFPERIOD)
        {
            double pp = 0;           

            if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
            {
                pp = GetOWWAGELIMIT(CPFPERIOD);
            }    
            else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
            {
                pp = 5000;
            }   
            else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
            {
                pp = 6000;
            }   //after that need hardcode
            else if ((CPFPERIOD.Substring(0, 4)) == "2004")
            {
                pp = 5500;
            }   
            else if ((CPFPERIOD.Substring(0, 4)) == "2005")
            {
                pp = 5000;
            }    
            else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
            {
                pp = 4500;
            }
            
            return pp;
        }

        /// <summary>
        /// Each range is inclusive at both ends. Any period before 202309, including 201601 to
        /// 202308, falls to the else branch and gets 6000; 202407 gives 6800. The int result widens
        /// to double in GetCPFParameter.
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            int wwlimit = 0;            
            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312"))
            {
                wwlimit = 6300;
            }
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412"))
            {
                wwlimit = 6800;
            }
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512"))
            {
                wwlimit = 7400;
            }
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601"))
            {
                wwlimit = 8000;
            }
            else
            {
                wwlimit = 6000;
            }
            return wwlimit;
        }

        /// <summary>
        /// The DataRow indexer throws if a named column is missing. So dts must have every column
        /// written here, plus TAX and CPF when it is PAYTABLE and the three percent/account columns
        /// under Singapore; only COMPANYCODE is checked first. iColumn picks the amount column, so
        /// 3 writes AMOUNT3. TAMOUNT starts at the same amount, and UpdateRecord later adds to
        /// both.
        /// </summary>
        public void InsertPaymentTable(PayhisProfileItem itmPayhisProfile, DataTable dts,
            int iColumn)
        {
            string colamount = "AMOUNT" + iColumn.ToString();
            DataRow dr = dts.NewRow();
            dr["EMP_NO"] = itmPayhisProfile.EmpNo;

            // Only PAYTABLE2 rows get the " (Frequency)" suffix, and only for these transtypes or
            // day paycodes. Transtype is compared case-sensitively, while Paycode is upper-cased
            // first.
            if (dts.TableName == "PAYTABLE2" && (itmPayhisProfile.Transtype == "ABSENT" || itmPayhisProfile.Transtype == "NPL_DAY" ||
                itmPayhisProfile.Transtype == "NPL_HOUR" || itmPayhisProfile.Transtype == "OVERTIME" || itmPayhisProfile.Transtype == "RESTDAY" ||
                itmPayhisProfile.Transtype == "SHIFT" || itmPayhisProfile.Paycode.ToUpper() == "0.5D DAY" || itmPayhisProfile.Paycode.ToUpper() == "0.5LDAY#" ||
                itmPayhisProfile.Paycode.ToUpper() == "1.0LDAY#" || itmPayhisProfile.Paycode.ToUpper() == "1.0D DAY" ||
                itmPayhisProfile.Paycode.ToUpper() == "2.0D DAY" || itmPayhisProfile.Paycode.ToUpper() == "2.0LDAY#" ||
                itmPayhisProfile.Paycode.ToUpper() == "1.5D DAY" || itmPayhisProfile.Paycode.ToUpper() == "1.5LDAY#"))
            {
                dr["PAYCODE"] = itmPayhisProfile.Paycode + " (Frequency)";
            }

            else
                dr["PAYCODE"] = itmPayhisProfile.Paycode;

            // TAX and CPF are filled only for PAYTABLE; other tables leave those cells unset.
            if (dts.TableName == "PAYTABLE")
            {
                // && binds tighter than ||, so NIGHT SHIFT selects Tax2 only with transtype SHIFT.
                // OVERTIME, WAGES, NPL_DAY, NPL_HOUR and ABSENT select Tax2 whatever the paycode.
                if (itmPayhisProfile.Transtype == "OVERTIME" || itmPayhisProfile.Transtype == "WAGES" || itmPayhisProfile.Transtype == "NPL_DAY"
                    || itmPayhisProfile.Transtype == "NPL_HOUR" || itmPayhisProfile.Transtype == "ABSENT" ||
                itmPayhisProfile.Paycode == "NIGHT SHIFT" && itmPayhisProfile.Transtype == "SHIFT")
                {
                    dr["TAX"] = itmPayhisProfile.Tax2;
                }
                else
                {
                    dr["TAX"] = itmPayhisProfile.Tax;
                }

                // CPF2 is used for these paycodes outside Indonesia, unless the transtype is
                // ALLOW.
                if (EPayrollSession.Country != "INDONESIA" && (itmPayhisProfile.Paycode == "BASIC SALARY" || itmPayhisProfile.Paycode == "NPL DAY-N" ||
                    itmPayhisProfile.Paycode == "NPL DAY-C" || itmPayhisProfile.Paycode == "NPL HR-C" || itmPayhisProfile.Paycode == "ABSENT-C" ||
                    itmPayhisProfile.Paycode == "ABSENT-N" || itmPayhisProfile.Paycode == "NIGHT SHIFT") && itmPayhisProfile.Transtype != "ALLOW")
                    dr["CPF"] = itmPayhisProfile.CPF2;
                else
                    dr["CPF"] = itmPayhisProfile.CPF;

                // This runs after the choice above and overrides it. For Singapore with IsPPARA_LV
                // set, absence-type transtypes go back to CPF even when CPF2 was just chosen.
                if (EPayrollSession.Country == "SINGAPORE" && itmPayhisProfile.IsPPARA_LV && (itmPayhisProfile.Transtype == "ABSENT" || itmPayhisProfile.Transtype == "NPL_DAY" || itmPayhisProfile.Transtype == "NPL_HOUR"))
                    dr["CPF"] = itmPayhisProfile.CPF;
            }


            if (EPayrollSession.Country == "MALAYSIA" && itmPayhisProfile.Paycode == "TOTAL EPF")
            {
                dr[colamount] = itmPayhisProfile.Amount;
                dr["TAMOUNT"] = itmPayhisProfile.Amount;
            }
            else
            {
                dr[colamount] = itmPayhisProfile.Amount;
                dr["TAMOUNT"] = itmPayhisProfile.Amount;
            }
            dr["DEPARTMENT"] = itmPayhisProfile.DepFrom;
            dr["COSTCENTER"] = itmPayhisProfile.CostcentreFrom;
            dr["COMPANY"] = itmPayhisProfile.Company;
            dr["CATEGORY_CODE"] = itmPayhisProfile.Category; //Wage Category
            dr["OCCUPATION_CODE"] = itmPayhisProfile.Occupation;
            dr["SECTION"] = itmPayhisProfile.Section;

            // These columns are written only when the session country is Singapore, so other
            // countries need not define them.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                dr["CPFEMPEE_PERCENT"] = itmPayhisProfile.CPFEMPEE_PERCENT;
                dr["CPFEMPER_PERCENT"] = itmPayhisProfile.CPFEMPER_PERCENT;
                dr["EMPLOYER_CPF_AC"] = itmPayhisProfile.EMPLOYER_CPF; //EMP_CPF ACCOUNT
            }
            if (dr.Table.Columns.Contains("COMPANYCODE"))
                dr["COMPANYCODE"] = itmPayhisProfile.Company;
            dr["IDSORT"] = itmPayhisProfile.Sort;
            dr["TRANSTYPE"] = itmPayhisProfile.Transtype;

            dr["PAYCODE_SORT"] = itmPayhisProfile.PAYCODE_SORT;
            dr["INTSORT"] = itmPayhisProfile.INTSORT;

            // If dts has a primary key and a row with the same key already exists, Rows.Add throws
            // a ConstraintException. This is why UpdateRecord searches first.
            dts.Rows.Add(dr);

        }
        /// <summary>
        /// Printby chooses the group: E, DD and CD group by employee, D by department, C by cost
        /// centre and Y by company. The second key part is always the trimmed PAYCODE_SORT. Any
        /// other Printby value changes nothing. The blocks are separate ifs, but they test distinct
        /// values, so at most one runs per call.
        /// </summary>
        public void UpdateRecord(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn)
        {
            string colamount = "AMOUNT" + iColumn.ToString();
           
            if (itmPayhisProfile.Printby == "E" || itmPayhisProfile.Printby == "DD"
                 || itmPayhisProfile.Printby == "CD")
            {
                string payCode=string.Empty;
                payCode = itmPayhisProfile.PAYCODE_SORT.Trim();

                object[] key = new object[] { itmPayhisProfile.EmpNo, payCode };
                // Rows.Find needs dts to have a two-column primary key matching this value order,
                // and throws MissingPrimaryKeyException if none is set.
                DataRow res = dts.Rows.Find(key);
                if (res != null)
                {
                    // A blank cell, including DBNull, which gives "" from ToString, counts as 0.
                    // For example, AMOUNT2 "150", TAMOUNT "400" and an item Amount of 50 leave 200
                    // and 450. TRANSTYPE and INTSORT take the latest item's values.
                    double amt = ((res[colamount].ToString().Trim() == "") ? 0 : double.Parse(res[colamount].ToString().Trim()));
                    double amt2 = ((res["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(res["TAMOUNT"].ToString().Trim()));
                    res[colamount] = (amt + itmPayhisProfile.Amount);
                    res["TAMOUNT"] = (amt2 + itmPayhisProfile.Amount);
                    res["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    res["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
            }

            if (itmPayhisProfile.Printby == "D")
            {
                string payCode2=string.Empty ;
                payCode2 = itmPayhisProfile.PAYCODE_SORT.Trim();

                // This is the same accumulation as the employee case, keyed by DepFrom instead of
                // EmpNo.
                object[] key2 = new object[] { itmPayhisProfile.DepFrom, payCode2 };
                DataRow res2 = dts.Rows.Find(key2);
                if (res2 != null)
                {
                    double amt = ((res2[colamount].ToString().Trim() == "") ? 0 : double.Parse(res2[colamount].ToString().Trim()));
                    double amt2 = ((res2["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(res2["TAMOUNT"].ToString().Trim()));
                    res2[colamount] = (amt + itmPayhisProfile.Amount);
                    res2["TAMOUNT"] = (amt2 + itmPayhisProfile.Amount);
                    res2["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    res2["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
               
            }


            if (itmPayhisProfile.Printby == "C")
            {
                string payCode4 = string.Empty;
                payCode4 = itmPayhisProfile.PAYCODE_SORT.Trim();

                // Cost-centre grouping keys on CostcentreFrom with the same add-or-insert steps.
                object[] key3 = new object[] { itmPayhisProfile.CostcentreFrom, payCode4 };
                DataRow res3 = dts.Rows.Find(key3);
                if (res3 != null)
                {
                    double amt = ((res3[colamount].ToString().Trim() == "") ? 0 : double.Parse(res3[colamount].ToString().Trim()));
                    double amt2 = ((res3["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(res3["TAMOUNT"].ToString().Trim()));
                    res3[colamount] = (amt + itmPayhisProfile.Amount);
                    res3["TAMOUNT"] = (amt2 + itmPayhisProfile.Amount);
                    res3["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    res3["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
            }

            if (itmPayhisProfile.Printby == "Y")
            {
                string payCode1 = string.Empty;
                payCode1 = itmPayhisProfile.PAYCODE_SORT.Trim();

                // Company grouping keys on Company; a missing row is added through
                // InsertPaymentTable like the other groups.
                object[] key1 = new object[] { itmPayhisProfile.Company, payCode1 };
                DataRow res1 = dts.Rows.Find(key1);
                if (res1 != null)
                {
                    double amt = ((res1[colamount].ToString().Trim() == "") ? 0 : double.Parse(res1[colamount].ToString().Trim()));
                    double amt2 = ((res1["TAMOUNT"].ToString().Trim() == "") ? 0 : double.Parse(res1["TAMOUNT"].ToString().Trim()));
                    res1[colamount] = (amt + itmPayhisProfile.Amount);
                    res1["TAMOUNT"] = (amt2 + itmPayhisProfile.Amount);
                    res1["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    res1["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                    InsertPaymentTable(itmPayhisProfile, dts, iColumn);
                
            }
        }

        /// <summary>
        /// Returns true when sPeriod1 is not later than sPeriod2, and, across years, at most 12
        /// months earlier. In the same year, 202405 against 202403 is false and any earlier month
        /// is true; a later first year is always false. Both strings need at least six characters,
        /// or Substring throws.
        /// </summary>
        public Boolean ComparePeriod(string sPeriod1, string sPeriod2)
        {
            string Yr1, Yr2;
            int Mth1, Mth2;
            Yr1 = sPeriod1.Substring(0, 4);
            Yr2 = sPeriod2.Substring(0, 4);

            if (Yr1 == Yr2)
            {
                Mth1 = int.Parse(sPeriod1.Substring(4, 2));
                Mth2 = int.Parse(sPeriod2.Substring(4, 2));
                if (Mth1 > Mth2) return false;
                else return true;
            }
            else if (int.Parse(Yr1) > int.Parse(Yr2)) return false;
            else
            {
                // When the years differ, the second month is shifted by 12 per year. For example 202403
                // against 202502 gives 14 - 3 = 11, which is true, while 202403 against 202504
                // gives 16 - 3 = 13, which is false.
                Mth1 = int.Parse(sPeriod1.Substring(4, 2));
                Mth2 = 12 * (int.Parse(Yr2) - int.Parse(Yr1)) + int.Parse(sPeriod2.Substring(4, 2));

                if ((Mth2 - Mth1) > 12) return false;
                else return true;
            }
        }
        /// <summary>
        /// Builds a SQL Server query that joins EMPLOYEE to EMP_PROS as B and left-joins CODE for
        /// the department text. It formats DOB and HIRED_DATE with style 103 (dd/mm/yyyy) and
        /// limits EMP_NO to the item's from/to range.
        /// </summary>
        public bool OpenEmpTableToDB(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTableName,
             PayhisProfileItem itemPayhis)
        {
            string sSql;

            sSql = "select rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME,convert(varchar(12),EMPLOYEE.DOB,103)DOB,FUND_LEVY,";
            sSql = sSql + "convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,";
            sSql = sSql + "B.PAY_EFFECTIVE_DATE,";
            sSql = sSql + "rtrim(B.DEPARTMENT)DEPARTMENT,B.OCCUPATION,B.COMPANYCODE,";
            sSql += "rtrim(C.[DESC]) [CODEDESC] ";

            sSql = sSql + "from EMPLOYEE,EMP_PROS B left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP'" +
                " where EMPLOYEE.EMP_NO=B.EMP_NO ";
            // Null range bounds become empty strings, and single quotes are doubled so the values
            // stay inside the SQL literals.
            sSql = sSql + "and EMPLOYEE.EMP_NO between '" + (itemPayhis.EmpNoFrom ?? "").Replace("'", "''") + "' and  '" + (itemPayhis.EmpNoTo ?? "").Replace("'", "''") + "' ";
            // Keeps only the EMP_PROS row with the highest CAREERID that has IS_DELETE=0 for each
            // employee.
            sSql += " and CAREERID = (select top 1 CAREERID from EMP_PROS where " +
                "EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IS_DELETE=0 order by CAREERID desc) ";

            // Both values come from the EPayrollToken in the web session, so this method needs an
            // active HttpContext with that key set.
            string Q = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // With "Y", the filter keeps only rows whose EMP_NO is empty.
            if (Q == "Y")
            {
                sSql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (Q == "Q")
            {

                // With "Q", WQUERY is appended as extra condition text, and the employees it
                // matches are excluded.
                sSql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }

            sSql += " order by EMPLOYEE.EMP_NO ";

            bool blnResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, sTableName);


            //occupation
            for (int iLoop = 0; iLoop < DbConn.dbDataSet.Tables[sTableName].Rows.Count; iLoop++)
            {
                // The loop reads the named table even when the open reported failure. Each
                // occupation code is looked up under category "OCU": code "ENG" with description
                // "Engineer" becomes "ENG(Engineer)", and an empty description leaves the trimmed
                // code.
                System.Data.DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[iLoop];
                string occp = adpCompany.GetDescription(ref DbConn, bWithTrans, dr["OCCUPATION"].ToString().Trim(), "OCU");
                dr["OCCUPATION"] = (occp == "" ? dr["OCCUPATION"].ToString().Trim() : dr["OCCUPATION"].ToString().Trim() + "(" + occp + ")");
            }

            // The connection's error text is copied to ErrMsg only on failure, after the
            // occupation loop.
            if (blnResult == false)
                ErrMsg = DbConn.ErrMsg;

            return blnResult;
        }

    }
}
