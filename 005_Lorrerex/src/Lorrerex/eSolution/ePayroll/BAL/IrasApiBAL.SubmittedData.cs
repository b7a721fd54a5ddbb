/*
 * Business-layer helpers for an API submission feature: small converters and validators for status
 * codes and identity numbers, plus data-access wrappers that open the shared _dbUtil connection on
 * first use, call IrasApiDAL queries and return the results packed into a DataSet. The identity
 * checks chain downward: IsValidate calls GetIDType, which calls ValidateIC, which asks
 * CheckICCode for the expected final letter. SendToIr21 reads endpoint settings from a parameter
 * table, writes an API log row before callWebAPI and updates it afterwards, then writes an audit
 * row. CancelSubmittedData deactivates detail and summary rows and audits each employee.
 * Exceptions from any step are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class IrasApiBAL : BaseBAL, IIrasApiBAL
    {
        /// <summary>
        /// Turns any object into a DataTable by first serializing it to JSON text and then handing
        /// that text to ConvertJSONToDataTable.
        /// </summary>
        private DataTable ConvertToTable(JavaScriptSerializer serilizer, dynamic message)
        {
            DataTable parent = new DataTable();
            // The dynamic parameter is reused to hold the JSON string, so from here on message is
            // text, not the original object.
            message = serilizer.Serialize(message);
            // The empty table created above is discarded and replaced by the converted result.
            parent = ConvertJSONToDataTable(message);
            return parent;
        }

        /// <summary>
        /// Same serialize-then-convert path as ConvertToTable, but the JSON text goes to
        /// ConvertJSONToText and a string comes back.
        /// </summary>
        private string ConvertJsonToString(JavaScriptSerializer serilizer, dynamic message)
        {
            string returnMessage = string.Empty;
            message = serilizer.Serialize(message);
            returnMessage = ConvertJSONToText(message);
            return returnMessage;
        }

        /// <summary>
        /// Maps a status code string to a readable remark. Codes not listed, including null, fall
        /// through the switch and keep the default text.
        /// </summary>
        private string GetRemarksByStatusCode(string code)
        {
            string remark = "Status code is empty.";
            // Success
            switch (code)
            {
                // "10" is treated as a success code alongside HTTP 200.
                case "200":
                case "10":
                    remark = "The request completed successfully.";
                    break;
                case "204":
                    remark = "The server has fulfilled the request, but there is no new information to send back.";
                    break;
                case "301":
                    remark = "The requested service has been assigned to a new permanent Uniform Resource Identifier (URI), and any future references to this service should be done using one of the returned URIs.";
                    break;
                case "302":
                    remark = "The requested service resides temporarily under a different URI.";
                    break;
                case "304":
                    remark = "The requested did not make any modification.";
                    break;
                // "30" is treated as an invalid-input code alongside HTTP 400.
                case "400":
                case "30":
                    remark = "The request could not be processed by the server due to invalid inputs.";
                    break;
                case "401":
                    remark = "The requested service requires user authentication/authorisation.";
                    break;
                case "410":
                    remark = "The requested service is no longer available at the server, and no forwarding address is known.";
                    break;
                case "413":
                    remark = "The server cannot process the request because the submitted entity is larger than the server is able to process.";
                    break;
                case "500":
                    remark = "The server encountered an unexpected condition that prevented it from fulfilling the request.";
                    break;
            }
            
            return remark;
        }

        /// <summary>
        /// Returns either an error message or the ID type code produced by GetIDType ("1", "2", "A"
        /// or "4"), so callers must tell the two apart by content. Example: "S1234567D" gets past
        /// the empty and length checks and returns "1".
        /// </summary>
        protected string IsValidate(string ic)
        {
            // checking case
            if (ic == string.Empty)
            {
                return "Invalid or blank NRIC/FIN of Submitting Personnel.<br>Please check again.";
            }

            // Anything shorter than 7 characters is rejected before GetIDType is reached.
            if (ic.Length < 7)
            {
                return "Invalid ID number.";
            }

            // An empty type code means GetIDType recognised no format, so a generic message is
            // returned.
            if (GetIDType(ic).Trim() == string.Empty)
            {
                return "Invalid ID number.";
            }

            // Anything non-empty from GetIDType is returned as is; this may be a type code or the
            // "Invalid ID number." text passed up from ValidateIC.
            if (GetIDType(ic) != string.Empty) return GetIDType(ic);

            return "";
        }

        /// <summary>
        /// Classifies an ID by its first letter and length and returns a type code, an error
        /// message from ValidateIC, or "" when no format matches. Empty input returns "" without
        /// reading any character.
        /// </summary>
        protected string GetIDType(string sNric)
        {
            string returnValue = "";
            if (sNric != string.Empty)
            {
                // The first letter is upper-cased, so "s1234567d" takes the same branch as
                // "S1234567D".
                string prefix = sNric.Substring(0, 1).ToUpper();

                // S and T prefixes give type "1", but only after the checksum in ValidateIC
                // passes.
                if (prefix == "S" || prefix == "T")
                {
                    // Fewer than 8 characters leaves sTmp empty, TryParse fails and the method
                    // falls through to return "".
                    string sTmp = sNric.Length >= 8 ? sNric.Substring(1, 7) : string.Empty;
                    int value;
                    bool result = Int32.TryParse(sTmp, out value);

                    if (result)
                    {
                        // TryParse alone can accept a sign character, so ValidateIC checks each of
                        // the seven characters again and also checks the final letter.
                        string validate = ValidateIC(sNric);
                        if (validate != string.Empty)
                        {
                            return validate;
                        }

                        return returnValue = "1";
                    }
                }
                else if (prefix == "G" || prefix == "F")
                {
                    string validate = string.Empty;

                    string sTmp = sNric.Length >= 8 ? sNric.Substring(1, 7) : string.Empty;
                    int value;
                    bool result = Int32.TryParse(sTmp, out value);

                    if (result)
                    {
                        validate = ValidateIC(sNric);
                        if (validate != string.Empty)
                        {
                            return validate;
                        }
                        return returnValue = "2";
                    }
                }
                else if (prefix == "A" && sNric.Length == 9)
                {
                    string sTmp = sNric.Substring(1, 7);
                    int value;
                    bool result = Int32.TryParse(sTmp, out value);

                    if (result)
                    {
                        return returnValue = "A";
                    }
                }
                else if (sNric.Length == 10)
                {
                    prefix = sNric.Substring(9, 1);

                    if (prefix == "C")
                    {
                        return returnValue = "4";
                    }
                }
            }
            
            return returnValue;
        }

        /// <summary>
        /// Checks the final letter of an S, T, G or F ID against a weighted sum of its seven
        /// digits. Returns "" on success or "Invalid ID number." on any failure.
        /// </summary>
        private string ValidateIC(string ic)
        {
            // At least 9 characters are needed: the prefix, seven digits and the check letter at
            // index 8.
            if (ic.Length < 9)
            {
                return "Invalid ID number.";
            }
            // Each of the seven middle characters must be a digit, so the Convert.ToInt16 calls
            // below cannot fail.
            foreach (char ch in ic.Substring(1, 7))
            {
                if (ch < '0' || ch > '9') return "Invalid ID number.";
            }
            int a, b, c, d, e, f, g, total;
            string alpha = ic.Substring(0, 1);
            a = Convert.ToInt16(ic.Substring(1, 1));
            b = Convert.ToInt16(ic.Substring(2, 1));
            c = Convert.ToInt16(ic.Substring(3, 1));
            d = Convert.ToInt16(ic.Substring(4, 1));
            e = Convert.ToInt16(ic.Substring(5, 1));
            f = Convert.ToInt16(ic.Substring(6, 1));
            g = Convert.ToInt16(ic.Substring(7, 1));

            // Weights are 2,7,6,5,4,3,2. Example "S1234567D": 2+14+18+20+20+18+14 = 106.
            total = (a * 2) + (b * 7) + (c * 6) + (d * 5) + (e * 4) + (f * 3) + (g * 2);

            int total5;
            // T and G prefixes add 4 to the sum before the remainder is taken; S and F use the sum
            // unchanged.
            if (alpha == "T" || alpha == "G")
            {
                total5 = total + 4;
            }
            else
            {
                total5 = total;
            }

            // rem is always between 1 and 11, because total5 % 11 is between 0 and 10. Example:
            // 106 % 11 = 7, so rem = 4; for a T prefix 110 % 11 = 0, so rem = 11.
            int rem = 11 - (total5 % 11);
            // Compared case-sensitively with the character at index 8. Example: rem 4 with an S
            // prefix maps to "D", so "S1234567D" passes.
            if (CheckICCode(rem, ic) != (ic.Substring(8, 1))) return "Invalid ID number.";
            return "";
        }

        /// <summary>
        /// Maps rem (1 to 11) to the expected final letter, using one letter table for G and F
        /// prefixes and another for all other prefixes. Any other number gives "", which can never
        /// match a single character.
        /// </summary>
        private string CheckICCode(int num, string ic)
        {
            string sLastLetter = "";
            // The prefix here is not upper-cased, unlike in GetIDType, so a lower-case g or f
            // takes the second table.
            if (ic.Substring(0, 1) == "G" || ic.Substring(0, 1) == "F")
            {
                if (num == 1) { sLastLetter = "K"; }
                else if (num == 2) { sLastLetter = "L"; }
                else if (num == 3) { sLastLetter = "M"; }
                else if (num == 4) { sLastLetter = "N"; }
                else if (num == 5) { sLastLetter = "P"; }
                else if (num == 6) { sLastLetter = "Q"; }
                else if (num == 7) { sLastLetter = "R"; }
                else if (num == 8) { sLastLetter = "T"; }
                else if (num == 9) { sLastLetter = "U"; }
                else if (num == 10) { sLastLetter = "W"; }
                else if (num == 11) { sLastLetter = "X"; } else { sLastLetter = ""; }
            }
            else
            {
                if (num == 1) { sLastLetter = "A"; }
                else if (num == 2) { sLastLetter = "B"; }
                else if (num == 3) { sLastLetter = "C"; }
                else if (num == 4) { sLastLetter = "D"; }
                else if (num == 5) { sLastLetter = "E"; }
                else if (num == 6) { sLastLetter = "F"; }
                else if (num == 7) { sLastLetter = "G"; }
                else if (num == 8) { sLastLetter = "H"; }
                else if (num == 9) { sLastLetter = "I"; }
                else if (num == 10) { sLastLetter = "Z"; }
                else if (num == 11) { sLastLetter = "J"; } else { sLastLetter = ""; }
            }

            return sLastLetter;
        }

        /// <summary>
        /// Opens the connection only if this instance has none yet, then returns a DataSet holding
        /// the single table from GetEmpDetailByDocumentID.
        /// </summary>
        public DataSet GetEmployeeDetailByDocumentID(IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                // _dbUtil is shared across calls on the same instance, so later calls reuse the
                // connection opened here.
                if (_dbUtil == null)
                    OpenDB(dbToken);

                ds.Tables.Add(dal.GetEmpDetailByDocumentID(obj, _dbUtil));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Returns one table; which query fills it depends on SUB_STATUS.
        /// </summary>
        public DataSet GetEmployeeDetailPivot(IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                // The marker value "SubmittedIrasMessage" selects stored submitted API messages;
                // any other status selects the pivoted employee detail.
                if(obj.SUB_STATUS == "SubmittedIrasMessage")
                    ds.Tables.Add(dal.GetApiMessageSubmitted(obj, _dbUtil));
                else
                {
                    DataTable dt = dal.GetEmpDetailByPivot(obj, _dbUtil);
                    ds.Tables.Add(dt);
                }
                    
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Table 0 is the summary; table 1, the company name and registration number, is added only
        /// when the summary has rows.
        /// </summary>
        public DataSet GetSummaryByUserIDAndYear(IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                {
                    OpenDB(dbToken);
                    // IsEncrypt is copied from the token only when this call opens the connection;
                    // a connection that is already open keeps its current setting.
                    _dbUtil.IsEncrypt = accesstoken.IsEncrypt;
                }

                DataTable dtSummary = dal.GetSummaryByUserIDAndYear(obj, _dbUtil);
                ds.Tables.Add(dtSummary);

                if (dtSummary != null && dtSummary.Rows.Count > 0)
                {
                    // The company lookup uses RECORDID from the first summary row only.
                    DataTable dtCom = dal.GetCompanyNameAndRegNo(Convert.ToInt32(dtSummary.Rows[0]["RECORDID"]), _dbUtil);
                    ds.Tables.Add(dtCom);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Table 0 is the document data. Table 1 is a one-row table whose "PW" column holds the
        /// decrypted password of the user "SUPPORT".
        /// </summary>
        public DataSet GetDocumentData(string RecordID, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            UserDAL userdal = new UserDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                ds.Tables.Add(dal.GetDocumentData(RecordID, _dbUtil));
                User user = new User();
                user.UserID = "SUPPORT";
                string password = MiscBAL.DecryptEpayroll(userdal.GetUserPassword(user, _dbUtil), true);
                // A blank decrypted password is replaced by a fixed fallback value, so the "PW"
                // row is never empty.
                if (password.Trim() == string.Empty)
                    password = "<SUPPORT_DEFAULT_PASSWORD>";
                DataTable dt = new DataTable();
                dt.Columns.Add("PW", typeof(string));
                DataRow row = dt.NewRow();
                row[0] = password;
                dt.Rows.Add(row);
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Returns a DataSet holding the single table from GetUserIDByYear for the given year.
        /// </summary>
        public DataSet GetUserIDByYear(string Year, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                ds.Tables.Add(dal.GetUserIDByYear(Year, _dbUtil));
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return ds;
        }

        /// <summary>
        /// Sends one batch of document data through callWebAPI and returns a list holding that
        /// call's result list. The call is logged before and after, and an audit row is written
        /// afterwards.
        /// </summary>
        public List<List<string>> SendToIr21(IrasApi obj, AccessToken accesstoken)
        {
            #region Definition
            List<List<string>> lisOfList = new List<List<string>>();
            List<string> lisError = new List<string>();
            

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            AuditDAL auditDAL = new AuditDAL();
            Audit audit = new Audit();
            DataSet ds = new DataSet();

            string documentData = string.Empty;
            string resultService = string.Empty;
            bool isOk = false;
            DataTable dtHdr = new DataTable();
            DataTable dtApi = new DataTable();
            DataTable dtPar = new DataTable();
            string apiURL = string.Empty;
            string clientID = string.Empty;
            string clientSecret = string.Empty;
            string actionStatus = string.Empty;
            bool isValidate = false;
            #endregion
            try
            {
                #region Get the user validation
                if (_dbUtil == null)
                    OpenDB(dbToken);

                dtApi = dal.GetIrasApiHeaderByUserIDAndStatusAndCompanyCode(obj, _dbUtil);
                dtPar = dal.GetAipParameter(_dbUtil);
                // SUB_STATUS "V" means validate only; it also sets the action status sent in the
                // request to "U", while any other value sends "X".
                isValidate = (obj.SUB_STATUS == "V") ? true : false;
                obj.apiLog.SubmissionStatus = (obj.SUB_STATUS == "V") ? "U" : "X";
                obj.apiLog.IrasYear = obj.YEAR;
                

                // Settings come from a parameter table; an empty or missing table stops the call
                // before anything is logged.
                if (dtPar == null || dtPar.Rows.Count == 0)
                {
                    throw new Exception("API parameter missing. Please contact to Contoso Labs.");
                }

                // Rows are matched on trimmed, upper-cased CODE. If a code appears more than once,
                // the last matching row wins.
                for (int n = 0; n < dtPar.Rows.Count; n++)
                {
                    if (dtPar.Rows[n]["CODE"].ToString().Trim().ToUpper() == "IR21_API_URL")
                        apiURL = dtPar.Rows[n]["PARAMETER"].ToString().Trim();
                    if (dtPar.Rows[n]["CODE"].ToString().Trim().ToUpper() == "IR21_API_CLIENTID")
                        clientID = dtPar.Rows[n]["PARAMETER"].ToString().Trim();
                    if (dtPar.Rows[n]["CODE"].ToString().Trim().ToUpper() == "IR21_API_CLIENTSECRET")
                        clientSecret = dtPar.Rows[n]["PARAMETER"].ToString().Trim();
                }

                // All three settings are required, and each missing one gets its own message,
                // checked in this order.
                if (apiURL == string.Empty)
                    throw new Exception("API URL is missing.");
                if (clientID == string.Empty)
                    throw new Exception("API Client ID is missing.");
                if (clientSecret == string.Empty)
                    throw new Exception("API Client Secret is missing.");

                #endregion

                //Get the register number from database
                DataTable dtCompany = dal.GetCompanyByCompanyCode(obj.COMPANY_CODE, _dbUtil);

                if (dtCompany == null || dtCompany.Rows.Count == 0)
                    throw new Exception(obj.COMPANY_CODE + " - company data not found in companies table.");

                // Only the first company row is read; a blank registration number aborts before
                // any log row is written.
                string companyRegNo = dtCompany.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();

                if (companyRegNo == string.Empty)
                {
                    throw new Exception(obj.COMPANY_CODE + " - registration number not found in companies table.");
                }             

                // to call the web API
                // Preparing the necessary content
                string jsonText = "{\"UserId\" : \"" + obj.USERID +
                                    "\",\"NRIC\" : \"" + obj.USER_IC + "\",\"CompanyCode\" : \""
                                    + obj.COMPANY_CODE + "\",\"IRASYear\" : \"" + obj.apiLog.IrasYear + "\",\"BatchInd\" : \"" + obj.DOCUMENT_IND +
                                    "\",\"APIUrl\" : \"" + apiURL + "\",\"APIClientID\" : \"" + clientID +
                                    "\",\"APIClientSecret\" : \"" + clientSecret + "\",\"ActionStatus\" : \"" + obj.apiLog.SubmissionStatus + "\"}";

                
                // The log row is inserted with STATUS "Post" and equal run and complete times. Its
                // returned ID is stored on obj.apiLog so that UpdateApiLog below can find the same
                // row, so the insert must come first.
                obj.apiLog.ARGUMENT = jsonText;
                obj.apiLog.RUN_DATETIME = DateTime.Now;
                obj.apiLog.STATUS = "Post";
                obj.apiLog.COMPLETE_DATETIME = obj.apiLog.RUN_DATETIME;
                obj.apiLog.ID = dal.InsertApiLog(obj, _dbUtil);

                string error = "";
                string hasErr = "F";
                //First batch call
                documentData = obj.DOCUMENTDATA;
                 // error and hasErr are passed by reference; callWebAPI sets hasErr to "T" on
                 // failure. The null final argument and the false flag mark this as the first
                 // batch call.
                 lisOfList.Add(callWebAPI(documentData, apiURL, clientID, clientSecret, obj, _dbUtil, false, ref error, ref hasErr, null));

                obj.apiLog.COMPLETE_DATETIME = DateTime.Now;

                // The log outcome depends only on hasErr: "T" records "Fail", and anything else,
                // including the initial "F", records "Pass".
                if (hasErr == "T")
                    obj.apiLog.STATUS = "Fail";
                else
                    obj.apiLog.STATUS = "Pass";

                dal.UpdateApiLog(obj, _dbUtil);


                AuditBAL auditBAL = new AuditBAL();
                // The audit records the bypass flag and whether this run was validate-only or a
                // real submission.
                audit.NewValue = obj.ByPass;
                audit.Description = "Bypass: " + obj.ByPass;
                audit.Operation = "API with IR21";
                audit.User.UserID = accesstoken.User.UserID;
                audit.Period.Value = "";
                audit.Cycle.Code = "";
                audit.Otherdesciption = isValidate == true ? "Validate only" : "Submission";
                audit.TableName = "";
                audit.FieldName = "";
                auditBAL.InsertAudit(audit, _dbUtil);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lisOfList;
        }

        /// <summary>
        /// Returns a DataSet holding the single table from GetSubmittedData.
        /// </summary>
        public DataSet GetSubmittedData(IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                DataTable dtSubmitted = dal.GetSubmittedData(obj, _dbUtil);
                ds.Tables.Add(dtSubmitted);                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Table 0, named "dtSummary", holds every detail row for the record. Table 1 holds only
        /// the current page from Start to End. Table 2, the company data, is added only if the page
        /// has rows.
        /// </summary>
        public DataSet GetSubmittedDataDetails(IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                DataTable dtSubmitted = dal.GetSubmittedSummryDetail(obj.RECORDID, obj.Start, obj.End, _dbUtil);
                // The range 0 to 999999 is used to fetch all rows for totals, on the assumption
                // that no record has more rows than that.
                DataTable dtSubmittedTotal = dal.GetSubmittedSummryDetail(obj.RECORDID, 0, 999999, _dbUtil);
                dtSubmittedTotal.TableName = "dtSummary";
                ds.Tables.Add(dtSubmittedTotal);
                ds.Tables.Add(dtSubmitted);
                if (dtSubmitted != null && dtSubmitted.Rows.Count > 0)
                {
                    DataTable dtCom = dal.GetCompanyNameAndRegNo(obj.RECORDID, _dbUtil);
                    ds.Tables.Add(dtCom);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Returns a DataSet holding the total-count search result for one employee number within a
        /// record.
        /// </summary>
        public DataSet GetSubmittedDataTotalSearch(string EmpNo, IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                // An employee number that contains any of these SQL keywords is rejected before it
                // reaches the query.
                if (EmpNo.ToUpper().Contains("DELETE") || EmpNo.Contains("INSERT") || EmpNo.Contains("UPDATE") || EmpNo.Contains("DROP TABLE") || EmpNo.Contains("ALTER TABLE"))
                {
                    throw new Exception("Invalid Search.");
                }

                DataTable dtSearch = dal.GetSubmittedSummryTotalCountSearch(EmpNo, obj.RECORDID, _dbUtil);

                ds.Tables.Add(dtSearch);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Same keyword check as the total search, but returns only the matching rows within the
        /// Start to End page range.
        /// </summary>
        public DataSet GetSubmittedDataDetailsSearch(string EmpNo, IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                if (EmpNo.ToUpper().Contains("DELETE") || EmpNo.Contains("INSERT") || EmpNo.Contains("UPDATE") || EmpNo.Contains("DROP TABLE") || EmpNo.Contains("ALTER TABLE"))
                {
                    throw new Exception("Invalid Search.");
                }

                DataTable dtSearch = dal.GetSubmittedSummryDetailsSearch(EmpNo, obj.RECORDID, obj.Start, obj.End, _dbUtil);
                ds.Tables.Add(dtSearch);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Returns only the requested page of detail rows, without the totals table or the company
        /// table that GetSubmittedDataDetails adds.
        /// </summary>
        public DataSet GetSubmittedDataDetailsByPage(IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();

            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                DataTable dtSubmitted = dal.GetSubmittedSummryDetail(obj.RECORDID, obj.Start, obj.End, _dbUtil);
                ds.Tables.Add(dtSubmitted);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Each tuple holds a record ID (Item1) and an employee number (Item2). Each employee's
        /// detail rows are cancelled, then the summary row, then one audit row is written. A null
        /// or empty list opens the connection and does nothing else.
        /// </summary>
        public void CancelSubmittedData(List<Tuple<int, string>> tuples, IrasApi obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();
            AuditDAL auditDAL = new AuditDAL();
            try
            {
                if (_dbUtil == null)
                    OpenDB(dbToken);

                if (tuples != null && tuples.Count > 0)
                {
                    for (int n = 0; n < tuples.Count; n++)
                    {
                        // Looks up every submitted record ID for this employee number, so
                        // cancelling also covers entries under other record IDs.
                        DataTable dtAll = dal.GetAllSubmittedRecorID(tuples[n].Item2, obj, _dbUtil);
                        // Only when more than one record ID is found is each returned RECORDID
                        // cancelled; with zero or one match, only the tuple's own record ID is
                        // cancelled.
                        if (dtAll != null && dtAll.Rows.Count > 1)
                        {
                            for (int i = 0; i < dtAll.Rows.Count; i++)
                            {
                                dal.CancelSubmittedData(Convert.ToInt32(dtAll.Rows[i]["RECORDID"]), tuples[n].Item2, _dbUtil);
                            }
                        }
                        else
                            dal.CancelSubmittedData(tuples[n].Item1, tuples[n].Item2, _dbUtil);

                        // The summary row is always cancelled using the tuple's record ID,
                        // whichever detail branch ran.
                        dal.CancelSumarryData(tuples[n].Item1, tuples[n].Item2, _dbUtil);

                        Audit audit = new Audit();
                        audit.Empno = tuples[n].Item2;
                        // Logged as ACTIVE in IRASAPI_DTL changing from "F" to "T", with the
                        // record ID kept in the other-description text.
                        audit.NewValue = "T";
                        audit.OldValue = "F";
                        audit.Operation = "CANCEL";
                        audit.Description = "Cancellation of IRAS API.";
                        audit.TranStamp = System.DateTime.Now;
                        audit.User.UserID = accesstoken.User.UserID;
                        audit.Period.Value = "";
                        audit.Cycle.Code = "";
                        audit.Otherdesciption = "Record ID [" + tuples[n].Item1.ToString() + "]";
                        audit.TableName = "IRASAPI_DTL";
                        audit.FieldName = "ACTIVE";
                        auditDAL.InsertWithEmpNo(audit, _dbUtil, false);
                    }
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

    }
}
