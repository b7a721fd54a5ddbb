/*
 * Business-layer operations for department and activity-code GL mappings, covering load, insert,
 * update and delete through GLDepActCodeMappingDAL. Each public method builds a DbToken from the
 * AccessToken. When zo is null, the method creates and opens a DbConnect in it, then closes it and
 * resets zo in its finally block; a zo that is already set is used and left open. Insert and
 * Update run Validate on the same connection first. Validate requires a department code, checks a
 * non-blank activity code against the ACC code list, and rejects a second mapping with the same
 * department, activity and company codes.
 */
using System;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class GLDepActCodeMappingBAL : BaseBAL, IGLDepActCodeMappingBAL
    {
        #region Constructor

        public GLDepActCodeMappingBAL()
        {
        }

        public GLDepActCodeMappingBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }

        #endregion

        #region Load

        /// <summary>
        /// Returns a DataSet holding the single table from GLDepActCodeMappingDAL.Load. The filter
        /// is passed as given, without the trimming or BLANKEMPTY substitution that Validate
        /// applies.
        /// </summary>
        public DataSet Load(GLDepActCodeMapping depActCodeMapping, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken); // create DbToken based on accessToken

            DataSet dataset = new DataSet();
            DataTable datable = new DataTable();
            GLDepActCodeMappingDAL depActCodeMappingDAL = new GLDepActCodeMappingDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);// get DbConnect
                }

                datable = depActCodeMappingDAL.Load(depActCodeMapping, zo);
                dataset.Tables.Add(datable);

            }
            catch (Exception genEx)
            {
                throw;
            }
            finally
            {
                if (closeConnection) // close the connection if this method open the connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
                depActCodeMappingDAL = null;
            }
             
            return dataset;
        }
  
        #endregion

        #region Insert

        /// <summary>
        /// Returns false with errMsg set when validation fails, and otherwise returns the DAL
        /// result. Exceptions are rethrown after the finally block closes a connection opened here.
        /// </summary>
        public Boolean Insert(GLDepActCodeMapping depActCodeMapping, AccessToken accessToken, ref string errMsg)
        {
            DataTable depActCodeMappingTab = new DataTable();

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);

            GLDepActCodeMappingDAL depActCodeMappingDAL = new GLDepActCodeMappingDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);// get DbConnect
                }

                bool validate = Validate(zo, depActCodeMapping, Execution.Insert, ref errMsg, accessToken);
                if (!validate)
                    return false;

                bool insert = depActCodeMappingDAL.Insert(depActCodeMapping, zo);

                // TransCommit is called on zo whether this method opened it or the caller supplied
                // it. A false insert result skips the call.
                if (insert)
                    zo.TransCommit();

                return insert;
            }
            catch (Exception genEx)
            {
                throw genEx;
            }
            finally
            {
                depActCodeMappingDAL = null;

                if (closeConnection) // close the connection if this method open the connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Passes Execution.Update so that Validate accepts matching rows whose ID equals this
        /// mapping's ID. The DAL result is returned with no TransCommit call in this method.
        /// </summary>
        public Boolean Update(GLDepActCodeMapping depActCodeMapping, AccessToken accessToken, ref string errMsg)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);

            GLDepActCodeMappingDAL depActCodeMappingDAL = new GLDepActCodeMappingDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                if (this.zo == null)
                {
                    closeConnection = true;// taking responsibility for closing the connection
                    zo= new DbConnect();
                    zo.OpenConnection(dbtoken); // get DbConnect;
                }

                bool validate = Validate(zo, depActCodeMapping, Execution.Update, ref errMsg, accessToken);
                if (!validate)
                    return false;

                return depActCodeMappingDAL.Update(depActCodeMapping, zo);
            }
            catch (Exception genEx)
            {
                throw;
            }
            finally
            {
                if (closeConnection)// close the conection if this method open the connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes with no validation and returns the DAL's Boolean result directly.
        /// </summary>
        public Boolean Delete(GLDepActCodeMapping depActCodeMapping, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);

            bool closeConnection = false; // by default dont close the connection

            GLDepActCodeMappingDAL depActCodeMappingDAL = new GLDepActCodeMappingDAL();
            DataSet dataset = new DataSet();
            try
            {
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);// get DbConnect
                }

                return depActCodeMappingDAL.Delete(depActCodeMapping, zo);
            }
            catch (Exception genEx)
            {
                throw;
            }
            finally
            {
                if (closeConnection) // close the connection if this method open the connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Returns true only when the department code is present, a non-blank activity code is
        /// found in ACC, and no other mapping has the same key. On failure, errMsg is overwritten
        /// with a single message.
        /// </summary>
        private Boolean Validate(DbConnect dbconn, GLDepActCodeMapping glDepActCodeMapping, Execution currExecution, ref string errMsg, AccessToken accessToken)
        {
            GLDepActCodeMappingDAL depActCodeMappingDAL = new GLDepActCodeMappingDAL();
            
            // checkCode holds the trimmed activity code, or the literal BLANK when that code trims
            // to empty; the error messages below use it.
            string checkCode = glDepActCodeMapping.ActivityCode.Trim() == string.Empty ? "BLANK" : glDepActCodeMapping.ActivityCode.Trim();

            if (glDepActCodeMapping == null)
            {
                errMsg = "Null object referenced. Please consult system administrator. \n";
                return false;
            }
            else if (glDepActCodeMapping.DepartmentCode == string.Empty)
            {
                // Compares the untrimmed value, so a department code made only of spaces passes
                // here. The duplicate filter below then uses the trimmed, empty value.
                errMsg = "Please select Department Code! \n";
                return false;
            }
            else
            {
                // A blank activity code is allowed and skips the code lookup.
                if (!string.IsNullOrEmpty(glDepActCodeMapping.ActivityCode.Trim()))
                {
                    CodeBAL codeBAL = new CodeBAL();
                    List<Code> codeliset = new List<Code>();
                    DataTable datable = new DataTable();

                    Code codeObj = new Code();
                    codeObj.CODE = glDepActCodeMapping.ActivityCode.Trim();
                    codeObj.Category.Code = "ACC";
                    codeObj.COUNTRY = accessToken.Country;
                    codeliset = codeBAL.LoadAllCodeByCategory(codeObj, accessToken);

                    // Passes whenever LoadAllCodeByCategory returns at least one ACC code for the
                    // country. Unlike the Find on CODE in the cost centre mapping, the list is not
                    // searched for an entry equal to the activity code.
                    if (codeliset == null || codeliset.Count <= 0)
                    {
                        errMsg = "Specified Activity Code  [" + checkCode + "] does not exists.\n";
                        return false;
                    }
                }

                // The key is the trimmed department, activity and company codes. A blank activity
                // code is sent as the literal BLANKEMPTY instead of an empty string. CompanyCode
                // is not validated but is still part of the key.
                DataTable dt = depActCodeMappingDAL.Load(
                    new GLDepActCodeMapping() {
                        DepartmentCode = glDepActCodeMapping.DepartmentCode.Trim(),
                        ActivityCode = glDepActCodeMapping.ActivityCode.Trim() == string.Empty ? "BLANKEMPTY" : glDepActCodeMapping.ActivityCode.Trim(),
                        CompanyCode = glDepActCodeMapping.CompanyCode.Trim()
                    }, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // On Insert, any row with the same key is a conflict.
                    if (currExecution == Execution.Insert)
                    {
                        errMsg = "Insertion Failed : Data entry record with Department Code = '" + glDepActCodeMapping.DepartmentCode.Trim() +
                            "' and Activity Code = '" + checkCode + "' already exists. \n";
                        return false;
                    }
                    else if (currExecution == Execution.Update)
                    {
                        // On Update, only rows whose ID equals the mapping's ID pass. Example:
                        // updating ID 3 with rows 3 and 5 fails on 5. The message shows checkCode,
                        // so a blank activity code appears as BLANK.
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (Int32.Parse(dr["ID"].ToString()) == glDepActCodeMapping.ID)
                            {

                            }
                            else
                            {
                                errMsg = "Update Failed : Data entry record with Department Code = '" + glDepActCodeMapping.DepartmentCode.Trim() +
                            "' and Activity Code = '" + checkCode + "' already exists. \n";
                                return false;
                            }
                        }
                    }
                }

                // Also returned for an Execution value other than Insert or Update.
                return true;
            }
        }

        #endregion
    }
}
