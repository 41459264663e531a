/*
 * Aircraft that uses WeaponBoxAircraft behaviour unchanged and adds no members of its own.
 */
using UnityEngine;

public class F4_Aircraft : WeaponBoxAircraft
{

}
