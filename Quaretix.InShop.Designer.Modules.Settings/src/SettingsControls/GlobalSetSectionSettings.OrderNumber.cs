/*
 * Lets the user assemble an order number from an ordered list of elements (user text, date/time,
 * customer number, order number) and shows the result in a colored preview. The elements sit in
 * orderNumberConstuctor.Elements and are drawn in the owner-drawn lbOrderNumber, where drag and
 * drop can reorder them. Selecting an item shows a settings control for that element's type. These
 * controls are built on first use, cached by type, and write their edits back through
 * frm_DataChanged, which rebuilds the preview. The shared enableEvents flag stops change handlers
 * from raising DataChangedEvent while values are loaded into controls. The rest forwards change
 * notifications for general settings, saves on Ctrl+S and fills the temporary product reservation
 * grid with readable labels.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.TempProductReservations;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs.ModuleDialogs;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        void lbOrderNumber_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 means there is no item to paint, so nothing is drawn.
            if (e.Index == -1)
                return;

            // The item under the mouse gets a solid hover fill. Cursor.Position is in screen
            // coordinates, so it is converted to list box client coordinates before the hit test.
            int rectIndex = lbOrderNumber.IndexFromPoint(lbOrderNumber.PointToClient(Cursor.Position));

            // The item is inset by 2 pixels on every side, so neighbouring items keep a gap
            // between their borders.
            Rectangle rect = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Width - 4, e.Bounds.Height - 4);

            // Tag must hold a Color, as set by AddElementToOrderElements through GetElementColor.
            // Unboxing anything else, or null, into Color throws.
            Color color = (Color)((IOrderNumberElement)lbOrderNumber.Items[e.Index]).Tag;
            Color fontcolor = SystemColors.ControlText;
            // There are three fill styles. A selected item gets a solid system highlight and
            // highlight text. A hovered item gets a solid fill in its own color. Any other item
            // gets a vertical (90 degree) gradient from the window color to a very light shade of
            // its color.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) {
                color = SystemColors.Highlight;
                fontcolor = SystemColors.HighlightText;
                e.Graphics.FillRectangle(new SolidBrush(color), rect);
            } else if (e.Index == rectIndex)
                e.Graphics.FillRectangle(new SolidBrush(color), rect);
            else
                e.Graphics.FillRectangle(new LinearGradientBrush(rect, SystemColors.Window, ControlPaint.LightLight(color), 90), rect);
            // The border is a darker shade of the fill color, so for a selected item it is derived
            // from Highlight rather than from the element color.
            e.Graphics.DrawRectangle(new Pen(ControlPaint.Dark(color)), rect);
            // Every item draws the same first image of ilImages, 6 pixels from the left and
            // centered vertically. For an item 40 high and an image 16 high, the offset is (40 -
            // 16) / 2 = 12.
            e.Graphics.DrawImage(ilImages.Images[0], e.Bounds.X + 6, e.Bounds.Y + (e.Bounds.Height - ilImages.ImageSize.Height) / 2, ilImages.ImageSize.Width, ilImages.ImageSize.Height);
            using (StringFormat format = new StringFormat()) {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                // The text starts 10 pixels plus the image width from the item's left edge, 4
                // pixels right of the image. It is read from Elements at the same index, so list
                // box items and Elements must stay in the same order.
                e.Graphics.DrawString(GetElementText(orderNumberConstuctor.Elements[e.Index]), this.Font, new SolidBrush(fontcolor), new RectangleF(e.Bounds.X + 10 + ilImages.ImageSize.Width, e.Bounds.Y + 4, e.Bounds.Width - ilImages.ImageSize.Width - 10, e.Bounds.Height - 4), format);
            }
        }

        void lbOrderNumber_MouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse move with the left button held starts a drag. draggedIndex records the
            // source item, or -1 when the pointer is not over an item. DoDragDrop does not return
            // until the drop or cancel, and the drop handler uses draggedIndex rather than the
            // drag data.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                draggedIndex = lbOrderNumber.IndexFromPoint(new Point(e.X, e.Y));
                this.lbOrderNumber.DoDragDrop(e.X, DragDropEffects.Move);
            }
        }

        void lbOrderNumber_DragOver(object sender, DragEventArgs e)
        {
            // DragEventArgs gives screen coordinates, hence the conversion before the hit test.
            int newIndex = lbOrderNumber.IndexFromPoint(lbOrderNumber.PointToClient(new Point(e.X, e.Y)));
            // Hovering over the currently selected item shows the no-drop effect. The comparison
            // is with SelectedIndex, not with draggedIndex.
            if (newIndex == lbOrderNumber.SelectedIndex)
                e.Effect = DragDropEffects.None;
            else
                e.Effect = DragDropEffects.Move;

            // Work is done only when the hovered item changes. Both the new and the previous item
            // are invalidated so the hover fill in DrawItem moves with the pointer. lastIndex
            // holds the previously hovered item, with -1 meaning none.
            if (newIndex != lastIndex) {
                if (newIndex > -1)
                    lbOrderNumber.Invalidate(lbOrderNumber.GetItemRectangle(newIndex));
                if (lastIndex > -1)
                    lbOrderNumber.Invalidate(lbOrderNumber.GetItemRectangle(lastIndex));
                lastIndex = newIndex;
            }
        }

        void lbOrderNumber_DragDrop(object sender, DragEventArgs e)
        {
            int rectIndex = lbOrderNumber.IndexFromPoint(lbOrderNumber.PointToClient(new Point(e.X, e.Y)));
            // The element moves only when the drag began on an item and ends on a different one.
            // For [A,B,C,D,E], dragging B (1) onto D (3) removes B to give [A,C,D,E], then inserts
            // it at 3 to give [A,C,D,B,E], so B lands after D. Dragging D onto B gives
            // [A,D,B,C,E], so D lands before B.
            if (rectIndex >= 0 && draggedIndex >= 0 && rectIndex != draggedIndex) {
                IOrderNumberElement element = orderNumberConstuctor.Elements[draggedIndex];
                orderNumberConstuctor.Elements.RemoveAt(draggedIndex);
                orderNumberConstuctor.Elements.Insert(rectIndex, element);
            }
            // The reset makes the first DragOver of the next drag invalidate whatever item it
            // hovers.
            lastIndex = -1;
            // ShowElements is called even when nothing moved, with the target index, which is -1
            // when the drop was not on an item.
            ShowElements(rectIndex);
        }

        void AddElementToOrderElements(IOrderNumberElement element)
        {
            orderNumberConstuctor.Elements.Add(element);
            // The color comes from the new element's position, so colors follow the order of
            // addition. Tag is set before ShowElements because DrawItem and the preview both cast
            // Tag to Color.
            element.Tag = GetElementColor(orderNumberConstuctor.Elements.Count - 1);
            ShowElements(orderNumberConstuctor.Elements.Count - 1);
        }

        void btnUserText_Click(object sender, EventArgs e)
        {
            // Each of the four add buttons appends a new element of its type with its default
            // values and makes it the shown index.
            OrderNumberUserText element = new OrderNumberUserText();
            AddElementToOrderElements(element);
        }

        void btnDateTime_Click(object sender, EventArgs e)
        {
            OrderNumberDateTime element = new OrderNumberDateTime();
            AddElementToOrderElements(element);
        }

        void btnCustomerNumber_Click(object sender, EventArgs e)
        {
            OrderNumberCustomerNumber element = new OrderNumberCustomerNumber();
            AddElementToOrderElements(element);
        }

        void btnOrderNumber_Click(object sender, EventArgs e)
        {
            OrderNumberOrderNumber element = new OrderNumberOrderNumber();
            AddElementToOrderElements(element);
        }



        string GetElementText(IOrderNumberElement element)
        {
            // Builds the list item caption. The caption comes from LanguageManager. User text and
            // date/time add a second line with the element's formatted value in single quotes.
            // Customer and order number show the caption alone, and any other type shows an empty
            // string.
            switch (element.ElementType) {
                case OrderNumberElementType.UserText:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1934) + "\r\n'" + element.Format() + "'";
                case OrderNumberElementType.DateTime:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1935) + "\r\n'" + element.Format() + "'";
                case OrderNumberElementType.CustomerNumber:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1936);
                case OrderNumberElementType.OrderNumber:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1937);
                default:
                    return String.Empty;
            }
        }

        Color GetElementColor(int index)
        {
            // Maps a position to a palette color. Indexes 0 to 9 map directly, with 9 falling to
            // the default LightSeaGreen. Larger indexes are reduced modulo 9: 10 gives 1 (Linen),
            // 18 gives 0 (MistyRose). Negative indexes also get the default.
            if (index > 9)
                index = index % 9;

            switch (index) {
                case 0: return Color.MistyRose;
                case 1: return Color.Linen;
                case 2: return Color.LemonChiffon;
                case 3: return Color.Wheat;
                case 4: return Color.LightGreen;
                case 5: return Color.LightYellow;
                case 6: return Color.LightSkyBlue;
                case 7: return Color.LightCoral;
                case 8: return Color.LightPink;
                default: return Color.LightSeaGreen;
            }
        }

        void ShowOrderNumberPreview()
        {
            try {
                // Each element's Format() output is collected once, so the text and the coloring
                // below use the same strings.
                List<string> resultList = new List<string>();
                for (int i = 0; i <= orderNumberConstuctor.Elements.Count - 1; i++)
                    resultList.Add(orderNumberConstuctor.Elements[i].Format());

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i <= resultList.Count - 1; i++)
                    sb.Append(resultList[i]);

                // Setting Text raises tbPreview_TextChanged, which raises DataChangedEvent only
                // while enableEvents is true.
                tbPreview.Text = sb.ToString();

                // start is the offset of the next element's span in the preview. Null or empty
                // outputs are skipped and do not move it. With outputs "AB" and "0042", the first
                // span is 0 to 2 and the second 2 to 6, each colored with its element's Tag.
                int start = 0;
                for (int i = 0; i <= resultList.Count - 1; i++) {
                    if (resultList[i] != null && resultList[i].Length > 0) {
                        tbPreview.SelectionStart = start;
                        tbPreview.SelectionLength = resultList[i].Length;
                        tbPreview.SelectionBackColor = (Color)orderNumberConstuctor.Elements[i].Tag;
                        start += resultList[i].Length;
                    }
                }
            }
            catch (Exception ex) {
                // Any failure while building or coloring the preview is logged and not rethrown,
                // so the preview may stay partly built.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }


        void lbOrderNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete is enabled only while an item is selected.
            btnDelete.Enabled = lbOrderNumber.Items.Count > 0 && lbOrderNumber.SelectedIndex > -1;
            // The settings panel is switched to the selected element before listeners are
            // notified.
            ShowSettingsControl();
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void btnDelete_Click(object sender, EventArgs e)
        {
            if (lbOrderNumber.SelectedItem == null)
                return;

            // Removes the element at the selected index from Elements.
            orderNumberConstuctor.Elements.RemoveAt(lbOrderNumber.SelectedIndex);
            // Passes the first element after a deletion, or -1 when none are left.
            ShowElements(orderNumberConstuctor.Elements.Count == 0 ? -1 : 0);
        }

        void ShowSettingsControl()
        {
            // Every child of the inner panel is hidden first, so with no selection, or with an
            // element type that has no settings control, the panel is left empty.
            for (int i = 0; i <= pnlSettingsInnerPanel.Controls.Count - 1; i++)
                pnlSettingsInnerPanel.Controls[i].Visible = false;
            if (lbOrderNumber.SelectedItem == null)
                return;

            // The cache is created on first use and maps an element type to its settings control.
            if (orderNumberSettingsControls == null)
                orderNumberSettingsControls = new Hashtable();

            IOrderNumberElement element = this.orderNumberConstuctor.Elements[lbOrderNumber.SelectedIndex];

            // Each element type gets one settings control, created the first time an element of
            // that type is selected. It is added to the panel hidden and reused for every element
            // of that type. DataChanged is subscribed only at creation, so frm_DataChanged is
            // attached once per control.
            if (!orderNumberSettingsControls.ContainsKey(element.ElementType))
            {
                switch (element.ElementType)
                {
                    case OrderNumberElementType.UserText:
                        {
                            OrderNumberUserTextSettings frm = new OrderNumberUserTextSettings();
                            frm.Infrastructure = InstanceInfo.Infrastructure;
                            frm.Dock = DockStyle.Fill;
                            this.pnlSettingsInnerPanel.Controls.Add(frm);
                            frm.Visible = false;
                            frm.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                            orderNumberSettingsControls.Add(element.ElementType, frm);
                            break;
                        }
                    case OrderNumberElementType.DateTime:
                        {
                            OrderNumberDateTimeSettings frm = new OrderNumberDateTimeSettings();
                            frm.Infrastructure = InstanceInfo.Infrastructure;
                            frm.Dock = DockStyle.Fill;
                            this.pnlSettingsInnerPanel.Controls.Add(frm);
                            frm.Visible = false;
                            frm.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                            orderNumberSettingsControls.Add(element.ElementType, frm);
                            break;
                        }
                    case OrderNumberElementType.CustomerNumber:
                        {
                            OrderNumberCustomerNumberSettings frm = new OrderNumberCustomerNumberSettings();
                            frm.Infrastructure = InstanceInfo.Infrastructure;
                            frm.Dock = DockStyle.Fill;
                            this.pnlSettingsInnerPanel.Controls.Add(frm);
                            frm.Visible = false;
                            frm.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                            orderNumberSettingsControls.Add(element.ElementType, frm);
                            break;
                        }
                    case OrderNumberElementType.OrderNumber:
                        {
                            OrderNumberOrderNumberSettings frm = new OrderNumberOrderNumberSettings();
                            frm.Infrastructure = InstanceInfo.Infrastructure;
                            frm.Dock = DockStyle.Fill;
                            this.pnlSettingsInnerPanel.Controls.Add(frm);
                            frm.Visible = false;
                            frm.DataChanged += new DataChangedEventHandler(frm_DataChanged);
                            orderNumberSettingsControls.Add(element.ElementType, frm);
                            break;
                        }
                }
            }

            // For a type outside the four cases nothing is cached, and the Hashtable indexer
            // returns null for a missing key, so the method returns with the panel empty.
            OrderNumberBaseSettings settingsControl = (OrderNumberBaseSettings)orderNumberSettingsControls[element.ElementType];
            if (settingsControl == null)
                return;

            // While values are loaded into the control, a change notification that reaches this
            // control's own handlers, such as tbPreview_TextChanged through frm_DataChanged, is
            // not passed on as DataChangedEvent.
            enableEvents = false;

            switch (element.ElementType)
            {
                case OrderNumberElementType.UserText:
                    ((OrderNumberUserTextSettings)settingsControl).UserText = ((OrderNumberUserText)element).Text;
                    break;
                case OrderNumberElementType.DateTime:
                    ((OrderNumberDateTimeSettings)settingsControl).DateFormat = ((OrderNumberDateTime)element).DateFormat;
                    break;
                case OrderNumberElementType.CustomerNumber:
                    ((OrderNumberCustomerNumberSettings)settingsControl).Format = ((OrderNumberCustomerNumber)element).ValueFormat;
                    break;
                case OrderNumberElementType.OrderNumber:
                    // The order number control also has DisabledEvents set while its five values
                    // and the enabled state are loaded. The finally block resets it even if a
                    // setter throws.
                    settingsControl.DisabledEvents = true;
                    try
                    {
                        ((OrderNumberOrderNumberSettings)settingsControl).Format = ((OrderNumberOrderNumber)element).ValueFormat;
                        ((OrderNumberOrderNumberSettings)settingsControl).OrderNumberType = ((OrderNumberOrderNumber)element).OrderNumberType;
                        ((OrderNumberOrderNumberSettings)settingsControl).NumericArrayType = ((OrderNumberOrderNumber)element).NumericArrayType;
                        ((OrderNumberOrderNumberSettings)settingsControl).OwnDateDay = ((OrderNumberOrderNumber)element).OwnDateDay;
                        ((OrderNumberOrderNumberSettings)settingsControl).OwnDateMonth = ((OrderNumberOrderNumber)element).OwnDateMonth;

                        // The numeric array choice is enabled only when the order number type is
                        // neither CustomerID nor OrderId. frm_DataChanged applies the same rule,
                        // so it stays current when the user changes the type.
                        if (((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.CustomerID || ((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.OrderId)
                        {
                            ((OrderNumberOrderNumberSettings)settingsControl).NumericArrayTypeEnabled = false;
                        }
                        else
                        {
                            ((OrderNumberOrderNumberSettings)settingsControl).NumericArrayTypeEnabled = true;
                        }
                    }
                    finally
                    {
                        settingsControl.DisabledEvents = false;
                    }
                    break;
            }
            // The control is shown only after it holds the selected element's values, and
            // reporting of changes is turned back on.
            settingsControl.Visible = true;
            enableEvents = true;
        }

        void frm_DataChanged(object sender)
        {
            
            // Copies the values from the type's cached settings control back into the selected
            // element. It reads the element at lbOrderNumber.SelectedIndex, so it relies on an
            // item being selected.
            IOrderNumberElement element = orderNumberConstuctor.Elements[lbOrderNumber.SelectedIndex];
            OrderNumberBaseSettings settingsControl = (OrderNumberBaseSettings)orderNumberSettingsControls[element.ElementType];
            
            if (settingsControl != null)
            {
                switch (element.ElementType)
                {
                    case OrderNumberElementType.UserText:
                        {
                            ((OrderNumberUserText)element).Text = ((OrderNumberUserTextSettings)settingsControl).UserText;
                            break;
                        }
                    case OrderNumberElementType.DateTime:
                        {
                            ((OrderNumberDateTime)element).DateFormat = ((OrderNumberDateTimeSettings)settingsControl).DateFormat;
                            break;
                        }
                    case OrderNumberElementType.CustomerNumber:
                        {
                            ((OrderNumberCustomerNumber)element).ValueFormat = ((OrderNumberCustomerNumberSettings)settingsControl).Format;
                            break;
                        }
                    case OrderNumberElementType.OrderNumber:
                        {
                            ((OrderNumberOrderNumber)element).ValueFormat = ((OrderNumberOrderNumberSettings)settingsControl).Format;
                            ((OrderNumberOrderNumber)element).OrderNumberType = ((OrderNumberOrderNumberSettings)settingsControl).OrderNumberType;
                            ((OrderNumberOrderNumber)element).NumericArrayType = ((OrderNumberOrderNumberSettings)settingsControl).NumericArrayType;
                            ((OrderNumberOrderNumber)element).OwnDateDay = ((OrderNumberOrderNumberSettings)settingsControl).OwnDateDay;
                            ((OrderNumberOrderNumber)element).OwnDateMonth = ((OrderNumberOrderNumberSettings)settingsControl).OwnDateMonth;

                            // The rule is re-checked after OrderNumberType has been copied from
                            // the control.
                            if (((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.CustomerID || ((OrderNumberOrderNumber)element).OrderNumberType == OrderNumberType.OrderId)
                            {
                                ((OrderNumberOrderNumberSettings)settingsControl).NumericArrayTypeEnabled = false;
                            }
                            else
                            {
                                ((OrderNumberOrderNumberSettings)settingsControl).NumericArrayTypeEnabled = true;
                            }
                            break;
                        }
                }
            }
            
            // The preview is rebuilt, and only the selected item is redrawn, because its caption
            // from GetElementText may have changed. With no selection the whole list is
            // invalidated.
            ShowOrderNumberPreview();
            if (lbOrderNumber.SelectedItem != null)
                lbOrderNumber.Invalidate(lbOrderNumber.GetItemRectangle(lbOrderNumber.SelectedIndex));
            else
                lbOrderNumber.Invalidate();

        }

        void GloSeSettings_KeyDown(object sender, KeyEventArgs e)
        {
            try {
                // Ctrl+S saves through the explicit ISettingsInterface implementation and then
                // raises SaveTextEvent. Both are skipped when ReadOnly is set, and any exception
                // is logged.
                if (e.Control && e.KeyCode == Keys.S) {
                    if (ReadOnly)
                        return;

                    ((ISettingsInterface)this).SaveSettings();
                    if (SaveTextEvent != null)
                        SaveTextEvent(sender);

                }
            }
            catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        void tbDefaultCountry_TextChanged(object sender, EventArgs e)
        {
            // These simple handlers only forward the change, and only while enableEvents is true,
            // so values set while loading are not reported as edits.
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void chbIndividualPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void chbPriceGroup_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void cbDiscountWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void cbSpDiscountWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void tbPreview_TextChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void chbPreOrderNotInStore_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void chbPreOrderPreparing_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }

        void chbPaymentFreeByDelivery_CheckedChanged(object sender, EventArgs e)
        {
            if (enableEvents && DataChangedEvent != null)
                DataChangedEvent(sender);
        }


        void chbAmountPricesEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The dependent amount-price controls follow the checkbox whether or not events are
            // enabled, so their enabled state is also correct after values are loaded.
            bool enabled = chbAmountPricesEnabled.Checked;
            cbAmountLimit.Enabled = enabled;
            cbAplyDiscountOnAmountPrices.Enabled = enabled;
            lAmountLimit.Enabled = enabled;
            lAplyDiscountOnAmountPrices.Enabled = enabled;
            chkAlwaysUseBetterAmountPrice.Enabled = enabled;

            // Unlike the simpler forwarding handlers, the amount-price handlers also set
            // dataChanged.
            if (enableEvents)
            {
                dataChanged = true;
                if (DataChangedEvent != null)
                    DataChangedEvent(sender);
            }
        }

        void cbAplyDiscountOnAmountPrices_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;
                if (DataChangedEvent != null)
                    DataChangedEvent(sender);
            }
        }

        void cbAmountLimit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (enableEvents)
            {
                dataChanged = true;
                if (DataChangedEvent != null)
                    DataChangedEvent(sender);
            }
        }

        #region Rezervace
        private void showTempProductReservationsSettings()
        {
            // The grid is rebuilt with one row per reservation setting, and each row's Tag holds
            // its setting object.
            TempProductReservationsSettings settings = InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings;
            chkReservationsEnabled.Checked = settings.Enabled;
            dgProductReservations.Rows.Clear();
            foreach (TempProductReservationsSetting setting in settings)
            {
                object[] valueArray = getDataGridViewRowForReservationSetting(setting);
                int newRowIndex = dgProductReservations.Rows.Add(valueArray);
                DataGridViewRow newRow = dgProductReservations.Rows[newRowIndex];
                newRow.Tag = setting;
            }
        }

        private object[] getDataGridViewRowForReservationSetting(TempProductReservationsSetting setting)
        {
            // The row has five cells: enabled, customer label, product label, interval text and
            // the text "..." for the last column.
            object[] result = new object[5];
            result[0] = setting.Enabled;
            result[1] = getForCustomerLabel(setting.ForCustomersOnly, setting.ForAccountGroupsOnly);
            result[2] = getForProductsLabel(setting.ForProducts);
            string intervalTypeDesc = getIntervalTypeDesc(setting.IntervalType);
            // The interval cell is the count, followed directly by the text for the key
            // "TimeIntervalType.<type>", a space and the unit text. For a count of 30 with MINUTE,
            // this gives "30", the TimeIntervalType.MINUTE text, " " and the TimeInterval.MINUTE
            // text.
            result[3] = String.Concat(
                setting.IntervalsCount,
                getText("TimeIntervalType." + setting.IntervalType.ToString()),
                " ",
                intervalTypeDesc
                );
            result[4] = "...";
            return result;
        }

        private string getIntervalTypeDesc(EnumTimeInterval intervalType)
        {
            // Only MINUTE, HOUR and DAY have a unit text; any other value gives an empty string.
            switch (intervalType)
            {
                case EnumTimeInterval.MINUTE:
                    return getText("TimeInterval.MINUTE", "minut");
                case EnumTimeInterval.HOUR:
                    return getText("TimeInterval.HOUR", "hodin");
                case EnumTimeInterval.DAY:
                    return getText("TimeInterval.DAY", "dnů");
                default:
                    return String.Empty;
            }
        }

        private string getForCustomerLabel(EnumAccountType? customerType, List<AccountGroup> groups)
        {
            // The all-customers text is used only when there is neither a customer type nor a
            // non-empty group list.
            if (customerType == null && (groups == null || groups.Count == 0))
                return getText("ForAllCustomers", "pro všechny");

            String result = String.Empty;
            if (customerType != null)
            {
                // The customer type label comes from the key "ForCustomerType-" followed by the
                // enum name.
                result = getText("ForCustomerType-" + customerType.Value.ToString());
            }
            if (groups != null && groups.Count > 0)
            {
                List<String> names = groups.ConvertAll<string>(item => item.Name);
                // " & " is added only when the type text is non-empty. A type set together with
                // groups A and B gives "<type text> & A, B", and groups alone give "A, B".
                if (!String.IsNullOrEmpty(result)) result += " & ";
                result += String.Join(", ", names);
            }
            return result;
        }

        private string getForProductsLabel(List<ProductCondition> conditions)
        {
            // A null or empty condition list means the reservation applies to all products.
            if (conditions == null || conditions.Count == 0)
                return getText("ForAllProducts", "na všechno zboží");

            List<String> labels = new List<string>();
            foreach (ProductCondition condition in conditions)
            {
                // Each condition gets its own label, and the labels are joined with " & ".
                String oneRes = getForProductsLabel(condition);
                labels.Add(oneRes);
            }
            return String.Join(" & ", labels);
        }

        private string getForProductsLabel(ProductCondition condition)
        {
            // The label is chosen by the condition's runtime type, and any other condition type
            // gives an empty string.
            if (condition is ProductSignCondition)
            {
                // SignName is stored as text, so it is turned into a ProductFlag name first and
                // then placed into the {0} of the localized pattern.
                String signName = getSignName((condition as ProductSignCondition).SignName);
                return String.Format(getText("ForProductsWithSign", "s příznakem {0}"), signName);
            }
            else if(condition is ManufacturerProductCondition) {
                return getForProductsWithManufacturersLabel(condition as ManufacturerProductCondition);
            }
            else if(condition is AmountInStoreProductCondition) {
                return getForProductsWithAmountLabel(condition as AmountInStoreProductCondition);
            }
            else if(condition is ActionDiscountProductCondition) {
                return getForProductsWithDiscountLabel(condition as ActionDiscountProductCondition);
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Vraci nazev prepinace zadaneho jako nazev
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        private string getFlagName(ProductFlag flag)
        {
            // A flag without its own case below keeps its enum name as the returned text.
            string flagname = flag.ToString();

            switch (flag)
            {
                //Akční cena
                case ProductFlag.Action:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(670);
                    break;
                //Polozka | sluzba
                case ProductFlag.prpiece:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(672);
                    break;
                //Nove
                case ProductFlag.New:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(671);
                    break;
                //Nedostupne
                case ProductFlag.NotInStore:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(673);
                    break;
                //Naskladnit
                case ProductFlag.prmainstore:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(674);
                    break;
                //Doskladnit
                case ProductFlag.prstock:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(675);
                    break;
                //Doprodat
                case ProductFlag.Sale:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(676);
                    break;
                //Neprodejne
                case ProductFlag.SaleForbidden:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(677);
                    break;
                //Priznak 1..10
                case ProductFlag.Sign1:
                case ProductFlag.Sign2:
                case ProductFlag.Sign3:
                case ProductFlag.Sign4:
                case ProductFlag.Sign5:
                case ProductFlag.Sign6:
                case ProductFlag.Sign7:
                case ProductFlag.Sign8:
                case ProductFlag.Sign9:
                case ProductFlag.Sign10:
                    //text priznaku se uklada do databaze
                    string fkey = flag.ToString();
                    // Everything after the "Sign" prefix is the flag number, so "Sign10" gives
                    // "10".
                    string parno = fkey.Substring(4);
                    // The suffix is the "ownsignsuffix" text formatted with the flag number.
                    string suffix = String.Format(getText("ownsignsuffix"), parno);

                    flagname = String.Empty;
                    // A custom name can be stored in SQLConfig section "OWNFIELD" under the key
                    // "nproductsigns_" plus the number, such as "nproductsigns_3" for Sign3. The
                    // suffix is appended only to a non-empty stored name.
                    if (InstanceInfo.Infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductsigns_" + parno))
                    {
                        flagname = InstanceInfo.Infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductsigns_" + parno);
                        if (!String.IsNullOrEmpty(flagname))
                            flagname += suffix;
                    }
                    // With no stored name, or an empty one, the generic localized text is used,
                    // and the suffix is not added.
                    if (String.IsNullOrEmpty(flagname))
                    {
                        // "#1" in the text becomes "#{0}" so String.Format puts the flag's own
                        // number there, for example "#7" for Sign7.
                        string fmt = InstanceInfo.Infrastructure.LanguageManager.GetString(734).Replace("#1", "#{0}");
                        flagname = String.Format(fmt, parno);
                    }
                    break;
                //Balení
                case ProductFlag.pkgprod:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(930);
                    break;
                //Recepty
                case ProductFlag.Prescription:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(3761);
                    break;
                //Online store - max amount for item per purchase
                case ProductFlag.MaxPackinsInPurch:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(3896);
                    break;
                //Film - sound permission
                case ProductFlag.Trailer_SoundPermission:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(3897);
                    break;
                //Online store - tagové příznaky (class, doporučené, etc.)
                case ProductFlag.WebTag1:
                    flagname = InstanceInfo.Infrastructure.LanguageManager.GetString(3898);
                    break;
            }
            return flagname;
        }

        private string getSignName(string sign) {
            // The sign text is converted into a ProductFlag by StaticFunctions.ConvertTo, and the
            // flag's display name comes from getFlagName.
            ProductFlag flag = StaticFunctions.ConvertTo<ProductFlag>(sign);
            return getFlagName(flag);
        }
        #endregion
    }
}
