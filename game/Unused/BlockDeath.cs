/*
 * When this object collides with an object named Terrain, it spawns the explosion prefab at the
 * first contact point, aligned to the surface, then destroys itself.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BlockDeath : MonoBehaviour
{
    public Transform explosionPrefab;

    public virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "Terrain")
        {
            ContactPoint contactPoint = collision.contacts[0];
            // Turns the prefab so its up axis points along the contact normal.
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contactPoint.normal);
            Vector3 point = contactPoint.point;
            UnityEngine.Object.Instantiate(explosionPrefab, point, rotation);
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
