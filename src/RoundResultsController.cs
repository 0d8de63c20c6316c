/*
 * End-of-round panel showing the block count, the coin reward and a new-best marker. Its home and
 * restart buttons hide it before handing control to the game controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundResultsController : MonoBehaviour {

    public GameController gameController;
    public Text blocksCountText;
    public Text rewardAmountText;
    public GameObject newBestText;
    public AudioSource clickAudio;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void display(int blocksCount, int rewardAmount, bool newHighscore)
    {
        blocksCountText.text = string.Empty + blocksCount;
        rewardAmountText.text = string.Empty + rewardAmount;
        newBestText.SetActive(newHighscore);
        display();
    }

    public void display()
    {
        // The parent is activated too, since the panel stays hidden while its parent is inactive.
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public void hide()
    {
        transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void onHomeClick()
    {
        clickAudio.Play();
        hide();
        gameController.home();
    }

    public void onRestartClick()
    {
        clickAudio.Play();
        hide();
        gameController.restart();
    }

}
