using System;
using System.ComponentModel;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{

	/// <summary>
	///		<p class="body">Collection of properties that allow you to set the css classes used by the client side part of the <see cref="WebMonthCalendar" /> control.</p>
	/// </summary>
	public class CalendarCssClasses
	{
		
		// locaization id's of the properties of this class
		// DO NOT CHANGE THESE VALUES - they will break backwards comppatibility 
		private const string HeaderCssClassID = "CS0";				
		/// <summary>
		/// The IDs run CS0 to CS23 without gaps, which Reset and IsEmpty depend on by rebuilding
		/// keys as "CS" + index.
		/// </summary>
		private const string FooterCssClassID = "CS1";				
		private const string HoverFooterCssClassID = "CS2";				
		private const string PressedFooterCssClassID = "CS3";						
		private const string DayOfTheWeekCssClassID = "CS4";						
		private const string NextPrevButtonCssClassID = "CS5";				
		private const string HoverNextPrevButtonCssClassID = "CS6";				
		private const string PressedNextPrevButtonCssClassID = "CS7";						
		private const string MonthYearCssClassID = "CS8";				
		private const string HoverMonthYearCssClassID = "CS9";				
		private const string PressedMonthYearCssClassID = "CS10";						
		private const string WeekNumberCssClassID = "CS11";								
		private const string DayCssClassID = "CS12";						
		private const string WeekendDayCssClassID = "CS13";				
		private const string OtherMonthDayCssClassID = "CS14";				
		private const string TodayDayCssClassID = "CS15";				
		private const string HoverDayCssClassID = "CS16";				
		private const string SelectedDayCssClassID = "CS17";				
		private const string FocusDayCssClassID = "CS18";				
		private const string DisabledDayCssClassID = "CS19";						
		private const string DropDownListCssClassID = "CS20";						
		private const string ListItemCssClassID = "CS21";				
		private const string HoverListItemCssClassID = "CS22";				
		/// <summary>
		/// Highest ID is CS23, so NumberOfProps must be 24; a new class needs CS24 and a count of
		/// 25, or Reset and IsEmpty will skip it.
		/// </summary>
		private const string SelectedListItemCssClassID = "CS23";						

		// number of props
		private const int NumberOfProps = 24;

		// ref to the parent owner
		private RunBot _owner;

		/// <summary>
		/// The owner may be null; every accessor then reads the empty string and ignores writes.
		/// </summary>
		internal CalendarCssClasses(RunBot owner)
		{
			// Values live in the owner rather than here, so two instances built on the same owner
			// share the same class names.
			_owner = owner;
		}
				
		/// <summary> 
		/// Sets the name of the css class to use for the header section of the calendar. This section displays the name of the month and the day of the week.
		/// </summary>
		[LocalizedDescription("LD_CalendarCssClasses_HeaderCssClass")]		
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string HeaderCssClass
		{			
			// Reads through GetValue, so with no owner or no stored value the result is the empty
			// string, never null.
			get{ return GetValue( HeaderCssClassID ); }
			set{ SetValue( HeaderCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with the <see cref="WebMonthCalendar.Footer">Footer</see> portion of the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_FooterCssClass")]
		[DefaultValue("")]				
		[NotifyParentProperty(true)]
		public string FooterCssClass
		{
			get{ return GetValue( FooterCssClassID ); }
			set{ SetValue( FooterCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with the <see cref="WebMonthCalendar.Footer">Footer</see> portion of the <see cref="WebMonthCalendar" /> when the mouse hovers over it.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_HoverFooterCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string HoverFooterCssClass
		{
			get{ return GetValue( HoverFooterCssClassID ); }
			set{ SetValue( HoverFooterCssClassID, value ); }
		}


		/// <summary> 
		/// Gets or sets the name of the css class associated with the <see cref="WebMonthCalendar.Footer">Footer</see> portion of the <see cref="WebMonthCalendar" /> when the it is clicked.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_PressedFooterCssClass")]		
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string PressedFooterCssClass
		{
			get{ return GetValue( PressedFooterCssClassID ); }
			set{ SetValue( PressedFooterCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with the days of the week in header part of the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_DayOfTheWeekCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string DayOfTheWeekCssClass
		{
			get{ return GetValue( DayOfTheWeekCssClassID ); }
			set{ SetValue( DayOfTheWeekCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with a day item within the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_DayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string DayCssClass
		{
			get{ return GetValue( DayCssClassID ); }
			set{ SetValue( DayCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with a day item within the <see cref="WebMonthCalendar" /> when the mouse hovers over it.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_HoverDayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string HoverDayCssClass
		{
			get{ return GetValue( HoverDayCssClassID ); }
			set{ SetValue( HoverDayCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with a weekend day item in the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_WeekendDayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string WeekendDayCssClass
		{
			get{ return GetValue( WeekendDayCssClassID ); }
			set{ SetValue( WeekendDayCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with a day item in the <see cref="WebMonthCalendar" /> that is in a month other than the current month being displayed.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_OtherMonthDayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string OtherMonthDayCssClass
		{
			get{ return GetValue( OtherMonthDayCssClassID ); }
			set{ SetValue( OtherMonthDayCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with the day item in the <see cref="WebMonthCalendar" /> that represents the current day.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_TodayDayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string TodayDayCssClass
		{
			get{ return GetValue( TodayDayCssClassID ); }
			set{ SetValue( TodayDayCssClassID, value ); }
		}

		/// <summary> 
		/// Name of the css class to use when rendering the selected day item within the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_SelectedDayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string SelectedDayCssClass
		{
			get{ return GetValue( SelectedDayCssClassID ); }
			set{ SetValue( SelectedDayCssClassID, value ); }
		}

		/// <summary> 
		/// Name of the css class to use when rendering the day item in the <see cref="WebMonthCalendar" /> that currently has focus.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_FocusDayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string FocusDayCssClass
		{
			get{ return GetValue( FocusDayCssClassID ); }
			set{ SetValue( FocusDayCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with a day item within the <see cref="WebMonthCalendar" /> that is disabled.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_DisabledDayCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string DisabledDayCssClass
		{
			get{ return GetValue( DisabledDayCssClassID ); }
			set{ SetValue( DisabledDayCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class associated with the weeks of the year part of the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_WeekNumberCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		public string WeekNumberCssClass
		{
			get{ return GetValue( WeekNumberCssClassID ); }
			set{ SetValue( WeekNumberCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class to use when rendering the next/prev buttons within the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_NextPrevButtonCssClass")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string NextPrevButtonCssClass
		{
			get{ return GetValue( NextPrevButtonCssClassID ); }
			set{ SetValue( NextPrevButtonCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class to use when rendering the next/prev hover state buttons within the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_HoverNextPrevButtonCssClass")]		
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		public string HoverNextPrevButtonCssClass
		{
			get{ return GetValue( HoverNextPrevButtonCssClassID ); }
			set{ SetValue( HoverNextPrevButtonCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class to use when rendering the next/prev pressed state buttons within the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_PressedNextPrevButtonCssClass")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string PressedNextPrevButtonCssClass
		{
			get{ return GetValue( PressedNextPrevButtonCssClassID ); }
			set{ SetValue( PressedNextPrevButtonCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class to use when rendering the 'MonthYear' button in the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_MonthYearCssClass")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		public string MonthYearCssClass
		{
			get{ return GetValue( MonthYearCssClassID ); }
			set{ SetValue( MonthYearCssClassID, value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class to use when rendering the 'MonthYear' hover state button in the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_HoverMonthYearCssClass")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		public string HoverMonthYearCssClass
		{
			get{ return GetValue( HoverMonthYearCssClassID ); }
			set{ SetValue( HoverMonthYearCssClassID,value ); }
		}

		/// <summary> 
		/// Gets or sets the name of the css class to use when rendering the 'MonthYear' pressed state button in the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_PressedMonthYearCssClass")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		public string PressedMonthYearCssClass
		{
			get{ return GetValue( PressedMonthYearCssClassID ); }
			set{ SetValue( PressedMonthYearCssClassID, value ); }
		}

		/// <summary>
		/// Gets or sets the name of the css class associated with the drop-down list of the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_DropDownListCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]		
		public string DropDownListCssClass
		{
			get{ return GetValue( DropDownListCssClassID ); }
			set{ SetValue( DropDownListCssClassID, value ); }
		}

		/// <summary>
		/// Gets or sets the name of the css class associated with an item in the drop-down list of the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_ListItemCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]		
		public string ListItemCssClass
		{
			get
			{
				// Same pattern as the shorter properties, only laid out over several lines.
				return GetValue( ListItemCssClassID ); 
			}
			set
			{ 
				SetValue( ListItemCssClassID, value ); 
			}
		}

		/// <summary>
		/// Gets or sets the name of the css class associated with an item in the drop-down list of the <see cref="WebMonthCalendar" /> when the mouse hovers over it.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_HoverListItemCssClass")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]				
		public string HoverListItemCssClass
		{
			get{ return GetValue( HoverListItemCssClassID ); }
			set{ SetValue( HoverListItemCssClassID, value ); }
		}

		/// <summary>
		/// Gets or sets the name of the css class associated with the selected item in the drop-down list of the <see cref="WebMonthCalendar" />.
		/// </summary>		
		[LocalizedDescription("LD_CalendarCssClasses_SelectedListItemCssClass")]		
		[DefaultValue("")]	
		[NotifyParentProperty(true)]			
		public string SelectedListItemCssClass
		{
			get
			{
				return GetValue( SelectedListItemCssClassID ); 
			}
			set
			{ 
				SetValue( SelectedListItemCssClassID, value ); 
			}
		}

		// internal helper method to get a value based on an id
		internal string GetValue( string id )
		{
			// Passing string.Empty as the default keeps callers such as Reset and IsEmpty free to
			// call Length without a null check.
			if( _owner != null )
				return _owner.GetValue( id, string.Empty );
			else
				return string.Empty;
		}
		
		
		// internal helper method to set a value based on an id
		internal void SetValue( string id, string val )
		{
			// With no owner the value is dropped before validation, so a bad value raises no
			// exception in that case.
			if( _owner == null )
				return;

			// Sanity check to minimize XSS possibility
			if ( val != null )
			{
				// A comma, double quote or single quote is refused, since each could break out of
				// a quoted or comma-separated value on the client; for example "day,x" or "a'b"
				// throws, while "day selected" with a space is accepted.
				if ( val.IndexOf(',') >= 0 ||
					val.IndexOf('\"') >= 0 ||
					val.IndexOf('\'') >= 0 )
				{
					// The message comes from the localized resource table, so the text follows the
					// current UI culture.
					string message = SR.GetString("LS_CalendarCssClasses_CssValueException");
					throw new NotSupportedException(message);
				}
			}

			// A null value is not checked and goes straight to the owner.
			_owner.SetValue( id, val );
		}

		/// <summary>
		/// Resets the state to empty.
		/// </summary>
		public void Reset()
		{
			// Nothing is stored when there is no owner, so there is nothing to clear.
			if( _owner == null )
				return;

			// clear every prop that has a value
			for( int i = 0; i < NumberOfProps; i++ )
			{
				// Only keys that hold a value are written, so properties already empty are not
				// touched; the empty string passes the check in SetValue.
				if( GetValue("CS"+i).Length > 0 )
					SetValue( "CS"+i, string.Empty );				
			}		
		}

		/// <summary>
		/// Indicates if we have custom values for any props
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]		
		public bool IsEmpty
		{
			get
			{
				if( _owner == null )
					return true;

				// just check if one of the props is not empty 
				for( int i = 0; i < NumberOfProps; i++ )
				{
					// Stops at the first non-empty class, so the cost is at most 24 lookups.
					if( GetValue("CS"+i).Length > 0 )
						return false;
				}

				// Reached only when all 24 IDs read as empty, which also covers an instance with
				// no owner.
				return true;
			}
		}
		
		/// <summary>
		/// Returns the has data or empty string.
		/// </summary>
		public override string ToString()
		{
			// An empty set of classes shows as a blank string, for example in a designer property
			// grid.
			if( IsEmpty )
				return string.Empty ;

			// Any custom class gives a fixed localized marker rather than a list of the values.
			return SR.GetString( "LD_HasData" );
		}
	}
}
