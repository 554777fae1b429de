/*
 * Removes its own GameObject once the configured delay in seconds elapses.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {
		public float _fDestroyDelay;
		void Start () {
				Destroy (gameObject, _fDestroyDelay);
		}
}
