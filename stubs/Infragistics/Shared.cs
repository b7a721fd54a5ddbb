// Part of the Infragistics WebUI replacement, written for this project from its callers: the box style of the
// panel and tree controls (padding and per-side border details on top of the WebControls style), rendered as CSS.
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Shared
{
    public class Style : System.Web.UI.WebControls.Style
    {
        private readonly PaddingSpec padding = new PaddingSpec();
        private readonly BorderDetails borderDetails = new BorderDetails();

        public PaddingSpec Padding
        {
            get { return padding; }
        }

        public BorderDetails BorderDetails
        {
            get { return borderDetails; }
        }

        /// <summary>The url of the background image.</summary>
        public string BackgroundImage { get; set; }

        protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver)
        {
            base.FillStyleAttributes(attributes, urlResolver);
            if (!string.IsNullOrEmpty(BackgroundImage))
                attributes.Add(HtmlTextWriterStyle.BackgroundImage, urlResolver == null ? BackgroundImage : urlResolver.ResolveClientUrl(BackgroundImage));
            if (!padding.Left.IsEmpty) attributes.Add(HtmlTextWriterStyle.PaddingLeft, padding.Left.ToString());
            if (!padding.Top.IsEmpty) attributes.Add(HtmlTextWriterStyle.PaddingTop, padding.Top.ToString());
            if (!padding.Right.IsEmpty) attributes.Add(HtmlTextWriterStyle.PaddingRight, padding.Right.ToString());
            if (!padding.Bottom.IsEmpty) attributes.Add(HtmlTextWriterStyle.PaddingBottom, padding.Bottom.ToString());
            if (!borderDetails.WidthBottom.IsEmpty) attributes.Add("border-bottom-width", borderDetails.WidthBottom.ToString());
            if (borderDetails.StyleBottom != BorderStyle.NotSet) attributes.Add("border-bottom-style", borderDetails.StyleBottom.ToString().ToLowerInvariant());
            if (!borderDetails.ColorBottom.IsEmpty)
                attributes.Add("border-bottom-color", borderDetails.ColorBottom == Color.Transparent ? "transparent" : ColorTranslator.ToHtml(borderDetails.ColorBottom));
        }

        /// <summary>Takes from s what this style does not set itself.</summary>
        public override void MergeWith(System.Web.UI.WebControls.Style s)
        {
            base.MergeWith(s);
            Style other = s as Style;
            if (other == null) return;
            if (string.IsNullOrEmpty(BackgroundImage)) BackgroundImage = other.BackgroundImage;
            if (padding.Left.IsEmpty) padding.Left = other.padding.Left;
            if (padding.Top.IsEmpty) padding.Top = other.padding.Top;
            if (padding.Right.IsEmpty) padding.Right = other.padding.Right;
            if (padding.Bottom.IsEmpty) padding.Bottom = other.padding.Bottom;
            if (borderDetails.WidthBottom.IsEmpty) borderDetails.WidthBottom = other.borderDetails.WidthBottom;
            if (borderDetails.StyleBottom == BorderStyle.NotSet) borderDetails.StyleBottom = other.borderDetails.StyleBottom;
            if (borderDetails.ColorBottom.IsEmpty) borderDetails.ColorBottom = other.borderDetails.ColorBottom;
        }
    }

    public class PaddingSpec
    {
        public Unit Left { get; set; }
        public Unit Top { get; set; }
        public Unit Right { get; set; }
        public Unit Bottom { get; set; }
    }

    public class BorderDetails
    {
        public Color ColorBottom { get; set; }
        public Unit WidthBottom { get; set; }
        public BorderStyle StyleBottom { get; set; }
    }
}
