/*
 * Soldier that uses RifleMan firing behaviour unchanged and adds no members of its own.
 */
using UnityEngine;

public class Sniper : RifleMan
{
	
	
}
