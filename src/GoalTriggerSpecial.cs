/*
 * Calls OnGoalScored(isTopGoal) on the assigned GameManagerVerticalSpecial whenever an object
 * tagged Ball enters this trigger; other objects are ignored.
 */
using UnityEngine;

public class GoalTriggerSpecial : MonoBehaviour
{
    public bool isTopGoal;
    public GameManagerVerticalSpecial manager;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Ball")) return;
        if (!manager) { Debug.LogError("GoalTrigger: manager not assigned."); return; }
        manager.OnGoalScored(isTopGoal);
    }
}
