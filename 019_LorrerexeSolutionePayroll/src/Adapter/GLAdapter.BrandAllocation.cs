/*
 * Runs the GL adapter's database work: brand allocation setup, entity grouping and line-item and
 * pay-item lookups for EVVIRIO, public holidays, GL lines, and a write of result rows to an Oracle
 * table. Most methods take a caller's DbConnect and build SQL whose parameter markers come from
 * its ParamSyntax. They run it through FillTable, OpenTable, RecordCount or ExecuteNonQuery, and
 * copy DbConn.ErrMsg into ErrMsg when a call fails. Brand allocations are saved by replacement:
 * the category and period are deleted first, then each row is inserted. The Oracle write opens its
 * own connection from application settings and sends all rows inside one transaction.
 */
using System;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Text;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Linq;
using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        bool IsSwap = false;
        public string Custom_GLID = "";
        bool isCheckCategoryAssigned = false;
        private string EMPCODE = "";
        private string PAYCODE = "";
        private string method = "";
        private string SAP_Format = string.Empty;
        private string Paycode_split = string.Empty;
        private string glid = string.Empty;
        private int BONU = 0;
        private DataTable dtTemp2 = new DataTable();
        private DataTable dtTemp3 = new DataTable();
        private DataTable dtBonus = new DataTable();
        private DataTable dtBonusTempTotal = new DataTable();
        private int i = 1;
        private int R = 0;

        public GLAdapter()
        {
        }


        /// <summary>
        /// To remove unwanted text
        /// </summary>
        /// <param name="txt">text value</param>
        /// <returns>Returns string type</returns>
        private string RemoveUnwantedText(string txt)
        {
            // Splitting on the apostrophe and joining the non-empty pieces drops every apostrophe.
            // For example, "O'Neil" becomes ["O","Neil"] and then "ONeil", and "''" gives "". A
            // null txt throws NullReferenceException here.
            string[] clnFile = txt.Split('\'');
            // With no apostrophe, Split returns a single element, so the input comes back
            // unchanged.
            if (clnFile.Length == 1)
            {
                return txt;
            }
            else
            {
                StringBuilder ret = new StringBuilder();
                for (int i = 0; i < clnFile.Length; i++)
                {
                    if (clnFile[i].ToString() != string.Empty)
                        ret.Append(clnFile[i].ToString());
                }
                return ret.ToString();
            }
        }

        /// <summary>
        /// Gets the GL line.
        /// </summary>
        /// <returns></returns>
        public DataTable GetGLLine(ref DbConnect DbConn)
        {
            string sqlSelect = "SELECT ID,[DESC] FROM GLLINE";

            DataTable glLines = new DataTable();
            // The boolean result of OpenTable is not checked, so a failed query returns an empty
            // table with no columns.
            bool res = DbConn.OpenTable(sqlSelect, glLines);

            return glLines;
        }


        public DataTable GetPublicHoliday(ref DbUtil.DbConnect DbConn, string State, DateTime StartDate, DateTime EndDate)
        {

            DataTable dtResult = new DataTable();
            // The dates go into the SQL as yyyy-MM-dd literals, and BETWEEN includes both ends.
            // Any time-of-day part of StartDate and EndDate is dropped.
            string DateFrom = StartDate.ToString("yyyy-MM-dd");
            string DateTo = EndDate.ToString("yyyy-MM-dd");
            // ISNULL turns a NULL STATE column into an empty string before the comparison, so
            // those rows match only when the trimmed State is blank. A null State throws at
            // State.Trim() below.
            string sSql = "SELECT * FROM [PUBLIC] WHERE[DATE] between '" + DateFrom.Trim() + "' and '" + DateTo.Trim() + "'  AND ISNULL([STATE], '')= " + DbConn.ParamSyntax + "STATE";
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "STATE", State.Trim() }
            };
            try
            {
                DbConn.FillTable(sSql, DbConn.dbTrans, dtResult, param);
                // FillTable reports failure through DbConn.ErrMsg, not by throwing, so a non-blank
                // message is turned into an exception here.
                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtResult;
        }


        #region Brand Allocation
        /// <summary>
        /// Loads the category brand allocation by category and brand.
        /// </summary>
        /// <param name="CategoryBrandAllocation">The category brand allocation.</param>
        /// <param name="dbconn">The dbconn.</param>
        /// <returns></returns>
        public DataTable LoadCategoryBrandAllocationByCategoryAndBrand(CategoryBrandAllocation CategoryBrandAllocation, DbConnect dbconn)
        {
            // Joins each setup row to its CODE entry by BRAND_CODE to add the brand's description,
            // keeping only CODE rows of category 'F20'. Rows are filtered by category code and
            // period only; the brand is not part of the filter.
            string sql = @"SELECT
BRAND_ALLOCATION_SETUP.ID,
BRAND_ALLOCATION_SETUP.CATEGORY_CODE,
BRAND_CODE,
[DESC],
PERIOD,
[PERCENT]
FROM BRAND_ALLOCATION_SETUP ,
CODE
WHERE
BRAND_CODE=CODE
AND
CODE.CATEGORY='F20'
AND
BRAND_ALLOCATION_SETUP.CATEGORY_CODE=@CATEGORY_CODE
AND
PERIOD=@PERIOD";

            // Every '@' is swapped for the connection's parameter prefix so one SQL text works for
            // each provider. If ParamSyntax were ":", "@PERIOD" would become ":PERIOD". This
            // relies on the query holding no other '@'.
            sql = sql.Replace("@", dbconn.ParamSyntax);


            // The keys carry the same prefix as the markers in the rewritten SQL, so each value
            // binds to its marker.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "CATEGORY_CODE", CategoryBrandAllocation.CATEGORY_CODE },
                { dbconn.ParamSyntax + "PERIOD", CategoryBrandAllocation.PERIOD }
            };

            DataTable dataTable = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dataTable, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return dataTable;
        }
        /// <summary>
        /// Brands the allocation save table.
        /// </summary>
        /// <param name="DbConn">The dbconn.</param>
        /// <param name="bWithTrans">if set to <c>true</c> [b with trans].</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public bool BrandAllocation_SaveTable(ref DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string sqlInsert = "";
            // PERCENT is bracketed because it is a reserved word in the SQL dialect used here.
            sqlInsert = "INSERT INTO BRAND_ALLOCATION_SETUP (CATEGORY_CODE,BRAND_CODE,PERIOD,[PERCENT],CREATED_BY, CREATED_DATE) ";
            sqlInsert += "VALUES (";



            sqlInsert += DbConn.ParamSyntax + "CATEGORY_CODE, ";
            sqlInsert += DbConn.ParamSyntax + "BRAND_CODE, ";
            sqlInsert += DbConn.ParamSyntax + "PERIOD, ";
            sqlInsert += DbConn.ParamSyntax + "PERCENT, ";

            sqlInsert += DbConn.ParamSyntax + "CREATED_BY, ";
            sqlInsert += DbConn.ParamSyntax + "CREATED_DATE)";

            // The indexer throws KeyNotFoundException if any of the six keys is missing. Each
            // value is turned into a trimmed string, so PERCENT is sent as its text form.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "CATEGORY_CODE", parameter["CATEGORY_CODE"].ToString().Trim() },
                { DbConn.ParamSyntax + "BRAND_CODE", parameter["BRAND_CODE"].ToString().Trim() },
                { DbConn.ParamSyntax + "PERIOD", parameter["PERIOD"].ToString().Trim() },
                { DbConn.ParamSyntax + "PERCENT", parameter["PERCENT"].ToString().Trim() },
                { DbConn.ParamSyntax + "CREATED_BY", parameter["CREATED_BY"].ToString().Trim() },
                { DbConn.ParamSyntax + "CREATED_DATE", parameter["CREATED_DATE"].ToString().Trim() }
            };

            // The insert is run with the transaction flag set to true.
            bool res = DbConn.ExecuteNonQuery(sqlInsert, true, param);
            if (!res)
                ErrMsg = DbConn.ErrMsg;
            return res;
        }


        /// <summary>
        /// Inserts the brand allocation by category.
        /// </summary>
        /// <param name="categortBrandAllocationlist">The categort brand allocationlist.</param>
        /// <param name="dbconn">The dbconn.</param>
        /// <returns></returns>
        public bool InsertBrandAllocationByCategory(List<CategoryBrandAllocation> categortBrandAllocationlist, DbConnect dbconn)
        {
            bool result;
            try
            {

                // The delete key is taken from the first element only. An empty list throws
                // ArgumentOutOfRangeException here. Items whose category or period differs from
                // the first are inserted without their old rows being removed.
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("CATEGORY_CODE", categortBrandAllocationlist[0].CATEGORY_CODE.Trim());
                param.Add("PERIOD", categortBrandAllocationlist[0].PERIOD.Trim());
                // Existing rows for the category and period are deleted before the inserts, so a
                // save replaces the whole allocation and is never added on top of it.
                if (!BrandAllocation_DeleteByCategory(ref dbconn, true, param))
                    return false;
                for (int i = 0; i < categortBrandAllocationlist.Count; i++)
                {

                    param = new Dictionary<string, object>();
                    param.Add("CATEGORY_CODE", categortBrandAllocationlist[i].CATEGORY_CODE.Trim());
                    param.Add("BRAND_CODE", categortBrandAllocationlist[i].BRAND_CODE.Trim());
                    param.Add("PERIOD", categortBrandAllocationlist[i].PERIOD.Trim());
                    // PERCENT is passed as its original object. BrandAllocation_SaveTable converts
                    // it with ToString.
                    param.Add("PERCENT", categortBrandAllocationlist[i].PERCENT);
                    param.Add("CREATED_BY", "");
                    // The creation timestamp comes from GetTodayDateTimeFormat, so every row in
                    // one save gets the value of its own call.
                    param.Add("CREATED_DATE", GetTodayDateTimeFormat());

                    // Stops at the first failed insert and returns false. Rows already deleted or
                    // inserted are not undone by this method.
                    if (!BrandAllocation_SaveTable(ref dbconn, false, param))
                        return false;


                }
                result = true;
            }
            catch (Exception ex)
            {

                result = false;
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Brands the allocation delete by category.
        /// </summary>
        /// <param name="DbConn">The dbconn.</param>
        /// <param name="bWithTrans">if set to <c>true</c> [b with trans].</param>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        public bool BrandAllocation_DeleteByCategory(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // The keys of param, here CATEGORY_CODE and PERIOD, become the WHERE conditions.
            // GetParamDictionary then builds the bound values to match, using ConditionText.
            string sqlDelete = DbConn.PrepareDeleteStatement("BRAND_ALLOCATION_SETUP", param);
            Dictionary<string, object> conParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool res = DbConn.ExecuteNonQuery(sqlDelete, bWithTrans, conParam);
            if (!res)
            {
                ErrMsg = DbConn.ErrMsg;
                return res;
            }
            return res;
        }
        #endregion



        #region Entity Grouping 
        public bool IsDuplicateLineItem(ref DbConnect DbConn, string lineHeader, string lineItem, string existingID = null)
        {
            string paramlineHeader = "LineHeader";
            string paramlineItem = "LineItem";
            string paramID = "ID";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(paramlineHeader, lineHeader);
            param.Add(paramlineItem, lineItem);

            // TOP 1 caps the result at one row, so nrows is either 0 or 1. The row count is only
            // used to test whether any row exists.
            string sql = "SELECT TOP 1 ID FROM GL_EVVIRIO_LineItemMapping WHERE LineHeader=" + DbConn.ParamSyntax + paramlineHeader + " AND LineItem=" + DbConn.ParamSyntax + paramlineItem;


            if (existingID != null)
            {
                param.Add(paramID, existingID);
                sql += " AND ID<>" + DbConn.ParamSyntax + paramID + "";
            }

            int nrows = 0;
            DbConn.RecordCount(sql, ref nrows, param);
            if (nrows > 0)
            {
                return true;
            }
            return false;
        }

        public bool IsDuplicateEntityGrouping(ref DbConnect DbConn, string costCentreCode, string companyCode = null, string categoryCode = null)
        {
            string paramCostCenterCode = "CostCenterCode";
            string paramCompanyCode = "CompanyCode";
            string paramCategoryCode = "CategoryCode";


            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(paramCostCenterCode, costCentreCode);

            // Reports a duplicate when any row has this cost centre and also differs from the
            // given company or category. For example, company "A" finds rows for the same cost
            // centre that are under any other company.
            string sql = "SELECT TOP 1 ID FROM GL_EVVIRIO_EntityGrouping  WHERE CostCenterCode=" + DbConn.ParamSyntax + paramCostCenterCode;


            if (companyCode != null)
            {
                param.Add(paramCompanyCode, companyCode);
                // Environment.NewLine ends the clause so that a following AND starts on a new line
                // of the SQL.
                sql += " AND CompanyCode<>" + DbConn.ParamSyntax + paramCompanyCode + Environment.NewLine;
            }

            if (categoryCode != null)
            {
                param.Add(paramCategoryCode, categoryCode);
                sql += " AND CategoryID<>" + DbConn.ParamSyntax + paramCategoryCode + "";
            }

            int nrows = 0;
            DbConn.RecordCount(sql, ref nrows, param);
            if (nrows > 0)
            {
                return true;
            }
            return false;
        }


        public bool LoadEntityGroupingForEVVIRIO(ref DbConnect DbConn, string sTableName, string companyCode = null, string categoryCode = null)
        {
            string paramCompanyCode = "CompanyCode";
            string paramCategoryCode = "CategoryCode";
            Dictionary<string, object> param = new Dictionary<string, object>();

            // WHERE 1=1 lets each optional filter be added with a leading AND. The inner joins
            // drop any grouping whose cost centre has no CODE row of category 'CST', or whose
            // CategoryID has no CODE row of category 'ECG'.
            string sql = @"SELECT 
                            EG.[ID] ,
                            EG.[CompanyCode] ,
                            EG.CategoryID AS [CategoryID] ,
                            EG.[CostCenterCode], 
                            CC.[Desc] AS [CostCenterDesc],
                            EG.[SortNo],
                            EG.[FLAG] ,
                            EG.[CreatedUserID],
                            EG.[CreatedDate] ,
                            EG.[ChangedUserId] ,
                            EG.[ChangedDate]
                            FROM GL_EVVIRIO_EntityGrouping AS EG
                            INNER JOIN CODE AS CC ON CC.CODE= EG.CostCenterCode AND CC.CATEGORY='CST'
                            INNER JOIN CODE AS CAT ON CAT.ID = EG.CategoryID AND CAT.CATEGORY='ECG'
                            WHERE 1=1";


            if (companyCode != null)
            {
                param.Add(paramCompanyCode, companyCode);
                sql += " AND EG.CompanyCode=" + DbConn.ParamSyntax + paramCompanyCode + Environment.NewLine;
            }

            // categoryCode is compared with EG.CategoryID, the ID of the category's CODE row.
            if (categoryCode != null)
            {
                param.Add(paramCategoryCode, categoryCode);
                sql += " AND EG.CategoryID=" + DbConn.ParamSyntax + paramCategoryCode + "";
            }


            // The rows are loaded into the table named sTableName inside DbConn, so callers read
            // the result from the connection, not from a return value.
            if (!DbConn.OpenTable(sql, sTableName, param)) return false;

            return true;
        }

        public bool LoadLineItemMappingForEVVIRIO(ref DbConnect DbConn, string sTableName, string lineHeader = null)
        {
            string paramLineHeader = "LineHeader";

            Dictionary<string, object> param = new Dictionary<string, object>();

            string sql = @"SELECT [ID]
                            ,[LineHeader]
                            ,[LineItem]
                            ,[SAPCode]
                            ,[MRI_MCST]
                            ,[MRI_MCH]
                            ,[SortNo]
                            ,[FLAG]
                            ,[CreatedUserId]
                            ,[CreatedDate]
                            ,[ChangedUserId]
                            ,[ChangedDate]
                        FROM [dbo].[GL_EVVIRIO_LineItemMapping]
                        WHERE 1=1 ";

            // A null or empty lineHeader adds no filter, so all mappings are loaded.
            if (!string.IsNullOrEmpty(lineHeader))
            {
                param.Add(paramLineHeader, lineHeader);
                sql += " AND LineHeader=" + DbConn.ParamSyntax + paramLineHeader + Environment.NewLine;
            }
            // ORDER BY is added after the optional filter, so it always ends the statement.
            sql += " ORDER BY [SortNo]";

            if (!DbConn.OpenTable(sql, sTableName, param)) return false;

            return true;
        }

        public void LoadAllowanceTableForEVVIRIO(DbConnect DbConn, ref DataTable dtResults, string year)
        {
            string paramYear = "intYear";

            Dictionary<string, object> param = new Dictionary<string, object>();
            // Unlike the other methods here, this key carries the ParamSyntax prefix.
            // Convert.ToInt32 throws FormatException if year is not numeric.
            param.Add(DbConn.ParamSyntax + paramYear, Convert.ToInt32(year));

            // On failure only ErrMsg is set and nothing is returned, so callers must check ErrMsg
            // or dtResults themselves.
            if (!DbConn.ExecuteStoredProcedure("SP_GET_PAYCODE", ref dtResults, param))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }


        public bool LoadPayItemGroupingForEVVIRIO(ref DbConnect DbConn, string sTableName, string allowYear, string lineItemMapId = null, string allowCode = null)
        {
            string paramAllowCode = "PAYCODE";
            string paramLineItem = "LineItemMapId";
            string paramYear = "YEAR";

            Dictionary<string, object> param = new Dictionary<string, object>();
            // The YEAR value is always added to the parameters.
            param.Add(paramYear, allowYear);
            string sql = @"SELECT PG.[ID]
                            ,PG.[LineItemMapId]
                            ,PG.[PAYCODE] as PAYCODE
                            ,PG.[PAYCODE_DESC] AS PAYCODE_DESC
                            ,PG.[FLAG]
                            ,PG.[CreatedUserID]
                            ,PG.[CreatedDate]
                            ,PG.[ChangedUserID]
                            ,PG.[ChangedDate]
                            FROM [dbo].[GL_EVVIRIO_PayItemGrouping] AS PG
                            WHERE 1=1";

            if (!string.IsNullOrEmpty(allowCode))
            {
                param.Add(paramAllowCode, allowCode);
                sql += " AND PG.[PAYCODE]=" + DbConn.ParamSyntax + paramAllowCode + Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(lineItemMapId))
            {
                // lineItemMapId is converted to an integer before binding, so a non-numeric value
                // throws FormatException.
                param.Add(paramLineItem, Convert.ToInt32(lineItemMapId));
                sql += " AND PG.[LineItemMapId]=" + DbConn.ParamSyntax + paramLineItem + "";
            }


            if (!DbConn.OpenTable(sql, sTableName, param)) return false;

            return true;
        }
        #endregion

        public bool saveToCustomOracleTable(DataTable dtResult)
        {
            bool boolResult = true;
            string mStrErr = "";
            string lineNo = "";

            // The using block disposes the connection on every return path below, including the
            // early returns.
            using (OracleConnection conn = getOracleConnection())
            {

                try
                {
                    // An open failure is recorded only in the local mStrErr. Execution goes on to
                    // BeginTransaction.
                    conn.Open();
                }
                catch (OracleException ex)
                {
                    mStrErr = ex.Message;
                }


                // begin database transactions
                try
                {
                    using (OracleTransaction transaction = conn.BeginTransaction())
                    {



                        try
                        {


                            foreach (DataRow dr in dtResult.Rows)
                            {
                                // lineNo is updated before each row is processed, so the rollback
                                // message names the SEQ of the row that was being handled.
                                lineNo = dr["SEQ"].ToString().Trim();
                                // Reads the columns SEQ, Cost_Centre, Cost_Centre_Desc, GLCode,
                                // LineDesc, SHOW_DEBIT and SHOW_CREDIT from each row. A missing
                                // column throws ArgumentException, which leads to a rollback. The
                                // date is sent as MM-dd-yyyy text.
                                Dictionary<string, object> parameter = new Dictionary<string, object>()
                                {
                                    {"@REFERENCE1",dr["SEQ"].ToString().Trim()},
                                    {"@SEGMENT2",dr["Cost_Centre"].ToString().Trim()},
                                    {"@REFERENCE4",dr["Cost_Centre_Desc"].ToString().Trim()},
                                    {"@SEGMENT3",dr["GLCode"].ToString().Trim()},
                                    {"@REFERENCE10",dr["LineDesc"].ToString().Trim()},
                                    {"@ENTERED_DR",dr["SHOW_DEBIT"].ToString().Trim()},
                                    {"@ENTERED_CR",dr["SHOW_CREDIT"].ToString().Trim()},
                                    {"@CURRENTDATE",DateTime.Now.ToString("MM-dd-yyyy")},
                                    {"@USERID",EPayrollSession.sUserId}

                                };


                                string sqlSelect = "INSERT INTO  ('REFERENCE1','SEGMENT2','REFERENCE4','SEGMENT3','REFERENCE10','ENTERED_DR','ENTERED_CR','SEGMENT1','SEGMENT4','STATUS','SET_OF_BOOKS_ID','USER_JE_SOURCE_NAME','USER_JE_CATEGORY_NAME','ACCOUNTING_DATE','CURRENCY_CODE','DATE_CREATED','CREATED_BY','ACTUAL_FLAG') VALUES (@REFERENCE1,@SEGMENT2,@REFERENCE4,@SEGMENT3,@REFERENCE10,@ENTERED_DR,@ENTERED_CR,'TLL',NULL,'NEW',1,'PAYROLL'.'PAYROLL',@CURRENTDATE,'SGD',@CURRENTDATE,@USERID,'A')";

                                int result;

                                OracleCommand cmd = conn.CreateCommand();
                                cmd.CommandText = sqlSelect;

                                foreach (KeyValuePair<string, object> p in parameter)
                                {
                                    // A null value is replaced by DBNull.Value so the provider
                                    // receives an SQL NULL.
                                    cmd.Parameters.Add(p.Key, p.Value ?? DBNull.Value);
                                }
                                // Each command is joined to the one transaction, so all rows are
                                // committed or rolled back together.
                                cmd.Transaction = transaction;
                                result = cmd.ExecuteNonQuery();
                                // A row reported as 0 rows affected is logged in mStrErr, and the
                                // loop goes on to the next row.
                                if (result == 0)
                                {
                                    boolResult = false;
                                    mStrErr += "Failed Line No :" + dr["SEQ"].ToString().Trim() + " \r\n";
                                }
                            }
                            // The commit runs only after every row has been sent.
                            transaction.Commit();

                        }
                        catch (Exception ex)
                        {
                            // Any exception from a row or from the commit rolls back the whole
                            // batch. The message goes to ErrMsg and the method returns false.
                            transaction.Rollback();
                            // Handle the exception
                            ErrMsg = "Fail Process Line No:" + lineNo + ", Transaction rolled back: " + ex.Message;

                            conn.Close();
                            return false;
                        }

                    }

                }
                catch (OracleException ex)
                {
                    // An OracleException from outside the row loop, such as one from
                    // BeginTransaction, ends up here.
                    mStrErr += "\r\n" + ex.Message;
                    return false;
                }
                conn.Close();
                return true;
            }
        }



        private OracleConnection getOracleConnection()
        {
            OracleConnection con = new OracleConnection();

            // Each missing app setting becomes an empty string, so the connection string is still
            // built and any problem shows only when the connection is opened.
            string host = ConfigurationManager.AppSettings["ClientOracleHost"] != null ? ConfigurationManager.AppSettings["ClientOracleHost"].ToString().Trim() : "";
            string port = ConfigurationManager.AppSettings["ClientOraclePort"] != null ? ConfigurationManager.AppSettings["ClientOraclePort"].ToString().Trim() : "";
            string servicename = ConfigurationManager.AppSettings["ClientOracleServiceName"] != null ? ConfigurationManager.AppSettings["ClientOracleServiceName"].ToString().Trim() : "";
            string userid = ConfigurationManager.AppSettings["ClientOracleUserId"] != null ? ConfigurationManager.AppSettings["ClientOracleUserId"].ToString().Trim() : "";
            string password = ConfigurationManager.AppSettings["ClientOraclePassword"] != null ? ConfigurationManager.AppSettings["ClientOraclePassword"].ToString().Trim() : "";
            // Builds a full TCP descriptor from host, port and service name, so no tnsnames entry
            // is needed. The returned connection is not open; the caller opens and disposes it.
            string ConnectionString = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL = TCP)(HOST=" + host + ")(PORT=" + port + "))(CONNECT_DATA=(SERVICE_NAME=" + servicename + ")));" + "User Id=" + userid + ";" + "Password=" + password + ";";
            con = new OracleConnection(ConnectionString);
            return con;

        }

        /// <summary>
        /// Turns any exception from Open into a false return.
        /// </summary>
        private bool openOracleConnection(OracleConnection con)
        {
            try
            {
                con.Open();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns any exception from Close into a false return.
        /// </summary>
        private bool closeOracleConnection(OracleConnection con)
        {
            try
            {
                con.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool DoInsert(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> data, string sInsertTblName)
        {
            // The insert statement and its parameters are both built from the same data
            // dictionary, so the column names and the bound values match.
            string sqlInsert = DbConn.PrepareInsertStatement(sInsertTblName, data, false);
            Dictionary<string, object> param = DbConn.GetParamDictionary(data);
            bool res = DbConn.ExecuteNonQuery(sqlInsert, bWithTrans, param);
            if (!res)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return res;

        }

        public bool DoUpdate(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> value, Dictionary<string, object> condition, string sInsertTblName)
        {
            bool flgSuccessful = false;
            string sqlUpdate = DbConn.PrepareUpdateStatement(sInsertTblName, value, condition);
            // The parameters for the SET values and for the WHERE condition come from one
            // GetParamDictionary call. This keeps them in step with the statement
            // PrepareUpdateStatement builds.
            Dictionary<string, object> param = DbConn.GetParamDictionary(value, condition);
            object objResult = null;
            // This overload also returns a value through objResult, which is not used here. Only
            // the success flag is used.
            flgSuccessful = DbConn.ExecuteNonQuery(sqlUpdate, bWithTrans, ref objResult, param);
            if (!flgSuccessful)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return flgSuccessful;
        }

        public bool DoDelete(ref DbConnect DbConn, bool bWithTrans, string sTblName, Dictionary<string, object> condition)
        {
            bool flgSuccessful = false;
            string sqlDelete = DbConn.PrepareDeleteStatement(sTblName, condition);
            // The condition keys give both the WHERE clause and its parameters.
            Dictionary<string, object> param = DbConn.GetParamConDictionary(condition);
            flgSuccessful = DbConn.ExecuteNonQuery(sqlDelete, bWithTrans, param);
            if (!flgSuccessful)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return flgSuccessful;
        }



    }
}
