/*
 * Stored fields of a tag group. IDTagGroups is the key, and Guid and Name are the other lookups,
 * starting as Guid.Empty and an empty string.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Stored fields of a tag group.
    /// </summary>
    public class TagGroupsAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTagGroups;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDTagGroups = Value;
        }

        public int IDTagGroups = int.MinValue;
        public Guid Guid = Guid.Empty;
        public string Name = string.Empty;
    }
}
