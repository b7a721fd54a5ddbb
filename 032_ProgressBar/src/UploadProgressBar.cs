/*
 * Renders an upload progress display as a single HTML string holding a script block and a table
 * with an optional header, a smooth or twenty-segment bar and an optional footer. The properties
 * only store settings, and GenerateHTML reads all of them when Render runs, so they must be set
 * before rendering. The emitted SetStatus function copies page-level script variables such as
 * Progress_RecBytes and Progress_Progwidth into elements whose ids the same method writes. Each
 * SetStatus line is guarded by the same conditions that emit its target element, so the script and
 * the markup stay in step. CallProgress runs at the end of the output and places a zero-height
 * iframe loading ShowProgress.aspx into the status div.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ProgressBar
{
	public class UploadProgressBar : System.Web.UI.WebControls.WebControl
	{
		// Define an enum
		public enum enmHeaderStyle
		{
			FileName,
			None,
			Custom
		}
		public enum enmHeaderAlign
		{
			Center,
			Left,
			Right
		}
		public enum enmFooterDate
		{
			None,
			Single,
			Multiline
		}
		public enum enmFooterAlign
		{
			Left,
			Center,
			Right
		}
		public enum enmProgStyle
		{
			Smooth,
			Segment
		}

		/// <summary>
		/// Holds the output being built; GenerateHTML reassigns it at its start, so each render
		/// starts from an empty buffer.
		/// </summary>
		string strHTML;
		string strHeader = "";
		// Header
		enmHeaderStyle objHeaderStyle;
		/// <summary>
		/// Defaults to Center, the first member of its enum.
		/// </summary>
		enmHeaderAlign objHeaderAlign;
		bool blHeadFontBold, blHeadFontItalic, blHeadFontUnder;
		/// <summary>
		/// Defaults to Color.Empty, so HeaderFont adds no color attribute until a color is set.
		/// </summary>
		Color objHeadForeColor;
		string strHeadFontSize = "";
		string strHeadFontFace = "";
		/// <summary>
		/// Always written as the header cell's bgcolor, so white is used unless it is changed.
		/// </summary>
		Color objHeadBackColor = Color.White;
		// Footer
		bool blFooter = true;
		bool blFooterFileName = false;
		bool blFooterFileSize = false;
		/// <summary>
		/// Defaults to None, so no date or time rows appear unless DateStyle is set.
		/// </summary>
		enmFooterDate objFooterDate;
		/// <summary>
		/// Defaults to Left, the first member of its enum.
		/// </summary>
		enmFooterAlign objFooterAlign;
		bool blFooterFontBold, blFooterFontItalic;
		Color objFootForeColor;
		string strFooterFontSize = "";
		string strFooterFontFace = "";
		Color objFootBackColor = Color.White;
		// ProgressBar
		Color objProgColor = Color.Blue;
		Color objProgBorderColor = Color.Blue;
		/// <summary>
		/// Defaults to Smooth, the first member of its enum; this one value chooses both the bar
		/// markup and the script that updates it.
		/// </summary>
		enmProgStyle objProgStyle;

		/// <summary>
		/// Width starts at 400 pixels and is later written as the outer table's width attribute.
		/// </summary>
		public UploadProgressBar()
		{
			//
			// Default Width
			//
			this.Width = Unit.Pixel(400);
		}

		// Display Header : File Name, None or Custom Text
		[Category("Header Template")]
			[DefaultValue("")]
			public enmHeaderStyle HeaderStyle
		{
			get
			{
				return this.objHeaderStyle;
			}
			set
			{
				this.objHeaderStyle = value;
			}
		}
		// Display Header : Left, Center, Right
		[Category("Header Template")]
			[DefaultValue("")]
			public enmHeaderAlign HeaderAlign
		{
			get
			{
				return this.objHeaderAlign;
			}
			set
			{
				this.objHeaderAlign = value;
			}
		}
		// Header Custom Text -> Should be used with "Custom" Style. Ex: obj.HeaderText = "Upload : abc.xls";
		[Category("Header Template")]
			[DefaultValue("")]
			public string HeaderText
		{
			// Shown only when HeaderStyle is Custom; the FileName style fills the header from the
			// script instead, and None drops the header row.
			get
			{
				return this.strHeader;
			}
			set
			{
				this.strHeader = value;
			}
		}
		// Header Background Color
		[Category("Header Template")]
			[DefaultValue("")]
			public Color HeaderBackColor
		{
			get
			{
				return this.objHeadBackColor;
			}
			set
			{
				this.objHeadBackColor = value;
			}
		}
		// Header Fore Color
		[Category("Header Template")]
			[DefaultValue("")]
			public Color HeaderForeColor
		{
			get
			{
				return this.objHeadForeColor;
			}
			set
			{
				this.objHeadForeColor = value;
			}
		}
		// Header Font Bold
		[Category("Header Template")]
			[DefaultValue("False")]
			public bool HeaderFontBold
		{
			get
			{
				return this.blHeadFontBold;
			}
			set
			{
				this.blHeadFontBold = value;
			}
		}
		// Header Font Italic
		[Category("Header Template")]
			[DefaultValue("")]
			public bool HeaderFontItalic
		{
			get
			{
				return this.blHeadFontItalic;
			}
			set
			{
				this.blHeadFontItalic = value;
			}
		}
		// Header Font UnderLine
		[Category("Header Template")]
			[DefaultValue("")]
			public bool HeaderFontUnderLine
		{
			get
			{
				return this.blHeadFontUnder;
			}
			set
			{
				this.blHeadFontUnder = value;
			}
		}
		// Header Font Family. Ex: Arial
		[Category("Header Template")]
			[DefaultValue("")]
			public string HeaderFontFace
		{
			get
			{
				return this.strHeadFontFace;
			}
			set
			{
				this.strHeadFontFace = value;
			}
		}
		// Header Font Size. Ex: 2
		[Category("Header Template")]
			[DefaultValue("")]
			public string HeaderFontSize
		{
			get
			{
				return this.strHeadFontSize;
			}
			set
			{
				this.strHeadFontSize = value;
			}
		}
		// Display Footer : "Bytes Sent : 2000 of 12345"
		[Category("Footer Template")]
			[DefaultValue("")]
			public bool AllowFooter
		{
			// Gates every footer row and the SetStatus lines that write into them, so
			// AllowFileName, AllowFileSize and DateStyle do nothing while this is false.
			get
			{
				return this.blFooter;
			}
			set
			{
				this.blFooter = value;
			}
		}
		// Display File Name in Footer
		[Category("Footer Template")]
			[DefaultValue("")]
			public bool AllowFileName
		{
			get
			{
				return this.blFooterFileName;
			}
			set
			{
				this.blFooterFileName = value;
			}
		}
		// Display File Total Size in Footer
		[Category("Footer Template")]
			[DefaultValue("")]
			public bool AllowFileSize
		{
			get
			{
				return this.blFooterFileSize;
			}
			set
			{
				this.blFooterFileSize = value;
			}
		}
		// Footer Alignment
		[Category("Footer Template")]
			[DefaultValue("")]
			public enmFooterAlign FooterAlign
		{
			get
			{
				return this.objFooterAlign;
			}
			set
			{
				this.objFooterAlign = value;
			}
		}
		// Display Date Time in Footer
		[Category("Footer Template")]
			[DefaultValue("")]
			public enmFooterDate DateStyle
		{
			get
			{
				return this.objFooterDate;
			}
			set
			{
				this.objFooterDate = value;
			}
		}
		// Footer Background Color
		[Category("Footer Template")]
			[DefaultValue("")]
			public Color FooterBackColor
		{
			get
			{
				return this.objFootBackColor;
			}
			set
			{
				this.objFootBackColor = value;
			}
		}
		// Footer Fore Color
		[Category("Footer Template")]
			[DefaultValue("")]
			public Color FooterForeColor
		{
			get
			{
				return this.objFootForeColor;
			}
			set
			{
				this.objFootForeColor = value;
			}
		}
		// Footer Font Bold
		[Category("Footer Template")]
			[DefaultValue("False")]
			public bool FooterFontBold
		{
			get
			{
				return this.blFooterFontBold;
			}
			set
			{
				this.blFooterFontBold = value;
			}
		}
		// Footer Font Italic
		[Category("Footer Template")]
			[DefaultValue("")]
			public bool FooterFontItalic
		{
			get
			{
				return this.blFooterFontItalic;
			}
			set
			{
				this.blFooterFontItalic = value;
			}
		}
		// Footer Font Family. Ex: Arial
		[Category("Footer Template")]
			[DefaultValue("")]
			public string FooterFontFace
		{
			get
			{
				return this.strFooterFontFace;
			}
			set
			{
				this.strFooterFontFace = value;
			}
		}
		// Footer Font Size. Ex: 2
		[Category("Footer Template")]
			[DefaultValue("")]
			public string FooterFontSize
		{
			get
			{
				return this.strFooterFontSize;
			}
			set
			{
				this.strFooterFontSize = value;
			}
		}
		// ProgressBar Background Color
		[Category("ProgressBar Template")]
			[DefaultValue("")]
			public Color ProgressBarColor
		{
			// Used as the smooth bar cell's bgColor and as the fill color that ShowSegmentProgress
			// gives each lit segment.
			get
			{
				return this.objProgColor;
			}
			set
			{
				this.objProgColor = value;
			}
		}
		// ProgressBar Border Color
		[Category("ProgressBar Template")]
			[DefaultValue("")]
			public Color ProgressBarBorderColor
		{
			// Written as the borderColor of the inner table that holds either bar style.
			get
			{
				return this.objProgBorderColor;
			}
			set
			{
				this.objProgBorderColor = value;
			}
		}
		// ProgressBar Style
		[Category("ProgressBar Template")]
			[DefaultValue("")]
			public enmProgStyle ProgressBarStyle
		{
			get
			{
				return this.objProgStyle;
			}
			set
			{
				this.objProgStyle = value;
			}
		}

		/// <summary>
		/// Wraps the text in B, then I, then U, so with all three flags set the result is
		/// &lt;U&gt;&lt;I&gt;&lt;B&gt;text&lt;/B&gt;&lt;/I&gt;&lt;/U&gt;. A Font tag is added only
		/// when a face, size or color produced an attribute; for example bold with face Arial gives
		/// &lt;Font face=Arial&gt;&lt;B&gt;text&lt;/B&gt;&lt;/Font&gt;. The attribute values are
		/// written without quotes.
		/// </summary>
		private string HeaderFont(string strText)
		{
			string strFont = "<Font";
			if(blHeadFontBold == true)
			{
				strText = "<B>" + strText + "</B>";
			}
			if(blHeadFontItalic == true)
			{
				strText = "<I>" + strText + "</I>";
			}
			if(blHeadFontUnder == true)
			{
				strText = "<U>" + strText + "</U>";
			}
			if(strHeadFontFace.Trim() != "")
			{
				strFont += " face=" + strHeadFontFace;
			}
			if(strHeadFontSize.Trim() != "")
			{
				strFont += " size=" + strHeadFontSize;
			}
			if(objHeadForeColor.IsEmpty == false)
			{
				strFont += " color=" + ColorTranslator.ToHtml(objHeadForeColor);
			}
			// Still equal to "<Font" means no attribute was added, so the text is returned without
			// a Font wrapper.
			if(strFont != "<Font")
			{
				strText = strFont + ">" + strText + "</Font>";
			}
			return strText;
		}
		/// <summary>
		/// Builds an inline style attribute with a leading space, so it can be appended straight
		/// after a tag name or another attribute. For example, bold with size 10px gives
		/// Style="FONT-WEIGHT: bold; FONT-SIZE:10px;" with a space in front.
		/// </summary>
		private string FooterFont()
		{
			string strFont = " Style=\"";
			if(blFooterFontBold == true)
			{
				strFont += "FONT-WEIGHT: bold;";
			}
			if(blFooterFontItalic == true)
			{
				strFont += "FONT-STYLE: italic;";
			}
			if(strFooterFontFace.Trim() != "")
			{
				strFont += " FONT-FAMILY:" + strFooterFontFace + ";";
			}
			if(strFooterFontSize.Trim() != "")
			{
				strFont += " FONT-SIZE:" + strFooterFontSize + ";";
			}
			if(objFootForeColor.IsEmpty == false)
			{
				strFont += " COLOR:" + ColorTranslator.ToHtml(objFootForeColor) + ";";
			}
			// The footer back color starts as white rather than empty, so a BACKGROUND-COLOR entry
			// is written unless the property is set to Color.Empty.
			if(objFootBackColor.IsEmpty == false)
			{
				strFont += " BACKGROUND-COLOR:" + ColorTranslator.ToHtml(objFootBackColor) + ";";
			}
			if (strFont != " Style=")
			{
				strFont += "\"";
			}
			else
			{
				strFont = "";
			}
			return strFont;
		}

		private string GenerateHTML()
		{
			// Javascript Functions
			strHTML = "<script language=\"javascript\">\r\n";
			strHTML += "<!--\r\n";
			//Get Current Time
			strHTML += "function getCurrentTime()\r\n";
			strHTML += "{\r\n";
			strHTML += "var time = new Date();\r\n";
			strHTML += "var hour = time.getHours();\r\n";
			strHTML += "var minute = time.getMinutes();\r\n";
			strHTML += "var second = time.getSeconds();\r\n";
			strHTML += "var temp = ((hour > 12) ? hour - 12 : hour);\r\n";
			strHTML += "temp += ((minute < 10) ? \":0\" : \":\") + minute;\r\n";
			strHTML += "temp += (hour >= 12) ? \" P.M.\" : \" A.M.\";\r\n";
			strHTML += "return temp;\r\n";
			strHTML += "}\r\n";

			//Get Current Date
			strHTML += "function getCurrentDate()\r\n";
			strHTML += "{\r\n";
			strHTML += "var Dt = new Date();\r\n";
			strHTML += "var dd=Dt.getDate();\r\n";
			strHTML += "var mm=Dt.getMonth()+1;\r\n";
			strHTML += "var yy=Dt.getFullYear();\r\n";
			strHTML += "var temp = mm+\"/\"+dd+\"/\"+yy;\r\n";
			strHTML += "return temp;\r\n";
			strHTML += "}\r\n";

			//Generate Progress Segement
			if (objProgStyle == enmProgStyle.Segment)
			{
				// Colors segments 1 through parseInt(ProgWidth / 5); for example, 47 lights 9
				// segments and 100 lights all 20. The loop never clears segments, so each call
				// only adds to those already colored.
				strHTML += "function ShowSegmentProgress(ProgWidth)\r\n";
				strHTML += "{\r\n";
				strHTML += "var ProgIndex = parseInt(ProgWidth / 5)\r\n";
				strHTML += "for (i=1; i<= ProgIndex;i++){\r\n";
				strHTML += "var tmpId = \"Progress_ProgressBar\" + i;\r\n";
				strHTML += "document.getElementById(tmpId).style.background = '" + ColorTranslator.ToHtml(objProgColor) + "';";
				strHTML += "}\r\n";
				strHTML += "}\r\n";
			}
			// Global Variables in Javascript
			strHTML += "var Progress_AttachName,Progress_RecBytes,Progress_TotBytes,Progress_Progwidth,Progress_FileSize;\r\n";

			// Set Progress Status : Javascript
			strHTML += "function SetStatus()\r\n";
			strHTML += "{\r\n";
			if (objHeaderStyle == enmHeaderStyle.FileName)
			{
				strHTML += "document.getElementById(\"Progress_FileName\").innerHTML = Progress_AttachName;\r\n";
			}
			if (blFooter == true)
			{
				strHTML += "document.getElementById(\"Progress_Received\").innerHTML = Progress_RecBytes;\r\n";
				strHTML += "document.getElementById(\"Progress_Total\").innerHTML = Progress_TotBytes;\r\n";
				strHTML += "document.getElementById(\"Progress_Percent\").innerHTML = Progress_Progwidth;\r\n";
			}
			if(objProgStyle == enmProgStyle.Segment)
			{
				strHTML += "ShowSegmentProgress(Progress_Progwidth);\r\n";
			}
			else
			{
				strHTML += "document.getElementById(\"Progress_ProgressBar\").style.width=Progress_Progwidth + \"%\";\r\n";
			}
			if (blFooter == true && blFooterFileName == true)
			{
				strHTML += "document.getElementById(\"Progress_FooterFileName\").innerHTML=Progress_AttachName;\r\n";
			}
			if (blFooter == true && blFooterFileSize == true)
			{
				strHTML += "document.getElementById(\"Progress_TotalKB\").innerHTML=Progress_FileSize;\r\n";
			}
			if (blFooter == true && objFooterDate != enmFooterDate.None)
			{
				if(objFooterDate == enmFooterDate.Single)
				{
					// Written only while the cell is empty, so the shown timestamp is the one from
					// the first SetStatus call.
					strHTML += "if (document.getElementById(\"Progress_DateTime\").innerHTML == \"\")";
					strHTML += "document.getElementById(\"Progress_DateTime\").innerHTML = getCurrentDate() + \" \" + getCurrentTime();\r\n";
				}
				else
				{
					// The braces keep both the date and the time writes under one empty check, so
					// the pair is also set only once.
					strHTML += "if (document.getElementById(\"Progress_Date\").innerHTML == \"\"){";
					strHTML += "document.getElementById(\"Progress_Date\").innerHTML = getCurrentDate();\r\n";
					strHTML += "document.getElementById(\"Progress_Time\").innerHTML = getCurrentTime();}\r\n";
				}
			}
			if (objProgStyle == enmProgStyle.Smooth)
			{
				// JavaScript loose equality matches both the number 100 and the string "100". At
				// that point the trailing empty cell is hidden, so the bar cell fills the whole
				// row.
				strHTML += "if (Progress_Progwidth == \"100\")\r\n";
				strHTML += "document.getElementById(\"Progress_FinalStatus\").style.display = \"none\";\r\n";
			}
			strHTML += "}\r\n";
			strHTML += "function CallProgress()\r\n";
			strHTML += "{\r\n";
			// Injects the iframe, named IFrameName and zero pixels high, into the
			// Progress_ShowStatus div written after the main table.
			strHTML += "document.getElementById(\"Progress_ShowStatus\").innerHTML = \"<iframe name='IFrameName' src='ShowProgress.aspx' frameborder='no' scrolling='no' height=0>\"\r\n";
			strHTML += "}\r\n";
			strHTML += "-->\r\n";
			strHTML += "</Script>\r\n";

			// Generate Progress Bar // Generate Main Table 
			strHTML += "<TABLE cellSpacing=\"0\" cellPadding=\"0\" width=" + this.Width.ToString() + " Height=" + this.Height.ToString() + " border=\"0\">\r\n";

			// Generate Header 
			if (objHeaderStyle != enmHeaderStyle.None)
			{
				strHTML += "<TR>\r\n";
				if (objHeaderStyle == enmHeaderStyle.FileName)
				{
					// The alignment enum is written by its name, for example align=Center. The
					// span starts empty and SetStatus fills it from Progress_AttachName.
					strHTML += "<TD height = 25 bgcolor = " + ColorTranslator.ToHtml(objHeadBackColor) + " align=" + objHeaderAlign + ">" + HeaderFont("<SPAN id=\"Progress_FileName\"></SPAN>") + "</TD>\r\n";
				}
				else
				{
					// This branch runs only for the Custom style, because None skips the header
					// and FileName takes the branch above.
					strHTML += "<TD height = 25 bgcolor = " + ColorTranslator.ToHtml(objHeadBackColor) + " align=" + objHeaderAlign + ">" + HeaderFont(strHeader) + "</TD>\r\n";
				}
				strHTML += "</TR>\r\n";
			}

			// Generate Progress Bar
			strHTML += "<TR>\r\n";
			strHTML += "<TD>\r\n";

			// Generate Smooth Progress Bar
			if(objProgStyle == enmProgStyle.Smooth)
			{
				strHTML += "<TABLE borderColor= " + ColorTranslator.ToHtml(objProgBorderColor) + " cellSpacing=\"0\" cellPadding=\"0\" width=\"100%\" border=\"1\">\r\n";
				strHTML += "<TR>\r\n";
				// The bar starts at 1% width, and SetStatus changes it to the percentage in
				// Progress_Progwidth. The Progress_FinalStatus cell beside it fills the rest of
				// the row until it is hidden at 100.
				strHTML += "<TD id=\"Progress_ProgressBar\" width=\"1%\" bgColor=" + ColorTranslator.ToHtml(objProgColor) + " height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_FinalStatus\"></TD>\r\n";
				strHTML += "</TR>\r\n";
				strHTML += "</TABLE>\r\n";
			}

			// If Progress style is Segment : generate 20 segments
			else
			{
				// Twenty cells at 5% each fill the row. Their ids, 1 to 20, match the
				// ShowSegmentProgress loop, whose divisor of 5 maps 100 to segment 20, so the cell
				// count and that divisor must change together.
				strHTML += "<TABLE borderColor= " + ColorTranslator.ToHtml(objProgBorderColor) + " cellSpacing=\"0\" cellPadding=\"0\" width=\"100%\" border=\"1\">\r\n";
				strHTML += "<TR>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar1\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar2\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar3\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar4\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar5\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar6\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar7\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar8\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar9\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar10\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar11\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar12\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar13\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar14\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar15\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar16\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar17\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar18\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar19\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "<TD id=\"Progress_ProgressBar20\" width=\"5%\" height=\"15\"></TD>\r\n";
				strHTML += "</TR>\r\n";
				strHTML += "</TABLE>\r\n";
			}
			strHTML += "</TD>\r\n";
			strHTML += "</TR>\r\n";

			//  Generate Footer  
			if (blFooter == true)
			{
				// FooterFont is applied to the spacer row, the content row and the inner table
				// alike, so the footer style reaches every footer cell.
				strHTML += "<TR " + FooterFont() + ">\r\n";
				strHTML += "<TD height=15></TD>\r\n";
				strHTML += "</TR>\r\n";
				strHTML += "<TR " + FooterFont() + ">\r\n";
				strHTML += "<TD>\r\n";
				// The enum name becomes the align value, for example align=Left, and FooterFont's
				// leading space separates it from the style attribute.
				strHTML += "<Table Border=0 Cellspacing=0 Cellpadding=0 align=" + objFooterAlign + FooterFont() + ">\r\n";
				strHTML += "<TR valign=top align=left>\r\n";
				strHTML += "<TD Height=30 Width=100>Bytes Sent:</TD>\r\n";
				strHTML += "<TD>\r\n";
				// These three spans are filled by SetStatus from Progress_RecBytes,
				// Progress_TotBytes and Progress_Progwidth.
				strHTML += "<SPAN id=\"Progress_Received\"></SPAN>&nbsp;of <SPAN id=\"Progress_Total\"></SPAN>&nbsp;(<SPAN id=\"Progress_Percent\"></SPAN>%)\r\n";
				strHTML += "</TD>\r\n";
				strHTML += "</TR>\r\n";
				// The row is written only when the footer is on, which matches the blFooter guard
				// on the SetStatus line for Progress_FooterFileName.
				if (blFooterFileName == true)
				{
					strHTML += "<TR align=left>\r\n";
					strHTML += "<TD Height=10 Width=100>File Name:</TD>\r\n";
					strHTML += "<TD><SPAN id=\"Progress_FooterFileName\"></SPAN></TD>\r\n";
					strHTML += "</TR>\r\n";
				}
				if (blFooterFileSize == true)
				{
					strHTML += "<TR align=left>\r\n";
					strHTML += "<TD Height=10 Width=100>File Size:</TD>\r\n";
					strHTML += "<TD><SPAN id=\"Progress_TotalKB\"></SPAN></TD>\r\n";
					strHTML += "</TR>\r\n";
				}
				// Single writes one Progress_DateTime span, and Multiline writes separate date and
				// time spans; these are the same ids SetStatus checks.
				if (objFooterDate != enmFooterDate.None)
				{
					if(objFooterDate == enmFooterDate.Single)
					{
						strHTML += "<TR align=left><TD Height=10 Width=100>Date:</TD>\r\n";
						strHTML += "<TD><SPAN id=\"Progress_DateTime\"></SPAN></TD>\r\n";
						strHTML += "</TR>\r\n";
					}
					else
					{
						strHTML += "<TR align=left>\r\n";
						strHTML += "<TD Height=10 Width=100>Date:</TD>\r\n";
						strHTML += "<TD><SPAN id=\"Progress_Date\"></SPAN></TD>\r\n";
						strHTML += "</TR>\r\n";
						strHTML += "<TR align=left><TD Height=10 Width=100>Time:</TD>\r\n";
						strHTML += "<TD><SPAN id=\"Progress_Time\"></SPAN></TD>\r\n";
						strHTML += "</TR>\r\n";
					}
				}
				strHTML += "</Table>\r\n";
			}
			strHTML += "</TD>\r\n";
			strHTML += "</TR>\r\n";
			strHTML += "</Table>\r\n";
			// IFRAME
			strHTML += "<DIV id=\"Progress_ShowStatus\"></DIV>";
			strHTML += "<script>CallProgress();</script>";
			return strHTML;
		}
		/// <summary>
		/// Writes the generated string in place of the base rendering, so the control emits no
		/// outer element of its own; only Width and Height reach the output, through the table
		/// attributes.
		/// </summary>
		protected override void Render(HtmlTextWriter output)
		{
			output.Write(GenerateHTML());
		}
	}
}
