/*
 * Runs the business rules for payroll allowance codes and several related setups: formula, report,
 * prorate and import rows tied to an allowance, thrift and loan records, allowance matrix
 * mappings, allocation services and variable service points. Most public methods take a DbToken
 * from the access token and open the inherited zo connection only when it is null, often with a
 * transaction. They close it in finally only if they opened it. Because helper methods check zo
 * the same way, nested calls made while zo is open reuse it and its transaction, so their writes
 * commit or roll back with the outer call. Most writes also produce audit rows. Update audits
 * reload the stored record and compare it field by field before the DAL update runs, which is why
 * those audit calls come before the writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.ServiceModel;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Implements the service library's IAllowanceBAL contract. Apart from the helpers that take a
    /// DbConnect parameter, each method decides from zo alone whether it owns the connection, so
    /// calling any of them while zo is set puts it on the caller's connection and transaction.
    /// </summary>
    public class AllowanceBAL : BaseBAL, EpayrollServiceLibrary.IAllowanceBAL
    {
        #region AllowanceBAL
        public AllowanceBAL()
        {

        }

        public AllowanceBAL(DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// Read-only lookup with no transaction. The returned DataSet holds the single table that
        /// the DAL query produces for the given period.
        /// </summary>
        public DataSet LoadCodeandDescriptionbyYear(Period period,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataSet objDS = new DataSet();

            // CreateConnection records whether this call owns zo. Only the owner closes and clears
            // zo in finally, so a caller that opened zo beforehand still has its connection after
            // this returns.
            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDS.Tables.Add(objallowanceDAL.LoadCodeandDescriptionbyYear(period, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// Returns 3 for code BASIC. When the token's country is MALAYSIA it returns 4 for code
        /// HRD. Both happen before any connection is opened. It returns 0 when the code already
        /// exists for the allowance's year and 1 after the allowance and its missing companion rows
        /// are written. A non-empty message from the cross-table code check is thrown, which rolls
        /// the transaction back when this call began it.
        /// </summary>
        public int Insert(Allowance allowance,AccessToken accesstoken)
        {
            bool result = false;
            int output = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            ProrateAllowanceDAL objprorateallowanceDAL = new ProrateAllowanceDAL();
            FormulaCodeDAL objformulacodeDAL = new FormulaCodeDAL();
            ReportCodeMasterDAL objreportcodemasterDAL = new ReportCodeMasterDAL();
            ImportTrxdtDAL objimporttrxDAL = new ImportTrxdtDAL();
            bool CreateConnection = false;
            try
            {
                // The reserved-code checks run before zo is touched. The early return therefore
                // leaves CreateConnection false, and finally has nothing to close or commit.
                if (allowance.Code.ToString() == "BASIC")
                {
                    output = 3;
                    return output;
                }
                if (accesstoken.Country == "MALAYSIA")
                {
                    if (allowance.Code.ToString() == "HRD")
                    {
                        output = 4;
                        return output;
                    }
                }

                // Beginning the transaction here puts every later write into it, including the
                // companion inserts, InsertAudit and the back-pay Audit helper, because those all
                // see zo already set and do not open their own.
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                // The code, the period's year and the "A" argument go to the base-class check. Any
                // non-empty string it returns stops the insert and becomes the exception message,
                // so nothing below runs.
                string cnt = CheckCodeAcross_Allow_OT_SF_RD(allowance.Code, allowance.Period.Year, "A",zo);
                if(cnt!= string.Empty)
                {
                    throw new Exception(cnt);
                }

                // A row for this code and year blocks all writes. Output becomes 0, and the owned
                // transaction is still committed, with nothing written in it.
                result = (objallowanceDAL.GetRowCountByCodeAndYear(allowance, zo) > 0);
                if (!result)
                {
                    // The prorate (PPARA_PR) and import-transaction rows are kept only when
                    // PayrollCustomTORMENEX is "1".
                    if (allowance.Esetup0.PayrollCustomTORMENEX == "1")
                    {
                        // Each companion check stores its outcome in a Has* flag on the allowance.
                        // InsertAudit reads these flags afterwards and writes audit rows only for
                        // tables this call actually inserted into.
                        result = (objprorateallowanceDAL.CountByAllowanceCode(allowance, zo) > 0);
                        allowance.HasPaypara = result;
                        if (!result)
                        {
                            // The prorate row is built from allowance.Profile, not from the
                            // allowance itself, so the caller must fill Profile before calling
                            // Insert.
                            objprorateallowanceDAL.Insert(allowance.Profile, zo);
                        }

                        result = (objimporttrxDAL.CountByAllowanceCode(allowance, zo) > 0);
                        allowance.HasImportTrxDT = result;
                        if (!result)
                        {

                            // The next column sequence is read through a method that reuses zo, so
                            // it sees the same connection and uncommitted transaction as the
                            // inserts around it.
                            allowance.ImportTransaction.Columnseq = GetLatestColumnSequenceFromImporttrxdt(accesstoken);
                            objimporttrxDAL.Insert(allowance.ImportTransaction, zo);
                        }
                    }

                    result = (objformulacodeDAL.CountByAllowanceCode(allowance, zo) > 0);
                    allowance.HasFormulaCode = result;
                    if (!result)
                    {
                        // The formula id is the highest VAID plus one, prefixed with VA and padded
                        // to at least three digits: a stored 12 gives VA013.
                        allowance.FormulaCodeObj.VAID = GetLatestVAIDFromFormulCode(accesstoken);
                        objformulacodeDAL.Insert(allowance.FormulaCodeObj, zo);
                    }

                    result = (objreportcodemasterDAL.CountByAllowanceCode(allowance, zo) > 0);
                    allowance.HasReportCodeM = result;
                    if (!result)
                    {
                        // The report id is the highest ID plus one as text, for example 41 gives
                        // 42. An empty table gives 0000.
                        allowance.ReportCodeMaster.ID = GetLatestReportIDFromReportCodeMaster(accesstoken);
                        objreportcodemasterDAL.Insert(allowance.ReportCodeMaster, zo);
                    }

                    // The allowance row is written only after its formula, report and (under the
                    // setup flag) prorate and import rows exist. A failure in any earlier step
                    // therefore leaves no allowance row once the owned transaction rolls back.
                    objallowanceDAL.Insert(allowance, zo);
                    // For this customer tag an extra column update follows the insert on the same
                    // connection.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        objallowanceDAL.UpdateLorrevexColumn(allowance, zo);
                    }

                    // For LORVEBEX, the Gross Salary allocation mapping is always deleted first, then
                    // re-added only when ProjectCosting is "T". This keeps at most one mapping per
                    // code.
                    if (allowance.CustomizeCompany == "LORVEBEX")
                    {
                        if (allowance.ProjectCosting == "T")
                        {
                            objallowanceDAL.DeleteAllocationMapping("Gross Salary", allowance.Code, zo);
                            objallowanceDAL.InsertAllocationMapping("Gross Salary", allowance.Code, zo);
                        }
                        else
                        {
                            objallowanceDAL.DeleteAllocationMapping("Gross Salary", allowance.Code, zo);
                        }
                    }

                    #region NIPPON
                    // For this customer tag the back-pay setting is chosen by TransType and ID. A
                    // blank TransType deletes the setting, an ID of 0 or more updates it, and a
                    // negative ID inserts it. With action "I", the Audit helper then writes a
                    // single INSERT row carrying AllowBackPay.AllowCode.
                    if (accesstoken.Customize_Company == "NIPPON")
                    {
                        if (allowance.AllowBackPay.TransType.Trim() == string.Empty)
                            objallowanceDAL.DeleteAllowanceBackPay(allowance.Code, zo);
                        else if (allowance.AllowBackPay.ID >= 0)
                            objallowanceDAL.UpdateAllowanceBackPaySetting(allowance.AllowBackPay, zo);
                        else
                            objallowanceDAL.InsertAllownaceBackPaySetting(allowance.AllowBackPay, zo);

                        // Audit -- Nippon
                        Audit(allowance.AllowBackPay, accesstoken.User.UserID, allowance.Period.Value, allowance.Cycle.Code, "I", zo);
                    }
                    #endregion

                    // InsertAudit sees zo already open, so it joins this transaction and neither
                    // commits nor closes on its own.
                    InsertAudit(allowance,accesstoken);
                    output = 1;


                }
                else
                {
                    output = 0;
                }

                // Commit happens only when this call began the transaction. A caller that supplied
                // zo commits or rolls back itself.
                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // When zo came from a caller, no rollback is done here. The rethrown exception is
                // how the caller learns it must undo its transaction.
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return output;


        }

        /// <summary>
        /// Updates an allowance and makes sure its companion rows exist. Formula, report and (for
        /// TORMENEX) prorate and import rows are created when they are missing, and report and import
        /// rows are updated when present.
        /// </summary>
        public void Update(Allowance allowance,AccessToken accesstoken)
        {
            // Unlike Insert, no reserved-code or duplicate check runs before the writes. Every
            // step below writes to the database, within one transaction when this call owns zo.
            bool result = false;

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            ProrateAllowanceDAL objprorateallowanceDAL = new ProrateAllowanceDAL();
            FormulaCodeDAL objformulacodeDAL = new FormulaCodeDAL();
            ReportCodeMasterDAL objreportcodemasterDAL = new ReportCodeMasterDAL();
            ImportTrxdtDAL objimporttrxDAL = new ImportTrxdtDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                if (allowance.Esetup0.PayrollCustomTORMENEX == "1")
                {
                    // The number of import rows for the code decides the branch. With 0 a fresh
                    // column sequence is fetched and a row is inserted. Otherwise the count
                    // itself, as text, becomes Columnseq before the update: one existing row gives
                    // "1".
                    int columnsq = objimporttrxDAL.CountByAllowanceCode(allowance, zo);
                    if (columnsq == 0)
                    {

                        allowance.ImportTransaction.Columnseq = GetLatestColumnSequenceFromImporttrxdt(accesstoken);
                        objimporttrxDAL.Insert(allowance.ImportTransaction, zo);
                    }
                    else
                    {
                        allowance.ImportTransaction.Columnseq = columnsq.ToString();
                        objimporttrxDAL.Update(allowance.ImportTransaction, zo);
                    }

                    // The prorate row is only created when missing and is never updated here, so
                    // later changes to the profile do not reach an existing prorate row through
                    // this method.
                    result = (objprorateallowanceDAL.CountByAllowanceCode(allowance, zo) > 0);
                    if (!result)
                    {
                        objprorateallowanceDAL.Insert(allowance.Profile, zo);
                    }
                }

                // Formula rows are likewise only inserted when missing, with a new VA id. An
                // existing formula row is left unchanged.
                result = (objformulacodeDAL.CountByAllowanceCode(allowance, zo) > 0);
                if (!result)
                {
                    allowance.FormulaCodeObj.VAID = GetLatestVAIDFromFormulCode(accesstoken);
                    objformulacodeDAL.Insert(allowance.FormulaCodeObj, zo);
                }

                result = (objreportcodemasterDAL.CountByAllowanceCode(allowance, zo) > 0);
                if (!result)
                {
                    allowance.ReportCodeMaster.ID = GetLatestReportIDFromReportCodeMaster(accesstoken);
                    objreportcodemasterDAL.Insert(allowance.ReportCodeMaster, zo);

                }
                else
                {
                    // An existing report row is marked with CodeType TRX before it is updated. A
                    // newly inserted row keeps whatever CodeType the caller put on
                    // ReportCodeMaster.
                    allowance.ReportCodeMaster.CodeType = "TRX";
                    objreportcodemasterDAL.Update(allowance.ReportCodeMaster, zo);
                }


                // UpdateAudit must run while the allowance row still holds the old values. It
                // reloads the stored row by AutoID and compares it with the incoming object, so
                // moving the update above it would make both sides equal and record nothing.
                UpdateAudit(allowance, accesstoken);

                if (allowance.CustomizeCompany == "LORVEBEX")
                {
                    if (allowance.ProjectCosting == "T")
                    {
                        objallowanceDAL.DeleteAllocationMapping("Gross Salary", allowance.Code, zo);
                        objallowanceDAL.InsertAllocationMapping("Gross Salary", allowance.Code, zo);
                    }
                    else
                    {
                        objallowanceDAL.DeleteAllocationMapping("Gross Salary", allowance.Code, zo);
                    }
                }
                // CustomizeCompany is overwritten from the access token here, after the LORVEBEX check
                // above. That check therefore used the value sent in by the client.
                allowance.CustomizeCompany = accesstoken.Customize_Company;
                // The allowance row is written with CustomizeCompany taken from the token, as
                // assigned just above.
                objallowanceDAL.Update(allowance, zo);
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    objallowanceDAL.UpdateLorrevexColumn(allowance, zo);
                }
                #region NIPPON
                // Here the Audit helper runs with action "U" before the back-pay write. It reloads
                // the stored setting and writes one row for each difference in PayCode, Factor,
                // CLType or IsAllowDeduct, so it must see the old setting.
                if (accesstoken.Customize_Company == "NIPPON")
                {

                    // Audit -- Nippon
                    Audit(allowance.AllowBackPay, accesstoken.User.UserID, allowance.Period.Value, allowance.Cycle.Code, "U", zo);

                    // The same rule as in Insert picks the back-pay write: a blank TransType
                    // deletes, an ID of 0 or more updates, and a negative ID inserts.
                    if (allowance.AllowBackPay.TransType.Trim() == string.Empty)
                        objallowanceDAL.DeleteAllowanceBackPay(allowance.Code, zo);
                    else if (allowance.AllowBackPay.ID >= 0)
                        objallowanceDAL.UpdateAllowanceBackPaySetting(allowance.AllowBackPay, zo);
                    else
                        objallowanceDAL.InsertAllownaceBackPaySetting(allowance.AllowBackPay, zo);
                }
                #endregion
                if (CreateConnection)
                {
                    zo.TransCommit();
                }


            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Returns 1 for codes PH and AL. It returns 2 when employee allowance rows use the code, 3
        /// when PHtrx has the pay code for the period, 4 when a claim mapping refers to it, and 0
        /// after deletion. The checks run in that order, so a code used both by employees and in
        /// PHtrx returns 2.
        /// </summary>
        public int Delete(Allowance allowance, AccessToken accesstoken)
        {
            bool result;
            int output = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            ProrateAllowanceDAL objprorateallowanceDAL = new ProrateAllowanceDAL();
            FormulaCodeDAL objformulacodeDAL = new FormulaCodeDAL();
            ReportCodeMasterDAL objreportcodemasterDAL = new ReportCodeMasterDAL();
            ImportTrxdtDAL objimporttrxDAL = new ImportTrxdtDAL();
            EmployeeAllowanceDAL employeeallowanceDAL = new EmployeeAllowanceDAL();
            PHtrxDAL objPHTrxDAL = new PHtrxDAL();
            CodeDAL objCodeDAL = new CodeDAL();
            
            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                // These early returns come after the transaction has begun. Nothing has been
                // written at that point, and finally still closes the connection this call opened.
                if (allowance.Code == "PH" || allowance.Code == "AL")
                {
                    return output = 1;
                }

                result = employeeallowanceDAL.AllowanceCodeCount(allowance, zo) > 0;
                if (result)
                {
                    return output = 2;
                }

                result = objPHTrxDAL.CountPayCodeAndPeriod(allowance, zo) > 0;
                if (result)
                {
                    return output = 3;
                }

                result = objCodeDAL.GetClaimMappedCode(allowance.Code, zo) > 0;
                if (result)
                {
                    return output = 4;
                }

                // The allowance and its formula, report, import and prorate rows are all removed.
                // This happens whatever the setup flag, although the DeleteAudit rows for the last
                // two are written only when PayrollCustomTORMENEX is "1".
                objallowanceDAL.Delete(allowance, zo);
                objformulacodeDAL.Delete(allowance, zo);
                objreportcodemasterDAL.Delete(allowance, zo);
                objimporttrxDAL.Delete(allowance, zo);
                objprorateallowanceDAL.Delete(allowance, zo);
                // DeleteAudit reuses zo, so its audit rows belong to this transaction and
                // disappear with it on rollback.
                DeleteAudit(allowance,accesstoken);
                // LORVEBEX and NIPPON cleanup runs when either the token or the allowance carries the
                // company tag.
                if (accesstoken.Customize_Company == "LORVEBEX" || allowance.CustomizeCompany == "LORVEBEX")
                {
                    objallowanceDAL.DeleteAllocationMapping("Gross Salary", allowance.Code, zo);
                }
                #region NIPPON
                if (accesstoken.Customize_Company == "NIPPON" || allowance.CustomizeCompany == "NIPPON")
                {
                    // The back-pay setting is removed by allowance code alone, whatever
                    // AllowBackPay holds.
                    objallowanceDAL.DeleteAllowanceBackPay(allowance.Code, zo);

                    // Audit -- Nippon
                    allowance.AllowBackPay.AllowCode = allowance.Code;
                    // The Audit helper writes AllowBackPay.AllowCode as the deleted value and into
                    // Otherdesciption, which is why the allowance code is copied onto it first.
                    // Action "D" gives one DELETE row.
                    Audit(allowance.AllowBackPay, accesstoken.User.UserID, allowance.Period.Value, allowance.Cycle.Code, "D", zo);
                }
                #endregion
                if (CreateConnection)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                objformulacodeDAL = null;
                objreportcodemasterDAL = null;
                objimporttrxDAL = null;
                objprorateallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return output;
        }

        /// <summary>
        /// Writes INSERT audit rows on the shared connection. One Audit object is reused and only
        /// TableName and FieldName change, so every row carries the allowance code as NewValue.
        /// Companion-table rows are written only where the matching Has* flag is false. The
        /// ALLOWNCE row is always written, so with the setup flag on and nothing pre-existing, five
        /// rows result.
        /// </summary>
        public void InsertAudit(Allowance obj,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool CreateConnection = false;
            try
            {
                // IsEncrypt is copied from the token before any audit write, both onto a reused zo
                // and onto a newly created one before it opens.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                AuditDAL objaudit = new AuditDAL();
                Audit e = new Audit();
                e.NewValue = obj.Code;
                e.Operation = "INSERT";
                e.Description = "INSERT ALLOWANCE";
                e.TranStamp = DateTime.Now;
                e.User.UserID = accesstoken.User.UserID;
                if (obj.Esetup0.PayrollCustomTORMENEX == "1")
                {
                    // HasPaypara and HasImportTrxDT are only set by Insert inside its setup-flag
                    // branch, and this check sits behind the same flag, so the two stay
                    // consistent.
                    if (!obj.HasPaypara)
                    {
                        e.TableName = "PPARA_PR";
                        e.FieldName = "PRORATE_CODE";
                        objaudit.Insert(e, zo);
                    }
                    if (!obj.HasImportTrxDT)
                    {
                        e.TableName = "IMPORTTRXDT";
                        e.FieldName = "PAYCODE";
                        objaudit.Insert(e, zo);
                    }

                }
                if (!obj.HasFormulaCode)
                {
                    e.TableName = "FORMULACODE";
                    e.FieldName = "CODE";
                    objaudit.Insert(e, zo);
                }
                if (!obj.HasReportCodeM)
                {
                    e.TableName = "REPORTCODE_M";
                    e.FieldName = "CODE";
                    objaudit.Insert(e, zo);
                }

                e.TableName = "ALLOWNCE";
                e.FieldName = "ALLOW_CODE";
                objaudit.Insert(e, zo);

                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        public void UpdateAudit(Allowance obj, AccessToken accesstoken)
        {
            // arrList names the Allowance properties to compare, and each is matched to a property
            // name ignoring case. A dotted entry such as BField.Value compares the Value property
            // of the BField object on each side.
            List<string> arrList = new List<string>();
            arrList.Add("ID");
            arrList.Add("Code");
            arrList.Add("Desc");
            arrList.Add("Tax");
            arrList.Add("GLIdentifier");
            arrList.Add("GroupCode");
            
            arrList.Add("BankAllow");
            arrList.Add("Fund");


            arrList.Add("BField.Value");
            arrList.Add("GrossRatePay.Value");
            arrList.Add("Gross");
            // TORMENEX, multi-currency, LORREVEX, ZENNETOR and CHEERS fields are compared only when that
            // setup or customer is active, so fields they do not use never produce audit rows.
            if (obj.Esetup0.PayrollCustomTORMENEX == "1")
            {
                arrList.Add("CrossRate.Value");
                arrList.Add("RATE");
                arrList.Add("Deduction");
                arrList.Add("DayrateFmlyCode.Value");
                arrList.Add("CalcType");
                arrList.Add("RateType");
                arrList.Add("FactorUnit");
            }
            if (obj.Esetup0.Multicurrency == "MULTI")
            {
                arrList.Add("MultiCurrency.Value");
            }
            if (accesstoken.Customize_Company == "LORREVEX")
            {
                arrList.Add("Rate");
                arrList.Add("Amount");
                arrList.Add("MaxAmount");
                arrList.Add("MinAmount");
                arrList.Add("Populate");

            }
            // These names are compared for every allowance, whatever its country. A property that
            // LoadbyAutoID does not fill for the country keeps its default on the stored side, so
            // any incoming value there is recorded as a change.
            arrList.Add("HourlyWage");
            arrList.Add("Custom");
            arrList.Add("Recurring");
            arrList.Add("GRP");
            arrList.Add("MSO");
            arrList.Add("NPItem");
            arrList.Add("NPL");
            arrList.Add("NSP");
            arrList.Add("Shift");
            arrList.Add("OT");
            arrList.Add("Union");
            arrList.Add("VOL");
            arrList.Add("Prorate");
            arrList.Add("PCB");
            arrList.Add("TaxAdjustment");
            arrList.Add("CP21");
            arrList.Add("ExemptCode");
            arrList.Add("ISBONUS");
            arrList.Add("ISSOCSO");
            arrList.Add("ISZAKAT");
            arrList.Add("ISPAYEPF");
            arrList.Add("ISPAY_YT");
            arrList.Add("ISHRD");
            arrList.Add("ISRD");
            arrList.Add("ISBAITULMAL");
            arrList.Add("IS_EIS");
            arrList.Add("CommFund");
            arrList.Add("BMDesc");

            if (accesstoken.Customize_Company == "ZENNETOR")
            {
                arrList.Add("ClaimGL");
                arrList.Add("Other1");
                arrList.Add("Reimb");
            }

            if (accesstoken.Customize_Company == "CHEERS")
            {
                arrList.Add("IsGRHR");
            }

            arrList.Add("IS_JKN");
            arrList.Add("IS_JP");
            arrList.Add("IsValidatePayroll");

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool CreateConnection = false;
            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                Audit e = new Audit();
                AuditDAL objaudit = new AuditDAL();
                // objCurAllowance is the stored copy. LoadbyAutoID fills it by AutoID on the
                // shared zo before Update writes anything, and Country is copied across so the
                // same country-specific columns are loaded as on obj.
                Allowance objCurAllowance = new Allowance();
                objCurAllowance.AutoID = obj.AutoID;
                objCurAllowance.Country = obj.Country;
                LoadbyAutoID(ref objCurAllowance, accesstoken);

                if (obj != null)
                {
                    // For each name in arrList, every property of obj is scanned. Only the
                    // property whose name matches sets value1 (incoming) and value2 (stored). Both
                    // objects are Allowance, so index j refers to the same property on
                    // objCurAllowance.
                    Type _Type = obj.GetType();
                    System.Reflection.PropertyInfo[] _Properties = _Type.GetProperties();

                    Object value1 = null;
                    Object value2 = null;

                    for (int i = 0; i < arrList.Count; i++)
                    {
                        for (int j = 0; j < _Properties.Length; j++)
                        {
                            value1 = null;
                            value2 = null;

                            if (arrList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (arrList[i].ToString().Trim().ToUpper().Split('.')[0] == _Properties[j].Name.Trim().ToUpper())
                                {
                                    if (_Properties[j].GetType().IsClass)
                                    {
                                        Type propertyType = _Properties[j].PropertyType;
                                        System.Reflection.PropertyInfo[] propertyInfos_ = propertyType.GetProperties();

                                        // For a dotted name the nested object's properties are
                                        // searched for the part after the dot. That property is
                                        // read from the incoming and stored nested objects, using
                                        // the same index k on both.
                                        for (int k = 0; k < propertyInfos_.Length; k++)
                                        {
                                            if (arrList[i].ToString().Trim().ToUpper().Split('.')[1] == propertyInfos_[k].Name.Trim().ToUpper())
                                            {
                                                value1 = propertyInfos_[k].GetValue(_Properties[j].GetValue(obj, null), null);
                                         
                                                // 來源
                                                Type _Type_ = objCurAllowance.GetType();
                                                System.Reflection.PropertyInfo[] _Properties_ = _Type_.GetProperties();
                                      
                                                Type propertyType_ = _Properties_[j].PropertyType;
                                                System.Reflection.PropertyInfo[] propertyInfos__ = propertyType_.GetProperties();
                                                value2 = propertyInfos__[k].GetValue(_Properties_[j].GetValue(objCurAllowance, null), null);

                                                break;
                                            }
                                        }


                                    }
                                    else
                                    {
                                        value1 = _Properties[j].GetValue(obj, null);
                                        Type _Type_ = objCurAllowance.GetType();
                                        System.Reflection.PropertyInfo[] _Properties_ = _Type_.GetProperties();
                                        value2 = _Properties_[j].GetValue(objCurAllowance, null);
                                    }

                                }
                            }
                            else
                            {
                                if (arrList[i].ToString().Trim().ToUpper() == _Properties[j].Name.Trim().ToUpper())
                                {
                                    value1 = _Properties[j].GetValue(obj, null);
                                    value2 = objCurAllowance.GetType().GetProperties()[j].GetValue(objCurAllowance, null);
                                }
                            }

                            // Nulls become empty strings, so a null on one side and an empty
                            // string on the other count as equal and write no row.
                            if (value1 == null) value1 = "";
                            if (value2 == null) value2 = "";

                            // Values are compared as text. A decimal stored as 10.00 and sent as
                            // 10 therefore counts as a change and is audited.
                            if (value1.ToString().CompareTo(value2.ToString()) != 0)
                            {
                                e = new Audit();
                                // DateTime values are rewritten as dd/MM/yyyy, and the default
                                // DateTime becomes an empty string, so an unset date is logged as
                                // blank rather than as year 1.
                                if (_Properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (value1 != null)
                                    {
                                        if (Convert.ToDateTime(value1) != default(DateTime))
                                        {
                                            value1 = Convert.ToDateTime(value1).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value1 = "";
                                        }
                                    }

                                    if (value2 != null)
                                    {
                                        if (Convert.ToDateTime(value2) != default(DateTime))
                                        {
                                            value2 = Convert.ToDateTime(value2).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value2 = "";
                                        }
                                    }
                                }

                                e.NewValue = value1.ToString().Trim();
                                e.OldValue = value2.ToString().Trim();
                                e.Operation = "UPDATE";
                                e.Description = "UPDATE ALLOWANCE";
                                e.TranStamp = DateTime.Now;
                                e.User.UserID = accesstoken.User.UserID;
                                e.Period.Value = obj.Period.Value;
                                e.Cycle.Code = obj.Cycle.Code;
                                e.TableName = "ALLOWNCE";

                                // Reimb is logged under the name REIMBURSEMENT. Overwriting
                                // arrList[i] only affects this FieldName, because the matching
                                // property for this entry has already been found.
                                if (arrList[i].ToString().Trim().ToUpper() == "REIMB")
                                    arrList[i] = "REIMBURSEMENT";

                                // FieldName joins the upper-cased name with the allowance code and
                                // AutoID. Desc on code TRN with AutoID 15 gives DESC(TRN,15), and
                                // the dotted BField.Value gives BFIELD(TRN,15).
                                if (arrList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    e.FieldName = arrList[i].ToString().Trim().ToUpper().Split('.')[0] + "(" + obj.Code + "," + obj.AutoID.ToString() + ")";
                                }
                                else
                                {
                                    e.FieldName = arrList[i].ToString().Trim().ToUpper() + "(" + obj.Code + "," + obj.AutoID.ToString() + ")";
                                }
                                // Each differing field becomes its own audit row inserted on zo,
                                // so one update can add many rows, all in the same transaction.
                                objaudit.Insert(e, zo);
                            }

                        }
                    }
                }

                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        


        /// <summary>
        /// Writes DELETE audit rows for ALLOWNCE, FORMULACODE and REPORTCODE_M, plus PPARA_PR and
        /// IMPORTTRXDT when PayrollCustomTORMENEX is "1". This mirrors the tables Delete clears.
        /// </summary>
        public void DeleteAudit(Allowance obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool CreateConnection = false;
            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                AuditDAL objaudit = new AuditDAL();
                // One Audit object is reused for every row. Each carries the allowance code as
                // OldValue plus obj's period and cycle, and only TableName and FieldName change
                // between inserts.
                Audit e = new Audit();
                e.OldValue = obj.Code;
                e.Operation = "DELETE";
                e.Description = "DELETE ALLOWANCE";
                e.TranStamp = DateTime.Now;
                e.User.UserID = accesstoken.User.UserID;
                e.Period.Value = obj.Period.Value;
                e.Cycle.Code = obj.Cycle.Code;
                e.TableName = "ALLOWNCE";
                e.FieldName = "ALLOW_CODE";
                objaudit.Insert(e, zo);

                e.TableName = "FORMULACODE";
                e.FieldName = "CODE";
                objaudit.Insert(e, zo);

                e.TableName = "REPORTCODE_M";
                e.FieldName = "CODE";
                objaudit.Insert(e, zo);

                // Under the setup flag two more rows are written, giving five in all, against
                // three without it.
                if (obj.Esetup0.PayrollCustomTORMENEX == "1")
                {
                    e.TableName = "PPARA_PR";
                    e.FieldName = "PRORATE_CODE";
                    objaudit.Insert(e, zo);

                    e.TableName = "IMPORTTRXDT";
                    e.FieldName = "PAYCODE";
                    objaudit.Insert(e, zo);

                }

                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Fills the passed allowance from the first row returned for its AutoID and throws
        /// "Allowance Not Found" when there is none. Country.Name on the allowance chooses which
        /// country columns are read, so Country must be set before the call, as UpdateAudit does.
        /// </summary>
        public void LoadbyAutoID(ref Allowance allowance, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataTable objDT = new DataTable();
            // test receives the parsed RATE. Its initial 0 is overwritten by TryParse whichever
            // way it goes.
            decimal test;
            test = 0.0M;

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDT = objallowanceDAL.LoadByAutoID(allowance, zo);
                if (objDT.Rows.Count > 0)
                {
                    allowance.Code = objDT.Rows[0]["ALLOW_CODE"].ToString().Trim();
                    allowance.Desc = objDT.Rows[0]["DESC"].ToString().Trim();
                    // MY reads BMDESC here and the larger group of statutory flags below. SG reads
                    // only IS_RD, and ID reads the exemption code and two untrimmed flags. Any
                    // other country leaves those properties as they were.
                    if (allowance.Country.Name == "MY")
                    {
                        allowance.BMDesc = objDT.Rows[0]["BMDESC"].ToString().Trim();
                    }
                    allowance.GLIdentifier = objDT.Rows[0]["GL_IDENTIFIER"].ToString().Trim();
                    allowance.GroupCode = objDT.Rows[0]["GROUPCODE"].ToString().Trim();
                    allowance.RptCode = objDT.Rows[0]["RPTCODE"].ToString().Trim();
                    allowance.BankAllow = objDT.Rows[0]["BACKALLOW"].ToString().Trim();
                    allowance.BField.Value = objDT.Rows[0]["BFIELD"].ToString().Trim();
                    allowance.GrossRatePay.Value = objDT.Rows[0]["IS_GROSS_RATEPAY"].ToString().Trim();
                    allowance.Gross = objDT.Rows[0]["IS_GROSS"].ToString().Trim();
                    allowance.CrossRate.Value = objDT.Rows[0]["CROSS_RATE"].ToString().Trim();
                    // A RATE value that decimal.TryParse rejects, such as an empty string from a
                    // null column, becomes 0 rather than throwing.
                    if (decimal.TryParse(objDT.Rows[0]["RATE"].ToString(), out test))
                    {
                        allowance.Rate = test;
                    }
                    else
                    {
                        allowance.Rate = 0;
                    }
                    allowance.Deduction = objDT.Rows[0]["IS_DEDUCTION"].ToString().Trim();
                    allowance.DayrateFmlyCode.Value = objDT.Rows[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
                    allowance.CalcType = objDT.Rows[0]["CALC_TYPE"].ToString().Trim();
                    allowance.RateType = objDT.Rows[0]["RATE_TYPE"].ToString().Trim();
                    allowance.FactorUnit = objDT.Rows[0]["FACTOR_UNIT"].ToString().Trim();
                    allowance.MultiCurrency.Value = objDT.Rows[0]["MULTI_CURR"].ToString().Trim();
                    allowance.HourlyWage = objDT.Rows[0]["IS_HOURLY_WAGE"].ToString().Trim();
                    allowance.Custom = objDT.Rows[0]["IS_CUSTOM"].ToString().Trim();
                    allowance.Recurring = objDT.Rows[0]["IS_RECURRING"].ToString().Trim();
                    allowance.GRP = objDT.Rows[0]["IS_GRP"].ToString().Trim();
                    allowance.MSO = objDT.Rows[0]["IS_MSO"].ToString().Trim();
                    allowance.NPItem = objDT.Rows[0]["IS_NPITEM"].ToString().Trim();
                    allowance.NPL = objDT.Rows[0]["IS_NPL"].ToString().Trim();
                    allowance.NSP = objDT.Rows[0]["IS_NSP"].ToString().Trim();
                    allowance.Shift = objDT.Rows[0]["IS_SHIFT"].ToString().Trim();
                    allowance.OT = objDT.Rows[0]["IS_OT"].ToString().Trim();
                    allowance.Union = objDT.Rows[0]["IS_UNION"].ToString().Trim();
                    allowance.Tax = objDT.Rows[0]["IS_TAX"].ToString().Trim();
                    allowance.Fund = objDT.Rows[0]["IS_FUND"].ToString().Trim();
                    allowance.SickLv = objDT.Rows[0]["IS_SICK_LV"].ToString().Trim();
                    allowance.IS_OED_GROSSWAGE = objDT.Rows[0]["IS_OED_GROSSWAGE"].ToString().Trim();
                    if (allowance.Country.Name == "SG")
                    {

                        allowance.ISRD = objDT.Rows[0]["IS_RD"].ToString().Trim();
                    }
                    if (allowance.Country.Name == "MY")
                    {
                        allowance.ISBONUS = objDT.Rows[0]["IS_BONUS"].ToString().Trim();
                        allowance.ISSOCSO = objDT.Rows[0]["IS_SOCSO"].ToString().Trim();
                        allowance.ISZAKAT = objDT.Rows[0]["IS_ZAKAT"].ToString().Trim();
                        allowance.ISPAYEPF = objDT.Rows[0]["IS_ADDEPF"].ToString().Trim();
                        allowance.ISPAY_YT = objDT.Rows[0]["IS_PCB_FREQ"].ToString().Trim();
                        allowance.ISHRD = objDT.Rows[0]["IS_HRD"].ToString().Trim();
                        allowance.ISRD = objDT.Rows[0]["IS_RD"].ToString().Trim();
                        allowance.IS_EIS = objDT.Rows[0]["IS_EIS"].ToString().Trim();
                        allowance.ISBAITULMAL = objDT.Rows[0]["IS_BAITULMAL"].ToString().Trim();
                        allowance.ExemptCode = objDT.Rows[0]["TAX_EXEMPT_CODE"].ToString().Trim();
                        allowance.CP21 = objDT.Rows[0]["IS_CP21_22A"].ToString().Trim();
                    }
                    if (allowance.Country.Name == "ID")
                    {
                        allowance.ExemptCode = objDT.Rows[0]["TAX_EXEMPT_CODE"].ToString().Trim();
                        allowance.IS_JKN = objDT.Rows[0]["IS_JKN"].ToString();
                        allowance.IS_JP = objDT.Rows[0]["IS_JP"].ToString();
                    }
                    // This branch tests the CustomizeCompany already on the allowance, not the
                    // token, so ProjectCosting is only loaded when the caller set that tag
                    // beforehand.
                    if (allowance.CustomizeCompany == "LORVEBEX")
                    {
                        allowance.ProjectCosting = objDT.Rows[0]["IS_PROJECT_COST"].ToString().Trim();
                    }
                    allowance.VOL = objDT.Rows[0]["IS_VOL"].ToString().Trim();
                    allowance.Prorate = objDT.Rows[0]["IS_PRORATE"].ToString().Trim();
                    allowance.PCB = objDT.Rows[0]["IS_PCB"].ToString().Trim();
                    // An empty EA_IRA becomes 0. Any other value goes through Convert.ToInt16, so
                    // a value outside the Int16 range or not numeric throws and the whole load
                    // fails.
                    allowance.TaxAdjustment = (objDT.Rows[0]["EA_IRA"].ToString() != "" ? Convert.ToInt16(objDT.Rows[0]["EA_IRA"]) : 0);
                    // Prorate and isProRate are both filled from the same IS_PRORATE column.
                    allowance.isProRate = objDT.Rows[0]["IS_PRORATE"].ToString().Trim();
                    allowance.IsValidatePayroll = objDT.Rows[0]["IS_VALIDATE_PAYROLL"].ToString().Trim();

                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        allowance.ISBONUS = objDT.Rows[0]["IS_BONUS"].ToString().Trim();
                        // For LORREVEX, empty amount columns become 0 instead of failing conversion.
                        allowance.MaxAmount = objDT.Rows[0]["MAX_AMT"].ToString() == "" ? 0 : Convert.ToDecimal(objDT.Rows[0]["MAX_AMT"]);
                        allowance.MinAmount = objDT.Rows[0]["MIN_AMT"].ToString() == "" ? 0 : Convert.ToDecimal(objDT.Rows[0]["MIN_AMT"]);
                        allowance.Amount = objDT.Rows[0]["AMOUNT"].ToString() == "" ? 0 : Convert.ToDecimal(objDT.Rows[0]["AMOUNT"]);
                        allowance.Populate = objDT.Rows[0]["POPULATE"].ToString().Trim();
                    }
                    if (accesstoken.Customize_Company == "ZENNETOR")
                    {
                        // These two columns are only read for this customer tag, and the column
                        // must exist in the query result for the indexer to succeed.
                        allowance.ClaimGL = objDT.Rows[0]["IS_CLAIM_GL"] != null ? objDT.Rows[0]["IS_CLAIM_GL"].ToString().Trim() : "";
                        allowance.Reimb = objDT.Rows[0]["IS_REIMBURSEMENT"] != null ? objDT.Rows[0]["IS_REIMBURSEMENT"].ToString().Trim() : "";
                    }

                    if (accesstoken.Customize_Company == "SASS")
                    {
                        allowance.IS_CLAIM_GST = objDT.Rows[0]["IS_CLAIM_GST"] != null ? objDT.Rows[0]["IS_CLAIM_GST"].ToString().Trim() : "";
                    }

                    if (accesstoken.Customize_Company == "CHEERS")
                    {
                        allowance.IsGRHR = objDT.Rows[0]["IS_GRHR"].ToString();
                    }

                    if (accesstoken.Customize_Company == "FLEX")
                    {
                        allowance.Is_SalaryComponent = objDT.Rows[0]["IS_SALARY_COMPONENT"].ToString();
                    }

                    #region NIPPON
                    // For this tag a second query replaces objDT with the back-pay setting. When
                    // it returns no row, a fresh AllowBackPay with its default values is still
                    // assigned to the allowance.
                    if (accesstoken.Customize_Company == "NIPPON")
                    {
                        AllowBackPay Backpay = new AllowBackPay();
                        objDT = objallowanceDAL.GetAllowanceBackPaySetting(allowance.Code, zo);
                        if (objDT != null && objDT.Rows.Count > 0)
                        {
                            Backpay.PayCode = objDT.Rows[0]["PAYCODE"].ToString();
                            // An empty FACTOR becomes 0. Other values are converted with
                            // Convert.ToDecimal.
                            Backpay.Factor = objDT.Rows[0]["FACTOR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(objDT.Rows[0]["FACTOR"]);
                            Backpay.CLType = objDT.Rows[0]["C_L_TYPE"].ToString();
                            Backpay.TransType = objDT.Rows[0]["TRANSTYPE"].ToString();
                            Backpay.IsAllowDeduct = objDT.Rows[0]["ALLOW_DEDUCT"].ToString();
                            // This ID is what Insert and Update later test: 0 or more sends the
                            // setting to an update rather than an insert.
                            Backpay.ID = Convert.ToInt32(objDT.Rows[0]["ID"]);
                        }
                        allowance.AllowBackPay = Backpay;
                    }
                    #endregion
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
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Runs the same code-and-year count that Insert uses for its duplicate test, so a true
        /// result here means Insert would return 0.
        /// </summary>
        public bool AllowanceCodeExists(Allowance allowance,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            bool result = false;

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                result = (objallowanceDAL.GetRowCountByCodeAndYear(allowance, zo) > 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns two tables: index 0 holds the allowances for the period and index 1 the latest
        /// year found in the allowance table.
        /// </summary>
        public DataSet LoadByYear(Period period,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataSet objDS = new DataSet();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDS.Tables.Add(objallowanceDAL.LoadByYear(period, zo));
                objDS.Tables.Add(objallowanceDAL.GetLatestYearFromAllownace(zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// An Is_Active of "T" selects the active-only query. Any other value, including empty,
        /// returns all unique codes for the year.
        /// </summary>
        public DataSet LoadUniqueAllowanceCodeByYear(Allowance allowance, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataSet objDS = new DataSet();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                if (allowance.Is_Active == "T")
                    objDS.Tables.Add(objallowanceDAL.LoadUniqueAndActiveOnlyAllowanceCodeByYear(allowance, zo));
                else
                    objDS.Tables.Add(objallowanceDAL.LoadUniqueAllowanceCodeByYear(allowance, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// SearchType C searches by code and D by description. Any other value throws "Search By
        /// Not Found". The search text overwrites Code or Desc on the passed allowance, so the
        /// caller's object keeps it afterwards.
        /// </summary>
        public DataSet LoadByYearandSearchandRowRange(Allowance allowance, Search search, RowRange rowrange, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataSet objDS = new DataSet();
            DataTable dt = new DataTable();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                if (search.SearchType == "C")
                {
                    allowance.Code = search.SearchParam;
                    dt = objallowanceDAL.LoadByAllowCodeAndYearRowRange(allowance, rowrange, zo);
                }
                else if (search.SearchType == "D")
                {
                    allowance.Desc = search.SearchParam;
                    dt = objallowanceDAL.LoadByAllowDescAndYearRowRange(allowance, rowrange, zo);
                }
                else
                {
                    throw new Exception("Search By Not Found");
                }
                objDS.Tables.Add(dt);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// Sets obj.COUNTRY from the token before the query, and passes the token's customer tag to
        /// the DAL. No rows give an empty list rather than null.
        /// </summary>
        public List<AllowanceSetup> LoadDataForAllowanceSetupGrid(AllowanceSetup obj, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataTable objDS = new DataTable();
            List<AllowanceSetup> Rtnobj = new List<AllowanceSetup>();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                obj.COUNTRY = accesstoken.Country;
                objDS = objallowanceDAL.LoadDataForAllowanceSetupGrid(obj, accesstoken.Customize_Company, zo);
                if (objDS != null && objDS.Rows.Count > 0)
                {
                    // CollectionHelper.ConvertTo maps each row of the table to an AllowanceSetup.
                    // The table is disposed right after, since only the list is returned.
                    Rtnobj = Lorrerex.eSolution.ePayroll.BO.CollectionHelper.ConvertTo<AllowanceSetup>(objDS);
                }
                objDS.Dispose();


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            obj = null;
            return Rtnobj;
        }

        /// <summary>
        /// Uses the same C/D dispatch as the row-range load, and also overwrites Code or Desc, so
        /// the count matches the pages that load returns.
        /// </summary>
        public int SearchCount(Allowance allowance, Search search, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            int cnt = 0;
            DataTable dt = new DataTable();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                if (search.SearchType == "C")
                {
                    allowance.Code = search.SearchParam;
                    cnt = objallowanceDAL.GetRowCountByCodeAndYearSearch(allowance, zo);
                }
                else if (search.SearchType == "D")
                {
                    allowance.Desc = search.SearchParam;
                    cnt = objallowanceDAL.GetRowCountByDescAndYearSearch(allowance, zo);
                }
                else
                {
                    throw new Exception("Search By Not Found");
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Uses the same PHtrx pay-code-and-period count that makes Delete return 3.
        /// </summary>
        public bool AllowanceCodeExistsInPHTRXTable(Allowance allowance,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL objPHTrxDAL = new PHtrxDAL();
            bool result = false;

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                result = objPHTrxDAL.CountPayCodeAndPeriod(allowance, zo) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objPHTrxDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same employee allowance count that makes Delete return 2.
        /// </summary>
        public bool AllowanceCodeExistsInEmployeeAllowance(Allowance allowance,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeAllowanceDAL empallowanceDAL = new EmployeeAllowanceDAL();
            bool result = false;

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                result = empallowanceDAL.AllowanceCodeCount(allowance, zo) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return result;
        }

        //Insert into FormulaCode table

        public string GetLatestVAIDFromFormulCode(AccessToken accesstoken)
        {
            // Builds the next formula id from the highest VAID: "VA" plus that number plus one,
            // left-padded to three digits. 7 gives VA008, while 999 gives VA1000 because PadLeft
            // never trims. No row returns an empty string, and a VAID that int.Parse rejects
            // throws.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FormulaCodeDAL objformulacodeDAL = new FormulaCodeDAL();
            DataTable objDT = new DataTable();
            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDT = objformulacodeDAL.GetLatestVAIDFromForumlaCode(zo);
                if (objDT.Rows.Count > 0)
                {
                    string temp = "VA";
                    int temp1 = int.Parse(objDT.Rows[0]["VAID"].ToString().Trim()) + 1;
                    return temp + temp1.ToString().PadLeft(3, '0');
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objformulacodeDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return "";
        }

        /// <summary>
        /// A single insert with no transaction of its own. When a caller has zo open, it runs
        /// inside the caller's transaction.
        /// </summary>
        public void InsertFormulaCode(FormulaCode formulacode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FormulaCodeDAL objformulacodeDAL = new FormulaCodeDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objformulacodeDAL.Insert(formulacode, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objformulacodeDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        //Insert into ReportCodeMaster table

        public string GetLatestReportIDFromReportCodeMaster(AccessToken accesstoken)
        {
            // Reads the highest report ID and returns it plus one as text.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ReportCodeMasterDAL objreportcodemasterDAL = new ReportCodeMasterDAL();
            DataTable objDT = new DataTable();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDT = objreportcodemasterDAL.GetLatestReportIDFromReportCodeMaster(zo);
                if (objDT.Rows.Count > 0)
                {
                    int temp1 = int.Parse(objDT.Rows[0]["ID"].ToString().Trim()) + 1;
                    return temp1.ToString();
                }
                // An empty table yields the text 0000, which is then used as the ID of the first
                // report row.
                return "0000";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objreportcodemasterDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public void InsertReportCodeMaster(ReportCodeMaster reportcodemaster, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ReportCodeMasterDAL objreportcodemasterDAL = new ReportCodeMasterDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objreportcodemasterDAL.Insert(reportcodemaster, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objreportcodemasterDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        //Insert into ImportTrxdt table

        public string GetLatestColumnSequenceFromImporttrxdt(AccessToken accesstoken)
        {
            // Returns the DAL's string unchanged. finally still closes an owned connection after
            // the return value has been obtained.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ImportTrxdtDAL objimporttrxDAL = new ImportTrxdtDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                return objimporttrxDAL.GetLatestColumnSequenceFromImportTrxdt(zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objimporttrxDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// A single import-row insert with no transaction of its own.
        /// </summary>
        public void InsertImportTraxdt(ImportTransaction importtanx, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ImportTrxdtDAL objimporttrxDAL = new ImportTrxdtDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objimporttrxDAL.Insert(importtanx, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objimporttrxDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        //Insert into PPARA_PR table

        public void InsertPParaPR(Profile profile,AccessToken accesstoken)
        {
            // Inserts the prorate row built from a profile, the same call Insert makes under the
            // setup flag.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ProrateAllowanceDAL objprorateallowanceDAL = new ProrateAllowanceDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objprorateallowanceDAL.Insert(profile, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objprorateallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Builds a report data set of three named tables: AllowanceMasterTable from the DAL,
        /// CompanyTable with one companyname row, and UserID with one row holding the caller's user
        /// id.
        /// </summary>
        public DataSet LoadAllowanceDeductList(Company company, List<Allowance> allowances, Period period, ReportUtility reportutility, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL allowanceDAL = new AllowanceDAL();
            CompanyDAL objCompDAL = new CompanyDAL();
            DataSet objDS = new DataSet();
            DataTable objDT;

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDT = allowanceDAL.LoadAllowanceDeductList(allowances, reportutility, period, zo);
                objDT.TableName = "AllowanceMasterTable";
                objDS.Tables.Add(objDT);

                //Company
                objDT = new DataTable();
                objDT.TableName = "CompanyTable";
                objDT.Columns.Add("companyname");
                // The result of LoadNamebyCode becomes the only value of the single row added to
                // CompanyTable.
                objDT.Rows.Add(objCompDAL.LoadNamebyCode(company, zo));
                objDS.Tables.Add(objDT);

                objDT = new DataTable();
                objDT.TableName = "UserID";
                objDT.Columns.Add("UserID");
                objDT.Rows.Add(accesstoken.User.UserID);
                objDS.Tables.Add(objDT);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objCompDAL = null;
                allowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// The first table holds allowances with the NSP setting active. The profile's NSP fields
        /// (OT, shift, rest and formula) are filled in place from the first PayPara1 row when one
        /// exists, and left as they were otherwise.
        /// </summary>
        public DataSet LoadAllowanceByNSPActive(ref Allowance allowance, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL allowDAL = new AllowanceDAL();
            PayPara1DAL payPara1DAL = new PayPara1DAL();
            DataSet objDS = new DataSet();
            DataTable objDT = new DataTable();

            bool IsConnectionCreated = false;
            try
            {
                if (zo == null)
                {
                    IsConnectionCreated = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                objDT = allowDAL.LoadAllowanceByNSPActive(allowance, zo);
                objDS.Tables.Add(objDT);

                objDT = new DataTable();
                objDT = payPara1DAL.LoadNSPDataByProfileCode(allowance.Profile, zo);
                if (objDT != null && objDT.Rows.Count > 0)
                {
                    allowance.Profile.otSNP = objDT.Rows[0]["OT_NSP"].ToString().Trim();
                    allowance.Profile.shiftNSP = objDT.Rows[0]["SHF_NSP"].ToString().Trim();
                    allowance.Profile.restNSP = objDT.Rows[0]["REST_NSP"].ToString().Trim();
                    allowance.Profile.nspFormaula.Value = objDT.Rows[0]["NSP_FORMULA"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                allowDAL = null;
                payPara1DAL = null;
                if (IsConnectionCreated)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// Updates the NSP setting of each listed allowance and then the profile, all in one
        /// transaction when this call owns zo. A normal return gives 0, and a failure reaches the
        /// caller as the rethrown exception.
        /// </summary>
        public int UpdateNSP(List<Allowance> allowlst, Profile profile, AccessToken accesstoken)
        {
            int cnt = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL allowanceDAL = new AllowanceDAL();
            PayPara1DAL payPara1DAL = new PayPara1DAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                int i;
                for (i = 0; i < allowlst.Count; i++)
                {
                    allowanceDAL.UpdateNSP(allowlst[i], zo);
                }

                payPara1DAL.UpdateNSP(profile, zo);

                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                cnt = 1;
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                allowanceDAL = null;
                payPara1DAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return cnt;
        }

        /// <summary>
        /// The thrift and loan row is inserted first, then InsertAuditThrifAndLoan logs its fields
        /// on the same zo, so both commit or roll back together.
        /// </summary>
        public void InsertThrifAndLoan(ThrifAndLoanSetup obj, AccessToken accesstoken)
        {

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ThrifAndLoanDAL objDAL = new ThrifAndLoanDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                objDAL.Insert(obj, zo);
                InsertAuditThrifAndLoan(obj, accesstoken);

                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rollback happens only when this call opened the connection. The exception is
                // always passed on to the caller.
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// An empty CODE means removal: the audit is written as DELETE, then the row is deleted.
        /// Otherwise the audit is written as UPDATE before the update. The audit comes first in
        /// both paths because it reloads the stored row to find the old values.
        /// </summary>
        public void UpdateThrifAndLoan(ThrifAndLoanSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ThrifAndLoanDAL objDAL = new ThrifAndLoanDAL();
            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                if (obj.CODE == string.Empty)
                {
                    UpdateAuditThrifAndLoan(obj, "DELETE", "DELETE THRIFT AND LOAN", accesstoken);
                    objDAL.Delete(obj, zo);
                }
                else
                {
                    UpdateAuditThrifAndLoan(obj, "UPDATE", "UPDATE THRIFT AND LOAN", accesstoken);
                    objDAL.Update(obj, zo);
                }
                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Returns the first matching record, or a blank ThrifAndLoanSetup when the query gives no
        /// rows, so callers get an object rather than null on a miss.
        /// </summary>
        public ThrifAndLoanSetup LoadDataForThrifAndLoan(ThrifAndLoanSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ThrifAndLoanDAL objallowanceDAL = new ThrifAndLoanDAL();
            DataTable objDS = new DataTable();
            List<ThrifAndLoanSetup> Rtnobj = new List<ThrifAndLoanSetup>();
            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                objDS = objallowanceDAL.LoadDataForTriefAndLoan(obj, zo);
                if (objDS != null && objDS.Rows.Count > 0)
                {
                    Rtnobj = Lorrerex.eSolution.ePayroll.BO.CollectionHelper.ConvertTo<ThrifAndLoanSetup>(objDS);
                }
                else
                {
                    Rtnobj.Add(new ThrifAndLoanSetup());
                }
                return Rtnobj[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Writes six INSERT rows, one each for CODE, LOAN, INTEREST, DEPOSIT, SUBSCRIPT and TOTAL,
        /// with a fresh Audit per row carrying the employee number, period and cycle.
        /// </summary>
        public void InsertAuditThrifAndLoan(ThrifAndLoanSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool CreateConnection = false;
            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                AuditDAL objaudit = new AuditDAL();
                Audit e = new Audit();

                for (int i = 0; i < 6; i++)
                {
                    e = new Audit();
                    if (i == 0)
                    {
                        e.NewValue = obj.CODE;
                        e.FieldName = "CODE";
                    }
                    if (i == 1)
                    {
                        e.NewValue = obj.LOAN.ToString();
                        e.FieldName = "LOAN";
                    }
                    if (i == 2)
                    {
                        e.NewValue = obj.INTEREST.ToString();
                        e.FieldName = "INTEREST";
                    }
                    if (i == 3)
                    {
                        e.NewValue = obj.DEPOSIT.ToString();
                        e.FieldName = "DEPOSIT";
                    }
                    if (i == 4)
                    {
                        e.NewValue = obj.SUBSCRIPT.ToString();
                        e.FieldName = "SUBSCRIPT";
                    }
                    if (i == 5)
                    {
                        e.NewValue = obj.TOTAL.ToString();
                        e.FieldName = "TOTAL";
                    }

                    e.Empno = obj.EMP_NO;
                    e.Operation = "INSERT";
                    e.Description = "INSERT THRIFTLOAN";
                    e.TranStamp = DateTime.Now;
                    e.User.UserID = accesstoken.User.UserID;
                    e.TableName = "THRIFTLOAN";
                    e.Period.Value = obj.Period.Value;
                    e.Cycle.Code = obj.Cycle.Code;
                    objaudit.InsertWithEmpNo(e, zo, false);
                }

                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Compares eight fields of the incoming record with the one stored for its EMP_NO. The
        /// operation name and description come from the caller, so the delete path records its
        /// differences under DELETE.
        /// </summary>
        public void UpdateAuditThrifAndLoan(ThrifAndLoanSetup obj, string Op, string OpDesc, AccessToken accesstoken)
        {
            List<string> arrList = new List<string>();
            arrList.Add("ID");
            arrList.Add("CODE");
            arrList.Add("EMP_NO");
            arrList.Add("SUBSCRIPT");
            arrList.Add("LOAN");
            arrList.Add("INTEREST");
            arrList.Add("DEPOSIT");
            arrList.Add("TOTAL");

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool CreateConnection = false;
            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                Audit e = new Audit();
                AuditDAL objaudit = new AuditDAL();
                ThrifAndLoanDAL objDAL = new ThrifAndLoanDAL();
                ThrifAndLoanSetup objCurThrifAndLoanSetup = new ThrifAndLoanSetup();
                objCurThrifAndLoanSetup.EMP_NO = obj.EMP_NO;
                // The stored record is loaded through LoadDataForThrifAndLoan on the shared zo.
                // When nothing is stored it is a blank object, and then every field with a value
                // on the incoming side is logged as changed.
                objCurThrifAndLoanSetup = LoadDataForThrifAndLoan(objCurThrifAndLoanSetup, accesstoken);
                if (obj != null)
                {
                    Type _Type = obj.GetType();
                    System.Reflection.PropertyInfo[] _Properties = _Type.GetProperties();

                    Object value1 = null;
                    Object value2 = null;

                    for (int i = 0; i < arrList.Count; i++)
                    {
                        for (int j = 0; j < _Properties.Length; j++)
                        {
                            value1 = null;
                            value2 = null;

                            if (arrList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (arrList[i].ToString().Trim().ToUpper().Split('.')[0] == _Properties[j].Name.Trim().ToUpper())
                                {
                                    if (_Properties[j].GetType().IsClass)
                                    {
                                        Type propertyType = _Properties[j].PropertyType;
                                        System.Reflection.PropertyInfo[] propertyInfos_ = propertyType.GetProperties();

                                        for (int k = 0; k < propertyInfos_.Length; k++)
                                        {
                                            if (arrList[i].ToString().Trim().ToUpper().Split('.')[1] == propertyInfos_[k].Name.Trim().ToUpper())
                                            {
                                                value1 = propertyInfos_[k].GetValue(_Properties[j].GetValue(obj, null), null);

                                                // 來源
                                                Type _Type_ = objCurThrifAndLoanSetup.GetType();
                                                System.Reflection.PropertyInfo[] _Properties_ = _Type_.GetProperties();

                                                Type propertyType_ = _Properties_[j].PropertyType;
                                                System.Reflection.PropertyInfo[] propertyInfos__ = propertyType_.GetProperties();
                                                value2 = propertyInfos__[k].GetValue(_Properties_[j].GetValue(objCurThrifAndLoanSetup, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        value1 = _Properties[j].GetValue(obj, null);
                                        Type _Type_ = objCurThrifAndLoanSetup.GetType();
                                        System.Reflection.PropertyInfo[] _Properties_ = _Type_.GetProperties();
                                        value2 = _Properties_[j].GetValue(objCurThrifAndLoanSetup, null);
                                    }
                                }
                            }
                            else
                            {
                                if (arrList[i].ToString().Trim().ToUpper() == _Properties[j].Name.Trim().ToUpper())
                                {
                                    value1 = _Properties[j].GetValue(obj, null);
                                    value2 = objCurThrifAndLoanSetup.GetType().GetProperties()[j].GetValue(objCurThrifAndLoanSetup, null);
                                }
                            }

                            if (value1 == null) value1 = "";
                            if (value2 == null) value2 = "";

                            if (value1.ToString().CompareTo(value2.ToString()) != 0)
                            {
                                e = new Audit();
                                if (_Properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (value1 != null)
                                    {
                                        if (Convert.ToDateTime(value1) != default(DateTime))
                                        {
                                            value1 = Convert.ToDateTime(value1).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value1 = "";
                                        }
                                    }

                                    if (value2 != null)
                                    {
                                        if (Convert.ToDateTime(value2) != default(DateTime))
                                        {
                                            value2 = Convert.ToDateTime(value2).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value2 = "";
                                        }
                                    }
                                }

                                e.Empno = obj.EMP_NO;
                                e.NewValue = value1.ToString().Trim();
                                e.OldValue = value2.ToString().Trim();
                                e.Operation = Op;
                                e.Description = OpDesc;
                                e.TranStamp = DateTime.Now;
                                e.User.UserID = accesstoken.User.UserID;
                                e.Period.Value = obj.Period.Value;
                                e.Cycle.Code = obj.Cycle.Code;
                                e.TableName = "THRIFTLOAN";

                                if (arrList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    // FieldName adds the record's CODE and ID: LOAN on code TL1
                                    // with ID 8 gives LOAN(TL1,8).
                                    e.FieldName = arrList[i].ToString().Trim().ToUpper().Split('.')[0] + "(" + obj.CODE + "," + obj.ID.ToString() + ")";
                                }
                                else
                                {
                                    e.FieldName = arrList[i].ToString().Trim().ToUpper() + "(" + obj.CODE + "," + obj.ID.ToString() + ")";
                                }

                                objaudit.InsertWithEmpNo(e, zo, false);
                            }
                        }
                    }
                }
                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Writes one DELETE row holding the record's CODE as the old value, tagged with its
        /// employee number.
        /// </summary>
        public void DeleteAuditThriftAndLoan(ThrifAndLoanSetup obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool CreateConnection = false;
            try
            {
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                AuditDAL objaudit = new AuditDAL();
                Audit e = new Audit();
                e.Empno = obj.EMP_NO;
                e.OldValue = obj.CODE;
                e.Operation = "DELETE";
                e.Description = "DELETE THRIFTLOAN";
                e.TranStamp = DateTime.Now;
                e.User.UserID = accesstoken.User.UserID;
                e.Period.Value = obj.Period.Value;
                e.Cycle.Code = obj.Cycle.Code;
                e.TableName = "THRIFTLOAN";
                e.FieldName = "CODE";
                objaudit.InsertWithEmpNo(e, zo, false);

                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public DataSet LoadUniqueAllowanceCodeByYearAndRate(Allowance allowance, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataSet objDS = new DataSet();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDS.Tables.Add(objallowanceDAL.LoadUniqueAllowanceCodeByYearAndRate(allowance, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// Returns the AMOUNT of the first row for the code and year, or 0 when there is no row.
        /// </summary>
        public decimal GetBonusAmountByAllowanceCode( string AllowCode , int Year , AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            decimal iAmt;
            iAmt = 0;

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                DataTable dt = objallowanceDAL.GetAmountByAllowanceCodeAndYear(AllowCode,Year,zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    iAmt = Convert.ToDecimal(dt.Rows[0]["AMOUNT"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return iAmt;
        }

        /// <summary>
        /// A null fieldName returns null without querying. A row whose value is DBNull returns an
        /// empty string, and no row returns null, so callers can tell a missing row from an empty
        /// value.
        /// </summary>
        public object GetFieldValue(string fieldName, Dictionary<string, object> condition, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                if (fieldName == null) return null;

                DataTable dt = objallowanceDAL.GetFieldValue(fieldName, condition, zo);
                if (dt != null && dt.Rows.Count > 0)
                {

                    return dt.Rows[0][fieldName] is DBNull ? "" : dt.Rows[0][fieldName];
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return null;
        }

        /// <summary>
        /// A null or empty name list, or a query with no rows, returns null instead of an empty
        /// table.
        /// </summary>
        public DataTable GetFieldValues(List<string> fieldNames, Dictionary<string, object> condition, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                if (fieldNames == null || fieldNames.Count == 0) return null;

                DataTable dt = objallowanceDAL.GetFieldValues(fieldNames, condition, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return null;

        }

        public DataSet LoadByYearAndCode(Allowance allow, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            DataSet objDS = new DataSet();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                objDS.Tables.Add(objallowanceDAL.LoadByCodeAndYear(allow, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

        /// <summary>
        /// Inserts or updates the report row the same way Update does, then writes only the
        /// description change to the allowance, with CustomizeCompany taken from the token.
        /// </summary>
        public void UpdateAllowDesc(Allowance allowance, AccessToken accesstoken)
        {
            bool result = false;

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL objallowanceDAL = new AllowanceDAL();
            ReportCodeMasterDAL objreportcodemasterDAL = new ReportCodeMasterDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                result = (objreportcodemasterDAL.CountByAllowanceCode(allowance, zo) > 0);
                if (!result)
                {
                    allowance.ReportCodeMaster.ID = GetLatestReportIDFromReportCodeMaster(accesstoken);
                    objreportcodemasterDAL.Insert(allowance.ReportCodeMaster, zo);
                }
                else
                {
                    allowance.ReportCodeMaster.CodeType = "TRX";
                    objreportcodemasterDAL.Update(allowance.ReportCodeMaster, zo);
                }
                allowance.CustomizeCompany = accesstoken.Customize_Company;
                objallowanceDAL.UpdateAllowDesc(allowance, zo);

                if (CreateConnection)
                {
                    zo.TransCommit();
                }


            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objallowanceDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Items with an ID above 0 are updated and the rest inserted. The update audit runs before
        /// the write because it reloads the stored mapping by ID. The insert audit runs after,
        /// since it only records the new values.
        /// </summary>
        public void SaveAllowMap(List<AllowMapping> lsobj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowMappingDAL objallowmappingDAL = new AllowMappingDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                for (int i = 0; i < lsobj.Count; i++)
                {
                    if (lsobj[i].ID > 0)
                    {
                        UpdateAuditAllowMap(lsobj[i], zo, accesstoken.User.UserID);
                        objallowmappingDAL.Update(lsobj[i], zo);
                    }
                    else
                    {
                        objallowmappingDAL.Insert(lsobj[i], zo);
                        InsertAuditAllowMap(lsobj[i], zo, accesstoken.User.UserID);
                    }
                }
                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objallowmappingDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public void DeleteAllowMap(AllowMapping obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowMappingDAL objallowmappingDAL = new AllowMappingDAL();
            EmployeeAllowanceDAL objEmployeeAllowanceDAL = new EmployeeAllowanceDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                // The mapping is deleted before the related employee allowance rows are processed,
                // all in one transaction when this call owns zo.
                objallowmappingDAL.Delete(obj.ID, zo);

                // Each row returned by this DAL call, with EMP_NO, ALLOW_CODE and AMT, gets its
                // own DELETE audit row under the mapping's period and cycle.
                DataTable dtAllowMaps = objEmployeeAllowanceDAL.DeleteEmpAlowFromAllowanceMatrixByMatrixID(obj.ID,zo);
                //remove existing employee allowance from the allowance tables when user use maintain matrix
                if (dtAllowMaps != null && dtAllowMaps.Rows.Count > 0)
                {
                    for (int i = 0; i < dtAllowMaps.Rows.Count; i++)
                    {
                        Employee emp = new Employee();
                        emp.Period = obj.Period;
                        emp.Cycle = obj.Cycle;
                        emp.No = dtAllowMaps.Rows[i]["EMP_NO"].ToString();
                        emp.Allow_code = dtAllowMaps.Rows[i]["ALLOW_CODE"].ToString();
                        emp.Amount = dtAllowMaps.Rows[i]["AMT"].ToString() == "" ? 0 : Convert.ToDouble(dtAllowMaps.Rows[i]["AMT"]);
                        DeleteAuditEmpAllowMap(emp, zo, accesstoken.User.UserID);
                        // After the loop, obj.ALLOW_CODE holds the code from the last returned
                        // row. DeleteAuditAllowMap then writes that code as the mapping's
                        // ALLOW_CODE.
                        obj.ALLOW_CODE = emp.Allow_code.Trim();
                    }
                }
                DeleteAuditAllowMap(obj, zo, accesstoken.User.UserID);
                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objallowmappingDAL = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public DataSet LoadAllowMap(AllowMapping obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowMappingDAL objallowmappingDAL = new AllowMappingDAL();
            DataSet objDS = new DataSet();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                // Reads the mappings for the employee type, pay type and year of obj.Period.
                objDS.Tables.Add(objallowmappingDAL.LoadByEmpTypeAndPayType(obj.EMPTYPE, obj.PAYTYPE, obj.Period.Year, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objallowmappingDAL = null;
                zo.CloseConnection();
                zo = null;
            }
            return objDS;
        }

        /// <summary>
        /// Loads the employees that match the mapping's pay type and tenure rule, then applies the
        /// allowance matrix to each one inside a single transaction when this call owns zo.
        /// </summary>
        public void GetEmployeeForMatrixTable(AllowMapping obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            EmployeeAllowanceDAL objEmployeeAllowanceDAL = new EmployeeAllowanceDAL();

            bool result = false;
            try
            {
                if (zo == null)
                {
                    result = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                //Load list of employees
                DataTable dtEmp = employeeDAL.GetEmpNobyPayTypeAndTenureService(obj, zo);
                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    for (int i = 0; i < dtEmp.Rows.Count; i++)
                    {
                        // Each employee is processed with the mapping's emp type and pay type and
                        // the period's value and cycle, on the same zo, so a failure for one
                        // employee rolls back all of them when this call owns the transaction.
                        ProcessMatrixAllowance(obj.EMPTYPE, obj.PAYTYPE, dtEmp.Rows[i]["EMP_NO"].ToString(), obj.Period.Value, obj.Period.sCycle, accesstoken.User.UserID, zo);
                    }
                }

                if (result)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (result)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                employeeDAL = null;
                if (result)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Applies the allowance matrix to one employee on the given connection. For every mapping
        /// row of the employee type, pay type and year, it writes an employee allowance row plus
        /// its audit rows. Unless IsNewEmp is true, existing rows for the same matrix ID are
        /// deleted first, so running it again replaces rather than duplicates.
        /// </summary>
        public void ProcessMatrixAllowance(string EmpType, string PayType, string EmpNo, string Period, string Cycle, string UserID, DbConnect dbconn, bool IsNewEmp = false)
        {
            AllowMappingDAL objallowmappingDAL = new AllowMappingDAL();
            EmployeeAllowanceDAL objEmployeeAllowanceDAL = new EmployeeAllowanceDAL();

            //Load the Allowance matrix
            DataTable dtAllowMaps = objallowmappingDAL.LoadByEmpTypeAndPayType(EmpType, PayType, Period.Substring(0, 4), dbconn);
            if (dtAllowMaps != null && dtAllowMaps.Rows.Count > 0)
            {
                for (int j = 0; j < dtAllowMaps.Rows.Count; j++)
                {
                    Employee objemp = new Employee();
                    objemp.No = EmpNo;
                    objemp.Period.Year = Period.Substring(0, 4);
                    objemp.Period.sCycle = Cycle;
                    objemp.Allow_code = dtAllowMaps.Rows[j]["ALLOW_CODE"].ToString().Trim();
                    objemp.Is_pcb = dtAllowMaps.Rows[j]["ALLOWTYPE"].ToString().Trim();
                    // These fields get fixed values for every matrix row: currency SGD, no
                    // repayments, zero total and incremental, pay monthly T and a StartDate of
                    // DateTime(0).
                    objemp.Curr_code = "SGD";
                    objemp.RepaymentTime = 0;
                    objemp.Amt = Convert.ToDouble(dtAllowMaps.Rows[j]["AMOUNT"]);
                    objemp.Total_amount = 0;
                    objemp.Incremental = 0;
                    // A DBNull date leaves EffDate at its default. An empty value or the text
                    // 01/01/1900 gives DateTime(0). Anything else is parsed with
                    // Convert.ToDateTime.
                    if (!(dtAllowMaps.Rows[j]["EFFDATE"] == System.DBNull.Value))
                        objemp.EffDate = (!string.IsNullOrEmpty(dtAllowMaps.Rows[j]["EFFDATE"].ToString().Trim()) ? dtAllowMaps.Rows[j]["EFFDATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtAllowMaps.Rows[j]["EFFDATE"]) : new DateTime(0) : new DateTime(0));
                    if (!(dtAllowMaps.Rows[j]["ENDDATE"] == System.DBNull.Value))
                        objemp.EndDate = (!string.IsNullOrEmpty(dtAllowMaps.Rows[j]["ENDDATE"].ToString().Trim()) ? dtAllowMaps.Rows[j]["ENDDATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtAllowMaps.Rows[j]["ENDDATE"]) : new DateTime(0) : new DateTime(0));
                    objemp.StartDate = (new DateTime(0));
                    objemp.Is_paymonthly = "T";
                    objemp.MATRIX_ID = Convert.ToInt32(dtAllowMaps.Rows[j]["ID"]);
                    objemp.Period.Value = Period;
                    objemp.Cycle.Code = Cycle;
                    // The delete is skipped for a new employee, who has no matrix rows yet.
                    // Otherwise the employee's rows for this matrix ID are removed before the
                    // insert.
                    if (!IsNewEmp)
                        objEmployeeAllowanceDAL.DeleteEmpAlowFromAllowanceMatrixByIDAndEmpNo(objemp.MATRIX_ID, EmpNo, dbconn);
                    objEmployeeAllowanceDAL.InsertEmpAlw(objemp, dbconn);
                    // The audit is written per inserted row on the same connection.
                    InsertAuditEmpAllowMap(objemp, dbconn, UserID);
                }
            }
            else
            {
		          // With no matrix rows for the type and year, an existing employee's rows are
		          // removed through the DAL by employee number, and nothing is inserted.
		          if (!IsNewEmp)
	                objEmployeeAllowanceDAL.DeleteEmpAlowFromAllowanceAndEmpNo(EmpNo, dbconn);
				
            }
        }

        #region Audit
        /// <summary>
        /// Writes four INSERT rows for the mapping: EMPTYPE, PAYTYPE, ALLOW_CODE and AMOUNT. One
        /// Audit object is reused, and only NewValue and FieldName change between inserts.
        /// </summary>
        protected void InsertAuditAllowMap(AllowMapping obj, DbConnect dbconn, string UserID)
        {
            try
            {
                AuditDAL objaudit = new AuditDAL();
                Audit audit = new Audit();
                audit.Operation = "INSERT";
                audit.Description = "INSERT ALLOW MAPPING";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = UserID;
                audit.TableName = "ALLOW_MAP";
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.NewValue = obj.EMPTYPE;
                audit.FieldName = "EMPTYPE";
                objaudit.Insert(audit, dbconn);
                audit.NewValue = obj.PAYTYPE;
                audit.FieldName = "PAYTYPE";
                objaudit.Insert(audit, dbconn);
                audit.NewValue = obj.ALLOW_CODE;
                audit.FieldName = "ALLOW_CODE";
                objaudit.Insert(audit, dbconn);
                audit.NewValue = obj.AMOUNT.ToString();
                audit.FieldName = "AMOUNT";
                objaudit.Insert(audit, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Compares five mapping fields with the row stored for obj.ID. When several rows come back
        /// the last one fills objCur. When none does, objCur stays blank and every set field is
        /// logged as changed.
        /// </summary>
        protected void UpdateAuditAllowMap(AllowMapping obj, DbConnect dbconn, string UserID)
        {
            List<string> arrList = new List<string>();
            arrList.Add("ALLOW_CODE");
            arrList.Add("ALLOWTYPE");
            arrList.Add("AMOUNT");
            arrList.Add("EFFDATE");
            arrList.Add("ENDDATE");
            try
            {
                Audit audit = new Audit();
                AuditDAL objaudit = new AuditDAL();
                AllowMappingDAL allowmappingDAL = new AllowMappingDAL();
                DataTable result = allowmappingDAL.LoadByID(obj.ID, dbconn);
                AllowMapping objCur = new AllowMapping();
                for (int i = 0; i < result.Rows.Count; i++)
                {
                    objCur.ALLOW_CODE = result.Rows[i]["ALLOW_CODE"].ToString().Trim();
                    objCur.ALLOWTYPE = result.Rows[i]["ALLOWTYPE"].ToString().Trim();
                    objCur.AMOUNT = Convert.ToDouble(result.Rows[i]["AMOUNT"]);
                    if (!(result.Rows[i]["EFFDATE"] == System.DBNull.Value))
                        objCur.EFFDATE = (!string.IsNullOrEmpty(result.Rows[i]["EFFDATE"].ToString().Trim()) ? result.Rows[i]["EFFDATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(result.Rows[i]["EFFDATE"]) : new DateTime(0) : new DateTime(0));
                    if (!(result.Rows[i]["ENDDATE"] == System.DBNull.Value))
                        objCur.ENDDATE = (!string.IsNullOrEmpty(result.Rows[i]["ENDDATE"].ToString().Trim()) ? result.Rows[i]["ENDDATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(result.Rows[i]["ENDDATE"]) : new DateTime(0) : new DateTime(0));
                }
               
                if (obj != null)
                {
                    Type _Type = obj.GetType();
                    System.Reflection.PropertyInfo[] _Properties = _Type.GetProperties();

                    Object value1 = null;
                    Object value2 = null;

                    for (int i = 0; i < arrList.Count; i++)
                    {
                        for (int j = 0; j < _Properties.Length; j++)
                        {
                            value1 = null;
                            value2 = null;

                            if (arrList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (arrList[i].ToString().Trim().ToUpper().Split('.')[0] == _Properties[j].Name.Trim().ToUpper())
                                {
                                    if (_Properties[j].GetType().IsClass)
                                    {
                                        Type propertyType = _Properties[j].PropertyType;
                                        System.Reflection.PropertyInfo[] propertyInfos_ = propertyType.GetProperties();

                                        for (int k = 0; k < propertyInfos_.Length; k++)
                                        {
                                            if (arrList[i].ToString().Trim().ToUpper().Split('.')[1] == propertyInfos_[k].Name.Trim().ToUpper())
                                            {
                                                value1 = propertyInfos_[k].GetValue(_Properties[j].GetValue(obj, null), null);

                                                Type _Type_ = objCur.GetType();
                                                System.Reflection.PropertyInfo[] _Properties_ = _Type_.GetProperties();

                                                Type propertyType_ = _Properties_[j].PropertyType;
                                                System.Reflection.PropertyInfo[] propertyInfos__ = propertyType_.GetProperties();
                                                value2 = propertyInfos__[k].GetValue(_Properties_[j].GetValue(objCur, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        value1 = _Properties[j].GetValue(obj, null);
                                        Type _Type_ = objCur.GetType();
                                        System.Reflection.PropertyInfo[] _Properties_ = _Type_.GetProperties();
                                        value2 = _Properties_[j].GetValue(objCur, null);
                                    }
                                }
                            }
                            else
                            {
                                if (arrList[i].ToString().Trim().ToUpper() == _Properties[j].Name.Trim().ToUpper())
                                {
                                    value1 = _Properties[j].GetValue(obj, null);
                                    value2 = objCur.GetType().GetProperties()[j].GetValue(objCur, null);
                                }
                            }

                            if (value1 == null) value1 = "";
                            if (value2 == null) value2 = "";

                            if (value1.ToString().CompareTo(value2.ToString()) != 0)
                            {
                                audit = new Audit();
                                if (_Properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (value1 != null)
                                    {
                                        if (Convert.ToDateTime(value1) != default(DateTime))
                                        {
                                            value1 = Convert.ToDateTime(value1).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value1 = "";
                                        }
                                    }

                                    if (value2 != null)
                                    {
                                        if (Convert.ToDateTime(value2) != default(DateTime))
                                        {
                                            value2 = Convert.ToDateTime(value2).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value2 = "";
                                        }
                                    }
                                }
                                audit.NewValue = value1.ToString().Trim();
                                audit.OldValue = value2.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE ALLOW MAPPING";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                // Unlike the allowance audit, FieldName here is the bare
                                // upper-cased name with no code or id suffix.
                                audit.TableName = "ALLOW_MAP".ToUpper();
                                audit.Otherdesciption = "";
                                if (arrList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = arrList[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = arrList[i].ToString().Trim().ToUpper();
                                }

                                objaudit.Insert(audit, dbconn);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes three DELETE rows carrying the mapping's EMPTYPE, PAYTYPE and ALLOW_CODE, each as
        /// NewValue, on the connection passed in.
        /// </summary>
        protected void DeleteAuditAllowMap(AllowMapping obj, DbConnect dbconn, string UseriD)
        {
            bool result = false;
            try
            {

                AuditDAL objaudit = new AuditDAL();
                Audit audit = new Audit();
                audit.Operation = "DELETE";
                audit.Description = "DELETE ALLOW MAPPING";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = UseriD;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.TableName = "ALLOW_MAP".ToUpper();
                audit.NewValue = obj.EMPTYPE;
                audit.FieldName = "EMPTYPE";
                objaudit.Insert(audit, dbconn);     
                audit.NewValue = obj.PAYTYPE;
                audit.FieldName = "PAYTYPE";
                objaudit.Insert(audit, dbconn);
                audit.NewValue = obj.ALLOW_CODE;
                audit.FieldName = "ALLOW_CODE";
                objaudit.Insert(audit, dbconn);
                if (result)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (result)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
        }

        /// <summary>
        /// Logs one matrix-created employee allowance as several INSERT rows. A date is written
        /// only when its year is after 1900, so DateTime(0) dates are skipped. REPAYMENT_TIMES is
        /// written only when above 0. Coming from ProcessMatrixAllowance, where StartDate is
        /// DateTime(0) and RepaymentTime is 0, neither of those rows appears.
        /// </summary>
        protected void InsertAuditEmpAllowMap(Employee obj, DbConnect dbconn, string UserID)
        {
            try
            {
                AuditDAL objaudit = new AuditDAL();
                Audit audit = new Audit();
                audit.NewValue = obj.Allow_code;
                audit.Operation = "INSERT";
                audit.Description = "Employee Allowance";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = UserID;
                audit.Empno = obj.No;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.TableName = "EMP_ALW";
                // The allowance code goes into FieldName as ALLOW_CODE(code) and also into
                // NewValue for this first row. The later rows reuse the same object, so they all
                // keep that FieldName prefix until it is overwritten.
                audit.FieldName = "ALLOW_CODE(" + obj.Allow_code + ")";
                audit.Otherdesciption = "AUTO INSERT FROM ALLOWANCE MATRIX MAPPING";
                objaudit.InsertWithEmpNo(audit, dbconn, false);
                if (obj.EffDate.Year > 1900)
                {
                    audit.FieldName = "EFFDATE";
                    audit.NewValue = obj.EffDate.ToShortDateString();
                    objaudit.InsertWithEmpNo(audit, dbconn, false);
                }
                if (obj.StartDate.Year > 1900)
                {
                    audit.FieldName = "STARTDATE";
                    audit.NewValue = obj.StartDate.ToShortDateString();
                    objaudit.InsertWithEmpNo(audit, dbconn, false);
                }
                if (obj.EndDate.Year > 1900)
                {
                    audit.FieldName = "ENDDATE";
                    audit.NewValue = obj.EndDate.ToShortDateString();
                    objaudit.InsertWithEmpNo(audit, dbconn, false);
                }
                if (obj.RepaymentTime > 0)
                {
                    audit.FieldName = "REPAYMENT_TIMES";
                    audit.NewValue = obj.RepaymentTime.ToString();
                    objaudit.InsertWithEmpNo(audit, dbconn, false);
                }
                audit.FieldName = "IS_PAY_MONTHLY";
                audit.NewValue = obj.Is_paymonthly;
                objaudit.InsertWithEmpNo(audit, dbconn, false);
                audit.FieldName = "AMT";
                audit.NewValue = obj.Amt.ToString();
                objaudit.InsertWithEmpNo(audit, dbconn, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes a single DELETE row. The code goes into FieldName, and NewValue is overwritten
        /// with Amt before the insert, so the row records the amount.
        /// </summary>
        protected void DeleteAuditEmpAllowMap(Employee obj, DbConnect dbconn, string UserID)
        {
            try
            {
                AuditDAL objaudit = new AuditDAL();
                Audit audit = new Audit();
                audit.NewValue = obj.Allow_code;
                audit.Operation = "DELETE";
                audit.Description = "Delete from Matrix Allowance";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = UserID;
                audit.Empno = obj.No;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.TableName = "EMP_ALW";
                audit.FieldName = "ALLOW_CODE(" + obj.Allow_code.Trim() + ")";
                audit.Otherdesciption = "AUTO DELETE FROM ALLOWANCE MATRIX MAPPING";
                audit.NewValue = obj.Amt.ToString();
                objaudit.InsertWithEmpNo(audit, dbconn, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        public DataSet LoadAllAllowMap(string Year ,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowMappingDAL allowMapppingDAL = new AllowMappingDAL();
            DataSet ds = new DataSet();

            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                // Returns every mapping for the given year as one table.
                ds.Tables.Add(allowMapppingDAL.LoadAll(Year, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                allowMapppingDAL = null;
                zo.CloseConnection();
                zo = null;
            }

            return ds;
        }

        /// <summary>
        /// Opens through the base class's OpenDB only when zo is null, and calls CloseDB on both
        /// the success and the failure path.
        /// </summary>
        public DataSet GetIsTaxAndDescription(Allowance obj, AccessToken token)
        {
            AllowanceDAL dal = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            DataSet ds = new DataSet();

            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            try
            {
                ds.Tables.Add(dal.GetDescriptionByAllowCodeAndYear(obj, zo));
            }
            catch (Exception ex)
            {
                CloseDB();
                throw ex;
            }
            CloseDB();
            return ds;
        }

        /// <summary>
        /// Updates each listed allowance through UpdateOWS in one transaction when this call owns
        /// zo, so either all of them change or, on failure, none do.
        /// </summary>
        public void UpdateOWS(List<Allowance> allowlst, AccessToken accesstoken)
        {
            bool result = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL allowanceDAL = new AllowanceDAL();

            try
            {
                if (zo == null)
                {
                    result = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                for (int i = 0; i < allowlst.Count; i++)
                {
                    allowanceDAL.UpdateOWS(allowlst[i], zo);
                }

                if (result)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (result)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                allowanceDAL = null;
                if (result)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Saves the active flags for one year. The year is the first four characters of
        /// lst[0].Period.Value, so the list must hold at least one item. The flags are snapshotted,
        /// every row for the year is updated, each listed AutoID is updated, and the flags are
        /// snapshotted again. Only rows that differ between the two snapshots are audited.
        /// </summary>
        public void SaveIsActive(List<Allowance> lst, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL dal = new AllowanceDAL();

            bool CreateConnection = false;
            try
            {
                if (zo == null)
                {
                    CreateConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                AuditBAL audBAL = new AuditBAL(zo);

                // This snapshot is taken before any write so that CompareDataTables can find which
                // rows changed.
                DataTable dtPR = dal.LoadIsActive(Convert.ToInt32(lst[0].Period.Value.Substring(0, 4)), zo);
                // The update for the whole year is called with "T" and the year text, then each
                // listed AutoID is updated with "F".
                dal.UpdateAllToSetF("T", lst[0].Period.Value.Substring(0, 4), zo);

                if (lst.Count > 0)
                {
                    for (int i = 0; i < lst.Count; i++)
                    {
                        dal.UpdateIsActive("F", lst[i].AutoID, zo);
                    }
                }



                // The second snapshot reads inside the same transaction, so it sees the
                // uncommitted updates.
                DataTable dtAEA = dal.LoadIsActive(Convert.ToInt32(lst[0].Period.Value.Substring(0, 4)), zo);
                // dtAC holds the rows of the first snapshot that have no identical row in the
                // second. Since only active flags were written, these are exactly the allowances
                // whose flag changed.
                DataTable dtAC = CompareDataTables(dtPR, dtAEA);

                if (dtAC != null && dtAC.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtAC.Rows)
                    {
                        Audit aud = new Audit();
                        aud.TableName = "ALLOWNCE";
                        aud.FieldName = dr["ALLOW_CODE"].ToString().Trim();
                        aud.Operation = "Activate";
                        aud.Period.Value = lst[0].Period.Value;
                        aud.Cycle.Code = lst[0].Cycle.sCycle;
                        aud.TranStamp = DateTime.Now;
                        aud.User.UserID = accesstoken.User.UserID;

                        // OldValue is the flag before the save. The new value is its opposite: T
                        // is logged as going to F, and anything else as going to T.
                        aud.OldValue = dr["IS_ACTIVE"].ToString().Trim();
                        if (aud.OldValue == "T")
                            aud.NewValue = "F";
                        else
                            aud.NewValue = "T";

                        audBAL.InsertAudit(aud, zo);
                    }
                }
                if (CreateConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (CreateConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dal = null;
                if (CreateConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Updates each listed allowance's customized indicator one by one. This method begins no
        /// transaction of its own.
        /// </summary>
        public void SaveCustomizedIndicator(List<Allowance> lst, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL dal = new AllowanceDAL();

            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                if (lst.Count > 0)
                {
                    for (int i = 0; i < lst.Count; i++)
                    {
                        dal.UpdateCustomizedIndicator(lst[i], zo);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                zo.CloseConnection();
                zo = null;
            }
        }

        /// <summary>
        /// Returns one table with the allocation setting for the code, through OpenDB and CloseDB
        /// as in GetIsTaxAndDescription.
        /// </summary>
        public DataSet GetAllocationByAllowanceCode(string AllownaceCode, AccessToken token)
        {
            AllowanceDAL dal = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            DataSet ds = new DataSet();

            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            try
            {
                ds.Tables.Add(dal.GetAllocationSetting(AllownaceCode, zo));
            }
            catch (Exception ex)
            {
                CloseDB();
                throw ex;
            }
            CloseDB();
            return ds;

        }

        /// <summary>
        /// Returns the whole allocation table through the same OpenDB and CloseDB pattern.
        /// </summary>
        public DataSet GetAllocationMaster(AccessToken token)
        {
            AllowanceDAL dal = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            DataSet ds = new DataSet();

            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            try
            {
                ds.Tables.Add(dal.GetAllocationTable(zo));
            }
            catch (Exception ex)
            {
                CloseDB();
                throw ex;
            }
            CloseDB();
            return ds;
        }

        /// <summary>
        /// An ID of 0 inserts a new allocation service with a single INSERT audit row. Any other ID
        /// loads the stored row and writes one UPDATE audit row for each of from, to and
        /// description that differ, then updates. This method begins no transaction.
        /// </summary>
        public void SaveAllocationService(decimal dFrom, decimal dTo, string Description, int ID, AccessToken token)
        {
            AllowanceDAL allwBAL = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            // Ownership is decided before OpenDB runs, so the finally block closes only a
            // connection this call opened.
            bool CreateConnection = zo == null;
            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            try
            {
            AuditBAL audBAL = new AuditBAL(zo);
            Audit audit = new Audit();
            audit.TableName = "ALLO_SERVICE";
            audit.TranStamp = DateTime.Now;
            audit.User.UserID = token.User.UserID;
            audit.Period.Value = "";
            audit.Cycle.Code = "";
            if (ID == 0)
            {
                // The insert audit records both bounds in one value. From 1 and to 5 gives "From:
                // 1 To: 5", with the description in Otherdesciption.
                audit.NewValue = "From: " + dFrom.ToString() + " To: " + dTo.ToString();
                audit.FieldName = "SERVICE";
                audit.Operation = "INSERT";
                audit.Otherdesciption = Description;
                audBAL.InsertAuditNoEmpNo(audit, zo);
                allwBAL.InsertAllocationService(dFrom, dTo, Description, zo);
            }
            else
            {
                // Reads the stored row by ID. The method expects that row to exist, since Rows[0]
                // is read without a count check.
                DataTable dt = allwBAL.GetAllocationTableByID(ID, zo);
                string from = dt.Rows[0]["SERVICE_FROM"].ToString().Trim();
                string to = dt.Rows[0]["SERVICE_TO"].ToString().Trim();
                string DescTable = dt.Rows[0]["SERVICE_DESCR"].ToString().Trim();
                // The stored text is compared as a decimal through ConvertDecimal, so a stored
                // "5.00" equals a dFrom of 5 and writes no row.
                if (ConvertDecimal(from) != dFrom)
                {
                    audit.NewValue = dFrom.ToString();
                    audit.OldValue = from.ToString();
                    audit.FieldName = "SERVICE_FROM";
                    audit.Operation = "UPDATE";
                    audit.Otherdesciption = "";
                    audBAL.InsertAuditNoEmpNo(audit, zo);
                }
                if (ConvertDecimal(to) != dTo)
                {
                    audit.NewValue = dTo.ToString();
                    audit.OldValue = to.ToString();
                    audit.FieldName = "SERVICE_TO";
                    audit.Operation = "UPDATE";
                    audit.Otherdesciption = "";
                    audBAL.InsertAuditNoEmpNo(audit, zo);
                }
                // Descriptions are compared after trimming both sides, so changes in leading or
                // trailing spaces alone are not logged.
                if (DescTable.Trim() != Description.Trim())
                {
                    audit.NewValue = Description;
                    audit.OldValue = DescTable;
                    audit.FieldName = "SERVICE_DESCR";
                    audit.Operation = "UPDATE";
                    audit.Otherdesciption = "";
                    audBAL.InsertAuditNoEmpNo(audit, zo);
                }
                allwBAL.UpdateAllocationService(dFrom, dTo, Description, ID, zo);
            }
            }
            finally
            {
                if (CreateConnection)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// The service row and its allocation allowances are read before anything is deleted, so
        /// the audit rows can record what was there. An ID of 0 or less deletes nothing.
        /// </summary>
        public void DeleteAllocationService(int ID, AccessToken token)
        {
            AllowanceDAL allwBAL = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            bool CreateConnection = zo == null;
            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            try
            {
            AuditBAL audBAL = new AuditBAL(zo);

            Audit audit = new Audit();
            audit.TableName = "ALLO_SERVICE";
            audit.TranStamp = DateTime.Now;
            audit.User.UserID = token.User.UserID;
            audit.Period.Value = "";
            audit.Cycle.Code = "";
            DataTable dtCurrent = allwBAL.GetAllocationTableByID(ID, zo);
            DataTable dtAllo = allwBAL.GetAllocationAllownaceByAlsID(ID, zo);
            if (ID > 0)
            {
                if (dtCurrent != null && dtCurrent.Rows.Count > 0)
                {
                    // One DELETE row records the service bounds as "From: x To: y" under FieldName
                    // ID[n].
                    audit.OldValue = "From: " + dtCurrent.Rows[0]["SERVICE_FROM"].ToString().Trim()+" To: "+dtCurrent.Rows[0]["SERVICE_TO"].ToString().Trim();
                    audit.FieldName = "ID["+ID.ToString()+"]";
                    audit.Operation = "DELETE";
                    audit.Otherdesciption = "Delete Allocation Service.";
                    audBAL.InsertAuditNoEmpNo(audit, zo);
                }

                if (dtAllo != null && dtAllo.Rows.Count > 0)
                {
                    // Each allocation allowance of the service gets its own DELETE row, with its
                    // amount and code, before the rows are removed.
                    foreach (DataRow dr in dtAllo.Rows)
                    {
                        audit.NewValue = "Amount: [" + dr["AMOUNT"].ToString().Trim()+"]";
                        audit.FieldName = "ALLOW_CODE[" + dr["ALLOW_CODE"].ToString().Trim()+"]";
                        audit.Operation = "DELETE";
                        audit.Otherdesciption = "Delete from Allocation Service.";
                        audBAL.InsertAuditNoEmpNo(audit, zo);
                    }
                }
                allwBAL.DeleteAllocationService(ID, zo);
                allwBAL.DeleteAllocationAllowanceByAlsID(ID, zo);
            }
            }
            finally
            {
                if (CreateConnection)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// An Amount of 0 means removal: the stored amount is read, the rows for ALSID are deleted,
        /// and an audit is written only if the stored amount was not 0. A nonzero Amount with ALSID
        /// 0 inserts under the given ID. Otherwise the amount is updated, with an audit only when
        /// it changed.
        /// </summary>
        public void SaveAllocationAllowance(string Code, decimal Amount, int ALSID, int ID, AccessToken token)
        {
            AllowanceDAL allwBAL = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            bool CreateConnection = zo == null;
            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            try
            {

            AuditBAL audBAL = new AuditBAL(zo);

            Audit audit = new Audit();
            audit.TableName = "ALLO_ALLOW";
            audit.TranStamp = DateTime.Now;
            audit.User.UserID = token.User.UserID;
            audit.Period.Value = "";
            audit.Cycle.Code = "";
            if (Amount == 0)
            {
                DataTable dt = allwBAL.GetAllocationAllownce(Code, ALSID, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    audit.OldValue = dt.Rows[0]["AMOUNT"].ToString();
                }
                allwBAL.DeleteAllocationAllowanceByAlsID(ALSID, zo);

                audit.NewValue = "0";
                audit.FieldName = "AMOUNT [" + Code + "]";
                audit.Operation = "DELETE";
                audit.Otherdesciption = "Remove Amount.";
                // A missing or empty stored amount is treated as "0", so removing an amount that
                // was never set writes no audit row.
                if (audit.OldValue == string.Empty) audit.OldValue = "0";
                if (ConvertDecimal(audit.OldValue) != 0)
                    audBAL.InsertAuditNoEmpNo(audit, zo);
            }
            else
            {
                if (ALSID == 0)
                {
                    allwBAL.InsertAllocationAllowance(Code, Amount, ID, zo);

                    audit.NewValue = Amount.ToString();
                    audit.FieldName = "AMOUNT [" + Code + "]";
                    audit.Operation = "INSERT";
                    audit.Otherdesciption = "Insert Amount.";
                    audBAL.InsertAuditNoEmpNo(audit, zo);
                }
                else
                {
                    DataTable dt = allwBAL.GetAllocationAllownce(Code, ALSID, zo);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        audit.OldValue = dt.Rows[0]["AMOUNT"].ToString();
                        audit.NewValue = Amount.ToString();
                    }

                    audit.FieldName = "AMOUNT [" + Code + "]";
                    audit.Operation = "Update";
                    audit.Otherdesciption = "Update Amount.";
                    // Amounts are compared as decimals, so a stored "150.00" and a new 150 are
                    // equal and no row is written. The update itself still runs either way.
                    if (ConvertDecimal(audit.OldValue) != ConvertDecimal(audit.NewValue))
                    audBAL.InsertAuditNoEmpNo(audit, zo);
                    allwBAL.UpdateAllocationAllownace(Amount, ALSID, zo);
                }
            }
            }
            finally
            {
                if (CreateConnection)
                {
                    CloseDB();
                }
            }
        }


        #region Private fn

        /// <summary>
        /// handle audit trail for NIPPON customisation
        /// </summary>
        private void Audit(AllowBackPay allowBackPay, string User, string Period, string Cycle, string Action, DbConnect dbconn)
        {

            // Action "I" or "D" writes one INSERT or DELETE row with the allowance code. Any other
            // action compares the stored back-pay setting with allowBackPay and writes one UPDATE
            // row per differing PayCode, Factor, CLType or IsAllowDeduct. An empty AllowCode, or
            // no stored setting, writes nothing for an update.
            AuditDAL objaudit = new AuditDAL();
            AllowanceDAL objAllowanceDAL = new AllowanceDAL();
            Audit audit = new Audit();
            DataTable objDT = new DataTable();

            audit.Operation = "";
            audit.Description = "";
            audit.TranStamp = DateTime.Now;
            audit.User.UserID = User;
            audit.Empno = "";
            audit.Period.Value = Period;
            audit.Cycle.Code = Cycle;
            // Every row from this helper carries the allowance code in Otherdesciption and is
            // filed under ALLOW_BACKPAY with FieldName ALLOWCODE, whichever field changed.
            audit.Otherdesciption = "Allowance Code:" + allowBackPay.AllowCode;
            audit.TableName = "ALLOW_BACKPAY";
            audit.FieldName = "ALLOWCODE";

            if (Action == "I" || Action == "D")
            {
                audit.Operation = Action == "I" ? "INSERT" : "DELETE";
                audit.NewValue = allowBackPay.AllowCode;
                objaudit.Insert(audit, dbconn);
            }
            else
            {
                if (allowBackPay.AllowCode != string.Empty)
                {
                    objDT = objAllowanceDAL.GetAllowanceBackPaySetting(allowBackPay.AllowCode, dbconn);
                    if (objDT != null && objDT.Rows.Count > 0)
                    {
                        string Paycode = objDT.Rows[0]["PAYCODE"].ToString().Trim();
                        // An empty stored FACTOR counts as 0, so a new Factor of 0 against an
                        // empty column writes no row.
                        decimal PayFactor = objDT.Rows[0]["FACTOR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(objDT.Rows[0]["FACTOR"]);
                        string CLType = objDT.Rows[0]["C_L_TYPE"].ToString().Trim();
                        string AllowDeduct = objDT.Rows[0]["ALLOW_DEDUCT"].ToString().Trim();

                        audit.Operation = "UPDATE";

                        // Pay codes are compared ignoring case, so changing only the case of the
                        // code writes no row. CLType and IsAllowDeduct are compared exactly.
                        if (Paycode.ToUpper() != allowBackPay.PayCode.ToUpper())
                        {
                            audit.NewValue = allowBackPay.PayCode;
                            audit.OldValue = Paycode;
                            objaudit.Insert(audit, dbconn);
                        }

                        if (Convert.ToDecimal(PayFactor) != allowBackPay.Factor)
                        {
                            audit.NewValue = allowBackPay.Factor.ToString();
                            audit.OldValue = PayFactor.ToString();
                            objaudit.Insert(audit, dbconn);
                        }

                        if (CLType != allowBackPay.CLType)
                        {
                            audit.NewValue = allowBackPay.CLType;
                            audit.OldValue = CLType;
                            objaudit.Insert(audit, dbconn);
                        }

                        if (AllowDeduct != allowBackPay.IsAllowDeduct)
                        {
                            audit.NewValue = allowBackPay.IsAllowDeduct;
                            audit.OldValue = AllowDeduct;
                            objaudit.Insert(audit, dbconn);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// An empty string gives 0. Other text goes through Convert.ToDecimal, which also gives 0
        /// for null and throws on text that is not a number.
        /// </summary>
        private decimal ConvertDecimal(string Amount)
        {
            if (Amount == string.Empty)
                return 0;
            else
                return Convert.ToDecimal(Amount);
        }

        /// <summary>
        /// Lists every month from FromYear to ToYear as yyyyMM. 2024 to 2024 gives "202401" through
        /// "202412", twelve entries. A FromYear after ToYear gives an empty list.
        /// </summary>
        protected List<Period> PeriodInYear(int FromYear, int ToYear)
        {
            List<Period> lstPeriod = new List<Period>();
            for (int i = FromYear; i <= ToYear; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    Period p = new Period();
                    p.Value = i.ToString() + j.ToString().PadLeft(2, '0');
                    lstPeriod.Add(p);
                }
            }
            return lstPeriod;
        }

        #endregion

        /// <summary>
        /// Returns twelve rows for the year, one per month, in a table named Result. Months with no
        /// stored row get ID -1 and Percents 0, which SaveVariableServicePoint later treats as new
        /// rows to insert.
        /// </summary>
        public DataSet GetVariableServicePointByCompanyCode(string CompanyCode, int Year, AccessToken token)
        {
            DataSet ds = new DataSet();
            AllowanceDAL dal = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            bool CreateConnection = zo == null;
            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            DataTable dt;
            try
            {
                dt = dal.GetVariableServicePointByCompanyCode(CompanyCode, Year, zo);
            }
            finally
            {
                // The connection is closed right after the query. The month-by-month table below
                // is built only from the in-memory rows.
                if (CreateConnection)
                {
                    CloseDB();
                }
            }
            List<VariableServicePoint> listObj = new List<VariableServicePoint>();
            List<Period> lstPeriod = PeriodInYear(Year, Year);
            for (int i = 0; i < lstPeriod.Count; i++)
            {
                // Each month is matched through DataTable.Select on the PERIOD column as text, for
                // example PERIOD='202403'. Only the first match is used.
                DataRow[] drs = dt.Select("PERIOD='" + lstPeriod[i].Value.ToString() + "'");
                VariableServicePoint vs = new VariableServicePoint();
                if (drs == null || drs.Length == 0)
                {
                    vs.CompanyCode = CompanyCode;
                    vs.Period = lstPeriod[i].Value.ToString();
                    vs.UserID = token.User.UserID;
                    vs.Modified_Date = DateTime.Now;
                    vs.ID = -1;
                    vs.Percents = 0;
                }
                else
                {
                    // An empty PERCENTS is set to 0 on the row itself before conversion, so
                    // Convert.ToDecimal does not fail on it.
                    if (drs[0]["PERCENTS"].ToString() == string.Empty)
                        drs[0]["PERCENTS"] = 0;
                    vs.CompanyCode = drs[0]["COMPANY_CODE"].ToString().Trim();
                    vs.Period = lstPeriod[i].Value.ToString();
                    vs.UserID = token.User.UserID;
                    vs.Modified_Date = DateTime.Now;
                    vs.ID = Convert.ToInt32(drs[0]["ID"]);
                    vs.Percents = Convert.ToDecimal(drs[0]["PERCENTS"]);
                }
                listObj.Add(vs);
            }
            dt = Lorrerex.eSolution.ePayroll.BO.ObjectModelCollectionHelper.ToDataTable(listObj, "Result");
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// ID -1 marks a month with no stored row, so the item is inserted, with an INSERT audit
        /// only when Percents is not 0. Other IDs are reloaded and compared: a changed percent and
        /// a different stored user each write one UPDATE row, and then the row is updated.
        /// </summary>
        public void SaveVariableServicePoint(List<VariableServicePoint> listObj, AccessToken token)
        {
            AllowanceDAL dal = new AllowanceDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(token);
            bool CreateConnection = zo == null;
            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            try
            {
            AuditBAL audBAL = new AuditBAL(zo);
            Audit audit = new Audit();
            audit.TableName = "SVSPERIOD";
            audit.TranStamp = DateTime.Now;
            audit.User.UserID = token.User.UserID;
            audit.Period.Value = "";
            audit.Cycle.Code = "";
            for (int i = 0; i < listObj.Count; i++)
            {
                VariableServicePoint vs = listObj[i];
                if (vs.ID == -1)
                {
                    if (vs.Percents != 0)
                    {
                        audit.NewValue = vs.Percents.ToString();
                        audit.FieldName = "PERCENTS";
                        audit.Operation = "INSERT";
                        audit.Otherdesciption = vs.Period + "-" + vs.CompanyCode;
                        audBAL.InsertAuditNoEmpNo(audit, zo);
                    }
                    dal.InserVariableServicePoint(vs, zo);
                }
                else
                {
                    DataTable dt = dal.GetVariableServicePointByID(vs.ID, zo);
                    string percent = dt.Rows[0]["PERCENTS"].ToString();
                    string userid = dt.Rows[0]["USERID"].ToString().Trim().ToUpper();
                    // The stored percent is compared as a decimal, so "5.00" and 5 are equal and
                    // write no row.
                    if (Convert.ToDecimal(percent) != vs.Percents)
                    {
                        audit.NewValue = vs.Percents.ToString();
                        audit.OldValue = percent.ToString();
                        audit.FieldName = "PERCENTS";
                        audit.Operation = "UPDATE";
                        audit.Otherdesciption = vs.Period + "-" + vs.CompanyCode;
                        audBAL.InsertAuditNoEmpNo(audit, zo);
                    }
                    // The stored user id and the caller's id are both trimmed and upper-cased
                    // before comparing, so a change in case alone writes no row.
                    if (userid != token.User.UserID.ToUpper().Trim())
                    {
                        audit.NewValue = vs.UserID;
                        audit.OldValue = userid;
                        audit.FieldName = "USERID";
                        audit.Operation = "UPDATE";
                        audit.Otherdesciption = vs.Period + "-" + vs.CompanyCode;
                        audBAL.InsertAuditNoEmpNo(audit, zo);
                    }
                    dal.UpdateVariableServicePoint(vs, zo);
                }
            }
            }
            finally
            {
                if (CreateConnection)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Returns the rows of first that have no identical row in second. The match is on every
        /// column, position by position. With first holding (A,T) and (B,F) and second holding
        /// (A,F) and (B,F), the result is the single row (A,T).
        /// </summary>
        public DataTable CompareDataTables(DataTable first, DataTable second)
        {
            // The tables are renamed so their copies get distinct names inside one DataSet. The
            // renaming also changes the caller's own table objects.
            first.TableName = "FirstTable";
            second.TableName = "SecondTable";

            DataTable table = new DataTable("Difference");
            try
            {
                using (DataSet ds = new DataSet())
                {

                    // Copies are added because a DataTable can belong to only one DataSet at a
                    // time, so the caller's tables may already be owned elsewhere.
                    ds.Tables.AddRange(new DataTable[] { first.Copy(), second.Copy() });
                    DataColumn[] firstColumns = new DataColumn[ds.Tables[0].Columns.Count];
                    for (int i = 0; i < firstColumns.Length; i++)
                    {
                        firstColumns[i] = ds.Tables[0].Columns[i];
                    }

                    DataColumn[] secondColumns = new DataColumn[ds.Tables[1].Columns.Count];
                    for (int i = 0; i < secondColumns.Length; i++)
                    {
                        secondColumns[i] = ds.Tables[1].Columns[i];
                    }

                    // The relation pairs the columns of the two tables by position. Both tables
                    // need the same column count and matching column types, or constructing the
                    // relation throws. With createConstraints false, duplicate rows in the first
                    // table are allowed.
                    DataRelation r1 = new DataRelation(string.Empty, firstColumns, secondColumns, false);
                    ds.Relations.Add(r1);
                    for (int i = 0; i < first.Columns.Count; i++)
                    {
                        table.Columns.Add(first.Columns[i].ColumnName, first.Columns[i].DataType);
                    }

                    table.BeginLoadData();

                    // A parent row with no child rows has no identical row in the second table, so
                    // it is copied into the result.
                    foreach (DataRow parentrow in ds.Tables[0].Rows)
                    {
                        DataRow[] childrows = parentrow.GetChildRows(r1);
                        if (childrows == null || childrows.Length == 0)
                            table.LoadDataRow(parentrow.ItemArray, true);

                    }
                    table.EndLoadData();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return table;
        }
        #endregion AllowanceBAL
    }
}
