/*
 * Maintains GROUP_User_Profile, whose rows tie a user to a group under a profile, together with a
 * hierarchy value, a parent id and an active flag. Writers delete by profile, by user, or by
 * group-and-profile pair. They also insert a full row and update either one user-profile row or
 * every row of a user. Readers return DataTables holding HIERARCHY, PARENT_ID or whole rows for a
 * user. Each method runs its SQL on the caller's dbconn with dbconn.dbTrans and rethrows any
 * non-blank dbconn.ErrMsg as an Exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GroupUserProfileDAL
    {
        public const string tablename = "GROUP_User_Profile";
        /// <summary>
        /// Shared by every method. The write methods clear it in finally, while the three read
        /// methods leave their last dictionary in place.
        /// </summary>
        private Dictionary<string, Object> param;

        public GroupUserProfileDAL()
        {
        }

        /// <summary>
        /// Method to Delete By profile code
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void Delete(Code obj, DbConnect dbconn)
        {
            // Removes every user link of the profile, across all users and groups.
            string sql = @"DELETE FROM GROUP_User_Profile
WHERE
[PROFILE_ID] = @PROFILE_ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            // The profile key is taken from Code.CODE.
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", obj.CODE);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Method to Delete By user id
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dbconn"></param>
        public void DeleteUser(string UserID, DbConnect dbconn)
        {
            // Removes every row of the user, whatever the profile or group.
            string sql = @"DELETE FROM GROUP_User_Profile WHERE USERID =@USERID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "USERID", UserID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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

        public void DeleteUserAndProfile(string UserID, DbConnect dbconn)
        {
            // Runs the same statement as DeleteUser, so it also removes all of the user's rows
            // under any profile.
            string sql = @"DELETE FROM GROUP_User_Profile WHERE USERID =@USERID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "USERID", UserID);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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

        public void Insert(GroupUserProfile obj, DbConnect dbconn)
        {
            // Writes all six columns. IS_ACTIVE is stored as given, and GetParentID later reads
            // only rows whose IS_ACTIVE equals '1'.
            string sql = "INSERT INTO GROUP_User_Profile([GROUP_ID],[PROFILE_ID],[IS_ACTIVE],[USERID],[HIERARCHY],[PARENT_ID]) VALUES (@GROUP_ID,@PROFILE_ID,@IS_ACTIVE,@USERID,@HIERARCHY,@PARENT_ID)";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GROUP_ID", obj.GROUP_ID);
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", obj.PROFILE_ID);
            param.Add(dbconn.ParamSyntax + "IS_ACTIVE", obj.IS_ACTIVE);
            param.Add(dbconn.ParamSyntax + "USERID", obj.USERID);
            // The object's Hierarchy and ParentID feed the HIERARCHY and PARENT_ID columns.
            param.Add(dbconn.ParamSyntax + "HIERARCHY", obj.Hierarchy);
            param.Add(dbconn.ParamSyntax + "PARENT_ID", obj.ParentID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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

        public void Update(GroupUserProfile obj, DbConnect dbconn)
        {
            // Finds the row by USERID and PROFILE_ID and rewrites GROUP_ID, HIERARCHY and
            // PARENT_ID; IS_ACTIVE keeps its stored value. If no row matches, the UPDATE changes
            // nothing.
            string sql = @"UPDATE GROUP_User_Profile SET GROUP_ID=@GROUP_ID,HIERARCHY=@HIERARCHY,PARENT_ID=@PARENT_ID WHERE USERID=@USERID AND PROFILE_ID=@PROFILE_ID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();            
            param.Add(dbconn.ParamSyntax + "GROUP_ID", obj.GROUP_ID);
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", obj.PROFILE_ID);          
            param.Add(dbconn.ParamSyntax + "USERID", obj.USERID);
            param.Add(dbconn.ParamSyntax + "HIERARCHY", obj.Hierarchy);
            param.Add(dbconn.ParamSyntax + "PARENT_ID", obj.ParentID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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

        public void DeleteProfileAndGroup(string Group, string Profile, DbConnect dbconn)
        {
            // Removes the links of every user who belongs to this group under this profile.
            string sql = "DELETE FROM GROUP_User_Profile WHERE GROUP_ID =@GROUP_ID AND PROFILE_ID=@PROFILE_ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GROUP_ID", Group);
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", Profile);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Method to Get Hierarchy User
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dbconn"></param>
        public DataTable GetHierarchy(string UserID, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // Filters on USERID only, so it returns one HIERARCHY value per row of the user. A
            // user with rows under several profiles yields several rows.
            string sql = "SELECT HIERARCHY FROM GROUP_User_Profile WHERE USERID=@USERID";
            try
            {
                param = new Dictionary<string, object>();
                // Here the dictionary is built inside the try block, and this method has no
                // finally block.
                param.Add(dbconn.ParamSyntax + "USERID", UserID);
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dttemp;

        }

        /// <summary>
        /// Method to Update Hieararchy of a user
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Hierarchy"></param>
        /// <param name="ProfileID"></param>
        /// <param name="dbconn"></param>
        public void UpdateHieararchy(string UserID, int Hierarchy, string ProfileID, DbConnect dbconn)
        {
            // Filters on USERID alone, so every row of the user receives the same HIERARCHY and
            // PROFILE_ID. A user with two rows ends up with two rows under one profile.
            string sql = @"UPDATE GROUP_User_Profile SET HIERARCHY=@HIERARCHY,PROFILE_ID=@PROFILE_ID WHERE USERID=@USERID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "USERID", UserID);
            // Hierarchy is passed as an int, unlike the string ids around it.
            param.Add(dbconn.ParamSyntax + "HIERARCHY", Hierarchy);
            param.Add(dbconn.ParamSyntax + "PROFILE_ID", ProfileID);

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Method to Get Parent ID of a user
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ProfileID"></param>
        /// <param name="dbconn"></param>
        public DataTable GetParentID(string UserID,string ProfileID, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // Only rows whose IS_ACTIVE is the text '1' count, so a link inserted with any other
            // value is skipped.
            string sql = "SELECT PARENT_ID FROM GROUP_User_Profile WHERE USERID = @USERID AND IS_ACTIVE ='1' AND PROFILE_ID=@PROFILE_ID";
            try
            {
                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "USERID", UserID);
                param.Add(dbconn.ParamSyntax + "PROFILE_ID", ProfileID);
                // An empty table means the user has no active row under that profile.
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dttemp;

        }

        /// <summary>
        /// Method to get all rows of a user
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ProfileID"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetAll(string UserID, string ProfileID, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            // Returns every column of the user's rows under the profile, whether active or not.
            string sql = "SELECT * FROM GROUP_User_Profile WHERE USERID = @USERID  AND PROFILE_ID=@PROFILE_ID";
            try
            {
                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "USERID", UserID);
                param.Add(dbconn.ParamSyntax + "PROFILE_ID", ProfileID);
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dttemp;

        } 
    }
}
