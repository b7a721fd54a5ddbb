/*
 * Computes furniture and residence benefit values for the selected employees' IRDX8A records and
 * writes them back, and builds CPF excess/shortfall and voluntary contribution tables for
 * reporting. GetResidentValue loads the IRDX8A rows, matches them to the rows of the main table by
 * employee code, computes the values when auto compute is on, and saves each one through
 * UpdateResidentValue with OVERWRITE set to "F". The two report builders get a table from
 * PayrollIRAdapter, name it "dtCPF_CPF" and add it to DbConn.dbDataSet for the report layer.
 * Failures are reported through the shared sErrMsg field and a boolean result, except in
 * GetExcessShortReport, which only sets sErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using Lorrerex.Misc;
using System.Security.Cryptography;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Net.Mail;
using System.Net.Mime;
using System.Data.SqlTypes;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Returns false only when the query or an update fails. It returns true when nothing
        /// matched or nothing needed computing, and rows are written only when IsAutoCompute is
        /// set.
        /// </summary>
        protected bool GetResidentValue(DbConnect dbconn, bool bWithTrans, DataTable dtMain, string sYear, string EmpList, string Ir8AAdj, string BatchInd, bool IsAutoCompute, string CompanyCode)
        {
            
            int CalcDay = 0;

            DataTable dtEmp = new DataTable();
            // The employee and IR8A adjustment lists are spliced in as escaped literals. Batch,
            // year and company are bound as parameters, and null values for those three are sent
            // as empty strings.
            sSQL = @"SELECT EMPCODE, ISNULL(AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER, ISNULL(VALUE_OF_FURNITURE,0)VALUE_OF_FURNITURE, 
 ISNULL(NO_OF_DAY,0)NO_OF_DAY, 
 ISNULL(NO_OF_EMP_SHARE,0)NO_OF_EMP_SHARE,
 FURNITURE_INDICATOR,
 ISNULL(FURNITURE_RENT,0)FURNITURE_RENT,
 ISNULL(FURNITURE_VALUE,0)FURNITURE_VALUE,
 ISNULL(AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,REC_ID,OVERWRITE FROM IRDX8A 
 WHERE BATCH_IND =" + dbconn.ParamSyntax + "BATCH AND  [YEAR] = " + dbconn.ParamSyntax + "YEAR AND EMPCODE IN ('" + EscapeSqlLiteralList(EmpList) + "') AND EMPCODE NOT IN ('" + EscapeSqlLiteralList(Ir8AAdj) + "')\r\n AND COMPANYCODE=" + dbconn.ParamSyntax + "COMPANY";

            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dtEmp, new Dictionary<string, object> { { dbconn.ParamSyntax + "BATCH", BatchInd ?? "" }, { dbconn.ParamSyntax + "YEAR", sYear ?? "" }, { dbconn.ParamSyntax + "COMPANY", CompanyCode ?? "" } });
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
                return false;
            }

            // No IRDX8A rows for these employees means there is nothing to update, so this counts
            // as success.
            if (dtEmp == null || dtEmp.Rows.Count == 0) return true;

            for (int i = 0; i < dtMain.Rows.Count; i++)
            {
                DataRow drM = dtMain.Rows[i];
                // The calendar day count for the year is the denominator that prorates the
                // furniture value by the days it was occupied.
                CalcDay = CommonAdapter.CalendarDays(sYear);
                // Quotes in the employee number are escaped so the DataTable filter expression
                // stays valid. One employee can match several IRDX8A rows, which are told apart by
                // REC_ID.
                DataRow[] drEmp = dtEmp.Select("EMPCODE='" + EscapeSqlLiteral(drM["EMP_NO"].ToString().Trim()) + "'");
                if (drEmp.Length > 0)
                {
                    for (int u = 0; u < drEmp.Length; u++)
                    {
                        DataRow dr = drEmp[u];
                        // Rows flagged "T" keep their stored values and are never recomputed here.
                        if (dr["OVERWRITE"].ToString().Trim() == "T") continue;
                        double dblfurnitureRent = 0, dblVfurniture = 0;
                        double dblF_AV_16 = 0;
                        if (Convert.ToDouble(dr["VALUE_OF_FURNITURE"]) != 0 || Convert.ToDouble(dr["FURNITURE_RENT"]) != 0)
                        {
                            if (IsAutoCompute)
                            {
                                if (Convert.ToDouble(dr["VALUE_OF_FURNITURE"]) > 0)
                                {
                                    // Prorates by days and splits among sharers. For example,
                                    // 10000 with 183 of 366 days shared by 2 gives 10000 * 0.5 / 2
                                    // = 2500, truncated to two decimals.
                                    dblVfurniture = Convert.ToDouble(dr["VALUE_OF_FURNITURE"]) * (Convert.ToDouble(dr["NO_OF_DAY"]) / CalcDay) / Convert.ToInt16(dr["NO_OF_EMP_SHARE"]);
                                    dblVfurniture = CommonAdapter.Truncate(dblVfurniture, 2);
                                    // Indicator "F" adds 50% of the prorated value and "P" adds
                                    // 40%. Any other indicator leaves the extra at zero, so 2500
                                    // with "F" gives 1250 and a total of 3750.
                                    if (dr["FURNITURE_INDICATOR"].ToString().Trim() == "F")
                                    {
                                        dblF_AV_16 = 0.5 * dblVfurniture;
                                    }
                                    else if (dr["FURNITURE_INDICATOR"].ToString().Trim() == "P")
                                    {
                                        dblF_AV_16 = 0.4 * dblVfurniture;
                                    }
                                    dblF_AV_16 = CommonAdapter.Truncate(dblF_AV_16, 2);
                                    dblfurnitureRent = dblF_AV_16 + dblVfurniture;
                                    
                                }
                                else if (Convert.ToDouble(dr["FURNITURE_RENT"]) > 0)
                                {
                                    dblfurnitureRent = Convert.ToDouble(dr["FURNITURE_RENT"]);
                                }
                                

                                // The amount borne by the employee is deducted without a lower
                                // bound, so 3750 minus 1000 gives 2750, and a larger deduction
                                // gives a negative value.
                                dblfurnitureRent = dblfurnitureRent - Convert.ToDouble(dr["AV_RENT_EMPLOYEE"]);

                                // Update Values
                                if (!UpdateResidentValue(dbconn, bWithTrans, "F",dblF_AV_16, dblfurnitureRent, sYear, dr["EMPCODE"].ToString(), dr["REC_ID"].ToString()))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the single IRDX8A row keyed by employee, year and REC_ID, which also sets REC_ID
        /// to its own value. Any database error is copied into sErrMsg.
        /// </summary>
        protected bool UpdateResidentValue(DbConnect DbConn, bool bWithTrans, string OverWrite, double FurnitureValue, double ResidentValue, string Year, string EmpNo, string RecID)
        {
            Dictionary<string, object> dictFields = new Dictionary<string, object>();
            Dictionary<string, object> dictRef = new Dictionary<string, object>();
            CommonAdapter commonAdapter = new CommonAdapter();
            dictFields.Add("RESIDENCE_VALUE", ResidentValue);
            dictFields.Add("FURNITURE_VALUE", FurnitureValue);
            dictFields.Add("OVERWRITE", OverWrite);
            dictFields.Add("REC_ID", RecID);
            dictRef.Add("EMPCODE", EmpNo);
            dictRef.Add("YEAR", Year);
            dictRef.Add("REC_ID", RecID);
            bResult = commonAdapter.UpdateTable(ref DbConn, bWithTrans, "IRDX8A", dictFields, dictRef, "", "", "", "");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public void GetExcessShortReport(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            try
            {
                PayrollIRAdapter adp = new PayrollIRAdapter();
                List<DataRow> liDelRow = new List<DataRow>();
                DataTable dtCPF = adp.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, item.sSubQuery, item.sCycle, false, item.sRCBNo, item.sCompanyCode, item.sBatchIndicator, item.IsCpfMaxReport, false);
                dtCPF.TableName = "dtCPF_CPF";
                // The table is added to the dataset before its extra columns, and the added
                // columns still appear because the dataset holds the same table object. A second
                // "dtCPF_CPF" in one dataset raises an exception, which is caught below.
                DbConn.dbDataSet.Tables.Add(dtCPF);
                DataColumn dataColumnExcessEE = new DataColumn("EXCESS_EE", typeof(double));
                DataColumn dataColumnExcessER = new DataColumn("EXCESS_ER", typeof(double));
                DataColumn dataColumnOWAW = new DataColumn("CPFCAPPING_OWAW", typeof(double));
                DataColumn dataColumnFinalCon = new DataColumn("FINAL_CON_CPF", typeof(double));
                DataColumn dataColumnFinalApp = new DataColumn("FINAL_APP_CPF", typeof(double));
                dtCPF.Columns.Add(dataColumnExcessEE);
                dtCPF.Columns.Add(dataColumnExcessER);
                dtCPF.Columns.Add(dataColumnOWAW);
                dtCPF.Columns.Add(dataColumnFinalCon);
                dtCPF.Columns.Add(dataColumnFinalApp);
                if (dtCPF != null && dtCPF.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCPF.Rows.Count; i++)
                    {
                        // Employees with no ordinary or additional CPF wages are dropped from the
                        // report.
                        if (Convert.ToDouble(dtCPF.Rows[i]["CPFOWWAGE"]) + Convert.ToDouble(dtCPF.Rows[i]["CPFAWWAGE"]) == 0)
                        {
                            liDelRow.Add(dtCPF.Rows[i]);
                        }
                        else
                        {
                            // With heading "T", a row with no variance is dropped when the cap
                            // still has room. For example, 37740 - 30000 - 6000 = 1740 > 0 drops
                            // it.
                            if (item.sHeading == "T")
                            {
                                if ((Convert.ToDouble(dtCPF.Rows[i]["VARIANCE_EE"]) + Convert.ToDouble(dtCPF.Rows[i]["VARIANCE_ER"])) == 0)
                                {
                                    if ((Convert.ToDouble(dtCPF.Rows[i]["CPFCAPPING"]) - Convert.ToDouble(dtCPF.Rows[i]["PAID"]) - Convert.ToDouble(dtCPF.Rows[i]["CPFOWLIMIT"])) > 0)
                                    {
                                        liDelRow.Add(dtCPF.Rows[i]);
                                        continue;
                                    }
                                }
                             
                            }

                            // The contributed total is the employer plus employee CPF sums, and
                            // the applicable total subtracts both variances. For example, 1700 +
                            // 2000 = 3700, and 3700 - 100 - 50 = 3550.
                            dtCPF.Rows[i]["FINAL_CON_CPF"] = Convert.ToDouble(dtCPF.Rows[i]["SUMOFEMPLOYERCPF"]) + Convert.ToDouble(dtCPF.Rows[i]["SUMOFEMPLOYEECPF"]);
                            dtCPF.Rows[i]["FINAL_APP_CPF"] = Convert.ToDouble(dtCPF.Rows[i]["SUMOFEMPLOYERCPF"]) + Convert.ToDouble(dtCPF.Rows[i]["SUMOFEMPLOYEECPF"]) - Convert.ToDouble(dtCPF.Rows[i]["VARIANCE_EE"]) - Convert.ToDouble(dtCPF.Rows[i]["VARIANCE_ER"]);
                    
                            dtCPF.Rows[i]["EXCESS_EE"] = Convert.ToDouble(dtCPF.Rows[i]["VARIANCE_EE"]);
                            dtCPF.Rows[i]["EXCESS_ER"] = Convert.ToDouble(dtCPF.Rows[i]["VARIANCE_ER"]);
                            dtCPF.Rows[i]["CPFCAPPING_OWAW"] = Convert.ToDouble(dtCPF.Rows[i]["CPFCAPPING"]);
                        }
                    }
                    // Rows are removed only after the loop so the index-based walk over the rows
                    // is not disturbed. AcceptChanges then commits the removals.
                    if (liDelRow.Count > 0)
                    {
                        foreach (var item1 in liDelRow)
                        {
                            dtCPF.Rows.Remove(item1);
                        }
                        dtCPF.AcceptChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                // The method returns nothing, so callers must check sErrMsg to detect failure. The
                // table may already sit in the dataset partly filled.
                sErrMsg = ex.ToString();
            }
        }


        /// <summary>
        /// IsRecalculateExcessAmount picks RunReComputeVoluntary when true and
        /// RunReComputeVoluntaryNew when false. The method returns false only when an exception is
        /// raised.
        /// </summary>
        public bool ComputVoluntary(ref DbConnect DbConn, bool bWithTrans, CommonClass item,bool IsRecalculateExcessAmount)
        {
            try
            {
                PayrollIRAdapter iradp = new PayrollIRAdapter();
                List<DataRow> liDelRow = new List<DataRow>();
                if(IsRecalculateExcessAmount)
                iradp.RunReComputeVoluntary(true, item.sHeading, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, item.sSubQuery, item.sCycle, false);
                else
                iradp.RunReComputeVoluntaryNew(true, item.sHeading, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, item.sSubQuery, item.sCycle, false);
            }
            catch (Exception ex)
            {
                sErrMsg = ex.ToString();
                return false;
            }
            return true;
        }


        /// <summary>
        /// The voluntary report table uses the same "dtCPF_CPF" name as the excess/shortfall
        /// report, so only one of them can be in a given dataset. A duplicate ends up in the catch
        /// with a false result.
        /// </summary>
        public bool GenerateVoluntryReport(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            try
            {
                PayrollIRAdapter iradp = new PayrollIRAdapter();
                List<DataRow> liDelRow = new List<DataRow>();
                DataTable dt = iradp.GetVoluntaryReport(true, item.sHeading, item.sFromPeriod, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, item.sSubQuery, item.sCycle, false);
                dt.TableName = "dtCPF_CPF";
                DbConn.dbDataSet.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                sErrMsg = ex.ToString();
                return false;
            }
            return true;
        }

    }

}
