/*
 * Turns a paper placed in the printer's container into a newly spawned printed paper. Container
 * events track the inserted paper and make the green button blink through two Invokes that
 * schedule each other. A mouse press on the button starts a coroutine that takes three half-second
 * steps: it advances the inserted paper's phases, spawns a new paper from the ObjectSpawner, then
 * destroys the original and makes the new one pickable. The paperInPrinter and isWorking flags let
 * the button start a print only when paper is present and no print is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera {
    public class Printer : MonoBehaviour {
        public PickController button;
        public Container con;
        public SpriteRenderer greenButtonSprite;

        public AudioClip sound;
        AudioController ac;

        Paper paper;
        bool paperInPrinter;

        ObjectSpawner os;

        Paper printedPaper;
        bool isWorking;

        void Start() {
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform, true);

            con = GetComponentInChildren<Container>();
            os = GetComponentInChildren<ObjectSpawner>();
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
            button.OnMouseDown += HandleMouseDown;
        }

        void HandleReceivedObject(PickController pc) {
            TurnOnGreenButton();
            paper = pc.GetComponent<Paper>();
            paperInPrinter = true;
            // Deactivates the paper's own container while the paper is inside; HandleRemovedObject
            // passes true so it can still find that inactive child and reactivate it.
            paper.GetComponentInChildren<Container>().gameObject.SetActive(false);
        }

        void HandleRemovedObject(PickController pc) {
            paper.GetComponentInChildren<Container>(true).gameObject.SetActive(true);

            CancelInvoke();
            greenButtonSprite.enabled = true;
            paperInPrinter = false;
            paper = null;
        }

        void HandleMouseDown() {
            if (paperInPrinter && !isWorking) {
                CancelInvoke();
                StartCoroutine(StartPrinting());
            }
        }

        void TurnOnGreenButton() {
            greenButtonSprite.enabled = true;
            Invoke("TurnOffGreenButton", 0.5f);
        }

        /// <summary>
        /// Together with TurnOnGreenButton this makes a half-second blink loop that runs until
        /// CancelInvoke.
        /// </summary>
        void TurnOffGreenButton() {
            greenButtonSprite.enabled = false;
            Invoke("TurnOnGreenButton", 0.5f);
        }

        IEnumerator StartPrinting() {
			ac.Play ();
            isWorking = true;
            // Disabling colliders keeps both papers from being picked up in the middle of a print.
            paper.GetComponent<BoxCollider2D>().enabled = false;
            greenButtonSprite.enabled = true;

            yield return new WaitForSeconds(0.5f);
            paper.SetToPhase2();
            os.GeneratePrefab();
            printedPaper = os.spawnedObj.GetComponent<Paper>();
            printedPaper.GetComponent<BoxCollider2D>().enabled = false;
            yield return new WaitForSeconds(0.5f);
            paper.SetToPhase3();
            printedPaper.SetToPhase2();
            yield return new WaitForSeconds(0.5f);
            paper.GetComponent<PickController>().SelfDestroy();
            printedPaper.SetToPhase1();
            printedPaper.GetComponent<BoxCollider2D>().enabled = true;
            printedPaper = null;

            paperInPrinter = false;
            // TurnOffGreenButton schedules the next blink, so the CancelInvoke after it is what
            // leaves the button dark.
            TurnOffGreenButton();
            CancelInvoke();
            isWorking = false;
			ac.Stop ();
        }
    }
}
