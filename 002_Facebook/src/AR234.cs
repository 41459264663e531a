/*
 * Aircraft that uses F3_Aircraft behaviour unchanged and adds no members of its own.
 */
using UnityEngine;

public class AR234 : F3_Aircraft
{

}
