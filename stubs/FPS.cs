// Stand-in for the first-person shooter asset: the player's health, its weapons and its input
// component, as plain fields the scripts write; no shooting or movement.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100;
}

public class WeaponBehavior : MonoBehaviour
{
    public bool haveWeapon;
    public int bulletsPerClip;
    public int bulletsToReload;
}

public class InputControl : MonoBehaviour
{
}
