/*
 * Keeps one pool of Feedback instances for each feedback type and serves each request by reusing
 * an idle instance or instantiating that type's prefab. Callers go through the static Instance. A
 * type whose prefab field is empty is ignored, and each pool list is created on its first request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTra.Lanvaren {

    public class FeedbackManager : MonoBehaviour {
        
        public GameObject deathZonePrefab;
        public GameObject collectiblePrefab;
        public GameObject clockPrefab;
        public GameObject timeOutPrefab;

        private List<Feedback> deathZonePrefabs;
        private List<Feedback> collectiblePrefabs;
        private List<Feedback> clockPrefabs;
        private List<Feedback> timeOutPrefabs;

        /// <summary>
        /// Assigned in Awake without a check, so the last manager to wake is the one used; it is
        /// null until one wakes.
        /// </summary>
        private static FeedbackManager _instance = null;
        public static FeedbackManager Instance { get { return _instance; } }

        void Awake() {
            _instance = this;
        }

        public void MakeFeedBack(Vector3 _position, Quaternion _rotation, FeedBackType _fbt) {
            switch(_fbt) {
                case FeedBackType.DeathZone:
                    if(deathZonePrefab != null) {
                        EnableFeedback(_position, _rotation, ref deathZonePrefabs, deathZonePrefab);
                    }
                    break;
                case FeedBackType.Collectible:
                    if(collectiblePrefab != null) {
                        EnableFeedback(_position, _rotation, ref collectiblePrefabs, collectiblePrefab);
                    }
                    break;
                case FeedBackType.Clock:
                    if(clockPrefab != null) {
                        EnableFeedback(_position, _rotation, ref clockPrefabs, clockPrefab);
                    }
                    break;
                case FeedBackType.TimeOut:
                    if(timeOutPrefab != null) {
                        EnableFeedback(_position, _rotation, ref timeOutPrefabs, timeOutPrefab);
                    }
                    break;
            }
        }

        /// <summary>
        /// The list is passed by ref so a list created here is stored back into the caller's field.
        /// In a pool of three whose first two are busy, the third is reused; if all three are busy,
        /// a fourth is instantiated and added.
        /// </summary>
        private void EnableFeedback(Vector3 _position, Quaternion _rotation, ref List<Feedback> _prefabs, GameObject _prefab) {
            if(_prefabs == null) {
                _prefabs = new List<Feedback>();
            }

            bool spawnPrefab = true;

            for(int i = 0; i < _prefabs.Count; i++) {
                if(!_prefabs[i].GivingFeedback) {
                    _prefabs[i].GiveFeedback(_position, _rotation);
                    spawnPrefab = false;
                    break;
                }
            }
            
            if(spawnPrefab) {
                GameObject copyFeedback = (GameObject)Object.Instantiate(_prefab, _position, _rotation);
                // If the prefab's root has no Feedback, null is added and the next line throws.
                _prefabs.Add(copyFeedback.GetComponent<Feedback>());
                // Called on the new copy as well, to enable it and mark it busy; the position and
                // rotation given to Instantiate are set again.
                _prefabs[_prefabs.Count - 1].GiveFeedback( _position, _rotation);
            }
        }
    }
}
