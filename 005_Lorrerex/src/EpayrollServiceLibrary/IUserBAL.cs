using System;
using System.Collections.Generic;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// User, profile, group and role management.
    /// </summary>
    [ServiceContract]
    interface IUserBAL
    {
        /// <summary>
        /// The token is round-tripped. The service's copy replaces the caller's, and the Int32
        /// carries the result.
        /// </summary>
        [OperationContract]
        Int32 Login(ref AccessToken accesstoken);

        [OperationContract]
        void UpdatePassword(AccessToken accesstoken, Profile profile);

        [OperationContract]
        DataSet LoadDistinctUsers(AccessToken AccessObj);

        [OperationContract]
        DataSet LoadIDandNamebyProfileandGroupnotNON(Profile profile, AccessToken accesstoken);

        /// <summary>
        /// Like Login, the token is sent and returned, and the result is an Int32.
        /// </summary>
        [OperationContract]
        Int32 ChangePassword(ref AccessToken accesstoken);

        [OperationContract]
        DataSet LoadProfile(AccessTokenDB accessToken);

        [OperationContract]
        DataSet LoadUser(String ProfileCode, String ParentID, string GroupID, AccessTokenDB accessToken);

        [OperationContract]
        DataSet LoadUserData(String ProfileData, String UserID, AccessTokenDB accessToken);

        /// <summary>
        /// The user, profile and group IDs together with the period select what is deleted.
        /// </summary>
        [OperationContract]
        void Delete(String UserID, String ProfileID,String GroupID,Period period, AccessTokenDB accesstoken);

        [OperationContract]
        void SaveGroupMaster(GroupProfileMaster obj, AccessTokenDB accesstoken);

        /// <summary>
        /// Validation problems come back in ERROR_OBJ rather than as faults.
        /// </summary>
        [OperationContract]
        ERROR_OBJ InsertUsers(UserSetupBO obj, AccessTokenDB accesstoken);

        [OperationContract]
        ERROR_OBJ UpdateUsers(UserSetupBO obj, AccessTokenDB accesstoken);

        /// <summary>
        /// Saves many group profiles in one request.
        /// </summary>
        [OperationContract]
        void SaveGroupProfile(List<GroupProfileMaster> obj, AccessTokenDB accesstoken);

        [OperationContract]
        void DeleteRole(GroupProfileMaster obj, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadGroupMaster(String ProfileCode, AccessTokenDB accessToken);


        [OperationContract]
        DataSet LoadGroupProfileDetailByGroupIDAndProfileID(string GroupID, string ProfileID, AccessTokenDB accessToken);

        [OperationContract]
        void SaveMenuSetup(List<GroupProfileDetail> lstObj, AccessTokenDB accesstoken); 

        /// <summary>
        /// Parameters go in a name-to-object dictionary, so the values must be serializable types.
        /// </summary>
        [OperationContract]
        string GetSessionIDByUserID(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet LoadGroupProfileByProfileCode(String ProfileCode, AccessTokenDB accessToken);

        [OperationContract]
        DataSet LoadUserbyProfileID(String ProfileCode, AccessTokenDB accessToken);

        [OperationContract]
        void UserSessionUpdateCurrentTime(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet LoadUserHierachy(String ProfileCode, AccessTokenDB accessToken);

        [OperationContract]
        DataSet LoadSupervisorByProfileCodeUserID(String ProfileCode, String UserId, String ParentID, AccessTokenDB accessToken);

        [OperationContract]
        DataSet LoadUserAccessTranfer(UserSetupBO obj, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetSupervisorByUserID(UserProfile obj, AccessTokenDB accesstoken);

        /// <summary>
        /// This operation takes AccessToken, while its neighbours use AccessTokenDB.
        /// </summary>
        [OperationContract]
        void TranferSupervisor(UserSetupBO obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadMasterUser(String ProfileCode, AccessTokenDB accessToken);

        /// <summary>
        /// Load User that has a basic data to be displayed on the User Setup Master table.
        /// </summary>
        /// <param name="accessToken">AccessDB object used to access the database.</param>
        /// <returns>Dataset containing a basic data to be displayed.</returns>
        [OperationContract(Name = "LoadUsersBasicData")]
        DataSet LoadUsers(AccessTokenDB accessToken);

        /// <summary>
        /// Load User that has a basic data based on the profile and group that was selected
        /// </summary>
        /// <param name="profileCode">The profile that was selected.</param>
        /// <param name="userGroup">The group that was selected</param>
        /// <param name="accessToken">AccessDB object used to access the database.</param>
        /// <returns></returns>
        [OperationContract(Name = "LoadUsersBasicDataByProfileAndGroup")]
        DataSet LoadUsers(string profileCode, string userGroup, AccessTokenDB accessToken);

        /// <summary>
        /// Load User that has a basic data to be displayed basedd on the profile, groupd and search user entered.
        /// </summary>
        /// <param name="profileCode">The profile that was selected.</param>
        /// <param name="userGroup">The group that was selected</param>
        /// <param name="searchUserId">The userid that was entered.</param>
        /// <param name="accessToken">AccessDB object used to access the database.</param>
        /// <returns>Dataset containing a basic data to be displayed.</returns>
        [OperationContract(Name = "SearchUsers")]
        DataSet LoadUsers(string profileCode, string userGroup, string searchUserId, AccessTokenDB accessToken);

        /// <summary>
        /// Load User ID and Name only.
        /// </summary>
        /// <param name="accessToken">AccessDB object used to access the database.</param>
        /// <returns>Dataset containing a basic data to be displayed.</returns>
        [OperationContract]
        DataSet LoadUserIdAndName(AccessTokenDB accessToken);

        /// <summary>
        /// isSync is sent alongside the user data to control synchronisation during the update.
        /// </summary>
        [OperationContract]
        ERROR_OBJ UpdateMasterUser(UserSetupBO obj,Boolean isSync, AccessTokenDB accesstoken);

        /// <summary>
        /// Same shape as UpdateMasterUser, with errors reported through ERROR_OBJ.
        /// </summary>
        [OperationContract]
        ERROR_OBJ InsertMasterUser(UserSetupBO obj,Boolean isSync, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadCfgRoleByEmpNo(string EmpNo, AccessToken accesstoken);

        [OperationContract]
        DataSet GetDepartmentByUserID(String ProfileData, String UserID, AccessTokenDB accessToken);

        /// <summary>
        /// The target database is named by the caller, and the result is returned as a string.
        /// </summary>
        [OperationContract]
        string TransferUserAccess(String UserID, String RoleID, String ProfileID, string TargetDbName, AccessTokenDB accessToken);
    }

}
