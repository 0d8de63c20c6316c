/*
 * Each frame, while move is true and target is set, steps toward target at speed units per second
 * scaled by Time.deltaTime, using the normalized direction so the step size does not depend on
 * distance.
 */
using UnityEngine;

public class TargetMotionController : MonoBehaviour
{
    public float speed;
    public Transform target;
    public bool move;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (move && (target != null))
        {
            Vector3 dir = target.position - this.transform.position;
            this.transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);
        }
    }
}
