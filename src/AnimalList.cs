/*
 * Lists ten named kinds, in declaration order from wife to oldie.
 */
using UnityEngine;

public enum AnimalList
{
    wife,
    child,
    chicken,
    cow,
    pow,
    puppy,
    dog,
    cat,
    soldier,
    oldie,
}
