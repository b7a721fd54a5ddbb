using System.Collections.Generic;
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

namespace Lorrerex.eSolution.ePayroll.TDetailService {
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class TDetailBALClient : System.ServiceModel.ClientBase<ITDetailBAL>, ITDetailBAL {
        
        public TDetailBALClient() {
        }
        
        public TDetailBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TDetailBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TDetailBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TDetailBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(TDetail tdetail, AccessToken accesstoken) {
            base.Channel.Delete(tdetail, accesstoken);
        }
        
        public void Insert(ref TDetail tdetail, AccessToken accesstoken) {
            base.Channel.Insert(ref tdetail, accesstoken);
        }
        
        public System.Data.DataSet Load(AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }

        public System.Data.DataSet LoadTdExternalColumnNamebyTheader(THeader theader, AccessToken accesstoken) {
            return base.Channel.LoadTdExternalColumnNamebyTheader(theader, accesstoken);
        }

        public System.Data.DataSet LoadbyTHeader(THeader theader, AccessToken accesstoken) {
            return base.Channel.LoadbyTHeader(theader, accesstoken);
        }

        public void Update(TDetail tdetail, AccessToken accesstoken)
        {
            base.Channel.Update(tdetail, accesstoken);
        }

        public void GenerateDynamicTemplate(THeader tHeader, Period period, AccessToken accesstoken)
        {
            base.Channel.GenerateDynamicTemplate(tHeader, period, accesstoken);
        }

        public void TemplateDetailSelectAndInsertForSorting(System.Collections.Generic.Dictionary<int, int> sortorder, int HeaderID, AccessTokenDB accesstoken)
        {
            base.Channel.TemplateDetailSelectAndInsertForSorting(sortorder, HeaderID, accesstoken);
        }
    }
}
