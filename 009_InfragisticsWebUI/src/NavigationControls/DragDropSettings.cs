using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI;

namespace Infragistics.Web.UI.NavigationControls
{
	/// <summary>
	/// Settings which configure the drag drop behavior of the WebDataTree control.
	/// </summary>
	public class DragDropSettings
	{
		/// <summary>
		/// Each key names one slot in the control's RunBot state bag, so every key must stay unique
		/// across all settings objects that share the same WebDataTree. Changing a key loses any
		/// value stored under the old one.
		/// </summary>
		private const string AllowDropID = "T14";
		private const string EnableDragDropID = "T13";
		private const string EnableExpandOnDropID = "D01";
		private const string ExpandDelayID = "D02";
		private const string DragMarkupCssClassID = "D03";
		private const string DropTargetCssClassID = "D04";

		/// <summary>
		/// The indicator is created once with this settings object and is never replaced, so the
		/// DropIndicator property always returns the same instance.
		/// </summary>
		private DropIndicator _dropIndicator;
		/// <summary>
		/// Every property reads and writes through this control's RunBot, so this object holds no
		/// state of its own. Two DragDropSettings built on the same control see the same values.
		/// </summary>
		private WebDataTree _control;

		/// <summary>
		/// Initializes a new instance of the DragDropSettings class.
		/// </summary>
		/// <param name="control"></param>
		public DragDropSettings(WebDataTree control)
		{
			_control = control;
			_dropIndicator = new DropIndicator(control);
		}

		#region EnableDragDrop

		/// <summary>
		/// Gets or sets a value indicating whether the nodes can be dragged and dropped.
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DT_P_EnableDragDrop")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue(false)]
		public bool EnableDragDrop
		{
			get
			{
				// The second argument is the value returned when nothing is stored. It has to
				// match DefaultValue and the check in IsEmpty, or the designer will treat an
				// unchanged value as modified.
				return _control.RunBot.GetValue(EnableDragDropID, false);
			}
			set
			{
				_control.RunBot.SetValue(EnableDragDropID, value);
			}
		}

		#endregion // EnableDragDrop

		#region AllowDrop

		/// <summary>
		/// Gets or sets a value indicating whether nodes can
		/// be dropped onto the control.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DT_P_AllowDrop")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool AllowDrop
		{
			get
			{
				return _control.RunBot.GetValue(AllowDropID, false);
			}
			set
			{
				_control.RunBot.SetValue(AllowDropID, value);
			}
		}

		#endregion // AllowDrop

		#region EnableDropInsertion

		/// <summary>
		/// Gets or sets a value indicating whether
		/// the user will be able to insert nodes between
		/// other nodes during a drop event.
		/// </summary>
		[DefaultValue(true)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_DT_P_EnableDropInsertion")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty(true)]
		public bool EnableDropInsertion
		{
			get
			{
				// This setting is keyed by the number 10 rather than by a string constant, so it
				// lives in a separate key space from the string IDs above.
				return _control.RunBot.GetValue(10, true);
			}
			set
			{
				_control.RunBot.SetValue(10, value);
			}
		}

		#endregion // EnableDropInsertion

		#region EnableExpandOnDrop

		/// <summary>
		/// Gets or sets a value indicating whether
		/// nodes will be expanded during a drop event.
		/// </summary>
		[LocalizedDescription("LD_DT_P_EnableExpandOnDrop")]
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty(true)]
		public bool EnableExpandOnDrop
		{
			get
			{
				return _control.RunBot.GetValue(EnableExpandOnDropID, true);
			}
			set
			{
				_control.RunBot.SetValue(EnableExpandOnDropID, value);
			}
		}

		#endregion // EnableExpandOnDrop

		#region DragDropMode

		/// <summary>
		/// Gets or sets a value which indicates
		/// whether drag drop will start with a
		/// single node, or a set of selected nodes.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_P_DragMode")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DefaultValue(DragDropMode.Default)]
		public DragDropMode DragDropMode
		{
			get
			{
				// The stored value comes back untyped and is cast to the enum here. The number 11
				// is the key for this setting and must not collide with the key used by
				// EnableDropInsertion.
				return (DragDropMode)_control.RunBot.GetValue(11, DragDropMode.Default);
			}
			set
			{
				_control.RunBot.SetValue(11, value);
			}
		}

		#endregion // DragDropMode

		#region DragMarkupCssClass

		/// <summary>
		/// Gets or sets the css class which is applied to the drag drop markup.
		/// </summary>
		[LocalizedDescription("LD_DT_DDS_P_DragMarkupCssClass")]
		[DefaultValue("")]
		[Browsable(true)]
		[LocalizedCategory("LC_Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty(true)]
		public string DragMarkupCssClass
		{
			get
			{
				return _control.RunBot.GetValue(DragMarkupCssClassID, "");
			}
			set
			{
				_control.RunBot.SetValue(DragMarkupCssClassID, value);
			}
		}

		#endregion // DragMarkupCssClass

		#region DropTargetCssClass

		/// <summary>
		/// Gets or sets the css class which is applied to the drop panel on drop.
		/// </summary>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Browsable(true)]
		[LocalizedDescription("LD_DT_DDS_P_DropTargetCssClass")]
		[LocalizedCategory("LC_Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string DropTargetCssClass
		{
			get
			{
				return _control.RunBot.GetValue(DropTargetCssClassID, "");
			}
			set
			{
				_control.RunBot.SetValue(DropTargetCssClassID, value);
			}
		}

		#endregion // DropTargetCssClass

		#region ExpandDelay

		/// <summary>
		/// Gets or sets the time to wait (in milliseconds)
		/// before expanding a tree node during a drag drop action.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue(1000)]
		[NotifyParentProperty(true)]
		[Browsable(true)]
		[LocalizedDescription("LD_DT_DDS_P_ExpandDelay")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public int ExpandDelay
		{
			get
			{
				// The fallback of 1000 milliseconds matches both DefaultValue(1000) and the
				// comparison in IsEmpty. All three must change together.
				return _control.RunBot.GetValue(ExpandDelayID, 1000);
			}
			set
			{
				_control.RunBot.SetValue(ExpandDelayID, value);
			}
		}

		#endregion // ExpandDelay

		#region DropIndicator

		/// <summary>
		/// Returns an object which defines the settings for the drop indicator.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_DT_P_DropIndicator")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public DropIndicator DropIndicator
		{
			get
			{
				return _dropIndicator;
			}
		}

		#endregion // DropIndicator

		#region IsEmpty

		/// <summary>
		/// Used internally by the designers to determine if the DragDropSettings has been modified.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get
			{
				// This is true only when every property still equals its fallback, and the nested
				// indicator is also unmodified. A property added later must be added here too, or
				// designer persistence will miss it.
				return
					this.EnableDragDrop == false
					&& this.AllowDrop == false
					&& this.EnableDropInsertion == true
					&& this.EnableExpandOnDrop == true
					&& this.DragDropMode == DragDropMode.Default
					&& this.DragMarkupCssClass == String.Empty
					&& this.DropTargetCssClass == String.Empty
					&& this.ExpandDelay == 1000
					&& this.DropIndicator.IsEmpty;
			}
		}

		#endregion // IsEmpty

		#region ToString

		/// <summary>
		/// Returns a string representation of the DragDropSettings object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// This returns an empty string when nothing is set and the localized "has data" text
			// otherwise. It gives the designer's property grid a short summary rather than listing
			// the actual values.
			if (this.IsEmpty)
			{
				return String.Empty;
			}
			else
			{
				return SR.GetString("LD_HasData");
			}
		}

		#endregion // ToString
	}

	/// <summary>
	/// The object which defines the settings for the DropIndicator.
	/// </summary>
	public class DropIndicator
	{
		private const string VisibleID = "DI01";
		private const string InsertBeforeTextFormatStringID = "DI02";
		private const string InsertAfterTextFormatStringID = "DI03";
		private const string InsertBetweenTextFormatStringID = "DI04";
		private const string MoveToTextFormatStringID = "DI05";
		private const string CopyToTextFormatStringID = "DI06";
		private const string CssClassID = "DI07";

		/// <summary>
		/// The indicator's values live in the same RunBot as the parent settings. Its "DI" keys
		/// must therefore not collide with the "T" or "D" keys used there.
		/// </summary>
		WebDataTree _control;

		/// <summary>
		/// Initializes a new instance of the DropIndicator class.
		/// </summary>
		/// <param name="control"></param>
		public DropIndicator(WebDataTree control)
		{
			_control = control;
		}

		#region Visible

		/// <summary>
		/// Gets or sets a value indicating whether
		/// the Drop Indicator is visible.
		/// </summary>
		[LocalizedDescription("LD_DT_DDS_P_ShowDropIndicator")]
		[NotifyParentProperty(true)]
		[DefaultValue(true)]
		[LocalizedCategory("LC_Appearance")]
		[Browsable(true)]
		public bool Visible
		{
			get
			{
				return _control.RunBot.GetValue(VisibleID, true);
			}
			set
			{
				_control.RunBot.SetValue(VisibleID, value);
			}
		}

		#endregion // Visible

		#region CssClass

		/// <summary>
		/// Gets or sets the css class which will be applied to the drop indicator.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Browsable(true)]
		[LocalizedDescription("LD_DT_DDS_P_DropIndicatorCssClass")]
		[LocalizedCategory("LC_Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string CssClass
		{
			get
			{
				return _control.RunBot.GetValue(CssClassID, "");
			}
			set
			{
				_control.RunBot.SetValue(CssClassID, value);
			}
		}

		#endregion // CssClass

		#region InsertBeforeTextFormatString

		/// <summary>
		/// Gets or sets the insert before format string.
		/// </summary>
		[Browsable(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[LocalizedDefaultValue("LD_DT_DD_P_DropIndicatorInsertBeforeTextFormatString")]
		[LocalizedDescription("LD_DT_DI_D_InsertBeforeTextFormatString")]
		[LocalizedCategory("LC_Appearance")]
		[NotifyParentProperty(true)]
		public string InsertBeforeTextFormatString
		{
			get
			{
				// When nothing is stored, the default is the localized resource string, so the
				// result can differ by the current UI culture.
				return _control.RunBot.GetValue(InsertBeforeTextFormatStringID, SR.GetString("LD_DT_DD_P_DropIndicatorInsertBeforeTextFormatString"));
			}
			set
			{
				_control.RunBot.SetValue(InsertBeforeTextFormatStringID, value);
			}
		}

		#endregion // InsertBeforeTextFormatString

		#region InsertAfterTextFormatString

		/// <summary>
		/// Gets or sets the insert after format string.
		/// </summary>
		[LocalizedDefaultValue("LD_DT_DD_P_DropIndicatorInsertAfterTextFormatString")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Browsable(true)]
		[LocalizedDescription("LD_DT_DI_D_InsertAfterTextFormatString")]
		[LocalizedCategory("LC_Appearance")]
		public string InsertAfterTextFormatString
		{
			get
			{
				return _control.RunBot.GetValue(InsertAfterTextFormatStringID, SR.GetString("LD_DT_DD_P_DropIndicatorInsertAfterTextFormatString"));
			}
			set
			{
				_control.RunBot.SetValue(InsertAfterTextFormatStringID, value);
			}
		}

		#endregion // InsertAfterTextFormatString

		#region InsertBetweenTextFormatString

		/// <summary>
		/// Gets or sets the insert between format string.
		/// </summary>
		[LocalizedDefaultValue("LD_DT_DD_P_DropIndicatorInsertBetweenTextFormatString")]
		[LocalizedCategory("LC_Appearance")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Browsable(true)]
		[LocalizedDescription("LD_DT_DI_D_InsertBetweenTextFormatString")]
		public string InsertBetweenTextFormatString
		{
			get
			{
				return _control.RunBot.GetValue(InsertBetweenTextFormatStringID, SR.GetString("LD_DT_DD_P_DropIndicatorInsertBetweenTextFormatString"));
			}
			set
			{
				_control.RunBot.SetValue(InsertBetweenTextFormatStringID, value);
			}
		}

		#endregion // InsertBetweenTextFormatString

		#region MoveToTextFormatString

		/// <summary>
		/// Gets or sets the move to text format string.
		/// </summary>
		[Browsable(true)]
		[LocalizedDescription("LD_DT_DI_D_MoveToTextFormatString")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[LocalizedDefaultValue("LD_DT_DD_P_DropIndicatorMoveToTextFormatString")]
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Appearance")]
		public string MoveToTextFormatString
		{
			get
			{
				return _control.RunBot.GetValue(MoveToTextFormatStringID, SR.GetString("LD_DT_DD_P_DropIndicatorMoveToTextFormatString"));
			}
			set
			{
				_control.RunBot.SetValue(MoveToTextFormatStringID, value);
			}
		}

		#endregion // MoveToTextFormatString

		#region CopyToTextFormatString

		/// <summary>
		/// Gets or sets the copy to text format string.
		/// </summary>
		[PersistenceMode(PersistenceMode.Attribute)]
		[LocalizedCategory("LC_Appearance")]
		[NotifyParentProperty(true)]
		[LocalizedDefaultValue("LD_DT_DD_P_DropIndicatorCopyToTextFormatString")]
		[LocalizedDescription("LD_DT_DI_D_CopyToTextFormatString")]
		[Browsable(true)]
		public string CopyToTextFormatString
		{
			get
			{
				return _control.RunBot.GetValue(CopyToTextFormatStringID, SR.GetString("LD_DT_DD_P_DropIndicatorCopyToTextFormatString"));
			}
			set
			{
				_control.RunBot.SetValue(CopyToTextFormatStringID, value);
			}
		}

		#endregion // CopyToTextFormatString

		#region IsEmpty

		/// <summary>
		/// Used internally by the designers to determine if the Drop Indicator has been modified.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get
			{
				// The comparison is against the resource strings for the current culture. A value
				// that was saved under one culture can stop counting as empty when the culture
				// changes.
				return
					this.Visible == true
					&& this.CssClass == String.Empty
					&& this.InsertBeforeTextFormatString == SR.GetString("LD_DT_DD_P_DropIndicatorInsertBeforeTextFormatString")
					&& this.InsertAfterTextFormatString == SR.GetString("LD_DT_DD_P_DropIndicatorInsertAfterTextFormatString")
					&& this.InsertBetweenTextFormatString == SR.GetString("LD_DT_DD_P_DropIndicatorInsertBetweenTextFormatString")
					&& this.MoveToTextFormatString == SR.GetString("LD_DT_DD_P_DropIndicatorMoveToTextFormatString")
					&& this.CopyToTextFormatString == SR.GetString("LD_DT_DD_P_DropIndicatorCopyToTextFormatString");
			}
		}

		#endregion // IsEmpty

		#region ToString

		/// <summary>
		/// Returns a string representation of the DropIndicator object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (this.IsEmpty)
			{
				return String.Empty;
			}
			else
			{
				return SR.GetString("LD_HasData");
			}
		}

		#endregion // ToString
	}
}
