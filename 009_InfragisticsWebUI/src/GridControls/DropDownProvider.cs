using System;
using System.ComponentModel;

using System.Linq;
using Infragistics.Web.UI.ListControls;

using Infragistics.Web.UI.Framework;

using System.Web.UI.WebControls;
using System.Web.UI;

using _SRGC = Infragistics.Web.UI.GridControls.SR;

namespace Infragistics.Web.UI.GridControls
{/// <summary>
/// Grid Drop Down Editor Provider
/// </summary>
    public class DropDownProvider : EditorProvider<WebDropDown>
    {
        #region Private members
        #region Constants

        /// <summary>
        /// This is the key in the provider's own value store, not an editor property, and it must
        /// stay distinct from VerticalAlignValueField.
        /// </summary>
        private const string StretchHeightValueField = "DDP0";

        private const string VerticalAlignValueField = "DDP1";

        #endregion Constants
        #endregion Private members

        #region Overrides

        #region Public
        #endregion Public
        #region NonPublic

        #region Static
        #endregion Static

        #region Normal

        /// <summary>
        /// Check if the passed type is accepted by the DropDownProvider
        /// </summary>
        /// <param name="t">Type</param>
        /// <returns>Returns Whether the type passed is acceptable by the DropDownProvider</returns>
        protected override bool CanEditType(Type t)
        {
            // Any column type is accepted; values are matched against Items by RenderValue.
            return true;
        }

        /// <summary>
        /// Check if the passed type is acceptable for rendering by the DropDownProvider
        /// </summary>
        /// <param name="t">Type</param>
        /// <returns>teturns whether the passed type is acceptable for the DropDownProvider</returns>
        protected override bool CanRenderType(Type t)
        {
            return true;
        }

        /// <summary>
        /// Get the rendering type for a given value
        /// </summary>
        /// <param name="obj">Object. Value whose rendering type needs to be returned</param>
        /// <returns>rendering type as string</returns>
        /// <remarks>DropDownProvider uses the Items collection to show the text for a 
        /// given value.</remarks>
        protected override string RenderValue(object obj)
        {
            // ValueType always returns null, so this conversion never runs and values are compared
            // as given.
            if (obj != null && this.ValueType != null)
            {
                try
                {
                    // ChangeType throws InvalidCastException for a non-IConvertible value, and obj
                    // is then left unconverted.
                    obj = Convert.ChangeType(obj, this.ValueType);
                }
                catch (InvalidCastException)    // happens if the type of obj is not IConvertible
                { }
            }

            Type valueType = null;
            if (obj != null)
            {
                valueType = obj.GetType();
            }

            // The first item whose value matches wins, so duplicate item values always show the
            // text of the earlier item.
            foreach (DropDownItem item in this.EditorControl.Items)
            {
                // A null cell value matches an item whose value is also null, which gives that
                // item's text.
                if (obj == null && item.Value == null)
                {
                    return item.Text;
                }
                else if (obj != null && item.Value != null)
                {
                    // ValueType is null, so for a non-null obj this branch is never taken and the
                    // comparison falls through to strings.
                    if (valueType == this.ValueType)
                    {
                        if (obj.Equals(item.Value))
                        {
                            return item.Text;
                        }
                    }
                    else 
                    {
                        // lets compare them as strings. for lack of any other option.
                        if (obj.ToString() == item.Value.ToString())
                        {
                            return item.Text;
                        }
                    }
                }
            }

            // A value with no matching item shows its own ToString text, or null when the value is
            // null.
            if (obj == null)
            {
                return null;
            }

            return obj.ToString();
        }

        #endregion Normal
        #endregion NonPublic
        #endregion Overrides
        #region Overrides


        #region Public

        #endregion Public

        #region Protected

        /// <summary>
        /// Gets the name of the client-side type of this instance.
        /// </summary>
        /// <returns>js class</returns>
        protected override string ClientObjectClassName
        {
            get { return "Infragistics.Web.UI.DropDownProvider"; }
        }

        /// <summary>
        /// Opverrides base class to save in client state some of the properties og this class.
        /// </summary>
        protected override void SaveClientProperties()
        {
            base.SaveClientProperties();
            // "sh" and "va" are the client-side property names, and the alignment is sent as an
            // int, so the client script must read the same keys and numbering.
            this.WriteClientOnlyProperty("sh", this.StretchHeight);
            this.WriteClientOnlyProperty("va", (int)this.VerticalAlign);
        }

        /// <summary>
        /// Initializes the editor.
        /// </summary>
        protected override void InitializeEditor()
        {
            // The base setup runs first so these settings override anything it applies.
            base.InitializeEditor();

            // The drop-down is not rendered as a child and is not animated, and its list is capped
            // at 200 pixels tall while it is inside a grid cell.
            this.EditorControl.EnableDropDownAsChild = false;
            this.EditorControl.DropDownContainerMaxHeight = Unit.Pixel(200);
            this.EditorControl.EnableAnimations = false;
        }

        /// <summary>
        /// The overriden method creates the WebDropDown object.
        /// </summary>
        /// <returns>The created <see cref="WebDropDown"/>.</returns>
        protected override WebDropDown CreateEditor()
        {
            var ret = base.CreateEditor();

            // The created control is flagged as a grid editor before it is returned to the base
            // machinery.
            ret.IsGridEditor = true;

            return ret;
        }

        #endregion Protected

        #region Properties

        #region Public

        #region State Properties

        /// <summary>
        /// A hint to display stretch the control to the 
        /// height of the rows in adition ot the width
        /// </summary>
        [LocalizedDescription("WDG_EP_WDD_StretchHeight")]
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        public bool StretchHeight
        {
            get
            {
                return this.GetValue<bool>(StretchHeightValueField, false);
            }
            set
            {
                this.SetValue(StretchHeightValueField, value);
            }
        }

        /// <summary>
        /// Get or sets the vertical alignment of the drop down
        /// </summary>
        [LocalizedDescription("WDG_EP_WDD_VerticalAlign")]
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(VerticalAlign), "Middle")]
        public VerticalAlign VerticalAlign
        {
            get
            {
                // The alignment is stored as an int and cast back, with Middle as the value when
                // nothing is stored.
                return (VerticalAlign)this.GetValue(VerticalAlignValueField, (int)VerticalAlign.Middle);
            }
            set
            {
                this.SetValue(VerticalAlignValueField, (int)value);
            }
        }

        #endregion State Properties

        #endregion Public
        #region Non_Public
        /// <summary>
        /// Gets the type of the value for the editor
        /// </summary>
        /// <value>Type</value>
        /// <remarks>
        ///  Typically, the type is extracted from the ValueList of the GridBoundColumn.
        /// </remarks>
        private Type ValueType
        {
            get
            {
                // This always returns null, so RenderValue never converts and never takes its
                // typed comparison path.
                return null;
            }
        }

        #endregion Non_Public
        #endregion Properties

        #endregion Overrides
    }

}
