/*
 * Event data holding a file name, an untyped payload and a length as public fields, all left at
 * their defaults by the constructor.
 */
using System;

namespace Quaretix.InShop.DataTransfer
{
    public class FileEventArgs : System.EventArgs
    {
        #region data fileds

        public string FileName;
        public object Data;
        public long Length;
        #endregion

        #region construcotrs

        public FileEventArgs()
            : base()
        {
        }
        #endregion
    }
}
