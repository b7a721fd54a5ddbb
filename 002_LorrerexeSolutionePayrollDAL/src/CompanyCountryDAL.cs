/*
 * Reads and writes the Companies_Countries rows that link a company code and a country to a
 * profile code. It also runs lookups that join those rows to Companies, COUNTRIES, EMPLOYEE and
 * PAYPARA1. Every method takes a DbConnect from the caller. The SQL is written with @ markers that
 * are swapped for dbconn.ParamSyntax, and values go into the param dictionary under keys built
 * with the same prefix. Most statements run on dbconn.dbTrans, so the caller's transaction decides
 * when changes commit, and most methods raise a non-empty dbconn.ErrMsg as an exception.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CompanyCountryDAL
    {
        /// <summary>
        /// Holds the parameter dictionary for the call in progress; each method builds a new one,
        /// and most set it back to null in a finally block.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// Table name exposed for callers; the SQL in this class spells the name out rather than
        /// reading this constant.
        /// </summary>
        public const string tablename = "Companies_Countries";

        public CompanyCountryDAL()
        {

        }
        /// <summary>
        /// Adds one link row whose key columns are CompanyCode and Country; Country is bound from
        /// Country.Name, not from a code.
        /// </summary>
        public void Insert(CompanyCountry companycountry, DbConnect dbconn)
        {

            string dmlStr = @"INSERT INTO Companies_Countries
(
[CompanyCode],
[Country],
[ProfileCode]
)
Values
(
@CompanyCode,
@Country,
@ProfileCode
)";
            // Swaps every @ marker for the provider's parameter prefix so the names match the
            // dictionary keys built below; any literal @ in the SQL would be swapped as well.
            dmlStr = dmlStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(@dbconn.ParamSyntax + "Country", companycountry.Country.Name);
            param.Add(@dbconn.ParamSyntax + "ProfileCode", companycountry.Profile.Code);
            param.Add(@dbconn.ParamSyntax + "CompanyCode", companycountry.Company.Code);

            try
            {
                dbconn.ExecuteNonQuery(dmlStr, dbconn.dbTrans, param);
                // DbConnect reports failure through ErrMsg, so a non-empty trimmed message becomes
                // an exception here; ErrMsg must not be null, since Trim is called on it.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Changes only ProfileCode; the row is found by CompanyCode and Country, with Country
        /// bound from Country.Name, so a pair with no row updates nothing.
        /// </summary>
        public void Update(CompanyCountry companycountry, DbConnect dbconn)
        {

            string dmlStr = @"Update Companies_Countries
SET
[ProfileCode]=@ProfileCode
where
[CompanyCode]=@CompanyCode
and
[Country]=@Country";
            dmlStr = dmlStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(@dbconn.ParamSyntax + "Country", companycountry.Country.Name);
            param.Add(@dbconn.ParamSyntax + "ProfileCode", companycountry.Profile.Code);
            param.Add(@dbconn.ParamSyntax + "CompanyCode", companycountry.Company.Code);

            try
            {
                dbconn.ExecuteNonQuery(dmlStr, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Removes all country links of the company in one statement, whatever their country or
        /// profile.
        /// </summary>
        public void DeletebyCompany(Company company, DbConnect dbconn)
        {

            string dmlStr = @"Delete From Companies_Countries
where
CompanyCode=@CompanyCode";
            dmlStr = dmlStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(@dbconn.ParamSyntax + "CompanyCode", company.Code);

            try
            {
                dbconn.ExecuteNonQuery(dmlStr, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Lists each distinct country in Companies_Countries, trimmed of trailing spaces and
        /// returned twice, as COUNTRY and as CountryCode; the query has no markers, so it is not
        /// rewritten.
        /// </summary>
        public DataTable LoadUniqueCountry(DbConnect dbconn)
        {
            DataTable resultList = new DataTable();

            // Create Query
            string qryStr = @"SELECT 
 DISTINCT RTRIM(COUNTRY)COUNTRY, RTRIM(COUNTRY) as CountryCode
 FROM  Companies_Countries";
            try
            {
                dbconn.FillTable(qryStr, dbconn.dbTrans, resultList);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return resultList;
        }

        /// <summary>
        /// Lists the trimmed code and name of companies linked to the profile for the profile's
        /// country. Here Country is bound from profile.Country.Code, and the inner join to
        /// COUNTRIES drops any link whose country has no COUNTRIES row.
        /// </summary>
        public DataTable LoadCodeandNamebyProfileCodeandCountryCode(Profile profile, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strqry = @"SELECT
RTRIM(Companies_Countries.CompanyCode) CompanyCode,
RTRIM(Companies.CompanyName) as CompanyName  
FROM Companies_Countries
INNER JOIN COUNTRIES AS c
ON Companies_Countries.Country = c.Country 
INNER JOIN Companies
ON Companies_Countries.CompanyCode = Companies.CompanyCode
WHERE 
Companies_Countries.COUNTRY=@Country
 AND 
Companies_Countries.PROFILECODE=@ProfileCode";

            strqry = strqry.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "Country", profile.Country.Code);
            param.Add(dbconn.ParamSyntax + "ProfileCode", profile.Code);

            try
            {
                dbconn.FillTable(strqry, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Reads the PAYPARA1 settings MVC, CODE9, NVCCAP, NVCROUND and DEF_MVCP for the profile
        /// linked to the company and country in ccobj. Country is bound from ccobj.Country.Code.
        /// The table comes back empty when no link or no PAYPARA1 row matches.
        /// </summary>
        public DataTable GetMVCParam(CompanyCountry ccobj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strqry = "SELECT p.PROFILECODE, p.MVC,p.CODE9,p.NVCCAP,p.NVCROUND,p.DEF_MVCP";
                   strqry += @"
 FROM Companies_Countries AS cc ";
                   strqry += @"
 INNER JOIN PAYPARA1 AS p ON cc.PROFILECODE = p.PROFILECODE";
                   strqry += @"
 WHERE cc.CompanyCode = @CompanyCode AND cc.Country= @Country";

            strqry = strqry.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CompanyCode", ccobj.Company.Code);
            param.Add(dbconn.ParamSyntax + "Country", ccobj.Country.Code);

            try
            {
                dbconn.FillTable(strqry, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Finds the profile code for the employee number in reportUtil.EmpFrom and the country in
        /// reportUtil.Country. It does this by joining the employee's company to its country link
        /// and then to PAYPARA1. ProfileCode starts empty and is passed by ref, so the method
        /// returns whatever ExecuteScalar leaves in it. This call passes true where the other
        /// methods pass dbconn.dbTrans, and it has no ErrMsg check.
        /// </summary>
        public string LoadProfileCode(ReportUtility reportUtil, DbConnect dbconn) {
            string ProfileCode = string.Empty;
            string strqry = string.Empty;
            strqry += "SELECT p.PROFILECODE ";
            strqry += "FROM Companies_Countries cc ";
            strqry += "INNER JOIN EMPLOYEE AS e ";
            strqry += "ON cc.CompanyCode = e.COMPANYCODE ";
            strqry += "INNER JOIN PAYPARA1 AS p ";
            strqry += "ON cc.PROFILECODE = p.PROFILECODE ";
            strqry += "WHERE e.EMP_NO = @EMP_NO  ";
            strqry += "AND cc.Country = @Country";

            strqry = strqry.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", reportUtil.EmpFrom);
            param.Add(dbconn.ParamSyntax + "Country", reportUtil.Country);

            try
            {
                dbconn.ExecuteScalar(strqry, true, ref ProfileCode, param);
                return ProfileCode;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
