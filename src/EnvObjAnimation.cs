/*
 * Inspector pairing of an environment object with its particle effect objects, indexed by effect
 * type.
 */
using UnityEngine;

[System.Serializable] 
public class EnvObjAnimation {
	public GameObject envObj;
	public GameObject[] bundleEff;
}
