/*
 * An editor capture tool. Start activates each object in gos in turn; once a frame has rendered,
 * it sets record. OnPostRender then reads the screen, trims transparent edges and writes a PNG
 * into dir. FillingDE or FillingUSSR must run first, since they are what fill gos and set dir.
 */
using MyDebug;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RecordPNG : MonoBehaviour
{
	public bool record;

	public GameObject currentgo;

	public string dirPrefix = "Assets/Resource/UnitTextures/";

	private string dir;

	public List<GameObject> gos = new List<GameObject>();

	private void Awake()
	{
		// Game time advances a fixed 1/25 s per frame, however long each frame takes to render.
		Time.captureFramerate = 25;
	}

	private IEnumerator Start()
	{
		int i = 0;
		while (i < this.gos.Count)
		{
			NGUITools.SetActive(this.currentgo, false);
			this.currentgo = this.gos[i];
			NGUITools.SetActive(this.currentgo, true);
			yield return new WaitForEndOfFrame();
			this.record = true;
			yield return new WaitForSeconds(1f);
			i++;
		}
	}

	private void OnPostRender()
	{
		if (this.record)
		{
			Texture2D texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
			Texture2D source = texture2D;
			// Copies the whole screen from the current render target into the new texture.
			texture2D.ReadPixels(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), 0, 0);
			texture2D.Apply();
			texture2D = TextureTools.TrimAlpha(texture2D);
			if (texture2D != null)
			{
				byte[] bytes = texture2D.EncodeToPNG();
				string path = "Screenshot.png";
				if (this.currentgo != null)
				{
					// The file is named after the object's name up to its first underscore, so
					// "X_a" is saved as "X.png".
					path = this.currentgo.name.Split(new char[]
					{
						'_'
					})[0] + ".png";
				}
				File.WriteAllBytes(this.dir + path, bytes);
			}
			// TrimAlpha may return a different texture, so both the result and the original source
			// are destroyed.
			if (texture2D != null)
			{
				Destroy(texture2D);
			}
			Destroy(source);
			this.record = false;
		}
	}

	[ContextMenu("FillingDE")]
	public void FillingDE()
	{
		this.gos.Clear();
		Transform transform = base.transform.Find("DE");
		for (int i = 0; i < transform.childCount; i++)
		{
			this.gos.Add(transform.GetChild(i).gameObject);
		}
		this.dir = this.dirPrefix + "DE/";
	}

	[ContextMenu("FillingUSSR")]
	public void FillingUSSR()
	{
		this.gos.Clear();
		Transform transform = base.transform.Find("USSR");
		for (int i = 0; i < transform.childCount; i++)
		{
			this.gos.Add(transform.GetChild(i).gameObject);
		}
		this.dir = this.dirPrefix + "USSR/";
	}

	[ContextMenu("CaptureScreenshot")]
	public void CaptureScreenshot()
	{
		Application.CaptureScreenshot("Screenshot.png");
	}
}
