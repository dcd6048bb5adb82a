using System;
using UnityEngine;

/// <summary>
/// The prize machine of the PrizeMachine screen (a grid object of type VendingMachine). Enter
/// shows it ready, with no toybox out; SpitOutToyboxAnimation drops a toybox, which opens after
/// toyboxOpenDelay seconds of real time and sends onToyboxOpen.
/// </summary>
public class VendingMachine : MonoBehaviour
{
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private GameObject toybox;
	[SerializeField]
	private float toyboxOpenDelay = 1.5f;

	public Action onToyboxOpen;

	public void Enter()
	{
		toybox.SetActive(false);
		animator.SetTrigger("enter");
	}

	public void SpitOutToyboxAnimation()
	{
		toybox.SetActive(true);
		animator.SetTrigger("spit");
		CoAnimator.Callback(() =>
		{
			toybox.SetActive(false);
			if (onToyboxOpen != null)
			{
				onToyboxOpen();
			}
		}, toyboxOpenDelay, true);
	}
}
