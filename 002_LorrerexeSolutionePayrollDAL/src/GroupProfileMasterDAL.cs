/*
 * Reads and deletes rows of GROUP_PROFILE_MASTER through the caller's DbConnect, turning any
 * non-blank dbconn.ErrMsg after a call into an Exception. Load takes no filter and returns the
 * whole table. The other two methods first swap '@' for the connection's ParamSyntax, then bind
 * GROUP_ID through the param dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GroupProfileMasterDAL
    {
        public const string tablename = "GROUP_PROFILE_MASTER";
        /// <summary>
        /// Built per call by the two filtered methods and cleared in their finally blocks; Load
        /// does not use it.
        /// </summary>
        private Dictionary<string, Object> param;

        public GroupProfileMasterDAL()
        {
        }


        /// <summary>
        /// Method to Load all rows of the group profile master
        /// </summary>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable Load(DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            string sql = @"Select * From GROUP_PROFILE_MASTER";
            try
            {
                // No parameters are passed, so the three-argument FillTable overload is used and
                // every row of the table comes back.
                dbconn.FillTable(sql, dbconn.dbTrans, dttemp);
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
            }
            return dttemp;
        }

        /// <summary >
        /// Method to Delete By group code
        /// </summary >
        /// <param name="GroupId"></param >
        /// <param name="dbconn"></param >
        public void DeleteByGroupID(string GroupId, DbConnect dbconn)
        {
            // Deletes only the master rows with this GROUP_ID. Rows in GROUP_PROFILE_DETAILS and
            // GROUP_User_Profile that share the id are not touched here.
            string sql = @"DELETE FROM GROUP_PROFILE_MASTER
WHERE 
[GROUP_ID]=@GROUP_ID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GROUP_ID", GroupId);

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

        public DataTable LoadByGroupCode(string GroupId, DbConnect dbconn)
        {
            DataTable dttemp = new DataTable();
            string sql = "Select * From GROUP_PROFILE_MASTER where GROUP_ID=@GROUP_ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "GROUP_ID", GroupId);

            try
            {
                // Unlike the other loads, which pass the table itself, this call passes dttemp by
                // ref. The method returns whatever dttemp refers to after the call.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dttemp, param);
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
            return dttemp;
        }
    }
}
