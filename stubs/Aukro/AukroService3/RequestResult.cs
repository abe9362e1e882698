// Stand-in for the outside Aukro auction module: the answer of its shop service.
namespace Quaretix.InShop.Modules.Aukro.AukroService3
{
    /// <summary>
    /// Success or the error of a call.
    /// </summary>
    public class RequestResult
    {
        public bool Result;
        public string Error;
    }
}
