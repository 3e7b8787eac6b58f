/*
 * Tracks a unit's health. When health drops to zero or below, it lowers the matching team count in
 * GameManager and destroys the unit. Awake caches PlayerManager or AIMovement depending on the
 * object's tag.
 */
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
	AIMovement enemyAttackDetails;
	PlayerManager playerAttackDetails;

	public int health;
	int damage;
	int playerHealth;
	int playerDamage;


	void Awake ()
	{
		if (gameObject.tag == "PlayerKaDanda") {
			playerAttackDetails = gameObject.GetComponent<PlayerManager> ();
		} else {
			enemyAttackDetails = gameObject.GetComponent<AIMovement> ();
		}
	}
    
	void FixedUpdate ()
	{
		if (health <= 0) {
			if (gameObject.tag == "PlayerTeam") {
				GameManager.Instance.playerCount--;
			} else {
				GameManager.Instance.enemyCount--;
			}
			Destroy (gameObject);
		}
	}
    

	void OnTriggerEnter (Collider hit)
	{
		if (enemyAttackDetails.isAttacking && (gameObject.tag == "EnemyTeam") && hit.gameObject.tag != "EnemyTeam") {
           }
	}
    
}
