/*
 * Builds a payout costing table for the current GL run and validates it, then posts each row as a
 * GLCOSCO record to a web service. Send drives the sequence Generate, Validate, GetBatchNo, then
 * one POST per row. Generate, Validate and Load share the DB connection, and GetBatchNo, Validate
 * and Load share GlObj, whose KEY is set just before each parameter lookup. Generate clears the
 * error log, so the entries that Validate writes describe only the current run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Loads payout costing, checks its categories against the VALIDCAT list and posts each line to
    /// the DRAMENIX web service as part of one batch.
    /// </summary>
    public class GLPayoutCostBAL : BaseBAL, IWebAPI
    {
        public GL GlObj { get; private set; }
        public ReportUtility RptUtil { get; private set; }
        public Period PayPeriod { get; private set; }
        public Cycle PayCycle { get; private set; }
        public Query AdQuery { get; private set; }
        private AccessToken Token { get; set; }
        private GLPayoutCostDAL PayoutCostDAL { get; set; }
        private GLBAL glBAL { get; set; }
        public GLPayoutCostBAL(GL GLObj, ReportUtility reportUtil, Period period,
                       Cycle cycle, Query query, AccessToken accesstoken)
        {
            GlObj = GLObj;
            RptUtil = reportUtil;
            PayPeriod = period;
            PayCycle = cycle;
            AdQuery = query;
            Token = accesstoken;
            glBAL = new GLBAL();
        }
        /// <summary>
        /// The batch number is six date digits followed by the stored sequence. A sequence of 12
        /// gives eight digits, which fit easily in an int. The stored value then moves on by one.
        /// </summary>
        private int GetBatchNo()
        {
            GlObj.KEY = "GL_RUNID";
            string seqNo = glBAL.GLPara_GetParameter(GlObj, Token);
            int seq = 1;
            // An unreadable or missing sequence counts as 1.
            bool b = int.TryParse(seqNo, out seq);                  
            if (!b)
                seq = 1;
            string trnNo = DateTime.Now.ToString("yyMMdd") + seq.ToString();
            int batch = Convert.ToInt32(trnNo);
            seq++;
            // The sequence wraps back to 1 when it reaches 999, so 998 is followed by 1 and 999 is
            // never used.
            if (seq == 999)
                seq = 1;
            GlObj.SEQ = seq.ToString();
            // This saves the new SEQ while KEY still holds "GL_RUNID".
            glBAL.GLPara_UpdateParameter(GlObj, Token);
            return batch;
        }

        /// <summary>
        /// Only GLCOSCO sends anything. Any other value returns the generated data without posting
        /// it.
        /// </summary>
        public DataSet Send(WebApiObject apiObj)
        {
            DataSet ds = Generate();
            switch (apiObj)
            {
                case WebApiObject.GLCOSCO:
                    List < WebApiResponse<GLCOSCO>> responseList = new List<WebApiResponse<GLCOSCO>>();

                    DataTable dt = new DataTable();
                    Boolean isValid = Validate(ds);
                    // On failed validation nothing is posted, and the data set comes back without
                    // a Response table; the reasons are in the error log.
                    if (!isValid)
                        return ds;
                    dt = ds.Tables["PayoutCosting"];
                    // Every row of one call shares the same batch number, so it is drawn only
                    // once, after validation passes.
                    int batchNo = GetBatchNo();

                    int totalRecord = dt.Rows.Count;
                    int n = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        try
                        {
                            n++;
                            DateTime accountDate = Convert.ToDateTime(GlObj.POSTING_DATE);
                            string item = dr["PAYITEM"].ToString();
                            string category = dr["CATEGORY"].ToString();
                            decimal amount = Convert.ToDecimal(dr["AMOUNT"]);
                            // Each record carries its 1-based position n and the row count, so the
                            // third of five rows is sent as 3 of 5.
                            GLCOSCO model = new GLCOSCO(accountDate, item, category, amount, batchNo, n, totalRecord);
                            // A new service client is built for each row, using the current period
                            // and cycle.
                            WebAPIBAL webApiBAL = new WebAPIBAL("DRAMENIX", Token, PayPeriod.Value, PayCycle.sCycle, WebApiType.GL);
                            var response = webApiBAL.SendRequest<GLCOSCO>("JobPayout", WebApiRequestMethod.POST, model, WebApiContentType.JSON);
                            responseList.Add(response);
                        }
                        catch (Exception ex)
                        {

                            // The first failed row stops the loop, so later rows are not sent, and
                            // responses already received are not added to the data set.
                            throw new Exception(ex.Message, ex);
                        }
                    }
                    if (responseList != null && responseList.Count > 0)
                    {
                        DataTable responseData = responseList.ToTable<WebApiResponse<GLCOSCO>>();
                        responseData.TableName = "Response";
                        ds.Tables.Add(responseData);
                    }
                    return ds;
                default:
                    break;
            }
            return ds;

        }
        /// <summary>
        /// Returns false, after logging a reason, when the table is missing or empty, or when any
        /// category is not on the VALIDCAT list. Every invalid distinct category gets its own log
        /// entry. The command timeout is set to 0 whether or not this method opened the connection.
        /// </summary>
        private Boolean Validate(DataSet ds)
        {
            GLErrorLogDAL glErrorLogDAL = new GLErrorLogDAL();
            Boolean isSuccess = true;
            DbToken token = MiscBAL.initsqlserverDbToken(Token);
            Boolean isOpen = false;
            try
            {
                if (DB == null)
                {
                    isOpen = true;
                    DB = new DbUtil.DbConnect();
                    DB.OpenConnection(token);
                    DB.Timeout = 0;
                    DB.IsEncrypt = Token.IsEncrypt;
                }
                DB.Timeout = 0;
                if (ds == null || !ds.Tables.Contains("PayoutCosting"))
                {
                    glErrorLogDAL.GLErrorLog_Insert("No data being generated.", DB);
                    isSuccess = false;
                }
                DataTable dt = ds.Tables["PayoutCosting"];
                if (dt == null || dt.Rows.Count == 0)
                {
                    glErrorLogDAL.GLErrorLog_Insert("No data being generated.", DB);
                    isSuccess = false;
                }
                else
                {
                    GlObj.KEY = "VALIDCAT";
                    var seqNo = glBAL.GLPara_GetParameter(GlObj, Token);
                    // The VALIDCAT value is split on commas without trimming, so with "A, B" the
                    // category "B" does not match " B". The row categories are trimmed before they
                    // are compared.
                    var categoryList = seqNo.Split(',');
                    // The distinct filter means a category shared by many rows is logged only
                    // once.
                    DataTable distinctCategoryDT =  new DataView(dt).ToTable(true, new string[] { "CATEGORY" });
                    foreach (DataRow dr in distinctCategoryDT.Rows)
                    {
                        var category = dr["CATEGORY"].ToString().Trim();
                        if (!categoryList.Contains(category))
                        {
                            glErrorLogDAL.GLErrorLog_Insert("There are employee(s) with invalid category [" + category +"] assigned. Valid categories are: " + seqNo.Trim() , DB);
                            isSuccess = false;
                        }
                    }
                }
                return isSuccess;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (isOpen)
                {
                    DB.CloseConnection();
                    DB = null;
                }
            }
        }

        /// <summary>
        /// Accepts the object name as text; only "GLCOSCO" is recognised, and the resulting data
        /// set is discarded.
        /// </summary>
        public void Send(string webApiObj)
        {
            if (!string.IsNullOrEmpty(webApiObj))
            {
                switch (webApiObj)
                {
                    case "GLCOSCO":
                        Send(WebApiObject.GLCOSCO);
                        break;
                }
            }
        }
        /// <summary>
        /// Clears the GL error log on the same connection before it loads the data. The table is
        /// always named "PayoutCosting", which Send and Validate look up by that name.
        /// </summary>
        public DataSet Generate()
        {
            DbToken token = MiscBAL.initsqlserverDbToken(Token);
            DataSet dsOutput = new DataSet();
            Boolean isOpen = false;
            try
            {
                if (DB == null)
                {
                    isOpen = true;
                    DB = new DbUtil.DbConnect();
                    DB.OpenConnection(token);
                    DB.Timeout = 0;
                    DB.IsEncrypt = Token.IsEncrypt;
                }
                DB.Timeout = 0;
                GLErrorLogDAL glErrorLogDAL = new GLErrorLogDAL();
                glErrorLogDAL.GLErrorLog_Delete(DB);
                DataTable dataTable = Load();
                dataTable.TableName = "PayoutCosting";
                dsOutput.Tables.Add(dataTable);
                return dsOutput;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (isOpen)
                {
                    DB.CloseConnection();
                    DB = null;
                }
            }
        }
        /// <summary>
        /// Any extra parameters are passed to the DAL as name/value pairs, which stay empty unless
        /// the GLID matches the one special case below.
        /// </summary>
        private DataTable Load()
        {
            DataTable dt = new DataTable();
            GLPayoutCostDAL pysoutCostDAL = new GLPayoutCostDAL();
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            // For DRAMENIX the FPAYBCAT parameter must read "category|paycode"; a value without a
            // '|' makes the index 1 throw.
            if (RptUtil.GLID.ToUpper() == "DRAMENIX")
            {
                GlObj.KEY = "FPAYBCAT";
                string seqNo = glBAL.GLPara_GetParameter(GlObj, Token);
                // For a value of "X|Y", the paycode is "Y" and the category is "X", each trimmed.
                var combinedPayCode = seqNo.Split('|')[1].Trim();
                var combinedCategory = seqNo.Split('|')[0].Trim();
                keyValuePairs.Add("AMT_COMBINED_CATEGORY", combinedCategory);
                keyValuePairs.Add("AMT_COMBINED_PAYCODE", combinedPayCode);
            }
            dt = pysoutCostDAL.Load(RptUtil, PayPeriod, PayCycle, AdQuery, keyValuePairs,DB);
            return dt;
        }
    }
}
