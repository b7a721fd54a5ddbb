namespace Lorrerex.eSolution.ePayroll.ePayrollTest
{
    using System;
    using System.Text;
    using System.Diagnostics;
    using System.Text.RegularExpressions;
    using System.IO;
    using System.Collections;
    using System.Web;
    using Lorrerex.WebUtil;

    public class kaerglinterfacereport : System.Web.UI.Page
    {
        internal ArrayList myProcessArray = new ArrayList();
        private Process myProcess;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Missing session values become empty strings, so the checks below never see null.
            string PAR_GALNOTIX_GL_PAR = Session["GALNOTIX_GL_PAR"] != null ? (string)Session["GALNOTIX_GL_PAR"] : string.Empty;     
            string PAR_GALNOTIX_GL_FILENAME = Session["GALNOTIX_BACKUPFILENAME_CSV"] != null ? (string)Session["GALNOTIX_BACKUPFILENAME_CSV"] : string.Empty ;

            StringBuilder sb = new StringBuilder();

            // The export runs only when the session flag is exactly "1" after trimming. The flag
            // is cleared below, so a later load of this page sends nothing.
            if (!string.IsNullOrEmpty(PAR_GALNOTIX_GL_PAR) && PAR_GALNOTIX_GL_PAR.Trim() == "1")
            {
                // This lists processes whose loaded module paths match the file. Only those are
                // reported. Other handles on the file are not detected here.
                ArrayList list = this.getFileProcesses(PAR_GALNOTIX_GL_FILENAME);
                foreach (Process p in list)
                {
                    sb.Append(p.ProcessName + "\n");
                }

                // The prompt appears only when at least one process matched. The download goes
                // ahead either way.
                if(sb.Length >0)
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, sb.ToString());
                }
                               
                // This throws if the session held no file name or the file no longer exists on the
                // server.
                byte[] fileContent = File.ReadAllBytes(PAR_GALNOTIX_GL_FILENAME);

                Session["GALNOTIX_GL_XLS"] = null;
                // Both keys are cleared before the file is sent, so a refresh or a second visit
                // does not export it again.
                Session["GALNOTIX_GL_PAR"] = null; // kill it

                // The response ends inside this call, so no code placed after it in Page_Load will
                // run.
                this.PushToBrowser(PAR_GALNOTIX_GL_FILENAME, fileContent);
                
            }
        }

        private void PushToBrowser(String FilePath, byte[] Data)
        {
            HttpContext.Current.Response.ContentType = "image/jpeg";
            // Only the file name goes into the header, so the server directory is not exposed to
            // the browser.
            HttpContext.Current.Response.AppendHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(FilePath));
            HttpContext.Current.Response.TransmitFile(FilePath);
            // Response.End stops the request by throwing ThreadAbortException. Anything written
            // after it is lost.
            HttpContext.Current.Response.End();
        }

        private void JustOpenFile(string FILENAME)
        {
            Response.Redirect(FILENAME);
        }

        protected void PopupSaveAsDialog(string sCompleteFileName)
        {
            int ChunkSize;
            Stream myStream = null;
            byte[] Buffer = new byte[100000];

            // Get the physical path to the file.
            String Path = sCompleteFileName;

            // Parse the file name from the physical path.
            string FileName = System.IO.Path.GetFileName(Path);


            // Clear the content of the response
            Response.Clear();

            // Add the file name and attachment, which will force the open/cance/save dialog to shown to the user

            Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName);

            try
            {
                // The file is opened with shared read, so other readers can keep it open during
                // the send.
                myStream = new System.IO.FileStream(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                // Get the length of the file to be sent
                long Lenght = myStream.Length;

                // Add the file size into the ressponse header

                Response.AddHeader("Content-Length", Lenght.ToString());
                // Send encoding type
                Response.ContentEncoding = Encoding.UTF8;

                // set the HTTP content type of the output stream
                Response.ContentType = "application/ms-excel"; 

                // Read the bytes from the file until all bytes in the file were sent to the client
                while (Lenght > 0)
                {
                    // A disconnected client sets the counter to -1, which ends the loop without
                    // reading the rest of the file. For example, a 250000-byte file goes out as
                    // 100000, 100000 and 50000 bytes.
                    if (Response.IsClientConnected)
                    {
                        // Read chunk of bytes from the file
                        ChunkSize = myStream.Read(Buffer, 0, 100000);

                        // Send the file chunk to the client
                        Response.OutputStream.Write(Buffer, 0, ChunkSize);

                        // Flush the content to the client
                        Response.Flush();

                        // Clear buffer
                        Buffer = new byte[100000];

                        // Reduce the lenght counter with the number of bytes sent 
                        Lenght = Lenght - ChunkSize;
                    }

                    else
                    {
                        // Response is no longer connected to the client, stop exporting data
                        Lenght = -1;
                    }
                }

            }
            catch (System.Exception e)
            {
                // Send error to client
                Response.Write("Error : " + e.Message);
            }
            finally
            {
                // The stream is null when opening failed, so it is closed only if it was created.
                if (myStream != null)
                {
                    // Close the file
                    myStream.Close();
                }
                // Make sure to end the reponse
                Response.End();
                Response.Close();
            }

        }

        public bool CheckIfFileIsBeingUsed(string fileName)
        {
            try
            {
                // FileShare.None fails if any other handle is open. Any other error, such as a
                // missing file or a denied access, also counts as "in use".
                using (File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
            }
            catch (Exception)
            {
                // Every exception maps to true, not only sharing violations.
                return true;
            }

            return false;
        }

        protected void PopupSaveAsDialogCSV(string sCompleteFileName)
        {
            int ChunkSize;
            Stream myStream = null;
            // The buffer holds 1000 bytes here. For example, a 2500-byte CSV is sent in three
            // writes of 1000, 1000 and 500 bytes, each flushed.
            byte[] Buffer = new byte[1000];

            // Get the physical path to the file.
            String Path = sCompleteFileName;

            // Parse the file name from the physical path.
            string FileName = System.IO.Path.GetFileName(Path);

            // Clear the content of the response 
            Response.Clear();

            // Add the file name and attachment, which will force the open/cance/save dialog to shown to the user
            Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName);

            try
            {
                myStream = new System.IO.FileStream(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                // Get the length of the file to be sent
                long Lenght = myStream.Length;

                // Add the file size into the ressponse header
                Response.AddHeader("Content-Length", Lenght.ToString());
                // Send encoding type
                Response.ContentEncoding = Encoding.UTF8;

                // set the HTTP content type of the output stream
                Response.ContentType = "text/csv";

                // Read the bytes from the file until all byes in the file were sent to the client

                while (Lenght > 0)
                {
                    // This works the same way as the loop above, with 1000-byte chunks.
                    if (Response.IsClientConnected)
                    {
                        // Read chunk of bytes from the file
                        ChunkSize = myStream.Read(Buffer, 0, 1000);

                        // Send the file chunk to the client
                        Response.OutputStream.Write(Buffer, 0, ChunkSize);

                        // Flush the content to the client
                        Response.Flush();

                        // Clear buffer
                        Buffer = new byte[1000];

                        // Reduce the lenght counter with the number of bytes sent 
                        Lenght = Lenght - ChunkSize;

                    }

                    else
                    {
                        // Response is no longer connected to the client, stop exporting data
                        Lenght = -1;
                    }
                }

            }
            catch (System.Exception e)
            {
                // Send error to client
                Response.Write("Error : " + e.Message);
            }
            finally
            {
                // The stream is closed before the response is ended, so the file handle is
                // released even when sending failed.
                if (myStream != null)
                {
                    // Close the file
                    myStream.Close();
                }
                // Make sure to end the reponse
                Response.End();
                Response.Close();

            }

        }

        private void ReleaseFileFromProcess(string FILENAME)
        {
            string filepath = FILENAME;

            Process p = new Process();
            p.StartInfo.FileName = "handle.exe";
            p.StartInfo.Arguments = filepath;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.Start();
            // The tool's output is read only after the tool has exited.
            p.WaitForExit();
            string o = p.StandardOutput.ReadToEnd();
            // This captures the digits that follow "pid:" and whitespace, and that are themselves
            // followed by whitespace. Each match is taken as one process id.
            string r = "(?<=\\s+pid:\\s+)\\b(\\d+)\\b(?=\\s+)";
            foreach (Match m in Regex.Matches(o, r))
            {
                // Every matched process is killed. This throws if that process has already exited.
                Process.GetProcessById(int.Parse(m.Value)).Kill();
            }
        }

        private ArrayList getFileProcesses(string strFile)
        {
            // The same member list is cleared and refilled on every call, so an earlier returned
            // reference changes too.
            myProcessArray.Clear();
            Process[] procs = Process.GetProcesses();
            int i = 0;
            for (i = 0; i <= procs.GetUpperBound(0); i++)
            {
                myProcess = procs[i];
                // Processes with no threads are skipped before their modules are touched.
                if (myProcess.Threads.Count > 0)
                {
                    // Reading Modules can throw for processes this account cannot inspect. Those
                    // processes are logged and skipped.
                    try
                    {
                        ProcessModuleCollection processModuleCollection = myProcess.Modules;
                        int j = 0;
                        for (j = 0; j <= processModuleCollection.Count - 1; j++)
                        {
                            // The comparison is case-insensitive on the whole path, so strFile
                            // must be a full path to match.
                            if (processModuleCollection[j].FileName.ToLower().CompareTo(strFile.ToLower()) == 0)
                            {
                                myProcessArray.Add(myProcess);
                                // A process is added at most once, even if several of its modules
                                // match.
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("Error: " + ex.Message);
                    }
                }
            }
            return myProcessArray;
        }

    }

}
