/*
 * Loads the separate blocks of an employee payslip by filling a fresh DataTable from a stored
 * procedure, and also saves or reads an employee's statutory pass fields. Each loader rebuilds the
 * shared param dictionary from the ReportUtility, Period, Cycle and Query values, with keys
 * prefixed by dbconn.ParamSyntax. Several loaders choose the procedure by the report name, the
 * customised company on the access token, or a setup value. Loaders that check the result append
 * "|" and the procedure name to dbconn.ErrMsg and return null on failure; the rest return the
 * table as filled. For company WH, the Singapore year-to-date table also gets one Bonus row per
 * employee, computed by an inline SQL query.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Resources;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Fetches the middle payslip section for the given employee, period and cycle. The
        /// procedure is chosen by reportUtil.Name, and only the last four branches send the extra
        /// company, country, mid-month advance and leave parameters. Returns null after appending
        /// to dbconn.ErrMsg when the call fails.
        /// </summary>
        public DataTable loadPayslipMid_SG(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            // Boolean options are sent as text: ToString().ToUpper() turns true into "TRUE".
            // PRINTZEROPAY is not uppercased, so it arrives as "True" or "False".
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                     { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                     { dbconn.ParamSyntax + "PRINT_BENEFIT_IN_KIND", reportUtil.IncludeBenefitInKind.ToString().ToUpper() },
                                                     { dbconn.ParamSyntax + "DECIMAL", reportUtil.DECIMAL },
                                                     { dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode },
                                                     { dbconn.ParamSyntax + "Line", reportUtil.noOfLine },
                                                     { dbconn.ParamSyntax + "MVC", reportUtil.MvcOpt },
                                                     { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt },
                                                     { dbconn.ParamSyntax + "HideWage",  query.WQuery },
                                                     { dbconn.ParamSyntax + "CasualLabor",reportUtil.Condition},
                                                     { dbconn.ParamSyntax + "PRINTZEROPAY",reportUtil.PrintZeroPayEmployee.ToString() },
                                                     { dbconn.ParamSyntax + "PRINTCPFTYPE",reportUtil.PrintCPFType.ToString().ToUpper() },  
                                                     { dbconn.ParamSyntax + "SUM_SAME_ALW",reportUtil.SumAllow.ToString().ToUpper() }
                                                   };

            bool success = false;
            // Holds the name of the procedure that was run, so the failure branch can report which
            // call failed.
            string SP_ERR_MSG = string.Empty;

            // Cycle values are lists joined by "','", such as E','M. The CBM procedure is used
            // only for these four exact combinations; a CBM report with any other cycle falls
            // through to the default PAYSLIP_MID branch.
            if (reportUtil.Name == "CBM" && (cycle.sCycle == @"E','M" || cycle.sCycle == @"E','M','S" || cycle.sCycle == @"E','M','B" || cycle.sCycle == @"E','M','B','S"))
            {
                SP_ERR_MSG = "PAYSLIP_MID_CBM";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_MID_CBM", dt_telegram, param);
            }
            else if (reportUtil.Name == "CHEERS")
            {
                SP_ERR_MSG = "PAYSLIP_MID_CHEERS";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_MID_CHEERS", dt_telegram, param);
            }
            else if (reportUtil.Name == "MOSG")
            {
                // These keys are written with a literal "@" rather than dbconn.ParamSyntax. Add
                // throws if a key with the same text is already in the dictionary.
                param.Add("@CUSTCOMPANY", reportUtil.Name);
                param.Add("@COUNTRY", reportUtil.Country);
                param.Add("@SHOWMID_MTH_ADV", reportUtil.isMidMth_Adv);
                param.Add("@ISPPARA_LV", reportUtil.ISPPARA_LV);
                SP_ERR_MSG = "PAYSLIP_MID_MOSG";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_MID_MOSG", dt_telegram, param);
            }
            else if (reportUtil.Name == "LORREVEX")
            {
                param.Add("@CUSTCOMPANY", reportUtil.Name);
                param.Add("@COUNTRY", reportUtil.Country);
                param.Add("@SHOWMID_MTH_ADV", reportUtil.isMidMth_Adv);
                param.Add("@ISPPARA_LV", reportUtil.ISPPARA_LV);
                SP_ERR_MSG = "PAYSLIP_MID_LORREVEX";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_MID_LORREVEX", dt_telegram, param);
            }
            else if (reportUtil.Name == "STE")
            {
                param.Add("@CUSTCOMPANY", reportUtil.Name);
                param.Add("@COUNTRY", reportUtil.Country);
                param.Add("@SHOWMID_MTH_ADV", reportUtil.isMidMth_Adv);
                param.Add("@ISPPARA_LV", reportUtil.ISPPARA_LV);
                SP_ERR_MSG = "PAYSLIP_MID_STE";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_MID_STE", dt_telegram, param);
            }
            else
            {
                // The default branch also handles CBM reports whose cycle is not one of the four
                // lists above. It sends the same four extra parameters as the MOSG, LORREVEX and
                // STE branches.
                param.Add("@CUSTCOMPANY", reportUtil.Name);
                param.Add("@COUNTRY", reportUtil.Country);
                param.Add("@SHOWMID_MTH_ADV", reportUtil.isMidMth_Adv);
                param.Add("@ISPPARA_LV", reportUtil.ISPPARA_LV);
                SP_ERR_MSG = "PAYSLIP_MID";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_MID", dt_telegram, param);
            }

            if (!success)
            {
                // Earlier messages are kept and the procedure name is appended after "|". Callers
                // must treat null as failure and read ErrMsg.
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + SP_ERR_MSG;
                return null;
            }

            return dt_telegram;
        }

        /// <summary>
        /// Fetches the reimbursement block through PAYSLIP_REIMB_STAD. It returns null and extends
        /// dbconn.ErrMsg on failure.
        /// </summary>
        public DataTable loadPayslipReimburse_SG(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            // Unlike the middle section, the line count comes from noOfLineReimbursement. PROFILE,
            // CasualLabor and PRINTZEROPAY are not sent.
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                     { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                     { dbconn.ParamSyntax + "PRINT_BENEFIT_IN_KIND", reportUtil.IncludeBenefitInKind.ToString().ToUpper() },
                                                     { dbconn.ParamSyntax + "DECIMAL", reportUtil.DECIMAL },
                                                     { dbconn.ParamSyntax + "Line", reportUtil.noOfLineReimbursement },
                                                     { dbconn.ParamSyntax + "MVC", reportUtil.MvcOpt },
                                                     { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt },
                                                     { dbconn.ParamSyntax + "HideWage",  query.WQuery },
                                                     { dbconn.ParamSyntax + "PRINTCPFTYPE",reportUtil.PrintCPFType.ToString().ToUpper() },
                                                     { dbconn.ParamSyntax + "SUM_SAME_ALW",reportUtil.SumAllow.ToString().ToUpper() }
                                                   };

            bool success = false;

            success = dbconn.ExecuteStoredProcedure("PAYSLIP_REIMB_STAD", dt_telegram, param);

            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|PAYSLIP_REIMB_STAD";
                return null;
            }

            return dt_telegram;
        }
        /// <summary>
        /// Fetches the left payslip panel. The success flag is not checked and ErrMsg is not
        /// extended, so the caller always receives the table as the procedure call left it.
        /// </summary>
        public DataTable loadPayslipLeft(ReportUtility reportUtil, Period period, Cycle cycle, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                     { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                     { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                     { dbconn.ParamSyntax + "BENEFIT_IN_KIND", reportUtil.BenefitInKind },
                                                     { dbconn.ParamSyntax + "DECIMAL", reportUtil.DECIMAL },
                                                     { dbconn.ParamSyntax + "SUM_AMT_EE", reportUtil.SUM_ALW },
                                                     { dbconn.ParamSyntax + "GROUPBY", reportUtil.GroupBy },
                                                     { dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode },
                                                     { dbconn.ParamSyntax + "Line", reportUtil.noOfLine },
                                                     { dbconn.ParamSyntax + "MVC", reportUtil.MvcOpt },
                                                     { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt }
                                                   };
            bool success = dbconn.ExecuteStoredProcedure("PAYSLIP_LEFT", dt_telegram, param);

            return dt_telegram;
        }
        /// <summary>
        /// Fetches the right payslip panel with the same contract as loadPayslipLeft. It differs in
        /// its inputs: grouping comes from D_GroupBy, and the company and payslip-expiry flag are
        /// added.
        /// </summary>
        public DataTable loadPayslipRight(ReportUtility reportUtil, Period period, Cycle cycle, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                     { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                     { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                     { dbconn.ParamSyntax + "BENEFIT_IN_KIND", reportUtil.BenefitInKind },
                                                     { dbconn.ParamSyntax + "DECIMAL", reportUtil.DECIMAL },
                                                     { dbconn.ParamSyntax + "SUM_AMT_EE", reportUtil.SUM_ALW },
                                                     { dbconn.ParamSyntax + "GROUPBY", reportUtil.D_GroupBy },
                                                     { dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode },
                                                     { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                                                     { dbconn.ParamSyntax + "ISEXP", reportUtil.PayslipExpire },
                                                     { dbconn.ParamSyntax + "Line", reportUtil.noOfLine },
                                                     { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt }
                                                   };
            bool success = dbconn.ExecuteStoredProcedure("PAYSLIP_RIGHT", dt_telegram, param);

            return dt_telegram;
        }
        /// <summary>
        /// Fetches the year-to-date block. The LORVEBEX procedure is used only when the customised
        /// company is MSELMY and PrintHRD is exactly "TRUE" (case-sensitive); every other case uses
        /// PAYSLIP_YTD. The table is returned regardless of success.
        /// </summary>
        public DataTable loadPayslipCYB(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable dt_telegram = new DataTable();
            // HideWage here comes from query.WageQuery, while the Singapore loaders use
            // query.WQuery.
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                                                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                                                    { dbconn.ParamSyntax + "HideWage", query.WageQuery },
                                                    { dbconn.ParamSyntax + "LEAVECODE", reportUtil.LeaveCode }
                                                    };
            bool success;
            switch (accesstoken.Customize_Company)
            {
                case "MSELMY":
                    {
                        if (reportUtil.PrintHRD == "TRUE")
                        {
                            success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD_LORVEBEX", dt_telegram, param);
                        }
                        else
                        {
                            success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD", dt_telegram, param);
                        }
                        break;
                    }
                default:
                    {
                        success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD", dt_telegram, param);
                        break;
                    }
            }

            return dt_telegram;
        }
        /// <summary>
        /// Fetches year-to-date totals for the Singapore payslip. The procedure is picked in a
        /// fixed order: CBM with an E/M cycle list first, then the A4 leave enhancement, then
        /// CHEERS, then MOSG, then the IS_INDO_JKK_JKM setting, then the default. For company WH, a
        /// Bonus row per employee is merged in before returning. Returns null on failure.
        /// </summary>
        public DataTable loadPayslipCYB_SG(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn, AccessTokenDB accesstoken)
        {
            DataTable dt_telegram = new DataTable();
            string SP_ERR_MSG = string.Empty;
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company },
                                                    { dbconn.ParamSyntax + "LEAVECODE", reportUtil.LeaveCode },
                                                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                                                    { dbconn.ParamSyntax + "HideWage", query.WQuery }
                                                   };
            bool success = true;

            ESETUP0DAL esetDal = new ESETUP0DAL();
            // The setup value is read on every call, even when an earlier branch is taken. It must
            // not be null, because ToString().Trim() is called on it below.
            string INDO_JKK_JKM = esetDal.GetValueByParameterAndCategory("ePayroll", "IS_INDO_JKK_JKM", dbconn);
            if (reportUtil.Name == "CBM" && (cycle.sCycle == @"E','M" || cycle.sCycle == @"E','M','S" || cycle.sCycle == @"E','M','B" || cycle.sCycle == @"E','M','B','S"))
            {
                SP_ERR_MSG = "PAYSLIP_YTD_CBM";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD_CBM", dt_telegram, param);
            }
            else if (reportUtil.TRICORLeaveEnhancement && reportUtil.FORMAT == "A4")
            {
                // This branch is used only when the enhancement flag is set and FORMAT is exactly
                // "A4". Otherwise the company-based branches are tried.
                SP_ERR_MSG = "PAYSLIP_YTD_TRICOR";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD_TRICOR", dt_telegram, param);
            }
            else if (accesstoken.Customize_Company == "CHEERS")
            {
                // Drops the company and leave-code entries so the CHEERS procedure receives only
                // the remaining keys. Remove matches the literal "@" key text and does nothing
                // when no entry matches.
                param.Remove("@COMPANY");
                param.Remove("@LEAVECODE");
                SP_ERR_MSG = "PAYSLIP_YTD_CHEERS";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD_CHEERS", dt_telegram, param);
            }
            else if (accesstoken.Customize_Company == "MOSG")
            {
                // MOSG adds country and the mid-month advance flag, but not CPF_OPTION.
                param.Add("@COUNTRY", reportUtil.Country);
                param.Add("@SHOWMID_MTH_ADV", reportUtil.isMidMth_Adv);
                SP_ERR_MSG = "PAYSLIP_YTD_MOSG";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD_MOSG", dt_telegram, param);
            }
            else if (INDO_JKK_JKM.ToString().Trim() == "1")
            {
                // Taken only when the trimmed setup value is exactly "1". Any other value,
                // including an empty one, falls to the default procedure.
                param.Add("@COUNTRY", reportUtil.Country);
                param.Add("@SHOWMID_MTH_ADV", reportUtil.isMidMth_Adv);
                SP_ERR_MSG = "PAYSLIP_YTD_INDO_JKKJKM";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD_INDO_JKKJKM", dt_telegram, param);
            }
            else
            {
                param.Add("@COUNTRY", reportUtil.Country);
                param.Add("@SHOWMID_MTH_ADV", reportUtil.isMidMth_Adv);
                // CPF_OPTION is sent only by this default branch.
                param.Add("@CPF_OPTION", reportUtil.CpfOption);
                SP_ERR_MSG = "PAYSLIP_YTD";
                success = dbconn.ExecuteStoredProcedure("PAYSLIP_YTD", dt_telegram, param);
            }
            //WH only
            if (accesstoken.Customize_Company == "WH")
            {
                // GetYTDBonus reuses the same param dictionary and adds numbered @EMPCODE_n and
                // @CYCLE_n entries to it. This block runs before the success check, so a failed
                // procedure call still runs the bonus query before null is returned.
                DataTable dtBonusYTD = GetYTDBonus(dbconn, param);
                DataView view = new DataView(dt_telegram);
                // The distinct copy holds one row per EMPCODE found in the procedure result. An
                // empty result therefore adds no Bonus rows.
                DataTable distValues = view.ToTable(true, "EMPCODE");
                distValues.Columns.Add("ID", typeof(int));
                distValues.Columns.Add("DESC", typeof(string));
                distValues.Columns.Add("CURRENT", typeof(double));
                distValues.Columns.Add("YEARLY", typeof(double));
                distValues.Columns.Add("BALANCE", typeof(double));

                foreach (DataRow dr in distValues.Rows)
                {
                    // Only the first matching bonus row is used. The bonus query groups by
                    // TRIAL_RUN as well, so it can return more than one row per employee.
                    DataRow[] drBonus = dtBonusYTD.Select("EMPCODE='" + dr["EMPCODE"].ToString().Trim() + "'");
                    if (drBonus.Length > 0)
                    {
                        // Every employee gets a Bonus row with ID 9. Employees without bonus pay
                        // codes get zeros rather than no row.
                        dr["ID"] = 9;
                        dr["DESC"] = "Bonus";
                        dr["CURRENT"] = Convert.ToDouble(drBonus[0]["CURRENT"].ToString().Trim());
                        dr["YEARLY"] = Convert.ToDouble(drBonus[0]["YEARLY"].ToString().Trim());
                        dr["BALANCE"] = 0.00;
                    }
                    else
                    {
                        dr["ID"] = 9;
                        dr["DESC"] = "Bonus";
                        dr["CURRENT"] = 0.00;
                        dr["YEARLY"] = 0.00;
                        dr["BALANCE"] = 0.00;
                    }

                }
                // Marks the new rows as unchanged before they are copied, because ImportRow keeps
                // each row's state.
                distValues.AcceptChanges();

                // ImportRow copies values only into columns of dt_telegram that have the same
                // names. ID, DESC, CURRENT, YEARLY and BALANCE land only if the procedure returned
                // those columns.
                foreach (DataRow dr in distValues.Rows)
                    dt_telegram.ImportRow(dr);

                dt_telegram.AcceptChanges();
                // Sorting is applied to the DefaultView only. Consumers that read the view see
                // each employee's Bonus row placed by its ID of 9, while the Rows collection keeps
                // insertion order.
                dt_telegram.DefaultView.Sort = "EMPCODE,ID";
            }

            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + SP_ERR_MSG;
                return null;
            }
            return dt_telegram;
        }
        /// <summary>
        /// Fetches year-to-date figures for one pay code. The pay code, sequence and amount-column
        /// name are passed through unchanged. Returns null and extends ErrMsg on failure.
        /// </summary>
        public DataTable loadPayslipPaycodeYtd(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn, string paycode, string seq, string amtColumn)
        {
            DataTable dt_telegram = new DataTable();
            string SP_ERR_MSG = string.Empty;
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt },
                                                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                                                    { dbconn.ParamSyntax + "PAYCODE", paycode },
                                                    { dbconn.ParamSyntax + "SEQ", seq },
                                                    { dbconn.ParamSyntax + "AmtColumn", amtColumn }
                                                   };
            bool success = true;

            SP_ERR_MSG = "PAYSLIP_PAYCODE_YTD";
            success = dbconn.ExecuteStoredProcedure("PAYSLIP_PAYCODE_YTD", dt_telegram, param);

            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + SP_ERR_MSG;
                return null;
            }
            return dt_telegram;
        }

        /// <summary>
        /// Fetches claim totals for an employee between two dates. Only the employee number and the
        /// date range are sent. Returns null and extends ErrMsg on failure.
        /// </summary>
        public DataTable loadPayslipClaim(ReportUtility reportUtil, DateTime startDate, DateTime endDate, BO.Query query, DbConnect dbconn)
        {

            DataTable dt_telegram = new DataTable();
            string SP_ERR_MSG = string.Empty;
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "START_DATE",startDate },
                                                    { dbconn.ParamSyntax + "END_DATE", endDate }
                                                   };
            bool success = true;

            SP_ERR_MSG = "PAYSLIP_CLAIM_YTD";
            success = dbconn.ExecuteStoredProcedure("PAYSLIP_CLAIM_YTD", dt_telegram, param);
            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + SP_ERR_MSG;
                return null;
            }
            return dt_telegram;
        }

        /// <summary>
        /// Runs an inline query for bonus totals per employee. CURRENT sums the bonus pay codes for
        /// the given period and cycles. YEARLY sums them from the first period of the same year up
        /// to the given period. Errors reported through dbconn.ErrMsg are rethrown as exceptions.
        /// </summary>
        private DataTable GetYTDBonus(DbConnect dbconn, Dictionary<string, object> param)
        {
            DataTable dt_telegram = new DataTable();
            // Expands the "','"-joined lists into separate parameters. For example, CYCLE "E','M"
            // becomes @CYCLE_0 = E and @CYCLE_1 = M, and the IN list reads @CYCLE_0,@CYCLE_1.
            string cycleList = ToParamList(param, "CYCLE");
            string empList = ToParamList(param, "EMPCODE");
            // Only pay codes starting with BONU are counted, and rows with TRIAL_RUN 'T' are
            // excluded. The year range is built as LEFT(@PERIOD,4)+'01', so period 202406 covers
            // 202401 through 202406. The CURRENT subquery matches the outer row's TRIAL_RUN. The
            // amount expression comes from BO.Query.Decrypt under the connection's encryption
            // setting.
            string strSQL = @"select EMPCODE, 'Bonus' [DESC],
 ISNULL((SELECT SUM(" + BO.Query.Decrypt("AMT_EE ", dbconn.IsEncrypt) + @") FROM P_HTRX P1 WHERE P1.EMPCODE = P_HTRX.EMPCODE
 AND P1.PERIOD = @PERIOD AND P1.CYCLE IN(" + cycleList + @") AND P1.PAYCODE LIKE 'BONU%' AND P1.TRIAL_RUN = P_HTRX.TRIAL_RUN),0) [CURRENT],
 ISNULL(SUM(" + BO.Query.Decrypt("AMT_EE ", dbconn.IsEncrypt) + @"), 0)[YEARLY]
 from P_HTRX, EMPLOYEE
 where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO
 and EMPCODE in (" + empList + @")
 and PERIOD BETWEEN LEFT(@PERIOD, 4) + '01' AND @PERIOD 
 and paycode LIKE 'BONU%'
 and TRIAL_RUN<> 'T'
 group by EMPCODE, TRIAL_RUN";

            // Every "@" in the SQL text is rewritten to the connection's parameter prefix,
            // including those in the generated list names.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                // Runs inside the connection's current transaction. FillTable reports problems
                // through ErrMsg, so a non-empty ErrMsg after the fill is turned into an
                // exception. ErrMsg must not be null, because Trim is called on it.
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt_telegram, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt_telegram;
        }

        private static string ToParamList(Dictionary<string, object> param, string name)
        {
            // The key must exist, or the indexer throws. A value without "','" yields a single
            // part; for example, "E" gives just @CYCLE_0.
            string[] values = param["@" + name].ToString().Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int n = 0; n < values.Length; n++)
            {
                // Uses the indexer rather than Add, so calling this again with the same dictionary
                // overwrites earlier numbered entries instead of throwing.
                param["@" + name + "_" + n] = values[n];
                names.Add("@" + name + "_" + n);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Fetches the CHEERS earnings block using only employee, period, cycle, wage-hiding and
        /// encryption inputs. Returns null and extends ErrMsg on failure.
        /// </summary>
        public DataTable loadPayslipEarning_CHEERS(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                    { dbconn.ParamSyntax + "HideWage", query.WQuery },
                                                    { dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt }
                                                   };
            bool success = true;
            success = dbconn.ExecuteStoredProcedure("PAYSLIP_EARNING_CHEERS", dt_telegram, param);
            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|PAYSLIP_EARNING_CHEERS";
                return null;
            }
            return dt_telegram;
        }

        /// <summary>
        /// Fetches the leave block by leave code and payslip format. The result is not checked, so
        /// the table is returned as filled even when the call fails.
        /// </summary>
        public DataTable loadPayslipLeave(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "LEAVECODE", reportUtil.LeaveCode },
                                                    { dbconn.ParamSyntax + "FORMAT", reportUtil.FORMAT },
                                                    { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt },
                                                    { dbconn.ParamSyntax + "HideWage",  query.WageQuery }
                                                   };

            bool success = dbconn.ExecuteStoredProcedure("PAYSLIP_LEAVE", dt_telegram, param);

            return dt_telegram;
        }

        /// <summary>
        /// Fetches bank payment details. For CBM reports with an E/M cycle list, cycle.sCycle is
        /// first rewritten in place to drop M. Returns null and extends ErrMsg on failure.
        /// </summary>
        public DataTable loadPayslipBank(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn, string country)
        {
            DataTable dt_telegram = new DataTable();
            if (reportUtil.Name == "CBM" && (cycle.sCycle == @"E','M" || cycle.sCycle == @"E','M','S" || cycle.sCycle == @"E','M','B" || cycle.sCycle == @"E','M','B','S"))
            {
                // Examples of the rewrite: E','M','S becomes E','S, E','M','B becomes E','B,
                // E','M','B','S becomes E','B','S, and plain E','M becomes E.
                if (cycle.sCycle == @"E','M','S")
                    cycle.sCycle = @"E','S";

                else if (cycle.sCycle == @"E','M','B")
                    cycle.sCycle = @"E','B";

                else if (cycle.sCycle == @"E','M','B','S")
                    cycle.sCycle = @"E','B','S";

                else
                    cycle.sCycle = @"E";
            }
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                    { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt },
                                                    { dbconn.ParamSyntax + "HideWage",  query.WageQuery }
                                                   };
            // The comparison is case-sensitive, so only the exact text "MALAYSIA" skips these two
            // entries. They are added without the parameter prefix.
            if (country != "MALAYSIA")
            {
                param.Add("FORMAT", reportUtil.FORMAT);
                param.Add("SHOWBANKNAME", reportUtil.showBankName);
            }

            bool success = dbconn.ExecuteStoredProcedure("PAYSLIP_BANK", dt_telegram, param);
            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|PAYSLIP_BANK";
                return null;
            }

            return dt_telegram;
        }
        /// <summary>
        /// Fetches the CBM mid-month block by employee and period only; no cycle is sent. Returns
        /// null and extends ErrMsg on failure.
        /// </summary>
        public DataTable loadPayslipMidMth(ReportUtility reportUtil, Period period, BO.Query query, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt },
                                                    { dbconn.ParamSyntax + "HideWage",  query.WageQuery }
                                                   };

            bool success = dbconn.ExecuteStoredProcedure("PAYSLIP_MIDMTH_CBM", dt_telegram, param);
            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|PAYSLIP_MIDMTH_CBM";
                return null;
            }

            return dt_telegram;
        }

        /// <summary>
        /// Calls the same PAYSLIP_BANK procedure as loadPayslipBank, but without the CBM cycle
        /// rewrite or the format and bank-name entries. HideWage comes from WQuery, and the result
        /// is returned without a success check.
        /// </summary>
        public DataTable loadPayslipBank_SG(ReportUtility reportUtil, Period period, Cycle cycle, BO.Query query, DbConnect dbconn)
        {
            DataTable dt_telegram = new DataTable();
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
                                                    { dbconn.ParamSyntax + "PERIOD", period.Value },
                                                    { dbconn.ParamSyntax + "CYCLE", cycle.sCycle },
                                                    { dbconn.ParamSyntax + "IsEncrypt",  dbconn.IsEncrypt },
                                                    { dbconn.ParamSyntax + "HideWage",  query.WQuery }
                                                   };

            bool success = dbconn.ExecuteStoredProcedure("PAYSLIP_BANK", dt_telegram, param);

            return dt_telegram;
        }

        /// <summary>
        /// Writes an employee's pass, permit and levy fields in one UPDATE inside the connection's
        /// current transaction. The caller's dictionary is changed in place: empty date values are
        /// replaced with DBNull first.
        /// </summary>
        public void StatutorySave(DbConnect dbconn, Dictionary<string, object> paramEE)
        {
            // Each of these six keys must be present and non-null, or the lookup or ToString
            // throws. An empty string becomes DBNull, so the column is stored as NULL rather than
            // as an empty date.
            if (paramEE["FWL_TO_PR_DATE"].ToString() == String.Empty)
            {
                paramEE["FWL_TO_PR_DATE"] = DBNull.Value;
            }

            if (paramEE["PR_APPROVE_DATE"].ToString() == string.Empty)
            {
                paramEE["PR_APPROVE_DATE"] = DBNull.Value;
            }
            if (paramEE["NTL_DATE"].ToString() == string.Empty)
            {
                paramEE["NTL_DATE"] = DBNull.Value;
            }
            if (paramEE["EMP_PASS_ISSUE_DATE"].ToString() == string.Empty)
            {
                paramEE["EMP_PASS_ISSUE_DATE"] = DBNull.Value;
            }
            if (paramEE["EMP_PASS_EXPIRY"].ToString() == string.Empty)
            {
                paramEE["EMP_PASS_EXPIRY"] = DBNull.Value;
            }
            if (paramEE["EMP_PASS_CANCEL"].ToString() == String.Empty)
            {
                paramEE["EMP_PASS_CANCEL"] = DBNull.Value;
            }

            // The dictionary must also supply every other placeholder, including EMP_NO. Only the
            // row with that employee number is updated.
            String updsql = @"UPDATE dbo.EMPLOYEE SET
EMP_PASS_AC_NO = @EMP_PASS_AC_NO,
WP_TYPE = @WP_TYPE,
EP_TYPE = @EP_TYPE,
RENEWAL = @RENEWAL,
FWL_TO_PR_DATE = @FWL_TO_PR_DATE,
PR_APPROVE_DATE = @PR_APPROVE_DATE,
NTL_DATE = @NTL_DATE,
EMP_PASS_ISSUE_DATE = @EMP_PASS_ISSUE_DATE,
WORKPERMIT_DURATION = @WORKPERMIT_DURATION,
EMP_PASS_EXPIRY = @EMP_PASS_EXPIRY,
EMP_PASS_CANCEL = @EMP_PASS_CANCEL,
FUND_LEVY = @FUND_LEVY
WHERE
EMP_NO = @EMP_NO";

            dbconn.ExecuteNonQuery(updsql, dbconn.dbTrans, paramEE);
        }

        /// <summary>
        /// Reads an employee row joined with its EMP_PAYITEM_MY row by EMP_NO. The caller's
        /// dictionary must supply the EMP_NO placeholder.
        /// </summary>
        public DataTable GetEmpByEmpNo(DbConnect dbconn, Dictionary<string, object> param)
        {
            // This is an inner join, so an employee without an EMP_PAYITEM_MY row returns an empty
            // table. The pass fields are listed again after SELECT *, so the same columns appear
            // twice in the result.
            string strSelectSQL = @"SELECT *,
 E.EMP_PASS_AC_NO, 
 E.WP_TYPE,
 E.EP_TYPE,
 E.RENEWAL,
 E.FWL_TO_PR_DATE,
 E.PR_APPROVE_DATE,
 E.NTL_DATE,
 E.EMP_PASS_ISSUE_DATE,
 E.WORKPERMIT_DURATION,
 E.EMP_PASS_EXPIRY,
 E.EMP_PASS_CANCEL 
 FROM EMP_PAYITEM_MY,EMPLOYEE E
 WHERE E.EMP_NO = EMP_PAYITEM_MY.EMP_NO AND E.EMP_NO = @EMP_NO";
            DataTable dt = new DataTable();
            dbconn.FillTable(strSelectSQL, false, ref dt, param);
            return dt;
        }
    }
}
