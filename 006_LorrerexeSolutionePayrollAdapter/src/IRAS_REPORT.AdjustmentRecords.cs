/*
 * Loads year-end tax adjustment rows and appendix benefit rows for a list of employees, and adds
 * computed total columns to each result. Both public methods put the item's year, batch, company
 * and employee values into SQL text after doubling their single quotes. They run the SQL through
 * DbConn.FillTable and write any failure message to the class field sErrMsg instead of throwing.
 * GetAdjustmentRecordOnly also writes the class fields sCompanyCode, sSQL and bResult. Both
 * methods return whatever table they have, even after a failed fill, so callers must check
 * sErrMsg.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// This function loads Adjustment Records only.
        /// </summary>
        /// <param name="DbConn">Current Database Connection</param>
        /// <param name="bWithTrans">Indicate whether function is used in Transaction</param>
        public DataTable GetAdjustmentRecordOnly(DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // This overwrites the class-level sCompanyCode on every call, so other members that
            // read it afterwards see this item's company.
            sCompanyCode = item.sCompanyCode;
            PayrollIRAdapter objPr = new PayrollIRAdapter();
            DataTable dtAdjustment = new DataTable();

            // Floor and Ceung hold either an empty string or a SQL function name placed in front
            // of a bracketed expression. With bIsRound, "FLOOR(ISNULL(x,0))GROSSWAGE" is produced;
            // without it, "(ISNULL(x,0))GROSSWAGE" is produced, which is still valid SQL.
            string Floor = "";//Parameter4
            string Ceung = "";//Parameter5

            string yearValue = QuoteSqlLiteral(item.sYear);
            string batchValue = QuoteSqlLiteral(item.sBatchIndicator);
            string companyValue = QuoteSqlLiteral(item.sCompanyCode);
            // The employee list is expected in the form A1','A2 without outer quotes, because the
            // SQL text supplies the opening and closing quote around the IN list.
            string employeeListValue = QuoteSqlLiteralList(item.sEmployeeList);

            // E-submission forces fund rounding on, so CEILING is applied to the fund and
            // contribution columns whatever the caller set.
            if (item.IsESubmission)
            {
                item.bIsFundRound = true;
            }
            // FLOOR applies only to GROSSWAGE, BONUS, NSP, DIRECTORFEE and the two
            // PROFIT_BEFORE/AFTER_2003 columns; the other amounts keep their decimals.
            if (item.bIsRound)
            {
                Floor = "FLOOR";
            }
            // CEILING applies to EECONTRIBUTE, LIPD, FUND2 and FUND1.
            if (item.bIsFundRound)
            {
                Ceung = "CEILING";
            }


            // Each amount goes through Query.Decrypt, which depends on PayrollSession.IsEncrypt,
            // and ISNULL turns a missing value into 0. Columns from IRDX8A come from scalar
            // subqueries keyed on year, employee and batch, excluding REC_ID 'P'. If more than one
            // such IRDX8A row matches, SQL Server rejects the subquery. The string ends with a
            // comma, so the lines that follow must append further columns.
            sSQL = "SELECT EMPCODE EMP_NO,(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = EMPCODE)EMP_NAME, "
                 + Floor + "(ISNULL(" + Query.Decrypt("GROSSWAGE", PayrollSession.IsEncrypt) + ",0))GROSSWAGE," + Floor + "(ISNULL(" + Query.Decrypt("BONUS", PayrollSession.IsEncrypt) + ",0))BONUS," + Floor + "(ISNULL(" + Query.Decrypt("NSPAMT", PayrollSession.IsEncrypt) + ",0))NSP," + Floor + "(ISNULL(" + Query.Decrypt("DIRECTORFEE", PayrollSession.IsEncrypt) + ",0))DIRECTORFEE,\r\n"
                 + " (ISNULL(" + Query.Decrypt("COMMISSIONAMT", PayrollSession.IsEncrypt) + ",0))COMMISSIONAMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("PENSIONAMT", PayrollSession.IsEncrypt) + ",0)PENSIONAMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("TRANSAMT", PayrollSession.IsEncrypt) + ",0)TRANSAMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("ENTERAMT", PayrollSession.IsEncrypt) + ",0)ENTERAMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("OTHERAMT", PayrollSession.IsEncrypt) + ",0)OTHERAMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("GRATUITY1", PayrollSession.IsEncrypt) + ",0)GRATUITY_AMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("GRATUITY3", PayrollSession.IsEncrypt) + ",0)NOTICEPAY_AMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("GRATUITY2", PayrollSession.IsEncrypt) + ",0)COMPENSATION_AMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("GRATUITY4", PayrollSession.IsEncrypt) + ",0)EX_GRATIA_AMT,\r\n"
                 + " ISNULL(" + Query.Decrypt("GRATUITY5", PayrollSession.IsEncrypt) + ",0)OTHERS_AMT,\r\n"
                 + " " + Ceung + "(ISNULL((" + Query.Decrypt("CPFEE", PayrollSession.IsEncrypt) + "),0))EECONTRIBUTE,\r\n"
                 + " (ISNULL((" + Query.Decrypt("VARIANCE", PayrollSession.IsEncrypt) + "),0))EREXCESSVOL,\r\n"
                 + " " + Ceung + "(ISNULL((" + Query.Decrypt("LIPD", PayrollSession.IsEncrypt) + "),0))LIPD,\r\n"
                 + " (ISNULL(" + Query.Decrypt("PROFIT", PayrollSession.IsEncrypt) + ",0))PROFIT,\r\n"
                 +" ISNULL(" + Query.Decrypt("VALUEINKIND", PayrollSession.IsEncrypt) + ",0)AG,\r\n"
                 + " " + Floor + "(ISNULL((" + Query.Decrypt("PROFIT_BEFORE_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_BEFORE_2003,\r\n"
                 + " " + Floor + "(ISNULL((" + Query.Decrypt("PROFIT_AFTER_2003", PayrollSession.IsEncrypt) + "),0))PROFIT_AFTER_2003,\r\n"
                 + " (SELECT S45 FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 "  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "')S45,\r\n" +

                 "ISNULL((SELECT " + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + " DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 "  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "'),0)DIRECTOR_FEE,\r\n" +

                 "(SELECT DIRECTOR_APPROVAL FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 " AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "')DIRECTOR_APPROVAL,\r\n" +

                 "(SELECT OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 " AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "')OVERSEA_FROM,\r\n" +

                 "(SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 " AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "')FUND_DESC,\r\n" +

                 "ISNULL((SELECT ACCRUED_2 FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 " AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "'),0)ACCRUED_2,\r\n" +

                 "ISNULL((SELECT ACCRUED_1 FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 " AND REC_ID != 'P'  AND IRDX8A.BATCH_IND ='" + batchValue + "'),0)ACCRUED_1,\r\n" +

                 "(SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 "  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "')DETAIL_SHARE,\r\n" +

                 "ISNULL((SELECT FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 "  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "'),0)FUND_PAID_EMPLOYER,\r\n" +

                 "ISNULL((SELECT " + Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + "  FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                 "  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "'),0)EXEMPT_INCOME,\r\n" +

                 "ISNULL((SELECT AV_RENT_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE  " +
                 "  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "'),0)AV_RENT_EMPLOYER,\r\n" +


                 "ISNULL((SELECT AV_RENT_EMPLOYEE FROM IRDX8A WHERE [YEAR]='" + yearValue + "' AND EMPCODE = IR8A_ADJ.EMPCODE  " +
                 "  AND REC_ID != 'P' AND IRDX8A.BATCH_IND ='" + batchValue + "'),0)AV_RENT_EMPLOYEE,\r\n" +

                 " " + Ceung + "(ISNULL(" + Query.Decrypt("MOSQ", PayrollSession.IsEncrypt) + ",0))FUND2,\r\n" +
                 " " + Ceung + "(ISNULL((" + Query.Decrypt("FUNDAMT", PayrollSession.IsEncrypt) + "),0))FUND1,";

            // Only the name of this empty placeholder column depends on e-submission:
            // INCOME_TAX_TAX in that mode, INCOME_TAX otherwise.
            if (item.IsESubmission)
            {
                sSQL += "\r\n ''INCOME_TAX_TAX,";
            }
            else
            {
                sSQL += "\r\n ''INCOME_TAX,";
            }

            // These empty-string columns give the result fixed fields for later consumers. Only
            // IR8A_ADJ rows of TYPE 'C' for the requested employees, year and batch are returned.
            sSQL += "\r\n ''OVERSEA_FROM,\r\n ''LUMPSUM_DESC1,\r\n ''LUMPSUM_DESC2,\r\n ''FUND_DESC,\r\n ''DETAIL_SHARE,"
                + "\r\n ''TAX_REMARK,\r\n ''RETRENCH_APPROVED,\r\n ''ID_NOS,\r\n ''EXEMPT_IND\r\n FROM IR8A_ADJ WHERE EMPCODE IN ('" + employeeListValue + "') AND IRYEAR='" + yearValue + "' AND BATCH_IND='" + batchValue + "' AND [TYPE]='C'";

            // The company filter is added only when IsMcoVersion is "1"; otherwise matching rows
            // from every company are returned.
            if (PayrollSession.IsMcoVersion == "1")
                sSQL += " AND COMPANYCODE = '" + companyValue + "'";
            // A failed fill only records DbConn.ErrMsg, and the method goes on to add columns and
            // process whatever rows dtAdjustment holds.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtAdjustment);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            
            //Data Column for Tax Related Only.

            DataColumn TOTAL_D = new DataColumn("TOTAL_D", typeof(System.Double));
            DataColumn ROUND_TOTAL = new DataColumn("ROUND_TOTAL", typeof(System.Double));
            DataColumn INC_BORNE_ER = new DataColumn("INC_BORNE_ER", typeof(System.Double));
            DataColumn INC_BORNE_EE = new DataColumn("INC_BORNE_EE", typeof(System.Double));
            DataColumn Granuity = new DataColumn("INCOME_TAX", typeof(System.String));

            // TOTAL_D and ROUND_TOTAL are filled in the loop below. INC_BORNE_ER and INC_BORNE_EE
            // are added but left as DBNull by this method.
            dtAdjustment.Columns.Add(TOTAL_D);
            dtAdjustment.Columns.Add(ROUND_TOTAL);
            dtAdjustment.Columns.Add(INC_BORNE_ER);
            dtAdjustment.Columns.Add(INC_BORNE_EE);
            


            // The second query and the totals run only when at least one adjustment row was
            // loaded.
            if (dtAdjustment != null && dtAdjustment.Rows.Count > 0)
            {
                string EmpList = string.Empty;
                // Builds a quoted list of employees that already have adjustment rows, so the next
                // query can exclude them. For rows E1 and E2 the loop gives E1','E2',' and the
                // Substring cut of three characters leaves E1','E2.
                for (int i = 0; i < dtAdjustment.Rows.Count; i++)
                {
                    EmpList += QuoteSqlLiteral(dtAdjustment.Rows[i]["EMP_NO"].ToString().Trim()) + "','";
                }
                if (EmpList != string.Empty)
                    EmpList = EmpList.Substring(0, EmpList.Length - 3);

                // For requested employees with no adjustment row, this sums their IRDX8A benefit
                // columns for the year, batch and company. The LEFT JOIN plus ISNULL turns an
                // employee without IRDX8A rows into all zeros. Unlike the first query, the company
                // filter here does not depend on IsMcoVersion.
                sSQL = "SELECT EMPLOYEE.EMP_NO,\r\n" +
                "ISNULL(RESIDENCE_VALUE,0)RESIDENCE_VALUE,\r\n" +
                "ISNULL(HOTEL_ACCOMMODATION,0)HOTEL_ACCOMMODATION, \r\n" +
                "ISNULL(HOTEL_AMT,0)HOTEL_AMT, \r\n" +
                "ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, \r\n" +
                "ISNULL(ACCRUED_2,0)ACCRUED_2, \r\n" +
                "ISNULL(DIRECTOR_FEE,0)DIRECTOR_FEE, \r\n" +
                "ISNULL(OTHER_CPFER,0)OTHER_CPFER, \r\n" +
                "ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, \r\n" +
                "ISNULL(COST_OF_HOME,0)COST_OF_HOME, \r\n" +
                "ISNULL(INTEREST_PAYMENT,0)INTEREST_PAYMENT, \r\n" +
                "ISNULL(LIFE_INSURANCE,0)LIFE_INSURANCE, \r\n" +
                "ISNULL(FREE_HOLIDAY,0)FREE_HOLIDAY, \r\n" +
                "ISNULL(EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE, \r\n" +
                "ISNULL(NON_MONETORY_AWARD,0)NON_MONETORY_AWARD, \r\n" +
                "ISNULL(CLUD_FEE,0)CLUD_FEE, \r\n" +
                "ISNULL(ASSET_GAIN,0)ASSET_GAIN, \r\n" +
                "ISNULL(VEHICLE_COST,0)VEHICLE_COST, \r\n" +
                "ISNULL(CAR_BENEFIT1,0)CAR_BENEFIT1, \r\n" +
                "ISNULL(OTHER_BENEFIT1,0)OTHER_BENEFIT1, \r\n" +
                "ISNULL(PUBLICUTILITIES,0)PUBLICUTILITIES, \r\n" +
                "ISNULL(TEL,0)TEL, \r\n" +
                "ISNULL(PAGER,0)PAGER, \r\n" +
                "ISNULL(SUITCASE,0)SUITCASE, \r\n" +
                "ISNULL(GOLFBAG,0)GOLFBAG, \r\n" +
                "ISNULL(CAMERA,0)CAMERA, \r\n" +
                "ISNULL(SERVANT,0)SERVANT, \r\n" +
                "ISNULL(DRIVER,0)DRIVER, \r\n" +
                "ISNULL(UPKEEP,0)UPKEEP, ISNULL(0,0)AG\r\n" +
                "FROM EMPLOYEE  \r\n" +
                "LEFT JOIN (SELECT SUM(RESIDENCE_VALUE)RESIDENCE_VALUE,\r\n" +
                "SUM(HOTEL_ACCOMMODATION)HOTEL_ACCOMMODATION,\r\n" +
                "SUM(HOTEL_AMT)HOTEL_AMT,\r\n" +
                "SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER,\r\n" +
                "SUM(ACCRUED_2)ACCRUED_2,\r\n" +
                "SUM(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ")DIRECTOR_FEE,\r\n" +
                "SUM(OTHER_CPFER)OTHER_CPFER,\r\n" +
                "SUM(OTHER_CPFEE)OTHER_CPFEE,\r\n" +
                "SUM(COST_OF_HOME)COST_OF_HOME,\r\n" +
                "SUM(INTEREST_PAYMENT)INTEREST_PAYMENT,\r\n" +
                "SUM(LIFE_INSURANCE)LIFE_INSURANCE,\r\n" +
                "SUM(FREE_HOLIDAY)FREE_HOLIDAY,\r\n" +
                "SUM(EDUCATIOANL_EXPENSE)EDUCATIOANL_EXPENSE,\r\n" +
                "SUM(NON_MONETORY_AWARD)NON_MONETORY_AWARD,\r\n" +
                "SUM(CLUD_FEE)CLUD_FEE,\r\n" +
                "SUM(ASSET_GAIN)ASSET_GAIN,\r\n" +
                "SUM(VEHICLE_COST)VEHICLE_COST,\r\n" +
                "SUM(CAR_BENEFIT1)CAR_BENEFIT1,\r\n" +
                "SUM(OTHER_BENEFIT1)OTHER_BENEFIT1,\r\n" +
                "SUM(PUBLICUTILITIES)PUBLICUTILITIES,\r\n" +
                "SUM(TEL)TEL,\r\n" +
                "SUM(PAGER)PAGER,\r\n" +
                "SUM(SUITCASE)SUITCASE,\r\n" +
                "SUM(GOLFBAG)GOLFBAG,\r\n" +
                "SUM(CAMERA)CAMERA,\r\n" +
                "SUM(SERVANT)SERVANT,\r\n" +
                "SUM(DRIVER)DRIVER,\r\n" +
                "SUM(UPKEEP)UPKEEP,\r\n" +
                "EMPCODE EMP_NO FROM IRDX8A WHERE [YEAR]= '" + yearValue + "' " +
                " AND BATCH_IND ='" + batchValue + "' AND COMPANYCODE='" + companyValue + "' " +
                " GROUP BY EMPCODE)I \r\n ON EMPLOYEE.EMP_NO = I.EMP_NO \r\n" +
                " WHERE EMPLOYEE.EMP_NO <>''" +
                " AND EMPLOYEE.EMP_NO IN ('" + employeeListValue + "')" +
                " AND EMPLOYEE.EMP_NO NOT IN ('" + EmpList + "')";

                DataTable ValueInKind = new DataTable();
                // This fill always passes true for the transaction flag, whatever bWithTrans the
                // caller gave.
                bResult = DbConn.FillTable(sSQL, true, ref ValueInKind);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }

                // dtEmp_AG receives one EMP_NO/AG pair per employee returned by the benefit query.
                DataTable dtEmp_AG = new DataTable("dt_ValueInKind");
                DataColumn emp_no = new DataColumn("EMP_NO", typeof(System.String));
                DataColumn AG_col = new DataColumn("AG", typeof(System.Double));
                dtEmp_AG.Columns.Add(emp_no);
                dtEmp_AG.Columns.Add(AG_col);

                double dValue = 0.00;
                if (ValueInKind != null && ValueInKind.Rows.Count > 0)
                {
                    for (int i = 0; i < ValueInKind.Rows.Count; i++)
                    {
                        dValue = 0.00;
                        // The benefit query groups by employee, so the filter finds that
                        // employee's single summed row and rows[0] is used.
                        DataRow[] rows = ValueInKind.Select("EMP_NO='" + ValueInKind.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                        if (rows.Length > 0)
                        {
                            // The value is RESIDENCE_VALUE plus HOTEL_ACCOMMODATION minus
                            // HOTEL_AMT, plus the remaining benefit columns. DIRECTOR_FEE,
                            // FUND_PAID_EMPLOYER, ACCRUED_2 and the OTHER_CPF columns are left
                            // out. Example: residence 1000, hotel accommodation 500 and hotel
                            // amount 200, with the rest 0, give 1300.
                            dValue = Convert.ToDouble(rows[0]["RESIDENCE_VALUE"]) +
                            ( Convert.ToDouble(rows[0]["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(rows[0]["HOTEL_AMT"]) )+
                            Convert.ToDouble(rows[0]["COST_OF_HOME"]) + Convert.ToDouble(rows[0]["INTEREST_PAYMENT"]) +
                            Convert.ToDouble(rows[0]["LIFE_INSURANCE"]) + Convert.ToDouble(rows[0]["FREE_HOLIDAY"]) +
                            Convert.ToDouble(rows[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(rows[0]["NON_MONETORY_AWARD"]) +
                            Convert.ToDouble(rows[0]["CLUD_FEE"]) + Convert.ToDouble(rows[0]["ASSET_GAIN"]) + Convert.ToDouble(rows[0]["VEHICLE_COST"]) +
                            Convert.ToDouble(rows[0]["CAR_BENEFIT1"]) + Convert.ToDouble(rows[0]["OTHER_BENEFIT1"]) + Convert.ToDouble(rows[0]["PUBLICUTILITIES"]) +
                            Convert.ToDouble(rows[0]["TEL"]) + Convert.ToDouble(rows[0]["PAGER"]) + Convert.ToDouble(rows[0]["SUITCASE"]) + Convert.ToDouble(rows[0]["GOLFBAG"]) +
                            Convert.ToDouble(rows[0]["CAMERA"]) + Convert.ToDouble(rows[0]["SERVANT"]) + Convert.ToDouble(rows[0]["DRIVER"]) + Convert.ToDouble(rows[0]["UPKEEP"]);
                        }
                        // A row is added even when no match was found, in which case AG stays 0.
                        DataRow newRow = dtEmp_AG.NewRow();
                        newRow["AG"] = dValue;
                        newRow["EMP_NO"] = ValueInKind.Rows[i]["EMP_NO"].ToString();
                        dtEmp_AG.Rows.Add(newRow);
                    }
                }


                if (dtAdjustment != null && dtAdjustment.Rows.Count > 0)
                {
                    for (int i = 0; i < dtAdjustment.Rows.Count; i++)
                    {
                        // Totals are written back into the same adjustment row.
                        DataRow ar = dtAdjustment.Rows[i];
                        // Each gratuity part is rounded to three places with
                        // CommonAdapter.RoundNumber before adding. COMPENSATION_AMT is selected
                        // but is not part of this sum.
                        decimal GratuityTotal = CommonAdapter.RoundNumber(Convert.ToDecimal(ar["GRATUITY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["NOTICEPAY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["EX_GRATIA_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["OTHERS_AMT"]), 3);

                        // The total adds commission, pension, transport, entertainment, other
                        // amounts, gratuities, ACCRUED_2, FUND_PAID_EMPLOYER, EREXCESSVOL, PROFIT
                        // and AG, each rounded to three places. AG here is the decrypted
                        // VALUEINKIND from the first query. A blank PROFIT is read as "0", so
                        // Convert.ToDecimal does not receive an empty string.
                        decimal total = CommonAdapter.RoundNumber(Convert.ToDecimal(ar["COMMISSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["PENSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["TRANSAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["ENTERAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["OTHERAMT"]), 3)
                            + GratuityTotal + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["ACCRUED_2"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["FUND_PAID_EMPLOYER"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["EREXCESSVOL"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["PROFIT"].ToString() != string.Empty ? ar["PROFIT"].ToString().Trim() : "0"), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(ar["AG"]), 3);

                        // When rounding is on, TOTAL_D holds the whole-number total and
                        // ROUND_TOTAL holds the adjustment. If RoundNumber(1234.567, 0) gives
                        // 1235, ROUND_TOTAL is 0.433. When rounding is off, ROUND_TOTAL stays
                        // DBNull.
                        if (item.bIsRound)
                        {
                            decimal rp = CommonAdapter.RoundNumber(total, 0);
                            ar["ROUND_TOTAL"] = rp-total;
                            total = rp;
                        }
                        ar["TOTAL_D"] = total;
                    }
                }
            }
            // The table is returned even if a fill failed; in that case sErrMsg holds the database
            // message.
            return dtAdjustment;

        }
        /// <summary>
        /// Unlike GetAdjustmentRecordOnly, this method reads the batch indicator as a quoted list.
        /// Fill errors go to sErrMsg; sMsg is not written here.
        /// </summary>
        public DataTable GetAdjustemntAppendixParameterOnly(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sMsg)
        {
            // FLOOR wraps the benefit columns inside ISNULL, so a NULL stays NULL through FLOOR
            // and then becomes 0. FUND_PAID_EMPLOYER, ACCRUED_2, DIRECTOR_FEE and the OTHER_CPF
            // columns are never floored.
            string Floor = "";//Parameter4
            if (item.bIsRound)
            {
                Floor = "FLOOR";
            }
            string yearValue = QuoteSqlLiteral(item.sYear);
            // sBatchIndicator is split and quoted like a list because it is placed inside an IN
            // clause below.
            string batchListValue = QuoteSqlLiteralList(item.sBatchIndicator);
            string companyValue = QuoteSqlLiteral(item.sCompanyCode);
            string employeeListValue = QuoteSqlLiteralList(item.sEmployeeList);
            // Joins employees to every IRDX8A row of the year and takes OCCUPATION from the CODE
            // table (category 'OCU'). The occupation code comes from EMPSERV for period year plus
            // "12", so 2023 gives '202312'. EMP_PROS_GROUP keeps company/employee pairs with a
            // progression date up to the year's last second, for example "2023-12-31
            // 23:59:59.000". int.Parse throws if sYear is not numeric. The WHERE tests on
            // BATCH_IND and EMP_PROS_GROUP.COMPANYCODE drop employees with no matching IRDX8A or
            // progression row. An employee with several IRDX8A rows in the listed batches appears
            // once per row.
            string SQL = "SELECT  EMPLOYEE.EMP_NO,I.REC_ID,RECORD_INDICATOR,ID_TYPE, \r\n" +
                " EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,EMPLOYEE.PASSPORT_NO,EMPLOYEE.EMP_PASS_AC_NO,\r\n" +
                " I.ADDR1,I.ADDR2,I.ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,\r\n" +
                " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + yearValue + "12')= CODE.CODE)OCCUPATION,\r\n" +
                " I.OCCP_FROM,I.OCCP_TO,\r\n" +
                " ISNULL(FURNITURE_RENT,0)FURNITURE_RENT,\r\n" +
                " ISNULL(FURNITURE_VALUE,0)FURNITURE_VALUE,\r\n" +
                " FURNITURE_INDICATOR,\r\n" +
                " ISNULL(AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,\r\n" +
                " ISNULL(AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,\r\n" +
                " HOME_PASSAGE_SELF,\r\n" +
                " HOME_PASSAGE_WIFE,\r\n" +
                " HOME_PASSAGE_CHILD,\r\n" +
                " QHQ_STATUS,\r\n" +
                " BENEFIT_REMARK,\r\n" +
                " ISNULL(" + Floor + "(RESIDENCE_VALUE),0)RESIDENCE_VALUE,\r\n" +
                " ISNULL(" + Floor + "(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, \r\n" +
                " ISNULL(" + Floor + "(HOTEL_AMT),0)HOTEL_AMT, \r\n" +
                " ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, \r\n" +
                " ISNULL(ACCRUED_2,0)ACCRUED_2, \r\n" +
                " ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ",0)DIRECTOR_FEE, \r\n" +
                " ISNULL(OTHER_CPFER,0)OTHER_CPFER, \r\n" +
                " ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, \r\n" +
                " ISNULL(" + Floor + "(COST_OF_HOME),0)COST_OF_HOME, \r\n" +
                " ISNULL(" + Floor + "(INTEREST_PAYMENT),0)INTEREST_PAYMENT, \r\n" +
                " ISNULL(" + Floor + "(LIFE_INSURANCE),0)LIFE_INSURANCE, \r\n" +
                " ISNULL(" + Floor + "(FREE_HOLIDAY),0)FREE_HOLIDAY, \r\n" +
                " ISNULL(" + Floor + "(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE, \r\n" +
                " ISNULL(" + Floor + "(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD, \r\n" +
                " ISNULL(" + Floor + "(CLUD_FEE),0)CLUD_FEE, \r\n" +
                " ISNULL(" + Floor + "(ASSET_GAIN),0)ASSET_GAIN, \r\n" +
                " ISNULL(" + Floor + "(VEHICLE_COST),0)VEHICLE_COST, \r\n" +
                " ISNULL(" + Floor + "(CAR_BENEFIT1),0)CAR_BENEFIT1, \r\n" +
                " ISNULL(" + Floor + "(OTHER_BENEFIT1),0)OTHER_BENEFIT1, \r\n" +
                " ISNULL(" + Floor + "(TOTAL_BENEFIT),0)TOTAL_BENEFIT,\r\n" +
                " ISNULL(" + Floor + "(PUBLICUTILITIES),0)PUBLICUTILITIES, \r\n" +
                " ISNULL(" + Floor + "(TEL),0)TEL, \r\n" +
                " ISNULL(" + Floor + "(PAGER),0)PAGER, \r\n" +
                " ISNULL(" + Floor + "(SUITCASE),0)SUITCASE, \r\n" +
                " ISNULL(" + Floor + "(GOLFBAG),0)GOLFBAG, \r\n" +
                " ISNULL(" + Floor + "(CAMERA),0)CAMERA, \r\n" +
                " ISNULL(" + Floor + "(SERVANT),0)SERVANT, \r\n" +
                " ISNULL(" + Floor + "(DRIVER),0)DRIVER, \r\n" +
                " ISNULL(" + Floor + "(UPKEEP),0)UPKEEP,BATCH_IND, \r\n" +
                " EMPCODE FROM EMPLOYEE  \r\n" +
                " LEFT JOIN (SELECT REC_ID,RECORD_INDICATOR,ID_TYPE,BATCH_IND,ADDR1,ADDR2,ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,\r\n" +
                " FURNITURE_RENT,FURNITURE_VALUE,FURNITURE_INDICATOR,AV_RENT_EMPLOYEE,AV_RENT_EMPLOYER,\r\n" +
                " HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,BENEFIT_REMARK,RESIDENCE_VALUE,\r\n" +
                " HOTEL_ACCOMMODATION,HOTEL_AMT,FUND_PAID_EMPLOYER,ACCRUED_2,DIRECTOR_FEE, \r\n" +
                " OTHER_CPFER,OTHER_CPFEE,COST_OF_HOME,INTEREST_PAYMENT,LIFE_INSURANCE,FREE_HOLIDAY, \r\n" +
                " EDUCATIOANL_EXPENSE,NON_MONETORY_AWARD,CLUD_FEE,ASSET_GAIN,VEHICLE_COST,CAR_BENEFIT1, \r\n" +
                " OTHER_BENEFIT1,TOTAL_BENEFIT,PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA, \r\n" +
                " SERVANT,DRIVER,UPKEEP,EMPCODE,COMPANYCODE FROM IRDX8A WHERE [YEAR]= '" + yearValue + "')I \r\n" +
                " ON EMPLOYEE.EMP_NO = I.EMPCODE \r\n" +
                " LEFT JOIN (select EMP_PROS.COMPANYCODE , EMP_PROS.EMP_NO from EMP_PROS WHERE " +
                "  EMP_PROS.PROGRESSION_DATE <= '" + new DateTime(int.Parse(item.sYear), 12, 31, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss.fff") + "' GROUP BY EMP_PROS.COMPANYCODE,EMP_PROS.EMP_NO  ) as EMP_PROS_GROUP " +
                " on EMPLOYEE.EMP_NO = EMP_PROS_GROUP.EMP_NO AND i.COMPANYCODE = EMP_PROS_GROUP.COMPANYCODE \r\n" +
                " WHERE EMPLOYEE.EMP_NO IN ('" + employeeListValue + "') AND BATCH_IND IN ('" + batchListValue + "') AND EMP_PROS_GROUP.COMPANYCODE='" + companyValue + "' ";

            DataTable rData = new DataTable();
            // On failure only sErrMsg is set, and the empty or partial table still gets the
            // computed columns and is returned.
            bResult = DbConn.FillTable(SQL, bWithTrans, ref rData);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }

            //Data Column for Tax Related Only.
            DataColumn G = new DataColumn("G", typeof(System.Double));
            DataColumn H = new DataColumn("H", typeof(System.Double));
            DataColumn I = new DataColumn("I", typeof(System.Double));
            DataColumn AG = new DataColumn("AG", typeof(System.Double));

            rData.Columns.Add(G);
            rData.Columns.Add(H);
            rData.Columns.Add(I);
            rData.Columns.Add(AG);

            if (rData != null && rData.Rows.Count > 0)
            {
                for (int i = 0; i < rData.Rows.Count; i++)
                {
                    DataRow row;
                    row = rData.Rows[i];

                    // Report formatting applies only outside e-submission. A postal code 123456
                    // becomes " (123456)", and ADDR1 gets ", " appended when ADDR2 is not blank.
                    // E-submission keeps the raw values.
                    if (!item.IsESubmission)
                    {
                        if (row["POSTAL"] != null && row["POSTAL"].ToString().Trim() != string.Empty)
                        {
                            row["POSTAL"] = " (" + row["POSTAL"].ToString().Trim() + ")";
                        }

                        if (row["ADDR2"] != null && row["ADDR2"].ToString().Trim() != string.Empty)
                        {
                            row["ADDR1"] = row["ADDR1"].ToString().Trim() + ", ";
                        }
                    }
                    #region AG Calculation
                    // Part_1 is the grand total, Part_2 to Part_4 are stored as G, H and I, and
                    // Part_5 (accommodation and other benefits) is only added into the total.
                    double Part_1 = 0.0;
                    double Part_2 = 0.0;
                    double Part_3 = 0.0;
                    double Part_4 = 0.0;
                    double Part_5 = 0.0;

                    if (row != null)
                    {
                        Part_2 = Convert.ToDouble(row["PUBLICUTILITIES"]) + Convert.ToDouble(row["TEL"]) + Convert.ToDouble(row["PAGER"]) +
                            Convert.ToDouble(row["SUITCASE"]) + Convert.ToDouble(row["GOLFBAG"]) + Convert.ToDouble(row["CAMERA"]);
                        Part_3 = Convert.ToDouble(row["DRIVER"]);

                        Part_4 = Convert.ToDouble(row["SERVANT"]) + Convert.ToDouble(row["UPKEEP"]);
                        // As in the first method, hotel amount is subtracted from hotel
                        // accommodation. TOTAL_BENEFIT and the furniture columns are not part of
                        // this sum.
                        Part_5 = Convert.ToDouble(row["RESIDENCE_VALUE"]) +
                            (Convert.ToDouble(row["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(row["HOTEL_AMT"])) +
                            Convert.ToDouble(row["COST_OF_HOME"]) + Convert.ToDouble(row["INTEREST_PAYMENT"]) +
                            Convert.ToDouble(row["LIFE_INSURANCE"]) + Convert.ToDouble(row["FREE_HOLIDAY"]) +
                            Convert.ToDouble(row["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(row["NON_MONETORY_AWARD"]) +
                            Convert.ToDouble(row["CLUD_FEE"]) + Convert.ToDouble(row["ASSET_GAIN"]) + Convert.ToDouble(row["VEHICLE_COST"]) +
                            Convert.ToDouble(row["CAR_BENEFIT1"]) + Convert.ToDouble(row["OTHER_BENEFIT1"]);
                    }
                    // Example: utilities 100 and telephone 50 give G 150; driver 300 gives H 300;
                    // servant 200 and upkeep 20 give I 220. With residence 1000, AG is 1670.
                    Part_1 = Part_2 + Part_3 + Part_4 + Part_5;
                    row["G"] = Part_2;
                    row["H"] = Part_3;
                    row["I"] = Part_4;
                    row["AG"] = Part_1;
                    #endregion
                }

            }
            return rData;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null value yields an empty string.
        /// </summary>
        private static string QuoteSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on the ',' separator, doubles quotes inside each element and rejoins, so the
        /// separators stay intact. Example: A1','O'B becomes A1','O''B. A null value yields an
        /// empty string, which turns the IN clause into ('').
        /// </summary>
        private static string QuoteSqlLiteralList(string value)
        {
            if (value == null)
                return string.Empty;
            string[] parts = value.Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Replace("'", "''");
            }
            return string.Join("','", parts);
        }
    }
}
