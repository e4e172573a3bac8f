/*
 * Slides its transform's local position over a set time, either to a configured target or back to
 * the position it had at Start, or sets a position instantly.
 */
using UnityEngine;
using System.Collections;

public class MoveTo : MonoBehaviour {

	public Vector3 _TargetPosition;
	Vector3 _OriginalPosition;
	public float time = 1.0f;

	void Start () {
		_OriginalPosition = transform.localPosition;
	}

	IEnumerator MoveToPosition(Vector3 _NextPosition, float aTime) {
		Vector3 Position = transform.localPosition;
		// Interpolates linearly over aTime seconds from the position captured at the start; the
		// loop ends before t reaches 1, so the final assignment snaps exactly onto the target.
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/aTime) {
			Vector3 _NewPosition = Vector3.Lerp(Position, _NextPosition, t);
			transform.localPosition = _NewPosition;
			yield return null;
		}
		transform.localPosition = _NextPosition;
	}

	public void SetPosition(Vector3 _NextPosition) {
		transform.localPosition = _NextPosition;
	}
	public void MoveToTargetPosition() {
		StartCoroutine (MoveToPosition (_TargetPosition, time));
	}
	public void MoveToOriginalPosition() {
		StartCoroutine (MoveToPosition (_OriginalPosition, time));
	}
}
