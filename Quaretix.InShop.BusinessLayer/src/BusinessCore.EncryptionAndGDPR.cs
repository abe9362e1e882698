/*
 * Manages encryption of personal data in SQL Server. It creates a key hierarchy of a master key, a
 * certificate and two AES_256 symmetric keys, and checks a candidate personal data key password by
 * decrypting a stored test value. It then drives encryption of existing data through stored
 * procedures, recording progress in the EncryptionStatus row and in EncryptionLog. Every use of
 * PersonalDataKey runs inside an OpenKey/CloseKey pair, which also takes and releases a named
 * lock. The same partial class also serves GDPR lookups and settings, cached lists of enabled
 * delivery and payment methods, picture file name ambiguity checkers, tracking of affected catalog
 * levels, and cached configuration flags.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Reflection;


using System.Threading.Tasks;

using System.Web.Configuration;
using System.Net.Mail;
using System.Security.Cryptography;

using System.Data;
using System.Data.SqlClient;
using System.Security;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using System.Data.Linq;
using System.Linq;

using System.Runtime.Caching;
using System.Configuration.Provider;
using Quaretix.InShop.Misc.Logging;
using System.Web.Hosting;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Resources;
using Quaretix.InShop.Misc.Exceptions;
using System.Web;
using System.Data.Common;
using Quaretix.InShop.Misc.Utils;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Reprezentuje obchodní jádro.
	/// </summary>
    public partial class BusinessCore
    {

        #region Data Encryption Keys Generate

        /// <summary>
        /// Creates the objects in dependency order, since each later statement needs the earlier
        /// one. The master key must exist before the certificate, and the certificate before the
        /// two symmetric keys that it protects. The first five statements then mark
        /// EncryptionStatus row 1 as generated and write a log row, all in one transaction. After
        /// the commit it opens PersonalDataKey and stores an encrypted test value, which
        /// getIsPersonalDataKeyPasswordValid later decrypts to check a password.
        /// </summary>
        private void GenerateDBPersonalDataKeys(string masterKeyPassword, string personalDataKeyPassword, string passwordHelp)
        {
            // The personal data password protects the certificate and is what later validation
            // tests, so an empty one is refused before any DDL runs. masterKeyPassword is not
            // checked here; a null value fails at its Replace call inside the try, which leads to
            // rollback and rethrow.
            if (string.IsNullOrEmpty(personalDataKeyPassword))
                throw new EEmptyPassword();

            string sql = "";
            // The key creation and the status and log rows below share one transaction, which is
            // committed before the key is opened for the test encryption.
            bool started = DBEngineMod.BeginTransaction();
            try
            {
                // The passwords are spliced into the DDL text, so single quotes are removed first.
                // For example, "ab'c" becomes "abc", and the master key is then protected by
                // "abc".
                sql = "CREATE MASTER KEY ENCRYPTION BY PASSWORD = '" + masterKeyPassword.Replace("'", "") + "'";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                // The placeholder is replaced with the quote-stripped personal data password, so
                // this password is what OpenKey must later supply to reach either symmetric key.
                sql = "CREATE CERTIFICATE PersonalDataCert ENCRYPTION BY PASSWORD = '<PERSONALDATAKEYPASSWORD>' WITH SUBJECT = 'PERSONAL DATA KEY PROTECTION' ".Replace("<PERSONALDATAKEYPASSWORD>", personalDataKeyPassword.Replace("'", ""));
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                sql = "CREATE SYMMETRIC KEY PersonalDataKey WITH ALGORITHM = AES_256 ENCRYPTION BY CERTIFICATE PersonalDataCert ";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                // ExchangeDataKey is protected by the same certificate as PersonalDataKey, so the
                // one personal data password unlocks both.
                sql = "CREATE SYMMETRIC KEY ExchangeDataKey WITH ALGORITHM = AES_256 ENCRYPTION BY CERTIFICATE PersonalDataCert ";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                // EncryptionStatus is addressed through the single row intID = 1. The password
                // help text is stored as given, through a parameter.
                sql = "Update dbo.EncryptionStatus Set bitKeysGenerated=1, strPasswordHelp=@passwordHelp where intID = 1";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@passwordHelp", passwordHelp));
                sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (1, 'Keys generated')";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@passwordHelp", passwordHelp));

                DBEngineMod.CommitTransaction();

                // The key must be open in the session for EncryptByKey with Key_Guid to produce a
                // value. The finally below closes it and releases its lock even if the update
                // fails.
                OpenKey("PersonalDataKey", "PersonalDataCert", personalDataKeyPassword);
                try
                {
                    // Stores the fixed plaintext "ABCDEFGHIJKL" encrypted under PersonalDataKey.
                    // getIsPersonalDataKeyPasswordValid compares its decryption against exactly
                    // this string, so both literals must stay identical.
                    sql = "Update dbo.EncryptionStatus Set strEncryptionTest=EncryptByKey(Key_Guid('PersonalDataKey'), N'ABCDEFGHIJKL') where intID = 1";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                    sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES ( 2, 'Test message encrypted in EncryptionStatus')";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                }
                finally
                {
                    CloseKey("PersonalDataKey");
                }
            }
            catch (Exception)
            {
                DBEngineMod.RollbackTransaction();
                throw;
            }
        }

        #endregion DATA ENCRYPTION KEYS GENERATE


        //----------------------------------------------

        #region PersonalDataKeyPassword

        public string PersonalDataKeyPassword
        {
            get
            {
                // The password is held by DBEngineMod, not by this object, so every reader of the
                // property sees the value stored there.
                return DBEngineMod.PersonalDataKeyPassword;
            }
            // A new value is accepted in three cases: nothing is stored yet, the same value is set
            // again, or the stored value fails validation while the new one passes. For example,
            // with a valid "x" stored, setting "y" throws ArgumentException; with an invalid "x"
            // stored and a valid "y", "y" replaces it. Each validity check opens the key against
            // the database. This setter does not touch the cached result of
            // IsPersonalDataKeyPasswordValid.
            set
            {
                // zamezi přepsání hesla, pokud je IsPersonalDataKeyPasswordValid == true a nezadáváme stejný string/heslo
                // nebo pokud heslo je platné a potřebuji ho přepsat
                if ((string.IsNullOrEmpty(DBEngineMod.PersonalDataKeyPassword) || (DBEngineMod.PersonalDataKeyPassword == value))
                     || ((!getIsPersonalDataKeyPasswordValid(DBEngineMod.PersonalDataKeyPassword)) && getIsPersonalDataKeyPasswordValid(value))
                    )
                {
                    DBEngineMod.PersonalDataKeyPassword = value;
                }
                else
                    throw new System.ArgumentException("Nelze přepsat již existující heslo");
            }
        }

        public bool IsPersonalDataKeyPasswordValid
        {
            get
            {
                // The first check result is cached in the nullable field, so later reads on this
                // instance skip the database round trip.
                if (!_isPersonalDataKeyPasswordValid.HasValue)
                {
                    _isPersonalDataKeyPasswordValid = getIsPersonalDataKeyPasswordValid(PersonalDataKeyPassword);
                }
                return _isPersonalDataKeyPasswordValid.Value;
            }
        }
        /// <summary>
        /// Opens PersonalDataKey with the candidate password, decrypts the test value in
        /// EncryptionStatus row 1, and returns true only when it equals the plaintext written at
        /// key generation. A decryption of NULL gives false. Every exception, whether from an empty
        /// password, a failing OpenKey or a missing row, is logged to EncryptionLog and turned into
        /// false.
        /// </summary>
        public bool getIsPersonalDataKeyPasswordValid(string personalDataKeyPassword)
        {
            try
            {
                // An empty password throws here only to reach the catch below, which logs it and
                // returns false.
                if (string.IsNullOrEmpty(personalDataKeyPassword))
                    throw new System.ArgumentNullException("Personal data key password is empty");

                OpenKey("PersonalDataKey", "PersonalDataCert", personalDataKeyPassword);
                try
                {
                    string sqlTest_PersonalDataKeyPassword = "Select TOP 1 convert(nvarchar(200), DecryptByKey(strEncryptionTest)) as TestDecrypted from dbo.EncryptionStatus where intID=1";
                    // The reader is disposed before the finally runs CloseKey, so the key is
                    // closed after the query has finished reading.
                    using (DbDataReader reader = DBEngineMod.ExecuteReader(CommandType.Text, sqlTest_PersonalDataKeyPassword))
                    {
                        if (reader.Read())
                        {
                            if (!reader.IsDBNull(0))
                            {
                                string PersonalDataTestDecrypted = reader.GetString(0);
                                // vraci true pokud se rovnaji
                                return PersonalDataTestDecrypted == "ABCDEFGHIJKL";
                            }
                            else
                                return false;
                        }
                        else
                            throw new System.Exception("Missing record in table EncryptionStatus");
                    }
                }
                finally
                {
                    // Runs on the early returns above as well, so every successful OpenKey here is
                    // matched by a CloseKey.
                    CloseKey("PersonalDataKey");
                }
            }
            catch (Exception ex)
            {
                string sqlError_PersonalDataKeyPassword = "Insert into dbo.EncryptionLog (intType, strMessage) VALUES (3, 'Error checking Personal data key password:'+@strMessage)";
                // The log insert is not wrapped in its own try, so a failure while writing the log
                // escapes this method instead of returning false.
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sqlError_PersonalDataKeyPassword, new SqlParameter("strMessage", ex.Message));

                // exception nebudeme házet, pouze NEplatný passworD!
                return false;
            }
        }


        #endregion PersonalDataKeyPassword


        //------------------------------------

        #region DATA ENCRYPTION ------------------------------

        public void EncryptData(string context)
        {
            // Encrypts the personal data in four stages, each a stored procedure called with the
            // key name and 0 and the timeout argument 30. Accounts, Addresses,
            // SubjectOptionalFields and News_Email run in that fixed order, and after each of the
            // first three intStatus advances to 2, 3 and 4. When all stages are done, intStatus
            // becomes 100 and the finished flags are set. On any failure the error is logged,
            // intStatus is reset to 0 and an EDataEncryptionError is thrown.
            try
            {
                // GetIsDataEncryptionFinished guards against a second run over data that is
                // already encrypted.
                if (GetIsDataEncryptionFinished())
                {
                    throw new EDataEncryptionError("Data already encrypted");
                }

                string sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Zahajuji sifrovani dat: " + context));

                string personalDataKeyName = "PersonalDataKey";
                string personalDataCerteName = "PersonalDataCert";

                // The flag becomes true only after OpenKey has returned, so the finally does not
                // close a key that was never opened.
                bool personalDataKeyOpen = false;
                bool encryptionError = true;

                // Uses the password held by DBEngineMod through PersonalDataKeyPassword. If
                // OpenKey fails, control goes straight to the outer catch.
                OpenKey(personalDataKeyName, personalDataCerteName, this.PersonalDataKeyPassword);
                personalDataKeyOpen = true;
                try
                {
                    // bitDataEncrypted is set to 1 at the start, before any procedure runs. The
                    // statement has no WHERE clause, so it updates every EncryptionStatus row.
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=1, datEncryptionStart=GetDate(), bitDataEncrypted=1");

					DBEngineMod.ExecuteSPWithTimeout("spEncrypt_Accounts", 30, new object[] { personalDataKeyName, 0 });

                    sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani Accounts dokonceno"));
                    // intStatus records the last completed stage, 2 after Accounts, 3 after
                    // Addresses and 4 after SubjectOptionalFields. On failure the catch sets it
                    // back to 0, so partial progress is not kept in this column.
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=2");

					DBEngineMod.ExecuteSPWithTimeout("spEncrypt_Addresses", 30, new object[] { personalDataKeyName, 0 });

                    sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani Addresses dokonceno"));
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=3");

					DBEngineMod.ExecuteSPWithTimeout("spEncrypt_SubjectOptionalFields", 30, new object[] { personalDataKeyName, 0 });

                    sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani SubjectOptionalFields dokonceno"));
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=4");

					DBEngineMod.ExecuteSPWithTimeout("spEncrypt_News_Email", 30, new object[] { personalDataKeyName, 0 });

                    sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani News_Email dokonceno"));
                    //----------------------------

                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=100, bitDataEncrypted=1, bitEncryptionFinished=1, datEncryptionFinished=GetDate()");

                    sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani dat dokonceno: " + context));
                }
                finally
                {
                    // Closes and unlocks the key whether the stages succeed or fail.
                    if (personalDataKeyOpen)
                        CloseKey(personalDataKeyName);
                }

            }
            catch (Exception ex)
            {
                // exceptionGenerated tells the finally whether the wrapping EDataEncryptionError
                // was thrown. If the log insert or status reset throws first, the finally rethrows
                // the original ex instead, and intStatus is not reset. Either way WriteMessage
                // records a critical entry.
                bool exceptionGenerated = false;
                try
                {
                    string sql = "INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    string errorMsg = ex.Message;
                    // The logged message is cut to 1000 characters, so a 1500-character message is
                    // stored as its first 1000.
                    if (errorMsg.Length > 1000) errorMsg = errorMsg.Substring(0, 1000);
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", errorMsg));
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=0");
                    exceptionGenerated = true;
                    // The "Data already encrypted" error from the guard also passes through here.
                    // It too is logged, sets intStatus to 0 and comes out wrapped as "Error
                    // encrypting data: Data already encrypted".
                    throw new EDataEncryptionError("Error encrypting data: " + ex.Message, ex);
                }
                finally
                {
                    WriteMessage("Error in EncryptData: " + ex.Message, (int)enumIDLog.enLogCriticalError, LogRequestType.eltBusinessLayer);
                    if (!exceptionGenerated)
                        throw ex;
                }
            }
        }

        #endregion DATA ENCRYPTION ------------------------------


        //--------------------------------------------------------

        public void OpenKey(string keyName, string certificateName, string password)
        {
            // Opens the key through the accounts layer and then records a lock under its name.
            // CloseKey closes the key only when IsLockedKey reports that no lock remains after
            // unlocking, so every OpenKey needs exactly one matching CloseKey.
            MicroCore.Users.Accounts.OpenKey(keyName, certificateName, password);
            LockKey(keyName);
        }

        public void CloseKey(string keyName)
        {
            // The lock is released before the check, so the check sees the state that remains
            // after this caller's release.
            UnlockKey(keyName);
            if (!IsLockedKey(keyName))
                MicroCore.Users.Accounts.CloseKey(keyName);
        }

        #region LOGGING

        internal void LogEncryption(string msg)
        {            
            // Writes through _DBEngine rather than DBEngineMod, into the same EncryptionLog table
            // that the methods above use.
            string sql = "INSERT INTO dbo.EncryptionLog(intType, strMessage) VALUES(3, @msg)";
            _DBEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", msg));
        }

        internal void LogEncryptionError(string msg)
        {
            // The "ERROR: " prefix is concatenated in SQL while the message itself stays a
            // parameter.
            string sql = "INSERT INTO dbo.EncryptionLog(intType, strMessage) VALUES(4, 'ERROR: '+@msg)";
            _DBEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", msg));
        }
        #endregion LOGGING

        //--------------------------------------------
        #region LOCK

        public void LockKey(string keyName)
        {
            // Lock bookkeeping is delegated to MicroCore. OpenKey calls this method after the key
            // has been opened.
            MicroCore.LockKey(keyName);
        }

        private void UnlockKey(string keyName)
        {
            MicroCore.UnlockKey(keyName);
        }

        public bool IsLockedKey(string keyName)
        {
            return MicroCore.IsLockedKey(keyName);
        }
        #endregion LOCK


        #region PERSONAL DATA KEY STUFF
        /// <summary>
        /// The stored password is cleared only while the keys are not yet generated; once
        /// IsKeysGenerated is true this method leaves it unchanged.
        /// </summary>
        public void ResetPersonalDataKeyPassword()
        {
            if (!IsKeysGenerated)
                DBEngineMod.PersonalDataKeyPassword = string.Empty;
        }
        #endregion PERSONAL DATA KEY STUFF

        public void LogError(string errorMsg, int severity, int IDModule, int IDAccount, string action)
        {
            // Any exception from the procedure call is swallowed, so a failure to log never
            // reaches the caller and leaves no trace.
            try
            {
                string sp = "sp_write_log_error";
                _DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, sp,
                    new SqlParameter("@intSeverity", severity),
                    new SqlParameter("@intIDModule", IDModule),
                    new SqlParameter("@intIDAccount", IDAccount),
                    new SqlParameter("@strAction", action),
                    new SqlParameter("@strError", errorMsg)
                    );
            }
            catch (Exception)
            {
                // nemame kam vic zapisovat!
            }
        }

        /// <summary>
        /// Async form of LogError. Exceptions from the awaited call are caught the same way, so the
        /// returned task does not fault from them.
        /// </summary>
        public async Task LogErrorAsync(string errorMsg, int severity, int IDModule, int IDAccount, string action)
        {
            try
            {
                string sp = "sp_write_log_error";
                await _DBEngine.ExecuteNonQueryAsync(CommandType.StoredProcedure, sp,
                    new SqlParameter("@intSeverity", severity),
                    new SqlParameter("@intIDModule", IDModule),
                    new SqlParameter("@intIDAccount", IDAccount),
                    new SqlParameter("@strAction", action),
                    new SqlParameter("@strError", errorMsg)
                    );
            }
            catch (Exception)
            {
                // nemame kam vic zapisovat!
            }
        }

        #region GDPR

        public GDPR.LegalTitleCollection GetLegalTitles()
        {
            // Returns all legal titles with no filter or ordering applied, as a collection bound
            // to this core under the name "AllLegalTitles".
            return new GDPR.LegalTitleCollection(this, "AllLegalTitles");
        }

        public GDPR.ProcessingReasonKindCollection GetProcessingReasonKindsForTargetType(GDPR.EnumPersonalDataTargetType forTargetType)
        {
            // Keeps only enabled, non-expired reason kinds of the given target type.
            GDPR.ProcessingReasonKindCollection allProcessingReasonKinds = new GDPR.ProcessingReasonKindCollection(this, "AllProcessingReasonKinds");
            allProcessingReasonKinds.EnabledOnly = true;
            allProcessingReasonKinds.ForTargetType = forTargetType;
            allProcessingReasonKinds.NotExpired = true;

            // The ordering comes from the configured constraint "Ordering". If that constraint is
            // missing, the method throws instead of returning an unordered collection.
            Ordering ordering = new Ordering(Config.GetConstraint("Ordering"));
            if (ordering.Constraint == null)
                throw new ArgumentNullException("Invalid ordering constraint 'Ordering' for collection ProcessingReasonKindCollection");

            allProcessingReasonKinds.DynamicSql.Ordering.Add(ordering);

            return allProcessingReasonKinds;
        }

        public GDPR.ProcessingReasonKindCollection GetProcessingReasonKinds()
        {
            // Same as GetProcessingReasonKindsForTargetType but without a target type filter, so
            // every enabled, non-expired kind is returned in the configured order.
            GDPR.ProcessingReasonKindCollection allProcessingReasonKinds = new GDPR.ProcessingReasonKindCollection(this, "AllProcessingReasonKinds");
            allProcessingReasonKinds.EnabledOnly = true;
            allProcessingReasonKinds.NotExpired = true;

            Ordering ordering = new Ordering(Config.GetConstraint("Ordering"));
            if (ordering.Constraint == null)
                throw new ArgumentNullException("Invalid ordering constraint 'Ordering' for collection ProcessingReasonKindCollection");
            allProcessingReasonKinds.DynamicSql.Ordering.Add(ordering);
            return allProcessingReasonKinds;
        }

        /// <summary>
        /// Loads the enabled, non-expired kinds in the configured order, then copies into a new
        /// collection those whose TargetType fits the holder type and the main/aux choice. For
        /// example, ACCOUNT with BOTH keeps ACCOUNT and ACCOUNT_AUX, while ORDER with AUX keeps
        /// only ORDER_AUX. Any other holder type keeps OTHER whatever mainOrAux is. Items keep
        /// their source order.
        /// </summary>
        public GDPR.ProcessingReasonKindCollection GetProcessingReasonKindsForHolderType(GDPR.EnumPersonalDataHolderType holderType, GDPR.EnumMainAuxData mainOrAux)
        {
            GDPR.ProcessingReasonKindCollection allProcessingReasonKinds = new GDPR.ProcessingReasonKindCollection(this, "AllProcessingReasonKinds");
            allProcessingReasonKinds.EnabledOnly = true;
            allProcessingReasonKinds.NotExpired = true;

            Ordering ordering = new Ordering(Config.GetConstraint("Ordering"));
            if (ordering.Constraint == null)
                throw new ArgumentNullException("Invalid ordering constraint 'Ordering' for collection ProcessingReasonKindCollection");
            allProcessingReasonKinds.DynamicSql.Ordering.Add(ordering);

            GDPR.ProcessingReasonKindCollection filteredForHolder = new GDPR.ProcessingReasonKindCollection(this, "ProcessingReasonKindsForHolderType");
            filteredForHolder.ManuallyFilled = true;
            for (int i = 0; i < allProcessingReasonKinds.Count; i++)
            {
                GDPR.ProcessingReasonKind prk = (allProcessingReasonKinds[i] as GDPR.ProcessingReasonKind);
                bool add = false;
                switch (holderType)
                {
                    case GDPR.EnumPersonalDataHolderType.ACCOUNT:
                        // A mainOrAux value outside these three cases matches none of them, leaves
                        // add false and drops the item.
                        switch (mainOrAux)
                        {
                            case GDPR.EnumMainAuxData.BOTH:
                                add = prk.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT || prk.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT_AUX;
                                break;
                            case GDPR.EnumMainAuxData.MAIN:
                                add = prk.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT;
                                break;
                            case GDPR.EnumMainAuxData.AUX:
                                add = prk.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT_AUX;
                                break;
                        }
                        break;
                    case GDPR.EnumPersonalDataHolderType.ORDER:
                        switch (mainOrAux)
                        {
                            case GDPR.EnumMainAuxData.BOTH:
                                add = prk.TargetType == GDPR.EnumPersonalDataTargetType.ORDER || prk.TargetType == GDPR.EnumPersonalDataTargetType.ORDER_AUX;
                                break;
                            case GDPR.EnumMainAuxData.MAIN:
                                add = prk.TargetType == GDPR.EnumPersonalDataTargetType.ORDER;
                                break;
                            case GDPR.EnumMainAuxData.AUX:
                                add = prk.TargetType == GDPR.EnumPersonalDataTargetType.ORDER_AUX;
                                break;
                        }
                        break;
                    default:
                        add = prk.TargetType == GDPR.EnumPersonalDataTargetType.OTHER;
                        break;
                }

                if (add)
                    filteredForHolder.Add(prk);
            }

            return filteredForHolder;
        }


        public GDPR.GDPRBasicSetting GDPRBasicSetting
        {
            get
            {
                // Uses a two-level cache: the field first, then the shared Cache under the key
                // "GDPRBasicSetting". Only when both miss is the setting loaded from the database
                // and added to the cache with tick values for 10 minutes and 12 hours.
                if (_GDPRBasicSetting == null)
                {
                    _GDPRBasicSetting = Cache.Get("GDPRBasicSetting", "") as GDPR.GDPRBasicSetting;
                    if (_GDPRBasicSetting == null)
                    {
                        _GDPRBasicSetting = new GDPR.GDPRBasicSetting();
                        _GDPRBasicSetting.Load(this);
                        Cache.Add("GDPRBasicSetting", "", _GDPRBasicSetting, DateHelper.GetTicksFromMinutes(10), DateHelper.GetTicksFromHours(12));
                    }
                }
                return _GDPRBasicSetting;
            }
        }

        public void RefreshGDPRBasicSetting()
        {
            // Clears both cache levels so that the next read of GDPRBasicSetting loads fresh
            // values from the database.
            _GDPRBasicSetting = null;
            Cache.Remove("GDPRBasicSetting", "");
        }

        /// <summary>
        /// Slouzi k vypropagovani nastavovacich box/radio select ci radio buttonu 
        /// "jak se zachovat k uzivatelum, kteri mohou byt v kontaktu s GDPR, ale ne plne GDPR".
        /// </summary>
        /// <param name="checkExistance">Pokud je true, proved se kontrola, jestli existuji zaznamy ve starych tech tabulkach (Accounts a Orders) takovym query, ze se neberou v potaz db zaznamy SubjectOptionalFields</param>
        /// <returns></returns>
        public bool getWasGDPRLegacyDecided(bool checkExistance)
        {
            // With checkExistance, an undecided flag makes the method return false early when the
            // matching legacy records exist. The final line still requires both flags to be
            // decided, so any undecided flag yields false.
            if (checkExistance)
            {
                if (!GDPRBasicSetting.IsLegacyAccountsDecided)
                {
                    bool existsLegacyAccounts = GDPR.GDPRHelper.GetExistsLegacyAcounts(this);
                    if (existsLegacyAccounts)
                        return false;
                }

                if (!GDPRBasicSetting.IsLegacyOrdersDecided)
                {
                    bool existsLegacyOrders = GDPR.GDPRHelper.GetExistsLegacyOrders(this);
                    if (existsLegacyOrders)
                        return false;
                }
            }
            return GDPRBasicSetting.IsLegacyAccountsDecided && GDPRBasicSetting.IsLegacyOrdersDecided;
        }

        #endregion  GDPR

        public DeliveryMethodCollection EnabledDeliveriesForEndCustomer
        {
            get
            {
                
                // The list is built once per instance: enabled methods only, projected to the
                // current language view. If the view is not a DeliveryMethodCollection, the cast
                // yields null and the list is rebuilt on the next read.
                if (_enabledDeliveriesForEndCustomer == null)
                {
                    DeliveryMethodCollection enabled = new DeliveryMethodCollection(this, "EnabledDeliveriesForEndCustomer");
                    enabled.setBoolFilterCondition("IsEnabled", true);
                    _enabledDeliveriesForEndCustomer = enabled.GetViewForCurrentLangauage() as DeliveryMethodCollection;
                }
                
                return _enabledDeliveriesForEndCustomer;
            }
        }


        public PaymentMethodCollection EnabledPaymentsForEndCustomer
        {
            get
            {
                // Built the same way as EnabledDeliveriesForEndCustomer: filtered to enabled
                // methods, cached on first read, and rebuilt while the cast yields null.
                if (_enabledPaymentsForEndCustomer == null)
                {
                    PaymentMethodCollection enabled = new PaymentMethodCollection(this, "EnabledPaymentsForEndCustomer");
                    enabled.setBoolFilterCondition("IsEnabled", true);
                    _enabledPaymentsForEndCustomer = enabled.GetViewForCurrentLangauage() as PaymentMethodCollection;
                }
                return _enabledPaymentsForEndCustomer;
            }
        }

        public PaymentMethodCollection EnabledCODPaymentsForEndCustomer
        {
            get
            {
                // Derived from EnabledPaymentsForEndCustomer, so building this list also builds
                // that one. It keeps only methods of the cash-on-delivery payment type.
                if (_enabledCODPaymentsForEndCustomer == null)
                {
                    PaymentMethodCollection enabled = new PaymentMethodCollection(this, "EnabledCODPaymentsForEndCustomer");

                    enabled.ManuallyFilled = true;
                    for (int i = 0; i < EnabledPaymentsForEndCustomer.Count; i++)
                    {
                        PaymentMethod p = EnabledPaymentsForEndCustomer[i];
                        if (p.PaymentType == (int)EnumPaymentType.eptCashOnDelivery)
                            enabled.Add(p);
                    }
                    _enabledCODPaymentsForEndCustomer = enabled;
                }
                return _enabledCODPaymentsForEndCustomer;
            }
        }


        public ElectronicGoodsSetting ElectronicGoodsSetting
        {

            get
            {
                // A plain field accessor with no lazy loading, so the value stays null until a
                // caller assigns it.
                return _electronicGoodsSetting;
            }
            set
            {
                _electronicGoodsSetting = value;
            }
        }


        #region remove uploaded product files for resized pictures 

        internal IFileRemover GetFileRemover(Type type)
        {
            // Returns null when no remover provider is set, so callers must handle a null remover.
            if (_getFileRemover != null)
            {
                return _getFileRemover.GetFileRemover(type);
            }
            else
                return null;
        }
        #endregion remove uploaded product files for resized pictures

        #region check ambiguous file names
        internal bool IsAmbiguousProductPicture(string fileName, int IDProduct, EnumProductPicture type)
        {
            // Each picture type gets its own checker, created on first use with _DBEngine and kept
            // until ClearProductPictureAmbiguities. Products accept four types; any other type,
            // such as AUTOTHUMBNAIL, throws ArgumentOutOfRangeException.
            if (type == EnumProductPicture.PICTURE)
            {
                if (_productPictureAmbiguity == null) _productPictureAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTURE);
                return _productPictureAmbiguity.IsAmbiguous(fileName, IDProduct);
            }
            else if (type == EnumProductPicture.THUMBNAIL)
            {
                if (_productThumbnailAmbiguity == null) _productThumbnailAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAIL);
                return _productThumbnailAmbiguity.IsAmbiguous(fileName, IDProduct);
            }
            else if (type == EnumProductPicture.PICTUREID)
            {
                if (_productPictureIDAmbiguity == null) _productPictureIDAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTUREID);
                return _productPictureIDAmbiguity.IsAmbiguous(fileName, IDProduct);
            }
            else if (type == EnumProductPicture.THUMBNAILID)
            {
                if (_productThumbnailIDAmbiguity == null) _productThumbnailIDAmbiguity = new ProductPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAILID);
                return _productThumbnailIDAmbiguity.IsAmbiguous(fileName, IDProduct);
            }

            else
                throw new ArgumentOutOfRangeException("type");
        }

        /// <summary>
        /// Checkers for the two automatic picture types, which only levels accept. They are created
        /// lazily in IsAmbiguousLevelPicture.
        /// </summary>
        private LevelPictureAmbiguityInfo _levelAutoThumbnailAmbiguity;
        private LevelPictureAmbiguityInfo _levelAutoPictureAmbiguity;

        internal bool IsAmbiguousLevelPicture(string fileName, int IDLevel, EnumProductPicture type)
        {
            // Same per-type lazy checkers as for products, but levels accept six types, including
            // AUTOTHUMBNAIL and AUTOPICTURE.
            if (type == EnumProductPicture.PICTURE)
            {
                if (_levelPictureAmbiguity == null) _levelPictureAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTURE);
                return _levelPictureAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.THUMBNAIL)
            {
                if (_levelThumbnailAmbiguity == null) _levelThumbnailAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAIL);
                return _levelThumbnailAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.AUTOTHUMBNAIL)
            {
                if (_levelAutoThumbnailAmbiguity == null) _levelAutoThumbnailAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.AUTOTHUMBNAIL);
                return _levelAutoThumbnailAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.AUTOPICTURE)
            {
                if (_levelAutoPictureAmbiguity == null) _levelAutoPictureAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.AUTOPICTURE);
                return _levelAutoPictureAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.PICTUREID)
            {
                if (_levelPictureIDAmbiguity == null) _levelPictureIDAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.PICTUREID);
                return _levelPictureIDAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else if (type == EnumProductPicture.THUMBNAILID)
            {
                if (_levelThumbnailIDAmbiguity == null) _levelThumbnailIDAmbiguity = new LevelPictureAmbiguityInfo(_DBEngine, EnumProductPicture.THUMBNAILID);
                return _levelThumbnailIDAmbiguity.IsAmbiguous(fileName, IDLevel);
            }
            else
                throw new ArgumentOutOfRangeException("type");
        }

        public void ClearProductPictureAmbiguities()
        {
            // Resets only the four product checkers, so each is rebuilt on its next use. The level
            // checkers keep their state.
            _productPictureAmbiguity = null;
            _productPictureIDAmbiguity = null;
            _productThumbnailAmbiguity = null;
            _productThumbnailIDAmbiguity = null;
        }
        #endregion check ambiguous file names

        #region track affected levels methods etc
        /// <summary>
        /// Určuje, zda se seznam ovlivněných levelů bude sledovat a aktualizovat. 
        /// </summary>
        public bool TrackAffectedLevels { get; set; }

        /// <summary>
        /// Records each level id once, in insertion order, in two lists, each paired with a
        /// dictionary for the duplicate test. The first list gets the level itself; the second also
        /// gets its parent levels. Parents are scanned only when the direct parent is not yet
        /// recorded. For example, level 7 with parent 3 and ParentLevels 1 and 3 adds 7 to both
        /// lists and 1 and 3 to the second. A later level 8 under 3 adds only 8, and a level
        /// already in the first table is skipped entirely.
        /// </summary>
        public void AddAffectedLevels(List<Level> levels)
		{
			// With tracking off nothing is recorded, and any previously collected ids stay as they
			// are.
			if (!TrackAffectedLevels)
				return;

            if (_affectedLevelsTable == null)
                _affectedLevelsTable = new Dictionary<int, bool>();

            if (_affectedLevels == null)
                _affectedLevels = new List<int>();

            if (_affectedLevelsWithParentsTable == null)
                _affectedLevelsWithParentsTable = new Dictionary<int, bool>();

            if (_affectedLevelsWithParents == null)
                _affectedLevelsWithParents = new List<int>();

            for (int i = 0; i < levels.Count; i++)
            {
                int idLevel = levels[i].IDLevel;

                //either exists level or exists level with its parent levels
                if (!_affectedLevelsTable.ContainsKey(idLevel))
                {
                    _affectedLevels.Add(idLevel);
                    _affectedLevelsTable.Add(idLevel, true);

                    if (!_affectedLevelsWithParentsTable.ContainsKey(idLevel))
                    {
                        _affectedLevelsWithParents.Add(idLevel);
                        _affectedLevelsWithParentsTable.Add(idLevel, true);
                    }
                    
                    int parentIDLevel = levels[i].IDParentLevel;
                    if (!_affectedLevelsWithParentsTable.ContainsKey(parentIDLevel))
                    { 
                        for (int j = 0; j < levels[i].ParentLevels.Count; j++)
                        {
                            idLevel = levels[i].ParentLevels[j].IDLevel;
                            if (!_affectedLevelsWithParentsTable.ContainsKey(idLevel))
                            {
                                _affectedLevelsWithParents.Add(idLevel);
                                _affectedLevelsWithParentsTable.Add(idLevel, true);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Určuje, zda se budou aktualizovat předvypočítané hodnoty - na úrovni - o počtu aktivních produktů v ní jednou.
        /// </summary>
        public bool UpdatePrecalculatedProductCounts { get; set; }
        public List<int> AffectedLevels
		{
			get
			{
                // Never returns null. It hands out the live list, so a caller that changes it
                // changes the tracked state.
                if (_affectedLevels == null)
                    _affectedLevels = new List<int>();
                return _affectedLevels;
			}
		}

        public List<int> AffectedLevelsWithParents
        {
            get
            {
                // Also returns the live list, creating both lists if needed, so the result is
                // never null.
                if (_affectedLevels == null)
                    _affectedLevels = new List<int>();
                if (_affectedLevelsWithParents == null)
                    _affectedLevelsWithParents = new List<int>();
                return _affectedLevelsWithParents;
            }
        }
        #endregion track affected levels methods etc


        #region TreeStructure
        public bool CacheTreeDiscountsEnabled
        {
            get
            {
                // Only anonymous users can use cached tree discounts; every other user gets false.
                // The web.config value is read once per instance and defaults to false when
                // absent.
                if (UserSession.UserAccount.IsAnonymous)
                {
                    if (!_cacheTreeDiscountsEnabled.HasValue)
                    {
                        _cacheTreeDiscountsEnabled = getBoolWebConfigSetting("CacheTreeDiscounts.Enabled", false);
                    }
                    return _cacheTreeDiscountsEnabled.Value;
                }
                else
                    return false;
            }
        }

        public TreeStructure TreeStructure
        {
            get
            {
                // The structure is built or fetched only while caching is enabled. When
                // CacheTreeDiscountsEnabled is false and the field is empty, the property returns
                // null. A built structure is shared through the cache with tick values for 1 hour
                // and 12 hours.
                if (_treeStructure == null && CacheTreeDiscountsEnabled)
                {
                    _treeStructure = Cache.Get("TreeStructure", "TreeStructure") as TreeStructure;
                    if (_treeStructure == null)
                    {
                        _treeStructure = new TreeStructure();
                        _treeStructure.Init(this);
                        _Cache.Add("TreeStructure", "TreeStructure", _treeStructure, DateHelper.GetTicksFromHours(1), DateHelper.GetTicksFromHours(12));
                    }
                }
                return _treeStructure;
            }
        }
        #endregion TreeStructure

        public bool IsCombinedPropertyKeyEnabled
		{
			get
			{
                // The setting is read once per instance and reused on later reads.
                if (!_IsCombinedPropertyKeyEnabled.HasValue)
                {
                    _IsCombinedPropertyKeyEnabled = getIsCombinedPropertyKeyEnabled();
                }
                return _IsCombinedPropertyKeyEnabled.Value;
			}
        }
		protected bool getIsCombinedPropertyKeyEnabled()
		{
			// A missing or empty setting gives false; any other value goes through ConvertToBool
			// with false as its default.
			string val = WebConfigurationManager.AppSettings["CombinedPropertyKey.Enabled"];
			bool b = false;
			if (!String.IsNullOrEmpty(val))
			{
				b = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToBool(val, false);
			}
			return b;
		}
	}
}
