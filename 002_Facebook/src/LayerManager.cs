/*
 * Holds layer indices and two command-post tag strings in static fields, which the static
 * constructor fills once before the class is first used.
 */
using UnityEngine;

public class LayerManager
{
	public static int Robot_Layer;

	public static int Ground_Layer;

	public static int Forest_Layer;

	public static int Defence_Layer;

	public static int Chip_Layer;

	public static int RayCastOnly_Layer;

	public static int Collider_Layer;

	public static int Spawn_Layer;

	public static int GUI_Layer;

	public static int Default_layer;

	public static int A_Layer;

	public static int B_Layer;

	public static int Flag_Layer;

	public static int MissionMap_Layer;

	public static int Tank_Layer;

	public static string CommandPost_A_Tag;

	public static string CommandPost_B_Tag;

	static LayerManager()
	{
		// LayerMask.NameToLayer returns -1 for a name that is not defined in the project's layers,
		// so any of these fields can be -1.
		Robot_Layer = LayerMask.NameToLayer("Robot");
		Ground_Layer = LayerMask.NameToLayer("Ground");
		Forest_Layer = LayerMask.NameToLayer("Forest");
		Defence_Layer = LayerMask.NameToLayer("Defence");
		Chip_Layer = LayerMask.NameToLayer("Chip");
		RayCastOnly_Layer = LayerMask.NameToLayer("RayCastOnly");
		Collider_Layer = LayerMask.NameToLayer("Collider");
		Spawn_Layer = LayerMask.NameToLayer("Spawn");
		GUI_Layer = LayerMask.NameToLayer("GUI");
		Default_layer = LayerMask.NameToLayer("Default");
		Tank_Layer = LayerMask.NameToLayer("Tank");
		A_Layer = LayerMask.NameToLayer("A");
		B_Layer = LayerMask.NameToLayer("B");
		Flag_Layer = LayerMask.NameToLayer("Flag");
		// This field is looked up under the layer name "LeaderboardItem", not "MissionMap".
		MissionMap_Layer = LayerMask.NameToLayer("LeaderboardItem");
		CommandPost_A_Tag = "CmdPostA";
		CommandPost_B_Tag = "CmdPostB";
	}
}
