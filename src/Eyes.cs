/*
 * Fades the alpha of this object's UI Image. FadeToAlpha lerps from the current colour toward the
 * target over aTime seconds, one step per frame. OpenEyes and CloseEyes run that fade toward 0 or
 * 1 next to a timer that sets the exact alpha after time seconds, because the lerp loop exits with
 * t just under 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Eyes : MonoBehaviour {

   public float minAlpha;
   public float maxAlpha = 1;
   public float time = 1f;

   private Image myImage;

   void Start() {
      myImage = GetComponent<Image>();
   }
   public IEnumerator FadeToAlpha(float aValue, float aTime) {
      Color oldCol = myImage.color;
      Color newCol = oldCol; newCol.a = aValue;

      // An aTime of zero makes the step infinite, so the loop sets the old colour once and exits
      // on the next frame.
      for (float t = 0f; t < 1f; t += Time.deltaTime / aTime) {
         myImage.color = Color.Lerp(oldCol, newCol, t);
         yield return null;
      }
   }
   public void SetAlpha(float aValue) {
      Color oldCol = myImage.color;
      Color newCol = oldCol; newCol.a = aValue;

      myImage.color = newCol;
   }

   public void FadeAlpha(float aValue, float aTime) {

      StartCoroutine(FadeToAlpha(aValue, aTime));
   }
   public void OpenEyes() {

      StartCoroutine(FadeToAlpha(0, time));

      StartCoroutine(SetEndValue(0, time));
   }
   public void CloseEyes() {

      StartCoroutine(FadeToAlpha(1, time));

      StartCoroutine(SetEndValue(1, time));
   }

   IEnumerator SetEndValue(float value, float time) {
      yield return new WaitForSeconds(time);
      SetAlpha(value);
      yield return null;
   }
}
