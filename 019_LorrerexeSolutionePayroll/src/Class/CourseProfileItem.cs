/*
 * Stores course data as eleven string properties, each a direct pass-through to its own private
 * field with no checks.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class CourseProfileItem
	{
		private string sId;
		private string sCourseCode;
		private string sTrainingArea;
		private string sCategory;
		private string sOutline;
		private string sObjective;
		private string sRemark;
		private string sProvider;
		private string sVenue;
		/// <summary>
		/// Hour and cost are text, not numbers, so any arithmetic needs a parse by the caller,
		/// which must also handle null or non-numeric text.
		/// </summary>
		private string sHour;
		private string sCost;
		public string Id
		{
			get {return sId;}
			set {sId = value;}
		}
		public string CourseCode
		{
			get {return sCourseCode;}
			set {sCourseCode = value;}
		}
		public string TrainingArea
		{
			get {return sTrainingArea;}
			set {sTrainingArea = value;}
		}
		public string Category
		{
			get {return sCategory;}
			set {sCategory = value;}
		}
		public string Outline
		{
			get {return sOutline;}
			set {sOutline = value;}
		}
		public string Objective
		{
			get {return sObjective;}
			set {sObjective = value;}
		}
		public string Provider
		{
			get {return sProvider;}
			set {sProvider = value;}
		}
		public string Venue
		{
			get {return sVenue;}
			set {sVenue = value;}
		}
		/// <summary>
		/// Remark is declared after Venue here, unlike the field order, but each property still
		/// maps to the field of the same name.
		/// </summary>
		public string Remark
		{
			get {return sRemark;}
			set {sRemark = value;}
		}
		public string Hour
		{
			get {return sHour;}
			set {sHour = value;}
		}
		public string Cost
		{
			get {return sCost;}
			set {sCost = value;}
		}
	}
}
