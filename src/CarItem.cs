/*
 * Turns a draggable item into a part that fits onto cars. While it is held in the Garage scene,
 * every car container whose tagName matches the item's first target container is opened and marked
 * with a preview. The preview is either the onCarSprite on the container's own renderer or a
 * half-transparent clone of onCarObject. Releasing the item, or loading another scene while it is
 * the topmost pick, closes and clears those containers. On acceptance the item shifts by
 * positionOffsetOnCar and swaps in its on-car look; on removal or discard it returns to the ground
 * sprite and collider captured in Start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zalmera
{
	public class CarItem : MonoBehaviour {
	
		/// <summary>
		/// Preview clones made while dragging, one per matching container; they are destroyed and
		/// cleared on release or outside the Garage.
		/// </summary>
		public List<GameObject> indicatorObjects = new List<GameObject>();
		public Sprite onCarSprite;
		public GameObject onCarObject;
		public Vector2 positionOffsetOnCar;
		public bool setZAboveCar;
	
		public bool changeBc2dParam;
		public Vector2 onCarBc2dOffset;
		/// <summary>
		/// Collider size applied on acceptance when changeBc2dParam is set; it defaults to one by
		/// one.
		/// </summary>
		public Vector2 onCarBc2dSize = new Vector2(1,1);
		public Vector2 psOffset;
	
		SpriteRenderer sr;
		PickController pc;
		BoxCollider2D bc2d;
		/// <summary>
		/// Ground-state collider values and sprite are captured in Start so that HandleWasRemoved
		/// can restore them.
		/// </summary>
		Vector2 bc2dOffset;
		Vector2 bc2dSize;
		Sprite onGroundSprite;
	
	
		// Use this for initialization
		void Start () {
		
			pc = GetComponent<PickController>();
			sr = GetComponentInChildren<SpriteRenderer>();
			bc2d = GetComponent<BoxCollider2D>();
			bc2dOffset = bc2d.offset;
			bc2dSize = bc2d.size;
			onGroundSprite = sr.sprite;
		
			// Subscribed once in Start; the handlers rely on pc, sr and bc2d being filled first.
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnWasRemoved += HandleWasRemoved;
			pc.OnWasDiscarded += HandleWasDiscarded;
			EventsManager.Instance.OnLoadScene += HandleLoadScene;
		}
	
		void HandleMouseDown()
		{
			transform.localEulerAngles = Vector3.zero;
			// Previews are shown only in the Garage.
			if (ScreenManager.Instance.SelectedScene == Scene.Type.Garage)
			{
				foreach (var c in CarManager.Instance.cars)
				{
					foreach (var con in c.GetComponentsInChildren<Container>())
					{
						// Matching uses only the first entry of targetContainers, so that list
						// must not be empty.
						if (con.tagName == pc.targetContainers[0].tagName)
						{
							// Opens the slot so that it can take this item while it is being
							// dragged.
							con.DoNotAcceptAnything = false;
						
							if (onCarObject == null)
							{
								con.GetComponent<SpriteRenderer>().sprite = onCarSprite;
								con.GetComponent<SpriteRenderer>().enabled = true;
							}
							else
							{
								// The clone is placed at the container's position under the
								// container's parent, so it appears on the car.
								GameObject go = Instantiate(onCarObject, con.transform.position, Quaternion.identity, con.transform.parent);
								indicatorObjects.Add(go);
								go.SetActive(true);
								foreach (SpriteRenderer sprite in go.GetComponentsInChildren<SpriteRenderer>())
								{
									// An alpha of 0.5 on every child renderer marks the clone as a
									// preview.
									sprite.color = new Vector4(1, 1, 1, 0.5f);
								}
							}
						}
					}
				}
			}
		}
	
		void HandleMouseUp()
		{
			transform.localEulerAngles = Vector3.zero;
			foreach (var c in CarManager.Instance.cars)
			{
				foreach (var con in c.GetComponentsInChildren<Container>())
				{
					if (con.tagName == pc.targetContainers[0].tagName)
					{
						// Closes the slot again and hides its preview sprite.
						con.DoNotAcceptAnything = true;
					
						con.GetComponent<SpriteRenderer>().enabled = false;
						// Clones exist only when onCarObject is set, so the list is cleared only
						// then.
						if (onCarObject != null)
						{
							foreach (GameObject go in indicatorObjects)
							{
								Destroy(go);
							}
							indicatorObjects.Clear();
						}
					}
				}
			}
		}
	
		void HandleLoadScene(Scene.Type currentScene)
		{
			// Reacts only when this item's PickController is what InputManager reports as TopMost.
			if (InputManager.Instance.TopMost == pc && pc != null)
			{
				// Entering the Garage shows previews as HandleMouseDown does; any other scene
				// hides them as HandleMouseUp does.
				if (currentScene == Scene.Type.Garage)
				{
					foreach (var c in CarManager.Instance.cars)
					{
						foreach (var con in c.GetComponentsInChildren<Container>())
						{
							if (con.tagName == pc.targetContainers[0].tagName)
							{
								con.DoNotAcceptAnything = false;
							
								if (onCarObject == null)
								{
									con.GetComponent<SpriteRenderer>().sprite = onCarSprite;
									con.GetComponent<SpriteRenderer>().enabled = true;
								}
								else
								{
									GameObject go = Instantiate(onCarObject, con.transform.position, Quaternion.identity, con.transform.parent);
									indicatorObjects.Add(go);
									go.SetActive(true);
									foreach (SpriteRenderer sprite in go.GetComponentsInChildren<SpriteRenderer>())
									{
										sprite.color = new Vector4(1, 1, 1, 0.5f);
									}
								}
							}
						}
					}
				}
				else
				{
					foreach (var c in CarManager.Instance.cars)
					{
						foreach (var con in c.GetComponentsInChildren<Container>())
						{
							if (con.tagName == pc.targetContainers[0].tagName)
							{
								con.DoNotAcceptAnything = true;
							
								con.GetComponent<SpriteRenderer>().enabled = false;
								if (onCarObject != null)
								{
									foreach (GameObject go in indicatorObjects)
									{
										Destroy(go);
									}
									indicatorObjects.Clear();
								}
							}
						}
					}
				}
			}
		}
	
		void HandleWasAccepted(Container con)
		{
			if (con.tagName == pc.targetContainers[0].tagName)
			{
				// The offset is added to the current position and z is kept, so (2, 1, 0) with an
				// offset of (0.5, -0.2) becomes (2.5, 0.8, 0).
				transform.localPosition = new Vector3(transform.localPosition.x + positionOffsetOnCar.x, 
				                                      transform.localPosition.y + positionOffsetOnCar.y,
				                                      transform.localPosition.z);
				if (onCarObject == null)
				{
					sr.sprite = onCarSprite;
					if (setZAboveCar)
					{
						// Replaces the kept z with a fixed local z of -0.07.
						transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,-0.07f);
					}
					if (changeBc2dParam)
					{
						bc2d.offset = onCarBc2dOffset;
						bc2d.size = onCarBc2dSize;
					}
				}
				else
				{
					// With onCarObject set, the item's own renderer is hidden and that object is
					// shown instead.
					onCarObject.SetActive(true);
					sr.enabled = false;
				}
			
			}
		}
	
		void HandleWasRemoved(Container con)
		{
			if (con.tagName == pc.targetContainers[0].tagName)
			{
				if (onCarObject == null)
				{
					// Restores the values saved in Start.
					sr.sprite = onGroundSprite;
					bc2d.offset = bc2dOffset;
					bc2d.size = bc2dSize;
				}
				else
				{
					onCarObject.SetActive(false);
					sr.enabled = true;
				}
			}
		}
	
		void HandleWasDiscarded(Container con)
		{
			// A discard counts as a removal, with the rotation also reset.
			HandleWasRemoved(con);
			transform.localEulerAngles = Vector3.zero;
		}
	}
}
