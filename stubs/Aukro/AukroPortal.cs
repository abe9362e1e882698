// Stand-in for the auction portal's web service (AukroService3; the portal itself can't be had): an
// HTTP server on 127.0.0.1 that answers the SOAP 1.1 calls of the auction module's client
// (Quaretix.InShop.Modules.Aukro.AukroService3.AukroService) from its own data, kept in memory while
// it runs, and takes the buyers' purchases (POST /buy).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Quaretix.InShop.Modules.Aukro.AukroService3;

namespace AukroPortal
{
    /// <summary>
    /// The portal: CheckAuction checks an auction by the rules below and answers the price it takes
    /// it at; PublishAuction checks it again and offers it under a new item number; GetSoldItems lists
    /// the sales of the account's items. A call without a user name or password is answered with the
    /// error "loginempty" (an account is any login: the portal's sign-in is not rebuilt). A purchase
    /// (POST /buy with item, buyer, email and quantity; Buy) sells pieces of an offered item at its
    /// price while it has them.
    /// </summary>
    public class AukroPortal
    {
        public const int MaxTitleLength = 50;

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<Item> _items = new List<Item>();
        private readonly List<SoldItem> _sales = new List<SoldItem>();
        private long _lastItemID, _lastTransactionID;

        /// <param name="prefix">e.g. "http://127.0.0.1:8090/"</param>
        public AukroPortal(string prefix)
        {
            Prefix = prefix;
            _listener.Prefixes.Add(prefix);
        }

        public string Prefix { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Sells the pieces of the item to the buyer: the sale, or ArgumentException when the item is
        /// not offered or has fewer pieces left.
        /// </summary>
        public SoldItem Buy(long itemID, string buyer, string email, int quantity)
        {
            lock (_items)
            {
                Item item = _items.Find(i => i.ID == itemID);
                if (item == null)
                    throw new ArgumentException("No item " + itemID + " is offered.");
                if (quantity < 1 || quantity > item.Left)
                    throw new ArgumentException("The item " + itemID + " has " + item.Left + " pieces left.");
                item.Left -= quantity;
                SoldItem sale = new SoldItem { TransactionID = ++_lastTransactionID, ItemID = itemID, Buyer = buyer, BuyerEmail = email, Quantity = quantity, Price = item.Price };
                _sales.Add(sale);
                return sale;
            }
        }

        /// <summary>
        /// Why the portal refuses the auction; null when it takes it.
        /// </summary>
        private static string Refusal(string userName, string password, AuctionData auction)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                return "loginempty";
            if (auction == null || string.IsNullOrWhiteSpace(auction.Title))
                return "The auction has no title.";
            if (auction.Title.Length > MaxTitleLength)
                return "The title is longer than " + MaxTitleLength + " characters.";
            if (!(auction.Price > 0))
                return "The price must be greater than zero.";
            if (auction.Quantity < 1)
                return "The quantity must be at least 1.";
            return null;
        }

        private RequestResult Answer(string method, XmlElement call)
        {
            string userName = Parameter(call, "userName"), password = Parameter(call, "password");
            AuctionData auction = null;
            XmlElement data = call["auction", call.NamespaceURI];
            if (data != null)
                auction = (AuctionData)new XmlSerializer(typeof(AuctionData), new XmlRootAttribute("auction") { Namespace = call.NamespaceURI }).Deserialize(new XmlNodeReader(data));
            string error = Refusal(userName, password, auction);
            switch (method)
            {
                case "CheckAuction":
                    if (error != null)
                        return new AuctionResult { Result = false, Error = error };
                    return new AuctionResult { Result = true, Price = Math.Round(auction.Price, 2) };
                case "PublishAuction":
                    if (error != null)
                        return new AuctionResult { Result = false, Error = error };
                    lock (_items)
                    {
                        Item item = new Item { ID = ++_lastItemID, Seller = userName, Title = auction.Title, Price = Math.Round(auction.Price, 2), Left = auction.Quantity };
                        _items.Add(item);
                        return new AuctionResult { Result = true, Price = item.Price, ItemID = item.ID };
                    }
                case "GetSoldItems":
                    if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                        return new SoldItemsResult { Result = false, Error = "loginempty" };
                    lock (_items)
                    {
                        return new SoldItemsResult
                        {
                            Result = true,
                            Items = _sales.FindAll(s => _items.Find(i => i.ID == s.ItemID).Seller == userName).ToArray()
                        };
                    }
                default:
                    throw new InvalidOperationException("The portal's service has no method " + method);
            }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                if (context.Request.Url.AbsolutePath.EndsWith("/buy", StringComparison.OrdinalIgnoreCase))
                    HandleBuy(context);
                else
                    HandleSoap(context);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void HandleBuy(HttpListenerContext context)
        {
            NameValueCollection form;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            string answer;
            try
            {
                SoldItem sale = Buy(long.Parse(form["item"]), form["buyer"], form["email"], int.Parse(form["quantity"] ?? "1"));
                answer = "transaction " + sale.TransactionID;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
            {
                context.Response.StatusCode = 400;
                answer = ex.Message;
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// A SOAP call (document/literal, wrapped): the method's result, or a SOAP fault.
        /// </summary>
        private void HandleSoap(HttpListenerContext context)
        {
            const string soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", soap);
            XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
            MemoryStream body = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("soap", "Envelope", soap);
                writer.WriteStartElement("soap", "Body", soap);
                try
                {
                    RequestResult result = Answer(call.LocalName, call);
                    XmlDocument answer = new XmlDocument();
                    using (XmlWriter part = answer.CreateNavigator().AppendChild())
                        new XmlSerializer(result.GetType(), new XmlRootAttribute(call.LocalName + "Result") { Namespace = call.NamespaceURI }).Serialize(part, result);
                    writer.WriteStartElement(call.LocalName + "Response", call.NamespaceURI);
                    answer.DocumentElement.WriteTo(writer);
                    writer.WriteEndElement();
                }
                catch (Exception ex)
                {
                    writer.WriteStartElement("soap", "Fault", soap);
                    writer.WriteElementString("faultcode", "soap:Server");
                    writer.WriteElementString("faultstring", ex.Message);
                    writer.WriteEndElement();
                    context.Response.StatusCode = 500;
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            body.WriteTo(context.Response.OutputStream);
        }

        private static string Parameter(XmlElement call, string name)
        {
            XmlElement parameter = call[name, call.NamespaceURI];
            return parameter == null ? null : parameter.InnerText;
        }

        /// <summary>
        /// An item the portal offers: its number, seller, title, price of a piece and the pieces left.
        /// </summary>
        private class Item
        {
            public long ID;
            public string Seller;
            public string Title;
            public double Price;
            public int Left;
        }
    }
}
