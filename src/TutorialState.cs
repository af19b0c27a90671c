using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;

/// <summary>
/// Behaviour with no logic of its own; its lifecycle methods are empty.
/// </summary>
public class TutorialState : MonoBehaviour
{

    public TutorialState()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

}
