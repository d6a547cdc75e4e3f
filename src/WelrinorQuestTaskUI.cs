/*
 * One row of the quest panel. Initialize sets the icon and localized mission text from the task's
 * type and identifier, and sets the progress bar to counter over endCounter. It then shows either
 * a completed label or "counter/endCounter" and activates the row. For right-to-left languages the
 * count string goes through Reverse before being placed in the sentence.
 */
using UnityEngine;
using UnityEngine.UI;
using static Google2u.Localization;
using Welrinor;

public class WelrinorQuestTaskUI : MonoBehaviour {

    public Image icon;
    public WelrinorText mission;
    public WelrinorText progress;
    [SerializeField]
    ProgressBar_Controller
        fill;

    public void Initialize(WelrinorQuestTask task) {
        SetTaskData(task);
        fill.MaxRange = task.endCounter;
        fill.CurValue = task.counter;
        // A finished task can overshoot, so the bar is pinned to endCounter: 320 of 300 shows a
        // full bar with the completed label.
        if (task.IsCompleted()) {
            progress.Set(TextStrings.Get(rowIds.ID_COMPLETED));
            fill.CurValue = task.endCounter;
        } else {
            progress.Set(task.counter + "/" + task.endCounter);
        }
        gameObject.SetActive(true);
    }


    void SetTaskData(WelrinorQuestTask task) {
        switch (task.type) {
            case WelrinorQuestType.BUBBLE:
                // Identifiers "1" to "3" map to sprite indices 0 to 2; any other identifier leaves
                // icon and mission text as they were.
                switch (task.identifier) {
                    case "1":
                        icon.sprite = WelrinorSingletonSafe<BubbleHolder>.Instance.BubbleSprites[0];
                        mission.Set(TextStrings.GetFmt(rowIds.ID_QUEST_POP_YELLOW_BUBBLE, task.endCounter));
                        break;
                    case "2":
                        icon.sprite = WelrinorSingletonSafe<BubbleHolder>.Instance.BubbleSprites[1];
                        mission.Set(TextStrings.GetFmt(rowIds.ID_QUEST_POP_PINK_BUBBLE, task.endCounter));
                        break;
                    case "3":
                        icon.sprite = WelrinorSingletonSafe<BubbleHolder>.Instance.BubbleSprites[2];
                        mission.Set(TextStrings.GetFmt(rowIds.ID_QUEST_POP_GREEN_BUBBLE, task.endCounter));
                        break;
                }
                break;
            case WelrinorQuestType.BABY_BIRD:
                RescueBirdTheme resBaby = task.identifier.ToEnum<RescueBirdTheme>();
                icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBabyBirdIcon(resBaby);
                mission.Set(FormateString(TextStrings.Get(rowIds.ID_RESCUE), task.endCounter.ToString(),resBaby.GetName()));
                break;
            case WelrinorQuestType.BOOST:
                // The identifier must be a BoostType name, as written by newBoostTask.
                BoostType boost = task.identifier.ToEnum<BoostType>();
                icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(boost);
                string endCounter=task.endCounter.ToString();
                // Same right-to-left treatment as FormateString, built inline because this
                // sentence has four parts: use, count, boost name and boost label.
                if(TextStrings.HasInstance && TextStrings.IsRTL){
                    endCounter=endCounter.Reverse();
                }
                mission.Set(string.Format("{0} {1} {2} {3}", TextStrings.Get(rowIds.ID_USE), endCounter, boost.GetName(), TextStrings.Get(rowIds.ID_BOOST)));
                break;
            case WelrinorQuestType.DRAGON:
                EnemyTheme dragon = task.identifier.ToEnum<EnemyTheme>();
                icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.GetDragonIcon(dragon);
                // The text uses the generic bosses label, not the specific dragon's name; only the
                // icon depends on the dragon.
                mission.Set(FormateString(TextStrings.Get(rowIds.ID_KILL), task.endCounter.ToString(), TextStrings.Get(rowIds.ID_BOSSES)));
                break;
            case WelrinorQuestType.STARS:
                icon.sprite = WelrinorSingletonSafe<SpriteLoader>.Instance.others.questStar;
                mission.Set("Collect " + task.endCounter + " stars");
                mission.Set(FormateString(TextStrings.Get(rowIds.ID_COLLECT), task.endCounter.ToString(), TextStrings.Get(rowIds.ID_STARS)));
                break;
        }
    }
    
    /// <summary>
    /// Builds "label count target" joined by single spaces, reversing only the count string in
    /// right-to-left languages.
    /// </summary>
    string FormateString(string label, string endCounter, string target)
    {
        if(TextStrings.HasInstance && TextStrings.IsRTL){      
            
            endCounter=endCounter.Reverse();
        }
       return  string.Format("{0} {1} {2}",label,endCounter,target);
    }
}
