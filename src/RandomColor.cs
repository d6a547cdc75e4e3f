/*
 * Gives an Image a random color from a fixed palette of ten at start. It also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

using Welrinor;

[ExecuteInEditMode]
public class RandomColor : MonoBehaviour {
    public Color[] colors;

    Image img;

    void Awake() {
        // Overwrites whatever colors were set in the inspector.
        colors = new[] {
            newColor (0, 66, 255),
            newColor (30, 82, 245),
            newColor (247, 104, 100),
            newColor (231, 44, 247),
            newColor (124, 116, 53),
            newColor (80, 80, 80),
            newColor (169, 46, 183),
            newColor (25, 25, 25),
            newColor (242, 124, 81),
            newColor (84, 170, 241)
        };
        img = GetComponent<Image>();
    }

    // Use this for initialization
    void Start() {
        img.color = WelrinorRandom.pickRandom(colors);
    }

    Color newColor(float r, float g, float b) {
        // Converts 0–255 channel values to Color's 0–1 range, for example 66 becomes about 0.259.
        // The float parameters avoid integer division.
        return new Color(r/255, g/255, b/255);
    }
}
