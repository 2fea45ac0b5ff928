// Stand-in for the Unity engine's 2D joints (Joint2D, DistanceJoint2D, SpringJoint2D): the settings only, no constraint is solved.
namespace UnityEngine
{
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class DistanceJoint2D : Joint2D
    {
    }

    public class SpringJoint2D : Joint2D
    {
    }
}
