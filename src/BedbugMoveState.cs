/*
 * Bedbug movement state that adds nothing to the FleaMoveState it inherits.
 */
using UnityEngine;

public class BedbugMoveState : FleaMoveState
{

}
