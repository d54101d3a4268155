/*
 * Shield buff whose Activate, Inactivate and Update only call Buff's versions, so it lasts until
 * Buff's once-a-second duration check fails. Clone goes through the copy constructor, which copies
 * just the Buff fields.
 */
using UnityEngine;

public class ShieldBuff : Buff
{
    public Effect m_effect = null;
	public float m_validTime;
	private float m_activateTime;

    public ShieldBuff()
    {
    }

    public ShieldBuff(Buff src) : base(src)
    {
    }

    public override Buff Clone()
    {
        return new ShieldBuff(this);
    }

    public override bool Activate(Creature creature)
    {
        if (!base.Activate(creature))
        {
            return false;
        }

        return true;
    }

	public override void Inactivate(Creature creature)
	{
		base.Inactivate(creature);
	}
	
	public override bool Update(float curTime, Creature creature)
	{
		if (!base.Update(curTime, creature))
		{
			return false;
		}

		return true;
	}

}
