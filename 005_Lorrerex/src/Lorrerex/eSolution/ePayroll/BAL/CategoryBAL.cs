/*
 * Serves category data either as DataSets or by filling a Category object passed by reference.
 * Load, LoadSingle and LoadCategoryMapping each turn the access token into a DbToken. They reuse
 * the inherited dbConnect when it is already set, or open one just for the call. They then ask
 * CategoryDAL for a DataTable, and in finally they close only a connection they opened themselves.
 * LoadTimeCard and LoadTimeCardbyID touch no database: they serve four fixed ID/code pairs from
 * code, so the two lists must stay matched.
 */
using System;
using System.Data;
using System.ServiceModel;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using BO = Lorrerex.eSolution.ePayroll.BO;
using BAL = Lorrerex.eSolution.ePayroll.BAL;
using DAL = Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class CategoryBAL : BaseBAL, ICategoryBAL
    {
        public CategoryBAL() : base() { }
        /// <summary>
        /// With this overload every method runs on the caller's connection and leaves it open, so
        /// closing it stays with the caller.
        /// </summary>
        public CategoryBAL(DbConnect dbconnect) : base(dbconnect) { }

        public DataSet Load(BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DAL.CategoryDAL da = new DAL.CategoryDAL();
            bool prevconnection = false;
            try
            {
                // prevconnection becomes true only when this method creates the connection, and
                // finally reads it so that a connection supplied from outside is never closed
                // here.
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                // The DAL table becomes the only table of the returned DataSet, at index 0.
                ds.Tables.Add(da.Load(dbConnect));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if(prevconnection)
                {
                    dbConnect.CloseConnection();
                    // Resetting to null makes the next call on this instance open a fresh
                    // connection instead of reusing the closed one.
                    dbConnect = null;
                }
                da = null;
            }
            return ds;
        }

        public DataSet LoadTimeCard(BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            bool prevconnection = false;
            try
            {
                // The table is built entirely in memory: ID is typed Int32 and CodeDesc keeps the
                // default string type.
                DataTable dt = new DataTable();
                DataColumn tempColumn = new DataColumn("ID");
                tempColumn.DataType = System.Type.GetType("System.Int32");
                dt.Columns.Add(tempColumn);
                tempColumn = new DataColumn("CodeDesc");
                dt.Columns.Add(tempColumn);
                DataRow dr = dt.NewRow();
                // These four IDs and codes must match the switch in LoadTimeCardbyID, which maps
                // the same IDs back to the same codes.
                dr[0] = 100001;
                dr[1] = "T10_HR";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 100002;
                dr[1] = "T15_HR";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 100003;
                dr[1] = "T20_HR";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 100004;
                dr[1] = "TPH_HR";
                dt.Rows.Add(dr);

                dr = dt.NewRow();

                ds.Tables.Add(dt);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
            }
            return ds;
        }

        public void LoadTimeCardbyID(ref BO.Category category,BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool prevconnection = false;
            try
            {

                // Only category.ID is looked up, against the fixed list. For example, ID 100003
                // sets Code to T20_HR, while any ID outside 100001 to 100004 sets Code to an empty
                // string. Description is left as it was.
                switch (category.ID)
                {
                    case 100001:
                        category.Code = "T10_HR";
                        break;

                    case 100002:
                        category.Code = "T15_HR";
                        break;
                    case 100003:
                        category.Code = "T20_HR";
                        break;
                    case 100004:
                        category.Code = "TPH_HR";
                        break;
                    default:
                        category.Code = "";
                        break;

                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
            }
        }
        public void LoadSingle(ref BO.Category category,BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            DAL.CategoryDAL da = new DAL.CategoryDAL();
            bool prevconnection = false;
            try
            {
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                // LoadbyID receives the whole category object, and only the first row of its
                // result is read.
                dt = da.LoadbyID(category, dbConnect);
                if (dt.Rows.Count > 0)
                {
                    // ID, Code and Description are overwritten from that row and reach the caller
                    // through the ref parameter. ID goes through ToString and int.Parse, so a
                    // non-numeric value raises a FormatException.
                    category.ID = int.Parse(dt.Rows[0]["ID"].ToString());
                    category.Code = dt.Rows[0]["Code"].ToString();
                    category.Description = dt.Rows[0]["CodeDesc"].ToString();
                }
                else
                {
                    // An empty result is reported as an exception with the message No Data rather
                    // than by leaving category unchanged.
                    throw new Exception("No Data");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (prevconnection)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
                da = null;
            }
        }
        /// <summary>
        /// Uses the same connection handling as Load and returns the DAL's category mapping table
        /// as the DataSet's single table.
        /// </summary>
        public DataSet LoadCategoryMapping(BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DAL.CategoryDAL da = new DAL.CategoryDAL();
            bool prevconnection = false;
            try
            {
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                ds.Tables.Add(da.LoadCategoryMapping(dbConnect));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (prevconnection)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
                da = null;
            }
            return ds;
        }
    }
}
