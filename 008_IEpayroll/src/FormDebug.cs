/*
 * Runs as a console-style entry point hosted in a Form subclass. Main first calls
 * TimesPayInterface.BonusAPS. When the first argument is BRAROREN_ACR, it then checks seven
 * appSettings keys, fills a NoInterface from them and runs the access-control reports. Validation
 * and report errors are gathered into one string and appended with a timestamp to the file named
 * by sLogPath when that key is set; nothing is shown on screen. The form itself is an empty
 * designer shell that Main never creates.
 */
using System;
using System.Windows.Forms;
using IEpayroll.ADT;
using System.IO;
using System.Configuration;
using IEpayroll.Creators;
using Lorrerex.Misc.Utils;
using IEpayroll.Report;


namespace IEpayroll
{
    public class FormDebug : Form
    {

        /// <summary>
        /// Puts the main thread in a single-threaded apartment, as Windows Forms and COM components
        /// require.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {

            TimesPayInterface oEpay = new TimesPayInterface();
            // Runs on every launch, before the argument check, and has no try, so an exception
            // here ends Main before any report work.
            oEpay.BonusAPS();

            #region for remote access control reports
            // Access control reports run only when the first argument equals "BRAROREN_ACR"
            // exactly, case included. Otherwise Main ends after the bonus call.
            if (args.Length > 0 && !string.IsNullOrEmpty(args[0]) && args[0] == "BRAROREN_ACR")
            {
                // Also acts as the gate: each missing or empty key adds one line, and reports run
                // only while this stays empty.
                string errMsg = string.Empty;
                //config validation
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["sServer"]))
                {
                    errMsg += "- 'sServer' key is missing or empty in config file.\n";
                }

                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["sName"]))
                {
                    errMsg += "- 'sName' key is missing or empty in config file.\n";
                }

                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["sUser"]))
                {
                    errMsg += "- 'sUser' key is missing or empty in config file.\n";
                }

                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["sPassword"]))
                {
                    errMsg += "- 'sPassword' key is missing or empty in config file.\n";
                }

                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["sRepoType"]))
                {
                    errMsg += "- 'sRepoType' key is missing or empty in config file.\n";
                }

                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["sFilePath"]))
                {
                    errMsg += "- 'sFilePath' key is missing or empty in config file.\n";
                }

                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["sType"]))
                {
                    errMsg += "- 'sType' key is missing or empty in config file.\n";
                }

                //generate reports
                if (string.IsNullOrEmpty(errMsg))
                {
                    try
                    {
                        NoInterface sNoInterface = new NoInterface();

                        sNoInterface.sServer = ConfigurationManager.AppSettings["sServer"];
                        sNoInterface.sName = ConfigurationManager.AppSettings["sName"];
                        sNoInterface.sUser = ConfigurationManager.AppSettings["sUser"];
                        // The config value is passed through EncryptUtil.AesDecrypt, so the key
                        // must hold the encrypted form rather than the plain password.
                        sNoInterface.sPassword = EncryptUtil.AesDecrypt(ConfigurationManager.AppSettings["sPassword"]);
                        sNoInterface.sRepoType = ConfigurationManager.AppSettings["sRepoType"];
                        sNoInterface.TemplateAndPath = ConfigurationManager.AppSettings["sFilePath"];
                        sNoInterface.sType = ConfigurationManager.AppSettings["sType"];

                        sNoInterface.GetAccessControlReports();
                    }
                    catch (Exception ex)
                    {
                        // Concatenating ex uses Exception.ToString, so the log receives the
                        // exception type, message and stack trace.
                        errMsg += ex + "\n";
                    }
                }

                //logging
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["sLogPath"]) && !string.IsNullOrEmpty(errMsg))
                {
                    // The true argument opens the file for appending and creates it if it does not
                    // exist.
                    using (StreamWriter sw = new StreamWriter(ConfigurationManager.AppSettings["sLogPath"], true))
                    {
                        // DateTime.Now is formatted with the current culture, followed by a
                        // newline and the collected messages.
                        sw.WriteLine(@DateTime.Now + "\n" + errMsg);
                    }
                }
            }
            #endregion
        }





        public FormDebug()
        {
            InitializeComponent();
        }

        private void FormDebug_Load(object sender, EventArgs e)
        {

        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets the client size and title and wires the Load event to FormDebug_Load, which does
        /// nothing.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDebug
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(278, 244);
            this.Name = "FormDebug";
            this.Text = "FormDebug";
            this.Load += new System.EventHandler(this.FormDebug_Load);
            this.ResumeLayout(false);

        }
    }
}
