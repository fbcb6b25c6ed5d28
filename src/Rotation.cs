/*
 * Spins the object every frame about RotationDirection at RotationSpeed degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour {

	public Vector3 RotationDirection;
	public float RotationSpeed;

	void Update () {
		transform.Rotate(RotationDirection.normalized * RotationSpeed * Time.deltaTime);
	}
}
