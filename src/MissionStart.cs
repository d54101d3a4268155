/*
 * Plays the object's default animation once at Start, then destroys the object after that clip's
 * length.
 */
using UnityEngine;

public class MissionStart : MonoBehaviour
{
    private Animation m_animation;

    void Awake()
    {
        this.m_animation = base.animation;
    }

    // Use this for initialization
    void Start()
    {
        this.m_animation.Play();

        Invoke("SelfDestroy", this.m_animation.clip.length);
    }

    void SelfDestroy()
    {
        Destroy(this.gameObject);
    }
}
