// Stand-ins for NGUI's UIScrollView, UICenterOnChild, UIDragScrollView and UIPopupList. The scroll view
// knows the UICenterOnChild below it; CenterOn makes the given child the centred object and then calls
// onFinished, as the end of NGUI's centring spring does. Nothing is dragged or drawn.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UICenterOnChild centerOnChild;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable()
	{
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView != null) scrollView.centerOnChild = this;
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}

public class UIDragScrollView : MonoBehaviour
{
}

public class UIPopupList : MonoBehaviour
{
}
