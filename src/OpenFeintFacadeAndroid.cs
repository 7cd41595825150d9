/*
 * Declares a subclass of OpenFeintFacade that adds no members.
 */
using UnityEngine;

public class OpenFeintFacadeAndroid : OpenFeintFacade{
	
	
	
}
