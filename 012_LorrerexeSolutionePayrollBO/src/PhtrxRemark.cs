/*
 * Pairs a ModifyRecord with a remark string as a data contract. Both are exposed as serialized
 * get/set properties.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
	/// <summary>
	/// DataContract class of PHtrx and other remarks related..
	/// </summary>
	[DataContract()]
	public class PhtrxRemark
	{
		ModifyRecord m_pHtrx;
		string m_Remarks = string.Empty;

		public PhtrxRemark()
		{
			// Starts with a new ModifyRecord so that pHtrxRemark is not null by default.
			m_pHtrx = new ModifyRecord();
		}
		
		[DataMember()]
		public ModifyRecord pHtrxRemark
		{
			get { return m_pHtrx; }
			set { m_pHtrx = value; }
		}
		[DataMember()]
		public string Remarks
		{
			get { return m_Remarks; }
			set { m_Remarks = value; }
		}
	}
}
