namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// A progress detail that explains the marks it prints.
    /// </summary>
    public interface IGetProgressDetailLegend
    {
        string Legend { get; }
    }
}
