/*
 * Lets a soap object run empty and refill itself: its sprite swaps to an empty one, and 30 seconds
 * later the starting sprite and the count of 5 come back.
 */
using UnityEngine;

namespace Zalmera {
    public class CarWashSoap : MonoBehaviour {
        public Sprite emptySoapSprite, barColor, bigBarColor;
        public Material bubbleMaterial;
        public int remainingColorNr = 5;
        SpriteRenderer sr;
        Sprite fullSprite;
        PickController pc;

        void Start() {
            pc = GetComponent<PickController>();
            sr = GetComponentInChildren<SpriteRenderer>();
            // Keeps the starting sprite so ResetSoap can restore it, so Start must run before any
            // reset.
            fullSprite = sr.sprite;
        }

        public void makeSoapEmpty() {
            sr.sprite = emptySoapSprite;
            Invoke("ResetSoap", 30);
        }

        void ResetSoap() {
            sr.sprite = fullSprite;
            remainingColorNr = 5;
            if (GetComponentInParent<SoapMachine>() != null) {
                GetComponentInParent<SoapMachine>().HandleReceivedObject(pc);
            }
        }
    }
}
