// Stand-in for InControl's touch controls and its SingletonMonoBehavior: plain components that keep their settings;
// no touches are read and no touch device is made.
using System;
using UnityEngine;

namespace InControl
{
	public abstract class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null) instance = FindObjectOfType<T>();
				return instance;
			}
		}
	}

	public class TouchManager : SingletonMonoBehavior<TouchManager>
	{
		public static bool ControlsEnabled { get; set; }
	}

	[Serializable]
	public class TouchSprite
	{
		public Vector2 Size;
		public Sprite IdleSprite;
		public Sprite BusySprite;
	}

	public class TouchButtonControl : MonoBehaviour
	{
		public TouchSprite button = new TouchSprite();
		public Vector2 Offset;
	}
}
