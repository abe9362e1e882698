using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// The shop layout's settings for the Designer: tag groups with their tags, and user texts.
    /// </summary>
    public class LayoutModule
    {
        private readonly DBEngine _dbEngine;
        private readonly BusinessCore _core;

        public LayoutModule(DBEngine dbEngine, LogObject logObject, CacheManager cacheManager, BusinessCore core)
        {
            _dbEngine = dbEngine;
            _core = core;
        }

        /// <summary>
        /// Every tag group.
        /// </summary>
        public TagGroupsCollection GetTagGroups()
        {
            return new TagGroupsCollection(_core, "TagGroups");
        }

        /// <summary>
        /// The tag group with this guid ("E3B725FC-3476-4C6D-B6AB-17559C01321C").
        /// </summary>
        public TagGroups GetTagGroups(string guid)
        {
            return new TagGroups(_core, new Guid(guid));
        }

        /// <summary>
        /// The tag group of that name ("EmailCommunication"); null when there is none.
        /// </summary>
        public TagGroups GetTagGroupsByName(string name)
        {
            object id = _dbEngine.ExecuteScalar(CommandType.Text, "SELECT intIDTagGroups FROM TagGroups WHERE strName = @strName", new SqlParameter("@strName", name));
            return id == null || id == DBNull.Value ? null : new TagGroups(_core, Convert.ToInt32(id));
        }

        /// <summary>
        /// The tag of that name; null when there is none.
        /// </summary>
        public Tag GetTag(string name)
        {
            object id = _dbEngine.ExecuteScalar(CommandType.Text, "SELECT intIDTag FROM Tag WHERE strName = @strName", new SqlParameter("@strName", name));
            return id == null || id == DBNull.Value ? null : new Tag(_core, Convert.ToInt32(id));
        }

        /// <summary>
        /// The user text with this identifier; null when there is none.
        /// </summary>
        public UserText GetUserText(string identifier)
        {
            object id = _dbEngine.ExecuteScalar(CommandType.Text, "SELECT intIDUserText FROM UserText WHERE strUserTextIdentifier = @strUserTextIdentifier",
                new SqlParameter("@strUserTextIdentifier", identifier));
            return id == null || id == DBNull.Value ? null : new UserText(_core, Convert.ToInt32(id));
        }

        /// <summary>
        /// The user texts of the group: those whose identifier starts with id and a dot, by
        /// identifier.
        /// </summary>
        public TextGroup GetTextGroup(string id)
        {
            List<int> ids = new List<int>();
            using (var reader = _dbEngine.ExecuteReader(CommandType.Text, "SELECT intIDUserText FROM UserText WHERE strUserTextIdentifier LIKE @prefix ORDER BY strUserTextIdentifier",
                new SqlParameter("@prefix", id + ".%")))
            {
                while (reader.Read())
                    ids.Add(Convert.ToInt32(reader[0]));
            }
            return new TextGroup(id, ids.ConvertAll(textID => new UserText(_core, textID)));
        }
    }
}
