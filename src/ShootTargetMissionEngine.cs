/*
 * Uses the collect engine's behaviour unchanged under its own type.
 */
using UnityEngine;

public class ShootTargetMissionEngine : EigMision1Engine {
}
