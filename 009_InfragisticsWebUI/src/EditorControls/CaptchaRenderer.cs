/*
 * Renders the WebCaptcha control as one outer div whose content depends on ProtectionMode. In
 * HumanOnlyInputField mode it stores the control's CaptchaImageSettings in session state under a
 * new GUID, and both the image URL and the audio link carry that GUID to WebCaptchaImage.axd. It
 * then writes the challenge as an image or plain text, the instruction label, the input editor,
 * the audio and refresh links and the submit button. In InvisibleInputField mode only the hidden
 * text box is written. After that, a validation failure puts the error message either inline or
 * into an external label.
 */
using System;
using Infragistics.Web.UI.Resources;
using Infragistics.Web.UI.Framework;
using System.Web.UI;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Renderer of <see cref="WebCaptcha"/>
    /// </summary>
    public class CaptchaRenderer : RendererBase
    {
        #region Constants and Fields

        internal const string RefreshButtonMarker = "RefreshButton";
        internal const string AudioButtonMarker = "AudioButton";

        /// <summary>
        /// Used as the image source when the generated image cannot be served, for example in
        /// design mode or when no session is available.
        /// </summary>
        internal const string DefaultCaptchaImageName = "igc_DefautImage.gif";

        /// <summary>
        /// Reassigned from Control at the start of each RenderContents call, so every render works
        /// on the control currently being rendered.
        /// </summary>
        private WebCaptcha _webCaptcha;

        #endregion // Constants and Fields

        #region Methods

        #region Protected Methods

        /// <summary>
        /// Renders the control inner markup.
        /// </summary>
        /// <param name="writer">The writer</param>
        protected internal override void RenderContents(HtmlTextWriter writer)
        {
            // Get the field
            this._webCaptcha = this.Control as WebCaptcha;

            base.RenderContents(writer);

            writer.AddAttribute(HtmlTextWriterAttribute.Id, this._webCaptcha.ClientID);
            // The renderer type class is added only in human-input mode, so invisible mode keeps a
            // plain div.
            if (this._webCaptcha.ProtectionMode == ProtectionMode.HumanOnlyInputField)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaRendererTypeClass));
            }

            // An empty Unit writes no inline style, which leaves the size to the CSS classes.
            if (this._webCaptcha.Width.IsEmpty == false)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this._webCaptcha.Width.ToString());
            }

            if (this._webCaptcha.Height.IsEmpty == false)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, this._webCaptcha.Height.ToString());
            }

            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            // Set when there is no page or session. It then blocks storing the settings and
            // switches the image to the default picture.
            bool isSessionNull = false;
            try
            {
                System.Web.SessionState.HttpSessionState session = null;
                if (this.Page != null && this.Page.Session != null)
                {
                    session = this.Page.Session;
                }
                else
                {
                    isSessionNull = true;
                }
            }
            catch (Exception)
            {
                // Reading Page.Session can throw when session state is unavailable, so an
                // exception counts the same as having no session.
                isSessionNull = true;
            }

            if (this._webCaptcha.ProtectionMode == ProtectionMode.HumanOnlyInputField)
            {
                // A new GUID is made on every render. It keys the session entry and is reused in
                // the image and audio links below, which keeps the three in step.
                string guid = Guid.NewGuid().ToString();
                if (this.DesignMode == false && this._webCaptcha.Page != null && isSessionNull == false)
                {
                    // Text is copied from Value before storing, so the stored settings hold the
                    // current challenge text.
                    this._webCaptcha.CaptchaImageSettings.Text = _webCaptcha.Value;
                    this._webCaptcha.Page.Session[guid] = this._webCaptcha.CaptchaImageSettings;
                }

                writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaRendererEditorAreaStyleClass));
                writer.RenderBeginTag(HtmlTextWriterTag.Div);

                // Only CharsRandom and Words draw an image. Any other dictionary mode writes
                // ChallengeValue as plain text in a span instead.
                if (this._webCaptcha.CaptchaDictionaryMode == CaptchaDictionaryMode.CharsRandom
                    || this._webCaptcha.CaptchaDictionaryMode == CaptchaDictionaryMode.Words)
                {
                    string imageUrl = String.Empty;
                    if (this.DesignMode == false && this._webCaptcha.Page != null && isSessionNull == false)
                    {
                        imageUrl = "WebCaptchaImage.axd?guid=" + guid;
                    }
                    else
                    {
                        imageUrl = StyleBot.ResolveImageUrl(CaptchaRenderer.DefaultCaptchaImageName);
                    }

                    writer.AddAttribute("src", imageUrl);
                    writer.AddAttribute("title", this._webCaptcha.CaptchaImageSettings.Tooltip);
                    writer.AddAttribute("alt", this._webCaptcha.CaptchaImageSettings.AltText);
                    // Unit.ToString gives values such as "60px", and stripping "px" leaves "60"
                    // for the HTML attribute. With the defaults the tag gets width="175"
                    // height="60", while a non-pixel unit such as "50%" passes through unchanged.
                    writer.AddAttribute(
                        "height",
                        this._webCaptcha.CaptchaImageSettings.Height.ToString().Replace("px", string.Empty)
                    );
                    writer.AddAttribute(
                        "width",
                        this._webCaptcha.CaptchaImageSettings.Width.ToString().Replace("px", string.Empty)
                    );

                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaImageClass));

                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaChallengeValueClass));
                    writer.RenderBeginTag(HtmlTextWriterTag.Span);
                    writer.WriteLine(this._webCaptcha.ChallengeValue);
                    writer.RenderEndTag();
                }

                if (!String.IsNullOrEmpty(this._webCaptcha.CaptchaInfoTextLabel))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaRendererInstructionClass));
                    writer.RenderBeginTag(HtmlTextWriterTag.Label);
                    writer.Write(this._webCaptcha.CaptchaInfoTextLabel);
                    writer.RenderEndTag();
                }

                // When CaptchaEditorID is empty the built-in editor is written here; otherwise no
                // editor is written inside the captcha.
                if (this._webCaptcha.CaptchaEditorID == String.Empty)
                {
                    this._webCaptcha.InputValueEditor.ReadOnly = false;
                    // The default class is filled in only when none is set, so a class the page
                    // assigns is kept.
                    if (string.IsNullOrEmpty(this._webCaptcha.InputValueEditor.CssClass))
                    {
                        this._webCaptcha.InputValueEditor.CssClass = this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaEditorClass);
                    }

                    this._webCaptcha.InputValueEditor.RenderControl(writer);
                }

                // Closes the editor-area div opened above, before the button row starts.
                writer.RenderEndTag();

                writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaRendererRefreshAudioButtonsClass));
                writer.RenderBeginTag(HtmlTextWriterTag.Div);

                if (this._webCaptcha.AudioButton.Visible)
                {
                    // Uses the same GUID as the image, with audio=true added, so the audio link
                    // points at the same stored settings.
                    writer.AddAttribute("href", "WebCaptchaImage.axd?guid=" + guid + "&audio=true");
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    this._webCaptcha.AudioButton.Render(writer);
                    writer.RenderEndTag();
                }

                if (this._webCaptcha.RefreshButton.Visible)
                {
                    // The href "#" keeps navigation on the page; the RefreshButtonLink marker
                    // attribute tags the link for the client side.
                    RunBot.AddXAttribute(writer, this.ClientAttributeMarker, "RefreshButtonLink");
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    this._webCaptcha.RefreshButton.Render(writer);
                    writer.RenderEndTag();
                }

                writer.RenderEndTag();

                // As with the editor, a CssClass already set on the submit button is left alone.
                if (string.IsNullOrEmpty(this._webCaptcha.SubmitButton.CssClass))
                {
                    this._webCaptcha.SubmitButton.CssClass = this.StyleBot.GetStyleClassString((int)StyleClass.SubmitButtonClass);
                }

                this._webCaptcha.SubmitButton.RenderControl(writer);

                // An empty div with clear:left ends any left floats above it, so content after the
                // captcha starts below them.
                writer.AddStyleAttribute("clear", "left");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.RenderEndTag();
            }
            else if (this._webCaptcha.ProtectionMode == ProtectionMode.InvisibleInputField)
            {
                // Invisible mode writes only the hidden text box, with no image, buttons or
                // session entry.
                this._webCaptcha.InvisibleTextBox.RenderControl(writer);
            }

            // The error is shown only after a failed validation, outside design mode and outside
            // callbacks.
            if (this._webCaptcha.IsValid == false && this._webCaptcha.IsDesignMode == false && this.RunBot.IsCallback == false)
            {
                if (string.IsNullOrEmpty(this._webCaptcha.CaptchaErrorLabelID))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleBot.GetStyleClassString((int)StyleClass.CaptchaErrorClass));
                    writer.RenderBeginTag(HtmlTextWriterTag.Span);
                    writer.Write(this._webCaptcha.ErrorMessage);
                    writer.RenderEndTag();
                }
                else if (string.IsNullOrEmpty(this._webCaptcha.CaptchaErrorLabelID) == false)
                {
                    // If no control with that ID is found, or it does not implement ITextControl,
                    // the message is not shown anywhere.
                    ITextControl labelControl = this.Page.FindControl(this._webCaptcha.CaptchaErrorLabelID) as ITextControl;
                    if (labelControl != null)
                    {
                        labelControl.Text = this._webCaptcha.ErrorMessage;
                    }
                }
            }

            // Closes the outer div opened before the mode branches, so it wraps every mode and the
            // error span.
            writer.RenderEndTag();

        }

        #endregion Protected Methods

        #endregion Methods

    }
}
