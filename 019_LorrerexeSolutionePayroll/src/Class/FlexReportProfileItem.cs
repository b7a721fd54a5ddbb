/*
 * Carries report identifiers, descriptive text, format, sort and paper settings, a sharing flag,
 * audit user and date, and a byte array for report content. Every member is a pass-through
 * property over its own private field, with no checks.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.Class
{
	public class FlexReportProfileItem
	{
		private string sEmpNo;
		private string sLoginYear;
		private string sType;
		private string sUserId;
		/// <summary>
		/// The byte array is stored by reference, so the getter returns the same array, and changes
		/// a caller makes through it show up in this object too.
		/// </summary>
		private byte[] bPdfReport;
		private string sReportID;
		private string sReportName;
		private string sReportDescr;				
		private string sReportFormat;
		private string sReportCode;
		private string sRemarks;
		private string sAddUser;
		/// <summary>
		/// AddDate and IsShare are strings, so the date format and the flag values are whatever
		/// callers write.
		/// </summary>
		private string sAddDate;
		private string sIsShare;
		private string sSortField;
		private string sRptType;
		private string sSortDirect;
		/// <summary>
		/// This field is exposed through the PaperSizes property; the two names differ by one
		/// letter.
		/// </summary>
		private string sPaperSize;
		public string EmpNo
		{
			get {return sEmpNo;}
			set {sEmpNo = value;}
		}
		public string LoginYear
		{
			get {return sLoginYear;}
			set {sLoginYear = value;}
        }
		public string Type
		{
			get {return sType;}
			set {sType = value;}
        }
		public string UserId
		{
			get {return sUserId;}
			set {sUserId = value;}
        }
		public byte[] PdfReport
		{
			get {return bPdfReport;}
			set {bPdfReport = value;}
        }
		/// <summary>
		/// Some accessors use this. and others do not; both forms reach the same fields.
		/// </summary>
		public string ReportID
		{
			get{ return this.sReportID;}
			set{ this.sReportID = value;}
		}
		public string ReportName
		{
			get {return this.sReportName;}
			set {this.sReportName = value;}
		}
		public string ReportDescr
		{
			get {return this.sReportDescr;}
			set {this.sReportDescr = value;}
		}
		public string ReportFormat
		{
			get{ return this.sReportFormat;}
			set{ this.sReportFormat = value;}
		}
		public string Remarks
		{
			get{ return this.sRemarks;}
			set{ this.sRemarks = value;}
		}
		public string ReportCode
		{
			get{ return this.sReportCode;}
			set{ this.sReportCode = value;}
        }
		public string AddUser
		{
			get {return this.sAddUser;}
			set {this.sAddUser = value;}
        }
		public string AddDate
		{
			get {return this.sAddDate;}
			set {this.sAddDate = value;}
        }
		public string IsShare
		{
			get {return this.sIsShare;}
			set {this.sIsShare = value;}
        }
		public string SortField
		{
			get {return sSortField;}
			set {sSortField = value;}
        }
		public string RptType
		{
			get {return sRptType;}
			set {sRptType = value;}
        }
		public string SortDirect
		{
			get {return sSortDirect;}
			set {sSortDirect = value;}
        }
		public string PaperSizes
		{
			get {return sPaperSize;}
			set {sPaperSize = value;}
		}
	}
}
