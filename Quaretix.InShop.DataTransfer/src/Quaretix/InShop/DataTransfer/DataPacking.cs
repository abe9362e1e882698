/*
 * Packs files from a directory tree or from a list of paths into one or more numbered zip
 * archives, and unpacks such archives back to disk. Each archive part is named by appending a
 * counter to ZipFile, starting at 0. A new part is opened before the next entry once the current
 * part's length exceeds MaxSize. Packing and unpacking first total the bytes involved, then report
 * progress through OnOperation, whose out flag lets the handler cancel. Unpacking rejects entry
 * names that are not relative paths. Both unpacking and list packing send catalogue, files and
 * protectedfiles paths to PicturesRoot when it is set. A caller can drive a split archive itself
 * with CreateZipOutputStream, then AddFileToZipStream or AddDataToZipStream, then
 * CloseZipOutputStream, continuing each time with the ZipOutputStreamFile that the add returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;


using System.Security.Permissions;
using System.IO.Win32;


namespace Quaretix.InShop.DataTransfer
{
  public class DataPacking
  {
    /// <summary>
    /// Split threshold in bytes, kept as int. The default of Int32.MaxValue means a new part starts
    /// only after about 2 GB.
    /// </summary>
    private int _MaxSize = Int32.MaxValue;
    public event EventHandler<FileEventArgs> OnZipFileCreated;
    public event EventHandler<FileEventArgs> OnZipFileClosed;
    /// <summary>
    /// Root whose files are packed, and the target root for unpacked entries that are not routed to
    /// PicturesRoot.
    /// </summary>
    private string _Directory;

    /// <summary>
    /// Base path of the archive parts. The part counter is appended as text, so "out.zip" yields
    /// "out.zip0", "out.zip1" and so on.
    /// </summary>
    private string _ZipFile;

    public string Directory
    {
      get { return _Directory; }
      set { _Directory = value; }
    }

    /// <summary>
    /// When non-empty, paths starting with catalogue, files or protectedfiles resolve against this
    /// root instead of Directory, both when unpacking and in Pack(string[]).
    /// </summary>
    public string PicturesRoot
    {
      get;
      set;
    }

    public Int64 MaxSize
    {
      get { return _MaxSize; }
      set
      {
        // Out-of-range values do not fail. For example, -1 or 3000000000 both store
        // Int32.MaxValue, while 0 is kept and turns splitting off through MaxSizeEnabled.
        if ((value >= 0) && (value <= Int32.MaxValue))
          _MaxSize = (int)value;
        else
          _MaxSize = Int32.MaxValue;
      }
    }
    /// <summary>
    /// Splitting is checked only when this is true, so MaxSize 0 keeps every entry in part 0.
    /// </summary>
    protected bool MaxSizeEnabled
    {
      get
      {
        return MaxSize > 0;
      }
    }
    private bool _AllowLongPathNames = false;
    public bool AllowLongPathNames
    {
      get { return _AllowLongPathNames; }
      set { _AllowLongPathNames = value; }
    }


    public string ZipFile
    {
      get { return _ZipFile; }
      set { _ZipFile = value; }
    }

    /// <summary>
    /// Chooses Deflated entries when true and Stored (uncompressed) entries when false, in every
    /// pack path.
    /// </summary>
    private bool _Comprime = true;
    public bool Comprime
    {
      get { return _Comprime; }
      set { _Comprime = value; }
    }

    /// <summary>
    /// Read only by addFileToZipStream: when true, the running byte total restarts at zero each
    /// time a new part is opened.
    /// </summary>
    public bool ResetCounterForNewFile { get; set; }

    /// <summary>
    /// Progress callback: position and count are bytes done and bytes total, and filename is the
    /// entry just handled. Setting cancel to true stops the loop that raised it after its current
    /// file or chunk.
    /// </summary>
    public delegate void RunOperation(Int64 position, Int64 count, String filename, out bool cancel);
    /// <summary>
    /// Method to be called on
    /// progress.
    /// It is briefly called with filename= string.Empty before
    /// packing starts.
    /// </summary>
    public event RunOperation OnOperation;

    /// <summary>
    /// Sums the uncompressed Size of every entry in one archive. UnPack uses this total as the
    /// progress denominator rather than the archive's size on disk.
    /// </summary>
    private Int64 GetTotalBytesInZip(string name)
    {
      Int64 totalbytes = 0;
      var fs = FileFunctions.OpenRead(name, _AllowLongPathNames);
      var zip = new ZipFile(fs);
      try
      {
        for (int i = 0; i < zip.Size; i++)
        {
          var entry = zip[i];
          totalbytes += entry.Size;
        }
      }
      finally
      {
        zip.Close();
      }
      return totalbytes;
    }

    /// <summary>
    /// Adds up the on-disk sizes of the given paths. Paths that do not exist contribute 0. On
    /// failure, the exception is rethrown annotated with the failing path and its index.
    /// </summary>
    private Int64 GetTotalBytesInDir(String[] files)
    {
      Int64 totalbytes = 0;
      if (_AllowLongPathNames)
      {
        WIN32_FILE_ATTRIBUTE_DATA file_attr_data;
        for (int i = 0; i < files.Length; i++)
        {
          string filename = files[i];
          try
          {
            if (Win32File.Exists(filename, out file_attr_data))
              totalbytes += (Int64)file_attr_data.FileSize;
          }
          catch (Exception e)
          {
            e.Data["filename"] = filename;
            e.Data["i"] = i;
            e.Data["files-Length"] = files.Length;
            throw;
          }
        }
      }
      else
      {
        FileInfo fi;
        for (int i = 0; i < files.Length; i++)
        {
          string filename = files[i];
          try
          {
            fi = new FileInfo(filename);
            if (fi.Exists)
              totalbytes += fi.Length;
          }
          catch (Exception e)
          {
            e.Data["filename"] = filename;
            e.Data["i"] = i;
            e.Data["files-Length"] = files.Length;
            throw;
          }
        }
      }
      return totalbytes;
    }

    /// <summary>
    /// unpacks all files in current directory.
    /// </summary>
    public void UnPack()
    {
      // Matches every file in ZipFile's folder whose name starts with ZipFile's name, so "out.zip"
      // picks up "out.zip0", "out.zip1" and so on. Each part is unpacked on its own, with
      // per-archive progress totals.
      string[] files = DirectoryFunctions.GetFiles(PathFunctions.GetDirectoryName(_ZipFile, _AllowLongPathNames), Path.GetFileName(_ZipFile) + "*", _AllowLongPathNames);
      foreach (string fileName in files)
      {
        UnPackFile(fileName);          
      }
    }

    /// <summary>
    /// Treats every file in the folder as an archive. It opens each one once to total the
    /// uncompressed bytes, reports that total with an empty file name, and then unpacks each file
    /// in turn.
    /// </summary>
    public void UnPack(string Directory)
    {
      string[] files = DirectoryFunctions.GetFiles(Directory, _AllowLongPathNames);
      Int64 totalcount = 0;
      foreach (string fileName in files)
      {
        totalcount += GetTotalBytesInZip(fileName);
      }

      bool cancel = false;
      if (OnOperation != null)
        OnOperation(0, totalcount, string.Empty, out cancel);

      Int64 acc = 0;
      foreach (string fileName in files)
      {
        UnPackFile(fileName, totalcount, acc);
        // The offset for the next archive advances by this archive's size on disk, which
        // UnPackFile adds to its own running byte count when it reports progress.
        acc += FileFunctions.FileSize(fileName, _AllowLongPathNames);
      }
    }
    /// <summary>
    /// Unpacks a single archive. Passing 0 as the total makes the callee compute the total from
    /// this archive alone.
    /// </summary>
    public int UnPackFile(string FileName)
    {
      return UnPackFile(FileName, 0, 0);
    }

    /// <summary>
    /// Case-insensitive prefix test against catalogue, files or protectedfiles, followed by either
    /// separator. For example, "Files\a.jpg" matches, but "myfiles/a.jpg" does not.
    /// </summary>
    private bool IsInshopCatalogFile(string filePath)
    {
      string lvl = filePath.ToLower();
      if (lvl.StartsWith("catalogue/") || lvl.StartsWith("catalogue\\"))
        return true;
      else if (lvl.StartsWith("files/") || lvl.StartsWith("files\\"))
        return true;
      else if (lvl.StartsWith("protectedfiles/") || lvl.StartsWith("protectedfiles\\"))
        return true;

      return false;
    }

    /// <summary>
    /// Rejects null or empty names, names that start with a separator, any name containing ':', and
    /// any segment that trims to "..". For example, "a/../b" fails, while "a/..b" passes.
    /// </summary>
    private static bool IsRelativeEntryName(string entryName)
    {
      if (string.IsNullOrEmpty(entryName))
        return false;
      if (entryName[0] == '/' || entryName[0] == '\\' || entryName.IndexOf(':') >= 0)
        return false;
      foreach (string part in entryName.Split('/', '\\'))
      {
        if (part.Trim() == "..")
          return false;
      }
      return true;
    }

    /// <summary>
    /// Streams the entries of one archive into the target folders and returns how many entries had
    /// data written. Read is the byte offset from earlier archives, and it is added to the progress
    /// position.
    /// </summary>
    private int UnPackFile(string FileName, Int64 totalcount, Int64 read)
    {
      int filekount = 0;

      long fullsize;
      // A positive total from the caller covers several archives. Otherwise the total is this
      // archive's own uncompressed size.
      if (totalcount > 0)
        fullsize = totalcount;
      else
        fullsize = GetTotalBytesInZip(FileName);
      ZipInputStream s = new ZipInputStream(FileFunctions.OpenRead(FileName, _AllowLongPathNames));
      // Accumulates over all entries of this archive, not per entry, so that read + size grows
      // steadily across the progress reports.
      int size = 0;
      try
      {
        ZipEntry theEntry;
        int count;
        bool cancel = false;
        var entriesCounter = 0;
        while ((theEntry = s.GetNextEntry()) != null)
        {
          entriesCounter++;

          // The check runs before any path is combined or created, so an entry like "../x" or
          // "C:\x" stops the whole unpack with EUnPackData.
          if (!IsRelativeEntryName(theEntry.Name))
          {
            var pathEx = new EUnPackData("Zip entry name is not a relative path inside the target directory.");
            pathEx.Data.Add("entry.Name", theEntry.Name);
            pathEx.Data.Add("FileName", FileName);
            throw pathEx;
          }

          var baseDir = _Directory;
          // The base folder is chosen per entry: catalog-like entries go under PicturesRoot when
          // it is set, and all others go under Directory.
          if (!string.IsNullOrEmpty(PicturesRoot) && IsInshopCatalogFile(theEntry.Name))
          {
            baseDir = PicturesRoot;
          }
          var entryFileName = PathFunctions.Combine(baseDir, theEntry.Name, _AllowLongPathNames);
          string directoryName = PathFunctions.GetDirectoryName(entryFileName, _AllowLongPathNames);
          // The parent folder is created even for directory entries, which are then skipped below
          // without opening a writer.
          try
          {
            DirectoryFunctions.CreateDirectory(directoryName, _AllowLongPathNames);
          }
          catch (Exception ex)
          {
            ex.Data.Add("entry.Name", theEntry.Name);
            ex.Data.Add("directory", directoryName);
            throw;
          }

          Stream streamWriter = null;
          var wasDeleted = false;
          var failedToCreate = false;
          var existsAfterError = false;
          try
          {
            if (theEntry.IsDirectory)
              continue;

            // An existing file is removed before it is reopened. The two flags record that state
            // for the diagnostic data attached by the outer catch.
            if (FileFunctions.Exists(entryFileName, _AllowLongPathNames))
            {
              wasDeleted = true;
              FileFunctions.Delete(entryFileName, _AllowLongPathNames);
              failedToCreate = true;
            }

            // Retry file create on UnauthorizedAccessException several times,
            // with increasing pauses between retries, even till max 5 sec pause.
            var retryCounter = 0;
            const Int32 maxRetries = 5;
            const Int32 initRetryTimeoutMs = 500;
            const Int32 maxRetryTimeoutMs = 5000;
            Int32 retryTimeoutMs = initRetryTimeoutMs;
            Boolean succeededCreate;
            var firstAttempTime = DateTime.MinValue;
            // Loops until OpenWrite succeeds. Only access-denied failures repeat; any other
            // failure leaves at once and is wrapped by the outer catch.
            do
            {
              try
              {
                try
                {
                  streamWriter = FileFunctions.OpenWrite(entryFileName, _AllowLongPathNames);
                  // we succeded
                  succeededCreate = true;
                }
                catch (Exception ex)
                {
                  // message "Přístup odepřen." means  UnauthorizedAccessException typically,
                  Exception ax = ex;
                  // Searches the exception and its inner chain for a Win32Exception with code 5
                  // and converts it to UnauthorizedAccessException for the retry handler. Other
                  // errors are rethrown unchanged, so an UnauthorizedAccessException thrown
                  // directly is retried as well.
                  do
                  {
                    Win32Exception w32e = ax as Win32Exception;
                    if (w32e != null)
                    {
                      if (w32e.ErrorCode == 5) // ERROR_ACCESS_DENIED
                        throw new UnauthorizedAccessException("UnauthorizedAccessException", ex);
                    }
                    ax = ax.InnerException;
                  } while (ax != null);
                  // if it's not UnauthorizedAccessException, don't enter retry loop, but pass error to general outer catch block.
                  throw;
                }
              }
              catch (UnauthorizedAccessException)
              {
                // Only the first failure time is kept, to be reported if the retries run out.
                if (firstAttempTime == DateTime.MinValue) firstAttempTime = DateTime.Now;
                retryCounter++;
                // The sixth consecutive failure makes retryCounter 6, which is greater than 5, so
                // the open gives up. The exception thrown here is caught by the outer catch and
                // wrapped as "OpenWrite failed.".
                if (retryCounter > maxRetries)
                {
                  Exception retryEx = new Exception("Handling of UnauthorizedAccessException exceeded maximum retry count during file unpacking.");
                  retryEx.Data.Add("EntryFileName", entryFileName);
                  retryEx.Data.Add("_AllowLongPathNames", _AllowLongPathNames);
                  retryEx.Data.Add("RetryCounter", retryCounter);
                  retryEx.Data.Add("MaxRetryCount", maxRetries);
                  retryEx.Data.Add("FirstAttemptTime", firstAttempTime.ToString());
                  throw retryEx;
                }
                // Waits run 500, 1000, 2000, 4000 and then 8000 ms. Doubling happens while the
                // wait is below 5000, so the last step passes that value, and the total sleep
                // before giving up is 15.5 s.
                Thread.Sleep(retryTimeoutMs);
                if (retryTimeoutMs < maxRetryTimeoutMs)
                  retryTimeoutMs *= 2;
                // and retry...
                succeededCreate = false;
              }
            } while (!succeededCreate);
          }
          catch (Exception ex)
          {
            // Every open failure, including exhausted retries, is wrapped here with the entry, the
            // paths and the counters so the failing archive and entry can be identified.
            existsAfterError = FileFunctions.Exists(entryFileName, _AllowLongPathNames);
            Exception ex2 = new Exception("OpenWrite failed.", ex);
            ex2.Data.Add("EntryFileName", entryFileName);
            ex2.Data.Add("_Directory", _Directory);
            ex2.Data.Add("entry.Name", theEntry.Name);
            ex2.Data.Add("_AllowLongPathNames", _AllowLongPathNames.ToString());
            ex2.Data.Add("EntryCounter", entriesCounter.ToString());
            ex2.Data.Add("FileName", FileName);
            ex2.Data.Add("totalcount", totalcount);
            ex2.Data.Add("read", read);
            ex2.Data.Add("FileExisted", wasDeleted.ToString());
            ex2.Data.Add("FileDeleted", failedToCreate.ToString());
            ex2.Data.Add("FileExists", existsAfterError.ToString());
            throw ex2;
          }

          try
          {
            streamWriter.Position = 0;
            // Entries with CompressedSize 0 leave an empty file and are not counted in the
            // returned total.
            if (theEntry.CompressedSize != 0)
            {
              do
              {
                // Copies in 64 KB chunks (16 * 4 * 1024 = 65536) until Read returns 0, reporting
                // progress after each chunk.
                byte[] buffer = new byte[16 * 4 * 1024];
                count = s.Read(buffer, 0, buffer.Length); // count of unpacked bytes to buffer
                if (count > 0)
                  streamWriter.Write(buffer, 0, count);

                size += count;

                if (OnOperation != null)
                  OnOperation(read + size, fullsize, theEntry.Name, out cancel);

                // A cancel leaves the current file partly written. The finally block still
                // disposes the writer and closes the entry, and the outer check below then ends
                // the entry loop.
                if (cancel)
                {
                  break;
                }

              } while (count != 0);
              // The count is reached after a cancel break too, so a partly written entry is
              // included in the count.
              filekount++;
            }
          }
          finally
          {
            if (streamWriter != null)
            {
              streamWriter.Dispose();
              streamWriter = null;
            }
            // Closing the entry in finally keeps the input stream positioned for GetNextEntry even
            // when writing failed.
            s.CloseEntry();

          }
          if (cancel)
          {
            break;
          }
        }
      }
      finally
      {
        s.Close();
        s.Dispose();
      }
      return filekount;
    }

    /// <summary>
    /// Packs recursively all data in <see cref="_Directory"/> to zip file. 
    /// </summary>
    /// <returns>Packed zip size in bytes.</returns>
    /// <remarks>Cancels packing on MaxSize reached.</remarks>
    public Int64 RecursivePack()
    {

      // Packs the whole tree under Directory into numbered parts and returns the total size of all
      // parts in bytes.
      Int64 BytesProcessed = 0;

      int index = 0;
      // Part 0 is created or truncated here. Later parts are opened inside Pack as splits occur,
      // and the ref parameter hands the newest stream back.
      var zipstream =
        new ZipOutputStream(FileFunctions.Open(ZipFile + index.ToString(),
          FileMode.Create, FileAccess.ReadWrite, _AllowLongPathNames));
      try
      {
        Int64 fullsize = GetDirectorySize();
        Int64 position = 0; // bytes from beginning of all files.
        string relpath = "";

        // Progress is measured against the sum of the file sizes in the whole tree, computed
        // before any entry is written.
        BytesProcessed = RecursivePack(_Directory, ref index, ref zipstream, fullsize, ref position, relpath);
      }
      finally
      {
        // Finishing in finally completes the central directory of whichever part is current, even
        // if packing threw.
        zipstream.Finish();

        // Pack has already added the lengths of the closed parts, so adding the final part's
        // length gives the size of the whole archive set.
        BytesProcessed += zipstream.Length;
        zipstream.Close();

        zipstream.Dispose();
      }

      return BytesProcessed;
    }

    /// <summary>
    /// Gets the size in bytes of the all directories and subdirectories contained in <see cref="Directory"/>.
    /// </summary>
    /// <returns>The size in bytes of the whole current Directory.</returns>
    public Int64 GetDirectorySize()
    {
      return GetDirectorySize(_Directory);
    }

    /// <summary>
    /// Gets the size in bytes of the all directories and subdirectories contained in specified directory.
    /// </summary>
    /// <returns>The size in bytes of the whole specified Directory.</returns>
    public Int64 GetDirectorySize(string Directory)
    {
      // Recursion adds each subfolder's file sizes to this folder's own, so the result covers the
      // full tree below the folder.
      Int64 size = GetTotalBytesInDir(DirectoryFunctions.GetFiles(Directory, _AllowLongPathNames));
      string[] directories = DirectoryFunctions.GetDirectories(Directory, _AllowLongPathNames);

      foreach (string dir in directories)
      {
        size += GetDirectorySize(dir);
      }
      return size;
    }

    /// <summary>
    /// Adds specified directory contents to an existing (open) zip file
    /// </summary>
    /// <param name="Directory"></param>
    /// <param name="index"></param>
    /// <param name="zipstream"></param>
    /// <param name="count"></param>
    /// <param name="position"></param>
    /// <param name="relpath"></param>
    /// <returns>The size in bytes of the currently put directory.</returns>
    public Int64 RecursivePack(string Directory, ref int index, ref ZipOutputStream zipstream,
      Int64 count, ref Int64 position, string relpath)
    {

      // Packs this folder's files first, then each subfolder depth-first. Index, zipstream and
      // position are shared through ref, so splits and progress carry across the whole tree.
      Int64 rv = Pack(Directory, ref zipstream, ref index, count, ref position, relpath);
      string[] dirs = DirectoryFunctions.GetDirectories(Directory, _AllowLongPathNames);
      foreach (string dir in dirs)
      {
        // Entry names gain backslash-separated folder prefixes. For example, file a.txt inside
        // sub/inner is stored as "sub\inner\a.txt".
        string newrelpath = relpath + Path.GetFileName(dir) + "\\";
        rv += RecursivePack(dir, ref index, ref zipstream, count, ref position, newrelpath);
      }
      return rv;
    }

    /// <summary>
    /// Packs only the top-level files of Directory, with bare file names as entries, with no
    /// subfolders.
    /// </summary>
    public void Pack()
    {
      Pack(_Directory);
    }

    /// <summary>
    /// Packs recursively all files within specified directory. Includes directories in relative path.
    /// </summary>
    /// <param name="Directory">Directory witin all files should be packed.</param>
    /// <param name="zipstream">ZipOutputStream to pack to. Should be already opened and ready
    /// for writing (SetLevel, PutNextEntry...).</param>
    /// <param name="index">number of zip packets written</param>
    /// <param name="count">total size of files to pack</param>
    /// <param name="position">pocet bajtu od zacatku od vsech souboru </param>
    /// <param name="relpath">relative path to current directory. It's included in
    /// entry name. Should be empty string ("") on first call.</param>
    /// <returns>Packed size (output stream position).</returns>
    private Int64 Pack(string Directory, ref ZipOutputStream zipstream,
      ref int index, Int64 count, ref Int64 position, string relpath)
    {
      Int64 rv = 0;
      string[] files = DirectoryFunctions.GetFiles(Directory, _AllowLongPathNames);
      bool cancel = false;
      // Reports once per folder with an empty file name. A cancel here returns 0 and skips only
      // this folder's files; RecursivePack still visits the subfolders.
      if (OnOperation != null)
        OnOperation(position, count, string.Empty, out cancel);
      if (cancel)
        return rv;
      zipstream.SetLevel(6); // 0 - 9
      string file = string.Empty;
      try
      {
        foreach (string filePath in files)
        {
          file = filePath;
          // The entry name is the relative folder prefix plus the file name, so the tree structure
          // is kept inside the archive.
          var entryName = PathFunctions.Combine(relpath, PathFunctions.GetFileName(file, _AllowLongPathNames), _AllowLongPathNames);
          ZipEntry ZipEntry = new ZipEntry(entryName);
          ZipEntry.Size = FileFunctions.FileSize(file, _AllowLongPathNames);
          // The CRC and size are computed in a full read pass before the data is written in a
          // second pass, so each file is read twice.
          ZipEntry.Crc = ComputeCRC(file, _AllowLongPathNames);
          ZipEntry.IsCrypted = true;
          ZipEntry.DateTime = DateTime.Now;
          ZipEntry.CompressionMethod = (Comprime ? CompressionMethod.Deflated : CompressionMethod.Stored);

          // The split is tested before the entry is added, so a part can exceed MaxSize by up to
          // one entry. For example, with MaxSize 1000 and part 0 already at 1500 bytes, this file
          // becomes the first entry of part 1.
          if ((MaxSizeEnabled) && (zipstream.Length > _MaxSize && zipstream.Length > 0)) // zipping into max size files. 
          {
            zipstream.CloseEntry();
            // Rv collects only the lengths of parts closed during this call. The final part is
            // measured by the caller.
            rv += zipstream.Length;
            zipstream.Close();
            index++;
            zipstream = new ZipOutputStream(FileFunctions.Create(ZipFile + index.ToString(), _AllowLongPathNames));
            zipstream.SetLevel(6);
            zipstream.PutNextEntry(ZipEntry);
            position += WriteFileToStream(zipstream, file, _AllowLongPathNames);
            // Position advances by the uncompressed bytes copied, which matches the file-size
            // total used as the count.
            if (OnOperation != null)
              OnOperation(position, count, ZipEntry.Name, out cancel);
          }
          else
          {
            zipstream.PutNextEntry(ZipEntry);
            position += WriteFileToStream(zipstream, file, _AllowLongPathNames);
            if (OnOperation != null)
              OnOperation(position, count, ZipEntry.Name, out cancel);
          }

          if (cancel)
          {
            break;
          }
        }
        return rv;
      }
      catch (Exception ex)
      {
        // The folder, file and relative path are attached before the exception is rethrown, so a
        // failure inside a deep tree can be located.
        ex.Data.Add("Directory", Directory);
        ex.Data.Add("file", file);
        ex.Data.Add("_AllowLongPathNames", _AllowLongPathNames);
        ex.Data.Add("relpath", relpath);
        throw ex;
      }
    }

    /// <summary>
    /// Creates new OutputStream prepared to received packed data.
    /// </summary>
    /// <param name="counter"></param>
    /// <returns>OutputStream</returns>
    /// <remarks>OutputStream with files created, but completed - by OnZipFileCreated event.</remarks>
    public ZipOutputStreamFile CreateZipOutputStream(int counter)
    {
      // Opens part number counter and returns it wrapped together with its file name for use with
      // the add methods.
      var filename = (ZipFile + counter.ToString());
      var outputstream = new ZipOutputStream(FileFunctions.Create(filename, _AllowLongPathNames));
      outputstream.SetLevel(6);
      try
      {
        return new ZipOutputStreamFile { ZipOutputStream = outputstream, FileName = filename };
      }
      finally
      {
        // The event is raised in finally, after the wrapper is built but before the caller
        // receives it.
        if (OnZipFileCreated != null) OnZipFileCreated(this, new FileEventArgs { FileName = filename });
      }

    }
    /// <summary>
    /// Ends a caller-driven part: it closes and disposes the stream, then raises OnZipFileClosed
    /// with the entry names and uncompressed total collected by AddFileToZipStream.
    /// </summary>
    public void CloseZipOutputStream(ZipOutputStreamFile zipOutputStreamFile)
    {
      Stream outputStream = zipOutputStreamFile.ZipOutputStream;
      if (outputStream != null)
        if (outputStream is ZipOutputStream)
        {
          ZipOutputStream zipOutputStream = (ZipOutputStream)outputStream;
          if (zipOutputStream.Length > 0) //Cannot close stream until an entry has been created.
            zipOutputStream.CloseEntry();
          zipOutputStream.Close();
          zipOutputStream.Dispose();
          if (OnZipFileClosed != null) OnZipFileClosed(this, new FileEventArgs { FileName = zipOutputStreamFile.FileName, Data = zipOutputStreamFile.Entries, Length = zipOutputStreamFile.EntriesLength });
        }
    }


    /// <summary>
    /// Packs specified files.
    /// </summary>
    /// <param name="PackFiles"></param>
    public void Pack(string[] PackFiles)
    {
      // Packs the listed relative paths. Each path is resolved against Directory or PicturesRoot,
      // but it is stored in the archive under the relative name it was given.
      int zipfilecounter = 0;
      var files = new string[PackFiles.Length];
      for (int i = 0; i < files.Length; i++)
      {
        var baseDir = this._Directory;
        if (!string.IsNullOrEmpty(PicturesRoot) && IsInshopCatalogFile(PackFiles[i]))
          baseDir = PicturesRoot;
        files[i] = Path.Combine(baseDir, PackFiles[i]);
      }

      // Directory files do not relate to current _Directory.
      Int64 count = GetTotalBytesInDir(files);
      // Progress is measured against the on-disk sizes of the resolved paths. Missing paths add
      // nothing.
      Int64 position = 0;
      bool cancel = false;
      if (OnOperation != null)
        OnOperation(0, count, string.Empty, out cancel);
      if (cancel)
        return;

      var crc = new Crc32();
      var filename = ZipFile + zipfilecounter.ToString();
      // Part 0 is created here without raising OnZipFileCreated. Only the parts opened later
      // inside addFileToZipStream raise it.
      ZipOutputStream zipstream = new ZipOutputStream(FileFunctions.Create(filename, _AllowLongPathNames));
      try
      {
        var zipStreamFile = new ZipOutputStreamFile { FileName = filename, ZipOutputStream = zipstream };
        zipstream.SetLevel(6);
        for (int i = 0; i < files.Length; i++)
        {
          string filePath = files[i];
          {
            // Missing files are skipped, with no entry and no progress report.
            if (FileFunctions.Exists(filePath, _AllowLongPathNames))
            {
              var entryZipFileName = PackFiles[i];

              zipStreamFile = addFileToZipStream(filePath, entryZipFileName, ref zipfilecounter, ref position, crc, zipStreamFile);
              // The local stream is refreshed because a split may have replaced the part, and the
              // finally block must finish the part that is current.
              zipstream = zipStreamFile.ZipOutputStream as ZipOutputStream;

              if (OnOperation != null)
                OnOperation(position, count, entryZipFileName, out cancel);
            }
          }
          if (cancel)
          {
            break;
          }
        }
      }
      finally
      {
        // The last part is finished here without raising OnZipFileClosed.
        zipstream.Finish();
        zipstream.Close();

        zipstream.Dispose();
      }
    }

    /// <summary>
    /// Public entry point for a caller-driven archive. The caller must keep the returned wrapper
    /// and the updated counter, because a split replaces both.
    /// </summary>
    public ZipOutputStreamFile AddFileToZipStream(string fullFileName, string fileName, ref int zipFileCounter,
      ref Int64 totalBytes, ZipOutputStreamFile zipStreamFile)
    {
      return addFileToZipStream(fullFileName, fileName, ref zipFileCounter, ref totalBytes, new Crc32(), zipStreamFile);
    }

    /// <summary>
    /// Same contract as AddFileToZipStream, but it adds in-memory bytes under the given entry name.
    /// </summary>
    public ZipOutputStreamFile AddDataToZipStream(byte[] data, string fileName, ref int zipFileCounter,
      ref Int64 totalBytes, ZipOutputStreamFile zipStreamFile)
    {
      return addDataToZipStream(data, fileName, ref zipFileCounter, ref totalBytes, new Crc32(), zipStreamFile);
    }


    /// <summary>
    /// Reads the whole file into memory, writes it as one entry and records the entry on the
    /// wrapper. TotalBytes grows by the uncompressed length.
    /// </summary>
    private ZipOutputStreamFile addFileToZipStream(string fullFileName, string fileName, ref int zipFileCounter,
      ref Int64 totalbytes, Crc32 crc, ZipOutputStreamFile zipStreamFile)
    {
      ZipEntry ZipEntry = new ZipEntry(fileName);
      ZipEntry.DateTime = DateTime.Now;
      byte[] buffer;
      ZipOutputStream zipstream = (zipStreamFile.ZipOutputStream as ZipOutputStream);
      using (FileStream fileStreamIn = FileFunctions.OpenRead(fullFileName, _AllowLongPathNames))
      {
        buffer = new byte[fileStreamIn.Length];
        fileStreamIn.Read(buffer, 0, buffer.Length);
        ZipEntry.Size = fileStreamIn.Length;
        ZipEntry.CompressionMethod = (Comprime ? CompressionMethod.Deflated : CompressionMethod.Stored);

        crc.Reset();
        crc.Update(buffer);
        fileStreamIn.Close();
      }
      ZipEntry.Crc = crc.Value;
      ZipEntry.IsCrypted = true;

      // The split test uses the current part's length before this entry is added. The old part is
      // closed with its entry list, and this entry opens the next numbered part.
      if ((MaxSizeEnabled) && (zipstream.Length > _MaxSize && zipstream.Length > 0)) // zipping into max size files. 
      {
        zipstream.CloseEntry();
        zipstream.Close();
        zipstream.Dispose();
        if (OnZipFileClosed != null) OnZipFileClosed(this, new FileEventArgs { FileName = zipStreamFile.FileName, Data = zipStreamFile.Entries });

        zipFileCounter++;
        var filename = ZipFile + zipFileCounter.ToString();
        // With ResetCounterForNewFile set, the running total restarts, so it then measures only
        // the new part.
        if (ResetCounterForNewFile) totalbytes = 0;
        zipstream = new ZipOutputStream(FileFunctions.Create(filename, _AllowLongPathNames));
        zipstream.SetLevel(6);
        zipstream.PutNextEntry(ZipEntry);
        zipstream.Write(buffer, 0, buffer.Length);
        totalbytes += buffer.Length;
        // The new wrapper starts with an empty entry list, so the entry recorded below is the
        // first one in the new part.
        zipStreamFile = new ZipOutputStreamFile { ZipOutputStream = zipstream, FileName = filename };
        if (OnZipFileCreated != null) OnZipFileCreated(this, new FileEventArgs { FileName = zipStreamFile.FileName });
      }
      else
      {
        zipstream.PutNextEntry(ZipEntry);
        zipstream.Write(buffer, 0, buffer.Length);
        totalbytes += buffer.Length;
      }
      // The entry is recorded on whichever wrapper is returned, so each part's list holds only the
      // entries it contains.
      zipStreamFile.EntriesLength += ZipEntry.Size;
      zipStreamFile.Entries.Add(fileName);
      return zipStreamFile;
    }

    /// <summary>
    /// Mirrors addFileToZipStream for a byte array. Unlike that method, it leaves Entries and
    /// EntriesLength unchanged, ignores ResetCounterForNewFile and raises only OnZipFileClosed when
    /// it splits.
    /// </summary>
    private ZipOutputStreamFile addDataToZipStream(byte[] data, string fileName, ref int zipFileCounter,
      ref Int64 totalbytes, Crc32 crc, ZipOutputStreamFile zipStreamFile)
    {
      ZipEntry ZipEntry = new ZipEntry(fileName);
      ZipEntry.DateTime = DateTime.Now;
      byte[] buffer;
      ZipOutputStream zipstream = (zipStreamFile.ZipOutputStream as ZipOutputStream);
      {
        buffer = data;
        ZipEntry.Size = data.Length;
        ZipEntry.CompressionMethod = (Comprime ? CompressionMethod.Deflated : CompressionMethod.Stored);

        crc.Reset();
        crc.Update(buffer);
      }
      ZipEntry.Crc = crc.Value;
      ZipEntry.IsCrypted = true;

      if ((MaxSizeEnabled) && (zipstream.Length > _MaxSize && zipstream.Length > 0)) // zipping into max size files. 
      {
        zipstream.CloseEntry();
        zipstream.Close();
        zipstream.Dispose();
        if (OnZipFileClosed != null) OnZipFileClosed(this, new FileEventArgs { FileName = zipStreamFile.FileName, Data = zipStreamFile.Entries });

        zipFileCounter++;
        var filename = ZipFile + zipFileCounter.ToString();
        zipstream = new ZipOutputStream(FileFunctions.Create(filename, _AllowLongPathNames));
        zipstream.SetLevel(6);
        zipstream.PutNextEntry(ZipEntry);
        zipstream.Write(buffer, 0, buffer.Length);
        totalbytes += buffer.Length;
        zipStreamFile = new ZipOutputStreamFile { ZipOutputStream = zipstream, FileName = filename };
      }
      else
      {
        zipstream.PutNextEntry(ZipEntry);
        zipstream.Write(buffer, 0, buffer.Length);
        totalbytes += buffer.Length;
      }
      return zipStreamFile;
    }

    private void Pack(string Directory)
    {
      int zipfilecounter = 0;

      // Only the files directly in the folder are packed. Entry names are bare file names, so two
      // folders cannot be merged without name clashes.
      string[] files = DirectoryFunctions.GetFiles(Directory, _AllowLongPathNames);
      Int64 count = GetTotalBytesInDir(files);
      Int64 position = 0;
      bool cancel = false;
      if (OnOperation != null)
        OnOperation(0, count, string.Empty, out cancel);
      if (cancel)
        return;

      ZipOutputStream zipstream = new ZipOutputStream(FileFunctions.Create(ZipFile + zipfilecounter.ToString(), _AllowLongPathNames));
      zipstream.SetLevel(6);

      foreach (string filePath in files)
      {
        try
        {
          ZipEntry ZipEntry = new ZipEntry(Path.GetFileName(filePath));

          ZipEntry.Size = FileFunctions.FileSize(filePath, _AllowLongPathNames);

          ZipEntry.Crc = ComputeCRC(filePath, _AllowLongPathNames);
          ZipEntry.IsCrypted = true;
          ZipEntry.DateTime = DateTime.Now;
          ZipEntry.CompressionMethod = (Comprime ? CompressionMethod.Deflated : CompressionMethod.Stored);

          // Same split rule as in the recursive Pack: the test runs before the entry is added, and
          // this file starts the new part.
          if ((MaxSizeEnabled) && (zipstream.Length > _MaxSize && zipstream.Length > 0)) // zipping into max size files. 
          {
            zipstream.CloseEntry();
            zipstream.Close();
            zipstream.Dispose();
            zipfilecounter++;
            zipstream = new ZipOutputStream(FileFunctions.Create(ZipFile + zipfilecounter.ToString(), _AllowLongPathNames));
            zipstream.SetLevel(6);
            zipstream.PutNextEntry(ZipEntry);
            position += WriteFileToStream(zipstream, filePath, _AllowLongPathNames);
            if (OnOperation != null)
              OnOperation(position, count, ZipEntry.Name, out cancel);
          }
          else
          {
            zipstream.PutNextEntry(ZipEntry);
            position += WriteFileToStream(zipstream, filePath, _AllowLongPathNames);
            if (OnOperation != null)
              OnOperation(position, count, ZipEntry.Name, out cancel);
          }
        }
        catch (Exception ex)
        {
          // The exception is annotated with the folder and file and then rethrown. When an error
          // occurs, the current part is not finished.
          ex.Data.Add("Directory", Directory);
          ex.Data.Add("file", filePath);
          ex.Data.Add("_AllowLongPathNames", _AllowLongPathNames);
          throw;
        }

        if (cancel)
        {
          break;
        }
      }

      zipstream.Finish();
      zipstream.Close();

      zipstream.Dispose();
    }

    /// <summary>
    /// Computes the CRC-32 of a file in 64 KB chunks. Totbytes is kept only for the diagnostic data
    /// if a read fails.
    /// </summary>
    private long ComputeCRC(string FileName, bool AllowLongPathNames)
    {
      long totbytes = 0;
      Crc32 crc = new Crc32();

      // Reset Crc otherwise its invalid and size is wrong...
      crc.Reset(); 
      using (FileStream fs = FileFunctions.OpenRead(FileName, AllowLongPathNames))
      {
        int readbytes = 0;
        byte[] buffer = new byte[16 * (4 * 1024)];
        try
        {
          readbytes = fs.Read(buffer, 0, 16 * 4 * 1024);
          totbytes += readbytes;
          while (readbytes > 0)
          {
            // Only the bytes actually read are hashed, so a short final chunk does not add the
            // stale tail of the buffer.
            crc.Update(new ArraySegment<byte>(buffer, 0, readbytes));
            readbytes = fs.Read(buffer, 0, 16 * 4 * 1024);
            totbytes += readbytes;
          }
        }
        catch(Exception ex)
        {
          ex.Data.Add("FileName", FileName);
          ex.Data.Add("AllowLongPathNames", AllowLongPathNames);
          ex.Data.Add("TotalBytesRead", totbytes);
          ex.Data.Add("BytesRead", readbytes);
          if (fs != null && fs.CanSeek)
            ex.Data.Add("fs.Length", fs.Length);
          throw;
        }
      }
      return crc.Value;
    }

    /// <summary>
    /// Copies a file into the output stream in 64 KB chunks and returns the number of bytes copied,
    /// which the pack loops add to the progress position.
    /// </summary>
    private long WriteFileToStream(Stream OutputStream, string FileName, bool AllowLongPathNames)
    {
      long totbytes = 0;

      using (FileStream fs = FileFunctions.OpenRead(FileName, AllowLongPathNames))
      {
        int readbytes = 0;
        byte[] buffer = new byte[16 * 4 * 1024];
        try
        {
          readbytes = fs.Read(buffer, 0, 16 * 4 * 1024);
          totbytes += readbytes;
          while (readbytes > 0)
          {
            OutputStream.Write(buffer, 0, readbytes);
            readbytes = fs.Read(buffer, 0, 16 * 4 * 1024);
            totbytes += readbytes;
          }
        }
        catch (Exception ex)
        {
          ex.Data.Add("FileName", FileName);
          ex.Data.Add("AllowLongPathNames", AllowLongPathNames);
          ex.Data.Add("TotalBytesRead", totbytes);
          ex.Data.Add("BytesRead", readbytes);
          if (fs != null && fs.CanSeek)
            ex.Data.Add("fs.Length", fs.Length);
          throw;
        }
      }
      return totbytes;
    }

    /// <summary>
    /// Pairs an open part with its file name and with the entries and uncompressed bytes written to
    /// it through addFileToZipStream.
    /// </summary>
    public class ZipOutputStreamFile
    {
      /// <summary>
      /// Typed as Stream; the pack methods cast it back to ZipOutputStream before writing.
      /// </summary>
      public Stream ZipOutputStream;
      public String FileName;
      public Int64 EntriesLength = 0;
      public List<String> Entries = new List<String>();
    }

  }
}
