/*
 * Reads and writes rows of the Addresses table for company and employee addresses; each public
 * method builds one SQL text, fills one parameter dictionary and makes one or two calls on the
 * supplied DbConnect. Most statements are written with '@' placeholders that are rewritten to
 * dbconn.ParamSyntax, and their dictionary keys are built with the same prefix so the names line
 * up. Those commands run under dbconn.dbTrans, and a non-blank dbconn.ErrMsg after each call is
 * rethrown as an exception, so callers see failures as throws. The shared param field holds a
 * dictionary only while a call is running and is cleared in finally. Several statements add
 * columns only for certain country codes or address types, and two helpers expand a
 * comma-separated type list into numbered IN parameters.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Holds no state apart from the param field; every connection, transaction and error report
    /// comes in through the DbConnect argument of each method, so one instance can serve many calls
    /// in turn.
    /// </summary>
    public class AddressDAL
    {


        /// <summary>
        /// Parameter dictionary for the statement being run. Each method assigns a new dictionary
        /// before it executes and sets the field back to null in its finally block, whether the
        /// command succeeded or threw. GetAddress and GetAddressWithRegNo take an argument with the
        /// same name, which hides this field inside those two methods.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// Name of the table the statements here read and write; the SQL strings spell the name out
        /// themselves, so changing this constant on its own leaves the SQL text as it is.
        /// </summary>
        public const string tablename = "Addresses";

        public AddressDAL()
        {
        }

        /// <summary>
        /// Turns a comma-separated list such as "'1', 6 ,'2'" into {"1","6","2"}: each piece is
        /// trimmed of spaces, then of single quotes, then of spaces again, so quoted and unquoted
        /// items give the same value. A null or empty input gives one empty string, not an empty
        /// array, so callers always get at least one item. Empty pieces are kept, so "1,,6" yields
        /// three items with an empty one in the middle.
        /// </summary>
        private static string[] SplitInList(string values)
        {
            string[] parts = (values ?? string.Empty).Split(',');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].Trim().Trim('\'').Trim();
            return parts;
        }

        private static string InParamList(string name, int count)
        {
            string[] names = new string[count];
            for (int i = 0; i < count; i++)
                names[i] = "@" + name + i;
            return string.Join(",", names);
        }

        /// <summary>
        /// Adds one address row tied to a company code. Country is stored by its Name and the
        /// company by Company.Code, so both objects must be set: a null one throws
        /// NullReferenceException while the dictionary is being built, before any SQL runs.
        /// </summary>
        public void Insert(Address address, DbUtil.DbConnect dbconn)
        {
            string sql = @"INSERT INTO Addresses
(
[Address1],
[Address2],
[Address3],
[Country],
[Designation],
[CompanyCode],
[Email],
[EmergencyContact],
[FaxNumber],
[OfficeExt],
[OfficeFax],
[OfficeMail],
[OfficePhone],
[PhoneNumber],
[Postal],
[PagerNumber],
[AddressType])
Values(
@Address1,
@Address2,
@Address3,
@Country,
@Designation,
@CompanyCode,
@Email,
@EmergencyContact,
@FaxNumber,
@OfficeExt,
@OfficeFax,
@OfficeMail,
@OfficePhone,
@PhoneNumber,
@Postal,
@PagerNumber,
@AddressType
)";


            // Rewrites every '@' in the text to the connection's parameter prefix, whether it is
            // part of a placeholder or inside a literal. The dictionary keys below are built as
            // ParamSyntax+name so they match the rewritten placeholders exactly. A key spelled
            // differently from its placeholder leaves that placeholder without a value.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"Address1",address.Address1},
                    {dbconn.ParamSyntax+"Address2",address.Address2},
                    {dbconn.ParamSyntax+"Address3",address.Address3},
                    {dbconn.ParamSyntax+"Country",address.Country.Name},
                    {dbconn.ParamSyntax+"Designation",address.Designation},
                    {dbconn.ParamSyntax+"Email",address.Email},
                    {dbconn.ParamSyntax+"EmergencyContact",address.EmergencyContact},
                    {dbconn.ParamSyntax+"FaxNumber",address.FaxNumber},
                    {dbconn.ParamSyntax+"OfficeExt",address.OfficeExt},
                    {dbconn.ParamSyntax+"OfficeFax",address.OfficeFax},
                    {dbconn.ParamSyntax+"OfficeMail",address.OfficeMail},
                    {dbconn.ParamSyntax+"OfficePhone",address.OfficePhone},
                    {dbconn.ParamSyntax+"PhoneNumber",address.PhoneNumber},
                    {dbconn.ParamSyntax+"Postal",address.Postal},
                    {dbconn.ParamSyntax+"PagerNumber",address.PagerNumber},
                    {dbconn.ParamSyntax+"CompanyCode",address.Company.Code},
                    {dbconn.ParamSyntax+"AddressType",address.Type}
                };

            try
            {
                // Runs within dbconn.dbTrans, so the insert commits or rolls back together with
                // whatever else the caller runs in that transaction.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // The call's outcome is also read from ErrMsg: any text that is left after
                // trimming is rethrown here as a plain Exception carrying that text, so a reported
                // failure never lets the method return normally.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs both on success and on the rethrow, so the field never carries this
                // statement's values into the next call.
                param = null;
            }
        }

        /// <summary>
        /// Rewrites the contact columns of every row that matches company code, country name and
        /// address type together. Those three values only pick the rows and are never changed, so
        /// this method cannot move an address to another country or type. If no row matches, the
        /// statement changes nothing and nothing here treats that as an error.
        /// </summary>
        public void Update(Address address, DbUtil.DbConnect dbconn)
        {
            string sql = @"Update Addresses
 Set
[Address1]=@Address1,
[Address2]=@Address2,
[Address3]=@Address3,
[Designation]=@Designation,
[Email]=@Email,
[EmergencyContact]=@EmergencyContact,
[FaxNumber]=@FaxNumber,
[OfficeExt]=@OfficeExt,
[OfficeFax]=@OfficeFax,
[OfficeMail]=@OfficeMail,
[OfficePhone]=@OfficePhone,
[PhoneNumber]=@PhoneNumber,
[PagerNumber]=@PagerNumber,
[Postal]=@Postal 
where
[CompanyCode]=@CompanyCode
and
[Country]=@Country
and
[AddressType]=@AddressType";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"Address1",address.Address1},
                    {dbconn.ParamSyntax+"Address2",address.Address2},
                    {dbconn.ParamSyntax+"Address3",address.Address3},
                    {dbconn.ParamSyntax+"Country",address.Country.Name},
                    {dbconn.ParamSyntax+"Designation",address.Designation},
                    {dbconn.ParamSyntax+"Email",address.Email},
                    {dbconn.ParamSyntax+"EmergencyContact",address.EmergencyContact},
                    {dbconn.ParamSyntax+"FaxNumber",address.FaxNumber},
                    {dbconn.ParamSyntax+"OfficeExt",address.OfficeExt},
                    {dbconn.ParamSyntax+"OfficeFax",address.OfficeFax},
                    {dbconn.ParamSyntax+"OfficeMail",address.OfficeMail},
                    {dbconn.ParamSyntax+"OfficePhone",address.OfficePhone},
                    {dbconn.ParamSyntax+"PhoneNumber",address.PhoneNumber},
                    {dbconn.ParamSyntax+"Postal",address.Postal},
                    {dbconn.ParamSyntax+"PagerNumber",address.PagerNumber},
                    {dbconn.ParamSyntax+"CompanyCode",address.Company.Code},
                    {dbconn.ParamSyntax+"AddressType",address.Type}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Removes every address row that carries the company's code, whatever its address type and
        /// whether or not the row also has an employee number.
        /// </summary>
        public void DeletebyCompany(Company company, DbUtil.DbConnect dbconn)
        {
            string sql = @"Delete From Addresses
where
[CompanyCode]=@CompanyCode";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"CompanyCode",company.Code}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Narrower than DeletebyCompany: only the company's rows with ADDRESSTYPE 'C' are removed,
        /// and the type is a literal in the SQL rather than a parameter.
        /// </summary>
        public void DeletebyCompanyAndTypeC(Company company, DbUtil.DbConnect dbconn)
        {
            string sql = @"Delete From Addresses
where
[CompanyCode]=@CompanyCode AND ADDRESSTYPE = 'C'";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"CompanyCode",company.Code}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Returns at most one row with four columns for the company's type 'C' address. With TOP 1
        /// and no ORDER BY, the database decides which row comes back when several exist. dt starts
        /// as a new empty DataTable and is passed by ref, so FillTable can fill it or replace it.
        /// </summary>
        public DataTable LoadAddressByCompamy(Company company, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql;

            // The placeholder is spelled in upper case here, and the dictionary key below uses the
            // same spelling so the two still match after the Replace.
            sql = @"select top 1 Address1,Address2,OFFICEPHONE,OFFICEMAIL from Addresses where AddressType='C' and COMPANYCODE=@COMPANYCODE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                        {dbconn.ParamSyntax+"COMPANYCODE",company.Code}
                };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Loads one employee's address rows of the type held in obj.Address.Type, each joined to
        /// its EMPLOYEE row. An address whose employee number has no EMPLOYEE row is therefore not
        /// returned.
        /// </summary>
        public DataTable LoadAddressByEmpNoAndType(Employee obj, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";

            // An exact, case-sensitive match on the employee's country text chooses the query, so
            // any other value, including "Malaysia", takes the second form. The first form reaches
            // EMP_PAYITEM_MY through a LEFT JOIN, so an employee with no pay-item row still
            // returns the address, with null spouse tax columns. The second lists both tables
            // separated by a comma and joins them in WHERE, which behaves as an inner join.
            if (obj.Country.ToString() == "MALAYSIA")
                sql = @"SELECT addr.*, emp.*, pitem.SPOUSE_INCOME_TAX_AC_NO, pitem.SPOUSE_NRIC FROM Addresses [addr] 
 INNER JOIN EMPLOYEE [emp] ON emp.EMP_NO = addr.EMP_NO 
 LEFT JOIN EMP_PAYITEM_MY [pitem] ON pitem.EMP_NO = addr.EMP_NO WHERE addr.EMP_NO =@EMP_NO AND addr.ADDRESSTYPE=@ADDRESSTYPE";
            else
                sql = @"SELECT *,IS_EPF_OLD FROM Addresses,EMPLOYEE WHERE 
 EMPLOYEE.EMP_NO = Addresses.EMP_NO AND Addresses.EMP_NO=@EMP_NO AND ADDRESSTYPE=@ADDRESSTYPE";


            sql = sql.Replace("@", dbconn.ParamSyntax);

            // EMP_NO comes from obj.No and the type from obj.Address.Type, so obj.Address must be
            // set even though only its type is read.
            param = new Dictionary<string, object>()
                {
                        {dbconn.ParamSyntax+"EMP_NO",obj.No},
                        {dbconn.ParamSyntax+"ADDRESSTYPE",obj.Address.Type}
                };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Counts the rows that match the employee number and obj.Address.Type. iCount starts at 0
        /// and is handed to ExecuteScalar by reference to receive the COUNT(*) result.
        /// </summary>
        public Int32 LoadCountAddressByEmpNoAndType(Employee obj, DbUtil.DbConnect dbconn)
        {
            Int32 iCount = 0;

            string sql = @"SELECT
COUNT(*)
FROM Addresses
WHERE
[EMP_NO]=@EMP_NO AND ADDRESSTYPE=@ADDRESSTYPE";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                        {dbconn.ParamSyntax+"EMP_NO",obj.No},
                        {dbconn.ParamSyntax+"ADDRESSTYPE",obj.Address.Type}
                };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref iCount, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return iCount;
        }

        /// <summary>
        /// Inserts the employee's address in the block, street, level, unit and building layout.
        /// EMP_NO comes from obj.No and every other value from obj.Address, so obj.Address and its
        /// Country must be set. No company code is written.
        /// </summary>
        public void InsertFormatAddress(Employee obj, DbUtil.DbConnect dbconn)
        {
            string sql = @"INSERT INTO Addresses
 (EMP_NO,
 BLOCKNO,
 STREETNAME,
 LEVEL,
 UNIT,
 BUILDING,
 COUNTRY,
 POSTAL,
 OFFICEPHONE,
 OFFICEEXT,
 PHONENUMBER,
 MOBILENUMBER,
 EMAIL,
 FAXNUMBER,
 ADDRESSTYPE)
 VALUES 
 (@EMP_NO,
 @BLOCKNO,
 @STREETNAME,
 @LEVEL,
 @UNIT,
 @BUILDING,
 @COUNTRY,
 @POSTAL,
 @OFFICEPHONE,
 @OFFICEEXT,
 @PHONENUMBER,
 @MOBILENUMBER,
 @EMAIL,
 @FAXNUMBER,
 @ADDRESSTYPE)";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            Address objAdr = new Address();
            // objAdr refers to the same Address as obj.Address, so the values bound below are the
            // employee's current address fields.
            objAdr = obj.Address;

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",obj.No},
                    {dbconn.ParamSyntax+"BLOCKNO",objAdr.BlockNo},
                    {dbconn.ParamSyntax+"STREETNAME",objAdr.StreetName},
                    {dbconn.ParamSyntax+"LEVEL",objAdr.Level},
                    {dbconn.ParamSyntax+"UNIT",objAdr.Unit},
                    {dbconn.ParamSyntax+"BUILDING",objAdr.Building},
                    {dbconn.ParamSyntax+"COUNTRY",objAdr.Country.Name},
                    {dbconn.ParamSyntax+"POSTAL",objAdr.Postal},
                    {dbconn.ParamSyntax+"OFFICEPHONE",objAdr.OfficePhone},
                    {dbconn.ParamSyntax+"OFFICEEXT",objAdr.OfficeExt},
                    {dbconn.ParamSyntax+"PHONENUMBER",objAdr.PhoneNumber},
                    {dbconn.ParamSyntax+"MOBILENUMBER",objAdr.MobileNumber},
                    {dbconn.ParamSyntax+"EMAIL",objAdr.Email},
                    {dbconn.ParamSyntax+"FAXNUMBER",objAdr.FaxNumber},
                    {dbconn.ParamSyntax+"ADDRESSTYPE",objAdr.Type}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Updates the block and street layout columns of the row whose ADDRESSID equals
        /// address.ID. EMP_NO and ADDRESSTYPE are left as stored.
        /// </summary>
        public void UpdateFormatAddress(Address address, DbUtil.DbConnect dbconn)
        {
            string sql = @"UPDATE Addresses
 SET 
 BLOCKNO = @BLOCKNO,
 STREETNAME = @STREETNAME,
 LEVEL = @LEVEL,
 UNIT = @UNIT,
 BUILDING = @BUILDING,
 COUNTRY = @COUNTRY,
 POSTAL = @POSTAL,
 OFFICEPHONE = @OFFICEPHONE,
 OFFICEEXT = @OFFICEEXT,
 PHONENUMBER = @PHONENUMBER,
 MOBILENUMBER = @MOBILENUMBER,
 EMAIL = @EMAIL,
 FAXNUMBER = @FAXNUMBER
 WHERE ADDRESSID = @ADDRESSID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"BLOCKNO",address.BlockNo},
                    {dbconn.ParamSyntax+"STREETNAME",address.StreetName},
                    {dbconn.ParamSyntax+"LEVEL",address.Level},
                    {dbconn.ParamSyntax+"UNIT",address.Unit},
                    {dbconn.ParamSyntax+"BUILDING",address.Building},
                    {dbconn.ParamSyntax+"COUNTRY",address.Country.Name},
                    {dbconn.ParamSyntax+"POSTAL",address.Postal},
                    {dbconn.ParamSyntax+"OFFICEPHONE",address.OfficePhone},
                    {dbconn.ParamSyntax+"OFFICEEXT",address.OfficeExt},
                    {dbconn.ParamSyntax+"PHONENUMBER",address.PhoneNumber},
                    {dbconn.ParamSyntax+"MOBILENUMBER",address.MobileNumber},
                    {dbconn.ParamSyntax+"EMAIL",address.Email},
                    {dbconn.ParamSyntax+"FAXNUMBER",address.FaxNumber},
                    {dbconn.ParamSyntax+"ADDRESSID",address.ID}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Inserts the employee's address in the free-text Address1 to Address3 layout, together
        /// with spouse, emergency contact and office fields. The CITY column is filled from
        /// objAdr.State, not from a City property.
        /// </summary>
        public void InsertUnFormatAddress(Employee obj, DbUtil.DbConnect dbconn)
        {
            string sql = @"INSERT INTO Addresses
(
[EMP_NO],
[HOMENO],
[SPOUSENAME],
[EMERGENCYCONTACT],
[CONTACTRELATIONSHIP],
[ADDRESS1],
[ADDRESS2],
[ADDRESS3],
[STREETNAME],
[COUNTRY],
[EMAIL],
[FAXNUMBER],
[CITY],
[OFFICEEXT],
[OFFICEFAX],
[OFFICEMAIL],
[OFFICEPHONE],
[PHONENUMBER],
[MOBILENUMBER],
[POSTAL],
[ADDRESSTYPE])
VALUES(
@EMP_NO,
@HOMENO,
@SPOUSENAME,
@EMERGENCYCONTACT,
@CONTACTRELATIONSHIP,
@ADDRESS1,
@ADDRESS2,
@ADDRESS3,
@STREETNAME,
@COUNTRY,
@EMAIL,
@FAXNUMBER,
@CITY,
@OFFICEEXT,
@OFFICEFAX,
@OFFICEMAIL,
@OFFICEPHONE,
@PHONENUMBER,
@MOBILENUMBER,
@POSTAL,
@ADDRESSTYPE
)";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            Address objAdr = new Address();
            objAdr = obj.Address;

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",obj.No},
                    {dbconn.ParamSyntax+"HOMENO",objAdr.HomeNo},
                    {dbconn.ParamSyntax+"SPOUSENAME",objAdr.SpouseName},
                    {dbconn.ParamSyntax+"EMERGENCYCONTACT",objAdr.EmergencyContact},
                    {dbconn.ParamSyntax+"CONTACTRELATIONSHIP",objAdr.ContactRelationship},
                    {dbconn.ParamSyntax+"ADDRESS1",objAdr.Address1},
                    {dbconn.ParamSyntax+"ADDRESS2",objAdr.Address2},
                    {dbconn.ParamSyntax+"ADDRESS3",objAdr.Address3},
                    {dbconn.ParamSyntax+"STREETNAME",objAdr.StreetName},
                    {dbconn.ParamSyntax+"COUNTRY",objAdr.Country.Name},
                    {dbconn.ParamSyntax+"EMAIL",objAdr.Email},
                    {dbconn.ParamSyntax+"FAXNUMBER",objAdr.FaxNumber},
                    {dbconn.ParamSyntax+"OFFICEEXT",objAdr.OfficeExt},
                    {dbconn.ParamSyntax+"OFFICEFAX",objAdr.OfficeFax},
                    {dbconn.ParamSyntax+"OFFICEMAIL",objAdr.OfficeMail},
                    {dbconn.ParamSyntax+"OFFICEPHONE",objAdr.OfficePhone},
                    {dbconn.ParamSyntax+"PHONENUMBER",objAdr.PhoneNumber},
                    {dbconn.ParamSyntax+"MOBILENUMBER",objAdr.MobileNumber},
                    {dbconn.ParamSyntax+"POSTAL",objAdr.Postal},
                    {dbconn.ParamSyntax+"ADDRESSTYPE",objAdr.Type},
                    {dbconn.ParamSyntax+"CITY",objAdr.State}
                };
            if ((obj.Country == "MALAYSIA") && (obj.Address.Type.ToString() == "7"))
            {
                param.Add(dbconn.ParamSyntax + "STATE", objAdr.State);
                param.Add(dbconn.ParamSyntax + "PHONE_CODE", objAdr.MobileCountryCode);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Uses the same free-text column set as InsertUnFormatAddress, applied to the row picked
        /// by ADDRESSID; CITY again takes address.State. EMP_NO, ADDRESSTYPE and the company code
        /// are not touched.
        /// </summary>
        public void UpdateUnFormatAddress(Address address, DbUtil.DbConnect dbconn)
        {
            string sql = @"UPDATE Addresses
 SET
[HOMENO]=@HOMENO,
[SPOUSENAME]=@SPOUSENAME,
[EMERGENCYCONTACT]=@EMERGENCYCONTACT,
[CONTACTRELATIONSHIP]=@CONTACTRELATIONSHIP,
[ADDRESS1]=@ADDRESS1,
[ADDRESS2]=@ADDRESS2,
[ADDRESS3]=@ADDRESS3,
[STREETNAME]=@STREETNAME,
[COUNTRY]=@COUNTRY,
[EMAIL]=@EMAIL,
[FAXNUMBER]=@FAXNUMBER,
[OFFICEEXT]=@OFFICEEXT,
[OFFICEFAX]=@OFFICEFAX,
[OFFICEMAIL]=@OFFICEMAIL,
[OFFICEPHONE]=@OFFICEPHONE,
[MOBILENUMBER]=@MOBILENUMBER,
[PHONENUMBER]=@PHONENUMBER,
[POSTAL]=@POSTAL, 
[CITY]=@CITY 
WHERE
[ADDRESSID]=@ADDRESSID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"HOMENO",address.HomeNo},
                    {dbconn.ParamSyntax+"SPOUSENAME",address.SpouseName},
                    {dbconn.ParamSyntax+"EMERGENCYCONTACT",address.EmergencyContact},
                    {dbconn.ParamSyntax+"CONTACTRELATIONSHIP",address.ContactRelationship},
                    {dbconn.ParamSyntax+"ADDRESS1",address.Address1},
                    {dbconn.ParamSyntax+"ADDRESS2",address.Address2},
                    {dbconn.ParamSyntax+"ADDRESS3",address.Address3},
                    {dbconn.ParamSyntax+"STREETNAME",address.StreetName},
                    {dbconn.ParamSyntax+"COUNTRY",address.Country.Name},
                    {dbconn.ParamSyntax+"EMAIL",address.Email},
                    {dbconn.ParamSyntax+"FAXNUMBER",address.FaxNumber},
                    {dbconn.ParamSyntax+"OFFICEEXT",address.OfficeExt},
                    {dbconn.ParamSyntax+"OFFICEFAX",address.OfficeFax},
                    {dbconn.ParamSyntax+"OFFICEMAIL",address.OfficeMail},
                    {dbconn.ParamSyntax+"OFFICEPHONE",address.OfficePhone},
                    {dbconn.ParamSyntax+"MOBILENUMBER",address.MobileNumber},
                    {dbconn.ParamSyntax+"PHONENUMBER",address.PhoneNumber},
                    {dbconn.ParamSyntax+"POSTAL",address.Postal},
                    {dbconn.ParamSyntax+"ADDRESSID",address.ID},
                    {dbconn.ParamSyntax+"CITY",address.State}
                };

            if ((address.Country.Code == "MALAYSIA") && (address.Type.ToString() == "7"))
            {
                param.Add(dbconn.ParamSyntax + "STATE", address.State);
                param.Add(dbconn.ParamSyntax + "PHONE_CODE", address.MobileCountryCode);
            }

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Deletes every row of the employee with the type held in empobj.Address.Type; if several
        /// rows match, all of them are removed.
        /// </summary>
        public void DeleteByEmpNoAndType(Employee empobj, DbUtil.DbConnect dbconn)
        {
            string sql = @"DELETE
FROM Addresses
WHERE
 [EMP_NO] = @EMP_NO AND [ADDRESSTYPE]=@ADDRESSTYPE";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",empobj.No},
                    {dbconn.ParamSyntax+"ADDRESSTYPE",empobj.Address.Type}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        // Existing address also to be deleted when updating address from webadmin
        public void DeleteFormatAndUnFormatByEmpNoAndType(string AddressType, string empNo, DbUtil.DbConnect dbconn)
        {
            // Example: AddressType "'1','6'" with empNo "E100" gives the clause [ADDRESSTYPE] IN
            // (@ADDRESSTYPE0,@ADDRESSTYPE1) and the dictionary entries ADDRESSTYPE0="1" and
            // ADDRESSTYPE1="6", so each type is sent as its own parameter. A null or empty
            // AddressType still yields one parameter holding an empty string.
            string[] addressTypes = SplitInList(AddressType);

            // The IN list is joined into the text before the Replace below, so its '@' marks are
            // converted together with @EMP_NO.
            string sql = @"DELETE
FROM Addresses
WHERE
 [EMP_NO] = @EMP_NO AND [ADDRESSTYPE] IN (" + InParamList("ADDRESSTYPE", addressTypes.Length) + ")";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",empNo}
                };

            // The keys use the same index i as InParamList, so placeholder k always receives
            // addressTypes[k].
            for (int i = 0; i < addressTypes.Length; i++)
                param.Add(dbconn.ParamSyntax + "ADDRESSTYPE" + i, addressTypes[i]);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Inserts a full address row and returns its new identity. The trailing SELECT
        /// CAST(scope_identity() AS int) runs in the same batch, and ExecuteScalar writes its value
        /// into iOutput, which starts at 0.
        /// </summary>
        public Int32 InsertNewAddress(Address obj, DbConnect dbconn)
        {
            Int32 iOutput = 0;
            string sPersonalEmail = string.Empty;
            string sInsertValuePersonalEmail = string.Empty;
            string sStateDetail = string.Empty;
            string sInsertValueStateDetail = string.Empty;

            // A Country.Code of "MALAYSIA" or "SINGAPORE" adds the PersonalEmail column. The
            // column fragment and the value fragment are set together so that the two lists keep
            // the same length.
            if (obj.Country.Code == "MALAYSIA" || obj.Country.Code == "SINGAPORE")
            {
                sPersonalEmail = ", [PersonalEmail]";
                sInsertValuePersonalEmail = ",\r\n @PersonalEmail ";
            }

            // "MALAYSIA" combined with Type '6' or '7' adds STATE and PHONE_CODE. Type is compared
            // with char literals, so '5' or any other value skips this step.
            if (obj.Country.Code == "MALAYSIA" && (obj.Type == '7' || obj.Type == '6'))
            {
                sStateDetail = "\r\n ,[STATE] \r\n ,[PHONE_CODE]";
                sInsertValueStateDetail = ",\r\n @STATE, \r\n @PHONE_CODE";
            }

            // The optional fragments go in as sStateDetail and then sPersonalEmail in both the
            // column list and the VALUES list, which keeps columns and values aligned. Example:
            // "MALAYSIA" with Type '7' ends the lists with [OFFICEFAX], [STATE], [PHONE_CODE],
            // [PersonalEmail] against @OFFICEFAX, @STATE, @PHONE_CODE, @PersonalEmail. For
            // "SINGAPORE", only [PersonalEmail] and @PersonalEmail follow OFFICEFAX.
            string sql = @"INSERT INTO Addresses
 ([SpouseName] 
 ,[EMP_NO] 
 ,[Country] 
 ,[Address1] 
 ,[Address2] 
 ,[Address3] 
 ,[City] 
 ,[Postal] 
 ,[EmergencyContact] 
 ,[ContactRelationship] 
 ,[AddressType] 
 ,[PhoneNumber] 
 ,[MobileNumber] 
 ,[FaxNumber] 
 ,[Email] 
 ,[BlockNo] 
 ,[HomeNo] 
 ,[StreetName] 
 ,[Level] 
 ,[Unit] 
 ,[COMPANYCODE] 
 ,[DESIGNATION] 
 ,[BUILDING] 
 ,[OFFICEPHONE] 
 ,[OFFICEEXT] 
 ,[ISDEFAULT] 
 ,[OFFICEMAIL] 
 ,[OFFICEFAX] " + sStateDetail + sPersonalEmail + @")
 VALUES 
 (@SpouseName, 
 @EMP_NO, 
 @Country, 
 @Address1, 
 @Address2, 
 @Address3, 
 @City,  
 @Postal, 
 @EmergencyContact, 
 @ContactRelationship, 
 @AddressType, 
 @PhoneNumber, 
 @MobileNumber, 
 @FaxNumber, 
 @Email, 
 @BlockNo, 
 @HomeNo, 
 @StreetName, 
 @Level, 
 @Unit, 
 @COMPANYCODE, 
 @DESIGNATION, 
 @BUILDING, 
 @OFFICEPHONE, 
 @OFFICEEXT, 
 @ISDEFAULT, 
 @OFFICEMAIL, 
 @OFFICEFAX " + sInsertValueStateDetail + sInsertValuePersonalEmail + ") SELECT CAST(scope_identity() AS int) ";

            // Runs after the fragments are joined in, so their @STATE, @PHONE_CODE and
            // @PersonalEmail get the prefix as well.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // The Country column stores Country.Name, while the branches above test Country.Code.
            // City starts as obj.State, and ISDEFAULT takes obj.IS_IRAS_ADDRESS.
            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"SpouseName",obj.SpouseName},
                    {dbconn.ParamSyntax+"EMP_NO",obj.Emp_no},
                    {dbconn.ParamSyntax+"Country",obj.Country.Name},
                    {dbconn.ParamSyntax+"Address1",obj.Address1},
                    {dbconn.ParamSyntax+"Address2",obj.Address2},
                    {dbconn.ParamSyntax+"Address3",obj.Address3},
                    {dbconn.ParamSyntax+"City",obj.State},
                    {dbconn.ParamSyntax+"Postal",obj.Postal},
                    {dbconn.ParamSyntax+"EmergencyContact",obj.EmergencyContact},
                    {dbconn.ParamSyntax+"ContactRelationship",obj.ContactRelationship},
                    {dbconn.ParamSyntax+"AddressType",obj.Type},
                    {dbconn.ParamSyntax+"PhoneNumber",obj.PhoneNumber},
                    {dbconn.ParamSyntax+"MobileNumber",obj.MobileNumber},
                    {dbconn.ParamSyntax+"FaxNumber",obj.FaxNumber},
                    {dbconn.ParamSyntax+"Email",obj.Email},
                    {dbconn.ParamSyntax+"BlockNo",obj.BlockNo},
                    {dbconn.ParamSyntax+"HomeNo",obj.HomeNo},
                    {dbconn.ParamSyntax+"StreetName",obj.StreetName},
                    {dbconn.ParamSyntax+"Level",obj.Level},
                    {dbconn.ParamSyntax+"Unit",obj.Unit},
                    {dbconn.ParamSyntax+"COMPANYCODE",obj.Company.Code},
                    {dbconn.ParamSyntax+"DESIGNATION",obj.Designation},
                    {dbconn.ParamSyntax+"BUILDING",obj.Building},
                    {dbconn.ParamSyntax+"OFFICEPHONE",obj.OfficePhone},
                    {dbconn.ParamSyntax+"OFFICEEXT",obj.OfficeExt},
                    {dbconn.ParamSyntax+"ISDEFAULT",obj.IS_IRAS_ADDRESS},
                    {dbconn.ParamSyntax+"OFFICEMAIL",obj.OfficeMail},
                    {dbconn.ParamSyntax+"OFFICEFAX",obj.OfficeFax}
                };

            // These checks repeat the conditions used to build the SQL and must stay identical to
            // them. A placeholder with no entry, or an entry whose placeholder was never added,
            // leaves the command and its values out of step.
            if (obj.Country.Code == "MALAYSIA" || obj.Country.Code == "SINGAPORE")
            {
                param.Add(dbconn.ParamSyntax + "PersonalEmail", obj.PersonalEmail);
            }

            if (obj.Country.Code == "MALAYSIA" && (obj.Type == '7' || obj.Type == '6'))
            {
                param.Add(dbconn.ParamSyntax + "STATE", obj.State);
                param.Add(dbconn.ParamSyntax + "PHONE_CODE", obj.MobileCountryCode);
                // In the Malaysian type 6 and 7 case, the State value goes to the STATE column and
                // City switches to obj.City. In every other case, the City column receives
                // obj.State.
                param[dbconn.ParamSyntax + "City"] = obj.City;
            }

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref iOutput, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return iOutput;
        }


        // Separate update sql for the PersonalEmail field
        public void UpdateNewAddress(Address obj, DbConnect dbconn)
        {
            // Mirrors InsertNewAddress for the row whose ADDRESSID equals obj.ID. The same two
            // conditions decide whether the PersonalEmail, STATE and PHONE_CODE assignments are
            // appended to the SET list. EMP_NO, AddressType and COMPANYCODE are overwritten as
            // well, so obj must carry all of them, not only the changed fields.
            string sPersonalEmail = string.Empty;
            string sStateDetail = string.Empty;

            if (obj.Country.Code == "MALAYSIA" || obj.Country.Code == "SINGAPORE")
            {
                sPersonalEmail = ",\r\n [PersonalEmail] = @PersonalEmail";
            }

            if (obj.Country.Code == "MALAYSIA" && (obj.Type == '7' || obj.Type == '6'))
            {
                sStateDetail = ",\r\n [STATE] = @STATE , \r\n [PHONE_CODE]=@PHONE_CODE";
            }

            // sStateDetail comes before sPersonalEmail and each begins with a comma, so either,
            // both or neither can follow OFFICEFAX before the WHERE. Example: "SINGAPORE" gives
            // ...[OFFICEFAX] = @OFFICEFAX, [PersonalEmail] = @PersonalEmail WHERE ADDRESSID = @ID.
            string sql = @"UPDATE Addresses
 SET [SpouseName] = @SpouseName,
 [EMP_NO] = @EMP_NO,
 [Country] = @Country,
 [Address1] = @Address1,
 [Address2] = @Address2,
 [Address3] = @Address3,
 [City] = @City,
 [Postal] = @Postal,
 [EmergencyContact] = @EmergencyContact,
 [ContactRelationship] = @ContactRelationship,
 [AddressType] = @AddressType,
 [PhoneNumber] = @PhoneNumber,
 [MobileNumber] = @MobileNumber,
 [FaxNumber] = @FaxNumber,
 [Email] = @Email,
 [BlockNo] = @BlockNo,
 [HomeNo] = @HomeNo,
 [StreetName] = @StreetName,
 [Level] = @Level,
 [Unit] = @Unit,
 [COMPANYCODE] = @COMPANYCODE,
 [DESIGNATION] = @DESIGNATION,
 [BUILDING] = @BUILDING,
 [OFFICEPHONE] = @OFFICEPHONE,
 [OFFICEEXT] = @OFFICEEXT,
 [ISDEFAULT] = @ISDEFAULT,
 [OFFICEMAIL] = @OFFICEMAIL,
 [OFFICEFAX] = @OFFICEFAX" + sStateDetail + sPersonalEmail + @"
 WHERE ADDRESSID = @ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"SpouseName",obj.SpouseName},
                    {dbconn.ParamSyntax+"EMP_NO",obj.Emp_no},
                    {dbconn.ParamSyntax+"Country",obj.Country.Name},
                    {dbconn.ParamSyntax+"Address1",obj.Address1},
                    {dbconn.ParamSyntax+"Address2",obj.Address2},
                    {dbconn.ParamSyntax+"Address3",obj.Address3},
                    {dbconn.ParamSyntax+"City",obj.State},
                    {dbconn.ParamSyntax+"Postal",obj.Postal},
                    {dbconn.ParamSyntax+"EmergencyContact",obj.EmergencyContact},
                    {dbconn.ParamSyntax+"ContactRelationship",obj.ContactRelationship},
                    {dbconn.ParamSyntax+"AddressType",obj.Type},
                    {dbconn.ParamSyntax+"PhoneNumber",obj.PhoneNumber},
                    {dbconn.ParamSyntax+"MobileNumber",obj.MobileNumber},
                    {dbconn.ParamSyntax+"FaxNumber",obj.FaxNumber},
                    {dbconn.ParamSyntax+"Email",obj.Email},
                    {dbconn.ParamSyntax+"BlockNo",obj.BlockNo},
                    {dbconn.ParamSyntax+"HomeNo",obj.HomeNo},
                    {dbconn.ParamSyntax+"StreetName",obj.StreetName},
                    {dbconn.ParamSyntax+"Level",obj.Level },
                    {dbconn.ParamSyntax+"Unit",obj.Unit},
                    {dbconn.ParamSyntax+"COMPANYCODE",obj.Company.Code},
                    {dbconn.ParamSyntax+"DESIGNATION",obj.Designation},
                    {dbconn.ParamSyntax+"BUILDING",obj.Building},
                    {dbconn.ParamSyntax+"OFFICEPHONE",obj.OfficePhone},
                    {dbconn.ParamSyntax+"OFFICEEXT",obj.OfficeExt},
                    {dbconn.ParamSyntax+"ISDEFAULT",obj.IS_IRAS_ADDRESS},
                    {dbconn.ParamSyntax+"OFFICEMAIL",obj.OfficeMail},
                    {dbconn.ParamSyntax+"OFFICEFAX",obj.OfficeFax},
                    {dbconn.ParamSyntax+"ID",obj.ID}
                };

            // Uses the same paired conditions as the SET fragments above, so the two must change
            // together.
            if (obj.Country.Code == "MALAYSIA" || obj.Country.Code == "SINGAPORE")
            {
                param.Add(dbconn.ParamSyntax + "PersonalEmail", obj.PersonalEmail);
            }

            if (obj.Country.Code == "MALAYSIA" && (obj.Type == '7' || obj.Type == '6'))
            {
                param.Add(dbconn.ParamSyntax + "STATE", obj.State);
                param.Add(dbconn.ParamSyntax + "PHONE_CODE", obj.MobileCountryCode);
                // As in InsertNewAddress, City takes obj.State except for Malaysian types 6 and 7,
                // where STATE takes obj.State and City takes obj.City.
                param[dbconn.ParamSyntax + "City"] = obj.City;
            }

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Returns every address row of the employee, of all types, each joined to the EMPLOYEE row
        /// so that IS_EPF_OLD comes along. The column set depends on obj.Country. "MALAYSIA" adds
        /// PersonalEmail, STATE and spouse columns from EMPLOYEE and EMP_PAYITEM_MY, "SINGAPORE"
        /// adds PersonalEmail, and any other value adds neither. Code that reads the table has to
        /// check which columns exist.
        /// </summary>
        public System.Data.DataTable LoadAddressByEmpNo(Employee obj, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";

            // Example: for a non-Malaysian employee, "SINGAPORE" makes the else branch emit
            // ...EMAIL,PersonalEmail,BLOCKNO..., while any other value emits ...EMAIL,BLOCKNO...
            // with nothing in between.
            if (obj.Country.ToString() == "MALAYSIA")
                sql = @"SELECT emp.IS_EPF_OLD,ADDRESSID,SPOUSENAME,COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,CITY,POSTAL,EMERGENCYCONTACT,CONTACTRELATIONSHIP,ADDRESSTYPE,
 PHONENUMBER,MOBILENUMBER,PAGERNUMBER,FAXNUMBER,EMAIL,PersonalEmail,BLOCKNO,HOMENO,STREETNAME,[LEVEL],UNIT,DESIGNATION,BUILDING,OFFICEPHONE, 
 OFFICEEXT,ISDEFAULT,PHONE_CODE,OFFICEMAIL,OFFICEFAX, pitem.SPOUSE_NRIC, pitem.SPOUSE_INCOME_TAX_AC_NO, emp.SPOUSE_DOB, emp.SPOUSE_EMAIL, emp.SPOUSE_MARRIED_DATE, addr.[STATE] FROM Addresses [addr] 
 INNER JOIN EMPLOYEE [emp] ON emp.EMP_NO = addr.EMP_NO 
 LEFT JOIN EMP_PAYITEM_MY [pitem] ON pitem.EMP_NO = addr.EMP_NO 
 WHERE addr.EMP_NO = @EMP_NO";
            else
                sql = @"SELECT IS_EPF_OLD,ADDRESSID,SPOUSENAME,COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,CITY,POSTAL,EMERGENCYCONTACT,CONTACTRELATIONSHIP,ADDRESSTYPE,
 PHONENUMBER,MOBILENUMBER,PAGERNUMBER,FAXNUMBER,EMAIL," + (obj.Country.ToString() == "SINGAPORE" ? "PersonalEmail," : "") + @"BLOCKNO,HOMENO,STREETNAME,[LEVEL],UNIT,DESIGNATION,BUILDING,OFFICEPHONE, 
 OFFICEEXT,ISDEFAULT,PHONE_CODE,OFFICEMAIL,OFFICEFAX FROM Addresses,EMPLOYEE WHERE 
 EMPLOYEE.EMP_NO = Addresses.EMP_NO AND Addresses.EMP_NO=@EMP_NO";


            sql = sql.Replace("@", dbconn.ParamSyntax);

            // Only EMP_NO is bound; the country test above changes the text, not the parameters.
            param = new Dictionary<string, object>()
                {
                        {dbconn.ParamSyntax+"EMP_NO",obj.No}
                };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Reads the row whose ADDRESSID equals obj.ID, with no join. ADDRESSID, EMP_NO and STATE
        /// are not among the returned columns, so callers keep the ID from obj.
        /// </summary>
        public System.Data.DataTable LoadAddressByID(Address obj, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";

            sql = @"SELECT SPOUSENAME,COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,CITY,POSTAL,EMERGENCYCONTACT,CONTACTRELATIONSHIP,ADDRESSTYPE,
 PHONENUMBER,MOBILENUMBER,PAGERNUMBER,FAXNUMBER,EMAIL,BLOCKNO,HOMENO,STREETNAME,[LEVEL],UNIT,DESIGNATION,BUILDING,OFFICEPHONE, 
 OFFICEEXT,ISDEFAULT,PHONE_CODE,OFFICEMAIL,OFFICEFAX FROM Addresses WHERE 
 ADDRESSID=@ADDRESSID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                        {dbconn.ParamSyntax+"ADDRESSID",obj.ID}
                };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        // Get Address data.
        public DataTable GetAddress(DbConnect dbconn, Dictionary<string, object> param, string tableName)
        {
            // The SQL keeps a literal @COMPANYCODE with no ParamSyntax Replace, runs with false
            // where other methods pass dbconn.dbTrans, and is not followed by an ErrMsg check.
            // Keys in the caller's dictionary therefore have to match the placeholder text as it
            // stands. It returns type 'C' rows for every company code yielded by
            // dbo.GetCycle(@COMPANYCODE). NULLs become empty strings, values are right-trimmed,
            // the emergency contact is upper-cased, and the designation is described from CODE
            // rows of category 'OCU'.
            string strSQL = @"SET NOCOUNT ON;

SELECT DISTINCT
    ISNULL(RTRIM(Address1), '') AS Address1, ISNULL(RTRIM(Address2), '') AS Address2, ISNULL(RTRIM(Address3), '') AS Address3, ISNULL(RTRIM(Postal), '') AS Postal,
    ISNULL(UPPER(RTRIM(EmergencyContact)), '') AS EmergencyContact, ISNULL(RTRIM(DESIGNATION), '') AS DESIGNATION, ISNULL(RTRIM(PhoneNumber), '') AS PhoneNumber,
    ISNULL(RTRIM(Email), '') AS Email, ISNULL(RTRIM(FaxNumber), '') AS FaxNumber, ISNULL(RTRIM(LTRIM(OFFICEPHONE)), '') AS OFFICEPHONE,
    ISNULL(RTRIM(LTRIM(COMPANYCODE)), '') AS COMPANYCODE, ISNULL(RTRIM(PagerNumber), '') AS PagerNumber,
    (SELECT RTRIM([DESC]) FROM dbo.CODE WHERE dbo.Addresses.DESIGNATION = dbo.CODE.CODE AND dbo.Addresses.COMPANYCODE IN (@COMPANYCODE) AND CATEGORY = 'OCU') AS DesignationDesc
FROM
    dbo.Addresses
WHERE
    AddressType='C' AND
    COMPANYCODE IN (SELECT * FROM dbo.GetCycle(@COMPANYCODE));

SET NOCOUNT OFF;";

            // The table is given the caller's tableName as its TableName.
            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strSQL, false, ref dt, param);

            return dt;
        }

        /// <summary>
        /// Runs the same query as GetAddress and adds Comps.RegistrationNumber through an INNER
        /// JOIN on Companies, so a company code with no Companies row drops out of the result.
        /// Columns that both tables have are qualified with dbo.Addresses. Parameter and
        /// transaction handling are the same as in GetAddress.
        /// </summary>
        public DataTable GetAddressWithRegNo(DbConnect dbconn, Dictionary<string, object> param, string tableName)
        {
            string strSQL = @"SET NOCOUNT ON;
                SELECT DISTINCT
                ISNULL(RTRIM(dbo.Addresses.Address1), '') AS Address1, ISNULL(RTRIM(dbo.Addresses.Address2), '') AS Address2, ISNULL(RTRIM(dbo.Addresses.Address3), '') AS Address3, ISNULL(RTRIM(Postal), '') AS Postal,
                ISNULL(UPPER(RTRIM(EmergencyContact)), '') AS EmergencyContact, ISNULL(RTRIM(DESIGNATION), '') AS DESIGNATION, ISNULL(RTRIM(dbo.Addresses.PhoneNumber), '') AS PhoneNumber,
                ISNULL(RTRIM(Email), '') AS Email, ISNULL(RTRIM(dbo.Addresses.FaxNumber), '') AS FaxNumber, ISNULL(RTRIM(LTRIM(OFFICEPHONE)), '') AS OFFICEPHONE,
                ISNULL(RTRIM(LTRIM(dbo.Addresses.COMPANYCODE)), '') AS COMPANYCODE, ISNULL(RTRIM(PagerNumber), '') AS PagerNumber,
                (SELECT RTRIM([DESC]) FROM dbo.CODE WHERE dbo.Addresses.DESIGNATION = dbo.CODE.CODE AND dbo.Addresses.COMPANYCODE IN (@COMPANYCODE) AND CATEGORY = 'OCU') AS DesignationDesc,
                Comps.RegistrationNumber
                FROM dbo.Addresses
                INNER JOIN dbo.Companies [Comps] ON dbo.Addresses.COMPANYCODE = Comps.CompanyCode
                WHERE
                AddressType='C' AND 
                dbo.Addresses.COMPANYCODE IN (SELECT * FROM dbo.GetCycle(@COMPANYCODE));

                SET NOCOUNT OFF;";

            DataTable dt = new DataTable(tableName);
            dbconn.FillTable(strSQL, false, ref dt, param);

            return dt;
        }

        /// <summary>
        /// Updates the row chosen by ADDRESSID = obj.ID, with a column set picked by
        /// obj.ADDRESSTYPE. "6" sets spouse, city, contact, office and company fields, while "2"
        /// sets only country, Address1 to Address3, postal and ISDEFAULT. "3" adds spouse, fax,
        /// email and phones, and "4" and "5" share one list with contact, phones and PersonalEmail.
        /// Any other type, "1" among them, builds and runs nothing, though the ErrMsg check still
        /// takes place.
        /// </summary>
        public void UpdateNewAddressByEmpNoAndAddressType(ADDRESS_OBJ obj, DbConnect dbconn)
        {
            string step1 = "";
            string step2 = "";
            string step3 = "";
            string step4 = "";
            string step5 = "";

            // Only the step matching the type gets text; the others stay empty and are never
            // executed, because the same type tests guard each ExecuteNonQuery below.
            if (obj.ADDRESSTYPE == "6")
            {
                step1 = @"UPDATE Addresses
 SET [SpouseName] = @SpouseName,
 [Country] = @Country,
 [Address1] = @Address1,
 [Address2] = @Address2,
 [Address3] = @Address3,
 [City] = @City,
 [Postal] = @Postal,
 [EmergencyContact] = @EmergencyContact,
 [ContactRelationship] = @ContactRelationship,
 [PhoneNumber] = @PhoneNumber,
 [MobileNumber] = @MobileNumber,
 [FaxNumber] = @FaxNumber,
 [Email] = @Email,
 [COMPANYCODE] = @COMPANYCODE,
 [OFFICEPHONE] = @OFFICEPHONE,
 [OFFICEEXT] = @OFFICEEXT,
 [ISDEFAULT] = @ISDEFAULT
 WHERE ADDRESSID=@ID";

                // Each step is converted to ParamSyntax inside its own branch, so only the chosen
                // text is rewritten.
                step1 = step1.Replace("@", dbconn.ParamSyntax);
            }
            if (obj.ADDRESSTYPE == "2")
            {
                step2 = @"UPDATE Addresses
 SET [Country] = @Country,
 [Address1] = @Address1,
 [Address2] = @Address2,
 [Address3] = @Address3,
 [Postal] = @Postal,
 [ISDEFAULT] = @ISDEFAULT
 WHERE ADDRESSID=@ID";

                step2 = step2.Replace("@", dbconn.ParamSyntax);

            }
            if (obj.ADDRESSTYPE == "3")
            {
                step3 = @"UPDATE Addresses
 SET [SpouseName] = @SpouseName,
 [Country] = @Country,
 [Address1] = @Address1,
 [Address2] = @Address2,
 [Address3] = @Address3,
 [Postal] = @Postal,
 [FaxNumber] = @FaxNumber,
 [Email] = @Email,
 [PhoneNumber] = @PhoneNumber,
 [MobileNumber] = @MobileNumber,
 [ISDEFAULT] = @ISDEFAULT
 WHERE ADDRESSID=@ID";

                step3 = step3.Replace("@", dbconn.ParamSyntax);
            }
            if (obj.ADDRESSTYPE == "4")
            {
                step4 = @"UPDATE Addresses
 SET [Country] = @Country,
 [Address1] = @Address1,
 [Address2] = @Address2,
 [Address3] = @Address3,
 [Postal] = @Postal,
 [EmergencyContact] = @EmergencyContact,
 [ContactRelationship] = @ContactRelationship,
 [PhoneNumber] = @PhoneNumber,
 [MobileNumber] = @MobileNumber,
 [PersonalEmail] = @PersonalEmail,
 [ISDEFAULT] = @ISDEFAULT
 WHERE ADDRESSID=@ID";

                step4 = step4.Replace("@", dbconn.ParamSyntax);
            }
            if (obj.ADDRESSTYPE == "5")
            {
                step5 = @"UPDATE Addresses
 SET [Country] = @Country,
 [Address1] = @Address1,
 [Address2] = @Address2,
 [Address3] = @Address3,
 [Postal] = @Postal,
 [EmergencyContact] = @EmergencyContact,
 [ContactRelationship] = @ContactRelationship,
 [PhoneNumber] = @PhoneNumber,
 [MobileNumber] = @MobileNumber,
 [PersonalEmail] = @PersonalEmail,
 [ISDEFAULT] = @ISDEFAULT
 WHERE ADDRESSID=@ID";

                step5 = step5.Replace("@", dbconn.ParamSyntax);
            }

            // One dictionary serves all five statements, so it holds more entries than any one of
            // them uses. The PhoneNumber column is fed from obj.HOMENO and City from obj.STATE.
            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"SpouseName",obj.SPOUSE_NAME},
                    {dbconn.ParamSyntax+"EMP_NO",obj.EMP_NO},
                    {dbconn.ParamSyntax+"Country",obj.COUNTRY},
                    {dbconn.ParamSyntax+"Address1",obj.ADDRESS1},
                    {dbconn.ParamSyntax+"Address2",obj.ADDRESS2},
                    {dbconn.ParamSyntax+"Address3",obj.ADDRESS3},
                    {dbconn.ParamSyntax+"City",obj.STATE},
                    {dbconn.ParamSyntax+"Postal",obj.POSTAL},
                    {dbconn.ParamSyntax+"EmergencyContact",obj.PERSON_NAME},
                    {dbconn.ParamSyntax+"ContactRelationship",obj.RELATIONSHIP},
                    {dbconn.ParamSyntax+"AddressType",obj.ADDRESSTYPE},
                    {dbconn.ParamSyntax+"PhoneNumber",obj.HOMENO},
                    {dbconn.ParamSyntax+"MobileNumber",obj.MOBILENO},
                    {dbconn.ParamSyntax+"PersonalEmail",obj.PERSONALEMAIL},
                    {dbconn.ParamSyntax+"FaxNumber",obj.FAXNUMBER},
                    {dbconn.ParamSyntax+"Email",obj.EMAIL},
                    {dbconn.ParamSyntax+"COMPANYCODE",obj.COMPANY},
                    {dbconn.ParamSyntax+"OFFICEEXT",obj.OFFICEEX},
                    {dbconn.ParamSyntax+"ISDEFAULT", obj.ISDEFAULT},
                    {dbconn.ParamSyntax+"OFFICEFAX", obj.OFFICEEX},
                    {dbconn.ParamSyntax+"OFFICEPHONE", obj.OFFICEPHONE},
                    {dbconn.ParamSyntax+"ID",obj.ID}
                };

            try
            {
                // The five type tests cannot match at the same time, so at most one statement
                // runs.
                if (obj.ADDRESSTYPE == "6")
                    dbconn.ExecuteNonQuery(step1, dbconn.dbTrans, param);
                if (obj.ADDRESSTYPE == "2")
                    dbconn.ExecuteNonQuery(step2, dbconn.dbTrans, param);
                if (obj.ADDRESSTYPE == "3")
                    dbconn.ExecuteNonQuery(step3, dbconn.dbTrans, param);
                if (obj.ADDRESSTYPE == "4")
                    dbconn.ExecuteNonQuery(step4, dbconn.dbTrans, param);
                if (obj.ADDRESSTYPE == "5")
                    dbconn.ExecuteNonQuery(step5, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        public void InsertNewAddressFromImportEmployee(ADDRESS_OBJ obj, DbConnect dbconn)
        {
            string sql = @"INSERT INTO Addresses
 ([SpouseName] 
 ,[EMP_NO] 
 ,[Country] 
 ,[Address1] 
 ,[Address2] 
 ,[Address3] 
 ,[City] 
 ,[Postal] 
 ,[EmergencyContact] 
 ,[ContactRelationship] 
 ,[AddressType] 
 ,[PhoneNumber] 
 ,[MobileNumber] 
 ,[FaxNumber] 
 ,[Email] 
 ,[COMPANYCODE] 
 ,[OFFICEPHONE] 
 ,[OFFICEEXT] 
 ,[ISDEFAULT] ";
            if (!string.IsNullOrEmpty(obj.PERSONALEMAIL))
                sql += "\r\n ,[PersonalEmail] ";

            sql += "\r\n ,[OFFICEFAX]) \r\n VALUES \r\n (@SpouseName, \r\n @EMP_NO, \r\n @Country, \r\n @Address1, \r\n @Address2, \r\n @Address3, \r\n @City,  \r\n @Postal, \r\n @EmergencyContact, \r\n @ContactRelationship, \r\n @AddressType, \r\n @PhoneNumber, \r\n @MobileNumber, \r\n @FaxNumber, \r\n @Email, \r\n @COMPANYCODE, \r\n @OFFICEPHONE, \r\n @OFFICEEXT, \r\n @ISDEFAULT, ";
            if (!string.IsNullOrEmpty(obj.PERSONALEMAIL))
                sql += "\r\n @PersonalEmail, ";
            sql += "\r\n @OFFICEFAX) ";

            // Applied once, after all the pieces are appended, so the optional @PersonalEmail is
            // converted too.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // PhoneNumber comes from obj.PHONENUMBER here, and OFFICEFAX takes the same
            // obj.FAXNUMBER value as FaxNumber.
            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"SpouseName",obj.SPOUSE_NAME},
                    {dbconn.ParamSyntax+"EMP_NO",obj.EMP_NO},
                    {dbconn.ParamSyntax+"Country",obj.COUNTRY},
                    {dbconn.ParamSyntax+"Address1",obj.ADDRESS1},
                    {dbconn.ParamSyntax+"Address2",obj.ADDRESS2},
                    {dbconn.ParamSyntax+"Address3",obj.ADDRESS3},
                    {dbconn.ParamSyntax+"City",obj.STATE},
                    {dbconn.ParamSyntax+"Postal",obj.POSTAL},
                    {dbconn.ParamSyntax+"EmergencyContact",obj.PERSON_NAME},
                    {dbconn.ParamSyntax+"ContactRelationship",obj.RELATIONSHIP},
                    {dbconn.ParamSyntax+"AddressType",obj.ADDRESSTYPE},
                    {dbconn.ParamSyntax+"PhoneNumber",obj.PHONENUMBER},
                    {dbconn.ParamSyntax+"MobileNumber",obj.MOBILENO},
                    {dbconn.ParamSyntax+"FaxNumber",obj.FAXNUMBER},
                    {dbconn.ParamSyntax+"Email",obj.EMAIL},
                    {dbconn.ParamSyntax+"COMPANYCODE",obj.COMPANY},
                    {dbconn.ParamSyntax+"OFFICEPHONE",obj.OFFICEPHONE},
                    {dbconn.ParamSyntax+"OFFICEEXT",obj.OFFICEEX},
                    {dbconn.ParamSyntax+"ISDEFAULT", obj.ISDEFAULT},
                    {dbconn.ParamSyntax+"OFFICEFAX", obj.FAXNUMBER}
                };

            // This is the third copy of the PERSONALEMAIL test, and it must agree with the two
            // that shaped the SQL.
            if (!string.IsNullOrEmpty(obj.PERSONALEMAIL))
                param.Add(dbconn.ParamSyntax + "PersonalEmail", obj.PERSONALEMAIL);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Deletes only the employee's rows with ADDRESSTYPE '1', which is written as a literal; no
        /// address type is taken from the caller.
        /// </summary>
        public void DeleteNewAddressByEmpNoAndAddressType(string EmpNo, DbConnect dbconn)
        {
            string sql = @"DELETE Addresses
 WHERE EMP_NO=@EMP_NO AND ADDRESSTYPE='1'";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",EmpNo}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Returns ADDRESSID and COUNTRY for each row of the employee and type. The table is empty
        /// when none exist and has several rows when duplicates do.
        /// </summary>
        public DataTable GetIDByEmpNoAndAddressType(string EmpNo, string AddressType, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";

            sql = @"SELECT ADDRESSID,COUNTRY FROM Addresses WHERE 
 EMP_NO=@EMP_NO AND ADDRESSTYPE=@ADDRESSTYPE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                        {dbconn.ParamSyntax+"EMP_NO",EmpNo},
                        {dbconn.ParamSyntax+"ADDRESSTYPE",AddressType}
                };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Copies the employee's EMAIL_AC_NO, right-trimmed, into the Email of that employee's type
        /// '6' address rows. The employee filter sits in the join condition, so only the given
        /// EMP_NO is touched, and an employee without a type '6' row changes nothing.
        /// </summary>
        public void UpdateAddressEmailFromEmaployeeByEmpNo(string EmpNo, DbUtil.DbConnect dbconn)
        {
            string sql = @"UPDATE A 
    SET A.EMAIL = RTRIM(E.EMAIL_AC_NO) 
 FROM EMPLOYEE E 
 INNER JOIN Addresses A ON A.EMP_NO = E.EMP_NO AND A.AddressType = '6'
 AND E.EMP_NO = @EMP_NO ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",EmpNo}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Sets PERSONALEMAIL, right-trimmed by the database, on the employee's rows whose
        /// AddressType is 1, 2 or 6. The list is written as numbers, not as quoted strings.
        /// </summary>
        public void UpdatePersonalEmailByEmpNo(string EmpNo, string personalEmail, DbUtil.DbConnect dbconn)
        {
            string sql = @"UPDATE Addresses 
 SET PERSONALEMAIL = RTRIM(@PERSONALEMAIL) 
 WHERE EMP_NO = @EMP_NO AND AddressType IN (1,2,6)";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",EmpNo},
                    {dbconn.ParamSyntax+"PERSONALEMAIL",personalEmail}
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Writes the same e-mail to the employee's type '1' and '6' address rows and then to
        /// EMPLOYEE.EMAIL_AC_NO. Both statements run under dbconn.dbTrans and share one dictionary,
        /// since each uses exactly EMAIL and EMP_NO. The second runs only if the first leaves
        /// ErrMsg blank. Whether a failure in the second undoes the first depends on how the caller
        /// ends that transaction.
        /// </summary>
        public void UpdateEmail(string EmpNo, string StoreEmail, DbUtil.DbConnect dbconn)
        {
            // The types are quoted string literals here, unlike the numeric list in
            // UpdatePersonalEmailByEmpNo.
            string sql = "UPDATE ADDRESSES SET EMAIL=@EMAIL WHERE EMP_NO=@EMP_NO AND ADDRESSTYPE IN ('1','6')";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                {dbconn.ParamSyntax + "EMAIL", StoreEmail }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrWhiteSpace(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // sql is reused for the second statement and needs its own Replace, because the
                // earlier replacement applied only to the first text.
                sql = "UPDATE EMPLOYEE SET EMAIL_AC_NO=@EMAIL WHERE EMP_NO=@EMP_NO";
                sql = sql.Replace("@", dbconn.ParamSyntax);

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrWhiteSpace(dbconn.ErrMsg.Trim()))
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
        /// String-keyed overload of LoadAddressByEmpNoAndType that returns every column of
        /// ADDRESSES only, with no EMPLOYEE join and no country-specific branch.
        /// </summary>
        public DataTable LoadAddressByEmpNoAndType(string EmpNo, string AddressTYpe, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";

            sql = @"SELECT * FROM ADDRESSES WHERE EMP_NO=@EMP_NO AND ADDRESSTYPE=@ADDRESSTYPE";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                        {dbconn.ParamSyntax+"EMP_NO",EmpNo},
                        {dbconn.ParamSyntax+"ADDRESSTYPE",AddressTYpe}
                };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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


        public void UpdateMobileNumberFromEmployee(string AddressType, string EmpNo, DbUtil.DbConnect dbconn)
        {
            string[] addressTypes = SplitInList(AddressType);

            // @EMP_NO appears twice in the text, once in the subquery and once in WHERE. Both
            // become the same prefixed name and take the single EMP_NO entry.
            string sql = @"UPDATE Addresses 
 SET MOBILENUMBER = (SELECT MOBILE_PHONE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO) 
 WHERE EMP_NO = @EMP_NO AND AddressType IN (" + InParamList("ADDRESSTYPE", addressTypes.Length) + ")";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                {
                    {dbconn.ParamSyntax+"EMP_NO",EmpNo}
                };

            for (int i = 0; i < addressTypes.Length; i++)
                param.Add(dbconn.ParamSyntax + "ADDRESSTYPE" + i, addressTypes[i]);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
    }
}
