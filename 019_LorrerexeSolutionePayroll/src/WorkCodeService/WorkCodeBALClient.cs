namespace Lorrerex.eSolution.ePayroll.WorkCodeService
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Lorrerex.eSolution.ePayroll.BO;

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class WorkCodeBALClient : System.ServiceModel.ClientBase<IWorkCodeBAL>, IWorkCodeBAL
    {
        public WorkCodeBALClient()
        {
        }

        public WorkCodeBALClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public WorkCodeBALClient(string endpointConfigurationName,
                                 string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public WorkCodeBALClient(string endpointConfigurationName,
                                 System.ServiceModel.EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public WorkCodeBALClient(System.ServiceModel.Channels.Binding binding,
                                 System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.WorkCode> LoadAllWorkCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadAllWorkCode(accesstoken);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.WorkCode>> LoadAllWorkCodeAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadAllWorkCodeAsync(accesstoken);
        }

        public void Delete(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            base.Channel.Delete(obj, accesstoken);
        }

        public System.Threading.Tasks.Task DeleteAsync(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.DeleteAsync(obj, accesstoken);
        }

        public void Insert(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            base.Channel.Insert(obj, accesstoken);
        }

        public System.Threading.Tasks.Task InsertAsync(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.InsertAsync(obj, accesstoken);
        }

        public void Update(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            base.Channel.Update(obj, accesstoken);
        }

        public System.Threading.Tasks.Task UpdateAsync(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.UpdateAsync(obj, accesstoken);
        }

        public bool IsDuplicate(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.IsDuplicate(obj, accesstoken);
        }

        public System.Threading.Tasks.Task<bool> IsDuplicateAsync(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.IsDuplicateAsync(obj, accesstoken);
        }
    }
}
