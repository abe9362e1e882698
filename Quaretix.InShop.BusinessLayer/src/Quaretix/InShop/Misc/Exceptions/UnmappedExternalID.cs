/*
 * Defines the business layer's exception types. Most derive straight from System.Exception and
 * differ only in their type name and in which Exception constructors they pass through. A few
 * derive from another type defined here, so one catch clause covers both (ECategoryMissing under
 * EPrimaryKeyIsNull, EOldDataSentToServer under EServerObjectProtection). Some constructors build
 * their own message: from a format string, from a fixed prefix, or by copying an inner exception's
 * Message, with an empty string when the inner exception is null. A few also keep extra values in
 * public fields or in Exception.Data under fixed keys.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Misc.Exceptions
{
	public class UnmappedExternalID : Exception
	{
		/// <summary>
		/// Formats the text from the ID and the type's ToString result. For ID "A7" the message
		/// reads "ExternalID 'A7' is not mapped for type: " followed by that result. A null
		/// externalID leaves the quotes empty.
		/// </summary>
		public UnmappedExternalID(ISObjectTypeEnum iSObjectType, string externalID) : base(string.Format("ExternalID '{0}' is not mapped for type: {1}", externalID, iSObjectType.ToString()))
		{
		}
	}

	/// <summary>
	/// Abstract base that only adds a public Code field. No constructor sets Code, so it stays null
	/// unless the thrower assigns it. Message is the runtime default, because the only constructor
	/// passes nothing to the base.
	/// </summary>
	public abstract class ExceptionWithCode : Exception {
		public string Code;

		protected ExceptionWithCode() {
		}
	}

	public abstract class ExceptionWithFormatConsts : Exception
	{
		/// <summary>
		/// Returns a new empty array on every read, so values appear only through an override, and
		/// callers can enumerate the result without a null check.
		/// </summary>
		public virtual object[] FormatConsts {
			get {
				return new object[] { };
			}
		}

		/// <summary>
		/// The three protected constructors mirror Exception's, so a subclass chooses whether to
		/// pass a message and an inner exception.
		/// </summary>
		protected ExceptionWithFormatConsts() {
		}

		protected ExceptionWithFormatConsts(string message) : base(message) {
		}

		protected ExceptionWithFormatConsts(string message, Exception innerException) : base(message, innerException) {
		}
	}

	/// <summary>
	/// Its only constructor takes a message, so every throw supplies its own text.
	/// </summary>
	public class EExclusiveTaskLocked : Exception
	{
		public EExclusiveTaskLocked(string message):base(message)
		{
		}
	}

	/// <summary>
	/// Has no message of its own: Message falls back to the runtime's default wording, which names
	/// the type, so handlers tell it apart by type alone.
	/// </summary>
	public class ECollectionRefreshNotSupported : Exception
	{
		public ECollectionRefreshNotSupported()
			: base()
		{
		}
	}

	public class ECollectionPropertyIsNull : Exception
	{
		public ECollectionPropertyIsNull(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Parameterless only, like the next several types, so nothing about the failing account
	/// travels with the exception.
	/// </summary>
	public class EAccountNotFound : Exception
	{
		public EAccountNotFound()
			: base()
		{
		}
	}

	public class EInvalidCheckCode : Exception
	{
		public EInvalidCheckCode()
			: base()
		{
		}
	}

	public class EBadNewPassCode : Exception
	{
		public EBadNewPassCode()
			: base()
		{
		}
	}

	public class EAccountNotEditable : Exception
	{
		public EAccountNotEditable()
			: base()
		{
		}
	}

	public class ESubjectIsNull : Exception
	{
		public ESubjectIsNull()
			: base()
		{
		}
	}

	public class ELicenceCodeAlreadyUsed : Exception
	{
		public ELicenceCodeAlreadyUsed()
			: base()
		{
		}
	}

	public class ELicenceCodeNotAvailable : Exception
	{
		public ELicenceCodeNotAvailable()
			: base()
		{
		}
	}

	/// <summary>
	/// Offers an explicit message or none; the parameterless form yields the runtime default
	/// message.
	/// </summary>
	public class EPropertyValueOverRange : Exception
	{
		public EPropertyValueOverRange(string message)
			: base(message)
		{
		}

		public EPropertyValueOverRange() : base()
		{
		}
	}

	public class EOnlinePaymentNotInConfig : Exception
	{
		public EOnlinePaymentNotInConfig(string message)
			: base(message)
		{
		}
		public EOnlinePaymentNotInConfig()
			: base()
		{
		}
	}

	/// <summary>
	/// The message-and-inner form keeps the underlying failure in InnerException, so a handler can
	/// reach the original error while showing this message.
	/// </summary>
	public class EOnlinePaymentException : Exception
	{
		public EOnlinePaymentException(string message)
			: base(message)
		{
		}

		public EOnlinePaymentException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public EOnlinePaymentException()
			: base()
		{
		}
	}
	/// <summary>
	/// All three Exception constructor shapes are forwarded unchanged.
	/// </summary>
	public class EAttributesMissing : Exception
	{
		public EAttributesMissing(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		public EAttributesMissing(string message)
			: base(message)
		{
		}
		public EAttributesMissing()
			: base()
		{
		}
	}
	public class ENetVersionNotsupported : Exception
	{
		public ENetVersionNotsupported(string message) : base(message)
		{
		}
		public ENetVersionNotsupported() : base()
		{
		}
	}

	public class EPrimaryKeyIsNull : Exception
	{
		public EPrimaryKeyIsNull(string message)
			: base(message)
		{
		}
		public EPrimaryKeyIsNull()
			: base()
		{
		}
	}

	/// <summary>
	/// Derives from EPrimaryKeyIsNull, so a catch for that type also catches this one. Both
	/// constructors forward unchanged.
	/// </summary>
	public class ECategoryMissing : EPrimaryKeyIsNull
	{
		public ECategoryMissing(string message)
			: base(message)
		{
		}
		public ECategoryMissing()
			: base()
		{
		}
	}


	/// <summary>
	/// Only a message constructor exists, so the thrower always supplies the text.
	/// </summary>
	public class UncompleteObjectImport : Exception
	{
		public UncompleteObjectImport(string msg)
			: base(msg)
		{
		}
	}

	public class EPropertyMissing : Exception
	{
		public EPropertyMissing(string message)
			: base(message)
		{
		}
		public EPropertyMissing()
			: base()
		{
		}
	}
	public class EProcedureMissing : Exception
	{
		public EProcedureMissing(string message)
			: base(message)
		{
		}
		public EProcedureMissing()
			: base()
		{
		}
	}

	public class EObjectOldVersion : Exception
	{
		public EObjectOldVersion(string message)
			: base(message)
		{
		}
		public EObjectOldVersion()
			: base()
		{
		}
	}

	public class EInvalidReferField : Exception
	{
		public EInvalidReferField(string message)
			: base(message)
		{
		}
		public EInvalidReferField()
			: base()
		{
		}
	}

	public class EInvalidPassword : Exception
	{
		/// <summary>
		/// Takes no message of its own. It copies the inner exception's Message and keeps the inner
		/// exception; when innerException is null it passes an empty string, so Message is empty
		/// rather than the runtime default.
		/// </summary>
		public EInvalidPassword(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
	}

	public class ERegistrationNotAllowed : Exception
	{
		/// <summary>
		/// Same copy-from-inner rule as EInvalidPassword: if the inner exception's Message is
		/// "Denied", this Message is also "Denied".
		/// </summary>
		public ERegistrationNotAllowed(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
	}

	/// <summary>
	/// Besides the inner-exception form it accepts a plain message or none.
	/// EForbiddenElectronicGoodsCombinationInCart reuses all three forms.
	/// </summary>
	public class EForbiddenAddItemToCart : Exception
	{
		public EForbiddenAddItemToCart(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public EForbiddenAddItemToCart(string message) : base(message)
		{
		}
		public EForbiddenAddItemToCart() : base()
		{
		}
	}

	public class EForbiddenProductInCart : Exception
	{
		public EForbiddenProductInCart(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		/// <summary>
		/// message is a composite format string whose {0} receives catalogueNumber, so "Item {0}
		/// blocked" with "B-12" gives "Item B-12 blocked". A template using {1} or higher makes
		/// string.Format throw FormatException, and a null message throws ArgumentNullException;
		/// both happen before this exception exists.
		/// </summary>
		public EForbiddenProductInCart(string message, string catalogueNumber)  : base(string.Format(message, catalogueNumber))
		{
			// The raw catalogue number is also kept in Data under "CatalogueNumber", so handlers
			// can read it without parsing Message. Each instance gets its own Data dictionary, so
			// this Add never meets a duplicate key.
			this.Data.Add("CatalogueNumber", catalogueNumber);
		}
		public EForbiddenProductInCart() : base()
		{
		}
	}

	public class EExpiredProductReservationInCart : Exception
	{
		public EExpiredProductReservationInCart(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		/// <summary>
		/// Same template rule as EForbiddenProductInCart: catalogueNumber fills {0} and is also
		/// stored in Data under "CatalogueNumber".
		/// </summary>
		public EExpiredProductReservationInCart(string message, string catalogueNumber) : base(string.Format(message, catalogueNumber))
		{
			this.Data.Add("CatalogueNumber", catalogueNumber);
		}
		public EExpiredProductReservationInCart() : base()
		{
		}
	}

	/// <summary>
	/// Subclass of EForbiddenAddItemToCart, so handlers catching that type also receive this one.
	/// Each constructor forwards to the matching base constructor, including the empty-message rule
	/// for a null inner exception.
	/// </summary>
	public class EForbiddenElectronicGoodsCombinationInCart : EForbiddenAddItemToCart
	{
		public EForbiddenElectronicGoodsCombinationInCart(Exception innerException) : base(innerException) { }
		public EForbiddenElectronicGoodsCombinationInCart(string message) : base(message) { }
		public EForbiddenElectronicGoodsCombinationInCart() : base() { }
	}

	public class ENotEnoughAmountInStore : Exception
	{
		public ENotEnoughAmountInStore(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public ENotEnoughAmountInStore(string message) : base(message)
		{
		}
		public ENotEnoughAmountInStore() : base()
		{
		}
	}

	/// <summary>
	/// Derives directly from Exception rather than from ENotEnoughAmountInStore, so a catch for
	/// either type does not catch the other.
	/// </summary>
	public class ENotEnoughAmountInStoreInCart : Exception
	{
		public ENotEnoughAmountInStoreInCart(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public ENotEnoughAmountInStoreInCart(string message) : base(message)
		{
		}
		public ENotEnoughAmountInStoreInCart() : base()
		{
		}
	}
	/// <summary>
	/// Derives from ArgumentNullException, so catch blocks for ArgumentNullException or
	/// ArgumentException also take it.
	/// </summary>
	public class OrderMissingException : ArgumentNullException
	{
		public OrderMissingException() : base() { }

		/// <summary>
		/// ArgumentNullException's single-string constructor treats its argument as the parameter
		/// name. This text therefore lands in ParamName, and Message is the standard null-argument
		/// wording with that name appended. The two-argument form below does set Message.
		/// </summary>
		public OrderMissingException(string message) : base(message) { }
		public OrderMissingException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// EmptyOrderException, EmptyOrderDeliveryException and EmptyOrderPaymentException are
	/// unrelated siblings under Exception, so each needs its own catch clause.
	/// </summary>
	public class EmptyOrderException : Exception
	{
		public EmptyOrderException(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public EmptyOrderException(string message) : base(message)
		{
		}
		public EmptyOrderException() : base()
		{
		}
	}

	public class EmptyOrderDeliveryException : Exception
	{
		public EmptyOrderDeliveryException(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public EmptyOrderDeliveryException(string message) : base(message)
		{
		}
		public EmptyOrderDeliveryException() : base()
		{
		}
	}

	public class EmptyOrderPaymentException : Exception
	{
		public EmptyOrderPaymentException(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public EmptyOrderPaymentException(string message) : base(message)
		{
		}
		public EmptyOrderPaymentException() : base()
		{
		}
	}

	/// <summary>
	/// Follows the copy-from-inner pattern, with plain-message and parameterless alternatives.
	/// </summary>
	public class ENotInStore : Exception
	{
		public ENotInStore(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public ENotInStore(string message) : base(message)
		{
		}
		public ENotInStore() : base()
		{
		}
	}

	public class EOnlyOneInCartAllowed : Exception
	{
		public EOnlyOneInCartAllowed(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
		public EOnlyOneInCartAllowed(string message) : base(message)
		{
		}
		public EOnlyOneInCartAllowed() : base()
		{
		}
	}

	/// <summary>
	/// Only the inner-exception form exists, so Message always comes from the inner exception, or
	/// is empty when that is null.
	/// </summary>
	public class EUserNameIsLong : Exception
	{
		public EUserNameIsLong(Exception innerException) : base(innerException == null ? string.Empty : innerException.Message, innerException)
		{
		}
	}

	public class ENotIdenticalPasswords : Exception
	{
		public ENotIdenticalPasswords()
			: base()
		{
		}
	}

	/// <summary>
	/// Requires a message together with the causing exception, which is kept as InnerException and
	/// may be null.
	/// </summary>
	public class ESQLError : Exception
	{
		public ESQLError(string message, Exception InnerException) : base(message, InnerException)
		{
		}
	}

	public class ESubItemTypeUnKnown : Exception
	{
		public ESubItemTypeUnKnown(string message, Exception ex) : base(message,ex)
		{
		}
	}

	/// <summary>
	/// Message-only, so every throw names its own text.
	/// </summary>
	public class EUserAlreadyLogin : Exception
	{
		public EUserAlreadyLogin(string message)
			: base(message)
		{
		}
	}

	public class ESessionAlreadyConnected : Exception
	{
		public ESessionAlreadyConnected()
			: base()
		{
		}
	}

	public class ESessionDeactivated : Exception
	{
		public ESessionDeactivated()
			: base()
		{
		}
	}
	public class EBadInputQuality : Exception
	{
		public EBadInputQuality()
			: base()
		{
		}
	}

	public class EUserNotLogin : Exception
	{
		public EUserNotLogin()
			: base()
		{
		}
	}

	public class EDisabledAccount : Exception
	{
		public EDisabledAccount()
			: base()
		{
		}
	}

	/// <summary>
	/// Takes an optional message; without one, Message is the runtime default.
	/// </summary>
	public class EAccountHasNotRight : Exception
	{
		public EAccountHasNotRight()
			: base()
		{
		}
		public EAccountHasNotRight(string message)
			: base(message)
		{
		}
	}

	public class EAccountAlreadyExists : Exception
	{
		public EAccountAlreadyExists()
			: base()
		{
		}
	}

	public class EPropertyNodDefined : Exception
	{
		public EPropertyNodDefined()
			: base()
		{
		}
	}

	public class EMissingEntry : Exception
	{
		public EMissingEntry()
			: base()
		{
		}
	}

	/// <summary>
	/// Base of ENotValidZipForCountry, so catching this type also catches that one.
	/// </summary>
	public class ENotValidEntry : Exception
	{
		public ENotValidEntry()
			: base()
		{
		}
		public ENotValidEntry(string Message)
			: base(Message)
		{
		}
	}

	public class EInvalidCaptcha : Exception
	{
		public EInvalidCaptcha()
			: base()
		{
		}
	}

	public class ESpamForm : Exception
	{
		public string Reason;

		/// <summary>
		/// The base call is implicit, so Message stays the runtime default. The reason is kept
		/// twice, in the public Reason field and in Data under "Reason", so code that reads only
		/// Data still sees it.
		/// </summary>
		public ESpamForm(string reason)
		{
			this.Reason = reason;
			Data.Add("Reason", reason);
		}
	}

	public class EPropertyNotFound : Exception
	{
		public EPropertyNotFound(string message)
			: base(message)
		{
		}

		public EPropertyNotFound()
			: base()
		{
		}
	}

	public class EActiveLanguageNotSet : Exception
	{
		public EActiveLanguageNotSet()
			: base()
		{
		}
	}

	public class ENoLanguageForProfile : Exception
	{
		public ENoLanguageForProfile()
			: base()
		{
		}
	}

	public class EDeliveryAddressEmpty : Exception
	{
		public EDeliveryAddressEmpty()
			: base()
		{
		}
	}

	public class ESQLQueryForCollectionNotFound : Exception
	{
		public ESQLQueryForCollectionNotFound(string message)
			: base(message)
		{
		}

		public ESQLQueryForCollectionNotFound()
			: base()
		{
		}
	}

	public class EGlobalSetSubSectionMissing : Exception
	{
		public EGlobalSetSubSectionMissing(string message)
			: base(message)
		{

		}
		/// <summary>
		/// The message-and-inner form keeps the underlying cause alongside the text.
		/// </summary>
		public EGlobalSetSubSectionMissing(string message, Exception InnerException) :
			base(message, InnerException)
		{
		}

		public EGlobalSetSubSectionMissing()
			: base()
		{
		}

	}
	public class EPropertyRefinementExists : Exception
	{
		public EPropertyRefinementExists(string message)
			: base(message)
		{

		}

		public EPropertyRefinementExists()
			: base()
		{
		}
	}

	public class EInValidIntervalValues : Exception
	{
		public EInValidIntervalValues(string message)
			: base(message)
		{
		}
		public EInValidIntervalValues()
			: base()
		{
		}

	}

	public class EExternalIDAlreadySet : Exception
	{
		public EExternalIDAlreadySet(string message)
			: base(message)
		{
		}

		public EExternalIDAlreadySet()
			: base()
		{
		}
	}

	/// <summary>
	/// The only constructor requires a message.
	/// </summary>
	public class EInvalidLevelPathIndex : Exception
	{
		public EInvalidLevelPathIndex(string message)
			: base(message)
		{
		}
	}

	public class EInvalidPropertyName : Exception
	{
		public EInvalidPropertyName(string message)
			: base(message)
		{
		}

		public EInvalidPropertyName()
			: base()
		{
		}

		public EInvalidPropertyName(string message, Exception innerException)
			: base(message, innerException)
		{

		}
	}

	public class EDeleteBuiltInObject : Exception
	{
		public EDeleteBuiltInObject(string message)
			: base(message)
		{

		}

		public EDeleteBuiltInObject()
			: base()
		{
		}

		public EDeleteBuiltInObject(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class ELevelHasNotDepartment : Exception
	{
		public ELevelHasNotDepartment(string message)
			: base(message)
		{

		}

		public ELevelHasNotDepartment()
			: base()
		{
		}
	}
	public class ELevelHasNotCategorization : Exception
	{
		public ELevelHasNotCategorization(string message)
			: base(message)
		{

		}

		public ELevelHasNotCategorization()
			: base()
		{
		}
	}
	public class ELevelHasInvalidParent : Exception
	{
		public ELevelHasInvalidParent(string message)
			: base(message)
		{
		}

		public ELevelHasInvalidParent()
			: base()
		{
		}
	}

	public class ELevelHasMissingParent : Exception
	{
		public ELevelHasMissingParent(string message)
			: base(message)
		{
		}

		public ELevelHasMissingParent()
			: base()
		{
		}
	}

	public class ERecodSetDataMissing : Exception
	{
		public ERecodSetDataMissing(string message)
			: base(message)
		{
		}

		public ERecodSetDataMissing()
			: base()
		{
		}
	}
	public class EObjectNotSupportXmlImport : Exception
	{
		public EObjectNotSupportXmlImport(string message)
			: base(message)
		{
		}

		public EObjectNotSupportXmlImport()
			: base()
		{
		}
	}

	/// <summary>
	/// Offers all three Exception constructor shapes.
	/// </summary>
	public class EDuplicatedExternalID : Exception
	{
		public EDuplicatedExternalID(string message)
			: base(message)
		{
		}

		public EDuplicatedExternalID()
			: base()
		{
		}

		public EDuplicatedExternalID(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}


	public class EServerObjectProtection : Exception
	{
		public EServerObjectProtection(string message)
			: base(message)
		{
		}

		public EServerObjectProtection()
			: base()
		{
		}

		public EServerObjectProtection(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Subclass of EServerObjectProtection, so a handler for that type also receives this one; all
	/// three constructors forward unchanged.
	/// </summary>
	public class EOldDataSentToServer : EServerObjectProtection
	{
		public EOldDataSentToServer(string message)
			: base(message)
		{
		}

		public EOldDataSentToServer()
			: base()
		{
		}

		public EOldDataSentToServer(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class EFieldValueUnknown : Exception
	{
		public EFieldValueUnknown(string message)
			: base(message)
		{
		}

		public EFieldValueUnknown()
			: base()
		{
		}

		public EFieldValueUnknown(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class EStateNotAvalaible : Exception
	{
		public EStateNotAvalaible(string message)
			: base(message)
		{
		}

		public EStateNotAvalaible()
			: base()
		{
		}

		public EStateNotAvalaible(string message, Exception innerException)
			: base(message, innerException)
		{
		}

	}

	public class EdbExists : Exception
	{
		public EdbExists()
			: base()
		{
		}
	}

	public class EExchangeItemMissing : Exception
	{
		public EExchangeItemMissing(string message)
			: base(message)
		{
		}

		public EExchangeItemMissing(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public EExchangeItemMissing()
			: base()
		{
		}
	}

	/// <summary>
	/// Base of EGivenCategoryNotExists, so a catch for this type also catches that one.
	/// </summary>
	public class EdbItmNotExists : Exception
	{
		public EdbItmNotExists()
			: base()
		{
		}
		public EdbItmNotExists(string message)
			: base(message)
		{
		}
	}

	public class EInvalidISObjectType : Exception
	{
		public EInvalidISObjectType()
			: base()
		{
		}
		/// <summary>
		/// Appends the name to a fixed prefix: "Product" gives "Invalid ISObjectType: Product". A
		/// null name leaves just the prefix, because string concatenation treats null as empty.
		/// </summary>
		public EInvalidISObjectType(string ISObjectTypeName)
			: base("Invalid ISObjectType: " + ISObjectTypeName)
		{
		}
		/// <summary>
		/// Same prefixed text as the single-argument form, plus the causing exception.
		/// </summary>
		public EInvalidISObjectType(string ISObjectTypeName, Exception innerException)
			: base("Invalid ISObjectType: " + ISObjectTypeName, innerException)
		{
		}
	}

	public class EGivenCategoryNotExists : EdbItmNotExists
	{
		/// <summary>
		/// Calls the parameterless base, so Message is the runtime default.
		/// </summary>
		public EGivenCategoryNotExists(int idlevel)
			: base()
		{
		}
		public EGivenCategoryNotExists(string message)
			: base(message)
		{
		}
	}
	public class ETemplateUsageTypeNotFound : Exception
	{
		public ETemplateUsageTypeNotFound()
			: base()
		{
		}
	}
	public class EObjectAlreadyExists : Exception
	{
		public EObjectAlreadyExists()
			: base()
		{
		}

	}

	/// <summary>
	/// Both constructors require a message; there is no parameterless form.
	/// </summary>
	public class EDataEncryptionError : Exception
	{
		public EDataEncryptionError(string message)
			: base(message)
		{
		}
		public EDataEncryptionError(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class EPrimaryObjectsNotSaved : Exception
	{
		public EPrimaryObjectsNotSaved(string message)
			: base(message)
		{
		}

		public EPrimaryObjectsNotSaved()
			: base()
		{
		}
	}

	public class EPrimaryObjectsNotAssigned : Exception
	{
		public EPrimaryObjectsNotAssigned(string message)
			: base(message)
		{
		}

		public EPrimaryObjectsNotAssigned()
			: base()
		{
		}
	}

	public class EObjectProtectionError : Exception
	{
		public EObjectProtectionError(string message)
			: base(message)
		{
		}

		public EObjectProtectionError()
			: base()
		{
		}
	}

	public class EObjectNotInserted : Exception
	{
		public EObjectNotInserted(string message)
			: base(message)
		{
		}

		public EObjectNotInserted()
			: base()
		{
		}
	}

	public class EAsociativeObjectnodeDefined : Exception
	{
		public EAsociativeObjectnodeDefined(string message)
			: base(message)
		{
		}

		public EAsociativeObjectnodeDefined()
			: base()
		{
		}
	}

	/// <summary>
	/// Only a message constructor is offered.
	/// </summary>
	public class EProcedureNotSelected : Exception
	{
		public EProcedureNotSelected(string message)
			: base(message)
		{

		}
	}

	public class EDeleteOwnAccount : Exception
	{

		public EDeleteOwnAccount()
			: base()
		{

		}

	}

	public class EInvalidItemInCollection : Exception
	{
		public EInvalidItemInCollection(string message)
			: base(message)
		{
		}

		public EInvalidItemInCollection()
			: base()
		{
		}

	}

	public class EInvalidItemType : Exception
	{
		public EInvalidItemType(string message)
			: base(message)
		{
		}

		public EInvalidItemType()
			: base()
		{
		}

	}

	public class EInvalidDiscountValue : Exception
	{
		public EInvalidDiscountValue(string message)
			: base(message)
		{
		}

		public EInvalidDiscountValue()
			: base()
		{
		}

	}

	public class EObjectOpenForReadOnly : Exception
	{
		public EObjectOpenForReadOnly()
			: base()
		{
		}
	}

	public class ENullObject : Exception
	{
		public ENullObject()
			: base()
		{
		}
	}

	public class EConfigMissing : Exception
	{
		public EConfigMissing(string message)
			: base(message)
		{
		}

		public EConfigMissing()
			: base()
		{
		}
	}

	public class EItemTypeDeclarationError : Exception
	{

		public EItemTypeDeclarationError(string message)
			: base(message)
		{
		}

		public EItemTypeDeclarationError()
			: base()
		{
		}

	}

	public class EIdentityObjectMissing : Exception
	{

		public EIdentityObjectMissing()
			: base()
		{
		}

	}
	public class EActionResultIsNull : Exception
	{
		public EActionResultIsNull()
			: base()
		{
		}

	}

	public class ESenderEmailNotSet : Exception
	{
		public ESenderEmailNotSet()
			: base()
		{
		}
	}

	public class ERecipientEmailNotSet : Exception
	{
		public ERecipientEmailNotSet()
			: base()
		{
		}
	}

	/// <summary>
	/// Unlike ENotValidZipForCountry, this derives straight from Exception, so a catch for
	/// ENotValidEntry does not catch it.
	/// </summary>
	public class ENotValidZipOnPost : Exception
	{
		public ENotValidZipOnPost()
			: base()
		{
		}
	}

	/// <summary>
	/// Derives from ENotValidEntry, so a general invalid-entry handler also catches it. Only the
	/// parameterless form exists, which gives the default message.
	/// </summary>
	public class ENotValidZipForCountry : ENotValidEntry
	{
		public ENotValidZipForCountry()
			: base()
		{
		}
	}

	public class ELayoutForPageIdentifierNotFound : Exception
	{
		public ELayoutForPageIdentifierNotFound() : 
			base()
		{
		}
	}

	public class EBallotMultiple : Exception
	{
		public EBallotMultiple()
			: base()
		{
		}
	}

	public class EIncorrectInputFormat : Exception
	{
		public EIncorrectInputFormat() : base()
		{
		}
	}

	public class EInValidRecipientMail : Exception
	{
		public EInValidRecipientMail()
			: base()
		{
		}
		public EInValidRecipientMail(string message)
			: base(message)
		{
		}
	}

	public class EInValidMailBody : Exception
	{
		public EInValidMailBody()
			: base()
		{
		}
		public EInValidMailBody(string message)
			: base(message)
		{
		}
		/// <summary>
		/// The third form keeps the cause together with the message.
		/// </summary>
		public EInValidMailBody(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}


	public class EConfigureNeeded : Exception
	{
		public EConfigureNeeded()
			: base()
		{

		}
	}

	public class EQuickOrderFailure : Exception
	{
		public EQuickOrderFailure()
			: base()
		{
		}
	}

	public class EPaymentNotValidResponse : Exception
	{

		public EPaymentNotValidResponse(string message)
			: base(message)
		{
		}

		public EPaymentNotValidResponse()
			: base()
		{
		}

		public EPaymentNotValidResponse(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// ENoPaymentEnabled and ENoDeliveryEnabled are parameterless-only siblings, so they are told
	/// apart solely by type.
	/// </summary>
	public class ENoPaymentEnabled : Exception
	{
		public ENoPaymentEnabled()
			: base()
		{
		}
	}

	public class ENoDeliveryEnabled : Exception
	{
		public ENoDeliveryEnabled()
			: base()
		{
		}
	}

	/// <summary>
	/// Offers all three Exception constructor shapes.
	/// </summary>
	public class EObjectIsNull : Exception
	{
		public EObjectIsNull(string message)
			: base(message)
		{
		}

		public EObjectIsNull()
			: base()
		{
		}

		public EObjectIsNull(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class ESelfBandedProduct : Exception
	{
		public ESelfBandedProduct(string message)
			: base(message)
		{
		}

		public ESelfBandedProduct()
			: base()
		{
		}

		public ESelfBandedProduct(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class EInvalidRole : Exception
	{
		public EInvalidRole(string message)
			: base(message)
		{
		}

		public EInvalidRole()
			: base()
		{
		}

		public EInvalidRole(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class EPropertyProtectionViolation : Exception
	{
		/// <summary>
		/// Owner and Property keep the object and the property name for handlers, independently of
		/// the message text.
		/// </summary>
		public object Owner;
		public string Property;


		/// <summary>
		/// Builds the text from the owner's runtime type name as {0} and the property as {1}. An
		/// owner of type Shop.Item with property "Price" gives "Property 'Price of object
		/// 'Shop.Item' is write protected!". A null owner throws NullReferenceException at GetType
		/// before this exception exists.
		/// </summary>
		public EPropertyProtectionViolation(object owner, string property) : base(string.Format("Property '{1} of object '{0}' is write protected!", owner.GetType().ToString(), property))
		{
			Owner = owner;
			Property = property;
		}

		/// <summary>
		/// Uses the caller's message and never dereferences owner, so a null owner is accepted here
		/// and stored as is.
		/// </summary>
		public EPropertyProtectionViolation(object owner, string property, string message)
			: base(message)
		{
			Owner = owner;
			Property = property;
		}
	}

	public class EConflictingUpdate : Exception
	{
		public EConflictingUpdate() : base()
		{
		}

		public EConflictingUpdate(string Message) : base(Message)
		{ }
	}

	/// <summary>
	/// Unrelated to EConflictingUpdate; both derive directly from Exception, so catching one does
	/// not catch the other.
	/// </summary>
	public class EConflictingUpdateIgnored : Exception
	{
		public EConflictingUpdateIgnored() : base()
		{
		}

		public EConflictingUpdateIgnored(string Message) : base(Message)
		{ }
	}

	/// <summary>
	/// Accepts an optional message; the parameterless form gives the default text.
	/// </summary>
	public class EDisabledByRestriction : Exception
	{
		public EDisabledByRestriction()
			: base()
		{
		}
		public EDisabledByRestriction(string message)
			: base(message)
		{
		}
	}

	public class EDefaultConfigurationMissing : Exception
	{
		public EDefaultConfigurationMissing()
			: base()
		{
		}
		public EDefaultConfigurationMissing(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Offers a parameterless form and a message form only.
	/// </summary>
	public class EWaitingPeriodExpired : Exception
	{
		public EWaitingPeriodExpired()
			: base() { }
		public EWaitingPeriodExpired(string message)
			: base(message)
		{
		}
	}

	public class EConsentRevokedException : Exception
	{
		/// <summary>
		/// Has no base call, so it implicitly uses Exception's parameterless constructor and the
		/// default message.
		/// </summary>
		public EConsentRevokedException() { }

		public EConsentRevokedException(string message): base(message) { }
	}

}
