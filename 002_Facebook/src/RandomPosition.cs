/*
 * At start, offsets the object's local x and y by a random point inside a circle of radius units,
 * leaving z unchanged.
 */
using UnityEngine;

public class RandomPosition : MonoBehaviour {
    public int radius = 1000;
    // Use this for initialization
    void Start () {
        Vector3 localPosition = transform.localPosition;
        Vector2 randomPosition = Random.insideUnitCircle * radius;
        localPosition.x += randomPosition.x;
        localPosition.y += randomPosition.y;
        transform.localPosition = localPosition;
    }
	
}
