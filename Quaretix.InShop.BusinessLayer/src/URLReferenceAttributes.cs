/*
 * Holds the raw, serializable field values behind URLReference. GetPrimaryKey and SetPrimaryKey
 * map the key to IDURLReference.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class UrlReferenceAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDURLReference;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDURLReference = Value;
        }

        /// <summary>
        /// int.MinValue marks an unset key, owner ID, Ordering or LimitAccessDays. Strings start
        /// empty, flags start false, and the short codes start at 0, which no EnumUrlReferenceType
        /// member uses.
        /// </summary>
        public int IDURLReference = int.MinValue;
        public string Icon = string.Empty;
        public short ReferenceType = 0;
        public short DisplayText = 0;
        public int IDISObject = int.MinValue;
        public string Guid = string.Empty;
        public bool LangInDependent = false;
        public string URLAddress = string.Empty;
        public string Description = string.Empty;
        public int Ordering = int.MinValue;
        public string IconGuid = string.Empty;
        public short WindowType = 0;
        public	string FileList = string.Empty;
        public short Usage = 0;
        public	bool Protected = false;
        public	int LimitAccessDays = int.MinValue;

    }
}
