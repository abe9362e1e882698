/*
 * Builds the labels, grid rows and edit flows for two parts of a settings control: temporary
 * product reservation rules and order states. Reservation rules live in the business core's
 * TempProductReservationsSettings collection, and each dgProductReservations row carries its
 * setting in Tag. Grid order is kept equal to collection order, so add, edit and remove change
 * both at the same index. Order states are the built-in EnumOrderState values plus user states
 * from _orderStates, each wrapped in an OrderStateInfo stored in a dgOrderStates row Tag.
 * showOrderStates must run first because it lazily creates layoutModule and _orderStates, which
 * the state helpers read without null checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.TempProductReservations;
using Quaretix.InShop.LayoutModule;

using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.Components;

using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    // LayoutModule is the layout module's namespace (the Designer's Modules.LayoutModule namespace of 016 stands nearer)
    using LayoutModule = Quaretix.InShop.LayoutModule;

    public partial class GlobalSetSectionSettings :
        UserControl,
        ISettingsInterface, IReportsChanges
    {
        #region Getters

        /// <summary>
        /// Resolves each manufacturer identifier through the business core and skips any that come
        /// back null, so the label can list fewer names than the condition holds. With none
        /// resolved, the label is just the prefix followed by a space.
        /// </summary>
        private string getForProductsWithManufacturersLabel(ManufacturerProductCondition condition)
        {
            List<Manufacturer> manufs = new List<Manufacturer>();
            foreach (string manufacturerIdentifier in condition.Manufacturers)
            {
                Manufacturer m = InstanceInfo.Infrastructure.BusinessCore.GetManufacturer(manufacturerIdentifier);
                if (m != null) manufs.Add(m);
            }
            // Names keep the order of the condition's identifiers and are joined with ", ".
            List<string> names = manufs.ConvertAll(delegate(Manufacturer item) { return item.Name; });
            string cLabel = getText("ForProductsWithManufacturers", "jen výrobce:") + " " +                
                string.Join(", ", names);
            return cLabel;
        }

        /// <summary>
        /// With a limit, the limit is formatted into the localized "lower than" text, so a limit of
        /// 5 fills {0} with 5; without a limit, the plain in-store text is used.
        /// </summary>
        private string getForProductsWithAmountLabel(AmountInStoreProductCondition condition)
        {
            if (condition.AmountLimit.HasValue)
                return string.Format(getText("ForProductsWithAmountLower", "skladem < {0}"), condition.AmountLimit.Value);
            else
                return getText("ForProductsInStore", "skladem");
        }
        /// <summary>
        /// Each check can replace the label chosen so far: base text, then the time-limited text if
        /// OnlyLimitedByTime, then the dated text if MaxValidity is also set. MaxValidity is
        /// ignored when OnlyLimitedByTime is false.
        /// </summary>
        private string getForProductsWithDiscountLabel(ActionDiscountProductCondition condition)
        {
            string label = getText("ForProductsWithActionDiscount", "s akční slevou");
            if (condition.OnlyLimitedByTime)
            {
                label = getText("ForProductsWithLimitedActionDiscount", "s časově omezenou akční slevou");
                if (condition.MaxValidity.HasValue)
                {
                    string valdityString = getValidityString(condition.MaxValidity.Value);                    
                    label = string.Format(getText("ForProductsWithActionDiscountIn", "s akční slevou do {0}"), valdityString);
                }
            }

            // The minimum discount is appended to whichever label was chosen, with no decimals, so
            // 12.6 becomes " od 13 %".
            if (condition.MinDiscount.HasValue)
                label += string.Format(" od {0:f0} %", condition.MinDiscount.Value);
            return label;
        }

        /// <summary>
        /// Picks days when the span is at least a day with a zero hours part, then hours when at
        /// least an hour with a zero minutes part, otherwise minutes. Smaller parts are dropped by
        /// rounding, so 2 days 30 minutes gives 2 days, while 90 minutes has a minutes part of 30
        /// and gives 90 minutes. A count of exactly 1 uses the singular form.
        /// </summary>
        private string getValidityString(TimeSpan validity) {
            if (validity.TotalDays >= 1 && validity.Hours == 0)
            {
                int days = (int)Math.Round(validity.TotalDays);
                if (days == 1)
                    return string.Format("{0} dne", days);
                else
                    return string.Format("{0} dnů", days);
            }
            else if (validity.TotalHours >= 1 && validity.Minutes == 0)
            {
                int hours = (int)Math.Round(validity.TotalHours);
                if (hours == 1)
                    return string.Format("{0} hodiny", hours);
                else
                    return string.Format("{0} hodin", hours);
            }
            else
            {
                int minutes = (int)Math.Round(validity.TotalMinutes);
                if (minutes == 1)
                    return string.Format("{0} minuty", minutes);
                else
                    return string.Format("{0} minut", minutes);
            }
        }

        #endregion

        #region TempProductReservationsSetting

        /// <summary>
        /// Column 4 is the settings column; RowIndex -1 is the header row. Rows whose Tag is not a
        /// reservation setting do nothing.
        /// </summary>
        private void dgProductReservations_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 4 && e.RowIndex >= 0) //settings
            {
                if (dgProductReservations.Rows[e.RowIndex].Tag is TempProductReservationsSetting)
                {
                    TempProductReservationsSetting setting = dgProductReservations.Rows[e.RowIndex].Tag as TempProductReservationsSetting;
                    editReservationsSetting(e.RowIndex, setting);
                }
            }
        }
        /// <summary>
        /// After OK, the dialog's values are copied into the existing setting object, so the row
        /// Tag and the collection entry keep pointing at the same instance. Then the row cells are
        /// refreshed, and the row is moved if the changed setting now belongs at another sorted
        /// position.
        /// </summary>
        private void editReservationsSetting(int rowIndex, TempProductReservationsSetting setting)
        {
            FormTempReservationSetting frmSet = new FormTempReservationSetting();
            frmSet.Setting = setting;
            if (frmSet.ShowDialog() == DialogResult.OK)
            {

                TempProductReservationsSettings settings = InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings;
                bool detailsValid = true;
                if (detailsValid)
                {
                    frmSet.Setting.CopyTo(setting);
                    object[] newRowValues = getDataGridViewRowForReservationSetting(setting);
                    updateReservationsGridRow(rowIndex, newRowValues);
                    // The position comes from the collection, not from rowIndex. This relies on
                    // grid row i and settings[i] always being the same setting.
                    int currentRowIndex = settings.IndexOf(setting);
                    // The target index is computed while the setting is still in the collection,
                    // so a target after the current position counts the setting itself.
                    int newIdx = settings.FindIndexForNewSetting(setting);
                    if (newIdx != currentRowIndex)
                    {                        
                        // The existing row object is kept and reinserted, so its Tag and cell
                        // values move with it instead of being rebuilt.
                        DataGridViewRow row = dgProductReservations.Rows[currentRowIndex];
                        dgProductReservations.Rows.RemoveAt(currentRowIndex);
                        if (newIdx < currentRowIndex)
                        {
                            // Moving earlier: the removal only shifts items after currentRowIndex,
                            // so newIdx still points at the right place in both lists.
                            dgProductReservations.Rows.Insert(newIdx, row);
                            settings.RemoveAt(currentRowIndex);
                            settings.Insert(newIdx, setting);
                        }
                        else
                        {
                            settings.Remove(setting);
                            // Moving later: removing the item at 1 shifts later items down by one,
                            // so a target of 4 becomes 3 in both the collection and the grid.
                            newIdx--;//remove offset
                            settings.Insert(newIdx, setting);
                            dgProductReservations.Rows.Insert(newIdx, row);
                        }
                        // The current cell follows the moved row so the edited setting stays
                        // selected.
                        dgProductReservations.CurrentCell = dgProductReservations.Rows[newIdx].Cells[0];
                    }
                    RaiseDataChanged();
                }
            }
        }
        /// <summary>
        /// Writes rowValues[i] into cell i for every element except the last, so the column
        /// matching the last element keeps its existing value.
        /// </summary>
        private void updateReservationsGridRow(int rowIndex, object[] rowValues)
        {
            DataGridViewRow row = dgProductReservations.Rows[rowIndex];
            for (int i = 0; i < rowValues.Length - 1; i++)
            {
                row.Cells[i].Value = rowValues[i];                
            }
        }
        /// <summary>
        /// A new rule is rejected with an error dialog when FindForCustomersAndProducts finds an
        /// existing rule for the same customers and products. Otherwise it is placed at its sorted
        /// index in both the grid and the collection.
        /// </summary>
        private void tsBtnAddReservationsSetting_Click(object sender, EventArgs e)
        {
            FormTempReservationSetting frmSet = new FormTempReservationSetting();
            frmSet.Setting = new TempProductReservationsSetting();
            if (frmSet.ShowDialog() == DialogResult.OK)
            {
                TempProductReservationsSettings settings = InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings;
                TempProductReservationsSetting sameSetting = settings.FindForCustomersAndProducts(frmSet.Setting);
                if(sameSetting != null)
                {
                    string title = getText("captionReservationsSettingAlreadyExists");
                    string message = getText("msgReservationsSettingAlreadyExists");
                    StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    object[] rowValues = getDataGridViewRowForReservationSetting(frmSet.Setting);
                    int index = settings.FindIndexForNewSetting(frmSet.Setting);
                    // An index at or past the end appends to both lists; otherwise both insert at
                    // the same index, keeping them aligned.
                    if (index >= settings.Count)
                    {
                        dgProductReservations.Rows.Add(rowValues);
                        settings.Add(frmSet.Setting); 
                    }
                    else
                    {
                        dgProductReservations.Rows.Insert(index, rowValues);
                        settings.Insert(index, frmSet.Setting);
                    }
                    DataGridViewRow newRow = dgProductReservations.Rows[index];
                    // The other handlers find the setting through the row Tag, so the new row must
                    // get it here.
                    newRow.Tag = frmSet.Setting;
                    dgProductReservations.CurrentCell = dgProductReservations.Rows[index].Cells[0];

                    RaiseDataChanged();
                }
            }
        }
        /// <summary>
        /// Acts on the row of the first selected cell. Rows without a setting Tag, or a No answer,
        /// leave everything unchanged.
        /// </summary>
        private void tsBtnRemoveReservationsSetting_Click(object sender, EventArgs e)
        {
            if (dgProductReservations.SelectedCells.Count > 0)
            {
                int rowIndex = dgProductReservations.SelectedCells[0].RowIndex;                            
                
                TempProductReservationsSetting setting = dgProductReservations.Rows[rowIndex].Tag as TempProductReservationsSetting;
                if (setting != null)
                {
                    string title = getText("captionRemoveReservationsSetting");
                    string message = getText("queryRemoveReservationsSetting");
                    string forCustomer = getForCustomerLabel(setting.ForCustomersOnly, setting.ForAccountGroupsOnly);
                    string forProducts = getForProductsLabel(setting.ForProducts);
                    // The query text takes the customer label as {0} and the product label as {1}.
                    message = string.Format(message, forCustomer, forProducts);                                            
                    DialogResult result = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo);
                    if (result == DialogResult.Yes)
                    {
                        // The grid row and the collection entry are removed together so later
                        // indexes stay aligned.
                        dgProductReservations.Rows.RemoveAt(rowIndex);
                        InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings.Remove(setting);
                        
                        RaiseDataChanged();
                    }
                }
            }
        }
        /// <summary>
        /// The remove button is enabled for a selected non-built-in rule. Otherwise it is still
        /// enabled when the collection holds more than one rule and at least one of them is
        /// built-in, for example a selected built-in rule among three.
        /// </summary>
        private void dgProductReservations_CurrentCellChanged(object sender, EventArgs e)
        {
            bool enabled = false;
            if (dgProductReservations.CurrentRow != null)
            {
                TempProductReservationsSetting setting = dgProductReservations.CurrentRow.Tag as TempProductReservationsSetting;
                if (setting != null)
                {
                    enabled = !setting.BuiltIn;
                }
            }
            if (!enabled && InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings.Count > 1)
            {
                //find default
                var defSetting = InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings.Count(item => item.BuiltIn);
                if (defSetting > 0)
                    enabled = true;
            }
            tsBtnRemoveReservations.Enabled = enabled;
        }

        /// <summary>
        /// Sorts more specific rules first: customer specificity decides, and product specificity
        /// breaks ties. Rules that are equally specific on both return 0.
        /// </summary>
        private static int compareReservationsSetting(TempProductReservationsSetting s1, TempProductReservationsSetting s2)
        {
            if (s1.IsMoreSpecificForCustomersThan(s2)) return -1;
            if (s2.IsMoreSpecificForCustomersThan(s1)) return 1;

            if (s1.IsMoreSpecificForProductsThan(s2)) return -1;
            if (s2.IsMoreSpecificForProductsThan(s1)) return 1;
             
            return 0;
        }

        /// <summary>
        /// Column 0 is the enabled checkbox. The value is written back and a change raised only
        /// when it differs from the setting, so re-validating an unchanged cell raises nothing. A
        /// null cell value converts to false.
        /// </summary>
        private void dgProductReservations_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            //Enabled
            if (e.RowIndex >= 0 && e.ColumnIndex == 0)
            {
                TempProductReservationsSetting setting = dgProductReservations.Rows[e.RowIndex].Tag as TempProductReservationsSetting;
                DataGridViewCell enabledCell = dgProductReservations.Rows[e.RowIndex].Cells[0];
                bool enabled = Convert.ToBoolean(enabledCell.Value);
                if (setting.Enabled != enabled)
                {
                    setting.Enabled = enabled;
                    RaiseDataChanged();
                }
            }
        }

        #endregion

        #region OrderStates
        /// <summary>
        /// Defaults the selection to the ISSUED state.
        /// </summary>
        private void showOrderStates()
        {
            showOrderStates((short)EnumOrderState.ISSUED);
        }

        /// <summary>
        /// Both lazy creations happen once per control instance; later calls reuse layoutModule and
        /// the loaded mappings. The grid is cleared and rebuilt, and the row whose state equals
        /// selectState becomes current.
        /// </summary>
        private void showOrderStates(short selectState)
        {
            if (layoutModule == null)
                layoutModule = new LayoutModule.LayoutModule( InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore );
            if (_orderStates == null)
            {
                _orderStates = new OrderStateMappings(InstanceInfo.Infrastructure.BusinessCore);
                _orderStates.Load(true);
            }

            // States are built before the grid is cleared, so a failure while reading them leaves
            // the old rows in place.
            List<OrderStateInfo> states = fillOrderStateList();

            dgOrderStates.Rows.Clear();
            for (int i = 0; i < states.Count; i++)
            {
                int rowIndex = dgOrderStates.Rows.Add();
                DataGridViewRow row = dgOrderStates.Rows[rowIndex];
                showOrderState(states[i], row);
                if (states[i].state == selectState)
                {
                    dgOrderStates.CurrentCell = row.Cells[0];
                }
            }
        }

        /// <summary>
        /// Fill order state list including built-in states and user states.
        /// </summary>
        /// <returns>List of states</returns>
        private List<OrderStateInfo> fillOrderStateList()
        {
            List<OrderStateInfo> states = new List<OrderStateInfo>();

            // Every enum value is added as a built-in state, followed by each user mapping, before
            // the sort.
            EnumOrderState[] builtInStates = (EnumOrderState[])Enum.GetValues(typeof(EnumOrderState));
            for (int i = 0; i < builtInStates.Length; i++)
            {
                short state = (short)builtInStates[i];
                OrderStateInfo stateInfo = createOrderStateInfo(state);
                states.Add(stateInfo);
            }

            // Implementation of User States.
            for (int i = 0; i < _orderStates.Count; i++)
            {
                OrderStateMapping mapping = _orderStates[i];
                short state = mapping.State;
                OrderStateInfo stateInfo = createOrderStateInfo(state);

                states.Add(stateInfo);
            }

            // Final row order comes from OrderStateComparer rather than from enum or mapping
            // order.
            states.Sort(new OrderStateComparer());

            return states;
        }

        /// <summary>
        /// Create OrderStateInfo from order state
        /// </summary>
        /// <param name="state">Order state</param>
        /// <returns>Info</returns>
        private OrderStateInfo createOrderStateInfo(short state)
        {
            // Enum.GetValues returns values sorted by value, so the last one is the highest
            // built-in state. States from 1 up to it count as built-in; 0, negative values and
            // anything higher are user states.
            OrderStateInfo orderStateInfo = new OrderStateInfo();
            orderStateInfo.state = state;

            short lastOrderState = (short)Enum.GetValues(typeof(EnumOrderState)).Cast<EnumOrderState>().Last();
            if (state > 0 && state <= lastOrderState)
            {
                orderStateInfo.IsBuiltIn = true;
                orderStateInfo.builtInState = (EnumOrderState)state;
            }
            else
            {
                orderStateInfo.IsBuiltIn = false;
                // A user state takes its inner built-in state for default colors. An inner value
                // of -1 matches no color case, so such a state gets no default color.
                short innerState = _orderStates.GetInnerState(state);
                orderStateInfo.builtInState = (EnumOrderState)innerState;
            }

            orderStateInfo.CustomName = _orderStates.GetStateName(state);
            orderStateInfo.DefaultName = getDefaultStateName(state);
            orderStateInfo.SendMailInfo = getSendMailInfo(state);            
            string textIdentifier = OrderStateInfo.getOrderStateTextIdentifier(state);
            // Either text can be null when the layout module has none; editOrderState creates
            // empty ones before editing.
            orderStateInfo.TextInShop = layoutModule.GetUserText(textIdentifier);
            textIdentifier = OrderStateInfo.getOrderStateMailTextIdentifier(state);
            orderStateInfo.TextInMail = layoutModule.GetUserText(textIdentifier);

            // A saved color is read per state under the key "ColorName_" plus the state number;
            // the color click handler writes the same key. Without a saved value, the default
            // comes from the theme through builtInState, so a user state shows its inner state's
            // color.
            orderStateInfo.ColorName = InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(null,
                "OrderStateColors", "ColorName_" + orderStateInfo.state.ToString()) as string;
            if (string.IsNullOrEmpty(orderStateInfo.ColorName))
            {
                ColorElement? colorElement = getDefaultColorElement(orderStateInfo.builtInState);
                if (colorElement.HasValue)
                {
                    Color c = ThemeColorManager.GetColorElementData(colorElement.Value).FirstColor;
                    // ColorName is filled from the theme color too, so the color dialog can
                    // preselect it.
                    orderStateInfo.ColorName = System.Drawing.ColorTranslator.ToHtml(c);
                    orderStateInfo.Color = c;
                }
            }
            else
            {
                orderStateInfo.Color = System.Drawing.ColorTranslator.FromHtml(orderStateInfo.ColorName);
            }

            return orderStateInfo;
        }
        /// <summary>
        /// Get default color element for order state if it is in list.
        /// </summary>
        /// <param name="enumOrderState">order state</param>
        /// <returns>color element or null for not inside states</returns>
        private ColorElement? getDefaultColorElement(EnumOrderState enumOrderState)
        {
            // Several states share one theme element; for example, FINISHED and
            // SUCCESSFULLY_DELIVERED both use the executed-order color. States not listed return
            // null.
            switch (enumOrderState)
            {
                case EnumOrderState.ACCEPTED:
                    return ColorElement.OrderStateAccepted;
                case EnumOrderState.CANCELLED:
                    return ColorElement.OrderStateCancelOrder;
                case EnumOrderState.FINISHED:
                    return ColorElement.OrderStateExecutedOrder;
                case EnumOrderState.ISSUED:
                    return ColorElement.OrderStateNew;
                case EnumOrderState.PARTIALLY_EXECUTED:
                    return ColorElement.OrderStateRejected;
                case EnumOrderState.PROCESSING:
                    return ColorElement.OrderStateOutstanding;
                case EnumOrderState.SHIPPED:
                    return ColorElement.OrderStateShippedOrder;
                case EnumOrderState.UNEXECUTABLE:
                    return ColorElement.OrderStateUnExecutableOrder;
                case EnumOrderState.REACTION:
                    return ColorElement.OrderStateReactionOrder;
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                    return ColorElement.OrderStateExecutedOrder;
                case EnumOrderState.UNDELIVERED:
                    return ColorElement.OrderStateReactionOrder;
                case EnumOrderState.RETURNED_TRIALPERIOD:
                    return ColorElement.OrderStateReactionOrder;
                case EnumOrderState.RETURNED_COMPLAINT:
                    return ColorElement.OrderStateReactionOrder;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Show order state in data grid view row.
        /// </summary>
        private void showOrderState(short state, DataGridViewRow row)
        {
            // Rebuilds a fresh info for the state before filling the row.
            OrderStateInfo orderStateInfo = createOrderStateInfo(state);

            showOrderState(orderStateInfo, row);
        }

        private void showOrderState(OrderStateInfo info, DataGridViewRow row)
        {
            // The Tag holds the info for the click handlers. A non-empty custom name takes
            // precedence over the default name in column 0, and column 1 shows the mail flag.
            row.Tag = info;
            if (!string.IsNullOrEmpty(info.CustomName))
                row.Cells[0].Value = info.CustomName;
            else
                row.Cells[0].Value = info.DefaultName;

            row.Cells[1].Value = info.SendMailInfo;
        }

        private void acceptOrderStates()
        {
        }

        /// <summary>
        /// Uses the same range rule as createOrderStateInfo.
        /// </summary>
        private bool isBuiltInState(short state)
        {
            short lastOrderState = (short)Enum.GetValues(typeof(EnumOrderState)).Cast<EnumOrderState>().Last();
            return state > 0 && state <= lastOrderState;
        }
        
        /// <summary>
        /// Built-in states look up "OrderState." plus the enum name, then fall back to the known
        /// status text, then to the bare enum name. A user state returns its inner state's default
        /// name, so a state mapped to ACCEPTED shows ACCEPTED's name. With inner state -1, it uses
        /// "UNKNOWN".
        /// </summary>
        private string getDefaultStateName(short state)
        {
            string name = string.Empty;
            string text = string.Empty;

            short lastOrderState = (short)Enum.GetValues(typeof(EnumOrderState)).Cast<EnumOrderState>().Last();
            if (state > 0 && state <= lastOrderState)
            {
                EnumOrderState stateEnum = (EnumOrderState)state;
                name += stateEnum.ToString();
                text = GetKnownOrderStatusText(stateEnum);
            }
            else
            {
                short innerState = _orderStates.GetInnerState(state);
                if (innerState != -1) return getDefaultStateName(innerState);
                name += "UNKNOWN";
            }

            string script = InstanceInfo.Infrastructure.LanguageManager.GetString("OrderState." + name);
            if (string.IsNullOrEmpty(script))
            {
                script = text;
            }
            if (string.IsNullOrEmpty(script))
                script = name;
            return script;
        }

        /// <summary>
        /// The first nine states use numeric text ids. The four delivery and return states use the
        /// key "OrdersCodebook.OrderState." plus the enum name. Any other value gets the
        /// unknown-state text.
        /// </summary>
        private string GetKnownOrderStatusText(EnumOrderState state)
        {
            switch (state)
            {
                case EnumOrderState.ACCEPTED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_Accepted);
                case EnumOrderState.CANCELLED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_CancelOrder);
                case EnumOrderState.FINISHED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_ExecutedOrder);
                case EnumOrderState.ISSUED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_New);
                case EnumOrderState.PARTIALLY_EXECUTED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_Rejected);
                case EnumOrderState.PROCESSING:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_Outstanding);
                case EnumOrderState.SHIPPED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_ShippedOrder);
                case EnumOrderState.UNEXECUTABLE:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_UnExecutableOrder);
                case EnumOrderState.REACTION:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderStatus_ReactionOrder);
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                case EnumOrderState.UNDELIVERED:
                case EnumOrderState.RETURNED_TRIALPERIOD:
                case EnumOrderState.RETURNED_COMPLAINT:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState." + state.ToString());
            }
            return InstanceInfo.Infrastructure.LanguageManager.GetString((int)TranslateJSOC.OrderUnknownState);
        }

        /// <summary>
        /// The flag is the boolean value of the property named by getMailConfigName on the
        /// "MailChangeOrderStateToCustomer" tag. An empty config name or a missing tag gives false.
        /// For states above 100 with no property of their own, the inner state's flag is used
        /// instead.
        /// </summary>
        private bool getSendMailInfo(short state)
        {
            string configName = getMailConfigName(state);
            if(!string.IsNullOrEmpty(configName))
            {
                LayoutModule.Tag tag = layoutModule.GetTag("MailChangeOrderStateToCustomer");
                bool result = false;
                if (tag != null)
                {
                    TagProperties property = tag.GetTagProperty(configName);
                    if (property != null)
                        result = (bool)property.GetTagPropertyValue();
                    else if (state > 100)
                    {
                        short innerState = _orderStates.GetInnerState(state);                        
                        result = getSendMailInfo(innerState);
                    }
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// Writes the flag into a tag group that is loaded and prepared for update once, then
        /// reused by later writes. It throws when the tag is missing rather than dropping the
        /// value.
        /// </summary>
        private void setSendMailInfo(short state, bool value)
        {
            if (layoutModule == null)
                layoutModule = new LayoutModule.LayoutModule( InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore );

            string configName = getMailConfigName(state);
            // An empty config name (ISSUED, or an unlisted built-in state) means nothing is stored.
            // The state then always reads back as not sending mail.
            if (!string.IsNullOrEmpty(configName))
            {
                if (_mailSetting == null)
                {
                    // PrepareForUpdate runs only here, right after the group is first loaded;
                    // later calls skip both.
                    _mailSetting = layoutModule.GetTagGroups( "E3B725FC-3476-4C6D-B6AB-17559C01321C" );
                    _mailSetting.PrepareForUpdate();
                }
                LayoutModule.Tag tag = _mailSetting.Tags.FindTag("MailChangeOrderStateToCustomer");
                if (tag != null)
                    tag.SetTagValue(configName, value, true);
                else
                    throw new Exception("Tag MailChangeOrderStateToCustomer not found");
            }
        }

        /// <summary>
        /// Built-in states map to fixed property names, and ISSUED has no property. Every other
        /// state gets a generated name with the state number appended, so state 105 uses
        /// "SendMailToCustomer_OrderCustomState-105".
        /// </summary>
        private string getMailConfigName(short state)
        {
            if (isBuiltInState(state))
            {
                switch ((EnumOrderState)state)
                {
                    case EnumOrderState.ACCEPTED:
                        return "SendMailToCustomer_AcceptedOrder";
                    case EnumOrderState.ISSUED:
                        return string.Empty;
                    case EnumOrderState.CANCELLED:
                        return "SendMailToCustomer_CancelOrder";
                    case EnumOrderState.PROCESSING:
                        return "SendMailToCustomer_ProcessingOrder";
                    case EnumOrderState.PARTIALLY_EXECUTED:
                        return "SendMailToCustomer_PartiallyExecutedOrder";
                    case EnumOrderState.FINISHED:
                        return "SendMailToCustomer_ExecutedOrder";
                    case EnumOrderState.REACTION:
                        return "SendMailToCustomer_ReactionOrder";
                    case EnumOrderState.SHIPPED:
                        return "SendMailToCustom_ShippedOrder";
                    case EnumOrderState.UNEXECUTABLE:
                        return "SendMailToCustomer_UnExecutebaleOrder";
                    case EnumOrderState.SUCCESSFULLY_DELIVERED:
                        return "SendMailToCustom_SuccessfullyDeliveredOrder";
                    case EnumOrderState.UNDELIVERED:
                        return "SendMailToCustomer_UndeliveredOrder";
                    case EnumOrderState.RETURNED_TRIALPERIOD:
                        return "SendMailToCustomer_ReturnedInTrialPeriodOrder";
                    case EnumOrderState.RETURNED_COMPLAINT:
                        return "SendMailToCustomer_ReturnedAsComplaintOrder";                    
                    default:
                        return string.Empty;
                }
            }
            else
                return "SendMailToCustomer_OrderCustomState-" + state.ToString();
        }

        /// <summary>
        /// Column 3 opens the state editor and column 2 opens a color picker; header clicks and
        /// rows without an OrderStateInfo Tag are ignored.
        /// </summary>
        private void dgOrderStates_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 3 && e.RowIndex >= 0) //settings
            {
                if (dgOrderStates.Rows[e.RowIndex].Tag is OrderStateInfo)
                {
                    OrderStateInfo orderStateInfo = dgOrderStates.Rows[e.RowIndex].Tag as OrderStateInfo;
                    editOrderState(e.RowIndex, orderStateInfo);
                }
            }            
            else if(e.ColumnIndex == 2 && e.RowIndex >= 0 )//color
            {
                if (dgOrderStates.Rows[e.RowIndex].Tag is OrderStateInfo)
                {
                    OrderStateInfo orderStateInfo = dgOrderStates.Rows[e.RowIndex].Tag as OrderStateInfo;
                    ColorDialog dlg = new ColorDialog();
                    if (!string.IsNullOrEmpty(orderStateInfo.ColorName))
                    {
                        // Preselects the stored color; with no stored name, the dialog opens on
                        // its own default.
                        dlg.Color = System.Drawing.ColorTranslator.FromHtml(orderStateInfo.ColorName);
                    }
                    if(dlg.ShowDialog()== DialogResult.OK)
                    {
                        string newColorName = System.Drawing.ColorTranslator.ToHtml(dlg.Color);                        
                        // Colors are compared as HTML strings, so picking the same color again
                        // saves nothing and raises no notice.
                        if(orderStateInfo.ColorName != newColorName)
                        {
                            orderStateInfo.ColorName = newColorName;
                            orderStateInfo.Color = dlg.Color;
                            // Saved under the same "ColorName_" key that createOrderStateInfo
                            // reads. Another module is then told through the invoker to refresh
                            // its state colors.
                            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null,
                                "OrderStateColors", "ColorName_" + orderStateInfo.state.ToString(), orderStateInfo.ColorName);
                            dgOrderStates.InvalidateCell(e.ColumnIndex, e.RowIndex);
                            InstanceInfo.Invoker.InvokeModuleMethod(new System.Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}"), false, "OrderStateColorChanged");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The state's shop and mail texts are created when missing, with their identifiers, so the
        /// dialog always receives both. On OK, the name, the mail flag and the row are updated, and
        /// both change notifications are raised.
        /// </summary>
        private void editOrderState(int rowIndex, OrderStateInfo stateInfo)
        {
            FormEditOrderState dlg = new FormEditOrderState();            
                        
            if (stateInfo.TextInShop == null)
            {
                stateInfo.TextInShop = new UserText(InstanceInfo.Infrastructure.BusinessCore);
                stateInfo.TextInShop.UserTextIdentifier = OrderStateInfo.getOrderStateTextIdentifier(stateInfo.state);
            }
            if (stateInfo.TextInMail == null)
            {
                stateInfo.TextInMail = new UserText(InstanceInfo.Infrastructure.BusinessCore);
                stateInfo.TextInMail.UserTextIdentifier = OrderStateInfo.getOrderStateMailTextIdentifier(stateInfo.state);
            }
            dlg.StateInfo = stateInfo;                                
            
            dlg.LayoutModule = layoutModule;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The name comparison must run before CopyTo, which overwrites stateInfo with the
                // dialog's values. The custom name is stored only when it changed, while the mail
                // flag is written every time.
                if (dlg.StateInfo.CustomName != stateInfo.CustomName)
                    _orderStates.SetStateName(stateInfo.state, dlg.StateInfo.CustomName);
                setSendMailInfo(stateInfo.state, dlg.StateInfo.SendMailInfo);
                dlg.StateInfo.CopyTo(stateInfo);

                // Uses the same name rule as showOrderState: a custom name when set, otherwise the
                // default name.
                string name = stateInfo.CustomName;
                if (string.IsNullOrEmpty(name))
                    name = stateInfo.DefaultName;
                dgOrderStates.Rows[rowIndex].Cells[0].Value = name;
                dgOrderStates.Rows[rowIndex].Cells[1].Value = stateInfo.SendMailInfo;
                dgOrderStates.InvalidateRow(rowIndex);

                OptionsChanged(this, EventArgs.Empty);
                RaiseOrderStatesChanged();
            }
        }

        #endregion
    }
}
