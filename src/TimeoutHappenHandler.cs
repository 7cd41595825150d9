/*
 * Parameterless delegate returning an IEnumerator, so targets can be iterator methods using yield.
 */
using System.Collections;

public delegate IEnumerator TimeoutHappenHandler();
