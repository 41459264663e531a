/*
 * Fighter aircraft that uses FighterAircraft behaviour unchanged and adds no members of its own.
 */
using UnityEngine;

public class A12 : FighterAircraft
{
    
}
