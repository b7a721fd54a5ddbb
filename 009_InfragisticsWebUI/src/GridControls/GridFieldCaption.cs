/*
 * Header or footer caption of a grid column that keeps its text, tooltip and template in step with
 * the grid's field of the same key, and renders itself as an XML navigation node. The node is
 * built lazily on first access to the explicit Xml property. It links the parent's XML, a text
 * node from GetTextNode, and the parent's child and sibling nodes, and it hands GenerateAttributes
 * over as the callback that fills the node's attributes. Reset drops the cached node, the text
 * node and the XML attributes, so the next access rebuilds them. Property changes raise the
 * PropertyChanged event after the base handling.
 */
using System;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework.Behaviors;
using System.ComponentModel.Design;
using System.Xml.XPath;
using Infragistics.Web.UI.GridControls.Collections;

namespace Infragistics.Web.UI.GridControls
{
    public class GridFieldCaption : FieldCaption, IXPathDataNavigableObject
    {
        /// <summary>
        /// State key under which CssClass is stored through GetValue and SetValue.
        /// </summary>
        private const string CSSCLASS = "GFC0";  
        /// <summary>
        /// Tag name passed, together with the numeric check state, to RunBot.GetXAttributeValue to
        /// build the header check box's checkId attribute.
        /// </summary>
        private const string checkStateXmlTagName = "chkState";

        /// <summary>
        /// Cached navigable node; it is null until the Xml property first builds it, and null again
        /// after Reset.
        /// </summary>
        private XPathDataNavigable _xml;
        private TemplateControlRender _tmlRender;
        /// <summary>
        /// Cached text node from GetTextNode, cleared by Reset.
        /// </summary>
        private XPathNavigableText _textNode;
        /// <summary>
        /// Defaults to header; CssClassResolved and TemplateContainer pick the header or the footer
        /// settings by this value.
        /// </summary>
        private WebDataGridRoles _role = WebDataGridRoles.HeaderCaption;

        public GridFieldCaption()
        { }

        public GridFieldCaption(ControlDataField ownerField)
            : base(ownerField)
        { }

        /// <summary>
        /// Reaches the owning grid through the owner field's collection. It is null when either one
        /// is missing or when the grid isn't a WebDataGrid.
        /// </summary>
        protected WebDataGrid Grid
        {
            get
            {
                if (OwnerField != null && OwnerField.OwnerCollection != null)
                    return OwnerField.OwnerCollection.Grid as WebDataGrid;

                return null;
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // After storing the value locally, copies it to the matching caption of the field
                // with the same key in Grid.Fields. The match is header or footer, found by
                // reference against the owner field. This happens only when the owner field is
                // among the grid's Columns; a caption that is neither header nor footer changes
                // nothing else.
                base.Text = value;
                if (Grid != null)
                {
                    if (Grid.Columns.Contains(OwnerField))
                    {
                        ControlDataField currentOwnerField = Grid.Fields.FromKey(OwnerField.Key);
                        if (currentOwnerField != null)
                        {
                            if (this == OwnerField.HeaderCaption)
                                currentOwnerField.HeaderCaption.Text = value;
                            else if (this == OwnerField.FooterCaption)
                                currentOwnerField.FooterCaption.Text = value;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the base Tooltip so that changes are mirrored the same way Text mirrors them: to
        /// the header or footer caption of the same-key field in Grid.Fields.
        /// </summary>
        [DefaultValue("")]
        public new virtual string Tooltip
        {
            get { return base.Tooltip; }
            set
            {
                base.Tooltip = value;
                if (Grid != null)
                {
                    if (Grid.Columns.Contains(OwnerField))
                    {
                        ControlDataField currentOwnerField = Grid.Fields.FromKey(OwnerField.Key);
                        if (currentOwnerField != null)
                        {
                            if (this == OwnerField.HeaderCaption)
                                currentOwnerField.HeaderCaption.Tooltip = value;
                            else if (this == OwnerField.FooterCaption)
                                currentOwnerField.FooterCaption.Tooltip = value;

                        }
                    }
                }
            }
        }

        #region Properties (Public)
        /// <summary>
        /// If the caption is a result set caption, this will point to either Header or Footer
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public WebDataGridRoles Role
        {
            get
            {
                return _role;
            }
            set
            {
                _role = value;
            }
        } 
        #endregion //Properties (Public)

        #region Properties (Public Action)

        /// <summary>
        /// Stored under CSSCLASS; setting an equal value returns early, so SetValue runs only on a
        /// real change.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public string CssClass
        {
            get
            {
                return GetValue(CSSCLASS, string.Empty);
            }
            set
            {
                if (value == this.CssClass) { return; }
                SetValue(CSSCLASS, value);
            }
        }
        #endregion //Properties (Public Action)

        #region Properties (Internal Action)
        /// <summary>
        /// Joins the grid's role class (HeaderCaptionCssClass for a header role,
        /// FooterCaptionCssClass otherwise) with CssClass, separated by a space. For example, role
        /// class "hdr" and CssClass "x" give "hdr x", and either one alone is returned as it is.
        /// Grid is read directly, so the caption must belong to a grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CssClassResolved
        {
            get
            {
                string roleClass = this.Role == WebDataGridRoles.HeaderCaption ? this.Grid.HeaderCaptionCssClass : this.Grid.FooterCaptionCssClass;

                if (string.IsNullOrEmpty(roleClass))
                    return this.CssClass;
                else
                    if (string.IsNullOrEmpty(this.CssClass))
                        return roleClass;
                    else
                        return roleClass + " " + this.CssClass;

            }
        }
        #endregion //Properties (Internal Action)

        #region Methods (Public)
        /// <summary>
        /// Copy Properties 
        /// </summary>
        /// <param name="caption"></param>
        public override void CopyPropertiesTo(FieldCaption caption)
        {
            // Role and CssClass are copied only when the target is also a GridFieldCaption; any
            // other caption gets the base properties alone.
            base.CopyPropertiesTo(caption);
            GridFieldCaption gridCaption = caption as GridFieldCaption;
            if (gridCaption != null)
            {
                gridCaption.Role = this.Role;
                gridCaption.CssClass = this.CssClass;
            }
        }
        #endregion //Methods (Public)


        /// <summary>
        /// Attribute callback for the navigable node. It writes position, key, class, width style,
        /// tooltip, header flag and header check box data, then copies the stored XML attributes,
        /// which replace entries with the same name.
        /// </summary>
        void GenerateAttributes(Hashtable attributes)
        {
            GridField gridField = (GridField)this.OwnerField;

            // VisibleIndex is preferred; a negative value such as -1 falls back to the caption's
            // own Index.
            int index = this.OwnerField.VisibleIndex;

            if (index < 0)
                index = this.Index;

            attributes["index"] = index.ToString();
            attributes["adr"] = this.Index.ToString();
            // Colons and double quotes in the key are percent-escaped, so "a:b" becomes "a%3Ab".
            attributes["key"] = this.FieldKey.Replace(":", "%3A").Replace("\"", "%22");
            string css = gridField.OwnerCollection.Grid.RunBot.StyleBot.GetStyleClassString((int)this.Role, this.CssClassResolved);

            // The owner field's hidden class is appended, with a separating space only when the
            // class string already has content.
            if (!string.IsNullOrEmpty(this.OwnerField.HiddenCssClass))
            {
                if (css.Length > 0)
                    css += " ";
                css += this.OwnerField.HiddenCssClass;
            }

            // A class already stored in XmlAttributes is kept as it is if it starts with the
            // computed string; otherwise it is appended. With css "c1", a stored "c1 extra" stays,
            // while a stored "other" yields "c1 other". Writing the result back means a second
            // render keeps "c1 other" instead of stacking the classes again.
            if (this.HasXmlAttributes &&
                this.XmlAttributes["class"] != null &&
                !((string)this.XmlAttributes["class"]).StartsWith(css))
                css = css + " " + this.XmlAttributes["class"];
            else if (this.HasXmlAttributes && this.XmlAttributes["class"] != null)
                css = (string)this.XmlAttributes["class"];

            this.XmlAttributes["class"] = css;

            string style = string.Empty;

            // The field's own width wins over the grid's DefaultColumnWidth; with neither set, the
            // style attribute is an empty string.
            if (gridField.Width.IsEmpty && !Grid.DefaultColumnWidth.IsEmpty)
                style = string.Format("width:{0};", this.Grid.DefaultColumnWidth.ToString());
            if (!gridField.Width.IsEmpty)
                style = string.Format("width:{0};", gridField.Width.ToString());

            attributes["style"] = style;

            if (!string.IsNullOrEmpty(this.Tooltip))
                attributes["title"] = this.Tooltip;

            attributes["IsHeader"] = this.IsHeaderCaption ? "1" : "0";
            // Check box attributes are added only for the header caption of an
            // UnboundCheckBoxField whose header mode isn't None.
            if (this.OwnerField is UnboundCheckBoxField && this.IsHeaderCaption)
            {
                UnboundCheckBoxField ubfield = this.OwnerField as UnboundCheckBoxField;
                if (ubfield.HeaderCheckBoxMode != CheckBoxMode.None)
                {
                    CheckBoxState state = ubfield.HeaderCheckBoxState;
                    attributes["checkUrl"] = ubfield.CalculateImageUrl(state);
                    // The alt text is a format string filled with "null" for a partial state, or
                    // else with "true" or "false" from HeaderChecked.
                    attributes["checkAlt"] = String.Format(ubfield.CalculateImageAlt(state), ubfield.HeaderCheckBoxState ==
                                                              CheckBoxState.Partial ? "null" : ubfield.HeaderChecked.ToString().ToLower());
                    attributes["checkId"] = this.Grid.RunBot.GetXAttributeValue(new string[] { checkStateXmlTagName, ((int)state).ToString() });
                    attributes["id"] = this.Grid.RunBot.GetXAttributeValue(new string[]{"val", ubfield.HeaderChecked.ToString().ToLower()});
                }
            }

            // Stored XML attributes are copied last, so their values, including the class written
            // above, override same-named entries.
            if (this.HasXmlAttributes) {
                foreach (object key in this.XmlAttributes.Keys) {
                    attributes[key] = this.XmlAttributes[key];
                }
            }
        }

        #region IXPaht Implementation
        /// <summary>
        /// Lazily builds the caption's node, named "Caption". The node links the text node, the
        /// parent's first child and this caption's siblings as found by the parent, with
        /// GenerateAttributes as the attribute callback.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        IXPathDataNavigable IXPathDataNavigableObject.Xml
        {
            get
            {
                if (this._xml == null)
                {
                    IXPathDataNavigableParent parent = ((IXPathDataNavigableChild)this).Parent;
                    // _xml must be assigned before GetTextNode runs, because GetTextNode reads
                    // this property to create its text node. In the opposite order, the getter
                    // would call itself without end.
                    this._xml = new XPathDataNavigable(parent.Xml);

                    //self
                    IXPathDataNavigableObject text = this.GetTextNode();
                    //first child
                    IXPathDataNavigableObject firstChild = parent.GetFirstChild() as IXPathDataNavigableObject;
                    //next sibling
                    IXPathDataNavigableObject nextSibling = parent.GetNextSibling(this) as IXPathDataNavigableObject;
                    //prev sibling
                    IXPathDataNavigableObject prevSibling = parent.GetPrevSibling(this)as IXPathDataNavigableObject;

                    this._xml.Initialize(this, "Caption", text,
                        firstChild, nextSibling, prevSibling,
                        new XpathGenerateAttributes(GenerateAttributes));

                }
                return this._xml;
            }
        }

        /// <summary>
        /// Created on first use and reused for every later template render.
        /// </summary>
        private TemplateControlRender TemplateRender
        {
            get
            {
                if (this._tmlRender == null)
                    this._tmlRender = new TemplateControlRender();

                return this._tmlRender;
            }
        }

        /// <summary>
        /// The text comes from the rendered template when there is an owner field and a template.
        /// Otherwise it comes from Text, and it becomes "&amp;nbsp;" when both are empty. An empty
        /// template render counts as no render, so Text still applies. The node stays cached until
        /// Reset.
        /// </summary>
        protected override IXPathDataNavigableObject GetTextNode()
        {
            if (this._textNode == null)
            {
                string text = null;
                ControlDataField field = OwnerField;
                if (field != null && HasTemplate)
                {
                    text = TemplateRender.RenderControlToString(TemplateContainer);

                    if (string.IsNullOrEmpty(text))
                        text = null;
                }

                if (text == null)
                    text = this.Text;

                if (string.IsNullOrEmpty(text))
                {
                    text = "&nbsp;";
                }

                this._textNode = new XPathNavigableText(((IXPathDataNavigableObject)this).Xml, text);
            }
            return this._textNode;
        }

        /// <summary>
        /// Clears the cached node, the text node and the XML attributes, including the class
        /// GenerateAttributes stored, so the next Xml access regenerates them from the current
        /// state.
        /// </summary>
        void IXPathDataNavigableObject.Reset()
        {
            this._xml = null;
            this._textNode = null;
            this.XmlAttributes.Clear();
        }


        #endregion

        /// <summary>
        /// Raises PropertyChanged, when a handler is registered, after the base handling has run.
        /// </summary>
        protected override void OnPropertyChange(string id, object value)
        {
            base.OnPropertyChange(id, value);
            EventHandler evt = (EventHandler)gridFieldCaptionEvents["PropertyChanged"];
            if (evt != null) evt.Invoke(this, EventArgs.Empty);
        }

        #region Events (Protected/Internal)
        /// <summary>
        /// Handler list for PropertyChanged, keyed by the string "PropertyChanged" both in the
        /// accessors and in OnPropertyChange.
        /// </summary>
        private readonly EventHandlerList gridFieldCaptionEvents = new EventHandlerList();

        protected internal event EventHandler PropertyChanged
        {
            add
            {
                gridFieldCaptionEvents.AddHandler("PropertyChanged", value);
            }
            remove
            {
                gridFieldCaptionEvents.RemoveHandler("PropertyChanged", value);
            }
        }
        #endregion //Events (Protected/Internal)
        /// <summary>
        /// A caption without its own template borrows the template container of the same-key
        /// field's caption for its role in Grid.Fields. When no such caption has a template, the
        /// base container is returned.
        /// </summary>
        public override TemplateContainer TemplateContainer
        {
            get {
                if (!this.HasTemplate) {
                    if (this.Grid != null && this.Grid.Fields != null) {
                        ControlDataField f = this.Grid.Fields.FromKey(this.FieldKey);
                        if (f != null) {
                            if (this.Role == WebDataGridRoles.HeaderCaption && 
                                f.HeaderCaption!=null && 
                                f.HeaderCaption.HasTemplate) {
                                return f.HeaderCaption.TemplateContainer;
                            }
                            else if (this.Role == WebDataGridRoles.FooterCaption && 
                                f.FooterCaption != null && 
                                f.FooterCaption.HasTemplate) {
                                return f.FooterCaption.TemplateContainer;
                            }
                        }
                    }
                }
                return base.TemplateContainer;
            }
        }

        /// <summary>
        /// Without its own template, the caption searches the header caption template of the
        /// same-key field in Grid.Fields, when that caption has one. Otherwise it uses the base
        /// lookup.
        /// </summary>
        public override System.Web.UI.Control FindControl(string id)
        {
            if (!this.HasTemplate) {
                if (this.Grid != null && this.Grid.Fields != null) {
                    ControlDataField f = this.Grid.Fields.FromKey(this.FieldKey);
                    if (f != null && f.HeaderCaption !=null && f.HeaderCaption.HasTemplate) {
                        return f.HeaderCaption.TemplateContainer.FindControl(id);
                    }
                }
            }   
            return base.FindControl(id);
        }
    }
}
