/*
 * Collects access rights for a list of users, plus the module list, into one DataSet, and reads
 * single values such as a stored password or the edit-effective-payment flag. A customised-company
 * setting on the access token picks both the flag passed to the rights query and which module
 * query runs. Each method reuses the inherited dbconnect field when it is set; otherwise it opens
 * a connection and closes and clears it in finally.
 */
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class UserAccessBAL : BaseBAL, IUserAccessBAL
    {

        #region Constructors
        public UserAccessBAL()
        {

        }
        public UserAccessBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        #endregion

        /// <summary>
        /// Adds two tables per user, rights then menu, each named with the user ID, followed by one
        /// dtModuleData table; an empty list yields only dtModuleData.
        /// </summary>
        public DataSet LoadUserAccessbyUser(List<User> users, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            UserDAL userDAL = new UserDAL();
            UserAccessDAL rightsDAL = new UserAccessDAL();
            GroupProfileDetailDAL menuDAL = new GroupProfileDetailDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            bool shouldCloseDBConn = false;

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                string userid = string.Empty;

                for (int i = 0; i < users.Count; i++)
                {
                    // Dots become underscores, e.g. user ID 'a.b' gives 'dtUserRight_a_b' and
                    // 'dtMenuRight_a_b'. Two entries that map to the same suffix, such as 'a.b'
                    // and 'a_b' or a repeated user, produce a duplicate table name, and Tables.Add
                    // throws.
                    userid = users[i].UserID.Replace(".", "_");
                    // The customised company gets true as LoadbyUser's flag; any other value,
                    // including null, gets false.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        dt = rightsDAL.LoadbyUser(users[i], true, dbconnect);
                    }
                    else
                    {
                        dt = rightsDAL.LoadbyUser(users[i], false, dbconnect);
                    }
                    dt.TableName = "dtUserRight_" + userid;
                    ds.Tables.Add(dt);/*DS.Tables[] = dtUserRight
                                        */

                    dt = menuDAL.LoadbyUser(users[i], dbconnect);
                    dt.TableName = "dtMenuRight_" + userid;
                    ds.Tables.Add(dt);/*DS.Tables[] = dtMenuRight
                                        */
                }

                // Added once after the loop, so dtModuleData appears exactly once whatever the
                // number of users.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    dt = userDAL.GetModuleLorrevex(dbconnect);
                    dt.TableName = "dtModuleData";
                    ds.Tables.Add(dt);
                    /*DS.Tables[] = dtModuleData
                                        */
                }
                else
                {
                    dt = userDAL.GetModule(dbconnect);
                    dt.TableName = "dtModuleData";
                    ds.Tables.Add(dt);/*DS.Tables[] = dtModuleData
                                        */
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return ds;
        }
        /// <summary>
        /// Both lookups can run. A non-empty UserID fetches by user, then a non-empty profile code
        /// fetches by profile and overwrites that value. With both empty, the result stays the
        /// empty string.
        /// </summary>
        public string GetUserPassword(User obj, AccessToken accesstoken)
        {
            string value = "";

            UserDAL dal = new UserDAL();
            PparadrDAL ppardal = new PparadrDAL();
            bool shouldCloseDBConn = false;

            try
            {
                DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                if (obj.UserID != "")
                {
                    value = dal.GetUserPassword(obj, dbconnect);
                }

                if (obj.Profile.Code != "")
                {
                    value = ppardal.GetUserPasswordByProfileCode(obj, dbconnect);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return value;
        }

        public string GetEditPaymentEffectiveDate(AccessToken accesstoken)
        {
            bool shouldCloseDBConn = false;
            try
            {
                DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }
                UserAccessDAL dal = new UserAccessDAL();
                // Reads the flag for the user on the access token, not for a user passed in.
                DataTable dt = dal.LoadIsEffPayment(accesstoken.User.UserID, dbconnect);
                // Only the first row's EDIT_EFFPAYMENT value is read, and a null table or no rows
                // falls through to string.Empty. The return inside try still runs finally, so a
                // connection opened here is closed either way.
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.Rows[0]["EDIT_EFFPAYMENT"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return string.Empty;
        }
    }
}
