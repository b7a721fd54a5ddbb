using System;
using System.Web.UI;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Web;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.NavigationControls;

namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>
	/// Represents properties of a DataTree which control the appearance or styling of a DataTreeNode instance(s).
	/// </summary>
	public class DataTreeNodeSettings : ObjectBase
    {
        /// <summary>
        /// The gaps in the numbering are left free. Every slot number must stay below PropCount
        /// (21), and existing numbers must keep their values because stored state is keyed by them.
        /// </summary>
        private static class PropertyIDs
        {
            internal const int CssClass = 0;
            internal const int DisabledCssClass = 1;
            internal const int ActiveCssClass = 2;
            internal const int HoverCssClass = 3;
            internal const int ImageUrl = 4;
            internal const int LeafNodeImageUrl = 5;
            internal const int Target = 6;
            internal const int NavigateUrl = 7;
            internal const int ParentNodeImageUrl = 8;
            internal const int SelectedCssClass = 9;
            internal const int ImageCssClass = 13;
            internal const int HolderCssClass = 15;
            internal const int GroupCssClass = 16;
            internal const int ImageToolTip = 17;
            internal const int LeafNodeImageToolTip = 18;
            internal const int ParentNodeImageToolTip = 19;
            internal const int NodeParentCssClass = 20;
        }

        #region Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets the nametag of the Cascading Style Sheet (CSS) applied to
        /// the node.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_CssClass")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string CssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.CssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.CssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the style class applied to all the statically or programatically defined
        /// inactive (not hovered, selected or clicked) DataTree disabled nodes.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_DisabledCssClass")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string DisabledCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.DisabledCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.DisabledCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the style class applied to all the statically or programatically defined
        /// inactive (not hovered or selected) nodes.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_ActiveCssClass")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string ActiveCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.ActiveCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.ActiveCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the style class applied to all the statically or programatically defined
        /// hovered nodes.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_HoverCssClass")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string HoverCssClass
        {
            get
            {   
                return this.GetValue(PropertyIDs.HoverCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.HoverCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the URL of an image to display the node. Will find it and 
        /// adds it to the top left corner of the designated text.
        /// </summary>
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_ImageUrl")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string ImageUrl
        {
            get
            {
                return this.GetValue(PropertyIDs.ImageUrl, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.ImageUrl, value);
            }
        }

        /// <summary>
        /// Gets or sets a text-only alternate representation for an image, 
        /// which is displayed if the image is not shown on the client. 
        /// </summary>
        /// <seealso cref="ImageUrl"/>  
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_ImageToolTip")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string ImageToolTip
        {
            get
            {
                return this.GetValue(PropertyIDs.ImageToolTip, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.ImageToolTip, value);
            }
        }

        /// <summary>
        /// Gets or sets the URL of an image to display with nodes that do not have child nodes
        /// or expand/collapse functionality.
        /// </summary>
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_LeafNodeImageUrl")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string LeafNodeImageUrl
        {
            get
            {
                return this.GetValue(PropertyIDs.LeafNodeImageUrl, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.LeafNodeImageUrl, value);
            }
        }

        /// <summary>
        /// Gets or sets a text-only alternate representation for an image, 
        /// which is displayed if the image is not shown on the client. 
        /// </summary>
        /// <seealso cref="LeafNodeImageUrl"/>  
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_LeafNodeImageToolTip")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string LeafNodeImageToolTip
        {
            get
            {
                return this.GetValue(PropertyIDs.LeafNodeImageToolTip, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.LeafNodeImageToolTip, value);
            }
        }

        /// <summary>
        /// Gets or sets the default behavior for the target window in which to display the 
        /// linked page contents if the NavigateUrl property is set.
        /// </summary>
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_DT_NS_P_Target")]
        [NotifyParentProperty(true)]
        public string Target
        {
            get
            {
                return this.GetValue(PropertyIDs.Target, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.Target, value);
            }
        }

        /// <summary>
        /// Gets or sets the URL page to navigate to if the nodes are clicked.
        /// </summary>
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_DT_NS_P_NavigateUrl")]
        [NotifyParentProperty(true)]
        public string NavigateUrl
        {
            get
            {
                return this.GetValue(PropertyIDs.NavigateUrl, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.NavigateUrl, value);
            }
        }

        /// <summary>
        /// Gets the absolute site path of the navigation url.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected internal string ResolvedNavigateUrl
        {
            get 
            {
                // Only app-relative paths that start with "~/" after trimming are made absolute,
                // from the trimmed value. Other URLs are returned unchanged.
                if (NavigateUrl != null && NavigateUrl.Trim().IndexOf("~/") == 0)
                {
                    return VirtualPathUtility.ToAbsolute(NavigateUrl.Trim());
                }

                return NavigateUrl;
            }
        }

        /// <summary>
        /// Gets or sets the URL of an image to display with nodes that have child nodes
        /// or support expand/collapse functionality.
        /// </summary>
        [DefaultValue("")]
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_DT_NS_P_ParentNodeImageUrl")]
        [NotifyParentProperty(true)]
        public string ParentNodeImageUrl
        {
            get
            {
                return this.GetValue(PropertyIDs.ParentNodeImageUrl, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.ParentNodeImageUrl, value);
            }
        }

        /// <summary>
        /// Gets or sets a text-only alternate representation for an image, 
        /// which is displayed if the image is not shown on the client. 
        /// </summary>
        /// <seealso cref="ParentNodeImageUrl"/>  
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_DT_NS_P_ParentNodeImageToolTip")]
        [NotifyParentProperty(true)]
        public string ParentNodeImageToolTip
        {
            get
            {
                return this.GetValue(PropertyIDs.ParentNodeImageToolTip, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.ParentNodeImageToolTip, value);
            }
        }

        /// <summary>
        /// Gets or sets the style class applied to all the statically or programatically defined
        /// selected nodes.
        /// </summary>
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_DT_NS_P_SelectedCssClass")]
        [NotifyParentProperty(true)]
        public string SelectedCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.SelectedCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.SelectedCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the style class applied to all the web node images.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_ImageCssClass")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string ImageCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.ImageCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.ImageCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the style applied to all web nodes html element which wrap around nodes html element.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_HolderCssClass")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string HolderCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.HolderCssClass, String.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.HolderCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the style applied to the grouped nodes inside a fake HTML span element.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DT_NS_P_GroupCssClass")]
        [LocalizedCategory("LC_Appearance")]
        [NotifyParentProperty(true)]
        public string GroupCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.GroupCssClass, String.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.GroupCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the style applied to the HTML element which holds the
        /// HTML element of the actual node.
        /// </summary>
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_DT_NS_P_NodeParentCssClass")]
        [NotifyParentProperty(true)]
        public string NodeParentCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.NodeParentCssClass, String.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.NodeParentCssClass, value);
            }
        }

        #endregion
        #endregion

        #region Methods 

        #region Protected Methodsd
        /// <summary>
        /// The number of properties on the object.
        /// </summary>
        protected override int PropCount
        {
            // One more than the highest slot number, 20.
            get { return 21; }
        }
        #endregion
        #endregion
    }
}
