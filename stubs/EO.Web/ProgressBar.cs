// Replacement for the EO.Web ProgressBar control, written for this project from its callers: a WebControl
// with Minimum/Maximum/Value that renders a plain HTML bar with the task's messages. A postback to the
// control (Page.ClientScript.GetPostBackEventReference(bar, "")) runs the page's RunTask handler, whose
// UpdateProgress calls move the bar and add to the messages shown when the page comes back.
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EO.Web
{
    public delegate void ProgressTaskEventHandler(object sender, ProgressTaskEventArgs e);

    [DefaultEvent("RunTask")]
    [ToolboxData("<{0}:ProgressBar runat=server></{0}:ProgressBar>")]
    public class ProgressBar : WebControl, IPostBackEventHandler
    {
        public event ProgressTaskEventHandler RunTask;

        public ProgressBar() : base(HtmlTextWriterTag.Div)
        {
        }

        public int Minimum
        {
            get { return (int)(ViewState["Minimum"] ?? 0); }
            set { ViewState["Minimum"] = value; }
        }

        public int Maximum
        {
            get { return (int)(ViewState["Maximum"] ?? 100); }
            set { ViewState["Maximum"] = value; }
        }

        public int Value
        {
            get { return (int)(ViewState["Value"] ?? Minimum); }
            set { ViewState["Value"] = value; }
        }

        /// <summary>The messages the last task reported, in order.</summary>
        private string Message
        {
            get { return (string)(ViewState["Message"] ?? string.Empty); }
            set { ViewState["Message"] = value; }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            OnRunTask(new ProgressTaskEventArgs(this));
        }

        protected virtual void OnRunTask(ProgressTaskEventArgs e)
        {
            Message = string.Empty;
            if (RunTask != null) RunTask(this, e);
        }

        internal void Report(int value, string message)
        {
            Value = value;
            if (!string.IsNullOrEmpty(message)) Message = Message + message;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int span = Maximum - Minimum;
            int percent = span <= 0 ? 0 : (int)(Math.Max(0, Math.Min(span, Value - Minimum)) * 100L / span);

            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "solid");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth, "1px");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, percent + "%");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "#3a6ea5");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Color, "#ffffff");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write(percent + "%");
            writer.RenderEndTag();
            writer.RenderEndTag();

            if (Message.Length > 0)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Pre);
                writer.WriteEncodedText(Message);
                writer.RenderEndTag();
            }
        }
    }

    /// <summary>
    /// Handed to a RunTask handler: UpdateProgress moves the bar and adds a message; IsStopped tells
    /// that the browser has gone away, so the task may end early.
    /// </summary>
    public class ProgressTaskEventArgs : EventArgs
    {
        private readonly ProgressBar _bar;

        public ProgressTaskEventArgs(ProgressBar bar)
        {
            _bar = bar;
        }

        public bool IsStopped
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context != null && !context.Response.IsClientConnected;
            }
        }

        public void UpdateProgress(int value)
        {
            _bar.Report(value, null);
        }

        public void UpdateProgress(int value, string message)
        {
            _bar.Report(value, message);
        }
    }

    /// <summary>Run-time settings of the library.</summary>
    public static class Runtime
    {
        /// <summary>How much diagnostic detail the controls render (0 = none).</summary>
        public static int DebugLevel { get; set; }
    }
}
