namespace EpayrollServiceLibrary
{
	using System.Data;
	using System.Collections.Generic;
    using System.ServiceModel;
    using Lorrerex.eSolution.ePayroll.BO;	
	
	[ServiceContract]
	interface IBatchBAL
	{		
		[OperationContract]
		DataSet LoadQuerybyBatchPeriodCycle(Lorrerex.eSolution.ePayroll.BO.Batch BatchObj, 
                                            Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
		[OperationContract]
		void Insert(Lorrerex.eSolution.ePayroll.BO.Batch batch, 
                    Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void Delete(Lorrerex.eSolution.ePayroll.BO.Batch batch, 
                    Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void UpdateByReportID(Lorrerex.eSolution.ePayroll.BO.Batch batch, 
                              Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
		/// <summary>
		/// Returns a typed List&lt;Batch&gt;, whereas LoadQuerybyBatchPeriodCycle returns a DataSet
		/// built from a single Batch argument.
		/// </summary>
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.Batch> LoadByPeriodCycle(
            Lorrerex.eSolution.ePayroll.BO.Period period,
            Lorrerex.eSolution.ePayroll.BO.Cycle cycle, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
		
    }
}
