/*
 * Defines a tab item whose settings live in the base pane's string-keyed value store under short
 * IDs, plus a collection that holds these items. Each public property converts between its typed
 * value and that stored form, usually a string or an int with a default for the unset case. Adding
 * or inserting through the collection hands the item to the owning WebTab for template
 * instantiation; removal does not. Lookup by key scans the items in order and returns the first
 * match.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;

namespace Infragistics.Web.UI.LayoutControls
{
	/// <summary>
	/// Nearly every property reads and writes through GetValue/SetValue rather than fields, so the
	/// only per-instance fields are the lazily built css class holder and _isLast.
	/// </summary>
	public class ContentTabItem : AJAXContentPane
	{
		/// <summary>
		/// Stays null until TabCssClasses is first read, and ShouldSerializeTabCssClasses treats
		/// null as nothing to save.
		/// </summary>
		private TabItemCssClasses _tabCssClasses = null;

		/// <summary>
		/// These strings are the keys into the value store; renaming one means values stored under
		/// the old ID are no longer found.
		/// </summary>
		private const string MarginLeadingID = "ML";
		private const string MarginTrailingID = "MT";
		private const string NextRowID = "NR";
		private const string ImageUrlID = "IU";
		private const string ImageAlignmentID = "IAL";
		private const string ImageAltTextID = "IAT";
		private const string EnableLoadOnDemandUrlID = "LDU";
		

		private const string HoverImageUrlID = "HIU";		
		private const string SelectedImageUrlID = "SIU";
		private const string DisabledImageUrlID = "DIU";
		private const string ActiveImageUrlID = "AIU";

		internal bool _isLast = false;

		#region public properties

		#region overrides

		protected override int PropCount
		{
			get { return 13; }
		}

		/// <summary>
		/// Hidden from the designer and from IntelliSense while keeping the base behavior.
		/// </summary>
		[ Browsable(false), EditorBrowsable(EditorBrowsableState.Never) ]
		public override bool Visible
		{ 
			get { return base.Visible; }
			set { base.Visible = value; } 
		}

		[ Browsable(true), EditorBrowsable(EditorBrowsableState.Always) ]
		public override bool Enabled
		{ 
			// Stored under the shared Enabled ID, with true returned when nothing has been set.
			get { return this.GetValue(ContentPanePropertyIDs.Enabled, true); }
			set { this.SetValue(ContentPanePropertyIDs.Enabled, value); } 
		}

		[ 
			LocalizedCategory("LC_Appearance"), 
			LocalizedDescription("LD_ContentPane_P_FrameBorder"), 
			DefaultValue(DefaultableBoolean.False), 
			NotifyParentProperty(true)
		]
		public override DefaultableBoolean FrameBorder
		{
			// Read as an int and cast back to the enum, with False as the default when unset.
			get { return (DefaultableBoolean) this.GetValue<int>(FrameBorderID, (int)DefaultableBoolean.False); }
			set { this.SetValue(FrameBorderID,value); }
		}

		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_CssClass"), DefaultValue(""), NotifyParentProperty(true)]
		public new string CssClass
		{
			get { return base.CssClass; }
			set { base.CssClass = value; }
		}
		#endregion

		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_Text"), DefaultValue(""), NotifyParentProperty(true)]
		public string Text
		{
			// Reverses the setter's encoding, so a tab set to 'a<b' is stored as 'a%3Cb' and reads
			// back as 'a<b'; the text is kept under the Header ID.
			get
			{
				string text = this.GetValue(ContentPanePropertyIDs.Header, string.Empty);
				text = text.Replace("%3C", "<");	// escape '<' to prevent server side validation error
				return text;
			}
			set
			{
				// Null is stored as empty, so the getter's Replace always has a string to work on.
				if (value == null) value = string.Empty;
				value = value.Replace("<", "%3C");	// escape '<' to prevent server side validation error
				this.SetValue(ContentPanePropertyIDs.Header, value);
			}
		}

		[LocalizedCategory("LC_Behavior"), LocalizedDescription("LD_ContentTabItem_P_Hidden"), DefaultValue(false), NotifyParentProperty(true)]
		public bool Hidden 
		{ 
			get	{ return this.GetValue(ContentPanePropertyIDs.Hidden, false); } 
			set	{ this.SetValue(ContentPanePropertyIDs.Hidden, value); } 
		}

		[ 
			LocalizedCategory("LC_Behavior"), 
			LocalizedDescription("LD_ContentTabItem_P_EnableCloseButton"), 
			DefaultValue(DefaultableBoolean.NotSet), 
			NotifyParentProperty(true)
		]
		public DefaultableBoolean EnableCloseButton
		{
			// The enum is kept as an int; NotSet is returned when nothing has been stored.
			get { return (DefaultableBoolean) this.GetValue<int>(EnableCloseButtonID, (int)DefaultableBoolean.NotSet); }
			set { this.SetValue(EnableCloseButtonID, (int)value); }
		}
		
		[ 
			LocalizedCategory("LC_Behavior"), 
			LocalizedDescription("LD_ContentTabItem_P_AutoSize"), 
			DefaultValue(DefaultableBoolean.NotSet), 
			NotifyParentProperty(true)
		]
		public DefaultableBoolean AutoSize
		{
			get { return (DefaultableBoolean) this.GetValue<int>(AutoSizeID, (int)DefaultableBoolean.NotSet); }
			set { this.SetValue(AutoSizeID, (int)value); }
		}

		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_VisibleIndex"), DefaultValue(-1), NotifyParentProperty(true)]
		public int VisibleIndex
		{
			// Returns -1 when no index has been set.
			get	{ return this.GetValue(ContentPanePropertyIDs.VisibleIndex, -1); }
			set	{ this.SetValue(ContentPanePropertyIDs.VisibleIndex, value); }
		}

		[
			LocalizedCategory("LC_Appearance"),
			LocalizedDescription("LD_ContentTabItem_P_TabSize"),
			DefaultValue(typeof(Unit),""),
			NotifyParentProperty(true)
		]
		public Unit TabSize
		{
			get
			{
				// The size shares the Width ID. An empty string means no size and reads back as
				// Unit.Empty; anything else is parsed with invariant culture, so '120px' and '25%'
				// round-trip.
				string s = this.GetValue(ContentPanePropertyIDs.Width, string.Empty);
				return (s.Length>0) ? Unit.Parse(s, CultureInfo.InvariantCulture) : Unit.Empty;
			
			}
			set
			{
				string s = string.Empty;
				// Only positive pixel or percentage sizes are kept, truncated to whole numbers:
				// 120.7px is stored as '120px', 0.5% truncates to 0 and is stored as empty, and
				// other unit types such as em or point are stored as empty.
				if (!value.IsEmpty)
				{
					int i = (int)value.Value;
					if (i>0)
					{
						if (value.Type.Equals(UnitType.Pixel)) s = String.Format(CultureInfo.InvariantCulture, "{0}px", i);
						else if (value.Type.Equals(UnitType.Percentage)) s = String.Format(CultureInfo.InvariantCulture, "{0}%", i);
					}
				}
				
				this.SetValue(ContentPanePropertyIDs.Width, s);
			}
		}

		[LocalizedCategory("LC_Behavior"), LocalizedDescription("LD_ContentTabItem_P_Key"), DefaultValue(""), NotifyParentProperty(true)]
		public string Key
		{
			get { return this.GetValue(KeyID, string.Empty); }
			set 
			{
				if (value == null) value = string.Empty;

				// Any of these markup, quote or control characters makes the setter throw before
				// storing, so the previous key stays in place. The localized message is used when
				// there is one, and the built-in text otherwise.
				if (value.IndexOfAny(new char[] { '<', '>', '\'', '"', '&', '\n', '\t', '\r' }) >= 0)
				{
					string err = SR.GetString("LS_ContentTabItem_KeyException");
					if (err ==null || err.Length == 0) err = "Amper sign, new line, tab, greater, less and quote characters are not supported by the Key property";
					throw new System.Exception(err);
				}
				this.SetValue(KeyID, value); 
			}
		}

		[ LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_MarginLeading"), DefaultValue(typeof(Unit), ""), NotifyParentProperty(true)]
		public Unit MarginLeading
		{
			// The stored string is turned back into a Unit by ConvertToUnit, with Unit.Empty as
			// the fallback when nothing is stored.
			get	{ return Infragistics.Web.UI.Framework.ControlObject.ConvertToUnit(this.GetValue(MarginLeadingID, string.Empty), Unit.Empty, true); }
			// Only pixel units are kept: Unit.Pixel(4) is stored as '4px', while a percentage or
			// an empty unit stores empty and so reads back as Unit.Empty.
			set 
			{ 	this.SetValue(MarginLeadingID, value.IsEmpty || !value.Type.Equals(UnitType.Pixel) ? string.Empty : value.ToString(System.Globalization.CultureInfo.InvariantCulture) ); }
		}

		[ LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_MarginTrailing"), DefaultValue(typeof(Unit), ""), NotifyParentProperty(true)]
		public Unit MarginTrailing
		{
			// Follows the same pixel-only rule as MarginLeading, under its own ID.
			get	{ return Infragistics.Web.UI.Framework.ControlObject.ConvertToUnit(this.GetValue(MarginTrailingID, string.Empty), Unit.Empty, true); }
			set 
			{	this.SetValue(MarginTrailingID, value.IsEmpty || !value.Type.Equals(UnitType.Pixel) ? string.Empty : value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		}

		[ LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_NextRow"), DefaultValue(false), NotifyParentProperty(true)]
		public bool NextRow
		{
			get { return this.GetValue(NextRowID, false); }
			set	{ this.SetValue(NextRowID, value); }
		}

		[ LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_ImageAlignment"), DefaultValue(TabImageAlignment.Leading), NotifyParentProperty(true)]
		public TabImageAlignment ImageAlignment
		{
			// Kept as an int, with Leading returned when unset.
			get	{ return (TabImageAlignment)this.GetValue<int>(ImageAlignmentID, (int)TabImageAlignment.Leading); }
			set	{ this.SetValue(ImageAlignmentID, (int)value); }
		}

		[ LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_ContentTabItem_P_ImageAltText"), DefaultValue(""), NotifyParentProperty(true)]
		public string ImageAltText
		{
			get	{ return this.GetValue(ImageAltTextID, string.Empty); }
			set	{ this.SetValue(ImageAltTextID, value); }
		}

		/// <summary>
		/// This image URL property and the four below each store their string unchanged under their
		/// own ID, and read back as empty when unset.
		/// </summary>
		[ 
			UrlProperty(),
			Editor("Infragistics.Web.UI.Design.CollectionObjectUrlEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
			LocalizedCategory("LC_Appearance"),
			LocalizedDescription("LD_ContentTabItem_P_ImageUrl"),
			DefaultValue(""),
			NotifyParentProperty(true)
		]
		public string ImageUrl
		{
			get { return this.GetValue(ImageUrlID, string.Empty); }
			set { this.SetValue(ImageUrlID, value); }
		}

		[ 
			UrlProperty(),
			Editor("Infragistics.Web.UI.Design.CollectionObjectUrlEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
			LocalizedCategory("LC_Appearance"),
			LocalizedDescription("LD_ContentTabItem_P_HoverImageUrl"),
			DefaultValue(""),
			NotifyParentProperty(true)
		]
		public string HoverImageUrl
		{
			get { return this.GetValue(HoverImageUrlID, string.Empty); }
			set { this.SetValue(HoverImageUrlID, value); }
		}

		[ 
			UrlProperty(),
			Editor("Infragistics.Web.UI.Design.CollectionObjectUrlEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
			LocalizedCategory("LC_Appearance"),
			LocalizedDescription("LD_ContentTabItem_P_SelectedImageUrl"),
			DefaultValue(""),
			NotifyParentProperty(true)
		]
		public string SelectedImageUrl
		{
			get { return this.GetValue(SelectedImageUrlID, string.Empty); }
			set { this.SetValue(SelectedImageUrlID, value); }
		}

		[ 
			UrlProperty(),
			Editor("Infragistics.Web.UI.Design.CollectionObjectUrlEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
			LocalizedCategory("LC_Appearance"),
			LocalizedDescription("LD_ContentTabItem_P_DisabledImageUrl"),
			DefaultValue(""),
			NotifyParentProperty(true)
		]
		public string DisabledImageUrl
		{
			get { return this.GetValue(DisabledImageUrlID, string.Empty); }
			set { this.SetValue(DisabledImageUrlID, value); }
		}

		[ 
			UrlProperty(),
			Editor("Infragistics.Web.UI.Design.CollectionObjectUrlEditor,Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
			LocalizedCategory("LC_Appearance"),
			LocalizedDescription("LD_ContentTabItem_P_ActiveImageUrl"),
			DefaultValue(""),
			NotifyParentProperty(true)
		]
		public string ActiveImageUrl
		{
			get { return this.GetValue(ActiveImageUrlID, string.Empty); }
			set { this.SetValue(ActiveImageUrlID, value); }
		}

		[ 
			LocalizedCategory("LC_Behavior"), 
			LocalizedDescription("LD_ContentTabItem_P_EnableLoadOnDemandUrl"), 
			DefaultValue(DefaultableBoolean.NotSet), 
			NotifyParentProperty(true)
		]
		public DefaultableBoolean EnableLoadOnDemandUrl
		{
			// Kept as an int, with NotSet returned when nothing has been stored.
			get { return (DefaultableBoolean) GetValue<int>(EnableLoadOnDemandUrlID, (int)DefaultableBoolean.NotSet); }
			set { this.SetValue(EnableLoadOnDemandUrlID, (int)value); }
		}

		[ 
			PersistenceMode(PersistenceMode.InnerProperty),
			LocalizedCategory("LC_Appearance"),
			LocalizedDescription("LD_ContentTabItem_P_TabCssClasses"),
			TypeConverter(typeof(ExpandableObjectConverter)),
			NotifyParentProperty(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public TabItemCssClasses TabCssClasses
		{
			get
			{
				// Built on first read with this item as owner, and the same instance is returned
				// afterward.
				if (_tabCssClasses == null)
					_tabCssClasses = new TabItemCssClasses(this, null);

				return _tabCssClasses;
			}
		}
		#endregion

		#region methods

		#region Reset
		/// <summary>
		/// Serialization hook: the css classes are written only when the holder exists and reports
		/// data.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeTabCssClasses()
		{
			return _tabCssClasses != null && !_tabCssClasses.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTabCssClasses()
		{
			// Skipping this when nothing is set also avoids creating the holder just to clear it,
			// since reading TabCssClasses would build one.
			if (ShouldSerializeTabCssClasses()) TabCssClasses.Reset();
		}

		#endregion

		/// <summary>
		/// Gives other types in the assembly direct access to the base string store by ID, with
		/// empty as the default read.
		/// </summary>
		internal string GetSubValue(string id)
		{
			return base.GetValue(id, string.Empty);
		}

		internal void SetSubValue(string id, string val)
		{
			base.SetValue(id, val);
		}
		#endregion
	}

	/// <summary>
	/// Typed wrapper over LayoutPaneCollection. Add and Insert route through FixTemplate, so a
	/// tab's templates are instantiated as soon as it joins a WebTab.
	/// </summary>
	public class TabItemCollection : LayoutPaneCollection	
	{
		/// <summary>
		/// Null when the collection's main control is not a WebTab, which turns FixTemplate into a
		/// no-op.
		/// </summary>
		internal WebTab WebTab { get { return this.ControlMain as WebTab; } }

		public ContentTabItem Add()
		{
			// The cast throws InvalidCastException if CreateLayoutPane returns another pane type;
			// the new tab is appended at the end.
			ContentTabItem tab = (ContentTabItem)CreateLayoutPane();
			this.Add(tab);
			return tab;
		}

		public void Add(ContentTabItem tabItem) 
		{
			this.InternalAdd(tabItem);
			// Runs after InternalAdd, so the tab is already in the collection when its templates
			// are instantiated.
			this.FixTemplate(tabItem);
		}

		public void Insert(int index, ContentTabItem tabItem) 
		{
			base.InternalInsert(index, tabItem);
			this.FixTemplate(tabItem);
		}

		public void Remove(ContentTabItem tabItem) 
		{
			// Unlike Add and Insert, no template step runs here.
			base.Remove(tabItem);
		}

		private void FixTemplate(ContentTabItem tab)
		{
			WebTab tabsControl = this.WebTab;
			if (tabsControl == null) return;

			// The marker is set only around the InstantiateTemplates call and cleared straight
			// after, so it points at this tab for that one call.
			tabsControl._itemToInstantiate = tab;
			tabsControl.InstantiateTemplates();
			tabsControl._itemToInstantiate = null;
		}

		public int IndexOf(ContentTabItem tabItem) 
		{
			return base.IndexOf(tabItem);
		}

		public bool Contains(ContentTabItem tabItem) 
		{
			return base.Contains(tabItem);
		}

		public ContentTabItem this[int index]  
		{
			get { return (ContentTabItem)base[index]; }
			set { base[index] = value; }
		}

		public ContentTabItem FindTabFromKey(string key)
		{
			// A null or empty key returns null without scanning. Otherwise the first item whose
			// key matches exactly, case-sensitive, is returned, so with duplicate keys the later
			// items are never found.
			if (!string.IsNullOrEmpty(key))
				foreach(ContentTabItem item in this)
				{
					if (item.Key.Equals(key)) return item;
				}
			return null;
		}
	}
}
