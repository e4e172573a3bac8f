/*
 * Pushes non-kinematic rigidbodies that the CharacterController runs into, using a fixed downward
 * force when landing on them and the controller's velocity otherwise.
 */
using UnityEngine;

public class PushRigidbodys : MonoBehaviour {
	
	public float pushPower = 2.0f;
	public float weight = 6.0f;

	// Use this for initialization
	void Start () 
	{
        
    }
	
	// Update is called once per frame
	void Update () 
	{
        
    }
	
	void OnControllerColliderHit (ControllerColliderHit hit) 
	{
		Rigidbody body = hit.collider.attachedRigidbody;
		Vector3 force = Vector3.zero;
		
		if (body == null || body.isKinematic)
			return;

		if (hit.moveDirection.y < -0.3)
		{
			// Example: weight 6 gives (0, -0.5, 0) × 20 × 6 = (0, -60, 0), applied at the contact
			// point.
			force = new Vector3(0, -0.5f, 0) * 20 * weight;
		}
		else
		{
			force = hit.controller.velocity * pushPower;
		}
		
		body.AddForceAtPosition(force, hit.point);
	}
}
