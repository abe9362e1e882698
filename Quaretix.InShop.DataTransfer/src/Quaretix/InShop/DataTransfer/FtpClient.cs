/*
 * Uploads, downloads, lists, sizes and creates directories on an FTP server, using FtpWebRequest
 * and the address and credentials held in the UserData config table. Every operation joins
 * FtpAddress with a relative path through CreatePath and gets a configured request from
 * GetRequest, which applies passive mode, FTPS, credentials, proxy and keep-alive. Transfers copy
 * the data in fixed-size chunks and raise init, progress and finish events, and a progress handler
 * can stop a transfer through its Cancel out parameter. The flag _KeepAliveAllowed is shared
 * across calls: a failed transfer turns keep-alive off for the following requests until a later
 * transfer succeeds. TryUploadFile and TryDownloadFile repeat the single-shot methods with
 * blocking sleeps and gather every failure into the Data of one thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.IO;
using System.Threading;

using System.Threading.Tasks;


namespace Quaretix.InShop.DataTransfer
{
  public class FtpClient
  {
    public delegate void InitUploadFile(long Count, string Name);
    public delegate void FinishUploadFile();
    /// <summary>
    /// Progress callback raised after each chunk with the running byte total; since Cancel is an
    /// out parameter, every handler must assign it, and with several subscribers the value set by
    /// the last one invoked decides.
    /// </summary>
    public delegate void UploadingFile(long Position, out bool Cancel);
    public delegate void InitDownloadFile(long Count, string Name);
    public delegate void FinishDownloadFile();

    /// <summary>
    /// Download counterpart of UploadingFile, with the same out-parameter rule for Cancel.
    /// </summary>
    public delegate void DownloadingFile(long Position, out bool Cancel);

    public event InitUploadFile OnInitUploadFile;
    public event UploadingFile OnUploadingFile;
    public event FinishUploadFile OnFinishUploadFile;
    public event InitDownloadFile OnInitDownloadFile;
    public event DownloadingFile OnDownloadingFile;
    public event FinishDownloadFile OnFinishDownloadFile;

    private UserData _UserData;
    private bool _Passive;
    private ProxySettings _ProxySettings;
    /// <summary>
    /// Cleared when a transfer fails and set again when one completes; the KeepAlive getter
    /// combines it with _KeepAlive, so requests after a failure open a fresh connection whatever
    /// the caller set.
    /// </summary>
    private bool _KeepAliveAllowed = true;
    private bool _KeepAlive = true;

    public FtpClient(UserData UserData)
    {
      _UserData = UserData;
      Quaretix.InShop.Misc.SecureCommunicationManager.Init();
    }

    public bool Passive
    {
      get { return _Passive; }
      set { _Passive = value; }
    }

    public ProxySettings ProxySettings
    {
      get { return _ProxySettings; }
      set { _ProxySettings = value; }
    }

    public bool UseFTPS
    {
      get { return _UserData.ConfigTable.FTPSIsEnabled; }
    }

    public string UserID
    {
      get { return _UserData.ConfigTable.FtpUID; }
    }

    public string Password
    {
      get { return _UserData.ConfigTable.FtpPassword; }
    }

    public bool KeepAlive
    {
      // Read by GetRequest for every new request, so a change takes effect on the next operation
      // only.
      get { return _KeepAlive && _KeepAliveAllowed; }
      set { _KeepAlive = value; }
    }

    public string FtpAddress
    {
      get { return _UserData.ConfigTable.FtpAddress; }
    }

    private string CreatePath(string path1, string path2)
    {
      return path1 + (path2.StartsWith("/") ? path2 : "/" + path2);
    }

    /// <summary>
    /// Calls UploadFile until it succeeds or MaxRetryCount attempts have failed, blocking the
    /// calling thread between attempts. With MaxRetryCount 3: sleep 5 s after the first failure, 10
    /// s after the second, no sleep after the third, then throw. A value of 0 or less still makes
    /// one attempt.
    /// </summary>
    public void TryUploadFile(string Source, string Destination, int MaxRetryCount)
    {
      bool Success = false;
      int RetryCount = 0;

      List<Exception> Exceptions = new List<Exception>();
      do
      {
        try
        {
          UploadFile(Source, Destination);
          Success = true;
        }
        catch (Exception E)
        {
          Success = false;
          // The failure time is stored on the exception itself so the wrapper thrown later keeps
          // when each attempt broke.
          E.Data["Time"] = DateTime.Now.ToString();
          Exceptions.Add(E);

          RetryCount++;
          if (RetryCount == 1)
            Thread.Sleep(5*1000);
          else if (RetryCount < MaxRetryCount)
            Thread.Sleep(10*1000);
        }
      } while (!Success && RetryCount < MaxRetryCount);

      if (!Success)
      {
        // The last failure becomes the InnerException, and every failure, including the last, is
        // also added to Data under an index key.
        Exception ExceptionWrapper = new Exception("UploadFile failed " + MaxRetryCount + " times.", Exceptions[Exceptions.Count - 1]);

        for (int i = 0; i < Exceptions.Count; i++)
        {
          ExceptionWrapper.Data.Add("UploadFileError-" + i, Exceptions[i]);
        }
        ExceptionWrapper.Data["TryUploadFile-Source"] = Source;
        ExceptionWrapper.Data["TryUploadFile-Destination"] = Destination;
        throw ExceptionWrapper;
      }
    }

    /// <summary>
    /// Single blocking upload of a local file to FtpAddress plus Destination. OnInitUploadFile is
    /// raised before the request stream is opened, and OnFinishUploadFile is raised in the finally,
    /// so it fires on success, on cancel and on failure alike.
    /// </summary>
    public void UploadFile(string Source, string Destination)
    {
      FtpWebRequest request = null;

      try
      {
        var fI = new FileInfo(Source);

        string fileName = CreatePath(FtpAddress, Destination);
        request = GetRequest(fileName);
        request.Method = WebRequestMethods.Ftp.UploadFile;
        request.Credentials = new NetworkCredential(UserID, Password);
        request.UseBinary = true;
        // Timeouts are in milliseconds: 15 s for opening the request and for each read or write,
        // while MaxIdleTime lets the pooled connection stay idle for up to 700 s.
        request.ReadWriteTimeout = 15000;
        request.ServicePoint.MaxIdleTime = 700000;
        request.Timeout = 15000;

        int totalRead = 0;
        byte[] content = new byte[16*1024];

        using (FileStream fs = fI.OpenRead())
        {
          try
          {
            bool Cancel = false;

            if (OnInitUploadFile != null)
              OnInitUploadFile(fs.Length, Path.GetFileName(Source));

            using (var rs = request.GetRequestStream())
            {
              try
              {
                int dataRead;
                // Sends 16 KB chunks; the loop goes on only while a full buffer was read, so a 40
                // KB file takes reads of 16, 16 and 8 KB and stops after the third.
                do
                {
                  dataRead = fs.Read(content, 0, 16*1024);
                  if (dataRead > 0)
                  {
                    totalRead += dataRead;
                    rs.Write(content, 0, dataRead);
                  }

                  // The progress event also fires after the final short or empty read, with the
                  // complete total.
                  if (OnUploadingFile != null)
                    OnUploadingFile(totalRead, out Cancel);

                  // On cancel the loop ends and the request stream is closed in the normal way, so
                  // the method returns without an exception.
                  if (Cancel)
                    break;
                } while (dataRead == 16*1024);

                // Reached on completion or cancel; re-enables keep-alive for later requests after
                // an earlier failure.
                _KeepAliveAllowed = true;
              }
              catch (WebException E)
              {
                // Only a WebException raised while writing disables keep-alive, so the next
                // request from GetRequest does not reuse this connection.
                _KeepAliveAllowed = false;

                try
                {
                  request.Abort(); // nevyzkousene spravne reseni, ale snazi se dat pryc WebException, takze aspon programu to nevadi
                }
                catch (Exception E2)
                {
                  throw new Exception("Error calling request.Abort: " + E2.Message + "; " + E.Message, E);
                }


                throw E;
              }
              finally
              {
                try
                {
                  rs.Close();
                }
                catch (Exception)
                {
                  throw;
                }
              }
            }
          }
          catch (Exception E)
          {
            // The server's reply text is attached to the exception for the retry wrapper; Data.Add
            // throws if the key is already present.
            if (E is WebException)
            {
              WebException wex = E as WebException;
              if (wex.Response is FtpWebResponse)
              {
                string statusDescription = ((FtpWebResponse)wex.Response).StatusDescription;
                wex.Data.Add("StatusDescription", statusDescription);
              }
            }

            throw E;
          }
          finally
          {
            try
            {
              fs.Close();
            }
            catch (Exception) { }

            if (OnFinishUploadFile != null)
              OnFinishUploadFile();
          }
        }
      }
      finally
      {
        request = null;
      }
    }

    /// <summary>
    /// Asynchronous variant of UploadFile that returns true when all data was sent and false when a
    /// progress handler cancels; failures still surface as exceptions.
    /// </summary>
    public async Task<bool> UploadFileAsync(string Source, string Destination)      
    {
      FtpWebRequest request = null;

      try
      {
        var fI = new FileInfo(Source);

        string fileName = CreatePath(FtpAddress, Destination);
        request = GetRequest(fileName);
        request.Method = WebRequestMethods.Ftp.UploadFile;
        request.Credentials = new NetworkCredential(UserID, Password);
        request.UseBinary = true;
        request.ReadWriteTimeout = 15000;
        request.ServicePoint.MaxIdleTime = 700000;
        request.Timeout = 15000;

        int totalRead = 0;
        byte[] content = new byte[16 * 1024];

        // The FileStream is opened with useAsync true and a 16 KB buffer, matching the chunk size
        // of the copy loop.
        using (FileStream fs = new FileStream(Source, FileMode.Open, FileAccess.Read, FileShare.Read, 16 * 1024, true))
        {
          try
          {
            bool Cancel = false;

            if (OnInitUploadFile != null)
              OnInitUploadFile(fs.Length, Path.GetFileName(Source));

            using (var rs = await request.GetRequestStreamAsync())
            {
              try
              {
                int dataRead;
                do
                {
                  dataRead = 
                    await fs.ReadAsync(content, 0, 16 * 1024);

                  if (dataRead > 0)
                  {
                    totalRead += dataRead;
                    await rs.WriteAsync(content, 0, dataRead);
                  }

                  if (OnUploadingFile != null)
                    OnUploadingFile(totalRead, out Cancel);

                  // Returning here still runs the finally blocks, so the request stream and file
                  // are closed and OnFinishUploadFile is raised.
                  if (Cancel)
                    return false;
                } while (dataRead == 16 * 1024);

                _KeepAliveAllowed = true;
                return true;
              }
              catch (WebException E)
              {
                _KeepAliveAllowed = false;

                try
                {
                  request.Abort(); // nevyzkousene spravne reseni, ale snazi se dat pryc WebException, takze aspon programu to nevadi
                }
                catch (Exception E2)
                {
                  throw new Exception("Error calling request.Abort: " + E2.Message + "; " + E.Message, E);
                }


                throw E;
              }
              finally
              {
                try
                {
                  rs.Close();
                }
                catch (Exception E)
                {
                  throw;
                }
              }
            }
          }
          catch (Exception e)
          {
            if (e is WebException)
            {
              WebException wex = e as WebException;
              if (wex.Response is FtpWebResponse)
              {
                string statusDescription = ((FtpWebResponse)wex.Response).StatusDescription;
                wex.Data.Add("StatusDescription", statusDescription);
              }
            }

            throw e;
          }
          finally
          {
            try
            {
              fs.Close();
            }
            catch (Exception E)
            {
            }

            if (OnFinishUploadFile != null)
              OnFinishUploadFile();
          }
        }
      }
      finally
      {
      }
    }

    /// <summary>
    /// Runs the request, reads the whole response body as one string through a StreamReader, and
    /// swallows WebExceptions raised while closing the reader, stream and response, so only
    /// failures before or during the read propagate.
    /// </summary>
    private string GetStringResponse(FtpWebRequest request)
    {
      string result = string.Empty;

      using (FtpWebResponse response = request.GetResponse() as FtpWebResponse)
      {
        long size = response.ContentLength;

        using (Stream datastream = response.GetResponseStream())
        {
          StreamReader sr = new StreamReader(datastream);
          result = sr.ReadToEnd();

          try
          {
            sr.Close();
          }
          catch (WebException)
          {
          }

          try
          {
            datastream.Close();
          }
          catch (WebException)
          {
          }
        }

        try
        {
          response.Close();
        }
        catch (WebException)
        {
        }
      }

      return result;
    }

    /// <summary>
    /// Builds every request the class sends; callers set Method and any timeouts afterwards.
    /// Credentials are set here and again in the upload methods, with the same values.
    /// </summary>
    private FtpWebRequest GetRequest(string URI)
    {
      //create request
      FtpWebRequest result = WebRequest.Create(URI) as FtpWebRequest;

      //Set values for the request back
      result.UsePassive = _Passive;

      if (UseFTPS)
      {
        result.EnableSsl = true;
      }

      result.Credentials = new NetworkCredential(UserID, Password);

      if (_ProxySettings != null)
        result.Proxy = _ProxySettings.FTPProxy;

      // Uses the combined property, so keep-alive is off for this request after a failed transfer.
      result.KeepAlive = KeepAlive;

      return result;
    }

    private static bool OnValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
      //returning true means you accept the certificate
      //returning false means dont continue with the request 
      return sslPolicyErrors == SslPolicyErrors.None;
    }

    public string[] ListDirectory(string Directory)
    {
      return ListDirectory(Directory, false);
    }

    /// <summary>
    /// withDetails chooses the detailed listing over names only. The reply is normalised to LF and
    /// split keeping empty entries, so "a\r\nb\r\n" yields "a", "b" and a final empty string.
    /// </summary>
    public string[] ListDirectory(string Directory, bool withDetails)
    {
      string fileName = CreatePath(FtpAddress, Directory);
      FtpWebRequest ftp = GetRequest(fileName);

      //Set request to do simple list
      if (withDetails)
        ftp.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
      else
        ftp.Method = WebRequestMethods.Ftp.ListDirectory;

      string str = GetStringResponse(ftp);

      //replace CRLF with LF
      str = str.Replace("\r\n", "\n");

      //split the string into a list
      return str.Split(new string[] { "\n" }, StringSplitOptions.None);
    }

    public void MakeDirectory(string Path)
    {
      string path3 = CreatePath(FtpAddress, Path);
      FtpWebRequest ftp = GetRequest(path3);
      ftp.Method = WebRequestMethods.Ftp.MakeDirectory;
      // Uses a 3 s timeout instead of 15 s; any failure thrown by GetResponse propagates to the
      // caller.
      ftp.Timeout = 3000;
      FtpWebResponse response = ftp.GetResponse() as FtpWebResponse;
      response.Close();
    }

    /// <summary>
    /// Returns the size the server reports through ContentLength; -1 stays only if no exception
    /// occurs and the response sets nothing else. On failure the relative and full paths are added
    /// to the exception before it is rethrown.
    /// </summary>
    public long GetFileSize(string File)
    {
      long result = -1;

      string fileName = CreatePath(FtpAddress, File);
      FtpWebRequest ftp = GetRequest(fileName);

      //Get the file size first (for progress)
      ftp.Method = WebRequestMethods.Ftp.GetFileSize;
      try
      {
        using (FtpWebResponse response = ftp.GetResponse() as FtpWebResponse)
        {
            result = response.ContentLength;
        }
      }
      catch (Exception E)
      {
        E.Data.Add("File", File);
        E.Data.Add("FullFilePath", fileName);

        throw E;
      }

      return result;
    }

    /// <summary>
    /// Retries DownloadFile with blocking sleeps of 5 s after the first failure and 30 s after
    /// every later one, including the last before giving up. The wrapper has no InnerException; all
    /// failures are in Data along with the arguments.
    /// </summary>
    public void TryDownloadFile(string Source, string Destination, bool Overwrite, int MaxRetryCount)
    {
      bool Success = false;
      int RetryCount = 0;
      List<Exception> Exceptions = new List<Exception>();

      do
      {
        try
        {
          DownloadFile(Source, Destination, Overwrite);
          Success = true;
        }
        catch (Exception E)
        {
          Success = false;
          E.Data["Time"] = DateTime.Now.ToString();
          Exceptions.Add(E);

          RetryCount++;
          if (RetryCount == 1)
            Thread.Sleep(5*1000);
          else
            Thread.Sleep(30*1000);
        }

      } while (!Success && RetryCount < MaxRetryCount);

      if (!Success)
      {
        Exception ExceptionWrapper = new Exception("DownloadFile failed " + MaxRetryCount + " times.");

        for (int i = 0; i < Exceptions.Count; i++)
        {
          ExceptionWrapper.Data.Add("DownloadFileError-" + i, Exceptions[i]);
        }
        ExceptionWrapper.Data["TryUploadFile-Source"] = Source;
        ExceptionWrapper.Data["TryUploadFile-Destination"] = Destination;
        ExceptionWrapper.Data["TryUploadFile-Overwrite"] = Overwrite;
        throw ExceptionWrapper;
      }
    }

    /// <summary>
    /// Asks for the remote size first, used for OnInitDownloadFile, and downloads only when the
    /// size is not negative; otherwise it returns without creating the file or raising an error.
    /// </summary>
    public void DownloadFile(string Source, string Destination, bool Overwrite)
    {
      long Size = GetFileSize(Source);

      string fileName = CreatePath(FtpAddress, Source);
      if (Size > -1)
      {
        string DestinationDir = Path.GetDirectoryName(Destination);

        // Missing local directories are created first; a bare file name has an empty directory
        // part and skips this.
        if (!string.IsNullOrEmpty(DestinationDir) && !Directory.Exists(DestinationDir))
          Directory.CreateDirectory(DestinationDir);

        FileInfo fI = new FileInfo(Destination);

        FtpWebRequest ftp = GetRequest(fileName);

        ftp.Method = WebRequestMethods.Ftp.DownloadFile;
        ftp.UseBinary = true;
        ftp.ReadWriteTimeout = 15000;
        ftp.ServicePoint.MaxIdleTime = 700000;
        ftp.Timeout = 15000;

        using (FtpWebResponse response = ftp.GetResponse() as FtpWebResponse)
        {
          bool Error = false;
          Exception E = null;

          using (Stream stream = response.GetResponseStream())
          {
            //je nutne tady natvrdo pouzit FileStrem a ne abstraktni Stream, protoze Close a Flush jsou virtualni metody
            //a pri pripojeni -> stahovani nastaval exception
            using (FileStream file = fI.Open(Overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write))
            {
              try
              {
                bool Cancel = false;

                long Readed = 0;

                if (OnInitDownloadFile != null)
                  OnInitDownloadFile(Size, fileName);

                byte[] buffer = new byte[64 * 1024];
                int read = 0;

                // Copies in 64 KB chunks until a read returns 0; the final zero-byte write is
                // harmless, and the progress event fires once more with the unchanged total.
                do
                {
                  read = stream.Read(buffer, 0, buffer.Length);
                  file.Write(buffer, 0, read);
                  Readed += read;

                  if (OnDownloadingFile != null)
                    OnDownloadingFile(Readed, out Cancel);

                  if (Cancel)
                    break;
                } while (read > 0);

                stream.Close();
                file.Flush();

                // Unlike uploads, the finish event is raised only when the copy completes without
                // an exception.
                if (OnFinishDownloadFile != null)
                  OnFinishDownloadFile();

                _KeepAliveAllowed = true;
              }
              catch (Exception E2)
              {
                // The error is kept instead of rethrown here so that the file stream is closed
                // first, which lets the partial file be deleted below.
                Error = true;
                E = E2;

                if (E2 is WebException)
                {
                  WebException wex = E2 as WebException;
                  FtpWebResponse response2 = (FtpWebResponse)wex.Response;

                  if (response2 != null)
                  {
                    E2.Data.Add("StatusCode", response2.StatusCode);
                    E2.Data.Add("StatusDescription", response2.StatusDescription);
                  }
                }

                // Any exception during the copy, not only a WebException, disables keep-alive for
                // later requests.
                _KeepAliveAllowed = false;
              }
            }
          }

          if (Error)
          {
            // A partial download is removed before the stored exception is rethrown, so a failed
            // call leaves no incomplete file behind.
            if (fI.Exists)
              fI.Delete();

            throw E;
          }
        }
      }
    }
  }
}
