/*
 * Helpers for payroll reports. They build SQL filter fragments from the EPayrollToken kept in the
 * ASP.NET session, give payroll transaction tables a display order through an INTSORT rank column,
 * and expand yyyyMM period ranges into lists, tables or SQL IN lists. They also assemble
 * employee-selection queries and check that required tables, columns, data and functions exist in
 * SQL Server. The query builders share one pattern: a fixed SELECT, then the UQuery fragment, a
 * period condition, the XQuery fragment, a last-payment-date condition and, in some overloads, the
 * wage filter. Because the fragments are joined as raw text, each must start with its own
 * connector such as AND. Members that read the session need a current request that already holds
 * an EPayrollToken.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Web.Misc;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Only static members and no fields, so each result depends on the arguments, the current
    /// session token, or fixed values.
    /// </summary>
    public class ReportEngine
    {

        #region IsHideWage/HideWage/XQuery
        /// <summary>
        /// True only when the token's SIsWageHIde flag is exactly "Y". The value "Q", which
        /// HideWage turns into a filter, gives false here, and so does any other value. A missing
        /// token makes the property read throw.
        /// </summary>
        public static bool IsHideWage()
        {
            string HWI = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            if (HWI == "Y")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns a WHERE-clause fragment that begins with AND, so the caller must already have a
        /// WHERE. "Y" adds EMP_NO='', which keeps only rows with a blank employee number. "Q"
        /// removes the employees that the session's WQUERY condition selects. Any other flag
        /// returns an empty string, so no rows are filtered.
        /// </summary>
        public static string HideWage()
        {
            string returnString = string.Empty;

            string HWI = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string HWQ = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (HWI == "Y")
                returnString = "\r\nAND EMPLOYEE.EMP_NO=''\r\n";
            else if (HWI == "Q")
                returnString = "\r\nAND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + HWQ + ")\r\n";
            return returnString;
        }

        /// <summary>
        /// Returns the session XQuery followed by CRLF, or an empty string when XQuery is "". A
        /// null XQuery is not equal to "", so it gives just "\r\n".
        /// </summary>
        public static string XQuery()
        {
            string strQuery = string.Empty;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "\r\n";
            return strQuery;
        }

        /// <summary>
        /// Each dictionary key is replaced by its value with plain case-sensitive string.Replace.
        /// This retargets column names, for example EMPLOYEE.COMPANY_CODE to EMPSERV.COMPANY. The
        /// pairs are applied one after another to the result so far, so a key that is part of
        /// another key, or of an earlier value, changes later matches.
        /// </summary>
        public static string XQuery(System.Collections.Generic.Dictionary<string, string> strSqlToReplace)
        {
            string query = XQuery();
            // Skips the replacements when the fragment is only whitespace, as with the bare "\r\n"
            // that a null XQuery produces.
            if (!string.IsNullOrEmpty(query.Trim()))
            {
                foreach (KeyValuePair<string, string> pair in strSqlToReplace)
                    query = query.Replace(pair.Key.ToString(), pair.Value.ToString());
            }

            return query;
        }

        /// <summary>
        /// The fragment comes from EMSGlobal.EmsGlobalQuery and is wrapped in four leading spaces
        /// and a trailing CRLF. The result is therefore never empty, even when the underlying query
        /// is.
        /// </summary>
        public static string UQuery()
        {
            string strQuery = string.Empty;
            EMSGlobal myEMSGlobal = new EMSGlobal();
            strQuery = myEMSGlobal.EmsGlobalQuery();
            return "    " + strQuery + "\r\n";
        }

        /// <summary>
        /// Same replace loop as the XQuery overload. The Trim test matters here because UQuery()
        /// always returns at least its padding.
        /// </summary>
        public static string UQuery(System.Collections.Generic.Dictionary<string, string> strSqlToReplace)
        {
            string query = UQuery();
            if (!string.IsNullOrEmpty(query.Trim()))
            {
                foreach (KeyValuePair<string, string> pair in strSqlToReplace)
                    query = query.Replace(pair.Key.ToString(), pair.Value.ToString());
            }
            return query;
        }

        /// <summary>
        /// The table and field names are inserted as they are, unquoted. For example
        /// ("PAYHIST","PAYCODE") gives "AND PAYHIST.PAYCODE NOT IN ('NVC', ...)", which drops the
        /// five listed pay codes from the result.
        /// </summary>
        public static string ExcludeFixedPayCodeFromQuery(string TableName, string FieldName)
        {
            string strQuery = string.Empty;
            strQuery += "\r\nAND " + TableName + "." + FieldName +
                                " NOT IN ('NVC', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL')\r\n";
            return strQuery;
        }
        #endregion IsHideWage/HideWage/XQuery

        #region Sorting
        /// <summary>
        /// Ranks each row by TRANSTYPE and then PAYCODE, and returns a new table ordered by that
        /// rank and then by SortColumn. The input table is changed, because it gains the INTSORT
        /// column, but its row order stays the same. Rows that match no case keep a null INTSORT,
        /// which DataView sorting places before ranked rows.
        /// </summary>
        public static DataTable Sorting(DataTable dt, string SortColumn)
        {
            // Removing an existing INTSORT first lets the method run again on the same table
            // without a duplicate-column exception.
            if (dt.Columns.Contains("INTSORT")) dt.Columns.Remove("INTSORT");
            // Added without a type, so INTSORT is a string column. Every rank here has four
            // digits, so text order matches numeric order: "1001" sorts before "1010".
            dt.Columns.Add("INTSORT");

            foreach (DataRow drTable in dt.Rows)
            {
                // The table must have TRANSTYPE and PAYCODE columns; reading a missing column
                // throws.
                switch (drTable["TRANSTYPE"].ToString().Trim())
                {
                    case "WAGES":
                        switch (drTable["PAYCODE"].ToString().Trim())
                        {
                            case "BASIC":
                                drTable["INTSORT"] = 1000;
                                break;

                            case "TOTAL_NPL":
                                drTable["INTSORT"] = 1010;
                                break;

                            case "OTAMT":
                                drTable["INTSORT"] = 1015;
                                break;

                            case "GROSS_WAGE":
                                drTable["INTSORT"] = 1110;
                                break;

                            case "CPF_WAGE":
                                drTable["INTSORT"] = 1115;
                                break;

                            case "TOTAL_BONUS":
                                drTable["INTSORT"] = 1120;
                                break;

                            // CPFEMP rows get one of two ranks. With a CODEDESCR column, a
                            // description starting with EMPLOYEE (case-insensitive) gets 1200,
                            // just before NETT_WAGE at 1300; any other description gets 1400,
                            // after it. Without CODEDESCR, the AMT_EE/AMT_ER columns decide, and
                            // without either set the row stays unranked.
                            case "CPFEMP":
                                if (dt.Columns.Contains("CODEDESCR"))
                                {
                                    if (drTable["CODEDESCR"].ToString().Trim().ToUpper().StartsWith("EMPLOYEE"))
                                        drTable["INTSORT"] = 1200;
                                    else
                                        drTable["INTSORT"] = 1400;
                                }
                                else if (dt.Columns.Contains("AMT_EE") && dt.Columns.Contains("AMT_ER"))
                                {
                                    // Any non-zero AMT_EE counts, including negative amounts. A
                                    // null amount becomes "" after ToString, which makes
                                    // decimal.Parse throw. Parsing follows the current culture.
                                    if (decimal.Parse(drTable["AMT_EE"].ToString()) != 0.00M)
                                        drTable["INTSORT"] = 1200;
                                    else
                                        drTable["INTSORT"] = 1400;
                                }
                                break;

                            case "NETT_WAGE":
                                drTable["INTSORT"] = 1300;
                                break;

                            case "FWL":
                                drTable["INTSORT"] = 3200;
                                break;

                            case "SDF":
                                drTable["INTSORT"] = 3300;
                                break;

                            case "TOTAL_CPF":
                                drTable["INTSORT"] = 3310;
                                break;
                        }
                        break;
                    // Rows with a blank TRANSTYPE are ranked only for these four pay codes, at
                    // 1410 to 1413, after the 1400 rank. Other pay codes stay unranked.
                    case "":
                        if (drTable["PAYCODE"].ToString().Trim() == "CPFOWWAGE") drTable["INTSORT"] = 1410;
                        else if (drTable["PAYCODE"].ToString().Trim() == "CPFAWWAGE") drTable["INTSORT"] = 1411;
                        else if (drTable["PAYCODE"].ToString().Trim() == "AdditionEWage") drTable["INTSORT"] = 1412;
                        else if (drTable["PAYCODE"].ToString().Trim() == "ACTUAL_AW_PAID") drTable["INTSORT"] = 1413;
                        break;
                    case "NPL_HOUR":
                        drTable["INTSORT"] = 4100;
                        break;
                    case "NPL_DAY":
                        drTable["INTSORT"] = 4200;
                        break;
                    // ALLOW rows go to 1100, between OTAMT (1015) and GROSS_WAGE (1110), only when
                    // both AMOUNT1 and AMOUNT2 are negative. Otherwise they go to 1001, right
                    // after BASIC. For example -50/-50 gives 1100, while -50/0 gives 1001.
                    case "ALLOW":
                        if (dt.Columns.Contains("AMOUNT1") && dt.Columns.Contains("AMOUNT2"))
                        {
                            if (decimal.Parse(drTable["AMOUNT1"].ToString()) < 0.00M && decimal.Parse(drTable["AMOUNT2"].ToString()) < 0.00M)
                                drTable["INTSORT"] = 1100;
                            else
                                drTable["INTSORT"] = 1001;
                        }
                        else if (dt.Columns.Contains("AMT_EE") && dt.Columns.Contains("AMT_ER"))
                        {
                            // In the fallback layout, a non-zero AMT_ER decides the 1100 rank
                            // instead.
                            if (decimal.Parse(drTable["AMT_ER"].ToString()) != 0.00M)
                                drTable["INTSORT"] = 1100;
                            else
                                drTable["INTSORT"] = 1001;
                        }
                        break;
                    case "ABSENT":
                        drTable["INTSORT"] = 3500;
                        break;
                    case "OVERTIME":
                        drTable["INTSORT"] = 4000;
                        break;
                    case "SHIFT":
                        drTable["INTSORT"] = 4500;
                        break;

                }
            }

            // SortColumn is inserted into DataView.Sort as it is, so it must name a column of the
            // table. ToTable copies the rows in view order into a new table, which the method
            // returns.
            DataView dv = new DataView(dt);
            dv.Sort = "INTSORT," + SortColumn;
            return dv.ToTable();
        }

        /// <summary>
        /// Ranks rows by TRANSTYPE and PAYCODE_SORT for pay history. The order is basic pay, then
        /// time-based items, then allowances, then gross wage, then wage bases and contributions,
        /// then net wage, then SDF and FWL. Codes that share a rank, such as CPF_WAGE and EPF_WAGE,
        /// are then ordered by SecondSortColumn.
        /// </summary>
        public static DataTable Sorting_PayHistory(DataTable dt, string SecondSortColumn)
        {
            const int BASIC = 1000;
            const int NPL_DAY_HOUR = 1010;
            const int ABSENT = 1020;
            const int OVERTIME = 1030;
            const int SHIFT = 1040;
            const int RESTDAY = 1050;

            const int ALLOW_ADD = 1100;
            const int ALLOW_DED = 1200;
            const int GROSS_WAGE = 1300;
            const int ALLOW_ADD_O = 1301;
            const int ALLOW_DED_O = 1302;
            const int ALLOW_PER = 1303;

            const int EIS_WAGE = 1304;
            const int CPF_WAGE = 1400;
            const int SOCSO_WAGE = 1401;
            const int PCB_Y1_WAGE = 1402;
            const int PCB_YT_WAGE = 1403;

            const int EIS_EMP = 1499;
            const int CPFEMP = 1500;
            const int VOLCPF = 1502;
            const int SOCSO_EMP = 1503;
            const int NETT_WAGE = 1600;
            const int SDF = 1610;
            const int FWL = 1620;

            if (dt.Columns.Contains("INTSORT")) dt.Columns.Remove("INTSORT");
            // INTSORT is again a string column. The ranks 0, the four-digit constants and 9999
            // still compare correctly as text.
            dt.Columns.Add("INTSORT");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    case "WAGES":
                        switch (dr["PAYCODE_SORT"].ToString().Trim())
                        {
                            case "BASIC":
                                dr["INTSORT"] = BASIC;
                                break;
                            case "NETT_WAGE":
                                dr["INTSORT"] = NETT_WAGE;
                                break;
                            case "GROSS_WAGE":
                                dr["INTSORT"] = GROSS_WAGE;
                                break;
                            case "EIS_WAGE":
                                dr["INTSORT"] = EIS_WAGE;
                                break;
                            case "CPF_WAGE":
                            case "EPF_WAGE":
                                dr["INTSORT"] = CPF_WAGE;
                                break;
                            case "SOCSO_WAGE":
                                dr["INTSORT"] = SOCSO_WAGE;
                                break;
                            case "PCB_Y1_WAGE":
                                dr["INTSORT"] = PCB_Y1_WAGE;
                                break;
                            case "PCB_YT_WAGE":
                                dr["INTSORT"] = PCB_YT_WAGE;
                                break;
                            case "EIS_EMP":
                                dr["INTSORT"] = EIS_EMP;
                                break;
                            case "CPFEMP":
                            case "EPF_EMP":
                                dr["INTSORT"] = CPFEMP;
                                break;
                            case "VOLCPF":
                            case "EPFVOL_EMP":
                            case "JKN":
                                dr["INTSORT"] = VOLCPF;
                                break;
                            case "SOCSO_EMP":
                            case "JMP":
                                dr["INTSORT"] = SOCSO_EMP;
                                break;
                            case "SDF":
                                dr["INTSORT"] = SDF;
                                break;
                            case "FWL":
                                dr["INTSORT"] = FWL;
                                break;
                            // A WAGES pay code not listed here gets 9999, so it sorts after every
                            // named code.
                            default:
                                dr["INTSORT"] = 9999;
                                break;
                        }
                        break;
                    case "NPL_DAY":
                        dr["INTSORT"] = NPL_DAY_HOUR;
                        break;
                    case "NPL_HOUR":
                        dr["INTSORT"] = NPL_DAY_HOUR;
                        break;
                    case "ABSENT":
                        dr["INTSORT"] = ABSENT;
                        break;
                    case "OVERTIME":
                        dr["INTSORT"] = OVERTIME;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = SHIFT;
                        break;
                    case "RESTDAY":
                        dr["INTSORT"] = RESTDAY;
                        break;
                    case "ALLOW":
                        // These five codes always get ALLOW_PER (1303), whatever their amount.
                        if (dr["PAYCODE_SORT"].ToString().Trim() == "CDAC" ||
                            dr["PAYCODE_SORT"].ToString().Trim() == "MOSQ" || dr["PAYCODE_SORT"].ToString().Trim() == "SINDA" || dr["PAYCODE_SORT"].ToString().Trim() == "EUCF" || dr["PAYCODE_SORT"].ToString().Trim() == "COMC")
                        {
                            dr["INTSORT"] = ALLOW_PER;
                        }
                        else
                        {
                            // Other allowances are split by the sign of AMT_EE and by IS_GROSS. A
                            // positive amount with IS_GROSS other than "D" gets 1100, before gross
                            // wage; a positive amount with "D" gets 1301, after it. Zero or
                            // negative amounts map the same way to 1200 or 1302. The table needs
                            // AMT_EE and IS_GROSS columns, and a null AMT_EE throws.
                            if (decimal.Parse(dr["AMT_EE"].ToString()) > 0.00M)
                            {
                                if (dr["IS_GROSS"].ToString() != "D")
                                    dr["INTSORT"] = ALLOW_ADD;
                                else
                                    dr["INTSORT"] = ALLOW_ADD_O;
                            }
                            else
                            {
                                if (dr["IS_GROSS"].ToString() != "D")
                                    dr["INTSORT"] = ALLOW_DED;
                                else
                                    dr["INTSORT"] = ALLOW_DED_O;
                            }
                        }
                        break;
                    // Any unlisted TRANSTYPE gets 0 and sorts first.
                    default:
                        dr["INTSORT"] = 0;
                        break;
                }
            }

            DataView dv = new DataView(dt);
            dv.Sort = "INTSORT," + SecondSortColumn;
            return dv.ToTable();
        }

        /// <summary>
        /// Uses the same matching rules as Sorting_PayHistory but a different order. Earnings come
        /// first, then NPL, absence and deductions, then contributions, SDF and FWL, and only then
        /// gross wage, wage bases and net wage. PCB_Y1_WAGE and PCB_YT_WAGE have no case here, so
        /// they fall to 9999.
        /// </summary>
        public static DataTable Sorting_PayHistory_DetailedPayroll(DataTable dt, string SecondSortColumn)
        {
            const int BASIC = 1000;
            const int OVERTIME = 1010;
            const int SHIFT = 1020;
            const int RESTDAY = 1030;
            const int ALLOW_ADD = 1040;
            const int NPL_DAY_HOUR = 1050;
            const int ABSENT = 1060;
            const int ALLOW_DED = 1070;

            const int CPFEMP = 1080;
            const int VOLCPF = 1090;
            const int SOCSO_EMP = 1100;
            const int SDF = 1200;
            const int FWL = 1201;

            const int GROSS_WAGE = 1300;
            const int ALLOW_ADD_O = 1301;
            const int ALLOW_DED_O = 1302;
            const int ALLOW_PER = 1303;

            const int EIS_WAGE = 1304;
            const int CPF_WAGE = 1400;
            const int SOCSO_WAGE = 1401;
            const int EIS_EMP = 1402;
            const int NETT_WAGE = 1600;


            if (dt.Columns.Contains("INTSORT")) dt.Columns.Remove("INTSORT");
            dt.Columns.Add("INTSORT");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    case "WAGES":
                        switch (dr["PAYCODE_SORT"].ToString().Trim())
                        {
                            case "BASIC":
                                dr["INTSORT"] = BASIC;
                                break;
                            case "NETT_WAGE":
                                dr["INTSORT"] = NETT_WAGE;
                                break;
                            case "GROSS_WAGE":
                                dr["INTSORT"] = GROSS_WAGE;
                                break;
                            case "EIS_WAGE":
                                dr["INTSORT"] = EIS_WAGE;
                                break;
                            case "CPF_WAGE":
                            case "EPF_WAGE":
                                dr["INTSORT"] = CPF_WAGE;
                                break;
                            case "SOCSO_WAGE":
                                dr["INTSORT"] = SOCSO_WAGE;
                                break;
                            case "EIS_EMP":
                                dr["INTSORT"] = EIS_EMP;
                                break;
                            case "CPFEMP":
                            case "EPF_EMP":
                                dr["INTSORT"] = CPFEMP;
                                break;
                            case "VOLCPF":
                            case "EPFVOL_EMP":
                            case "JKN":
                                dr["INTSORT"] = VOLCPF;
                                break;
                            case "SOCSO_EMP":
                            case "JMP":
                                dr["INTSORT"] = SOCSO_EMP;
                                break;
                            case "SDF":
                                dr["INTSORT"] = SDF;
                                break;
                            case "FWL":
                                dr["INTSORT"] = FWL;
                                break;
                            default:
                                dr["INTSORT"] = 9999;
                                break;
                        }
                        break;
                    case "NPL_DAY":
                        dr["INTSORT"] = NPL_DAY_HOUR;
                        break;
                    case "NPL_HOUR":
                        dr["INTSORT"] = NPL_DAY_HOUR;
                        break;
                    case "ABSENT":
                        dr["INTSORT"] = ABSENT;
                        break;
                    case "OVERTIME":
                        dr["INTSORT"] = OVERTIME;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = SHIFT;
                        break;
                    case "RESTDAY":
                        dr["INTSORT"] = RESTDAY;
                        break;
                    case "ALLOW":
                        if (dr["PAYCODE_SORT"].ToString().Trim() == "CDAC" ||
                            dr["PAYCODE_SORT"].ToString().Trim() == "MOSQ" || dr["PAYCODE_SORT"].ToString().Trim() == "SINDA" || dr["PAYCODE_SORT"].ToString().Trim() == "EUCF" || dr["PAYCODE_SORT"].ToString().Trim() == "COMC")
                        {
                            dr["INTSORT"] = ALLOW_PER;
                        }
                        else
                        {
                            if (decimal.Parse(dr["AMT_EE"].ToString()) > 0.00M)
                            {
                                if (dr["IS_GROSS"].ToString() != "D")
                                    dr["INTSORT"] = ALLOW_ADD;
                                else
                                    dr["INTSORT"] = ALLOW_ADD_O;
                            }
                            else
                            {
                                if (dr["IS_GROSS"].ToString() != "D")
                                    dr["INTSORT"] = ALLOW_DED;
                                else
                                    dr["INTSORT"] = ALLOW_DED_O;
                            }
                        }
                        break;
                    default:
                        dr["INTSORT"] = 0;
                        break;
                }
            }

            DataView dv = new DataView(dt);
            dv.Sort = "INTSORT," + SecondSortColumn;
            return dv.ToTable();
        }

        /// <summary>
        /// Ranks rows for a three-key sort. Unlike the other overloads, INTSORT is typed int, so
        /// ordering is numeric. NETT_WAGE is 11012, so it sorts after every other rank, including
        /// ANN_LEAVE at 1018.
        /// </summary>
        public static DataTable Sorting(DataTable dt, string SecondSortColumn, string ThirdSortColumn)
        {
            const int BASIC = 999;
            const int LEAVE = 1000;
            const int NPL = 1001;
            const int ABSENT = 1002;
            const int OVERTIME = 1003;
            const int SHIFT = 1004;
            const int RESTAMT = 1005;
            const int ALLOW_ADD = 1006;
            const int ALLOW_DED = 1007;
            const int GROSS_WAGE = 1008;
            const int CPF_WAGE = 1009;
            const int CPFEMP = 1011;
            const int NETT_WAGE = 11012;
            const int STATUTORY = 1013;
            const int FWL = 1014;
            const int CPFOW = 1015;
            const int CPFAW = 1016;
            const int ACTUAL_AW = 1017;
            const int ANN_LEAVE = 1018;

            if (dt.Columns.Contains("INTSORT")) dt.Columns.Remove("INTSORT");
            dt.Columns.Add("INTSORT", typeof(int));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    case "WAGES":
                        // WAGES pay codes not listed here get no value and keep a null rank,
                        // because this inner switch has no default.
                        switch (dr["PAYCODE_SORT"].ToString().Trim())
                        {
                            case "BASIC":
                                dr["INTSORT"] = BASIC;
                                break;
                            case "NETT_WAGE":
                                dr["INTSORT"] = NETT_WAGE;
                                break;
                            case "GROSS_WAGE":
                                dr["INTSORT"] = GROSS_WAGE;
                                break;
                            case "CPFEMP":
                                dr["INTSORT"] = CPFEMP;
                                break;
                            case "CPF_WAGE":
                                dr["INTSORT"] = CPF_WAGE;
                                break;
                            case "SDF":
                            case "JKK":
                            case "JKM":
                            case "JKN":
                            case "JMP":
                            case "JPK":
                                dr["INTSORT"] = STATUTORY;
                                break;
                            case "FWL":
                                dr["INTSORT"] = FWL;
                                break;
                            case "RESTAMT":
                                dr["INTSORT"] = RESTAMT;
                                break;
                            case "ANLV_BAL":
                                dr["INTSORT"] = ANN_LEAVE;
                                break;
                        }
                        break;
                    case "NPL_DAY":
                        dr["INTSORT"] = NPL;
                        break;
                    case "NPL_HOUR":
                        dr["INTSORT"] = NPL;
                        break;
                    case "ABSENT":
                        dr["INTSORT"] = ABSENT;
                        break;
                    case "OVERTIME":
                        dr["INTSORT"] = OVERTIME;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = SHIFT;
                        break;
                    // A RESTDAY transaction shares the RESTAMT rank with the RESTAMT wage code.
                    case "RESTDAY":
                        dr["INTSORT"] = RESTAMT;
                        break;
                    case "LEAVE":
                        dr["INTSORT"] = LEAVE;
                        break;
                    case "ALLOW":
                        // Only the sign of AMT_EE matters here; IS_GROSS is not read. Zero counts
                        // as a deduction.
                        if (decimal.Parse(dr["AMT_EE"].ToString()) > 0.00M)
                            dr["INTSORT"] = ALLOW_ADD;
                        else
                            dr["INTSORT"] = ALLOW_DED;
                        break;
                    // Transaction types with no case of their own are ranked by pay code. The
                    // three wage-breakdown codes get 1015 to 1017, and everything else gets 0.
                    default:
                        switch (dr["PAYCODE_SORT"].ToString().Trim())
                        {
                            case "CPFOWWAGE":
                                dr["INTSORT"] = CPFOW;
                                break;
                            case "CPFAWWAGE":
                                dr["INTSORT"] = CPFAW;
                                break;
                            case "ACTUAL_AW_PAID":
                                dr["INTSORT"] = ACTUAL_AW;
                                break;
                            default:
                                dr["INTSORT"] = 0;
                                break;
                        }
                        break;
                }
            }

            DataView dv = new DataView(dt);
            // For SINGAPORE, the ID column sorts between the second and third keys, so the table
            // must have an ID column in that case or setting Sort throws.
            if (EPayrollSession.Country == "SINGAPORE")
                dv.Sort = "INTSORT," + SecondSortColumn + ",ID," + ThirdSortColumn;
            else
                dv.Sort = "INTSORT," + SecondSortColumn + "," + ThirdSortColumn;

            return dv.ToTable();
        }


        #endregion Sorting


        #region UIDecimalPlace
        /// <summary>
        /// Fixed at two decimal places.
        /// </summary>
        public static int DecimalPlace
        {
            get
            {
                return 2;
            }
        }
        #endregion UIDecimalPlace

        #region UIDateFormat
        /// <summary>
        /// Day first with two-digit day and month, for example 5 March 2024 gives "05/03/2024". The
        /// "/" is the culture's date separator when formatting or parsing.
        /// </summary>
        public static string UIDateFormat
        {
            get
            {
                return "dd/MM/yyyy";
            }
        }
        #endregion UIDateFormat

        #region UITimeFormat
        /// <summary>
        /// "hh" is the 12-hour clock and the pattern has no AM/PM part, so 13:05:00 and 01:05:00
        /// both print as "01:05:00".
        /// </summary>
        public static string UITimeFormat
        {
            get
            {
                return "hh:mm:ss";
            }
        }
        #endregion UITimeFormat

        /// <summary>
        /// Null or empty input gives the DateTime.MinValue sentinel. Any other text must match
        /// UIDateFormat exactly under the current culture, or ParseExact throws; for example
        /// "2024-03-05" throws.
        /// </summary>
        public static DateTime GetDateTime(string value)
        {
            if (string.IsNullOrEmpty(value))
                return DateTime.MinValue;
            else
                return DateTime.ParseExact(value, UIDateFormat, null);
        }

        /// <summary>
        /// The inverse of GetDateTime: MinValue becomes an empty string, so an empty field survives
        /// a round trip through both methods.
        /// </summary>
        public static string GetDateTimeText(DateTime value)
        {
            if (value == DateTime.MinValue)
                return string.Empty;
            else
                return value.ToString(UIDateFormat);
        }

        /// <summary>
        /// A numeric format pattern with thousands grouping and two decimals, for example 1234.5
        /// gives "1,234.50".
        /// </summary>
        public static string CustomAsposeCellStyle
        {
            get
            {
                return "#,##0.00";
            }
        }

        /// <summary>
        /// Walks the list in its own order. It starts collecting at the first item whose trimmed
        /// value equals empNoFrom and stops after the item equal to empNoTo. For values A01, A02,
        /// A03, A04 with range A02 to A03, the result is "'A02','A03'". The range follows list
        /// position, not string order.
        /// </summary>
        public static string GetEmployeeListQueryString(System.Collections.Generic.List<ListItem> employeeList, string empNoFrom, string empNoTo)
        {
            bool found = false;
            string queryString = string.Empty;
            foreach (ListItem item in employeeList)
            {
                // If empNoTo appears before empNoFrom, the loop breaks before anything is
                // collected. If empNoTo never appears, collecting runs to the end of the list.
                if (item.Value.Trim().Equals(empNoFrom.Trim()))
                    found = true;

                if (found)
                    queryString += "'" + item.Value.Trim().Replace("'", "''") + "',";

                if (item.Value.Trim().Equals(empNoTo.Trim()))
                    break;
            }

            // Drops the trailing comma. With nothing collected it returns "''", so an IN ('')
            // built from it still parses and matches only blank values.
            return (!string.IsNullOrEmpty(queryString)) ? queryString.Substring(0, queryString.Length - 1) : "''";
        }

        /// <summary>
        /// Both periods are yyyyMM strings. For 202311 to 202402 the result is
        /// '202311','202312','202401','202402'. Input shorter than six characters, or with
        /// non-digits in those positions, throws.
        /// </summary>
        public static string GetPeriodRangeQueryString(string fromPeriod, string toPeriod)
        {
            int year1 = Convert.ToInt32(fromPeriod.Substring(0, 4));
            int month1 = Convert.ToInt32(fromPeriod.Substring(4, 2));

            int year2 = Convert.ToInt32(toPeriod.Substring(0, 4));
            int month2 = Convert.ToInt32(toPeriod.Substring(4, 2));

            string queryString = string.Empty;
            // If toPeriod's year is earlier than fromPeriod's year, no loop runs and the result is
            // "''". If the years match but the month goes backwards, the break is never reached:
            // 202405 to 202402 yields 202405 through 202412.
            for (int i = year1; i <= year2; i++)
            {
                for (int j = month1; j <= 12; j++)
                {
                    // Months are padded to two digits, so January of 2024 becomes '202401'.
                    queryString += "'" + i.ToString() + j.ToString("00") + "',";

                    if (i == year2 && j == month2)
                        break;
                }
                // Every year after the first starts again from January.
                month1 = 1;
            }

            return (!string.IsNullOrEmpty(queryString.Trim())) ? queryString.Substring(0, queryString.Length - 1) : "''";
        }

        /// <summary>
        /// Lists the same periods as GetPeriodRangeQueryString, in the same order and with the same
        /// edge cases, as unquoted strings. The list is empty, never null, when nothing is
        /// produced.
        /// </summary>
        public static System.Collections.Generic.List<string> GetPeriods(string fromPeriod, string toPeriod)
        {
            int year1 = Convert.ToInt32(fromPeriod.Substring(0, 4));
            int month1 = Convert.ToInt32(fromPeriod.Substring(4, 2));

            int year2 = Convert.ToInt32(toPeriod.Substring(0, 4));
            int month2 = Convert.ToInt32(toPeriod.Substring(4, 2));

            System.Collections.Generic.List<string> listPeriod = new System.Collections.Generic.List<string>();

            for (int i = year1; i <= year2; i++)
            {
                for (int j = month1; j <= 12; j++)
                {
                    listPeriod.Add(i.ToString() + j.ToString("00"));

                    if (i == year2 && j == month2)
                        break;
                }
                month1 = 1;
            }

            return listPeriod;
        }

        /// <summary>
        /// Puts each period from GetPeriods into its own row of a one-column string table named
        /// tableName. The table has no rows when the range yields none.
        /// </summary>
        public static DataTable GetPeriods(string fromPeriod, string toPeriod, string tableName)
        {
            DataTable dt = new DataTable(tableName);
            dt.Columns.Add("PERIOD");

            System.Collections.Generic.List<string> listPeriod = GetPeriods(fromPeriod, toPeriod);
            if (listPeriod != null && listPeriod.Count > 0)
            {
                foreach (string period in listPeriod)
                {
                    DataRow dr = dt.NewRow();
                    dr["PERIOD"] = period;
                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }

        /// <summary>
        /// Builds a query for the distinct, right-trimmed employee numbers with an EMPSERV record
        /// in the period, using only the session token's filters.
        /// </summary>
        public static string GetEmployeeInQuery(string period)
        {
            Query q = new Query();
            // The global filter is written against EMPLOYEE company columns. The replacement
            // points those names at EMPSERV.COMPANY so the filter applies to the service record
            // for the period.
            q.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
            { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            // This is the raw token value, without the CRLF that XQuery() adds. It is appended
            // directly after the period condition, so it has to be a fragment that continues the
            // WHERE clause.
            q.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            q.WageQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            q.Period = period.Trim();

            string queryString = @"SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";
            if (!string.IsNullOrEmpty(q.UQuery.Trim()))
                queryString += q.UQuery.Trim();

            // A non-empty PeriodIn list is used as an IN filter; otherwise the single Period is
            // matched, with its quotes doubled.
            if (!string.IsNullOrEmpty(q.PeriodIn.Trim()))
                queryString += " AND EMPSERV.PERIOD IN (" + q.PeriodIn.Trim() + ")";
            else
                queryString += "\r\n AND EMPSERV.PERIOD = '" + q.Period.Trim().Replace("'", "''") + "'";

            // Keeps employees with no last payment date, the 1900-01-01 placeholder, or a last
            // payment in or after the period's year. For period 202403, LEFT gives '2024', which
            // SQL Server compares as a number with YEAR(...). A last payment on 2023-12-31 is
            // excluded, while one on 2024-01-15 is kept.
            queryString += q.XQuery + "\r\n" +
                @" AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + q.Period.ToString().Trim().Replace("'", "''") + "',4) <=YEAR(LAST_PAYMENT_DATE))";

            return queryString;
        }

        /// <summary>
        /// Same base query as the session overload, but the filters come from the caller's Query,
        /// followed by the wage filter and optional employee, department and cost-centre limits.
        /// </summary>
        public static string GetEmployeeInQuery(string empFrom, string empTo, string depFromTo, string cstFromTo, Query query)
        {
            string queryString = @"SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";
            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                queryString += query.UQuery.Trim();

            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                queryString += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                queryString += "\r\n AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";

            queryString += query.XQuery + "\r\n" +
                @" AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + "',4) <=YEAR(LAST_PAYMENT_DATE)) ";

            // WageQuery is appended as it is, so it must be SQL text starting with a connector,
            // such as HideWage() output, or empty.
            queryString += query.WageQuery;

            // With both bounds the range uses BETWEEN, which includes both ends. With one bound it
            // uses >= or <=, and with none it adds nothing. Employee numbers are compared as
            // strings under the database collation.
            queryString += (!string.IsNullOrEmpty(empFrom) && !string.IsNullOrEmpty(empTo)) ? " AND EMPLOYEE.EMP_NO BETWEEN '" + empFrom.Replace("'", "''") + "' AND '" + empTo.Replace("'", "''") + "' " :
                (!string.IsNullOrEmpty(empFrom)) ? "AND EMPLOYEE.EMP_NO >= '" + empFrom.Replace("'", "''") + "' " :
                (!string.IsNullOrEmpty(empTo)) ? "AND EMPLOYEE.EMP_NO <= '" + empTo.Replace("'", "''") + "' " : "";

            // depFromTo and cstFromTo go inside IN (...) unchanged, so they must already be
            // quoted, comma-separated lists, such as GetEmployeeListQueryString output.
            queryString += (!string.IsNullOrEmpty(depFromTo)) ? " AND EMPSERV.DEPARTMENT IN (" + depFromTo + ")" : "";

            queryString += (!string.IsNullOrEmpty(cstFromTo)) ? " AND EMPSERV.COST_CENTRE IN (" + cstFromTo + ")" : "";

            return queryString;
        }

        /// <summary>
        /// Adds a column only if sys.columns does not already list it for that table, so repeated
        /// calls are harmless. dataType is raw SQL such as "VARCHAR(20)". In SQL Server, adding a
        /// NOT NULL column with no default to a table that already has rows fails.
        /// </summary>
        public static void CreateNewFieldIfNotExists(string tableName, string columnName, string dataType, bool isNullable, ref DbConnect dbConn)
        {
            string nullConstraint = (isNullable) ? "NULL" : "NOT NULL";

            // The names are escaped only inside the N'...' lookups. In the ALTER statement the
            // table name is bare and the column name is inside square brackets.
            string queryString = "IF NOT EXISTS(SELECT * FROM sys.columns WHERE[name] = N'" + columnName.Replace("'", "''") + "' AND [object_id] = OBJECT_ID(N'" + tableName.Replace("'", "''") + "')) " +
                "\nBEGIN " +
                "\nALTER TABLE " + tableName + " ADD[" + columnName + "] " + dataType + " " + nullConstraint + " " +
                "\nEND ";
            // The returned flag is not read. Any text that dbConn.ErrMsg holds after the call is
            // treated as failure and raised as an Exception.
            bool success = dbConn.ExecuteNonQuery(queryString, false);
            if (!string.IsNullOrEmpty(dbConn.ErrMsg))
            {
                string errorMessage = "Failed to create new field in database: " + dbConn.ErrMsg.Trim();
                throw new Exception(errorMessage);
            }
        }


        public static string GetTempEmployeeQuery(Query query)
        {
            // EMP_NO here holds at most 12 characters; with SQL Server's default ANSI_WARNINGS, a
            // longer employee number makes the insert fail with a truncation error.
            string queryString = @"DECLARE @TEMPEMP TABLE (EMP_NO VARCHAR(12)) 
 INSERT INTO @TEMPEMP ";
            queryString += @"
 SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";
            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                queryString += query.UQuery.Trim();

            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                queryString += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                queryString += "\r\n AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";

            queryString += query.XQuery + "\r\n" +
                @" AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + "',4) <=YEAR(LAST_PAYMENT_DATE)) ";

            queryString += query.WageQuery;
            queryString += "\r\n ORDER BY EMP_NO ";
            return queryString;
        }

        /// <summary>
        /// Each key names a table; an empty or null value means "check the table", and any other
        /// value means "check this column in that table". Missing items are collected into
        /// outputMsg as HTML lines. The method returns true when none are missing, and also for a
        /// null or empty dictionary, in which case outputMsg holds only its header.
        /// </summary>
        public static bool AreColumnsExists(Dictionary<string, string> tableColumn, ref string outputMsg, ref DbConnect dbConn)
        {
            outputMsg = "Missing Tables/Columns: <br/>";
            List<string> lstResult = new List<string>();

            if (tableColumn != null && tableColumn.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in tableColumn)
                {
                    if (item.Value == string.Empty || item.Value == null || item.Value == "")
                    {
                        // A table counts as present if it has at least one column. The match is on
                        // the table name alone, so a table of that name in any schema counts.
                        var isTableExist = "SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID  WHERE  T.NAME = '" + item.Key.Replace("'", "''") + "' ) THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";
                        // The result starts at 1, so the item counts as present unless
                        // ExecuteScalar stores 0.
                        int isTableResult = 1;
                        dbConn.ExecuteScalar(isTableExist, false, ref isTableResult);

                        if (isTableResult == 0)
                        {
                            // The first missing item is preceded by "<br/> " and later ones by ",
                            // <br/>". With two missing tables A and B, the text after the header
                            // reads "<br/> A, <br/>B".
                            outputMsg += (lstResult.Count == 0) ? "<br/> " + item.Key : ", <br/>" + item.Key;
                            lstResult.Add(item.Key + "-");
                        }
                    }
                    else
                    {
                        var isColumnExist = "SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID WHERE C.NAME = '" + item.Value.Replace("'", "''") + "' AND T.NAME = '" + item.Key.Replace("'", "''") + "') THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";
                        int isColumnResult = 1;
                        dbConn.ExecuteScalar(isColumnExist, false, ref isColumnResult);

                        if (isColumnResult == 0)
                        {
                            outputMsg += (lstResult.Count == 0) ? "<br/> " + item.Key + " - " + item.Value : ", <br/>" + item.Key + " - " + item.Value;
                            lstResult.Add(item.Key + "-" + item.Value);
                        }
                    }
                }
                // The closing line is added whenever the dictionary has entries, even when nothing
                // was missing.
                outputMsg += "<br/><br/> Please contact support team for assistance.";
                return (lstResult.Count == 0);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Only the keys are used, as table names. A table that does not exist is recorded with
        /// "-Table", and an existing table with no rows with "-Data". In outputMsg both cases show
        /// the same text, "&lt;name&gt; Table".
        /// </summary>
        public static bool AreTableAndDataExists(Dictionary<string, string> tableColumn, ref string outputMsg, ref DbConnect dbConn)
        {
            outputMsg = "Missing Tables/Data: <br/>";
            List<string> lstResult = new List<string>();

            if (tableColumn != null && tableColumn.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in tableColumn)
                {
                    if (item.Key != null)
                    {
                        var isTableExist = "SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID  WHERE  T.NAME = '" + item.Key.Replace("'", "''") + "' ) THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";
                        int isTableResult = 1;
                        dbConn.ExecuteScalar(isTableExist, false, ref isTableResult);

                        if (isTableResult == 0)
                        {
                            outputMsg += "<br/> " + item.Key + " Table ";
                            lstResult.Add(item.Key + "-Table");
                        }
                        else
                        {
                            // The key goes into FROM unquoted, so it must be a valid table
                            // reference.
                            isTableExist = "SELECT Count(*) as PPARA_COUNT From " + item.Key;
                            // The count starts at 0, so the table is reported as empty unless
                            // ExecuteScalar stores a non-zero count.
                            int isValueResult = 0;
                            dbConn.ExecuteScalar(isTableExist, false, ref isValueResult);
                            if (isValueResult == 0)
                            {
                                outputMsg += "<br/> " + item.Key + " Table ";
                                lstResult.Add(item.Key + "-Data");
                            }
                        }

                    }
                }
                outputMsg += "<br/><br/> Please contact support team for assistance.";
                return (lstResult.Count == 0);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks each key against sys.objects. Any object whose type_desc ends in FUNCTION counts,
        /// so scalar, table-valued and CLR functions all pass. The dictionary values are not read,
        /// and every missing name is labelled "Table-valued Function".
        /// </summary>
        public static bool AreFunctionExists(Dictionary<string, string> tableColumn, ref string outputMsg, ref DbConnect dbConn)
        {
            outputMsg = "Missing Function: <br/>";
            bool functionCheck = true;

            if (tableColumn != null && tableColumn.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in tableColumn)
                {
                    if (item.Key != null)
                    {
                        var isFunctionExist = "SELECT CASE WHEN NOT EXISTS (SELECT * FROM sys.objects WHERE RIGHT(type_desc, 8) = 'FUNCTION' AND NAME='" + item.Key.Replace("'", "''") + "' ) THEN '0' ELSE '1' END AS IS_FUNCTION_EXISTS ";
                        int isTableResult = 1;
                        dbConn.ExecuteScalar(isFunctionExist, false, ref isTableResult);

                        if (isTableResult == 0)
                        {
                            outputMsg += "<br/> " + item.Key + " Table-valued Function ";
                            functionCheck = false;
                        }

                    }
                }
                outputMsg += "<br/><br/> Please contact support team for assistance.";
                return functionCheck;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Turns SQL Server error text into a user message, where SQL is a stored-procedure name.
        /// The checks run in order: truncation, then a parameter mismatch, then a missing
        /// procedure, and otherwise the raw error prefixed with the procedure name. With an empty
        /// SQL the error is returned unchanged, even for truncation, and a null err throws.
        /// </summary>
        public static string TrackErrMsg(string err, string SQL)
        {
            string strErr = string.Empty;
            if (!string.IsNullOrEmpty(SQL) && err.Contains("String or binary data would be truncated."))
            {
                strErr = "Some input exceeded the max. length of the field in database. Please shorten the length & save again";
            }
            else if (!string.IsNullOrEmpty(SQL) && (err.Contains("Procedure or function '" + SQL + "' expects parameter") || err.Contains("Procedure or function " + SQL + " has too many arguments specified.")))
            {
                strErr = "System or Procedure '" + SQL + "' not updated. Please contact support for assistance.";
            }
            else if (!string.IsNullOrEmpty(SQL) && err.Contains("Could not find stored procedure '" + SQL + "'"))
            {
                strErr = "Missing stored procedure '" + SQL + "'. Please contact support for assistance.";
            }
            else
            {
                // If the error already contains the procedure name it is returned as it is.
                // Otherwise "Invalid column name 'X'" for "usp_A" becomes "Stored procedure
                // 'usp_A': Invalid column name 'X'".
                if (!string.IsNullOrEmpty(SQL) && err.Contains(SQL))
                    strErr = err;
                else
                    strErr = (string.IsNullOrEmpty(SQL)) ? err : "Stored procedure '" + SQL + "': " + err;
            }
            return strErr;
        }
    }
}
