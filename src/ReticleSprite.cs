/*
 * Eases a reticle sprite's material colour and scale toward target values each frame;
 * PositiveReticle, NegativeReticle, IdleReticle and FadeOut only change those targets. Positive
 * and negative swap to the active sprite at once. Idle keeps the active sprite until the scale has
 * shrunk back near its idle size, then a coroutine swaps in the idle sprite. Hide and show toggle
 * the renderer while the easing keeps running.
 */
using UnityEngine;
using System.Collections;

public class ReticleSprite : MonoBehaviour
{

    private SpriteRenderer _Renderer;
    private Color _IdleColor;
    private Vector3 _IdleScale;

    private Color _TargetColor;
    private Vector3 _TargetScale;

    public float speed = 8f;
    public enum ReticleState { Idle = 0, Negative = 1, Positive = 2 }
    public ReticleState _Status;

    public Vector3 _ActiveReticleScale = new Vector3(0.02f, 0.02f, 0.02f);
    public Color _PositiveColor = Color.white;
    public Color _NegativeColor = Color.red;
    private Color _HideColor = Color.clear;
    public Sprite _IdleSprite;
    public Sprite _ActiveSprite;
    private Coroutine _SetIdleSpriteRoutine;

    private void Awake()
    {
        _Renderer = GetComponent<SpriteRenderer>();
        _IdleColor = _Renderer.material.color;
        _TargetColor = _IdleColor;
        _IdleScale = transform.localScale;
        _TargetScale = _IdleScale;
        IdleReticle();
    }

    void Update()
    {
        Color currentColor = _Renderer.material.color;
        Vector3 currentScaleVector = transform.localScale;

        if (currentColor != _TargetColor)
        {
            // Lerping from the current value by deltaTime times speed closes that fraction of the
            // remaining gap each frame, about 13 percent at speed 8 and 60 frames per second, so
            // the change slows as it nears the target.
            Color _NewColor = Color.Lerp(currentColor, _TargetColor, Time.deltaTime * speed);
            _Renderer.material.color = _NewColor;
        }

        if (currentScaleVector != _TargetScale)
        {
            transform.localScale = Vector3.Lerp(currentScaleVector, _TargetScale, Time.deltaTime * speed);
        }
    }

    private void SetScale(Vector3 _NextScale)
    {
        _TargetScale = _NextScale;
    }

    private void SetColor(Color nextCol)
    {
        _TargetColor = nextCol;
    }

    private void SetSprite(Sprite _NextSprite)
    {
        _Renderer.sprite = _NextSprite;
    }

    public void PositiveReticle()
    {
        // Stops a pending idle sprite swap so it cannot replace the active sprite after this call.
        if(_SetIdleSpriteRoutine != null)
        {
            StopCoroutine(_SetIdleSpriteRoutine);
        }

        SetScale(_ActiveReticleScale);
        SetColor(_PositiveColor);
        _Status = ReticleState.Positive;
        SetSprite(_ActiveSprite);
    }

    public void NegativeReticle()
    {
        if(_SetIdleSpriteRoutine != null)
        {
            StopCoroutine(_SetIdleSpriteRoutine);
        }

        SetScale(_ActiveReticleScale);
        SetColor(_NegativeColor);
        _Status = ReticleState.Negative;
        SetSprite(_ActiveSprite);
    }

    public void IdleReticle()
    {
        SetScale(_IdleScale);
        SetColor(_IdleColor);
        _Status = ReticleState.Idle;
        if(_SetIdleSpriteRoutine != null)
        {
            StopCoroutine(_SetIdleSpriteRoutine);
        }
        _SetIdleSpriteRoutine = StartCoroutine(SetIdleSprite());
    }

    IEnumerator SetIdleSprite()
    {
        // Waits until the shrinking scale is within 0.004 of the idle x; if the current x is
        // already at or below that, the swap happens on the first run.
        while (transform.localScale.x > _IdleScale.x + 0.004f)
        {
            yield return null;
        }
        SetSprite(_IdleSprite);
        yield return null;
    }

    public void HideReticle()
    {
        _Renderer.enabled = false;
    }

    public void ShowReticle()
    {
        _Renderer.enabled = true;
    }

    public void FadeOut()
    {
        SetColor(_HideColor);
    }

    public void ModReticleVRPause()
    {
        // Lerp clamps its factor at 1, so a speed this large makes every eased change land in one
        // frame; ModReticleVRNormal divides it back, so the two calls must come in pairs.
        speed *= 1000000f;
    }

    public void ModReticleVRNormal()
    {
        speed /= 1000000;
    }
}
