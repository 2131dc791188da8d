/*
 * Turns an object smoothly about z by a given amount over a given time. StartRotation records the
 * start and end angles, and the UpdateRotation coroutine eases between them through Interpolation
 * each frame. IsRotating reports whether a turn is still running.
 */
using UnityEngine;

using System.Collections;

[RequireComponent(typeof(Interpolation))]
public class PetalRotation : MonoBehaviour {

    [Header("References")]

    [SerializeField] private Interpolation _interpolation;

    private float _duration;
    private float _timer;

    private float _startAngle;
    private float _endAngle;

    private bool _isRotating;
    public bool IsRotating {
        get { return _isRotating; }
    }

    private float _timeAlpha = 1.0f;

    private void Start() {
        _interpolation = gameObject.GetComponent<Interpolation>();
    }

    public void StartRotation(float amountInDegrees, float duration) {
        // A call while a turn is running is ignored, not queued.
        if (!_isRotating) {
            _startAngle = transform.localEulerAngles.z;

            // localEulerAngles.z lies in 0–360, so only 0 is moved: a 90° turn from 0 runs 360 →
            // 450, not 0 → 90.
            if (_startAngle <= 0.0f) {
                _startAngle = _startAngle + 360.0f;
            }

            _endAngle = _startAngle + amountInDegrees;

            _duration = duration;
            _timer = 0.0f;
            _timeAlpha = 0.0f;

            _isRotating = true;

            StartCoroutine("UpdateRotation");
        }
    }

    private IEnumerator UpdateRotation() {
        while (_timeAlpha < 1.0f) {
            _timer = _timer + Time.deltaTime;
            _timeAlpha = _timer / _duration;

            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, InterpolateAngles()));

            yield return null;
        }

        // Set to the exact end angle after the loop, since the last eased value used an alpha that
        // may exceed 1.
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _endAngle));

        _isRotating = false;

        StopCoroutine("UpdateRotation");
    }

    private float InterpolateAngles() {
        return _interpolation.Apply(_startAngle, _endAngle, _timeAlpha);
    }
}
