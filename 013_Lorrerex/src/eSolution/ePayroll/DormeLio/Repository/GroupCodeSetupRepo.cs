/*
 * Reads and edits the links between group codes and allowance codes. Three readers fill DataTables
 * through DbConnect.OpenTable: the allowance codes for a year, the group codes held in CODE under
 * category GRC, and the allowance links of one group code. Add, update and delete write
 * GROUPCODE_SETUP rows through Dapper on the shared connection.
 */
using Dapper;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    public class GroupCodeSetupRepo : IGroupCodeSetupRepo
    {
        public readonly DbConnect _dbConn;
        public readonly SqlConnection _connection;
        public GroupCodeSetupRepo(DbConnect dbConn)
        {
            _dbConn = dbConn;
            _connection = (SqlConnection)_dbConn.dbConn;
        }

        public DataTable GetAllowCodes(string year)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            // The label joins the trimmed code and description: code 'OT  ' with description
            // 'Overtime ' gives 'OT [Overtime]'. Under SQL Server's default null concatenation, a
            // NULL description makes the whole label NULL.
            string sql = @"
 	SELECT ALLOW_CODE, RTRIM(ALLOW_CODE) + ' [' + RTRIM([DESC]) + ']' AS ALLOW_DESC	
 	FROM ALLOWNCE WHERE [YEAR] = @year;	";

            param.Add("year", year);
            DataTable dt = new DataTable();
            _dbConn.OpenTable(sql, dt, param);
            return dt;
        }

        public DataTable GetGroupCodeList()
        {
            string sql = @"
 	SELECT CODE, RTRIM(CODE) + ' [' + RTRIM([DESC]) + ']' AS CODE_DESC	
 	FROM CODE WHERE CATEGORY = 'GRC'  ";

            DataTable dt = new DataTable();

            _dbConn.OpenTable(sql, dt);
            return dt;
        }
        public DataTable GetGroupCodeSetups(string groupCode, string year)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            // The year test sits in the join condition rather than the WHERE clause, so a setup
            // whose allowance code has no ALLOWNCE row for that year is still returned, with a
            // NULL ALLOW_CODE_DESC.
            string sql = @"
 	SELECT G.ID, G.GROUP_CODE, G.ALLOW_CODE, A.[DESC] ALLOW_CODE_DESC	
 	FROM GROUPCODE_SETUP G
    LEFT JOIN ALLOWNCE A ON G.ALLOW_CODE = A.ALLOW_CODE AND A.YEAR = @year
    WHERE GROUP_CODE = @groupCode;	";

            param.Add("groupCode", groupCode);
            param.Add("year", year);
            DataTable dt = new DataTable();
            _dbConn.OpenTable(sql, dt, param);
            return dt;
        }

        /// <summary>
        /// No ID is supplied, so ID is left to the database and is not returned to the caller.
        /// </summary>
        public void AddGroupCodeSetup(GroupCodeModel groupCodeSetup)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            string sql = @"INSERT INTO GROUPCODE_SETUP (GROUP_CODE, ALLOW_CODE) VALUES (@GroupCode, @AllowCode)";

            param.Add("GroupCode", groupCodeSetup.GROUP_CODE);
            param.Add("AllowCode", groupCodeSetup.ALLOW_CODE);
            _connection.Execute(sql, param);
        }

        /// <summary>
        /// Both columns are overwritten for the row with the given ID. The affected-row count from
        /// Execute is discarded, so an unknown ID changes nothing and raises no error.
        /// </summary>
        public void UpdateGroupCodeSetup(GroupCodeModel groupCodeSetup)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            string sql = @"UPDATE GROUPCODE_SETUP SET GROUP_CODE = @GroupCode, ALLOW_CODE = @AllowCode WHERE ID = @Id";

            param.Add("GroupCode", groupCodeSetup.GROUP_CODE);
            param.Add("AllowCode", groupCodeSetup.ALLOW_CODE);
            param.Add("Id", groupCodeSetup.ID);

            _connection.Execute(sql, param);
        }

        /// <summary>
        /// Deleting an ID that does not exist also completes silently.
        /// </summary>
        public void DeleteGroupCodeSetup(int id)
        {
            Dictionary<string, dynamic> param = new Dictionary<string, dynamic>();
            string sql = @" DELETE FROM GROUPCODE_SETUP WHERE ID = @Id	";

            param.Add("Id", id);
            _connection.Execute(sql, param);
        }
    }
}
