/*
 * Initialises the performance manager when the container appears and destroys only this component
 * when it disappears.
 */
using UnityEngine;

public class ConcertPerformanceContainer_Behaviour : Container_Behaviour 
{
	public ConcertPerformanceManager manager=null;

	public override void ContainerDidAppear ()
	{
		manager.Init();
	}

	public override void ContainerDidDisappear ()
	{
		Destroy(this);
	}

}
