/*
 * Lists, inserts, updates and deletes company code mappings through CompanyCodeMappingDAL. Each
 * public method opens its own connection when the inherited dbconn field is null and closes and
 * clears it in finally; otherwise it reuses the supplied connection and leaves it open. Insert and
 * Update run the private Validate first, and when a mapping is rejected they return false with a
 * message in errMsg instead of throwing. No transactions are started here.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class CompanyCodeMappingBAL : BaseBAL, EpayrollServiceLibrary.ICompanyCodeMappingBAL
    {
        public CompanyCodeMappingBAL() : base()
        { }

        /// <summary>
        /// A connection given here is reused by every call, and none of the calls closes it.
        /// </summary>
        public CompanyCodeMappingBAL(DbConnect dbconnect) : base(dbconnect)
        { }

        /// <summary>
        /// Returns all mappings as the only table of a new DataSet.
        /// </summary>
        public DataSet Load(AccessToken accessToken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            CompanyCodeMappingDAL dalObj = new CompanyCodeMappingDAL();
            DataTable dtRet = new DataTable();
            DataSet dsRet = new DataSet();
            Boolean bLocalConn = false;

            try
            {
                #region Open Connection

                // The token is built before this check, so it is created even when an existing
                // connection is reused.
                if (dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                dsRet.Tables.Add(dalObj.Open(dbconn));
            }

            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                dalObj = null;
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return dsRet;
        }

        /// <summary>
        /// A null condition falls back to the unfiltered load, giving the same result as
        /// Load(accessToken).
        /// </summary>
        public DataSet Load(AccessToken accessToken, CompanyCodeMapping condition)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            CompanyCodeMappingDAL dalObj = new CompanyCodeMappingDAL();
            DataTable dtRet = new DataTable();
            DataSet dsRet = new DataSet();
            Boolean bLocalConn = false;

            try
            {
                #region Open Connection

                if (dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion
                if (condition == null)
                    dsRet.Tables.Add(dalObj.Open(dbconn));
                else
                    dsRet.Tables.Add(dalObj.Open(dbconn, condition));

            }

            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                dalObj = null;
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return dsRet;
        }

        /// <summary>
        /// Returns false with errMsg set when validation fails, otherwise the DAL's result;
        /// database errors still propagate as exceptions. On success errMsg is left as the caller
        /// passed it.
        /// </summary>
        public Boolean Insert(AccessToken accessToken, CompanyCodeMapping companyCodeMapping, ref String errMsg)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            CompanyCodeMappingDAL dalObj = new CompanyCodeMappingDAL();
            Boolean bLocalConn = false;

            try
            {
                #region Open Connection

                if (dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                // Validation runs on the same connection, so its existence check reads the table
                // the insert will write to.
                Boolean isValid = Validate(dbconn, companyCodeMapping, Execution.Insert, ref errMsg);

                if (!isValid) return false;

                Boolean result = dalObj.Insert(dbconn, companyCodeMapping);

                return result;                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        public Boolean Update(AccessToken accessToken, CompanyCodeMapping companyCodeMapping, ref String errMsg)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            CompanyCodeMappingDAL dalObj = new CompanyCodeMappingDAL();
            Boolean bLocalConn = false;

            try
            {
                #region Open Connection

                if (dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                // Update mode skips the duplicate-code check, so an update can keep the mapping's
                // existing code.
                Boolean isValid = Validate(dbconn, companyCodeMapping, Execution.Update, ref errMsg);

                if (!isValid) return false;

                return dalObj.Update(dbconn, companyCodeMapping);
            }
            
            catch (Exception ex)
            {
                throw ex;
            }
            
            finally
            {
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Deletes by TS company code and returns the DAL's flag; no validation runs first.
        /// </summary>
        public Boolean Delete(AccessToken accessToken, String tsCompanyCode)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            Boolean bLocalConn = false;
            DataSet dsRet = new DataSet();

            try
            {
                #region Open Connection

                if (dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                CompanyCodeMappingDAL dalObj = new CompanyCodeMappingDAL();

                return dalObj.Delete(dbconn, tsCompanyCode);
            }
               
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Deletes by numeric id and otherwise behaves like the code-based overload.
        /// </summary>
        public Boolean Delete(AccessToken accessToken, int id)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            Boolean bLocalConn = false;
            DataSet dsRet = new DataSet();

            try
            {
                #region Open Connection

                if (dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                CompanyCodeMappingDAL dalObj = new CompanyCodeMappingDAL();

                return dalObj.Delete(dbconn, id);
            }

            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Checks in order: a null object, an empty Code, then, for inserts only, an existing code.
        /// The first failure sets errMsg and returns false. The dbconn parameter shadows the
        /// inherited field.
        /// </summary>
        private Boolean Validate(DbConnect dbconn, CompanyCodeMapping companyCodeMapping, Execution currExecution, ref String errMsg)
        {
            CompanyCodeMappingDAL dalObj = new CompanyCodeMappingDAL();

            if (companyCodeMapping == null)
            {
                errMsg = "Null object referenced. Please consult system administrator. \n";
                return false;
            }

            // Only an exactly empty string fails here. A whitespace-only code passes and, on
            // insert, is trimmed to an empty string for the existence check; a null Code also
            // passes this comparison, and the Trim call below then throws on insert.
            if (companyCodeMapping.Code == String.Empty)
            {
                errMsg = "Please insert TS Company Code! \n";
                return false;
            }

            if (currExecution == Execution.Insert)
            {
                // The code is trimmed for this lookup, but Insert passes the untrimmed mapping on
                // to the DAL.
                if (dalObj.IsTsCompanyCodeExist(dbconn, companyCodeMapping.Code.Trim()))
                {
                    errMsg = "TS Company Code already exists. \n";
                    return false;
                }
            }

            return true;
        }
    }
}
