using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// DateTimePicker that can be empty: with IsNull it shows no date (a blank custom format)
    /// until the user picks one, which clears IsNull; its Value is then DateTime.MinValue.
    /// </summary>
    public class NullableDateTimePicker : DateTimePicker
    {
        private bool isNull;
        private DateTimePickerFormat format = DateTimePickerFormat.Long;
        private string customFormat;
        private bool switching;

        public bool IsNull
        {
            get { return isNull; }
            set
            {
                if (isNull == value)
                    return;
                isNull = value;
                switching = true;
                try
                {
                    if (value)
                    {
                        base.CustomFormat = " ";
                        base.Format = DateTimePickerFormat.Custom;
                    }
                    else
                    {
                        base.CustomFormat = customFormat;
                        base.Format = format;
                    }
                }
                finally
                {
                    switching = false;
                }
            }
        }

        /// <summary>
        /// The date shown; DateTime.MinValue while the picker is empty, and DateTime.MinValue set
        /// empties it (the callers' "no date").
        /// </summary>
        public new DateTime Value
        {
            get { return isNull ? DateTime.MinValue : base.Value; }
            set
            {
                if (value == DateTime.MinValue)
                {
                    IsNull = true;
                    return;
                }
                base.Value = value;
                IsNull = false;
            }
        }

        public new DateTimePickerFormat Format
        {
            get { return format; }
            set
            {
                format = value;
                if (!isNull)
                    base.Format = value;
            }
        }

        public new string CustomFormat
        {
            get { return customFormat; }
            set
            {
                customFormat = value;
                if (!isNull)
                    base.CustomFormat = value;
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            if (!switching)
                IsNull = false;
            base.OnValueChanged(e);
        }

        protected override void OnCloseUp(EventArgs e)
        {
            IsNull = false;
            base.OnCloseUp(e);
        }
    }
}
