/*
 * Two sides a weapon compares to decide which characters it damages.
 */
using UnityEngine;

public enum CHARTYPE
{
    Enemy,
    Friend
}
