/*
 * Declares a bonus workflow keyed by a type string: load code setup for a year, build a setup
 * workbook, process, report and transfer.
 */
using FlexCel.Core;
using IEpayroll.Interfaces;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface.BonusAPS.Builders
{
    public interface IBonusAPSBuilder
    {
        void SetCodeSetup(IDBMS idbms, IQueryModel query, string type, string year);

        /// <summary>
        /// Takes only the type, with no database handle.
        /// </summary>
        ExcelFile GenerateSetup(string type);

        void Process(IDBMS idbms, IQueryModel query, string type);

        ExcelFile GenerateReport(IDBMS idbms, IQueryModel query, string type);

        void Transfer(IDBMS idbms, IQueryModel query, string type);
    }
}
