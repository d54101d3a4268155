/*
 * Base operator for weapons. It listens for the pad's reload message while it exists and delays
 * switch-on by one fixed update through a coroutine before calling DelayedSwitchOn. It adds the
 * animation controller's trigger frames to each operation and routes bullet count and consumption
 * to the driving creature when one is set.
 */
using UnityEngine;
using System.Collections;

public abstract class WeaponOperator : MechOperator
{
	protected float m_latestTriggerAnimationTime = 0;
	protected int m_weaponGrade = 0;
	
	protected abstract void DelayedSwitchOn ();

	protected override void Awake ()
	{
		base.Awake ();

        // - 监听武器重置换弹消息
        Messenger.AddListener(Weapon.MESSAGE_WEAPON_RELOAD, OnForceReload);
	}

    protected override void OnDestroy()
    {
        // - 取消监听武器重置换弹消息
        Messenger.RemoveListener(Weapon.MESSAGE_WEAPON_RELOAD, OnForceReload);
    }

	public void SetGrade (int grade)
	{
		m_weaponGrade = grade;
	}

	public override float OnOperated ()
	{
		float frame = base.OnOperated ();

		if (null != m_animationController)
			frame += m_animationController.OnTrigger ();

		return frame;
	}

	IEnumerator _SwitchOn ()
	{
		yield return new WaitForFixedUpdate ();
		DelayedSwitchOn ();
	}

	public override void SwitchOn ()
	{

		StartCoroutine ("_SwitchOn");
	}

	public override void SwitchOff ()
	{
		StopCoroutine ("_SwitchOn");
		base.SwitchOff ();
	}

    /// <summary>
    /// Empty by default; subclasses override it to react to the reload button.
    /// </summary>
    public virtual void OnForceReload()
    {

    }

	/// <summary>
	/// Returns the animation controller's reload time for the given default, or 0 when there is no
	/// animation controller.
	/// </summary>
	public override float OnStartReload (float defaultReloadingTime) 
	{
		float reloadingTime = 0;
		if (0 >= reloadingTime) {
			if (null != m_animationController)
				reloadingTime = m_animationController.OnStartReload (defaultReloadingTime);
		}

		return reloadingTime;
	}
	
	public override void OnEndReload ()
	{
		if (null != m_animationController)
			m_animationController.OnEndReload ();
	}

	public override int ConsumeBullet ()
	{
		if (null != m_driver)
			return m_driver.ConsumeBullet ();

		return base.ConsumeBullet ();
	}
	public override int GetBulletsCount ()
	{
		if (null != m_driver)
			return m_driver.GetBulletsCount ();

		return base.GetBulletsCount ();
	}
}
