using System;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Designer.FilesRemoving
{
    /// <summary>
    /// The file removers of the exchange on the manager's side. The files of the shop's objects
    /// (pictures, documents) lie on the shop's server, whose own remover deletes those of deleted
    /// and replaced objects; the manager's side has no remover for any object type.
    /// </summary>
    public class ManagerFileRemover : IGetFileRemover
    {
        private readonly DBEngine _DBEngine;

        public ManagerFileRemover(DBEngine dbEngine)
        {
            _DBEngine = dbEngine;
        }

        public IFileRemover GetFileRemover(Type type)
        {
            return null;
        }
    }
}
