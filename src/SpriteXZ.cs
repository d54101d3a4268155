using UnityEngine;

[AddComponentMenu("[ElviRix]/Alien Shooter/Ex2d Extensions/SpriteXZ")]
public class SpriteXZ : exSprite
{
    private static Vector2 DEFAULT_PPF_SCALE = new Vector2(0.02f, 0.02f);

    //=======================================================================
    //																	ETC
    //=======================================================================
    protected new void Awake()
    {
        // Set default render values
        base.Awake();
        renderer.castShadows = false;
        renderer.receiveShadows = false;

        // Set default ppf scale.
        ppfScale = SpriteXZ.DEFAULT_PPF_SCALE;

        // Disable texture offet.
        useTextureOffset = false;

        // Set default rotation.
        transform.rotation = Quaternion.LookRotation(Vector3.up);
    }
}
