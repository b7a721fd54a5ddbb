/*
 * Builds the data tables behind several payroll interface exports by running stored procedures and
 * reshaping their results. Each dt fetcher takes a token from MiscBAL.initsqlserverDbToken, closes
 * and reopens the shared zo member with it, builds parameter names by prefixing zo.ParamSyntax,
 * and returns the table the procedure fills. Because every fetcher resets that shared member,
 * calls that overlap on one SQLBAL instance would share its connection state. The labour cost path
 * chains GetdtLabor and BindDataDT. In that path, labour rows are either copied onto template rows
 * one at a time or summed per department and date. DeleteTempTableCheers instead works on a
 * connection the caller passes in.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Renci.SshNet;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        /// <summary>
        /// Runs SP_GET_INTERFACE_INTRANET with PGlobalParam as DAYS and the detail's Xquery with
        /// every "EMPLOYEE." removed. For example, "EMPLOYEE.EMP_NO = 'A1'" is sent as "EMP_NO =
        /// 'A1'". An empty result table is returned as is.
        /// </summary>
        private DataTable dtCheersIntranet(BO.PDetail PDetail, BO.AccessToken accesstoken, string PGlobalParam)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            // Closing before opening means this method does not depend on whatever state an
            // earlier call left on zo.
            zo.CloseConnection();
            zo.OpenConnection(dbtoken);
            zo.Timeout = 0;
            // PDetail.Xquery must be non-null, because Replace runs before the try block.
            // string.Replace is ordinal and case-sensitive, so "employee." is left in place.
            Dictionary<string, object> spParameters = new Dictionary<string, object> { { zo.ParamSyntax + "DAYS", PGlobalParam }, { zo.ParamSyntax + "XQUERY", PDetail.Xquery.Replace("EMPLOYEE.", "") } };
            try
            {
                zo.ExecuteStoredProcedure("SP_GET_INTERFACE_INTRANET", dt, spParameters);
            }
            catch (Exception ex)
            {
                // Exceptions from the procedure call reach the caller unchanged in type.
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Empties the named table through a new SQLDAL on the caller's dbconn2, not on zo. success
        /// becomes true once cleartable returns, and any exception it raises propagates. A normal
        /// return is therefore true.
        /// </summary>
        public bool DeleteTempTableCheers(DbConnect dbconn2, string tablename,string interface_Name)
        {
            bool success = false;
            bool localConnect = false;
            SQLDAL sqlDAL = new SQLDAL();
            try
            {
                sqlDAL.cleartable(tablename, dbconn2);
                success = true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (localConnect == true)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return success;

        }
        /// <summary>
        /// Sends only the header's PERIOD to SP_GET_INTERFACE_LEAVE. The dictionary holds a single
        /// entry.
        /// </summary>
        private DataTable dtCheersLeave(BO.PDetail PDetail, BO.AccessToken accesstoken, string PGlobalParam)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            zo.CloseConnection();
            zo.OpenConnection(dbtoken);
            zo.Timeout = 0;
            Dictionary<string, object> spParameters = new Dictionary<string, object> { { zo.ParamSyntax + "PERIOD", PDetail.PHeader.PERIOD } };
            try
            {
                zo.ExecuteStoredProcedure("SP_GET_INTERFACE_LEAVE", dt, spParameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Sends the header-level Xquery (PDetail.PHeader.Xquery), where the other fetchers here
        /// use PDetail.Xquery.
        /// </summary>
        private DataTable dtCheersSQLExport(BO.PDetail PDetail, BO.AccessToken accesstoken, string PGlobalParam)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            zo.CloseConnection();
            zo.OpenConnection(dbtoken);
            zo.Timeout = 0;
            Dictionary<string, object> spParameters = new Dictionary<string, object> { { zo.ParamSyntax + "XQUERY", PDetail.PHeader.Xquery } };
            try
            {
                zo.ExecuteStoredProcedure("SP_GET_TENSERVCHEERS", dt, spParameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Passes the detail Xquery trimmed of surrounding whitespace. ToString on a string returns
        /// that same string, so only Trim changes it.
        /// </summary>
        private DataTable dtPractsingCertDetail(BO.PDetail PDetail, BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            zo.CloseConnection();
            zo.OpenConnection(dbtoken);
            zo.Timeout = 0;
            Dictionary<string, object> spParameters = new Dictionary<string, object> { { zo.ParamSyntax + "XQUERY", PDetail.Xquery.ToString().Trim() } };
            try
            {
                zo.ExecuteStoredProcedure("SP_GET_EDOC_PractisingCertOnChanged", dt, spParameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Picks the procedure by an exact, case-sensitive match on PHName. Any name other than the
        /// two listed, including null, falls to SP_GET_EDOC_MONTHLY_STAD. Unlike the other
        /// fetchers, it returns only a table with at least one row; otherwise it throws.
        /// </summary>
        private DataTable dtGetDailyEmpStatus(BO.PDetail PDetail, BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            zo.CloseConnection();
            zo.OpenConnection(dbtoken);
            zo.Timeout = 0;
            Dictionary<string, object> spParameters = new Dictionary<string, object> { { zo.ParamSyntax + "XQUERY", PDetail.Xquery.ToString().Trim() } };
            try
            {
                if (PDetail.PHeader.PHName == "HR_EDOC_InterfaceD_YYYYMMDD")
                    zo.ExecuteStoredProcedure("SP_GET_EDOC_DAILY_STAD", dt, spParameters);
                else if (PDetail.PHeader.PHName == "HR_EDOC_INTERFACE_v2")
                {
                    // IS_Monthly comes from GetIsFirstDay, so an identical request sends "T" when
                    // run on the 1st of a month and "F" on any other day.
                    spParameters.Add("IS_Monthly", GetIsFirstDay());
                    zo.ExecuteStoredProcedure("SP_GetEdoc_OnChanged", dt, spParameters);
                }
                else
                    zo.ExecuteStoredProcedure("SP_GET_EDOC_MONTHLY_STAD", dt, spParameters);

                // Runs after whichever procedure was chosen. Any text in zo.ErrMsg becomes the
                // exception message, prefixed with "Database Error : ".
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception("Database Error : " + zo.ErrMsg);
                }

                // A procedure that completes without error but fills zero rows is still treated as
                // a failure.
                if (dt.Rows.Count < 1)
                {
                    throw new Exception("No data get from stored procedure.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Reads the day of month from the local clock: run on the 1st it yields "T", on the 15th
        /// "F". The result follows the server's time zone, because DateTime.Now is local time.
        /// </summary>
        string GetIsFirstDay()
        {
            string datestr = string.Empty;
            datestr = DateTime.Now.Day.ToString() == "1" ? "T" : "F";
            return datestr;
        }
        /// <summary>
        /// Sends six parameters, with isAutomate mapped to "1" or "0". Xquery, Uquery and Wagequery
        /// must all be non-null, because they are trimmed while the dictionary is built, before the
        /// try block.
        /// </summary>
        private DataTable dtLORREVEXPayslip_Interface(BO.PDetail PDetail, BO.AccessToken accesstoken, bool isAutomate)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            zo.CloseConnection();
            zo.OpenConnection(dbtoken);
            zo.Timeout = 0;
            Dictionary<string, object> spParameters = new Dictionary<string, object> { { zo.ParamSyntax + "Is_Automate", isAutomate ? "1" : "0" },
                                                                                       { zo.ParamSyntax + "_Period", PDetail.PHeader.PERIOD },
                                                                                       { zo.ParamSyntax + "_Cycle", PDetail.PHeader.CYCLE },
                                                                                       { zo.ParamSyntax + "XQUERY", PDetail.Xquery.ToString().Trim() },
                                                                                       { zo.ParamSyntax + "UQUERY", PDetail.Uquery.ToString().Trim() },
                                                                                       { zo.ParamSyntax + "WAGEQUERY", PDetail.Wagequery.ToString().Trim() }
            };
            try
            {
                // PERIOD is parsed as an integer and compared with 202003. "202104" gives 202104 ≥
                // 202003, which selects SP_GET_FINANCE_PAYSLIP_INTERFACE_2020. "201912" selects
                // the older procedure. An empty string skips the parse and takes the older one. A
                // null PERIOD passes the empty check, converts to 0 and also takes the older one.
                // Non-numeric text throws FormatException.
                if (PDetail.PHeader.PERIOD != string.Empty && Convert.ToInt32(PDetail.PHeader.PERIOD) >= 202003)
                    zo.ExecuteStoredProcedure("SP_GET_FINANCE_PAYSLIP_INTERFACE_2020", dt, spParameters);
                else
                    zo.ExecuteStoredProcedure("SP_GET_FINANCE_PAYSLIP_INTERFACE", dt, spParameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Fetches the labour rows, stops if zo reports an error, then merges them into dt through
        /// BindDataDT. dt must carry the template rows and the columns BindDataDT writes.
        /// </summary>
        private DataTable LORREVEXLaborCostInterface(DataTable dt, BO.PDetail pdetail, BO.AccessToken accesstoken)
        {
            DataTable dtbind = new DataTable();

            try
            {
                DataTable dtLabor = GetdtLabor(pdetail, accesstoken);
                // Reads the shared zo after GetdtLabor has run. Non-blank error text there aborts
                // before any merging.
                if (!string.IsNullOrEmpty(zo.ErrMsg.Trim()))
                {
                    throw new Exception(zo.ErrMsg.Trim());
                }
                dtbind = BindDataDT(pdetail, dt, dtLabor);
            }
            catch (Exception ex)
            {
                // Any failure, including the ErrMsg case above, is rethrown as a plain Exception
                // that carries only the message text.
                throw new Exception(ex.Message);
            }
            return dtbind;
        }
        /// <summary>
        /// Produces a new table with dt's schema. Report names ending in FILE-D or FILE-M get one
        /// output row per template row and labour row, copied field by field. Every other name gets
        /// one row per template row and distinct TDATE, with numeric columns summed from the labour
        /// rows for that department and date.
        /// </summary>
        private DataTable BindDataDT(BO.PDetail pdetail, DataTable dt, DataTable dtLabor)
        {
            // Collects each TDATE value once. Field<string> requires TDATE to be a string column,
            // and a DBNull there becomes null, which would fail later at ToString in the second
            // branch.
            string[] result = dtLabor.AsEnumerable().Select(r => r.Field<string>("TDATE")).Distinct().ToArray();
            // Clone copies columns and constraints but no rows, so dtfinal starts empty.
            DataTable dtfinal = dt.Clone();
            if (pdetail.PHeader.PHName == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)" || pdetail.PHeader.PHName == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)")
            {
                // Writes labour values into the template row and adds a copy for every labour row.
                // With 1 template row and 3 labour rows, dtfinal gets 3 rows, each holding one
                // labour row's values; with 2 template rows it gets 6.
                foreach (DataRow item in dt.Rows)
                {
                    foreach (DataRow item1 in dtLabor.Rows)
                    {
                        // Several source and target names differ, for example DIVISION_CODE goes
                        // to DIVISION, O_DEPARTMENT_CODE to LOANOUT_STORE, and N_PRE_HRS to
                        // PRE_HRS. Every value is written as trimmed text, so each target column
                        // must accept that text.
                        item["EMP_NO"] = item1["EMP_NO"].ToString().Trim();
                        item["EMP_NAME"] = item1["EMP_NAME"].ToString().Trim();
                        item["DIVISION"] = item1["DIVISION_CODE"].ToString().Trim();
                        item["SECTION"] = item1["SECTION_CODE"].ToString().Trim();
                        item["DEPARTMENT"] = item1["DEPARTMENT_CODE"].ToString().Trim();
                        item["COSTCENTRE"] = item1["COST_CENTRE_CODE"].ToString().Trim();
                        item["CATEGORY"] = item1["CATEGORY_CODE"].ToString().Trim();
                        item["OCCUPATION"] = item1["OCCUPATION_CODE"].ToString().Trim();
                        item["EMPLOYMENT_TYPE"] = item1["EMPLOYMENT_TYPE_CODE"].ToString().Trim();
                        item["DTE"] = item1["TDATE"].ToString().Trim();
                        item["NM_HRS"] = item1["N_NM_HRS"].ToString().Trim();
                        item["PH_HRS"] = item1["N_PH_HRS"].ToString().Trim();
                        item["OT15"] = item1["N_OT15"].ToString().Trim();
                        item["PRE_HRS"] = item1["N_PRE_HRS"].ToString().Trim();
                        item["INC_HRS"] = item1["N_INC_HRS"].ToString().Trim();
                        item["N_AMT"] = item1["N_AMT"].ToString().Trim();
                        item["H_AMT"] = item1["H_AMT"].ToString().Trim();
                        item["OT15_AMT"] = item1["OT15_AMT"].ToString().Trim();
                        item["PRE_AMT"] = item1["N_PRE_AMT"].ToString().Trim();
                        item["INC_AMT"] = item1["N_INC_AMT"].ToString().Trim();
                        item["N_LEAVE_AMT"] = item1["N_LEAVE_AMT"].ToString().Trim();
                        item["N_MISC_ALLOWANCE"] = item1["N_MISC_ALLOWANCE"].ToString().Trim();
                        item["N_MISC_DEDUCTION"] = item1["N_MISC_DEDUCTION"].ToString().Trim();
                        item["NOR_RATE"] = item1["NOR_RATE"].ToString().Trim();
                        item["LOANOUT_STORE"] = item1["O_DEPARTMENT_CODE"].ToString().Trim();
                        item["O_NM_HRS"] = item1["O_NM_HRS"].ToString().Trim();
                        item["O_PH_HRS"] = item1["O_PH_HRS"].ToString().Trim();
                        item["O_OT15"] = item1["O_OT15"].ToString().Trim();
                        item["O_PRE_HRS"] = item1["O_PRE_HRS"].ToString().Trim();
                        item["O_INC_HRS"] = item1["O_INC_HRS"].ToString().Trim();
                        item["O_N_AMT"] = item1["O_N_AMT"].ToString().Trim();
                        item["O_H_AMT"] = item1["O_H_AMT"].ToString().Trim();
                        item["O_OT15_AMT"] = item1["O_OT15_AMT"].ToString().Trim();
                        item["O_PRE_AMT"] = item1["O_PRE_AMT"].ToString().Trim();
                        item["O_INC_AMT"] = item1["O_INC_AMT"].ToString().Trim();
                        item["OT15WEEK_HRS"] = item1["OT15WEEK_HRS"].ToString().Trim();
                        item["OT15WEEK_AMT"] = item1["OT15WEEK_AMT"].ToString().Trim();
                        // ItemArray takes the current values into a new row of dtfinal. The row in
                        // dt itself keeps whatever the last labour row wrote into it.
                        dtfinal.Rows.Add(item.ItemArray);
                    }
                }
            }
            else
            {
                // Multiplies the template rows by date. With 4 department rows and 3 distinct
                // dates, dtfinal holds 12 rows, each stamped with one date in DTE. If dtLabor is
                // empty, result is empty and so is dtfinal.
                for (int i = 0; i < result.Length; i++)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        item["DTE"] = result[i].ToString().Trim();
                        dtfinal.Rows.Add(item.ItemArray);
                    }
                }
                for (int k = 0; k < result.Length; k++)
                {
                    // Picks out the rows stamped with this date, so each output row is filled once
                    // for its own date.
                    DataRow[] rows = dtfinal.Select("DTE= '" + result[k].ToString().Trim() + "'");
                    foreach (DataRow item in rows)
                    {
                        // Matches labour rows on the output row's DEPARTMENT_CODE and the current
                        // date. Both values are compared as trimmed text inside single-quoted
                        // filter literals.
                        DataRow[] aa = dtLabor.Select("DEPARTMENT_CODE = '" + item["DEPARTMENT_CODE"].ToString().Trim() + "' AND TDATE='" + result[k].ToString().Trim() + "'");
                        // The accumulators are reset for every output row. A department with no
                        // labour rows on a date therefore ends with zeros in all these columns.
                        decimal N_NM_HRS = 0;
                        decimal N_PH_HRS = 0;
                        decimal N_OT15 = 0;
                        decimal N_PRE_HRS = 0;
                        decimal N_INC_HRS = 0;
                        decimal N_AMT = 0;
                        decimal H_AMT = 0;
                        decimal OT15_AMT = 0;
                        decimal N_PRE_AMT = 0;
                        decimal N_INC_AMT = 0;
                        decimal NOR_RATE = 0;
                        decimal O_NM_HRS = 0;
                        decimal O_PH_HRS = 0;
                        decimal O_OT15 = 0;
                        decimal O_PRE_HRS = 0;
                        decimal O_INC_HRS = 0;
                        decimal O_N_AMT = 0;
                        decimal O_H_AMT = 0;
                        decimal O_OT15_AMT = 0;
                        decimal O_PRE_AMT = 0;
                        decimal O_INC_AMT = 0;
                        decimal I_NM_HRS = 0;
                        decimal I_PH_HRS = 0;
                        decimal I_OT15 = 0;
                        decimal I_PRE_HRS = 0;
                        decimal I_INC_HRS = 0;
                        decimal I_N_AMT = 0;
                        decimal I_H_AMT = 0;
                        decimal I_OT15_AMT = 0;
                        decimal I_PRE_AMT = 0;
                        decimal I_INC_AMT = 0;
                        decimal N_LEAVE_AMT = 0;
                        decimal N_MISC_ALLOWANCE = 0;
                        decimal N_MISC_DEDUCTION = 0;
                        decimal OT15WEEK_HRS = 0;
                        decimal OT15WEEK_AMT = 0;
                        foreach (DataRow item1 in aa)
                        {
                            // Each value is converted from trimmed text, so every summed column
                            // must hold a parseable number in every matching row. DBNull turns
                            // into "", and Convert.ToDecimal throws FormatException on that.
                            N_NM_HRS += Convert.ToDecimal(item1["N_NM_HRS"].ToString().Trim());
                            N_PH_HRS += Convert.ToDecimal(item1["N_PH_HRS"].ToString().Trim());
                            N_OT15 += Convert.ToDecimal(item1["N_OT15"].ToString().Trim());
                            N_PRE_HRS += Convert.ToDecimal(item1["N_PRE_HRS"].ToString().Trim());
                            N_INC_HRS += Convert.ToDecimal(item1["N_INC_HRS"].ToString().Trim());
                            N_AMT += Convert.ToDecimal(item1["N_AMT"].ToString().Trim());
                            H_AMT += Convert.ToDecimal(item1["H_AMT"].ToString().Trim());
                            OT15_AMT += Convert.ToDecimal(item1["OT15_AMT"].ToString().Trim());
                            N_PRE_AMT += Convert.ToDecimal(item1["N_PRE_AMT"].ToString().Trim());
                            N_INC_AMT += Convert.ToDecimal(item1["N_INC_AMT"].ToString().Trim());
                            NOR_RATE += Convert.ToDecimal(item1["NOR_RATE"].ToString().Trim());
                            O_NM_HRS += Convert.ToDecimal(item1["O_NM_HRS"].ToString().Trim());
                            O_PH_HRS += Convert.ToDecimal(item1["O_PH_HRS"].ToString().Trim());
                            O_OT15 += Convert.ToDecimal(item1["O_OT15"].ToString().Trim());
                            O_PRE_HRS += Convert.ToDecimal(item1["O_PRE_HRS"].ToString().Trim());
                            O_INC_HRS += Convert.ToDecimal(item1["O_INC_HRS"].ToString().Trim());
                            O_N_AMT += Convert.ToDecimal(item1["O_N_AMT"].ToString().Trim());
                            O_H_AMT += Convert.ToDecimal(item1["O_H_AMT"].ToString().Trim());
                            O_OT15_AMT += Convert.ToDecimal(item1["O_OT15_AMT"].ToString().Trim());
                            O_PRE_AMT += Convert.ToDecimal(item1["O_PRE_AMT"].ToString().Trim());
                            O_INC_AMT += Convert.ToDecimal(item1["O_INC_AMT"].ToString().Trim());
                            I_NM_HRS += Convert.ToDecimal(item1["I_NM_HRS"].ToString().Trim());
                            I_PH_HRS += Convert.ToDecimal(item1["I_PH_HRS"].ToString().Trim());
                            I_OT15 += Convert.ToDecimal(item1["I_OT15"].ToString().Trim());
                            I_PRE_HRS += Convert.ToDecimal(item1["I_PRE_HRS"].ToString().Trim());
                            I_INC_HRS += Convert.ToDecimal(item1["I_INC_HRS"].ToString().Trim());
                            I_N_AMT += Convert.ToDecimal(item1["I_N_AMT"].ToString().Trim());
                            I_H_AMT += Convert.ToDecimal(item1["I_H_AMT"].ToString().Trim());
                            I_OT15_AMT += Convert.ToDecimal(item1["I_OT15_AMT"].ToString().Trim());
                            I_PRE_AMT += Convert.ToDecimal(item1["I_PRE_AMT"].ToString().Trim());
                            I_INC_AMT += Convert.ToDecimal(item1["I_INC_AMT"].ToString().Trim());
                            N_LEAVE_AMT += Convert.ToDecimal(item1["N_LEAVE_AMT"].ToString().Trim());
                            N_MISC_ALLOWANCE += Convert.ToDecimal(item1["N_MISC_ALLOWANCE"].ToString().Trim());
                            N_MISC_DEDUCTION += Convert.ToDecimal(item1["N_MISC_DEDUCTION"].ToString().Trim());
                            OT15WEEK_HRS += Convert.ToDecimal(item1["OT15WEEK_HRS"].ToString().Trim());
                            OT15WEEK_AMT += Convert.ToDecimal(item1["OT15WEEK_AMT"].ToString().Trim());
                        }
                        // decimal.Round uses banker's rounding, so a sum of 1.005 is stored as
                        // 1.00 and 1.015 as 1.02. NOR_RATE is summed like the others, so two
                        // matching rows at 10.50 give 21.00.
                        item["N_NM_HRS"] = decimal.Round(N_NM_HRS, 2);
                        item["N_PH_HRS"] = decimal.Round(N_PH_HRS, 2);
                        item["N_OT15"] = decimal.Round(N_OT15, 2);
                        item["N_PRE_HRS"] = decimal.Round(N_PRE_HRS, 2);
                        item["N_INC_HRS"] = decimal.Round(N_INC_HRS, 2);
                        item["N_AMT"] = decimal.Round(N_AMT, 2);
                        item["H_AMT"] = decimal.Round(H_AMT, 2);
                        item["OT15_AMT"] = decimal.Round(OT15_AMT, 2);
                        item["N_PRE_AMT"] = decimal.Round(N_PRE_AMT, 2);
                        item["N_INC_AMT"] = decimal.Round(N_INC_AMT, 2);
                        item["NOR_RATE"] = decimal.Round(NOR_RATE, 2);
                        item["O_NM_HRS"] = decimal.Round(O_NM_HRS, 2);
                        item["O_PH_HRS"] = decimal.Round(O_PH_HRS, 2);
                        item["O_OT15"] = decimal.Round(O_OT15, 2);
                        item["O_PRE_HRS"] = decimal.Round(O_PRE_HRS, 2);
                        item["O_INC_HRS"] = decimal.Round(O_INC_HRS, 2);
                        item["O_N_AMT"] = decimal.Round(O_N_AMT, 2);
                        item["O_H_AMT"] = decimal.Round(O_H_AMT, 2);
                        item["O_OT15_AMT"] = decimal.Round(O_OT15_AMT, 2);
                        item["O_PRE_AMT"] = decimal.Round(O_PRE_AMT, 2);
                        item["O_INC_AMT"] = decimal.Round(O_INC_AMT, 2);
                        item["I_NM_HRS"] = decimal.Round(I_NM_HRS, 2);
                        item["I_PH_HRS"] = decimal.Round(I_PH_HRS, 2);
                        item["I_OT15"] = decimal.Round(I_OT15, 2);
                        item["I_PRE_HRS"] = decimal.Round(I_PRE_HRS, 2);
                        item["I_INC_HRS"] = decimal.Round(I_INC_HRS, 2);
                        item["I_N_AMT"] = decimal.Round(I_N_AMT, 2);
                        item["I_H_AMT"] = decimal.Round(I_H_AMT, 2);
                        item["I_OT15_AMT"] = decimal.Round(I_OT15_AMT, 2);
                        item["I_PRE_AMT"] = decimal.Round(I_PRE_AMT, 2);
                        item["I_INC_AMT"] = decimal.Round(I_INC_AMT, 2);
                        item["N_LEAVE_AMT"] = decimal.Round(N_LEAVE_AMT, 2);
                        item["N_MISC_ALLOWANCE"] = decimal.Round(N_MISC_ALLOWANCE, 2);
                        item["N_MISC_DEDUCTION"] = decimal.Round(N_MISC_DEDUCTION, 2);
                        item["OT15WEEK_HRS"] = decimal.Round(OT15WEEK_HRS, 2);
                        item["OT15WEEK_AMT"] = decimal.Round(OT15WEEK_AMT, 2);
                    }
                }
            }
            // Marks every added and edited row as Unchanged, so the returned table reports no
            // pending changes to callers that inspect RowState or GetChanges.
            dtfinal.AcceptChanges();
            return dtfinal;
        }
    }
}
