/*
 * Small vector helpers: squared distance, a strict between-test, a clockwise perpendicular and a
 * clockwise-turn test for 2D vectors.
 */
using MyDebug;
using UnityEngine;

public class MyMathUtil
{
	public static float SqrMagnitudeTwoPoint(Vector3 _point1, Vector3 _point2)
	{
		return (_point2 - _point1).sqrMagnitude;
	}

	public static bool IsBetween(float x, float y, float z)
	{
		return (x - y) * (x - z) < 0f;
	}

	public static Vector2 VerticalVecClockwise(Vector2 _sourceVec)
	{
		Vector2 result = new Vector2(_sourceVec.y, _sourceVec.x);
		result.y *= -1f;
		return result;
	}

	public static bool IsVectorClockwise(Vector2 _sourceVec, Vector2 _tarVec)
	{
		return _sourceVec.y * _tarVec.x > _sourceVec.x * _tarVec.y;
	}
}
