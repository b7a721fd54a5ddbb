/*
 * Reads and writes income tax bracket rows (from/to amount, percent, category, year, company) in
 * INCOMETB and in INDO_TAX_2024, through a DbConnect the caller supplies. Each method writes SQL
 * with '@' markers and rewrites every '@' to dbconn.ParamSyntax. It then fills the shared param
 * dictionary with keys built from the same prefix and runs the statement under dbconn.dbTrans. A
 * non-empty dbconn.ErrMsg afterwards is turned into an exception. No method here commits or rolls
 * back, so the owner of dbconn decides whether the changes persist.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class IncomeTaxDAL
    {
        /// <summary>
        /// Every method replaces this dictionary before its statement runs. The write methods and
        /// InitializeIncomeTax set it to null in finally, while the load methods leave their last
        /// dictionary in place.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "INCOMETB";
       
        public const string tablename2024 = "INDO_TAX_2024";
        public IncomeTaxDAL()
        { }

        /// <summary>
        /// Returns the brackets of every category for the fund's period year and company code.
        /// </summary>
        public DataTable LoadAll(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = "SELECT * FROM INCOMETB WHERE [YEAR]=@YEAR AND COMPANY_CODE=@COMPANY_CODE";
            DataTable dt = new DataTable();
            try
            {
                // Replace rewrites every '@' in the text, so '@' may appear only as a parameter
                // marker. The dictionary keys use the same prefix so they match, e.g. with a
                // ParamSyntax of ":" the marker "@YEAR" becomes ":YEAR" and the key is ":YEAR".
                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "YEAR", fund.Period.Year },
                    { dbconn.ParamSyntax + "COMPANY_CODE", fund.Companycode }
                };
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, ref dt, param);
                // A failed fill is reported through ErrMsg, and this check raises it, so the
                // caller never gets an empty table in place of an error.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }

        public DataTable LoadAll2024(string Year, string InCateGory, DbConnect dbconn)
        {
            // A null list is treated as empty. Splitting "" still yields one element, so the query
            // then matches rows whose CATEGORY is the empty string.
            string[] categories = (InCateGory ?? string.Empty).Split(',');
            List<string> categoryNames = new List<string>();
            for (int i = 0; i < categories.Length; i++)
            {
                categoryNames.Add("@CATEGORY" + i);
            }
            // Only the generated marker names go into the SQL text; the category values themselves
            // are bound as parameters below.
            string sqlQuery = @"SELECT * FROM INDO_TAX_2024 WHERE YEAR=@YEAR AND CATEGORY IN (" + string.Join(",", categoryNames) + ")";
            DataTable dt = new DataTable();
            try
            {
                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "YEAR", Year }
                };
                for (int i = 0; i < categories.Length; i++)
                {
                    // Index i pairs each value with the marker made for it in the first loop.
                    // Whitespace is trimmed first, so a quote after a space is still stripped.
                    param.Add(dbconn.ParamSyntax + "CATEGORY" + i, categories[i].Trim().Trim('\''));
                }
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }
        
        /// <summary>
        /// Filters by year and category (fund.CAT in FORWHAT) across all companies, unlike
        /// LoadAllByYearCatCom.
        /// </summary>
        public DataTable LoadAllByKey(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = "SELECT * FROM INCOMETB WHERE [YEAR]=@YEAR AND FORWHAT=@FORWHAT";
            DataTable dt = new DataTable();
            try
            {
                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "YEAR", fund.Period.Year },
                    { dbconn.ParamSyntax + "FORWHAT", fund.CAT }
                };
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }

        /// <summary>
        /// Same as LoadAllByKey but also restricted to fund.Companycode.
        /// </summary>
        public DataTable LoadAllByYearCatCom(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = "SELECT * FROM INCOMETB WHERE [YEAR]=@YEAR AND FORWHAT=@FORWHAT and COMPANY_CODE = @COMPANYCODE";
            DataTable dt = new DataTable();
            try
            {
                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "YEAR", fund.Period.Year },
                    { dbconn.ParamSyntax + "FORWHAT", fund.CAT },
                    { dbconn.ParamSyntax + "COMPANYCODE" , fund.Companycode}
                };
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }

        /// <summary>
        /// Adds one bracket row from the fund's amounts, rate, category, year and company. No ID is
        /// supplied here.
        /// </summary>
        public void Insert(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = @"INSERT INTO INCOMETB
 ([FM_AMOUNT] 
 ,[TO_AMOUNT] 
 ,[_PERCENT] 
 ,[FORWHAT] 
 ,[YEAR],[COMPANY_CODE]) 
  VALUES 
 (@FM_AMOUNT, @TO_AMOUNT, @_PERCENT, @FORWHAT,@YEAR, @COMPANY_CODE ) ";
            // The column names in this verbatim string contain no '@', so only the six value
            // markers are rewritten.
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "FM_AMOUNT", fund.FROM_SALARY },
                    { dbconn.ParamSyntax + "TO_AMOUNT", fund.TO_SALARY },
                    { dbconn.ParamSyntax + "_PERCENT", fund.RATE },
                    { dbconn.ParamSyntax + "FORWHAT", fund.CAT },
                    { dbconn.ParamSyntax + "YEAR", fund.Period.Year },
                    { dbconn.ParamSyntax + "COMPANY_CODE", fund.Companycode }
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Changes only the amounts and rate of the INCOMETB row whose ID is fund.ID; category,
        /// year and company stay as stored. An ID that matches no row gives no error.
        /// </summary>
        public void Update(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = @"
 UPDATE INCOMETB
 SET  [FM_AMOUNT]=@FM_AMOUNT,
      [TO_AMOUNT]=@TO_AMOUNT,
      [_PERCENT]=@_PERCENT
 WHERE  [ID] = @ID";
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "FM_AMOUNT", fund.FROM_SALARY },
                    { dbconn.ParamSyntax + "TO_AMOUNT", fund.TO_SALARY },
                    { dbconn.ParamSyntax + "_PERCENT", fund.RATE },
                    { dbconn.ParamSyntax + "ID", fund.ID }
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Same update as Update, aimed at INDO_TAX_2024 instead of INCOMETB.
        /// </summary>
        public void Update2024(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = @"
 UPDATE INDO_TAX_2024
 SET  [FM_AMOUNT]=@FM_AMOUNT,
      [TO_AMOUNT]=@TO_AMOUNT,
      [_PERCENT]=@_PERCENT
 WHERE  [ID] = @ID";
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "FM_AMOUNT", fund.FROM_SALARY },
                    { dbconn.ParamSyntax + "TO_AMOUNT", fund.TO_SALARY },
                    { dbconn.ParamSyntax + "_PERCENT", fund.RATE },
                    { dbconn.ParamSyntax + "ID", fund.ID }
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Removes one INCOMETB row by fund.ID.
        /// </summary>
        public void Delete(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = "DELETE FROM INCOMETB WHERE ID = @ID";
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "ID", fund.ID }
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Removes every INCOMETB row for the company, across all years and categories.
        /// </summary>
        public void DeleteByCompanyCode(string CompanyCode, DbConnect dbconn)
        {
            string sqlQuery = "DELETE FROM INCOMETB WHERE COMPANY_CODE = @COMPANY_CODE";
            sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "COMPANY_CODE", CompanyCode }
                };

            try
            {
                dbconn.ExecuteNonQuery(sqlQuery, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Rebuilds period.IniYear's rows as a copy of the year before and returns the resulting
        /// row count. For IniYear 2025, rows for 2025 are deleted, rows for 2024 are inserted again
        /// with YEAR 2024+1 = 2025, and the count of 2025 rows is returned. The delete and copy
        /// cover all companies.
        /// </summary>
        public int InitializeIncomeTax(Period period, DbConnect dbconn)
        {
            // ExecuteScalar fills this by ref. It stays 0 unless the count comes back, e.g. when
            // the prior year had no rows.
            int recordExists = 0;
            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "Year", period.IniYear}
                };
            // SET NOCOUNT ON stops the DELETE and INSERT from producing row-count messages, so the
            // final SELECT COUNT(*) is what ExecuteScalar reads.
            string sqlQuery = @"BEGIN 
 SET NOCOUNT ON 
 BEGIN 
 DELETE FROM INCOMETB WHERE [YEAR]= @YEAR 
 INSERT INTO  INCOMETB ([YEAR],FM_AMOUNT,TO_AMOUNT,_PERCENT,FORWHAT,COMPANY_CODE) 
 SELECT 
 Convert(INT,[YEAR])+1 AS [YEAR], 
 FM_AMOUNT,TO_AMOUNT,_PERCENT,FORWHAT,COMPANY_CODE 
 FROM  INCOMETB 
 WHERE [YEAR] = @YEAR - 1 
 END 
 SELECT COUNT(*) AS[ROWCOUNT] FROM  INCOMETB WHERE [YEAR]= @YEAR 
 END ";
            try
            {
                // One round trip runs the delete, the copy and the count together inside the
                // caller's transaction.
                dbconn.ExecuteScalar(sqlQuery, dbconn.dbTrans, ref recordExists, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return recordExists;
        }

        /// <summary>
        /// Initialize Master Data
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void InsertDefaultIncomeTax(Cfund obj, DbConnect dbconn)
        {

            // Only year and company are passed to InsertIncomeTaxRates; which rows it writes is
            // decided inside that procedure.
            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "Year", obj.Period.Year},
                    {dbconn.ParamSyntax + "CompanyCode", obj.Companycode}
                };

            try
            {
                // The procedure runs in the same transaction as the other calls here, so its rows
                // commit or roll back with them.
                dbconn.ExecuteStoredProcedure("InsertIncomeTaxRates", dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns the company's brackets for the year, limited to the nine FORWHAT codes listed in
        /// the SQL. Rows with any other category are left out.
        /// </summary>
        public DataTable LoadIncomeTax(Cfund fund, DbConnect dbconn)
        {
            string sqlQuery = "SELECT * FROM INCOMETB WHERE COMPANY_CODE = @COMPANYCODE AND [YEAR]=@YEAR AND FORWHAT IN ('JHE','JHR','JIT','NEE','NER','JPE','JPR','JKK','JKM')";
            DataTable dt = new DataTable();
            try
            {
                sqlQuery = sqlQuery.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "YEAR", fund.Period.Year },
                    { dbconn.ParamSyntax + "COMPANYCODE", fund.Companycode }
                };
                // Both markers were rewritten by the Replace above, and the fixed code list holds
                // no '@', so it passes through unchanged.
                dbconn.FillTable(sqlQuery, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }
    }
}
