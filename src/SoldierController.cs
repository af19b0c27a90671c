using UnityEngine;

/// <summary>
/// The leader soldier of an <see cref="ArmyController"/>: it walks the army's route, and
/// SoldierCollision holds it while its army fights another one.
/// </summary>
public class SoldierController : MonoBehaviour
{
    public Transform cTransform { get; set; }

    /// <summary>
    /// Set when the leader meets an enemy army; the battle clears it for the army that survives.
    /// </summary>
    public bool SoldierCollision { get; set; }

    public void Init(Vector3 position)
    {
        cTransform = GetComponent<Transform>();
        cTransform.position = position;
    }
}
