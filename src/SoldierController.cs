using UnityEngine;

/// <summary>
/// The leader soldier of an <see cref="ArmyController"/>: it walks the army's route, and
/// SoldierCollision holds it while its army fights another one.
/// </summary>
public class SoldierController : MonoBehaviour
{
    public Transform cTransform { get; set; }
    public ArmyController Army { get; set; }
    public SkinnedMeshRenderer Body { get; set; }

    /// <summary>
    /// Set when the leader meets an enemy army; the battle clears it for the army that survives.
    /// </summary>
    public bool SoldierCollision { get; set; }

    public void Init(ArmyController army, Vector3 position)
    {
        Army = army;
        cTransform = GetComponent<Transform>();
        cTransform.position = position;
        SoldierCollision = false;
        if (Body == null)
            Body = gameObject.AddComponent<SkinnedMeshRenderer>();
        Body.material = GameController.Instance.GetSoldierMat(army.Owner);
    }
}
