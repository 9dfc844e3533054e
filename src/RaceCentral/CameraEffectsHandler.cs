/*
 * Shakes the camera after car landings and fence hits, subscribing in Start to the player's
 * landing event and the car manager's fence-hit event. Each event adds to a shake amount, and
 * LateUpdate drains that amount at a set rate per second. While an amount stays above 0.1, the
 * camera is rotated a little further each frame about one chosen axis by a sine-driven angle. Once
 * the amount falls below 0.1, the rotation snaps back to the value captured in Start. Jump and hit
 * shakes run independently and can both apply in the same frame.
 */
using UnityEngine;

namespace RaceCentral
{
    public class CameraEffectsHandler : MonoBehaviour
    {

        private bool inJumpShake = false;
        private bool inHitShake = false;
        /// <summary>
        /// The remaining amount drops by deltaTime times the decrease factor, so a shake lasts
        /// about (amount - 0.1) / factor seconds. For example, an amount of 1 and a factor of 2
        /// give 0.45 s.
        /// </summary>
        private float jumpShake = 0f;
        private float hitShake = 0f;
        // Jump Shake
        public float JumpShakeDecreaseFactor;
        /// <summary>
        /// Phase in radians, advanced by 0.8π on each shaking frame.
        /// </summary>
        public float JumpShakeAngle;
        /// <summary>
        /// Amplitude in degrees, overwritten on every landing with jump time times
        /// JumpLengthMultiplier.
        /// </summary>
        public float JumpShakeLength;
        public float JumpLengthMultiplier;
        public float JumpshakeAmount;

        // Hit Shake
        public float HitShakeDecreaseFactor;
        public float HitShakeAngle;
        public float HitShakeLength;
        public float HitLengthMultiplier;
        public float HitShakeAmount;

        /// <summary>
        /// A fence hit must exceed this force to start a hit shake.
        /// </summary>
        [Range(1, 20)]
        public float HitThreshold;

        /// <summary>
        /// Euler angles in degrees for the current frame; only the chosen axis is non-zero.
        /// </summary>
        private float XAxisFrequency;
        private float YAxisFrequency;
        private float ZAxisFrequency;

        public Axis JumpShakeAxis;
        public Axis HitShakeAxis;

        private bool inShake = false;

        Camera mainCamera;
        /// <summary>
        /// World rotation captured in Start and restored whenever a shake ends.
        /// </summary>
        Quaternion origRotation;

        public enum Axis
        {
            X,
            Y,
            Z
        }

        void Start()
        {
            mainCamera = GetComponent<Camera>();
            origRotation = mainCamera.transform.rotation;
            // hook to events
            PlayerControl.instance.OnCarLanded += OnLandingEvent;
            CarManager.instance.OnFenceHit += OnCollisionEvent;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            // Shake
            if (jumpShake > .1)
            {
                switch (JumpShakeAxis)
                {
                    case Axis.X:
                        XAxisFrequency = Mathf.Sin(JumpShakeAngle) * JumpShakeLength;
                        YAxisFrequency = 0;
                        ZAxisFrequency = 0;
                        break;
                    case Axis.Y:
                        YAxisFrequency = Mathf.Sin(JumpShakeAngle) * JumpShakeLength;
                        XAxisFrequency = 0;
                        ZAxisFrequency = 0;
                        break;
                    case Axis.Z:
                        ZAxisFrequency = Mathf.Sin(JumpShakeAngle) * JumpShakeLength;
                        XAxisFrequency = 0;
                        YAxisFrequency = 0;
                        break;
                    default:
                        break;
                }

                // Stepping by 0.8π makes the sine alternate in sign, and the cycle repeats every 5
                // frames. Starting from 0, the phases are 0, 0.8π, 1.6π, 0.4π and 1.2π, giving
                // sines of 0, 0.59, -0.95, 0.95 and -0.59.
                JumpShakeAngle = (JumpShakeAngle + Mathf.PI * 0.8f) % (2 * Mathf.PI);
                // The offset is multiplied onto the current rotation, so offsets build up frame to
                // frame until the reset restores origRotation.
                mainCamera.transform.rotation *= Quaternion.Euler(XAxisFrequency, YAxisFrequency, ZAxisFrequency);
                jumpShake -= Time.deltaTime * JumpShakeDecreaseFactor;
            }

            if (hitShake > .1)
            {
                switch (HitShakeAxis)
                {
                    case Axis.X:
                        XAxisFrequency = Mathf.Sin(HitShakeAngle) * HitShakeLength;
                        YAxisFrequency = 0;
                        ZAxisFrequency = 0;
                        break;
                    case Axis.Y:
                        YAxisFrequency = Mathf.Sin(HitShakeAngle) * HitShakeLength;
                        XAxisFrequency = 0;
                        ZAxisFrequency = 0;
                        break;
                    case Axis.Z:
                        ZAxisFrequency = Mathf.Sin(HitShakeAngle) * HitShakeLength;
                        XAxisFrequency = 0;
                        YAxisFrequency = 0;
                        break;
                    default:
                        break;
                }

                HitShakeAngle = (HitShakeAngle + Mathf.PI * 0.8f) % (2 * Mathf.PI);
                mainCamera.transform.rotation *= Quaternion.Euler(XAxisFrequency, YAxisFrequency, ZAxisFrequency);
                hitShake -= Time.deltaTime * HitShakeDecreaseFactor;
            }

            // The reset runs once the amount drops below 0.1, even when a decrement takes it
            // below 0.
            if (jumpShake < .1 && inJumpShake)
            {
                inJumpShake = false;
                // reset camera angle
                mainCamera.transform.rotation = origRotation;
            }

            if (hitShake < .1 && inHitShake)
            {
                inHitShake = false;
                // reset camera angle
                mainCamera.transform.rotation = origRotation;
            }


        }

        /// <summary>
        /// inJumpShake is set even for a zero jump time, so the next LateUpdate restores
        /// origRotation if no amount remains. Repeated landings stack their amounts, and the latest
        /// landing sets the amplitude.
        /// </summary>
        private void Shake(float jumpTime)
        {
            inJumpShake = true;
            if (jumpTime > 0)
            {
                jumpShake += JumpshakeAmount;
                JumpShakeLength = jumpTime * JumpLengthMultiplier;
            }
        }


        private void HitShake(float force)
        {
            // A hit that arrives while a hit shake is running is ignored, so hits don't stack. For
            // example, force 12 against threshold 5, with a multiplier of 0.5, gives a 6-degree
            // amplitude.
            if (force > HitThreshold && !inHitShake)
            {
                inHitShake = true;
                hitShake += HitShakeAmount;
                HitShakeLength = force * HitLengthMultiplier;
            }
        }

        private void OnLandingEvent(float value)
        {
            Shake(value);
        }

        private void OnCollisionEvent(float value)
        {
            HitShake(value);
        }
    }
}
