/*
 * Carries three strings through plain properties; the fields are protected, so a subclass may read
 * or change them without going through the setters.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class CodeProfileItem
	{
		protected string sId;
		protected string sCode;
		protected string sDescription;
		public string Id
		{
			get {return sId;}
			set {sId = value;}
		}
		public string Code
		{
			get {return sCode;}
			set {sCode = value;}
		}
		public string Description
		{
			get {return sDescription;}
			set {sDescription = value;}
        }
    }
}
