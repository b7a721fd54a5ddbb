/*
 * Reads and writes company records: it inserts, updates and deletes Companies rows, counts rows to
 * check for duplicate codes and names, and returns lookup tables that join companies with
 * countries, profiles, addresses, employees and payroll history. Most methods write their SQL with
 * '@' markers, replace each '@' with the connection's ParamSyntax, and fill the shared param
 * dictionary with keys built from the same prefix. They then run the statement through DbConnect
 * inside dbconn.dbTrans, read DbConnect failures from ErrMsg and rethrow them as exceptions, and
 * clear param in a finally block. A separate group of methods keeps the EMPNO_GENERATOR table.
 * That table holds a running employee-number sequence under the company code, or under an empty
 * code when AutoGenerateEmpNoParam is not "2".
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Summary description for CompanyDAL.
    /// </summary>
    public class CompanyDAL
    {
        #region Variable Declaration and Properties

        #region Private Variable
        /// <summary>
        /// Each call builds a fresh dictionary here, passes it to DbConnect, and sets the field
        /// back to null in its finally block. Because the field lives on the instance, two calls
        /// running at the same time on one CompanyDAL would write to the same field, and each would
        /// see only the dictionary written last.
        /// </summary>
        Dictionary<string, object> param = null;
        #endregion

        #region Public Property
        public const string tablename = "Companies";
        #endregion

        #endregion

        #region Constructors
        public CompanyDAL()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts one Companies row. The column list and the VALUES list are built in step.
        /// Photograph is added to both only when the company has one, and EmpNoPrefix only when
        /// AutoGenerateEmpNoParam is not empty. Any new optional column must be appended to both
        /// lists at the same position, or the column and value counts will not match.
        /// </summary>
        public void Insert(Company company, DbConnect dbconn)
        {
            string SQLString = @"INSERT INTO Companies
(
[CompanyCode],
[CompanyName],
[RegistrationNumber],
[WebsiteAddress],
[Description]";
            // The "\r\n," prefix puts each optional column on its own line after Description; the
            // leading comma is what joins it to the list.
            SQLString += company.Photograph != null ? "\r\n,[Photograph]" : "";
            SQLString += company.AutoGenerateEmpNoParam != string.Empty ? "\r\n,[EmpNoPrefix]" : "";
            SQLString += "\r\n)\r\nValues\r\n(\r\n@CompanyCode,\r\n@CompanyName,\r\n@RegistrationNumber,\r\n@WebsiteAddress,\r\n@Description";
            SQLString += company.Photograph != null ? "\r\n,@Photograph" : "";
            SQLString += company.AutoGenerateEmpNoParam != string.Empty ? "\r\n,@EmpNoPrefix" : "";
            SQLString += "\r\n) ";

            // Rewrites every '@' in the finished text to dbconn.ParamSyntax, which is also the
            // prefix of every dictionary key below, so markers and keys line up. If ParamSyntax
            // were ':', @CompanyCode would become :CompanyCode and bind from the ":CompanyCode"
            // entry. This must run after all optional pieces are appended so that they are
            // rewritten too.
            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code},
                {dbconn.ParamSyntax + "CompanyName", company.Name},
                {dbconn.ParamSyntax + "RegistrationNumber", company.RegistrationNumber},
                {dbconn.ParamSyntax + "WebsiteAddress", company.WebsiteAddress},
                {dbconn.ParamSyntax + "Description", company.Description },
                {dbconn.ParamSyntax + "EmpNoPrefix",company.EmpNoPrefix }

            };

            // Photograph gets a parameter only in the case where the column was added to the SQL
            // above.
            if (company.Photograph != null)
            {
                param.Add(dbconn.ParamSyntax + "Photograph", company.Photograph);
            }

            try
            {
                // Runs in whatever transaction the connection carries, so the insert commits or
                // rolls back with the caller's other work on dbconn.
                dbconn.ExecuteNonQuery(SQLString, dbconn.dbTrans, param);
                // DbConnect reports failure through ErrMsg. A non-blank message after the call
                // becomes an Exception holding the trimmed text, and the catch below passes it on
                // to the caller.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // Clears the shared field whether the statement succeeded or threw.
                param = null;
            }
        }

        /// <summary>
        /// Updates the row whose CompanyCode equals company.Code; the code itself is never changed.
        /// Name, registration number, website and description are always overwritten. Photograph is
        /// set only when a new one is supplied, so null keeps the stored image; UpdatePhotoNull is
        /// the method that clears it.
        /// </summary>
        public void Update(Company company, DbConnect dbconn)
        {
            string SQLString = @"Update Companies
SET
[CompanyName]=@CompanyName,
[RegistrationNumber]=@RegistrationNumber,
[WebsiteAddress]=@WebsiteAddress,
[Description]=@Description";

            if (company.Photograph != null)
            {
                SQLString += "\r\n,[Photograph]=@Photograph";
            }

            // EmpNoPrefix is written only when AutoGenerateEmpNoParam is exactly "2". Insert, by
            // contrast, includes the column for any non-empty value, so a value of "1" stores a
            // prefix on insert but leaves it untouched here.
            if(company.AutoGenerateEmpNoParam == "2")
            {
                SQLString += "\r\n,[EmpNoPrefix]=@EmpNoPrefix";
            }

            // The WHERE clause is appended after every optional SET item, so those items stay
            // ahead of it.
            SQLString += "\r\n where\r\n CompanyCode=@CompanyCode ";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code},
                {dbconn.ParamSyntax + "CompanyName", company.Name},
                {dbconn.ParamSyntax + "RegistrationNumber", company.RegistrationNumber},
                {dbconn.ParamSyntax + "WebsiteAddress", company.WebsiteAddress},
                {dbconn.ParamSyntax + "Description", company.Description },
                {dbconn.ParamSyntax + "EmpNoPrefix",company.EmpNoPrefix }
            };

            if (company.Photograph != null)
            {
                param.Add(dbconn.ParamSyntax + "Photograph", company.Photograph);
            }

            try
            {
                dbconn.ExecuteNonQuery(SQLString, dbconn.dbTrans, param);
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
        /// Removes the Companies row for company.Code. This statement touches only that table, so
        /// rows keyed by the same code in Companies_Countries, Addresses or EMPNO_GENERATOR are not
        /// removed by it.
        /// </summary>
        public void Delete(Company company, DbConnect dbconn)
        {

            string SQLString = @"Delete From Companies
where
CompanyCode=@CompanyCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code}

            };

            try
            {
                dbconn.ExecuteNonQuery(SQLString, dbconn.dbTrans, param);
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
        /// Counts Companies rows with company.Code, so 0 means no row uses that code. recCount
        /// starts at 0 and is passed by reference to ExecuteScalar, and the value it holds
        /// afterward is returned.
        /// </summary>
        public int CodeCount(Company company, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();
            int recCount = 0;

            string SQLString = @"Select
Count(*)
From Companies
where
CompanyCode=@CompanyCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code}

            };

            try
            {
                dbconn.ExecuteScalar(SQLString, dbconn.dbTrans, ref recCount, param);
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
            return recCount;
        }

        /// <summary>
        /// Counts rows with exactly company.Name and excludes nothing. For a company already
        /// stored, its own row is included in the count.
        /// </summary>
        public int NameCount(Company company, DbConnect dbconn)
        {
            int recCount = 0;

            string SQLString = @"Select
Count(*)
From Companies
where
CompanyName=@CompanyName";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyName", company.Name}

            };

            try
            {
                dbconn.ExecuteScalar(SQLString, dbconn.dbTrans, ref recCount, param);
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
            return recCount;
        }

        /// <summary>
        /// Counts other companies with the same name, leaving out the row for company.Code. With
        /// rows C01 and C02 both named Main, checking C01 with name Main returns 1; if only C01 has
        /// that name it returns 0.
        /// </summary>
        public int NameSameCodeDifferentCount(Company company, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();
            int recCount = 0;

            string SQLString = @"Select
Count(*)
From Companies
where
CompanyName=@CompanyName
and
CompanyCode<>@CompanyCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code},
                {dbconn.ParamSyntax + "CompanyName", company.Name}

            };

            try
            {
                dbconn.ExecuteScalar(SQLString, dbconn.dbTrans, ref recCount, param);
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
            return recCount;
        }

        /// <summary>
        /// Returns the right-trimmed CompanyName for company.Code. Name starts as "" and is passed
        /// by reference to ExecuteScalar, so "" comes back unless the call writes a value into it.
        /// </summary>
        public string LoadNamebyCode(Company company, DbConnect dbconn)
        {
            string Name = "";

            string SQLString = @"Select
RTRIM(CompanyName) as CompanyName
From Companies
where
CompanyCode=@CompanyCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code}

            };

            try
            {
                dbconn.ExecuteScalar(SQLString, dbconn.dbTrans, ref Name, param);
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
            return Name;
        }

        /// <summary>
        /// Follows the LoadNamebyCode pattern but reads RegistrationNumber; the local variable is
        /// still called Name although it holds the registration number.
        /// </summary>
        public string LoadRegistrationNumberbyCode(Company company, DbConnect dbconn)
        {
            string Name = "";

            string SQLString = @"Select
RTRIM([RegistrationNumber]) as RegistrationNumber
From Companies
where
CompanyCode=@CompanyCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code}

            };

            try
            {
                dbconn.ExecuteScalar(SQLString, dbconn.dbTrans, ref Name, param);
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
            return Name;
        }

        /// <summary>
        /// Returns every column of every Companies row. No parameters are bound, so the SQL skips
        /// the '@' rewrite.
        /// </summary>
        public DataTable Load(DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"Select
*
From Companies";
            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {

            }
            return objTable;
        }

        /// <summary>
        /// Returns only the right-trimmed codes of all companies, in a single CompanyCode column.
        /// </summary>
        public DataTable LoadCode(DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"Select
RTRIM(CompanyCode) CompanyCode
From Companies";

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception err)
            {
                throw err;
            }
            return objTable;
        }

        /// <summary>
        /// Returns code and name pairs for all companies, both right-trimmed, as columns
        /// CompanyCode and CompanyName.
        /// </summary>
        public DataTable LoadCodeandName(DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"Select
RTRIM(CompanyCode) as CompanyCode,
RTRIM(CompanyName) as CompanyName
From Companies";

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception err)
            {
                throw err;
            }
            return objTable;
        }

        /// <summary>
        /// Lists companies linked to one country through Companies_Countries; the join to COUNTRIES
        /// keeps only links whose country exists in that table. The value is read from
        /// company.CompanyCountry.Country.Code, so that whole chain must be populated. The name
        /// column is aliased COMPANYNAME.
        /// </summary>
        public DataTable LoadCodeandNamebyCountryCode(Company company, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"SELECT
RTRIM(Companies_Countries.CompanyCode) CompanyCode,
RTRIM(Companies.CompanyName) AS COMPANYNAME
FROM Companies_Countries
INNER JOIN COUNTRIES AS c
ON Companies_Countries.Country = c.Country
INNER JOIN Companies
ON Companies_Countries.CompanyCode = Companies.CompanyCode
WHERE
c.Country=@CountryCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CountryCode", company.CompanyCountry.Country.Code}
            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Runs the same query as the overload above, but binds the country value passed in
        /// directly instead of reading it from a Company.
        /// </summary>
        public DataTable LoadCodeandNamebyCountryCode(string country, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"SELECT
RTRIM(Companies_Countries.CompanyCode) CompanyCode,
RTRIM(Companies.CompanyName) AS COMPANYNAME
FROM Companies_Countries
INNER JOIN COUNTRIES AS c
ON Companies_Countries.Country = c.Country
INNER JOIN Companies
ON Companies_Countries.CompanyCode = Companies.CompanyCode
WHERE
c.Country=@CountryCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CountryCode", country}

            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Country lookup that leaves out the codes NONE and ALL and builds a display label in the
        /// form "code [ name ] ". For code C01 and name Main, COMPANYNAME reads "C01 [ Main ] "
        /// with the trailing space, while CompanyCode holds the plain code.
        /// </summary>
        public DataTable LoadCodeandNamebyCountryCodeNotInAllNone(string country, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"
SELECT RTRIM(Companies_Countries.CompanyCode) CompanyCode,
RTRIM(Companies.CompanyCode)+' [ '+ RTRIM(Companies.CompanyName)+' ] ' AS COMPANYNAME 
FROM Companies_Countries
INNER JOIN COUNTRIES AS c
ON Companies_Countries.Country = c.Country
INNER JOIN Companies
ON Companies_Countries.CompanyCode = Companies.CompanyCode
WHERE
c.Country=@CountryCode AND Companies.CompanyCode NOT IN ('NONE','ALL')";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CountryCode", country}

            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Returns distinct company codes linked to the country. DISTINCT keeps one row per code
        /// even when a company has several Companies_Countries rows for that country. The bound
        /// value is country.Name, compared against the [Country] column.
        /// </summary>
        public DataTable LoadCodebyCountry(Country country, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"Select distinct
 RTRIM(Companies.CompanyCode) as CompanyCode
 From Companies,Companies_Countries
 where
 Companies.CompanyCode=Companies_Countries.CompanyCode
 and
 [Country]=@Country";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "Country", country.Name}

            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Returns one company's details together with its address of the given type and the
        /// profile code from Companies_Countries. Although Addresses is LEFT JOINed, the WHERE test
        /// on A.AddressType and the inner join on A.COMPANYCODE mean a row appears only when a
        /// matching address exists. A company with several country links yields one row per link.
        /// </summary>
        public DataTable LoadCompanyandAddressbyCompanyCodeandAddressType(Company company, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            // The EmpNoPrefix column is spliced in before the verbatim part only when
            // AutoGenerateEmpNoParam is "2". Whether that column exists in the returned table
            // therefore depends on the flag, and its trailing comma keeps the select list valid.
            string SQLString = "SELECT\r\nC.CompanyCode,\r\nC.CompanyName,\r\nC.RegistrationNumber,\r\nC.WebsiteAddress,\r\nC.Description,\r\nC.Photograph," + (company.AutoGenerateEmpNoParam == "2" ? "C.EmpNoPrefix," : "") + @"
A.Address1,
A.Country,
A.Address2,
A.Address3,
A.Postal,
A.EmergencyContact,
A.PhoneNumber,
A.FaxNumber,
A.Email,
A.DESIGNATION,
A.OFFICEPHONE,
A.OFFICEEXT,
A.OFFICEMAIL,
A.OFFICEFAX,
A.PagerNumber,
cc.PROFILECODE
FROM Companies AS C
LEFT JOIN Addresses AS A
ON A.COMPANYCODE = C.CompanyCode
INNER JOIN Companies_Countries AS cc
ON A.COMPANYCODE = cc.CompanyCode
WHERE
C.CompanyCode=@COMPANYCODE
AND
A.AddressType=@AddressType";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "COMPANYCODE", company.Code},
                {dbconn.ParamSyntax + "AddressType", company.Address.Type}

            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Returns the trimmed company name, three address lines and postal code for one company
        /// and address type. The inner join returns no row at all when the company has no address
        /// of that type.
        /// </summary>
        public DataTable LoadNameandAddress123andPostalCodebyCompanyandAddressType(Company company, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = "SELECT\r\nRTRIM(C.CompanyName) as CompanyName,\r\nRTRIM(A.Address1) as Address1,\r\nRTRIM(A.Address2) as Address2,\r\nRTRIM(A.Address3) as Address3,\r\nRTRIM(A.Postal) as Postal\r\n" + "FROM  Companies AS C\r\n" + @"inner JOIN Addresses AS A
ON A.COMPANYCODE = C.CompanyCode
WHERE
C.CompanyCode=@COMPANYCODE
AND
A.AddressType=@AddressType";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "COMPANYCODE", company.Code},
                {dbconn.ParamSyntax + "AddressType", company.Address.Type}

            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Finds an employee's company by EMP_NO and returns its name and website, plus a Logo
        /// column that this query always fills with an empty string.
        /// </summary>
        public DataTable LoadNameandWebsitebyEmployeeCode(Employee employee, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"SELECT
C.CompanyName,
C.WebsiteAddress,
'' Logo
FROM Companies AS C
inner join EMPLOYEE as E
on E.CompanyCode=C.CompanyCode
WHERE
E.EMP_NO=@Emp_No";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "Emp_No", employee.No}
            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Returns companies for one country and profile; the country bound is
        /// profile.Country.Name. REPLACE doubles any single quote in the code before trimming, so a
        /// stored code O'K comes back as O''K, the form a quoted SQL literal needs. COMPANYNAME is
        /// only right-trimmed.
        /// </summary>
        public DataTable LoadCodeAndNameByCountryAndProfile(Profile profile, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = "SELECT\r\n" + "RTRIM(REPLACE(CC.COMPANYCODE,'''','''''')) COMPANYCODE,\r\n" + @"RTRIM(C.COMPANYNAME) AS COMPANYNAME 
FROM Companies_Countries CC,
Companies C,
COUNTRIES CT 
WHERE
CC.COUNTRY=CT.COUNTRY
AND
CC.COMPANYCODE=C.COMPANYCODE
AND
CC.COUNTRY=@COUNTRY
AND
CC.PROFILECODE=@PROFILECODE";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "COUNTRY", profile.Country.Name},
                {dbconn.ParamSyntax + "PROFILECODE", profile.Code}

            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Returns the PAYPARA1 columns RETIRE_AGE, PROBATION_PRD and HIRED_AGE, reached through
        /// the profile code linked to the company, along with the profile and company codes. A
        /// company with several Companies_Countries links returns one row for each matching
        /// profile.
        /// </summary>
        public DataTable LoadCompanyDefaultSetting(Company company, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = @"SELECT P.PROFILECODE, C.CompanyCode, P.RETIRE_AGE,P.PROBATION_PRD,P.HIRED_AGE 
 FROM PAYPARA1 P, Companies C, Companies_Countries CC WHERE P.PROFILECODE = CC.PROFILECODE 
 AND CC.CompanyCode = C.CompanyCode AND C.CompanyCode = @CompanyCode";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "CompanyCode", company.Code}
            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Lists each distinct company code used by employees with a non-empty EMP_NO, with the
        /// company name looked up per code as CODE_DESC. query.UQuery and query.XQuery are appended
        /// as raw text right after that filter, so each must be empty or continue the WHERE clause,
        /// for example by starting with AND. This text gets no '@' rewrite and binds no parameters.
        /// </summary>
        public DataTable GetDistinctCompanyCodeFromEmployeeByQuery(Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strSQL = @"SELECT DISTINCT RTRIM(COMPANY_CODE) CODE, 
 (SELECT RTRIM(CompanyName) FROM Companies WHERE CompanyCode = COMPANY_CODE)CODE_DESC 
 FROM EMPLOYEE WHERE EMP_NO<>'' " + query.UQuery + query.XQuery;
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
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

        /// <summary>
        /// For each company name, sums NEW_SALARY from EMPSERV for the period into three buckets
        /// and adds them up as Total. Large holds non-IND categories at or above 1600, small holds
        /// non-IND categories below 1600, and IND_EMP holds category IND. One non-IND employee on
        /// 2000 and another on 1200 give Large 2000, small 1200, IND_EMP 0 and Total 3200.
        /// </summary>
        public DataTable LoadCommonLawReport(Period period, Company company, Query query, DbConnect dbconn)
        {
            // Query.Decrypt supplies the column expression for NEW_SALARY and AMT_EE according to
            // dbconn.IsEncrypt, and every comparison here goes through it. Only employees with a
            // BASIC line in P_HTRX for the period and an AMT_EE above zero are counted. ISNULL
            // turns an empty bucket into 0 before summing.
            string strSQL = @"select CompanyName,SUM(ISNULL(Large,0))Large,SUM(ISNULL(small,0))small,SUM(ISNULL(IND_EMP,0))IND_EMP,(SUM(isnull(Large,0))+SUM(ISNULL(small,0))+SUM(ISNULL(IND_EMP,0))) Total from 
(select CompanyName, 
(select " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " from EMPSERV where empserv.emp_no=Employee.emp_no and empserv.company=C.companycode and period=@period \r\n" +
        "        and " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + ">='1600' and CATEGORY <> 'IND') Large,\r\n" +
"(select " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " from EMPSERV where empserv.emp_no=Employee.emp_no and empserv.company=C.companycode and period=@period \r\n" +
        "        and " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + "<'1600' and CATEGORY <> 'IND')small,\r\n" +
"(select " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " from EMPSERV where empserv.emp_no=Employee.emp_no and empserv.company=C.companycode and period=@period \r\n" +
"and CATEGORY='IND')IND_EMP \r\n" +
@"from Employee,Companies C,P_HTRX P 
where COMPANY_CODE=C.CompanyCode 
AND Employee.EMP_NO=P.EMPCODE 
AND P.PERIOD=@Period
and P.COMPANY=C.CompanyCode
and Employee.COMPANY_CODE=P.COMPANY
AND (P.PAYCODE='BASIC' and " + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + " >0 )" +
@"
AND C.CompanyCode in (@CompanyCode)
" + query.XQuery + query.UQuery;


            // WageQuery "Y" appends EMP_NO='', "Q" excludes the employees matched by the WQuery
            // filter, and any other value adds nothing. These filters, like XQuery and UQuery,
            // belong to the inner query, so they must come before the closing text appended next.
            if (query.WageQuery == "Y") strSQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q") strSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            // Closes derived table A and groups its per-employee rows by company name for the
            // outer sums.
            strSQL += ")A Group by CompanyName";

            DataTable dt = new DataTable();

            // @CompanyCode binds one value, so the IN list compares against exactly one code. This
            // SQL is not passed through the '@' rewrite, so its markers stay as written.
            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "Period", period.Value},
                    {dbconn.ParamSyntax + "CompanyCode", company.Code}
                };

            try
            {
                bool ok = dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
                // Returning inside the try still runs the finally block, so param is cleared on
                // success as well.
                return dt;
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

        public System.Data.DataTable GetCompanyNameByCompanyCode(DbConnect dbconn, System.Collections.Generic.Dictionary<string, object> param, string tableName = null)
        {
            string strSQL = @"select COMPANYNAME from COMPANIES where COMPANYCODE=@COMPANYCODE";
            dbconn.OpenTable(strSQL, tableName, param);
            DataTable objTable = new DataTable(tableName);
            dbconn.FillTable(strSQL, false, ref objTable, param);
            return objTable;
        }

        /// <summary>
        /// Uses the same SQL and steps as GetCompanyNameByCompanyCode, so it too returns only the
        /// COMPANYNAME column.
        /// </summary>
        public System.Data.DataTable GetCompanyDetailsByCompanyCode(DbConnect dbconn, System.Collections.Generic.Dictionary<string, object> param, string tableName = null)
        {
            string strSQL = @"select COMPANYNAME from COMPANIES where COMPANYCODE=@COMPANYCODE";
            dbconn.OpenTable(strSQL, tableName, param);
            DataTable objTable = new DataTable(tableName);
            dbconn.FillTable(strSQL, false, ref objTable, param);
            return objTable;
        }

        /// <summary>
        /// Returns a company by code only if it has at least one employee with a non-empty EMP_NO;
        /// the inner DISTINCT collapses the per-employee join to one row. CCodeCNameReg joins code,
        /// name and registration with '|', and CNameCCode reads "name (code)". C01, Main and R9
        /// give "C01|Main|R9" and "Main (C01)", with NULL parts as empty text. Photograph is joined
        /// back outside the subquery, so DISTINCT compares only the text columns.
        /// </summary>
        public System.Data.DataTable GetByCompanyCode(DbConnect dbconn, System.Collections.Generic.Dictionary<string, object> param)
        {
            string sql = @"SELECT TBL.*, dbo.Companies.Photograph FROM
(
    SELECT DISTINCT
        dbo.Companies.CompanyCode, dbo.Companies.CompanyName, ISNULL(RTRIM(dbo.Companies.RegistrationNumber), '') AS RegistrationNumber,
        ISNULL(RTRIM(dbo.Companies.CompanyCode), '') + '|' + ISNULL(RTRIM(dbo.Companies.CompanyName), '') + '|' + ISNULL(RTRIM(dbo.Companies.RegistrationNumber), '') AS CCodeCNameReg,
        ISNULL(RTRIM(dbo.Companies.CompanyName), '') + ' (' + ISNULL(RTRIM(dbo.Companies.CompanyCode), '') + ')' AS CNameCCode
    FROM
        dbo.Companies
        INNER JOIN dbo.EMPLOYEE ON dbo.Companies.CompanyCode = dbo.EMPLOYEE.COMPANY_CODE
    WHERE
        dbo.Companies.CompanyCode=@CompanyCode AND
        (dbo.EMPLOYEE.EMP_NO IS NOT NULL AND dbo.EMPLOYEE.EMP_NO <> '')
) AS TBL
LEFT JOIN dbo.Companies ON TBL.CompanyCode = dbo.Companies.CompanyCode";


            DataTable objTable = new DataTable();
            dbconn.FillTable(sql, false, ref objTable, param);
            return objTable;
        }

        /// <summary>
        /// Returns every Companies row in a DataTable created with the given tableName.
        /// </summary>
        public System.Data.DataTable GetAll(DbConnect dbconn, string tableName = null)
        {
            string sql = @"SELECT * FROM dbo.Companies;";
            DataTable objTable = new DataTable(tableName);
            dbconn.FillTable(sql, false, ref objTable);
            return objTable;
        }

        /// <summary>
        /// Lists each company that has at least one employee with a non-empty EMP_NO. The code
        /// column is EMPLOYEE.COMPANY_CODE, so it is named COMPANY_CODE rather than CompanyCode.
        /// </summary>
        public System.Data.DataTable GetCompanyCodeAndNameJoinEmp(DbConnect dbconn, string tableName = null)
        {
            string sql = @"SELECT DISTINCT
    dbo.EMPLOYEE.COMPANY_CODE, dbo.Companies.CompanyName
FROM
    dbo.EMPLOYEE
    INNER JOIN dbo.Companies ON dbo.EMPLOYEE.COMPANY_CODE = dbo.Companies.CompanyCode
WHERE
    dbo.EMPLOYEE.EMP_NO <> '';";
            DataTable objTable = new DataTable(tableName);
            dbconn.FillTable(sql, false, ref objTable);
            return objTable;
        }

        /// <summary>
        /// Sets Photograph to NULL for one company. The catch sets result to 1 and then rethrows,
        /// so a call either returns 0 or ends in an exception.
        /// </summary>
        public int UpdatePhotoNull(string CompanyCode, DbConnect dbconn)
        {
            int result = 0;

            string SQLString = @"UPDATE Companies SET 
 [PHOTOGRAPH]= NULL
 WHERE [COMPANYCODE] = @COMPANYCODE";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "COMPANYCODE", CompanyCode}

            };

            try
            {
                dbconn.ExecuteNonQuery(SQLString, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception err)
            {
                result = 1;
                throw err;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Works like LoadCodeAndNameByCountryAndProfile, but takes profile and country as strings
        /// and adds DISTINCT and an EMPLOYEE join. Only companies with at least one employee with a
        /// non-empty EMP_NO are kept, further narrowed by query.UQuery appended as raw WHERE text.
        /// </summary>
        public DataTable LoadCodeAndNameByCountryAndProfileAndUQuery(string profile, string country, Query query, DbConnect dbconn)
        {
            DataTable objTable = new DataTable();

            string SQLString = "SELECT DISTINCT \r\n" + "RTRIM(REPLACE(CC.COMPANYCODE,'''','''''')) COMPANYCODE,\r\n" + @"RTRIM(C.COMPANYNAME) AS COMPANYNAME 
FROM Companies_Countries CC,
Companies C,
COUNTRIES CT, EMPLOYEE
WHERE
CC.COUNTRY=CT.COUNTRY
AND
CC.COMPANYCODE=C.COMPANYCODE
AND
CC.COUNTRY=@COUNTRY
AND
CC.PROFILECODE=@PROFILECODE
AND EMPLOYEE.COMPANY_CODE = C.COMPANYCODE AND EMPLOYEE.EMP_NO<>'' " + query.UQuery;

            // The rewrite runs after UQuery is appended, so any '@' in that caller-supplied text
            // is also turned into ParamSyntax.
            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "COUNTRY", country},
                {dbconn.ParamSyntax + "PROFILECODE", profile}
            };

            try
            {
                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);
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
            return objTable;
        }

        /// <summary>
        /// Inserts an EMPNO_GENERATOR row that starts at company.EmpNoSequence and records the user
        /// and the local time from DateTime.Now. When AutoGenerateEmpNoParam is "2", the row is
        /// keyed by the company code. Otherwise it is keyed by an empty code, which is the same for
        /// every company that takes that branch.
        /// </summary>
        public void InsertEmpGenerateTable(Company company, string UserID, DbConnect dbconn)
        {
            string SQLString = @"INSERT INTO EMPNO_GENERATOR 
(
[GENERATENO],
[USERID],
[COMPANYCODE],
[LASTUPDATE])
Values
(
@GENERATENO,
@USERID,
@COMPANYCODE,
@LASTUPDATE) ";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "GENERATENO", company.EmpNoSequence},
                {dbconn.ParamSyntax + "USERID", UserID},
                {dbconn.ParamSyntax + "COMPANYCODE", company.AutoGenerateEmpNoParam == "2" ? company.Code : ""},
                {dbconn.ParamSyntax + "LASTUPDATE", DateTime.Now}

            };

            try
            {
                dbconn.ExecuteNonQuery(SQLString, dbconn.dbTrans, param);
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

        public void UpdateGenerateNumber(string NewGeneratorNo, string CompanyCode, string UserID, DbConnect dbconn)
        {
            string SQLString = @"UPDATE EMPNO_GENERATOR SET GENERATENO = @GENERATENO, 
 LASTUPDATE = @LASTUPDATEDATE,USERID= @USERID WHERE 
 COMPANYCODE = @COMPANYCODE";

            SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "GENERATENO", NewGeneratorNo},
                {dbconn.ParamSyntax + "USERID", UserID},
                {dbconn.ParamSyntax + "COMPANYCODE", CompanyCode},
                {dbconn.ParamSyntax + "LASTUPDATEDATE", DateTime.Now}
            };

            try
            {
                dbconn.ExecuteNonQuery(SQLString, dbconn.dbTrans, param);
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
        /// Returns the GENERATENO of a generator row for CompanyCode as text, or string.Empty when
        /// no row exists. TOP 1 has no ORDER BY, so if several rows share the code, the database
        /// decides which one is read.
        /// </summary>
        public string GetEmpSequency(string CompanyCode, DbConnect dbconn)
        {
            string existingSeq = string.Empty;

            DataTable objTable = new DataTable();

            try
            {
                string SQLString = @"SELECT TOP 1 * FROM EMPNO_GENERATOR WHERE COMPANYCODE=@COMPANYCODE";

                SQLString = SQLString.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax + "COMPANYCODE", CompanyCode}
                };

                dbconn.FillTable(SQLString, dbconn.dbTrans, objTable, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

                // The null check and Rows.Count > 0 make an empty result return "" instead of
                // failing on Rows[0].
                if (objTable != null && objTable.Rows.Count > 0)
                {
                    // ToString gives the text form of the value; a DBNull GENERATENO becomes an
                    // empty string.
                    existingSeq = objTable.Rows[0]["GENERATENO"].ToString();
                }
            }
            catch (Exception err)
            {
                throw err;
            }

            return existingSeq;
        }

        #endregion

    }
}
