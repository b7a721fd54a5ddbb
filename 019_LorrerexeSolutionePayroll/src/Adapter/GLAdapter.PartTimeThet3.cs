/*
 * Builds a general-ledger report for a payrun as a DataSet of debit and credit lines.
 * GL_REPORT_PARTTIME_THET3 clears GLErrorLog and loads the payrun's employees and transactions
 * through stored procedures. For each employee it filters that employee's transactions, splits
 * CPFEMP rows with SPLIT_CPFEMP, and turns each transaction into per-cost-centre amounts in a
 * shared work table. It then maps each pay code to a debit and a credit account from the GL header
 * (swapped for certain signs), writes one result line per side, and logs missing mappings to
 * GLErrorLog. The result is sorted by the caller's SortBy string and also stored in the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// Loads every GLErrorLog row, ordered by ID, into DbConn's dataset under sTableName, and
        /// returns false only when OpenTable fails, so the caller can read the log from
        /// DbConn.dbDataSet.Tables[sTableName].
        /// </summary>
        public bool GLErrorLogReport_GetAll(ref Lorrerex.DbUtil.DbConnect DbConn, string sTableName)
        {
            string strSQL = "SELECT * FROM GLErrorLog ORDER BY ID";
            if (!DbConn.OpenTable(strSQL, sTableName)) return false;
            return true;
        }

        /// <summary>
        /// Only the first result row is used. If the query finds no mapping, both GL types are left
        /// as they are. The return value of OpenTable is not checked.
        /// </summary>
        private void GetGLTypeOfGLCode(ref bool IsSwap, ref Lorrerex.DbUtil.DbConnect DbConn, string Category, string PayCode, ref string DR_GLType, ref string CR_GLType)
        {
            string strSQL = string.Empty;
            // Quotes are doubled because both values are placed inside single-quoted SQL literals
            // below; a null code becomes an empty string and matches only empty codes.
            string safePayCode = (PayCode ?? "").Replace("'", "''");
            string safeCategory = (Category ?? "").Replace("'", "''");
            // When the session CODE equals either of the two company codes compared here, the
            // lookup matches on ALLOW_CODE alone; any other session code also requires CATEGORY to
            // match.
            if (object.Equals(System.Web.HttpContext.Current.Session["CODE"], "CHEER") || object.Equals(System.Web.HttpContext.Current.Session["CODE"], "CHEERSC"))
            {
                // In the swap form CR_ACCOUNT is returned as GLCODE_DR and DR_ACCOUNT as
                // GLCODE_CR, and GLCODE_DR_GLTYPE is read from GC2 (the CR_ACCOUNT join) while
                // GLCODE_CR_GLTYPE is read from GC1, so the returned types follow the swapped
                // accounts.
                if (IsSwap)
                {
                    //swap dr and cr
                    strSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, " +
                                "DR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, " +
                    " '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc " +
                    "FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE " +
                    "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + safePayCode + "'";
                }
                else
                {
                    // The blank GLCODE, GLCodeDesc, DEBIT_CREDIT, GLTYPE, LINE and LineDesc
                    // columns match the columns the report writes on the debit and credit rows it
                    // adds to a header result.
                    strSQL = "SELECT CATEGORY, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, " +
                    "CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, " +
                    " '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc " +
                    "FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE " +
                    "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + safePayCode + "'";
                }
            }
            else
            {
                if (IsSwap)
                {
                    //swap dr and cr
                     strSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, " +
                                "DR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, " +
                    " '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc " +
                    "FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE " +
                    "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + safeCategory + "' AND ALLOW_CODE = '" + safePayCode + "'";
                }
                else
                {
                     strSQL = "SELECT CATEGORY, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, " +
                    "CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, " +
                    " '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc " +
                    "FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE " +
                    "LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + safeCategory + "' AND ALLOW_CODE = '" + safePayCode + "'";
                }
            }
            // The result is read back from the dataset table named Temp, the same table name the
            // BONUCPF lookup in the report reads.
            DbConn.OpenTable(strSQL, "Temp");
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0) return;
            // Because the GLCODE joins are LEFT JOINs, an account with no GLCODE row yields
            // DBNull, which ToString turns into an empty GL type.
            DR_GLType = DbConn.dbDataSet.Tables["Temp"].Rows[0]["GLCODE_DR_GLTYPE"].ToString().Trim();
            CR_GLType = DbConn.dbDataSet.Tables["Temp"].Rows[0]["GLCODE_CR_GLTYPE"].ToString().Trim();
        }

        
        /// <summary>
        /// Returns the sorted report, or null on any failed database step, with the reason in
        /// ErrMsg. Per transaction it fills dt with amounts by cost centre, fetches the header
        /// mapping, and splits it into a "D" row and a "C" row. Only when both sides exist does it
        /// write result lines. Each nonzero dt row gives one line per side, and only when P_HTRX
        /// holds a matching row for the period. Lines are merged or summed into dtResult according
        /// to GL type and the Method and GroupBy parameters.
        /// </summary>
        public DataSet GL_REPORT_PARTTIME_THET3(string FromToEmpSQL, Lorrerex.DbUtil.DbConnect DbConn, Dictionary<string, object> Parameter, Dictionary<string, object> ParameterEmployee, Dictionary<string, object> ParameterTransaction)
        {
            string COMPCODE = string.Empty;
            // GetCODE fills COMPCODE; it is used only to decide whether transactions with cost
            // centre NONE are logged to GLErrorLog.
            GetCODE(ref DbConn, ref COMPCODE);


            DataSet dsView = new DataSet();
            DataTable EMPLOYEE = new DataTable();
            DataTable TRANSACTION = new DataTable();
            DataTable TRANSACTION2;
            DataTable dtTemp;
            // dt is the work table of one transaction's amounts by cost centre; it is cleared
            // before each transaction and refilled by one of the three helpers chosen below.
            DataTable dt = CREATE_DATATABLE_MAIN();
            // dtResult gathers every output line for all employees; its columns, including
            // ShowDebit and ShowCredit used in the merge, come from CreateTable.
            DataTable dtResult = CreateTable();

            
            // Declared outside the loops, so it keeps the side of the last line handled in a
            // two-sided header until another such header sets it.
            string debitcredit = string.Empty;

            // Worked out once per report from the CYCLE parameter; it routes CPFER lines to the
            // BONUCPF accounts.
            bool IsBonusThisPayrun = CHECK_BONU_STATUS(ParameterEmployee);
       
            // To grab report type.

            method = Parameter["Method"].ToString();

            // [1] Clear GLErrorLog table before everytime it calls GL_REPORT function.
            if (!GLErrorLog_Delete(ref DbConn))
            {
                // Each failure sets ErrMsg and returns null, so callers must test for null before
                // using the result.
                ErrMsg = DbConn.ErrMsg;
                return null;
            }

            // Select all employees for payrun
            if (!DbConn.ExecuteStoredProcedure("GL_EMPLOYEESELECT", ref EMPLOYEE, ParameterEmployee))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }

            // Select all paytrx for all employees
            ParameterTransaction.Add("FROMTOSQL", FromToEmpSQL);
            // ParameterTransaction must not already contain FROMTOSQL on entry, because
            // Dictionary.Add throws on a duplicate key.
            if (!DbConn.ExecuteStoredProcedure("GL_SELECTTRANSACTION", "TRANSACTION", ParameterTransaction))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            
            // The stored procedure leaves its rows in DbConn's dataset under the name TRANSACTION;
            // the same table object is then filtered for each employee.
            TRANSACTION = (DataTable)DbConn.dbDataSet.Tables["TRANSACTION"];
            // clear from&to date paramters
            ParameterTransaction.Remove("FROMTOSQL");
            // Removing a key that is absent is harmless, so XQUERY and UQUERY are cleared whether
            // or not the caller supplied them.
            ParameterTransaction.Remove("XQUERY");
            ParameterTransaction.Remove("UQUERY");

            if (EMPLOYEE == null) return null;
            for (int i = 0; i < EMPLOYEE.Rows.Count; i++)
            {
                DataRow drEmp = EMPLOYEE.Rows[i];
                // EMPCODE and PAYCODE are instance fields, not locals; the P_HTRX query further
                // down reads them, so they must be set before it runs.
                EMPCODE = drEmp["EMPCODE"].ToString();
                // The indexer adds or replaces the key, so each employee overwrites the previous
                // employee's code before GL_SELECTTIMECARD runs.
                ParameterTransaction["EMPCODE"] = drEmp["EMPCODE"].ToString();

                // The session value is rewritten for every employee and is left holding the last
                // employee reached.
                System.Web.HttpContext.Current.Session["GLREPORT_ERROR"] = drEmp["EMPCODE"].ToString();

                // Restricts the view to one employee within that employee's category; for employee
                // E01 in category PT the filter is EMPCODE='E01' and category='PT'.
                TRANSACTION.DefaultView.RowFilter = "EMPCODE='" + drEmp["EMPCODE"].ToString().Trim() +
                    "' and category='" + drEmp["CATEGORY"].ToString().Trim() + "'";
                // ToTable copies the filtered rows, so SPLIT_CPFEMP can add and remove rows
                // without changing TRANSACTION itself.
                TRANSACTION2 = TRANSACTION.DefaultView.ToTable();
                if (TRANSACTION2 == null) return null;
                SPLIT_CPFEMP(ref TRANSACTION2);
                DataTable dtCostCentre = new DataTable();
                // The cost-centre table is fetched once per employee, using the EMPCODE just put
                // into ParameterTransaction, and is handed to TIMECARD for every transaction of
                // that employee.
                if (!DbConn.ExecuteStoredProcedure("GL_SELECTTIMECARD", ref dtCostCentre, ParameterTransaction))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return null;
                }
                int Looper = 0;

                // Select must return exactly one row: with one CPFER row Looper stays 0; with no
                // CPFER row, or more than one, but exactly one CPFEE row, Looper becomes 1.
                if (TRANSACTION2.Select("PAYCODE='CPFER'").Length == 1)
                {
                    Looper = 0;
                }
                else if (TRANSACTION2.Select("PAYCODE='CPFEE'").Length == 1)
                {
                    Looper = 1;
                }
                // A Looper of 1 drops the last row from the loop; with 5 rows, one CPFEE and no
                // CPFER, j runs 0 to 3 and row 4 is not processed. After SPLIT_CPFEMP a table
                // holds a CPFER for every CPFEE, so that case needs CPFEE rows that did not come
                // from CPFEMP.
                int TransactionLooper = Looper > 0 ? TRANSACTION2.Rows.Count - 1 : TRANSACTION2.Rows.Count;
                if (TRANSACTION2.Rows.Count > 0)
                {
                    for (int j = 0; j < TransactionLooper; j++)
                    {
                        DataRow drIndi = TRANSACTION2.Rows[j];
                        // PAYCODE may be changed to BONUCPF inside the debit/credit loop below,
                        // and later tests on PAYCODE for the same transaction then see that value.
                        PAYCODE = drIndi["PAYCODE"].ToString();

                        // To log those employees payment with contractor costcentre.
                        if (COMPCODE == "TORMENEX" && drIndi["COSTCENTRE"].ToString().Trim() == "NONE")
                        {
                            string strSQL = "INSERT INTO GLErrorLog VALUES ('EMPCODE = " + drEmp["EMPCODE"].ToString().Replace("'", "''") + ".  PAYCODE = " + drIndi["PAYCODE"].ToString().Replace("'", "''") + ".  COSTCENTRE IS NONE.')";
                            if (!DbConn.ExecuteNonQuery(strSQL, false))
                            {
                                // The "ERROR: 1." prefix marks this insert as the failing step in
                                // ErrMsg.
                                ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg;
                                return null;
                            }
                        }
                        // Clear empties the rows but keeps the columns from CREATE_DATATABLE_MAIN,
                        // so each helper starts from an empty work table.
                        dt.Clear();
                        // Three routes fill dt. Typed non-ALLOW transactions other than CDAC and
                        // SDF go to TIMECARD. ALLOW transactions outside the listed statutory
                        // codes go to TABLEREFPERM. Everything else, including the CPFEE and CPFER
                        // rows made by SPLIT_CPFEMP with an empty TRANSTYPE, goes to PREPARE_MAIN
                        // with its own amount.
                        if (drIndi["TRANSTYPE"].ToString() != "" && drIndi["TRANSTYPE"].ToString() != "ALLOW" &&
                            drIndi["PAYCODE"].ToString() != "CDAC" && drIndi["PAYCODE"].ToString() != "SDF")
                        {
                            // Refer to table timecard to get the overtime mutiplier. 
                            TIMECARD(ref DbConn, drEmp, drIndi, dtCostCentre, ref dt);
                        }
                        else if (drIndi["TRANSTYPE"].ToString() == "ALLOW" &&
                            drIndi["PAYCODE"].ToString() != "CDAC" && drIndi["PAYCODE"].ToString() != "SDF" &&
                            drIndi["PAYCODE"].ToString() != "CPFEE" && drIndi["PAYCODE"].ToString() != "CPFER" && drIndi["PAYCODE"].ToString() != "SINDA" && drIndi["PAYCODE"].ToString() != "EUCF" &&
                            drIndi["PAYCODE"].ToString() != "LOCATION" && drIndi["PAYCODE"].ToString() != "MOSQ")
                        {
                            TABLEREFPERM(DbConn, drEmp, drIndi, ref dt, ParameterTransaction);
                        }
                        else
                        {
                            // decimal.Parse throws if TRANSACTIONAMOUNT is null or empty, because
                            // DBNull.ToString() gives an empty string.
                            PREPARE_MAIN(drEmp["EMPCODE"].ToString(), drIndi["PAYCODE"].ToString(), decimal.Parse(drIndi["TRANSACTIONAMOUNT"].ToString()), drIndi["COSTCENTRE"].ToString(), ref dt);
                        }
                        // Ensures ParameterTransaction carries no PAYCODE entry into the next
                        // transaction or employee.
                        ParameterTransaction.Remove("PAYCODE");
                        dtTemp = new DataTable();
                        // The header lookups are keyed only by category and pay code, in a fresh
                        // dictionary so ParameterTransaction is not changed.
                        System.Collections.Generic.Dictionary<string, object> dcParam = new System.Collections.Generic.Dictionary<string, object>();
                        dcParam.Add("CATEGORY", drEmp["CATEGORY"].ToString());
                        dcParam.Add("PAYCODE", drIndi["PAYCODE"].ToString());
                        // The swapped header is used for CPFER, SDF and FWL when AMT_ER is
                        // negative and for CPFEE, CDAC, MOSQ, SINDA and EUCF when AMT_EE is
                        // positive; a CPFER row with AMT_ER of -50 takes this branch.
                        // Convert.ToDecimal throws if the amount column holds DBNull.
                        if (PAYCODE == "CPFER" && Math.Sign(Convert.ToDecimal(drIndi["AMT_ER"])) < 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else if (PAYCODE == "CPFEE" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else if (PAYCODE == "SDF" && Math.Sign(Convert.ToDecimal(drIndi["AMT_ER"])) < 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else if (PAYCODE == "FWL" && Math.Sign(Convert.ToDecimal(drIndi["AMT_ER"])) < 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else if (PAYCODE == "CDAC" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else if (PAYCODE == "MOSQ" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else if (PAYCODE == "SINDA" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else if (PAYCODE == "EUCF" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                        {
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECT_SWAP_GLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        else
                        {
                            // All other cases, including a CPFER row with AMT_ER of 0, use the
                            // normal header mapping.
                            if (!DbConn.ExecuteStoredProcedure("GL_SELECTGLHEADER", ref dtTemp, dcParam))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                        }
                        if (dtTemp == null)
                            return null;

                        // The header comes back as one row with both accounts; a "D" row and a "C"
                        // row are appended for whichever account codes are not blank.
                        if (dtTemp.Rows.Count != 0)
                        {
                            if (dtTemp.Rows[0]["GLCODE_DR"].ToString().Trim() != "")
                            {
                                DataRow newRow = dtTemp.NewRow();
                                newRow["CATEGORY"] = dtTemp.Rows[0]["CATEGORY"].ToString().Trim();
                                newRow["GLCODE"] = dtTemp.Rows[0]["GLCODE_DR"].ToString().Trim();
                                newRow["GLCodeDesc"] = dtTemp.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                                newRow["LineDesc"] = dtTemp.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                                newRow["GLTYPE"] = dtTemp.Rows[0]["GLCODE_DR_GLTYPE"].ToString().Trim();
                                newRow["DEBIT_CREDIT"] = "D";
                                dtTemp.Rows.Add(newRow);
                            }

                            if (dtTemp.Rows[0]["GLCODE_CR"].ToString().Trim() != "")
                            {
                                DataRow newRow = dtTemp.NewRow();
                                newRow["CATEGORY"] = dtTemp.Rows[0]["CATEGORY"].ToString().Trim();
                                newRow["GLCODE"] = dtTemp.Rows[0]["GLCODE_CR"].ToString().Trim();
                                newRow["GLCodeDesc"] = dtTemp.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                                newRow["LineDesc"] = dtTemp.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                                newRow["GLTYPE"] = dtTemp.Rows[0]["GLCODE_CR_GLTYPE"].ToString().Trim();
                                newRow["DEBIT_CREDIT"] = "C";
                                dtTemp.Rows.Add(newRow);
                            }

                            // Deleting the source row and accepting changes leaves only the added
                            // rows. A header with both accounts gives [D, C], count 2; with one
                            // blank account it gives one row, which falls to the error-log branch.
                            dtTemp.Rows[0].Delete();
                            dtTemp.AcceptChanges();
                        }
                        // Only a mapping with both a debit and a credit account produces result
                        // lines; the rows are handled in order, D first and then C.
                        if (dtTemp.Rows.Count == 2)
                        {
                            foreach (DataRow drTemp in dtTemp.Rows)
                            {
                                debitcredit = drTemp["DEBIT_CREDIT"].ToString().Trim();
                                string DR_ACCOUNT_BONUCPF = "";
                                string CR_ACCOUNT_BONUCPF = "";
                                // A CPFER transaction in a bonus payrun is posted to the accounts
                                // of the BONUCPF mapping for the employee's category instead of
                                // the header accounts.
                                if ((drIndi["PAYCODE"].ToString() == "CPFER" && IsBonusThisPayrun))
                                {
                                    Dictionary<string, object> par = new Dictionary<string, object>();
                                    par.Add("Allow_Code", "BONUCPF");
                                    par.Add("Category", drEmp["CATEGORY"].ToString());
                                    // The lookup's rows are read from the dataset table Temp; its
                                    // return value is not checked.
                                    GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, par, "Temp");

                                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                                    {
                                        // No BONUCPF mapping; both accounts stay empty.
                                    }
                                    else if (PAYCODE == "CPFER" && Math.Sign(Convert.ToDecimal(drIndi["AMT_ER"])) < 0)
                                    {
                                        // The enclosing test requires a CPFER transaction, so
                                        // PAYCODE here is CPFER, or BONUCPF if an earlier pass set
                                        // it; a negative AMT_ER takes this branch and posts the
                                        // mapping's debit account as the credit and its credit
                                        // account as the debit.
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else if (PAYCODE == "CPFEE" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                                    {
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else if (PAYCODE == "SDF" && Math.Sign(Convert.ToDecimal(drIndi["AMT_ER"])) < 0)
                                    {
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else if (PAYCODE == "FWL" && Math.Sign(Convert.ToDecimal(drIndi["AMT_ER"])) < 0)
                                    {
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else if (PAYCODE == "CDAC" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                                    {
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else if (PAYCODE == "MOSQ" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                                    {
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else if (PAYCODE == "SINDA" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                                    {
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else if (PAYCODE == "EUCF" && Math.Sign(Convert.ToDecimal(drIndi["AMT_EE"])) > 0)
                                    {
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }
                                    else
                                    {
                                        // Here the mapping is used as stored: DR_ACCOUNT on the
                                        // debit line, CR_ACCOUNT on the credit line.
                                        DR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                        CR_ACCOUNT_BONUCPF = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    }

                                    // The Rows[0] reads above are skipped when the result is
                                    // empty, and so are the checks below.
                                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count != 0)
                                    {
                                        // Blank BONUCPF accounts are logged per missing side,
                                        // after PAYCODE is set to BONUCPF for the rest of this
                                        // transaction; the line is still written below with the
                                        // blank account.
                                        if (DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty &&
                                            DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty)
                                        {
                                            //both Dr and Cr...
                                            PAYCODE = "BONUCPF";
                                            GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "C");
                                            GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "D");
                                        }
                                        else if (DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString() == string.Empty)
                                        {
                                            PAYCODE = "BONUCPF";
                                            GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "D");
                                        }
                                        else if (DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString() == string.Empty)
                                        {
                                            PAYCODE = "BONUCPF";
                                            GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "C");
                                        }
                                    }
                                }

                                // dr is reassigned only when the P_HTRX query succeeds, so the
                                // branches below read the last successful result.
                                DataRow[] dr = null;

                                // Each dt row gives at most one result line for the current side,
                                // so a transaction split over three cost centres can give three
                                // debit and three credit lines.
                                foreach (DataRow _drDt in dt.Rows)
                                {
                                    // Rows with a zero amount produce no line on either side.
                                    if (Decimal.Parse(_drDt["TRANSACTIONAMOUNT"].ToString()) != 0)
                                    {
                                        DataRow drR = dtResult.NewRow();
                                        drR["Debit_Credit"] = drTemp["Debit_Credit"].ToString().Trim();
                                        drR["EMPCODE"] = drEmp["EMPCODE"].ToString().Trim();
                                        drR["PayCode"] = drIndi["PAYCODE"].ToString().Trim();
                                        drR["Category"] = drEmp["Category"].ToString().Trim();
                                        string CHECKSQL = string.Empty;

                                        //get the amount of each pay code category
                                        if (PAYCODE == "CPFER" || PAYCODE == "CPFEE")
                                        {
                                            // CPFER and CPFEE are checked against the stored
                                            // CPFEMP row, because SPLIT_CPFEMP made them from
                                            // CPFEMP rows that exist under that code in P_HTRX.
                                            CHECKSQL = "SELECT * from P_HTRX" +
                                            " where EMPCODE IN ('" + EMPCODE.Replace("'", "''") + "') AND PERIOD='" + ParameterEmployee["PERIOD"].ToString().Replace("'", "''") + "' and PAYCODE='CPFEMP'";
                                        }
                                        else
                                            CHECKSQL = "SELECT * from P_HTRX" +
                                            " where EMPCODE IN ('" + EMPCODE.Replace("'", "''") + "') and PERIOD='" + ParameterEmployee["PERIOD"].ToString().Replace("'", "''") + "' and PAYCODE='" + PAYCODE.Replace("'", "''") + "'";
                                        // The query returns the employee's P_HTRX rows for the
                                        // period and pay code; Select then keeps those in the
                                        // employee's category.
                                        if (DbConn.OpenTable(CHECKSQL, "dtEMP_P_HTRX"))
                                            dr = DbConn.dbDataSet.Tables["dtEMP_P_HTRX"].Select("EMPCODE='" + EMPCODE + "' AND CATEGORY = '" + drEmp["Category"].ToString().Trim() + "'");

                                        // Amount1 takes the dt amount when the first P_HTRX row
                                        // has the same pay code and category, or, for CPFEE and
                                        // CPFER, the same category alone; a CPFER transaction
                                        // whose CPFEMP row is in the same category takes the
                                        // second test.
                                        if (dr.Length != 0 && dr[0]["PAYCODE"].ToString().Trim() == drIndi["PAYCODE"].ToString().Trim() &&
                                           dr[0]["CATEGORY"].ToString().Trim() == drEmp["Category"].ToString().Trim())
                                        {
                                            drR["Amount1"] = _drDt["TRANSACTIONAMOUNT"].ToString();
                                        }
                                        else if (dr.Length != 0 && dr[0]["CATEGORY"].ToString().Trim() == drEmp["Category"].ToString().Trim() &&
                                        (drIndi["PAYCODE"].ToString().Trim() == "CPFEE" || drIndi["PAYCODE"].ToString().Trim() == "CPFER"))
                                        {
                                            drR["Amount1"] = _drDt["TRANSACTIONAMOUNT"].ToString();
                                        }
                                        else if (dr.Length != 0 && dr[0]["PAYCODE"].ToString().Trim() == drIndi["PAYCODE"].ToString().Trim() &&
                                               dr[0]["CATEGORY"].ToString().Trim() == drEmp["Category"].ToString().Trim())
                                        {
                                            if (PAYCODE == "SDF")
                                            {
                                                if (dr[0]["AMT_ER"].ToString() == "0")
                                                {
                                                    continue;
                                                }
                                                drR["Amount1"] = dr[0]["AMT_ER"].ToString();
                                            }
                                            else
                                            {
                                                if (dr[0]["AMT_EE"].ToString() == "0")
                                                {
                                                    continue;
                                                }
                                                drR["Amount1"] = dr[0]["AMT_EE"].ToString();
                                            }
                                        }
                                        else if (dr.GetUpperBound(0) == 0 && dr[0]["CATEGORY"].ToString().Trim() == drEmp["Category"].ToString().Trim()
                                        && (drIndi["PAYCODE"].ToString().Trim() == "CPFEE" || drIndi["PAYCODE"].ToString().Trim() == "CPFER"))
                                        {
                                            if (dr[0]["AMT_EE"].ToString() == "0")
                                            {
                                                continue;
                                            }
                                            drR["Amount1"] = dr[0]["AMT_EE"].ToString();
                                        }
                                        else
                                        {
                                            // With no matching P_HTRX row the line is dropped;
                                            // both paths in this branch skip to the next dt row.
                                            if (dr.GetUpperBound(0) < 0)
                                            {
                                                continue;
                                            }
                                            continue;
                                        }

                                        // GLType comes from the header side being processed, "D"
                                        // or "C", not from the transaction.
                                        drR["GLType"] = drTemp["GLType"].ToString().Trim();

                                        if ((drIndi["PAYCODE"].ToString() == "CPFER" && IsBonusThisPayrun))
                                        {
                                            // A debit-side line gets the BONUCPF debit account
                                            // (BONU is still raised); a credit-side line gets the
                                            // BONUCPF credit account.
                                            if (drTemp["Debit_Credit"].ToString().Trim() == "D")
                                            {
                                                // GLCodeDesc gets the account code itself, not a
                                                // description, and both stay empty when no BONUCPF
                                                // mapping row was found.
                                                drR["GLCode"] = DR_ACCOUNT_BONUCPF;
                                                drR["GLCodeDesc"] = DR_ACCOUNT_BONUCPF;
                                                drR["LineDesc"] = drTemp["LineDesc"].ToString().Trim();
                                                BONU++;
                                            }
                                            else
                                            {
                                                drR["GLCode"] = CR_ACCOUNT_BONUCPF;
                                                drR["GLCodeDesc"] = CR_ACCOUNT_BONUCPF;
                                                drR["LineDesc"] = drTemp["LineDesc"].ToString().Trim();
                                            }
                                        }
                                        else
                                        {
                                            // Other lines use the account, description and line
                                            // text of the current header side.
                                            drR["GLCode"] = drTemp["GLCODE"].ToString().Trim();
                                            drR["GLCodeDesc"] = drTemp["GLCodeDesc"].ToString().Trim();
                                            drR["LineDesc"] = drTemp["LineDesc"].ToString().Trim();
                                        }
                                        // The merge below reads drR's ShowDebit and ShowCredit
                                        // after this call.
                                        CheckDebitCredit(ref drR);
                                        // Lines of GL type "B" get their cost centre from
                                        // InsertCostCentreAccordingGLPARA; all others keep the
                                        // cost centre of the dt row they came from.
                                        if (drR["GLType"].ToString().Trim() == "B")
                                            InsertCostCentreAccordingGLPARA(ref DbConn, drR);
                                        else
                                            drR["Cost_Centre"] = _drDt["COSTCENTRE"].ToString();
                                        // Profit-and-loss lines for an employee with several
                                        // cost-centre splits are merged into the matching result
                                        // row when one already exists. The running total
                                        // goes into ShowDebit when that row's ShowCredit is "0",
                                        // otherwise into ShowCredit.
                                        if ((dt.Rows.Count > 1) && drTemp["GLTYPE"].ToString().Trim() == "P")
                                        {
                                            // The match key is employee, cost centre, pay code and
                                            // side, so only an earlier line from the same
                                            // transaction group and side can take the new amount.
                                            DataRow[] drExist = dtResult.Select("EMPCODE='" + drR["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + drR["Cost_Centre"].ToString().Trim()
                                            + "' AND PayCode='" + drR["PayCode"].ToString() + "' AND Debit_Credit='" + drR["Debit_Credit"].ToString() + "'");

                                            if (drExist.Length != 0)
                                            {
                                                // With an existing ShowCredit of "0" and ShowDebit
                                                // of "100", a new ShowDebit of 50 makes the existing
                                                // row "150" and no new row is added.
                                                if (drExist[0]["ShowCredit"].ToString() == "0")
                                                    drExist[0]["ShowDebit"]
                                                    = Convert.ToString(Convert.ToDecimal(drR["ShowDebit"].ToString()) + Convert.ToDecimal(drExist[0]["ShowDebit"].ToString()));
                                                else
                                                    drExist[0]["ShowCredit"]
                                                    = Convert.ToString(Convert.ToDecimal(drR["ShowCredit"].ToString()) + Convert.ToDecimal(drExist[0]["ShowCredit"].ToString()));
                                            }
                                            else
                                            {
                                                // To add sum to it or not.

                                                if (Parameter["Method"].ToString() == "excel")
                                                {
                                                    // Excel output grouped by Cost_Centre and every
                                                    // non-Excel method go through SumAndInsert; Excel
                                                    // with any other grouping adds the line as its own
                                                    // row.
                                                    if (Parameter["GroupBy"].ToString() == "Cost_Centre")
                                                        SumAndInsert(drR, dtResult);
                                                    else
                                                        dtResult.Rows.Add(drR);
                                                }
                                                else
                                                    SumAndInsert(drR, dtResult);
                                            }
                                        }
                                        else
                                        {
                                             // Lines that are not merged, because the GL type is
                                             // not "P" or dt had a single row, follow the same
                                             // Method and GroupBy routing.
                                             if (Parameter["Method"].ToString() == "excel")
                                             {
                                                 if (Parameter["GroupBy"].ToString() == "Cost_Centre")
                                                     SumAndInsert(drR, dtResult);
                                                 else
                                                     dtResult.Rows.Add(drR);
                                             }
                                             else
                                                 SumAndInsert(drR, dtResult);
                                        }                                                                             
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no header row at all, both a credit and a debit entry are
                            // written to GLErrorLog for the category.
                            if (dtTemp.Rows.Count == 0)
                            {
                                GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "C");
                                GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "D");
                            }
                            else if (debitcredit == "D")
                                GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "C");
                            else
                                GLErrorLog_Insert(ref DbConn, drEmp["CATEGORY"].ToString().Trim(), "D");
                        }
                    }
                }
            }

            //To sort table by...
            DataView myView = new DataView(dtResult);
            // SortBy is used as a DataView sort expression, such as "EMPCODE ASC", so it must name
            // columns of dtResult.
            myView.Sort = Parameter["SortBy"].ToString();

            // ToTable copies the rows in sorted order into a new table, which is the only table of
            // the returned DataSet.
            dsView.Tables.Add(myView.ToTable());
            // The session keeps dtResult itself, in insertion order, not the sorted copy.
            System.Web.HttpContext.Current.Session["dtResult"] = dtResult;
            return (dsView);
        }

        /// <summary>
        /// Returns true when the CYCLE parameter contains "B" or any digit 1 to 5 anywhere in it;
        /// "B1" and "3" give true, "6" gives false. A missing CYCLE key throws
        /// KeyNotFoundException.
        /// </summary>
        private bool CHECK_BONU_STATUS(Dictionary<string, object> ParameterEmployee)
        {
            bool isBonus = false;
            if (ParameterEmployee["CYCLE"].ToString().Contains("B")
               || ParameterEmployee["CYCLE"].ToString().Contains("1")
               || ParameterEmployee["CYCLE"].ToString().Contains("2")
               || ParameterEmployee["CYCLE"].ToString().Contains("3")
               || ParameterEmployee["CYCLE"].ToString().Contains("4")
               || ParameterEmployee["CYCLE"].ToString().Contains("5"))
            {
                isBonus = true;
            }
            return isBonus;
        }
        /// <summary>
        /// Column set of the per-transaction work table; TRANSACTIONAMOUNT and COSTCENTRE are the
        /// columns the report reads from it.
        /// </summary>
        private DataTable CREATE_DATATABLE_MAIN()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("EMPCODE", typeof(string));
            dt.Columns.Add("PAYCODE", typeof(string));
            dt.Columns.Add("AMT_EE", typeof(decimal));
            dt.Columns.Add("AMT_ER", typeof(decimal));
            dt.Columns.Add("TRANSACTIONAMOUNT", typeof(decimal));
            dt.Columns.Add("TRANSTYPE", typeof(string));
            dt.Columns.Add("COSTCENTRE", typeof(string));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("CYCLE", typeof(string));
            return dt;
        }


        /// <summary>
        /// Replaces every CPFEMP row with two rows appended at the end: CPFEE carrying AMT_EE and
        /// CPFER carrying AMT_ER, each with the same amount in TRANSACTIONAMOUNT and the same cost
        /// centre. A CPFEMP row with AMT_EE 200 and AMT_ER 340 becomes CPFEE 200 and CPFER 340. The
        /// new rows get an empty TRANSTYPE, so the report sends them to PREPARE_MAIN, and EMPCODE
        /// and CATEGORY are not copied to them.
        /// </summary>
        private void SPLIT_CPFEMP(ref DataTable dt)
        {
            // Select returns an array, so rows can be removed from dt while the array is looped.
            DataRow[] drCPFEMP = dt.Select("PAYCODE = 'CPFEMP'");
            DataRow drNew = null;

            if (drCPFEMP.Length != 0)
            {
                foreach (DataRow _drDt in drCPFEMP)
                {
                    drNew = dt.NewRow();
                    drNew["PAYCODE"] = "CPFEE";
                    drNew["AMT_EE"] = _drDt["AMT_EE"];
                    drNew["AMT_ER"] = 0;
                    drNew["TRANSACTIONAMOUNT"] = _drDt["AMT_EE"];
                    drNew["TRANSTYPE"] = "";
                    drNew["COSTCENTRE"] = _drDt["COSTCENTRE"].ToString();
                    dt.Rows.Add(drNew);

                    drNew = dt.NewRow();
                    drNew["PAYCODE"] = "CPFER";
                    drNew["AMT_EE"] = 0;
                    drNew["AMT_ER"] = _drDt["AMT_ER"];
                    drNew["TRANSACTIONAMOUNT"] = _drDt["AMT_ER"];
                    drNew["TRANSTYPE"] = "";
                    drNew["COSTCENTRE"] = _drDt["COSTCENTRE"].ToString();
                    dt.Rows.Add(drNew);

                    dt.Rows.Remove(_drDt);
                }
                // AcceptChanges commits the added rows as unchanged rows before the report reads
                // the table.
                dt.AcceptChanges();
            }
        }
    }
}
