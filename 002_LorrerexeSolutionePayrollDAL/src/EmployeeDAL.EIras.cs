/*
 * Data-access methods for employee records that run SQL Server statements through the shared
 * DbConnect, mostly on its current transaction dbconn.dbTrans. Each method writes its SQL with '@'
 * placeholders, swaps every '@' for dbconn.ParamSyntax and, when it has values, fills the class's
 * shared param dictionary with keys built from the same prefix. It then runs the statement and
 * turns any non-empty dbconn.ErrMsg into an exception. Most methods set param to null in a finally
 * block, so calls sharing one instance must not overlap. The methods cover levy updates, lookups
 * used for wage, department and tax-form data, employee-number generation and small clean-up
 * statements.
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

        /// <summary>
        /// Writes the new levy to FUND_LEVY and the previous levy to FWL1TOFWL2 for one EMP_NO,
        /// inside the connection's current transaction.
        /// </summary>
        public void UpdateFundLevy(string EmpNo,string FundLevy,string OldLevy, DbConnect dbconn)
        {
            string strQry=@"
 UPDATE EMPLOYEE SET [FUND_LEVY] =  @FUND_LEVY, FWL1TOFWL2=@OLD_LEVY  WHERE [EMP_NO] = @EMP_NO"; 
            // Every '@' becomes ParamSyntax, so the placeholders match the dictionary keys built
            // below with the same prefix; for example, with a ParamSyntax of ":" the text
            // "@EMP_NO" becomes ":EMP_NO" and is bound by the key ":EMP_NO".
            strQry = strQry.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "FUND_LEVY", FundLevy },
                {dbconn.ParamSyntax  + "OLD_LEVY", OldLevy },
                {dbconn.ParamSyntax  + "EMP_NO", EmpNo }

            };
            try
            {
               
                dbconn.ExecuteNonQuery(strQry, dbconn.dbTrans, param);
                // A failure reported through ErrMsg is raised as an exception so the caller can
                // roll back. ErrMsg must be non-null here because Trim is called on it.
                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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
                // Runs whether or not the update succeeded, so the shared param field never keeps
                // this call's values.
                param = null;
            }
        }
        /// <summary>
        /// Returns the levy, name and employment dates of one employee for year-to-date wage work.
        /// The table is empty when EMP_NO matches no row.
        /// </summary>
        public DataTable GetDataForYTDWageComputation(string  EmpNo, DbConnect dbconn)
        { 
             DataTable dt = new DataTable();
            
            string strQry = " SELECT FUND_LEVY,EMP_NAME,HIRED_DATE, LAST_PAYMENT_DATE, TERMINATION_DATE, HIRED_DATE,PR_APPROVE_DATE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
            try
            {
                // The '@' swap happens inside the try here, so an error in it reaches the same
                // rethrow as a query error.
                strQry = strQry.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "EMP_NO", EmpNo }
                };

                // This overload takes the table without ref and fills the instance created above,
                // which is the one returned.
                dbconn.FillTable(strQry, dbconn.dbTrans, dt, param);

               
                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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

        /// <summary>
        /// Removes the INTPASS rows whose ID equals the employee number and whose COMPANY equals
        /// DbName. It returns 0 when the delete completes, and errors reach the caller as
        /// exceptions.
        /// </summary>
        public int DeleteIntPassByID(string EmpNo, string DbName, DbConnect dbconn)
        {
            int ret_val = 0;
            string strQry = "DELETE FROM INTPASS WHERE ID=@EMP_NO AND COMPANY=@DBNAME ";
            strQry = strQry.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", EmpNo },
                {dbconn.ParamSyntax + "DBNAME", DbName }

            };
            try
            {
                dbconn.ExecuteNonQuery(strQry, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                {

                    throw new Exception(dbconn.ErrMsg.Trim());

                }

            }
            catch (Exception ex)
            {
                ret_val = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return ret_val;
        }

        /// <summary>
        /// Lists employees that have E_IRAS rows for a year and a set of form types, for the e-mail
        /// screen. ROWNO is zero-based, so three matching rows get 0, 1 and 2. TYPE codes 1 to 6
        /// are mapped to form labels in the IRAS column, and DEPARTMENT is looked up from the CODE
        /// table under category 'DEP'.
        /// </summary>
        public DataTable LoadEmpNoAndNameForEmailIras(string Type,BO.Category groupby, BO.Category filterby, BO.Company company, BO.Period period, BO.Query query,string CustomizeCompany, DbConnect dbconn)
        {

            DataTable result = new DataTable();
            // The CASE has no ELSE, so a TYPE outside 1 to 6 gives a NULL IRAS value.
            string strQry = " SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE, EMP_NAME [DESC],EMAIL_AC_NO,E_PASS,[TYPE], CASE WHEN [TYPE] = '1' THEN 'IR8A' " +
                                  " WHEN [TYPE] = '2' THEN 'IR8S' " +
                                  " WHEN [TYPE] = '3' THEN 'A8A' " +
                                    " WHEN [TYPE] = '5' THEN 'A8B' " +
                                 " WHEN [TYPE] = '4' THEN 'HIS' " +
                                   "WHEN [TYPE] = '6' THEN 'IR8E'" +
                                 "END  [IRAS],\r\n " +
                                  "E_IRAS.COMPANY_CODE, (SELECT TOP 1[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = DEPARTMENT_CODE)DEPARTMENT,E_IRAS.ID,CATEGORY_CODE " +
                               " FROM EMPLOYEE,E_IRAS" +
                                 " WHERE EMP_NO<>'' ";
            // An empty company code keeps every E_IRAS row with a non-empty COMPANY_CODE. Any
            // other value limits the rows to that one company.
            if (company.Code == "")
            {
                strQry += " AND E_IRAS.COMPANY_CODE<>'' ";
            }
            else
            {
                strQry += " AND E_IRAS.COMPANY_CODE=@COMPANYCODE ";
            }
            // Type is spliced into IN ('...') below, so it carries codes joined by "','". For this
            // one customised company value, compared after trimming and upper-casing, the caller's
            // list is replaced, giving IN ('6','3','4').
            if (CustomizeCompany.Trim().ToUpper() == "SYBERO")
            {
                Type = "6','3','4";
            }

            // The category filter applies only when groupby has a code. filterby.Description is
            // placed in the SQL as the column to test, @CATEGORY is bound to groupby.Code, and a
            // non-empty filterby.Code narrows the match to that single code.
            if (groupby.Code != "")
            {
                if (filterby.Code != "")
                {
                    strQry = strQry + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY AND CODE=@CODE" + " AND ISACTIVE = 1)";
                }
                else
                {
                    strQry = strQry + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY" + " AND ISACTIVE = 1)";
                }
            }

            // Keeps employees whose last payment falls on or after the year's first date, or is
            // NULL or 01/01/1900. It then joins E_IRAS on EMP_NO = EMPNO for the year and type
            // list. query.UQuery is appended as raw SQL before the '@' swap, so any '@' in it is
            // converted too. The GROUP BY folds rows that are identical in every selected column.
            strQry = strQry + "\r\n AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE\r\n" + " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')\r\n" + " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery + "\r\n" + " AND EMP_NO = EMPNO AND [YEAR] = @YEAR AND TYPE IN ('" + Type + "') \r\n" + " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME,\r\n" + " EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS,[TYPE], \r\n" + " E_IRAS.COMPANY_CODE,DEPARTMENT_CODE,E_IRAS.ID,CATEGORY_CODE \r\n" + " ORDER BY EMPLOYEE.EMP_NO";



            strQry = strQry.Replace("@", dbconn.ParamSyntax);


            // All five values are bound even when the branches above left @CODE, @CATEGORY or
            // @COMPANYCODE out of the query.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear },
                {dbconn.ParamSyntax + "COMPANYCODE", company.Code  },
                {dbconn.ParamSyntax  + "CODE", filterby.Code },
                {dbconn.ParamSyntax  + "YEAR", period.Year },
                {dbconn.ParamSyntax  + "CATEGORY", groupby.Code }

            };

            try
            {
                dbconn.FillTable(strQry, dbconn.dbTrans, result, param);

                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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

            return result;
        }

        /// <summary>
        /// Returns the stored REPORT of each employee's E_IRAS rows for a year, with the company
        /// name looked up from Companies. The type filter is added only when obj.TYPE is non-empty,
        /// and it uses the same "','"-joined form. The employee filter is added only when obj.EMPNO
        /// is non-empty. Only rows with a non-NULL REPORT are returned. This CASE has no branch for
        /// TYPE 6, so such rows get a NULL IRAS.
        /// </summary>
        public DataTable GetEIrasByYear(EIrasItems obj, DbConnect dbconn)
        {

            DataTable dt = new DataTable();

            string strQry = " SELECT RTRIM(EMP_NO)EMP_NO,REPORT,EMAIL_AC_NO,E_PASS,EMP_NAME,[TYPE], CASE WHEN [TYPE] = '1' THEN 'IR8A' " +
                                  " WHEN [TYPE] = '2' THEN 'IR8S' " +
                                  " WHEN [TYPE] = '3' THEN 'A8A' " +
                                  " WHEN [TYPE] = '5' THEN 'A8B' " +
                                  " WHEN [TYPE] = '4' THEN 'HIS' " +
                                 "END  [IRAS], \r\n " +
                                  "E_IRAS.COMPANY_CODE,\r\n " +
                                  "(SELECT CompanyName FROM Companies WHERE CompanyCode = E_IRAS.COMPANY_CODE)CompanyName \r\n " +
                                   "FROM E_IRAS,EMPLOYEE " +
                                  " WHERE " +
                                  " EMPLOYEE.EMP_NO = E_IRAS.EMPNO  \r\n" +
                                  " AND [YEAR]=@YEAR " +
                                  (string.IsNullOrEmpty(obj.TYPE) ? "" : "\r\n AND [TYPE] IN ('" + obj.TYPE + "') ") +
                                  "\r\n AND REPORT IS NOT NULL	" +
                                 (string.IsNullOrEmpty(obj.EMPNO) ? "" : "\r\n AND EMPNO  IN ({condition}) ");
            // obj.COMPANY_CODE must be non-null because it is trimmed. Whitespace alone counts as
            // empty and applies no company filter.
            if (obj.COMPANY_CODE.Trim() != string.Empty)
                strQry += "\r\n AND E_IRAS.COMPANY_CODE=@COMPANYCODE";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "YEAR", obj.Period.Year },
                {dbconn.ParamSyntax  + "COMPANYCODE", obj.COMPANY_CODE }
            };
            try
            {
                // obj.EMPNO is placed as the raw contents of the IN list, for example
                // "'E01','E02'". This happens before the '@' swap, so any '@' in it is converted
                // as well. When EMPNO is empty the placeholder was never added and this Replace
                // changes nothing.
                strQry = strQry.Replace("{condition}", obj.EMPNO);
                strQry = strQry.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strQry, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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
        /// Collects the yearly documents stored in TEASLIP columns. For each requested code it runs
        /// one of four queries: 1 picks TPAYSLIP as EA, 2 picks TSLIPJWP as PCB2, 3 picks TSECT_G
        /// as BIK and 4 picks TPAYHIS as PAYHIS, each into its own table. It then merges the
        /// non-empty tables and returns them sorted by employee and type. Each query keeps only
        /// rows whose document column converts to a binary value greater than 0.
        /// </summary>
        public DataTable GetEIrasByYearMY(EIrasItems obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            DataTable ds = new DataTable();
            string strQry1 = string.Empty;

            // obj.TYPE is split on commas and each part is compared without its quotes. For
            // example, "'1','3'" gives "'1'" and "'3'", which match 1 and 3, so only the EA and
            // BIK queries run. Codes other than 1 to 4 are ignored.
            string[] C_Type = obj.TYPE.Split(',');

            // Of the four queries in this overload, only the EA query trims COMPANY_CODE on both
            // sides.
            string EAQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TPAYSLIP REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'1' AS[TYPE],'EA' AS IRAS, LTRIM(RTRIM(TEASLIP.COMPANY_CODE)) [COMPANY_CODE], \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TPAYSLIP)> 0";

            string PCBQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TSLIPJWP REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'2' AS[TYPE],'PCB2' AS IRAS, TEASLIP.COMPANY_CODE, \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TSLIPJWP)  > 0";
            string BIKQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TSECT_G REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'3' AS[TYPE],'BIK' AS IRAS, TEASLIP.COMPANY_CODE, \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TSECT_G)  > 0";
            string HISQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TPAYHIS REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'4' AS[TYPE],'PAYHIS' AS IRAS, TEASLIP.COMPANY_CODE, \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TPAYHIS)  > 0";

            // This shared tail is appended to whichever query runs. PERIOD is matched against the
            // year followed by "12", so year 2023 gives "202312". The IN list is always present
            // here, so obj.EMPNO must hold at least one quoted employee number.
            strQry1 = "\r\n AND [PERIOD]=@YEAR " +
                            "\r\n AND TEASLIP.EMPNO  IN ({condition}) ";
            if (obj.COMPANY_CODE.Trim() != string.Empty)
                strQry1 += "\r\n AND TEASLIP.COMPANY_CODE=@COMPANYCODE";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "YEAR", (obj.Period.Year+"12") },
                {dbconn.ParamSyntax  + "COMPANYCODE", obj.COMPANY_CODE }
            };
            try
            {
                // The employee list is substituted before the '@' swap, as in GetEIrasByYear, and
                // both are done once on the tail rather than on each query.
                strQry1 = strQry1.Replace("{condition}", obj.EMPNO);
                strQry1 = strQry1.Replace("@", dbconn.ParamSyntax);

                DataTable EADt = new DataTable();
                DataTable PCBDt = new DataTable();
                DataTable BIKDt = new DataTable();
                DataTable HISDt = new DataTable();
                DataView dataView;

                for (int i = 0; i < C_Type.Count(); i++)
                {
                    if (C_Type[i].Replace("'", "") == "1")
                    {
                        dbconn.FillTable(EAQry + strQry1, dbconn.dbTrans, EADt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                    else if (C_Type[i].Replace("'", "") == "2")
                    {
                        dbconn.FillTable(PCBQry + strQry1, dbconn.dbTrans, PCBDt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                    else if (C_Type[i].Replace("'", "") == "3")
                    {
                        dbconn.FillTable(BIKQry + strQry1, dbconn.dbTrans, BIKDt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                    else if (C_Type[i].Replace("'", "") == "4")
                    {
                        dbconn.FillTable(HISQry + strQry1, dbconn.dbTrans, HISDt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                }

                // Only tables that returned rows are merged. The first table merged gives ds its
                // columns, and the rest append their rows to it, because all four queries select
                // the same column names.
                if (EADt != null && EADt.Rows.Count > 0)
                    ds.Merge(EADt);
                if (PCBDt != null && PCBDt.Rows.Count > 0)
                    ds.Merge(PCBDt);
                if (BIKDt != null && BIKDt.Rows.Count > 0)
                    ds.Merge(BIKDt);
                if (HISDt != null && HISDt.Rows.Count > 0)
                    ds.Merge(HISDt);

                dataView = ds.DefaultView;
                // Sorting by EMP_NO and then TYPE keeps each employee's documents together, for
                // example E01/1, E01/3, E02/1. ToTable copies the sorted view into the new table
                // that is returned.
                dataView.Sort = "EMP_NO, TYPE";
                dt = dataView.ToTable();
                ds = null;
                EADt = null;
                PCBDt = null;
                BIKDt = null;
                HISDt = null;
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
        /// Follows the same steps as the two-argument overload: split the codes, run the matching
        /// TEASLIP queries, merge the non-empty results and sort by EMP_NO and TYPE. It differs
        /// only in that its EA query returns TEASLIP.COMPANY_CODE without trimming.
        /// </summary>
        public DataTable GetEIrasByYearMY(EIrasItems obj, DbConnect dbconn, String isPersonalEmail)
        {
            DataTable dt = new DataTable();
            DataTable ds = new DataTable();
            string strQry1 = string.Empty;

            // Same code handling as the other overload: "'2','4'" runs the PCB2 and PAYHIS queries
            // and nothing else.
            string[] C_Type = obj.TYPE.Split(',');

            string EAQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TPAYSLIP REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'1' AS[TYPE],'EA' AS IRAS, TEASLIP.COMPANY_CODE, \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TPAYSLIP)> 0";

            string PCBQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TSLIPJWP REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'2' AS[TYPE],'PCB2' AS IRAS, TEASLIP.COMPANY_CODE, \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TSLIPJWP)  > 0";
            string BIKQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TSECT_G REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'3' AS[TYPE],'BIK' AS IRAS, TEASLIP.COMPANY_CODE, \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TSECT_G)  > 0";
            string HISQry = "SELECT RTRIM(EMPLOYEE.EMP_NO) EMP_NO,TEASLIP.TPAYHIS REPORT,EMAIL_AC_NO,E_PASS, \r\n " +
                "RTRIM(EMP_NAME)EMP_NAME,'4' AS[TYPE],'PAYHIS' AS IRAS, TEASLIP.COMPANY_CODE, \r\n " +
                "(SELECT CompanyName FROM Companies WHERE CompanyCode = TEASLIP.COMPANY_CODE)CompanyName \r\n " +
                            " FROM EMPLOYEE,TEASLIP " +
                            " WHERE EMP_NO <> '' " +
                            "\r\n AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO " +
                            "\r\n AND CONVERT(binary, TEASLIP.TPAYHIS)  > 0";

            // PERIOD is again the year followed by "12". obj.EMPNO must be a non-empty quoted
            // list, because the IN clause is always added.
            strQry1 = "\r\n AND [PERIOD]=@YEAR " +
                            "\r\n AND TEASLIP.EMPNO  IN ({condition}) ";
            if (obj.COMPANY_CODE.Trim() != string.Empty)
                strQry1 += "\r\n AND TEASLIP.COMPANY_CODE=@COMPANYCODE";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "YEAR", (obj.Period.Year+"12") },
                {dbconn.ParamSyntax  + "COMPANYCODE", obj.COMPANY_CODE }
            };
            try
            {
                // The list is substituted first so that the '@' swap also covers it.
                strQry1 = strQry1.Replace("{condition}", obj.EMPNO);
                strQry1 = strQry1.Replace("@", dbconn.ParamSyntax);


                DataTable EADt = new DataTable();
                DataTable PCBDt = new DataTable();
                DataTable BIKDt = new DataTable();
                DataTable HISDt = new DataTable();
                DataView dataView;

                for (int i = 0; i < C_Type.Count(); i++)
                {
                    if (C_Type[i].Replace("'", "") == "1")
                    {
                        dbconn.FillTable(EAQry + strQry1, dbconn.dbTrans, EADt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                    else if (C_Type[i].Replace("'", "") == "2")
                    {
                        dbconn.FillTable(PCBQry + strQry1, dbconn.dbTrans, PCBDt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                    else if (C_Type[i].Replace("'", "") == "3")
                    {
                        dbconn.FillTable(BIKQry + strQry1, dbconn.dbTrans, BIKDt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                    else if (C_Type[i].Replace("'", "") == "4")
                    {
                        dbconn.FillTable(HISQry + strQry1, dbconn.dbTrans, HISDt, param);
                        if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                        {

                            throw new Exception(dbconn.ErrMsg.Trim());

                        }
                    }
                }

                // An empty result table is skipped, so ds takes its columns from the first table
                // that has rows.
                if (EADt != null && EADt.Rows.Count > 0)
                    ds.Merge(EADt);
                if (PCBDt != null && PCBDt.Rows.Count > 0)
                    ds.Merge(PCBDt);
                if (BIKDt != null && BIKDt.Rows.Count > 0)
                    ds.Merge(BIKDt);
                if (HISDt != null && HISDt.Rows.Count > 0)
                    ds.Merge(HISDt);

                // The result is grouped by employee and ordered by form code within each employee.
                dataView = ds.DefaultView;
                dataView.Sort = "EMP_NO, TYPE";
                dt = dataView.ToTable();
                ds = null;
                EADt = null;
                PCBDt = null;
                BIKDt = null;
                HISDt = null;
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
        /// Drops the named temporary table when OBJECT_ID finds it in tempdb, so a later step can
        /// create it again under the same name. The name is placed directly in both the lookup and
        /// the DROP statement, and the statement runs on the current transaction.
        /// </summary>
        public void GetTempTableFromInValue(string TempTableName, DbConnect dbconn)
        {
            string strQry = " IF OBJECT_ID('tempdb.." + TempTableName + "') IS NOT NULL \r\n DROP TABLE " + TempTableName;
            try
            {

                dbconn.ExecuteNonQuery(strQry, dbconn.dbTrans);
                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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
                // No parameters are bound here, but the shared field is still cleared.
                param = null;
            }
        }

        /// <summary>
        /// Returns the employee's department, section, company code and company name. The inner
        /// join with COMPANIES means no row comes back when the employee's COMPANY_CODE has no
        /// matching CompanyCode.
        /// </summary>
        public DataTable GetDepartmentAndSectionByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strQry = "SELECT DEPARTMENT_CODE,SECTION_CODE,COMPANY_CODE,COMPANYNAME FROM EMPLOYEE,COMPANIES WHERE EMPLOYEE.COMPANY_CODE = COMPANIES.COMPANYCODE" +
                            " AND EMP_NO =@EMP_NO";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "EMP_NO", EmpNo }
            };
            try
            {
                strQry = strQry.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(strQry, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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
        /// Adds the hourly rate stored in CASUAL_DEP_RATE for the given department. A row comes
        /// back only when that employee has a rate row for DepCode. DEPARTMENT_CODE in the result
        /// is the employee's own department, which can differ from DepCode.
        /// </summary>
        public DataTable GetDepartmentAndSectionAndRateByEmpNo(string EmpNo, string DepCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strQry = "SELECT EMPLOYEE.DEPARTMENT_CODE,SECTION_CODE,COMPANY_CODE,COMPANYNAME,CASUAL_DEP_RATE.HR_RATE \r\n " +
                            "FROM EMPLOYEE, COMPANIES, CASUAL_DEP_RATE \r\n " +
                            "WHERE EMPLOYEE.COMPANY_CODE = COMPANIES.COMPANYCODE \r\n " +
                            "AND CASUAL_DEP_RATE.DEPARTMENT_CODE =@DEPARTMENT_CODE \r\n " +
                            "AND CASUAL_DEP_RATE.EMP_NO=EMPLOYEE.EMP_NO " +
                            "\r\n AND EMPLOYEE.EMP_NO = @EMP_NO";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "EMP_NO", EmpNo },
                {dbconn.ParamSyntax  + "DEPARTMENT_CODE", DepCode }
            };
            try
            {
                strQry = strQry.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(strQry, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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
        /// Copies the employee number into EMP_PROS.EMP_CODE for the same EMP_NO, only when that
        /// column exists. The UPDATE goes through sp_executesql so that it is compiled only after
        /// the existence check passes. A plain UPDATE naming a missing column would fail when the
        /// batch is compiled.
        /// </summary>
        public void UpdateEmpCodeWithEmpNo(string NewEmpNo, DbConnect dbconn)
        {

            // The value sits inside a literal that is itself inside the N'...' string, so each
            // quote is doubled twice. O'Neil becomes O''''Neil in the batch, O''Neil in the
            // dynamic statement, and O'Neil as the stored value. A null number becomes an empty
            // string.
            string safeEmpNo = (NewEmpNo ?? string.Empty).Replace("'", "''''");

            string strQry = "IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS \r\n" +
                                "    WHERE TABLE_NAME = 'EMP_PROS' AND COLUMN_NAME = 'EMP_CODE') \r\n" +
                                "BEGIN \r\n" +
                                "    EXEC sp_executesql \r\n" +
                                "        N'UPDATE [dbo].[EMP_PROS] SET [EMP_CODE] =  ''" + safeEmpNo + "'' WHERE EMP_NO = ''" + safeEmpNo + "''' \r\n" +
                                "END ";

            try
            {
                // This statement binds no parameters and has no finally block, so the shared param
                // field is left as it was.
                dbconn.ExecuteNonQuery(strQry, dbconn.dbTrans);
                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                {

                    throw new Exception(dbconn.ErrMsg.Trim());

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Selecting all EMP_NO in terms of Tenure Service & ID Category
        public DataTable GetEmpNobyPayTypeAndTenureService(AllowMapping obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
          
            // The CROSS APPLY filters on TENURE_SERV before TOP 1. It therefore takes the latest
            // EMPLOYMT row with that tenure, by EFFECTIVE_DATE and then ID, and an employee
            // qualifies if any of their rows carries it. Employees with no such row drop out.
            // obj.Query.cQuery is appended as raw SQL before the '@' swap.
            string strQry = "SELECT EMPLOYEE.EMP_NO \r\n" +
            "FROM EMPLOYEE \r\n" +
            "CROSS APPLY ( \r\n" +
            "    SELECT TOP 1 TENURE_SERV,EMP_NO \r\n" +
            "    FROM EMPLOYMT M \r\n" +
            "    WHERE M.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
            "	AND M.TENURE_SERV = @TENURE_SERV \r\n" +
            "    ORDER BY M.EFFECTIVE_DATE DESC,ID DESC \r\n" +
            ") M \r\n" +
            "WHERE EMPLOYEE.PAY_TYPE" +
            " = @PAY_TYPE AND EMPLOYEE.EMP_NO <>'' " +obj.Query.cQuery;


            // obj.EMPTYPE is bound as the tenure value and obj.PAYTYPE as the pay type.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "TENURE_SERV", obj.EMPTYPE },
                {dbconn.ParamSyntax  + "PAY_TYPE", obj.PAYTYPE }
            };
            try
            {
                strQry = strQry.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(strQry, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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
        /// Inserts a generator row for the user, and the OUTPUT clause hands back the newly
        /// generated AUTOGENERATE value. ExecuteScalar writes that value into Identity through the
        /// ref argument. The method returns 0 when it completes, and errors reach the caller as
        /// exceptions.
        /// </summary>
        public int InsertAutoGenerateEmpNo(string UserID, ref string Identity, DbConnect dbconn)
        {
            int ret_val = 0;
            string strQry = "INSERT INTO EMPNO_GENERATOR " +
                            "(USERID) OUTPUT Inserted.AUTOGENERATE\r\n" +
                            "Values " +
                             "(@USERID)";

            strQry = strQry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "USERID", UserID }
            };
           
            try
            {
                dbconn.ExecuteScalar(strQry, dbconn.dbTrans, ref Identity, param);
                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
                {

                    throw new Exception(dbconn.ErrMsg.Trim());

                }

            }
            catch (Exception ex)
            {

                ret_val = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }
            return ret_val;
        }

        /// <summary>
        /// Removes the generator row that matches both the user and the generated number, the pair
        /// written by InsertAutoGenerateEmpNo.
        /// </summary>
        public void DeleteAutoGenerateEmpNo(string UserID,string EMP_NO,DbConnect dbconn)
        {
            string strQry = "DELETE FROM EMPNO_GENERATOR WHERE USERID=@USERID AND AUTOGENERATE=@AUTOGENERATE";

            strQry = strQry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax  + "USERID", UserID },
                {dbconn.ParamSyntax  + "AUTOGENERATE", EMP_NO}
            };
            
            try
            {
                dbconn.ExecuteNonQuery(strQry, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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

        //Employees' national ID numbers, for validation
        public DataTable GetNationalIDEmployee(string AllQuery, DbConnect dbconn)
        {
            // The returned rows hold EMP_NO, EMP_NAME and NEW_IC.
            DataTable dt = new DataTable();

            // AllQuery is appended as raw SQL text after the base condition, so it must start with
            // a connector such as AND.
            string strQry = "SELECT EMP_NO,EMP_NAME,NEW_IC FROM EMPLOYEE WHERE EMP_NO <> '' " + AllQuery;


            // No dictionary is bound, so any '@' in AllQuery is only converted to the parameter
            // prefix and is not given a value.
            strQry = strQry.Replace("@", dbconn.ParamSyntax);


            try
            {
                // Passes false where the other methods pass dbconn.dbTrans, and supplies no
                // parameters.
                dbconn.FillTable(strQry, false, ref dt);

                if (!string.IsNullOrEmpty((dbconn.ErrMsg).Trim()))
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
                // The shared field is cleared even though this method never set it.
                param = null;
            }
            return dt;
        }
    }
}
