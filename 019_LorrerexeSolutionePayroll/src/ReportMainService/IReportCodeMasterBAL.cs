namespace Lorrerex.eSolution.ePayroll.ReportCodeMasterService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ReportCodeMasterService.IReportCodeMasterBAL")]
    public interface IReportCodeMasterBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportCodeMasterBAL/LoadCodeandDescriptionandHeaderforEmployee", ReplyAction="http://tempuri.org/IReportCodeMasterBAL/LoadCodeandDescriptionandHeaderforEmployeeResponse")]
        System.Data.DataSet LoadCodeandDescriptionandHeaderforEmployee(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IReportCodeMasterBAL/LoadDataByTableName", ReplyAction="http://tempuri.org/IReportCodeMasterBAL/LoadDataByTableNameResponse")]
        System.Data.DataSet LoadDataByTableName(Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
    }
}
