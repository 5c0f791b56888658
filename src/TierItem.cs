/*
 * Drives a draggable tyre in the garage. It reacts to PickController events to swap a flat tyre
 * between its squashed ground shape and its rounder air shape, plays a landing sound, and freezes
 * the body once it has landed. It also moves mud between the tyre and the car's left or right tyre
 * mud when the tyre enters or leaves a container. flatCounter indexes groundStages and airStages:
 * BecameFlat sets it to 4, each pump step lowers it by one, and Transition ends the flat state at
 * 0. mudBase and mudTriangle hold whichever mud pair currently follows the tyre, so Transition
 * animates that pair. Start must run first, because it subscribes the handlers and resolves these
 * references.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera {
    public class TierItem : MonoBehaviour {
        public ToggleAnimation carLifterToggle;
        public Transform carSocket;
        public CarScanner carScanner;
        public SpriteRenderer screen;
        public Sprite checkedScreen;
        public Transform rimContainer;
        public Transform flatTireTriangle;
        public bool isFlat;
        public int flatCounter;
        public bool onGround;
        public Transform mud;
        public AudioClip topSound, bottomSound;
        public bool isDirty, shouldBeDirty;
        public GameObject basRimPrefab;
        /// <summary>
        /// Stage tables indexed by flatCounter, with index 0 as the full tyre. BecameFlat starts at
        /// 4, so each list needs at least five entries.
        /// </summary>
        public List<TierItem.TireStage> groundStages = new List<TierItem.TireStage>();
        public List<TierItem.TireStage> airStages = new List<TierItem.TireStage>();

        private PickController pc;
        private Rims onCarRim;
        public Transform tire { get; set; }
        private Sprite tierSprite;
        private Sprite rimSprite;
        private bool alreadyCalled;
        /// <summary>
        /// mouseUpPosY is the height at release, compared in HandleHitGround with the landing
        /// height. inAirPosY and onGroundPosY are the targets of FlatTireLift.
        /// </summary>
        private float mouseUpPosY, inAirPosY = -0.11f, onGroundPosY = 0.06f;
        /// <summary>
        /// FlatTireLift targets: the tyre is wider on the ground (0.85 x 0.8) and taller in the air
        /// (0.8 x 0.85). The triangle shrinks to 0.4 while lifted and returns to 1 when lowered.
        /// </summary>
        private Vector2 inAirScale = new Vector2(0.8f, 0.85f), onGroundScale = new Vector2(0.85f, 0.8f), inAirTriangleScale = new Vector2(0.4f, 0.4f);
        private float tirePosYNr = 0.015f;
        private Vector2 tireScale = new Vector2(0.0375f, 0.05f);
        private float triangleScaleNr = 0.2f;
        private Transform mudBase, mudTriangle;
        private GameObject onCarMud, mudGroup, mudArea;
        private bool alreadyPlayed;

        void Start() {
            pc = GetComponent<PickController>();
            // The true argument also finds inactive children, so the mud objects resolve even
            // while hidden.
            mudGroup = GetComponentInChildren<MudGroupController>(true).gameObject;
            mudArea = GetComponentInChildren<MudArea>(true).gameObject;
            // Child 0 is taken as the tyre itself; its sprite and transform are what the stage
            // animations move.
            tierSprite = transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
            tire = transform.GetChild(0);
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseUp += HandleMouseUp;
            pc.OnHitGround += HandleHitGround;
            pc.OnGround += HandleGround;
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
            pc.OnWasDiscarded += HandleWasDiscarded;
            if (carLifterToggle != null) {
                carLifterToggle.OnToggled += HandleLifterToggled;
            }

            // On a car, the tyre's side comes from comparing its x with the car's. Right of the
            // car's centre uses rightTierMud; otherwise, including an equal x, it uses
            // leftTierMud. Each mud holder keeps its base at child 0 and its triangle at child 1.
            // A loose tyre uses its own mud.
            if(GetComponentInParent<CarTest>() != null) {
                if(transform.position.x > GetComponentInParent<CarTest>().transform.position.x) {
                    mudBase = GetComponentInParent<CarTest>().rightTierMud.GetChild(0);
                    mudTriangle = GetComponentInParent<CarTest>().rightTierMud.GetChild(1);
                    onCarMud = GetComponentInParent<CarTest>().rightTierMud.gameObject;
                }
                else {
                    mudBase = GetComponentInParent<CarTest>().leftTierMud.GetChild(0);
                    mudTriangle = GetComponentInParent<CarTest>().leftTierMud.GetChild(1);
                    onCarMud = GetComponentInParent<CarTest>().leftTierMud.gameObject;
                }
            }
            else {
                mudBase = mud.GetChild(0);
                mudTriangle = mud.GetChild(1);
            }
        }

        private void HandleLifterToggled() {
            // Only the tyres of the car standing on the lifter follow it.
            if (GetComponentInParent<ToggleAnimation>() != carLifterToggle) return;
            // An open lifter lets the tyre be dragged and clicked. A closed lifter blocks movement
            // and disables the BoxCollider2D.
            EnableChanging(!carLifterToggle.closed);
            if (isFlat) {
                // A flat tyre also eases into its lifted shape, or back to its ground shape, over
                // 0.1 s.
                CallFlatTireLift(!carLifterToggle.closed);
            }
        }

        private void HandleMouseDown() {
            if (!pc.disableMove) {
                // Cancelling the pending EnableIsKinematic from an earlier fall keeps the held
                // tyre's Rigidbody2D from turning kinematic. Clearing alreadyPlayed lets the next
                // landing sound play.
                CancelInvoke();
                alreadyPlayed = false;
                // A flat tyre picked up off the ground swaps to the air stage of its current
                // flatCounter.
                if (isFlat && onGround) {
                    TransitionTire(false);
                }
            }
        }

        private void HandleMouseUp() {
            mouseUpPosY = transform.position.y;
            alreadyCalled = false;
        }

        /// <summary>
        /// onGround is cleared first, so TransitionTire(false) takes its air-to-ground branch,
        /// which sets onGround back to true.
        /// </summary>
        private void HandleHitGround(Collision2D col) {
            onGround = false;
            if (isFlat) {
                TransitionTire(false);
            }
            // The fall height picks the sound and the settle delay. A fall of up to 3 units plays
            // bottomSound and freezes after 0.4 s. Released at y=5 and landing at y=1 is a 4 unit
            // fall, so it plays topSound and waits 0.8 s. alreadyPlayed stops bounces from
            // repeating the sound.
            if (mouseUpPosY - transform.position.y <= 3f) {
                if (!alreadyPlayed) {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, bottomSound.name);
                    alreadyPlayed = true;
                }
                Invoke("EnableIsKinematic", 0.4f);
            }
            else {
                if (!alreadyPlayed) {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, topSound.name);
                    alreadyPlayed = true;
                }
                Invoke("EnableIsKinematic", 0.8f);
            }
        }

        /// <summary>
        /// Same air-to-ground swap as a landing, without sound or freezing.
        /// </summary>
        private void HandleGround(Collider2D col) {
            onGround = false;
            if (isFlat) {
                TransitionTire(false);
            }
        }

        private void HandleWasAccepted(Container con) {
            // Sponge, right hand and trolley socket do not move mud.
            if (con.tagName == TagName.Sponge || con.tagName == TagName.CharHandR || con.tagName == TagName.TrolleySocket) return;
            // A full tyre put back on a car that has no flat tyre left repairs its flat wheels.
            if (GetComponentInParent<CarTest>().flatWheels.gameObject.activeSelf && !Array.Exists(GetComponentInParent<CarTest>().GetComponentsInChildren<TierItem>(), t => t.isFlat)) ChangeTire();

            // With an active dirt defect and a dirty tyre, the mud moves onto the car. The tyre's
            // mud objects are hidden, the car's side mud is shown in the same pose, and mudBase
            // and mudTriangle are repointed so later pumping animates the car's mud.
            if (GetComponentInParent<CarTest>().dirtDefect.gameObject.activeSelf && isDirty) {
                isDirty = false;
                mud.gameObject.SetActive(false);
                mudArea.SetActive(false);
                mudGroup.SetActive(false);

                if (transform.position.x > GetComponentInParent<CarTest>().transform.position.x) {
                    GetComponentInParent<CarTest>().rightTierMud.gameObject.SetActive(true);
                    onCarMud = GetComponentInParent<CarTest>().rightTierMud.gameObject;
                    // The pose is copied before repointing, while mudBase and mudTriangle still
                    // refer to the tyre's own mud.
                    GetComponentInParent<CarTest>().rightTierMud.GetChild(0).localPosition = mudBase.localPosition;
                    GetComponentInParent<CarTest>().rightTierMud.GetChild(0).localScale = mudBase.localScale;
                    GetComponentInParent<CarTest>().rightTierMud.GetChild(1).localPosition = mudTriangle.localPosition;
                    GetComponentInParent<CarTest>().rightTierMud.GetChild(1).localScale = mudTriangle.localScale;
                    mudBase = GetComponentInParent<CarTest>().rightTierMud.GetChild(0);
                    mudTriangle = GetComponentInParent<CarTest>().rightTierMud.GetChild(1);
                }
                else {
                    GetComponentInParent<CarTest>().leftTierMud.gameObject.SetActive(true);
                    onCarMud = GetComponentInParent<CarTest>().leftTierMud.gameObject;
                    GetComponentInParent<CarTest>().leftTierMud.GetChild(0).localPosition = mudBase.localPosition;
                    GetComponentInParent<CarTest>().leftTierMud.GetChild(0).localScale = mudBase.localScale;
                    GetComponentInParent<CarTest>().leftTierMud.GetChild(1).localPosition = mudTriangle.localPosition;
                    GetComponentInParent<CarTest>().leftTierMud.GetChild(1).localScale = mudTriangle.localScale;
                    mudBase = GetComponentInParent<CarTest>().leftTierMud.GetChild(0);
                    mudTriangle = GetComponentInParent<CarTest>().leftTierMud.GetChild(1);
                }
            }
            else {
               // Without mud to transfer, only the references move to the side mud, so transitions
               // drive it and HandleWasRemoved can test onCarMud.
               if(transform.position.x > GetComponentInParent<CarTest>().transform.position.x) {
                    onCarMud = GetComponentInParent<CarTest>().rightTierMud.gameObject;
                    mudBase = GetComponentInParent<CarTest>().rightTierMud.GetChild(0);
                    mudTriangle = GetComponentInParent<CarTest>().rightTierMud.GetChild(1);
                }
               else {
                    onCarMud = GetComponentInParent<CarTest>().leftTierMud.gameObject;
                    mudBase = GetComponentInParent<CarTest>().leftTierMud.GetChild(0);
                    mudTriangle = GetComponentInParent<CarTest>().leftTierMud.GetChild(1);
                }
            }
        }

        /// <summary>
        /// Reverses the accepted case for any container except the sponge and right hand.
        /// </summary>
        private void HandleWasRemoved(Container con) {
            if (con.tagName == TagName.Sponge || con.tagName == TagName.CharHandR) return;

            // The mud comes back only if the car's side mud is showing, its holder's parent is
            // active, and shouldBeDirty is set. GetComponentInChildren with true also searches
            // inactive objects, so the check tests the first renderer found.
            if (onCarMud != null && onCarMud.GetComponentInChildren<SpriteRenderer>(true).gameObject.activeSelf && shouldBeDirty &&
                onCarMud.transform.parent.gameObject.activeSelf) {
                isDirty = true;
                mud.gameObject.SetActive(true);
                mudArea.SetActive(true);
                mudGroup.SetActive(true);
                // The car mud's pose is copied onto the tyre's mud before the references switch
                // back to it and the car copy is hidden.
                mud.GetChild(0).localPosition = mudBase.localPosition;
                mud.GetChild(0).localScale = mudBase.localScale;
                mud.GetChild(1).localPosition = mudTriangle.localPosition;
                mud.GetChild(1).localScale = mudTriangle.localScale;
                mudBase = mud.GetChild(0);
                mudTriangle = mud.GetChild(1);
                onCarMud.SetActive(false);
            }
        }

        /// <summary>
        /// Same mud return as HandleWasRemoved, run when the tyre is discarded from a container.
        /// </summary>
        private void HandleWasDiscarded(Container con) {
            if (con.tagName == TagName.Sponge || con.tagName == TagName.CharHandR) return;

            if (onCarMud != null && onCarMud.GetComponentInChildren<SpriteRenderer>(true).gameObject.activeSelf && shouldBeDirty &&
                onCarMud.transform.parent.gameObject.activeSelf) {
                isDirty = true;
                mud.gameObject.SetActive(true);
                mudArea.SetActive(true);
                mudGroup.SetActive(true);
                mud.GetChild(0).localPosition = mudBase.localPosition;
                mud.GetChild(0).localScale = mudBase.localScale;
                mud.GetChild(1).localPosition = mudTriangle.localPosition;
                mud.GetChild(1).localScale = mudTriangle.localScale;
                mudBase = mud.GetChild(0);
                mudTriangle = mud.GetChild(1);
                onCarMud.SetActive(false);
            }
        }

        /// <summary>
        /// An empty rim container is left alone. Otherwise its first child is destroyed and a new
        /// basRimPrefab instance is received. DoNotAcceptAnything is lifted only around that
        /// Receive and then set back to true.
        /// </summary>
        public void ResetRim() {
            Container con = rimContainer.GetComponent<Container>();

            if (!con.IsEmpty) {
                con.DoNotAcceptAnything = false;
                ((con.transform.GetChild(0)).GetComponent<PickController>()).SelfDestroy();
                GameObject rim = Instantiate(basRimPrefab);
                con.Receive(rim.GetComponent<PickController>());
                con.DoNotAcceptAnything = true;
            }
        }

        private void ChangeTire() {
            // Marks the car's flat-wheels defect fixed each call. The screen shows checkedScreen
            // only while the scanner still lists that defect, and the defect is then removed from
            // the list, so this happens once.
            GetComponentInParent<CarTest>().flatWheels.DefectFixed();
            if (carScanner.defects.Contains(GetComponentInParent<CarTest>().flatWheels)) {
                screen.sprite = checkedScreen;
                carScanner.defects.Remove(GetComponentInParent<CarTest>().flatWheels);
            }
            print("play sound");
            alreadyCalled = false;
        }

        private void EnableIsKinematic() {
            // Clearing alreadyPlayed lets the next landing sound again. A kinematic body is no
            // longer moved by physics, so the tyre stays where it settled.
            alreadyPlayed = false;
            GetComponent<Rigidbody2D>().isKinematic = true;
        }

        /// <summary>
        /// Movement and the click collider are switched together; disableMove is the inverse of
        /// enable.
        /// </summary>
        public void EnableChanging(bool enable) {
            pc.disableMove = !enable;
            GetComponent<BoxCollider2D>().enabled = enable;
        }

        /// <summary>
        /// Eases the tyre and triangle over 0.1 s from their current pose to the lifted or lowered
        /// pose. Progress is t = 1 - (endTime - now) / 0.1, so 0.04 s left gives t = 0.6. The tyre
        /// keeps its x position.
        /// </summary>
        IEnumerator FlatTireLift(bool inAir) {
            float endTime = Time.time + 0.1f;
            float fromPosY = tire.transform.localPosition.y, fromScaleX = tire.transform.localScale.x,
                fromTriangleScaleX = flatTireTriangle.localScale.x, fromScaleY = tire.transform.localScale.y, fromTriangleScaleY = flatTireTriangle.localScale.y;

            while (Time.time <= endTime) {
                flatTireTriangle.localScale = new Vector3(Mathf.Lerp(fromTriangleScaleX, inAir ? inAirTriangleScale.x : 1f, 1f - (endTime - Time.time) / 0.1f), 
                    Mathf.Lerp(fromTriangleScaleY, inAir ? inAirTriangleScale.y : 1f, 1f - (endTime - Time.time) / 0.1f));
                tire.localPosition = new Vector3(tire.localPosition.x, Mathf.Lerp(fromPosY, inAir ? inAirPosY : onGroundPosY, 1f - (endTime - Time.time) / 0.1f));
                tire.localScale = new Vector3(Mathf.Lerp(fromScaleX, inAir ? inAirScale.x : onGroundScale.x, 1f - (endTime - Time.time) / 0.1f),
                    Mathf.Lerp(fromScaleY, inAir ? inAirScale.y : onGroundScale.y, 1f - (endTime - Time.time) / 0.1f), 1f);
                yield return null;
            }
            // After the loop, Time.time is past endTime, so t exceeds 1. Mathf.Lerp clamps it, and
            // the pose lands exactly on the target.
            flatTireTriangle.localScale = new Vector3(Mathf.Lerp(fromTriangleScaleX, inAir ? inAirTriangleScale.x : 1f, 1f - (endTime - Time.time) / 0.1f),
                Mathf.Lerp(fromTriangleScaleY, inAir ? inAirTriangleScale.y : 1f, 1f - (endTime - Time.time) / 0.1f));
            tire.localPosition = new Vector3(tire.localPosition.x, Mathf.Lerp(fromPosY, inAir ? inAirPosY : onGroundPosY, 1f - (endTime - Time.time) / 0.1f));
            tire.localScale = new Vector3(Mathf.Lerp(fromScaleX, inAir ? inAirScale.x : onGroundScale.x, 1f - (endTime - Time.time) / 0.1f),
                Mathf.Lerp(fromScaleY, inAir ? inAirScale.y : onGroundScale.y, 1f - (endTime - Time.time) / 0.1f), 1f);
        }

        public void CallFlatTireLift(bool inAir) {
            StartCoroutine(FlatTireLift(inAir));
        }

        /// <summary>
        /// A tyre turns flat at stage 4. Its polygon collider drops by 0.74, and PickController
        /// recomputes its base point and stops treating it as a ball.
        /// </summary>
        public void BecameFlat() {
            isFlat = true;
            flatCounter = 4;
            GetComponent<PolygonCollider2D>().offset = new Vector2(0f, -0.74f);
            pc.CalculatePolyCollBasePoint();
            pc.isBall = false;
        }

        /// <summary>
        /// justPump keeps the surface and moves one stage fuller, flatCounter - 1, over 0.6 s.
        /// Otherwise the stage stays and the ground and air tables are swapped in 0.1 s, toggling
        /// onGround. Example: on the ground at stage 3, a pump animates groundStages[3] to
        /// groundStages[2] and leaves flatCounter at 2. A pump needs flatCounter of at least 1.
        /// </summary>
        public void TransitionTire(bool justPump) {
            TierItem.TireStage _tireStage, _nextTire;
            float waitTime = 0.6f;

            if (onGround) {
                _tireStage = groundStages[flatCounter];

                if (justPump) {
                    _nextTire = groundStages[flatCounter - 1];
                    --flatCounter;
                }
                else {
                    _nextTire = airStages[flatCounter];
                    onGround = false;
                    waitTime = 0.1f;
                }
            }
            else {
                _tireStage = airStages[flatCounter];
                if (justPump) {
                    _nextTire = airStages[flatCounter - 1];
                    --flatCounter;
                }
                else {
                    _nextTire = groundStages[flatCounter];
                    onGround = true;
                    waitTime = 0.1f;
                }
            }
            // flatCounter is already updated here, so the end of Transition sees the new stage.
            StartCoroutine(Transition(_tireStage, _nextTire, waitTime));
        }

        public void ResetTire() {
            // Animates from the current ground stage to the full tyre. flatCounter is zeroed after
            // the coroutine's first frame, so its final step takes the full-tyre branch.
            StartCoroutine(Transition(groundStages[flatCounter], groundStages[0], 0.1f));
            flatCounter = 0;
            isFlat = false;
        }

        IEnumerator Transition(TireStage oldTire, TireStage newTire, float timeInterval) {
            float endTime = Time.time + timeInterval;
            // toPos shifts the object by the change in collider offset. Going from -0.5 to -0.74
            // raises it by 0.24, so the collider's bottom stays in place.
            Vector3 fromPos = transform.position, toPos = transform.position + new Vector3(0f, oldTire.polyOffset - newTire.polyOffset, 0f);
            while (Time.time <= endTime) {
                // Each mud piece follows its tyre or triangle pose with z lowered by 0.01.
                mudBase.localPosition = Vector3.Lerp(oldTire.tirePos - new Vector3(0f, 0f, 0.01f), newTire.tirePos - new Vector3(0f, 0f, 0.01f), 1f - (endTime - Time.time) / timeInterval);
                tire.localPosition = Vector3.Lerp(oldTire.tirePos, newTire.tirePos, 1f - (endTime - Time.time) / timeInterval);
                mudBase.localScale = Vector3.Lerp(oldTire.tireScale, newTire.tireScale, 1f - (endTime - Time.time) / timeInterval);
                tire.localScale = Vector3.Lerp(oldTire.tireScale, newTire.tireScale, 1f - (endTime - Time.time) / timeInterval);
                flatTireTriangle.localPosition = Vector3.Lerp(oldTire.trianglePos, newTire.trianglePos, 1f - (endTime - Time.time) / timeInterval);
                flatTireTriangle.localScale = Vector3.Lerp(oldTire.triangleScale, newTire.triangleScale, 1f - (endTime - Time.time) / timeInterval);
                mudTriangle.localPosition = Vector3.Lerp(oldTire.trianglePos - new Vector3(0f, 0f, 0.01f), newTire.trianglePos - new Vector3(0f, 0f, 0.01f), 1f - (endTime - Time.time) / timeInterval);
                mudTriangle.localScale = Vector3.Lerp(oldTire.triangleScale, newTire.triangleScale, 1f - (endTime - Time.time) / timeInterval);

                // The body is moved only when the new collider offset is lower and the tyre is not
                // on a car.
                if (newTire.polyOffset < oldTire.polyOffset && GetComponentInParent<CarTest>() == null)
                    transform.position = Vector3.Lerp(fromPos, toPos, 1f - (endTime - Time.time) / timeInterval);
                yield return null;
            }

            if(GetComponentInParent<CarTest>()!= null) {
                if(newTire.polyOffset < oldTire.polyOffset) {
                    // On a car each pumping step levels the tilted body by 0.375 degrees toward
                    // zero. The angle reads 0..360, so a negative tilt reads above 180.
                    if (GetComponentInParent<CarTest>().transform.localEulerAngles.z != 0f) {
                        if (GetComponentInParent<CarTest>().transform.localEulerAngles.z > 180f) {
                            // A tilt reading 359 becomes 359.375, and one reading 2 becomes 1.625;
                            // each step is a fixed 0.375.
                            GetComponentInParent<CarTest>().transform.localEulerAngles += new Vector3(0f, 0f, 0.375f);
                        }
                        else {
                            GetComponentInParent<CarTest>().transform.localEulerAngles -= new Vector3(0f, 0f, 0.375f);
                        }
                    }
                }
            }

            // The final values are set exactly, so a frame that ends short of t = 1 still leaves
            // the stage's true pose and collider offset.
            GetComponent<PolygonCollider2D>().offset = new Vector2(0f, newTire.polyOffset);
            tire.localPosition = newTire.tirePos;
            tire.localScale = newTire.tireScale;
            flatTireTriangle.localPosition = newTire.trianglePos;
            flatTireTriangle.localScale = newTire.triangleScale;

            mudBase.localPosition = newTire.tirePos - new Vector3(0f, 0f, 0.01f);
            mudBase.localScale = newTire.tireScale;
            mudTriangle.localPosition = newTire.trianglePos - new Vector3(0f, 0f, 0.01f);
            // In an air stage the mud triangle is placed 0.01 the other way on z.
            if (airStages.Contains(newTire)) {
                mudTriangle.localPosition = newTire.trianglePos + new Vector3(0f, 0f, 0.01f);
            }
            mudTriangle.localScale = newTire.triangleScale;

            // At stage 0 the tire is full: no longer flat, not counted as on the ground, and round
            // again for PickController; on a car it repairs the flat wheels.
            if (flatCounter == 0) {
                isFlat = false;
                if (onGround) { onGround = false; }
                pc.CalculatePolyCollBasePoint();
                pc.isBall = true;
                if (GetComponentInParent<CarTest>() != null) ChangeTire();
            }
        }

        /// <summary>
        /// One shape step: local pose of the tyre and triangle plus the y offset given to the
        /// PolygonCollider2D.
        /// </summary>
        [System.Serializable]
        public class TireStage {
            public Vector3 tirePos, tireScale, trianglePos, triangleScale;
            public float polyOffset;
        }
    }
}
