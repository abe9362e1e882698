using System;
using System.Drawing;
using System.IO;

namespace Quaretix.InShop.Designer.SQLFS
{
    /// <summary>
    /// One file kept in the database (a row of DSG_SQLFS_File): its data, a thumbnail (pictures)
    /// and what is known about the original (name, extension, path, size, picture size). A file
    /// made by SQLFileSystem.CreateFile is new until the file system applies its changes.
    /// </summary>
    public class SQLFile
    {
        public SQLFile()
        {
            ID = Guid.NewGuid();
            OriginalFileName = string.Empty;
            OriginalExtension = string.Empty;
            OriginalPath = string.Empty;
            FileDescription = string.Empty;
        }

        public Guid ID { get; set; }

        public int LevelID { get; set; }

        public int SubLevelID { get; set; }

        public int IDOwner { get; set; }

        public string OriginalFileName { get; set; }

        public string OriginalExtension { get; set; }

        public string OriginalPath { get; set; }

        public string FileDescription { get; set; }

        /// <summary>
        /// Size of the data in bytes.
        /// </summary>
        public int Size { get; set; }

        public int DataWidth { get; set; }

        public int DataHeight { get; set; }

        /// <summary>
        /// 0 = the data are the file itself, 1 = the file is a link (URL) and the data, when
        /// any, were downloaded from it.
        /// </summary>
        public int ImageType { get; set; }

        /// <summary>
        /// Whether the file stands for a real file (its data or at least its name); an empty
        /// placeholder has false.
        /// </summary>
        public bool DataAssigned { get; set; }

        public byte[] Data { get; set; }

        public byte[] Thumbnail { get; set; }

        /// <summary>
        /// The original picture's bytes (the data of a file that is a link).
        /// </summary>
        public byte[] OriginalImage
        {
            get { return Data; }
            set
            {
                Data = value;
                Size = value == null ? 0 : value.Length;
            }
        }

        internal bool IsNew { get; set; }

        /// <summary>
        /// Takes the data, thumbnail and what is known of the original from another file (a copy).
        /// </summary>
        public void AssignFromSqlFile(SQLFile source)
        {
            OriginalFileName = source.OriginalFileName;
            OriginalExtension = source.OriginalExtension;
            OriginalPath = source.OriginalPath;
            FileDescription = source.FileDescription;
            Size = source.Size;
            DataWidth = source.DataWidth;
            DataHeight = source.DataHeight;
            ImageType = source.ImageType;
            DataAssigned = source.DataAssigned;
            Data = source.Data;
            Thumbnail = source.Thumbnail;
        }

        public void AssignDataFromFile(string fileName)
        {
            OriginalImage = File.ReadAllBytes(fileName);
        }

        public void AssignDataFromStream(Stream stream)
        {
            OriginalImage = ReadAll(stream);
        }

        public void AssignThumbnailFromStream(Stream stream)
        {
            Thumbnail = ReadAll(stream);
        }

        public Image GetThumbnailAsImage()
        {
            return Thumbnail == null ? null : Image.FromStream(new MemoryStream(Thumbnail));
        }

        public Image GetDataAsImage()
        {
            return Data == null ? null : Image.FromStream(new MemoryStream(Data));
        }

        /// <summary>
        /// The kind of file an extension stands for: the extension without its dot, in capitals
        /// (".jpg" gives "JPG").
        /// </summary>
        public static string GetFileDescription(string extension)
        {
            if (string.IsNullOrEmpty(extension))
                return string.Empty;
            return extension.TrimStart('.').ToUpperInvariant();
        }

        /// <summary>
        /// A hash of the data (64-bit FNV-1a), kept with the file so that a changed file can be
        /// told from an unchanged one without comparing the data.
        /// </summary>
        public static long evalHashCode(byte[] data)
        {
            unchecked
            {
                ulong hash = 14695981039346656037UL;
                if (data != null)
                {
                    foreach (byte b in data)
                    {
                        hash ^= b;
                        hash *= 1099511628211UL;
                    }
                }
                return (long)hash;
            }
        }

        /// <summary>
        /// The rest of the stream from its start (a stream just written is read from position 0).
        /// </summary>
        private static byte[] ReadAll(Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
