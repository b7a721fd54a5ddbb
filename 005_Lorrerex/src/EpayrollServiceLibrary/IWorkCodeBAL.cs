/*
 * Declares a WCF service contract for WorkCode records: loading all records, inserting, updating,
 * deleting and checking for duplicates. Every operation takes an AccessToken alongside its data.
 */
using System.ServiceModel;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IWorkCodeBAL
    {
		[OperationContract]
		List<WorkCode> LoadAllWorkCode ( AccessToken accesstoken );
		[OperationContract]
		void Delete ( WorkCode obj , AccessToken accesstoken );
		[OperationContract]
		void Insert ( WorkCode obj , AccessToken accesstoken );
		[OperationContract]
		void Update ( WorkCode obj , AccessToken accesstoken );
		[OperationContract]
		bool IsDuplicate ( WorkCode obj , AccessToken accesstoken );
    }
}
