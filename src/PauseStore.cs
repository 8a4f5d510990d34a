/*
 * Prepares the pause screen's task data when the pause action arrives. It shows a feature view,
 * copies the action's props into the bound fields, and takes the three current tasks from
 * AIContext. It reads each task's progress from GameContextModel, caps it at that task's target
 * count, and emits a change for listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class PauseStore : UFStore<PauseStore>
{

    [Binding]
    TaskInfoModel task1;

    [Binding]
    TaskInfoModel task2;

    [Binding]
    TaskInfoModel task3;

    [Binding]
    int taskNum1;

    [Binding]
    int taskNum2;

    [Binding]
    int taskNum3;



    public override  Dictionary<string, object> GetInitState()
    {
        return  BindingUtils.CreateBindingDict(this);
    }

 

    public override IEnumerator Execute(UFAction action)
    {
        switch (action.Type)
        {
            case "Action_HandleViewInside_UI_pause01":
                AndroidJavaManager.ShowFeatureView();

                BindingUtils.Bind(action.Props, this);
                task1 = AIContext.Instance.Task1;
                task2 = AIContext.Instance.Task2;
                task3 = AIContext.Instance.Task3;

                // Progress is looked up by each task's var field name. Convert.ToInt32 turns a
                // null result into 0.
                taskNum1 = Convert.ToInt32(GameContextModel.Instance.GetFieldValueByName<object>(task1.var));
                taskNum2 = Convert.ToInt32(GameContextModel.Instance.GetFieldValueByName<object>(task2.var));
                taskNum3 = Convert.ToInt32(GameContextModel.Instance.GetFieldValueByName<object>(task3.var));
                // Caps keep the shown progress within the target, so progress 7 against num 5
                // becomes 5.
                if (taskNum1 > task1.num)
                {
                    taskNum1 = task1.num;
                }

                if (taskNum2 > task2.num)
                {
                    taskNum2 = task2.num;
                }

                if (taskNum3 > task3.num)
                {
                    taskNum3 = task3.num;
                }

                // Emits only after all six fields are set, so a listener never sees tasks without
                // their capped counts.
                yield return EmitChange();
                break;


        }
    }



}
