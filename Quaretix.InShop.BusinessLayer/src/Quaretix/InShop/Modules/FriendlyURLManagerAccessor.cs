/*
 * Gives static access to the current friendly-URL manager through a provider assigned by the
 * setter. Current asks that provider on every read and returns null until one is assigned.
 */
namespace Quaretix.InShop.Modules {

   public static class FriendlyURLManagerAccessor {

        private static IFriendlyURLManagerProvider _FriendlyURLManagerProvider;

        public static IFriendlyURLManagerProvider FriendlyURLManagerProvider { set { _FriendlyURLManagerProvider = value; } }

        public static IFriendlyURLManager Current {
            get {
                IFriendlyURLManagerProvider provider = _FriendlyURLManagerProvider;
                if (provider == null) return null;
                return provider.Current;
            }
        }
    }
}
