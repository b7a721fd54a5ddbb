using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Multi-currency settlement banks, the TT payment report, the multi-currency payslip and the
    /// multi-currency pivot report (MultiCurrencyDAL).
    /// </summary>
    public class MultiCurrencyBAL : BaseBAL, IMultiCurrencyBAL
    {
        public MultiCurrencyBAL() { }

        public MultiCurrencyBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        private void OpenConnection(AccessTokenDB accessTokenDB)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
            dbconn = new DbConnect();
            dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
            dbconn.OpenConnection(tok);
        }

        private void CheckError()
        {
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
        }

        public void Settlement_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new MultiCurrencyDAL().Settlement_Save(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public string Settlement_GetBy_CompanyCode(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            return ToJson(Settlement_GetBy_CompanyCode_ByDataTable(accessTokenDB, param));
        }

        public DataTable Settlement_GetBy_CompanyCode_ByDataTable(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                DataTable dt = new MultiCurrencyDAL().Settlement_GetBy_CompanyCode(dbconn, param);
                CheckError();
                dt.TableName = "Settlement";
                return dt;
            }
            finally
            {
                CloseDB();
            }
        }

        public DataTable Settlement_GetBy_CompanyCode_ByDataTableForTTPayment(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                DataTable dt = new MultiCurrencyDAL().Settlement_GetBy_CompanyCodeForTTPayment(dbconn, param);
                CheckError();
                dt.TableName = "Settlement";
                return dt;
            }
            finally
            {
                CloseDB();
            }
        }

        public void Settlement_Update(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new MultiCurrencyDAL().Settlement_Update(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public void Settlement_Delete(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new MultiCurrencyDAL().Settlement_Delete(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// The TT payment report ("Report"): the bank distribution table EMP_BKDS is refilled with each
        /// employee's bank transfers of the period and cycles (one row per transaction and currency),
        /// then read back per settlement bank.
        /// </summary>
        public DataSet TTPaymentReport_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                MultiCurrencyDAL dal = new MultiCurrencyDAL();
                dal.TTPaymentReport_EMP_BKDS_Delete(dbconn, new Dictionary<string, object>());
                CheckError();
                DataTable dtTrx = dal.TTPaymentReport_QueryEmpTrx(dbconn, param);
                CheckError();
                foreach (DataRow dr in dtTrx.Rows)
                {
                    dal.TTPaymentReport_EMP_BKDS_Save(dbconn, new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "MNY1000", dr["TRXID"] },
                        { dbconn.ParamSyntax + "EMPCODE", dr["EMP_NO"] },
                        { dbconn.ParamSyntax + "CURR_CODE", dr["CURR_CODE"] },
                        { dbconn.ParamSyntax + "AMOUNT", dr["NETT_WAGE"] }
                    });
                    CheckError();
                }
                DataTable dt = dal.TTPaymentReport_Get(dbconn, param);
                CheckError();
                dt.TableName = "Report";
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                return ds;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// The multi-currency payslip: employees with a non-zero pay in the range, their pay lines
        /// ("Report"), one header row each ("Main", with the NRIC and default address), totals in
        /// local and payment currency, bank transfers with the leave and YTD lines ("BankLeave"),
        /// the payslip messages and the SGD exchange rate of the period ("SystemSetting").
        /// </summary>
        public DataSet PaySlip_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                MultiCurrencyDAL dal = new MultiCurrencyDAL();
                string customize = accessTokenDB.Customize_Company ?? "";
                if (!param.ContainsKey("Country")) param.Add("Country", accessTokenDB.LoginCountry);
                if (!param.ContainsKey("CompanyCode")) param.Add("CompanyCode", "ALL");
                dal.PaySlip_Process_NonZeroPay(dbconn, param);
                CheckError();

                DataSet ds = new DataSet();
                DataTable dtReport = dal.PaySlip_Get(dbconn, param, customize);
                dtReport.TableName = "Report";

                string[] headerCols = dtReport.Columns.Cast<DataColumn>().Select(c => c.ColumnName)
                    .Where(c => c != "SORT" && c != "PAY_CODE" && c != "PAYCODE" && c != "TRANSTYPE" && c != "AMT_EE" && c != "AMT_ER" && c != "ITEMTYPE").ToArray();
                DataTable dtMain = dtReport.DefaultView.ToTable("Main", true, headerCols);
                dtMain.Columns.Add("NRIC", typeof(string));
                dtMain.Columns.Add("Address1", typeof(string));
                dtMain.Columns.Add("Address2", typeof(string));
                dtMain.Columns.Add("Address3", typeof(string));
                DataTable dtAddress = dal.PaySlip_Get_Address(dbconn, dtMain.AsEnumerable().Select(r => r["EMPCODE"].ToString()).Distinct().ToList());
                CheckError();
                foreach (DataRow dr in dtMain.Rows)
                {
                    dr["NRIC"] = dr["IC"];
                    DataRow addr = dtAddress.AsEnumerable().FirstOrDefault(a => a["EMP_NO"].ToString().Trim() == dr["EMPCODE"].ToString().Trim());
                    if (addr == null) continue;
                    dr["Address1"] = addr["Address1"];
                    dr["Address2"] = addr["Address2"];
                    dr["Address3"] = addr["Address3"];
                }

                DataTable dtTotal = dal.PaySlip_Get_Total(dbconn, param);
                CheckError();
                dtTotal.TableName = "Total";
                DataTable dtTotalCur = dal.PaySlip_Get_Total_Cur(dbconn, param);
                CheckError();
                dtTotalCur.TableName = "TotalCur";
                DataTable dtBankLeave = dal.PaySlip_Get_Bank(dbconn, param, customize);
                CheckError();
                dtBankLeave.TableName = "BankLeave";
                if (param.ContainsKey("Leave") && !string.IsNullOrEmpty(param["Leave"]?.ToString()))
                {
                    DataTable dtLeave = dal.PaySlip_Get_Leave(dbconn, param);
                    CheckError();
                    dtBankLeave.Merge(dtLeave, false, MissingSchemaAction.Add);
                }
                DataTable dtPayment = dtBankLeave.Clone();
                dtPayment.TableName = "TotalPaymentCurrency";
                if (dtBankLeave.Columns.Contains("CURR_CODE"))
                {
                    foreach (DataRow dr in dtBankLeave.Rows)
                        if (!string.IsNullOrEmpty(dr["CURR_CODE"].ToString().Trim())) dtPayment.ImportRow(dr);
                }
                DataTable dtMessage = dal.PaySlip_Get_Message(dbconn, param);
                CheckError();
                dtMessage.TableName = "Message";
                DataTable dtSetting = dal.PaySlip_Get_SGDExRate(dbconn, param);
                CheckError();
                dtSetting.TableName = "SystemSetting";

                ds.Tables.AddRange(new DataTable[] { dtMain, dtReport, dtTotal, dtTotalCur, dtBankLeave, dtPayment, dtMessage, dtSetting });
                return ds;
            }
            finally
            {
                CloseDB();
            }
        }

        public void PaySlip_TPaySlip_Clear(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new MultiCurrencyDAL().PaySlip_TPaySlip_Clear(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public void PaySlip_TPaySlip_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new MultiCurrencyDAL().PaySlip_TPaySlip_Save(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// The multi-currency pivot report: when employees lack a cost centre in the period range, their
        /// errors go to the GL error log and come back as "GLERRORLOG"; else the report ("Report"), split
        /// by the employees' cost centre percentages when chkSplitCC is set, with the exchange rates
        /// ("ExchangeRate").
        /// </summary>
        public DataSet PivotMultiCurrency_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                OpenConnection(accessTokenDB);
                MultiCurrencyDAL dal = new MultiCurrencyDAL();
                if (!param.ContainsKey("ISENCRYPT")) param.Add("ISENCRYPT", accessTokenDB.IsEncrypt);
                DataSet ds = new DataSet();

                DataTable dtErr = dal.PivotMultiCurrencyErr_Get(dbconn, param);
                if (dtErr.Rows.Count > 0)
                {
                    DataTable dtLog = new DataTable();
                    foreach (DataRow dr in dtErr.Rows)
                    {
                        dtLog = new DataTable();
                        dal.InsertGLErrorLog(dbconn, ref dtLog, dtErr.Columns.Contains("EMP_NO") ? dr["EMP_NO"].ToString() : dr[0].ToString(),
                            dtErr.Columns.Contains("PERIOD") ? dr["PERIOD"].ToString() : param["PERIODFROM"].ToString());
                        CheckError();
                    }
                    dtLog.TableName = "GLERRORLOG";
                    ds.Tables.Add(dtLog);
                    return ds;
                }

                DataTable dt = dal.PivotMultiCurrencyReport_Get(dbconn, param);
                if (param.ContainsKey("chkSplitCC") && Convert.ToBoolean(param["chkSplitCC"]) && dt.Columns.Contains("EMP_NO") && dt.Columns.Contains("PERIOD"))
                {
                    DataTable dtSplit = dal.dtSplitCostCtr(dbconn, param);
                    DataTable dtSplitReport = dt.Clone();
                    if (!dtSplitReport.Columns.Contains("COST_CENTRE")) dtSplitReport.Columns.Add("COST_CENTRE", typeof(string));
                    foreach (DataRow dr in dt.Rows)
                    {
                        DataRow[] ratios = dtSplit.Select("EMPCODE = '" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PERIOD = '" + dr["PERIOD"].ToString().Trim().Replace("'", "''") + "'");
                        if (ratios.Length == 0)
                        {
                            dtSplitReport.ImportRow(dr);
                            continue;
                        }
                        foreach (DataRow ratio in ratios)
                        {
                            DataRow nr = dtSplitReport.NewRow();
                            foreach (DataColumn col in dt.Columns)
                            {
                                bool numeric = !col.ColumnName.ToUpper().Contains("RATE") && (col.DataType == typeof(decimal) || col.DataType == typeof(double) || col.DataType == typeof(float));
                                nr[col.ColumnName] = numeric && dr[col] != DBNull.Value
                                    ? Convert.ChangeType(Convert.ToDecimal(dr[col]) * Convert.ToDecimal(ratio["RATIO"]), col.DataType)
                                    : dr[col];
                            }
                            nr["COST_CENTRE"] = ratio["COST_CENTRE"];
                            dtSplitReport.Rows.Add(nr);
                        }
                    }
                    dt = dtSplitReport;
                }
                dt.TableName = "Report";
                ds.Tables.Add(dt);

                Dictionary<string, object> rateParam = new Dictionary<string, object> { { dbconn.ParamSyntax + "PERIOD", param["PERIODTO"] } };
                DataTable dtRate = dal.GetExchangeRate(dbconn, rateParam);
                CheckError();
                dtRate.TableName = "ExchangeRate";
                ds.Tables.Add(dtRate);
                return ds;
            }
            finally
            {
                CloseDB();
            }
        }
    }
}
