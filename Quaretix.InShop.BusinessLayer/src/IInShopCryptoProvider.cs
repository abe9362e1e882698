namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A host-supplied encryption of single object properties (BusinessCore.CryptoProvider), told of
	/// new accounts and password changes.
	/// </summary>
	public interface IInShopCryptoProvider
	{
		bool NeedEncryption(BaseBusinessObject obj, string property);
		bool getIsEncrypted(string value);
		object EncryptProperty(BaseBusinessObject obj, string property, string value);
		object DecryptProperty(BaseBusinessObject obj, string property, string value);
		void PasswordChanged(Account account);
		void RegisterAccount(Account account);
		/// <summary>
		/// Called once by the program that loads the provider (e.g. the exchange), with itself as host.
		/// </summary>
		void Initialize(BusinessCore core, object host);
	}
}
