/*
 * Points the base image blinker at the idle-image folder for this enemy theme, setting the path
 * before the base OnEnable uses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragonImageBlinker : ResourceImageBlinker {
    public EnemyTheme me;

    private void OnEnable() {
        folderPath = GetPath();
        base.OnEnable();
    }

    private string GetPath() {
        return "Dragons/" + me + "/Images/Idle/";
    }
}
