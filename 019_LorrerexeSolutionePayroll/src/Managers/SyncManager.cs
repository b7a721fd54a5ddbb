/*
 * Copies user, security-group and report-writer setup from the current payroll database into one
 * or more target databases, using the user, allowance and employee service clients plus direct
 * DbConnect adapter queries. The public Sync overloads either dispatch one Sync enum value to its
 * private step or run the three user-related steps together, while SyncReportWriterTemplate loops
 * over a list of target databases. Each public entry point reads the
 * CompanyRedirectToCustomLoginPage app setting and skips a target database whose name is listed
 * there. The TokenManager passed in is the shared state: its TargetDatabase is reassigned for each
 * target, and the current and target tokens it exposes decide which database each call reads from
 * or writes to.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Enums;
using System;
using System.Collections. Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
using Lorrerex.eSolution.ePayroll.EmployeeService;

namespace Lorrerex.eSolution.ePayroll.Managers
{
    /// <summary>
    /// Has no fields; every method builds its own service clients, adapters and connections, so an
    /// instance keeps no state between calls beyond what it writes into the TokenManager it is
    /// given.
    /// </summary>
    public class SyncManager
    {
        /// <summary>
        /// Runs the single-item overload for each entry in list order, so the first failing item
        /// stops the loop and later items are not synced. An empty list syncs nothing and returns
        /// true. The catch rethrows a plain Exception that carries only the original message.
        /// </summary>
        public bool Sync(List<Sync> syncItems, TokenManager tokenManager, params object[] parameters)
        {
            try
            {
                if (syncItems == null) throw new Exception("Sync Manager : No Sync Item assigned.");
                if (tokenManager == null) throw new Exception("Sync Manager : No security token provided.");

                foreach (var item in syncItems)
                    Sync(item, tokenManager, parameters);

                return true;
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Sends one Sync enum value to its private step. Values that have no case fall through the
        /// switch and still return true. The catch rethrows unchanged, so exceptions keep their
        /// original type here.
        /// </summary>
        public bool Sync(Sync syncItem, TokenManager tokenManager, params object[] parameters)
        {
            try
            {
                // limit condition for only one direction sync
                if (ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"] != null && tokenManager.TargetDatabase != null)
                {
                    // The setting is a comma-separated list of database names. A target whose Name
                    // equals an entry exactly makes the call return true without syncing anything.
                    // This check runs only when TargetDatabase is already set.
                    var arrCompany = ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"].ToString().Trim().Split(',').ToList();
                    if (arrCompany.Find(p => p == tokenManager.TargetDatabase.Name) != null)
                        return true;
                }

                if (tokenManager == null) throw new Exception("Sync Manager : No security token provided.");
                switch (syncItem)
                {
                    case Enums.Sync.User:

                        SyncUser(tokenManager);

                        break;
                    case Enums.Sync.GroupProfileDetails:
                        SyncGroupProfileDetails(tokenManager);

                        break;
                    case Enums.Sync.GroupUser:

                        SyncGroupUser(tokenManager);

                        break;
                    case Enums.Sync.ReportWriterTemplate:
                        // Only a completely empty parameter array throws; a call with parameters
                        // that hold neither an int nor a database list reaches
                        // SyncReportWriterTemplate, which then returns without doing any work.
                        if (parameters.Length > 0)
                        {
                            int reportId = 0;
                            List<Database> targetDatabases = null;

                            // Parameters are matched by type, not by position: the last int
                            // becomes the report id and the last List<Database> becomes the target
                            // list. For example, (42, dbList) and (dbList, 42) both sync report 42
                            // into dbList.
                            foreach (var item in parameters)
                            {
                                if (item is int)
                                    reportId = (int)item;

                                if (item is List<Database>)
                                    targetDatabases = (List<Database>)item;
                            }

                            SyncReportWriterTemplate(reportId, targetDatabases, tokenManager);
                        }
                        else
                            throw new Exception("Sync Report Writer - Parameters : Report ID and Target Database to be synced are required.");

                        break;

                }

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Runs all three user-related steps for the current login in a fixed order: group master
        /// first, then group profile details, then the user record. The first step that throws
        /// stops the rest, and the caller sees a plain Exception that carries only the message.
        /// </summary>
        public bool Sync(TokenManager tokenManager)
        {
            try
            {
                // limit condition for only one direction sync
                if (ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"] != null)
                {
                    var arrCompany = ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"].ToString().Trim().Split(',').ToList();
                    if (arrCompany.Find(p => p == tokenManager.TargetDatabase.Name) != null)
                        return true;
                }

                SyncGroupUser(tokenManager);
                SyncGroupProfileDetails(tokenManager);
                SyncUser(tokenManager);

                return true;
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Loads the logged-in user's setup from the current database, then checks whether that
        /// user exists in the target master database, using the group profile id and user id. An
        /// existing record is updated and a missing one is inserted. Each service call returns an
        /// ERROR_OBJ, and known message codes in it are turned into exceptions with readable text.
        /// Codes that match no branch still let the method return true.
        /// </summary>
        private bool SyncUser(TokenManager tokenManager)
        {
            UserManager userManager = new UserManager();
            BO.UserSetupBO oUserSetupBO = userManager.GetUserInfo(tokenManager.CurrentLoginToken, tokenManager.CurrentAccessTokenDB);

            UserService.UserBALClient userClient = new UserService.UserBALClient();


            BO.ERROR_OBJ objError = new BO.ERROR_OBJ();

            // Check if the user data exists
            DataSet dsUser = userClient.LoadUserData(oUserSetupBO.Gup.PROFILE_ID, oUserSetupBO.Up.USERID, tokenManager.TargetMasterAccessTokenDB);
            // The user counts as existing only when the DataSet has a first table with at least
            // one row; a null DataSet or an empty table leads to the insert path.
            if (dsUser != null && dsUser.Tables.Count > 0 && dsUser.Tables[0].Rows.Count > 0)
            {
                objError = userClient.UpdateMasterUser(oUserSetupBO, true, tokenManager.TargetMasterAccessTokenDB);

                // employee number not exist in employee's master
                if (objError.ERROR_MSG1 == "empnotfound")
                {
                    throw new Exception("Employee number not found in employee's master table.");
                }
            }
            else
            {
                // The insert path checks more codes than the update path. resigned_user_found is
                // tested on its own, and then only the first matching branch of the else-if chain
                // throws. The earlier branches read ERROR_MSG1, and the last two read ERROR_MSG2
                // and ERROR_MSG3.
                objError = userClient.InsertMasterUser(oUserSetupBO, true, tokenManager.TargetMasterAccessTokenDB);

                // dah pernah diguna utk user baru
                if (objError.ERROR_MSG1 == "resigned_user_found")
                {
                    throw new Exception("This USER ID already used before.<br>Please use another USER ID.");
                }

                if (objError.ERROR_MSG1 == "empnotfound") // employee number not exist in employee's master
                {
                    throw new Exception("Employee number not found in employee's master table.");
                }
                else if (objError.ERROR_MSG1 == "userfound")
                {
                    throw new Exception("Employee number already linked with user id (" + objError.ERROR_MSG2 + ").");
                }
                else if (objError.ERROR_MSG1 == "emp_no_cannot_userid")
                {
                    throw new Exception("Employee number (" + oUserSetupBO.Up.USERID + "), cannot use as User ID.");
                }
                else if (objError.ERROR_MSG2 == "wagequerynotfound")
                {
                    throw new Exception("Hide Wage query not found. Please create query first if you select QUERY.");
                }
                else if (objError.ERROR_MSG3 == "userquerynotfound")
                {
                    throw new Exception("User Access query not found. Please create query first if you select YES.");
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the group profile master for the login's group id and profile id from both the
        /// current database and the target master database. The current record is written to the
        /// target only when it exists. Before saving, its ID is set to 0 if the target already has
        /// a record and to 1 if it does not, and SaveGroupMaster receives that value. When the
        /// current record is missing, nothing is written.
        /// </summary>
        private bool SyncGroupUser(TokenManager tokenManager)
        {
            UserManager userManager = new UserManager();
            UserService.UserBALClient userClient = new UserService.UserBALClient();

            BO.GroupProfileMaster groupProfileMasterObj = userManager.GetGroupProfileMasterInfo(tokenManager.CurrentLoginToken.PayrollEntity.GroupId,
                                                                                                tokenManager.CurrentLoginToken.ProfileID,
                                                                                                tokenManager.CurrentAccessTokenDB);

            BO.GroupProfileMaster groupProfileMasterTargetObj = userManager.GetGroupProfileMasterInfo(tokenManager.CurrentLoginToken.PayrollEntity.GroupId,
                                                                                                      tokenManager.CurrentLoginToken.ProfileID,
                                                                                                      tokenManager.TargetMasterAccessTokenDB);
            if (groupProfileMasterTargetObj != null)
            {
                if (groupProfileMasterObj != null)
                {
                    groupProfileMasterObj.ID = 0;
                    userClient.SaveGroupMaster(groupProfileMasterObj, tokenManager.TargetMasterAccessTokenDB);
                }
            }
            else
            {
                if (groupProfileMasterObj != null)
                {
                    groupProfileMasterObj.ID = 1;
                    userClient.SaveGroupMaster(groupProfileMasterObj, tokenManager.TargetMasterAccessTokenDB);
                }
            }

            return true;
        }

        /// <summary>
        /// Copies group profile detail rows for the login's profile and group from the current
        /// database into the target and leaves alone the rows the target already has. dbConn1
        /// points at the target: it is read for the existing rows and reused for every insert.
        /// dbConn2 reads the source rows from the current database. Both connections are closed at
        /// the end.
        /// </summary>
        private bool SyncGroupProfileDetails(TokenManager tokenManager)
        {
            UserProfileAdapter userProfileAdapterObj = new UserProfileAdapter();
            DbConnect dbConn1 = new DbConnect();
            dbConn1.OpenConnection(tokenManager.TargetDbToken);
            DataTable tableGroupProfileTarget = userProfileAdapterObj.GetGroupProfileDetails(ref dbConn1, tokenManager.CurrentLoginToken.PayrollEntity.ProfileId, tokenManager.CurrentLoginToken.PayrollEntity.GroupId);

            DbConnect dbConn2 = new DbConnect();
            dbConn2.OpenConnection(tokenManager.CurrentDbToken);
            DataTable tableUserProfile = userProfileAdapterObj.GetGroupProfileDetails(ref dbConn2, tokenManager.CurrentLoginToken.PayrollEntity.ProfileId, tokenManager.CurrentLoginToken.PayrollEntity.GroupId);

            if (tableUserProfile != null && tableUserProfile.Rows.Count > 0)
            {
                GroupProfileDetail groupProfileDetailObj = new GroupProfileDetail();
                // One GroupProfileDetail object is reused for every insert. Every field is
                // assigned again before each Insert, so no value carries over from an earlier row.
                foreach (DataRow row in tableUserProfile.Rows)
                {
                    // Rows whose NODE_ID text is 1050 are never copied, whether or not the target
                    // has them.
                    if (row["NODE_ID"].ToString().Trim() == "1050")
                        continue;
                    if (tableGroupProfileTarget != null && tableGroupProfileTarget.Rows.Count > 0)
                    {
                        // The match key is group, node and parent together, for example GROUP_ID =
                        // 'ADM' AND NODE_ID = 12 AND PARENT_ID = 3. A target row that differs only
                        // in ORDER_NO, WORD or permissions still counts as present and is not
                        // updated. NODE_ID and PARENT_ID are unboxed as int, so those columns must
                        // hold Int32 values.
                        string where = "GROUP_ID = '" + row["GROUP_ID"].ToString().Trim() + "' " +
                                   "AND NODE_ID = " + ((int)row["NODE_ID"]).ToString() + " " +
                                   "AND PARENT_ID = " + ((int)row["PARENT_ID"]).ToString();
                        DataRow[] rowsResult = tableGroupProfileTarget.Select(where);
                        if (rowsResult != null && rowsResult.Count() > 0)
                        {
                            continue;
                        }
                    }
                    // Each permission flag keeps only the first character of the column text, so
                    // an empty value makes the index throw.
                    groupProfileDetailObj.ALLOW_ADD = row["ALLOW_ADD"].ToString()[0];
                    groupProfileDetailObj.ALLOW_DELETE = row["ALLOW_DELETE"].ToString()[0];
                    groupProfileDetailObj.ALLOW_EDIT = row["ALLOW_EDIT"].ToString()[0];
                    groupProfileDetailObj.ALLOW_VIEW = row["ALLOW_VIEW"].ToString()[0];
                    groupProfileDetailObj.PROFILE_ID = row["PROFILE_ID"].ToString();
                    groupProfileDetailObj.GROUP_ID = row["GROUP_ID"].ToString().Trim();
                    groupProfileDetailObj.NODE_ID = (int)row["NODE_ID"];
                    groupProfileDetailObj.ORDER_NO = (int)row["ORDER_NO"];
                    groupProfileDetailObj.PARENT_ID = (int)row["PARENT_ID"];
                    groupProfileDetailObj.WORD = row["WORD"].ToString().Trim();
                    userProfileAdapterObj.Insert(groupProfileDetailObj, dbConn1);
                }
            }

            dbConn1.CloseConnection();
            dbConn2.CloseConnection();
            return true;
        }

        /// <summary>
        /// Copies one report-writer report from the current database into each listed target
        /// database. It returns true at once when the list is null or empty or when reportId is
        /// zero or negative. For each target, the report header is found by name and either updated
        /// or inserted, and then the source detail rows are copied. For an existing report, the
        /// detail rows of the source UserId are replaced and the rows that remain are renumbered
        /// after the copied ones. Allowances and free fields that detail rows refer to are synced
        /// into the target along the way.
        /// </summary>
        public bool SyncReportWriterTemplate(int reportId, List<Database> targetDatabases, TokenManager tokenManager)
        {
            if (targetDatabases == null || targetDatabases != null && targetDatabases.Count <= 0 || reportId <= 0)
                return true;

            // sourceDbConn stays open across all targets and is closed after the loop.
            // targetDbConn is a single object that is opened and closed again for each target.
            DbConnect sourceDbConn = new DbConnect();
            sourceDbConn.OpenConnection(tokenManager.CurrentDbToken);
            DbConnect targetDbConn = new DbConnect();

            var adpReportWriter = new ReportWriterAdapter();
            ReportWriterProfileItem sourceReportMain = GetReportMainInfo(reportId, adpReportWriter, ref sourceDbConn);
            // Both header items are read through the source connection, so targetReportMain starts
            // as a copy of the source header. Its ReportId, UserId and detail fields are then
            // overwritten for each target below.
            ReportWriterProfileItem targetReportMain = GetReportMainInfo(reportId, adpReportWriter, ref sourceDbConn);

            foreach (var baseDb in targetDatabases)
            {
                // Assigned before the skip check, which reads TargetDatabase.Name. A listed
                // database is skipped before any target connection is opened.
                tokenManager.TargetDatabase = baseDb;
                if (ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"] != null)
                {
                    var arrCompany = ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"].ToString().Trim().Split(',').ToList();
                    if (arrCompany.Find(p => p == tokenManager.TargetDatabase.Name) != null)
                        continue;
                }

                targetDbConn.OpenConnection(tokenManager.TargetDbToken);
               

                // Looks the report up in the target by the source header. The code treats 99999 as
                // no such report, and any other value as the id of the existing target report.
                int iNewReportId = adpReportWriter.GetReportMainIdByName(ref targetDbConn, false, sourceReportMain);
                bool bIsReportExist = iNewReportId != 99999;

               

                // Reset for every target because GetReportDetailInfo overwrote UserId with the
                // user of the last detail row copied in the previous iteration.
                targetReportMain.UserId = sourceReportMain.UserId;
                if (bIsReportExist)
                {
                    targetReportMain.ReportId = iNewReportId;
                    // A false result from the update, or from the insert below, throws only when
                    // ErrMsg holds text; a false result with an empty message lets the loop go on.
                    if (!adpReportWriter.UpdateReportMainTableByFilter(ref targetDbConn, false, targetReportMain))
                        if (!string.IsNullOrEmpty(targetDbConn.ErrMsg))
                            throw new Exception("Failed to update Report Main. \r\n " +
                                                        targetDbConn.ErrMsg);
                }
                else
                {
                    // A new report gets its id from GetReportMainIdByFilter on the target
                    // connection, and all detail rows for this target are later written under that
                    // id.
                    targetReportMain.ReportId = adpReportWriter.GetReportMainIdByFilter(ref targetDbConn, false);
                    if (!adpReportWriter.InsertReportMainTable(ref targetDbConn, false, targetReportMain))
                        if (!string.IsNullOrEmpty(targetDbConn.ErrMsg))
                            throw new Exception("Failed to Insert Report Main. \r\n " +
                                                     targetDbConn.ErrMsg);
                }

                bool bIsNewTable = true;
                string tablename = string.Empty;

                if (bIsReportExist)
                {
                    // For an existing report, the detail table name is returned and bIsNewTable is
                    // set by reference; a table that is not new but has no name aborts the sync.
                    // For a new report, tablename stays empty and details go to REPORTDETAIL.
                    tablename = adpReportWriter.GetReportDetailTable(ref targetDbConn, false, targetReportMain, ref bIsNewTable);
                    if (!bIsNewTable && string.IsNullOrEmpty(tablename))
                        throw new Exception("There is no report detail's table found. \r\n " +
                                                    targetDbConn.ErrMsg);

                    // Deletes the target detail rows that match the report id and the source
                    // UserId, then loads the rows that remain into TargetReportDetail. The delete
                    // must come first, or the loaded table would include the rows about to be
                    // written again. A false delete result throws with ErrMsg.
                    bool bIsDeleted = adpReportWriter.DeleteReportDetailByReportIdAndUserId(ref targetDbConn, false, targetReportMain);
                    if (!bIsDeleted)
                        throw new Exception(targetDbConn.ErrMsg);
                    adpReportWriter.OpenReportDetailTable(ref targetDbConn, false, targetReportMain, "TargetReportDetail");
                }

                // The source detail rows are loaded again into ReportDetail for every target,
                // through the source connection that stays open.
                adpReportWriter.OpenReportDetailTable(ref sourceDbConn, false, sourceReportMain, "ReportDetail");
                // Starts at 0 for each target and ends as the highest source FIELDID, so that
                // renumbered target rows can follow it.
                int iMaxFieldIdForUpdatingExistingDetail = 0;
                if (sourceDbConn.dbDataSet.Tables["ReportDetail"] != null &&
                    sourceDbConn.dbDataSet.Tables["ReportDetail"].Rows.Count > 0)
                {
                    foreach (DataRow drSource in sourceDbConn.dbDataSet.Tables["ReportDetail"].Rows)
                    {
                        int iFieldId = Convert.ToInt32(drSource["FIELDID"]);
                        if (iMaxFieldIdForUpdatingExistingDetail < iFieldId)
                            iMaxFieldIdForUpdatingExistingDetail = iFieldId;

                        //     need to sync allowance or free field
                        if (drSource["TableName"].ToString().Trim() == "P_HTRX" && drSource["ColumnName"].ToString().Trim().Contains("[") &&
                            drSource["ColumnName"].ToString().Trim().Contains("]"))
                            SyncAllowance(drSource, baseDb, tokenManager);
                        else if (drSource["TableName"].ToString().Trim() == "EMPMISC")
                            SyncFreeField(drSource, baseDb, tokenManager);

                        // Before this copy, P_HTRX rows whose ColumnName contains both brackets go
                        // through SyncAllowance and EMPMISC rows go through SyncFreeField. The row
                        // is then loaded into targetReportMain under the target report id, keeping
                        // the source FieldId and UserId, and inserted into REPORTDETAIL for a new
                        // report or into the looked-up table for an existing one.
                        GetReportDetailInfo(targetReportMain.ReportId, drSource, ref targetReportMain);


                        if (!bIsReportExist)
                            adpReportWriter.InsertReportDetailTable(ref targetDbConn, false, targetReportMain, "REPORTDETAIL");
                        else
                            adpReportWriter.InsertReportDetailTable(ref targetDbConn, false, targetReportMain, tablename);
                    }
                }

                // update new field's id at existing report detail for other users
                if (bIsReportExist && targetDbConn.dbDataSet.Tables["TargetReportDetail"] != null && 
                    targetDbConn.dbDataSet.Tables["TargetReportDetail"].Rows.Count > 0)
                {
                    // Gives the remaining rows new ids after the highest source FIELDID, working
                    // backward by index. For example, with a source maximum of 5 and three
                    // remaining rows, index 2 becomes 8, index 1 becomes 7 and index 0 becomes 6.
                    // Each row is first loaded into targetReportMain so that the update can
                    // identify it, and a false result throws with ErrMsg.
                    for (int i = targetDbConn.dbDataSet.Tables["TargetReportDetail"].Rows.Count - 1; i >= 0; i--)
                    {
                        int iNewFieldId = i + 1 + iMaxFieldIdForUpdatingExistingDetail;
                        GetReportDetailInfo(targetReportMain.ReportId, targetDbConn.dbDataSet.Tables["TargetReportDetail"].Rows[i], ref targetReportMain);
                        bool updated = adpReportWriter.UpdateReportDetailFieldId(ref targetDbConn, false, targetReportMain, iNewFieldId, tablename);
                        if (!updated)
                            throw new Exception("Failed to update FIELD ID for existing Report Detail Data created by other users. \r\n " +
                                                        targetDbConn.ErrMsg);
                    }

                    // Calls UpdateReportDetailColMFlag for each remaining row, using its
                    // ColumnName and its ReportId as loaded in memory before renumbering; any
                    // false result throws with ErrMsg.
                    foreach (DataRow dr in targetDbConn.dbDataSet.Tables["TargetReportDetail"].Rows)
                    {
                        bool colMflagUpdated = adpReportWriter.UpdateReportDetailColMFlag(ref targetDbConn, false, dr["ColumnName"].ToString().Trim(), Convert.ToInt32(dr["ReportId"]), tablename);
                        if (!colMflagUpdated)
                            throw new Exception("Failed to update duplicated column's flag for existing Report Detail. \r\n " +
                                                       targetDbConn.ErrMsg);
                    }

                    
                }
                // Closed at the end of each target's pass, so the next target can open the same
                // DbConnect object again.
                targetDbConn.CloseConnection();
            }

            sourceDbConn.CloseConnection();
            

            return true;
        }

        /// <summary>
        /// Sync single allowance based on report writer's allowance record in report detail
        /// </summary>
        /// <param name="drReportDetail"></param>
        /// <param name="targetDatabase"></param>
        /// <returns></returns>
        protected void SyncAllowance(DataRow drReportDetail, Database targetDatabase, TokenManager tokenManager)
        {
            // Returns quietly when any argument is null. It sets TargetDatabase again, so the
            // target tokens used below refer to this database.
            if (drReportDetail == null || targetDatabase == null || tokenManager == null)
                return;

            tokenManager.TargetDatabase = targetDatabase;

            AllowanceService.AllowanceBALClient allClient = new AllowanceService.AllowanceBALClient();
            // The lookup uses the ColumnName with both brackets removed, so "[OT1]" becomes code
            // "OT1", together with the description and the session period.
            Allowance sourceAllowance = new Allowance()
            {
                Code = drReportDetail["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", ""),
                Desc = drReportDetail["ColumnDescr"].ToString().Trim()
                ,
                Period =
                    new BO.Period()
                    {
                        Value = LoginSession.Period
                    }
            };


            // The target is read with the target master token and the source with the current
            // token. The target table is kept only when it has at least one row, while the source
            // table is kept even when empty.
            DataSet dsTargetAllow = allClient.LoadByYearAndCode(sourceAllowance, tokenManager.TargetMasterAccessToken);
            DataTable tableTargetAllow = null;
            if (dsTargetAllow != null && dsTargetAllow.Tables[0] != null &&
                dsTargetAllow.Tables[0].Rows.Count > 0)
                tableTargetAllow = dsTargetAllow.Tables[0];

            DataSet dsSourceAllow = allClient.LoadByYearAndCode(sourceAllowance, tokenManager.CurrentAccessToken);
            DataTable tableSourceAllow = null;
            if (dsSourceAllow != null && dsSourceAllow.Tables[0] != null)
                tableSourceAllow = dsSourceAllow.Tables[0];

            // With no target row, the first source row is mapped by GetAllowanceData and inserted;
            // when the source has no row either, nothing is written.
            if (tableTargetAllow == null)
            {
                if (tableSourceAllow != null && tableSourceAllow.Rows.Count > 0)
                {
                    Allowance allow = GetAllowanceData(tableSourceAllow.Rows[0]);

                    allClient.Insert(allow, tokenManager.TargetMasterAccessToken);
                }
            }
            else
            {
                // Compares the target DESC with the report detail's ColumnDescr, not with the
                // source allowance table. On a mismatch, the source row is mapped, given the
                // target's ID as AutoID (0 when blank), and only its description is updated. A
                // matching description writes nothing.
                if (tableTargetAllow.Rows[0]["DESC"].ToString().Trim() != sourceAllowance.Desc)
                {
                    Allowance allow = GetAllowanceData(tableSourceAllow.Rows[0]);
                    allow.AutoID = !string.IsNullOrEmpty(tableTargetAllow.Rows[0]["ID"].ToString().Trim())
                                       ? Convert.ToInt32(tableTargetAllow.Rows[0]["ID"])
                                       : 0;
                    allClient.UpdateAllowDesc(allow, tokenManager.TargetMasterAccessToken);
                }
            }
        }

        /// <summary>
        /// Looks in the target database for a ReportCode_M entry that matches the column's code,
        /// description and header with code type MISC. A result of 0 sends the code and description
        /// to UpdateFreeFieldFromReportCode through the employee service, using the target master
        /// token. A result of -1 closes the connection and throws with ErrMsg, and any other result
        /// changes nothing.
        /// </summary>
        protected void SyncFreeField(DataRow drReportDetail, Database targetDatabase, TokenManager tokenManager)
        {
            if (drReportDetail == null || targetDatabase == null || tokenManager == null)
                return;

            tokenManager.TargetDatabase = targetDatabase;
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(tokenManager.TargetDbToken);
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Code", drReportDetail["ColumnName"].ToString().Trim());
            dictionary.Add("CodeDesc", drReportDetail["ColumnDescr"].ToString().Trim());
            dictionary.Add("Header", drReportDetail["Header"].ToString().Trim());
            dictionary.Add("CodeType", "MISC");
            ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
            int iResult = adpReportWriter.GetReportCode_M_By_Code_Desc_Header_CodeType(ref dbConn, "ReportCode_M", dictionary);

            if (iResult == 0)
            {
                EmployeeBALClient empClient = new EmployeeBALClient();
                empClient.UpdateFreeFieldFromReportCode(
                    new ReportCodeM() {CODE = drReportDetail["ColumnName"].ToString(), DESCRIPTION = drReportDetail["ColumnDescr"].ToString()},
                    tokenManager.TargetMasterAccessToken);
            }
            else if (iResult == -1)
            {
                // Closed before throwing so the failure path does not leave the connection open;
                // ErrMsg is still read from the same object afterward.
                dbConn.CloseConnection();
                throw new Exception("Error while Syncing Report Writer : " + dbConn.ErrMsg);
            }
            dbConn.CloseConnection();
        }
    

    /// <summary>
        /// Get allowance data based on Allowance DataRow provided
        /// </summary>
        /// <param name="drAllow">Allowance DataRow</param>
        /// <returns></returns>
        protected Allowance GetAllowanceData(DataRow drAllow)
        {
            // Fixed to "SG" and used only for ReportCodeMaster.Allowance.Country.Name, whatever
            // EPayrollSession.Country holds.
            string country = "SG";
            Allowance oAllowance = new Allowance();
            oAllowance.AutoID = string.IsNullOrEmpty(drAllow["ID"].ToString().Trim()) ? Convert.ToInt32(drAllow["ID"]) : 0;
            oAllowance.Period.Year = drAllow["YEAR"].ToString().Trim();
            oAllowance.Code = drAllow["ALLOW_CODE"].ToString().Trim();
            oAllowance.Desc = drAllow["DESC"].ToString().Trim();
            // Every nullable column follows one rule: DBNull becomes null, and any other value is
            // converted to trimmed text.
            oAllowance.GLIdentifier = drAllow["GL_IDENTIFIER"] is System.DBNull ? null : drAllow["GL_IDENTIFIER"].ToString().Trim();
            oAllowance.GroupCode = drAllow["GROUPCODE"] is System.DBNull ? null : drAllow["GROUPCODE"].ToString().Trim();
            // Tax, Fund and BField, and VOL below, are filled only when the session country is
            // SINGAPORE; otherwise they keep the values the new Allowance starts with.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                oAllowance.Tax = drAllow["IS_TAX"] is System.DBNull ? null : drAllow["IS_TAX"].ToString().Trim();
                oAllowance.Fund = drAllow["IS_FUND"] is System.DBNull ? null : drAllow["IS_FUND"].ToString().Trim();
                oAllowance.BField.Value = drAllow["BFIELD"] is System.DBNull ? null : drAllow["BFIELD"].ToString().Trim();
            }
            oAllowance.GrossRatePay.Value = drAllow["IS_GROSS_RATEPAY"] is System.DBNull ? null : drAllow["IS_GROSS_RATEPAY"].ToString().Trim();
            oAllowance.Gross = drAllow["IS_GROSS"] is System.DBNull ? null : drAllow["IS_GROSS"].ToString().Trim();
            oAllowance.BankAllow = drAllow["BACKALLOW"] is System.DBNull ? null : drAllow["BACKALLOW"].ToString().Trim();
            oAllowance.FactorUnit = drAllow["FACTOR_UNIT"] is System.DBNull ? null : drAllow["FACTOR_UNIT"].ToString().Trim();
            // MultiCurrency is filled only when the session's multi-currency mode is MULTI.
            if (EPayrollSession.sMultiCurrency == "MULTI") 
            {
                oAllowance.MultiCurrency.Value = drAllow["MULTI_CURR"] is System.DBNull ? null : drAllow["MULTI_CURR"].ToString().Trim();
            }
            oAllowance.HourlyWage = drAllow["IS_HOURLY_WAGE"] is System.DBNull ? null : drAllow["IS_HOURLY_WAGE"].ToString().Trim();
            oAllowance.Custom = drAllow["IS_CUSTOM"] is System.DBNull ? null : drAllow["IS_CUSTOM"].ToString().Trim();
            oAllowance.Recurring = drAllow["IS_RECURRING"] is System.DBNull ? null : drAllow["IS_RECURRING"].ToString().Trim();
            oAllowance.MSO = drAllow["IS_MSO"] is System.DBNull ? null : drAllow["IS_MSO"].ToString().Trim();
            oAllowance.NSP = drAllow["IS_NSP"] is System.DBNull ? null : drAllow["IS_NSP"].ToString().Trim();
            oAllowance.Shift = drAllow["IS_SHIFT"] is System.DBNull ? null : drAllow["IS_SHIFT"].ToString().Trim();
            oAllowance.Union = drAllow["IS_UNION"] is System.DBNull ? null : drAllow["IS_UNION"].ToString().Trim();
            if (EPayrollSession.Country == "SINGAPORE")
            {
                oAllowance.VOL = drAllow["IS_VOL"] is System.DBNull ? null : drAllow["IS_VOL"].ToString().Trim();
            }
            oAllowance.GRP = drAllow["IS_GRP"] is System.DBNull ? null : drAllow["IS_GRP"].ToString().Trim();
            oAllowance.NPItem = drAllow["IS_NPITEM"] is System.DBNull ? null : drAllow["IS_NPITEM"].ToString().Trim();
            oAllowance.NPL = drAllow["IS_NPL"] is System.DBNull ? null : drAllow["IS_NPL"].ToString().Trim();
            oAllowance.OT = drAllow["IS_OT"] is System.DBNull ? null : drAllow["IS_OT"].ToString().Trim();

            // From here on, values come from fixed constants and the login session rather than
            // from the row. Period.Value is taken from the session, while Period.Year above comes
            // from the row.
            oAllowance.Esetup0.LoginCountry = EPayrollSession.CountryCode;
            oAllowance.Esetup0.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
            oAllowance.ImportTransaction.TempID = "DYNAMICPAY1";
            oAllowance.ImportTransaction.TableType = "ALLOWANCE";
            oAllowance.Profile.Code = "DEFAULT";
            oAllowance.Absent = "T";
            oAllowance.ReportCodeMaster.CodeType = "TRX";
            oAllowance.ReportCodeMaster.Allowance.Country.Name = country;
            oAllowance.ReportCodeMaster.DataType = "FLOAT";
            oAllowance.ReportCodeMaster.IsUsing = "1";
            oAllowance.Period.Value = LoginSession.Period;
            oAllowance.Cycle.Code = LoginSession.Cycle;
            oAllowance.Esetup0.Multicurrency = EPayrollSession.sMultiCurrency;

            return oAllowance;
        }

        /// <summary>
        /// Get Report Main data based on report id and data provided
        /// </summary>
        /// <param name="reportId">Report Id</param>
        /// <param name="adpReportWriter">ReportWriter Adapter</param>
        /// <param name="dbConn">DbConnect object</param>
        /// <returns></returns>
        protected ReportWriterProfileItem GetReportMainInfo(int reportId, ReportWriterAdapter adpReportWriter, ref DbConnect dbConn)
        {
            // The item passed to the adapter carries only ReportId as the filter, and the
            // adapter's return value replaces it.
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();

            itemReportWriter.ReportId = reportId;
            itemReportWriter = adpReportWriter.GetReportMainProfileByFilter(ref dbConn, false, itemReportWriter);
            // Reads the first row of ReportMainDesc from the connection's DataSet, so no row makes
            // Rows[0] throw. IsShared is unboxed as int, and the three period fields become null
            // on DBNull. These assignments override what the adapter returned.
            DataTable tableMain = dbConn.dbDataSet.Tables["ReportMainDesc"];
            DataRow drMain = tableMain.Rows[0];
            itemReportWriter.UserId = drMain["UserId"].ToString().Trim();
            itemReportWriter.ReportName = drMain["ReportName"].ToString().Trim();
            itemReportWriter.ReportDescr = drMain["ReportDescr"].ToString().Trim();
            itemReportWriter.ReportType = drMain["ReportType"].ToString().Trim();
            itemReportWriter.IsShared = (int)drMain["IsShared"];
            itemReportWriter.Selection = drMain["Selection"].ToString().Trim();
            itemReportWriter.FPeriodFrom = drMain["FPERIODFROM"] is System.DBNull ? null : drMain["FPERIODFROM"].ToString().Trim();
            itemReportWriter.FPeriodTo = drMain["FPERIODTO"] is System.DBNull ? null : drMain["FPERIODTO"].ToString().Trim();
            itemReportWriter.FCycle = drMain["FCYCLE"] is System.DBNull ? null : drMain["FCYCLE"].ToString().Trim();

            return itemReportWriter;
        }

        /// <summary>
        /// Get report detail info base on data row provided
        /// </summary>
        /// <param name="reportId">Report Id</param>
        /// <param name="drReportDetail">report detail data row</param>
        /// <param name="itemReportWriter">report writer member that will hold the data from report detail data row</param>
        protected void GetReportDetailInfo(int reportId, DataRow drReportDetail, ref ReportWriterProfileItem itemReportWriter)
        {
            // Overwrites the fields of the item passed in, so one object can be reused for each
            // row. The reportId argument is used instead of the row's own ReportId, which lets
            // source rows be written under the target's id. FieldId is unboxed as int, and DBNull
            // values in the optional columns become null.
            itemReportWriter.ReportId = reportId;
            itemReportWriter.FieldId = (int)drReportDetail["FieldId"];
            itemReportWriter.UserId = drReportDetail["UserId"].ToString().Trim();
            itemReportWriter.TableName = drReportDetail["TableName"].ToString().Trim();
            itemReportWriter.ColumnName = drReportDetail["ColumnName"].ToString().Trim();
            itemReportWriter.ColumnMFlag = drReportDetail["ColumnMFlag"].ToString().Trim();
            itemReportWriter.ColumnDescr = drReportDetail["ColumnDescr"].ToString().Trim();
            itemReportWriter.Header = drReportDetail["Header"].ToString().Trim();
            itemReportWriter.OperateFlag = drReportDetail["OperateFlag"].ToString().Trim();
            itemReportWriter.FieldType = drReportDetail["FieldType"].ToString().Trim();
            itemReportWriter.FieldValue = drReportDetail["FieldValue"].ToString().Trim();
            itemReportWriter.CodeFlag = drReportDetail["CodeFlag"] is System.DBNull ? null : drReportDetail["CodeFlag"].ToString().Trim();
            itemReportWriter.Cycle = drReportDetail["Cycle"] is System.DBNull ? null : drReportDetail["Cycle"].ToString().Trim();
            itemReportWriter.PeriodFrom = drReportDetail["PeriodFrom"] is System.DBNull ? null : drReportDetail["PeriodFrom"].ToString().Trim();
            itemReportWriter.PeriodTo = drReportDetail["PeriodTo"] is System.DBNull ? null : drReportDetail["PeriodTo"].ToString().Trim();
            // A DBNull Width defaults to 10; any other value is converted to float.
            itemReportWriter.Width = drReportDetail["Width"] is System.DBNull ? 10f : Convert.ToSingle(drReportDetail["Width"]);
            itemReportWriter.DelFlag = drReportDetail["DelFlag"].ToString().Trim();
        }
    }
}
