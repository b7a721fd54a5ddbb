using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.BLL
{
    /// <summary>
    /// Saves the rows of the modify-pay-record page into P_HTRX inside the pay run's own
    /// connection and transaction (PAYROLL_MAIN does it before it recalculates the employee), so a
    /// rollback of the run discards them too. The rules are those of the page's service save
    /// (SingaporePayEngineBAL.SaveModifyPayRecord): a fund change first drops the fund codes of
    /// the country; "reset_original" replaces all the employee's rows with the given ones; a
    /// RECAL page or a recalculation clears the employee's rows and inserts the given ones with
    /// the employee's organisation codes; otherwise a row marked "delete" is deleted, and other
    /// rows update their ID or insert. Amounts in another currency are converted with the
    /// period's exchange rates.
    /// </summary>
    public class ModifyPageSave
    {
        public IDbConnection CONNECTIONS { get; set; }
        public IDbTransaction TRANSACTIONS { get; set; }

        /// <summary>
        /// The user who revised the amounts by hand.
        /// </summary>
        public string USER_ID { get; set; }

        public bool SaveModifyPayRecord(List<ModifyRecord> newobj, string UserID, string Country)
        {
            if (newobj == null || newobj.Count == 0)
                return false;

            DbConnect dbconn = new DbConnect();
            dbconn.dbConn = CONNECTIONS;
            dbconn.dbTrans = TRANSACTIONS;
            dbconn.DbSource = 1;
            dbconn.ParamSyntax = "@";
            dbconn.IsEncrypt = myDBConnect.CurrentEncryptMode();

            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            Library lib = new Library();
            string Batch = newobj[0].BATCH_GROUP;
            string CPFRefrence = newobj[0].CPFREFERENCE;

            EmployeeQueryItem objQueryTemp = new EmployeeQueryItem();
            objQueryTemp.Period = newobj[0].PERIOD;
            objQueryTemp.EmpNo = newobj[0].EMP_NO;
            objQueryTemp.Cycle = newobj[0].CYCLE;

            if (newobj[0].CHANGE_FUND)
            {
                if (Country == "MALAYSIA")
                    pHtrxDAL.DeleteChangeFundCodeMY(dbconn, newobj[0].EMP_NO, newobj[0].PERIOD, newobj[0].CYCLE, newobj[0].TRIAL_RUN);
                else if (Country == "SINGAPORE")
                    pHtrxDAL.DeleteChangeFundCodeSG(dbconn, newobj[0].EMP_NO, newobj[0].PERIOD, newobj[0].CYCLE, newobj[0].TRIAL_RUN);
                else if (Country == "INDONESIA")
                    pHtrxDAL.DeleteChangeFundCodeID(dbconn, newobj[0].EMP_NO, newobj[0].PERIOD, newobj[0].CYCLE, newobj[0].TRIAL_RUN);
            }

            if (newobj[0].ROW_SATE.ToLower() == "reset_original")
            {
                pHtrxDAL.DeleteAllDataByPeriodAndCycleAndEmpNo(objQueryTemp, dbconn);
                foreach (ModifyRecord item in newobj)
                    pHtrxDAL.InsertPhTrxAll(item, dbconn);
                return true;
            }

            bool recal = newobj[0].PAGE_NAME.ToUpper() == "RECAL";
            bool recalculate = newobj[0].IS_RECALCULATE;
            if (recal || recalculate)
                pHtrxDAL.DeleteDataByPeriodAndCycleAndEmpNo(objQueryTemp, dbconn);

            // The employee's organisation codes, written on every inserted or updated row.
            string department = "", costCentre = "", category = "", company = "", cpfRef = CPFRefrence;
            DataTable dt = new EmployeeDAL().GetEmployeeInformationByEmpNo(new EmployeeQueryItem { EmpNo = objQueryTemp.EmpNo, Period = objQueryTemp.Period }, dbconn);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[dt.Rows.Count - 1];
                category = Text(row, "CATEGORY_CODE");
                company = Text(row, "COMPANYCODE");
                costCentre = Text(row, "COST_CENTRE_CODE");
                department = Text(row, "DEPARTMENT_CODE");
                if (cpfRef == string.Empty)
                    cpfRef = Text(row, "EMPLOYER_CPF_REF");
            }

            List<ExRateData> rates = new List<ExRateData>();
            DataTable dtRate = new ExchangeRateDAL().GetRateByPeriod(new ExRateData { PERIOD = newobj[0].PERIOD }, dbconn);
            if (dtRate != null)
            {
                foreach (DataRow r in dtRate.Rows)
                {
                    rates.Add(new ExRateData
                    {
                        TRANSACT_CURR = r["CURR"].ToString().Trim(),
                        CONTRACT_CURR = r["EXCODE"].ToString().Trim(),
                        EXCHANGE_RATE = r["EX_RATE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(r["EX_RATE"])
                    });
                }
            }

            bool saved = false;
            foreach (ModifyRecord item in newobj)
            {
                ModifyRecord rec = new ModifyRecord();
                rec.ID = item.ID;
                rec.EMP_NO = item.EMP_NO;
                rec.PERIOD = item.PERIOD;
                rec.CYCLE = item.CYCLE;
                if (item.ROW_SATE.ToLower() == "delete" && item.ID > 0)
                {
                    pHtrxDAL.DeleteModifyPayRecordByID(rec, dbconn);
                    saved = true;
                    continue;
                }
                if (item.PAYCODE.Trim() == string.Empty)
                    continue;

                rec.PAYCODE = item.PAYCODE;
                rec.TRIAL_RUN = item.TRIAL_RUN;
                rec.SPLIT_AMT = item.SPLIT_AMT;
                rec.RATE = item.RATE;
                rec.NO = item.NO;
                rec.OT_TYPE = item.OT_TYPE;
                rec.DESCR = item.DESCR;
                rec.FREQUENCY = item.FREQUENCY;
                rec.TRANSTYPE = item.TRANSTYPE;
                rec.FCURR_CODE = item.FCURR_CODE;
                rec.SCURR_CODE = item.SCURR_CODE;
                rec.CURR_CODE = item.CURR_CODE;
                rec.AMT_EE = item.AMT_EE;

                // Rates: contract currency to salary currency for the foreign amount, and (for
                // allowances, the other way round) for the row's own exchange rate.
                double exchangeRate = item.EXCHANGE_RATE == 0 ? RateOf(rates, rec.FCURR_CODE, rec.SCURR_CODE) : item.EXCHANGE_RATE;
                double rowRate = item.EXCHANGE_RATE;
                if (rec.TRANSTYPE == "ALLOW" && rowRate == 0)
                    rowRate = RateOf(rates, rec.SCURR_CODE, rec.FCURR_CODE);
                double cvRate = rec.TRANSTYPE == "ALLOW" ? RateOf(rates, rec.CURR_CODE, rec.SCURR_CODE) : RateOf(rates, rec.SCURR_CODE, rec.CURR_CODE);
                rec.CV_AMT_EE = lib.FltRound(cvRate * rec.AMT_EE, 2);
                rec.FAMOUNT_EE = lib.FltRound(exchangeRate * rec.AMT_EE, 2);
                rec.EXCHANGE_RATE = rowRate;
                rec.BATCH_GROUP = Batch;
                rec.CPFREFERENCE = CPFRefrence;

                bool otherType = rec.TRANSTYPE == "NPL_DAY" || rec.TRANSTYPE == "NPL_HOUR" || rec.TRANSTYPE == "ABSENT"
                    || rec.TRANSTYPE == "OVERTIME" || rec.TRANSTYPE == "SHIFT" || rec.TRANSTYPE == "RESTDAY";

                if (recal)
                {
                    SetOrganisation(rec, department, costCentre, category, company, cpfRef);
                    if (rec.PAYCODE == "BASIC")
                    {
                        rec.TRANSTYPE = "WAGES";
                        pHtrxDAL.InsertModifyRecrodRecalculate(rec, dbconn);
                    }
                    if (rec.TRANSTYPE == "ALLOW")
                        pHtrxDAL.InsertModifyRecrodRecalculate(rec, dbconn);
                    if (otherType)
                        pHtrxDAL.InsertNpl_OT_RD_SFRecalCulate(rec, dbconn);
                    saved = true;
                    continue;
                }

                if (rec.TRANSTYPE == "ALLOW")
                {
                    if (recalculate)
                    {
                        if (rec.PAYCODE == "BASIC")
                        {
                            if (rec.AMT_EE > 0)
                                rec.TRANSTYPE = "WAGES";
                            else
                                continue;
                        }
                        SetOrganisation(rec, department, costCentre, category, company, cpfRef);
                        pHtrxDAL.InsertModifyRecrodRecalculate(rec, dbconn);
                    }
                    else if (rec.ID > 0)
                    {
                        SetOrganisation(rec, department, costCentre, category, company, cpfRef);
                        pHtrxDAL.UpdateModifyRecord(rec, dbconn);
                    }
                    else
                    {
                        SetOrganisation(rec, department, costCentre, category, company, cpfRef);
                        pHtrxDAL.InsertModifyRecrod(rec, dbconn);
                    }
                    saved = true;
                }
                else if (recalculate && rec.ID > 0 && rec.PAYCODE == "BASIC" && rec.TRANSTYPE == "WAGES")
                {
                    SetOrganisation(rec, department, costCentre, category, company, cpfRef);
                    pHtrxDAL.InsertModifyRecrodRecalculate(rec, dbconn);
                    saved = true;
                }
                else if (rec.ID > 0 && rec.CYCLE != "E" && rec.PAYCODE == "BASIC" && rec.TRANSTYPE == "WAGES")
                {
                    // The basic of the end cycle is not revised here; other cycles' basic is.
                    SetOrganisation(rec, department, costCentre, category, company, cpfRef);
                    pHtrxDAL.UpdateModifyRecord(rec, dbconn);
                    saved = true;
                }

                if (otherType)
                {
                    if (recalculate)
                    {
                        SetOrganisation(rec, department, costCentre, category, company, cpfRef);
                        pHtrxDAL.InsertNpl_OT_RD_SFRecalCulate(rec, dbconn);
                    }
                    else if (rec.ID > 0)
                        pHtrxDAL.UpdateNpl_OT_RD_SF(rec, dbconn);
                    else
                        pHtrxDAL.InsertNpl_OT_RD_SF(rec, dbconn);
                    saved = true;
                }
            }
            return saved;
        }

        private static string Text(DataRow row, string column)
        {
            if (!row.Table.Columns.Contains(column) || row[column] == DBNull.Value)
                return "";
            return row[column].ToString().Trim();
        }

        private static void SetOrganisation(ModifyRecord rec, string department, string costCentre, string category, string company, string cpfRef)
        {
            rec.DEPARTMENT = department;
            rec.COSTCENTER = costCentre;
            rec.CATEGORY = category;
            rec.COMPANY = company;
            rec.CPFREFERENCE = cpfRef;
        }

        /// <summary>
        /// The period's rate from the contract to the transaction currency: 1 for the same
        /// currency or when no rate is kept, 0 when the contract currency is blank.
        /// </summary>
        private static double RateOf(List<ExRateData> rates, string Contract, string Transaction)
        {
            if ((Contract ?? "").Trim() == string.Empty)
                return 0;
            if (Contract.Trim() == (Transaction ?? "").Trim())
                return 1;
            ExRateData rate = rates.Find(x => x.CONTRACT_CURR == Contract && x.TRANSACT_CURR == Transaction);
            return rate == null ? 1 : rate.EXCHANGE_RATE;
        }
    }
}
