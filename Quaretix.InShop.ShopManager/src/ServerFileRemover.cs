using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// The file removers of the shop's server (BusinessCore.FileRemovers): a level's pictures and
    /// attachments, a URL reference's files, and the attachments of any other ISObjectBase; null for
    /// other types. AppPath is the web application's folder, where the files lie.
    /// </summary>
    public class ServerFileRemover : IGetFileRemover
    {
        private readonly LevelFileRemover _levelRemover;
        private readonly URLReferenceFileRemover _urlReferenceRemover;
        private readonly ISObjectBaseFileRemover _isObjectBaseRemover;

        public ServerFileRemover(string appPath, string dbConnectionString)
        {
            AppPath = appPath;
            DBConnectionString = dbConnectionString;
            _levelRemover = new LevelFileRemover(this);
            _urlReferenceRemover = new URLReferenceFileRemover(this);
            _isObjectBaseRemover = new ISObjectBaseFileRemover(this);
        }

        public string AppPath { get; private set; }

        public string DBConnectionString { get; private set; }

        public IFileRemover GetFileRemover(Type type)
        {
            if (typeof(Level).IsAssignableFrom(type))
                return _levelRemover;
            if (typeof(URLReference).IsAssignableFrom(type))
                return _urlReferenceRemover;
            if (typeof(ISObjectBase).IsAssignableFrom(type))
                return _isObjectBaseRemover;
            return null;
        }
    }
}
