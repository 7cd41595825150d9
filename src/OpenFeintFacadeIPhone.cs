/*
 * Declares a class with no base type and no members.
 */
using UnityEngine;

public class OpenFeintFacadeIPhone{
}
