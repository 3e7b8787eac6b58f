/*
 * Moves a unit toward opponents found by tag and briefly shows its second child as an attack. Init
 * hides that child and rolls a speed. While GameManager reports units on both sides, FixedUpdate
 * picks a target with FindClosest. Closer than 2 units, it starts AttackAnim with a small random
 * drift; otherwise it faces the target and moves forward. AttackAnim clears isAttacking after 0.1
 * s.
 */
using System;
using UnityEngine;
using System.Collections;

public class AIMovement : MonoBehaviour
{
	GameObject[] enemies;
	GameObject closestEnemy;
	GameObject[] closestFive;
	bool initialized;
	float speed;
	public bool isAttacking;

	public static AIMovement Instance;

	void Awake ()
	{
		Instance = this;
	}

	
	public void Init (float minSpeed, float maxSpeed, int playerNumber, int enemyNumber)
	{
		initialized = true;
		closestEnemy = null;
		closestFive = new GameObject[5];
		transform.GetChild(1).gameObject.SetActive(false);
		speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
	}

	void FixedUpdate ()
	{
		// If either count is zero, or Init has not run yet, this calls GameManager.KillGame on
		// every step.
		if (initialized && GameManager.Instance.enemyCount > 0 && GameManager.Instance.playerCount > 0) {
			closestEnemy = FindClosest ();
			
			if (Vector3.Distance(closestEnemy.transform.position, transform.position)<2 && !isAttacking) {
				transform.GetChild(1).gameObject.SetActive(true);
				isAttacking = true;
				GetComponent<Rigidbody>().velocity = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f),0f,UnityEngine.Random.Range(-0.5f, 0.5f));
				
				StartCoroutine ("AttackAnim");
			} else {
				transform.LookAt (closestEnemy.transform);
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (closestEnemy.transform.position - transform.position), 50 * Time.deltaTime);

				if (gameObject.transform.tag == "PlayerTeam") {
					GetComponent<Rigidbody> ().velocity = transform.forward * speed;
				} else {
					GetComponent<Rigidbody> ().velocity = transform.forward * speed;
				}
			}
		} else {
			GameManager.Instance.KillGame ();
		}
	}

	GameObject FindClosest ()
	{
		if (gameObject.transform.tag == "PlayerTeam") {
			enemies = GameObject.FindGameObjectsWithTag ("EnemyTeam");
		} else {
			enemies = GameObject.FindGameObjectsWithTag ("PlayerTeam");
		}

		// Fills closestFive nearest first: pass i takes the nearest opponent that is not already
		// in slots 0 to i-1.
		for (int i = 0; i < 5; i++) {
			float distance = Mathf.Infinity;
			Vector3 position = transform.position;
		
			foreach (GameObject go in enemies) {
		
				Vector3 diff = go.transform.position - position;
				float curDistance = diff.sqrMagnitude;
			
				if (curDistance < distance) {
					if (Array.IndexOf (closestFive, go, 0, i) >= 0) {
						continue;
					}
				
					closestFive [i] = go;
					distance = curDistance;
				
				}
			}
		}
		// The integer Random.Range excludes its upper bound. With five or more opponents the pick
		// comes from slots 0 to 3, with 2 opponents from slots 0 to 1, and with 1 opponent it is
		// slot 0.
		int rand = UnityEngine.Random.Range (0, Math.Min (4, enemies.Length));
		return closestFive [rand];
      
	}

	System.Collections.IEnumerator AttackAnim ()
	{
		
			// The attack child stays visible for 0.1 s; the final 2 s wait only delays the end of
			// the coroutine.
			yield return new WaitForSeconds (0.1f);
			isAttacking = false;
			transform.GetChild(1).gameObject.SetActive(false);
			yield return new WaitForSeconds (2f);
		
	}
}
