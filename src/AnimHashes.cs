/*
 * Caches Animator hashes once in static readonly fields, so callers pass ints to SetTrigger,
 * SetBool and SetInteger, or compare state hashes, instead of hashing strings on each call.
 * Parameters holds controller parameter names and Animations holds a state short name.
 */
using UnityEngine;

public class AnimHashes
{
    public class Parameters
    {
        public static readonly int Forward = Animator.StringToHash("forward");
        public static readonly int Sideway = Animator.StringToHash("sideway");
        public static readonly int Shooting = Animator.StringToHash("shooting");
        public static readonly int Weapon = Animator.StringToHash("weapon");
        public static readonly int Shot = Animator.StringToHash("shot");
        public static readonly int Reload = Animator.StringToHash("reload");
        public static readonly int Damage = Animator.StringToHash("damage");
        public static readonly int ChangeWeapon = Animator.StringToHash("changeWeapon");
    }

    public class Animations
    {
        public static readonly int IdlePoseOnChangeWeapon = Animator.StringToHash("idle_pose(change_weapon)");
    }
}
