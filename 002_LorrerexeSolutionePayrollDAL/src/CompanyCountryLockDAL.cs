/*
 * Maintains COMPANIES_COUNTRIES_LOCK, where each row holds a company code, a country, a lock
 * period and a LOCK flag. Insert, update and delete act on one row, or on a company and country
 * together. The Load methods return DataTables, and two of them join EMPLOYEE and take a
 * caller-supplied condition string. InitializeLockPeriodCompany adds a row with LOCK 0 for each
 * month of a year, for every company except the codes ALL and NONE, and skips rows that already
 * exist. SQL uses @ markers swapped for dbconn.ParamSyntax and runs on dbconn.dbTrans, and a
 * non-empty dbconn.ErrMsg is raised as an exception.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CompanyCountryLockDAL
    {
        /// <summary>
        /// Parameter dictionary for the call in progress. The Load methods leave it set after
        /// returning, while the other methods set it to null in finally.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "COMPANIES_COUNTRIES_LOCK";
        public CompanyCountryLockDAL()
        {

        }
        /// <summary>
        /// Adds a single lock row from the company code, Country.Name, Period.Value and the Lock
        /// value; no existence check is made here, unlike InitializeLockPeriodCompany.
        /// </summary>
        public void Insert(CompanyCountryLock companycountrylock, DbConnect dbconn)
        {

            string dmlStr = @"INSERT INTO COMPANIES_COUNTRIES_LOCK
(
COMPANY_CODE,
COUNTRY,
LOCKPERIOD,
LOCK
)
Values
(
@CompanyCode,
@Country,
@Period,
@Lock
)";
            dmlStr = dmlStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CompanyCode", companycountrylock.Company.Code);
            param.Add(dbconn.ParamSyntax + "Country", companycountrylock.Country.Name);
            param.Add(dbconn.ParamSyntax + "Period", companycountrylock.Period.Value);
            param.Add(dbconn.ParamSyntax + "Lock", companycountrylock.Lock);


            try
            {
                dbconn.ExecuteNonQuery(dmlStr, dbconn.dbTrans, param);
                // A non-empty trimmed ErrMsg from DbConnect is turned into an exception so the
                // caller sees the failure.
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
        /// Sets the LOCK flag for one company, country and period; rows for other periods keep
        /// their values.
        /// </summary>
        public void UpdateLockByCompanyandCountryandPeriod(CompanyCountryLock companycountrylock, DbConnect dbconn)
        {
            string dmlStr = @"UPDATE COMPANIES_COUNTRIES_LOCK
SET
LOCK=@Lock
WHERE
COMPANY_CODE=@CompanyCode
AND
COUNTRY=@Country
AND
LOCKPERIOD=@Period";
            dmlStr = dmlStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CompanyCode", companycountrylock.Company.Code);
            param.Add(dbconn.ParamSyntax + "Country", companycountrylock.Country.Name);
            param.Add(dbconn.ParamSyntax + "Period", companycountrylock.Period.Value);
            param.Add(dbconn.ParamSyntax + "Lock", companycountrylock.Lock);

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
        /// Deletes the lock rows of the company and country across every period, since the WHERE
        /// clause has no period test.
        /// </summary>
        public void Delete(CompanyCountryLock companycountrylock, DbConnect dbconn)
        {

            string dmlStr = @"Delete From COMPANIES_COUNTRIES_LOCK
where
COMPANY_CODE=@CompanyCode
and Country=@Country";
            dmlStr = dmlStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CompanyCode", companycountrylock.Company.Code);
            param.Add(dbconn.ParamSyntax + "Country", companycountrylock.Country.Name);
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
        /// Returns the lock rows for one company, country and period, with the company name taken
        /// from a subquery on Companies. The inner join to EMPLOYEE keeps only companies that have
        /// an employee row, and it repeats each lock row once per employee; DISTINCT collapses the
        /// repeats. query.UQuery is pasted in after the period test, so it must be empty or begin
        /// with a connector such as AND. It is joined before the Replace, so any @ inside it is
        /// rewritten too.
        /// </summary>
        public DataTable LoadbyCompanyandCountryandYearandUQuery(CompanyCountryLock companycountrylock, Query query, DbConnect dbconn)
        {
            DataTable resultList = new DataTable();

            // Create Query
            string qryStr = @"SELECT
distinct
COMPANIES_COUNTRIES_LOCK.*,
  (SELECT distinct(CompanyName) FROM Companies WHERE CompanyCode = COMPANIES_COUNTRIES_LOCK.COMPANY_CODE)COMPANYNAME 
FROM COMPANIES_COUNTRIES_LOCK
inner join EMPLOYEE
on COMPANIES_COUNTRIES_LOCK.Company_Code=EMPLOYEE.Company_Code
WHERE
COMPANIES_COUNTRIES_LOCK.COMPANY_CODE=@CompanyCode
AND
COMPANIES_COUNTRIES_LOCK.COUNTRY=@COUNTRY
AND
COMPANIES_COUNTRIES_LOCK.LockPeriod=@Year
" + query.UQuery + @"
 ORDER BY LOCKPERIOD";
            qryStr = qryStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CompanyCode", companycountrylock.Company.Code);
            param.Add(dbconn.ParamSyntax + "Country", companycountrylock.Country.Name);
            // The @Year marker is compared with LockPeriod, so Period.Value must hold the same
            // period text stored in that column.
            param.Add(dbconn.ParamSyntax + "Year", companycountrylock.Period.Value);

            try
            {
                dbconn.FillTable(qryStr, dbconn.dbTrans, resultList, param);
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
            }
            return resultList;
        }
        /// <summary>
        /// Returns only the LOCK column for one company, country and period; an empty table means
        /// no row exists yet for that period.
        /// </summary>
        public DataTable LoadLockByCompanyandCountryandPeriod(CompanyCountryLock companycountrylock, DbConnect dbconn)
        {
            DataTable resultList = new DataTable();

            // Create Query
            string qryStr = @"SELECT
LOCK
FROM COMPANIES_COUNTRIES_LOCK
WHERE
COMPANY_CODE=@CompanyCode
AND
COUNTRY=@Country
AND
LOCKPERIOD=@Period";
            qryStr = qryStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CompanyCode", companycountrylock.Company.Code);
            param.Add(dbconn.ParamSyntax + "Country", companycountrylock.Country.Name);
            param.Add(dbconn.ParamSyntax + "Period", companycountrylock.Period.Value);
            try
            {
                dbconn.FillTable(qryStr, dbconn.dbTrans, resultList, param);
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
            }
            return resultList;
        }
        /// <summary>
        /// Same shape as LoadbyCompanyandCountryandYearandUQuery but without the company filter. It
        /// covers each company with employee rows that has a lock row for the country and period,
        /// and UQuery follows the same placement rules.
        /// </summary>
        public DataTable LoadbyCountryandYearandUQuery(CompanyCountryLock companycountrylock, Query query, DbConnect dbconn)
        {
            DataTable resultList = new DataTable();

            // Create Query
            string qryStr = @"SELECT
distinct
COMPANIES_COUNTRIES_LOCK.*,
 (SELECT distinct(CompanyName) FROM Companies WHERE CompanyCode = COMPANIES_COUNTRIES_LOCK.COMPANY_CODE)COMPANYNAME 
FROM COMPANIES_COUNTRIES_LOCK
inner join EMPLOYEE
on COMPANIES_COUNTRIES_LOCK.Company_Code=EMPLOYEE.Company_Code 
WHERE  COMPANIES_COUNTRIES_LOCK.COUNTRY=@COUNTRY
AND
COMPANIES_COUNTRIES_LOCK.LOCKPERIOD= @Year
" + query.UQuery + @"
 order by LOCKPERIOD";
            qryStr = qryStr.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CompanyCode", companycountrylock.Company.Code);
            param.Add(dbconn.ParamSyntax + "Country", companycountrylock.Country.Name);
            param.Add(dbconn.ParamSyntax + "Year", companycountrylock.Period.Value);
            try
            {
                dbconn.FillTable(qryStr, dbconn.dbTrans, resultList, param);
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
            }
            return resultList;
        }
        /// <summary>
        /// Runs one T-SQL batch that walks the distinct company codes in Companies with a cursor.
        /// For codes other than ALL and NONE, it loops months 1 to 12 and counts existing rows for
        /// that company, country and period. It inserts a row with LOCK 0 only when the count is
        /// zero, so running it again adds just the missing months. Months below 10 get a '0' before
        /// the month, so month 7 yields the year text followed by 07, and month 11 yields it
        /// followed by 11.
        /// </summary>
        public int InitializeLockPeriodCompany(Country country, Period period, DbConnect dbconn)
        {
            int result = 0;

            param = new Dictionary<string, object>();
            // The year as text: the script builds each period as @sYear + '0' + month.
            param.Add(dbconn.ParamSyntax + "sYear", period.IniYear.ToString());
            param.Add(dbconn.ParamSyntax + "sCountry", country.Name);
            // The batch is not passed through Replace, so its local variables and @@FETCH_STATUS
            // keep their @ signs. @sYear and @sCountry bind through keys built as ParamSyntax plus
            // the name, which match these names only when ParamSyntax is @. @sPeriod is
            // NVARCHAR(6), which leaves room for four year characters plus the two month digits.
            string strqry = "DECLARE @iMonthStart    INT; " +
                " DECLARE @iMonthEnd    INT; " +
                " DECLARE @sPeriod      NVARCHAR(6); " +
                " DECLARE @sCompanyCode NVARCHAR(12); " +
                " DECLARE @iCheckLock   INT; " +
                " BEGIN " +
                " DECLARE COMPANY_CURSOR CURSOR FOR " +
                " SELECT DISTINCT COMPANYCODE FROM Companies; " +
                " OPEN COMPANY_CURSOR; " +
                " FETCH NEXT FROM COMPANY_CURSOR INTO @sCompanyCode; " +
                " WHILE @@FETCH_STATUS = 0 " +
                " BEGIN " +
                "  SET @iMonthStart  = 1; " +
                "  SET @iMonthEnd    = 12; " +
                " IF (@sCompanyCode <> 'ALL' AND @sCompanyCode <> 'NONE') " +
                " BEGIN " +
                "  WHILE (@iMonthStart <= @iMonthEnd) " +
                "  BEGIN " +
                "  SET @iCheckLock = 0; " +
                "  IF (@iMonthStart < 10) " +
                "        SET @sPeriod = @sYear + '0' + CAST(@iMonthStart AS NVARCHAR(1)); " +
                "  ELSE " +
                "        SET @sPeriod = @sYear + CAST(@iMonthStart AS NVARCHAR(2)); " +
                "  SELECT @iCheckLock=COUNT(*) FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=@sCompanyCode AND COUNTRY=@sCountry AND LOCKPERIOD=@sPeriod; " +
                "  IF (@iCheckLock < 1) " +
                "        INSERT INTO  COMPANIES_COUNTRIES_LOCK  (COMPANY_CODE, COUNTRY, LOCKPERIOD, LOCK) " +
                "        VALUES (@sCompanyCode, @sCountry, @sPeriod, 0); " +
                "  SET @iMonthStart = @iMonthStart + 1; " +
                "  END " +
                "  END " +
                " FETCH NEXT FROM COMPANY_CURSOR INTO @sCompanyCode; " +
                "  END " +
                "  CLOSE COMPANY_CURSOR; " +
                "  DEALLOCATE COMPANY_CURSOR; " +
                "  END";

            try
            {
                // result starts at 0 and is passed by ref. The batch only assigns variables and
                // inserts rows, producing no result set of its own, so its final value depends on
                // how ExecuteScalar handles that.
                dbconn.ExecuteScalar(strqry, dbconn.dbTrans, ref result, param);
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

            return result;
        }
    }
}
