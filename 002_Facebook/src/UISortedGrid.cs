/*
 * Lays out this object's children in a grid anchored at the top left, ordered by a caller-supplied
 * CompareFunc instead of by hierarchy. Reposition rebuilds the public list from the children,
 * sorts it with Util.BubbleSort, places each item, then refreshes any parent scroll view. Start
 * does this once without animation, and repositionNow schedules another pass on the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UISortedGrid : UIWidgetContainer
{

		public enum Arrangement
		{
				Horizontal,
				Vertical,
		}

		public Arrangement arrangement = Arrangement.Horizontal;
		public int maxPerLine = 0;
		public float cellWidth = 200f;
		public float cellHeight = 200f;
		public bool animateSmoothly = false;
		public bool hideInactive = true;

		private bool mStarted = false;
		private bool mReposition = false;

		public List<GameObject> list;
		/// <summary>
		/// This is handed to Util.BubbleSort, so set it before Start performs the first layout.
		/// </summary>
		public Func<GameObject, GameObject, bool> CompareFunc;

		public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	
		void Start ()
		{
				mStarted = true;
				bool smooth = animateSmoothly;
				animateSmoothly = false;
				Reposition ();
				animateSmoothly = smooth;
				enabled = false;
		}

		void Update ()
		{
				if (mReposition)
						Reposition ();
				enabled = false;
		}

		[ContextMenu("Execute")]
		public void Reposition ()
		{
				if (Application.isPlaying && !mStarted) {
						mReposition = true;
						return;
				}
		
				mReposition = false;
				int col = 0;
				int row = 0;
				// A new list is created on each pass, so references held to an older list are not
				// updated.
				list = new List<GameObject>();
				Transform myTrans = transform;

				//一共出现多少个Item
				for (int i = 0; i < myTrans.childCount; i++) {
						Transform t = myTrans.GetChild (i);
						if (t) {
								if(!hideInactive || NGUITools.GetActive (t.gameObject)) {
								list.Add (t.gameObject);
								}
						}
				}
				Util.BubbleSort (list, CompareFunc);
				for (int i = 0, imax = list.Count; i < imax; i++) {
						Transform t = list [i].transform;
						if (!NGUITools.GetActive (t.gameObject) && hideInactive)
								continue;
						float depth = t.localPosition.z;
			
						Vector3 pos = (arrangement == Arrangement.Horizontal) ?
						new Vector3 (cellWidth * col, -cellHeight * row, depth) :
						new Vector3 (cellWidth * row, -cellHeight * col, depth);
			
						if (animateSmoothly && Application.isPlaying) {
								SpringPosition.Begin (t.gameObject, pos, 15f);
						} else {
								t.localPosition = pos;
						}
						// With maxPerLine 3, items 0-2 fill row 0 and item 3 starts row 1 at col
						// 0; a value of 0 keeps every item on one line.
						if (++col >= maxPerLine && maxPerLine > 0) {
								col = 0;
								++row;
						}
				}
		

		
				UIScrollView drag = NGUITools.FindInParents<UIScrollView> (gameObject);
				if (drag != null)
						drag.UpdateScrollbars (true);
		}
}
