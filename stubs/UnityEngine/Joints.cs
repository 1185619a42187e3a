// Stand-in for Unity's HingeJoint2D: keeps its connection and anchor; nothing is simulated.
namespace UnityEngine
{
	public class HingeJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		public Vector2 anchor { get; set; }
	}
}
