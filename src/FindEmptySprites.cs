using UnityEngine;
using System.Collections.Generic;
using Zalmera;

namespace Zalmera{
    public class FindEmptySprites : MonoBehaviour {
        public List<SpriteRenderer> sr;
        // Use this for initialization
        void Start () {
            // Rebuilt on Start, replacing any list assigned in the Inspector.
            sr = new List<SpriteRenderer>();
            // Also checks this object's own renderer, and skips inactive children.
            SpriteRenderer[] spriteRen= this.gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach(SpriteRenderer s in spriteRen){
                if(s.sprite == null ){
                    sr.Add(s);
                }
            }
        }
	}
}
