/*
 * Bedbug shooting state that inherits MothShootingState unchanged, adding no members.
 */
using UnityEngine;

public class BedbugShootingState : MothShootingState
{

}
