-- The PostgreSQL stand-in for the shop's SQL Server database: the tables the business objects
-- use (columns = the *Attributes fields with their type prefix, see the business config), the
-- procedures the code calls by name (as functions) and spInsertBasicAppData, the data of a first
-- login. Batches are separated by lines reading GO (InshopInstaller runs each on its own). What SQL Server has
-- built in (sys.objects, OBJECT_ID, isNull) is the server's side: stubs/SqlServer/SqlServer.sql, run on the database first.

CREATE TABLE Nest (
  intIDNest serial PRIMARY KEY,
  strTextID text,
  strDataProcessingConditions text,
  intUseBuyingPriceListInPriceCalculations smallint
);
GO
CREATE TABLE ISObject (
  intIDISObject serial PRIMARY KEY,
  intIDISObjectType int,
  intIDNest int,
  intIDAccount int,
  strExternalID text,
  strTextID text,
  intVersionID int,
  intServerVersionID int,
  intServerPrimaryKey int,
  datServerUpdating timestamp,
  datCreatedOn timestamp,
  datChangedOn timestamp,
  intChangedBy int,
  intChangedByNest int,
  bitIsDeleted boolean,
  bitBuiltIn boolean,
  bitIsAutocreated boolean,
  bitIsDraft boolean,
  intIDRefObject int,
  bitExchangeDisabled boolean,
  bitHasUserModifications boolean,
  intProtectionLevel int,
  strProtectionOptions text,
  intIDCommHolder int,
  intIDDocumentHolder int,
  bigIDLogHolder bigint
);
GO
-- A shop object made without an external id (an account or order the shop's customer makes, their subjects and
-- addresses ...) gets a new GUID: the exchange knows the objects by it (their UniqueID).
CREATE FUNCTION trISObjectExternalID() RETURNS trigger AS $$
BEGIN
  IF coalesce(NEW.strExternalID, '') = '' THEN
    NEW.strExternalID := gen_random_uuid()::text;
  END IF;
  RETURN NEW;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER ISObjectExternalID BEFORE INSERT ON ISObject FOR EACH ROW EXECUTE FUNCTION trISObjectExternalID();
GO
-- The objects' changes by nest (ISObject.GetLastChangeByNest): a row for each insert, change or deletion of an
-- ISObject, written by the trigger below (the nest that changed it, else its own); the changed properties of a
-- change as the shop's server logs them (GetUpdatedPropertiesByNestSince, ReadChangesLogAsync).
CREATE TABLE ISObjectChange (
  intIDRow serial PRIMARY KEY,
  intIDISObject int,
  intIDNest int,
  datChangedOn timestamp,
  intChangeType int
);
GO
CREATE FUNCTION trISObjectChange() RETURNS trigger AS $$
BEGIN
  INSERT INTO ISObjectChange (intIDISObject, intIDNest, datChangedOn, intChangeType)
    VALUES (NEW.intIDISObject, coalesce(NEW.intChangedByNest, NEW.intIDNest), coalesce(NEW.datChangedOn, now()),
      CASE WHEN TG_OP = 'INSERT' THEN 1 WHEN NEW.bitIsDeleted AND NOT coalesce(OLD.bitIsDeleted, false) THEN 2 ELSE 0 END);
  RETURN NEW;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER ISObjectChange AFTER INSERT OR UPDATE ON ISObject FOR EACH ROW EXECUTE FUNCTION trISObjectChange();
GO
CREATE TABLE ISObjectChangeLog (
  intID serial PRIMARY KEY,
  intIDISObject int,
  intIDNest int,
  datDateTime timestamp,
  intChangeType int,
  intIDAccount int,
  strMessage text,
  strDetails text,
  strUpdatedProperties text,
  intSourceType int,
  strPCName text,
  strPCUser text,
  bitInExchange boolean
);
GO
-- The logs of the shop objects (ISObject.bigIDLogHolder): an object's log entries (the order's state changes ...).
CREATE TABLE LogHolder (
  bigIDLogHolder bigserial PRIMARY KEY
);
GO
CREATE TABLE ObjectLog (
  bigIDRow bigserial PRIMARY KEY,
  bigIDLogHolder bigint,
  guidGuid uuid,
  intLogType smallint,
  intRecordType smallint,
  intSourceType smallint,
  datDateTime timestamp,
  intIDAccount int,
  intIDNest int,
  bitInExchange boolean,
  strMsgCode text,
  strMsgVariables text,
  strMessage text,
  strDetails text,
  strFields text,
  strPCName text,
  strPCUser text,
  intData1 smallint,
  intData2 int
);
GO
CREATE TABLE Account (
  intIDAccount serial PRIMARY KEY,
  strUsername text,
  strPassword text,
  datPasswordChanged timestamp,
  bitPasswordIsGenerated boolean,
  datPasswordValidTo timestamp,
  bitDisabled boolean,
  bitIsDealer boolean,
  intIDParentAccount int,
  intIDSubject int,
  intIDRole int,
  intIDRightsHolder int,
  intIDLanguage int,
  intIDCurrency int,
  intIDPriceList int,
  intIDPaymentMethod int,
  intIDDeliveryMethod int,
  intIDPersonalDataHolder int,
  intIDAuxPersonalDataHolder int,
  strProviderName text,
  intProviderID int,
  datRegistrationDate timestamp,
  strRegistrationDomain text,
  strRegistrationIPAddress text,
  datLastAccess timestamp,
  intLoginAttempts int,
  bitSendNews boolean,
  bitTaxPaperNeeded boolean,
  bitPublicDeliveryAddress boolean,
  intPointsAccountDisabled smallint,
  numRateForPointsGain float8,
  strNote text,
  strInternalNote text,
  strText1 text,
  strText2 text,
  strText3 text,
  strText4 text,
  strText5 text,
  numNumber1 float8,
  numNumber2 float8,
  numNumber3 float8,
  datDate1 timestamp,
  datDate2 timestamp,
  datDate3 timestamp,
  bitSign1 boolean,
  bitSign2 boolean,
  bitSign3 boolean,
  intIDISObject int,
  blobUsername bytea,
  blobNote bytea
);
GO
-- An account's personal data (Username and Note, those Account.Anonymize treats as personal) on an encrypted database
-- (EncryptionStatus.bitDataEncrypted, EncryptData): kept encrypted by the personal-data key in blobUsername and
-- blobNote, their plain columns NULL. A plain value written then is encrypted on its way in (the key must be open,
-- as the business layer opens it for a protected object); AccountRows gives the rows with the values decrypted
-- (NULL where the key is not open) when the caller reads encrypted data (@bitEncryptData).
CREATE FUNCTION trAccountPersonalData() RETURNS trigger AS $$
BEGIN
  IF (NEW.strUsername IS NOT NULL OR NEW.strNote IS NOT NULL) AND sp_read_IsDataEncrypted() = 1 THEN
    IF EncryptByKey(Key_Guid('PersonalDataKey'), '') IS NULL THEN
      RAISE EXCEPTION 'The personal data key is not open: the account''s personal data can''t be encrypted.';
    END IF;
    NEW.blobUsername := coalesce(EncryptByKey(Key_Guid('PersonalDataKey'), NEW.strUsername), NEW.blobUsername);
    NEW.blobNote := coalesce(EncryptByKey(Key_Guid('PersonalDataKey'), NEW.strNote), NEW.blobNote);
    NEW.strUsername := NULL;
    NEW.strNote := NULL;
  END IF;
  RETURN NEW;
END
$$ LANGUAGE plpgsql;
CREATE TRIGGER trAccountPersonalData BEFORE INSERT OR UPDATE ON Account FOR EACH ROW EXECUTE FUNCTION trAccountPersonalData();
CREATE FUNCTION AccountRows("bitEncryptData" boolean) RETURNS SETOF Account AS $$
  SELECT (jsonb_populate_record(a, CASE WHEN "bitEncryptData" THEN jsonb_build_object(
      'strusername', coalesce(convert_from(sys.DecryptByKey(a.blobUsername), 'UTF8'), a.strUsername),
      'strnote', coalesce(convert_from(sys.DecryptByKey(a.blobNote), 'UTF8'), a.strNote)) ELSE '{}' END)).*
  FROM Account a;
$$ LANGUAGE sql STABLE;
GO
-- The holders of the accounts' and orders' personal data (GDPR: main and auxiliary data, group 0 and 1, with the
-- processing reasons assigned to them); a legacy one is from before GDPR (GDPRHelper.GetExistsLegacy*).
CREATE TABLE GDPR_PersonalDataHolder (
  intIDPersonalDataHolder serial PRIMARY KEY,
  intHolderType smallint,
  bitIsLegacy boolean,
  bitIsDataErased boolean,
  datDataErasedOn timestamp,
  bitMarkedForErase boolean,
  datMarkedForEraseOn timestamp,
  bitIsVerificationSent boolean,
  datVerificationSentOn timestamp,
  intGroup int
);
GO
CREATE TABLE AssignedProcessingReason (
  intIDAssignedProcessingReason serial PRIMARY KEY,
  intIDPersonalDataHolder int,
  intIDProcessingReason int,
  intIDProcessingReasonKind int,
  intIDUserConsent int,
  intIDCurrentLegalTitle int,
  intIDFirstLegalTitle int,
  intIDDependsOnAssignedProcessingReason int,
  bitIsValid boolean,
  bitIsFinished boolean,
  datCreatedOn timestamp,
  datAssignedOn timestamp,
  datValidSince timestamp,
  datValidTo timestamp,
  datFinishedOn timestamp,
  intPhase smallint,
  datPhaseChangedOn timestamp,
  intMean smallint,
  intEvent smallint
);
GO
-- The log of what was done with a holder's personal data (anonymised ...).
CREATE TABLE LogDataProcessing (
  intIDRow serial PRIMARY KEY,
  intIDAssignedProcessingReason int,
  intIDUserConsent int,
  intIDPersonalDataHolder int,
  intType smallint,
  datInserted timestamp,
  strMessage text,
  strDetails text
);
GO
-- The accounts' subjects: their contact, delivery and invoice addresses, firm and optional fields.
CREATE TABLE Subject (
  intIDSubject serial PRIMARY KEY,
  intIDInvoiceAddress int,
  intIDDeliveryAddress int,
  intIDContactAddress int,
  intIDFirm int,
  intIDISObject int
);
GO
CREATE TABLE Address (
  intIDAddress serial PRIMARY KEY,
  strFirstName text,
  strSurname text,
  strPreAcademic text,
  strPostAcademic text,
  strFirmName text,
  strStreet text,
  strStreetNo text,
  strStreet2 text,
  strStreetNo2 text,
  strCity text,
  strZipCode text,
  strState text,
  intIDCountry int,
  strPhone text,
  strCellPhone text,
  strFax text,
  strEmail text,
  strWww text,
  strCompanyID text,
  strTaxID text,
  strVerifiedTaxID text,
  strTaxIDVerificationCode text,
  bitTaxPayer boolean,
  intTaxPayerVerification smallint,
  datTaxPayerVerifiedOn timestamp,
  strBankAccount text,
  intIDISObject int,
  blobFirstName bytea, blobSurname bytea, blobFirmName bytea, blobStreet bytea, blobStreetNo bytea, blobStreet2 bytea,
  blobStreetNo2 bytea, blobPhone bytea, blobCellPhone bytea, blobFax bytea, blobEmail bytea, blobWww bytea, blobBankAccount bytea
);
GO
-- An address's personal data (the columns Address.Anonymize treats as personal: the names, firm, street, phones,
-- fax, e-mail, web and bank account) on an encrypted database, as an account's are (see Account): kept encrypted by
-- the personal-data key in the blob columns of the same names, their plain columns NULL; AddressRows gives the
-- rows with the values decrypted when the caller reads encrypted data (@bitEncryptData).
CREATE FUNCTION trAddressPersonalData() RETURNS trigger AS $$
DECLARE k uuid;
BEGIN
  IF num_nonnulls(NEW.strFirstName, NEW.strSurname, NEW.strFirmName, NEW.strStreet, NEW.strStreetNo, NEW.strStreet2,
      NEW.strStreetNo2, NEW.strPhone, NEW.strCellPhone, NEW.strFax, NEW.strEmail, NEW.strWww, NEW.strBankAccount) > 0
      AND sp_read_IsDataEncrypted() = 1 THEN
    k := Key_Guid('PersonalDataKey');
    IF EncryptByKey(k, '') IS NULL THEN
      RAISE EXCEPTION 'The personal data key is not open: the address''s personal data can''t be encrypted.';
    END IF;
    NEW.blobFirstName := coalesce(EncryptByKey(k, NEW.strFirstName), NEW.blobFirstName); NEW.strFirstName := NULL;
    NEW.blobSurname := coalesce(EncryptByKey(k, NEW.strSurname), NEW.blobSurname); NEW.strSurname := NULL;
    NEW.blobFirmName := coalesce(EncryptByKey(k, NEW.strFirmName), NEW.blobFirmName); NEW.strFirmName := NULL;
    NEW.blobStreet := coalesce(EncryptByKey(k, NEW.strStreet), NEW.blobStreet); NEW.strStreet := NULL;
    NEW.blobStreetNo := coalesce(EncryptByKey(k, NEW.strStreetNo), NEW.blobStreetNo); NEW.strStreetNo := NULL;
    NEW.blobStreet2 := coalesce(EncryptByKey(k, NEW.strStreet2), NEW.blobStreet2); NEW.strStreet2 := NULL;
    NEW.blobStreetNo2 := coalesce(EncryptByKey(k, NEW.strStreetNo2), NEW.blobStreetNo2); NEW.strStreetNo2 := NULL;
    NEW.blobPhone := coalesce(EncryptByKey(k, NEW.strPhone), NEW.blobPhone); NEW.strPhone := NULL;
    NEW.blobCellPhone := coalesce(EncryptByKey(k, NEW.strCellPhone), NEW.blobCellPhone); NEW.strCellPhone := NULL;
    NEW.blobFax := coalesce(EncryptByKey(k, NEW.strFax), NEW.blobFax); NEW.strFax := NULL;
    NEW.blobEmail := coalesce(EncryptByKey(k, NEW.strEmail), NEW.blobEmail); NEW.strEmail := NULL;
    NEW.blobWww := coalesce(EncryptByKey(k, NEW.strWww), NEW.blobWww); NEW.strWww := NULL;
    NEW.blobBankAccount := coalesce(EncryptByKey(k, NEW.strBankAccount), NEW.blobBankAccount); NEW.strBankAccount := NULL;
  END IF;
  RETURN NEW;
END
$$ LANGUAGE plpgsql;
CREATE TRIGGER trAddressPersonalData BEFORE INSERT OR UPDATE ON Address FOR EACH ROW EXECUTE FUNCTION trAddressPersonalData();
CREATE FUNCTION AddressRows("bitEncryptData" boolean) RETURNS SETOF Address AS $$
  SELECT (jsonb_populate_record(a, CASE WHEN "bitEncryptData" THEN jsonb_build_object(
      'strfirstname', coalesce(convert_from(sys.DecryptByKey(a.blobFirstName), 'UTF8'), a.strFirstName),
      'strsurname', coalesce(convert_from(sys.DecryptByKey(a.blobSurname), 'UTF8'), a.strSurname),
      'strfirmname', coalesce(convert_from(sys.DecryptByKey(a.blobFirmName), 'UTF8'), a.strFirmName),
      'strstreet', coalesce(convert_from(sys.DecryptByKey(a.blobStreet), 'UTF8'), a.strStreet),
      'strstreetno', coalesce(convert_from(sys.DecryptByKey(a.blobStreetNo), 'UTF8'), a.strStreetNo),
      'strstreet2', coalesce(convert_from(sys.DecryptByKey(a.blobStreet2), 'UTF8'), a.strStreet2),
      'strstreetno2', coalesce(convert_from(sys.DecryptByKey(a.blobStreetNo2), 'UTF8'), a.strStreetNo2),
      'strphone', coalesce(convert_from(sys.DecryptByKey(a.blobPhone), 'UTF8'), a.strPhone),
      'strcellphone', coalesce(convert_from(sys.DecryptByKey(a.blobCellPhone), 'UTF8'), a.strCellPhone),
      'strfax', coalesce(convert_from(sys.DecryptByKey(a.blobFax), 'UTF8'), a.strFax),
      'stremail', coalesce(convert_from(sys.DecryptByKey(a.blobEmail), 'UTF8'), a.strEmail),
      'strwww', coalesce(convert_from(sys.DecryptByKey(a.blobWww), 'UTF8'), a.strWww),
      'strbankaccount', coalesce(convert_from(sys.DecryptByKey(a.blobBankAccount), 'UTF8'), a.strBankAccount))
    ELSE '{}' END)).*
  FROM Address a;
$$ LANGUAGE sql STABLE;
GO
CREATE TABLE Firm (
  intIDFirm serial PRIMARY KEY,
  strCompanyName text,
  strCompanyID text,
  strTaxID text,
  strVerifiedTaxID text,
  strTaxIDVerificationCode text,
  bitTaxPayer boolean,
  intTaxPayerVerification smallint,
  datTaxPayerVerifiedOn timestamp,
  intIDFirmAddress int,
  intIDISObject int
);
GO
CREATE TABLE SubjectOptionalField (
  intIDRow serial PRIMARY KEY,
  strName text,
  strValue text,
  intIDSubject int,
  blobValue bytea
);
GO
-- An optional field's value (personal, as SubjectOptionalField's anonymisation treats it) on an encrypted database:
-- kept encrypted in blobValue as an account's personal data are (see Account); SubjectOptionalFieldRows gives the
-- rows with the value decrypted when the caller reads encrypted data.
CREATE FUNCTION trSubjectOptionalFieldPersonalData() RETURNS trigger AS $$
BEGIN
  IF NEW.strValue IS NOT NULL AND sp_read_IsDataEncrypted() = 1 THEN
    IF EncryptByKey(Key_Guid('PersonalDataKey'), '') IS NULL THEN
      RAISE EXCEPTION 'The personal data key is not open: the optional field''s value can''t be encrypted.';
    END IF;
    NEW.blobValue := coalesce(EncryptByKey(Key_Guid('PersonalDataKey'), NEW.strValue), NEW.blobValue);
    NEW.strValue := NULL;
  END IF;
  RETURN NEW;
END
$$ LANGUAGE plpgsql;
CREATE TRIGGER trSubjectOptionalFieldPersonalData BEFORE INSERT OR UPDATE ON SubjectOptionalField FOR EACH ROW
  EXECUTE FUNCTION trSubjectOptionalFieldPersonalData();
CREATE FUNCTION SubjectOptionalFieldRows("bitEncryptData" boolean) RETURNS SETOF SubjectOptionalField AS $$
  SELECT (jsonb_populate_record(f, CASE WHEN "bitEncryptData" THEN jsonb_build_object(
      'strvalue', coalesce(convert_from(sys.DecryptByKey(f.blobValue), 'UTF8'), f.strValue)) ELSE '{}' END)).*
  FROM SubjectOptionalField f;
$$ LANGUAGE sql STABLE;
GO
CREATE TABLE Session (
  intIDSession serial PRIMARY KEY,
  intIDAccount int,
  datLoggedIn timestamp,
  datLoggedOut timestamp,
  bitActive boolean
);
GO
CREATE TABLE Language (
  intIDLanguage serial PRIMARY KEY,
  strName text,
  intIDCurrency int,
  bitIsDefault boolean,
  intIDISObject int
);
GO
CREATE TABLE Country (
  intIDCountry serial PRIMARY KEY,
  strTextCode text,
  bitDisabled boolean,
  bitIsEUMember boolean,
  bitUseCountryVAT boolean,
  strAddressFormat text,
  intIDCurrency int,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE Currency (
  intIDCurrency serial PRIMARY KEY,
  strCode text,
  strSymbol text,
  strCurrencyFormat text,
  bitIsRoot boolean,
  numRootCurrencyExchangeRate float8,
  numAutoExchangeRate float8,
  numModAutoExchangeRate float8,
  bitIsAutoUpdated boolean,
  numRoundProductPrice float8,
  numRoundOrderPrice float8,
  intIDDualCurrency int,
  numDualCurrencyRate float8,
  strDualCurrencyFormat text,
  strDualPriceFormat text,
  intDualCurrencyRoundType smallint,
  numDualRoundProductPrice float8,
  numDualRoundOrderPrice float8,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE VATRate (
  intIDVATRate serial PRIMARY KEY,
  strDescription text,
  intIDISObject int
);
GO
CREATE TABLE CountryVATRate (
  intIDRow serial PRIMARY KEY,
  intIDCountry int,
  intIDVatRate int,
  numRate float8
);
GO
CREATE TABLE PriceList (
  intIDPriceList serial PRIMARY KEY,
  intType smallint,
  intIDSupplier int,
  intIDISObject int
);
GO
CREATE TABLE LanguageDependant (
  intIDLanguageDependant serial PRIMARY KEY
);
GO
-- The texts of a LanguageDependant in one language (Country.Name ...).
CREATE TABLE LanguageAttrs (
  intIDRow serial PRIMARY KEY,
  intIDLanguageDependant int,
  intIDLanguage int,
  strName text,
  strDescription text,
  bitDisabled boolean
);
GO
-- The delete of a list's object (the business layer deletes its row only; the triggers of the tables below call this;
-- a product's delete keeps its row, see Product in the business config's Objects.xml) marks its ISObject deleted
-- (deleted ISObjects stay: BusinessCore finds them again by their external id), changed at the delete's time (SQL
-- Server's GETDATE, the statement's, not its transaction's start), and takes its texts (LanguageDependant, NULL when it
-- has none).
CREATE FUNCTION DSG_ObjectDeleted("intIDISObject" int, "intIDLanguageDependant" int) RETURNS void AS $$
BEGIN
  UPDATE ISObject SET bitIsDeleted = true, datChangedOn = statement_timestamp() WHERE intIDISObject = "intIDISObject";
  DELETE FROM LanguageAttrs WHERE intIDLanguageDependant = "intIDLanguageDependant";
  DELETE FROM LanguageDependant WHERE intIDLanguageDependant = "intIDLanguageDependant";
END
$$ LANGUAGE plpgsql;
GO
CREATE TABLE ProductBase (
  intIDProductBase serial PRIMARY KEY,
  strCatalogueNumber text,
  intType smallint,
  intKind smallint,
  numGuarantee float8,
  numDeliveryTime float8,
  numPiecesInPackage float8,
  bitAllInOnePack boolean,
  bitAlwaysSeparatePack boolean,
  numNumber1 float8,
  numNumber2 float8,
  numNumber3 float8,
  numNumber4 float8,
  numNumber5 float8,
  datDate1 timestamp,
  datDate2 timestamp,
  datDate3 timestamp
);
GO
-- The products' texts in each language (ProductBaseLangAttrs: Product.Name, read by the gift module's products).
CREATE TABLE ProductBaseLangAttrs (
  intIDRow serial PRIMARY KEY,
  intIDProductBase int,
  intIDLanguage int,
  bitDisabled boolean,
  strName text,
  strEnhancedName text,
  strDescription text,
  strEnhancedDescription text,
  strFriendlyName text,
  strAutoFriendlyName text,
  strOldUrl text,
  strTitle text,
  strKeywords text,
  strPageDescription text,
  strText1 text,
  strText2 text,
  strText3 text,
  strText4 text,
  strText5 text,
  strText6 text,
  strText7 text,
  strText8 text,
  strText9 text,
  strText10 text
);
GO
CREATE TABLE Product (
  intIDProduct serial PRIMARY KEY,
  intIDProductBase int,
  intIDSupplier int,
  intIDVATRate int,
  intIDStoreroom int,
  intIDEndPriceList int,
  intIDRecommendedPriceList int,
  intIDBuyingPriceList int,
  intIDManufacturer int,
  intIDCurrency int,
  intAGIDTemplateProduct int,
  intDBFreeShipping int,
  strProductNo text,
  strEAN text,
  strComment text,
  strMeasurementUnit text,
  strPicture text,
  strThumbnail text,
  strIDPicture text,
  strIDThumbnail text,
  strIDES2 text,
  strESData text,
  numAmountInStore float8,
  numUnitAmount float8,
  numPieceAmount float8,
  numWeight float8,
  numHeight float8,
  numWidth float8,
  numLength float8,
  numPackingWeight float8,
  numPackingHeight float8,
  numPackingWidth float8,
  numPackingLength float8,
  numReservedAmount float8,
  numProcessingOrdersAmount float8,
  numDailySaleSimulationAmount float8,
  numPointsGain float8,
  numPriceInPoints float8,
  datAddedOn timestamp,
  datAmountInStoreValidOn timestamp,
  datNextSupply timestamp,
  datReservedFixedOn timestamp,
  intCanBuyForPoints smallint,
  intInternationalSale smallint,
  intVATChargeMode smallint,
  bitAction boolean,
  bitNew boolean,
  bitSale boolean,
  bitTip boolean,
  bitPreparing boolean,
  bitHidden boolean,
  bitForbidden boolean,
  bitSaleForbidden boolean,
  bitXMLForbidden boolean,
  bitPriceHidden boolean,
  bitNotInStore boolean,
  bitDiscountsDisabled boolean,
  bitCanChooseFromAllParts boolean,
  bitInclusionInAutoOffers boolean,
  bitOnlySellWholePackages boolean,
  bitSupportPartialPacking boolean,
  bitOversized boolean,
  bitFragile boolean,
  bitKeepUpside boolean,
  bitAGHidden boolean,
  bitSign1 boolean,
  bitSign2 boolean,
  bitSign3 boolean,
  bitSign4 boolean,
  bitSign5 boolean,
  bitSign6 boolean,
  bitSign7 boolean,
  bitSign8 boolean,
  bitSign9 boolean,
  bitSign10 boolean,
  intIDSettingHolder int,
  intIDISObject int,
  intOrderingByPrice int
);
GO
CREATE TABLE Level (
  intIDLevel serial PRIMARY KEY,
  intIDParentLevel int,
  intType smallint,
  intOrdering int,
  bitHidden boolean,
  bitSaleForbidden boolean,
  bitShowLeafProducts boolean,
  intIDPropertyGroup int,
  strPicture text,
  strIDPicture text,
  strAutoPicture text,
  strThumbnail text,
  strIDThumbnail text,
  strAutoThumbnail text,
  numNumber1 float8,
  numNumber2 float8,
  numNumber3 float8,
  datDate1 timestamp,
  datDate2 timestamp,
  datDate3 timestamp,
  intIDISObject int,
  numMinPrice float8,
  numMaxPrice float8
);
GO
-- The levels' texts in each language (LevelLangAttrs).
CREATE TABLE LevelLangAttrs (
  intIDRow serial PRIMARY KEY,
  intIDLevel int,
  intIDLanguage int,
  bitDisabled boolean,
  strName text,
  strDescription text,
  strEnhancedDescription text,
  strFriendlyName text,
  strAutoFriendlyName text,
  strOldUrl text,
  strTitle text,
  strKeywords text,
  strPageDescription text,
  strBanner text,
  strIDBanner text,
  strText1 text,
  strText2 text,
  strText3 text,
  strText4 text,
  strText5 text
);
GO
-- A product's forced delete (the business layer's DELETE of its Product row) takes what belongs to it: its prices,
-- levels, stock, property values, external categories, relations and discount entries, and its base with the base's
-- texts once no other product has that base.
CREATE FUNCTION DSG_ProductDeleted() RETURNS trigger AS $$
BEGIN
  DELETE FROM Price WHERE intIDProduct = OLD.intIDProduct;
  DELETE FROM Inlevels WHERE intIDProduct = OLD.intIDProduct;
  DELETE FROM ProductInStoreroom WHERE intIDProduct = OLD.intIDProduct;
  DELETE FROM ProductPropertyRefinement WHERE intIDProduct = OLD.intIDProduct;
  DELETE FROM ExternalCategoryForProduct WHERE intIDProduct = OLD.intIDProduct;
  DELETE FROM CoupledProduct WHERE intIDProduct = OLD.intIDProduct;
  DELETE FROM ProductInDiscount WHERE intIDProduct = OLD.intIDProduct;
  IF NOT EXISTS (SELECT 1 FROM Product WHERE intIDProductBase = OLD.intIDProductBase) THEN
    DELETE FROM ProductBaseLangAttrs WHERE intIDProductBase = OLD.intIDProductBase;
    DELETE FROM ProductBase WHERE intIDProductBase = OLD.intIDProductBase;
  END IF;
  RETURN OLD;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER trProductDeleted AFTER DELETE ON Product FOR EACH ROW EXECUTE FUNCTION DSG_ProductDeleted();
GO
-- The products in the levels (Inlevels; the feeds' empty levels and their products' last change).
CREATE TABLE Inlevels (
  intIDRow serial PRIMARY KEY,
  intIDLevel int,
  intIDProduct int,
  bitInherited boolean,
  bitHidden boolean,
  bitSaleForbidden boolean,
  bitIsMain boolean
);
GO
-- a product's links to its levels take its and the level's visibility and sale ban (Product.UpdateInheritedInlevels)
CREATE FUNCTION sp_UpdateInlevelsAttrs_ForProduct("intIDProduct" int) RETURNS void AS $$
  UPDATE Inlevels i SET bitHidden = coalesce(p.bitHidden, false) OR coalesce(l.bitHidden, false),
    bitSaleForbidden = coalesce(p.bitSaleForbidden, false) OR coalesce(l.bitSaleForbidden, false)
  FROM Product p, Level l WHERE p.intIDProduct = i.intIDProduct AND l.intIDLevel = i.intIDLevel AND i.intIDProduct = "intIDProduct";
$$ LANGUAGE sql;
GO
-- The product save rules of a level or a parameter (its ISObject): the product property a rule sets on a product's
-- save (BusinessCore.GetSaveRules, in the server's mode) when the product is in the level or has the parameter.
CREATE TABLE ProductSaveRule (
  intIDRule serial PRIMARY KEY,
  intIDISObject int,
  guidGuid uuid,
  strName text,
  bitActive boolean,
  bitIsUsed boolean,
  strTargetProperty text,
  strTrueValue text,
  strFalseValue text,
  strCompareOperator text,
  strTestValue text,
  intIDSelectRootNode int,
  intApplyMode smallint,
  strOptions text,
  bitProtected boolean,
  bitRemoved boolean,
  intPriority int,
  datChangedOn timestamp DEFAULT now()
);
GO
CREATE TABLE Manufacturer (
  intIDManufacturer serial PRIMARY KEY,
  strName text,
  strLogo text,
  strIDLogo text,
  strLink text,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
-- a manufacturer's delete takes its texts and its entries in the rights holders' filters
CREATE FUNCTION DSG_ManufacturerDeleted() RETURNS trigger AS $$
BEGIN
  PERFORM DSG_ObjectDeleted(OLD.intIDISObject, OLD.intIDLanguageDependant);
  DELETE FROM ManufacturerInFilterForRightsHolder WHERE intIDManufacturer = OLD.intIDManufacturer;
  RETURN OLD;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER trManufacturerDeleted AFTER DELETE ON Manufacturer FOR EACH ROW EXECUTE FUNCTION DSG_ManufacturerDeleted();
GO

-- Settings: sections of subsections of named values (BusinessCore.GetGlobalSettSection ...).
CREATE TABLE GlobalSettSection (
  intIDGlobalSettSection serial PRIMARY KEY,
  strSectionCode text,
  bitTemplatePrecompileRequired boolean,
  intIDISObject int
);
GO
CREATE TABLE GlobalSettSubSection (
  intIDGlobalSettSubSection serial PRIMARY KEY,
  intIDGlobalSettSection int,
  strSubSectionCode text,
  strDescription text
);
GO
CREATE TABLE GlobalSettValue (
  intIDGlobalSettValue serial PRIMARY KEY,
  intIDGlobalSettSubSection int,
  strKeyName text,
  strValue text,
  strDefaultValue text,
  strValueType text,
  bitExchangeDisabled boolean
);
GO
-- The changes of the settings' values (GlobalSettSection.ReadChangesLogAsync), written by the trigger below: the
-- previous and new value of an added or changed value.
CREATE TABLE GlobalSettChangeLog (
  intIDRow serial PRIMARY KEY,
  intIDGlobalSettValue int,
  datChangedOn timestamp,
  intChangeType int,
  intIDAccount int,
  strPrevValue text,
  strNewValue text,
  intSourceType int,
  strPCName text,
  strPCUser text,
  bitInExchange boolean
);
GO
CREATE FUNCTION trGlobalSettValueLog() RETURNS trigger AS $$
BEGIN
  IF TG_OP = 'INSERT' OR NEW.strValue IS DISTINCT FROM OLD.strValue THEN
    INSERT INTO GlobalSettChangeLog (intIDGlobalSettValue, datChangedOn, intChangeType, strPrevValue, strNewValue)
      VALUES (NEW.intIDGlobalSettValue, now(), CASE TG_OP WHEN 'INSERT' THEN 1 ELSE 0 END,
        CASE TG_OP WHEN 'INSERT' THEN NULL ELSE OLD.strValue END, NEW.strValue);
  END IF;
  RETURN NEW;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER GlobalSettValueLog AFTER INSERT OR UPDATE ON GlobalSettValue
  FOR EACH ROW EXECUTE FUNCTION trGlobalSettValueLog();
GO

-- The gift module (OrderGifts): the price ranges of the order with their gifts (products chosen by hand, or by
-- level and price limits), and the products chosen by hand; its settings are the section ORDERGIFTMODULE.
CREATE TABLE OrderGiftRange (
  intIDOrderGiftRange serial PRIMARY KEY,
  numMinOrderPriceWithVat float8,
  intSelectionType smallint,
  bitEnabled boolean,
  numMaxProductPriceWithVat float8,
  numMinProductPriceWithVat float8,
  intIDLevel int,
  bitIncludeHidden boolean,
  bitIncludeForbidden boolean,
  strOrdering text,
  bitIsDesc boolean,
  intMaxCount int,
  bitRandom boolean,
  intIDISObject int
);
GO
CREATE TABLE OrderGiftProduct (
  intIDRow serial PRIMARY KEY,
  intIDOrderGiftRange int,
  intIDProduct int,
  intOrdering int
);
GO

-- Filters of the products a rights holder sees: levels, manufacturers and a tree of select conditions.
CREATE TABLE FilterForRightsHolder (
  intIDFilter serial PRIMARY KEY,
  intIDRightsHolder int,
  guidGuid uuid,
  bitEnabled boolean,
  strName text,
  strOptions text,
  intOrdering int,
  intPriority smallint,
  intMode smallint,
  intMode2 smallint,
  intIDSelectRootNode int,
  intFilterType smallint,
  datCreatedOn timestamp,
  datChangedOn timestamp
);
GO
CREATE TABLE LevelInFilterForRightsHolder (
  bigIDRow bigserial PRIMARY KEY,
  intIDFilter int,
  intIDLevel int
);
GO
CREATE TABLE ManufacturerInFilterForRightsHolder (
  bigIDRow bigserial PRIMARY KEY,
  intIDFilter int,
  intIDManufacturer int
);
GO
CREATE TABLE SelectConditionNode (
  intIDSelectConditionNode serial PRIMARY KEY,
  intOperator smallint,
  intIDSelectConditionNodeParent int,
  guidguid uuid
);
GO
CREATE TABLE SelectCondition (
  intSelectConditionID serial PRIMARY KEY,
  guidguid uuid,
  strPossibleValues text,
  intSearchOperator int,
  strConstraint text,
  bitIsDynamicCondition boolean,
  intIDSelectConditionNode int
);
GO

-- The layout module (Quaretix.InShop.LayoutModule): tag groups, their tags and typed properties with a value per
-- shop profile; user texts; the languages of shop profiles.
CREATE TABLE TagGroups (
  intIDTagGroups serial PRIMARY KEY,
  guidGuid uuid,
  strName text,
  intIDISObject int
);
GO
CREATE TABLE Tag (
  intIDTag serial PRIMARY KEY,
  intIDTagGroups int,
  strName text,
  strDescription text
);
GO
CREATE TABLE TagProperties (
  intIDTagProperties serial PRIMARY KEY,
  intIDTag int,
  strName text,
  strType text,
  strTextID text,
  strDescription text,
  strDefaultValue text
);
GO
CREATE TABLE TagPropertiesValues (
  intIDTagPropertiesValues serial PRIMARY KEY,
  intIDTagProperties int,
  intIDProfile int,
  strValue text
);
GO
CREATE TABLE UserText (
  intIDUserText serial PRIMARY KEY,
  strUserTextIdentifier text,
  strText text
);
GO
CREATE TABLE ProfileLanguage (
  intIDProfileLanguage serial PRIMARY KEY,
  intIDProfile int,
  intIDLanguage int
);
GO
-- The changes of the tag properties' values (TagGroups.ReadChangesLogAsync), written by the trigger below: the
-- previous and new value of an added or changed value.
CREATE TABLE TagPropertiesChangeLog (
  intIDRow serial PRIMARY KEY,
  intIDTagProperties int,
  intIDProfile int,
  datChangedOn timestamp,
  intChangeType int,
  intSourceType int,
  strPCUser text,
  strPCName text,
  bitInExchange boolean,
  strPrevValue text,
  strNewValue text,
  intIDAccount int,
  intIDLanguage int
);
GO
CREATE FUNCTION trTagPropertiesValuesLog() RETURNS trigger AS $$
BEGIN
  IF TG_OP = 'INSERT' OR NEW.strValue IS DISTINCT FROM OLD.strValue THEN
    INSERT INTO TagPropertiesChangeLog (intIDTagProperties, intIDProfile, datChangedOn, intChangeType, strPrevValue, strNewValue)
      VALUES (NEW.intIDTagProperties, NEW.intIDProfile, now(), CASE TG_OP WHEN 'INSERT' THEN 1 ELSE 0 END,
        CASE TG_OP WHEN 'INSERT' THEN NULL ELSE OLD.strValue END, NEW.strValue);
  END IF;
  RETURN NEW;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER TagPropertiesValuesLog AFTER INSERT OR UPDATE ON TagPropertiesValues
  FOR EACH ROW EXECUTE FUNCTION trTagPropertiesValuesLog();
GO
-- The shop profiles' default price lists, as the business layer reads them without an active profile
-- (BusinessCore.ImportEndPriceList and the like; the connector managers): its queries compare bitIsDefault to 1.
CREATE TABLE LAY_Profile (
  intIDProfile serial PRIMARY KEY,
  intIDISObject int,
  bitIsDefault smallint,
  intDefaultPriceList int,
  intDefBuyingPriceListID int,
  intDefRecPriceListID int
);
GO
ALTER TABLE ProfileLanguage ADD COLUMN bitIsDefault boolean;
GO
-- The kinds of shop objects (ISObjectType: the config name of an object of each intIDISObjectType) and the URL
-- references (links and files) of shop objects.
CREATE TABLE ISObjectType (
  intIDISObjectType int PRIMARY KEY,
  strDescription text,
  strConfigName text,
  strConfigCollection text,
  bitACCESSEnabled boolean,
  bitREADEnabled boolean,
  bitWRITEEnabled boolean,
  bitCHANGEEnabled boolean,
  bitDELETEEnabled boolean,
  bitEXECUTEEnabled boolean,
  bitCHANGERIGHTSEnabled boolean
);
GO
CREATE TABLE URLReference (
  intIDURLReference serial PRIMARY KEY,
  strIcon text,
  intReferenceType smallint,
  intDisplayText smallint,
  intIDISObject int,
  strGuid text,
  bitLangInDependent boolean,
  strURLAddress text,
  strDescription text,
  intOrdering int,
  strIconGuid text,
  intWindowType smallint,
  strFileList text,
  intUsage smallint,
  bitProtected boolean,
  intLimitAccessDays int
);
GO
-- Customers' groups (counted against the licence).
CREATE TABLE AccountGroup (
  intIDAccountGroup serial PRIMARY KEY,
  intType smallint,
  intIDPriceList int,
  intIDRightsHolder int,
  intIDISObject int
);
GO
-- The members of the account groups (the access groups give the users with access, AccountWithAccessCollection).
CREATE TABLE AccountInAccountGroup (
  intIDRow serial PRIMARY KEY,
  intIDAccount int,
  intIDAccountGroup int
);
GO
-- a customer group's delete takes its members and its own rights holder (made with the group) with its rights and
-- discounts
CREATE FUNCTION DSG_AccountGroupDeleted() RETURNS trigger AS $$
BEGIN
  PERFORM DSG_ObjectDeleted(OLD.intIDISObject, NULL);
  DELETE FROM AccountInAccountGroup WHERE intIDAccountGroup = OLD.intIDAccountGroup;
  DELETE FROM Rights WHERE intIDRightsHolder = OLD.intIDRightsHolder;
  DELETE FROM DiscountForRightsHolder WHERE intIDRightsHolder = OLD.intIDRightsHolder;
  DELETE FROM RightsHolder WHERE intIDRightsHolder = OLD.intIDRightsHolder;
  RETURN OLD;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER trAccountGroupDeleted AFTER DELETE ON AccountGroup FOR EACH ROW EXECUTE FUNCTION DSG_AccountGroupDeleted();
GO
-- The licence restrictions (Global.Restrictions); no row is shipped: without demo_state the licence is a demo.
CREATE TABLE Global_Restrictions (
  KeyName text PRIMARY KEY,
  Value text,
  ValueType text,
  Version text,
  Rank int,
  BuyEnabled boolean,
  LastModified timestamp
);
GO
-- A restriction saved (Restrictions.SaveRestrictions, which empties the table first), stamped with the time.
CREATE FUNCTION Global_sp_AddRestriction("KeyName" text, "Value" text, "ValueType" text, "Version" text,
  "BuyEnabled" boolean, "Rank" int) RETURNS void AS $$
  INSERT INTO Global_Restrictions (KeyName, Value, ValueType, Version, Rank, BuyEnabled, LastModified)
    VALUES ("KeyName", "Value", "ValueType", "Version", "Rank", "BuyEnabled", now());
$$ LANGUAGE sql;
GO

-- The price context of a set of price lists (PriceModule: default, action, buying and recommended list, NULL = none).
CREATE TABLE PriceContext (
  intIDPriceContext serial PRIMARY KEY,
  intIDDefaultPriceList int,
  intIDActionPriceList int,
  intIDDefBuyingPriceList int,
  intIDDefRecPriceList int
);
GO

-- Rights: the function classes (rights that can be granted) and the rights of the rights holders
-- (Account.intIDRightsHolder) to them (BusinessCore.UserHasRightToFunctionExecute).
CREATE TABLE FunctionClass (
  intIDFunctionClass serial PRIMARY KEY,
  strShortName text,
  strDescription text,
  bitDefaultRight boolean,
  bitRemovable boolean,
  bitInterface boolean,
  intIDISObject int
);
GO
CREATE TABLE Rights (
  intIDRight serial PRIMARY KEY,
  intIDRightsHolder int,
  intIDFunctionClass int,
  intIDISObject int,
  bitRight boolean
);
GO

-- The settings module (019): the rights holders of the accounts and roles, the roles, the discounts of a rights
-- holder (the price rules' margins per level).
CREATE TABLE RightsHolder (
  intIDRightsHolder serial PRIMARY KEY,
  intHolderType smallint
);
GO
CREATE TABLE Role (
  intIDRole serial PRIMARY KEY,
  intIDRightsHolder int,
  intIDISObject int
);
GO
CREATE TABLE Discount (
  intIDDiscount serial PRIMARY KEY,
  intDiscountType smallint,
  intIDLevel int,
  bitIsAbsolute boolean,
  numValue float8,
  numValueWithVat float8,
  numMinimumAmount float8,
  numMaximumAmount float8,
  numMinimumPrice float8,
  numMaximumPrice float8,
  datValidSince timestamp,
  datValidThru timestamp,
  intAmountDiscountApplicationRule smallint,
  intIDISObject int
);
GO
CREATE TABLE DiscountForRightsHolder (
  intIDRow serial PRIMARY KEY,
  intIDRightsHolder int,
  intIDDiscount int
);
GO
-- the GDPR processing reason kinds (their defaults and own values; the settings of new accounts are kept in them)
CREATE TABLE ProcessingReasonKind (
  intIDProcessingReasonKind serial PRIMARY KEY,
  intIDProcessingReason int,
  intDefIDLegalTitle int,
  intIDLegalTitle int,
  intTargetType smallint,
  intOrdering int,
  intIDAccountProcessingReason int,
  intDefIDAccountProcessingReason int,
  intDependencyMode smallint,
  intDefDependencyMode smallint,
  bitLocked boolean,
  bitDefEnabled boolean,
  bitEnabled boolean,
  bitEnabledIsValid boolean,
  bitDefAssignOnEventEnabled boolean,
  bitAssignOnEventEnabled boolean,
  bitAssignOnEventEnabledIsValid boolean,
  bitDefUserConsentRequired boolean,
  bitUserConsentRequiredIsValid boolean,
  bitUserConsentRequired boolean,
  intIDConsentLanguageDependant int,
  bitDefEmailVerificationRequired boolean,
  bitEmailVerificationRequired boolean,
  bitEmailVerificationRequiredIsValid boolean,
  bitIsConsentImplicit boolean,
  bitDefIsConsentImplicit boolean,
  bitIsConsentImplicitIsValid boolean,
  strFormConsentName text,
  strDefFormConsentName text,
  bitSetDefaultExpiration boolean,
  bitDefSetDefaultExpiration boolean,
  bitSetDefaultExpirationIsValid boolean,
  intExpirationUnit smallint,
  intDefExpirationUnit smallint,
  intDefaultExpiration int,
  intDefDefaultExpiration int,
  datExpiresOn timestamp,
  datDefExpiresOn timestamp,
  intFinishingMode smallint,
  intDefFinishingMode smallint,
  intAutoAssignment smallint,
  intDefAutoAssignment smallint,
  bitImplicitConsentOnAutoAssignment boolean,
  bitDefImplicitConsentOnAutoAssignment boolean,
  bitImplicitConsentOnAutoAssignmentIsValid boolean,
  bitVisible boolean,
  bitDefVisible boolean,
  bitVisibleIsValid boolean,
  intForCustomerType smallint,
  intDefForCustomerType smallint,
  intForRegistered smallint,
  intDefForRegistered smallint,
  intForAutoRegistered smallint,
  intDefForAutoRegistered smallint,
  intForAccountUsage smallint,
  intDefForAccountUsage smallint,
  intForSendNews smallint,
  intDefForSendNews smallint,
  intForPublicAddress smallint,
  intDefForPublicAddress smallint,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
-- a kind's rules (by order state) and the events it is assigned on
CREATE TABLE ProcessingReasonRule (
  intIDRule serial PRIMARY KEY,
  intIDProcessingReasonKind int,
  guidGUID uuid,
  bitBuiltIn boolean,
  intRuleType smallint,
  intOrderState smallint,
  bitSetExpiration boolean,
  bitDefSetExpiration boolean,
  bitSetExpirationIsValid boolean,
  intExpirationBorder smallint,
  intDefExpirationBorder smallint,
  intExpirationUnit smallint,
  intDefExpirationUnit smallint,
  intExpiration int,
  intDefExpiration int,
  bitChangeLegalTitle boolean,
  bitDefChangeLegalTitle boolean,
  bitChangeLegalTitleIsValid boolean,
  intIDNewLegalTitle int,
  intDefIDNewLegalTitle int,
  intIDNewLegalTitle2 int,
  intDefIDNewLegalTitle2 int,
  strOtherConditions text,
  strDefOtherConditions text
);
GO
CREATE TABLE ProcessingReasonKindToEvent (
  intIDRow serial PRIMARY KEY,
  intEvent smallint,
  intIDProcessingReasonKind int,
  bitBuiltIn boolean
);
GO

-- The Designer's settings (its SQLConfig): values by section and key.
CREATE TABLE DesignerConfig (
  strSection text,
  strKey text,
  strValue text,
  PRIMARY KEY (strSection, strKey)
);
GO

-- The Designer's lists (004): the columns of their grids (grid "CODEBOOK_GRID_<list>": the column's name, the item's
-- property it shows, its place and width), the modules' user filters (a filter's levels and conditions) and what the
-- filters of a module may test.
CREATE TABLE DSG_GridColumn (
  intIDGridColumn serial PRIMARY KEY,
  strGridName text,
  strName text,
  strPropertyFullName text,
  intOrdering int,
  intWidth int
);
GO
-- the lists' grids: a column per row (a list's CellValueNeeded fills the columns it names itself)
INSERT INTO DSG_GridColumn (strGridName, strName, strPropertyFullName, intOrdering, intWidth) VALUES
  ('CODEBOOK_GRID_AccountGroupsCodebook', 'name', 'Name', 1, 220),
  ('CODEBOOK_GRID_AccountGroupsCodebook', 'textid', 'TextID', 2, 120),
  ('CODEBOOK_GRID_AccountGroupsCodebook', 'type', 'Type', 3, 120),
  ('CODEBOOK_GRID_AccountGroupsCodebook', 'pricelist', 'IDPriceList', 4, 150),
  ('CODEBOOK_GRID_AccountGroupsCodebook', 'discount', 'AccountGroupDiscount', 5, 90),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'textid', 'TextID', 1, 150),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'code', 'Code', 2, 100),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'groupname', 'IDGenericGroup', 3, 130),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'sizecategory', 'SizeCategory', 4, 80),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'strengthcategory', 'StrengthCategory', 5, 100),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'length', 'Length', 6, 70),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'width', 'Width', 7, 70),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'height', 'Height', 8, 70),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'weight', 'Weight', 9, 70),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'maxweight', 'MaxWeight', 10, 80),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'price', 'Price', 11, 80),
  ('CODEBOOK_GRID_PackingBoxesCodebook', 'ordering', 'Ordering', 12, 70),
  ('CODEBOOK_GRID_PriceListsCodebook', 'name', 'TextID', 1, 220),
  ('CODEBOOK_GRID_PriceListsCodebook', 'description', 'Description', 2, 250),
  ('CODEBOOK_GRID_PriceListsCodebook', 'type', 'Type', 3, 80),
  ('CODEBOOK_GRID_PriceListsCodebook', 'supplier', 'IDSupplier', 4, 150),
  ('CODEBOOK_GRID_PropertyGroupsCodebook', 'name', 'Name', 1, 220),
  ('CODEBOOK_GRID_PropertyGroupsCodebook', 'description', 'Description', 2, 300),
  ('CODEBOOK_GRID_PropertiesCodebook', 'name', 'Name', 1, 220),
  ('CODEBOOK_GRID_PropertiesCodebook', 'textid', 'TextID', 2, 130),
  ('CODEBOOK_GRID_PropertiesCodebook', 'type', 'TypeEnum', 3, 90),
  ('CODEBOOK_GRID_PropertiesCodebook', 'kind', 'KindEnum', 4, 90),
  ('CODEBOOK_GRID_PropertiesCodebook', 'unit', 'Unit', 5, 60),
  ('CODEBOOK_GRID_PropertiesCodebook', 'priority', 'Priority', 6, 60),
  ('CODEBOOK_GRID_UsersWithAccessCodebook', 'username', 'Username', 1, 150),
  ('CODEBOOK_GRID_UsersWithAccessCodebook', 'firstname', 'ContactPersonFirstName', 2, 110),
  ('CODEBOOK_GRID_UsersWithAccessCodebook', 'surname', 'ContactPersonSurname', 3, 130),
  ('CODEBOOK_GRID_UsersWithAccessCodebook', 'email', 'ContactPersonEmail', 4, 170),
  ('CODEBOOK_GRID_UsersWithAccessCodebook', 'disabled', 'Disabled', 5, 70),
  ('CODEBOOK_GRID_UsersWithAccessCodebook', 'lastaccess', 'LastAccess', 6, 120),
  ('CODEBOOK_GRID_PaymentsCodebook', 'name', 'Name', 1, 220),
  ('CODEBOOK_GRID_PaymentsCodebook', 'ident', 'PaymentIdent', 2, 130),
  ('CODEBOOK_GRID_PaymentsCodebook', 'usageenabled', 'UsageEnabled', 3, 70),
  ('CODEBOOK_GRID_PaymentsCodebook', 'price', 'PaymentPrice', 4, 90),
  ('CODEBOOK_GRID_PaymentsCodebook', 'pricewithvat', 'PaymentPriceWithVat', 5, 90),
  ('CODEBOOK_GRID_PaymentsCodebook', 'currency', 'IDCurrency', 6, 90),
  ('CODEBOOK_GRID_PaymentsCodebook', 'ordering', 'Ordering', 7, 70),
  ('CODEBOOK_GRID_PaymentsCodebook', 'enabledcurrencies', 'IDCurrency', 8, 110),
  ('CODEBOOK_GRID_PaymentsCodebook', 'enableddomains', 'IDCurrency', 9, 110),
  ('CODEBOOK_GRID_PaymentsCodebook', 'enabledcountries', 'IDCurrency', 10, 110),
  ('CODEBOOK_GRID_DeliveryMethodsCodebook', 'name', 'Name', 1, 250),
  ('CODEBOOK_GRID_DeliveryMethodsCodebook', 'usageenabled', 'UsageEnabled', 2, 70),
  ('CODEBOOK_GRID_DeliveryMethodsCodebook', 'deliverytype', 'DeliveryType', 3, 90),
  ('CODEBOOK_GRID_DeliveryMethodsCodebook', 'maxweight', 'MaxWeight', 4, 90),
  ('CODEBOOK_GRID_DeliveryMethodsCodebook', 'ordering', 'Ordering', 5, 70),
  ('CODEBOOK_GRID_LegalTitleCodebook', 'name', 'Name', 1, 250),
  ('CODEBOOK_GRID_LegalTitleCodebook', 'textid', 'TextID', 2, 150),
  ('CODEBOOK_GRID_LegalTitleCodebook', 'code', 'Code', 3, 100),
  ('CODEBOOK_GRID_LegalTitleCodebook', 'userconsentrequired', 'UserConsentRequired', 4, 120),
  ('CODEBOOK_GRID_ProcessingReasonCodebook', 'name', 'Name', 1, 250),
  ('CODEBOOK_GRID_ProcessingReasonCodebook', 'textid', 'TextID', 2, 150),
  ('CODEBOOK_GRID_ProcessingReasonCodebook', 'code', 'Code', 3, 100),
  ('CODEBOOK_GRID_ProcessingReasonCodebook', 'ordering', 'Ordering', 4, 70),
  ('CODEBOOK_GRID_ProcessingReasonKindCodebook', 'rownumber', 'Ordering', 1, 50),
  ('CODEBOOK_GRID_ProcessingReasonKindCodebook', 'name', 'Name', 2, 220),
  ('CODEBOOK_GRID_ProcessingReasonKindCodebook', 'targettype', 'TargetType', 3, 110),
  ('CODEBOOK_GRID_ProcessingReasonKindCodebook', 'enabled', 'Enabled', 4, 70),
  ('CODEBOOK_GRID_ProcessingReasonKindCodebook', 'autoassignphase', 'AutoAssignPhase', 5, 90),
  ('CODEBOOK_GRID_ProcessingReasonKindCodebook', 'eventslist', 'Ordering', 6, 200),
  ('CODEBOOK_GRID_ProcessingReasonKindCodebook', 'conditions', 'Ordering', 7, 200);
GO
CREATE TABLE DSG_Filters (
  intIDFilter serial PRIMARY KEY,
  guidModuleID uuid,
  intIDAccount int,
  strName text,
  bitIsFast boolean
);
GO
CREATE TABLE DSG_Filters_Levels (
  intIDFilterLevel serial PRIMARY KEY,
  intIDFilter int,
  intIDParentLevel int,
  intLogicalOperator int
);
GO
CREATE TABLE DSG_Filters_Conditions (
  intIDFilterCondition serial PRIMARY KEY,
  intIDFilterLevel int,
  intIDFilterConstraint int,
  intSearchOperator int,
  strValue text,
  strPropertyUID text
);
GO
CREATE TABLE DSG_Filters_Constraints (
  intIDFilterConstraint serial PRIMARY KEY,
  guidModuleID uuid,
  strConstraintName text,
  strDataType text,
  strCaption text,
  bitParamSearch boolean
);
GO
-- 1 when the module's filters have something to test, else 0
CREATE FUNCTION DSG_Filters_ModuleConstraintsExists("guidModuleID" uuid) RETURNS int AS $$
  SELECT CASE WHEN EXISTS (SELECT 1 FROM DSG_Filters_Constraints WHERE guidModuleID = "guidModuleID") THEN 1 ELSE 0 END;
$$ LANGUAGE sql STABLE;
GO
-- the orders module's list (OrdersCodebook): its columns (the state shows its name, the customer the names and firm of
-- the invoice address or the ordering account's contact address), what its filters may test, and its fast filters
-- (everybody's): the order's number and its customer, each containing the value searched for
INSERT INTO DSG_GridColumn (strGridName, strName, strPropertyFullName, intOrdering, intWidth) VALUES
  ('CODEBOOK_GRID_OrdersCodebook', 'documentnumber', 'DocumentNumber', 1, 110),
  ('CODEBOOK_GRID_OrdersCodebook', 'createdon', 'CreatedOn', 2, 130),
  ('CODEBOOK_GRID_OrdersCodebook', 'state', 'OrderState', 3, 150),
  ('CODEBOOK_GRID_OrdersCodebook', 'customer', 'InvoiceAddress.Surname', 4, 200),
  ('CODEBOOK_GRID_OrdersCodebook', 'price', 'MerchantPrice', 5, 90),
  ('CODEBOOK_GRID_OrdersCodebook', 'pricewithvat', 'MerchantPriceWithVAT', 6, 90);
GO
INSERT INTO DSG_Filters_Constraints (guidModuleID, strConstraintName, strDataType, strCaption, bitParamSearch)
  SELECT 'bd1e444f-3e8f-4637-88df-8acca26e8de9', n, t, c, false FROM (VALUES ('DocumentNumber', 'System.String', 'Číslo objednávky'),
    ('OrderCustomer', 'System.String', 'Zákazník'), ('DateCreated', 'System.DateTime', 'Vytvořena'), ('OrderState', 'System.Int16', 'Stav')) x(n, t, c);
GO
WITH f AS (INSERT INTO DSG_Filters (guidModuleID, intIDAccount, strName, bitIsFast)
    SELECT 'bd1e444f-3e8f-4637-88df-8acca26e8de9', 0, strCaption, true FROM DSG_Filters_Constraints
    WHERE guidModuleID = 'bd1e444f-3e8f-4637-88df-8acca26e8de9' AND strConstraintName IN ('DocumentNumber', 'OrderCustomer') RETURNING intIDFilter, strName),
  l AS (INSERT INTO DSG_Filters_Levels (intIDFilter, intLogicalOperator) SELECT intIDFilter, 0 FROM f RETURNING intIDFilterLevel, intIDFilter)
INSERT INTO DSG_Filters_Conditions (intIDFilterLevel, intIDFilterConstraint, intSearchOperator, strValue)
  SELECT l.intIDFilterLevel, c.intIDFilterConstraint, 10, '' FROM l JOIN f USING (intIDFilter)
  JOIN DSG_Filters_Constraints c ON c.strCaption = f.strName AND c.guidModuleID = 'bd1e444f-3e8f-4637-88df-8acca26e8de9';
GO

-- The business objects the Designer's lists show (004): packing boxes and their groups, property groups, payment
-- methods and their attributes, the GDPR legal titles, processing reasons and their kinds, suppliers, delivery methods,
-- properties, storerooms, component groups (columns: the Attributes fields with their type prefixes).
-- whom rights and filters belong to (an account's or a group's), made with a new account group
-- a rights holder's discounts (a new account group's personal discount)
-- Files kept in the database (the Designer's SQLFS: pictures and thumbnails of products, files of shop objects),
-- by level and sub level (for product pictures level 2 and the IDProduct).
CREATE TABLE DSG_SQLFS_File (
  guidID uuid PRIMARY KEY,
  intLevelID int,
  intSubLevelID int,
  intIDOwner int,
  intIDISObject int,
  intIDISObjectType int,
  strOriginalFileName text,
  strOriginalExtension text,
  strOriginalPath text,
  strDescription text,
  intSize int,
  intDataWidth int,
  intDataHeight int,
  intType int,
  intDataHashCode bigint,
  blobThumbnail bytea,
  blobData bytea,
  datChangedOn timestamp
);
GO
-- a copy of a stored file under a new id (Level.CloneItem's pictures; its CreateCloneProcedureForSingleImage makes the
-- procedure on SQL Server when missing): the new id
CREATE FUNCTION DSG_SQLFS_File_Clone_ByGuid("guidID" uuid) RETURNS uuid AS $$
  INSERT INTO DSG_SQLFS_File (guidID, intLevelID, intSubLevelID, intIDOwner, intIDISObject, intIDISObjectType, strOriginalFileName,
    strOriginalExtension, strOriginalPath, strDescription, intSize, intDataWidth, intDataHeight, intType, intDataHashCode, blobThumbnail, blobData, datChangedOn)
  SELECT gen_random_uuid(), intLevelID, intSubLevelID, intIDOwner, intIDISObject, intIDISObjectType, strOriginalFileName, strOriginalExtension,
    strOriginalPath, strDescription, intSize, intDataWidth, intDataHeight, intType, intDataHashCode, blobThumbnail, blobData, datChangedOn
  FROM DSG_SQLFS_File WHERE guidID = "guidID"
  RETURNING guidID;
$$ LANGUAGE sql;
GO

-- The products module (031): a product's prices (in a currency, in a price list, from an amount); the discount
-- types (the extra pays of a product, those above 100; none installed here).
CREATE TABLE Price (
  intIDPrice serial PRIMARY KEY,
  intIDProduct int,
  intIDCurrency int,
  intIDPriceList int,
  numMinAmount float8,
  numValue float8,
  numValueWithVat float8
);
GO
-- The price module's calculation levels (EnumCalculationLevel, their rows in spInsertBasicAppData): rounding,
-- discount application and outside modules of each level.
CREATE TABLE PriceCalculationLevel (
  intIDPriceCalculationLevel int PRIMARY KEY,
  strDescription text,
  intRoundingType smallint DEFAULT 0,
  bitCheckBuyingPrice boolean DEFAULT false,
  intDiscountApplicationType smallint DEFAULT 0,
  strEnumName text,
  intDiscountApplyWayOnPrice smallint DEFAULT 0,
  strExternalModules text
);
GO
CREATE TABLE DiscountType (
  intIDDiscountType smallint PRIMARY KEY,
  intPriority int,
  intIDPriceCalculationLevel int,
  strDescription text,
  strEnumName text
);
GO
-- discounts (a product's action discount, margins and extra pays) and the products they apply to

CREATE TABLE PackingBox (
  intIDPackingBox serial PRIMARY KEY,
  strCode text,
  bitUsageEnabled boolean,
  intSizeCategory smallint,
  intStrengthCategory smallint,
  strRemark text,
  bigIDGenericGroup bigint,
  numLength float8,
  numWidth float8,
  numHeight float8,
  numInnerLength float8,
  numInnerWidth float8,
  numInnerHeight float8,
  numWeight float8,
  numMaxWeight float8,
  numPrice float8,
  numPriceWithVat float8,
  intIDCurrency int,
  bitKeepUpSide boolean,
  intOrdering int,
  intIDSettingHolder int,
  intIDISObject int
);
GO
CREATE TABLE GenericGroup (
  bigIDGenericGroup bigserial PRIMARY KEY,
  intGenericGroupType smallint,
  strCode text,
  bigIDParentGroup bigint,
  bitIsEnabled boolean,
  intOrdering int,
  numNumber1 float8,
  numNumber2 float8,
  numNumber3 float8,
  intInt1 int,
  intInt2 int,
  intInt3 int,
  bitSign1 boolean,
  bitSign2 boolean,
  bitSign3 boolean,
  bitSign4 boolean,
  bitSign5 boolean,
  strInvText1 text,
  strInvText2 text,
  strInvText3 text,
  strInvText4 text,
  strInvText5 text,
  intIDSettingHolder int,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE PropertyGroup (
  intIDPropertyGroup serial PRIMARY KEY,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE PaymentMethod (
  intIDPaymentMethod serial PRIMARY KEY,
  intIDParentPayment int,
  intPaymentType smallint,
  intAccountType smallint,
  intOrdering int,
  bitUsageEnabled boolean,
  intIDCurrency int,
  intIDVATRate int,
  numPaymentPrice float8,
  numPaymentPriceWithVat float8,
  numPaymentDiscount float8,
  numMinPrice float8,
  numMaxPrice float8,
  bitMinMaxPriceWithVat boolean,
  bitQueryForPaymentState boolean,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE PaymentMethodPaymentAttrs (
  intIDRow serial PRIMARY KEY,
  strName text,
  strValue text,
  intIDPaymentMethod int
);
GO
CREATE TABLE PaymentMethodMerchantAttrs (
  intIDRow serial PRIMARY KEY,
  intIDPaymentMethod int,
  strName text,
  strValue text
);
GO
CREATE TABLE PaymentMethodForcedAttrs (
  intIDRow serial PRIMARY KEY,
  strName text,
  strValue text,
  intIDPaymentMethod int
);
GO
-- which delivery methods a payment method goes with
CREATE TABLE PaymentDeliveryCombo (
  intIDRow serial PRIMARY KEY,
  intIDPaymentMethod int,
  intIDDeliveryMethod int
);
GO
-- a payment method's delete takes its texts, attributes and pairings with delivery methods
CREATE FUNCTION DSG_PaymentMethodDeleted() RETURNS trigger AS $$
BEGIN
  PERFORM DSG_ObjectDeleted(OLD.intIDISObject, OLD.intIDLanguageDependant);
  DELETE FROM PaymentMethodPaymentAttrs WHERE intIDPaymentMethod = OLD.intIDPaymentMethod;
  DELETE FROM PaymentMethodMerchantAttrs WHERE intIDPaymentMethod = OLD.intIDPaymentMethod;
  DELETE FROM PaymentMethodForcedAttrs WHERE intIDPaymentMethod = OLD.intIDPaymentMethod;
  DELETE FROM PaymentDeliveryCombo WHERE intIDPaymentMethod = OLD.intIDPaymentMethod;
  RETURN OLD;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER trPaymentMethodDeleted AFTER DELETE ON PaymentMethod FOR EACH ROW EXECUTE FUNCTION DSG_PaymentMethodDeleted();
GO

CREATE TABLE LegalTitle (
  intIDLegalTitle serial PRIMARY KEY,
  strCode text,
  bitUserConsentRequired boolean,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE ProcessingReason (
  intIDProcessingReason serial PRIMARY KEY,
  strCode text,
  intIDConsentLanguageDependant int,
  intOrdering int,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE Supplier (
  intIDSupplier serial PRIMARY KEY,
  strName text,
  intIDISObject int
);
GO
CREATE TABLE DeliveryMethod (
  intIDDeliveryMethod serial PRIMARY KEY,
  intIDParentDelivery int,
  intDeliveryType smallint,
  intAccountType smallint,
  intOrdering int,
  bitUsageEnabled boolean,
  intIDPostageCurrency int,
  intIDPostageVATRate int,
  intIDPackingCurrency int,
  intIDPackingVATRate int,
  intPostageIntervalsBy smallint,
  intPackingIntervalsBy smallint,
  intIntervalBordersType smallint,
  bitPostageByParcels boolean,
  bitAlwaysUsePostageLumpPrice boolean,
  bitAlwaysUsePackingLumpPrice boolean,
  numPackingLumpPrice float8,
  numPackingLumpPriceWithVAT float8,
  bitMustSetPostageAndPackingPrices boolean,
  numMinWeight float8,
  numMaxWeight float8,
  numMinSize float8,
  numMaxSize float8,
  intMinMaxSizeType smallint,
  intUsageWithProductKinds smallint,
  intAllowedForProductKinds int,
  intAllowedForProductKindsMode smallint,
  intDisabledForProductKinds int,
  intDisabledForProductKindsMode smallint,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
-- a delivery method's postage and packing intervals (a postage interval's prices by weight and by country), the
-- countries it does not deliver to and its merchant and forced attributes
CREATE TABLE PostageInterval (
  intIDPostageInterval serial PRIMARY KEY,
  numMinimum float8,
  numMaximum float8,
  bitAlwaysUseLumpPrice boolean,
  intIDDeliveryMethod int,
  intIDSettingHolder int,
  numDefaultPrice float8,
  numDefaultPriceWithVAT float8
);
GO
CREATE TABLE PackingInterval (
  intIDPackingInterval serial PRIMARY KEY,
  numMinimum float8,
  numMaximum float8,
  bitAlwaysUseLumpPrice boolean,
  numLumpPrice float8,
  numLumpPriceWithVAT float8,
  numSinglePackagePrice float8,
  numSinglePackagePriceWithVAT float8,
  numSingleUnitPrice float8,
  numSingleUnitPriceWithVAT float8,
  intIDDeliveryMethod int
);
GO
CREATE TABLE WeightInterval (
  intIDWeightInterval serial PRIMARY KEY,
  numMinimum float8,
  numMaximum float8,
  intIDPostageInterval int,
  numDefaultPrice float8,
  numDefaultPriceWithVAT float8
);
GO
CREATE TABLE PostageIntervalLumpPriceToCountry (
  intIDRow serial PRIMARY KEY,
  numPrice float8,
  numPriceWithVAT float8,
  intIDCountry int,
  intIDPostageInterval int
);
GO
CREATE TABLE WeightIntervalPriceToCountry (
  intIDRow serial PRIMARY KEY,
  numPrice float8,
  numPriceWithVAT float8,
  intIDWeightInterval int,
  intIDCountry int
);
GO
CREATE TABLE CountryForbiddenDeliveryMethod (
  intIDRow serial PRIMARY KEY,
  intIDDeliveryMethod int,
  intIDCountry int
);
GO
CREATE TABLE DeliveryMethodMerchantAttrs (
  intIDRow serial PRIMARY KEY,
  strName text,
  strValue text,
  intIDDeliveryMethod int,
  bitVisible boolean
);
GO
CREATE TABLE DeliveryMethodForcedAttrs (
  intIDRow serial PRIMARY KEY,
  strName text,
  strValue text,
  intIDDeliveryMethod int
);
GO
-- a delivery method's delete takes its texts, intervals, forbidden countries, pairings with payment methods and
-- attributes; a postage interval's delete its weight intervals and prices by country, a weight interval's its prices
CREATE FUNCTION DSG_DeliveryMethodDeleted() RETURNS trigger AS $$
BEGIN
  PERFORM DSG_ObjectDeleted(OLD.intIDISObject, OLD.intIDLanguageDependant);
  DELETE FROM PostageInterval WHERE intIDDeliveryMethod = OLD.intIDDeliveryMethod;
  DELETE FROM PackingInterval WHERE intIDDeliveryMethod = OLD.intIDDeliveryMethod;
  DELETE FROM CountryForbiddenDeliveryMethod WHERE intIDDeliveryMethod = OLD.intIDDeliveryMethod;
  DELETE FROM PaymentDeliveryCombo WHERE intIDDeliveryMethod = OLD.intIDDeliveryMethod;
  DELETE FROM DeliveryMethodMerchantAttrs WHERE intIDDeliveryMethod = OLD.intIDDeliveryMethod;
  DELETE FROM DeliveryMethodForcedAttrs WHERE intIDDeliveryMethod = OLD.intIDDeliveryMethod;
  RETURN OLD;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER trDeliveryMethodDeleted AFTER DELETE ON DeliveryMethod FOR EACH ROW EXECUTE FUNCTION DSG_DeliveryMethodDeleted();
GO
CREATE FUNCTION DSG_PostageIntervalDeleted() RETURNS trigger AS $$
BEGIN
  DELETE FROM WeightInterval WHERE intIDPostageInterval = OLD.intIDPostageInterval;
  DELETE FROM PostageIntervalLumpPriceToCountry WHERE intIDPostageInterval = OLD.intIDPostageInterval;
  RETURN OLD;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER trPostageIntervalDeleted AFTER DELETE ON PostageInterval FOR EACH ROW EXECUTE FUNCTION DSG_PostageIntervalDeleted();
GO
CREATE FUNCTION DSG_WeightIntervalDeleted() RETURNS trigger AS $$
BEGIN
  DELETE FROM WeightIntervalPriceToCountry WHERE intIDWeightInterval = OLD.intIDWeightInterval;
  RETURN OLD;
END
$$ LANGUAGE plpgsql;
GO
CREATE TRIGGER trWeightIntervalDeleted AFTER DELETE ON WeightInterval FOR EACH ROW EXECUTE FUNCTION DSG_WeightIntervalDeleted();
GO
CREATE TABLE Property (
  intIDProperty serial PRIMARY KEY,
  intType smallint,
  intKind smallint,
  strUnit text,
  intPriority int,
  bitMustChoose boolean,
  bitAllowOwnTextValue boolean,
  bitWriteToOrder boolean,
  intIDDefaultPropertyTextValue int,
  bitDefaultBool boolean,
  numDefaultNumber float8,
  datDefaultDate timestamp,
  numNumberFrom float8,
  numNumberTo float8,
  numNumberStep float8,
  datDateFrom timestamp,
  datDateTo timestamp,
  numDateStep float8,
  bitFulltextSearch boolean,
  intFulltextMode smallint,
  strFulltextOptions text,
  intParamSearchControlType smallint,
  bitParamSearchDisabled boolean,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE Storeroom (
  intIDStoreroom serial PRIMARY KEY,
  strCode text,
  bitIsMain boolean,
  intType smallint,
  intPriority int,
  intOrdering int,
  intIDParentStoreroom int,
  intIDAddToStoreroom int,
  intIDCountry int,
  bitAddToSum boolean,
  bitHidden boolean,
  intIDSettingHolder int,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
-- the settings of a storeroom (its SettingHolder): named values by level (EnumSettingLevel: basic, merchant, forced)
CREATE TABLE SettingHolder (
  intIDSettingHolder serial PRIMARY KEY
);
GO
CREATE TABLE SettingAttrs (
  intIDRow serial PRIMARY KEY,
  intIDSettingHolder int,
  intSettingLevel smallint,
  strName text,
  strValue text
);
GO
CREATE TABLE ComponentGroup (
  intIDComponentGroup serial PRIMARY KEY,
  intIDComponentGroupName int,
  strDescription text,
  intIDLanguageDependant int,
  intIDISObject int
);
GO
CREATE TABLE PropertyInPropertyGroup (
  intIDRow serial PRIMARY KEY,
  intIDPropertyGroup int,
  intIDProperty int
);
GO
CREATE TABLE ProductInDiscount (
  intIDRow serial PRIMARY KEY,
  intIDDiscount int,
  intIDProduct int
);
GO
-- when a part of a shop object's data last changed (a product's save writes the parts it changed)
CREATE TABLE ISObjectPartialUpdateState (
  bigID bigserial PRIMARY KEY,
  intIDISObject int,
  intDataPart smallint,
  datChangedOn timestamp,
  datServerUpdating timestamp,
  strChange text
);
GO
-- a product's parameters (values of properties), stocks in storerooms, coupled products (banded, recommended,
-- alternative, grouped ...), component groups of an assembly and categories of outside services
CREATE TABLE ProductPropertyRefinement (
  intIDProductPropertyRefinement serial PRIMARY KEY,
  intIDProduct int,
  intIDProperty int,
  intOrdering int,
  bitSelectable boolean,
  bitMustChoose boolean,
  intIDDefaultPropertyTextValue int,
  bitDefaultBool boolean,
  numDefaultNumber float8,
  datDefaultDate timestamp,
  numNumberFrom float8,
  numNumberTo float8,
  numNumberStep float8,
  datDateFrom timestamp,
  datDateTo timestamp,
  numDateStep float8,
  numInitialCharge float8,
  numIntervalStep float8,
  numIntervalStepExtraCharge float8
);
GO
CREATE TABLE ProductInStoreroom (
  bigIDRow bigserial PRIMARY KEY,
  intIDStoreroom int,
  intIDProduct int,
  numAmount float8,
  datAmountValidOn timestamp,
  datAmountSetOn timestamp,
  numReservedAmount float8,
  numProcessingOrdersAmount float8,
  strIDES2 text
);
GO
CREATE TABLE CoupledProduct (
  intIDRow serial PRIMARY KEY,
  intSignificance smallint,
  intIDProduct int,
  intIDCoupledProduct int,
  intOrdering smallint,
  bitAutocreated boolean
);
GO
CREATE TABLE ComponentGroupForProduct (
  intIDComponentGroupForProduct serial PRIMARY KEY,
  intIDProductAssembly int,
  intIDComponentGroup int,
  intGroupOrdering int,
  bitRequired boolean,
  bitCanChooseMoreParts boolean,
  bitCanChooseDifferentAmountThanDefault boolean,
  numDefaultAmount float8,
  intChoosingMethod smallint
);
GO
-- the products of a component group (ComponentInComponentGroup)
CREATE TABLE ComponentInComponentGroup (
  intIDRow serial PRIMARY KEY,
  intIDComponentGroup int,
  intIDProduct int
);
GO
CREATE TABLE ExternalCategoryForProduct (
  intIDRow serial PRIMARY KEY,
  intIDProduct int,
  intExternalService smallint,
  strExternalCategory text
);
GO
-- the components of an assembled product (ComponentOfProduct)
CREATE TABLE ComponentOfProduct (
  intIDComponentOfProduct serial PRIMARY KEY,
  intIDProductAssembly int,
  intIDProduct int,
  numAmount float8,
  bitGroupPart boolean,
  numPrice float8,
  numPriceWithVAT float8,
  bitUseGivenPrice boolean,
  intPriceRounding smallint,
  bitUseAssemblyPriceList boolean,
  bitUseComponentVATOnAssembly boolean,
  intComponentDiscountApplyWay smallint,
  bitForceAssemblyAsService boolean,
  bitIncludeInWeightCalculation boolean,
  bitShowInComponentList boolean
);
GO
-- The final prices' pre-calculation (BusinessCore.GenerateOrderingQByPrice*: the products' order by price, the final
-- prices of a price context, the levels' price ranges). Its steps fill ProductPriceTemp for the live products (the
-- _ForProduct steps for one): the default and the action price list's prices in the default currency and the buying
-- and recommended ones (spInsertProductPricesToTemp), the best discount of the account's or the role's for the product
-- (spInsertProductDiscountToTemp: action, personal and special discounts, in per cent, valid now, of the product or its
-- level, for everyone or for these rights holders), the final price: the end price (without one, the buying price and its
-- margin or the recommended price less its discount) less the discount, or the action price if lower (and, with
-- bitActionPriceOnlyWhenDiscount, if an action discount applies), at least the buying price and its minimal margin, and
-- with the default country's VAT (spInsertSimplePricesToTemp); an assembly without a price: its components' (the given
-- price or the component's) times their amounts (spInsertCompPricesToTemp). Then the products' order by the final price
-- (spUpdateProductOrderingByPriceQ: Product.intOrderingByPrice), a price context's final prices for one piece
-- (spUpdatePrecalculatedPriceForCurrency: FinalProductPrices of the run's account), the levels' ranges of their
-- products' final prices with VAT (sp_UpdateMinMaxPriceInLevel: Level.numMinPrice/numMaxPrice). The Ex steps (of a
-- price context's run) are the same steps.
CREATE TABLE ProductPriceTemp (
  intIDProduct int PRIMARY KEY,
  intIDAccount int,
  intIDCurrency int,
  intIDCountry int,
  numPrice float8,
  numActionPrice float8,
  numBuyingPrice float8,
  numRecommendedPrice float8,
  numDiscount float8,
  bitActionDiscount boolean,
  numVatRate float8,
  numFinalPrice float8,
  numFinalPriceWithVat float8
);
GO
-- the final prices the shop keeps for a product (for an account, country, currency, price context and count); emptied
-- for a product whose prices change (Product/Discount.InvalidateFinalProductPrices, BusinessCore.InvalidateAllFinalProductPrices)
CREATE TABLE FinalProductPrices (
  intIDRow serial PRIMARY KEY,
  intIDProduct int,
  intIDAccount int,
  intIDCountry int,
  intIDCurrency int,
  intIDPriceContext int,
  numCount float8,
  intIDInitCurrency int,
  numUnitPrice float8,
  numUnitPriceWithVat float8,
  datCreatedOn timestamp DEFAULT localtimestamp,
  datValidTo timestamp
);
CREATE TABLE FinalProductPartPrices (
  intIDRow serial PRIMARY KEY,
  intIDProduct int,
  intIDAccount int,
  intIDCountry int,
  intIDCurrency int,
  intIDPriceContext int,
  numCount float8,
  datCreatedOn timestamp DEFAULT localtimestamp
);
GO
-- a product's price in a price list and currency (the one of the smallest amount)
CREATE FUNCTION ProductPrice("intIDProduct" int, "intIDPriceList" int, "intIDCurrency" int) RETURNS float8 AS $$
  SELECT numValue FROM Price WHERE intIDProduct = "intIDProduct" AND intIDPriceList = "intIDPriceList" AND intIDCurrency = "intIDCurrency"
  ORDER BY coalesce(numMinAmount, 0) LIMIT 1;
$$ LANGUAGE sql STABLE;
CREATE FUNCTION spInsertProductPricesToTemp("intAccountID" int, "intIDDEfaultPriceList" int, "intIDDefaultCurrency" int,
  "intIDActionPriceList" int, "intIDProduct" int = NULL) RETURNS void AS $$
  DELETE FROM ProductPriceTemp WHERE "intIDProduct" IS NULL OR intIDProduct = "intIDProduct";
  INSERT INTO ProductPriceTemp (intIDProduct, intIDAccount, intIDCurrency, numPrice, numActionPrice, numBuyingPrice, numRecommendedPrice)
  SELECT p.intIDProduct, "intAccountID", "intIDDefaultCurrency", ProductPrice(p.intIDProduct, "intIDDEfaultPriceList", "intIDDefaultCurrency"),
    ProductPrice(p.intIDProduct, "intIDActionPriceList", "intIDDefaultCurrency"), ProductPrice(p.intIDProduct, p.intIDBuyingPriceList, "intIDDefaultCurrency"),
    ProductPrice(p.intIDProduct, p.intIDRecommendedPriceList, "intIDDefaultCurrency")
  FROM Product p JOIN ISObject o ON o.intIDISObject = p.intIDISObject
  WHERE NOT coalesce(o.bitIsDeleted, false) AND NOT coalesce(o.bitIsDraft, false) AND ("intIDProduct" IS NULL OR p.intIDProduct = "intIDProduct");
$$ LANGUAGE sql;
CREATE FUNCTION spInsertProductDiscountToTemp("intAccountRH" int, "intRoleRH" int, "bitActionPriceOnlyWhenDiscount" boolean,
  "intIDProduct" int = NULL) RETURNS void AS $$
  UPDATE ProductPriceTemp t SET numDiscount = CASE WHEN coalesce(p.bitDiscountsDisabled, false) THEN 0 ELSE coalesce(d.numValue, 0) END,
    bitActionDiscount = coalesce(d.bitAction, false)
  FROM Product p LEFT JOIN LATERAL (SELECT max(d.numValue) AS numValue, bool_or(d.intDiscountType = 3) AS bitAction
      FROM Discount d JOIN ISObject o ON o.intIDISObject = d.intIDISObject
      WHERE d.intDiscountType IN (1, 2, 3) AND NOT coalesce(d.bitIsAbsolute, false) AND NOT coalesce(o.bitIsDeleted, false)
        AND coalesce(d.datValidSince, '-infinity') <= localtimestamp AND coalesce(d.datValidThru, 'infinity') >= localtimestamp
        AND (NOT EXISTS (SELECT 1 FROM DiscountForRightsHolder h WHERE h.intIDDiscount = d.intIDDiscount)
          OR EXISTS (SELECT 1 FROM DiscountForRightsHolder h WHERE h.intIDDiscount = d.intIDDiscount AND h.intIDRightsHolder IN ("intAccountRH", "intRoleRH")))
        AND (EXISTS (SELECT 1 FROM ProductInDiscount x WHERE x.intIDDiscount = d.intIDDiscount AND x.intIDProduct = p.intIDProduct)
          OR EXISTS (SELECT 1 FROM Inlevels i WHERE i.intIDLevel = d.intIDLevel AND i.intIDProduct = p.intIDProduct)
          OR d.intIDLevel IS NULL AND NOT EXISTS (SELECT 1 FROM ProductInDiscount x WHERE x.intIDDiscount = d.intIDDiscount)
            AND EXISTS (SELECT 1 FROM DiscountForRightsHolder h WHERE h.intIDDiscount = d.intIDDiscount))) d ON true
  WHERE p.intIDProduct = t.intIDProduct AND ("intIDProduct" IS NULL OR t.intIDProduct = "intIDProduct");
$$ LANGUAGE sql;
CREATE FUNCTION spInsertSimplePricesToTemp("defRecDiscount" float8, "defBuyingMargin" float8, "defMinBuyingMargin" float8,
  "defCountry" int, "bitActionPriceOnlyWhenDiscount" boolean, "intIDProduct" int = NULL) RETURNS void AS $$
  UPDATE ProductPriceTemp t SET intIDCountry = "defCountry",
    numVatRate = coalesce((SELECT numRate FROM CountryVATRate WHERE intIDCountry = "defCountry" AND intIDVatRate = p.intIDVATRate LIMIT 1), 0),
    numFinalPrice = greatest(least(coalesce(t.numPrice, CASE WHEN "defBuyingMargin" > 0 THEN t.numBuyingPrice * (1 + "defBuyingMargin" / 100) END,
        CASE WHEN "defRecDiscount" > 0 THEN t.numRecommendedPrice * (1 - "defRecDiscount" / 100) END) * (1 - coalesce(t.numDiscount, 0) / 100),
      CASE WHEN NOT "bitActionPriceOnlyWhenDiscount" OR t.bitActionDiscount THEN t.numActionPrice END),
      CASE WHEN "defMinBuyingMargin" > 0 THEN t.numBuyingPrice * (1 + "defMinBuyingMargin" / 100) END)
  FROM Product p WHERE p.intIDProduct = t.intIDProduct AND ("intIDProduct" IS NULL OR t.intIDProduct = "intIDProduct");
  UPDATE ProductPriceTemp SET numFinalPriceWithVat = numFinalPrice * (1 + numVatRate / 100) WHERE "intIDProduct" IS NULL OR intIDProduct = "intIDProduct";
$$ LANGUAGE sql;
CREATE FUNCTION spInsertCompPricesToTemp("defCountry" int, "intIDProduct" int = NULL) RETURNS void AS $$
  UPDATE ProductPriceTemp t SET numFinalPrice = c.numPrice, numFinalPriceWithVat = c.numPriceWithVat
  FROM (SELECT k.intIDProductAssembly, sum(coalesce(k.numAmount, 1) * CASE WHEN k.bitUseGivenPrice THEN k.numPrice ELSE x.numFinalPrice END) AS numPrice,
      sum(coalesce(k.numAmount, 1) * CASE WHEN k.bitUseGivenPrice THEN k.numPriceWithVAT ELSE x.numFinalPriceWithVat END) AS numPriceWithVat
    FROM ComponentOfProduct k LEFT JOIN ProductPriceTemp x ON x.intIDProduct = k.intIDProduct GROUP BY k.intIDProductAssembly) c
  WHERE c.intIDProductAssembly = t.intIDProduct AND t.numFinalPrice IS NULL AND ("intIDProduct" IS NULL OR t.intIDProduct = "intIDProduct");
$$ LANGUAGE sql;
CREATE FUNCTION spUpdateProductOrderingByPriceQ() RETURNS void AS $$
  UPDATE Product p SET intOrderingByPrice = r.n
  FROM (SELECT intIDProduct, row_number() OVER (ORDER BY numFinalPriceWithVat NULLS LAST, intIDProduct) AS n FROM ProductPriceTemp) r
  WHERE r.intIDProduct = p.intIDProduct;
$$ LANGUAGE sql;
-- the order by the default price list's price with VAT alone (BusinessCore.GenerateSimpleOrderingQByPrice)
CREATE FUNCTION spUpdateSimpleProductOrderingByPriceQ("IDDefPriceList" int, "IDDefaultCurrency" int, "IDDefaultCountry" int) RETURNS void AS $$
  UPDATE Product p SET intOrderingByPrice = r.n
  FROM (SELECT p2.intIDProduct, row_number() OVER (ORDER BY ProductPrice(p2.intIDProduct, "IDDefPriceList", "IDDefaultCurrency")
      * (1 + coalesce((SELECT numRate FROM CountryVATRate WHERE intIDCountry = "IDDefaultCountry" AND intIDVatRate = p2.intIDVATRate LIMIT 1), 0) / 100)
      NULLS LAST, p2.intIDProduct) AS n FROM Product p2) r
  WHERE r.intIDProduct = p.intIDProduct;
$$ LANGUAGE sql;
CREATE FUNCTION spUpdatePrecalculatedPriceForCurrency("intIDPriceContext" int, "intIDProduct" int = NULL) RETURNS void AS $$
  DELETE FROM FinalProductPrices f USING ProductPriceTemp t WHERE f.intIDProduct = t.intIDProduct AND f.intIDAccount = t.intIDAccount
    AND f.intIDCountry = t.intIDCountry AND f.intIDCurrency = t.intIDCurrency AND f.intIDPriceContext = "intIDPriceContext"
    AND ("intIDProduct" IS NULL OR t.intIDProduct = "intIDProduct");
  INSERT INTO FinalProductPrices (intIDProduct, intIDAccount, intIDCountry, intIDCurrency, intIDPriceContext, numCount, intIDInitCurrency,
    numUnitPrice, numUnitPriceWithVat)
  SELECT intIDProduct, intIDAccount, intIDCountry, intIDCurrency, "intIDPriceContext", 1, intIDCurrency, numFinalPrice, numFinalPriceWithVat
  FROM ProductPriceTemp WHERE numFinalPrice IS NOT NULL AND ("intIDProduct" IS NULL OR intIDProduct = "intIDProduct");
$$ LANGUAGE sql;
-- the levels' ranges (IDLevels: their ids, comma-separated; all levels when NULL)
CREATE FUNCTION sp_UpdateMinMaxPriceInLevel_ForLevels("IDLevels" text) RETURNS void AS $$
  UPDATE Level l SET numMinPrice = m.numMinPrice, numMaxPrice = m.numMaxPrice
  FROM (SELECT i.intIDLevel, min(t.numFinalPriceWithVat) AS numMinPrice, max(t.numFinalPriceWithVat) AS numMaxPrice
    FROM Level l2 LEFT JOIN Inlevels i ON i.intIDLevel = l2.intIDLevel LEFT JOIN ProductPriceTemp t ON t.intIDProduct = i.intIDProduct
    GROUP BY i.intIDLevel) m
  WHERE m.intIDLevel = l.intIDLevel AND ("IDLevels" IS NULL OR l.intIDLevel = ANY (string_to_array("IDLevels", ',')::int[]));
$$ LANGUAGE sql;
CREATE FUNCTION sp_UpdateMinMaxPriceInLevel() RETURNS void AS 'SELECT sp_UpdateMinMaxPriceInLevel_ForLevels(NULL)' LANGUAGE sql;
-- a price context's steps (the same) and the steps for one product
CREATE FUNCTION spInsertProductPricesToTempEx("intAccountID" int, "intIDDEfaultPriceList" int, "intIDDefaultCurrency" int, "intIDActionPriceList" int)
  RETURNS void AS 'SELECT spInsertProductPricesToTemp($1, $2, $3, $4)' LANGUAGE sql;
CREATE FUNCTION spInsertProductDiscountToTempEx("intAccountRH" int, "intRoleRH" int, "bitActionPriceOnlyWhenDiscount" boolean)
  RETURNS void AS 'SELECT spInsertProductDiscountToTemp($1, $2, $3)' LANGUAGE sql;
CREATE FUNCTION spInsertSimplePricesToTempEx("defRecDiscount" float8, "defBuyingMargin" float8, "defMinBuyingMargin" float8, "defCountry" int,
  "bitActionPriceOnlyWhenDiscount" boolean) RETURNS void AS 'SELECT spInsertSimplePricesToTemp($1, $2, $3, $4, $5)' LANGUAGE sql;
CREATE FUNCTION spInsertCompPricesToTempEx("defCountry" int) RETURNS void AS 'SELECT spInsertCompPricesToTemp($1)' LANGUAGE sql;
CREATE FUNCTION spInsertProductPricesToTemp_ForProduct("intIDProduct" int, "intAccountID" int, "intIDDEfaultPriceList" int, "intIDDefaultCurrency" int,
  "intIDActionPriceList" int) RETURNS void AS 'SELECT spInsertProductPricesToTemp($2, $3, $4, $5, $1)' LANGUAGE sql;
CREATE FUNCTION spInsertProductDiscountToTemp_ForProduct("intIDProduct" int, "intAccountRH" int, "intRoleRH" int, "bitActionPriceOnlyWhenDiscount" boolean)
  RETURNS void AS 'SELECT spInsertProductDiscountToTemp($2, $3, $4, $1)' LANGUAGE sql;
CREATE FUNCTION spInsertSimplePricesToTemp_ForProduct("intIDProduct" int, "defRecDiscount" float8, "defBuyingMargin" float8, "defMinBuyingMargin" float8,
  "defCountry" int, "bitActionPriceOnlyWhenDiscount" boolean) RETURNS void AS 'SELECT spInsertSimplePricesToTemp($2, $3, $4, $5, $6, $1)' LANGUAGE sql;
CREATE FUNCTION spInsertCompPricesToTemp_ForProduct("intIDProduct" int, "defCountry" int) RETURNS void AS 'SELECT spInsertCompPricesToTemp($2, $1)' LANGUAGE sql;
CREATE FUNCTION spUpdateProductOrderingByPriceQ_ForProduct("intIDProduct" int) RETURNS void AS 'SELECT spUpdateProductOrderingByPriceQ()' LANGUAGE sql;
CREATE FUNCTION spInsertProductPricesToTempEx_ForProduct("intIDProduct" int, "intAccountID" int, "intIDDEfaultPriceList" int, "intIDDefaultCurrency" int,
  "intIDActionPriceList" int) RETURNS void AS 'SELECT spInsertProductPricesToTemp($2, $3, $4, $5, $1)' LANGUAGE sql;
CREATE FUNCTION spInsertProductDiscountToTempEx_ForProduct("intIDProduct" int, "intAccountRH" int, "intRoleRH" int, "bitActionPriceOnlyWhenDiscount" boolean)
  RETURNS void AS 'SELECT spInsertProductDiscountToTemp($2, $3, $4, $1)' LANGUAGE sql;
CREATE FUNCTION spInsertSimplePricesToTempEx_ForProduct("intIDProduct" int, "defRecDiscount" float8, "defBuyingMargin" float8, "defMinBuyingMargin" float8,
  "defCountry" int, "bitActionPriceOnlyWhenDiscount" boolean) RETURNS void AS 'SELECT spInsertSimplePricesToTemp($2, $3, $4, $5, $6, $1)' LANGUAGE sql;
CREATE FUNCTION spInsertCompPricesToTempEx_ForProduct("intIDProduct" int, "defCountry" int) RETURNS void AS 'SELECT spInsertCompPricesToTemp($2, $1)' LANGUAGE sql;
CREATE FUNCTION spUpdatePrecalculatedPriceForCurrency_ForProduct("intIDProduct" int, "intIDPriceContext" int)
  RETURNS void AS 'SELECT spUpdatePrecalculatedPriceForCurrency($2, $1)' LANGUAGE sql;
GO
-- The products module (031): the products of a category (the root's: every product; a category's: those in
-- Inlevels), deleted ones left out; the first letters of their names (the list's letter filter).
CREATE FUNCTION DSG_ProductIDsInLevel("intIDLevel" int) RETURNS SETOF int AS $$
  SELECT p.intIDProduct FROM Product p JOIN ISObject o ON o.intIDISObject = p.intIDISObject
  WHERE NOT coalesce(o.bitIsDeleted, false)
    AND (EXISTS (SELECT 1 FROM Level WHERE intIDLevel = "intIDLevel" AND intIDParentLevel IS NULL)
      OR p.intIDProduct IN (SELECT intIDProduct FROM Inlevels WHERE intIDLevel = "intIDLevel"));
$$ LANGUAGE sql STABLE;
GO
CREATE FUNCTION DSG_SelectFirstChars_Products("intIDAccount" int, "intIDLevel" int, "intIDLanguage" int, "intIDDefaultLanguage" int)
  RETURNS TABLE ("strChar" text) AS $$
  SELECT DISTINCT upper(left(coalesce(a.strName, d.strName), 1)) FROM Product p
    LEFT JOIN ProductBaseLangAttrs a ON a.intIDProductBase = p.intIDProductBase AND a.intIDLanguage = "intIDLanguage"
    LEFT JOIN ProductBaseLangAttrs d ON d.intIDProductBase = p.intIDProductBase AND d.intIDLanguage = "intIDDefaultLanguage"
  WHERE p.intIDProduct IN (SELECT DSG_ProductIDsInLevel("intIDLevel")) ORDER BY 1;
$$ LANGUAGE sql STABLE;
GO

-- the product list's columns (catalogue number, name, added on, in store, hidden, new; their names are the ones the
-- list sorts by)
INSERT INTO DSG_GridColumn (strGridName, strName, strPropertyFullName, intOrdering, intWidth) VALUES
  ('CODEBOOK_GRID_ProductsCodebook', 'cataloguenumber', 'CatalogueNumber', 1, 110),
  ('CODEBOOK_GRID_ProductsCodebook', 'name', 'Name', 2, 260),
  ('CODEBOOK_GRID_ProductsCodebook', 'addedon', 'AddedOn', 3, 110),
  ('CODEBOOK_GRID_ProductsCodebook', 'amountinstore', 'AmountInStore', 4, 80),
  ('CODEBOOK_GRID_ProductsCodebook', 'hidden', 'Hidden', 5, 60),
  ('CODEBOOK_GRID_ProductsCodebook', 'new', 'New', 6, 60);
GO
-- a product's catalogue number is another's: the save fails (Product.CheckCatalogueNumberDuplicity's query)
CREATE FUNCTION DSG_DuplicateCatalogueNumber("strCatalogueNumber" text) RETURNS int AS $$
BEGIN
  RAISE EXCEPTION 'Catalogue number % already exists', "strCatalogueNumber" USING ERRCODE = 'unique_violation';
END
$$ LANGUAGE plpgsql;
GO

-- Errors the business layer writes to the database (BusinessCore.LogError).
CREATE TABLE ErrorLog (
  intID serial PRIMARY KEY,
  datDateTime timestamp DEFAULT now(),
  intSeverity int,
  intIDModule int,
  intIDAccount int,
  strAction text,
  strError text
);
GO

-- The data exchange (007, 017) and its procedures (ISObjectType is defined with the layout module's tables above).
-- Values the server and the exchange keep by key (SVR_Garbage: dates of the last feeds and imports ...).
-- The scheduler (Quaretix.InShop.Modules.Scheduler): tasks, their timings, the planned tasks and their runs.
CREATE TABLE SCHED_TaskBase (
  intIDTaskBase serial PRIMARY KEY,
  strTaskIdent text,
  intNum1 int,
  intNum2 int,
  intNum3 int,
  strStr1 text,
  strStr2 text,
  strStr3 text
);
GO
CREATE TABLE SCHED_TaskTiming (
  intIDTaskTiming serial PRIMARY KEY,
  datBaseDateTime timestamp,
  bitEnabled boolean,
  intPeriodUnit int,
  intPeriod int,
  intTimingType int,
  datRestrictedFrom timestamp,
  datRestrictedTo timestamp
);
GO
CREATE TABLE SCHED_ScheduledTask (
  intIDScheduledTask serial PRIMARY KEY,
  intIDTaskBase int,
  intIDTaskTiming int,
  strName text,
  datLastRunTime timestamp,
  datNextPlannedTime timestamp,
  intLastResult int
);
GO
CREATE TABLE SCHED_ScheduledTaskRun (
  intIDScheduledTaskRun serial PRIMARY KEY,
  intIDScheduledTask int,
  datRun timestamp,
  datFinished timestamp,
  intTaskResult int,
  strLastErrorDesc text
);
GO
-- The shop's modules with the events they process (EetChecker.PerformConfigCheck: is the EET module registered for
-- the orders' events), and the system checks with their runs.
CREATE TABLE SMA_InshopModule (
  intModuleID serial PRIMARY KEY,
  strModuleName text
);
GO
CREATE TABLE SMA_InShopModuleActionProcessor (
  intActionProcessorID serial PRIMARY KEY,
  intModuleID int
);
GO
CREATE TABLE SMA_InShopModuleEventInterface (
  intEventsInterfaceID serial PRIMARY KEY,
  strClassName text
);
GO
CREATE TABLE SMA_InshopModuleEventProcessor (
  intIDEventProcessor serial PRIMARY KEY,
  intIDActionProcessor int,
  intIDEventInterface int
);
GO
CREATE TABLE SystemCheck (
  intIDSystemCheck serial PRIMARY KEY,
  strCheckIdent text,
  bitEnabled boolean
);
GO
CREATE TABLE SystemCheckLog (
  intIDSystemCheckLog serial PRIMARY KEY,
  intIDSystemCheck int,
  datStartDate timestamp,
  intResult int,
  strError text
);
GO
-- The shop's orders and EET providers, as far as the dashboard's server (stubs/ShopServer) reads them.
CREATE TABLE "Order" (
  intIDOrder serial PRIMARY KEY,
  intOrderState smallint,
  datCreatedOn timestamp,
  numMerchantPrice float8,
  numMerchantPriceWithVAT float8,
  bitCancelRequested boolean,
  intIDISObject int
);
GO
CREATE TABLE EetProvider (
  intIDEETProvider serial PRIMARY KEY,
  bitActive boolean,
  strCode text,
  strName text,
  bitForAllCountries boolean,
  datCertChanged timestamp,
  intIDISObject int
);
GO
-- EET (the module 012 and the shop server's EET calls): the rest of the order's columns (the business layer reads the
-- Order with all of them; the EET paths use its number, currency, price to pay, EET duty, domain), the orders'
-- payments, the providers' attributes (name and value), the sales report records of the orders and their send attempts.
ALTER TABLE "Order" ADD COLUMN strDocumentNumber text, ADD COLUMN intInnerOrderState smallint,
  ADD COLUMN intPreviousInnerOrderState smallint, ADD COLUMN datDateStateChanged timestamp,
  ADD COLUMN datAcceptedOn timestamp, ADD COLUMN datExecutedOn timestamp, ADD COLUMN datExpiresOn timestamp,
  ADD COLUMN datCancelPossibleTill timestamp, ADD COLUMN datChangedByMerchantOn timestamp,
  ADD COLUMN bitIsChangedByMerchant boolean, ADD COLUMN bitCreatedByAdmin boolean,
  ADD COLUMN intIDOrderingAccount int, ADD COLUMN intIDAccountPartner int, ADD COLUMN intIDInvoiceAddress int,
  ADD COLUMN intIDDeliveryAddress int, ADD COLUMN intIDCurrency int, ADD COLUMN intIDRootCurrency int,
  ADD COLUMN intIDVATCountry int, ADD COLUMN intIDMergingOrder int, ADD COLUMN intIDAuctionProvider int,
  ADD COLUMN intIDAuctionTransaction int, ADD COLUMN intIDPersonalDataHolder int,
  ADD COLUMN intIDAuxPersonalDataHolder int, ADD COLUMN bigIDVisit bigint,
  ADD COLUMN numExchangeRateUsedForConversion float8, ADD COLUMN numCustomerPrice float8,
  ADD COLUMN numCustomerPriceWithVAT float8, ADD COLUMN numCustomerPriceAndPayment float8,
  ADD COLUMN numCustomerPriceAndPaymentWithVAT float8, ADD COLUMN numCustomerPriceAndPostagePacking float8,
  ADD COLUMN numCustomerPriceAndPostagePackingWithVAT float8, ADD COLUMN numMerchantPriceAndPayment float8,
  ADD COLUMN numMerchantPriceAndPaymentWithVAT float8, ADD COLUMN numMerchantPriceAndPostagePacking float8,
  ADD COLUMN numMerchantPriceAndPostagePackingWithVAT float8, ADD COLUMN numVolumeDiscountValue float8,
  ADD COLUMN numVolumeDiscountValueWithVat float8, ADD COLUMN numOtherDiscountsValue float8,
  ADD COLUMN numOtherDiscountsValueWithVat float8, ADD COLUMN strExtraPay text, ADD COLUMN numGainedPoints float8,
  ADD COLUMN numUsedPoints float8, ADD COLUMN bitVATFree boolean, ADD COLUMN strVATInfo text,
  ADD COLUMN strSubjectInfo text, ADD COLUMN strComment text, ADD COLUMN strMessageForCustomer text,
  ADD COLUMN strReport text, ADD COLUMN strDomain text, ADD COLUMN strLanguageCode text, ADD COLUMN strIPAddress text,
  ADD COLUMN strCountryByIP text, ADD COLUMN strExternalOrderId text, ADD COLUMN bitPreOrder boolean,
  ADD COLUMN bitAccounted boolean, ADD COLUMN bitCancelDueToMergeRequested boolean,
  ADD COLUMN bitExecuteSequentially boolean, ADD COLUMN bitSequentialExecutionRequested boolean,
  ADD COLUMN bitIsEETDue boolean, ADD COLUMN strEETRemark text;
GO
-- The order numbers (Order.GetDocumentNumber): the counter of the last order of the series the new order
-- (@newOrder) joins, by the counter's type (OrderNumberType): 0 and 1 one series of all orders since the counter's
-- reset date, 2 the ordering account's orders, 3 the order's own key (less the 1 the caller adds); the number and
-- its counter are stored in the order (spUpdateDocumentNumber).
ALTER TABLE "Order" ADD COLUMN intDocumentCounter int;
GO
CREATE FUNCTION spGetLastOrderCounter("OrderType" int, "LastDate" timestamp, "AccountID" int, "newOrder" int) RETURNS int AS $$
  SELECT CASE "OrderType"
    WHEN 3 THEN "newOrder" - 1
    WHEN 2 THEN (SELECT count(*)::int FROM "Order" WHERE intIDOrderingAccount = "AccountID" AND intIDOrder <> "newOrder")
    ELSE (SELECT coalesce(max(intDocumentCounter), 0) FROM "Order" WHERE datCreatedOn >= "LastDate" AND intIDOrder <> "newOrder") END;
$$ LANGUAGE sql STABLE;
GO
CREATE FUNCTION spUpdateDocumentNumber("DocNum" text, "Counter" int, "idorder" int) RETURNS void AS $$
  UPDATE "Order" SET strDocumentNumber = "DocNum", intDocumentCounter = "Counter" WHERE intIDOrder = "idorder";
$$ LANGUAGE sql;
GO
-- The ordered products (Order.OrderedProducts) and their bases (the product's number, names and prices as ordered).
CREATE TABLE OrderedProductBase (
  intIDOrderedProductBase serial PRIMARY KEY,
  strProductNo text,
  strCatalogueNumber text,
  strEAN text,
  strProductNameForCust text,
  strProductNameForMerch text,
  strMeasurementUnit text,
  numPieces float8,
  numPiecePrice float8,
  numPiecePriceWithVAT float8,
  numAllPiecesPrice float8,
  numAllPiecesPriceWithVAT float8,
  numCataloguePrice float8,
  numCataloguePriceWithVAT float8,
  intIDVATRate int,
  numVATRate float8,
  intIDStoreroom int,
  strExtraPay text,
  strIDES text,
  strIDES2 text,
  strESData text,
  strUserField1 text,
  strUserField2 text,
  strUserField3 text
);
GO
CREATE TABLE OrderedProduct (
  intIDOrderedProduct serial PRIMARY KEY,
  intIDOrder int,
  intIDOrderedProductBase int,
  intIDProduct int,
  numPieces float8,
  numCustomerPieces float8,
  numPiecePrice float8,
  numPiecePriceWithVAT float8,
  numAllPiecesPrice float8,
  numAllPiecesPriceWithVAT float8,
  numOtherDiscountsValue float8,
  numOtherDiscountsValueWithVat float8,
  numExchangeRateUsedForConversion float8,
  numGuarantee float8,
  bitAsGift boolean,
  bitBuyedForPoints boolean,
  numPriceInPoints float8,
  bitCancelled boolean,
  bitWasInOriginalOrder boolean,
  intIDISObject int
);
GO
CREATE TABLE OrderPaymentMethod (
  intIDOrderPaymentMethod serial PRIMARY KEY,
  intIDOrder int,
  intIDPaymentMethod int,
  strNameForCust text,
  strNameForMerch text,
  numPriceExcludingFee float8,
  numPriceExcludingFeeWithVAT float8,
  numFee float8,
  numFeeWithVAT float8,
  numVATRate float8,
  numPaidAmount float8,
  datPaymentIssuedOn timestamp,
  datPaymentAcceptedOn timestamp,
  strVarSymbol text,
  intPaymentState smallint,
  intInnerPaymentState smallint,
  bitIssuedByCustomer boolean,
  bitRefused boolean,
  strTransactionID text,
  strTransactionParams text,
  strToken text,
  datTokenValidTo timestamp,
  bitAdditionalPayment boolean,
  strIDPaymentSubmethod text,
  guidPaymentGUID uuid,
  datPaymentAddedOn timestamp,
  intIDISObject int
);
GO
CREATE TABLE EetProviderBasicAttrs (
  intIDRow serial PRIMARY KEY,
  intIDEETProvider int,
  strName text,
  strValue text
);
GO
CREATE TABLE EetProviderMerchantAttrs (
  intIDRow serial PRIMARY KEY,
  intIDEETProvider int,
  strName text,
  strValue text
);
GO
CREATE TABLE EetTransferRecord (
  intIDTransferRecord serial PRIMARY KEY,
  intIDOrder int,
  intIDOrderPaymentMethod int,
  intIDEETProvider int,
  guidguid uuid,
  strUUID text,
  datCreatedOn timestamp,
  datTransferDate timestamp,
  datSendOn timestamp,
  datServerDate timestamp,
  numPaidAmount float8,
  intState smallint,
  bitIsPostponed boolean,
  bitIsTest boolean,
  bitInPlaygroundMode boolean,
  strSigningCode text,
  strSigningCodeDigest text,
  strTransferDocID text,
  strReceivedTransferID text,
  numAmountNoVAT float8,
  numAmountVAT1 float8,
  numVAT1 float8,
  numAmountVAT2 float8,
  numVAT2 float8,
  numAmountVAT3 float8,
  numVAT3 float8,
  numUsedAmount1 float8,
  numUsedAmount2 float8,
  numUsedAmount3 float8,
  numAmountForNextUse float8,
  numNextUseAmount float8,
  intMode smallint,
  bitIsWarning boolean,
  bitServerAsTest boolean,
  strErrors text,
  strWarnings text,
  strDataHash text,
  strCertHash text,
  strStr1 text,
  strStr2 text,
  strStr3 text,
  numOriginalAmount float8,
  numRateToMainCurrency float8,
  strOriginalCurrency text,
  strRemark text,
  bitRepeat boolean,
  intTransferType smallint,
  intInsertMethod smallint,
  intReason smallint,
  strInsertedBy text
);
GO
CREATE TABLE EetTransferRecordLog (
  intIDTransferRecordLog serial PRIMARY KEY,
  intIDTransferRecord int,
  strUUID text,
  datCreatedOn timestamp,
  datTransferDate timestamp,
  datSendOn timestamp,
  datAnsweredOn timestamp,
  datServerDate timestamp,
  numPaidAmount float8,
  intState smallint,
  bitIsPostponed boolean,
  bitIsTest boolean,
  strSigningCode text,
  strSigningCodeDigest text,
  strTransferDocID text,
  strReceivedTransferID text,
  numAmountNoVAT float8,
  numAmountVAT1 float8,
  numVAT1 float8,
  numAmountVAT2 float8,
  numVAT2 float8,
  numAmountVAT3 float8,
  numVAT3 float8,
  numUsedAmount1 float8,
  numUsedAmount2 float8,
  numUsedAmount3 float8,
  numAmountForNextUse float8,
  numNextUseAmount float8,
  intMode smallint,
  bitIsWarning boolean,
  strErrors text,
  strWarnings text,
  strResponse text,
  strMessage text,
  bitInPlaygroundMode boolean,
  bitServerAsTest boolean
);
GO
-- The orders' parcels (Quaretix.InShop.BusinessLayer.ParcelServices): the shop's parcel services, the parcels prepared
-- for an order and the sets of them handed to a carrier together (the shop server's parcel calls record them here).
CREATE TABLE ParcelService (
  intIDParcelService serial PRIMARY KEY,
  bitActive boolean,
  strCode text,
  strName text,
  strAssembly text,
  strClassName text,
  intIDSettingHolder int,
  intIDISObject int
);
GO
CREATE TABLE DeliveringParcelSet (
  intIDDeliveringParcelSet serial PRIMARY KEY,
  intIDParcelService int,
  intIDCarrier int,
  bitIsClosed boolean,
  datClosedOn timestamp,
  intStatus smallint,
  bitPassedToService boolean,
  datPassedOn timestamp,
  strName text,
  strRemark text,
  bigReturnedID bigint,
  strReturnedID1 text,
  strReturnedID2 text,
  strLabelsUrl text,
  strFileUrl text,
  strHandoverUrl text,
  strErrors text,
  strLastRequest text,
  datLastRequestOn timestamp,
  intLastResult smallint,
  intIDISObject int
);
GO
CREATE TABLE DeliveringParcel (
  intIDDeliveringParcel serial PRIMARY KEY,
  numWeight float8,
  numPrice float8,
  intIDDeliveryMethod int,
  intIDOrder int,
  intIDParcelService int,
  intIDDeliveringParcelSet int,
  intIDPersonalDataHolder int,
  strServiceType text,
  intStatus smallint,
  strGuid text,
  intPieces int,
  numLength float8,
  numWidth float8,
  numHeight float8,
  bitFragile boolean,
  bitOversized boolean,
  bitEveningDelivery boolean,
  numCODPrice float8,
  strVarSymbol text,
  intOrderNumber int,
  strName text,
  strFirm text,
  strStreet text,
  strCity text,
  strZipCode text,
  strCountry text,
  strPhone text,
  strEmail text,
  strIDDeliveryPoint text,
  bitRegisteredInService boolean,
  datRegisteredOn timestamp,
  bitPassedToService boolean,
  datPassedOn timestamp,
  strRemark text,
  strReturnedID1 text,
  strReturnedID2 text,
  strReturnedID3 text,
  strErrors text,
  strLabelUrl text,
  strTrackUrl text,
  strLastRequest text,
  datLastRequestOn timestamp,
  intLastResult smallint,
  datEditedByUserOn timestamp,
  strServices text,
  strOptions text,
  datLabelPrintedOn timestamp,
  strLabelPrintedForID text,
  intIDISObject int
);
GO
-- The auction module (Quaretix.InShop.Modules.Aukro): the shop's accounts on auction portals (ISObject AUCTION_PROVIDER),
-- their auctions of the shop's products, and the portal's sales that orders were made from (Order.intIDAuctionTransaction).
CREATE TABLE AuctionProvider (
  intIDAuctionProvider serial PRIMARY KEY,
  strUserName text,
  strPassword text,
  strServiceUrl text,
  intIDISObject int
);
GO
CREATE TABLE Auction (
  intIDAuction serial PRIMARY KEY,
  intIDAuctionProvider int,
  intIDProduct int,
  strUniqueID text,
  intQuantity int,
  bitIsVerified boolean,
  strVerifyMessage text,
  bigItemID bigint,
  numPrice float8,
  datPublishedOn timestamp
);
GO
CREATE TABLE AuctionTransaction (
  intIDAuctionTransaction serial PRIMARY KEY,
  intIDAuctionProvider int,
  intIDAuction int,
  bigTransactionID bigint,
  strBuyer text,
  strBuyerEmail text,
  intQuantity int,
  numPrice float8,
  intIDOrder int,
  datCreatedOn timestamp
);
GO
-- Values the server and the exchange keep by key (SVR_Garbage: the last orders download ...).
CREATE TABLE SVR_Garbage (
  strKey text PRIMARY KEY,
  strValue text
);
GO
CREATE FUNCTION SVR_Insert_Garbage("strKey" text, "strValue" text) RETURNS void AS $$
  INSERT INTO SVR_Garbage (strKey, strValue) VALUES ("strKey", "strValue")
  ON CONFLICT (strKey) DO UPDATE SET strValue = EXCLUDED.strValue;
$$ LANGUAGE sql;
GO
-- The search engines' feeds (SearchEngineSettings): when they were last generated, under the key the feeds' export
-- reads as its last export (the products changed since then are exported alone).
CREATE FUNCTION sp_Robots_WriteLastGenerateXmlData("date" timestamp) RETURNS void AS $$
  SELECT SVR_Insert_Garbage('SEARCHENGINES', to_char("date", 'YYYY-MM-DD"T"HH24:MI:SS.US'));
$$ LANGUAGE sql;
GO
-- Whether the catalogue (its products and levels) changed since the feeds were last generated, and the time the
-- check reaches to: the newest change, else the last generation (SearchEngineSettings.IsChangeXmlData).
CREATE FUNCTION sp_Robots_IsChangeXmlData() RETURNS TABLE ("bitChanged" boolean, "datLastChange" timestamp) AS $$
  WITH g AS (SELECT max(strValue::timestamp) AS d FROM SVR_Garbage WHERE strKey = 'SEARCHENGINES'),
    c AS (SELECT max(coalesce(datChangedOn, datCreatedOn)) AS d FROM ISObject WHERE intIDISObjectType IN (4, 12))
  SELECT coalesce(c.d > g.d, c.d IS NOT NULL), CASE WHEN g.d IS NULL OR c.d > g.d THEN c.d ELSE g.d END FROM g, c;
$$ LANGUAGE sql;
GO
-- Exporter.PrepareExport on a client: the time the exported changes reach to (no change lists are
-- kept on the stand-in).
CREATE FUNCTION sp_prepare_changeobjects_client_ex("ClientID" text) RETURNS timestamp AS 'SELECT now()::timestamp' LANGUAGE sql;
GO
-- The error table of a client's import (ImportErrorTable), made anew for each import, and its rows.
CREATE FUNCTION sp_create_import_table_client("name" text) RETURNS void AS $$
BEGIN
  DROP TABLE IF EXISTS tab_import_errors;
  CREATE TABLE tab_import_errors (strExternalID text, intISObjectType int, intImportState int, strError text,
    strErrorDescription text, strAction text, strExchangeID text, strProtocolIdentity text);
END
$$ LANGUAGE plpgsql;
GO
CREATE FUNCTION sp_insert_import_error_client("strExternalID" text, "intISObjectType" int, "importstate" int, "strError" text,
  "strErrorDescription" text, "strAction" text, "ExchangeID" text, "ProtocolIdentity" text) RETURNS void AS $$
BEGIN
  INSERT INTO tab_import_errors VALUES ("strExternalID", "intISObjectType", "importstate", "strError", "strErrorDescription",
    "strAction", "ExchangeID", "ProtocolIdentity");
END
$$ LANGUAGE plpgsql;
GO
-- The exchange module (011): the exchanges' protocols kept in the database (MainExchanger.WriteProtocolToDB, with
-- the job's EnumFinishState as its status), the last one (the module's protocol view when its file is gone) and
-- the last one's state for the status page (1 correct, 2 with exceptions, 3 verify: the states SUCCESS,
-- WITHERRORS and ABORT).
CREATE TABLE Exch_Protocol (
  intIDProtocol serial PRIMARY KEY,
  strExchangeID text,
  strProtocol text,
  strProtocolSec text,
  strDescription text,
  intStatus int,
  datCreatedOn timestamp DEFAULT now()
);
GO
CREATE FUNCTION sp_Exch_create_protocol("strExchangeID" text, "strProtocol" text, "strProtocolSec" text, "strDescription" text,
  "intStatus" int) RETURNS void AS $$
  INSERT INTO Exch_Protocol (strExchangeID, strProtocol, strProtocolSec, strDescription, intStatus)
    VALUES ("strExchangeID", "strProtocol", "strProtocolSec", "strDescription", "intStatus");
$$ LANGUAGE sql;
GO
CREATE FUNCTION sp_Exch_Get_Last_protocol() RETURNS TABLE ("strProtocol" text, "strProtocolSec" text) AS $$
  SELECT strProtocol, strProtocolSec FROM Exch_Protocol ORDER BY intIDProtocol DESC LIMIT 1;
$$ LANGUAGE sql;
GO
CREATE FUNCTION sp_Exch__getlastprotocolstatus() RETURNS int AS $$
  SELECT CASE intStatus WHEN 1 THEN 1 WHEN 2 THEN 2 WHEN 3 THEN 3 END FROM Exch_Protocol ORDER BY intIDProtocol DESC LIMIT 1;
$$ LANGUAGE sql;
GO
-- The files an exchange's end lets go (UploadDBFilesAction): those of a shop object no longer there.
CREATE FUNCTION sp_delete_unreferenced_files() RETURNS void AS $$
  DELETE FROM DSG_SQLFS_File f WHERE f.intIDISObject IS NOT NULL
    AND NOT EXISTS (SELECT 1 FROM ISObject o WHERE o.intIDISObject = f.intIDISObject);
$$ LANGUAGE sql;
GO
-- The objects an upload brought to the server (FinishUploadAction), kept per exchange (@table): those the server
-- imported and those it reported errors for; the imported ones without an error get the upload's time and are
-- at the server's version.
CREATE TABLE exch_temp_import (
  strTable text,
  strExternalID text,
  intISObjectType int,
  intDataPart smallint,
  bitError boolean
);
GO
CREATE FUNCTION exch_sp_create_temp_import_errors("table" text) RETURNS void AS
  'DELETE FROM exch_temp_import WHERE strTable = $1' LANGUAGE sql;
CREATE FUNCTION exch_sp_insert_temp_import_errors("ExternalID" text, "ISObjectType" int, "table" text) RETURNS void AS
  'INSERT INTO exch_temp_import (strTable, strExternalID, intISObjectType, bitError) VALUES ($3, $1, $2, true)' LANGUAGE sql;
CREATE FUNCTION exch_sp_insert_temp_import("ExternalID" text, "ISObjectType" int, "dataPart" smallint, "table" text) RETURNS void AS
  'INSERT INTO exch_temp_import (strTable, strExternalID, intISObjectType, intDataPart, bitError) VALUES ($4, $1, $2, $3, false)' LANGUAGE sql;
CREATE FUNCTION exch_update_isobjectversion_client("datServerUpdating" timestamp, "table" text) RETURNS void AS $$
  UPDATE ISObject o SET datServerUpdating = $1, intServerVersionID = o.intVersionID FROM exch_temp_import t
    WHERE t.strTable = $2 AND NOT t.bitError AND t.strExternalID = o.strExternalID AND t.intISObjectType = o.intIDISObjectType
      AND NOT EXISTS (SELECT 1 FROM exch_temp_import e WHERE e.strTable = $2 AND e.bitError
        AND e.strExternalID = t.strExternalID AND e.intISObjectType = t.intISObjectType);
  DELETE FROM exch_temp_import WHERE strTable = $2 AND NOT bitError;
$$ LANGUAGE sql;
GO
-- The accounting connectors' pairs of identifiers (DataConnectorRelationDatabase): per connector and relation table,
-- the shop's ID and the accounting program's, with the time of the pair's last transfer.
CREATE TABLE DataConnectorRelationDatabase (
  ConnectorName text,
  RelationTable text,
  InShopID text,
  ExternalID text,
  Updated timestamp
);
GO

-- The installer (InshopInstaller): the database's version (APP_Version, row 'DB'; GetDBVersion finds the table
-- through the server's sys.objects), the state of the personal-data keys and their encryption, the register of the
-- SQL patches (ApplySqlPatches) and the installer's data procedures. The bit columns the given SQL sets to 1 are int here.
CREATE TABLE APP_Version (
  strKey text PRIMARY KEY,
  intMajorVersion int,
  intMinorVersion int,
  intSubVersion int,
  bitDataSucces int DEFAULT 0
);
GO
CREATE FUNCTION UpdateVersionInfo("MajorVersion" int, "MinorVersion" int, "SubVersion" int = NULL) RETURNS void AS $$
  INSERT INTO APP_Version (strKey, intMajorVersion, intMinorVersion, intSubVersion)
    VALUES ('DB', "MajorVersion", "MinorVersion", coalesce("SubVersion", 0))
  ON CONFLICT (strKey) DO UPDATE SET intMajorVersion = EXCLUDED.intMajorVersion,
    intMinorVersion = EXCLUDED.intMinorVersion, intSubVersion = EXCLUDED.intSubVersion;
$$ LANGUAGE sql;
GO
-- the personal-data keys (BusinessCore.GenerateDBPersonalDataKeys, the installer's installdbkeys.sql: SQL Server's
-- keys, the server's side) and the encryption of the data (BusinessCore.EncryptData; strEncryptionTest: a known text
-- encrypted by the key, which a key password is checked against)
CREATE TABLE EncryptionStatus (
  intID int PRIMARY KEY,
  bitKeysGenerated int DEFAULT 0,
  strPasswordHelp text,
  strEncryptionTest bytea,
  bitEncryptionRequired int DEFAULT 0,
  bitDataEncrypted int DEFAULT 0,
  bitEncryptionFinished int DEFAULT 0,
  intStatus int DEFAULT 0,
  datEncryptionStart timestamp,
  datEncryptionFinished timestamp,
  bitPasswordsRehashed int DEFAULT 0,
  bitPasswordHashesDownloaded int DEFAULT 0,
  intRemainingOldHashes int
);
INSERT INTO EncryptionStatus (intID) VALUES (1);
GO
CREATE TABLE EncryptionLog (
  intID serial PRIMARY KEY,
  datDateTime timestamp DEFAULT now(),
  intType int,
  strMessage text,
  strDetails text
);
GO
CREATE FUNCTION sp_read_IsEncryptionKeysGenerated() RETURNS int AS 'SELECT coalesce(max(bitKeysGenerated), 0) FROM EncryptionStatus WHERE intID = 1' LANGUAGE sql STABLE;
CREATE FUNCTION sp_read_IsDataEncryptionRequired() RETURNS int AS 'SELECT coalesce(max(bitEncryptionRequired), 0) FROM EncryptionStatus WHERE intID = 1' LANGUAGE sql STABLE;
CREATE FUNCTION sp_read_IsDataEncrypted() RETURNS int AS 'SELECT coalesce(max(bitDataEncrypted), 0) FROM EncryptionStatus WHERE intID = 1' LANGUAGE sql STABLE;
GO
-- EncryptData's steps (the key's name, a row limit: 0 = all), the key open: the personal data of the accounts, the
-- addresses and the subjects' optional fields (their triggers encrypt them, see Account, Address and
-- SubjectOptionalField). The newsletter e-mails (spEncrypt_News_Email): the stand-in has no table of them and nothing
-- in the tree writes one, so that step finds nothing to encrypt.
CREATE FUNCTION spEncrypt_Accounts("strKeyName" text, "intMaxCount" int) RETURNS void AS $$
  UPDATE Account SET strUsername = strUsername WHERE intIDAccount IN (SELECT intIDAccount FROM Account
    WHERE strUsername IS NOT NULL OR strNote IS NOT NULL ORDER BY intIDAccount LIMIT nullif("intMaxCount", 0));
$$ LANGUAGE sql;
CREATE FUNCTION spEncrypt_Addresses("strKeyName" text, "intMaxCount" int) RETURNS void AS $$
  UPDATE Address SET strFirstName = strFirstName WHERE intIDAddress IN (SELECT intIDAddress FROM Address
    WHERE num_nonnulls(strFirstName, strSurname, strFirmName, strStreet, strStreetNo, strStreet2, strStreetNo2, strPhone,
      strCellPhone, strFax, strEmail, strWww, strBankAccount) > 0
    ORDER BY intIDAddress LIMIT nullif("intMaxCount", 0));
$$ LANGUAGE sql;
CREATE FUNCTION spEncrypt_SubjectOptionalFields("strKeyName" text, "intMaxCount" int) RETURNS void AS $$
  UPDATE SubjectOptionalField SET strValue = strValue WHERE intIDRow IN (SELECT intIDRow FROM SubjectOptionalField
    WHERE strValue IS NOT NULL ORDER BY intIDRow LIMIT nullif("intMaxCount", 0));
$$ LANGUAGE sql;
CREATE FUNCTION spEncrypt_News_Email("strKeyName" text, "intMaxCount" int) RETURNS void AS '' LANGUAGE sql;
GO
-- the installer's password rehash (RehashPasswords): an account's new hash, if its hash is still the old one
CREATE FUNCTION sp_write_account_hashpassword("intIDAccount" int, "strOldHash" text, "strNewHash" text) RETURNS void AS $$
  UPDATE Account SET strPassword = "strNewHash" WHERE intIDAccount = "intIDAccount" AND strPassword IS NOT DISTINCT FROM "strOldHash";
$$ LANGUAGE sql;
GO
-- the register of the applied SQL patches (InshopInstaller.ApplySqlPatches; its own IF OBJECT_ID ... CREATE TABLE
-- is T-SQL, so the table ships here)
CREATE TABLE DSG_SQL_PATCHES (
  intID serial PRIMARY KEY,
  guid uuid NOT NULL UNIQUE,
  strName text,
  datAppliedOn timestamp NOT NULL DEFAULT localtimestamp,
  strOnVersion text
);
GO
-- The installer's data files (spInstall*: @xmltext, a root element whose child elements are the rows and their
-- attributes the columns) into the table of that name; rows already there stay. Data of a table the stand-in
-- lacks are not kept.
CREATE FUNCTION spInstallRows("tableName" text, "xmltext" text) RETURNS void AS $$
DECLARE r xml; j jsonb; n int; cols text;
BEGIN
  IF to_regclass(lower("tableName")) IS NULL THEN RETURN; END IF;
  FOR r IN SELECT unnest(xpath('/*/*', "xmltext"::xml)) LOOP
    n := (xpath('count(/*/@*)', r))[1]::text::int;
    SELECT jsonb_object_agg(lower((xpath('name(/*/@*[' || i || '])', r))[1]::text), (xpath('string(/*/@*[' || i || '])', r))[1]::text)
      INTO j FROM generate_series(1, n) i;
    SELECT string_agg(quote_ident(k), ',') INTO cols FROM jsonb_object_keys(j) k;
    EXECUTE format('INSERT INTO %I (%s) SELECT %s FROM jsonb_populate_record(NULL::%I, $1) ON CONFLICT DO NOTHING',
      lower("tableName"), cols, cols, lower("tableName")) USING j;
  END LOOP;
END
$$ LANGUAGE plpgsql;
GO
CREATE FUNCTION spInstallISObjectType("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''ISObjectType'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallImageIdentifier("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''LAY_ImageIdentifier'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallTemplateUsageType("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''LAY_TemplateUsageType'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallPriceCalculationLevel("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''PriceCalculationLevel'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallDiscountType("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''DiscountType'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallStat_Config("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''STAT_Config'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallSTAT_Views("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''STAT_Views'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallSTAT_Reports("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''STAT_Reports'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallSTAT_SearchEngines("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''STAT_SearchEngines'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallSTAT_View_Report("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''STAT_View_Report'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallSTAT_View_Report_Options("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''STAT_View_Report_Options'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallDSGGrid("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''DSG_Grid'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallDSGGrid_Column("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''DSG_GridColumn'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallDSGFiltersConstraints("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''DSG_Filters_Constraints'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallDSGFilters("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''DSG_Filters'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallDSGFiltersLevels("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''DSG_Filters_Levels'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallDSGFiltersConditions("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''DSG_Filters_Conditions'', $1)' LANGUAGE sql;
CREATE FUNCTION spInstallGlobalRestrictions("xmltext" text) RETURNS void AS 'SELECT spInstallRows(''Global_Restrictions'', $1)' LANGUAGE sql;
GO

-- The procedures the business layer calls by name.
-- Npgsql passes the parameters by name as written (@intSeverity -> "intSeverity" => ...): the names are quoted.
CREATE FUNCTION sp_write_log_error("intSeverity" int = NULL, "intIDModule" int = NULL, "intIDAccount" int = NULL,
  "strAction" text = NULL, "strError" text = NULL) RETURNS void AS $$
  INSERT INTO ErrorLog (intSeverity, intIDModule, intIDAccount, strAction, strError)
    VALUES ("intSeverity", "intIDModule", "intIDAccount", "strAction", "strError");
$$ LANGUAGE sql;
GO
-- Who works through this connection: kept for the connection's session as the setting inshop.context.
CREATE FUNCTION spRegisterDBSessionContext("intIDAccount" int, "intLogSourceType" smallint, "bitForExchange" boolean,
  "strPCName" text, "strUserName" text, "strContext" text) RETURNS void AS $$
  SELECT set_config('inshop.context', "strContext", false);
$$ LANGUAGE sql;
GO

-- The id of the price context of the given price lists; its row is made when missing.
CREATE FUNCTION spGetPriceContext("intIDDefaultPriceList" int, "intIDActionPriceList" int, "intIDDefBuyingPriceList" int,
  "intIDDefRecPriceList" int) RETURNS int AS $$
DECLARE id int;
BEGIN
  SELECT intIDPriceContext INTO id FROM PriceContext WHERE intIDDefaultPriceList IS NOT DISTINCT FROM "intIDDefaultPriceList"
    AND intIDActionPriceList IS NOT DISTINCT FROM "intIDActionPriceList"
    AND intIDDefBuyingPriceList IS NOT DISTINCT FROM "intIDDefBuyingPriceList"
    AND intIDDefRecPriceList IS NOT DISTINCT FROM "intIDDefRecPriceList";
  IF id IS NULL THEN
    INSERT INTO PriceContext (intIDDefaultPriceList, intIDActionPriceList, intIDDefBuyingPriceList, intIDDefRecPriceList)
      VALUES ("intIDDefaultPriceList", "intIDActionPriceList", "intIDDefBuyingPriceList", "intIDDefRecPriceList")
      RETURNING intIDPriceContext INTO id;
  END IF;
  RETURN id;
END
$$ LANGUAGE plpgsql;
GO

-- Whether the account may execute the function class: its rights holder's right to it (not to one
-- object), else the function class's default right.
CREATE FUNCTION CheckRightsFunctionExecute("intIDAccount" int, "intIDFunctionClass" int) RETURNS boolean AS $$
  SELECT coalesce((SELECT r.bitRight FROM Account a JOIN Rights r ON r.intIDRightsHolder = a.intIDRightsHolder
      WHERE a.intIDAccount = "intIDAccount" AND r.intIDFunctionClass = "intIDFunctionClass" AND r.intIDISObject IS NULL LIMIT 1),
    (SELECT bitDefaultRight FROM FunctionClass WHERE intIDFunctionClass = "intIDFunctionClass"), false);
$$ LANGUAGE sql STABLE;
GO

-- The data of a first login. Run once, on the new tables: the keys below are the order of the inserts.
CREATE FUNCTION spInsertBasicAppData() RETURNS void AS $$
BEGIN
  INSERT INTO Nest (strTextID) VALUES ('Server');
  -- the ISObjects 1..13 of the objects below (intIDISObjectType as ISObjectTypeEnum), built in, in nest 1;
  -- 12 is the default profile (GetDefaultProfile, the layout module's Profile)
  INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
    SELECT t, 1, x, true, false, now(), now() FROM (VALUES (1, 11, 'CS'), (2, 1, 'ADMIN'), (3, 9, 'CZ'), (4, 9, 'SK'),
      (5, 9, 'AT'), (6, 9, 'DE'), (7, 9, 'PL'), (8, 9, 'GB'), (9, 14, 'CZK'), (10, 21, 'VATRATE_STANDARD'), (11, 10, 'DEFAULT'),
      (12, 5000, 'DEFAULTPROFILE'), (13, 16, 'PRICESETTINGS')) v(n, t, x) ORDER BY n;
  -- CZK, shown in its display format CZK (the section CURRENCYFORMATS below)
  INSERT INTO Currency (strCode, strSymbol, strCurrencyFormat, bitIsRoot, numRootCurrencyExchangeRate, intIDISObject) VALUES ('CZK', 'Kč', 'CZK', true, 1, 9);
  INSERT INTO Language (strName, intIDCurrency, bitIsDefault, intIDISObject) VALUES ('Čeština', 1, true, 1);
  -- the default profile: its object type (the config name GetISObjectByExternalID builds it by) and its row
  INSERT INTO ISObjectType (intIDISObjectType, strDescription, strConfigName) VALUES (5000, 'Profile', 'Profile');
  -- the auction module's providers (ISObjectTypeEnum.AUCTION_PROVIDER), which the orders made from auctions name
  INSERT INTO ISObjectType (intIDISObjectType, strDescription, strConfigName) VALUES (28, 'AuctionProvider', 'AuctionProvider');
  -- the tag groups' object type (the feeds' change check finds the group FRIENDLY_URL by it, its name as external ID)
  INSERT INTO ISObjectType (intIDISObjectType, strDescription, strConfigName) VALUES (5001, 'TagGroups', 'TAGGROUPS');
  -- password InShop-Start-1, hashed by the business layer's default method (BCrypt)
  INSERT INTO Account (strUsername, strPassword, bitDisabled, intIDLanguage, intIDCurrency, intIDPriceList, intIDISObject, intIDRightsHolder)
    VALUES ('admin', '2|10|$2a$10$uyhIKPvoTKPoxxWDmZ7GxO:Cb62/DP/WkDBptShEL6mhIsiqIZle/i', false, 1, 1, 1, 2, 1);
  -- the function classes the Designer's modules ask for; the administrator (rights holder 1) has them all
  INSERT INTO FunctionClass (strShortName, bitDefaultRight, bitRemovable, bitInterface)
    SELECT n, false, false, true FROM unnest(ARRAY['MANAGER.SETTING', 'MANAGER.SETTING.CHANGE', 'MANAGER.CUSTOMERS',
      'MANAGER.CUSTOMERS.CHANGE', 'MANAGER.CATALOGUE', 'MANAGER.CATALOGUE.CHANGE', 'MANAGER.ORDERS', 'MANAGER.ORDERS.CHANGE',
      'MANAGER.MARKETING', 'MANAGER.MARKETING.CHANGE', 'SETUSERRIGHTS', 'READUSERRIGHTS']) n;
  INSERT INTO Rights (intIDRightsHolder, intIDFunctionClass, bitRight) SELECT 1, intIDFunctionClass, true FROM FunctionClass;
  -- the countries' names in the default language
  INSERT INTO LanguageDependant SELECT FROM generate_series(1, 6);
  INSERT INTO LanguageAttrs (intIDLanguageDependant, intIDLanguage, strName, strDescription, bitDisabled) VALUES
    (1, 1, 'Česká republika', '', false), (2, 1, 'Slovensko', '', false), (3, 1, 'Rakousko', '', false),
    (4, 1, 'Německo', '', false), (5, 1, 'Polsko', '', false), (6, 1, 'Velká Británie', '', false);
  INSERT INTO Country (strTextCode, bitDisabled, bitIsEUMember, bitUseCountryVAT, intIDCurrency, intIDLanguageDependant, intIDISObject) VALUES
    ('CZ', false, true, false, 1, 1, 3), ('SK', false, true, false, NULL, 2, 4), ('AT', false, true, false, NULL, 3, 5),
    ('DE', false, true, false, NULL, 4, 6), ('PL', false, true, false, NULL, 5, 7), ('GB', true, false, false, NULL, 6, 8);
  INSERT INTO VATRate (strDescription, intIDISObject) VALUES ('Základní sazba', 10);
  INSERT INTO CountryVATRate (intIDCountry, intIDVatRate, numRate) VALUES (1, 1, 21);
  -- the default end-customer price list (EnumPriceListType.DEFAULTENDPRICELIST)
  INSERT INTO PriceList (intType, intIDISObject) VALUES (6, 11);
  -- the price module's default buying, recommended and action price lists (PriceModule finds them by their external
  -- ids; EnumPriceListType DEFAULTBUYINGPRICELIST, DEFAULTRECOMMENDEDPRICELIST, ENDRICELIST): the product editor's
  -- buying and recommended prices
  WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, strTextID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
      SELECT 10, 1, x, x, true, false, now(), now() FROM unnest(ARRAY['PRICELIST_DEFAULTBUYING', 'PRICELIST_DEFAULTREC',
        'PRICELIST_DEFAULTACTION']) x RETURNING intIDISObject, strExternalID)
  INSERT INTO PriceList (intType, intIDISObject)
    SELECT CASE strExternalID WHEN 'PRICELIST_DEFAULTBUYING' THEN 4 WHEN 'PRICELIST_DEFAULTREC' THEN 5 ELSE 2 END, intIDISObject
    FROM o ORDER BY intIDISObject;
  -- the price calculation levels, without rounding, discounts applied as the code defaults them
  INSERT INTO PriceCalculationLevel (intIDPriceCalculationLevel, strEnumName) SELECT n, e FROM unnest(ARRAY['UNITPRICE',
    'UNIPRICEWITHPROPS', 'UNIPARTBASEPRICE', 'PARTBASEPRICE', 'AMOUNTPARTBASEPRICE', 'PRICEFORAMOUNT', 'LEVELPRICEWITHCOUNT',
    'CARTITEM', 'CARTBASEPRICE', 'CARTPRICE', 'ORDER', 'PAYMENT', 'POSTAGEPRICE']) WITH ORDINALITY t(e, n);
  -- the default profile's end-customer price list
  INSERT INTO LAY_Profile (intIDISObject, bitIsDefault, intDefaultPriceList) VALUES (12, 1, 1);
  -- its language: Czech, the default one (the status bar's language menu, the Languages list)
  INSERT INTO ProfileLanguage (intIDProfile, intIDLanguage, bitIsDefault) VALUES (1, 1, true);
  -- the price module's settings: the default country (PriceModule.SetupDefaultCountry); missing keys read as the code's defaults
  INSERT INTO GlobalSettSection (strSectionCode, bitTemplatePrecompileRequired, intIDISObject) VALUES ('PRICESETTINGS', false, 13);
  INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode) VALUES (1, 'BASIC');
  INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strValueType, bitExchangeDisabled)
    VALUES (1, 'DEFAULTCOUNTRY', 'CZ', 'System.String', false);
  -- the external systems' settings (ESSETTINGS): the price lists of the dealers' groups A..D (BusinessCore.ImportEndPriceListA..D,
  -- which every CSV import reads), the default price list
  WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
      VALUES (16, 1, 'ESSETTINGS', true, false, now(), now()) RETURNING intIDISObject),
    s AS (INSERT INTO GlobalSettSection (strSectionCode, bitTemplatePrecompileRequired, intIDISObject)
      SELECT 'ESSETTINGS', false, intIDISObject FROM o RETURNING intIDGlobalSettSection),
    b AS (INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode)
      SELECT intIDGlobalSettSection, 'ESSETTINGS' FROM s RETURNING intIDGlobalSettSubSection)
  INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strValueType, bitExchangeDisabled)
    SELECT intIDGlobalSettSubSection, 'PRICELIST' || g, 'DEFAULT', 'System.String', false FROM b, unnest(ARRAY['A', 'B', 'C', 'D']) g;
  -- the ISObject types the exchange exports and imports (ISObjectTypeEnum), with their collections
  INSERT INTO ISObjectType (intIDISObjectType, strDescription, strConfigName, strConfigCollection, bitACCESSEnabled,
    bitREADEnabled, bitWRITEEnabled, bitCHANGEEnabled, bitDELETEEnabled, bitEXECUTEEnabled, bitCHANGERIGHTSEnabled)
    SELECT t, d, c, l, true, true, true, true, true, true, true FROM (VALUES (9, 'Country', 'COUNTRY', 'CountryCollection'),
      (11, 'Language', 'LANGUAGE', 'LanguageCollection'), (14, 'Currency', 'CURRENCY', 'CurrencyCollection')) v(t, d, c, l);
  -- the settings module (019): the rights holders of the administrator's account (1, its rights above) and of the
  -- roles customer and administrator; the settings' sections and the tag groups the pages write to (and the XML feeds
  -- module's section, which the feeds' change check reads)
  INSERT INTO RightsHolder (intHolderType) VALUES (1), (2), (2);
  INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
    SELECT t, 1, x, true, false, now(), now() FROM (VALUES (8, 'CUSTOMER'), (8, 'ADMINISTRATOR'),
      (16, 'ORDERSETTINGS'), (16, 'SEOSETTINGS'), (16, 'GDPR'), (16, 'XMLFEEDSETTINGS')) v(t, x);
  INSERT INTO Role (intIDRole, intIDRightsHolder, intIDISObject)
    SELECT r, h, (SELECT intIDISObject FROM ISObject WHERE intIDISObjectType = 8 AND strExternalID = x) FROM (VALUES (1, 2, 'CUSTOMER'), (2, 3, 'ADMINISTRATOR')) v(r, h, x);
  -- the anonymous visitors' account (GUEST: BusinessCore.GetAnonymousAccount, the final prices' pre-calculation), a
  -- customer with a rights holder of its own
  WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
      VALUES (1, 1, 'GUEST', true, false, now(), now()) RETURNING intIDISObject),
    h AS (INSERT INTO RightsHolder (intHolderType) VALUES (1) RETURNING intIDRightsHolder)
  INSERT INTO Account (strUsername, bitDisabled, intIDRole, intIDLanguage, intIDCurrency, intIDPriceList, intIDRightsHolder, intIDISObject)
    SELECT 'GUEST', false, 1, 1, 1, 1, intIDRightsHolder, intIDISObject FROM o, h;
  INSERT INTO GlobalSettSection (strSectionCode, bitTemplatePrecompileRequired, intIDISObject)
    SELECT strExternalID, false, intIDISObject FROM ISObject WHERE intIDISObjectType = 16
      AND strExternalID IN ('ORDERSETTINGS', 'SEOSETTINGS', 'GDPR', 'XMLFEEDSETTINGS');
  INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode)
    SELECT intIDGlobalSettSection, c FROM GlobalSettSection JOIN (VALUES ('PRICESETTINGS', 'AMOUNTPRICES'), ('ORDERSETTINGS', 'GENERAL'),
      ('ORDERSETTINGS', 'PREORDER'), ('SEOSETTINGS', 'FRIENDLYURL'), ('GDPR', 'BASIC')) v(s, c) ON strSectionCode = s;
  INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strValueType, bitExchangeDisabled)
    SELECT intIDGlobalSettSubSection, k, v, t, false FROM GlobalSettSubSection JOIN (VALUES ('GENERAL', 'EXPIRATIONTIME', '7', 'System.Int32'),
      ('GENERAL', 'USERFIELD1', '', 'System.String'), ('GENERAL', 'USERFIELD2', '', 'System.String'), ('GENERAL', 'USERFIELD3', '', 'System.String'),
      ('PREORDER', 'NOTINSTORE', 'false', 'System.Boolean'), ('PREORDER', 'PREPARING', 'false', 'System.Boolean')) v(c, k, v, t) ON strSubSectionCode = c;
  -- (EmailCommunication: the shop's e-mail addresses, which the exchange's options ask for before a sync)
  WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
      SELECT 5001, 1, x, true, false, now(), now() FROM unnest(ARRAY['FRIENDLY_URL', 'MailSetting', 'EmailCommunication']) x
      RETURNING intIDISObject, strExternalID)
  INSERT INTO TagGroups (guidGuid, strName, intIDISObject)
    SELECT CASE strExternalID WHEN 'MailSetting' THEN 'E3B725FC-3476-4C6D-B6AB-17559C01321C' ELSE gen_random_uuid() END, strExternalID,
      intIDISObject FROM o ORDER BY intIDISObject;
  INSERT INTO Tag (intIDTagGroups, strName, strDescription)
    SELECT intIDTagGroups, t, '' FROM TagGroups JOIN (VALUES ('FRIENDLY_URL', 'FriendlyURLDomains'), ('MailSetting', 'MailChangeOrderStateToCustomer'),
      ('EmailCommunication', 'MailBasic')) v(g, t) ON strName = g;
  INSERT INTO TagProperties (intIDTag, strName, strType, strTextID, strDescription, strDefaultValue)
    SELECT intIDTag, p, y, p, '', d FROM Tag JOIN (VALUES ('FriendlyURLDomains', 'DomainRedirection', 'System.Int32', '0'),
      ('FriendlyURLDomains', 'TargetDomain', 'System.String', ''), ('MailBasic', 'RecipientAddress', 'System.String', ''),
      ('MailBasic', 'SenderAddress', 'System.String', '')) v(g, p, y, d) ON strName = g;
  INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
    SELECT 12002, 1, 'REASONKIND_' || x, true, false, now(), now() FROM unnest(ARRAY['USERREGISTRATION', 'USERREGISTRATION_IMPL',
      'USERREGISTRATION_AUTO', 'DEALER', 'FIRM', 'USERORDERHISTORY', 'ACCOUNT_TEMP', 'ACCOUNT_SENDNEWS', 'ACCOUNT_SENDNEWS_IMPL',
      'ACCOUNT_PUBLIC', 'ACCOUNT_PUBLIC_IMPL']) x;
  INSERT INTO ProcessingReasonKind (intTargetType, bitDefEnabled, bitEnabled, bitEnabledIsValid, intOrdering, intIDLanguageDependant, intIDISObject)
    SELECT 1, strExternalID NOT LIKE '%\_IMPL' AND strExternalID <> 'REASONKIND_ACCOUNT_TEMP', false, false, intIDISObject,
      nextval(pg_get_serial_sequence('languagedependant', 'intidlanguagedependant')), intIDISObject
    FROM ISObject WHERE intIDISObjectType = 12002;
  INSERT INTO LanguageDependant (intIDLanguageDependant) SELECT intIDLanguageDependant FROM ProcessingReasonKind;
  -- their names in the default language
  INSERT INTO LanguageAttrs (intIDLanguageDependant, intIDLanguage, strName, strDescription, bitDisabled)
    SELECT k.intIDLanguageDependant, 1, n, '', false FROM ProcessingReasonKind k JOIN ISObject o ON o.intIDISObject = k.intIDISObject
    JOIN (VALUES ('USERREGISTRATION', 'Registrace zákazníka'), ('USERREGISTRATION_IMPL', 'Registrace zákazníka (implicitní souhlas)'),
      ('USERREGISTRATION_AUTO', 'Automatická registrace zákazníka'), ('DEALER', 'Smlouva s obchodníkem'), ('FIRM', 'Firemní zákazník'),
      ('USERORDERHISTORY', 'Historie objednávek'), ('ACCOUNT_TEMP', 'Dočasný účet'), ('ACCOUNT_SENDNEWS', 'Zasílání novinek'),
      ('ACCOUNT_SENDNEWS_IMPL', 'Zasílání novinek (implicitní souhlas)'), ('ACCOUNT_PUBLIC', 'Zveřejnění adresy'),
      ('ACCOUNT_PUBLIC_IMPL', 'Zveřejnění adresy (implicitní souhlas)')) v(x, n) ON o.strExternalID = 'REASONKIND_' || x;
  -- the exchange module (011): products in the exchange too (its wizards' export and import, the catalogue)
  INSERT INTO ISObjectType (intIDISObjectType, strDescription, strConfigName, strConfigCollection, bitACCESSEnabled,
    bitREADEnabled, bitWRITEEnabled, bitCHANGEEnabled, bitDELETEEnabled, bitEXECUTEEnabled, bitCHANGERIGHTSEnabled)
    VALUES (4, 'Product', 'PRODUCT', 'ProductCollection', true, true, true, true, true, true, true);
  -- the customers' and orders' agendas of the exchange: accounts and orders
  INSERT INTO ISObjectType (intIDISObjectType, strDescription, strConfigName, strConfigCollection, bitACCESSEnabled,
    bitREADEnabled, bitWRITEEnabled, bitCHANGEEnabled, bitDELETEEnabled, bitEXECUTEEnabled, bitCHANGERIGHTSEnabled)
    SELECT t, d, c, l, true, true, true, true, true, true, true FROM (VALUES (1, 'Account', 'ACCOUNT', 'AccountCollection'),
      (5, 'Order', 'ORDER', 'OrderCollection')) v(t, d, c, l);
  -- the administrator's role (EnumRole.ADMINISTRATOR, the settings module's role 2): the exchange's options ask
  -- Account.IsAdmin
  UPDATE Account SET intIDRole = 2 WHERE strUsername = 'admin';
  -- the gift module's settings, every key OrderGiftSetting.Load reads (the module is off)
  WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
      VALUES (16, 1, 'ORDERGIFTMODULE', true, false, now(), now()) RETURNING intIDISObject),
    s AS (INSERT INTO GlobalSettSection (strSectionCode, bitTemplatePrecompileRequired, intIDISObject)
      SELECT 'ORDERGIFTMODULE', false, intIDISObject FROM o RETURNING intIDGlobalSettSection),
    b AS (INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode)
      SELECT intIDGlobalSettSection, c FROM s, (VALUES ('BASIC'), ('LIMITATIONS')) v(c) RETURNING intIDGlobalSettSubSection, strSubSectionCode)
  INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strValueType, bitExchangeDisabled)
    SELECT intIDGlobalSettSubSection, k, v, t, false FROM b JOIN (VALUES
      ('BASIC', 'ModuleEnabled', 'false', 'System.Boolean'), ('BASIC', 'EnableGiftFromPreviousRange', 'false', 'System.Boolean'),
      ('BASIC', 'ShowPrevRanges', 'DISABLED', 'Quaretix.InShop.BusinessLayer.OrderGifts.EnumShowRangesMode'),
      ('BASIC', 'ShowNextRanges', 'DISABLED', 'Quaretix.InShop.BusinessLayer.OrderGifts.EnumShowRangesMode'),
      ('BASIC', 'UnionCurrentAndPrevRanges', 'false', 'System.Boolean'),
      ('LIMITATIONS', 'OnlyForMarkedProducts', 'false', 'System.Boolean'), ('LIMITATIONS', 'EnablingSign', '', 'System.String'),
      ('LIMITATIONS', 'DisableForMarkedProducts', 'false', 'System.Boolean'), ('LIMITATIONS', 'DisablingSign', '', 'System.String'),
      ('LIMITATIONS', 'DisableForProductsWithDiscount', 'false', 'System.Boolean'), ('LIMITATIONS', 'MaxProductDiscount', '3', 'System.Double'),
      ('LIMITATIONS', 'ProductsWithSignNotInLimit', 'false', 'System.Boolean'), ('LIMITATIONS', 'ProductSignNotInLimit', '', 'System.String'),
      ('LIMITATIONS', 'ProductsWithDiscountNotInLimit', 'false', 'System.Boolean'), ('LIMITATIONS', 'MaxProductDiscountForLimit', '3', 'System.Double'),
      ('LIMITATIONS', 'DisableForDealers', 'false', 'System.Boolean'), ('LIMITATIONS', 'DisableForCustomersWithDiscount', 'false', 'System.Boolean'),
      ('LIMITATIONS', 'MaxPersonalDiscount', '3', 'System.Double'), ('LIMITATIONS', 'DisableForAccountGroups', 'false', 'System.Boolean'),
      ('LIMITATIONS', 'ExcludeAccountGroups', '', 'System.String'), ('LIMITATIONS', 'OnlyForManufacturers', '', 'System.String')
    ) x(c, k, v, t) ON c = strSubSectionCode;
  -- the products module (031): the root of the category tree (EnumLevelType.ROOT, ISObjectTypeEnum.LEVEL) named
  -- after the shop, and the name of the currency (Currency.Name: its LanguageDependant)
  WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
      SELECT 12, 1, 'ROOTLEVEL', true, false, now(), now() WHERE NOT EXISTS (SELECT 1 FROM Level WHERE intIDParentLevel IS NULL)
      RETURNING intIDISObject),
    l AS (INSERT INTO Level (intIDParentLevel, intType, intOrdering, bitHidden, bitSaleForbidden, bitShowLeafProducts, intIDISObject)
      SELECT NULL, 4, 0, false, false, true, intIDISObject FROM o RETURNING intIDLevel)
  INSERT INTO LevelLangAttrs (intIDLevel, intIDLanguage, strName, bitDisabled) SELECT intIDLevel, 1, 'Katalog', false FROM l;
  WITH d AS (INSERT INTO LanguageDependant DEFAULT VALUES RETURNING intIDLanguageDependant),
    a AS (INSERT INTO LanguageAttrs (intIDLanguageDependant, intIDLanguage, strName, strDescription, bitDisabled)
      SELECT intIDLanguageDependant, 1, 'Česká koruna', '', false FROM d)
  UPDATE Currency SET intIDLanguageDependant = d.intIDLanguageDependant FROM d WHERE strCode = 'CZK';
  -- the currencies' display formats (Currency.FormatPrice): per format a whole price, a decimal price and the price
  -- with the symbol, as "whole";"decimal";"with symbol"
  WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)
      VALUES (16, 1, 'CURRENCYFORMATS', true, false, now(), now()) RETURNING intIDISObject),
    s AS (INSERT INTO GlobalSettSection (strSectionCode, bitTemplatePrecompileRequired, intIDISObject)
      SELECT 'CURRENCYFORMATS', false, intIDISObject FROM o RETURNING intIDGlobalSettSection),
    b AS (INSERT INTO GlobalSettSubSection (intIDGlobalSettSection, strSubSectionCode) SELECT intIDGlobalSettSection, 'CZK' FROM s
      RETURNING intIDGlobalSettSubSection)
  INSERT INTO GlobalSettValue (intIDGlobalSettSubSection, strKeyName, strValue, strDefaultValue, strValueType, bitExchangeDisabled)
    SELECT intIDGlobalSettSubSection, 'PRICE', f, f, 'System.String', false FROM b, (VALUES ('"#,##0.";"#,##0.00";"{0} {1}"')) v(f);
END
$$ LANGUAGE plpgsql;
GO
