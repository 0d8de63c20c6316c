/*
 * Daily tasks popup that builds one row per group in the default task list. Each row reuses the
 * task id stored for that group index, or a new task is generated when none is stored. Closing
 * removes the rows and refreshes the room's new-task indicators.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyTasksController : AbstractPopupScreenController {

    public Transform listContainer;
    public DailyTaskController taskPrefab;
    private List<DailyTaskController> controllers;
    public DailyTasksManager taskManager;
    public CoinsCounterController coinsCounter;
    public RoomController room;

    private bool needsCreate(int taskIdx)
    {
        string taskId = StateHolder.getDailyTaskId(taskIdx);
        return taskId == null;
    }

    public void init()
    {
        controllers = new List<DailyTaskController>();
        DailyTaskList list = DailyTaskList.loadDefault();
        List<DailyTask> tasks = list.items;
        for(int i = 0; i < list.groups.Count; i++)
        {
            DailyTask task;
            if (needsCreate(i))
            {
                // A null stored id for index i is what triggers generating a new task for that
                // group.
                task = taskManager.generateNewTask(i);
            }
            else
            {
                string id = StateHolder.getDailyTaskId(i);
                task = taskManager.taskList.getById(id);
            }
            DailyTaskController inst = Instantiate<DailyTaskController>(taskPrefab, listContainer);
            inst.init(taskManager, this, task, i);
            controllers.Add(inst);
        }
    }

    public void onRewardCollected(int reward)
    {
        // Adds reward to the coin total through the counter's change call.
        coinsCounter.onChangeCouns(reward);
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.daily.tasks");
    }

    public override void onDisplay()
    {
        init();
    }

    public override void onClose()
    {
        Utils.clearTransform(listContainer);
        // Refreshes the room's medal and note so they reflect task states after the screen was
        // used.
        room.updateTasksStatus();
        base.onClose();
    }
}
