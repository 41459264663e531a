/*
 * Spawns the moveFogs prefab at start and widens the scene's Ground_BG sprite to ten tiles, using
 * the same per-tile sizes as the battle environment builder.
 */
using UnityEngine;

public class LoadMoveFog : MonoBehaviour 
{
	public GameObject moveFogs;
	private int groundTexureSourcePixelX = 1024;
	private int groundTexureSourcePixelY = 1024;
	private float groundTexureSourceWidth = 1136f;
	private float groundTexureSourceHeight = 768f;
	void Start () 
	{
		Instantiate(moveFogs);

		// Ten tiles give an 11360-unit wide sprite with 10240 pixels of width.
		SetBackGroundTiles(10);
	}

	private void SetBackGroundTiles(int tiles)
	{
		GameObject ground = GameObject.Find("Ground_BG");

		if (ground != null)
		{
			Transform go = ground.transform;
			EZGUI.SimpleSprite simpleSprite = go.GetComponent<EZGUI.SimpleSprite>();
			simpleSprite.width = groundTexureSourceWidth * tiles;
			simpleSprite.height = groundTexureSourceHeight;
			simpleSprite.SetPixelDimensions(groundTexureSourcePixelX * tiles, groundTexureSourcePixelY);
			simpleSprite.SendMessage("Awake");
			simpleSprite.Start();
		}
	}

	
	// Update is called once per frame
	void Update () {
		
	}
}
