/*
 * Looks up one employee by employee number and returns it as an EmployeeItem filled from the first
 * row the data layer returns. Strings are trimmed, and empty dates leave their properties
 * untouched. It then derives a passport validity span in years and moves an identity number
 * starting with G or F into the FIN field. A database connection is opened here only when the base
 * class holds none, and in that case it is closed in finally; any exception closes the connection
 * and is rethrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlTypes;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using DataAccess;
using DataTable = System.Data.DataTable;

using ArrayList = System.Collections.ArrayList;
using static Lorrerex.eSolution.ePayroll.DAL.CompanyDAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region LoadEmployeeByEmpNoDB
        /// <summary>
        /// Builds a DbToken from the access token, but uses it only if a connection has to be
        /// opened here; queries go through base.dbt. Throws when no row matches EmpNo.
        /// </summary>
        public EmployeeItem LoadEmployeeByEmpNoDB(string EmpNo, AccessTokenDB accesstoken)
        {
            DbToken dbt = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeItem employeeItem = new EmployeeItem();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataTable dt = new DataTable();
            Boolean newDB = false;
            try
            {
                // newDB marks that this call opened the connection, so finally closes only a
                // connection it opened. A connection the base class already held stays open after
                // a successful load.
                if (base.dbt == null)
                {
                    newDB = true;
                    OpenDB(dbt);
                    base.dbt.IsEncrypt = accesstoken.IsEncrypt;
                }
                // Runs for both new and existing connections, so the encryption flag always comes
                // from the current access token.
                if (base.dbt != null)
                    base.dbt.IsEncrypt = accesstoken.IsEncrypt;
                dt = employeeDAL.LoadEmployeeByEmpNo(EmpNo, base.dbt);

                // Only the first row is read; any further rows are ignored.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    employeeItem.Value = dr["EMP_NAME"].ToString().Trim();
                    employeeItem.EmpName = dr["EMP_NAME"].ToString().Trim();
                    employeeItem.SurName = dr["SURNAME"].ToString().Trim();
                    employeeItem.MiddleName = dr["MIDDLENAME"].ToString().Trim();
                    employeeItem.FirstName = dr["FIRSTNAME"].ToString().Trim();
                    employeeItem.EmpAlias = dr["EMP_ALIAS"].ToString().Trim();
                    employeeItem.EmpNativeName = dr["EMP_NATIVE_NAME"].ToString().Trim();
                    employeeItem.BatchNo = dr["BATCH_NO"].ToString().Trim();
                    employeeItem.Is_epf_old = dr["IS_EPF_OLD"].ToString().Trim();
                    employeeItem.Sex = dr["SEX"].ToString().Trim();
                    employeeItem.SexTitle = dr["SEX_TITLE"].ToString().Trim();
                    employeeItem.MaritalStatus = dr["MARITAL_STATUS"].ToString().Trim();
                    employeeItem.CountryOfBirth = dr["DOBCTRY"].ToString().Trim();
                    employeeItem.Education = dr["EDUCATION_CODE"].ToString().Trim();
                    employeeItem.BloodType = dr["BLOOD_TYPE"].ToString().Trim();
                    employeeItem.RaceCode = dr["RACE_CODE"].ToString().Trim();
                    employeeItem.Religion = dr["RELIGION_CODE"].ToString().Trim();
                    employeeItem.Citizen = dr["CITIZEN_CODE"].ToString().Trim();
                    employeeItem.Nationality = dr["NATIONAL_CODE"].ToString().Trim();
                    employeeItem.Nric = dr["NEW_IC"].ToString().Trim();
                    employeeItem.PassportNumber = dr["PASSPORT_NO"].ToString().Trim();
                    employeeItem.PassportPlaceIssue = dr["PASSPORT_PLACE_ISSUE"].ToString().Trim();
                    // A database null turns into an empty string through ToString, so a missing
                    // date skips the conversion and the property keeps its default.
                    if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()))
                    {
                        employeeItem.Hireddate = Convert.ToDateTime(dr["HIRED_DATE"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["ORI_HIRED_DATE"].ToString()))
                    {
                        employeeItem.OriginalHireddate = Convert.ToDateTime(dr["ORI_HIRED_DATE"].ToString());
                    }

                    if (!string.IsNullOrEmpty(dr["PASSPORT_ISSUE_DATE"].ToString()))
                    {
                        employeeItem.PassportIssueDate = Convert.ToDateTime(dr["PASSPORT_ISSUE_DATE"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["PASSPORT_EXPIRE_DATE"].ToString()))
                    {
                        employeeItem.PassportExpiredDate = Convert.ToDateTime(dr["PASSPORT_EXPIRE_DATE"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        employeeItem.DateOfBirth = Convert.ToDateTime(dr["DOB"].ToString());
                    }

                    // Unlike the dates above, the check trims the text and the conversion takes
                    // the raw column value rather than its string.
                    if (!string.IsNullOrEmpty(dr["NEW_IC_EXPIRED_DATE"].ToString().Trim()))
                        employeeItem.NEW_IC_EXPIRED_DATE = Convert.ToDateTime(dr["NEW_IC_EXPIRED_DATE"]);



                    employeeItem.IsShow = dr["ISLANG_SHOW"].ToString().Trim();
                    employeeItem.Spoken1 = dr["SPOKEN_1"].ToString().Trim();
                    employeeItem.Spoken2 = dr["SPOKEN_2"].ToString().Trim();
                    employeeItem.Spoken3 = dr["SPOKEN_3"].ToString().Trim();
                    employeeItem.Written1 = dr["WRITTEN_1"].ToString().Trim();
                    employeeItem.Written2 = dr["WRITTEN_2"].ToString().Trim();
                    employeeItem.Written3 = dr["WRITTEN_3"].ToString().Trim();
                    employeeItem.Hobby1 = dr["HOBBY_1"].ToString().Trim();
                    employeeItem.Hobby2 = dr["HOBBY_2"].ToString().Trim();
                    employeeItem.Hobby3 = dr["HOBBY_3"].ToString().Trim();

                    employeeItem.Win_Id = dr["WIN_ID"].ToString().Trim();

                    employeeItem.MAIDEN_NAME = dr["MAIDEN_NAME"].ToString().Trim();
                    employeeItem.PayGroup = dr["PAY_GROUP"].ToString().Trim();

                    // A DBNull value is not a byte array, so "as byte[]" gives null for an
                    // employee without a photo.
                    employeeItem.EmpPhoto = dr["PHOTOGRAPH"] == null ? null : dr["PHOTOGRAPH"] as byte[];

                

                    // Validity counts calendar years only. Example: issue 2015-03-01 and expiry
                    // 2025-02-28 give 2025 - 2015 = 10. A date not later than 1900-01-01 counts as
                    // year 0, so both dates unset gives 0.
                    int IssueYear = 0;
                    int ExpiryYear = 0;
                    var p1 = employeeItem.PassportIssueDate;
                    var p2 = employeeItem.PassportExpiredDate;
                    if (Convert.ToDateTime(employeeItem.PassportIssueDate) > Convert.ToDateTime("01/01/1900"))
                    {
                        IssueYear = Convert.ToDateTime(employeeItem.PassportIssueDate).Year;
                    }

                    if (Convert.ToDateTime(employeeItem.PassportExpiredDate) > Convert.ToDateTime("01/01/1900"))
                    {
                        ExpiryYear = Convert.ToDateTime(employeeItem.PassportExpiredDate).Year;
                    }

                    employeeItem.PassportValidYear = ExpiryYear - IssueYear;

                    // A number starting with G or F is stored as FIN and the NRIC is cleared, so
                    // only one of the two fields is filled. The empty check keeps the index [0]
                    // from failing on a blank value.
                    if (employeeItem.Nric != string.Empty)
                    {
                        if (employeeItem.Nric[0] == 'G' || employeeItem.Nric[0] == 'F')
                        {
                            employeeItem.FIN = employeeItem.Nric;
                            employeeItem.Nric = "";
                        }
                    }
                }
                else
                {
                    // Handled by the catch below, which closes the connection before rethrowing.
                    throw new Exception("Employee not found.");
                }
            }
            catch (Exception ex)
            {
                // Closes the connection on any failure, including one the base class held before
                // this call. When newDB is set, finally calls CloseDB again afterwards.
                CloseDB();
                throw ex;
            }
            finally
            {
                if (newDB)
                {
                    CloseDB();
                }
            }
            // Reached only when a row was found, so the returned item always holds a loaded
            // employee.
            return employeeItem;
        }
        #endregion
    }
}
