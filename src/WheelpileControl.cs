/*
 * Animates a wheel pile that is hit: it hops along z for a time set by the speed of the hitting
 * body, spins while its 2D body slows, then wobbles briefly as it rolls. FixedUpdate checks
 * isOnAir, IsDrop and isRollingGround in that order and runs only the first one that is set, so
 * the phases follow one another. OnCollisionEnter2D starts the hop once the race has begun, and
 * Invoke schedules stopJump to end it. Only child 0's transform is animated; the Rigidbody2D is
 * only read for speed.
 */
using UnityEngine;
using RaceCentral;

public class WheelpileControl : MonoBehaviour {

    private const int ZERO = 0;

    private bool isOnAir = false;
    private bool IsDrop = false;
    private bool isRollingGround = false;

    private float airTimer;
    private float airStartTime;

    private Transform WheelPileTrans;
    private Rigidbody2D WheelpileRigidbody;
    private Vector3 RotateDirection = new Vector3(0, 0, 0);
    private float DefaultZ;
	private float jumpTime;
    private int targetCounter = 0;

    void Start(){

        WheelPileTrans = transform.GetChild(0);
        WheelpileRigidbody = gameObject.GetComponent<Rigidbody2D>();
        // The resting z is 0.8 above the child's starting local z, and stopJump snaps back to it.
        DefaultZ = WheelPileTrans.localPosition.z + 0.8f;
    }

    void FixedUpdate(){

        if(isOnAir){
            airTimer = Time.time - airStartTime;
            // The factor (jumpTime/2 − airTimer) changes sign at mid-jump, so z moves one way
            // during the first half and the other way during the second.
            WheelPileTrans.position = new Vector3(WheelPileTrans.position.x,WheelPileTrans.position.y, WheelPileTrans.position.z - (jumpTime/2 - airTimer) * Enums.WHEELPILE_JUMPHEIGHT );
            WheelPileTrans.Rotate(RotateDirection);
        
        }else if(IsDrop){
            WheelPileTrans.Rotate(2,0,0);
            // The drop ends once both velocity components are within ±3.
            if(WheelpileRigidbody.velocity.x >= -3 && WheelpileRigidbody.velocity.y >= -3 && WheelpileRigidbody.velocity.x <= 3 && WheelpileRigidbody.velocity.y <= 3){
                targetCounter = 0;
                isRollingGround = true;
                IsDrop = false;
            }
        }else if(isRollingGround){
            // The counter was reset to 0 when the drop ended, so the wobble lasts
            // WHEELPILE_ROLLINGCOUNTER fixed steps.
            ++targetCounter;
            WheelPileTrans.localRotation = new Quaternion(WheelPileTrans.localRotation.x - 0.01f, WheelPileTrans.localRotation.y + 0.01f, WheelPileTrans.localRotation.z - 0.01f , WheelPileTrans.localRotation.w + 0.01f);
            
            if(targetCounter >= Enums.WHEELPILE_ROLLINGCOUNTER){
                isRollingGround = false;
            }
        }
    }

    void OnCollisionEnter2D (Collision2D coll) {

        // Hits while airborne are ignored, so a second hit neither restarts the timer nor queues
        // another stopJump. The other object must have a Rigidbody2D.
        if(!isOnAir && GameManager.isRaceStart){

            float paramForce = coll.gameObject.GetComponent<Rigidbody2D>().velocity.magnitude;
            StartJump(paramForce);
        }
    }

    void StartJump(float paramForce){
        airStartTime = Time.time;
        isOnAir = true;
        
        // Picks a random spin on x and y within ±WHEELPILE_ROTATESPEED for this hop.
        RotateDirection = new Vector3(Random.Range(-Enums.WHEELPILE_ROTATESPEED, Enums.WHEELPILE_ROTATESPEED), Random.Range(-Enums.WHEELPILE_ROTATESPEED, Enums.WHEELPILE_ROTATESPEED),0);
        jumpTime = calculateJumpTime(paramForce);
        Invoke("stopJump",jumpTime);
    }

    float calculateJumpTime(float paramForce){

        // Example: a hitting speed of 48 gives 48 / 80 / 0.6 = 1.0 second; a speed of 0 gives no
        // airtime.
        return paramForce/80 / 0.6f;
    }

    /// <summary>
    /// Called by name through Invoke, so renaming this method stops the hop from ending.
    /// </summary>
    void stopJump(){

        WheelPileTrans.localPosition = new Vector3(WheelPileTrans.localPosition.x,WheelPileTrans.localPosition.y, DefaultZ);
        IsDrop = true;
        isOnAir = false;

    }
}
