/*
 * Fires a shot by having each EmitterController in emitters spawn a projectile, optionally kicking
 * the character back and showing effect for effectTime seconds. While a shot is in flight, further
 * emit calls only raise shotQueued. onShotCompleted is called by the index-0 projectile; it clears
 * shooting and replays one queued shot.
 */
using UnityEngine;

public class AbstractEmitter : MonoBehaviour {
    public EmitterController[] emitters;
    public GameObject effect;
    public float effectTime;
    public bool generateBlowback;
    public CharacterController character;
    public static readonly object queueLocker = new object();
    public static readonly object shootLocker = new object();
    public int shotQueued;
    public bool shooting;
    public Transform target;

    public void emit() {
        lock(shootLocker) {
            if(shooting) {
                lock(queueLocker) {
                    shotQueued++;
                }
                return;
            }

            shooting = true;
            if (generateBlowback) {
                character.characterPhysics.blowback();
            }
            int idx = 0;
            foreach(var emitter in emitters) {
                // idx numbers the emitters from 0. Only the projectile given 0 digs blocks and
                // reports completion back to this emitter.
                emitter.emit(this, idx++);
                if (effect != null) {
                    effect.SetActive(true);
                    Invoke("deactivateEffect", effectTime);
                }
            }
        }

    }


    void deactivateEffect() {
        effect.SetActive(false);
    }

    /// <summary>
    /// Clearing shooting before taking a queued shot lets the replayed emit fire instead of being
    /// queued again. Each completion consumes at most one queued shot.
    /// </summary>
    public void onShotCompleted() {
        lock (shootLocker) {
            shooting = false;
        }
        bool shootQueued = false;
        lock (queueLocker) {
            if(shotQueued > 0) {
                shotQueued--;
                shootQueued = true;
            }
        }
        if (shootQueued) {
            emit();
        }
    }
}
