/*
 * Defines tasks as ordered lists of TaskStep records resolved from step ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskData
{
	public TaskData() {}
    public int Id { get; set; }
    public string Title { get; set; }
    public string Icon { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
	
	public List<TaskStep> StepList { get; private set; }
	public List<int> Step
	{
		set
		{
			// Each set replaces the list; ids are looked up in DataCenter.TaskStepDic in order, so
			// every id must already be there, and a repeated id adds that step again.
			StepList = new List<TaskStep>();
			
			for (int i = 0; i < value.Count; i++)
			{
				StepList.Add(DataCenter.TaskStepDic[value[i]]);
			}
		}
	}
}

public class TaskStep
{
	public TaskStep() {}
    public int Id { get; set; }
    public string Description { get; set; }
    public string ShortCut { get; set; }
    public string Icon { get; set; }
    public int Target { get; set; }
    public string DescriptionVariable { get; set; }
	public bool VariableLocalization { get; set; }
}
