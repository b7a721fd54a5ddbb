/*
 * Provides SQL and table helpers for payroll runs and reports in two partial classes.
 * PayrollRunAdapter deletes, updates and lists rows through a DbConnect, and turns any error text
 * the connection reports into an exception or a false result. ReportEngine is static. It builds
 * SQL filter fragments from session values, splices them into employee selection queries keyed by
 * payroll period, and orders report rows through an added INTSORT rank column. It also expands
 * yyyyMM period ranges and checks that required tables, columns and rows exist. The query builders
 * read PayrollSession and the PayrollToken held in the HTTP session, so those values decide what
 * each built query filters.
 */
#region "Using"
using System;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Util;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Security;
using System.Xml.Serialization;
using System.Xml.XPath;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.WebUtil;

using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {
        #region "Variables"
        #endregion

        #region "Properties"
        #endregion

        #region "Functions"

        /// <summary>
        /// Removes every BONUTRX_FORMULA_HEADER row for UserID inside the connection's current
        /// transaction (dbconn.dbTrans), so the delete commits or rolls back with the caller's
        /// other work on that connection.
        /// </summary>
        public void DeleteBonusTraxFormulaHeader(string UserID, DbConnect dbconn)
        {
            string params1 = "DELETE FROM BONUTRX_FORMULA_HEADER WHERE USERID=@USERID";
            // The '@' in the SQL text is swapped for the connection's parameter prefix, and the
            // dictionary key is built with the same prefix, so text and key always agree; with a
            // prefix such as ':' the text becomes USERID=:USERID.
            params1 = params1.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax +  "USERID" , UserID }
                };

            try
            {
                dbconn.ExecuteNonQuery(params1, dbconn.dbTrans, param);
                // Failure is detected by a non-empty ErrMsg after the call, which is turned into
                // an exception carrying that text.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Sets IS_PROCESSED to Status on the BONUTRX_FORMULA rows whose ID matches. bWithTrans
        /// goes to the ExecuteNonQuery overload that takes a flag rather than a transaction object.
        /// On failure the connection's error text is copied into sErrMsg and false is returned, so
        /// callers must check the result instead of catching an exception.
        /// </summary>
        public bool UpdateIsProcess(int ID, string Status, bool bWithTrans)
        {
            DataTable dt = new DataTable();
            // These keys carry no parameter prefix, unlike DeleteBonusTraxFormulaHeader, and the
            // SQL keeps its literal '@' markers.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("ID", ID);
            param.Add("IS_PROCESSED", Status);

            string sqlString = "UPDATE BONUTRX_FORMULA SET IS_PROCESSED = @IS_PROCESSED WHERE ID=@ID";
            if (!((DbConnect)DB).ExecuteNonQuery(sqlString, bWithTrans, param))
            {
                sErrMsg = ((DbConnect)DB).ErrMsg;
                return false;
            }
            else
            {
                dt.Dispose();

                return true;
            }
        }

        /// <summary>
        /// Does the same update keyed by EMP_NO, so one statement sets the status on all
        /// BONUTRX_FORMULA rows of that employee. Errors are reported the same way, through sErrMsg
        /// and a false result.
        /// </summary>
        public bool UpdateIsProcess(string EmpNo, string Status, bool bWithTrans)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMP_NO", EmpNo);
            param.Add("IS_PROCESSED", Status);

            string sqlString = "UPDATE BONUTRX_FORMULA SET IS_PROCESSED = @IS_PROCESSED WHERE EMP_NO=@EMP_NO";
            if (!((DbConnect)DB).ExecuteNonQuery(sqlString, bWithTrans, param))
            {
                sErrMsg = ((DbConnect)DB).ErrMsg;
                return false;
            }
            else
            {
                dt.Dispose();

                return true;
            }
        }

        /// <summary>
        /// Returns a one-column table of EMP_NO values for every employee with a non-empty number,
        /// narrowed by QueryAll. QueryAll is appended verbatim right after the base condition, so
        /// it must begin with a space and a connector, as in ' AND ...'. An empty string returns
        /// all employees. The read runs in dbconn's current transaction, and a non-empty ErrMsg
        /// afterwards becomes an exception.
        /// </summary>
        public DataTable GetAllEmployee(string QueryAll, DbConnect dbconn)
        {
            string sSQL = @"SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''" + QueryAll;
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        #endregion
    }

    public partial class ReportEngine
    {
        #region "Hide Wage"

        /// <summary>
        /// True only when the session flag is exactly "Y". "Q" and every other value give false,
        /// even though HideWage applies a partial filter for "Q".
        /// </summary>
        public static bool IsHideWage()
        {
            string HideWage = PayrollSession.sIsWageHIde;

            if (HideWage == "Y")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns a SQL fragment chosen by the session flag, to be appended to an employee query.
        /// "Y" adds EMP_NO='', which together with the EMP_NO&lt;&gt;'' condition that the builders
        /// here start with matches no employee. "Q" removes every employee matched by the session's
        /// WQuery, which is spliced in as SQL text and so must itself start with a connector such
        /// as AND. Any other value returns an empty string and leaves the query unfiltered.
        /// </summary>
        public static string HideWage()
        {
            string sPara = string.Empty;
            string HideWage = PayrollSession.sIsWageHIde;
            string sQuery = PayrollSession.WQuery;
            if (HideWage == "Y")
                sPara = @"
AND EMPLOYEE.EMP_NO=''
";
            else if (HideWage == "Q")
                sPara = @"
AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sQuery + @")
";
            return sPara;
        }

        #endregion

        #region "Query"

        /// <summary>
        /// Passes the session's extra filter through with a trailing line break. An empty value
        /// returns an empty string; a null value passes the != "" test and yields only the line
        /// break.
        /// </summary>
        public static string XQuery()
        {
            string sPara = string.Empty;
            if (PayrollSession.XQuery != "")
                sPara = PayrollSession.XQuery + "\r\n";

            return sPara;
        }

        /// <summary>
        /// Gets the filter text from EMSGlobal and pads it with four leading spaces and a trailing
        /// CRLF, so it can be appended directly to SQL. The result is therefore never an empty
        /// string, and callers test it with Trim to see whether a filter exists.
        /// </summary>
        public static string UQuery()
        {
            var sPara = string.Empty;
            EMSGlobal uch = new EMSGlobal();
            sPara = uch.EmsGlobalQuery();

            return "    " + sPara + "\r\n";

        }

        /// <summary>
        /// Applies each key-to-value text substitution to the UQuery filter, case-sensitively and
        /// in dictionary order, so one filter can serve a query whose columns live on a different
        /// table. For example, GetEmployeeInQuery maps EMPLOYEE.COMPANY_CODE to EMPSERV.COMPANY so
        /// the company condition tests the service row. Substitution is skipped when the filter is
        /// blank.
        /// </summary>
        public static string UQuery(Dictionary<string, string> strSqlToReplace)
        {
            string sPara = UQuery();

            if (!string.IsNullOrEmpty(sPara.Trim()))
            {
                foreach (var keyword in strSqlToReplace)
                    sPara = sPara.Replace(keyword.Key.ToString(), keyword.Value.ToString());
            }

            return sPara;
        }

        /// <summary>
        /// Returns a condition that drops the five fixed pay codes listed. TableName and FieldName
        /// are joined with a dot and inserted as SQL text, so ("P", "PAYCODE") yields AND P.PAYCODE
        /// NOT IN (...). The leading and trailing line breaks let it sit between other fragments.
        /// </summary>
        public static string ExcludeFixedPayCodeFromQuery(string TableName, string FieldName)
        {
            string sPara = string.Empty;
            sPara += "\r\nAND " + TableName + "." + FieldName + " NOT IN ('NVC', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL')\r\n";
            return sPara;
        }

        #endregion

        #region "Sorting"

        /// <summary>
        /// Gives each row an INTSORT rank from its TRANSTYPE, and for WAGES and blank types also
        /// from PAYCODE, then returns a new table ordered by that rank and then by SortColumn. The
        /// input table is changed as well, since INTSORT is added to it. It must hold TRANSTYPE and
        /// PAYCODE columns. Rows whose codes match no case keep a null rank.
        /// </summary>
        public static DataTable Sorting(DataTable dt, string SortColumn)
        {
            // Dropping any earlier INTSORT first lets the same table be sorted again; adding a
            // column whose name already exists would throw.
            if (dt.Columns.Contains("INTSORT"))
                dt.Columns.Remove("INTSORT");
            // The column has no type and so stores strings. This works because every rank here has
            // four digits, so text order equals numeric order ("1001" before "1100").
            dt.Columns.Add("INTSORT");
            foreach (DataRow dr in dt.Rows)
            {
                // Both codes are trimmed before matching, so padded fixed-width values still hit
                // their cases.
                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    //Wage     
                    case "WAGES":
                        {
                            switch (dr["PAYCODE"].ToString().Trim())
                            {
                                // Within wages, BASIC leads at 1000, and positive allowances slot
                                // in at 1001. Unpaid leave and overtime follow, and negative
                                // allowances at 1100 sit just before GROSS_WAGE at 1110.
                                case "BASIC":
                                    dr["INTSORT"] = 1000;
                                    break;
                                case "TOTAL_NPL":
                                    dr["INTSORT"] = 1010;
                                    break;
                                case "OTAMT":
                                    dr["INTSORT"] = 1015;
                                    break;
                                case "GROSS_WAGE":
                                    dr["INTSORT"] = 1110;
                                    break;
                                case "CPF_WAGE":
                                    dr["INTSORT"] = 1115;
                                    break;
                                case "TOTAL_BONUS":
                                    dr["INTSORT"] = 1120;
                                    break;
                                // CPFEMP rows are split by the row's own data. A description
                                // starting with EMPLOYEE (any case), or a non-zero AMT_EE, goes to
                                // 1200, before NETT_WAGE at 1300; otherwise the row goes to 1400,
                                // after it. If neither column set is present, the row keeps a null
                                // rank.
                                case "CPFEMP":
                                    {
                                        if (dt.Columns.Contains("CODEDESCR"))
                                        {
                                            if (dr["CODEDESCR"].ToString().Trim().ToUpper().StartsWith("EMPLOYEE"))
                                                dr["INTSORT"] = 1200;
                                            else
                                                dr["INTSORT"] = 1400;
                                        }
                                        else if (dt.Columns.Contains("AMT_EE") && dt.Columns.Contains("AMT_ER"))
                                        {
                                            // decimal.Parse throws on a null or non-numeric
                                            // amount, because DBNull converts to an empty string.
                                            if (decimal.Parse(dr["AMT_EE"].ToString()) != 0.00M)
                                                dr["INTSORT"] = 1200;
                                            else
                                                dr["INTSORT"] = 1400;
                                        }
                                        break;
                                    }
                                case "NETT_WAGE":
                                    dr["INTSORT"] = 1300;
                                    break;
                                case "FWL":
                                    dr["INTSORT"] = 3200;
                                    break;
                                case "SDF":
                                    dr["INTSORT"] = 3300;
                                    break;
                                case "TOTAL_CPF":
                                    dr["INTSORT"] = 3310;
                                    break;
                            }
                            break;
                        }
                    // Blank TRANSTYPE rows are ranked only for the four codes listed, at 1410 to
                    // 1413, after the CPFEMP rows at 1400. Any other blank-type row keeps a null
                    // rank.
                    case "":
                        if (dr["PAYCODE"].ToString().Trim() == "CPFOWWAGE")
                            dr["INTSORT"] = 1410;
                        else if (dr["PAYCODE"].ToString().Trim() == "CPFAWWAGE")
                            dr["INTSORT"] = 1411;
                        else if (dr["PAYCODE"].ToString().Trim() == "AdditionEWage")
                            dr["INTSORT"] = 1412;
                        else if (dr["PAYCODE"].ToString().Trim() == "ACTUAL_AW_PAID")
                            dr["INTSORT"] = 1413;
                        break;

                    //NPL
                    case "NPL_HOUR":
                        dr["INTSORT"] = 4100;
                        break;
                    case "NPL_DAY":
                        dr["INTSORT"] = 4200;
                        break;

                    //Allowance
                    case "ALLOW":
                        {
                            // Two table shapes are handled. With AMOUNT1/AMOUNT2, an allowance
                            // moves to 1100 only when both amounts are negative (for example -50
                            // and -50). With AMT_EE/AMT_ER, any non-zero AMT_ER moves it there.
                            // Everything else ranks 1001, right after BASIC.
                            if (dt.Columns.Contains("AMOUNT1") && dt.Columns.Contains("AMOUNT2"))
                            {
                                if (decimal.Parse(dr["AMOUNT1"].ToString()) < 0.00M && decimal.Parse(dr["AMOUNT2"].ToString()) < 0.00M)
                                    dr["INTSORT"] = 1100;
                                else
                                    dr["INTSORT"] = 1001;
                            }
                            else if (dt.Columns.Contains("AMT_EE") && dt.Columns.Contains("AMT_ER"))
                            {
                                if (decimal.Parse(dr["AMT_ER"].ToString()) != 0.00M)
                                    dr["INTSORT"] = 1100;
                                else
                                    dr["INTSORT"] = 1001;
                            }
                            break;
                        }
                    case "ABSENT":
                        dr["INTSORT"] = 3500;
                        break;
                    case "OVERTIME":
                        dr["INTSORT"] = 4000;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = 4500;
                        break;
                }
            }

            // ToTable copies the rows in view order, so the caller gets a sorted table while dt
            // keeps its original row order. SortColumn is placed into the sort expression as text
            // and may carry ASC or DESC.
            DataView dvView = new DataView(dt);
            dvView.Sort = "INTSORT," + SortColumn;
            return dvView.ToTable();
        }

        /// <summary>
        /// Ranks rows like Sorting but from PAYCODE_SORT, using named constants, with synonym codes
        /// sharing a rank (CPF_WAGE and EPF_WAGE both get 1400). Unlike Sorting, every row gets a
        /// rank: unknown wage codes go last at 9999 and unknown transaction types go first at 0.
        /// The table needs TRANSTYPE, PAYCODE_SORT and, for ALLOW rows, a numeric AMT_EE.
        /// </summary>
        public static DataTable Sorting_PayHistory(DataTable dt, string SecondSortColumn)
        {
            #region "TRANSTYPE SORT"

            // Rank plan: work items 1000 to 1050, allowances 1100 to 1200, wage bases and
            // contributions 1300 to 1503, NETT_WAGE at 1600, and SDF and FWL at 1610 and 1620.
            int Basic_Sort = 1000;
            int NPL_Sort = 1010;
            int Absent_Sort = 1020;
            int OT_Sort = 1030;
            int Shift_Sort = 1040;
            int Restday_Sort = 1050;

            int Allow_E_Sort = 1100;
            int Allow_Sort = 1200;

            int GROSS_WAGE_Sort = 1300;
            int EIS_WAGE_Sort = 1304;
            int CPF_WAGE_Sort = 1400;
            int SOCSO_WAGE_Sort = 1401;
            int EIS_EMP_Sort = 1402;
            int CPFEMP_Sort = 1500;
            int VOLCPF_EMP_Sort = 1502;
            int SOCSO_EMP_Sort = 1503;
            int NettWages_Sort = 1600;
            int SDF_Sort = 1610;
            int FWL_Sort = 1620;
            int Temp_Sort = 9999;
            #endregion

            if (dt.Columns.Contains("INTSORT"))
                dt.Columns.Remove("INTSORT");
            // INTSORT is again a string column. Apart from 0 all ranks have four digits, and "0"
            // still comes before "1000" as text, so text order matches the numeric plan.
            dt.Columns.Add("INTSORT");
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                DataRow dr = dt.Rows[k];
                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    //Wage     
                    case "WAGES":
                        {
                            // Wage ranks come from PAYCODE_SORT rather than PAYCODE here, so the
                            // query feeding this method must supply that column.
                            switch (dr["PAYCODE_SORT"].ToString().Trim())
                            {
                                case "BASIC":
                                    dr["INTSORT"] = Basic_Sort;
                                    break;
                                case "GROSS_WAGE":
                                    dr["INTSORT"] = GROSS_WAGE_Sort;
                                    break;
                                case "EIS_WAGE":
                                    dr["INTSORT"] = EIS_WAGE_Sort;
                                    break;
                                case "CPF_WAGE":
                                case "EPF_WAGE":
                                    dr["INTSORT"] = CPF_WAGE_Sort;
                                    break;
                                case "SOCSO_WAGE":
                                    dr["INTSORT"] = SOCSO_WAGE_Sort;
                                    break;
                                case "EIS_EMP":
                                    dr["INTSORT"] = EIS_EMP_Sort;
                                    break;
                                case "CPFEMP":
                                case "EPF_EMP":
                                    dr["INTSORT"] = CPFEMP_Sort;
                                    break;
                                case "VOLCPF":
                                case "EPFVOL_EMP":
                                case "JKN":
                                    dr["INTSORT"] = VOLCPF_EMP_Sort;
                                    break;
                                case "SOCSO_EMP":
                                case "JMP":
                                    dr["INTSORT"] = SOCSO_EMP_Sort;
                                    break;
                                case "SDF":
                                    dr["INTSORT"] = SDF_Sort;
                                    break;
                                case "FWL":
                                    dr["INTSORT"] = FWL_Sort;
                                    break;
                                case "NETT_WAGE":
                                    dr["INTSORT"] = NettWages_Sort;
                                    break;
                                default:
                                    dr["INTSORT"] = Temp_Sort;
                                    break;
                            }
                            break;
                        }
                    //NPL_DAY/NPL_HOUR
                    case "NPL_DAY":
                        dr["INTSORT"] = NPL_Sort;
                        break;
                    case "NPL_HOUR":
                        dr["INTSORT"] = NPL_Sort;
                        break;
                    //Absent
                    case "ABSENT":
                        dr["INTSORT"] = Absent_Sort;
                        break;

                    //OT
                    case "OVERTIME":
                        dr["INTSORT"] = OT_Sort;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = Shift_Sort;
                        break;
                    case "RESTDAY":
                        dr["INTSORT"] = Restday_Sort;
                        break;
                    //Allowance
                    case "ALLOW":
                        {
                            // Allowances with a positive AMT_EE rank 1100, ahead of the others at
                            // 1200; zero and negative amounts both take 1200. Both ranks fall
                            // before GROSS_WAGE at 1300.
                            if (decimal.Parse(dr["AMT_EE"].ToString()) > 0.00M)
                                dr["INTSORT"] = Allow_E_Sort;
                            else
                                dr["INTSORT"] = Allow_Sort;
                            break;
                        }
                    default:
                        dr["INTSORT"] = 0;
                        break;
                }
            }

            DataView dvView = new DataView(dt);
            dvView.Sort = "INTSORT," + SecondSortColumn;
            return dvView.ToTable();
        }

        /// <summary>
        /// Ranks rows in a tight sequence starting at 999, then sorts by rank, SecondSortColumn and
        /// ThirdSortColumn. INTSORT is typed int here, so ranks compare numerically. Wage rows with
        /// an unlisted PAYCODE_SORT keep a null rank. Any other unlisted row gets 0 unless its
        /// PAYCODE_SORT is one of the three codes in the default branch.
        /// </summary>
        public static DataTable Sorting(DataTable dt, string SecondSortColumn, string ThirdSortColumn)
        {
            #region "TRANSTYPE SORT"

            // Ranks rise by one from 999. Leave, unpaid leave, absence, overtime, shift and rest
            // day follow BASIC in that order, before the allowances at 1006 and 1007.
            int Basic_Sort = 999;
            int Leave_Sort = 1000;
            int NPL_Sort = 1001;
            int Absent_Sort = 1002;
            int OT_Sort = 1003;
            int Shift_Sort = 1004;
            int Restday_Sort = 1005;
            int Allow_E_Sort = 1006;
            int Allow_Sort = 1007;

            int GROSS_WAGE_Sort = 1008;
            int CPF_WAGE_Sort = 1009;
            int CPFEMP_Sort = 1011;
            int NettWages_Sort = 11012;
            int SDF_Sort = 1013;
            int FWL_Sort = 1014;
            int OWWage_Sort = 1015;
            int AWWage_Sort = 1016;
            int ActualAWPaid_Sort = 1017;
            int AnnualLeaveBal_Sort = 1018;
            #endregion

            if (dt.Columns.Contains("INTSORT"))
                dt.Columns.Remove("INTSORT");
            // Typing the column as int lets null, 0 and the ranks compare as numbers rather than
            // text.
            dt.Columns.Add("INTSORT", typeof(int));
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                DataRow dr = dt.Rows[k];
                switch (dr["TRANSTYPE"].ToString().Trim())
                {
                    //Wage     
                    case "WAGES":
                        {
                            switch (dr["PAYCODE_SORT"].ToString().Trim())
                            {
                                case "BASIC":
                                    dr["INTSORT"] = Basic_Sort;
                                    break;
                                case "NETT_WAGE":
                                    dr["INTSORT"] = NettWages_Sort;
                                    break;
                                case "GROSS_WAGE":
                                    dr["INTSORT"] = GROSS_WAGE_Sort;
                                    break;
                                case "CPFEMP":
                                    dr["INTSORT"] = CPFEMP_Sort;
                                    break;
                                case "CPF_WAGE":
                                    dr["INTSORT"] = CPF_WAGE_Sort;
                                    break;

                                // Six pay codes share the SDF rank, so among them the order comes
                                // only from the second and third sort columns.
                                case "SDF":
                                case "JKK":
                                case "JKM":
                                case "JKN":
                                case "JMP":
                                case "JPK":
                                    dr["INTSORT"] = SDF_Sort;
                                    break;

                                case "FWL":
                                    dr["INTSORT"] = FWL_Sort;
                                    break;
                                // RESTAMT under WAGES takes the same rank as RESTDAY transaction
                                // rows, which groups them together.
                                case "RESTAMT":
                                    dr["INTSORT"] = Restday_Sort;
                                    break;
                                case "ANLV_BAL":
                                    dr["INTSORT"] = AnnualLeaveBal_Sort;
                                    break;
                            }
                            break;
                        }
                    //NPL
                    case "NPL_DAY":
                        dr["INTSORT"] = NPL_Sort;
                        break;
                    case "NPL_HOUR":
                        dr["INTSORT"] = NPL_Sort;
                        break;
                    //Absent
                    case "ABSENT":
                        dr["INTSORT"] = Absent_Sort;
                        break;

                    //OT
                    case "OVERTIME":
                        dr["INTSORT"] = OT_Sort;
                        break;
                    case "SHIFT":
                        dr["INTSORT"] = Shift_Sort;
                        break;
                    case "RESTDAY":
                        dr["INTSORT"] = Restday_Sort;
                        break;
                    case "LEAVE":
                        dr["INTSORT"] = Leave_Sort;
                        break;

                    //Allowance
                    case "ALLOW":
                        {
                            if (decimal.Parse(dr["AMT_EE"].ToString()) > 0.00M)
                                dr["INTSORT"] = Allow_E_Sort;
                            else
                                dr["INTSORT"] = Allow_Sort;
                            break;
                        }

                    // Rows of any other transaction type, including blank ones, are ranked by
                    // PAYCODE_SORT, so the three listed wage lines land at 1015 to 1017, after
                    // FWL. The rest take 0 and sort first.
                    default:
                        #region "AW"
                        switch (dr["PAYCODE_SORT"].ToString().Trim())
                        {
                            case "CPFOWWAGE":
                                dr["INTSORT"] = OWWage_Sort;
                                break;
                            case "CPFAWWAGE":
                                dr["INTSORT"] = AWWage_Sort;
                                break;
                            case "ACTUAL_AW_PAID":
                                dr["INTSORT"] = ActualAWPaid_Sort;
                                break;
                            default:
                                dr["INTSORT"] = 0;
                                break;
                        }
                        #endregion
                        break;
                }
            }

            DataView dvView = new DataView(dt);

            // For SINGAPORE, ID is added as a tiebreaker before ThirdSortColumn, so the table must
            // then contain an ID column or setting Sort fails. Other countries sort by the three
            // columns only.
            if (PayrollSession.Country == "SINGAPORE")
                dvView.Sort = "INTSORT," + SecondSortColumn + ",ID," + ThirdSortColumn;
            else
                dvView.Sort = "INTSORT," + SecondSortColumn + "," + ThirdSortColumn;

            return dvView.ToTable();
        }
        #endregion

        #region "Generic Config"
        /// <summary>
        /// Fixed at two, matching the two decimals of CustomAsposeCellStyle.
        /// </summary>
        public static int DecimalPlace
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Day first, then month, then four-digit year. GetDateTime and GetDateTimeText share this
        /// format, so text written by one parses with the other.
        /// </summary>
        public static string UIDateFormat
        {
            get
            {
                return "dd/MM/yyyy";
            }
        }

        /// <summary>
        /// hh is the 12-hour hour with no AM/PM part, so 13:05:09 renders as 01:05:09.
        /// </summary>
        public static string UITimeFormat
        {
            get
            {
                return "hh:mm:ss";
            }
        }
        #endregion
        /// <summary>
        /// Parses UI date text in exactly dd/MM/yyyy using the current culture. Null or empty text
        /// maps to DateTime.MinValue, which GetDateTimeText turns back into an empty string. Any
        /// other mismatch, such as a one-digit day, throws FormatException.
        /// </summary>
        public static DateTime GetDateTime(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return DateTime.MinValue;
            }
            else
            {
                return DateTime.ParseExact(value, UIDateFormat, null);
            }
        }

        /// <summary>
        /// Reverses GetDateTime: DateTime.MinValue becomes an empty string, and every other value
        /// is formatted with UIDateFormat, which drops the time part.
        /// </summary>
        public static string GetDateTimeText(DateTime value)
        {
            if (value == DateTime.MinValue)
            {
                return String.Empty;
            }
            else
            {
                return value.ToString(UIDateFormat);
            }
        }

        /// <summary>
        /// Cell number format with thousands separators and two decimals, so 1234.5 shows as
        /// 1,234.50.
        /// </summary>
        public static string CustomAsposeCellStyle
        {
            get { return "#,##0.00"; }
        }

        /// <summary>
        /// Builds a quoted, comma-separated IN list of employee numbers by position in
        /// employeeList, not by comparing values. Collection starts at the item equal to empNoFrom
        /// and stops after the item equal to empNoTo, both compared trimmed. For items E1, E2, E3,
        /// E4 with bounds E2 and E3 the result is 'E2','E3'. If empNoFrom is absent, or empNoTo
        /// comes first, the result is ''. If empNoTo is absent, collection runs to the end of the
        /// list.
        /// </summary>
        public static string GetEmployeeListQueryString(List<ListItem> employeeList, string empNoFrom, string empNoTo)
        {
            bool isStart = false;
            string queryString = string.Empty;
            foreach (ListItem item in employeeList)
            {
                if (item.Value.Trim().Equals(empNoFrom.Trim()))
                    isStart = true;

                if (isStart)
                {
                    // Apostrophes in a value are doubled, so a number like O'B stays one SQL
                    // string literal.
                    queryString += "'" + item.Value.Trim().Replace("'", "''") + "',";
                }

                if (item.Value.Trim().Equals(empNoTo.Trim()))
                {
                    break;
                }

            }
            // Substring drops the trailing comma. An empty list returns '' so the caller's IN
            // (...) stays valid SQL.
            return (!string.IsNullOrEmpty(queryString) ? queryString.Substring(0, queryString.Length - 1) : "''");
        }

        /// <summary>
        /// Expands two yyyyMM periods into a quoted IN list of every month between them, inclusive.
        /// From 202311 to 202402 the outer loop runs the two years. The first year starts at month
        /// 11 and the next at month 1, and the break stops at 02, giving
        /// '202311','202312','202401','202402'. Each input needs at least six digit characters, or
        /// Substring or Convert throws. A start year after the end year yields ''.
        /// </summary>
        public static string GetPeriodRangeQueryString(string fromPeriod, string toPeriod)
        {
            int firstSubYearYear = Convert.ToInt32(fromPeriod.Substring(0, 4));
            int firstSubYearMonth = Convert.ToInt32(fromPeriod.Substring(4, 2));
            int lastSubYearMonth = Convert.ToInt32(toPeriod.Substring(0, 4));
            int lastSubYearMonthTo = Convert.ToInt32(toPeriod.Substring(4, 2));
            string queryString = String.Empty;
            for (int year = firstSubYearYear; year <= lastSubYearMonth; year++)
            {
                for (int month = firstSubYearMonth; month <= 12; month++)
                {
                    queryString += "'" + year.ToString() + month.ToString("00") + "',";

                    if (year == lastSubYearMonth && month == lastSubYearMonthTo)
                    {
                        break;
                    }
                }
                // Resetting the month here makes only the first year start mid-year.
                firstSubYearMonth = 1;
            }
            return (!String.IsNullOrEmpty(queryString.Trim()) ? queryString.Substring(0, queryString.Length - 1) : "''");
        }

        /// <summary>
        /// Performs the same expansion as GetPeriodRangeQueryString but returns bare yyyyMM
        /// strings, so 202311 to 202402 gives four entries. A start year after the end year gives
        /// an empty list.
        /// </summary>
        public static List<string> GetPeriods(string fromPeriod, string toPeriod)
        {
            int firstSubYearYear = Convert.ToInt32(fromPeriod.Substring(0, 4));
            int firstSubYearMonth = Convert.ToInt32(fromPeriod.Substring(4, 2));
            int lastSubYearMonth = Convert.ToInt32(toPeriod.Substring(0, 4));
            int lastSubYearMonthTo = Convert.ToInt32(toPeriod.Substring(4, 2));
            List<string> periods = new List<string>();
            for (int year = firstSubYearYear; year <= lastSubYearMonth; year++)
            {
                for (int month = firstSubYearMonth; month <= 12; month++)
                {
                    periods.Add(year.ToString() + month.ToString("00"));
                    if (year == lastSubYearMonth && month == lastSubYearMonthTo)
                    {
                        break;
                    }
                }
                firstSubYearMonth = 1;
            }
            return periods;
        }

        /// <summary>
        /// Wraps GetPeriods in a table named tableName with one string PERIOD column and one row
        /// per month. An empty range gives a table with no rows.
        /// </summary>
        public static DataTable GetPeriods(string fromPeriod, string toPeriod, string tableName)
        {
            DataTable dt = new DataTable(tableName);
            dt.Columns.Add("PERIOD");
            List<string> periods = GetPeriods(fromPeriod, toPeriod);
            if (periods != null && periods.Count > 0)
            {
                foreach (string period in periods)
                {
                    DataRow row = dt.NewRow();
                    row["PERIOD"] = period;
                    dt.Rows.Add(row);
                }
            }
            return dt;
        }

        /// <summary>
        /// Builds a SELECT of distinct, trimmed employee numbers that have an EMPSERV row for the
        /// period. It uses the UQuery filter rewritten to test EMPSERV.COMPANY, plus the XQuery
        /// text from the session's PayrollToken. The last clause keeps employees with no last
        /// payment date, the fixed date listed, or a last payment year no earlier than the period's
        /// year; period 202403 keeps a last payment in 2024 or later.
        /// </summary>
        public static string GetEmployeeInQuery(string period)
        {
            BO.Query query = new Query();

            query.UQuery = UQuery(new Dictionary<string, string>()
            {
                { @"EMPLOYEE.COMPANY_CODE","EMPSERV.COMPANY"},
                { @"EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY"},
            });
            // When no PayrollToken is stored in the session, the cast yields null and reading
            // XQuery throws NullReferenceException.
            query.XQuery = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery;
            query.WageQuery = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            query.Period = period.Trim();

            string queryString = @"SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";


            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                queryString += query.UQuery.Trim();
            // A non-blank PeriodIn list takes precedence over the single period. The period itself
            // is still used in the last-payment test below.
            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                queryString += @" AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                queryString += @"
 AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";

            // XQuery is appended right after the period clause, so it must start with its own
            // connector. LEFT(period,4) takes the year digits of the yyyyMM text to compare with
            // YEAR(LAST_PAYMENT_DATE).
            queryString += query.XQuery + @"
 AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + @"',4) <=YEAR(LAST_PAYMENT_DATE))";

            return queryString;
        }

        /// <summary>
        /// Builds the same selection as the single-period overload, but driven by a Query the
        /// caller builds. WageQuery text and an optional employee number range are appended last.
        /// </summary>
        public static string GetEmployeeInQuery(string empFrom, string empTo, Query query)
        {
            string queryString = @"SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                queryString += query.UQuery.Trim();
            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                queryString += @" AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                queryString += @"
 AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";
            queryString += query.XQuery + @"
 AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + @"',4) <=YEAR(LAST_PAYMENT_DATE)) ";
            // WageQuery is appended unchanged, so it must be either empty or a complete SQL
            // fragment that starts with a connector.
            queryString += query.WageQuery;
            // The range is inclusive; either bound may be given alone.
            queryString += (!string.IsNullOrEmpty(empFrom) && !string.IsNullOrEmpty(empTo) ? " AND EMPLOYEE.EMP_NO BETWEEN '" + empFrom.Replace("'", "''") + "' AND '" + empTo.Replace("'", "''") + "' " :
                (!string.IsNullOrEmpty(empFrom) ? "AND EMPLOYEE.EMP_NO >= '" + empFrom.Replace("'", "''") + "' " :
                !string.IsNullOrEmpty(empTo) ? "AND EMPLOYEE.EMP_NO <= '" + empTo.Replace("'", "''") + "' " : "")
                );
            return queryString;
        }

        public static string GetTempEmployeeQuery(Query query)
        {
            // EMP_NO is held as VARCHAR(12), so employee numbers longer than twelve characters
            // cannot be stored whole.
            string queryString = @"DECLARE @TEMPEMP TABLE (EMP_NO VARCHAR(12)) 
 INSERT INTO @TEMPEMP ";
            queryString += @"
 SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";
            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                queryString += query.UQuery.Trim();
            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                queryString += @" AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                queryString += @"
 AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";
            queryString += query.XQuery + @"
 AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + @"',4) <=YEAR(LAST_PAYMENT_DATE)) ";
            queryString += query.WageQuery;
            queryString += @"
 ORDER BY EMP_NO ";
            return queryString;
        }

        /// <summary>
        /// Checks each table/column pair in tableColumn against the SQL Server catalog views and
        /// reports the missing ones in outputMsg as HTML. A blank value means only the table itself
        /// is checked. Returns true when nothing is missing, and also for a null or empty
        /// dictionary, in which case outputMsg holds only its heading.
        /// </summary>
        public static bool AreColumnsExists(Dictionary<string, string> tableColumn, ref string outputMsg, ref DbConnect dbConn)
        {
            // outputMsg is reset on every call, so any text passed in is discarded.
            outputMsg = "Missing Tables/Columns: <br/>";
            List<string> notExistsColumn = new List<string>();
            if (tableColumn != null && tableColumn.Count > 0)
            {
                foreach (var item in tableColumn)
                {
                    if ((item.Value == string.Empty) || (item.Value == null) || (item.Value == ""))
                    {
                        // The table-only query joins sys.columns, so a table counts as present
                        // when it has at least one column. The name is matched in any schema.
                        string sqlString = "SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID  WHERE  T.NAME = '" + item.Key.Replace("'", "''") + "' ) THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";
                        // result starts at 1, so only a returned 0 marks the entry missing.
                        int result = 1;
                        dbConn.ExecuteScalar(sqlString, false, ref result);
                        if (result == 0)
                        {
                            // The first missing entry follows the heading after a line break.
                            // Later entries are separated by a comma and a line break, as in
                            // "<br/> A, <br/>B".
                            outputMsg += (notExistsColumn.Count == 0 ? "<br/> " + item.Key : ", <br/>" + item.Key);
                            // The list is kept only for its count; the trailing dash marks a
                            // table-level entry.
                            notExistsColumn.Add(item.Key + "-");
                        }
                    }
                    else
                    {
                        // Apostrophes in both names are doubled so each stays one SQL string
                        // literal.
                        string sqlString = "SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID WHERE C.NAME = '" + item.Value.Replace("'", "''") + "' AND T.NAME = '" + item.Key.Replace("'", "''") + "') THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";
                        int result = 1;
                        dbConn.ExecuteScalar(sqlString, false, ref result);
                        if (result == 0)
                        {
                            outputMsg += (notExistsColumn.Count == 0 ? "<br/> " + item.Key + " - " + item.Value : ", <br/>" + item.Key + " - " + item.Value);
                            notExistsColumn.Add(item.Key + "-" + item.Value);
                        }
                    }
                }

                outputMsg += "<br/><br/> Please contact support team for assistance.";

                // Returns true only when no entry was recorded as missing. The support note is
                // appended whenever the dictionary had entries, whatever the result.
                return (notExistsColumn.Count == 0 ? true : false);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks that each key in tableColumn names an existing table holding at least one row;
        /// the values are ignored. A missing table and an empty table both add the same
        /// "&lt;br/&gt; name Table" line to outputMsg. Returns true for a null or empty dictionary
        /// as well, with outputMsg holding only its heading.
        /// </summary>
        public static bool AreTableAndDataExists(Dictionary<string, string> tableColumn, ref string outputMsg, ref DbConnect dbConn)
        {
            outputMsg = "Missing Tables/Data: <br/>";
            List<string> notExistsData = new List<string>();
            if (tableColumn != null && tableColumn.Count > 0)
            {
                foreach (var item in tableColumn)
                {
                    if (item.Key != null)
                    {
                        string sqlString = "SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID  WHERE  T.NAME = '" + item.Key.Replace("'", "''") + "' ) THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";
                        int result = 1;
                        dbConn.ExecuteScalar(sqlString, false, ref result);
                        if (result == 0)
                        {
                            outputMsg += "<br/> " + item.Key + " Table ";
                            notExistsData.Add(item.Key + "-Table");
                        }
                        else
                        {
                            // The table name is bracket-quoted with any ] doubled, so names with
                            // spaces or brackets still form one identifier. The count runs only
                            // after the existence check, because counting a missing table would
                            // fail.
                            sqlString = "SELECT Count(*) as PPARA_COUNT From [" + item.Key.Replace("]", "]]") + "]";
                            int PParaCount = 0;
                            dbConn.ExecuteScalar(sqlString, false, ref PParaCount);
                            if (PParaCount == 0)
                            {
                                outputMsg += "<br/> " + item.Key + " Table ";
                                // The -Table and -Data suffixes only keep the entries distinct;
                                // the result depends solely on the list count.
                                notExistsData.Add(item.Key + "-Data");
                            }
                        }
                    }
                }

                outputMsg += "<br/><br/> Please contact support team for assistance.";
                return (notExistsData.Count == 0 ? true : false);
            }
            else
            {
                return true;
            }
        }
    }
}
