/*
 * Plays the assigned clip once and destroys its own GameObject when the clip's length has passed,
 * so each notification removes itself.
 */
using UnityEngine;

public class SimpleNoti : MonoBehaviour 
{
  public AnimationClip m_animationClip;
  private Animation m_animation;

  void Awake()
  {
    m_animation = animation;
  }

  protected virtual void Start()
  {
    m_animation.Play(m_animationClip.name);

    Invoke("SelfDestruct", m_animationClip.length);
  }

  private void SelfDestruct()
  {
    Object.Destroy(gameObject);
  }

}
