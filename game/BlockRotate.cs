using UnityEngine;

class BlockRotate : MonoBehaviour
{
    public float rotateSpeed = 20.0f;

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update ()
    {
        // Spins the object about the world up axis at rotateSpeed per second, so the turn rate
        // does not depend on frame rate.
        transform.RotateAround(Vector3.up, rotateSpeed * Time.deltaTime);
    }
}
