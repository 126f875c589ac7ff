/*
 * Drives a network-controlled bot each frame from the input and state data received for it. It
 * mirrors facing, picks the lower-body animation and footstep sound, switches weapons, fires,
 * throws grenades, then moves the bot toward the received position. Update animates before
 * syncing, so the animation reads the isMoving value set by the previous frame's sync.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AIController))]
public class BotNetworkBehaviour : ExtendBehaviour2D
{
	[HideInInspector]
	public AIController aiController;
	private float distance;
	private Vector3 dest;
	private bool isMoving;

	public override void Awake()
	{
		this.aiController = base.GetComponent<AIController>();
		base.Awake();
	}

	private void OnEnable()
	{
		// Sets facing directly rather than calling Flip, so a re-enabled bot starts with the
		// received facing.
		if (this.aiController.onlineBotInfo != null)
		{
			this.aiController.IsFacingRight = this.aiController.onlineBotInfo.inputData.isFacingRight;
		}
	}

	private void Update()
	{
		this.ProcessInputForAnim();
		this.SyncPosition();
	}

	public void ProcessInputForAnim()
	{
		if (this.aiController.IsDead())
		{
			return;
		}
		if (this.aiController.IsFacingRight != this.aiController.onlineBotInfo.inputData.isFacingRight)
		{
			this.aiController.Flip();
		}
		if (this.aiController.onlineBotInfo.inputData.isJumped)
		{
			if (!this.aiController.jump)
			{
				this.aiController.lowerBodyAnimation.CrossFade("Jump", 0.2f);
			}
		}
		else if (this.isMoving)
		{
			// Footsteps start only when the bot is within sound range and the volume is above
			// zero, and stop once it leaves range.
			if (!this.aiController.footStep.isPlaying)
			{
				if (GameController.Instance.InRangeSound(this.transform.position) && (float)ProfileManager.settingProfile.soundVolume > 0f)
				{
					this.aiController.footStep.Play();
				}
			}
			else if (!GameController.Instance.InRangeSound(this.transform.position))
			{
				this.aiController.footStep.Stop();
			}
			this.aiController.lowerBodyAnimation.CrossFade("Run", 0.2f);
		}
		else
		{
			if (this.aiController.footStep.isPlaying)
			{
				this.aiController.footStep.Stop();
			}
			this.aiController.lowerBodyAnimation.CrossFade("Idle", 0.55f);
		}
		if (this.aiController.onlineBotInfo.inputData.gunIndex != this.aiController.gunIndex)
		{
			this.aiController.SwitchWeapon();
		}
		if (this.aiController.onlineBotInfo.inputData.isFired)
		{
			this.aiController.GunScript.StartFire();
			// For these weapons the flag is cleared, so StartFire runs once per received fire
			// input; other weapons keep firing while the flag stays set.
			if (this.aiController.GunScript.type == WeaponType.KNIFE || this.aiController.GunScript.type == WeaponType.GUN_SNIPER || this.aiController.GunScript.type == WeaponType.GUN_TANK || this.aiController.GunScript.type == WeaponType.PISTOL)
			{
				this.aiController.onlineBotInfo.inputData.isFired = false;
			}
		}
		else
		{
			this.aiController.GunScript.StopFire();
		}
		if (this.aiController.onlineBotInfo.inputData.isThrowGrenade)
		{
			this.aiController.ThrowNade(this.aiController.onlineBotInfo.inputData.axisX, this.aiController.onlineBotInfo.inputData.axisY);
		}
	}

	public void SyncPosition()
	{
		if (!this.aiController.IsDead())
		{
			this.dest = this.aiController.onlineBotInfo.stateData.position.Vector3();
			this.distance = (this.dest - this.transform.position).magnitude;
			// A gap above 0.05 units counts as moving.
			this.isMoving = (this.distance > 0.05f);
			// Gaps under 5 units are smoothed with physics made kinematic; larger ones snap
			// straight to the destination.
			if ((double)this.distance < 5.0)
			{
				if (!this.rigidbody2D.isKinematic)
				{
					this.rigidbody2D.isKinematic = true;
				}
				float d;
				if (GameManager.Instance.currentLatency < 100L)
				{
					if (GameManager.Instance.currentLatency > 0L)
					{
						// The smoothing rate grows with latency: at 32 it is 32^0.2 × 4 = 8, and
						// just under 100 it is about 10.
						d = (float)(Math.Pow((double)GameManager.Instance.currentLatency, 0.20000000298023224) * 4.0);
					}
					else
					{
						d = 10f;
					}
				}
				else
				{
					d = 10f;
				}
				// With a rate of 8 at 60 fps, each frame closes about 13% of the remaining gap.
				this.transform.position = Vector3.Lerp(this.transform.position, this.dest, d * Time.deltaTime);
			}
			else
			{
				this.transform.position = this.dest;
			}
		}
		else
		{
			// When dead, dest is no longer refreshed, so the bot holds the last position received
			// while alive.
			this.transform.position = this.dest;
		}
	}
}
