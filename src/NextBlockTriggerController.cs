/*
 * Remembers the last DiggedBlockController whose collider entered this trigger as nextBlock; other
 * colliders leave it unchanged.
 */
using UnityEngine;

public class NextBlockTriggerController : MonoBehaviour {

    public DiggedBlockController nextBlock;

	void OnTriggerEnter2D(Collider2D other)
    {
        DiggedBlockController c = other.GetComponent<DiggedBlockController>();
        if (c != null)
        {
            nextBlock = c;
        }
    }
}
