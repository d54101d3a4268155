/*
 * A panel that adds nothing to the base enable behaviour.
 */
using UnityEngine;

public class RankingPanel : Panel
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}
}
