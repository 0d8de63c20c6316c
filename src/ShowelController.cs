/*
 * Sets up the in-game shovel from the shovel selected in StateHolder. init loads its sprite and
 * optional sound override, finds its emitter child by name, and picks its effects. initEffects
 * scans each effects container: it keeps the child named fxName as currentFX and the one named
 * hitFXName as hitFX, and deactivates the rest. display turns currentFX on and tells the character
 * whether the shovel shoots. onHit plays a dig sound and shows hitFX.
 */
using UnityEngine;

public class ShowelController : MonoBehaviour
{
    public GameObject destructionFXPrefab;
    public CharacterController character;
    public AbstractEmitter emitter;
    public Shovel shovel;
    public Transform emitters;
    public Transform[] effectsContainers;
    public Transform blockFX;
    public Transform currentFX;
    public Transform hitFX;
    public AudioClip[] diggSounds;
    private AudioSource diggSound;
    private AudioClip overrideAudio;


    public ShowelController() {

    }

    void Awake() {
    }

    public void init() {
        diggSound = GetComponent<AudioSource>();
        shovel = StateHolder.getSelectedShovel();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = Resources.Load<Sprite>(ShovelStoreProductController.SHOVEL_SPRITES_PATH + shovel.imageName);
        
        if (shovel.emitterController != null) {
            // emitterController names a child of emitters. A shovel without one leaves emitter
            // null, which display reports to the character as a non-physical shovel.
            emitter = emitters.Find(shovel.emitterController).gameObject.GetComponent<AbstractEmitter>();
        } else {
            emitter = null;
        }
                
        initEffects();
        overrideAudio = null;
        if (shovel.overrideSound != null) {
            overrideAudio = Resources.Load<AudioClip>("Audio/" + shovel.overrideSound);
            if (overrideAudio != null) {
                diggSound.clip = overrideAudio;
            }
        }
    }

    public void display() {
        if (currentFX != null) {
            currentFX.gameObject.SetActive(true);
        }
                
        character.setPhysicalShovel(emitter != null);
    }

    public void initEffects() {                
        currentFX = null;
        hitFX = null;
        // blockFX is kept between inits only while it still matches the current shovel's fxName.
        // processEffects sets it again when the current effect is tagged ShovelBlockFX.
        if (blockFX != null && !blockFX.name.Equals(shovel.fxName)) {
            blockFX = null;
        }

        foreach (var effect in effectsContainers) {
            processEffects(effect);
        }        
    }

	// Update is called once per frame
	void Update () {
		
	}

    void processEffects(Transform effects) {
        int count = effects.childCount;
        for (int i = 0; i < count; i++) {
            var effect = effects.GetChild(i);
            bool isCurrent = effect.name.Equals(shovel.fxName);
            bool isHit = effect.name.Equals(shovel.hitFXName);
            if (isCurrent || isHit) {
                if (isCurrent) {
                    currentFX = effect;
                    if (effect.gameObject.CompareTag("ShovelBlockFX")) {
                        blockFX = effect;
                    }
                } else {
                    hitFX = effect;
                }
            } else {
                effect.gameObject.SetActive(false);
            }
        }
    }

    void playDiggSound() {
        if (overrideAudio == null) {
            // Without an override clip, a random clip is picked on each play. The integer
            // Random.Range excludes its upper bound, so every index it returns is valid.
            diggSound.clip = diggSounds[Random.Range(0, diggSounds.Length)];
        }
        diggSound.Play();
    }

    public void onHit(bool playEffect) {
        if (playEffect) {
            playDiggSound();
        }
        if (hitFX != null) {
            hitFX.gameObject.SetActive(true);
        }
    }
}
