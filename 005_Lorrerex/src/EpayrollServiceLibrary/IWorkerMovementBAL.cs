/*
 * Declares a WCF service contract for WorkerMovement records, with delete, insert and update
 * operations and loads that return DataSets. Every operation takes an AccessToken.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
	[ServiceContract]
	interface IWorkerMovementBAL
	{
		#region Worker Movement
		[OperationContract]
		void Delete ( WorkerMovement worker , AccessToken accesstoken );
		[OperationContract]
		void Insert ( WorkerMovement worker , AccessToken accesstoken );
		[OperationContract]
		DataSet Load ( AccessToken accesstoken );
		[OperationContract]
		DataSet LoadByEmpNo ( WorkerMovement worker , AccessToken accesstoken );
		/// <summary>
		/// The worker is passed by ref, so the call returns its loaded result in the caller's
		/// variable.
		/// </summary>
		[OperationContract]
		void LoadSingle ( ref WorkerMovement worker , AccessToken accesstoken );
		[OperationContract]
		void Update ( WorkerMovement worker , AccessToken accesstoken );
		#endregion
	}
}
