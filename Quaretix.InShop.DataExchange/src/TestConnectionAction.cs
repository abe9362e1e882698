/*
 * Runs a connection test as a one-step action. The step is reported, the test runs and its outcome
 * is noted, and the finish sub-action runs before the state is returned.
 */
using System;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Tests the shop's connection: with ftp the FTP account (the remote folder is listed),
    /// otherwise the exchange web service (a test login). A failure ends the action with its error.
    /// </summary>
    public class TestConnectionAction : BaseExchangeAction
    {
        private readonly DataTransporter _Transfer;
        private readonly UserData _UserData;
        private readonly bool _Ftp;

        public TestConnectionAction(DataTransporter transfer, UserData userData, bool ftp)
            : base()
        {
            _Transfer = transfer;
            _UserData = userData;
            _Ftp = ftp;
        }

        protected override void Load()
        {
            _Count = 1;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            // Reporting the step may set _Cancel. A cancel here returns before any connection
            // attempt and without the finish sub-action.
            Next((_Ftp ? EnumAction.TESTFTP : EnumAction.TESTWWW).ToString(), 1, EnumFinishState.UNDEFINED, out _Cancel);
            if (Cancel)
                return EnumFinishState.CANCELLED;
            EnumFinishState state;
            try
            {
                if (_Ftp)
                {
                    // Lists the base folder of the transporter; the note carries the number of
                    // entries found.
                    string[] files = _Transfer.ListDirectory(string.Empty);
                    Notes.Add("FTP: " + _UserData.ConfigTable.FtpAddress + " (" + files.Length + ")");
                }
                else
                {
                    object clientIP;
                    _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.TESTWEBSERVICE, null, out clientIP);
                    // The client IP is added only when the service returned one.
                    Notes.Add("WWW: " + _UserData.ConfigTable.WWWAddress + (clientIP == null ? string.Empty : ", ClientIP=" + clientIP));
                }
                state = EnumFinishState.SUCCESS;
            }
            catch (Exception ex)
            {
                // Any exception ends the test as ABORT, with the exception kept in Error;
                // RunFinishSubAction runs for both outcomes.
                Error = ex;
                state = EnumFinishState.ABORT;
            }
            RunFinishSubAction(state);
            return state;
        }
    }
}
