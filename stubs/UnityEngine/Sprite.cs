// Stand-in for Unity's Sprite: a rectangle of a texture with a pivot and a pixels-per-unit scale;
// its bounds follow from those as in Unity. Nothing is drawn.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D mTexture;
		Rect mRect;
		Vector2 mPivot; // in pixels, from the rect's lower left corner
		float mPixelsPerUnit;

		Sprite() { name = ""; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		// pivot is normalized (0..1) within rect, as in Unity.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.mTexture = texture;
			sprite.mRect = rect;
			sprite.mPivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.mPixelsPerUnit = pixelsPerUnit;
			return sprite;
		}

		public Texture2D texture { get { return mTexture; } }
		public Rect rect { get { return mRect; } }
		public Rect textureRect { get { return mRect; } }

		// Local bounds in world units around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(mRect.width / mPixelsPerUnit, mRect.height / mPixelsPerUnit, 0f);
				Vector3 center = new Vector3((mRect.width / 2f - mPivot.x) / mPixelsPerUnit, (mRect.height / 2f - mPivot.y) / mPixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
