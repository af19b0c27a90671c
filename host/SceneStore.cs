/*
 * Builds the store, ads and bonus wheel objects of the scene and prints their state for the screen
 * command. BuildStore wires the store proxy to its two platform managers and to a grid of eight
 * price rows, and gives the wheel its FSM and event names. ScreenStore reads those same objects
 * back, so it needs BuildStore to have run.
 */
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Store area of the scene: Store (StoreProxy, AndroidStoreManager, IosStoreManager) with its grid of packs, one
/// Price&lt;n&gt; row (StorePriceUpdater) per pack, the fifth (disable ads) being the disable-ads button; Ads
/// (UnityAdsManager); Wheel (BonusWheelController with its FSM, whose done event turns the wheel: StoreProxy.AdBonus).
/// </summary>
public partial class SceneBuilder
{
    /// <summary>
    /// Event names the wheel controller is given for its FSM; only the done event has a handler
    /// joined below.
    /// </summary>
    public const string WheelAdDone = "AdDone", WheelAdFailed = "AdFailed", WheelAdSkipped = "AdSkipped";

    partial void BuildStore()
    {
        GameObject store = Root("Store");
        StoreProxy proxy = store.AddComponent<StoreProxy>();
        proxy.AndroidStoreManager = store.AddComponent<AndroidStoreManager>();
        proxy.IosStoreManager = store.AddComponent<IosStoreManager>();
        proxy.StoreGrid = Obj<UIGrid>("Grid", store.transform);
        for (int n = 1; n <= 8; n++)
        {
            StorePriceUpdater row = Obj<StorePriceUpdater>("Price" + n, proxy.StoreGrid.transform);
            // Both platform ids are the same, so row n carries "iap_n" on Android and iOS alike,
            // and the screen prints just the Android one.
            row.androidIap = row.iosIap = "iap_" + n;
            row.priceLabel = Label("Price", row.transform);
        }
        // This is looked up by name, so it needs a row named Price5; with fewer than five rows,
        // Find returns null and reading gameObject throws.
        proxy.DisableAddGO = proxy.StoreGrid.transform.Find("Price5").gameObject;

        Root("Ads").AddComponent<UnityAdsManager>();

        GameObject wheel = Root("Wheel");
        BonusWheelController bwc = wheel.AddComponent<BonusWheelController>();
        bwc.SpinNrs = Obj<TextMeshPro>("SpinNrs", wheel.transform);
        PlayMakerFSM fsm = wheel.AddComponent<PlayMakerFSM>();
        bwc.adsFsmEvents = new[] { fsm };
        bwc.AdDoneEvenet = WheelAdDone;
        bwc.AdFailedEvenet = WheelAdFailed;
        bwc.AdSkippedEvenet = WheelAdSkipped;
        // The wheel's FSM spins and stops on one of its five prizes.
        fsm.Join(WheelAdDone, () => StoreProxy.Instance.AdBonus(((char)('a' + Random.Range(0, 5))).ToString()));
    }

    partial void ScreenStore(StringBuilder sb)
    {
        StoreProxy proxy = Object.FindObjectOfType<StoreProxy>();
        if (proxy != null)
        {
            sb.Append("-- store:");
            // Passing true includes inactive rows, so a hidden disable-ads row still has its price
            // listed.
            foreach (StorePriceUpdater row in proxy.StoreGrid.GetComponentsInChildren<StorePriceUpdater>(true))
            {
                // An empty price label prints as "?", for example iap_3=? until that price is set.
                sb.Append(" ").Append(row.androidIap).Append("=").Append(string.IsNullOrEmpty(row.priceLabel.text) ? "?" : row.priceLabel.text);
            }
            sb.AppendLine(" | disable-ads button " + (proxy.DisableAddGO.activeSelf ? "shown" : "hidden"));
        }
        BonusWheelController wheel = Object.FindObjectOfType<BonusWheelController>();
        if (wheel != null)
        {
            sb.AppendLine("-- wheel: " + wheel.SpinNrs.text);
        }
        // This line is printed even when the store or wheel is missing, because it reads the
        // platform plugins' static state directly.
        sb.AppendLine("-- platforms: google " + GooglePlayConnection.State + (GooglePlayManager.Instance.player != null ? " as " + GooglePlayManager.Instance.player.name : "")
            + ", game center " + (GameCenterManager.IsInitialized ? "as " + GameCenterManager.Player.Alias : "off")
            + ", twitter " + (TwitterGame.Instance.IsAuthenticated ? "signed in" : "not signed in"));
    }
}
