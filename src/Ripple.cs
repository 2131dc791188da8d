/*
 * Plays a one-shot ripple. Trigger sets the starting scale, plays the sound and starts a
 * coroutine. Each frame the coroutine turns elapsed time into 0–1 progress, passes it through two
 * Interpolation curves to set the sprites' alpha and uniform scale, and destroys the object once
 * progress reaches 1.
 */
using UnityEngine;
using System.Collections;

public class Ripple : MonoBehaviour {

    [Header("Properties")]
    [SerializeField] private float _scaleFactor = 2f;
    [SerializeField] private float _duration = 1f;

    [Header("References")]
    [SerializeField] private Interpolation _alphaInterpolation;
    [SerializeField] private Interpolation _scaleInterpolation;
    [SerializeField] private SpriteRenderer[] _renderers;
    [SerializeField] private AudioSource _rippleSFX;

    private float _timer;
    private float _timeAlpha;

    private float _startScale = 1;
    private float _endScale = 2;


    private void Start () {
    }

    public void Trigger (float initialScale) {
        _startScale = initialScale;
        // The end scale is a multiple of the start scale, e.g. an initialScale of 0.5 with
        // _scaleFactor 2 gives 1.
        _endScale = _startScale * _scaleFactor;

        transform.localScale = new Vector3(_startScale, _startScale, _startScale);

        _rippleSFX.Play();

        StartCoroutine("UpdateScale");
    }

    private IEnumerator UpdateScale () {
        while (_timeAlpha < 1)
        {
            _timer += Time.deltaTime;
            // With _duration 1 and 0.25 s elapsed, progress is 0.25.
            _timeAlpha = _timer / _duration;

            if (_timeAlpha >= 1)
            {
                // Clamped so the last frame applies the curves' exact end values before
                // destruction.
                _timeAlpha = 1;
                SetColor(_alphaInterpolation.Apply(0, 1, _timeAlpha));
                SetScale(_scaleInterpolation.Apply(_startScale, _endScale, _timeAlpha));
                StopCoroutine("UpdateScale");
                Destroy(gameObject);
                yield return null;
            }
            else
            {
                SetColor(_alphaInterpolation.Apply(0, 1, _timeAlpha));
                SetScale(_scaleInterpolation.Apply(_startScale, _endScale, _timeAlpha));
                yield return null;
            }
        }
        StopCoroutine("UpdateScale");
        yield return null;
    }

    private void SetColor (float alpha) {
        foreach (var renderer in _renderers)
        {
            // Only alpha changes; each renderer keeps its own RGB.
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
        }
    }

    private void SetScale (float scale) {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
