/*
 * Base timed status: Drive counts the remaining time down, calls Start on the first drive and
 * calls End once the time reaches zero.
 */
using UnityEngine;

public class Status
{
	public bool IsStart { get; private set; }
	protected float mLastTime;
	public bool IsEnd{ get; private set; }

	public Status(float lastTime)
	{
		IsStart = false;
		IsEnd = false;
		mLastTime = lastTime;
	}

	/// <summary>
	/// Time is subtracted before Start, so a status created with zero or negative time starts and
	/// ends in the same call.
	/// </summary>
	public virtual void Drive(float elapseTime)
	{
		mLastTime -= elapseTime;
		if(!IsStart)
		{
			Start();
		}

		if(mLastTime <= 0.0f)
		{
			End();
		}
	}

	public virtual void Start()
	{
		IsStart = true;
	}

	public virtual void End()
	{
		IsEnd = true;
	}
}
