/*
 * Sets up one daily task slot: the visible card gets the task, the hidden successor card gets no
 * task, and the two cards are then linked.
 */
using UnityEngine;

public class DailyTaskController : MonoBehaviour
{
    public DailyTask task;

    public DailyTasksController controller;

    public DailyTaskCardController currentCard;

    public DailyTaskCardController nextCard;

    public DailyTasksManager taskManager;

    public void init(DailyTasksManager taskManager, DailyTasksController controller, DailyTask task, int taskIdx)
    {
        this.taskManager = taskManager;
        this.controller = controller;
        this.task = task;
        this.currentCard.init(this, task, taskIdx);
        // The successor needs this controller so it can later generate its own task.
        this.nextCard.init(this, null, taskIdx);

        this.currentCard.nextTaskCard = this.nextCard;
    }
}
