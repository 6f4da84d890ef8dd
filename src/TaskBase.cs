/*
 * Runs a tree of tasks: AddTask registers children, and UpdateChildTask updates each unfinished
 * child, recurses into those still running, then drops the ones that have ended.
 */
using System.Collections.Generic;
/// <summary>タスクベースクラス</summary>
public class TaskBase {	
	/// <summary>終了フラグ</summary>
	private bool m_isEnd;
	
	/// <summary>タスクリスト</summary>
	private List<TaskBase> m_taskList;

	public TaskBase()
	{	
		m_taskList = new List<TaskBase>();
	}
	/// <summary>更新</summary>
	public virtual void Update(){}
	/// <summary>終了フラグON</summary>
	public void SetEnd(){ m_isEnd = true; }
	/// <summary>終了ならtrue</summary>
	public bool IsEnd(){ return m_isEnd; }
	/// <summary>タスクリスト追加</summary>
	protected T AddTask<T>(T t) where T : TaskBase 
	{
		m_taskList.Add(t);
		return t;
	}
	/// <summary>子タスク更新</summary>
	public void UpdateChildTask()
	{
		if(m_taskList.Count == 0) {return;}

		// Ended tasks are removed only after the loop, since removing from m_taskList while
		// enumerating it would throw.
		List<TaskBase> deletList = new List<TaskBase>();
		
		foreach(var task in m_taskList){
			if(task.IsEnd()) 
			{
				deletList.Add(task);
			}else{
				task.Update();
				// A child that ends inside its own Update is dropped this pass without updating
				// its children.
				if(task.IsEnd())
				{
					deletList.Add(task);
				}
				else
				{
					task.UpdateChildTask();
				}
			}
		}
		foreach(var task in deletList)
		{
			m_taskList.Remove(task);
		}
	}
}
