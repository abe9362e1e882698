/*
 * Supports the search-engine feed export by working out which products and domains a feed covers
 * and by reshaping the generated XML files. One method builds a set of product IDs that were
 * deleted or flagged as forbidden after a given time. Target domains come from a setting item's
 * semicolon list, from the domain files in _domainsDir, or from the request host or DomainForSeo;
 * aliases that redirect to the same host are then merged through the friendly-URL manager. The
 * generated files can be filtered to one department, copied per domain with their $DOMAIN_NAME
 * placeholders filled in, split into numbered parts whose names are passed on as XSLT parameters,
 * and cleaned of characters that are invalid in XML. Most steps have a synchronous form and an
 * awaitable form that follow the same logic.
 */
using System;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using Quaretix.InShop.Misc.Logging;
using System.Xml.Xsl;
using GotDotNet.XPath;
using System.Threading.Tasks;
using System.Reflection;
using Quaretix.InShop.Misc;
using BusinessConfig = Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    public partial class SearchEngineSettings
    {
        /// <summary>
        /// Returns a set of product IDs, keyed by their decimal string with every value true, for
        /// non-draft products changed after since that appear either in the deleted-products
        /// collection or among products flagged Forbidden or XmlForbidden. Deleted products are
        /// read first and added with Add, which throws on a repeated key. Forbidden products that
        /// are already present are skipped.
        /// </summary>
        private async Task<Dictionary<string, bool>> GetDeletedProductsTableAsync(BusinessCore core, DateTime since)
        {
            Dictionary<string, bool> table = new Dictionary<string, bool>();
            DeletedProductCollection coll = new DeletedProductCollection(core, "DeletedProducts");
            coll.setBoolFilterConditionNullable("IsDraft", false);
            // The comparison is strictly greater, so a product changed exactly at since is left
            // out; the forbidden query uses the same bound.
            coll.setFilterCondition("ObjectChanged", since, EnumCompareOperator.gt);

            // The count is read once, and objects are then fetched by position from 0 up to cnt-1.
            int cnt = await coll.GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                Product p = await coll.GetObjectAsync(i) as Quaretix.InShop.BusinessLayer.Product;

                int id = p.IDProduct;
                table.Add(id.ToString(), true);
            }
            ProductCollection forbiddenProducts = new ProductCollection(core, "ForbiddenProducts");
            forbiddenProducts.setBoolFilterConditionNullable("IsDraft", false);
            forbiddenProducts.setOrFilterCondition("Forbidden", "XmlForbidden", true);
            forbiddenProducts.setFilterCondition("ObjectChanged", since, EnumCompareOperator.gt);

            cnt = await forbiddenProducts.GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                Product p = await forbiddenProducts.GetObjectAsync(i) as Quaretix.InShop.BusinessLayer.Product;

                int id = p.IDProduct;
                // A product that is both deleted and forbidden must be added only once, because
                // Dictionary.Add would throw on the second key.
                if (!table.ContainsKey(id.ToString()))
                    table.Add(id.ToString(), true);
            }
            return table;
        }

        /// <summary>
        /// Prefers the host of the HTTP request being served, so the result depends on the address
        /// the user opened. Outside a request, or if reading the context throws, DomainForSeo is
        /// returned instead.
        /// </summary>
        private string getCurrentDomain()
        {
            try
            {
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                    return System.Web.HttpContext.Current.Request.Url.Host;
                return DomainForSeo;
            }
            catch (Exception)
            {
                return DomainForSeo;
            }

        }


        /// <summary>
        /// An empty Domain means the current domain and "*" means every known domain. Any other
        /// value is split on ';' as it stands, with no trimming, so "a.cz;;b.cz" gives three
        /// entries, one of them empty. Redirect failures during the merge are not logged because no
        /// logger is passed.
        /// </summary>
        private List<string> getDomains(BusinessCore core, SettingItem item)
        {
            List<string> domains = new List<string>();

            if (item.Domain != string.Empty)
            {
                if (item.Domain == "*")
                    domains = getAllDomains();
                else
                    domains.AddRange(item.Domain.Split(';'));
            }
            else
            {
                domains.Add(getCurrentDomain());
            }
            return getUniqDomainsAccordingToRedirect(core, domains, null);
        }

        /// <summary>
        /// When a friendly-URL manager exists, each domain is replaced by the domain its http URL
        /// redirects to. Results are lowercased and only first occurrences are kept, so two aliases
        /// that redirect to one host become one entry. An empty target or an exception keeps the
        /// domain itself. Without a manager, or if every result is empty, the input list is
        /// returned unchanged, with its original case and duplicates.
        /// </summary>
        private List<string> getUniqDomainsAccordingToRedirect(BusinessCore core, List<string> domains, ILogger logger)
        {
            if (core.FriendlyUrlManager != null)
            {
                List<string> uniqueList = new List<string>();

                foreach (var item in domains)
                {
                    string resultDomain;
                    // The lookup always uses the http scheme, whatever scheme the site actually
                    // serves.
                    string url = "http://" + item;
                    try
                    {
                        resultDomain = core.FriendlyUrlManager.GetTargetDomain(url);
                        if (String.IsNullOrEmpty(resultDomain))
                        {
                            resultDomain = item;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Failures are logged only when a logger was passed; either way the
                        // original domain is kept, so one bad entry does not stop the rest.
                        if (logger != null)
                            logger.LogException(exc, "url=" + url);
                        resultDomain = item;
                    }

                    // Entries are compared in lowercase, so "Shop.cz" and "shop.cz" count as one.
                    if (!string.IsNullOrEmpty(resultDomain))
                        if (uniqueList.IndexOf(resultDomain.ToLower()) == -1)
                            uniqueList.Add(resultDomain.ToLower());
                }
                if (uniqueList.Count > 0)
                    return uniqueList;
                else
                    return domains;
            }
            else
                return domains;
        }


        /// <summary>
        /// Resolves domains the same way as getDomains but awaits the read of the domain files. An
        /// empty Domain maps to DomainForSeo rather than the request host, so the result does not
        /// depend on an HTTP context. Redirect failures are logged to logger.
        /// </summary>
        private async Task<List<string>> getDomainsAsync(BusinessCore core, SettingItem item, ILogger logger)
        {
            List<string> domains = new List<string>();

            if (item.Domain != string.Empty)
            {
                if (item.Domain == "*")
                    domains = await getAllDomainsAsync();
                else
                    domains.AddRange(item.Domain.Split(';'));
            }
            else
                domains.Add(DomainForSeo);

            return getUniqDomainsAccordingToRedirect(core, domains, logger);
        }

        /// <summary>
        /// Merges the domains from _mydomains.xml and then _domains.xml into a UniqueList, skipping
        /// any file that is missing. Errors while loading or parsing either file propagate to the
        /// caller.
        /// </summary>
        private List<string> getAllDomains()
        {
            UniqueList domains = new UniqueList();
            if (!String.IsNullOrEmpty(_domainsDir))
            {
                string i_myDomains = System.IO.Path.Combine(_domainsDir, "_mydomains.xml");
                if (File.Exists(i_myDomains))
                {
                    List<string> myDomains = LoadDomains(i_myDomains);
                    domains.AddRange(myDomains);
                }

                i_myDomains = System.IO.Path.Combine(_domainsDir, "_domains.xml");
                if (File.Exists(i_myDomains))
                {
                    List<string> myDomains = LoadDomains(i_myDomains);
                    domains.AddRange(myDomains);
                }
            }
            // If neither file gave a domain, the current request host or DomainForSeo is used,
            // provided it is not null.
            if (domains.Count == 0)
            {
                string cd = getCurrentDomain();
                if (cd != null)
                    domains.Add(cd);
            }

            return domains;
        }


        /// <summary>
        /// Reads the same two files as getAllDomains. If reading or parsing _domains.xml throws,
        /// _domains.xml~ in the same directory is read instead when it exists; a failure there, or
        /// in _mydomains.xml, propagates. The current domain is added only when nothing was found,
        /// and DomainForSeo is then added in every case.
        /// </summary>
        private async Task<List<string>> getAllDomainsAsync()
        {
            UniqueList domains = new UniqueList();
            if (!String.IsNullOrEmpty(_domainsDir))
            {
                string domainsFile = System.IO.Path.Combine(_domainsDir, "_mydomains.xml");
                if (File.Exists(domainsFile))
                {
                    List<string> myDomains = await LoadDomainsAsync(domainsFile);
                    domains.AddRange(myDomains);
                }

                try
                {
                    domainsFile = System.IO.Path.Combine(_domainsDir, "_domains.xml");
                    if (File.Exists(domainsFile))
                    {
                        List<string> myDomains = await LoadDomainsAsync(domainsFile);
                        domains.AddRange(myDomains);
                    }
                }
                catch (Exception)
                {
                    domainsFile = System.IO.Path.Combine(_domainsDir, "_domains.xml~");
                    if (File.Exists(domainsFile))
                    {
                        List<string> myDomains = await LoadDomainsAsync(domainsFile);
                        domains.AddRange(myDomains);
                    }
                }
            }
            if (domains.Count == 0)
            {
                // nacita se alespon domena aktualne zadana v prohlizeci
                string current = getCurrentDomain();
                domains.Add(current);
            }

            domains.Add(DomainForSeo);
            return domains;
        }

        /// <summary>
        /// XmlDocument.Load parses the file synchronously and throws on malformed XML.
        /// </summary>
        static private List<string> LoadDomains(string domainsFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(domainsFile);
            return loadDomainsFromXmlDocument(doc);
        }

        /// <summary>
        /// Reads the whole file as text without blocking. FileShare.Read lets other readers open
        /// the file meanwhile, and the final true requests asynchronous I/O on the stream; the text
        /// is then parsed from the string.
        /// </summary>
        static async private Task<List<string>> LoadDomainsAsync(string domainsFile)
        {
            string source = String.Empty;
            using (FileStream fs = new FileStream(domainsFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    source = await sr.ReadToEndAsync();
                }
            }
            return loadDomainsFromXmlSource(source);
        }

        static private List<string> loadDomainsFromXmlSource(string xmlSource)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlSource);
            return loadDomainsFromXmlDocument(doc);
        }

        /// <summary>
        /// Collects the text of each /domains/domain element, lowercased, without duplicates and
        /// without trimming, and keeps only domains used within the last 30 days. A missing
        /// LastUsed attribute counts as used now, so the domain is kept. For example, LastUsed 40
        /// days ago plus 30 days is 10 days in the past, so the domain is dropped; 20 days ago
        /// gives 10 days ahead, so it is kept.
        /// </summary>
        static private List<string> loadDomainsFromXmlDocument(XmlDocument doc)
        {
            List<string> domains = new List<string>();

            XmlNodeList nodes = doc.SelectNodes("/domains/domain");
            foreach (XmlNode node in nodes)
            {
                DateTime lastUsed = DateTime.Now;
                string domain = node.InnerText;
                string sLastUsed = StaticFunctions.GetAttributeValue(node, "LastUsed");
                if (!String.IsNullOrEmpty(sLastUsed))
                {
                    // TryParse uses the current culture. On failure it sets lastUsed to
                    // DateTime.MinValue, so an unreadable date drops the domain rather than
                    // keeping it.
                    DateTime.TryParse(sLastUsed, out lastUsed);
                }

                if (lastUsed.AddDays(30) > DateTime.Now)
                {
                    if (!domains.Contains(domain.ToLower()))
                        domains.Add(domain.ToLower());
                }
            }

            return domains;
        }
        /// <summary>
        ///  Nastavení všech názvů souborů pro domény.
        ///  Používá se při jednodoménovém export - i když je soubor rozdělený, tak se generuje pro jen jednu doménu
        /// </summary>
        /// <param name="xslArgs"></param>
        /// <param name="splittedFilesForOutput"></param>
        private void addParamsWithSplittedFiles(XsltArgumentList xslArgs, Dictionary<string, List<FileListForDomain>> splittedFilesForOutput)
        {
            // This document only serves as the owner of the created file elements. They are never
            // attached to it, and each one reaches XSLT through its own navigator.
            XmlDocument doc = new XmlDocument();
            // Lookups ignore case in the current culture, so parameter names that differ only in
            // case collide.
            Dictionary<string, bool> wasAdded = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);

            foreach (var item in splittedFilesForOutput.Keys)
            {
                // The parameter name is the output file name without its dots plus "files":
                // "feed.xml" gives "feedxmlfiles", and "2shop.xml" gives "_2shopxmlfiles" after
                // the next check, because XML names cannot start with a digit.
                string files_param = Path.GetFileName(item).Replace(".", "") + "files";

                // XSLT kompilátor vytváří jméno proměnných velkými písmeny - takže parametry musí být jiné
                char p_s = files_param[0];
                if (Char.IsNumber(p_s)) files_param = "_" + files_param;

                List<XPathNavigator> liFiles = new List<XPathNavigator>();

                List<FileListForDomain> dnlist = splittedFilesForOutput[item];

                foreach (var domainlist in dnlist)
                {
                    string domainName = domainlist.Domain;
                    // The cast gives the full file paths for this domain; only the bare file names
                    // go into each file element, tagged with its domain.
                    List<string> files = (List<string>)domainlist;
                    for (int ifile = 0; ifile < files.Count; ifile++)
                    {
                        XmlNode node = doc.CreateElement("file");
                        StaticFunctions.SetAttributeValue(node, "domain", domainName);
                        node.InnerText = Path.GetFileName(files[ifile]);
                        liFiles.Add(node.CreateNavigator());
                    }
                }
                // Keys that map to the same parameter name keep only the first key's list, because
                // XsltArgumentList.AddParam throws on a duplicate name.
                if (!wasAdded.ContainsKey(files_param))
                {
                    xslArgs.AddParam(files_param, string.Empty, liFiles.ToArray());
                    wasAdded.Add(files_param, true);
                }
            }
        }

        /// <summary>
        /// Writes a copy of a feed file that keeps only the /DATA/SELECTEDPRODUCT records
        /// containing a LEVEL element whose first attribute is UniqueID equal to departmentTextID;
        /// everything before and after the records is copied through. The output lies next to the
        /// input as name_DEP-id plus the extension, with .tmp added again when the input ended in
        /// .tmp: "feed.xml.tmp" with "ELEC" gives "feed_DEP-ELEC.xml.tmp". An existing output that
        /// is strictly newer than the input is returned without being rebuilt.
        /// </summary>
        private string FilterXmlFileByDepartment(string inputFile, string departmentTextID)
        {
            bool isTmp = false;
            // The time is read before .tmp is stripped, so the freshness check uses the file as
            // passed, while the reader below opens the path with .tmp removed.
            var inputTime = File.GetLastWriteTime(inputFile);
            if (inputFile.EndsWith(".tmp"))
            {
                isTmp = true;
                inputFile = inputFile.Substring(0, inputFile.Length - 4);
            }
            string dir = Path.GetDirectoryName(inputFile);

            XmlDocument doc = new XmlDocument();
            string outputFileName = Path.Combine(dir, Path.GetFileNameWithoutExtension(inputFile) + "_DEP-" + departmentTextID + Path.GetExtension(inputFile));
            if (isTmp) outputFileName += ".tmp";
            //Check, take existing file

            if (File.Exists(outputFileName))
            {
                var lastWrite = File.GetLastWriteTime(outputFileName);
                if (lastWrite > inputTime)
                    return outputFileName;
            }

            var settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = false;
            // Character checking is turned off on both the reader and the writer, so records
            // holding characters that are invalid in XML are copied rather than stopping the run.
            settings.CheckCharacters = false;
            using (XPathReader xpathReader = new XPathReader(inputFile, "/DATA/SELECTEDPRODUCT", settings))
            {
                xpathReader.MoveToContent();
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                writerSettings.CloseOutput = true;
                writerSettings.ConformanceLevel = ConformanceLevel.Document;
                writerSettings.CheckCharacters = false;
                using (XmlWriter writer = XmlWriter.Create(outputFileName, writerSettings))
                {
                    // Copies the declaration and everything up to the first matching record, which
                    // opens the enclosing elements in the output.
                    xpathReader.CopyUntilMatch(writer);
                    int totalCount = 0;
                    int count = 0;
                    while (xpathReader.ReadUntilMatch(false))
                    {
                        string xmlNodeSource = xpathReader.ReadOuterXml();
                        totalCount++;

                        // The match is a plain text search on the serialized record, so it depends
                        // on exactly this attribute order, spacing and double quoting.
                        bool isInDep = xmlNodeSource.Contains("<LEVEL UniqueID=\"" + departmentTextID + "\"");
                        if (isInDep)
                        {
                            // WriteRaw bypasses the writer's checks; each kept record goes on its
                            // own line.
                            writer.WriteRaw("\r\n");
                            writer.WriteRaw(xmlNodeSource);
                            count++;
                        }

                        // Stops at the end of the input, so the next copy step does not read past
                        // it.
                        if (xpathReader.EOF)
                        {
                            break;
                        }
                    }
                    // Copies whatever follows the last record, which closes the elements opened
                    // earlier.
                    xpathReader.CopyUntilMatch(writer);
                }
            }
            return outputFileName;
        }

        /// <summary>
        /// Awaitable form of FilterXmlFileByDepartment, with the same naming, reuse and matching
        /// rules. Async is set on the reader and writer settings because their async methods
        /// require it.
        /// </summary>
        private async Task<string> FilterXmlFileByDepartmentAsync(string inputFile, string departmentTextID)
        {
            bool isTmp = false;
            DateTime inputTime = File.GetLastWriteTime(inputFile);
            if (inputFile.EndsWith(".tmp"))
            {
                isTmp = true;
                inputFile = inputFile.Substring(0, inputFile.Length - 4);
            }
            string dir = Path.GetDirectoryName(inputFile);

            XmlDocument doc = new XmlDocument();
            string outputFileName = Path.Combine(dir, Path.GetFileNameWithoutExtension(inputFile) + "_DEP-" + departmentTextID + Path.GetExtension(inputFile));
            if (isTmp) outputFileName += ".tmp";
            //Check, take existing file

            if (File.Exists(outputFileName))
            {
                var lastWrite = File.GetLastWriteTime(outputFileName);
                if (lastWrite > inputTime)
                    return outputFileName;
            }

            var settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = false;
            settings.CheckCharacters = false;
            settings.Async = true;

            using (XPathReader xpathReader = new XPathReader(inputFile, "/DATA/SELECTEDPRODUCT", settings))
            {
                await xpathReader.MoveToContentAsync();
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                writerSettings.Async = true;
                writerSettings.CloseOutput = true;
                writerSettings.ConformanceLevel = ConformanceLevel.Document;
                writerSettings.CheckCharacters = false;
                using (XmlWriter writer = XmlWriter.Create(outputFileName, writerSettings))
                {
                    await xpathReader.CopyUntilMatchAsync(writer);
                    int totalCount = 0;
                    int count = 0;
                    while (await xpathReader.ReadUntilMatchAsync(false))
                    {
                        string xmlNodeSource = await xpathReader.ReadOuterXmlAsync();
                        totalCount++;

                        bool isInDep = xmlNodeSource.Contains("<LEVEL UniqueID=\"" + departmentTextID + "\"");
                        if (isInDep)
                        {
                            await writer.WriteRawAsync("\r\n");
                            await writer.WriteRawAsync(xmlNodeSource);
                            count++;
                        }

                        if (xpathReader.EOF)
                        {
                            break;
                        }
                    }
                    await xpathReader.CopyUntilMatchAsync(writer);
                }
            }
            return outputFileName;
        }

        /// <summary>
        /// Copies a file line by line to name-forDomain plus the extension in the same directory,
        /// first deleting any earlier copy. Only lines that contain '$' go through the placeholder
        /// replacement. For example, "feed.xml" for "shop.cz" becomes "feed-shop.cz.xml". Each line
        /// is written with WriteLine, so the copy uses the writer's newline and always ends with
        /// one.
        /// </summary>
        private string ReplaceDomainNameInFile(string fileName, string domainName, string forDomain, bool isHTTPS)
        {
            string ext = Path.GetExtension(fileName);
            string dir = Path.GetDirectoryName(fileName);
            string baseFileName = Path.GetFileNameWithoutExtension(fileName);
            string resOutput = Path.Combine(dir, baseFileName + "-" + forDomain + ext);

            if (File.Exists(resOutput))
                File.Delete(resOutput);

            string sourceScheme = "http://";
            string targetScheme = "http://";
            // isHTTPS chooses only the scheme written out; http and https placeholders in the
            // source are both rewritten to it.
            if (isHTTPS)
                targetScheme = "https://";
            using (StreamReader sr = new StreamReader(fileName))
            {
                using (StreamWriter wr = new StreamWriter(resOutput))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        // The cheap '$' test skips the eight replacements on lines that cannot
                        // contain a placeholder.
                        if (line.IndexOf('$') != -1)
                        {
                            line = replaceDomainNameInLine(domainName, targetScheme, line);
                        }
                        wr.WriteLine(line);
                    }
                }
            }

            return resOutput;
        }

        /// <summary>
        /// Awaitable form of ReplaceDomainNameInFile with the same output name, deletion and
        /// replacement rules.
        /// </summary>
        private async Task<string> ReplaceDomainNameInFileAsync(string fileName, string domainName, string forDomain, bool isHTTPS)
        {
            string ext = Path.GetExtension(fileName);
            string dir = Path.GetDirectoryName(fileName);
            string baseFileName = Path.GetFileNameWithoutExtension(fileName);
            string resOutput = Path.Combine(dir, baseFileName + "-" + forDomain + ext);

            if (File.Exists(resOutput))
                File.Delete(resOutput);

            string sourceScheme = "http://";
            string targetScheme = "http://";
            if (isHTTPS)
                targetScheme = "https://";
            using (StreamReader sr = new StreamReader(fileName))
            {
                using (StreamWriter wr = new StreamWriter(resOutput))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = await sr.ReadLineAsync();
                        if (line.IndexOf('$') != -1)
                        {
                            line = replaceDomainNameInLine(domainName, targetScheme, line);
                        }
                        await wr.WriteLineAsync(line);
                    }
                }
            }

            return resOutput;
        }

        private static string replaceDomainNameInLine(string domainName, string targetScheme, string line)
        {
            line = line.Replace("https://$DOMAIN_NAME/", targetScheme + domainName + "/");
            line = line.Replace("https://$DOMAIN_NAME<", targetScheme + domainName + "<");
            line = line.Replace("https://$DOMAIN_NAME:80", targetScheme + domainName ?? "");
            line = line.Replace("https://$DOMAIN_NAME:", targetScheme + domainName + ":");

            line = line.Replace("http://$DOMAIN_NAME/", targetScheme + domainName + "/");
            line = line.Replace("http://$DOMAIN_NAME<", targetScheme + domainName + "<");
            line = line.Replace("http://$DOMAIN_NAME:80", targetScheme + domainName ?? "");
            line = line.Replace("http://$DOMAIN_NAME:", targetScheme + domainName + ":");
            return line;
        }

        /// <summary>
        /// Splits a feed into numbered files, reading the whole input again for each output file.
        /// Each pass copies the document frame, skips records written by earlier passes (counted in
        /// rows), and writes records until the item limit or about limitMaxSize characters is
        /// reached. For example, 5 records with an item limit of 2 give part 1 with records 1–2,
        /// part 2 with records 3–4 and part 3 with record 5, over three passes. With both limits at
        /// zero or below, everything goes into part 1.
        /// </summary>
        private List<string> SplitXmlFile(string fileName, string domain, long limitMaxSize, long limitMaxItemsCount, string recordXPath)
        {
            List<string> fileList = new List<string>();
            bool finished = false;
            int fileIndex = 0;
            int rows = 0;


            string outputFileMask = GetFileMaskForSplit(fileName, domain);
            string dir = Path.GetDirectoryName(fileName);


            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreWhitespace = false;

            while (!finished)
            {
                fileIndex++;
                #region каждый отдельный вывод в новый файл

                using (XPathReader xpathReader =
                    new XPathReader(fileName, recordXPath, readerSettings))
                {
                    xpathReader.MoveToContent();

                    // načítá se namespace
                    string ns = xpathReader.NamespaceURI;

                    
                    // The mask from GetFileMaskForSplit carries one '*', so "feed-(*).xml" becomes
                    // "feed-(2).xml" on the second pass.
                    string numberedFileName = outputFileMask.Replace("*", fileIndex.ToString());
                    string outputFile = Path.Combine(dir, numberedFileName);

                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                    writerSettings.NamespaceHandling = NamespaceHandling.OmitDuplicates;

                    using (XmlWriter writer = XmlWriter.Create(outputFile, writerSettings))
                    {
                        writer.LookupPrefix(ns);

                        xpathReader.CopyUntilMatch(writer);

                        #region обработка промежуточных результатов, поиск имен файлов


                        int currentIndex = 0;
                        int currentRows = 0;
                        // The size count starts at the reader's estimated position after the
                        // leading frame. Records then add their length in characters, not encoded
                        // bytes.
                        long currentSize = xpathReader.EstimatedPosition;
                        bool fileFinished = false;
                        int remainsRows = 0;
                        

                        while (xpathReader.ReadUntilMatch(false))
                        {
                            string nodeXml = xpathReader.ReadOuterXml();

                            // Records with an index below rows were already written by an earlier
                            // pass and are skipped. Once this file is full, later records only
                            // count towards remainsRows.
                            if (currentIndex >= rows && !fileFinished)
                            {
                                // The item limit is checked before writing, so the record that
                                // would exceed it is left for the next pass.
                                if (limitMaxItemsCount > 0 && currentRows >= limitMaxItemsCount)
                                {
                                    fileFinished = true;
                                    remainsRows++;
                                }
                                else
                                {
                                    currentRows++;
                                    rows++;

                                    writer.WriteRaw(nodeXml);
                                    currentSize += nodeXml.Length;

                                    // A file closes once its size reaches the limit minus a margin
                                    // of one thousandth of the limit, but at least 500. A limit of
                                    // 10,000,000 closes at 9,990,000, and a limit of 100,000
                                    // closes at 99,500. The record that crosses the mark is still
                                    // written, so a file can exceed the limit.
                                    long tolerance = limitMaxSize / 1000;
                                    if (tolerance < 500)
                                        tolerance = 500;

                                    if (limitMaxSize > 0 && currentSize >= limitMaxSize - tolerance)
                                        fileFinished = true;
                                }
                            }
                            else
                            {
                                if (fileFinished)
                                    remainsRows++;
                            }

                            currentIndex++;
                            
                            // Leaves the loop at the end of the input so the trailing frame copy
                            // below does not read further.
                            if (xpathReader.EOF)
                            {
                                break;
                            }
                        }
                        
                        // Copies the part after the last record, closing the root so that each
                        // numbered file is a complete document.
                        xpathReader.CopyUntilMatch(writer);
                        #endregion

                        // A pass that wrote no records still leaves its file on disk, but the file
                        // is not returned.
                        if (currentRows > 0)
                            fileList.Add(outputFile);

                        // Looping stops when nothing is left over, or when a pass wrote nothing
                        // new, which also ends the loop when the input has no records at all.
                        if (remainsRows == 0 || currentRows == 0)
                            finished = true;

                    };

                }
                #endregion

            }
            return fileList;

        }

        /// <summary>
        /// Awaitable form of SplitXmlFile with the same passes, limits, margin and stop rules;
        /// Async is set on the reader and writer settings for their async calls.
        /// </summary>
        private async Task<List<string>> SplitXmlFileAsync(string fileName, string domain, long limitMaxSize, long limitMaxItemsCount, string recordXPath)
        {
            List<string> fileList = new List<string>();
            bool finished = false;
            int fileIndex = 0;
            int rows = 0;


            string outputFileMask = GetFileMaskForSplit(fileName, domain);
            string dir = Path.GetDirectoryName(fileName);


            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreWhitespace = false;
            readerSettings.Async = true;

            while (!finished)
            {
                fileIndex++;
                #region каждый отдельный вывод в новый файл

                using (XPathReader xpathReader =
                    new XPathReader(fileName, recordXPath, readerSettings))
                {
                    await xpathReader.MoveToContentAsync();

                    // načítá se namespace
                    string ns = xpathReader.NamespaceURI;


                    string numberedFileName = outputFileMask.Replace("*", fileIndex.ToString());
                    string outputFile = Path.Combine(dir, numberedFileName);

                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                    writerSettings.NamespaceHandling = NamespaceHandling.OmitDuplicates;
                    writerSettings.Async = true;

                    using (XmlWriter writer = XmlWriter.Create(outputFile, writerSettings))
                    {
                        writer.LookupPrefix(ns);

                        await xpathReader.CopyUntilMatchAsync(writer);

                        #region обработка промежуточных результатов, поиск имен файлов


                        int currentIndex = 0;
                        int currentRows = 0;
                        long currentSize = xpathReader.EstimatedPosition;
                        bool fileFinished = false;
                        int remainsRows = 0;


                        while (await xpathReader.ReadUntilMatchAsync(false))
                        {
                            string nodeXml = await xpathReader.ReadOuterXmlAsync();

                            if (currentIndex >= rows && !fileFinished)
                            {
                                if (limitMaxItemsCount > 0 && currentRows >= limitMaxItemsCount)
                                {
                                    fileFinished = true;
                                    remainsRows++;
                                }
                                else
                                {
                                    currentRows++;
                                    rows++;

                                    await writer.WriteRawAsync(nodeXml);
                                    currentSize += nodeXml.Length;

                                    long tolerance = limitMaxSize / 1000;
                                    if (tolerance < 500)
                                        tolerance = 500;

                                    if (limitMaxSize > 0 && currentSize >= limitMaxSize - tolerance)
                                        fileFinished = true;
                                }
                            }
                            else
                            {
                                if (fileFinished)
                                    remainsRows++;
                            }

                            currentIndex++;

                            if (xpathReader.EOF)
                            {
                                break;
                            }
                        }

                        await xpathReader.CopyUntilMatchAsync(writer);
                        #endregion

                        if (currentRows > 0)
                            fileList.Add(outputFile);

                        if (remainsRows == 0 || currentRows == 0)
                            finished = true;

                    };

                }
                #endregion

            }
            return fileList;

        }

        /// <summary>
        /// Builds the name pattern for the split parts, with '*' marking the part number, and drops
        /// any directory. A name ending in _domain.xml keeps that suffix after the number:
        /// "feed_shop.cz.xml" with "shop.cz" gives "feed-(*)_shop.cz.xml". A name ending in
        /// .xml.tmp loses .tmp: "feed.xml.tmp" gives "feed-(*).xml".
        /// </summary>
        private static string GetFileMaskForSplit(string fileName, string domain)
        {
            bool isMultidomain = false;
            string originalName;
            string restoredName;
            string ext;
            string resultMask;
            originalName = fileName;
            if (originalName.EndsWith("_" + domain + ".xml"))
            {
                isMultidomain = true;
                // Removes "_" plus the domain plus ".xml", which is domain.Length + 5 characters,
                // from the end.
                originalName = originalName.Substring(0, originalName.Length - domain.Length - 5);
            }
            restoredName = Path.GetFileNameWithoutExtension(originalName);
            ext = Path.GetExtension(originalName);
            if (ext == ".tmp" && restoredName.EndsWith(".xml"))
            {
                ext = ".xml";
                restoredName = Path.GetFileNameWithoutExtension(restoredName);
            }

            resultMask = restoredName + "-(*)";
            if (isMultidomain)
                resultMask += "_" + domain + ".xml";
            resultMask += ext;
            return resultMask;
        }

        /// <summary>
        /// Splitting is needed when a positive item limit is strictly below a positive known record
        /// count: a limit of 1000 splits 1500 records but not 1000. Otherwise a positive size limit
        /// is compared with the file's current length in bytes, whereas SplitXmlFile measures its
        /// parts in characters.
        /// </summary>
        private bool isNeedToSplit(SettingItem item, int itemsCountInFile, string outputFile)
        {

            if (item.LimitMaxItemsCount > 0 && itemsCountInFile > 0 && item.LimitMaxItemsCount < itemsCountInFile)
                return true;
            else
            {
                if (item.LimitMaxSize > 0)
                {
                    FileInfo fi = new FileInfo(outputFile);
                    long fileSize = fi.Length;
                    if (fileSize > item.LimitMaxSize)
                        return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Creates the XSLT extension object named by XsltAssembly and XsltType and gives the core
        /// to any extension that implements IXmlFeedExtension. The type must be found with exact
        /// case by GetType before it is instantiated through its public parameterless constructor.
        /// The result is null when either setting is empty or the type is not found. A failure to
        /// load the assembly throws.
        /// </summary>
        private object GetXsltArgsObject(SettingItem sItem, BusinessCore core)
        {
            object xslArgsExtension = null;
            if (!String.IsNullOrEmpty(sItem.XsltAssembly) && !String.IsNullOrEmpty(sItem.XsltType))
            {
                Assembly assembly = Assembly.Load(sItem.XsltAssembly);

                if (assembly != null)
                {
                    Type objType = assembly.GetType(sItem.XsltType);

                    if (objType != null)
                    {
                        xslArgsExtension = assembly.CreateInstance(sItem.XsltType, true);
                        if (xslArgsExtension is IXmlFeedExtension)
                            ((IXmlFeedExtension)xslArgsExtension).Core = core;
                    }
                }
            }
            return xslArgsExtension;
        }

        /// <summary>
        /// Rewrites a file line by line through RemoveInvalidXmlChars into file.new, reading and
        /// writing UTF-8. If any line changed, the original is kept as file.InvalidChars, replacing
        /// any earlier copy, and the cleaned copy takes its place; otherwise the .new file is
        /// deleted and the original is untouched. The cleaned file ends every line with the
        /// writer's newline. Returns whether anything changed.
        /// </summary>
        private bool removeDisabledCharsInFile(string fileName)
        {
            bool isChange = false;
            using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding("utf-8")))
            {
                if (File.Exists(fileName + ".new"))
                {
                    File.Delete(fileName + ".new");
                }

                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName + ".new", false, System.Text.Encoding.GetEncoding("utf-8")))
                {
                    while (!sr.EndOfStream)
                    {
                        string s = sr.ReadLine();
                        string cleanLine = Quaretix.InShop.Misc.General.StringUtils.RemoveInvalidXmlChars(s);
                        if (cleanLine.CompareTo(s) != 0)
                            isChange = true;

                        writer.WriteLine(cleanLine);
                    }
                }
            }
            // The swap runs only after both using blocks have closed their files, since the
            // original is deleted and the new file moved.
            if (isChange)
            {
                // File.Delete does nothing when no earlier backup exists.
                File.Delete(fileName + ".InvalidChars");
                File.Copy(fileName, fileName + ".InvalidChars");
                File.Delete(fileName);
                File.Move(fileName + ".new", fileName);
            }
            else
            {
                File.Delete(fileName + ".new");
            }

            return isChange;
        }

        /// <summary>
        /// Awaitable form of removeDisabledCharsInFile with the same backup and swap rules.
        /// </summary>
        private async Task<bool> removeDisabledCharsInFileAsync(string fileName)
        {
            bool isChange = false;
            using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding("utf-8")))
            {
                if (File.Exists(fileName + ".new"))
                {
                    File.Delete(fileName + ".new");
                }

                using (StreamWriter writer = new StreamWriter(fileName + ".new", false, System.Text.Encoding.GetEncoding("utf-8")))
                {
                    while (!sr.EndOfStream)
                    {
                        string s = await sr.ReadLineAsync();
                        string cleanLine = Quaretix.InShop.Misc.General.StringUtils.RemoveInvalidXmlChars(s);
                        if (cleanLine.CompareTo(s) != 0)
                            isChange = true;

                        await writer.WriteLineAsync(cleanLine);
                    }
                }
            }
            if (isChange)
            {
                File.Delete(fileName + ".InvalidChars");
                File.Copy(fileName, fileName + ".InvalidChars");
                File.Delete(fileName);
                File.Move(fileName + ".new", fileName);
            }
            else
            {
                File.Delete(fileName + ".new");
            }

            return isChange;
        }
        private static SqlViewCollection GetSqlViewData(BusinessCore core, SettingItem item)
        {
            return new SqlViewCollection(core, item.SqlViewName);
        }

        /// <summary>
        /// Builds the level tree below root for the current language, excluding levels whose Hidden
        /// or EmptyLevel value equals 1 and adding the ProductLastModification field to the
        /// selection. The flags then remove the root entry and every department or categorization
        /// level from the returned collection.
        /// </summary>
        private static BasicCollection GetLevelCollection(BusinessCore core, Level root, bool WithoutRoot, bool WithoutDepartment, bool WithoutCategorization)
        {
            LevelCollection levelCollection = root.ChildLevels;
            levelCollection.ViewFilter.ForCurrentLang = true;

            WhereFilterValue fv = levelCollection.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Hidden"));
            fv.Value = 1;
            fv.CompareOperator = EnumCompareOperator.neq;

            fv = levelCollection.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("EmptyLevel"));
            fv.Value = 1;
            fv.CompareOperator = EnumCompareOperator.neq;

            BusinessConfig.ConstraintDef c = core.Config.GetConstraint("ProductLastModification");
            levelCollection.ViewFilter.SelectedFields.Add(c);
            Tree levelsTree = root.ChildLevels.GetTree(100);
            LevelCollection levels = levelsTree.Collection as LevelCollection;

            if (WithoutRoot)
            {
                // IndexOf looks up by level ID; -1 means root is not in the tree, so nothing is
                // removed.
                int rootIndex = levels.IndexOf(root.IDLevel);
                if (rootIndex > -1)
                    levels.Remove(rootIndex);
            }

            if (WithoutDepartment)
            {
                levels.RemoveLevelType(EnumLevelType.Department);
            }
            if (WithoutCategorization)
            {
                levels.RemoveLevelType(EnumLevelType.Categorization);
            }

            return levels;
        }
    }
}
