/*
 * Runs one battle round. StartBattle resets the arena and shows a briefing over the back panel,
 * then spawns allies, the player and enemies and gives each side's controllers the opposing list.
 * Update watches for the player's destruction, which is a loss, or for every enemy destroyed,
 * which is a win. EndBattle then fades in the result and hands control back to StateManager.
 * CharacterData and BattleData hold stat ranges and head counts set in the inspector, and
 * playerList and enemyList are passed by reference to every spawned controller as its targets.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class CharacterData{
	public float minSpeed;
	public float maxSpeed;
	public float rotationSpeed;
	
	public float minHealth;
	public float maxHealth;
	
	public float minDamage;
	public float maxDamage;
	
	public float fireRate;
}

[System.Serializable]
public class BattleData {
	public int totalEnemies;
	public int totalAllies;
	
	public int people;
	/// <summary>
	/// Negative means people joined and positive means people left, as the message built in
	/// StartBattle shows.
	/// </summary>
	public int change;
	
	public CharacterData enemyData;
	public CharacterData allyData;
}


public class BattleManager : MonoBehaviour {
	
	
	public GameObject enemy;
	public GameObject ally;
	public GameObject parent;
	public GameObject platform;
	public GameObject player;
	public CameraFollow camera;
	public BattleCanvas canvas;
	public float maxRange = 20f;
	
	List<Transform> playerList;
	List<Transform> enemyList;
	public BattleData config;
	public BattleData defaultConfig;
	public CharacterData playerData;
	public CharacterData alliesData;
	public CharacterData enemiesData;
	bool startedBattle;
	public Text message;
	public Image backPanel;
	
	public string WinMessage = "VICTORY!";
	public string LoseMessage = "DEFEAT!";
	private GameObject newPlayer;
	
	void Awake()
	{
		playerList = new List<Transform>();
		enemyList = new List<Transform>();
		Reset ();
	}
	
	/// <summary>
	/// A null cfg falls back to defaultConfig. Reset runs first to clear a previous battle and
	/// deactivate this object, which is why it is re-enabled a few lines later.
	/// </summary>
	public void StartBattle(BattleData cfg = null)
	{
		Reset ();
		
		platform.SetActive (false);
		parent.SetActive (true);
		
		gameObject.SetActive (true);
		
		canvas.StartNoise ();
		
		if (cfg == null) {
			//Setting up the data not initalized
			config = defaultConfig;
		} else {
			config = cfg;
		}
		
		backPanel.color = new Color (backPanel.color.r, backPanel.color.g, backPanel.color.b, 1.0f);
		
		// Example: change = -3 gives "3  people joined your army..." and change = 2 gives "2 left
		// your army...". Zero takes the second branch.
		string message1 = (config.change < 0 ? (-1 * config.change) + "  people joined your army after the sacrifice.":config.change + " left your army for displeasing the gods.");
		message1 += "\n\n WASD to move | SPACE/Click to Attack";
		message.text = message1;
		Sequence echo1 = DOTween.Sequence();
		echo1.Append (backPanel.DOFade (1.0f, 0.5f));
		echo1.Append (message.DOFade (1.0f, 0.5f));
		echo1.AppendInterval(2.0f);
		echo1.Append(message.DOFade (0.0f, 0.25f));
		// This runs about 3.25 s in (0.5 + 0.5 + 2 + 0.25), after the text has faded out but
		// before the panel fades, so units spawn behind an opaque panel.
		echo1.AppendCallback (()=>{
			platform.SetActive(true);
			StartRealBattle();
		});
		echo1.Append (backPanel.DOFade (0.0f, 0.5f));
	}
	
	void StartRealBattle()
	{	
		//Spawning Allies
		for (int i = 0; i < config.totalAllies; i++) {
			// Allies spawn at a random x and z within ±maxRange on y = 0, all turned 90° about y.
			GameObject m1 = Instantiate (ally, new Vector3 (UnityEngine.Random.Range (-maxRange, maxRange), 0f, UnityEngine.Random.Range (-maxRange, maxRange)), Quaternion.Euler(0f,90f,0f));
			m1.transform.parent = transform;
			playerList.Add (m1.transform);
		}
		
		//Spawning Player
		newPlayer = Instantiate (player, Vector3.zero, Quaternion.Euler(0f,90f,0f));
		// The player takes the max values from playerData instead of random rolls.
		newPlayer.GetComponent<PlayerController>().Init (playerData.maxSpeed, playerData.maxHealth, playerData.maxDamage, playerData.fireRate);
		playerList.Add(newPlayer.transform);
		
		
		camera.Init(newPlayer.transform);
		
		//Spawning Enemies
		for (int i = 0; i < config.totalEnemies; i++) {
			GameObject m1 = Instantiate (enemy, new Vector3 (UnityEngine.Random.Range (-maxRange,maxRange), 0f, UnityEngine.Random.Range (-maxRange,maxRange)), Quaternion.Euler(0f,90f,0f));
			m1.transform.parent = transform;
			enemyList.Add (m1.transform);
		}
		
		for (int i = 0; i < playerList.Count; i++) {
			
			// playerList also holds the player, and this null check skips any entry without an
			// EnemyController, so only allies are set up here.
			EnemyController e = playerList[i].GetComponent<EnemyController>();
			if ((e)!=null)
			{	
				// Health is fixed at the max, while speed and damage are rolled per unit between
				// min and max. Allies get the live enemyList as their targets.
				e.Init (alliesData.maxHealth,UnityEngine.Random.Range (alliesData.minSpeed, alliesData.maxSpeed), UnityEngine.Random.Range (alliesData.minDamage, alliesData.maxDamage), alliesData.fireRate, enemyList);
			}
		}
		
		for (int i = 0; i < enemyList.Count; i++) {
			
			// Enemies get playerList as their targets, and that list includes the player.
			enemyList[i].GetComponent<EnemyController>().Init (enemiesData.maxHealth, UnityEngine.Random.Range (enemiesData.minSpeed, enemiesData.maxSpeed), UnityEngine.Random.Range (enemiesData.minDamage, enemiesData.maxDamage), enemiesData.fireRate, playerList);
		}
		
		// This is set last, so Update checks for an outcome only after both lists are filled.
		startedBattle = true;
	}
	
	void Update ()
	{
		if (startedBattle)
		{
			// A destroyed Unity object compares equal to null, so a killed player ends the battle
			// as a loss.
			if (newPlayer == null){
				EndBattle(false);
			} else {
				int max = enemyList.Count;
				int count = 0;
				for (int i = 0; i < max; i ++) {
					if (enemyList[i] == null) {
						count ++;
					}
				}
				
				// The battle is won when every enemy entry is destroyed. With totalEnemies = 0,
				// max and count are both 0, so the first Update already counts as a win.
				if (count == max) {
					EndBattle (true);	
				}
			}
		}
	}
	
	void EndBattle(bool won)
	{
		Sequence seq = DOTween.Sequence();
		seq.Append (backPanel.DOFade (1.0f, 1f));
		seq.AppendInterval(1f);
		
		
		
		if (won)
			message.text = WinMessage;
		else
			message.text = LoseMessage;
		
		seq.Append (message.DOFade (1.0f, 0.5f));
		seq.AppendInterval (2f);
		
		
		seq.AppendCallback(()=>{
			parent.SetActive(false);
			StateManager.instance.EndBattle(won);
		});
		
		// Clearing the flag and deactivating this object stop Update, so EndBattle is not called
		// again. Leftover units are removed by the next Reset.
		startedBattle = false;
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Also called from Awake, so message, camera, panel, parent and platform must be assigned
	/// before any battle. Units already destroyed are skipped by the null checks, the rest are
	/// destroyed, and the same List objects are emptied for reuse.
	/// </summary>
	void Reset()
	{
		startedBattle = false;
		message.DOFade (0f, 0.1f);
		
		gameObject.SetActive(false);
		
		for (int i = 0; i < playerList.Count; i++) {
			if (playerList[i] != null)
			{
				Destroy (playerList[i].gameObject);
			}
		}
		playerList.Clear();
		
		
		for (int i = 0; i < enemyList.Count; i++) {
			if (enemyList[i] != null)
			{
				Destroy (enemyList[i].gameObject);
			}
		}
		enemyList.Clear();
		
		
		camera.StopFollow();
		parent.SetActive(false);
		platform.SetActive(false);
		backPanel.DOFade (0f, 0.1f);
	}
}
