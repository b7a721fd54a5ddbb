namespace EpayrollServiceLibrary
{
	using System.Data;
	using System.ServiceModel;
    using Lorrerex.eSolution.ePayroll.BO;
	
	/// <summary>
	/// Employee categories.
	/// </summary>
	[ServiceContract]
	interface ICategoryBAL
	{
		[OperationContract]
		DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadTimeCard(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken );
		/// <summary>
		/// The category is filled in place through ref; under WCF the client receives a new
		/// instance.
		/// </summary>
		[OperationContract]
		void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.Category category, 
                        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken );
		
	}
}
