// Stand-in for the TalkingData analytics SDK (TalkingDataSDK wrapper and the TalkingDataGA namespace): sends nothing.
using System.Collections.Generic;

namespace TalkingDataGA
{
    internal static class NamespaceAnchor
    {
    }
}

/// <summary>
/// Analytics calls of the game; nothing is recorded or sent.
/// </summary>
public static class TalkingDataSDK
{
    /// <summary>
    /// Order id of the last charge request.
    /// </summary>
    public static string OrderId { get; set; }

    public static void OnChargeRequest(string orderId, float currencyAmount, string currencyType, int virtualCurrencyAmount, string paymentType)
    {
        OrderId = orderId;
    }

    public static void OnChargeSuccess(string orderId)
    {
    }

    public static void OnEvent(string eventId, Dictionary<string, object> parameters)
    {
    }

    public static void OnMissionBegin(string missionId)
    {
    }

    public static void OnMissionEnd(string missionId)
    {
    }

    public static void OnMissionFailed(string missionId, string cause)
    {
    }

    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
    }

    public static void OnReward(double virtualCurrencyAmount, string reason)
    {
    }
}
