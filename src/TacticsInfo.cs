/*
 * Represents a tactics item, which is equipped and does not wear down, with a required type read
 * after the base fields. IsAvailableDelegate reports, as an error code, whether the target meets
 * the condition for ATTR, SUPPORTER, RESURRECTION and TURRET; every other type passes. UseDelegate
 * performs the effect for the type. It either adds an attribute buff to the target, resurrects it,
 * or spawns the main prefab at the target's position and rotation as a grenade, decoy, helper or
 * bomb. Grenade and decoy strength is the local player's level times the item's POW attribute.
 */
using UnityEngine;
using System;
using System.Xml;

public class TacticsInfo : ItemInfo
{
    public enum Type
    {
        ATTR = 0,
        RESURRECTION,
        GRENADE,
        BOMB,
        SUPPORTER,
        TURRET,
        COLLECTOR,
        DECOY,

        _COUNT,
        _INVALID,
    };

    // info
    public Type m_type;

    public TacticsInfo()
    {
    }

    public override bool IsType(int type)
    {
        return (int)m_type == type;
    }

    public override bool Load(XmlAttributeCollection attrCollection)
    {
        if (false == base.Load(attrCollection))
        {
            return false;
        }

        // Unlike the mineral loader, a missing or empty type throws here rather than becoming a
        // default.
        m_type = (Type)Enum.Parse(typeof(Type), attrCollection["type"].Value);

        return true;
    }
    
    public override string GetSubTypeString()
    {
        return string.Empty;
    }
    
// USE DELEGATE
    private bool UseAttributes(Creature target)
    {
        // m_maxDurability is passed as the buff's second argument, and the subprefab name becomes
        // the buff name, which IsAvailableAttributes also uses to detect a repeat.
        AttrBuff buff = new AttrBuff(m_attributes, (float)m_maxDurability);
        buff.m_name = m_subPrefab;

        target.AddBuff(buff);

        return true;
    }

    private bool UseGrenade(Creature target)
    {
        Transform trHuman = target.m_transform;
        GameObject go = GetPrefab();
        GameObject grenadeGo = ObjectPoolManager.Spawn(go, trHuman.position, trHuman.rotation);
        if (null != grenadeGo)
        {
            Grenade grenade = grenadeGo.GetComponent<Grenade>();
            if (null != grenade)
            {
                // Strength example: POW 12 at player level 3 gives 36; with no POW attribute the
                // strength is 0. Returns false when either the spawn or the Grenade component is
                // missing.
                float terms = 0f;
                foreach (Attr terms2 in m_attributes)
                {
                    if (terms2.m_type == Attr.Type.POW)
                    {
                        terms = terms2.m_value;
                        break;
                    }
                }
                grenade.SetInfo(LocalPlayer.Instance.m_hostileLayerMask, LocalPlayerInfo.Instance.Level * terms);
                return true;
            }            
        }

        return false;
    }

    /// <summary>
    /// Uses the same helper setup as the permanent collector; COLLECTOR tactics also go through
    /// this method.
    /// </summary>
    private bool UseSupporter(Creature target)
    {
        Transform trHuman = target.m_transform;
        GameObject go = ObjectPoolManager.Spawn(GetPrefab(), trHuman.position, trHuman.rotation);
        if (null != go)
        {
            Helper helper = go.GetComponent<Helper>();
            helper.SetDefaultAttributes(m_maxDurability, m_attributes);
            helper.SetLevel(LocalPlayerInfo.Instance.Level);
            helper.Activate();

            return true;
        }
        
        return false;
    }

    private bool UseResurrection(Creature target)
    {
        target.Resurrection();
        
        return true;
    }

    private bool UseTurret(Creature target)
    {
        Transform trHuman = target.m_transform;
        GameObject go = ObjectPoolManager.Spawn(GetPrefab(), trHuman.position, trHuman.rotation);
        if (null != go)
        {
            Helper helper = go.GetComponent<Helper>();
            helper.SetDefaultAttributes(m_maxDurability, m_attributes);
            helper.SetLevel(LocalPlayerInfo.Instance.Level);
            helper.Activate();
            
            return true;
        }

        return false;
    }

    private bool UseDecoy(Creature target)
    {
        Transform trHuman = target.m_transform;
        GameObject go = ObjectPoolManager.Spawn(GetPrefab(), trHuman.position, trHuman.rotation);
        if (null != go)
        {
            // Power is the player level times the first POW value, or zero when there is none.
            float power = 0f;
            Decoy decoy = go.GetComponent<Decoy>();
            foreach (Attr terms in m_attributes)
            {
                if (terms.m_type == Attr.Type.POW)
                {
                    power = terms.m_value;
                    break;
                }
            }
            decoy.Activate(LocalPlayerInfo.Instance.Level * power, LocalPlayer.Instance.m_hostileLayerMask);
            
            return true;
        }

        return false;
    }

// ITEM DELEGATE
    public override bool IsEquipType()  { return true; }
    public override bool IsUniqueType() { return false; }
    public override bool IsDurabilityType() { return false; }

    /// <summary>
    /// Each case returns its method's own success flag. BOMB succeeds whenever the pool spawns
    /// anything, and ATTR and RESURRECTION always succeed. Values without a case, such as _COUNT
    /// and _INVALID, return false.
    /// </summary>
    public override bool UseDelegate(Creature target)
    {
        Type type = m_type;
        switch (type)
        {
        case Type.ATTR:         return UseAttributes(target);
        case Type.GRENADE:      return UseGrenade(target);
        case Type.SUPPORTER:    return UseSupporter(target);
        case Type.RESURRECTION: return UseResurrection(target);
        case Type.TURRET:       return UseTurret(target);
        case Type.DECOY:        return UseDecoy(target);
        // A collector is a helper spawned like the supporter; a bomb's prefab bombs around the user.
        case Type.COLLECTOR:    return UseSupporter(target);
        case Type.BOMB:         return null != ObjectPoolManager.Spawn(GetPrefab(), target.m_transform.position, target.m_transform.rotation);
        default:
            return false;
        }
    }

    /// <summary>
    /// A fresh buff is built only to ask the target whether an equal buff under the subprefab name
    /// is already applied; if it is, the result is ERROR_ALREADY_APPLIED.
    /// </summary>
    private int IsAvailableAttributes(Creature target)
    {
        AttrBuff buff = new AttrBuff(m_attributes, (float)m_maxDurability);
        if (target.IsAppliedBuff(m_subPrefab, buff))
        {
            return ERROR_ALREADY_APPLIED;
        }

        return ERROR_NONE;
    }

    /// <summary>
    /// The check is global through Supporter.IsActivated, and the target is not consulted.
    /// </summary>
    private int IsAvailableSupporter(Creature target)
    {
        if (Supporter.IsActivated())
        {
            return ERROR_ALREADY_USED;
        }

        return ERROR_NONE;
    }

    /// <summary>
    /// Resurrection is allowed only on a target that is not live.
    /// </summary>
    private int IsAvailableResurrection(Creature target)
    {
        if (target.IsLive())
        {
            return ERROR_NOT_CONDITION;
        }

        return ERROR_NONE;
    }

    /// <summary>
    /// The turret spawns at the target's current position, so installability is checked at that
    /// same point; a refusal maps to ERROR_OVERRAPPED_RANGE.
    /// </summary>
    private int IsAvailableTurret(Creature target)
    {
        Vector3 position = target.m_transform.position;
        if (false == AutoTurret.IsInstallable(position))
        {
            return ERROR_OVERRAPPED_RANGE;
        }

        return ERROR_NONE;
    }

    public override int IsAvailableDelegate(Creature target)
    {
        Type type = m_type;
        switch (type)
        {
        case Type.ATTR:         return IsAvailableAttributes(target);
        case Type.SUPPORTER:    return IsAvailableSupporter(target);
        case Type.RESURRECTION: return IsAvailableResurrection(target);
        case Type.TURRET:       return IsAvailableTurret(target);
        // GRENADE, BOMB, DECOY and COLLECTOR have no condition and always pass.
        default:                return ERROR_NONE;
        }
    }
};
