// The Android plug-in stand-in's own helper (not part of the plug-in's API): results that the plug-in delivers
// asynchronously are delivered on the next frame, through the engine stand-in's frame hook.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class AndroidNativeFrames
{
	private static readonly List<(int frame, Action action)> queued = new List<(int, Action)>();

	internal static void Later(Action action)
	{
		queued.Add((Time.frameCount, action));
		UnityHost.FrameTick -= Tick;
		UnityHost.FrameTick += Tick;
	}

	private static void Tick()
	{
		var due = queued.FindAll(q => q.frame < Time.frameCount);
		queued.RemoveAll(q => q.frame < Time.frameCount);
		if (queued.Count == 0)
			UnityHost.FrameTick -= Tick;
		foreach (var q in due)
			q.action();
	}
}
