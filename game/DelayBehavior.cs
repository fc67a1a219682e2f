/*
 * Keeps a target component disabled from the moment this one is enabled until more than delaySec
 * has passed. It then enables the target, switches itself off and can remove itself.
 */
using UnityEngine;

public class DelayBehavior : MonoBehaviour {

    public float delaySec = 0.1f;
    protected float curDelaySec = 0.0f;
    public MonoBehaviour toEnable;
    public bool selfDestroy = false;

	public void Update () {
        curDelaySec += Time.deltaTime;
        if(curDelaySec > delaySec) {
            toEnable.enabled = true;
            this.enabled = false;
        }
	}

    public void OnEnable() {
        toEnable.enabled = false;
    }

    public void OnDisable() {
        if(selfDestroy) {
            // Destroy removes only this component, not its game object.
            Destroy(this);
        }
    }
}
