/*
 * Stores user passwords and checks candidate passwords against several rules through a DbConnect.
 * Insert records a password with its change time in USER_PASSWORD, and the reuse query returns the
 * newest of those rows for the caller to compare against. Other methods read the current password
 * from USER_PROFILE or PAYPARA1, test a candidate against the CFG_WORD list, and test it against
 * the user's ID and name through IsPresent. Most queries write their placeholders with "@" and
 * then swap them for dbconn.ParamSyntax, with parameter keys built from the same prefix, so the
 * SQL text and the keys match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using Lorrerex.DbUtil;
using BO = Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PasswordDAL
    {
        /// <summary>
        /// Holds the parameters for the current call; each method that uses it fills it before
        /// running its SQL and sets it back to null in its finally block.
        /// </summary>
        private Dictionary<string, object> param;

        public const string tablename = "USER_PASSWORD";

        #region Constructor
        public PasswordDAL()
        {
        }
        #endregion

        /// <summary>
        /// Adds one history row for password.User; it runs inside dbconn.dbTrans, so it commits or
        /// rolls back with whatever transaction the caller holds.
        /// </summary>
        public void Insert(BO.Password password, DbConnect dbconn)
        {

            string sql = "INSERT INTO USER_PASSWORD (USERID,USER_PW,PW_LAST_CHANGE) VALUES(@UserID,@User_Pw,@Last_Change)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                    {
                     {dbconn.ParamSyntax + "UserID", password.User.UserID},
                     {dbconn.ParamSyntax + "User_Pw", password.Value},
                     {dbconn.ParamSyntax + "Last_Change", password.LastChange}
                    };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                // The connection reports a failed statement through ErrMsg, so a non-blank message
                // is turned into an exception here for the caller.
                if (dbconn.ErrMsg.Trim() != String.Empty)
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
        /// Returns the user's most recent password history rows, newest first, capped at the
        /// profile's reuse cycle.
        /// </summary>
        public DataTable GetRowCountbyReuseCycleandUserIDandPassword(BO.User user, DbConnect dbconn)
        {

            int ReusePasswordCycle = user.Profile.PasswordSetting.ReusePasswordCycle;
            DataTable dt = new DataTable();
            // The cycle count is joined into the text because TOP takes the number directly; with
            // ReusePasswordCycle 5 the query reads "SELECT TOP 5 * ... ORDER BY PW_LAST_CHANGE
            // DESC", so only the five latest changes come back.
            string sql = "SELECT TOP " + ReusePasswordCycle.ToString() + " * FROM USER_PASSWORD WHERE USERID = @UserID ORDER BY PW_LAST_CHANGE DESC ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                    {
                     {dbconn.ParamSyntax + "UserID", user.UserID}                   
                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (dbconn.ErrMsg.Trim() != String.Empty)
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

            return dt;
        }
        /// <summary>
        /// Reads the stored USER_PW from USER_PROFILE; returns the first row's value, or an empty
        /// string when the user has no row.
        /// </summary>
        public string GetUserPassword(BO.User userobj, DbConnect dbconn)
        {
            string password = string.Empty;
            Dictionary<string, object> paramuser = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {

                string sql = "SELECT USER_PW FROM USER_PROFILE WHERE USERID=@USERID";
                sql = sql.Replace("@", dbconn.ParamSyntax);
                paramuser = new Dictionary<string, object>
                {
                     {dbconn.ParamSyntax + "USERID",userobj.UserID}                
                 };
              
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, paramuser);
                if (dt.Rows.Count > 0)
                {
                    return password = dt.Rows[0]["USER_PW"].ToString();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paramuser = null;
            }


            return password;
        }
        
        /// <summary>
        /// Reads MASTEREL from PAYPARA1 for the user's profile code, with the same empty-string
        /// result when no row matches.
        /// </summary>
        public string GetPayparaUserPassword(BO.User userobj, DbConnect dbconn)
        {
            string password = string.Empty;
            Dictionary<string, object> paramuser = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {

                string sql = "SELECT  MASTEREL FROM PAYPARA1  WHERE PROFILECODE=@PROFILECODE";
                sql = sql.Replace("@", dbconn.ParamSyntax);
                paramuser = new Dictionary<string, object>
                {
                     {dbconn.ParamSyntax + "PROFILECODE",userobj.Profile.Code}                
                 };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, paramuser);
                if (dt.Rows.Count > 0)
                {
                    return password = dt.Rows[0]["MASTEREL"].ToString();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paramuser = null;
            }


            return password;
        }


        /// <summary>
        /// Returns true when the candidate contains any CFG_WORD entry, ignoring case; for example
        /// "Summer99" matches a stored word "summer".
        /// </summary>
        public bool CommonWorld(string Password, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string sql = "SELECT * FROM CFG_WORD";

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each word is trimmed before the test, and a row whose WORD trims to an
                        // empty string makes Contains return true for every password.
                        string WORD = dr["WORD"].ToString().Trim();
                        if (Password.ToLower().Contains(WORD.ToLower())) return true;

                    }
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


            return false;
        }


        /// <summary>
        /// Returns true when IsPresent links the new password to the user's ID or name; the
        /// password is lowercased and trimmed, and both profile values are lowercased, before each
        /// test.
        /// </summary>
        public bool CheckUserIDAndName(string NewPassword, string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            try
            {
                string sql = "SELECT USERID,[USER_NAME] FROM USER_PROFILE WHERE USERID = @USERID";
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("USERID", UserID);
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string USERID = dr["USERID"].ToString().Trim();
                        string USERNAME = dr["USER_NAME"].ToString().Trim();
                        if (IsPresent(NewPassword.ToLower().Trim(), USERID.ToLower())) return true;
                        if (IsPresent(NewPassword.ToLower().Trim(), USERNAME.ToLower())) return true;
                    }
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


            return false;
        }


        /// <summary>
        /// Finds the longest common substring of str1 and str2 with a dynamic-programming table,
        /// then returns true if its length equals the length of any space-separated word of str2.
        /// Only lengths are compared, not the text itself.
        /// </summary>
        public bool IsPresent(string str1, string str2)
        {
            // c[i, j] holds the length of the common run ending at str1[i] and str2[j]; a mismatch
            // resets it to 0 and a match extends the diagonal value by one.
            int[,] c = new int[str1.Length, str2.Length];
            int max = 0;
            int startIndex = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < str1.Length; i++)
            {
                for (int j = 0; j < str2.Length; j++)
                {
                    if (str1[i] != str2[j])
                        c[i, j] = 0;
                    else
                    {
                        if ((i == 0) || (j == 0))
                            c[i, j] = 1;
                        else
                            c[i, j] = 1 + c[i - 1, j - 1];
                        // When a run beats the best so far, sb is either extended by one character
                        // (same start as the current best) or rebuilt from the new start, so sb
                        // holds the longest run found. Example: str1 "xjohn", str2 "john lee"
                        // gives sb "john", length 4, which equals the word "john", so the result
                        // is true.
                        if (c[i, j] > max)
                        {
                            max = c[i, j];
                            int currentStartingIndex = i - c[i, j] + 1;
                            if (startIndex == currentStartingIndex)
                            {
                                sb.Append(str1[i]);
                            }
                            else
                            {
                                startIndex = currentStartingIndex;
                                sb.Length = 0;
                                sb.Append(str1.Substring(startIndex, (i + 1) - startIndex));
                            }
                        }
                    }
                }
            }
            // An empty str2 splits into one empty word, so it always yields true; an empty str1
            // leaves sb empty, which matches only an empty word.
            string[] words = str2.Split(' ');
            if (words.Count() > 0)
            {
                for (int j = 0; j < words.Count(); j++)
                {
                    if (sb.Length == words[j].Count()) return true;
                }
            }
            return false;
        }
    }
}
