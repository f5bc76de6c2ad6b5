using UnityEngine;
using System.Collections;

namespace LanbeTra.Lanvaren
{
    /// <summary>
    /// Turns on every listed object when something enters the trigger and turns each off again
    /// after its own time.
    /// </summary>
    public class ToggleCFX3s : MonoBehaviour{
        public int toggableObjectsLength = 0;
        public GameObject[] toggableObjects;
        public float[] objectTimes;

        public void OnTriggerEnter2D(Collider2D c) {
            // objectTimes must be at least as long as toggableObjects, or the indexing throws;
            // toggableObjectsLength is not used here. Entering again before the timers end
            // starts them anew.
            StopAllCoroutines();
            for (int i = 0; i < toggableObjects.Length; i++) {
                StartCoroutine(DeactivationDelay(toggableObjects[i], objectTimes[i]));
                toggableObjects[i].SetActive(true);
            }
        }
        
        private IEnumerator DeactivationDelay(GameObject toggableObject, float objectTime) {
            yield return new WaitForSeconds(objectTime);
            toggableObject.SetActive(false);
        }
    }
}
