/*
 * Sweeps the mask edge from right to left: after the base update, the listed vertices move from x
 * = +halfWidth through 0 at halfTotalTime to -halfWidth.
 */
using UnityEngine;

public class RectMaskEffectUpdateRToL : RectMaskEffectUpdateSideToSide
{
	public RectMaskEffectUpdateRToL (float startTime, float totalTime, float halfHeight, float halfWidth) : base(startTime, totalTime, halfHeight, halfWidth)
	{
		arrIndicesFirst = new int[3] {2, 3, 4};
		arrIndicesAfter = new int[7] {0, 1, 2, 3, 4, 5, 9};	
	}
	
	public override void UpdateEffect (Mesh mesh)
	{
		base.UpdateEffect(mesh);
		
		Vector3[] vertices = mesh.vertices;
		
		foreach (int i in arrIndices) {
			vertices[i].x = (halfTotalTime - deltaTime) / halfTotalTime * halfWidth;
		}
		
		mesh.vertices = vertices;
	}
}
