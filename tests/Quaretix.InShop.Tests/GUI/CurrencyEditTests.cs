using System;
using System.Globalization;
using System.Threading;
using Quaretix.InShop.Designer.GUI.Components;
using Xunit;

namespace Quaretix.InShop.Tests.GUI
{
    [Collection("WinForms")]
    public class CurrencyEditTests : IDisposable
    {
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public CurrencyEditTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }

        /// <summary>The user enters the box, types a text and leaves it.</summary>
        private class TypedEdit : CurrencyEdit
        {
            public void Type(string text)
            {
                OnEnter(EventArgs.Empty);
                Text = text;
                OnLeave(EventArgs.Empty);
            }
        }

        private static TypedEdit NewEdit()
        {
            TypedEdit edit = new TypedEdit();
            edit.NullString = "(empty)";
            edit.NumberFormat = "#,##0.00";
            edit.TruncateNumberFormat = "#,##0.";
            edit.CurrencyFormat = "{0} Kč";
            return edit;
        }

        [Fact]
        public void ShowsTheValueInItsFormatsAndTheEmptyValueAsNullString()
        {
            using (TypedEdit edit = NewEdit())
            {
                Assert.Equal(int.MinValue, edit.Value);
                Assert.Equal("(empty)", edit.Text);
                edit.Value = 1500;
                Assert.Equal("1,500 Kč", edit.Text);
                edit.Value = 1500.5;
                Assert.Equal("1,500.50 Kč", edit.Text);
                edit.Value = int.MinValue;
                Assert.Equal("(empty)", edit.Text);
            }
        }

        [Fact]
        public void ReadsTheTypedTextIntoValue()
        {
            using (TypedEdit edit = NewEdit())
            {
                int changes = 0;
                edit.OnValueChanged += delegate { changes++; };

                edit.Type("1 500,50 Kč");
                Assert.Equal(1500.5, edit.Value);
                Assert.Equal("1,500.50 Kč", edit.Text);
                edit.Type("2,000.25");
                Assert.Equal(2000.25, edit.Value);
                edit.Type("-7");
                Assert.Equal(7, edit.Value);
                edit.Type("xyz");
                Assert.Equal(7, edit.Value);
                Assert.Equal(3, changes);

                edit.MinusValueEnabled = true;
                edit.Type("-7");
                Assert.Equal(-7, edit.Value);
                edit.IgnoreDecimalSeparator = true;
                edit.Type("12,5");
                Assert.Equal(125, edit.Value);
                edit.Type("");
                Assert.Equal(int.MinValue, edit.Value);
            }
        }
    }
}
