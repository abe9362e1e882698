/*
 * Removes the current object from the database through the configured delete procedure, in a
 * blocking and an awaitable form that follow the same sequence. Each resolves the procedure name
 * and key label. It opens the personal data key when data protection and encryption are both on,
 * runs the delete for the long or int key, and closes the key in a finally block. The result is
 * checked only after the key is closed. Success notifies the event listener, marks the object
 * unchanged and deleted, and drops it from the cache; any other result becomes an exception
 * carrying the procedure, key label and result.
 */
using System;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BaseBusinessObject : Quaretix.InShop.Modules.IInShopItem
    {
        #region delete unit

        /// <summary>
        /// Deletes by the key type declared in Attributes. On success the cache is cleared and the
        /// object is marked deleted. On failure it throws with the procedure details.
        /// </summary>
        protected virtual void Delete (bool ForceDelete)
        {
            BaseModule objModule = Get_Module ();
            string ProcedureName = GetProcedureName ( Quaretix.InShop.MicroCore.EnumProcedureTypes.delete.ToString () );
            string PrimaryKeyLabel = GetPrimaryKeyLabel ();

            bool keyOpened = false;
            string keyName = "PersonalDataKey";
            string certName = "PersonalDataCert";

            // Unlike loading, only data protection decides here whether the key is opened, not the
            // encryption flags.
            if ( _Config.IsDataProtection && _BusinessCore.IsDataEncrypted )
            {
                _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                keyOpened = true;
            }

            RESULT_STATE Result;

            // The finally block closes the key even when the delete request throws, and only when
            // this call opened it.
            try
            {
                if ( Attributes.IsLongPrimaryKey )
                    Result = objModule.DeleteObjectRequest (Attributes.GetLongPrimaryKey (), ForceDelete, ProcedureName, PrimaryKeyLabel);
                else
                    Result = objModule.DeleteObjectRequest (Attributes.GetPrimaryKey (), ForceDelete, ProcedureName, PrimaryKeyLabel);

            }
            finally
            {
                if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
            }

            if ( Result == RESULT_STATE.result_ok )
            {
                // The delete listener is notified only after the database reports success.
                if ( _BusinessCore.EventListenerEnabled ) _BusinessCore.EventListener.OnDeleteItem (PrimaryKey, GetConfig().SqlTable);
                // The listener call above runs first. If it throws, the object keeps its save
                // state, is not marked deleted and stays in the cache.
                _SaveState = EnumSaveState.UNCHANGED;

                _IsDeleted = true;

                RemoveFromCache ();
            }
            else
            {
                // Data.Add throws on a duplicate name, so this relies on the returned exception
                // not already holding these three entries.
                Exception locException = _BusinessCore.GetExceptionByResult (Result, objModule.LastException);
                locException.Data.Add ("procedure", ProcedureName);
                locException.Data.Add ("primaryKeyLabel", PrimaryKeyLabel);
                locException.Data.Add ("result", Result.ToString ());
                throw locException;
            }
        }

        /// <summary>
        /// Async delete. int keys use the synchronous DeleteObjectRequest. Like Delete, this
        /// sets _IsDeleted on success.
        /// </summary>
        protected virtual async System.Threading.Tasks.Task DeleteAsync (bool ForceDelete)
        {
            BaseModule module = Get_Module ();
            string procedure = GetProcedureName (
                Quaretix.InShop.MicroCore.EnumProcedureTypes.delete.ToString ());
            string PrimaryKeyLabel = GetPrimaryKeyLabel ();

            bool keyOpened = false;
            string keyName = "PersonalDataKey";
            string certName = "PersonalDataCert";

            if ( _Config.IsDataProtection && _BusinessCore.IsDataEncrypted )
            {
                _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                keyOpened = true;
            }

            RESULT_STATE result;

            try
            {
                // Long keys await the module's async delete. Int keys block on the synchronous
                // call, so on that path the returned task is already complete when the method
                // returns.
                if ( Attributes.IsLongPrimaryKey )
                    result =
                        await
                            module.DeleteObjectRequestAsync (Attributes.GetLongPrimaryKey (), ForceDelete, procedure,
                                PrimaryKeyLabel);
                else
                    result = module.DeleteObjectRequest (Attributes.GetPrimaryKey (), ForceDelete, procedure,
                        PrimaryKeyLabel);
            }
            finally
            {
                if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
            }

            // Handled as in Delete: the key is already closed before this check, and the listener
            // runs before the cache entry is removed.
            if ( result == RESULT_STATE.result_ok )
            {
                if ( _BusinessCore.EventListenerEnabled ) _BusinessCore.EventListener.OnDeleteItem (PrimaryKey, GetConfig ().SqlTable);
                _SaveState = EnumSaveState.UNCHANGED;

                _IsDeleted = true;

                RemoveFromCache ();
            }
            else
            {
                Exception E = _BusinessCore.GetExceptionByResult (result, module.LastException);

                // E carries the same context names as in Delete, so callers can read either
                // exception the same way.
                E.Data.Add ("procedure", procedure);
                E.Data.Add ("primaryKeyLabel", PrimaryKeyLabel);
                E.Data.Add ("result", result.ToString ());

                throw E;
            }
        }

        #endregion
    }
}
