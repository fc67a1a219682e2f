/*
 * Destroys its own game object four seconds after Start begins, using Start as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class KillParticle : MonoBehaviour
{
    public virtual IEnumerator Start()
    {
        yield return new WaitForSeconds(4f);
        UnityEngine.Object.Destroy(gameObject);
    }
}
