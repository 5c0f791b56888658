/*
 * On start, collects every child sprite renderer that has no sprite assigned into a public list.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalmera;

namespace Zalmera{
    public class FindEmptySprites : MonoBehaviour {
        public List<SpriteRenderer> sr;
        // Use this for initialization
        void Start () {
            // Any list assigned beforehand is replaced.
            sr = new List<SpriteRenderer>();
            // This search includes this object's own renderer but skips inactive children.
            foreach(SpriteRenderer s in this.gameObject.GetComponentsInChildren<SpriteRenderer>()){
                if(s.sprite == null ){
                    sr.Add(s);
                }
            }
        }
	}
}
