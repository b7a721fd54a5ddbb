/*
 * Stores payroll document records in the ApiCALREREL table, reads them back for posting or for
 * paged, searchable listings, and posts a single document as JSON to a REST endpoint, recording
 * the outcome on the row and in the ApiCALRERELLog table. The constructor, when given a client
 * name, loads the endpoint URL and credentials that PostPayslip later uses, so it must run with a
 * name before any post. Every query goes through the shared DbConnect. Read-side methods filter by
 * period, cycle, report type and posting state, and append a caller-built QueryString fragment.
 * The public sErrMsg field holds the most recent error text from any method and is not reset
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Net;


namespace Lorrerex.eSolution.ePayroll.Adapters.Shared
{
    public class CalreRelApiDataAdapter
    {
        /// <summary>
        /// Shared connection wrapper for every query here. PostPayslip and LogToDatabase also
        /// receive a DbConnect argument of their own.
        /// </summary>
        private readonly DbConnect _dbConn;
        /// <summary>
        /// Filled only by GetClientInfo. The URL comes from the last configuration row read, and
        /// the username and password only when that row's auth method is BasicAuth.
        /// </summary>
        private string _apiUrl;
        private string _username;
        private string _password;

        /// <summary>
        /// Holds the latest error message. Some paths write it before rethrowing, and others write
        /// it instead of throwing (count queries, LogToDatabase), so callers should check it even
        /// after a successful return.
        /// </summary>
        public string sErrMsg = string.Empty;

        /// <summary>
        /// A null ClientName skips the lookup, which leaves URL and credentials null. Any lookup
        /// failure escapes from the constructor as an exception.
        /// </summary>
        public CalreRelApiDataAdapter(DbConnect dbConn, string ClientName = null)
        {
            _dbConn = dbConn;
            if (ClientName != null)
                GetClientInfo(ClientName);
        }

        /// <summary>
        /// Runs one parameterised INSERT per document, in list order. It returns true when every
        /// insert succeeds, and returns true without touching the database for an empty list. On
        /// the first failure it throws, so it never returns false, and rows already inserted are
        /// not removed by this method.
        /// </summary>
        public bool BatchInsert(List<ApiCalreRelData> documents)
        {
            try
            {
                foreach (var document in documents)
                {
                    var query = @"
                    INSERT INTO ApiCALREREL (
                        Period, Cycle, FileName, DocumentTypeXRefCode, 
                        EntityTypeXRefCode, Entity, EmployeeNumber, 
                        LegalEntity, PayGroupXRefCode, PayDate, 
                        PeriodStartDate, PeriodEndDate, CreatedBy,ReportType
                    ) VALUES (
                        @Period, @Cycle, @FileName, @DocumentTypeXRefCode, 
                        @EntityTypeXRefCode, @Entity, @EmployeeNumber, 
                        @LegalEntity, @PayGroupXRefCode, @PayDate, 
                        @PeriodStartDate, @PeriodEndDate, @CreatedBy,@ReportType
                    )";

                    // Only values wrapped in "?? DBNull.Value" become SQL NULL when missing. All
                    // other values are handed to ExecuteNonQuery as they are.
                    var parameters = new Dictionary<string, object>
                    {
                        { "@Period", (object)document.Period ?? DBNull.Value},
                        { "@Cycle", (object)document.Cycle ?? DBNull.Value},
                        { "@FileName", document.FileName },
                        { "@DocumentTypeXRefCode", document.DocumentTypeXRefCode },
                        { "@EntityTypeXRefCode", document.EntityTypeXRefCode },
                        { "@Entity", document.Entity },
                        { "@EmployeeNumber", document.EmployeeNumber },
                        { "@LegalEntity", (object)document.LegalEntity ?? DBNull.Value},
                        { "@PayGroupXRefCode", (object)document.PayGroupXRefCode ?? DBNull.Value},
                        { "@PayDate", (object)document.PayDate ?? DBNull.Value},
                        { "@PeriodStartDate", (object)document.PeriodStartDate ?? DBNull.Value},
                        { "@PeriodEndDate", (object)document.PeriodEndDate ?? DBNull.Value},
                         { "@CreatedBy", (object)document.CreatedBy},
                        { "@ReportType", document.ReportType }
                    };

                    // ExecuteNonQuery reports failure through its return value and ErrMsg, so the
                    // failure is turned into an exception here to stop the loop.
                    if (!_dbConn.ExecuteNonQuery(query, false, parameters))
                    {
                        throw new Exception($"Failed to insert document: {_dbConn.ErrMsg}");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored before the bare rethrow. That lets a caller that catches
                // the exception still read sErrMsg, and the original stack trace is kept.
                sErrMsg = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Writes the API outcome columns of one row, identified by Id. ApiPostingDate is stamped
        /// with local DateTime.Now, which marks the row as no longer unposted for the "U" filter.
        /// Unlike BatchInsert, a false result from ExecuteNonQuery is returned rather than thrown.
        /// </summary>
        public bool UpdatePostedStatus(int Id, int StatusCode, string RequestId, string statusMessage, bool IsSuccess, string PostedBy)
        {
            try
            {
                var query = @"
            UPDATE ApiCALREREL 
            SET 
                ApiStatusMessage = @ApiStatusMessage,
                ApiPostingDate = @ApiPostingDate,
                ApiPostedBy = @ApiPostedBy,
                ApiRequestId = @ApiRequestId,
                ApiStatusCode = @ApiStatusCode,
                ApiIsSuccess =@ApiIsSuccess

            WHERE Id = @Id";


                var parameters = new Dictionary<string, object>
        {
            { "@ApiStatusMessage", statusMessage},
            { "@ApiPostingDate", DateTime.Now},
            { "@ApiPostedBy", PostedBy},
            { "@ApiRequestId", RequestId},
            { "@ApiStatusCode", StatusCode},
            { "@ApiIsSuccess", IsSuccess},        
            {"@Id",Id }
        };


                return _dbConn.ExecuteNonQuery(query, true, parameters);
            }
            catch (Exception ex)
            {
                sErrMsg = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Loads rows for one period, cycle and report type and maps them to ApiCalreRelData for
        /// posting. Rows whose EmployeeNumber has no Employee match, or whose Emp_No is blank, are
        /// excluded by the join.
        /// </summary>
        public List<ApiCalreRelData> GetDataForApiPosting(string DFPayDate, string Period, string Cycle, string QueryString, string DataFilter, string _ReportType)
        {
            var documents = new List<ApiCalreRelData>();
            var dataTable = new DataTable();

            // isset is false only for DataFilter "0". With the ApiIsSuccess filter, "0" selects
            // failed rows and any other non-empty value except "U" (for example "1") selects
            // successful ones.
            var isset = (DataFilter == "0" ? 0 : 1) == 1;
            var query = @"
            SELECT 
                ApiCALREREL.Id,ApiRequestId, Employee.Emp_Name, Period, Cycle, FileName, DocumentTypeXRefCode, 
                EntityTypeXRefCode, Entity, EmployeeNumber, 
                LegalEntity, PayGroupXRefCode, PayDate, 
                PeriodStartDate, PeriodEndDate
            FROM ApiCALREREL, Employee
            WHERE ";

            // "U" selects rows never posted. An empty filter adds no posting condition. Every
            // fragment ends in AND, so the join condition appended next closes the WHERE clause.
            if (DataFilter == "U")
                query += " ApiCALREREL.ApiPostingDate IS NULL AND ";
            else if (DataFilter != string.Empty)
                query += " ApiCALREREL.ApiIsSuccess = @ApiIsSuccess AND ";

            query += " ReportType = @ReportType AND ";

            // QueryString is concatenated verbatim, so it must be empty or begin with its own "
            // AND ...".
            query += @" Employee.EMP_NO=ApiCALREREL.EmployeeNumber
                      AND ApiCALREREL.Period = @Period AND ApiCALREREL.Cycle=@Cycle
                      AND Employee.EMP_NO <> '' " + QueryString + " ORDER BY Id";

            // @ApiIsSuccess is always supplied, even when the chosen filter does not reference it.
            var parameters = new Dictionary<string, object>
                {
                    { "@Period", Period },
                    { "@Cycle", Cycle },
                    {"@ApiIsSuccess",isset},
                    { "@ReportType", _ReportType }
            };

            // A failed read throws here, carrying the DbConnect error text.
            if (!_dbConn.FillTable(query, false, ref dataTable, parameters))
            {
                throw new Exception($"Failed to retrieve documents: {_dbConn.ErrMsg}");
            }

            foreach (DataRow row in dataTable.Rows)
            {
                // Text columns that are DBNull become "" through ToString(). Unposted rows
                // therefore get ApiRequestId "", which LogToDatabase treats as "no earlier log
                // rows to delete".
                var document = new ApiCalreRelData
                {
                    Id = Convert.ToInt32(row["Id"]),

                    Period = row["Period"] != DBNull.Value ? row["Period"].ToString() : null,
                    Cycle = row["Cycle"] != DBNull.Value ? row["Cycle"].ToString() : null,
                    FileName = row["FileName"].ToString(),
                    DocumentTypeXRefCode = row["DocumentTypeXRefCode"].ToString(),
                    EntityTypeXRefCode = row["EntityTypeXRefCode"].ToString(),
                    Entity = row["Entity"].ToString(),
                    EmployeeNumber = row["EmployeeNumber"].ToString(),
                    LegalEntity = row["LegalEntity"] != DBNull.Value ? row["LegalEntity"].ToString() : null,
                    PayGroupXRefCode = row["PayGroupXRefCode"] != DBNull.Value ? row["PayGroupXRefCode"].ToString() : null,
                    PayDate = _ReportType != "PAYSLIP" ? (row["PayDate"] == DBNull.Value ? (DateTime?)null : (DateTime?)row["PayDate"]) : (DateTime?)Convert.ToDateTime(DFPayDate),
                    PeriodStartDate = row["PeriodStartDate"] == DBNull.Value ? (DateTime?)null : (DateTime?)row["PeriodStartDate"],
                    PeriodEndDate = row["PeriodEndDate"] == DBNull.Value ? (DateTime?)null : (DateTime?)row["PeriodEndDate"],
                    ApiRequestId = row["ApiRequestId"].ToString(),
                    ReportType = _ReportType
                };
                documents.Add(document);
            }
            return documents;
        }

        /// <summary>
        /// Returns one page of rows joined with Emp_Name, and sets totalRecords from a separate
        /// COUNT query built with the same filters. Period and cycle filter only when non-empty,
        /// unlike the search methods, which always require them.
        /// </summary>
        public DataTable GetDocumentsByPeriodCycle(string period, string cycle, string QueryString, int pageIndex, int pageSize, string DataFilter, string ReportType, out int totalRecords)
        {
            var dataTable = new DataTable();
            totalRecords = 0;
            // Same mapping as in GetDataForApiPosting: only "0" yields false.
            var isset = (DataFilter == "0" ? 0 : 1) == 1;

            // QueryString sits before the ReportType clause here, so it must start with AND.
            var countQuery = @"SELECT COUNT(ApiCALREREL.Id) FROM ApiCALREREL,EMPLOYEE WHERE 
 Employee.Emp_No=ApiCALREREL.EmployeeNumber  And Employee.Emp_no <> ''" + QueryString;

            countQuery += " AND ReportType = @ReportType ";
            if (DataFilter == "U")
                countQuery += " AND ApiCALREREL.ApiPostingDate IS NULL ";
            else if (DataFilter != string.Empty)
                countQuery += " AND ApiCALREREL.ApiIsSuccess = @ApiIsSuccess ";


            // ROW_NUMBER ordered by Id gives each matching row a stable 1-based position, which
            // the outer WHERE slices into a page.
            var query = @"SELECT * FROM (
                            SELECT ROW_NUMBER() OVER (ORDER BY ApiCALREREL.Id) AS RowNum,ApiCALREREL.*,Employee.Emp_Name
                            FROM ApiCALREREL,Employee   
                            WHERE Employee.EMP_NO=ApiCALREREL.EmployeeNumber AND Employee.Emp_no <> '' " + QueryString;

            if (DataFilter == "U")
                query += " AND ApiCALREREL.ApiPostingDate IS NULL ";
            else if (DataFilter != string.Empty)
                query += " AND ApiCALREREL.ApiIsSuccess = @ApiIsSuccess ";

            query += " AND ReportType = @ReportType ";


            // One parameter dictionary serves both the count and the page query, so every
            // placeholder either query uses must be added here.
            var parameters = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(period))
            {
                countQuery += " AND Period = @Period";
                query += " AND Period = @Period";
                parameters.Add("@Period", period);
            }
            if (!string.IsNullOrEmpty(cycle))
            {
                countQuery += " AND Cycle = @Cycle";
                query += " AND Cycle = @Cycle";
                parameters.Add("@Cycle", cycle);
            }
            parameters.Add("@ApiIsSuccess", isset);
            parameters.Add("@ReportType", ReportType);

            if (DataFilter == "U")
                query += " AND ApiCALREREL.ApiPostingDate IS NULL ";
            else if (DataFilter != "")
                query += " AND ApiCALREREL.ApiIsSuccess = @ApiIsSuccess ";

            // pageIndex is zero-based. For example, pageIndex 2 with pageSize 20 keeps RowNum 41
            // to 60. A pageSize of 0 returns no rows.
            query += $") AS RowConstrainedResult WHERE RowNum > {pageIndex * pageSize} AND RowNum <= {(pageIndex + 1) * pageSize}";


            // A failed count does not throw. The error goes to sErrMsg and totalRecords keeps its
            // prior value, so the page can still load.
            if (!_dbConn.ExecuteScalar(countQuery, false, ref totalRecords, parameters))
            {
                sErrMsg = _dbConn.ErrMsg;
            }

            // A failed page query throws, unlike the count above.
            if (!_dbConn.FillTable(query, false, ref dataTable, parameters))
            {
                throw new Exception($"Failed to retrieve documents: {_dbConn.ErrMsg}");
            }


            return dataTable;
        }

        /// <summary>
        /// Tries a full-text search first and falls back to a LIKE search only when the exception
        /// text contains "full-text". Any other exception propagates. Both private methods take
        /// DataFilter before pageSize, and these calls pass the arguments in that order.
        /// </summary>
        public DataTable SearchDocuments(string Period, string Cycle, string QueryString, string searchTerm, int pageIndex, int pageSize, string DataFilter, string Type, out int totalRecords)
        {
            var dataTable = new DataTable();
            totalRecords = 0;
            try
            {
                return FullTextSearch(Period, Cycle, QueryString, searchTerm, pageIndex, DataFilter, pageSize, Type, out totalRecords);
            }
            catch (Exception ex) when (ex.Message.Contains("full-text"))
            {
                return LikeSearch(Period, Cycle, QueryString, searchTerm, pageIndex, DataFilter, pageSize, Type, out totalRecords);
            }
        }

        /// <summary>
        /// Paged search restricted to one period, cycle and report type. A blank or whitespace
        /// searchTerm adds no search condition and returns a plain page. The count query and the
        /// page query share filters and parameters, as in GetDocumentsByPeriodCycle.
        /// </summary>
        private DataTable FullTextSearch(string Period, string Cycle, string QueryString, string searchTerm, int pageIndex, string DataFilter, int pageSize, string ReportType, out int totalRecords)
        {
            var dataTable = new DataTable();
            totalRecords = 0;
            // Only "0" maps to false, matching the other listing methods.
            var isset = (DataFilter == "0" ? 0 : 1) == 1;
            var countQuery = @"SELECT COUNT(ApiCALREREL.Id) FROM ApiCALREREL,Employee
                         WHERE Employee.EMP_NO=ApiCALREREL.EmployeeNumber
                         AND ApiCALREREL.Period=@Period
                         AND ApiCALREREL.Cycle=@Cycle
                         AND Employee.Emp_no <> '' " + QueryString;
            if (DataFilter == "U")
                countQuery += " AND ApiCALREREL.ApiPostingDate IS NULL ";
            else if (DataFilter != "")
                countQuery += " AND ApiCALREREL.ApiIsSuccess = @ApiIsSuccess ";
            countQuery += " AND ReportType = @ReportType ";
            var query = @"SELECT * FROM (
                        SELECT ROW_NUMBER() OVER (ORDER BY ApiCALREREL.Id) AS RowNum, 
                              ApiCALREREL.*,Employee.Emp_Name 
                         FROM ApiCALREREL,Employee   
                         WHERE Employee.EMP_NO=ApiCALREREL.EmployeeNumber 
                         AND ApiCALREREL.Period=@Period
                         AND ApiCALREREL.Cycle=@Cycle
                         AND Employee.Emp_no <> '' " + QueryString;

            if (DataFilter == "U")
                query += " AND ApiCALREREL.ApiPostingDate IS NULL ";
            else if (DataFilter != "")
                query += " AND ApiCALREREL.ApiIsSuccess = @ApiIsSuccess ";
            query += " AND ReportType = @ReportType ";

            var parameters = new Dictionary<string, object> {
                {"@Period",Period},
                                {"@Cycle",Cycle},{"@ApiIsSuccess",isset},
                { "@ReportType", ReportType }
            };

            // Builds one CONTAINS condition over the document columns and another over Emp_Name,
            // ORed together, so a match on either keeps the row.
            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                // Wraps the term as a quoted prefix term. For example, smi becomes "smi*", which
                // matches words starting with smi.
                var searchCondition = $"\"{searchTerm}*\"";
                var freetextSearch = $@"CONTAINS((ApiCALREREL.FileName, ApiCALREREL.DocumentTypeXRefCode, ApiCALREREL.EntityTypeXRefCode, 
                                       ApiCALREREL.Entity, ApiCALREREL.EmployeeNumber, ApiCALREREL.LegalEntity, 
                                       ApiCALREREL.PayGroupXRefCode, ApiCALREREL.ApiStatusMessage), @SearchTerm)";

                var empNameSearch = $@"CONTAINS(EMPLOYEE.Emp_Name, @SearchTerm)";
                var searchCondition1 = $"({freetextSearch} OR {empNameSearch})";

                countQuery += $" AND {searchCondition1}";
                query += $" AND {searchCondition1}";
                // If full-text indexing is unavailable, the error surfaces through the FillTable
                // exception below. Its message includes the DbConnect error text that
                // SearchDocuments inspects for "full-text".
                parameters.Add("@SearchTerm", searchCondition);   // applies to both
            }

            // Row constrained query pagination
            query += $") AS RowConstrainedResult WHERE RowNum > {pageIndex * pageSize} AND RowNum <= {(pageIndex + 1) * pageSize}";

            // Count failure is recorded, not thrown, as in the other listing methods.
            if (!_dbConn.ExecuteScalar(countQuery, false, ref totalRecords, parameters))
            {
                sErrMsg = _dbConn.ErrMsg;
            }

            if (!_dbConn.FillTable(query, false, ref dataTable, parameters))
            {
                // The DbConnect error text is embedded in this message. The fallback in
                // SearchDocuments depends on that text.
                throw new Exception($"Failed to search documents: {_dbConn.ErrMsg}");
            }

            return dataTable;
        }

        /// <summary>
        /// Fallback search using substring matching on the same document columns. Unlike the
        /// full-text path, it does not search Emp_Name.
        /// </summary>
        private DataTable LikeSearch(string Period, string Cycle, string QueryString, string searchTerm, int pageIndex, string DataFilter, int pageSize, string ReportType, out int totalRecords)
        {
            var dataTable = new DataTable();
            totalRecords = 0;
            var isset = (DataFilter == "0" ? 0 : 1) == 1;
            var countQuery = @"SELECT COUNT(ApiCALREREL.Id) FROM ApiCALREREL,Employee
                         WHERE Employee.EMP_NO=ApiCALREREL.EmployeeNumber
                         AND ApiCALREREL.Period=@Period
                         AND ApiCALREREL.Cycle=@Cycle
                         AND Employee.Emp_no <> '' " + QueryString;
            if (DataFilter == "U")
                countQuery += " AND ApiCALREREL.ApiPostingDate IS NULL ";
            else if (DataFilter != "")
                countQuery += " AND ApiCALREREL.ApiIsSuccess = @ApiIsSuccess ";
            countQuery += " AND ReportType = @ReportType ";
            var query = @"SELECT * FROM (
                        SELECT ROW_NUMBER() OVER (ORDER BY ApiCALREREL.Id) AS RowNum, 
                               ApiCALREREL.*,Employee.Emp_Name 
                         FROM ApiCALREREL,Employee   
                    WHERE Employee.EMP_NO=ApiCALREREL.EmployeeNumber 
                         AND ApiCALREREL.Period=@Period
                         AND ApiCALREREL.Cycle=@Cycle                         
                         AND Employee.Emp_no <> '' " + QueryString;

            if (DataFilter == "U")
                query += " AND ApiCALREREL.ApiPostingDate IS NULL ";
            else if (DataFilter != "")
                query += " AND ApiCALREREL.ApiIsSuccess = @ApiIsSuccess ";
            query += " AND ReportType = @ReportType ";

            var parameters = new Dictionary<string, object> {
                {"@Period",Period},{"@Cycle",Cycle},
                {"@ApiIsSuccess",isset},
                { "@ReportType", ReportType }
            };

            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                // SQL concatenation wraps the term in wildcards. For example, "ab" matches "xaby".
                // Any % or _ inside the term still acts as a LIKE wildcard.
                var searchCondition = @"
            (FileName LIKE '%' + @SearchTerm + '%' OR
             DocumentTypeXRefCode LIKE '%' + @SearchTerm + '%' OR
             EntityTypeXRefCode LIKE '%' + @SearchTerm + '%' OR
             Entity LIKE '%' + @SearchTerm + '%' OR
             EmployeeNumber LIKE '%' + @SearchTerm + '%' OR
             LegalEntity LIKE '%' + @SearchTerm + '%' OR
             PayGroupXRefCode LIKE '%' + @SearchTerm + '%' OR
             ApiStatusMessage LIKE '%' + @SearchTerm + '%')";

                countQuery = $"{countQuery} AND {searchCondition}";
                query = $"{query} AND {searchCondition}";
                // The raw term is passed as a parameter, without the prefix-term quoting used by
                // the full-text path.
                parameters.Add("@SearchTerm", searchTerm);
            }

            // Row constrained query pagination
            query += $") AS RowConstrainedResult WHERE RowNum > {pageIndex * pageSize} AND RowNum <= {(pageIndex + 1) * pageSize}";

            if (!_dbConn.ExecuteScalar(countQuery, false, ref totalRecords, parameters))
            {
                sErrMsg = _dbConn.ErrMsg;
            }

            if (!_dbConn.FillTable(query, false, ref dataTable, parameters))
            {
                throw new Exception($"Failed to search documents: {_dbConn.ErrMsg}");
            }

            return dataTable;
        }
        /// <summary>
        /// Returns true only when the server reports FULLTEXTSERVICEPROPERTY('IsFullTextInstalled')
        /// as 1. Any exception from the query gives false.
        /// </summary>
        public bool IsFullTextAvailable()
        {
            int isFullTextInstalled = 0;
            try
            {
                _dbConn.ExecuteScalar("SELECT FULLTEXTSERVICEPROPERTY('IsFullTextInstalled')", false, ref isFullTextInstalled);
            }
            catch
            {
                return false;
            }

            if (isFullTextInstalled == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Loads the REST client configuration for clientName. Each row overwrites _apiUrl, so the
        /// last row wins. Only BasicAuth stores credentials, while JwtBearer and Oauth2 store
        /// nothing.
        /// </summary>
        private void GetClientInfo(string clientName)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.DAL.WebAPIDAL _dalWebAPI = new Lorrerex.eSolution.ePayroll.DAL.WebAPIDAL(this._dbConn);
                System.Data.DataTable _mData = _dalWebAPI.GetInfo("REST", clientName, _dbConn);
                if ((_mData != null) && (_mData.Rows.Count > 0))
                {
                    foreach (DataRow row in _mData.Rows)
                    {
                        this._apiUrl = row["URL"].ToString().Trim();
                        Lorrerex.eSolution.ePayroll.BO.WebApiAuthMethod _mAuthMethod;
                        // If parsing fails, the switch still runs on the enum's default value.
                        bool _mIsAuthMethod = Enum.TryParse(row["AUTH_METHOD"].ToString(), out _mAuthMethod);
                        switch (_mAuthMethod)
                        {
                            case Lorrerex.eSolution.ePayroll.BO.WebApiAuthMethod.BasicAuth:
                                this._username = row["USERNAME"].ToString().Trim();
                                this._password = row["PASSWORD"].ToString().Trim();
                                break;

                            case Lorrerex.eSolution.ePayroll.BO.WebApiAuthMethod.JwtBearer:
                                break;
                            case Lorrerex.eSolution.ePayroll.BO.WebApiAuthMethod.Oauth2:
                                break;
                        }
                    }
                } 
                // Zero rows, or a URL that trims to empty, raise this error.
                if (this._apiUrl == string.Empty || _mData.Rows.Count == 0)
                    throw new Exception("No Web API client [" + clientName + "] info found. Please contact` system administrator for further assistance.");
            }
            catch (Exception _ex)
            {
                // Rewraps any failure, including the one above, with the same message and the
                // original as the inner exception. The constructor then propagates it.
                throw new Exception(_ex.Message, _ex);
            }
        }


        /// <summary>
        /// The cast means only addresses that produce an HttpWebRequest can be used. Other schemes
        /// throw InvalidCastException. The override also enables redirects and preauthentication on
        /// every request.
        /// </summary>
        public class WebClientWithAuth : WebClient
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
                request.AllowAutoRedirect = true;
                request.PreAuthenticate = true;
                return request;
            }
        }


        /// <summary>
        /// Posts one document as a one-element JSON array. On success, it stores the returned job
        /// GUID on the row and logs the queued result. On failure, it stores the status and error
        /// on the row and logs what the server or the exception reported. The payload is built
        /// before the try block, so a null EmployeeNumber or a serialization failure reaches the
        /// caller instead of being logged.
        /// </summary>
        public ApiStatusResponse PostPayslip(DbConnect DbConn, ApiCalreRelData payslip, string UserId)
        {
            var additionalData = new
            {
                payslip.FileName,
                payslip.DocumentTypeXRefCode,
                payslip.EntityTypeXRefCode,
                payslip.Entity,
                EmployeeNumber = payslip.EmployeeNumber.Trim(),
                AdditionalData = payslip.Type == "PAYSLIP"? Newtonsoft.Json.JsonConvert.SerializeObject(payslip.ToAdditionalDataDictionary()):Newtonsoft.Json.JsonConvert.SerializeObject(payslip.ToAdditionalDataDictionaryForIras())
            };

            var multipleRecords = new[] { additionalData };
            string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(multipleRecords);
            var result = new ApiStatusResponse();
            // UploadString throws WebException for HTTP error statuses, which routes those
            // responses to the first catch below.
            using (var client = new WebClientWithAuth())
            {
                try
                {
                    // Basic Authentication
                    string credentials = Convert.ToBase64String(
                        System.Text.Encoding.ASCII.GetBytes($"{_username}:{_password}"));
                    client.Headers[HttpRequestHeader.Authorization] = $"Basic {credentials}";
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";

                    // Make the POST request
                    string response = client.UploadString(_apiUrl, "POST", jsonData);
                    // Success is forced to true once the body deserializes, so the queued branch
                    // runs for every response UploadString returns. A missing Data object makes
                    // the dereferences below throw, and the general handler then records a
                    // failure.
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiStatusResponse>(response);
                    result.Success = true;
                    result.Content = response;

                    if (result.Success)
                    {
                        result.ProcessResults =
                            new List<ProcessResult>() { new ProcessResult() {
                                Code = "QUEUED",
                                Context = payslip.Type=="PAYSLIP"? "Post Payslip":"Post Iras",
                                Level = "INFO",
                                Message = $"Document queued with JobGuid: {result.Data.JobGuid}" } };
                       
                        // The row's ApiRequestId receives the JobGuid and ApiStatusMessage
                        // receives the queue timestamp text, with status code 200.
                        UpdatePostedStatus(payslip.Id, 200, result.Data.JobGuid, result.Data.QueueTimestamp.ToString(), true, UserId);
                    }

                    if(result.ProcessResults!=null)
                    {
                        foreach (var pr in result.ProcessResults)
                        {
                            // Passing the row's previous ApiRequestId makes LogToDatabase delete
                            // that request's earlier log rows before writing the new entry.
                            LogToDatabase(DbConn, payslip.ApiRequestId, result.Data.JobGuid, pr.Code, pr.Context, pr.Level, pr.Message);
                        }
                    }
                    return result;
                }
                catch (WebException webEx)
                {
                    // Reads the error body, which is empty when no response arrived, for example
                    // on a connection failure.
                    var response = webEx.GetResponseString();

                    result = HandleErrorResponse(DbConn, payslip.ApiRequestId, response, webEx);

                    // UpdatePostedStatus rethrows database exceptions, so a failure while
                    // recording the error leaves this handler and reaches the caller.
                    UpdatePostedStatus(payslip.Id, (int)result.StatusCode, result.RequestId, result.ErrorMessage, false, UserId);
                    return result;
                }
                catch (Exception ex)
                {
                    // A fresh GUID identifies this failure in the log. StatusCode keeps whatever
                    // the result object already held, which is 0 when nothing was parsed.
                    result.RequestId = Guid.NewGuid().ToString();
                    result.Success = false;
                    result.ErrorMessage = ex.Message;
                    LogToDatabase(DbConn, payslip.ApiRequestId, result.RequestId, "SYSTEM_ERROR", "PostPayslip", "ERROR", ex.Message);
                    UpdatePostedStatus(payslip.Id, (int)result.StatusCode, result.RequestId, result.ErrorMessage, false, UserId);
                    return result;

                }
            }
        }
        /// <summary>
        /// Converts a WebException into a failed ApiStatusResponse. The status is the HTTP code
        /// when a response exists, otherwise 500. The method then tries to read the server's
        /// RequestId and ProcessResults from the body and log each one.
        /// </summary>
        private ApiStatusResponse HandleErrorResponse(DbConnect _DbConn, string oldRequestId, string errorResponse, WebException ex)
        {
            ApiStatusResponse result = new ApiStatusResponse
            {
                Success = false,
                ErrorMessage = ex.Message,
                StatusCode = ex.Response is HttpWebResponse httpResponse
                    ? httpResponse.StatusCode
                    : HttpStatusCode.InternalServerError
            };

            // Try to parse standardized error response
            try
            {
                // A body that is not JSON of this shape, or that deserializes to null, lands in
                // the catch. That path logs a PARSE_ERROR under a new GUID.
                var standardError = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiStatusResponse>(errorResponse);
                // Falls back to a new GUID when the server sent no RequestId, so the row and the
                // log still share an identifier.
                result.RequestId = standardError.RequestId ?? Guid.NewGuid().ToString();
                result.ProcessResults = standardError.ProcessResults;
                result.Content = errorResponse;

                // Log each process result from API
                if (standardError.ProcessResults != null)
                {
                    foreach (var pr in standardError.ProcessResults)
                    {
                        LogToDatabase(_dbConn, oldRequestId, result.RequestId, pr.Code, pr.Context, pr.Level, pr.Message);
                    }
                }
            }
            catch
            {
                result.RequestId = Guid.NewGuid().ToString();
                LogToDatabase(_dbConn, oldRequestId, result.RequestId, "PARSE_ERROR", "PostPayslip", "ERROR", $"Failed to parse error response: {errorResponse}");
            }

            return result;
        }

        /// <summary>
        /// Replaces the log rows of a previous request with one new entry. When oldRequestId is
        /// non-blank, its rows are deleted first, and then a row keyed by requestId is inserted.
        /// The DbConnect parameter shadows the field of the same name, so both statements use the
        /// argument. Errors never propagate: they go to sErrMsg, and a failed delete skips the
        /// insert.
        /// </summary>
        public void LogToDatabase(DbConnect _dbConn, string oldRequestId, string requestId, string code, string context, string level, string message)
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                var sql2 = "INSERT INTO ApiCALRERELLog (RequestId, Code, Context, Level, Message) VALUES (@RequestId, @Code, @Context, @Level, @Message)";
                parameters.Add("@RequestId", (object)requestId ?? DBNull.Value);
                parameters.Add("@Code", (object)code);
                parameters.Add("@Context", (object)context);
                parameters.Add("@Level", (object)level);
                // Truncates long messages. For example, a 300-character message stores its first
                // 250 characters.
                parameters.Add("@Message", message.Length > 250 ? message.Substring(0, 250) : message);
                // A null oldRequestId or a null message throws NullReferenceException inside the
                // try, so nothing is written and only sErrMsg records it.
                if (oldRequestId.Trim() != string.Empty)
                {
                    Dictionary<string, object> parameters1 = new Dictionary<string, object>();
                    parameters1.Add("@REQUESTID", oldRequestId);
                    if (!_dbConn.ExecuteNonQuery("DELETE FROM ApiCALRERELLog WHERE REQUESTID=@REQUESTID", true, parameters1))
                    {
                        throw new Exception("Failed to delete ApiCALRERELLog: " + _dbConn.ErrMsg);
                    }
                }
               

                if (!_dbConn.ExecuteNonQuery(sql2, true, parameters))
                {
                    throw new Exception("Failed to insert ApiCALRERELLog: " + _dbConn.ErrMsg);
                }

            }
            catch (Exception ex)
            {
                sErrMsg = ex.Message;

            }
        }
       

           
        }




    // Extension method
    public static class WebExceptionHelper
    {
        /// <summary>
        /// Returns the whole error body as text, or "" when the exception carries no response. The
        /// stream and reader are disposed after reading.
        /// </summary>
        public static string GetResponseString(this WebException ex)
        {
            if (ex.Response == null) return string.Empty;

            using (var stream = ex.Response.GetResponseStream())
            using (var reader = new System.IO.StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }

/// <summary>
/// One processing message, either from the API's JSON or built locally for a queued post. Its four
/// fields map to the Code, Context, Level and Message columns of the log table.
/// </summary>
public class ProcessResult
{
    public string Code { get; set; }
    public string Context { get; set; }
    public string Level { get; set; }
    public string Message { get; set; }
}


/// <summary>
/// Serves both as the deserialization target for success and error bodies and as the result
/// PostPayslip returns. Success, ErrorMessage, Content and StatusCode are set locally after
/// parsing.
/// </summary>
public class ApiStatusResponse
{
    public bool Success { get; set; }
    public string ErrorMessage { get; set; }
    public string Content { get; set; }
    public System.Net.HttpStatusCode StatusCode { get; set; }
    public string RequestId { get; set; }
    public List<ProcessResult> ProcessResults { get; set; }
    public ApiStatusData Data { get; set; }
}
/// <summary>
/// JobGuid becomes the row's ApiRequestId, and QueueTimestamp's text becomes its ApiStatusMessage.
/// </summary>
public class ApiStatusData
{
    public string Status { get; set; }
    public string JobGuid { get; set; }
    public DateTime QueueTimestamp { get; set; }
}

/// <summary>
/// Same six fields as the payload PostPayslip sends, with AdditionalData carried as a JSON string.
/// </summary>
[Newtonsoft.Json.JsonObjectAttribute]
public class DocumentImportQueueRequest
{
    public string FileName { get; set; }
    public string DocumentTypeXRefCode { get; set; }
    public string EntityTypeXRefCode { get; set; }
    public string Entity { get; set; }
    public string EmployeeNumber { get; set; }
    public string AdditionalData { get; set; }
}

    /// <summary>
    /// Same four fields as ProcessResult and as the log table's text columns.
    /// </summary>
    public class ApiLogEntry
    {
        public string Code { get; set; }
        public string Context { get; set; }
        public string Level { get; set; }
        public string Message { get; set; }
    }

}
