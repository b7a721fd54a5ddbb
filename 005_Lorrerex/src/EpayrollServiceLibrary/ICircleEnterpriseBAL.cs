namespace EpayrollServiceLibrary
{
	using System.Data;
	using System.Collections.Generic;
    using System.ServiceModel;
    using Lorrerex.eSolution.ePayroll.BO;
	
	/// <summary>
	/// Imports from an outside system.
	/// </summary>
	[ServiceContract]
	interface ICircleEnterpriseBAL
	{		
		/// <summary>
		/// Each table reference is imported, and the messages come back as a list of strings, not
		/// as exceptions.
		/// </summary>
		[OperationContract]
		List<string> ImportData(List<Lorrerex.eSolution.ePayroll.BO.TableRef> tablerefs, 
                                Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet RetrieveData(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, 
                             Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
