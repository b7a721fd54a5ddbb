/*
 * Reads and writes per-employee statutory payroll settings in EMP_PAYITEM_MY, employer reference
 * columns in EMPLOYEE, and per-period dependent-child rows in EMPCHILD, all through a
 * caller-supplied DbConnect. Most methods run one SQL statement or batch with a parameter
 * dictionary; many pass dbconn.dbTrans as the transaction argument, while the EMPCHILD methods
 * pass false or a caller flag. Methods that build their own dictionary rewrite "@" in the SQL to
 * dbconn.ParamSyntax and prefix each key with it, while methods taking a caller's dictionary send
 * the "@" SQL unchanged, so those callers must key their entries to match. Saving or updating an
 * EMPCHILD row also copies its TotalEligible into EMP_PAYITEM_MY.DEPENDENT_CHILD.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class EmpPayItemMyDAL
    {
        /// <summary>
        /// Also names the first DataTable in the DataSet built by LoadAllByEmpNo, so callers can
        /// look that table up by this name.
        /// </summary>
        public const string tablename = "EMP_PAYITEM_MY";

        public EmpPayItemMyDAL()
        {
        }

        /// <summary>
        /// Every @ name in the INSERT needs an entry in param, keyed the way DbConnect expects,
        /// because the SQL text is sent without rewriting its markers; the insert runs inside
        /// dbconn.dbTrans.
        /// </summary>
        public void InsertEmpPayItemMal(DbConnect dbconn, Dictionary<string, object> param)
        {
            string _sqlWrite = @"INSERT INTO EMP_PAYITEM_MY
 (EMP_NO,EPF_CLASS,TAX_STATUS,NEW_IC,OLD_IC, 
 EPFCHECK,EPF_VOLNTRY_DESC,SOCSO_CLASS,
 IS_CHG_SOCSO,IS_SOCSO_FIRST,UNION_WORKER,
 IS_EA_OLD,
 IS_BNK_OLD,
 IS_SOCSO_OLD,
 IS_ASB_OLD,
 IS_EPF_OLD,
 IS_CP22A_OLD,
 IS_EIS_OLD,
 EIS_CLASS,
 PCB_TYPE,DISABLE_INDVIDUAL,DISABLE_SPOUSE,IS_PCB,IS_FOREIGN_TAX,IS_HRD)
 VALUES(@EMP_NO,@EPF_CLASS,@TAX_STATUS,@NEW_IC,@OLD_IC, 
 @EPFCHECK,@EPF_VOLNTRY_DESC,@SOCSO_CLASS,
 @IS_CHG_SOCSO,@IS_SOCSO_FIRST,@UNION_WORKER,
 @IS_EA_OLD,
 @IS_BNK_OLD,
 @IS_SOCSO_OLD,
 @IS_ASB_OLD,
 @IS_EPF_OLD,
 @IS_CP22A_OLD,
 @IS_EIS_OLD,
 @EIS_CLASS,
 @PCB_TYPE,@DISABLE_INDVIDUAL,@DISABLE_SPOUSE,@IS_PCB,@IS_FOREIGN_TAX,@IS_HRD)";

            try
            {
                dbconn.ExecuteNonQuery(_sqlWrite,dbconn.dbTrans, param);
                // Failures are read back from dbconn.ErrMsg rather than caught from the call; any
                // non-blank message is raised as an Exception, while an empty or whitespace-only
                // message means the statement went through.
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
        /// Creates a row holding only EMP_NO, leaving every other column to its database default or
        /// NULL, so later UPDATEs keyed on EMP_NO, such as SaveEmpPayItemMy, have a row to change.
        /// </summary>
        public void InsertEmpPayItemEmpNoMAL(DbConnect dbconn, Dictionary<string, object> param)
        {
            string _sqlWrite = @"INSERT INTO EMP_PAYITEM_MY
 (EMP_NO)
 VALUES(@EMP_NO)";

            try
            {
                dbconn.ExecuteNonQuery(_sqlWrite, dbconn.dbTrans, param);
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
        /// Runs two updates in order on dbconn.dbTrans: employer SOCSO, EPF and income-tax numbers
        /// on EMP_PAYITEM_MY, then the EPF number on EMPLOYEE.
        /// </summary>
        public void UpdateEmployerStatutory(DbConnect dbconn, Dictionary<string, object> param)
        {
            //Update Employer field retain in EMP_PAYITEM_MY table
            string _sqlWrite = @"UPDATE EMP_PAYITEM_MY SET ER_SOCSO_AC_NO=@ER_SOCSO_AC_NO,ER_EPF_ACC=@ER_EPF_ACC,ER_INCO_NO=@ER_INCO_NO WHERE EMP_NO=@EMP_NO";
            dbconn.ExecuteNonQuery(_sqlWrite, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            //Update Employer field retain in EMPLYEE table     

            _sqlWrite = @"UPDATE EMPLOYEE SET EMPLOYER_CPF_REF=@ER_EPF_ACC WHERE EMP_NO=@EMP_NO";
            // The same param is reused, so ER_EPF_ACC ends up in both tables; if the first update
            // reported an error, the throw above stops this one from running.
            dbconn.ExecuteNonQuery(_sqlWrite, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }

        /// <summary>
        /// param must already hold IMMIGRATION_ARRIVAL_DATE and PCB_TYPE with non-null values,
        /// since both are read with the indexer and ToString before anything else, and it must not
        /// yet hold IS_FOREIGN_TAX.
        /// </summary>
        public void SaveEmpPayItemMy(DbConnect dbconn, Dictionary<string, object> param)
        {
            // An empty arrival date becomes DBNull so the column is stored as NULL instead of an
            // empty string the database would have to convert.
            if (param["IMMIGRATION_ARRIVAL_DATE"].ToString() == string.Empty)
            {
                param["IMMIGRATION_ARRIVAL_DATE"] = DBNull.Value;
            }

            // The foreign-tax flag is derived from PCB_TYPE: " NRES " trims to NRES and gives "T",
            // anything else gives "F". Add changes the caller's dictionary and throws if the key
            // exists, so passing the same dictionary twice fails here.
            if (param["PCB_TYPE"].ToString().Trim() == "NRES")
                param.Add("IS_FOREIGN_TAX", "T");
            else
                param.Add("IS_FOREIGN_TAX", "F");
            string _sqlWrite = @"UPDATE EMP_PAYITEM_MY
 SET PCB_TYPE = @PCB_TYPE,
 NREP_ENDPERIOD = @NREP_ENDPERIOD,
 REF_ENDRERIOD = @REF_ENDRERIOD,
 DISABLE_INDVIDUAL = @DISABLE_INDVIDUAL,
 DISABLE_SPOUSE = @DISABLE_SPOUSE,
 ER_INCO_NO = @ER_INCO_NO,
 TAX_STATUS = @TAX_STATUS,
 INCOME_TAX_AC_NO = @INCOME_TAX_AC_NO,
 INCOME_TAX_BRCH = @INCOME_TAX_BRCH,
 IS_CP8D_TAX_ER = @IS_CP8D_TAX_ER,
 EMPLOYEE_STATUS = @EMPLOYEE_STATUS,
 EXCLUDE_FORM_E = @EXCLUDE_FORM_E,
 AGE_UNDER_1 = @AGE_UNDER_1,
 AGE_UNDER_2 = @AGE_UNDER_2,
 AGE_OVER_1 = @AGE_OVER_1,
 AGE_OVER_2 = @AGE_OVER_2,
 AGE_STD_1 = @AGE_STD_1,
 AGE_STD_2 = @AGE_STD_2,
 DISABLE_1 = @DISABLE_1,
 DISABLE_2 = @DISABLE_2,
 DISABLE_STD_1 = @DISABLE_STD_1,
 DISABLE_STD_2 = @DISABLE_STD_2,
 DEPENDENT_CHILD = @DEPENDENT_CHILD,
 EPF_CLASS = @EPF_CLASS,
 EPF_AC_NO = @EPF_AC_NO,
 ER_EPF_ACC = @ER_EPF_ACC,
 EPFCHECK = @EPFCHECK,
 EPF_INITIAL = @EPF_INITIAL,
 EPF_NK_NO = @EPF_NK_NO,
 EPF_VOLNTRY_DESC = @EPF_VOLNTRY_DESC,
 EPF_VOLNTRY_ER_PREC = @EPF_VOLNTRY_ER_PREC,
 EPF_VOLNTRY_EE_PREC = @EPF_VOLNTRY_EE_PREC,
 UNION_JOIN = @UNION_JOIN,
 UNION_LEFT = @UNION_LEFT,
 UNION_WORKER = @UNION_WORKER,
 SOCSO_CLASS = @SOCSO_CLASS,
 IS_CHG_SOCSO = @IS_CHG_SOCSO,
 SOCSO_AC_NO = @SOCSO_AC_NO,
 SOCSO_SSN = @SOCSO_SSN,
 SOCSO_SSFW = @SOCSO_SSFW,
 ER_SOCSO_AC_NO = @ER_SOCSO_AC_NO,
 SOCSO_RACE_CODE = @SOCSO_RACE_CODE,
 IS_SOCSO_FIRST = @IS_SOCSO_FIRST,
 IS_EA_OLD = @IS_EA_OLD,
 IS_BNK_OLD = @IS_BNK_OLD,
 IS_SOCSO_OLD = @IS_SOCSO_OLD,
 IS_ASB_OLD = @IS_ASB_OLD,
 IS_EPF_OLD = @IS_EPF_OLD,
 IS_CP22A_OLD = @IS_CP22A_OLD,
 ASB_AC_NO = @ASB_AC_NO,
 TABUNG_HAJI_AC_NO = @TABUNG_HAJI_AC_NO,
 ZAKAT_AC_NO = @ZAKAT_AC_NO,
 PTPTN_AC_NO = @PTPTN_AC_NO,
 EIS_CLASS=@EIS_CLASS,
 IS_EIS_OLD=@IS_EIS_OLD,
 IS_FOREIGN_TAX = @IS_FOREIGN_TAX,
 FOMEMA_AC_NO = @FOMEMA_AC_NO,
 IMMIGRATION_FILE_NO = @IMMIGRATION_FILE_NO,
 IMMIGRATION_NATIONAL_CODE = @IMMIGRATION_NATIONAL_CODE,
 IMMIGRATION_ARRIVAL_DATE = @IMMIGRATION_ARRIVAL_DATE WHERE EMP_NO = @EMP_NO";

            // Thousands separators are stripped so the percentages reach the database as plain
            // numbers, for example "1,250.50" becomes "1250.50"; the keys are optional, unlike the
            // two read above.
            if (param.ContainsKey("EPF_VOLNTRY_ER_PREC"))
                param["EPF_VOLNTRY_ER_PREC"] = param["EPF_VOLNTRY_ER_PREC"].ToString().Replace(",", "");

            if (param.ContainsKey("EPF_VOLNTRY_EE_PREC"))
                param["EPF_VOLNTRY_EE_PREC"] = param["EPF_VOLNTRY_EE_PREC"].ToString().Replace(",", "");

            dbconn.ExecuteNonQuery(_sqlWrite, dbconn.dbTrans, param);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }

        /// <summary>
        /// Saves the e-payroll page flags (HRD, PCB and the three mid-month deduction switches) for
        /// obj.No, building its own parameters from the Employee instead of taking a dictionary.
        /// </summary>
        public void SaveEpayrollPage(DbConnect dbconn, Employee obj)
        {
            string sqlWrite = @"UPDATE EMP_PAYITEM_MY
 SET IS_HRD=@IS_HRD,IS_PCB=@IS_PCB,IS_MID_DEDUCT_EPF=@IS_MID_DEDUCT_EPF,IS_MID_DEDUCT_SOCSO=@IS_MID_DEDUCT_SOCSO,IS_MID_DEDUCT_EIS=@IS_MID_DEDUCT_EIS WHERE EMP_NO = @EMP_NO";

            // The SQL marker and each dictionary key below get the same ParamSyntax prefix, so the
            // names match whatever marker the connection uses.
            sqlWrite = sqlWrite.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "IS_HRD", obj.IS_HRD},
                { dbconn.ParamSyntax + "IS_PCB", obj.Is_pcb},
                { dbconn.ParamSyntax + "IS_MID_DEDUCT_EPF", obj.IS_MID_DEDUCT_EPF},
                { dbconn.ParamSyntax + "IS_MID_DEDUCT_SOCSO", obj.IS_MID_DEDUCT_SOCSO},
                { dbconn.ParamSyntax + "IS_MID_DEDUCT_EIS", obj.IS_MID_DEDUCT_EIS},
                { dbconn.ParamSyntax + "EMP_NO", obj.No}
            };

            dbconn.ExecuteNonQuery(sqlWrite, dbconn.dbTrans, param);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }

        /// <summary>
        /// Returns only IS_HRD and IS_PCB for one employee; the table has zero rows when no
        /// EMP_PAYITEM_MY row matches EmpNo.
        /// </summary>
        public DataTable LoadEparollMy(DbConnect dbconn, string EmpNo)
        {
            DataTable dt = new DataTable();

            string sqlread = "SELECT IS_HRD,IS_PCB FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO";
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };

            sqlread = sqlread.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(sqlread, dbconn.dbTrans, dt, param);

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

            return dt;
        }

        /// <summary>
        /// Fills two tables for one employee, every EMP_PAYITEM_MY column and selected pass, permit
        /// and levy columns from EMPLOYEE, and returns them in one DataSet; either table may be
        /// empty.
        /// </summary>
        public DataSet LoadAllByEmpNo(DbConnect dbconn, string EmpNo)
        {
            DataTable dt = new DataTable(tablename);
            DataTable dtEmp = new DataTable("EMPLOYEE");
            DataSet ds = new DataSet();
            string sqlread = "SELECT * FROM EMP_PAYITEM_MY WHERE EMP_NO=@EMP_NO";
            string sqlEmp = @"SELECT EMP_PASS_AC_NO,WP_TYPE,EP_TYPE,RENEWAL,FWL_TO_PR_DATE,PR_APPROVE_DATE, 
 NTL_DATE,EMP_PASS_ISSUE_DATE,WORKPERMIT_DURATION,EMP_PASS_EXPIRY,EMP_PASS_CANCEL, 
 FUND_LEVY,EMPLOYER_CPF_REF FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };

            sqlread = sqlread.Replace("@", dbconn.ParamSyntax);

            try
            {
                // The first read must succeed before the EMPLOYEE read runs, because a non-blank
                // ErrMsg throws here.
                dbconn.FillTable(sqlread, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // sqlEmp has its "@" replaced with ParamSyntax, like sqlread, and it
                // is given the same param whose keys begin with ParamSyntax.
                sqlEmp = sqlEmp.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(sqlEmp, dbconn.dbTrans, dtEmp, param);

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

            // Tables are added only after both reads succeed, in a fixed order: index 0 is
            // EMP_PAYITEM_MY and index 1 is EMPLOYEE, also reachable by those names.
            ds.Tables.Add(dt);
            ds.Tables.Add(dtEmp);

            return ds;
        }

        /// <summary>
        /// Copies the employer EPF number from param into EMPLOYEE only, matching the second half
        /// of UpdateEmployerStatutory; param needs ER_EPF_ACC and EMP_NO.
        /// </summary>
        public void SaveEmployeeEmpPayItemMy(DbConnect dbconn, Dictionary<string, object> param)
        {
            //This update only EPF Employer number that exists in EMPLOYEE table
            string _sqlWrite = @"UPDATE EMPLOYEE
 SET EMPLOYER_CPF_REF = @ER_EPF_ACC  WHERE EMP_NO = @EMP_NO";


            dbconn.ExecuteNonQuery(_sqlWrite, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }

        public DataTable GetEmpChildByEmpNo(DbConnect dbconn, Dictionary<string, object> param)
        {
            // SET NOCOUNT suppresses row-count messages around the SELECT; rows come back ordered
            // by PERIOD, so the last row is the latest period.
            string _sqlRead = "SET NOCOUNT ON;\n\nSELECT * FROM EMPCHILD WHERE EMP_NO = @EMP_NO ORDER BY PERIOD;\n\nSET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            // This FillTable overload takes false instead of dbconn.dbTrans and a ref table, and
            // ErrMsg is not checked afterwards.
            dbconn.FillTable(_sqlRead, false, ref dt, param);

            return dt;
        }

        public DataTable GetEmpChildByEmpNoPeriod(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Same read as GetEmpChildByEmpNo narrowed to one period, so at most the rows for that
            // EMP_NO and PERIOD are returned.
            string _sqlRead = "SET NOCOUNT ON;\n\nSELECT * FROM EMPCHILD WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD ORDER BY PERIOD;\n\nSET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(_sqlRead, false, ref dt, param);

            return dt;
        }

        public void SaveEmpChild(DbConnect dbconn, Dictionary<string, object> param)
        {
            // One batch enforces one row per EMP_NO and PERIOD: an existing pair raises a severity
            // 11 error and inserts nothing; otherwise it inserts the row and sets DEPENDENT_CHILD
            // to the same TotalEligible.
            string _sqlWrite = "IF EXISTS(SELECT 1 FROM EMPCHILD WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD)\n" +
                "BEGIN\n" +
                "    RAISERROR('Duplicate record is not allowed.', 11, 1, 100);\n" +
                "END\n" +
                "ELSE\n" +
                "BEGIN\n" +
                "    INSERT INTO dbo.EMPCHILD\n" +
                "        (EMP_NO, [YEAR], PERIOD, ChildA100, ChildA50, ChildB100, ChildB50, ChildC100, ChildC50, ChildD100, ChildD50, ChildE100, ChildE50, TotalEligible)\n" +
                "    VALUES\n" +
                "        (@EMP_NO, @YEAR, @PERIOD, @ChildA100, @ChildA50, @ChildB100, @ChildB50, @ChildC100, @ChildC50, @ChildD100, @ChildD50, @ChildE100, @ChildE50, @TotalEligible);\n" +
                "\n" +
                "    UPDATE EMP_PAYITEM_MY SET DEPENDENT_CHILD = @TotalEligible WHERE EMP_NO = @EMP_NO;\n" +
                "END";

            // ErrMsg is not checked after this call, unlike the EMP_PAYITEM_MY writers above.
            dbconn.ExecuteNonQuery(_sqlWrite, false, param);
        }

        public void UpdateEmpChild(DbConnect dbconn, Dictionary<string, object> param)
        {
            // The second statement runs whether or not the first matched an EMPCHILD row, so
            // DEPENDENT_CHILD takes TotalEligible even when that period has no row.
            string _sqlWrite = "UPDATE dbo.EMPCHILD SET ChildA100 = @ChildA100, ChildA50 = @ChildA50, ChildB100 = @ChildB100, ChildB50 = @ChildB50, ChildC100 = @ChildC100, ChildC50 = @ChildC50, ChildD100 = @ChildD100, ChildD50 = @ChildD50, ChildE100 = @ChildE100, ChildE50 = @ChildE50, TotalEligible = @TotalEligible WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD;\n\n" +
                "UPDATE EMP_PAYITEM_MY SET DEPENDENT_CHILD = @TotalEligible WHERE EMP_NO = @EMP_NO;";

            dbconn.ExecuteNonQuery(_sqlWrite, false, param);
        }

        public void DeleteEmpChild(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Removes one period's row only; DEPENDENT_CHILD keeps its old value, and
            // UpdateDepChildToEmpPayItem can set it afterwards.
            string _sqlWrite = @"DELETE dbo.EMPCHILD WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD;";

            dbconn.ExecuteNonQuery(_sqlWrite, false, param);
        }

        public void UpdateDepChildToEmpPayItem(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Sets DEPENDENT_CHILD from TotalEligible without touching EMPCHILD; param needs
            // TotalEligible and EMP_NO.
            string _sqlWrite = @"UPDATE EMP_PAYITEM_MY SET DEPENDENT_CHILD = @TotalEligible WHERE EMP_NO = @EMP_NO;";

            dbconn.ExecuteNonQuery(_sqlWrite, false, param);
        }

        public void PopulateEmpChildFromEmpPayItemMy(DbConnect dbconn, string EmpNo)
        {
            // Seeds one EMPCHILD row from the employee's EMP_PAYITEM_MY counts: AGE_UNDER maps to
            // ChildA, AGE_OVER to ChildB, AGE_STD to ChildC, DISABLE to ChildD and DISABLE_STD to
            // ChildE, with suffix 1 going to the 100 column and suffix 2 to the 50 column. YEAR is
            // the hire year and PERIOD joins style 120's first four characters with style 101's
            // first two, so a March hire gives the four-digit year followed by 03. Unlike
            // SaveEmpChild, no existing-row check is made, and no EMP_PAYITEM_MY row means nothing
            // is inserted.
            string _sqlWrite = @"INSERT INTO EMPCHILD(EMP_NO,[YEAR],PERIOD,CHILDA100,CHILDA50,CHILDB100,CHILDB50,CHILDC100, 
 CHILDC50,CHILDD100,CHILDD50,CHILDE100,CHILDE50,REMARK,TOTALELIGIBLE) 
 SELECT EMP_NO, 
 (SELECT DATEPART(YYYY,HIRED_DATE) FROM EMPLOYEE WHERE EMP_NO = E.EMP_NO), 
 (SELECT CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101) FROM EMPLOYEE WHERE EMP_NO = E.EMP_NO), 
 E.AGE_UNDER_1,E.AGE_UNDER_2,E.AGE_OVER_1,E.AGE_OVER_2,E.AGE_STD_1,E.AGE_STD_2,E.DISABLE_1,E.DISABLE_2,E.DISABLE_STD_1,E.DISABLE_STD_2, 
 'Generate by Script',(SELECT DEPENDENT_CHILD FROM EMP_PAYITEM_MY WHERE EMP_NO = E.EMP_NO) 
 FROM EMP_PAYITEM_MY E 
 WHERE E.EMP_NO = @EMP_NO";

            // The rewrite replaces every "@" in the SQL; this text's only "@" is the EMP_NO
            // marker, which then matches the prefixed key below.
            _sqlWrite = _sqlWrite.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.ExecuteNonQuery(_sqlWrite, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

        }

        public DataTable GetEmpChildDataFromEmpPayItem(DbConnect dbconn, string EmpNo)
        {
            DataTable dt = new DataTable();
            // Returns the same values PopulateEmpChildFromEmpPayItemMy would insert, without
            // writing anything; child counts keep their EMP_PAYITEM_MY column names, while YEAR,
            // PERIOD and DEPENDENT_CHILD are aliased.
            string _sqlRead = @"SELECT EMP_NO, 
 (SELECT DATEPART(YYYY,HIRED_DATE) FROM EMPLOYEE WHERE EMP_NO = E.EMP_NO)[YEAR], 
 (SELECT CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101) FROM EMPLOYEE WHERE EMP_NO = E.EMP_NO)PERIOD, 
 E.AGE_UNDER_1,E.AGE_UNDER_2,E.AGE_OVER_1,E.AGE_OVER_2,E.AGE_STD_1,E.AGE_STD_2,E.DISABLE_1,E.DISABLE_2,E.DISABLE_STD_1,E.DISABLE_STD_2, 
 (SELECT DEPENDENT_CHILD FROM EMP_PAYITEM_MY WHERE EMP_NO = E.EMP_NO)DEPENDENT_CHILD 
 FROM EMP_PAYITEM_MY E 
 WHERE E.EMP_NO = @EMP_NO";

            _sqlRead = _sqlRead.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.FillTable(_sqlRead, dbconn.dbTrans, dt, param);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            return dt;
        }

        public void UpdateEmpChildWithTransaction(DbConnect dbconn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Identical batch to UpdateEmpChild, except the caller's bWithTrans flag is passed to
            // ExecuteNonQuery instead of false.
            string _sqlWrite = "UPDATE dbo.EMPCHILD SET ChildA100 = @ChildA100, ChildA50 = @ChildA50, ChildB100 = @ChildB100, ChildB50 = @ChildB50, ChildC100 = @ChildC100, ChildC50 = @ChildC50, ChildD100 = @ChildD100, ChildD50 = @ChildD50, ChildE100 = @ChildE100, ChildE50 = @ChildE50, TotalEligible = @TotalEligible WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD;\n\n" +
                "UPDATE EMP_PAYITEM_MY SET DEPENDENT_CHILD = @TotalEligible WHERE EMP_NO = @EMP_NO;";

            dbconn.ExecuteNonQuery(_sqlWrite, bWithTrans, param);
        }


    }
}
