/*
 * Steers an AI unit of either army toward a member of its target list and fires its weapon when in
 * range. Init stores the stats, sets up the weapon with damage, fire rate and hostile, and keeps
 * the caller's list by reference; FixedUpdate does nothing before Init. Each step it stops the
 * body and picks a new target if the old one is gone or a random 0.2 s to timeToNext delay has
 * passed. It then turns toward the target and either attacks or moves forward.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : Character
{
	bool initialized;

	public float rotationSpeed = 1.0f;
	public float movementSpeed;
	public float damage;
	public float fireRate;
	
	/// <summary>
	/// This is compared with a squared distance, so 40 means about 6.3 units of real distance.
	/// </summary>
	public float attackRange = 40f;
	
	List<Transform> playerTeam;
	List<Transform> tempList;

	public WeaponControl weapon;
	
	Rigidbody rigidBody;
	
	Transform closestPlayer;
	public CHARTYPE hostile;
	
	
	float timeToFindNext;
	public float timeToNext = 3.0f;
	
	void Awake()
	{
		rigidBody = GetComponent<Rigidbody>();
		tempList = new List<Transform>();
	}
	
	public void Init(float h, float mS, float d, float f, List<Transform> l)
	{
		health = h;
		movementSpeed = mS;
		damage = d;
		fireRate = f;

		weapon.Init (damage, fireRate, hostile);
		playerTeam = l;
		
		closestPlayer = null;
		timeToFindNext = Time.time;
		initialized = true;
	}
	
	void FixedUpdate()
	{
		if (initialized && playerTeam.Count > 0) {
			
			// Velocity is cleared each step so an attacking unit stands still; only the
			// out-of-range branch sets it again.
			rigidBody.velocity = Vector3.zero;
			
			if (closestPlayer == null || Time.time > timeToFindNext) {
				closestPlayer = ClosestPlayerTeamMember ();
				if (closestPlayer == null) {
					return;
				}
				timeToFindNext = Time.time + UnityEngine.Random.Range (0.2f,timeToNext);
			}
			var lookPos = closestPlayer.position - transform.position;
			
			var rotation = Quaternion.LookRotation(lookPos);
			// rotationSpeed is in degrees per second and caps how far the unit turns each step.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
			
			if (DistanceToMe (closestPlayer.position) < attackRange) {
				Attack (closestPlayer);
			} else {
				rigidBody.velocity = transform.forward * movementSpeed;
			}
		}
	}
	
	void Attack(Transform t)
	{	
		weapon.Attack ();
	}
	
	Transform ClosestPlayerTeamMember(int num = 5)
	{
		
		if (playerTeam.Count == 0) {
			return null;
		}
		tempList.Clear ();
		//First Copy The List
		for (int i = 0; i < playerTeam.Count; i ++) {
			if (playerTeam[i] != null)
			{
				tempList.Add (playerTeam[i]);		
			}
		}
		
		if (tempList.Count == 0) {
			return null;
		}
		
		
		//Then Sort The List Based On Distance	
		tempList.Sort((t1, t2) => DistanceToMe(t1.position).CompareTo(DistanceToMe(t2.position)));
		
		
		// The integer Random.Range excludes max. With 10 live targets and num 5 the index is 0 to
		// 4, and with 3 targets max is 2, so the index is 0 or 1. With 1 target max is 0 and
		// Range(0, 0) returns 0.
		int max = (num >= tempList.Count)? (tempList.Count - 1) : num;
		int index = UnityEngine.Random.Range (0, max);
		
		
		//Then Pick A Random Element From The List
		return tempList[index];
	}
	
	float DistanceToMe(Vector3 pos)
	{
		return (transform.position - pos).sqrMagnitude;
	}
}
