/*
 * Builds DataTables for an annual income-report adjustment and amendment workflow by composing SQL
 * text, filling tables through DbConnect and then reworking rows in memory.
 * GetAdjustmentRecordOnly reads adjustment rows and can wrap amounts in FLOOR or CEILING. It then
 * sums benefit-in-kind values for requested employees outside that set and writes a total onto
 * each adjustment row. GetAdditionalRecordAmendment and GetCompanyAddress each run one query, and
 * the latter adds its result to DbConn.dbDataSet. GenerateCheckList appends flagged employees that
 * a report lacks to a caller-held text, and RemoveDuplicateRows keeps the first row per key. All
 * methods share sSQL, bResult and sErrMsg, so each call overwrites the previous query and status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Common;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter : AbstractAdapter
    {
        /// <summary>
        /// Set from DbConn.ErrMsg after a failed fill and never cleared by these methods, so it is
        /// only meaningful right after a call that left bResult false.
        /// </summary>
        private string sErrMsg;
        private bool _bResult;
        /// <summary>
        /// Holds the query text most recently built by any method here; each call replaces it.
        /// </summary>
        private string _sSQL;
        private string _SPERIODALL;
        private string _COMPANYCODE;

        #region Properties

        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }
        public string CustomMessage
        {
            get
            {
                return _CustomMessage;
            }
            set
            {
                _CustomMessage = value;
            }
        }
        /// <summary>
        /// Result of the most recent DbConn.FillTable call made by this adapter.
        /// </summary>
        protected bool bResult
        {
            get
            {
                return _bResult;
            }
            set
            {
                _bResult = value;
            }
        }
        protected string sSQL
        {
            get
            {
                return _sSQL;
            }
            set
            {
                _sSQL = value;
            }
        }
        protected string sPeriodAll
        {
            get
            {
                return _SPERIODALL;
            }
            set
            {
                _SPERIODALL = value;
            }
        }
        protected string sCompanyCode
        {
            get
            {
                return _COMPANYCODE;
            }
            set
            {
                _COMPANYCODE = value;
            }
        }
        #endregion Properties
        /// <summary>
        /// Returns the TYPE 'C' adjustment rows for the requested employees, with TOTAL_D and, when
        /// rounding is on, ROUND_TOTAL filled per row. Query failures are recorded in sErrMsg and
        /// do not stop the method, which always returns irDT, so callers must check ErrMsg or
        /// bResult.
        /// </summary>
        public DataTable GetAdjustmentRecordOnly(DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Only this method writes the shared sCompanyCode property.
            sCompanyCode = item.sCompanyCode;
            PayrollIRAdapter objPaAda = new PayrollIRAdapter();
            DataTable irDT = new DataTable();
            string sRoundingValueWithoutOuterExcel = "";
            string sRoundingValueWithOuterExcel = "";

            // E-submission forces fund rounding on the caller's own item object, so CEILING
            // applies whatever bIsFundRound was passed in, and the flag stays set afterwards.
            if (item.IsESubmission)
            {
                item.bIsFundRound = true;
            }

            // An empty prefix leaves the expressions bare; "FLOOR" turns each into a function
            // call, e.g. FLOOR(ISNULL(<decrypted GROSSWAGE expression>,0))GROSSWAGE, and it
            // applies to gross wage, bonus, NSP, director fee and both profit columns.
            if (item.bIsRound) sRoundingValueWithoutOuterExcel = "FLOOR";

            // CEILING is applied only to the EECONTRIBUTE, LIPD, FUND1 and FUND2 expressions.
            if (item.bIsFundRound) sRoundingValueWithOuterExcel = "CEILING";

            // Each IRDX8A lookup is a scalar subquery correlated on IR8A_ADJ.EMPCODE with REC_ID
            // '1' and the same year, batch and revision filter. In SQL Server it must yield at
            // most one row or the whole query fails. ISNULL wrapping gives 0 where no match
            // exists.
            sSQL = "SELECT EMPCODE EMP_NO,(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = EMPCODE)EMP_NAME, " + sRoundingValueWithoutOuterExcel + "(ISNULL(" + Query.Decrypt("GROSSWAGE", PayrollSession.IsEncrypt) + ",0))GROSSWAGE," + sRoundingValueWithoutOuterExcel + "(ISNULL(" + Query.Decrypt("BONUS", PayrollSession.IsEncrypt) + ",0))BONUS," + sRoundingValueWithoutOuterExcel + "(ISNULL(" + Query.Decrypt("NSPAMT", PayrollSession.IsEncrypt) + ",0))NSP," + sRoundingValueWithoutOuterExcel + "(ISNULL(" + Query.Decrypt("DIRECTORFEE", PayrollSession.IsEncrypt) + ",0))DIRECTORFEE,\r\n (ISNULL(" + Query.Decrypt("COMMISSIONAMT", PayrollSession.IsEncrypt) + ",0))COMMISSIONAMT,\r\n ISNULL(" + Query.Decrypt("PENSIONAMT", PayrollSession.IsEncrypt) + ",0)PENSIONAMT,\r\n ISNULL(" + Query.Decrypt("TRANSAMT", PayrollSession.IsEncrypt) + ",0)TRANSAMT,\r\n ISNULL(" + Query.Decrypt("ENTERAMT", PayrollSession.IsEncrypt) + ",0)ENTERAMT,\r\n ISNULL(" + Query.Decrypt("OTHERAMT", PayrollSession.IsEncrypt) + ",0)OTHERAMT,\r\n ISNULL(" + Query.Decrypt("GRATUITY1", PayrollSession.IsEncrypt) + ",0)GRATUITY_AMT,\r\n ISNULL(" + Query.Decrypt("GRATUITY3", PayrollSession.IsEncrypt) + ",0)NOTICEPAY_AMT,\r\n ISNULL(" + Query.Decrypt("GRATUITY2", PayrollSession.IsEncrypt) + ",0)COMPENSATION_AMT,\r\n ISNULL(" + Query.Decrypt("GRATUITY4", PayrollSession.IsEncrypt) + ",0)EX_GRATIA_AMT,\r\n ISNULL(" + Query.Decrypt("GRATUITY5", PayrollSession.IsEncrypt) + ",0)OTHERS_AMT,\r\n " + sRoundingValueWithOuterExcel + "(ISNULL((" + Query.Decrypt("CPFEE", PayrollSession.IsEncrypt) + "),0))EECONTRIBUTE,\r\n (ISNULL((" + Query.Decrypt("VARIANCE", PayrollSession.IsEncrypt) + "),0))EREXCESSVOL,\r\n " + sRoundingValueWithOuterExcel + "(ISNULL((" + Query.Decrypt("LIPD", PayrollSession.IsEncrypt) + "),0))LIPD,\r\n (ISNULL(" + Query.Decrypt("PROFIT", PayrollSession.IsEncrypt) + ",0))PROFIT,\r\n ISNULL(" + Query.Decrypt("VALUEINKIND", PayrollSession.IsEncrypt) + ",0)AG,\r\n " + sRoundingValueWithoutOuterExcel + "(ISNULL((" + Query.Decrypt("PROFIT_BEFORE_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_BEFORE_2003,\r\n " + sRoundingValueWithoutOuterExcel + "(ISNULL((" + Query.Decrypt("PROFIT_AFTER_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_AFTER_2003,\r\n (SELECT S45 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")S45,\r\n ISNULL((SELECT " + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + " DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "),0)DIRECTOR_FEE,\r\n (SELECT DIRECTOR_APPROVAL FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")DIRECTOR_APPROVAL,\r\n (SELECT OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")OVERSEA_FROM,\r\n (SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")FUND_DESC,\r\n ISNULL((SELECT ACCRUED_2 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "),0)ACCRUED_2,\r\n ISNULL((SELECT ACCRUED_1 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "),0)ACCRUED_1,\r\n (SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + ")DETAIL_SHARE,\r\n ISNULL((SELECT FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "),0)FUND_PAID_EMPLOYER,\r\n ISNULL((SELECT " + Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + "  FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "),0)EXEMPT_INCOME,\r\n ISNULL((SELECT AV_RENT_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "),0)AV_RENT_EMPLOYER,\r\n ISNULL((SELECT AV_RENT_EMPLOYEE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE  AND REC_ID = '1' AND IRDX8A.BATCH_IND ='" + item.sBatchIndicator + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + "),0)AV_RENT_EMPLOYEE,\r\n " + sRoundingValueWithOuterExcel + "(ISNULL(" + Query.Decrypt("MOSQ", PayrollSession.IsEncrypt) + ",0))FUND2,\r\n " + sRoundingValueWithOuterExcel + "(ISNULL((" + Query.Decrypt("FUNDAMT", PayrollSession.IsEncrypt) + "),0))FUND1,";

            // Only the name of this blank placeholder column differs between the e-submission and
            // normal paths.
            if (item.IsESubmission)
            {
                sSQL += "\r\n ''INCOME_TAX_TAX,";
            }
            else
            {
                sSQL += "\r\n ''INCOME_TAX,";
            }

            // The employee list is placed inside IN ('...') through SqlTextList, and the rows are
            // limited to adjustment type 'C' for the item's year, batch, revision and company.
            sSQL += "\r\n ''OVERSEA_FROM,\r\n ''LUMPSUM_DESC1,\r\n ''LUMPSUM_DESC2,\r\n ''FUND_DESC,\r\n ''DETAIL_SHARE,\r\n ''TAX_REMARK,\r\n ''RETRENCH_APPROVED,\r\n ''ID_NOS,\r\n ''EXEMPT_IND\r\n FROM IR8A_ADJ WHERE EMPCODE IN ('" + SqlTextList(item.sEmployeeList) + "') AND IRYEAR='" + SqlText(item.sYear) + "' AND BATCH_IND='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND [TYPE]='C'\r\n AND COMPANYCODE = '" + SqlText(item.sCompanyCode) + "'";
            // A failed fill only records the message; the row-count check below decides whether
            // any further work happens.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref irDT);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }

            // Calculated columns are added after the fill so they follow the queried ones. The two
            // INC_BORNE columns are added but left null by this method.
            DataColumn dTotal_D = new DataColumn("TOTAL_D", typeof(System.Double));
            DataColumn dRound_Total = new DataColumn("ROUND_TOTAL", typeof(System.Double));
            DataColumn dInc_Borne_Er = new DataColumn("INC_BORNE_ER", typeof(System.Double));
            DataColumn dInc_Borne_Ee = new DataColumn("INC_BORNE_EE", typeof(System.Double));
            DataColumn dInc_INCOME_TAX = new DataColumn("INCOME_TAX", typeof(System.String));

            irDT.Columns.Add(dTotal_D);
            irDT.Columns.Add(dRound_Total);
            irDT.Columns.Add(dInc_Borne_Er);
            irDT.Columns.Add(dInc_Borne_Ee);

            // Everything below runs only when at least one adjustment row came back.
            if (irDT != null && irDT.Rows.Count > 0)
            {
                string sEmpCodeLst = string.Empty;

                // Builds a quoted list. For rows E1 and E2 the loop gives "E1','E2','", and the
                // Substring drops the last three characters to leave "E1','E2", which becomes
                // ('E1','E2') inside the NOT IN below.
                for (int i = 0; i < irDT.Rows.Count; i++)
                {
                    sEmpCodeLst += irDT.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                }

                if (sEmpCodeLst != string.Empty) sEmpCodeLst = sEmpCodeLst.Substring(0, sEmpCodeLst.Length - 3);

                // Selects requested employees who have no adjustment row, with their IRDX8A
                // benefit amounts summed per employee. The LEFT JOIN keeps employees without
                // IRDX8A data, and ISNULL turns their missing sums into 0. AG is a literal 0 here.
                sSQL = "SELECT EMPLOYEE.EMP_NO,\r\n ISNULL(RESIDENCE_VALUE,0)RESIDENCE_VALUE,\r\n ISNULL(HOTEL_ACCOMMODATION,0)HOTEL_ACCOMMODATION, \r\n ISNULL(HOTEL_AMT,0)HOTEL_AMT, \r\n ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, \r\n ISNULL(ACCRUED_2,0)ACCRUED_2, \r\n ISNULL(DIRECTOR_FEE,0)DIRECTOR_FEE, \r\n ISNULL(OTHER_CPFER,0)OTHER_CPFER, \r\n ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, \r\n ISNULL(COST_OF_HOME,0)COST_OF_HOME, \r\n ISNULL(INTEREST_PAYMENT,0)INTEREST_PAYMENT, \r\n ISNULL(LIFE_INSURANCE,0)LIFE_INSURANCE, \r\n ISNULL(FREE_HOLIDAY,0)FREE_HOLIDAY, \r\n ISNULL(EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE, \r\n ISNULL(NON_MONETORY_AWARD,0)NON_MONETORY_AWARD, \r\n ISNULL(CLUD_FEE,0)CLUD_FEE, \r\n ISNULL(ASSET_GAIN,0)ASSET_GAIN, \r\n ISNULL(VEHICLE_COST,0)VEHICLE_COST, \r\n ISNULL(CAR_BENEFIT1,0)CAR_BENEFIT1, \r\n ISNULL(OTHER_BENEFIT1,0)OTHER_BENEFIT1, \r\n ISNULL(PUBLICUTILITIES,0)PUBLICUTILITIES, \r\n ISNULL(TEL,0)TEL, \r\n ISNULL(PAGER,0)PAGER, \r\n ISNULL(SUITCASE,0)SUITCASE, \r\n ISNULL(GOLFBAG,0)GOLFBAG, \r\n ISNULL(CAMERA,0)CAMERA, \r\n ISNULL(SERVANT,0)SERVANT, \r\n ISNULL(DRIVER,0)DRIVER, \r\n ISNULL(UPKEEP,0)UPKEEP, ISNULL(0,0)AG\r\n FROM EMPLOYEE  \r\n LEFT JOIN (SELECT SUM(RESIDENCE_VALUE)RESIDENCE_VALUE,\r\n SUM(HOTEL_ACCOMMODATION)HOTEL_ACCOMMODATION,\r\n SUM(HOTEL_AMT)HOTEL_AMT,\r\n SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER,\r\n SUM(ACCRUED_2)ACCRUED_2,\r\n SUM(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ")DIRECTOR_FEE,\r\n SUM(OTHER_CPFER)OTHER_CPFER,\r\n SUM(OTHER_CPFEE)OTHER_CPFEE,\r\n SUM(COST_OF_HOME)COST_OF_HOME,\r\n SUM(INTEREST_PAYMENT)INTEREST_PAYMENT,\r\n SUM(LIFE_INSURANCE)LIFE_INSURANCE,\r\n SUM(FREE_HOLIDAY)FREE_HOLIDAY,\r\n SUM(EDUCATIOANL_EXPENSE)EDUCATIOANL_EXPENSE,\r\n SUM(NON_MONETORY_AWARD)NON_MONETORY_AWARD,\r\n SUM(CLUD_FEE)CLUD_FEE,\r\n SUM(ASSET_GAIN)ASSET_GAIN,\r\n SUM(VEHICLE_COST)VEHICLE_COST,\r\n SUM(CAR_BENEFIT1)CAR_BENEFIT1,\r\n SUM(OTHER_BENEFIT1)OTHER_BENEFIT1,\r\n SUM(PUBLICUTILITIES)PUBLICUTILITIES,\r\n SUM(TEL)TEL,\r\n SUM(PAGER)PAGER,\r\n SUM(SUITCASE)SUITCASE,\r\n SUM(GOLFBAG)GOLFBAG,\r\n SUM(CAMERA)CAMERA,\r\n SUM(SERVANT)SERVANT,\r\n SUM(DRIVER)DRIVER,\r\n SUM(UPKEEP)UPKEEP,\r\n EMPCODE EMP_NO FROM IRDX8A WHERE [YEAR]= '" + SqlText(item.sYear) + "'  AND BATCH_IND ='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + " AND COMPANYCODE='" + SqlText(item.sCompanyCode) + "'  GROUP BY EMPCODE)I \r\n ON EMPLOYEE.EMP_NO = I.EMP_NO \r\n WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "') AND EMPLOYEE.EMP_NO NOT IN ('" + SqlTextList(sEmpCodeLst) + "')";

                DataTable dtValueInKind = new DataTable();
                bResult = DbConn.FillTable(sSQL, true, ref dtValueInKind);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }


                // One row per employee found above, holding that employee's benefit total in AG.
                DataTable AmndValueinKind = new DataTable("dt_ValueInKind");
                DataColumn dtAGCol = new DataColumn("EMP_NO", typeof(System.String));
                DataColumn dtCol = new DataColumn("AG", typeof(System.Double));

                AmndValueinKind.Columns.Add(dtAGCol);
                AmndValueinKind.Columns.Add(dtCol);

                double dTotal = 0;

                if (dtValueInKind != null && dtValueInKind.Rows.Count > 0)
                {
                    for (int l_iValueInKind = 0; l_iValueInKind < dtValueInKind.Rows.Count; l_iValueInKind++)
                    {
                        // Reset per employee so a row without a match gets 0 rather than the
                        // previous employee's total.
                        dTotal = 0;

                        // EMP_NO is unique in dtValueInKind because of the GROUP BY, so the first
                        // match is that employee's only row.
                        DataRow[] l_drNew = dtValueInKind.Select("EMP_NO='" + dtValueInKind.Rows[l_iValueInKind]["EMP_NO"].ToString().Trim() + "'");
                        if (l_drNew.Length > 0)
                        {
                            // Adds residence value, hotel accommodation net of HOTEL_AMT, and the
                            // listed benefit items. For example, RESIDENCE_VALUE 1000,
                            // HOTEL_ACCOMMODATION 500 and HOTEL_AMT 200, with all else 0, gives
                            // 1300. FUND_PAID_EMPLOYER, ACCRUED_2, DIRECTOR_FEE and the OTHER_CPF
                            // columns are selected but not added.
                            dTotal = Convert.ToDouble(l_drNew[0]["RESIDENCE_VALUE"]) + (Convert.ToDouble(l_drNew[0]["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(l_drNew[0]["HOTEL_AMT"]))
                                + Convert.ToDouble(l_drNew[0]["COST_OF_HOME"]) + Convert.ToDouble(l_drNew[0]["INTEREST_PAYMENT"])
                                + Convert.ToDouble(l_drNew[0]["LIFE_INSURANCE"]) + Convert.ToDouble(l_drNew[0]["FREE_HOLIDAY"])
                                + Convert.ToDouble(l_drNew[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(l_drNew[0]["NON_MONETORY_AWARD"])
                                + Convert.ToDouble(l_drNew[0]["CLUD_FEE"]) + Convert.ToDouble(l_drNew[0]["ASSET_GAIN"]) + Convert.ToDouble(l_drNew[0]["VEHICLE_COST"])
                                + Convert.ToDouble(l_drNew[0]["CAR_BENEFIT1"]) + Convert.ToDouble(l_drNew[0]["OTHER_BENEFIT1"]) + Convert.ToDouble(l_drNew[0]["PUBLICUTILITIES"])
                                + Convert.ToDouble(l_drNew[0]["TEL"]) + Convert.ToDouble(l_drNew[0]["PAGER"]) + Convert.ToDouble(l_drNew[0]["SUITCASE"])
                                + Convert.ToDouble(l_drNew[0]["GOLFBAG"]) + Convert.ToDouble(l_drNew[0]["CAMERA"]) + Convert.ToDouble(l_drNew[0]["SERVANT"])
                                + Convert.ToDouble(l_drNew[0]["DRIVER"]) + Convert.ToDouble(l_drNew[0]["UPKEEP"]);
                        }

                        DataRow drNew = AmndValueinKind.NewRow();
                        drNew["AG"] = dTotal;
                        drNew["EMP_NO"] = dtValueInKind.Rows[l_iValueInKind]["EMP_NO"].ToString();
                        AmndValueinKind.Rows.Add(drNew);
                    }

                }

                if (irDT != null && irDT.Rows.Count > 0)
                {
                    // Computes the total for each adjustment row in place.
                    for (int l_iChk = 0; l_iChk < irDT.Rows.Count; l_iChk++)
                    {
                        DataRow drAmendChk = irDT.Rows[l_iChk];

                        // Each gratuity-type component is passed through RoundNumber with 3 places
                        // before summing; COMPENSATION_AMT is not part of this sum.
                        decimal dGrtvty = CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["GRATUITY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["NOTICEPAY_AMT"]), 3) +
                        CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["EX_GRATIA_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["OTHERS_AMT"]), 3);

                        // Adds the other income items, the gratuity sum, accrued and employer-paid
                        // fund amounts, excess contribution, profit after 2003 and AG, each with
                        // 3-place rounding. An empty PROFIT_AFTER_2003 string is read as "0" so
                        // Convert.ToDecimal does not fail on blank text.
                        decimal dTotChk = CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["COMMISSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["PENSIONAMT"]), 3) +
                            CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["TRANSAMT"]), 3) +
                            CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["ENTERAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["OTHERAMT"]), 3) + dGrtvty
                        + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["ACCRUED_2"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["FUND_PAID_EMPLOYER"]), 3)
                        + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["EREXCESSVOL"]), 3)
                        + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["PROFIT_AFTER_2003"].ToString() != string.Empty ? drAmendChk["PROFIT_AFTER_2003"].ToString().Trim() : "0"), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drAmendChk["AG"]), 3);

                        // Without bIsRound, ROUND_TOTAL stays null and TOTAL_D holds the unrounded
                        // sum.
                        if (item.bIsRound)
                        {
                            // ROUND_TOTAL records the rounding adjustment. If RoundNumber gives
                            // 1234 for 1234.4, ROUND_TOTAL is -0.4 and TOTAL_D becomes 1234.
                            decimal checkNewTOTAL = CommonAdapter.RoundNumber(dTotChk, 0);
                            drAmendChk["ROUND_TOTAL"] = (Double)(checkNewTOTAL - dTotChk);
                            dTotChk = checkNewTOTAL;
                        }

                        drAmendChk["TOTAL_D"] = (Double)dTotChk;
                    }
                }
            }

            return irDT;
        }

        /// <summary>
        /// Lists each requested employee with IRDX8A fields for the given batch and revision, which
        /// take the place of the item's own batch values. The GROUP BY over every selected column
        /// merges only identical rows, so an employee can still appear several times. Employees
        /// without IRDX8A data get nulls from the LEFT JOIN.
        /// </summary>
        public DataTable GetAdditionalRecordAmendment(DbConnect DbConn, CommonClass item, string BatchInd, int Revision)
        {
            DataTable dtValueinKind = new DataTable();

            string ssql = "SELECT EMPLOYEE.EMP_NO,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,EXEMPT_INCOME,INC_BORNE_EE,INC_BORNE_ER,INCOME_TAX,BATCH_IND\r\n FROM EMPLOYEE   \r\n LEFT JOIN (SELECT EMPCODE EMP_NO,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,INC_BORNE_EE,INC_BORNE_ER,INCOME_TAX,BATCH_IND," + Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + " EXEMPT_INCOME\r\n FROM IRDX8A WHERE [YEAR]= '" + SqlText(item.sYear) + "'  AND BATCH_IND ='" + SqlText(BatchInd) + "'" + HaveRevisionQuery(BatchInd, Revision) + " AND COMPANYCODE='" + SqlText(item.sCompanyCode) + "'\r\n GROUP BY EMPCODE,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,EXEMPT_INCOME,INC_BORNE_EE,INC_BORNE_ER,INCOME_TAX,BATCH_IND)I  \r\n ON EMPLOYEE.EMP_NO = I.EMP_NO  \r\n WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.sEmployeeList) + "')";

            dtValueinKind = new DataTable();
            // On failure the message is kept and the table is still returned.
            bResult = DbConn.FillTable(ssql, true, ref dtValueinKind);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }

            return dtValueinKind;
        }

   

    /// <summary>
    /// Puts in CheckList the employees from the IRAS check listing that are flagged for the
    /// requested appendix but absent from rpt. A listing failure throws with dbconn.ErrMsg. The
    /// return value is always an empty string; the result travels only through the ref CheckList.
    /// </summary>
    public string GenerateCheckList(CommonClass item, DataTable rpt, string reportType, ref string CheckList, DbConnect dbconn)
    {
       
        DataTable mDT = new DataTable();

        CommonAdapter caComm = new CommonAdapter();

        bool bFill = caComm.GetCheckIrasListing(ref dbconn, true, item, ref mDT, true);

        if (!bFill)
        {
            throw new Exception(dbconn.ErrMsg);
        }
        // Matching rows are gathered first and removed afterwards, because removing rows while
        // enumerating mDT.Rows would throw an InvalidOperationException.
        List<DataRow> dr1 = new List<DataRow>();

         // When rpt is null or empty nothing is removed, so every flagged employee in the listing
         // is reported.
         if (rpt != null && rpt.Rows.Count > 0 && mDT != null && mDT.Rows.Count > 0)
         {
             foreach (DataRow rowReportEntry in mDT.Rows)
             {
                 DataRow[] R = rpt.Select("EMP_NO ='" + rowReportEntry["EMP_NO"].ToString().Trim() + "'");
                 if (R.Length > 0)
                 {
                     dr1.Add(rowReportEntry);
                 }
             }

             if (dr1.Count > 0)
             {
                 foreach (DataRow row in dr1)
                 {
                     mDT.Rows.Remove(row);
                 }
             }

             // Commits the table's pending changes so the remaining rows read as unchanged.
             mDT.AcceptChanges();
         }

        

        if (mDT != null && mDT.Rows.Count > 0)
        {
            bool isDirty = false;
            StringBuilder sbEmpList = new StringBuilder();

            foreach (DataRow drNew in mDT.Rows)
            {

                // reportType selects the flag. "A8A" checks INCLUDE8A and "A8B" checks INCLUDE8B,
                // and any other value appends nothing. Each line reads like "Appendix 8A -    E001
                // NAME" and ends with CRLF.
                if (drNew["INCLUDE8A"].ToString() == "1" && reportType == "A8A")
                {
                    isDirty = true;
                    sbEmpList.Append("Appendix 8A -    " + drNew["EMP_NO"].ToString().Trim() + "                  " + drNew["EMP_NAME"].ToString().Trim());
                    sbEmpList.Append("\r\n");
                }

                if (drNew["INCLUDE8B"].ToString() == "1" && reportType == "A8B")
                {
                    isDirty = true;
                    sbEmpList.Append("Appendix 8B -    " + drNew["EMP_NO"].ToString().Trim() + "                  " + drNew["EMP_NAME"].ToString().Trim());
                    sbEmpList.Append("\r\n");
                }
            }

            // CheckList is left untouched when no employee qualifies.
            if (isDirty)
            {
                // Appended text starts directly after the existing content, so a previous call's
                // trailing CRLF keeps entries on separate lines.
                if (CheckList != string.Empty)
                    CheckList = CheckList + sbEmpList.ToString();
                else
                    CheckList = sbEmpList.ToString();
            }
        }

        return "";
    }

        /// <summary>
        /// Loads the company's authorised person, address, name, phone and registration details for
        /// a year into a "TempCompAddress" table inside DbConn.dbDataSet. It returns false and sets
        /// ErrMsg on query failure.
        /// </summary>
        public bool GetCompanyAddress(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode, string sCountry, string Year, string RCB)
        {
            DataTable tmpDT = new DataTable("TempCompAddress");
            // Single quotes are doubled so each value stays inside its quoted SQL literal; a null
            // value concatenates as empty text.
            string sYearSql = Year == null ? null : Year.Replace("'", "''");
            string sRcbSql = RCB == null ? null : RCB.Replace("'", "''");
            string sCompanyCodeSql = sCompanyCode == null ? null : sCompanyCode.Replace("'", "''");

            // Convert.ToInt32 throws on non-numeric text and gives 0 for null. For example, Year
            // "2018" with a non-empty RCB matches by registration number, while Year "2016" uses
            // the company-code query whatever RCB holds.
            if (RCB != string.Empty && Convert.ToInt32(Year) >= 2017)
            {
                // Matches the registration number and adds a company-code filter unless
                // sCompanyCode is "ALL". Only this branch returns EMAIL_ADDR. TOP 1 without ORDER
                // BY leaves the chosen row unspecified when several match.
                sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,I.DESIGNATION,RTRIM(A.Address1)Address1,RTRIM(A.Address2)Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal," +
               "RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL,I.ERIS_DATE,C.REGISTRATIONNUMBER,I.EMAIL_ADDR FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]='" + sYearSql + "' AND C.RegistrationNumber='" + sRcbSql + "' AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND I.CO_REG = C.RegistrationNumber " + (sCompanyCode != "ALL" ? " AND C.COMPANYCODE='" + sCompanyCodeSql + "'" : "");
            }
            else
            {
                // Matches IR8APARA rows linked by company code, by registration number, or with
                // both blank, and returns no EMAIL_ADDR column.
                sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,I.DESIGNATION,RTRIM(A.Address1)Address1,RTRIM(A.Address2)Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal," +
                   "RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL,I.ERIS_DATE,C.REGISTRATIONNUMBER FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]='" + sYearSql + "' AND C.COMPANYCODE='" + sCompanyCodeSql + "' AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND (I.COMPANY_CODE = C.CompanyCode OR I.CO_REG = C.RegistrationNumber OR (ISNULL(I.COMPANY_CODE, '') = '' AND ISNULL(I.CO_REG, '') = ''))";
            }

            // On failure the table is not added to the DataSet.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref tmpDT);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // TOP 1 returns at most one row, so this key cannot collide.
            tmpDT.PrimaryKey = new DataColumn[] { tmpDT.Columns["CompanyName"] };
            // DataSet.Tables.Add throws DuplicateNameException if a "TempCompAddress" table is
            // already present, so it must be removed before a repeat call on the same DbConn.
            DbConn.dbDataSet.Tables.Add(tmpDT);

            return bResult;
        }
        /// <summary>
        /// Keeps the first row for each value of colName and removes later ones from dTable in
        /// place, returning the same instance. Values compare with object equality, so for keys A,
        /// B, A the third row goes, while "A" and "A " both stay. DBNull values count as one key.
        /// </summary>
        public DataTable RemoveDuplicateRows(DataTable dTable, string colName)
        {
            Hashtable hTable = new Hashtable();
            ArrayList duplicateList = new ArrayList();

            // Duplicates are collected first and removed afterwards, because removing rows during
            // the foreach would break the enumeration.
            foreach (DataRow drow in dTable.Rows)
            {
                if (hTable.Contains(drow[colName]))
                    duplicateList.Add(drow);
                else
                    hTable.Add(drow[colName], string.Empty);
            }

            foreach (DataRow dRow in duplicateList)
                dTable.Rows.Remove(dRow);

            return dTable;
        }
    }
}
