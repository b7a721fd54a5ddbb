/*
 * Connects to a database using the public connection fields and builds an access-control dataset
 * through a report creator. It writes that dataset as two text files under TemplateAndPath, then
 * runs a hashing step on that folder. Set the fields before calling GetAccessControlReports, which
 * reassigns db and idbms on each call. A failure is rethrown as a new Exception that carries only
 * the message, and the finally block closes idbms whenever it is non-null.
 */
using System;
using IEpayroll.Creators;
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Report;
using IEpayroll.Factories;

namespace IEpayroll.ADT
{
    public class NoInterface
    {
        public void GetAccessControlReports()
        {
            try
            {
                #region connect db
                db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);

                // When Database.Create returns null it is tried once more with the same arguments,
                // and a second null goes on to DbFactory.Get unchanged.
                if (db == null)
                {
                    db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                IReportCreator rptCreator = new IReportCreator(BuilderFactory.GetBuilderACR()); //DEFAULT. 
                System.Data.DataSet ds = rptCreator.CreateACR(this.idbms);

                ReportFlexGenerator rpt = new ReportFlexGenerator();
                // The first file gets flag "A" and the second an empty flag; this method does not
                // replace YYYYMMDD, which stays part of the path string passed in.
                rpt.GenerateACR(ds, this.TemplateAndPath + "\\DorneBex_"+ this.sType + "_GUI_YYYYMMDD.txt", "A");
                rpt.GenerateACR(ds, this.TemplateAndPath + "\\DorneBex_" + this.sType + "_GUI_GROUP_YYYYMMDD.txt", "");
                rpt.HashingACR(TemplateAndPath);
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept, so the caller loses the original exception type, stack
                // trace and inner exception.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (this.idbms != null)
                {
                    this.idbms.CloseConnection();
                }
            }
        }

        #region properties
        public string sServer = "";
        public string sName = "";
        public string sUser = "";
        public string sPassword = "";
        public string sRepoType = "";
        /// <summary>
        /// Inserted between "DorneBex_" and "_GUI" in both output file names.
        /// </summary>
        public string sType = ""; //to specify the company
        public string TemplateAndPath = "";
        IDatabase db;
        private IDBMS idbms = null;
        private string errMsg = string.Empty;
        #endregion
    }
}
