namespace Quaretix.InShop.Designer.Modules.DashBoard.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaretix.InShop.Designer.Modules.DashBoard.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap cart_on_globe_48x48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("cart_on_globe_48x48", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap globe_search_24x24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("globe_search_24x24", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap time_date_48x48 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("time_date_48x48", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap time_add {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("time_add", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap time_warning {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("time_warning", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap time {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("time", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap exclamation {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("exclamation", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap accept {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("accept", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Warning {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Warning", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap status_unknown {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("status_unknown", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap status_ready {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("status_ready", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap ok_green_16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ok_green_16x16", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap status_yellow {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("status_yellow", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap ok_orange_16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ok_orange_16x16", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Search {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Search", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap List_BulletsHS {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("List_BulletsHS", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Info {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Info", resourceCulture)));
            }
        }
    }
}
