namespace Quaretix.InShop.Designer.Modules.EETSettings.Properties
{
    /// <summary>
    /// The module's images (Resources.resx): the send buttons' and the record states' icons.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("Quaretix.InShop.Designer.Modules.EETSettings.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap e_red_add
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("e_red_add", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap e_red_cross
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("e_red_cross", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap e_red_edit
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("e_red_edit", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_blue
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_blue", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_dark_blue
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_dark_blue", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_dark_red
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_dark_red", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_gray
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_gray", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_green
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_green", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_green_hand
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_green_hand", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_green_red1
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_green_red1", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_green_red3
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_green_red3", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_green_warning
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_green_warning", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_light_green
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_light_green", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_orange
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_orange", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_pink
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_pink", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_red
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_red", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_violet
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_violet", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap status_yellow
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("status_yellow", resourceCulture))); }
        }
    }
}
