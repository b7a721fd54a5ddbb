/*
 * Declares queries for employee, code, annex, overtime and working-hour data, each returned as a
 * DataTable. It also reads and updates a stored folder path for each login user.
 */
using System.Data;

namespace IEpayroll.Repositories
{
    public interface ILabourMarketRepository
    {
        DataTable Get_LMS_EmployeeData(string xQuery, string uQuery);
        DataTable Get_LMS_CodeData();
        /// <summary>
        /// The annex queries take their employee numbers as one string rather than as a list.
        /// </summary>
        DataTable Get_LMS_EmpAnnexA_UEN_Data(string empNos);
        DataTable Get_LMS_EmpAnnexA_Mobile_Data(string empNos);
        DataTable Get_LMS_EmpAnnexA_EMPLOYMENT_Data(string empNos);

        DataTable Get_EmpOT(string empNos, string period);

        string Get_UserFolder(string loginUserId);
        void Update_UserFolder(string loginUserId, string folderPath);

        DataTable GetWorkingHour(string empNos, string year);
    }
}
