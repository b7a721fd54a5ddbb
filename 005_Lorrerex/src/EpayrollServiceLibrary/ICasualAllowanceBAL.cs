namespace EpayrollServiceLibrary
{
	using System.Data;
	using System.Collections.Generic;
    using System.ServiceModel;
    using Lorrerex.eSolution.ePayroll.BO;
	
	[ServiceContract]
	interface ICasualAllowanceBAL
	{
		/// <summary>
		/// LoadCausalAllowance returns one CasualAllowance object from the token alone. It is a
		/// different operation from LoadCasualAllowance, which takes a Period and an AccessTokenDB
		/// and returns a DataSet.
		/// </summary>
		[OperationContract]
		CasualAllowance LoadCausalAllowance(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void SaveData(Lorrerex.eSolution.ePayroll.BO.CasualAllowance obj, 
                      Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		

		[OperationContract]
		void DeleteDataByBatchGroup(Lorrerex.eSolution.ePayroll.BO.Casual obj, 
                                    Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		
		/// <summary>
		/// This operation and LoadAllDataByBatchNo take the same Casual filter, and this one adds a
		/// RowRange. GetDataByBatchNoAndRowRange takes the same inputs but returns a DataSet
		/// instead of a list.
		/// </summary>
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadAllDataByBatchNoAndRowRange(
            Lorrerex.eSolution.ePayroll.BO.Casual casualObj, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadAllDataByBatchNo(
            Lorrerex.eSolution.ePayroll.BO.Casual casualObj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Takes two lists of the same type, new first and old second. Swapping them still
		/// compiles, so keep the order.
		/// </summary>
		[OperationContract]
		void SaveCasualData(List<Lorrerex.eSolution.ePayroll.BO.Casual> listObj, 
                            List<Lorrerex.eSolution.ePayroll.BO.Casual> listOldObj, 
                            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void DeleteDataByID(Lorrerex.eSolution.ePayroll.BO.Casual obj, 
                            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void DeleteDataByIDList(List<Lorrerex.eSolution.ePayroll.BO.Casual> objList, 
                                Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Copy takes newObj before oldObj, while RenameCasualDataByPeriodAndCycle takes oldObj
		/// before newObj. Both are Casual, so a swap compiles and silently reverses the operation.
		/// </summary>
		[OperationContract]
		void CopyCasualDataByBatchNoAndPeriodAndCycle(
            Lorrerex.eSolution.ePayroll.BO.Casual newObj, 
            Lorrerex.eSolution.ePayroll.BO.Casual oldObj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadPeriodAndCycleByYear(
            List<Lorrerex.eSolution.ePayroll.BO.Period > listPeriod, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void RenameCasualDataByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual oldObj, 
                                              Lorrerex.eSolution.ePayroll.BO.Casual newObj, 
                                              Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

		[OperationContract]
		int GetRecordCountByBatchAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual casual, 
                                                   Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// The two ImportDataFromEcasual forms and ImportDataFromTmsWeekly take an OverTimeTrx, not
		/// a Casual, and hand back their text as the return value.
		/// </summary>
		[OperationContract]
		System.Text.StringBuilder ImportDataFromEcasual(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, 
                                                        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		System.Text.StringBuilder ImportDataFromEcasualNewTable(
            Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadDataForOverallCostCenterSummaryReport(Lorrerex.eSolution.ePayroll.BO.Casual obj,
                                                                                              Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);


		/// <summary>
		/// msg is ref. WCF sends the caller's text with the request and replaces the caller's
		/// StringBuilder with the service's copy on reply. Text the service adds reaches the caller
		/// only through this parameter.
		/// </summary>
		[OperationContract]
		void TranferCasual(Lorrerex.eSolution.ePayroll.BO.Casual obj,
                           ref System.Text.StringBuilder msg, 
                           Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadDistinctBatchNo(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReport(
            Lorrerex.eSolution.ePayroll.BO.Casual obj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetDepartmentSummaryReport(
            Lorrerex.eSolution.ePayroll.BO.Casual obj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReportByDepartment(
            Lorrerex.eSolution.ePayroll.BO.Casual obj,
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReportBySection(
            Lorrerex.eSolution.ePayroll.BO.Casual obj,
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadRecordListForProcess(
            Lorrerex.eSolution.ePayroll.BO.Casual obj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Returns a single EmployeeStatusCount object, not a list.
		/// </summary>
		[OperationContract]
		Lorrerex.eSolution.ePayroll.BO.EmployeeStatusCount GetCountByEmpStatus(
            Lorrerex.eSolution.ePayroll.BO.Casual obj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet GetDataForSummaryReportOfEmployee(Lorrerex.eSolution.ePayroll.BO.Casual obj, 
                                                  Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet GetDataByBatchNoAndRowRange(Lorrerex.eSolution.ePayroll.BO.Casual casualObj, 
                                            Lorrerex.eSolution.ePayroll.BO.RowRange rowrange,
                                            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// LoadAllDataBybyID takes a bare int ID and returns a DataSet.
		/// </summary>
		[OperationContract]
		DataSet LoadAllDataBybyID(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void SaveCasualDataCasual(Lorrerex.eSolution.ePayroll.BO.Casual listObj, 
                                  Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet GetDepartmentAndSectionByEmpNo(string EmpNo, 
                                               Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Sends a whole list of int IDs with one Period. The next two loads take an AccessTokenDB
		/// rather than an AccessToken.
		/// </summary>
		[OperationContract]
		void SaveAllowanceCasualID(List<int> ids, 
                                   Lorrerex.eSolution.ePayroll.BO.Period period,
                                   Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllowanceWithCasual(Lorrerex.eSolution.ePayroll.BO.Period period,
                                        Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
		[OperationContract]
		DataSet LoadCasualAllowance(Lorrerex.eSolution.ePayroll.BO.Period period,
                                    Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
		[OperationContract]
		DataSet LoadTransactionGroupByBatch(Lorrerex.eSolution.ePayroll.BO.Casual obj,
                           Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet GetDepartmentSalary(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Takes its values as separate primitives, not a business object. ID and seq are both int,
		/// so swapping them compiles.
		/// </summary>
		[OperationContract]
		void SaveDepartmentSalary(int ID, 
                                  string EmpNo, 
                                  string  Department, 
                                  decimal Rate,
                                  int seq,
                                  Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet GetEmployeeByDepartment(string QueryAll,
                           string BatchNo,
                           Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet GetDepartmentAndSectionAndRateByEmpNo(string EmpNo,string Department, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		
		/// <summary>
		/// Select and GroupBy are plain strings sent alongside the Casual filter; the contract does
		/// not type their content.
		/// </summary>
		[OperationContract]
		DataSet LoadTransactionCheckListSummary(Lorrerex.eSolution.ePayroll.BO.Casual obj, string Select, string GroupBy, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

		[OperationContract]
		DataSet BindDropdownListForTransactionListing(string FromPeriod, string ToPeriod, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Unlike every other operation in this contract, the token is not the last argument:
		/// TargetDbName and TargetAllowCode follow it. sbMsg works like the ref message buffer of
		/// TranferCasual.
		/// </summary>
		[OperationContract]
		void TranferCasualToAnotherDatabase(Lorrerex.eSolution.ePayroll.BO.Casual obj,
                                                   ref System.Text.StringBuilder sbMsg,
                                                   Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken,string TargetDbName, string TargetAllowCode);

		[OperationContract]
		System.Text.StringBuilder ImportDataFromTmsWeekly(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj,
                                                        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
