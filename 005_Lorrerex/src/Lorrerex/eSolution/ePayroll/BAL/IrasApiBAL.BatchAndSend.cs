/*
 * Stages tax-document submission data in the database and sends it, batch by batch, to a remote
 * web API. DeleteBatchBeforeInsert clears earlier rows, and the two insert methods then write
 * headers and bulk-copy their detail rows inside one transaction on the shared connection object
 * zo. The Load methods read headers, counts and API parameters back. SendToIras validates the user
 * IC, API parameters and company registration number, writes an API log row, posts one JSON
 * payload per distinct BATCH through callWebAPI, and then links every sent header record to that
 * log and writes an audit entry. Every method opens zo through OpenDB and closes it through
 * CloseDB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using Lorrerex.Misc2;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Renci.SshNet.Messages;
using System.CodeDom;
using Newtonsoft.Json;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class IrasApiBAL : BaseBAL,EpayrollServiceLibrary.IIrasApiBAL
    {
        public void DeleteBatchBeforeInsert(BO.IrasApi obj, AccessToken accesstoken)
        {
            // Each public method builds its own DbToken from the caller's access token, so the
            // connection target follows the token passed in, not any earlier state.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            OpenDB(token);
            IrasApiDAL dal = new IrasApiDAL();
            try
            {
                // OpenDB was just called, so this second attempt runs only if zo is still null
                // after the first call.
                if (zo == null) { OpenDB(token); }
                zo.TransBegin();
                // The delete runs inside the transaction, so a failure rolls it back and the old
                // rows stay in place.
                dal.DeleteAllIfNotSubmitted(obj, zo);
                zo.TransCommit();
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                throw ex;
            }
            finally
            {
                // CloseDB runs on success and on failure alike, so the connection never stays open
                // after this call.
                CloseDB();
            }
        }
        /// <summary>
        /// Writes each header with its detail rows in a single transaction, so either every header
        /// and detail is stored or, on any exception, none is. The caller's detail objects are
        /// changed: their RECORDID is overwritten with the new header id.
        /// </summary>
        public void InsertBatchData(List<BO.IrasApi> lobj, List<BO.IrasApiDetail> lempObj, AccessToken token)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(token);
            OpenDB(dbToken);
            IrasApiDAL dal = new IrasApiDAL();
            // Holds the id returned by the latest InsertHeader call; only the current header's
            // details use it.
            int recId = 0;
            try
            {
                if (zo == null) { OpenDB(dbToken); }
                zo.TransBegin();
                // Details are matched to headers by DOCUMENTID. With headers IR8A and A8A and five
                // details (three IR8A, two A8A), there are two InsertHeader calls and two bulk
                // copies of three and two rows. Details whose DOCUMENTID matches no header are
                // never written.
                for (int i = 0; i < lobj.Count(); i++)
                {
                    recId = dal.InsertHeader(lobj[i], zo);
                    List<BO.IrasApiDetail> newListempobj = lempObj.FindAll(x => x.DOCUMENTID == lobj[i].DOCUMENTID);
                    if (newListempobj != null && newListempobj.Count() > 0)
                    {
                        // Stamping the database id on each detail here is what ties the detail
                        // rows to their header in IRASAPI_DTL.
                        newListempobj.ForEach(x => x.RECORDID = recId);
                    }
                    if (newListempobj != null && newListempobj.Count() > 0)
                    {
                        DataTable dt = CollectionHelper.ConvertTo(newListempobj);
                        // DOCUMENTID and AUTO_INC are dropped so that only the remaining
                        // properties are sent as columns to the destination table.
                        dt.Columns.Remove("DOCUMENTID");
                        dt.Columns.Remove("AUTO_INC");
                        dt.AcceptChanges();
                        // The bulk copy is given zo's open connection and current transaction, so
                        // its rows commit or roll back together with the headers. CheckConstraints
                        // and FireTriggers make the server apply table constraints and triggers,
                        // which a bulk copy skips by default.
                        SqlBulkCopy sbc = new SqlBulkCopy((System.Data.SqlClient.SqlConnection)zo.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)zo.dbTrans);
                        sbc.DestinationTableName = "IRASAPI_DTL";

                        // Columns are mapped by name to the destination columns of the same name,
                        // so column order in the DataTable does not matter, but every remaining
                        // property name must exist in IRASAPI_DTL.
                        foreach (DataColumn c in dt.Columns)
                            sbc.ColumnMappings.Add(c.ToString(), c.ToString());
                        sbc.WriteToServer(dt);
                        sbc.Close();
                    }

                }
                // Commit happens once, after all headers, so the whole list is one unit of work.
                zo.TransCommit();
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                throw ex;
            }
            finally
            {
                CloseDB();
            }
        }
        /// <summary>
        /// Behaves like InsertBatchData and also stores summary rows for IR8A headers in the same
        /// transaction.
        /// </summary>
        public void InsertBatchDataAndSummary(List<BO.IrasApi> lobj, List<BO.IrasApiDetail> lempObj, DataTable dtSummary, AccessToken token)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(token);
            OpenDB(dbToken);
            // IsEncrypt is copied from the token before any DAL call, so the inserts below run
            // with that setting.
            zo.IsEncrypt = token.IsEncrypt;
            IrasApiDAL dal = new IrasApiDAL();
            int recId = 0;
            try
            {
                if (zo == null) { OpenDB(dbToken); }
                zo.TransBegin();
                for (int i = 0; i < lobj.Count(); i++)
                {
                    recId = dal.InsertHeader(lobj[i], zo);
                    List<BO.IrasApiDetail> newListempobj = lempObj.FindAll(x => x.DOCUMENTID == lobj[i].DOCUMENTID);
                    if (newListempobj != null && newListempobj.Count() > 0)
                    {
                        newListempobj.ForEach(x => x.RECORDID = recId);
                    }
                    if (newListempobj != null && newListempobj.Count() > 0)
                    {
                        DataTable dt = CollectionHelper.ConvertTo(newListempobj);
                        dt.Columns.Remove("DOCUMENTID");
                        dt.Columns.Remove("AUTO_INC");
                        dt.AcceptChanges();
                        SqlBulkCopy sbc = new SqlBulkCopy((System.Data.SqlClient.SqlConnection)zo.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)zo.dbTrans);
                        sbc.DestinationTableName = "IRASAPI_DTL";

                        foreach (DataColumn c in dt.Columns)
                            sbc.ColumnMappings.Add(c.ToString(), c.ToString());
                        sbc.WriteToServer(dt);
                        sbc.Close();
                    }
                    // Summary section
                    if (lobj[i].DOCUMENTID == "IR8A" && dtSummary != null && dtSummary.Rows.Count > 0)
                    {
                        // dtSummary must have a RECORDID column. Every row is overwritten in
                        // place, so the caller's table is changed too.
                        DataColumn dc = dtSummary.Columns["RECORDID"];
                        foreach (DataRow dr in dtSummary.Rows)
                            dr[dc] = recId;
                        // Converts the rows to ApiSummaryDetail objects by matching column names
                        // to property names, and inserts them one at a time on the same
                        // transaction.
                        List<BO.ApiSummaryDetail> lobj2 = DataTableToList<BO.ApiSummaryDetail>(dtSummary);
                        String sSummaryBody = String.Empty;
                        foreach (BO.ApiSummaryDetail sdBO in lobj2)
                        {
                            dal.InsertSummaryDetail(sdBO, zo);
                        }
                    }
                }
                zo.TransCommit();
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                throw ex;
            }
            finally
            {
                CloseDB();
            }
        }
        /// <summary>
        /// Builds one new T per row and fills each public property that has a column of the same
        /// name. Properties without a matching column keep their default value. A DBNull value sets
        /// a nullable property to null and leaves a non-nullable one at its default.
        /// </summary>
        public List<T> DataTableToList<T>(DataTable dt) where T : new()
        {
            var items = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                var item = new T();

                foreach (var property in typeof(T).GetProperties())
                {
                    if (dt.Columns.Contains(property.Name) && row[property.Name] != DBNull.Value)
                    {
                        // For a nullable property the conversion targets the underlying type. For
                        // example, a decimal 5 in the column becomes int 5 for an int? property.
                        // Convert.ChangeType throws when the value cannot be converted, which
                        // stops the whole conversion.
                        var targetType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        var convertedValue = Convert.ChangeType(row[property.Name], targetType);
                        property.SetValue(item, convertedValue, null);
                    }
                    else if (dt.Columns.Contains(property.Name) && row[property.Name] == DBNull.Value && Nullable.GetUnderlyingType(property.PropertyType) != null)
                    {
                        property.SetValue(item, null);
                    }
                }

                items.Add(item);
            }
            return items;
        }
        /// <summary>
        /// Returns a DataSet whose tables come in a fixed order: headers filtered by user, status
        /// and company, then the employee count, then the API parameters. Callers read them by
        /// position.
        /// </summary>
        public DataSet LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(BO.IrasApi obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();
            bool m_iStartDB = false;
            try
            {
                // The method reuses a connection that is already open, and opens one only when zo
                // is null. The m_iStartDB flag records which case applied.
                if (zo == null)
                {
                    OpenDB(token);
                    m_iStartDB = true;
                }
                ds.Tables.Add(dal.GetIrasApiHeaderByUserIDAndStatusAndCompanyCode(obj, zo));
                ds.Tables.Add(dal.GetEmpCount(obj, zo));
                ds.Tables.Add(dal.GetAipParameter(zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only a connection opened here is closed and reset to null, so a caller's own
                // open connection is left untouched.
                if (m_iStartDB)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Same as the method above, but the header query does not take a user id and the count
        /// comes from GetEmpCountForAllUserId; the table order is the same.
        /// </summary>
        public DataSet LoadIrasApiHeaderByStatusAndCompanyCode(BO.IrasApi obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            DataSet ds = new DataSet();
            bool m_iStartDB = false;
            try
            {
                if (zo == null)
                {
                    OpenDB(token);
                    m_iStartDB = true;
                }
                ds.Tables.Add(dal.GetIrasApiHeaderByStatusAndCompanyCode(obj, zo));
                ds.Tables.Add(dal.GetEmpCountForAllUserId(obj, zo));
                ds.Tables.Add(dal.GetAipParameter(zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (m_iStartDB)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Returns one inner list per batch sent, each holding whatever callWebAPI returned for it.
        /// A validation failure instead returns a single list of "000000" plus the message, without
        /// touching the database. CorpassAccessToken must not be null, because Trim is called on
        /// it.
        /// </summary>
        public List<List<String>> SendToIras(BO.IrasApi obj, AccessToken accesstoken)
        {
            List<List<String>> lobj = new List<List<string>>();
            List<String> sObj = new List<string>();
            // An empty CorpPass token selects the user-IC route, which needs a valid IC and a
            // known IC type. Any non-empty token, including "validateonly", skips these checks.
            if (obj.CorpassAccessToken.Trim() == String.Empty)
            {
                String sValidate = IsValidate(obj.USER_IC);
                if (sValidate != String.Empty && sValidate.Length > 1)
                {
                    sObj = new List<string>();
                    sObj.Add("000000");
                    // IsValidate is called a second time here to get the same message text for the
                    // result.
                    sObj.Add(IsValidate(obj.USER_IC));
                    lobj.Add(sObj);
                    return lobj;
                }
                obj.USER_ICTYPE = GetIDType(obj.USER_IC);
                if (obj.USER_ICTYPE == String.Empty)
                {
                    sObj = new List<string>();
                    sObj.Add("000000");
                    sObj.Add("Invalid IC Type. It should be either one of NRIC / FIN / WP / ASGD.");
                    lobj.Add(sObj);
                    return lobj;
                }
            }
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            IrasApiDAL dal = new IrasApiDAL();
            AuditDAL dal2 = new AuditDAL();
            BO.Audit obj2 = new BO.Audit();
            DataSet ds = new DataSet();
            string sCallWAPI = string.Empty, sCallWAPICorpPass = string.Empty;
            bool m_iStartDB = false;
            DataTable m_dbBatch = new DataTable();
            DataTable m_dbHeader = new DataTable();
            DataTable m_dbParam = new DataTable();
            string baseUrl = string.Empty, baseUrlCorppass = string.Empty, sClientId = string.Empty, sClientSecret = string.Empty, sProxyUrl= string.Empty;
            bool validateOnly = false;
            List<int> recIds = new List<int>();
            try
            {
                if (zo == null)
                {
                    OpenDB(token);
                    m_iStartDB = true;
                }
                m_dbHeader = dal.GetIrasApiHeaderByUserIDAndStatusAndCompanyCode(obj, zo);
                m_dbParam = dal.GetAipParameter(zo);
                // SUB_STATUS "V" means validate only; the log records "U" for that case and "X"
                // for every other status.
                validateOnly = obj.SUB_STATUS == "V" ? true : false;
                obj.apiLog.SubmissionStatus = obj.SUB_STATUS == "V" ? "U" : "X";
                obj.apiLog.IrasYear = obj.YEAR;
                // Get Params
                if (m_dbParam == null || m_dbParam.Rows.Count == 0) throw new Exception("API parameter missing. Please contact to Northbridge Helpdesk.");
                // Parameter codes are trimmed and matched without regard to case. If a code
                // appears in more than one row, the last row wins.
                for (int i = 0; i < m_dbParam.Rows.Count; i++)
                {
                    if (m_dbParam.Rows[i]["CODE"].ToString().Trim().ToUpper() == "API_URL") baseUrl = m_dbParam.Rows[i]["PARAMETER"].ToString().Trim();
                    if (m_dbParam.Rows[i]["CODE"].ToString().Trim().ToUpper() == "API_URL_CORPPASS") baseUrlCorppass = m_dbParam.Rows[i]["PARAMETER"].ToString().Trim();
                    if (m_dbParam.Rows[i]["CODE"].ToString().Trim().ToUpper() == "API_CLIENTID") sClientId = m_dbParam.Rows[i]["PARAMETER"].ToString().Trim();
                    if (m_dbParam.Rows[i]["CODE"].ToString().Trim().ToUpper() == "API_CLIENTSECRET") sClientSecret = m_dbParam.Rows[i]["PARAMETER"].ToString().Trim();
                    if (m_dbParam.Rows[i]["CODE"].ToString().Trim().ToUpper() == "PROXY_URL") sProxyUrl = m_dbParam.Rows[i]["PARAMETER"].ToString().Trim();
                }
                // Only the URL for the chosen ApiType is required. Any ApiType other than "V" or
                // "C" skips both URL checks, while the client id and secret are always required.
                if (obj.ApiType == "V")
                {
                    if (baseUrl == String.Empty) throw new Exception("API URL is missing.");
                }
                if (obj.ApiType == "C")
                {
                    if (baseUrlCorppass == String.Empty)
                        throw new Exception("API UIL CorpPass is missing.");
                }
                if (sClientId == String.Empty)
                    throw new Exception("API Client ID is missing.");


                if (sClientSecret == String.Empty)
                    throw new Exception("API Client Secret is missing.");

                // Get Company regnno
                DataTable dbCoRegn = dal.GetCompanyByCompanyCode(obj.COMPANY_CODE, zo);
                if (dbCoRegn == null || dbCoRegn.Rows.Count == 0)
                    throw new Exception(obj.COMPANY_CODE + " - company data not found in companies table.");
                String sCompanyRegn = dbCoRegn.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
                if (sCompanyRegn == String.Empty)
                {
                    throw new Exception(obj.COMPANY_CODE + " - registration number not found in companies table.");
                }
                if (m_dbHeader != null && m_dbHeader.Rows.Count > 0)
                {
                    // check the data regn no against the company regn, if not match then throw the error
                    String doc1 = String.Empty, doc2 = String.Empty, doc3 = String.Empty, doc4 = String.Empty, doc5 = String.Empty, sRegnError = String.Empty;
                    // Each header row is checked on its own, because the document slots are
                    // cleared at the end of every pass. The registration number is read as 12
                    // characters, trimmed: from offset 7 for A8A and IR8S, and from offset 9 for
                    // A8B, IR8A and SUPP. A8A is checked only when its data is longer than 20
                    // characters.
                    for (int i = 0; i < m_dbHeader.Rows.Count; i++)
                    {
                        if (m_dbHeader.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A") doc1 = m_dbHeader.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        else if (m_dbHeader.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8B") doc2 = m_dbHeader.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        else if (m_dbHeader.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S") doc4 = m_dbHeader.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        else if (m_dbHeader.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A") doc3 = m_dbHeader.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        else if (m_dbHeader.Rows[i]["DOCUMENTID"].ToString().Trim() == "SUPP") doc5 = m_dbHeader.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                        if (doc1 != String.Empty && doc1.Length > 20)
                        {
                            if (sCompanyRegn != doc1.Substring(7,12).Trim())
                            {
                                if (sRegnError != String.Empty) sRegnError += ", Appendix 8A";
                                else sRegnError = "Appendix 8A";
                            }
                        }
                        if (doc2 != String.Empty)
                        {
                            if (sCompanyRegn != doc2.Substring(9,12).Trim())
                            {
                                if (sRegnError != String.Empty) sRegnError += ", Appendix 8B";
                                else sRegnError = "Appendix 8B";
                            }
                        }
                        if (doc3 != String.Empty)
                        {
                            if (sCompanyRegn != doc3.Substring(9, 12).Trim())
                            {
                                if (sRegnError != String.Empty) sRegnError += ", IR8A";
                                else sRegnError = "IR8A";
                            }
                        }
                        if (doc4 != String.Empty)
                        {
                            if (sCompanyRegn != doc4.Substring(7, 12).Trim())
                            {
                                if (sRegnError != String.Empty) sRegnError += ", IR8S";
                                else sRegnError = "IR8S";
                            }
                        }
                        if (doc5 != String.Empty)
                        {
                            if (sCompanyRegn != doc5.Substring(9, 12).Trim())
                            {
                                if (sRegnError != String.Empty) sRegnError += ", SUPP";
                                else sRegnError = "SUPP";
                            }
                        }
                        doc1 = String.Empty;doc2= String.Empty; doc3= String.Empty; doc4= String.Empty; doc5 = String.Empty;
                    }
                    // Mismatches are joined in header-row order, for example "IR8A, SUPP". The
                    // exception is thrown before any API log row is written.
                    if (sRegnError != String.Empty)
                    {
                        sRegnError = obj.COMPANY_CODE + " - company registration number mis-match in " + sRegnError + " API Data.<br>Please calls support at 60000000 for assistance.!";
                        throw new Exception(sRegnError);
                    }
                }

                // IC UID should be masked
                String sLogIC = obj.USER_IC;
                // For a 9-character IC, positions 1 to 4 are replaced with X in the logged copy,
                // so "A12345678" becomes "AXXXX5678". ICs of any other length are logged as they
                // are. The payload further down still sends the unmasked obj.USER_IC.
                if (obj.USER_IC != String.Empty && obj.USER_IC.Length == 9)
                {
                    String sEncryptIC = String.Empty;
                    for (int j = 0; j < obj.USER_IC.Length; j++)
                    {
                        if (j > 0 && j < 5)
                            sEncryptIC += "X";
                        else
                            sEncryptIC += obj.USER_IC[j].ToString();
                    }
                    sLogIC = sEncryptIC;
                }
                // This JSON-style text is stored only as the log argument. The client secret is
                // written as asterisks, and the masked IC is used.
                string sData = "{\"UserId\" : \"" + obj.USERID + "\",\"NRIC\" : \"" + sLogIC + "\",\"CompanyCode\" : \"" + obj.COMPANY_CODE + "\",\"IRASYear\" : \"" + obj.apiLog.IrasYear + "\",\"BatchInd\" : \"" + obj.DOCUMENT_IND + "\",\"APIUrl\" : \"" + baseUrl +
                                "\",\"APIClientID\" : \"" + sClientId +
                                "\",\"APIClientSecret\" : \"********" +
                                "\",\"ActionStatus\" : \"" + obj.apiLog.SubmissionStatus +
                                "\"}";
                obj.apiLog.ARGUMENT = sData;
                obj.apiLog.RUN_DATETIME = System.DateTime.Now;
                obj.apiLog.STATUS = "Post";
                // Until the calls finish, the completion time equals the run time and the status
                // is "Post". Both are updated after the batch loop.
                obj.apiLog.COMPLETE_DATETIME = obj.apiLog.RUN_DATETIME;
                // The new log id is stored on obj.apiLog, so the later UpdateApiLog and
                // UpdateLogID calls refer to this same row.
                obj.apiLog.ID = dal.InsertApiLog(obj, zo);
                string resMsg = string.Empty;
                // resCode starts as "F" and is passed by reference to every callWebAPI call, so
                // its value after the last batch decides the final log status.
                string resCode = "F";
                DataView dv = new DataView(m_dbHeader);
                // ToTable with distinct set to true gives one row per distinct BATCH value, so
                // each batch is sent once, with all of its documents in one payload.
                DataTable dtBatch = dv.ToTable("dtBatch", true, "BATCH");
                bool boolCorpPass = false;
                // The "validateonly" token routes to the CorpPass branch below but passes false
                // for the CorpPass flag. Any other non-empty token passes true.
                if (obj.CorpassAccessToken.Trim() == "validateonly")
                    boolCorpPass = false;
                else if (obj.CorpassAccessToken.Trim() != String.Empty)
                    boolCorpPass = true;

                if (dtBatch != null && dtBatch.Rows.Count > 0)
                {
                    for (int j = 0; j < dtBatch.Rows.Count; j++)
                    {
                        // Single quotes in the batch value are doubled so that the Select filter
                        // expression stays valid, for example O'1 becomes 'O''1'.
                        DataRow[] dr1 = m_dbHeader.Select("BATCH='" + dtBatch.Rows[j]["BATCH"].ToString().Replace("'", "''") + "'");
                        DataTable dt = dr1.CopyToDataTable();
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            string doc1 = String.Empty, doc2 = String.Empty, doc3 = String.Empty, doc4 = String.Empty, doc5 = String.Empty;
                            // Each document type fills one slot; if a batch holds two rows with
                            // the same DOCUMENTID, the later row's data is sent. Every row's
                            // RECORDID is collected so it can be linked to the log after all
                            // batches.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A") doc1 = dt.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                                else if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8B") doc2 = dt.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                                else if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S") doc4 = dt.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                                else if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A") doc3 = dt.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                                else if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "SUPP") doc5 = dt.Rows[i]["DOCUMENTDATA"].ToString().Trim();
                                recIds.Add(Convert.ToInt32(dt.Rows[i]["RECORDID"]));
                            }
                            // obj.BATCH is set before callWebAPI, which receives obj, so the call
                            // sees the current batch.
                            obj.BATCH = dtBatch.Rows[j]["BATCH"].ToString().Trim();
                            // replace only \ to \\
                            doc1 = doc1.Replace(@"\", @"\\"); doc2 = doc2.Replace(@"\", @"\\"); doc4 = doc4.Replace(@"\", @"\\"); doc3 = doc3.Replace(@"\", @"\\"); doc5= doc5.Replace(@"\", @"\\");
                            // replace only " to \"
                            doc1 = doc1.Replace(@"""", @"\""");  doc2 = doc2.Replace(@"""", @"\"""); doc4 = doc4.Replace(@"""", @"\"""); doc3 = doc3.Replace(@"""", @"\"""); doc5= doc5.Replace(@"""", @"\""");
                           
                            if (obj.CorpassAccessToken.Trim() == String.Empty)
                            {
                                // The user-IC payload carries the IC and its type. A missing
                                // document type is sent as JSON null, not an empty string.
                                // obj.ByPass is inserted without quotes, so its text must already
                                // be a valid JSON literal.
                                sCallWAPI = "{ \r\n" +
                                    "\"validateOnly\":" + (validateOnly ? "true,\r\n" : "false,\r\n") +
                                    "\"bypass\":" + obj.ByPass + ",\r\n" +
                                    "\"userID\":\"" + obj.USER_IC + "\",\r\n" +
                                    "\"userIDType\":\"" + obj.USER_ICTYPE + "\",\r\n" +
                                    "\"ir8aInput\":" + (doc3 == String.Empty ? "null,\r\n" : "\"" + doc3 + "\",\r\n") +
                                    "\"ir8sInput\":" + (doc4 == String.Empty ? "null,\r\n" : "\"" + doc4 + "\",\r\n") +
                                    "\"a8aInput\":" + (doc1 == String.Empty ? "null,\r\n" : "\"" + doc1 + "\",\r\n") +
                                    "\"a8bInput\":" + (doc2 == String.Empty ? "null,\r\n" : "\"" + doc2 + "\",\r\n") +
                                    "\"suppInput\":" + (doc5 == String.Empty ? "null,\r\n" : "\"" + doc5 + "\",\r\n") +
                                    "\"inputType\":\"TEXT\",\r\n" +
                                    "\"clientID\":\"" + "YOUR_CLIENT_ID" + "\"\r\n" +
                                    "}";
                                
                                // The user-IC call always passes false for the CorpPass flag and
                                // posts to baseUrl.
                                sObj = callWebAPI(sCallWAPI, baseUrl, sClientId, sClientSecret, obj, zo, false, ref resMsg, ref resCode, sProxyUrl);
                                lobj.Add(sObj);
                            }
                            else
                            {
                                // Corppass API  
                                sCallWAPICorpPass = "{ \r\n" +
                                  "\"inputType\":\"text\",\r\n" +
                                  "\"ir8aInput\":" + (doc3 == String.Empty ? "null,\r\n" : "\"" + doc3 + "\",\r\n") +
                                  "\"ir8sInput\":" + (doc4 == String.Empty ? "null,\r\n" : "\"" + doc4 + "\",\r\n") +
                                  "\"a8aInput\":" + (doc1 == String.Empty ? "null,\r\n" : "\"" + doc1 + "\",\r\n") +
                                  "\"a8bInput\":" + (doc2 == String.Empty ? "null,\r\n" : "\"" + doc2 + "\",\r\n") +
                                  "\"suppInput\":" + (doc5 == String.Empty ? "null,\r\n" : "\"" + doc5 + "\",\r\n") +
                                  "\"bypass\":" + obj.ByPass + ",\r\n" +
                                   "\"validateOnly\":" + (validateOnly ? "true\r\n" : "false\r\n") +
                                  "}";
                                sObj = callWebAPI(sCallWAPICorpPass, baseUrlCorppass, sClientId, sClientSecret, obj, zo, boolCorpPass, ref resMsg, ref resCode, sProxyUrl);
                                lobj.Add(sObj);

                            }
                        }

                    }
                }
                // The final status follows resCode as left by the last call: "T" is recorded as
                // "Fail", and any other value as "Pass".
                obj.apiLog.COMPLETE_DATETIME = System.DateTime.Now;
                if (resCode == "T")
                    obj.apiLog.STATUS = "Fail";
                else
                    obj.apiLog.STATUS = "Pass";
                dal.UpdateApiLog(obj, zo);
                // Each header record sent in any batch is linked to this single log id.
                for (int i = 0; i < recIds.Count; i++)
                {
                    dal.UpdateLogID(recIds[i], obj.apiLog.ID, zo);
                }

                // The audit entry records the bypass value, which route was used and whether this
                // was a validation or a submission. It is written on the same connection zo.
                AuditBAL bal = new AuditBAL();
                obj2.NewValue = obj.ByPass;
                obj2.Description = "Bypass: " + obj.ByPass;
                obj2.Operation = obj.CorpassAccessToken.Trim() == String.Empty ? "API with User IC" : "API with CorpPass";
                obj2.User.UserID = accesstoken.User.UserID;
                obj2.Period.Value = "";
                obj2.Cycle.Code = "";
                obj2.Otherdesciption = validateOnly ? "Validate only" : "Submission";
                obj2.TableName = ""; obj2.FieldName = "";
                bal.InsertAudit(obj2, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // As in the Load methods, the connection is closed only if this method opened it,
                // including when an exception has been rethrown.
                if (m_iStartDB)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return lobj;
        }
    }
}
