/*
 * Declares matching builder and handler contracts for ADT, ACR and OED data. Each builder method
 * pairs with a handler method that has the same arguments and return type.
 */
using System.Collections.Generic;
using System.Data;
using FlexCel.Core;
using IEpayroll.Models;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface
{
    public interface IReportsBuilder
    {
        DataSet SetADT(IDBMS idbms, Interfaces.IQueryModel query);
        /// <summary>
        /// Needs only the database handle, with no query model.
        /// </summary>
        DataSet SetACR(IDBMS idbms);
        List<OedDataModel> SetOedDataModel(IDBMS idbms, Interfaces.IQueryModel query);
        /// <summary>
        /// Returns a bool rather than data, so the outcome is reported as a flag.
        /// </summary>
        bool SetOedData(IDBMS idbms, Interfaces.IQueryModel query, Interfaces.IInputModel input);
    }

    public interface IReportsHandler
    {
        DataSet LoadADTData(IDBMS idbms, Interfaces.IQueryModel query);
        DataSet LoadACRData(IDBMS idbms);
        List<OedDataModel> GetOEDDataModel(IDBMS idbms, Interfaces.IQueryModel query);
        bool GenerateOedJsonData(IDBMS idbms, Interfaces.IQueryModel query, Interfaces.IInputModel input);
    }
}
