/*
 * Declares an IR21 builder whose Set methods each load one part of the data through a database
 * handle. SetCommonItem also takes the parameter model. ProcessIr21 takes no arguments and returns
 * a string, so its inputs can only come from the builder's own state.
 */
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Lorrerex.DB.Helpers.Repository;
using System.Data;

using FlexCel.Core;

namespace IEpayroll.Interface.IrasIr21.Builders
{
    public interface IIrasIr21Builder
    {
        void SetCommonItem(IDBMS idbms, IParamModel param);
        void SetIr8aPara(IDBMS idbms);
        void SetCompanies(IDBMS idbms);
        void SetIr21Param(IDBMS idbms);
        void SetEmployee(IDBMS idbms);
        void SetFamily(IDBMS idbms);
        void SetFormIr21(IDBMS idbms);
        void SetIncome(IDBMS idbms);
        void SetDeduction(IDBMS idbms);
        void SetIrdx(IDBMS idbms);
        void SetAppd(IDBMS idbms);
        /// <summary>
        /// The only Set method that returns its result, as a DataTable.
        /// </summary>
        DataTable SetSetup(IDBMS idbms);

        string ProcessIr21();
    }
}
