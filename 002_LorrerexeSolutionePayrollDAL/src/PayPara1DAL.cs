/*
 * Reads and writes payroll parameter rows in PAYPARA1, one row per profile code, and also footer
 * messages in REPORT_FOOTER and per-profile entries in PPARA_LV. Most methods follow one pattern:
 * build SQL with @ placeholders, replace every @ with the connection's ParamSyntax, fill the
 * shared param dictionary with keys built the same way, then pass both to DbConnect's
 * ExecuteNonQuery, ExecuteScalar or FillTable. The caller owns the DbConnect, most statements run
 * inside its dbTrans, and this class never commits or rolls back. After a call, most methods turn
 * a non-empty dbconn.ErrMsg into an exception. Insert, Update and a few others add columns by
 * country string or customer code, so their SQL text and parameters must change together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil; using BO = Lorrerex.eSolution.ePayroll.BO; using Lorrerex.eSolution.Class;
namespace Lorrerex.eSolution.ePayroll.DAL {
    /// <summary>
    /// Holds no state between calls except the reused param field. Every method takes the DbConnect
    /// to use, so one instance can serve several connections in turn. A method only touches the
    /// connection while it runs.
    /// </summary>
    public class PayPara1DAL {
        /// <summary>
        /// Shared scratch dictionary of parameter values. Each method replaces it with a new
        /// dictionary before executing, and most methods set it back to null in their finally
        /// block. A value left here from an earlier call is never reused, because it is overwritten
        /// before use.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// The SQL strings in this class write PAYPARA1 out in full rather than building the name
        /// from this constant.
        /// </summary>
        public const string tablename = "PAYPARA1";
        /// <summary>
        /// Used only by GetNplSetting, as a parameter value for the INFORMATION_SCHEMA existence
        /// check. The PPARA_LV statements themselves write the name out in full.
        /// </summary>
        public const string tablename2 = "PPARA_LV";
        public PayPara1DAL() { }

        /// <summary>
        /// Creates the PAYPARA1 row for systemsetting.Profile.Code. The SQL has a fixed set of
        /// columns, plus optional groups chosen by systemsetting.Query.Country and by
        /// CustomizeCompany. Country tests are exact, case-sensitive string comparisons, so
        /// "Malaysia" matches no branch and gets only the fixed columns. CustomizeCompany defaults
        /// to null, and null matches no customer branch. The returned int is the local returnval,
        /// which this method does not change after setting it to 0.
        /// </summary>
        public int Insert(BO.SystemSetting systemsetting, DbConnect dbconn, string CustomizeCompany = null) {
            int returnval = 0;
            // The column list and the VALUES list are built from the same sequence of conditional
            // fragments in the same order. Values match columns by position, so a column added to
            // one fragment needs its placeholder at the same spot in the matching values fragment.
            // Example: Country "SINGAPORE" and no customer code give columns ending
            // "[AUTOLOCKPERIOD],[AUTO_BAOT],[EMS_REQUIRED_APPROVAL],[EMS_APPROVAL_EMAIL],RETENTION_YEAR".
            // The values then end
            // "@AUTOLOCKPERIOD,@AUTO_BAOT,@EmsApproval,@EmailAlert,@RETENTION_YEAR". The country
            // fragments exclude each other, and the last fragment needs both INDONESIA and the
            // second customer code.
            string query = @" INSERT INTO PAYPARA1 
 ([PROFILECODE],[PROFILEDESC],[G_DATEFORMAT],[PROBATION_PRD],[LINK_LEAVE],[LINK_CLAIM],[PAY_MESSAGE1],[PAY_MESSAGE2], 
 [ANNUALCODE],[CODE7],[IS_MALAYSIA_PAYROLL],[CP38_CODE],[RETIRE_AGE],[CODE2],[LOCAL_CURR_CODE], 
 [AUTO_ALLW],[AUTO_CONFIRMATION],[DEDUCT_MID_CPF],[CODE10],[CODE4],[CODE16],[ADDFUND],[ISINCPREFIXS], 
 [IS_HIRE_TRMT_PRORATE],[ENABLE_SC_INJECT],[ENABLE_CFUND],[DEFAULT_BFACTOR],[HIRE_TERMINATE_PRORATE],[HIRE_TRMT_FLATDAY],[OEA_IRA],  
 [MVC],[NVCCAP],[NVCROUND],[DEF_MVCP],[CODE9],[MSOMAX],[MSOADDMAX],  
 [HIRED_AGE],[HRS_WRK_PERYR],[DAYRATE_FMLR_CODE],[NPLRATE_FMLR_CODE],[PREMIUM],[OTRATE_FMLR_CODE],[CODE6],  
 [OT_CEILING_BASIC],[OT_CEILING_MIN],[OT_CEILING_MAX],[CODE5],[SHF_AVG_MTH],[CODE12],[CODE15],  
 [ON_NPL],[ON_NPLHOUR],[ON_ABSENT],[ON_SHF],[ON_RESTDAY],[ON_OT],[RESTDAY_FUND],[CODE8],[CODE20],[CODE19],[AUTOLOCKPERIOD]" +
(
systemsetting.Query.Country == "INDONESIA" ? ",DEDUCT_MID_JST,JAMSOS_EE,JAMSOS_ER,JAMSOS_IT, CUST_INCO_JST,CUST_JOB_TITLE,CUST_JKK_JHT_JKM,CUST_NO_JAMSOSEE,CUST_TAX_ADJ,CUST_PRORATE_TAX,TAX_REFUND,INCO_BY_MONTHLY_YTD" : ""
)+
(
systemsetting.Query.Country == "MALAYSIA" ? ",DEDUCT_MID_SOCSO,DEDUCT_MID_EIS,EPF_NO_ROUND,IS_COMP_EOFVOL,VOL_ROUND_METHOD, NO_MTH_SALARY,AUDIT,USER_DEFINE_DAY,[AUTO_BAOT],IS_FORMULA_RATE_HOUR_NPL" : ""
)+
(
systemsetting.Query.Country == "SINGAPORE" ? ",[AUTO_BAOT],[EMS_REQUIRED_APPROVAL],[EMS_APPROVAL_EMAIL],RETENTION_YEAR" : ""
)+
(
CustomizeCompany == "CHEERS" ? ",[PUBLIC_HOLIDAY],[DIS_CAPP],[DIS_REIMBUST]" : ""
)+
(CustomizeCompany == "PPS" && systemsetting.Query.Country == "INDONESIA" ? ",[PAY_MESSAGE3],[PAY_MESSAGE4],[PAY_MESSAGE5]" : "")+
@"
 )
 Values(
 @PROFILECODE,@PROFILEDESC,@G_DATEFORMAT,@PROBATION_PRD,@LINK_LEAVE,@LINK_CLAIM,@PAY_MESSAGE1,@PAY_MESSAGE2,
 @ANNUALCODE,@CODE7,@IS_MALAYSIA_PAYROLL,@CP38_CODE,@RETIRE_AGE,@CODE2,@LOCAL_CURR_CODE,
 @AUTO_ALLW,@AUTO_CONFIRMATION,@DEDUCT_MID_CPF,@CODE10,@CODE4,@CODE16,@ADDFUND,@ISINCPREFIXS, 
 @IS_HIRE_TRMT_PRORATE,@ENABLE_SC_INJECT,@ENABLE_CFUND,@DEFAULT_BFACTOR,@HIRE_TERMINATE_PRORATE,@HIRE_TRMT_FLATDAY,@OEA_IRA, 
 @MVC,@NVCCAP,@NVCROUND,@DEF_MVCP,@CODE9,@MSOMAX,@MSOADDMAX, 
 @HIRED_AGE,@HRS_WRK_PERYR,@DAYRATE_FMLR_CODE,@NPLRATE_FMLR_CODE,@PREMIUM,@OTRATE_FMLR_CODE,@CODE6,
 @OT_CEILING_BASIC,@OT_CEILING_MIN,@OT_CEILING_MAX,@CODE5,@SHF_AVG_MTH,@CODE12,@CODE15, 
 @ON_NPL,@ON_NPLHOUR,@ON_ABSENT,@ON_SHF,@ON_RESTDAY,@ON_OT,@RESTDAY_FUND,@CODE8,@CODE20,@CODE19,@AUTOLOCKPERIOD" +
(
systemsetting.Query.Country == "INDONESIA" ? ",@DEDUCT_MID_JST,@JAMSOS_EE,@JAMSOS_ER,@JAMSOS_IT, @CUST_INCO_JST,@CUST_JOB_TITLE,@CUST_JKK_JHT_JKM,@CUST_NO_JAMSOSEE,@CUST_TAX_ADJ,@CUST_PRORATE_TAX,@TAX_REFUND,@INCO_BY_MONTHLY_YTD" : ""
)+
(
systemsetting.Query.Country == "MALAYSIA" ? ",@DEDUCT_MID_SOCSO,@DEDUCT_MID_EIS,@EPF_NO_ROUND,@IS_COMP_EOFVOL,@VOL_ROUND_METHOD, @NO_MTH_SALARY,@AUDIT,@USER_DEFINE_DAY,@AUTO_BAOT,@IS_FORMULA_RATE_HOUR_NPL" : ""
)+
(
systemsetting.Query.Country == "SINGAPORE" ? ",@AUTO_BAOT,@EmsApproval,@EmailAlert,@RETENTION_YEAR" : ""
)+
(
CustomizeCompany == "CHEERS" ? ",@PUBLIC_HOLIDAY,@DIS_CAPP,@DIS_REIMBUST" : ""
)+
(CustomizeCompany == "PPS" && systemsetting.Query.Country == "INDONESIA" ? ",@PAY_MESSAGE3,@PAY_MESSAGE4,@PAY_MESSAGE5" : "")+
@"
 )";
            // Rewrites every @ in the finished SQL, including those in the optional fragments,
            // into the provider's parameter prefix. The dictionary keys below are built as
            // ParamSyntax plus the bare name, so they line up. For example, if ParamSyntax were
            // ":", @PROFILECODE would become :PROFILECODE, matching the key ":PROFILECODE". Any
            // literal @ added to this SQL later would be rewritten too.
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax + "PROFILECODE",systemsetting.Profile.Code},{dbconn.ParamSyntax +"PROFILEDESC",systemsetting.Profile.Name},
                {dbconn.ParamSyntax +"G_DATEFORMAT",systemsetting.dateformat},{dbconn.ParamSyntax +"PROBATION_PRD",systemsetting.probationperiod},
                {dbconn.ParamSyntax +"LINK_LEAVE",systemsetting.linkleave},{dbconn.ParamSyntax +"LINK_CLAIM",systemsetting.linkclaim},
                {dbconn.ParamSyntax +"PAY_MESSAGE1",systemsetting.message1},{dbconn.ParamSyntax +"PAY_MESSAGE2",systemsetting.message2},
                {dbconn.ParamSyntax +"ANNUALCODE",systemsetting.enchashmentcode},{dbconn.ParamSyntax +"CODE7",systemsetting.roundingformula},
                {dbconn.ParamSyntax +"IS_MALAYSIA_PAYROLL",systemsetting.cpfmaxformula},{dbconn.ParamSyntax +"CP38_CODE",systemsetting.nspcode},
                {dbconn.ParamSyntax +"RETIRE_AGE",systemsetting.retiredage},{dbconn.ParamSyntax +"CODE2",systemsetting.code2},
                {dbconn.ParamSyntax +"LOCAL_CURR_CODE",systemsetting.localcurrency.Value},
                {dbconn.ParamSyntax +"AUTO_ALLW",systemsetting.autoallow},{dbconn.ParamSyntax +"AUTO_CONFIRMATION",systemsetting.confirmatonduenotice?"T":"F"},
                {dbconn.ParamSyntax +"DEDUCT_MID_CPF",systemsetting.midmonthpaysubecttocpf?"T":"F"},{dbconn.ParamSyntax +"CODE10",systemsetting.enchashresignstaff},
                {dbconn.ParamSyntax +"CODE16",systemsetting.Code16},{dbconn.ParamSyntax +"CODE4",systemsetting.autodetectfwllevyifnplabsent?"T":"F"},
                {dbconn.ParamSyntax +"ADDFUND",systemsetting.additionalcom?"T":"F"},{dbconn.ParamSyntax +"ISINCPREFIXS",systemsetting.midmonthcpffactor?"":"1"},
                {dbconn.ParamSyntax +"IS_HIRE_TRMT_PRORATE",systemsetting.proratenewhired?"T":"F"},{dbconn.ParamSyntax +"ENABLE_SC_INJECT",systemsetting.enablescriptinject?"T":"F"},
                {dbconn.ParamSyntax +"ENABLE_CFUND",systemsetting.paysubcomfund?"T":"F"},{dbconn.ParamSyntax +"DEFAULT_BFACTOR",systemsetting.bonusfactor},
                {dbconn.ParamSyntax +"HIRE_TERMINATE_PRORATE",systemsetting.formula.Value},{dbconn.ParamSyntax +"HIRE_TRMT_FLATDAY",systemsetting.method},
                {dbconn.ParamSyntax +"OEA_IRA",systemsetting.mosscheme},{dbconn.ParamSyntax +"MVC",systemsetting.mvcscheme},
                {dbconn.ParamSyntax +"NVCCAP",systemsetting.mvcmax},{dbconn.ParamSyntax +"NVCROUND",systemsetting.mvc},
                {dbconn.ParamSyntax +"DEF_MVCP",systemsetting.defmvc},{dbconn.ParamSyntax +"CODE9",systemsetting.mvcmethod},
                {dbconn.ParamSyntax +"MSOMAX",Convert.ToDouble(systemsetting.msomax)},{dbconn.ParamSyntax +"MSOADDMAX",Convert.ToDouble(systemsetting.msoaddmax)},
                {dbconn.ParamSyntax +"HIRED_AGE",systemsetting.hiredage},{dbconn.ParamSyntax +"HRS_WRK_PERYR",systemsetting.hourworkperyear},
                {dbconn.ParamSyntax +"DAYRATE_FMLR_CODE",systemsetting.dayratefmlrcode},{dbconn.ParamSyntax +"NPLRATE_FMLR_CODE",systemsetting.nplratefmlrcode},
                {dbconn.ParamSyntax +"PREMIUM",systemsetting.premium},{dbconn.ParamSyntax +"OTRATE_FMLR_CODE",systemsetting.otratefmlcord},
                {dbconn.ParamSyntax +"CODE6",systemsetting.code6},{dbconn.ParamSyntax +"OT_CEILING_BASIC",systemsetting.otceilingbasic},
                {dbconn.ParamSyntax +"OT_CEILING_MIN",systemsetting.otceilingmin},{dbconn.ParamSyntax +"OT_CEILING_MAX",systemsetting.otceilingmax},
                {dbconn.ParamSyntax +"CODE5",systemsetting.code5},{dbconn.ParamSyntax +"SHF_AVG_MTH",systemsetting.shfavgmonth},
                {dbconn.ParamSyntax +"CODE12",systemsetting.code12},{dbconn.ParamSyntax +"CODE15",systemsetting.code15},
                {dbconn.ParamSyntax +"ON_NPL",systemsetting.onnpl},{dbconn.ParamSyntax +"ON_NPLHOUR",systemsetting.onnplhour},
                {dbconn.ParamSyntax +"ON_ABSENT",systemsetting.onabsent},{dbconn.ParamSyntax +"ON_SHF",systemsetting.onsfh},
                {dbconn.ParamSyntax +"ON_RESTDAY",systemsetting.onrestday},{dbconn.ParamSyntax +"ON_OT",systemsetting.onot},
                {dbconn.ParamSyntax +"RESTDAY_FUND",systemsetting.Profile.PayparaRestDay.restdayfund},
                {dbconn.ParamSyntax +"CODE8",systemsetting.CODE8},
                {dbconn.ParamSyntax +"CODE20",systemsetting.CODE20},{dbconn.ParamSyntax +"AUTO_BAOT",systemsetting.AutoBoat},{dbconn.ParamSyntax +"CODE19",systemsetting.MidMonthSubjectToSDF},
                {dbconn.ParamSyntax +"AUTOLOCKPERIOD",systemsetting.AutoLockPeriod?"T":"F"},{dbconn.ParamSyntax +"EmsApproval",systemsetting.EmsRequiresApproval},{dbconn.ParamSyntax +"EmailAlert",systemsetting.EmsApprovalEmailAlert},
                {dbconn.ParamSyntax +"RETENTION_YEAR",systemsetting.RetentionYear},
            };
            // Adds the Indonesia-only parameters that match the INDONESIA column fragment. These
            // keys are not in the base set, so Add does not collide with it.
            if (systemsetting.Query.Country == "INDONESIA") {
                // Second customer code: its three extra message parameters are added only inside
                // the INDONESIA branch, mirroring the SQL fragment that needs both conditions.
                if (CustomizeCompany == "PPS") {
                    param.Add(dbconn.ParamSyntax + "PAY_MESSAGE3", systemsetting.message3);
                    param.Add(dbconn.ParamSyntax + "PAY_MESSAGE4", systemsetting.message4);
                    param.Add(dbconn.ParamSyntax + "PAY_MESSAGE5", systemsetting.message5);
                }
                param.Add(dbconn.ParamSyntax + "DEDUCT_MID_JST", systemsetting.MidMonthPaySubjectToJST);
                param.Add(dbconn.ParamSyntax + "JAMSOS_EE", systemsetting.Jamsos_EE);
                param.Add(dbconn.ParamSyntax + "JAMSOS_ER", systemsetting.Jamsos_ER);
                param.Add(dbconn.ParamSyntax + "JAMSOS_IT", systemsetting.Jamsos_IT);
                param.Add(dbconn.ParamSyntax + "CUST_INCO_JST", systemsetting.CUST_INCO_JST);
                param.Add(dbconn.ParamSyntax + "CUST_JOB_TITLE", systemsetting.CUST_JOB_TITLE);
                param.Add(dbconn.ParamSyntax + "CUST_JKK_JHT_JKM", systemsetting.CUST_JKK_JHT_JKM);
                param.Add(dbconn.ParamSyntax + "CUST_NO_JAMSOSEE", systemsetting.CUST_NO_JAMSOSEE);
                param.Add(dbconn.ParamSyntax + "CUST_TAX_ADJ", systemsetting.CUST_TAX_ADJ);
                param.Add(dbconn.ParamSyntax + "CUST_PRORATE_TAX", systemsetting.CUST_PRORATE_TAX);
                param.Add(dbconn.ParamSyntax + "TAX_REFUND", systemsetting.TaxRefund);
                param.Add(dbconn.ParamSyntax + "INCO_BY_MONTHLY_YTD", systemsetting.IncoByMonthlyTYD);
            }
            // Adds the Malaysia parameters. AUTO_BAOT is left out here because the base set
            // already holds it and the MALAYSIA fragment references it. NO_MTH_SALARY takes
            // AnnualSalaryMonth, and AUDIT takes AutoAdjustment.
            if (systemsetting.Query.Country == "MALAYSIA") {
                param.Add(dbconn.ParamSyntax + "DEDUCT_MID_SOCSO", systemsetting.DeductMidSocso);
                param.Add(dbconn.ParamSyntax + "DEDUCT_MID_EIS", systemsetting.DeductMidEis);
                param.Add(dbconn.ParamSyntax + "EPF_NO_ROUND", systemsetting.EpfNoRound);
                param.Add(dbconn.ParamSyntax + "IS_COMP_EOFVOL", systemsetting.IsCompEofVol);
                param.Add(dbconn.ParamSyntax + "VOL_ROUND_METHOD", systemsetting.VolRoundMethod);
                param.Add(dbconn.ParamSyntax + "NO_MTH_SALARY", systemsetting.AnnualSalaryMonth);
                param.Add(dbconn.ParamSyntax + "AUDIT", systemsetting.AutoAdjustment);
                param.Add(dbconn.ParamSyntax + "USER_DEFINE_DAY", systemsetting.UserDefineDay);
                param.Add(dbconn.ParamSyntax + "IS_FORMULA_RATE_HOUR_NPL", systemsetting.IS_FORMULA_RATE_HOUR_NPL);
            }
            // First customer code: adds the three parameters for PUBLIC_HOLIDAY, DIS_CAPP and
            // DIS_REIMBUST, for any country, matching the customer fragment in both SQL lists.
            if (CustomizeCompany == "CHEERS") {
                param.Add(dbconn.ParamSyntax + "PUBLIC_HOLIDAY", systemsetting.PublicHodiay);
                param.Add(dbconn.ParamSyntax + "DIS_CAPP", systemsetting.DiscountCapping);
                param.Add(dbconn.ParamSyntax + "DIS_REIMBUST", systemsetting.DiscountReimbustment);
            }
            try {
                // Runs inside the caller's transaction. ExecuteNonQuery's return value is ignored
                // here. Success is judged only by the ErrMsg check that follows.
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                // DbConnect reports failure through its ErrMsg text. A message that trims to
                // non-empty becomes an Exception carrying that text, which the catch below passes
                // on to the caller.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            // The caller receives 0 here, since returnval is not updated after the insert.
            return returnval;
        }
        /// <summary>
        /// Rewrites the settings of an existing PAYPARA1 row, found by systemsetting.Profile.Code.
        /// PROFILECODE appears only in WHERE, so the code itself never changes, while PROFILEDESC
        /// does. The same country and customer rules as Insert pick the optional columns. Among the
        /// methods here, AUTO_ALLW is written only by Insert. Rate, ceiling and ON_ columns are
        /// updated through UpdateCompanyMiscSetup, and RESTDAY_FUND through UpdateRestDay.
        /// </summary>
        public void Update(BO.SystemSetting systemsetting, DbConnect dbconn, string CustomizeCompany = null) {
            // The fixed SET list ends with AUTOLOCKPERIOD and no trailing comma. Each optional
            // fragment therefore starts with its own comma. When a fragment is skipped it adds a
            // single space, so WHERE still follows cleanly. Example: Country "INDONESIA" and no
            // customer code give "...[AUTOLOCKPERIOD]=@AUTOLOCKPERIOD
            // ,DEDUCT_MID_JST=@DEDUCT_MID_JST,...,INCO_BY_MONTHLY_YTD=@INCO_BY_MONTHLY_YTD". Four
            // single spaces and then the WHERE clause follow.
            string query = @"
 UPDATE PAYPARA1
 SET    [PROFILEDESC] = @PROFILEDESC,
        [G_DATEFORMAT] = @G_DATEFORMAT,
        [PROBATION_PRD] = @PROBATION_PRD,
        [LINK_LEAVE] = @LINK_LEAVE,
        [LINK_CLAIM] = @LINK_CLAIM,
        [PAY_MESSAGE1] = @PAY_MESSAGE1,
        [PAY_MESSAGE2] = @PAY_MESSAGE2,
        [ANNUALCODE] = @ANNUALCODE,
        [CODE7] = @CODE7,
        [IS_MALAYSIA_PAYROLL] = @IS_MALAYSIA_PAYROLL,
        [CP38_CODE] = @CP38_CODE,
        [RETIRE_AGE] = @RETIRE_AGE,
        [CODE2] = @CODE2,
        [LOCAL_CURR_CODE] = @LOCAL_CURR_CODE,
        [AUTO_CONFIRMATION] = @AUTO_CONFIRMATION,
        [DEDUCT_MID_CPF] = @DEDUCT_MID_CPF,
        [CODE10] = @CODE10,
        [CODE4] = @CODE4,
        [CODE16] = @CODE16,
        [ADDFUND] = @ADDFUND,
        [ISINCPREFIXS] = @ISINCPREFIXS,
        [IS_HIRE_TRMT_PRORATE] = @IS_HIRE_TRMT_PRORATE,
        [ENABLE_SC_INJECT] = @ENABLE_SC_INJECT,
        [ENABLE_CFUND] = @ENABLE_CFUND,
        [DEFAULT_BFACTOR] = @DEFAULT_BFACTOR,
        [HIRE_TERMINATE_PRORATE] = @HIRE_TERMINATE_PRORATE,
        [HIRE_TRMT_FLATDAY] = @HIRE_TRMT_FLATDAY,
        [OEA_IRA] = @OEA_IRA,
        [MVC] = @MVC,
        [NVCCAP] = @NVCCAP,
        [NVCROUND] = @NVCROUND,
        [DEF_MVCP] = @DEF_MVCP,
        [CODE9] = @CODE9,
        [MSOMAX] = @MSOMAX,
        [MSOADDMAX] = @MSOADDMAX,
        [HIRED_AGE] = @HIRED_AGE,
        [CODE8] = @CODE8, 
        [CODE20] = @CODE20, 
        [CODE19]=@CODE19, 
        [AUTOLOCKPERIOD]=@AUTOLOCKPERIOD "
+
(
systemsetting.Query.Country == "INDONESIA" ? ",DEDUCT_MID_JST=@DEDUCT_MID_JST,JAMSOS_EE=@JAMSOS_EE,JAMSOS_ER=@JAMSOS_ER, JAMSOS_IT=@JAMSOS_IT,CUST_INCO_JST=@CUST_INCO_JST,CUST_JOB_TITLE=@CUST_JOB_TITLE,CUST_JKK_JHT_JKM=@CUST_JKK_JHT_JKM, CUST_NO_JAMSOSEE=@CUST_NO_JAMSOSEE,CUST_TAX_ADJ=@CUST_TAX_ADJ,CUST_PRORATE_TAX=@CUST_PRORATE_TAX,TAX_REFUND=@TAX_REFUND,INCO_BY_MONTHLY_YTD=@INCO_BY_MONTHLY_YTD" : " "
)+
(
systemsetting.Query.Country == "MALAYSIA" ? ",DEDUCT_MID_SOCSO=@DEDUCT_MID_SOCSO,DEDUCT_MID_EIS=@DEDUCT_MID_EIS,EPF_NO_ROUND=@EPF_NO_ROUND, IS_COMP_EOFVOL=@IS_COMP_EOFVOL,VOL_ROUND_METHOD=@VOL_ROUND_METHOD, NO_MTH_SALARY=@NO_MTH_SALARY,AUDIT=@AUDIT,USER_DEFINE_DAY=@USER_DEFINE_DAY,[AUTO_BAOT]=@AUTO_BAOT,IS_FORMULA_RATE_HOUR_NPL=@IS_FORMULA_RATE_HOUR_NPL" : " "
)+
(
systemsetting.Query.Country == "SINGAPORE" ? ",[AUTO_BAOT]=@AUTO_BAOT,[EMS_REQUIRED_APPROVAL]=@EmsApproval,[EMS_APPROVAL_EMAIL]=@EmailAlert,RETENTION_YEAR=@RETENTION_YEAR" : " "
)+
(
CustomizeCompany == "CHEERS" ? ",[PUBLIC_HOLIDAY]=@PUBLIC_HOLIDAY,DIS_CAPP=@DIS_CAPP,DIS_REIMBUST=@DIS_REIMBUST" : " "
)+
(CustomizeCompany == "PPS" && systemsetting.Query.Country == "INDONESIA" ? ",[PAY_MESSAGE3]=@PAY_MESSAGE3,[PAY_MESSAGE4]=@PAY_MESSAGE4,[PAY_MESSAGE5]=@PAY_MESSAGE5" : " ")+
@"
 WHERE  [PROFILECODE] = @PROFILECODE ";
            // Same @ to ParamSyntax rewrite as in Insert. The WHERE placeholder @PROFILECODE is
            // included, matching the PROFILECODE key in the dictionary.
            query = query.Replace("@", dbconn.ParamSyntax);
            // Mirrors Insert's base set minus the columns this UPDATE does not touch. The same T/F
            // and inverted ISINCPREFIXS mappings are used. Example: midmonthcpffactor true writes
            // "". AUTO_BAOT, EmsApproval, EmailAlert and RETENTION_YEAR are always supplied,
            // though only the MALAYSIA or SINGAPORE fragments reference them.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILEDESC",systemsetting.Profile.Name}, {dbconn.ParamSyntax +"G_DATEFORMAT",systemsetting.dateformat},{dbconn.ParamSyntax +"PROBATION_PRD",systemsetting.probationperiod},
                {dbconn.ParamSyntax +"LINK_LEAVE",systemsetting.linkleave},{dbconn.ParamSyntax +"LINK_CLAIM",systemsetting.linkclaim},{dbconn.ParamSyntax +"PAY_MESSAGE1",systemsetting.message1},
                {dbconn.ParamSyntax +"PAY_MESSAGE2",systemsetting.message2},{dbconn.ParamSyntax +"ANNUALCODE",systemsetting.enchashmentcode},{dbconn.ParamSyntax +"CODE7",systemsetting.roundingformula},
                {dbconn.ParamSyntax +"IS_MALAYSIA_PAYROLL",systemsetting.cpfmaxformula},{dbconn.ParamSyntax +"CP38_CODE",systemsetting.nspcode},{dbconn.ParamSyntax +"RETIRE_AGE",systemsetting.retiredage},
                {dbconn.ParamSyntax +"CODE2",systemsetting.code2},{dbconn.ParamSyntax +"LOCAL_CURR_CODE",systemsetting.localcurrency.Value},
                {dbconn.ParamSyntax +"AUTO_CONFIRMATION",systemsetting.confirmatonduenotice?"T":"F"},{dbconn.ParamSyntax +"DEDUCT_MID_CPF",systemsetting.midmonthpaysubecttocpf?"T":"F"},
                {dbconn.ParamSyntax +"CODE10",systemsetting.enchashresignstaff},
                {dbconn.ParamSyntax +"CODE16",systemsetting.Code16},
                {dbconn.ParamSyntax +"CODE4",systemsetting.autodetectfwllevyifnplabsent?"T":"F"},{dbconn.ParamSyntax +"ADDFUND",systemsetting.additionalcom?"T":"F"},
                {dbconn.ParamSyntax +"ISINCPREFIXS",systemsetting.midmonthcpffactor?"":"1"},{dbconn.ParamSyntax +"IS_HIRE_TRMT_PRORATE",systemsetting.proratenewhired?"T":"F"},
                {dbconn.ParamSyntax +"ENABLE_SC_INJECT",systemsetting.enablescriptinject?"T":"F"},{dbconn.ParamSyntax +"ENABLE_CFUND",systemsetting.paysubcomfund?"T":"F"},
                {dbconn.ParamSyntax +"DEFAULT_BFACTOR",systemsetting.bonusfactor},{dbconn.ParamSyntax +"HIRE_TERMINATE_PRORATE",systemsetting.formula.Value},
                {dbconn.ParamSyntax +"HIRE_TRMT_FLATDAY",systemsetting.method},{dbconn.ParamSyntax +"OEA_IRA",systemsetting.mosscheme},
                {dbconn.ParamSyntax +"MVC",systemsetting.mvcscheme},{dbconn.ParamSyntax +"NVCCAP",systemsetting.mvcmax},{dbconn.ParamSyntax +"NVCROUND",systemsetting.mvc},
                {dbconn.ParamSyntax +"DEF_MVCP",systemsetting.defmvc},{dbconn.ParamSyntax +"CODE9",systemsetting.mvcmethod},
                {dbconn.ParamSyntax +"MSOMAX",Convert.ToDouble(systemsetting.msomax)},{dbconn.ParamSyntax +"MSOADDMAX",Convert.ToDouble(systemsetting.msoaddmax)},
                {dbconn.ParamSyntax +"HIRED_AGE",systemsetting.hiredage},{dbconn.ParamSyntax +"CODE8",systemsetting.CODE8},
                {dbconn.ParamSyntax +"CODE20",systemsetting.CODE20},{dbconn.ParamSyntax +"PROFILECODE",systemsetting.Profile.Code},{dbconn.ParamSyntax +"AUTO_BAOT",systemsetting.AutoBoat}
                ,{dbconn.ParamSyntax +"CODE19",systemsetting.MidMonthSubjectToSDF},{dbconn.ParamSyntax +"AUTOLOCKPERIOD",systemsetting.AutoLockPeriod?"T":"F"},
                {dbconn.ParamSyntax +"EmsApproval",systemsetting.EmsRequiresApproval},{dbconn.ParamSyntax +"EmailAlert",systemsetting.EmsApprovalEmailAlert},
                {dbconn.ParamSyntax +"RETENTION_YEAR",systemsetting.RetentionYear},
            };
            // Parameters for the first customer code's SET fragment. This block comes before the
            // country blocks here, which does not matter because dictionary order is not used.
            if (CustomizeCompany == "CHEERS") {
                param.Add(dbconn.ParamSyntax + "PUBLIC_HOLIDAY", systemsetting.PublicHodiay);
                param.Add(dbconn.ParamSyntax + "DIS_CAPP", systemsetting.DiscountCapping);
                param.Add(dbconn.ParamSyntax + "DIS_REIMBUST", systemsetting.DiscountReimbustment);
            }
            // Indonesia parameters, including the second customer code's three message fields.
            // These match the INDONESIA and INDONESIA-plus-customer SET fragments.
            if (systemsetting.Query.Country == "INDONESIA") {
                if (CustomizeCompany == "PPS") {
                    param.Add(dbconn.ParamSyntax + "PAY_MESSAGE3", systemsetting.message3);
                    param.Add(dbconn.ParamSyntax + "PAY_MESSAGE4", systemsetting.message4);
                    param.Add(dbconn.ParamSyntax + "PAY_MESSAGE5", systemsetting.message5);
                }
                param.Add(dbconn.ParamSyntax + "DEDUCT_MID_JST", systemsetting.MidMonthPaySubjectToJST);
                param.Add(dbconn.ParamSyntax + "JAMSOS_EE", systemsetting.Jamsos_EE);
                param.Add(dbconn.ParamSyntax + "JAMSOS_ER", systemsetting.Jamsos_ER);
                param.Add(dbconn.ParamSyntax + "JAMSOS_IT", systemsetting.Jamsos_IT);
                param.Add(dbconn.ParamSyntax + "CUST_INCO_JST", systemsetting.CUST_INCO_JST);
                param.Add(dbconn.ParamSyntax + "CUST_JOB_TITLE", systemsetting.CUST_JOB_TITLE);
                param.Add(dbconn.ParamSyntax + "CUST_JKK_JHT_JKM", systemsetting.CUST_JKK_JHT_JKM);
                param.Add(dbconn.ParamSyntax + "CUST_NO_JAMSOSEE", systemsetting.CUST_NO_JAMSOSEE);
                param.Add(dbconn.ParamSyntax + "CUST_TAX_ADJ", systemsetting.CUST_TAX_ADJ);
                param.Add(dbconn.ParamSyntax + "CUST_PRORATE_TAX", systemsetting.CUST_PRORATE_TAX);
                param.Add(dbconn.ParamSyntax + "TAX_REFUND", systemsetting.TaxRefund);
                param.Add(dbconn.ParamSyntax + "INCO_BY_MONTHLY_YTD", systemsetting.IncoByMonthlyTYD);
            }
            // Malaysia parameters. AUTO_BAOT again comes from the base set, so it is not added
            // twice.
            if (systemsetting.Query.Country == "MALAYSIA") {
                param.Add(dbconn.ParamSyntax + "DEDUCT_MID_SOCSO", systemsetting.DeductMidSocso);
                param.Add(dbconn.ParamSyntax + "DEDUCT_MID_EIS", systemsetting.DeductMidEis);
                param.Add(dbconn.ParamSyntax + "EPF_NO_ROUND", systemsetting.EpfNoRound);
                param.Add(dbconn.ParamSyntax + "IS_COMP_EOFVOL", systemsetting.IsCompEofVol);
                param.Add(dbconn.ParamSyntax + "VOL_ROUND_METHOD", systemsetting.VolRoundMethod);
                param.Add(dbconn.ParamSyntax + "NO_MTH_SALARY", systemsetting.AnnualSalaryMonth);
                param.Add(dbconn.ParamSyntax + "AUDIT", systemsetting.AutoAdjustment);
                param.Add(dbconn.ParamSyntax + "USER_DEFINE_DAY", systemsetting.UserDefineDay);
                param.Add(dbconn.ParamSyntax + "IS_FORMULA_RATE_HOUR_NPL", systemsetting.IS_FORMULA_RATE_HOUR_NPL);
            }
            try {
                // Runs in the caller's transaction. If no row has this profile code, nothing is
                // updated and, judging by this method alone, no error is raised.
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Writes the pay-rate, overtime and absence settings of a profile in one UPDATE. Country
        /// choice here reads systemsetting.Profile.Country.Code, not the Query.Country used by
        /// Insert and Update, so both must be filled consistently by the caller. For MALAYSIA, the
        /// OT ceiling columns are left alone (UpdateOTCeilingMY writes them with no country test).
        /// For any other country, GRP_ROUND, ON_OTRDForAllCycle and NO_MTH_SALARY are left alone.
        /// </summary>
        public void UpdateCompanyMiscSetup(BO.SystemSetting systemsetting, DbConnect dbconn) {
            // Each optional fragment ends with a comma, and the fixed tail starts with
            // OT_HRS_CEILING, so the commas work for both branches. Example, non-Malaysia:
            // "RD_ROUND = @RD_ROUND, OT_CEILING_BASIC = ..., OT_CEILING_MIN = ..., OT_CEILING_MAX
            // = ..., OT_HRS_CEILING = ...". For Malaysia: "RD_ROUND = ..., GRP_ROUND = ...,
            // ON_OTRDForAllCycle = ..., NO_MTH_SALARY = ..., OT_HRS_CEILING = ...". The `+"" +`
            // pieces add nothing to the text.
            string query = @"
 UPDATE PAYPARA1
 SET    [HRS_WRK_PERYR] = @HRS_WRK_PERYR,
        [DAYRATE_FMLR_CODE] = @DAYRATE_FMLR_CODE,
        [NPLRATE_FMLR_CODE] = @NPLRATE_FMLR_CODE,
        [PREMIUM] = @PREMIUM,
        [OTRATE_FMLR_CODE] = @OTRATE_FMLR_CODE,
        [CODE1] = @CODE1,
        [CODE6] = @CODE6,
        [RD_ROUND] = @RD_ROUND,"
+
(systemsetting.Profile.Country.Code == "MALAYSIA" ? @"
 [GRP_ROUND] = @GRP_ROUND,"
:"")+"" +
(systemsetting.Profile.Country.Code != "MALAYSIA" ? @"
 [OT_CEILING_BASIC] = @OT_CEILING_BASIC,"
:"")+"" +
(systemsetting.Profile.Country.Code != "MALAYSIA" ? @"
 [OT_CEILING_MIN] = @OT_CEILING_MIN,"
:"")+"" +
(systemsetting.Profile.Country.Code != "MALAYSIA" ? @"
 [OT_CEILING_MAX] = @OT_CEILING_MAX,"
:"")+"" +
(systemsetting.Profile.Country.Code == "MALAYSIA" ? @"
 [ON_OTRDForAllCycle] = @ON_OTRDForAllCycle,"
:"")+"" +
(systemsetting.Profile.Country.Code == "MALAYSIA" ? @"
 [NO_MTH_SALARY] = @NO_MTH_SALARY,"
:"")+@"
        [OT_HRS_CEILING] = @OT_HRS_CEILING,
        [CODE5] = @CODE5,
        [ON_OT] = @ON_OT,
        [ON_NPL] = @ON_NPL,
        [ON_NPLHOUR] = @ON_NPLHOUR,
        [ON_ABSENT] = @ON_ABSENT,
        [ON_SHF] = @ON_SHF,
        [SHF_AVG_MTH] = @SHF_AVG_MTH,
        [ON_RESTDAY] = @ON_RESTDAY,
        [CODE12] = @CODE12,
        [CODE15] = @CODE15
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            // Every optional parameter is supplied whatever the country, covering both the
            // Malaysia and the non-Malaysia columns. Only the placeholders present in the built
            // SQL are referenced by it.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"HRS_WRK_PERYR",systemsetting.hourworkperyear},
                {dbconn.ParamSyntax +"DAYRATE_FMLR_CODE",systemsetting.dayratefmlrcode},{dbconn.ParamSyntax +"NPLRATE_FMLR_CODE",systemsetting.nplratefmlrcode},
                {dbconn.ParamSyntax +"PREMIUM",systemsetting.premium},{dbconn.ParamSyntax +"OTRATE_FMLR_CODE",systemsetting.otratefmlcord},
                {dbconn.ParamSyntax +"CODE1",systemsetting.code1},{dbconn.ParamSyntax +"CODE6",systemsetting.code6},
                {dbconn.ParamSyntax +"GRP_ROUND",systemsetting.grpround},{dbconn.ParamSyntax +"OT_CEILING_BASIC",systemsetting.otceilingbasic},
                {dbconn.ParamSyntax +"OT_CEILING_MIN",systemsetting.otceilingmin},{dbconn.ParamSyntax +"OT_CEILING_MAX",systemsetting.otceilingmax},
                {dbconn.ParamSyntax +"OT_HRS_CEILING",systemsetting.othrsceiling},{dbconn.ParamSyntax +"CODE5",systemsetting.code5},
                {dbconn.ParamSyntax +"ON_OT",systemsetting.onot},{dbconn.ParamSyntax +"ON_NPL",systemsetting.onnpl},
                {dbconn.ParamSyntax +"ON_NPLHOUR",systemsetting.onnplhour},{dbconn.ParamSyntax +"ON_ABSENT",systemsetting.onabsent},
                {dbconn.ParamSyntax +"ON_SHF",systemsetting.onsfh},{dbconn.ParamSyntax +"SHF_AVG_MTH",systemsetting.shfavgmonth},
                {dbconn.ParamSyntax +"ON_RESTDAY",systemsetting.onrestday},{dbconn.ParamSyntax +"CODE12",systemsetting.code12},
                {dbconn.ParamSyntax +"CODE15",systemsetting.code15},{dbconn.ParamSyntax +"PROFILECODE",systemsetting.Profile.Code},
                {dbconn.ParamSyntax +"ON_OTRDForAllCycle",systemsetting.onOTRDForAllCycle},
                {dbconn.ParamSyntax +"NO_MTH_SALARY",systemsetting.AnnualSalaryMonth},
                {dbconn.ParamSyntax +"RD_ROUND",systemsetting.rdround},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Stores the five rest-day settings of one profile. The profile comes from
        /// pprestday.Profile.Code. RESTDAY_FUND is also written by Insert, which takes it from
        /// SystemSetting.Profile.PayparaRestDay.
        /// </summary>
        public void UpdateRestDay(BO.PayparaRestDay pprestday, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [RESTDAY_TAX] = @RESTDAY_TAX,
        [RESTDAY_FUND] = @RESTDAY_FUND,
        [RESTDAY_OT] = @RESTDAY_OT,
        [RESTDAY_NPL] = @RESTDAY_NPL,
        [IS_PREMIUM_GRP] = @IS_PREMIUM_GRP
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            // Values pass through unchanged, without the T/F conversion used in Insert, so callers
            // must already hold the stored form.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"RESTDAY_TAX",pprestday.restdaytax},{dbconn.ParamSyntax +"RESTDAY_FUND",pprestday.restdayfund},
                {dbconn.ParamSyntax +"RESTDAY_OT",pprestday.restdayot},{dbconn.ParamSyntax +"RESTDAY_NPL",pprestday.restdaynpl},
                {dbconn.ParamSyntax +"IS_PREMIUM_GRP",pprestday.ispremiumgrp},{dbconn.ParamSyntax +"PROFILECODE",pprestday.Profile.Code},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Sets the single IS_XMONTH column for crossmonth.Profile.Code. IsXMonth is passed as is,
        /// with no conversion.
        /// </summary>
        public void UpdateIs_XMonth(BO.CrossMonth crossmonth, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [IS_XMONTH] = @IS_XMONTH
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"IS_XMONTH",crossmonth.IsXMonth},{dbconn.ParamSyntax +"PROFILECODE",crossmonth.Profile.Code},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Stores the bank export date against bankExport.Profile.Code. GetBANK_EXPORT_DATE reads
        /// back only the DEFAULT profile's value.
        /// </summary>
        public void UpdateExportDate(BO.BankExport bankExport, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [BANK_EXPORT_DATE] = @BANK_EXPORT_DATE
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"BANK_EXPORT_DATE",bankExport.Date},{dbconn.ParamSyntax +"PROFILECODE",bankExport.Profile.Code},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Stores the allowance proration formulas and fix flags. The Country argument, not a
        /// property of the allowance, decides whether IS_FIX_OT is included. LoadProrateAllowance
        /// uses the same MALAYSIA-or-SINGAPORE rule when reading, so the two stay symmetrical.
        /// </summary>
        public void UpdatePayparaFromProrateAllowance(BO.Allowance allowance, string Country, DbConnect dbconn) {
            // IS_FIX_OT is added only for MALAYSIA or SINGAPORE (exact, case-sensitive match). Its
            // fragment starts with a comma after IS_FIX_GRP, and WHERE follows on a new line
            // either way.
            string query = @"UPDATE PAYPARA1
 SET [PRORATE_ALLW_FMLR]=@PRORATE_ALLW_FMLR,
     [PRORATE_ALLW_FMLRX] = @PRORATE_ALLW_FMLRX,
     [IS_FIX_NPL]=@IS_FIX_NPL,
     [IS_FIX_GRP]=@IS_FIX_GRP"
+
((Country == "MALAYSIA"||Country == "SINGAPORE") ? @",[IS_FIX_OT]=@IS_FIX_OT" : "")+@"
 WHERE  [PROFILECODE] = @PROFILECODE";

            query = query.Replace("@", dbconn.ParamSyntax);
            // IS_FIX_OT is always supplied, though the SQL uses it only for the two countries. The
            // two formula values are read through .Value on the allowance's formula properties.
            param = new Dictionary<string, object>() {
            {dbconn.ParamSyntax +"PRORATE_ALLW_FMLR",allowance.ProrateAllowFMLR.Value},
            {dbconn.ParamSyntax +"PRORATE_ALLW_FMLRX",allowance.XprorateAllowFMLR.Value},
                {dbconn.ParamSyntax +"IS_FIX_NPL",allowance.fixNPL},
                {dbconn.ParamSyntax +"IS_FIX_GRP",allowance.fixGRP},
                {dbconn.ParamSyntax +"IS_FIX_OT",allowance.fixOT},
                {dbconn.ParamSyntax +"PROFILECODE",allowance.Profile.Code},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Saves the password policy of profile.Code from profile.PasswordSetting into ten PAYPARA1
        /// columns. LoadPasswordSettingbyCode reads the same ten columns back, plus PROFILEDESC.
        /// </summary>
        public void UpdatePayparaFromPasswordSetting(BO.Profile profile, DbConnect dbconn) {
            string query = @"UPDATE PAYPARA1
 SET [ERROR_LOCK_COUNT]=@ERROR_LOCK_COUNT,
     [MIN_PW_CHAR] = @MIN_PW_CHAR,
     [REUSE_PW_CYCLE]=@REUSE_PW_CYCLE,
     [IS_COMPLEX_PWD]=@IS_COMPLEX_PWD,
     [HAS_UPPERCASE] = @HAS_UPPERCASE,
     [HAS_LOWERCASE]=@HAS_LOWERCASE,
     [HAS_NUMBERS]=@HAS_NUMBERS,
     [HAS_SYMBOLS]=@HAS_SYMBOLS,
     [EXPIRED_DAYS]=@EXPIRED_DAYS, 
     [MIN_LETTERS]=@MIN_LETTERS
 WHERE  [PROFILECODE] = @PROFILECODE";

            query = query.Replace("@", dbconn.ParamSyntax);
            // Each value maps one-to-one to a column. LoginErrorCount goes to ERROR_LOCK_COUNT,
            // and PasswordExpiredCount goes to EXPIRED_DAYS.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"ERROR_LOCK_COUNT",profile.PasswordSetting.LoginErrorCount},
                {dbconn.ParamSyntax +"MIN_PW_CHAR",profile.PasswordSetting.MinimumPasswordCharacter},
                {dbconn.ParamSyntax +"REUSE_PW_CYCLE",profile.PasswordSetting.ReusePasswordCycle},
                {dbconn.ParamSyntax +"IS_COMPLEX_PWD",profile.PasswordSetting.IsComplex},
                {dbconn.ParamSyntax +"HAS_UPPERCASE",profile.PasswordSetting.HasUpper},
                {dbconn.ParamSyntax +"HAS_LOWERCASE",profile.PasswordSetting.HasLower},
                {dbconn.ParamSyntax +"HAS_NUMBERS",profile.PasswordSetting.HasNumber},
                {dbconn.ParamSyntax +"HAS_SYMBOLS",profile.PasswordSetting.HasSymbol},
                {dbconn.ParamSyntax +"EXPIRED_DAYS",profile.PasswordSetting.PasswordExpiredCount},
                {dbconn.ParamSyntax +"MIN_LETTERS",profile.PasswordSetting.MinLetters},
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Stores the three NSP flags and the NSP formula of profile.Code. LoadNSPDataByProfileCode
        /// and the GetOT_NSP, GetSHF_NSP, GetREST_NSP and GetNSP_FORMULA helpers read these columns
        /// back.
        /// </summary>
        public void UpdateNSP(BO.Profile profile, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET 
 [OT_NSP]=@OT_NSP,
 [SHF_NSP]=@SHF_NSP,
 [REST_NSP]=@REST_NSP,
 [NSP_FORMULA]=@NSP_FORMULA
 WHERE  [PROFILECODE] = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            // NSP_FORMULA takes nspFormaula.Value, while the three flags are passed as held on the
            // profile.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"OT_NSP",profile.otSNP},
                {dbconn.ParamSyntax +"SHF_NSP",profile.shiftNSP},
                {dbconn.ParamSyntax +"REST_NSP",profile.restNSP},
                {dbconn.ParamSyntax +"NSP_FORMULA",profile.nspFormaula.Value},
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Sets the five default values of profile.Code (tenure, company, pay type, semi-month and
        /// shift worker) in one UPDATE, with values passed as held.
        /// </summary>
        public void Update_CustomizeDefaultSetting(BO.Profile profile, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [DEFAULT_TENURE] = @DEFAULT_TENURE,
        [DEFAULT_COMPANY] = @DEFAULT_COMPANY,
        [DEFAULT_PAYTYPE] = @DEFAULT_PAYTYPE,
        [DEFAULT_SEMI_MONTH] = @DEFAULT_SEMI_MONTH,
        [SHIFT_WORKER] = @SHIFT_WORKER
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
            {dbconn.ParamSyntax +"DEFAULT_TENURE",profile.DefaultTenure},
            {dbconn.ParamSyntax +"DEFAULT_COMPANY",profile.DefaultCompany},
            {dbconn.ParamSyntax +"DEFAULT_PAYTYPE",profile.DefaultPayType},
            {dbconn.ParamSyntax +"DEFAULT_SEMI_MONTH",profile.DefaultSemiMonth},
            {dbconn.ParamSyntax +"SHIFT_WORKER",profile.ShiftWorker},
            {dbconn.ParamSyntax +"PROFILECODE",profile.Code}};
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Writes all twelve EXTRA_CODE columns and EXCLUDE_ALCODE3 to EXCLUDE_ALCODE12. There are
        /// no EXCLUDE columns for 1 and 2. UpdateExtraCode writes only EXTRA_CODE1 to 7, so the two
        /// methods overlap on those seven columns.
        /// </summary>
        public void Update_CustomizeAllowanceSetting(BO.Profile profile, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [EXTRA_CODE1] = @EXTRA_CODE1,
        [EXTRA_CODE2] = @EXTRA_CODE2,
        [EXTRA_CODE3] = @EXTRA_CODE3,
        [EXTRA_CODE4] = @EXTRA_CODE4,
        [EXTRA_CODE5] = @EXTRA_CODE5,
        [EXTRA_CODE6] = @EXTRA_CODE6,
        [EXTRA_CODE7] = @EXTRA_CODE7,
        [EXTRA_CODE8] = @EXTRA_CODE8,
        [EXTRA_CODE9] = @EXTRA_CODE9,
        [EXTRA_CODE10] = @EXTRA_CODE10,
        [EXTRA_CODE11] = @EXTRA_CODE11,
        [EXTRA_CODE12] = @EXTRA_CODE12,
        [EXCLUDE_ALCODE3] = @EXCLUDE_ALCODE3,
        [EXCLUDE_ALCODE4] = @EXCLUDE_ALCODE4,
        [EXCLUDE_ALCODE5] = @EXCLUDE_ALCODE5,
        [EXCLUDE_ALCODE6] = @EXCLUDE_ALCODE6,
        [EXCLUDE_ALCODE7] = @EXCLUDE_ALCODE7,
        [EXCLUDE_ALCODE8] = @EXCLUDE_ALCODE8,
        [EXCLUDE_ALCODE9] = @EXCLUDE_ALCODE9,
        [EXCLUDE_ALCODE10] = @EXCLUDE_ALCODE10,
        [EXCLUDE_ALCODE11] = @EXCLUDE_ALCODE11,
        [EXCLUDE_ALCODE12] = @EXCLUDE_ALCODE12
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            // EXTRA_CODE1 comes from ExtraCodeAllowHoliday and EXTRA_CODE2 from
            // ExtraCodeAnnualLeaveEnchashment. Codes 3 to 12 come from the ExtarCodeN properties,
            // spelled as they stand.
            param = new Dictionary<string, object>() {
            {dbconn.ParamSyntax +"EXTRA_CODE1",profile.ExtraCodeAllowHoliday},{dbconn.ParamSyntax +"EXTRA_CODE2",profile.ExtraCodeAnnualLeaveEnchashment},
            {dbconn.ParamSyntax +"EXTRA_CODE3",profile.ExtarCode3},{dbconn.ParamSyntax +"EXTRA_CODE4",profile.ExtarCode4},{dbconn.ParamSyntax +"EXTRA_CODE5",profile.ExtarCode5},
            {dbconn.ParamSyntax +"EXTRA_CODE6",profile.ExtarCode6},{dbconn.ParamSyntax +"EXTRA_CODE7",profile.ExtarCode7},{dbconn.ParamSyntax +"EXTRA_CODE8",profile.ExtarCode8},
            {dbconn.ParamSyntax +"EXTRA_CODE9",profile.ExtarCode9},{dbconn.ParamSyntax +"EXTRA_CODE10",profile.ExtarCode10},{dbconn.ParamSyntax +"EXTRA_CODE11",profile.ExtarCode11},
            {dbconn.ParamSyntax +"EXTRA_CODE12",profile.ExtarCode12},

            {dbconn.ParamSyntax +"EXCLUDE_ALCODE3",profile.ExcludeAllow3},{dbconn.ParamSyntax +"EXCLUDE_ALCODE4",profile.ExcludeAllow4},{dbconn.ParamSyntax +"EXCLUDE_ALCODE5",profile.ExcludeAllow5},
            {dbconn.ParamSyntax +"EXCLUDE_ALCODE6",profile.ExcludeAllow6},{dbconn.ParamSyntax +"EXCLUDE_ALCODE7",profile.ExcludeAllow7},{dbconn.ParamSyntax +"EXCLUDE_ALCODE8",profile.ExcludeAllow8},
            {dbconn.ParamSyntax +"EXCLUDE_ALCODE9",profile.ExcludeAllow9},{dbconn.ParamSyntax +"EXCLUDE_ALCODE10",profile.ExcludeAllow10},{dbconn.ParamSyntax +"EXCLUDE_ALCODE11",profile.ExcludeAllow11},
            {dbconn.ParamSyntax +"EXCLUDE_ALCODE12",profile.ExcludeAllow12},
            {dbconn.ParamSyntax +"PROFILECODE",profile.Code}};
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Removes only the PAYPARA1 row with profile.Code. PPARA_LV and REPORT_FOOTER rows with
        /// the same code are not touched by this method.
        /// </summary>
        public void Delete(BO.Profile profile, DbConnect dbconn) {
            string query = "DELETE FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax+"PROFILECODE",profile.Code}
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            } catch (Exception ex) { throw ex; } finally { param = null; }
        }
        /// <summary>
        /// Counts PAYPARA1 rows with profile.Code. A result of 0 means the code is free, so callers
        /// can choose between Insert and Update with it.
        /// </summary>
        public int GetPayparaCountByProfileCode(BO.Profile profile, DbConnect dbconn) {
            int returnval = 0;
            string query = @" SELECT COUNT(*) FROM PAYPARA1  WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code},
            };
            try {
                // ExecuteScalar writes the COUNT(*) result into returnval through ref. If it
                // writes nothing, the starting 0 is returned.
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref returnval, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            return returnval;
        }
        /// <summary>
        /// Counts rows whose PROFILEDESC equals profile.Name exactly. A value above 0 means the
        /// description is already used by some profile, possibly the one being edited.
        /// </summary>
        public int GetPayparaCountByProfileDesc(BO.Profile profile, DbConnect dbconn) {
            int returnval = 0;
            string query = @" SELECT COUNT(*) FROM PAYPARA1  WHERE PROFILEDESC = @PROFILEDESC";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax+"PROFILEDESC",profile.Name}
            };
            try {
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref returnval, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            } catch (Exception ex) { throw ex; } finally { param = null; }
            return returnval;
        }
        /// <summary>
        /// Returns the bank export date of the DEFAULT profile as text, whatever profile the caller
        /// works with.
        /// </summary>
        public string GetBANK_EXPORT_DATE(DbConnect dbconn) {
            DataTable dt = new DataTable();
            // CONVERT style 103 formats the date as dd/mm/yyyy in nvarchar(10). Example: a stored
            // date of 5 March gives "05/03/" followed by the four-digit year. A NULL date yields
            // an empty string once ToString is applied.
            string query = "SELECT CONVERT(nvarchar(10), BANK_EXPORT_DATE, 103) AS BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE","DEFAULT"},
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            } catch (Exception ex) { throw ex; } finally { param = null; }
            // Reads the first cell of the first row. If the DEFAULT profile has no row, Rows[0]
            // throws IndexOutOfRangeException instead of returning empty.
            return dt.Rows[0][0].ToString().Trim();
        }
        /// <summary>
        /// Lists code and description of every profile except the one coded 'NONE'. RTRIM strips
        /// trailing blanks so the values can be compared and shown directly.
        /// </summary>
        public DataTable LoadProfile(DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "Select RTRIM(PROFILECODE) as PROFILECODE,RTRIM(PROFILEDESC) AS PROFILEDESC From PAYPARA1 WHERE PROFILECODE <>'NONE'";
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            } catch (Exception ex) { throw ex; } finally { }
            return dt;
        }
        /// <summary>
        /// Lists every profile code, the 'NONE' row included, unlike LoadProfile.
        /// </summary>
        public DataTable LoadProfileCode(DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "Select RTRIM(PROFILECODE) as PROFILECODE From PAYPARA1";
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            } catch (Exception ex) { throw ex; } finally { }
            return dt;
        }
        /// <summary>
        /// Loads the password policy columns written by UpdatePayparaFromPasswordSetting. The
        /// parameter is built before the SQL, which is fine because its key already carries
        /// ParamSyntax.
        /// </summary>
        public DataTable LoadPasswordSettingbyCode(BO.Profile profile, DbConnect dbconn) {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code},
            };
            string query = "SELECT PROFILEDESC,ERROR_LOCK_COUNT,REUSE_PW_CYCLE,MIN_PW_CHAR,IS_COMPLEX_PWD,HAS_UPPERCASE,HAS_LOWERCASE,HAS_NUMBERS,HAS_SYMBOLS,EXPIRED_DAYS,MIN_LETTERS FROM PAYPARA1  WHERE PROFILECODE =@PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Returns every column of the profile's row, with the same SQL as
        /// LoadAllProfileByProfileCode. This one also clears param afterwards.
        /// </summary>
        public DataTable LoadByProfileCode(BO.Profile profile, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code},
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;

        }
        /// <summary>
        /// Reads the five rest-day columns written by UpdateRestDay, in a different column order
        /// than the UPDATE lists them. Callers should read the columns by name.
        /// </summary>
        public DataTable LoadRestDayByProflieCode(BO.Profile profile, DbConnect dbconn) {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code}
            };
            string query = "SELECT RESTDAY_FUND,RESTDAY_OT,RESTDAY_NPL,IS_PREMIUM_GRP,RESTDAY_TAX FROM PAYPARA1 WHERE PROFILECODE=@PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Reads proration settings. The table gets an IS_FIX_OT column only for MALAYSIA or
        /// SINGAPORE, so other callers must not read that column or the DataRow indexer throws.
        /// </summary>
        public DataTable LoadProrateAllowance(BO.Profile profile, string Country, DbConnect dbconn) {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code}
            };
            string query = "";
            if (Country == "MALAYSIA"||Country == "SINGAPORE")
                query = "SELECT PROFILEDESC,PRORATE_ALLW_FMLR,PRORATE_ALLW_FMLRX,IS_FIX_NPL,IS_FIX_GRP,IS_FIX_OT FROM PAYPARA1 WHERE PROFILECODE=@PROFILECODE";
            else
                query = "SELECT PROFILEDESC,PRORATE_ALLW_FMLR,PRORATE_ALLW_FMLRX,IS_FIX_NPL,IS_FIX_GRP FROM PAYPARA1 WHERE PROFILECODE=@PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Reads the NSP flags and formula of one profile as raw stored values. GetFormula supplies
        /// defaults for NULLs instead.
        /// </summary>
        public DataTable LoadNSPDataByProfileCode(BO.Profile profile, DbConnect dbconn) {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code}
            };
            string query = "SELECT OT_NSP,SHF_NSP,REST_NSP,NSP_FORMULA FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Same result as LoadByProfileCode: the full PAYPARA1 row for profile.Code, or an empty
        /// table when the code is unknown.
        /// </summary>
        public DataTable LoadAllProfileByProfileCode(BO.Profile profile, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            return dt;

        }
        /// <summary>
        /// Returns the extra and exclude allowance codes of one profile, each extra code paired
        /// with its ALLOWNCE description for profile.Allowance.Period.Year. The name mentions a
        /// year, but PAYPARA1 itself is filtered by profile only.
        /// </summary>
        public DataTable LoadCustomizeAllowanceByProfileAndYear(BO.Profile profile, DbConnect dbconn) {
            DataTable dt = new DataTable();
            // Each DESC column comes from a scalar subquery that matches ALLOW_CODE to one
            // EXTRA_CODE for the given YEAR. An unmatched code yields NULL. More than one ALLOWNCE
            // row for the same code and year makes SQL Server raise an error for the subquery. The
            // first two aliases are DESCHE and DESCALE; the rest are DESC3 to DESC12.
            string query = @"SELECT p.EXTRA_CODE1,p.EXTRA_CODE2,p.EXTRA_CODE3,p.EXTRA_CODE4,p.EXTRA_CODE5,p.EXTRA_CODE6,p.EXTRA_CODE7,p.EXTRA_CODE8,p.EXTRA_CODE9,p.EXTRA_CODE10,p.EXTRA_CODE11,p.EXTRA_CODE12
,p.EXCLUDE_ALCODE3,p.EXCLUDE_ALCODE4,p.EXCLUDE_ALCODE5,p.EXCLUDE_ALCODE6,p.EXCLUDE_ALCODE7,p.EXCLUDE_ALCODE8,p.EXCLUDE_ALCODE9,p.EXCLUDE_ALCODE10,p.EXCLUDE_ALCODE11,p.EXCLUDE_ALCODE12
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE1 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESCHE
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE2 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESCALE
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE3 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC3
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE4 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC4
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE5 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC5
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE6 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC6
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE7 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC7
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE8 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC8
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE9 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC9
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE10 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC10
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE11 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC11
,(SELECT [DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE = p.EXTRA_CODE12 AND p.PROFILECODE=@PROFILECODE AND A.YEAR=@YEAR) AS DESC12
FROM PAYPARA1 p WHERE p.PROFILECODE =@PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            // @YEAR appears in every subquery but is bound once. @PROFILECODE appears many times
            // and is also bound once.
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code},
                {dbconn.ParamSyntax +"YEAR",profile.Allowance.Period.Year}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            return dt;
        }
        /// <summary>
        /// Finds profiles linked to a company in a given country through Companies_Countries,
        /// joined on PROFILECODE. A company with no mapping row for that country gives an empty
        /// table.
        /// </summary>
        public DataTable LoadProfileCodeByCountryAndCompany(BO.CompanyCountry ccobj, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = @"SELECT P.PROFILECODE,P.PROFILEDESC 
 FROM PAYPARA1 P,Companies_Countries CC 
 WHERE P.PROFILECODE = CC.PROFILECODE 
 AND CC.COMPANYCODE = @COMPANYCODE AND CC.COUNTRY = @COUNTRY";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"COMPANYCODE",ccobj.Company.Code},
                {dbconn.ParamSyntax +"COUNTRY",ccobj.Country.Code}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Loads G_DATEFORMAT for systemSetting.Period.Year into systemSetting.dateformat. It
        /// returns true when a row was found and false when none matched, leaving dateformat
        /// unchanged in that case.
        /// </summary>
        public bool LoadGDateFormatbyYear(ref BO.SystemSetting systemSetting, DbConnect dbconn) {
            DataTable dt = new DataTable();
            // Filters PAYPARA1 on a YEAR column rather than a profile code, and TOP 1 keeps only
            // the first row returned.
            string query = "SELECT TOP 1 G_DATEFORMAT FROM PAYPARA1 WHERE YEAR=@Year";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"Year",systemSetting.Period.Year}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                // Only the first column of the first row is copied. ToString turns a NULL date
                // format into an empty string, and the method still returns true.
                if (dt.Rows.Count > 0) {
                    systemSetting.dateformat = dt.Rows[0][0].ToString();
                    return true;
                } else {
                    return false;
                }
            }
            catch (Exception ex) { throw ex; } finally { param = null; }
        }
        /// <summary>
        /// Reads PAY_MESSAGE1 and PAY_MESSAGE2 from the DEFAULT profile only. These are the same
        /// fields Insert and Update write from message1 and message2.
        /// </summary>
        public DataTable GetGlobalMessage(DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "SELECT TOP 1 P.PAY_MESSAGE1, P.PAY_MESSAGE2 FROM PAYPARA1 P WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE","DEFAULT"}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Despite the name, filters on profile.Code alone and returns the MVC-related columns
        /// (MVC, CODE9, NVCCAP, NVCROUND, DEF_MVCP) written by Insert and Update.
        /// </summary>
        public DataTable LoadMVCParamByCountryAndCompany(BO.Profile profile, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = @" SELECT P.PROFILECODE, P.MVC,P.CODE9,P.NVCCAP,P.NVCROUND,P.DEF_MVCP 
 FROM PAYPARA1 P 
 WHERE P.PROFILECODE = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profile.Code}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Returns CP38_CODE for the given profile code, or an empty string if ExecuteScalar writes
        /// nothing into codes. Unlike most methods, it has no ErrMsg check and no try block, so
        /// errors only surface if DbConnect itself throws.
        /// </summary>
        public string LoadCP38_CODE(string sProfileCode, DbConnect dbconn) {
            string codes = string.Empty;
            string query = "SELECT CP38_CODE FROM PAYPARA1 WHERE [PROFILECODE]=@sProfileCode";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"sProfileCode",sProfileCode},
            };
            // Passes true where other methods pass dbconn.dbTrans, so this call uses a different
            // ExecuteScalar overload from the transactional ones.
            dbconn.ExecuteScalar(query, true, ref codes, param);
            return codes;
        }
        /// <summary>
        /// Returns the OT_NSP flag of the profile code in reportUtil. The code is trimmed first, so
        /// trailing blanks from a padded value do not break the match. A null profilecode throws
        /// NullReferenceException at Trim.
        /// </summary>
        public string GetOT_NSPbyProfileCode(BO.ReportUtility reportUtil, DbConnect dbconn) {
            string returnvalue = string.Empty;
            string query = "SELECT OT_NSP FROM PAYPARA1 WHERE [PROFILECODE]=@profilecode";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"profilecode",reportUtil.profilecode.Trim()},
            };
            dbconn.ExecuteScalar(query, true, ref returnvalue, param);
            return returnvalue;
        }
        /// <summary>
        /// Same lookup as GetOT_NSPbyProfileCode, returning SHF_NSP, with an empty string when
        /// nothing comes back.
        /// </summary>
        public string GetSHF_NSPbyProfileCode(BO.ReportUtility reportUtil, DbConnect dbconn) {
            string returnvalue = string.Empty;
            string query = "SELECT SHF_NSP FROM PAYPARA1 WHERE [PROFILECODE]=@profilecode";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"profilecode",reportUtil.profilecode.Trim()},
            };
            dbconn.ExecuteScalar(query, true, ref returnvalue, param);
            return returnvalue;
        }
        /// <summary>
        /// Same lookup pattern, returning REST_NSP for the trimmed profile code.
        /// </summary>
        public string GetREST_NSPbyProfileCode(BO.ReportUtility reportUtil, DbConnect dbconn) {
            string returnvalue = string.Empty;
            string query = "SELECT REST_NSP FROM PAYPARA1 WHERE [PROFILECODE]=@profilecode";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"profilecode",reportUtil.profilecode.Trim()},
            };
            dbconn.ExecuteScalar(query, true, ref returnvalue, param);
            return returnvalue;
        }
        /// <summary>
        /// Returns NSP_FORMULA as an int, starting from 0. If ExecuteScalar leaves the value
        /// untouched, callers get 0, which GetFormula also uses as its default for a NULL formula.
        /// </summary>
        public int GetNSP_FORMULA(BO.ReportUtility reportUtil, DbConnect dbconn) {
            int returnvalue = 0;
            string query = "SELECT NSP_FORMULA FROM PAYPARA1 WHERE [PROFILECODE]=@profilecode";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"profilecode",reportUtil.profilecode.Trim()},
            };
            dbconn.ExecuteScalar(query, true, ref returnvalue, param);
            return returnvalue;
        }
        /// <summary>
        /// Finds the local currency of the profile linked to the employee's company in the given
        /// country. EMPLOYEE is joined to Companies_Countries by COMPANYCODE, then to PAYPARA1 by
        /// PROFILECODE.
        /// </summary>
        public DataTable GetDefaultCurrencyCodeByEmpNo(BO.Employee empobj, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = @"SELECT P.LOCAL_CURR_CODE FROM PAYPARA1 P,EMPLOYEE E, Companies_Countries C  
 WHERE E.COMPANYCODE = C.COMPANYCODE AND P.PROFILECODE = C.PROFILECODE AND EMP_NO=@EMP_NO AND COUNTRY=@COUNTRY";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"EMP_NO",empobj.No},
                {dbconn.ParamSyntax +"COUNTRY",empobj.COUNTRY_NAME},
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception ex) { throw ex; } finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Returns CODE16 of the employee's profile as a double, through the same three-table join
        /// as GetDefaultCurrencyCodeByEmpNo. It returns 0 when ExecuteScalar writes nothing. Insert
        /// and Update store CODE16 from systemsetting.Code16.
        /// </summary>
        public double GetUserDefinedDays(BO.Employee empobj, DbConnect dbconn) {
            double returnval = 0;
            string query = @"SELECT P.CODE16 FROM PAYPARA1 P,EMPLOYEE E, Companies_Countries C  
 WHERE E.COMPANYCODE = C.COMPANYCODE AND P.PROFILECODE = C.PROFILECODE AND EMP_NO=@EMP_NO AND COUNTRY=@COUNTRY";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"EMP_NO",empobj.No},
                {dbconn.ParamSyntax +"COUNTRY",empobj.COUNTRY_NAME},
            };
            try {
                // ExecuteScalar fills returnval through ref, and then the usual ErrMsg check runs.
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref returnval, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception ex) { throw ex; } finally { param = null; }
            return returnval;
        }
        /// <summary>
        /// Loads the rounding, currency, proration and ON_ settings of the profile behind an
        /// employee and country, through the same company-country join as the other employee
        /// lookups.
        /// </summary>
        public DataTable GetSystemParameterByEmpNoAndCountry(BO.EmployeeQueryItem obj, DbConnect dbconn) {
            DataTable dt = new DataTable();
            // GRP_ROUND is selected only when obj.Country is MALAYSIA, matching
            // UpdateCompanyMiscSetup, which writes it only for Malaysia. Callers for other
            // countries get a table without that column.
            string query = @"SELECT P.CODE6,P.CODE5,P.LOCAL_CURR_CODE,P.HIRE_TERMINATE_PRORATE,P.IS_HIRE_TRMT_PRORATE,P.ON_NPL,P.ON_NPLHOUR,P.ON_ABSENT,P.ON_OT,P.ON_SHF,P.ON_RESTDAY, P.RD_ROUND " +( obj.Country == "MALAYSIA"?@",P.GRP_ROUND ":"")+@"
 FROM EMPLOYEE E, Companies_Countries C, PAYPARA1 P 
 WHERE E.COMPANYCODE = C.CompanyCode AND C.Country = @COUNTRY
 AND C.PROFILECODE = P.PROFILECODE AND E.EMP_NO = @EMP_NO ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"EMP_NO",obj.EmpNo},
                {dbconn.ParamSyntax +"COUNTRY",obj.Country},
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; } finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Overload taking the profile code as a plain string. It runs the same SELECT * and
        /// returns the full row, or an empty table.
        /// </summary>
        public DataTable LoadAllProfileByProfileCode(string profilecode, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",profilecode}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            return dt;
        }
        /// <summary>
        /// Returns the NSP settings of an employee's profile, with NULLs replaced: NSP_FORMULA
        /// becomes 0 and each flag becomes 'F'. Because of the inner joins, an employee whose
        /// company has no mapping for the country yields no rows.
        /// </summary>
        public DataTable GetFormula(BO.nsp nspObj, DbConnect dbconn) {
            DataTable dt = new DataTable();
            // Note the aliases: OT_NSP comes back as OTNSP, while SHF_NSP and REST_NSP keep their
            // names. Callers must read OTNSP, not the column name used by
            // LoadNSPDataByProfileCode.
            string query = @"SELECT p.PROFILECODE,ISNULL(p.NSP_FORMULA,0)NSP_FORMULA,
 ISNULL(p.OT_NSP,'F')OTNSP,ISNULL(P.SHF_NSP,'F')SHF_NSP,ISNULL(P.REST_NSP,'F')REST_NSP FROM Companies_Countries cc 
 INNER JOIN EMPLOYEE AS e ON cc.CompanyCode = e.COMPANYCODE 
 INNER JOIN PAYPARA1 AS p ON cc.PROFILECODE = p.PROFILECODE WHERE e.EMP_NO = @EmpNo AND cc.Country = @Country";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"EmpNo",nspObj.EmpNo},
                {dbconn.ParamSyntax +"Country",nspObj.Country},
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Writes only EXTRA_CODE1 to EXTRA_CODE7, from the same Profile properties
        /// Update_CustomizeAllowanceSetting uses for those seven. EXTRA_CODE8 to 12 and the exclude
        /// codes keep their current values.
        /// </summary>
        public void UpdateExtraCode(BO.Profile obj, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [EXTRA_CODE1] = @EXTRA_CODE1,
        [EXTRA_CODE2] = @EXTRA_CODE2,
        [EXTRA_CODE3] = @EXTRA_CODE3,
        [EXTRA_CODE4] = @EXTRA_CODE4,
        [EXTRA_CODE5] = @EXTRA_CODE5,
        [EXTRA_CODE6] = @EXTRA_CODE6,
        [EXTRA_CODE7] = @EXTRA_CODE7 
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"EXTRA_CODE1",obj.ExtraCodeAllowHoliday},{dbconn.ParamSyntax +"EXTRA_CODE2",obj.ExtraCodeAnnualLeaveEnchashment},
                {dbconn.ParamSyntax +"EXTRA_CODE3",obj.ExtarCode3},{dbconn.ParamSyntax +"EXTRA_CODE4",obj.ExtarCode4},{dbconn.ParamSyntax +"EXTRA_CODE5",obj.ExtarCode5},
                {dbconn.ParamSyntax +"EXTRA_CODE6",obj.ExtarCode6},{dbconn.ParamSyntax +"EXTRA_CODE7",obj.ExtarCode7},{dbconn.ParamSyntax +"PROFILECODE",obj.Code}};
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Reads back the seven extra codes that UpdateExtraCode writes, for one profile code.
        /// </summary>
        public DataTable GetExtraCode(string ProfileCode, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "SELECT EXTRA_CODE1,EXTRA_CODE2,EXTRA_CODE3,EXTRA_CODE4,EXTRA_CODE5,EXTRA_CODE6,EXTRA_CODE7 FROM PAYPARA1 WHERE PROFILECODE=@PROFILECODE";
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",ProfileCode}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Sets the COMPANY text of one PAYPARA1 row. An unknown profile code updates nothing.
        /// </summary>
        public void UpdateCompnayNameByProfile(string COMPANY, string PROFILECODE, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [COMPANY] = @COMPANY
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"COMPANY",COMPANY},{dbconn.ParamSyntax +"PROFILECODE",PROFILECODE},
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Stores the encashment method and day count of a profile. NoOfEncashDay is a decimal, so
        /// fractional days pass through unchanged.
        /// </summary>
        public void UpdateLeaveEncashSetting(string ProfileCode, string EncashMethod, decimal NoOfEncashDay, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [ENCASH_MTD] = @ENCASH_MTD, DAYENCASH=@DAYENCASH 
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"ENCASH_MTD",EncashMethod},{dbconn.ParamSyntax +"DAYENCASH",NoOfEncashDay},{dbconn.ParamSyntax +"PROFILECODE",ProfileCode}
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Returns the encashment settings along with the description of the annual allowance code
        /// for one year.
        /// </summary>
        public DataTable GetLeaveEncashSetting(string ProfileCode, string Year, DbConnect dbconn) {
            DataTable dt = new DataTable();
            // The inner join on ANNUALCODE = ALLOW_CODE means no row at all is returned when the
            // profile's ANNUALCODE has no ALLOWNCE entry for that YEAR, even if ENCASH_MTD is set.
            // The description comes from dbo.udf_TitleCase.
            string query = @"SELECT ENCASH_MTD,DAYENCASH,ANNUALCODE,dbo.udf_TitleCase([DESC])CODEDESC,CODE10 
 FROM PAYPARA1,ALLOWNCE
 WHERE ANNUALCODE = ALLOW_CODE 
 AND PAYPARA1.PROFILECODE =@PROFILECODE 
 AND ALLOWNCE.[YEAR] = @YEAR ";
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",ProfileCode},{dbconn.ParamSyntax +"YEAR",Year}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Writes the three OT ceiling columns with no country test. UpdateCompanyMiscSetup skips
        /// these same columns for MALAYSIA, so this is where a Malaysian profile gets them.
        /// </summary>
        public void UpdateOTCeilingMY(BO.SystemSetting obj, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [OT_CEILING_BASIC] = @OT_CEILING_BASIC, OT_CEILING_MAX=@OT_CEILING_MAX,OT_CEILING_MIN=@OT_CEILING_MIN 
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"OT_CEILING_BASIC",obj.otceilingbasic},{dbconn.ParamSyntax +"OT_CEILING_MAX",obj.otceilingmax},
                {dbconn.ParamSyntax +"OT_CEILING_MIN",obj.otceilingmin},{dbconn.ParamSyntax +"PROFILECODE",obj.Profile.Code}
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Writes the three RD ceiling columns (basic, max and min) from the SystemSetting fields
        /// of the same names, keyed by Profile.Code.
        /// </summary>
        public void UpdateRDCeilingMY(BO.SystemSetting obj, DbConnect dbconn) {
            string query = @"
 UPDATE PAYPARA1
 SET    [RD_CEILING_BASIC] = @RD_CEILING_BASIC,RD_CEILING_MAX=@RD_CEILING_MAX,RD_CEILING_MIN=@RD_CEILING_MIN
 WHERE  [PROFILECODE] = @PROFILECODE ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"RD_CEILING_BASIC",obj.rdceilingbasic},{dbconn.ParamSyntax +"RD_CEILING_MAX",obj.rdceilingmax},
                {dbconn.ParamSyntax +"RD_CEILING_MIN",obj.rdceilingmin},{dbconn.ParamSyntax +"PROFILECODE",obj.Profile.Code}
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Reads TAX_REFUND and INCO_BY_MONTHLY_YTD, which Insert and Update write only for
        /// INDONESIA. For other profiles these hold whatever the table stores by default.
        /// </summary>
        public DataTable GetTaxRefundSetting(string ProfileCode, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "SELECT TAX_REFUND,INCO_BY_MONTHLY_YTD FROM PAYPARA1 WHERE PROFILECODE=@PROFILECODE";
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",ProfileCode}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }

        /// <summary>
        /// Tells whether any REPORT_FOOTER row uses this footer format, across all profiles. It
        /// returns true for one or more rows.
        /// </summary>
        public bool IsReportFooterFormatExist(DbConnect dbconn, string reportType) {
            DataTable dt = new DataTable();
            bool returnval = false;
            string query = "SELECT * FROM REPORT_FOOTER WHERE REPORTFOOTERFORMAT=@REPORTFOOTERFORMAT";
            param = new Dictionary<string, object>() {
             {dbconn.ParamSyntax +"REPORTFOOTERFORMAT",reportType }
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                // The row count is taken before the ErrMsg check. On a DbConnect error the
                // exception still wins, because the throw happens before the return.
                returnval = dt.Rows.Count > 0;
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return returnval;
        }
        /// <summary>
        /// Checks INFORMATION_SCHEMA.TABLES for a base table named REPORT_FOOTER. The other
        /// REPORT_FOOTER methods query that table directly with no such check.
        /// </summary>
        public bool IsTableExist_ReportFooter(DbConnect dbconn) {
            bool returnVal = false;
            // Views with the name are excluded by TABLE_TYPE, so only a real table counts.
            string query = @" SELECT 1 AS [STATUS]
 FROM INFORMATION_SCHEMA.TABLES
 WHERE TABLE_TYPE = 'BASE TABLE'
 AND TABLE_NAME = 'REPORT_FOOTER'";
            try {
                DataTable dt = new DataTable();
                dbconn.FillTable(query, dbconn.dbTrans, dt);
                // No row means the table is absent. A returned row carries the constant 1, so its
                // presence alone gives true.
                if (dt.Rows.Count == 0 || dt.Rows[0]["STATUS"].ToString().Trim() == "0")
                    returnVal = false;
                else
                    returnVal = true;
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return returnVal;
        }
        /// <summary>
        /// Loads footer text for one profile and footer format. Its filter matches the WHERE of
        /// SaveReportMessage and DeleteReportMessage.
        /// </summary>
        public DataTable LoadReportMessage(BO.ReportUtility repUtil, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = "SELECT FOOTER_MSG FROM REPORT_FOOTER WHERE PROFILE_CODE=@PROFILE_CODE AND REPORTFOOTERFORMAT=@REPORTFOOTERFORMAT";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILE_CODE",repUtil.profilecode },
                {dbconn.ParamSyntax +"REPORTFOOTERFORMAT",repUtil.ReportFooterFormat }
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Adds a footer row and returns DbConnect's boolean result.
        /// </summary>
        public bool InsertReportMessage(BO.ReportUtility repUtil, DbConnect dbconn) {
            bool returnval = false;
            // No column list is given, so the three values fill REPORT_FOOTER's columns in table
            // order: profile code, message, then format. A table with a different column count or
            // order makes the insert fail or store values in the wrong columns.
            string query = "INSERT INTO REPORT_FOOTER VALUES (@PROFILE_CODE,@FOOTER_MSG,@REPORTFOOTERFORMAT)";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILE_CODE",repUtil.profilecode },
                {dbconn.ParamSyntax +"FOOTER_MSG",repUtil.Remarks },
                {dbconn.ParamSyntax +"REPORTFOOTERFORMAT",repUtil.ReportFooterFormat }
            };
            try {
                returnval = dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception ex) { throw ex; } finally { param = null; }
            return returnval;
        }
        /// <summary>
        /// Updates the footer text of an existing row. PROFILE_CODE and REPORTFOOTERFORMAT are set
        /// to the same values the WHERE matches on, so in effect only FOOTER_MSG changes. If no row
        /// matches, nothing is written and no row is inserted.
        /// </summary>
        public bool SaveReportMessage(BO.ReportUtility repUtil, DbConnect dbconn) {
            bool returnval = false;
            string query = "UPDATE REPORT_FOOTER SET [PROFILE_CODE]=@PROFILE_CODE,[FOOTER_MSG]=@FOOTER_MSG,[REPORTFOOTERFORMAT]=@REPORTFOOTERFORMAT WHERE PROFILE_CODE=@PROFILE_CODE AND REPORTFOOTERFORMAT=@REPORTFOOTERFORMAT";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILE_CODE",repUtil.profilecode },
                {dbconn.ParamSyntax +"FOOTER_MSG",repUtil.Remarks },
                {dbconn.ParamSyntax +"REPORTFOOTERFORMAT",repUtil.ReportFooterFormat }
            };
            try {
                returnval = dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return returnval;
        }
        /// <summary>
        /// Removes the footer row for one profile and format. The placeholder is named PROFILECODE
        /// while the column is PROFILE_CODE, and the key matches the placeholder.
        /// </summary>
        public bool DeleteReportMessage(BO.ReportUtility repUtil, DbConnect dbconn) {
            bool returnval = false;
            string query = "DELETE FROM REPORT_FOOTER WHERE PROFILE_CODE=@PROFILECODE AND REPORTFOOTERFORMAT=@REPORTFOOTERFORMAT";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",repUtil.profilecode },{dbconn.ParamSyntax +"REPORTFOOTERFORMAT",repUtil.ReportFooterFormat }
            };
            try {
                returnval = dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return returnval;
        }
        /// <summary>
        /// Adds one PPARA_LV entry linking a profile code to an NPL code and its IS_FUND value.
        /// This method does not check for an existing pair.
        /// </summary>
        public void InsertNpl(BO.PayparaNpl obj, DbConnect dbconn) {
            string query = @" INSERT INTO PPARA_LV 
 ([PROFILECODE],[NPLCODE],[IS_FUND])
 Values(
 @PROFILECODE,@NPLCODE,@IS_FUND)";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",obj.ProfileCode},{dbconn.ParamSyntax +"NPLCODE",obj.NplCode},{dbconn.ParamSyntax +"IS_FUND",obj.IsFund}
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Changes IS_FUND of the PPARA_LV row with obj.ID. Other columns, including the profile
        /// and NPL codes, stay as they are.
        /// </summary>
        public void UpdateNpl(BO.PayparaNpl obj, DbConnect dbconn) {
            string query = @"
 UPDATE PPARA_LV
 SET    [IS_FUND] = @IS_FUND
 WHERE  [ID] = @ID";
            query = query.Replace("@", dbconn.ParamSyntax);

            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"ID",obj.ID},{dbconn.ParamSyntax +"IS_FUND",obj.IsFund}
            };
            try {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
        }
        /// <summary>
        /// Returns the PPARA_LV rows of one profile, after first checking that the table exists.
        /// The table name is passed as a parameter value, not spliced into the SQL.
        /// </summary>
        public DataTable GetNplSetting(string ProfileCode, DbConnect dbconn) {
            DataTable dt = new DataTable();
            // When PPARA_LV is missing, the batch runs no SELECT, so the returned DataTable has no
            // rows and no columns. Callers should test Rows.Count before reading columns.
            string query = @"IF (EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @tablename2)) 
 BEGIN 
 SELECT * FROM PPARA_LV WHERE PROFILECODE=@PROFILECODE
 END";
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"PROFILECODE",ProfileCode},{dbconn.ParamSyntax +"tablename2",tablename2}
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
        /// <summary>
        /// Returns CODE6 and CODE5 of one profile. The same pair also appears in
        /// GetSystemParameterByEmpNoAndCountry, which looks up the profile through an employee
        /// instead.
        /// </summary>
        public DataTable GetRoundingByProfileCode(string ProfileCode, DbConnect dbconn) {
            DataTable dt = new DataTable();
            string query = @"SELECT CODE6,CODE5 FROM PAYPARA1 WHERE PROFILECODE=@ProfileCode";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax +"ProfileCode",ProfileCode},
            };
            try {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex) { throw ex; }
            finally { param = null; }
            return dt;
        }
    }
}
