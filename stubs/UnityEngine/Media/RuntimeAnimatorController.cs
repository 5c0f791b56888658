// Stand-in for the Unity engine API (not the engine): RuntimeAnimatorController, reduced to what a scene gives an Animator:
// its states' lengths in seconds and the state it starts in.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        public string defaultState;
    }
}
