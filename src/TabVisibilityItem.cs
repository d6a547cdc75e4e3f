/*
 * Shows or hides this GameObject when the selected tab changes. It animates through TweenMe when
 * that component is present and toggles the active state directly otherwise.
 */
using UnityEngine;

public class TabVisibilityItem : MonoBehaviour
{
    public TabManager.TabType me;
    
    public void TabValueChanged(TabManager.TabType selectedType)
    {
        var tm = GetComponent<TweenMe>();
        if (tm != null)
        {
            if (IsItMe(selectedType))
            {
                tm.Show();
            }
            else
            {
                tm.Close(delegate
                {
                    // The object may be destroyed before the close tween finishes, so Unity's null
                    // check guards the deactivation.
                    if (this != null) gameObject.SetActive(false);
                });
            }
        }
        else
        {
            gameObject.SetActive(IsItMe(selectedType));
        }
    }

    bool IsItMe(TabManager.TabType selectedType)
    {
        return selectedType == this.me;
    }
}
