using System.Web;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Solution.Security;
using Lorrerex.DBUtil;
using Lorrerex.eSolution.Class;
using System.Diagnostics;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace Lorrerex.eSolution.ePayroll.THeaderService {
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class THeaderBALClient : System.ServiceModel.ClientBase<ITHeaderBAL>, ITHeaderBAL {
        
        public THeaderBALClient() {
        }
        
        public THeaderBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public THeaderBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public THeaderBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public THeaderBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(THeader theader, AccessToken accesstoken) {
            base.Channel.Delete(theader, accesstoken);
        }
        
        public void Insert(ref THeader theader, AccessToken accesstoken) {
            base.Channel.Insert(ref theader, accesstoken);
        }
        
        public System.Data.DataSet Load(AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public void LoadSingle(ref THeader theader, AccessToken accesstoken) {
            base.Channel.LoadSingle(ref theader, accesstoken);
        }
        
        public void Update(THeader theader, AccessToken accesstoken) {
            base.Channel.Update(theader, accesstoken);
        }

        public DataSet LoadTableName(AccessToken accesstoken)
        {
            return base.Channel.LoadTableName(accesstoken);
        }
    }
}
