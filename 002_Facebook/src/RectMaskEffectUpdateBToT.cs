/*
 * Sweeps the mask edge from bottom to top: after the base update, the listed vertices get a y that
 * moves from -halfHeight through 0 at halfTotalTime to +halfHeight.
 */
using UnityEngine;

public class RectMaskEffectUpdateBToT : RectMaskEffectUpdateSideToSide
{
	public RectMaskEffectUpdateBToT (float startTime, float totalTime, float halfHeight, float halfWidth) : base(startTime, totalTime, halfHeight, halfWidth)
	{
		arrIndicesFirst = new int[3] {4, 5, 6};
		arrIndicesAfter = new int[6] {0, 3, 4, 5, 6, 7};	
	}
	
	public override void UpdateEffect (Mesh mesh)
	{
		base.UpdateEffect(mesh);
		
		Vector3[] vertices = mesh.vertices;
		
		foreach (int i in arrIndices) {
			vertices[i].y = (deltaTime - halfTotalTime) / halfTotalTime * halfHeight;
		}
		
		mesh.vertices = vertices;
	}
}
