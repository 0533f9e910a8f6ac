/*
 * Spins this object's transform about its local forward axis at speed degrees per second;
 * togglePauseRotation pauses or resumes the spin.
 */
using UnityEngine;

public class CubeRotator : MonoBehaviour
{
	private Transform cube;
	public float speed = 15f;
	private bool shouldRotate = true;

	private void Start()
	{
		cube = GetComponent<Transform>();
	}

	private void Update()
	{
		// rotate our cube
		if( shouldRotate )
			cube.Rotate( Vector3.forward, Time.deltaTime * speed );
	}


	public void togglePauseRotation()
	{
		Debug.Log("toggle pause");
		shouldRotate = !shouldRotate;
	}

}
