/*
 * Business-layer operations for cost centre, department and category GL mappings, covering load,
 * insert, update and delete through GLCstDepCatMappingDAL. Each public method builds a DbToken
 * from the AccessToken. When the zo field is null, the method creates and opens a DbConnect in it,
 * then closes it and sets zo back to null in its finally block. When zo is already set, the method
 * uses it and leaves it open. Insert and Update first run Validate on the same connection;
 * Validate checks each supplied code against its code list and rejects a second mapping for a cost
 * centre code that is already used.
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
    public class GLCstDepCatMappingBAL : BaseBAL, IGLCstDepCatMappingBAL
    {
        #region Constructor

        public GLCstDepCatMappingBAL()
        {
        }

        /// <summary>
        /// Passes the given connection to BaseBAL. No method in this class closes a zo that it did
        /// not open itself.
        /// </summary>
        public GLCstDepCatMappingBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }

        #endregion

        #region Load

        /// <summary>
        /// Wraps the single DataTable from GLCstDepCatMappingDAL.Load in a new DataSet. The filter
        /// object is passed through without trimming or validation.
        /// </summary>
        public DataSet Load(GLCstDepCatMapping glCstDepCatMapping, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken); // create DbToken based on accessToken

            DataSet dataset = new DataSet();
            DataTable datable = new DataTable();
            GLCstDepCatMappingDAL glCstDepCatMappingDAL = new GLCstDepCatMappingDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                // A connection opened here lasts only for this call, so the next call on the same
                // instance opens a new one.
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);// get DbConnect
                }

                // The DAL runs on zo. Any exception propagates unchanged once the finally block
                // has closed a connection this call opened.
                datable = glCstDepCatMappingDAL.Load(glCstDepCatMapping, zo);
                dataset.Tables.Add(datable);

            }
            catch (Exception genEx)
            {
                throw;
            }
            finally
            {
                // Closes only when this call opened zo, so a connection the caller supplied stays
                // open even when the DAL throws.
                if (closeConnection) // close the connection if this method open the connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
                glCstDepCatMappingDAL = null;
            }
             
            return dataset;
        }
  
        #endregion

        #region Insert

        /// <summary>
        /// Returns false with errMsg filled when Validate rejects the mapping, and otherwise
        /// returns the DAL result. errMsg is left untouched on success, and DAL exceptions reach
        /// the caller.
        /// </summary>
        public Boolean Insert(GLCstDepCatMapping glCstDepCatMapping, AccessToken accessToken, ref string errMsg)
        {
            DataTable glCstDepCatMappingTab = new DataTable();

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);

            GLCstDepCatMappingDAL glCstDepCatMappingDAL = new GLCstDepCatMappingDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);// get DbConnect
                }

               

                // Validate runs on the same connection as the insert, so the duplicate check reads
                // through the same zo that performs the write.
                bool validate = Validate(zo, glCstDepCatMapping, Execution.Insert, ref errMsg, accessToken);
                if (!validate)
                    return false;

                bool insert = glCstDepCatMappingDAL.Insert(glCstDepCatMapping, zo);
                return insert;
            }
            catch (Exception genEx)
            {
                throw genEx;
            }
            finally
            {
                glCstDepCatMappingDAL = null;

                // Also runs for the early return after a failed validation, so a connection opened
                // here is closed on every path.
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
        /// Follows the same flow as Insert but passes Execution.Update, which lets Validate accept
        /// an existing row that carries this mapping's own ID.
        /// </summary>
        public Boolean Update(GLCstDepCatMapping glCstDepCatMapping, AccessToken accessToken, ref string errMsg)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);

            GLCstDepCatMappingDAL glCstDepCatMappingDAL = new GLCstDepCatMappingDAL();
            bool closeConnection = false; // by default dont close the connection

            try
            {
                if (this.zo == null)
                {
                    closeConnection = true;// taking responsibility for closing the connection
                    zo= new DbConnect();
                    zo.OpenConnection(dbtoken); // get DbConnect;
                }

                bool validate = Validate(zo, glCstDepCatMapping, Execution.Update, ref errMsg, accessToken);
                if (!validate)
                    return false;

                return glCstDepCatMappingDAL.Update(glCstDepCatMapping, zo);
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
        /// Deletes with no validation and no errMsg, and returns the DAL's Boolean result directly.
        /// </summary>
        public Boolean Delete(GLCstDepCatMapping glCstDepCatMapping, AccessToken accessToken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessToken);

            bool closeConnection = false; // by default dont close the connection

            GLCstDepCatMappingDAL glCstDepCatMappingDAL = new GLCstDepCatMappingDAL();
            DataSet dataset = new DataSet();
            try
            {
                if (this.zo == null)
                {
                    closeConnection = true; // taking responsibility for closing the connection
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);// get DbConnect
                }

                return glCstDepCatMappingDAL.Delete(glCstDepCatMapping, zo);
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
        /// Returns true only when every non-blank code exists in its category and no other mapping
        /// uses the cost centre code. On failure, errMsg is overwritten, not appended to, with one
        /// message ending in a newline.
        /// </summary>
        private Boolean Validate(DbConnect dbconn, GLCstDepCatMapping glCstDepCatMapping, Execution currExecution, ref string errMsg, AccessToken accessToken)
        {
            GLCstDepCatMappingDAL glCstDepCatMappingDAL = new GLCstDepCatMappingDAL();
            
            string checkCode = glCstDepCatMapping.CostCentreCode.Trim() == string.Empty ? "BLANK" : glCstDepCatMapping.CostCentreCode.Trim();

            if (glCstDepCatMapping == null)
            {
                errMsg = "Null object referenced. Please consult system administrator. \n";
                return false;
            }
            else if (glCstDepCatMapping.CostCentreCode == string.Empty)
            {
                // Compares the untrimmed value, so a cost centre code made only of spaces gets
                // past this check. The Trim-based test below then treats that code as blank and
                // skips its lookup.
                errMsg = "Please select Cost Centre Code! \n";
                return false;
            }
            else
            {
                // Each of the three lookups loads the codes of one category (CST, DEP, CAT) for
                // the token's country. A null or empty list lets the code pass. Only a non-empty
                // list with no entry whose CODE equals the trimmed value exactly (case-sensitive
                // string ==) fails.
                if (!string.IsNullOrEmpty(glCstDepCatMapping.CostCentreCode.Trim()))
                {
                    CodeBAL codeBAL = new CodeBAL();
                    List<Code> codeliset = new List<Code>();

                    Code codeObj = new Code();
                    codeObj.CODE = glCstDepCatMapping.CostCentreCode.Trim();
                    codeObj.Category.Code = "CST";
                    codeObj.COUNTRY = accessToken.Country;
                    codeliset = codeBAL.LoadAllCodeByCategory(codeObj, accessToken);

                    if (codeliset != null && codeliset.Count > 0)
                    {
                        Code codeObjFind = codeliset.Find(s => s.CODE == codeObj.CODE);
                        if (codeObjFind == null)
                        {
                            errMsg = "Specified Cost Centre Code  [" + glCstDepCatMapping.CostCentreCode.Trim() + "] does not exists.\n";
                            return false;
                        }
                    }
                }

                // Department and category are optional: a blank value skips its lookup rather than
                // failing validation.
                if (!string.IsNullOrEmpty(glCstDepCatMapping.DepartmentCode.Trim()))
                {
                    CodeBAL codeBAL = new CodeBAL();
                    List<Code> codeliset = new List<Code>();

                    Code codeObj = new Code();
                    codeObj.CODE = glCstDepCatMapping.DepartmentCode.Trim();
                    codeObj.Category.Code = "DEP";
                    codeObj.COUNTRY = accessToken.Country;
                    codeliset = codeBAL.LoadAllCodeByCategory(codeObj, accessToken);

                    if (codeliset != null && codeliset.Count > 0)
                    {
                        Code codeObjFind = codeliset.Find(s => s.CODE == codeObj.CODE);
                        if (codeObjFind == null)
                        {
                            errMsg = "Specified Department Code  [" + glCstDepCatMapping.DepartmentCode.Trim() + "] does not exists.\n";
                            return false;
                        }
                    }
                }

                // Checked last. When several codes are wrong, only the first failure in the order
                // cost centre, department, category is reported.
                if (!string.IsNullOrEmpty(glCstDepCatMapping.CategoryCode.Trim()))
                {
                    CodeBAL codeBAL = new CodeBAL();
                    List<Code> codeliset = new List<Code>();

                    Code codeObj = new Code();
                    codeObj.CODE = glCstDepCatMapping.CategoryCode.Trim();
                    codeObj.Category.Code = "CAT";
                    codeObj.COUNTRY = accessToken.Country;
                    codeliset = codeBAL.LoadAllCodeByCategory(codeObj, accessToken);

                    if (codeliset != null && codeliset.Count > 0)
                    {
                        Code codeObjFind = codeliset.Find(s => s.CODE == codeObj.CODE);
                        if (codeObjFind == null)
                        {
                            errMsg = "Specified Category Code  [" + glCstDepCatMapping.CategoryCode.Trim() + "] does not exists.\n";
                            return false;
                        }
                    }
                }

                // The filter object carries only the trimmed cost centre code. Any rows returned
                // are treated as mappings that already use that code.
                DataTable dt = glCstDepCatMappingDAL.Load(new GLCstDepCatMapping() { CostCentreCode = glCstDepCatMapping.CostCentreCode.Trim() }, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // On Insert, any returned row is a conflict.
                    if (currExecution == Execution.Insert)
                    {
                        errMsg = "Insertion Failed : Data entry record with Cost Centre Code = '" + glCstDepCatMapping.CostCentreCode.Trim() + "' already exists. \n";
                        return false;
                    }
                    else if (currExecution == Execution.Update)
                    {
                        // On Update, rows whose ID equals the mapping's ID are its own record and
                        // pass; any other ID fails. Example: updating ID 7 fails on row 9 when the
                        // rows are 7 and 9, and passes when only row 7 comes back. ID is parsed
                        // from its string form, so a non-integer value throws FormatException.
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (Int32.Parse(dr["ID"].ToString()) == glCstDepCatMapping.ID)
                            {

                            }
                            else
                            {
                                errMsg = "Update Failed : Data entry record with Cost Centre Code = '" + glCstDepCatMapping.CostCentreCode.Trim() + "' already exists. \n";
                                return false;
                            }
                        }
                    }
                }

                // Also reached when currExecution is neither Insert nor Update, since no other
                // value is tested.
                return true;
            }
        }

        #endregion
    }
}
