// Stand-in for the app store billing SDK, written for Play2StayRunner.
using System;

// The store: every purchase is answered unpaid, unless a test's own call approved the next one.
public static class Billing
{
    // Set only by tests; consumed by the next purchase.
    public static bool testApprovesNextPurchase;

    // Calls onResult(sku, isPaid).
    public static void Purchase(string sku, Action<string, bool> onResult)
    {
        bool isPaid = testApprovesNextPurchase;
        testApprovesNextPurchase = false;
        onResult(sku, isPaid);
    }
}
