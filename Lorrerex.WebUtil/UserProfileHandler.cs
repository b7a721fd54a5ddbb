using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// A payroll user's password (USER_PROFILE), set from the forgot-password link page
    /// (019 Utility/ChangePasswordPayroll), written from that caller. Stored as the program stores it
    /// (CryptorEngine), kept in the password history (USER_PASSWORD) as the change-password page keeps it.
    /// </summary>
    public class UserProfileHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {
        public UserProfileHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>Whether the change was made, and the message to show.</summary>
        public class Result
        {
            public bool Ok { get; set; }
            public string Message { get; set; } = string.Empty;
        }

        /// <summary>
        /// Sets the user's new password when it meets the password setting the caller passes: at least
        /// minLength characters and minLetters letters, a lower/upper-case letter, digit or symbol where asked,
        /// and none of the user's last reuseCycle passwords; the old password is checked when one is given.
        /// </summary>
        public Result ChangePwdPayroll(string userId, string oldPassword, string newPassword, int minLength, bool hasLower, bool hasUpper,
            bool hasNumber, bool hasSymbol, int reuseCycle, short minLetters, string company)
        {
            if (newPassword.Length < minLength)
                return new Result { Message = "Minimum password length is " + minLength + "." };
            if (newPassword.Count(char.IsLetter) < minLetters)
                return new Result { Message = "Minimum " + minLetters + " letters must contain in password." };
            if (hasLower && !newPassword.Any(char.IsLower))
                return new Result { Message = "At least one lowercase character (a through z)." };
            if (hasUpper && !newPassword.Any(char.IsUpper))
                return new Result { Message = "At least one uppercase character (A through Z)." };
            if (hasNumber && !newPassword.Any(char.IsDigit))
                return new Result { Message = "At least one Base 10 digit (0 through 9)." };
            if (hasSymbol && newPassword.All(char.IsLetterOrDigit))
                return new Result { Message = "At least one Non-alphanumeric character." };

            string stored = CryptorEngine.Encrypt(newPassword, true);
            Dictionary<string, object> param = new Dictionary<string, object> { { "@USERID", userId }, { "@USER_PW", stored }, { "@NOW", DateTime.Now } };
            DbConnect db = new DbConnect();
            if (!db.OpenConnection(new CredentialToken { Company = company }.GetDbToken()))
                throw new Exception(db.ErrMsg);
            try
            {
                DataTable user = new DataTable();
                if (!db.FillTable("SELECT USER_PW FROM USER_PROFILE WHERE USERID = @USERID", false, ref user, param))
                    throw new Exception(db.ErrMsg);
                if (user.Rows.Count == 0)
                    return new Result { Message = "Invalid User." };
                if (!string.IsNullOrEmpty(oldPassword) && user.Rows[0]["USER_PW"].ToString().Trim() != CryptorEngine.Encrypt(oldPassword, true))
                    return new Result { Message = "Old password is not valid." };

                DataTable history = new DataTable();
                if (!db.FillTable("SELECT TOP " + Math.Max(reuseCycle, 1) + " USER_PW FROM USER_PASSWORD WHERE USERID = @USERID ORDER BY PW_LAST_CHANGE DESC", false, ref history, param))
                    throw new Exception(db.ErrMsg);
                if (history.Rows.Cast<DataRow>().Any(r => r["USER_PW"].ToString().Trim() == stored))
                    return new Result { Message = "Same password cannot be reused in ( " + reuseCycle + " ) cycle" };

                if (!db.ExecuteNonQuery("UPDATE USER_PROFILE SET USER_PW = @USER_PW, PW_LAST_CHANGE = @NOW, PW_ERR_COUNT = 0 WHERE USERID = @USERID", false, param)
                    || !db.ExecuteNonQuery("INSERT INTO USER_PASSWORD (USERID, USER_PW, PW_LAST_CHANGE) VALUES (@USERID, @USER_PW, @NOW)", false, param))
                    throw new Exception(db.ErrMsg);
                return new Result { Ok = true, Message = "Password changed successfully." };
            }
            finally
            {
                db.CloseConnection();
            }
        }
    }
}
