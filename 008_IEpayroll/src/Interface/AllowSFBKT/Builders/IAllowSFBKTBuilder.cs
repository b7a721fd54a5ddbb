/*
 * Declares a three-step contract over one database handle and query model: process data, build an
 * Excel report, and transfer results.
 */
using FlexCel.Core;
using IEpayroll.Interfaces;

using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Interface.AllowSFBKT.Builders
{
    public interface IAllowSFBKTBuilder
    {
        void Process(IDBMS idbms, IQueryModel query);

        ExcelFile GenerateReport(IDBMS idbms, IQueryModel query);

        void Transfer(IDBMS idbms, IQueryModel query);
    }
}
