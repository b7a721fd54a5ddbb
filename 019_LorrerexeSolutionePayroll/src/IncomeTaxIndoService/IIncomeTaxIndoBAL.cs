namespace Lorrerex.eSolution.ePayroll.IncomeTaxIndoService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="IncomeTaxIndoService.IIncomeTaxIndoBAL")]
    public interface IIncomeTaxIndoBAL {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/SSPReport", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/SSPReportResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        Lorrerex.eSolution.ePayroll.BO.Linkobject SSPReport(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/SSPReport", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/SSPReportResponse")]
        System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.Linkobject> SSPReportAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A2", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A2Response")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        bool Insert1721_A2(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A2", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A2Response")]
        System.Threading.Tasks.Task<bool> Insert1721_A2Async(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadDaftarBuktiReport", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadDaftarBuktiReportResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet LoadDaftarBuktiReport(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadDaftarBuktiReport", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadDaftarBuktiReportResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadDaftarBuktiReportAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadGrossWageandIncobyandQueryandPeriod", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadGrossWageandIncobyandQueryandPeriodRespo" +
            "nse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadGrossWageandIncobyandQueryandPeriod", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadGrossWageandIncobyandQueryandPeriodRespo" +
            "nse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>> LoadGrossWageandIncobyandQueryandPeriodAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadTransValuebyCompanyandStatutoryCode", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadTransValuebyCompanyandStatutoryCodeResponse" +
            "")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Collections.Generic.List<object> LoadTransValuebyCompanyandStatutoryCode(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadTransValuebyCompanyandStatutoryCode", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadTransValuebyCompanyandStatutoryCodeResponse" +
            "")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<object>> LoadTransValuebyCompanyandStatutoryCodeAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadNamebyCode", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadNamebyCodeResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        string LoadNamebyCode(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadNamebyCode", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadNamebyCodeResponse")]
        System.Threading.Tasks.Task<string> LoadNamebyCodeAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadAddress1AndAddress2AndEmailandPhoneNumber" +
            "", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadAddress1AndAddress2AndEmailandPhoneNumberRe" +
            "sponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Collections.Generic.List<object> LoadAddress1AndAddress2AndEmailandPhoneNumber(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadAddress1AndAddress2AndEmailandPhoneNumber" +
            "", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadAddress1AndAddress2AndEmailandPhoneNumberRe" +
            "sponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<object>> LoadAddress1AndAddress2AndEmailandPhoneNumberAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_I", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_IResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet Load1721_I(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_I", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_IResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> Load1721_IAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_II", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_IIResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet Load1721_II(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_II", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_IIResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> Load1721_IIAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1Response")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet Load1721_A1(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1Response")]
        System.Threading.Tasks.Task<System.Data.DataSet> Load1721_A1Async(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1_Tordalio", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1_TordalioResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet Load1721_A1_Tordalio(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1_Tordalio", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A1_TordalioResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> Load1721_A1_TordalioAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A1", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A1Response")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        bool Insert1721_A1(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A1", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Insert1721_A1Response")]
        System.Threading.Tasks.Task<bool> Insert1721_A1Async(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadCompany_Selection", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadCompany_SelectionResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet LoadCompany_Selection(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadCompany_Selection", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadCompany_SelectionResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadCompany_SelectionAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadPemotong_Detail", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadPemotong_DetailResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet LoadPemotong_Detail(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadPemotong_Detail", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadPemotong_DetailResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadPemotong_DetailAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadTemp1721_A2", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadTemp1721_A2Response")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet LoadTemp1721_A2(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/LoadTemp1721_A2", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/LoadTemp1721_A2Response")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadTemp1721_A2Async(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A2", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A2Response")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet Load1721_A2(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A2", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_A2Response")]
        System.Threading.Tasks.Task<System.Data.DataSet> Load1721_A2Async(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_T", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_TResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LinkToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.BenefitAmt))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Linkobject))]
        System.Data.DataSet Load1721_T(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_T", ReplyAction="http://tempuri.org/IIncomeTaxIndoBAL/Load1721_TResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> Load1721_TAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken);
    }
}
