/*
 * Contracts for ground enemies: a parent lists its children, an enemy reports liveness and
 * position, and others expose one activation call.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IGroundEnemyParent{
			List<MonoBehaviour> ReturnChildList();
}

public interface IGroundEnemy {
			bool GetIsAlive();
		Vector3 GetPosition();

}
public interface IGroundBrainBug{
		void ActiveObject();
}

public interface IGroundFinalTentacles{
		void ActiveObject();
}

public interface IGroundBrokenEnemies{
		void SpawnOnlyObject();
}
