using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{
	/// <summary>
	/// The WebTextEditor is a combination editor control which can be used as input or output control and also will 
	/// support effective full rich client-side features.
	/// </summary>
	[ValidationProperty("Text")]
	[ControlValueProperty("Value")]
	[DefaultEvent("ValueChanged")]
	[Designer("Infragistics.Web.UI.Design.TextEditorDesigner,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
	[DefaultProperty("Text")]
	[Framework.UltraLicense("WebTextEditor")]
	[System.ComponentModel.LicenseProvider(typeof(Framework.UltraLicenseProvider))]
	[ToolboxData("<{0}:WebTextEditor runat=\"server\" ></{0}:WebTextEditor>")]
	public class WebTextEditor : ControlMain, ISupportSpellCheck, IEditableTextControl, Framework.Persistence.IPasswordContainer
	{
		private const string ToolTipDef = "{0}"; // default for ToolTip

		
		internal const string TextModeID = "A";
		
		internal const string SelectionOnFocusID = "B";
		
		private const string FocusOnInitializationID = "C";
		
		internal const string MaxLengthID = "D";
		
		private const string TextID = "E";
		
		internal const string DataModeID = "F";
		
		private const string ReadOnlyID = "G";
		
		internal const string NullableID = "J";
		
		private const string NullTextCssClassID = "I";
		
		private const string NullTextID = "K";
		
		internal const string PadCharID = "L";
		
		internal const string PromptCharID = "M";
		
		internal const string HorizontalAlignID = "N";
		
		internal const string EmptyPositionCharID = "O";
		
		internal const string InputMaskID = "P";
		
		internal const string MinValueID = "R";
		
		internal const string MaxValueID = "S";
		
		internal const string FormatID = "T";
		
		private const string HideEnterKeyID = "Q";

		
		internal const string DisplayFormatID = "U";

		private const string EnableAltPlusDigitsID = "W";
		private const string FocusCssClassID = "X";
		private const string HoverCssClassID = "Y";
		private const string CssClassID = "Z";
		
		internal const string SpinDeltaID = "Z1";
		
		internal const string SpinOnlyOneFieldID = "Z2";
		private const string CausesValidationID = "Z3";
		private const string ValidationGroupID = "Z4";


		#region Server Events

		internal const string ServerEvent_ValueChanged = "ValueChanged";
		internal const string ServerEvent_InvalidValue = "InvalidValue";
		internal const string ServerEvent_EnterKeyPress = "EnterKeyPress";
		internal const string ServerEvent_CustomButtonClick = "CustomButtonClick";
		internal const string ServerEvent_TextChanged = "TextChanged";

		#endregion


		private TextEditorButtons _buttons;
		private TextEditorAutoPostBackFlags _autoPostBackFlags;
		private MultiLine _multiLine;

		private object _value;    // control state
		private string _persistantText;	// to be used as container for the Text property when in ViewState is disabled
		internal int _editType = 0;
		private int _hasButtons = 0; // -1, 0: not initialized, 1: initialized and does not equell to 1

		internal EventArgs invalidValue;
		internal int numericFactorState;
		internal bool UseHiddenDivWrapper;

		/// <summary>
		/// Constructor
		/// </summary>
		public WebTextEditor()
		{
			// The default tooltip is the "{0}" pattern. GetToolTip drops it for password fields.
			this.ToolTip = ToolTipDef;
		}

		#region Properties

		/// <summary>
		/// Indicates if the control is Read Only. Default: false.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_TextEditor_ReadOnly")]
		public bool ReadOnly
		{
			get { return RunBot.GetValue(ReadOnlyID, false); }
			set { RunBot.SetValue(ReadOnlyID, value); }
		}


		/// <summary>
		/// Enables or disables alt+digits for entering symbols
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_TextEditor_EnableAltPlusDigits")]
		public virtual bool EnableAltPlusDigits
		{
			get { return RunBot.GetValue(EnableAltPlusDigitsID, true); }
			set { RunBot.SetValue(EnableAltPlusDigitsID, value); }
		}

		/// <summary>
		/// Indicates if the Enter key press event is managed by the control. If the value is set to true the Enter key press on the control doesn't submit any postback. The ENTER key press is accessible on the client-side and also can be assigned to be handled on the server-side.
		/// </summary>
		[LocalizedDescription("LD_TextEditor_HideEnterKey")]
		[LocalizedCategory("LC_Behavior")]
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		public bool HideEnterKey
		{
			get { return RunBot.GetValue(HideEnterKeyID, false); }
			set { RunBot.SetValue(HideEnterKeyID, value); }
		}

		/// <summary>
		/// Sets the maximum number of characters that can be typed in a single line input.
		/// </summary>
		[DefaultValue(0)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_TextEditor_MaxLength")]
		[NotifyParentProperty(true)]
		public virtual int MaxLength
		{
			get { return RunBot.GetValue(MaxLengthID, 0); }
			set { RunBot.SetValue(MaxLengthID, value); }
		}


		/// <summary>
		/// Indicates if the editor control is focused when the page is loaded. Default: false.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_TextEditor_FocusOnInitialization")]
		[DefaultValue(false)]
		public bool FocusOnInitialization
		{
			get { return RunBot.GetValue(FocusOnInitializationID, false); }
			set { RunBot.SetValue(FocusOnInitializationID, value); }
		}

		/// <summary>
		/// CSS class for Focus state
		/// </summary>
		[LocalizedDescription("LD_TextEditor_FocusCssClass")]
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue("")]
		public string FocusCssClass
		{
			get { return RunBot.GetValue(FocusCssClassID, string.Empty); }
			set { RunBot.SetValue(FocusCssClassID, ValidateCss(value)); }
		}


		/// <summary>
		/// CSS class for hover state.
		/// </summary>
		[LocalizedDescription("LD_TextEditor_HoverCssClass")]
		[LocalizedCategory("LC_Behavior")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string HoverCssClass
		{
			get { return RunBot.GetValue(HoverCssClassID, string.Empty); }
			set { RunBot.SetValue(HoverCssClassID, ValidateCss(value)); }
		}

		/// <summary>
		/// CSS class for NullText.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue("")]
		[LocalizedDescription("LD_TextEditor_NullTextCssClass")]
		[NotifyParentProperty(true)]
		public string NullTextCssClass
		{
			get { return RunBot.GetValue(NullTextCssClassID, string.Empty); }
			set { RunBot.SetValue(NullTextCssClassID, ValidateCss(value)); }
		}

		/// <summary>
		/// Gets or sets the text displayed in the WebTextEditor when there is no data.
        /// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue("")]
		[LocalizedDescription("LD_TextEditor_NullText")]
		[NotifyParentProperty(true)]
		public string NullText
		{
			get { return RunBot.GetValue(NullTextID, string.Empty); }
			set { RunBot.SetValue(NullTextID, value); }
		}

        /// <summary>
        /// Gets or sets a value that indicates whether validation is performed when the associated control is clicked.
        /// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(false)]
		[LocalizedDescription("LD_TextEditor_CausesValidation")]
		[NotifyParentProperty(true)]
		public bool CausesValidation
		{
			get { return RunBot.GetValue(CausesValidationID, false); }
			set { RunBot.SetValue(CausesValidationID, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating which group of controls causes validation when it posts back to the server. 
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue("")]
		[LocalizedDescription("LD_TextEditor_ValidationGroup")]
		[NotifyParentProperty(true)]
		public string ValidationGroup
		{
			get { return RunBot.GetValue(ValidationGroupID, string.Empty); }
			set 
			{
				// A null group skips the check and is stored as is. Commas and either kind of
				// quote are rejected with ArgumentException.
				if( value != null )
				{
					if (value.IndexOf(',') >= 0 ||
						value.IndexOf('\"') >= 0 ||
						value.IndexOf('\'') >= 0)
					{
						string errorMessage = SR.GetString("LS_TextEditor_ValidationGroupException");
						throw new ArgumentException(errorMessage);
					}

				}
				RunBot.SetValue(ValidationGroupID, value); 
			}
		}

		/// <summary>
		/// Indicates if the value of the WebTextEditor can be null. Default: true.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(true)]
		[LocalizedDescription("LD_TextEditor_Nullable")]
		[NotifyParentProperty(true)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool Nullable
		{
			get { return RunBot.GetValue(NullableID, true); }
			set { RunBot.SetValue(NullableID, value); }
		}

		/// <summary>
		/// Apply a CSS class to the control
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[LocalizedDescription("LD_P_CssClass")]
		public string CssClass
		{
			get { return RunBot.GetValue(CssClassID, string.Empty); }
			set { RunBot.SetValue(CssClassID, ValidateCss(value)); }
		}



		/// <summary>
		/// Indicates the editor behavior related to display and user input.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(TextBoxMode.SingleLine)]
		[LocalizedDescription("LD_TextEditor_TextMode")]
		public virtual TextBoxMode TextMode
		{
			get { return (TextBoxMode)RunBot.GetValue(TextModeID, (int)0); }
			set { RunBot.SetValue(TextModeID, (int)value); }
		}

		/// <summary>
		/// Indicates the Horizontal align of the text within control
		/// </summary>
		[DefaultValue(HorizontalAlign.NotSet)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_TextEditor_HorizontalAlign")]
		[LocalizedCategory("LC_Appearance")]
		public virtual HorizontalAlign HorizontalAlign
		{
			get { return (HorizontalAlign)RunBot.GetValue(HorizontalAlignID, (int)0); }
			set { RunBot.SetValue(HorizontalAlignID, (int)value); }
		}

		/// <summary>
		/// Sets the behavior of the control when FOCUS is set.
		/// </summary>
		[DefaultValue(SelectionOnFocus.NotSet)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_TextEditor_SelectionOnFocus")]
		[LocalizedCategory("LC_Behavior")]
		public virtual SelectionOnFocus SelectionOnFocus
		{
			get { return (SelectionOnFocus)RunBot.GetValue(SelectionOnFocusID, (int)SelectionOnFocus.NotSet); }
			set { RunBot.SetValue(SelectionOnFocusID, (int)value); }
		}

		/// <summary>
		/// Gets or sets the tooltip for the WebTextEditor control. Default: "{0}".
		/// </summary>
		[DefaultValue(ToolTipDef)]
		[LocalizedDescription("LD_TextEditor_Tooltip")]
		[LocalizedCategory("LC_Behavior")]
		[NotifyParentProperty(true)]
		public override string ToolTip
		{
			get { return base.ToolTip; }
			set { base.ToolTip = value; }
		}

		internal string GetToolTip(TextBoxMode mode)
		{
			string s = this.ToolTip;
			// The default "{0}" tooltip is suppressed in password mode, so it returns empty. A
			// custom tooltip is still returned as is.
			if (mode == TextBoxMode.Password && s.Equals(ToolTipDef))
				return String.Empty;
			return s;
		}

		/// <summary>
		/// Indicates the color of the background of the control.
		/// </summary>
		[NotifyParentProperty(true), 
		Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}


		/// <summary>
		/// Indicates the color of the Text of the control.
		/// </summary>
		[NotifyParentProperty(true), 
		Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		/// <summary>
		/// Indicates the border color of the control.
		/// </summary>
		[NotifyParentProperty(true), 
		Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		public override Color BorderColor
		{
			get { return base.BorderColor; }
			set { base.BorderColor = value; }
		}

		/// <summary>
		/// Indicates the border width of the control.
		/// </summary>
		[NotifyParentProperty(true)]
		public override Unit BorderWidth
		{
			get { return base.BorderWidth; }
			set { base.BorderWidth = value; }
		}

		/// <summary>
		/// Indicates the border style of the control.
		/// </summary>
		[NotifyParentProperty(true)]
		public override BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}


		/// <summary>
		/// Provides the implementation of the Value property, so that the control becomes compatible with
		/// ExtendedControlAdapter.
		/// </summary>
		[LocalizedCategory("LC_Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("LD_TextEditor_Value")]
		[Bindable(true)]
		[TypeConverter(typeof(StringConverter))]
		public virtual object Value
		{
			get { return Text; }
			set
			{
				// Value is only a view of Text. Null becomes an empty string, and other objects
				// are stored by their ToString(), so reading Value back gives a string and not the
				// assigned object.
				Text = value == null ? "" : value.ToString();
				if (this.DesignMode)
				{
					UpdateDesigner(this, "Text");
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1024")]
		// Exposed for serialization
		protected virtual bool ShouldSerializeValue()
		{
			return this.ShouldSerializeText();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning disable 108
		public virtual void ResetValue()
		#pragma warning restore 108
		{
            Text = string.Empty;

			if (this.DesignMode)
			{
				UpdateDesigner(this, "Value");
			}
		}

		/// <summary>
		/// Gets/sets the displayed value of the control.
		/// </summary>
		[LocalizedDescription("LD_TextEditor_Text")]
		[LocalizedCategory("LC_Data")]
		public virtual string Text
		{
			get { return this.PersistantText; }
			set
			{
				// prepare value for the client
				if( value == null )
					value = string.Empty;
				else
				{
					// replace tab with space
					value = value.Replace('\t', ' ');

					// if not multiline, replace all newlines
					if( this._editType > 0 || this.TextMode != TextBoxMode.MultiLine)
						value = value.Replace("\r", string.Empty).Replace("\n", string.Empty);
				}

				this.PersistantText = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1024")]
		// Exposed for serialization
		protected virtual bool ShouldSerializeText()
		{
			return Text.Length > 0;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning disable 108
		public virtual void ResetText()
		#pragma warning restore 108
		{
            Text = string.Empty;

			if (this.DesignMode)
			{
				UpdateDesigner(this, "Text");
			}
		}


		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual string PersistantText
		{
			get
			{
				// The field wins over ViewState, so a value stored while view state was off
				// shadows any older ViewState entry.
				string s = _persistantText;
				if (s == null)
					s = this.ViewState["E"] as string;
				if (s != null)
					return s;
				return string.Empty;
			}
			set
			{
				// prepare value for the client
				if (value == null)
					value = string.Empty;
				else
				{
					// Edit types 4, 5 and 6 upper-case the text with the invariant culture before
					// storing, so the result does not depend on the server culture.
					switch (_editType)
					{
						case 4:
						case 5:
						case 6: // prepare for the client
							value = value.ToUpper(CultureInfo.InvariantCulture);
							break;
						default:
							break;
					}

				}

				// With view state off at run time, Text is kept only in the field for this request
				// and ViewState["E"] is left untouched; the value must come back from posted data
				// on the next request.
				if (!this.EnableViewState && !this.DesignMode)
				{
					// client script always owns Text in this configuration
					_persistantText = value;
					// Clearing value here is what keeps the ViewState write below from running in
					// this configuration.
					value = null;
				}

				if (value != null)
					this.ViewState["E"] = value;

				UpdateDesigner0();
			}
		}

		#endregion //Properties

		#region Sub-Objects

		#region ClientEvents

		/// <summary>
		/// Gets the instance of the <see cref="TextEditorClientEvents"/> class that represents the client-side events exposed by this control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("LD_P_ClientEvents")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedCategory("LC_Behavior")]
		[NotifyParentProperty(true)]
		public virtual TextEditorClientEvents ClientEvents
		{
			get
			{
				return (TextEditorClientEvents)GetClientEventsObject();
			}
		}

		/// <summary>
		/// Returns an instance of <see cref="ClientEventsBase"/>
		/// </summary>
		/// <returns>new instance of <see cref="ClientEventsBase"/></returns>
		protected override Framework.ClientEventsBase CreateClientEvents()
		{
			return new TextEditorClientEvents( this, this.IsTrackingViewState );
		}

		#endregion // ClientEvents

		#region AutoPostBackFlags



		/// <summary>
		/// Controls how the control fires the ValueChanged event, immediatelly on change or on Ontitle requires the control to be submitted.
		/// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("LD_WebTextEditor_AutoPostBackFlags")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedCategory("LC_Behavior")]
		[NotifyParentProperty(true)]
        public TextEditorAutoPostBackFlags AutoPostBackFlags
		{
			get
			{
				if (_autoPostBackFlags == null)
				{
					_autoPostBackFlags = new TextEditorAutoPostBackFlags(IsTrackingViewState);
				}

				return _autoPostBackFlags;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1024")]
		// Exposed for serialization
        protected bool ShouldSerializeAutoPostBackFlags()
		{
			// Serialized only if the flags object was ever created and holds a non-default
			// setting.
			return _autoPostBackFlags != null && !_autoPostBackFlags.IsEmpty;
		}

		[SuppressMessage("Microsoft.Design", "CA1024")]
		// Exposed for serialization
		[EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetAutoPostBackFlags()
		{
            // Reset only touches an existing, non-empty object, so it never creates the sub-object
            // just to clear it.
            if (ShouldSerializeAutoPostBackFlags())
			{
                AutoPostBackFlags.Reset();
			}
		}

		#endregion AutoPostBackFlags
		#region Buttons


		/// <summary>
		/// Gets an object that represents the buttons displayed int the upper-right corner of the control.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("LD_WebTextEditor_Buttons")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("LC_Appearance")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public virtual TextEditorButtons Buttons
		{
			get
			{
				if (_buttons == null)
				{
					_buttons = new TextEditorButtons(this, this.IsTrackingViewState);
				}

				return _buttons;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1024")]
		// Exposed for serialization
		protected bool ShouldSerializeButtons()
		{
			return _buttons != null && !_buttons.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning disable 108
		public void ResetButtons()
		#pragma warning restore 108
		{
			if (ShouldSerializeButtons())
			{
				Buttons.Reset();
			}
		}


		/// <summary>
		/// Gets an object that represents the MultiLine option of the control.
		/// </summary>
		[LocalizedDescription("LD_WebTextEditor_MultiLine")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("LC_Appearance")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public virtual MultiLine MultiLine
		{
			get
			{
				if (_multiLine == null)
					_multiLine = new MultiLine(this.IsTrackingViewState);

				return _multiLine;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1024")]
		// Exposed for serialization
		protected bool ShouldSerializeMultiLine()
		{
			return _multiLine != null && !_multiLine.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning disable 108
		public void ResetMultiLine()
		#pragma warning restore 108
		{
			if (ShouldSerializeMultiLine())
				this.MultiLine.Reset();
		}

		#endregion //Buttons
		#endregion //Sub-Objects


		internal double GetSpinDelta()
		{
			return RunBot.GetValue(SpinDeltaID, 1d);
		}

		internal bool GetSpinOnlyOneField()
		{
			return RunBot.GetValue(SpinOnlyOneFieldID, false);

		}


		#region Visibility/Enabled

		private int enabled0 = 0;
		internal bool Enabled0
		{
			get
			{
				// The Enabled property itself is recalled to take into account all parent
				// WebControls in addition to the root.
				Control c = this;
				// Result is cached in enabled0: 0 means not computed, 1 means enabled, -1 means
				// some WebControl ancestor, or this control, is disabled. The walk runs at most
				// once until Render resets the cache.
				while (enabled0 == 0)
				{
					// Reaching the root without finding a disabled WebControl means enabled.
					if (c == null)
					{
						enabled0 = 1;
						break;
					}

					// Non-WebControl parents have no Enabled property.
					WebControl wc = c as WebControl;
					if (wc != null)
					{
						// One disabled WebControl is enough. The loop then stops because enabled0
						// is no longer 0.
						if (!wc.Enabled)
							enabled0 = -1;
					}

					c = c.Parent;
				}

				return enabled0 < 0 ? false : true;
			}
		}

		#endregion //Visibility/Enabled


		//\\\\\ O B J E C T   S T A T E \\\\\

		
		internal bool setFocus;


		protected override Framework.RunBot CreateRunBot()
		{
			return new TextEditorRunBot(this);
		}

		protected override Framework.RendererBase CreateRenderer()
		{
			return new TextEditorRenderer();
		}

		#region ViewState persistence

		/// <summary>
		/// Saves additional view state related to the object.
		/// </summary>
		/// <returns>View state object to be saved.</returns>
		protected override object SaveAdditionalViewState()
		{
			// Each of the three sub-objects keeps its fixed slot (0 buttons, 1 autopostback flags,
			// 2 multiline). Null is returned when none of them saved anything, so nothing is
			// written for an unchanged control.
			bool dirty = false;
			object[] state = new object[3];
			if (_buttons != null)
			{
				if ((state[0] = ((IStateManager)_buttons).SaveViewState()) != null)
					dirty = true;
			}
			if (_autoPostBackFlags != null)
			{
				if ((state[1] = ((IStateManager)_autoPostBackFlags).SaveViewState()) != null)
					dirty = true;
			}
			if (_multiLine != null)
			{
				if ((state[2] = ((IStateManager)_multiLine).SaveViewState()) != null)
					dirty = true;
			}
			if (!dirty)
				return null;
			return state;
		}

		/// <summary>
		/// Loads additional view state from the view state object.
		/// </summary>
		/// <param name="savedState">View state content to load.</param>
		/// <remarks>Base class has member implementation which needs to be called as well.</remarks>
		protected override void LoadAdditionalViewState(object savedState)
		{
			object[] state = savedState as object[];
			// A missing or short array is ignored, so state of another shape loads nothing and
			// throws no exception.
			if (state == null || state.Length < 3)
				return;

			// Reading Buttons, AutoPostBackFlags or MultiLine here creates the sub-object on
			// demand before its state is loaded.
			if (state[0] != null)
				((IStateManager)(this.Buttons)).LoadViewState(state[0]);
			if (state[1] != null)
				((IStateManager)(this.AutoPostBackFlags)).LoadViewState(state[1]);
			if (state[2] != null)
				((IStateManager)(this.MultiLine)).LoadViewState(state[2]);
		}

		/// <summary>
		/// Start tracking state changes.
		/// </summary>
		protected override void TrackViewState()
		{
			// The sub-objects must track after base tracking starts, so that changes made after
			// this point are saved. Their getters create them if they do not exist yet.
			base.TrackViewState();

			// start tracking changes for any child subobject
			((IStateManager)(this.Buttons)).TrackViewState();
			((IStateManager)(this.AutoPostBackFlags)).TrackViewState();
			((IStateManager)(this.MultiLine)).TrackViewState();
		}

		#endregion // ViewState persistence

		#region Server events

		/// <summary>
		/// Occurs when the Value property is changed.
		/// </summary>
		[LocalizedDescription("LD_WebTextEditor_E_ValueChanged")]
		public event TextEditorValueChangedEventHandler ValueChanged
		{
			add { Events.AddHandler(ServerEvent_ValueChanged, value); }
			remove { Events.RemoveHandler(ServerEvent_ValueChanged, value); }
		}

		/// <summary>
		/// Occurs when the Text property is changed.
		/// </summary>
		[LocalizedDescription("LD_WebTextEditor_E_TextChanged")]
		public event EventHandler TextChanged
		{
			add { Events.AddHandler(ServerEvent_TextChanged, value); }
			remove { Events.RemoveHandler(ServerEvent_TextChanged, value); }
		}

		/// <summary>
		/// Occurs when Enter button is pressed when not in multiline, or ctrl+Enter is pressed in multiline.
		/// </summary>
		[LocalizedDescription("LD_WebTextEditor_E_EnterKeyPress")]
		public event TextEditorEnterKeyPressEventHandler EnterKeyPress
		{
			add { this.Events.AddHandler(ServerEvent_EnterKeyPress, value); }
			remove { this.Events.RemoveHandler(ServerEvent_EnterKeyPress, value); }
		}

		/// <summary>
		/// Event is fired when the CustomButtonClicked is raised
		/// </summary>
		[LocalizedDescription("LD_WebTextEditor_E_CustomButtonClick")]
		public event EventHandler CustomButtonClick
		{
			add { this.Events.AddHandler(ServerEvent_CustomButtonClick, value); }
			remove { this.Events.RemoveHandler(ServerEvent_CustomButtonClick, value); }
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		/// <param name="e">Event argument</param>
		protected internal virtual void OnValueChanged(TextEditorValueChangedEventArgs e)
		{
			TextEditorValueChangedEventHandler handler = this.Events[ServerEvent_ValueChanged] as TextEditorValueChangedEventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="TextChanged"/> event.
		/// </summary>
		/// <param name="e">Event argument</param>
		protected internal virtual void OnTextChanged(EventArgs e)
		{
			EventHandler handler = this.Events[ServerEvent_TextChanged] as EventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="EnterKeyPress"/> event.
		/// </summary>
		/// <param name="e">Event argument</param>
		protected internal virtual void OnEnterKeyPress(EventArgs e)
		{
			TextEditorEnterKeyPressEventHandler handler = this.Events[ServerEvent_EnterKeyPress] as TextEditorEnterKeyPressEventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="CustomButtonClick"/> event.
		/// </summary>
		/// <param name="e">Event argument</param>
		protected internal virtual void OnCustomButtonClick(EventArgs e)
		{
			EventHandler handler = this.Events[ServerEvent_CustomButtonClick] as EventHandler;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		#endregion // Server events

		internal bool HasButtons
		{
			get
			{
               
				// The result is cached in _hasButtons as 1 or -1 after the first read. Later
				// changes to button display or TextMode are ignored except in design mode, where
				// it is recomputed on every read.
				if (this._hasButtons == 0 || this.DesignMode)
				{
					// Buttons count only in single-line or password mode: MultiLine always yields
					// -1 even when spin or custom buttons are set.
					this._hasButtons = (this.Buttons.SpinButtonsDisplay != SpinButtonDisplay.None ||
						this.Buttons.CustomButtonDisplay != CustomButtonDisplay.None) &&
						TextMode != TextBoxMode.MultiLine
						? 1 : -1;
				}

				return this._hasButtons > 0;
          
		
			}
		}

		/// <summary>
		/// Causes the control to set FOCUS on itself.
		/// </summary>
		public override void Focus()
		{
			// Only sets a flag. No server-side focus call is made here.
			this.setFocus = true;
		}


		#region Infragistics Internal Methods

		internal string GetUrl(TextImageButton button, int type, int state)
		{
			return ((TextEditorRunBot)RunBot).GetUrl(button, type, state);
		}
        
		#region Rendering

		//\\\\\ R E N D E R I N G \\\\\

		protected override void Render(HtmlTextWriter writer)
		{
			// Resetting the cache means Enabled changes made before this render are seen by
			// Enabled0.
			this.enabled0 = 0; // clear its cache

			if (!this.DesignMode)
			{
				BeforeRenderToClient();
			}
			base.Render(writer);
		}

		#endregion //Rendering

		#region Control State

		//\\\\\ C O N T R O L   S T A T E \\\\\


		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// if ViewState or values were not persisted (except for 'Text') we want to
			// make sure to receive load-postback-data.
			if (this.Page != null && !this.DesignMode)
				this.Page.RegisterRequiresControlState(this);
		}

		protected override void LoadControlState(object savedState)
		{
			// Control state is exactly _value. Whatever object is saved comes back unchanged on
			// the next postback.
			this._value = savedState;

		}

		protected override object SaveControlState()
		{
			return this._value;
		}

		#endregion //Control State

		#region Events

		/// <summary>
		/// Processes posted back values.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void SetPostValue(string value)
		{
			// Posted text goes through Value, so it gets the same null, tab and newline rules as
			// Text.
			this.Value = value;
		}

		#endregion //Events

		#region Public Methods

		/// <summary>
		/// User text to send to client-side.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual string GetClientText()
		{
			return Text;
		}

		internal string ToClientString(char ch)
		{
			// Only backslash and double quote get a backslash prefix. Any other character is
			// returned as a one-character string.
			if (ch == '\\' || ch == '\"')
				return "\\" + ch;
			return ch.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Escapes every backslash and double quote with a backslash, for embedding in a
		/// double-quoted client string. Walks from the end so each insertion leaves the
		/// not-yet-visited indices unchanged; for example a\"b (4 chars) becomes a\\\"b (6 chars).
		/// A null string throws.
		/// </summary>
		internal string ToClientString(string s)
		{
			// Going backwards, the inserted backslash sits before index i and is never revisited,
			// so no character is escaped twice.
			for (int i = s.Length - 1; i >= 0; --i)
			{
				if (s[i] == '\\' || s[i] == '\"')
					s = s.Substring(0, i) + "\\" + s.Substring(i);
			}
			return s;
		}

		internal string ToElementValue(string s)
		{
			// HTML-encodes ampersands and double quotes only for a plain (_editType 0) multiline
			// editor. Any other text is returned unchanged.
			if (_editType == 0 && this.TextMode == TextBoxMode.MultiLine)
				s = s.Replace("&", "&amp;").Replace("\"", "&quot;");
			return s;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void BeforeRenderToClient()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void RenderProps(StringBuilder str)
		{
			str.Append(Text);
		}

		#endregion //Public Methods

		#region Designer

		internal void UpdateDesigner0()
		{
			if (DesignMode)
			{
				UpdateDesigner(this, "Text");
				UpdateDesigner(this, "Value");
				String[] propNames = GetExtraPropertiesToUpdate();
				int lim = propNames == null ? 0 : propNames.Length;
				// Counts down from the last name, so extra properties are notified in reverse
				// order. A null array notifies none.
				while (lim-- > 0)
					UpdateDesigner(this, propNames[lim]);
			}
		}

		protected virtual String[] GetExtraPropertiesToUpdate()
		{
			return null;
		}

		internal static void UpdateDesigner(WebControl control, String propName)
		{

			ISite site;
			// Outside a designer site there is nothing to notify, so the method returns without
			// doing anything.
			if ((site = control.Site) == null)
				return;
			object host = null;
			object service = site.GetService(typeof(IDesignerHost));
			if (service is IDesignerHost)
			{
				host = ((IDesignerHost)service).GetService(typeof(IComponentChangeService));
				if (host is IComponentChangeService)
				{
					// A null name notifies the change for the whole component rather than for one
					// property.
					MemberDescriptor memberDescriptor = propName == null
						? null
						: TypeDescriptor.GetProperties(control)[propName];
					((IComponentChangeService)host).OnComponentChanged(control, memberDescriptor, null, null);
				}
			}
		}

		#endregion //Designer

		#region CssClass
		internal static string ValidateCss(string css)
		{
			if (css != null)
			{
				// Commas and quotes throw NotSupportedException. Null passes through unchanged.
				// Every CSS class setter routes through here.
				if (css.IndexOf(',') >= 0 ||
					css.IndexOf('\"') >= 0 ||
					css.IndexOf('\'') >= 0)
				{
					string errorMessage = SR.GetString("LS_TextEditor_CssClassException");
					throw new NotSupportedException(errorMessage);
				}
			}
			return css;
		}
		#endregion //CssClass

		#endregion //Infragistics Internal Methods


		bool ISupportSpellCheck.EnableSpellChecking
		{
			get
			{
				// Spell checking is off for password fields and for any non-zero edit type.
				if (this.TextMode == TextBoxMode.Password
					|| this._editType > 0)
					return false;

				return true;
			}
		}

		string ISupportSpellCheck.ClientSideObjectDelegate
		{
			get { return "$find"; }
		}

		string ISupportSpellCheck.ClientSideGetTextDelegate
		{
			get
			{
				return "get_value";
			}
		}

		string ISupportSpellCheck.ClientSideSetTextDelegate
		{
			get
			{
				return "set_value";
			}
		}

		#region Explicit Implementation of Persistence.IPasswordContainer
		bool Framework.Persistence.IPasswordContainer.IsInPasswordMode()
		{
			return (this.TextMode == TextBoxMode.Password);
		}

		string[] Framework.Persistence.IPasswordContainer.GetPasswordProperty()
		{
			// Both names are listed because Value reads and writes the same text as Text.
			return new string[2] { "Text", "Value" };
		}
		#endregion
	}
}
