/*
 * An aircraft unit that adds no behaviour of its own to F3_Aircraft.
 */
using UnityEngine;

public class PE2 : F3_Aircraft
{

}
