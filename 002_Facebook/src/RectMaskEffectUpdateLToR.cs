/*
 * Sweeps the mask edge from left to right: after the base update, the listed vertices get an x of
 * -halfWidth at the start, 0 at halfTotalTime, and +halfWidth at twice that.
 */
using UnityEngine;

public class RectMaskEffectUpdateLToR : RectMaskEffectUpdateSideToSide
{
	public RectMaskEffectUpdateLToR (float startTime, float totalTime, float halfHeight, float halfWidth) : base(startTime, totalTime, halfHeight, halfWidth)
	{
		arrIndicesFirst = new int[3] {6, 7, 8};
		arrIndicesAfter = new int[7] {0, 1, 5, 6, 7, 8, 9};	
	}
	
	public override void UpdateEffect (Mesh mesh)
	{
		base.UpdateEffect(mesh);
		
		Vector3[] vertices = mesh.vertices;
		
		foreach (int i in arrIndices) {
			vertices[i].x = (deltaTime - halfTotalTime) / halfTotalTime * halfWidth;
		}
		
		mesh.vertices = vertices;
	}
}
