/*
 * Makes a draggable water gun clean mud. While held it tilts by -20 degrees, and each drag frame
 * probes at its position plus raycastOffset. A MudGroupController under that point is told to
 * start or stop cleaning. A MudArea under that point runs the looped sound and particle spray.
 * Releasing the gun straightens it and stops the spray.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera {
    public class WaterGun : MonoBehaviour {
        public ToggleAnimation carLifterToggle;
        public Transform carSocket;
        public CarScanner carScanner;
        public SpriteRenderer screen;
        public Sprite checkedScreen;
        public LayerMask mudLayer, mudAreaLayer;
        public Vector3 raycastOffset;
        public AudioClip loopSound;

        private AudioController ac;
        private SpriteRenderer leftMud, rightMud;
        private CarDefect defect;
        private PickController pc;
        private ParticleSystem ps;
        private bool psIsPlaying;
        private bool alreadyCalled;

        void Start() {
            // Creates one looped audio controller attached to this transform, reused by every Play
            // and Stop below.
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, loopSound ? loopSound.name : "no sound", 1f, true, transform, true);
            pc = GetComponent<PickController>();
            ps = GetComponentInChildren<ParticleSystem>();
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
        }

        private void HandleMouseDown() {
            transform.localEulerAngles = new Vector3(0f, 0f, -20f);
            
            // Only with a car in the socket: the dirt defect and its child 0 and 1 renderers are
            // read from that car.
            if(carSocket.childCount > 0) {
                defect = carSocket.GetChild(0).GetComponent<CarTest>().dirtDefect;
                leftMud = defect.transform.GetChild(0).GetComponent<SpriteRenderer>();
                rightMud = defect.transform.GetChild(1).GetComponent<SpriteRenderer>();
            } 
        }

        private void HandleMouseDrag() {
            RaycastHit2D[] mudHit = Physics2D.RaycastAll(transform.position + raycastOffset, Vector2.down, 0f, mudLayer);
            MudGroupController _mudGroup = null;

            foreach (RaycastHit2D mHit in mudHit) {
                if(mHit.transform.GetComponent<MudGroupController>() != null) {
                    _mudGroup = mHit.transform.GetComponent<MudGroupController>();
                    break;
                }
            }

            if(_mudGroup != null) {
                // CleanGroups is called once per contact until the group reports clean. Then
                // StopCleaning runs and the flag resets, so a new contact can start again.
                if(!alreadyCalled && !_mudGroup.isClean) {
                    alreadyCalled = true;
                    _mudGroup.CleanGroups();
                }
                else if(_mudGroup.isClean) {
                    _mudGroup.StopCleaning();
                    alreadyCalled = false;
                }
            }
            else {
                alreadyCalled = false;
                // Off any mud group, the flag is cleared and coroutines on this component are
                // stopped.
                StopAllCoroutines();
            }

            RaycastHit2D[] mudAreaHit = Physics2D.RaycastAll(transform.position + raycastOffset, Vector2.down, 0f, mudAreaLayer);
            MudArea _area = null;

            foreach (RaycastHit2D mHit in mudAreaHit) {
                if (mHit.transform.GetComponent<MudArea>()) {
                    _area = mHit.transform.GetComponent<MudArea>();
                    break;
                }
            }

            if(_area != null) {
                // psIsPlaying makes the sound and particles start once on entering an area instead
                // of every frame.
                if(!psIsPlaying) {
                    ac.Play();
                    ps.gameObject.SetActive(true);
                    ps.Play();
                    psIsPlaying = true;
                    transform.localEulerAngles = new Vector3(0f, 0f, -20f);
                }
            } else {
                ac.Stop();
                ps.Stop();
                ps.gameObject.SetActive(false);
                psIsPlaying = false; 
            }
        }

        private void HandleMouseUp() {
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            ac.Stop();
            ps.Stop();
            ps.gameObject.SetActive(false);
            psIsPlaying = false;
        }

        IEnumerator FadeOutMudSprite(SpriteRenderer sr) {
            float endTime = Time.time + 1f;
            while (Time.time <= endTime) {
                // Alpha equals the seconds remaining, so 0.25 s left gives alpha 0.25. The sprite
                // then becomes fully transparent and its parent is hidden.
                sr.color = new Vector4(1f, 1f, 1f, endTime - Time.time);
                yield return null;
            }
            sr.color = new Vector4(1f, 1f, 1f, 0f);
            sr.transform.parent.gameObject.SetActive(false);
            alreadyCalled = false;
        }
    }
}
