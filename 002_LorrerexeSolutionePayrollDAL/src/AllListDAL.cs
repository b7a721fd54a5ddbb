/*
 * Maintains the AllList table, which holds one payment summary per employee: bank, cash, cheque,
 * hold, TT, negative and total amounts, plus organisational codes and their descriptions. Clear,
 * Insert and Update write the table. The two Load methods, LoadGroupBy and LoadHoldAmount read it,
 * joining to EMPLOYEE (and to EMP_BNK for held amounts) on the employee number. Every command runs
 * on the connection's current transaction, dbconn.dbTrans, and each method checks dbconn.ErrMsg
 * afterwards, turning a non-blank message into an exception. The _param field carries the
 * parameters of the command in progress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class AllListDAL
    {
        /// <summary>
        /// Name of the table these commands address; the SQL text below spells the name out instead
        /// of using this constant.
        /// </summary>
        public const string Tablename = "AllList";

        /// <summary>
        /// Parameter set for the command being built; each writing method fills it, hands it to
        /// ExecuteNonQuery and sets it back to null in finally, so it holds nothing between calls.
        /// </summary>
        private Dictionary<string, object> _param;

        /// <summary>
        /// Removes every row of AllList, with no filter, inside the current transaction, leaving
        /// the table empty for a fresh set of inserts.
        /// </summary>
        public void Clear(DbConnect dbconn)
        {
            string cmdstr = @"DELETE FROM AllList";
            cmdstr = cmdstr.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.ExecuteNonQuery(cmdstr, dbconn.dbTrans);
                // DbConnect reports failures through ErrMsg, so the message is checked after each
                // call and raised as an Exception; the same pattern follows every command in this
                // class.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Writes one AllList row for monetary.Bank.Employee, copying the amounts from monetary and
        /// the codes and descriptions of the employee's company, department, category, section,
        /// division and first cost centre. EmployeeCostCentre must hold at least one entry, and
        /// User, Bank, Employee and its organisational objects must be non-null, or building the
        /// parameters throws before any SQL runs.
        /// </summary>
        public void Insert(Monetary monetary, DbConnect dbconn, string country)
        {
            string cmdstr = @"INSERT INTO AllList([USERID], [DEPT_CODE], [CAT_CODE], [CST_CODE], [SECT_CODE], [DIV_CODE], [EMP_CODE],
                     [EMP_NAME], [BANKAMT], [CASHAMT], [CHEQAMT],[HOLD],[TTAMT], [NEGATIVEAMT], [TOTALAMT],[REMARK],
                    [COMPANY], [DEPDESC], [CATDESC], [CSTDESC], [SECDESC], [DIVDESC], [COMDESC]) 
 Values (@USERID, @DEPT_CODE, @CAT_CODE, @CST_CODE, @SECT_CODE, @DIV_CODE, @EMP_CODE,
                     @EMP_NAME, @BANKAMT, @CASHAMT, @CHEQAMT,@HOLD,@TTAMT, @NEGATIVEAMT, @TOTALAMT,@REMARK,
                     @COMPANY, @DEPDESC, @CATDESC, @CSTDESC, @SECDESC, @DIVDESC, @COMDESC) ";

            // Swaps each @ placeholder for the provider's parameter prefix so the names match the
            // dictionary keys, which are built with the same prefix; if ParamSyntax were ':' the
            // text would read :USERID and the key would be ':USERID'.
            cmdstr = cmdstr.Replace("@", dbconn.ParamSyntax);

            // CST_CODE and CSTDESC come only from the first cost-centre entry; HOLD and REMARK are
            // added last, out of column order.
            _param = new Dictionary<string, object> 
            {
                {dbconn.ParamSyntax + "USERID", monetary.User.UserID},
                {dbconn.ParamSyntax + "DEPT_CODE", monetary.Bank.Employee.Department.CODE},
                {dbconn.ParamSyntax + "CAT_CODE", monetary.Bank.Employee.Category.CODE},
                {dbconn.ParamSyntax + "CST_CODE", monetary.Bank.Employee.EmployeeCostCentre[0].CostCentre.CODE},
                {dbconn.ParamSyntax + "SECT_CODE", monetary.Bank.Employee.Section.CODE},
                {dbconn.ParamSyntax + "DIV_CODE", monetary.Bank.Employee.Division.CODE},
                {dbconn.ParamSyntax + "EMP_CODE", monetary.Bank.Employee.No},
                {dbconn.ParamSyntax + "EMP_NAME", monetary.Bank.Employee.EmpName},
                {dbconn.ParamSyntax + "BANKAMT", monetary.Bank.Amount},
                {dbconn.ParamSyntax + "CASHAMT", monetary.CashAmount},
                {dbconn.ParamSyntax + "CHEQAMT", monetary.ChequeAmount},
                {dbconn.ParamSyntax + "TTAMT", monetary.TtAmount},
                {dbconn.ParamSyntax + "NEGATIVEAMT", monetary.NegativeAmount},
                {dbconn.ParamSyntax + "TOTALAMT", monetary.TotalAmount},
                {dbconn.ParamSyntax + "COMPANY", monetary.Bank.Employee.Company.Code},
                {dbconn.ParamSyntax + "DEPDESC", monetary.Bank.Employee.Department.Description},
                {dbconn.ParamSyntax + "CATDESC", monetary.Bank.Employee.Category.Description},
                {dbconn.ParamSyntax + "CSTDESC", monetary.Bank.Employee.EmployeeCostCentre[0].CostCentre.Description},
                {dbconn.ParamSyntax + "SECDESC", monetary.Bank.Employee.Section.Description},
                {dbconn.ParamSyntax + "DIVDESC", monetary.Bank.Employee.Division.Description},
                {dbconn.ParamSyntax + "COMDESC", monetary.Bank.Employee.Company.Description},
                {dbconn.ParamSyntax + "HOLD", monetary.HoldAmount},
                {dbconn.ParamSyntax + "REMARK", monetary.Bank.Remarks}
            };

            try
            {
                dbconn.ExecuteNonQuery(cmdstr, dbconn.dbTrans, _param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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

        public void Update(Monetary monetary, DbConnect dbconn)
        {
            string cmdstr = @"UPDATE AllList SET ";
            _param = new Dictionary<string, object>();
            // Counts any amount other than exactly 0 as a change, positive or negative (for
            // example -5 or 0.01). BANKAMT is written without a leading comma because it can only
            // ever be the first piece.
            if (Math.Abs(monetary.Bank.Amount - 0f) > double.Epsilon)
            {
                cmdstr += "[BANKAMT]=@BANKAMT";
                _param.Add(dbconn.ParamSyntax + "BANKAMT", monetary.Bank.Amount);
            }
            if (Math.Abs(monetary.CashAmount - 0f) > double.Epsilon)
            {
                cmdstr += ",[CASHAMT]=@CASHAMT";
                _param.Add(dbconn.ParamSyntax + "CASHAMT", monetary.CashAmount);
            }
            if (Math.Abs(monetary.ChequeAmount - 0f) > double.Epsilon)
            {
                cmdstr += ",[CHEQAMT]=@CHEQAMT";
                _param.Add(dbconn.ParamSyntax + "CHEQAMT", monetary.ChequeAmount);
            }
            if (Math.Abs(monetary.HoldAmount - 0f) > double.Epsilon)
            {
                cmdstr += ",[HOLD]=@HOLD";
                _param.Add(dbconn.ParamSyntax + "HOLD", monetary.HoldAmount);
            }
            if (Math.Abs(monetary.TtAmount - 0f) > double.Epsilon)
            {
                cmdstr += ",[TTAMT]=@TTAMT";
                _param.Add(dbconn.ParamSyntax + "TTAMT", monetary.TtAmount);
            }
            if (Math.Abs(monetary.NegativeAmount - 0f) > double.Epsilon)
            {
                cmdstr += ",[NEGATIVEAMT]=@NEGATIVEAMT";
                _param.Add(dbconn.ParamSyntax + "NEGATIVEAMT", monetary.NegativeAmount);
            }
            if (Math.Abs(monetary.TotalAmount - 0f) > double.Epsilon)
            {
                cmdstr += ",[TOTALAMT]=@TOTALAMT";
                _param.Add(dbconn.ParamSyntax + "TOTALAMT", monetary.TotalAmount);
            }

            //no updates, return;
            if (cmdstr == @"UPDATE AllList SET ")
            {
                _param = null;
                return;
            }
            // When BANKAMT was zero, the first piece still starts with a comma, which is dropped
            // here. Example: bank 0, cash 100 and total 100 give 'UPDATE AllList SET
            // ,[CASHAMT]=@CASHAMT,[TOTALAMT]=@TOTALAMT', which becomes 'SET
            // [CASHAMT]=@CASHAMT,...'.
            cmdstr = cmdstr.Replace("SET ,", "SET ");

            // The key is the employee number alone, so every AllList row of that employee receives
            // the same new amounts.
            cmdstr += " WHERE [EMP_CODE]=@EMP_CODE";
            // The prefix swap runs only after the SET list and WHERE clause are complete, so
            // @EMP_CODE is converted along with the rest.
            cmdstr = cmdstr.Replace("@", dbconn.ParamSyntax);

            _param.Add(dbconn.ParamSyntax + "EMP_CODE", monetary.Bank.Employee.No);

            try
            {
                dbconn.ExecuteNonQuery(cmdstr, dbconn.dbTrans, _param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Select distinct.
        /// </summary>
        /// <param name="dbconn"></param>
        /// <param name="country"></param>
        /// <returns></returns>
        public DataTable Load(string country, DbConnect dbconn)
        {
            // Reads distinct AllList rows that have a matching EMPLOYEE row; the comma join on
            // AL.EMP_CODE = E.EMP_NO drops rows with no employee. REMARK is selected only when
            // country is exactly "SINGAPORE" (case-sensitive). There is no ORDER BY, so row order
            // is whatever the database returns.
            DataTable DT_temp = new DataTable();

            string cmdstr = @"SELECT DISTINCT AL.USERID, AL.DEPT_CODE, AL.CAT_CODE, AL.CST_CODE, AL.SECT_CODE, AL.DIV_CODE, AL.EMP_CODE, AL.EMP_NAME,
        AL.BANKAMT, AL.CASHAMT, AL.CHEQAMT, AL.HOLD,AL.TTAMT, AL.NEGATIVEAMT, AL.TOTALAMT,
        AL.COMPANY, AL.DEPDESC, AL.CATDESC, AL.CSTDESC, AL.SECDESC, AL.DIVDESC, AL.COMDESC " + (country == "SINGAPORE" ? ",AL.REMARK " : "") + "FROM AllList AL, EMPLOYEE E WHERE AL.EMP_CODE = E.EMP_NO";

            cmdstr = cmdstr.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmdstr, dbconn.dbTrans, DT_temp);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return DT_temp;
        }

        /// <summary>
        /// Select distinct.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable Load(Dictionary<string, object> param, DbConnect dbconn)
        {
            // Returns the same listing plus GB1/GB1DESC and GB2/GB2DESC copies of the two chosen
            // grouping columns, and RowNo numbering in sort order. param must contain the keys
            // '1stGroup', '2ndGroup' and 'SortBy', or the indexer throws KeyNotFoundException.
            // Example: DEPT_CODE, COMPANY and EMP_NAME give ' ORDER BY AL.DEPT_CODE,
            // AL.COMPANY,AL.EMP_NAME'. That text is used inside ROW_NUMBER() OVER (...) and again
            // at the end, so RowNo follows the final row order.
            DataTable DT_temp = new DataTable();

            // selectColumn pieces start with a comma because they follow COMDESC in the fixed
            // column list. orderBy pieces end with a comma, leaving the list open for the sort
            // key.
            string selectColumn = string.Empty;
            string orderBy = string.Empty;

            //1st Group
            if (param["1stGroup"].ToString() == "COMPANY")
            {
                selectColumn = " ,AL.COMPANY AS GB1 , AL.COMDESC AS GB1DESC ";
                orderBy = " ORDER BY AL.COMPANY ,";
            }
            else if (param["1stGroup"].ToString() == "DEPT_CODE")
            {
                selectColumn = " ,AL.DEPT_CODE AS GB1, AL.DEPDESC AS GB1DESC ";
                orderBy = " ORDER BY AL.DEPT_CODE,";
            }
            else if (param["1stGroup"].ToString() == "CST_CODE")
            {
                selectColumn = " ,AL.CST_CODE AS GB1, AL.CSTDESC AS GB1DESC ";
                orderBy = " ORDER BY AL.CST_CODE,";
            }
            else if (param["1stGroup"].ToString() == "SECT_CODE")
            {
                selectColumn = " ,AL.SECT_CODE AS GB1, AL.SECDESC AS GB1DESC";
                orderBy = " ORDER BY AL.SECT_CODE,";
            }
            else if (param["1stGroup"].ToString() == "CAT_CODE")
            {
                selectColumn = " ,AL.CAT_CODE AS GB1, AL.CATDESC AS GB1DESC ";
                orderBy = " ORDER BY AL.CAT_CODE,";
            }
            else if (param["1stGroup"].ToString() == "DIV_CODE")
            {
                selectColumn = " ,AL.DIV_CODE AS GB1, AL.DIVDESC AS GB1DESC ";
                orderBy = " ORDER BY AL.DIV_CODE,";
            }

            //2nd Group
            if (param["2ndGroup"].ToString() == "COMPANY")
            {
                selectColumn += " ,AL.COMPANY AS GB2,AL.COMDESC AS GB2DESC ";
                // When both groups name the same column, its ORDER BY entry is not repeated, so
                // the column appears once in the sort list while GB2 still duplicates GB1. For
                // example, CAT_CODE twice with EMPCODE gives ' ORDER BY AL.CAT_CODE,AL.EMP_CODE'.
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " AL.COMPANY,";
            }
            else if (param["2ndGroup"].ToString() == "DEPT_CODE")
            {
                selectColumn += " ,AL.DEPT_CODE AS GB2,AL.DEPDESC AS GB2DESC ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " AL.DEPT_CODE,";
            }
            else if (param["2ndGroup"].ToString() == "CST_CODE")
            {
                selectColumn += " ,AL.CST_CODE AS GB2, AL.CSTDESC AS GB2DESC ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " AL.CST_CODE,";
            }
            else if (param["2ndGroup"].ToString() == "SECT_CODE")
            {
                selectColumn += " ,AL.SECT_CODE AS GB2,AL.SECDESC AS GB2DESC ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " AL.SECT_CODE,";
            }
            else if (param["2ndGroup"].ToString() == "CAT_CODE")
            {
                selectColumn += " ,AL.CAT_CODE AS GB2,AL.CATDESC AS GB2DESC ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " AL.CAT_CODE,";
            }
            else if (param["2ndGroup"].ToString() == "DIV_CODE")
            {
                selectColumn += " ,AL.DIV_CODE AS GB2,AL.DIVDESC AS GB2DESC ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " AL.DIV_CODE,";
            }

            // The sort key closes the list that the group pieces left open with their trailing
            // comma; EMPCODE maps to AL.EMP_CODE.
            if (param["SortBy"].ToString() == "EMPCODE")
                orderBy += @"AL.EMP_CODE";
            else if (param["SortBy"].ToString() == "EMP_NAME")
                orderBy += @"AL.EMP_NAME";

            //Query
            string cmdstr = @"SELECT DISTINCT ROW_NUMBER() OVER (" + orderBy + @") AS [RowNo], AL.USERID, AL.DEPT_CODE, AL.CAT_CODE, AL.CST_CODE, AL.SECT_CODE, AL.DIV_CODE, AL.EMP_CODE, AL.EMP_NAME,
        AL.BANKAMT, AL.CASHAMT, AL.CHEQAMT, AL.TTAMT, AL.NEGATIVEAMT, AL.TOTALAMT,
        AL.COMPANY, AL.DEPDESC, AL.CATDESC, AL.CSTDESC, AL.SECDESC, AL.DIVDESC, AL.COMDESC " + selectColumn + "FROM AllList AL, EMPLOYEE E WHERE AL.EMP_CODE = E.EMP_NO " + orderBy;

            // Only the fixed fragments chosen above reach the SQL; the param values are compared
            // against them but never copied into the text.
            cmdstr = cmdstr.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmdstr, dbconn.dbTrans, DT_temp);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return DT_temp;
        }
        /// <summary>
        /// Select distinct.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadGroupBy(Dictionary<string, object> param, DbConnect dbconn)
        {
            // Returns one row per distinct pair of first- and second-group values, each with its
            // description and a fixed caption such as 'DEPARTMENT' or 'COST_CENTRE', sorted by
            // first group then second. The first-group column text ends with a comma, so a
            // matching second group is needed to complete the column list. Example: CST_CODE then
            // DIV_CODE sorts by ' AL.CST_CODE ,AL.CSTDESC  ,AL.DIV_CODE ,AL.DIVDESC '.
            DataTable DT_temp = new DataTable();

            string selectColumn = string.Empty;
            string orderBy = string.Empty;
            //1st Group
            if (param["1stGroup"].ToString() == "COMPANY")
            {
                selectColumn = " AL.COMPANY AS GB1 ,AL.COMDESC AS GB1DESC,'COMPANY' AS GB1CAPTION, ";
                orderBy = " AL.COMPANY ,AL.COMDESC ";
            }
            else if (param["1stGroup"].ToString() == "DEPT_CODE")
            {
                selectColumn = " AL.DEPT_CODE AS GB1 ,AL.DEPDESC AS GB1DESC,'DEPARTMENT' AS GB1CAPTION, ";
                orderBy = "AL.DEPT_CODE ,AL.DEPDESC ";
            }
            else if (param["1stGroup"].ToString() == "CST_CODE")
            {
                selectColumn = " AL.CST_CODE AS GB1 ,AL.CSTDESC AS GB1DESC,'COST_CENTRE' AS GB1CAPTION, ";
                orderBy = " AL.CST_CODE ,AL.CSTDESC ";
            }
            else if (param["1stGroup"].ToString() == "SECT_CODE")
            {
                selectColumn = " AL.SECT_CODE AS GB1 ,AL.SECDESC AS GB1DESC,'SECTION' AS GB1CAPTION, ";
                orderBy = " AL.SECT_CODE ,AL.SECDESC  ";
            }
            else if (param["1stGroup"].ToString() == "CAT_CODE")
            {
                selectColumn = " AL.CAT_CODE AS GB1 ,AL.CATDESC AS GB1DESC,'CATEGORY' AS GB1CAPTION, ";
                orderBy = " AL.CAT_CODE,AL.CATDESC ";
            }
            else if (param["1stGroup"].ToString() == "DIV_CODE")
            {
                selectColumn = " AL.DIV_CODE AS GB1 ,AL.DIVDESC AS GB1DESC,'DIVISION' AS GB1CAPTION, ";
                orderBy = " AL.DIV_CODE ,AL.DIVDESC ";
            }

            //2nd Group
            if (param["2ndGroup"].ToString() == "COMPANY")
            {
                selectColumn += " AL.COMPANY AS GB2 ,AL.COMDESC AS GB2DESC,'COMPANY' AS GB2CAPTION ";
                // Second-group ORDER BY pieces start with a comma because they extend the first.
                // With COMPANY for both groups, GB1 and GB2 are equal and rows sort by AL.COMPANY
                // ,AL.COMDESC alone.
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " ,AL.COMPANY ,AL.COMDESC ";
            }
            else if (param["2ndGroup"].ToString() == "DEPT_CODE")
            {
                selectColumn += " AL.DEPT_CODE AS GB2 ,AL.DEPDESC AS GB2DESC,'DEPARTMENT' AS GB2CAPTION ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " ,AL.DEPT_CODE ,AL.DEPDESC ";
            }
            else if (param["2ndGroup"].ToString() == "CST_CODE")
            {
                selectColumn += " AL.CST_CODE AS GB2 ,AL.CSTDESC AS GB2DESC,'COST_CENTRE' AS GB2CAPTION ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " ,AL.CST_CODE ,AL.CSTDESC ";
            }
            else if (param["2ndGroup"].ToString() == "SECT_CODE")
            {
                selectColumn += " AL.SECT_CODE AS GB2 ,AL.SECDESC AS GB2DESC,'SECTION' AS GB2CAPTION ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " ,AL.SECT_CODE ,AL.SECDESC ";
            }
            else if (param["2ndGroup"].ToString() == "CAT_CODE")
            {
                selectColumn += " AL.CAT_CODE AS GB2 ,AL.CATDESC AS GB2DESC,'CATEGORY' AS GB2CAPTION ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " ,AL.CAT_CODE ,AL.CATDESC ";
            }
            else if (param["2ndGroup"].ToString() == "DIV_CODE")
            {
                selectColumn += " AL.DIV_CODE AS GB2 ,AL.DIVDESC AS GB2DESC,'DIVISION' AS GB2CAPTION ";
                if (param["1stGroup"].ToString() != param["2ndGroup"].ToString())
                    orderBy += " ,AL.DIV_CODE ,AL.DIVDESC ";
            }

            //Query
            string cmdstr = @"SELECT DISTINCT " + selectColumn + "FROM AllList AL, EMPLOYEE E WHERE AL.EMP_CODE = E.EMP_NO ORDER BY " + orderBy;

            cmdstr = cmdstr.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmdstr, dbconn.dbTrans, DT_temp);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return DT_temp;
        }

        /// <summary>
        /// Lists AllList employees that also have an EMP_BNK row with BANK_ID 'HOLD' and
        /// BANK_BRANCH '000', with account number, reference number, HOLD and TOTALAMT.
        /// IDENTIFICATION is the trimmed NEW_IC, or the trimmed PASSPORT_NO when NEW_IC is null or
        /// blank. Without DISTINCT, an employee with several matching EMP_BNK rows appears once per
        /// row.
        /// </summary>
        public DataTable LoadHoldAmount(DbConnect dbconn)
        {
            string cmdstr = @"SELECT ALLLIST.EMP_CODE,ALLLIST.EMP_NAME, EMPLOYEE.BANK_AC_NO,
 CASE WHEN ISNULL(RTRIM(NEW_IC), '') = '' THEN RTRIM(PASSPORT_NO) ELSE RTRIM(NEW_IC) END AS IDENTIFICATION, 
 EMP_BNK.REFERENCE_NO,ALLLIST.HOLD,ALLLIST.TOTALAMT
 FROM EMPLOYEE, ALLLIST, EMP_BNK 
 WHERE ALLLIST.EMP_CODE = EMPLOYEE.EMP_NO 
 AND EMP_BNK.EMP_NO = EMPLOYEE.EMP_NO 
 AND EMP_BNK.BANK_ID = 'HOLD' AND BANK_BRANCH = '000' ";

            DataTable DT_temp = new DataTable();
            cmdstr = cmdstr.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmdstr, dbconn.dbTrans, DT_temp);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return DT_temp;
        }
    }

}
