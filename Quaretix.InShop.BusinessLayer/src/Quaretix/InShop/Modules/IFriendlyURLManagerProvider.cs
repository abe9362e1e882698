namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Supplied by the host (FriendlyURLManagerAccessor.FriendlyURLManagerProvider); gives the
    /// current friendly URL manager.
    /// </summary>
    public interface IFriendlyURLManagerProvider {
        IFriendlyURLManager Current { get; }
    }
}
