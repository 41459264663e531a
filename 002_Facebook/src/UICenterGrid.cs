/*
 * Lays out this object's children in a grid whose columns are centred on the local origin.
 * Reposition gathers the children that pass the active and visible filters, optionally sorts them
 * by name, places each one, then refreshes any parent scroll view. Start lays out once without
 * animation and disables the component. Setting repositionNow re-enables the component, so the
 * next Update lays out again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/CenterGrid")]
public class UICenterGrid : UIWidgetContainer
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
		public bool sorted = false;
		public bool	hideInvisible	=	false;

		private bool mStarted = false;
		private bool mReposition = false;

		public List<Transform> list = new	List<Transform>();

		public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }
		

		void Start () { mStarted = true; bool smooth = animateSmoothly; animateSmoothly = false; Reposition(); animateSmoothly = smooth; enabled = false; }
		void Update () { if (mReposition) Reposition(); enabled = false; }

		public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }

		[ContextMenu("Execute")]
		public void Reposition ()
		{
				// Before Start in play mode, the request is only flagged; Start then performs the
				// first layout.
				if (Application.isPlaying && !mStarted) {
						mReposition = true;
						return;
				}
		
				mReposition = false;
				Transform myTrans = transform;
		
				list.Clear ();
		
				for (int i = 0; i < myTrans.childCount; i++) {
						Transform t = myTrans.GetChild (i);
						if (t) {
								if (!hideInactive || NGUITools.GetActive (t.gameObject)) {
										if (t)
												if (!hideInvisible || t.gameObject.IsVisible ())
														list.Add (t);
								}
						}
				}

		
				if (sorted) {
						list.Sort (SortByName);

				}
		
				int col = 0;
				int row = 0;
				// The line length is maxPerLine when that is positive and exceeded; otherwise
				// every item fits on one line.
				int perLine = (maxPerLine > 0 && list.Count > maxPerLine) ? maxPerLine : list.Count;
				bool isOdd = false;
				if ((perLine % 2) == 0){
						isOdd = false;
				}
				else{
						isOdd = true;
				}
				// middle is the column index placed at x = 0. With 5 per line, 5/2 = 2 by integer
				// division, so columns sit at -2..2 cells. With 4 per line, 3/2f = 1.5, so columns
				// sit at -1.5..1.5.
				float middle ;
				if (isOdd) {
						middle = perLine/2;
				} else {
						middle = (perLine - 1) / 2f;
				}
				// A shorter final row keeps the same middle, so it is not re-centred on its own.
				for (int i = 0; i < list.Count; i++) {
						Transform t = list [i];
						float depth = t.localPosition.z;
			
						Vector3 pos = (arrangement == Arrangement.Horizontal) ?
						new Vector3 (cellWidth * (col-middle), -cellHeight * row, depth) :
						new Vector3 (cellWidth * row, -cellHeight * (col-middle), depth);
			
						if (animateSmoothly && Application.isPlaying) {
								SpringPosition.Begin (t.gameObject, pos, 15f);
						} else {
								t.localPosition = pos;
						}
						if (++col >= maxPerLine && maxPerLine > 0) {
								col = 0;
								++row;
						}
				}
		
				// Notify the drag scroll view of the changes
				UIScrollView drag = NGUITools.FindInParents<UIScrollView> (gameObject);
				if (drag != null)
						drag.UpdateScrollbars (true);
		}
}
