// Stand-in for the platform store's billing service: billing is supported and every purchase ends unpaid.
using System;
using System.Collections.Generic;

namespace Store {
  public static class Billing {
    static readonly HashSet<string> owned = new HashSet<string>();

    public static event Action<string> Owned;
    public static bool IsSupported => true;
    public static bool IsOwned(string sku) => owned.Contains(sku);

    public static void Purchase(string sku, Action<bool> done) {
      Console.WriteLine($"store: purchase of {sku} ended unpaid");
      done(false);
    }

    // Tests only: nothing else marks a product owned; Reset forgets them for the next test.
    public static void SetOwned(string sku) {
      owned.Add(sku);
      Owned?.Invoke(sku);
    }
    public static void Reset() { owned.Clear(); Owned = null; }
  }
}
