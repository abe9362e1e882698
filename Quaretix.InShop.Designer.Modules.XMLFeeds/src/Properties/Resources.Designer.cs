namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule.Properties
    {
    /// <summary>
    ///  Tato trida specifickeho nastaveni je generovana tridou StronglyTypedResourceBuilder.
    ///  Trida je generovana automaticky na zaklade souboru resources.
    ///  Chcete-li pridat nebo odebrat clena, upravte soubor .resx a pak tento nastroj na vytvoreni tridy 
    ///  skriptu spustit znovu z modelu Visual Studia (bud odinstalovanim nebo znovu
    ///  spustenim skriptu).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
        {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
            {
            }

        /// <summary>
        ///  Vraci tridu ResourceManager uzivanou touto tridou.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
            {
            get
                {
                if (object.ReferenceEquals(resourceMan, null))
                    {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaretix.InShop.Designer.Modules.XMLFeedsModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                    }
                return resourceMan;
                }
            }

        /// <summary>
        ///  Prepisuje
        ///   vlastnost CurrentUICulture aktualniho vlakna pro vsechny
        ///   vyhledani prostredku pomoci teto tridy.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
            {
            get
                {
                return resourceCulture;
                }
            set
                {
                resourceCulture = value;
                }
            }

        internal static global::System.Drawing.Bitmap bmpHelp16 {
            get {
                object obj = ResourceManager.GetObject("bmpHelp16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Help_grey_16x16 {
            get {
                object obj = ResourceManager.GetObject("Help_grey_16x16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap save {
            get {
                object obj = ResourceManager.GetObject("save", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap time {
            get {
                object obj = ResourceManager.GetObject("time", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap xml_32x32 {
            get {
                object obj = ResourceManager.GetObject("xml_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
    }
