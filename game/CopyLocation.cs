/*
 * Each frame moves this object to the world position of toCopy.
 */
using UnityEngine;

public class CopyLocation : MonoBehaviour {

    public Transform toCopy;

    void Update() {
        transform.position = toCopy.position;
    }
}
