using System;
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow CSharp")]
public class CameraFollow : MonoBehaviour {
	// The target we are following
	public Transform target;
	// The distance in the x-z plane to the target
	public float distance = 0.2f;
	// the height we want the camera to be above the target
	public float height = 2.0f;
	/// <summary>
	/// Damping values are rates per second. Lerp clamps its factor, so once damping * deltaTime
	/// reaches 1 the camera snaps straight to the target.
	/// </summary>
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public Vector2 velocity;
	public float smoothTimeY;
	public float smoothTimeX;
	
	bool initialized;
	
	/// <summary>
	/// Following starts only after Init. StopFollow halts it but keeps target.
	/// </summary>
	public void Init(Transform t)
	{
		initialized = true;
		target = t;
	}
	
	public void StopFollow()
	{
		initialized = false;
	}

	void FixedUpdate() {
			if (!initialized || !target) {
				// Early out if we don't have a target
				return;
			}
		float posNoZ = Mathf.SmoothDamp(transform.position.x , target.position.x, ref velocity.x, smoothTimeX);
		
		float posNoY = Mathf.SmoothDamp(transform.position.y, target.position.y, ref velocity.y, smoothTimeY);
	}

	// Update is called once per frame
	void LateUpdate () {

		if (!target || !initialized) {
			// Early out if we don't have a target
			return;
		}

		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y;
		// Runs in LateUpdate so it reads the target's final position for this frame.
		float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		

		// Convert the angle into a rotation
		Quaternion curRot = Quaternion.Euler (0, currentRotationAngle, 0);


		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Offsetting along the damped angle makes the camera trail behind the target's facing with
		// a lag.
		transform.position -= curRot * Vector3.forward * distance;

		// Set the height of the camera
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

		// Always look at the target
		transform.LookAt (target);
	}
}
