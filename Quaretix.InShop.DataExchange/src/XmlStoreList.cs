/*
 * In-memory list that stores each string as UTF-8 bytes and decodes it back on request; a null
 * entry reads back as null.
 */
using System.Collections.Generic;
using System.Text;

namespace Quaretix.InShop.DataExchange {
    internal class XmlStoreList : List<byte[]>{
        public void Add(string value) {
            byte[] arr = Encoding.UTF8.GetBytes(value);
            base.Add(arr);
        }

        public string getString(int index) {
            if (base[index] == null) return null;
            else {
                byte[] arr = base[index];
                return Encoding.UTF8.GetString(arr);
            }
        }
    }
}
