namespace Quaretix.InShop.Designer.GUI.Components.FilteringControls
{
    /// <summary>
    /// How a FilterToolbarControl hosts an added filter control: shown from the start
    /// (DefaultVisible), and whether the user may add more copies of it (Duplicable).
    /// </summary>
    public class AddFilterOptions
    {
        public bool DefaultVisible { get; set; }

        public bool Duplicable { get; set; }
    }
}
