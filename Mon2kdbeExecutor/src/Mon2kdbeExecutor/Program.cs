/*
 * Runs as a child process that serves Money DAT files to a parent over two anonymous pipes, whose
 * handles come in the arguments. An optional parent process ID starts a watcher that kills this
 * process once the parent exits. Commands and responses are framed by START and END lines, one
 * argument per line. The first command line selects an action, and the first response line is OK
 * or an ERROR text. OPEN_FILE or REOPEN_FILE must come before the DAT_ and PRICEDAT_ commands,
 * because those commands use the helpers that the open commands create and keep between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Text.RegularExpressions;

using Mon2kdbeExecutor.MoneyConnectors;

using Quaretix.InShop.DataConnectors;

namespace Mon2kdbeExecutor
{
    class Program
    {
        static void Main(string[] args)
        {
            // With fewer than three arguments the process ends at once and writes nothing.
            if (args == null || args.Length < 3)
                return;

            // args[0] is opened below as the handle this process writes responses to, and args[1]
            // as the handle it reads commands from.
            string inHandle = args[0];
            string outHandle = args[1];

            int ParentProcessID = 0;
            // If the third argument is not a number, no watcher starts, and the process runs until
            // CLOSE_PROCESS or a pipe error.
            if (int.TryParse(args[2], out ParentProcessID))
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.WorkerReportsProgress = false;
                backgroundWorker.WorkerSupportsCancellation = true;
                // DoWork blocks until the parent ends. If GetProcessById throws because the parent
                // is already gone, BackgroundWorker passes the exception to RunWorkerCompleted, so
                // the kill below still runs.
                backgroundWorker.DoWork += (object sender, DoWorkEventArgs e) =>
                {
                    Process Parent = Process.GetProcessById(ParentProcessID);
                    // Mono returns at once from WaitForExit on a process it did not start, so
                    // there the parent is polled.
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                        while (!Parent.HasExited) System.Threading.Thread.Sleep(500);
                    else
                        Parent.WaitForExit();
                };
                backgroundWorker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
                {
                    // Killing the current process ends the command loop too, so the child does not
                    // outlive its parent.
                    Process.GetCurrentProcess().Kill();
                };
                backgroundWorker.RunWorkerAsync();
            }

            // Both helpers stay null until an open command sets them. A command sent before that
            // throws NullReferenceException, which the per-command catch turns into an ERROR
            // response.
            MoneyDatIniFileHelper iniDataHelper = null;
            MoneyDatPricesFileHelper priceDataHelper = null;

            using (AnonymousPipeClientStream pipeRead = new AnonymousPipeClientStream(PipeDirection.In, outHandle))
            {
                using (AnonymousPipeClientStream pipeWrite = new AnonymousPipeClientStream(PipeDirection.Out, inHandle))
                {
                    using (StreamReader srPipeRead = new StreamReader(pipeRead))
                    {
                        using (StreamWriter swPipeWrite = new StreamWriter(pipeWrite))
                        {
                            // AutoFlush pushes every line into the pipe as it is written.
                            // WaitForPipeDrain in WriteResponse depends on the START line having
                            // left the writer's buffer.
                            swPipeWrite.AutoFlush = true;
                            try
                            {
                                bool exit = false;
                                // The loop ends only after CLOSE_PROCESS. Its OK is still sent,
                                // because WriteResponse runs before the condition is checked
                                // again.
                                while (!exit)
                                {
                                    // An empty command, such as a START directly followed by END,
                                    // skips the switch and gets a response with no lines between
                                    // START and END.
                                    List<string> cmd = ReadCommand(srPipeRead);
                                    List<string> Response = new List<string>();
                                    if (cmd.Count >= 1)
                                    {
                                        try
                                        {
                                            switch (cmd[0])
                                            {

                                                case "REOPEN_FILE":
                                                case "OPEN_FILE":
                                                    // REOPEN_FILE clears both helpers, so only the file
                                                    // opened now stays available; if the open fails,
                                                    // both stay null. OPEN_FILE keeps the other helper,
                                                    // so opening a DAT file and then a price file leaves
                                                    // both usable.
                                                    if(cmd[0]=="REOPEN_FILE")
                                                    {
                                                        iniDataHelper = null;
                                                        priceDataHelper = null;
                                                    }

                                                    // Exactly three arguments follow the command: file
                                                    // name, encoding name, and file type. An empty
                                                    // encoding selects the helper's default load.
                                                    if (cmd.Count == 4)
                                                    {
                                                        string filename = cmd[1];
                                                        string encoding = cmd[2];
                                                        string moneyfiletype = cmd[3];
                                                        try
                                                        {
                                                            // FILE_TYPE_NONE opens nothing but still answers OK.
                                                            // Any other unknown type becomes an ERROR response.
                                                            if (moneyfiletype == "FILE_TYPE_DAT")
                                                            {
                                                                if (!string.IsNullOrEmpty(encoding))
                                                                    iniDataHelper = new MoneyDatIniFileHelper(filename, Encoding.GetEncoding(encoding));
                                                                else
                                                                    iniDataHelper = new MoneyDatIniFileHelper(filename);
                                                            }
                                                            else if (moneyfiletype == "FILE_TYPE_PRICEDAT")
                                                                priceDataHelper = new MoneyDatPricesFileHelper(filename);
                                                            else if (moneyfiletype == "FILE_TYPE_NONE")
                                                            {
                                                            }
                                                            else
                                                                throw new Exception(string.Format("Unknown file type {0}", moneyfiletype));
                                                        }
                                                        catch (Exception exceptOpen)
                                                        {
                                                            // Only an error whose message contains
                                                            // REGDB_E_CLASSNOTREG leads to the registration
                                                            // attempt. Every other open error is rethrown as it
                                                            // is.
                                                            if (exceptOpen.Message.Contains("REGDB_E_CLASSNOTREG"))
                                                            {
                                                                try
                                                                {
                                                                    Process RegisterDll = new Process();
                                                                    ProcessStartInfo startInfo = new ProcessStartInfo();
                                                                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                                                    string folder = "";
                                                                    // A 64-bit process picks SysWOW64, which holds the
                                                                    // 32-bit regsvr32. A 32-bit process reaches the same
                                                                    // 32-bit tool through System32 under WOW64
                                                                    // file-system redirection.
                                                                    if (Environment.Is64BitProcess)
                                                                        folder = Environment.ExpandEnvironmentVariables("%windir%\\SysWOW64");
                                                                    else
                                                                        folder = Environment.ExpandEnvironmentVariables("%windir%\\System32");

                                                                    startInfo.FileName = Path.Combine(folder, "REGSVR32");
                                                                    // /s runs regsvr32 without its message boxes.
                                                                    startInfo.Arguments = "/s \"c:\\Program Files (x86)\\Common Files\\Solitea\\mon2kdbe.dll\"";
                                                                    startInfo.Verb = "runas";
                                                                    RegisterDll.StartInfo = startInfo;
                                                                    // Start does not wait for regsvr32 to finish, so
                                                                    // WaitForExit holds the retry below until
                                                                    // registration is done. If the retry still throws,
                                                                    // the error goes back to the caller.
                                                                    RegisterDll.Start();
                                                                    RegisterDll.WaitForExit();
                                                                }
                                                                catch (Exception)
                                                                { }
                                                                // The open is retried once, with the same file type
                                                                // and encoding as the first attempt. FILE_TYPE_NONE
                                                                // never reaches this point, because it cannot throw.
                                                                if (moneyfiletype == "FILE_TYPE_DAT")
                                                                {
                                                                    if (!string.IsNullOrEmpty(encoding))
                                                                        iniDataHelper = new MoneyDatIniFileHelper(filename, Encoding.GetEncoding(encoding));
                                                                    else
                                                                        iniDataHelper = new MoneyDatIniFileHelper(filename);
                                                                }
                                                                else if (moneyfiletype == "FILE_TYPE_PRICEDAT")
                                                                    priceDataHelper = new MoneyDatPricesFileHelper(filename);
                                                            }
                                                            else
                                                                throw;
                                                        }
                                                        // OK is added only after the open, or its retry, has
                                                        // returned without an exception.
                                                        Response.Add("OK");
                                                    }
                                                    else
                                                        throw new Exception("Dat file not defined!");
                                                    break;

                                                case "CLOSE_PROCESS":
                                                    exit = true;
                                                    Response.Add("OK");
                                                    break;

                                                case "DAT_IS_DATFILE":
                                                    // The flag is sent as the bool's text, True or
                                                    // False.
                                                    string isDatFile = iniDataHelper.IsDatFile.ToString();
                                                    Response.Add("OK");
                                                    Response.Add(isDatFile);
                                                    break;
                                                case "DAT_TRY_FIND_SECTIONS_BY_NAME":
                                                    if (cmd.Count == 2)
                                                    {
                                                        string sectionName = cmd[1];
                                                        // Each section name found follows OK on a line of
                                                        // its own.
                                                        List<string> Sections = iniDataHelper.TryFindSectionsByName(sectionName);
                                                        Response.Add("OK");
                                                        Response.AddRange(Sections);
                                                    }
                                                    else
                                                        throw new Exception("SectionsName not defined!");
                                                    break;

                                                case "DAT_GET_SECTION_BY_NAME":
                                                    if (cmd.Count == 2)
                                                    {
                                                        string sectionName = cmd[1];
                                                        // The name is lowercased before lookup. The response
                                                        // is OK, the section's name, then alternating key
                                                        // and value lines: a section with two variables
                                                        // gives six lines.
                                                        Section section = iniDataHelper[sectionName.ToLower()];
                                                        Response.Add("OK");
                                                        Response.Add(section.Name);
                                                        foreach (KeyValuePair<string, string> variable in section)
                                                        {
                                                            Response.Add(variable.Key);
                                                            Response.Add(variable.Value);
                                                        }
                                                    }
                                                    else
                                                        throw new Exception("SectionName not defined!");
                                                    break;

                                                case "DAT_TRY_SET_VALUE":
                                                    if (cmd.Count == 4)
                                                    {
                                                        string sectionName = cmd[1];
                                                        string variable = cmd[2];
                                                        string value = cmd[3];
                                                        // The variable is typed MoneyDatIniFileHelper, so
                                                        // this calls the hiding TrySetValue, which writes
                                                        // DAT files through at once.
                                                        iniDataHelper.TrySetValue(sectionName, variable, value);
                                                        Response.Add("OK");
                                                    }
                                                    else
                                                        throw new Exception("Any variable not defined!");
                                                    break;
                                                // The encoding argument is optional. For a
                                                // DAT-backed helper, Save writes nothing, yet the
                                                // command still answers OK.
                                                case "DAT_SAVE":
                                                    string saveEncoding = null;
                                                    if (cmd.Count == 2)
                                                    {
                                                        saveEncoding = cmd[1];
                                                    }

                                                    if (!string.IsNullOrEmpty(saveEncoding))
                                                        iniDataHelper.Save(Encoding.GetEncoding(saveEncoding));
                                                    else
                                                        iniDataHelper.Save();
                                                    Response.Add("OK");
                                                    break;

                                                case "PRICEDAT_GET_COUNT":
                                                    // The count is sent as a decimal string.
                                                    string priceCount = priceDataHelper.Count.ToString();
                                                    Response.Add("OK");
                                                    Response.Add(priceCount);
                                                    break;
                                                case "PRICEDAT_SHORT_NAME":
                                                    if (cmd.Count == 2)
                                                    {
                                                        int Index = 0;
                                                        // A non-numeric index becomes an ERROR response. An
                                                        // index out of range answers OK followed by an empty
                                                        // line.
                                                        if (int.TryParse(cmd[1], out Index))
                                                        {
                                                            string shortname = priceDataHelper.GetShortName(Index);
                                                            Response.Add("OK");
                                                            Response.Add(shortname);
                                                        }
                                                        else
                                                        {
                                                            throw new Exception("Index not defined!");
                                                        }
                                                    }
                                                    else
                                                        throw new Exception("Index not defined!");
                                                    break;


                                                // Unknown command names are reported back as errors,
                                                // and the loop keeps serving.
                                                default:
                                                    throw new Exception(string.Format("Unexpected command \"{0}\"!", cmd[0]));
                                            }
                                        }
                                        catch (Exception exceptCmd)
                                        {
                                            // Tabs, carriage returns and line feeds are removed,
                                            // so the whole exception text, including its stack
                                            // trace, travels as one line. Its own lines cannot
                                            // then be taken as an END that closes the response
                                            // early.
                                            Response.Add("ERROR: " + Regex.Replace(exceptCmd.ToString(), "\\t|\\n|\\r", ""));
                                        }
                                    }

                                    // Every command read gets exactly one framed response, whether
                                    // it succeeded or failed.
                                    WriteResponse(pipeWrite, swPipeWrite, Response);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lines are skipped until one starts with START. Then each line is collected until one
        /// starts with END, so any argument line beginning with END closes the command. If the
        /// stream ends, the lines read so far are returned, possibly none.
        /// </summary>
        public static List<string> ReadCommand(StreamReader srPipeRead)
        {
            List<string> cmd = new List<string>();
            string line;
            do
            {
                line = srPipeRead.ReadLine();
            } while (line != null && line.StartsWith("START") == false);
            while ((line = srPipeRead.ReadLine()) != null && line.StartsWith("END") == false)
            {
                cmd.Add(line);
            }

            return cmd;
        }

        /// <summary>
        /// The response is framed as START, the items one per line, then END. Any item containing a
        /// line break would split into several lines for the reader.
        /// </summary>
        public static void WriteResponse(AnonymousPipeClientStream pipeWrite, StreamWriter swPipeWrite, List<string> Response)
        {
            swPipeWrite.WriteLine("START");
            // This waits until the parent has read the START line before it writes the body
            // (Windows pipes only; elsewhere the pipe buffers the lines).
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                pipeWrite.WaitForPipeDrain();
            foreach (string item in Response)
            {
                swPipeWrite.WriteLine(item);
            }
            swPipeWrite.WriteLine("END");
        }
    }
}
