/*
 * Lets the player drive a car in a 2D scene by dragging it, through the PickController mouse-down,
 * drag and up events wired in Start. While dragging, the car moves along the road polygons, turns
 * to face its direction of travel, scrolls the screen near the screen edges, and in the dealership
 * can snap into a left or right sale slot or be hovered onto the dealership button. On release the
 * car is handed to a CarSlot container, flung with a physics impulse, or pushed back inside the
 * scene limits. While rotateRims is set, Update spins the rims and checks each tire for
 * flat-making or dirt obstacles. While verifyCarPos is set, Update keeps the car on the road until
 * it slows down. Front-seat container events start and stop the engine smoke and sound. The
 * defect, paint, purchase and reset methods are public and are called from outside this class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class CarTest : MonoBehaviour
    {
        /// <summary>
        /// Gates dragging in HandleMouseDown and HandleMouseDrag. PurchaseCar sets it; selling into
        /// a slot and CarIsPurchasableAgain clear it.
        /// </summary>
        public bool carPurchased = true;
        public TowTruckCaller towTruckCaller;

        /// <summary>
        /// Movement in HandleMouseDrag is applied only where the new point lies inside this polygon
        /// or roadCarDS. Released cars are parented under whichever polygon's parent contains them.
        /// </summary>
        public PolygonCollider2D road;
        public PolygonCollider2D roadCarDS;
        /// <summary>
        /// Filters the zero-length cast in ScanForContainer that looks for a CarSlot container
        /// under the car.
        /// </summary>
        public LayerMask layerMask;
        /// <summary>
        /// randomDefects holds indices into Defects. CreateDefects fills it, and DefectsEnabled
        /// switches the objects at those indices on or off.
        /// </summary>
        public List<GameObject> Defects;
        public List<int> randomDefects = new List<int>();
        public List<SpriteRenderer> spritesToPaint;
        /// <summary>
        /// One paint strength per colour index 0..7. Start adds the eight entries, so PaintTheCar
        /// must not run before Start.
        /// </summary>
        public List<float> counters = new List<float>();

        public CarDefect gasDefect;
        public CarDefect scratchDefect;
        public CarDefect flatWheels;
        public CarDefect oilDefect;
        public CarDefect dirtDefect;
        public CarDefect electronicDefect;
        public ControlPanelModes scrubberMachine;
        public string scrubberAnimationName;
        public Container frontSittingContainer;
        public Transform soapEffects;
        public Transform waterEffects;
        public Transform sparkleEffects;
        public Container leftTierCon;
        public Transform leftTierMud;
        public Container rightTierCon;
        public Transform rightTierMud;
        public DoubleDoor doubleDoor;
        /// <summary>
        /// Filters the cast under each tire in DetetectObstacle, which looks for MakeFlatTiers and
        /// MakeDirt objects.
        /// </summary>
        public LayerMask layerMaskForObs;

        /// <summary>
        /// World position recorded in Start. When another car snaps into this car's sale slot, this
        /// car is moved back here.
        /// </summary>
        public Vector3 startPos;
        /// <summary>
        /// Target y used by PushToRoadIfOccupied when the CarSlot under the car already holds
        /// another car.
        /// </summary>
        float pushToY = 2.5f;

        /// <summary>
        /// Recomputed in DetetectObstacle from every child TierItem. A new flat happens only while
        /// it is false.
        /// </summary>
        public bool flatTiers;
        /// <summary>
        /// While true, Update turns the rims from the car's x position and checks both tires for
        /// obstacles.
        /// </summary>
        public bool rotateRims;

        /// <summary>
        /// Shrink applied per unit of height in UpdateScale. The scale drops by minScaleDifference
        /// for every 5 world units of y.
        /// </summary>
        public float minScaleDifference;
        /// <summary>
        /// carFront and carBack show the car's two facings. HandleMouseDrag keeps exactly one of
        /// them active: positive x scale shows carFront, negative shows carBack.
        /// </summary>
        public GameObject carFront;
        public GameObject carBack;
        public ParticleSystem carSmoke;

        public bool soapIsOn;
        public bool theBrokenCar;

        public AudioClip engineSound;
        public AudioClip withoutEngingeSound;
        public AudioClip startEngine;
        public AudioClip sellSound;
        /// <summary>
        /// engineAudio plays alongside the smoke in ItsWorking. driveAudio's volume follows
        /// horizontal movement. Either may be null when no clip is assigned, so every use checks
        /// first.
        /// </summary>
        AudioController engineAudio, driveAudio;

        Rigidbody2D rigidBody;
        PickController pc;

        /// <summary>
        /// Offset from the mouse to the car at grab time, so the car keeps the same grab point
        /// instead of jumping its centre to the cursor.
        /// </summary>
        Vector2 clickOffset;
        Vector2 lastCarPos;
        /// <summary>
        /// True while a PushBack coroutine runs. Update checks it so it does not start overlapping
        /// push-backs every frame.
        /// </summary>
        bool isMoving;
        /// <summary>
        /// Set on release after a fling and cleared by most other transitions. While true, Update
        /// keeps the car on the road, drives the sound and stops the rims when the car slows.
        /// </summary>
        public bool verifyCarPos;
        bool occupied;

        /// <summary>
        /// Smoothed per-frame displacement of the car during a drag. It decides the facing flip and
        /// the drive volume, and becomes the release impulse.
        /// </summary>
        Vector2 mouseDelta;
        /// <summary>
        /// Last position inside either road polygon. Update pushes the car back to this x when it
        /// leaves the road.
        /// </summary>
        Vector3 lastPosInScene;

        /// <summary>
        /// Edges of the currently selected scene, refreshed by CalculateSceneLimits on every
        /// mouse-down and after Over.
        /// </summary>
        Vector3 leftLimit;
        Vector3 rightLimit;

        int defectsNr;
        Color colorOnStart;

        public float carZ
        {
            get;
            set;
        }

        /// <summary>
        /// Make a dirt patch splash once per tire while that tire stays on dirt. They are cleared
        /// when the tire is over no dirt.
        /// </summary>
        bool dontCallAgainLeft, dontCallAgainRight;

        bool defectsAlreadyMade;
        public bool inCarDealerShip;

        PickController character;

        /// <summary>
        /// Hover timing for Over. OverTimer adds up frame time and is reset when more than 0.5 s
        /// passes between Over calls.
        /// </summary>
        float LastOverTime;
        float OverTimer;

        /// <summary>
        /// isSnapped marks a drag that is currently held in a dealership sale slot. inLeftSocket
        /// and inRightSocket say which slot, so HandleMouseUp can parent the car there.
        /// </summary>
        bool isSnapped;
        bool inLeftSocket;
        bool inRightSocket;
        bool isSoundPlaying;

        bool screenMoved;
        bool engineStarted;

        /// <summary>
        /// Last tire taken out of each tire container. ResetTires(true) puts them back.
        /// </summary>
        PickController lastLeftTire;
        PickController lastRightTire;

        /// <summary>
        /// Marks a drag ended by code (Over or GoToRoad) rather than by the player. It suppresses
        /// verifyCarPos, the push-back and the stop logic, and HandleMouseUp clears it at its end.
        /// </summary>
        public bool onlySimulate;

        void Start()
        {		
			// init sounds
			if (engineSound != null)
            {
                // Looping drive and engine sources are created only when a clip is assigned.
                // Everything else in the class tolerates them being null.
                engineAudio = SoundManager.Instance.Init(SoundManager.SoundType.Effect, engineSound ? engineSound.name : "no sound", 1, true, transform, true);
            }
            if (withoutEngingeSound != null)
            {
                driveAudio = SoundManager.Instance.Init(SoundManager.SoundType.Effect, withoutEngingeSound ? withoutEngingeSound.name : "no sound", 1, true, transform, true);
            }

            carZ = transform.position.z;

            // pc and rigidBody must be on the same GameObject. Every input handler and coroutine
            // uses them without null checks.
            pc = GetComponent<PickController>();
            rigidBody = GetComponent<Rigidbody2D>();

            // set events for pickcontroller
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            pc.OnWasAccepted += HandleWasAccepted;

            // setup Container events
            frontSittingContainer.OnReceivedObject += HandleReceived;
            frontSittingContainer.OnRemovedObject += HandleRemoved;

            // Only removals are tracked for the tire containers, to remember which tire to restore
            // in ResetTires.
            leftTierCon.OnRemovedObject += HandleRemovedLeftTire;
            rightTierCon.OnRemovedObject += HandleRemovedRightTire;

            // i runs 0 through 7, so eight entries are added, matching the fixed 0..7 loop in
            // PaintTheCar.
            for (int i = 0; i <= 7; i++)
            {
                counters.Add(0.0f);
            }

            // The first painted sprite's colour becomes the colour every painted sprite is reset
            // to in CarIsPurchasableAgain, so spritesToPaint must not be empty.
            colorOnStart = spritesToPaint[0].color;

            startPos = transform.position;
        }

        void HandleMouseDown()
        {
            // Limits are refreshed first because the selected scene may have changed since the
            // last grab, and the drag and release both compare against them.
            CalculateSceneLimits();

            // A drag starts only for a purchased car with both tire containers filled, neither
            // tire flat and no soap running. HandleMouseDrag repeats the same checks, and
            // HandleMouseUp repeats them without carPurchased.
            if (pc.isCar && carPurchased)
            {
                if (!leftTierCon.IsEmpty && !rightTierCon.IsEmpty)
                {
                    if (!leftTierCon.GetComponentInChildren<TierItem>().isFlat && !rightTierCon.GetComponentInChildren<TierItem>().isFlat)
                    {
                        if (!soapIsOn)
                        {
                            // isSoundPlaying stops a second grab from restarting the drive clip.
                            // It is cleared when the car comes to rest or hits a flat.
                            if (!isSoundPlaying)
                            {
                                isSoundPlaying = true;
                                if (driveAudio != null)
                                {
                                    driveAudio.Play();
                                }
                            }

                            if (inCarDealerShip && !doubleDoor.open)
                            {
                                doubleDoor.OpenTheDoors();
                            }

                            // Each open door gets its own mouse-down handler called before the car
                            // moves.
                            CarDoor[] cds = GetComponentsInChildren<CarDoor>();

                            foreach (CarDoor c in cds)
                            {
                                if (c.open)
                                {
                                    c.HandleMouseDown();
                                }
                            }

                            rotateRims = true;

                            // Kinematic while dragged so physics does not fight the direct
                            // transform writes. HandleMouseUp or PushBackForce turns it back off.
                            rigidBody.isKinematic = true;

                            // Cancels any push-back, occupied push or delayed container receive
                            // still running from the previous release, so none of them moves the
                            // car during the new drag.
                            StopAllCoroutines();

                            // Only x and y are kept, so the car's z stays untouched by the offset.
                            clickOffset = (Vector2)transform.position - (Vector2)InputManager.Instance.GetMousePosition;

                            lastCarPos = transform.position;
                            mouseDelta = Vector2.zero;

                            verifyCarPos = false;
                        }
                    }
                }
            }
        }

        void HandleMouseDrag()
        {
            if (pc.isCar && carPurchased)
            {
                if (!leftTierCon.IsEmpty && !rightTierCon.IsEmpty)
                {
                    if (!leftTierCon.GetComponentInChildren<TierItem>().isFlat && !rightTierCon.GetComponentInChildren<TierItem>().isFlat)
                    {
                        if (!soapIsOn)
                        {
                            verifyCarPos = false;


                            float cx = transform.position.x;
                            // Eases x toward the cursor by a factor of deltaTime*10 per frame. At
                            // 60 fps that closes about a sixth of the gap each frame, while y
                            // below eases at half that rate.
                            cx = Mathf.Lerp(cx, InputManager.Instance.GetMousePosition.x + clickOffset.x, Time.deltaTime * 10);

                            float cy = transform.position.y;
                            if (!isSnapped)
                            {
                                cy = Mathf.Lerp(cy, InputManager.Instance.GetMousePosition.y + clickOffset.y, Time.deltaTime * 5);
                            }
                            else
                            {
                                // When snapped, y follows the cursor exactly, so lifting the mouse
                                // back below the slot threshold takes effect immediately.
                                cy = (InputManager.Instance.GetMousePosition.y + clickOffset.y);
                            }
                            // The scale is taken from the current y, before this frame's move is
                            // applied.
                            UpdateScale();

                            // Each axis is tested on its own against both polygons. If the new y
                            // falls off the road but the new x does not, the car still slides
                            // horizontally along the edge.
                            if (road.OverlapPoint(new Vector2(cx, transform.position.y)) || roadCarDS.OverlapPoint(new Vector2(cx, transform.position.y)))
                            {
                                transform.position = new Vector3(cx, transform.position.y, transform.position.z);
                            }

                            if (road.OverlapPoint(new Vector2(transform.position.x, cy)) || roadCarDS.OverlapPoint(new Vector2(transform.position.x, cy)))
                            {
                                transform.position = new Vector3(transform.position.x, cy, transform.position.z);
                            }

                            // In the dealership, crossing the scene's right edge ends the drag and
                            // moves the car out to the road scene.
                            if (inCarDealerShip)
                            {
                                if (transform.position.x > rightLimit.x)
                                {
                                    GoToRoad();
                                    verifyCarPos = false;
                                    return;
                                }
                            }

                            Vector2 curPos = transform.position;
                            Vector2 deltaPos = curPos - lastCarPos;

                            // Smooths the raw displacement by 30*deltaTime, about half the gap per
                            // frame at 60 fps, so single-frame spikes do not flip the car.
                            mouseDelta = Vector2.Lerp(mouseDelta, deltaPos, 30 * Time.deltaTime);

                            lastCarPos = transform.position;

                            // Faces the car only above 0.4 units of smoothed motion per frame.
                            // Moving left mirrors the x scale and shows carBack; moving right
                            // restores it and shows carFront.
                            if (Mathf.Abs(mouseDelta.x) > 0.4f)
                            {
                                if (mouseDelta.x < 0)
                                {
                                    if (transform.localScale.x > 0)
                                    {
                                        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                                        carBack.SetActive(true);
                                        carFront.SetActive(false);
                                    }
                                }
                                
                                if (mouseDelta.x > 0)
                                {
                                    if (transform.localScale.x < 0)
                                    {
                                        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                                        carBack.SetActive(false);
                                        carFront.SetActive(true);

                                    }
                                }
                            }

                            if (driveAudio != null)
                            {
                                // Volume equals the smoothed horizontal speed per frame, so a
                                // still cursor is silent.
                                driveAudio.Volume = Mathf.Abs(mouseDelta.x);
                            }

                            // A cursor in the outer 10% of the screen on either side scrolls the
                            // view at 10 units per second while the drag continues.
                            if (Input.mousePosition.x / Screen.width < 0.1f)
                            {
                                ScreenManager.Instance.ScreenScroll(Vector3.right * Time.deltaTime * 10);
                                screenMoved = true;
                            }
                            else if (Input.mousePosition.x / Screen.width > 0.9f)
                            {
                                ScreenManager.Instance.ScreenScroll(-Vector3.right * Time.deltaTime * 10);
                                screenMoved = true;
                            }
                            else
                            {
                                screenMoved = false;
                            }

                            // While scrolling with the car outside the scene limits, the rest of
                            // the drag is skipped. Once the car is back inside, mouseDelta is
                            // zeroed.
                            if (screenMoved)
                            {
                                if (transform.position.x > rightLimit.x || transform.position.x < leftLimit.x)
                                {
                                    return;
                                }
                                else
                                {
                                    mouseDelta = Vector2.zero;
                                    screenMoved = false;
                                }
                            }

                            // Distance is measured with the button's z, so only the planar gap
                            // counts. Staying within 1 unit keeps calling Over until its hover
                            // time runs out.
                            if (CarManager.Instance.carDealerShipButton.gameObject.activeInHierarchy)
                            {
                                Vector3 mousePos = InputManager.Instance.GetMousePosition;
                                mousePos.z = CarManager.Instance.carDealerShipButton.transform.position.z;
                                float dist = Vector3.Distance(CarManager.Instance.carDealerShipButton.transform.position, mousePos);

                                if (dist < 1)
                                {
                                    onlySimulate = true;

                                    Over();
                                    CarManager.Instance.carDealerShipButton.Over();

                                    return;
                                }
                            }

                            // Inside a socket's local x window (exclusive bounds), a target y
                            // above 2.1 snaps the car into that sale slot facing right. Any car
                            // already there is sent back to its own startPos, but stays parented
                            // to the slot until release.
                            if (inCarDealerShip)
                            {
                                if (transform.localPosition.x > CarManager.Instance.leftSocketLimitX.x && transform.localPosition.x < CarManager.Instance.leftSocketLimitX.y)
                                {
                                    if (InputManager.Instance.GetMousePosition.y + clickOffset.y > 2.1f)
                                    {
                                        transform.position = new Vector3(CarManager.Instance.leftCarSlot.position.x, CarManager.Instance.leftCarSlot.position.y, transform.position.z);

                                        if (transform.localScale.x < 0)
                                        {
                                            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                                        }

                                        if (CarManager.Instance.leftCarSlot.childCount > 0)
                                        {
                                            CarManager.Instance.leftCarSlot.GetChild(0).position = CarManager.Instance.leftCarSlot.GetComponentInChildren<CarTest>().startPos;
                                        }

                                        isSnapped = true;
                                        verifyCarPos = false;
                                        inLeftSocket = true;

                                        if (driveAudio != null)
                                        {
                                            driveAudio.Volume = 0;
                                        }
                                    }
                                    else
                                    {
                                        // Dropping back below the threshold releases the snap and
                                        // returns the displaced occupant to the slot's origin.
                                        if (isSnapped)
                                        {
                                            if (CarManager.Instance.leftCarSlot.childCount > 0)
                                            {
                                                CarManager.Instance.leftCarSlot.GetChild(0).localPosition = Vector3.zero;
                                            }

                                            inLeftSocket = false;
                                            isSnapped = false;
                                        }
                                    }
                                }

                                if (transform.localPosition.x > CarManager.Instance.rightSocketLimitX.x && transform.localPosition.x < CarManager.Instance.rightSocketLimitX.y)
                                {
                                    if (InputManager.Instance.GetMousePosition.y + clickOffset.y > 2.1f)
                                    {
                                        transform.position = new Vector3(CarManager.Instance.rigthCarSlot.position.x, CarManager.Instance.rigthCarSlot.position.y, transform.position.z);

                                        if (transform.localScale.x < 0)
                                        {
                                            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                                        }

                                        if (CarManager.Instance.rigthCarSlot.childCount > 0)
                                        {
                                            CarManager.Instance.rigthCarSlot.GetChild(0).position = CarManager.Instance.rigthCarSlot.GetComponentInChildren<CarTest>().startPos;
                                        }

                                        isSnapped = true;
                                        verifyCarPos = false;
                                        inRightSocket = true;

                                        if (driveAudio != null)
                                        {
                                            driveAudio.Volume = 0;
                                        }
                                    }
                                    else
                                    {
                                        if (isSnapped)
                                        {
                                            if (CarManager.Instance.rigthCarSlot.childCount > 0)
                                            {
                                                CarManager.Instance.rigthCarSlot.GetChild(0).localPosition = Vector3.zero;
                                            }

                                            inRightSocket = false;
                                            isSnapped = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        void HandleMouseUp()
        {
            if (pc.isCar)
            {
                if (!leftTierCon.IsEmpty && !rightTierCon.IsEmpty)
                {
                    if (!leftTierCon.GetComponentInChildren<TierItem>().isFlat && !rightTierCon.GetComponentInChildren<TierItem>().isFlat)
                    {
                        if (!soapIsOn)
                        {
                            // Runs first so the slot-occupied check and any delayed container
                            // receive are decided before the fling or push-back below.
                            ScanForContainer();

                            if (occupied)
                            {
                                StartCoroutine(PushToRoadIfOccupied());
                            }

                            // A snapped release sells the car into its slot. The current occupant
                            // is taken off the slot's carsForSelling and unparented, this car is
                            // parented and listed instead, and it stops being draggable. The
                            // return skips the fling and reparenting below.
                            if (isSnapped)
                            {
                                if (inLeftSocket)
                                {
                                    if (CarManager.Instance.leftCarSlot.childCount > 0)
                                    {
                                        CarManager.Instance.leftCarSlot.GetComponentInParent<CarSlots>().carsForSelling.Remove(CarManager.Instance.leftCarSlot.GetComponentInChildren<CarTest>());
                                        CarManager.Instance.leftCarSlot.GetChild(0).SetParent(null);
                                    }

                                    transform.SetParent(CarManager.Instance.leftCarSlot);
                                    isSnapped = false;
                                    inLeftSocket = false;
                                    verifyCarPos = false;
                                    pc.isCar = false;
                                    carPurchased = false;

                                    pc.SetSortingOrderTo(849, "S_PICK");

                                    ItsNotWorking();

                                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, sellSound ? sellSound.name : "no sound", 1, false, false, true);
                                    CarManager.Instance.leftCarSlot.GetComponentInParent<CarSlots>().carsForSelling.Add(this);

                                    return;
                                }

                                if (inRightSocket)
                                {
                                    if (CarManager.Instance.rigthCarSlot.childCount > 0)
                                    {
                                        CarManager.Instance.rigthCarSlot.GetComponentInParent<CarSlots>().carsForSelling.Remove(CarManager.Instance.rigthCarSlot.GetComponentInChildren<CarTest>());
                                        CarManager.Instance.rigthCarSlot.GetChild(0).SetParent(null);
                                    }

                                    transform.SetParent(CarManager.Instance.rigthCarSlot);
                                    isSnapped = false;
                                    inRightSocket = false;
                                    verifyCarPos = false;
                                    pc.isCar = false;
                                    carPurchased = false;

                                    pc.SetSortingOrderTo(849, "S_PICK");

                                    ItsNotWorking();

                                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, sellSound ? sellSound.name : "no sound", 1, false, false, true);
                                    CarManager.Instance.rigthCarSlot.GetComponentInParent<CarSlots>().carsForSelling.Add(this);

                                    return;
                                }
                            }

                            // Any leftover motion becomes a horizontal impulse of mouseDelta.x*20;
                            // for example 0.5 gives 10. Update then watches the car until it
                            // slows, unless the release was simulated.
                            if (Mathf.Abs(mouseDelta.x) != 0)
                            {
                                if (!onlySimulate)
                                {
                                    verifyCarPos = true;
                                }

                                rigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
                                rigidBody.isKinematic = false;
                                rigidBody.AddForce(new Vector2(mouseDelta.x * 20, 0), ForceMode2D.Impulse);
                            }
                            else
                            {
                                // Without motion, a car left outside the scene limits is eased
                                // back onto the nearest limit, and the drive sound stops at once.
                                if (!onlySimulate)
                                {
                                    if (transform.position.x > rightLimit.x)
                                    {
                                        StartCoroutine(PushBack(new Vector3(rightLimit.x, transform.position.y, transform.position.z)));
                                    }

                                    if (transform.position.x < leftLimit.x)
                                    {
                                        StartCoroutine(PushBack(new Vector3(leftLimit.x, transform.position.y, transform.position.z)));
                                    }

                                    isSoundPlaying = false;

                                    if (driveAudio != null)
                                    {
                                        driveAudio.Stop();
                                    }
                                }
                            }

                            // A car now parented to a Container is held still. Otherwise it is
                            // reparented under whichever road polygon's parent contains it, road
                            // first.
                            if (transform.parent != null && transform.parent.GetComponent<Container>() != null)
                            {
                                rigidBody.velocity = Vector2.zero;
                                rotateRims = false;
                                verifyCarPos = false;
                            }
                            else
                            {
                                if (road.OverlapPoint(transform.position))
                                {
                                    transform.SetParent(road.transform.parent);
                                }
                                else if (roadCarDS.OverlapPoint(transform.position))
                                {
                                    transform.SetParent(roadCarDS.transform.parent);
                                }
                            }

                            onlySimulate = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A container accepting the car ends the rim spin and road checks, and silences the drive
        /// loop while leaving it playing.
        /// </summary>
        void HandleWasAccepted(Container con)
        {
            rotateRims = false;
            verifyCarPos = false;

            if (driveAudio != null)
            {
                driveAudio.Volume = 0;
            }
        }

        /// <summary>
        /// The occupant's own mouse-down is subscribed so that picking the driver up stops the
        /// engine. The engine starts only when the car is not inside a Container or CarSlots. The
        /// start clip plays once until HandleRemoved clears engineStarted.
        /// </summary>
        void HandleReceived(PickController occupant)
        {
            character = occupant;
            character.OnMouseDown += CharHandleMouseDown;

            if (!GetComponentInParent<Container>() && !GetComponentInParent<CarSlots>())
            {
                if (!engineStarted)
                {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, startEngine.name, 1, false, false, true);
                    engineStarted = true;
                }

                ItsWorking();
            }
        }

        /// <summary>
        /// Both this and CharHandleMouseDown unsubscribe the driver. The null check lets whichever
        /// runs second do nothing.
        /// </summary>
        void HandleRemoved(PickController occupant)
        {
            ItsNotWorking();
            if (character != null)
            {
                character.OnMouseDown -= CharHandleMouseDown;
                character = null;
            }

            engineStarted = false;
        }

        /// <summary>
        /// Fires when the seated driver is grabbed, before the container reports the removal, so
        /// the smoke and sound stop immediately.
        /// </summary>
        void CharHandleMouseDown()
        {
            ItsNotWorking();
            if (character != null)
            {
                character.OnMouseDown -= CharHandleMouseDown;
                character = null;
            }
        }

        public void ItsNotWorking()
        {
            carSmoke.Stop();
            if (engineAudio != null)
            {
                engineAudio.Stop();
            }
        }

        /// <summary>
        /// Starts the smoke and engine loop, with the engine held at half volume.
        /// </summary>
        public void ItsWorking()
        {
            carSmoke.Play();
            if (engineAudio != null)
            {
                engineAudio.Play();
            }

            if (engineAudio != null)
            {
                engineAudio.Volume = 0.5f;
            }
        }

        void DetetectObstacle(Transform tier)
        {
            // Zero-length cast at a point one unit below the tire. If several hits carry the same
            // script, the last one wins.
            RaycastHit2D[] allHits = Physics2D.RaycastAll(tier.position + new Vector3(0, -1.0f, 0), Vector2.down, 0.0f, layerMaskForObs);

            MakeFlatTiers flatScript = null;
            MakeDirt dirtScript = null;
            foreach (RaycastHit2D hit in allHits)
            {
                if (hit.transform.GetComponent<MakeFlatTiers>() != null)
                {
                    flatScript = hit.transform.GetComponent<MakeFlatTiers>();
                }

                if (hit.transform.GetComponent<MakeDirt>() != null)
                {
                    dirtScript = hit.transform.GetComponent<MakeDirt>();
                }
            }

            // A flat-making obstacle acts only when no tire is already flat. It bursts this tire,
            // stops the car and the drive sound, alerts the tow truck, and tilts the body 1.5
            // degrees toward the flat side (negative when the tire is right of the car's centre).
            // The obstacle is then destroyed, so it acts once.
            if (flatScript != null)
            {
                flatTiers = false;

                TierItem[] _tierItems = GetComponentsInChildren<TierItem>();

                foreach (TierItem t in _tierItems)
                {
                    if (t.isFlat)
                    {
                        flatTiers = true;
                    }
                }

                if (!flatTiers)
                {
                    flatScript.StartExplodeEffect();

                    isSoundPlaying = false;

                    if (driveAudio != null)
                    {
                        driveAudio.Stop();
                    }

                    rigidBody.velocity = Vector2.zero;

                    towTruckCaller.StartGreenBlinking();
                    tier.GetComponent<TierItem>().BecameFlat();
                    TireLiftInAir(false);

                    if (tier.position.x > transform.position.x)
                    {
                        transform.localEulerAngles = new Vector3(0, 0, -1.5f);
                    }
                    else
                    {
                        transform.localEulerAngles = new Vector3(0, 0, 1.5f);
                    }

                    tier.transform.localEulerAngles = Vector3.zero;

                    flatWheels.gameObject.SetActive(true);

                    Destroy(flatScript.gameObject);
                }
            }

            // A splash plays once per tire on entering dirt, and the dirt is enabled 0.5 s later.
            // The dirt defect object is activated on every frame spent over dirt.
            if (dirtScript != null)
            {
                if (tier == leftTierCon.transform.GetChild(0) && !dontCallAgainLeft)
                {
                    dontCallAgainLeft = true;
                    dirtScript.StartSplashEffect();
                    dirtDefect.GetComponent<DirtController>().Invoke("EnableDirt", 0.5f);
                    
                }
                if (tier == rightTierCon.transform.GetChild(0) && !dontCallAgainRight)
                {
                    dontCallAgainRight = true;
                    dirtScript.StartSplashEffect();
                    dirtDefect.GetComponent<DirtController>().Invoke("EnableDirt", 0.5f);
                }

                dirtDefect.gameObject.SetActive(true);
            }
            else
            {
                // A tire over no dirt re-arms its splash flag. The child-count checks stop
                // GetChild from running on an empty container.
                if (leftTierCon.transform.childCount > 0 && tier == leftTierCon.transform.GetChild(0))
                {
                    dontCallAgainLeft = false;
                }

                if (rightTierCon.transform.childCount > 0 && tier == rightTierCon.transform.GetChild(0))
                {
                    dontCallAgainRight = false;
                }
            }
        }

        /// <summary>
        /// Called each drag frame near the dealership button. With no gap over 0.5 s, 0.8 s of
        /// hover (about 48 frames at 60 fps) moves the car into the dealership, ends the drag with
        /// a simulated mouse-up, marks it as in the dealership, and recalculates limits after 0.01
        /// s rather than at once.
        /// </summary>
        void Over()
        {
            if (Time.time - LastOverTime > 0.5f)
            {
                OverTimer = 0.0f;
            }
            LastOverTime = Time.time;
            OverTimer += Time.deltaTime;

            if (OverTimer >= 0.8f)
            {
                onlySimulate = true;
                rotateRims = false;
                verifyCarPos = false;
                OverTimer = 0.0f;

                // put the car straight in the DS
                transform.position = new Vector3(CarManager.Instance.carDealerShipPos.x, CarManager.Instance.carDealerShipPos.y, transform.position.z);
                InputManager.Instance.SimulateMUp();

                if (driveAudio != null)
                {
                    driveAudio.Volume = 0;
                }

                UpdateScale();

                inCarDealerShip = true;

                Invoke("CalculateSceneLimits", 0.01f);
            }
        }

        /// <summary>
        /// Ends the drag by simulating a mouse-up, with onlySimulate set so the release neither
        /// flings nor verifies. The car is parented under the road, placed at a fixed local spot,
        /// and the screen moves to the road scene before sorting and scale are refreshed.
        /// </summary>
        void GoToRoad()
        {
            onlySimulate = true;
            rotateRims = false;
            verifyCarPos = false;

            InputManager.Instance.SimulateMUp();

            if (driveAudio != null)
            {
                driveAudio.Volume = 0;
            }

            inCarDealerShip = false;

            transform.SetParent(road.transform.parent);
            rigidBody.velocity = Vector2.zero;

            if (driveAudio != null)
            {
                driveAudio.Volume = 0;
            }

            transform.localPosition = new Vector3(23.5f, -2.5f, transform.localPosition.z);

            ScreenManager.Instance.GoToScene(Scene.Type.Road, 0.5f);
            pc.SetSpritesSortingOrders();

            UpdateScale();
        }

        /// <summary>
        /// Takes the edges of the scene matching the selected one. If several match the last wins;
        /// if none match, the previous limits stay.
        /// </summary>
        void CalculateSceneLimits()
        {
            foreach (var s in ScreenManager.Instance.Scenes)
            {
                if (s.currentScene == ScreenManager.Instance.SelectedScene)
                {
                    leftLimit = s.Left.position;
                    rightLimit = s.Right.position;
                }
            }
        }

        /// <summary>
        /// Picks 1 to Defects.Count distinct indices, since Random.Range's int maximum is
        /// exclusive; for example, 6 defects gives 1..6. Indices left over in randomDefects count
        /// toward the target, and Defects must not be empty.
        /// </summary>
        public void CreateDefects()
        {
            defectsNr = Random.Range(1, Defects.Count + 1);

            while (randomDefects.Count < defectsNr)
            {
                int random = Random.Range(0, Defects.Count);
                if (!randomDefects.Contains(random))
                {
                    randomDefects.Add(random);
                }
            }

            DefectsEnabled(true);
            defectsAlreadyMade = true;
        }

        /// <summary>
        /// Only forgets the chosen indices. Their objects must be switched off first through
        /// DefectsEnabled(false), as CarIsPurchasableAgain does.
        /// </summary>
        public void DeleteDefects()
        {
            defectsAlreadyMade = true;
            randomDefects.Clear();
        }
           
        /// <summary>
        /// Null entries in Defects are skipped, so a destroyed defect object does not stop the
        /// others from switching.
        /// </summary>
        void DefectsEnabled(bool enable)
        {
            foreach (int i in randomDefects)
            {
                if (Defects[i] != null)
				{
                	Defects[i].SetActive(enable);	
				}
            }
        }

        /// <summary>
        /// Acts while counters[nr] is below 0.55. All eight counters drop by 0.05 (floored at 0),
        /// then counters[nr] gains 0.05. From 0 it becomes 0.05, and later calls keep it there, so
        /// each call moves every sprite about 5% of the way toward paintColor while the other
        /// colours' counters decay.
        /// </summary>
        public void PaintTheCar(int nr, Color paintColor)
        {
            if (counters[nr] < 0.55f)
            {
                for (int i = 0; i <= 7; i++)
                {
                    counters[i] -= 0.05f;

                    if (counters[i] < 0)
                    {
                        counters[i] = 0.0f;
                    }
                }

                counters[nr] += 0.05f;

                foreach (var it in spritesToPaint)
                {
                    it.color = Color.LerpUnclamped(it.color, paintColor, counters[nr]);
                }
            }
        }

        /// <summary>
        /// Makes the car draggable and puts it in the dealership. The drive loop starts silent, the
        /// engine runs if someone already sits in front, and the child StickerController is told.
        /// </summary>
        public void PurchaseCar()
        {
            pc.isCar = true;
            carPurchased = true;
            inCarDealerShip = true;

            if (driveAudio != null)
            {
                driveAudio.Play();
                driveAudio.Volume = 0;
            }

            if (!frontSittingContainer.IsEmpty)
            {
                ItsWorking();
            }

            GetComponentInChildren<StickerController>().CarWasPurchased();
        }

        /// <summary>
        /// Looks straight under the car's position for CarSlot containers, keeping the last one
        /// found. occupied is set when a container holds a first child other than this car. A free
        /// slot first releases the car from a tow truck parent, then receives it after 0.2 s.
        /// </summary>
        public void ScanForContainer()
        {
            occupied = false;

            RaycastHit2D[] allHits = Physics2D.RaycastAll(transform.position, Vector2.down, 0.0f, layerMask);
            Container hitContainer = null;

            for (int i = 0; i < allHits.Length; i++)
            {
                if (allHits[i].transform.GetComponentInChildren<Container>() != null)
                {
                    if (allHits[i].transform.GetComponentInChildren<Container>().tagName == TagName.CarSlot)
                    {
                        hitContainer = allHits[i].transform.GetComponentInChildren<Container>();
                        if (!hitContainer.IsEmpty && hitContainer.transform.GetChild(0) != transform)
                        {
                            occupied = true;
                        }
                    }
                }
            }

            if (hitContainer != null)
            {
                if (!occupied)
                {
                    if (GetComponentInParent<TowTruck>() != null)
                    {
                        GetComponentInParent<TowTruck>().LetCar();
                    }

                    StartCoroutine(DelayedReceive(hitContainer));
                }
            }
        }

        /// <summary>
        /// Resets a sold or returned car for resale. The steps clear the flags, the stickers, the
        /// defects, the paint, the tires, the attached CarItems, the door stickers, the particles
        /// and the gas hole.
        /// </summary>
        public void CarIsPurchasableAgain()
        {
            verifyCarPos = false;

            pc.isCar = false;
            carPurchased = false;

            transform.localEulerAngles = Vector3.zero;

            GetComponentInChildren<StickerController>().CarWasSentAway();

            // The defects are switched off before the list is cleared; in the other order, the
            // indices of the objects to hide would be lost.
            DefectsEnabled(false);
            DeleteDefects();

            dirtDefect.gameObject.SetActive(false);

            foreach (var it in spritesToPaint)
            {
                it.color = colorOnStart;
            }

            // The default false leaves removed tires out and only resets the rims and any flat
            // tires still attached.
            ResetTires();

            CarItem[] carItems = GetComponentsInChildren<CarItem>();
            foreach (CarItem it in carItems)
            {
                it.GetComponent<PickController>().SelfDestroy();
            }

            CarDoor[] cds = GetComponentsInChildren<CarDoor>();
            foreach (CarDoor it in cds)
            {
                if (it.stickerSr != null)
                {
                    it.stickerSr.sprite = null;
                }

                it.openSticker = null;
                it.closedSticker = null;
            }

            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem p in particles)
            {
                p.Stop();
            }

            // The gas hole's own mouse-down handler is called only when it is open.
            if (GetComponentInChildren<GasHole>().open)
            {
                GetComponentInChildren<GasHole>().HandleMouseDown();
            }

            if (driveAudio != null)
            {
                driveAudio.Volume = 0;
            }

            rotateRims = false;
        }

        /// <summary>
        /// Eases from the current position to toPos over 0.2 s, with t = 1 - remaining*5. With 0.1
        /// s left, t is 0.5. The last frame applied is the last one at or before endTime.
        /// </summary>
        IEnumerator PushBack(Vector3 toPos)
        {
            isMoving = true;

            float _time = 0.2f;
            float endTime = Time.time + _time;
            Vector3 fromPos = transform.position;

            while (Time.time <= endTime)
            {
                transform.position = Vector3.Lerp(fromPos, toPos, 1.0f - (endTime - Time.time) * 5);
                yield return null;
            }

            isMoving = false;
            verifyCarPos = false;
        }

        /// <summary>
        /// The 0.2 s delay lets the tow truck's LetCar in ScanForContainer run before the slot
        /// takes the car.
        /// </summary>
        IEnumerator DelayedReceive(Container con)
        {
            yield return new WaitForSeconds(0.2f);
            con.Receive(pc);
        }

        /// <summary>
        /// Eases the car to y = pushToY over 0.25 s (t = 1 - remaining*4), keeping x and z. Sorting
        /// orders are refreshed afterward because the car's height changed.
        /// </summary>
        IEnumerator PushToRoadIfOccupied()
        {
            float _time = 0.25f;
            float endTime = Time.time + _time;

            Vector3 fromPos = transform.position;
            Vector3 toPos = new Vector3(transform.position.x, pushToY, transform.position.z);

            while (Time.time <= endTime)
            {
                transform.position = Vector3.Lerp(fromPos, toPos, 1.0f - (endTime - Time.time) * 4);
                yield return null;
            }

            pc.SetSpritesSortingOrders();
        }

        /// <summary>
        /// The impulse is twice the overshoot toward the nearest limit; 3 units past the right edge
        /// gives -6. Velocity is zeroed first so earlier motion does not add to it.
        /// </summary>
        void PushBackForce()
        {
            rigidBody.isKinematic = false;
            if (transform.position.x > rightLimit.x)
            {
                rotateRims = true;
                rigidBody.velocity = Vector2.zero;
                rigidBody.AddForce(new Vector2((rightLimit.x - transform.position.x) * 2, 0), ForceMode2D.Impulse);
            }
            else if (transform.position.x < leftLimit.x)
            {
                rotateRims = true;
                rigidBody.velocity = Vector2.zero;
                rigidBody.AddForce(new Vector2((leftLimit.x - transform.position.x) * 2, 0), ForceMode2D.Impulse);
            }    
        }

        /// <summary>
        /// Handles at most one flat tire, checking the left one first. On a tow truck, with no
        /// ChangeTireSprite parent, the left flat is skipped while carFront is active and the right
        /// flat while carBack is active. Otherwise the tire transitions and onGround is set to the
        /// opposite of inAir.
        /// </summary>
        public void TireLiftInAir(bool inAir)
        {
            if (!leftTierCon.IsEmpty && leftTierCon.transform.GetChild(0).GetComponent<TierItem>().isFlat)
            {
                if (GetComponentInParent<ChangeTireSprite>() == null && carFront.activeSelf && GetComponentInParent<TowTruck>() != null) 
                {
                    return;
                }

                leftTierCon.transform.GetChild(0).GetComponent<TierItem>().TransitionTire(false);
                leftTierCon.transform.GetChild(0).GetComponent<TierItem>().onGround = !inAir;
            }
            else if (!rightTierCon.IsEmpty && rightTierCon.transform.GetChild(0).GetComponent<TierItem>().isFlat)
            {
                if (GetComponentInParent<ChangeTireSprite>() == null && carBack.activeSelf && GetComponentInParent<TowTruck>() != null)
                {
                    return;
                }

                rightTierCon.transform.GetChild(0).GetComponent<TierItem>().TransitionTire(false);
                rightTierCon.transform.GetChild(0).GetComponent<TierItem>().onGround = !inAir;
            }
        }

        void HandleRemovedRightTire(PickController tire)
        {
            lastRightTire = tire;
        }

        void HandleRemovedLeftTire(PickController tire)
        {
            lastLeftTire = tire;
        }

        /// <summary>
        /// With putTires, each empty side gets its last removed tire back. The container's
        /// DoNotAcceptAnything and the tire's disableMove are lifted only around Receive and then
        /// locked again. Every attached TierItem then has its rim reset, and flat tires are also
        /// reset.
        /// </summary>
        public void ResetTires(bool putTires = false)
        {
            if (putTires)
            {
                if (leftTierCon.IsEmpty && lastLeftTire != null)
                {
                    leftTierCon.DoNotAcceptAnything = false;
                    lastLeftTire.disableMove = false;
                    leftTierCon.Receive(lastLeftTire);
                    lastLeftTire.transform.localScale = Vector3.one;
                    print(lastLeftTire + "left");

                    leftTierCon.DoNotAcceptAnything = true;
                    lastLeftTire.disableMove = true;
                }
                if (rightTierCon.IsEmpty && lastRightTire != null)
                {
                    rightTierCon.DoNotAcceptAnything = false;
                    lastRightTire.disableMove = false;
                    rightTierCon.Receive(lastRightTire);
                    lastRightTire.transform.localScale = Vector3.one;
                    print(lastRightTire + "right");

                    rightTierCon.DoNotAcceptAnything = true;
                    lastRightTire.disableMove = true;
                }
            }

            TierItem[] tierItems = GetComponentsInChildren<TierItem>();
            foreach (TierItem t in tierItems)
            {
                t.ResetRim();
                if (t.isFlat)
                {
                    t.ResetTire();
                }
            }
        }

        /// <summary>
        /// cY is y*20 and normalized is minScaleDifference*y/5. For example, minScaleDifference 0.1
        /// at y = 2.5 gives 0.05 and a scale of 0.95. Negative y enlarges the car. The x sign keeps
        /// the facing, and z is forced to 1.
        /// </summary>
        public void UpdateScale()
        {
            float cY = transform.position.y/ 5 * 100;
            float normalized = minScaleDifference / 100 * cY;

            if (transform.localScale.x > 0)
            {
                transform.localScale = new Vector3(1 - normalized, 1 - normalized, 1);
            }
            else
            {
                transform.localScale = new Vector3(-(1 - normalized), 1 - normalized, 1);
            }
        }

        /// <summary>
        /// The rim angle is tied to world x, turning 25 degrees per unit moved, with the sign
        /// flipped by facing so the rims roll with the motion. On a tow truck the left rims stay
        /// still while carBack is shown.
        /// </summary>
        public void RotateLeftRims()
        {
            if (!leftTierCon.IsEmpty)
            {
                if (GetComponentInParent<TowTruck>() != null)
                {
                    if (carBack.activeSelf)
                    {
                        return;
                    }
                }

                CircleCollider2D[] leftC = leftTierCon.GetComponentsInChildren<CircleCollider2D>();
                foreach (CircleCollider2D c in leftC)
                {
                    if (carFront.activeSelf)
                    {
                        c.transform.localEulerAngles = new Vector3(0, 0, -transform.position.x * 25);
                    }
                    else
                    {
                        c.transform.localEulerAngles = new Vector3(0, 0, transform.position.x * 25);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as RotateLeftRims. On a tow truck, the right rims stay still while carFront is
        /// shown.
        /// </summary>
        public void RotateRightRims()
        {
            if (!rightTierCon.IsEmpty)
            {
                if (GetComponentInParent<TowTruck>() != null)
                {
                    if (carFront.activeSelf)
                    {
                        return;
                    }
                }

                CircleCollider2D[] rightC = rightTierCon.GetComponentsInChildren<CircleCollider2D>();
                foreach (CircleCollider2D c in rightC)
                {
                    if (carFront.activeSelf)
                    {
                        c.transform.localEulerAngles = new Vector3(0, 0, -transform.position.x * 25);
                    }
                    else
                    {
                        c.transform.localEulerAngles = new Vector3(0, 0, transform.position.x * 25);
                    }
                }
            }
        }

		void Update() 
		{
            // Rims are derived from the current x each frame, so they turn both while dragged and
            // while coasting after a fling.
            if (rotateRims)
            {
                RotateLeftRims();
                RotateRightRims();
            }

            // Obstacles are checked only while the rims turn, so a parked car never bursts or
            // splashes.
            if (rotateRims)
            {
                if (!leftTierCon.IsEmpty)
                {
                    DetetectObstacle(leftTierCon.transform.GetChild(0));
                }
                if (!rightTierCon.IsEmpty)
                {
                    DetetectObstacle(rightTierCon.transform.GetChild(0));
                }
            }

            // After a fling: in the dealership, passing the right edge moves the car to the road.
            // Off-road positions are pushed back to the last on-road x, and the drive volume is
            // velocity/20 (10 gives 0.5).
            if (verifyCarPos)
            {
                if (inCarDealerShip)
                {
                    if (transform.position.x > rightLimit.x)
                    {
                        GoToRoad();
                        verifyCarPos = false;
                        return;
                    }
                }

                if (road.OverlapPoint(transform.position) || roadCarDS.OverlapPoint(transform.position))
                {
                    lastPosInScene = transform.position;
                }
                else
                {
                    if (!isMoving)
                    {
                        rigidBody.velocity = Vector2.zero;
                        StartCoroutine(PushBack(new Vector3(lastPosInScene.x, transform.position.y, transform.position.z)));
                    }
                }

                if (driveAudio != null)
                {
                    driveAudio.Volume = Mathf.Abs(rigidBody.velocity.x / 20);
                }

                // Below 0.1 horizontal speed the car counts as stopped. The rims stop, an
                // out-of-limits car is nudged back with PushBackForce, and the drive sound ends.
                // Simulated releases skip this.
                if (Mathf.Abs(rigidBody.velocity.x) <= 0.1f && !onlySimulate)
                {
                    rotateRims = false;

                    if (transform.position.x > rightLimit.x || transform.position.x < leftLimit.x)
                    {
                        PushBackForce();
                    }

                    isSoundPlaying = false;

                    if (driveAudio != null)
                    {
                        driveAudio.Stop();
                    }
                }
            }
		}
	}
}
