/*
 * Enumeration of CPF types keyed by a character id: Ordinary 'O', Additional 'A' and None 'N'.
 */
namespace Enterprise.PayrollApp.Models.Enum
{
	public class CPF : Enumeration
	{
		public CPF(char id, string name) : base(id, name) { }

		public static CPF Ordinary = new ('O', "Ordinary");
		public static CPF Additional = new('A', "Additional");
		public static CPF None = new('N', "None");
	}
}
