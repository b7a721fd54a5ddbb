/*
 * Reads and writes the Statutory table, which holds one value (TransValue) per company,
 * transaction type and country, and also reads or updates the EPF, SDF, PAYPARA1, SOCSO, EIS,
 * PCB_F_MY and INCOMETB tables. Every method receives a DbConnect, builds its SQL text and runs it
 * through FillTable, ExecuteScalar or ExecuteNonQuery. Most methods rewrite each '@' to
 * dbconn.ParamSyntax, key the shared param field with that same prefix, run on dbconn.dbTrans, and
 * turn a non-empty ErrMsg into an exception. The methods that call FillTable with false and a ref
 * table skip that ErrMsg check. Methods that take a caller's dictionary add their own keys to it
 * and remove them again when done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class StatutoryDAL
    {
        #region Private Member

        /// <summary>
        /// Parameter dictionary for the call in progress. Most methods replace it and set it to
        /// null in finally, but Statutory_Get_Various_Fields(DbConnect), GetCompany and
        /// GetCompanyWithNoFilterTransvalue leave it set after returning. Because it is an instance
        /// field, two calls running at once on one instance would overwrite each other's
        /// parameters. Methods with a param argument shadow this field, so their assignments touch
        /// only the local argument.
        /// </summary>
        private Dictionary<String, Object> param;

        #endregion

        #region Public Member

        /// <summary>
        /// The SQL strings in this class spell the table name out themselves rather than reading
        /// this constant.
        /// </summary>
        public const string tablename = "Statutory";
        public StatutoryDAL()
        {
        }

        /// <summary>
        /// Adds one Statutory row. Only CompanyCode comes from statutory.Company; TransType,
        /// Country and LabelName all come from statutory.StatutoryCode, with Country taken as the
        /// country's Name and LabelName as the code's Description. The statement runs on
        /// dbconn.dbTrans, so it belongs to whatever transaction the connection currently holds.
        /// </summary>
        public void Insert(Statutory statutory, DbConnect dbconn)
        {
            String strQuery = "Insert Into Statutory ([CompanyCode],[TransType],[TransValue],[Country],[ControlName],[LabelName]) values " +
                                "(@CompanyCode,@TransType,@TransValue,@Country,@ControlName,@LabelName)";
            // Every '@' is turned into the provider's parameter prefix so the placeholders match
            // the dictionary keys below, which are built with the same prefix; an '@' anywhere
            // else in the SQL text would be rewritten too.
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"CompanyCode", statutory.Company.Code },
                { dbconn.ParamSyntax+"TransType", statutory.StatutoryCode.Code },
                { dbconn.ParamSyntax+"TransValue", statutory.TransValue },
                { dbconn.ParamSyntax+"Country", statutory.StatutoryCode.Country.Name },
                { dbconn.ParamSyntax+"ControlName", statutory.ControlName },
                { dbconn.ParamSyntax+"LabelName", statutory.StatutoryCode.Description  }
            };
            try
            {
                dbconn.ExecuteNonQuery(strQuery, dbconn.dbTrans, param);
                // DbConnect reports failures through ErrMsg instead of throwing, so a non-empty
                // trimmed message is raised as an exception here. The same check follows every
                // call in this class that runs on dbconn.dbTrans.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs even when the statement fails, so the field does not keep this row's values
                // once the call ends.
                param = null;
            }
        }
        /// <summary>
        /// Rewrites LabelName from the code's Description for the rows that match the code's
        /// country name, its transaction type and the company, so relabelling a code for one
        /// company leaves other companies' rows unchanged.
        /// </summary>
        public void UpdateLabelNamebyTransTypeandCountry(Statutory statutory, DbConnect dbconn)
        {

            String strQuery = "Update Statutory Set [LabelName]=@LabelName where [Country]=@Country and [TransType]=@TransType and companycode=@companycode";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"TransType", statutory.StatutoryCode.Code },
                { dbconn.ParamSyntax+"Country", statutory.StatutoryCode.Country.Name },
                { dbconn.ParamSyntax+"LabelName", statutory.StatutoryCode.Description  },
                { dbconn.ParamSyntax+"Companycode", statutory.Company.Code  }
            };
            try
            {
                dbconn.ExecuteNonQuery(strQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Sets TransValue for one company's row of a given type. Unlike Insert and
        /// UpdateLabelNamebyTransTypeandCountry, the country here is the company's own country
        /// (Company.CompanyCountry.Country.Name), not the statutory code's country, so a row stored
        /// under a different country is not matched.
        /// </summary>
        public void UpdateTransValuebyTransTypeandCompanyandCountry(Statutory statutory, DbConnect dbconn)
        {

            String strQuery = "Update Statutory Set [TransValue]=@TransValue where [Country]=@Country and [TransType]=@TransType and [CompanyCode]=@CompanyCode";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"TransType", statutory.StatutoryCode.Code },
                { dbconn.ParamSyntax+"Country", statutory.Company.CompanyCountry.Country.Name },
                { dbconn.ParamSyntax+"CompanyCode", statutory.Company.Code  },
                { dbconn.ParamSyntax+"TransValue", statutory.TransValue  }
            };
            try
            {
                dbconn.ExecuteNonQuery(strQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Removes every Statutory row of the company, across all types and countries. When no rows
        /// match, the call succeeds and changes nothing.
        /// </summary>
        public void DeletebyCompany(Company company, DbConnect dbconn)
        {
            String strQuery = "Delete From Statutory where CompanyCode=@CompanyCode";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"CompanyCode", company.Code }
            };
            try
            {
                dbconn.ExecuteNonQuery(strQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Removes the given type and country for all companies at once, because CompanyCode is not
        /// in the WHERE clause; the country is matched by its Name.
        /// </summary>
        public void DeletebyStatutoryCodeandCountry(StatutoryCode staturycode, DbConnect dbconn)
        {
            String strQuery = "Delete From Statutory where TransType=@TransType and Country=@Country";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"TransType", staturycode.Code },
                { dbconn.ParamSyntax+"Country", staturycode.Country.Name }
            };
            try
            {
                dbconn.ExecuteNonQuery(strQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Counts the Statutory rows stored under the country's Name, across all companies and
        /// types.
        /// </summary>
        public int CountryCount(Country country, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            int Count = 0;
            String strQuery = "Select Count(*) From Statutory where Country=@Country";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"Country", country.Name }
            };
            try
            {
                // ExecuteScalar writes the count back through ref into Count, which starts at 0.
                dbconn.ExecuteScalar(strQuery, dbconn.dbTrans, ref Count, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return Count;
        }
        /// <summary>
        /// Counts the rows for the statutory code's country name and type, across all companies.
        /// </summary>
        public int CountryandStatutoryCodeCount(Statutory satutory, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            int Count = 0;
            String strQuery = "SELECT Count(*) FROM Statutory WHERE Country=@Country AND TransType=@TransType";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"Country", satutory.StatutoryCode.Country.Name },
                { dbconn.ParamSyntax+"TransType", satutory.StatutoryCode.Code },
                { dbconn.ParamSyntax+"CompanyCode", satutory.Company.Code }
            };
            try
            {
                dbconn.ExecuteScalar(strQuery, dbconn.dbTrans, ref Count, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return Count;
        }
        /// <summary>
        /// Returns the company's Statutory rows joined to their Statutory_Codes definitions. The
        /// join is a left join, but the WHERE test on Statutory_Codes.COUNTRY drops any row with no
        /// matching code, so the result behaves as an inner join. The country is compared with the
        /// company country's Code here, while LoadbyCompanyandCountry compares it with the Name.
        /// </summary>
        public DataTable LoadbyCompany(Company company, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "Select * From Statutory " +
                               " left join Statutory_Codes on Statutory_Codes.CODE=Statutory.TransType and Statutory_Codes.Country=Statutory.Country" +
                               " where CompanyCode=@CompanyCode " +
                                " AND Statutory_Codes.COUNTRY=@COUNTRY";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"CompanyCode", company.Code },
                { dbconn.ParamSyntax+"COUNTRY", company.CompanyCountry.Country.Code }
            };

            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Uses the same join and company filter as LoadbyCompany but binds the company country's
        /// Name; rows whose code has no Statutory_Codes match are again dropped by the WHERE test
        /// on the joined table.
        /// </summary>
        public DataTable LoadbyCompanyandCountry(Company company, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "Select * From Statutory " +
                                "       left join Statutory_Codes on Statutory_Codes.CODE=Statutory.TransType and Statutory_Codes.Country=Statutory.Country " +
                                "where CompanyCode=@CompanyCode and Statutory_Codes.Country=@Country";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"CompanyCode", company.Code },
                { dbconn.ParamSyntax+"Country", company.CompanyCountry.Country.Name }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns TransValue and the Statutory ID for one company and statutory code. The code is
        /// matched on the joined Statutory_Codes.Code and no country filter applies, so a company
        /// holding that code under two countries gets two rows.
        /// </summary>
        public DataTable LoadTransValuebyCompanyandStatutoryCode(Statutory statutory, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "Select TransValue,Statutory.ID From Statutory " +
                                "       left join Statutory_Codes on Statutory_Codes.CODE=Statutory.TransType and Statutory_Codes.Country=Statutory.Country" +
                                "       where CompanyCode=@CompanyCode and Statutory_Codes.Code=@StatutoryCode";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"CompanyCode", statutory.Company.Code },
                { dbconn.ParamSyntax+"StatutoryCode", statutory.StatutoryCode.Code }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }


            return dt;
        }
        /// <summary>
        /// Lists the CPFACCNO values of one country for a selection list. CODE_DESC shows the value
        /// followed by the company code in brackets, and CODE is the company code with trailing
        /// spaces trimmed. Rows whose company is ALL or NONE, or whose value is '0' or empty, are
        /// left out. Example: value 'X1' for company 'C01' gives CODE_DESC 'X1  [ C01 ]' and CODE
        /// 'C01'.
        /// </summary>
        public DataTable LoadCPFAccNoByEmpNoTPL(Country obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "SELECT TRANSVALUE +'  [ '+ COMPANYCODE +' ]' AS CODE_DESC,RTRIM(COMPANYCODE) CODE,COMPANYCODE FROM STATUTORY WHERE \r\n" +
                    " COUNTRY=@COUNTRY AND TRANSTYPE = 'CPFACCNO' AND COMPANYCODE <> 'ALL' AND COMPANYCODE <> 'NONE' AND TRANSVALUE <> '0'  AND TRANSVALUE <> ''";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"COUNTRY", obj.Code }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Uses the same filter and CODE_DESC as LoadCPFAccNoByEmpNoTPL, but CODE is the TransValue
        /// itself, so two companies sharing a value give two rows with the same CODE.
        /// </summary>
        public DataTable LoadCPFAccNoByEmpNoGARVILIO(Country obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "SELECT TRANSVALUE +'  [ '+ COMPANYCODE +' ]' AS CODE_DESC,TRANSVALUE CODE,COMPANYCODE FROM STATUTORY WHERE \r\n" +
                    " COUNTRY=@COUNTRY AND TRANSTYPE = 'CPFACCNO' AND COMPANYCODE <> 'ALL' AND COMPANYCODE <> 'NONE' AND TRANSVALUE <> '0'  AND TRANSVALUE <> ''";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"COUNTRY", obj.Code }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// CODE_DESC and CODE are both the bare TransValue. DISTINCT also covers COMPANYCODE, so a
        /// value shared by two companies still appears once per company.
        /// </summary>
        public DataTable LoadCPFAccNoByEmpNoSTD(Country obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "SELECT DISTINCT TRANSVALUE AS CODE_DESC,TRANSVALUE CODE ,COMPANYCODE FROM STATUTORY WHERE \r\n" +
                    " COUNTRY=@COUNTRY AND TRANSTYPE = 'CPFACCNO' AND COMPANYCODE <> 'ALL' AND COMPANYCODE <> 'NONE' AND TRANSVALUE <> '0'  AND TRANSVALUE <> ''";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"COUNTRY", obj.Code }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Builds a numbered list of one transaction type's values for companies that have
        /// employees. The inner query pairs each distinct value with 'value [ company ]'
        /// (TRANSCOMP). The outer query appends that pair's ROW_NUMBER, counted in ascending
        /// TRANSCOMP order, and then sorts descending. Example: TRANSCOMP 'A [ C1 ]' and 'A [ C2 ]'
        /// get 1 and 2, giving 'A[1]' and 'A[2]', with C2's row returned first.
        /// </summary>
        public DataTable LoadAllTransValueByCountry(Country obj, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // query.UQuery and query.XQuery are spliced in verbatim after the TRANSTYPE test, so
            // each must be empty or begin with a connector such as AND. Any '@' in them is also
            // rewritten by the Replace below.
            string strQuery = "SELECT TRANSVALUE + '['+ CONVERT(VARCHAR,ROW_NUMBER() OVER (ORDER BY TRANSCOMP))+']' as TRANSVALUE, TRANSCOMP\r\n" +
                              " FROM (\r\n SELECT DISTINCT TRANSVALUE,\r\n" +
                              " TRANSVALUE+ ' [ '+RTRIM(COMPANIES.COMPANYCODE)+' ]' TRANSCOMP \r\n" +
                              "  FROM STATUTORY,COMPANIES,EMPLOYEE \r\n" +
                              "     WHERE COUNTRY = @COUNTRY \r\n" +
                              "     AND TRANSTYPE = @TRANSTYPE \r\n" + query.UQuery + "\r\n" + query.XQuery;
            // The company filter is added whenever CompanySelect differs from string.Empty, and a
            // null CompanySelect also passes this test. The COMPANYCODE parameter is supplied
            // either way.
            strQuery += obj.CompanySelect != string.Empty ? " AND Companies.CompanyCode=@COMPANYCODE" : "";
            // These conditions tie the comma-joined STATUTORY, COMPANIES and EMPLOYEE tables
            // together. Companies without employees drop out, and the one-row-per-employee repeats
            // are folded by the inner DISTINCT.
            strQuery += "\r\n     AND TRANSVALUE NOT IN ('NONE','ALL','','0') \r\n" +
                             "     AND COMPANIES.COMPANYCODE NOT IN ('NONE','ALL') \r\n" +
                             "     AND STATUTORY.COMPANYCODE = COMPANIES.COMPANYCODE \r\n" +
                             "     AND COMPANIES.COMPANYCODE=EMPLOYEE.COMPANY_CODE ";

            // For CPFACCNO only, a value is kept just when some employee of that company carries
            // it as EMPLOYER_CPF_REF.
            strQuery += obj.Type == "CPFACCNO" ? " AND EMPLOYEE.EMPLOYER_CPF_REF = STATUTORY.TRANSVALUE" : "";
            // The derived table must be aliased (A here) for SQL Server to accept the outer SELECT
            // over it.
            strQuery += "\r\n)A order by TRANSCOMP desc";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"COUNTRY", obj.Code },
                { dbconn.ParamSyntax+"TRANSTYPE", obj.Type },
                { dbconn.ParamSyntax+"COMPANYCODE", obj.CompanySelect }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Uses the same joins, filters, numbering and ordering as LoadAllTransValueByCountry, but
        /// rebuilds the displayed TRANSVALUE from a correlated subquery: the company's value for
        /// the same type followed by ' [code] '. Example: value 'A' for company 'C01', numbered 1,
        /// becomes 'A [C01] [1]'.
        /// </summary>
        public DataTable LoadCompanyCodeByCountry(Country obj, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The scalar subquery may return only one value, so SQL Server raises an error if a
            // company has more than one STATUTORY row of this type; the subquery does not filter
            // by country.
            string strQuery = "SELECT TRANSVALUE + '['+ CONVERT(VARCHAR,ROW_NUMBER() OVER (ORDER BY TRANSCOMP))+']' as TRANSVALUE, TRANSCOMP \r\n" +
                                        " FROM(\r\n SELECT DISTINCT (SELECT S.TRANSVALUE FROM STATUTORY S WHERE S.TRANSTYPE=@TRANSTYPE AND S.COMPANYCODE=STATUTORY.COMPANYCODE) + ' ['+ rtrim(Companies.CompanyCode) +'] ' TRANSVALUE,\r\n" +
                                        " TRANSVALUE+ ' [ '+RTRIM(COMPANIES.COMPANYCODE)+' ]' TRANSCOMP \r\n" +
                                        "  FROM STATUTORY,COMPANIES,EMPLOYEE \r\n" +
                                        "     WHERE COUNTRY = @COUNTRY \r\n" +
                                        "     AND TRANSTYPE = @TRANSTYPE \r\n" + query.UQuery + "\r\n" + query.XQuery;
            strQuery += obj.CompanySelect != string.Empty ? " AND Companies.CompanyCode=@COMPANYCODE" : "";
            strQuery += "\r\n     AND TRANSVALUE NOT IN ('NONE','ALL','','0') \r\n" +
                             "     AND COMPANIES.COMPANYCODE NOT IN ('NONE','ALL') \r\n" +
                             "     AND STATUTORY.COMPANYCODE = COMPANIES.COMPANYCODE \r\n" +
                             "     AND COMPANIES.COMPANYCODE=EMPLOYEE.COMPANY_CODE ";

            strQuery += obj.Type == "CPFACCNO" ? " AND EMPLOYEE.EMPLOYER_CPF_REF = STATUTORY.TRANSVALUE" : "";
            strQuery += "\r\n)A order by TRANSCOMP desc";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"COUNTRY", obj.Code },
                { dbconn.ParamSyntax+"TRANSTYPE", obj.Type },
                { dbconn.ParamSyntax+"COMPANYCODE", obj.CompanySelect }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Reads from INCOMETB, not Statutory, the rows whose ID equals obj.ID; an ID with no row
        /// returns an empty table.
        /// </summary>
        public DataTable LoadByID(Cfund obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "SELECT * FROM INCOMETB WHERE \r\n" +
                    " ID=@ID ";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"ID", obj.ID}
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Returns company and CFUND_NO value combinations in several display forms. For example,
        /// company 'C01' with value 'V9' gives CCodeAndTrans 'C01|V9' and TransCCodeComb 'V9
        /// (C01)'. Each part is trimmed and NULL becomes '', so a Statutory row with no matching
        /// company still yields '|V9'. The SQL has no placeholders, and the caller's param goes to
        /// FillTable unchanged.
        /// </summary>
        public DataTable Statutory_Select_for_ddl(DbConnect dbconn, Dictionary<String, Object> param, string tableName = null)
        {
            string strQuery = @"SELECT DISTINCT
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '') AS CCodeAndTrans,
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.Companies.CompanyName)), '') AS CCodeTransCName,
    ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '') + ' (' + ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + ')' AS TransCCodeComb,
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.Companies.RegistrationNumber)), '') AS CCodeTransReg,
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') AS COMPANYCODE,
    ISNULL(RTRIM(LTRIM(dbo.Companies.CompanyName)), '') AS CompanyName,
    ISNULL(RTRIM(LTRIM(dbo.Companies.CompanyName)), '') + ' (' + ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + ')' AS CNameCCode,
    ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '')  AS TRANSVALUE,
    ISNULL(RTRIM(LTRIM(dbo.Companies.RegistrationNumber)), '') AS RegistrationNumber
FROM
    dbo.STATUTORY
    LEFT JOIN dbo.Companies ON dbo.STATUTORY.COMPANYCODE = dbo.Companies.CompanyCode
    LEFT JOIN dbo.EMPLOYEE ON dbo.STATUTORY.COMPANYCODE = dbo.EMPLOYEE.COMPANY_CODE
WHERE
    (dbo.STATUTORY.COMPANYCODE <> 'ALL' AND dbo.STATUTORY.COMPANYCODE <> 'NONE') AND
    dbo.STATUTORY.TRANSTYPE IN ('CFUND_NO')";
            // The returned table carries the caller's tableName.
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Returns the same combinations as Statutory_Select_for_ddl, without CCodeTransCName and
        /// with TRANSTYPE added. Because TRANSTYPE is part of each DISTINCT row, a company holding
        /// the same value under two types gives two rows. The EMPLOYEE join repeats each row once
        /// per employee of the company, and DISTINCT folds those repeats back into one.
        /// </summary>
        public DataTable StatutoryAll_Select_for_ddl_ALL(DbConnect dbconn, Dictionary<String, Object> param, string tableName = null)
        {
            //This SELECT different from the above because includes all the Statutory Codes
            string strQuery = @"SELECT DISTINCT
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '')  AS CCodeAndTrans,
    ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '') + ' (' + ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + ')' AS TransCCodeComb,
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') AS COMPANYCODE,
    ISNULL(RTRIM(LTRIM(dbo.Companies.CompanyName)), '') AS CompanyName,
    ISNULL(RTRIM(LTRIM(dbo.Companies.CompanyName)), '') + ' (' + ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + ')' AS CNameCCode,
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '') + '|' + ISNULL(RTRIM(LTRIM(dbo.Companies.RegistrationNumber)), '') AS CCodeTransReg,
    ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '')  AS TRANSVALUE,
    ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSTYPE)), '') AS TRANSTYPE,
    ISNULL(RTRIM(LTRIM(dbo.Companies.RegistrationNumber)), '') AS RegistrationNumber
FROM
    dbo.STATUTORY
    LEFT JOIN dbo.Companies ON dbo.STATUTORY.COMPANYCODE = dbo.Companies.CompanyCode
    LEFT JOIN dbo.EMPLOYEE ON dbo.STATUTORY.COMPANYCODE = dbo.EMPLOYEE.COMPANY_CODE
WHERE
    (dbo.STATUTORY.COMPANYCODE <> 'ALL' AND dbo.STATUTORY.COMPANYCODE <> 'NONE') AND
    dbo.STATUTORY.TRANSTYPE IN ('CFUND_NO','CSOCSO_NO','FORM_E')";
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }

        public DataTable GetByTransType(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Example of the split: trimmed value 'E1234' gives TRANSVALUE1 to TRANSVALUE4 as '1',
            // '2', '3', '4' and TRANSVALUE5 onward as '', because SUBSTRING past the end returns
            // an empty string.
            string strQuery = @"SELECT DISTINCT
    ISNULL(RTRIM(LTRIM(dbo.Companies.COMPANYCODE)), '') AS COMPANYCODE,
    ISNULL(RTRIM(LTRIM(dbo.Companies.CompanyName)), '') AS CompanyName,
    ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), '')  AS TRANSVALUE,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),2,1)  AS TRANSVALUE1,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),3,1)  AS TRANSVALUE2,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),4,1)  AS TRANSVALUE3,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),5,1)  AS TRANSVALUE4,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),6,1)  AS TRANSVALUE5,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),7,1)  AS TRANSVALUE6,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),8,1)  AS TRANSVALUE7,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),9,1)  AS TRANSVALUE8,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),10,1)  AS TRANSVALUE9,
    SUBSTRING(ISNULL(RTRIM(LTRIM(dbo.STATUTORY.TRANSVALUE)), ''),11,1)  AS TRANSVALUE10,
    ISNULL(RTRIM(LTRIM(dbo.Companies.RegistrationNumber)), '') AS RegistrationNumber
FROM
    dbo.STATUTORY
    LEFT JOIN dbo.Companies ON dbo.STATUTORY.COMPANYCODE = dbo.Companies.CompanyCode
    LEFT JOIN dbo.EMPLOYEE ON dbo.STATUTORY.COMPANYCODE = dbo.EMPLOYEE.COMPANY_CODE
WHERE
    (dbo.STATUTORY.COMPANYCODE <> 'ALL' AND dbo.STATUTORY.COMPANYCODE <> 'NONE') AND
    dbo.STATUTORY.COMPANYCODE IN (SELECT * FROM dbo.GetCycle(@CompanyCode)) AND
    dbo.STATUTORY.TRANSTYPE = @TransType";
            DataTable dt = new DataTable();
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// Turns each company's ASB_NO, CFUND_NO, CPTPTN_NO, CSOCSO_NO, CTABUNG_HAJI_AC, CZAKAT_NO
        /// and FORM_E rows into columns with PIVOT. PIVOT groups by every other inner column, so
        /// the result has one row per company and distinct set of phone numbers, and MAX picks one
        /// value if several rows of a type remain. A stored 'NONE' is shown as ''. A type the
        /// company lacks comes back NULL in the plain columns, and in the display columns built
        /// from it, since concatenating NULL yields NULL.
        /// </summary>
        public DataTable Statutory_Get_Various_Fields(DbConnect dbconn)
        {
            // DataValueField joins nine parts with '|': code, name, CFUND_NO, FORM_E, CSOCSO_NO,
            // registration number, phone, mobile and office phone. NULL and 'NONE' become '', so
            // every separator always appears; a company with only CFUND_NO 'F1' gives
            // 'C01|Name|F1||||||'. FORM_E_1 to FORM_E_12 split out the first 12 characters of
            // FORM_E. The Addresses join is a left join, but the WHERE test on Addresses.Country
            // keeps only companies with a 'C' address in the bound country.
            string strQuery = @"SELECT
    COMPANYCODE, CompanyName, RegistrationNumber,
    CASE WHEN RTRIM(ASB_NO)='NONE' THEN '' ELSE RTRIM(ASB_NO) END AS ASB_NO,
    CASE WHEN RTRIM(CFUND_NO)='NONE' THEN '' ELSE RTRIM(CFUND_NO) END AS CFUND_NO,
    CASE WHEN RTRIM(CPTPTN_NO)='NONE' THEN '' ELSE RTRIM(CPTPTN_NO) END AS CPTPTN_NO,
    CASE WHEN RTRIM(CSOCSO_NO)='NONE' THEN '' ELSE RTRIM(CSOCSO_NO) END AS CSOCSO_NO,
    CASE WHEN RTRIM(CTABUNG_HAJI_AC)='NONE' THEN '' ELSE RTRIM(CTABUNG_HAJI_AC) END AS CTABUNG_HAJI_AC,
    CASE WHEN RTRIM(CZAKAT_NO)='NONE' THEN '' ELSE RTRIM(CZAKAT_NO) END AS CZAKAT_NO,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE RTRIM(FORM_E) END AS FORM_E,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),1,1) END AS FORM_E_1,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),2,1) END AS FORM_E_2,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),3,1) END AS FORM_E_3,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),4,1) END AS FORM_E_4,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),5,1) END AS FORM_E_5,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),6,1) END AS FORM_E_6,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),7,1) END AS FORM_E_7,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),8,1) END AS FORM_E_8,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),9,1) END AS FORM_E_9,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),10,1) END AS FORM_E_10,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),11,1) END AS FORM_E_11,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),12,1) END AS FORM_E_12,

    ISNULL(COMPANYCODE, '') + '|' +
    ISNULL(CompanyName, '') + '|' +
    CASE WHEN (RTRIM(CFUND_NO)='NONE' OR CFUND_NO IS NULL) THEN '' ELSE RTRIM(CFUND_NO) END + '|' +
    CASE WHEN (RTRIM(FORM_E)='NONE' OR FORM_E IS NULL) THEN '' ELSE RTRIM(FORM_E) END + '|' +
    CASE WHEN (RTRIM(CSOCSO_NO)='NONE' OR CSOCSO_NO IS NULL) THEN '' ELSE RTRIM(CSOCSO_NO) END + '|' +
    ISNULL(RegistrationNumber, '') + '|' +
    ISNULL(RTRIM(PhoneNumber), '') + '|' +
    ISNULL(RTRIM(MobileNumber), '') + '|' +
    ISNULL(RTRIM(OFFICEPHONE), '') AS DataValueField,

    CFUND_NO + ' (' + CompanyName + ')' AS CFundNo_CompName, FORM_E + ' (' + CompanyName + ')' AS FormE_CompName,
    CompanyName + ' (' + COMPANYCODE + ')' AS CompName_CCode,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '(' + COMPANYCODE + ')' ELSE RTRIM(FORM_E) + ' (' + COMPANYCODE + ')' END AS FormE_CCode
FROM
    (
    SELECT
        COMPANYCODE, CompanyName, RegistrationNumber, TRANSTYPE, TRANSVALUE, PhoneNumber, MobileNumber, OFFICEPHONE
    FROM
        (
            SELECT RTRIM(dbo.Companies.COMPANYCODE) AS COMPANYCODE, RTRIM(dbo.Companies.CompanyName) AS CompanyName, RTRIM(dbo.Companies.RegistrationNumber) AS RegistrationNumber,
            dbo.STATUTORY.TRANSTYPE, dbo.STATUTORY.TRANSVALUE, dbo.Addresses.PhoneNumber, dbo.Addresses.MobileNumber, dbo.Addresses.OFFICEPHONE
            FROM dbo.STATUTORY
            LEFT JOIN dbo.Companies ON dbo.STATUTORY.COMPANYCODE = dbo.Companies.CompanyCode
            LEFT JOIN dbo.EMPLOYEE ON dbo.STATUTORY.COMPANYCODE = dbo.EMPLOYEE.COMPANY_CODE
            LEFT JOIN dbo.Addresses ON dbo.STATUTORY.COMPANYCODE = dbo.Addresses.COMPANYCODE AND dbo.Addresses.AddressType = 'C'
            WHERE dbo.STATUTORY.COMPANYCODE <> 'ALL' AND dbo.STATUTORY.COMPANYCODE <> 'NONE' AND dbo.Addresses.Country = @ErrMsg 
        ) AS TBL
    ) AS D
    PIVOT
    (
        MAX(TRANSVALUE)
        FOR TRANSTYPE IN (ASB_NO, CFUND_NO, CPTPTN_NO, CSOCSO_NO, CTABUNG_HAJI_AC, CZAKAT_NO, FORM_E)
    ) PIV;";
            DataTable dt = new DataTable();
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            // The @ErrMsg placeholder is filled from dbconn.ErrMsg, so the country compared with
            // Addresses.Country is whatever text the connection holds in ErrMsg at the time of the
            // call.
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"ErrMsg", dbconn.ErrMsg}
            };
            // This FillTable overload is not followed by an ErrMsg check, and the param field
            // stays set after the call.
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }
        public DataTable Statutory_Get_Various_Fields(DbConnect dbconn, Dictionary<String, Object> param)
        {
            // Reading param["Query"] throws KeyNotFoundException when the caller's dictionary has
            // no "Query" entry, before any SQL is sent.
            string strQuery = @"SELECT
    COMPANYCODE, CompanyName, RegistrationNumber,
    CASE WHEN RTRIM(ASB_NO)='NONE' THEN '' ELSE RTRIM(ASB_NO) END AS ASB_NO,
    CASE WHEN RTRIM(CFUND_NO)='NONE' THEN '' ELSE RTRIM(CFUND_NO) END AS CFUND_NO,
    CASE WHEN RTRIM(CPTPTN_NO)='NONE' THEN '' ELSE RTRIM(CPTPTN_NO) END AS CPTPTN_NO,
    CASE WHEN RTRIM(CSOCSO_NO)='NONE' THEN '' ELSE RTRIM(CSOCSO_NO) END AS CSOCSO_NO,
    CASE WHEN RTRIM(CTABUNG_HAJI_AC)='NONE' THEN '' ELSE RTRIM(CTABUNG_HAJI_AC) END AS CTABUNG_HAJI_AC,
    CASE WHEN RTRIM(CZAKAT_NO)='NONE' THEN '' ELSE RTRIM(CZAKAT_NO) END AS CZAKAT_NO,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE RTRIM(FORM_E) END AS FORM_E,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),1,1) END AS FORM_E_1,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),2,1) END AS FORM_E_2,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),3,1) END AS FORM_E_3,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),4,1) END AS FORM_E_4,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),5,1) END AS FORM_E_5,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),6,1) END AS FORM_E_6,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),7,1) END AS FORM_E_7,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),8,1) END AS FORM_E_8,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),9,1) END AS FORM_E_9,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),10,1) END AS FORM_E_10,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),11,1) END AS FORM_E_11,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '' ELSE SUBSTRING(RTRIM(FORM_E),12,1) END AS FORM_E_12,

    ISNULL(COMPANYCODE, '') + '|' +
    ISNULL(CompanyName, '') + '|' +
    CASE WHEN (RTRIM(CFUND_NO)='NONE' OR CFUND_NO IS NULL) THEN '' ELSE RTRIM(CFUND_NO) END + '|' +
    CASE WHEN (RTRIM(FORM_E)='NONE' OR FORM_E IS NULL) THEN '' ELSE RTRIM(FORM_E) END + '|' +
    CASE WHEN (RTRIM(CSOCSO_NO)='NONE' OR CSOCSO_NO IS NULL) THEN '' ELSE RTRIM(CSOCSO_NO) END + '|' +
    ISNULL(RegistrationNumber, '') + '|' +
    ISNULL(RTRIM(PhoneNumber), '') + '|' +
    ISNULL(RTRIM(MobileNumber), '') + '|' +
    ISNULL(RTRIM(OFFICEPHONE), '') + '|' +
    CASE WHEN (RTRIM(CZAKAT_NO)='NONE' OR CZAKAT_NO IS NULL) THEN '' ELSE RTRIM(CZAKAT_NO) END AS DataValueField,

    CFUND_NO + ' (' + CompanyName + ')' AS CFundNo_CompName, FORM_E + ' (' + CompanyName + ')' AS FormE_CompName,
    CompanyName + ' (' + COMPANYCODE + ')' AS CompName_CCode,
    CASE WHEN RTRIM(FORM_E)='NONE' THEN '(' + COMPANYCODE + ')' ELSE RTRIM(FORM_E) + ' (' + COMPANYCODE + ')' END AS FormE_CCode,
    CSOCSO_NO + ' (' + CompanyName + ')' AS CSocsoNo_CompName, RTRIM(CZAKAT_NO) + ' (' + CompanyName + ')' AS CZakatNo_CompName 
FROM
    (
    SELECT
        COMPANYCODE, CompanyName, RegistrationNumber, TRANSTYPE, TRANSVALUE, PhoneNumber, MobileNumber, OFFICEPHONE
    FROM
        (
            SELECT RTRIM(dbo.Companies.COMPANYCODE) AS COMPANYCODE, RTRIM(dbo.Companies.CompanyName) AS CompanyName, RTRIM(dbo.Companies.RegistrationNumber) AS RegistrationNumber,
            dbo.STATUTORY.TRANSTYPE, dbo.STATUTORY.TRANSVALUE, dbo.Addresses.PhoneNumber, dbo.Addresses.MobileNumber, dbo.Addresses.OFFICEPHONE
            FROM dbo.STATUTORY
            LEFT JOIN dbo.Companies ON dbo.STATUTORY.COMPANYCODE = dbo.Companies.CompanyCode
            LEFT JOIN dbo.EMPLOYEE ON dbo.STATUTORY.COMPANYCODE = dbo.EMPLOYEE.COMPANY_CODE
            LEFT JOIN dbo.Addresses ON dbo.STATUTORY.COMPANYCODE = dbo.Addresses.COMPANYCODE AND dbo.Addresses.AddressType = 'C'
            WHERE dbo.STATUTORY.COMPANYCODE <> 'ALL' AND dbo.STATUTORY.COMPANYCODE <> 'NONE' AND dbo.Addresses.Country = @Country
            " + param["Query"] + @"
        ) AS TBL
    ) AS D
    PIVOT
    (
        MAX(TRANSVALUE)
        FOR TRANSTYPE IN (ASB_NO, CFUND_NO, CPTPTN_NO, CSOCSO_NO, CTABUNG_HAJI_AC, CZAKAT_NO, FORM_E)
    ) PIV;";
            // The whole caller dictionary, including the "Query" entry, is handed to FillTable
            // with no ErrMsg check afterwards.
            DataTable dt = new DataTable();
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// Runs the same query as the Statutory-based overload, taking the company and statutory
        /// codes as plain strings.
        /// </summary>
        public DataTable LoadTransValuebyCompanyandStatutoryCode(string CompanyCode, string StatutoryCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strQuery = "Select TransValue,Statutory.ID From Statutory " +
                                "       left join Statutory_Codes on Statutory_Codes.CODE=Statutory.TransType and Statutory_Codes.Country=Statutory.Country" +
                                "       where CompanyCode=@CompanyCode and Statutory_Codes.Code=@StatutoryCode";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"CompanyCode", CompanyCode },
                { dbconn.ParamSyntax+"StatutoryCode", StatutoryCode }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }


            return dt;
        }
        public DataTable LoadddlAge(AccessToken accesstoken, DbConnect dbconn, Dictionary<String, Object> param)
        {
            DataTable dt = new DataTable();
            string strQuery = "SELECT EPF_AGE_TYPE,EPF_DESC FROM EPF WHERE [YEAR] = @LoginYear";
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Adds an EPF_CLASS filter to the age-type list. The class name is written into the
        /// caller's dictionary, or into a new one if none was passed, and removed again in finally
        /// so the caller can reuse the dictionary for the next query.
        /// </summary>
        public DataTable LoadddlAge(AccessToken accesstoken, DbConnect dbconn, Dictionary<String, Object> param, string CLASSNAME)
        {
            DataTable dt = new DataTable();
            string strQuery = @"SELECT EPF_AGE_TYPE,EPF_DESC 
                            FROM EPF 
                            WHERE [YEAR] = @LoginYear
                            AND EPF_CLASS = @sqlParaClassName                          
                           ";
            if (param == null)
                param = new Dictionary<String, Object>();
            // The indexer overwrites an existing entry instead of throwing. A null CLASSNAME
            // becomes '' so the filter compares against an empty class; a NULL parameter would
            // match no row under '='.
            param[dbconn.ParamSyntax + "sqlParaClassName"] = CLASSNAME ?? string.Empty;
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs on success and failure alike, so a key from this call is never left behind
                // in the caller's dictionary.
                param.Remove(dbconn.ParamSyntax + "sqlParaClassName");
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Reads the EPF rows for one age type and the year held in param.
        /// </summary>
        public DataTable LoadEPF(AccessToken accesstoken, DbConnect dbconn, string AgeRange, Dictionary<String, Object> param)
        {
            DataTable dt = new DataTable();
            string strQuery = "SELECT * FROM EPF WHERE EPF_AGE_TYPE= @sqlParaAgeRange AND [YEAR] = @LoginYear";
            // Add throws ArgumentException if the dictionary already holds the age key, and throws
            // a null-reference error when param is null, in both cases before the query runs.
            param.Add(dbconn.ParamSyntax + "sqlParaAgeRange", AgeRange);
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Removing the key even when the query fails lets the caller pass the same
                // dictionary to LoadEPF again without hitting the duplicate-key error above.
                param.Remove(dbconn.ParamSyntax + "sqlParaAgeRange");
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Adds the EPF_CLASS filter. Unlike the four-argument overload, this one accepts a null
        /// dictionary and existing keys by writing through the indexer.
        /// </summary>
        public DataTable LoadEPF(AccessToken accesstoken, DbConnect dbconn, string AgeRange, Dictionary<String, Object> param, string ClassName)
        {
            DataTable dt = new DataTable();
            string strQuery = @"SELECT * FROM EPF 
                            WHERE EPF_AGE_TYPE = @sqlParaAgeRange
                            AND EPF_CLASS = @sqlParaClassName
                            AND [YEAR] = @LoginYear
                           ";
            if (param == null)
                param = new Dictionary<String, Object>();
            // A null age range or class name becomes '', so the query looks for empty values
            // rather than comparing with NULL, which would match no row.
            param[dbconn.ParamSyntax + "sqlParaAgeRange"] = AgeRange ?? string.Empty;
            param[dbconn.ParamSyntax + "sqlParaClassName"] = ClassName ?? string.Empty;
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Both added keys are removed whether or not the query succeeds, leaving the
                // caller's dictionary as it was apart from any entries these keys overwrote.
                param.Remove(dbconn.ParamSyntax + "sqlParaAgeRange");
                param.Remove(dbconn.ParamSyntax + "sqlParaClassName");
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Returns the SDF rate, maximum and minimum whose PeriodStart to PeriodEnd range contains
        /// PERIOD. BETWEEN includes both ends, so a PERIOD equal to PeriodEnd still matches. A
        /// period outside every range gives an empty table, and overlapping ranges give more than
        /// one row.
        /// </summary>
        public DataTable LoadSDF(AccessToken accesstoken, DbConnect dbconn, string PERIOD)
        {
            DataTable dt = new DataTable();
            String strQuery = @"SELECT SDF,SDF_MAX,SDF_MIN FROM SDF
 WHERE @PERIOD BETWEEN PeriodStart AND PeriodEnd";
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"PERIOD", PERIOD}
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// DISTINCT returns one row for each distinct pair of the two PAYPARA1 settings. This
        /// FillTable overload takes no parameters.
        /// </summary>
        public DataTable LoadPaypara1(AccessToken accesstoken, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strQuery = "SELECT DISTINCT PCB_BY_FORMULA,CP39_IN_NETT_TAX_AMT FROM PAYPARA1";
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Returns every SOCSO row, with no filter.
        /// </summary>
        public DataTable LoadSocso(AccessToken accesstoken, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strQuery = "SELECT * FROM SOCSO";
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }


        /// <summary>
        /// Updates rate tables from one Statutory object, choosing the statement by TABLENAME.
        /// SOCSO and EIS share one column set and are updated by ID. EPF runs three statements in
        /// one batch: the EPF row for the age type, class and year, then the SDF rows whose period
        /// range contains PERIOD, then every PAYPARA1 row, since that last UPDATE has no WHERE.
        /// </summary>
        public void Update(Statutory obj, DbConnect dbconn, string TABLENAME, string PERIOD, AccessToken accesstoken)
        {
            string strQuery = "";
            if (TABLENAME.ToString() == "SOCSO" || TABLENAME.ToString() == "EIS")
            {
                // TABLENAME is concatenated into the SQL text; the test above admits only SOCSO or
                // EIS into this branch.
                strQuery = @"UPDATE " + TABLENAME + @" 
 SET WAGES_FROM=@WAGES_FROM, WAGES_TO=@WAGES_TO, TYPE1_ER=@TYPE1_ER, TYPE1_EE=@TYPE1_EE,TYPE2_ER=@TYPE2_ER, TYPE3_ER=@TYPE3_ER
 WHERE ID=@ID";
                strQuery.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, Object>();
                param.Add(dbconn.GetParamSyntax() + "ID", obj.ID);
                param.Add(dbconn.GetParamSyntax() + "WAGES_FROM", obj.WAGES_FROM);
                param.Add(dbconn.GetParamSyntax() + "WAGES_TO", obj.WAGES_TO);
                param.Add(dbconn.GetParamSyntax() + "TYPE1_ER", obj.TYPE1_ER);
                param.Add(dbconn.GetParamSyntax() + "TYPE1_EE", obj.TYPE1_EE);
                param.Add(dbconn.GetParamSyntax() + "TYPE2_ER", obj.TYPE2_ER);
                param.Add(dbconn.GetParamSyntax() + "TYPE3_ER", obj.TYPE3_ER);
            }
            else if (TABLENAME.ToString() == "EPF")
            {
                // The three UPDATE statements go out as one command, so they run on the same
                // connection and transaction, in the order written.
                strQuery = @"UPDATE EPF 
 SET EPF_DESC=@DESC, AGE_FROM=@AGEFROM, AGE_TO=@AGETO,SALARY_TO1=@SALARY_TO1, EMP_ER2=@EMP_ER2,EMP_ER1=@EMP_ER1, EMP_EE2=@EMP_EE2, EMP_EE1=@EMP_EE1
 WHERE EPF_AGE_TYPE=@AGE_TYPE AND [YEAR] = @LoginYear AND EPF_CLASS = @EPF_CLASS
 UPDATE SDF
 SET SDF=@SDF,SDF_MAX=@SDF_MAX,SDF_MIN=@SDF_MIN
 WHERE @sqlParaPeriod BETWEEN PeriodStart AND PeriodEnd
 UPDATE PAYPARA1
 SET PCB_BY_FORMULA=@PCB_BY_FORMULA,CP39_IN_NETT_TAX_AMT=@CP39_IN_NETT_TAX_AMT";
                strQuery.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, Object>();
                param.Add(dbconn.GetParamSyntax() + "DESC", obj.DESCRIPTION);
                param.Add(dbconn.GetParamSyntax() + "AGEFROM", obj.AGEFROM);
                param.Add(dbconn.GetParamSyntax() + "AGETO", obj.AGETO);
                param.Add(dbconn.GetParamSyntax() + "SALARY_TO1", obj.SALARY1);
                param.Add(dbconn.GetParamSyntax() + "EMP_ER2", obj.EMPER2);
                param.Add(dbconn.GetParamSyntax() + "EMP_ER1", obj.EMPER1);
                param.Add(dbconn.GetParamSyntax() + "EMP_EE2", obj.EMPEE2);
                param.Add(dbconn.GetParamSyntax() + "EMP_EE1", obj.EMPEE1);
                param.Add(dbconn.GetParamSyntax() + "AGE_TYPE", obj.AgeType);
                param.Add(dbconn.GetParamSyntax() + "EPF_CLASS", obj.EPFCLASS);
                param.Add(dbconn.GetParamSyntax() + "SDF", obj.HRDP);
                param.Add(dbconn.GetParamSyntax() + "SDF_MAX", obj.MAXSALARY);
                param.Add(dbconn.GetParamSyntax() + "SDF_MIN", obj.MINCONTRI);
                param.Add(dbconn.GetParamSyntax() + "PCB_BY_FORMULA", obj.PCB_BY_FORMULA);
                param.Add(dbconn.GetParamSyntax() + "CP39_IN_NETT_TAX_AMT", obj.INCLUDECODE);
                // LoginYear is the first four characters of PERIOD; for example '202403' gives
                // '2024'. A PERIOD shorter than four characters throws ArgumentOutOfRangeException
                // here, before any SQL runs.
                param.Add(dbconn.GetParamSyntax() + "LoginYear", PERIOD.Substring(0, 4));
                // The full PERIOD selects the SDF rows through BETWEEN, while the four-character
                // LoginYear selects the EPF year.
                param.Add(dbconn.GetParamSyntax() + "sqlParaPeriod", PERIOD);
            }
            try
            {
                dbconn.ExecuteNonQuery(strQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param.Remove(dbconn.GetParamSyntax() + "sqlParaPeriod");
                param = null;
            }
        }
        /// <summary>
        /// Returns one company's CFUND_NO, CSOCSO_NO and FORM_E values as EPF_AC_NO, SOCSO_NO and
        /// INCO_NO in one row. PIVOT groups by COUNTRY and COMPANYCODE, the only other columns of
        /// the inner select, so there is at most one row per company in 'MALAYSIA'. A company
        /// holding only other types still gets a row, with NULL in all three columns.
        /// </summary>
        public DataRow GetEmployerStatutoryByCompanyMY(DbConnect dbconn, string companycode)
        {
            DataTable dt = new DataTable();
            String strQuery = @"SELECT pvt.CFUND_NO 'EPF_AC_NO',pvt.CSOCSO_NO 'SOCSO_NO',PVT.FORM_E 'INCO_NO'
 FROM (SELECT TRANSTYPE, TRANSVALUE,COUNTRY,COMPANYCODE FROM STATUTORY) AS a 
 PIVOT  
 (max(TRANSVALUE) FOR TRANSTYPE in  ([CFUND_NO],[CSOCSO_NO],[FORM_E])) AS pvt 
 where pvt.COUNTRY = 'MALAYSIA' AND pvt.COMPANYCODE = @COMPANYCODE";
            // Filtering on COUNTRY and COMPANYCODE after the pivot works because both survive as
            // grouping columns.
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax +"COMPANYCODE", companycode  }
            };
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            // null is returned only when the company has no STATUTORY row in 'MALAYSIA'; otherwise
            // the single pivoted row is returned.
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }
        /// <summary>
        /// Returns every EIS row, with no filter. Update's EIS branch writes the WAGES_FROM to
        /// TYPE3_ER columns of these rows by ID.
        /// </summary>
        public DataTable LoadEis(AccessToken accesstoken, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strQuery = "SELECT * FROM EIS";
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Reads PCB_F_MY for the year held in the caller's param, ordered by TAX_CATEGORY. ISNULL
        /// gives 0.00 for any missing F_ column, so those columns never come back as DBNull.
        /// </summary>
        public DataTable LoadPcb(AccessToken accesstoken, DbConnect dbconn, Dictionary<String, Object> param)
        {
            DataTable dt = new DataTable();
            string strQuery = @"SELECT ID, TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO, ISNULL(F_M, 0.00) [F_M], ISNULL(F_R, 0.00) [F_R],ISNULL(F_B, 0.00) [F_B],ISNULL(F_D, 0.00) [F_D],ISNULL(F_S, 0.00) [F_S],ISNULL(F_DU, 0.00) [F_DU],ISNULL(F_SU, 0.00) [F_SU],ISNULL(F_C, 0.00) [F_C]
FROM PCB_F_MY WHERE [YEAR] = @LoginYear
ORDER BY TAX_CATEGORY";
            try
            {
                dbconn.FillTable(strQuery, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Returns the distinct company codes that hold accNo as their value for transType,
        /// skipping the ALL and NONE codes. No country filter applies, so matching companies of
        /// every country are returned.
        /// </summary>
        public DataTable GetCompany(DbConnect dbconn, string accNo, string transType)
        {
            string strQuery = @"SELECT DISTINCT COMPANYCODE FROM STATUTORY WHERE TRANSTYPE = @transType AND TRANSVALUE = @accNo AND COMPANYCODE NOT IN ('ALL', 'NONE') 
";
            DataTable dt = new DataTable();
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"transType", transType},
                { dbconn.ParamSyntax+"accNo", accNo }
            };
            // No ErrMsg check follows this FillTable call, and the param field stays set
            // afterwards.
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// Works like GetCompany without the value test: it returns every company with any row of
        /// transType, including rows whose value is '' or 'NONE'.
        /// </summary>
        public DataTable GetCompanyWithNoFilterTransvalue(DbConnect dbconn, string transType)
        {
            string strQuery = @"SELECT DISTINCT COMPANYCODE FROM STATUTORY WHERE TRANSTYPE = @transType AND COMPANYCODE NOT IN ('ALL', 'NONE') 
";
            DataTable dt = new DataTable();
            strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<String, Object>()
            {
                { dbconn.ParamSyntax+"transType", transType}
            };
            dbconn.FillTable(strQuery, false, ref dt, param);
            return dt;
        }
        #endregion
    }

}
