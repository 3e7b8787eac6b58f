/*
 * Sets up a battle in Awake. It spawns the player at (-20, 0, 0), a column of teammates at x = -22
 * and enemies at x = 22, spread along z from -23. It then initialises every EnemyController with
 * fixed stats and the opposing list. playerCount covers the player plus teammates and enemyCount
 * the enemies; other scripts read and lower them through the static Instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleGround
{
	public float arenaWidthX;
	public float arenaWidthZ;
}

[System.Serializable]
public class BattleConfig{
	public int playerCount;
	public int enemyCount;

	public float playerSpeed;
	public int playerHealth;
	public int playerDamage;

	public float[] AIspeed;
	public int[] AIhealth;
	public int[] AIdamage;
}

public class GameManager : MonoBehaviour
{
	public GameObject player;
	public GameObject playerTeam;
	public GameObject enemyTeam;
	Vector3 playerPos;

	float tempPosZ;

	public BattleConfig battleConfig;
	public int playerCount;
	public int enemyCount;
	public BattleGround battleGround;

	public static GameManager Instance;
	public GameObject mainCamera;	

	void Awake ()
	{
		Instance = this;
		// The +1 counts the player on top of the configured teammates.
		playerCount = battleConfig.playerCount + 1;
		enemyCount = battleConfig.enemyCount;

		List<Transform> playerList = new List<Transform> ();
		List<Transform> enemyList = new List<Transform> ();


		//The player controlling the whole army
		playerPos = new Vector3 (-20, 0, 0);
		GameObject thePlayer = Instantiate (player, playerPos, Quaternion.Euler (0, 90f, 0));
		PlayerController controller = thePlayer.GetComponent<PlayerController>();
		// The player's fire rate is fixed at 0.5 here rather than taken from battleConfig.
		controller.Init (battleConfig.playerSpeed,battleConfig.playerHealth,battleConfig.playerDamage,0.5f);
		playerList.Add (controller.transform);
		
		
		
		tempPosZ = -23;
		for (int i = 1; i <= battleConfig.playerCount; i++) {
            
			GameObject pTeamMember = Instantiate (playerTeam, new Vector3 (-22, 0, tempPosZ), Quaternion.Euler (0, 90f, 0));
			
			pTeamMember.name = "player" + i;
			// Spacing is arenaWidthX divided by the count: a width of 46 with 4 teammates gives z
			// = -23, -11.5, 0 and 11.5. A count of 0 skips the loop, so the division never runs.
			tempPosZ += battleGround.arenaWidthX / battleConfig.playerCount;

			playerList.Add (pTeamMember.transform);
		}
		
		//The enemies being spawned at right hand
		tempPosZ = -23;
		for (int i = 1; i <= battleConfig.enemyCount; i++) {
			GameObject eTeamMember = Instantiate (enemyTeam, new Vector3 (22, 0, tempPosZ), Quaternion.Euler (0, 270f, 0));
			eTeamMember.name = "enemy" + i;
			
			EnemyController eController = eTeamMember.GetComponent<EnemyController> ();

			tempPosZ += battleGround.arenaWidthX / battleConfig.enemyCount;
			enemyList.Add (eTeamMember.transform);
		}
		
		for (int i = 0; i < enemyList.Count; i ++) {
			// Every enemy gets health 5, speed 10, damage 2 and fire rate 1, with the player list,
			// player included, as its targets.
			enemyList[i].GetComponent<EnemyController>().Init (5, 10, 2, 1, playerList);
		}
		
		for (int i = 0; i < playerList.Count; i ++) {
			// The player and any teammate without an EnemyController are skipped.
			EnemyController e = playerList[i].GetComponent<EnemyController>();
			if (e != null)
			{
				e.Init (5, 10, 2, 1, enemyList);
			}
		}
	}
	
	public void KillGame()
	{
		
	}
	
	public void ResetGame()
	{
		
	}
}
