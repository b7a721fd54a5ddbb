/*
 * Loads and saves a payroll profile's miscellaneous settings: the main profile row (working hours,
 * formula codes, ceilings and flags) and its shift, overtime, day-rate, rest-day and leave rows,
 * shaped by country. Each public method borrows the inherited _dbconnect when it is already set,
 * or opens its own connection; the local begin flag records which case applies, and only a method
 * that opened the connection closes it, commits or rolls back. The save methods audit field
 * differences against the stored rows before writing each item. On renames they rewrite
 * report-writer codes through the two private helpers, all inside one transaction.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using Newtonsoft.Json;
using System.Collections.Generic;
using Lorrerex.Misc2;
using System.Reflection;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Business layer for the profile's miscellaneous setup. The _dbconnect it reads, sets and
    /// clears is inherited. Whether that field is null when a method starts decides whether the
    /// method owns the connection and any transaction on it.
    /// </summary>
    public class CompanyMiscParameterBAL : BaseBAL, ICompanyMiscParameterBAL
    {

        /// <summary>
        /// Passes nothing to the base. While _dbconnect is still null at call time, each method
        /// opens a connection for that call and closes it afterwards.
        /// </summary>
        public CompanyMiscParameterBAL()
            : base()
        {

        }
        /// <summary>
        /// Passes an existing connection to the base class. Whenever _dbconnect is non-null at the
        /// start of a method here, that method neither opens nor closes a connection and begins no
        /// transaction, so commit and rollback stay with whoever opened it.
        /// </summary>
        public CompanyMiscParameterBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }

        /// <summary>
        /// Builds a DataSet whose tables come back in a fixed order: day rates, overtime, shifts,
        /// then a rest-day part chosen by proflie.Country.Code. MALAYSIA adds one rest-day table,
        /// for four tables in all. SINGAPORE adds the Singapore rest-day table and then the NPL
        /// setting, for five tables. Any other code adds the rest-day data from PayPara1DAL, for
        /// four tables. Code that reads the tables by position must follow this order. The country
        /// comes from the profile here, not from the access token as in the save methods.
        /// </summary>
        public DataSet LoadDatabyProfileCode(Profile proflie, AccessToken accesstoken)
        {
            // The token is built before any connection exists. It is used only if this call has to
            // open its own connection below.
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PayparaDayRateDAL DayRateDAl = new PayparaDayRateDAL();
            PayparaOverTimeDAL OTDAl = new PayparaOverTimeDAL();
            PayparaShiftDAL ShiftDAl = new PayparaShiftDAL();
            PayPara1DAL ProfileDAL = new PayPara1DAL();
            PayparaRestDayDAL RestDayDAL = new PayparaRestDayDAL();

            PayparaRestDaySgDAL RestDaySgDAL = new PayparaRestDaySgDAL();
            DataSet ds = new DataSet();
            // begin stays false when a connection was already supplied. It marks whether this call
            // owns the connection and must close it in finally.
            bool begin = false;
            try
            {
                // With _dbconnect already set, the reads run on that connection and it is left
                // open. No transaction is started here, since this method only reads.
                if (_dbconnect == null)
                {
                    begin = true;
                    _dbconnect = new DbConnect();
                    _dbconnect.OpenConnection(tok);
                }

                // The child objects on proflie (PayparaDayRate, PayparaOverTime, PayparaShift) are
                // handed to their DALs as lookup keys, one table per call, added in the order
                // described above.
                ds.Tables.Add(DayRateDAl.LoadPayparaDayRateByProfileCode(proflie.PayparaDayRate, _dbconnect));
                ds.Tables.Add(OTDAl.LoadPayparaOverTimeByProfileCode(proflie.PayparaOverTime, _dbconnect));
                ds.Tables.Add(ShiftDAl.LoadPayparaShiftByProfileCode(proflie.PayparaShift, _dbconnect));
                // This is an exact, case-sensitive match. A code such as "Malaysia", or one with
                // trailing spaces, falls through to the final else branch and gets the PayPara1DAL
                // rest-day table.
                if (proflie.Country.Code == "MALAYSIA")
                    ds.Tables.Add(RestDayDAL.LoadRestDayByProflieCode(proflie, _dbconnect));
                else if (proflie.Country.Code == "SINGAPORE")
                {
                    // Singapore profiles get two tables here, the rest days and then the NPL
                    // setting for proflie.Code, which is why the DataSet holds five tables instead
                    // of four.
                    ds.Tables.Add(RestDaySgDAL.LoadRestDayByProflieCode(proflie, _dbconnect));
                    ds.Tables.Add(ProfileDAL.GetNplSetting(proflie.Code, _dbconnect));
                }

                else
                    ds.Tables.Add(ProfileDAL.LoadRestDayByProflieCode(proflie, _dbconnect));

            }
            catch (Exception ex)
            {
                // The caught exception goes back to the caller, but only after finally has closed
                // any connection this call opened.
                throw ex;
            }
            finally
            {
                DayRateDAl = null;
                OTDAl = null;
                ShiftDAl = null;
                ProfileDAL = null;
                RestDaySgDAL = null;
                // Only a connection opened by this call is closed and cleared; a supplied one is
                // left open for its owner. Setting _dbconnect back to null lets the next call on
                // this instance open a fresh connection again.
                if (begin)
                {
                    _dbconnect.CloseConnection();
                    _dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Fills the passed SystemSetting from the first row returned for systemsetting.Profile,
        /// trimming each column into a string property, so Profile must already carry the code to
        /// look up. Fields shared by all countries are copied first. The rest-day ceilings are
        /// copied only for MALAYSIA or SINGAPORE, and GRP_ROUND, ON_OTRDForAllCycle and
        /// NO_MTH_SALARY only for MALAYSIA. For other countries those properties keep whatever they
        /// held before. When no row exists it throws before touching any property.
        /// </summary>
        public void LoadMiscDataByProflieCode(ref SystemSetting systemsetting, AccessToken accesstoken)
        {
            decimal premium;
            premium = decimal.Zero;

            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL profileDAL = new PayPara1DAL();
            DataTable dt = new DataTable();
            bool begin = false;
            try
            {
                // When UpdateAuditMisc calls this during a save, _dbconnect is already open. The
                // read then runs on the save's connection and inside its transaction, and this
                // method leaves that connection open.
                if (_dbconnect == null)
                {
                    begin = true;
                    _dbconnect = new DbConnect();
                    _dbconnect.OpenConnection(tok);
                }
                dt = profileDAL.LoadByProfileCode(systemsetting.Profile, _dbconnect);
                if (dt.Rows.Count > 0)
                {
                    // Only row 0 is used; any further rows returned for the same profile are
                    // ignored.
                    DataRow drow = dt.Rows[0];
                    systemsetting.Profile.Name = drow["PROFILEDESC"].ToString().Trim();
                    systemsetting.hourworkperyear = drow["HRS_WRK_PERYR"].ToString().Trim();
                    systemsetting.dayratefmlrcode = drow["DAYRATE_FMLR_CODE"].ToString().Trim();
                    systemsetting.nplratefmlrcode = drow["NPLRATE_FMLR_CODE"].ToString().Trim();
                    // PREMIUM is parsed with the current culture. A DBNull or empty value prints
                    // as "" and fails the parse, so premium becomes zero instead of throwing. For
                    // example, "1.5" gives 1.5m where '.' is the decimal point, and "" gives 0.
                    if (decimal.TryParse(drow["PREMIUM"].ToString(), out premium))
                    {
                        systemsetting.premium = premium;
                    }
                    else
                    {
                        systemsetting.premium = decimal.Zero;
                    }
                    systemsetting.otratefmlcord = drow["OTRATE_FMLR_CODE"].ToString().Trim();
                    systemsetting.code1 = drow["CODE1"].ToString().Trim();
                    systemsetting.code6 = drow["CODE6"].ToString().Trim();
                    systemsetting.otceilingbasic = drow["OT_CEILING_BASIC"].ToString().Trim();
                    systemsetting.otceilingmin = drow["OT_CEILING_MIN"].ToString().Trim();
                    systemsetting.otceilingmax = drow["OT_CEILING_MAX"].ToString().Trim();
                    systemsetting.othrsceiling = drow["OT_HRS_CEILING"].ToString().Trim();
                    systemsetting.code5 = drow["CODE5"].ToString().Trim();
                    systemsetting.shfavgmonth = drow["SHF_AVG_MTH"].ToString().Trim();
                    systemsetting.code12 = drow["CODE12"].ToString().Trim();
                    systemsetting.code15 = drow["CODE15"].ToString().Trim();
                    systemsetting.onot = drow["ON_OT"].ToString().Trim();
                    systemsetting.onnpl = drow["ON_NPL"].ToString().Trim();
                    systemsetting.onnplhour = drow["ON_NPLHOUR"].ToString().Trim();
                    systemsetting.onabsent = drow["ON_ABSENT"].ToString().Trim();
                    systemsetting.onrestday = drow["ON_RESTDAY"].ToString().Trim();
                    systemsetting.onsfh = drow["ON_SHF"].ToString().Trim();
                    systemsetting.rdround = drow["RD_ROUND"].ToString().Trim();
                    // The country tests compare the access token's Country exactly, without
                    // trimming or case folding, and not the profile's own country.
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        systemsetting.grpround = drow["GRP_ROUND"].ToString().Trim();

                        systemsetting.rdceilingbasic = drow["RD_CEILING_BASIC"].ToString().Trim();
                        systemsetting.rdceilingmin = drow["RD_CEILING_MIN"].ToString().Trim();
                        systemsetting.rdceilingmax = drow["RD_CEILING_MAX"].ToString().Trim();
                        systemsetting.onOTRDForAllCycle = drow["ON_OTRDForAllCycle"].ToString().Trim();
                        // An empty or DBNull NO_MTH_SALARY (both print as "") gives zero. Any
                        // other value goes through Convert.ToDecimal, which throws on non-numeric
                        // text; for example, "12" gives 12m.
                        systemsetting.AnnualSalaryMonth = drow["NO_MTH_SALARY"].ToString().Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(drow["NO_MTH_SALARY"]);
                    }
                    // Singapore takes only the three rest-day ceilings. GRP_ROUND,
                    // ON_OTRDForAllCycle and AnnualSalaryMonth keep their previous values.
                    if (accesstoken.Country == "SINGAPORE")
                    {
                        systemsetting.rdceilingbasic = drow["RD_CEILING_BASIC"].ToString().Trim();
                        systemsetting.rdceilingmin = drow["RD_CEILING_MIN"].ToString().Trim();
                        systemsetting.rdceilingmax = drow["RD_CEILING_MAX"].ToString().Trim();
                    }
                }
                else
                {
                    // Thrown when no row exists for the profile. The catch rethrows it, and when
                    // UpdateAuditMisc calls this inside a save, the error reaches the save's
                    // catch, which rolls back if it owns the transaction.
                    throw new Exception("Global Setup not found.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                profileDAL = null;
                // Only a connection this call opened is closed here; a borrowed one stays open for
                // the save that is still running on it.
                if (begin)
                {
                    _dbconnect.CloseConnection();
                    _dbconnect = null;
                }
            }


        }

        /// <summary>
        /// Saves the main profile row and its child lists as one unit. The profile fields go first,
        /// audited by UpdateAuditMisc, then shifts, overtime, day rates, rest days and leave
        /// settings. Each section loads its stored rows once and compares them with the submitted
        /// items before writing each item. When this call opens the connection it also begins the
        /// transaction, so any exception, including a message from CheckCodeAcross_Allow_OT_SF_RD,
        /// undoes the work done in it. With a supplied connection, commit and rollback are left to
        /// the caller. A null list throws when its Count is read.
        /// </summary>
        public void UpdateCompanyMiscSetupAll(SystemSetting systemobj, List<PayparaShift> lstshift, List<PayparaOverTime> lstpayparaOT, List<PayparaDayRate> lstDayRate, List<PayparaRestDay> lstrestday, List<PayparaRestDaySg> lstrestDaySg, List<PayparaNpl> lstLv, AccessToken accesstoken)
        {



            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL profileDAL = new PayPara1DAL();
            PayparaShiftDAL ShiftDAl = new PayparaShiftDAL();
            PayparaOverTimeDAL OTDAl = new PayparaOverTimeDAL();
            PayparaDayRateDAL DayRateDAl = new PayparaDayRateDAL();
            PayPara1DAL pr1DAL = new PayPara1DAL();
            PayparaRestDaySgDAL restdaysgDAL = new PayparaRestDaySgDAL();
            bool begin = false;
            try
            {
                // Owning the connection also means owning the transaction. TransBegin runs only in
                // this branch, and the matching commit and rollback below are both guarded by
                // begin.
                if (_dbconnect == null)
                {
                    begin = true;
                    _dbconnect = new DbConnect();
                    _dbconnect.OpenConnection(tok);
                    _dbconnect.TransBegin();
                }
                // The setting's country is overwritten from the access token before the audit and
                // the update, so both use the caller's country rather than whatever the object
                // carried.
                systemobj.Profile.Country.Code = accesstoken.Country;
                // This must run before UpdateCompanyMiscSetup. UpdateAuditMisc reads the stored
                // profile on the same connection to get the old values; after the update it would
                // read the new values and record no differences.
                UpdateAuditMisc(systemobj, accesstoken);
                profileDAL.UpdateCompanyMiscSetup(systemobj, _dbconnect);
                DataTable dtOld = new DataTable();
                PayparaShift ParaShit = new PayparaShift();
                PayparaOverTime payOT = new PayparaOverTime();
                PayparaDayRate dayrp = new PayparaDayRate();
                Profile profile = new Profile();
                // These scratch variables are shared by every section below. Oldvalue and NewValue
                // are reset to "" for each column before use, so values from a previous column
                // never leak into a comparison.
                string Oldvalue = string.Empty;
                string NewValue = string.Empty;
                Audit ob = new Audit();
                AuditDAL auditDAL = new AuditDAL();
                #region Shift
                // Only Profile.Code is set on this probe object; it serves as the key for loading
                // the stored shift rows.
                ParaShit.Profile.Code = systemobj.Profile.Code;
                // The stored rows are read once, before any shift is updated. Every comparison
                // below is therefore against the values as they were when this section began, even
                // after earlier items have been written.
                dtOld = ShiftDAl.LoadPayparaShiftByProfileCode(ParaShit, _dbconnect);
                // For each submitted shift, the matching stored row is the one whose trimmed ID
                // text equals AutoID.ToString(). An item with no matching row produces no audit
                // entry but is still written by the update below.
                for (int i = 0; i < lstshift.Count; i++)
                {

                    foreach (DataRow drow in dtOld.Rows)
                    {
                        if (drow["ID"].ToString().Trim() == lstshift[i].AutoID.ToString())
                        {
                            // Every column of the matched row is examined. Oldvalue takes the
                            // submitted item's value and NewValue the stored value. Columns not
                            // named below keep both as empty strings, so they never produce an
                            // audit entry.
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                // SHIFT_DESC is tested by its own if, outside the else-if chain
                                // that follows. None of the chain's names match that column, so
                                // the description values set here reach the comparison unchanged.
                                if (DRow.ColumnName == "SHIFT_DESC")
                                {
                                    Oldvalue = lstshift[i].shiftname;
                                    NewValue = drow[DRow].ToString();
                                }
                                if (DRow.ColumnName == "UNIT")
                                {
                                    Oldvalue = lstshift[i].unit;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "RATE")
                                {
                                    Oldvalue = lstshift[i].rate;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_FUND")
                                {
                                    Oldvalue = lstshift[i].fund;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_TAX")
                                {
                                    Oldvalue = lstshift[i].tax;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_OT")
                                {
                                    Oldvalue = lstshift[i].ot;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_GRP")
                                {
                                    Oldvalue = lstshift[i].grp;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_NPL")
                                {
                                    Oldvalue = lstshift[i].npl;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SOCSO")
                                {
                                    Oldvalue = lstshift[i].socso;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_RD")
                                {
                                    Oldvalue = lstshift[i].rd;
                                    NewValue = drow[DRow].ToString();
                                }
                                // CompareTo works on the untrimmed strings with the current
                                // culture, so any textual difference counts as a change. For
                                // example, a submitted rate "1.5" against a stored "1.50" is
                                // audited, as is "Y " against "Y".
                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {
                                    // A changed shift is checked by CheckCodeAcross_Allow_OT_SF_RD
                                    // with the shift name, the first four characters of
                                    // Period.Value and type "S". Any non-empty message aborts the
                                    // whole save. Period.Value needs at least four characters
                                    // whenever a change is found, or Substring throws.
                                    string checkcode = CheckCodeAcross_Allow_OT_SF_RD(lstshift[i].shiftname, systemobj.Period.Value.Substring(0, 4), "S", _dbconnect);
                                    if (checkcode != string.Empty)
                                    {
                                        throw new Exception(checkcode);
                                    }

                                    // The audit takes the submitted value as NewValue and the
                                    // stored value as OldValue, so it reads from stored to
                                    // submitted. FieldName pairs the column with the submitted
                                    // shift name, for example "RATE [NIGHT]".
                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PPARA_SF";
                                    ob.Otherdesciption = "UPDATE [ " + ParaShit.Profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstshift[i].shiftname + "]";
                                    auditDAL.Insert(ob, _dbconnect);

                                    // A description change renames the report-writer codes. The
                                    // stored description goes in as the old pay code and the
                                    // submitted one as the new pay code. The rest-day types are
                                    // empty, so the helper keys its master update on these pay
                                    // codes.
                                    if (DRow.ColumnName == "SHIFT_DESC")
                                        UpdateReportWrtierValue(NewValue, Oldvalue, "", "", _dbconnect);
                                }
                            }
                        }

                    }
                    // The write happens after the column scan whether or not anything differed.
                    // Singapore uses Update_Sg and every other country uses Update.
                    if (accesstoken.Country == "SINGAPORE")
                        ShiftDAl.Update_Sg(lstshift[i], _dbconnect);
                    else
                        ShiftDAl.Update(lstshift[i], _dbconnect);
                    // A trimmed, case-insensitive difference between the submitted name and
                    // shiftnameOld also renames the linked report codes, looked up by the old
                    // name. For example, "night" against "NIGHT " does not trigger it, but
                    // "NIGHT2" against "NIGHT" does.
                    if (lstshift[i].shiftname.Trim().ToUpper() != lstshift[i].shiftnameOld.Trim().ToUpper())
                    {

                        ReportCodeM_UpdateByPayCode(lstshift[i].shiftname, lstshift[i].shiftnameOld, _dbconnect);
                    }
                }
                #endregion

                #region OT
                // The overtime section follows the shift pattern, using the OT table, type "O" for
                // the cross-check, PPARA_OT in the audit, and OT_DESC as the column that triggers
                // the report-writer rename.
                payOT.Profile.Code = systemobj.Profile.Code;
                dtOld = OTDAl.LoadPayparaOverTimeByProfileCode(payOT, _dbconnect);
                for (int i = 0; i < lstpayparaOT.Count; i++)
                {

                    foreach (DataRow drow in dtOld.Rows)
                    {
                        if (drow["ID"].ToString().Trim() == lstpayparaOT[i].AutoID.ToString())
                        {
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                if (DRow.ColumnName == "OT_DESC")
                                {
                                    Oldvalue = lstpayparaOT[i].otdesc;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "OT_RATE")
                                {
                                    Oldvalue = lstpayparaOT[i].otrate;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "OT_STATUS")
                                {
                                    Oldvalue = lstpayparaOT[i].otstatus;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_FUND")
                                {
                                    Oldvalue = lstpayparaOT[i].fund;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_TAX")
                                {
                                    Oldvalue = lstpayparaOT[i].tax;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_GRP")
                                {
                                    Oldvalue = lstpayparaOT[i].grp;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_NPL")
                                {
                                    Oldvalue = lstpayparaOT[i].npl;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SOCSO")
                                {
                                    Oldvalue = lstpayparaOT[i].socso;
                                    NewValue = drow[DRow].ToString();
                                }
                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {
                                    // An overtime change is checked with type "O". A non-empty
                                    // message throws, and when this call owns the transaction,
                                    // everything written so far, including the profile and all
                                    // shifts, is rolled back.
                                    string checkcode = CheckCodeAcross_Allow_OT_SF_RD(lstpayparaOT[i].otdesc, systemobj.Period.Value.Substring(0, 4), "O", _dbconnect);
                                    if (checkcode != string.Empty)
                                    {
                                        throw new Exception(checkcode);
                                    }

                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PPARA_OT";
                                    ob.Otherdesciption = "UPDATE [ " + payOT.Profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstpayparaOT[i].otdesc + "]";
                                    auditDAL.Insert(ob, _dbconnect);
                                    if (DRow.ColumnName == "OT_DESC")
                                        UpdateReportWrtierValue(NewValue, Oldvalue, "", "", _dbconnect);
                                }
                            }
                        }

                    }
                    // Each overtime item is written unconditionally after its comparison. The
                    // linked report codes are renamed only when otdesc differs from otdescOld,
                    // ignoring case and surrounding spaces.
                    OTDAl.Update(lstpayparaOT[i], _dbconnect);
                    if (lstpayparaOT[i].otdesc.Trim().ToUpper() != lstpayparaOT[i].otdescOld.Trim().ToUpper())
                    {
                        ReportCodeM_UpdateByPayCode(lstpayparaOT[i].otdesc, lstpayparaOT[i].otdescOld, _dbconnect);

                    }
                }
                #endregion

                #region Day_Rate
                // Day rates are compared on DAILY_HOUR only and skip the cross-check and the
                // report renaming. No other day-rate column is audited here, though each item is
                // still passed to DayRateDAl.Update.
                dayrp.Profile.Code = systemobj.Profile.Code;
                dtOld = DayRateDAl.LoadPayparaDayRateByProfileCode(dayrp, _dbconnect);
                for (int i = 0; i < lstDayRate.Count; i++)
                {
                    foreach (DataRow drow in dtOld.Rows)
                    {
                        if (drow["ID"].ToString().Trim() == lstDayRate[i].AutoID.ToString())
                        {
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                if (DRow.ColumnName == "DAILY_HOUR")
                                {
                                    Oldvalue = lstDayRate[i].dailyhour;
                                    NewValue = drow[DRow].ToString();
                                }
                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {


                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PPARA_DR";
                                    ob.Otherdesciption = "UPDATE [ " + dayrp.Profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstDayRate[i].daydesc + "]";
                                    auditDAL.Insert(ob, _dbconnect);
                                }
                            }
                        }

                    }
                    DayRateDAl.Update(lstDayRate[i], _dbconnect);
                }
                #endregion

                #region Rest_Day
                // The rest-day section branches on the token's country, which is trimmed and
                // upper-cased here, unlike the other country checks. INDONESIA compares and writes
                // lstrestday against PayPara1DAL's rest-day data. Every other country reloads
                // dtOld from the Singapore rest-day DAL and uses lstrestDaySg, so the table loaded
                // on the next line is read only by the INDONESIA branch.
                profile.Code = systemobj.Profile.Code;
                dtOld = pr1DAL.LoadRestDayByProflieCode(profile, _dbconnect);
                if (accesstoken.Country.Trim().ToUpper() == "INDONESIA")
                {
                    // Rows are not matched by ID in this branch, so each submitted item is
                    // compared against every stored row. Each difference is audited under PAYPARA1
                    // with the item's desc. For example, two items and three stored rows give six
                    // row comparisons.
                    for (int i = 0; i < lstrestday.Count; i++)
                    {
                        foreach (DataRow drow in dtOld.Rows)
                        {
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                if (DRow.ColumnName == "RESTDAY_FUND")
                                {
                                    Oldvalue = lstrestday[i].restdayfund;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "RESTDAY_TAX")
                                {
                                    Oldvalue = lstrestday[i].restdaytax;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "RESTDAY_OT")
                                {
                                    Oldvalue = lstrestday[i].restdayot;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "RESTDAY_NPL")
                                {
                                    Oldvalue = lstrestday[i].restdaynpl;
                                    NewValue = drow[DRow].ToString();
                                }
                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {

                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PAYPARA1";
                                    ob.Otherdesciption = "UPDATE [ " + profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstrestday[i].desc + "]";
                                    auditDAL.Insert(ob, _dbconnect);
                                }
                            }
                        }
                        pr1DAL.UpdateRestDay(lstrestday[i], _dbconnect);
                    }
                }
                else
                {
                    // Any country other than INDONESIA, Malaysia included, takes this branch. Here
                    // lstrestday is not read at all; only lstrestDaySg is, and its items are
                    // matched to stored rows by ID.
                    dtOld = restdaysgDAL.LoadRestDayByProflieCode(profile, _dbconnect);

                    for (int i = 0; i < lstrestDaySg.Count; i++)
                    {
                        foreach (DataRow drow in dtOld.Rows)
                        {
                            if (drow["ID"].ToString().Trim() == lstrestDaySg[i].ID.ToString())
                            {
                                foreach (DataColumn DRow in dtOld.Columns)
                                {
                                    Oldvalue = "";
                                    NewValue = "";
                                    if (DRow.ColumnName == "RD_DESC")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_DESC;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "FACTOR")
                                    {
                                        // FACTOR is turned into text through the item's ToString.
                                        // Its text form must equal the stored column's text
                                        // exactly, or the column is treated as changed.
                                        Oldvalue = lstrestDaySg[i].FACTOR.ToString();
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "RESTDAY_RATE_TYPE")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_RATE_TYPE;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "RESTDAY_FUND")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_FUND;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "RESTDAY_TAX")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_TAX;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "RESTDAY_OT")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_OT;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "RESTDAY_NPL")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_NPL;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "RESTDAY_MSO")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_MSO;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "RESTDAY_SALARY_TYPE")
                                    {
                                        Oldvalue = lstrestDaySg[i].RESTDAY_SALARY_TYPE;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                    {
                                        // A rest-day change is cross-checked with the submitted
                                        // description and type "R", under the same four-character
                                        // Period.Value rule as shifts.
                                        string checkcode = CheckCodeAcross_Allow_OT_SF_RD(lstrestDaySg[i].RESTDAY_DESC, systemobj.Period.Value.Substring(0, 4), "R", _dbconnect);
                                        if (checkcode != string.Empty)
                                        {
                                            throw new Exception(checkcode);
                                        }

                                        ob = new Audit();
                                        ob.NewValue = Oldvalue.ToString().Trim();
                                        ob.OldValue = NewValue.ToString().Trim();
                                        ob.Operation = "UPDATE";
                                        ob.Description = "UPDATE PROFILECODE";
                                        ob.TranStamp = DateTime.Now;
                                        ob.User.UserID = accesstoken.User.UserID;
                                        ob.Period.Value = systemobj.Period.Value;
                                        ob.Cycle.Code = systemobj.Cycle.Code;
                                        ob.TableName = "PPARA_RD";
                                        ob.Otherdesciption = "UPDATE [ " + profile.Code + " ]";
                                        ob.FieldName = DRow.ColumnName + " [" + lstrestDaySg[i].RESTDAY_DESC + "]";
                                        auditDAL.Insert(ob, _dbconnect);

                                        // A description change also passes the stored and
                                        // submitted RESTDAY_TYPE values. When the stored type is
                                        // non-empty, UpdateReportWrtierValue keys the master
                                        // update on the types; when it is empty, it falls back to
                                        // the descriptions.
                                        if (DRow.ColumnName == "RD_DESC")
                                            UpdateReportWrtierValue(NewValue, Oldvalue, drow["RESTDAY_TYPE"].ToString().Trim(), lstrestDaySg[i].RESTDAY_TYPE, _dbconnect);
                                    }
                                }
                            }

                        }
                        restdaysgDAL.UpdateRestDay(lstrestDaySg[i], _dbconnect);
                    }
                }

                #endregion

                #region Leave_Setting
                // Leave settings are saved only when more than two items are submitted. With zero,
                // one or two items, neither the audit nor UpdateNpl runs, and the stored settings
                // stay as they are.
                if (lstLv.Count > 2)
                {
                    dtOld = profileDAL.GetNplSetting(systemobj.Profile.Code, _dbconnect);
                    for (int i = 0; i < lstLv.Count; i++)
                    {
                        foreach (DataRow drow in dtOld.Rows)
                        {
                            // Leave items are matched by ID, and only IS_FUND and NPLCODE are
                            // compared. The audit's FieldName is the bare column name, and
                            // Otherdesciption carries the submitted NPL code instead of the
                            // profile code.
                            if (drow["ID"].ToString().Trim() == lstLv[i].ID.ToString())
                            {
                                foreach (DataColumn DRow in dtOld.Columns)
                                {
                                    Oldvalue = "";
                                    NewValue = "";
                                    if (DRow.ColumnName == "IS_FUND")
                                    {
                                        Oldvalue = lstLv[i].IsFund;
                                        NewValue = drow[DRow].ToString();
                                    }
                                    else if (DRow.ColumnName == "NPLCODE")
                                    {
                                        Oldvalue = lstLv[i].NplCode.ToString();
                                        NewValue = drow[DRow].ToString();
                                    }
                                    if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                    {

                                        ob = new Audit();
                                        ob.NewValue = Oldvalue.ToString().Trim();
                                        ob.OldValue = NewValue.ToString().Trim();
                                        ob.Operation = "UPDATE";
                                        ob.Description = "UPDATE LEAVE SETTING";
                                        ob.TranStamp = DateTime.Now;
                                        ob.User.UserID = accesstoken.User.UserID;
                                        ob.Period.Value = systemobj.Period.Value;
                                        ob.Cycle.Code = systemobj.Cycle.Code;
                                        ob.TableName = "PPARA_LV";
                                        ob.Otherdesciption = "UPDATE [ " + lstLv[i].NplCode.ToString() + " ]";
                                        ob.FieldName = DRow.ColumnName;
                                        auditDAL.Insert(ob, _dbconnect);
                                    }
                                }
                            }
                        }
                        profileDAL.UpdateNpl(lstLv[i], _dbconnect);
                    }
                }
                #endregion
                // Commit happens only when this call began the transaction. Otherwise the work
                // stays pending in the caller's transaction.
                if (begin)
                {
                    _dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rollback runs only for a transaction this call began, discarding the work done
                // in it; the exception is then passed on. A caller that supplied the connection
                // decides for itself.
                if (begin)
                {
                    _dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                profileDAL = null;
                ShiftDAl = null;
                OTDAl = null;
                DayRateDAl = null;
                pr1DAL = null;
                // The owned connection is closed on both success and failure, after the commit or
                // rollback above.
                if (begin)
                {
                    _dbconnect.CloseConnection();
                    _dbconnect = null;
                }
            }
        }

        /// <summary>
        /// A variant of the full save that writes through the _My DAL methods. It runs the same
        /// profile audit and update first, then shifts, overtime, day rates and rest days. It has
        /// no leave section, no CheckCodeAcross_Allow_OT_SF_RD check and no report-code renaming
        /// when descriptions change. Each section loads its stored rows once before writing its
        /// items. An item without a matching stored ID is written without an audit row. Transaction
        /// ownership follows the same begin rule as UpdateCompanyMiscSetupAll.
        /// </summary>
        public void UpdateCompanyMiscSetupAll_My(SystemSetting systemobj, List<PayparaShift> lstshift, List<PayparaOverTime> lstpayparaOT, List<PayparaDayRate> lstDayRate, List<PayparaRestDay> lstrestday, AccessToken accesstoken)
        {

            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL pr1Dal = new PayPara1DAL();
            PayparaShiftDAL ShiftDAl = new PayparaShiftDAL();
            PayparaOverTimeDAL OTDAl = new PayparaOverTimeDAL();
            PayparaDayRateDAL DayRateDAl = new PayparaDayRateDAL();
            PayparaRestDayDAL restDayDAl = new PayparaRestDayDAL();
            ReportCodeMasterDAL misDAL = new ReportCodeMasterDAL();
            DataTable dtOld = new DataTable();
            bool begin = false;
            try
            {
                if (_dbconnect == null)
                {
                    begin = true;
                    _dbconnect = new DbConnect();
                    _dbconnect.OpenConnection(tok);
                    _dbconnect.TransBegin();
                }
                // As in the full save, the country comes from the token. The profile audit must
                // come before UpdateCompanyMiscSetup so that it still reads the old stored values.
                systemobj.Profile.Country.Code = accesstoken.Country;
                UpdateAuditMisc(systemobj, accesstoken);
                pr1Dal.UpdateCompanyMiscSetup(systemobj, _dbconnect);
                #region Shift
                PayparaShift ParaShit = new PayparaShift();
                PayparaOverTime payOT = new PayparaOverTime();
                PayparaDayRate dayrp = new PayparaDayRate();
                Profile profile = new Profile();
                string Oldvalue = string.Empty;
                string NewValue = string.Empty;
                Audit ob = new Audit();
                AuditDAL auditDAL = new AuditDAL();
                ParaShit.Profile.Code = systemobj.Profile.Code;
                dtOld = ShiftDAl.LoadPayparaShiftByProfileCode(ParaShit, _dbconnect);
                for (int i = 0; i < lstshift.Count; i++)
                {

                    foreach (DataRow drow in dtOld.Rows)
                    {
                        if (drow["ID"].ToString().Trim() == lstshift[i].AutoID.ToString())
                        {
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                // The shift columns compared here form a single else-if chain that
                                // includes IS_VOLUNTARY, IS_EIS, IS_PCB, IS_PCB_FREQ, IS_SDF and
                                // IS_BAITULMAL but not UNIT. A UNIT difference is therefore never
                                // audited by this method.
                                if (DRow.ColumnName == "SHIFT_DESC")
                                {
                                    Oldvalue = lstshift[i].shiftname;
                                    NewValue = drow[DRow].ToString();
                                }

                                else if (DRow.ColumnName == "RATE")
                                {
                                    Oldvalue = lstshift[i].rate;
                                    NewValue = drow[DRow].ToString();
                                }

                                else if (DRow.ColumnName == "IS_TAX")
                                {
                                    Oldvalue = lstshift[i].tax;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_FUND")
                                {
                                    Oldvalue = lstshift[i].fund;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_VOLUNTARY")
                                {
                                    Oldvalue = lstshift[i].voluntary;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SOCSO")
                                {
                                    Oldvalue = lstshift[i].socso;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_EIS")
                                {
                                    Oldvalue = lstshift[i].IS_EIS;
                                    NewValue = drow[DRow].ToString();
                                }

                                else if (DRow.ColumnName == "IS_PCB")
                                {
                                    Oldvalue = lstshift[i].pcb;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_PCB_FREQ")
                                {
                                    Oldvalue = lstshift[i].pcbfreq;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SDF")
                                {
                                    Oldvalue = lstshift[i].sdf;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_OT")
                                {
                                    Oldvalue = lstshift[i].ot;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_RD")
                                {
                                    Oldvalue = lstshift[i].rd;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_GRP")
                                {
                                    Oldvalue = lstshift[i].grp;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_NPL")
                                {
                                    Oldvalue = lstshift[i].npl;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_BAITULMAL")
                                {
                                    Oldvalue = lstshift[i].baitulmal;
                                    NewValue = drow[DRow].ToString();
                                }
                                // A difference is only audited. Nothing is cross-checked here, so
                                // no field change can abort this save at this point.
                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {

                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PPARA_SF";
                                    ob.Otherdesciption = "UPDATE [ " + ParaShit.Profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstshift[i].shiftname + "]";
                                    auditDAL.Insert(ob, _dbconnect);

                                }
                            }
                        }

                    }
                    // Each shift is written through Update_My after the scan, whether or not any
                    // column differed, and for every country.
                    ShiftDAl.Update_My(lstshift[i], _dbconnect);
                }
                #endregion


                #region OT
                // Overtime is compared on the same flag columns as shifts plus OT_STATUS and
                // SDF_MIN, audited under PPARA_OT with the submitted OT description.
                payOT.Profile.Code = systemobj.Profile.Code;
                dtOld = OTDAl.LoadPayparaOverTimeByProfileCode(payOT, _dbconnect);
                for (int i = 0; i < lstpayparaOT.Count; i++)
                {

                    foreach (DataRow drow in dtOld.Rows)
                    {
                        if (drow["ID"].ToString().Trim() == lstpayparaOT[i].AutoID.ToString())
                        {
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                if (DRow.ColumnName == "OT_DESC")
                                {
                                    Oldvalue = lstpayparaOT[i].otdesc;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "OT_RATE")
                                {
                                    Oldvalue = lstpayparaOT[i].otrate;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "OT_STATUS")
                                {
                                    Oldvalue = lstpayparaOT[i].otstatus;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_TAX")
                                {
                                    Oldvalue = lstpayparaOT[i].tax;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_FUND")
                                {
                                    Oldvalue = lstpayparaOT[i].fund;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_VOLUNTARY")
                                {
                                    Oldvalue = lstpayparaOT[i].voluntary;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SOCSO")
                                {
                                    Oldvalue = lstpayparaOT[i].socso;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_EIS")
                                {
                                    Oldvalue = lstpayparaOT[i].IS_EIS;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_PCB")
                                {
                                    Oldvalue = lstpayparaOT[i].pcb;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_PCB_FREQ")
                                {
                                    Oldvalue = lstpayparaOT[i].pcbfreq;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SDF")
                                {
                                    Oldvalue = lstpayparaOT[i].sdf;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_NPL")
                                {
                                    Oldvalue = lstpayparaOT[i].npl;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "SDF_MIN")
                                {
                                    Oldvalue = lstpayparaOT[i].sdfmin;
                                    NewValue = drow[DRow].ToString();
                                }
                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {

                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PPARA_OT";
                                    ob.Otherdesciption = "UPDATE [ " + payOT.Profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstpayparaOT[i].otdesc + "]";
                                    auditDAL.Insert(ob, _dbconnect);
                                }
                            }
                        }

                    }
                    OTDAl.Update_My(lstpayparaOT[i], _dbconnect);
                }
                #endregion

                #region Day_Rate
                // Day rates are again compared on DAILY_HOUR only, audited under PPARA_DR with the
                // item's daydesc, and then passed to DayRateDAl.Update.
                dayrp.Profile.Code = systemobj.Profile.Code;
                dtOld = DayRateDAl.LoadPayparaDayRateByProfileCode(dayrp, _dbconnect);
                for (int i = 0; i < lstDayRate.Count; i++)
                {
                    foreach (DataRow drow in dtOld.Rows)
                    {
                        if (drow["ID"].ToString().Trim() == lstDayRate[i].AutoID.ToString())
                        {
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                if (DRow.ColumnName == "DAILY_HOUR")
                                {
                                    Oldvalue = lstDayRate[i].dailyhour;
                                    NewValue = drow[DRow].ToString();
                                }

                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {

                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PPARA_DR";
                                    ob.Otherdesciption = "UPDATE [ " + dayrp.Profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstDayRate[i].daydesc + "]";
                                    auditDAL.Insert(ob, _dbconnect);
                                }
                            }
                        }

                    }
                    DayRateDAl.Update(lstDayRate[i], _dbconnect);
                }
                #endregion

                #region Rest_Day
                profile.Code = systemobj.Profile.Code;
                // Rest days come from PayparaRestDayDAL for every country in this method. They are
                // matched to lstrestday by AutoID and audited under PPARA_RD with the submitted
                // desc.
                dtOld = restDayDAl.LoadRestDayByProflieCode(profile, _dbconnect);
                for (int i = 0; i < lstrestday.Count; i++)
                {
                    foreach (DataRow drow in dtOld.Rows)
                    {
                        if (drow["ID"].ToString().Trim() == lstrestday[i].AutoID.ToString())
                        {
                            foreach (DataColumn DRow in dtOld.Columns)
                            {
                                Oldvalue = "";
                                NewValue = "";
                                if (DRow.ColumnName == "RD_DESC")
                                {
                                    Oldvalue = lstrestday[i].desc;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "RD_RATE")
                                {
                                    // rate and tax are turned into text through their ToString.
                                    // Their text must equal the stored column's text exactly, or
                                    // the column is treated as changed.
                                    Oldvalue = lstrestday[i].rate.ToString();
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "RD_STATUS")
                                {
                                    Oldvalue = lstrestday[i].RestdayType;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_TAX")
                                {
                                    Oldvalue = lstrestday[i].tax.ToString();
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_FUND")
                                {
                                    Oldvalue = lstrestday[i].fund;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_VOLUNTARY")
                                {
                                    Oldvalue = lstrestday[i].voluntary;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SOCSO")
                                {
                                    Oldvalue = lstrestday[i].socso;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_EIS")
                                {
                                    Oldvalue = lstrestday[i].IS_EIS;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_PCB")
                                {
                                    Oldvalue = lstrestday[i].pcb;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_PCB_FREQ")
                                {
                                        // pcbfreq is formatted with "N2", which gives two decimals
                                        // and group separators in the current culture. For
                                        // example, 1 becomes "1.00" and 1234.5 becomes "1,234.50"
                                        // where a comma groups thousands. A stored value that
                                        // prints differently, such as "1", counts as a change.
                                        Oldvalue = lstrestday[i].pcbfreq.ToString("N2");
                                        NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_SDF")
                                {
                                    Oldvalue = lstrestday[i].sdf;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_OT")
                                {
                                    Oldvalue = lstrestday[i].ot;
                                    NewValue = drow[DRow].ToString();
                                }

                                else if (DRow.ColumnName == "IS_NPL")
                                {
                                    Oldvalue = lstrestday[i].npl;
                                    NewValue = drow[DRow].ToString();
                                }
                                else if (DRow.ColumnName == "IS_BAITULMAL")
                                {
                                    Oldvalue = lstrestday[i].baitulmal;
                                    NewValue = drow[DRow].ToString();
                                }

                                if (Oldvalue.ToString().CompareTo(NewValue.ToString()) != 0)
                                {

                                    ob = new Audit();
                                    ob.NewValue = Oldvalue.ToString().Trim();
                                    ob.OldValue = NewValue.ToString().Trim();
                                    ob.Operation = "UPDATE";
                                    ob.Description = "UPDATE PROFILECODE";
                                    ob.TranStamp = DateTime.Now;
                                    ob.User.UserID = accesstoken.User.UserID;
                                    ob.Period.Value = systemobj.Period.Value;
                                    ob.Cycle.Code = systemobj.Cycle.Code;
                                    ob.TableName = "PPARA_RD";
                                    ob.Otherdesciption = "UPDATE [ " + profile.Code + " ]";
                                    ob.FieldName = DRow.ColumnName + " [" + lstrestday[i].desc + "]";
                                    auditDAL.Insert(ob, _dbconnect);

                                }


                            }
                        }

                    }
                    restDayDAl.UpdateRestDay_My(lstrestday[i], _dbconnect);
                }
                #endregion
                // Commit happens only for a transaction begun here; a supplied connection leaves
                // commit to its owner.
                if (begin)
                {
                    _dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (begin)
                {
                    _dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                pr1Dal = null;
                ShiftDAl = null;
                OTDAl = null;
                DayRateDAl = null;
                restDayDAl = null;
                if (begin)
                {
                    _dbconnect.CloseConnection();
                    _dbconnect = null;
                }
            }
        }


        /// <summary>
        /// Points the report-code master rows of OriginalCode at ChangeCode, and updates report
        /// details that used the old generated code. Rows whose CODE is BASICRATE or PH (trimmed,
        /// any case) only get CODETYPE changed through UpdateByPayCodeOnly. Every other row also
        /// gets a new CODE, HEADER and DESCRIPTION built from ChangeCode and its field type. The
        /// helper runs on the caller's connection and transaction and opens nothing itself. A null
        /// or empty lookup result makes it do nothing.
        /// </summary>
        private void ReportCodeM_UpdateByPayCode(string ChangeCode, string OriginalCode, DbConnect dbconn)
        {
            DataTable dtOld = new DataTable();

            ReportCodeMasterDAL masterCode = new ReportCodeMasterDAL();
            ReportDetailDAL DTaila = new ReportDetailDAL();

            dtOld = masterCode.GetReportCodeByPayCode(OriginalCode, dbconn);

            if (dtOld != null && dtOld.Rows.Count > 0)
            {
                for (int i = 0; i < dtOld.Rows.Count; i++)
                {
                    ReportCodeM MCode = new ReportCodeM();
                    // The upper-cased copy is used only for the BASICRATE/PH test. The copy in its
                    // stored case is what is passed to the report-detail update.
                    string originalCode2 = dtOld.Rows[i]["CODE"].ToString().Trim().ToUpper();
                    string originalCode3 = dtOld.Rows[i]["CODE"].ToString().Trim();
                    MCode.CODETYPE = ChangeCode;
                    // ID must be numeric. Convert.ToInt32 throws on DBNull or non-numeric text,
                    // which aborts the caller's save.
                    MCode.ID = Convert.ToInt32(dtOld.Rows[i]["ID"]);
                    if (originalCode2 == "BASICRATE" || originalCode2 == "PH")
                    {
                        masterCode.UpdateByPayCodeOnly(MCode, dbconn);
                    }
                    else
                    {
                        MCode.FIELDTYPE = dtOld.Rows[i]["FIELDTYPE"].ToString().Trim();
                        // Field types are shortened before names are built: FREQUENCY becomes FREQ
                        // and AMT_EE becomes AMT. Any other type is used as stored.
                        if (MCode.FIELDTYPE == "FREQUENCY") MCode.FIELDTYPE = "FREQ";
                        if (MCode.FIELDTYPE == "AMT_EE") MCode.FIELDTYPE = "AMT";
                        // Only dots become underscores in CODE, while HEADER and DESCRIPTION keep
                        // ChangeCode as given. For example, ChangeCode "OT 1.5" with field type
                        // FREQUENCY gives CODE "OT 1_5_FREQ" and HEADER and DESCRIPTION "OT
                        // 1.5_FREQ"; the space stays in both.
                        MCode.CODE = ChangeCode.Replace('.', '_') + "_" + MCode.FIELDTYPE;
                        MCode.HEADER = ChangeCode + "_" + MCode.FIELDTYPE;
                        MCode.DESCRIPTION = ChangeCode + "_" + MCode.FIELDTYPE;
                        masterCode.UpdateByPayCode(MCode, dbconn);
                        // The detail update receives the new CODE, the new header text, and the
                        // row's previous CODE, trimmed and in its stored case.
                        DTaila.UpdateFromOTAndShiftChangeDesc(MCode.CODE, ChangeCode + "_" + MCode.FIELDTYPE, originalCode3, dbconn);
                    }
                }
            }


        }

        /// <summary>
        /// Writes one PAYPARA1 audit row for each listed property whose value in obj differs from
        /// the stored profile. It loads the stored profile into a fresh SystemSetting through
        /// LoadMiscDataByProflieCode, keyed on obj.Profile.Code. It then reads each listed name
        /// from both objects by reflection and compares their ToString forms. It must run before
        /// the new values are saved. Called with no connection, it opens one and begins its own
        /// transaction; inside a save it reuses the caller's.
        /// </summary>
        public void UpdateAuditMisc(SystemSetting obj, AccessToken accesstoken)
        {
            // Names are matched to property names case-insensitively. A name with a dot, such as
            // "Profile.Code", is resolved as a property of a nested object. A name with no
            // matching property yields no audit row. Properties not in this list, such as the
            // rest-day ceilings, rdround or onOTRDForAllCycle, are never audited here.
            List<string> lst = new List<string>();
            lst.Add("hourworkperyear");
            lst.Add("dayratefmlrcode");
            lst.Add("nplratefmlrcode");
            lst.Add("premium");
            lst.Add("otratefmlcord");
            lst.Add("code1");
            lst.Add("code6");
            lst.Add("grpround");
            lst.Add("otceilingbasic");

            lst.Add("otceilingmin");
            lst.Add("otceilingmax");
            lst.Add("othrsceiling");
            lst.Add("code5");
            lst.Add("onot");
            lst.Add("onnpl");
            lst.Add("onnplhour");
            lst.Add("onabsent");
            lst.Add("onsfh");
            lst.Add("shfavgmonth");
            lst.Add("onrestday");
            lst.Add("code12");
            lst.Add("code15");
            lst.Add("Profile.Code");
            lst.Add("AnnualSalaryMonth");

            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool begin = false;
            try
            {
                // A supplied connection also takes the token's IsEncrypt flag, so the flag matches
                // the token whichever way the connection was obtained.
                if (_dbconnect != null)
                    _dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                if (_dbconnect == null)
                {
                    begin = true;
                    _dbconnect = new DbConnect();
                    _dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    _dbconnect.OpenConnection(tok);
                    _dbconnect.TransBegin();
                }
                Audit ob = new Audit();
                AuditDAL auditDAL = new AuditDAL();

                // oldobj gets only the profile code. LoadMiscDataByProflieCode finds _dbconnect
                // already set and reads on this connection, inside the open transaction. If no
                // stored row exists it throws, and both this audit and any save that called it
                // fail.
                SystemSetting oldobj = new SystemSetting();
                oldobj.Profile.Code = obj.Profile.Code;
                LoadMiscDataByProflieCode(ref oldobj, accesstoken);
                if (obj != null)
                {

                    Type type1 = obj.GetType();
                    PropertyInfo[] oProperty = type1.GetProperties();
                    object ubjclass = null;
                    object nJObject = null;
                    // The outer loop runs over the names and the inner loop over every property of
                    // obj. Each (name, property) pair starts with both values null, so a pair that
                    // does not match ends as two empty strings and writes nothing.
                    for (int f = 0; f < lst.Count; f++)
                    {
                        for (int h = 0; h < oProperty.Length; h++)
                        {
                            ubjclass = null;
                            nJObject = null;
                            // For a dotted name, the part before the dot must equal the property
                            // name and the part after it must name a property of that property's
                            // type. For example, "Profile.Code" matches property Profile, then
                            // Code on the Profile type.
                            if (lst[f].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lst[f].ToString().Trim().ToUpper().Split(new char[] { '.' })[0] == oProperty[h].Name.Trim().ToUpper())
                                {
                                    if (oProperty[h].GetType().IsClass)
                                    {
                                        Type oNode = oProperty[h].PropertyType;
                                        PropertyInfo[] oBProperty = oNode.GetProperties();
                                        for (int j = 0; j < oBProperty.Length; j++)
                                        {
                                            if (lst[f].ToString().Trim().ToUpper().Split(new char[] { '.' })[1] == oBProperty[j].Name.Trim().ToUpper())
                                            {
                                                // The new value is read from obj's nested object,
                                                // and the old value from oldobj's nested object at
                                                // the same indexes h and j. This relies on both
                                                // objects' property lists lining up. A null nested
                                                // object makes GetValue throw.
                                                ubjclass = oBProperty[j].GetValue(oProperty[h].GetValue(obj, null), null);


                                                Type old = oldobj.GetType();
                                                PropertyInfo[] oProperty1 = old.GetProperties();
                                                Type oNode1 = oProperty1[h].PropertyType;
                                                PropertyInfo[] oBProperty1 = oNode1.GetProperties();
                                                nJObject = oBProperty1[j].GetValue(oProperty1[h].GetValue(oldobj, null), null);
                                                // The search stops at the first nested property
                                                // whose name matches.
                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        ubjclass = oProperty[h].GetValue(obj, null);
                                        Type old = oldobj.GetType();
                                        PropertyInfo[] oProperty1 = old.GetProperties();
                                        nJObject = oProperty1[h].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                // A plain name is compared case-insensitively with the property
                                // name. The old value is read by applying property index h of
                                // obj's type to oldobj.
                                if (lst[f].ToString().Trim().ToUpper() == oProperty[h].Name.Trim().ToUpper())
                                {
                                    ubjclass = oProperty[h].GetValue(obj, null);
                                    nJObject = obj.GetType().GetProperties()[h].GetValue(oldobj, null);

                                }
                            }
                            // Nulls become empty strings, so a property that is null on one side
                            // and empty on the other counts as unchanged.
                            if (ubjclass == null) ubjclass = "";
                            if (nJObject == null) nJObject = "";
                            // The comparison is on the ToString forms under the current culture.
                            // For example, a premium of 1.5m against a stored 1.50m prints as
                            // "1.5" and "1.50" and is audited.
                            if (ubjclass.ToString().CompareTo(nJObject.ToString()) != 0)
                            {
                                ob = new Audit();
                                // For DateTime properties, both sides are rewritten as dd/MM/yyyy
                                // before being stored. DateTime's default value (1 January of year
                                // 1) is recorded as an empty string.
                                if (oProperty[h].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (ubjclass != null)
                                    {
                                        DateTime dt = Convert.ToDateTime(ubjclass);
                                        if (dt != new DateTime())
                                        {
                                            dt = Convert.ToDateTime(ubjclass);
                                            ubjclass = dt.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            ubjclass = "";
                                        }
                                    }
                                    if (nJObject != null)
                                    {
                                        DateTime dt = Convert.ToDateTime(nJObject);
                                        if (dt != new DateTime())
                                        {
                                            dt = Convert.ToDateTime(nJObject);
                                            nJObject = dt.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            nJObject = "";
                                        }
                                    }
                                }
                                ob.NewValue = ubjclass.ToString().Trim();
                                ob.OldValue = nJObject.ToString().Trim();
                                ob.Operation = "UPDATE";
                                ob.Description = "UPDATE PROFILECODE";
                                ob.TranStamp = DateTime.Now;
                                ob.User.UserID = accesstoken.User.UserID;
                                ob.Period.Value = obj.Period.Value;
                                ob.Cycle.Code = obj.Cycle.Code;
                                ob.TableName = "PAYPARA1".ToUpper();
                                ob.Otherdesciption = "UPDATE [ " + obj.Profile.Code + " ]";
                                // For a nested name, FieldName keeps only the part before the dot,
                                // so a Profile.Code change is logged as PROFILE. Plain names are
                                // logged upper-cased, for example PREMIUM.
                                if (lst[f].ToString().Trim().ToUpper().Contains("."))
                                {
                                    ob.FieldName = lst[f].ToString().Trim().ToUpper().Split(new char[] { '.' })[0];
                                }
                                else
                                {
                                    ob.FieldName = lst[f].ToString().Trim().ToUpper();
                                }
                                auditDAL.Insert(ob, _dbconnect);
                            }

                        }
                    }
                }
                // The commit applies only when this call opened the connection, which happens when
                // it is used on its own rather than from a save.
                if (begin)
                {
                    _dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (begin)
                {
                    _dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                if (begin)
                {
                    _dbconnect.CloseConnection();
                    _dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Passes obj to PayPara1DAL.UpdateOTCeilingMY with no comparison and no audit row. When no
        /// connection is supplied, that single call runs in a transaction this method begins,
        /// commits on success and rolls back on error.
        /// </summary>
        public void UpdateOTCeilingMY(SystemSetting obj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL profileDAL = new PayPara1DAL();
            bool begin = false;
            try
            {
                if (_dbconnect == null)
                {
                    begin = true;
                    _dbconnect = new DbConnect();
                    _dbconnect.OpenConnection(tok);
                    _dbconnect.TransBegin();
                }
                profileDAL.UpdateOTCeilingMY(obj, _dbconnect);
                if (begin)
                {
                    _dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (begin)
                {
                    _dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                profileDAL = null;
                if (begin)
                {
                    _dbconnect.CloseConnection();
                    _dbconnect = null;
                }
            }


        }

        /// <summary>
        /// Same shape as UpdateOTCeilingMY, but the single DAL call is UpdateRDCeilingMY. Nothing
        /// is audited, and transaction ownership follows the begin flag.
        /// </summary>
        public void UpdateRDCeilingMY(SystemSetting obj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL profileDAL = new PayPara1DAL();
            bool begin = false;
            try
            {
                if (_dbconnect == null)
                {
                    begin = true;
                    _dbconnect = new DbConnect();
                    _dbconnect.OpenConnection(tok);
                    _dbconnect.TransBegin();
                }
                profileDAL.UpdateRDCeilingMY(obj, _dbconnect);
                if (begin)
                {
                    _dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (begin)
                {
                    _dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                profileDAL = null;
                if (begin)
                {
                    _dbconnect.CloseConnection();
                    _dbconnect = null;
                }
            }
        }


        /// <summary>
        /// Renames report-writer codes after a description change. It calls the master and detail
        /// DALs three times each, once per pair: FREQ with FREQUENCY, AMT with AMT_EE, and RATE
        /// with RATE. Callers pass the stored description as OldPayCode and the submitted one as
        /// NewPayCode; rest-day callers also pass the stored and submitted rest-day types. It runs
        /// on the caller's connection and opens nothing.
        /// </summary>
        private void UpdateReportWrtierValue(string OldPayCode, string NewPayCode, string RdOldPayCode, string RdNewPayCode, DbConnect dbconn)
        {

            // The OldData names are built from NewPayCode as given, while the NewData names use
            // NewPayCode with spaces, dots and hyphens turned into underscores. For example,
            // NewPayCode "OT-1.5 X" gives OldDataF "OT-1.5 X_FREQ" and NewDataF "OT_1_5_X_FREQ".
            string OldDataF = NewPayCode + "_FREQ";
            string OldDataA = NewPayCode + "_AMT";
            string OldDataR = NewPayCode + "_RATE";
            string NewDataF = NewPayCode.Replace(' ', '_').Replace('.', '_').Replace('-', '_') + "_FREQ";
            string NewDataA = NewPayCode.Replace(' ', '_').Replace('.', '_').Replace('-', '_') + "_AMT";
            string NewDataR = NewPayCode.Replace(' ', '_').Replace('.', '_').Replace('-', '_') + "_RATE";
            ReportCodeMasterDAL MasterDAL = new ReportCodeMasterDAL();

            #region UpdateInTable REPORT_CODE_MASTER

            // A non-empty stored rest-day type makes the master update receive the two rest-day
            // types in place of the two pay codes. Shift and overtime callers pass empty strings
            // and take the else branch.
            if (RdOldPayCode != string.Empty)
            {
                MasterDAL.UpdateForReportWriter(NewDataF, OldDataF, RdOldPayCode, RdNewPayCode, "FREQUENCY", dbconn);
                MasterDAL.UpdateForReportWriter(NewDataA, OldDataA, RdOldPayCode, RdNewPayCode, "AMT_EE", dbconn);
                MasterDAL.UpdateForReportWriter(NewDataR, OldDataR, RdOldPayCode, RdNewPayCode, "RATE", dbconn);
            }
            else
            {
                MasterDAL.UpdateForReportWriter(NewDataF, OldDataF, OldPayCode, NewPayCode, "FREQUENCY", dbconn);
                MasterDAL.UpdateForReportWriter(NewDataA, OldDataA, OldPayCode, NewPayCode, "AMT_EE", dbconn);
                MasterDAL.UpdateForReportWriter(NewDataR, OldDataR, OldPayCode, NewPayCode, "RATE", dbconn);

            }
            #endregion

            #region UpdateReportDetail

            ReportDetailDAL ReportDetailDAl = new ReportDetailDAL();
            // For each suffix, the detail update receives three names: OldPayCode cleaned of
            // spaces, dots and hyphens, the cleaned NewPayCode name, and NewPayCode as given. For
            // example, OldPayCode "NIGHT 1" and NewPayCode "NIGHT-2" give "NIGHT_1_FREQ",
            // "NIGHT_2_FREQ" and "NIGHT-2_FREQ".
            string OldDataF1 = OldPayCode.Replace(' ', '_').Replace('.', '_').Replace('-', '_') + "_FREQ";
            string OldDataA1 = OldPayCode.Replace(' ', '_').Replace('.', '_').Replace('-', '_') + "_AMT";
            string OldDataR1 = OldPayCode.Replace(' ', '_').Replace('.', '_').Replace('-', '_') + "_RATE";
            ReportDetailDAl.UpdateForReportWriter(OldDataF1, NewDataF, OldDataF, dbconn);
            ReportDetailDAl.UpdateForReportWriter(OldDataA1, NewDataA, OldDataA, dbconn);
            ReportDetailDAl.UpdateForReportWriter(OldDataR1, NewDataR, OldDataR, dbconn);

            #endregion

        }



    }
}
