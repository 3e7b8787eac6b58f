/*
 * Drives a thrusting weapon: Init sets damage, cooldown and target side, then Attack, once its
 * cooldown has passed, tweens the weapon out and back along local Z and opens a hit window that
 * FixedUpdate closes after attackTime. Triggers during that window damage target-side Characters.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeaponControl : MonoBehaviour
{

    //#AnimationVariables
    public float attackTime = 0.3f;
    public float maxMoveTo = 0.7f;
    public float minMoveTo = 0.2f;
    public float movementTime = 0.5f;
    float attackDamage;

    private float fireRate;
    private CHARTYPE whoToDamage;
    Character c;

    float timeForNextAttack;
    bool isAttacking;
    float lastAttackTime;

    int n;


    public void Init(float damage, float fire, CHARTYPE other)
    {
        attackDamage = damage;
        whoToDamage = other;
        fireRate = fire;
        timeForNextAttack = Time.time;
        isAttacking = false;
    }


    public void Attack()
    {


        // Strict less-than, so an Attack in the same frame as Init is refused.
        if (timeForNextAttack < Time.time)
        {
            timeForNextAttack = Time.time + fireRate;
            lastAttackTime = Time.time;
            isAttacking = true;


            Sequence completeAttackSequence = DOTween.Sequence();
            // With movementTime 0.5, each leg lasts 0.25 s: out to maxMoveTo, then back to
            // minMoveTo.
            completeAttackSequence.Append(transform.DOLocalMoveZ(maxMoveTo, movementTime / 2));
            completeAttackSequence.Append(transform.DOLocalMoveZ(minMoveTo, movementTime / 2));

        }

    }

    void FixedUpdate()
    {
        if (isAttacking && Time.time > lastAttackTime + attackTime)
        {
            isAttacking = false;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        c = collider.GetComponent<Character>();
        if (isAttacking && c != null && c.charType == whoToDamage)
        {
            c.TakeDamage(attackDamage);
            // Sound effect 1 marks a hit on a Friend, 2 a hit on an Enemy.
            if (c.charType == (CHARTYPE.Friend))
            {
                n = 1;
            }
            else {
                n = 2;
            }
            AudioManager.instance.PlayEffect(n);
        }
    }


}
