namespace Lorrerex.eSolution.ePayroll.ReportMainService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ReportMainBALClient : System.ServiceModel.ClientBase<IReportMainBAL>, IReportMainBAL {
        
        public ReportMainBALClient() {
        }
        
        public ReportMainBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ReportMainBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportMainBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportMainBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetBQueryString(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetBQueryString(ReportObj, PeriodObj, accesstoken);
        }
        
        public System.Data.DataSet GetQueryExpertReportCodeM(string iExpertId, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetQueryExpertReportCodeM(iExpertId, accesstoken);
        }
        
        public System.Data.DataSet LoadIDandNameandDescriptionbyUserID(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNameandDescriptionbyUserID(accesstoken);
        }
        
        public System.Data.DataSet LoadbyUserIDandSearch(Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyUserIDandSearch(search, accesstoken);
        }
        
        public System.Data.DataSet LoadIDandNamebyTypeandSelectionOrUser(Lorrerex.eSolution.ePayroll.BO.ReportMain reportmain, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNamebyTypeandSelectionOrUser(reportmain, accesstoken);
        }
        
        public System.Data.DataSet LoadIDandNamebyListTypeandSelectionOrUser(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportMain> reportmains, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNamebyListTypeandSelectionOrUser(reportmains, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(ReportObj, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(ReportObj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> LoadColumnGridView(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadColumnGridView(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> LoadQueryListByTypeAndUser(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadQueryListByTypeAndUser(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> LoadQuerBuilderByReportID(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadQuerBuilderByReportID(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadQueryResult(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadQueryResult(obj, accesstoken);
        }
        
        public string QueryString(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.QueryString(obj, accesstoken);
        }
        
        public void InsertHeaderReport(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtilObj) {
            base.Channel.InsertHeaderReport(listobj, accesstoken, reportUtilObj);
        }
        
        public System.Data.DataSet LoadHeadingData(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil) {
            return base.Channel.LoadHeadingData(accesstoken, reportUtil);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> LoadHeading(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil) {
            return base.Channel.LoadHeading(accesstoken, reportUtil);
        }
        
        public void DeleteTitle(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtilObj) {
            base.Channel.DeleteTitle(obj, accesstoken, reportUtilObj);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.QueryList> GetQueryListByUserID(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetQueryListByUserID(accesstoken);
        }
        
        public string QueryStringDB(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.QueryStringDB(obj, accesstoken);
        }
        
        public System.Data.DataSet GetReportWriterList(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetReportWriterList(obj, accesstoken);
        }
        
        public System.Data.DataSet GetReportDetailsByID(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetReportDetailsByID(obj, accesstoken);
        }
        
        public void UpateByID(Lorrerex.eSolution.ePayroll.BO.ReportDetail obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.UpateByID(obj, accesstoken);
        }
        
        public bool SaveAsNewRpt(string oldReportId, string neweportName, string newReportDesc, string newReportType, string newIsShared, string newPFrom, string newPTo, string cycles, string sUserId, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.SaveAsNewRpt(oldReportId, neweportName, newReportDesc, newReportType, newIsShared, newPFrom, newPTo, cycles, sUserId, accesstoken);
        }
        
        public void UpdateFieldIDByAutoID(System.Collections.Generic.Dictionary<int, int> sortorder, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.UpdateFieldIDByAutoID(sortorder, accesstoken);
        }
        
        public void UpdateReportWriterPreviewFilter(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.UpdateReportWriterPreviewFilter(obj, accesstoken);
        }
        
        public bool HasRecord(string ReportName, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.HasRecord(ReportName, accesstoken);
        }
    }
}

namespace Lorrerex.eSolution.ePayroll.ReportDetailService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ReportDetailBALClient : System.ServiceModel.ClientBase<IReportDetailBAL>, IReportDetailBAL {
        
        public ReportDetailBALClient() {
        }
        
        public ReportDetailBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ReportDetailBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportDetailBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportDetailBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool AdjustColumnID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, int iTop, int iBottom, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.AdjustColumnID(DetailObj, iTop, iBottom, AccessObj);
        }
        
        public bool DeleteReportCodeDetail(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.DeleteReportCodeDetail(DetailObj, AccessObj);
        }
        
        public bool DeleteReportDetailByFilter(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.DeleteReportDetailByFilter(ReportObj, sType, AccessObj);
        }
        
        public System.Data.DataSet GetBatchByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, Lorrerex.eSolution.ePayroll.BO.Cycle CycleObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetBatchByPeriodAndCycle(PeriodObj, CycleObj, AccessObj);
        }
        
        public int GetQueryExpertDetailFieldID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryExpertDetailFieldID(DetailObj, AccessObj);
        }
        
        public System.Data.DataSet GetQueryExpertDetailReportID(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryExpertDetailReportID(ReportObj, AccessObj);
        }
        
        public System.Data.DataSet GetQueryExpertDtl(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryExpertDtl(DetailObj, AccessObj);
        }
        
        public System.Data.DataSet GetQueryExpertDtl_ID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryExpertDtl_ID(DetailObj, AccessObj);
        }
        
        public System.Data.DataSet GetQueryExpertReportCodeM_ID(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster CodeObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryExpertReportCodeM_ID(CodeObj, AccessObj);
        }
        
        public System.Data.DataSet GetQueryReport(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryReport(DetailObj, PeriodObj, AccessObj);
        }
        
        public System.Data.DataSet GetQueryReportCodeM_Sort(string SortField, string SortDirect, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryReportCodeM_Sort(SortField, SortDirect, AccessObj);
        }
        
        public System.Data.DataSet GetQueryReportCodeM(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster CodeObj, bool bEmpServ, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetQueryReportCodeM(CodeObj, bEmpServ, AccessObj);
        }
        
        public string GetQuerySelectionbyReportMainandPeriod(Lorrerex.eSolution.ePayroll.BO.ReportMain reportmain, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetQuerySelectionbyReportMainandPeriod(reportmain, period, accesstoken);
        }
        
        public System.Data.DataSet GetReportIDByBatchID(string sBatchID, Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, Lorrerex.eSolution.ePayroll.BO.Cycle CycleObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetReportIDByBatchID(sBatchID, PeriodObj, CycleObj, AccessObj);
        }
        
        public int GetNearID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.GetNearID(DetailObj, sType, AccessObj);
        }
        
        public bool ImportToRptDtlTable(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.ImportToRptDtlTable(ReportObj, sType, AccessObj);
        }
        
        public bool InsertReportDetailTable(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, string sFlag, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.InsertReportDetailTable(DetailObj, sFlag, AccessObj);
        }
        
        public bool ImportToReportDtlTable(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.ImportToReportDtlTable(DetailObj, sType, AccessObj);
        }
        
        public bool InsertReportMainTable(Lorrerex.eSolution.ePayroll.BO.ReportMain MainObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.InsertReportMainTable(MainObj, AccessObj);
        }
        
        public bool OpenQueryReport(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, string sDataTable, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.OpenQueryReport(DetailObj, PeriodObj, sDataTable, AccessObj);
        }
        
        public bool UpdateReportDetailByQueryFilter(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.UpdateReportDetailByQueryFilter(DetailObj, AccessObj);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(ReportObj, accesstoken);
        }
        
        public int InsertQueryExpert(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.InsertQueryExpert(listobj, accesstoken);
        }
        
        public void DeleteQueryReport(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteQueryReport(obj, accesstoken);
        }
        
        public int SaveAsQueryExpert(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SaveAsQueryExpert(obj, accesstoken);
        }
        
        public void FixedQueryExpert(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.FixedQueryExpert(accesstoken);
        }
        
        public System.Data.DataSet LoadGeneralData(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listobj) {
            return base.Channel.LoadGeneralData(accesstoken, listobj);
        }
        
        public void InsertGeneralReport(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertGeneralReport(listobj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> LoadTitle(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listRM) {
            return base.Channel.LoadTitle(accesstoken, listRM);
        }
        
        public void DeleteGeneral(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteGeneral(ID, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertNewRecordReportWriter(Lorrerex.eSolution.ePayroll.BO.ReportDetail obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.InsertNewRecordReportWriter(obj, accesstoken);
        }
        
        public void DeleteByAutoID(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj) {
            base.Channel.DeleteByAutoID(obj, AccessObj);
        }
        
        public void DeleteByReportID(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj) {
            base.Channel.DeleteByReportID(obj, AccessObj);
        }
        
        public System.Data.DataSet LoadSortBy(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj) {
            return base.Channel.LoadSortBy(obj, AccessObj);
        }
        
        public System.Data.DataSet LoadUserDefinedQuery(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj) {
            return base.Channel.LoadUserDefinedQuery(obj, AccessObj);
        }
    }
}

namespace Lorrerex.eSolution.ePayroll.ReportCodeMasterService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ReportCodeMasterBALClient : System.ServiceModel.ClientBase<IReportCodeMasterBAL>, IReportCodeMasterBAL {
        
        public ReportCodeMasterBALClient() {
        }
        
        public ReportCodeMasterBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ReportCodeMasterBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportCodeMasterBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportCodeMasterBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadCodeandDescriptionandHeaderforEmployee(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandDescriptionandHeaderforEmployee(accesstoken);
        }
        
        public System.Data.DataSet LoadDataByTableName(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadDataByTableName(obj, accesstoken);
        }
    }
}

namespace Lorrerex.eSolution.ePayroll.ProrateAllowanceService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProrateAllowanceBALClient : System.ServiceModel.ClientBase<IProrateAllowanceBAL>, IProrateAllowanceBAL {
        
        public ProrateAllowanceBALClient() {
        }
        
        public ProrateAllowanceBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ProrateAllowanceBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProrateAllowanceBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProrateAllowanceBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int SearchCount(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SearchCount(profile, accesstoken);
        }
        
        public System.Data.DataSet LoadByRowRange(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByRowRange(profile, accesstoken);
        }
        
        public int Insert(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Insert(allowance, accesstoken);
        }
        
        public int Update(Lorrerex.eSolution.ePayroll.BO.Allowance allowobjpp, Lorrerex.eSolution.ePayroll.BO.Allowance[] allowlst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Update(allowobjpp, allowlst, accesstoken);
        }
        
        public int Delete(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Delete(allowance, accesstoken);
        }
        
        public void LoadPayparaByProfileCode(ref Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadPayparaByProfileCode(ref allowance, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Allowance LoadDataByID(Lorrerex.eSolution.ePayroll.BO.Allowance obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDataByID(obj, accesstoken);
        }
        
        public void SaveOtherCodeEffectiveDate(Lorrerex.eSolution.ePayroll.BO.OtherCodeEffDate[] code, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            base.Channel.SaveOtherCodeEffectiveDate(code, accessToken);
        }
    }
}

namespace Lorrerex.eSolution.ePayroll.PLogicService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PLogicBALClient : System.ServiceModel.ClientBase<IPLogicBAL>, IPLogicBAL {
        
        public PLogicBALClient() {
        }
        
        public PLogicBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PLogicBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PLogicBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PLogicBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.PLogic plogic, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(plogic, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.PLogic plogic, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(plogic, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.PLogic plogic, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingle(ref plogic, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.PLogic plogic, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(plogic, accesstoken);
        }
    }
}

namespace Lorrerex.eSolution.ePayroll.PhtrxService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PhtrxBALClient : System.ServiceModel.ClientBase<IPhtrxBAL>, IPhtrxBAL {
        
        public PhtrxBALClient() {
        }
        
        public PhtrxBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PhtrxBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PhtrxBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PhtrxBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet RetrieveAllowanceCount(string PERIOD1, string PERIOD2, string CYCLE, bool SHOW_ZERO_COLUMNS, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.Query query, bool isMultiCurrency) {
            return base.Channel.RetrieveAllowanceCount(PERIOD1, PERIOD2, CYCLE, SHOW_ZERO_COLUMNS, accesstoken, query, isMultiCurrency);
        }
        
        public System.Data.DataSet RetrieveAWData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken) {
            return base.Channel.RetrieveAWData(EMP_NO, PERIOD, CYCLE, PAYCODE, Accesstoken);
        }
        
        public System.Data.DataSet RetrieveDEData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken) {
            return base.Channel.RetrieveDEData(EMP_NO, PERIOD, CYCLE, PAYCODE, Accesstoken);
        }
        
        public System.Data.DataSet RetrieveDeductionCount(string PERIOD1, string PERIOD2, bool SHOW_ZERO_COLUMNS, string CYCLE, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken, Lorrerex.eSolution.ePayroll.BO.Query query) {
            return base.Channel.RetrieveDeductionCount(PERIOD1, PERIOD2, SHOW_ZERO_COLUMNS, CYCLE, Accesstoken, query);
        }
        
        public System.Data.DataSet RetrieveOTData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken) {
            return base.Channel.RetrieveOTData(EMP_NO, PERIOD, CYCLE, PAYCODE, Accesstoken);
        }
        
        public System.Data.DataSet RetrieveTRXData(string EMP_NO, string PERIOD, string CYCLE, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken) {
            return base.Channel.RetrieveTRXData(EMP_NO, PERIOD, CYCLE, Accesstoken);
        }
        
        public System.Data.DataSet GetPivotTableValue(Lorrerex.eSolution.ePayroll.BO.Cycle Cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period[] periodlst, Lorrerex.eSolution.ePayroll.BO.AccessToken Accesstoken) {
            return base.Channel.GetPivotTableValue(Cycle, reportUtil, query, periodlst, Accesstoken);
        }
        
        public System.Data.DataTable GetCpfReferenceByEmpCode(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetCpfReferenceByEmpCode(param, accessTokenDB);
        }
    }
}
