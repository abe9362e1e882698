/*
 * Exception type with only a parameterless constructor, so it carries the base defaults.
 */
using System;

namespace Quaretix.InShop.DataTransfer {
  public class ENetworkDisconnected : Exception {
    public ENetworkDisconnected() : base() { }
  }
}
