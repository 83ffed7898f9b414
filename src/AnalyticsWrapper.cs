/*
 * Writes analytics events to the Unity log. Each Log_ method turns its arguments into alternating
 * name and value pairs and hands them to LogEvent, which formats a single Debug.Log line.
 * Initialise only sets a flag and logs an Initialise event. The Log_ methods do not check that
 * flag, so they log whether or not it has run.
 */
using UnityEngine;

/// <summary>
/// Analytics stand-in: no analytics service is linked, so every event is written to the log as
/// "Analytics: &lt;event&gt; key=value, ...".
/// </summary>
public static class AnalyticsWrapper
{
    /// <summary>
    /// Static, so after the first Initialise every later call returns without logging.
    /// </summary>
    private static bool _isInit = false;

    public static void Initialise(string p_apiKey)
    {
        if (_isInit) return;
        _isInit = true;
        LogEvent("Initialise");
    }

    public static void Log_ConnectSocialSuccess(bool p_success, string p_network)
    {
        LogEvent("ConnectSocial", "success", p_success, "network", p_network);
    }

    public static void Log_Transaction(string p_orderId, string p_productId, string p_signature, string p_itemId, string p_itemName, double p_price, bool p_isRestore)
    {
        LogEvent("Transaction", "orderId", p_orderId, "productId", p_productId, "itemId", p_itemId, "itemName", p_itemName, "price", p_price, "restore", p_isRestore);
    }

    public static void Log_PurchaseSuccess(string p_itemId, string p_itemName, string p_price, string p_extra)
    {
        LogEvent("PurchaseSuccess", "itemId", p_itemId, "itemName", p_itemName, "price", p_price, "extra", p_extra);
    }

    public static void Log_PurchaseFail(string p_itemId, string p_itemName, string p_extra)
    {
        LogEvent("PurchaseFail", "itemId", p_itemId, "itemName", p_itemName, "extra", p_extra);
    }

    /// <summary>
    /// p_params alternates names and values.
    /// </summary>
    private static void LogEvent(string p_event, params object[] p_params)
    {
        string l_text = "Analytics: " + p_event;
        // Walks the pairs two at a time, and with an odd count the last name is dropped. Example:
        // ("Transaction", "orderId", "A1", "price", 2.5) gives "Analytics: Transaction orderId=A1,
        // price=2.5".
        for (int i = 0; i + 1 < p_params.Length; i += 2)
        {
            // A null value concatenates as empty text, giving "network=".
            l_text += (i == 0 ? " " : ", ") + p_params[i] + "=" + p_params[i + 1];
        }
        Debug.Log(l_text);
    }
}
