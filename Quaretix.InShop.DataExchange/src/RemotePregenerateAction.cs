using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// After data were imported on the server, has the server regenerate what it derives from
    /// them, one sub-step each: the lists of products in levels, the ordering by price, the
    /// friendly URLs, then it clears the server's cache and precompiles the templates.
    /// </summary>
    public class RemotePregenerateAction : BaseExchangeAction
    {
        private static readonly EnumAction[] Steps =
        {
            EnumAction.GENERATEINLEVELS, EnumAction.ORDERINGBYPRICE, EnumAction.GENERATEFRIENDLYURL,
            EnumAction.CLEARCACHE, EnumAction.PRECOMPILETEMPLATE
        };

        private static readonly DataTransporter.EnumWWWAction[] Requests =
        {
            DataTransporter.EnumWWWAction.GENERATEINLEVELS, DataTransporter.EnumWWWAction.ORDERINGBYPRICE,
            DataTransporter.EnumWWWAction.GENERATEFRIENDLYURL, DataTransporter.EnumWWWAction.CLARCACHE,
            DataTransporter.EnumWWWAction.PRECOMPILETEMPLATE
        };

        private readonly DataTransporter _Transfer;
        private readonly UserData _UserData;
        private readonly BusinessCore _Core;

        public RemotePregenerateAction(DataTransporter transfer, UserData userData, BusinessCore core)
            : base()
        {
            _Transfer = transfer;
            _UserData = userData;
            _Core = core;
        }

        protected override void Load()
        {
            _Count = Steps.Length;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            for (int i = 0; i < Steps.Length; i++)
            {
                Next(Steps[i].ToString(), 1, i == 0 ? EnumFinishState.UNDEFINED : EnumFinishState.SUCCESS, out _Cancel);
                if (Cancel)
                    return EnumFinishState.CANCELLED;
                _Transfer.SendWWWRequest(Requests[i], null);
                RunFinishSubAction(EnumFinishState.SUCCESS);
            }
            return EnumFinishState.SUCCESS;
        }
    }
}
