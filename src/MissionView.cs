/*
 * Fills one mission row from a Mission model and the player's saved progress for that mission. The
 * owner sets MissionModel and IsCompleted, then calls Init. Init writes the icon, the localized
 * title, the reward text and the progress. It then picks what the row shows: a collect button for
 * completed missions, an action button for the three social mission types, or the progress label
 * alone for every other type.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Nightingale.Utils;
using SmartLocalization;
using UnityEngine;

public class MissionView : MonoBehaviour
{
    public UISprite MissionIcon;
    public UIButton ActionButton;
    public UIButton CollectButton;
    public TMPro.TextMeshPro ActionButtonLabel;
    public TMPro.TextMeshPro StatusLabel;
    public TMPro.TextMeshPro TitleLabel;
    public TMPro.TextMeshPro RewardLabel;

    /* Public but hidden from editor */

    public bool IsCompleted { get; set; }

    public Mission MissionModel { get; set; }

    /* Public methods */

    public void Init()
    {
        MissionIcon.spriteName = MissionModel.MissionIco;
        TitleLabel.text = LanguageManager.Instance.GetTextValue("Mission.Title." + MissionModel.MissionId);
        // The localized reward prefix gets gold and then gems appended, each only when above zero.
        // For 100 gold and 0 gems the text ends with " 100" followed by inline sprite 1. When both
        // are 0, only the prefix remains.
        string rewardText = LanguageManager.Instance.GetTextValue("Mission.Reward:");
        if (MissionModel.RewardGold > 0)
        {
            rewardText = rewardText + " " + MissionModel.RewardGold + "  <color=white><sprite=1></color>";
        }
        if (MissionModel.RewardGems > 0)
        {
            rewardText = rewardText + "  " + MissionModel.RewardGems + "  <color=white><sprite=0></color>";
        }
        RewardLabel.text = rewardText;
        // Progress reads CurrValue from the player's track under the same MissionId, so such a
        // track must exist. For example, CurrValue 3 with MaxValue 10 shows "3 / 10".
        StatusLabel.text = GlobalController.Instance.PlayerConf.PlayerMissions[MissionModel.MissionId].CurrValue + " / " + MissionModel.MaxValue;

        if (IsCompleted)
        {
            StatusLabel.gameObject.SetActive(false);
            ActionButton.gameObject.SetActive(false);
            CollectButton.gameObject.SetActive(true);
            // Collecting passes the reward amounts, the localized title and the id to
            // SocialController; the row itself changes no state here.
            CollectButton.onClick.Add(new EventDelegate(delegate
            {
                SocialController.Instance.AddMissionBonus(MissionModel.RewardGold, MissionModel.RewardGems, LanguageManager.Instance.GetTextValue("Mission.Title." + MissionModel.MissionId), MissionModel.MissionId);
            }));
        }
        else
        {
            CollectButton.gameObject.SetActive(false);

            // Only FB_CONNECT, FB_SHARE and TWITTER_SHARE get an action button that starts the
            // social step. Every other type shows the progress label instead, since its progress
            // comes from gameplay statistics.
            switch (MissionModel.MissionType)
            {
                case MissionType.FB_CONNECT:
                    StatusLabel.gameObject.SetActive(false); 
                    ActionButton.gameObject.SetActive(true);
                    ActionButtonLabel.text = LanguageManager.Instance.GetTextValue("Social.Connect");
                    ActionButton.onClick.Add(new EventDelegate(delegate
                    {
                        SocialController.Instance.FbLogin();
                    }));
                    break;

                case MissionType.FB_SHARE:
                    StatusLabel.gameObject.SetActive(false);
                    ActionButton.gameObject.SetActive(true);
                    ActionButtonLabel.text = LanguageManager.Instance.GetTextValue("Social.Share");
                    ActionButton.onClick.Add(new EventDelegate(delegate
                    {
                        SocialController.Instance.ShareFbLink();
                    }));
                    break;

                case MissionType.TWITTER_SHARE:
                    StatusLabel.gameObject.SetActive(false);
                    ActionButton.gameObject.SetActive(true);
                    ActionButtonLabel.text = LanguageManager.Instance.GetTextValue("Social.Tweet");
                    ActionButton.onClick.Add(new EventDelegate(delegate
                    {
                        SocialController.Instance.ShareTwitter();
                    }));
                    break;
                default:
                    StatusLabel.gameObject.SetActive(true);
                    ActionButton.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
