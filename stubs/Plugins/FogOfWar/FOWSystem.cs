// Stands in for the fog-of-war system component (Tasharen FOW, as the game sized it): holds the
// world size EnvironmentBuilder sets; nothing is drawn.
using UnityEngine;

public class FOWSystem : MonoBehaviour
{
    public int worldWitdh;
    public int worldHeight;
}
