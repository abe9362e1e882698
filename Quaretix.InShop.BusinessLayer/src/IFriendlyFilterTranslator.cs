using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Turns a category's filter (manufacturers, parameter values, flags) into the friendly-URL
    /// segment of the shop's filter page. The caller of the feed export hands one in.
    /// </summary>
    public interface IFriendlyFilterTranslator
    {
        List<int> ManufacturerIDs { get; set; }

        void SetParamFilters(List<ParamValueFilter> paramFilters);

        void SetFlagFilters(EnumFlagFilter[] flagFilters);

        string CreateFriendlyUrl(int idLevel);
    }
}
