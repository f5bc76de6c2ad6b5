/*
 * Marks a respawn point in the level and shows its state with a flag animation. A collider on
 * layer 8 entering its trigger makes it the RespawnManager's spawn point and unfolds the flag, and
 * the ResetPoints event folds it again. A point flagged as first activates itself in Start; others
 * start folded.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Runner{
    /// <summary>
    /// Behaviour that reacts to the respawn event of the RespawnManager and food targets. 
    /// </summary>
    public class RespawnFlag : MonoBehaviour{

        public bool isFirstSpwnPoint = false;
        public Animator _flag_animator;

        private Transform _respawn_trans;
        private bool _isFolded = true;

        private void Awake(){
            _respawn_trans = transform;
        }

        private void Start(){
            // Subscribed to the static event here and removed again in OnDestroy.
            RespawnManager.ResetPoints += OnResetSpawnPoint;


            if(isFirstSpwnPoint)
                ActivateRespawnPoint();
            else
                ResetAnimUnroll();
        }

        public void OnDestroy(){
            RespawnManager.ResetPoints -= OnResetSpawnPoint;
        }

        private void OnTriggerEnter2D(Collider2D c){
            if(c.gameObject.layer == 8){
                ActivateRespawnPoint();
            }
        }

        public void OnResetSpawnPoint(){
            // Only an unfolded flag replays the fold, so repeated resets change nothing.
            if(!_isFolded){
                _isFolded = true;
                ResetAnimUnroll();
            }
        }

        private void ActivateRespawnPoint(){
            RespawnManager.SetSpawnPoint(_respawn_trans);
            StartAnimFlagUnroll();
            _isFolded = false;
        }

        private void StartAnimFlagUnroll(){
            _flag_animator.SetBool("isUnfolded",true);
        }

        private void ResetAnimUnroll(){
            _flag_animator.SetBool("isUnfolded",false);
        }

    }
}
