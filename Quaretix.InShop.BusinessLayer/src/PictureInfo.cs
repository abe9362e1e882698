/*
 * Describes a picture and builds its relative file path from ObjectDef, then Property if
 * PropertyInPath is set, then Path. FileNameWithPath is computed on first read and cached. Each
 * setter that feeds that combination clears the cache, so the next read rebuilds it. ChangedOn and
 * ObjectServerUpdating do not affect it. IsWebRef classifies Path by its prefix.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class PictureInfo
    {
        private string _Path;
        public string PictureID;
        private string _Property;
        private string _ObjectDef;
        public int IDISObjectType;
        public string ExternalID;
        /// <summary>
        /// Null means the path is not computed yet, while string.Empty is a cached result for an
        /// empty Path.
        /// </summary>
        private string _FileNameWithPath;
        public bool ThubsEnabled = true;
        private bool _PropertyInPath = true;
        private DateTime _ChangedOn = DateTime.MinValue;
        private DateTime _ObjectServerUpdating = DateTime.MinValue;

        public string Path
        {
            get
            {
                return _Path;
            }
            set
            {
                _Path = value;
                _FileNameWithPath = null;
            }
        }

        public string Property
        {
            get
            {
                return _Property;
            }
            set
            {
                _Property = value;
                // When PropertyInPath is false, Property is not part of the path, so the cache
                // stays valid; switching PropertyInPath later clears it anyway.
                if (_PropertyInPath) _FileNameWithPath = null;
            }
        }

        public string ObjectDef
        {
            get
            {
                return _ObjectDef;
            }
            set
            {
                _ObjectDef = value;
                _FileNameWithPath = null;
            }
        }

        public bool PropertyInPath
        {
            get
            {
                return _PropertyInPath;
            }
            set
            {
                _PropertyInPath = value;
                _FileNameWithPath = null;
            }
        }

        public DateTime ChangedOn
        {
            get
            {
                return _ChangedOn;
            }
            set
            {
                _ChangedOn = value;
            }
        }

        public DateTime ObjectServerUpdating
        {
            get
            {
                return _ObjectServerUpdating;
            }
            set
            {
                _ObjectServerUpdating = value;
            }
        }

        public string FileNameWithPath
        {
            get
            {
                if (_FileNameWithPath != null) return _FileNameWithPath;

                // A null or empty Path yields an empty name even when ObjectDef and Property are
                // set, and that empty result is cached too.
                if (string.IsNullOrEmpty(Path))
                {
                    _FileNameWithPath = string.Empty;
                    return string.Empty;
                }

                string res = string.Empty;
                // Null parts are passed as empty and Path.Combine skips empty parts, so a missing
                // ObjectDef or Property drops that level. A rooted _Path, such as one starting with
                // "/", replaces everything combined before it.
                res = System.IO.Path.Combine(res, _ObjectDef ?? string.Empty);
                if (_PropertyInPath) res = System.IO.Path.Combine(res, _Property ?? string.Empty);
                // Example: ObjectDef "Product", Property "Main" and Path "a.jpg" with
                // PropertyInPath true give "Product/Main/a.jpg" on Unix-like systems and
                // "Product\Main\a.jpg" on Windows, since Path.Combine uses the platform separator.
                res = System.IO.Path.Combine(res, _Path);
                _FileNameWithPath = res;
                return res;
            }
        }

        public bool IsWebRef
        {
            get
            {
                // A Path starting with "/" counts as a web reference, the same rooted form that
                // makes FileNameWithPath drop ObjectDef and Property.
                return Path != null && (Path.StartsWith("http://") || Path.StartsWith("https://") || Path.StartsWith("/"));
            }
        }

        public PictureInfo()
        {
        }
    }
}
