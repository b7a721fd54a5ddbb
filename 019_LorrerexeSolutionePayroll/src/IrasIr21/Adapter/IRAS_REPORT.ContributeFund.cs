/*
 * Builds and maintains per-employee fund and benefit figures for one report year, working through
 * a DbConnect passed by reference. One path reads employee rows joined to a year's IRDX8A benefit
 * rows and appends four computed sum columns. Another rebuilds the MOSQ rows of CONTR_FUND from
 * per-period allowance totals, splitting each amount into two parts by banded thresholds and
 * bulk-inserting the result. The other methods read, delete and update CONTR_FUND rows, read
 * EMPVOL rows, and drop rows with repeated key values. Each database call stores its outcome in
 * the shared bResult and copies DbConn.ErrMsg into sErrMsg on failure.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Returns the filled table even when FillTable fails; in that case only sErrMsg is set,
        /// and the four computed columns are added to whatever the table holds.
        /// </summary>
        public DataTable GetAdjustemntAppendixParameterOnly(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sMsg)
        {
            // With an empty sRound each amount is wrapped only in plain parentheses, as in
            // ISNULL((RESIDENCE_VALUE),0). With bIsRound it becomes
            // ISNULL(FLOOR(RESIDENCE_VALUE),0), so 120.75 comes back as 120.
            string sRound = "";
            if (item.bIsRound)
                sRound = "FLOOR";


            // sEmployeeList is placed between single quotes inside IN, so it must already be
            // joined as E1','E2 to give IN ('E1','E2'). BATCH_IND comes from the joined IRDX8A
            // subquery, so testing it in WHERE drops employees with no IRDX8A row for sYear
            // despite the LEFT JOIN. OCCUPATION looks up the EMPSERV row for period sYear + "12".
            // DIRECTOR_FEE goes through Query.Decrypt, driven by EPayrollSession.IsEncrypt.
            string sqlString = "SELECT  EMPLOYEE.EMP_NO,REC_ID,RECORD_INDICATOR,ID_TYPE, " +
                                " EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,EMPLOYEE.PASSPORT_NO,EMPLOYEE.EMP_PASS_AC_NO," +
                                @" I.ADDR1,I.ADDR2,I.ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,
                        (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + "12')= CODE.CODE)OCCUPATION," +
                              @"I.OCCP_FROM,I.OCCP_TO,
                                ISNULL(FURNITURE_RENT,0)FURNITURE_RENT,
                                ISNULL(FURNITURE_VALUE,0)FURNITURE_VALUE,
                                FURNITURE_INDICATOR,
                                ISNULL(AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,
                                ISNULL(AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,
                                HOME_PASSAGE_SELF,
                                HOME_PASSAGE_WIFE,
                                HOME_PASSAGE_CHILD,
                                QHQ_STATUS,
                                BENEFIT_REMARK,
                                ISNULL(" + sRound + "(RESIDENCE_VALUE),0)RESIDENCE_VALUE," +
                              @"ISNULL(" + sRound + "(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION," +
                              @"ISNULL(" + sRound + "(HOTEL_AMT),0)HOTEL_AMT," +
                              @"ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER," +
                              @"ISNULL(ACCRUED_2,0)ACCRUED_2," +
                              @"ISNULL(" + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + @",0)DIRECTOR_FEE," +
                              @"ISNULL(OTHER_CPFER,0)OTHER_CPFER," +
                              @"ISNULL(OTHER_CPFEE,0)OTHER_CPFEE," +
                              @"ISNULL(" + sRound + "(COST_OF_HOME),0)COST_OF_HOME," +
                              @"ISNULL(" + sRound + "(INTEREST_PAYMENT),0)INTEREST_PAYMENT," +
                              @"ISNULL(" + sRound + "(LIFE_INSURANCE),0)LIFE_INSURANCE," +
                              @"ISNULL(" + sRound + "(FREE_HOLIDAY),0)FREE_HOLIDAY," +
                              @"ISNULL(" + sRound + "(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE," +
                              @"ISNULL(" + sRound + "(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD," +
                              @"ISNULL(" + sRound + "(CLUD_FEE),0)CLUD_FEE," +
                              @"ISNULL(" + sRound + "(ASSET_GAIN),0)ASSET_GAIN," +
                              @"ISNULL(" + sRound + "(VEHICLE_COST),0)VEHICLE_COST," +
                              @"ISNULL(" + sRound + "(CAR_BENEFIT1),0)CAR_BENEFIT1," +
                              @"ISNULL(" + sRound + "(OTHER_BENEFIT1),0)OTHER_BENEFIT1," +
                              @"ISNULL(" + sRound + "(TOTAL_BENEFIT),0)TOTAL_BENEFIT," +
                              @"ISNULL(" + sRound + "(PUBLICUTILITIES),0)PUBLICUTILITIES," +
                              @"ISNULL(" + sRound + "(TEL),0)TEL," +
                              @"ISNULL(" + sRound + "(PAGER),0)PAGER," +
                              @"ISNULL(" + sRound + "(SUITCASE),0)SUITCASE," +
                              @"ISNULL(" + sRound + "(GOLFBAG),0)GOLFBAG," +
                              @"ISNULL(" + sRound + "(CAMERA),0)CAMERA," +
                              @"ISNULL(" + sRound + "(SERVANT),0)SERVANT," +
                              @"ISNULL(" + sRound + "(DRIVER),0)DRIVER," +
                              @"ISNULL(" + sRound + "(UPKEEP),0)UPKEEP,BATCH_IND," +
                              @" EMPCODE FROM EMPLOYEE  " +
                    @"LEFT JOIN (SELECT REC_ID,RECORD_INDICATOR,ID_TYPE,BATCH_IND,ADDR1,ADDR2,ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,
                                FURNITURE_RENT,FURNITURE_VALUE,FURNITURE_INDICATOR,AV_RENT_EMPLOYEE,AV_RENT_EMPLOYER,
                                HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,BENEFIT_REMARK,RESIDENCE_VALUE,
                                HOTEL_ACCOMMODATION,HOTEL_AMT,FUND_PAID_EMPLOYER,ACCRUED_2,DIRECTOR_FEE,
                                OTHER_CPFER,OTHER_CPFEE,COST_OF_HOME,INTEREST_PAYMENT,LIFE_INSURANCE,FREE_HOLIDAY,
                                EDUCATIOANL_EXPENSE,NON_MONETORY_AWARD,CLUD_FEE,ASSET_GAIN,VEHICLE_COST,CAR_BENEFIT1,
                                OTHER_BENEFIT1,TOTAL_BENEFIT,PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA,
                                SERVANT,DRIVER,UPKEEP,EMPCODE FROM IRDX8A WHERE [YEAR]= '" + item.sYear + "')I " +
                                                   @" ON EMPLOYEE.EMP_NO = I.EMPCODE " +
                                                   @" WHERE EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "') AND BATCH_IND='" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "' ";

            DataTable dt = new DataTable();
            // FillTable receives dt by ref and loads the query result into it; its return value
            // becomes the shared bResult.
            bResult = DbConn.FillTable(sqlString, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            DataRow dr;
            // These columns are added after the fill, so they start as DBNull and are set only by
            // the loop below.
            DataColumn dc = new DataColumn("G", typeof(double));
            DataColumn dc2 = new DataColumn("H", typeof(double));
            DataColumn dc3 = new DataColumn("I", typeof(double));
            DataColumn dc4 = new DataColumn("AG", typeof(double));
            dt.Columns.Add(dc);
            dt.Columns.Add(dc2);
            dt.Columns.Add(dc3);
            dt.Columns.Add(dc4);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dr = dt.Rows[i];
                    // This is display formatting for non-e-submission output only. For example,
                    // POSTAL "123456" becomes " (123456)", and ADDR1 gets ", " appended when ADDR2
                    // has text, so the lines read as one address.
                    if (!item.IsESubmission)
                    {
                        if (dr["POSTAL"] != null && dr["POSTAL"].ToString().Trim() != string.Empty)
                        {
                            dr["POSTAL"] = " (" + dr["POSTAL"].ToString().Trim() + ")";
                        }

                        if (dr["ADDR2"] != null && dr["ADDR2"].ToString().Trim() != string.Empty)
                        {
                            dr["ADDR1"] = dr["ADDR1"].ToString().Trim() + ", ";
                        }
                    }
                    double dTotal = 0;
                    double dBenefitOtherPerk = 0;
                    double dSubsidy = 0;
                    double dAdvance = 0;
                    double dBenefitRentalAccomdation = 0;
                    if (dr != null)
                    {
                        // Column G is the sum of six perk amounts. For example, PUBLICUTILITIES 50
                        // plus TEL 30 with the rest 0 gives 80.
                        dBenefitOtherPerk = Convert.ToDouble(dr["PUBLICUTILITIES"]) + Convert.ToDouble(dr["TEL"]) + Convert.ToDouble(dr["PAGER"]) + Convert.ToDouble(dr["SUITCASE"]) + Convert.ToDouble(dr["GOLFBAG"]) + Convert.ToDouble(dr["CAMERA"]);
                        dSubsidy = Convert.ToDouble(dr["DRIVER"]);
                        dAdvance = Convert.ToDouble(dr["SERVANT"]) + Convert.ToDouble(dr["UPKEEP"]);
                        // The hotel figure counts net of HOTEL_AMT. For example, RESIDENCE_VALUE
                        // 1000, HOTEL_ACCOMMODATION 500 and HOTEL_AMT 200, with the rest 0, give
                        // 1300.
                        dBenefitRentalAccomdation = Convert.ToDouble(dr["RESIDENCE_VALUE"]) + (Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"]))
                                                            + Convert.ToDouble(dr["COST_OF_HOME"]) + Convert.ToDouble(dr["INTEREST_PAYMENT"]) + Convert.ToDouble(dr["LIFE_INSURANCE"])
                                                            + Convert.ToDouble(dr["FREE_HOLIDAY"]) + Convert.ToDouble(dr["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(dr["NON_MONETORY_AWARD"])
                                                            + Convert.ToDouble(dr["CLUD_FEE"]) + Convert.ToDouble(dr["ASSET_GAIN"]) + Convert.ToDouble(dr["VEHICLE_COST"])
                                                            + Convert.ToDouble(dr["CAR_BENEFIT1"]) + Convert.ToDouble(dr["OTHER_BENEFIT1"]);
                    }
                    // AG also includes the rental and accommodation sum, which has no column of
                    // its own. With G 80, H 0, I 20 and that sum 1300, AG is 1400.
                    dTotal = dBenefitOtherPerk + dSubsidy + dAdvance + dBenefitRentalAccomdation;
                    dr["G"] = dBenefitOtherPerk;
                    dr["H"] = dSubsidy;
                    dr["I"] = dAdvance;
                    dr["AG"] = dTotal;
                }
            }
            return dt;
        }

        /// <summary>
        /// Runs its steps in order: delete the generated rows, load an empty CONTR_FUND schema, sum
        /// MOSQ allowance transactions per employee and period, split them into two amounts, then
        /// bulk-insert. dtMain supplies the EMP_NO values and is disposed by this method. The
        /// return value is the last database result.
        /// </summary>
        public bool GenerateMOSQData(ref DbConnect DbConn, DataTable dtMain, bool bWithTrans, CommonClass item)
        {
            DataTable dtContrFund = new DataTable();
            // Only rows with ADJUST other than 'T' are removed, so hand-adjusted rows survive a
            // rebuild. The company filter applies only when IsMcoVersion is set.
            sSQL = "DELETE CONTR_FUND WHERE ADJUST <> 'T' AND [YEAR] = '" + item.sYear + "' AND EMP_NO IN ('" + item.sEmployeeList + "') \r\n" + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "");
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // WHERE 1=0 returns no rows, only the column schema. That schema lets NewRow build
            // rows shaped like CONTR_FUND and lets the bulk copy map every column by name.
            sSQL = "SELECT * FROM CONTR_FUND WHERE 1=0";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtContrFund);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // The amount column expression passes through Query.Decrypt before it is summed.
            string sAMT_EE = Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt);
            DataTable dtPInfo = new DataTable();
            // The filters sit in the ON clause, so an employee with no MOSQ transactions still
            // yields one group with a NULL PAYCODE. The outer A.PAYCODE <> '' discards that group,
            // because comparing NULL is never true. ABS(SUM(...)) gives one positive total per
            // employee and period.
            sSQL = @"SELECT * FROM (SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + sAMT_EE + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD)A
        WHERE A.PAYCODE <> '' 
        ORDER BY A.PERIOD,A.EMPCODE ";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtPInfo);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // If no employee has MOSQ transactions, nothing is inserted, but the delete above has
            // already run.
            if (dtPInfo != null && dtPInfo.Rows.Count > 0)
            {
                double MOSQ1 = 0;
                double MOSQ2 = 0;
                for (Int32 i = 0; i < dtMain.Rows.Count; i++)
                {
                    MOSQ1 = 0;
                    MOSQ2 = 0;
                    // Picks this employee's per-period totals. Each matching row is split
                    // separately and the parts are summed across periods.
                    DataRow[] drFund = dtPInfo.Select("EMPCODE='" + dtMain.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='MOSQ'");
                    if (drFund.Length != 0)
                    {
                        double AMT_EE = 0;
                        string sPeriod = "";
                        foreach (DataRow dr in drFund)
                        {
                            AMT_EE = Convert.ToDouble(dr["AMT_EE"]);
                            sPeriod = dr["PERIOD"].ToString();
                            // PERIOD must parse as an integer, or Convert.ToInt32 throws. Periods
                            // above the cutoff use the first band table and the rest use the
                            // second.
                            if (Convert.ToInt32(sPeriod) > 201605)
                            {    //After 2016/06
                                // Bands are tested from the top and the first match wins. MOSQ2
                                // takes the band's fixed amount and MOSQ1 takes the remainder, so
                                // MOSQ1 + MOSQ2 equals AMT_EE for each period. For example, 25
                                // fails >= 26 but meets >= 24, adding 16 to MOSQ2 and 9 to MOSQ1.
                                if (AMT_EE >= 26)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 17.50);
                                    MOSQ2 = MOSQ2 + 17.50;
                                }
                                else if (AMT_EE >= 24)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 16.00);
                                    MOSQ2 = MOSQ2 + 16.00;
                                }
                                else if (AMT_EE >= 22)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 14.50);
                                    MOSQ2 = MOSQ2 + 14.50;
                                }
                                else if (AMT_EE >= 19.5)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 13.50);
                                    MOSQ2 = MOSQ2 + 13.50;
                                }
                                else if (AMT_EE >= 15)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 11);
                                    MOSQ2 = MOSQ2 + 11;
                                }
                                else if (AMT_EE >= 6.5)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 5);
                                    MOSQ2 = MOSQ2 + 5;
                                }
                                else if (AMT_EE >= 4.5)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 3);
                                    MOSQ2 = MOSQ2 + 3;
                                }
                                else
                                {
                                    // This branch catches everything below 4.5. For example, 3.00
                                    // adds 1.75 to MOSQ2 and 1.25 to MOSQ1.
                                    MOSQ1 = MOSQ1 + (AMT_EE - 1.75);
                                    MOSQ2 = MOSQ2 + 1.75;
                                }
                            }
                            else
                            {
                                //Before 2016/06
                                if (AMT_EE >= 16)
                                {
                                    // The older table works the same way. For example, 13 meets >=
                                    // 12.5, adding 8 to MOSQ2 and 5 to MOSQ1.
                                    MOSQ1 = MOSQ1 + (AMT_EE - 10.75);
                                    MOSQ2 = MOSQ2 + 10.75;
                                }
                                else if (AMT_EE >= 12.5)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 8);
                                    MOSQ2 = MOSQ2 + 8;
                                }
                                else if (AMT_EE >= 5)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 3.6);
                                    MOSQ2 = MOSQ2 + 3.6;
                                }
                                else if (AMT_EE >= 3.5)
                                {
                                    MOSQ1 = MOSQ1 + (AMT_EE - 2.25);
                                    MOSQ2 = MOSQ2 + 2.25;
                                }
                                else
                                {
                                    // Below 3.5 the amount splits in half. For example, 3.00 gives
                                    // 1.5 to each part.
                                    MOSQ1 = MOSQ1 + (AMT_EE - (AMT_EE / 2));
                                    MOSQ2 = MOSQ2 + (AMT_EE / 2);
                                }
                            }
                        }
                        // One CONTR_FUND row is made per employee, covering all their periods, and
                        // only for employees with at least one MOSQ total.
                        DataRow drFundRow = dtContrFund.NewRow();
                        drFundRow["YEAR"] = item.sYear;
                        drFundRow["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                        drFundRow["CATEGORY"] = "MOSQ";
                        // Each ceiling is taken independently, so TOTAL_AMT can differ from
                        // CODE1_AMT + CODE2_AMT. For example, 9.2 and 15.3 round to 10 and 16,
                        // which sum to 26, while TOTAL_AMT is ceil(24.5) = 25.
                        drFundRow["CODE1_AMT"] = item.bIsFundRound ? Math.Ceiling(MOSQ1) : MOSQ1;  // Round up
                        drFundRow["CODE2_AMT"] = item.bIsFundRound ? Math.Ceiling(MOSQ2) : MOSQ2;    // Round up
                        drFundRow["TOTAL_AMT"] = item.bIsFundRound ? Math.Ceiling(MOSQ1 + MOSQ2) : MOSQ1 + MOSQ2;  // Round up
                        drFundRow["MODIFIED_BY"] = item.sUserID;
                        drFundRow["MODIFIED_DATE"] = DateTime.Now;
                        drFundRow["MODIFIED_TIME"] = DateTime.Now;
                        // "F" marks the row as generated, so the next run's delete removes it.
                        // Rows set to 'T' through UpdateContributeFundAdjustment are kept.
                        drFundRow["ADJUST"] = "F";
                        drFundRow["COMPANY"] = item.sCompanyCode;
                        dtContrFund.Rows.Add(drFundRow);
                    }
                }
            }

            // dtMain is disposed here, so callers must not use it after this method returns.
            dtMain.Dispose();

            if (dtContrFund != null && dtContrFund.Rows.Count > 0)
            {
                //Write entire DataTable to DB

                SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.Default, (SqlTransaction)DbConn.dbTrans);
                // The bulk copy runs on DbConn's connection and transaction, so the insert belongs
                // to the same transaction as the earlier delete when one is open. Exceptions from
                // WriteToServer are not caught here and reach the caller.
                bulkCopy.DestinationTableName = "CONTR_FUND";
                // Every column of the schema-only table is mapped by its own name, so source and
                // destination columns always line up.
                foreach (DataColumn dc in dtContrFund.Columns)
                    bulkCopy.ColumnMappings.Add(dc.ToString(), dc.ToString());
                bulkCopy.WriteToServer(dtContrFund);
            }
            dtContrFund.Dispose();
            dtMain.Dispose();
            return bResult;
        }

        /// <summary>
        /// Returns both generated and adjusted rows for the listed employees and year. The id
        /// column is included so callers can pass it to the delete and update methods below.
        /// </summary>
        public bool GetAllContributeFund(ref DbConnect DbConn, ref DataTable dtFund, bool bWithTrans, CommonClass item)
        {
            dtFund = new DataTable();
            // Joining EMPLOYEE adds the trimmed name. A CONTR_FUND row whose EMP_NO has no
            // EMPLOYEE match is left out.
            sSQL = @"SELECT C.[YEAR],C.EMP_NO ,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME,C.CATEGORY,C.CODE1_AMT,C.CODE2_AMT, 
 C.TOTAL_AMT,C.MODIFIED_BY,C.MODIFIED_DATE,C.MODIFIED_TIME,C.ADJUST,C.id 
  FROM CONTR_FUND C,EMPLOYEE 
 WHERE C.EMP_NO = EMPLOYEE.EMP_NO 
 AND C.EMP_NO IN ('" + item.sEmployeeList + "')  AND C.[YEAR]='" + item.sYear + "'" + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "");

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtFund);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        public bool DeleteContributeFundByID(ref DbConnect DbConn, bool bWithTrans, int ID)
        {
            // Removes the single row with this ID, whatever its ADJUST flag.
            sSQL = "DELETE FROM CONTR_FUND WHERE ID=" + ID.ToString();
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Setting Adjust to 'T' keeps the row from the delete in GenerateMOSQData.
        /// </summary>
        public bool UpdateContributeFundAdjustment(ref DbConnect DbConn, bool bWithTrans, int ID, decimal Amt1, decimal Amt2, char Adjust)
        {
            // Only ADJUST, CODE1_AMT and CODE2_AMT are written; TOTAL_AMT keeps its stored value.
            sSQL = "UPDATE CONTR_FUND SET ADJUST='" + Adjust.ToString() + "', CODE1_AMT=" + Amt1.ToString() + ",CODE2_AMT=" + Amt2.ToString() + " WHERE ID= " + ID.ToString();
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }



        /// <summary>
        /// Reads every adjusted row for the year, filtered by company only in the MCO version and
        /// not by the employee list.
        /// </summary>
        public bool GetAllContributeFundOverwriteTrue(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            sSQL = "SELECT * FROM CONTR_FUND WHERE ADJUST='T' AND [YEAR] = '" + item.sYear + "'" + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "");
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool GetAllVolByEmpNo(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            // Selects a single employee, sEmpNo. BETWEEN includes both ends of the period range,
            // and the periods are compared as strings.
            sSQL = "SELECT * FROM EMPVOL WHERE EMP_NO='" + item.sEmpNo + "' AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Keeps the first row for each colName value and removes later rows with the same value.
        /// For example, values A, B, A, C lose the third row. The passed table itself is changed
        /// and returned.
        /// </summary>
        public DataTable RemoveDuplicateRows(DataTable dTable, string colName)
        {
            Hashtable hTable = new Hashtable();
            ArrayList duplicateList = new ArrayList();

            // Rows are only collected during this loop, because removing rows while enumerating
            // dTable.Rows would break the enumeration.
            foreach (DataRow drow in dTable.Rows)
            {
                // Keys are compared by object equality. Because every missing value is the same
                // DBNull.Value, all rows with an empty value count as duplicates of the first such
                // row.
                if (hTable.Contains(drow[colName]))
                    duplicateList.Add(drow);
                else
                    hTable.Add(drow[colName], string.Empty);
            }

            // Removal happens in a second pass, after enumeration has finished, using the rows
            // collected above.
            foreach (DataRow dRow in duplicateList)
                dTable.Rows.Remove(dRow);

            return dTable;
        }
    }
}
