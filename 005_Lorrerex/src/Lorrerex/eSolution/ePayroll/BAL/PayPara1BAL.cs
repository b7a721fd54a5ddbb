/*
 * Manages payroll profile parameters: creating, updating and deleting a profile's settings row
 * with its day-rate, overtime and shift rows, reading settings and password rules, recalculating
 * MVC values, maintaining OT and RD ceilings and advance-pay codes, and writing audit rows for
 * each change. Most methods share the inherited dbconnect field. When it is null they open a
 * connection, sometimes with a transaction, then close and clear it in finally. When it is already
 * set they reuse it and never commit or close. Audit methods reload stored values through the load
 * methods, so callers must run them before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Keeps no state of its own apart from the dbconnect field inherited from BaseBAL. Every
    /// nested call made by a method here (audits, loads, EmployeeBAL work) sees that same field,
    /// and that is how the pieces share one connection and transaction.
    /// </summary>
    public class PayPara1BAL : BaseBAL, EpayrollServiceLibrary.IPayPara1BAL
    {
        /// <summary>
        /// With no connection passed in, each method opens its own whenever the inherited dbconnect
        /// is still null when it starts, and releases it before returning.
        /// </summary>
        public PayPara1BAL()
        {
        }

        /// <summary>
        /// Constructor with DB connection
        /// </summary>
        /// <param name="dbconnect"></param>
        public PayPara1BAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }

        #region "Method"
        /// <summary>
        /// Creates a new profile and returns a status. It returns 1 when the profile code is taken
        /// and 2 when the description is. Otherwise it seeds any missing day-rate, overtime and
        /// shift rows from the default profile, adds the MVC row under the customisation flag,
        /// inserts the settings row, audits it and returns 0. When this call owns the connection,
        /// all of these writes share one transaction, so a failure in any step also rolls back the
        /// seeded child rows.
        /// </summary>
        public int Insert(Profile profile, AccessToken accesstoken)
        {
            bool exist = false;
            int res = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            PayPara1DAL paypara1DAL = new PayPara1DAL();
            PayparaDayRateDAL paypara2DAL = new PayparaDayRateDAL();
            PayparaOverTimeDAL paypara3DAL = new PayparaOverTimeDAL();
            PayparaShiftDAL paypara4DAL = new PayparaShiftDAL();

            MvcDAL mvcDAL = new MvcDAL();

            // Set to true only when this call created the connection. It gates begin, commit,
            // rollback and the close in finally, so a connection passed in by a caller, and its
            // transaction, are left for that caller to finish.
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                // A connection passed in through the constructor, or set by an outer method of
                // this instance, skips this block entirely. No second transaction is begun, and
                // the writes below join whatever the outer caller opened.
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }
                // The two duplicate checks run before anything is written. Returning 1 or 2 from
                // here therefore leaves the database unchanged, even though an owned transaction
                // has been begun and is never committed.
                exist = paypara1DAL.GetPayparaCountByProfileCode(profile, dbconnect) > 0;

                if (exist)
                {
                    res = 1;
                    return res;
                }

                // The description check is only reached when the code is free. A request that
                // clashes on both code and description always gets 1, never 2.
                exist = paypara1DAL.GetPayparaCountByProfileDesc(profile, dbconnect) > 0;

                if (exist)
                {
                    res = 2;
                    return res;
                }

                // Seeding runs only when the DAL reports no day-rate rows for the object passed
                // in. If rows already exist they are left alone and no defaults are added on top
                // of them.
                exist = paypara2DAL.GetPayparaDRByProfileCode(profile.PayparaDayRate, dbconnect) > 0;

                if (!exist)
                {
                    DataTable dt = new DataTable();
                    // The default profile's rows serve as the template. A null or empty result
                    // means nothing is copied, and the new profile is created without day-rate
                    // rows.
                    dt = paypara2DAL.LoadPayparaDayRateByDefaultProfileCode(dbconnect);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The single PayparaDayRate object is overwritten and inserted once
                            // per template row, so after the loop it holds the last row's values.
                            // Only the code, daily hours and day description come from the
                            // template. Example: three default rows produce three inserts under
                            // the new code.
                            profile.PayparaDayRate.Profile.Code = profile.Code;
                            profile.PayparaDayRate.dailyhour = dt.Rows[i]["DAILY_HOUR"].ToString();
                            profile.PayparaDayRate.daydesc = dt.Rows[i]["DAY_DESC"].ToString();
                            paypara2DAL.Insert(profile.PayparaDayRate, dbconnect);
                        }
                    }
                }

                // Overtime follows the same rule as day rates: rows are copied only when the DAL
                // count for profile.PayparaOverTime is zero.
                exist = paypara3DAL.GetPayparaOTByProfileCode(profile.PayparaOverTime, dbconnect) > 0;

                if (!exist)
                {
                    DataTable dt = new DataTable();
                    dt = paypara3DAL.LoadPayparaOverTimeByDefaultProfileCode(dbconnect);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Every overtime column is copied as text from the template row,
                            // including the statutory flags and the SDF limits. The shared
                            // PayparaOverTime object is reused for each insert, just as with day
                            // rates.
                            profile.PayparaOverTime.Profile.Code = profile.Code;
                            profile.PayparaOverTime.ottype = dt.Rows[i]["OTTYPE"].ToString();
                            profile.PayparaOverTime.otname = dt.Rows[i]["OT_DESC"].ToString();
                            profile.PayparaOverTime.otrate = dt.Rows[i]["OT_RATE"].ToString();
                            profile.PayparaOverTime.otcurrency = dt.Rows[i]["IS_OT_CURR"].ToString();
                            profile.PayparaOverTime.otstatus = dt.Rows[i]["OT_STATUS"].ToString();
                            profile.PayparaOverTime.fund = dt.Rows[i]["IS_FUND"].ToString();
                            profile.PayparaOverTime.voluntary = dt.Rows[i]["IS_VOLUNTARY"].ToString();
                            profile.PayparaOverTime.socso = dt.Rows[i]["IS_SOCSO"].ToString();
                            profile.PayparaOverTime.npl = dt.Rows[i]["IS_NPL"].ToString();
                            profile.PayparaOverTime.tax = dt.Rows[i]["IS_TAX"].ToString();
                            profile.PayparaOverTime.sal = dt.Rows[i]["IS_SAL"].ToString();
                            profile.PayparaOverTime.grp = dt.Rows[i]["IS_GRP"].ToString();
                            profile.PayparaOverTime.shiftaveragemonth = dt.Rows[i]["SHF_AVG_MTH"].ToString();
                            profile.PayparaOverTime.otordaddwage = dt.Rows[i]["OT_ORD_ADD_WAGE"].ToString();
                            profile.PayparaOverTime.proratehiredterminate = dt.Rows[i]["IS_PRORATE_HIRE_TERMINATE"].ToString();
                            profile.PayparaOverTime.sdfpercent = dt.Rows[i]["SDF_PERCENT"].ToString();
                            profile.PayparaOverTime.sdfmax = dt.Rows[i]["SDF_MAX"].ToString();
                            profile.PayparaOverTime.sdfmin = dt.Rows[i]["SDF_MIN"].ToString();

                            paypara3DAL.Insert(profile.PayparaOverTime, dbconnect);
                        }
                    }
                }
                // Shift rows use the same pattern: count for the object passed in, and if there
                // are none, clone each default-profile shift row under the new code with its rate,
                // flags and five other columns.
                exist = paypara4DAL.GetPayparaShiftByProfileCode(profile.PayparaShift, dbconnect) > 0;

                if (!exist)
                {
                    DataTable dt = new DataTable();
                    dt = paypara4DAL.LoadPayparaShiftByDefaultProfileCode(dbconnect);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            profile.PayparaShift.Profile.Code = profile.Code;
                            profile.PayparaShift.shiftstatus = dt.Rows[i]["SHIFT_STATUS"].ToString();
                            profile.PayparaShift.shiftname = dt.Rows[i]["SHIFT_DESC"].ToString();
                            profile.PayparaShift.rate = dt.Rows[i]["RATE"].ToString();
                            profile.PayparaShift.fund = dt.Rows[i]["IS_FUND"].ToString();
                            profile.PayparaShift.voluntary = dt.Rows[i]["IS_VOLUNTARY"].ToString();
                            profile.PayparaShift.socso = dt.Rows[i]["IS_SOCSO"].ToString();
                            profile.PayparaShift.ot = dt.Rows[i]["IS_OT"].ToString();
                            profile.PayparaShift.npl = dt.Rows[i]["IS_NPL"].ToString();
                            profile.PayparaShift.tax = dt.Rows[i]["IS_TAX"].ToString();
                            profile.PayparaShift.grp = dt.Rows[i]["IS_GRP"].ToString();
                            profile.PayparaShift.other1 = dt.Rows[i]["OTH1"].ToString();
                            profile.PayparaShift.other2 = dt.Rows[i]["OTH2"].ToString();
                            profile.PayparaShift.other3 = dt.Rows[i]["OTH3"].ToString();
                            profile.PayparaShift.other4 = dt.Rows[i]["OTH4"].ToString();
                            profile.PayparaShift.other5 = dt.Rows[i]["OTH5"].ToString();
                            paypara4DAL.Insert(profile.PayparaShift, dbconnect);
                        }
                    }
                }

                // The TORMENEX MVC row is created only for that customisation, and only if the
                // profile does not already have one.
                if (profile.Esetup0.PayrollCustomTORMENEX == "1")
                {
                    exist = mvcDAL.GetTormenexMvcCountByProfileCode(profile, dbconnect) > 0;

                    if (!exist)
                    {
                        mvcDAL.Insert(profile, dbconnect);
                    }
                }

                // Written after all child rows and the MVC row. Inside an owned transaction, a
                // failure here undoes them together. The token's Customize_Company is passed
                // through to the DAL.
                paypara1DAL.Insert(profile.SystemSetting, dbconnect, accesstoken.Customize_Company);

                // Runs on this same connection because dbconnect is now set. In insert state it
                // compares against a blank SystemSetting and logs every listed field whose value
                // differs from that blank object, each with an empty old value.
                UpdateAudit(profile.SystemSetting, "insert", accesstoken);

                // Commits only when this call began the transaction. With a connection passed in,
                // committing is left to the caller.
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolling back undoes the seeded child rows, the MVC row and the settings row
                // together. The exception is then rethrown to the caller.
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                paypara2DAL = null;
                paypara3DAL = null;
                paypara4DAL = null;
                mvcDAL = null;
                // Closing and clearing the field lets the next call on this instance open a fresh
                // connection. A connection passed in by a caller stays open.
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

            return res;
        }

        /// <summary>
        /// Saves changes to an existing profile's settings. When CheckDuplicate is set, it returns
        /// 1 if the description is already used. Otherwise it audits, updates the settings row,
        /// relabels the MSOACCNO statutory code for Singapore according to the scheme, and returns
        /// 0. No transaction is begun here, so when this method owns the connection each statement
        /// is not wrapped in one.
        /// </summary>
        public int Update(Profile profile, AccessToken accesstoken)
        {
            bool exist = false;
            int res = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            StatutoryCodeDAL objStatutary = new StatutoryCodeDAL();
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                // With CheckDuplicate false the description is not queried at all, so an unchanged
                // description cannot trip the duplicate check.
                if (profile.CheckDuplicate)
                {
                    exist = paypara1DAL.GetPayparaCountByProfileDesc(profile, dbconnect) > 0;

                    if (exist)
                    {
                        res = 1;
                        return res;
                    }
                }

                // The audit must run before the update. It reloads the stored settings through
                // LoadbyProfileCode as the old values; after the update those would already equal
                // the new ones and no change rows would be written.
                UpdateAudit(profile.SystemSetting, "update", accesstoken);
                paypara1DAL.Update(profile.SystemSetting, dbconnect, accesstoken.Customize_Company);
                // The statutory entry is identified by its code and the country name, and only its
                // description is rewritten.
                StatutoryCode objStat = new StatutoryCode();
                objStat.Code = "MSOACCNO";
                objStat.Country.Name = "SINGAPORE";

                // Example: mosscheme "3" stores the first label, while "1", "2" or an empty scheme
                // all store the second.
                if (profile.SystemSetting.mosscheme == "3")
                    objStat.Description = "PMBS A/C#";
                else
                    objStat.Description = "MSO A/C#";

                objStatutary.UpdateCodeDesc(objStat, dbconnect);

            }
            catch (Exception ex)
            {
                res = 2;
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return res;
        }

        /// <summary>
        /// Removes the profile, its day-rate, overtime, shift and prorate-allowance rows, and the
        /// TORMENEX MVC row when that customisation is on. All of this runs in one owned transaction
        /// with the delete audit.
        /// </summary>
        public int Delete(Profile profile, AccessToken accesstoken)
        {
            int res = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            PayparaDayRateDAL paypara2DAL = new PayparaDayRateDAL();
            PayparaOverTimeDAL paypara3DAL = new PayparaOverTimeDAL();
            PayparaShiftDAL paypara4DAL = new PayparaShiftDAL();
            ProrateAllowanceDAL prodal = new ProrateAllowanceDAL();

            MvcDAL mvcDAL = new MvcDAL();

            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                // The profile row goes first, then its day-rate, overtime and shift rows by
                // profile code, then the prorate allowance rows for profile.Allowance. Every DAL
                // call gets the same connection.
                paypara1DAL.Delete(profile, dbconnect);
                paypara2DAL.DeleteByProfileCode(profile.PayparaDayRate, dbconnect);
                paypara3DAL.DeleteByProfileCode(profile.PayparaOverTime, dbconnect);
                paypara4DAL.DeleteByProfileCode(profile.PayparaShift, dbconnect);
                prodal.Delete(profile.Allowance, dbconnect);

                // The customised MVC rows are removed only when the Esetup0 customisation flag is
                // "1". This matches the condition under which Insert creates them.
                if (profile.Esetup0.PayrollCustomTORMENEX == "1")
                    mvcDAL.DeleteByProfileCode(profile, dbconnect);

                // The delete audit needs only the profile code and the settings' period and cycle,
                // so it can run after the rows are gone. Because dbconnect is set, it joins this
                // transaction.
                DeleteAudit(profile, accesstoken);

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                paypara2DAL = null;
                paypara3DAL = null;
                paypara4DAL = null;
                prodal = null;

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return res;
        }

        /// <summary>
        /// Returns every profile as a code-and-name pair, ordered by code descending. An empty
        /// table gives an empty list, never null.
        /// </summary>
        public List<Profile> LoadProfile(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataView dv;
            List<Profile> ProfileList = new List<Profile>();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);

                }
                // The DAL table's DefaultView is used so the sort can be applied without another
                // query.
                dv = paypara1DAL.LoadProfile(dbconnect).DefaultView;
                // The sort happens in memory on the view, whatever order the query returned.
                // Example: codes B, A, C come back as C, B, A.
                dv.Sort = "PROFILECODE DESC";

                for (int i = 0; i < dv.Count; i++)
                {
                    ProfileList.Add(new Profile());
                    // Columns are read by position, so the DAL query must keep the profile code
                    // first and the description second.
                    ProfileList[ProfileList.Count - 1].Code = dv[i][0].ToString();
                    ProfileList[ProfileList.Count - 1].Name = dv[i][1].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return ProfileList;
        }

        /// <summary>
        /// Wraps the DAL's profile-code table as the only table of a new DataSet, opening a
        /// connection of its own when none is set.
        /// </summary>
        public DataSet LoadProfileCode(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataSet ds = new DataSet();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);

                }
                ds.Tables.Add(paypara1DAL.LoadProfileCode(dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Fills the password settings and description of the profile passed by ref, looked up by
        /// its code. When no row is found the profile is left exactly as it was. UpdateAudit uses
        /// this method to build the old values for its comparison.
        /// </summary>
        public void LoadPasswordSetting(ref Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataTable dt;
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            int i = 0;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                // The lookup key is the Code already set on the profile. Callers such as
                // UpdateAudit pass a fresh Profile carrying only that code.
                dt = paypara1DAL.LoadPasswordSettingbyCode(profile, dbconnect);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Text values are trimmed, so a stored "1 " is read as "1" and compares equal
                    // to a new "1".
                    profile.Name = dt.Rows[0]["PROFILEDESC"].ToString().Trim();
                    profile.PasswordSetting.HasNumber = dt.Rows[0]["Has_Numbers"].ToString().Trim();
                    profile.PasswordSetting.HasLower = dt.Rows[0]["Has_LowerCase"].ToString().Trim();
                    profile.PasswordSetting.HasSymbol = dt.Rows[0]["Has_Symbols"].ToString().Trim();
                    profile.PasswordSetting.HasUpper = dt.Rows[0]["Has_UpperCase"].ToString().Trim();
                    profile.PasswordSetting.IsComplex = dt.Rows[0]["Is_Complex_Pwd"].ToString().Trim();
                    // Each count falls back to 0 when the cell is empty or not an integer: "5"
                    // gives 5, while "" or "abc" gives 0. The same i is reused for every parse;
                    // each TryParse overwrites it before it is read.
                    if (int.TryParse(dt.Rows[0]["Error_Lock_Count"].ToString(), out i))
                    {
                        profile.PasswordSetting.LoginErrorCount = i;
                    }
                    else
                    {
                        profile.PasswordSetting.LoginErrorCount = 0;
                    }
                    if (int.TryParse(dt.Rows[0]["Reuse_Pw_Cycle"].ToString(), out i))
                    {
                        profile.PasswordSetting.ReusePasswordCycle = i;
                    }
                    else
                    {
                        profile.PasswordSetting.ReusePasswordCycle = 0;
                    }

                    if (int.TryParse(dt.Rows[0]["EXPIRED_DAYS"].ToString(), out i))
                    {
                        profile.PasswordSetting.PasswordExpiredCount = i;
                    }
                    else
                    {
                        profile.PasswordSetting.PasswordExpiredCount = 0;
                    }

                    // Unlike the counts around it, the minimum character setting is kept as
                    // trimmed text without parsing.
                    profile.PasswordSetting.MinimumPasswordCharacter = dt.Rows[0]["Min_Pw_Char"].ToString().Trim();

                    if (int.TryParse(dt.Rows[0]["MIN_LETTERS"].ToString(), out i))
                    {
                        profile.PasswordSetting.MinLetters = i;
                    }
                    else
                    {
                        profile.PasswordSetting.MinLetters = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Builds a SystemSetting from the first stored row for the profile's code. It turns text
        /// flags into booleans, empty numbers into zero and several amounts into two-decimal text.
        /// Country-specific columns depend on profile.SystemSetting.Query.Country, so callers must
        /// set it first. Messages 3 to 5 and some company fields depend on the access token
        /// instead. Throws when no row exists.
        /// </summary>
        public SystemSetting LoadbyProfileCode(Profile profile, AccessToken accesstoken)
        {
            decimal tryParseDecimal = 0;

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataTable dt = new DataTable();
            SystemSetting sysett = new SystemSetting(profile);

            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                // The DAL result must be non-null here, since the row count is read without a null
                // check.
                dt = paypara1DAL.LoadByProfileCode(profile, dbconnect);

                // Only the first row is used; any further rows for the same code are ignored.
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];

                    sysett.Profile.Code = row["PROFILECODE"].ToString().Trim();
                    sysett.Profile.Name = row["PROFILEDESC"].ToString().Trim();
                    sysett.dateformat = row["G_DATEFORMAT"].ToString().Trim();
                    sysett.probationperiod = row["PROBATION_PRD"].ToString().Trim();
                    sysett.linkleave = row["LINK_LEAVE"].ToString().Trim();
                    sysett.linkclaim = row["LINK_CLAIM"].ToString().Trim();
                    sysett.message1 = row["PAY_MESSAGE1"].ToString().Trim();
                    sysett.message2 = row["PAY_MESSAGE2"].ToString().Trim();

                    // Messages 3 to 5 are read only for Indonesia combined with one specific
                    // Customize_Company value. For every other token these fields are left
                    // untouched.
                    if (accesstoken.Country == "INDONESIA" && accesstoken.Customize_Company == "PPS")
                    {
                        sysett.message3 = row["PAY_MESSAGE3"].ToString().Trim();
                        sysett.message4 = row["PAY_MESSAGE4"].ToString().Trim();
                        sysett.message5 = row["PAY_MESSAGE5"].ToString().Trim();
                    }

                    // These codes are copied as trimmed text with no conversion, so an empty cell
                    // gives an empty string.
                    sysett.enchashmentcode = row["ANNUALCODE"].ToString().Trim();
                    sysett.roundingformula = row["CODE7"].ToString().Trim();
                    sysett.cpfmaxformula = row["IS_MALAYSIA_PAYROLL"].ToString().Trim();
                    sysett.nspcode = row["CP38_CODE"].ToString().Trim();

                    sysett.CODE20 = row["CODE20"].ToString().Trim();
                    sysett.Code16 = row["CODE16"].ToString().Trim();

                    // RETIRE_AGE and DEFAULT_BFACTOR are parsed as decimal, with 0 for empty or
                    // non-numeric text. Example: "55" gives 55 and "" gives 0.
                    if (decimal.TryParse(row["RETIRE_AGE"].ToString(), out tryParseDecimal))
                    {
                        sysett.retiredage = tryParseDecimal;
                    }
                    else
                    {
                        sysett.retiredage = 0;
                    }
                    if (decimal.TryParse(row["DEFAULT_BFACTOR"].ToString(), out tryParseDecimal))
                    {
                        sysett.bonusfactor = tryParseDecimal;
                    }
                    else
                    {
                        sysett.bonusfactor = 0;
                    }
                    sysett.localcurrency.Value = row["LOCAL_CURR_CODE"].ToString().Trim();
                    // These boolean columns accept either "T" or "1" as true after trimming.
                    // Anything else, including "F", "0", an empty cell or DBNull, reads as false.
                    if (row["ENABLE_CFUND"].ToString().Trim() == "T" || row["ENABLE_CFUND"].ToString().Trim() == "1")
                    {
                        sysett.paysubcomfund = true;
                    }
                    else
                    {
                        sysett.paysubcomfund = false;
                    }
                    if (row["AUTO_CONFIRMATION"].ToString().Trim() == "T" || row["AUTO_CONFIRMATION"].ToString().Trim() == "1")
                    {
                        sysett.confirmatonduenotice = true;
                    }
                    else
                    {
                        sysett.confirmatonduenotice = false;
                    }
                    if (row["DEDUCT_MID_CPF"].ToString().Trim() == "T" || row["DEDUCT_MID_CPF"].ToString().Trim() == "1")
                    {
                        sysett.midmonthpaysubecttocpf = true;
                    }
                    else
                    {
                        sysett.midmonthpaysubecttocpf = false;
                    }
                    // CODE10 stays a string. "T" and "1" are both normalised to "T", and any other
                    // value is copied as it is, so "0" stays "0" and an empty cell stays empty.
                    if (row["CODE10"].ToString().Trim().Trim() == "T" || row["CODE10"].ToString().Trim().Trim() == "1")
                    {
                        sysett.enchashresignstaff = "T";
                    }
                    else
                    {
                        sysett.enchashresignstaff = row["CODE10"].ToString().Trim().Trim();
                    }
                    if (row["CODE4"].ToString().Trim() == "T" || row["CODE4"].ToString().Trim() == "1")
                    {
                        sysett.autodetectfwllevyifnplabsent = true;
                    }
                    else
                    {
                        sysett.autodetectfwllevyifnplabsent = false;
                    }
                    if (row["ADDFUND"].ToString().Trim() == "T" || row["ADDFUND"].ToString().Trim() == "1")
                    {
                        sysett.additionalcom = true;
                    }
                    else
                    {
                        sysett.additionalcom = false;
                    }
                    // This flag is inverted relative to the others. ISINCPREFIXS "1" sets
                    // midmonthcpffactor to false, and every other value, including "T" and empty,
                    // sets it to true.
                    if (row["ISINCPREFIXS"].ToString().Trim() == "1")
                    {
                        sysett.midmonthcpffactor = false;
                    }
                    else
                    {
                        sysett.midmonthcpffactor = true;
                    }
                    if (row["IS_HIRE_TRMT_PRORATE"].ToString().Trim() == "T" || row["IS_HIRE_TRMT_PRORATE"].ToString().Trim() == "1")
                    {
                        sysett.proratenewhired = true;
                    }
                    else
                    {
                        sysett.proratenewhired = false;
                    }
                    if (row["ENABLE_SC_INJECT"].ToString().Trim() == "T" || row["ENABLE_SC_INJECT"].ToString().Trim() == "1")
                    {
                        sysett.enablescriptinject = true;
                    }
                    else
                    {
                        sysett.enablescriptinject = false;
                    }
                    // The proration formula goes into the Value of the formula object, while the
                    // flat-day method is kept as plain text.
                    sysett.formula.Value = row["HIRE_TERMINATE_PRORATE"].ToString().Trim();
                    sysett.method = row["HIRE_TRMT_FLATDAY"].ToString().Trim();

                    sysett.mosscheme = row["OEA_IRA"].ToString().Trim();
                    sysett.mvcscheme = row["MVC"].ToString().Trim();
                    if (row["NVCCAP"].ToString().Trim() == string.Empty)
                        row["NVCCAP"] = "0";

                    if (row["DEF_MVCP"].ToString().Trim() == string.Empty)
                        row["DEF_MVCP"] = "0";

                    if (row["MSOMAX"].ToString().Trim() == string.Empty)
                        row["MSOMAX"] = "0";

                    if (row["MSOADDMAX"].ToString().Trim() == string.Empty)
                        row["MSOADDMAX"] = "0";
                    // Amounts are stored as text with two decimals and the current culture's group
                    // separators; with comma grouping, 1500 becomes "1,500.00". UpdateAudit strips
                    // those commas from the old values before comparing.
                    sysett.mvcmax = string.Format("{0:n2}", Convert.ToDouble(row["NVCCAP"].ToString().Trim()));
                    sysett.mvc = row["NVCROUND"].ToString().Trim();
                    sysett.defmvc = string.Format("{0:n2}", Convert.ToDouble(row["DEF_MVCP"].ToString().Trim()));
                    sysett.mvcmethod = row["CODE9"].ToString().Trim();
                    sysett.msomax = string.Format("{0:n2}", Convert.ToDouble(row["MSOMAX"].ToString().Trim()));
                    sysett.msoaddmax = string.Format("{0:n2}", Convert.ToDouble(row["MSOADDMAX"].ToString().Trim()));

                    if (decimal.TryParse(row["HIRED_AGE"].ToString(), out tryParseDecimal))
                    {
                        sysett.hiredage = tryParseDecimal;
                    }
                    else
                    {
                        sysett.hiredage = 0;
                    }
                    sysett.CODE8 = row["CODE8"].ToString().Trim();

                    // AUTO_BAOT and the two EMS columns are read here only for Singapore. Malaysia
                    // reads AUTO_BAOT again below, and other countries leave these fields unset.
                    if (profile.SystemSetting.Query.Country == "SINGAPORE")
                    {
                        sysett.AutoBoat = row["AUTO_BAOT"].ToString().Trim();
                        sysett.EmsRequiresApproval = row["EMS_REQUIRED_APPROVAL"].ToString().Trim();
                        sysett.EmsApprovalEmailAlert = row["EMS_APPROVAL_EMAIL"].ToString().Trim();
                    }

                    // An empty RETENTION_YEAR becomes 0. Any other value must convert to an int,
                    // or Convert throws.
                    sysett.RetentionYear = row["RETENTION_YEAR"].ToString() == string.Empty ? 0 : Convert.ToInt32(row["RETENTION_YEAR"]);

                    // Indonesia-only block. The mid-month JST flag follows the same "T" or "1"
                    // rule as the flags above.
                    if (profile.SystemSetting.Query.Country == "INDONESIA")
                    {
                        if (row["DEDUCT_MID_JST"].ToString().Trim() == "T" || row["DEDUCT_MID_JST"].ToString().Trim() == "1")
                        {
                            sysett.MidMonthPaySubjectToJST = true;
                        }
                        else
                        {
                            sysett.MidMonthPaySubjectToJST = false;
                        }
                        double pamount = 0;
                        // double.TryParse sets pamount to 0 on failure. An unparsable JAMSOS_ER is
                        // therefore stored as 0 rather than keeping the JAMSOS_EE value that
                        // pamount held.
                        double.TryParse(row["JAMSOS_EE"].ToString(), out pamount);
                        sysett.Jamsos_EE = pamount;

                        double.TryParse(row["JAMSOS_ER"].ToString(), out pamount);
                        sysett.Jamsos_ER = pamount;

                        double.TryParse(row["JAMSOS_IT"].ToString(), out pamount);
                        sysett.Jamsos_IT = pamount;

                        // Each CUST_ column is upper-cased and trimmed, and an empty cell gives an
                        // empty string. Example: " y" becomes "Y".
                        sysett.CUST_INCO_JST = !string.IsNullOrEmpty(row["CUST_INCO_JST"].ToString()) ? row["CUST_INCO_JST"].ToString().ToUpper().Trim() : "";
                        sysett.CUST_JOB_TITLE = !string.IsNullOrEmpty(row["CUST_JOB_TITLE"].ToString()) ? row["CUST_JOB_TITLE"].ToString().ToUpper().Trim() : "";
                        sysett.CUST_JKK_JHT_JKM = !string.IsNullOrEmpty(row["CUST_JKK_JHT_JKM"].ToString()) ? row["CUST_JKK_JHT_JKM"].ToString().ToUpper().Trim() : "";
                        sysett.CUST_NO_JAMSOSEE = !string.IsNullOrEmpty(row["CUST_NO_JAMSOSEE"].ToString()) ? row["CUST_NO_JAMSOSEE"].ToString().ToUpper().Trim() : "";
                        sysett.CUST_TAX_ADJ = !string.IsNullOrEmpty(row["CUST_TAX_ADJ"].ToString()) ? row["CUST_TAX_ADJ"].ToString().ToUpper().Trim() : "";
                        sysett.CUST_PRORATE_TAX = !string.IsNullOrEmpty(row["CUST_PRORATE_TAX"].ToString()) ? row["CUST_PRORATE_TAX"].ToString().ToUpper().Trim() : "";
                        sysett.TaxRefund = row["TAX_REFUND"].ToString();
                        sysett.IncoByMonthlyTYD = row["INCO_BY_MONTHLY_YTD"].ToString();
                    }

                    // Malaysia-only columns. NO_MTH_SALARY and USER_DEFINE_DAY become 0 when
                    // empty, and USER_DEFINE_DAY is converted to a short to match its property.
                    if (profile.SystemSetting.Query.Country == "MALAYSIA")
                    {
                        sysett.DeductMidSocso = row["DEDUCT_MID_SOCSO"].ToString().Trim();
                        sysett.DeductMidEis = row["DEDUCT_MID_EIS"].ToString().Trim();
                        sysett.EpfNoRound = row["EPF_NO_ROUND"].ToString().Trim();
                        sysett.IsCompEofVol = row["IS_COMP_EOFVOL"].ToString().Trim();
                        sysett.AutoBoat = row["AUTO_BAOT"].ToString().Trim();
                        sysett.VolRoundMethod = row["VOL_ROUND_METHOD"].ToString().Trim();
                        sysett.AnnualSalaryMonth = row["NO_MTH_SALARY"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(row["NO_MTH_SALARY"]);
                        sysett.AutoAdjustment = row["AUDIT"].ToString().Trim();
                        sysett.UserDefineDay = row["USER_DEFINE_DAY"].ToString().Trim() == string.Empty ? (short)0 : Convert.ToInt16(row["USER_DEFINE_DAY"]);
                        sysett.IS_FORMULA_RATE_HOUR_NPL = row["IS_FORMULA_RATE_HOUR_NPL"].ToString().Trim();
                    }

                    // Read for every country, as trimmed text.
                    sysett.MidMonthSubjectToSDF = row["CODE19"].ToString().Trim();

                    // Three integer fields are read only for one specific Customize_Company value.
                    // Each defaults to 0 when empty and otherwise must convert to an int.
                    if (accesstoken.Customize_Company == "CHEERS")
                    {
                        sysett.PublicHodiay = row["PUBLIC_HOLIDAY"].ToString() != string.Empty ? Convert.ToInt32(row["PUBLIC_HOLIDAY"]) : 0;
                        sysett.DiscountCapping = row["DIS_CAPP"].ToString() != string.Empty ? Convert.ToInt32(row["DIS_CAPP"]) : 0;
                        sysett.DiscountReimbustment = row["DIS_REIMBUST"].ToString() != string.Empty ? Convert.ToInt32(row["DIS_REIMBUST"]) : 0;
                    }
                    // The column is optional in the result. When the query does not return it, the
                    // flag is not set here. When it is present, only "T" counts as true, not "1".
                    if (row.Table.Columns.Contains("AUTOLOCKPERIOD"))
                        sysett.AutoLockPeriod = row["AUTOLOCKPERIOD"].ToString().Trim() == "T" ? true : false;
                }
                else
                {
                    // A missing profile is an error rather than an empty object. Callers such as
                    // UpdateAudit in update state therefore fail when the code has no stored row.
                    throw new Exception("Global Setup not found.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return sysett;
        }

        /// <summary>
        /// Recalculates each employee's MVC accumulation using the profile's MVC parameters. The
        /// employee source depends on the TORMENEX customisation. Nothing is recalculated when no
        /// parameter row exists. Returns 0 on success.
        /// </summary>
        public int ReCalculateMVC(Profile profile, AccessToken accesstoken)
        {
            int res = 0;
            DataRow dr = null;
            DataTable dt = new DataTable();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            MvcDAL mvcDAL = new MvcDAL();
            EmployeeProgressionDAL empprgDal = new EmployeeProgressionDAL();
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                // IsEncrypt is copied from the token whether the connection is borrowed or new, so
                // every call below uses the caller's encryption setting.
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                }
                // EmployeeBAL receives this connection object in its constructor, so each
                // recalculation below is handed the same connection this method is using.
                EmployeeBAL empBAL = new EmployeeBAL(dbconnect);

                // With the Esetup0 customisation flag set to "1", employees come from the
                // customised MVC query; otherwise they come from the global one. Either table must
                // supply EMP_NO, PAY_EFFECTIVE_DATE and CAREERID.
                if (profile.Esetup0.PayrollCustomTORMENEX == "1")
                {
                    dt = mvcDAL.LoadEmployeeTORMENEXMvc(profile, dbconnect);
                }
                else
                {
                    dt = mvcDAL.LoadEmployeeGlobalMVC(profile, dbconnect);
                }

                DataTable dtValue = paypara1DAL.LoadMVCParamByCountryAndCompany(profile, dbconnect);


                string mvc = "";
                string mvcmethod = "";
                double nvcMax = 0;
                string smvcround = "";
                double defmvc = 0;
                // Parameters come from the first row only. Empty NVCCAP and DEF_MVCP read as 0,
                // and the method and rounding codes stay trimmed text. With no parameter row, no
                // employee is touched and the method still returns 0.
                if (dtValue != null && dtValue.Rows.Count > 0)
                {
                    mvc = dtValue.Rows[0]["MVC"].ToString().Trim();
                    mvcmethod = dtValue.Rows[0]["CODE9"].ToString().Trim();
                    nvcMax = string.IsNullOrEmpty(dtValue.Rows[0]["NVCCAP"].ToString().Trim()) ? 0 : Convert.ToDouble(dtValue.Rows[0]["NVCCAP"]);
                    smvcround = dtValue.Rows[0]["NVCROUND"].ToString().Trim();
                    defmvc = string.IsNullOrEmpty(dtValue.Rows[0]["DEF_MVCP"].ToString().Trim()) ? 0 : Convert.ToDouble(dtValue.Rows[0]["DEF_MVCP"]);

                    if (dt != null && dt.Rows.Count > 0)
                    {


                        for (int x = 0; x < dt.Rows.Count; x++)
                        {
                            if (dt.Rows[x]["NVCACCUM"].ToString() != "")
                            {
                                if (Convert.ToDouble(dt.Rows[x]["NVCACCUM"]) <= 0)
                                    dt.Rows[x]["NVCACCUM"] = nvcMax;
                            }
                            string empno = dt.Rows[x]["EMP_NO"].ToString().Trim();
                            // An empty effective date is passed on as the default DateTime value
                            // instead of failing the conversion. CAREERID, by contrast, must
                            // convert to an int.
                            DateTime effda = dt.Rows[x]["PAY_EFFECTIVE_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(dt.Rows[x]["PAY_EFFECTIVE_DATE"]);
                            int autoid = Convert.ToInt32(dt.Rows[x]["CAREERID"]);

                            // Each employee is recalculated separately with the same parameters,
                            // and the row's CAREERID is passed as autoid. A failure part-way
                            // rethrows, and no transaction is begun by this method.
                            empBAL.ReCalculateMvcAccumulate(empno, effda, smvcround, mvcmethod, mvc, nvcMax, defmvc, accesstoken, autoid);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                mvcDAL = null;
                empprgDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

            return res;
        }

        /// <summary>
        /// Sets MVC values per employee category. For each entry in lstmvc it selects the loaded
        /// employees whose CATEGORY matches, computes accumulation and MVC amounts from their
        /// salaries and the entry's nvcmax, rounds them according to smvcround, and writes each
        /// result with UpdateMvcValueGlobal. Entries with nvcmax of zero or less change nothing. No
        /// transaction is begun here.
        /// </summary>
        public int ReCalculateKFCMVC(List<Mvc> lstmvc, Profile profile, AccessToken accesstoken)
        {
            int res = 0;
            DataRow dr = null;
            DataTable dt = new DataTable();
            DataTable dtAdhoc = new DataTable();
            DataRow[] DR1 = null;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            MvcDAL mvcDAL = new MvcDAL();
            EmployeeProgressionDAL empprgDal = new EmployeeProgressionDAL();

            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                // The employee table is loaded once for the profile and then filtered in memory
                // per category, instead of querying once per entry.
                dt = mvcDAL.LoadEmployeeKFCMVC(profile, dbconnect);

                string strmvcmethod = string.Empty;
                string strsmvcround = string.Empty;
                double dblnvcpercent = 0.0;
                double dblnvcmax = 0.0;
                string strsalarytype = string.Empty;

                for (int i = 0; i < lstmvc.Count; i++)
                {
                    // The category is quote-escaped for DataTable filter syntax, so A'B becomes
                    // A''B. A null category is treated as empty and matches rows whose CATEGORY is
                    // an empty string.
                    DR1 = dt.Select("CATEGORY= '" + (lstmvc[i].category ?? string.Empty).Replace("'", "''") + "'");

                    strmvcmethod = lstmvc[i].mvcmethod;
                    strsmvcround = lstmvc[i].smvcround;
                    dblnvcpercent = lstmvc[i].nvcpercent;
                    dblnvcmax = lstmvc[i].nvcmax;

                    if (DR1.Length > 0)
                    {
                        for (int x = 0; x < DR1.Length; x++)
                        {
                            Mvc obj = new Mvc();
                            obj.mvcmethod = strmvcmethod;
                            obj.smvcround = strsmvcround;
                            obj.newmvcamount = dblnvcmax;
                            // profile.EmpPros is one object reused for every row. Its AutoID and
                            // Mvc are overwritten before each update, so nothing carries over from
                            // the previous employee that gets written.
                            profile.EmpPros.AutoID = 0;
                            dr = DR1[x];
                            // The amount checked here comes from the category entry, not the row.
                            // An entry with nvcmax 0 therefore skips all of its employees.
                            if (obj.newmvcamount > 0)
                            {
                                profile.EmpPros.AutoID = int.Parse(dr["CAREERID"].ToString());
                                obj.newsalary = Convert.ToDouble(dr["NEW_SALARY"].ToString());
                                obj.oldsalary = Convert.ToDouble(dr["OLD_SALARY"].ToString());
                                obj.nvcpercent = obj.newmvcamount;
                                obj.nvcmax = obj.newmvcamount;
                                // Both the percent and the cap take the entry's nvcmax, and
                                // accumulation is that percent of the new salary. Example: nvcmax
                                // 5 and NEW_SALARY 2000 give nvcaccum 2000 × 5 / 100 = 100.
                                obj.nvcaccum = obj.newsalary * (obj.nvcmax / 100);
                                // AIPERCENT and ANNUALINC are optional. Empty cells leave
                                // annualIncPer and annualAmt as the new Mvc object had them.
                                if (!string.IsNullOrEmpty(dr["AIPERCENT"].ToString()))
                                    obj.annualIncPer = Convert.ToDouble(dr["AIPERCENT"].ToString());
                                string strAnnualInc = dr["ANNUALINC"].ToString();
                                if (!string.IsNullOrEmpty(strAnnualInc))
                                    obj.annualAmt = Convert.ToDouble(strAnnualInc);

                                // Method "M" bases the MVC amount on the new salary and any other
                                // value on the old one. Example: 5 percent with NEW_SALARY 2000
                                // and OLD_SALARY 1800 gives 100 for "M" and 90 otherwise.
                                if (obj.mvcmethod == "M")
                                {
                                    obj.nvc = obj.newsalary * (obj.nvcpercent / 100);
                                }
                                else
                                {
                                    obj.nvc = obj.oldsalary * (obj.nvcpercent / 100);
                                }
                                // Rounding codes map to the argument passed to
                                // CalculationBAL.RoundNumber: "1" passes 1, "3" passes 2, "4"
                                // passes 3 and "5" passes 5. Any other code, including "2" or
                                // empty, leaves every value unrounded. All six values in a row use
                                // the same argument.
                                if (obj.smvcround == "1")
                                {
                                    obj.nvcpercent = CalculationBAL.RoundNumber(obj.nvcpercent, 1);
                                    obj.nvcmax = CalculationBAL.RoundNumber(obj.nvcmax, 1);
                                    obj.nvcaccum = CalculationBAL.RoundNumber(obj.nvcaccum, 1);
                                    obj.nvc = CalculationBAL.RoundNumber(obj.nvc, 1);

                                    obj.annualIncPer = CalculationBAL.RoundNumber(obj.annualIncPer, 1);
                                    obj.annualAmt = CalculationBAL.RoundNumber(obj.annualAmt, 1);
                                }
                                if (obj.smvcround == "3")
                                {
                                    obj.nvcpercent = CalculationBAL.RoundNumber(obj.nvcpercent, 2);
                                    obj.nvcmax = CalculationBAL.RoundNumber(obj.nvcmax, 2);
                                    obj.nvcaccum = CalculationBAL.RoundNumber(obj.nvcaccum, 2);
                                    obj.nvc = CalculationBAL.RoundNumber(obj.nvc, 2);

                                    obj.annualIncPer = CalculationBAL.RoundNumber(obj.annualIncPer, 2);
                                    obj.annualAmt = CalculationBAL.RoundNumber(obj.annualAmt, 2);
                                }
                                if (obj.smvcround == "4")
                                {
                                    obj.nvcpercent = CalculationBAL.RoundNumber(obj.nvcpercent, 3);
                                    obj.nvcmax = CalculationBAL.RoundNumber(obj.nvcmax, 3);
                                    obj.nvcaccum = CalculationBAL.RoundNumber(obj.nvcaccum, 3);
                                    obj.nvc = CalculationBAL.RoundNumber(obj.nvc, 3);
                                    obj.annualIncPer = CalculationBAL.RoundNumber(obj.annualIncPer, 3);
                                    obj.annualAmt = CalculationBAL.RoundNumber(obj.annualAmt, 3);
                                }
                                if (obj.smvcround == "5")
                                {
                                    obj.nvcpercent = CalculationBAL.RoundNumber(obj.nvcpercent, 5);
                                    obj.nvcmax = CalculationBAL.RoundNumber(obj.nvcmax, 5);
                                    obj.nvcaccum = CalculationBAL.RoundNumber(obj.nvcaccum, 5);
                                    obj.nvc = CalculationBAL.RoundNumber(obj.nvc, 5);
                                    obj.annualIncPer = CalculationBAL.RoundNumber(obj.annualIncPer, 5);
                                    obj.annualAmt = CalculationBAL.RoundNumber(obj.annualAmt, 5);
                                }
                                profile.EmpPros.Mvc = obj;

                                // Each qualifying employee gets its own update call, carrying the
                                // row's CAREERID as AutoID and the freshly built Mvc.
                                empprgDal.UpdateMvcValueGlobal(profile.EmpPros, dbconnect);
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                mvcDAL = null;
                empprgDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the profile's prorate allowance table as the only table of a new DataSet.
        /// </summary>
        public DataSet LoadProrateAllowance(Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL prate = new PayPara1DAL();
            DataSet dt = new DataSet();
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);

                }
                // The country filter comes from the access token, not from the profile.
                string country = accesstoken.Country;
                dt.Tables.Add(prate.LoadProrateAllowance(profile, country, dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                prate = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return dt;
        }

        /// <summary>
        /// Lets the DAL fill systemSetting by ref and returns its result directly. The return
        /// inside try still runs finally, so an owned connection is closed after the value is
        /// produced.
        /// </summary>
        public bool LoadGDateFormatbyYear(ref SystemSetting systemSetting, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            PayPara1DAL paypar = new PayPara1DAL();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    // This method opens through the base class helper OpenDB instead of calling
                    // OpenConnection directly, and releases the connection through CloseDB.
                    OpenDB(dbtoken);
                }

                return paypar.LoadGDateFormatbyYear(ref systemSetting, dbconnect);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    if (this.dbconnect != null)
                        this.CloseDB();
                    this.dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Replaces all MVC rows of a profile. It updates the profile's cross-month setting,
        /// deletes every MVC row for crossmonth.Profile, then inserts each entry of mvcs followed
        /// by each entry of mvcs2. In an owned transaction, a failure anywhere also rolls back the
        /// delete and the cross-month update. Returns 0 on success.
        /// </summary>
        public int SaveMVC(CrossMonth crossmonth, List<MvcNew> mvcs, List<MvcNew> mvcs2, AccessToken accesstoken)
        {
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            int res = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            MvcDAL mvcDAL = new MvcDAL();
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                // The cross-month flag is saved in the same transaction as the rows, so the flag
                // and the row set change together.
                paypara1DAL.UpdateIs_XMonth(crossmonth, dbconnect);
                // Because this is delete-then-insert, the two lists together must hold the
                // complete set. Any row left out of both is gone after commit, and two empty lists
                // leave the profile with no MVC rows.
                mvcDAL.DeleteByProfileCode(crossmonth.Profile,dbconnect);

                for (int i = 0; i < mvcs.Count; i++)
                {
                    mvcDAL.Insert(mvcs[i], dbconnect);
                }

                // All mvcs rows are written before any mvcs2 row, and both go through the same
                // Insert call.
                for (int i = 0; i < mvcs2.Count; i++)
                {
                    mvcDAL.Insert(mvcs2[i], dbconnect);
                }

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                res =1;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return res;
        }

        /// <summary>
        /// Saves a profile's password settings and returns 0 on success. No transaction is begun
        /// here.
        /// </summary>
        public int UpdatePayparaFromPasswordSetting(Profile profile, AccessToken accesstoken)
        {
            int res = 0;
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                // UpdateAudit runs on this connection and calls LoadPasswordSetting, which reads
                // the current stored row. Swapping these two lines would make every old value
                // equal to the new one, and nothing would be logged.
                UpdateAudit(profile, accesstoken);
                paypara1DAL.UpdatePayparaFromPasswordSetting(profile, dbconnect);
            }
            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

            return res;
        }

        /// <summary>
        /// Passes the bank export object to the DAL's export-date update, on a connection of its
        /// own when none is set. Returns 0 on success.
        /// </summary>
        public int UpdateBankExport(BankExport bankExport, AccessToken accesstoken)
        {
            int res = 0;
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                paypara1DAL.UpdateExportDate(bankExport, dbconnect);
            }
            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

            return res;
        }

        /// <summary>
        /// Writes one audit row for each password setting that differs between the profile passed
        /// in and the values stored for the same code. Old values are read through
        /// LoadPasswordSetting on the same connection, so this must be called before the new values
        /// are saved.
        /// </summary>
        public void UpdateAudit(Profile obj, AccessToken accesstoken)
        {
            // Each name is a Property.SubProperty path, matched case-insensitively: the first
            // segment against Profile's properties and the second against that property's type.
            // "PasswordSetting.HasUpper" therefore reads obj.PasswordSetting.HasUpper.
            List<string> lst = new List<string>();
            lst.Add("PasswordSetting.LoginErrorCount");
            lst.Add("PasswordSetting.MinimumPasswordCharacter");
            lst.Add("PasswordSetting.ReusePasswordCycle");

            lst.Add("PasswordSetting.IsComplex");
            lst.Add("PasswordSetting.HasUpper");
            lst.Add("PasswordSetting.HasLower");
            lst.Add("PasswordSetting.HasNumber");
            lst.Add("PasswordSetting.HasSymbol");
            lst.Add("PasswordSetting.PasswordExpiredCount");
            lst.Add("PasswordSetting.MinLetters");

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                // A borrowed connection gets the token's encryption setting too, so the nested
                // LoadPasswordSetting call reads with the same setting.
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                Audit aud = new Audit();
                AuditDAL auddal = new AuditDAL();

                // The old snapshot is a fresh Profile carrying only the code. If no stored row
                // exists it keeps its defaults, and every new value that differs from those
                // defaults is logged as a change.
                Profile oldObj = new Profile();
                oldObj.Code = obj.Code;
                LoadPasswordSetting(ref oldObj, accesstoken);
                if (obj != null)
                {
                    Type type = obj.GetType();
                    PropertyInfo[] pros = type.GetProperties();
                    object newv = null;
                    object oldv = null;
                    // For each listed name, the inner loop visits every property of obj.
                    // Non-matching properties leave both values null, which become "" and compare
                    // equal, so they produce no audit row.
                    for (int i = 0; i < lst.Count; i++)
                    {
                        for (int x = 0; x < pros.Length; x++)
                        {
                            newv = null;
                            oldv = null;

                            if (lst[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                // Only the property whose name equals the first segment is
                                // expanded. For the password list that is PasswordSetting, and its
                                // sub-properties are then searched for the second segment.
                                if (lst[i].ToString().Trim().ToUpper().Split('.')[0] == pros[x].Name.Trim().ToUpper())
                                {
                                    if (pros[x].GetType().IsClass)
                                    {
                                        Type type1 = pros[x].PropertyType;
                                        PropertyInfo[] pros1 = type1.GetProperties();
                                        for (int y = 0; y < pros1.Length; y++)
                                        {
                                            if (lst[i].ToString().Trim().ToUpper().Split('.')[1] == pros1[y].Name.Trim().ToUpper())
                                            {
                                                newv = pros1[y].GetValue(pros[x].GetValue(obj, null), null);
                                                Type type2 = oldObj.GetType();
                                                PropertyInfo[] pro2 = type2.GetProperties();
                                                // The old value is read at the same property
                                                // positions x and y found on the new object. This
                                                // relies on reflection returning the same property
                                                // order for both Profile instances.
                                                Type type3 = pro2[x].PropertyType;
                                                PropertyInfo[] pro3 = type3.GetProperties();
                                                oldv = pro3[y].GetValue(pro2[x].GetValue(oldObj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newv = pros[x].GetValue(obj, null);
                                        Type type1 = oldObj.GetType();
                                        PropertyInfo[] pros1 = type1.GetProperties();

                                        oldv = pros1[x].GetValue(oldObj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lst[i].ToString().Trim().ToUpper() == pros[x].Name.Trim().ToUpper())
                                {
                                    newv = pros[x].GetValue(obj, null);
                                    oldv = oldObj.GetType().GetProperties()[x].GetValue(oldObj, null);
                                }
                            }

                            // Nulls become empty strings, so an unset value on either side
                            // compares as "" and the formatting below never calls ToString on
                            // null.
                            if (newv == null) newv = "";

                            if (oldv == null) oldv = "";

                            // Comparison is by text. An int 5 and a stored 5 therefore match,
                            // while "Y" and "y" do not.
                            if (newv.ToString().CompareTo(oldv.ToString()) != 0)
                            {
                                aud = new Audit();
                                

                                // Dates are logged as day/month/year, and the default DateTime
                                // value is logged as empty.
                                if (pros[x].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newv != null)
                                    {
                                        if (Convert.ToDateTime(newv) != new DateTime())
                                            newv = Convert.ToDateTime(newv).ToString("dd/MM/yyyy");
                                        else
                                            newv = "";
                                    }

                                    if (oldv != null)
                                    {
                                        if (Convert.ToDateTime(oldv) != new DateTime())
                                            oldv = Convert.ToDateTime(oldv).ToString("dd/MM/yyyy");
                                        else
                                            oldv = "";
                                    }
                                }

                                // Both sides are trimmed before storing, so padding differences do
                                // not appear in the audit values.
                                aud.NewValue = newv.ToString().Trim();
                                aud.OldValue = oldv.ToString().Trim();
                                aud.Operation = "UPDATE";
                                aud.Description = "PASSWORD SETTING";
                                aud.TranStamp = DateTime.Now;
                                aud.User.UserID = accesstoken.User.UserID;
                                // Period and cycle for the audit row come from the profile's
                                // Allowance object, so it must be populated even though no
                                // allowance field is audited.
                                aud.Period.Value = obj.Allowance.Period.Value;
                                aud.Cycle.Code = obj.Allowance.Cycle.Code;
                                aud.TableName = "PAYPARA1".ToUpper();
                                aud.Otherdesciption = "";
                                // Field names keep only the part after the dot. Example:
                                // "PasswordSetting.MinLetters" is logged as MINLETTERS.
                                if (lst[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper().Split('.')[1];
                                }
                                else
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper();
                                }
                                auddal.Insert(aud, dbconnect);
                            }
                        }
                    }
                }

                // Each changed field was inserted as its own audit row. An owned transaction
                // commits them all at once, and a caller's transaction commits them with the
                // caller's own update.
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Returns the DAL value as text. The return inside try still passes through finally, so an
        /// owned connection is closed after the value is read.
        /// </summary>
        public string GetBANK_EXPORT_DATE(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataTable dt = new DataTable();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                return paypara1DAL.GetBANK_EXPORT_DATE(dbconnect).ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Wraps the DAL's global message table as the only table of a new DataSet.
        /// </summary>
        public DataSet GetGlobalMessage(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataSet ds = new DataSet();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                ds.Tables.Add(paypara1DAL.GetGlobalMessage(dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns one table of MVC codes, amounts and profile descriptions for the MvcNew filter,
        /// read through the MVC DAL rather than the profile DAL.
        /// </summary>
        public DataSet LoadMVCByProfileCode(MvcNew mvcNew, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            MvcDAL mvcDAL = new MvcDAL();
            DataSet ds = new DataSet();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                ds.Tables.Add(mvcDAL.LoadCodeandAmountandProfileDesc(mvcNew, dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                mvcDAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns two tables from the MVC DAL for the profile.
        /// </summary>
        public DataSet LoadIsMVCandMVCAmount(Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            MvcDAL mvcDAL = new MvcDAL();
            DataSet ds = new DataSet();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                // The order of adding fixes the table positions: the IS-MVC result is Tables[0]
                // and the amount result is Tables[1]. Callers that index by position depend on
                // this order.
                ds.Tables.Add(mvcDAL.LoadIsMvc(profile, dbconnect));
                ds.Tables.Add(mvcDAL.LoadMvcAmount(profile, dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                mvcDAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Copies default and MVC-related settings from the first stored row for the profile into
        /// the profile passed by ref. With no row, the profile is left unchanged.
        /// </summary>
        public void GetCustomizeSettingByProfileCode(ref Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataTable dt = new DataTable();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                dt = paypara1DAL.LoadAllProfileByProfileCode(profile, dbconnect);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    // IS_XMONTH is false for an empty cell without calling Convert.ToBoolean. A
                    // non-empty cell must hold a value Convert.ToBoolean accepts, or the
                    // conversion throws.
                    profile.IsXMonth = !string.IsNullOrEmpty(row["IS_XMONTH"].ToString()) && Convert.ToBoolean(row["IS_XMONTH"]);
                    profile.DefaultTenure = row["DEFAULT_TENURE"].ToString().Trim();
                    profile.DefaultCompany = row["DEFAULT_COMPANY"].ToString().Trim();
                    profile.DefaultSemiMonth = row["DEFAULT_SEMI_MONTH"].ToString().Trim();
                    profile.ShiftWorker = row["SHIFT_WORKER"].ToString().Trim();
                    profile.DefaultPayType = row["DEFAULT_PAYTYPE"].ToString().Trim();
                    profile.SystemSetting.mvcmethod = row["CODE9"].ToString().Trim();
                    profile.SystemSetting.mvc = row["NVCROUND"].ToString().Trim();
                    // Empty numeric cells give 0, and a non-empty cell must convert to decimal or
                    // Convert throws. PROBATION_PRD is copied untrimmed, unlike the text fields
                    // above.
                    profile.SystemSetting.bonusfactor = row["DEFAULT_BFACTOR"].ToString() != string.Empty ? Convert.ToDecimal(row["DEFAULT_BFACTOR"]) : 0;
                    profile.SystemSetting.retiredage = row["RETIRE_AGE"].ToString() != string.Empty ? Convert.ToDecimal(row["RETIRE_AGE"]) : 0;
                    profile.SystemSetting.probationperiod = row["PROBATION_PRD"].ToString();
                    profile.SystemSetting.hiredage = row["HIRED_AGE"].ToString() != string.Empty ? Convert.ToDecimal(row["HIRED_AGE"]) : 0;
                    // JAMSOS values are read only when Esetup0.LoginCountry is Indonesia. This
                    // differs from LoadbyProfileCode, which decides by Query.Country.
                    if (profile.Esetup0.LoginCountry == "INDONESIA")
                    {
                        profile.SystemSetting.Jamsos_EE = row["JAMSOS_EE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(row["JAMSOS_EE"]);
                        profile.SystemSetting.Jamsos_ER = row["JAMSOS_ER"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(row["JAMSOS_ER"]);
                        profile.SystemSetting.Jamsos_IT = row["JAMSOS_IT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(row["JAMSOS_IT"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Copies the twelve extra allowance codes, their twelve descriptions and the exclusion
        /// codes for positions 3 to 12 from the first stored row into the profile passed by ref.
        /// With no row, nothing changes.
        /// </summary>
        public void GetCustomizeAllowanceByProfileCodeAndYear(ref Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataTable dt = new DataTable();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                dt = paypara1DAL.LoadCustomizeAllowanceByProfileAndYear(profile, dbconnect);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    // Positions 1 and 2 go into the named holiday and leave-encashment properties,
                    // and positions 3 to 12 into the numbered ones. Every value is trimmed.
                    profile.ExtraCodeAllowHoliday = row["EXTRA_CODE1"].ToString().Trim();
                    profile.ExtraCodeAnnualLeaveEnchashment = row["EXTRA_CODE2"].ToString().Trim();
                    profile.ExtarCode3 = row["EXTRA_CODE3"].ToString().Trim();
                    profile.ExtarCode4 = row["EXTRA_CODE4"].ToString().Trim();
                    profile.ExtarCode5 = row["EXTRA_CODE5"].ToString().Trim();
                    profile.ExtarCode6 = row["EXTRA_CODE6"].ToString().Trim();
                    profile.ExtarCode7 = row["EXTRA_CODE7"].ToString().Trim();
                    profile.ExtarCode8 = row["EXTRA_CODE8"].ToString().Trim();
                    profile.ExtarCode9 = row["EXTRA_CODE9"].ToString().Trim();
                    profile.ExtarCode10 = row["EXTRA_CODE10"].ToString().Trim();
                    profile.ExtarCode11 = row["EXTRA_CODE11"].ToString().Trim();
                    profile.ExtarCode12 = row["EXTRA_CODE12"].ToString().Trim();
                    profile.DescHoliday = row["DESCHE"].ToString().Trim();
                    profile.DescAnnual = row["DESCALE"].ToString().Trim();
                    profile.Desc3 = row["DESC3"].ToString().Trim();
                    profile.Desc4 = row["DESC4"].ToString().Trim();
                    profile.Desc5 = row["DESC5"].ToString().Trim();
                    profile.Desc6 = row["DESC6"].ToString().Trim();
                    profile.Desc7 = row["DESC7"].ToString().Trim();
                    profile.Desc8 = row["DESC8"].ToString().Trim();
                    profile.Desc9 = row["DESC9"].ToString().Trim();
                    profile.Desc10 = row["DESC10"].ToString().Trim();
                    profile.Desc11 = row["DESC11"].ToString().Trim();
                    profile.Desc12 = row["DESC12"].ToString().Trim();

                    profile.ExcludeAllow3 = row["EXCLUDE_ALCODE3"].ToString().Trim();
                    profile.ExcludeAllow4 = row["EXCLUDE_ALCODE4"].ToString().Trim();
                    profile.ExcludeAllow5 = row["EXCLUDE_ALCODE5"].ToString().Trim();
                    profile.ExcludeAllow6 = row["EXCLUDE_ALCODE6"].ToString().Trim();
                    profile.ExcludeAllow7 = row["EXCLUDE_ALCODE7"].ToString().Trim();
                    profile.ExcludeAllow8 = row["EXCLUDE_ALCODE8"].ToString().Trim();
                    profile.ExcludeAllow9 = row["EXCLUDE_ALCODE9"].ToString().Trim();
                    profile.ExcludeAllow10 = row["EXCLUDE_ALCODE10"].ToString().Trim();
                    profile.ExcludeAllow11 = row["EXCLUDE_ALCODE11"].ToString().Trim();
                    profile.ExcludeAllow12 = row["EXCLUDE_ALCODE12"].ToString().Trim();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 9086
        public int Update_CustomizeDefaultSetting(Profile profile, AccessToken accesstoken)
        {
            // Passes the profile's default settings to the DAL with no audit and no transaction.
            // Returns 0 on success and rethrows any failure.
            int res = 0;
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                paypara1DAL.Update_CustomizeDefaultSetting(profile, dbconnect);
            }
            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

            return res;
        }

        //Task Id 9086
        public int Update_CustomizeAllowanceSetting(Profile profile, AccessToken accesstoken)
        {
            // Passes the profile's allowance settings to the DAL with no audit and no transaction.
            // Returns 0 on success and rethrows any failure.
            int res = 0;
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                paypara1DAL.Update_CustomizeAllowanceSetting(profile, dbconnect);
            }
            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return res;
        }

        //Task Id 10500
        public void DeleteOTCeiling(OTCeiling obj, AccessToken accesstoken)
        {
            // Deletes one OT ceiling and logs the deletion. When this method owns the connection,
            // the audit and the delete share one transaction, so a failed delete also rolls back
            // the audit row.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            OTCeilingDAL ceiDal = new OTCeilingDAL();
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }
                // The audit records only the code, period and cycle of the object passed in, so it
                // needs no read of the stored row.
                DeleteAudit(obj, accesstoken);
                ceiDal.Delete(obj, dbconnect);

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                ceiDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public void SaveOTCeiling(OTCeiling obj, AccessToken accesstoken)
        {
            // Inserts or updates an OT ceiling depending on ID: a positive ID updates, and zero or
            // a negative ID inserts.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            OTCeilingDAL ceiDal = new OTCeilingDAL();
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                if (obj.BCheckDuplicate)
                {
                    // With BCheckDuplicate set, an existing code throws "Duplicate Code." before
                    // anything is written, and an owned transaction is rolled back.
                    if (ceiDal.LoadByCode(obj, dbconnect) > 0)
                    {
                        throw new Exception("Duplicate Code.");
                    }
                }

                // On update the audit runs first, so it can reload the stored row by ID as the old
                // values. On insert it runs afterwards, because it compares against a blank object
                // and reads nothing.
                if (obj.ID > 0)
                {
                    UpdateAudit(obj, "update", accesstoken);
                    ceiDal.Update(obj, dbconnect);
                }
                else
                {
                    ceiDal.Insert(obj, dbconnect);
                    UpdateAudit(obj, "insert", accesstoken);
                }

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                ceiDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public List<OTCeiling> LoadAllOTCeiling(OTCeiling obj, AccessToken accesstoken)
        {
            // Reads OT ceilings into a list. A positive ID loads only that record and keeps the
            // raw basis codes. Otherwise every record is loaded and each basis code is turned into
            // a display label. Every item's DecimalPlace is the rounding setting of the DEFAULT
            // profile.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            OTCeilingDAL ceiDal = new OTCeilingDAL();

            //Task Id 10029
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            List<OTCeiling> ceilist = new List<OTCeiling>();

            IDataReader read = null;
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            //Task Id 10029
            bool isLoadByID = true;

            //Task Id 10029
            string IsFormula = obj.IsFormulaUse;
            // The caller's formula flag and the load mode are captured before the loop, because
            // obj is reassigned to a new OTCeiling for every row. Reading obj inside the loop
            // would see the row object, not the caller's.
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                if (obj.ID > 0)
                {
                    read = ceiDal.LoadOTCeilingByID(dbconnect, obj);
                }
                else
                {
                    isLoadByID = false;
                    read = ceiDal.LoadOTCeiling(dbconnect);
                }
                
                //Task Id 10029
                int round = 2;
                // The decimal places default to 2 and are replaced by CODE5 of the DEFAULT profile
                // when that is present and non-empty. Example: CODE5 "3" gives "3" on every
                // returned item.
                DataTable dtround = paypara1DAL.GetRoundingByProfileCode("DEFAULT", dbconnect);
                if (dtround != null && dtround.Rows.Count > 0)
                {
                    if (dtround.Rows[0]["CODE5"].ToString().Trim() != string.Empty)
                        round = Convert.ToInt32(dtround.Rows[0]["CODE5"]);    
                }

                // Each row becomes a new OTCeiling. A column holding DBNull leaves that property
                // at the value the new object starts with.
                while (read.Read())
                {
                    obj = new OTCeiling();
                    if (read["CODE"] != DBNull.Value)
                    {
                        obj.CODE = read["CODE"].ToString().Trim();
                    }
                    if (read["OT_CEILING_BASIC"] != DBNull.Value)
                    {
                        obj.OT_CEILING_BASIC = read["OT_CEILING_BASIC"].ToString().Trim();
                        // Labels are applied only when all records are loaded. "0" gives NONE,
                        // "1", "2" and "3" give the three named bases, and any other code also
                        // falls back to NONE. A single-record load keeps the raw code, and
                        // UpdateAudit compares that against the new code.
                        if (!isLoadByID)
                        {
                            if (obj.OT_CEILING_BASIC.Trim() == "0")
                            {
                                obj.OT_CEILING_BASIC = "NONE";
                            }
                            else if (obj.OT_CEILING_BASIC.Trim() == "1")
                            {
                                obj.OT_CEILING_BASIC = "BASIC & ALLW SUBJ OT";
                            }
                            else if (obj.OT_CEILING_BASIC.Trim() == "2")
                            {
                                obj.OT_CEILING_BASIC = "BASIC & EXCLUDE ALLOW SUBJ OT";
                            }
                            else if (obj.OT_CEILING_BASIC.Trim() == "3")
                            {
                                obj.OT_CEILING_BASIC = "FIX RATE";
                            }
                            else
                            {
                                obj.OT_CEILING_BASIC = "NONE";
                            }
                        }
                    }

                    //Task Id 10029
                    if (IsFormula == "1")
                        if (read["OT_FORMULA"] != DBNull.Value)
                        {
                            // OT_FORMULA is read only when the caller's IsFormulaUse was "1".
                            obj.OT_FORMULA = read["OT_FORMULA"].ToString();
                        }

                    // The numeric columns are unboxed with direct casts, so the reader must return
                    // them as double and ID as int. Any other numeric type throws
                    // InvalidCastException.
                    if (read["OT_CEILING_MAX"] != DBNull.Value)
                    {
                        obj.OT_CEILING_MAX = (double)read["OT_CEILING_MAX"];
                    }
                    if (read["OT_CEILING_MIN"] != DBNull.Value)
                    {
                        obj.OT_CEILING_MIN = (double)read["OT_CEILING_MIN"];
                    }
                    if (read["FIXRATE"] != DBNull.Value)
                    {
                        obj.FIXRATE = (double)read["FIXRATE"];
                    }
                    if (read["_FROM"] != DBNull.Value)
                    {
                        obj._FROM = (double)read["_FROM"];
                    }
                    if (read["_TO"] != DBNull.Value)
                    {
                        obj._TO = (double)read["_TO"];
                    }
                    if (read["SALARY"] != DBNull.Value)
                    {
                        obj.SALARY = (double)read["SALARY"];
                    }
                    if (read["ID"] != DBNull.Value)
                    {
                        obj.ID = (int)read["ID"];
                    }

                    //Task Id 10029
                    obj.DecimalPlace = round.ToString();
                    
                    // Every row is added, so an empty reader gives an empty list and an unknown ID
                    // gives no items.
                    ceilist.Add(obj);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ceiDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }


            return ceilist;
        }

        //Task Id 10500
        public void UpdateAudit(OTCeiling obj, string State, AccessToken accesstoken)
        {
            // Logs one audit row per listed OT ceiling field whose new value differs from the old
            // one. In update state the old values are reloaded by ID through LoadAllOTCeiling on
            // the same connection, so this must run before the update is saved. In any other state
            // the old side is a blank OTCeiling. OT_FORMULA is audited only when IsFormulaUse is
            // "1".
            List<string> lst = new List<string>();
            lst.Add("CODE");
            lst.Add("OT_CEILING_BASIC");
            lst.Add("OT_CEILING_MAX");
            lst.Add("OT_CEILING_MIN");
            lst.Add("FIXRATE");
            lst.Add("SALARY");
            //Task Id 10029
            if (obj.IsFormulaUse == "1")
                lst.Add("OT_FORMULA");

            // The field list is fixed before the connection is opened, so the formula decision
            // uses the object's flag as passed in.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                Audit aud = new Audit();
                AuditDAL auddal = new AuditDAL();
                List<OTCeiling> lstOTCeiling = new List<OTCeiling>();
                if (State == "update")
                {
                    //Task Id 10029
                    if (obj.IsFormulaUse == "1")
                        obj.IsFormulaUse = "1";

                    // Passing obj means the load uses its positive ID and returns the raw stored
                    // codes, the same form the caller's object holds.
                    lstOTCeiling = LoadAllOTCeiling(obj, accesstoken);
                }
                else
                {
                    // Insert state compares against a blank ceiling. Fields still at their
                    // defaults are not logged, and everything else appears as newly set.
                    lstOTCeiling.Add(new OTCeiling());
                }

                // Only the fields needed for comparison are copied into a separate object,
                // including the range bounds that the field list does not audit.
                OTCeiling oldobj = new OTCeiling();
                oldobj.CODE = lstOTCeiling[0].CODE;
                oldobj.OT_CEILING_BASIC = lstOTCeiling[0].OT_CEILING_BASIC;
                oldobj.OT_CEILING_MAX = lstOTCeiling[0].OT_CEILING_MAX;
                oldobj.OT_CEILING_MIN = lstOTCeiling[0].OT_CEILING_MIN;
                oldobj.FIXRATE = lstOTCeiling[0].FIXRATE;
                oldobj._FROM = lstOTCeiling[0]._FROM;
                oldobj._TO = lstOTCeiling[0]._TO;
                oldobj.SALARY = lstOTCeiling[0].SALARY;

                //Task Id 10029
                if (obj.IsFormulaUse == "1")
                    oldobj.OT_FORMULA = lstOTCeiling[0].OT_FORMULA;

                if (obj != null)
                {
                    Type type = obj.GetType();
                    PropertyInfo[] pros = type.GetProperties();
                    object newv = null;
                    object oldv = null;
                    for (int i = 0; i < lst.Count; i++)
                    {
                        for (int x = 0; x < pros.Length; x++)
                        {
                            newv = null;
                            oldv = null;

                            if (lst[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lst[i].ToString().Trim().ToUpper().Split('.')[0] == pros[x].Name.Trim().ToUpper())
                                {
                                    if (pros[x].GetType().IsClass)
                                    {
                                        Type type1 = pros[x].PropertyType;
                                        PropertyInfo[] pros1 = type1.GetProperties();
                                        for (int y = 0; y < pros1.Length; y++)
                                        {
                                            if (lst[i].ToString().Trim().ToUpper().Split('.')[1] == pros1[y].Name.Trim().ToUpper())
                                            {
                                                newv = pros1[y].GetValue(pros[x].GetValue(obj, null), null);
                                                Type type2 = oldobj.GetType();
                                                PropertyInfo[] pro2 = type2.GetProperties();
                                                Type type3 = pro2[x].PropertyType;
                                                PropertyInfo[] pro3 = type3.GetProperties();
                                                oldv = pro3[y].GetValue(pro2[x].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newv = pros[x].GetValue(obj, null);
                                        Type type1 = oldobj.GetType();
                                        PropertyInfo[] pros1 = type1.GetProperties();

                                        oldv = pros1[x].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lst[i].ToString().Trim().ToUpper() == pros[x].Name.Trim().ToUpper())
                                {
                                    newv = pros[x].GetValue(obj, null);
                                    oldv = oldobj.GetType().GetProperties()[x].GetValue(oldobj, null);
                                }
                            }

                            if (newv == null) newv = "";

                            if (oldv == null) oldv = "";

                            // Decimal properties are compared as doubles, so 12.50 and 12.5 give
                            // the same text and empty values count as 0. Other types compare by
                            // their plain ToString text.
                            if (pros[x].PropertyType.Name.ToUpper() == "DECIMAL")
                            {
                                if (newv.ToString() == "") newv = "0";
                                if (oldv.ToString() == "") oldv = "0";
                                newv = Convert.ToDouble(newv);
                                oldv = Convert.ToDouble(oldv);
                            }

                            if (newv.ToString().CompareTo(oldv.ToString()) != 0)
                            {
                                aud = new Audit();

                                if (pros[x].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newv != null)
                                    {
                                        if (Convert.ToDateTime(newv) != new DateTime())
                                            newv = Convert.ToDateTime(newv).ToString("dd/MM/yyyy");
                                        else
                                            newv = "";
                                    }

                                    if (oldv != null)
                                    {
                                        if (Convert.ToDateTime(oldv) != new DateTime())
                                            oldv = Convert.ToDateTime(oldv).ToString("dd/MM/yyyy");
                                        else
                                            oldv = "";
                                    }
                                }

                                aud.NewValue = newv.ToString().Trim();

                                // Update rows keep the old value. Insert rows always log an empty
                                // old value and name the code in the extra description.
                                if (State == "update")
                                {
                                    aud.OldValue = oldv.ToString().Trim();
                                    aud.Operation = "UPDATE";
                                    aud.Description = "UPDATE OTCEILING";
                                    aud.Otherdesciption = "UPDATE [ " + obj.CODE + " ]";
                                }
                                else
                                {
                                    aud.OldValue = "";
                                    aud.Operation = "INSERT";
                                    aud.Description = "INSERT OTCEILING";
                                    aud.Otherdesciption = "INSERT [ " + obj.CODE + " ]";
                                }
                                aud.TranStamp = DateTime.Now;
                                aud.User.UserID = accesstoken.User.UserID;
                                // Period and cycle are taken from the ceiling object, with the
                                // cycle read from its sCycle property.
                                aud.Period.Value = obj.Period.Value;
                                aud.Cycle.Code = obj.Cycle.sCycle;
                                aud.TableName = "OTCEILING".ToUpper();
                                if (lst[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper();
                                }
                                auddal.Insert(aud, dbconnect);
                            }
                        }
                    }
                }

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public void DeleteAudit(OTCeiling obj, AccessToken accesstoken)
        {
            // Writes one delete audit row holding the ceiling code as the old value under field
            // CODE. It joins the caller's transaction when dbconnect is already set. CODE must not
            // be null, since ToString is called on it.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                AuditDAL auddal = new AuditDAL();
                Audit aud = new Audit();

                aud.FieldName = "CODE";
                aud.OldValue = obj.CODE.ToString().Trim();
                aud.Operation = "DELETE";
                aud.TranStamp = DateTime.Now;
                aud.User.UserID = accesstoken.User.UserID;
                aud.Otherdesciption = "DELETE [ " + obj.CODE + " ]";
                aud.Period.Value = obj.Period.Value;
                aud.Cycle.Code = obj.Cycle.sCycle;
                aud.Description = "DELETE  OTCEILING";
                aud.TableName = "OTCEILING";
                auddal.Insert(aud, dbconnect);

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

        }

        //Task Id 10500
        public void UpdateAudit(SystemSetting obj, string State, AccessToken accesstoken)
        {
            // Compares the settings being saved against the stored row and logs each differing
            // field. The base list grows by country: AutoBoat for Malaysia and Singapore, the EMS
            // flags for Singapore, messages 3 to 5 for Indonesia with one specific company value,
            // and UserDefineDay for Malaysia or Code16 elsewhere.
            List<string> lst = new List<string>();

            // Dotted entries are resolved through a sub-property but logged under the part before
            // the dot. "Profile.Name" and "Profile.Code" are therefore both logged as PROFILE, and
            // "localcurrency.Value" as LOCALCURRENCY.
            lst.Add("Profile.Name");
            lst.Add("dateformat");
            lst.Add("probationperiod");
            lst.Add("linkleave");
            lst.Add("linkclaim");
            lst.Add("message1");
            lst.Add("message2");
            lst.Add("enchashmentcode");
            lst.Add("roundingformula");
            lst.Add("cpfmaxformula");
            lst.Add("nspcode");
            lst.Add("retiredage");
            lst.Add("localcurrency.Value");
            lst.Add("confirmatonduenotice");
            lst.Add("midmonthpaysubecttocpf");
            lst.Add("enchashresignstaff");
            lst.Add("autodetectfwllevyifnplabsent");
            lst.Add("additionalcom");
            lst.Add("midmonthcpffactor");
            lst.Add("proratenewhired");
            lst.Add("enablescriptinject");
            lst.Add("paysubcomfund");
            lst.Add("bonusfactor");
            lst.Add("formula.Value");
            lst.Add("method");
            lst.Add("mosscheme");
            lst.Add("mvcscheme");
            lst.Add("mvcmax");
            lst.Add("mvc");
            lst.Add("defmvc");
            lst.Add("mvcmethod");
            lst.Add("msomax");
            lst.Add("msoaddmax");
            lst.Add("hiredage");
            lst.Add("Profile.Code");
            lst.Add("MidMonthSubjectToSDF");
            lst.Add("TaxRefund");
            lst.Add("IncoByMonthlyTYD");
            // Matching upper-cases both sides, so this entry finds the AutoLockPeriod property.
            lst.Add("AUTOLOCKPERIOD");
            lst.Add("RetentionYear");

            if (accesstoken.Country == "MALAYSIA" || accesstoken.Country == "SINGAPORE")
            {
                lst.Add("AutoBoat");
                if (accesstoken.Country == "SINGAPORE")
                {
                    lst.Add("EmsRequiresApproval");
                    lst.Add("EmsApprovalEmailAlert");
                }
            }

            if (accesstoken.Country == "INDONESIA" && accesstoken.Customize_Company == "PPS")
            {
                lst.Add("message3");
                lst.Add("message4");
                lst.Add("message5");
            }

            if (accesstoken.Country == "MALAYSIA")
                lst.Add("UserDefineDay");
            else
                lst.Add("Code16");

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }
                Audit aud = new Audit();
                AuditDAL auddal = new AuditDAL();

                // A temporary Profile carries the code and the token's country into
                // LoadbyProfileCode, because that method reads country-specific columns by
                // Query.Country.
                Profile user = new Profile();
                user.Code = obj.Profile.Code;
                SystemSetting oldsysPara = new SystemSetting();
                //Task Id 9086
                user.SystemSetting.Query.Country = accesstoken.Country;
                // In update state LoadbyProfileCode throws when the code has no row. In any other
                // state the old side stays a new SystemSetting, and rows log an empty old value.
                if (State == "update")
                {
                    //Task Id 9086
                    oldsysPara = LoadbyProfileCode(user, accesstoken);
                    // LoadbyProfileCode formats these amounts with group separators, so the commas
                    // are removed. Otherwise a new "1500.00" would never equal a stored
                    // "1,500.00", and every save would log a change.
                    oldsysPara.msoaddmax = oldsysPara.msoaddmax.Replace(",", "");
                    oldsysPara.msomax = oldsysPara.msomax.Replace(",", "");
                    oldsysPara.defmvc = oldsysPara.defmvc.Replace(",", "");
                    oldsysPara.mvcmax = oldsysPara.mvcmax.Replace(",", "");


                }
                if (obj != null)
                {
                    Type type = obj.GetType();
                    PropertyInfo[] pros = type.GetProperties();
                    object newv = null;
                    object oldv = null;
                    // Each listed name is checked against every SystemSetting property. Only the
                    // matching property yields values; all others compare "" with "" and are
                    // skipped.
                    for (int i = 0; i < lst.Count; i++)
                    {
                        for (int x = 0; x < pros.Length; x++)
                        {
                            newv = null;
                            oldv = null;

                            if (lst[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lst[i].ToString().Trim().ToUpper().Split('.')[0] == pros[x].Name.Trim().ToUpper())
                                {
                                    if (pros[x].GetType().IsClass)
                                    {
                                        Type type1 = pros[x].PropertyType;
                                        PropertyInfo[] pros1 = type1.GetProperties();
                                        for (int y = 0; y < pros1.Length; y++)
                                        {
                                            if (lst[i].ToString().Trim().ToUpper().Split('.')[1] == pros1[y].Name.Trim().ToUpper())
                                            {
                                                newv = pros1[y].GetValue(pros[x].GetValue(obj, null), null);
                                                Type type2 = oldsysPara.GetType();
                                                PropertyInfo[] pro2 = type2.GetProperties();
                                                Type type3 = pro2[x].PropertyType;
                                                PropertyInfo[] pro3 = type3.GetProperties();
                                                oldv = pro3[y].GetValue(pro2[x].GetValue(oldsysPara, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newv = pros[x].GetValue(obj, null);
                                        Type type1 = oldsysPara.GetType();
                                        PropertyInfo[] pros1 = type1.GetProperties();

                                        oldv = pros1[x].GetValue(oldsysPara, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lst[i].ToString().Trim().ToUpper() == pros[x].Name.Trim().ToUpper())
                                {
                                    newv = pros[x].GetValue(obj, null);
                                    oldv = oldsysPara.GetType().GetProperties()[x].GetValue(oldsysPara, null);
                                }
                            }

                            if (newv == null) newv = "";

                            if (oldv == null) oldv = "";

                            // Decimal properties such as retiredage and bonusfactor are compared
                            // as doubles. A stored 55.00 and a new 55 both read "55", and nothing
                            // is logged.
                            if (pros[x].PropertyType.Name.ToUpper() == "DECIMAL")
                            {
                                if (newv.ToString() == "") newv = "0";
                                if (oldv.ToString() == "") oldv = "0";
                                newv = Convert.ToDouble(newv);
                                oldv = Convert.ToDouble(oldv);
                            }

                            // String properties such as msomax compare as text after the comma
                            // stripping above. Example: "1500.00" against "1500.00" logs nothing,
                            // while "1500.00" against "1600.00" logs one row.
                            if (newv.ToString().CompareTo(oldv.ToString()) != 0)
                            {
                                aud = new Audit();

                                if (pros[x].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newv != null)
                                    {
                                        if (Convert.ToDateTime(newv) != new DateTime())
                                            newv = Convert.ToDateTime(newv).ToString("dd/MM/yyyy");
                                        else
                                            newv = "";
                                    }

                                    if (oldv != null)
                                    {
                                        if (Convert.ToDateTime(oldv) != new DateTime())
                                            oldv = Convert.ToDateTime(oldv).ToString("dd/MM/yyyy");
                                        else
                                            oldv = "";
                                    }
                                }

                                aud.NewValue = newv.ToString().Trim();
                                if (State == "update")
                                {

                                    aud.Operation = "UPDATE";
                                    aud.Description = "UPDATE SYSTEM SETTING";
                                    aud.Otherdesciption = "UPDATE [ " + obj.Profile.Code + " ]";
                                    aud.OldValue = oldv.ToString().Trim();
                                }
                                else
                                {
                                    aud.Operation = "INSERT";
                                    aud.Description = "INSERT SYSTEM SETTING";
                                    aud.Otherdesciption = "INSERT [ " + obj.Profile.Code + " ]";
                                    aud.OldValue = "";
                                }
                                aud.TranStamp = DateTime.Now;
                                aud.User.UserID = accesstoken.User.UserID;
                                // Period and cycle come from the SystemSetting being saved, so
                                // callers must fill them before saving.
                                aud.Period.Value = obj.Period.Value;
                                aud.Cycle.Code = obj.Cycle.Code;
                                aud.TableName = "PAYPARA1".ToUpper();
                                if (lst[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper();
                                }
                                auddal.Insert(aud, dbconnect);
                            }
                        }
                    }
                }

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public void DeleteAudit(Profile obj, AccessToken accesstoken)
        {
            // Writes one delete audit row for the profile code under field PROFILECODE, with
            // period and cycle taken from the profile's SystemSetting. It joins an existing
            // transaction when dbconnect is set.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                AuditDAL auddal = new AuditDAL();
                Audit aud = new Audit();

                aud.OldValue = obj.Code;
                aud.Operation = "DELETE";
                aud.Description = "DELETE SYSTEM SETTING";
                aud.TranStamp = DateTime.Now;
                aud.User.UserID = accesstoken.User.UserID;
                aud.Period.Value = obj.SystemSetting.Period.Value;
                aud.Cycle.Code = obj.SystemSetting.Cycle.Code;
                aud.Otherdesciption = "";
                aud.TableName = "PAYPARA1".ToUpper();
                aud.FieldName = "PROFILECODE";
                auddal.Insert(aud, dbconnect);

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public void DeleteRDCeiling(RDCeiling obj, AccessToken accesstoken)
        {
            // Deletes one RD ceiling after logging it. When this method owns the connection both
            // steps share one transaction, so a failed delete rolls back the audit row.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            RDCeilingDAL ceiDal = new RDCeilingDAL();
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }
                // The audit uses only the code, period and cycle of the object passed in, so it
                // can run before the delete without reading the stored row.
                DeleteAudit(obj, accesstoken);
                ceiDal.Delete(obj, dbconnect);

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                ceiDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public void SaveRDCeiling(RDCeiling obj, AccessToken accesstoken)
        {
            // Inserts or updates an RD ceiling: a positive ID updates, and zero or a negative ID
            // inserts.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            RDCeilingDAL ceiDal = new RDCeilingDAL();
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                // With BCheckDuplicate set, an existing code throws "Duplicate Code." before any
                // write, and an owned transaction is rolled back.
                if (obj.BCheckDuplicate)
                {
                    if (ceiDal.LoadByCode(obj, dbconnect) > 0)
                    {
                        throw new Exception("Duplicate Code.");
                    }
                }

                // On update the audit reloads the stored row by ID first, so it must precede the
                // update. On insert it only compares against a blank object, so it follows.
                if (obj.ID > 0)
                {
                    UpdateAudit(obj, "update", accesstoken);
                    ceiDal.Update(obj, dbconnect);
                }
                else
                {
                    ceiDal.Insert(obj, dbconnect);
                    UpdateAudit(obj, "insert", accesstoken);
                }

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                ceiDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public List<RDCeiling> LoadAllRDCeiling(RDCeiling obj, AccessToken accesstoken)
        {
            // Reads RD ceilings into a list. A positive ID loads only that record with raw basis
            // codes. Otherwise every record is loaded and each basis code is turned into a display
            // label.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            RDCeilingDAL ceiDal = new RDCeilingDAL();

            List<RDCeiling> ceilist = new List<RDCeiling>();

            IDataReader read = null;
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            bool isLoadByID = true;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                // The load mode is fixed here, before obj is reassigned inside the loop.
                if (obj.ID > 0)
                {
                    read = ceiDal.LoadRDCeilingByID(dbconnect, obj);
                }
                else
                {
                    isLoadByID = false;
                    read = ceiDal.LoadRDCeiling(dbconnect);
                }

                // Each row becomes a new RDCeiling. DBNull columns leave the property at the value
                // the new object starts with.
                while (read.Read())
                {
                    obj = new RDCeiling();
                    if (read["CODE"] != DBNull.Value)
                    {
                        obj.CODE = read["CODE"].ToString().Trim();
                    }
                    if (read["RD_CEILING_BASIC"] != DBNull.Value)
                    {
                        obj.RD_CEILING_BASIC = read["RD_CEILING_BASIC"].ToString().Trim();
                        // Labels are applied only when all records are loaded. "0" gives NONE,
                        // "1", "2" and "3" give the three named bases, and any other code falls
                        // back to NONE. A single-record load keeps the raw code for UpdateAudit to
                        // compare.
                        if (!isLoadByID)
                        {
                            if (obj.RD_CEILING_BASIC.Trim() == "0")
                            {
                                obj.RD_CEILING_BASIC = "NONE";
                            }
                            else if (obj.RD_CEILING_BASIC.Trim() == "1")
                            {
                                obj.RD_CEILING_BASIC = "BASIC & ALLW SUBJ RD";
                            }
                            else if (obj.RD_CEILING_BASIC.Trim() == "2")
                            {
                                obj.RD_CEILING_BASIC = "BASIC & EXCLUDE ALLOW SUBJ RD";
                            }
                            else if (obj.RD_CEILING_BASIC.Trim() == "3")
                            {
                                obj.RD_CEILING_BASIC = "FIX RATE";
                            }
                            else
                            {
                                obj.RD_CEILING_BASIC = "NONE";
                            }
                        }
                    }
                    // Direct casts require the reader to return double for the numeric columns and
                    // int for ID. Any other numeric type throws InvalidCastException.
                    if (read["RD_CEILING_MAX"] != DBNull.Value)
                    {
                        obj.RD_CEILING_MAX = (double)read["RD_CEILING_MAX"];
                    }
                    if (read["RD_CEILING_MIN"] != DBNull.Value)
                    {
                        obj.RD_CEILING_MIN = (double)read["RD_CEILING_MIN"];
                    }
                    if (read["FIXRATE"] != DBNull.Value)
                    {
                        obj.FIXRATE = (double)read["FIXRATE"];
                    }
                    if (read["_FROM"] != DBNull.Value)
                    {
                        obj._FROM = (double)read["_FROM"];
                    }
                    if (read["_TO"] != DBNull.Value)
                    {
                        obj._TO = (double)read["_TO"];
                    }
                    if (read["SALARY"] != DBNull.Value)
                    {
                        obj.SALARY = (double)read["SALARY"];
                    }
                    if (read["ID"] != DBNull.Value)
                    {
                        obj.ID = (int)read["ID"];
                    }

                    // Every row read is added, so an empty reader gives an empty list.
                    ceilist.Add(obj);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ceiDal = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }


            return ceilist;
        }

        //Task Id 10500
        public void UpdateAudit(RDCeiling obj, string State, AccessToken accesstoken)
        {
            // Logs one audit row per listed RD ceiling field whose new value differs from the old
            // one. In update state the old values are reloaded by ID through LoadAllRDCeiling on
            // the same connection, so this must run before saving. Otherwise the old side is a
            // blank RDCeiling.
            List<string> lst = new List<string>();
            lst.Add("CODE");
            lst.Add("RD_CEILING_BASIC");
            lst.Add("RD_CEILING_MAX");
            lst.Add("RD_CEILING_MIN");
            lst.Add("FIXRATE");
            lst.Add("SALARY");

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                Audit aud = new Audit();
                AuditDAL auddal = new AuditDAL();
                List<RDCeiling> lstRDCeiling = new List<RDCeiling>();
                if (State == "update")
                {
                    // obj carries a positive ID here, so the load returns that single record with
                    // its raw basis code.
                    lstRDCeiling = LoadAllRDCeiling(obj, accesstoken);
                }
                else
                {
                    lstRDCeiling.Add(new RDCeiling());
                }

                // Range bounds are copied into the snapshot as well, although only the six listed
                // fields are compared.
                RDCeiling oldobj = new RDCeiling();
                oldobj.CODE = lstRDCeiling[0].CODE;
                oldobj.RD_CEILING_BASIC = lstRDCeiling[0].RD_CEILING_BASIC;
                oldobj.RD_CEILING_MAX = lstRDCeiling[0].RD_CEILING_MAX;
                oldobj.RD_CEILING_MIN = lstRDCeiling[0].RD_CEILING_MIN;
                oldobj.FIXRATE = lstRDCeiling[0].FIXRATE;
                oldobj._FROM = lstRDCeiling[0]._FROM;
                oldobj._TO = lstRDCeiling[0]._TO;
                oldobj.SALARY = lstRDCeiling[0].SALARY;

                if (obj != null)
                {
                    Type type = obj.GetType();
                    PropertyInfo[] pros = type.GetProperties();
                    object newv = null;
                    object oldv = null;
                    for (int i = 0; i < lst.Count; i++)
                    {
                        for (int x = 0; x < pros.Length; x++)
                        {
                            newv = null;
                            oldv = null;

                            if (lst[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lst[i].ToString().Trim().ToUpper().Split('.')[0] == pros[x].Name.Trim().ToUpper())
                                {
                                    if (pros[x].GetType().IsClass)
                                    {
                                        Type type1 = pros[x].PropertyType;
                                        PropertyInfo[] pros1 = type1.GetProperties();
                                        for (int y = 0; y < pros1.Length; y++)
                                        {
                                            if (lst[i].ToString().Trim().ToUpper().Split('.')[1] == pros1[y].Name.Trim().ToUpper())
                                            {
                                                newv = pros1[y].GetValue(pros[x].GetValue(obj, null), null);
                                                Type type2 = oldobj.GetType();
                                                PropertyInfo[] pro2 = type2.GetProperties();
                                                Type type3 = pro2[x].PropertyType;
                                                PropertyInfo[] pro3 = type3.GetProperties();
                                                oldv = pro3[y].GetValue(pro2[x].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newv = pros[x].GetValue(obj, null);
                                        Type type1 = oldobj.GetType();
                                        PropertyInfo[] pros1 = type1.GetProperties();

                                        oldv = pros1[x].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lst[i].ToString().Trim().ToUpper() == pros[x].Name.Trim().ToUpper())
                                {
                                    newv = pros[x].GetValue(obj, null);
                                    oldv = oldobj.GetType().GetProperties()[x].GetValue(oldobj, null);
                                }
                            }

                            if (newv == null) newv = "";

                            if (oldv == null) oldv = "";

                            // Decimal properties are compared as doubles, with empty values
                            // counted as 0, so formatting differences such as 12.50 against 12.5
                            // are not logged.
                            if (pros[x].PropertyType.Name.ToUpper() == "DECIMAL")
                            {
                                if (newv.ToString() == "") newv = "0";
                                if (oldv.ToString() == "") oldv = "0";
                                newv = Convert.ToDouble(newv);
                                oldv = Convert.ToDouble(oldv);
                            }

                            if (newv.ToString().CompareTo(oldv.ToString()) != 0)
                            {
                                aud = new Audit();

                                if (pros[x].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newv != null)
                                    {
                                        if (Convert.ToDateTime(newv) != new DateTime())
                                            newv = Convert.ToDateTime(newv).ToString("dd/MM/yyyy");
                                        else
                                            newv = "";
                                    }

                                    if (oldv != null)
                                    {
                                        if (Convert.ToDateTime(oldv) != new DateTime())
                                            oldv = Convert.ToDateTime(oldv).ToString("dd/MM/yyyy");
                                        else
                                            oldv = "";
                                    }
                                }

                                aud.NewValue = newv.ToString().Trim();

                                // Update rows keep the old value. Insert rows log an empty old
                                // value and name the code in the extra description.
                                if (State == "update")
                                {
                                    aud.OldValue = oldv.ToString().Trim();
                                    aud.Operation = "UPDATE";
                                    aud.Description = "UPDATE RDCEILING";
                                    aud.Otherdesciption = "UPDATE [ " + obj.CODE + " ]";
                                }
                                else
                                {
                                    aud.OldValue = "";
                                    aud.Operation = "INSERT";
                                    aud.Description = "INSERT RDCEILING";
                                    aud.Otherdesciption = "INSERT [ " + obj.CODE + " ]";
                                }
                                aud.TranStamp = DateTime.Now;
                                aud.User.UserID = accesstoken.User.UserID;
                                aud.Period.Value = obj.Period.Value;
                                aud.Cycle.Code = obj.Cycle.sCycle;
                                aud.TableName = "RDCEILING".ToUpper();
                                if (lst[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper();
                                }
                                auddal.Insert(aud, dbconnect);
                            }
                        }
                    }
                }

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        //Task Id 10500
        public void DeleteAudit(RDCeiling obj, AccessToken accesstoken)
        {
            // Writes one delete audit row for an RD ceiling code, joining the caller's transaction
            // when dbconnect is set.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                AuditDAL auddal = new AuditDAL();
                Audit aud = new Audit();

                aud.FieldName = "CODE";
                // CODE must not be null, since ToString is called on it.
                aud.OldValue = obj.CODE.ToString().Trim();
                aud.Operation = "DELETE";
                aud.TranStamp = DateTime.Now;
                aud.User.UserID = accesstoken.User.UserID;
                aud.Otherdesciption = "DELETE [ " + obj.CODE + " ]";
                aud.Period.Value = obj.Period.Value;
                aud.Cycle.Code = obj.Cycle.sCycle;
                aud.Description = "DELETE  RDCEILING";
                aud.TableName = "RDCEILING";
                auddal.Insert(aud, dbconnect);

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Logs a PROCESS audit row for each of seven advance-pay extra codes whose new value
        /// differs from what GetExtraCode returns for the profile, on the same connection. If no
        /// stored row is found, the old side keeps the values of a new Profile. Period and cycle
        /// come from the profile's own string fields.
        /// </summary>
        public void AuditProcessAdvance(Profile obj, AccessToken accesstoken)
        {
            List<string> lst = new List<string>();

            lst.Add("ExtraCodeAllowHoliday");
            lst.Add("ExtraCodeAnnualLeaveEnchashment");
            lst.Add("ExtarCode3");
            lst.Add("ExtarCode4");
            lst.Add("ExtarCode5");
            lst.Add("ExtarCode6");
            lst.Add("ExtarCode7");
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbtoken);
                    dbconnect.TransBegin();
                }

                Audit aud = new Audit();
                AuditDAL auddal = new AuditDAL();

                Profile profile = new Profile();
                profile.Code = obj.Code;
                Profile oldObj = new Profile();
                PayPara1DAL paypara1DAL = new PayPara1DAL();

                // Only codes 1 to 7 are compared: the field list and the columns copied into
                // oldObj both stop at EXTRA_CODE7.
                DataTable dt = paypara1DAL.GetExtraCode(obj.Code, dbconnect);

                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    oldObj.ExtraCodeAllowHoliday = row["EXTRA_CODE1"].ToString().Trim();
                    oldObj.ExtraCodeAnnualLeaveEnchashment = row["EXTRA_CODE2"].ToString().Trim();
                    oldObj.ExtarCode3 = row["EXTRA_CODE3"].ToString().Trim();
                    oldObj.ExtarCode4 = row["EXTRA_CODE4"].ToString().Trim();
                    oldObj.ExtarCode5 = row["EXTRA_CODE5"].ToString().Trim();
                    oldObj.ExtarCode6 = row["EXTRA_CODE6"].ToString().Trim();
                    oldObj.ExtarCode7 = row["EXTRA_CODE7"].ToString().Trim();
                }

                if (obj != null)
                {
                    Type type = obj.GetType();
                    PropertyInfo[] pros = type.GetProperties();
                    object newv = null;
                    object oldv = null;
                    for (int i = 0; i < lst.Count; i++)
                    {
                        for (int x = 0; x < pros.Length; x++)
                        {
                            newv = null;
                            oldv = null;

                            if (lst[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lst[i].ToString().Trim().ToUpper().Split('.')[0] == pros[x].Name.Trim().ToUpper())
                                {
                                    if (pros[x].GetType().IsClass)
                                    {
                                        Type type1 = pros[x].PropertyType;
                                        PropertyInfo[] pros1 = type1.GetProperties();
                                        for (int y = 0; y < pros1.Length; y++)
                                        {
                                            if (lst[i].ToString().Trim().ToUpper().Split('.')[1] == pros1[y].Name.Trim().ToUpper())
                                            {
                                                newv = pros1[y].GetValue(pros[x].GetValue(obj, null), null);
                                                Type type2 = oldObj.GetType();
                                                PropertyInfo[] pro2 = type2.GetProperties();
                                                Type type3 = pro2[x].PropertyType;
                                                PropertyInfo[] pro3 = type3.GetProperties();
                                                oldv = pro3[y].GetValue(pro2[x].GetValue(oldObj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newv = pros[x].GetValue(obj, null);
                                        Type type1 = oldObj.GetType();
                                        PropertyInfo[] pros1 = type1.GetProperties();

                                        oldv = pros1[x].GetValue(oldObj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lst[i].ToString().Trim().ToUpper() == pros[x].Name.Trim().ToUpper())
                                {
                                    newv = pros[x].GetValue(obj, null);
                                    oldv = oldObj.GetType().GetProperties()[x].GetValue(oldObj, null);
                                }
                            }

                            if (newv == null) newv = "";

                            if (oldv == null) oldv = "";

                            if (pros[x].PropertyType.Name.ToUpper() == "DECIMAL")
                            {
                                if (newv.ToString() == "") newv = "0";
                                if (oldv.ToString() == "") oldv = "0";
                                newv = Convert.ToDouble(newv);
                                oldv = Convert.ToDouble(oldv);
                            }

                            // Text comparison after nulls become "", so a cleared code against a
                            // stored "AB" logs one row with an empty new value.
                            if (newv.ToString().CompareTo(oldv.ToString()) != 0)
                            {
                                aud = new Audit();

                                if (pros[x].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newv != null)
                                    {
                                        if (Convert.ToDateTime(newv) != new DateTime())
                                            newv = Convert.ToDateTime(newv).ToString("dd/MM/yyyy");
                                        else
                                            newv = "";
                                    }

                                    if (oldv != null)
                                    {
                                        if (Convert.ToDateTime(oldv) != new DateTime())
                                            oldv = Convert.ToDateTime(oldv).ToString("dd/MM/yyyy");
                                        else
                                            oldv = "";
                                    }
                                }

                                aud.NewValue = newv.ToString().Trim();
                                // All seven fields share one operation and description, and the
                                // extra description names the profile code.
                                aud.Operation = "PROCESS";
                                aud.Description = "PROCESS ADVANCE PAY";
                                aud.Otherdesciption = "UPDATE [ " + obj.Code + " ]";
                                aud.OldValue = oldv.ToString().Trim();
                                aud.TranStamp = DateTime.Now;
                                aud.User.UserID = accesstoken.User.UserID;
                                // Unlike the other audits, period and cycle are taken directly
                                // from the profile's string properties.
                                aud.Period.Value = obj.Period;
                                aud.Cycle.Code = obj.Cycle;
                                aud.TableName = "PAYPARA1".ToUpper();
                                if (lst[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    aud.FieldName = lst[i].ToString().Trim().ToUpper();
                                }
                                auddal.Insert(aud, dbconnect);
                            }
                        }
                    }
                }

                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

        }

        //Task Id 10847
        public void UpdateProcessAdvance(Profile profile, AccessToken accesstoken)
        {
            // Validates the advance-pay allowance codes against the allowance table for the year,
            // then audits and saves all extra codes. If any non-empty code is unknown, nothing is
            // saved, and one exception lists every failing code.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            AllowanceDAL allDAL = new AllowanceDAL();
            Allowance allowance = new Allowance();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                string strError = string.Empty;

                // The year is the first four characters of profile.Period, so Period must be at
                // least four characters long or Substring throws.
                allowance.Period.Year = profile.Period.Substring(0, 4);
                allowance.Code = profile.ExtarCode6;
                // Empty codes are not checked. Each unknown code adds its own message followed by
                // a blank line, so two bad codes give two messages in one exception.
                if (allowance.Code != string.Empty)
                {
                    if (allDAL.GetRowCountByCodeAndYear(allowance, dbconnect) == 0)
                    {
                        strError = "Invalid allowance code in Advance code.\r\n\r\n";
                    }
                }

                allowance.Code = profile.ExtraCodeAllowHoliday;
                if (allowance.Code != string.Empty)
                {
                    if (allDAL.GetRowCountByCodeAndYear(allowance, dbconnect) == 0)
                    {
                        strError = strError + "Invalid allowance code in Code 1.\r\n\r\n";
                    }
                }

                allowance.Code = profile.ExtraCodeAnnualLeaveEnchashment;
                if (allowance.Code != string.Empty)
                {
                    if (allDAL.GetRowCountByCodeAndYear(allowance, dbconnect) == 0)
                    {
                        strError = strError + "Invalid allowance code in Code 2.\r\n\r\n";
                    }
                }

                allowance.Code = profile.ExtarCode3;
                if (allowance.Code != string.Empty)
                {
                    if (allDAL.GetRowCountByCodeAndYear(allowance, dbconnect) == 0)
                    {
                        strError = strError + "Invalid allowance code in Code 3.\r\n\r\n";
                    }
                }

                allowance.Code = profile.ExtarCode4;
                if (allowance.Code != string.Empty)
                {
                    if (allDAL.GetRowCountByCodeAndYear(allowance, dbconnect) == 0)
                    {
                        strError = strError + "Invalid allowance code in Code 4.\r\n\r\n";
                    }
                }

                allowance.Code = profile.ExtarCode5;
                if (allowance.Code != string.Empty)
                {
                    if (allDAL.GetRowCountByCodeAndYear(allowance, dbconnect) == 0)
                    {
                        strError = strError + "Invalid allowance code in Code 5.\r\n\r\n";
                    }
                }

                // The audit comes before the save, so AuditProcessAdvance still reads the stored
                // codes as old values. No transaction wraps the two; both run on this connection.
                if (strError == string.Empty)
                {
                    AuditProcessAdvance(profile, accesstoken);
                    paypara1DAL.UpdateExtraCode(profile, dbconnect);
                }
                else
                    throw new Exception(strError);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Returns the profile's extra-code row as the only table of a new DataSet. This is the
        /// same data AuditProcessAdvance uses as its old values.
        /// </summary>
        public DataSet LoadProcessAdvancedCode(string ProfileCode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();
            DataSet dsAnAnlltSetting = new DataSet();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }
                dsAnAnlltSetting.Tables.Add(paypara1DAL.GetExtraCode(ProfileCode, dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return dsAnAnlltSetting;
        }

        /// <summary>
        /// Load Leave Encashment Setting
        /// </summary>
        /// <param name="ProfileCode"></param>
        /// <param name="Year"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public DataSet LoadLeaveEncashmentSetting(string ProfileCode, string Year, AccessToken accesstoken)
        {
            // Returns the leave encashment settings for one profile and year as a single-table
            // DataSet. An owned connection is opened with OpenDB and released with CloseDB from
            // the base class.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            DataSet dsAnAnlltSetting = new DataSet();
            bool ISREADY4GETGEADOBJECTFROMDB = false;

            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    OpenDB(dbtoken);
                }

                dsAnAnlltSetting.Tables.Add(paypara1DAL.GetLeaveEncashSetting(ProfileCode, Year, dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.CloseDB();
                }
            }
            return dsAnAnlltSetting;
        }

        /// <summary>
        /// UpdateIndonesia
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="q"></param>
        /// <param name="p"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public int UpdateIndonesia(Profile profile, Query q, Period p, AccessToken accesstoken)
        {
            // Follows the same flow as Update without the statutory relabelling. A duplicate
            // description returns 1; otherwise it audits, saves and returns 0. When UpdateEmp is
            // "T" and the token's country is Indonesia, it also writes the tax refund setting to
            // every employee of the profile's companies.
            bool exist = false;
            int res = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL paypara1DAL = new PayPara1DAL();

            bool ISREADY4GETGEADOBJECTFROMDB = false;
            try
            {
                if (this.dbconnect == null)
                {
                    ISREADY4GETGEADOBJECTFROMDB = true;
                    this.dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                if (profile.CheckDuplicate)
                {
                    exist = paypara1DAL.GetPayparaCountByProfileDesc(profile, dbconnect) > 0;

                    if (exist)
                    {
                        res = 1;
                        return res;
                    }
                }

                UpdateAudit(profile.SystemSetting, "update", accesstoken);
                // Saved after the audit, so the audit reads the stored row first.
                paypara1DAL.Update(profile.SystemSetting, dbconnect, accesstoken.Customize_Company);


                if (profile.UpdateEmp == "T" && accesstoken.Country == "INDONESIA")
                {
                    // The shared connection is passed explicitly. UpdateTaxRecalStatus opens and
                    // closes nothing itself.
                    UpdateTaxRecalStatus(profile, q, p, dbconnect);
                }

            }
            catch (Exception ex)
            {
                res = 2;
                throw ex;
            }
            finally
            {
                paypara1DAL = null;
                if (ISREADY4GETGEADOBJECTFROMDB)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return res;
        }

        /// <summary>
        /// Writes the profile's TaxRefund value to each employee of every company linked to the
        /// profile. It uses only the connection passed in, so the caller owns opening and closing
        /// it. Returns 0 on success and rethrows any failure.
        /// </summary>
        public int UpdateTaxRecalStatus(Profile profile, Query q, Period p, DbConnect dbconn)
        {
            int res = 0;
            DataTable dtTemp = new DataTable();
            DataTable dtCompany = new DataTable();
            EmployeeDAL empDAL = new EmployeeDAL();
            CompanyCountryDAL COcDAL = new CompanyCountryDAL();


            try
            {
                // Companies are found by profile and country, and a null or empty result means no
                // employee is updated.
                dtCompany = COcDAL.LoadCodeandNamebyProfileCodeandCountryCode(profile, dbconn);

                if (dtCompany != null && dtCompany.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCompany.Rows.Count; i++)
                    {
                        Company objCom = new Company();
                        objCom.Code = dtCompany.Rows[i]["CompanyCode"].ToString().Trim();
                        // An "ALL" entry is skipped, so employees are reached only through
                        // concrete company codes.
                        if (objCom.Code == "ALL")
                        {

                        }
                        else
                        {
                            // Employees are listed per company for the given period and query
                            // filter, and each one is updated separately.
                            dtTemp = empDAL.LoadEmpNoAndNameByCompany(objCom, p, q, dbconn);

                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtTemp.Rows.Count; j++)
                                {
                                    string empno = dtTemp.Rows[j]["CODE"].ToString().Trim();
                                    // A value of "P" is stored as "N". Because
                                    // profile.SystemSetting.TaxRefund itself is overwritten, the
                                    // caller's profile holds "N" after this method returns.
                                    if (profile.SystemSetting.TaxRefund == "P")
                                        profile.SystemSetting.TaxRefund = "N";
                                    empDAL.UpdateTaxRefund(empno, profile.SystemSetting.TaxRefund, dbconn);                                    
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                res = 1;
                throw ex;
            }
            finally
            {
                empDAL = null;
            }

            return res;
        }
        #endregion
    }
}
