using System;
using System.Collections.Generic;
using System.Text;

using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Linq;

using Infragistics.Web;
using Infragistics.Web.Framework;
using Infragistics.Web.Util;
using Infragistics.Web.UI;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.Resources.UI;
using Infragistics.Collections;
using System.Drawing.Design;
using System.Xml;
using Infragistics.Web.UI.Framework.AppStyling;

namespace Infragistics.Web.UI.GridControls
{
	/// <summary>
	/// Behavior that adds row selectors to the grid.
	/// </summary>
	[LocalizedDisplayName("BHVR_RowSelectors"), LocalizedDescription("BHVRD_RowSelectors")]
	public class RowSelectors : Infragistics.Web.UI.GridControls.GridBehavior, 
	IRowSelectorsBehavior, IInheritableBehavior
	{
		#region Private

		internal const string BehaviorName = "RowSelectors";

		/// <summary>
		/// Keys under which the CSS class and option values are kept in the behavior's state; they
		/// must stay distinct within this behavior, including "RS4" below.
		/// </summary>
		private const string ROWSELECTORCSSCLASS = "RS0";
		private const string HEADERROWSELECTORCSSCLASS = "RS1";
		private const string FOOTERROWSELECTORCSSCLASS = "RS2";		
		private const string ROWNUMBERING = "RS3";  
		private Infragistics.Web.UI.GridControls.GridBehaviorEvents.BeforeHeaderCaptionsXslRenderHandler
			_beforeHeaderCaptionsXslRender;
		private Infragistics.Web.UI.GridControls.GridBehaviorEvents.BeforeRecordItemsXslRenderHandler
			_beforeRecordItemsXslRender;
		private Infragistics.Web.UI.GridControls.GridBehaviorEvents.BeforeFooterCaptionsXslRenderHandler
			_beforeFooterCaptionsXslRender;
        private GridBehaviorEvents.CreateCustomTemplateHandler _createCustomTemplate;
		private GridBehaviorEvents.BeforeClientRecordTemplateRenderingEventHandler _beforeClientRecordTemplateRendering;

		/// <summary>
		/// One entry for each style role, in the order of the indexes passed to ResolveCssClass: 0
		/// record selector, 1 header, 2 footer. GetRoleCount must return this length.
		/// </summary>
		private RoleInfo[] _roleInfos = new RoleInfo[] {
			new RoleInfo("RowSelector", 9, null, 0),
			new RoleInfo("HeaderRowSelector", -1, null, 100),
			new RoleInfo("FooterRowSelector", -1, null, 100),
		};

        #endregion // Private

		#region Constructor
		/// <summary>
		/// Constructor for the RowSelector class.
		/// </summary>
		public RowSelectors() :
			base()
		{
		}

		#endregion // Constructor

        /// <summary>
        /// Handlers left from an earlier load are detached before fresh ones are attached, so a
        /// repeated load never leaves two copies that would render two selector cells in a row.
        /// </summary>
        protected override void OnLoad()
        {
			#region Remove priority event hooks

			if (this._beforeHeaderCaptionsXslRender != null)
				this.Grid.BehaviorEvents.RemovePriorityEvent(
					this._beforeHeaderCaptionsXslRender, 
					1);

			if (this._beforeRecordItemsXslRender != null)
				this.Grid.BehaviorEvents.RemovePriorityEvent(
					this._beforeRecordItemsXslRender, 
					1);
			if (this._beforeFooterCaptionsXslRender != null)
				this.Grid.BehaviorEvents.RemovePriorityEvent(
					this._beforeFooterCaptionsXslRender, 
					1);
			#endregion // Remove priority event hooks

            if (_createCustomTemplate != null)
            {
                Grid.BehaviorEvents.CreateCustomTemplates -= _createCustomTemplate;
            }

			// The client template handler is attached only if it isn't attached yet, so it stays
			// hooked through repeated loads without being duplicated.
			if (null == this._beforeClientRecordTemplateRendering)
			{ 
				this._beforeClientRecordTemplateRendering = new GridBehaviorEvents.BeforeClientRecordTemplateRenderingEventHandler(BehaviorEvents_BeforeClientRecordTemplateRendering);
				this.Grid.BehaviorEvents.BeforeClientRecordTemplateRendering += this._beforeClientRecordTemplateRendering;
			}

			#region Add priority event hooks
			// Assigning the field inside the call keeps a reference to the exact delegate, which
			// is needed later to remove it at priority 1.
			this.Grid.BehaviorEvents.AddPriorityEvent(this._beforeHeaderCaptionsXslRender =
				new GridBehaviorEvents.BeforeHeaderCaptionsXslRenderHandler(
					this.RenderHeaderXsl), 1);
			this.Grid.BehaviorEvents.AddPriorityEvent(this._beforeRecordItemsXslRender =
				new GridBehaviorEvents.BeforeRecordItemsXslRenderHandler(
					this.RenderRecordXsl), 1);
			this.Grid.BehaviorEvents.AddPriorityEvent(this._beforeFooterCaptionsXslRender =
				new GridBehaviorEvents.BeforeFooterCaptionsXslRenderHandler(
					this.RenderFooterXsl), 1);

			 Grid.BehaviorEvents.CreateCustomTemplates += _createCustomTemplate = new
				GridBehaviorEvents.CreateCustomTemplateHandler(RenderTemplates);
			#endregion // Add priority event hooks
        }

		/// <summary>
		/// Adds the selector column to the client-side row template so rows built in the browser
		/// line up with rows rendered on the server. On IE the cell gets an empty comment so it
		/// isn't left with no content.
		/// </summary>
		void BehaviorEvents_BeforeClientRecordTemplateRendering(object sender, StringBuilderEventArgs e)
		{
            StyleBot styleBot = Grid.RunBot.StyleBot;
			e.StrBuilder.Append(string.Format("<th class='{0} '>{1}</th>", styleBot.GetStyleClassString("RowSelector"), Grid.RunBot.UserAgent.IsIE ? "<!---->" : ""));
		}

        /// <summary>
        /// Every hook is removed and its field nulled, so a later OnLoad doesn't try to remove
        /// delegates that are already gone.
        /// </summary>
        protected override void OnUnload()
        {
			#region Remove priority event hooks
			if (this._beforeHeaderCaptionsXslRender != null)
            {
				this.Grid.BehaviorEvents.RemovePriorityEvent(
					this._beforeHeaderCaptionsXslRender, 
					1);
                this._beforeHeaderCaptionsXslRender = null;
            }

			if (this._beforeRecordItemsXslRender != null)
            {
				this.Grid.BehaviorEvents.RemovePriorityEvent(
					this._beforeRecordItemsXslRender, 
					1);
                this._beforeRecordItemsXslRender = null;
            }
			if (this._beforeFooterCaptionsXslRender != null)
            {
				this.Grid.BehaviorEvents.RemovePriorityEvent(
					this._beforeFooterCaptionsXslRender, 
					1);
                this._beforeFooterCaptionsXslRender = null;
            }
            
            if (_createCustomTemplate != null)
            {
                Grid.BehaviorEvents.CreateCustomTemplates -= _createCustomTemplate;
                _createCustomTemplate = null;
            }
			if (this._beforeClientRecordTemplateRendering != null)
			{
				this.Grid.BehaviorEvents.BeforeClientRecordTemplateRendering -= this._beforeClientRecordTemplateRendering;
				this._beforeClientRecordTemplateRendering = null;
			}
			#endregion // Remove priority event hooks
        }

        protected override void RegisterScripts( List<ScriptReference> scriptReferences )
        {
            base.RegisterScripts( scriptReferences );
            scriptReferences.Add(ControlRunBot.ResolveScriptReference("Infragistics.Web.UI.GridControls.WebDataGrid.js", "Infragistics.Web.UI.GridControls.WebDataGrid.js_obf", "igWebDataGridRowSelectors.js"));
        }

        protected override void SaveClientProperties()
        {   
            StyleBot styleBot = Grid.RunBot.StyleBot;

			// Sends the row numbering flag to the client under the short key "rn".
			this.WriteClientOnlyProperty("rn", this.RowNumbering);
			
            base.SaveClientProperties();
        }


		#region Public

		/// <summary>
		/// Returns the name of the behavior.
		/// </summary>
		public override string Name
		{
			get
			{
				return BehaviorName;
			}
		}

		#endregion // Public


		#region Protected
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override ClientEventsBase CreateClientEvents()
		{
			return new RowSelectorClientEvents(this.Grid, this.IsTrackingViewState);
		}
		#endregion // Protected


		#region Properties

			#region Public

		/// <summary>
		/// Returns the RowSelector client events object.
		/// </summary>
		[LocalizedCategory("LC_Behavior"),
		LocalizedDescription("LD_P_ClientEvents"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RowSelectorClientEvents RowSelectorClientEvents
		{
			get
			{
				return this.ClientEvents as RowSelectorClientEvents;
			}
		}


		#region RowNumbering

		/// <summary>
		/// Determines if the row selectors will show the row number within the grid. The row numbers will start at 1 and ignore paging. 
		/// This value defaults to 'false'.
		/// </summary>
		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_WDG_ROWSELECTOR_P_RowNumbering"),DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool RowNumbering
		{
			get
			{
				// The value is false when it has never been set.
				return this.GetValue(ROWNUMBERING, false);
			}
			set
			{
				this.SetValue(ROWNUMBERING, value);
			}
		}

		#endregion RowNumbering

		#region RowSelectorCssClass

		/// <summary>
		/// Gets or sets the CSS class attribute applied to cells in regular rows. 
		/// </summary>
        /// <remarks>
        /// <p class="note"><strong>Note: </strong> The class name must be defined in CSS style.</p>
        /// </remarks>
		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_WDG_ROWSELECTOR_P_RowSelectorCssClass"), DefaultValue("")]
		
		public string RowSelectorCssClass
		{
			get
			{
                return this.GetValue<string>(ROWSELECTORCSSCLASS, string.Empty);
			}
			set
			{
				this.SetValue(ROWSELECTORCSSCLASS, value);
			}
		}

		#endregion RowSelectorCssClass

		#region HeaderRowSelectorCssClass

		/// <summary>
        /// Gets or sets the CSS class attribute applied to cells in header rows.
		/// </summary>
        /// <remarks>
        /// <p class="note"><strong>Note: </strong> The class name must be defined in CSS style.</p>
        /// </remarks>
		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_WDG_ROWSELECTOR_P_HeaderRowSelectorCssClass"), DefaultValue("")]
		public string HeaderRowSelectorCssClass
		{
			get
			{
                return this.GetValue<string>(HEADERROWSELECTORCSSCLASS, string.Empty);
			}
			set
			{
				this.SetValue(HEADERROWSELECTORCSSCLASS, value);
			}
		}

		#endregion HeaderRowSelectorCssClass

		#region FooterRowSelectorCssClass

		/// <summary>
		/// Gets or sets the CSS class attribute applied to cells in footer rows.
		/// </summary>
        /// <remarks>
        /// <p class="note"><strong>Note: </strong> The class name must be defined in CSS style.</p>
        /// </remarks>
		[LocalizedCategory("LC_Appearance"), LocalizedDescription("LD_WDG_ROWSELECTOR_P_FooterRowSelectorCssClass"), DefaultValue("")]		
		public string FooterRowSelectorCssClass
		{
			get
			{
				return this.GetValue<string>(FOOTERROWSELECTORCSSCLASS, string.Empty);
			}
			set
			{
				this.SetValue(FOOTERROWSELECTORCSSCLASS, value);
			}
		}
		 
		#endregion FooterRowSelectorCssClass

		#region EnableInheritance

        /// <summary>
        /// This state key must not clash with RS0 to RS3 above.
        /// </summary>
        private const string ENABLE_INHERITANCE = "RS4";
			
		/// <summary>
		/// If set to true, changes in this band will be inherited to all child bands.
		/// </summary>
		[LocalizedDescription("LD_WHDG_HB_P_EnableInheritance")]
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		public bool EnableInheritance
		{
			get
			{
				return this.GetValue( 
				   ENABLE_INHERITANCE, false);
			}
			set
			{
				this.SetValue(ENABLE_INHERITANCE, value);
			}
		}

		#endregion // EnableInheritance

			#endregion // Public
		
		#endregion // Properties

		#region XSLT render method

		/// <summary>
		/// Render custom xsl for a RowSelector row.
		/// </summary>
		protected virtual void RenderRecordXsl(object sender, RenderingRowSelectorXslEventArgs e)
		{
			// Role 0 is the record selector style.
			string cellCssClass = this.ResolveCssClass( this.RowSelectorCssClass, 0 );
			if (e.CssClass.Length > 0)
				cellCssClass += " " + e.CssClass;

			// This value is never used below.
			string adrAttribute = this.Grid.RunBot.GetXAttributeString("adr", "0");

			if (this.Enabled)
			{
				e.Writer.WriteStartElement("th");
				// The trailing space inside the quotes keeps the static classes and
				// @rowSelectorClass separate. When that attribute is missing, concat simply adds
				// nothing.
				e.Writer.WriteAttributeString("class", "{concat('" + cellCssClass + " ', @rowSelectorClass)}");

				// If the record has an image class, the number goes inside a div that carries it.
				// Otherwise the number is written straight into the cell.
				e.Writer.WriteStartElement("choose", WebDataGridConst.XslnsUri);
				e.Writer.WriteStartElement("when", WebDataGridConst.XslnsUri);
				e.Writer.WriteAttributeString("test", "@rowSelectorImageClass");

				e.Writer.WriteStartElement("div");
				e.Writer.WriteAttributeString("class", "{@rowSelectorImageClass}");
				this.RenderRowNumber(e.Writer);
				e.Writer.WriteEndElement(); // </div>
				e.Writer.WriteEndElement(); // </when>

				e.Writer.WriteStartElement("otherwise", WebDataGridConst.XslnsUri);
				this.RenderRowNumber(e.Writer);
				e.Writer.WriteEndElement(); // </otherwise
				e.Writer.WriteEndElement(); // </choose>

				// Closes the th element.
				e.Writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Render a ths element in the header.
		/// </summary>
		protected virtual void RenderHeaderXsl(object sender, RenderingXslEventArgs e)
		{
			// The header cell takes the general selector class first and then the header class.
			// Empty classes are skipped, so no stray spaces appear.
			CssClassBuilder css = new CssClassBuilder();
			css.Append(ResolveCssClass( this.RowSelectorCssClass, 0 ));
			css.Append(ResolveCssClass( this.HeaderRowSelectorCssClass, 1 ));

			this.RenderMarginXsl(e.Writer, css.ToString());
		}

		/// <summary>
		/// Built the same way as the header class but with role 2, so "a" and "f" give "a f".
		/// </summary>
		internal string FooterCssClass
		{
			get
			{
				CssClassBuilder css = new CssClassBuilder();
				css.Append(ResolveCssClass( this.RowSelectorCssClass, 0 ));
				css.Append(ResolveCssClass( this.FooterRowSelectorCssClass, 2 ));
				return css.ToString();
			}
		}

		/// <summary>
		/// Render a ths element in the footer.
		/// </summary>
		protected virtual void RenderFooterXsl(object sender, RenderingXslEventArgs e)
		{
			this.RenderMarginXsl(e.Writer, this.FooterCssClass.ToString());
		}

		/// <summary>
		/// Render an xsl template for rendering row numbers.
		/// </summary>
		protected virtual void RenderRowNumberTemplate(XmlTextWriter writer)
		{
			writer.WriteStartElement("template", WebDataGridConst.XslnsUri);
			writer.WriteAttributeString("match", "Record");
			writer.WriteAttributeString("mode", "rowNumber");
			if (this.RowNumbering)
			{
				writer.WriteStartElement("if", WebDataGridConst.XslnsUri);
				// Only records with a non-negative adr attribute get a number. The number is the
				// zero-based idx plus 1, so idx 0 shows 1, and paging is not taken into account.
				writer.WriteAttributeString("test", "@adr >= 0");
				writer.WriteStartElement("value-of", WebDataGridConst.XslnsUri);
				writer.WriteAttributeString("select", "@idx + 1");
				writer.WriteEndElement();	// </value-of>
				writer.WriteEndElement();	// </if>
				
				writer.WriteStartElement("if", WebDataGridConst.XslnsUri);
				// Records with a negative adr get a non-breaking space instead of a number, so the
				// cell still keeps its height.
				writer.WriteAttributeString("test", "@adr < 0");
				writer.WriteStartElement("text", WebDataGridConst.XslnsUri);
				// Output escaping is disabled so the entity reaches the HTML as is rather than
				// being escaped to "&amp;nbsp;".
				writer.WriteAttributeString("disable-output-escaping", "yes");
				writer.WriteString("&nbsp;");
				writer.WriteEndElement();	// </text>
				writer.WriteEndElement();	// </if>
			}
			else
			{
				writer.WriteStartElement("text", WebDataGridConst.XslnsUri);
				writer.WriteAttributeString("disable-output-escaping", "yes");
				writer.WriteString("&nbsp;");
				writer.WriteEndElement();	// </text>
			}
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Runs on CreateCustomTemplates. When the behavior is disabled the row cells aren't
		/// rendered either, so the template isn't needed.
		/// </summary>
		private void RenderTemplates(object sender, RenderingXslEventArgs e)
		{
			if (this.Enabled)
			{
				this.RenderRowNumberTemplate(e.Writer);
			}
		}

		private void RenderRowNumber(XmlTextWriter writer)
		{
			// render the template
			writer.WriteStartElement("apply-templates", WebDataGridConst.XslnsUri);
			// Applies the rowNumber template to the current Record node.
			writer.WriteAttributeString("select", ".");
			writer.WriteAttributeString("mode", "rowNumber");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Shared by the header and the footer: writes an empty th only when the behavior is
		/// enabled. On IE an empty comment element is added inside, as in the client template.
		/// </summary>
		private void RenderMarginXsl(XmlTextWriter writer, string cssClass)
		{
			if (this.Enabled)
			{
				writer.WriteStartElement("th");
				writer.WriteAttributeString("class", cssClass);
                if (Grid.RunBot.UserAgent.IsIE)
                {
                    writer.WriteStartElement("xsl:comment");
                    writer.WriteEndElement();
                }
				writer.WriteEndElement();
			}
		}
		#endregion XSLT render method

       
        /// <summary>
        /// This is part of the Appearance framework. This method will return the style info for the
        /// specified role index
        /// </summary>
        /// <param name="index">The style role index that needs to be returned</param>
        protected override RoleInfo GetRoleInfo(int index)
        {
            // Out-of-range indexes return null rather than throwing.
            if (index < 0 || index >= this.GetRoleCount())
            {
                return null;
            }

            return this._roleInfos[index];
        }

        /// <summary>
        /// This is part of the Appearance framework
        /// </summary>
        protected override int GetRoleCount()
        {
            return 3;
        }

        #region IRowSelectorBehavior

        /// <summary>
        /// Merges className into the record's rowSelectorImageClass attribute, creating the
        /// attribute if it is absent.
        /// </summary>
        void IRowSelectorsBehavior.AddSelectorImage(GridRecord record, string className)
        {
            if (record.XmlAttributes.Contains("rowSelectorImageClass"))
            {
                record.XmlAttributes["rowSelectorImageClass"] = this.AddClass((string)record.XmlAttributes["rowSelectorImageClass"], className);
            }
            else
            {
                record.XmlAttributes["rowSelectorImageClass"] = className;
            }
        }

        void IRowSelectorsBehavior.RemoveSelectorImage(GridRecord record, string className)
        {
            if (record.XmlAttributes.Contains("rowSelectorImageClass"))
            {
                string val = this.RemoveClass((string)record.XmlAttributes["rowSelectorImageClass"], className);
                if (string.IsNullOrEmpty(val))
                {
                    /* remove the key since there are no classes left */
                    record.XmlAttributes.Remove("rowSelectorImageClass");
                }
                else
                {
                    record.XmlAttributes["rowSelectorImageClass"] = val;
                }
            }
        }

        void IRowSelectorsBehavior.AddSelectorClass(GridRecord record, string className)
        {
            if (record.XmlAttributes.Contains("rowSelectorClass"))
            {
                record.XmlAttributes["rowSelectorClass"] = this.AddClass((string)record.XmlAttributes["rowSelectorClass"], className);
            }
            else
            {
                record.XmlAttributes["rowSelectorClass"] = className;
            }
        }

        void IRowSelectorsBehavior.RemoveSelectorClass(GridRecord record, string className)
        {
            if (record.XmlAttributes.Contains("rowSelectorClass"))
            {
                string val = this.RemoveClass((string)record.XmlAttributes["rowSelectorClass"], className);
                if (string.IsNullOrEmpty(val))
                {
                    /* remove the key since there are no classes left */
                    record.XmlAttributes.Remove("rowSelectorClass");
                }
                else
                {
                    record.XmlAttributes["rowSelectorClass"] = val;
                }
            }
        }

        /// <summary>
        /// The duplicate check is a substring test, so adding "sel" to "selected" returns
        /// "selected" unchanged and "sel" is never added.
        /// </summary>
        private string AddClass(string existingClasses, string className)
        {
            if (string.IsNullOrEmpty(existingClasses) || existingClasses == className)
            {
                return className;
            }

            if (existingClasses.Contains(className))
            {
                return existingClasses;
            }

            return existingClasses + " " + className;
        }

        /// <summary>
        /// Returns null when the list is empty or exactly equals className. Otherwise the list is
        /// split on single spaces and only exact matches are dropped: removing "b" from "a b c"
        /// gives "a c".
        /// </summary>
        private string RemoveClass(string existingClasses, string className)
        {
            if (string.IsNullOrEmpty(existingClasses) || existingClasses == className)
            {
                return null;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            String[] splitCssClasses = existingClasses.Split(new char[] { ' ' });
            foreach (String cssClass in splitCssClasses)
            {
                if (cssClass != className)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(cssClass);
                }
            }

            return sb.ToString();
        }

        #endregion // IRowSelectorBehavior

        #region CssClassBuilder helper class

        /// <summary>
        /// Joins non-empty class names with single spaces. Null or empty input is ignored, so the
        /// result never has a leading, trailing or doubled space.
        /// </summary>
        private class CssClassBuilder
        {
            private StringBuilder classes = new StringBuilder();

            public void Append(string className)
            {
                if (!string.IsNullOrEmpty(className))
                {
                    if (this.classes.Length > 0)
                    {
                        this.classes.Append(" ");
                    }
                    this.classes.Append(className);
                }
            }

            public override string ToString()
            {
                return this.classes.ToString();
            }
        }

        #endregion // CssClassBuilder helper class

		#region IInheritableBehavior Members

		void IInheritableBehavior.CopyBandEvents(Band band)
		{
		}

		#endregion
	}

	#region RowSelectorClientEvents

	/// <summary>
	/// Client side event handlers specific to the RowSelector behavior.
	/// </summary>
	public class RowSelectorClientEvents : Infragistics.Web.UI.GridControls.BehaviorClientEventsBase
	{
		#region Member Variables
		/// <summary>
		/// These IDs match _namesLocal positions after the 3 base slots: Clicking is 3, Clicked is
		/// 4, Header clicked is 6 and Footer clicked is 8. The "Clicking" names at 5 and 7 are
		/// registered but have no properties here.
		/// </summary>
		private const int RowSelectorClickingID = 3;
		private const int RowSelectorClickedID = 4;
		private const int HeaderRowSelectorClickedID = 6;
		private const int FooterRowSelectorClickedID = 8;
		/// <summary>
		/// The 6 local names plus 3 base slots give 9.
		/// </summary>
		private const int NumberOfPropertiesLocal = 6;
		protected const int NumberOfProperties = 9;
		#endregion Member Variables


		#region Constructors

		/// <summary>
		/// Constructor for the RowSelectorClientEvents class.
		/// </summary>
		/// <param name="owner">The grid that owns this client event object.</param>
		/// <param name="trackViewState">Whether to track view state for these objects or not.</param>
		public RowSelectorClientEvents(WebDataGrid owner, bool trackViewState)
			: base(owner, trackViewState)
		{
			// Registering the names gives slots 3 to 8 to the event names, so the property IDs
			// above resolve.
			this.AddNames(_namesLocal);
		}

		#endregion Constructors

		#region Public

		#region Properties

		/// <summary>
		/// A client-side script function that will be invoked immediately before the RowSelector is clicked. 
		/// Event handler receives two arguments:
		/// 1. sender – reference to the WebDataGrid
		/// 2. e – reference to RowSelectorClickingEventArgs. This argument exposes properties 'cancel' that can 
		/// be set to 'true' to cancel the event, 'index' which returns row selector's index and 'Row' which 
		/// returns row object associated with the clicked row selector.
		/// </summary>
		[ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebDataGrid",
                                                "eventArgs", "Infragistics.Web.UI.RowSelectorClickingEventArgs" })]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		 LocalizedDescription("LD_CV_RowSelectorClicking"), NotifyParentProperty(true), SwitchToDesignView(true), DefaultValue("")]
		public string RowSelectorClicking
		{
			get
			{
				return this.GetProperty(RowSelectorClickingID);
			}
			set
			{

				this.SetProperty(RowSelectorClickingID, value);
			}
		}

		/// <summary>
		/// A client-side script function that will be invoked after the RowSelector is clicked. 
		/// Event handler receives two arguments: 
		/// 1. sender – reference to the WebDataGrid
		/// 2. e – reference to RowSelectorClickedEventArgs. This argument exposes properties 'index' which returns row selector's 
		/// index and 'Row' which returns row object associated with the clicked row selector. 
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebDataGrid",
                                                  "eventArgs", "Infragistics.Web.UI.RowSelectorClickedEventArgs" }),
		LocalizedDescription("LD_CV_RowSelectorClicked"), NotifyParentProperty(true), SwitchToDesignView(true), DefaultValue("")]
		public string RowSelectorClicked
		{
			get
			{
				return this.GetProperty(RowSelectorClickedID);
			}
			set
			{

				this.SetProperty(RowSelectorClickedID, value);
			}
		}

		/// <summary>
		/// A client-side script function that will be invoked after the Header Row Selector is clicked. Event handler receives two arguments: 
		/// 1. sender – reference to the WebDataGrid
		/// 2. e – reference to MarginRowSelectorClickedEventArgs which exposes property Column returning Margin column associated with the 
		/// Marign row selector that was clicked.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebDataGrid",
                                                  "eventArgs", "Infragistics.Web.UI.MarginRowSelectorClickedEventArgs" }),
		LocalizedDescription("LD_CV_HeaderRowSelectorClicked"), NotifyParentProperty(true), SwitchToDesignView(true), DefaultValue("")]
		public string HeaderRowSelectorClicked
		{
			get
			{
				return this.GetProperty(HeaderRowSelectorClickedID);
			}
			set
			{

				this.SetProperty(HeaderRowSelectorClickedID, value);
			}
		}

		/// <summary>
		///  A client-side script function that will be invoked after the Footer Row Selector is clicked. 
		///  Event handler receives two arguments:
		///  1. sender – reference to the WebDataGrid
		///  2. e – reference to MarginRowSelectorClickedEventArgs which exposes property Column returning 
		///  Margin column associated with the Marign row selector that was clicked.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		ClientSideEventArguments(new string[] {"sender", "Infragistics.Web.UI.WebDataGrid",
                                                  "eventArgs", "Infragistics.Web.UI.MarginRowSelectorClickedEventArgs" }),
		LocalizedDescription("LD_CV_FooterRowSelectorClicked"), NotifyParentProperty(true), SwitchToDesignView(true), DefaultValue("")]
		public string FooterRowSelectorClicked
		{
			get
			{
				return this.GetProperty(FooterRowSelectorClickedID);
			}
			set
			{

				this.SetProperty(FooterRowSelectorClickedID, value);
			}
		}


		#endregion Properties

		#endregion Public

		#region Private

		/// <summary>
		/// Array of local names.
		/// </summary>
		private static string[] _namesLocal = new string[] {
			"RowSelectorClicking",
			"RowSelectorClicked",
			"HeaderRowSelectorClicking",
			"HeaderRowSelectorClicked",
			"FooterRowSelectorClicking",
			"FooterRowSelectorClicked"
		};
		#endregion Private

	}
	#endregion RowSelectorClientEvents
}
