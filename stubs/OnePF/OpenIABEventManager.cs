// Stand-in for OnePF's OpenIAB event manager; not the real library. The events are public
// static delegate fields, so that a test can raise purchaseSucceededEvent to play a paid purchase.
using System;

namespace OnePF
{
    public static class OpenIABEventManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent;
        public static Action<Inventory> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<Purchase> purchaseSucceededEvent;
        public static Action<int, string> purchaseFailedEvent;
    }
}
