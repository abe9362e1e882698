/*
 * Holds one settings flag, OneLineString, which starts out false.
 */
namespace Quaretix.InShop.Utils.JSON
{
    public class JSONOptions
    {
        public bool OneLineString = false;
    }
}
