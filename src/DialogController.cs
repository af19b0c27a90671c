using UnityEngine;

/// <summary>
/// Ids of the UI windows (UIWindow.GetWindow) and the texts that the dialog windows show.
/// </summary>
public class DialogController : Singleton<DialogController>
{
    public const string ACHIEVEMENTS_DLG = "ACHIEVEMENTS_DLG";
    public const string BONUSES_DLG = "BONUSES_DLG";
    public const string NO_FUNDS_DLG = "NO_FUNDS_DLG";
    public const string FORTUNE_DLG = "FORTUNE_DLG";
    public const string PURCHASE_EXECUTED_DLG = "PURCHASE_EXECUTED_DLG";
    public const string GENERAL_DLG = "GENERAL_DLG";
    public const string LEADERBOARDS_DLG = "LEADERBOARDS_DLG";

    /// <summary>
    /// Title and message of the general dialog (GENERAL_DLG).
    /// </summary>
    public string DialogTitle { get; set; }
    public string DialogMessage { get; set; }

    /// <summary>
    /// Message of the no-funds dialog (NO_FUNDS_DLG).
    /// </summary>
    public string NofundsMsg { get; set; }

    /// <summary>
    /// Pack that the no-funds dialog's buy button purchases (StoreProxy.NofundsPurchase).
    /// </summary>
    public int IapCall { get; set; }

    /// <summary>
    /// Title, message and sprite of the reward dialog (PURCHASE_EXECUTED_DLG).
    /// </summary>
    public string RewardTitle { get; set; }
    public string RewardMsg { get; set; }
    public string RewardSprite { get; set; }
}
