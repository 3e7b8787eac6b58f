/*
 * Drives the player body from the keyboard: W and S set the velocity along the facing direction, A
 * and D turn around the vertical axis, and Space briefly shows an attack child object. Nothing
 * moves or attacks until Init has run. Health is checked every physics step, and at zero or below
 * GameManager.KillGame is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public float rotationSpeed;
    public float movementSpeed;
    public float health;
    public float damage;
    private Transform playerTransform;
    private Rigidbody playerBody;
    private bool initialized;
    private bool isAttacking;
    private bool attackPressed;
    public static PlayerManager Instance;

    void Awake()
    {
        Instance = this;
        playerTransform = GetComponent<Transform>();
        playerBody = GetComponent<Rigidbody>();
        // Child index 1 is the object shown during an attack; it starts hidden.
        transform.GetChild(1).gameObject.SetActive(false);
    }

    public void Init(float playerSpeed, float playerHealth, float playerDamage)
    {
        initialized = true;

        // Converts speeds to per-physics-step amounts; for example, playerSpeed 5 with
        // fixedDeltaTime 0.02 gives a velocity of 0.1.
        rotationSpeed = rotationSpeed * Time.fixedDeltaTime;
        movementSpeed = playerSpeed * Time.fixedDeltaTime;
        health = playerHealth;
        damage = playerDamage;
    }

    void Update()
    {
        if (initialized && Input.GetKeyDown(KeyCode.Space))
        {
            // The key-down is caught in Update, which runs every frame, and used up in
            // FixedUpdate, so a press isn't lost on frames that have no physics step.
            attackPressed = true;
        }
    }

    void FixedUpdate()
    {
        if (initialized)
        {
            // If neither W nor S is held, the velocity is left as it was; W wins over S, and A
            // wins over D.
            if (Input.GetKey(KeyCode.W))
            {
                playerBody.velocity = transform.forward * movementSpeed;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                playerBody.velocity = transform.forward * -movementSpeed;
            }

            if (Input.GetKey(KeyCode.A))
            {
                playerTransform.Rotate(Vector3.up * -rotationSpeed);
            }
            else if (Input.GetKey(KeyCode.D))
            {
                playerTransform.Rotate(Vector3.up * rotationSpeed);
            }

            if (attackPressed)
            {
                attackPressed = false;
                transform.GetChild(1).gameObject.SetActive(true);
                isAttacking = true;

                StartCoroutine("AttackAnim");
            }
        }

        // Checked even before Init, every physics step while health stays at or below zero.
        if (health <= 0)
        {
            GameManager.Instance.KillGame();
        }
    }

    IEnumerator AttackAnim()
    {
        yield return new WaitForSeconds(0.5f);
        isAttacking = false;
        transform.GetChild(1).gameObject.SetActive(false);
    }
}
