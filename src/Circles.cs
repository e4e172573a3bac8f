/*
 * Makes a sprite pulse over and over. After the Latency delay, and then every Timer seconds,
 * ResetCircle sets the object back to its starting scale and color. Update then eases the scale
 * toward the start scale plus _Range on each axis while fading alpha toward zero.
 */
using UnityEngine;

public class Circles : MonoBehaviour {

    public float _Range = 5f;
    public float _Speed = 0.8f;

    private Vector3 _TargetScale;
    private Vector3 _MaxScale;
    private Vector3 _OrigScale;

    public float Timer = 5f;
    public float Latency;

    private Color _OrigCol;
    private SpriteRenderer spriteRen;

    // Use this for initialization
    void Start () {
        _OrigScale = transform.localScale;
        _MaxScale = new Vector3(transform.localScale.x + _Range, transform.localScale.y + _Range, transform.localScale.z + _Range);
        _TargetScale = _MaxScale;
        spriteRen = GetComponent<SpriteRenderer>();
        _OrigCol = spriteRen.color;
        // Starts fully transparent so nothing shows before the first ResetCircle call.
        spriteRen.color = new Color(_OrigCol.r, _OrigCol.g, _OrigCol.b, 0);
        InvokeRepeating("ResetCircle", Latency, Timer);
	}

    private bool _Active = false;

	// Update is called once per frame
	void Update () {
        if (_Active == true)
        {
            // Lerp by deltaTime * _Speed moves a fraction of the remaining gap each frame, so
            // growth and fading slow down as they near the target.
            Vector3 newScale = Vector3.Lerp(transform.localScale, _TargetScale, Time.deltaTime * _Speed);
            transform.localScale = newScale;

            Color targetCol = new Color(_OrigCol.r, _OrigCol.g, _OrigCol.b, Mathf.Lerp(spriteRen.color.a, 0, Time.deltaTime * _Speed));
            spriteRen.color = targetCol;
        }
	}

    void ResetCircle()
    {
        _Active = true;
        transform.localScale = _OrigScale;
        spriteRen.color = _OrigCol;
    }

}
