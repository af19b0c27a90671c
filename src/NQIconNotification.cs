/*
 * Pulses a mark sprite when SocialController broadcasts a notification type listed in
 * IconNotificationTypes. Clicking the optional trigger button hides it. While pulsing, Update
 * eases the mark's alpha toward a target that flips between 0 and 1.
 */
using UnityEngine;

public class NQIconNotification : MonoBehaviour
{
    public UISprite mark;
    public UIButton triggerDownButton;
    public NQIconNotificationType [] IconNotificationTypes;
    private float markPulseTargetAlpha;
    public float markPulseSpeed = 5f;
    private bool markPulse = true;

    void OnEnable()
    {
        SocialController.DoShowNotification += ShowNotification;
    }

    void OnDisable()
    {
        SocialController.DoShowNotification -= ShowNotification;
    }

    void Start () {
        if (triggerDownButton != null)
        {
            triggerDownButton.onClick.Add(new EventDelegate(delegate
            {
                HideNotification();
            }));
        }

        // Start runs after OnEnable, so a notification received between the two is cleared here.
        markPulse = false;
        mark.alpha = 0;
        markPulseTargetAlpha = 0;
    }

    public void ShowNotification(NQIconNotificationType type)
    {
        for (int i = 0; i < IconNotificationTypes.Length;i++)
        {
            if (IconNotificationTypes[i] == type)
            {
                SetMarkPulse(true);
                break;
            }
        }
    }

    public void HideNotification()
    {
        SetMarkPulse(false);
    }

    void Update () {
        if (markPulse && mark != null)
        {
            // Each frame closes part of the gap: at 60 fps and speed 5, about 8%. Because the
            // alpha never quite reaches its target, the 0.01 and 0.99 thresholds flip it.
            mark.alpha = Mathf.Lerp(mark.alpha, markPulseTargetAlpha, Time.deltaTime * markPulseSpeed);

            if (mark.alpha <= 0.01f)
            {
                markPulseTargetAlpha = 1;
            }
            else if (mark.alpha >= 0.99f)
            {
                markPulseTargetAlpha = 0;
            }
        }
    }

    public void SetMarkPulse(bool enable)
    {
        markPulse = enable;

        // Enabling keeps the current alpha and target, so from alpha 0 the first frame sets the
        // target to 1.
        if (!enable && mark != null)
        {
            mark.alpha = 0;
            markPulseTargetAlpha = 0;
        }
    }
}
