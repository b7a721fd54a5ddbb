/*
 * Forwards insert, update, delete and load of RelationMapping records to RelationMappingDAL,
 * passing the DbConnect connection each call works on. Each method uses the inherited DBConnection
 * if it is already set. Otherwise it opens its own connection, makes the DAL call, and closes that
 * connection in its finally block. A flag records which connection it opened, so one supplied from
 * outside is left open for its owner.
 */
using System;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class RelationMappingBAL : BaseBAL
    {
        public RelationMappingBAL() { }
        /// <summary>
        /// The connection goes to the base constructor; if that leaves DBConnection set, every
        /// method here works on it and never closes it.
        /// </summary>
        public RelationMappingBAL(DbConnect dbconnect) : base(dbconnect) { }
        #region INSERT
        public void Insert(RelationMapping relationmapping)
        {
            RelationMappingDAL relationmappingdal = new RelationMappingDAL();
            // True only when this call created the connection, so only then does finally close it.
            bool bMyresponsbility = false;
            try
            {
                if (DBConnection == null)
                {
                    bMyresponsbility = true;
                    DBConnection = new DbConnect();
                    DBConnection.OpenConnection();
                }
                relationmappingdal.Insert(relationmapping, DBConnection);
            }
            catch (Exception exception)
            {
                // Errors from opening the connection or from the DAL call reach the caller, but
                // the finally block runs first, so a connection this call opened is still closed.
                throw exception;
            }
            finally
            {
                if (bMyresponsbility)
                {
                    DBConnection.CloseConnection();
                    // Reset to null so the next call finds no connection and opens a new one
                    // instead of reusing a closed one.
                    DBConnection = null;
                }
                relationmappingdal = null;
            }
        }

        #endregion
        #region Update
        public void Update(RelationMapping relationmapping)
        {
            RelationMappingDAL relationmappingdal = new RelationMappingDAL();

            // Same ownership rule as Insert: close only what this call opened.
            bool bMyresponsbility = false;
            try
            {
                if (DBConnection == null)
                {
                    bMyresponsbility = true;
                    DBConnection = new DbConnect();
                    DBConnection.OpenConnection();
                }
                relationmappingdal.Update(relationmapping, DBConnection);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                if (bMyresponsbility)
                {
                    DBConnection.CloseConnection();
                    DBConnection = null;
                }
                relationmappingdal = null;
            }
        }
        #endregion
        #region Load       
        public DataTable Load()
        {
            // Assigned only when the DAL load succeeds; on failure the exception leaves before the
            // return, so dtbl is never read unassigned.
            DataTable dtbl;
            RelationMappingDAL relationmappingdal = new RelationMappingDAL();

            bool bMyresponsbility = false;
            try
            {
                if (DBConnection == null)
                {
                    bMyresponsbility = true;
                    DBConnection = new DbConnect();
                    DBConnection.OpenConnection();
                }
                // The DataTable comes straight from the DAL, with no filtering or reshaping here.
                dtbl = relationmappingdal.Load(DBConnection);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                if (bMyresponsbility)
                {
                    DBConnection.CloseConnection();
                    DBConnection = null;
                }
                relationmappingdal = null;
            }
            return dtbl;
        }

        #endregion
        #region Delete
        public void Delete(RelationMapping relationmapping)
        {
            RelationMappingDAL relationmappingdal = new RelationMappingDAL();
            bool bMyresponsbility = false;
            try
            {
                if (DBConnection == null)
                {
                    bMyresponsbility = true;
                    DBConnection = new DbConnect();
                    DBConnection.OpenConnection();
                }
                relationmappingdal.Delete(relationmapping, DBConnection);
              
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Clearing the DAL reference before closing the connection changes nothing, since
                // the two steps are independent.
                relationmappingdal = null;
                if (bMyresponsbility)
                {
                    DBConnection.CloseConnection();
                    DBConnection = null;
                }
            }
        }
        #endregion
    }
}
