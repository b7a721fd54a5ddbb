using System;
using System.Text;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Resources;
using System.ComponentModel;
using System.Drawing;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// The SubmitButton class is inheritance of <see cref="Button"/>
    /// </summary>
    [ToolboxItem(false)]
    public class SubmitButton : Button
    {
        #region Method Overrides

        /// <summary>
        /// Gets or sets the CSS class of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override string CssClass
        {
            // This and the following overrides only pass through to Button. They exist to add
            // NotifyParentProperty(true), so a change to a nested value marks the owning captcha
            // as changed.
            get
            {
                return base.CssClass;
            }
            set
            {
                base.CssClass = value;
            }
        }

        /// <summary>
        /// Gets or sets the group of controls for which the <see cref="SubmitButton"/> control causes validation when it posts back to the server.
        /// </summary>
        [NotifyParentProperty(true)]
        public override string ValidationGroup
        {
            // Passes through unchanged. The attribute lets a validation-group change propagate to
            // the parent captcha's persisted state.
            get
            {
                return base.ValidationGroup;
            }
            set
            {
                base.ValidationGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override Unit Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="SubmitButton"/> control causes validation.
        /// </summary>
        [NotifyParentProperty(true)]
        public override bool CausesValidation
        {
            // Behaviour is identical to Button, and validation still runs through the base
            // implementation.
            get
            {
                return base.CausesValidation;
            }
            set
            {
                base.CausesValidation = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override string ID
        {
            // The ID passes straight to the base, so the usual naming-container rules for IDs
            // still apply.
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override Unit Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="SubmitButton"/> control is enabled.
        /// </summary>
        [NotifyParentProperty(true)]
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="SubmitButton"/> control is visible.
        /// </summary>
        [NotifyParentProperty(true)]
        public override bool Visible
        {
            // Visibility here decides whether RenderControl emits anything when the renderer draws
            // the button.
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the text of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public new String Text
        {
            // The getter never returns null or empty: an unset or empty value falls back to the
            // localized default caption.
            get
            {
                if (String.IsNullOrEmpty(base.Text) == false)
                {
                    return base.Text;
                }

                // This default is resolved on each read, so it follows the current culture rather
                // than being stored.
                return SR.GetString("LD_C_S_SubmitButtonText");
            }
            // Because Text is hidden with new rather than overridden, code that holds the control
            // as a Button reads base.Text and does not get the localized fallback.
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the access key of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override string AccessKey
        {
            get
            {
                return base.AccessKey;
            }
            set
            {
                base.AccessKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the border color of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override Color BorderColor
        {
            get
            {
                return base.BorderColor;
            }
            set
            {
                base.BorderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border style of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border width of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override Unit BorderWidth
        {
            get
            {
                return base.BorderWidth;
            }
            set
            {
                base.BorderWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="SubmitButton"/> control keeps its view state.
        /// </summary>
        [NotifyParentProperty(true)]
        public override bool EnableViewState
        {
            get
            {
                return base.EnableViewState;
            }
            set
            {
                base.EnableViewState = value;
            }
        }

        /// <summary>
        /// Gets the font properties associated with the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override FontInfo Font
        {
            // Only a getter is exposed, as on Button. Font members are changed through the
            // returned FontInfo, and those changes also notify the parent.
            get
            {
                return base.Font;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the URL the <see cref="SubmitButton"/> control posts to.
        /// </summary>
        [NotifyParentProperty(true)]
        public override string PostBackUrl
        {
            get
            {
                return base.PostBackUrl;
            }
            set
            {
                base.PostBackUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the tab index of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override short TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="SubmitButton"/> control uses the browser's submit mechanism.
        /// </summary>
        [NotifyParentProperty(true)]
        public override bool UseSubmitBehavior
        {
            // Passing through keeps Button's default of using the browser's submit mechanism
            // unless changed in markup.
            get
            {
                return base.UseSubmitBehavior;
            }
            set
            {
                base.UseSubmitBehavior = value;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip of the <see cref="SubmitButton"/> control.
        /// </summary>
        [NotifyParentProperty(true)]
        public override string ToolTip
        {
            get
            {
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;
            }
        }
        #endregion // Method Overrides
    }
}
