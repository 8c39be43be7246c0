/*
 * Weapon state and damage flag for one character, starting at Preparing and undamaged.
 */
using UnityEngine;

public class characterState
{
    public weaponState weapState;
    public bool charDamage;
    public characterState ()
    {
        weapState = weaponState.Preparing;
        charDamage = false;
    }
}
