namespace Quaretix.InShop.Modules.Aukro.AukroService3
{
	/// <summary>
	/// Success of a call to the auction portal's service, or its error.
	/// </summary>
	public class RequestResult
	{
		public bool Result;
		public string Error;
		public string Message;
	}
}
