/*
 * Daily quest data: each quest covers a 24-hour window anchored at 04:00 of the unbiased current
 * day and holds counted tasks plus a gift reward. It counts as complete when every task's counter
 * reaches its target. Progress arrives through UpdateTask, and the whole quest serializes to JSON.
 */
using System.Collections.Generic;
using GiftRewardType= GiftManager.GiftReward;
using System;
using Welrinor;

public class WelrinorQuest {
    public DateTime start;
    public DateTime end;

    public WelrinorQuest() {
        // Example: at 02:00 today's 04:00 is still ahead, so the window becomes yesterday 04:00 to
        // today 04:00; at 10:00 it is today 04:00 to tomorrow 04:00.
        start = UnbiasedTime.Instance.Now().Date.AddHours(4);
        if (UnbiasedTime.Instance.Now() < start) {
            end = start;
            start = end.AddHours(-24);
        } else {
            end = start.AddHours(24);
        }
        tasks = new List<WelrinorQuestTask>();
    }

    public List<WelrinorQuestTask> tasks { get; set; }
    public GiftRewardType reward { get; set; }
    public bool IsAwarded { get; set; }

    public bool IsActive() {
        // Both bounds are exclusive, so at exactly start or end the quest is not active.
        return start < UnbiasedTime.Instance.Now() && UnbiasedTime.Instance.Now() < end;
    }

    public TimeSpan GetTimeRemaining() {
        return (end - UnbiasedTime.Instance.Now());
    }

    public bool IsCompleted() {
        // A quest with no tasks counts as completed.
        foreach (var task in tasks) {
            if (!task.IsCompleted()) {
                return false;
            }
        }
        return true;
    }

    public void UpdateTask(WelrinorQuestType type, string identifier, int count = 1) {
        // Every task matching both type and identifier string gets the count added, so duplicate
        // entries would each be credited.
        foreach (var task in tasks) {
            if (task.type == type && task.identifier == identifier) {
                task.counter += count;
            }
        }
    }

    public override string ToString() {
        return Welrinor.WelrinorJsonConvert.Serialize(this);
    }
}

public class WelrinorQuestTask {
    public WelrinorQuestTask() {
        counter = 0;
    }

    public WelrinorQuestType type { get; set; }
    public string identifier { get; set; }
    public int counter { get; set; }
    public int endCounter { get; set; }

    public bool IsCompleted() {
        // An endCounter of zero or less is met immediately.
        return counter >= endCounter;
    }

    public override string ToString() {
        return string.Format("[WelrinorQuestTask: type={0}, identifier={1}, counter={2}, endCounter={3}]", type, identifier, counter, endCounter);
    }

}
