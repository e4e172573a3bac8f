/*
 * Eases this object's rotation each frame toward the main camera's yaw and pitch, with roll kept
 * at zero. Pitch comes from a value held only while the camera is within -35 to 15, and LockArm
 * and UnlockArm switch between that held pitch at a sixth of the speed and the live pitch at full
 * speed.
 */
using UnityEngine;

public class Arm : MonoBehaviour {

   public float speed = 0.9f;

   private float origspeed = 1f;
   private float lockspeed = 1f;
   private float lerpTime = 1f;
   private float currentLerpTime;

   private Transform _Camera;
   private bool locked = true;
   private float _LockedEulX;

   void Start() {
      _Camera = Camera.main.transform;

      origspeed = speed;
      lockspeed = speed / 6;
   }
   void Update() {
      Vector3 eulerAngles = _Camera.eulerAngles;
      // The engine reports pitch from 0 to 360; an upward look (340) is read as negative (-20).
      float eulX = eulerAngles.x > 180 ? eulerAngles.x - 360 : eulerAngles.x;
      float eulY = eulerAngles.y;

      if (eulX > -35 && eulX < 15) { _LockedEulX = eulX; }

      if (locked) { eulX = _LockedEulX; speed = lockspeed; }
      else { speed = origspeed; }

      currentLerpTime += Time.deltaTime;
      if (currentLerpTime > lerpTime) {
         currentLerpTime = lerpTime;
      }

      //lerp!
      float perc = currentLerpTime / lerpTime;
      // With speed 0.9 and perc at 1, each frame closes 90% of the remaining angle; the locked
      // speed of 0.15 closes 15%.
      float stepX = Mathf.LerpAngle(transform.eulerAngles.x, eulX, speed * perc);
      float stepY = Mathf.LerpAngle(transform.eulerAngles.y, eulY, speed * perc);
      transform.eulerAngles = new Vector3(stepX, stepY, 0);
   }
   public void LockArm() { locked = true; }
   public void UnlockArm() { locked = false; }
}
