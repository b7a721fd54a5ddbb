/*
 * Builds general-ledger posting rows from payroll transactions for a period and cycle, and adds
 * the sorted result to DbConn.dbDataSet for the caller. GL_Report queries per employee and pay
 * code, maps each pay code to a GL line through the GLHEADER/GLBODY/GLCODE/GLLINE joins, splits
 * amounts across cost centres and appends bank transfer credits. GL_Report_New works from prepared
 * employee and transaction tables, hands each row to the partial class's insert and error-log
 * helpers, and for two configured codes writes the result to an Oracle table. Both methods share
 * class fields such as EMPCODE, PAYCODE and IsSwap, which are set per row before helpers run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.OracleClient;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        #region GL Report
        /// <summary>
        /// Returns true once it has run; unanswered lookups only cause rows to be dropped or logged
        /// to GLErrorLog.
        /// </summary>
        public bool GL_Report(ref DbConnect DbConn, Dictionary<string, Object> parameter)
        {
            // Column order here is the report layout; Amount1 holds the signed amount, while
            // ShowDebit and ShowCredit hold what is printed on each side.
            DataTable dtResult = new DataTable("Result");

            dtResult.Columns.Add("Debit_Credit", typeof(string));
            dtResult.Columns.Add("Cost_Centre", typeof(string));
            dtResult.Columns.Add("EMPCODE", typeof(string));
            dtResult.Columns.Add("PayCode", typeof(string));
            dtResult.Columns.Add("Category", typeof(string));
            dtResult.Columns.Add("Amount1", typeof(decimal));
            dtResult.Columns.Add("Amount2", typeof(decimal));
            dtResult.Columns.Add("GLType", typeof(string));
            dtResult.Columns.Add("GLCode", typeof(string));
            dtResult.Columns.Add("GLCodeDesc", typeof(string));
            dtResult.Columns.Add("LINE", typeof(string));
            dtResult.Columns.Add("LineDesc", typeof(string));
            dtResult.Columns.Add("ShowDebit", typeof(decimal));
            dtResult.Columns.Add("ShowCredit", typeof(decimal));

            // One row per employee, company and category combination with transactions in the
            // period; each row drives one pass of the loop below.
            string sql = "SELECT E.EMP_NO EMP_CODE, P.COMPANY, P.CATEGORY FROM P_HTRX P, EMPSERV, EMPLOYEE E " +
                    "WHERE EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD ='" + parameter["Period"] + "' " +
                    "AND E.EMP_NO = P.EMPCODE AND P.PERIOD = '" + parameter["Period"] + "' ";
            // Cycle and FromToEmployee are placed between single quotes inside IN, so several
            // values must arrive already joined in the form a','b.
            sql = sql + "AND P.CYCLE IN ('" + parameter["Cycle"] + "') ";
            sql = sql + "AND E.EMP_NO IN ('" + parameter["FromToEmployee"] + "') " +
                        "GROUP BY E.EMP_NO, P.COMPANY, P.CATEGORY";

            bool bOK = DbConn.OpenTable(sql, "Temp1");

            foreach (System.Data.DataRow dr in DbConn.dbDataSet.Tables["Temp1"].Rows)
            {
                // Totals employee and employer amounts per pay code for one employee, keeping only
                // pay codes whose [SELECT] flag is '1', which the first WHEN sets when either sum
                // is non-zero.
                sql = "SELECT * FROM (SELECT P.EMPCODE, P.PAYCODE, SUM(AMT_EE) AMT_EE, SUM(AMT_ER) AMT_ER," +
                    " 'SELECT' = CASE WHEN SUM(AMT_EE) <> 0 OR SUM(AMT_ER) <> 0 THEN '1' WHEN SUM(AMT_EE) <> '' OR SUM(AMT_ER) <> '' THEN '1' END " +
                    "FROM P_HTRX P WHERE P.PERIOD = '" + parameter["Period"] + "' AND P.CYCLE IN ('" + parameter["Cycle"] + "') AND P.EMPCODE = '" + dr["EMP_CODE"].ToString().Trim() + "' " +
                    "GROUP BY P.EMPCODE, P.PAYCODE)A WHERE A.[SELECT] = '1'";

                bOK = DbConn.OpenTable(sql, "Temp2");

                foreach (System.Data.DataRow drEmp in DbConn.dbDataSet.Tables["Temp2"].Rows)
                {
                    System.Data.DataRow drTemp = dtResult.NewRow();

                    drTemp["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                    // EMPCODE and PAYCODE are class fields, not locals; the error-log insert
                    // further down reads them after the GL lookup.
                    EMPCODE = dr["EMP_CODE"].ToString().Trim();
                    drTemp["PayCode"] = drEmp["PAYCODE"].ToString().Trim();
                    PAYCODE = drEmp["PAYCODE"].ToString().Trim();
                    drTemp["Category"] = dr["Category"].ToString().Trim();
                    // For the pay codes SDF, SDL and FWL the employer total is posted; every other
                    // pay code posts the employee total.
                    if (drTemp["PayCode"].ToString().Trim() != "SDF" && drTemp["PayCode"].ToString().Trim() != "SDL" && drTemp["PayCode"].ToString().Trim() != "FWL")
                    {
                        drTemp["Amount1"] = drEmp["AMT_EE"];
                    }
                    else
                    {
                        drTemp["Amount1"] = drEmp["AMT_ER"];
                    }


                    // Finds the GL line for this pay code within the employee's category; only the
                    // first returned row is used, and no row means the pay code is undefined.
                    sql = "SELECT GH.CATEGORY, GH.DEBIT_CREDIT, GH.GLCODE, GC.[DESC] GLCodeDesc, GC.GLTYPE, GL.LINE, GL.[DESC] LineDesc FROM GLHEADER GH " +
                        "INNER JOIN GLBODY GB ON GH.LINE = GB.LINE AND GH.DEBIT_CREDIT = GB.DEBIT_CREDIT " +
                        "INNER JOIN GLCODE GC ON GH.GLCODE = GC.GLCODE " +
                        "INNER JOIN GLLINE GL ON GB.LINE = GL.LINE " +
                        "WHERE GB.ALLOW_DED_CODE = '" + drEmp["PAYCODE"].ToString().Trim() + "' " +
                        "AND GH.CATEGORY = '" + dr["CATEGORY"].ToString().Trim() + "'";

                    bOK = DbConn.OpenTable(sql, "Temp3");

                    if (DbConn.dbDataSet.Tables["Temp3"].Rows.Count > 0)
                    {
                        drTemp["Debit_Credit"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["Debit_Credit"].ToString().Trim();
                        
                        // A debit keeps the signed amount; any other side shows the absolute value
                        // as a credit, so a credit of -250 prints as 250.
                        if (drTemp["Debit_Credit"].ToString().Trim() == "D")
                        {
                            drTemp["ShowDebit"] = drTemp["Amount1"];
                            drTemp["ShowCredit"] = 0;
                        }
                        else
                        {
                            drTemp["ShowCredit"] = Math.Abs(System.Convert.ToDecimal(drTemp["Amount1"].ToString()));
                            drTemp["ShowDebit"] = 0;
                        }

                        drTemp["GLCode"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["GLCODE"].ToString().Trim();
                        drTemp["GLCodeDesc"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["GLCodeDesc"].ToString().Trim();
                        drTemp["LINE"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["LINE"].ToString().Trim();
                        drTemp["LineDesc"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["LineDesc"].ToString().Trim();
                        drTemp["GLType"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["GLTYPE"].ToString().Trim();
                    }

                    #region Split By CostCenter

                    // The cost-centre rows for this employee and period decide whether the amount
                    // is split.
                    sql = "SELECT C.EMPCODE, C.PERIOD, C.COST_CENTRE, C.D_PERCENT FROM COSTCTR C WHERE C.EMPCODE = '" + dr["EMP_CODE"].ToString().Trim() + "' AND C.PERIOD = '" + parameter["Period"] + "'";

                    bOK = DbConn.OpenTable(sql, "Temp4");

                    // Splitting happens only with more than one cost centre and GLType P; if the
                    // GL lookup failed, GLType is DBNull, which reads as an empty string, so no
                    // split is tried.
                    if (DbConn.dbDataSet.Tables["Temp4"].Rows.Count > 1 && drTemp["GLType"].ToString().Trim() == "P")
                    {
                        decimal decSplit1 = 0;
                        decimal decSplit2 = 0;
                        decimal decSplit3 = 0;
                        decimal decSplit4 = 0;

                        decimal[] strArr = new decimal[DbConn.dbDataSet.Tables["Temp4"].Rows.Count];
                        decSplit1 = System.Convert.ToDecimal(drTemp["Amount1"].ToString());

                        // Clearing drTemp stops the whole unsplit amount from also being added
                        // after the split rows.
                        drTemp = null;

                        for (int intCount = 0; intCount < DbConn.dbDataSet.Tables["Temp4"].Rows.Count; intCount++)
                        {
                            DataRow dr1 = dtResult.NewRow();

                            // D_PERCENT is a percentage, so with Amount1 1000 and D_PERCENT 30
                            // this cost centre receives 0.30 × 1000 = 300.
                            decSplit2 = System.Convert.ToDecimal(DbConn.dbDataSet.Tables["Temp4"].Rows[intCount]["D_PERCENT"].ToString());

                            if (intCount != DbConn.dbDataSet.Tables["Temp4"].Rows.Count)
                            {
                                strArr[intCount] = (decSplit2 / 100) * decSplit1;
                                decSplit3 = strArr[intCount];
                                dr1["Amount1"] = strArr[intCount];
                            }
                            else
                            {
                                decSplit4 = decSplit1 - decSplit3;
                                dr1["Amount1"] = strArr[intCount];
                            }

                            dr1["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                            dr1["PayCode"] = drEmp["PAYCODE"].ToString().Trim();
                            dr1["Category"] = dr["Category"].ToString().Trim();
                            dr1["Cost_Centre"] = DbConn.dbDataSet.Tables["Temp4"].Rows[intCount]["COST_CENTRE"].ToString().Trim();

                            if (DbConn.dbDataSet.Tables["Temp3"].Rows.Count > 0)
                            {
                                dr1["Debit_Credit"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["Debit_Credit"].ToString().Trim();

                                if (dr1["Debit_Credit"].ToString() == "D")
                                {
                                    dr1["ShowDebit"] = dr1["Amount1"];
                                    dr1["ShowCredit"] = 0;
                                }
                                else
                                {
                                    dr1["ShowCredit"] = Math.Abs(System.Convert.ToDecimal(dr1["Amount1"].ToString()));
                                    dr1["ShowDebit"] = 0;
                                }

                                dr1["GLCode"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["GLCODE"].ToString().Trim();
                                dr1["GLCodeDesc"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["GLCodeDesc"].ToString().Trim();
                                dr1["LINE"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["LINE"].ToString().Trim();
                                dr1["LineDesc"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["LineDesc"].ToString().Trim();
                                dr1["GLType"] = DbConn.dbDataSet.Tables["Temp3"].Rows[0]["GLTYPE"].ToString().Trim();
                            }

                            // Split rows are kept only when a GL line was found for the pay code.
                            if (DbConn.dbDataSet.Tables["Temp3"].Rows.Count != 0)
                            {
                                // An existing row with the same employee, cost centre and pay code
                                // is merged into instead of adding a duplicate.
                                DataRow[] drCheckExist = dtResult.Select("EMPCODE='" + dr1["EMPCODE"].ToString().Trim() + "' " +
                                "AND Cost_Centre='" + dr1["Cost_Centre"].ToString().Trim() + "' " +
                                "AND PayCode='" + dr1["PayCode"].ToString() + "'");

                                if (drCheckExist.Length != 0)
                                {
                                    // The existing row's side decides where the amount goes: a
                                    // ShowCredit of "0" means it is a debit row, so ShowDebit
                                    // grows; otherwise ShowCredit grows.
                                    if (drCheckExist[0]["ShowCredit"].ToString() == "0")
                                        drCheckExist[0]["ShowDebit"] = System.Convert.ToString(System.Convert.ToDecimal(dr1["ShowDebit"].ToString()) + System.Convert.ToDecimal(drCheckExist[0]["ShowDebit"].ToString()));
                                    else
                                        drCheckExist[0]["ShowCredit"] = System.Convert.ToString(System.Convert.ToDecimal(dr1["ShowCredit"].ToString()) + System.Convert.ToDecimal(drCheckExist[0]["ShowCredit"].ToString()));// Crs
                                }
                                else
                                {
                                    dtResult.Rows.Add(dr1);
                                }
                            }
                        }
                    }
                    else if (DbConn.dbDataSet.Tables["Temp3"].Rows.Count == 0)
                    {
                        drTemp = null;
                    }
                    else if (DbConn.dbDataSet.Tables["Temp4"].Rows.Count != 0)
                    {
                        drTemp["Cost_Centre"] = DbConn.dbDataSet.Tables["Temp4"].Rows[0]["COST_CENTRE"].ToString().Trim();
                    }
                    else if (DbConn.dbDataSet.Tables["Temp4"].Rows.Count == 0)
                        drTemp = null;
                    #endregion

                    if (drTemp != null)
                        dtResult.Rows.Add(drTemp);

                    // Logs the undefined pay code with the employee number; apostrophes are
                    // doubled so they stay inside the SQL string literals.
                    if (DbConn.dbDataSet.Tables["Temp3"].Rows.Count == 0)
                    {
                        string ErrorDescription = "Undefined PAYCODE: ";
                        string EmployeeLabel = "EMPLOYEE # ";
                        string sql2 = "INSERT INTO GLErrorLog (ErrorDescription) VALUES ('" + ErrorDescription + "' + '" + PAYCODE.Replace("'", "''") + "' + ' " + EmployeeLabel + "' + ' " + EMPCODE.Replace("'", "''") + "')";
                        bOK = DbConn.ExecuteNonQuery(sql2, true);
                    }
                }

                // Totals bank transfers per account for the employee, keeping non-zero totals; the
                // GL code comes from the GLBODY row whose ALLOW_DED_CODE characters 6 to 9 equal
                // the bank account, falling back to the row with WAGE there.
                sql = "SELECT A.EMP_NO, A.PERIOD, A.CYCLE, A.BANK_AC_NO, A.TRAN_AMT, " +
                    "'GLCODE' = CASE WHEN A.GLCODE IS NULL THEN (SELECT GLCODE FROM GLHEADER INNER JOIN GLBODY ON GLHEADER.LINE = GLBODY.LINE AND GLHEADER.DEBIT_CREDIT = GLBODY.DEBIT_CREDIT AND SUBSTRING(GLBODY.ALLOW_DED_CODE,6,4) = 'WAGE') WHEN A.GLCODE <> '' THEN A.GLCODE END FROM " +
                    "(SELECT EMP_NO, PERIOD, CYCLE, BANK_AC_NO, SUM(TRAN_AMT) TRAN_AMT, (SELECT GLCODE FROM GLHEADER INNER JOIN GLBODY ON GLHEADER.LINE = GLBODY.LINE AND GLHEADER.DEBIT_CREDIT = GLBODY.DEBIT_CREDIT AND SUBSTRING(GLBODY.ALLOW_DED_CODE,6,4) = BANKTRX.BANK_AC_NO) GLCODE FROM BANKTRX " +
                    "WHERE EMP_NO = '" + dr["EMP_CODE"].ToString().Trim() + "' AND PERIOD = '" + parameter["Period"] + "' AND CYCLE IN ('" + parameter["Cycle"] + "') " +
                    "GROUP BY EMP_NO, PERIOD, CYCLE, BANK_AC_NO)A " +
                    "WHERE A.TRAN_AMT <> 0";

                bOK = DbConn.OpenTable(sql, "tempBankTRX");
                if (DbConn.dbDataSet.Tables["tempBankTRX"].Rows.Count != 0)
                {
                    // Line and description come from the first bank row's GL code and are applied
                    // to every bank row of this employee.
                    sql = "SELECT GLHEADER.GLCODE, GLCODE.[DESC] GLCodeDescription, GLLINE.LINE, GLLINE.[DESC] LineDescription, GLLINE.DEBIT_CREDIT FROM GLHEADER " +
                        "INNER JOIN GLLINE ON GLHEADER.LINE = GLLINE.LINE AND GLHEADER.DEBIT_CREDIT = GLLINE.DEBIT_CREDIT " +
                        "INNER JOIN GLCODE ON GLHEADER.GLCODE = GLCODE.GLCODE " +
                        "WHERE GLHEADER.GLCODE ='" + DbConn.dbDataSet.Tables["tempBankTRX"].Rows[0]["GLCODE"].ToString().Trim() + "'";

                    bOK = DbConn.OpenTable(sql, "Temp7");
                    if (DbConn.dbDataSet.Tables["Temp7"].Rows.Count != 0)
                    {
                        foreach (System.Data.DataRow drbnk in DbConn.dbDataSet.Tables["tempBankTRX"].Rows)
                        {
                            // Bank transfers are always posted as credits, with no employee, pay
                            // code or cost centre filled in.
                            System.Data.DataRow drb = dtResult.NewRow();
                            drb["ShowCredit"] = drbnk["TRAN_AMT"];
                            drb["ShowDebit"] = 0;
                            drb["GLCode"] = drbnk["GLCODE"].ToString().Trim();
                            drb["LINE"] = DbConn.dbDataSet.Tables["Temp7"].Rows[0]["LINE"].ToString().Trim();
                            drb["LineDesc"] = DbConn.dbDataSet.Tables["Temp7"].Rows[0]["LineDescription"].ToString().Trim();
                            drb["GLCodeDesc"] = DbConn.dbDataSet.Tables["Temp7"].Rows[0]["GLCodeDescription"].ToString().Trim();
                            drb["Debit_Credit"] = DbConn.dbDataSet.Tables["Temp7"].Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                            dtResult.Rows.Add(drb);
                        }
                    }
                }
            }

            // SortBy is used as a DataView sort expression, such as a column list; ToTable keeps
            // the source name "Result", under which callers find the report.
            System.Data.DataView dataView = new System.Data.DataView(dtResult);
            dataView.Sort = parameter["SortBy"].ToString();
            DbConn.dbDataSet.Tables.Add(dataView.ToTable());

            return true;
        }
        #endregion

        #region NEW GL WITH BETTER FORMAT
        /// <summary>
        /// Returns false with ErrMsg set when setup fails, no transactions exist, or any exception
        /// is thrown; otherwise adds the sorted result to DbConn.dbDataSet and returns true.
        /// </summary>
        public bool GL_Report_New(string FromToEmpSQL, ref DbConnect DbConn, Dictionary<string, Object> parameter, Dictionary<string, Object> parameter_Employee, Dictionary<string, Object> parameter_FullTime_Transaction, string method_)
        {
            try
            {
                string code = string.Empty;
                // The code read here selects all customer-specific branches below and is also kept
                // in glid for the helpers.
                GetCODE(ref DbConn, ref code);
                glid = code;
                GLPara_GetParameter(ref DbConn, code, "PAYCODE", ref Paycode_split);
                method = method_;

                // A missing session value leaves SAP_Format empty, which for the two listed codes
                // means the result is also written to Oracle.
                SAP_Format = System.Web.HttpContext.Current.Session["SAP_Format"] != null && System.Web.HttpContext.Current.Session["SAP_Format"] != (object)"" ? System.Web.HttpContext.Current.Session["SAP_Format"].ToString() : string.Empty;

                // The error log is checked before the Oracle save at the end, so it is cleared
                // before any rows are processed.
                if (!GLErrorLog_Delete(ref DbConn)) { ErrMsg = DbConn.ErrMsg; return false; }

                #region ORACLE DATABASE CONNECTION
                OracleConnection OracleConn = new OracleConnection();

                // The Oracle connection is opened only for the two listed codes without a session
                // format and only when the ExcelOnly session flag is false.
                if ((code == "CHEER" || code == "CHEERSC") && string.IsNullOrEmpty(SAP_Format))
                {
                    try
                    {
                        if (!(Boolean)HttpContext.Current.Session["ExcelOnly"])
                        {
                            DbConn.OpenTable("SELECT [KEY], PARAMETER FROM GLPARA WHERE [KEY] IN ('Server','UserID','Password','Source','PortNo')", "dtConnection");
                            DataTable dtConnection = DbConn.dbDataSet.Tables["dtConnection"];
                            // Reads one GLPARA key; a missing key leaves Select empty, and the
                            // indexing throws, which the catch below records as a connection
                            // failure.
                            Func<string, string> para = k => dtConnection.Select("[KEY] = '" + k + "'")[0]["PARAMETER"].ToString().Trim();
                            string strConnect = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL = TCP)(HOST=" + para("Server") + ")(PORT=" + para("PortNo") + "))(CONNECT_DATA=(SERVICE_NAME=" + para("Source") + ")));User Id=" + para("UserID") + ";Password=" + para("Password") + ";";

                            OracleConn = new OracleConnection(strConnect);
                            OracleConn.Open();
                        }
                    }
                    catch (Exception Ex)
                    {
                        // A failed connection is logged rather than returned, so the report still
                        // runs, but the non-empty error log later blocks the Oracle save.
                        string insertErrorLog = "INSERT INTO GLErrorLog VALUES ('ORACLE DATABASE CONNECTION FAIL!!!! Please Check " + Ex.Message.Replace("'", "''") + "')";
                        if (!DbConn.ExecuteNonQuery(insertErrorLog, false)) { ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg; return false; }
                    }
                }
                #endregion

                method = method_;

                DataTable dtNEW = CreateTable();
                // dt1 supplies one row per employee with EMP_CODE, CATEGORY and COMPANY; dtBanktrx
                // holds every employee's transaction rows and is filtered per employee below.
                DataTable dt1 = Get_1(FromToEmpSQL, DbConn, parameter_Employee);
                DataTable dtBanktrx = Get_2_GARNONO(FromToEmpSQL, DbConn, parameter_FullTime_Transaction);

                // No employee rows means there is nothing to post, so the method stops before
                // building any result.
                if (dt1 == null || dt1.Rows.Count == 0)
                {
                    ErrMsg = "No Payroll Transaction Found.";
                    return false;
                }


                int CountEMP = 0;
                foreach (System.Data.DataRow DR in dt1.Rows)
                {
                    // For the two listed codes with a format set, transactions are also matched on
                    // company, so an employee in two companies is posted separately per company.
                    if ((code == "CHEER" || code == "CHEERSC") && !string.IsNullOrEmpty(SAP_Format))
                        dtBanktrx.DefaultView.RowFilter = "EMPCODE='" + DR["EMP_CODE"].ToString().Trim() + "' and category='" + DR["CATEGORY"].ToString().Trim() + "' and COMPANY='" + DR["COMPANY"].ToString().Trim() + "'";
                    else
                        dtBanktrx.DefaultView.RowFilter = "EMPCODE='" + DR["EMP_CODE"].ToString().Trim() + "' and category='" + DR["CATEGORY"].ToString().Trim() + "'";

                    dtTemp2 = dtBanktrx.DefaultView.ToTable();
                    if (dtTemp2 == null) return false;

                    // Runs on the filtered copy by reference, so the loop below sees whatever rows
                    // it changes or adds.
                    Split_CPFEMP(ref dtTemp2);
                    // Cost-centre rows for the employee; a null result is treated as a database
                    // error and ends the whole run.
                    DataTable dtTemp4 = Get_4(DbConn, parameter, DR["EMP_CODE"].ToString().Trim());

                    if (dtTemp4 == null) { ErrMsg = DbConn.ErrMsg; return false; }

                    foreach (System.Data.DataRow drEmp in dtTemp2.Rows)
                    {
                        // Reset per transaction because Get_3_ReturnDataTable sets it by reference
                        // and the insert helpers run after it.
                        IsSwap = false;
                        EMPCODE = DR["EMP_CODE"].ToString().Trim();
                        PAYCODE = drEmp["PAYCODE"].ToString().Trim();
                        //if no costcentre, flag to GLErrorLog
                        DataRow[] dr5 = dtTemp4.Select("EMPCODE='" + EMPCODE + "'");
                    

                        // For three listed codes a first cost centre of NONE is logged; if that
                        // log insert fails, the break ends only this employee's transactions and
                        // the next employee still runs.
                        if (dr5.Length != 0)
                        {
                            if ((code == "TORMENEX" || code == "CHEER" || code == "CHEERSC") && dr5[0]["COST_CENTRE"].ToString() == "NONE")
                            {
                                string insertErrorLog = "INSERT INTO GLErrorLog VALUES ('EMPCODE = " + drEmp["EMPCODE"].ToString().Trim().Replace("'", "''") + "   .  PAYCODE = " + drEmp["PAYCODE"].ToString().Trim().Replace("'", "''") + ".  COSTCENTRE IS NONE.')";
                                if (!DbConn.ExecuteNonQuery(insertErrorLog, false)) { ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg; break; }
                            }
                        }

                        // Returns the GL setup rows for the pay code and category; a complete
                        // mapping is exactly two rows, one debit and one credit.
                        dtTemp3 = Get_3_ReturnDataTable(ref IsSwap, drEmp["AMT_EE"].ToString(), drEmp["AMT_ER"].ToString(), DbConn, drEmp["PAYCODE"].ToString().Trim(), DR["CATEGORY"].ToString().Trim(), code);

                        // Each of the two rows is posted unless its GL code is SUSPENSE.
                        if (dtTemp3.Rows.Count == 2)
                        {
                            // Reset before each debit/credit pair is posted.
                            BONU = 0;
                            foreach (DataRow drTemp3 in dtTemp3.Rows)
                            {
                                //make sure no suspense
                                if (drTemp3["GLCODE"].ToString().Trim() != "SUSPENSE")
                                {

                                    //Normal GL - 1 Line
                                    //Split GL - Cost Centre Count
                                    if (dtTemp4.Rows.Count > 1 && drTemp3["GLTYPE"].ToString().Trim() == "P")
                                    {
                                        // More than one cost centre with GLType P spreads the row
                                        // across cost centres; otherwise one row is posted.
                                        SplitInsert(ref DbConn, dtNEW, DR, drEmp, drTemp3, dtTemp4, parameter);
                                    }
                                    else
                                    {
                                        NormalInsert(dtTemp2, ref DbConn, dtNEW, DR, drEmp, drTemp3, dtTemp4, parameter);
                                    }
                                }
                            }
                        }
                        else
                        {
                            #region Insert into ErrorLog
                            // No setup rows logs both sides as missing; with any other count but
                            // two, the first row's side is treated as present and the opposite
                            // side is logged.
                            if (dtTemp3.Rows.Count == 0)
                            {
                                if (code == "CHEER" || code == "CHEERSC")
                                {
                                    GLErrorLog_Insert_CHEER(ref DbConn, DR["CATEGORY"].ToString().Trim(), "C");
                                    GLErrorLog_Insert_CHEER(ref DbConn, DR["CATEGORY"].ToString().Trim(), "D");
                                }
                                else
                                {
                                    GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "C");
                                    GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "D");
                                }
                            }
                            else if (dtTemp3.Rows[0]["DEBIT_CREDIT"].ToString().Trim() == "D")
                            {
                                if (code == "CHEER" || code == "CHEERSC") GLErrorLog_Insert_CHEER(ref DbConn, DR["CATEGORY"].ToString().Trim(), "C");
                                else GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "C");
                            }
                            else
                            {
                                if (code == "CHEER" || code == "CHEERSC") GLErrorLog_Insert_CHEER(ref DbConn, DR["CATEGORY"].ToString().Trim(), "D");
                                else GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "D");
                            }
                            #endregion
                        }

                        #region Bonus CPF
                        bool IsPeriodWithBonus = false;
                        // A cycle string containing B or any digit 1 to 5 counts as a bonus run,
                        // but only when BonusPara is non-empty; Contains tests the whole cycle
                        // list, so "A','B" also qualifies.
                        if ((parameter["Cycle"].ToString().Contains("B") || parameter["Cycle"].ToString().Contains("1") || parameter["Cycle"].ToString().Contains("2") || parameter["Cycle"].ToString().Contains("3") || parameter["Cycle"].ToString().Contains("4") || parameter["Cycle"].ToString().Contains("5")) && !string.IsNullOrEmpty(parameter["BonusPara"].ToString()))
                            IsPeriodWithBonus = true;
                        else
                            IsPeriodWithBonus = false;

                        // An employer CPF row in a bonus run also needs a BONUCPF mapping for the
                        // category, checked here only for missing accounts.
                        if (PAYCODE == "CPFER" && IsPeriodWithBonus)
                        {
                            Dictionary<string, Object> dicParameter = new Dictionary<string, object>();
                            dicParameter.Add("Allow_Code", "BONUCPF");
                            dicParameter.Add("Category", DR["Category"].ToString().Trim());

                            // Fills table "tmp" with the BONUCPF setup; no row means nothing is
                            // checked or logged.
                            GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, dicParameter, "tmp");
                            if (DbConn.dbDataSet.Tables["tmp"].Rows.Count != 0)
                            {
                                //if dr, cr empty, error
                                if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty && DbConn.dbDataSet.Tables["tmp"].Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty)
                                {
                                    // PAYCODE is set to BONUCPF before each log call, since the
                                    // calls receive only the category and side.
                                    PAYCODE = "BONUCPF";
                                    GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "C");
                                    GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "D");
                                }
                                else if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["DR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    PAYCODE = "BONUCPF";
                                    GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "D");
                                }
                                else if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["CR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    PAYCODE = "BONUCPF";
                                    GLErrorLog_Insert(ref DbConn, DR["CATEGORY"].ToString().Trim(), "C");
                                }
                            }
                        }
                        #endregion
                    }

                    CountEMP++;
                }

                // The sorted copy is added under the name of dtNEW, which the Oracle save reads
                // back as the "Result" table.
                DataView dataView = new DataView(dtNEW);
                dataView.Sort = parameter["SortBy"].ToString();
                DbConn.dbDataSet.Tables.Add(dataView.ToTable());

                if ((code == "CHEER" || code == "CHEERSC") && string.IsNullOrEmpty(SAP_Format))
                {

                    string strOracleTable = string.Empty;
                    GLPara_GetParameter(ref DbConn, code, "Table", ref strOracleTable);
                    // Add throws if the caller's dictionary already has OracleTable; the outer
                    // catch then returns false.
                    parameter.Add("OracleTable", strOracleTable.Trim());

                    GLErrorLogReport_GetAll(ref DbConn, "GLERRORLOG");
                    // Writes to Oracle only when GLErrorLog is empty, so any logged mapping or
                    // connection problem blocks the write.
                    if (DbConn.dbDataSet.Tables["GLERRORLOG"].Rows.Count == 0) GL_SAVETO_ORACLE(ref DbConn, ref OracleConn, DbConn.dbDataSet.Tables["Result"], ref parameter);
                }

                // Cleared at the end so the field does not carry the last row's value into later
                // calls.
                IsSwap = false;
            }
            catch (Exception ex)
            {
                // Any exception, from the database, the session or the helpers, ends the run with
                // its message in ErrMsg.
                ErrMsg = ex.Message;
                return false;
            }
            return true;
        }
        #endregion
    }
}
