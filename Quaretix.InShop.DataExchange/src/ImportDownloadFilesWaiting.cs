/*
 * Waits for the background file downloader to finish and turns its error counts into the action
 * result. The constructor subscribes to the downloader's count-changed event. Load opens a step
 * sized by the files to download and shows the current count. The event handler keeps progress
 * moving while ProcessAction blocks.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.DataExchange
{
  public class ImportDownloadFilesWaiting : BaseExchangeAction
  {
    UserData _Data;
    ExchangeConfig _ExchCfg;
    BusinessCore _Core;
    FileDownloader _fileDownloader = null;

    public ImportDownloadFilesWaiting(UserData data, ExchangeConfig exchCfg, BusinessCore Core)
    {
      _Core = Core;
      _Data = data;
      _ExchCfg = exchCfg;
      _fileDownloader = data.DataConnector.FileDownloader;
      _fileDownloader.DownloadedFilesCountChanged += new EventHandler<DownloadFilesEventArgs>(FileDownloader_DownloadedFilesCountChanged);
    }

    protected override void Load()
    {
      Next("Waiting", _fileDownloader.CountFileForDownload, EnumFinishState.NONE, out _Cancel);
      Progress(_fileDownloader.CountFileDownloaded, "", out _Cancel);
      base.Load();
    }

    protected override EnumFinishState ProcessAction()
    {
      // Waits only when a download was started; otherwise the counts are checked as they are.
      if (_fileDownloader.IsDownloadCalled) _fileDownloader.WaitingForAllDownloaded();

      // Zero errors gives OK, even if nothing was downloaded.
      if (_fileDownloader.CountFileDownloadedWithError == 0)
      {
        return EnumFinishState.OK;
      }

      // zapsat do protokolu chybné stažení
      foreach (string errorFile in _fileDownloader.GetErrors())
      {
        Protocol.WriteError("Download file", errorFile);
      }

      // Here some files failed. With some successes the result is WARNING, and when every file
      // failed it is ERROR.
      if (_fileDownloader.CountFileDownloadedWithSuccess > 0)
      {
        return EnumFinishState.WARNING;
      }
      else
      {
        return EnumFinishState.ERROR;
      }
    }

    private void FileDownloader_DownloadedFilesCountChanged(object sender, DownloadFilesEventArgs e)
    {
      // Passes the downloaded-file count to Progress on every count change.
      Progress(e.CountFileDownloaded, "", out _Cancel);
    }
  }
}
