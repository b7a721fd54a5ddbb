namespace Lorrerex.eSolution.ePayroll.PeriodService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PeriodService.IPeriodBAL")]
    public interface IPeriodBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/LoadbyYear", ReplyAction="http://tempuri.org/IPeriodBAL/LoadbyYearResponse")]
        System.Data.DataSet LoadbyYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/LoadbyYears", ReplyAction="http://tempuri.org/IPeriodBAL/LoadbyYearsResponse")]
        System.Data.DataSet LoadbyYears(Lorrerex.eSolution.ePayroll.BO.Period[] periods, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/LoadYear", ReplyAction="http://tempuri.org/IPeriodBAL/LoadYearResponse")]
        System.Data.DataSet LoadYear(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/GetLastMonth", ReplyAction="http://tempuri.org/IPeriodBAL/GetLastMonthResponse")]
        Lorrerex.eSolution.ePayroll.BO.Period GetLastMonth(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/BindDDLPeriod", ReplyAction="http://tempuri.org/IPeriodBAL/BindDDLPeriodResponse")]
        System.Data.DataSet BindDDLPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/getLongPeriod", ReplyAction="http://tempuri.org/IPeriodBAL/getLongPeriodResponse")]
        string getLongPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/PeriodInYearRange", ReplyAction="http://tempuri.org/IPeriodBAL/PeriodInYearRangeResponse")]
        Lorrerex.eSolution.ePayroll.BO.Period[] PeriodInYearRange(Lorrerex.eSolution.ePayroll.BO.Period startperiod, Lorrerex.eSolution.ePayroll.BO.Period endperiod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/GetMonth", ReplyAction="http://tempuri.org/IPeriodBAL/GetMonthResponse")]
        string GetMonth(string sMonth, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/LoadPeriodByLeaveSet", ReplyAction="http://tempuri.org/IPeriodBAL/LoadPeriodByLeaveSetResponse")]
        System.Data.DataSet LoadPeriodByLeaveSet(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/LoadPeriodByEmpType", ReplyAction="http://tempuri.org/IPeriodBAL/LoadPeriodByEmpTypeResponse")]
        System.Data.DataSet LoadPeriodByEmpType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPeriodBAL/Insert", ReplyAction="http://tempuri.org/IPeriodBAL/InsertResponse")]
        void Insert(string Period, string Cycle, string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
