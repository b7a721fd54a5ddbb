using System.ComponentModel;
using System.Web.UI;

namespace Infragistics.Web.UI.EditorControls
{
	// CLASS: SliderTrackCssClasses
	public class SliderTrackCssClasses
	{
		/// <summary>
		/// The owner holds the stored values and this class only forwards to it, so a null owner is
		/// tolerated: reads then return an empty string and writes are dropped.
		/// </summary>
		internal SliderTrackCssClasses(SliderTrack owner)
		{
			this._owner = owner;
		}

		// PROPERTIES
		#region Public

		/// <summary>
		/// Specifies the value of css "class" attribute of the Slider track.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_CssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string CssClass
		{
			get
			{
				return this.GetValue(CssClassID);
			}
			set
			{
				this.SetValue(CssClassID, value);
			}
		}

		/// <summary>
		/// Specifies the value of css "class" attribute of the slider track value.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_ValueFillCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string ValueFillCssClass
		{
			get
			{
				return this.GetValue(ValueFillCssClassID);
			}
			set
			{
				this.SetValue(ValueFillCssClassID, value);
			}
		}

		[LocalizedDescription("LD_SliderTrackCssClasses_P_SecondaryValueFillCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string SecondaryValueFillCssClass
		{
			get
			{
				return this.GetValue(SecondaryValueFillCssClassID);
			}
			set
			{
				this.SetValue(SecondaryValueFillCssClassID, value);
			}
		}


		/// <summary>
		/// Specifies the value of css "class" attribute of the slider track margin.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_MarginCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string MarginCssClass
		{
			get
			{
				return this.GetValue(MarginCssClassID);
			}
			set
			{
				this.SetValue(MarginCssClassID, value);
			}
		}

		/// <summary>
		/// Specifies the value of css "class" attribute to apply to the slider track when the mouse pointer is hovering over the slider.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_HoverCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string HoverCssClass
		{
			get
			{
				return this.GetValue(HoverCssClassID);
			}
			set
			{
				this.SetValue(HoverCssClassID, value);
			}
		}

		/// <summary>
		/// Specifies the value of css "class" attribute to apply to the slider track when the input focus is set to this HtmlElement.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_FocusCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string FocusCssClass
		{
			get
			{
				return this.GetValue(FocusCssClassID);
			}
			set
			{
				this.SetValue(FocusCssClassID, value);
			}
		}

		/// <summary>
		/// Specifies the value of css "class" attribute to apply to the slider track when the associated Infragistics Slider is disabled.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_DisabledCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string DisabledCssClass
		{
			get
			{
				return this.GetValue(DisabledCssClassID);
			}
			set
			{
				this.SetValue(DisabledCssClassID, value);
			}
		}


		/// <summary>
		/// Specifies the value of css "class" attribute to apply the track edge.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_LeftOrTopEdgeCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string LeftOrTopEdgeCssClass
		{
			get
			{
				return this.GetValue(LeftOrTopEdgeCssClassID);
			}
			set
			{
				this.SetValue(LeftOrTopEdgeCssClassID, value);
			}
		}

		[LocalizedDescription("LD_SliderTrackCssClasses_P_ValueEdgeCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string ValueEdgeCssClass
		{
			get
			{
				return this.GetValue(ValueEdgeCssClassID);
			}
			set
			{
				this.SetValue(ValueEdgeCssClassID, value);
			}
		}


		/// <summary>
		/// Specifies the value of css "class" attribute to apply the track edge.
		/// </summary>
		[LocalizedDescription("LD_SliderTrackCssClasses_P_RightOrBottomEdgeCssClass")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string RightOrBottomEdgeCssClass
		{
			get
			{
				return this.GetValue(RightOrBottomEdgeCssClassID);
			}
			set
			{
				this.SetValue(RightOrBottomEdgeCssClassID, value);
			}
		}
		#endregion


		#region Internal

		/// <summary>
		/// Returns an empty string when there is no owner; callers such as Reset and IsEmpty read
		/// Length on the result, so they rely on the owner's GetSubValue returning non-null.
		/// </summary>
		internal string GetValue(string id)
		{
			if (this._owner != null)
				return this._owner.GetSubValue(id);
			return string.Empty;
		}

		/// <summary>
		/// With no owner the value is discarded without error, so a setter on a detached instance
		/// has no effect.
		/// </summary>
		internal void SetValue(string id, string val)
		{
			if (this._owner != null)
				this._owner.SetSubValue(id, val);
		}
		#endregion


		#region Public Methdos

		/// <summary>
		/// Sets all of the css class properties defined in this object back to their default (uninitialized) values.
		/// </summary>
		public void Reset()
		{
			// Nothing is cleared when there is no owner or the owner reports no data possible,
			// which keeps Reset from creating stored entries.
			if (this._owner == null || false == this._owner.IsDataPossible)
				return;


			// Keys are built as "CS" plus the index, matching the ID constants "CS0" to "CS9"; the
			// bound NumberOfProps must equal the number of those constants or some classes are
			// skipped.
			for (int j = 0; j < NumberOfProps; j++)
			{
				// Only non-empty values are written back, so entries that are already empty are
				// never touched.
				if (this.GetValue("CS" + j.ToString()).Length > 0)
					this.SetValue("CS" + j.ToString(), string.Empty);
			}
		}
		#endregion


		#region Overridden

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsEmpty
		{
			get
			{
				// With no owner or no data possible the object counts as empty, and ToString then
				// returns an empty string.
				if (this._owner == null || false == this._owner.IsDataPossible)
					return true;


				// Any one of the ten keys holding a non-empty class makes the object non-empty.
				for (int j = 0; j < NumberOfProps; j++)
				{
					if (this.GetValue("CS" + j.ToString()).Length > 0)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			if (this.IsEmpty)
				return string.Empty;

			// A missing or empty localized string falls back to the literal "(Has Data)".
			string s = SR.GetString("LD_HasData");
			if (null != s && s.Length > 0)
				return s;

			return "(Has Data)";
		}
		#endregion


		#region Private Members

		#region Private Const Members

		/// <summary>
		/// Every ID must follow the "CS" plus index pattern below NumberOfProps, because Reset and
		/// IsEmpty rebuild keys from the index rather than using these constants.
		/// </summary>
		private const string CssClassID = "CS0";
		private const string ValueFillCssClassID = "CS1";
		private const string SecondaryValueFillCssClassID = "CS2";
		private const string MarginCssClassID = "CS3";
		private const string HoverCssClassID = "CS4";
		private const string FocusCssClassID = "CS5";
		private const string DisabledCssClassID = "CS6";
		private const string LeftOrTopEdgeCssClassID = "CS7";
		private const string RightOrBottomEdgeCssClassID = "CS8";
		private const string ValueEdgeCssClassID = "CS9";

		/// <summary>
		/// Equals the count of "CS" IDs above (0 to 9); adding a class means adding its ID and
		/// raising this number.
		/// </summary>
		private const int NumberOfProps = 10;
		#endregion // Private Const Members

        #region Private Variables
        
        private SliderTrack _owner;
        #endregion // Private Variables

        #endregion // Private Members


	}// SliderTrackCssClasses
}
