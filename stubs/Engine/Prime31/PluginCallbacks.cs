// Stand-in helper (no original): the social plug-ins answer on a later frame, as their native side does.
// A hidden object runs the queued answers in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	static readonly Queue<Action> s_queue = new Queue<Action>();
	static PluginCallbacks s_runner;

	internal static void Post(Action action)
	{
		if (s_runner == null) {
			s_queue.Clear();	// answers queued before the objects were destroyed (EngineLoop.Reset) are dropped
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			s_runner = go.AddComponent<PluginCallbacks>();
		}
		s_queue.Enqueue(action);
	}

	void Update()
	{
		for (int n = s_queue.Count; n > 0; n--) {
			s_queue.Dequeue()();
		}
	}
}
