/*
 * Accepts batches of tasks and hands them to a CommandProcessor for asynchronous execution, with
 * OnFatalError passed as its error callback. A TaskQueue is also created and exposed internally.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlbeNex.LR.GaugingEngine
{
    class TaskEngine
    {
        CommandProcessor CommandProcessor { get; set; }

        internal TaskQueue TaskQueue { get; private set; }

        public TaskEngine()
        {
            TaskQueue = new TaskQueue();
            CommandProcessor = new CommandProcessor(OnFatalError);
        }

        public void SubmitTasks(IEnumerable<Task> tasks)
        {
            CommandProcessor.ExecuteAsynchronously(tasks);
        }

        private void OnFatalError(Exception ex)
        {

        }
    }
}
