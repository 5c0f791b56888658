/*
 * Links this object's container on the road with a car slot in carSlotScene and moves a car
 * between them. The container's receive and remove events track the car. The ToggleAnimation opens
 * or closes the slot by reshaping the road collider and switching both colliders. Scene loads move
 * the car: loading carSlotScene hands it to carSlotContainer, and loading the road takes it back
 * and resets its parts. Closing the slot while the road is showing runs the road case at once.
 */
using System;
using UnityEngine;

namespace Zalmera
{
    public class MoveCar : MonoBehaviour
    {
        public Scene.Type carSlotScene;
        public Container carSlotContainer;
        public ToggleAnimation toggleAnimation;
        public PolygonCollider2D road;
        public ControlPanel controlPanel;
        Container con;
        CarTest car;
        BoxCollider2D bc2d;
        BoxCollider2D conBc2d;
        // Start is called before the first frame update
        void Start()
        {
            con = GetComponentInChildren<Container>();
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
            toggleAnimation.OnToggled += HandleToggled;
            EventsManager.Instance.OnLoadScene += HandleLoadScene;
            bc2d = GetComponent<BoxCollider2D>();
            // Assumes the first child holds the container's BoxCollider2D, which is switched on
            // and off together with this object's collider.
            conBc2d = transform.GetChild(0).GetComponent<BoxCollider2D>();
        }

        void HandleToggled()
        {
            ChangePolyPoints(toggleAnimation.closed);
            // When closed, both colliders take input again, and on the road screen the car is
            // pulled back from carSlotContainer straight away.
            if (toggleAnimation.closed)
            {
                bc2d.enabled = true;
                if (ScreenManager.Instance.SelectedScene == Scene.Type.Road)
                {
                    print("asdasdasd");
                    HandleLoadScene(Scene.Type.Road);
                }
                conBc2d.enabled = true;
                CancelInvoke();
                if (!con.IsEmpty)
                {
                    if (con.GetComponentInChildren<ElectronicDefect>() != null)
                    {
                        con.GetComponentInChildren<ElectronicDefect>().RaiseTheVolume();
                    }
                    // Returns a parked car to the container's local x, y origin, undoing the
                    // 15-unit lift from MoveTopCar while keeping its depth.
                    con.transform.GetChild(0).localPosition = new Vector3(0, 0, con.transform.GetChild(0).localPosition.z);
                }
            }
            else
            {
                bc2d.enabled = false;
                conBc2d.enabled = false;
                // The lift happens 0.2 s after opening; closing within that time cancels it
                // through CancelInvoke.
                Invoke("MoveTopCar", .2f);
            }
        }

        void MoveTopCar()
        {
            if (!con.IsEmpty)
            {
                con.transform.GetChild(0).localPosition = new Vector3(0, 15, con.transform.GetChild(0).localPosition.z);
                if (con.GetComponentInChildren<ElectronicDefect>() != null)
                {
                    con.GetComponentInChildren<ElectronicDefect>().LowerTheVolume();
                }
            }
        }

        /// <summary>
        /// Moves two vertices of the road collider's first path, points 1 and 2 for a garage slot
        /// and 5 and 6 otherwise, to y 5 when closed and y 3.6 when open, so the path needs at
        /// least seven points. GetPath returns a copy, which is why the edited array is written
        /// back with SetPath.
        /// </summary>
        void ChangePolyPoints(bool closed)
        {
            Vector2[] points = road.GetPath(0);
            if (closed)
            {
                if (carSlotScene == Scene.Type.Garage)
                {
                    points[1] = new Vector2(points[1].x, 5);
                    points[2] = new Vector2(points[2].x, 5);
                }
                else
                {
                    points[5] = new Vector2(points[5].x, 5);
                    points[6] = new Vector2(points[6].x, 5);
                }
            }
            else
            {
                if (carSlotScene == Scene.Type.Garage)
                {
                    points[1] = new Vector2(points[1].x, 3.6f);
                    points[2] = new Vector2(points[2].x, 3.6f);
                }
                else
                {
                    points[5] = new Vector2(points[5].x, 3.6f);
                    points[6] = new Vector2(points[6].x, 3.6f);
                }
            }
            road.SetPath(0, points);
        }

        void HandleReceivedObject(PickController pc)
        {
            car = pc.GetComponent<CarTest>();
            car.ItsNotWorking();
            car.transform.position = new Vector3(car.transform.position.x, car.transform.position.y, car.carZ);
            // A car received mirrored, with negative x scale, is flipped back to positive scale.
            if (car.transform.localScale.x < 0)
            {
                car.transform.localScale = new Vector3(-car.transform.localScale.x, car.transform.localScale.y, car.transform.localScale.z);
            }
        }

        void HandleRemovedObject(PickController pc)
        {
            // A car leaving the slot counts as working again only if its front sitting container
            // holds something.
            if (!pc.GetComponent<CarTest>().frontSittingContainer.IsEmpty)
                pc.GetComponent<CarTest>().ItsWorking();
            car = null;
        }

        /// <summary>
        /// Loading carSlotScene with a car here moves it into carSlotContainer with unit scale and
        /// zero rotation. Loading the road with a car in carSlotContainer resets its clips,
        /// chargers, defects, funnels, tire containers and fuel cap, and brings it back here only
        /// if the slot is closed.
        /// </summary>
        void HandleLoadScene(Scene.Type currentScene)
        {
            if (currentScene == carSlotScene && !con.IsEmpty)
            {
                car.GetComponent<PickController>().isCar = false;
                carSlotContainer.Receive(car.GetComponent<PickController>());
                car.transform.position = new Vector3(car.transform.position.x, car.transform.position.y, car.carZ);
                car.transform.localScale = Vector3.one;
                car.transform.localEulerAngles = Vector3.zero;
                car.ItsNotWorking();


                // A wash-room slot restores the scrubber animation and the wash state; any other
                // slot lets the tire containers accept items again.
                if (carSlotScene == Scene.Type.CarWashRoom)
                {
                    car.scrubberMachine.startAnimationName = car.scrubberAnimationName;
                    car.GetComponent<WashController>().SetMatchingState();
                }
                else
                {
                    foreach (TierItem item in car.GetComponentsInChildren<TierItem>())
                    {
                        item.GetComponentInChildren<Container>().DoNotAcceptAnything = false;
                    }
                }
            }
            else if (currentScene == Scene.Type.Road && !carSlotContainer.IsEmpty)
            {
                foreach (ChargerClip item in car.GetComponentsInChildren<ChargerClip>())
                {
                    item.ResetObject();
                }

                foreach (CarCharger item in car.GetComponentsInChildren<CarCharger>())
                {
                    item.ResetObject();
                }

                foreach (CarDefect item in car.GetComponentsInChildren<CarDefect>())
                {
                    item.DisableSprite();
                }

                foreach (Funnel item in car.GetComponentsInChildren<Funnel>())
                {
                    item.ResetObject(false); ;
                }

                foreach (TierItem item in car.GetComponentsInChildren<TierItem>())
                {
                    item.GetComponentInChildren<Container>().DoNotAcceptAnything = true;
                }

                // HandleMouseDown toggles the cap, so it is called only while the cap is open,
                // which closes it and empties the funnel.
                if (car.GetComponentInChildren<GasHole>().open)
                {
                    car.GetComponentInChildren<GasHole>().HandleMouseDown();
                }

                // bc2d is enabled only while the slot is closed, so with the slot open the car
                // stays in carSlotContainer.
                if (bc2d.enabled)
                {
                    car.ItsWorking();
                    // isCar is set when there is no control panel or when its start animation is
                    // not playing.
                    if (controlPanel != null && !controlPanel.startedAnimIsPlaying)
                    {
                        car.GetComponent<PickController>().isCar = true;
                    }
                    if (controlPanel == null)
                    {
                        car.GetComponent<PickController>().isCar = true;
                    }
                    car.transform.position = new Vector3(con.transform.position.x, con.transform.position.y, car.carZ);
                    con.Receive(car.GetComponent<PickController>());
                }

            }
        }
    }
}
