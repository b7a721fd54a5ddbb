namespace Lorrerex.eSolution.ePayroll.PasswordService
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.BO;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PasswordBALClient : System.ServiceModel.ClientBase<PasswordService.IPasswordBAL>, PasswordService.IPasswordBAL
    {

        public PasswordBALClient()
        {
        }

        public PasswordBALClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public PasswordBALClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PasswordBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PasswordBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }


        public bool ValidateComplexPassword(ref Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.ValidateComplexPassword(ref accesstoken);
        }


        public int GenerateNormalPassword(Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName[] emplist, Lorrerex.eSolution.ePayroll.BO.Period obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.GenerateNormalPassword(emplist, obj, accesstoken);
        }


        public int GenerateStrongPassword(Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName[] employees, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.GenerateStrongPassword(employees, profile, accesstoken);
        }


        public string GetOpenFilePasswordByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.GetOpenFilePasswordByEmpNo(employee, accesstoken);
        }


        public string GetPassword(Lorrerex.eSolution.ePayroll.BO.User userobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.GetPassword(userobj, accesstoken);
        }


        public System.Data.DataSet LoadEmpNoNameAndEPass(Lorrerex.eSolution.ePayroll.BO.Query obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return base.Channel.LoadEmpNoNameAndEPass(obj, accesstoken);
        }
    }
}
