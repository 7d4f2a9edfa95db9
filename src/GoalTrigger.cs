/*
 * Calls OnGoalScored(isTopGoal) on the assigned GameManagerVertical whenever an object tagged Ball
 * enters this trigger.
 */
using UnityEngine;

public class GoalTrigger : MonoBehaviour
{
    public bool isTopGoal;
    public GameManagerVertical manager;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Ball")) return;
        if (!manager) { Debug.LogError("GoalTrigger: manager not assigned."); return; }
        manager.OnGoalScored(isTopGoal);
    }
}
