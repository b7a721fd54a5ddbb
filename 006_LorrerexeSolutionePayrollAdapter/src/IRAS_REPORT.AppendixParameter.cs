/*
 * Builds the Appendix 8A benefits-in-kind data set for a list of employees and one assessment
 * year. It first loads the staff dates and the company's authorised-person row, which also
 * supplies two "T"/"F" switches. Unless the batch indicator is "A", it sums payroll
 * benefit-in-kind allowances and medical amounts and inserts missing IRDX8A rows for employees
 * with a non-zero amount. It can then recompute residence values. It then reads the IRDX8A rows
 * into the shared data set as "dt_APPENDIX8A", adds those payroll amounts into the matching
 * benefit columns, and computes subtotal columns. Rows whose grand total is zero are removed. The
 * tables end up in DbConn.dbDataSet, and errors are reported through the sErrMsg field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Returns false as soon as any query fails, with sErrMsg copied from DbConn.ErrMsg. sMsg
        /// is only cleared and is never set afterwards. On success the result comes from the final
        /// OpenTable call, so it is true.
        /// </summary>
        public bool GetAppendixParameter(ref DbConnect DbConn, Boolean bWithTrans, CommonClass item, ref string sMsg)
        {
            // Stores the company code in the shared class field, which is also bound as the
            // COMPANY parameter and read by helper calls made later in this method.
            sCompanyCode = item.sCompanyCode;
            sMsg = "";
            CommonAdapter oCommAdpt = new CommonAdapter();
            string sFloor = "";
            int iCount = 0;

            if (item.bIsRound)
            {
                // The token is placed directly before a parenthesised expression. With rounding
                // the SQL reads ISNULL(FLOOR(SUM(x)),0), so 12.75 becomes 12. Without rounding it
                // reads ISNULL((SUM(x)),0), and the parentheses only group.
                sFloor = "FLOOR";
            }

            System.Data.DataTable dtStaff = new System.Data.DataTable();
            // One parameter set is reused by every query below. A null field is bound as an empty
            // string. EMP_NO is added later through the indexer and overwritten on each loop pass.
            Dictionary<string, object> param = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "RCB", item.sRCBNo ?? "" },
                { DbConn.ParamSyntax + "COMPANY", sCompanyCode ?? "" }, { DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" }, { DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" },
                { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" } };

            // The hire and termination dates loaded here are passed to GetResidentValue further
            // down. The employee list is placed inside a quoted IN list after escaping.
            sSQL = "SELECT HIRED_DATE,TERMINATION_DATE,EMP_NO FROM EMPLOYEE WHERE EMP_NO IN ('" + EscapeSqlLiteralList(item.AppendixEmployee) + "')";

            bResult = (DbConn.FillTable(sSQL, bWithTrans, ref dtStaff));
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            System.Data.DataTable dtAuth = new System.Data.DataTable("dt_Authorized");

            // The year is only parsed when IsMcoVersion is true, because && short-circuits.
            if (item.IsMcoVersion && Convert.ToInt32(item.sYear) >= 2017)
            {
                // With "ALL", the company filter is dropped and the row is matched by registration
                // number alone. TOP 1 still limits the result to a single row.
                if (sCompanyCode != "ALL")
                    sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,IS_OVERWRITE_HLP,I.DESIGNATION,A.Address1,A.Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL " +
                            "FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND C.RegistrationNumber=" + DbConn.ParamSyntax + "RCB AND C.CompanyCode = " + DbConn.ParamSyntax + "COMPANY " +
                            "AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND I.CO_REG = C.RegistrationNumber";
                else
                    sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,IS_OVERWRITE_HLP,I.DESIGNATION,A.Address1,A.Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL " +
                            "FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND C.RegistrationNumber=" + DbConn.ParamSyntax + "RCB " +
                            "AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND I.CO_REG = C.RegistrationNumber";
            }
            else
            {
                // This branch matches by company code. The MCO variant also requires the IR8APARA
                // row to belong to the same company.
                sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,IS_OVERWRITE_HLP,I.DESIGNATION,A.Address1,A.Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL " +
                        "FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND C.COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY " +
                        "AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE" + (item.IsMcoVersion ? " AND I.COMPANY_CODE = C.CompanyCode" : "");
            }

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtAuth, param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The table is added to the shared data set only the first time, keyed by CompanyName.
            // On a later call the table already stored there is kept, and the freshly filled
            // dtAuth is used only for the two flags below.
            if(!DbConn.dbDataSet.Tables.Contains("dt_Authorized"))
            {
                dtAuth.PrimaryKey = new DataColumn[] { dtAuth.Columns["CompanyName"] };
                DbConn.dbDataSet.Tables.Add(dtAuth);
            }

            // Each flag is true only when a row exists and its column holds exactly "T". No row
            // means false for both.
            item.bAutoComputeResidentValue = dtAuth.Rows.Count > 0 && dtAuth.Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T"?true:false;
            item.ISOverWriteHomeLeavePassageFromPayroll = dtAuth.Rows.Count > 0 && dtAuth.Rows[0]["IS_OVERWRITE_HLP"].ToString() == "T" ? true : false;

            System.Data.DataTable dtBenefitInKind = new System.Data.DataTable();
            System.Data.DataTable dtMedical = new System.Data.DataTable();
            System.Data.DataTable dtMedicalOut = new System.Data.DataTable();


            #region BENEFITINKIND
            // With batch indicator "A", the whole payroll import below is skipped: the benefit
            // sums, the IRDX8A inserts, the medical amounts and the resident-value step.
            // dtBenefitInKind then stays empty, so the later merge loop does nothing.
            if (item.sBatchIndicator != "A")
            {
            // Groups by employee and target field (BFIELD), so one employee can get several rows,
            // one per appendix column. Trial-run transactions and periods outside
            // FROMPERIOD..TOPERIOD are excluded.
            sSQL = " SELECT P.EMPCODE EMP_NO, ISNULL(" + sFloor + "(SUM(" +
                BO.Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ")),0)BENEFIT_IN_KIND,A.BFIELD \r\n" +
                " FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE" +
                " IN ('" + EscapeSqlLiteralList(item.AppendixEmployee) + "') \r\n" +
                " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n" +
                " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD" +
                " AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                " AND P.TRANSTYPE IN('ALLOW') \r\n" +
                " AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "') \r\n" +
                " AND P.PAYCODE = A.ALLOW_CODE \r\n" +
                " AND P.COMPANY = " + DbConn.ParamSyntax + "COMPANY\r\n" +
                " AND A.[YEAR]=" + DbConn.ParamSyntax + "YEAR GROUP BY EMPCODE,A.BFIELD ORDER BY EMP_NO";

            // Multi Currency
            if (PayrollSession.sMultiCurrency == "MULTI")
            {
                // The text replace also rewrites the column name inside the decrypt expression,
                // because it acts on the whole SQL string.
                sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
            }

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtBenefitInKind, param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (dtBenefitInKind != null && dtBenefitInKind.Rows.Count > 0)
            {
                for (int i = 0; i < dtBenefitInKind.Rows.Count; i++)
                {
                    // The employee code is trimmed before binding, so trailing padding from the
                    // grouped result does not stop the count from matching.
                    param[DbConn.ParamSyntax + "EMP_NO"] = dtBenefitInKind.Rows[i]["EMP_NO"].ToString().Trim();
                    // Counts existing IRDX8A rows for this employee, year, batch and company.
                    sSQL = "SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = " + DbConn.ParamSyntax + "EMP_NO AND [YEAR]=" + DbConn.ParamSyntax + "YEAR AND REC_ID = " + DbConn.ParamSyntax + "BATCH\r\n" +
                        " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY";
                    bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount, param);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    // A row is inserted only when none exists and the summed amount is non-zero.
                    // Existing rows are left alone, and the payroll amounts are instead added in
                    // memory after the final query.
                    if (iCount == 0)
                    {
                        if (Convert.ToDecimal(dtBenefitInKind.Rows[i]["BENEFIT_IN_KIND"]) != 0)
                            InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dtBenefitInKind.Rows[i]["EMP_NO"].ToString().Trim());
                    }
                }
            }


            #endregion
            #region Medical Benifit

            // The medical amounts are kept in dtMedical. That table is reused later by
            // GetMedicalBenefit, so it is not cleared here.
            dtMedical = GetMedicalAmount(DbConn, bWithTrans, item);
            if (dtMedical != null && dtMedical.Rows.Count > 0)
                dtMedicalOut = oCommAdpt.DistinctColumns(dtMedical, new List<string> { "EMP_NO" }, new List<string> { "AMOUNT" });

            if (dtMedicalOut != null && dtMedicalOut.Rows.Count > 0)
            {
                for (int i = 0; i < dtMedicalOut.Rows.Count; i++)
                {
                    param[DbConn.ParamSyntax + "EMP_NO"] = dtMedicalOut.Rows[i]["EMP_NO"].ToString().Trim();
                    // This count filters by employee, year and batch only, with no company
                    // condition.
                    sSQL = "SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = " + DbConn.ParamSyntax + "EMP_NO AND [YEAR]=" + DbConn.ParamSyntax + "YEAR AND REC_ID = " + DbConn.ParamSyntax + "BATCH";
                    bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount, param);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (iCount == 0)
                    {
                        if (Convert.ToDecimal(dtMedicalOut.Rows[i]["AMOUNT"]) != 0)
                            InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dtMedicalOut.Rows[i]["EMP_NO"].ToString().Trim());
                    }
                }
            }

            dtMedicalOut = null;

            // Runs only when the authorised-person row set AUTO_COMPUTE_RESIDENCE to "T". It gets
            // the staff dates loaded at the start and the full employee list.
            if (item.bAutoComputeResidentValue)
            {
                bResult = GetResidentValue(DbConn, bWithTrans, dtStaff, item.sYear, item.AppendixEmployee, "",
                    item.sBatchIndicator, true, item.sCompanyCode);
            }

            #endregion
            }
            // Every employee in the list is left-joined to its IRDX8A row for the year and
            // company. Because BATCH_IND is tested in the WHERE clause, employees with no IRDX8A
            // row for this batch drop out. The occupation uses the period built as year + '12', so
            // 2023 gives 202312. Most amount columns are wrapped in ISNULL, so the decimal and
            // double conversions below do not meet DBNull there.
            sSQL = "SELECT  EMPLOYEE.EMP_NO,REC_ID,RECORD_INDICATOR,ID_TYPE,RTRIM(EMPLOYEE.E_PASS)E_PASS, \r\n" +
            " EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,EMPLOYEE.PASSPORT_NO,EMPLOYEE.EMP_PASS_AC_NO,\r\n" +
            " I.ADDR1,I.ADDR2,I.ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,\r\n" +
            " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = " + DbConn.ParamSyntax + "YEAR + '12')= CODE.CODE)OCCUPATION,\r\n" +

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
            " ISNULL(" + sFloor + "(RESIDENCE_VALUE),0)RESIDENCE_VALUE,\r\n" +
            " ISNULL(" + sFloor + "(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, \r\n" +
            " ISNULL(" + sFloor + "(HOTEL_AMT),0)HOTEL_AMT, \r\n" +
            " ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, \r\n" +
            " ISNULL(ACCRUED_2,0)ACCRUED_2, \r\n" +
            " ISNULL(" + BO.Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + ",0)DIRECTOR_FEE, \r\n" +
            " ISNULL(OTHER_CPFER,0)OTHER_CPFER, \r\n" +
            " ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, \r\n" +
            " ISNULL(" + sFloor + "(COST_OF_HOME),0)COST_OF_HOME, \r\n" +
            " ISNULL(" + sFloor + "(INTEREST_PAYMENT),0)INTEREST_PAYMENT, \r\n" +
            " ISNULL(" + sFloor + "(LIFE_INSURANCE),0)LIFE_INSURANCE, \r\n" +
            " ISNULL(" + sFloor + "(FREE_HOLIDAY),0)FREE_HOLIDAY, \r\n" +
            " ISNULL(" + sFloor + "(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE, \r\n" +
            " ISNULL(" + sFloor + "(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD, \r\n" +
            " ISNULL(" + sFloor + "(CLUD_FEE),0)CLUD_FEE, \r\n" +
            " ISNULL(" + sFloor + "(ASSET_GAIN),0)ASSET_GAIN, \r\n" +
            " ISNULL(" + sFloor + "(VEHICLE_COST),0)VEHICLE_COST, \r\n" +
            " ISNULL(" + sFloor + "(CAR_BENEFIT1),0)CAR_BENEFIT1, \r\n" +
            " ISNULL(" + sFloor + "(OTHER_BENEFIT1),0)OTHER_BENEFIT1, \r\n" +
            " ISNULL(" + sFloor + "(TOTAL_BENEFIT),0)TOTAL_BENEFIT,\r\n" +
            " ISNULL(" + sFloor + "(PUBLICUTILITIES),0)PUBLICUTILITIES, \r\n" +
            " ISNULL(" + sFloor + "(TEL),0)TEL, \r\n" +
            " ISNULL(" + sFloor + "(PAGER),0)PAGER, \r\n" +
            " ISNULL(" + sFloor + "(SUITCASE),0)SUITCASE, \r\n" +
            " ISNULL(" + sFloor + "(GOLFBAG),0)GOLFBAG, \r\n" +
            " ISNULL(" + sFloor + "(CAMERA),0)CAMERA, \r\n" +
            " ISNULL(" + sFloor + "(SERVANT),0)SERVANT, \r\n" +
            " ISNULL(" + sFloor + "(DRIVER),0)DRIVER, \r\n" +
            " ISNULL(" + sFloor + "(UPKEEP),0)UPKEEP,BATCH_IND, \r\n" +
            " EMPCODE FROM EMPLOYEE  \r\n" +
            " LEFT JOIN (SELECT REC_ID,RECORD_INDICATOR,ID_TYPE,BATCH_IND,ADDR1,ADDR2,ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,\r\n" +
            " FURNITURE_RENT,FURNITURE_VALUE,FURNITURE_INDICATOR,AV_RENT_EMPLOYEE,AV_RENT_EMPLOYER,\r\n" +
            " HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,BENEFIT_REMARK,RESIDENCE_VALUE,\r\n" +
            " HOTEL_ACCOMMODATION,HOTEL_AMT,FUND_PAID_EMPLOYER,ACCRUED_2,DIRECTOR_FEE, \r\n" +
            " OTHER_CPFER,OTHER_CPFEE,COST_OF_HOME,INTEREST_PAYMENT,LIFE_INSURANCE,FREE_HOLIDAY, \r\n" +
            " EDUCATIOANL_EXPENSE,NON_MONETORY_AWARD,CLUD_FEE,ASSET_GAIN,VEHICLE_COST,CAR_BENEFIT1, \r\n" +
            " OTHER_BENEFIT1,TOTAL_BENEFIT,PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA, \r\n" +
            " SERVANT,DRIVER,UPKEEP,EMPCODE FROM IRDX8A WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR" +
            " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)I \r\n" +
            " ON EMPLOYEE.EMP_NO = I.EMPCODE \r\n" +
            " WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.AppendixEmployee) + "') AND BATCH_IND=" +
            DbConn.ParamSyntax + "BATCH";
            // Unlike FillTable, this stores the result in DbConn.dbDataSet under "dt_APPENDIX8A".
            // Everything after this works on that stored table.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_APPENDIX8A", param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // dtApp and the data set entry are the same table object, so an edit through
                // either name affects both.
                DataTable dtApp = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                DataRow[] dr = null;
                foreach (DataRow drBen in dtBenefitInKind.Rows)
                {
                    // Only the first matching appendix row receives each amount. Employees with no
                    // row from the main query are skipped.
                    dr = DbConn.dbDataSet.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + EscapeSqlLiteral(drBen["EMP_NO"].ToString()) + "'");

                    if (dr.Length > 0)
                    {
                        // The absolute value is added here, so a payroll amount of -400 still
                        // raises the employee's rent share by 400. That lowers RESIDENCE_VALUE by
                        // 400 below.
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "AV_RENT_EMPLOYEE")
                            dr[0]["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(dr[0]["AV_RENT_EMPLOYEE"]) + Math.Abs(Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]));
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "DRIVER")
                            dr[0]["DRIVER"] = Convert.ToDecimal(dr[0]["DRIVER"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "INTEREST_PAYMENT")
                            dr[0]["INTEREST_PAYMENT"] = Convert.ToDecimal(dr[0]["INTEREST_PAYMENT"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "LIFE_INSURANCE")
                            dr[0]["LIFE_INSURANCE"] = Convert.ToDecimal(dr[0]["LIFE_INSURANCE"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "FREE_HOLIDAY")
                            dr[0]["FREE_HOLIDAY"] = Convert.ToDecimal(dr[0]["FREE_HOLIDAY"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "EDUCATIOANL_EXPENSE")
                            dr[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDecimal(dr[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "NON_MONETORY_AWARD")
                            dr[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(dr[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "CLUD_FEE")
                            dr[0]["CLUD_FEE"] = Convert.ToDecimal(dr[0]["CLUD_FEE"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "ASSET_GAIN")
                            dr[0]["ASSET_GAIN"] = Convert.ToDecimal(dr[0]["ASSET_GAIN"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "VEHICLE_COST")
                            dr[0]["VEHICLE_COST"] = Convert.ToDecimal(dr[0]["VEHICLE_COST"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        // The payroll field names CAR_BENEFIT and OTHER_BENEFIT map to the columns
                        // suffixed with 1.
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "CAR_BENEFIT")
                            dr[0]["CAR_BENEFIT1"] = Convert.ToDecimal(dr[0]["CAR_BENEFIT1"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        if (drBen["BFIELD"].ToString().Trim().ToUpper() == "OTHER_BENEFIT")
                            dr[0]["OTHER_BENEFIT1"] = Convert.ToDecimal(dr[0]["OTHER_BENEFIT1"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);

                        // When the overwrite switch is on, the payroll amount replaces the stored
                        // home-passage cost. With 500 stored and 300 from payroll, that gives 300
                        // here and 800 in the else branch.
                        if (item.ISOverWriteHomeLeavePassageFromPayroll)
                        {
                            if (drBen["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                                dr[0]["COST_OF_HOME"] = Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        }
                        else
                        {
                            if (drBen["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                                dr[0]["COST_OF_HOME"] = Convert.ToDecimal(dr[0]["COST_OF_HOME"]) + Convert.ToDecimal(drBen["BENEFIT_IN_KIND"]);
                        }

                        // Residence value is recomputed after each merged row as employer rent +
                        // furniture rent + furniture value − employee rent. For example, 1000 +
                        // 200 + 300 − 400 = 1100. This replaces any value read from IRDX8A for
                        // employees that have a benefit row.
                        decimal sums = Convert.ToDecimal(dr[0]["AV_RENT_EMPLOYER"]) + Convert.ToDecimal(dr[0]["FURNITURE_RENT"]) + Convert.ToDecimal(dr[0]["FURNITURE_VALUE"]);
                        decimal subs = Convert.ToDecimal(dr[0]["AV_RENT_EMPLOYEE"]);
                        dr[0]["RESIDENCE_VALUE"] = sums - subs;
                    }
                }

                // Uses the same batch test as the import above, so batch "A" keeps the stored
                // IRDX8A amounts unchanged.
                if (item.sBatchIndicator != "A")
                {

                // The returned table must carry EMP_NO, BFIELD and BENEFIT_IN_KIND, because the
                // loop below reads those columns. It is merged with the same field mapping as the
                // benefit-in-kind rows.
                DataTable dtOutMedical = GetMedicalBenefit(DbConn, dtMedical, new DataTable(), dtApp, bWithTrans, item, true, oCommAdpt);
                if (dtOutMedical != null && dtOutMedical.Rows.Count > 0)
                {
                    dr = null;

                    foreach (DataRow drMed in dtOutMedical.Rows)
                    {
                        dr = dtApp.Select("EMP_NO='" + EscapeSqlLiteral(drMed["EMP_NO"].ToString()) + "'");

                        if (dr.Length > 0)
                        {
                            // As above, the employee rent share is increased by the absolute
                            // amount.
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "AV_RENT_EMPLOYEE")
                                dr[0]["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(dr[0]["AV_RENT_EMPLOYEE"]) + Math.Abs(Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]));
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "DRIVER")
                                dr[0]["DRIVER"] = Convert.ToDecimal(dr[0]["DRIVER"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "INTEREST_PAYMENT")
                                dr[0]["INTEREST_PAYMENT"] = Convert.ToDecimal(dr[0]["INTEREST_PAYMENT"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "LIFE_INSURANCE")
                                dr[0]["LIFE_INSURANCE"] = Convert.ToDecimal(dr[0]["LIFE_INSURANCE"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "FREE_HOLIDAY")
                                dr[0]["FREE_HOLIDAY"] = Convert.ToDecimal(dr[0]["FREE_HOLIDAY"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "EDUCATIOANL_EXPENSE")
                                dr[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDecimal(dr[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "NON_MONETORY_AWARD")
                                dr[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(dr[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "CLUD_FEE")
                                dr[0]["CLUD_FEE"] = Convert.ToDecimal(dr[0]["CLUD_FEE"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "ASSET_GAIN")
                                dr[0]["ASSET_GAIN"] = Convert.ToDecimal(dr[0]["ASSET_GAIN"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "VEHICLE_COST")
                                dr[0]["VEHICLE_COST"] = Convert.ToDecimal(dr[0]["VEHICLE_COST"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "CAR_BENEFIT")
                                dr[0]["CAR_BENEFIT1"] = Convert.ToDecimal(dr[0]["CAR_BENEFIT1"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            if (drMed["BFIELD"].ToString().Trim().ToUpper() == "OTHER_BENEFIT")
                                dr[0]["OTHER_BENEFIT1"] = Convert.ToDecimal(dr[0]["OTHER_BENEFIT1"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);


                            // Applies the same overwrite-or-add rule for COST_OF_HOME as the
                            // benefit-in-kind merge.
                            if (item.ISOverWriteHomeLeavePassageFromPayroll)
                            {
                                if (drMed["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                                    dr[0]["COST_OF_HOME"] = Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            }
                            else
                            {
                                if (drMed["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                                    dr[0]["COST_OF_HOME"] = Convert.ToDecimal(dr[0]["COST_OF_HOME"]) + Convert.ToDecimal(drMed["BENEFIT_IN_KIND"]);
                            }

                            // The residence value is recomputed again, so medical rows that change
                            // the employee rent share are reflected.
                            decimal sums = Convert.ToDecimal(dr[0]["AV_RENT_EMPLOYER"]) + Convert.ToDecimal(dr[0]["FURNITURE_RENT"]) + Convert.ToDecimal(dr[0]["FURNITURE_VALUE"]);
                            decimal subs = Convert.ToDecimal(dr[0]["AV_RENT_EMPLOYEE"]);
                            dr[0]["RESIDENCE_VALUE"] = sums - subs;
                        }
                    }
                }
                }

                // These total columns are added to the shared table. They are filled for every row
                // below and read by the zero-total filter.
                DataColumn dc_G = new DataColumn("G", typeof(Double));
                DataColumn dc_H = new DataColumn("H", typeof(Double));
                DataColumn dc_I = new DataColumn("I", typeof(Double));
                DataColumn dc_AG = new DataColumn("AG", typeof(Double));
                dtApp.Columns.Add(dc_G);
                dtApp.Columns.Add(dc_H);
                dtApp.Columns.Add(dc_I);
                dtApp.Columns.Add(dc_AG);

                if (dtApp != null && dtApp.Rows.Count > 0)
                {

                    for (int i = 0; i < dtApp.Rows.Count; i++)
                    {
                        DataRow dr1 = dtApp.Rows[i];

                        // For printed output only: the postal code is wrapped as " (123456)", and
                        // ADDR1 gets a trailing comma when a second address line follows. The
                        // e-submission output keeps the raw values.
                        if(!item.IsESubmission)
                        {
                            if (dr1["POSTAL"] != null && dr1["POSTAL"].ToString().Trim() != string.Empty)
                            {
                                dr1["POSTAL"] = " (" + dr1["POSTAL"].ToString().Trim() + ")";
                            }
                            if (dr1["ADDR2"] != null && dr1["ADDR2"].ToString().Trim() != string.Empty)
                            {
                                dr1["ADDR1"] = dr1["ADDR1"].ToString().Trim() + ", ";
                            }
                        }

                        #region PCB in Kind

                        double dblBK1 = 0;
                        double dblBK2 = 0;
                        double dblBK3 = 0;
                        double dblBK4 = 0;
                        double dblBK5 = 0;

                        if (dr1 != null)
                        {
                            dblBK2 = Convert.ToDouble(dr1["PUBLICUTILITIES"]) + Convert.ToDouble(dr1["TEL"]) + Convert.ToDouble(dr1["PAGER"]) + Convert.ToDouble(dr1["SUITCASE"]) + Convert.ToDouble(dr1["GOLFBAG"]) + Convert.ToDouble(dr1["CAMERA"]);
                            dblBK3 = Convert.ToDouble(dr1["DRIVER"]);
                            dblBK4 = Convert.ToDouble(dr1["SERVANT"]) + Convert.ToDouble(dr1["UPKEEP"]);
                            // The last subtotal nets the hotel amount off the hotel accommodation
                            // value and adds the residence value and the other benefit columns.
                            // For example, residence 1100 + (600 − 100) + other benefits 400 =
                            // 2000.
                            dblBK5 = Convert.ToDouble(dr1["RESIDENCE_VALUE"]) + (Convert.ToDouble(dr1["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr1["HOTEL_AMT"])) + Convert.ToDouble(dr1["COST_OF_HOME"]) + Convert.ToDouble(dr1["INTEREST_PAYMENT"]) + Convert.ToDouble(dr1["LIFE_INSURANCE"]) + Convert.ToDouble(dr1["FREE_HOLIDAY"]) + Convert.ToDouble(dr1["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(dr1["NON_MONETORY_AWARD"]) + Convert.ToDouble(dr1["CLUD_FEE"]) + Convert.ToDouble(dr1["ASSET_GAIN"]) + Convert.ToDouble(dr1["VEHICLE_COST"]) + Convert.ToDouble(dr1["CAR_BENEFIT1"]) + Convert.ToDouble(dr1["OTHER_BENEFIT1"]);
                        }

                        // AG is the grand total. For example, G 100 + H 50 + I 30 + 2000 = 2180.
                        dblBK1 = dblBK2 + dblBK3 + dblBK4 + dblBK5;

                        dr1["G"] = dblBK2;
                        dr1["H"] = dblBK3;
                        dr1["I"] = dblBK4;
                        dr1["AG"] = dblBK1;

                        #endregion
                    }
                }

                for (int i = 0; i < dtApp.Rows.Count; i++)
                {
                    // Empty director-fee text is set to 0 on every row, including rows that are
                    // about to be deleted.
                    if (dtApp.Rows[i]["DIRECTOR_FEE"].ToString().Trim() == string.Empty) dtApp.Rows[i]["DIRECTOR_FEE"] = 0;
                    // Rows with a grand total of zero are dropped, so only employees with some
                    // benefit remain. The lookup is by EMP_NO and REC_ID in the same shared table.
                    if (Convert.ToDouble(dtApp.Rows[i]["AG"]) == 0)
                    {
                        DataRow[] dr2 = DbConn.dbDataSet.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + EscapeSqlLiteral(dtApp.Rows[i]["EMP_NO"].ToString()) + "' AND REC_ID='" + EscapeSqlLiteral(dtApp.Rows[i]["REC_ID"].ToString()) + "'");
                        if (dr2.Length > 0)
                            dr2[0].Delete();
                    }
                }
                // Commits the merged amounts, new totals and formatting edits, and finalises the
                // deletions marked above, so the stored table has no pending changes.
                DbConn.dbDataSet.Tables["dt_APPENDIX8A"].AcceptChanges();
                return bResult;    
            }
        }
    }
}
