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

namespace Lorrerex.eSolution.ePayroll.UserService
{
	[DebuggerStepThrough()]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[MessageContract(WrapperName = "LoginResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
	public class LoginResponse
	{

		[MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
		public int LoginResult;

		[MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
		public AccessToken accesstoken;

		public LoginResponse()
		{
		}

		public LoginResponse(int LoginResult, AccessToken accesstoken)
		{
			this.LoginResult = LoginResult;
			this.accesstoken = accesstoken;
		}
	}

	[DebuggerStepThrough()]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[MessageContract(WrapperName = "ChangePassword", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
	public class ChangePasswordRequest
	{

		[MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
		public AccessToken accesstoken;

		public ChangePasswordRequest()
		{
		}

		public ChangePasswordRequest(AccessToken accesstoken)
		{
			this.accesstoken = accesstoken;
		}
	}

	[DebuggerStepThrough()]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[MessageContract(WrapperName = "ChangePasswordResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
	public class ChangePasswordResponse
	{

		[MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
		public int ChangePasswordResult;

		[MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
		public AccessToken accesstoken;

		public ChangePasswordResponse()
		{
		}

		public ChangePasswordResponse(int ChangePasswordResult, AccessToken accesstoken)
		{
			this.ChangePasswordResult = ChangePasswordResult;
			this.accesstoken = accesstoken;
		}
	}

	[DebuggerStepThrough()]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	public class UserBALClient : System.ServiceModel.ClientBase<IUserBAL>, IUserBAL
	{

		public UserBALClient()
		{
		}

		public UserBALClient(string endpointConfigurationName) : 
				base(endpointConfigurationName)
		{
		}

		public UserBALClient(string endpointConfigurationName, string remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public UserBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public UserBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		LoginResponse IUserBAL.Login(LoginRequest request)
		{
			return base.Channel.Login(request);
		}

		public int Login(ref AccessToken accesstoken)
		{
			LoginRequest inValue = new LoginRequest();
			inValue.accesstoken = accesstoken;
			LoginResponse retVal = ((IUserBAL)(this)).Login(inValue);
			accesstoken = retVal.accesstoken;
			return retVal.LoginResult;
		}

		public System.Threading.Tasks.Task<LoginResponse> LoginAsync(LoginRequest request)
		{
			return base.Channel.LoginAsync(request);
		}

		public void UpdatePassword(AccessToken accesstoken, Profile profile)
		{
			base.Channel.UpdatePassword(accesstoken, profile);
		}

		public System.Threading.Tasks.Task UpdatePasswordAsync(AccessToken accesstoken, Profile profile)
		{
			return base.Channel.UpdatePasswordAsync(accesstoken, profile);
		}

		public System.Data.DataSet LoadDistinctUsers(AccessToken AccessObj)
		{
			return base.Channel.LoadDistinctUsers(AccessObj);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadDistinctUsersAsync(AccessToken AccessObj)
		{
			return base.Channel.LoadDistinctUsersAsync(AccessObj);
		}

		public System.Data.DataSet LoadIDandNamebyProfileandGroupnotNON(Profile profile, AccessToken accesstoken)
		{
			return base.Channel.LoadIDandNamebyProfileandGroupnotNON(profile, accesstoken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadIDandNamebyProfileandGroupnotNONAsync(Profile profile, AccessToken accesstoken)
		{
			return base.Channel.LoadIDandNamebyProfileandGroupnotNONAsync(profile, accesstoken);
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		ChangePasswordResponse IUserBAL.ChangePassword(ChangePasswordRequest request)
		{
			return base.Channel.ChangePassword(request);
		}

		public int ChangePassword(ref AccessToken accesstoken)
		{
			ChangePasswordRequest inValue = new ChangePasswordRequest();
			inValue.accesstoken = accesstoken;
			ChangePasswordResponse retVal = ((IUserBAL)(this)).ChangePassword(inValue);
			accesstoken = retVal.accesstoken;
			return retVal.ChangePasswordResult;
		}

		public System.Threading.Tasks.Task<ChangePasswordResponse> ChangePasswordAsync(ChangePasswordRequest request)
		{
			return base.Channel.ChangePasswordAsync(request);
		}

		public System.Data.DataSet LoadProfile(AccessTokenDB accessToken)
		{
			return base.Channel.LoadProfile(accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadProfileAsync(AccessTokenDB accessToken)
		{
			return base.Channel.LoadProfileAsync(accessToken);
		}

		public System.Data.DataSet LoadUser(string ProfileCode, string ParentID, string GroupID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUser(ProfileCode, ParentID, GroupID, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUserAsync(string ProfileCode, string ParentID, string GroupID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserAsync(ProfileCode, ParentID, GroupID, accessToken);
		}

		public System.Data.DataSet LoadUserData(string ProfileData, string UserID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserData(ProfileData, UserID, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUserDataAsync(string ProfileData, string UserID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserDataAsync(ProfileData, UserID, accessToken);
		}

		public void Delete(string UserID, string ProfileID, string GroupID, Period period, AccessTokenDB accesstoken)
		{
			base.Channel.Delete(UserID, ProfileID, GroupID, period, accesstoken);
		}

		public System.Threading.Tasks.Task DeleteAsync(string UserID, string ProfileID, string GroupID, Period period, AccessTokenDB accesstoken)
		{
			return base.Channel.DeleteAsync(UserID, ProfileID, GroupID, period, accesstoken);
		}

		public void SaveGroupMaster(GroupProfileMaster obj, AccessTokenDB accesstoken)
		{
			base.Channel.SaveGroupMaster(obj, accesstoken);
		}

		public System.Threading.Tasks.Task SaveGroupMasterAsync(GroupProfileMaster obj, AccessTokenDB accesstoken)
		{
			return base.Channel.SaveGroupMasterAsync(obj, accesstoken);
		}

		public ERROR_OBJ InsertUsers(UserSetupBO obj, AccessTokenDB accesstoken)
		{
			return base.Channel.InsertUsers(obj, accesstoken);
		}

		public System.Threading.Tasks.Task<ERROR_OBJ> InsertUsersAsync(UserSetupBO obj, AccessTokenDB accesstoken)
		{
			return base.Channel.InsertUsersAsync(obj, accesstoken);
		}

		public ERROR_OBJ UpdateUsers(UserSetupBO obj, AccessTokenDB accesstoken)
		{
			return base.Channel.UpdateUsers(obj, accesstoken);
		}

		public System.Threading.Tasks.Task<ERROR_OBJ> UpdateUsersAsync(UserSetupBO obj, AccessTokenDB accesstoken)
		{
			return base.Channel.UpdateUsersAsync(obj, accesstoken);
		}

		public void SaveGroupProfile(GroupProfileMaster[] obj, AccessTokenDB accesstoken)
		{
			base.Channel.SaveGroupProfile(obj, accesstoken);
		}

		public System.Threading.Tasks.Task SaveGroupProfileAsync(GroupProfileMaster[] obj, AccessTokenDB accesstoken)
		{
			return base.Channel.SaveGroupProfileAsync(obj, accesstoken);
		}

		public void DeleteRole(GroupProfileMaster obj, AccessTokenDB accesstoken)
		{
			base.Channel.DeleteRole(obj, accesstoken);
		}

		public System.Threading.Tasks.Task DeleteRoleAsync(GroupProfileMaster obj, AccessTokenDB accesstoken)
		{
			return base.Channel.DeleteRoleAsync(obj, accesstoken);
		}

		public System.Data.DataSet LoadGroupMaster(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadGroupMaster(ProfileCode, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadGroupMasterAsync(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadGroupMasterAsync(ProfileCode, accessToken);
		}

		public System.Data.DataSet LoadGroupProfileDetailByGroupIDAndProfileID(string GroupID, string ProfileID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadGroupProfileDetailByGroupIDAndProfileID(GroupID, ProfileID, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadGroupProfileDetailByGroupIDAndProfileIDAsync(string GroupID, string ProfileID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadGroupProfileDetailByGroupIDAndProfileIDAsync(GroupID, ProfileID, accessToken);
		}

		public void SaveMenuSetup(GroupProfileDetail[] lstObj, AccessTokenDB accesstoken)
		{
			base.Channel.SaveMenuSetup(lstObj, accesstoken);
		}

		public System.Threading.Tasks.Task SaveMenuSetupAsync(GroupProfileDetail[] lstObj, AccessTokenDB accesstoken)
		{
			return base.Channel.SaveMenuSetupAsync(lstObj, accesstoken);
		}

		public string GetSessionIDByUserID(System.Collections.Generic.Dictionary<string, object> param, AccessTokenDB accessTokenDB)
		{
			return base.Channel.GetSessionIDByUserID(param, accessTokenDB);
		}

		public System.Threading.Tasks.Task<string> GetSessionIDByUserIDAsync(System.Collections.Generic.Dictionary<string, object> param, AccessTokenDB accessTokenDB)
		{
			return base.Channel.GetSessionIDByUserIDAsync(param, accessTokenDB);
		}

		public System.Data.DataSet LoadGroupProfileByProfileCode(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadGroupProfileByProfileCode(ProfileCode, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadGroupProfileByProfileCodeAsync(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadGroupProfileByProfileCodeAsync(ProfileCode, accessToken);
		}

		public System.Data.DataSet LoadUserbyProfileID(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserbyProfileID(ProfileCode, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUserbyProfileIDAsync(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserbyProfileIDAsync(ProfileCode, accessToken);
		}

		public void UserSessionUpdateCurrentTime(System.Collections.Generic.Dictionary<string, object> param, AccessTokenDB accessTokenDB)
		{
			base.Channel.UserSessionUpdateCurrentTime(param, accessTokenDB);
		}

		public System.Threading.Tasks.Task UserSessionUpdateCurrentTimeAsync(System.Collections.Generic.Dictionary<string, object> param, AccessTokenDB accessTokenDB)
		{
			return base.Channel.UserSessionUpdateCurrentTimeAsync(param, accessTokenDB);
		}

		public System.Data.DataSet LoadUserHierachy(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserHierachy(ProfileCode, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUserHierachyAsync(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserHierachyAsync(ProfileCode, accessToken);
		}

		public System.Data.DataSet LoadSupervisorByProfileCodeUserID(string ProfileCode, string UserId, string ParentID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadSupervisorByProfileCodeUserID(ProfileCode, UserId, ParentID, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadSupervisorByProfileCodeUserIDAsync(string ProfileCode, string UserId, string ParentID, AccessTokenDB accessToken)
		{
			return base.Channel.LoadSupervisorByProfileCodeUserIDAsync(ProfileCode, UserId, ParentID, accessToken);
		}

		public System.Data.DataSet LoadUserAccessTranfer(UserSetupBO obj, AccessTokenDB accesstoken)
		{
			return base.Channel.LoadUserAccessTranfer(obj, accesstoken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUserAccessTranferAsync(UserSetupBO obj, AccessTokenDB accesstoken)
		{
			return base.Channel.LoadUserAccessTranferAsync(obj, accesstoken);
		}

		public System.Data.DataSet GetSupervisorByUserID(UserProfile obj, AccessTokenDB accesstoken)
		{
			return base.Channel.GetSupervisorByUserID(obj, accesstoken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> GetSupervisorByUserIDAsync(UserProfile obj, AccessTokenDB accesstoken)
		{
			return base.Channel.GetSupervisorByUserIDAsync(obj, accesstoken);
		}

		public void TranferSupervisor(UserSetupBO obj, AccessToken accesstoken)
		{
			base.Channel.TranferSupervisor(obj, accesstoken);
		}

		public System.Threading.Tasks.Task TranferSupervisorAsync(UserSetupBO obj, AccessToken accesstoken)
		{
			return base.Channel.TranferSupervisorAsync(obj, accesstoken);
		}

		public System.Data.DataSet LoadMasterUser(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadMasterUser(ProfileCode, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadMasterUserAsync(string ProfileCode, AccessTokenDB accessToken)
		{
			return base.Channel.LoadMasterUserAsync(ProfileCode, accessToken);
		}

		public System.Data.DataSet LoadUsersBasicData(AccessTokenDB accessToken)
		{
			return base.Channel.LoadUsersBasicData(accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUsersBasicDataAsync(AccessTokenDB accessToken)
		{
			return base.Channel.LoadUsersBasicDataAsync(accessToken);
		}

		public System.Data.DataSet LoadUsersBasicDataByProfileAndGroup(string profileCode, string userGroup, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUsersBasicDataByProfileAndGroup(profileCode, userGroup, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUsersBasicDataByProfileAndGroupAsync(string profileCode, string userGroup, AccessTokenDB accessToken)
		{
			return base.Channel.LoadUsersBasicDataByProfileAndGroupAsync(profileCode, userGroup, accessToken);
		}

		public System.Data.DataSet SearchUsers(string profileCode, string userGroup, string searchUserId, AccessTokenDB accessToken)
		{
			return base.Channel.SearchUsers(profileCode, userGroup, searchUserId, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> SearchUsersAsync(string profileCode, string userGroup, string searchUserId, AccessTokenDB accessToken)
		{
			return base.Channel.SearchUsersAsync(profileCode, userGroup, searchUserId, accessToken);
		}

		public System.Data.DataSet LoadUserIdAndName(AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserIdAndName(accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadUserIdAndNameAsync(AccessTokenDB accessToken)
		{
			return base.Channel.LoadUserIdAndNameAsync(accessToken);
		}

		public ERROR_OBJ UpdateMasterUser(UserSetupBO obj, bool isSync, AccessTokenDB accesstoken)
		{
			return base.Channel.UpdateMasterUser(obj, isSync, accesstoken);
		}

		public System.Threading.Tasks.Task<ERROR_OBJ> UpdateMasterUserAsync(UserSetupBO obj, bool isSync, AccessTokenDB accesstoken)
		{
			return base.Channel.UpdateMasterUserAsync(obj, isSync, accesstoken);
		}

		public ERROR_OBJ InsertMasterUser(UserSetupBO obj, bool isSync, AccessTokenDB accesstoken)
		{
			return base.Channel.InsertMasterUser(obj, isSync, accesstoken);
		}

		public System.Threading.Tasks.Task<ERROR_OBJ> InsertMasterUserAsync(UserSetupBO obj, bool isSync, AccessTokenDB accesstoken)
		{
			return base.Channel.InsertMasterUserAsync(obj, isSync, accesstoken);
		}

		public System.Data.DataSet LoadCfgRoleByEmpNo(string EmpNo, AccessToken accesstoken)
		{
			return base.Channel.LoadCfgRoleByEmpNo(EmpNo, accesstoken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> LoadCfgRoleByEmpNoAsync(string EmpNo, AccessToken accesstoken)
		{
			return base.Channel.LoadCfgRoleByEmpNoAsync(EmpNo, accesstoken);
		}

		public System.Data.DataSet GetDepartmentByUserID(string ProfileData, string UserID, AccessTokenDB accessToken)
		{
			return base.Channel.GetDepartmentByUserID(ProfileData, UserID, accessToken);
		}

		public System.Threading.Tasks.Task<System.Data.DataSet> GetDepartmentByUserIDAsync(string ProfileData, string UserID, AccessTokenDB accessToken)
		{
			return base.Channel.GetDepartmentByUserIDAsync(ProfileData, UserID, accessToken);
		}

		public string TransferUserAccess(string UserID, string RoleID, string ProfileID, string TargetDbName, AccessTokenDB accessToken)
		{
			return base.Channel.TransferUserAccess(UserID, RoleID, ProfileID, TargetDbName, accessToken);
		}

		public System.Threading.Tasks.Task<string> TransferUserAccessAsync(string UserID, string RoleID, string ProfileID, string TargetDbName, AccessTokenDB accessToken)
		{
			return base.Channel.TransferUserAccessAsync(UserID, RoleID, ProfileID, TargetDbName, accessToken);
		}
	}
}
