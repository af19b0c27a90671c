// Stand-in for Stan's Assets' Android rate-the-app dialog (AndroidRateUsPopUp, AndroidDialogResult), written from this
// project's callers: Create prints the dialog and the player's answer comes on a later frame, taken from the setting
// GAME_RATE_ANSWER (RATED, REMIND or DECLINED; REMIND when unset).
using System;
using UnityEngine;

public enum AndroidDialogResult { RATED, REMIND, DECLINED }

public class AndroidRateUsPopUp : MonoBehaviour
{
    public event Action<AndroidDialogResult> ActionComplete = delegate { };

    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        AndroidRateUsPopUp popup = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
        Debug.Log("[rate popup] " + title + ": " + message + " (" + url + ")");
        popup.Invoke("Answer", 0f);
        return popup;
    }

    private void Answer()
    {
        AndroidDialogResult answer;
        if (!Enum.TryParse(Environment.GetEnvironmentVariable("GAME_RATE_ANSWER"), true, out answer))
        {
            answer = AndroidDialogResult.REMIND;
        }
        Debug.Log("[rate popup] answer " + answer);
        ActionComplete(answer);
        Destroy(gameObject);
    }
}
