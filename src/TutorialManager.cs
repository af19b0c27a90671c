/*
 * Drives a PlayMaker tutorial state machine from game events, only while level 0 is selected. Each
 * event first reads the machine's TutorialStep into a local copy. The game-start and game-end
 * events write the step and send "ShowTutorial" or "CloseTutorial", some after a one-second
 * LeanTween delay. Castle and attack events toggle the selected level's AttackAllowed so the
 * player can attack only when the current step expects it. Awake must run before HandleGameEvents,
 * because that is where the machine is fetched.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using HutongGames.PlayMaker;

/// <summary>
/// Handles the different tutorials according to the tutorial step.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// The PlayMakerFSM on this same GameObject, fetched once in Awake; every event handler reads
    /// and writes its variables.
    /// </summary>
    private PlayMakerFSM TutorialFSM;

    /// <summary>
    /// Local copy of the state machine's step, refreshed at the start of every handled event so the
    /// comparisons below use the current step.
    /// </summary>
    private int TutotialStep;

    // Use this for initialization
    private void Awake()
    {
        TutorialFSM = GetComponent<PlayMakerFSM>();
    }

    /// <summary>
    /// Handles the game events.
    /// </summary>
    /// <param name="type">Type.</param>
    public void HandleGameEvents(GameEventType type)
    {
        // Level id 0 is the only tutorial level; events from any other level are ignored entirely.
        if(Singleton<GameController>.Instance.SelectedLevelId == 0)
        {
            TutotialStep = TutorialFSM.FsmVariables.GetFsmInt("TutorialStep").Value;

            switch (type)
            {
                case GameEventType.GameStarted:
                    // Starting the level resets the machine to step 1, and the first tutorial
                    // appears one second later.
                    TutorialFSM.FsmVariables.GetFsmInt("TutorialStep").Value = 1;
                    TutotialStep = 1;
                LeanTween.delayedCall(1.0f, () => 
                        {
                            TutorialFSM.SendEvent("ShowTutorial");
                        });
                    break;
                case GameEventType.GameEnded:

                    // If a tutorial panel is still open, it is closed first and step 11 is shown
                    // one second later; otherwise step 12 is shown at once.
                    if (TutorialFSM.FsmVariables.GetFsmBool("isTutorialActive").Value)
                    {
                        TutorialFSM.SendEvent("CloseTutorial");
                        LeanTween.delayedCall(1.0f, () =>
                        {
                            TutorialFSM.FsmVariables.GetFsmInt("TutorialStep").Value = 11;
                            TutorialFSM.SendEvent("ShowTutorial");
                        });
                    }
                    else
                    {
                        TutorialFSM.FsmVariables.GetFsmInt("TutorialStep").Value = 12;
                        TutorialFSM.SendEvent("ShowTutorial");
                    }

                    // Raises the missions-done notification only when mission 10 exists in the
                    // profile and is not yet completed.
                    if (Singleton<GlobalController>.Instance.PlayerConf.PlayerMissions.ContainsKey(10) && !Singleton<GlobalController>.Instance.PlayerConf.PlayerMissions[10].IsCompleted)
                    {
                        Singleton<SocialController>.Instance.RaiseNotification(NQIconNotificationType.MissionsDone);
                    }

                    break;

                case GameEventType.CastleSelected:

                    // At step 4 any castle selection moves the tutorial on.
                    if (TutotialStep == 4)
                    {
                        TutorialFSM.SendEvent("ShowTutorial");
                    }

                    if (TutotialStep == 6)
                    {
                        // At step 6 attacking is allowed only with exactly two castles selected,
                        // and that selection also shows the next tutorial; one or three selected
                        // keeps attacks blocked.
                        if(Singleton<GameController>.Instance.HudInputController._CastleSelectionController.SelectedCastles.Count==2)
                        {
                            Singleton<GameController>.Instance.SelectedLevel.AttackAllowed = true;
                            TutorialFSM.SendEvent("ShowTutorial");
                        }
                        else
                        {
                            Singleton<GameController>.Instance.SelectedLevel.AttackAllowed = false;
                        }   
                    }

                    // Step 7 uses the same two-castle gate but shows nothing here; its next
                    // tutorial comes from the CastleCaptured case.
                    if (TutotialStep == 7)
                    {
                        if (Singleton<GameController>.Instance.HudInputController._CastleSelectionController.SelectedCastles.Count == 2)
                        {
                            Singleton<GameController>.Instance.SelectedLevel.AttackAllowed = true;
                        }
                        else
                        {
                            Singleton<GameController>.Instance.SelectedLevel.AttackAllowed = false;
                        }
                    }

                    break;

                case GameEventType.CastleCaptured:
                    // A capture at step 5 or 7 shows the next tutorial and re-opens attacks that
                    // AttackStarted closed.
                    if (TutotialStep == 5 || TutotialStep == 7)
                    {
                        TutorialFSM.SendEvent("ShowTutorial");
                        Singleton<GameController>.Instance.SelectedLevel.AttackAllowed = true;
                    }
                    break;

                case GameEventType.AttackStarted:
                    // Once an attack starts at step 5 or 7, further attacks are blocked until a
                    // castle is captured, so only one attack runs per step.
                    if (TutotialStep == 5)
                    {
                        Singleton<GameController>.Instance.SelectedLevel.AttackAllowed = false;
                    }
                    if (TutotialStep == 7)
                    {
                        Singleton<GameController>.Instance.SelectedLevel.AttackAllowed = false;
                    }
                    break;
            }
        }
    }
}
