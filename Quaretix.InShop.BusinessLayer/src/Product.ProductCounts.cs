/*
 * Keeps precalculated database counters in step when a product is saved: product counts per level,
 * per manufacturer within levels, and per property and property text value in levels, along with
 * inherited level links and cached final prices. Each counter moves as a pair, subtracting with
 * the product's previous state (-1) and adding with its current state (+1). An insert skips the
 * subtraction and a delete skips the addition. The previous-state members (_prevInlevels,
 * PrevForbidden, PrevHidden, _prevIDManufacturer, the Prev picture names) must still hold their
 * pre-edit values when these methods run. Each synchronous method has an async twin that follows
 * the same steps, and any step that runs past a time threshold writes its duration to the database
 * log.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.DatabaseLayer;

using System.Data.Common;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer{
	public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
	{
    /// <summary>
    /// Removes cached final prices, for both products and product parts, of every product whose
    /// intIDISObject matches. It does nothing unless the id is positive and
    /// PriceModule.IsFinalProductPricesInDBEnabled is set.
    /// </summary>
    public static void InvalidateFinalProductPricesByISObject(DBEngine dbEngine, int IDISObject)
    {
        if (IDISObject > 0 && PriceModule.IsFinalProductPricesInDBEnabled)
        {
            // Both deletes go in one batch with one shared parameter. Each IF OBJECT_ID guard
            // turns its delete into a no-op when that cache table is not present in the database.
            string cmd =
                "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL Delete dbo.FinalProductPrices from dbo.FinalProductPrices INNER JOIN dbo.Product ON Product.intIDProduct = FinalProductPrices.intIDProduct where intIDISObject=@intIDISObject; \n" +
                "IF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL Delete dbo.FinalProductPartPrices from dbo.FinalProductPartPrices INNER JOIN Product ON Product.intIDProduct = FinalProductPartPrices.intIDProduct where intIDISObject=@intIDISObject; \n";

            dbEngine.ExecuteNonQuery(CommandType.Text, cmd, new SqlParameter("@intIDISObject", IDISObject));

        }
    }

    /// <summary>
    /// Async twin of InvalidateFinalProductPricesByISObject, sending the same two guarded deletes
    /// in one batch under the same id and module checks.
    /// </summary>
    public async static Task InvalidateFinalProductPricesByISObjectAsync(DBEngine dbEngine, int IDISObject)
    {
        if (IDISObject > 0 && PriceModule.IsFinalProductPricesInDBEnabled)
        {
            string cmd =
                "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL Delete dbo.FinalProductPrices from dbo.FinalProductPrices INNER JOIN dbo.Product ON Product.intIDProduct = FinalProductPrices.intIDProduct where intIDISObject=@intIDISObject; \n" +
                "IF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL Delete dbo.FinalProductPartPrices from dbo.FinalProductPartPrices INNER JOIN Product ON Product.intIDProduct = FinalProductPartPrices.intIDProduct where intIDISObject=@intIDISObject; \n";

            await dbEngine.ExecuteNonQueryAsync(CommandType.Text, cmd, new SqlParameter("@intIDISObject", IDISObject));
        }
    }

    /// <summary>
    /// Deletes the stored files of replaced images for four slots: picture, thumbnail, ID picture
    /// and ID thumbnail. The as-cast gives null when no remover is registered for Product or the
    /// remover lacks IProductPictureRemover, and then nothing is removed.
    /// </summary>
    private void removeUnusedPictures()
    {
	    var fileRemover = _BusinessCore.GetFileRemover(typeof(Product)) as IProductPictureRemover;
	    
	    if (fileRemover != null) 
	    {
        // Comparison ignores case, so PrevPicture "a.JPG" against Picture "a.jpg" gives 0 and no
        // file is removed. The previous name is cleared after removal so a repeated call finds
        // nothing left to delete.
        if (!string.IsNullOrEmpty(this.PrevPicture) && string.Compare(this.PrevPicture, this.Picture,true) != 0)
        {
          fileRemover.RemovePicture(this, this.PrevPicture, BusinessCore.EnumProductPicture.PICTURE);
          this.PrevPicture = string.Empty;
        }

        if (!string.IsNullOrEmpty(this.PrevThumbnail) && string.Compare(this.PrevThumbnail, this.Thumbnail, true) != 0)
        {
          fileRemover.RemovePicture(this, this.PrevThumbnail, BusinessCore.EnumProductPicture.THUMBNAIL);
          this.PrevThumbnail = string.Empty;
        }

        if (!string.IsNullOrEmpty(this.PrevIDPicture) && string.Compare(this.PrevIDPicture, this.IDPicture, true) != 0)
        {
          fileRemover.RemovePicture(this, this.PrevIDPicture, BusinessCore.EnumProductPicture.PICTUREID);
          this.PrevIDPicture = string.Empty;
        }

        if (!string.IsNullOrEmpty(this.PrevIDThumbnail) && string.Compare(this.PrevIDThumbnail, this.IDThumbnail, true) != 0)
        {
          fileRemover.RemovePicture(this, this.PrevIDThumbnail, BusinessCore.EnumProductPicture.THUMBNAILID);
          // Null and empty both pass the IsNullOrEmpty test above, so either value stops a second
          // removal of this thumbnail.
          this.PrevIDThumbnail = null;
        }
      }
    }
      
    #region override methods

    /// <summary>
    /// Product adds no names of its own here. The base list is copied into a new array and returned
    /// as it is.
    /// </summary>
    internal override string[] GetUpdatedProperties(string prefix)
    {
      List<string> list=new List<string>();
      string[] RetArr=null;
      
      list.AddRange( base.GetUpdatedProperties(prefix));

      RetArr= list.ToArray();

      return RetArr;
    }

    /// <summary>
    /// Also switches change logging on for the loaded product base, if one has been loaded;
    /// otherwise only the base class is switched on.
    /// </summary>
    public override void SetLogChangesEnabled()
    {
      base.SetLogChangesEnabled();

      if(this._ProductBase != null)
        _ProductBase.SetLogChangesEnabled();
    }
   
    /// <summary>
    /// Runs the sign-table stored procedure for this product's IDProduct. It logs the call's
    /// duration only when it exceeds 10 ms.
    /// </summary>
    private void UpdateSignTablesForProduct()
    {
      DateTime start = DateTime.Now;
      SqlParameter[] prms = new SqlParameter[] { new SqlParameter("@intIDProduct", this.IDProduct) };
      string cmd;

      cmd = "sp_UpdateSignTablesForProduct";
      this._BusinessCore.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, cmd, prms);

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        _BusinessCore.LogToDB("Product.UpdateSignTablesForProduct duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Async twin of UpdateSignTablesForProduct, using the same procedure and the same 10 ms
    /// logging threshold.
    /// </summary>
    private async Task UpdateSignTablesForProductAsync()
    {
      DateTime start = DateTime.Now;
      SqlParameter[] prms = new SqlParameter[] { new SqlParameter("@intIDProduct", this.IDProduct) };
      string cmd;

      cmd = "sp_UpdateSignTablesForProduct";
      await this._BusinessCore.DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.StoredProcedure, cmd, prms);

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        await _BusinessCore.LogToDBAsync("Product.UpdateSignTablesForProduct duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Rebuilds the inherited level rows (bitInherited=1) for this product, leaving its directly
    /// assigned rows untouched. Example: a product in level 7, whose ParentLevels are 3 and 1, gets
    /// inherited rows for 3 and 1 unless rows for those levels already exist.
    /// </summary>
    private void UpdateInheritedInlevels(EnumSaveState saveState, List<Level> currentInlevels)
    {
      DateTime start = DateTime.Now;
      string cmd;
      bool isAdding = (saveState == EnumSaveState.INSERTED);
      bool isDeleting = (saveState == EnumSaveState.DELETED || saveState == EnumSaveState.FORCEDELETED);

      // An inserted product has no rows yet, so the clearing delete is skipped. For edits and
      // deletes, every inherited row is removed first and then re-added from the current levels.
      if (!isAdding)
      {
        cmd = "Delete from dbo.inlevels where intIDProduct=@intIDProduct and bitInherited=1";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, cmd, new SqlParameter("@intIDProduct", IDProduct));
      }

      // A delete stops after the clearing step, so it neither re-inserts rows nor logs its
      // duration.
      if (!isDeleting)
      {
        List<Level> parentLevels = getUniqueParentsList(currentInlevels);

        if (parentLevels.Count > 0)
        {
          // Builds one batch with an IF NOT EXISTS guard per parent. The guard keeps a parent that
          // is also directly assigned from getting a second row.
          cmd = string.Empty;
          foreach (Level parent in parentLevels)
            cmd += "IF NOT EXISTS(Select * from dbo.Inlevels where intIDProduct=@intIDProduct and intIDLevel=" + parent.IDLevel.ToString() + ") INSERT INTO dbo.inlevels (intIDProduct, intIDLevel, bitInherited) VALUES (@intIDProduct, " + parent.IDLevel.ToString() + ", 1)  \n";

          _BusinessCore.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, cmd, new SqlParameter("@intIDProduct", IDProduct));
        }

        // Runs after the inserts so that the procedure sees the final set of level rows for this
        // product.
        cmd = "sp_UpdateInlevelsAttrs_ForProduct";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, cmd, new SqlParameter("@intIDProduct", IDProduct));
        
        TimeSpan tsdif = DateTime.Now - start;
        if (tsdif.TotalMilliseconds > 10)
          _BusinessCore.LogToDB("Product.UpdateInheritedInlevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
      }
    }
    /// <summary>
    /// Async twin of UpdateInheritedInlevels, with the same order of steps and the same handling of
    /// insert and delete.
    /// </summary>
    private async Task UpdateInheritedInlevelsAsync(EnumSaveState saveState, List<Level> currentInlevels)
    {
      DateTime start = DateTime.Now;
      string cmd;
      bool isAdding = (saveState == EnumSaveState.INSERTED);
      bool isDeleting = (saveState == EnumSaveState.DELETED || saveState == EnumSaveState.FORCEDELETED);

      if (!isAdding)
      {
          cmd = "Delete from dbo.inlevels where intIDProduct=@intIDProduct and bitInherited=1";
          await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.Text, cmd, new SqlParameter("@intIDProduct", IDProduct));
      }

      if (!isDeleting)
      {
        List<Level> parentLevels = getUniqueParentsList(currentInlevels);

        if (parentLevels.Count > 0)
        {
          cmd = string.Empty;
          foreach (Level parent in parentLevels)
              cmd += "IF NOT EXISTS(Select * from dbo.Inlevels where intIDProduct=@intIDProduct and intIDLevel=" + parent.IDLevel.ToString() + ") INSERT INTO dbo.inlevels (intIDProduct, intIDLevel, bitInherited) VALUES (@intIDProduct, " + parent.IDLevel.ToString() + ", 1)  \n";

          await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.Text, cmd, new SqlParameter("@intIDProduct", IDProduct));
        }

        cmd = "sp_UpdateInlevelsAttrs_ForProduct";
        await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.StoredProcedure, cmd, new SqlParameter("@intIDProduct", IDProduct));
        
        TimeSpan tsdif = DateTime.Now - start;
        if (tsdif.TotalMilliseconds > 10)
          await _BusinessCore.LogToDBAsync("Product.UpdateInheritedInlevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
      }
    }

    /// <summary>
    /// Adds this product to every counter as if newly inserted. Property changes are forced on, the
    /// previous dictionaries are null and the level list is read from Inlevels.
    /// </summary>
    public void UpdatePrecalculatedProductCountsForInsert()
    {
      this.UpdatePrecalculatedProductCounts(EnumSaveState.INSERTED, true, null, null, null);
    }

    /// <summary>
    /// The order matters because updateProductCountInLevel chooses the preview procedure from
    /// ISObject.IsDraft. The removal runs while the product is still a draft, so it comes off the
    /// preview counts. The addition runs after IsDraft is cleared, so it goes onto the published
    /// counts.
    /// </summary>
    protected override void PublishNewDraft()
    {
      bool temp = this._BusinessCore.UpdatePrecalculatedProductCounts;
      try
      {
        this.UpdatePrecalculatedProductCountsForDelete();
        this.ISObject.IsDraft = false;
        this.UpdatePrecalculatedProductCountsForInsert();
        // Save then runs with the core's UpdatePrecalculatedProductCounts flag off. The finally
        // block restores the earlier flag value even if Save throws.
        this._BusinessCore.UpdatePrecalculatedProductCounts = false;
        this.Save();
      }
      finally
      {
        this._BusinessCore.UpdatePrecalculatedProductCounts = temp;
      }
    }
              
    /// <summary>
    /// Applies one save to every counter. It first updates property and text value usage, then
    /// level counts, then manufacturer counts. Example: an edit that moves the product from levels
    /// {2,5} to {2,6}, with manufacturer 9 unchanged, subtracts 1 in 2, 5 and their parents, adds 1
    /// in 2, 6 and their parents, and does the same for manufacturer 9 in those levels.
    /// </summary>
    private void UpdatePrecalculatedProductCounts(EnumSaveState saveState, bool isPropsInLevelsChange, Dictionary<TwoInt, bool> prevPropertiesListInCategories, Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories, List<Level> currentInlevels)
    {
      DateTime start = DateTime.Now;
      bool isAdding = (saveState == EnumSaveState.INSERTED);
      bool isDeleting = (saveState == EnumSaveState.DELETED || saveState == EnumSaveState.FORCEDELETED);
      
      #region //update number of products, which use property and propertyTextValue in levels
      // Property usage is recomputed only when the caller reports a change, or on insert or
      // delete.
      if (isPropsInLevelsChange || isAdding || isDeleting)
      {
        updatePropertiesAndValuesUsedInLevels(saveState, prevPropertiesListInCategories, prevPropertyTextValueListInCategories);
      }
      #endregion update number of products, which use property and propertyTextValue in levels

      // When the caller supplies no list, the current levels come from Inlevels. A delete always
      // uses an empty list, so nothing is added back.
      if (currentInlevels == null)
      {
        if (!isDeleting)
          currentInlevels = getLevelList(this.Inlevels);
      }
      if (isDeleting)
        currentInlevels = new List<Level>();

      bool isInlevelsChanged = false;
      // Level sets are compared only for an edit with a captured previous list. Otherwise
      // isInlevelsChanged stays false, and only the forbidden or hidden flags can trigger an
      // edit's recount.
      if (_prevInlevels != null && !isAdding && !isDeleting)
      {
        isInlevelsChanged = !IsEqualLevelList(currentInlevels, _prevInlevels);
      }

      #region product count in inlevels
      if (
          (isInlevelsChanged || _IsForbiddenChanged || _IsHiddenChanged)
          || isAdding || isDeleting)
      {
        if (!isAdding)
        {
          // With no captured previous list, the subtraction uses the current levels. The -1 and +1
          // then land on the same levels, and only the enabled and visible parts can differ.
          if (_prevInlevels != null)
            this.updateProductCountInLevels(_prevInlevels, -1);
          else
            this.updateProductCountInLevels(currentInlevels, -1);
        }
        if (!isDeleting)
          this.updateProductCountInLevels(currentInlevels, 1);
      }
      #endregion product count in inlevels

      #region product count in manufacturer inlevels
      // When the manufacturer is unchanged, its counts move under the same triggers as the level
      // counts, and only when the product has a manufacturer (id > 0).
      if (!_IsManufacturerChanged )
      {
        if ((
          (isInlevelsChanged || _IsForbiddenChanged || _IsHiddenChanged)
          || isAdding || isDeleting)
          && this.IDManufacturer > 0)//not changed
        {
          if (!isAdding)
          {
            if (_prevInlevels != null)
              updateManufacturerUsedInLevels(this.IDManufacturer, _prevInlevels, -1);
            else
              updateManufacturerUsedInLevels(this.IDManufacturer, currentInlevels, -1);
          }
          if (!isDeleting)
            updateManufacturerUsedInLevels(this.IDManufacturer, currentInlevels, 1);
        }
      }
      else
      {
        // When the manufacturer changed, the old one loses the product across the previous levels
        // and the new one gains it across the current levels. This runs whether or not the levels
        // changed.
        if (!isAdding)
        {
          if (this._prevIDManufacturer > 0)//prevManufact
          {
            if (_prevInlevels != null)
              updateManufacturerUsedInLevels(this._prevIDManufacturer, _prevInlevels, -1);
            else
              updateManufacturerUsedInLevels(this._prevIDManufacturer, currentInlevels, -1);
          }
        }
        if (!isDeleting && this.IDManufacturer > 0)//curManufact
          updateManufacturerUsedInLevels(this.IDManufacturer, currentInlevels, 1);
      }
      #endregion  product count in manufacturer inlevels

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        _BusinessCore.LogToDB("UpdatePrecalculatedProductCounts duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Async twin of UpdatePrecalculatedProductCounts, making the same decisions in the same order
    /// with awaited database calls.
    /// </summary>
    private async Task UpdatePrecalculatedProductCountsAsync(EnumSaveState saveState, bool isPropsInLevelsChange, Dictionary<TwoInt, bool> prevPropertiesListInCategories, Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories, List<Level> currentInlevels)
    {
      DateTime start = DateTime.Now;
      bool isAdding = (saveState == EnumSaveState.INSERTED);
      bool isDeleting = (saveState == EnumSaveState.DELETED || saveState == EnumSaveState.FORCEDELETED);

      #region //update number of products, which use property and propertyTextValue in levels
      if (isPropsInLevelsChange || isAdding || isDeleting)
      {
        await updatePropertiesAndValuesUsedInLevelsAsync(saveState, prevPropertiesListInCategories, prevPropertyTextValueListInCategories);
      }
      #endregion update number of products, which use property and propertyTextValue in levels

      if (currentInlevels == null)
      {
        if (!isDeleting)
          currentInlevels = this.getLevelList(this.Inlevels);
      }
      if (isDeleting)
        currentInlevels = new List<Level>();

      bool isInlevelsChanged = false;
      if (_prevInlevels != null && !isAdding && !isDeleting)
      {
        isInlevelsChanged = !IsEqualLevelList(currentInlevels, _prevInlevels);
      }

      #region product count in inlevels
      if (
          (isInlevelsChanged || _IsForbiddenChanged || _IsHiddenChanged)
          || isAdding || isDeleting)
      {
        if (!isAdding)
        {
          if (_prevInlevels != null)
              await updateProductCountInLevelsAsync(_prevInlevels, -1);
          else
              await updateProductCountInLevelsAsync(currentInlevels, -1);
        }
        if (!isDeleting)
            await updateProductCountInLevelsAsync(currentInlevels, 1);
      }
      #endregion product count in inlevels

      #region product count in manufacturer inlevels
      if (!_IsManufacturerChanged )
      {
        if ((
          (isInlevelsChanged || _IsForbiddenChanged || _IsHiddenChanged)
          || isAdding || isDeleting)
          && this.IDManufacturer > 0)//not changed
        {
          if (!isAdding)
          {
            if (_prevInlevels != null)
                await updateManufacturerUsedInLevelsAsync(this.IDManufacturer, _prevInlevels, -1);
            else
                await updateManufacturerUsedInLevelsAsync(this.IDManufacturer, currentInlevels, -1);
          }
          if (!isDeleting)
              await updateManufacturerUsedInLevelsAsync(this.IDManufacturer, currentInlevels, 1);
        }
      }
      else
      {
        if (!isAdding)
        {
          if (this._prevIDManufacturer > 0)//prevManufact
          {
            if (_prevInlevels != null)
                await updateManufacturerUsedInLevelsAsync(this._prevIDManufacturer, _prevInlevels, -1);
            else
                await updateManufacturerUsedInLevelsAsync(this._prevIDManufacturer, currentInlevels, -1);
          }
        }
        if (!isDeleting && this.IDManufacturer > 0)//curManufact
            await updateManufacturerUsedInLevelsAsync(this.IDManufacturer, currentInlevels, 1);
      }
      #endregion  product count in manufacturer inlevels

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        await _BusinessCore.LogToDBAsync("UpdatePrecalculatedProductCounts duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Compares the two lists as sets of IDLevel values, ignoring order. Duplicates are not checked
    /// against each other: [1,1,2] and [1,2,2] have equal counts and every ID of the first is found
    /// in the second, so they compare equal.
    /// </summary>
    private bool IsEqualLevelList(List<Level> list1, List<Level> list2)
    {
      if (list1.Count != list2.Count)
        return false;

      foreach (Level level in list1)
      {
        Level foundLevel = list2.Find(item => item.IDLevel == level.IDLevel);

        if (foundLevel == null)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Works out how the product's property and text value usage per category differs from the
    /// previous state. Only that difference is sent to the database.
    /// </summary>
    private void updatePropertiesAndValuesUsedInLevels(EnumSaveState saveState, Dictionary<TwoInt, bool> prevPropertiesListInCategories, Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories)
    {
      DateTime start = DateTime.Now;
      bool isAdding = (saveState == EnumSaveState.INSERTED);
      bool isDeleting = (saveState == EnumSaveState.DELETED || saveState == EnumSaveState.FORCEDELETED);

      Dictionary<TwoInt, bool> currPropertiesListInCategories;
      Dictionary<ThreeInt, ThreeInt> currPropertyTextValueListInCategories;
      Dictionary<TwoInt, int> difPropertiesListInCategories;
      Dictionary<ThreeInt, ThreeInt> difPropertyTextValueListInCategories;

      // An edit diffs the supplied previous dictionaries against the current ones as given.
      if (!isDeleting)
      {
        currPropertiesListInCategories = getUsedPropertiesListInCategories();
        currPropertyTextValueListInCategories = getUsedPropertyTextValueListInCategories();
        if (!isAdding)
        {
          difPropertiesListInCategories = getDifPropertiesListInCategories(prevPropertiesListInCategories, currPropertiesListInCategories);
          difPropertyTextValueListInCategories = getDifPropertyTextValueListInCategories(prevPropertyTextValueListInCategories, currPropertyTextValueListInCategories);
        }
        else
        {
          // An insert treats missing previous dictionaries as empty. The property difference is
          // still computed, but every current text value entry is passed on whole.
          if (prevPropertiesListInCategories == null)
            prevPropertiesListInCategories = new Dictionary<TwoInt, bool>();
          if (prevPropertyTextValueListInCategories == null)
            prevPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();

          difPropertiesListInCategories = getDifPropertiesListInCategories(prevPropertiesListInCategories, currPropertiesListInCategories);
          difPropertyTextValueListInCategories = currPropertyTextValueListInCategories;
        }
      }
      else
      {
        // A delete diffs the previous state against empty current dictionaries, so the result
        // covers every previous entry.
        currPropertiesListInCategories = new Dictionary<TwoInt, bool>();
        currPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();
        difPropertiesListInCategories = getDifPropertiesListInCategories(prevPropertiesListInCategories, currPropertiesListInCategories);
        difPropertyTextValueListInCategories = getDifPropertyTextValueListInCategories(prevPropertyTextValueListInCategories, currPropertyTextValueListInCategories);
      }
      // An empty difference means no change in usage, and the database call is skipped.
      if (difPropertiesListInCategories.Count > 0)
      {
        updatePropertiesUsedInLevels(difPropertiesListInCategories);
      }
      if (difPropertyTextValueListInCategories.Count > 0)
        this.updatePropertyTextValuesUsedInLevels(difPropertyTextValueListInCategories);

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        _BusinessCore.LogToDB("updatePropertiesAndValuesUsedInLevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }
    /// <summary>
    /// Async twin of updatePropertiesAndValuesUsedInLevels, with the same insert, edit and delete
    /// branches.
    /// </summary>
    private async Task updatePropertiesAndValuesUsedInLevelsAsync(EnumSaveState saveState, Dictionary<TwoInt, bool> prevPropertiesListInCategories, Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories)
    {
      DateTime start = DateTime.Now;
      bool isAdding = (saveState == EnumSaveState.INSERTED);
      bool isDeleting = (saveState == EnumSaveState.DELETED || saveState == EnumSaveState.FORCEDELETED);

      Dictionary<TwoInt, bool> currPropertiesListInCategories;
      Dictionary<ThreeInt, ThreeInt> currPropertyTextValueListInCategories;
      Dictionary<TwoInt, int> difPropertiesListInCategories;
      Dictionary<ThreeInt, ThreeInt> difPropertyTextValueListInCategories;

      if (!isDeleting)
      {
        currPropertiesListInCategories = getUsedPropertiesListInCategories();
        currPropertyTextValueListInCategories = getUsedPropertyTextValueListInCategories();
        if (!isAdding)
        {
          difPropertiesListInCategories = getDifPropertiesListInCategories(prevPropertiesListInCategories, currPropertiesListInCategories);
          difPropertyTextValueListInCategories = getDifPropertyTextValueListInCategories(prevPropertyTextValueListInCategories, currPropertyTextValueListInCategories);
        }
        else
        {
          if (prevPropertiesListInCategories == null)
            prevPropertiesListInCategories = new Dictionary<TwoInt, bool>();
          if (prevPropertyTextValueListInCategories == null)
            prevPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();

          difPropertiesListInCategories = getDifPropertiesListInCategories(prevPropertiesListInCategories, currPropertiesListInCategories);
          difPropertyTextValueListInCategories = currPropertyTextValueListInCategories;
        }
      }
      else
      {
        currPropertiesListInCategories = new Dictionary<TwoInt, bool>();
        currPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();
        difPropertiesListInCategories = getDifPropertiesListInCategories(prevPropertiesListInCategories, currPropertiesListInCategories);
        difPropertyTextValueListInCategories = getDifPropertyTextValueListInCategories(prevPropertyTextValueListInCategories, currPropertyTextValueListInCategories);
      }
      if (difPropertiesListInCategories.Count > 0)
      {
          await updatePropertiesUsedInLevelsAsync(difPropertiesListInCategories);
      }
      if (difPropertyTextValueListInCategories.Count > 0)
          await updatePropertyTextValuesUsedInLevelsAsync(difPropertyTextValueListInCategories);

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        await _BusinessCore.LogToDBAsync("updatePropertiesAndValuesUsedInLevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Returns each parent of the given levels once, leaving out any parent that is itself in the
    /// given list.
    /// </summary>
    private List<Level> getUniqueParentsList(List<Level> list)
    {
      return getUniqueLevelWithParentsList(list, true, null);
    }

    /// <summary>
    /// Works in two passes. The first records the IDs of the input levels that match levelType (a
    /// null levelType matches all), and adds those levels to the result only when onlyParents is
    /// false. The second adds each matching ParentLevels entry whose ID is not yet recorded.
    /// Example: input [7 (parents 3,1), 3 (parent 1)] with onlyParents gives [1], because 3 was
    /// recorded in the first pass and 1 is added only once.
    /// </summary>
    private List<Level> getUniqueLevelWithParentsList(List<Level> list, bool onlyParents, EnumLevelType? levelType)
    {
      Dictionary<int, bool> addedIDLevelList = new Dictionary<int, bool>();
      List<Level> resultList = new List<Level>();

      foreach (Level level in list)
      {
        if ((levelType == null || (short)levelType == level.Type) && !addedIDLevelList.ContainsKey(level.IDLevel))
        {
          addedIDLevelList.Add(level.IDLevel, true);
          if(!onlyParents)
            resultList.Add(level);
        }
      }

      foreach(Level l in list)
      {
        for (int i = 0; i < l.ParentLevels.Count; i++)
        {
          Level parent = l.ParentLevels[i];
          int idParent = parent.IDLevel;
          if ((levelType == null || (short)levelType == parent.Type) && !addedIDLevelList.ContainsKey(idParent))
          {
            if (!addedIDLevelList.ContainsKey(idParent))
            {
              resultList.Add(parent);
              addedIDLevelList.Add(idParent, true);
            }
          }
        }
      }

      return resultList;
    }

    /// <summary>
    /// Applies the change to each listed level with isParent false, then to each unique parent with
    /// isParent true. A parent shared by several listed levels therefore changes once. The three
    /// partial changes are worked out once from the flags. This method logs only above 100 ms.
    /// </summary>
    private void updateProductCountInLevels(List<Level> list, int change)
    {
      DateTime start = DateTime.Now;
      int EnabledChange = getEnabledProductsCountChange(change);
      int VisibleChange = getVisibleProductsCountChange(change);
      int AlwaysVisibleChange = getAlwaysVisibleProductsCountChange(change);

      foreach (Level level in list)
      {
        updateProductCountInLevel(level.IDLevel, false, change, EnabledChange, VisibleChange, AlwaysVisibleChange);
      }

      List<Level> parents = getUniqueParentsList(list);

      foreach (Level level in parents)
      {
        updateProductCountInLevel(level.IDLevel, true, change, EnabledChange, VisibleChange, AlwaysVisibleChange);
        
      }

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 100)
        _BusinessCore.LogToDB("updateProductCountInLevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Async twin of updateProductCountInLevels, with the same two passes and the same 100 ms
    /// threshold.
    /// </summary>
    private async Task updateProductCountInLevelsAsync(List<Level> list, int change)
    {
      DateTime start = DateTime.Now;
      int EnabledChange = getEnabledProductsCountChange(change);
      int VisibleChange = getVisibleProductsCountChange(change);
      int AlwaysVisibleChange = getAlwaysVisibleProductsCountChange(change);

      foreach (Level level in list)
      {
          await updateProductCountInLevelAsync(level.IDLevel, false, change, EnabledChange, VisibleChange, AlwaysVisibleChange);
      }

      List<Level> parents = getUniqueParentsList(list);

      foreach (Level level in parents)
      {
          await updateProductCountInLevelAsync(level.IDLevel, true, change, EnabledChange, VisibleChange, AlwaysVisibleChange);
      }

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 100)
        await _BusinessCore.LogToDBAsync("updateProductCountInLevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Same two passes as updateProductCountInLevels, but for one manufacturer's counts. No
    /// all-products count or parent flag is passed, so listed levels and parents get identical
    /// changes.
    /// </summary>
    private void updateManufacturerUsedInLevels(int idManufacturer, List<Level> list, int change)
    {
      DateTime start = DateTime.Now;
      int EnabledChange = getEnabledProductsCountChange(change);
      int VisibleChange = getVisibleProductsCountChange(change);
      int AlwaysVisibleChange = getAlwaysVisibleProductsCountChange(change);

      foreach (Level level in list)
      {
        updateManufacturerUsedInLevel(idManufacturer, level.IDLevel, EnabledChange, VisibleChange, AlwaysVisibleChange);
      }

      List<Level> parents = getUniqueParentsList(list);

      foreach (Level level in parents)
      {
        updateManufacturerUsedInLevel(idManufacturer, level.IDLevel, EnabledChange, VisibleChange, AlwaysVisibleChange);
      }

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        _BusinessCore.LogToDB("UpdateManufacturerUsedInLevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// Async twin of updateManufacturerUsedInLevels, with the same two passes and the same 10 ms
    /// logging threshold.
    /// </summary>
    private async Task updateManufacturerUsedInLevelsAsync(int idManufacturer, List<Level> list, int change)
    {
      DateTime start = DateTime.Now;
      int EnabledChange = getEnabledProductsCountChange(change);
      int VisibleChange = getVisibleProductsCountChange(change);
      int AlwaysVisibleChange = getAlwaysVisibleProductsCountChange(change);

      foreach (Level level in list)
      {
          await updateManufacturerUsedInLevelAsync(idManufacturer, level.IDLevel, EnabledChange, VisibleChange, AlwaysVisibleChange);
      }

      List<Level> parents = getUniqueParentsList(list);

      foreach (Level level in parents)
      {
          await updateManufacturerUsedInLevelAsync(idManufacturer, level.IDLevel, EnabledChange, VisibleChange, AlwaysVisibleChange);
      }

      TimeSpan tsdif = DateTime.Now - start;
      if (tsdif.TotalMilliseconds > 10)
        await _BusinessCore.LogToDBAsync("UpdateManufacturerUsedInLevels duration: " + tsdif.TotalMilliseconds.ToString() + " ms");
    }

    /// <summary>
    /// A removal (change &lt; 0) uses the previous forbidden flag and an addition uses the current
    /// one. Example: a product that was forbidden and is now allowed gives 0 on the -1 pass and +1
    /// on the +1 pass, so the enabled count rises by one while the all-products count nets zero.
    /// </summary>
    private int getEnabledProductsCountChange(int change)
    {
      if (change < 0)
      {
        if (this.PrevForbidden == false)
          return change;
        else
          return 0;
      }
      else
      {
        if (this.Forbidden == false)
          return change;
        else
          return 0;
      }
    }

    /// <summary>
    /// Counts as visible only when the product is neither forbidden nor hidden. A removal checks
    /// the previous flags and an addition checks the current ones.
    /// </summary>
    private int getVisibleProductsCountChange(int change)
    {
      if (change < 0)
      {
        if (!this.PrevForbidden && !this.PrevHidden)
          return change;
        else
          return 0;
      }
      else
      {
        if (!this.Forbidden && !this.Hidden)
          return change;
        else
          return 0;
      }
    }

    /// <summary>
    /// Also requires AGHidden to be false. AGHidden is read from its current value on both the
    /// removal and the addition side.
    /// </summary>
    private int getAlwaysVisibleProductsCountChange(int change)
    {
      if (change < 0)
      {
        if (!this.PrevForbidden && !this.PrevHidden && !this.AGHidden)
          return change;
        else
          return 0;
      }
      else
      {
        if (!this.Forbidden && !this.Hidden && !this.AGHidden)
          return change;
        else
          return 0;
      }
    }

    /// <summary>
    /// Sends all four changes for one level in a single stored procedure call. Draft products
    /// update the preview counters instead, so preview and published counts stay separate.
    /// </summary>
    private void updateProductCountInLevel(int idLevel, bool isParent, int AllChange, int EnabledChange, int VisibleChange, int AlwaysVisibleChange)
    {
      string cmd;
      SqlParameter[] prms = new SqlParameter[6];

      prms[0] = new SqlParameter("@intIDLevel", idLevel);
      prms[1] = new SqlParameter("@bitIsParent", isParent);
      prms[2] = new SqlParameter("@intAllChange", AllChange);
      prms[3] = new SqlParameter("@intEnabledChange", EnabledChange);
      prms[4] = new SqlParameter("@intVisibleChange", VisibleChange);
      prms[5] = new SqlParameter("@intAlwaysVisibleChange", AlwaysVisibleChange);

      cmd = "sp_UpdateProductCountInLevel_Modify";
      if (this.ISObject.IsDraft)
        cmd = "sp_UpdateProductCountInLevel_Modify_Preview";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, cmd, prms);
    }

    /// <summary>
    /// Async twin of updateProductCountInLevel, with the same six parameters and the same
    /// draft-based choice of procedure.
    /// </summary>
    private async Task updateProductCountInLevelAsync(int idLevel, bool isParent, int AllChange, int EnabledChange, int VisibleChange, int AlwaysVisibleChange)
    {
      SqlParameter[] prms = new SqlParameter[6];

      prms[0] = new SqlParameter("@intIDLevel", idLevel);
      prms[1] = new SqlParameter("@bitIsParent", isParent);
      prms[2] = new SqlParameter("@intAllChange", AllChange);
      prms[3] = new SqlParameter("@intEnabledChange", EnabledChange);
      prms[4] = new SqlParameter("@intVisibleChange", VisibleChange);
      prms[5] = new SqlParameter("@intAlwaysVisibleChange", AlwaysVisibleChange);

      string cmd = "sp_UpdateProductCountInLevel_Modify";
      if (this.ISObject.IsDraft) cmd = "sp_UpdateProductCountInLevel_Modify_Preview";
      await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.StoredProcedure, cmd, prms);
    }
    #endregion private methods
  }
};
