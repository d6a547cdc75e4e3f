/*
 * Copies the public color onto a TextMesh on the same object every frame, in the editor too, so
 * animating that field drives the text color; Start first seeds it from the mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshAnimationAdapter : MonoBehaviour
{
    private TextMesh textMesh = null;
    public Color color = Color.white;

    void Start()
    {
        textMesh = this.GetComponent<TextMesh>();
        if (textMesh)
        {
            color = textMesh.color;
        }
    }

    void Update()
    {
        DoUpdate();
    }

    void DoUpdate()
    {
        if (!textMesh) return;
        if (textMesh.color != color && textMesh.color != color)
        {
            textMesh.color = color;
        }
    }
}
