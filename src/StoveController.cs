/*
 * Attaches empty Start and Update methods to its GameObject, so the component has no runtime
 * effect of its own.
 */
using UnityEngine;

public class StoveController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
