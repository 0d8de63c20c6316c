/*
 * Grows the object's local Y scale by propagationSpeed units per second, each frame, with no upper
 * limit.
 */
using UnityEngine;

public class LaserBeamController : MonoBehaviour {
    public float propagationSpeed;

    void Start() {
        
    }

    void Update() {
        Vector3 localScale = transform.localScale;
        localScale.y += Time.deltaTime * propagationSpeed;
        transform.localScale = localScale;
    }
}
