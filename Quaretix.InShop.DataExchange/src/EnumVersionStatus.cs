using System;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Version of databases if old db will be converted if appp is old program ends
    /// </summary>
    public enum EnumVersionStatus
    {
        /// <summary>
        /// Program version match with database version or succussfully has been converted
        /// </summary>
        OK = 0,

        /// <summary>
        /// Database is clean
        /// </summary>
        CLEAN = 1,

        /// <summary>
        /// Program is newer that database version, convert database
        /// </summary>
        OLDDB = 2,

        /// <summary>
        /// database is newer than program
        /// </summary>
        OLDAPP = 3,

        /// <summary>
        /// Check if exists an unsuccess data transfer
        /// </summary>
        UNSUCCESSDATA = 4,

        /// <summary>
        /// unfinish data conversion to new database structure
        /// </summary>
        UNFINISHEDDATACONVERSION = 5

    }
}
