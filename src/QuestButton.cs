/*
 * A map button that opens the quest UI. It hides itself below the quest unlock level unless test
 * mode is on.
 */
using UnityEngine;
using Welrinor;

public class QuestButton : CancelAutoPlayButton
{

    public Transform parent;

    WelrinorQuestUI questUI;
    private string resourceName = "WelrinorQuestUI";

    void OnEnable()
    {
        base.OnEnable();
        // In test mode the button stays visible whatever level the player has reached.
        if (!AppConfig.TEST  && WelrinorSingleton<UnlockManager>.Instance.MaxLevelUnlocked < UnlockManager.QuestUnlockLevel)
        {
			gameObject.SetActive(false);
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        WelrinorSingleton<WelrinorGoogleAnalytics>.Instance.SendEventHit("Button", "MapButtonClicked", "MapQuest");
        // On the first click the prefab is loaded from Resources under parent and cached, and
        // later clicks only reactivate it.
        if (questUI == null)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load(resourceName));
            obj.name = resourceName;
            obj.transform.SetParent(parent, false);

            // It is deactivated here so that the first and later clicks all show the UI through
            // the same SetActive(true) below.
            obj.SetActive(false);

            questUI = obj.GetComponent<WelrinorQuestUI>();
        }
        questUI.gameObject.SetActive(true);
    }
}
