using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// An editor told of changes to items of the types it depends on.
    /// </summary>
    public interface IChangesListener
    {
        List<Type> GetDependTypes();

        void ApplyChanges(List<ChangeItem> items);
    }
}
