/*
 * Turns a car sprite into something the player drags: left and right along a lane, between two
 * lanes by pointer height, into snap spots at a garage and a car wash, and out of the dealership
 * onto the road. PickController's down, drag and up events drive all movement, and Start must run
 * first because it caches the sprite renderer, both collider outlines, the four fitting transforms
 * and the paint counters that the other methods use. Scene loads from EventsManager move a snapped
 * car into the garage or car-wash socket, or back onto the road. A car is shown either in a normal
 * view or a back view, which differ in sprite, collider outline, fitting positions, hidden objects
 * and defect visibility. It also rolls random defects, blends paint colours, and checks under each
 * wheel for flat-tyre and dirt triggers while the car is dragged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
    /// <summary>
    /// Per-car component that needs a PickController, a PolygonCollider2D and a Rigidbody2D on the
    /// same object, a sprite child at index 0 with its own PolygonCollider2D, and child Containers
    /// for spoiler, roof, antenna and muffler.
    /// </summary>
    public class CarController : MonoBehaviour
    {
        /// <summary>
        /// Neighbour blockers: a non-null rightCar stops rightward drag steps and a non-null
        /// leftCar stops leftward ones. Both are cleared on mouse down and when the lane flips.
        /// </summary>
        public Transform leftCar { get; set; }
        public Transform rightCar { get; set; }
        /// <summary>
        /// A non-null botCar stops a switch to the bottom lane, and a non-null topCar stops a
        /// switch to the top lane.
        /// </summary>
        public Transform topCar { get; set; }
        public Transform botCar { get; set; }
        /// <summary>
        /// Wheel transforms that DetetectObstacle probes below on every drag step.
        /// </summary>
        public Transform leftTier { get; set; }
        public Transform rightTier { get; set; }

        /// <summary>
        /// Once DetetectObstacle sets this, HandleMouseDrag ignores all input; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool flatTiers { get; set; }

        //----------------------------END PROPERTIES-----------------------//
        #region VARIABLES

        public List<GameObject> Defects;
        /// <summary>
        /// The colour of element 0 is saved in Start as the reset colour, so the list must not be
        /// empty.
        /// </summary>
        public List<SpriteRenderer> spritesToPaint;

        public CarDefect gasDefect;
        public CarDefect scratchDefect;
        public CarDefect flatWheels;
        public CarDefect oilDefect;
        public CarDefect dirtDefect;
        public CarDefect electronicDefect;

        /// <summary>
        /// Distinct indices into Defects, chosen by CreateDefects and used to toggle those defects
        /// on or off.
        /// </summary>
        public List<int> randomDefects = new List<int>();
        /// <summary>
        /// One blend weight per paint index; Start adds eight entries (indices 0 to 7), which
        /// PaintTheCar relies on.
        /// </summary>
        public List<float> counters = new List<float>();

        public Sprite carBack;
        public GameObject backBodyColors;
        /// <summary>
        /// Objects hidden in the back view; only those active at the switch are recorded in
        /// activeObjectsToHide and restored later.
        /// </summary>
        public List<GameObject> objectsToHideWhileBack = new List<GameObject>();

        /// <summary>
        /// Overwritten on every drag step from the Left and Right markers of the selected scene.
        /// </summary>
        public Vector3 leftLimit;
        public Vector3 rightLimit;
        public ToggleAnimation garage;
        public Transform garageCarPosition;
        public ToggleAnimation carWash;
        public Transform carWashCarPosition;
        public Transform garageCarSocket;
        public Transform carWashCarSocket;
        public ControlPanelModes scrubberMachine;
        public string scrubberAnimationName;
        public Container frontSittingContainer;
        public Transform soapEffects;

        public DoubleDoor doubleDoor;
        public LayerMask layerMaskForObs;

        /// <summary>
        /// Extra margins for the road clamp: x narrows the left bound and y narrows the right
        /// bound.
        /// </summary>
        public Vector2 offsetX;
        public bool isDragged;
        public bool onTopLane = false;
        public bool carPurchased;
        public bool inCarDealerShip;
        public bool inRoad;
        public Transform onRoadCars;
        public Vector3 StartPos;

        /// <summary>
        /// Local positions the four fittings take in the back view; their normal positions are
        /// captured in Start.
        /// </summary>
        public Vector3 spoilerConPosWhileBack;
        public Vector3 roofConPosWhileBack;
        public Vector3 antenaConPosWhileBack;
        public Vector3 mufflerConPosWhileBack;

        /// <summary>
        /// Guard so that GoToRoad runs once per exit attempt and not on every drag frame spent
        /// inside the exit zone.
        /// </summary>
        private bool alreadCalledGoTo = false;
        public bool inGarage;
        public bool inCarWash;
        /// <summary>
        /// Outline of the root collider, copied in Start and restored for the normal view.
        /// </summary>
        private List<Vector2> normalPolyPoints = new List<Vector2>();
        /// <summary>
        /// Outline copied from the sprite child's collider and put on the root collider for the
        /// back view.
        /// </summary>
        private List<Vector2> backPolyPoints = new List<Vector2>();
        private bool defectsAlreadyMade;
        public bool inGastStation;
        private List<Transform> rims = new List<Transform>();
        private List<GameObject> activeObjectsToHide = new List<GameObject>();
        /// <summary>
        /// Pointer position minus car position at mouse down, so drag tests measure from the point
        /// where the car was grabbed.
        /// </summary>
        private Vector2 clickOffset;
        private int defectsNr;
        private PickController pc;
        private SpriteRenderer sr;
        private Sprite normalSprite;
        /// <summary>
        /// True after a move to the bottom lane and false after a move to the top, so the neighbour
        /// references are cleared only when the lane really changes.
        /// </summary>
        private bool laneChanged;
        private Color colorOnStart;
        private bool cantGoToRoad;
        /// <summary>
        /// Per-wheel flags that let a dirt trigger splash once per entry instead of on every frame
        /// the wheel stays over it.
        /// </summary>
        private bool dontCallAgainLeft;
        private bool dontCallAgainRight;
        public bool isSnappedGarage;
        public bool isSnappedCarWash;
        /// <summary>
        /// Set on mouse down if any rim screw is unscrewed, which blocks dragging; this class never
        /// clears it.
        /// </summary>
        public bool cantMove;
        private Transform spoiler;
        private Vector3 spoilerStartPos;
        private Transform roof;
        private Vector3 roofStartPos;
        private Transform antena;
        private Vector3 antenaStartPos;
        private Transform muffler;
        private Vector3 mufflerStartPos;
        #endregion
        //----------------------------END VARIABLES-----------------------//

        #region UNITY METHODS
        void Start()
        {
            pc = GetComponent<PickController>();
            // Child 0 holds the body sprite; its normal sprite is kept so NormalCarState can undo
            // the swap to carBack.
            sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
            normalSprite = sr.sprite;
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;

            // Points are copied into lists because ChangePolyPoints later replaces the collider's
            // points array.
            foreach (var p in GetComponent<PolygonCollider2D>().points)
            {
                normalPolyPoints.Add(p);
            }

            foreach (var p in sr.GetComponent<PolygonCollider2D>().points)
            {
                backPolyPoints.Add(p);
            }

            // Each of the four fittings must be found here, or the reads of their local positions
            // that follow will throw.
            foreach (var item in GetComponentsInChildren<Container>())
            {
                if (item.tagName == TagName.CarSpoiler)
                {
                    spoiler = item.transform;
                }
                else if (item.tagName == TagName.CarRoof)
                {
                    roof = item.transform;
                }
                else if (item.tagName == TagName.CarAntena)
                {
                    antena = item.transform;
                }
                else if (item.tagName == TagName.CarMuffler)
                {
                    muffler = item.transform;
                }
            }

            spoilerStartPos = spoiler.localPosition;
            roofStartPos = roof.localPosition;
            antenaStartPos = antena.localPosition;
            mufflerStartPos = muffler.localPosition;

            EventsManager.Instance.OnLoadScene += HandleLoadScene;

            // Creates eight zeroed counters, for paint indices 0 through 7.
            for (int i = 0; i <= 7; i++)
            {
                counters.Add(0f);
            }

            foreach (var item in GetComponentsInChildren<Rims>())
            {
                rims.Add(item.transform);
            }

            // Saved as the colour that CarIsPurchasableAgain repaints with.
            colorOnStart = spritesToPaint[0].color;
            StartPos = transform.position;
        }

        /// <summary>
        /// Places the car when a scene loads. A garage-snapped car is parented to the garage
        /// socket, locked in place and shown normally. On the road, a car snapped at either spot is
        /// put back at that spot's position in the back view and can be dragged again. A
        /// car-wash-snapped car is socketed in the wash room, where the scrubber gets this car's
        /// animation name. Cars that are not snapped are left as they are.
        /// </summary>
        private void HandleLoadScene(Scene.Type currentScene)
        {
            if (currentScene == Scene.Type.Garage && isSnappedGarage)
            {
                SetInScene(ref inGarage);
                transform.SetParent(garageCarSocket);
                transform.localPosition = Vector3.zero;
                pc.disableMove = true;
                NormalCarState();
                // The inactive renderers are included too, so parts enabled later keep the same
                // layer and order.
                foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                {
                    r.sortingLayerName = "S_PICK";
                    r.sortingOrder = 960;
                }
                inRoad = false;
            }
            else if (currentScene == Scene.Type.Road)
            {
                if (isSnappedGarage)
                {
                    SetInScene(ref inRoad);
                    transform.SetParent(onRoadCars);
                    transform.position = garageCarPosition.transform.position;
                    pc.disableMove = false;
                    BackCarState();
                }
                else if (isSnappedCarWash)
                {
                    SetInScene(ref inRoad);
                    transform.SetParent(onRoadCars);
                    transform.position = carWashCarPosition.transform.position;
                    pc.disableMove = false;
                    BackCarState();
                }
            }
            else if (currentScene == Scene.Type.CarWashRoom && isSnappedCarWash)
            {
                SetInScene(ref inCarWash);
                // The animation name is assigned before the move so the scrubber uses this car's
                // animation.
                scrubberMachine.startAnimationName = scrubberAnimationName;
                transform.SetParent(carWashCarSocket);
                transform.localPosition = Vector3.zero;
                pc.disableMove = true;
                NormalCarState();
                foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                {
                    r.sortingLayerName = "S_PICK";
                    r.sortingOrder = 21;
                }
                inRoad = false;
            }
        }

        /// <summary>
        /// Starts a drag. Every renderer moves to the S_PICK layer with its sort order kept, and
        /// only a purchased car records the grab offset and becomes dragged. Neighbour references
        /// are dropped so the first drag step is not blocked by stale cars.
        /// </summary>
        void HandleMouseDown()
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerName = "S_PICK";
            }

            if (carPurchased)
            {
                // Example: car at x 10 and pointer at x 11 give clickOffset.x 1, so the car later
                // steps right only once the pointer passes 10 + 1 + 0.4 = 11.4.
                clickOffset = InputManager.Instance.GetMousePosition - transform.position;
                isDragged = true;
                // Open doors get the mouse down passed on to them.
                foreach (CarDoor cd in GetComponentsInChildren<CarDoor>())
                {
                    if (cd.open)
                    {
                        cd.HandleMouseDown();
                    }
                }
            }

            // A single unscrewed screw on any rim, active or not, is enough to block movement.
            foreach (var item in GetComponentsInChildren<RimScrew>(true))
            {
                if (item.unScrewed)
                {
                    cantMove = true;
                }
            }

            leftCar = null;
            rightCar = null;
        }

        /// <summary>
        /// Moves the car each drag frame. The car must not be blocked, must be purchased, must have
        /// intact tyres, and its front sitting container must hold something. Outside the garage
        /// and car-wash scenes it then runs lane and horizontal movement, snapping into and out of
        /// the garage and car wash, and the dealership exit. The order matters: wheel probes run
        /// before movement, and the clamps run after the step so that a step cannot leave the
        /// limits.
        /// </summary>
        void HandleMouseDrag()
        {
            if (!cantMove && carPurchased)
            {
                if (!flatTiers)
                {
                    if (!inGarage && !inCarWash && !frontSittingContainer.IsEmpty)
                    {
                        // The limits come from whichever listed scene matches the selected one; if
                        // several match, the last one wins.
                        foreach (Scene scene in ScreenManager.Instance.Scenes)
                        {
                            if (scene.currentScene == ScreenManager.Instance.SelectedScene)
                            {
                                leftLimit = scene.Left.position;
                                rightLimit = scene.Right.position;
                            }
                        }

                        // Probing both wheels can set flatTiers, which blocks every later drag
                        // frame.
                        DetetectObstacle(leftTier);
                        DetetectObstacle(rightTier);

                        // Snapped cars skip free movement but still run the unsnap checks below.
                        if (!isSnappedGarage && !isSnappedCarWash)
                        {
                            // There is a 0.4-unit dead zone on the right side only. The step is 10
                            // units per second, so at 60 fps the car moves about 0.167 per frame,
                            // and a positive x scale faces it right.
                            if (InputManager.Instance.GetMousePosition.x > transform.position.x + clickOffset.x + 0.4f)
                            {
                                leftCar = null;
                                if (rightCar == null)
                                {
                                    transform.position += new Vector3(Time.deltaTime * 10, 0, 0);
                                    transform.localScale = new Vector3(1, 1, 1);
                                    RotateRims(-1);
                                }

                            }

                            // Any pointer position left of the grab point moves the car left, and
                            // the car is flipped with a negative x scale.
                            if (InputManager.Instance.GetMousePosition.x < transform.position.x + clickOffset.x)
                            {
                                rightCar = null;
                                if (leftCar == null)
                                {
                                    transform.position -= new Vector3(Time.deltaTime * 10, 0, 0);
                                    transform.localScale = new Vector3(-1, 1, 1);
                                    RotateRims(1);
                                }

                            }

                            if (inRoad)
                            {
                                // Example: leftLimit.x 0 and offsetX.x 1 give a minimum of 1;
                                // rightLimit.x 50 and offsetX.y 3 give a maximum of 45.
                                transform.position = new Vector3(Mathf.Clamp(transform.position.x, leftLimit.x - offsetX.x + 2, rightLimit.x - offsetX.y - 2),
                                                                                                        transform.position.y, transform.position.z);
                            }

                            // A pointer below world y 2 asks for the bottom lane, at local y -1,
                            // drawn at order 970 so it shows in front of the top lane at 960.
                            if (InputManager.Instance.GetMousePosition.y < 2)
                            {

                                if (botCar == null)
                                {
                                    transform.localPosition = new Vector3(transform.localPosition.x, -1, 0);
                                    onTopLane = false;
                                    if (!laneChanged)
                                    {
                                        leftCar = null;
                                        rightCar = null;
                                        laneChanged = true;
                                    }
                                    foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                                    {
                                        r.sortingLayerName = "S_PICK";
                                        r.sortingOrder = 970;
                                    }
                                    foreach (OverriderSortOrder os in GetComponentsInChildren<OverriderSortOrder>(true))
                                    {
                                        os.sortingOrder = 970;
                                    }
                                }
                            }
                            else if (!inCarDealerShip)
                            {
                                if (topCar == null)
                                {
                                    transform.localPosition = new Vector3(transform.localPosition.x, 1, 0);
                                    onTopLane = true;
                                    if (laneChanged)
                                    {
                                        leftCar = null;
                                        rightCar = null;
                                        laneChanged = false;
                                    }
                                    foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                                    {
                                        r.sortingLayerName = "S_PICK";
                                        r.sortingOrder = 960;
                                    }
                                    foreach (OverriderSortOrder os in GetComponentsInChildren<OverriderSortOrder>(true))
                                    {
                                        os.sortingOrder = 960;
                                    }
                                }
                            }
                        }

                        // Snaps in only when the pointer is within 4 units of the garage spot, the
                        // car is on the top lane, the garage is open, and the grab point is within
                        // 4 units of the spot horizontally.
                        if (!isSnappedGarage)
                        {
                            if (Vector2.Distance(InputManager.Instance.GetMousePosition, garageCarPosition.position) < 4)
                            {
                                if (onTopLane)
                                {
                                    if (!garage.closed)
                                    {
                                        if (Mathf.Abs(transform.position.x + clickOffset.x - garageCarPosition.position.x) < 4)
                                        {
                                            PutInGarage();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Unsnaps when the pointer is dragged more than 5 units away, unless
                            // the space is taken. An unsnapped top-lane car at local x between 89
                            // and 120, or a road item at local x between 93 and 115, in onRoadCars
                            // coordinates, keeps the car in place. A freed car is placed 3 units
                            // left of the spot.
                            if (Vector2.Distance(InputManager.Instance.GetMousePosition, garageCarPosition.position) > 5)
                            {
                                bool cantRemove = false;
                                foreach (CarController cc in onRoadCars.GetComponentsInChildren<CarController>())
                                {
                                    if (!cc.isSnappedGarage)
                                    {
                                        if (cc.transform.localPosition.x > 89 && cc.onTopLane == true)
                                        {
                                            if (cc.transform.localPosition.x < 120)
                                            {
                                                cantRemove = true;
                                                print(cc);
                                            }
                                        }
                                    }
                                }
                                foreach (RoadItem ri in onRoadCars.GetComponentsInChildren<RoadItem>())
                                {
                                    if (ri.transform.localPosition.x > 93)
                                    {
                                        if (ri.transform.localPosition.x < 115)
                                        {
                                            cantRemove = true;
                                        }
                                    }
                                }

                                if (!cantRemove)
                                {
                                    isSnappedGarage = false;
                                    NormalCarState();
                                    transform.position = new Vector3(garageCarPosition.position.x - 3, transform.position.y, transform.position.z);
                                }
                            }
                        }

                        // Same snap test for the car wash. Leaving it has no occupancy check.
                        if (!isSnappedCarWash)
                        {
                            if (Vector2.Distance(InputManager.Instance.GetMousePosition, carWashCarPosition.position) < 4)
                            {
                                if (onTopLane)
                                {
                                    if (!carWash.closed)
                                    {
                                        if (Mathf.Abs(transform.position.x + clickOffset.x - carWashCarPosition.position.x) < 4)
                                        {
                                            PutInCarWash();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (Vector2.Distance(InputManager.Instance.GetMousePosition, carWashCarPosition.position) > 5)
                            {
                                isSnappedCarWash = false;
                                NormalCarState();
                                transform.position = new Vector3(carWashCarPosition.position.x - 3, transform.position.y, transform.position.z);
                            }
                        }

                        if (inCarDealerShip)
                        {
                            // Keeps the car at least 19.5 units right of the left limit, with 1000
                            // as the upper bound.
                            transform.position = new Vector3(Mathf.Clamp(transform.position.x, leftLimit.x + 19.5f, 1000),
                                                                                        transform.position.y, transform.position.z);

                            if (transform.position.x + 10 > rightLimit.x)
                            {
                                doubleDoor.OpenTheDoors();
                            }

                            // Because && binds tighter than ||, this is true either when the
                            // pointer is within the last 2 units before rightLimit and within 0.5
                            // of the grab point, or when the car is past rightLimit.
                            if (InputManager.Instance.GetMousePosition.x < rightLimit.x && InputManager.Instance.GetMousePosition.x > rightLimit.x - 2 && Mathf.Abs(InputManager.Instance.GetMousePosition.x - (transform.position.x + clickOffset.x)) < 0.5f
                                || transform.position.x > rightLimit.x)
                            {
                                if (!alreadCalledGoTo)
                                {
                                    alreadCalledGoTo = true;
                                    GoToRoad();
                                }
                            }
                            else
                            {
                                alreadCalledGoTo = false;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drag. The body goes back to kinematic, and a road car snapped at either spot
        /// drops to the default layer at order 0, matching how PutInGarage and PutInCarWash draw
        /// it.
        /// </summary>
        void HandleMouseUp()
        {
            GetComponent<Rigidbody2D>().isKinematic = true;
            if (carPurchased)
            {
                if (inRoad)
                {
                    if (isSnappedGarage || isSnappedCarWash)
                    {
                        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                        {
                            r.sortingLayerName = "default";
                            r.sortingOrder = 0;
                        }
                    }
                }
                isDragged = false;
            }
        }

        #endregion
        //----------------------------END UNITY METHODS-------------------//

        #region OTHER METHODS
        public void PutInGarage()
        {
            foreach (CarController cc in onRoadCars.GetComponentsInChildren<CarController>())
            {
                if (cc.isSnappedGarage)
                {
                    return;
                }
            }

            BackCarState();
            isSnappedGarage = true;
            transform.position = new Vector3(garageCarPosition.position.x, garageCarPosition.position.y, transform.position.z);

            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerName = "default";
                r.sortingOrder = 0;
            }
        }

        /// <summary>
        /// Same as PutInGarage, for the car-wash spot and its own snap flag.
        /// </summary>
        public void PutInCarWash()
        {
            foreach (CarController cc in onRoadCars.GetComponentsInChildren<CarController>())
            {
                if (cc.isSnappedCarWash)
                {
                   
                    return;
                }
            }

            BackCarState();
            isSnappedCarWash = true;
            transform.position = new Vector3(carWashCarPosition.position.x, carWashCarPosition.position.y, transform.position.z);

            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerName = "default";
                r.sortingOrder = 0;
            }
        }

        /// <summary>
        /// Moves the car from the dealership onto the road, onto the top lane at local x 0. It
        /// works only while the dealership scene is selected, and it is refused if the entry area
        /// is taken. That happens when an onRoadCars car has local x between -24 and 17 and y
        /// exactly 1, when a road item has local x between -11 and 11, or when the first tow truck
        /// found has local x between -24 and 19 and y exactly 1.
        /// </summary>
        void GoToRoad()
        {
            if (ScreenManager.Instance.SelectedScene == Scene.Type.CarDealerShip)
            {
                cantGoToRoad = false;
                foreach (CarController car in onRoadCars.GetComponentsInChildren<CarController>())
                {
                    if (car.transform.localPosition.x < 17)
                    {
                        if (car.transform.localPosition.x > -24)
                        {
                            if (car.transform.localPosition.y == 1)
                            {
                                cantGoToRoad = true;
                            }
                        }
                    }
                }

                foreach (RoadItem ri in onRoadCars.GetComponentsInChildren<RoadItem>())
                {
                    if (ri.transform.localPosition.x > -11)
                    {
                        if (ri.transform.localPosition.x < 11)
                        {
                            cantGoToRoad = true;
                        }
                    }
                }

                if (onRoadCars.GetComponentInChildren<TowTruck>() != null)
                {
                    if (onRoadCars.GetComponentInChildren<TowTruck>().transform.localPosition.x < 19)
                    {
                        if (onRoadCars.GetComponentInChildren<TowTruck>().transform.localPosition.x > -24)
                        {
                            if (onRoadCars.GetComponentInChildren<TowTruck>().transform.localPosition.y == 1)
                            {
                                cantGoToRoad = true;
                            }
                        }
                    }
                }

                if (!cantGoToRoad)
                {
                    transform.SetParent(onRoadCars);
                    transform.localPosition = new Vector3(0, 1, 0);
                    // Simulates a mouse up so the drag that triggered the move ends here.
                    InputManager.Instance.SimulateMUp();
                    SetInScene(ref inRoad);
                    foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                    {
                        r.sortingLayerName = "S_PICK";
                        r.sortingOrder = 960;
                    }
                    foreach (OverriderSortOrder os in GetComponentsInChildren<OverriderSortOrder>(true))
                    {
                        os.sortingOrder = 960;
                    }
                }
            }
            // Reset on every call, so a refused exit can be tried again.
            alreadCalledGoTo = false;
        }

        /// <summary>
        /// Switches only the chosen defects; null entries are skipped, and each index must be
        /// within Defects.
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
        /// Clears all five location flags and then sets the one passed by ref, so exactly one of
        /// them is true afterwards, even if it was one of those cleared.
        /// </summary>
        void SetInScene(ref bool inScene)
        {
            inCarDealerShip = false;
            inGastStation = false;
            inRoad = false;
            inCarWash = false;
            inGarage = false;

            inScene = true;
        }

        void ChangePolyPoints(List<Vector2> list)
        {
            GetComponent<PolygonCollider2D>().points = list.ToArray();
        }

        /// <summary>
        /// Picks how many defects to show, from 1 to Defects.Count because the int Random.Range
        /// excludes its upper bound, then adds distinct random indices until randomDefects holds
        /// that many. Example: with 6 defects, defectsNr is 1 to 6. Existing entries are kept, so
        /// if the list already holds enough, none are added.
        /// </summary>
        public void CreateDefects()
        {
            defectsNr = Random.Range(1, Defects.Count + 1);
            while (randomDefects.Count < defectsNr)
            {
                int r = Random.Range(0, Defects.Count);
                if (!randomDefects.Contains(r))
                {
                    randomDefects.Add(r);
                }
            }

            DefectsEnabled(true);
            defectsAlreadyMade = true;
        }

        /// <summary>
        /// Switches to the normal view: fittings return to the positions saved in Start, the back
        /// colours are hidden, the chosen defects come back, and the normal sprite and outline
        /// return. All renderers are set to S_PICK at order 960.
        /// </summary>
        void NormalCarState()
        {
            spoiler.localPosition = spoilerStartPos;
            roof.localPosition = roofStartPos;
            antena.localPosition = antenaStartPos;
            muffler.localPosition = mufflerStartPos;

            backBodyColors.SetActive(false);
            DefectsEnabled(true);
            sr.sprite = normalSprite;
            ChangePolyPoints(normalPolyPoints);
            // Restores the objects hidden by BackCarState, then forgets them, so the next switch
            // records afresh.
            foreach (GameObject go in activeObjectsToHide)
            {
                go.SetActive(true);
            }
            activeObjectsToHide.Clear();

            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerName = "S_PICK";
                r.sortingOrder = 960;
            }
        }

        /// <summary>
        /// Switches to the back view used at the garage and car-wash spots. The car faces right,
        /// the fittings move to their back positions, active objects from objectsToHideWhileBack
        /// are hidden and recorded, and defects are hidden. The back outline and sprite are
        /// applied, the renderers drop to the default layer at order 0, and the rotation is
        /// cleared, which also undoes a flat-tyre tilt.
        /// </summary>
        void BackCarState()
        {
            transform.localScale = new Vector3(1, 1, 1);

            spoiler.localPosition = spoilerConPosWhileBack;
            roof.localPosition = roofConPosWhileBack;
            antena.localPosition = antenaConPosWhileBack;
            muffler.localPosition = mufflerConPosWhileBack;

            backBodyColors.SetActive(true);

            foreach (GameObject go in objectsToHideWhileBack)
            {
                if (go.activeSelf)
                {
                    activeObjectsToHide.Add(go);
                    go.SetActive(false);
                }
            }

            DefectsEnabled(false);
            ChangePolyPoints(backPolyPoints);
            sr.sprite = carBack;

            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingLayerName = "default";
                r.sortingOrder = 0;
            }

            transform.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Blends every painted sprite toward paintColor, using the counter for index nr as the
        /// blend weight. Each call first drains every counter by 0.05, clamped at 0, and then adds
        /// 0.1 to index nr. Example: from all zeros, painting index 2 gives 0.1, the next call
        /// gives 0.15, and it keeps growing until the counter reaches 0.55, after which the call
        /// does nothing. Painting other indices drains this one.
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
                        counters[i] = 0;
                    }
                }

                counters[nr] += 0.1f;

                foreach (SpriteRenderer s in spritesToPaint)
                {
                    s.color = Color.LerpUnclamped(s.color, paintColor, counters[nr]);
                }
            }
        }

        void DecrementFloat(float nr)
        {
            nr -= 0.05f;
        }

        /// <summary>
        /// Sets the rim angle from the car's x position times 25 rather than adding to it. Example:
        /// at x 2 with direction -1, the rims sit at -50 degrees.
        /// </summary>
        public void RotateRims(int direction)
        {
            foreach (Transform r in rims)
            {
                r.localEulerAngles = new Vector3(0, 0, direction * transform.position.x * 25);
            }
        }

        /// <summary>
        /// Marks the car as bought and tells each door, active ones only.
        /// </summary>
        public void PurchaseCar()
        {
            carPurchased = true;

            foreach (var item in GetComponentsInChildren<CarDoor>())
            {
                item.CarWasPurchased();
            }
        }

        /// <summary>
        /// Returns the car to sale: it is no longer draggable, and every active door is told the
        /// car was sent away.
        /// </summary>
        public void CarIsPurchasableAgain()
        {
            carPurchased = false;

            foreach (var item in GetComponentsInChildren<CarDoor>())
            {
                item.CarWasSentAway();
            }
            // Hides the defects and restores the starting paint colour and paint counters, but
            // keeps randomDefects unchanged.
            DefectsEnabled(false);
            foreach (var item in spritesToPaint)
            {
                item.color = colorOnStart;
            }
            for (int i = 0; i < counters.Count; i++)
            {
                counters[i] = 0;
            }
        }

        /// <summary>
        /// Checks one wheel for ground triggers with a zero-length ray at a point 0.8 units below
        /// it, so only colliders at that point in layerMaskForObs count. A flat-tyre trigger fires
        /// only while the tyres are intact: it plays the effect, tilts the car 1.5 degrees toward
        /// that wheel's side, sets flatTiers and shows the flat-wheels defect. A dirt trigger
        /// splashes and resets the dirt once per wheel per entry, and keeps the dirt defect shown.
        /// </summary>
        void DetetectObstacle(Transform tier)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(tier.position + new Vector3(0, -0.8f, 0), Vector2.down, 0f, layerMaskForObs.value);
            MakeFlatTiers mft = null;
            MakeDirt md = null;

            foreach (RaycastHit2D hit in hits)
            {
                if (hit.transform.GetComponent<MakeFlatTiers>() != null)
                {
                    mft = hit.transform.GetComponent<MakeFlatTiers>();
                }

                if (hit.transform.GetComponent<MakeDirt>() != null)
                {
                    md = hit.transform.GetComponent<MakeDirt>();
                }
            }

            if (mft != null && !flatTiers)
            {
                mft.StartExplodeEffect();
                
                if (tier.position.x < transform.position.x)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 1.5f);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0, 0, -1.5f);
                }

                flatTiers = true;
                flatWheels.gameObject.SetActive(true);
            }

            if (md != null)
            {
               
                if (tier == leftTier && !dontCallAgainLeft)
                {
                    dontCallAgainLeft = true;
                    md.StartSplashEffect();
                    ResetDirt();
                }

                if (tier == rightTier && !dontCallAgainRight)
                {
                    dontCallAgainRight = true;
                    md.StartSplashEffect();
                    ResetDirt();
                }

                dirtDefect.gameObject.SetActive(true);
            }
            else
            {
               if( tier == leftTier)
                {
                    dontCallAgainLeft = false;
                }

                if (tier == rightTier)
                {
                    dontCallAgainRight = false;
                }
            }
        }

        /// <summary>
        /// Sets the first two children of the dirt defect to opaque white; Vector4.one converts to
        /// Color(1, 1, 1, 1).
        /// </summary>
        void ResetDirt()
        {
            dirtDefect.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Vector4.one;
            dirtDefect.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Vector4.one;
        }

        #endregion
        //----------------------------END OTHER METHODS-------------------//

    }
}
