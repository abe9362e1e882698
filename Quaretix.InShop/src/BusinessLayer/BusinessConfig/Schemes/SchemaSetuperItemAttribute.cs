using System;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes
{
    /// <summary>
    /// Definice atributů pro serializaci xml setupu exportu Inshopu
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
    public class SchemaSetuperItemAttribute : Attribute
    {
        /// <summary>
        /// Defaultní hodnota znaku oddělovače v atributech XML
        /// </summary>
        public const char DefaultCollectionSpliter = '|';

        /// <summary>
        /// Inheritable defaults to true, so a property takes the parent's value unless it says
        /// otherwise. GUIOnly also defaults to true, which puts its attribute in the SchemaSetuper
        /// namespace and keeps it out of non-GUI store writes.
        /// </summary>
        private bool _inheritable = true;
        private string _attributeName;
        /// <summary>
        /// default(char) means unset, so '\0' can never be used as a separator.
        /// </summary>
        private char _collectionSpliter;

        /// <summary>
        /// Znak oddělovače v atributech XML. Pokud není nastaven, je použita defaultní hodnota |
        /// </summary>
        public char CollectionSpliter
        {
            // For example, an unset value with "A|B" gives two items.
            get { return _collectionSpliter == default(char) ? DefaultCollectionSpliter : _collectionSpliter; }
            set { _collectionSpliter = value; }
        }

        /// <summary>
        /// Jméno atributu v Xml dokumentu
        /// </summary>
        public string AttributeName
        {
            // When empty, readers use the property name as the XML attribute name.
            get { return _attributeName; }
            set { _attributeName = value; }
        }

        /// <summary>
        /// Alternativní jméno atributu v Xml dokumentu, pokud hlavní není nalezeno (používá se pro přetypování u některých názvů proměnných)
        /// </summary>
        public string AltAttribute { get; set; }

        /// <summary>
        /// Nastavit na true pokud pro objekty XML dědí od nejbližší nadřazené situace svůj atribut. Defaultně true, jen pro objekty s vlastním editorem je false.
        /// </summary>
        public bool Inheritable
        {
            // Only the XML readers use this flag. The store writes ignore it.
            get { return _inheritable; }
            set { _inheritable = value; }
        }

        /// <summary>
        /// Nastavit na true pokud pro objekty nemá být v GUI editoru k dispozici. Defaultně true. 
        /// </summary>
        public bool GUIOnly { get; set; } = true;

        /// <summary>
        /// Nastavit na true pokud pro objekty uložit do ZLE a do xml setupu nemá být nikdy uložen.
        /// </summary>
        public bool ReadOnly { get; set; } = false;
    }

}
