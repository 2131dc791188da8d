/*
 * Shows a level button's completion mark: the image keeps its colour and gets levelCompleteAlpha
 * once Preferences reports the level complete, or alpha 0 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LevelSelectButton : MonoBehaviour {

    [Header("References")]

    [SerializeField] private Image levelCompletionImage;

    [Header("Properties")]

    [SerializeField] private int levelNumber;
    private Color color;
    [SerializeField] private float levelCompleteAlpha = 0.9f;

    private void Awake() {
        levelCompletionImage = GetComponent<Image>();
        // Cached in Awake, before Start changes the alpha, so the original RGB is kept.
        color = levelCompletionImage.color;
    }

    private void Start() {
        if (Preferences.Instance.GetLevelCompletionStatus(this.levelNumber)) {
            this.SetColor(levelCompleteAlpha);
        } else {
            this.SetColor(0.0f);
        }
    }

    private void SetColor(float alpha) {
        levelCompletionImage.color = new Color(color.r, color.g, color.b, alpha);
    }
}
