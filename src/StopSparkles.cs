/*
 * Ten seconds after CallStopSparkleEffect is called, stops every particle system on this object
 * and its children. Each call starts its own timer.
 */
using System.Collections;
using UnityEngine;

namespace Zalmera
{
	public class StopSparkles : MonoBehaviour 
	{
	
		public void CallStopSparkleEffect()
		{
			StartCoroutine (StopSparkleEffect());
		}

		IEnumerator StopSparkleEffect()
		{
			yield return new WaitForSeconds (10f);
			// GetComponentsInChildren includes this object itself, so a particle system on it is
			// stopped too.
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
				ps.Stop ();
			}
		}
	}
}
