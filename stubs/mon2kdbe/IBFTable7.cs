// Stand-in for the COM library mon2kdbe: the base interface of IBFTable8 (026 declares IBFTable8
// itself), with the real interface id. It has no members here: 026 calls BFTable's members.
using System.Runtime.InteropServices;

namespace mon2kdbe
{
    [ComImport]
    [Guid("ADD13E7A-036E-4EE9-AC70-0BBE8F8AB04D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBFTable7
    {
    }
}
