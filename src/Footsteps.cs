/*
 * Plays a footstep sound each time the CharacterController has covered a set distance. Update adds
 * speed times frame time to a running total, and once it passes distanceBetweenSteps the total
 * resets and one of four clips plays at a random volume.
 */
using UnityEngine;

public class Footsteps : MonoBehaviour {
   public float minVolume = 0.5f;
   public float maxVolume = 1f;

   public AudioClip footStepClip1;
   public AudioClip footStepClip2;
   public AudioClip footStepClip3;
   public AudioClip footStepClip4;
   public AudioSource _Footsteps;

   [Tooltip("This is used to determine what distance has to be traveled in order to play the footstep sound.")]
   [SerializeField]
   private float distanceBetweenSteps = 1.4f;


   private float stepCycleProgress = 0f;
   private CharacterController _CC;

   int _LastStepIndex;

   // Use this for initialization
   void Start() {
      _CC = GetComponent<CharacterController>();
   }

   // Update is called once per frame
   void Update() {
      float _speed = _CC.velocity.magnitude;

      // At 4 units per second and 60 frames per second each frame adds about 0.067, so with the
      // default 1.4 a step plays roughly every 21 frames.
      AdvanceStepCycle(_speed * Time.deltaTime);
   }

   void AdvanceStepCycle(float increment) {
      stepCycleProgress += increment;
      if (stepCycleProgress > distanceBetweenSteps) {
         stepCycleProgress = 0f;

         PlayFootstep();
      }
   }

   void PlayFootstep() {
      float _Vol = Random.Range(minVolume, maxVolume);

      //Random 
      int _RNG = Random.Range(1, 5);

      // Integer Random.Range excludes its upper bound, giving 1 to 4, and rerolling on a match
      // means no clip plays twice in a row.
      while (_RNG == _LastStepIndex) {
         _RNG = Random.Range(1, 5);
      }

      _LastStepIndex = _RNG;

      if (_RNG == 1) {
         _Footsteps.PlayOneShot(footStepClip1, _Vol);

      } else if (_RNG == 2) {
         _Footsteps.PlayOneShot(footStepClip2, _Vol);

      } else if (_RNG == 3) {
         _Footsteps.PlayOneShot(footStepClip3, _Vol);

      } else if (_RNG == 4) {
         _Footsteps.PlayOneShot(footStepClip4, _Vol);

      }
   }
}
