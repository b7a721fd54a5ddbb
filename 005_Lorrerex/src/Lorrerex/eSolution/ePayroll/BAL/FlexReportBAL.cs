/*
 * Loads ID and name rows for flexible reports, either for one request or for a list of requests
 * whose results are combined into a single table. Each method derives a database token from the
 * access token and opens its own connection only if none was injected. It closes that connection
 * in finally when it opened it. The two list methods differ only in the lookup they call:
 * LoadIDandNamebyTypeandUser or LoadIDandNamebyType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class FlexReportBAL : BaseBAL, EpayrollServiceLibrary.IFlexReportBAL 
    {
        public FlexReportBAL()
        {
        }

        public FlexReportBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }

        /// <summary>
        /// Returns the data layer's single table inside a new DataSet.
        /// </summary>
        public DataSet LoadIDandNamebyTypeandUser(FlexReport flexreport, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet resultDs = new DataSet();
            FlexReportDAL flexreportdal = new FlexReportDAL();

            bool flag = false;
            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(dbtoken);
                }
                resultDs.Tables.Add(flexreportdal.LoadIDandNamebyTypeandUser(flexreport, this.dbConnect));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes only a connection this call opened; an injected one stays open for its
                // owner.
                if (flag)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
                flexreportdal = null;
            }
            return resultDs;

        }

        /// <summary>
        /// Runs the lookup once per request on one connection and folds every result table into the
        /// first. An empty list returns a DataSet with no tables.
        /// </summary>
        public DataSet LoadIDandNamebyListTypeandUser(List<FlexReport> flexreports, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet resultDs = new DataSet();
            FlexReportDAL flexreportdal = new FlexReportDAL();
            DataTable dt;
            bool flag = false;
            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(dbtoken);
                }
                for (int i = 0; i < flexreports.Count; i++)
                {
                    dt = flexreportdal.LoadIDandNamebyTypeandUser(flexreports[i], this.dbConnect);
                    // The first table is added as is and later ones are merged into it.
                    // DataTable.Merge appends rows, or replaces rows whose primary key matches
                    // when the table defines one, and adds columns the first table lacks.
                    if (resultDs.Tables.Count > 0)
                    {
                        resultDs.Tables[0].Merge(dt);
                    }
                    else
                    {
                        resultDs.Tables.Add(dt);
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
                flexreportdal = null;
            }
            return resultDs;

        }

        /// <summary>
        /// Same merging as LoadIDandNamebyListTypeandUser, but each request goes to
        /// LoadIDandNamebyType.
        /// </summary>
        public DataSet LoadIDandNamebyListType(List<FlexReport> flexreports, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet resultDs = new DataSet();
            FlexReportDAL flexreportdal = new FlexReportDAL();
            DataTable dt;
            bool flag = false;
            try
            {
                if (this.dbConnect == null)
                {
                    flag = true;
                    this.dbConnect = new DbConnect();
                    this.dbConnect.OpenConnection(dbtoken);
                }
                for (int i = 0; i < flexreports.Count; i++)
                {
                    dt = flexreportdal.LoadIDandNamebyType(flexreports[i], this.dbConnect);
                    if (resultDs.Tables.Count > 0)
                    {
                        resultDs.Tables[0].Merge(dt);
                    }
                    else
                    {
                        resultDs.Tables.Add(dt);
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
                flexreportdal = null;
            }
            return resultDs;

        }

    }
}
