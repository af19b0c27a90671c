using System;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PlayerController {

    public PlayerController() {
        PlayerGameStats = new GameStatistics();
        SpawnedArmies = 0;
        IsAlive = true;
        IsAiActive = false;
        AttackingCastles = new List<CastleController>();
    }

    /// <summary>
    /// Player type
    /// </summary>
    public PlayerType PlayerType;
    /// <summary>
    /// Player stats
    /// </summary>
    public PlayerStats PlayerStats { get; set; }
    /// <summary>
    /// Player stats at current game
    /// </summary>
    public GameStatistics PlayerGameStats { get; set; }
    /// <summary>
    /// Player Id
    /// </summary>
    public Guid PlayerId;
    /// <summary>
    /// Number of armies spawned in game
    /// </summary>
    public int SpawnedArmies { get; set; }
    /// <summary>
    /// Castle in which player wa occupied at start
    /// </summary>
    public int StartCastle;
    /// <summary>
    /// Number of owned castles during game
    /// </summary>
    public int OwnedCastles { get; set; }
    /// <summary>
    /// Is player alive
    /// </summary>
    public bool IsAlive { get; set; }
    /// <summary>
    /// Is Ai active
    /// </summary>
    public bool IsAiActive { get; set; }
    private float DefWaitTime;
    private float cDefWaitTime;
    private float AttackWaitTime;
    private float cAttackWaitTime;
    private List<CastleController> AttackingCastles;

    /// <summary>
    /// Returns is player real player
    /// </summary>
    public bool RealPlayer => PlayerType == PlayerType.Player;

    /// <summary>
    /// Returns is player AI
    /// </summary>
    public bool IsAi => PlayerType == PlayerType.Ai;

    /// <summary>
    /// Custom Update method for ai logic
    /// </summary>
    public void CustomUpdate() {
        if (Singleton<GameController>.Instance.GameState == GameState.Started && IsAlive && IsAiActive) {
            cDefWaitTime -= Time.deltaTime;
            cAttackWaitTime -= Time.deltaTime;
            // Each countdown runs down by frame time and, on expiry, resets to the full period, so
            // any overshoot past zero is dropped and the action runs at most once per frame.
            if (cAttackWaitTime < 0) {
                cAttackWaitTime = AttackWaitTime;
                PlayerAttack();
            }
            if (cDefWaitTime < 0) {
                cDefWaitTime = DefWaitTime;
                PlayerDefence();
            }
        }
    }

    /// <summary>
    /// Set's player as ai with defined waiting factor
    /// </summary>
    /// <param name="DefTime"></param>
    /// <param name="AttackTime"></param>
    public void setAsAI(float DefTime, float AttackTime) {
        IsAiActive = true;
        DefWaitTime = DefTime;
        // The countdowns start at the full period, so the first defence or attack comes one whole
        // period after this call, not at once.
        cDefWaitTime = DefWaitTime;
        AttackWaitTime = AttackTime;
        cAttackWaitTime = AttackWaitTime;
    }

    /// <summary>
    /// Returns game color
    /// </summary>
    public GameColor GetColor() {
        return (GameColor)PlayerStats.Color;
    }

    /// <summary>
    /// Ai player attack logic
    /// </summary>
    private void PlayerAttack() {
		if(Singleton<GameController>.Instance.GameState != GameState.Started || !IsAlive){
			return;
		}
		var castles = Singleton<GameController>.Instance.SelectedLevel.GetCastleControllers(PlayerId);
		var attackedCastles = Singleton<GameController>.Instance.SelectedLevel.GetNotOwnedCastleControllers(PlayerId);
		if(attackedCastles.Count == 0 || castles.Count == 0){
			return;
		}
        SortCastlesByArmy(castles);
        // Targets are ordered by distance from castles[0], which after the ascending sort is the
        // owned castle with the fewest soldiers.
        SortCastlesByDistance(castles[0], attackedCastles);
        var currentArmy = 0f;
		int attacking = 0;

        for(int j = 0; j < castles.Count; j++){
            // Each castle counts at half its soldiers; castles with 10 and 20 soldiers give a
            // total strength of 15.
            currentArmy += castles[j].Soldiers / 2f;
        }

		for (int i = 0; i < attackedCastles.Count; i++) {
			// The target's strength is randomised between 0.3 and 1.1 of its soldiers, so 20
			// soldiers give anywhere from 6 to 22.
			float army = attackedCastles[i].Soldiers * Random.Range(0.3f, 1.1f);
			float castlesArmy = 0f;
			// The loop stops at the first target too strong for the remaining strength, so farther
			// targets are never tried.
			if (currentArmy < army) {
				break;
			}
			// Each target gets a fresh list, so every StartAttack call receives its own list of
			// castles.
			AttackingCastles = new List<CastleController>();
			// The attacking index is not reset between targets, so each owned castle joins at most
			// one attack per call, taken weakest first.
			for (; attacking < castles.Count; attacking++) {
				if (castlesArmy < army) {
					castlesArmy += castles[attacking].Soldiers / 2f;
					AttackingCastles.Add(castles[attacking]);
					if (castlesArmy >= army) {
						Singleton<GameController>.Instance.SelectedLevel.StartAttack(this, attackedCastles[i], AttackingCastles);
						// The committed strength is subtracted so that later targets are compared
						// only against what is left.
						currentArmy -= castlesArmy;
						attacking++;
						break;
					}

				}
			}
		}
		AttackingCastles.Clear();

    }

    /// <summary>
    /// Ai player defence logic
    /// </summary>
    private void PlayerDefence() {
		if(Singleton<GameController>.Instance.GameState != GameState.Started || !IsAlive)
			return;
		var castles = Singleton<GameController>.Instance.SelectedLevel.GetCastleControllers(PlayerId);
		if(castles.Count == 0)
			return;
        SortCastlesByArmy(castles);
        var lowestArmyCastle = castles[0];
        var highestArmyCastle = castles[castles.Count - 1];
        
        // Troops move only when the weakest castle holds exactly its capacity, and they go from
        // that castle to the one with the most soldiers.
        if(lowestArmyCastle.Soldiers == lowestArmyCastle.CastleModel.SoldiersCapacity)
            Singleton<GameController>.Instance.SelectedLevel.StartAttack(this, highestArmyCastle, new List<CastleController>(1){lowestArmyCastle});
    }

    /// <summary>
    /// Sorts castles by distance from castle
    /// </summary>
    /// <param name="fromCastle">Castle</param>
    /// <param name="castles">Casltes to sort</param>
    private void SortCastlesByDistance(CastleController fromCastle, List<CastleController> castles) {
        castles.Sort(delegate (CastleController unit1, CastleController unit2) {
            return Singleton<GameController>.Instance.SelectedLevel.GetCastleDistance(fromCastle, unit1).CompareTo(Singleton<GameController>.Instance.SelectedLevel.GetCastleDistance(fromCastle, unit2));
        });
    }

    /// <summary>
    /// Sorts castles by soldiers amount
    /// </summary>
    /// <param name="castles">Castles to sort</param>
    private void SortCastlesByArmy(List<CastleController> castles) {
        castles.Sort(delegate (CastleController unit1, CastleController unit2) {
            // Ascending order, so index 0 holds the fewest soldiers and the last index holds the
            // most.
            return unit1.Soldiers.CompareTo(unit2.Soldiers);
        });
    }
}
