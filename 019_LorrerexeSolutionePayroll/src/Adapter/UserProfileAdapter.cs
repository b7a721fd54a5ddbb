/*
 * Data-access layer for users, group profiles, menu permissions and saved reports in a payroll
 * application. Each method builds SQL text, either by hand or through the DbConnect helpers
 * PrepareInsertStatement, PrepareUpdateStatement and PrepareDeleteStatement, and binds values
 * under keys made of DbConn.ParamSyntax plus a name. Reads go through DbConn.OpenTable, which
 * fills a named table in DbConn.dbDataSet that the caller then reads. Writes go through
 * DbConn.ExecuteNonQuery. Almost every method returns the DbConnect result as a bool and, on
 * failure, copies DbConn.ErrMsg into this adapter's ErrMsg; Insert(GroupProfileDetail, ...) throws
 * instead.
 */
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Adapter
{

    /// <summary>
    /// Stateless apart from the last error text and a table-name field; one DbConnect is passed by
    /// ref into each call and carries the connection, the transaction and the result DataSet.
    /// </summary>
    public class UserProfileAdapter
    {
        /// <summary>
        /// Serves both as the database table written by Insert and as the name of the DataSet table
        /// filled by GetGroupProfileDetails, so changing it retargets both.
        /// </summary>
        protected string Table_GroupProfileDetails = "GROUP_PROFILE_DETAILS";

        protected string sErrMsg;
        /// <summary>
        /// Holds the DbConnect error text from the last failing call. Only failures write it, so
        /// after a successful call it still shows the earlier message.
        /// </summary>
        public string ErrMsg
        {
            set
            {
                sErrMsg = value;
            }
            get
            {
                return sErrMsg;
            }
        }

        /// <summary>
        /// PrepareInsertStatement builds the INSERT text for USERS from param and
        /// GetParamDictionary builds the bound values from the same dictionary, so both calls must
        /// receive the same param. Returns false with ErrMsg set if execution fails.
        /// </summary>
        public bool InsertUsers(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("USERS", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, false, parameter);
            if (!bRet)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Lists each distinct region once, because GROUP BY collapses the country rows that share
        /// a region; results go into the sTblName table of DbConn.dbDataSet.
        /// </summary>
        public bool OpenTableCountries(ref DbConnect DbConn, string sTblName)
        {
            string sSelect = "SELECT REGIONS FROM COUNTRIES GROUP BY REGIONS";
            bool bRet = DbConn.OpenTable(sSelect, sTblName);

            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }
        /// <summary>
        /// Loads every USERS row and column into the sTblName table of DbConn.dbDataSet.
        /// </summary>
        public bool OpenTableUsers(ref DbConnect DbConn, string sTblName)
        {
            string sSelect = "SELECT * FROM USERS";
            bool bRet = DbConn.OpenTable(sSelect, sTblName);

            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }
        /// <summary>
        /// Loads every COUNTRIES row whose REGIONS equals sRegion, bound as a parameter, into
        /// sTblName.
        /// </summary>
        public bool GetCountryByRegion(ref DbConnect DbConn, string sTblName, bool bWithTrans, string sRegion)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "REGIONS", sRegion);
            string sSelect = "SELECT * FROM COUNTRIES WHERE REGIONS=" + DbConn.ParamSyntax + "REGIONS";
            bool bRet = DbConn.OpenTable(sSelect, false, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }
        /// <summary>
        /// Joins each company to its country links and keeps the links for sCountry, so a company
        /// linked to several countries appears once per matching link with its code, name and
        /// country.
        /// </summary>
        public bool GetCompanyByCoutry(ref DbConnect DbConn, string sTblName, bool bWithTrans, string sCountry)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "COUNTRY", sCountry);
            string sSelect = " SELECT C.COMPANYCODE, C.COMPANYNAME, CC.COUNTRY FROM COMPANIES C INNER JOIN COMPANIES_COUNTRIES CC ON C.COMPANYCODE= CC.COMPANYCODE WHERE COUNTRY =" + DbConn.ParamSyntax + "COUNTRY";
            bool bRet = DbConn.OpenTable(sSelect, false, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// Same insert pattern as InsertUsers, for GROUP_PROFILE_MASTER; here bWithTrans is handed
        /// to ExecuteNonQuery.
        /// </summary>
        public bool InsertGroupMasterSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("GROUP_PROFILE_MASTER", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads all group master rows, highest ID first.
        /// </summary>
        public bool OpenTableGroupMaster(ref DbConnect DbConn, string sTblName)
        {
            string sSelect = "SELECT * FROM GROUP_PROFILE_MASTER ORDER BY ID DESC";
            bool bRet = DbConn.OpenTable(sSelect, sTblName);

            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// The parameter is named ID but the filter is on GROUP_ID, so Id must be a group code, not
        /// the numeric ID column.
        /// </summary>
        public bool GetGroupMasterByID(ref DbConnect DbConn, string sTblName, string Id)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "ID", Id);
            string sSelect = " SELECT * FROM GROUP_PROFILE_MASTER WHERE GROUP_ID =" + DbConn.ParamSyntax + "ID";
            bool bRet = DbConn.OpenTable(sSelect, false, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// param holds the values to set and condition holds the values that pick the rows to
        /// change; both shape the statement and the bound values.
        /// </summary>
        public bool UpdateGroupMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {

            string sStatement = DbConn.PrepareUpdateStatement("GROUP_PROFILE_MASTER", param, condition);
            // Reads DbConn.ConditionText after PrepareUpdateStatement has run, so the two calls
            // must stay in this order.
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// PrepareDeleteStatement takes param as the row condition; GetParamDictionary then builds
        /// the bound values from param and DbConn.ConditionText, which is read after the statement
        /// is prepared.
        /// </summary>
        public bool DeleteGroupMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("GROUP_PROFILE_MASTER", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);


            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Inserts one GROUP_PROFILE row from param, with the same build-then-bind pattern as the
        /// other inserts.
        /// </summary>
        public bool InsertGroupProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("GROUP_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Update of GROUP_PROFILE with the same set-values and condition split as
        /// UpdateGroupMaster.
        /// </summary>
        public bool UpdateGroupProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sStatement = DbConn.PrepareUpdateStatement("GROUP_PROFILE", param, condition);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes GROUP_PROFILE rows matching param; bWithTrans is passed through to
        /// ExecuteNonQuery.
        /// </summary>
        public bool DeleteGroupProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("GROUP_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads every GROUP_PROFILE row for one profile into sTblName.
        /// </summary>
        public bool getAllGroupProflieByProfileID(ref DbConnect DbConn, string sTblName, string profileID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROID", profileID);
            string sSelect = "SELECT * FROM GROUP_PROFILE WHERE PROFILE_ID=" + DbConn.ParamSyntax + "PROID";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Despite the argument name profileID, the value is bound to GROUP_ID, so callers pass a
        /// group code here.
        /// </summary>
        public bool getAllGroupProflieByGroupID(ref DbConnect DbConn, bool bWithTrans, string sTblName, string profileID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "GROUP_ID", profileID);
            string sSelect = "SELECT * FROM GROUP_PROFILE WHERE GROUP_ID=" + DbConn.ParamSyntax + "GROUP_ID";
            bool bRet = DbConn.OpenTable(sSelect, bWithTrans, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Deletes the GROUP_USER_PROFILE rows that match param, passing bWithTrans through.
        /// </summary>
        public bool DeleteGroupUserProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("GROUP_USER_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Inserts one USER_PROFILE row built from param.
        /// </summary>
        public bool InsertUserSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("USER_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Inner join with USER_ACCESS_PROFILE, so users without an access-profile row are left
        /// out; the result adds EMP_NO to every USER_PROFILE column and lists the newest users
        /// first.
        /// </summary>
        public bool OpenTableUser(ref DbConnect DbConn, string sTblName)
        {
            string sSelect = "SELECT UP.*, UAP.EMP_NO FROM  USER_PROFILE AS UP INNER JOIN USER_ACCESS_PROFILE AS UAP ON UP.USERID = UAP.USERID ORDER BY UP.USER_CREATE_DATE DESC";
            bool bRet = DbConn.OpenTable(sSelect, sTblName);

            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// Loads the USER_PROFILE row whose USERID equals Id into sTblName; an unknown id yields an
        /// empty table with a true result.
        /// </summary>
        public bool GetUserByID(ref DbConnect DbConn, string sTblName, string Id)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "ID", Id);
            string sSelect = " SELECT * FROM USER_PROFILE WHERE USERID =" + DbConn.ParamSyntax + "ID";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// Update of USER_PROFILE using the set-values and condition split described for
        /// UpdateGroupMaster.
        /// </summary>
        public bool UpdateUserSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {

            string sStatement = DbConn.PrepareUpdateStatement("USER_PROFILE", param, condition);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes USER_PROFILE rows matching param.
        /// </summary>
        public bool DeleteUserSetup(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("USER_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);


            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Returns only report codes of type 'Emp' that are flagged ISUSING '1' for the given
        /// country.
        /// </summary>
        public bool OpenTableReportCode(ref DbConnect DbConn, string sTblName, string sCountry)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "COUNTRY", sCountry);
            string sSelect = "SELECT * FROM REPORTCODE_M WHERE COUNTRY = " + DbConn.ParamSyntax + "COUNTRY AND CODETYPE='Emp' AND ISUSING='1'";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// Loads the saved reports owned by one user with one report type; both values are bound as
        /// parameters.
        /// </summary>
        public bool GetReportMainByUserIDAndReportType(ref DbConnect DbConn, string sTblName, string sUserID, string sReportType)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "USERID", sUserID);
            dict.Add(DbConn.ParamSyntax + "REPORTTYPE", sReportType);
            string sSelect = " SELECT * FROM REPORTMAIN WHERE USERID =" + DbConn.ParamSyntax + "USERID AND REPORTTYPE=" + DbConn.ParamSyntax + "REPORTTYPE";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// Computes the next report id as one more than the largest REPORTID. The descending sort
        /// puts the largest first, so row 0 holds it: a top value of 245 yields 246, and an empty
        /// table yields 101. The value is read back as text and parsed, so a REPORTID that is not
        /// an integer makes int.Parse throw FormatException.
        /// </summary>
        public int GetReportMainReporID(ref DbConnect DbConn)
        {
            string sSelect = "SELECT * FROM REPORTMAIN ORDER BY REPORTID DESC";
            bool bRet = DbConn.OpenTable(sSelect, "REPORTMAIN");
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;
            // Reads the REPORTMAIN table of the shared DataSet, so it also overwrites anything a
            // caller had loaded under that name.
            if (DbConn.dbDataSet.Tables["REPORTMAIN"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["REPORTMAIN"].Rows[0];
                string sId = dr["REPORTID"].ToString();
                int iID = int.Parse(sId) + 1;
                return iID;
            }
            else
                return 101;


        }

        /// <summary>
        /// Same next-id rule as GetReportMainReporID (largest REPORTID plus one, or 101 when
        /// empty), but uses the OpenTable overload that takes a flag, passed as true.
        /// </summary>
        public int GetReportMainReporIDByTrans(ref DbConnect DbConn, bool bWithTrans)
        {
            string sSelect = "SELECT * FROM REPORTMAIN ORDER BY REPORTID DESC";
            bool bRet = DbConn.OpenTable(sSelect, true, "REPORTMAIN");
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["REPORTMAIN"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["REPORTMAIN"].Rows[0];
                string sId = dr["REPORTID"].ToString();
                int iID = int.Parse(sId) + 1;
                return iID;
            }
            else
                return 101;


        }


        /// <summary>
        /// Inserts one REPORTMAIN row; callers can take its REPORTID from GetReportMainReporID or
        /// GetReportMainReporIDByTrans.
        /// </summary>
        public bool InserReportMain(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("REPORTMAIN", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Update of REPORTMAIN using the set-values and condition split described for
        /// UpdateGroupMaster.
        /// </summary>
        public bool UpdateReportManin(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sStatement = DbConn.PrepareUpdateStatement("REPORTMAIN", param, condition);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Inserts one REPORTDTL row built from param.
        /// </summary>
        public bool InsertReportDetail(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("REPORTDTL", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Writes to the ReportDetail table, which is separate from REPORTDTL used by
        /// InsertReportDetail.
        /// </summary>
        public bool InsertReportDetailTemp(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("ReportDetail", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes ReportDetail rows that match param.
        /// </summary>
        public bool DeleteReprotDetailTemp(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("ReportDetail", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }
        /// <summary>
        /// Removes one user's unshared reports together with their detail rows; rows whose ISSHARED
        /// is not '0' stay.
        /// </summary>
        public bool DeleteQueryTableByUserID(ref DbConnect DbConn, bool bWithTrans, string UserID)
        {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add(DbConn.ParamSyntax + "USERID", UserID);

            // The three statements run as one batch in this order. Both detail deletes find their
            // report ids through a subquery on ReportMain, so ReportMain has to be emptied last;
            // deleting it first would leave the detail deletes with nothing to match.
            string sStatement = "DELETE FROM ReportDtl WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE USERID= @USERID AND ISSHARED = '0');\r\n DELETE FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE USERID= @USERID AND ISSHARED = '0');\r\n DELETE FROM ReportMain  WHERE USERID= @USERID AND ISSHARED = '0';";

            Dictionary<string, object> condsStatement = p;
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, condsStatement);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;

        }

        /// <summary>
        /// Deletes ReportDetail rows matching param, with the same pattern as
        /// DeleteReprotDetailTemp.
        /// </summary>
        public bool DeleteReprotDetail(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("ReportDetail", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes REPORTDTL rows that match param.
        /// </summary>
        public bool DeleteReprotDtl(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("REPORTDTL", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes ReportMain rows that match param. Detail rows pointing at those reports are left
        /// to DeleteReprotDtl and DeleteReprotDetail, which callers run separately.
        /// </summary>
        public bool DeleteReprotMain(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("ReportMain", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText); bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads the ReportDetail rows of one report into sTblName, using the OpenTable overload
        /// with a flag passed as true.
        /// </summary>
        public bool GetReportDetailTempByReportID(ref DbConnect DbConn, bool bWithTrans, string sTblName, string iReportId)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "REPORTID", iReportId);
            string sSelect = "SELECT * FROM REPORTDETAIL WHERE REPORTID = " + DbConn.ParamSyntax + "REPORTID";
            bool bRet = DbConn.OpenTable(sSelect, true, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// Seeds the 'ITADMIN' group's menu by copying every 'ADM' menu row.
        /// </summary>
        public bool InsertDefaultMenu(ref DbConnect DbConn, bool bWithTrans)
        {
            // The INSERT has no column list, so the SELECT columns must stay in the table's own
            // column order. Profile, node, order, parent and word are copied, while all four
            // permission flags are forced to 'F'. Running it twice copies the rows twice.
            string sStatement = "INSERT INTO GROUP_PROFILE_DETAILS  \r\n SELECT PROFILE_ID,'F' ALLOW_ADD,'F' ALLOW_DELETE, 'F' ALLOW_EDIT, 'F' ALLOW_VIEW, 'ITADMIN' GROUP_ID, NODE_ID, ORDER_NO,PARENT_ID, WORD \r\n FROM GROUP_PROFILE_DETAILS WHERE GROUP_ID = 'ADM'";
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }
        /// <summary>
        /// Inserts one GROUP_PROFILE_DETAILS menu row from param; Insert(GroupProfileDetail, ...)
        /// is the typed alternative.
        /// </summary>
        public bool InsertGroupProfileMenu(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("GROUP_PROFILE_DETAILS", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Updates GROUP_PROFILE_DETAILS rows using the set-values and condition split described
        /// for UpdateGroupMaster.
        /// </summary>
        public bool UpdateGroupProfileMenu(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sStatement = DbConn.PrepareUpdateStatement("GROUP_PROFILE_DETAILS", param, condition);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes GROUP_PROFILE_DETAILS rows that match param.
        /// </summary>
        public bool DeleteGroupProfileMenu(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("GROUP_PROFILE_DETAILS", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText); bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }
        /// <summary>
        /// Finds one menu entry; all four keys (profile, parent, node and group) must match, and
        /// each is bound as a parameter.
        /// </summary>
        public bool GetOneGrpProDetails(ref DbConnect DbConn, string sTblName, string sParentId, string sNodeId, string sGrpProID, string sProID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROFILE_ID", sProID);
            dict.Add(DbConn.ParamSyntax + "PARENT_ID", sParentId);
            dict.Add(DbConn.ParamSyntax + "NODE_ID", sNodeId);
            dict.Add(DbConn.ParamSyntax + "GROUP_ID", sGrpProID);
            string sSelect = "SELECT * FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID=" + DbConn.ParamSyntax + "PROFILE_ID AND PARENT_ID=" + DbConn.ParamSyntax + "PARENT_ID AND NODE_ID=" + DbConn.ParamSyntax + "NODE_ID AND GROUP_ID=" + DbConn.ParamSyntax + "GROUP_ID ";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        /// <summary>
        /// Lists, per profile, the distinct groups that have menu rows along with each group's
        /// description from the master table. Groups with no GROUP_PROFILE_DETAILS row do not
        /// appear because of the inner join.
        /// </summary>
        public bool GetProfileAndGroupID(ref DbConnect DbConn, string sTblName, string profilevalue)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROFILEID", profilevalue);
            string sSelect = "SELECT DISTINCT gpd.GROUP_ID, gpd.GROUP_ID,gpm.[DESCRIPTION]";
            sSelect += " FROM GROUP_PROFILE_MASTER gpm INNER JOIN GROUP_PROFILE_DETAILS gpd ON gpd.GROUP_ID = gpm.GROUP_ID";
            sSelect = sSelect + " WHERE PROFILE_ID=" + DbConn.ParamSyntax + "PROFILEID";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Gives each distinct profile id in GROUP_PROFILE with its description from CODE category
        /// 'UPF'. PROFILENAME is NULL when no code row matches.
        /// </summary>
        public bool GetProfileName(ref DbConnect DbConn, string sTblName)
        {
            string sSelect = " SELECT DISTINCT GP.PROFILE_ID,(SELECT [DESC] FROM CODE C WHERE C.CODE = GP.PROFILE_ID AND C.CATEGORY='UPF') AS PROFILENAME FROM GROUP_PROFILE GP";
            bool bRet = DbConn.OpenTable(sSelect, sTblName);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Gives the distinct groups of one profile, sorted by GROUP_ID, each with its master
        /// DESCRIPTION; GROUPNAME is NULL for a group missing from the master table.
        /// </summary>
        public bool GetGroupName(ref DbConnect DbConn, string sTblName, string profileID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROID", profileID);
            string sSelect = "SELECT DISTINCT GP.GROUP_ID,(SELECT [DESCRIPTION] FROM GROUP_PROFILE_MASTER C WHERE C.GROUP_ID = GP.GROUP_ID) AS GROUPNAME FROM GROUP_PROFILE GP WHERE GP.PROFILE_ID=" + DbConn.ParamSyntax + "PROID ORDER BY GP.GROUP_ID";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Returns the DataSet table filled with the menu rows for one profile and group, named
        /// after Table_GroupProfileDetails. A later call replaces its contents.
        /// </summary>
        public DataTable GetGroupProfileDetails(ref DbConnect DbConn, string profileId, string groupId)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROFILE_ID", profileId);
            dict.Add(DbConn.ParamSyntax + "GROUP_ID", groupId);
            string sSelect = "SELECT * FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID=" + DbConn.ParamSyntax + "PROFILE_ID AND GROUP_ID=" + DbConn.ParamSyntax + "GROUP_ID ";
            bool bRet = DbConn.OpenTable(sSelect, Table_GroupProfileDetails, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;
            else
                return DbConn.dbDataSet.Tables[Table_GroupProfileDetails];
            // Reached only on failure: the caller gets an empty table with no columns, and the
            // reason is in ErrMsg.
            return new DataTable();
        }

        /// <summary>
        /// Inserts one menu row from a typed object inside whatever transaction dbconn.dbTrans
        /// holds. Unlike the bool-returning methods, it reports failure by throwing an Exception
        /// with the DbConnect error text.
        /// </summary>
        public void Insert(GroupProfileDetail obj, DbConnect dbconn)
        {
            string strSql = @" INSERT INTO " + Table_GroupProfileDetails + @"
 ([ORDER_NO],[WORD],[PARENT_ID],[NODE_ID],[ALLOW_ADD],[ALLOW_EDIT],[ALLOW_VIEW],[ALLOW_DELETE],[PROFILE_ID],[GROUP_ID]) 
 VALUES (@ORDER_NO,@WORD,@PARENT_ID,@NODE_ID,@ALLOW_ADD,@ALLOW_EDIT,@ALLOW_VIEW,@ALLOW_DELETE,@PROFILE_ID,@GROUP_ID) ";
            // The SQL is written with '@' placeholders and then rewritten to dbconn.ParamSyntax,
            // so the dictionary keys below must use the same prefix. An '@' added to any literal
            // text in this SQL would be rewritten too.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            var param = new Dictionary<string, object>
{
{ dbconn.ParamSyntax + "ORDER_NO", obj.ORDER_NO },
{ dbconn.ParamSyntax + "WORD", obj.WORD },
{ dbconn.ParamSyntax + "PARENT_ID", obj.PARENT_ID },
{ dbconn.ParamSyntax + "NODE_ID", obj.NODE_ID },
{ dbconn.ParamSyntax + "ALLOW_ADD", obj.ALLOW_ADD },
{ dbconn.ParamSyntax + "ALLOW_EDIT", obj.ALLOW_EDIT },
{ dbconn.ParamSyntax + "ALLOW_VIEW", obj.ALLOW_VIEW },
{ dbconn.ParamSyntax + "ALLOW_DELETE", obj.ALLOW_DELETE },
{ dbconn.ParamSyntax + "PROFILE_ID", obj.PROFILE_ID },
{ dbconn.ParamSyntax + "GROUP_ID", obj.GROUP_ID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                // The ExecuteNonQuery result is not checked; failure is detected by a non-empty
                // ErrMsg on the connection after the call.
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


        }

        /// <summary>
        /// Lists employee number and name for one department, plus the occupation text looked up in
        /// CODE category 'OCU' (NULL when no code matches).
        /// </summary>
        public bool GetEmployeeByDepartment(ref DbConnect DbConn, string sTblName, string department)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "DEPT", department);
            string sSelect = " SELECT E.EMP_NO,E.EMP_NAME,(SELECT [DESC] FROM CODE C WHERE C.CODE = E.OCCUPATION_CODE AND C.CATEGORY='OCU') AS OCCUPATION FROM EMPLOYEE E WHERE E.DEPARTMENT_CODE =" + DbConn.ParamSyntax + "DEPT";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Inserts one GROUP_USER_PROFILE row from param, passing bWithTrans through to
        /// ExecuteNonQuery.
        /// </summary>
        public bool InsertUserProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("GROUP_USER_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Updates GROUP_USER_PROFILE using the set-values and condition split described for
        /// UpdateGroupMaster, passing bWithTrans through.
        /// </summary>
        public bool UpdateUserProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sStatement = DbConn.PrepareUpdateStatement("GROUP_USER_PROFILE", param, condition);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes GROUP_USER_PROFILE rows matching param, passing bWithTrans through.
        /// </summary>
        public bool DeleteUserProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("GROUP_USER_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads only id and name for all users, newest first.
        /// </summary>
        public bool GetUserIDAndUserName(ref DbConnect DbConn, string sTblName)
        {
            string sSelect = "SELECT USERID,USER_NAME from USER_PROFILE ORDER BY USER_CREATE_DATE DESC";
            bool bRet = DbConn.OpenTable(sSelect, sTblName);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Returns a user's group assignments within one profile, with group names. The inner joins
        /// drop any assignment whose user or group row is missing.
        /// </summary>
        public bool GetUserProfileByProID(ref DbConnect DbConn, string sTblName, string sProID, string sUserID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROFILE_ID", sProID);
            dict.Add(DbConn.ParamSyntax + "USERID", sUserID);
            string sSelect = " SELECT  up.USERID, up.USER_NAME, gup.GROUP_ID, gpm.[DESCRIPTION]AS GROUPNAME";
            sSelect += " FROM dbo.GROUP_USER_PROFILE AS gup INNER JOIN dbo.USER_PROFILE AS up ON gup.USERID = up.USERID";
            sSelect += " INNER JOIN dbo.GROUP_PROFILE_MASTER AS gpm ON gup.GROUP_ID = gpm.GROUP_ID";
            sSelect = sSelect + " WHERE gup.PROFILE_ID =" + DbConn.ParamSyntax + "PROFILE_ID AND gup.USERID=" + DbConn.ParamSyntax + "USERID";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Fills dtUserGroup with the users of one profile, their group, group description,
        /// module-admin flag and employee number, newest assignment (highest GUP.ID) first.
        /// </summary>
        public bool GetUserGroupByProfileID(ref DbConnect DbConn, string sprofileId, ref DataTable dtUserGroup)
        {
            bool bRes = false;
            string strSelectExpr = string.Empty;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // A null profile id is bound as an empty string, so the query runs and matches only
            // empty PROFILE_ID values.
            dict.Add(DbConn.ParamSyntax + "PROFILE_ID", sprofileId ?? string.Empty);
            strSelectExpr = @" SELECT UP.USERID,UP.[USER_NAME],GPM.[DESCRIPTION],GUP.GROUP_ID,GUP.ID,UAP.MODULE_ADMIN,UAP.EMP_NO 
 FROM GROUP_USER_PROFILE GUP,USER_PROFILE UP,GROUP_PROFILE_MASTER GPM,USER_ACCESS_PROFILE UAP 
 WHERE GUP.PROFILE_ID = " + DbConn.ParamSyntax + @"PROFILE_ID AND UP.USERID=GUP.USERID AND GPM.GROUP_ID = GUP.GROUP_ID 
 AND UP.USERID = UAP.USERID 
 GROUP BY UP.USERID,GPM.[DESCRIPTION],UP.[USER_NAME],GUP.GROUP_ID,GUP.ID,UAP.MODULE_ADMIN,UAP.EMP_NO
 ORDER BY GUP.ID DESC";
            bRes = DbConn.OpenTable(strSelectExpr, "tempUserGroup", dict);
            if (!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRes;
            }
            else
            {
                // dtUserGroup is changed only when rows came back; otherwise the caller's table is
                // left as passed in. When it is set, it points at the shared DataSet table
                // "tempUserGroup", which the next load under that name overwrites.
                if (DbConn.dbDataSet.Tables["tempUserGroup"] != null && DbConn.dbDataSet.Tables["tempUserGroup"].Rows.Count > 0)
                {
                    dtUserGroup = DbConn.dbDataSet.Tables["tempUserGroup"];
                }
            }
             
            return bRes;
        }

        /// <summary>
        /// Same user and group listing as GetUserGroupByProfileID, narrowed to the single
        /// assignment with the given ID and without EMP_NO. The same "tempUserGroup" DataSet table
        /// is reused, and dtUserGroupUnique is only set when rows exist.
        /// </summary>
        public bool GetUserGroupByProfileIDAndID(ref DbConnect DbConn, string sprofileId, bool bWithTrans, ref DataTable dtUserGroupUnique, int ID)
        {
            bool bRes = false;
            string strSelectExpr = string.Empty;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROFILE_ID", sprofileId ?? string.Empty);
            strSelectExpr = @" SELECT UP.USERID,UP.[USER_NAME],GPM.[DESCRIPTION],GUP.GROUP_ID,GUP.ID,UAP.MODULE_ADMIN 
 FROM GROUP_USER_PROFILE GUP,USER_PROFILE UP,GROUP_PROFILE_MASTER GPM,USER_ACCESS_PROFILE UAP 
 WHERE GUP.PROFILE_ID = " + DbConn.ParamSyntax + @"PROFILE_ID AND UP.USERID=GUP.USERID AND GPM.GROUP_ID = GUP.GROUP_ID 
 AND UP.USERID = UAP.USERID AND GUP.ID='" + ID.ToString() + @"'
 GROUP BY UP.USERID,GPM.[DESCRIPTION],UP.[USER_NAME],GUP.GROUP_ID,GUP.ID,UAP.MODULE_ADMIN
 ORDER BY GUP.ID DESC";
            bRes = DbConn.OpenTable(strSelectExpr, bWithTrans, "tempUserGroup", dict);
            if (!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRes;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempUserGroup"] != null && DbConn.dbDataSet.Tables["tempUserGroup"].Rows.Count > 0)
                {
                    dtUserGroupUnique = DbConn.dbDataSet.Tables["tempUserGroup"];
                }
            }
             
            return bRes;
        }

        /// <summary>
        /// Inserts one USER_ACCESS_PROFILE row from param, passing bWithTrans through.
        /// </summary>
        public bool InsertUserAccessProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("USER_ACCESS_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Updates USER_ACCESS_PROFILE using the set-values and condition split described for
        /// UpdateGroupMaster.
        /// </summary>
        public bool UpdateUserAccessProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sStatement = DbConn.PrepareUpdateStatement("USER_ACCESS_PROFILE", param, condition);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes USER_ACCESS_PROFILE rows matching param.
        /// </summary>
        public bool DeleteUserAccessProfile(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareDeleteStatement("USER_ACCESS_PROFILE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads one user's REPORTDTL rows for one report, ordered by FIELDID; the report id is
        /// bound as an int.
        /// </summary>
        public bool GetReportDetailByUserIDAndReportID(ref DbConnect DbConn, string sTblName, string sUserID, int iReporID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "USERID", sUserID);
            dict.Add(DbConn.ParamSyntax + "REPORTID", iReporID);
            string sSelect = " SELECT * FROM REPORTDTL WHERE USERID =" + DbConn.ParamSyntax + "USERID AND REPORTID=" + DbConn.ParamSyntax + "REPORTID ORDER BY FIELDID";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Despite its name, this loads the user's USER_ACCESS_PROFILE rows, not report ids.
        /// </summary>
        public bool GetReportIDByUserId(ref DbConnect DbConn, string sTblName, string sUserID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "USERID", sUserID);
            string sSelect = " SELECT * FROM USER_ACCESS_PROFILE WHERE USERID =" + DbConn.ParamSyntax + "USERID";
            bool bRet = DbConn.OpenTable(sSelect, sTblName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;

        }

        /// <summary>
        /// Loads all CODE rows with ISACTIVE '1' into sTblName.
        /// </summary>
        public bool OpenTableCodeTable(ref DbConnect DbConn, string sTblName)
        {
            string sSelect = "SELECT * FROM CODE WHERE ISACTIVE='1'";
            bool bRet = DbConn.OpenTable(sSelect, sTblName);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        /// <summary>
        /// Loads a user's reports of type 'U' only.
        /// </summary>
        public bool GetMainReport(ref DbConnect DbConn, string sUserId, string sTableName)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "USERID", sUserId);
            string sSelect = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE='U' AND USERID =" + DbConn.ParamSyntax + "USERID";
            bool bRet = DbConn.OpenTable(sSelect, sTableName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Loads the REPORTMAIN row with the given id; the int argument is bound as the REPORTID
        /// value.
        /// </summary>
        public bool GetReportParam(ref DbConnect DbConn, bool bWithTrans, int sReportID, string sTableName)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "REPORTID", sReportID);

            string sSelect = "SELECT * FROM REPORTMAIN WHERE REPORTID=" + DbConn.ParamSyntax + "REPORTID";
            bool bRet = DbConn.OpenTable(sSelect, bWithTrans, sTableName, dict);
            if (!bRet)
                this.ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Outputs the users assigned to a profile under any group other than 'NON'.
        /// </summary>
        public bool GetUserByProfileID(ref DbConnect DbConn, string sProfileID, ref DataTable dt)
        {
            // dt is cleared first, so a null result means no users were found or the query failed.
            dt = null;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(DbConn.ParamSyntax + "PROFILE_ID", sProfileID);
            string sSelect = " SELECT UP.USERID,UP.[USER_NAME] FROM USER_PROFILE UP, GROUP_USER_PROFILE GUP";
            sSelect = sSelect + " WHERE UP.USERID = GUP.USERID AND PROFILE_ID =" + DbConn.ParamSyntax + "PROFILE_ID  AND GROUP_ID<>'NON'";
            bool bRet = DbConn.OpenTable(sSelect, "sTempProfileID", dict);
            if (!bRet)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }

            // Points dt at the shared "sTempProfileID" DataSet table only when it has rows, so the
            // result is overwritten by the next load under that name.
            if (DbConn.dbDataSet.Tables["sTempProfileID"] != null && DbConn.dbDataSet.Tables["sTempProfileID"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["sTempProfileID"];
            }
            return bRet;
        }

        /// <summary>
        /// Fills a drop-down with the twelve periods of one year, each with value and text equal to
        /// the year followed by a two-digit month.
        /// </summary>
        public static void BindOneYearPeriod(int iyear, DropDownList ddlPeriod)
        {
            ddlPeriod.Items.Clear();
            int i;
            for (i = 12, i = 1; i <= 12; i++)
            {
                ListItem li = new ListItem();
                // PadLeft(2, '0') makes month 3 appear as "03", so for a year Y the entries run
                // from Y01 to Y12 and sort correctly as text.
                li.Value = iyear.ToString() + i.ToString().PadLeft(2, '0');
                li.Text = iyear.ToString() + i.ToString().PadLeft(2, '0');
                ddlPeriod.Items.Add(li);
            }
            ddlPeriod.DataBind();
            // The blank entry is inserted after DataBind and at index 0, so the list opens with an
            // empty choice ahead of the periods.
            ddlPeriod.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Loads active modules into the caller's table through the ref overload of OpenTable.
        /// RTRIM removes trailing spaces from MODULE_ID so comparisons against trimmed strings
        /// work.
        /// </summary>
        public bool GetModule(ref DbConnect DbConn, ref DataTable dt)
        {
            string sSQL = "SELECT RTRIM(MODULE_ID)MODULE_ID,ISACTIVE FROM MODULE WHERE ISACTIVE = '1'";
            bool bRes = DbConn.OpenTable(sSQL, ref dt);
            if (!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRes;
            }
            return bRes;
        }


        /// <summary>
        /// Inserts one ROLE row from param, passing bWithTrans through.
        /// </summary>
        public bool InsertRole(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sStatement = DbConn.PrepareInsertStatement("ROLE", param);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans, parameter);
            if (!bRet)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }
        /// <summary>
        /// Builds the ROLE delete with no condition dictionary and executes it without parameters.
        /// </summary>
        public bool DeleteRole(ref DbConnect DbConn, bool bWithTrans)
        {
            string sStatement = DbConn.PrepareDeleteStatement("ROLE", null);
            bool bRet = DbConn.ExecuteNonQuery(sStatement, bWithTrans);
            if (!bRet)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }
        /// <summary>
        /// Updates ROLE rows using the set-values and condition split described for
        /// UpdateGroupMaster.
        /// </summary>
        public bool UpdateRole(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {

            string sStatement = DbConn.PrepareUpdateStatement("ROLE", param, condition);
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bool bRet = DbConn.ExecuteNonQuery(sStatement, true, parameter);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }
    }
}
