using System;

namespace Lorrerex.eSolution.ePayroll.ExcelService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ExcelService.IExcelBAL")]
    public interface IExcelBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExcelBAL/ConvertToXls", ReplyAction="http://tempuri.org/IExcelBAL/ConvertToXlsResponse")]
        string ConvertToXls(string preparedstring, string filepath);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IExcelBAL/preparetable",  ReplyAction = "http://tempuri.org/IExcelBAL/preparetableResponse")]
		string preparetable(System.Data.DataTable dt, string workbookname);
    }
}
