// Stands in for the app store's billing service (in-app purchase payment).

/// <summary>
/// There is no app store on this machine, so a purchase is not paid. Only a test can let the next
/// purchase be paid, by calling PayForTest.
/// </summary>
public static class BillingService
{
    static bool pays;

    /// <summary>
    /// Lets the next purchase be paid. For tests only.
    /// </summary>
    public static void PayForTest()
    {
        pays = true;
    }

    /// <summary>
    /// True when the product was paid for; otherwise reason says why not.
    /// </summary>
    public static bool Purchase(string productId, out string reason)
    {
        if (pays)
        {
            pays = false;
            reason = "paid";
            return true;
        }
        reason = "payment declined: no billing service on this machine";
        return false;
    }
}
