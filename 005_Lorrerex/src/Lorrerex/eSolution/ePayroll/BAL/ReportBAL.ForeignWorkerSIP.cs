/*
 * Builds the DataSets behind the foreign-worker registration forms and the SIP and Caruman
 * employee lists. Each method opens a fresh connection into the shared dc field and pulls
 * statutory, company, address or employee rows through DAL classes and helper methods. It checks
 * dc.ErrMsg after every call and turns a non-empty message into an exception, so the catch block
 * closes the connection and rethrows. Several values get sets of numbered columns, such as
 * TRANSVALUE0 to TRANSVALUE19, and SplittingAlgorithm runs on each row with a count equal to the
 * number of columns added. The two SIP list methods also tag employee rows with page numbers,
 * eight to a page, and pad the last page with blank rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        #region Borang Pendaftaran Pekerja Asing

        /// <summary>
        /// Returns a DataSet with three tables in this order: Statutory, the employee table from
        /// GetHiredForeignEmp, and ComProfile. The out parameter companyName comes from
        /// GetCompanyNameByCompanyCode. The caller's param dictionary is changed in place:
        /// CSOCSO_NO is added when the statutory lookup has rows, and CompanyIn is always added.
        /// Reusing the same dictionary for a second call therefore hits a duplicate-key
        /// ArgumentException from Dictionary.Add.
        /// </summary>
        public DataSet GetFormForeignWorkerRegistration(Dictionary<string, Object> param, AccessTokenDB accessTokenDB, out string companyName)
        {
            DataSet ds = new DataSet();
            // blankcol and ColmName are created once per call and passed to every
            // SplittingAlgorithm call below, across rows and across tables. Whatever
            // SplittingAlgorithm keeps in them carries over from one call to the next within this
            // method.
            List<string> blankcol = new List<string>();
            List<string> ColmName = new List<string>();
            try
            {
                // The token built from accessTokenDB opens a new connection that replaces whatever
                // dc held before. Every later DAL call and dc.ErrMsg check in this method goes
                // through this one object.
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dc = new DbConnect();
                // Set before OpenConnection so the setting is already in place when the connection
                // is opened.
                dc.IsEncrypt = accessTokenDB.IsEncrypt;
                dc.OpenConnection(dbToken);

                StatutoryDAL staDAL = new StatutoryDAL();
                // The filter comes from whatever keys the caller put in param. The dc.ErrMsg check
                // that follows is the pattern used after every DAL and helper call in this class.
                DataTable statutoryTable = staDAL.GetByTransType(dc, param);
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                // Ensures twenty columns exist, TRANSVALUE19 down to TRANSVALUE0. The Contains
                // guard is needed because DataColumnCollection.Add throws DuplicateNameException
                // if the query already returned a column with that name. The twenty columns match
                // the 20 passed to SplittingAlgorithm below, so the two must change together.
                if (!statutoryTable.Columns.Contains("TRANSVALUE19"))
                    statutoryTable.Columns.Add("TRANSVALUE19");

                if (!statutoryTable.Columns.Contains("TRANSVALUE18"))
                    statutoryTable.Columns.Add("TRANSVALUE18");

                if (!statutoryTable.Columns.Contains("TRANSVALUE17"))
                    statutoryTable.Columns.Add("TRANSVALUE17");

                if (!statutoryTable.Columns.Contains("TRANSVALUE16"))
                    statutoryTable.Columns.Add("TRANSVALUE16");

                if (!statutoryTable.Columns.Contains("TRANSVALUE15"))
                    statutoryTable.Columns.Add("TRANSVALUE15");

                if (!statutoryTable.Columns.Contains("TRANSVALUE14"))
                    statutoryTable.Columns.Add("TRANSVALUE14");

                if (!statutoryTable.Columns.Contains("TRANSVALUE13"))
                    statutoryTable.Columns.Add("TRANSVALUE13");

                if (!statutoryTable.Columns.Contains("TRANSVALUE12"))
                    statutoryTable.Columns.Add("TRANSVALUE12");

                if (!statutoryTable.Columns.Contains("TRANSVALUE11"))
                    statutoryTable.Columns.Add("TRANSVALUE11");

                if (!statutoryTable.Columns.Contains("TRANSVALUE10"))
                    statutoryTable.Columns.Add("TRANSVALUE10");

                if (!statutoryTable.Columns.Contains("TRANSVALUE9"))
                    statutoryTable.Columns.Add("TRANSVALUE9");

                if (!statutoryTable.Columns.Contains("TRANSVALUE8"))
                    statutoryTable.Columns.Add("TRANSVALUE8");

                if (!statutoryTable.Columns.Contains("TRANSVALUE7"))
                    statutoryTable.Columns.Add("TRANSVALUE7");

                if (!statutoryTable.Columns.Contains("TRANSVALUE6"))
                    statutoryTable.Columns.Add("TRANSVALUE6");

                if (!statutoryTable.Columns.Contains("TRANSVALUE5"))
                    statutoryTable.Columns.Add("TRANSVALUE5");

                if (!statutoryTable.Columns.Contains("TRANSVALUE4"))
                    statutoryTable.Columns.Add("TRANSVALUE4");

                if (!statutoryTable.Columns.Contains("TRANSVALUE3"))
                    statutoryTable.Columns.Add("TRANSVALUE3");

                if (!statutoryTable.Columns.Contains("TRANSVALUE2"))
                    statutoryTable.Columns.Add("TRANSVALUE2");

                if (!statutoryTable.Columns.Contains("TRANSVALUE1"))
                    statutoryTable.Columns.Add("TRANSVALUE1");

                if (!statutoryTable.Columns.Contains("TRANSVALUE0"))
                    statutoryTable.Columns.Add("TRANSVALUE0");

                // Runs once per statutory row with 20 and the TRANSVALUE prefix. With zero rows
                // the loop does nothing and the numbered columns stay empty.
                for (int i = 0; i < statutoryTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(20, i, "TRANSVALUE", false, LeftToRight, statutoryTable, blankcol, ColmName);
                }

                // Added to ds directly rather than as a copy, unlike the employee and profile
                // tables. The same object is read again further down to get CSOCSO_NO.
                statutoryTable.TableName = "Statutory";
                ds.Tables.Add(statutoryTable);
                statutoryTable.Dispose();

                // companyName is assigned only after the statutory lookup succeeds. If anything
                // above throws, the method leaves through the catch and the out value is never
                // returned.
                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                // Like GetCompanyNameByCompanyCode, this helper is followed by the same dc.ErrMsg
                // check used after DAL calls.
                DataTable companyProfileTable = GetCompanyProfile(param, "ComProfile");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                companyProfileTable.TableName = "ComProfile";
                // These adds have no Contains guard, so the profile query must not already return
                // any of these names. There are fourteen PhoneNumber columns (13 to 0) and twelve
                // FaxNumber columns (11 to 0), matching the 14 and 12 passed to
                // SplittingAlgorithm.
                companyProfileTable.Columns.Add("PhoneNumber13");
                companyProfileTable.Columns.Add("PhoneNumber12");
                companyProfileTable.Columns.Add("PhoneNumber11");
                companyProfileTable.Columns.Add("PhoneNumber10");
                companyProfileTable.Columns.Add("PhoneNumber9");
                companyProfileTable.Columns.Add("PhoneNumber8");
                companyProfileTable.Columns.Add("PhoneNumber7");
                companyProfileTable.Columns.Add("PhoneNumber6");
                companyProfileTable.Columns.Add("PhoneNumber5");
                companyProfileTable.Columns.Add("PhoneNumber4");
                companyProfileTable.Columns.Add("PhoneNumber3");
                companyProfileTable.Columns.Add("PhoneNumber2");
                companyProfileTable.Columns.Add("PhoneNumber1");
                companyProfileTable.Columns.Add("PhoneNumber0");
                companyProfileTable.Columns.Add("FaxNumber11");
                companyProfileTable.Columns.Add("FaxNumber10");
                companyProfileTable.Columns.Add("FaxNumber9");
                companyProfileTable.Columns.Add("FaxNumber8");
                companyProfileTable.Columns.Add("FaxNumber7");
                companyProfileTable.Columns.Add("FaxNumber6");
                companyProfileTable.Columns.Add("FaxNumber5");
                companyProfileTable.Columns.Add("FaxNumber4");
                companyProfileTable.Columns.Add("FaxNumber3");
                companyProfileTable.Columns.Add("FaxNumber2");
                companyProfileTable.Columns.Add("FaxNumber1");
                companyProfileTable.Columns.Add("FaxNumber0");

                // Both the phone and fax calls on a row share the same blankcol and ColmName
                // lists.
                for (int i = 0; i < companyProfileTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(14, i, "PhoneNumber", false, LeftToRight, companyProfileTable, blankcol, ColmName);
                    SplittingAlgorithm(12, i, "FaxNumber", false, LeftToRight, companyProfileTable, blankcol, ColmName);
                }

                // CSOCSO_NO is the trimmed TRANSVALUE of the first statutory row. If the table is
                // empty, nothing is added, and the next lookup then needs the caller to have
                // supplied CSOCSO_NO; otherwise the indexer throws KeyNotFoundException. If there
                // are rows and param already holds CSOCSO_NO, Add throws ArgumentException.
                if (statutoryTable != null && statutoryTable.Rows.Count > 0)
                    param.Add("CSOCSO_NO", statutoryTable.Rows[0]["TRANSVALUE"].ToString().Trim());

                StatutoryBAL statutoryBAL = new StatutoryBAL();
                // GetCompanyIn receives accessTokenDB, not this method's dc. Its result goes into
                // param so it travels with the dictionary into GetHiredForeignEmp.
                string CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");


                // Dictionary.Add throws if CompanyIn is already present, so param must not carry
                // that key on entry.
                param.Add("CompanyIn", CompanyIn);
                EmployeeDAL EDal = new EmployeeDAL();
                DataTable dtTable = EDal.GetHiredForeignEmp(dc, param, "Employee");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                // Adds thirty-one columns without guards: 14 EMPPhoneNumber, 12 EMPMobileNumber
                // and 5 EMPPostal, each numbered down to 0. The counts 14, 12 and 5 passed to
                // SplittingAlgorithm in the loop below must match them.
                dtTable.Columns.Add("EMPPhoneNumber13");
                dtTable.Columns.Add("EMPPhoneNumber12");
                dtTable.Columns.Add("EMPPhoneNumber11");
                dtTable.Columns.Add("EMPPhoneNumber10");
                dtTable.Columns.Add("EMPPhoneNumber9");
                dtTable.Columns.Add("EMPPhoneNumber8");
                dtTable.Columns.Add("EMPPhoneNumber7");
                dtTable.Columns.Add("EMPPhoneNumber6");
                dtTable.Columns.Add("EMPPhoneNumber5");
                dtTable.Columns.Add("EMPPhoneNumber4");
                dtTable.Columns.Add("EMPPhoneNumber3");
                dtTable.Columns.Add("EMPPhoneNumber2");
                dtTable.Columns.Add("EMPPhoneNumber1");
                dtTable.Columns.Add("EMPPhoneNumber0");

                dtTable.Columns.Add("EMPMobileNumber11");
                dtTable.Columns.Add("EMPMobileNumber10");
                dtTable.Columns.Add("EMPMobileNumber9");
                dtTable.Columns.Add("EMPMobileNumber8");
                dtTable.Columns.Add("EMPMobileNumber7");
                dtTable.Columns.Add("EMPMobileNumber6");
                dtTable.Columns.Add("EMPMobileNumber5");
                dtTable.Columns.Add("EMPMobileNumber4");
                dtTable.Columns.Add("EMPMobileNumber3");
                dtTable.Columns.Add("EMPMobileNumber2");
                dtTable.Columns.Add("EMPMobileNumber1");
                dtTable.Columns.Add("EMPMobileNumber0");

                dtTable.Columns.Add("EMPPostal4");
                dtTable.Columns.Add("EMPPostal3");
                dtTable.Columns.Add("EMPPostal2");
                dtTable.Columns.Add("EMPPostal1");
                dtTable.Columns.Add("EMPPostal0");


                // Runs all three calls on every employee row, with the same shared lists. An empty
                // employee result leaves the added columns blank.
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(14, i, "EMPPhoneNumber", false, LeftToRight, dtTable, blankcol, ColmName);
                    SplittingAlgorithm(12, i, "EMPMobileNumber", false, LeftToRight, dtTable, blankcol, ColmName);
                    SplittingAlgorithm(5, i, "EMPPostal", false, LeftToRight, dtTable, blankcol, ColmName);
                }
                // The employee and profile tables go in as copies, so disposing the originals
                // below does not touch what the caller receives. The final order in ds is
                // Statutory, employee, ComProfile.
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(companyProfileTable.Copy());

                dtTable.Dispose();
                companyProfileTable.Dispose(); 

                // The connection is closed here on success and again in the catch block on
                // failure.
                dc.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                dc.CloseConnection();
                // Rethrows the caught exception to the caller after closing the connection. No
                // partial DataSet is returned.
                throw ex;
            }
        }
        /// <summary>
        /// Follows the same steps as GetFormForeignWorkerRegistration and returns Statutory,
        /// employee and ComProfile in the same order. The difference is that employees come from
        /// GetAllHiredForeignEmp and there is no CSOCSO_NO or CompanyIn step, so this method adds
        /// no keys to param.
        /// </summary>
        public DataSet GetGetFormForeignWorkerRegistrationAllEmp(Dictionary<string, Object> param, AccessTokenDB accessTokenDB, out string companyName)
        {
            DataSet ds = new DataSet();
            List<string> blankcol = new List<string>();
            List<string> ColmName = new List<string>();
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dc = new DbConnect();
                dc.IsEncrypt = accessTokenDB.IsEncrypt;
                dc.OpenConnection(dbToken);

                StatutoryDAL staDAL = new StatutoryDAL();
                DataTable statutoryTable = staDAL.GetByTransType(dc, param);
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                // The same guarded set of twenty TRANSVALUE columns as the single-form method.
                // Keep it in step with the 20 passed to SplittingAlgorithm.
                if (!statutoryTable.Columns.Contains("TRANSVALUE19"))
                    statutoryTable.Columns.Add("TRANSVALUE19");

                if (!statutoryTable.Columns.Contains("TRANSVALUE18"))
                    statutoryTable.Columns.Add("TRANSVALUE18");

                if (!statutoryTable.Columns.Contains("TRANSVALUE17"))
                    statutoryTable.Columns.Add("TRANSVALUE17");

                if (!statutoryTable.Columns.Contains("TRANSVALUE16"))
                    statutoryTable.Columns.Add("TRANSVALUE16");

                if (!statutoryTable.Columns.Contains("TRANSVALUE15"))
                    statutoryTable.Columns.Add("TRANSVALUE15");

                if (!statutoryTable.Columns.Contains("TRANSVALUE14"))
                    statutoryTable.Columns.Add("TRANSVALUE14");

                if (!statutoryTable.Columns.Contains("TRANSVALUE13"))
                    statutoryTable.Columns.Add("TRANSVALUE13");

                if (!statutoryTable.Columns.Contains("TRANSVALUE12"))
                    statutoryTable.Columns.Add("TRANSVALUE12");

                if (!statutoryTable.Columns.Contains("TRANSVALUE11"))
                    statutoryTable.Columns.Add("TRANSVALUE11");

                if (!statutoryTable.Columns.Contains("TRANSVALUE10"))
                    statutoryTable.Columns.Add("TRANSVALUE10");

                if (!statutoryTable.Columns.Contains("TRANSVALUE9"))
                    statutoryTable.Columns.Add("TRANSVALUE9");

                if (!statutoryTable.Columns.Contains("TRANSVALUE8"))
                    statutoryTable.Columns.Add("TRANSVALUE8");

                if (!statutoryTable.Columns.Contains("TRANSVALUE7"))
                    statutoryTable.Columns.Add("TRANSVALUE7");

                if (!statutoryTable.Columns.Contains("TRANSVALUE6"))
                    statutoryTable.Columns.Add("TRANSVALUE6");

                if (!statutoryTable.Columns.Contains("TRANSVALUE5"))
                    statutoryTable.Columns.Add("TRANSVALUE5");

                if (!statutoryTable.Columns.Contains("TRANSVALUE4"))
                    statutoryTable.Columns.Add("TRANSVALUE4");

                if (!statutoryTable.Columns.Contains("TRANSVALUE3"))
                    statutoryTable.Columns.Add("TRANSVALUE3");

                if (!statutoryTable.Columns.Contains("TRANSVALUE2"))
                    statutoryTable.Columns.Add("TRANSVALUE2");

                if (!statutoryTable.Columns.Contains("TRANSVALUE1"))
                    statutoryTable.Columns.Add("TRANSVALUE1");

                if (!statutoryTable.Columns.Contains("TRANSVALUE0"))
                    statutoryTable.Columns.Add("TRANSVALUE0");

                for (int i = 0; i < statutoryTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(20, i, "TRANSVALUE", false, LeftToRight, statutoryTable, blankcol, ColmName);
                }

                // Added to ds directly under the name Statutory; the later tables are added as
                // copies.
                statutoryTable.TableName = "Statutory";
                ds.Tables.Add(statutoryTable);
                statutoryTable.Dispose();

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                DataTable companyProfileTable = GetCompanyProfile(param, "ComProfile");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                companyProfileTable.TableName = "ComProfile";
                // Unguarded adds again, so the profile result must not already contain these
                // column names. The 14 and 12 here match the SplittingAlgorithm counts below.
                companyProfileTable.Columns.Add("PhoneNumber13");
                companyProfileTable.Columns.Add("PhoneNumber12");
                companyProfileTable.Columns.Add("PhoneNumber11");
                companyProfileTable.Columns.Add("PhoneNumber10");
                companyProfileTable.Columns.Add("PhoneNumber9");
                companyProfileTable.Columns.Add("PhoneNumber8");
                companyProfileTable.Columns.Add("PhoneNumber7");
                companyProfileTable.Columns.Add("PhoneNumber6");
                companyProfileTable.Columns.Add("PhoneNumber5");
                companyProfileTable.Columns.Add("PhoneNumber4");
                companyProfileTable.Columns.Add("PhoneNumber3");
                companyProfileTable.Columns.Add("PhoneNumber2");
                companyProfileTable.Columns.Add("PhoneNumber1");
                companyProfileTable.Columns.Add("PhoneNumber0");
                companyProfileTable.Columns.Add("FaxNumber11");
                companyProfileTable.Columns.Add("FaxNumber10");
                companyProfileTable.Columns.Add("FaxNumber9");
                companyProfileTable.Columns.Add("FaxNumber8");
                companyProfileTable.Columns.Add("FaxNumber7");
                companyProfileTable.Columns.Add("FaxNumber6");
                companyProfileTable.Columns.Add("FaxNumber5");
                companyProfileTable.Columns.Add("FaxNumber4");
                companyProfileTable.Columns.Add("FaxNumber3");
                companyProfileTable.Columns.Add("FaxNumber2");
                companyProfileTable.Columns.Add("FaxNumber1");
                companyProfileTable.Columns.Add("FaxNumber0");

                for (int i = 0; i < companyProfileTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(14, i, "PhoneNumber", false, LeftToRight, companyProfileTable, blankcol, ColmName);
                    SplittingAlgorithm(12, i, "FaxNumber", false, LeftToRight, companyProfileTable, blankcol, ColmName);
                }

                // Unlike the single-form method, nothing looks up or adds CompanyIn before this
                // query.
                EmployeeDAL EDal = new EmployeeDAL();
                DataTable dtTable = EDal.GetAllHiredForeignEmp(dc, param, "Employee");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                // The same 14, 12 and 5 column sets as the single-form method, matching the counts
                // in the loop below.
                dtTable.Columns.Add("EMPPhoneNumber13");
                dtTable.Columns.Add("EMPPhoneNumber12");
                dtTable.Columns.Add("EMPPhoneNumber11");
                dtTable.Columns.Add("EMPPhoneNumber10");
                dtTable.Columns.Add("EMPPhoneNumber9");
                dtTable.Columns.Add("EMPPhoneNumber8");
                dtTable.Columns.Add("EMPPhoneNumber7");
                dtTable.Columns.Add("EMPPhoneNumber6");
                dtTable.Columns.Add("EMPPhoneNumber5");
                dtTable.Columns.Add("EMPPhoneNumber4");
                dtTable.Columns.Add("EMPPhoneNumber3");
                dtTable.Columns.Add("EMPPhoneNumber2");
                dtTable.Columns.Add("EMPPhoneNumber1");
                dtTable.Columns.Add("EMPPhoneNumber0");

                dtTable.Columns.Add("EMPMobileNumber11");
                dtTable.Columns.Add("EMPMobileNumber10");
                dtTable.Columns.Add("EMPMobileNumber9");
                dtTable.Columns.Add("EMPMobileNumber8");
                dtTable.Columns.Add("EMPMobileNumber7");
                dtTable.Columns.Add("EMPMobileNumber6");
                dtTable.Columns.Add("EMPMobileNumber5");
                dtTable.Columns.Add("EMPMobileNumber4");
                dtTable.Columns.Add("EMPMobileNumber3");
                dtTable.Columns.Add("EMPMobileNumber2");
                dtTable.Columns.Add("EMPMobileNumber1");
                dtTable.Columns.Add("EMPMobileNumber0");

                dtTable.Columns.Add("EMPPostal4");
                dtTable.Columns.Add("EMPPostal3");
                dtTable.Columns.Add("EMPPostal2");
                dtTable.Columns.Add("EMPPostal1");
                dtTable.Columns.Add("EMPPostal0");


                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(14, i, "EMPPhoneNumber", false, LeftToRight, dtTable, blankcol, ColmName);
                    SplittingAlgorithm(12, i, "EMPMobileNumber", false, LeftToRight, dtTable, blankcol, ColmName);
                    SplittingAlgorithm(5, i, "EMPPostal", false, LeftToRight, dtTable, blankcol, ColmName);
                }
                // The order in ds is Statutory, employee, ComProfile, the same as
                // GetFormForeignWorkerRegistration.
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(companyProfileTable.Copy());

                dtTable.Dispose();
                companyProfileTable.Dispose();

                dc.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // The connection is closed on failure too, then the exception reaches the caller.
                dc.CloseConnection();
                throw ex;
            }
        }

        #endregion Borang Pendaftaran Pekerja Asing

        #region Borang Notifikasi Daftar/Henti/Majikan

        /// <summary>
        /// Returns four tables: Statutory, Addresses, the employee table from GetForSIPNewEmp, and
        /// a Main table listing page numbers. The out parameter page is the number of eight-row
        /// pages. Each employee row is tagged with its page in the Id column. The last page is
        /// padded with blank rows so every page holds exactly eight.
        /// </summary>
        public DataSet GetSIPNewEmp(Dictionary<string, Object> param, AccessTokenDB accessTokenDB
            , out string companyName, out int page)
        {
            DataSet ds = new DataSet();
            List<string> blankcol = new List<string>();
            List<string> ColmName = new List<string>();
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dc = new DbConnect();
                dc.IsEncrypt = accessTokenDB.IsEncrypt;
                dc.OpenConnection(dbToken);

                StatutoryDAL staDAL = new StatutoryDAL();
                DataTable statutoryTable = staDAL.GetByTransType(dc, param);
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                // The same guarded TRANSVALUE19 to TRANSVALUE0 columns as the registration
                // methods, matching the 20 passed below.
                if (!statutoryTable.Columns.Contains("TRANSVALUE19"))
                    statutoryTable.Columns.Add("TRANSVALUE19");

                if (!statutoryTable.Columns.Contains("TRANSVALUE18"))
                    statutoryTable.Columns.Add("TRANSVALUE18");

                if (!statutoryTable.Columns.Contains("TRANSVALUE17"))
                    statutoryTable.Columns.Add("TRANSVALUE17");

                if (!statutoryTable.Columns.Contains("TRANSVALUE16"))
                    statutoryTable.Columns.Add("TRANSVALUE16");

                if (!statutoryTable.Columns.Contains("TRANSVALUE15"))
                    statutoryTable.Columns.Add("TRANSVALUE15");

                if (!statutoryTable.Columns.Contains("TRANSVALUE14"))
                    statutoryTable.Columns.Add("TRANSVALUE14");

                if (!statutoryTable.Columns.Contains("TRANSVALUE13"))
                    statutoryTable.Columns.Add("TRANSVALUE13");

                if (!statutoryTable.Columns.Contains("TRANSVALUE12"))
                    statutoryTable.Columns.Add("TRANSVALUE12");

                if (!statutoryTable.Columns.Contains("TRANSVALUE11"))
                    statutoryTable.Columns.Add("TRANSVALUE11");

                if (!statutoryTable.Columns.Contains("TRANSVALUE10"))
                    statutoryTable.Columns.Add("TRANSVALUE10");

                if (!statutoryTable.Columns.Contains("TRANSVALUE9"))
                    statutoryTable.Columns.Add("TRANSVALUE9");

                if (!statutoryTable.Columns.Contains("TRANSVALUE8"))
                    statutoryTable.Columns.Add("TRANSVALUE8");

                if (!statutoryTable.Columns.Contains("TRANSVALUE7"))
                    statutoryTable.Columns.Add("TRANSVALUE7");

                if (!statutoryTable.Columns.Contains("TRANSVALUE6"))
                    statutoryTable.Columns.Add("TRANSVALUE6");

                if (!statutoryTable.Columns.Contains("TRANSVALUE5"))
                    statutoryTable.Columns.Add("TRANSVALUE5");

                if (!statutoryTable.Columns.Contains("TRANSVALUE4"))
                    statutoryTable.Columns.Add("TRANSVALUE4");

                if (!statutoryTable.Columns.Contains("TRANSVALUE3"))
                    statutoryTable.Columns.Add("TRANSVALUE3");

                if (!statutoryTable.Columns.Contains("TRANSVALUE2"))
                    statutoryTable.Columns.Add("TRANSVALUE2");

                if (!statutoryTable.Columns.Contains("TRANSVALUE1"))
                    statutoryTable.Columns.Add("TRANSVALUE1");

                if (!statutoryTable.Columns.Contains("TRANSVALUE0"))
                    statutoryTable.Columns.Add("TRANSVALUE0");

                for (int i = 0; i < statutoryTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(20, i, "TRANSVALUE", false, LeftToRight, statutoryTable, blankcol, ColmName);
                }

                statutoryTable.TableName = "Statutory";
                ds.Tables.Add(statutoryTable);
                statutoryTable.Dispose();

                // companyName is set only once the statutory step has succeeded.
                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                // Addresses is added as returned, with no extra columns and no copy.
                DataTable addressTable = GetAddress(param, "Addresses");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                ds.Tables.Add(addressTable);
                addressTable.Dispose();

                EmployeeDAL EDal = new EmployeeDAL();
                // The result must already contain Id and RowNo columns. Id is overwritten with a
                // page number below, and RowNo is read from the last row to number the padding
                // rows.
                DataTable dtTable = EDal.GetForSIPNewEmp(dc, param, "Employee");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                // Fourteen IC columns, 13 down to 0, matching the 14 passed to SplittingAlgorithm
                // in the paging loop. They are added unguarded, so the query must not return these
                // names.
                dtTable.Columns.Add("IC13");
                dtTable.Columns.Add("IC12");
                dtTable.Columns.Add("IC11");
                dtTable.Columns.Add("IC10");
                dtTable.Columns.Add("IC9");
                dtTable.Columns.Add("IC8");
                dtTable.Columns.Add("IC7");
                dtTable.Columns.Add("IC6");
                dtTable.Columns.Add("IC5");
                dtTable.Columns.Add("IC4");
                dtTable.Columns.Add("IC3");
                dtTable.Columns.Add("IC2");
                dtTable.Columns.Add("IC1");
                dtTable.Columns.Add("IC0");

                // Main holds one row per page, with the page number in Id. It starts with page 1
                // already present, so even an empty employee result yields one page.
                DataTable dtResultPage = new DataTable("Main");
                dtResultPage.Columns.Add("Id", typeof(int));

                DataRow dr;
                dr = dtResultPage.NewRow();
                dr["Id"] = 1;
                dtResultPage.Rows.Add(dr);

                // A new page starts at every j that is a nonzero multiple of 8. With 19 rows, j 0
                // to 7 get page 1, j 8 to 15 get page 2 and j 16 to 18 get page 3. page ends at 3
                // and Main holds 1, 2 and 3.
                page = 1;
                for (int j = 0; j < dtTable.Rows.Count; j++)
                {
                    if (j % 8 == 0 && j != 0)
                    {
                        page += 1;
                        dr = dtResultPage.NewRow();
                        dr["Id"] = page;
                        dtResultPage.Rows.Add(dr);
                    }
                    // Id is written to every real row. The padding rows added after this loop also
                    // get an Id but never pass through SplittingAlgorithm.
                    dtTable.Rows[j]["Id"] = page;
                    SplittingAlgorithm(14, j, "IC", false, LeftToRight, dtTable, blankcol, ColmName);
                }

                // Padding fills the last page up to eight rows. With 19 rows, 19 % 8 is 3, so 8 −
                // 3 = 5 blank rows are added, all with Id 3. An exact multiple of 8, including
                // zero rows, adds nothing, so the last-row read below never runs on an empty
                // table.
                int count = dtTable.Rows.Count % 8;
                if (count != 0)
                {
                    count = 8 - count;
                    DataRow newRow = null;
                    // Padding rows continue the numbering from the last real row's RowNo, which
                    // must parse as an int. If it is 19, the five blank rows get 20 to 24. All
                    // other columns of a padding row stay empty.
                    int rowNo = int.Parse(dtTable.Rows[dtTable.Rows.Count - 1]["RowNo"].ToString());
                    for (int i = 0; i < count; i++)
                    {
                        newRow = dtTable.NewRow();
                        newRow["Id"] = page;
                        rowNo++;
                        newRow["RowNo"] = rowNo;
                        dtTable.Rows.Add(newRow);
                    }   
                }
               
                // The employee copy already includes the padding rows. The final order is
                // Statutory, Addresses, employee, Main.
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(dtResultPage);

                dtTable.Dispose();
                dtResultPage.Dispose();

                dc.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                dc.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Same shape and paging as GetSIPNewEmp: Statutory, Addresses, employee and Main tables,
        /// eight rows per page, with blank padding. The employees come from GetForSIPAllEmp
        /// instead.
        /// </summary>
        public DataSet GetSIPAllEmp(Dictionary<string, Object> param, AccessTokenDB accessTokenDB, out string companyName, out int page)
        {
            DataSet ds = new DataSet();
            List<string> blankcol = new List<string>();
            List<string> ColmName = new List<string>();
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dc = new DbConnect();
                dc.IsEncrypt = accessTokenDB.IsEncrypt;
                dc.OpenConnection(dbToken);

                StatutoryDAL staDAL = new StatutoryDAL();
                DataTable statutoryTable = staDAL.GetByTransType(dc, param);
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                // Guarded TRANSVALUE columns, twenty in all, matching the 20 passed to
                // SplittingAlgorithm.
                if (!statutoryTable.Columns.Contains("TRANSVALUE19"))
                    statutoryTable.Columns.Add("TRANSVALUE19");

                if (!statutoryTable.Columns.Contains("TRANSVALUE18"))
                    statutoryTable.Columns.Add("TRANSVALUE18");

                if (!statutoryTable.Columns.Contains("TRANSVALUE17"))
                    statutoryTable.Columns.Add("TRANSVALUE17");

                if (!statutoryTable.Columns.Contains("TRANSVALUE16"))
                    statutoryTable.Columns.Add("TRANSVALUE16");

                if (!statutoryTable.Columns.Contains("TRANSVALUE15"))
                    statutoryTable.Columns.Add("TRANSVALUE15");

                if (!statutoryTable.Columns.Contains("TRANSVALUE14"))
                    statutoryTable.Columns.Add("TRANSVALUE14");

                if (!statutoryTable.Columns.Contains("TRANSVALUE13"))
                    statutoryTable.Columns.Add("TRANSVALUE13");

                if (!statutoryTable.Columns.Contains("TRANSVALUE12"))
                    statutoryTable.Columns.Add("TRANSVALUE12");

                if (!statutoryTable.Columns.Contains("TRANSVALUE11"))
                    statutoryTable.Columns.Add("TRANSVALUE11");

                if (!statutoryTable.Columns.Contains("TRANSVALUE10"))
                    statutoryTable.Columns.Add("TRANSVALUE10");

                if (!statutoryTable.Columns.Contains("TRANSVALUE9"))
                    statutoryTable.Columns.Add("TRANSVALUE9");

                if (!statutoryTable.Columns.Contains("TRANSVALUE8"))
                    statutoryTable.Columns.Add("TRANSVALUE8");

                if (!statutoryTable.Columns.Contains("TRANSVALUE7"))
                    statutoryTable.Columns.Add("TRANSVALUE7");

                if (!statutoryTable.Columns.Contains("TRANSVALUE6"))
                    statutoryTable.Columns.Add("TRANSVALUE6");

                if (!statutoryTable.Columns.Contains("TRANSVALUE5"))
                    statutoryTable.Columns.Add("TRANSVALUE5");

                if (!statutoryTable.Columns.Contains("TRANSVALUE4"))
                    statutoryTable.Columns.Add("TRANSVALUE4");

                if (!statutoryTable.Columns.Contains("TRANSVALUE3"))
                    statutoryTable.Columns.Add("TRANSVALUE3");

                if (!statutoryTable.Columns.Contains("TRANSVALUE2"))
                    statutoryTable.Columns.Add("TRANSVALUE2");

                if (!statutoryTable.Columns.Contains("TRANSVALUE1"))
                    statutoryTable.Columns.Add("TRANSVALUE1");

                if (!statutoryTable.Columns.Contains("TRANSVALUE0"))
                    statutoryTable.Columns.Add("TRANSVALUE0");

                for (int i = 0; i < statutoryTable.Rows.Count; i++)
                {
                    SplittingAlgorithm(20, i, "TRANSVALUE", false, LeftToRight, statutoryTable, blankcol, ColmName);
                }

                statutoryTable.TableName = "Statutory";
                ds.Tables.Add(statutoryTable);
                statutoryTable.Dispose();

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }

                // Added as returned, without a copy, after its own dc.ErrMsg check.
                DataTable addressTable = GetAddress(param, "Addresses");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                ds.Tables.Add(addressTable);
                addressTable.Dispose();

                EmployeeDAL EDal = new EmployeeDAL();
                // This query must also return Id and RowNo, because the paging below writes Id and
                // the padding reads RowNo.
                DataTable dtTable = EDal.GetForSIPAllEmp(dc, param, "Employee");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }
                // Fourteen unguarded IC columns, in step with the 14 passed in the paging loop.
                dtTable.Columns.Add("IC13");
                dtTable.Columns.Add("IC12");
                dtTable.Columns.Add("IC11");
                dtTable.Columns.Add("IC10");
                dtTable.Columns.Add("IC9");
                dtTable.Columns.Add("IC8");
                dtTable.Columns.Add("IC7");
                dtTable.Columns.Add("IC6");
                dtTable.Columns.Add("IC5");
                dtTable.Columns.Add("IC4");
                dtTable.Columns.Add("IC3");
                dtTable.Columns.Add("IC2");
                dtTable.Columns.Add("IC1");
                dtTable.Columns.Add("IC0");

                // Main again starts with page 1, so an empty result still reports one page.
                DataTable dtResultPage = new DataTable("Main");
                dtResultPage.Columns.Add("Id", typeof(int));

                DataRow dr;
                dr = dtResultPage.NewRow();
                dr["Id"] = 1;
                dtResultPage.Rows.Add(dr);

                // Eight rows fit on page 1 alone. Nine rows give pages 1 and 2, with the ninth row
                // alone on page 2.
                page = 1;
                for (int j = 0; j < dtTable.Rows.Count; j++)
                {
                    if (j % 8 == 0 && j != 0)
                    {
                        page += 1;
                        dr = dtResultPage.NewRow();
                        dr["Id"] = page;
                        dtResultPage.Rows.Add(dr);
                    }
                    dtTable.Rows[j]["Id"] = page;
                    SplittingAlgorithm(14, j, "IC", false, LeftToRight, dtTable, blankcol, ColmName);
                }

                // With 9 rows, 9 % 8 is 1, so 7 padding rows bring page 2 up to eight. With 16
                // rows nothing is added.
                int count = dtTable.Rows.Count % 8;
                if (count != 0)
                {
                    count = 8 - count;
                    DataRow newRow = null;
                    // The last real row must hold an integer RowNo; the padding rows number onward
                    // from it.
                    int rowNo = int.Parse(dtTable.Rows[dtTable.Rows.Count - 1]["RowNo"].ToString());
                    for (int i = 0; i < count; i++)
                    {
                        newRow = dtTable.NewRow();
                        newRow["Id"] = page;
                        rowNo++;
                        newRow["RowNo"] = rowNo;
                        dtTable.Rows.Add(newRow);
                    }
                }

                // The order is Statutory, Addresses, employee with padding, then Main.
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(dtResultPage);

                dtTable.Dispose();
                dtResultPage.Dispose();

                dc.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                dc.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns a DataSet holding only the employee table from GetForCarumanSIP, with
        /// companyName set and page always 1. There is no statutory lookup, so param must already
        /// contain CSOCSO_NO on entry. It must not contain CompanyIn, which is added here.
        /// </summary>
        public DataSet GetForCarumanSIP(Dictionary<string, Object> param, AccessTokenDB accessTokenDB
           , out string companyName, out int page)
        {
            DataSet ds = new DataSet();
          
            try 
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dc = new DbConnect();
                dc.IsEncrypt = accessTokenDB.IsEncrypt;
                dc.OpenConnection(dbToken);

                // companyName is the first value fetched here, since no statutory step comes
                // before it.
                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }              

                StatutoryBAL statutoryBAL = new StatutoryBAL();
                // CSOCSO_NO is read straight from param. A missing key throws KeyNotFoundException
                // and a null value fails on ToString. Either way the catch closes the connection
                // and rethrows.
                string CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");


                // Add throws ArgumentException if the caller's dictionary already holds CompanyIn.
                param.Add("CompanyIn", CompanyIn);
                EmployeeDAL EDal = new EmployeeDAL();
                DataTable dtTable = EDal.GetForCarumanSIP(dc, param, "Employee");
                if (!string.IsNullOrEmpty(dc.ErrMsg))
                {
                    throw new Exception(dc.ErrMsg);
                }               

                // page is fixed at 1. Rows are not tagged, counted or padded here, and no Main
                // table is built.
                page = 1;              
              
                // Added as a copy so the original can be disposed. No numbered columns are added
                // or split for this table.
                ds.Tables.Add(dtTable.Copy());
                
                dtTable.Dispose();                

                dc.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // Closed on failure as well, before the exception goes back to the caller.
                dc.CloseConnection();
                throw ex;
            }
        }

        #endregion Borang Notifikasi Daftar/Henti/Majikan
    }
}
