/*
 * Slot for one level on the map. In Awake it scales itself by screen resolution. When SetLevel is
 * asked to activate and no button exists yet, it spawns the SelectLevel button through
 * BranchPairSetup and attaches it here.
 */
using UnityEngine;

public class LevelButtonParent : MonoBehaviour
{
    private const bool POOL_ENABLED = false;

    public SelectLevel child;

    public int ID;

    public bool flipMe;

    void Awake()
    {
        transform.localScale = Vector3.one*Welrinor.WelrinorUILib.LerpResolution(0.85f, 1f);
    }

    public void SetLevel(int id, bool activate)
    {
        ID = id;
        if (activate && child == null)
        {
            child = BranchPairSetup.Instance.SpawnLevelButton(id);
            
            child.name = ID + ".Button(Clone)";
            // The button's parent transform, not the button itself, is what moves under this slot.
            child.transform.parent.SetParent(transform, false);

            child.SetLevel(ID);

            if (flipMe)
            {
                // Mirroring this slot also mirrors the label; the MapName rotation below sets its
                // world rotation back to identity.
                transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            }

            // Name flipping correction
            // We should use different canvas, But it doesn't work well.
            child.MapName.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
