/*
 * Runs Mon2kdbeExecutor.exe as a child process and talks to it through a line-based text protocol
 * over two pipes. Mon2kdbeInternal starts the child and wires up the pipes: anonymous pipes on
 * Windows, and redirected standard input and output under mono. Its WriteCommand and ReadResponse
 * are always used as a pair. Each request is framed by START and END lines, and each reply is read
 * back from its START to its END, with "OK" as the first reply line on success. The two derived
 * executors open a file in the child from their constructors, wrap single commands and cache the
 * replies per instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.IO.Pipes;
using System.Reflection;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.MoneyConnectors {
    /// <summary>
    /// Owns the child process and both pipe ends. A caller has to read every reply before writing
    /// the next command, otherwise ReadResponse returns an earlier reply.
    /// </summary>
    public class Mon2kdbeInternal : IDisposable {

        private Process mon2kdbeProcess;
        // Pipe for writing from the executor process to this instance
        private AnonymousPipeServerStream pipeRead;
        // Pipe for writing from this instance to the executor process
        private AnonymousPipeServerStream pipeWrite;

        /// <summary>
        /// Under mono these are the process's redirected streams. On Windows they wrap pipeRead and
        /// pipeWrite.
        /// </summary>
        private StreamReader srPipeRead;
        private StreamWriter swPipeWrite;

        private string moneyOpenedFile;

        public Mon2kdbeInternal(string MoneyFile) {
            // The executor is looked up in the same folder as this assembly.
            var mon2kdbEexecutorPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase), "Mon2kdbeExecutor.exe");

            // CodeBase is a URI, so after passing through Path.GetDirectoryName it can start with
            // the six characters of file:\. Those are cut off to leave a plain file path.
            if (mon2kdbEexecutorPath.StartsWith("file:\\"))
                mon2kdbEexecutorPath = mon2kdbEexecutorPath.Substring(6);

            // UseShellExecute has to stay false, because the Unix branch redirects the child's
            // standard streams.
            mon2kdbeProcess = new Process { StartInfo = { FileName = mon2kdbEexecutorPath, CreateNoWindow = true, UseShellExecute= false } };
            this.moneyOpenedFile = MoneyFile;

            if (Environment.OSVersion.Platform == PlatformID.Unix) {
                // Off Windows (Mono) the child is run by mono, from the local path of this
                // assembly's folder. Mono closes inherited handles in a child, so the child's
                // standard output (handle 1) and input (handle 0) carry the two pipes.
                mon2kdbeProcess.StartInfo.FileName = "mono";
                // The arguments have the same shape as on Windows: the child's write handle, then
                // its read handle, then this process's id.
                mon2kdbeProcess.StartInfo.Arguments = "\"" + Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), "Mon2kdbeExecutor.exe") + "\" 1 0 " + Process.GetCurrentProcess().Id;
                mon2kdbeProcess.StartInfo.RedirectStandardInput = true;
                mon2kdbeProcess.StartInfo.RedirectStandardOutput = true;
                mon2kdbeProcess.Start();
                srPipeRead = mon2kdbeProcess.StandardOutput;
                swPipeWrite = mon2kdbeProcess.StandardInput;
            }
            else {
                pipeRead = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable); //To
                pipeWrite = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable); //From
                // The child receives pipeRead's client handle first, as the end it writes to, then
                // pipeWrite's, as the end it reads from, then the parent id.
                mon2kdbeProcess.StartInfo.Arguments = pipeRead.GetClientHandleAsString() + " " + pipeWrite.GetClientHandleAsString() + " " + Process.GetCurrentProcess().Id;
                mon2kdbeProcess.Start();

                // The inherited client handles are dropped here, after Start. This way, when the
                // child exits, the last write end closes and ReadLine returns null instead of
                // waiting forever.
                pipeRead.DisposeLocalCopyOfClientHandle();
                pipeWrite.DisposeLocalCopyOfClientHandle();

                srPipeRead = new StreamReader(pipeRead);
                swPipeWrite = new StreamWriter(pipeWrite);
            }
            // Without flushing, the command lines would stay buffered in this process while
            // ReadResponse waited on the child, and both sides would block.
            swPipeWrite.AutoFlush = true;

        }

        /// <summary>
        /// The finalizer has no body. The child is only told to close, and the handles are only
        /// released, through Dispose.
        /// </summary>
        ~Mon2kdbeInternal() {
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(false) does nothing. A second Dispose(true) finds every field null and skips
        /// each step.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                List<string> lstParams = new List<string> { "CLOSE_PROCESS" };
                if (swPipeWrite != null && srPipeRead != null) {
                    // If the child has already exited, the write or read fails. The exception is
                    // swallowed so the closing steps below still run.
                    try {
                        WriteCommand(lstParams);
                        lstParams = ReadResponse();
                    }
                    catch { }

                    swPipeWrite.Close();
                    srPipeRead.Close();
                }

                swPipeWrite = null;
                srPipeRead = null;

                if (pipeWrite != null) {
                    pipeWrite.Close();
                    pipeWrite = null;
                }

                if (pipeRead != null) {
                    pipeRead.Close();
                    pipeRead = null;
                }

                if (mon2kdbeProcess != null) {
                    // Process.Close releases this process's handle to the child. It neither kills
                    // the child nor waits for it.
                    mon2kdbeProcess.Close();
                    mon2kdbeProcess = null;
                }

            }
        }

        public void WriteCommand(List<string> Commands) {
            swPipeWrite.WriteLine("START");
            // Blocks until the child has read START (Windows pipes only; elsewhere the pipe
            // buffers the lines).
            if (pipeWrite != null) pipeWrite.WaitForPipeDrain();
            foreach (string s in Commands) {
                swPipeWrite.WriteLine(s);
            }
            swPipeWrite.WriteLine("END");
        }

        /// <summary>
        /// Lines before one starting with START are discarded. The body ends at a line starting
        /// with END or at end of stream; at end of stream (the child has ended) it returns what it
        /// has. For commands here, the first body line is the status, "OK" on success.
        /// </summary>
        public List<string> ReadResponse() {
            List<string> lResult = new List<string>();
            string line;
            do {
                line = srPipeRead.ReadLine();
            }
            while (line != null && !line.StartsWith("START"));

            // For example, the lines "x", "START", "OK", "5", "END" give the list ["OK", "5"]. The
            // "x" line is skipped by the first loop.
            while ((line = srPipeRead.ReadLine()) != null && !line.StartsWith("END")) {
                lResult.Add(line);
            }
            return lResult;
        }

        /// <summary>
        /// Joins the lines with "\n". A leading empty line adds nothing, because a separator is
        /// only added once the result is non-empty. For example, ["ERR", "bad"] gives "ERR\nbad",
        /// while null, an empty list or only empty strings give the fixed placeholder text.
        /// </summary>
        public string ErrDataToString(List<string> errData) {
            string result = "";
            if (errData != null) {
                foreach (string s in errData) {
                    if (!string.IsNullOrEmpty(result)) result += "\n";
                    result += s;
                }
            }

            if (string.IsNullOrEmpty(result)) result = "Empty ErrorData - no error information!";
            return result;
        }
    }


    public class Mon2kdbeDatExecutor : Mon2kdbeInternal {
        /// <summary>
        /// Per-instance caches, each filled on the first successful call and never cleared.
        /// </summary>
        private bool? _IsDatFile = null;
        private Dictionary<string, List<string>> _TryFindSectionsByName = new Dictionary<string, List<string>>();
        private Dictionary<string, Section> _Sections = new Dictionary<string, Section>();

        public Mon2kdbeDatExecutor(string MoneyFile) : this(MoneyFile, "") { }

        public Mon2kdbeDatExecutor(string MoneyFile, string sEncoding) : base(MoneyFile) {
            try {
                // The request lines are the command, the path, the encoding (empty by default) and
                // the file type tag.
                List<string> lstParams = new List<string> { "OPEN_FILE", MoneyFile, sEncoding, "FILE_TYPE_DAT" };
                WriteCommand(lstParams);
                lstParams = ReadResponse();
                if (lstParams.Count != 1 || lstParams[0] != "OK") {
                    string strErrorMessage = string.Format("Chyba při otevírání souboru {0}", MoneyFile);
                    // The first reply line is appended straight after the file name, with no
                    // separator.
                    if (lstParams.Count != 0)
                        strErrorMessage += lstParams[0];

                    throw new Exception(strErrorMessage);
                }
            }
            catch (Exception) {
                throw;
            }
        }

        ~Mon2kdbeDatExecutor() {
        }

        public bool IsDatFile() {
            if (_IsDatFile != null)
                return _IsDatFile.Value;

            bool bResult = false;

            List<string> lstParams = new List<string> { "DAT_IS_DATFILE" };
            WriteCommand(lstParams);
            lstParams = ReadResponse();
            // The reply must be exactly "OK" plus one value line.
            if (lstParams.Count != 2 || lstParams[0] != "OK") {
                throw new Exception(ErrDataToString(lstParams));
            }

            // If the value does not parse, bResult stays false and false is cached.
            bool.TryParse(lstParams[1], out bResult);
            _IsDatFile = bResult;

            return bResult;
        }

        public List<string> TryFindSectionsByName(string SectionsName) {
            if (_TryFindSectionsByName.ContainsKey(SectionsName))
                return _TryFindSectionsByName[SectionsName];

            List<string> lResult = new List<string>();

            List<string> lstParams = new List<string> { "DAT_TRY_FIND_SECTIONS_BY_NAME", SectionsName };
            WriteCommand(lstParams);
            lstParams = ReadResponse();
            if (lstParams.Count < 1 || lstParams[0] != "OK") {
                throw new Exception(ErrDataToString(lstParams));
            }

            // Every line after the status line is returned as one section name, so a reply of just
            // "OK" gives an empty list.
            for (int i = 1; i < lstParams.Count; i++) {
                lResult.Add(lstParams[i]);
            }

            // The cached list is the same instance that is returned, so any change a caller makes
            // to it is seen by later calls with the same name.
            _TryFindSectionsByName.Add(SectionsName, lResult);

            return lResult;
        }

        public Section this[string sectionName] {
            get {
                if (_Sections.ContainsKey(sectionName))
                    return _Sections[sectionName];

                Section section = null;

                List<string> lstParams = new List<string> { "DAT_GET_SECTION_BY_NAME", sectionName };
                WriteCommand(lstParams);
                lstParams = ReadResponse();
                if (lstParams.Count < 2 || lstParams[0] != "OK") {
                    throw new Exception(ErrDataToString(lstParams));
                }

                // The second reply line is passed to the Section constructor. The lines after it
                // are read as key/value pairs. For example, ["OK", "S", "A", "1", "B"] adds A=1,
                // and the unpaired "B" is ignored.
                section = new Section(lstParams[1]);
                for (int i = 2; i + 1 < lstParams.Count; i += 2) {
                    section.Add(lstParams[i], lstParams[i + 1]);
                }

                // Later reads return this cached Section, and TrySetValue does not update it.
                _Sections.Add(sectionName, section);

                return section;
            }
        }

        public void TrySetValue(string sectionName, string variable, string value) {
            // An error reply raises an exception built from all of the reply lines.
            List<string> lstParams = new List<string> { "DAT_TRY_SET_VALUE", sectionName, variable, value };
            WriteCommand(lstParams);
            lstParams = ReadResponse();
            if (lstParams.Count != 1 || lstParams[0] != "OK") {
                throw new Exception(ErrDataToString(lstParams));
            }
        }

        public void Save() {
            Save("");
        }

        public void Save(string sEncoding) {
            // An empty encoding is sent as an empty line, in the same way as at open.
            List<string> lstParams = new List<string> { "DAT_SAVE", sEncoding };
            WriteCommand(lstParams);
            lstParams = ReadResponse();
            if (lstParams.Count != 1 || lstParams[0] != "OK") {
                throw new Exception(ErrDataToString(lstParams));
            }
        }
    }

    public class Mon2kdbePriceDatExecutor : Mon2kdbeInternal {
        /// <summary>
        /// Caches for the item count and for short names by index. They are filled on the first
        /// successful call and never cleared.
        /// </summary>
        private int? _Count = null;
        private Dictionary<int, string> _ShortName = new Dictionary<int, string>();

        public Mon2kdbePriceDatExecutor(string MoneyFile) : this(MoneyFile, "") { }

        public Mon2kdbePriceDatExecutor(string MoneyFile, string sEncoding) : base(MoneyFile) {
            try {
                List<string> lstParams = new List<string> { "OPEN_FILE", MoneyFile, sEncoding, "FILE_TYPE_PRICEDAT" };
                WriteCommand(lstParams);
                lstParams = ReadResponse();
                if (lstParams.Count != 1 || lstParams[0] != "OK") {
                    string strErrorMessage = string.Format("Chyba při otevírání souboru {0}", MoneyFile);
                    if (lstParams.Count != 0)
                        strErrorMessage += lstParams[0];

                    throw new Exception(strErrorMessage);
                }
            }
            catch (Exception) {
                throw;
            }
        }

        ~Mon2kdbePriceDatExecutor() {
        }

        public int Count() {
            if (_Count != null)
                return _Count.Value;

            int iResult = 0;

            List<string> lstParams = new List<string> { "PRICEDAT_GET_COUNT" };
            WriteCommand(lstParams);
            lstParams = ReadResponse();
            if (lstParams.Count != 2 || lstParams[0] != "OK") {
                throw new Exception(ErrDataToString(lstParams));
            }

            // If the value does not parse, the count becomes 0 and 0 is cached.
            int.TryParse(lstParams[1], out iResult);
            _Count = iResult;

            return iResult;
        }

        public string GetShortName(int index) {
            if (_ShortName.ContainsKey(index))
                return _ShortName[index];

            List<string> lstParams = new List<string> { "PRICEDAT_SHORT_NAME", index.ToString() };
            WriteCommand(lstParams);
            lstParams = ReadResponse();
            if (lstParams.Count != 2 || lstParams[0] != "OK") {
                throw new Exception(ErrDataToString(lstParams));
            }

            // Only a reply of exactly "OK" plus one line is cached, under the requested index.
            _ShortName.Add(index, lstParams[1]);

            return lstParams[1];
        }
    }
}
