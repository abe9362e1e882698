/*
 * Two markers with explicit numbers: TRANSFORM_START is 0 and TRANSFORM_END is 1.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum EsAction
    {
        TRANSFORM_START = 0,
        TRANSFORM_END = 1
    }
}
