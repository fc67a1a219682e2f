/*
 * When a falling block piece hits ground or an obstacle, spawns the explosion prefab at the first
 * contact point, turned so its up axis follows the surface normal, then destroys the ancestor
 * tree.
 */
using UnityEngine;

public class BlockDeath : MonoBehaviour {
    public Transform explosionPrefab;
    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.layer == (int)LayerReference.Ground || collision.gameObject.layer == (int)LayerReference.Obstacles) {
            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;
            if (explosionPrefab != null) {
                Instantiate(explosionPrefab, pos, rot);
            }
            gameObject.DestroyAncestorTree();
        }
    }
}
