/*
 * Sends one user's pending IR8A, IR8S, Appendix 8A and Appendix 8B document data for a company to
 * the Apex API, one batch at a time, either as a validation-only run or as a submission. When no
 * CorpPass token is given, the user IC is checked and its type resolved first. Next the API
 * parameters and the company's registration number are loaded, and every pending document's
 * embedded registration number must match it. An API log row is inserted before any call;
 * afterwards it gets a Pass or Fail status from the aClose flag shared by reference with
 * CallApexApi, and every record sent is linked to it. The reply lists from all batches are
 * returned, and an audit entry records the bypass value and the mode.
 */
using EpayrollServiceLibrary;
using FlexCel.Report;
using System.Data.SqlClient;
using Renci.SshNet;
using Renci.SshNet.Common;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class IrasApiBAL : BaseBAL, IIrasApiBAL
    {
        /// <summary>
        /// Returns one inner list per batch from CallApexApi. A failed IC check instead returns a
        /// single list holding "000000" and the message, before the database is touched.
        /// </summary>
        public List<List<string>> SendToIrasApex(IrasApi obj, AccessToken accesstoken)
        {
            List<List<string>> outMsg = new List<List<string>>();
            List<string> outList = new List<string>();


            // The IC checks run only when no CorpPass token is supplied, so CorpPass calls skip
            // them even if USER_IC is blank.
            if (obj.CorpassAccessToken.Trim() == string.Empty)
            {
                string msg = IsValidate(obj.USER_IC);

                // A result longer than one character counts as an error message. The message is
                // fetched again by a second IsValidate call, so that call must give the same text
                // each time.
                if (msg != string.Empty && msg.Length > 1)
                {
                    outList = new List<string>();
                    outList.Add("000000");
                    outList.Add(IsValidate(obj.USER_IC));
                    outMsg.Add(outList);
                    return outMsg;
                }

                // USER_ICTYPE is stored on obj, so later code and the DAL calls that receive obj
                // see the resolved type.
                obj.USER_ICTYPE = GetIDType(obj.USER_IC);

                if (obj.USER_ICTYPE == string.Empty)
                {
                    outList = new List<string>();
                    outList.Add("000000");
                    outList.Add("Invalid IC Type. It should be either one of NRIC / FIN / WP / ASGD.");
                    outMsg.Add(outList);
                    return outMsg;
                }
            }

            DbToken DT_DbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL cDAL = new IrasApiDAL();
            AuditDAL pDAL = new AuditDAL();
            Audit pBO = new Audit();
            DataSet ds = new DataSet();
            string json = string.Empty;
            string inMsgApex = string.Empty;
            bool bConnected = false;
            DataTable irasApiTable = new DataTable();
            DataTable irasApiPendingTable = new DataTable();
            DataTable dtPara = new DataTable();            
            string apexApiURL = string.Empty;
            string apexApiId = string.Empty;
            string proxyUrl = string.Empty;
            string proxyUsername = string.Empty;
            string proxyPassword = string.Empty;
            bool bValidateOnly = false;
            List<int> recordId = new List<int>();

            try
            {
                // A connection is opened only if none exists. bConnected is set only when one is
                // opened here, so the finally block closes only a connection opened here.
                if (zo == null)
                {
                    OpenDB(DT_DbToken);
                    bConnected = true;
                }


                // The pending rows drive everything below: the registration check, the batch split
                // and the record IDs that are linked to the log.
                irasApiPendingTable = cDAL.GetIrasApiHeaderByUserIDAndStatusAndCompanyCode(obj, zo);
                dtPara = cDAL.GetAipParameter(zo);

                // SUB_STATUS "V" maps to validateOnly true and log status "U". Any other value,
                // including null or empty, gives a submission with status "X".
                bValidateOnly = obj.SUB_STATUS == "V" ? true : false;

               
                obj.apiLog.SubmissionStatus = obj.SUB_STATUS == "V" ? "U" : "X";
                obj.apiLog.IrasYear = obj.YEAR;

                if (dtPara == null || dtPara.Rows.Count == 0)
                {
                    throw new Exception("API parameter missing. Please contact to Vendor Support.");
                }

                // Codes are matched after trimming and upper-casing. If a code appears on several
                // rows, the last row wins. The proxy user and password are never filled from the
                // parameters and stay empty.
                for (int i = 0; i < dtPara.Rows.Count; i++)
                {
                    if (dtPara.Rows[i]["CODE"].ToString().Trim().ToUpper() == "APEX_CORPPASS_IRAS_URL") apexApiURL = dtPara.Rows[i]["PARAMETER"].ToString().Trim();
                    if (dtPara.Rows[i]["CODE"].ToString().Trim().ToUpper() == "APEX_CORPPASS_CPF_APIID") apexApiId = dtPara.Rows[i]["PARAMETER"].ToString().Trim();
                    if (dtPara.Rows[i]["CODE"].ToString().Trim().ToUpper() == "PROXY_URL") proxyUrl = dtPara.Rows[i]["PARAMETER"].ToString().Trim();
                }

                // The URL is required only for ApiType "C", but the API id is required for every
                // type.
                if (obj.ApiType == "C")
                {
                    if (apexApiURL == string.Empty) throw new Exception("Apex API URL is missing.");
                }
                if (apexApiId == string.Empty) throw new Exception("Apex API Id is missing.");

                // get Company data
                DataTable dtCmp = cDAL.GetCompanyByCompanyCode(obj.COMPANY_CODE, zo);
                if (dtCmp == null || dtCmp.Rows.Count == 0) throw new Exception(obj.COMPANY_CODE + " - company data not found in companies table.");

                // Only the first company row is used. Its trimmed registration number is compared
                // against the fixed-position field inside each document.
                string strRegID = dtCmp.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
                if (strRegID == string.Empty)
                {
                    throw new Exception(obj.COMPANY_CODE + " - registration number not found in companies table.");
                }

                // check registration number matches the API data
                if (irasApiPendingTable != null && irasApiPendingTable.Rows.Count > 0)
                {
                    string a8a = string.Empty; string a8b = string.Empty; string ir8a = string.Empty; string ir8s = string.Empty; string errCol = string.Empty;

                    // The registration number is read from a 12-character slot, at offset 7 for
                    // A8A and IR8S and at offset 9 for A8B and IR8A. For A8A, data of 20
                    // characters or fewer is not checked at all. Each row is checked on its own,
                    // so a type that mismatches in three rows is named three times in errCol.
                    for (int i = 0; i < irasApiPendingTable.Rows.Count; i++)
                    {
                        if (irasApiPendingTable.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A") a8a = irasApiPendingTable.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        else if (irasApiPendingTable.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8B") a8b = irasApiPendingTable.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        else if (irasApiPendingTable.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S") ir8s = irasApiPendingTable.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        else if (irasApiPendingTable.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A") ir8a = irasApiPendingTable.Rows[i]["DOCUMENTDATA"].ToString().Trim();

                        if (a8a != string.Empty && a8a.Length > 20)
                        {
                            if (strRegID != a8a.Substring(7, 12).Trim())
                            {
                                if (errCol != string.Empty) errCol += ", Appendix 8A"; else errCol = "Appendix 8A";
                            }
                        }
                        if (a8b != string.Empty)
                        {
                            if (strRegID != a8b.Substring(9, 12).Trim())
                            {
                                if (errCol != string.Empty) errCol += ", Appendix 8B"; else errCol = "Appendix 8B";
                            }
                        }
                        if (ir8a != string.Empty)
                        {
                            if (strRegID != ir8a.Substring(9, 12).Trim())
                            {
                                if (errCol != string.Empty) errCol += ", IR8A"; else errCol = "IR8A";
                            }
                        }
                        if (ir8s != string.Empty)
                        {
                            if (strRegID != ir8s.Substring(7, 12).Trim())
                            {
                                if (errCol != string.Empty) errCol += ", IR8S"; else errCol = "IR8S";
                            }
                        }
                        // The reset makes each row be checked only for its own document type, not
                        // again for values held over from earlier rows.
                        a8a = string.Empty; a8b = string.Empty; ir8a = string.Empty; ir8s = string.Empty;
                    }

                    // All mismatches are gathered first and then reported together in one
                    // exception, so nothing is logged or sent when any document fails.
                    if (errCol != string.Empty)
                    {
                        errCol = obj.COMPANY_CODE + " - company registration number mis-match in " + errCol + " API Data.<br>Please calls support at 60000000 for assistance.!";
                        throw new Exception(errCol);
                    }
                }               
                                
                // Only a 9-character IC is masked. Positions 1 to 4 become X, so "S1234567D"
                // becomes "SXXXX567D". The masked value is written back to obj, so the log
                // argument and any later use of obj carry the masked IC.
                if (obj.USER_IC != string.Empty && obj.USER_IC.Length == 9)
                {
                    string sNRIC = string.Empty;
                    for (int i1 = 0; i1 < obj.USER_IC.Length; i1++)
                    {
                        if (i1 > 0 && i1 < 5) sNRIC += "X"; else sNRIC += obj.USER_IC[i1].ToString();
                    }
                    obj.USER_IC = sNRIC;
                }



                // Values are joined into the JSON without escaping. This string is only stored as
                // the log argument and is not sent to the API.
                json = "{\"UserId\" : \"" + obj.USERID + "\"," +
                    "\"NRIC\" : \"" + obj.USER_IC + "\"," +
                    "\"CompanyCode\" : \"" + obj.COMPANY_CODE + "\"," +
                    "\"IRASYear\" : \"" + obj.apiLog.IrasYear + "\"," +
                    "\"BatchInd\" : \"" + obj.DOCUMENT_IND + "\"," +
                    "\"APIUrl\" : \"" + apexApiURL + "\"," +
                    "\"APIID\" : \"" + apexApiId + "\"," +
                    "\"ActionStatus\" : \"" + obj.apiLog.SubmissionStatus + "\"}";

                obj.apiLog.ARGUMENT = json;
                obj.apiLog.RUN_DATETIME = DateTime.Now;
                obj.apiLog.STATUS = "Post";
                obj.apiLog.COMPLETE_DATETIME = obj.apiLog.RUN_DATETIME;
                // The log is inserted with status "Post" and the same run and complete times. The
                // returned ID is kept on obj.apiLog, so the later UpdateApiLog and UpdateLogID
                // calls refer to this row.
                obj.apiLog.ID = cDAL.InsertApiLog(obj, zo);

                string status = "";
                string aClose = "F";

                // With distinct set to true, ToTable gives one row per distinct BATCH value, and
                // each one becomes a separate API call.
                DataView view = new DataView(irasApiPendingTable);
                DataTable dtBatch = view.ToTable("dtBatch", true, "BATCH");

                if (dtBatch != null && dtBatch.Rows.Count > 0)
                {
                    for (int i = 0; i < dtBatch.Rows.Count; i++)
                    {
                        // Single quotes are doubled so that the batch value stays a valid literal
                        // in the Select filter expression.
                        irasApiTable = irasApiPendingTable.Select("BATCH='" + dtBatch.Rows[i]["BATCH"].ToString().Replace("'", "''") + "'").CopyToDataTable();

                        if (irasApiTable != null && irasApiTable.Rows.Count > 0)
                        {
                            string a8a = string.Empty; string a8b = string.Empty; string ir8a = string.Empty; string ir8s = string.Empty;
                            // If a batch holds two rows of the same document type, only the last
                            // one is sent. Every row's RECORDID is still collected for linking.
                            for (int j = 0; j < irasApiTable.Rows.Count; j++)
                            {
                                if (irasApiTable.Rows[j]["DOCUMENTID"].ToString().Trim() == "A8A") a8a = irasApiTable.Rows[j]["DOCUMENTDATA"].ToString().Trim();
                                else if (irasApiTable.Rows[j]["DOCUMENTID"].ToString().Trim() == "A8B") a8b = irasApiTable.Rows[j]["DOCUMENTDATA"].ToString().Trim();
                                else if (irasApiTable.Rows[j]["DOCUMENTID"].ToString().Trim() == "IR8S") ir8s = irasApiTable.Rows[j]["DOCUMENTDATA"].ToString().Trim();
                                else if (irasApiTable.Rows[j]["DOCUMENTID"].ToString().Trim() == "IR8A") ir8a = irasApiTable.Rows[j]["DOCUMENTDATA"].ToString().Trim();
                                // recordId gathers records across all batches. They are linked to
                                // the log only after every batch has been sent.
                                recordId.Add(Convert.ToInt32(irasApiTable.Rows[j]["RECORDID"]));
                            }

                            obj.BATCH = dtBatch.Rows[i]["BATCH"].ToString().Trim();

                            // Backslashes must be doubled before quotes are escaped. In the other
                            // order, a"b would become a\"b and then a\\"b, which ends the JSON
                            // string early.
                            a8a = a8a.Replace("\\", "\\\\");
                            a8b = a8b.Replace("\\", "\\\\");
                            ir8s = ir8s.Replace("\\", "\\\\");
                            ir8a = ir8a.Replace("\\", "\\\\");

                            a8a = a8a.Replace("\"", "\\\"");
                            a8b = a8b.Replace("\"", "\\\"");
                            ir8s = ir8s.Replace("\"", "\\\"");
                            ir8a = ir8a.Replace("\"", "\\\"");

                            // An empty document becomes JSON null, not an empty string. obj.ByPass
                            // is inserted without quotes, so it must already be a valid JSON
                            // literal.
                            inMsgApex = "{ \r\n" +
                                  "\"inputType\":\"text\",\r\n" +
                                 "\"ir8aInput\":" + (ir8a == string.Empty ? "null,\r\n" : "\"" + ir8a + "\",\r\n") +
                                 "\"ir8sInput\":" + (ir8s == string.Empty ? "null,\r\n" : "\"" + ir8s + "\",\r\n") +
                                 "\"a8aInput\":" + (a8a == string.Empty ? "null,\r\n" : "\"" + a8a + "\",\r\n") +
                                 "\"a8bInput\":" + (a8b == string.Empty ? "null,\r\n" : "\"" + a8b + "\",\r\n") +
                                 "\"bypass\":" + obj.ByPass + ",\r\n" +
                                 "\"validateOnly\":" + (bValidateOnly == true ? "true\r\n" : "false\r\n") +
                            "}";

                            // The request URL, token, API id and proxy settings are passed to
                            // CallApexApi by key name. These keys have to match the ones it reads.
                            Dictionary<string, string> aPara = new Dictionary<string, string>();
                            aPara = new Dictionary<string, string>
                            {
                                { "url", apexApiURL },
                                { "auth",obj.CorpassAccessToken},
                                { "apiid",apexApiId},
                                { "proxyUrl", proxyUrl },
                                { "proxyUser", proxyUsername },
                                { "proxyPassword", proxyPassword }
                            };
                            // status and aClose are passed by reference and shared across all
                            // batches. aClose starts as "F", and whatever value it holds after the
                            // last batch decides the log status.
                            outMsg.Add(CallApexApi(inMsgApex, aPara, obj, ref status, ref aClose));

                        }
                    }
                }
                obj.apiLog.COMPLETE_DATETIME = DateTime.Now;

                // The log is marked Fail only when aClose ends as "T". If no batches exist, it
                // stays "F" and the log is marked Pass.
                if (aClose == "T") obj.apiLog.STATUS = "Fail"; else obj.apiLog.STATUS = "Pass";
                cDAL.UpdateApiLog(obj, zo);

                // Each submitted record is tied to this run's log ID, one UpdateLogID call per
                // record.
                for (int j = 0; j < recordId.Count; j++)
                {
                    cDAL.UpdateLogID(recordId[j], obj.apiLog.ID, zo);
                }


                AuditBAL auditBAL = new AuditBAL();
                pBO.NewValue = obj.ByPass;
                pBO.Description = "Bypass: " + obj.ByPass;
                // The audit records whether CorpPass or the user IC was used, checked the same way
                // as the IC-validation branch at the start.
                pBO.Operation = obj.CorpassAccessToken.Trim() == string.Empty ? "API with User IC" : "API with CorpPass";
                pBO.User.UserID = accesstoken.User.UserID;
                pBO.Period.Value = "";
                pBO.Cycle.Code = "";
                pBO.Otherdesciption = bValidateOnly == true ? "Validate only" : "Submission";
                pBO.TableName = "";
                pBO.FieldName = "";
                auditBAL.InsertAudit(pBO, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bConnected)
                {
                    CloseDB();
                    zo = null;
                }
            }
            // This is reached only without an exception. Parameter, company and
            // registration-number errors are thrown to the caller instead of being returned in
            // outMsg.
            return outMsg;
        }      
    }
}
