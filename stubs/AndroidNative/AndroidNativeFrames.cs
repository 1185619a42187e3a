// The Android plug-in stand-in's own helper (not part of the plug-in's API): results that the plug-in delivers
// asynchronously are delivered on the next frame, through the engine stand-in's frame hook.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class AndroidNativeFrames
{
	private static readonly List<Action> queued = new List<Action>();

	internal static void Later(Action action)
	{
		queued.Add(action);
		UnityHost.FrameTick -= Tick;
		UnityHost.FrameTick += Tick;
	}

	private static void Tick()
	{
		UnityHost.FrameTick -= Tick;
		Action[] due = queued.ToArray();
		queued.Clear();
		foreach (Action action in due)
			action();
	}
}
