/*
 * Imports allowance master setup and employee bank details into payroll tables.
 * ImportAllowanceMaster reads one allowance row and copies its columns onto the Allowance object,
 * choosing columns by country and by customised company. It then inserts supporting rows (prorate
 * parameter, import transaction column, formula code and report code) only where a count for the
 * allowance code finds none. UpdateEmpChildFromEmpPayItem copies child-count columns from pay-item
 * rows into employee child records. The three bank methods read the employee's bank rows, switch
 * off older defaults, insert or update a default row, and write an audit record through AuditBAL
 * using the passed DbConnect.
 */
#region NameSpace

using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using EpayrollServiceLibrary;
#endregion NameSpace

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Every DAL call here receives zo. Callers must set the code, year, Country.Code, Esetup0
        /// and CustomizeCompany on obj. If no allowance row is found, obj is not refilled, but the
        /// existence checks and inserts below still run with whatever obj already holds. The method
        /// returns true on every path that does not throw, and the Has* flags record whether each
        /// supporting row already existed.
        /// </summary>
        public bool ImportAllowanceMaster(BO.Allowance obj)
        {
            // HasRow is reused by each of the four existence checks below, so it holds only the
            // latest check's result.
            bool HasRow = false;
            AllowanceDAL dal = new AllowanceDAL();
            ProrateAllowanceDAL proratedal = new ProrateAllowanceDAL();
            FormulaCodeDAL formuladal = new FormulaCodeDAL();
            ReportCodeMasterDAL rcmDAL = new ReportCodeMasterDAL();
            ImportTrxdtDAL itrxdal = new ImportTrxdtDAL();
            decimal r;

            try
            {
                // Only the first returned row is read, even if the lookup returns several.
                DataTable dt = dal.LoadByCodeAndYear(obj, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    r = 0.0m;
                    // Any country other than the three named below keeps the "SG" default, which
                    // becomes both Esetup0.LoginCountry and the report code country name.
                    string logginCountry = "SG";
                    DataRow row = dt.Rows[0];
                    obj.Code = row["ALLOW_CODE"].ToString().Trim();
                    obj.Desc = row["DESC"].ToString().Trim();
                    obj.GLIdentifier = row["GL_IDENTIFIER"].ToString().Trim();
                    obj.GroupCode = row["GROUPCODE"].ToString().Trim();
                    obj.Tax = row["IS_TAX"].ToString().Trim();
                    obj.Fund = row["IS_FUND"].ToString().Trim();
                    obj.BField.Value = row["BFIELD"].ToString().Trim();


                    // DBNull and blanks both become "" through ToString. They are written back as
                    // "0" because Convert.ToInt16 throws on an empty string. A non-numeric value
                    // still throws.
                    if (row["EA_IRA"].ToString().Trim() == string.Empty) row["EA_IRA"] = "0";
                    obj.TaxAdjustment = (int)Convert.ToInt16(row["EA_IRA"]);

                    if (obj.Country.Code == "SINGAPORE")
                    {
                        logginCountry = "SG";
                    }

                    if (obj.Country.Code == "INDONESIA")
                    {
                        logginCountry = "ID";
                    }

                    // For Malaysia, Tax is read again so that a blank IS_TAX becomes "0". This
                    // overrides the raw value assigned a few lines above. IS_CP21_22A is treated
                    // the same way.
                    if (obj.Country.Code == "MALAYSIA") // Custom PCB in MY
                    {
                        obj.Tax = row["IS_TAX"].ToString().Trim() == "" ? "0" : row["IS_TAX"].ToString().Trim();
                        obj.CP21 = row["IS_CP21_22A"].ToString().Trim() == "" ? "0" : row["IS_CP21_22A"].ToString().Trim();
                        obj.ExemptCode = row["TAX_EXEMPT_CODE"].ToString().Trim();
                        logginCountry = "MY";
                    }
                    obj.GrossRatePay.Value = row["IS_GROSS_RATEPAY"].ToString();
                    obj.Gross = row["IS_GROSS"].ToString();
                    obj.BankAllow = row["BACKALLOW"].ToString().Trim();

                    // Rate columns are read only for this setup flag, and Prorate is forced to
                    // "T". A blank RATE becomes "0". An unparsable RATE falls back to zero instead
                    // of throwing, unlike the LORREVEX branch below.
                    if (obj.Esetup0.PayrollCustomTORMENEX == "1")
                    {
                        obj.CrossRate.Value = row["CROSS_RATE"].ToString().Trim();
                        if (row["RATE"].ToString().Trim() == string.Empty) row["RATE"] = "0";
                        if (decimal.TryParse(row["RATE"].ToString().Trim(), out r))
                        {
                            obj.Rate = r;
                        }
                        else
                        {
                            obj.Rate = decimal.Zero;
                        }

                        obj.Deduction = row["IS_DEDUCTION"].ToString().Trim();
                        obj.DayrateFmlyCode.Value = row["DAYRATE_FMLR_CODE"].ToString().Trim();
                        obj.CalcType = row["CALC_TYPE"].ToString().Trim();
                        obj.RateType = row["RATE_TYPE"].ToString().Trim();
                        obj.FactorUnit = row["FACTOR_UNIT"].ToString().Trim();
                        obj.Prorate = "T";
                    }

                    if (obj.Esetup0.Multicurrency == "MULTI")
                    {
                        obj.MultiCurrency.Value = row["MULTI_CURR"].ToString().Trim();
                    }


                    // Malaysia reads its own set of statutory flags. Every other country takes the
                    // else branch with its shared hourly, custom, recurring and union flags.
                    if (obj.Country.Code == "MALAYSIA")
                    {
                        obj.GRP = row["IS_GRP"].ToString().Trim();
                        obj.NPItem = row["IS_NPITEM"].ToString().Trim();
                        obj.NPL = row["IS_NPL"].ToString().Trim();
                        obj.OT = row["IS_OT"].ToString().Trim();
                        obj.ISBONUS = row["IS_BONUS"].ToString().Trim();
                        obj.ISSOCSO = row["IS_SOCSO"].ToString().Trim();
                        obj.VOL = row["IS_VOL"].ToString().Trim();
                        obj.PCB = row["IS_PCB"].ToString().Trim();
                        obj.ISZAKAT = row["IS_ZAKAT"].ToString().Trim();
                        obj.ISPAY_YT = row["IS_PCB_FREQ"].ToString().Trim();
                        obj.ISPAYEPF = row["IS_ADDEPF"].ToString().Trim();
                        obj.ISHRD = row["IS_HRD"].ToString().Trim();
                        obj.ISRD = row["IS_RD"].ToString().Trim();
                        obj.ISBAITULMAL = row["IS_BAITULMAL"].ToString().Trim();
                    }
                    else
                    {
                        // The blank numeric columns are set to "0" first because Convert.ToDecimal
                        // throws on an empty string. Rate assigned here replaces any value set by
                        // the setup-flag branch above.
                        if (obj.CustomizeCompany == "LORREVEX") // Special Type Calculation Added
                        {
                            if (row["RATE"].ToString().Trim() == string.Empty) row["RATE"] = "0";
                            if (row["AMOUNT"].ToString().Trim() == string.Empty) row["AMOUNT"] = "0";
                            if (row["MIN_AMT"].ToString().Trim() == string.Empty) row["MIN_AMT"] = "0";
                            if (row["MAX_AMT"].ToString().Trim() == string.Empty) row["MAX_AMT"] = "0";

                            obj.ISBONUS = row["IS_BONUS"].ToString().Trim();
                            obj.Rate = System.Convert.ToDecimal(row["RATE"]);
                            obj.Amount = System.Convert.ToDecimal(row["AMOUNT"]);
                            obj.MaxAmount = System.Convert.ToDecimal(row["MAX_AMT"]);
                            obj.MinAmount = System.Convert.ToDecimal(row["MIN_AMT"]);
                        }

                        obj.HourlyWage = row["IS_HOURLY_WAGE"].ToString().Trim();
                        obj.Custom = row["IS_CUSTOM"].ToString().Trim();
                        obj.Recurring = row["IS_RECURRING"].ToString().Trim();
                        obj.MSO = row["IS_MSO"].ToString().Trim();
                        obj.NSP = row["IS_NSP"].ToString().Trim();
                        obj.Shift = row["IS_SHIFT"].ToString().Trim();
                        obj.Union = row["IS_UNION"].ToString().Trim();

                        // In this branch VOL is read only for Singapore and PCB only for
                        // Indonesia. For any other country both keep their previous values.
                        if (obj.Country.Code == "SINGAPORE")
                        {
                            obj.VOL = row["IS_VOL"].ToString().Trim();
                        }
                        else if (obj.Country.Code == "INDONESIA")
                        {
                            obj.PCB = row["IS_PCB"].ToString().Trim();
                        }

                        obj.GRP = row["IS_GRP"].ToString().Trim();
                        obj.NPItem = row["IS_NPITEM"].ToString().Trim();
                        obj.NPL = row["IS_NPL"].ToString().Trim();
                        obj.OT = row["IS_OT"].ToString().Trim();
                        if (obj.CustomizeCompany == "LORVEBEX")
                        {
                            obj.ProjectCosting = row["IS_PROJECT_COST"].ToString().Trim();
                            obj.CustomizeCompany = "LORVEBEX";
                        }
                    }

                    // These fixed values feed the inserts below: Profile goes to the prorate
                    // insert, ImportTransaction to the import transaction insert, and
                    // ReportCodeMaster to the report code insert. They are set only when the
                    // allowance row was found.
                    obj.Esetup0.LoginCountry = logginCountry;
                    obj.ImportTransaction.TempID = "DYNAMICPAY1";
                    obj.ImportTransaction.TableType = "ALLOWANCE";
                    obj.Profile.Code = "DEFAULT";
                    obj.Absent = "T";

                    obj.ReportCodeMaster.CodeType = "TRX";
                    obj.ReportCodeMaster.Allowance.Country.Name = logginCountry;
                    obj.ReportCodeMaster.DataType = "FLOAT";
                    obj.ReportCodeMaster.IsUsing = "1";
                }

                // Prorate parameter and import transaction rows are created only under the same
                // setup flag that read the rate columns. Each is inserted only when its count for
                // the allowance code is zero, so re-importing the same code adds no duplicates.
                if (obj.Esetup0.PayrollCustomTORMENEX == "1")
                {
                    int count_Paypara = proratedal.CountByAllowanceCode(obj, zo);
                    HasRow = count_Paypara > 0;
                    obj.HasPaypara = HasRow;
                    if (!HasRow)
                    {
                        proratedal.Insert(obj.Profile, zo);
                    }


                    int count_activerecord = itrxdal.CountByAllowanceCode(obj, zo);
                    HasRow = count_activerecord > 0;
                    obj.HasImportTrxDT = HasRow;
                    if (!HasRow)
                    {
                        // The column sequence is fetched immediately before the insert so the new
                        // row takes the value returned for the current table contents.
                        obj.ImportTransaction.Columnseq = itrxdal.GetLatestColumnSequenceFromImportTrxdt(zo);
                        itrxdal.Insert(obj.ImportTransaction, zo);
                    }
                }


                // The formula code check runs for every country and company.
                int count = formuladal.CountByAllowanceCode(obj, zo);

                HasRow = count > 0;
                obj.HasFormulaCode = HasRow;
                if (!HasRow)
                {
                    DataTable DT = formuladal.GetLatestVAIDFromForumlaCode(zo);
                    // If the latest-VAID query returns no rows, no formula code is inserted and
                    // HasFormulaCode stays false.
                    if (DT.Rows.Count > 0)
                    {
                        // The new VAID is "VA" plus the latest number plus one, padded to three
                        // digits. If the first row's VAID reads 7, the result is "VA008"; 123
                        // gives "VA124"; 999 gives "VA1000", since padding never truncates.
                        // int.Parse throws if the column is not a plain integer.
                        obj.FormulaCodeObj.VAID = "VA" + (int.Parse(DT.Rows[0]["VAID"].ToString().Trim()) + 1).ToString().PadLeft(3, '0');
                        formuladal.Insert(obj.FormulaCodeObj, zo);
                    }
                }


                int countrcm = rcmDAL.CountByAllowanceCode(obj, zo);

                HasRow = countrcm > 0;
                obj.HasReportCodeM = HasRow;
                if (!HasRow)
                {
                    DataTable DT = rcmDAL.GetLatestReportIDFromReportCodeMaster(zo);
                    if (DT.Rows.Count > 0)
                    {
                        // The report ID is the latest ID plus one as text, so 41 becomes "42". As
                        // with VAID, an empty result table skips the insert altogether.
                        obj.ReportCodeMaster.ID = (int.Parse(DT.Rows[0]["ID"].ToString().Trim()) + 1).ToString();
                        rcmDAL.Insert(obj.ReportCodeMaster, zo);
                    }
                }

                //LORREVEX New Update column Gross Salary Rate Pay and Rate YN
                if (obj.CustomizeCompany == "LORREVEX")
                {
                    // This update runs after the inserts for LORREVEX whether or not any
                    // supporting row was created.
                    dal.UpdateLorrevexColumn(obj, zo);
                }

                // For LORVEBEX the "Gross Salary" mapping for this allowance code is deleted
                // before any insert. Importing with ProjectCosting "T" re-creates it, and any
                // other value leaves it removed.
                if (obj.CustomizeCompany == "LORVEBEX")
                {
                    if (obj.ProjectCosting == "T")
                    {
                        dal.DeleteAllocationMapping("Gross Salary", obj.Code, zo);
                        dal.InsertAllocationMapping("Gross Salary", obj.Code, zo);
                    }
                    else
                    {
                        dal.DeleteAllocationMapping("Gross Salary", obj.Code, zo);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                dal = null;
            }

            return true;
        }

        /// <summary>
        /// Each returned pay-item row is turned into one update call on the same dbconn. An
        /// exception from any row stops the loop, leaving the earlier rows already sent. The method
        /// returns true when there are no rows and after all rows succeed.
        /// </summary>
        public bool UpdateEmpChildFromEmpPayItem(DbConnect dbconn, string EmpNo)
        {
            EmpPayItemMyDAL Empdal = new EmpPayItemMyDAL();
            DataTable EmPayItemData = Empdal.GetEmpChildDataFromEmpPayItem(dbconn, EmpNo);


            if (EmPayItemData != null && EmPayItemData.Rows.Count > 0)
            {

                for (int countPayItem = 0; countPayItem < EmPayItemData.Rows.Count; countPayItem++)
                {

                    // A fresh dictionary is built per row because Dictionary.Add throws on a
                    // repeated key.
                    Dictionary<string, object> dictObjEmpChild = new Dictionary<string, object>();
                    // Each pair of source columns maps to an A–E "100"/"50" key pair.
                    // TotalEligible comes from DEPENDENT_CHILD and PERIOD is copied as read.
                    dictObjEmpChild.Add("ChildA100", EmPayItemData.Rows[countPayItem]["AGE_UNDER_1"]);
                    dictObjEmpChild.Add("ChildA50", EmPayItemData.Rows[countPayItem]["AGE_UNDER_2"]);
                    dictObjEmpChild.Add("ChildB100", EmPayItemData.Rows[countPayItem]["AGE_OVER_1"]);
                    dictObjEmpChild.Add("ChildB50", EmPayItemData.Rows[countPayItem]["AGE_OVER_2"]);
                    dictObjEmpChild.Add("ChildC100", EmPayItemData.Rows[countPayItem]["AGE_STD_1"]);
                    dictObjEmpChild.Add("ChildC50", EmPayItemData.Rows[countPayItem]["AGE_STD_2"]);
                    dictObjEmpChild.Add("ChildD100", EmPayItemData.Rows[countPayItem]["DISABLE_1"]);
                    dictObjEmpChild.Add("ChildD50", EmPayItemData.Rows[countPayItem]["DISABLE_2"]);
                    dictObjEmpChild.Add("ChildE100", EmPayItemData.Rows[countPayItem]["DISABLE_STD_1"]);
                    dictObjEmpChild.Add("ChildE50", EmPayItemData.Rows[countPayItem]["DISABLE_STD_2"]);
                    dictObjEmpChild.Add("TotalEligible", EmPayItemData.Rows[countPayItem]["DEPENDENT_CHILD"]);
                    dictObjEmpChild.Add("PERIOD", EmPayItemData.Rows[countPayItem]["PERIOD"]);
                    // EMP_NO comes from the parameter, not from the row, so every update targets
                    // the employee that was passed in.
                    dictObjEmpChild.Add("EMP_NO", EmpNo);

                    try
                    {
                        Empdal.UpdateEmpChildWithTransaction(dbconn, true, dictObjEmpChild);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }
            return true;
        }

        // Task 2 : update Employee Career (PAYROLL)
        private void UpdateSubCodeByCareer(DbConnect dbconn, int CareerID)
        {
            EmployeeProgressionDAL dal = new EmployeeProgressionDAL();

            try
            {
                dal.UpdateSubCode(dbconn, CareerID);                
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Works only from the employee's current default bank row. If the bank ID, branch and
        /// account all match the incoming values, nothing is written or audited. Otherwise that
        /// default is switched off and a new default row is inserted, carrying the old percent,
        /// amount and currency flag. An INSERT audit is written under AuditUser.
        /// </summary>
        private void UpdateBankInfo(string EmpNo, string BankAccount, string BankID, string BankBranch, string CurrencyFlag, string Country, string UserID, string Period, string Cycle, DbConnect dbconn)
        {
            EmployeeBankDAL bkdal = new EmployeeBankDAL();
            ImportModuleDAL image_dal = new ImportModuleDAL();

            DataTable dt = bkdal.GetEmpBankInfoByDefaultTrue(EmpNo, dbconn);

            int TRANSID = 0;
            int percent = 0;
            double amount = 0;
            string bkID = "";
            string bkBranch = "";
            string bkAcNO = "";
            string curFlag = CurrencyFlag;

            if (dt != null && dt.Rows.Count > 0)
            {
                TRANSID = Convert.ToInt32(dt.Rows[0]["TRANSACTIONID"]);
                // Blank PERCENT_ and AMOUNT values are read as zero rather than passed to Convert,
                // which would throw on an empty string.
                percent = dt.Rows[0]["PERCENT_"].ToString() == string.Empty ? 0 : Convert.ToInt32(dt.Rows[0]["PERCENT_"]);
                amount = dt.Rows[0]["AMOUNT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["AMOUNT"]);
                bkID = dt.Rows[0]["BANK_ID"].ToString().Trim();
                bkBranch = dt.Rows[0]["BANK_BRANCH"].ToString().Trim();
                bkAcNO = dt.Rows[0]["BANK_AC_NO"].ToString().Trim();
                // The existing row's currency flag replaces the CurrencyFlag argument, so the
                // argument is used only when no default row exists.
                curFlag = dt.Rows[0]["MULTI_CURR_FLAG"].ToString().Trim();

                // The comparison is on trimmed stored values against the untrimmed arguments. An
                // argument with surrounding spaces never matches and leads to a new row.
                if (bkID == BankID && bkBranch == BankBranch && bkAcNO == BankAccount)
                {
                    return;
                }

                // The old default is marked "F" by its TRANSACTIONID before the replacement is
                // inserted with IS_DEFAULT "T".
                bkdal.UpdateByID("F", 0, 0, TRANSID, dbconn);
            }
            else
            {
                // With no existing default, the new row takes 100 percent and a zero amount.
                percent = 100;
                amount = 0;
            }


            ImportModule iobj = new ImportModule();
            // Malaysia always stores branch "NON" whatever branch was supplied. The currency code
            // is chosen by country: Singapore "SGD", Malaysia "MYR", Indonesia "IND", and anything
            // else "NONE".
            if (Country == "MALAYSIA")
                iobj.BK_OBJ.BANK_BRANCH = "NON";
            else
                iobj.BK_OBJ.BANK_BRANCH = BankBranch;

            if (Country == "SINGAPORE")
                iobj.BK_OBJ.CURR_CODE = "SGD";
            else if (Country == "MALAYSIA")
                iobj.BK_OBJ.CURR_CODE = "MYR";
            else if (Country == "INDONESIA")
                iobj.BK_OBJ.CURR_CODE = "IND";
            else
                iobj.BK_OBJ.CURR_CODE = "NONE";

            iobj.BK_OBJ.EMP_NO = EmpNo;
            iobj.BK_OBJ.IS_DEFAULT = "T";
            iobj.BK_OBJ.AMOUNT = amount;
            iobj.BK_OBJ.PERCENT_ = percent;
            iobj.BK_OBJ.MULTI_CURR_FLAG = curFlag;
            iobj.BK_OBJ.REFERENCE_NO = "";
            iobj.BK_OBJ.PARTICULAR = "";
            iobj.BK_OBJ.IS_DELETE = "0";
            iobj.BK_OBJ.BANK_ID = BankID;
            iobj.BK_OBJ.BANK_AC_NO = BankAccount;

            image_dal.INSERT_BANK(iobj.BK_OBJ, dbconn);

            BO.Audit auditobj = new Audit();
            // NewValue joins the three incoming fields. For example, bank B1, branch 001 and
            // account 12345 give "B1 - 001 - [12345]".
            auditobj.NewValue = BankID + " - " + BankBranch + " - [" + BankAccount + "]";
            auditobj.OldValue = "";
            auditobj.Operation = "INSERT";
            auditobj.Description = "BANK ID, BANK_BRANCH, BANK ACCOUNT";
            auditobj.TranStamp = DateTime.Now;
            auditobj.User.UserID = AuditUser;
            auditobj.Empno = EmpNo;
            auditobj.Period.Value = Period;
            auditobj.Cycle.Code = Cycle;
            auditobj.Otherdesciption = "Insert from Import Employee.";
            auditobj.TableName = "EMP_BNK";
            auditobj.FieldName = "BANK_AC_NO";
            AuditBAL auditbal = new AuditBAL();
            auditbal.InsertAudit(auditobj, dbconn);
        }

        /// <summary>
        /// Unlike the other overload, this one scans every bank row and never inserts. A row
        /// matching all three incoming values, when IsDefault is "T", is updated through
        /// UpDateEmployeeBank. Every other row that is currently default is switched to "F". When
        /// IsDefault is not "T", every default row is therefore cleared. An UPDATE audit is written
        /// even if no row matched.
        /// </summary>
        private void UpdateBankInfo(string EmpNo, string BankAccount, string BankID, string BankBranch, string IsDefault, string CurrencyFlag, string Country, string UserID, string Period, string Cycle, DbConnect dbconn)
        {
            EmployeeBankDAL bkdal = new EmployeeBankDAL();
            ImportModuleDAL image_dal = new ImportModuleDAL();

            DataTable dt = bkdal.GetEmpBankInfoByByEmpNo(EmpNo, dbconn);

            int TRANSID = 0;
            string bkID = "";
            string bkBranch = "";
            string bkAcNO = "";
            string Isdef = "";
            string curFlag = CurrencyFlag;

            
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bkID = dt.Rows[i]["BANK_ID"].ToString().Trim();
                    bkBranch = dt.Rows[i]["BANK_BRANCH"].ToString().Trim();
                    bkAcNO = dt.Rows[i]["BANK_AC_NO"].ToString().Trim();
                    Isdef = dt.Rows[i]["IS_DEFAULT"].ToString().Trim();
                    TRANSID = Convert.ToInt32(dt.Rows[i]["TRANSACTIONID"]);


                    // IsDefault is the argument and Isdef is the stored value. The match test uses
                    // the argument, while the clearing in the else branch uses the stored flag.
                    if (bkID == BankID && bkBranch == BankBranch && bkAcNO == BankAccount && IsDefault == "T")
                    {
                        image_dal.UpDateEmployeeBank(BankID, BankBranch, BankAccount, EmpNo, dbconn);
                    }
                    else
                    {
                        if (Isdef == "T")
                            bkdal.UpdateDefaultByID("F", TRANSID, dbconn);
                    }
                }
            }

            BO.Audit auditobj = new Audit();
            auditobj.NewValue = BankID + " - " + BankBranch + " - [" + BankAccount + "]";
            auditobj.OldValue = "";
            auditobj.Operation = "UPDATE";
            auditobj.Description = "BANK ID, BANK_BRANCH, BANK ACCOUNT";
            auditobj.TranStamp = DateTime.Now;
            auditobj.User.UserID = AuditUser;
            auditobj.Empno = EmpNo;
            auditobj.Period.Value = Period;
            auditobj.Cycle.Code = Cycle;
            auditobj.Otherdesciption = "Update From Employee Bank Import.";
            auditobj.TableName = "EMPLOYEE";
            AuditBAL auditbal = new AuditBAL();
            auditbal.InsertAudit(auditobj, dbconn);
        }

        /// <summary>
        /// Makes a CHEQ row the employee's default. A default that is not CHEQ is switched off, and
        /// a non-default CHEQ row is promoted to default at 100 percent. If there is no CHEQ row at
        /// all, a new default CHEQ row is inserted. ToUpper makes the CHEQ test ignore case.
        /// </summary>
        private void UpdateBankApbs(string EmpNo, string UserID, string Period, string Cycle, DbConnect dbconn)
        {
            EmployeeBankDAL bkdal = new EmployeeBankDAL();
            ImportModuleDAL image_dal = new ImportModuleDAL();

            DataTable dt = bkdal.GetEmpBankInfo(EmpNo, dbconn);

            int TRANSID = 0;
            string bkID = "";
            string bkBranch = "";
            string bkAcNO = "";
            // After the loop CurrFlag holds the last row's flag. The insert below reuses it, and
            // it stays "F" when the employee has no bank rows.
            string CurrFlag = "F";
            string IsDef = "F";
            bool HasData = false;
            bool cheqFlag = false;

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IsDef = dt.Rows[i]["IS_DEFAULT"].ToString().Trim();
                    TRANSID = Convert.ToInt32(dt.Rows[i]["TRANSACTIONID"]);
                    bkID = dt.Rows[i]["BANK_ID"].ToString().Trim();
                    bkBranch = dt.Rows[i]["BANK_BRANCH"].ToString().Trim();
                    bkAcNO = dt.Rows[i]["BANK_AC_NO"].ToString().Trim();
                    CurrFlag = dt.Rows[i]["MULTI_CURR_FLAG"].ToString().Trim();

                    if ((IsDef == "T") && (bkID.ToUpper() != "CHEQ")) //if default is not cheq, toggle off default
                        bkdal.UpdateByID("F", 0, 0, TRANSID, dbconn);

                    // Each non-default CHEQ row found is promoted, and the employee's bank info is
                    // set to CHEQ with branch "000" each time.
                    if (IsDef != "T" && bkID.ToUpper() == "CHEQ")
                    {
                        HasData = true;

                        bkdal.UpdateByID("T", 100, 0, TRANSID, dbconn);
                        bkdal.UpdateEmployeeBankInfo(EmpNo, "CHEQ", "000", "", dbconn);
                        cheqFlag = true;
                    }
                    else if (IsDef == "T" && bkID.ToUpper() == "CHEQ")
                    {
                        HasData = true;
                    }
                }
            }

            if (!HasData) // Insert
            {
                ImportModule iobj = new ImportModule();

                // The inserted CHEQ row uses fixed values: branch "000", currency "SGD", 100
                // percent and an empty account number.
                iobj.BK_OBJ.BANK_BRANCH = "000";
                iobj.BK_OBJ.CURR_CODE = "SGD";
                iobj.BK_OBJ.EMP_NO = EmpNo;
                iobj.BK_OBJ.IS_DEFAULT = "T";
                iobj.BK_OBJ.AMOUNT = 0;
                iobj.BK_OBJ.PERCENT_ = 100;
                iobj.BK_OBJ.MULTI_CURR_FLAG = CurrFlag;
                iobj.BK_OBJ.REFERENCE_NO = "";
                iobj.BK_OBJ.PARTICULAR = "";
                iobj.BK_OBJ.IS_DELETE = "0";
                iobj.BK_OBJ.BANK_ID = "CHEQ";
                iobj.BK_OBJ.BANK_AC_NO = "";

                image_dal.INSERT_BANK(iobj.BK_OBJ, dbconn);

                bkdal.UpdateEmployeeBankInfo(EmpNo, "CHEQ", "000", "", dbconn);

                cheqFlag = true;
            }

            // An audit is written only when a CHEQ row was promoted or inserted.
            if (cheqFlag)
            {
                BO.Audit auditobj = new Audit();

                auditobj.NewValue = "CHEQ";
                auditobj.OldValue = "";
                // HasData is true here only when an existing CHEQ row was promoted, which gives
                // "UPDATE". Otherwise the row was inserted, which gives "INSERT".
                auditobj.Operation = (HasData) ? "UPDATE" : "INSERT";
                auditobj.Description = "BANK ID, BANK_BRANCH, BANK ACCOUNT";
                auditobj.TranStamp = DateTime.Now;
                auditobj.User.UserID = AuditUser;
                auditobj.Empno = EmpNo;
                auditobj.Period.Value = Period;
                auditobj.Cycle.Code = Cycle;
                auditobj.Otherdesciption = (HasData) ? "Update from API Employee." : "Insert from API Employee.";
                auditobj.TableName = "EMP_BNK";
                auditobj.FieldName = "BANKID";
                AuditBAL auditbal = new AuditBAL();
                auditbal.InsertAudit(auditobj, dbconn);
            }
        }
    }
}
