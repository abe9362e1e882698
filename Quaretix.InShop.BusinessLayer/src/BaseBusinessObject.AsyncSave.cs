/*
 * Saves a business object asynchronously inside a database transaction, falling back to the
 * synchronous Save when the object does not implement ISaveAsyncBusinessObject. It runs the
 * before-save trigger, then either deletes or writes attributes depending on the save state, then
 * runs the after-save trigger. It commits only when its own StartTransaction call returned true,
 * so a save started inside another save shares the outer transaction. BaseObjectComparer orders or
 * matches objects by one reflected property.
 */
using System;
using System.Threading.Tasks;
using System.Data;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BaseBusinessObject: IInShopItem
    {
        public async Task SaveAsync(bool CheckVersion)
        {
            if (!(this is ISaveAsyncBusinessObject))
            {
                Save(CheckVersion);
                return;
            }

            // A call made while this object is already saving returns without doing anything; the
            // flag is cleared in finally, even on failure.
            if (_saving)
                return;

            var transaction = StartTransaction();
            _saving = true;

            try
            {
                // A state that is already recorded is kept, so only the state from before the
                // first attempt is remembered.
                if (!_origSaveState.HasValue)
                    _origSaveState = _SaveState;

                RegisterInnerObjects();
                await Trigger_BeforeSaveAsync(CheckVersion);

                // Both deletion states go to DeleteAsync, and FORCEDELETED passes true.
                if (_SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED)
                    await DeleteAsync(_SaveState == EnumSaveState.FORCEDELETED);
                else
                {
                    await BeforeSaveAttrsAsync();
                    await SaveAttrsAsync(CheckVersion);
                }

                await Trigger_AfterSaveAsync(CheckVersion);

                if (transaction)
                {
                    _BusinessCore.DBEngineMod.CommitTransaction();

                    if (_BusinessCore.IsCacheRemovingDelayed)
                        _BusinessCore.DoDelayedCacheRemoving();

                    // Walks the change list from the end, confirming entries until it meets one
                    // already confirmed. With five entries where index 2 is confirmed, indices 4
                    // and 3 are marked and the loop stops at 2.
                    if (_BusinessCore.ChangeObjects != null)
                        for (int i = _BusinessCore.ChangeObjects.Count - 1; i > -1; i--)
                        {
                            if (_BusinessCore.ChangeObjects[i].IsConfirmed)
                                break;
                            _BusinessCore.ChangeObjects[i].IsConfirmed = true;
                        }
                }

                OnSave?.Invoke(PrimaryKey);
            }
            catch (Exception ex)
            {
                var innerEx = ex;
                RestoreSaveState();
                CleanInnerObjectsList();

                // The rollback runs before the error is logged, and throw rethrows the original
                // exception with its stack.
                _BusinessCore.DBEngineMod.RollbackTransaction();

                await _BusinessCore.MicroCore.WriteErrorAsync(innerEx.GetBaseException(), 1);

                throw;
            }
            finally
            {
                // Only the call that opened the transaction clears the inner-object list and
                // resets MainSavingObject, and it resets it only when this object holds it.
                if (transaction)
                {
                    CleanInnerObjectsList();

                    if (_BusinessCore.MainSavingObject == this)
                        _BusinessCore.MainSavingObject = null;
                }

                _saving = false;
            }
        }

        public delegate void ChangeStateHandler(int Key);
        public interface IIdentity
        {
            bool Compare(BaseBusinessObject.IIdentity Identity);
        }
    }

    /// <summary>
    /// Compares objects by the property in pInfo, which must be set before any comparison.
    /// </summary>
    class BaseObjectComparer : IComparer
    {
        public PropertyInfo pInfo = null;

        public int Compare(object x, object y)
        {
            var objValX = pInfo.GetValue(x, null);
            var objValY = pInfo.GetValue(y, null);

            return CompareParams(objValX, objValY);
        }

        /// <summary>
        /// Compares one object's property value against a raw value of the same property type.
        /// </summary>
        public int CompareToValue(object x, object value)
        {
            var objValX = pInfo.GetValue(x, null);

            return CompareParams(objValX, value);
        }

        /// <summary>
        /// Unlisted property types compare as equal. Double and Decimal values are compared directly, so
        /// 1.5 against 1.2 gives a positive result and 1.2 against 1.5 a negative one.
        /// </summary>
        public int CompareParams(object oX, object oY)
        {
            var oPropInfo = pInfo.PropertyType;

            if (oPropInfo == typeof(string))
                return string.Compare((string)oX, (string)oY, true);
            else if (oPropInfo == typeof(DateTime))
                return DateTime.Compare((DateTime)oX, (DateTime)oY);
            else if (oPropInfo == typeof(Int32))
                return ((Int32)oX - (Int32)oY);
            else if (oPropInfo == typeof(Int16))
                return ((Int16)oX - (Int16)oY);
            else if (oPropInfo == typeof(Double))
                return ((Double)oX).CompareTo((Double)oY);
            else if (oPropInfo == typeof(Decimal))
                return Decimal.Compare((Decimal)oX, (Decimal)oY);
            else
                return 0;
        }

    }
}
