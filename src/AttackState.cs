using UnityEngine;

/// <summary>
/// Values of EnemyController.atckState; every enemy starts in NormalMove.
/// </summary>
public class AttackState {
	public const int NormalMove = 0;
}
