/*
 * Adds nothing to UISoundEffectManager; MainMenuButton finds it by this type.
 */
using Assets.Utilities;
using UnityEngine;

public class MainMenuSFXManager : UISoundEffectManager {}
