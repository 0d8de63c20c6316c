using UnityEngine;

public class AnimationTimer : MonoBehaviour
{
    public float animationInterval;
    private float timeToAnimation;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {

        if (timeToAnimation <= 0)
        {
            timeToAnimation = animationInterval;
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        timeToAnimation -= Time.deltaTime;
    }
}
