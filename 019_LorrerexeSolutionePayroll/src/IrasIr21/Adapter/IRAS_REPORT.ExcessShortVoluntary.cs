/*
 * Builds CPF and IR8A report tables for a payroll tax year from the fields of an IrasIr21
 * CommonClass item. The excess/short and voluntary methods fetch a DataTable through
 * PayrollIRAdapter, name it "dtCPF_CPF" and add it to the DataSet held by the DbConnect; the
 * excess/short one then adds derived columns and drops rows. ComputVoluntary only triggers the
 * adapter's voluntary recompute. GetAdjustmentRecordOnly builds its own SQL and returns the
 * adjustment rows with a computed TOTAL_D. Every method reports failure through the shared sErrMsg
 * field rather than by throwing, and the SQL methods share the sSQL and bResult fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public class IRAS_REPORT
    {
        #region Variables

        /// <summary>
        /// Holds the outcome of the most recent DbConn.FillTable call made by
        /// GetAdjustmentRecordOnly; a false value there is copied into sErrMsg.
        /// </summary>
        protected bool bResult { get; set; }
        /// <summary>
        /// Holds the SQL text being built; GetAdjustmentRecordOnly overwrites it with its second
        /// query once adjustment rows are found.
        /// </summary>
        protected string sSQL { get; set; }
        /// <summary>
        /// Set from item.sCompanyCode at the start of GetAdjustmentRecordOnly.
        /// </summary>
        protected string sCompanyCode { get; set; }
        /// <summary>
        /// Only error paths assign this field and nothing here resets it, so it keeps the last
        /// error recorded by any method of this instance.
        /// </summary>
        private string sErrMsg;

        #endregion

        #region property
        /// <summary>
        /// Callers read this after a false return, or after GetExcessShortReport (which returns
        /// nothing), to get the failure text.
        /// </summary>
        public string ErrMsg { get { return sErrMsg; } set { sErrMsg = value; } }
        #endregion

        #region Methods

        #region Get Excess Short Report
       
        /// <summary>
        /// Excess Short Report
        /// </summary>
        public void GetExcessShortReport(ref DbConnect DbConn
                                            , bool bWithTrans, IrasIr21.Class.CommonClass item)
        {
            try
            {
                PayrollIRAdapter IrAdapter = new PayrollIRAdapter();


                // Rows to drop are collected here and removed after the loop, because removing
                // inside the indexed loop would shift the later rows and skip one.
                List<DataRow> removeRowList = new List<DataRow>();


                DataTable ExcessShortReport = new DataTable();
                // The two boolean arguments are passed through as literals; the remaining values
                // come straight from the item.
                ExcessShortReport = IrAdapter.GenerateIRAS(true
                             , item.sCountryName,
                             item.sEmployeeList,
                             item.sIR8A_Adj_EmpList,
                             item.sYear,
                             item.sSubQuery,
                             item.sCycle
                             ,
                             false,
                            item.sRCBNo

                             );

                // DataSet.Tables.Add throws DuplicateNameException if this DbConn's DataSet
                // already holds a table by this name, and GenerateVoluntryReport uses the same
                // name. One DbConn can therefore take only one of these two reports unless the
                // earlier table is removed.
                ExcessShortReport.TableName = "dtCPF_CPF";
                // The table is added by reference, so the columns added and rows removed below
                // also show in the DataSet's copy.
                DbConn.dbDataSet.Tables.Add(ExcessShortReport);

                // Five derived double columns; on every row they start as DBNull, and only rows
                // that survive the filters below get values.
                DataColumn dcExcess_EE = new DataColumn("EXCESS_EE", typeof(System.Double));
                DataColumn dcExcess_ER = new DataColumn("EXCESS_ER", typeof(System.Double));
                DataColumn dcCPFCAPPING_OWAW = new DataColumn("CPFCAPPING_OWAW", typeof(System.Double));
                DataColumn dcFINAL_CON_CPF = new DataColumn("FINAL_CON_CPF", typeof(System.Double));
                DataColumn dcFINAL_APP_CPF = new DataColumn("FINAL_APP_CPF", typeof(System.Double));
                ExcessShortReport.Columns.Add(dcExcess_EE);
                ExcessShortReport.Columns.Add(dcExcess_ER);
                ExcessShortReport.Columns.Add(dcCPFCAPPING_OWAW);
                ExcessShortReport.Columns.Add(dcFINAL_CON_CPF);
                ExcessShortReport.Columns.Add(dcFINAL_APP_CPF);



                // Rows are processed only when the generated table has at least one row; otherwise
                // it stays in the DataSet with the five empty columns.
                if (ExcessShortReport != null && ExcessShortReport.Rows.Count > 0)
                {
                    for (int i = 0; i < ExcessShortReport.Rows.Count; i++)
                    {
                        // A row whose ordinary and additional wages add up to zero is dropped. For
                        // example, 0 + 0 drops the row, while 1200 + 0 keeps it.
                        if (Convert.ToDouble(ExcessShortReport.Rows[i]["CPFOWWAGE"])
                            +
                                Convert.ToDouble(ExcessShortReport.Rows[i]["CPFAWWAGE"]) == 0)
                        {
                            removeRowList.Add(ExcessShortReport.Rows[i]);
                        
                        }
                        else
                        {
                            


                            // When sHeading is "T", rows whose employee and employer variances add
                            // up to zero are also dropped, so only excess or shortfall rows
                            // remain. Offsetting values such as +50 and -50 also sum to zero and
                            // are dropped; continue skips the column fills for them.
                            if (item.sHeading == "T")
                            {
                                if ((Convert.ToDouble(ExcessShortReport.Rows[i]["VARIANCE_EE"])
                            +
                                  Convert.ToDouble(ExcessShortReport.Rows[i]["VARIANCE_ER"])) == 0)
                                {
                                    removeRowList.Add(ExcessShortReport.Rows[i]);
                                    continue;

                                }
                            }

                         
                            // FINAL_CON_CPF is employer plus employee CPF. For example, with 340
                            // and 400 it is 740.
                            ExcessShortReport.Rows[i]["FINAL_CON_CPF"] = Convert.ToDouble(ExcessShortReport.Rows[i]["SUMOFEMPLOYERCPF"])
                                + Convert.ToDouble(ExcessShortReport.Rows[i]["SUMOFEMPLOYEECPF"]);
                            // FINAL_APP_CPF takes both variances off the contributed total.
                            // Continuing the example, with VARIANCE_EE 20 and VARIANCE_ER 10 it is
                            // 740 - 20 - 10 = 710.
                            ExcessShortReport.Rows[i]["FINAL_APP_CPF"] = Convert.ToDouble(ExcessShortReport.Rows[i]["SUMOFEMPLOYERCPF"])
                                + Convert.ToDouble(ExcessShortReport.Rows[i]["SUMOFEMPLOYEECPF"])
                            - Convert.ToDouble(ExcessShortReport.Rows[i]["VARIANCE_EE"])
                           - Convert.ToDouble(ExcessShortReport.Rows[i]["VARIANCE_ER"]);


                            // The EXCESS and CPFCAPPING_OWAW columns are typed copies of the
                            // variance and capping columns, so the report reads doubles whatever
                            // the source column types were.
                            ExcessShortReport.Rows[i]["EXCESS_EE"] = Convert.ToDouble(ExcessShortReport.Rows[i]["VARIANCE_EE"]);
                            ExcessShortReport.Rows[i]["EXCESS_ER"] = Convert.ToDouble(ExcessShortReport.Rows[i]["VARIANCE_ER"]);
                            ExcessShortReport.Rows[i]["CPFCAPPING_OWAW"] = Convert.ToDouble(ExcessShortReport.Rows[i]["CPFCAPPING"]);

                        }

                        
                    }



                    // Rows.Remove detaches each collected row; doing this after the loop keeps the
                    // indexes used above valid.
                    if (removeRowList.Count > 0)
                    {
                        foreach (DataRow dr in removeRowList)
                        {
                            ExcessShortReport.Rows.Remove(dr);
                        }
                    }

                }
            }



            catch (Exception uiEx)
            {
                // Exception.ToString gives the type, message and stack trace, not just the
                // message.
                sErrMsg = uiEx.ToString();
            }


          
           
        }
        #endregion

        #region GET_Voluntary_Compute

        /// <summary>
        /// Returns true whenever RunReComputeVoluntaryNew completes without throwing; success means
        /// only that no exception reached this method.
        /// </summary>
        public bool ComputVoluntary(ref DbConnect DbConn
                                    , bool bWithTrans, IrasIr21.Class.CommonClass item)
        {
            try
            {
                PayrollIRAdapter IrAdapter = new PayrollIRAdapter();

                List<DataRow> removeRowList = new List<DataRow>();



                // Passes sHeading, the country, employee lists, year, sub-query and cycle straight
                // through, with the boolean arguments given as literals.
                IrAdapter.RunReComputeVoluntaryNew(true
                                , item.sHeading, item.sCountryName,
                                item.sEmployeeList,
                                item.sIR8A_Adj_EmpList,
                                item.sYear,
                                item.sSubQuery,
                                item.sCycle
                                , false


                                );

            }




            catch (Exception uiEx)
            {
                sErrMsg = uiEx.ToString();
                return (false);
            }


            return (true);

        }
        #endregion

        #region Generate Voluntary Report
        /// <summary>
        /// Fetches the voluntary report for the item's heading and from-period and attaches it to
        /// DbConn's DataSet under "dtCPF_CPF"; returns false with sErrMsg set on any exception.
        /// </summary>
        public bool GenerateVoluntryReport(ref DbConnect DbConn
                                    , bool bWithTrans, IrasIr21.Class.CommonClass item)
        {
            try
            {
                PayrollIRAdapter IrAdapter = new PayrollIRAdapter();

                List<DataRow> removeRowList = new List<DataRow>();



                // Unlike the excess/short report, no columns are added and no rows are filtered
                // here; the adapter's table is attached as returned.
                DataTable VoluRepoert = IrAdapter.GetVoluntaryReport(true
                                , item.sHeading, item.sFromPeriod,item.sCountryName,
                                item.sEmployeeList,
                                item.sIR8A_Adj_EmpList,
                                item.sYear,
                                item.sSubQuery,
                                item.sCycle
                                , false


                                );


                // If GetVoluntaryReport returns null, this assignment throws
                // NullReferenceException, which the catch turns into a false return. A table
                // already named "dtCPF_CPF" in the DataSet makes the Add below throw, with the
                // same result.
                VoluRepoert.TableName = "dtCPF_CPF";
                DbConn.dbDataSet.Tables.Add(VoluRepoert);


            }



            catch (Exception uiEx)
            {
                sErrMsg = uiEx.ToString();
                return (false);
            }


            return (true);
        }
        #endregion



        #region GetAdjustmentRecordOnly
        /// <summary>
        /// GetAdjustmentRecordOnly
        /// </summary>
        public DataTable GetAdjustmentRecordOnly(DbConnect DbConn
                                           , bool bWithTrans, IrasIr21.Class.CommonClass item)
        {
            // Stores the company code on the instance; the queries below use the escaped local
            // sCompany instead.
            sCompanyCode = item.sCompanyCode;
            PayrollIRAdapter IrAdapter = new PayrollIRAdapter();

            DataTable dtIrAdjust = new DataTable();
            // Empty prefixes leave each "(ISNULL(x,0))" as a plain parenthesised value; filled in,
            // they wrap it as FLOOR(...) or CEILING(...).
            string sRoundUp = "";
            string sFloorRoundUp = "";
            // Doubling single quotes keeps a value such as O'Neil inside its quoted SQL literal as
            // O''Neil. The employee list gets the list-aware version so its "','" separators
            // survive.
            string sYear = EscapeSql(item.sYear);
            string sBatch = EscapeSql(item.sBatchIndicator);
            string sCompany = EscapeSql(item.sCompanyCode);
            string sEmployees = EscapeSqlList(item.sEmployeeList);
            // E-submission forces fund rounding on, and writes it back to the caller's item, so
            // the flag stays set after this call.
            if (item.IsESubmission)
            {
                item.bIsFundRound = true;
            }

            // With bIsRound, wage-type columns are floored, e.g. GROSSWAGE 1234.56 becomes 1234.
            if (item.bIsRound)
            {
                sRoundUp = "FLOOR";
            }

            // With fund rounding, contribution and fund columns are ceilinged, e.g. CPFEE 123.40
            // becomes 124.
            if (item.bIsFundRound)
            {
                sFloorRoundUp = "CEILING";
            }


            // One row per IR8A_ADJ record. Each IRDX8A column comes from a correlated subquery for
            // the same employee, year and batch with REC_ID other than 'P'. In SQL Server such a
            // subquery raises an error if it matches more than one row, so those keys must pick at
            // most one IRDX8A row. DIRECTOR_FEE and EXEMPT_INCOME use the column expression that
            // Query.Decrypt returns for the session's encryption flag.
            sSQL = "SELECT EMPCODE EMP_NO,"
                            + "(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = EMPCODE)EMP_NAME, "
                            + sRoundUp + "(ISNULL(GROSSWAGE,0))GROSSWAGE,"
                            + sRoundUp + "\r\n (ISNULL(BONUS,0))BONUS," + sRoundUp + "(ISNULL(NSPAMT,0))NSP," + sRoundUp + "(ISNULL(DIRECTORFEE,0))DIRECTORFEE, \r\n "
                            + "(ISNULL(COMMISSIONAMT,0))COMMISSIONAMT,\r\n"
                            + "ISNULL(PENSIONAMT,0)PENSIONAMT,"
                            + "ISNULL(TRANSAMT,0)TRANSAMT,"
                            + "ISNULL(ENTERAMT,0)ENTERAMT,"
                            + "ISNULL(OTHERAMT,0)OTHERAMT,\r\n"
                            + "ISNULL(GRATUITY1,0)GRATUITY_AMT,ISNULL(GRATUITY3,0)NOTICEPAY_AMT,ISNULL(GRATUITY2,0)COMPENSATION_AMT,\r\n"
                            + "ISNULL(GRATUITY4,0)EX_GRATIA_AMT,"
                            + "ISNULL(GRATUITY5,0)OTHERS_AMT,\r\n"
                            + " " + sFloorRoundUp + "(ISNULL((CPFEE),0))EECONTRIBUTE,"
                            + "(ISNULL((VARIANCE),0))EREXCESSVOL,\r\n"
                            + "" + sFloorRoundUp + "(ISNULL((LIPD),0))LIPD,\r\n"
                            + "(ISNULL(PROFIT,0))PROFIT,\r\n"
                            + "ISNULL(VALUEINKIND,0)AG,\r\n"
                            + "" + sRoundUp + "(ISNULL((PROFIT_BEFORE_2003),0))PROFIT_BEFORE_2003,\r\n"
                            + "" + sRoundUp + "(ISNULL((PROFIT_AFTER_2003),0))PROFIT_AFTER_2003,\r\n"
                            + "(SELECT S45 FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                            + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                            + sBatch + "')S45,\r\n"
                            + "ISNULL((SELECT " + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + " DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                            + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                            + sBatch + "'),0)DIRECTOR_FEE,\r\n"
                            + "(SELECT DIRECTOR_APPROVAL FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                            + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                            + sBatch + "')DIRECTOR_APPROVAL,\r\n"
                            + "(SELECT OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                            + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                            + sBatch + "')OVERSEA_FROM,\r\n"
                            + "(SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "')FUND_DESC,\r\n"
                            + "ISNULL((SELECT ACCRUED_2 FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "'),0)ACCRUED_2,\r\n"
                           + "ISNULL((SELECT ACCRUED_1 FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "'),0)ACCRUED_1,\r\n"
                           + "(SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "')DETAIL_SHARE,\r\n"
                           + "ISNULL((SELECT FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "'),0)FUND_PAID_EMPLOYER,\r\n"
                           + "ISNULL((SELECT " + Query.Decrypt("EXEMPT_INCOME", EPayrollSession.IsEncrypt) + "  "
                           + " FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "'),0)EXEMPT_INCOME,\r\n"
                           + "ISNULL((SELECT AV_RENT_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "'),0)AV_RENT_EMPLOYER,\r\n"
                           + "ISNULL((SELECT AV_RENT_EMPLOYEE FROM IRDX8A WHERE [YEAR]='" + sYear + "'"
                           + " AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='"
                           + sBatch + "'),0)AV_RENT_EMPLOYEE,\r\n"
                            + "" + sFloorRoundUp + "(ISNULL(MOSQ,0))FUND2,\r\n" + "" + sFloorRoundUp + "(ISNULL((FUNDAMT),0))FUND1,";
            // The blank tax column is named INCOME_TAX_TAX for e-submission and INCOME_TAX
            // otherwise; the columns after it are empty-string placeholders.
            if (item.IsESubmission)
            {
                sSQL += "\r\n ''INCOME_TAX_TAX,";
            }
            else
            {
                sSQL += "\r\n ''INCOME_TAX,";
            }
            // The escaped list is placed between one opening and one closing quote, so "E1','E2"
            // becomes IN ('E1','E2'). Only [TYPE] 'C' adjustment rows for the year and batch are
            // read.
            sSQL += "\r\n ''OVERSEA_FROM,\r\n"
                            + "''LUMPSUM_DESC1,\r\n"
                            + "''LUMPSUM_DESC2,\r\n"
                            + "''FUND_DESC,\r\n"
                            + "''DETAIL_SHARE,\r\n"
                            + "''TAX_REMARK,\r\n"
                              + "''RETRENCH_APPROVED,\r\n"
                               + "''ID_NOS,\r\n"
                                 + "''EXEMPT_IND\r\n"
                            + "FROM IR8A_ADJ WHERE EMPCODE IN ('" + sEmployees
                            + "') AND IRYEAR='" + sYear + "' AND BATCH_IND='" + sBatch + "' AND [TYPE]='C'";

            // The company filter is added to this query only in the multi-company version; the
            // second query below always filters by company.
            if (EPayrollSession.IsMcoVersion == "1") sSQL = sSQL + " AND COMPANYCODE = '" + sCompany + "'";



            // A failed fill records DbConn.ErrMsg but does not return; the method goes on to add
            // TOTAL_D and returns whatever dtIrAdjust then holds.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtIrAdjust);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }

            DataColumn TOTAL_D = new DataColumn("TOTAL_D", typeof(System.Double));

            dtIrAdjust.Columns.Add(TOTAL_D);

            // The benefit lookup and totals run only when adjustment rows exist.
            if (dtIrAdjust != null && dtIrAdjust.Rows.Count > 0)
            {
                // Builds a quoted list of the adjusted employees for the NOT IN filter below. For
                // example, rows E1 and E2 give "E1','E2','", and the Substring cuts the trailing
                // three characters to leave "E1','E2".
                string sAdjustEmpList = string.Empty;
                for (int t = 0; t < dtIrAdjust.Rows.Count; t++)
                {
                    sAdjustEmpList = sAdjustEmpList + EscapeSql(dtIrAdjust.Rows[t]["EMP_NO"].ToString().Trim()) + "','";
                }
                if (sAdjustEmpList != string.Empty) sAdjustEmpList = sAdjustEmpList.Substring(0, sAdjustEmpList.Length - 3);

                // Sums each non-adjusted employee's IRDX8A benefit columns for the year, batch and
                // company. The LEFT JOIN with ISNULL gives zeros to employees with no IRDX8A rows,
                // and blank employee codes are excluded.
                sSQL = @"SELECT EMPLOYEE.EMP_NO,
ISNULL(RESIDENCE_VALUE,0)RESIDENCE_VALUE,
ISNULL(HOTEL_ACCOMMODATION,0)HOTEL_ACCOMMODATION, 
ISNULL(HOTEL_AMT,0)HOTEL_AMT, 
ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, 
ISNULL(ACCRUED_2,0)ACCRUED_2, 
ISNULL(DIRECTOR_FEE,0)DIRECTOR_FEE, 
ISNULL(OTHER_CPFER,0)OTHER_CPFER, 
ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, 
ISNULL(COST_OF_HOME,0)COST_OF_HOME, 
ISNULL(INTEREST_PAYMENT,0)INTEREST_PAYMENT, 
ISNULL(LIFE_INSURANCE,0)LIFE_INSURANCE, 
ISNULL(FREE_HOLIDAY,0)FREE_HOLIDAY, 
ISNULL(EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE, 
ISNULL(NON_MONETORY_AWARD,0)NON_MONETORY_AWARD, 
ISNULL(CLUD_FEE,0)CLUD_FEE, 
ISNULL(ASSET_GAIN,0)ASSET_GAIN, 
ISNULL(VEHICLE_COST,0)VEHICLE_COST, 
ISNULL(CAR_BENEFIT1,0)CAR_BENEFIT1, 
ISNULL(OTHER_BENEFIT1,0)OTHER_BENEFIT1, 
ISNULL(PUBLICUTILITIES,0)PUBLICUTILITIES, 
ISNULL(TEL,0)TEL, 
ISNULL(PAGER,0)PAGER, 
ISNULL(SUITCASE,0)SUITCASE, 
ISNULL(GOLFBAG,0)GOLFBAG, 
ISNULL(CAMERA,0)CAMERA, 
ISNULL(SERVANT,0)SERVANT, 
ISNULL(DRIVER,0)DRIVER, 
ISNULL(UPKEEP,0)UPKEEP, ISNULL(0,0)AG
 FROM EMPLOYEE  
 LEFT JOIN (SELECT SUM(RESIDENCE_VALUE)RESIDENCE_VALUE,
 SUM(HOTEL_ACCOMMODATION)HOTEL_ACCOMMODATION,
 SUM(HOTEL_AMT)HOTEL_AMT,
 SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER,
 SUM(ACCRUED_2)ACCRUED_2,
 SUM(" + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + @")DIRECTOR_FEE,
 SUM(OTHER_CPFER)OTHER_CPFER,
 SUM(OTHER_CPFEE)OTHER_CPFEE,
 SUM(COST_OF_HOME)COST_OF_HOME,
 SUM(INTEREST_PAYMENT)INTEREST_PAYMENT,
 SUM(LIFE_INSURANCE)LIFE_INSURANCE,
 SUM(FREE_HOLIDAY)FREE_HOLIDAY,
 SUM(EDUCATIOANL_EXPENSE)EDUCATIOANL_EXPENSE,
 SUM(NON_MONETORY_AWARD)NON_MONETORY_AWARD,
 SUM(CLUD_FEE)CLUD_FEE,
 SUM(ASSET_GAIN)ASSET_GAIN,
 SUM(VEHICLE_COST)VEHICLE_COST,
 SUM(CAR_BENEFIT1)CAR_BENEFIT1,
 SUM(OTHER_BENEFIT1)OTHER_BENEFIT1,
 SUM(PUBLICUTILITIES)PUBLICUTILITIES,
 SUM(TEL)TEL,
 SUM(PAGER)PAGER,
 SUM(SUITCASE)SUITCASE,
 SUM(GOLFBAG)GOLFBAG,
 SUM(CAMERA)CAMERA,
 SUM(SERVANT)SERVANT,
 SUM(DRIVER)DRIVER,
 SUM(UPKEEP)UPKEEP,
 EMPCODE EMP_NO FROM IRDX8A WHERE [YEAR]= '" + sYear + @"'  AND BATCH_IND ='" + sBatch + @"' AND COMPANYCODE='" + sCompany + @"'  GROUP BY EMPCODE)I 
 ON EMPLOYEE.EMP_NO = I.EMP_NO 
 WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + sEmployees + @"') AND EMPLOYEE.EMP_NO NOT IN ('" + sAdjustEmpList + @"')";

                DataTable dtAG = new DataTable();
                // This fill passes true for the transaction flag regardless of bWithTrans; failure
                // is recorded in sErrMsg and processing continues.
                bResult = DbConn.FillTable(sSQL, true, ref dtAG);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }


                // Two-column table pairing each non-adjusted employee code with its summed
                // benefits-in-kind figure.
                DataTable dt_ValueInKind = new DataTable("dt_ValueInKind");
                DataColumn dc_pre_exemp_indicator = new DataColumn("EMP_NO", typeof(String));
                DataColumn dc_GBENEFIT_ADJUST = new DataColumn("AG", typeof(double));
                dt_ValueInKind.Columns.Add(dc_pre_exemp_indicator);
                dt_ValueInKind.Columns.Add(dc_GBENEFIT_ADJUST);

                double InKind = 0;
                if (dtAG != null && dtAG.Rows.Count > 0)
                {
                    for (int a = 0; a < dtAG.Rows.Count; a++)
                    {
                        // Reset per employee so that, if the lookup finds no row, the employee
                        // gets 0 rather than the previous employee's total.
                        InKind = 0;

                        // DataTable filter expressions also quote strings with single quotes, so
                        // the code is escaped the same way as for SQL; the first match is used.
                        DataRow[] temp = dtAG.Select("EMP_NO='" + EscapeSql(dtAG.Rows[a]["EMP_NO"].ToString().Trim()) + "'");

                        if (temp.Length > 0)
                        {
                            // The benefits total counts hotel accommodation net of HOTEL_AMT. For
                            // example, RESIDENCE_VALUE 6000, HOTEL_ACCOMMODATION 2000 and
                            // HOTEL_AMT 500, with all else zero, give 7500. The fund, accrued,
                            // director fee and other CPF columns are selected but not part of this
                            // sum.
                            InKind =
                                Convert.ToDouble(temp[0]["RESIDENCE_VALUE"])
                                + (Convert.ToDouble(temp[0]["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(temp[0]["HOTEL_AMT"]))
                                + Convert.ToDouble(temp[0]["COST_OF_HOME"])
                                + Convert.ToDouble(temp[0]["INTEREST_PAYMENT"])
                                + Convert.ToDouble(temp[0]["LIFE_INSURANCE"])
                                + Convert.ToDouble(temp[0]["FREE_HOLIDAY"])
                                + Convert.ToDouble(temp[0]["EDUCATIOANL_EXPENSE"])
                                + Convert.ToDouble(temp[0]["NON_MONETORY_AWARD"])
                                + Convert.ToDouble(temp[0]["CLUD_FEE"])
                                + Convert.ToDouble(temp[0]["ASSET_GAIN"])
                                + Convert.ToDouble(temp[0]["VEHICLE_COST"])
                                + Convert.ToDouble(temp[0]["CAR_BENEFIT1"])
                                + Convert.ToDouble(temp[0]["OTHER_BENEFIT1"])
                                + Convert.ToDouble(temp[0]["PUBLICUTILITIES"])
                                + Convert.ToDouble(temp[0]["TEL"])
                                + Convert.ToDouble(temp[0]["PAGER"])
                                + Convert.ToDouble(temp[0]["SUITCASE"])
                                + Convert.ToDouble(temp[0]["GOLFBAG"])
                                + Convert.ToDouble(temp[0]["CAMERA"])
                                + Convert.ToDouble(temp[0]["SERVANT"])
                                + Convert.ToDouble(temp[0]["DRIVER"])
                                + Convert.ToDouble(temp[0]["UPKEEP"]);
                        }


                        // Every row of dtAG gets an entry here, including those whose total stays
                        // 0.
                        DataRow drNew = dt_ValueInKind.NewRow();

                        drNew["AG"] = InKind;
                        drNew["EMP_NO"] = dtAG.Rows[a]["EMP_NO"].ToString();

                        dt_ValueInKind.Rows.Add(drNew);

                    }
                }

                if (dtIrAdjust != null && dtIrAdjust.Rows.Count > 0)
                {
                    for (int i = 0; i < dtIrAdjust.Rows.Count; i++)
                    {
                        DataRow drIrAdjust = dtIrAdjust.Rows[i];

                        // Four gratuity-type amounts are each passed through
                        // CommonAdapter.RoundNumber with 3 before being added.
                        decimal GRATUITY = CommonAdapter.RoundNumber(
                        Convert.ToDecimal(drIrAdjust["GRATUITY_AMT"])
                        , 3)
                        + CommonAdapter.RoundNumber(
                        Convert.ToDecimal(drIrAdjust["NOTICEPAY_AMT"])
                        , 3)
                        + CommonAdapter.RoundNumber(
                        Convert.ToDecimal(drIrAdjust["EX_GRATIA_AMT"])
                        , 3)
                        + CommonAdapter.RoundNumber(
                        Convert.ToDecimal(drIrAdjust["OTHERS_AMT"])
                        , 3)
                         ;



                        // TOTAL_D adds the IR8A_ADJ amounts, the gratuity subtotal, and the
                        // IRDX8A-derived accrued and employer-fund figures. Each term goes through
                        // CommonAdapter.RoundNumber with 3 first. A null PROFIT converts to an
                        // empty string and is treated as "0".
                        decimal d_total = CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["COMMISSIONAMT"])
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["PENSIONAMT"])
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["TRANSAMT"])
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["ENTERAMT"])
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["OTHERAMT"])
                                        , 3)
                                        + GRATUITY
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["ACCRUED_2"])
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["FUND_PAID_EMPLOYER"])
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["EREXCESSVOL"])
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["PROFIT"].ToString() != string.Empty ? drIrAdjust["PROFIT"].ToString().Trim() : "0")
                                        , 3)
                                        + CommonAdapter.RoundNumber(
                                        Convert.ToDecimal(drIrAdjust["AG"])
                                        , 3);

                        // With bIsRound, the whole total is passed through RoundNumber again with
                        // 0 digits.
                        if (item.bIsRound)
                            d_total = CommonAdapter.RoundNumber(d_total, 0);

                        drIrAdjust["TOTAL_D"] = d_total;
                    }
                }
            }
            // Unlike the report methods, this table is returned to the caller and not added to
            // DbConn's DataSet; query failures surface only through ErrMsg.
            return dtIrAdjust;
        }
        #endregion

        private static string EscapeSql(string sValue)
        {
            // Null passes through unchanged; otherwise each single quote is doubled, e.g. O'Neil
            // becomes O''Neil.
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        private static string EscapeSqlList(string sList)
        {
            if (sList == null) return sList;
            // Splits on the "','" separator that callers place between codes, escapes each code,
            // then joins again. For example, "A','B'C" becomes "A','B''C", keeping the separators
            // intact.
            string[] sItems = sList.Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < sItems.Length; i++)
            {
                sItems[i] = EscapeSql(sItems[i]);
            }
            return string.Join("','", sItems);
        }

        #endregion
    }
}
