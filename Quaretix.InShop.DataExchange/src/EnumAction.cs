using System.Linq;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Row in table _DataExchange_ConversionAction
    /// </summary>
    public enum EnumAction
    {
        /// <summary>
        /// Export data from database go to datatransfers
        /// </summary>
        EXPORTFROMDB = 1,

        /// <summary>
        /// Pack data to files ready to transport
        /// </summary>
        DATAPACKING = 2,
        
        /// <summary>
        /// Upload files by ftp
        /// </summary>
        UPLOADDATA = 3,

        /// <summary>
        /// Import local batches of data to ext shop
        /// </summary>
        IMPORT = 4,

        /// <summary>
        /// Update client database 
        /// </summary>
        UPDATECLIENTDB = 5,

        /// <summary>
        /// Call ws method to create ready to download batch
        /// </summary>
        FINISHUPLOAD = 6,

        /// <summary>
        /// Download data from web
        /// </summary>
        DOWNLOAD = 7,

        /// <summary>
        /// Unpack downloaded files
        /// </summary>
        UNPACKING = 8,

        /// <summary>
        /// Remove data from ftp
        /// </summary>
        FINSHDOWNLOAD = 9,

        /// <summary>
        /// Export pictures as individual files from database go to structure of target directory
        /// </summary>
        EXPORTPICTURESFROMDB = 10,

        /// <summary>
        /// Exec login to InServer or LocalServer
        /// </summary>
        LOGIN = 11,

        /// <summary>
        /// Exec global transfer data from other DB to  
        /// </summary>
        INIIMPORT = 12,

        /// <summary>
        /// No summary is given; the name suggests unpacking on the remote side.
        /// </summary>
        REMOTEUNPACKING = 13,

        /// <summary>
        /// Works with FINISHUPLOAD, but the finishing step is carried out remotely.
        /// </summary>
        REMOTEFINISHUPLOAD = 14,

        /// <summary>
        /// Deletes local working files.
        /// </summary>
        DELETELOCALFILES = 15,

        /// <summary>
        /// Deletes temporary tables.
        /// </summary>
        DELETETEMPTABLES = 16,

        /// <summary>
        /// Creates a directory on the remote side.
        /// </summary>
        REMOTEMAKEDIRECTORY = 17,

        /// <summary>
        /// Packs data on the remote side.
        /// </summary>
        REMOTEPACKING = 18,

        /// <summary>
        /// Read erorors from track and distributte to data exchanger errors and client errors table
        /// </summary>
        READ_ERRORSTABLE = 19,

        /// <summary>
        /// Finish downlonad data in databse need new table produks for images
        /// </summary>
        REMOTEFINISHDOWNLOAD =20,

        /// <summary>
        /// Upload files to repsitory DB
        /// </summary>
        UPLOADFILESTODB = 21,

        /// <summary>
        /// Test FTP
        /// </summary>
        TESTFTP = 22,

        /// <summary>
        /// Test WWW
        /// </summary>
        TESTWWW = 23,

        /// <summary>
        /// Upload change table by ftp
        /// </summary>
        UPLOADCHANGETABLE = 24,

        /// <summary>
        /// Generate seznamy struckty and it's union catalogue
        /// </summary>
        GENERATEINLEVELS = 25,

        /// <summary>
        /// Create order by price from candidate entries.
        /// </summary>
        ORDERINGBYPRICE = 26,

        /// <summary>
        /// Clears a cache; the enum does not say which one.
        /// </summary>
        CLEARCACHE = 27,

        /// <summary>
        /// Precompile all templates
        /// </summary>
        PRECOMPILETEMPLATE = 28,

        /// <summary>
        /// SENDMAILABOUTORDERSTATECHANGE
        /// </summary>
        SENDMAILABOUTORDERSTATECHANGE = 29,

        /// <summary>
        /// Generate friendly URL for products, folders and other entries.
        /// </summary>
        GENERATEFRIENDLYURL = 30,

        /// <summary>
        /// Mailing in preview mode.
        /// </summary>
        MAILINGPREVIEW = 31,

        /// <summary>
        /// Mailing - start of dispatcher.
        /// </summary>
        SENDMAILING = 32,

        /// <summary>
        /// Mailing - end of dispacher.
        /// </summary>
		COMPLETEMAILING = 33,

        /// <summary>
        /// Copy files unpacked from .zip file using local tool.
        /// </summary>
		COPYDOWNLOADEDFILES = 34,


        /// <summary>
        /// Delete files without any reference.
        /// </summary>
        DELETEUNREFERENCEDFILES = 35,

        /// <summary>
        /// Transform data from interntal data format by defined query
        /// </summary>
        DC_TRANSFORMDATA = 36,

        /// <summary>
        /// Select data from inshop database
        /// </summary>
        DC_DATAPROVIDERSELECTDATA = 37,

        /// <summary>
        /// Writes data back through the data provider; it pairs with DC_DATAPROVIDERSELECTDATA.
        /// </summary>
        DC_DATAPROVIDERUPDATEDATA = 38,

        /// <summary>
        /// Runs a data check step.
        /// </summary>
        DC_CHECKACTION = 39,

        /// <summary>
        /// send auction to aukro
        /// </summary>
        AUKRO_SENDAUCTIONS = 40,

        /// <summary>
        /// create orders in inshop
        /// </summary>
        AUKRO_CREATEORDERS = 41,

        /// <summary>
        /// check auctions In Aukro
        /// </summary>
        AUKRO_CHECKAUCTIONS = 42,

        /// <summary>
        /// test mailing - sends a few emails from reports and news AS IS, don't changes them.
        /// </summary>
        TESTSENDMAILING = 43,


        /// <summary>
		/// check domain availability
		/// </summary>
        CHECKDOMAIN = 44,


        /// <summary>
		/// check webhosting can verify certificates
		/// </summary>
        CHECKHTTPS = 45,

        /// <summary>
        /// create packages for orders
        /// </summary>
        PARCELS_CREATEPARCELSFORORDERS = 46,

        /// <summary>
        /// register parcels to order
        /// </summary>
        PARCELS_REGISTERPARCELS = 47,

        /// <summary>
        /// cancel parcels for order
        /// </summary>
        PARCELS_CANCELPARCELSFORORDER = 48,

        /// <summary>
        /// cancel parcels list
        /// </summary>
        PARCELS_CANCELPARCELS = 49,
        /// <summary>
        /// Export pictures as a list with url from/to database.
        /// </summary>
        EXPORTPICTURESLIST = 50,        
    }
}
