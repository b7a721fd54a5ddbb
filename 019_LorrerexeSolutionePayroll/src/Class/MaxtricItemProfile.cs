/*
 * Holds four field/value string pairs and a period, read and written through plain properties.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class MaxtricItemProfile
	{
		/// <summary>
		/// The fields are protected, so a subclass can read or write them directly without the
		/// properties.
		/// </summary>
		protected string sField1;
		protected string sField2;
		protected string sField3;
		protected string sField4;
		/// <summary>
		/// Value1 pairs with Field1, and so on, only by naming; nothing links or checks the pairs.
		/// </summary>
		protected string sValue1;
		protected string sValue2;
		protected string sValue3;
		protected string sValue4;
		protected string sPeriod;
		public string Field1
		{
			get {return sField1;}
			set {sField1 = value;}
		}
		public string Field2
		{
			get {return sField2;}
			set {sField2 = value;}
		}
		public string Field3
		{
			get {return sField3;}
			set {sField3 = value;}
		}
		public string Field4
		{
			get {return sField4;}
			set {sField4 = value;}
		}
		public string Value1
		{
			get {return sValue1;}
			set {sValue1 = value;}
		}
		public string Value2
		{
			get {return sValue2;}
			set {sValue2 = value;}
		}
		public string Value3
		{
			get {return sValue3;}
			set {sValue3 = value;}
		}
		public string Value4
		{
			get {return sValue4;}
			set {sValue4 = value;}
		}
		public string Period
		{
			get {return sPeriod;}
			set {sPeriod = value;}
        }
    }
}
