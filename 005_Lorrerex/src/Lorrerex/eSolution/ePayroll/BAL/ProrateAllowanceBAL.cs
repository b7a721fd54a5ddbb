/*
 * Maintains prorate allowance settings for payroll profiles and the effective dates of their other
 * codes, and writes audit rows for each change. Every public method shares the inherited dbconn
 * field. When it is null, the method opens its own connection, starts a transaction for writes,
 * then commits or rolls back and closes it. When a caller has set it, the method works on that
 * connection and leaves transaction control to the caller. Insert, Update and Delete chain writes
 * through PayPara1DAL, ProrateAllowanceDAL and AllowanceDAL with the audit methods, which reuse
 * the same open connection and transaction. LoadByRowRange and SaveOtherCodeEffectiveDate touch
 * effective dates only when the DAL reports that the effective-date table exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Implements the IProrateAllowanceBAL service contract; the only state its methods touch is
    /// the inherited dbconn field, which each method checks and may fill temporarily.
    /// </summary>
    public class ProrateAllowanceBAL : BaseBAL, EpayrollServiceLibrary.IProrateAllowanceBAL
    {
        
        /// <summary>
        /// Relies on BaseBAL's parameterless setup; while dbconn is null, each call opens and
        /// closes a temporary connection of its own.
        /// </summary>
        public ProrateAllowanceBAL()
            : base(){
        }

        /// <summary>
        /// Passes a caller's connection to BaseBAL; while dbconn is set, methods run on it without
        /// opening, committing or closing it, so the caller owns the connection and any
        /// transaction.
        /// </summary>
        public ProrateAllowanceBAL(DbConnect dbconnect)
            : base(dbconnect){
        }

        /// <summary>
        /// Returns the number of prorate allowance rows the DAL counts for the profile; it only
        /// reads, so no transaction is started.
        /// </summary>
        public int SearchCount(Profile profile, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ProrateAllowanceDAL dalObj = new ProrateAllowanceDAL();

            int iCount = 0;
            DataTable dtResult = new DataTable();
            bool istemp = false;
            try
            {
                // A null dbconn means no caller connection, so a temporary one is opened here and
                // closed again in finally.
                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                // The count comes straight from the DAL, and any failure propagates to the caller.
                iCount = dalObj.GetRowCountByCode(profile, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;

                // Only a connection this method opened is closed and the field reset to null, so a
                // caller's connection stays open for its next steps.
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return iCount;
        }

        /// <summary>
        /// Builds a DataSet whose first table holds the allowance rows for the profile's row range.
        /// When the effective-date table exists, a second table lists every other code with its
        /// effective date and an ISUSED flag. Along the way the method inserts a default
        /// effective-date row for any active code that lacks one, so this read also writes, without
        /// a transaction.
        /// </summary>
        public DataSet LoadByRowRange(Profile profile, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ProrateAllowanceDAL dalObj = new ProrateAllowanceDAL();

            DataSet ds = new DataSet();

            DataTable dtResult = new DataTable();
            bool istemp = false;
            try
            {
                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                    // Table 0 of the returned DataSet is always this result, even when the
                    // effective-date part below is skipped.
                    dtResult = dalObj.LoadByRowRange(profile, dbconn);
                    ds.Tables.Add(dtResult);

                    // Everything below depends on the effective-date table; without it the DataSet
                    // holds only the first table.
                    if (dalObj.HasTableEffective(dbconn))
                    {
                        CodeDAL codedalObj = new CodeDAL();
                        Code code = new Code();
                        // Loads the distinct active codes of category LEA, which are the
                        // candidates for other codes.
                        code.Category.Code = "LEA";
                        code.IsActive = 1;
                        DataTable codeOCS = codedalObj.LoadDistinctCodeAndDescription(code, dbconn);
                        if ((codeOCS != null) && (codeOCS.Rows.Count > 0))
                        {

                            // Walks backwards and deletes six fixed codes, compared trimmed and
                            // upper-cased; going from the end keeps the loop's indexes valid
                            // whether a deleted row leaves the collection now or only at
                            // AcceptChanges.
                            for (int i = codeOCS.Rows.Count - 1; i >= 0; i--)
                            {
                                DataRow dr = codeOCS.Rows[i];
                                if (dr["CODE"].ToString().Trim().ToUpper() == "SICK")
                                    dr.Delete();
                                else if (dr["CODE"].ToString().Trim().ToUpper() == "NPL")
                                    dr.Delete();
                                else if (dr["CODE"].ToString().Trim().ToUpper() == "NPLHOUR")
                                    dr.Delete();
                                else if (dr["CODE"].ToString().Trim().ToUpper() == "ABSENT")
                                    dr.Delete();
                                else if (dr["CODE"].ToString().Trim().ToUpper() == "ANNU")
                                    dr.Delete();
                                else if (dr["CODE"].ToString().Trim().ToUpper() == "NSP")
                                    dr.Delete();
                            }
                            // AcceptChanges drops the rows marked deleted; reading a field of a
                            // deleted row in the next loop would throw.
                            codeOCS.AcceptChanges();

                            // Each remaining code with no row in the effective-date table gets one
                            // inserted with default(DateTime), so every candidate code shows up in
                            // the second table.
                            for (int i = 0; i < codeOCS.Rows.Count; i++)
                            {
                                string scode = codeOCS.Rows[i]["CODE"].ToString().Trim();
                                DataTable dtdate = dalObj.GetAllEffectiveDateByCode(scode, dbconn);
                                if (!(dtdate != null && dtdate.Rows.Count > 0))
                                {
                                    dalObj.InsertEffectiveDate(scode, new DateTime(), dbconn);
                                }
                            }
                        }

                        // ISUSED starts empty on every row; only rows referenced by an allowance
                        // row get "1".
                        DataTable dtEffDate = dalObj.GetAllEffectiveDate(dbconn);
                        dtEffDate.Columns.Add(new DataColumn("ISUSED", typeof(string)));
                        // Flagging needs rows on both sides; otherwise ISUSED stays empty
                        // everywhere.
                        if ((dtResult != null) && (dtEffDate != null) && (dtResult.Rows.Count > 0) && (dtEffDate.Rows.Count > 0))
                        {
                            foreach (DataRow dr in dtResult.Rows)
                            {
                                // Checks the fifteen OTH columns of each allowance row, and only
                                // the first matching effective-date row is flagged. Example: if
                                // any allowance row has OTH3 equal to X, the row with OTHER_CODE X
                                // gets "1", and a second reference just sets it again.
                                for (int i = 1; i <= 15; i++)
                                {
                                    string obj = dr["OTH" + i.ToString()].ToString().Trim();
                                    DataRow[] _drs = dtEffDate.Select("OTHER_CODE='" + obj + "'");
                                    if (_drs != null && _drs.Length > 0)
                                    {
                                        _drs[0]["ISUSED"] = "1";
                                    }
                                }
                            }
                            dtEffDate.AcceptChanges();
                        }

                        if (dtEffDate != null && dtEffDate.Rows.Count > 0)
                        {
                            DataView _dv = dtEffDate.DefaultView;
                            // Sorting ISUSED descending puts flagged rows first, because empty
                            // values sort below "1"; ties are ordered by code. ToTable copies the
                            // view, so the added table keeps that order.
                            _dv.Sort = "ISUSED DESC,OTHER_CODE";
                            DataTable _dt = _dv.ToTable();
                            ds.Tables.Add(_dt);
                        }
                    }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Adds a prorate allowance. It returns 1 without writing when CountByAllowanceCode already
        /// finds one. Otherwise it updates the pay parameters, inserts the prorate row, updates the
        /// allowance, writes an INSERT audit row and returns 0.
        /// </summary>
        public int Insert(Allowance allowance, AccessToken accesstoken)
        {
            bool istemp = false;
            int retcode = 0;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ProrateAllowanceDAL dalObj = new ProrateAllowanceDAL();
            PayPara1DAL paraDal = new PayPara1DAL();
            AllowanceDAL allowDal = new AllowanceDAL();


            bool isExist;
            try
            {
                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                    // Only a temporary connection gets a transaction here; with a caller's
                    // connection, the caller must begin and commit.
                    dbconn.TransBegin();
                }

                isExist = dalObj.CountByAllowanceCode(allowance, dbconn) > 0;

                if (isExist)
                {
                    // The duplicate check runs before any write, and finally still closes a
                    // temporary connection on this early return.
                    return retcode = 1;
                }


                // Pay parameters for the token's country are written first, then the prorate row,
                // then the allowance; on a temporary connection all three share one transaction.
                paraDal.UpdatePayparaFromProrateAllowance(allowance, accesstoken.Country, dbconn);
                dalObj.InsertPA(allowance, dbconn);
                allowDal.UpdateAllowanceFromProrateAllowance(allowance, dbconn);
                // dbconn is set at this point, so InsertAudit joins this connection and
                // transaction instead of opening its own.
                InsertAudit(allowance, accesstoken);

                if (istemp)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction begun here, so a caller's transaction is left for
                // the caller to resolve.
                if (istemp)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dalObj = null;

                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return retcode;
        }

        /// <summary>
        /// Saves the profile's pay parameters from allowobjpp, then each entry of allowlst in
        /// order; returns 1 when a changed entry's code already exists, otherwise 0.
        /// </summary>
        public int Update(Allowance allowobjpp, List<Allowance> allowlst, AccessToken accesstoken)
        {
            bool istemp = false;
            bool isExist;
            int retcode = 0;
            
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ProrateAllowanceDAL dalObj = new ProrateAllowanceDAL();
            PayPara1DAL paraDal = new PayPara1DAL();
            AllowanceDAL allowDal = new AllowanceDAL();
            try
            {
              if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }


              paraDal.UpdatePayparaFromProrateAllowance(allowobjpp, accesstoken.Country, dbconn);

              // Only entries flagged IsChanged are checked for an existing code; every entry,
              // changed or not, is then written and audited.
              for (int i = 0; i < allowlst.Count; i++)
              {
                  if (allowlst[i].IsChanged)
                  {
                      isExist = dalObj.CountByAllowanceCode(allowlst[i], dbconn) > 0;
                      if (isExist)
                      {
                          // Stops at the first changed entry whose code already exists.
                          return retcode = 1;
                      }
                  }
                      allowDal.UpdateAllowanceFromProrateAllowance(allowlst[i], dbconn);
                      // UpdateAudit reads the stored row through LoadDataByID to get the old
                      // values, so it must run before UpdatePA overwrites that row; after the
                      // write, the comparison would find no differences.
                      UpdateAudit(allowlst[i], accesstoken);
                      dalObj.UpdatePA(allowlst[i], dbconn);

              }

                if (istemp)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (istemp)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dalObj = null;

                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return retcode;
        }

        /// <summary>
        /// Deletes the prorate row, logs a DELETE audit row and refreshes the allowance, in one
        /// transaction when the connection is temporary. Failures are rethrown, so any value that
        /// reaches a caller is 0.
        /// </summary>
        public int Delete(Allowance allowance, AccessToken accesstoken)
        {
            int retcode = 0;

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ProrateAllowanceDAL dalObj = new ProrateAllowanceDAL();
            AllowanceDAL allowDal = new AllowanceDAL();

            bool istemp = false;
            try
            {
                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }

                // The audit row needs only the code, period and cycle from the argument, so
                // writing it after the delete loses nothing.
                dalObj.Delete(allowance, dbconn);
                DeleteAudit(allowance, accesstoken);
                allowDal.UpdateAllowanceFromProrateAllowance(allowance, dbconn);

                if (istemp)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                retcode = 1;
                throw ex;
            }
            finally
            {
                dalObj = null;
                allowDal = null;
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return retcode;
        }

        /// <summary>
        /// Fills the passed allowance from the profile's pay parameter row for the token's country:
        /// the profile name, the two formula values and the fix flags. Throws when no row is found,
        /// so callers get either a filled object or an exception.
        /// </summary>
        public void LoadPayparaByProfileCode(ref Allowance allowance,AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL dalObj = new PayPara1DAL();

            DataTable dt = new DataTable();
            bool istemp = false;
            try
            {
                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                string sCountry = accesstoken.Country;

                // The lookup is keyed by the allowance's profile together with the token's
                // country.
                dt = dalObj.LoadProrateAllowance(allowance.Profile, sCountry, dbconn);

                if (dt.Rows.Count > 0)
                {
                    allowance.Profile.Name = dt.Rows[0]["PROFILEDESC"].ToString().Trim();
                    allowance.ProrateAllowFMLR.Value = dt.Rows[0]["PRORATE_ALLW_FMLR"].ToString().Trim();
                    allowance.XprorateAllowFMLR.Value = dt.Rows[0]["PRORATE_ALLW_FMLRX"].ToString().Trim();
                    allowance.fixNPL = dt.Rows[0]["IS_FIX_NPL"].ToString().Trim();
                    allowance.fixGRP = dt.Rows[0]["IS_FIX_GRP"].ToString().Trim();
                    // IS_FIX_OT is read only for these two country values; for any other country,
                    // fixOT keeps whatever the caller set.
                    if(accesstoken.Country == "MALAYSIA" || accesstoken.Country == "SINGAPORE")
                        allowance.fixOT = dt.Rows[0]["IS_FIX_OT"].ToString().Trim();
                }
                else
                {
                    throw new Exception("Allowance Not Found");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Reads the prorate allowance row matching obj and copies its flags, fifteen other codes,
        /// prorate code, deduction and cross rate into a new Allowance. When nothing matches, the
        /// new object comes back with its defaults rather than null, and UpdateAudit then treats
        /// those defaults as the old state.
        /// </summary>
        public Allowance LoadDataByID(Allowance obj,AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ProrateAllowanceDAL dalObj = new ProrateAllowanceDAL();

            DataTable dt = new DataTable();
            Allowance allowance = new Allowance();
            bool istemp = false;
            try
            {
                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }


                dt = dalObj.GetDataByID(obj, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    allowance.NPL = dt.Rows[0]["IS_NPL"].ToString().Trim();
                    allowance.Absent = dt.Rows[0]["IS_ABSENT"].ToString().Trim();
                    allowance.ANL = dt.Rows[0]["IS_ANL"].ToString().Trim();
                    allowance.Sic = dt.Rows[0]["IS_SIC"].ToString().Trim();
                    allowance.NSP = dt.Rows[0]["IS_NSP"].ToString().Trim();
                    allowance.Other1 = dt.Rows[0]["OTH1"].ToString().Trim();
                    allowance.Other2 = dt.Rows[0]["OTH2"].ToString().Trim();
                    allowance.Other3 = dt.Rows[0]["OTH3"].ToString().Trim();
                    allowance.Other4 = dt.Rows[0]["OTH4"].ToString().Trim();
                    allowance.Other5 = dt.Rows[0]["OTH5"].ToString().Trim();
                    allowance.Other6 = dt.Rows[0]["OTH6"].ToString().Trim();
                    allowance.Other7 = dt.Rows[0]["OTH7"].ToString().Trim();
                    allowance.Other8 = dt.Rows[0]["OTH8"].ToString().Trim();
                    allowance.Other9 = dt.Rows[0]["OTH9"].ToString().Trim();
                    allowance.Other10 = dt.Rows[0]["OTH10"].ToString().Trim();
                    allowance.Other11 = dt.Rows[0]["OTH11"].ToString().Trim();
                    allowance.Other12 = dt.Rows[0]["OTH12"].ToString().Trim();
                    allowance.Other13 = dt.Rows[0]["OTH13"].ToString().Trim();
                    allowance.Other14 = dt.Rows[0]["OTH14"].ToString().Trim();
                    allowance.Other15 = dt.Rows[0]["OTH15"].ToString().Trim();
                    allowance.Prorate = dt.Rows[0]["PRORATE_CODE"].ToString().Trim();
                    // Deduction becomes "-1" when the query result has no DEDUCT_CODE column, so
                    // the property is set in either case.
                    if (dt.Columns.Contains("DEDUCT_CODE"))
                        allowance.Deduction = dt.Rows[0]["DEDUCT_CODE"].ToString().Trim();
                    else
                        allowance.Deduction = "-1";
                    allowance.CrossRate.Value = dt.Rows[0]["CROSS_RATE"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return allowance;
        }

        /// <summary>
        /// Writes new effective dates for a list of other codes and audits each change, or does
        /// nothing when the effective-date table does not exist. No transaction is begun, so each
        /// date update and audit insert stands on its own.
        /// </summary>
        public void SaveOtherCodeEffectiveDate(List<OtherCodeEffDate> code, AccessTokenDB accessToken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accessToken);
            bool istemp = false;
            try
            {
            if (dbconn == null)
            {
                istemp = true;
                dbconn = new DbConnect();
                dbconn.OpenConnection(token);
            }

            ProrateAllowanceDAL dalObj = new ProrateAllowanceDAL();
            // Returning here still runs finally, which closes a temporary connection.
            if (!dalObj.HasTableEffective(dbconn)) return;

            // The current dates are read once before the loop, so old values come from this
            // snapshot and not from rows updated earlier in the loop.
            DataTable dtEffective = dalObj.GetAllEffectiveDate(dbconn);

            if (code.Count > 0)
            {
                for (int i = 0; i < code.Count; i++)
                {
                    string othercode = code[i].OtherCode;
                    DateTime effDate = code[i].EffectiveDate;

                    // Only the first row matching the code is used for the old date.
                    DataRow[] _drs = dtEffective.Select("OTHER_CODE='" + othercode + "'");
                    DateTime oldEffDate = new DateTime();
                    // An empty value or the exact text "01/01/1900" becomes default(DateTime),
                    // meaning no date; any other text is parsed with Convert.ToDateTime under the
                    // current culture.
                    if (_drs != null && _drs.Length > 0)
                        oldEffDate = (!string.IsNullOrEmpty(_drs[0]["EFFECTIVE_DATE"].ToString().Trim())) ? (_drs[0]["EFFECTIVE_DATE"].ToString() == "01/01/1900") ? new DateTime() : Convert.ToDateTime(_drs[0]["EFFECTIVE_DATE"]) : new DateTime();

                    // An existing old date is audited as an update, which AuditEffective skips if
                    // unchanged. A first-time non-default date is audited as an insert. Default on
                    // both sides writes no audit. Period and cycle come from the first list entry
                    // for every code. Example: no old date and a set new date give one INSERT
                    // audit row.
                    if (oldEffDate != new DateTime())
                        AuditEffective(othercode, effDate, oldEffDate, code[0].period.Value, code[0].period.sCycle, accessToken.User, false, dbconn);
                    if (oldEffDate == new DateTime() && code[i].EffectiveDate != new DateTime())
                        AuditEffective(othercode, effDate, oldEffDate, code[0].period.Value, code[0].period.sCycle, accessToken.User, true, dbconn);

                    // The date is written even when it is unchanged or default.
                    dalObj.UpdateEffectiveDate(othercode, effDate, dbconn);
                }
            }
            }
            finally
            {
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Writes one INSERT audit row for PPARA_PR with the allowance code as the new value.
        /// </summary>
        public void InsertAudit(Allowance obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool istemp = false;

            try
            {
                // On a caller's connection, only the encrypt flag is copied from the token; a
                // temporary connection gets the flag before it opens.
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }

                AuditDAL auditDal = new AuditDAL();
                Audit audit = new Audit();

                audit.NewValue = obj.Code;
                audit.Operation = "INSERT";
                audit.Description = "INSERT PRORATE_CODE";
                audit.TranStamp = System.DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.TableName = "PPARA_PR";
                audit.Otherdesciption = "";
                audit.FieldName = "PRORATE_CODE";
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                auditDal.Insert(audit, dbconn);

                if (istemp)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (istemp)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Writes one UPDATE audit row for each listed property whose current value differs from
        /// the stored row.
        /// </summary>
        public void UpdateAudit(Allowance obj, AccessToken accesstoken)
        {
            // The names are matched case-insensitively against the property names of obj's type; a
            // name that matches no property produces no audit.
            List<string> keyList = new List<string>();
            keyList.Add("NPL");
            keyList.Add("Absent");
            keyList.Add("ANL");
            keyList.Add("Sic");
            keyList.Add("NSP");
            keyList.Add("Other1");
            keyList.Add("Other2");
            keyList.Add("Other3");
            keyList.Add("Other4");
            keyList.Add("Other5");
            keyList.Add("Other6");
            keyList.Add("Other7");
            keyList.Add("Other8");
            keyList.Add("Other9");
            keyList.Add("Other10");
            keyList.Add("Other11");
            keyList.Add("Other12");
            keyList.Add("Other13");
            keyList.Add("Other14");
            keyList.Add("Other15");
            keyList.Add("Prorate");
            keyList.Add("Deduction");
       

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool istemp = false;

            try
            {
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }

                Audit audit = new Audit();
                AuditDAL auditDal = new AuditDAL();
                // Loads the stored state by AutoID before anything is compared; since dbconn is
                // set, LoadDataByID runs on this same connection.
                Allowance OldObj = new Allowance();
                OldObj.AutoID = obj.AutoID;
                // If no row matches, OldObj is a fresh Allowance, so properties with non-empty
                // values are all logged as changes.
                OldObj = LoadDataByID(OldObj, accesstoken);

                if (obj != null)
                {
                    Type objType = obj.GetType();
                    System.Reflection.PropertyInfo[] objPro = objType.GetProperties();
                    object str = null;
                    object strold = null;

                    for (int i = 0; i < keyList.Count; i++)
                    {
                        // Each key is tested against every property; str and strold are reset on
                        // each pass, so non-matching properties compare "" with "" and write
                        // nothing.
                        for (int counter = 0; counter < objPro.Length; counter++)
                        {
                            str = null;
                            strold = null;
                            if (keyList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (keyList[i].ToString().Trim().ToUpper().Split('.')[0] == objPro[counter].Name.Trim().ToUpper())
                                {
                                    if (objPro[counter].GetType().IsClass == true)
                                    {
                                        Type objAssignType = objPro[counter].PropertyType;

                                        System.Reflection.PropertyInfo[] objAssignPro = objAssignType.GetProperties();
                                        for (int interCounter = 0; interCounter < objAssignPro.Length; interCounter++)
                                        {
                                            if (keyList[i].ToString().Trim().ToUpper().Split('.')[1] == objAssignPro[interCounter].Name.Trim().ToUpper())
                                            {
                                                str = (objAssignPro[interCounter].GetValue(objPro[counter].GetValue(obj, new object[] { }), new object[] { }));

                                                Type objoldType = OldObj.GetType();
                                                System.Reflection.PropertyInfo[] objOldPro = objoldType.GetProperties();

                                                Type objPropType = objOldPro[counter].PropertyType;

                                                System.Reflection.PropertyInfo[] objOldPropertyInfo = objPropType.GetProperties();
                                                strold = objOldPropertyInfo[interCounter].GetValue(objOldPro[counter].GetValue(OldObj, new object[] { }), new object[] { });

                                                break;
                                            }

                                        }

                                    }
                                    else//if property type not class will go to this section
                                    {
                                        str = (objPro[counter].GetValue(obj, new object[] { }));
                                        Type objoldType = OldObj.GetType();
                                        System.Reflection.PropertyInfo[] objOldPro = objoldType.GetProperties();
                                        strold = objOldPro[counter].GetValue(OldObj, new object[] { });
                                    }
                                }
                            }
                            else
                            {
                                if (keyList[i].ToString().Trim().ToUpper() == objPro[counter].Name.Trim().ToUpper())
                                {
                                    str = (objPro[counter].GetValue(obj, new object[] { }));

                                    // The old value is read by the same index into OldObj's
                                    // properties, which relies on both objects listing their
                                    // properties in the same order.
                                    strold = (OldObj.GetType().GetProperties()[counter].GetValue(OldObj, new object[] { }));
                                }
                            }

                            // Null on either side counts as "", so null against an empty string is
                            // not a change.
                            if (str == null) str = "";
                            if (strold == null) strold = "";

                            // Compares the string forms with a culture-sensitive comparison.
                            // Example: a new NPL of "1" against a stored "0" gives a row with
                            // FieldName NPL, NewValue "1", OldValue "0" and Otherdesciption
                            // "UPDATE [ code ]".
                            if (str.ToString().CompareTo(strold.ToString()) != 0)
                            {
                                audit = new Audit();
                                // For DateTime properties, both values are reformatted after the
                                // comparison as dd/MM/yyyy, and default(DateTime) is shown as
                                // empty.
                                if (objPro[counter].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (str != null)
                                        if (Convert.ToDateTime(str) != new DateTime())
                                            str = Convert.ToDateTime(str).ToString("dd/MM/yyyy");
                                        else
                                            str = "";
                                  
                                        if (strold != null)
                                            if (Convert.ToDateTime(strold) != new DateTime())
                                                strold = Convert.ToDateTime(strold).ToString("dd/MM/yyyy");
                                            else
                                                strold = "";
                                }

                                audit.NewValue = str.ToString().Trim();
                                audit.OldValue = strold.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE PRORATE_CODE";
                                audit.TranStamp = System.DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;

                                audit.TableName = "PPARA_PR".ToUpper();
                                audit.Otherdesciption = "UPDATE [ " + obj.Code + " ]";
                                if (keyList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = keyList[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    // FieldName is the matched property name in upper case.
                                    audit.FieldName = objPro[counter].Name.Trim().ToUpper();
                                }
                                auditDal.Insert(audit, dbconn);
                            }
                        }
                    }
                }
                // On a temporary connection, the audit rows are committed as one unit; with a
                // caller's connection they join the caller's transaction.
                if (istemp)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (istemp)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Writes one DELETE audit row for PPARA_PR with the allowance code as the old value.
        /// </summary>
        public void DeleteAudit(Allowance obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool istemp = false;

            try
            {
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconn == null)
                {
                    istemp = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }

                AuditDAL auditDal = new AuditDAL();
                Audit audit = new Audit();

                audit.OldValue = obj.Code;
                audit.Operation = "DELETE";
                audit.Description = "DELETE PRORATE_CODE";
                audit.TranStamp = System.DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.Otherdesciption = "";
                audit.TableName = "PPARA_PR".ToUpper();
                audit.FieldName = "PRORATE_CODE";
                auditDal.Insert(audit, dbconn);

                if (istemp)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (istemp)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Writes an effective-date audit row on the connection passed in, which hides the dbconn
        /// field; the method opens, commits and closes nothing itself.
        /// </summary>
        public void AuditEffective(string otherCode, DateTime effffDate, DateTime OldEff, string Period, string Cycle, string userId, bool IsInsert, DbConnect dbconn)
        {
            bool istemp = false;

            try
            {
                AuditDAL auditDal = new AuditDAL();
                Audit audit = new Audit();

                audit.TranStamp = System.DateTime.Now;
                audit.User.UserID = userId;
                audit.TableName = "OTHERCODE_EFFDATE";
                audit.Otherdesciption = "";
                audit.Period.Value = Period;
                audit.Cycle.Code = Cycle;
                if (IsInsert)
                {
                    // Dates are written as a short date followed by the code in brackets, and
                    // default(DateTime) is written as empty. Example: code X with a set date gives
                    // the short date then " (X)".
                    audit.NewValue = (effffDate == new DateTime()) ? "" : effffDate.ToShortDateString() + " (" + otherCode + ")";
                    audit.Operation = "INSERT";
                    audit.FieldName = "EFFECTIVE_DATE";
                    audit.Description = "Inert effeciveDate";
                    auditDal.Insert(audit, dbconn);
                }
                else
                {
                    // Update audits are skipped when the old and new dates are equal.
                    if (effffDate != OldEff)
                    {
                        audit.NewValue = (effffDate == new DateTime()) ? "" : effffDate.ToShortDateString() + " (" + otherCode + ")";
                        audit.OldValue = (OldEff == new DateTime()) ? "" : OldEff.ToShortDateString() + " (" + otherCode + ")";
                        audit.Operation = "UPDATE";
                        audit.FieldName = "EFFECTIVE_DATE";
                        audit.Description = "Update effeciveDate";
                        auditDal.Insert(audit, dbconn);
                    }
                }

                if (istemp)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (istemp)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {

                if (istemp)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }
    }
}
