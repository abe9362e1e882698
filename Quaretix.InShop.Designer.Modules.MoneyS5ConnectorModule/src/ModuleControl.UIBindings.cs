/*
 * Binds the connector's designer controls to the settings object and localises their captions.
 * ConnectUIToSettings first calls Init, which refills the deletion-section combo, and then Load.
 * It then builds a UIMappingHelper and adds one bind per control, linking that control to a named
 * settings property. Every visible text passes through a single translation delegate, f, which is
 * chosen once from Resources.Language. After the binds, the method sets the fixed captions of
 * buttons, check boxes and labels through the same delegate.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using DBEngine;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.Interfaces;
using msCommon = Quaretix.InShop.DataExchange.DataConnectors.Common;



namespace Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule
{
    public partial class ModuleControl : UserControl
    {
        private void ConnectUIToSettings()
        {
            // Init runs before Load and before any bind is created, so comboDelSection is already
            // filled by the time the settings are loaded.
            Init();
            Load();

            var m = new UIMappingHelper();

            UIMappingHelper.GetString f;      // funkce na vraceni textu statickeho
            // The comparison is exact and case-sensitive, so only "CZ" gets the identity delegate.
            // Any other value, including "cz", uses the table lookup. For example, in a non-CZ run
            // "JE POTŘEBA VYPLNIT!" comes back as its entry in quaretix_translate, or as "***JE
            // POTŘEBA VYPLNIT!" when the table has no entry for it.
            if (Resources.Language == "CZ")
                f = (string text) => text;
            else
                f = (string text) =>
                {
                    string result;
                    if (Resources.quaretix_translate.TryGetValue(text, out result))
                        return result;
                    else
                        return "***" + text;
                };

            // volba modulu
            MoneyS5Connector.ModuleConfig.DataConnectorModule.ModuleRegistrationUpdateAll();
            // ModuleRegistrationUpdateAll is called first so that it has already run when this
            // bind reads DataConnectorModules.
            m.DataBinds.Add(new UIMappingHelper.ComboFromModuleBind(comboModule.ComboBox, settings, "Module", 100,
                MoneyS5Connector.ModuleConfig.DataConnectorModules, "KEY", f, true));
            m.DataBinds.Add(new UIMappingHelper.CheckBoxBind(cbAllowMultithreadExchange, settings, "AllowMultithreadExchange"));

            // MoneyS5 nastavení
            m.DataBinds.Add(new UIMappingHelper.TextBind(txtMoneyConnectionString, settings, "MoneyConnectionString", f("JE POTŘEBA VYPLNIT!"), Color.Beige));
            // The connection string, the data folder and the save file share the same translated
            // placeholder text and Beige colour.
            m.DataBinds.Add(new UIMappingHelper.TextBind(txtMoneyDataFolder, settings, "MoneyDataFolder", f("JE POTŘEBA VYPLNIT!"), Color.Beige));
            
            // generování - volba Počet k importu v jednom kroku
            m.DataBinds.Add(new UIMappingHelper.ComboFromObjectsBind(comboBatchSize, settings, "BatchSize", -2147483647/2,
                new List<object[]>()
                {
                    new object[] { f("{usettings.designer.ic_5s_connector.config.combo_batchsize_all}"), -2147483647/2 },
                    new object[] { "10", 10 },
                    new object[] { "100", 100 },
                    new object[] { "1000", 1000 },
                    new object[] { "2000", 2000 },
                    new object[] { "5000", 5000 },
                }, 1, "KEY"));
            // The stored value is the plain English word, and the default is "Ascending". The
            // delegate f is passed in, presumably for the item captions.
            m.DataBinds.Add(new UIMappingHelper.ComboFromStaticListBind(comboBatchSizeOrder, settings, "BatchSizeOrder", "Ascending",
                new List<string> { "Ascending", "Descending" }, f)); // k exportu

            // jen k exportu
            m.DataBinds.Add(new UIMappingHelper.TextBind(txtSaveFile, settings, "SaveFile", f("JE POTŘEBA VYPLNIT!"), Color.Beige));


            // Each caption below is a resource key passed through f. In a CZ run the key itself is
            // shown unchanged; otherwise the translated text is shown, or the key with a "***"
            // prefix when no translation exists.
            buttonCheckMoneyConnection.Text = f("{usettings.designer.ic_5s_connector.config.button_check_money_connection}");
            buttonFindMoneyConnection.Text = f("{usettings.designer.ic_5s_connector.config.button_find_money_connection}");
            buttonFindMoneyDataFolder.Text = f("{usettings.designer.ic_5s_connector.config.button_find_money_datafolder}");
            cbAllowMultithreadExchange.Text = f("{usettings.designer.ic_5s_connector.config.cb_allow_multithreadexchange}");
            cbMoneyDeleted.Text = f("{usettings.designer.ic_5s_connector.config.cb_money_deleted}");
            cbUseTransaction.Text = f("{usettings.designer.ic_5s_connector.config.cb_use_transaction}");
            labelAbortOnError.Text = f("{usettings.designer.ic_5s_connector.config.label_abort_on_error}");
            labelAbortOnErrorInfo.Text = f("{usettings.designer.ic_5s_connector.config.label_abort_on_error_info}");
            labelBatchSize.Text = f("{usettings.designer.ic_5s_connector.config.label_batch_size}");
            labelBatchSizeOrder.Text = f("{usettings.designer.ic_5s_connector.config.label_batch_size_order}");
            labelCheck.Text = f("{usettings.designer.ic_5s_connector.config.label_check}");
            labelCurrentMethod.Text = f("{usettings.designer.ic_5s_connector.config.label_current_method}");
            labelExchangeMethod.Text = f("{usettings.designer.ic_5s_connector.config.label_exchange_method}");
            labelMoneyConnectionString.Text = f("{usettings.designer.ic_5s_connector.config.label_money_connectionstring}");
            labelMoneyDataFolder.Text = f("{usettings.designer.ic_5s_connector.config.label_money_datafolder}");
            labelMoneyDataFolderInfo.Text = f("{usettings.designer.ic_5s_connector.config.label_money_datafolder_info}");
            // InstanceInfo.SettingsV is appended after translation, so the version value itself is
            // never looked up.
            labelModuleVersion.Text = f("{usettings.designer.ic_5s_connector.config.label_module_version2}") + InstanceInfo.SettingsV;
            labelSaveFile.Text = f("{usettings.designer.ic_5s_connector.config.label_save_file}");
            labelSaveFileInfo.Text = f("{usettings.designer.ic_5s_connector.config.label_save_file_info}");
            labelTest.Text = f("{usettings.designer.ic_5s_connector.config.label_test}");
        }

        /// <summary>
        /// Clears the items before adding the four table entries, so calling Init again leaves four
        /// items rather than duplicates.
        /// </summary>
        private void Init()
        {
            comboDelSection.Items.Clear();
            comboDelSection.Items.Add(MoneyS5Connector.ModuleConfig.objS5Tables.Categorys);
            comboDelSection.Items.Add(MoneyS5Connector.ModuleConfig.objS5Tables.Partners);
            comboDelSection.Items.Add(MoneyS5Connector.ModuleConfig.objS5Tables.Products_VALID);
            comboDelSection.Items.Add(MoneyS5Connector.ModuleConfig.objS5Tables.Products_INVALID);
        }
    }
}
