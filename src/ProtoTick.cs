/*
 * Moves a clock hand one hour position each time a tick arrives. ReceiveTick logs the message and
 * calls StartTick, which steps the position and plays the tick sound with a slightly random pitch.
 * It then restarts MoveHand, which eases the hand from its current angle to the new one through
 * Interpolation.
 */
using UnityEngine;

using System.Collections;

[RequireComponent(typeof(Interpolation))]
[RequireComponent(typeof(AudioSource))]
public class ProtoTick : MonoBehaviour {

    //--------------//

    [Header("References")]

    [SerializeField] private Interpolation _tickInterpolation;

    private AudioSource _sfxTick;

    //--------------//

    private float _oldAngle;
    private float _newAngle;

    private float _movementTimer;
    private float _movementAlpha;

    //--------------//

    [Header("Properties")]

    [SerializeField] private int _currentPosition = 12;

    [SerializeField] private float _movementDuration = 0.5f;

    //--------------//

    private void Start() {
        _sfxTick = GetComponent<AudioSource>();
    }

    //--------------//

    private float GetAngle() {
        // Positions wrap after 12, so 13 becomes 1, and each hour is 30° clockwise from 360:
        // position 1 gives 330, position 3 gives 270.
        if (_currentPosition > 12) {
            _currentPosition -= 12;
        }
        return 360.0f - (_currentPosition * 30.0f);
    }

    //--------------//

    private void StartTick() {
        _currentPosition++;
        PlayTickSFX();

        _oldAngle = transform.localEulerAngles.z;

        // localEulerAngles.z of 0 becomes 360, so going from 12 to 1 eases 360 → 330 and not the
        // long way from 0.
        if (_oldAngle <= 0.0f) {
            _oldAngle = _oldAngle + 360.0f;
        }

        _newAngle = GetAngle();

        _movementAlpha = 0.0f;
        _movementTimer = 0.0f;

        // Stopping first lets a tick that arrives mid-move restart from the hand's current angle.
        StopCoroutine("MoveHand");
        StartCoroutine("MoveHand");
    }

    //--------------//

    private IEnumerator MoveHand() {
        while (_movementAlpha < 1.0f) {
            _movementTimer = _movementTimer + Time.deltaTime;
            _movementAlpha = _movementTimer / _movementDuration;

            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, InterpolateAngles()));

            yield return null;
        }

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _newAngle));

        StopCoroutine("MoveHand");
    }

    //--------------//

    private float InterpolateAngles() {
        return _tickInterpolation.Apply(_oldAngle, _newAngle, _movementAlpha);
    }

    //---------------//

    private void PlayTickSFX() {
        // Up to ±0.02 around pitch 1 so repeated ticks do not sound identical.
        _sfxTick.pitch = 1.0f + UnityEngine.Random.Range(-0.02f, 0.02f);
        _sfxTick.Play();
    }

    //---------------//

    private void ReceiveTick(TickMessage tickMessage) {
        Debug.Log("Big: " + tickMessage.BigTick + ", Medium: " + tickMessage.MediumTick + ", Small: " + tickMessage.SmallTick + ", Reverse: " + tickMessage.ReverseTick);

        this.StartTick();
    }
}
