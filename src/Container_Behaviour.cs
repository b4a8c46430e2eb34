/*
 * Base class with empty appear and disappear hooks for container subclasses to override.
 */
using UnityEngine;

public class Container_Behaviour : MonoBehaviour {

	#region virtual functions
	public virtual void ContainerDidAppear()
	{
	}

	public virtual void ContainerDidDisappear()
	{
	}

	#endregion
}
