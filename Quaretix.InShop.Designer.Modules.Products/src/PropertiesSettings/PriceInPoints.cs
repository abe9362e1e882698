/*
 * A dialog that sets one points price on every product it was given and saves each, with captions
 * taken from the language manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings {
  public partial class PriceInPoints: Form {
    private List<Product> _Products;

    public PriceInPoints(List<Product> products) {
      InitializeComponent();
      _Products = products;
      lblPriceInPoints.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3078);
      btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3075);
      btnCommit.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3076);
      this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3083);
    }

    /// <summary>
    /// Any failure, in parsing or in a Save, shows the message and keeps the dialog open; products
    /// saved before it keep the new price.
    /// </summary>
    private void button1_Click(object sender, EventArgs e) {
      try {
        double val = Convert.ToDouble(textBox1.Text);
        foreach (var item in _Products) {
          item.PriceInPoints = val;
          item.Save();
        }
        this.Close();
      }
      catch {
        MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(3069));
      }
    }

    private void button2_Click(object sender, EventArgs e) {
      this.Close();
    }
  }
}
