namespace Quaretix.InShop.Designer.Modules.Settings.Properties
{
    /// <summary>
    /// The settings module's images (Resources.resx; the images are blank placeholders).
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
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Quaretix.InShop.Designer.Modules.Settings.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap time
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("time", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap kostka
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("kostka", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap pravidla_vypoctu_cen_nadpis
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("pravidla_vypoctu_cen_nadpis", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap cislovani_objednavek_nadpis
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("cislovani_objednavek_nadpis", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap arrow_down_8x8
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("arrow_down_8x8", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap progress_circle_anim
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("progress_circle_anim", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Warning
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Warning", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap add_orderstate
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("add_orderstate", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap delete_orderstate
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("delete_orderstate", resourceCulture); }
        }
    }
}
