/*
 * Enumeration of community fund types with byte ids 1 to 4; each static field holds one shared
 * instance.
 */
namespace Enterprise.PayrollApp.Models.Enum
{
	public class CommFund : Enumeration
	{
		public CommFund(byte id, string name) : base(id, name) { }

		public static CommFund CDAC = new(1, "CDAC");
		public static CommFund MOSQ = new(2, "MOSQ");
		public static CommFund EUCF = new(3, "EUCF");
		public static CommFund SINDA = new(4, "SINDA");
	}
}
