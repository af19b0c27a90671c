using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An army on the field: soldiers of one owner marching from a castle to a target castle along a
/// <see cref="GameRoute"/> at the owner's speed stat. Its owner's SpawnedArmies counts it while it
/// lives.
/// </summary>
public class ArmyController : MonoBehaviour
{
    public PlayerController Owner { get; set; }
    public SoldierController Leader { get; set; }
    public CastleController Target { get; set; }
    public GameRoute Route { get; set; }
    public LevelController Level { get; set; }

    /// <summary>
    /// Leaders closer than this meet and fight.
    /// </summary>
    private const float CollisionDistance = 2f;

    private int Soldiers;

    /// <summary>
    /// Distance marched along the route.
    /// </summary>
    public float Travelled { get; private set; }
    private bool Despawned;
    // Armies met in a battle that neither side won; they pass each other afterwards.
    private readonly List<ArmyController> Undecided = new List<ArmyController>();

    public bool IsAlive => !Despawned;

    /// <summary>
    /// Creates an army of the owner under the level, at the start of the route.
    /// </summary>
    public static ArmyController Spawn(LevelController level, PlayerController owner, CastleController target, GameRoute route, int soldiers)
    {
        GameObject armyObject = new GameObject("Army");
        armyObject.transform.parent = level.transform;
        ArmyController army = armyObject.AddComponent<ArmyController>();
        army.Level = level;
        army.Owner = owner;
        army.Target = target;
        army.Route = route;
        army.Soldiers = soldiers;
        GameObject leaderObject = new GameObject("Leader");
        leaderObject.transform.parent = armyObject.transform;
        army.Leader = leaderObject.AddComponent<SoldierController>();
        army.Leader.Init(route.Route[0]);
        owner.SpawnedArmies++;
        level.Armies.Add(army);
        return army;
    }

    public int GetSoldiersNum()
    {
        return Soldiers;
    }

    /// <summary>
    /// Soldiers lost in a battle; an army left with none is removed.
    /// </summary>
    public void DespawnSoldiers(int amount)
    {
        Soldiers -= amount;
        if (Soldiers <= 0)
            ForceDespawn();
    }

    /// <summary>
    /// Removes the army from the field at once.
    /// </summary>
    public void ForceDespawn()
    {
        if (Despawned)
            return;
        Despawned = true;
        Soldiers = 0;
        Owner.SpawnedArmies--;
        Level.Armies.Remove(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Point of the route at a distance from its start.
    /// </summary>
    private Vector3 GetRoutePoint(float distance)
    {
        List<Vector3> points = Route.Route;
        for (int i = 0; i < points.Count - 1; i++)
        {
            float segment = Vector3.Distance(points[i], points[i + 1]);
            if (distance <= segment && segment > 0)
                return Vector3.Lerp(points[i], points[i + 1], distance / segment);
            distance -= segment;
        }
        return points[points.Count - 1];
    }

    /// <summary>
    /// Marches while the match runs; meets enemy armies on the way (both leaders stop and
    /// GameController.BattleSolver decides) and reaches the target castle at the end.
    /// </summary>
    void Update()
    {
        if (Despawned || GameController.Instance.GameState != GameState.Started)
            return;

        float step = GameController.Instance.GetPlayerStat(Owner.PlayerId, (int)PlayerStatsType.Speed) * Time.deltaTime;
        Travelled += step;
        Leader.cTransform.position = GetRoutePoint(Travelled);

        ArmyController enemy = FindEnemy(step);
        if (enemy != null)
        {
            Leader.SoldierCollision = true;
            enemy.Leader.SoldierCollision = true;
            GameController.Instance.BattleSolver(this, enemy);
            if (!Despawned && !enemy.Despawned)
            {
                // Neither side's net was at or below 0, so BattleSolver took no soldiers and
                // released neither leader: the fight is undecided and both march on.
                Undecided.Add(enemy);
                enemy.Undecided.Add(this);
                Leader.SoldierCollision = false;
                enemy.Leader.SoldierCollision = false;
            }
            return;
        }

        if (Travelled >= Route.RouteDistance)
        {
            Target.ArmyArrived(this);
            ForceDespawn();
        }
    }

    private ArmyController FindEnemy(float step)
    {
        float distance = Mathf.Max(CollisionDistance, step * 2f);
        for (int i = 0; i < Level.Armies.Count; i++)
        {
            ArmyController other = Level.Armies[i];
            if (other != this && !other.Despawned && other.Owner != Owner && !Undecided.Contains(other)
                && Vector3.Distance(other.Leader.cTransform.position, Leader.cTransform.position) <= distance)
            {
                return other;
            }
        }
        return null;
    }
}
