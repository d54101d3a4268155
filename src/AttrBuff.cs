/*
 * Buff that carries a set of attributes. When its HP attribute is valid, activating it heals at
 * once by a percentage of max health. Otherwise it adds the attribute set to the creature's buff
 * list, and Inactivate removes it again. Clone copies the attributes through the copy constructor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AttrBuff : Buff
{
	public SerializableAttributes	m_attributes = new SerializableAttributes();
	private List<Attr>				m_heartbeatAttrs = new List<Attr>();

	public AttrBuff()
	{
	}

	public AttrBuff(Buff src) : base(src)
	{
		if ( src is AttrBuff )
		{
			m_attributes = new SerializableAttributes(((AttrBuff)src).m_attributes);
		}
	}

	public AttrBuff(List<Attr> attrList, float duration)
	{
		m_duration = duration;
		m_attributes = new SerializableAttributes(attrList);
	}

	public Attr this[Attr.Type t]
	{
		get
		{
			return m_attributes[(int)t];
		}
	}

	public override Buff Clone()
	{
		return new AttrBuff(this);
	}

	public override bool Activate(Creature creature)
	{
		if( !base.Activate(creature) )
		{
			return false;
		}

		if ( m_attributes[Attr.Type.HP].IsValid )
		{
			// HP is a percentage of max health; e.g. Value 20 with 500 max adds (int)(500 * 0.2) =
			// 100.
			creature.CurHealthPoint += (int)(creature.MaxHealthPoint * (m_attributes[Attr.Type.HP].Value * 0.01f));
		}
		else
		{
			if (0 < m_duration)
			{
				// Timed buffs record their start time for Buff.Update's expiry check.
				m_activatedTime = Time.time;
			}
			creature.m_buffAttributes.Add(m_attributes);
		}
		
		return true;
	}

    public override void Inactivate(Creature creature)
    {
        base.Inactivate(creature);

        creature.m_buffAttributes.Remove(m_attributes);
    }

	public override void OnImmediatelyApply ()
	{
		base.OnImmediatelyApply();
	}

    public override bool Update(float curTime, Creature creature)
    {
		if ( !base.Update(curTime, creature) )
		{
			return false;
		}

		foreach ( Attr attr in m_heartbeatAttrs )
		{
			// Each heartbeat attribute is applied with weight 1/m_duration, e.g. 0.2 per call for
			// a 5-second buff.
			creature.m_attributes.ApplyAttribute(attr, 1.0f / m_duration);
		}

        return true;
    }
    
}
