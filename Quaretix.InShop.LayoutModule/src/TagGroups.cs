/*
 * Loads a tag group by primary key, by stored data, by external ID or by guid, and exposes its
 * tags as a TagCollection created on first use. Saving happens in two steps. GetPropertiesState
 * marks the group UPDATED when the tag collection reports changes, and SaveAttrs then writes the
 * group's own fields before the tags. ReadChangesLogAsync follows the change log through
 * properties and tags to list the group's history.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A group of tags (the shop layout's settings, ISObject type 5001 "TAGGROUPS"), found by its guid
    /// or its name (also its external ID); saving the group saves its changed tags with their
    /// properties and values.
    /// </summary>
    public class TagGroups : ISObjectBase
    {
        private TagGroupsAttributes _Attributes = new TagGroupsAttributes();
        private TagCollection _Tags;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public TagGroups(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public TagGroups(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public TagGroups(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(5001, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

        /// <summary>
        /// Loads the group with this guid; EdbItmNotExists when there is none.
        /// </summary>
        public TagGroups(BusinessCore inBusinessCore, Guid guid) : base(inBusinessCore)
        {
            // The state is set before LoadByGuid runs; this constructor gives the base no key, so
            // the guid is the only lookup.
            _SaveState = EnumSaveState.UNREAD;
            LoadByGuid(guid);
        }

        public int IDTagGroups
        {
            get
            {
                CheckAttributes("IDTagGroups");
                return _Attributes.IDTagGroups;
            }
        }

        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
        }

        public TagCollection Tags
        {
            get
            {
                // Created on first access only; while it stays null, SaveAttrs and
                // GetPropertiesState skip the tags entirely.
                if (_Tags == null)
                    _Tags = new TagCollection(_BusinessCore, "Tags", this);
                return _Tags;
            }
        }

        /// <summary>
        /// The logged changes of the values of the group's tag properties, newest first.
        /// </summary>
        public override async Task<List<IChangeLogItem>> ReadChangesLogAsync()
        {
            List<IChangeLogItem> result = new List<IChangeLogItem>();
            // The group ID sits on Tag, so log rows are reached through TagProperties and then
            // Tag, both joined on their ID columns.
            string cmd = "SELECT l.* FROM TagPropertiesChangeLog l JOIN TagProperties p ON p.intIDTagProperties = l.intIDTagProperties"
                + " JOIN Tag t ON t.intIDTag = p.intIDTag WHERE t.intIDTagGroups = @intIDTagGroups ORDER BY l.intIDRow DESC";
            // IDTagGroups is read before the query runs, so CheckAttributes applies first; the
            // reader is disposed once the loop ends.
            using (var reader = await _BusinessCore.DBEngineMod.ExecuteReaderAsync(CommandType.Text, cmd, new SqlParameter("@intIDTagGroups", IDTagGroups)))
            {
                while (await reader.ReadAsync())
                    result.Add(new TagPropertiesChangeLog(_BusinessCore, reader));
            }
            return result;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The group's own fields are written before the tag collection, and a tag collection
            // that was never read is not saved.
            base.SaveAttrs(CheckVersion);
            if (_Tags != null)
                _Tags.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState res = base.GetPropertiesState();
            // A changed tag collection raises the state to UPDATED even when the group's fields
            // are unchanged; the && means WriteCollectionToSaveInfos runs only when _Tags exists.
            if (_Tags != null && WriteCollectionToSaveInfos(_Tags, "Tags") != EnumSaveState.UNCHANGED)
                res = EnumSaveState.UPDATED;
            return res;
        }
    }
}
