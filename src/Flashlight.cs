/*
 * Drives a Light's intensity as an on/off flashlight that flickers now and then. TurnOn restores
 * the intensity read at Start and starts a loop that, while RandomFlicker is set, waits 10 to 119
 * seconds, flickers for 0 to 4 seconds, then restores the intensity. While BlinkOn is set, Update
 * picks a random intensity after each random pause.
 */
using System.Collections;
using UnityEngine;

public class Flashlight : MonoBehaviour {

   public float MinIntensity;
   public float MaxIntensity = 2;
   public bool BlinkOn;
   public bool RandomFlicker = true;

   public float MinTime = 0.03f;
   public float MaxTime = 0.1f;

   float pauseTime;

   float origInt;

   bool active;

   void Start() {
      origInt = GetComponent<Light>().intensity;
      TurnOn();
   }

   void Update() {

      if (!BlinkOn) {
         return;
      }

      pauseTime -= Time.deltaTime;

      if (pauseTime <= 0) {
         pauseTime = Random.Range(MinTime, MaxTime);
         GetComponent<Light>().intensity = Random.Range(MinIntensity, MaxIntensity);
      }
   }

   void TurnOff() {
      active = false;
      // Clearing BlinkOn as well keeps Update from relighting the light after StopAllCoroutines
      // halts the loop mid-flicker.
      BlinkOn = false;
      StopAllCoroutines();
      GetComponent<Light>().intensity = 0;
   }

   void TurnOn() {
      active = true;
      StartCoroutine(WaitForBlink());
      GetComponent<Light>().intensity = origInt;
   }

   public void Switch() {

      if (!active) {
         TurnOn();
      } else {
         TurnOff();
      }
   }

   public void resetIntensity() {
      GetComponent<Light>().intensity = origInt;
   }

   IEnumerator WaitForBlink() {
      while (RandomFlicker) {

         // we wait about 10 - 120 sec and we blink for about 2 sec

         int waitSec = Random.Range(10, 120);
         yield return new WaitForSeconds(waitSec);
         BlinkOn = true;
         waitSec = Random.Range(0, 5);
         yield return new WaitForSeconds(waitSec);
         BlinkOn = false;
         GetComponent<Light>().intensity = origInt;

      }
   }
}
