/*
 * Row shape from sp_getActiveEmpNoAndName: an employee number and a name.
 */
namespace Enterprise.PayrollApp.Models.SPResultModel
{
	public class sp_getActiveEmpNoAndName_RESULT
	{
		public string EMP_NO { get; set; }
		public string NAME { get; set; }
	}
}
