/*
 * Reads and writes EMP_BKDS, a table of per-employee payment rows holding bank id, branch, account
 * number, PERCENT, AMOUNT and, for cash rows, the eleven MNY columns. Clear empties the table,
 * Insert and InsertNotCash add one row each from a Monetary object, and the Load methods read rows
 * back as DataTables split by BANK_ID: 'CASH', ordinary bank ids (anything but 'CASH' and 'CHEQ'),
 * 'TT'/'9999', and 'CHEQ'/'OTHER'. Every read joins EMPLOYEE on EMPCODE = EMP_NO. The overloads
 * that take a param dictionary read its "SortBy" entry to add a ROW_NUMBER RowNo column and a
 * matching ORDER BY, and the WithBeneficiaryInfo variants also join EMP_BNK to show a
 * beneficiary's name in place of the employee's. Every call runs on the connection's open
 * transaction, dbconn.dbTrans, and turns a non-empty dbconn.ErrMsg into an exception.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Summary description for EmpBkdsDAL
    /// </summary>
    public class EmpBkdsDAL
    {
        /// <summary>
        /// Parameter map for the insert being run. It is built just before the call and set back to
        /// null in the finally block, so it holds nothing between calls.
        /// </summary>
        private Dictionary<string, object> _param;

        #region Table Fields

        /// <summary>
        /// Same table name that the SQL text in this class spells out literally; changing this
        /// constant does not change those statements.
        /// </summary>
        public const string Tablename = "EMP_BKDS";

        #endregion

        #region Deletion
        /// <summary>
        /// Deletes every row of EMP_BKDS with no filter, for all employees and all BANK_ID values,
        /// inside the caller's transaction, so a rollback of dbconn.dbTrans restores the rows.
        /// </summary>
        public void Clear(DbConnect dbconn)
        {
            var sql = "DELETE FROM EMP_BKDS";

            // The statement holds no '@', so this replacement leaves it unchanged.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // Passing dbconn.dbTrans ties the delete to whatever else the caller runs in that
                // transaction.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                // Errors from the call are read from ErrMsg rather than caught; a non-empty
                // trimmed message is raised as an Exception carrying that text.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // _param is not assigned in this method, so this only leaves it null.
                _param = null;
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// Writes one row with all seventeen columns. The six account columns come from
        /// monetary.Bank and monetary.Bank.Employee.No, and the eleven MNY columns from Monetary's
        /// Hundred through OneCent properties. monetary.Bank and its Employee must be non-null,
        /// because the dictionary below dereferences both.
        /// </summary>
        public void Insert(Monetary monetary, DbConnect dbconn)
        {
            // PERCENT is bracketed because it is a reserved word in T-SQL.
            var sql = @"INSERT INTO EMP_BKDS(EMPCODE, BANK_ID, BANK_BRANCH, BANK_AC_NO, [PERCENT], AMOUNT,                      MNY100, MNY50, MNY10, MNY5, MNY2, MNY1, MNY50C, MNY20C, MNY10C, MNY5C, MNY1C) 
 Values 
 (@EMPCODE, @BANK_ID, @BANK_BRANCH, @BANK_AC_NO, @PERCENT, @AMOUNT,                      @MNY100, @MNY50, @MNY10, @MNY5, @MNY2, @MNY1, @MNY50C, @MNY20C, @MNY10C, @MNY5C, @MNY1C);";
            // Appends a query for the identity value produced by the insert. The batch is run
            // through ExecuteNonQuery and the method returns void, so that value does not reach
            // the caller.
            sql += @" Select SCOPE_IDENTITY();";
            
            // Rewrites every '@' placeholder to the connection's parameter prefix. The dictionary
            // keys are built with the same prefix, so with a prefix of ':' the text holds
            // ':EMPCODE' and the key is ':EMPCODE'.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Each key must pair with one placeholder in the text. Values are passed as the
            // Monetary object returns them.
            _param = new Dictionary<string, object>()
                    {
                        { dbconn.ParamSyntax + "EMPCODE", monetary.Bank.Employee.No},
                        { dbconn.ParamSyntax + "BANK_ID", monetary.Bank.Bank_ID},
                        { dbconn.ParamSyntax + "BANK_BRANCH", monetary.Bank.Bank_Branch},
                        { dbconn.ParamSyntax + "BANK_AC_NO", monetary.Bank.Bank_Ac_No },
                        { dbconn.ParamSyntax + "PERCENT", monetary.Bank.Percent_},
                       
                        { dbconn.ParamSyntax + "Amount", monetary.Bank.Amount},
                        { dbconn.ParamSyntax + "MNY100", monetary.Hundred},
                        { dbconn.ParamSyntax + "MNY50", monetary.Fifty},
                        { dbconn.ParamSyntax + "MNY10", monetary.Ten},
                        { dbconn.ParamSyntax + "MNY5", monetary.Five},
                        { dbconn.ParamSyntax + "MNY2", monetary.Two},
                        { dbconn.ParamSyntax + "MNY1", monetary.One},
                        { dbconn.ParamSyntax + "MNY50C", monetary.FiftyCent},
                        { dbconn.ParamSyntax + "MNY20C", monetary.TwentyCent},
                        { dbconn.ParamSyntax + "MNY10C", monetary.TenCent},
                        { dbconn.ParamSyntax + "MNY5C", monetary.FiveCent},
                        { dbconn.ParamSyntax + "MNY1C", monetary.OneCent}
                    };
            try
            {
                // Runs the insert with the parameter map inside the caller's transaction.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, _param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _param = null;
            }
        }

        /// <summary>
        /// WHERE 0=1 matches no row, so FillTable returns an empty DataTable whose columns mirror
        /// the query. "BANK" gives the six account columns and "CASH" adds the eleven MNY columns.
        /// Any other type leaves sql empty and passes an empty statement to FillTable.
        /// </summary>
        public DataTable dtGetTableBank(DbConnect dbconn, string type)
        {
            DataTable dt = new DataTable();
            string sql = string.Empty;
            if (type == "BANK")
                sql = "SELECT EMPCODE, BANK_ID, BANK_BRANCH, BANK_AC_NO, [PERCENT], AMOUNT FROM EMP_BKDS WHERE 0=1";
            else if (type == "CASH")
                sql = @"SELECT EMPCODE, BANK_ID, BANK_BRANCH, BANK_AC_NO, [PERCENT], AMOUNT, 
 MNY100, MNY50, MNY10, MNY5, MNY2, MNY1, MNY50C, MNY20C, MNY10C, MNY5C, MNY1C 
 FROM EMP_BKDS WHERE 0=1";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Same flow as Insert, but only the six account columns are listed. The MNY columns are
        /// left out of the INSERT, so they take whatever value the table supplies.
        /// </summary>
        public void InsertNotCash(Monetary monetary, DbConnect dbconn)
        {
            var sql = @"INSERT INTO EMP_BKDS(EMPCODE, BANK_ID, BANK_BRANCH, BANK_AC_NO, [PERCENT], AMOUNT) 
 Values 
 (@EMPCODE, @BANK_ID, @BANK_BRANCH, @BANK_AC_NO, @PERCENT, @AMOUNT);";
            sql += @" Select SCOPE_IDENTITY();";
            

            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Six entries, one for each placeholder in the shorter INSERT.
            _param = new Dictionary<string, object>()
                    {
                        { dbconn.ParamSyntax + "EMPCODE", monetary.Bank.Employee.No},
                        { dbconn.ParamSyntax + "BANK_ID", monetary.Bank.Bank_ID},
                        { dbconn.ParamSyntax + "BANK_BRANCH", monetary.Bank.Bank_Branch},
                        { dbconn.ParamSyntax + "BANK_AC_NO", monetary.Bank.Bank_Ac_No },
                        { dbconn.ParamSyntax + "PERCENT", monetary.Bank.Percent_},
                       
                        { dbconn.ParamSyntax + "Amount", monetary.Bank.Amount}
                    };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, _param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _param = null;
            }
        }

        /// <summary>
        /// Returns cash rows, meaning BANK_ID exactly 'CASH', with the employee's EMP_NAME. The
        /// join is an inner one, so a cash row whose EMPCODE has no EMPLOYEE row is left out.
        /// DISTINCT folds identical rows, so two cash rows with the same values for one employee
        /// come back as one.
        /// </summary>
        public DataTable LoadAllCash(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = @"SELECT DISTINCT EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, EB.[PERCENT], EB.AMOUNT, EB.MNY100, EB.MNY50, EB.MNY10, EB.MNY5, EB.MNY2, EB.MNY1, EB.MNY50C, EB.MNY20C, EB.MNY10C, EB.MNY5C, EB.MNY1C, E.EMP_NAME FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE=E.EMP_NO AND EB.BANK_ID='CASH'";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Same rows and columns as LoadAllCash, ordered and numbered by param["SortBy"]. The
        /// dictionary must contain "SortBy", or the indexer throws KeyNotFoundException. Only
        /// "EMPCODE" and "EMP_NAME" are recognised, compared without trimming. Any other value
        /// yields the plain query with no RowNo column and no ORDER BY.
        /// </summary>
        public DataTable LoadAllCashExcel(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = "SELECT DISTINCT ";
            // ROW_NUMBER is evaluated before DISTINCT, so every row carries its own RowNo and
            // DISTINCT can no longer fold duplicate rows in this overload.
            if (param["SortBy"].ToString() == "EMPCODE")
                cmd += "ROW_NUMBER() OVER (ORDER BY EB.EMPCODE)as RowNo, ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += "ROW_NUMBER() OVER (ORDER BY E.EMP_NAME)as RowNo, ";
            // The leading space separates this text from the RowNo expression. When no RowNo is
            // added, the doubled space after DISTINCT is harmless.
            cmd += " EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, EB.[PERCENT], EB.AMOUNT, EB.MNY100, EB.MNY50, EB.MNY10, EB.MNY5, EB.MNY2, EB.MNY1, EB.MNY50C, EB.MNY20C, EB.MNY10C, EB.MNY5C, EB.MNY1C, E.EMP_NAME FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE=E.EMP_NO AND EB.BANK_ID='CASH'";
            // The ORDER BY uses the same key as ROW_NUMBER, so RowNo counts 1, 2, 3 down the
            // returned table.
            if (param["SortBy"].ToString() == "EMPCODE")
                cmd += " ORDER BY EB.EMPCODE ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += " ORDER BY E.EMP_NAME ";

            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        
        /// <summary>
        /// Returns bank-transfer rows: every BANK_ID except 'CASH' and 'CHEQ', which includes 'TT',
        /// '9999' and 'OTHER'. Each row gets the employee's NEW_IC and EMP_NAME plus a BANK_NAME
        /// looked up by country.
        /// </summary>
        public DataTable LoadAllBank(DbConnect dbconn, string country)
        {
            DataTable dt = new DataTable();
            var cmd = "SELECT DISTINCT EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, E.NEW_IC, E.EMP_NAME, EB.[PERCENT], EB.AMOUNT, ";
            // For "SINGAPORE" the name is the trimmed alias from BANKALIAS matched on BANK_ID
            // alone. BANKALIAS must hold at most one distinct alias per BANK_ID, or SQL Server
            // rejects the scalar subquery. Every other country takes the first BANKNAME in
            // BANKMASTER for the same id and branch, without a defined order.
            if (country == "SINGAPORE")
                cmd += "(SELECT DISTINCT RTRIM(BANK_ALIAS) FROM BANKALIAS WHERE BANK_ID=EB.BANK_ID) AS BANK_NAME ";
            else
                cmd += "(SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID=EB.BANK_ID AND BANK_BRANCH=EB.BANK_BRANCH) AS BANK_NAME ";
            // If no alias or BANKMASTER row matches, BANK_NAME comes back NULL and the payment row
            // is still returned.
            cmd += "FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID<>'CASH' AND EB.BANK_ID<>'CHEQ'";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Sorted form of LoadAllBank. Every sort key is preceded by BANK_ID and BANK_BRANCH, so
        /// rows stay grouped per bank and branch and only the order inside a group changes.
        /// </summary>
        public DataTable LoadAllBank(Dictionary<string, object> param, DbConnect dbconn, string country)
        {
            DataTable dt = new DataTable();
            var cmd = "SELECT DISTINCT ";
            // RowNo is chosen on the trimmed SortBy, but the ORDER BY further down compares it
            // untrimmed. A value such as "EMPCODE " therefore gets a RowNo column but no ORDER BY
            // clause.
            if (param["SortBy"].ToString().Trim() == "BANK_AC_NO")
                cmd += " ROW_NUMBER() OVER (ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.BANK_AC_NO) AS [RowNo],";
            else if (param["SortBy"].ToString().Trim() == "EMP_NAME")
                cmd += " ROW_NUMBER() OVER (ORDER BY EB.BANK_ID,EB.BANK_BRANCH,E.EMP_NAME) AS [RowNo],";
            else if (param["SortBy"].ToString().Trim() == "EMPCODE")
                cmd += " ROW_NUMBER() OVER (ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.EMPCODE) AS [RowNo],";
            cmd += " EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, E.NEW_IC, E.EMP_NAME, EB.[PERCENT], EB.AMOUNT, ";
            if (country == "SINGAPORE")
                cmd += "(SELECT DISTINCT RTRIM(BANK_ALIAS) FROM BANKALIAS WHERE BANK_ID=EB.BANK_ID) AS BANK_NAME ";
            else
                cmd += "(SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID=EB.BANK_ID AND BANK_BRANCH=EB.BANK_BRANCH) AS BANK_NAME ";
            cmd += "FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID<>'CASH' AND EB.BANK_ID<>'CHEQ'";

            // Repeats the ROW_NUMBER ordering so that, for exact values, RowNo matches the row
            // order.
            if (param["SortBy"].ToString() == "BANK_AC_NO")
                cmd += " ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.BANK_AC_NO";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += " ORDER BY EB.BANK_ID,EB.BANK_BRANCH,E.EMP_NAME";
            else if (param["SortBy"].ToString() == "EMPCODE")
                cmd += " ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.EMPCODE";

            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Returns rows with BANK_ID 'TT' or '9999' in a DataTable named "dtBankList", ordered by
        /// employee number. The script first reads one BANKNAME per id into variables, then writes
        /// that name into both the BANK_NAME and BANK_BRANCH columns through CASE. Employee number
        /// is returned under the alias EMPCODE.
        /// </summary>
        public DataTable LoadAllTt(DbConnect dbconn)
        {
            DataTable dt = new DataTable("dtBankList");
            var cmd = @"DECLARE @TT VARCHAR(MAX);
                        DECLARE @TTBRANCH VARCHAR(MAX);
                        SET @TT = (SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID = 'TT') 
                        SET @TTBRANCH = (SELECT TOP 1 BANK_BRANCH FROM BANKMASTER WHERE BANK_ID = 'TT') 
                        DECLARE @9999 VARCHAR(MAX); 
                        DECLARE @9999BRANCH VARCHAR(MAX); 
                        SET @9999 = (SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID = '9999')
                        SET @9999BRANCH = (SELECT TOP 1 BANK_BRANCH FROM BANKMASTER WHERE BANK_ID = '9999')SELECT DISTINCT EB.BANK_ID, CASE WHEN EB.BANK_ID = 'TT' THEN @TT WHEN EB.BANK_ID = '9999' THEN @9999 ELSE '' END AS BANK_NAME, CASE WHEN EB.BANK_ID = 'TT' THEN @TT WHEN EB.BANK_ID = '9999' THEN @9999 ELSE '' END AS BANK_BRANCH, 
EB.BANK_AC_NO, E.NEW_IC, E.EMP_NO EMPCODE, E.EMP_NAME, EB.AMOUNT FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID IN ('TT','9999') ORDER BY E.EMP_NO";
            // Every '@' is rewritten, including the script's own variables such as @TT. The script
            // therefore runs as written only when ParamSyntax is '@'.
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Sorted form for 'TT' and '9999' rows. It returns EMP_NO rather than EMPCODE and has no
        /// BANK_NAME or BANK_BRANCH columns. sortBy goes both inside OVER() and at the end of the
        /// query, and every choice puts BANK_ID first so the 'TT' and '9999' rows stay apart.
        /// </summary>
        public DataTable LoadAllTt(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var sortBy = string.Empty;
            // SortBy must trim to one of the three values. Otherwise sortBy stays empty and the
            // query becomes ROW_NUMBER() OVER (), which SQL Server refuses because ROW_NUMBER
            // needs an ORDER BY.
            if (param["SortBy"].ToString().Trim() == "BANK_AC_NO")
                sortBy = "ORDER BY EB.BANK_ID,EB.BANK_AC_NO";
            else if (param["SortBy"].ToString().Trim() == "EMPCODE")
                sortBy = "ORDER BY EB.BANK_ID,E.EMP_NO";
            else if (param["SortBy"].ToString().Trim() == "EMP_NAME")
                sortBy = "ORDER BY EB.BANK_ID,E.EMP_NAME";
            // Unlike the other TT query, this one is a single SELECT with no variables, so the '@'
            // replacement below finds nothing to change.
            var cmd = @"SELECT DISTINCT ROW_NUMBER() OVER (" + sortBy + ") AS [RowNo], EB.BANK_ID, EB.BANK_AC_NO, E.NEW_IC, E.EMP_NO, E.EMP_NAME, EB.AMOUNT FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID IN ('TT','9999') " + sortBy;
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Returns 'CHEQ' and 'OTHER' rows, with BANK_AC_NO returned as CHEQNO. Rows sharing
        /// employee, bank id, NEW_IC, name, percent and account number are grouped and their AMOUNT
        /// summed with NULL counted as 0. For example, amounts 100 and NULL for the same cheque
        /// number give one row of 100.
        /// </summary>
        public DataTable LoadAllCheque(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = @"SELECT EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT], SUM(ISNULL(EB.AMOUNT,0)) AMOUNT, EB.BANK_AC_NO AS CHEQNO FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID in ('CHEQ','OTHER')
 GROUP BY EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT],EB.BANK_AC_NO";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Sorted form of LoadAllCheque over the same grouped rows. It uses no DISTINCT, because
        /// GROUP BY already makes each row unique. Only the BANK_AC_NO test trims SortBy; an
        /// unmatched value leaves out both RowNo and ORDER BY.
        /// </summary>
        public DataTable LoadAllCheque(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = "SELECT ";
            if (param["SortBy"].ToString().Trim() == "BANK_AC_NO")
                cmd += " ROW_NUMBER() OVER (ORDER BY EB.BANK_AC_NO) AS [RowNo],";
            else if (param["SortBy"].ToString() == "EMPCODE")
                cmd += "ROW_NUMBER() OVER (ORDER BY EB.EMPCODE)as [RowNo], ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += "ROW_NUMBER() OVER (ORDER BY E.EMP_NAME)as [RowNo], ";
            cmd += @" EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT], SUM(ISNULL(EB.AMOUNT,0)) AMOUNT, EB.BANK_AC_NO AS CHEQNO FROM EMP_BKDS EB, EMPLOYEE E WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID in ('CHEQ','OTHER')
 GROUP BY EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT],EB.BANK_AC_NO";
            // Ordering by columns that appear in the GROUP BY is valid after grouping and matches
            // the RowNo ordering.
            if (param["SortBy"].ToString() == "BANK_AC_NO")
                cmd += " ORDER BY EB.BANK_AC_NO ";
            else if (param["SortBy"].ToString() == "EMPCODE")
                cmd += " ORDER BY EB.EMPCODE ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += " ORDER BY E.EMP_NAME ";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        #endregion


        #region Selection With Beneficiary info.


        /// <summary>
        /// Cash rows as in LoadAllCash, but inner-joined to EMP_BNK on employee, bank id, branch
        /// and account number, so a cash row with no matching EMP_BNK row is left out. ISNULL maps
        /// NULL accounts to '', so a NULL account in EMP_BKDS matches a NULL or empty one in
        /// EMP_BNK. EMP_NAME shows BENEFICIARY when it is neither NULL nor '', and otherwise the
        /// employee's name.
        /// </summary>
        public DataTable LoadAllCashWithBeneficiaryInfo(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = @"SELECT DISTINCT EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, EB.[PERCENT], EB.AMOUNT, EB.MNY100, EB.MNY50, EB.MNY10, EB.MNY5, EB.MNY2, EB.MNY1, EB.MNY50C, EB.MNY20C, EB.MNY10C, EB.MNY5C, EB.MNY1C, CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.BENEFICIARY ELSE  E.EMP_NAME END AS EMP_NAME FROM EMP_BKDS EB, EMPLOYEE E, EMP_BNK EBK WHERE EB.EMPCODE=E.EMP_NO AND EB.BANK_ID='CASH' AND EB.EMPCODE = EBK.EMP_NO AND EB.BANK_ID = EBK.BANK_ID AND ISNULL(EB.BANK_AC_NO,'') = ISNULL(EBK.BANK_AC_NO,'') AND EB.BANK_BRANCH = EBK.BANK_BRANCH ";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Sorted form of the beneficiary cash query. Inside OVER, E.EMP_NAME is the EMPLOYEE
        /// column, so "EMP_NAME" numbers rows by employee name even when the returned EMP_NAME
        /// shows a beneficiary.
        /// </summary>
        public DataTable LoadAllCashWithBeneficiaryInfo(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = "SELECT DISTINCT ";
            if (param["SortBy"].ToString() == "EMPCODE")
                cmd += "ROW_NUMBER() OVER (ORDER BY EB.EMPCODE)as RowNo, ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += "ROW_NUMBER() OVER (ORDER BY E.EMP_NAME)as RowNo, ";
            cmd += "EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, EB.[PERCENT], EB.AMOUNT, EB.MNY100, EB.MNY50, EB.MNY10, EB.MNY5, EB.MNY2, EB.MNY1, EB.MNY50C, EB.MNY20C, EB.MNY10C, EB.MNY5C, EB.MNY1C, CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.BENEFICIARY ELSE  E.EMP_NAME END AS EMP_NAME FROM EMP_BKDS EB, EMPLOYEE E, EMP_BNK EBK WHERE EB.EMPCODE=E.EMP_NO AND EB.BANK_ID='CASH' AND EB.EMPCODE = EBK.EMP_NO AND EB.BANK_ID = EBK.BANK_ID AND ISNULL(EB.BANK_AC_NO,'') = ISNULL(EBK.BANK_AC_NO,'') AND EB.BANK_BRANCH = EBK.BANK_BRANCH ";
            // For "EMP_NAME" the rows are ordered by RowNo, which follows the employee-name
            // numbering above.
            if (param["SortBy"].ToString() == "EMPCODE")
                cmd += " ORDER BY EB.EMPCODE ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += " ORDER BY RowNo ";

            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Bank rows as in LoadAllBank, joined to EMP_BNK and to EMP_PAYITEM_MY. Accounts are
        /// compared with plain equality, so rows with a NULL account never match. NEW_IC depends on
        /// IS_BNK_OLD: '1' or '2' give NEW_IC, '3' gives PASSPORT_NO, anything else ''. BANK_NAME
        /// always comes from BANKMASTER, whatever the country.
        /// </summary>
        public DataTable LoadAllBankWithBeneficiaryInfo(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Several EMP_PAYITEM_MY rows for one employee multiply the joined rows. DISTINCT
            // folds them back only when every selected column is the same.
            var cmd = @"SELECT DISTINCT EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, CASE WHEN EPM.IS_BNK_OLD = '1' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '2' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '3' THEN E.PASSPORT_NO ELSE '' END AS NEW_IC, CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.BENEFICIARY ELSE  E.EMP_NAME END AS EMP_NAME, EB.[PERCENT], EB.AMOUNT, (SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID=EB.BANK_ID AND BANK_BRANCH=EB.BANK_BRANCH) AS BANK_NAME FROM EMP_BKDS EB, EMPLOYEE E, EMP_BNK EBK , EMP_PAYITEM_MY EPM WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID<>'CASH' AND EB.BANK_ID<>'CHEQ' AND EB.EMPCODE = EBK.EMP_NO AND EB.BANK_ID = EBK.BANK_ID AND EB.BANK_AC_NO = EBK.BANK_AC_NO AND EB.BANK_BRANCH = EBK.BANK_BRANCH AND EPM.EMP_NO = EBK.EMP_NO ";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Sorted form of the beneficiary bank query, grouped by bank id and branch first. The key
        /// for "EMP_NAME" is the EMPLOYEE name column, not the beneficiary-substituted output.
        /// </summary>
        public DataTable LoadAllBankWithBeneficiaryInfo(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = "SELECT DISTINCT ";
            if (param["SortBy"].ToString().Trim() == "BANK_AC_NO")
                cmd += " ROW_NUMBER() OVER (ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.BANK_AC_NO) AS [RowNo],";
            else if (param["SortBy"].ToString().Trim() == "EMP_NAME")
                cmd += " ROW_NUMBER() OVER (ORDER BY EB.BANK_ID,EB.BANK_BRANCH,E.EMP_NAME) AS [RowNo],";
            else if (param["SortBy"].ToString().Trim() == "EMPCODE")
                cmd += " ROW_NUMBER() OVER (ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.EMPCODE) AS [RowNo],";
            cmd += " EB.EMPCODE, EB.BANK_ID, EB.BANK_BRANCH, EB.BANK_AC_NO, CASE WHEN EPM.IS_BNK_OLD = '1' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '2' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '3' THEN E.PASSPORT_NO ELSE '' END AS NEW_IC, CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.BENEFICIARY ELSE  E.EMP_NAME END AS EMP_NAME, EB.[PERCENT], EB.AMOUNT, (SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID=EB.BANK_ID AND BANK_BRANCH=EB.BANK_BRANCH) AS BANK_NAME FROM EMP_BKDS EB, EMPLOYEE E, EMP_BNK EBK , EMP_PAYITEM_MY EPM WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID<>'CASH' AND EB.BANK_ID<>'CHEQ' AND EB.EMPCODE = EBK.EMP_NO AND EB.BANK_ID = EBK.BANK_ID AND EB.BANK_AC_NO = EBK.BANK_AC_NO AND EB.BANK_BRANCH = EBK.BANK_BRANCH AND EPM.EMP_NO = EBK.EMP_NO ";
            // "EMP_NAME" orders by [RowNo], while the other two repeat their column list. Both
            // forms give the same order as the numbering.
            if (param["SortBy"].ToString() == "BANK_AC_NO")
                cmd += " ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.BANK_AC_NO";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += " ORDER BY [RowNo]";
            else if (param["SortBy"].ToString() == "EMPCODE")
                cmd += " ORDER BY EB.BANK_ID,EB.BANK_BRANCH,EB.EMPCODE";

            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Same two-variable script as LoadAllTt, now joined to EMP_BKDS on employee, bank id,
        /// account and branch. NEW_IC and EMP_NAME both switch on the same test of BENEFICIARY, so
        /// a row shows the beneficiary's ID_NUMBER with the beneficiary's name, or the employee's
        /// NEW_IC with the employee's name.
        /// </summary>
        public DataTable LoadAllTtWithBeneficiaryInfo(DbConnect dbconn)
        {
            DataTable dt = new DataTable("dtBankList");
            var cmd = @"DECLARE @TT VARCHAR(MAX);
                        DECLARE @TTBRANCH VARCHAR(MAX);
                        SET @TT = (SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID = 'TT') 
                        SET @TTBRANCH = (SELECT TOP 1 BANK_BRANCH FROM BANKMASTER WHERE BANK_ID = 'TT') 
                        DECLARE @9999 VARCHAR(MAX); 
                        DECLARE @9999BRANCH VARCHAR(MAX); 
                        SET @9999 = (SELECT TOP 1 BANKNAME FROM BANKMASTER WHERE BANK_ID = '9999')
                        SET @9999BRANCH = (SELECT TOP 1 BANK_BRANCH FROM BANKMASTER WHERE BANK_ID = '9999')SELECT DISTINCT EB.BANK_ID, EB.BANK_AC_NO, CASE WHEN EB.BANK_ID = 'TT' THEN @TT WHEN EB.BANK_ID = '9999' THEN @9999 ELSE '' END AS BANK_NAME, CASE WHEN EB.BANK_ID = 'TT' THEN @TT WHEN EB.BANK_ID = '9999' THEN @9999 ELSE '' END AS BANK_BRANCH,CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.ID_NUMBER ELSE  E.NEW_IC END AS NEW_IC, E.EMP_NO, CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.BENEFICIARY ELSE  E.EMP_NAME END AS EMP_NAME, EB.AMOUNT FROM EMP_BKDS EB, EMPLOYEE E, EMP_BNK EBK WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID IN ('TT','9999') AND EB.EMPCODE = EBK.EMP_NO AND EB.BANK_ID = EBK.BANK_ID AND EB.BANK_AC_NO = EBK.BANK_AC_NO AND EB.BANK_BRANCH = EBK.BANK_BRANCH ORDER BY E.EMP_NO";
            // As in LoadAllTt, this replacement also rewrites the script's @TT and @9999
            // variables.
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Sorted form of the beneficiary TT query, returning EMP_NO and no bank name columns. The
        /// trailing ORDER BY [RowNo] is added only when sortBy is set. OVER still needs one of the
        /// three SortBy values, because an empty OVER () is refused for ROW_NUMBER.
        /// </summary>
        public DataTable LoadAllTtWithBeneficiaryInfo(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var sortBy = string.Empty;
            if (param["SortBy"].ToString().Trim() == "BANK_AC_NO")
                sortBy = "ORDER BY EB.BANK_ID,EB.BANK_AC_NO";
            else if (param["SortBy"].ToString().Trim() == "EMPCODE")
                sortBy = "ORDER BY EB.BANK_ID,E.EMP_NO";
            else if (param["SortBy"].ToString().Trim() == "EMP_NAME")
                sortBy = "ORDER BY EB.BANK_ID,E.EMP_NAME";
            // Ordering by [RowNo] reproduces the sortBy ordering, since RowNo was numbered with
            // it.
            var cmd = @"SELECT DISTINCT ROW_NUMBER() OVER (" + sortBy + ") AS [RowNo], EB.BANK_ID, EB.BANK_AC_NO, CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.ID_NUMBER ELSE  E.NEW_IC END AS NEW_IC, E.EMP_NO, CASE WHEN EBK.BENEFICIARY IS NOT NULL AND EBK.BENEFICIARY <> '' THEN EBK.BENEFICIARY ELSE  E.EMP_NAME END AS EMP_NAME, EB.AMOUNT FROM EMP_BKDS EB, EMPLOYEE E, EMP_BNK EBK WHERE EB.EMPCODE = E.EMP_NO AND EB.BANK_ID IN ('TT','9999') AND EB.EMPCODE = EBK.EMP_NO AND EB.BANK_ID = EBK.BANK_ID AND EB.BANK_AC_NO = EBK.BANK_AC_NO AND EB.BANK_BRANCH = EBK.BANK_BRANCH " + (sortBy == string.Empty ? string.Empty : "ORDER BY [RowNo]");
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// The inner query CHEQLIST groups 'CHEQ' and 'OTHER' rows as LoadAllCheque does, joined to
        /// EMP_PAYITEM_MY. It adds the first BENEFICIARY and ID_NUMBER from EMP_BNK matched on
        /// employee and bank id only, ignoring branch and account. The outer query swaps
        /// BENEFICIARY into EMP_NAME when it is non-empty and returns NEWIC, chosen by IS_BNK_OLD,
        /// as NEW_IC.
        /// </summary>
        public DataTable LoadAllChequeWithBeneficiaryInfo(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // IS_BNK_OLD and PASSPORT_NO join the GROUP BY because the NEWIC CASE reads them, and
            // a non-aggregated column must be grouped.
            var cmd = @"SELECT EMPCODE, BANK_ID, NEWIC AS NEW_IC,CASE WHEN BENEFICIARY IS NULL OR BENEFICIARY = '' THEN EMP_NAME ELSE BENEFICIARY END AS EMP_NAME, [PERCENT], AMOUNT, CHEQNO FROM ( SELECT EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT], SUM(ISNULL(EB.AMOUNT,0)) AMOUNT, EB.BANK_AC_NO AS CHEQNO, (SELECT TOP 1 BENEFICIARY FROM EMP_BNK EBK WHERE EBK.EMP_NO = EB.EMPCODE AND EBK.BANK_ID = EB.BANK_ID) BENEFICIARY, CASE WHEN EPM.IS_BNK_OLD = '1' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '2' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '3' THEN E.PASSPORT_NO ELSE '' END AS NEWIC, (SELECT TOP 1 ID_NUMBER FROM EMP_BNK EBK WHERE EBK.EMP_NO = EB.EMPCODE AND EBK.BANK_ID = EB.BANK_ID) ID_NUMBER FROM EMP_BKDS EB, EMPLOYEE E, EMP_PAYITEM_MY EPM WHERE EB.EMPCODE = E.EMP_NO AND EPM.EMP_NO = E.EMP_NO AND EB.BANK_ID in ('CHEQ','OTHER')
 GROUP BY EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT],EB.BANK_AC_NO,EPM.IS_BNK_OLD,E.PASSPORT_NO ) CHEQLIST";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Sorted form over the CHEQLIST subquery. "EMP_NAME" sorts by CHEQLIST.EMP_NAME, which is
        /// the employee name from inside the subquery, not the beneficiary-substituted output.
        /// "BANK_AC_NO" sorts by cheque number.
        /// </summary>
        public DataTable LoadAllChequeWithBeneficiaryInfo(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            var cmd = "SELECT ";
            if (param["SortBy"].ToString().Trim() == "BANK_AC_NO")
                cmd += " ROW_NUMBER() OVER (ORDER BY CHEQLIST.CHEQNO) AS [RowNo],";
            else if (param["SortBy"].ToString() == "EMPCODE")
                cmd += "ROW_NUMBER() OVER (ORDER BY CHEQLIST.EMPCODE)as [RowNo], ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += "ROW_NUMBER() OVER (ORDER BY CHEQLIST.EMP_NAME)as [RowNo], ";
            cmd += @"EMPCODE, BANK_ID, NEWIC AS NEW_IC,CASE WHEN BENEFICIARY IS NULL OR BENEFICIARY = '' THEN EMP_NAME ELSE BENEFICIARY END AS EMP_NAME, [PERCENT], AMOUNT, CHEQNO FROM ( SELECT EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT], SUM(ISNULL(EB.AMOUNT,0)) AMOUNT, EB.BANK_AC_NO AS CHEQNO, (SELECT TOP 1 BENEFICIARY FROM EMP_BNK EBK WHERE EBK.EMP_NO = EB.EMPCODE AND EBK.BANK_ID = EB.BANK_ID) BENEFICIARY, CASE WHEN EPM.IS_BNK_OLD = '1' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '2' THEN E.NEW_IC WHEN EPM.IS_BNK_OLD = '3' THEN E.PASSPORT_NO ELSE '' END AS NEWIC, (SELECT TOP 1 ID_NUMBER FROM EMP_BNK EBK WHERE EBK.EMP_NO = EB.EMPCODE AND EBK.BANK_ID = EB.BANK_ID) ID_NUMBER FROM EMP_BKDS EB, EMPLOYEE E, EMP_PAYITEM_MY EPM WHERE EB.EMPCODE = E.EMP_NO AND EPM.EMP_NO = E.EMP_NO AND EB.BANK_ID in ('CHEQ','OTHER')
 GROUP BY EB.EMPCODE, EB.BANK_ID, E.NEW_IC, E.EMP_NAME, EB.[PERCENT],EB.BANK_AC_NO,EPM.IS_BNK_OLD,E.PASSPORT_NO ) CHEQLIST";
            // Repeats the ROW_NUMBER ordering. An unmatched SortBy adds neither RowNo nor ORDER
            // BY.
            if (param["SortBy"].ToString() == "BANK_AC_NO")
                cmd += " ORDER BY CHEQLIST.CHEQNO ";
            else if (param["SortBy"].ToString() == "EMPCODE")
                cmd += " ORDER BY CHEQLIST.EMPCODE ";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                cmd += " ORDER BY CHEQLIST.EMP_NAME ";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmd, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Counts distinct employees with at least one 'CHEQ' row and a matching EMPLOYEE row;
        /// 'OTHER' rows are not counted. An employee with three cheque rows adds one to the count.
        /// </summary>
        public int GetEmployeeChequeCount(DbConnect dbconn)
        {
            var cmd = @" SELECT COUNT( DISTINCT  EMPCODE)  FROM EMP_BKDS EB,  EMPLOYEE E WHERE EB.EMPCODE = E.EMP_NO and EB.BANK_ID in ('CHEQ')";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);
            int totalEmpCount = 0;
            try
            {
                // The scalar result is written into totalEmpCount through the ref argument, and
                // the method returns that value.
                dbconn.ExecuteScalar(cmd, dbconn.dbTrans, ref totalEmpCount);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalEmpCount;
        }
        #endregion

    }
}
