/*
 * Holds URLReference items and looks them up by type, guid, description or file name. It also
 * keeps a guid list that is built lazily from the current items and then extended by Add. A
 * segmentation flag can be switched off per instance, and ProductURLReferenceCollection always
 * turns it off. SelectForUsage builds a filtered, manually filled copy that remembers its source
 * collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer
{
    public class URLReferenceCollection : ProductBindCollection
    {
        /// <summary>
        /// Left null here, so EnsureGuidList builds it from the existing items on first use; it
        /// then tracks guids added through Add.
        /// </summary>
        private List<string> _GuidList = null;
        /// <summary>
        /// This flag is returned by getSegmentationPossible. Once DisableSegmentation clears it, it
        /// is never set back to true.
        /// </summary>
        private bool _segmentationPossible = true;
        /// <summary>
        /// Creates URLReferenceCollection by params 
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore object</param>
        /// <param name="inpName">Collection name - becouse of config</param>
        public URLReferenceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public URLReferenceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public URLReferenceCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
		}

        /// <summary>
		/// Gets URLReference in collection by index
		/// </summary>
		public URLReference this[int index]
		{
			get
			{
				return (URLReference)GetObject(index);
			}
		}

        private void EnsureGuidList()
        {
            // The list is built only once, from the items present at that moment. After that, only
            // Add appends to it.
            if (_GuidList == null)
            {
                _GuidList = new List<string>();
                for (int i = 0; i < Count; i++)
                {
                    _GuidList.Add(this[i].Guid);
                }
            }
        }

        public List<string> GuidList
        {
            get
            {
                EnsureGuidList();
                return _GuidList;
            }
        }

        public override void Add(BaseBusinessObject businessObject, bool checkValidity)
        {
            // The list must exist before base.Add runs. If it did not, the first build would
            // already include the new item and the line below would add its guid a second time.
            EnsureGuidList();
            base.Add(businessObject, checkValidity);
            URLReference urlRef = businessObject as URLReference;
            _GuidList.Add(urlRef.Guid);
        }

        public URLReference FindFirstUrlReference(int ReferenceType)
        {
            // This is a linear scan that returns the first item with a matching code, or null when
            // nothing matches.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ReferenceType == ReferenceType) return this[i];
            }
            return null;
        }

        public URLReference FindFirstUrlReference(URLReference.EnumUrlReferenceType ReferenceType)
        {
            return FindFirstUrlReference((int)ReferenceType);
        }

        protected override bool getSegmentationPossible()
        {
            return _segmentationPossible;
        }

        /// <summary>
        /// disables segmentation, so that file attributes stay valid for the whole operation.
        /// For example many partial updates should be done within method call
        /// </summary>
        public void DisableSegmentation()
        {
            _segmentationPossible = false;
        }


        /// <summary>
        /// finds the first reference with given guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public URLReference FindByGuid(string guid)
        {
            for (int i = 0; i < Count; i++)
            {
                URLReference urlref = this[i];
                // The comparison uses string equality, so it is case-sensitive.
                if (urlref.Guid == guid)
                {
                    return urlref;
                }
            }
            return null;
        }


        /// <summary>
        /// asynchronously finds the first reference with given guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public async Task<URLReference> FindByGuidAsync(string guid)
        {
            // The count is read once before the loop, so items added during the scan are not
            // visited.
            for (int cnt = await GetCountAsync(), i = 0; i < cnt; i++)
            {
                URLReference item = (URLReference) await GetObjectAsync(i);
                if (item.Guid == guid)
                {
                    return item;
                }

            }
            return null;
        }
        /// <summary>
        /// FinbByDescription
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public URLReference FindByDescription(string description)
        {
            for (int i = 0; i < Count; i++)
            {
                // The description match ignores case.
                if (string.Compare(this[i].Description, description, true) == 0)
                    return this[i];
            }
            return null;
        }
        /// <summary>
        /// Selects URLS according to their usage
        /// </summary>
        /// <param name="usage"></param>
        /// <returns></returns>
        internal URLReferenceCollection SelectForUsage(URLReference.EnumUrlReferenceUsage usage)
        {
            URLReferenceCollection retVal = new URLReferenceCollection(_BusinessCore, "SelectedUrlReferencesByUsage");
            // Marking the result as manually filled lets it be filled with the matching items
            // below. It keeps this collection's parent object.
            retVal.ManuallyFilled = true;
            retVal.ParentObject = this.ParentObject;
            for (int i = 0; i < Count; i++)
            {
                URLReference item = this[i];
                short itemusage = item.Usage;
                if (itemusage == 0)
                    itemusage = 0;
                // Usage is cast directly to the enum, so 0 means LINK and 1 means GALLERY.
                URLReference.EnumUrlReferenceUsage itemurlusage = (URLReference.EnumUrlReferenceUsage) itemusage;
                if (itemurlusage == usage)
                    retVal.Add(item);
            }
            retVal._selectedFromColl = this;
            return retVal;
        }

        public URLReference FindFile(string filePath, bool onlyFileName)
        {
            // Only the file name of filePath is compared, so "C:\docs\a.pdf" is matched as
            // "a.pdf".
            string fileName = Path.GetFileName(filePath);
            for (int i = 0; i < Count; i++)
            {
                URLReference item = this[i];
                string test = item.URLAddress;
                if (onlyFileName && item.ReferenceType == (int)URLReference.EnumUrlReferenceType.LINK)
                {
                    if (test.StartsWith("http:") || test.StartsWith("https:"))
                        test = UrlPath.GetFileName(test);
                }
                // Other addresses are compared whole and without regard to case, so "dir/a.pdf"
                // does not match "a.pdf".
                if (string.Compare(test, fileName, true) == 0)
                    return item;
            }
            return null;
        }
    }

    /// <summary>
    /// A URLReferenceCollection for products whose getSegmentationPossible always returns false,
    /// whatever DisableSegmentation was called with.
    /// </summary>
    public class ProductURLReferenceCollection : URLReferenceCollection
    {
        public ProductURLReferenceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {}

        public ProductURLReferenceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductURLReferenceCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// segmentation is never possible here
        /// </summary>
        protected override bool getSegmentationPossible()
        {
            return false;
        }
    }
}
