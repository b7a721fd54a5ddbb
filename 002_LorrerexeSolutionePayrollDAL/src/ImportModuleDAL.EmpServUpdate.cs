/*
 * Writes and reads the records behind employee career moves. Three UPDATE variants and one INSERT
 * write a row of the EMPSERV table from an EMPPROS_OBJ, another update recomputes length of
 * service for one employee and period, and the remaining methods load statutory and company
 * default settings, update EMPLOYEE employment fields and look up a code. Every method writes its
 * SQL with '@' placeholders, rewrites each '@' to dbconn.ParamSyntax, and keys its parameter
 * dictionary with that same prefix so the names match. GET_FIELD_BY_CODE picks an extra
 * creation-date column from the move's code, and the EMPSERV writers splice that column in through
 * a {mycolumn} token. All calls run on dbconn.dbTrans and turn a non-blank dbconn.ErrMsg into an
 * exception, and the class-level param dictionary is shared by most methods and reset to null as
 * each one finishes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class ImportModuleDAL
    {
        /// <summary>
        /// Update Employee Job and Payment Basis by career record ID.</summary>
        /// <param name="obj">EMPPROS_OBJ object</param>
        /// <returns>void</returns>
        
        public void UPDATE_EMPSERV_BYID(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // Chooses which creation-date column, if any, this row also sets. For example, CODE
            // "RESIGNED" gives RESIGN_CREATION_DATE, while a code outside GET_FIELD_BY_CODE's
            // lists gives an empty string and no extra column.
            string strCol = "";
            strCol = GET_FIELD_BY_CODE(obj.CODE);
            // The three salary columns are not parameters: the text Query.Encrypt returns for each
            // amount, shaped by dbconn.IsEncrypt, is placed directly in the SET list. The OLD_*
            // columns take the same parameters as the current ones, so after this update each OLD_
            // value equals its current counterpart. EMPLOYMENT_TYPE is set only when
            // obj.EmploymentType is non-empty, so a blank value leaves the stored one as it was.
            // {mycolumn} sits just before AGE so that whatever replaces it, trailing comma
            // included, keeps the list valid.
            string strSql = " UPDATE EMPSERV\r\n" +
                            " SET CODE=@Code,\r\n" +
                            " EMP_STATUS=@EmpStatus,\r\n" +
                            " [OLD_SALARY] = "+ Query.Encrypt(obj.OLD_SALARY.ToString(),dbconn.IsEncrypt) + ",\r\n" +
                            " [INCREMENT_SALARY] = "+ Query.Encrypt(obj.INCREMENT_AMT.ToString(),dbconn.IsEncrypt) + ",\r\n" +
                            " [NEW_SALARY] = "+ Query.Encrypt(obj.NEW_SALARY.ToString(),dbconn.IsEncrypt) + ",\r\n" +
                            " EFFECTIVE_DATE=@EffectiveDate,\r\n" +
                            " PAYMENT_DATE=@PaymentDate,\r\n" +
                            " COST_CENTRE=@CostCentre,\r\n" +
                            " CATEGORY=@Category,\r\n" +
                            " COMPANY=@Company,\r\n" +
                            " DEPARTMENT=@Department,\r\n" +
                            " OCCUPATION=@Occupation,\r\n" +
                            " SECTION=@Section,\r\n" +
                            " DIVISION=@Division,\r\n" +
                            " GRADE=@Grade,\r\n" +
                            " JOBLEVEL=@JOBLEVEL,\r\n" +
                            " JOB_GRADE=@JobGrade,\r\n" +
                            " GROSS_WAGE=@GrossWage,\r\n" +
                            " OLD_DIVISION=@Division,\r\n" +
                            " OLD_CATEGORY=@Category,\r\n" +
                            " OLD_DEPARTMENT=@Department,\r\n" +
                            " OLD_COMPANY=@Company,\r\n" +
                            " OLD_SECTION=@Section,\r\n" +
                            " OLD_COST_CENTRE=@CostCentre,\r\n" +
                            " OLD_OCCUPATION=@Occupation,\r\n" +
                            " OLD_GRADE=@Grade,\r\n" +
                            " OLD_JOBGRADE=@JobGrade," + 
           (!string.IsNullOrEmpty(obj.EmploymentType) ? "\r\n EMPLOYMENT_TYPE=@EMPLOYMENT_TYPE,":"")
                            +"\r\n {mycolumn}\r\n"+
                            " AGE=@Age\r\n" +
                            " WHERE ID=@ID";

            // The row is found by obj.CAREERID alone, and the statement never references the EmpNo
            // and sPeriod entries added here. EMPLOYMENT_TYPE is always added, even when the SQL
            // above leaves that column out.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ID", obj.CAREERID },
                { dbconn.ParamSyntax + "EmpNo", obj.EMP_NO },
                { dbconn.ParamSyntax + "sPeriod", obj.PERIOD},
                { dbconn.ParamSyntax + "Code", obj.CODE },
                { dbconn.ParamSyntax + "EmpStatus", obj.EMPSTATUS },
                { dbconn.ParamSyntax + "CostCentre", obj.COSTCENTRE },
                { dbconn.ParamSyntax + "Category", obj.CATEGORY },
                { dbconn.ParamSyntax + "Company", obj.COMPANY },
                { dbconn.ParamSyntax + "Department", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "Occupation", obj.OCCUPATION },
                { dbconn.ParamSyntax + "Section", obj.SECTION },
                { dbconn.ParamSyntax + "Division", obj.DIVISION },
                { dbconn.ParamSyntax + "Grade", obj.GRADE },
                { dbconn.ParamSyntax + "JOBLEVEL", obj.JOBLEVEL },
                { dbconn.ParamSyntax + "JobGrade", obj.JOBGRADE },
                { dbconn.ParamSyntax + "GrossWage", obj.GROSSWAGE},
                { dbconn.ParamSyntax + "Age", obj.AGE},
                { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", obj.EmploymentType }
            };

            // With a column such as REJOIN_CREATION_DATE, the token becomes
            // "REJOIN_CREATION_DATE=@REJOIN_CREATION_DATE," and obj.CREATION_DATE is bound to it.
            // Otherwise the token is removed and the SET list runs straight on to AGE.
            if (strCol != string.Empty)
            {
                param.Add(dbconn.ParamSyntax + strCol, obj.CREATION_DATE);
                strSql = strSql.Replace("{mycolumn}", strCol + "=@" + strCol + ",");
            }
            else
            {
                strSql = strSql.Replace("{mycolumn}", "");
            }

            // DateTime.MinValue stands for "no date" and is stored as NULL, while any other value
            // is written as given. The payment date below follows the same rule.
            if (obj.PROGRESSION_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EffectiveDate", obj.PROGRESSION_DATE);

            if (obj.PAY_EFFECTIVE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PaymentDate", obj.PAY_EFFECTIVE_DATE);

            // Runs after {mycolumn} is filled, so the placeholder inserted there is also converted
            // to the provider's prefix and matches the dictionary keys built with
            // dbconn.ParamSyntax.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            try
            {
                // ExecuteNonQuery reports failure through dbconn.ErrMsg rather than by throwing,
                // so the check that follows turns a non-blank message into an exception for the
                // caller.
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // Clears the shared dictionary whether or not the update succeeded, so the next
                // method builds its own from scratch.
                param = null;
            }
        }

        /// <summary>
        /// Has the same shape as UPDATE_EMPSERV_BYID, but the row is matched by EMP_NO and PERIOD,
        /// so every EMPSERV row for that employee and period is updated. The OLD_* columns take the
        /// obj.OLD_* values instead of repeating the current ones.
        /// </summary>
        public void UPDATE_EMPSERV(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            string strCol = "";
            strCol = GET_FIELD_BY_CODE(obj.CODE);
            // OLD_PROGRESSION is set here and by no other EMPSERV writer in this class. The
            // statement ends with a semicolon after the WHERE clause.
            string strSql = " UPDATE EMPSERV\r\n" +
                            " SET CODE=@Code,\r\n" +
                            " EMP_STATUS=@EmpStatus,\r\n" +
                            " [OLD_SALARY] = " + Query.Encrypt(obj.OLD_SALARY.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                            " [INCREMENT_SALARY] = " + Query.Encrypt(obj.INCREMENT_AMT.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                            " [NEW_SALARY] = " + Query.Encrypt(obj.NEW_SALARY.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                            " EFFECTIVE_DATE=@EffectiveDate,\r\n" +
                            " PAYMENT_DATE=@PaymentDate,\r\n" +
                            " COST_CENTRE=@CostCentre,\r\n" +
                            " CATEGORY=@Category,\r\n" +
                            " COMPANY=@Company,\r\n" +
                            " DEPARTMENT=@Department,\r\n" +
                            " OCCUPATION=@Occupation,\r\n" +
                            " SECTION=@Section,\r\n" +
                            " DIVISION=@Division,\r\n" +
                            " GRADE=@Grade,\r\n" +
                            " JOBLEVEL=@JOBLEVEL,\r\n" +
                            " JOB_GRADE=@JobGrade,\r\n" +
                            " GROSS_WAGE=@GrossWage,\r\n" +
                            " OLD_DIVISION=@OldDivision,\r\n" +
                            " OLD_CATEGORY=@OldCategory,\r\n" +
                            " OLD_DEPARTMENT=@OldDepartment,\r\n" +
                            " OLD_COMPANY=@OldCompany,\r\n" +
                            " OLD_SECTION=@OldSection,\r\n" +
                            " OLD_COST_CENTRE=@OldCostCentre,\r\n" +
                            " OLD_OCCUPATION=@OldOccupation,\r\n" +
                            " OLD_GRADE=@OldGrade,\r\n" +
                            " OLD_JOBGRADE=@OldJobGrade,\r\n" +
                            " OLD_PROGRESSION=@OldProgression, " + 
           (!string.IsNullOrEmpty(obj.EmploymentType) ? "\r\n EMPLOYMENT_TYPE=@EMPLOYMENT_TYPE,":"")
                            + "\r\n {mycolumn}\r\n" +
                            " AGE=@Age\r\n" +
                            " WHERE EMP_NO=@EmpNo AND PERIOD=@sPeriod;";

            // Each OLD_ parameter is bound to its own obj.OLD_ property. The values written are
            // therefore whatever those properties hold at call time, and they must be filled
            // before the call if the earlier placement is to be recorded.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", obj.EMP_NO },
                { dbconn.ParamSyntax + "sPeriod", obj.PERIOD},
                { dbconn.ParamSyntax + "Code", obj.CODE },
                { dbconn.ParamSyntax + "EmpStatus", obj.EMPSTATUS },
                { dbconn.ParamSyntax + "CostCentre", obj.COSTCENTRE },
                { dbconn.ParamSyntax + "Category", obj.CATEGORY },
                { dbconn.ParamSyntax + "Company", obj.COMPANY },
                { dbconn.ParamSyntax + "Department", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "Occupation", obj.OCCUPATION },
                { dbconn.ParamSyntax + "Section", obj.SECTION },
                { dbconn.ParamSyntax + "Division", obj.DIVISION },
                { dbconn.ParamSyntax + "Grade", obj.GRADE },
                { dbconn.ParamSyntax + "JOBLEVEL", obj.JOBLEVEL },
                { dbconn.ParamSyntax + "JobGrade", obj.JOBGRADE },
                { dbconn.ParamSyntax + "GrossWage", obj.GROSSWAGE},
                { dbconn.ParamSyntax + "Age", obj.AGE},
                { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", obj.EmploymentType },
                { dbconn.ParamSyntax + "OldDepartment", obj.OLD_DEPARTMENT },
                { dbconn.ParamSyntax + "OldDivision", obj.OLD_DIVISION },
                { dbconn.ParamSyntax + "OldCategory", obj.OLD_CATEGORY },
                { dbconn.ParamSyntax + "OldCompany", obj.OLD_COMPANY },
                { dbconn.ParamSyntax + "OldSection", obj.OLD_SECTION },
                { dbconn.ParamSyntax + "OldCostCentre", obj.OLD_COST_CENTRE },
                { dbconn.ParamSyntax + "OldOccupation", obj.OLD_OCCUPATION },
                { dbconn.ParamSyntax + "OldGrade", obj.OLD_GRADE },
                { dbconn.ParamSyntax + "OldJobGrade", obj.OLD_JOBGRADE },
                { dbconn.ParamSyntax + "OldProgression", obj.OLD_PROGRESSION }
            };

            // For a code like "FJOIN", the token becomes
            // "NEWHIRE_CREATION_DATE=@NEWHIRE_CREATION_DATE," and obj.CREATION_DATE fills it.
            // Codes without a column simply drop the token.
            if (strCol != string.Empty)
            {
                param.Add(dbconn.ParamSyntax + strCol, obj.CREATION_DATE);
                strSql = strSql.Replace("{mycolumn}", strCol + "=@" + strCol + ",");
            }
            else
            {
                strSql = strSql.Replace("{mycolumn}", "");
            }
            

            // Applies the same MinValue-to-NULL rule as the other writers to both the effective
            // and the payment date.
            if (obj.PROGRESSION_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EffectiveDate", obj.PROGRESSION_DATE);

            if (obj.PAY_EFFECTIVE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PaymentDate", obj.PAY_EFFECTIVE_DATE);

            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {

                throw err;
            }
            finally
            {
                param = null;
            }
        }


        
        /// <summary>
        /// Matches rows by EMP_NO and PERIOD like UPDATE_EMPSERV, but sets only the current job,
        /// pay, date and age columns. No OLD_* column is in its SET list, so values recorded there
        /// earlier are kept.
        /// </summary>
        public void UPDATE_NEW_EMPSERV(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            string strCol = "";
            strCol = GET_FIELD_BY_CODE(obj.CODE);
            string strSql = " UPDATE EMPSERV\r\n" +
                            " SET CODE=@Code,\r\n" +
                            " EMP_STATUS=@EmpStatus,\r\n" +
                            " [OLD_SALARY] = " + Query.Encrypt(obj.OLD_SALARY.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                            " [INCREMENT_SALARY] = " + Query.Encrypt(obj.INCREMENT_AMT.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                            " [NEW_SALARY] = " + Query.Encrypt(obj.NEW_SALARY.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                            " EFFECTIVE_DATE=@EffectiveDate,\r\n" +
                            " PAYMENT_DATE=@PaymentDate,\r\n" +
                            " COST_CENTRE=@CostCentre,\r\n" +
                            " CATEGORY=@Category,\r\n" +
                            " COMPANY=@Company,\r\n" +
                            " DEPARTMENT=@Department,\r\n" +
                            " OCCUPATION=@Occupation,\r\n" +
                            " SECTION=@Section,\r\n" +
                            " DIVISION=@Division,\r\n" +
                            " GRADE=@Grade,\r\n" +
                            " JOBLEVEL=@JOBLEVEL,\r\n" +
                            " JOB_GRADE=@JobGrade," +
           (!string.IsNullOrEmpty(obj.EmploymentType) ? "\r\n EMPLOYMENT_TYPE=@EMPLOYMENT_TYPE," : "")
                            + "\r\n {mycolumn}\r\n" +
                            " AGE=@Age\r\n" +
                            " WHERE EMP_NO=@EmpNo AND PERIOD=@sPeriod;";

            // The dictionary carries no OLD_ entries because the statement above sets none.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", obj.EMP_NO },
                { dbconn.ParamSyntax + "sPeriod", obj.PERIOD},
                { dbconn.ParamSyntax + "Code", obj.CODE },
                { dbconn.ParamSyntax + "EmpStatus", obj.EMPSTATUS },
                { dbconn.ParamSyntax + "CostCentre", obj.COSTCENTRE },
                { dbconn.ParamSyntax + "Category", obj.CATEGORY },
                { dbconn.ParamSyntax + "Company", obj.COMPANY },
                { dbconn.ParamSyntax + "Department", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "Occupation", obj.OCCUPATION },
                { dbconn.ParamSyntax + "Section", obj.SECTION },
                { dbconn.ParamSyntax + "Division", obj.DIVISION },
                { dbconn.ParamSyntax + "Grade", obj.GRADE },
                { dbconn.ParamSyntax + "JOBLEVEL", obj.JOBLEVEL },
                { dbconn.ParamSyntax + "JobGrade", obj.JOBGRADE },
                { dbconn.ParamSyntax + "GrossWage", obj.GROSSWAGE},
                { dbconn.ParamSyntax + "Age", obj.AGE},
                { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", obj.EmploymentType }
            };

            // Adds the code's creation-date column, when there is one, just before AGE in the SET
            // list.
            if (strCol != string.Empty)
            {
                param.Add(dbconn.ParamSyntax + strCol, obj.CREATION_DATE);
                strSql = strSql.Replace("{mycolumn}", strCol + "=@" + strCol + ",");
            }
            else
            {
                strSql = strSql.Replace("{mycolumn}", "");
            }


            if (obj.PROGRESSION_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EffectiveDate", obj.PROGRESSION_DATE);

            if (obj.PAY_EFFECTIVE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PaymentDate", obj.PAY_EFFECTIVE_DATE);

            // As in the other update variants, the prefix conversion comes after the token is
            // filled.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Maps a movement code to the EMPSERV column that records its creation date. Matching is
        /// exact and case-sensitive: "REJOIN", "REHIRED" and "REHIRE" give REJOIN_CREATION_DATE;
        /// "FSTART" and "FJOIN" give NEWHIRE_CREATION_DATE; "RESIGNED", "TERMINATED", "PURGE" and
        /// "RESIGN" give RESIGN_CREATION_DATE. Anything else gives an empty string, which callers
        /// read as "no extra column". That includes a lower-case "rehire" and a null code.
        /// </summary>
        private string GET_FIELD_BY_CODE(string code)
        {
            string outFieldName = "";

            if (code == "REJOIN" ||
                code == "REHIRED" ||
                code == "REHIRE")
            {
                outFieldName = "REJOIN_CREATION_DATE";
            }
            else if (code == "FSTART" ||
                    code == "FJOIN")
            {
                outFieldName = "NEWHIRE_CREATION_DATE";
            }
            else if (code == "RESIGNED" ||
                    code == "TERMINATED" ||
                    code == "PURGE" ||
                    code == "RESIGN")
            {
                outFieldName = "RESIGN_CREATION_DATE";
            }
            else
            {
                outFieldName = "";
            }

            return outFieldName;
        }


        /// <summary>
        /// Recomputes LEN_OF_SVS_YRS and LEN_OF_SVS_MTH on the EMPSERV rows for one employee and
        /// period from EMPLOYEE.HIRED_DATE. The inner query yields the figures per matching EMPSERV
        /// record, and the outer UPDATE ... FROM joins back on EMP_NO and PERIOD to write them.
        /// </summary>
        public void UPDATE_SERVICE_YEAR_AN_DMONTH( string EMPNO, string PERIOD, DbConnect dbconn)
        {
            // PERIOD+'01' is read as the first day of the period, so PERIOD must be text that
            // forms a valid date once '01' is appended. DATEDIFF(M, ...) counts month boundaries
            // crossed, not whole months elapsed. The month figure is that count modulo 12 plus
            // one, so the current month counts; when the remainder is 11, the year is rounded up
            // instead. Example: 30 months gives year 30/12 = 2 and month 30%12+1 = 7. 35 months
            // leaves remainder 11, so the year is 35/12+1 = 3 and the month branch yields ''.
            string strSql = "UPDATE EMPSERV SET LEN_OF_SVS_YRS=A.SER_YEAR,LEN_OF_SVS_MTH=A.SER_MONTH \r\n" +
                            "FROM \r\n" +
                            "( \r\n" +
                            "SELECT EMPLOYEE.EMP_NO,PERIOD, \r\n" +
                            "(CASE WHEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE, PERIOD+'01') / 12) END)SER_YEAR, \r\n" +
                            "(CASE WHEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)+1 END)SER_MONTH \r\n" +
                            "FROM EMPSERV,EMPLOYEE \r\n" +
                            "WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO \r\n" +
                            "AND EMPLOYEE.EMP_NO=@EMP_NO \r\n" +
                            "AND PERIOD = @PERIOD \r\n" +
                            ")A \r\n" +
                            "WHERE A.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD=A.PERIOD ";

            // Uses a local dictionary rather than the shared param field, and clears it in the
            // finally block all the same.
            Dictionary<string, object> sqlParam = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EMPNO },
                { dbconn.ParamSyntax + "PERIOD", PERIOD }
            };

            try
            {
                // Failure is signalled through dbconn.ErrMsg, which is checked right after the
                // call.
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, sqlParam);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                sqlParam = null;
            }
        }
        
        /// <summary>
        /// Insert Employee Job and Payment Basis.</summary>
        /// <param name="obj">EMPPROS_OBJ object</param>
        /// <returns>void</returns>
        public void INSERT_EMPSERV(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // Picks the optional creation-date column from obj.CODE. For example, "PURGE" adds
            // RESIGN_CREATION_DATE to both the column list and the VALUES list below.
            string strCol = "";
            strCol = GET_FIELD_BY_CODE(obj.CODE);
            // The column list and the VALUES list are built in parallel and must stay in the same
            // order. The salary values go NEW, OLD, INCREMENT to match the column list, and they
            // are literal text from Query.Encrypt rather than parameters. The OLD_* columns are
            // seeded with the same values as the current ones, so a new row starts with no
            // difference between old and current placement. EMPLOYMENT_TYPE appears in both lists
            // only when obj.EmploymentType is non-empty.
            string strSql = " INSERT INTO EMPSERV (EMP_NO, PERIOD, CODE, EMP_STATUS, NEW_SALARY, OLD_SALARY, INCREMENT_SALARY, EFFECTIVE_DATE, \r\n" +
                            " PAYMENT_DATE, COST_CENTRE, CATEGORY, COMPANY, DEPARTMENT, OCCUPATION, SECTION, DIVISION, GRADE, JOBLEVEL, JOB_GRADE,\r\n" +
                            " GROSS_WAGE, OLD_DIVISION, OLD_CATEGORY, OLD_DEPARTMENT, OLD_COMPANY, OLD_SECTION, OLD_COST_CENTRE, OLD_OCCUPATION,\r\n" +
                            " OLD_GRADE, OLD_JOBGRADE, " + (!string.IsNullOrEmpty(obj.EmploymentType) ? "\r\n" +
                            " EMPLOYMENT_TYPE,":"") +
                            "\r\n AGE\r\n {mycolumn})\r\n" +
                            " VALUES ( \r\n" +
                            " @EmpNo, @sPeriod, @Code, @EmpStatus,\r\n" +
                            Query.Encrypt(obj.NEW_SALARY.ToString(),dbconn.IsEncrypt) + ",\r\n" +
                            Query.Encrypt(obj.OLD_SALARY.ToString(),dbconn.IsEncrypt) + ",\r\n" +
                            Query.Encrypt(obj.INCREMENT_AMT.ToString(),dbconn.IsEncrypt) + ",\r\n" +
                            " @EffectiveDate,\r\n" +
                            " @PaymentDate, @CostCentre, @Category, @Company, @Department, @Occupation, @Section, @Division, @Grade, @JOBLEVEL, @JobGrade,\r\n" +
                            " @GrossWage, @Division, @Category, @Department, @Company, @Section, @CostCentre, @Occupation,\r\n" +
                            " @Grade, @JobGrade, " + (!string.IsNullOrEmpty(obj.EmploymentType) ? "\r\n" +
                            " @EMPLOYMENT_TYPE," : "") +
                            "\r\n" +
                            " @Age {mycolumnval} )";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", obj.EMP_NO },
                { dbconn.ParamSyntax + "sPeriod", obj.PERIOD},
                { dbconn.ParamSyntax + "Code", obj.CODE },
                { dbconn.ParamSyntax + "EmpStatus", obj.EMPSTATUS },
                { dbconn.ParamSyntax + "CostCentre", obj.COSTCENTRE },
                { dbconn.ParamSyntax + "Category", obj.CATEGORY },
                { dbconn.ParamSyntax + "Company", obj.COMPANY },
                { dbconn.ParamSyntax + "Department", obj.DEPARTMENT },
                { dbconn.ParamSyntax + "Occupation", obj.OCCUPATION },
                { dbconn.ParamSyntax + "Section", obj.SECTION },
                { dbconn.ParamSyntax + "Division", obj.DIVISION },
                { dbconn.ParamSyntax + "Grade", obj.GRADE },
                { dbconn.ParamSyntax + "JobGrade", obj.JOBGRADE },
                { dbconn.ParamSyntax + "JOBLEVEL", obj.JOBLEVEL },
                { dbconn.ParamSyntax + "GrossWage", obj.GROSSWAGE},
                { dbconn.ParamSyntax + "Age", obj.AGE},
                { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", obj.EmploymentType }
            };

            // With a column, its name goes after AGE and its placeholder after the Age value, each
            // with a leading comma, and obj.CREATION_DATE is bound to it. Without one, both tokens
            // are removed, so the lists end at AGE and the Age value.
            if (strCol != string.Empty)
            {
                param.Add(dbconn.ParamSyntax + strCol, obj.CREATION_DATE);
                strSql = strSql.Replace("{mycolumn}", "," + strCol);
                strSql = strSql.Replace("{mycolumnval}", ",@" + strCol);
            }
            else
            {
                strSql = strSql.Replace("{mycolumn}", "");
                strSql = strSql.Replace("{mycolumnval}", "");
            }

            // Missing dates, held as DateTime.MinValue, go in as NULL, as in the update methods.
            if (obj.PROGRESSION_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EffectiveDate", obj.PROGRESSION_DATE);

            if (obj.PAY_EFFECTIVE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PaymentDate", obj.PAY_EFFECTIVE_DATE);

            try
            {
                // Inserts exactly one row per call; a non-blank dbconn.ErrMsg afterwards is raised
                // as an exception.
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
        }
        
        #region Statutory
        /// <summary>
        /// Get All Statutory by Company and Country
        /// </summary>
        /// <param name="obj">STATUTORY</param>
        /// <returns>DataTable</returns>
        public DataTable LOAD_STATUTORY_COMPANY_COUNTRY(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // Returns every Statutory row for the company, joined to the Statutory_Codes entry
            // whose CODE equals its TransType and whose Country matches. Because the WHERE tests
            // Statutory_Codes.Country, Statutory rows with no matching code are dropped, so the
            // left join behaves like an inner one. An empty table comes back when nothing matches.
            DataTable dt = new DataTable();
            string strSql = "Select * From Statutory " + 
                            " left join Statutory_Codes on Statutory_Codes.CODE=Statutory.TransType and Statutory_Codes.Country=Statutory.Country where CompanyCode=@CompanyCode and Statutory_Codes.Country=@Country";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CompanyCode", obj.COMPANYCODE },
                { dbconn.ParamSyntax + "Country", obj.COUNTRY }
            };

            try
            {
                // FillTable loads the rows into dt, and a non-blank dbconn.ErrMsg afterwards means
                // the load failed.
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        public DataTable LOAD_COMPANY_DEFAULT(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            // Finds the payroll profile linked to the company through Companies_Countries and
            // returns its RETIRE_AGE, PROBATION_PRD and HIRED_AGE alongside the profile and
            // company codes. A company linked to several profiles yields one row per profile, and
            // a company with none yields an empty table.
            DataTable dt = new DataTable();
            string strSql = "SELECT P.PROFILECODE, C.CompanyCode, P.RETIRE_AGE,P.PROBATION_PRD,P.HIRED_AGE \r\n" +
                            " FROM PAYPARA1 P, Companies C, Companies_Countries CC WHERE P.PROFILECODE = CC.PROFILECODE \r\n" +
                            " AND CC.CompanyCode = C.CompanyCode AND C.CompanyCode = @CompanyCode";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CompanyCode", obj.COMPANYCODE }
            };

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        #endregion

        #region Employment
        /// <summary>
        /// update Employee by Employment
        /// </summary>
        /// <param name="obj">EMPLOYMENT_OBJ</param>
        /// <returns>void</returns>
        public void UPDATE_EMPLOYEE_BY_EMPLOYMENT(EMPLOYMENT_OBJ obj, DbConnect dbconn)
        {
            // Overwrites the employment fields of the EMPLOYEE rows with obj.EMP_NO.
            // TERMINATION_STATUS is written from obj.EMPLOYMENT_STATUS, and LASTUPDATEDATE takes
            // the caller's value rather than the database clock.
            string strSql = @"
 UPDATE EMPLOYEE
 SET  [PROBATION_PRD] = @PROBATION_PRD,
      [NS_SERVICE] = @NS_SERVICE,
      [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE,
      [RETIRE_AGE] = @RETIRE_AGE,
      [IC_CHECK_NO] = @IC_CHECK_NO,
      [TERMINATION_STATUS] = @TERMINATION_STATUS,
      [FCURR_CODE] = @FCURR_CODE,
      [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
      [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE,
      [LASTUPDATEDATE] = @LASTUPDATEDATE
 WHERE  EMP_NO = @EMP_NO ";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PROBATION_PRD", obj.PROBATION_PRD },
                { dbconn.ParamSyntax + "NS_SERVICE", obj.NS_SERVICE },
                { dbconn.ParamSyntax + "RETIRE_AGE", obj.RETIRE_AGE },
                { dbconn.ParamSyntax + "IC_CHECK_NO", obj.IC_CHECK_NO },
                { dbconn.ParamSyntax + "TERMINATION_STATUS", obj.EMPLOYMENT_STATUS },
                { dbconn.ParamSyntax + "FCURR_CODE", obj.FCURR_CODE },
                { dbconn.ParamSyntax + "LASTUPDATEDATE", obj.LASTUPDATEDATE },
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
            };
            
            // The three optional dates use DateTime.MinValue to mean unset and are written as
            // NULL. Every other column is overwritten even with an empty value, so the caller must
            // supply each value it wants kept.
            if (obj.RETIRE_AGE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", obj.RETIRE_AGE_DATE);

            if (obj.CONFIRM_DUE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", obj.CONFIRM_DUE_DATE);

            if (obj.CONFIRM_ON_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", obj.CONFIRM_ON_DATE);

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// GetCode By Category and Code
        /// </summary>
        /// <param name="obj">CODE_OBJ</param>
        /// <returns>string</returns>
        public string GET_CODE_BY_CATEGORY_AND_CODE(CODE_OBJ obj, DbConnect dbconn)
        {
            // Checks a code against a category. strCode starts empty, ExecuteScalar fills it by
            // ref with the matched CODE, and the method returns whatever strCode holds afterwards.
            string strCode = string.Empty;
            string strSql = "SELECT CODE FROM CODE WHERE CODE=@CODE AND CATEGORY=@CATEGORY";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CODE", obj.CODE },
                { dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY }
            };

            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref strCode, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
            return strCode;
        }
        #endregion
    }
}
