/*
 * While the spray can is dragged, each frame looks under it for a car, a RoadItem flagged as a
 * motor, or a graffiti area. Cars and motors are painted with counterNr and paintColor on every
 * drag frame. A graffiti area gets a new graffiti instance after each 2 seconds of spraying. The
 * tilt, looping sound and particles start once per spray session. Moving off every target, or
 * releasing the mouse, cancels pending graffiti and resets all of this state.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

namespace Zalmera
{
	public class PaintSpray : MonoBehaviour
	{
		public int counterNr;
		public Color paintColor;
		public GameObject graffiti;
		public AudioClip spraySound;
		AudioController ac;

		PickController pc;
		CarTest car;
		RoadItem motor;
		ParticleSystem ps;
		private List<SpriteRenderer> spritesToPaint;

		bool alreadyCalled;
		bool psIsPlaying;

		GraffitiArea graffitiArea;
		bool alreadyCalledGraf;
		Vector3 lastPos;

		private void Start ()
		{
			// When no clip is assigned, the controller is created with the name "no sound"
			// instead.
			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, spraySound ? spraySound.name : "no sound", 1f, true, transform, true);
			lastPos = Vector3.zero;
			pc = GetComponent<PickController>();
			ps = GetComponentInChildren<ParticleSystem>();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
		}

		void HandleMouseDown ()
		{
			transform.position = new Vector3 (transform.position.x, transform.position.y, -100);
		}

		void HandleMouseDrag ()
		{
			// A zero-distance RaycastAll returns only colliders on pickLayer that overlap the
			// can's position. The first hit that matches decides the target, and within each hit a
			// car is checked before a motor, then a graffiti area.
			RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.down, 0, InputManager.Instance.pickLayer);
			// Targets are cleared every frame, so a hit from an earlier frame never carries over.
			car = null;
			motor = null;
			graffitiArea = null;
			foreach(RaycastHit2D hit in hits)
			{
				if(hit.transform.GetComponent<CarTest>() != null)
				{
					car = hit.transform.GetComponent<CarTest>();
					break;
				}
				else if(hit.transform.GetComponent<RoadItem>() != null && hit.transform.GetComponent<RoadItem>().motor)
				{
					motor = hit.transform.GetComponent<RoadItem>();
					break;
				}
				else if(hit.transform.GetComponent<GraffitiArea>() != null)
				{
					graffitiArea = hit.transform.GetComponent<GraffitiArea>();
					break;
				}
			}
			if(car != null)
			{
				pc.SetSortingOrderTo(car.GetComponentInChildren<SpriteRenderer>().sortingOrder, "S_PICK");
				car.PaintTheCar(counterNr, paintColor);

				// alreadyCalled limits the tilt and the effect start to the first frame over a car
				// or motor. psIsPlaying also stops effects already started over a graffiti area
				// from being restarted.
				if(!alreadyCalled)
				{
					alreadyCalled = true;
					transform.localEulerAngles = new Vector3(0, 0, 25f);
					if(!psIsPlaying)
					{
						ac.Play();
						ps.gameObject.SetActive(true);
						ps.Play();
						psIsPlaying = true;
					}
				}
			}
			else if(motor != null)
			{
				pc.SetSortingOrderTo(motor.GetComponentInChildren<SpriteRenderer>().sortingOrder, "S_PICK");
				motor.PaintTheCar(counterNr, paintColor);
				
				if(!alreadyCalled)
				{
					alreadyCalled = true;
					transform.localEulerAngles = new Vector3(0, 0, 25f);
					if(!psIsPlaying)
					{
						ac.Play();
						ps.gameObject.SetActive(true);
						ps.Play();
						psIsPlaying = true;
					}
				}
			}
			else if(graffitiArea != null)
			{
				pc.SetSortingOrderTo(0, "S_PICK");
				transform.localEulerAngles = new Vector3(0, 0, 25f);
				if(!psIsPlaying)
				{
					ac.Play();
					ps.gameObject.SetActive(true);
					ps.Play();
					psIsPlaying = true;
				}
				// Only one MakeGraffiti call is pending at a time. MakeGraffiti clears the flag,
				// so continued spraying schedules the next one 2 s later.
				if(!alreadyCalledGraf)
				{
					alreadyCalledGraf = true;
					Invoke("MakeGraffiti", 2f);
				}
			}
			else
			{
				// Off every target, the can goes back to sorting order 1000 under "S_DRAG", and
				// the rest of the spray state is reset just as on mouse up.
				pc.SetSortingOrderTo(1000, "S_DRAG");
				CancelInvoke();
				alreadyCalledGraf = false;
				StopAllCoroutines();
				transform.localEulerAngles = new Vector3(0, 0, 0);
				ac.Stop();
				ps.Stop();
				ps.gameObject.SetActive(false);
				psIsPlaying = false;
				alreadyCalled = false;
			}
		}

		void HandleMouseUp ()
		{
			CancelInvoke();
			alreadyCalledGraf = false;
			StopAllCoroutines();
			transform.localEulerAngles = new Vector3(0, 0, 0);
			ac.Stop();
			ps.Stop();
			ps.gameObject.SetActive(false);
			psIsPlaying = false;
			alreadyCalled = false;
		}

		void MakeGraffiti ()
		{
			// The graffiti is placed 1 unit left of the can. It is skipped if that point is within
			// 0.5 units of the last placement, so holding still does not stack copies.
			if(graffitiArea != null && Vector3.Distance(lastPos, transform.position + new Vector3(-1, 0, 0)) > 0.5f)
			{
				GameObject newGraffiti = Instantiate (graffiti, transform.position + new Vector3(-1, 0, 0), Quaternion.identity, graffitiArea.transform);
				// The new instance is the last child, so the loop leaves its local z at
				// -(childCount - 1) / 10. For example, with 4 children it ends at -0.3, lower than
				// every earlier graffiti.
				for(int i=0; i< graffitiArea.transform.childCount; i++)
				{
					if(graffitiArea.transform.GetChild(i) != null)
					{
						float childIndex = i;
						newGraffiti.transform.localPosition = new Vector3(newGraffiti.transform.localPosition.x, newGraffiti.transform.localPosition.y, -childIndex/10);
					}
				}
				lastPos = transform.position + new Vector3(-1, 0, 0);
			}
			alreadyCalledGraf = false;
		}
	}
}
