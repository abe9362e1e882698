using System;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using System.Data;
using Quaretix.InShop.Misc.Profiling;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Tabulka chyb importu.
    /// </summary>
    /// <remarks>
    /// Instance se vytváří pro každý jeden import.
    /// </remarks>
    public sealed class ImportErrorTable
    {
        /// <summary>
        /// Pro odkaz na busines core.
        /// </summary>
        private BusinessCore _Core;
        /// <summary>
        /// ID importu.
        /// </summary>
        private string _ImportID;
        /// <summary>
        /// Pro synhronizaci volaní Create/Destroy.
        /// </summary>
        private object _SyncRoot = new object();
        /// <summary>
        /// Označuje že tabulka je vytvořena.
        /// </summary>
        private bool _TableCreated = false;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="Core">Business Core.</param>
        /// <param name="ImportID">ID importu.</param>
        /// <remarks>
        /// <para>
        /// Po vytvoření instance je třeba vytvořit příslušnou databázovou tabulku zavoláním metody Create. Pro odstranění tabulky je pak třeba zavolat metodu Destroy.
        /// </para>
        /// <para>
        /// sp_create_import_table vytváří tabulku pro import na serveru, sp_create_import_table_client tabulku pro import na klientovi.
        /// </para>
        /// </remarks>
        public ImportErrorTable(BusinessCore Core, string ImportID)
        {
            // Core is dereferenced by every later call, so a missing core fails here instead of at
            // Create; ImportID is not checked and may be null.
            if (Core == null)
            {
                throw (new ArgumentNullException("Core"));
            }

            _Core = Core;
            _ImportID = ImportID;
        }

        /// <summary>
        /// Vytvoření tabulky.
        /// </summary>
        public void Create()
        {
            // The lock together with _TableCreated makes Create idempotent: a second call, even
            // from another thread, issues no second create procedure.
            lock (_SyncRoot)
            {
                if (!_TableCreated)
                {
                    //vytvoření tabulky chyb importu
                    if (_Core.ServerMode)
                    {
                        // Server mode gets one table per import, named after _ImportID; ReadErrors
                        // and Destroy rebuild the same name as tab_import_errors_ followed by the
                        // import ID.
                        _Core.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_create_import_table", new SqlParameter("@name", _ImportID));    
                    }
                    else
                    {
                        // On the client the table is either one shared tab_import_errors or, with
                        // UseClientIDForImportTables, one per client keyed by ClientID;
                        // ReadErrors, Destroy and WriteError must choose the same branch.
                        if (!_Core.UseClientIDForImportTables)
                        {
                            _Core.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_create_import_table_client", new SqlParameter("@name", _ImportID));
                        }
                        else
                        {
                            _Core.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_create_import_table_client_ex"
                                , new SqlParameter("@name", _ImportID)
                                , new SqlParameter("@ClientID", _Core.ClientID));
                        }
                    }

                    // Set only after the procedure returns, so a failed create leaves the flag
                    // false and Destroy will not try to drop a table that was never made.
                    _TableCreated = true;
                }
            }
        }

        /// <summary>
        /// Načte chyby
        /// </summary>
        /// <returns></returns>
        public DataTable ReadErrors()
        {
            // Reading does not check _TableCreated, so calling it before Create or after Destroy
            // queries a table that may not exist.
            if (_Core.ServerMode)
            {
                DataSet ds = _Core.DBEngineMod.ExecuteDataset(CommandType.Text, "SELECT * FROM [tab_import_errors_" + EscapeName(_ImportID) + "]");
                return ds.Tables[0];
            }
            else
            {
                if (!_Core.UseClientIDForImportTables)
                {
                    DataSet ds = _Core.DBEngineMod.ExecuteDataset(CommandType.Text, "SELECT * FROM [tab_import_errors]");
                    return ds.Tables[0];
                }
                else
                {
                    DataSet ds = _Core.DBEngineMod.ExecuteDataset(CommandType.Text, "SELECT * FROM [tab_import_errors_" + EscapeName(_Core.ClientID) + "]");
                    return ds.Tables[0];
                }
            }

        }

        /// <summary>
        /// Zahození tabulky.
        /// </summary>
        public void Destroy()
        {
            lock (_SyncRoot)
            {
                if (_TableCreated)
                {
                    // The drop mirrors the create branches; if ServerMode or
                    // UseClientIDForImportTables change between Create and Destroy, a different
                    // table name is dropped.
                    if (_Core.ServerMode)
                        _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "DROP TABLE [tab_import_errors_" + EscapeName(_ImportID) + "]");
                    else
                    {
                        if (!_Core.UseClientIDForImportTables)
                        {
                            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "DROP TABLE [tab_import_errors]");
                        }
                        else
                        {
                            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "DROP TABLE [tab_import_errors_" + EscapeName(_Core.ClientID) + "]");
                        }
                    }

                    _TableCreated = false;
                }
            }
        }

        /// <summary>
        /// Upraví hodnotu pro použití uvnitř hranatých závorek v názvu tabulky.
        /// </summary>
        private static string EscapeName(object value)
        {
            // Doubling ] keeps the value inside the [ ] quoted identifier: an ID of a]b yields
            // [tab_import_errors_a]]b], which the server reads as the name tab_import_errors_a]b.
            return Convert.ToString(value).Replace("]", "]]");
        }

        /// <summary>
        /// Zapisuje chybu importu do tabulky chyb.
        /// </summary>
        /// <param name="e">Chyba.</param>
        /// <param name="externalid">ExternalID záznamu, který se nepodařilo naimportovat.</param>
        /// <param name="ISObjectType">ISObjectType záznamu.</param>
        /// <param name="Action">Akce.</param>
        /// <param name="ProtocolIdentity">ID protokolu</param>
        public void WriteError(Exception e, string externalid, int ISObjectType, string Action, string ProtocolIdentity)
        {
            string ErrorDescription = StaticFunctions.ExceptionsToString(e, true, true, false);

            // Eight shared parameters; the client-ID variant adds @ClientID as a ninth in the last
            // slot.
            int parCount = 8;
            if (_Core.ServerMode == false && _Core.UseClientIDForImportTables == true)
            {
                parCount = parCount + 1;
            }

            SqlParameter[] parameters = new SqlParameter[parCount];

            parameters[0] = new SqlParameter("@strExternalID",externalid);
            parameters[1] = new SqlParameter("@intISObjectType",ISObjectType);
            // Every row written here carries import state -1.
            parameters[2] = new SqlParameter("@importstate", -1);
            parameters[3] = new SqlParameter("@strError",e.GetType().Name);
            // Quotes are doubled although the value is passed as a parameter, so the stored text
            // contains '' wherever the exception text had '.
            parameters[4] = new SqlParameter("@strErrorDescription",ErrorDescription.Replace("'", "''") );
            parameters[5] = new SqlParameter("@strAction", Action);
            parameters[6] = new SqlParameter("@ExchangeID", _Core.ExchangeID);
            parameters[7] = new SqlParameter("@ProtocolIdentity", ProtocolIdentity);

            string strP = "sp_insert_import_error_client";
            if (_Core.ServerMode)
            {
                strP = "sp_insert_import_error";
            }
            else
            {
                if (_Core.UseClientIDForImportTables == true)
                {
                    // parCount - 1 is index 8 only in this branch; in the other modes the array
                    // holds exactly the eight parameters above.
                    parameters[parCount - 1] = new SqlParameter("@ClientID", _Core.ClientID);

                    strP = "sp_insert_import_error_client_ex";
                }
            }

            // The procedure is chosen with the same ServerMode and UseClientIDForImportTables
            // tests used by Create, so the row lands in the table Create made.
            _Core.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, strP, parameters);
        }

    }
}
