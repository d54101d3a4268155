/*
 * A fade panel whose most recently awakened instance is exposed statically, reset to null when any
 * FadeFrame is destroyed.
 */
using UnityEngine;

public class FadeFrame : FadePanel
{
    private static FadeFrame s_instance = null;
    public static FadeFrame Instance { get { return s_instance; } }

	protected override void Awake ()
    {
        base.Awake();
        
        s_instance = this;
	}

    protected override void Start()
    {
        base.Start();
    }
	
    protected override void OnDestroy()
    {
        base.OnDestroy();
        s_instance = null;
    }
}
