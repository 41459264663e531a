/*
 * Animates a circular wipe on a mask mesh by moving outer vertices through eight equal time slices
 * around the vertex at index 0. Each UpdateEffect call reads the vertices, reshapes them from the
 * time since startTime, and writes them back.
 */
using UnityEngine;

public class RectMaskEffectUpdateCircle : RectMaskEffectUpdate
{
	float timePerTriangle;
	float percent;
	int index;
	
	Vector3[] vertices;

	public RectMaskEffectUpdateCircle (float startTime, float totalTime, float halfHeight, float halfWidth) : base(startTime, totalTime, halfHeight, halfWidth)
	{
		// The eight slices share totalTime, so a totalTime of 2 gives 0.25 seconds per slice.
		timePerTriangle = totalTime * 0.125f;
	}
	
	public override void  UpdateEffect (Mesh mesh)
	{
		deltaTime = Time.time - startTime;
		vertices = mesh.vertices;
		
		// This is the fraction of the current slice: 0.6 seconds elapsed with 0.25-second slices
		// gives 0.1 / 0.25 = 0.4.
		percent = (deltaTime % timePerTriangle) / timePerTriangle;
		
		//ignore the Vector3.zero
		index = (int)(deltaTime / timePerTriangle) + 1;
		
		for (int i = 1; i <= index; i ++) {
			switch (index) {
    		case 1:
        		vertices [i].x = halfWidth * percent;
        		break;
    		case 2:
        		vertices [i].y = halfHeight - halfHeight * percent;
        		break;
    		case 3:
        		vertices [i].y = - halfHeight * percent;
        		break;
        	case 4:
        		vertices [i].x = halfWidth * (1 - percent);
        		break;
    		case 5:
        		vertices [i].x = - halfWidth * percent;
        		break;
    		case 6:
        		vertices [i].y = - halfHeight * (1 - percent);
        		break;
    		case 7:
        		vertices [i].y = halfHeight * percent;
        		break;
        	case 8:
        		vertices [i].x = - halfWidth + halfWidth * percent;
        		break;	
			}
		}
		
		mesh.vertices = vertices;
	}
}
