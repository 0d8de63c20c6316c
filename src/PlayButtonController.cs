/*
 * Play button that falls under physics once clicked and starts the game. When it touches the
 * object named PlayButtonStop, it hides itself and returns to its start position, kinematic again.
 */
using UnityEngine;

public class PlayButtonController : MonoBehaviour {

    public GameController gameController;
    private Vector3 startPos;

    // Use this for initialization
    void Start () {
        startPos = transform.position;
	}
	
    public void onClick()
    {
        GetComponent<Rigidbody2D>().isKinematic = false;
        gameController.onPlayClick();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if ("PlayButtonStop".Equals(other.name))
        {
            gameObject.SetActive(false);
            transform.position = startPos;
            GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }
}
