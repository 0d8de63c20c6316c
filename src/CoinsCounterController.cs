/*
 * Shows the player's coin total and counts the on-screen number toward targetValue one coin at a
 * time, one step every countInterval seconds. Pickups and outside balance changes only move
 * targetValue through StateHolder; Update does the visible counting.
 */
using UnityEngine;

public class CoinsCounterController : MonoBehaviour {

    public UnityEngine.UI.Text coinsText;

    public float countInterval;

    public int targetValue;

    private int coins;

    private Animator anim;

    private float countTimer;

    // Use this for initialization
    void Start () {
		anim = GetComponent<Animator>();
        anim.speed = 10;

        coins = StateHolder.getCoinsCount();
        targetValue = coins;
        setCoins(coins);
        countTimer = countInterval;
    }
	
	// Update is called once per frame
	void Update () {
        // Example: coins 10, target 13 and interval 0.1 show 11, 12 and 13 over about 0.3 seconds.
        // A lower target counts down the same way.
        if (coins == targetValue) {
            return;
        }

        countTimer -= Time.deltaTime;
        if (countTimer <= 0) {
            coins += targetValue > coins ? 1 : -1;
            setCoins(coins);
            countTimer = countInterval;
        }
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.CompareTag("Coin"))
        {
            coinAudio.Play();
            Destroy(other.gameObject);

            onChangeCouns(1);
		}
	}

    public int roundCoins;
    public AudioSource coinAudio;

    public void onChangeCouns(int amount) {
        anim.enabled = true;
        // Turning the object off and back on with the animator enabled starts its animation again.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        // The new stored balance becomes the target. roundCoins counts calls, not coin amounts.
        targetValue = StateHolder.changeCoinsAmount(amount);

        roundCoins ++;
    }

    public void setCoins(int value) {
        coins = value;
        coinsText.text = string.Empty + coins;
    }

    public void resetRoundCoins() {
        roundCoins = 0;
    }

    public void updateCoins() {
        int count = StateHolder.getCoinsCount();
        // Only a larger stored balance is taken up here; a smaller one leaves the target
        // unchanged.
        if (count > targetValue)
        {
            anim.enabled = true;
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            targetValue = count;
        }
    }
}
