namespace Lorrerex.eSolution.ePayroll.Iras.UserService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UserBALClient : System.ServiceModel.ClientBase<IUserBAL>, IUserBAL {
        
        public UserBALClient() {
        }
        
        public UserBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public UserBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UserBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UserBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int Login(ref Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Login(ref accesstoken);
        }
        
        public void UpdatePassword(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.Profile profile) {
            base.Channel.UpdatePassword(accesstoken, profile);
        }
        
        public System.Data.DataSet LoadDistinctUsers(Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.LoadDistinctUsers(AccessObj);
        }
        
        public System.Data.DataSet LoadIDandNamebyProfileandGroupnotNON(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNamebyProfileandGroupnotNON(profile, accesstoken);
        }
        
        public int ChangePassword(ref Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ChangePassword(ref accesstoken);
        }
        
        public System.Data.DataSet LoadProfile(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadProfile(accessToken);
        }
        
        public System.Data.DataSet LoadUser(string ProfileCode, string ParentID, string GroupID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadUser(ProfileCode, ParentID, GroupID, accessToken);
        }
        
        public System.Data.DataSet LoadUserData(string ProfileData, string UserID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadUserData(ProfileData, UserID, accessToken);
        }
        
        public void Delete(string UserID, string ProfileID, string GroupID, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.Delete(UserID, ProfileID, GroupID, period, accesstoken);
        }
        
        public void SaveGroupMaster(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.SaveGroupMaster(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertUsers(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.InsertUsers(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ UpdateUsers(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.UpdateUsers(obj, accesstoken);
        }
        
        public void SaveGroupProfile(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[] obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.SaveGroupProfile(obj, accesstoken);
        }
        
        public void DeleteRole(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.DeleteRole(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadGroupMaster(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadGroupMaster(ProfileCode, accessToken);
        }
        
        public System.Data.DataSet LoadGroupProfileDetailByGroupIDAndProfileID(string GroupID, string ProfileID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadGroupProfileDetailByGroupIDAndProfileID(GroupID, ProfileID, accessToken);
        }
        
        public void SaveMenuSetup(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[] lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.SaveMenuSetup(lstObj, accesstoken);
        }
        
        public string GetSessionIDByUserID(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetSessionIDByUserID(param, accessTokenDB);
        }
        
        public System.Data.DataSet LoadGroupProfileByProfileCode(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadGroupProfileByProfileCode(ProfileCode, accessToken);
        }
        
        public System.Data.DataSet LoadUserbyProfileID(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadUserbyProfileID(ProfileCode, accessToken);
        }
        
        public void UserSessionUpdateCurrentTime(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.UserSessionUpdateCurrentTime(param, accessTokenDB);
        }
        
        public System.Data.DataSet LoadUserHierachy(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadUserHierachy(ProfileCode, accessToken);
        }
        
        public System.Data.DataSet LoadSupervisorByProfileCodeUserID(string ProfileCode, string UserId, string ParentID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadSupervisorByProfileCodeUserID(ProfileCode, UserId, ParentID, accessToken);
        }
        
        public System.Data.DataSet LoadUserAccessTranfer(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadUserAccessTranfer(obj, accesstoken);
        }
        
        public System.Data.DataSet GetSupervisorByUserID(Lorrerex.eSolution.ePayroll.BO.UserProfile obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetSupervisorByUserID(obj, accesstoken);
        }
        
        public void TranferSupervisor(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.TranferSupervisor(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadMasterUser(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadMasterUser(ProfileCode, accessToken);
        }
        
        public System.Data.DataSet LoadUsersBasicData(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadUsersBasicData(accessToken);
        }
        
        public System.Data.DataSet LoadUsersBasicDataByProfileAndGroup(string profileCode, string userGroup, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadUsersBasicDataByProfileAndGroup(profileCode, userGroup, accessToken);
        }
        
        public System.Data.DataSet SearchUsers(string profileCode, string userGroup, string searchUserId, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.SearchUsers(profileCode, userGroup, searchUserId, accessToken);
        }
        
        public System.Data.DataSet LoadUserIdAndName(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken) {
            return base.Channel.LoadUserIdAndName(accessToken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ UpdateMasterUser(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.UpdateMasterUser(obj, isSync, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertMasterUser(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.InsertMasterUser(obj, isSync, accesstoken);
        }
        
        public System.Data.DataSet LoadCfgRoleByEmpNo(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCfgRoleByEmpNo(EmpNo, accesstoken);
        }
    }
}
