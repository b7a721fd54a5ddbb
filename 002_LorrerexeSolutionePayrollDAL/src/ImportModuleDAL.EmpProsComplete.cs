/*
 * Persists and reads employee progression rows in EMP_PROS, employment rows in EMPLOYMT, EMPLOYEE
 * titles and EMPSERV period rows, with every statement run on dbconn inside dbconn.dbTrans. Each
 * method builds SQL text, assigns the class's shared param dictionary with keys prefixed by
 * dbconn.ParamSyntax, runs the statement, and raises any non-empty trimmed dbconn.ErrMsg as an
 * exception. The finally block of each method sets param back to null, so the field holds values
 * only during one call. Salary-type columns go through Query.Encrypt or Query.Decrypt, driven by
 * dbconn.IsEncrypt. DateTime fields left at default(DateTime) are bound as database NULL.
 */
namespace Lorrerex.eSolution.ePayroll.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.BO;

    public partial class ImportModuleDAL
    {
        /// <summary>
        /// Inserts one EMP_PROS row and returns the int produced by the trailing scope_identity
        /// select. The column list and the VALUES list are built in two passes that test the same
        /// flags in the same order, so each placeholder lines up with its column. Any new optional
        /// column must be added at the same position in both passes. With IS_HIDE_WAGE true and
        /// none of the optional company or application branches taken, the statement has 13 + 7 + 4
        /// + 3 = 27 columns; showing wages adds 3 + 6 to make 36.
        /// </summary>
        public int INSERT_EMPPROS_COMPLETE(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // Passed by ref to ExecuteScalar, which can write the selected identity into it; it
            // starts at 0.
            int result = 0;

            // The first 13 columns pair one-to-one with the first 13 values, where SALARY_SCALE is
            // the fourth in both lists.
            string SQL = " INSERT INTO EMP_PROS\r\n " +
                     "([EMP_NO],\r\n " +
                     "[CODE],\r\n " +
                     "[DEPARTMENT],\r\n " +
                     "[SALARY_SCALE],\r\n " +
                     "[SECTION],\r\n " +
                     "[JOBGRADE],\r\n " +
                     "[CATEGORY],\r\n " +
                     "[OCCUPATION],\r\n " +
                     "[GRADE],\r\n " +
                     "[COST_CENTRE],\r\n " +
                     "[DIVISION],\r\n " +
                     "[CLASSIFICATION_CODE],\r\n " +
                     "[COMPANYCODE],";
            if (obj.IS_HIDE_WAGE == false)
            {
                SQL = SQL +
                     "\r\n [OLD_SALARY]," +
                     "\r\n [INCREMENT_AMT]," +
                     "\r\n [NEW_SALARY],";

            }

            if (obj.CustomizeCompany == "CHEERS")
            {
                SQL = SQL + "\r\n [SUPERVISOR_CODE],";
            }

            if (obj.CustomizeCompany == "CALRILIO" || obj.CustomizeCompany =="DRAVOVEX")
            {
                SQL = SQL + "\r\n [REF_SALARY],";
            }
            SQL = SQL +
                     "\r\n [SALTYPE],\r\n " +
                     "[PERCENTAMT],\r\n " +
                     "[REASONS],\r\n " +
                     "[REMARKS],\r\n " +
                     "[IS_DELETE],\r\n " +
                     "[CREATION_DATE],\r\n " +
                     "[LASTUPDATEDATE],";
            if (obj.IS_HIDE_WAGE == false)
            {
                SQL = SQL +
                     "\r\n [NVC]," +
                    "\r\n [NVCACCUM]," +
                    "\r\n [NVCPERCENT]," +
                    "\r\n [AIPERCENT]," +
                    "\r\n [ANNUALINC]," +
                    "\r\n [NVCMAX]," ;
            }
            SQL = SQL +
                     "\r\n [PROGRESSION_DATE],\r\n " +
                     "[PAY_EFFECTIVE_DATE],\r\n " +
                     "[INCRE_REVIEW_DATE],\r\n" +
                     "[NEXT_INCR_DATE],";
            if (obj.IS_TORMENEX_APPLICATION && obj.IS_HIDE_WAGE == false)
            {
                SQL = SQL + "[EXTRA_SALARY1],\r\n" +
                    "  [EXTRA_SALARY2],\r\n" +
                    "  [EXTRA_SALARY3],\r\n" +
                    "  [EXTRA_SALARY4],\r\n" +
                    "  [EXTRA_SALARY5],\r\n" +
                    "  [EXTRA_SALARY6],\r\n" +
                    "  [EXTRA_SALARY7],\r\n" +
                    "  [EXTRA_SALARY8],\r\n" +
                    "  [EXTRA_SALARY9],\r\n" +
                    "  [EXTRA_SALARY10],\r\n" +
                    "  [EXTRA_SALARY11],\r\n" +
                    "  [EXTRA_SALARY12],";
            }
            if (obj.CustomizeCompany == "ZENNETOR")
            {
                SQL = SQL + "[CUSTOM1],[CUSTOM2],";
            }
            // This closes the column list with PAY_GROUP, TER_ID and JOBLEVEL and opens VALUES.
            // SALARY_SCALE is not a parameter: the expression from Query.Encrypt_Audit for it is
            // concatenated into the statement text.
            SQL = SQL +
                  "\r\n " +
                     "[PAY_GROUP],[TER_ID],[JOBLEVEL])\r\n" +
                     "VALUES (@EMP_NO,\r\n " +
                     "@CODE,\r\n " +
                     "@DEPARTMENT,\r\n " +
                    Query.Encrypt_Audit(obj.SALARY_SCALE, dbconn.IsEncrypt) + ",\r\n " +
                     "@SECTION,\r\n " +
                     "@JOBGRADE,\r\n " +
                     "@CATEGORY,\r\n " +
                     "@OCCUPATION,\r\n " +
                     "@GRADE,\r\n " +
                     "@COST_CENTRE,\r\n " +
                     "@DIVISION,\r\n " +
                     "@CLASSIFICATION_CODE,\r\n " +
                     "@COMPANYCODE,";
            if (obj.IS_HIDE_WAGE == false)
            {
                SQL = SQL + "\r\n" + Query.Encrypt(obj.OLD_SALARY.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                 Query.Encrypt(obj.INCREMENT_AMT.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                  Query.Encrypt(obj.NEW_SALARY.ToString(), dbconn.IsEncrypt) + ",";

            }
            if (obj.CustomizeCompany == "CHEERS")
            {
                SQL = SQL + "\r\n @SUPERVISOR_CODE,";
            }
            if (obj.CustomizeCompany == "CALRILIO" || obj.CustomizeCompany == "DRAVOVEX")
            {
                SQL = SQL + "\r\n @REF_SALARY,";
            }
            SQL = SQL +
                     "\r\n @SALTYPE,\r\n " +
                     "@PERCENTAMT,\r\n " +
                     "@REASONS,\r\n " +
                     "@REMARKS,\r\n " +
                     "@IS_DELETE,\r\n " +
                     "@CREATION_DATE,\r\n " +
                     "@LASTUPDATEDATE,";
            if (obj.IS_HIDE_WAGE == false)
            {
                SQL = SQL + "\r\n" + Query.Encrypt(obj.NVC.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.NVCACCUM.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.NVCPERCENT.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.AIPERCENT.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.ANNUALINC.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.NVCMAX.ToString(), dbconn.IsEncrypt) + ",";
            }
            SQL = SQL +
                 "\r\n @PROGRESSION_DATE,\r\n " +
                     "@PAY_EFFECTIVE_DATE,\r\n " +
                     "@INCRE_REVIEW_DATE,\r\n" +
                     "@NEXT_INCR_DATE,";
            if (obj.IS_TORMENEX_APPLICATION && obj.IS_HIDE_WAGE == false)
            {
                SQL = SQL + "\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY1.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY2.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY3.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY4.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY5.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY6.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY7.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY8.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY9.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY10.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY11.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                Query.Encrypt(obj.EXTRA_SALARY12.ToString(), dbconn.IsEncrypt) + ",";
            }
            if (obj.CustomizeCompany == "ZENNETOR")
            {
                SQL = SQL + "@CUSTOM1,@CUSTOM2,";
            }
            // PAY_GROUP, TER_ID and JOBLEVEL close the VALUES list. Like the column list, this is
            // the last segment that every variant of the statement shares.
            SQL = SQL +
                  "\r\n @PAY_GROUP,@TER_ID,@JOBLEVEL)";
            // The replacement runs over the finished text, including the expressions returned by
            // Query.Encrypt and Query.Encrypt_Audit. Every '@' anywhere in the statement becomes
            // dbconn.ParamSyntax, which is the same prefix used for the dictionary keys.
            SQL = SQL.Replace("@", dbconn.ParamSyntax);

            // This is appended after the replacement, so it is not rewritten. scope_identity
            // returns the identity value generated by the INSERT in the same batch and scope, cast
            // to int for the ExecuteScalar result.
            SQL = SQL + "\r\nSELECT CAST(scope_identity() AS int)";

            // The keys carry the dbconn.ParamSyntax prefix so they match the rewritten
            // placeholders. IS_DELETE is always bound as the string "0", whatever obj holds.
            // Entries for optional columns are present whether or not their placeholders were
            // emitted.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO},
                {dbconn.ParamSyntax + "CODE" , obj.CODE},
               {dbconn.ParamSyntax + "DEPARTMENT" , obj.DEPARTMENT},
                {dbconn.ParamSyntax + "SECTION" , obj.SECTION},
                {dbconn.ParamSyntax + "JOBGRADE" , obj.JOBGRADE},
                {dbconn.ParamSyntax + "CATEGORY" , obj.CATEGORY},
                {dbconn.ParamSyntax + "OCCUPATION" , obj.OCCUPATION},
                {dbconn.ParamSyntax + "GRADE" , obj.GRADE},
                {dbconn.ParamSyntax + "COST_CENTRE" , obj.COSTCENTRE},
                {dbconn.ParamSyntax + "DIVISION" , obj.DIVISION},
                {dbconn.ParamSyntax + "CLASSIFICATION_CODE" , obj.CLASSIFICATION_CODE},
                {dbconn.ParamSyntax + "COMPANYCODE" , obj.COMPANYCODE},
                {dbconn.ParamSyntax + "SALTYPE" , obj.SALTYPE},
                {dbconn.ParamSyntax + "PERCENTAMT" , obj.PERCENTAMT},
                {dbconn.ParamSyntax + "REASONS" , obj.REASONS},
                {dbconn.ParamSyntax + "REMARKS" , obj.REMARKS},
                {dbconn.ParamSyntax + "IS_DELETE" , "0"},
                {dbconn.ParamSyntax + "CREATION_DATE" , obj.CREATION_DATE},
                {dbconn.ParamSyntax + "LASTUPDATEDATE" , obj.LASTUPDATEDATE},
                {dbconn.ParamSyntax + "PAY_GROUP" , obj.PAY_GROUP},
                {dbconn.ParamSyntax + "TER_ID" , obj.TER_ID},
                {dbconn.ParamSyntax + "SUPERVISOR_CODE" , obj.SUPERVISOR_CODE},
                {dbconn.ParamSyntax + "REF_SALARY" , obj.RefSalary},
                {dbconn.ParamSyntax + "CUSTOM1" , obj.CUSTOM1},
                {dbconn.ParamSyntax + "CUSTOM2" , obj.CUSTOM2},
                {dbconn.ParamSyntax + "JOBLEVEL" , obj.JOBLEVEL }
            };

            // default(DateTime) is 0001-01-01 00:00:00. A date never set on obj is bound as
            // DBNull.Value, so the column stores NULL rather than that year-one value. The same
            // rule applies to the three dates that follow.
            if (obj.PROGRESSION_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", obj.PROGRESSION_DATE);
            }

            if (obj.PAY_EFFECTIVE_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.PAY_EFFECTIVE_DATE);
            }

            if (obj.INCRE_REVIEW_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", obj.INCRE_REVIEW_DATE);
            }

            if (obj.NEXT_INCR_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", obj.NEXT_INCR_DATE);
            }

            // ExecuteScalar reports failure through dbconn.ErrMsg, which is checked right after
            // the call. Any exception, including the one built from ErrMsg, propagates to the
            // caller.
            try
            {
                dbconn.ExecuteScalar(SQL, dbconn.dbTrans, ref result, param);
                // ErrMsg is trimmed before the test, so a value made only of whitespace counts as
                // no error.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing the shared field here runs on both success and failure, so the next
                // method starts from its own fresh dictionary.
                this.param = null;
            }
            return result;
        }

        /// <summary>
        /// Returns at most one EMP_PROS row for obj.EMP_NO, with every encrypted column passed
        /// through Query.Decrypt and aliased back to its column name. The table is empty when the
        /// employee has no rows. All wage and EXTRA_SALARY columns are read whatever
        /// obj.IS_HIDE_WAGE holds.
        /// </summary>
        public DataTable LOAD_TOP_EMP_PROS_BY_EMP_NO(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            String strSQL = "";
            DataTable dt = new DataTable();

            // ORDER BY PAY_EFFECTIVE_DATE DESC then CAREERID DESC picks the latest effective row,
            // and for equal dates the row with the highest CAREERID. In SQL Server, NULL sorts
            // lowest, so a row inserted with a NULL PAY_EFFECTIVE_DATE is returned only if no
            // dated row exists.
            strSQL = "SELECT TOP 1 CODE,DEPARTMENT," + Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + " SALARY_SCALE," +
                "SECTION,JOBGRADE,CATEGORY,OCCUPATION,GRADE,COST_CENTRE,DIVISION,CLASSIFICATION_CODE,COMPANYCODE,INCRE_REVIEW_DATE," +
                "NEXT_INCR_DATE," +
                Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY," +
                Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT,SALTYPE,PERCENTAMT,IS_DELETE,PAY_GROUP," +
                Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC," +
                Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM," +
                Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," +
                Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT," +
                Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC," +
                Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX," +
                //TORMENEX
                Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + " EXTRA_SALARY1," +
                 Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + " EXTRA_SALARY2," +
                  Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + " EXTRA_SALARY3," +
                   Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + " EXTRA_SALARY4," +
                    Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + " EXTRA_SALARY5," +
                     Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + " EXTRA_SALARY6," +
                      Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + " EXTRA_SALARY7," +
                       Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + " EXTRA_SALARY8," +
                        Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + " EXTRA_SALARY9," +
                         Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + " EXTRA_SALARY10," +
                          Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + " EXTRA_SALARY11," +
                           Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + " EXTRA_SALARY12," +

                Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + " GROSS_PAY, JOBLEVEL " +
                " FROM  EMP_PROS " +
                " WHERE EMP_NO = @EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            // This rewrites only the @EMP_NO placeholder, because the decrypt expressions are
            // spliced column expressions, not parameters.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);



            // EMP_NO is the only bound value; every other part of the query is literal text.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}
            };

            try
            {
                // FillTable loads the result into dt. The ErrMsg check that follows is the only
                // error signal examined.
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns at most one EMPLOYMT row for obj.EMP_NO, chosen as the greatest EFFECTIVE_DATE
        /// and then the greatest ID. It follows the same fill, error check and cleanup sequence as
        /// LOAD_TOP_EMP_PROS_BY_EMP_NO, and gives an empty table when no row matches.
        /// </summary>
        public DataTable LOAD_TOP_EMPLOYMENT_BY_EMP_NO(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            String strSQL = "";
            DataTable dt = new DataTable();

            // None of these columns pass through Query.Decrypt, so values come back exactly as
            // stored.
            strSQL = "SELECT TOP 1 EMPLOYMENT_STATUS,SUBTOCCP,JOBLEVEL,SERVICE_GRADE,CURR_CODE,\r\n" +
                " UNIT,NSS_STATUS,RESTRAINT,TENURE_SERV,SHIFT_WORKER,FESTIVAL_ADVANCE,\r\n" +
                " IC_CHECK_NO,FCURR_CODE,DEMERIT_INDICATOR,REAPPOINT_DATE,REEMPLOY_DATE,EXPIRY_DATE, EFFECTIVE_DATE\r\n" +
                " FROM EMPLOYMT WHERE EMP_NO = @EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);



            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}
            };

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
            return dt;
        }

        /// <summary>
        /// The WHERE clause filters only on EMP_NO. Every EMPLOYMT row of the employee gets the new
        /// SHIFT_WORKER value, not only the latest one returned by LOAD_TOP_EMPLOYMENT_BY_EMP_NO.
        /// </summary>
        public void UpdateShiftWorker(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMPLOYMT\r\n " +
                        "  SET [SHIFT_WORKER] = @SHIFT_WORKER\r\n " +
                        "   WHERE  [EMP_NO] = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() 
                    {
                        {dbconn.ParamSyntax + "SHIFT_WORKER", obj.SHIFT_WORKER },
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// Like UpdateShiftWorker, this sets SERVICE_GRADE on all EMPLOYMT rows for obj.EMP_NO in
        /// one statement.
        /// </summary>
        public void UpdateServiceGrade(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMPLOYMT\r\n " +
                        "  SET [SERVICE_GRADE] = @SERVICE_GRADE\r\n " +
                        "   WHERE  [EMP_NO] = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() 
                    {
                        {dbconn.ParamSyntax + "SERVICE_GRADE", obj.SERVICE_GRADE },
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// This takes the employee number as a plain string, not an object. It derives SEX_TITLE
        /// from the SEX already stored on the EMPLOYEE row, so SEX must be saved before this method
        /// is called.
        /// </summary>
        public void UpdateSexTitleBasedOnSex(string EMP_NO, DbConnect dbconn)
        {
            // The CASE has no ELSE branch. SEX 'M' gives 'MR' and 'F' gives 'MS', while any other
            // value, including NULL or lowercase 'm', sets SEX_TITLE to NULL.
            string strSQL = "UPDATE EMPLOYEE SET SEX_TITLE = CASE\r\n" +
                                "        WHEN SEX = 'M' THEN 'MR'\r\n" +
                                "        WHEN SEX = 'F' THEN 'MS'\r\n" +
                                "        END WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() 
                    {
                        {dbconn.ParamSyntax + "EMP_NO", EMP_NO }
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// This changes EFFECTIVE_DATE only on the employee's EMPLOYMT rows whose EMPLOYMENT_STATUS
        /// is exactly 'AC'. If no row has that status, nothing changes. The code checks only
        /// ErrMsg, not a row count.
        /// </summary>
        public void UPDATE_EFFECTIVE_DATE(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMPLOYMT\r\n " +
                        "  SET [EFFECTIVE_DATE] = @EFFECTIVE_DATE\r\n " +
                        "   WHERE  [EMP_NO] = @EMP_NO AND EMPLOYMENT_STATUS = 'AC'";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() 
                    {
                        {dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.EFFECTIVE_DATE },
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
                    };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// This rewrites PROGRESSION_DATE, PAY_EFFECTIVE_DATE, LASTUPDATEDATE and TER_ID on every
        /// EMP_PROS row that matches both EMP_NO and CODE. If several rows share that pair, all of
        /// them are changed.
        /// </summary>
        public void UPDATE_TERMINATE_EMP_PROS(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMP_PROS\r\n" +
                            " SET PROGRESSION_DATE=@PROGRESSION_DATE,\r\n" +
                            "     PAY_EFFECTIVE_DATE = @PAY_EFFECTIVE_DATE,\r\n" +
                            "     LASTUPDATEDATE = @LASTUPDATEDATE \r\n" +
                            "     ,TER_ID = @TER_ID \r\n" +
                            " WHERE EMP_NO=@EMP_NO AND CODE=@CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "LASTUPDATEDATE" , obj.LASTUPDATEDATE},
                {dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO},
                {dbconn.ParamSyntax + "TER_ID" , obj.TER_ID},
                {dbconn.ParamSyntax + "CODE" , obj.CODE}
            };

            // As in the insert, an unset date is stored as NULL. A NULL PAY_EFFECTIVE_DATE moves
            // the row to the bottom of the ordering in LOAD_TOP_EMP_PROS_BY_EMP_NO.
            if (obj.PROGRESSION_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", obj.PROGRESSION_DATE);
            }

            if (obj.PAY_EFFECTIVE_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.PAY_EFFECTIVE_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// This updates CODE, EMP_STATUS and RESIGN_CREATION_DATE on the employee's EMPSERV rows
        /// from obj.PERIOD onward. The parameter is named RESIGN_DATE but writes the
        /// RESIGN_CREATION_DATE column.
        /// </summary>
        public void UPDATE_RESIGN_CREATE_EMPSERV(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // The >= comparison includes the given period itself, whereas
            // DELETE_EMPSERV_NEXT_BY_EMP_NO_AND_PERIOD uses a strict > that leaves it out.
            string strSQL = "UPDATE EMPSERV SET CODE=@CODE, EMP_STATUS=@EMP_STATUS, RESIGN_CREATION_DATE=@RESIGN_DATE \r\n" +
                            " WHERE PERIOD >= @PERIOD AND EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CODE" , obj.CODE},
                {dbconn.ParamSyntax + "EMP_STATUS" , obj.EMPSTATUS},
                {dbconn.ParamSyntax + "PERIOD" , obj.PERIOD},
                {dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}
            };

            // A default RESIGN_CREATION_DATE clears the column to NULL on every matched row
            // instead of leaving the old value in place.
            if (obj.RESIGN_CREATION_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "RESIGN_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RESIGN_DATE", obj.RESIGN_CREATION_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// This targets exactly the EMP_PROS row identified by obj.CAREERID, unlike
        /// UPDATE_TERMINATE_EMP_PROS, which matches on EMP_NO and CODE. Salary columns are not
        /// touched, so no encryption is involved.
        /// </summary>
        public void UPDATE_EMPPROS_FROM_ELEAVE(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMP_PROS\r\n" +
                            " SET CODE=@CODE,PROGRESSION_DATE=@PROGRESSION_DATE,PAY_EFFECTIVE_DATE=@PAY_EFFECTIVE_DATE,\r\n" +
                            " COMPANYCODE=@COMPANYCODE,DIVISION=@DIVISION,DEPARTMENT=@DEPARTMENT,COST_CENTRE=@COST_CENTRE,\r\n" +
                            " SECTION=@SECTION,CATEGORY=@CATEGORY,LASTUPDATEDATE=@LASTUPDATEDATE,JOBLEVEL=@JOBLEVEL WHERE CAREERID = @CAREERID";

            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CODE" , obj.CODE},
                {dbconn.ParamSyntax + "COMPANYCODE" , obj.COMPANYCODE},
                {dbconn.ParamSyntax + "DIVISION" , obj.DIVISION},
                {dbconn.ParamSyntax + "DEPARTMENT" , obj.DEPARTMENT},
                {dbconn.ParamSyntax + "COST_CENTRE" , obj.COSTCENTRE},
                {dbconn.ParamSyntax + "SECTION" , obj.SECTION},
                {dbconn.ParamSyntax + "CATEGORY" , obj.CATEGORY},
                {dbconn.ParamSyntax + "CAREERID" , obj.CAREERID},
                {dbconn.ParamSyntax + "LASTUPDATEDATE" , obj.LASTUPDATEDATE},
                {dbconn.ParamSyntax + "JOBLEVEL" , obj.JOBLEVEL}
            };

            if (obj.PROGRESSION_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", obj.PROGRESSION_DATE);
            }

            if (obj.PAY_EFFECTIVE_DATE == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.PAY_EFFECTIVE_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// This removes the employee's EMPSERV rows for periods strictly after obj.PERIOD and keeps
        /// the row for obj.PERIOD itself.
        /// </summary>
        public void DELETE_EMPSERV_NEXT_BY_EMP_NO_AND_PERIOD(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            // The parameter dictionary below binds EMP_NO and PERIOD under ParamSyntax-prefixed
            // keys.
            string SQL = "DELETE FROM EMPSERV WHERE PERIOD > @PERIOD AND EMP_NO = @EMP_NO";

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO},
                {dbconn.ParamSyntax + "PERIOD" , obj.PERIOD}
            };

            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }

        /// <summary>
        /// This deletes the employee's EMPSERV rows from PERIOD1 through PERIOD2. BETWEEN includes
        /// both ends, so equal bounds remove exactly that one period. A PERIOD1 greater than
        /// PERIOD2 matches no rows.
        /// </summary>
        public void DELETE_EMPSERV_BY_PERIOD_RANGE(string PERIOD1, string PERIOD2, string EMPCODE, DbConnect dbconn)
        {
            // The employee is matched through the EMPCODE parameter against the EMP_NO column.
            string SQL = "DELETE EMPSERV WHERE PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND EMP_NO = @EMPCODE";

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "EMPCODE" , EMPCODE},
                {dbconn.ParamSyntax + "PERIOD1" , PERIOD1},
                {dbconn.ParamSyntax + "PERIOD2" , PERIOD2}
            };

            try
            {
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.param = null;
            }
        }



    }
}
