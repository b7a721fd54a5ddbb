using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for COMPANIES_BANKS: the employer bank accounts of a company, joined to
    /// BANKMASTER for the bank name and country.
    /// </summary>
    public class CompanyBankDAL
    {
        public const string tablename = "COMPANIES_BANKS";
        public CompanyBankDAL() { }

        /// <summary>
        /// Fills companybank from the first account of its company whose bank is in the company's
        /// country. Returns false when there is none.
        /// </summary>
        public bool LoadSinglebyCompanyCodeandCountry(ref CompanyBank companybank, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT CB.ID, CB.BANK_ID, CB.BANK_BRANCH, CB.CompanyCode, CB.AccountNumber, CB.DefaultTransactCode, BM.BankName, BM.Country " +
                " FROM COMPANIES_BANKS CB LEFT JOIN BANKMASTER BM ON BM.BANK_ID = CB.BANK_ID AND BM.BANK_BRANCH = CB.BANK_BRANCH " +
                " WHERE CB.CompanyCode = @CompanyCode AND (@Country = '' OR BM.Country = @Country) ORDER BY CB.ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CompanyCode", companybank.Company.Code}
                        ,{dbconn.ParamSyntax + "Country", companybank.Company.CompanyCountry.Country.Name}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            if (dt.Rows.Count == 0) return false;

            companybank.ID = int.Parse(dt.Rows[0]["ID"].ToString());
            companybank.Bank.ID = dt.Rows[0]["BANK_ID"].ToString().Trim();
            companybank.Bank.Bank_Branch = dt.Rows[0]["BANK_BRANCH"].ToString().Trim();
            companybank.Bank.BankName = dt.Rows[0]["BankName"].ToString().Trim();
            companybank.AccountNo = dt.Rows[0]["AccountNumber"].ToString().Trim();
            companybank.DefaultTransactCode = dt.Rows[0]["DefaultTransactCode"].ToString().Trim();
            return true;
        }

        public DataTable LoadbyCompanyandCountry(Company company, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT CB.ID, CB.BANK_ID, CB.BANK_BRANCH, CB.CompanyCode, CB.AccountNumber, CB.DefaultTransactCode, BM.BankName, BM.Country " +
                " FROM COMPANIES_BANKS CB LEFT JOIN BANKMASTER BM ON BM.BANK_ID = CB.BANK_ID AND BM.BANK_BRANCH = CB.BANK_BRANCH " +
                " WHERE CB.CompanyCode = @CompanyCode AND (@Country = '' OR BM.Country = @Country) ORDER BY CB.ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CompanyCode", company.Code}
                        ,{dbconn.ParamSyntax + "Country", company.CompanyCountry.Country.Name}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadbyID(CompanyBank companybank, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT CB.ID, CB.BANK_ID AS Bank_ID, CB.BANK_BRANCH AS Bank_Branch, CB.CompanyCode, CB.AccountNumber, CB.DefaultTransactCode, BM.BankName, BM.Country " +
                " FROM COMPANIES_BANKS CB LEFT JOIN BANKMASTER BM ON BM.BANK_ID = CB.BANK_ID AND BM.BANK_BRANCH = CB.BANK_BRANCH " +
                " WHERE CB.ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", companybank.ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(CompanyBank companybank, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO COMPANIES_BANKS (BANK_ID, BANK_BRANCH, CompanyCode, AccountNumber, DefaultTransactCode) " +
                " VALUES (@BANK_ID, @BANK_BRANCH, @CompanyCode, @AccountNumber, @DefaultTransactCode)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "BANK_ID", companybank.Bank.ID}
                        ,{dbconn.ParamSyntax + "BANK_BRANCH", companybank.Bank.Bank_Branch}
                        ,{dbconn.ParamSyntax + "CompanyCode", companybank.Company.Code}
                        ,{dbconn.ParamSyntax + "AccountNumber", companybank.AccountNo}
                        ,{dbconn.ParamSyntax + "DefaultTransactCode", companybank.DefaultTransactCode}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Update(CompanyBank companybank, DbConnect dbconn)
        {
            string strSQL = "UPDATE COMPANIES_BANKS SET BANK_ID = @BANK_ID, BANK_BRANCH = @BANK_BRANCH, CompanyCode = @CompanyCode, " +
                " AccountNumber = @AccountNumber, DefaultTransactCode = @DefaultTransactCode WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "BANK_ID", companybank.Bank.ID}
                        ,{dbconn.ParamSyntax + "BANK_BRANCH", companybank.Bank.Bank_Branch}
                        ,{dbconn.ParamSyntax + "CompanyCode", companybank.Company.Code}
                        ,{dbconn.ParamSyntax + "AccountNumber", companybank.AccountNo}
                        ,{dbconn.ParamSyntax + "DefaultTransactCode", companybank.DefaultTransactCode}
                        ,{dbconn.ParamSyntax + "ID", companybank.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(CompanyBank companybank, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM COMPANIES_BANKS WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", companybank.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeletebyCompany(Company company, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM COMPANIES_BANKS WHERE CompanyCode = @CompanyCode";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CompanyCode", company.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
