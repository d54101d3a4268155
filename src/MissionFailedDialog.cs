/*
 * Holds the dialog at zero scale from Awake until Start restores its initial scale.
 */
using UnityEngine;

public class MissionFailedDialog : AnimatedDialog
{
    protected override void Awake()
    {
        base.Awake();

        this.m_transform.localScale = Vector3.zero;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        this.m_transform.localScale = this.m_initScale;
    }
}
