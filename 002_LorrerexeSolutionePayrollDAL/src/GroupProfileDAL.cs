using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for the user groups (roles): GROUP_PROFILE_MASTER holds each group, and
    /// GROUP_PROFILE links groups to user profiles (codes of category UPF).
    /// </summary>
    public class GroupProfileDAL
    {
        public const string tablename = "GROUP_PROFILE";
        public GroupProfileDAL() { }

        /// <summary>
        /// The user profiles (codes of category UPF), PROFILE_ID and PROFILE_NAME.
        /// </summary>
        public DataTable LoadProfileIDandProfileName(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT RTRIM(CODE) AS PROFILE_ID, RTRIM([DESC]) AS PROFILE_NAME FROM CODE WHERE CATEGORY = 'UPF' ORDER BY CODE";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The groups linked to the profile, with their descriptions.
        /// </summary>
        public DataTable LoadGroupByProfileID(string ProfileID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT GP.GROUP_ID, GPM.[DESCRIPTION] FROM GROUP_PROFILE GP INNER JOIN GROUP_PROFILE_MASTER GPM ON GPM.GROUP_ID = GP.GROUP_ID " +
                " WHERE GP.PROFILE_ID = @PROFILE_ID ORDER BY GP.GROUP_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILE_ID", ProfileID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Every group, with SELECTED "T" for the groups linked to the profile.
        /// </summary>
        public DataTable LoadRoleMaster(string ProfileID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT GPM.GROUP_ID, GPM.[DESCRIPTION], CASE WHEN EXISTS (SELECT 1 FROM GROUP_PROFILE GP WHERE GP.GROUP_ID = GPM.GROUP_ID " +
                " AND GP.PROFILE_ID = @PROFILE_ID) THEN 'T' ELSE 'F' END AS SELECTED FROM GROUP_PROFILE_MASTER GPM ORDER BY GPM.GROUP_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILE_ID", ProfileID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The groups (roles) of the profile.
        /// </summary>
        public DataTable LoadRole(string ProfileID, DbConnect dbconn)
        {
            return LoadGroupByProfileID(ProfileID, dbconn);
        }

        public DataTable GetUserData(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT UP.*, GUP.GROUP_ID, GUP.PROFILE_ID, UAP.* FROM USER_PROFILE UP LEFT JOIN GROUP_USER_PROFILE GUP ON GUP.USERID = UP.USERID LEFT JOIN USER_ACCESS_PROFILE UAP ON UAP.USERID = UP.USERID AND UAP.PROFILE_ID = GUP.PROFILE_ID WHERE UP.USERID = @USERID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "USERID", UserID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// How many groups carry the group ID.
        /// </summary>
        public int HasCode(string GroupID, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM GROUP_PROFILE_MASTER WHERE GROUP_ID = @GROUP_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "GROUP_ID", GroupID}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// How many groups carry the description.
        /// </summary>
        public int HasDesc(string Description, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM GROUP_PROFILE_MASTER WHERE [DESCRIPTION] = @DESCRIPTION";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DESCRIPTION", Description}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        public int GetByProfileIDAndGroupID(string ProfileID, string GroupID, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM GROUP_PROFILE WHERE PROFILE_ID = @PROFILE_ID AND GROUP_ID = @GROUP_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILE_ID", ProfileID}
                        ,{dbconn.ParamSyntax + "GROUP_ID", GroupID}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        public void InsertGroupMaster(GroupProfileMaster obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO GROUP_PROFILE_MASTER (GROUP_ID, [DESCRIPTION]) VALUES (@GROUP_ID, @DESCRIPTION)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "GROUP_ID", obj.Code}
                        ,{dbconn.ParamSyntax + "DESCRIPTION", obj.Description}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateGroupMaster(GroupProfileMaster obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE GROUP_PROFILE_MASTER SET [DESCRIPTION] = @DESCRIPTION WHERE GROUP_ID = @GROUP_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DESCRIPTION", obj.Description}
                        ,{dbconn.ParamSyntax + "GROUP_ID", obj.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Links the group to the profile.
        /// </summary>
        public void InsertGroupProfile(string GroupID, string ProfileID, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO GROUP_PROFILE (GROUP_ID, PROFILE_ID) VALUES (@GROUP_ID, @PROFILE_ID)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "GROUP_ID", GroupID}
                        ,{dbconn.ParamSyntax + "PROFILE_ID", ProfileID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteByGroupID(string ProfileID, string GroupID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM GROUP_PROFILE WHERE PROFILE_ID = @PROFILE_ID AND GROUP_ID = @GROUP_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILE_ID", ProfileID}
                        ,{dbconn.ParamSyntax + "GROUP_ID", GroupID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeleteGroupProfileByProfile(string ProfileID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM GROUP_PROFILE WHERE PROFILE_ID = @PROFILE_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PROFILE_ID", ProfileID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Removes the group links of the deleted user profile code.
        /// </summary>
        public void Delete(Code obj, DbConnect dbconn)
        {
            DeleteGroupProfileByProfile(obj.CODE, dbconn);
        }
    }
}
