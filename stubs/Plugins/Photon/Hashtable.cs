// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (the table of custom properties).
namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Hashtable
    {
    }
}
