using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Password rules of the user sign-in (complex passwords) and the employees' payslip passwords (E_PASS).
    /// </summary>
    public class PasswordBAL : BaseBAL, IPasswordBAL
    {
        public PasswordBAL() { }

        public PasswordBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// Checks the new password (User.Password[1]) against the complex-password rules of the user's profile: no common
        /// word (CFG_WORD), no part of the user ID or name, and none of the last ReusePasswordCycle passwords
        /// (USER_PASSWORD, kept encrypted). A failed rule sets Profile.PasswordSetting.ComplexErroMsg; a reused password
        /// leaves it empty, and the caller tells of the reuse cycle.
        /// </summary>
        public bool ValidateComplexPassword(ref AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PasswordDAL passworddal = new PasswordDAL();
            User user = accesstoken.User;
            string newPassword = user.Password[1].Value;
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                user.Profile.PasswordSetting.ComplexErroMsg = string.Empty;
                if (passworddal.CommonWorld(newPassword, zo))
                {
                    user.Profile.PasswordSetting.ComplexErroMsg = "Password must not contain a common word.";
                    return false;
                }
                if (passworddal.CheckUserIDAndName(newPassword, user.UserID, zo))
                {
                    user.Profile.PasswordSetting.ComplexErroMsg = "Password must not contain the user ID or the user name.";
                    return false;
                }
                if (user.Profile.PasswordSetting.ReusePasswordCycle > 0)
                {
                    string encrypted = MiscBAL.EncryptEpayroll(newPassword, true);
                    DataTable dt = passworddal.GetRowCountbyReuseCycleandUserIDandPassword(user, zo);
                    if (dt.AsEnumerable().Any(dr => dr["USER_PW"].ToString().Trim() == encrypted))
                        return false;
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                passworddal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives each listed employee the normal payslip password: day and month of birth followed by the last four
        /// characters of the NRIC (ddMM + 4). An employee without both gets none. Returns 0 when done.
        /// </summary>
        public int GenerateNormalPassword(List<EmpNoAndEmpName> emplist, Period obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedal = new EmployeeDAL();
            bool bIsDbTrans = false;
            int iRet = 0;
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                DataTable dtemp = new DataTable();
                dtemp.Columns.Add("CODE");
                dtemp.Columns.Add("E_PASS");
                foreach (EmpNoAndEmpName emp in emplist)
                    dtemp.Rows.Add(emp.No, "");
                dtemp = employeedal.GetPasswordByDobAndNric(dtemp, string.Empty, zo);
                for (int i = 0; i < emplist.Count; i++)
                    emplist[i].EmpName = dtemp.Rows[i]["E_PASS"].ToString();

                iRet = new EmployeeBAL(zo).UpdateEpassbyCodeList(emplist, obj, accesstoken);
                if (bIsDbTrans) zo.TransCommit();
            }
            catch (Exception err)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw err;
            }
            finally
            {
                employeedal = null;
                if (bIsDbTrans)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Gives each listed employee a random payslip password made to the password settings of the profile: at least
        /// Min_Pw_Char characters (8 when unset), with upper case, lower case, numbers and symbols where the profile asks
        /// for them, and at least MIN_LETTERS letters. Returns 0 when done.
        /// </summary>
        public int GenerateStrongPassword(List<EmpNoAndEmpName> employees, Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsDbTrans = false;
            int iRet = 0;
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                new PayPara1BAL(zo).LoadPasswordSetting(ref profile, accesstoken);
                foreach (EmpNoAndEmpName emp in employees)
                    emp.EmpName = NewStrongPassword(profile.PasswordSetting);

                iRet = new EmployeeBAL(zo).UpdateEpassbyCodeList(employees, new Period() { Value = profile.Period, sCycle = profile.Cycle }, accesstoken);
                if (bIsDbTrans) zo.TransCommit();
            }
            catch (Exception err)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw err;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return iRet;
        }

        /// <summary>
        /// The payslip password (E_PASS) of the employee, as stored.
        /// </summary>
        public String GetOpenFilePasswordByEmpNo(Employee employee, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedal = new EmployeeDAL();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                DataTable dt = employeedal.LoadCodeAndNameAndEPassbyCode("EMP_NO = @EMP_NO", new Dictionary<string, object>() { { zo.ParamSyntax + "EMP_NO", employee.No } }, zo);
                return dt.Rows.Count > 0 ? dt.Rows[0]["E_PASS"].ToString().Trim() : string.Empty;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                employeedal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// The user's stored sign-in password (USER_PROFILE.USER_PW).
        /// </summary>
        public String GetPassword(User userobj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PasswordDAL passworddal = new PasswordDAL();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                return passworddal.GetUserPassword(userobj, zo);
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                passworddal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }

        public DataSet LoadEmpNoNameAndEPass(Query obj, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeedal = new EmployeeDAL();
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                ds.Tables.Add(employeedal.LoadEmpNoNameAndEPass(obj, zo));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                employeedal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }

        private static string NewStrongPassword(PasswordSetting setting)
        {
            const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ", lower = "abcdefghijkmnopqrstuvwxyz", number = "23456789", symbol = "!@#$%&*?";
            int length;
            if (!int.TryParse(setting.MinimumPasswordCharacter, out length) || length < 8) length = 8;
            List<string> required = new List<string>();
            if (setting.HasUpper == "T") required.Add(upper);
            if (setting.HasLower == "T") required.Add(lower);
            if (setting.HasNumber == "T") required.Add(number);
            if (setting.HasSymbol == "T") required.Add(symbol);
            string all = upper + lower + number + (setting.HasSymbol == "T" ? symbol : "");

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                Func<string, char> pick = chars =>
                {
                    byte[] b = new byte[4];
                    rng.GetBytes(b);
                    return chars[(int)(BitConverter.ToUInt32(b, 0) % (uint)chars.Length)];
                };
                List<char> password = required.Select(pick).ToList();
                while (password.Count(char.IsLetter) < setting.MinLetters)
                    password.Add(pick(upper + lower));
                while (password.Count < length)
                    password.Add(pick(all));
                return new string(password.OrderBy(c => pick(all)).ToArray());
            }
        }
    }
}
