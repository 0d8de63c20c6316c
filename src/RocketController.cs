using UnityEngine;

public class RocketController : EmittedObjectController {
    private Transform target;

    public override void init(AbstractEmitter emitter, CharacterController character, int idx) {
        base.init(emitter, character, idx);
        var motionController = GetComponent<TargetMotionController>();
        motionController.target = emitter.target;
        motionController.move = true;
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
