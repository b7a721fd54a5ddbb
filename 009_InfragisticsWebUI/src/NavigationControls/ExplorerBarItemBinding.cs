using System;
using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework.Data;
using Infragistics.Web.UI.Framework;
using WC = System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>
    /// Represents the combination of a DataTreeNodeBinding and a Binding which allows
    /// declarative binding for the hierarchical <see cref="ExplorerBar"/>
    /// </summary>
    public class ExplorerBarItemBinding : DataBinding
    {
        /// <summary>
        /// Holds every field mapping; each public property below reads and writes straight through
        /// to this object, so the binding keeps no state of its own.
        /// </summary>
        private DataTreeNodeBinding _binding;

        /// <summary>
        /// Initializes a new <see cref="ExplorerBarItemBinding"/>
        /// </summary>
        public ExplorerBarItemBinding()
        {
            // Created eagerly so a binding built by the constructor is usable at once; the
            // explicit conversion from DataTreeNodeBinding later replaces it.
            _binding = new DataTreeNodeBinding();
        }

        private DataTreeNodeBinding DataTreeNodeBinding
        {
            get
            {
                // Recreates the inner binding if it is null, for example after a conversion from a
                // null DataTreeNodeBinding, so property access never throws on a missing inner
                // object.
                if (_binding == null)
                    _binding = new DataTreeNodeBinding();
                return _binding;
            }
        }

        /// <summary>
        /// Gets or sets the NavigateUrlField property which determines the bound field that provides
        /// the URL to navigate to for each item.
        /// The default value is an empty string which represents the default property of the underlying
        /// data object.
        /// </summary>
        [LocalizedDescription("LD_NIB_P_NavigateUrlFields")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [LocalizedCategory("LC_Data")]
        [DefaultValue("")]
        public string NavigateUrlField
        {
            // The outer name is singular while the inner property is plural; both refer to the
            // same setting.
            get { return this.DataTreeNodeBinding.NavigateUrlFields; }
            set { this.DataTreeNodeBinding.NavigateUrlFields = value; }
        }
        /// <summary>
        /// Gets or sets the TargetField property which determines the bound field that provides
        /// the target of the link for each item.
        /// The default value is an empty string which represents the default property of the underlying
        /// data object.
        /// </summary>
        [LocalizedDescription("LD_NIB_P_TargetField")]
        [DefaultValue("")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [LocalizedCategory("LC_Data")]
        public string TargetField
        {
            get { return this.DataTreeNodeBinding.TargetField; }
            set { this.DataTreeNodeBinding.TargetField = value; }
        }
        /// <summary>
        /// Gets or sets the TextField property which determines the bound field that provides
        /// the text to display in each item.
        /// The default value is an empty string which represents the default property of the underlying
        /// data object.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_NIB_P_TextField")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [LocalizedCategory("LC_Data")]
        public string TextField
        {
            get { return this.DataTreeNodeBinding.TextField; }
            set { this.DataTreeNodeBinding.TextField = value; }
        }
        /// <summary>
        /// Gets or sets the TextFormatString property.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [DefaultValue("")]
        [LocalizedDescription("LD_NIB_P_TextFormatString")]
        public string TextFormatString
        {
            get { return this.DataTreeNodeBinding.TextFormatString; }
            set { this.DataTreeNodeBinding.TextFormatString = value; }
        }
        /// <summary>
        /// Gets or sets the ToolTipField property which determines the bound field that provides
        /// the tooltip of each item.
        /// </summary>
        [LocalizedDescription("LD_NIB_P_ToolTipField")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DefaultValue("")]
        [LocalizedCategory("LC_Data")]
        public string ToolTipField
        {
            get { return this.DataTreeNodeBinding.ToolTipField; }
            set { this.DataTreeNodeBinding.ToolTipField = value; }
        }
        /// <summary>
        /// The name of the data field which provides the unique key for this ExplorerBarItemBinding.
        /// </summary>
        [DefaultValue("")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [LocalizedDescription("WebBinding_KeyField")]
        [LocalizedCategory("LC_Data")]
        public override string KeyField
        {
            // Overrides the base key field so the key is held in the inner binding with the other
            // mappings rather than in DataBinding.
            get { return this.DataTreeNodeBinding.KeyField; }
            set { this.DataTreeNodeBinding.KeyField = value; }
        }
        /// <summary>
        /// Gets or sets the ImageUrlField property which determines the bound field that provides
        /// the link to the image destination to display in each item.
        /// The default value is an empty string which represents the default property of the underlying
        /// data object.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [DefaultValue("")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [LocalizedDescription("LD_WEB_NIB_ImageUrlField")]
        public string ImageUrlField
        {
            get { return this.DataTreeNodeBinding.ImageUrlField; }
            set { this.DataTreeNodeBinding.ImageUrlField = value; }
        }
        /// <summary>
        /// Gets or sets the member name of the data provider if the DataSource has more than one view.
        /// </summary>
        [LocalizedDescription("WebBinding_DataMember")]
        [LocalizedCategory("LC_Data")]
        [DefaultValue("")]
        public override string DataMember
        {
            // Also overridden so the data member lives in the inner binding; setting it here
            // changes what the wrapped binding reads.
            get { return this.DataTreeNodeBinding.DataMember; }
            set { this.DataTreeNodeBinding.DataMember = value; }
        }
        /// <summary>
        /// Gets or sets the NavigateUrlFormatString property.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_NIB_P_NavigateUrlFormatString")]
        [LocalizedCategory("LC_Data")]
        public string NavigateUrlFormatString
        {
            get { return this.DataTreeNodeBinding.NavigateUrlFormatString; }
            set { this.DataTreeNodeBinding.NavigateUrlFormatString = value; }
        }
        /// <summary>
        /// Gets or sets the ValueField property which determines the bound field that provides
        /// the value of each item.
        ///The default value is an empty string which represents the default property of the underlying
        /// data object.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DefaultValue("")]
        [LocalizedDescription("LD_NIB_P_ValueField")]
        public string ValueField
        {
            get { return this.DataTreeNodeBinding.ValueField; }
            set { this.DataTreeNodeBinding.ValueField = value; }
        }
        /// <summary>
        /// Gets or sets the Default Text property which is applied if the text property is not bound on a given node in the <see cref="ExplorerBar"/>
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_NIB_P_DefaultText")]
        [DefaultValue("")]
        public string DefaultText
        {
            // Used only when no text field is bound on a given item, so an empty text field plus
            // an empty default gives an item with empty text.
            get { return this.DataTreeNodeBinding.DefaultText; }
            set { this.DataTreeNodeBinding.DefaultText = value; }
        }

        /// <summary>
        /// Wraps the given instance rather than copying it, so later changes made through either
        /// object are seen by both.
        /// </summary>
        public static explicit operator ExplorerBarItemBinding(DataTreeNodeBinding nodeBinding)
        {
            // The constructor first makes a fresh inner binding, which the initializer then
            // discards in favour of the one passed in.
            return new ExplorerBarItemBinding() { _binding = nodeBinding };
        }

        /// <summary>
        /// Returns the live inner binding, not a copy, and creates one if it is null; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public static explicit operator DataTreeNodeBinding(ExplorerBarItemBinding binding)
        {
            return binding.DataTreeNodeBinding;
        }
    }

}
