/*
 * Marks a property for AnonymizeDataProvider and carries the settings it reads: whether
 * anonymizing is enabled, whether a string is replaced by a new GUID rather than truncated, and an
 * optional data type.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Atribut určující zda lze proměnnou ve třídě anonymizovat.
    /// Např.: [CanBeAnonymized]
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
    public class CanBeAnonymized : Attribute
    {
        private bool _canBeAnonymized = false;
        private bool _swapToNewGUID = false;
        /// <summary>
        /// Stays null unless the three-argument constructor is used. AnonymizeDataProvider then
        /// handles the property only for MAIN or BOTH requests.
        /// </summary>
        private EnumMainAuxData? _eDataType;

        public bool Value
        {
            get { return _canBeAnonymized; }
        }
        public bool SwapToNewGUID
        {
            get { return _swapToNewGUID; }
        }
        public EnumMainAuxData? DataType
        {
            get { return _eDataType; }
        }

        public CanBeAnonymized(bool CanBeAnonymized)
        {
            _canBeAnonymized = CanBeAnonymized;
        }

        public CanBeAnonymized(bool CanBeAnonymized, bool SwapToNewGUID)
        {
            _canBeAnonymized = CanBeAnonymized;
            _swapToNewGUID = SwapToNewGUID;
        }

        public CanBeAnonymized(bool CanBeAnonymized, bool SwapToNewGUID, EnumMainAuxData eDataType)
        {
            _canBeAnonymized = CanBeAnonymized;
            _swapToNewGUID = SwapToNewGUID;
            _eDataType = eDataType;
        }
    }
}
