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

namespace Lorrerex.eSolution.ePayroll.UserAccessService
{
	[DebuggerStepThrough()]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	public class UserAccessBALClient : System.ServiceModel.ClientBase<IUserAccessBAL>, IUserAccessBAL
	{

		public UserAccessBALClient()
		{
		}

		public UserAccessBALClient(string endpointConfigurationName) : 
				base(endpointConfigurationName)
		{
		}

		public UserAccessBALClient(string endpointConfigurationName, string remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public UserAccessBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public UserAccessBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}

		public System.Data.DataSet LoadUserAccessbyUser(User[] users, AccessToken accesstoken)
		{
			return base.Channel.LoadUserAccessbyUser(users, accesstoken);
		}

		public string GetUserPassword(User obj, AccessToken accesstoken)
		{
			return base.Channel.GetUserPassword(obj, accesstoken);
		}

		public string GetEditPaymentEffectiveDate(AccessToken accesstoken)
		{
			return base.Channel.GetEditPaymentEffectiveDate(accesstoken);
		}
	}
}
