/*
 * Passes each report request straight to a fresh ReportsHandler and returns its result unchanged:
 * the annual tax data set, the OED generation flag, the OED data models and the ACR data set.
 * Nothing is kept between calls.
 */
using System.Collections.Generic;
using IEpayroll.Interfaces;
using Lorrerex.Misc;
using IEpayroll.Interface;
using IEpayroll.Handlers;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.AllowSFBKT.Handlers;
namespace IEpayroll.Builders
{
    /// <summary>
    /// Generate Reports Data.
    /// </summary>
    public class ReportsBuilder : IReportsBuilder 
    {

        /// <summary>
        /// Generate Annual Data Tax.
        /// </summary>
        /// <returns></returns>
        public DataSet SetADT(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IQueryModel query)
        {
            IReportsHandler reportsHandler = new ReportsHandler();
            DataSet adtData = reportsHandler.LoadADTData(idbms, query);
            return adtData;
        }

        /// <summary>
        /// OED Report
        /// </summary>
        /// <param name="query"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool SetOedData(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IQueryModel query , IInputModel input)
        {
            IReportsHandler reportsHandler = new ReportsHandler();
            // The flag is whatever GenerateOedJsonData returns for this connection, query and
            // input.
            bool result = reportsHandler.GenerateOedJsonData(idbms, query, input);
            return result;
        }

        /// <summary>
        /// OED Report OEDDataModel()
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<IEpayroll.Models.OedDataModel> SetOedDataModel(IDBMS idbms, IQueryModel query)
        {
            IReportsHandler reportsHandler = new ReportsHandler();
            var result = reportsHandler.GetOEDDataModel(idbms, query);
            return result;
        }

        /// <summary>
        /// Unlike the other methods, the ACR load takes only the connection, with no query to
        /// narrow it.
        /// </summary>
        public DataSet SetACR(IDBMS idbms)
        {
            IReportsHandler reportsHandler = new ReportsHandler();
            DataSet acrData = reportsHandler.LoadACRData(idbms);
            return acrData;
        }
    }
}
