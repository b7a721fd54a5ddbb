/*
 * Builds SQL filter text that limits employee queries to what the signed-in web user may see, and
 * runs existence checks against database tables. EmsGlobalQuery first copies access settings from
 * the PayrollToken in the ASP.NET session into instance fields through GetEmployeeQuery, while the
 * static UserQuery applies the same rules straight to PayrollSession properties; both return
 * UQuery, possibly extended with AND clauses, for callers to append to a WHERE clause. The
 * CheckHasRecord overloads compose a SELECT over one to six column/value pairs, run it on the
 * caller's DbConnect, and report through bHasRecord, the return value and ErrMsg. SetFromToQuery
 * and SetFromTo_SP_Para turn the span between two drop-down selections into a comma-separated
 * list.
 */
using Lorrerex.DbUtil;
using System;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class EMSGlobal
    {
        /// <summary>
        /// These access-setting fields are filled only by GetEmployeeQuery, so EmsGlobalQuery must
        /// call it before it reads them.
        /// </summary>
        private string empID;
        private string XQuery;
        private string UQuery;
        private string sIsResUser;
        private string sIsAccessQuery;
        private string isAutoPromtRpt;
        private string sCompanySelect;
        Lorrerex.WebUtil.LoginToken loginToken = default(Lorrerex.WebUtil.LoginToken);
        PayrollToken ePayrollToken = default(PayrollToken);
        /// <summary>
        /// Shared by every CheckHasRecord overload and reset to false at the start of each call; it
        /// holds the outcome of the most recent OpenTable.
        /// </summary>
        private Boolean bResult = false;
        private string sSQL = "";

        /// <summary>
        /// Set by the CheckHasRecord overloads from DbConn.ErrMsg when OpenTable fails, and left
        /// unchanged when it succeeds.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //This function use to get information about Employee Query and show 
        //in Employee List page
        public void GetEmployeeQuery()
        {
            // Both tokens are read from the session only when a LoginToken is present; otherwise
            // ePayrollToken keeps whatever it held before.
            if ((LoginToken)(HttpContext.Current.Session["LoginToken"]) != null)
            {
                this.loginToken = (HttpContext.Current.Session["LoginToken"] as Lorrerex.WebUtil.LoginToken);
                this.ePayrollToken = (HttpContext.Current.Session["PayrollToken"] as PayrollToken);
            }

            // Copies the token's settings into fields so that EmsGlobalQuery can branch on them
            // without reading the session again.
            if (((PayrollToken)(HttpContext.Current.Session["PayrollToken"])) != null)
            {
                sIsResUser = ePayrollToken.SIsResUser;
                XQuery = ePayrollToken.XQuery;
                UQuery = ePayrollToken.UQUERY;
                empID = ePayrollToken.ProfileEmpNo;
                sIsAccessQuery = ePayrollToken.SIsQuery;
                isAutoPromtRpt = ePayrollToken.IsAutoPromRpt;
                sCompanySelect = ePayrollToken.SCompanyCode;
            }
        }

        /// <summary>
        /// Returns UQuery for the current user, with an EMP_NO and/or COMPANYCODE condition
        /// appended depending on the user's access and login type. The result is never cached; each
        /// call reloads the tokens and rebuilds the text.
        /// </summary>
        public string EmsGlobalQuery()
        {
            GetEmployeeQuery();
            // Set demp access right to user
            // If right form then cut query in case user can see
            // her/his record

            try
            {
                // A user whose query access is "N" ends up with an empty UQuery, which sends the
                // call to one of the two lower branches unless XQuery is non-empty.
                if (sIsAccessQuery == "N")
                {
                    UQuery = string.Format("OR EMPLOYEE.EMP_NO = '{0}'", SqlValue(empID));
                    UQuery = "";
                }


                // A null XQuery or UQuery also counts as non-empty here, because the comparison is
                // with string.Empty and not with IsNullOrEmpty.
                if (XQuery != string.Empty || UQuery != string.Empty)
                {
                    // Org user will be filter by their dept
                    // No Org user will filter by table that contain role
                    if (sCompanySelect.ToUpper() == "ALL")
                    {
                        // The comparison uses ToUpper, so "all", "All" and "ALL" all skip the
                        // company condition; a null company code throws NullReferenceException,
                        // which the catch below rethrows.
                        return UQuery;
                    }
                    else
                    {
                        return UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", SqlValue(sCompanySelect));
                    }


                }
                else if (ePayrollToken.IsUserLogin == "1")
                {
                    if (sCompanySelect.ToUpper() == "ALL")
                    {
                        return UQuery;
                    }
                    else
                    {
                        return UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", SqlValue(sCompanySelect));
                    }
                }
                else
                {
                    // Use will be filter by their empno
                    if (empID != string.Empty)
                    {
                        UQuery += string.Format("AND EMPLOYEE.EMP_NO = '{0}'", SqlValue(empID));
                    }

                    // Clears the session's empID entry and the field after the filter has been
                    // built, so the value is not carried into the next request.
                    HttpContext.Current.Session["empID"] = null;
                    empID = string.Empty;

                    if (sCompanySelect.ToUpper() == "ALL")
                    {
                        return UQuery;
                    }
                    else
                    {
                        return UQuery = UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", SqlValue(sCompanySelect));
                    }


                }
            }
            catch (Exception)
            {
                // On any failure the cached XQuery and UQuery are blanked before the exception is
                // rethrown, so the fields do not keep half-built text.
                this.XQuery = "";
                this.UQuery = "";
                throw;
            }
        }

        /// <summary>
        /// Applies the same branching as EmsGlobalQuery but reads PayrollSession directly, needs no
        /// instance, and has no catch, so exceptions reach the caller untouched. The locals only
        /// mirror the instance field names; they are separate variables.
        /// </summary>
        public static string UserQuery()
        {
            string XQuery = PayrollSession.XQuery;
            string UQuery = PayrollSession.UQuery;
            string empID = PayrollSession.ProfileEmpNo;

            //* Set demp access right to user
            if (PayrollSession.sIsQuery == "N")
            {
                UQuery = string.Format("OR EMPLOYEE.EMP_NO = '{0}'", SqlValue(empID));
                UQuery = "";
            }

            // Same rule as the instance method: only empty strings make this test false, and null
            // values take this branch.
            if (XQuery != string.Empty || UQuery != string.Empty)
            {
                if (PayrollSession.sCompanyCode.ToUpper() == "ALL")
                {
                    return UQuery;
                }
                else
                {
                    return UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", SqlValue(PayrollSession.sCompanyCode));
                }

            }
            else if (PayrollSession.IsUserLogin == "1")
            {
                if (PayrollSession.sCompanyCode.ToUpper() == "ALL")
                {
                    return UQuery;
                }
                else
                {
                    return UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", SqlValue(PayrollSession.sCompanyCode));
                }
            }
            else
            {
                // Use will be filter by their empno
                if (empID != string.Empty)
                {
                    // With empID "E1", company "ALL" and an empty UQuery, the returned text is
                    // "AND EMPLOYEE.EMP_NO = 'E1'".
                    UQuery += string.Format("AND EMPLOYEE.EMP_NO = '{0}'", SqlValue(empID));
                }

                // This also clears the shared session empID entry, so calling UserQuery has a side
                // effect on session state even though it is static.
                HttpContext.Current.Session["empID"] = null;
                empID = string.Empty;

                if (PayrollSession.sCompanyCode.ToUpper() == "ALL")
                {
                    return UQuery;
                }
                else
                    return UQuery = UQuery + string.Format("AND EMPLOYEE.COMPANYCODE='{0}'", SqlValue(PayrollSession.sCompanyCode));
            }
        }

        /// <summary>
        /// Checks whether sTblName holds a row whose two named columns equal the given values. The
        /// return value says whether the query ran; bHasRecord says whether it found rows. On
        /// failure bHasRecord keeps the caller's value and ErrMsg carries the DbConnect message.
        /// </summary>
        public Boolean CheckHasRecord(ref DbConnect DbConn, Boolean bWithTrans, ref Boolean bHasRecord, string sTblName, string sColName1, string sColName2, string sColVal1, string sColVal2)
        {
            bResult = false;
            string sSQL = "";

            // The SQL is built only when the table name, both column names and both values are
            // non-empty; otherwise OpenTable is still called, with sSQL left as "".
            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2)
                && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                // Only the values pass through SqlValue; table and column names are inserted into
                // the text exactly as given.
                sSQL = @"SELECT * FROM " + sTblName + " WHERE " +
                            sColName1 + "='" + SqlValue(sColVal1) + "' AND " + sColName2 + "='" + SqlValue(sColVal2) + "'";
            }

            // The rows land in DbConn.dbDataSet under the table name "sTempCheckTwoCol", which the
            // check below reads back.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckTwoCol");

            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // A missing result table and an empty one are both treated as "no record".
                if (DbConn.dbDataSet.Tables["sTempCheckTwoCol"] != null && DbConn.dbDataSet.Tables["sTempCheckTwoCol"].Rows.Count > 0)
                {
                    bHasRecord = true;
                }
                else
                {
                    bHasRecord = false;
                }

                return bResult;
            }
        }

        /// <summary>
        /// Three-column form of the check above. Its guard tests only the first two column/value
        /// pairs, so an empty third value still yields a condition comparing that column with ''.
        /// </summary>
        public Boolean CheckHasRecord(ref DbConnect DbConn, Boolean bWithTrans, ref Boolean bHasRecord, string sTblName, string sColName1, string sColName2, string sColName3
            , string sColVal1, string sColVal2, string sCoLVal3)
        {
            bResult = false;
            string sSQL = "";

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2)
                && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                sSQL = @"SELECT * FROM " + sTblName + " WHERE " +
                            sColName1 + "='" + SqlValue(sColVal1) + "' AND " + sColName2 + "='" + SqlValue(sColVal2) + "' AND " + sColName3 + "='" + SqlValue(sCoLVal3) + "'";
            }

            // Uses the result table name "sTempCheckThreeCol", which the four-, five- and
            // six-column overloads also use; each call's result is read back right after it runs.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckThreeCol");

            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempCheckThreeCol"] != null && DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows.Count > 0)
                {
                    bHasRecord = true;
                }
                else
                {
                    bHasRecord = false;
                }

                return bResult;
            }
        }

        /// <summary>
        /// Four-column form; the guard again checks only the table name and the first two pairs,
        /// and the result goes to "sTempCheckThreeCol".
        /// </summary>
        public Boolean CheckHasRecord(ref DbConnect DbConn, Boolean bWithTrans, ref Boolean bHasRecord, string sTblName, string sColName1, string sColName2,
            string sColName3, string sColName4,
            string sColVal1, string sColVal2, string sCoLVal3, string sColVal4)
        {
            bResult = false;
            string sSQL = "";

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2)
                && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                sSQL = @"SELECT * FROM " + sTblName + " WHERE " +
                            sColName1 + "='" + SqlValue(sColVal1) + "' AND " + sColName2 + "='" + SqlValue(sColVal2) + "' AND " + sColName3 + "='" + SqlValue(sCoLVal3) + "' AND " + sColName4 + "='" + SqlValue(sColVal4) + "'";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckThreeCol");

            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempCheckThreeCol"] != null && DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows.Count > 0)
                {
                    bHasRecord = true;
                }
                else
                {
                    bHasRecord = false;
                }

                return bResult;
            }
        }

        /// <summary>
        /// Five-column form built the same way, every condition joined with AND; only the first two
        /// pairs are checked for emptiness.
        /// </summary>
        public Boolean CheckHasRecord(ref DbConnect DbConn, Boolean bWithTrans, ref Boolean bHasRecord, string sTblName, string sColName1, string sColName2,
            string sColName3, string sColName4, string sColName5,
            string sColVal1, string sColVal2, string sCoLVal3, string sColVal4, string sColVal5)
        {
            bResult = false;
            string sSQL = "";

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2)
                && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                sSQL = @"SELECT * FROM " + sTblName + " WHERE " +
                            sColName1 + "='" + SqlValue(sColVal1) + "' AND " + sColName2 + "='" + SqlValue(sColVal2) + "' AND " +
                            sColName3 + "='" + SqlValue(sCoLVal3) + "' AND " + sColName4 + "='" + SqlValue(sColVal4) + "' AND " +
                            sColName5 + "='" + SqlValue(sColVal5) + "'";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckThreeCol");

            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempCheckThreeCol"] != null && DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows.Count > 0)
                {
                    bHasRecord = true;
                }
                else
                {
                    bHasRecord = false;
                }
                return bResult;
            }
        }

        /// <summary>
        /// Six-column form; a row must match all six column/value pairs for bHasRecord to become
        /// true.
        /// </summary>
        public Boolean CheckHasRecord(ref DbConnect DbConn, Boolean bWithTrans, ref Boolean bHasRecord, string sTblName, string sColName1, string sColName2,
          string sColName3, string sColName4, string sColName5, string sColName6,
          string sColVal1, string sColVal2, string sCoLVal3, string sColVal4, string sColVal5, string sColVal6)
        {
            bResult = false;
            string sSQL = "";

            if (!string.IsNullOrEmpty(sTblName) && !string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColName2)
                && !string.IsNullOrEmpty(sColVal1) && !string.IsNullOrEmpty(sColVal2))
            {
                sSQL = @"SELECT * FROM " + sTblName + " WHERE " +
                            sColName1 + "='" + SqlValue(sColVal1) + "' AND " + sColName2 + "='" + SqlValue(sColVal2) + "' AND " +
                            sColName3 + "='" + SqlValue(sCoLVal3) + "' AND " + sColName4 + "='" + SqlValue(sColVal4) + "' AND " +
                            sColName5 + "='" + SqlValue(sColVal5) + "' AND " + sColName6 + "='" + SqlValue(sColVal6) + "'";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckThreeCol");

            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempCheckThreeCol"] != null && DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows.Count > 0)
                {
                    bHasRecord = true;
                }
                else
                {
                    bHasRecord = false;
                }
                return bResult;
            }
        }

        /// <summary>
        /// One-column check. Unlike the other overloads it does not test sTblName, only the column
        /// name and value, and for the FORMIR21 table it selects a fixed column list instead of *.
        /// </summary>
        public Boolean CheckHasRecord(ref DbConnect DbConn, Boolean bWithTrans, ref Boolean bHasRecord, string sTblName, string sColName1, string sColVal1)
        {
            bResult = false;
            string sSQL = "";

            if (!string.IsNullOrEmpty(sColName1) && !string.IsNullOrEmpty(sColVal1))
            {
                // The exact, case-sensitive name FORMIR21 selects the explicit column list, in
                // which LAST_SALARY and AMOUNT_TAX_CLEAR are wrapped by Query.Decrypt.
                if (sTblName == "FORMIR21")
                {
                    // Each wrapped expression is aliased back to its own column name, so callers
                    // read LAST_SALARY and AMOUNT_TAX_CLEAR from the result whether or not
                    // PayrollSession.IsEncrypt applies decryption.
                    sSQL = @"SELECT 
 ID,EMPCODE,S_NATIONAL_CODE,DATE_MARRIAGE,S_EMYER_NAME,S_EMYER_ADD1,S_EMYER_ADD2,S_EMYER_ADD3 ,
 DATE_ARRIVAL,DATE_REG_TENDERED,DATE_DEPARTURE,REASON_CESSATION,REASON_ONE_MONTH,LAST_PERIOD,
 LAST_DATE_PAYMENT,MONTHLY_PAY,PERIOD_BASIC_APP,REASON_NO_MONEY,BANK_NAME_CREDITED,
 BANK_ADD1_CREDITED,BANK_ADD2_CREDITED,BANK_ADD3_CREDITED,NAME_NEWEMYER,TEL_NEWEMYER,
 NAME_PREEMYER,TEL_PREEMYER,N_YEE_COMPUL_CPF,FULLY_BORNE,Period_borne_from,Period_borne_to,
 N_RETIRE_FUND,N_PENSION_FUND,D_RELEASE_SHARE,N_COMPANY_SHARE,NO_SHARE,DESTINATION_OF_LEAVE,
 N_OTHER_BENEFIT,Leave_month_payment,Director_D_appr,Bonus_contractual,Bonus_D_declare,MAIL_ADDR1,
 MAIL_ADDR2,COMM_PAYMENT,NO_YEE_SHR,OTHER_NAME,HOTEL_YEE_FROM,HOTEL_YEE_TO,HOTEL_WIFE_FROM,HOTEL_WIFE_TO,
 HOTEL_CHILD_FROM,HOTEL_CHILD_TO," +
                    Query.Decrypt("LAST_SALARY", PayrollSession.IsEncrypt) + " LAST_SALARY,\r\n " +
           Query.Decrypt("AMOUNT_TAX_CLEAR", PayrollSession.IsEncrypt) + " AMOUNT_TAX_CLEAR ,\r\n  BASIC_OF_ARRIVING,\r\n  YEE_COMPUL_CPF, \r\n  P_OF_SHARE, \r\n  AMOUNT_PAID_EMYEE,\r\n  AMT_OTHER_BENEFIT,\r\n Other_donation,\r\n OTHER_UNIT_$, \r\n OTHER_UNIT \r\n FROM " + sTblName + " WHERE " +
                               sColName1 + "='" + SqlValue(sColVal1) + "'";
                }
                else
                    sSQL = @"SELECT * FROM " + sTblName + " WHERE " +
                            sColName1 + "='" + SqlValue(sColVal1) + "'";
            }

            // The rows land in DbConn.dbDataSet as "sTempCheckOneCol".
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempCheckOneCol");

            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempCheckOneCol"] != null && DbConn.dbDataSet.Tables["sTempCheckOneCol"].Rows.Count > 0)
                {
                    bHasRecord = true;
                }
                else
                {
                    bHasRecord = false;
                }

                return bResult;
            }
        }

        /// <summary>
        /// Returns the quoted, comma-separated values of ddlFrom from its selected item up to the
        /// item whose value equals ddlTo's selection, e.g. items A,B,C,D with B chosen in ddlFrom
        /// and C in ddlTo give "'B',  'C'". An empty ddlFrom selection gives "".
        /// </summary>
        public static string SetFromToQuery(DropDownList ddlFrom, DropDownList ddlTo)
        {
            int i;
            string empQuery = string.Empty;

            // Only ddlFrom's selection is tested; an empty ddlTo selection means no item matches,
            // so the loop runs to the end of ddlFrom's list.
            if (ddlFrom.SelectedValue.Trim() != "")
            {
                i = ddlFrom.SelectedIndex;
                // The walk uses ddlFrom's item order; if ddlTo's value lies before the start index
                // or is absent, every item from the start to the end is included.
                for (int Incr = i; Incr < ddlFrom.Items.Count; Incr++)
                {
                    empQuery = empQuery + " '" + SqlValue(ddlFrom.Items[Incr].Value.Trim()) + "', ";
                    // The matching item is appended before the break, so the end of the range is
                    // included; values are compared after Trim and are case-sensitive.
                    if (ddlFrom.Items[Incr].Value.Trim() == ddlTo.SelectedValue.Trim())
                    {
                        break;
                    }
                }

                // Trim removes the trailing space of the last " 'x', " piece, which leaves the
                // comma as the final character for the next step to drop.
                empQuery = empQuery.Trim();

                if (empQuery.Substring(empQuery.Length - 1, 1) == ",")
                    empQuery = empQuery.Substring(0, empQuery.Length - 1);
                // (for get emp_no between from drop to)

            }
            return empQuery;
        }

        /// <summary>
        /// Same range walk as SetFromToQuery, but the values are joined with bare commas, without
        /// quotes or SqlValue, e.g. B then C gives "B,C".
        /// </summary>
        public static string SetFromTo_SP_Para(DropDownList ddlFrom, DropDownList ddlTo)
        {
            int i;
            string empQuery = string.Empty;

            if (ddlFrom.SelectedValue.Trim() != "")
            {
                i = ddlFrom.SelectedIndex;
                for (int Incr = i; Incr < ddlFrom.Items.Count; Incr++)
                {
                    // Each value is trimmed before it is appended, so the list holds no padding
                    // from the drop-down values.
                    empQuery = empQuery + ddlFrom.Items[Incr].Value.Trim() + ",";
                    if (ddlFrom.Items[Incr].Value.Trim() == ddlTo.SelectedValue.Trim())
                    {
                        break;
                    }
                }

                empQuery = empQuery.Trim();

                // Drops the comma that follows the last value; after the loop has run at least
                // once, the string always ends with one.
                if (empQuery.Substring(empQuery.Length - 1, 1) == ",")
                    empQuery = empQuery.Substring(0, empQuery.Length - 1);
                // (for get emp_no between from drop to)

            }
            return empQuery;
        }
    }
}
