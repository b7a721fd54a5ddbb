namespace Lorrerex.eSolution.ePayroll.ReportService {
    using System.Data;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ReportBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.ReportService.IReportBAL>, Lorrerex.eSolution.ePayroll.ReportService.IReportBAL {
        public ReportBALClient() {
        }

        public ReportBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ReportBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public System.Data.DataSet Cycle()
        {
            return base.Channel.Cycle();
        }
        
        public System.Data.DataSet LoadGroupby(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadGroupby(accesstoken);
        }
        
        public System.Data.DataSet LoadGroupType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadGroupType(accesstoken);
        }
        
        public System.Data.DataSet ReportType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.ReportType(accesstoken);
        }
        
        public System.Data.DataSet GroupType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.GroupType(accesstoken);
        }
        
        public System.Data.DataSet LoadGroupType_ESVR(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadGroupType_ESVR(accesstoken);
        }
        
        public System.Data.DataSet FilterType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.FilterType(accesstoken);
        }
        
        public System.Data.DataSet Load_MenPowerReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.Load_MenPowerReport(period, reportUtil, profile, query, accesstoken);
        }
        
        public System.Data.DataSet LoadTotalPayout(Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Department department, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadTotalPayout(cycle, period, department, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadCommonLawReport(Lorrerex.eSolution.ePayroll.BO.Period periodObj, Lorrerex.eSolution.ePayroll.BO.Company companyObj, Lorrerex.eSolution.ePayroll.BO.Query queryObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadCommonLawReport(periodObj, companyObj, queryObj, accesstoken);
        }
        
        public System.Data.DataSet LoadUnionListingReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadUnionListingReport(period, cycle, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadFixedAllowance(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadFixedAllowance(period, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadTMSPayrollReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadTMSPayrollReport(period, cycle, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadTMSThriftLoan(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadTMSThriftLoan(period, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet GetEPFReturnReport(out string companyName, out int totalEmp, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetEPFReturnReport(out companyName, out totalEmp, out page, param, accessTokenDB);
        }
        
        public string GetCompanyNameByCompanyCode(System.Collections.Generic.Dictionary<string, object> param, string tableName)
        {
            return base.Channel.GetCompanyNameByCompanyCode(param, tableName);
        }
        
        public System.Data.DataTable GetAddress(System.Collections.Generic.Dictionary<string, object> param, string tableName)
        {
            return base.Channel.GetAddress(param, tableName);
        }
        
        public System.Data.DataTable GetReport(System.Collections.Generic.Dictionary<string, object> param, string tableName)
        {
            return base.Channel.GetReport(param, tableName);
        }
        
        public System.Data.DataTable GetTotalEPF(System.Collections.Generic.Dictionary<string, object> param, string tableName)
        {
            return base.Channel.GetTotalEPF(param, tableName);
        }
        
        public System.Data.DataSet GetBBCD(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetBBCD(param, accessTokenDB);
        }
        
        public System.Text.StringBuilder PrepareFile(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl> EPFAccNos)
        {
            return base.Channel.PrepareFile(param, accessTokenDB, EPFAccNos);
        }
        
        public System.Text.StringBuilder FileHeaderFormat(System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param, decimal erEpfNoSum)
        {
            return base.Channel.FileHeaderFormat(sb, param, erEpfNoSum);
        }
        
        public System.Text.StringBuilder FileSubHeaderFormat(int i, System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.FileSubHeaderFormat(i, sb, param);
        }
        
        public System.Text.StringBuilder FileDetailFormat(out int countDetail, out decimal epfAccNoSum, int i, System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.FileDetailFormat(out countDetail, out epfAccNoSum, i, sb, param);
        }
        
        public System.Text.StringBuilder FooterFormat(int i, int countDetail, decimal epfAccNoSum, System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.FooterFormat(i, countDetail, epfAccNoSum, sb, param);
        }

        public System.Text.StringBuilder PrepareIBGFile(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.PrepareIBGFile(param, accessTokenDB);
        }
        
        public System.Text.StringBuilder Header(System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Header(sb, param);
        }
        
        public System.Text.StringBuilder Details(out int countDetail, out decimal sumTRAN_AMT, System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Details(out countDetail, out sumTRAN_AMT, sb, param);
        }
        
        public System.Text.StringBuilder Trailer(System.Text.StringBuilder sb, int countDetail, decimal sumTRAN_AMT, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Trailer(sb, countDetail, sumTRAN_AMT, param);
        }
        
        public System.Data.DataSet GetForm8A(out string companyName, out int totalEmp, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetForm8A(out companyName, out totalEmp, out page, param, accessTokenDB);
        }
        
        public System.Collections.Generic.List<string> SplitChar(out System.Collections.Generic.List<string> result2, string value, int charCount, string startPosition)
        {
            return base.Channel.SplitChar(out result2, value, charCount, startPosition);
        }
        
        public void SplittingAlgorithm(int charCount, int rowIndex, string columnName, bool decimalFlag, string startPosition, System.Data.DataTable dt, System.Collections.Generic.List<string> result1, System.Collections.Generic.List<string> result2)
        {
            base.Channel.SplittingAlgorithm(charCount, rowIndex, columnName, decimalFlag, startPosition, dt, result1, result2);
        }
        
        public System.Data.DataSet GetForm2(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetForm2(out companyName, out page, param, accessTokenDB);
        }
        
        public System.Data.DataSet GetForm2AllEmp(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetForm2AllEmp(out companyName, out page, param, accessTokenDB);
        }
        
        public System.Data.DataSet GetFormForeignWorkerRegistration(out string companyName, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetFormForeignWorkerRegistration(out companyName, param, accessTokenDB);
        }
        
        public System.Data.DataSet GetGetFormForeignWorkerRegistrationAllEmp(out string companyName, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetGetFormForeignWorkerRegistrationAllEmp(out companyName, param, accessTokenDB);
        }
        
        public System.Data.DataSet GetForm3(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetForm3(out companyName, out page, param, accessTokenDB);
        }
        
        public System.Data.DataSet GetPencen(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetPencen(param, accessTokenDB);
        }
        
        public void UpdatePencenPeriods(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.RptItem> rows, ref System.Data.DataTable dtRpt, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PeriodRangeItem> lst)
        {
            base.Channel.UpdatePencenPeriods(param, rows, ref dtRpt, lst);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PeriodRangeItem> PreparePeriods(System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.PreparePeriods(param);
        }
        
        public string MonthsNameInMalaysia(string val)
        {
            return base.Channel.MonthsNameInMalaysia(val);
        }
        
        public System.Data.DataSet GetPencenChecking(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetPencenChecking(out companyName, out page, param, accessTokenDB);
        }
        
        public void UpdatePencenCheckingPeriods(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.RptItem> rows, ref System.Data.DataTable dtRpt, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PeriodRangeItem> lst)
        {
            base.Channel.UpdatePencenCheckingPeriods(param, rows, ref dtRpt, lst);
        }
        
        public System.Text.StringBuilder PrepareSocsoDiskReturnFile(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.PrepareSocsoDiskReturnFile(param, accessTokenDB);
        }

        public System.Data.DataSet GetConnectFirstBankSubmission(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetConnectFirstBankSubmission(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetRHBReflexBankSubmission(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetRHBReflexBankSubmission(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetAABBankSubmission(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetAABBankSubmission(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetHRD(out string companyName, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetHRD(out companyName, param, accessTokenDB);
        }
        
        public System.Data.DataSet GetIncomeTaxSummary(out string companyName, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetIncomeTaxSummary(out companyName, param, accessTokenDB);
        }
        
        public System.Data.DataSet GetIncomeTaxCalculation(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetIncomeTaxCalculation(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetIncomeTaxDetailCalculation(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetIncomeTaxDetailCalculation(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetIncomeTaxHistory(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetIncomeTaxHistory(param, accessTokenDB);
        }
        
        public System.Data.DataTable LoadSortBy(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.LoadSortBy(accesstoken);
        }
        
        public System.Data.DataSet LoadPayslip(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.LoadPayslip(reportUtil, period, cycle, query, accesstoken);
        }
        
        public System.Data.DataSet LoadPayslip_SG(ref Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.LoadPayslip_SG(ref reportUtil, period, cycle, query, accesstoken);
        }
        
        public System.Data.DataSet LoadPayslipChecking_SG(ref Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.LoadPayslipChecking_SG(ref reportUtil, period, cycle, query, accesstoken);
        }
        
        public string CheckColumnsExist(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.CheckColumnsExist(accesstoken);
        }
        
        public System.Data.DataSet ds_LoadPayslip_XML(ref Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.ds_LoadPayslip_XML(ref reportUtil, period, cycle, query, accesstoken);
        }
        
        public bool ClearEPayslip(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.ClearEPayslip(reportUtil, period, query, accesstoken);
        }
        
        public bool GenerateEPayslip(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.GenerateEPayslip(reportUtil, period, accesstoken);
        }
        
        public System.Data.DataSet SelectEpayslipEMP(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.SelectEpayslipEMP(reportUtil, period, query, accesstoken);
        }
        
        public System.Data.DataSet GetCP39Form(out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetCP39Form(out page, param, accessTokenDB);
        }
        
        public System.Text.StringBuilder PrepareCP39DisketteReturn(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.PrepareCP39DisketteReturn(param, accessTokenDB);
        }
        
        public System.Text.StringBuilder HeaderCP39(System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.HeaderCP39(sb, param);
        }
        
        public System.Text.StringBuilder DetailCP39(System.Text.StringBuilder sb, System.Collections.Generic.Dictionary<string, object> param, System.Data.DataTable dtReport)
        {
            return base.Channel.DetailCP39(sb, param, dtReport);
        }
        
        public System.Data.DataSet GetCP22A(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetCP22A(param, accessTokenDB);
        }
        
        public System.Text.StringBuilder GetCP22A_TextFile(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetCP22A_TextFile(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetCP22(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetCP22(param, accessTokenDB);
        }
        
        public System.Text.StringBuilder GetCP22_TextFile(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetCP22_TextFile(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetEmpForCP22A(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetEmpForCP22A(param, accessTokenDB);
        }

        public System.Data.DataSet GetEmpForCP22(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetEmpForCP22(param, accessTokenDB);
        }

        public System.Data.DataSet GetCP21(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetCP21(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetImmigrationPayment(out int totalEmp, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetImmigrationPayment(out totalEmp, param, accessTokenDB);
        }

        public System.Data.DataSet GetFomema(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetFomema(param, accessTokenDB);
        }

        public System.Data.DataSet GetTabungHaji(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetTabungHaji(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetPTPTN(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetPTPTN(param, accessTokenDB);
        }

        public System.Data.DataSet GetZakatFormSubmission(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetZakatFormSubmission(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetZakatBankSubmission(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetZakatBankSubmission(param, accessTokenDB);
        }
        
        public System.Data.DataSet CheckESERV(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.CheckESERV(period, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadDemographicReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadDemographicReport(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadBonusDueReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadBonusDueReport(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadPayJournalReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadPayJournalReport(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadWorkingHour(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.LoadWorkingHour(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet RecurrentReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.RecurrentReport(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet WPRReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.WPRReport(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet ExceptionReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.ExceptionReport(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet CrewAccountabilityReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.CrewAccountabilityReport(reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet LoadOTComparison(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.LoadOTComparison(reportUtil, query, accesstoken);
        }

        public System.Data.DataSet LoadPayrollCustomize(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadPayrollCustomize(reportUtil, query, accesstoken);
        }
        public System.Data.DataSet LoadFTEAndHeadCount(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadFTEAndHeadCount(reportUtil, query, accesstoken);
        }

        public System.Data.DataSet LoadCustomize_Payroll_Summary_Report(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadCustomize_Payroll_Summary_Report(period, reportUtil, query, accesstoken);
        }

        public System.Data.DataSet Get_EMPCP21(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.Get_EMPCP21(param, accessTokenDB);
        }

        public System.Data.DataSet Get_EMPCP21C(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.Get_EMPCP21C(param, accessTokenDB);
        }

        public void Insert_EMPCP21(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Insert_EMPCP21(param, accessTokenDB);
        }

        public void Insert_EMPCP21C(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Insert_EMPCP21C(param, accessTokenDB);
        }

        public void Update_EMPCP21(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Update_EMPCP21(param, accessTokenDB);
        }

        public void Update_EMPCP21C(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Update_EMPCP21C(param, accessTokenDB);
        }

        public void Delete_EMPCP21(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Delete_EMPCP21(param, accessTokenDB);
        }

        public void Delete_EMPCP21C(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Delete_EMPCP21C(param, accessTokenDB);
        }

        public void Delete_EMPCP21C_ById(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Delete_EMPCP21C_ById(param, accessTokenDB);
        }

        public System.Data.DataSet Get_EMPCP22A(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.Get_EMPCP22A(param, accessTokenDB);
        }

        public System.Data.DataSet Get_EMPCP22AC(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.Get_EMPCP22AC(param, accessTokenDB);
        }

        public void Insert_EMPCP22A(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Insert_EMPCP22A(param, accessTokenDB);
        }

        public void Insert_EMPCP22AC(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Insert_EMPCP22AC(param, accessTokenDB);
        }

        public void Update_EMPCP22A(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Update_EMPCP22A(param, accessTokenDB);
        }

        public void Update_EMPCP22AC(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Update_EMPCP22AC(param, accessTokenDB);
        }

        public void Delete_EMPCP22A(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Delete_EMPCP22A(param, accessTokenDB);
        }

        public void Delete_EMPCP22AC(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Delete_EMPCP22AC(param, accessTokenDB);
        }

        public void Delete_EMPCP22AC_ById(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Delete_EMPCP22AC_ById(param, accessTokenDB);
        }

        public System.Data.DataSet Get_EMPCP22(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.Get_EMPCP22(param, accessTokenDB);
        }

        public void Insert_EMPCP22(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Insert_EMPCP22(param, accessTokenDB);
        }

        public void Update_EMPCP22(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Update_EMPCP22(param, accessTokenDB);
        }

        public void Delete_EMPCP22(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            base.Channel.Delete_EMPCP22(param, accessTokenDB);
        }

        public System.Data.DataSet GetStaffDiscountReport(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.GetStaffDiscountReport(obj, accesstoken);
        }

        public System.Data.DataSet GetSIPNewEmp(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetSIPNewEmp(out companyName, out page, param, accessTokenDB);
        }

        public System.Data.DataSet GetSIPAllEmp(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetSIPAllEmp(out companyName, out page, param, accessTokenDB);
        }

        public System.Data.DataSet GetForCarumanSIP(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetForCarumanSIP(out companyName, out page, param, accessTokenDB);
        }

        public System.Text.StringBuilder PrepareCarumanSIPText(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.PrepareCarumanSIPText(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetForClaimableLeaveByPeriod(out string companyName, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, string LeaveType)
        {
            return base.Channel.GetForClaimableLeaveByPeriod(out companyName, param, accessTokenDB, LeaveType);
        }
        
        public System.Data.DataSet GetForClaimableLeaveByDate(out string companyName, out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, string LeaveType)
        {
            return base.Channel.GetForClaimableLeaveByDate(out companyName, out page, param, accessTokenDB, LeaveType);
        }

        public int EmprBankCodeCount(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.EmprBankCodeCount(param, accesstoken);
        }
        public System.Data.DataSet GetEmployeeInfoforIR8AReport(out int page, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetEmployeeInfoforIR8AReport(out page, param, accessTokenDB);
        }

        public string BindTextEditor(Lorrerex.eSolution.ePayroll.BO.ReportUtility repUtil, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.BindTextEditor(repUtil, accesstoken);
        }

        public bool SaveTextEditor(Lorrerex.eSolution.ePayroll.BO.ReportUtility repUtil, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.SaveTextEditor(repUtil, accesstoken);
        }
        
        public bool DeleteTextEditor(Lorrerex.eSolution.ePayroll.BO.ReportUtility repUtil, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.DeleteTextEditor(repUtil, accesstoken);
        }

        public System.Data.DataSet NegativeWorkHourReport(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.NegativeWorkHourReport(reportUtil, query, accesstoken);
        }

        public System.Data.DataSet ETSTemplateHeader(string type, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.ETSTemplateHeader(type, accesstoken);
        }

        public System.Data.DataSet TimeSheetTransfer(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.TimeSheetTransfer(reportUtil, query, accesstoken);
        }

        public System.Data.DataSet GetOvertimeReport(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB)
        {
            return base.Channel.GetOvertimeReport(param, accessTokenDB);
        }
    }
}
