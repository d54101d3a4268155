/*
 * Keeps the idle clip at full weight every frame.
 */
using UnityEngine;

public class MannequinAnimationController : HeroAnimationController {
	protected override void Update() {
		base.Update();
		
		m_animation[m_clips[(int)CLIP.IDLE].name].weight = 1f;
	}
}
