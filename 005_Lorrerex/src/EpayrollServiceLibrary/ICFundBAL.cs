namespace EpayrollServiceLibrary
{
	using System.Data;
	using System.ServiceModel;
	using System.Collections.Generic;
    using Lorrerex.eSolution.ePayroll.BO;
	
	[ServiceContract]
	interface ICFundBAL
	{
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.Cfund> 
            LoadAllFund(Lorrerex.eSolution.ePayroll.BO.Cfund fund, 
                        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		Lorrerex.eSolution.ePayroll.BO.FundLevy LoadSDFByPeriod(
            Lorrerex.eSolution.ePayroll.BO.Period period,
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Takes the list and the levy together, matching the return types of LoadAllFund and
		/// LoadSDFByPeriod.
		/// </summary>
		[OperationContract]
		void UpdateCfund(List<Lorrerex.eSolution.ePayroll.BO.Cfund> lstfund, 
                         Lorrerex.eSolution.ePayroll.BO.FundLevy fundlevy, 
                         Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadFWLevyByYear(Lorrerex.eSolution.ePayroll.BO.Period period, 
                                 Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
	}
}
