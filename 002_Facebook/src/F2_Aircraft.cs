/*
 * Aircraft that uses MedicalAircraft behaviour unchanged and adds no members of its own.
 */
using UnityEngine;

public class F2_Aircraft : MedicalAircraft
{
    
}
