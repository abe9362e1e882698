using System;

namespace Quaretix.InShop.Designer.Modules {
    /// <summary>
    /// Explicit values stop at 7; Sign1 onward continue implicitly from 8, so inserting a member
    /// before XmlForbidden renumbers all later flags.
    /// </summary>
    public enum ProductFlag {
        Action = 0,
        Hidden = 1,
        New = 2,
        NotInStore = 3,
        Preparing = 4,
        PriceHidden = 5,
        Sale = 6,
        SaleForbidden = 7,
        Sign1,
        Sign2,
        Sign3,
        Sign4,
        Sign5,
        Sign6,
        Sign7,
        Sign8,
        Sign9,
        Sign10,
        Tip,
        FreeShipping,
        FreeShippingForOrder,
        Forbidden,
        XmlForbidden,
        /// <summary>
        /// The further flags the settings' reservation rules name: item or service, to be stocked,
        /// to be restocked, packaging, prescription, maximum amount per purchase, sound
        /// permission of a trailer, the shop's tag flag.
        /// </summary>
        prpiece,
        prmainstore,
        prstock,
        pkgprod,
        Prescription,
        MaxPackinsInPurch,
        Trailer_SoundPermission,
        WebTag1,
        Flag11,
        Flag12,
        Flag13,
        Flag14,
        Flag15,
        Flag16,
        Flag17,
        Flag18,
        Flag19,
        Flag20
    }
}
