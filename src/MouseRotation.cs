/*
 * Lets the player drag an object around its own z axis with the mouse, then snap it to the nearest
 * of a set of angles. OnMouseDown starts RotateWithMouse, which turns the object each frame by the
 * change in the mouse's angle around its centre. OnMouseUp stops the drag and picks the closest
 * snap point. It tells the TickSource how far the object has turned since the press, then eases
 * the object there through Interpolation. A new drag starts only when no snap is running and the
 * level is Running.
 */
using UnityEngine;

using System.Collections;

[RequireComponent(typeof(Interpolation))] 
public class MouseRotation : MonoBehaviour {

    [Header("References")]

    [SerializeField] private Interpolation _snapInterpolation;
    [SerializeField] private TickSource _tickSource;

    [Header("Properties")]

    [SerializeField] private float[] _snapPoints;
    [SerializeField] private float _snapDuration = 0.2f;

    private bool _isMouseDown;
    private float _angleOnMouseDown;
    private float _lastMouseAngle;

    private float _snapTimer;

    private float _snapStartAngle;
    private float _snapTargetAngle;

    private LevelController _levelController;

    /// <summary>
    /// 1 means no snap is running; SnapToNearest sets it to 0 and RotateToSnap returns it to 1,
    /// which gates OnMouseDown.
    /// </summary>
    private float _snapTimeAlpha = 1.0f;

	private void Start () {
        _levelController = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
	}

    private void OnMouseDown() {
        if (_snapTimeAlpha == 1.0f && _levelController.LevelState == GameStates.Running) {
            _isMouseDown = true;
            // Kept so the snap measures the whole turn since the press, not only the last frame.
            _angleOnMouseDown = transform.localEulerAngles.z;
            _lastMouseAngle = GetAngle(GetMouseVector());

            StartCoroutine("RotateWithMouse");
        }
    }

    private void OnMouseUp() {
        if (_isMouseDown) {
            _isMouseDown = false;

            StopCoroutine("RotateWithMouse");

            SnapToNearest();
        }
    }

    private Vector3 GetMousePosition() {
        Vector3 _mousePosition = Input.mousePosition;
        // The z value is the depth from the camera used by ScreenToWorldPoint.
        _mousePosition.z = 10.0f;

        return Camera.main.ScreenToWorldPoint(_mousePosition);
    }

    private Vector2 GetMouseVector() {
        Vector2 _mousePosition = GetMousePosition();

        return GetNormalisedVectorBetween(transform.position, _mousePosition);
    }

    private Vector2 GetNormalisedVectorBetween(Vector2 _a, Vector2 _b) {
        // ClampMagnitude only shortens vectors longer than 1, so this is a direction but not
        // always of length 1; GetAngle uses only the direction.
        return Vector2.ClampMagnitude(new Vector2(_b.x - _a.x, _b.y - _a.y), 1);
    }

    /// <summary>
    /// Turns the direction into an angle counterclockwise from +x in 0–360: Vector2.Angle gives
    /// 0–180, and below the x axis it is mirrored, so (0, -1) gives 360 − 90 = 270.
    /// </summary>
    private float GetAngle(Vector2 pos) {
        float _angle = Vector2.Angle(Vector2.right, pos);

        if (pos.x < 0.0f) {
            if (pos.y < 0.0f) {
                _angle = 360.0f - _angle;
            }
        } else {
            if (pos.y < 0.0f) {
                _angle = 360.0f - _angle;
            }
        }
        return _angle;
    }

    private float GetAngleDifference() {
        float _angle = GetAngle(GetMouseVector());

        // Wrapped into −180…180 so crossing 0 is not read as a near-full turn: last 350 and now 10
        // gives 340, then −20.
        float _angleDifference = _lastMouseAngle - _angle;

        _lastMouseAngle = _angle;

        if (_angleDifference < -180.0f) {
            _angleDifference += 360.0f;
        } else if (_angleDifference > 180.0f) {
            _angleDifference -= 360.0f;
        }

        return _angleDifference;
    }

    private IEnumerator RotateWithMouse() {
        while (_isMouseDown) {
            // The difference is last minus current, so subtracting it turns the object the same
            // way as the mouse: −20 raises z by 20.
            float _newZAngle = transform.localEulerAngles.z - GetAngleDifference();

            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, _newZAngle);

            yield return null;
        }

        StopCoroutine("RotateWithMouse");
    }

    private void SnapToNearest() {
        _snapStartAngle = transform.localEulerAngles.z;
        _snapTargetAngle = SnapToList(_snapStartAngle);

        // Both angles come from localEulerAngles, so this is the snapped turn since the press,
        // e.g. target 90 from a press at 0 gives 90.
        float _rotationAmount = _snapTargetAngle - _angleOnMouseDown;

        // Rounded to the nearest whole degree before the mapping is rotated, so 44.999 counts as 45.
        _tickSource.RotateMappingBy(Mathf.RoundToInt(_rotationAmount));

        _snapTimeAlpha = 0.0f;
        _snapTimer = 0.0f;

        StartCoroutine("RotateToSnap");
    }

    private IEnumerator RotateToSnap() {
        while (_snapTimeAlpha < 1.0f) {
            _snapTimer += Time.deltaTime;
            _snapTimeAlpha = _snapTimer / _snapDuration;

            // On the last frame the angle is set at alpha exactly 1, so overshoot from a long
            // frame does not carry past the target.
            if (_snapTimeAlpha >= 1.0f) {
                transform.localRotation = Quaternion.Euler(0.0f, 0.0f, _snapInterpolation.Apply(_snapStartAngle, _snapTargetAngle, 1.0f));
                _snapTimeAlpha = 1.0f;
                StopCoroutine("RotateToSnap");
                yield return null;
            } else {
                transform.localRotation = Quaternion.Euler(0.0f, 0.0f, _snapInterpolation.Apply(_snapStartAngle, _snapTargetAngle, _snapTimeAlpha));
                yield return null;
            }
        }
        StopCoroutine("RotateToSnap");
    }

    /// <summary>
    /// Returns the first of any equally close points, in the input's turn. With no snap points it
    /// returns 0.
    /// </summary>
    private float SnapToList(float input) {
        // Starts at float.MaxValue so the first snap point always wins the first comparison.
        float _closestValue = 0.0f;
        float _closestValueDistance = float.MaxValue;

        foreach (float value in _snapPoints) {
            // Taken in the input's turn, so 359 is 1 from a snap point at 0 and snaps to 360.
            float _turnValue = value + 360.0f * Mathf.Round((input - value) / 360.0f);
            float _valueDistance = Mathf.Abs(input - _turnValue);

            if(_valueDistance < _closestValueDistance) {
                _closestValue = _turnValue;
                _closestValueDistance = _valueDistance;
            } 
        }
        return _closestValue;
    }

	private void Update () {
	
	}
}
