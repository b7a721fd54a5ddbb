/*
 * Declares the WCF contract for income-tax reports and lookups, and nearly every operation takes a
 * Linkobject request with a LinkToken. The report loads named after 1721 forms return DataSets,
 * while the two Insert1721 operations take a BenefitAmt and report the outcome as a bool. The
 * remaining lookups return a single name string, a typed EmployeeGroup list, or untyped object
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.ServiceModel;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.DAL;


namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IIncomeTaxIndoBAL
    {
        [OperationContract]
        Linkobject SSPReport(Linkobject obj, LinkToken conntoken);


        /// <summary>
        /// Insert1721_A2 and Insert1721_A1 return a bool, so callers should check the result rather
        /// than assume the insert happened.
        /// </summary>
        [OperationContract]
        bool Insert1721_A2(BenefitAmt obj, LinkToken conntoken);

        [OperationContract]
        DataSet LoadDaftarBuktiReport(Linkobject obj, LinkToken conntoken);

        [OperationContract]
        List<EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Linkobject obj, LinkToken conntoken);

        [OperationContract]
        List<Object> LoadTransValuebyCompanyandStatutoryCode(Linkobject linkObj, LinkToken linkToken);

        [OperationContract]
        string LoadNamebyCode(Linkobject linkObj, LinkToken linkToken);

        /// <summary>
        /// Returns an untyped List&lt;object&gt;; the order and types of its elements are set by
        /// the implementation, not by this contract.
        /// </summary>
        [OperationContract]
        List<object> LoadAddress1AndAddress2AndEmailandPhoneNumber(Linkobject linkObj, LinkToken linkToken);

        [OperationContract]
        DataSet Load1721_I(Linkobject linkObj, LinkToken linkToken);

        [OperationContract]
        DataSet Load1721_II(Linkobject obj, LinkToken conntoken);

        [OperationContract]
        DataSet Load1721_A1(Linkobject obj, LinkToken conntoken);

        [OperationContract]
        DataSet Load1721_A1_Tordalio(Linkobject obj, LinkToken conntoken);

        [OperationContract]
        bool Insert1721_A1(BenefitAmt obj, LinkToken conntoken);

        [OperationContract]
        DataSet LoadCompany_Selection(Linkobject obj, LinkToken conntoken);

        [OperationContract]
        DataSet LoadPemotong_Detail(Linkobject obj, LinkToken conntoken);

        [OperationContract]
        System.Data.DataSet LoadTemp1721_A2(Linkobject obj, LinkToken token);

        [OperationContract]
        System.Data.DataSet Load1721_A2(Linkobject obj, LinkToken token);

        [OperationContract]
        System.Data.DataSet Load1721_T(Linkobject obj, LinkToken conntoken);


    }

}
