using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Windows.Forms;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO.Compression;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        #region GetAppendixParameter
        /// <summary>
        /// Uses the class fields sCompanyCode, sSQL, bResult and sErrMsg. On a failed query it
        /// copies DbConn.ErrMsg into sErrMsg and returns false; otherwise it returns the OpenTable
        /// result, and the tables stay in DbConn.dbDataSet for the caller.
        /// </summary>
        public bool GetAppendixParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sMsg)
        {
            sCompanyCode = item.sCompanyCode;
            sMsg = "";

            // An empty rnd leaves each wrapped column as a plain parenthesised expression, so no
            // rounding happens. With bIsRound it becomes FLOOR, so a stored 123.75 is read as 123.
            string rnd = ""; //rounding method..
            int iCount = 0;
            if (item.bIsRound)
            {
                rnd = "FLOOR";
            }

            DataTable dt = new DataTable();
            // These parameters are shared by every parameterised query below, and null item values
            // are sent as empty strings. The EMP_NO key is added later, inside the benefit loop.
            Dictionary<string, object> param = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "RCB", item.sRCBNo ?? "" },
                { DbConn.ParamSyntax + "COMPANY", sCompanyCode ?? "" }, { DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" }, { DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" },
                { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" } };
            // The employee list is inlined through EscapeSqlValueList instead of being
            // parameterised. The hire and termination dates loaded here are used only by
            // GetResidentValue.
            sSQL = "SELECT HIRED_DATE,TERMINATION_DATE,EMP_NO FROM EMPLOYEE WHERE EMP_NO IN ('" + EscapeSqlValueList(item.AppendixEmployee) + "')";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtCompany = new DataTable("dt_Authorized");
            // Convert.ToInt32 runs only when IsMcoVersion is true, because of short-circuit
            // evaluation, and it throws on a non-numeric year. The MCO branch matches the company
            // by registration number through IR8APARA.CO_REG; the other branch matches it by
            // company code.
            if (item.IsMcoVersion && (Convert.ToInt32(item.sYear) >= 2017))
            {
                sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,IS_OVERWRITE_HLP,I.DESIGNATION,A.Address1,A.Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND C.RegistrationNumber=" + DbConn.ParamSyntax + "RCB AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND I.CO_REG = C.RegistrationNumber";
            }
            else
            {
                sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,IS_OVERWRITE_HLP,I.DESIGNATION,A.Address1,A.Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND C.COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE";
            }
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtCompany, param);
            if (!bResult) { sErrMsg = DbConn.ErrMsg; return bResult; }
            // dt_Authorized is added to the shared dataset only on the first call, so a later call
            // leaves the earlier table in place. TOP 1 keeps the CompanyName primary key from
            // meeting duplicates.
            if (!DbConn.dbDataSet.Tables.Contains("dt_Authorized"))
            {
                dtCompany.PrimaryKey = new DataColumn[] { dtCompany.Columns["CompanyName"] };
                DbConn.dbDataSet.Tables.Add(dtCompany);
            }
            // Both flags fall back to false when no parameter row exists, and they become true
            // only for an exact "T".
            item.bAutoComputeResidentValue = dtCompany.Rows.Count > 0 && dtCompany.Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T" ? true : false;
            item.ISOverWriteHomeLeavePassageFromPayroll = dtCompany.Rows.Count > 0 && dtCompany.Rows[0]["IS_OVERWRITE_HLP"].ToString() == "T" ? true : false;

            DataTable dtPayNonMontary = new DataTable();
            // Batch "A" skips the payroll benefit step, so dtPayNonMontary stays empty and the
            // merge loop below does nothing.
            if (item.sBatchIndicator != "A")
            {
                //Get Appendix 1 record for non monetary.
                sSQL = " SELECT P.EMPCODE EMP_NO, ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)BENEFIT_IN_KIND,A.BFIELD \r\n"
                    + " FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('" + EscapeSqlValueList(item.AppendixEmployee) + "') \r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n"
                    + " AND P.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW') \r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "') \r\n"
                    + " AND P.PAYCODE = A.ALLOW_CODE \r\n"
                    + " AND A.[YEAR]=" + DbConn.ParamSyntax + "YEAR GROUP BY EMPCODE,A.BFIELD ORDER BY EMP_NO";
                // Each result row holds one employee and BFIELD pair with the summed decrypted
                // AMT_EE, taken from non-trial ALLOW transactions in the period range. Pay codes
                // come from sPayCodeBenefitInKind, which is inlined as it stands.
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtPayNonMontary, param);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                //Update Appendix 1 record for benefit in kind.
                if (dtPayNonMontary != null && dtPayNonMontary.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPayNonMontary.Rows.Count; i++)
                    {
                        //check record already exist or not.
                        param[DbConn.ParamSyntax + "EMP_NO"] = dtPayNonMontary.Rows[i]["EMP_NO"].ToString().Trim();
                        // Checks for an IRDX8A row for this employee, year and batch; REC_ID is
                        // compared with the batch indicator. An employee with several BFIELD rows
                        // repeats this check once per row.
                        sSQL = "SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = " + DbConn.ParamSyntax + "EMP_NO AND [YEAR]=" + DbConn.ParamSyntax + "YEAR AND REC_ID = " + DbConn.ParamSyntax + "BATCH";
                        bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount, param);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }

                        // A row is inserted only when none exists and the summed benefit is
                        // nonzero. The insert's outcome is not checked here.
                        if (iCount == 0)
                        {
                            if (Convert.ToDecimal(dtPayNonMontary.Rows[i]["BENEFIT_IN_KIND"]) != decimal.Zero)
                                InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dtPayNonMontary.Rows[i]["EMP_NO"].ToString().Trim());
                        }
                    }
                }
                if (item.bAutoComputeResidentValue)
                {
                    // GetResidentValue's result goes into bResult but is not tested, and the
                    // OpenTable call below overwrites it.
                    bResult = GetResidentValue(DbConn, bWithTrans, dt, item.sYear, item.AppendixEmployee, "", item.sBatchIndicator, true, item.sCompanyCode);
                }

            }

            // The LEFT JOIN keeps employees without IRDX8A data for this year and company, but
            // BATCH_IND is null for them, so the BATCH_IND filter excludes them. ISNULL turns
            // every amount into 0 so the later decimal and double conversions cannot fail on
            // DBNull. Occupation is read from the EMPSERV period made by appending '12' to the
            // year.
            sSQL = "SELECT  EMPLOYEE.EMP_NO,REC_ID,RECORD_INDICATOR,ID_TYPE,RTRIM(EMPLOYEE.E_PASS)E_PASS, \r\n"
            + " EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,EMPLOYEE.PASSPORT_NO,EMPLOYEE.EMP_PASS_AC_NO,\r\n"
            + " I.ADDR1,I.ADDR2,I.ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,\r\n"
            + " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = " + DbConn.ParamSyntax + "YEAR + '12')= CODE.CODE)OCCUPATION,\r\n"
            + " I.OCCP_FROM,I.OCCP_TO,\r\n"
            + " ISNULL(FURNITURE_RENT,0)FURNITURE_RENT,\r\n"
            + " ISNULL(FURNITURE_VALUE,0)FURNITURE_VALUE,\r\n"
            + " FURNITURE_INDICATOR,\r\n"
            + " ISNULL(AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,\r\n"
            + " ISNULL(AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,\r\n"
            + " HOME_PASSAGE_SELF,\r\n"
            + " HOME_PASSAGE_WIFE,\r\n"
            + " HOME_PASSAGE_CHILD,\r\n"
            + " QHQ_STATUS,\r\n"
            + " BENEFIT_REMARK,\r\n"
            + " ISNULL(" + rnd + "(RESIDENCE_VALUE),0)RESIDENCE_VALUE,\r\n"
            + " ISNULL(" + rnd + "(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, \r\n"
            + " ISNULL(" + rnd + "(HOTEL_AMT),0)HOTEL_AMT, \r\n"
            + " ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, \r\n"
            + " ISNULL(ACCRUED_2,0)ACCRUED_2, \r\n"
            + " ISNULL(" + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ",0)DIRECTOR_FEE, \r\n"
            + " ISNULL(OTHER_CPFER,0)OTHER_CPFER, \r\n"
            + " ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, \r\n"
            + " ISNULL(" + rnd + "(COST_OF_HOME),0)COST_OF_HOME, \r\n"
            + " ISNULL(" + rnd + "(INTEREST_PAYMENT),0)INTEREST_PAYMENT, \r\n"
            + " ISNULL(" + rnd + "(LIFE_INSURANCE),0)LIFE_INSURANCE, \r\n"
            + " ISNULL(" + rnd + "(FREE_HOLIDAY),0)FREE_HOLIDAY, \r\n"
            + " ISNULL(" + rnd + "(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE, \r\n"
            + " ISNULL(" + rnd + "(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD, \r\n"
            + " ISNULL(" + rnd + "(CLUD_FEE),0)CLUD_FEE, \r\n"
            + " ISNULL(" + rnd + "(ASSET_GAIN),0)ASSET_GAIN, \r\n"
            + " ISNULL(" + rnd + "(VEHICLE_COST),0)VEHICLE_COST, \r\n"
            + " ISNULL(" + rnd + "(CAR_BENEFIT1),0)CAR_BENEFIT1, \r\n"
            + " ISNULL(" + rnd + "(OTHER_BENEFIT1),0)OTHER_BENEFIT1, \r\n"
            + " ISNULL(" + rnd + "(TOTAL_BENEFIT),0)TOTAL_BENEFIT,\r\n"
            + " ISNULL(" + rnd + "(PUBLICUTILITIES),0)PUBLICUTILITIES, \r\n"
            + " ISNULL(" + rnd + "(TEL),0)TEL, \r\n"
            + " ISNULL(" + rnd + "(PAGER),0)PAGER, \r\n"
            + " ISNULL(" + rnd + "(SUITCASE),0)SUITCASE, \r\n"
            + " ISNULL(" + rnd + "(GOLFBAG),0)GOLFBAG, \r\n"
            + " ISNULL(" + rnd + "(CAMERA),0)CAMERA, \r\n"
            + " ISNULL(" + rnd + "(SERVANT),0)SERVANT, \r\n"
            + " ISNULL(" + rnd + "(DRIVER),0)DRIVER, \r\n"
            + " ISNULL(" + rnd + "(UPKEEP),0)UPKEEP,BATCH_IND, \r\n"
            + " EMPCODE FROM EMPLOYEE  \r\n"
            + " LEFT JOIN (SELECT REC_ID,RECORD_INDICATOR,ID_TYPE,BATCH_IND,ADDR1,ADDR2,ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,\r\n"
            + " FURNITURE_RENT,FURNITURE_VALUE,FURNITURE_INDICATOR,AV_RENT_EMPLOYEE,AV_RENT_EMPLOYER,\r\n"
            + " HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,BENEFIT_REMARK,RESIDENCE_VALUE,\r\n"
            + " HOTEL_ACCOMMODATION,HOTEL_AMT,FUND_PAID_EMPLOYER,ACCRUED_2,DIRECTOR_FEE, \r\n"
            + " OTHER_CPFER,OTHER_CPFEE,COST_OF_HOME,INTEREST_PAYMENT,LIFE_INSURANCE,FREE_HOLIDAY, \r\n"
            + " EDUCATIOANL_EXPENSE,NON_MONETORY_AWARD,CLUD_FEE,ASSET_GAIN,VEHICLE_COST,CAR_BENEFIT1, \r\n"
            + " OTHER_BENEFIT1,TOTAL_BENEFIT,PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA, \r\n"
            + " SERVANT,DRIVER,UPKEEP,EMPCODE FROM IRDX8A WHERE [YEAR]= " + DbConn.ParamSyntax + "YEAR AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANY)I \r\n"
            + " ON EMPLOYEE.EMP_NO = I.EMPCODE \r\n"
            + " WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlValueList(item.AppendixEmployee) + "') AND BATCH_IND=" + DbConn.ParamSyntax + "BATCH";

            // OpenTable stores the result in DbConn.dbDataSet under the name dt_APPENDIX8A, and
            // the rest of the method reads and edits it there by that name.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_APPENDIX8A", param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            //Update non montory value.
            DataRow[] drw = null;
            foreach (DataRow dr in dtPayNonMontary.Rows)
            {
                // Only the first Appendix row with a matching EMP_NO receives the payroll amounts.
                drw = DbConn.dbDataSet.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + EscapeSqlValue(dr["EMP_NO"].ToString()) + "'");
                if (drw.Length != 0)
                {
                    #region Calculation based on BFIELD value.
                    // Employee-paid rent adds the absolute payroll amount, so a negative sum still
                    // increases it: 100 plus |-30| gives 130. The other fields add the signed
                    // amount.
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "AV_RENT_EMPLOYEE")
                        drw[0]["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(drw[0]["AV_RENT_EMPLOYEE"]) + Math.Abs(Convert.ToDecimal(dr["BENEFIT_IN_KIND"]));
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "DRIVER")
                        drw[0]["DRIVER"] = Convert.ToDecimal(drw[0]["DRIVER"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "INTEREST_PAYMENT")
                        drw[0]["INTEREST_PAYMENT"] = Convert.ToDecimal(drw[0]["INTEREST_PAYMENT"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "LIFE_INSURANCE")
                        drw[0]["LIFE_INSURANCE"] = Convert.ToDecimal(drw[0]["LIFE_INSURANCE"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "FREE_HOLIDAY")
                        drw[0]["FREE_HOLIDAY"] = Convert.ToDecimal(drw[0]["FREE_HOLIDAY"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "EDUCATIOANL_EXPENSE")
                        drw[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDecimal(drw[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "NON_MONETORY_AWARD")
                        drw[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(drw[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "CLUD_FEE")
                        drw[0]["CLUD_FEE"] = Convert.ToDecimal(drw[0]["CLUD_FEE"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "ASSET_GAIN")
                        drw[0]["ASSET_GAIN"] = Convert.ToDecimal(drw[0]["ASSET_GAIN"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "VEHICLE_COST")
                        drw[0]["VEHICLE_COST"] = Convert.ToDecimal(drw[0]["VEHICLE_COST"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    // The BFIELD values CAR_BENEFIT and OTHER_BENEFIT map to the columns
                    // CAR_BENEFIT1 and OTHER_BENEFIT1.
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "CAR_BENEFIT")
                        drw[0]["CAR_BENEFIT1"] = Convert.ToDecimal(drw[0]["CAR_BENEFIT1"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    if (dr["BFIELD"].ToString().Trim().ToUpper() == "OTHER_BENEFIT")
                        drw[0]["OTHER_BENEFIT1"] = Convert.ToDecimal(drw[0]["OTHER_BENEFIT1"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);

                    //Cost of home should be add to Appendix only when ISOverWriteHomeLeavePassageFromPayroll is true in IR8A parameter.
                    if (item.ISOverWriteHomeLeavePassageFromPayroll)
                    {
                        // With the overwrite flag set, the payroll sum replaces the stored cost;
                        // otherwise it is added to it. A stored 500 and a payroll 200 give 200 in
                        // the first case and 700 in the second.
                        if (dr["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                            drw[0]["COST_OF_HOME"] = Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    }
                    else
                    {
                        if (dr["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                            drw[0]["COST_OF_HOME"] = Convert.ToDecimal(drw[0]["COST_OF_HOME"]) + Convert.ToDecimal(dr["BENEFIT_IN_KIND"]);
                    }
                    #endregion

                    // Recomputed for every matched payroll row, from columns the query did not
                    // floor, so this value replaces the rounded one. For example, 2000 employer
                    // rent plus 300 furniture rent plus 100 furniture value, minus 400 paid by the
                    // employee, gives 2000.
                    decimal d1 = Convert.ToDecimal(drw[0]["AV_RENT_EMPLOYER"]) + Convert.ToDecimal(drw[0]["FURNITURE_RENT"]) + Convert.ToDecimal(drw[0]["FURNITURE_VALUE"]);
                    decimal d2 = Convert.ToDecimal(drw[0]["AV_RENT_EMPLOYEE"]);
                    drw[0]["RESIDENCE_VALUE"] = d1 - d2;
                }
            }

            //Add column;
            DataTable dtEx = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
            DataColumn dc1 = new DataColumn("G", typeof(double));
            DataColumn dc2 = new DataColumn("H", typeof(double));
            DataColumn dc3 = new DataColumn("I", typeof(double));
            DataColumn dc4 = new DataColumn("AG", typeof(double));
            dtEx.Columns.Add(dc1);
            dtEx.Columns.Add(dc2);
            dtEx.Columns.Add(dc3);
            dtEx.Columns.Add(dc4);

            //Add row data.
            if (dtEx != null && dtEx.Rows.Count > 0)
            {
                for (int i = 0; i < dtEx.Rows.Count; i++)
                {
                    DataRow dr = dtEx.Rows[i];
                    // Applied only for printed output. A postal code of 123456 becomes "
                    // (123456)", and ADDR1 gets a trailing ", " when ADDR2 is not blank.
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
                    double Part1 = 0;
                    double c = 0;
                    double d = 0;
                    double e = 0;
                    double f = 0;
                    if (dr != null)
                    {
                        // c is utilities, telephone, pager, suitcase, golf bag and camera; d is
                        // the driver; e is servant plus upkeep.
                        c = Convert.ToDouble(dr["PUBLICUTILITIES"]) + Convert.ToDouble(dr["TEL"]) + Convert.ToDouble(dr["PAGER"]) + Convert.ToDouble(dr["SUITCASE"])
                            + Convert.ToDouble(dr["GOLFBAG"]) + Convert.ToDouble(dr["CAMERA"]);
                        d = Convert.ToDouble(dr["DRIVER"]);
                        e = Convert.ToDouble(dr["SERVANT"]) + Convert.ToDouble(dr["UPKEEP"]);
                        // Hotel accommodation counts net of HOTEL_AMT, and the rest of the benefit
                        // columns are added to the residence value.
                        f = Convert.ToDouble(dr["RESIDENCE_VALUE"]) + (Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"]))
                            + Convert.ToDouble(dr["COST_OF_HOME"]) + Convert.ToDouble(dr["INTEREST_PAYMENT"]) + Convert.ToDouble(dr["LIFE_INSURANCE"])
                            + Convert.ToDouble(dr["FREE_HOLIDAY"]) + Convert.ToDouble(dr["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(dr["NON_MONETORY_AWARD"])
                            + Convert.ToDouble(dr["CLUD_FEE"]) + Convert.ToDouble(dr["ASSET_GAIN"])
                            + Convert.ToDouble(dr["VEHICLE_COST"]) + Convert.ToDouble(dr["CAR_BENEFIT1"])
                            + Convert.ToDouble(dr["OTHER_BENEFIT1"]);
                    }

                    // With c = 50, d = 0, e = 20 and f = 1000, AG is 1070.
                    Part1 = c + d + e + f;
                    dr["G"] = c;
                    dr["H"] = d;
                    dr["I"] = e;
                    dr["AG"] = Part1;
                }
            }

            for (int i = 0; i < dtEx.Rows.Count; i++)
            {
                // A blank director fee is set to 0 so that consumers of the table get a number.
                if (dtEx.Rows[i]["DIRECTOR_FEE"].ToString().Trim() == string.Empty)
                    dtEx.Rows[i]["DIRECTOR_FEE"] = 0;
                // Delete only marks the row, so Rows.Count stays the same until AcceptChanges and
                // the index loop stays stable. A row whose AG is zero has no benefits to report.
                if (Convert.ToDouble(dtEx.Rows[i]["AG"]) == 0)
                {
                    //remove the from the appendix because its all value is zero.
                    drw = DbConn.dbDataSet.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + EscapeSqlValue(dtEx.Rows[i]["EMP_NO"].ToString()) + "'");
                    if (drw.Length != 0) drw[0].Delete();
                }
            }
            // Commits the deletions, which removes the zero-total rows, and marks all the edits
            // above as unchanged.
            DbConn.dbDataSet.Tables["dt_APPENDIX8A"].AcceptChanges();
            return bResult;

        }
        #endregion
    }
}
