/*
 * Plays background music that follows the game state, plus throttled attack sound effects.
 * FixedUpdate compares StateManager's current state, as text, with the last one seen in tempState.
 * It calls PlayMusic only when the state changes, and PlayMusic records the new state and picks
 * the track. battleState remembers whether battle music was started last, so moving between the
 * two non-battle states does not restart the menu track. PlayEffect is called from outside and
 * only plays a clip once every sixteen calls.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	AudioSource musicManager;
	AudioSource soundEffectManager;
	
	public AudioClip battleMusic;
	public AudioClip menuMusic;
	public AudioClip playerAttack;
	public AudioClip friendAttack;
	public AudioClip enemyAttack;
	
	string tempState;
	bool battleState;
	
	int audioControl;
	
	public static AudioManager instance;	
	
	void Awake ()
	{
		musicManager = GetComponent<AudioSource>();
		soundEffectManager = GetComponent<AudioSource>();
		battleState = true;
		
		instance = this;
		audioControl = 0;
	}
	
	void Start ()
	{
		tempState = string.Empty;
	}
	
	void FixedUpdate ()
	{
		if (tempState != StateManager.instance.currentState.ToString()) {
			PlayMusic ();	
		}
	}
	
	
	void PlayMusic()
	{
		tempState = StateManager.instance.currentState.ToString();
		print (tempState);
		musicManager.volume = 0.8f;
		if (tempState == "Battle")
		{
			battleState = true;
			
			musicManager.volume -= 1 * Time.deltaTime;
			
			musicManager.Stop ();
			musicManager.PlayOneShot (battleMusic, 1.0f);
		}
		else if ((tempState == "Conversation") || (tempState == "Sacrifice"))
		{
			musicManager.volume -= 1 * Time.deltaTime;
			// Menu music restarts only when coming from Battle, or on the first switch, since
			// battleState starts true; going from Conversation to Sacrifice keeps the current
			// track playing.
			if (battleState) {
				musicManager.Stop ();
				musicManager.PlayOneShot (menuMusic, 1.0f);
			}
			battleState = false;
		}
		else
		{
			musicManager.Stop ();
		}
	}
	
	public void PlayEffect(int n)
	{
		audioControl ++;
		// The counter starts at 0 and resets to 0 after playing, so calls 1 to 15 do nothing and
		// the 16th plays. n = 1 picks the player or friend clip with even odds, n = 2 the enemy
		// clip, and any other n plays nothing but still resets the count.
		if (audioControl > 15) {
			switch (n)
			{
				case 1:
					// The integer form of Random.Range excludes its upper bound, so loop is 1 or
					// 2.
					int loop = UnityEngine.Random.Range(1,3);
					if (loop == 1) {
						musicManager.PlayOneShot (playerAttack, 1.0f);
					} else {
						musicManager.PlayOneShot (friendAttack, 1.0f);
					}
					break;
				case 2:
					musicManager.PlayOneShot (enemyAttack, 1.0f);
					break;
				default:
					break;
			}
			audioControl = 0;
		}
	}
}
