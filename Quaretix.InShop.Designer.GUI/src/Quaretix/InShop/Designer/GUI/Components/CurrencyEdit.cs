using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Text box for a number. Value is a double; int.MinValue means empty and shows NullString.
    /// Otherwise the value is formatted with NumberFormat (with TruncateNumberFormat when it is a
    /// whole number and that format is given) and put into CurrencyFormat ("{0} Kč"). While the box
    /// is focused it shows the plain number; the typed text becomes the Value when the box is left,
    /// on Enter, and with AutoUpdateValue also AutoUpdateInterval ms after the last key. Both '.' and
    /// ',' are read as the decimal separator unless IgnoreDecimalSeparator (whole numbers only);
    /// minus is accepted only with MinusValueEnabled. With CurrencyInputEnabled a unit from
    /// AllowedCurrencySymbols may follow the number and becomes the SelectedCurrency.
    /// </summary>
    public class CurrencyEdit : TextBox
    {
        public const double EmptyValue = int.MinValue;

        public event EventHandler OnValueChanged;
        public event EventHandler OnSelectedCurrencyChanged;

        private double value = EmptyValue;
        private string nullString = string.Empty;
        private string numberFormat = "#,##0.00";
        private string truncateNumberFormat = string.Empty;
        private string currencyFormat = "{0}";
        private string selectedCurrency = string.Empty;
        private readonly Timer autoUpdateTimer = new Timer();
        private bool showing;
        private bool editing;

        public CurrencyEdit()
        {
            TextAlign = HorizontalAlignment.Right;
            autoUpdateTimer.Interval = 500;
            autoUpdateTimer.Tick += delegate
            {
                autoUpdateTimer.Stop();
                ParseText(false);
            };
            ShowValue();
        }

        public double Value
        {
            get { return value; }
            set
            {
                SetValue(value);
                ShowValue();
            }
        }

        /// <summary>
        /// Shows the Value again (formatted, or as typed while the box is being edited).
        /// </summary>
        public void UpdateValue()
        {
            ShowValue();
        }

        public string NullString
        {
            get { return nullString; }
            set { nullString = value ?? string.Empty; ShowValue(); }
        }

        public string NumberFormat
        {
            get { return numberFormat; }
            set { numberFormat = value ?? string.Empty; ShowValue(); }
        }

        public string TruncateNumberFormat
        {
            get { return truncateNumberFormat; }
            set { truncateNumberFormat = value ?? string.Empty; ShowValue(); }
        }

        public string CurrencyFormat
        {
            get { return currencyFormat; }
            set { currencyFormat = string.IsNullOrEmpty(value) ? "{0}" : value; ShowValue(); }
        }

        public bool IgnoreDecimalSeparator { get; set; }

        public bool MinusValueEnabled { get; set; }

        public bool CurrencyInputEnabled { get; set; }

        public List<string> AllowedCurrencySymbols { get; set; }

        public string SelectedCurrency
        {
            get { return selectedCurrency; }
            set
            {
                value = value ?? string.Empty;
                if (value == selectedCurrency)
                    return;
                selectedCurrency = value;
                if (OnSelectedCurrencyChanged != null)
                    OnSelectedCurrencyChanged(this, EventArgs.Empty);
            }
        }

        public bool AutoUpdateValue { get; set; }

        public int AutoUpdateInterval
        {
            get { return autoUpdateTimer.Interval; }
            set { autoUpdateTimer.Interval = Math.Max(1, value); }
        }

        /// <summary>The text the value is shown with when the box is not being edited.</summary>
        private string FormatValue(double number)
        {
            if (number == EmptyValue)
                return nullString;
            string format = truncateNumberFormat.Length > 0 && Math.Floor(number) == number ? truncateNumberFormat : numberFormat;
            string text = format.Length > 0 ? number.ToString(format) : number.ToString(CultureInfo.CurrentCulture);
            return string.Format(currencyFormat, text);
        }

        /// <summary>
        /// Reads a typed text: empty (or the NullString) gives EmptyValue; a text with no number in
        /// it gives null. The unit found after the number is returned in currency.
        /// </summary>
        private double? ParseValue(string text, out string currency)
        {
            currency = null;
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0 || (nullString.Length > 0 && text == nullString.Trim()))
                return EmptyValue;

            // Digits up to the first unit character make the number; the last ',' or '.' among them
            // is the decimal separator, earlier ones group thousands.
            StringBuilder number = new StringBuilder();
            StringBuilder unit = new StringBuilder();
            bool negative = false;
            int decimalPos = -1;
            foreach (char c in text)
            {
                bool inUnit = unit.Length > 0 && number.Length > 0;
                if (!inUnit && char.IsDigit(c))
                    number.Append(c);
                else if (!inUnit && (c == ',' || c == '.'))
                {
                    if (!IgnoreDecimalSeparator)
                        decimalPos = number.Length;
                }
                else if (!inUnit && c == '-' && number.Length == 0)
                    negative = true;
                else if (char.IsLetter(c) || char.IsSymbol(c) || c == '%' || (unit.Length > 0 && !char.IsWhiteSpace(c)))
                    unit.Append(c);
            }
            if (number.Length == 0)
                return null;
            if (decimalPos >= 0)
                number.Insert(decimalPos, '.');

            double result = double.Parse(number.ToString(), CultureInfo.InvariantCulture);
            if (negative && MinusValueEnabled)
                result = -result;
            currency = unit.ToString().Trim();
            return result;
        }

        private void SetValue(double newValue)
        {
            if (newValue == value)
                return;
            value = newValue;
            if (OnValueChanged != null)
                OnValueChanged(this, EventArgs.Empty);
        }

        private void ShowValue()
        {
            showing = true;
            try
            {
                if (editing)
                    Text = value == EmptyValue ? string.Empty : value.ToString(CultureInfo.CurrentCulture);
                else
                    Text = FormatValue(value);
            }
            finally
            {
                showing = false;
            }
        }

        private void ParseText(bool reformat)
        {
            string currency;
            double? parsed = ParseValue(Text, out currency);
            if (parsed.HasValue)
            {
                if (CurrencyInputEnabled && !string.IsNullOrEmpty(currency) && IsAllowedCurrency(currency))
                    SelectedCurrency = currency;
                SetValue(parsed.Value);
            }
            if (reformat)
                ShowValue();
        }

        private bool IsAllowedCurrency(string currency)
        {
            if (AllowedCurrencySymbols == null)
                return true;
            foreach (string symbol in AllowedCurrencySymbols)
                if (string.Equals(symbol, currency, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            return false;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            bool allowed = char.IsControl(c) || char.IsDigit(c) || char.IsWhiteSpace(c)
                || ((c == ',' || c == '.') && !IgnoreDecimalSeparator)
                || (c == '-' && MinusValueEnabled)
                || (CurrencyInputEnabled && (char.IsLetter(c) || char.IsSymbol(c) || c == '%'));
            if (!allowed)
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter && !ReadOnly)
            {
                autoUpdateTimer.Stop();
                ParseText(false);
                SelectAll();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!showing && editing && AutoUpdateValue && !ReadOnly)
            {
                autoUpdateTimer.Stop();
                autoUpdateTimer.Start();
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            editing = true;
            ShowValue();
            SelectAll();
        }

        protected override void OnLeave(EventArgs e)
        {
            autoUpdateTimer.Stop();
            if (!ReadOnly)
                ParseText(false);
            editing = false;
            ShowValue();
            base.OnLeave(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                autoUpdateTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
