/*
 * Declares the WCF contract for NSP calculation and reporting. Most operations take an AccessToken
 * and an nsp object and return DataSets, numbers, flags or strings. Besides the day, hour, salary,
 * allowance and formula lookups, a per-employee summary row can be inserted, updated or deleted by
 * employee number. Lists of nsp objects are saved through SaveESubmit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;


namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface INspBAL
    {
        [OperationContract]
        DataSet getNSDay(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        DataSet getWorkingDay(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        Double getPrevMonthSalary(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        Double GetHour(AccessToken accesstoken, nsp nspObj);

        /// <summary>
        /// GetdtEmployees receives the locking period, two query strings and the HideWage flag all
        /// as strings, so the contract type-checks none of them.
        /// </summary>
        [OperationContract]
        DataSet GetdtEmployees(AccessToken accesstoken, String sLockingPeriod, nsp nspObj, string xquery, string uQuery, string HideWage);

        [OperationContract]
        DataSet getAllowanceforNSP(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        DataSet getOTRESTSHIFTNSP_FORMULA(AccessToken accesstoken, nsp nspObj);

        /// <summary>
        /// Every summary amount and label is a separate positional argument, so callers must pass
        /// them in exactly this order; many neighbouring parameters share the Double type, and the
        /// compiler would not catch them being swapped.
        /// </summary>
        [OperationContract]
        Boolean DInsertNSpRPT_SUMM(String EMP_NO, Double TotalSalary, String lblCurrent, Double AmtCurrent, Double PrevMonthBasic, Double PrevMthBasicNAvgAllw,
            String lblLast, Double AmtLast, Double AmtCurrentAndLast, String lblPCurrent, Double AmtPCurrent, String lblPLast, Double AmtPLast, Double NSPRECOV,
            Double NSPCPF, Double NSP, Double VariableAverageAllow, String lblNSPDEDUCTION, double nDay, double lNDay, String lblVAllowance, AccessToken accesstoken);

        [OperationContract]
        Boolean UpdateNSPRPT_SUMM(String Emp_No, AccessToken accesstoken);

        [OperationContract]
        Boolean DeleteNSPRPT_SUMM(String Emp_No, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadNSPFORNSREPORT(AccessToken accesstoken, nsp nspObj, Query query);

        [OperationContract]
        DataSet getFixedAllowanceNSP(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        Boolean IsShiftWorker(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        void SaveESubmit(List<nsp> listObj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadNSPSubmit(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        String get1stSatOff(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        DataSet FORMULACATEGORY(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        List<String> getMonths(AccessToken accesstoken, nsp nspObj);

        [OperationContract]
        DataSet Get_LabelOfMonth(AccessToken accesstoken, nsp nspObj);
    }

}
