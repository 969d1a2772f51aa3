/*
 * The level's tasks and their blocks on screen, one under another. UpdateTask adds to the tasks of a
 * key, UpdateTaskSet sets them; a task that reaches its count is done and raises OnTaskComplete once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LevelTasks;
using UnityEngine;

namespace Map
{
    public class LevelTaskController : LocalSingletonBehaviour<LevelTaskController>
    {
        [SerializeField] private TaskBlock taskTemplate;

        /// <summary>
        /// Keyed by the Task object itself, so two tasks with the same key get separate blocks.
        /// </summary>
        private readonly Dictionary<Task, TaskBlock> blocks = new Dictionary<Task, TaskBlock>();

        public List<Task> TargetTasks { get; private set; } = new List<Task>();

        public event Action<Task> OnTaskComplete = a => { };

        public void DoInit(List<Task> tasks)
        {
            // TargetTasks becomes the caller's own list, so Current and Done values set here show
            // in the caller's Task objects.
            TargetTasks = tasks;
            // The copies are made from the hidden template, so each comes out inactive and is
            // switched on below.
            taskTemplate.gameObject.SetActive(false);
            foreach (var task in tasks)
            {
                blocks[task] = Instantiate(taskTemplate, taskTemplate.transform.parent);
                // Each block sits 100 units below the one before: the third task's block is 200
                // below the template.
                blocks[task].transform.localPosition += Vector3.down * 100f * (blocks.Count - 1);
                blocks[task].gameObject.SetActive(true);
                blocks[task].SetIcon(GlobalSingletonBehaviour<ResourceManager>.I.GetActionIconSprite(task.Key), task.Key);
                Show(task);
            }
        }

        public void UpdateTask(string key, int count)
        {
            // Done tasks are skipped, so OnTaskComplete fires once per task; for example Current 4
            // of 5 plus 3 is capped to 5 and done.
            foreach (var task in TargetTasks.Where(x => x.Key == key && !x.Done))
            {
                Set(task, task.Current + count);
            }
        }

        public void UpdateTaskSet(string key, int count)
        {
            foreach (var task in TargetTasks.Where(x => x.Key == key && !x.Done))
            {
                Set(task, count);
            }
        }

        public bool AllTaskDone()
        {
            // An empty task list counts as all done.
            return TargetTasks.All(x => x.Done);
        }

        public void DoAllTasks()
        {
            foreach (var task in TargetTasks.Where(x => !x.Done))
            {
                Set(task, task.Count);
            }
        }

        private void Set(Task task, int count)
        {
            task.Current = Mathf.Min(count, task.Count);
            task.Done = task.Current >= task.Count;
            Show(task);
            // Raised after Show, so the block already reads its full count.
            if (task.Done)
            {
                OnTaskComplete(task);
            }
        }

        private void Show(Task task)
        {
            // act_produce_fish looks up task_produce_fish; a key with no text shows as itself,
            // followed by a count such as 3/5.
            blocks[task].SetText($"{LocalizationManager.GetLocalizedString(task.Key.Replace("act_", "task_"))} {task.Current}/{task.Count}");
        }
    }
}
