/*
 * Moves exchange files between a local folder and a server over FTP, and sends numbered actions to
 * a web service through a web client. Batch uploads and downloads loop over files one at a time.
 * The FTP client's per-file callbacks are re-raised as batch progress by adding the current
 * position to sendfilesize, the bytes of files already finished. The same callbacks set the shared
 * Cancel flag, which the loops check after each file. SendWWWRequest wraps TrySendWWWRequest,
 * retrying once after a lost keep-alive or after a not-logged-in error, using credentials saved by
 * the last successful SHOPLOGIN, and throws EWebRequest when the result stays false. Actions that
 * need a live session call EnsureLogin first, which logs in again after 15 idle minutes.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;
using System.Globalization;
using System.Net.Security;
using System.Data;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using DataTransfer.testinshop20;
using System.Runtime.InteropServices;

namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// One instance owns one FTP client and one web client built from the same UserData. Progress
    /// counters, the cancel flag and login state live in instance fields, so two batches running at
    /// once on one instance would share them.
    /// </summary>
    public class DataTransporter
    {
        UserData _UserData;
        WWWClient _WWWClient;
        FtpClient _FtpClient;
        EnumFinishState? _ImportFinishState;

        /// <summary>
        /// Windows WinINet call that returns false when the machine reports no Internet connection.
        /// CheckDomain calls it with reserved set to 0 and ignores the flags it returns.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public extern static bool InternetGetConnectedState(out int flags, int reserved);

        #region heslo
        /// <summary>
        /// SendFiles and DownloadFiles reset this flag, the per-file progress handlers set it, and
        /// the batch loops read it after each file. When it is set, keep-alive is switched off so
        /// the connection closes after the file in progress.
        /// </summary>
        private bool Cancel = false;
        /// <summary>
        /// These hold the user, password and nest id copied after a successful SHOPLOGIN.
        /// SendWWWRequest uses them to log in again by itself when the server answers that the user
        /// is not logged in.
        /// </summary>
        private string CurrentServerUser = null;
        private string CurrentServerPassword = null;
        private string CurrentNestID = null;
        /// <summary>
        /// This is set to true only after a successful SHOPLOGIN. Until then the automatic re-login
        /// in SendWWWRequest is skipped, and a not-logged-in error becomes an exception.
        /// </summary>
        private bool CurrentDataAreValid = false;
        #endregion

        #region dulezite settingsy pro intelligentni prave odeslani a prihlasovani
        /// <summary>
        /// This is stamped with the current time whenever TrySendWWWRequest runs SHOPLOGIN or
        /// SIMPLELOGIN.
        /// </summary>
        DateTime _loginTime = DateTime.MinValue;
        /// <summary>
        /// This is stamped after every TrySendWWWRequest call that returns, whether its result
        /// succeeded or not. EnsureLogin measures idle time from it. Because it starts at MinValue,
        /// the first EnsureLogin on a fresh instance always logs in.
        /// </summary>
        DateTime _lastCallTime = DateTime.MinValue;
        #endregion

        #region exportni metadata, pro externi chronologii cteni a zapisu na disk
        /// <summary>
        /// This is created lazily by OtherParams, so it stays null until someone reads that
        /// property.
        /// </summary>
        Hashtable _OtherParams = null;
        #endregion

        /// <summary>
        /// This counts the bytes of files already finished in the current batch. It is reset to 0
        /// at the start of each upload or download batch. The progress handlers add the current
        /// file's position to it: after finished files of 1000 and 500 bytes, position 200 in the
        /// third file reports 1700.
        /// </summary>
        long sendfilesize = 0;
        /// <summary>
        /// This holds the name given by the last init callback, so later progress callbacks, which
        /// carry no name, can still report it.
        /// </summary>
        string currentfilename = string.Empty;
        /// <summary>
        /// Filled by the GETIMPORTDTATUS action. It is cleared before each such call, so it stays
        /// null when that call fails.
        /// </summary>
        DataSet _ImportStatus = null;

        #region konstruktory
        /// <summary>
        /// The FTP handlers are wired here, before any transfer can start, so batch progress works
        /// from the first file. The proxy settings come from the same configuration for both
        /// clients.
        /// </summary>
        public DataTransporter(UserData userData)
        {
            _UserData = userData;

            _FtpClient = new FtpClient(_UserData);
            initFTPClient();

            // The web client's RequestProcessing event is forwarded to subscribers of
            // OnProcessingWWWRequest through WWWClient_RequestProcessing.
            _WWWClient = new WWWClient(_UserData);
            _WWWClient.ProxySettings = _UserData.ConfigTable.ProxySettings;
            _WWWClient.OnRequestProcessing += new WWWClient.RequestProcessing(WWWClient_RequestProcessing);            
        }
        #endregion

        /// <summary>
        /// This subscribes to the three upload and three download callbacks and applies passive
        /// mode and proxy. Those two settings are read from ConfigTable only here, during
        /// construction.
        /// </summary>
        void initFTPClient()
        {
            _FtpClient.OnFinishUploadFile += new FtpClient.FinishUploadFile(FinishUploadFtpFile);
            _FtpClient.OnInitUploadFile += new FtpClient.InitUploadFile(InitUploadFtpFile);
            _FtpClient.OnUploadingFile += new FtpClient.UploadingFile(UploadingFtpFile);
            _FtpClient.Passive = _UserData.ConfigTable.PassiveMode;
            _FtpClient.ProxySettings = _UserData.ConfigTable.ProxySettings;

            _FtpClient.OnFinishDownloadFile += new FtpClient.FinishDownloadFile(FinishDownloadFtpFile);
            _FtpClient.OnInitDownloadFile += new FtpClient.InitDownloadFile(InitDownloadFtpFile);
            _FtpClient.OnDownloadingFile += new FtpClient.DownloadingFile(DownloadingFtpFile);
        }


        #region public rozhrani
        public UserData UsData
        {
            get { return _UserData; }
        }

        #region exportni metadata, pro externi chronologii cteni a zapisu na disk
        /// <summary>
        /// Gives callers a table that is created on first use, so reading it never returns null.
        /// </summary>
        public Hashtable OtherParams
        {
            get
            {
                if (_OtherParams == null)
                    _OtherParams = new Hashtable();

                return _OtherParams;
            }
        }
        #endregion

        /// <summary>
        /// Posle data na webserver.
        /// </summary>
        /// <param name="Directory">Adresar odkud chceme poslat data</param>
        /// <param name="Destination">Kam je chceme poslat</param>
        /// <returns>Zda se odeslaly vsechny soubory.</returns>
        public bool SendFiles(string Directory, string Destination)
        {
            // The error list is discarded. Because continueOnError is false, the first
            // unrecognised failure still throws.
            List<Exception> errorListIgnore = null;

            return SendFiles(Directory, Destination, false, out errorListIgnore);
        }

        /// <summary>
        /// Posle data na webserver.
        /// </summary>
        /// <param name="Directory">Adresar odkud chceme poslat data</param>
        /// <param name="Destination">Kam je chceme poslat</param>
        /// <returns>Zda se odeslaly vsechny soubory.</returns>
        public bool SendFiles(string Directory, string Destination, bool continueOnError, out List<Exception> errorList)
        {
            // Clears any cancel left over from an earlier batch, so it cannot stop this one before
            // the first file.
            Cancel = false;

            // Only FTP transfer exists. When FtpEnabled is false, the call throws
            // ApplicationException instead of sending.
            if (_UserData.ConfigTable.FtpEnabled)
            {
                return SendFilesByFtp(Directory, Destination, continueOnError, out errorList);
            }
            else throw new ApplicationException("Http method not supported now!");
        }

        /// <summary>
        /// This creates a remote directory and treats "already there" answers as success. Other
        /// errors are rethrown with the path attached.
        /// </summary>
        public void MakeDirectory(string Destination)
        {
            #region zkus uploadnout soubor, paklize se to nepovede, tak chybouj
            try
            {
                _FtpClient.MakeDirectory(Destination);
            }
            catch(WebException ex)
            {
                if (ex.Response is FtpWebResponse)
                {
                    // An FTP response carrying PathnameCreated counts as success, so the method
                    // returns quietly and the response is disposed by the using block.
                    using (FtpWebResponse response = ex.Response as FtpWebResponse)
                    {
                        if (response.StatusCode == FtpStatusCode.PathnameCreated)
                        {
                            // do nothing
                            return;
                        }
                    }
                }
				
				// solution why some daemons send code 550 after file already exists
				// Only the workaround I found, where is no other solution of this problem, however it can be risky!
				if (ex.Message.Contains("file already exists")) return;

                // The destination is stored under the "Path" key of the exception data, so callers
                // can tell which directory failed. The bare throw keeps the original stack trace.
                ex.Data.Add("Path", Destination);
                throw;
            }
            #endregion
        }
        /// <summary>
        /// Pokusi se postupne stahnout vsechny soubory do zadaneho adresare
        /// </summary>
        /// <param name="Destination">Cilovy adresar</param>
        public void DownloadFiles(string Dictionary, string Destination)
        {
            // Clears the cancel flag for this batch. Only FTP is supported; otherwise the method
            // throws ApplicationException.
            Cancel = false;

            if (_UserData.ConfigTable.FtpEnabled)
                DownloadFilesByFtp(Dictionary, Destination);
            else throw new ApplicationException("Http method not supported now!");
        }

        /// <summary>
        /// Odeslani 1 souboru na serve
        /// </summary>
        /// <param name="file">Soubor lze zadat jak relativni, tak absolutni</param>
        /// <param name="Destination">Cilovy adresar na serveru</param>
        public void SendFileByFtp(string file, string Destination)
        {
            // Only the file name part of file is kept on the remote side. For example,
            // "C:\out\a.xml" with Destination "/in" uploads to "/in/a.xml".
            _FtpClient.UploadFile(file, Destination + "/" + Path.GetFileName(file));
        }

        public async System.Threading.Tasks.Task<bool> SendFileByFtpAsync(string file, string Destination)
        {
            // Awaits the FTP client's async upload and passes its bool result straight back, using
            // the same remote path rule as SendFileByFtp.
            return await _FtpClient.UploadFileAsync(file, Destination + "/" + Path.GetFileName(file));
        }

        /// <summary>
        /// Uploads every file at the top level of a local folder. A missing folder gives an empty
        /// list: the init event then fires with 0, the finish event fires, and the method returns
        /// true because 0 equals 0.
        /// </summary>
        private bool SendFilesByFtp(string Dictionary, string Destination, bool continueOnError, out List<Exception> errorList)
        {
            errorList = new List<Exception>();

            string[] files = null;
            if (Directory.Exists(Dictionary))
            {
                files = Directory.GetFiles(Dictionary);
            }
            else files = new string[] { };


            # region zjisti totalni sumu velikosti souboru pro postupnou zobrazovku
            // The total byte count is summed before anything is sent, so OnInitUploadFiles can
            // give listeners the full size to measure progress against.
            long totalsz = 0;
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);
                totalsz += fi.Length;
            }
            #endregion

            if (OnInitUploadFiles != null)
                OnInitUploadFiles(totalsz);

            // Reset after the init event and before the first file, so batch positions start at 0.
            sendfilesize = 0;

            // With more than 100 files, a failure no longer throws at once when continueOnError is
            // false. Instead, a file whose error is recognised is queued for a second pass, and
            // only an unrecognised error is thrown.
            bool hasManyFiles = (files.Length > 100); // vice jak 100 souboru

            // v tomto seznamu budou soubory, ktere se nepovedlo odeslat z duvodu jejich zmeny
            // behem odesilaci udalosti
            List<string> retrylater = new List<string>();

            int sentFilesCount = 0;
            for (int i = 0; i < files.Length; i++)
            {

                string file = files[i];
                // Keep-alive is turned off for the last file, or once a cancel has come in, so the
                // connection closes after that transfer. It is switched back on after each
                // success.
                if (Cancel) _FtpClient.KeepAlive = false;
                if (i == files.Length - 1) _FtpClient.KeepAlive = false;

                try
                {
                    _FtpClient.TryUploadFile(file, Destination + "/" + Path.GetFileName(file), 3);
                    // The file's size is added only after its upload succeeds. So sendfilesize
                    // counts finished files only, and the next file's progress starts from this
                    // total.
                    sendfilesize += (int)(new FileInfo(Path.Combine(Dictionary, file))).Length;
                    _FtpClient.KeepAlive = true;
                    sentFilesCount++;
                }
                catch (Exception ex)
                {
                    // Example: with 50 files and continueOnError false, any failure is rethrown
                    // here. With 150 files, the code first checks whether the failure is a
                    // recognised one.
                    if (!continueOnError && !hasManyFiles) throw;
                    bool wasExceptionCauseKnown = false;
                    // The web error may be the direct inner exception or one level below it, so
                    // both levels are checked before looking for an FTP status.
                    System.Exception ce = ex.InnerException;

                    // pokud inner exception se nerovna webexception, tak zkus se podivat o vnejsi level
                    if (!(ce is WebException) && (ex.InnerException != null && ex.InnerException.InnerException != null && ex.InnerException.InnerException is WebException))
                        ce = ex.InnerException.InnerException;

                    // prvni tolerovana chyba, pokud je filesize nulovy a je aktivovano continiueOnError nebo je takyovych souboru hodne
                    if (ce != null)
                    {

                        WebException we = ce as WebException;

                        if (we != null && we.Status == WebExceptionStatus.ProtocolError)
                        {
                            if (we.Response is FtpWebResponse)
                            {
                                FtpWebResponse fw = we.Response as FtpWebResponse;
                                // ActionNotTakenFileUnavailable is FTP reply 550. Only this reply,
                                // inside a ProtocolError, puts the file on the retry list and
                                // counts as a recognised cause.
                                if (
                                    fw.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable
                                    )
                                {
                                    retrylater.Add(file);
                                    wasExceptionCauseKnown = true;
                                }
                            }
                        }
                    }

                    // Without continueOnError, only recognised 550 failures in a large batch get
                    // past this point. Everything else is rethrown.
                    if (!continueOnError && !wasExceptionCauseKnown) throw;

                    // A recognised failure is recorded here as well, so the error list holds the
                    // first failure even if the retry later succeeds.
                    errorList.Add(ex);
                }

                // Cancel is checked only after a file has finished or failed, so the file in
                // progress is never cut off by this loop.
                if (Cancel)
                {
                    break;
                }
            }

            #region probehne pokus o uploadnuti chybnych souboru pri velkem mnozstvi
            // The second pass runs only for large batches. Any failure in it is thrown unless
            // continueOnError is set; otherwise it is added to the error list.
            if (hasManyFiles && retrylater.Count > 0)
            {                             
                for (int i = 0; i < retrylater.Count; i++)
                {
                    string file = retrylater[i];

                    if (Cancel) _FtpClient.KeepAlive = false;
                    if (i == files.Length - 1) _FtpClient.KeepAlive = false;

                    try
                    {
                        _FtpClient.TryUploadFile(file, Destination + "/" + Path.GetFileName(file), 3);
                        sendfilesize += (int)(new FileInfo(Path.Combine(Dictionary, file))).Length;
                        _FtpClient.KeepAlive = true;
                        sentFilesCount++;
                    }
                    catch (Exception ex)
                    {
                        if (!continueOnError) throw;
                        errorList.Add(ex);
                    }
                }
            #endregion
            }
    
            // The finish event fires after both passes, but not when an exception has left the
            // method early.
            if (OnFinishUploadFiles != null)
                OnFinishUploadFiles();

            // True only if every file was eventually sent, retries included. Example: 150 files, 2
            // queued, 1 sent on retry gives 149 of 150, so the result is false.
            return sentFilesCount == files.Length;
        }

        /// <summary>
        /// Downloads every plain file listed in a remote directory into a local folder. A detailed
        /// listing is used for sizes when its rows can be parsed; otherwise the names are listed
        /// again and each size is asked from the server.
        /// </summary>
        private void DownloadFilesByFtp(string Directory, string Destination)
        {
            bool hasDetails = true;
            // nactu seznam souboru
            string[] files = _FtpClient.ListDirectory(Directory + "/", hasDetails);

            // pokud seznam obsahuje detailni informace, ktere nelze rozparsovat, nactu znovu jen jmena
            if (hasDetails)
            {
                // When the detailed rows cannot be parsed, the directory is listed again with
                // names only. GetSizeOfFiles then asks the server for each file's size.
                bool isParseable = checkDetailsParseable(files);
                if (!isParseable)
                {
                    hasDetails = false;
                    files = _FtpClient.ListDirectory(Directory + "/", false);

                }
            }

            long[] fileSizes = null;

            sendfilesize = 0;

            // zkusim zjistit celkovou velikost souboru
            long totalSize = GetSizeOfFiles(Directory, files, hasDetails, out fileSizes);

            // OnInitDownloadFiles receives the total before any file is fetched. A listener that
            // needs the total must already be subscribed at this point.
            if(OnInitDownloadFiles != null)
                OnInitDownloadFiles(totalSize);

            // The rows are turned into names only after their sizes were read, because size
            // parsing needs the full rows. Directory rows become empty strings.
            if(hasDetails)
                files = GetFileNamesFromDetails(files);
            
            for (int i = 0; i < files.Length; i++)
            {
                if (Cancel) _FtpClient.KeepAlive = false;
                if (i == files.Length - 1) _FtpClient.KeepAlive = false;

                // Blank names, such as those from directory rows, are skipped. Names with invalid
                // file-name characters, and "." or "..", are skipped too, so only a bare name is
                // joined to Destination.
                if(files[i].Trim() != string.Empty && IsPlainFileName(files[i]))
                    _FtpClient.TryDownloadFile(Directory + "/" + files[i], Destination + "\\" + files[i], true, 3);
                
                // The listed size is added even for skipped entries. Since directory rows parse to
                // size 0, the running total still lines up with the init total.
                sendfilesize += fileSizes[i];
                _FtpClient.KeepAlive = true;
                

                if (Cancel)
                {
                    break;
                }
            }


            if(OnFinishDownloadFiles != null)
                OnFinishDownloadFiles();
        }

        /// <summary>
        /// Zkusi parse na radku z webservicky rozlisit, zda RealTime nebo s Detaily
        /// </summary>
        private bool checkDetailsParseable(string[] rows)
        {
            if (rows.Length > 0)
            {
                string firstrow = rows[0];
                string[] split = firstrow.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                int index = 0;

                // paklize je slozka, tak se ji zkousi odpreskocit
                while (split.Length > 2 && split[2] == "<DIR>" && index < rows.Length - 1)
                {
                    index++;
                    firstrow = rows[index];
                    split = firstrow.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                }

                if (split.Length == 4)
                {
                    string datestr = split[0] + " " + split[1];
                    DateTime dt;
                    if (!DateTime.TryParseExact(split[0], "dd-mm-yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        return false;

                    int filesize = 0;
                    if (Int32.TryParse(split[2], out filesize))
                    {
                        return true;
                    }
                }
            }
            // An empty listing, or a row of another shape, returns false. DownloadFilesByFtp then
            // lists the directory again with names only.
            return false;
        }

        /// <summary>
        /// Stahne 1 soubor na disk
        /// </summary>
        /// <param name="Source">Soubor webserveru, ktery chceme stahnout (relativni vuci adresari webserveru)</param>
        /// <param name="Destination">Kam na disku chceme soubor ulozit.</param>
        public void DownloadFile(string Source, string Destination)
        {
            // A single file goes through the same try-download call as the batch, but without
            // batch events or cancel handling.
            _FtpClient.TryDownloadFile(Source, Destination, true, 3);
        }
        #endregion

        #region pomocne metody
        /// <summary>
        /// The result keeps the same indexes as rows, so it stays aligned with the sizes from
        /// GetSizeOfFiles.
        /// </summary>
        private string[] GetFileNamesFromDetails(string[] rows)
        {
            string[] retval = new string[rows.Length];

            for (int i = 0; i < rows.Length; i++)
            {
                // vezme posledni slovo z textoveho radku
                retval[i] = GetFileNameFromDetails(rows[i]);
            }
            return retval;
        }

        /// <summary>
        /// Rejects any name containing a character that Path.GetInvalidFileNameChars lists, which
        /// includes the path separators, as well as "." and "..".
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "." && name != "..";
        }

        /// <summary>
        /// The last token is taken as the name. Rows whose third token is &lt;DIR&gt;, and rows
        /// with no tokens, give an empty string, which the download loop skips.
        /// </summary>
        private string GetFileNameFromDetails(string row)
        {
            char[] splitters = new char[] { ' ' };
            string[] split = row.Split(splitters, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length > 2 && split[2] == "<DIR>")
                return string.Empty;
            if (split.Length > 0)
                return split[split.Length - 1];
            else return string.Empty;
        }
        #endregion

        /// <summary>
        /// Sizes blank entries as 0. Without details, each size is asked from the FTP client using
        /// the directory and name joined by a backslash; with details, it is parsed from the row.
        /// The total is the sum of all entries.
        /// </summary>
        public long GetSizeOfFiles(string Directory, string[] files, bool filesHasDetails, out long[] fileSizes)
        {
            long totalSize = 0;
            fileSizes = new long[files.Length];
            string path;

            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Trim() != string.Empty)
                {
                    if (!filesHasDetails)
                    {
                        path = Directory + @"\" + files[i];
                        fileSizes[i] = _FtpClient.GetFileSize(path);
                    }
                    else fileSizes[i] = getFileSizeFromFileDetails(files[i]);

                    totalSize += fileSizes[i];
                }
            }
            return totalSize;
        }
        
        /// <summary>
        /// The third token is read as the size in bytes. Rows with fewer tokens, or a non-numeric
        /// third token such as &lt;DIR&gt;, count as 0.
        /// </summary>
        private long getFileSizeFromFileDetails(string row)
        {
            char[] splitters = new char[] { ' ' };
            string[] split = row.Split(splitters, StringSplitOptions.RemoveEmptyEntries);

            if (split.Length > 2)
            {
                string fileSz = split[2];
                long filesz = 0;
                if (long.TryParse(fileSz, out filesz))
                    return filesz;
                else return 0;
            }
            else return 0;
        }

        #region Eventy

        /// <summary>
        /// Per-file events mirror the FTP client's callbacks. Batch events report positions across
        /// the whole batch, and a handler can ask to stop through its Cancel out parameter.
        /// </summary>
        public delegate void InitUploadFile(long Count, string Name);
        public delegate void UploadingFile(long Position, out bool Cancel);
        public delegate void FinishUploadFile();
        public delegate void InitUploadFiles(long Count);
        public delegate void UploadingFiles(long Position, out bool Cancel, string Name);
        public delegate void FinishUploadFiles();
        public event InitUploadFile OnInitUploadFile;
        public event UploadingFile OnUploadingFile;
        public event FinishUploadFiles OnFinishUploadFile;
        public event InitUploadFiles OnInitUploadFiles;
        public event UploadingFiles OnUploadingFiles;
        public event FinishUploadFiles OnFinishUploadFiles;

        public delegate void InitDownloadFiles(long Count);
        public delegate void DownloadingFiles(long Position, out bool Cancel, string Name);
        public delegate void FinishDownloadFiles();
        public event InitDownloadFiles OnInitDownloadFiles;
        public event DownloadingFiles OnDownloadingFiles;
        public event FinishDownloadFiles OnFinishDownloadFiles;


        /// <summary>
        /// Forwards the per-file start. If a batch listener is attached, it also reports the batch
        /// position reached so far with the new name. The cancel answer from that call is dropped,
        /// and the name is remembered only when OnInitUploadFiles has subscribers.
        /// </summary>
        private void InitUploadFtpFile(long Count, string Name)
        {
            if (OnInitUploadFile != null)
                OnInitUploadFile(Count, Name);

            if (OnInitUploadFiles != null)
            {
                if (OnUploadingFiles != null) {
                    bool Cancel;
                    OnUploadingFiles(sendfilesize, out Cancel, Name);
                }
                currentfilename = Name;
            }      
        }

        /// <summary>
        /// The per-file handler's cancel answer is copied into the Cancel field, which stops the
        /// batch after this file. The batch handler's answer is written afterwards, into the out
        /// parameter only, so it reaches the FTP client but not the field.
        /// </summary>
        private void UploadingFtpFile(long Position, out bool Cancel)
        {
            Cancel = false;

            if (OnUploadingFile != null)
                OnUploadingFile(Position, out Cancel);

            this.Cancel = Cancel;

            if (OnInitUploadFiles != null)
            {
                // Batch position is the bytes of finished files plus the position in the current
                // file. For example, 1500 plus 200 gives 1700.
                long totalUploadedSize = sendfilesize + Position;
                

                if (OnUploadingFiles != null)
                    OnUploadingFiles(totalUploadedSize, out Cancel, currentfilename);
            }                
        }

        private void FinishUploadFtpFile()
        {
            if (OnFinishUploadFile != null)
                OnFinishUploadFile();
        }



        public delegate void InitDownloadFile(long Count, string Name);
        public delegate void DownloadingFile(long Position, out bool Cancel);
        public delegate void FinishDownloadFile();
        public event InitDownloadFile OnInitDownloadFile;
        public event DownloadingFile OnDownloadingFile;
        public event FinishDownloadFile OnFinishDownloadFile;

        /// <summary>
        /// Unlike the upload side, the batch handler's cancel answer is written straight into the
        /// Cancel field here, and no init subscriber is required before reporting.
        /// </summary>
        private void InitDownloadFtpFile(long Count, string Name)
        {
            if (OnInitDownloadFile != null)
                OnInitDownloadFile(Count, Name);

            if (OnDownloadingFiles != null)
                OnDownloadingFiles(sendfilesize, out Cancel, Name);

            currentfilename = Name;
        }

        /// <summary>
        /// The per-file handler's cancel goes to the field. The batch handler's answer then
        /// overwrites the out value returned to the FTP client.
        /// </summary>
        private void DownloadingFtpFile(long Position, out bool Cancel)
        {
            Cancel = false;

            if (OnDownloadingFile != null)
                OnDownloadingFile(Position, out Cancel);

            this.Cancel = Cancel;

            // The running position is computed the same way as for uploads: bytes of finished
            // files plus the current file's position.
            long totalUploadedSize = sendfilesize + Position;

            if (OnDownloadingFiles != null)
                OnDownloadingFiles(totalUploadedSize, out Cancel, currentfilename);
        }

        private void FinishDownloadFtpFile()
        {
            if (OnFinishDownloadFile != null)
                OnFinishDownloadFile();
        }



        /// <summary>
        /// Provede predani nejake akce na webserver
        /// </summary>
        /// <param name="action">Provedena akce</param>
        public RequestResult SendWWWRequest(EnumWWWAction action)
        {
            // Runs an action that needs no parameters, such as a login. Actions that index
            // requestParams would fail on the null passed here.
            return SendWWWRequest(action, null);
        }

        public RequestResult SendWWWRequest(EnumWWWAction action, Hashtable requestParams)
        {
            object temp;
            return SendWWWRequest(action, requestParams, out temp);
        }

        /// <summary>
        /// Test jestli jde rozresolvovat domena na ip
        /// V priapde, ze je vse OK se nevraci nic negativniho
        /// </summary>
        /// <returns>bool jestli se to povedlo nebo je tam err</returns>
        public bool CheckDomain()
        {
            
            int desc;
            if (!InternetGetConnectedState(out desc, 0))
                throw new ENetworkDisconnected();

            Uri uri = new Uri(_WWWClient.WWWAdress);

            // resolvni host name
            string hostname = uri.Host;

            try
            {
                System.Net.Dns.GetHostEntry(hostname);
                return true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Downloads the HTTPS root page of the web client's host and discards it. The method
        /// returns true on success, and any WebException or other exception goes to the caller.
        /// </summary>
        public bool CheckHttps()
        {
            Uri uri = new Uri(_WWWClient.WWWAdress);

            // resolvni host name
            string hostname = uri.Host;
            string httpsadr = @"https://" + hostname;

            WebClient tempwebclient = new WebClient();

            try
            {
                string retr = tempwebclient.DownloadString(httpsadr);
                return true;
            }
            catch (WebException wex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }   
        }

        /// <summary>
        /// Provede predani nejake akce na webserver
        /// </summary>
        /// <param name="action">Provedena akce</param>
        public RequestResult SendWWWRequest(EnumWWWAction action, Hashtable requestParams, out object OutData)
        {
            RequestResult res=null;
            OutData = null;

            if (OnInitWWWRequest != null)
                OnInitWWWRequest(action);

            string objectType;
            try
            {
                res = TrySendWWWRequest(action, requestParams, out OutData, out objectType);
            } catch(WebException wex) 
            {
                // A keep-alive failure becomes a failed result, so the retry below can handle it.
                // Any other WebException goes straight to the caller.
                if (wex.Status == WebExceptionStatus.KeepAliveFailure)
                {
                    res = new RequestResult() 
                    { 
                        Result = false, 
                        Error = "KeepAliveFailure" 
                    };
                } else throw;
            }
            
                       

            # region obsluha problemu s hodici sa autentifikaci
            
            if (!res.Result && res.Error != null)
            {
                // The session error is recognised by the exception type name appearing in the
                // server's error text.
                if (res.Error.Contains("Quaretix.InShop.Misc.Exceptions.EUserNotLogin"))
                {
                    // The login actions are excluded so that a failed login does not start another
                    // login.
                    if (
                            action != EnumWWWAction.SHOPLOGIN 
                            && action != EnumWWWAction.SIMPLELOGIN 
                        )
                    {
                        //pokud mam dostupna autentifikacni data, tak je zkus, paklize ne - ret vse do pece
                        if (CurrentDataAreValid)
                        {
                            // zkus se prihlasit.
                            if (_WWWClient.SimpleLogin(CurrentServerUser, CurrentServerPassword, CurrentNestID).Result)
                            {
                                //provedu jeste jednou puvodni pozadavek
                                res = TrySendWWWRequest(action, requestParams, out OutData, out objectType);
                            }
                        }
                    }
                }
                else if (res.Error == "KeepAliveFailure")
                {
                    // Keep-alive stays off on the web client for every later request. The action
                    // is then tried once more.
                    _WWWClient.KeepAliveEnabled = false;

                    res = TrySendWWWRequest(action, requestParams, out OutData, out objectType);
                }
            }

            #endregion

            // v pripade negativniho nalezu, hod vyjimku
            if (!res.Result)
            {                
                // The server's error text from the last attempt becomes the exception message.
                throw new EWebRequest(res.Error);
            }

            if (OnFinishWWWRequest != null)
                OnFinishWWWRequest(action);


            
            return res;
        }

        /// <summary>
        /// Maps each action to one web-client call, taking arguments from UserData and
        /// requestParams. Some actions return extra data through OutData, and the import and export
        /// actions report the object type through ISObjectType.
        /// </summary>
        private RequestResult TrySendWWWRequest(EnumWWWAction action, Hashtable requestParams, out object OutData, out string ISObjectType)
        {
            ISObjectType = null;
            OutData = null;

            RequestResult retrVal;

            switch (action) 
            {
                // webova sluzba, vyzvedeni pozadavku
                case EnumWWWAction.SHOPLOGIN:
                retrVal = _WWWClient.ShopLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID, (int)_UserData.ExchangeMode, _UserData.ExchangeDirect, 
                    _UserData.ExportType, _UserData.ExchangerID, _UserData.ClientComputerName, _UserData.ClientUserName, _UserData.ManagerVersion, _UserData.MasterMode, _UserData.MasterParams, _UserData.OtherExchangeParams
                );
                _loginTime = DateTime.Now;
                // The keys ignore case. ClientIP is always present. If the message starts with
                // "ISObjectTypesForExport:", the rest is stored under that key:
                // "ISObjectTypesForExport:A;B" gives "A;B".
                Dictionary<string, string> loginData = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                loginData.Add("ClientIP", retrVal.ClientIP);

                if (!string.IsNullOrEmpty(retrVal.Message) && retrVal.Message.StartsWith("ISObjectTypesForExport:"))
                {
                    string what = retrVal.Message.Substring("ISObjectTypesForExport:".Length);
                    loginData.Add("ISObjectTypesForExport", what);
                }
                OutData = loginData;

                if (retrVal.Result)
                {
                    // These values are saved only after a successful shop login, and they enable
                    // the automatic re-login in SendWWWRequest.
                    CurrentServerUser = _UserData.ServerUser;
                    CurrentServerPassword = _UserData.ServerPassword;
                    CurrentNestID = _UserData.ConfigTable.NestID;
                    CurrentDataAreValid = true;

                    // pokud import/export probiha v sifrovanem rezimu, posle se na server klic
                    if (_UserData.IsExchangeEncryption)
                    {
                        if (_UserData.ExchangeEncryptionKey == null)
                            throw new ArgumentNullException("ExchangeEncryptionKey");

                        string keyB64 = Convert.ToBase64String(_UserData.ExchangeEncryptionKey);

                        _WWWClient.SetExchangeEncryptionKey(_UserData.ExchangerID, keyB64);

                    }
                }

                break;
                
                // vstupni inicializace importu
                case EnumWWWAction.INITIMPORT:
                retrVal = _WWWClient.InitImport(_UserData.ExchangerID);
                break;

                // rozzipovani dat
                case EnumWWWAction.UNPACKINGDATA:
                // The actions that call EnsureLogin log in again first when more than 15 minutes
                // have passed since the last call.
                EnsureLogin();
                retrVal = _WWWClient.UnPackingData(_UserData.ExchangerID);
                break;

                // import dat na webserver.
                case EnumWWWAction.IMPORTDATA:
                {
                    EnsureLogin();
                    // requestParams must not be null here. DataFile, ISObjectType, ActionName and
                    // Config are read by key, and a missing key gives null. SubactionId is
                    // optional and defaults to Guid.Empty.
                    string xmlFile = (string)requestParams["DataFile"];

                    // nejake udaje k importu, bych se mohl z xml odpreskoval
                    ISObjectType = (string)requestParams["ISObjectType"];
                    string ActionName = (string)requestParams["ActionName"];
                    XmlNode config = (XmlNode)requestParams["Config"];
                    Guid SubactionId = Guid.Empty;

                    if (requestParams.ContainsKey("SubactionId"))
                        SubactionId = (Guid)requestParams["SubactionId"];

                    retrVal = _WWWClient.ImportRequest(xmlFile, config, _UserData.ExchangerID, ISObjectType, ActionName, SubactionId);
                }
                break;

                // allow get importstatus separately
                case EnumWWWAction.GETIMPORTDTATUS:
                {
                    // Cleared first, so a failed status call leaves ImportStatus null rather than
                    // stale.
                    _ImportStatus = null;
                    retrVal = _WWWClient.GetImportStatus(_UserData.ExchangerID);
                    if (retrVal.Result)
                    {
                        ImportStateResult res = retrVal as ImportStateResult;
                        // take import status
                        _ImportStatus = res.Data;                   
                    }
                }
                break;


				// Finish nahravani
				case EnumWWWAction.FINISHUPLOAD:
                EnsureLogin();
				// ExchangeStatus must be a boxed int. A missing key makes the unboxing throw
				// NullReferenceException.
				int exStatus = (int)requestParams["ExchangeStatus"];
                retrVal = _WWWClient.FinishUpload(_UserData.ExchangerID, exStatus);
				break;

				
                // vstupni akce pro export dat
                case EnumWWWAction.EXPORTDATA:
                EnsureLogin();

                XmlNode exportConfig = (XmlNode)requestParams["Config"];
                ISObjectType = (string)requestParams["ISObjectType"];

                // pokud je tuto nastaveno na true, neposila se zadny binarni obsah s objektem
                bool exportFilesDisabled = (bool)requestParams["ExportFilesDisabled"];

                DateTime dtfrom = _UserData.From;
                // DateFrom overrides UserData.From only when it holds a DateTime. Any other value
                // is ignored.
                if (requestParams.ContainsKey("DateFrom") && requestParams["DateFrom"] is DateTime)
                {
                    dtfrom = (DateTime)requestParams["DateFrom"];
                }

                // With no selected UIDs, everything changed since dtfrom is exported; otherwise
                // only the selected UIDs are exported.
                if (_UserData.SelectedUIDs == null)
                    retrVal = _WWWClient.ExportData((int)_UserData.ExchangeMode, _UserData.ExchangerID, exportConfig, dtfrom, ISObjectType, _UserData.WithPictures && !exportFilesDisabled);
                else
                    retrVal = _WWWClient.ExportSelectedData((int)_UserData.ExchangeMode, _UserData.ExchangerID, exportConfig, _UserData.SelectedUIDs, ISObjectType, _UserData.WithPictures && !exportFilesDisabled);
                break;

                // provede zazipovani dat, ktere se nahodi do exchange adresare
                case EnumWWWAction.PACKINGDATA:
                EnsureLogin();
                retrVal = _WWWClient.PackingData(_UserData.ExchangerID);
                break;

                // vraci posledni uspesny export
                case EnumWWWAction.GETLASTSUCCESSEXPORT:
                retrVal = _WWWClient.GetLastExport(_UserData.ExportType);
                // Gives the caller the LastDownload value of the result, which this code treats as
                // a LastDownloadRequest.
                OutData = (retrVal as LastDownloadRequest).LastDownload;
                break;

                // vraci finalni export
                case EnumWWWAction.FINISHEXPORTFROMSERVER:
                EnsureLogin();
                int exStatusBack = (int)requestParams["ExchangeStatus"];
                retrVal = _WWWClient.FinishExportFromServer(_UserData.ExchangerID, exStatusBack);
                break;

                // rozbaleni dat ze zdroje do cile
                case EnumWWWAction.UNPACKINGDATAEX:
                // Source and Destination are passed through unchanged, together with the login
                // data, so the server can unpack without a prior session.
                string srcd = (string)requestParams["Source"];
                string dstd = (string)requestParams["Destination"];
                retrVal = _WWWClient.UnPackingDataEx(_UserData.ExchangerID, srcd, dstd, _UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                break;

                case EnumWWWAction.UNPACKFILE:
                string srcf = (string)requestParams["Source"];
                string dstf = (string)requestParams["Destination"];
                retrVal = _WWWClient.UnPackFile(_UserData.ExchangerID, srcf, dstf, _UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                break;

                // provede pouze prihlaseni na server
                case EnumWWWAction.SIMPLELOGIN:
                // Also stamps the login time. The client IP reported by the server is returned
                // through OutData.
                retrVal = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                OutData = retrVal.ClientIP;
                _loginTime = DateTime.Now;
                break;

                // provede zazipovani nejakeho vzdaleneho adresare
                case EnumWWWAction.PACKFOLDER:
                EnsureLogin();
                retrVal = _WWWClient.PackFolder(_UserData.ExchangerID, (string)_UserData.ActionParams["packfolder"]);
                break;

                // provede zabaleni pridanych souboru z FTP
                case EnumWWWAction.PACKINGADDINGFILES:
                EnsureLogin();
                retrVal = _WWWClient.PackingAddingFiles(_UserData.ExchangerID);
                break;

                // test prihlaseni a pripojeni na webserver
                case EnumWWWAction.TESTWEBSERVICE:
                retrVal = _WWWClient.TestWebService(_UserData.ServerUser, _UserData.ServerPassword,
                _UserData.ConfigTable.NestID);
                OutData = retrVal.ClientIP;
                break;

                // generovani poradi podle ceny
                case EnumWWWAction.ORDERINGBYPRICE:                
                EnsureLogin();
                retrVal = _WWWClient.GenerateOrderingQByPrice();
                break;

                // generovani uroven
                case EnumWWWAction.GENERATEINLEVELS:
                EnsureLogin();
                retrVal = _WWWClient.GenerateInLevels();
                break;

                case EnumWWWAction.CLARCACHE:
                retrVal = _WWWClient.ClearCache(_UserData.ExchangerID);
                break;

                case EnumWWWAction.GENERATEFRIENDLYURL:
                EnsureLogin();
                retrVal = _WWWClient.GenerateFriendlyUrl();
                break;

                case EnumWWWAction.PRECOMPILETEMPLATE:
                EnsureLogin();
                retrVal = _WWWClient.PrecompileTemplates(_UserData.ExchangerID);
                break;

                case EnumWWWAction.SENDMAILABOUTORDERSTATECHANGE:
                // Collects every ActionParams key that starts with "orderstate_", ignoring case,
                // together with its value, and sends them to the server as one array.
                List<global::DataTransfer.testinshop20.DictionaryEntry> lst = new List<global::DataTransfer.testinshop20.DictionaryEntry>();
                foreach (var k in _UserData.ActionParams.Keys)
                {
                    if (k.ToString().ToLower().StartsWith("orderstate_"))
                    {
                        global::DataTransfer.testinshop20.DictionaryEntry de = new global::DataTransfer.testinshop20.DictionaryEntry();
                        de.Key = k;
                        de.Value = _UserData.ActionParams[k];
                        lst.Add(de);
                    }
                }

                retrVal = _WWWClient.SendMailAboutChangeOrderState(_UserData.ExchangerID, lst.ToArray());                
                break;
         
                // send mailing
                case EnumWWWAction.SENDMAILING:
                // The mailing actions each do a fresh SimpleLogin rather than EnsureLogin. They
                // send the mailing only if that login succeeded; otherwise the failed login result
                // is returned.
                retrVal = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                if (retrVal.Result) retrVal = _WWWClient.SendMailing();
                break;

                // send personalize mailing
                case EnumWWWAction.SENDPERSONALIZEMAILING:
                retrVal = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                if (retrVal.Result)
                {
                    List<string> accountGroups = requestParams["accountgroups"] as List<string>;
                    retrVal = _WWWClient.SendPersonalizeMailing(accountGroups);
                }
                break;

                // test send mailing - na konkretni email
                case EnumWWWAction.TESTSENDMAILING:
                retrVal = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                if (retrVal.Result)
                {
                    string test = string.Empty;
                    // With no parameters, an empty recipient string is sent.
                    if (requestParams != null)
                        test = (string)requestParams["recipients"];

                    retrVal = _WWWClient.TestSendMailing(test);
                }
                break;

                // complete mailing
                case EnumWWWAction.COMPLETEMAILING:
                retrVal = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                if (retrVal.Result) retrVal = _WWWClient.CompleteMailing();
                break;

                #region Doruceni
                case EnumWWWAction.PARCELS_CREATEDELIVERINGPARCELSFORORDER:
                string orderUID = requestParams["OrderUID"] as string;

                // zjisti pocet baliku pro zasilku
                int parcelsCount = 1;
                if (requestParams["pieces"] != null)
                    parcelsCount = Convert.ToInt32(requestParams["pieces"]);
                else if (requestParams["ParcelsCount"] != null)
                    parcelsCount = Convert.ToInt32(requestParams["ParcelsCount"]);
                else if (requestParams["piecesCount"] != null)
                    parcelsCount = Convert.ToInt32(requestParams["piecesCount"]);

                retrVal = _WWWClient.CreateParcelsForOrder(orderUID, parcelsCount);
                break;

                case EnumWWWAction.PARCELS_CANCELDELIVERINGPARCELSFORORDER:
                string cancelOrderUID = requestParams["OrderUID"] as string;
                string cancelParcelGUID = requestParams["ParcelGUID"] as string;
                // A parcel GUID narrows the cancellation to that parcel. Without one, the order's
                // parcels are cancelled as a whole.
                if (!string.IsNullOrEmpty(cancelParcelGUID))
                    retrVal = _WWWClient.CancelParcelsForOrder2(cancelOrderUID, cancelParcelGUID);
                else
                    retrVal = _WWWClient.CancelParcelsForOrder(cancelOrderUID);
                break;

                case EnumWWWAction.PARCELS_CANCELDELIVERINGPARCELS:
                retrVal = _WWWClient.SimpleLogin(_UserData.ServerUser, _UserData.ServerPassword, _UserData.ConfigTable.NestID);
                if (retrVal.Result)
                {
                    string parcelGuid = requestParams["ParcelUID"] as string;
                    retrVal = _WWWClient.CancelParcel(parcelGuid);
                }
                break;

                case EnumWWWAction.PARCELS_EDITDELIVERINGPARCEL:
                string parcelUID = requestParams["ParcelUID"] as string;
                retrVal = _WWWClient.EditParcel(parcelUID);
                break;

                case EnumWWWAction.PARCELS_ORDERDELIVERINGPARCELSETS:
                string parcelSetUID = requestParams["ParcelSetUID"] as string;
                retrVal = _WWWClient.OrderParcelSet(parcelSetUID);
                break;
                #endregion
                default:
                retrVal = null;
                break;
            }

            // pokud dojde k provedeni jakekoliv akce, resetuj autologout - paklize nesideli, aby to bylo prime na webservices metode, protoze po chvili neaktivity bych
            // se odpojil klient
            _lastCallTime = DateTime.Now;

            return retrVal;
        }
        #endregion

        /// <summary>
        /// Example: if the last call was 16 minutes ago, this runs SIMPLELOGIN through
        /// SendWWWRequest, which raises the init and finish events and throws EWebRequest if the
        /// login fails.
        /// </summary>
        private void EnsureLogin()
        {
            if ((DateTime.Now - _lastCallTime).TotalMinutes > 15)
                SendWWWRequest(EnumWWWAction.SIMPLELOGIN, null);
        }

        #region private metody

        /// <summary>
        /// Provede listing na adresari Webserveru.
        /// </summary>
        /// <param name="Directory">Adresar webserveru</param>
        /// <returns>List souboru</returns>
        public string[] ListDirectory(string Directory)
        {
            // Returns the FTP client's listing of the directory as given; the single-argument call
            // is used here.
            return _FtpClient.ListDirectory(Directory);
        }

        public DataSet ImportStatus
        {
            get
            {
                return _ImportStatus;
            }
        }

        /// <summary>
        /// Read-only view of _ImportFinishState.
        /// </summary>
        public EnumFinishState? ImportFinishState
        {
            get
            {
                return _ImportFinishState;
            }
        }
        #endregion




        #region WebClient events
        public delegate void InitWWWRequest(EnumWWWAction action);
        public delegate void FinishWWWRequest(EnumWWWAction action);
        public delegate void ProcessingWWWRequest(System.Xml.XmlNode UserData, Guid subactionId);
        public event InitWWWRequest OnInitWWWRequest;
        public event FinishWWWRequest OnFinishWWWRequest;
        public event ProcessingWWWRequest OnProcessingWWWRequest;
        
        /// <summary>
        /// Public so it can be attached to the web client's event in the constructor. It only
        /// forwards the XML node and subaction id to OnProcessingWWWRequest.
        /// </summary>
        public void WWWClient_RequestProcessing(System.Xml.XmlNode UserData, Guid subactionId)
        {
            if (OnProcessingWWWRequest != null)
                OnProcessingWWWRequest(UserData, subactionId);
        }

        /// <summary>
        /// The alias members share the integral values of the main names. So LOGIN or
        /// GetServerVersion run the SHOPLOGIN case, and the login checks in SendWWWRequest also
        /// match aliases such as VALIDATE.
        /// </summary>
        public enum EnumWWWAction
        {
            SHOPLOGIN,
            INITIMPORT,
            UNPACKINGDATA,
            IMPORTDATA,
            GETIMPORTDTATUS,
            GETASYNCACTIONSTATE,
            FINISHUPLOAD,
            EXPORTDATA,
            PACKINGDATA,
            GETLASTSUCCESSEXPORT,
            FINISHEXPORTFROMSERVER,
            UNPACKINGDATAEX,
            UNPACKFILE,
            SIMPLELOGIN,
            PACKINGADDINGFILES,
            TESTWEBSERVICE,
            GENERATEINLEVELS,
            ORDERINGBYPRICE,
            CLARCACHE,
            PRECOMPILETEMPLATE,
            SENDMAILABOUTORDERSTATECHANGE,
            GENERATEFRIENDLYURL,
            SENDMAILING,
            COMPLETEMAILING,
            SENDPERSONALIZEMAILING,
            TESTSENDMAILING,
            PACKFOLDER,

            PARCELS_CREATEDELIVERINGPARCELSFORORDER,
            PARCELS_CANCELDELIVERINGPARCELSFORORDER,
            PARCELS_CANCELDELIVERINGPARCELS,
            PARCELS_EDITDELIVERINGPARCEL,
            PARCELS_ORDERDELIVERINGPARCELSETS,

            // The names the exchange actions use for the same requests.
            Login = SHOPLOGIN, LOGIN = SHOPLOGIN, GetServerVersion = SHOPLOGIN,
            WwwLogin = SIMPLELOGIN, VALIDATE = SIMPLELOGIN,
            InitImport = INITIMPORT, DataReceiving = INITIMPORT,
            EndImport = UNPACKINGDATA,
            Import = IMPORTDATA, REQ_ISIMPORT = IMPORTDATA,
            ImportStatus = GETIMPORTDTATUS, REQ_END2ISIMPORT = GETIMPORTDTATUS,
            FinishUpload = FINISHUPLOAD,
            ExportData = EXPORTDATA, ExportSystem = PACKINGDATA, ExportFiles = PACKINGADDINGFILES,
            WwwPackingData = PACKFOLDER,
            GetSynchroFromDate = GETLASTSUCCESSEXPORT,
            FinishDownload = FINISHEXPORTFROMSERVER,
            UNPACK = UNPACKINGDATAEX, ImportFiles = UNPACKINGDATAEX,
            UnZip = UNPACKFILE,
            WwwSendMailing = SENDMAILING, WwwSendMailingAccountGroup = SENDPERSONALIZEMAILING,
            WwwSendMailingTest = TESTSENDMAILING, WwwCompleteMailing = COMPLETEMAILING,
            CreateParcelForOrder = PARCELS_CREATEDELIVERINGPARCELSFORORDER,
            cancelydeliveringparcelsfororder = PARCELS_CANCELDELIVERINGPARCELSFORORDER,
            cancelydeliveringparcel = PARCELS_CANCELDELIVERINGPARCELS,
            RegisterParcel = PARCELS_EDITDELIVERINGPARCEL,
            OrderDeliveringParcelSet = PARCELS_ORDERDELIVERINGPARCELSETS
        }
        #endregion
    }
}
