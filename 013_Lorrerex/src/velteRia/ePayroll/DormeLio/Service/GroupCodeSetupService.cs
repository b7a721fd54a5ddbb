/*
 * Serves allowance codes and group-code setups. It reads codes for a year, lists group codes, and
 * fetches the setups for a group code and year, and it inserts, updates and deletes setup rows.
 * Each method forwards one call to the repository inside try/catch. On failure it logs a fixed
 * message with the exception through LogService and then rethrows. The repository is built once in
 * the constructor from the supplied DbConnect, and every call uses it.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    public class GroupCodeSetupService
    {
        /// <summary>
        /// The field is typed as the interface, but the constructor always assigns a
        /// GroupCodeSetupRepo, so no other implementation can be supplied from outside.
        /// </summary>
        readonly IGroupCodeSetupRepo _repo;

        public GroupCodeSetupService(DbConnect dbConn)
        {
            _repo = new GroupCodeSetupRepo(dbConn);
        }

        public DataTable GetAllowCodes(string allowYear)
        {
            try
            {
                var dt = _repo.GetAllowCodes(allowYear);
                return dt;
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to get Group Code data.", ex);
                // Using throw ex rethrows the same exception object, but callers see a stack trace
                // that begins here. The logged exception above is recorded before the rethrow.
                throw ex;
            }
        }

        public DataTable GetGroupCodeList()
        {
            try
            {
                var dt = _repo.GetGroupCodeList();
                return dt;
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to get Group Code List.", ex);
                throw ex;
            }
        }

        public DataTable GetGroupCodeSetups(string groupCode, string year)
        {
            try
            {
                var dt = _repo.GetGroupCodeSetups(groupCode, year);
                return dt;
            }
            catch (Exception ex)
            {
                // This message is the same text that GetAllowCodes logs, so the log alone does not
                // show which of the two reads failed.
                LogService.LogMessage("Failed to get Group Code data.", ex);
                throw ex;
            }
        }

        public void InsertGroupCode(GroupCodeModel model)
        {
            try
            {
                // Insert maps to the repository's AddGroupCodeSetup, so the model is passed
                // through unchanged.
                _repo.AddGroupCodeSetup(model);
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to Insert Group Code.", ex);
                throw ex;
            }
        }
        public void UpdateGroupCode(GroupCodeModel model)
        {
            try
            {
                _repo.UpdateGroupCodeSetup(model);
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to Update Group Code.", ex);
                throw ex;
            }
        }
        public void DeleteGroupCodeSetup(int id)
        {
            try
            {
                // Deletion is by integer id alone. Any check that the row exists is left to the
                // repository.
                _repo.DeleteGroupCodeSetup(id);
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to delete Group Code Setups data.", ex);
                throw ex;
            }
        }
    }
}
