/*
 * Declares the WCF service contract for payroll reporting. Its operations return report data as a
 * DataSet or DataTable, return text files built in a StringBuilder, or return nothing. Most
 * operations take either an AccessToken or an AccessTokenDB. They also take either typed filter
 * objects (Period, Cycle, Query, ReportUtility) or a Dictionary<string, object> of named
 * parameters. Each text file is built in stages: a StringBuilder is handed through format
 * operations that each return it, and detail steps pass record counts and sums to footer steps
 * through out parameters. Over WCF, only return values and ref or out parameters travel back to
 * the client, so each operation's results come through those.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// ServiceContract on the interface, together with OperationContract on each method, is what
    /// makes these methods callable by WCF clients; a method added without OperationContract stays
    /// invisible to clients. The interface has no access modifier, so it is internal to its
    /// assembly.
    /// </summary>
    [ServiceContract]
    interface IReportBAL//ReportBAL.cs - partial
    {
        /// <summary>
        /// Cycle is the only operation in the contract with no parameters at all, so it receives no
        /// access token. WCF identifies operations by name, so every method here must keep a
        /// distinct name rather than being overloaded.
        /// </summary>
        [OperationContract]
        DataSet Cycle();

        /// <summary>
        /// LoadGroupby and the five lookups after it all take a single AccessToken and no filter
        /// objects, returning a DataSet.
        /// </summary>
        [OperationContract]
        DataSet LoadGroupby(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadGroupType(AccessToken accesstoken);

        [OperationContract]
        DataSet ReportType(AccessToken accesstoken);

        [OperationContract]
        DataSet GroupType(AccessToken accesstoken);

        /// <summary>
        /// LoadGroupType_ESVR is a separate operation from LoadGroupType with the same parameters;
        /// clients choose between them only by operation name.
        /// </summary>
        [OperationContract]
        DataSet LoadGroupType_ESVR(AccessToken accesstoken);

        [OperationContract]
        DataSet FilterType(AccessToken accesstoken);

        /// <summary>
        /// Takes the Period, ReportUtility and Query filters shared with other loaders, plus a
        /// Profile; no other operation in the contract receives a Profile.
        /// </summary>
        [OperationContract]
        DataSet Load_MenPowerReport(Period period, ReportUtility reportUtil, Profile profile, Query query, AccessToken accesstoken);

        /// <summary>
        /// To load Total Payout report
        /// </summary>
        /// <param name="cycle"></param>
        /// <param name="period"></param>
        /// <param name="department"></param>
        /// <param name="reportUtil"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadTotalPayout(Cycle cycle, Period period, Department department, ReportUtility reportUtil, Query query, AccessToken accesstoken);


        /// <summary>
        /// To Load Common Law Report
        /// </summary>
        /// <param name="periodObj"></param>
        /// <param name="companyObj"></param>
        /// <param name="queryObj"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadCommonLawReport(Period periodObj, Company companyObj, Query queryObj, AccessToken accesstoken);


        /// <summary>
        /// To load union listing report
        /// </summary>
        /// <param name="period"></param>
        /// <param name="cycle"></param>
        /// <param name="reportUtil"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadUnionListingReport(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// To load Fixed Allowance report
        /// </summary>
        /// <param name="period"></param>
        /// <param name="reportUtil"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadFixedAllowance(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        #region TMS Payroll Report
        /// <summary>
        /// Takes exactly the same arguments, in the same order, as LoadUnionListingReport.
        /// </summary>
        [OperationContract]
        DataSet LoadTMSPayrollReport(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Shares its signature with LoadFixedAllowance: Period, ReportUtility, Query and
        /// AccessToken.
        /// </summary>
        [OperationContract]
        DataSet LoadTMSThriftLoan(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);
        #endregion 

        #region "Statutory Reports"
        /// <summary>
        /// Get EPF Return Report for EPFACCountcode 
        /// 
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet GetEPFReturnReport(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int totalEmp, out int page);

        /// <summary>
        /// This operation and the three after it take a parameter dictionary and a caller-supplied
        /// table name instead of an access token. Whatever tableName the client sends is what the
        /// service receives.
        /// </summary>
        [OperationContract]
        System.String GetCompanyNameByCompanyCode(Dictionary<string, object> param, System.String tableName);

        /// <summary>
        /// Shares its parameter shape with GetReport and GetTotalEPF and returns a DataTable rather
        /// than a DataSet.
        /// </summary>
        [OperationContract]
        DataTable GetAddress(System.Collections.Generic.Dictionary<string, object> param, System.String tableName);

        /// <summary>
        /// Returns a single DataTable; callers wanting a DataSet must wrap it themselves.
        /// </summary>
        [OperationContract]
        DataTable GetReport(Dictionary<string, object> param, System.String tableName);

        /// <summary>
        /// Same inputs as GetAddress and GetReport; only the operation name selects which result is
        /// produced.
        /// </summary>
        [OperationContract]
        DataTable GetTotalEPF(System.Collections.Generic.Dictionary<string, object> param, System.String tableName);

        /// <summary>
        /// For BBCD Report
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet GetBBCD(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// Receives a list of StatutoryEntity_for_ddl entries with the parameters and returns the
        /// finished text. Each of the format operations below takes a StringBuilder and returns
        /// one. Over WCF, the builder passed in is a serialized copy, so callers must keep using
        /// the returned builder.
        /// </summary>
        [OperationContract]
        StringBuilder PrepareFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB, System.Collections.Generic.List<StatutoryEntity_for_ddl> EPFAccNos);

        /// <summary>
        /// Needs the decimal erEpfNoSum as an input, so that total must already be known before the
        /// header text is produced.
        /// </summary>
        [OperationContract]
        StringBuilder FileHeaderFormat(StringBuilder sb, Dictionary<string, object> param, decimal erEpfNoSum);

        /// <summary>
        /// Shares the leading int i parameter with FileDetailFormat and FooterFormat.
        /// </summary>
        [OperationContract]
        StringBuilder FileSubHeaderFormat(int i, StringBuilder sb, Dictionary<string, object> param);

        /// <summary>
        /// Hands back a count in countDetail and a decimal sum in epfAccNoSum through out
        /// parameters. FooterFormat takes a count and sum under these same names, so the detail
        /// step has to run before the footer for the same i.
        /// </summary>
        [OperationContract]
        StringBuilder FileDetailFormat(int i, out int countDetail, out decimal epfAccNoSum, StringBuilder sb, Dictionary<string, object> param);

        /// <summary>
        /// Takes countDetail and epfAccNoSum by value. It consumes totals produced earlier rather
        /// than returning new ones, and only the StringBuilder comes back.
        /// </summary>
        [OperationContract]
        StringBuilder FooterFormat(int i, int countDetail, decimal epfAccNoSum, StringBuilder sb, Dictionary<string, object> param);

        // For IBG File
        [OperationContract]
        StringBuilder PrepareIBGFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        #region For IBG File
        /// <summary>
        /// Header, Details and Trailer repeat the staged pattern above for a second file layout:
        /// each receives a StringBuilder and returns it.
        /// </summary>
        [OperationContract]
        StringBuilder Header(StringBuilder sb, Dictionary<string, object> param);


        /// <summary>
        /// Returns a count and a decimal sum through out parameters. Trailer expects both as
        /// inputs, so Details must be called before Trailer.
        /// </summary>
        [OperationContract]
        StringBuilder Details(StringBuilder sb, out int countDetail, out decimal sumTRAN_AMT, Dictionary<string, object> param);


        /// <summary>
        /// Like FooterFormat, takes the count and sum by value, and only the returned StringBuilder
        /// carries its output back.
        /// </summary>
        [OperationContract]
        StringBuilder Trailer(StringBuilder sb, int countDetail , decimal sumTRAN_AMT, Dictionary<string, object> param);
        #endregion


        /// <summary>
        /// For Form8A
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet GetForm8A(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int totalEmp, out int page);

        /// <summary>
        /// For Form8A
        /// </summary>
        [OperationContract]
        void SplitChar(string value, int charCount, string startPosition, out List<string> result1, out List<string> result2);

        /// <summary>
        /// Returns void and takes dt, result1 and result2 without ref or out. When called through a
        /// WCF proxy, changes it makes to them are not sent back to the client; only an in-process
        /// call on the implementing class observes them. It shares charCount and startPosition with
        /// SplitChar, which produces its two lists as out parameters.
        /// </summary>
        [OperationContract]
        void SplittingAlgorithm(int charCount, int rowIndex, string columnName, bool decimalFlag, string startPosition, DataTable dt, List<string> result1, List<string> result2);

        #region "To Prepare Data for Form2 Report" 
        /// <summary>
        /// Purpose : To Prepare Data for Form2 Report
        /// </summary> 
        [OperationContract]
        DataSet GetForm2(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page);
        #endregion

        #region "To Prepare Data for Form2 Report for All Employers" 
        /// <summary>
        /// Purpose : To Prepare Data for Form2 Report for All Employers
        /// </summary> 
        [OperationContract]
        DataSet GetForm2AllEmp(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page);
        #endregion
    

        /// <summary>
        /// Returns companyName through an out parameter but, unlike GetForm2 and GetForm3, returns
        /// no page count.
        /// </summary>
        [OperationContract]
        DataSet GetFormForeignWorkerRegistration(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName);

        /// <summary>
        /// Has the same signature as the previous operation. The doubled "Get" is part of the
        /// operation name clients call, so renaming it changes the service contract.
        /// </summary>
        [OperationContract]
        DataSet GetGetFormForeignWorkerRegistrationAllEmp(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName);

    
        /// <summary>
        /// Purpose : To Prepare Data for Form3 Report
        /// </summary> 
        /// 
        [OperationContract]
        DataSet GetForm3(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page);

        /// <summary>
        /// Returns only a DataSet, whereas GetPencenChecking also returns companyName and page
        /// through out parameters.
        /// </summary>
        [OperationContract]
        DataSet GetPencen(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// dtRpt is passed by ref, so the table the service modifies is returned to a WCF client in
        /// the reply. rows and lst are passed by value, so changes to them do not come back across
        /// the service boundary. lst has the type that PreparePeriods returns.
        /// </summary>
        [OperationContract]
        void UpdatePencenPeriods(Dictionary<string, object> param, List<RptItem> rows, ref DataTable dtRpt, List<PeriodRangeItem> lst);

        /// <summary>
        /// Builds a List&lt;PeriodRangeItem&gt; from the parameter dictionary alone. The list is
        /// the type that both UpdatePencenPeriods and UpdatePencenCheckingPeriods accept as lst.
        /// </summary>
        [OperationContract]
        List<PeriodRangeItem> PreparePeriods(Dictionary<string, object> param);

        /// <summary>
        /// Needs no token or parameter dictionary; its only input is the string val, and it returns
        /// a string.
        /// </summary>
        [OperationContract]
        string MonthsNameInMalaysia(string val);

        /// <summary>
        /// Purpose : To Prepare Data for Pencen Checking Report
        /// </summary> 
        /// 
        [OperationContract]
        DataSet GetPencenChecking(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page);
                
        /// <summary>
        /// Identical in signature to UpdatePencenPeriods, including dtRpt by ref, so the same
        /// return-over-WCF rules apply.
        /// </summary>
        [OperationContract]
        void UpdatePencenCheckingPeriods(Dictionary<string, object> param, List<RptItem> rows, ref DataTable dtRpt, List<PeriodRangeItem> lst);
        #endregion

        #region "To Prepare Data for SOCSO Disket Return for file generate"
        /// <summary>
        /// Returns the whole file as one StringBuilder from the parameter dictionary and token,
        /// without the separate format operations used by PrepareFile.
        /// </summary>
        [OperationContract]
        StringBuilder PrepareSocsoDiskReturnFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for Connect First Bank Submission" 
        /// <summary>
        /// Purpose : To Prepare Data for Connect First Bank Submission
        /// </summary> 
        [OperationContract]
        DataSet GetConnectFirstBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for RHB Reflex Bank Submission" 
        /// <summary>
        /// Purpose : To Prepare Data for RHB Reflex Bank Submission
        /// </summary> 
        [OperationContract]
        DataSet GetRHBReflexBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for AAB Bank Submission" 
        /// <summary>
        /// Purpose : To Prepare Data for AAB Bank Submission
        /// </summary> 
        [OperationContract]
        DataSet GetAABBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for HRD" 
        /// <summary>
        /// Purpose : To Prepare Data for HRD
        /// </summary> 
        [OperationContract]
        DataSet GetHRD(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName);
        #endregion

        #region "To Income Tax Summary" 
        /// <summary>
        /// Purpose : To Income Tax Summary
        /// </summary> 
        [OperationContract]
        DataSet GetIncomeTaxSummary(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName);
        #endregion

        #region "To Income Tax Calculation" 
        /// <summary>
        /// Purpose : To Income Tax Calculation
        /// </summary> 
        [OperationContract]
        DataSet GetIncomeTaxCalculation(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Income Tax Detail Calculation" 
        /// <summary>
        /// Purpose : To Income Tax Detail Calculation
        /// </summary> 
        [OperationContract]
        DataSet GetIncomeTaxDetailCalculation(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Income Tax History" 
        /// <summary>
        /// Purpose : To Income Tax History
        /// </summary> 
        [OperationContract]
        DataSet GetIncomeTaxHistory(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Load Sort By" 
        /// <summary>
        /// Purpose : To Load Sort By
        /// </summary> 
        [OperationContract]
        DataTable LoadSortBy(AccessTokenDB accesstoken);

        #endregion


        #region Payslip

        /// <summary>
        /// Purpose : Load Payslip
        /// </summary>
        /// <param name="reportUtil"></param>
        /// <param name="period"></param>
        /// <param name="cycle"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadPayslip(ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// reportUtil is passed by ref here, unlike in LoadPayslip. A WCF client therefore receives
        /// the ReportUtility as modified by the service, and must read it back after the call
        /// rather than rely on the instance it sent.
        /// </summary>
        [OperationContract]
        DataSet LoadPayslip_SG(ref ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// To view Payslip before calculation
        /// </summary>
        /// <param name="reportUtil"></param>
        /// <param name="period"></param>
        /// <param name="cycle"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadPayslipChecking_SG(ref ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// Returns a String rather than a bool, so callers work with the returned text, not a flag.
        /// </summary>
        [OperationContract]
        String CheckColumnsExist(AccessTokenDB accesstoken);

        /// <summary>
        /// Same parameters as LoadPayslip_SG, including ReportUtility by ref, so its updated value
        /// also returns to the caller.
        /// </summary>
        [OperationContract]
        DataSet ds_LoadPayslip_XML(ref ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// Purpose : Prepare EPayslip for pdf generation
        /// </summary>
        /// <param name="reportUtil"></param>
        /// <param name="period"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        bool ClearEPayslip(ReportUtility reportUtil, Period period, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// Takes no Query, unlike ClearEPayslip, and reports its outcome only as a bool.
        /// </summary>
        [OperationContract]
        bool GenerateEPayslip(ReportUtility reportUtil, Period period, AccessTokenDB accesstoken);
        #endregion

        /// <summary>
        /// Takes exactly the same arguments as ClearEPayslip but returns a DataSet instead of a
        /// bool.
        /// </summary>
        [OperationContract]
        DataSet SelectEpayslipEMP(ReportUtility reportUtil, Period period, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// Returns only a page count through its out parameter, with no company name.
        /// </summary>
        [OperationContract]
        DataSet GetCP39Form(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out int page);

        /// <summary>
        /// Builds the full text in one call. HeaderCP39 and DetailCP39 follow the same
        /// pass-and-return StringBuilder pattern as the other file formats.
        /// </summary>
        [OperationContract]
        StringBuilder PrepareCP39DisketteReturn(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// Receives and returns the StringBuilder; the parameter dictionary is its only other
        /// input.
        /// </summary>
        [OperationContract]
        StringBuilder HeaderCP39(StringBuilder sb, Dictionary<string, object> param);

        /// <summary>
        /// Takes the report rows as a DataTable input and returns no counts or sums through out
        /// parameters, so no totals are handed on to a later step.
        /// </summary>
        [OperationContract]
        StringBuilder DetailCP39(StringBuilder sb, Dictionary<string, object> param, DataTable dtReport);

        /// <summary>
        /// To get CP22A form report
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet GetCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// Takes the same dictionary and token as GetCP22A but returns text in a StringBuilder
        /// instead of a DataSet.
        /// </summary>
        [OperationContract]
        StringBuilder GetCP22A_TextFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// GetCP22 and GetCP22_TextFile pair up the same way as GetCP22A and GetCP22A_TextFile.
        /// </summary>
        [OperationContract]
        DataSet GetCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// Returns the text form for the same inputs GetCP22 receives.
        /// </summary>
        [OperationContract]
        StringBuilder GetCP22_TextFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// Get Employee for CP22A report
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet GetEmpForCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// Same shape as GetEmpForCP22A: dictionary and token in, DataSet out.
        /// </summary>
        [OperationContract]
        DataSet GetEmpForCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// To get CP21 report
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet GetCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        #region "To Prepare Data for ImmigrationPayment" 
        /// <summary>
        /// Purpose : To Prepare Data for ImmigrationPayment
        /// </summary> 
        [OperationContract]
        DataSet GetImmigrationPayment(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out int totalEmp);
        #endregion
        #region "To Prepare Data for Fomema" 
        /// <summary>
        /// Purpose : To Prepare Data for Fomema
        /// </summary> 
        [OperationContract]
        DataSet GetFomema(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion
        #region "To Prepare Data for TabungHaji" 
        /// <summary>
        /// Purpose : To Prepare Data for TabungHaji
        /// </summary> 
        [OperationContract]
        DataSet GetTabungHaji(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion
        #region "To Prepare Data for PTPTN" 
        /// <summary>
        /// Purpose : To Prepare Data for PTPTN
        /// </summary> 
        [OperationContract]
        DataSet GetPTPTN(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion
        #region "To Prepare Data for Zakat" 
        /// <summary>
        /// Purpose : To Prepare Data for Zakat form
        /// </summary> 
        [OperationContract]
        DataSet GetZakatFormSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion
        #region "To Prepare Data for Zakat" 
        /// <summary>
        /// Purpose : To Prepare Data for Zakat
        /// </summary> 
        [OperationContract]
        DataSet GetZakatBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

 
        /// <summary>
        /// Takes the same four arguments as LoadFixedAllowance and returns a DataSet.
        /// </summary>
        [OperationContract]
        DataSet CheckESERV(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Load Demographic Report
        /// </summary>
        /// <param name="reportUtil"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadDemographicReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Same inputs as LoadDemographicReport: ReportUtility, Query and an AccessToken, with no
        /// Period.
        /// </summary>
        [OperationContract]
        DataSet LoadBonusDueReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

       /// <summary>
       /// Same signature as LoadBonusDueReport.
       /// </summary>
       [OperationContract]
        DataSet LoadPayJournalReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Load Working Hour Report
        /// </summary>
        /// <param name="reportUtil"></param>
        /// <param name="query"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet LoadWorkingHour(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// RecurrentReport, WPRReport, ExceptionReport and CrewAccountabilityReport all take
        /// ReportUtility, Query and an AccessToken.
        /// </summary>
        [OperationContract]
        DataSet RecurrentReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Shares RecurrentReport's parameter list exactly.
        /// </summary>
        [OperationContract]
        DataSet WPRReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Shares RecurrentReport's parameter list exactly.
        /// </summary>
        [OperationContract]
        DataSet ExceptionReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Shares RecurrentReport's parameter list exactly.
        /// </summary>
        [OperationContract]
        DataSet CrewAccountabilityReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Takes an AccessTokenDB, unlike the neighbouring loaders that take an AccessToken, so
        /// callers must supply the other token type.
        /// </summary>
        [OperationContract]
        DataSet LoadOTComparison(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// Takes ReportUtility, Query and AccessToken, the same as LoadFTEAndHeadCount.
        /// </summary>
        [OperationContract]
        DataSet LoadPayrollCustomize(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Same inputs as LoadPayrollCustomize.
        /// </summary>
        [OperationContract]
        DataSet LoadFTEAndHeadCount(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Adds a leading Period to the ReportUtility, Query and AccessToken used by the loaders
        /// above.
        /// </summary>
        [OperationContract]
        DataSet LoadCustomize_Payroll_Summary_Report(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        #region "To Prepare Data for emp_cp21 table" 
        /// <summary>
        /// The EMPCP21, EMPCP21C, EMPCP22A, EMPCP22AC and EMPCP22 operations follow one pattern: a
        /// Get that returns a DataSet, plus void Insert, Update and Delete calls, all driven by the
        /// parameter dictionary. The void calls return nothing, so any failure reaches a WCF client
        /// only as a fault.
        /// </summary>
        [OperationContract]
        DataSet Get_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for emp_cp21c table" 
        /// <summary>
        /// Same signature as Get_EMPCP21; only the operation name differs.
        /// </summary>
        [OperationContract]
        DataSet Get_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Insert Data for emp_cp21 table" 
        /// <summary>
        /// Returns nothing; the inputs are whatever entries the caller places in param.
        /// </summary>
        [OperationContract]
        void Insert_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Insert Data for emp_cp21c table" 
        /// <summary>
        /// Counterpart of Insert_EMPCP21 with an identical signature.
        /// </summary>
        [OperationContract]
        void Insert_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Update Data for emp_cp21 table" 
        /// <summary>
        /// Void like the insert calls; the caller learns of success only by the absence of a fault.
        /// </summary>
        [OperationContract]
        void Update_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Update Data for emp_cp21c table" 
        /// <summary>
        /// Identical in signature to Update_EMPCP21.
        /// </summary>
        [OperationContract]
        void Update_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Delete Data for emp_cp21 table" 
        /// <summary>
        /// Void delete driven entirely by the entries in param.
        /// </summary>
        [OperationContract]
        void Delete_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Delete Data for emp_cp21c table" 
        /// <summary>
        /// Same signature as Delete_EMPCP21.
        /// </summary>
        [OperationContract]
        void Delete_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Delete Data by Id for emp_cp21c table" 
        /// <summary>
        /// Has exactly the same parameters as Delete_EMPCP21C, so the two are told apart only by
        /// operation name and the entries placed in param.
        /// </summary>
        [OperationContract]
        void Delete_EMPCP21C_ById(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for emp_cp22a table" 
        /// <summary>
        /// Starts the EMPCP22A group, which mirrors the EMPCP21 group operation for operation.
        /// </summary>
        [OperationContract]
        DataSet Get_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for emp_cp22ac table" 
        /// <summary>
        /// Same signature as Get_EMPCP22A.
        /// </summary>
        [OperationContract]
        DataSet Get_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Insert Data for emp_cp22a table" 
        /// <summary>
        /// Void insert driven by param, like Insert_EMPCP21.
        /// </summary>
        [OperationContract]
        void Insert_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Insert Data for emp_cp22ac table" 
        /// <summary>
        /// Same signature as Insert_EMPCP22A.
        /// </summary>
        [OperationContract]
        void Insert_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Update Data for emp_cp22a table" 
        /// <summary>
        /// Void update; success is signalled only by the absence of a fault.
        /// </summary>
        [OperationContract]
        void Update_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Update Data for emp_cp22ac table" 
        /// <summary>
        /// Same signature as Update_EMPCP22A.
        /// </summary>
        [OperationContract]
        void Update_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Delete Data for emp_cp22a table" 
        /// <summary>
        /// Void delete driven by param.
        /// </summary>
        [OperationContract]
        void Delete_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Delete Data for emp_cp22ac table" 
        /// <summary>
        /// Same signature as Delete_EMPCP22A.
        /// </summary>
        [OperationContract]
        void Delete_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Delete Data by Id for emp_cp22ac table" 
        /// <summary>
        /// Same parameters as Delete_EMPCP22AC, distinguished only by operation name and the
        /// contents of param.
        /// </summary>
        [OperationContract]
        void Delete_EMPCP22AC_ById(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Prepare Data for emp_cp22 table" 
        /// <summary>
        /// Unlike the EMPCP21 and EMPCP22A groups, the EMPCP22 group has no C counterpart and no
        /// _ById delete.
        /// </summary>
        [OperationContract]
        DataSet Get_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Insert Data for emp_cp22 table" 
        /// <summary>
        /// Void insert driven by param.
        /// </summary>
        [OperationContract]
        void Insert_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Update Data for emp_cp22 table" 
        /// <summary>
        /// Void update driven by param.
        /// </summary>
        [OperationContract]
        void Update_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        #region "To Delete Data for emp_cp22 table" 
        /// <summary>
        /// Void delete driven by param.
        /// </summary>
        [OperationContract]
        void Delete_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion

        /// <summary>
        /// To get staff discount report
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        [OperationContract]
        DataSet GetStaffDiscountReport(FilterBy obj, AccessTokenDB accesstoken);

        #region "To Prepare Data for SIP New Employees Report" 
        /// <summary>
        /// Same signature as GetSIPAllEmp and GetForCarumanSIP, returning companyName and page
        /// through out parameters.
        /// </summary>
        [OperationContract]
        DataSet GetSIPNewEmp(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page);
        #endregion

        #region "To Prepare Data for SIP ALL Employees Report" 
        /// <summary>
        /// Differs from GetSIPNewEmp only by operation name.
        /// </summary>
        [OperationContract]
        DataSet GetSIPAllEmp(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page);
        #endregion


        #region "To Prepare Data for Caruman SIP" 
        /// <summary>
        /// Returns companyName and page in addition to the DataSet.
        /// </summary>
        [OperationContract]
        DataSet GetForCarumanSIP(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, out int page);

        /// <summary>
        /// Returns the text as a StringBuilder from the same dictionary and token, without the out
        /// values.
        /// </summary>
        [OperationContract]
        StringBuilder PrepareCarumanSIPText(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        #endregion
        /// <summary>
        /// To get data for Claimable Leave (By Pay Period)
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <param name="companyName"></param>
        /// <param name="LeaveType"></param>
        /// <returns></returns>

        [OperationContract]
        DataSet GetForClaimableLeaveByPeriod(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, string LeaveType);

        /// <summary>
        /// To get data for Claimable Leave (By Date Period)
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <param name="companyName"></param>
        /// <param name="LeaveType"></param>
        /// <param name="page"></param>
        /// <returns></returns>

        [OperationContract]
        DataSet GetForClaimableLeaveByDate(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, string LeaveType, out int page);
        #region "To check EmprBankCode Existed" 
        /// <summary>
        /// Returns an int rather than a DataSet, and takes the token last like the other
        /// dictionary-based operations.
        /// </summary>
        [OperationContract]
        int EmprBankCodeCount(Dictionary<string, object> param, AccessTokenDB accesstoken);
        #endregion
        #region "To Verify IR8A Employee information" 
        /// <summary>
        /// Purpose : To Verify IR8A Employee information
        /// </summary> 
        /// 
        [OperationContract]
        DataSet GetEmployeeInfoforIR8AReport(Dictionary<string, object> param, AccessTokenDB accessTokenDB,out int page);
        #endregion


        #region RTE

        /// <summary>
        /// To Load the value back from database to Front End Textbox
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string BindTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken);

        /// <summary>
        /// To save the value back from Front End to Textbox
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool SaveTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken);

        /// <summary>
        /// To Delete the value back from Front End Textbox
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool DeleteTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken);

        #endregion

        /// <summary>
        /// Takes ReportUtility, Query and an AccessToken, like the other loaders.
        /// </summary>
        [OperationContract]
        DataSet NegativeWorkHourReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        /// <summary>
        /// Selected by a plain string type plus an AccessTokenDB, with no parameter dictionary or
        /// filter objects.
        /// </summary>
        [OperationContract]
        DataSet ETSTemplateHeader(string type, AccessTokenDB accesstoken);

        /// <summary>
        /// Takes ReportUtility and Query with an AccessTokenDB rather than an AccessToken.
        /// </summary>
        [OperationContract]
        DataSet TimeSheetTransfer(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken);

        /// <summary>
        /// Follows the dictionary-plus-AccessTokenDB shape of the statutory operations and returns
        /// a DataSet.
        /// </summary>
        [OperationContract]
        DataSet GetOvertimeReport(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

    }
}
