using System;
using System.Windows.Forms;

using Quaretix.InShop.Designer.Modules;


namespace Quaretix.InShop.Designer.Codebooks
{
  public partial class AccountGroupsCodebook
  {
    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // AccountGroupsCodebook
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "AccountGroupsCodebook";
      this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Adding new AccountGroup
    /// </summary>
    public override void AddItem()
    {
      try
      {
        MSRestrictions.Instance.TryLoadData();

        if(MSRestrictions.Instance.IsDemo)
        {
          base.AddItem();
        }
        else
        {
          if(MSRestrictions.Instance.Loaded && MSRestrictions.Instance.RestrictionProxyList != null)
          {
            foreach(MSRestrictionProxy restriction in MSRestrictions.Instance.RestrictionProxyList)
            {
              if(restriction.Key == "accountgroup_count")
              {
                if(DataCollection != null)
                {
                  if(DataCollection.Count < (int)restriction.Value)
                  {
                    base.AddItem();
                  }
                  else
                  {
                    GUI.Dialogs.StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0),
                                                        string.Format(Infrastructure.LanguageManager.GetString(3792), Infrastructure.LanguageManager.GetString(3793), DataCollection.Count, restriction.Value, MSRestrictions.Instance.Licence, restriction.Licence),
                                                        MessageBoxButtons.OK, MessageBoxIcon.Information);

                  }
                }
                break;
              }
            }
          }
        }
      }

      catch(Exception ex)
      {
        ProtocolSender.Instance.LogException(ex, Infrastructure);
      }
    }

    private void CheckRestrictions()
    {
      try
      {
        MSRestrictions.Instance.TryLoadData();

        if(MSRestrictions.Instance.IsDemo)
        {
          return;
        }
        else
        {
          if(MSRestrictions.Instance.Loaded && MSRestrictions.Instance.RestrictionProxyList != null)
          {
            foreach(MSRestrictionProxy restriction in MSRestrictions.Instance.RestrictionProxyList)
            {
              if(restriction.Key == "accountgroup_count")
              {
                int accountsGroupCount = DataCollection.Count;

                if(Infrastructure != null)
                {
                  accountsGroupCount = getCountedAccountsGroup();
                }

                int allowedGroupCount = (int)restriction.Value;

                if(accountsGroupCount > allowedGroupCount)
                {
                  GUI.Dialogs.StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0),
                                                      string.Format(Infrastructure.LanguageManager.GetString(3792), Infrastructure.LanguageManager.GetString(3793), accountsGroupCount, allowedGroupCount, MSRestrictions.Instance.Licence, restriction.Licence),
                                                      MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                break;
              }
            }
          }
        }
      }
      catch(Exception ex)
      {
        ProtocolSender.Instance.LogException(ex, Infrastructure);
      }
    }

    private int getCountedAccountsGroup()
    {
      int loadedGroup = 4;

      string CDSQLA = "select count(*) from AccountGroup INNER JOIN ISObject ON AccountGroup.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 WHERE AccountGroup.intType != 3 or ISObject.bitBuiltIn = 0";

      object scalarRet = Infrastructure.DbEngine.ExecuteScalar(System.Data.CommandType.Text, CDSQLA);

      if(scalarRet != null)
      {
        loadedGroup = Convert.ToInt32(scalarRet);
      }

      return loadedGroup;
    }

    protected override void PaintCellBitmap(object sender, GUI.Components.PaintCellBitmapEventArgs e)
    {
      try
      {
        base.PaintCellBitmap(sender, e);

        if(DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Name.CompareTo("name") == 0)
        {
          e.ImageIndex = 0;
        }
      }

      catch(Exception ex)
      {
        ProtocolSender.Instance.LogException(ex, Infrastructure);
      }
    }

    protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
    {
      try
      {
        base.CellValueNeeded(sender, e);

        if(DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.CompareTo("name") == 0)
          e.Value = "       " + e.Value;

        else if(DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.CompareTo("pricelist") == 0)
        {
          if(((BusinessLayer.AccountGroup)DataCollection[e.RowIndex]).PriceList == null)
            e.Value = Infrastructure.LanguageManager.GetString(421);
          else
            e.Value = ((BusinessLayer.AccountGroup)DataCollection[e.RowIndex]).PriceList.ISObject.TextID;
        }
        else if(DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.CompareTo("type") == 0)
        {
          switch(((BusinessLayer.AccountGroup)DataCollection[e.RowIndex]).Type)
          {
            case (int)BusinessLayer.AccountGroup.EnumAccountGroupType.STANDARD:
              e.Value = Infrastructure.LanguageManager.GetString(418);
              break;
            case (int)BusinessLayer.AccountGroup.EnumAccountGroupType.PRICEACCOUNT:
              e.Value = Infrastructure.LanguageManager.GetString(419);
              break;
            case (int)BusinessLayer.AccountGroup.EnumAccountGroupType.ACCESSGROUP:
              e.Value = this.getText("EnumAccountGroupType.ACCESSGROUP");
              break;
          }
        }
      }

      catch(Exception ex)
      {
        ProtocolSender.Instance.LogException(ex, Infrastructure);
      }
    }
  }
}
