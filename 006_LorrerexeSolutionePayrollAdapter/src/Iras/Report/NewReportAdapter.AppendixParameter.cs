using System;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter : AbstractAdapter
    {
        /// <summary>
        /// GetAppendixParameter
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="item"></param>
        /// <param name="sMsg"></param>
        /// <returns></returns>
        public bool GetAppendixParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sMsg)
        {
            // Initialise parameter.
            sCompanyCode = item.sCompanyCode;

            // Failures below are reported through the sErrMsg field, copied from DbConn.ErrMsg,
            // and sMsg is not set again after this line.
            sMsg = "";
            // objcom is used twice: for DistinctColumns on the medical amounts, and as an argument
            // to GetMedicalBenefit.
            CommonAdapter objcom = new CommonAdapter();
            // sRound is placed directly in front of an opening parenthesis in several SQL
            // expressions. When it is empty, the text becomes plain nesting such as
            // ISNULL((SUM(x)),0). When it is "FLOOR", it becomes ISNULL(FLOOR(SUM(x)),0). For
            // example, 123.75 stays 123.75 without rounding and becomes 123 with rounding.
            string sRound = "";
            int iCount = 0;
            if (item.bIsRound == true)
            {
                sRound = "FLOOR";
            }

            DataTable dtEmployee = new DataTable();
            // AppendixEmployee is one string whose values are separated by "','". The surrounding
            // quotes complete the IN list, so "E1','E2" yields IN ('E1','E2'). This table is only
            // passed to GetResidentValue further down.
            sSQL = "SELECT HIRED_DATE,TERMINATION_DATE,EMP_NO FROM EMPLOYEE WHERE EMP_NO IN ('" + SqlTextList(item.AppendixEmployee) + "')";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtEmployee);
            // At this point nothing has been written, so returning false leaves the database
            // unchanged.
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The table is named so that it can be registered in the shared dataset under
            // "dt_Authorized" below.
            DataTable Dt_Authorized = new DataTable("dt_Authorized");
            // For a specific company code, the match also requires that company. For "ALL", only
            // the year and the registration number are matched. In both cases only the first
            // returned row is used.
            if (sCompanyCode != "ALL")
                sSQL = @" SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,IS_OVERWRITE_HLP,I.DESIGNATION,A.Address1,A.Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]='" + SqlText(item.sYear) + @"' AND C.RegistrationNumber='" + SqlText(item.sRCBNo) + "' AND C.CompanyCode = '" + SqlText(sCompanyCode) + "' AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND I.CO_REG = C.RegistrationNumber";
            else
                sSQL = @" SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,IS_OVERWRITE_HLP,I.DESIGNATION,A.Address1,A.Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]='" + SqlText(item.sYear) + @"' AND C.RegistrationNumber='" + SqlText(item.sRCBNo) + "' AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND I.CO_REG = C.RegistrationNumber";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref Dt_Authorized);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // DataSet.Tables.Add throws on a duplicate table name, so on a repeat call with
                // the same DbConn the earlier table stays and this new one is not added.
                if (!DbConn.dbDataSet.Tables.Contains("dt_Authorized"))
                {
                    Dt_Authorized.PrimaryKey = new DataColumn[] { Dt_Authorized.Columns["CompanyName"] };
                    DbConn.dbDataSet.Tables.Add(Dt_Authorized);
                }

                // Only "T" turns a flag on; any other value, including empty, leaves it off.
                // When no authorised signatory is found, both flags stay off.
                item.bAutoComputeResidentValue = (Dt_Authorized.Rows.Count > 0 && Dt_Authorized.Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T") ? true : false;
                // This flag decides below whether a COST_OF_HOME amount from payroll replaces the
                // stored value or is added to it.
                item.ISOverWriteHomeLeavePassageFromPayroll = (Dt_Authorized.Rows.Count > 0 && Dt_Authorized.Rows[0]["IS_OVERWRITE_HLP"].ToString() == "T") ? true : false;

                // For batch "A" these tables stay empty. The benefit merge loop below then does
                // nothing, and the medical merge is skipped.
                DataTable dt_BenefitInKind = new DataTable();
                DataTable DtMedical = new DataTable();
                DataTable Dt_MedicalAmount = new DataTable();
                DataTable Dt_MedicalResult;
                // Batch "A" skips every payroll read, placeholder insert and resident-value step.
                // Its appendix table shows only what is already stored in IRDX8A.
                if (item.sBatchIndicator != "A")
                {
                    //Grab the benefit in kind amounts from payroll
                    sSQL = @" SELECT P.EMPCODE EMP_NO, ISNULL(" + sRound + "(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + @")),0)BENEFIT_IN_KIND,A.BFIELD 
 FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('" + SqlTextList(item.AppendixEmployee) + @"') 
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) 
 AND P.PERIOD BETWEEN '" + SqlText(item.sFromPeriod) + @"' AND '" + SqlText(item.sToPeriod) + @"'
 AND P.TRANSTYPE IN('ALLOW') 
 AND P.PAYCODE IN ('" + SqlTextList(item.sPayCodeBenefitInKind) + @"') 
 AND P.PAYCODE = A.ALLOW_CODE 
 AND P.COMPANY = '" + SqlText(item.sCompanyCode) + @"'
 AND A.[YEAR]='" + SqlText(item.sYear) + @"' GROUP BY EMPCODE,A.BFIELD ORDER BY EMP_NO";

                    // Replace runs on the finished SQL text, so every occurrence of "P.AMT_EE"
                    // becomes "P.CV_AMT_EE", including inside the Query.Decrypt expression.
                    if (PayrollSession.sMultiCurrency == "MULTI")
                    {
                        sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
                    }

                    // The result has one row per employee and BFIELD, ordered by EMP_NO. Trial
                    // runs are excluded, and the period range is inclusive at both ends because
                    // the query uses BETWEEN.
                    bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_BenefitInKind);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }

                    if (dt_BenefitInKind != null && dt_BenefitInKind.Rows.Count > 0)
                    {
                        // Each row is checked on its own, so an employee with several BFIELD rows
                        // gets one count query per row.
                        for (int i = 0; i < dt_BenefitInKind.Rows.Count; i++)
                        {
                            // HaveRevisionQuery appends extra filter text built from the batch
                            // indicator and the revision, so the count matches the same batch
                            // scope as the appendix query.
                            sSQL = @"SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = '" + SqlText(dt_BenefitInKind.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND [YEAR]='" + SqlText(item.sYear) + @"' AND REC_ID = '1'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND COMPANYCODE='" + SqlText(item.sCompanyCode) + "'";
                            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);
                            if (!bResult)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            // The appendix query below keeps only employees whose joined IRDX8A
                            // row has the requested BATCH_IND. An employee with no such row would
                            // be dropped there, together with their payroll amounts. A summed
                            // amount of 0 does not trigger an insert.
                            if (iCount == 0)
                            {
                                //Benefit in kind is not zero
                                if (Convert.ToDecimal(dt_BenefitInKind.Rows[i]["BENEFIT_IN_KIND"]) != 0)
                                    InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dt_BenefitInKind.Rows[i]["EMP_NO"].ToString().Trim());
                            }
                        }
                    }

                    //Medical value is for getting medical benefit
                    Dt_MedicalAmount = GetMedicalAmount(DbConn, bWithTrans, item);

                    // DistinctColumns is called with EMP_NO as the key list and AMOUNT as the
                    // value list, and its rows are read back through those two columns.
                    if (Dt_MedicalAmount != null && Dt_MedicalAmount.Rows.Count > 0)
                        DtMedical = objcom.DistinctColumns(Dt_MedicalAmount, new System.Collections.Generic.List<string>() { "EMP_NO" },
                            new System.Collections.Generic.List<string>() { "AMOUNT" });

                    if (DtMedical != null && DtMedical.Rows.Count > 0)
                    {
                        for (int i = 0; i < DtMedical.Rows.Count; i++)
                        {
                            // Like the payroll check above, this count filters on
                            // company code.
                            sSQL = @"SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = '" + SqlText(DtMedical.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND [YEAR]='" + SqlText(item.sYear) + @"' AND REC_ID = '1'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND COMPANYCODE='" + SqlText(item.sCompanyCode) + "'";
                            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);
                            if (!bResult)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            // The insert rule is the same as for benefit-in-kind: no REC_ID '1'
                            // row in this scope and a non-zero AMOUNT.
                            if (iCount == 0)
                            {
                                if (Convert.ToDecimal(DtMedical.Rows[i]["AMOUNT"]) != 0)
                                    InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, DtMedical.Rows[i]["EMP_NO"].ToString().Trim());
                            }
                        }
                    }
                    // Only DtMedical is released here. Dt_MedicalAmount is kept because it is
                    // passed again to GetMedicalBenefit after the appendix table is loaded.
                    DtMedical = null;

                    //To grab the Resident Value.                           
                    if (item.bAutoComputeResidentValue == true)
                    {
                        // This runs only when the signatory row set AUTO_COMPUTE_RESIDENCE to "T",
                        // and it runs before the appendix query below. It receives the hire and
                        // termination dates loaded at the start.
                        bResult = GetResidentValue(DbConn, bWithTrans, dtEmployee, item.sYear, item.AppendixEmployee, "", item.sBatchIndicator, true, item.sCompanyCode, item.iRevision);
                    }
                }

                //Create a database table to store the Appendix information.
                sSQL = @"SELECT  EMPLOYEE.EMP_NO,REC_ID,RECORD_INDICATOR,ID_TYPE,RTRIM(EMPLOYEE.E_PASS)E_PASS, 
 EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,EMPLOYEE.PASSPORT_NO,EMPLOYEE.EMP_PASS_AC_NO,
 I.ADDR1,I.ADDR2,I.ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + SqlText(item.sYear) + @"12')= CODE.CODE)OCCUPATION,
 I.OCCP_FROM,I.OCCP_TO,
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
 ISNULL(" + sRound + @"(RESIDENCE_VALUE),0)RESIDENCE_VALUE,
 ISNULL(" + sRound + @"(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, 
 ISNULL(" + sRound + @"(HOTEL_AMT),0)HOTEL_AMT, 
 ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, 
 ISNULL(ACCRUED_2,0)ACCRUED_2, 
 ISNULL(" + Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + @",0)DIRECTOR_FEE, 
 ISNULL(OTHER_CPFER,0)OTHER_CPFER, 
 ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, 
 ISNULL(" + sRound + @"(COST_OF_HOME),0)COST_OF_HOME, 
 ISNULL(" + sRound + @"(INTEREST_PAYMENT),0)INTEREST_PAYMENT, 
 ISNULL(" + sRound + @"(LIFE_INSURANCE),0)LIFE_INSURANCE, 
 ISNULL(" + sRound + @"(FREE_HOLIDAY),0)FREE_HOLIDAY, 
 ISNULL(" + sRound + @"(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE, 
 ISNULL(" + sRound + @"(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD, 
 ISNULL(" + sRound + @"(CLUD_FEE),0)CLUD_FEE, 
 ISNULL(" + sRound + @"(ASSET_GAIN),0)ASSET_GAIN, 
 ISNULL(" + sRound + @"(VEHICLE_COST),0)VEHICLE_COST, 
 ISNULL(" + sRound + @"(CAR_BENEFIT1),0)CAR_BENEFIT1, 
 ISNULL(" + sRound + @"(OTHER_BENEFIT1),0)OTHER_BENEFIT1, 
 ISNULL(" + sRound + @"(TOTAL_BENEFIT),0)TOTAL_BENEFIT,
 ISNULL(" + sRound + @"(PUBLICUTILITIES),0)PUBLICUTILITIES, 
 ISNULL(" + sRound + @"(TEL),0)TEL, 
 ISNULL(" + sRound + @"(PAGER),0)PAGER, 
 ISNULL(" + sRound + @"(SUITCASE),0)SUITCASE, 
 ISNULL(" + sRound + @"(GOLFBAG),0)GOLFBAG, 
 ISNULL(" + sRound + @"(CAMERA),0)CAMERA, 
 ISNULL(" + sRound + @"(SERVANT),0)SERVANT, 
 ISNULL(" + sRound + @"(DRIVER),0)DRIVER, 
 ISNULL(" + sRound + @"(UPKEEP),0)UPKEEP,BATCH_IND, 
 EMPCODE FROM EMPLOYEE  
 LEFT JOIN (SELECT REC_ID,RECORD_INDICATOR,ID_TYPE,BATCH_IND,ADDR1,ADDR2,ADDR3,POSTAL,OCCP_FROM,OCCP_TO,NO_OF_DAY,NO_OF_EMP_SHARE,
 FURNITURE_RENT,FURNITURE_VALUE,FURNITURE_INDICATOR,AV_RENT_EMPLOYEE,AV_RENT_EMPLOYER,
 HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,BENEFIT_REMARK,RESIDENCE_VALUE,
 HOTEL_ACCOMMODATION,HOTEL_AMT,FUND_PAID_EMPLOYER,ACCRUED_2,DIRECTOR_FEE, 
 OTHER_CPFER,OTHER_CPFEE,COST_OF_HOME,INTEREST_PAYMENT,LIFE_INSURANCE,FREE_HOLIDAY, 
 EDUCATIOANL_EXPENSE,NON_MONETORY_AWARD,CLUD_FEE,ASSET_GAIN,VEHICLE_COST,CAR_BENEFIT1, 
 OTHER_BENEFIT1,TOTAL_BENEFIT,PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA, 
 SERVANT,DRIVER,UPKEEP,EMPCODE,REVISION FROM IRDX8A WHERE [YEAR]= '" + SqlText(item.sYear) + @"' AND COMPANYCODE='" + SqlText(item.sCompanyCode) + @"')I 
 ON EMPLOYEE.EMP_NO = I.EMPCODE 
 WHERE EMPLOYEE.EMP_NO IN ('" + SqlTextList(item.AppendixEmployee) + @"') AND BATCH_IND='" + SqlText(item.sBatchIndicator) + @"'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision);
                // OpenTable registers the result as "dt_APPENDIX8A" in DbConn.dbDataSet. Amount
                // columns are wrapped in ISNULL(...,0), so the Convert calls below never see
                // DBNull for them. OCCUPATION is looked up for period year followed by "12", for
                // example "YYYY12". The BATCH_IND filter sits on the joined IRDX8A column, so
                // employees without a matching IRDX8A row are excluded.
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_APPENDIX8A");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {

                    // Dt is the same object as the dataset table, so edits made through either
                    // name land in the dataset.
                    DataTable Dt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                    DataRow[] Dr = null;
                    //To Update the Benefit In kind from Benefit table                                     
                    foreach (DataRow rw in dt_BenefitInKind.Rows)
                    {

                        Dr = DbConn.dbDataSet.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + rw["EMP_NO"] + "'");
                        if (Dr.Length != 0)
                        {
                            // AV_RENT_EMPLOYEE adds the absolute value, so a payroll amount of
                            // -500 raises the column by 500.
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "AV_RENT_EMPLOYEE") Dr[0]["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(Dr[0]["AV_RENT_EMPLOYEE"]) + System.Math.Abs(Convert.ToDecimal(rw["BENEFIT_IN_KIND"]));
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "DRIVER") Dr[0]["DRIVER"] = Convert.ToDecimal(Dr[0]["DRIVER"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "INTEREST_PAYMENT") Dr[0]["INTEREST_PAYMENT"] = Convert.ToDecimal(Dr[0]["INTEREST_PAYMENT"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "LIFE_INSURANCE") Dr[0]["LIFE_INSURANCE"] = Convert.ToDecimal(Dr[0]["LIFE_INSURANCE"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "FREE_HOLIDAY") Dr[0]["FREE_HOLIDAY"] = Convert.ToDecimal(Dr[0]["FREE_HOLIDAY"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "EDUCATIOANL_EXPENSE") Dr[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDecimal(Dr[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "NON_MONETORY_AWARD") Dr[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(Dr[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "CLUD_FEE") Dr[0]["CLUD_FEE"] = Convert.ToDecimal(Dr[0]["CLUD_FEE"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "ASSET_GAIN") Dr[0]["ASSET_GAIN"] = Convert.ToDecimal(Dr[0]["ASSET_GAIN"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "VEHICLE_COST") Dr[0]["VEHICLE_COST"] = Convert.ToDecimal(Dr[0]["VEHICLE_COST"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "CAR_BENEFIT") Dr[0]["CAR_BENEFIT1"] = Convert.ToDecimal(Dr[0]["CAR_BENEFIT1"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            if (rw["BFIELD"].ToString().Trim().ToUpper() == "OTHER_BENEFIT") Dr[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(Dr[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            // Suppose the stored COST_OF_HOME is 800 and payroll holds 300. With
                            // overwrite on, the column becomes 300. With overwrite off, it becomes
                            // 1100. The "+ 0" leaves the value unchanged.
                            if (item.ISOverWriteHomeLeavePassageFromPayroll == true)
                            {
                                if (rw["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME") Dr[0]["COST_OF_HOME"] = Convert.ToDecimal(rw["BENEFIT_IN_KIND"]) + 0;
                            }
                            else
                            {
                                if (rw["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME") Dr[0]["COST_OF_HOME"] = Convert.ToDecimal(Dr[0]["COST_OF_HOME"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                            }

                            // RESIDENCE_VALUE is recomputed here for every matched payroll row,
                            // replacing the value read by the query, and it is not passed through
                            // FLOOR. For example, employer rent 2000 plus furniture rent 300 plus
                            // furniture value 100, minus employee rent 600, gives 1800.
                            decimal X = Convert.ToDecimal(Dr[0]["AV_RENT_EMPLOYER"]) + Convert.ToDecimal(Dr[0]["FURNITURE_RENT"]) + Convert.ToDecimal(Dr[0]["FURNITURE_VALUE"]) ;
                            decimal Y = Convert.ToDecimal(Dr[0]["AV_RENT_EMPLOYEE"]) ;

                            Dr[0]["RESIDENCE_VALUE"] = X - Y;
                        }
                    }

                    //To Update the Medical Benefit From P_HTRX table 
                    if (item.sBatchIndicator != "A")
                    {
                        // GetMedicalBenefit receives the medical amounts, an empty table and the
                        // appendix table. Its rows are read through the same EMP_NO, BFIELD and
                        // BENEFIT_IN_KIND columns as the payroll rows and merged the same way.
                        Dt_MedicalResult = GetMedicalBenefit(DbConn, Dt_MedicalAmount, new DataTable(), Dt, bWithTrans, item, true, objcom);
                        if (Dt_MedicalResult != null && Dt_MedicalResult.Rows.Count > 0)
                        {
                            Dr = null;
                            foreach (DataRow rw in Dt_MedicalResult.Rows)
                            {
                                Dr = Dt.Select("EMP_NO='" + rw["EMP_NO"] + "'");
                                if (Dr.Length != 0)
                                {
                                    // As in the payroll merge, AV_RENT_EMPLOYEE takes the absolute
                                    // value of the amount.
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "AV_RENT_EMPLOYEE") Dr[0]["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(Dr[0]["AV_RENT_EMPLOYEE"]) + System.Math.Abs(Convert.ToDecimal(rw["BENEFIT_IN_KIND"]));
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "DRIVER") Dr[0]["DRIVER"] = Convert.ToDecimal(Dr[0]["DRIVER"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "INTEREST_PAYMENT") Dr[0]["INTEREST_PAYMENT"] = Convert.ToDecimal(Dr[0]["INTEREST_PAYMENT"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "LIFE_INSURANCE") Dr[0]["LIFE_INSURANCE"] = Convert.ToDecimal(Dr[0]["LIFE_INSURANCE"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "FREE_HOLIDAY") Dr[0]["FREE_HOLIDAY"] = Convert.ToDecimal(Dr[0]["FREE_HOLIDAY"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "EDUCATIOANL_EXPENSE") Dr[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDecimal(Dr[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "NON_MONETORY_AWARD") Dr[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(Dr[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "CLUD_FEE") Dr[0]["CLUD_FEE"] = Convert.ToDecimal(Dr[0]["CLUD_FEE"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "ASSET_GAIN") Dr[0]["ASSET_GAIN"] = Convert.ToDecimal(Dr[0]["ASSET_GAIN"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "VEHICLE_COST") Dr[0]["VEHICLE_COST"] = Convert.ToDecimal(Dr[0]["VEHICLE_COST"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "CAR_BENEFIT") Dr[0]["CAR_BENEFIT1"] = Convert.ToDecimal(Dr[0]["CAR_BENEFIT1"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (rw["BFIELD"].ToString().Trim().ToUpper() == "OTHER_BENEFIT") Dr[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(Dr[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    if (item.ISOverWriteHomeLeavePassageFromPayroll == true)
                                    {
                                        // When overwriting home leave passage from payroll, a
                                        // COST_OF_HOME medical result row replaces the stored
                                        // value instead of adding to it.
                                        if (rw["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME") Dr[0]["COST_OF_HOME"] = Convert.ToDecimal(rw["BENEFIT_IN_KIND"]) + 0;
                                    }
                                    else
                                    {
                                        if (rw["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME") Dr[0]["COST_OF_HOME"] = Convert.ToDecimal(Dr[0]["COST_OF_HOME"]) + Convert.ToDecimal(rw["BENEFIT_IN_KIND"]);
                                    }

                                    // The same recomputation as in the payroll merge runs again,
                                    // so RESIDENCE_VALUE reflects any AV_RENT_EMPLOYEE amount
                                    // added from the medical result.
                                    decimal X = Convert.ToDecimal(Dr[0]["AV_RENT_EMPLOYER"]) + Convert.ToDecimal(Dr[0]["FURNITURE_RENT"]) + Convert.ToDecimal(Dr[0]["FURNITURE_VALUE"]) ;
                                    decimal Y = Convert.ToDecimal(Dr[0]["AV_RENT_EMPLOYEE"]) ;

                                    Dr[0]["RESIDENCE_VALUE"] = X - Y;
                                }
                            }
                        }
                    }

                    // These four Double columns receive the per-row totals computed below. They
                    // are added even when the table has no rows.
                    DataColumn dcExampleCol1 = new DataColumn("G", typeof(System.Double));
                    DataColumn dcExampleCol2 = new DataColumn("H", typeof(System.Double));
                    DataColumn dcExampleCol3 = new DataColumn("I", typeof(System.Double));
                    DataColumn dcExampleCol4 = new DataColumn("AG", typeof(System.Double));
                    Dt.Columns.Add(dcExampleCol1);
                    Dt.Columns.Add(dcExampleCol2);
                    Dt.Columns.Add(dcExampleCol3);
                    Dt.Columns.Add(dcExampleCol4);

                    if (Dt != null && Dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < Dt.Rows.Count; i++)
                        {
                            DataRow dr = Dt.Rows[i];
                            // For output other than e-submission, a non-blank POSTAL value gets a
                            // leading space and parentheses, so "123456" becomes " (123456)".
                            // ADDR1 gets a trailing ", " when ADDR2 is not blank, so the two print
                            // on one line.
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

                            // The totals are computed as doubles, while the merges above used
                            // decimal arithmetic.
                            double G = 0;
                            double H = 0;
                            double I = 0;
                            double AG = 0;
                            double ro = 0;
                            if (dr != null)
                            {
                                G = Convert.ToDouble(dr["PUBLICUTILITIES"]) + Convert.ToDouble(dr["TEL"]) + Convert.ToDouble(dr["PAGER"]) + Convert.ToDouble(dr["SUITCASE"]) + Convert.ToDouble(dr["GOLFBAG"]) + Convert.ToDouble(dr["CAMERA"]);
                                H = Convert.ToDouble(dr["DRIVER"]);
                                I = Convert.ToDouble(dr["SERVANT"]) + Convert.ToDouble(dr["UPKEEP"]);
                                ro = (Convert.ToDouble(dr["RESIDENCE_VALUE"]) + (Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"]))) + Convert.ToDouble(dr["COST_OF_HOME"]) + Convert.ToDouble(dr["INTEREST_PAYMENT"]) + Convert.ToDouble(dr["LIFE_INSURANCE"]) + Convert.ToDouble(dr["FREE_HOLIDAY"]) + Convert.ToDouble(dr["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(dr["NON_MONETORY_AWARD"]) + Convert.ToDouble(dr["CLUD_FEE"]) + Convert.ToDouble(dr["ASSET_GAIN"]) + Convert.ToDouble(dr["VEHICLE_COST"]) + Convert.ToDouble(dr["CAR_BENEFIT1"]) + Convert.ToDouble(dr["OTHER_BENEFIT1"]);
                            }
                            // For example, G 100, H 200, I 50 and ro 1000 give an AG of 1350.
                            AG = G + H + I + ro;
                            dr["G"] = G;
                            dr["H"] = H;
                            dr["I"] = I;
                            dr["AG"] = AG;
                        }
                    }
                    for (int j = 0; j < Dt.Rows.Count; j++)
                    {
                        // A blank DIRECTOR_FEE is set to 0 before the row is checked for deletion.
                        if (Dt.Rows[j]["DIRECTOR_FEE"].ToString().Trim() == string.Empty) Dt.Rows[j]["DIRECTOR_FEE"] = 0;

                        // A row whose AG total is 0 is deleted, so employees with no computed
                        // benefit leave the appendix. Delete only marks the row, so Rows.Count and
                        // the index j stay stable until AcceptChanges.
                        if (Convert.ToDouble(Dt.Rows[j]["AG"]) == 0)
                        {
                            DataRow[] drR = DbConn.dbDataSet.Tables["dt_APPENDIX8A"].Select("EMP_NO='" + Dt.Rows[j]["EMP_NO"] + "' AND REC_ID='" + Dt.Rows[j]["REC_ID"] + "'");
                            if (drR.Length != 0) drR[0].Delete();
                        }
                    }
                    // AcceptChanges removes the rows marked as deleted and marks every remaining
                    // edit, including merges, totals and address formatting, as unchanged.
                    DbConn.dbDataSet.Tables["dt_APPENDIX8A"].AcceptChanges();
                    // bResult here holds the true value from OpenTable.
                    return bResult;
                }
            }
        }

        /// <summary>
        /// Writes one minimal IRDX8A row for an employee so that the appendix query, which requires
        /// a matching BATCH_IND, includes that employee. It overwrites the shared sSQL and bResult
        /// fields, which is why each caller rebuilds sSQL before its next query. It returns false
        /// with sErrMsg set when the insert fails.
        /// </summary>
        protected bool InsertIRDX8ARecordForBenefitIndind(ref DbConnect Dbconn, bool bWithTrans, CommonClass item, string empno)
        {
            // The record is written with REC_ID '1', the batch indicator and the revision;
            // text fields get "NA" placeholders.
            sSQL = @"INSERT INTO IRDX8A 
 ([EMPCODE], 
 [YEAR], 
 [REC_ID], 
 [GRATUITY_REMARK], 
 [DETAIL_SHARE], 
 [BENEFIT_REMARK], 
 [LUMPSUM_DESC1], 
 [LUMPSUM_DESC2], 
 [TAX_REMARK], 
 [NO_OF_EMP_SHARE], 
 [ID_TYPE],
 [BATCH_IND],
 [REVISION],
 [COMPANYCODE],
 [INCOME_TAX]) 
 VALUES('" + SqlText(empno) + @"', 
 '" + SqlText(item.sYear) + @"', 
 '1', 
 'NA',
 'NA',
 'NA',
 'NA',
 'NA',
 'NA',
 '0',
 'F',
 '" + SqlText(item.sBatchIndicator) + @"', 
 '" + item.iRevision.ToString() + @"', 
 '" + SqlText(item.sCompanyCode) + @"',
 'N');";
            // ExecuteNonQuery runs under the caller's transaction choice, so with bWithTrans set
            // the row commits or rolls back together with the caller's other writes.
            bResult = Dbconn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = Dbconn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Escapes a single value for use inside a quoted SQL literal.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Null becomes "", and each single quote is doubled, so "it's" becomes "it''s" inside
            // the surrounding quotes.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Escapes each value of a list joined with "','" for use inside a quoted SQL IN list.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static string SqlTextList(string list)
        {
            if (list == null) return "";
            // The list is split on the "','" separator, each piece is escaped, and the pieces are
            // rejoined. For example, "A1','B'2" becomes "A1','B''2". A null list gives "", so the
            // IN list holds one empty literal.
            return string.Join("','", list.Split(new[] { "','" }, StringSplitOptions.None).Select(s => SqlText(s)));
        }
    }
}
