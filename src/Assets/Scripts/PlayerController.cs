/*
 * Drives the player's unit from keyboard and mouse once Init has supplied its stats and set up its
 * weapon. Each FixedUpdate clears the velocity, so the unit moves only while a move key is held.
 * A/D or the arrows turn it about y, and Space or the left mouse button fires through the weapon.
 */
using UnityEngine;

public class PlayerController : Character
{
	public float rotationSpeed;
	public float movementSpeed;
	public float damage;
	public float fireRate;
	
	
	Transform playerTransform;
	Rigidbody playerBody;
	
	public WeaponControl weapon;
	
	bool initialized;
	public CHARTYPE hostile;

	void Awake ()
	{
		playerTransform = GetComponent<Transform> ();
		playerBody = GetComponent<Rigidbody> ();
		initialized = false;
		
		
		// Marks the player as a Friend for any code that reads charType.
		charType = CHARTYPE.Friend;
	}
	
	public void Init (float playerSpeed, float playerHealth, float playerDamage, float fire)
	{
		initialized = true;
		rotationSpeed = rotationSpeed;
		movementSpeed = playerSpeed;
		health = playerHealth;
		damage = playerDamage;
		fireRate = fire;

		weapon.Init (damage, fireRate, hostile);
	}

	void FixedUpdate ()
	{
		if (initialized) {
			playerBody.velocity = Vector3.zero;
			
			// W takes priority over S when both are held, and A takes priority over D.
			if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow)) {
				// The speed is multiplied by the fixed timestep, so with a 0.02 s step a
				// movementSpeed of 100 gives a velocity of 2 units per second.
				playerBody.velocity = transform.forward * movementSpeed * Time.deltaTime;
			} else if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow)) {
				playerBody.velocity = transform.forward * -movementSpeed * Time.deltaTime;
			}

			if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow)) {
				playerTransform.Rotate (Vector3.up * -rotationSpeed * Time.deltaTime);
			} else if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow)) {
				playerTransform.Rotate (Vector3.up * rotationSpeed * Time.deltaTime);
			}

			if (Input.GetKey (KeyCode.Space) || Input.GetMouseButton (0)) {
				weapon.Attack ();
			}
		}
	}
}
