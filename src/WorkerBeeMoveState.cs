/*
 * Adds nothing to EnemyMoveBaseState; WorkerBeeAi looks it up by this type.
 */
using UnityEngine;

public class WorkerBeeMoveState : EnemyMoveBaseState {
}
