/*
 * Writes employee changes to the EMPLOYEE table and a few related tables, and reads back one
 * employee's identity columns, all through a caller-supplied DbConnect and the transaction it
 * holds in dbTrans. Most methods follow one pattern. They build SQL text, rewrite its @ markers to
 * the connection's ParamSyntax, and load values into the shared param field under keys that carry
 * the same prefix. They then execute, turn a non-empty ErrMsg into an exception, and clear param
 * in finally. Because every statement runs on dbconn.dbTrans, these calls join whatever
 * transaction the caller has opened there. This includes the four employee-number renames, which
 * all map employee.OldNo to employee.No.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        #region
        /// <summary>
        /// Copies employee.Nric into NEW_IC, together with the income-tax and fund account numbers,
        /// for the row whose EMP_NO equals employee.No.
        /// </summary>
        public int UpdateEmployeeIC(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            // The row is matched by EMP_NO alone, so when no employee has that number the
            // statement changes nothing and raises no error.
            string sql = @"UPDATE EMPLOYEE SET 
 [NEW_IC] =@NEW_IC,
 [INCOME_TAX_AC_NO] = @INCOME_TAX_AC_NO,
 [FUND_AC_NO] = @FUND_AC_NO
 WHERE [EMP_NO] = @EMP_NO";

            // Every @ in the text becomes the connection's parameter prefix, not just the
            // parameter markers. The dictionary keys below are built with that same prefix, so
            // each marker finds its value. With a prefix of ":", for example, @EMP_NO becomes
            // :EMP_NO and its key is ":EMP_NO".
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // param is a field shared by the methods in this file rather than a local. It is
            // filled here and set back to null in finally, so it carries nothing from one call
            // into the next.
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                    { dbconn.ParamSyntax + "NEW_IC", employee.Nric },
                    { dbconn.ParamSyntax + "INCOME_TAX_AC_NO", employee.Income_tax_ac_no },
                    { dbconn.ParamSyntax + "FUND_AC_NO", employee.Fund_ac_no },
                };

            try
            {

                // The statement runs on dbconn.dbTrans, so this update takes part in the caller's
                // open transaction instead of standing alone.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                // The connection's error text is checked after the call. A failure reported there,
                // rather than thrown, still reaches the caller as an exception carrying that
                // message.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception ex)
            {
                // result becomes 1 only on the way out through the rethrow, so it never reaches
                // the return statement. Callers see either 0 or an exception.
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Same write pattern as UpdateEmployeeIC, but the values come from loose strings. It sets
        /// the fund account, income-tax number and FUND_LEVY for the row whose EMP_NO equals EmpNo,
        /// and leaves NEW_IC alone. FundLevy is stored exactly as the string given. Returns 0 or
        /// throws.
        /// </summary>
        public int UpdateFundAccountNumber(string FundAccount, string EmpNo, string IncomeTaxNo, string FundLevy, DbConnect dbconn)
        {
            int result = 0;

            string sql = "UPDATE EMPLOYEE SET \r\n" +
                                    " [FUND_AC_NO] = @FUND_AC_NO,\r\n" +
                                    " [INCOME_TAX_AC_NO]=@INCOME_TAX_AC_NO, \r\n" +
                                    " [FUND_LEVY]=@FUND_LEVY \r\n" +
                                    " WHERE [EMP_NO] = @EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                    { dbconn.ParamSyntax + "FUND_AC_NO", FundAccount },
                    { dbconn.ParamSyntax + "INCOME_TAX_AC_NO", IncomeTaxNo },
                    { dbconn.ParamSyntax + "FUND_LEVY", FundLevy },
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Writes Refund_code1 and Refund_code2 into RFUND_CODE1 and RFUND_CODE2 for the row
        /// matching employee.No. Returns 0 or throws.
        /// </summary>
        public int UpdateEmployeeFund(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            string sql = "UPDATE EMPLOYEE SET \r\n" +
                                    " [RFUND_CODE1] = @RFUND_CODE1,\r\n" +
                                    " [RFUND_CODE2] = @RFUND_CODE2\r\n" +
                                    " WHERE [EMP_NO] = @EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                    { dbconn.ParamSyntax + "RFUND_CODE1", employee.Refund_code1 },
                    { dbconn.ParamSyntax + "RFUND_CODE2", employee.Refund_code2 },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Renames an employee number inside one table chosen at run time. employee.TableDetail
        /// supplies the table and column names, which are placed into the text inside square
        /// brackets. The new and old numbers are bound as parameters. Every row whose column equals
        /// OldNo is changed to No, so each call covers a single table/column pair.
        /// </summary>
        public int UpdateEmployee2(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            // Table and column names cannot be bound as SQL parameters. That is why only these two
            // identifiers are concatenated while both employee numbers stay as parameters.
            string sql = " UPDATE [" + employee.TableDetail.TDTableName + "]\r\n" +
                         " SET [" + employee.TableDetail.TDColumnName + "] = @NEW_EMPNO\r\n" +
                         " WHERE [" + employee.TableDetail.TDColumnName + "] = @OLD_EMPNO";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "NEW_EMPNO", employee.No },
                    { dbconn.ParamSyntax + "OLD_EMPNO", employee.OldNo },
                };
            try
            {
                // Unlike the profile updates above, ErrMsg is not inspected here, so only an
                // exception raised by ExecuteNonQuery reaches the caller. The same holds for the
                // three rename methods that follow.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Renames the employee number in SL_CODE rows whose CATEGORY is MEM, using the same
        /// old/new pair as UpdateEmployee2.
        /// </summary>
        public int UpdateCategoryMEM(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            // COL_LENGTH returns NULL when the table or column does not exist. The UPDATE inside
            // the IF therefore runs only on databases where SL_CODE has a CODE column.
            string sql =
                         "IF COL_LENGTH('SL_CODE', 'CODE') IS NOT NULL \r\n" +
                         " BEGIN \r\n" +
                         " UPDATE SL_CODE SET CODE =  @NEW_EMPNO WHERE CODE = @OLD_EMPNO AND CATEGORY = 'MEM'\r\n" +
                         " END";

            // The parameter names match UpdateEmployee2 (NEW_EMPNO, OLD_EMPNO). All four rename
            // methods take their values from employee.No and employee.OldNo.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "NEW_EMPNO", employee.No },
                    { dbconn.ParamSyntax + "OLD_EMPNO", employee.OldNo },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Same rename for the CODE table, where the employee number sits in the DESC column of the
        /// row with CATEGORY 'ESO' and CODE 'SOLUTION'. DESC is bracketed in the UPDATE because it
        /// is a reserved word in T-SQL.
        /// </summary>
        public int UpdateCategoryESO(Employee employee, DbConnect dbconn)
        {
            int result = 0;
            // The guard checks CODE.DESC the same way, so the statement is skipped where that
            // column is absent.
            string sql =
                         "IF COL_LENGTH('CODE', 'DESC') IS NOT NULL \r\n" +
                         " BEGIN \r\n" +
                         " UPDATE CODE SET [DESC] =  @NEW_EMPNO  WHERE [DESC] = @OLD_EMPNO AND CATEGORY = 'ESO' AND CODE = 'SOLUTION' \r\n" +
                         " END";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "NEW_EMPNO", employee.No },
                    { dbconn.ParamSyntax + "OLD_EMPNO", employee.OldNo },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Same rename for INTPASS, where the employee number is the ID column. Every ID row equal
        /// to OldNo is changed, with no category filter.
        /// </summary>
        public int UpdateIntPass(Employee employee, DbConnect dbconn)
        {
            int result = 0;

            // As in the other guarded renames, COL_LENGTH yields NULL when INTPASS.ID is absent,
            // so the UPDATE runs only on databases that have that column.
            string sql =
                         "IF COL_LENGTH('INTPASS', 'ID') IS NOT NULL \r\n" +
                         " BEGIN \r\n" +
                         " UPDATE INTPASS SET ID = @NEW_EMPNO WHERE ID = @OLD_EMPNO\r\n" +
                         " END";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "NEW_EMPNO", employee.No },
                    { dbconn.ParamSyntax + "OLD_EMPNO", employee.OldNo },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                result = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Sets EMPLOYER_CPF_REF for every employee of a company from that company's Statutory row.
        /// For MALAYSIA it also refreshes employer account numbers on EMP_PAYITEM_MY. Country is
        /// compared exactly, so only the upper-case string "MALAYSIA" takes the Malaysian path.
        /// paramEmpPayItemMy is read only on that path, and it must then hold non-null ER_INCO_NO,
        /// ER_EPF_ACC and ER_SOCSO_AC_NO entries, or the indexer or ToString throws.
        /// </summary>
        public void UpdateEmployerCpfRefbyCompany(String Country, Company company, DbConnect dbconn, Dictionary<string, Object> paramEmpPayItemMy)
        {
            // The statutory TRANSTYPE is chosen from Country and written into the text as a
            // literal: CFUND_NO for MALAYSIA and CPFACCNO for anything else. The join pairs
            // Statutory with EMPLOYEE on company code, so each employee of @CompanyCode takes that
            // company's TRANSVALUE.
            string sql = "Update EMPLOYEE Set [EMPLOYER_CPF_REF]=TRANSVALUE from EMPLOYEE inner join Statutory on Statutory.CompanyCode=EMPLOYEE.companycode where TRANSTYPE='" + (Country == "MALAYSIA" ? "CFUND_NO" : "CPFACCNO") + "' and EMPLOYEE.[CompanyCode]=@CompanyCode";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "CompanyCode", company.Code },
                };
            // The pay-item update runs before the EMPLOYEE update and outside the try block. An
            // error here ends the method before the CPF reference is touched and before param is
            // cleared.
            if (Country == "MALAYSIA")
            {
                // The "--" starts a SQL line comment that runs to the first \n, so the ASB_AC_NO
                // through ZAKAT_AC_NO assignments never execute. Only ER_INCO_NO, ER_EPF_ACC and
                // ER_SOCSO_AC_NO are set, on every pay-item row whose employee belongs to the
                // company.
                string SQL = "UPDATE dbo.EMP_PAYITEM_MY SET --ASB_AC_NO=@ASB_AC_NO, PTPTN_AC_NO=@PTPTN_AC_NO, TABUNG_HAJI_AC_NO=@TABUNG_HAJI_AC_NO, ZAKAT_AC_NO=@ZAKAT_AC_NO,\n" +
                             "ER_INCO_NO=@ER_INCO_NO,\n" +
                             "ER_EPF_ACC=@ER_EPF_ACC, ER_SOCSO_AC_NO=@ER_SOCSO_AC_NO FROM dbo.EMP_PAYITEM_MY\n" +
                             "INNER JOIN dbo.EMPLOYEE ON dbo.EMP_PAYITEM_MY.EMP_NO = dbo.EMPLOYEE.EMP_NO WHERE dbo.EMPLOYEE.COMPANY_CODE = @COMPANY_CODE";

                // Using a separate local dictionary leaves the shared param field, already loaded
                // for the CPF statement, intact.
                Dictionary<string, Object> param1 = new Dictionary<string, Object>();
                // Each value is converted with ToString, so all three account numbers are sent as
                // text whatever type the caller stored.
                param1.Add("ER_INCO_NO", paramEmpPayItemMy["ER_INCO_NO"].ToString());
                param1.Add("ER_EPF_ACC", paramEmpPayItemMy["ER_EPF_ACC"].ToString());
                param1.Add("ER_SOCSO_AC_NO", paramEmpPayItemMy["ER_SOCSO_AC_NO"].ToString());
                param1.Add("COMPANY_CODE", company.Code);
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param1);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            try
            {
                // This statement follows any Malaysian pay-item update, and both run on the same
                // dbconn.dbTrans.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Returns the first EMPLOYEE row for EmpNo, holding NEW_IC, PASSPORT_NO and DOB. Returns
        /// null when no row matches, so callers must test for null before reading columns.
        /// </summary>
        public DataRow GetNricPassportByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The nolock table hint reads without taking shared locks. The row returned can
            // therefore reflect changes another transaction has not yet committed.
            string sql = "SELECT NEW_IC,PASSPORT_NO,DOB FROM EMPLOYEE(nolock) WHERE EMP_NO=@EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                };
            try
            {
                // FillTable receives the table by reference, which is why dt is checked for null
                // as well as for rows before the first row is returned.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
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

            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }

        /// <summary>
        /// Writes employee.EPass into E_PASS for the row matching employee.No. It runs the same
        /// statement as the string overload further down.
        /// </summary>
        public void UpdateEpassbyCode(Employee employee, DbConnect dbconn)
        {
            string sql = "\r\n UPDATE EMPLOYEE\r\n SET    [E_PASS] = @E_PASS\r\n WHERE  EMP_NO = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "E_PASS", employee.EPass },
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Writes E_PASS together with the department, cost centre, section, division and both
        /// company-code columns for one employee. BATCH_NO is set from the same EMP_NO value used
        /// in the WHERE clause, so afterwards it equals the employee number. COMPANYCODE and
        /// COMPANY_CODE both receive comp, keeping the two columns equal, as
        /// UpdateEmployeeFromCareer also does.
        /// </summary>
        public void UpdateEpassbyCodeLorrevex(string EmpNo, string Epass, string Dept, string Cc, string Sc, string Dv, string comp, DbConnect dbconn)
        {
            string sql = "\r\n UPDATE EMPLOYEE\r\n SET    [E_PASS] = @E_PASS, BATCH_NO=@EMP_NO,DEPARTMENT_CODE=@DEPARTMENT_CODE, \r\n" +
                         "        COST_CENTRE_CODE=@COST_CENTRE_CODE,SECTION_CODE=@SECTION_CODE,DIVISION_CODE=@DIVISION_CODE, \r\n" +
                         "        COMPANYCODE=@COMPANYCODE,COMPANY_CODE=@COMPANY_CODE   \r\n" +
                         " WHERE  EMP_NO = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "E_PASS", Epass },
                    { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                    { dbconn.ParamSyntax + "DEPARTMENT_CODE", Dept },
                    { dbconn.ParamSyntax + "COST_CENTRE_CODE", Cc },
                    { dbconn.ParamSyntax + "SECTION_CODE", Sc },
                    { dbconn.ParamSyntax + "DIVISION_CODE", Dv },
                    {dbconn.ParamSyntax + "COMPANY_CODE",comp},
                    {dbconn.ParamSyntax + "COMPANYCODE",comp},
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// String overload of UpdateEpassbyCode. It runs the same SQL, with the pass and employee
        /// number supplied directly instead of read from an Employee.
        /// </summary>
        public void UpdateEpassbyCode(String Epass, string No, DbConnect dbconn)
        {
            string sql = "\r\n UPDATE EMPLOYEE\r\n SET    [E_PASS] = @E_PASS\r\n WHERE  EMP_NO = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "E_PASS", Epass },
                    { dbconn.ParamSyntax + "EMP_NO", No },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// The SQL is assembled from two flags. LORREVEX adds the pay type, semi-month, mid-month
        /// percent and workgroup columns. IsChangePayTypeSE adds PAY_TYPE after LASTUPDATEDATE when
        /// LORREVEX has not already added it.
        /// </summary>
        public void UpdateEmployeeFromCareer(Employee employee, DbConnect dbconn)
        {
            // Example: with Customize_Company "LORREVEX", the pay type, semi-month, mid-month
            // percent and WORKGROUP assignments follow JOB_BAND_CODE, and nothing is appended
            // after LASTUPDATEDATE even when IsChangePayTypeSE is true. For any other company with
            // IsChangePayTypeSE true, only ",[PAY_TYPE] = @PAY_TYPE" is appended. The != test
            // keeps PAY_TYPE from being named twice in one SET list.
            string sql = "UPDATE EMPLOYEE SET \r\n" +
                         "  [JOB_GRADE_CODE] = @JOB_GRADE_CODE,\r\n" +
                         "  [COST_CENTRE_CODE] = @COST_CENTRE_CODE,\r\n" +
                         "  [DEPARTMENT_CODE] = @DEPARTMENT_CODE,\r\n" +
                         "  [CATEGORY_CODE] = @CATEGORY_CODE,\r\n" +
                         "  [OCCUPATION_CODE] = @OCCUPATION_CODE,\r\n" +
                         "  [DIVISION_CODE] = @DIVISION_CODE,\r\n" +
                         "  [SECTION_CODE] = @SECTION_CODE,\r\n" +
                         "  [GRADE] = @GRADE,\r\n" +
                         "  [CLASSIFICATION_CODE] = @CLASSIFICATION_CODE,\r\n" +
                         "  [COMPANYCODE] = @COMPANYCODE,\r\n" +
                         "  [COMPANY_CODE] = @COMPANY_CODE, \r\n" +
                         "  [EMP_TYPE] = @EMP_TYPE, \r\n" +
                         " [PROFESSION_CODE]=@PROFESSION_CODE,\r\n" +
                         "[JOB_BAND_CODE]=@JOB_BAND_CODE," +
                                (employee.Esetup0.Customize_Company == "LORREVEX" ? "[PAY_TYPE]=@PAY_TYPE,[IS_SEMI_MTH]=@IS_SEMI_MTH,[MID_MTH_PERCENT]=@MID_MTH_PERCENT,WORKGROUP=@WORKGROUP," : "")
                                + "\r\n[JOBLEVEL]=@JOBLEVEL,\r\n" +
                         "  [NOTICE_PRD]=@NOTICE_PRD,\r\n" +
                         "  [LASTUPDATEDATE] = @LASTUPDATEDATE " + (employee.IsChangePayTypeSE && employee.Esetup0.Customize_Company != "LORREVEX" ? "\r\n  ,[PAY_TYPE] = @PAY_TYPE " : "") +
                         "\r\n   WHERE  [EMP_NO] = @EMP_NO ";

            // The dictionary always carries PAY_TYPE, IS_SEMI_MTH, MID_MTH_PERCENT and WORKGROUP,
            // whatever the flags put into the text. EmployeeCostCentre must hold at least one
            // entry, since only the first entry's cost centre is written. JobGrade, Department,
            // Progression, PayType, JobLevel and the other lookups must be non-null, or building
            // the dictionary throws before any SQL runs.
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "JOB_GRADE_CODE", employee.JobGrade.Value },
                    { dbconn.ParamSyntax + "COST_CENTRE_CODE", employee.EmployeeCostCentre[0].CostCentre.Value },
                    { dbconn.ParamSyntax + "DEPARTMENT_CODE", employee.Department.Value },
                    { dbconn.ParamSyntax + "CATEGORY_CODE", employee.Category.Value },
                    { dbconn.ParamSyntax + "OCCUPATION_CODE", employee.Occupation.Value },
                    { dbconn.ParamSyntax + "DIVISION_CODE", employee.Division.Value },
                    { dbconn.ParamSyntax + "SECTION_CODE", employee.Section.Value },
                    { dbconn.ParamSyntax + "GRADE", employee.Grade.Value },
                    { dbconn.ParamSyntax + "CLASSIFICATION_CODE", employee.Classification.Value },
                    { dbconn.ParamSyntax + "COMPANYCODE", employee.Company.Code },
                    {dbconn.ParamSyntax + "COMPANY_CODE", employee.Company.Code },
                    {dbconn.ParamSyntax + "LASTUPDATEDATE", employee.Lastupdate_date },
                    {dbconn.ParamSyntax + "EMP_TYPE", employee.Emp_Type },
                    {dbconn.ParamSyntax + "PROFESSION_CODE", employee.Progression.PROFESSION_CODE },
                    {dbconn.ParamSyntax + "JOB_BAND_CODE", employee.Progression.JOB_BAND_CODE },
                    { dbconn.ParamSyntax + "NOTICE_PRD", employee.Notice_period },
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                    { dbconn.ParamSyntax + "PAY_TYPE", employee.PayType.Code },
                    { dbconn.ParamSyntax + "IS_SEMI_MTH", employee.Is_semi_month },
                    { dbconn.ParamSyntax + "MID_MTH_PERCENT", employee.MidMonthPercent },
                    { dbconn.ParamSyntax + "WORKGROUP", employee.Progression.WorkGroup},
                     {dbconn.ParamSyntax + "JOBLEVEL", employee.JobLevel.Value },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Sets BASE_WAGE for one employee. The amount is turned into text with double.ToString and
        /// passed through Query.Encrypt together with the connection's IsEncrypt flag. The returned
        /// text is placed straight into the statement rather than bound, so it must already be a
        /// valid SQL expression. Example: amt 3200 reaches Query.Encrypt as "3200". Only EMP_NO is
        /// bound as a parameter.
        /// </summary>
        public void UpdateEmployeeBaseWageFromCareer(string empNo, double amt, DbConnect dbconn)
        {
            string sql = "UPDATE EMPLOYEE SET \r\n  [BASE_WAGE] = " + Query.Encrypt(amt.ToString(), dbconn.IsEncrypt) + "\r\n   WHERE  [EMP_NO] = @EMP_NO ";
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMP_NO", empNo },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Writes the employer CPF reference, retirement age, notice and probation periods, and the
        /// retirement, confirm-on and confirm-due dates for the row matching employee.No.
        /// </summary>
        public void UpdateEmployeeSetting(Employee employee, DbConnect dbconn)
        {
            String sql = "UPDATE EMPLOYEE\r\n" +
                         " SET [EMPLOYER_CPF_REF] = @EMPLOYER_CPF_REF,\r\n" +
                         "  [RETIRE_AGE] = @RETIRE_AGE,\r\n" +
                         "  [NOTICE_PRD] = @NOTICE_PRD,\r\n" +
                         "  [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE,\r\n" +
                         "  [PROBATION_PRD] = @PROBATION_PRD,\r\n" +
                         "  [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE,\r\n" +
                         "  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE\r\n" +
                         "   WHERE  [EMP_NO] = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.Employer_cpf_ref },
                    { dbconn.ParamSyntax + "RETIRE_AGE", employee.Retired_age },
                    { dbconn.ParamSyntax + "NOTICE_PRD", employee.Notice_period },
                    { dbconn.ParamSyntax + "PROBATION_PRD", employee.Probation_period },
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                };
            // DateTime.MinValue stands for "no date": such a value is sent as DBNull.Value, which
            // stores NULL. Example: a Confirm_on_date equal to MinValue writes NULL to
            // CONFIRM_ON_DATE, while any other date is written unchanged. Each of the three dates
            // is checked on its own.
            if (employee.Retired_age_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.Retired_age_date);
            }
            if (employee.Confirm_on_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.Confirm_on_date);
            }
            if (employee.Confirm_due_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.Confirm_due_date);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Same as UpdateEmployeeSetting without EMPLOYER_CPF_REF. The stored CPF reference is left
        /// untouched while the retirement, notice, probation and confirmation fields are rewritten.
        /// </summary>
        public void UpdateEmployeeSettingRes(Employee employee, DbConnect dbconn)
        {
            String sql = "UPDATE EMPLOYEE\r\n" +
                         " SET [RETIRE_AGE] = @RETIRE_AGE,\r\n" +
                         "  [NOTICE_PRD] = @NOTICE_PRD,\r\n" +
                         "  [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE,\r\n" +
                         "  [PROBATION_PRD] = @PROBATION_PRD,\r\n" +
                         "  [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE,\r\n" +
                         "  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE\r\n" +
                         "   WHERE  [EMP_NO] = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "RETIRE_AGE", employee.Retired_age },
                    { dbconn.ParamSyntax + "NOTICE_PRD", employee.Notice_period },
                    { dbconn.ParamSyntax + "PROBATION_PRD", employee.Probation_period },
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                };
            // Same MinValue-to-NULL mapping as UpdateEmployeeSetting, applied independently to
            // each of the three dates.
            if (employee.Retired_age_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", employee.Retired_age_date);
            }
            if (employee.Confirm_on_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employee.Confirm_on_date);
            }
            if (employee.Confirm_due_date == System.DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employee.Confirm_due_date);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Writes only EMPLOYER_CPF_REF from employee.Employer_cpf_ref. Every other column keeps
        /// its stored value.
        /// </summary>
        public void UpdateEmployerCpf(Employee employee, DbConnect dbconn)
        {
            String sql = "UPDATE EMPLOYEE\r\n" +
                         " SET [EMPLOYER_CPF_REF] = @EMPLOYER_CPF_REF \r\n" +
                         "   WHERE  [EMP_NO] = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMPLOYER_CPF_REF", employee.Employer_cpf_ref },
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Reloads an employee's CPF reference from company statutory data, but only when the
        /// stored row does not already have both COMPANY_CODE and COMPANYCODE equal to
        /// employee.Company.Code. Example: stored codes 'A'/'A' with Company.Code 'B' make NOT
        /// EXISTS true, so the CPFACCNO TRANSVALUE for company B in its country is written. With
        /// stored 'B'/'B', nothing changes.
        /// </summary>
        public void UpdateEmployerCpfFromResign(Employee employee, DbConnect dbconn)
        {
            // If no statutory row matches, the SELECT leaves @CPF at its declared NULL, so
            // EMPLOYER_CPF_REF becomes NULL. If several rows match, the value from the last row
            // read is kept. If EMP_NO matches no employee, NOT EXISTS is true but the UPDATE
            // touches no rows.
            string sql = "IF NOT EXISTS (SELECT 1 FROM EMPLOYEE WHERE EMP_NO = @EMP_NO AND COMPANY_CODE = @COM AND COMPANYCODE = @COM)\r\n" +
                         "                            BEGIN \t\r\n" +
                         "\t                            DECLARE @CPF VARCHAR(500);\r\n" +
                         "\t\r\n" +
                         "\t                            SELECT @CPF = TRANSVALUE FROM STATUTORY S LEFT JOIN STATUTORY_CODES SC ON SC.CODE = S.TRANSTYPE AND SC.COUNTRY = S.COUNTRY WHERE COMPANYCODE = @COM AND SC.COUNTRY = @COM_COUNTRY AND S.TRANSTYPE = 'CPFACCNO' \r\n" +
                         "\t\r\n" +
                         "\t                            UPDATE EMPLOYEE \r\n" +
                         "\t                            SET EMPLOYER_CPF_REF = @CPF\r\n" +
                         "\t                            WHERE EMP_NO = @EMP_NO;\r\n" +
                         "\r\n" +
                         "                            END";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "COM", employee.Company.Code },
                    { dbconn.ParamSyntax + "COM_COUNTRY", employee.Company.CompanyCountry.Country.Code },
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Writes the employer CPF reference together with the pay type, semi-month flag, mid-month
        /// percent and WORKGROUP for the row matching obj.No. These are the same columns the
        /// LORREVEX branch of UpdateEmployeeFromCareer adds. Progression and PayType must be
        /// non-null.
        /// </summary>
        public void UpdateEmployerCpfLorrevex(Employee obj, DbConnect dbconn)
        {
            String sql = "UPDATE EMPLOYEE\r\n" +
                         " SET [EMPLOYER_CPF_REF] = @EMPLOYER_CPF_REF,PAY_TYPE=@PAY_TYPE,IS_SEMI_MTH=@IS_SEMI_MTH,MID_MTH_PERCENT=@MID_MTH_PERCENT,WORKGROUP=@WORKGROUP \r\n" +
                         "   WHERE  [EMP_NO] = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "EMPLOYER_CPF_REF", obj.Employer_cpf_ref },
                    { dbconn.ParamSyntax + "PAY_TYPE", obj.PayType.Code },
                    { dbconn.ParamSyntax + "IS_SEMI_MTH", obj.Is_semi_month },
                    { dbconn.ParamSyntax + "MID_MTH_PERCENT", obj.MidMonthPercent },
                    { dbconn.ParamSyntax + "EMP_NO", obj.No },
                    {dbconn.ParamSyntax + "WORKGROUP",obj.Progression.WorkGroup}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Writes employee.Hireddate into HIRED_DATE for the row matching employee.No. Unlike
        /// UpdateEmployeeSetting, there is no MinValue check, so the value is sent exactly as held.
        /// </summary>
        public void UpdateEmployeeHiredDate(Employee employee, DbConnect dbconn)
        {
            String sql = "UPDATE EMPLOYEE\r\n" +
                         "  SET [HIRED_DATE] = @HIRED_DATE\r\n" +
                         "   WHERE  [EMP_NO] = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param =
                new Dictionary<string, Object>()
                {
                    { dbconn.ParamSyntax + "HIRED_DATE", employee.Hireddate },
                    { dbconn.ParamSyntax + "EMP_NO", employee.No },
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        #endregion
    }
}
