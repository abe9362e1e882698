// Stand-in for the shop's web server (see ShopServer.cs): its side of the shop's FTP account,
// through the exchange's own FTP client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Quaretix.InShop.DataTransfer;

namespace ShopServer
{
    /// <summary>
    /// The shop's FTP account (ShopServer.FtpAddress), whose folder is the web's root: the server
    /// makes the exchange's folders there, takes what the client uploaded and puts what the client
    /// downloads. Paths are relative to the web's root, as the client gives them
    /// (..\Inshop_Data\in\&lt;exchange&gt;\zip).
    /// </summary>
    public class ShopFtp
    {
        private readonly FtpClient _client;
        private readonly string _root;
        private readonly NetworkCredential _credential;

        public ShopFtp(string address)
        {
            if (string.IsNullOrEmpty(address))
                throw new InvalidOperationException("The shop server has no FTP account (--ftp).");
            Uri uri = new Uri(address);
            string[] user = Uri.UnescapeDataString(uri.UserInfo).Split(new[] { ':' }, 2);
            _root = uri.GetLeftPart(UriPartial.Authority) + uri.AbsolutePath.TrimEnd('/');
            _credential = new NetworkCredential(user[0], user.Length > 1 ? user[1] : string.Empty);
            ConfigTable config = new ConfigTable { FtpAddress = _root, FtpUID = _credential.UserName, FtpPassword = _credential.Password, FtpEnabled = true };
            _client = new FtpClient(new UserData(config)) { Passive = true, ProxySettings = config.ProxySettings };
        }

        /// <summary>
        /// Makes the folder and the folders above it that are missing.
        /// </summary>
        public void MakeDirectories(string path)
        {
            string made = string.Empty;
            foreach (string part in path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                made = made.Length == 0 ? part : made + "\\" + part;
                if (part == "..")
                    continue;
                try
                {
                    _client.MakeDirectory(made);
                }
                catch (WebException)
                {
                    // there already (the FTP server refuses to make it again)
                }
            }
        }

        /// <summary>
        /// Takes the folder's files, and with subfolders those of its folders, into the local folder.
        /// </summary>
        public void Download(string directory, string localDirectory, bool subfolders)
        {
            Directory.CreateDirectory(localDirectory);
            foreach (string[] entry in List(directory))
            {
                if (entry[0].StartsWith("d"))
                {
                    if (subfolders)
                        Download(directory + "/" + entry[8], Path.Combine(localDirectory, entry[8]), true);
                }
                else
                    _client.DownloadFile(directory + "/" + entry[8], Path.Combine(localDirectory, entry[8]), true);
            }
        }

        public void DownloadFile(string file, string localFile)
        {
            _client.DownloadFile(file, localFile, true);
        }

        public void UploadFile(string localFile, string file)
        {
            _client.UploadFile(localFile, file);
        }

        /// <summary>
        /// Puts the local folder's files and folders into the folder (made when missing).
        /// </summary>
        public void Upload(string localDirectory, string directory)
        {
            MakeDirectories(directory);
            foreach (string file in Directory.GetFiles(localDirectory))
                _client.UploadFile(file, directory + "/" + Path.GetFileName(file));
            foreach (string folder in Directory.GetDirectories(localDirectory))
                Upload(folder, directory + "/" + Path.GetFileName(folder));
        }

        /// <summary>
        /// Removes the folder with its files and its folders (when it is there).
        /// </summary>
        public void Delete(string directory)
        {
            List<string[]> entries;
            try
            {
                entries = List(directory);
            }
            catch (WebException)
            {
                return;
            }
            foreach (string[] entry in entries)
            {
                if (entry[0].StartsWith("d"))
                    Delete(directory + "/" + entry[8]);
                else
                    Request(directory + "/" + entry[8], WebRequestMethods.Ftp.DeleteFile);
            }
            Request(directory, WebRequestMethods.Ftp.RemoveDirectory);
        }

        /// <summary>
        /// The folder's entries, each the fields of its line in the detailed listing (rights first,
        /// the name ninth).
        /// </summary>
        private List<string[]> List(string directory)
        {
            List<string[]> entries = new List<string[]>();
            foreach (string line in _client.ListDirectory(directory + "/", true))
            {
                string[] fields = line.Split(new[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 9 && fields[8] != "." && fields[8] != "..")
                    entries.Add(fields);
            }
            return entries;
        }

        private void Request(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(_root + "/" + path);
            request.Method = method;
            request.Credentials = _credential;
            request.UsePassive = true;
            using (request.GetResponse()) { }
        }
    }
}
