/*
 * Spins its object about the local z axis at 100 degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
    public Rotator() { }

    private void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * 100);
    }
}
