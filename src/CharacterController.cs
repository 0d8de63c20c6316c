using UnityEngine;

public class CharacterController : MonoBehaviour {

    public GameController gameController;

    public ShowelController shovel;

    public GameObject staticCharacter;

    public GameObject mainCharacter;

    public AnimatedShovelController animatedShovel;
    public CharacterPhysicsController characterPhysics;
    public GameObject characterBase;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Pushes the body with the blowback force and starts the shovel animation in the same call.
    /// </summary>
    public void prepare()
    {
        characterPhysics.blowback();
        animatedShovel.play();
    }

    public void init()
    {
        staticCharacter.SetActive(false);
        mainCharacter.SetActive(true);
        // The shovel is displayed and activated, along with its effect if it has one, before
        // blowback applies the first push.
        shovel.display();
        shovel.gameObject.SetActive(true);
        if (shovel.currentFX != null)
        {
            shovel.currentFX.gameObject.SetActive(true);
        }

        characterPhysics.blowback();
    }

    public void digg()
    {
        // A shovel with an emitter fires that emitter instead of driving the body down, so only
        // shovels without one dig physically.
        if (shovel.emitter == null)
        {
            characterPhysics.diggDown();
        }
        else
        {
            shovel.emitter.emit();
        }
    }

    public void reset()
    {
        // Reverses the visibility changes made by init but applies no force.
        mainCharacter.SetActive(false);
        staticCharacter.SetActive(true);
        shovel.gameObject.SetActive(false);
        if (shovel.currentFX != null)
        {
            shovel.currentFX.gameObject.SetActive(false);
        }
    }

    public void onBlockBottomHit(DiggedBlockController block, bool playEffect)
    {
        shovel.onHit(playEffect);
        gameController.onBlockDigged(block);
    }

    public void activateTrigger()
    {
        characterPhysics.setTriggerState(true);
    }

    public void setPhysicalShovel(bool value)
    {
        // The physics object and the base always switch layers together, so they never end up on
        // different layers.
        if (value)
        {
            characterPhysics.gameObject.layer = 10; // shovel
            characterBase.layer = 10; // shovel
        }
        else
        {
            characterPhysics.gameObject.layer = 0; // default
            characterBase.layer = 0; // default
        }
    }
}
