/*
 * Edit-mode tool that runs when enabled outside play mode. It clears the target parent's children,
 * then, for each child of this object, creates a sprite copy of a nested UI Image at the same
 * world position under that parent and hides the Image. With CLEAN set it also removes the Images
 * and this component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class EditorSpawnSprites : MonoBehaviour {
    public Transform parent;
    public bool CLEAN;

    /// <summary>
    /// Keeps only the digits of the name and pads a single digit to two: "Map 7" becomes
    /// "WorldSprite07" and "Map12" becomes "WorldSprite12".
    /// </summary>
    private string GetName(string name) {
        // === WorldSprite01
        string outputName = string.Empty;
        foreach (char p in name.ToCharArray()) {
            if (char.IsNumber(p)) {
                outputName += p;
            }
        }

        if (outputName.Length == 1) {
            outputName = "0" + outputName;
        }

        return "WorldSprite" + outputName;
    }

    private void Do() {
        Debug.Log("--- MAP SPRITING -----");
        foreach (Transform child in parent.transform.GetComponentsInChildren<Transform>()) {
            // GetComponentsInChildren includes the parent itself, so it is skipped and only its
            // descendants are destroyed.
            if (child != parent) {
                DestroyImmediate(child.gameObject);
            }
        }

        for (int i = 0; i < transform.childCount; i++) {
            // Each child must hold its Image at first child → first child.
            Transform child = transform.GetChild(i).GetChild(0).GetChild(0);
            var spriteObj = new GameObject();
            spriteObj.name =
                GetName(child.name);
            var renderer = spriteObj.AddComponent<SpriteRenderer>();
            renderer.sprite = child.GetComponent<Image>().sprite;
            spriteObj.transform.SetParent(parent);
            spriteObj.transform.position = child.position;
            spriteObj.GetComponent<SpriteRenderer>().sortingOrder = -2;
            spriteObj.transform.localScale = 1.23f * Vector3.one;

            child.GetComponent<Image>().enabled = false;
            if (CLEAN) {
                DestroyImmediate(child.GetComponent<Image>());
            }
        }

        // Disabling itself means the conversion runs again only if the component is re-enabled.
        enabled = false;

        if (CLEAN) {
            DestroyImmediate(this);
        }
    }

    private void OnEnable() {
        if (!Application.isPlaying) {
            Do();
        }
    }
}
