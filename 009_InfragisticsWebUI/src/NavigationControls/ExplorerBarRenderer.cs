/*
 * Renders the explorer bar as one div, with display block and hidden horizontal overflow, that
 * wraps the control's internal tree. In design mode it first prepares content: it sets up item
 * styles, builds groups from the declared collection when no data source is set, instantiates a
 * template into each node's container and data-binds it, and expands the first enabled group when
 * nothing is expanded yet. Initialize must run before any field is read.
 */
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Infragistics.Web.UI.NavigationControls
{
	internal class ExplorerBarRenderer : Infragistics.Web.UI.Framework.RendererBase
	{
		private WebExplorerBar _weBar;
		private string _baseImageDir;

		protected internal override void RenderContents(HtmlTextWriter writer)
		{
			base.RenderContents(writer);

			// This must come before the design-mode block, because it assigns _weBar, which every
			// later step reads.
			this.Initialize(writer);

			if (this.DesignMode)
			{
				this._weBar.SetupItemStyles();


				// Declared groups are initialized only when neither DataSource nor DataSourceID is
				// set, so data-bound bars are left alone.
				if (this._weBar.Groups.Count > 0 && 
					this._weBar.DataSource == null && this._weBar.DataSourceID == string.Empty)
				{
					this._weBar.InitializeGroups(this._weBar.Groups);
				}

				System.Collections.ArrayList list = _weBar.InternalTree.AllNodes;
				foreach (DataTreeNode childNode in list)
				{
					// Each node's template is chosen here: no TemplateId and no bar ItemTemplate
					// uses the node's own Template; a TemplateId looks up a named template,
					// skipped if none is found; otherwise the bar's ItemTemplate is used.
					if (childNode.TemplateId == string.Empty && this._weBar.ItemTemplate == null)
					{
						childNode.Template.InstantiateIn(childNode.TemplateContainer);
					}
					else if (childNode.TemplateId != string.Empty)
					{
						ItemTemplate tempTemplate = this._weBar.FindTemplateById(childNode.TemplateId);
						if ((tempTemplate != null) && (tempTemplate.Template != null))
						{
							tempTemplate.Template.InstantiateIn(childNode.TemplateContainer);
							tempTemplate.Controls.Add(childNode.TemplateContainer);
						}
					}
					else
					{
						this._weBar.ItemTemplate.InstantiateIn(childNode.TemplateContainer);
					}
					if (childNode != null && childNode.TemplateContainer != null)
						childNode.TemplateContainer.DataBind();
				}

				if (this._weBar.GroupExpandBehavior == GroupExpandBehavior.Default && !this._weBar.Groups.IsExpandedGroupAdded)
                    this._weBar.Groups.ExpandFirstEnabledGroup();
            }


            writer.AddAttribute(HtmlTextWriterAttribute.Id, this._weBar.ClientID);

            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "block");
            writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowX, "hidden");
			// Width and height go into the inline style only in design mode.
			if (this.DesignMode)
			{
				if (!this._weBar.Width.IsEmpty)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this._weBar.Width.ToString());

				if (!this._weBar.Height.IsEmpty)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height, this._weBar.Height.ToString());
			}
	

			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			this._weBar.InternalTree.RenderControl(writer);
			

			writer.RenderEndTag();
		}



        protected internal virtual void Initialize(HtmlTextWriter writer)
        {
            this._weBar = this.Control as WebExplorerBar;

            this._baseImageDir = this.StyleBot.ImageDirectoryResolved();

            //Almost no whitespaces/newlines
            writer.NewLine = string.Empty;
        }


    }
}
