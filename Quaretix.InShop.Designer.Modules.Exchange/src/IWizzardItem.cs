using System;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// A page of the exchange wizard (WizzForm): it reads the wizard's data when shown (LoadConfig),
    /// checks and writes its choices back before the wizard moves on (ValidateForm, FillData), says
    /// whether the wizard may go on (CanContinue, re-read on StateChanged) and whether it may be left
    /// while it works (CancelAction). Pages is the wizard's page list, which a page may extend.
    /// </summary>
    public interface IWizzardItem
    {
        WizardPagesList Pages { get; set; }

        event EventHandler StateChanged;

        bool ValidateForm();

        void LoadConfig(IExchangeData ExchangeData);

        void FillData();

        bool CancelAction();

        bool CanContinue { get; }
    }
}
