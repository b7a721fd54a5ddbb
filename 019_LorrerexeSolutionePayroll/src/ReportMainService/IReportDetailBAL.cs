namespace Lorrerex.eSolution.ePayroll.ReportDetailService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ReportDetailService.IReportDetailBAL")]
    public interface IReportDetailBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/AdjustColumnID", ReplyAction="http://tempuri.org/IReportDetailBAL/AdjustColumnIDResponse")]
        bool AdjustColumnID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, int iTop, int iBottom, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/DeleteReportCodeDetail", ReplyAction="http://tempuri.org/IReportDetailBAL/DeleteReportCodeDetailResponse")]
        bool DeleteReportCodeDetail(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/DeleteReportDetailByFilter", ReplyAction="http://tempuri.org/IReportDetailBAL/DeleteReportDetailByFilterResponse")]
        bool DeleteReportDetailByFilter(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetBatchByPeriodAndCycle", ReplyAction="http://tempuri.org/IReportDetailBAL/GetBatchByPeriodAndCycleResponse")]
        System.Data.DataSet GetBatchByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, Lorrerex.eSolution.ePayroll.BO.Cycle CycleObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryExpertDetailFieldID", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryExpertDetailFieldIDResponse")]
        int GetQueryExpertDetailFieldID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryExpertDetailReportID", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryExpertDetailReportIDResponse")]
        System.Data.DataSet GetQueryExpertDetailReportID(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryExpertDtl", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryExpertDtlResponse")]
        System.Data.DataSet GetQueryExpertDtl(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryExpertDtl_ID", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryExpertDtl_IDResponse")]
        System.Data.DataSet GetQueryExpertDtl_ID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryExpertReportCodeM_ID", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryExpertReportCodeM_IDResponse")]
        System.Data.DataSet GetQueryExpertReportCodeM_ID(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster CodeObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryReport", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryReportResponse")]
        System.Data.DataSet GetQueryReport(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryReportCodeM_Sort", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryReportCodeM_SortResponse")]
        System.Data.DataSet GetQueryReportCodeM_Sort(string SortField, string SortDirect, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQueryReportCodeM", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQueryReportCodeMResponse")]
        System.Data.DataSet GetQueryReportCodeM(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster CodeObj, bool bEmpServ, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetQuerySelectionbyReportMainandPeriod", ReplyAction="http://tempuri.org/IReportDetailBAL/GetQuerySelectionbyReportMainandPeriodResponse")]
        string GetQuerySelectionbyReportMainandPeriod(Lorrerex.eSolution.ePayroll.BO.ReportMain reportmain, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetReportIDByBatchID", ReplyAction="http://tempuri.org/IReportDetailBAL/GetReportIDByBatchIDResponse")]
        System.Data.DataSet GetReportIDByBatchID(string sBatchID, Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, Lorrerex.eSolution.ePayroll.BO.Cycle CycleObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/GetNearID", ReplyAction="http://tempuri.org/IReportDetailBAL/GetNearIDResponse")]
        int GetNearID(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/ImportToRptDtlTable", ReplyAction="http://tempuri.org/IReportDetailBAL/ImportToRptDtlTableResponse")]
        bool ImportToRptDtlTable(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/InsertReportDetailTable", ReplyAction="http://tempuri.org/IReportDetailBAL/InsertReportDetailTableResponse")]
        bool InsertReportDetailTable(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, string sFlag, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/ImportToReportDtlTable", ReplyAction="http://tempuri.org/IReportDetailBAL/ImportToReportDtlTableResponse")]
        bool ImportToReportDtlTable(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, string sType, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/InsertReportMainTable", ReplyAction="http://tempuri.org/IReportDetailBAL/InsertReportMainTableResponse")]
        bool InsertReportMainTable(Lorrerex.eSolution.ePayroll.BO.ReportMain MainObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/OpenQueryReport", ReplyAction="http://tempuri.org/IReportDetailBAL/OpenQueryReportResponse")]
        bool OpenQueryReport(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.Period PeriodObj, string sDataTable, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/UpdateReportDetailByQueryFilter", ReplyAction="http://tempuri.org/IReportDetailBAL/UpdateReportDetailByQueryFilterResponse")]
        bool UpdateReportDetailByQueryFilter(Lorrerex.eSolution.ePayroll.BO.ReportDetail DetailObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/Delete", ReplyAction="http://tempuri.org/IReportDetailBAL/DeleteResponse")]
        void Delete(Lorrerex.eSolution.ePayroll.BO.ReportMain ReportObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/InsertQueryExpert", ReplyAction="http://tempuri.org/IReportDetailBAL/InsertQueryExpertResponse")]
        int InsertQueryExpert(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/DeleteQueryReport", ReplyAction="http://tempuri.org/IReportDetailBAL/DeleteQueryReportResponse")]
        void DeleteQueryReport(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/SaveAsQueryExpert", ReplyAction="http://tempuri.org/IReportDetailBAL/SaveAsQueryExpertResponse")]
        int SaveAsQueryExpert(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/FixedQueryExpert", ReplyAction="http://tempuri.org/IReportDetailBAL/FixedQueryExpertResponse")]
        void FixedQueryExpert(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/LoadGeneralData", ReplyAction="http://tempuri.org/IReportDetailBAL/LoadGeneralDataResponse")]
        System.Data.DataSet LoadGeneralData(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listobj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/InsertGeneralReport", ReplyAction="http://tempuri.org/IReportDetailBAL/InsertGeneralReportResponse")]
        void InsertGeneralReport(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/LoadTitle", ReplyAction="http://tempuri.org/IReportDetailBAL/LoadTitleResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> LoadTitle(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listRM);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/DeleteGeneral", ReplyAction="http://tempuri.org/IReportDetailBAL/DeleteGeneralResponse")]
        void DeleteGeneral(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/InsertNewRecordReportWriter", ReplyAction="http://tempuri.org/IReportDetailBAL/InsertNewRecordReportWriterResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertNewRecordReportWriter(Lorrerex.eSolution.ePayroll.BO.ReportDetail obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/DeleteByAutoID", ReplyAction="http://tempuri.org/IReportDetailBAL/DeleteByAutoIDResponse")]
        void DeleteByAutoID(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/DeleteByReportID", ReplyAction="http://tempuri.org/IReportDetailBAL/DeleteByReportIDResponse")]
        void DeleteByReportID(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/LoadSortBy", ReplyAction="http://tempuri.org/IReportDetailBAL/LoadSortByResponse")]
        System.Data.DataSet LoadSortBy(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportDetailBAL/LoadUserDefinedQuery", ReplyAction="http://tempuri.org/IReportDetailBAL/LoadUserDefinedQueryResponse")]
        System.Data.DataSet LoadUserDefinedQuery(Lorrerex.eSolution.ePayroll.BO.ReportMain obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB AccessObj);
    }
}
