/*
 * Builds a hanging pendulum at start: a chain of link children, each hinged to the body above it,
 * with the first hinged to this object's own Rigidbody2D. A hanging object is then hinged to the
 * lowest link and pushed sideways once. Every fixed update adds a horizontal force scaled by the
 * hanging object's own horizontal velocity. CCFixedUpdate relies on hangingObject, which CCStart
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCHangingObject : CCObject {
    [CCMapProperty(true)]
    public int length = 5;
    [CCMapProperty(true)]
    public float pendulumVelocity;
    [CCMapProperty(true)]
    public float startVelocity;

    public GameObject linkPrefab;
    public GameObject hangingObjectPrefab;

    public float anchorHeight = 0.6f;

    List<GameObject> links;
    GameObject hangingObject;

    private Rigidbody2D LastRigidBody2D
    {
        get
        {
            return this.LastLink.GetComponent<Rigidbody2D>();
        }
    }
    private GameObject LastLink
    {
        get
        {
            // With no links yet, or when length is 0 or less, this falls back to this object, so
            // the hanging object hinges directly to it.
            return links != null && links.Count > 0 ? links[links.Count - 1] : gameObject;
        }
    }

    public override void CCStart()
    {
        base.CCStart();
        buildLinks();
        createHangingObject();
        // The impulse grows with chain length: length 5 and startVelocity 2 give a force of 12.
        hangingObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(startVelocity * (length + 1), 0f));
    }

    void buildLinks()
    {
        if (length > 20)
        {
            Debug.Log("HangingObject was longer than 20! Was trimmed due to stability issues with chains longer than 20.");
            length = 20;
        }

        for (int i = 0; i < length; i++)
        {
            if (i == 0)
            {
                createFirstLink();
            }
            else
            {
                createLink();
            }
        }
    }

    GameObject createFirstLink()
    {
        // The list is created here, so the first link must come before any call to the
        // parameterless createLink.
        links = new List<GameObject>();
        return createLink(GetComponent<Rigidbody2D>());
    }

    GameObject createLink(Rigidbody2D parent)
    {
        GameObject link = createChild(linkPrefab);
        link.GetComponent<HingeJoint2D>().connectedBody = parent;
        links.Add(link);
        return link;
    }

    GameObject createLink()
    {
        return createLink(LastRigidBody2D);
    }

    GameObject createHangingObject()
    {
        hangingObject = createChild(hangingObjectPrefab);
        HingeJoint2D hingeJoint = hangingObject.AddComponent<HingeJoint2D>();
        hingeJoint.anchor = new Vector2(0, anchorHeight);
        hingeJoint.connectedBody = LastRigidBody2D;
        return hangingObject;
    }

    GameObject createChild(GameObject prefab)
    {
        GameObject child = Instantiate(prefab, getNewPrefabPosition(prefab), transform.rotation);
        child.transform.SetParent(transform);
        // Joints only swing bodies that are not kinematic.
        child.GetComponent<Rigidbody2D>().isKinematic = false;
        return child;
    }

    Vector3 getNewPrefabPosition(GameObject prefab)
    {
        float y;
        if (prefab.GetComponent<BoxCollider2D>() != null)
        {
            // Each new child sits one collider height below the last: last y 0 and size.y 0.5
            // place it at -0.5.
            y = LastLink.transform.position.y - prefab.GetComponent<BoxCollider2D>().size.y;
        }
        else
        {
            y = LastLink.transform.position.y;
        }
        return new Vector3(LastLink.transform.position.x, y, LastLink.transform.position.z);
    }

    public override void CCFixedUpdate()
    {
        // A positive pendulumVelocity pushes along the current horizontal motion and amplifies the
        // swing, while a negative one opposes it.
        Vector2 force = new Vector2(hangingObject.GetComponent<Rigidbody2D>().GetRelativePointVelocity(Vector2.zero).x * pendulumVelocity, 0f);
        hangingObject.GetComponent<Rigidbody2D>().AddForce(force);
    }
}
