/*
 * Base class for units with health. TakeDamage subtracts the damage and plays the particle effect,
 * and LateUpdate destroys the object once health drops below zero; health of exactly zero keeps
 * the unit alive.
 */
using UnityEngine;

public class Character : MonoBehaviour, IDamagable {
	public float health;
	public CHARTYPE charType;
	
	public ParticleSystem deathEffect;
	
	void Awake()
	{
		deathEffect = GetComponent<ParticleSystem>();
	}
	
	public void TakeDamage(float damage)
	{
		deathEffect.Play ();	
		health -= damage;
	}
	
	void LateUpdate()
	{
		if (health < 0) {
			deathEffect.Play ();
			Destroy (gameObject);
		}
	}
	
	void BloodSpill()
	{
		gameObject.transform.FindChild("DeathEffect").gameObject.SetActive (true);
	}
}
