using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface;
using IEpayroll.Interfaces;
using IEpayroll.Models;

namespace IEpayroll.Creators
{
    /// <summary>
    /// Runs a report builder from BuilderFactory: the bonus builder (IBuilder) or the ADT/OED/ACR
    /// builder (IReportsBuilder), whichever it was created with.
    /// </summary>
    public class IReportCreator
    {
        private IBuilder builder;
        private IReportsBuilder reportsBuilder;

        public IReportCreator(IBuilder builder)
        {
            this.builder = builder;
        }

        public IReportCreator(IReportsBuilder reportsBuilder)
        {
            this.reportsBuilder = reportsBuilder;
        }

        public List<IBonusPayoutModel> Create(IDBMS idbms, IQueryModel query)
        {
            return builder.SetBonusPayout(idbms, query);
        }

        public List<OedDataModel> CreateOedDataModel(IDBMS idbms, IQueryModel query)
        {
            return reportsBuilder.SetOedDataModel(idbms, query);
        }

        public bool CreateOed(IDBMS idbms, IQueryModel query, IInputModel input)
        {
            return reportsBuilder.SetOedData(idbms, query, input);
        }

        public DataSet CreateACR(IDBMS idbms)
        {
            return reportsBuilder.SetACR(idbms);
        }
    }
}
