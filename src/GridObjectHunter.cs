using System;
using UnityEngine;

/// <summary>
/// A monster that hunts the hero. Once the hero has entered its room, every turnInterval seconds it
/// attacks the hero when next to it, or else steps one cell toward it (along the longer way first,
/// the other way when that cell is taken). Asleep it does nothing; ImmuneToSleep keeps the sleep
/// spell off it.
/// </summary>
[RequireComponent(typeof(GridObject))]
public class GridObjectHunter : MonoBehaviour, IPoolableComponent
{
	public bool ImmuneToSleep;
	public float turnInterval = 1f;

	private float turnTime;
	private float asleepUntil;

	public GridObject gridObject { get { return GetComponent<GridObject>(); } }

	/// <summary>
	/// Does nothing for the given seconds (animator bool "asleep" meanwhile).
	/// </summary>
	public void Sleep(float seconds)
	{
		asleepUntil = Time.time + seconds;
		SetAsleep(true);
	}

	void Update()
	{
		Player hero = PlayerManager.Instance.CurrentPlayer;
		if (gridObject.room == null || gridObject.health.dead || hero == null || hero.room != gridObject.room || hero.gridPos.y < 0 || hero.health.dead)
		{
			return;
		}
		if (asleepUntil > 0f)
		{
			if (Time.time < asleepUntil)
			{
				return;
			}
			asleepUntil = 0f;
			SetAsleep(false);
		}
		turnTime += Time.deltaTime;
		if (turnTime < turnInterval)
		{
			return;
		}
		turnTime = 0f;

		IntVector2 offset = hero.gridPos - gridObject.gridPos;
		if (Math.Abs(offset.x) + Math.Abs(offset.y) == 1)
		{
			gridObject.movement.TryRotateTo(offset);
			gridObject.attack.TryAttack(false);
			return;
		}
		IntVector2 across = new IntVector2(Math.Sign(offset.x), 0);
		IntVector2 along = new IntVector2(0, Math.Sign(offset.y));
		bool acrossFirst = Math.Abs(offset.x) > Math.Abs(offset.y);
		if (!Step(acrossFirst ? across : along))
		{
			Step(acrossFirst ? along : across);
		}
	}

	private bool Step(IntVector2 direction)
	{
		if (direction == new IntVector2(0, 0) || !gridObject.movement.TryMoveTo(gridObject.gridPos + direction))
		{
			return false;
		}
		gridObject.movement.TryRotateTo(direction);
		return true;
	}

	private void SetAsleep(bool asleep)
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetBool("asleep", asleep);
		}
	}

	public void BecomePoolableAndDisable()
	{
	}

	/// <summary>
	/// A reused monster is awake and starts its turns afresh.
	/// </summary>
	public void BecomeActiveFromPool()
	{
		turnTime = 0f;
		asleepUntil = 0f;
	}
}
