/*
 * Marks a scene spot where a player appears, giving that object's world position and rotation.
 */
using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour
{
    public enum Type : int
    {
        DEFAULT = 0,
        SPECIFIC = 1
    }

    /// <summary>
    /// 自身に割り当てられたトランスフォームコンポーネント v0.1
    /// </summary>
    private Transform m_transform;
    public PlayerSpawnPoint.Type m_type = PlayerSpawnPoint.Type.SPECIFIC;

    /// <summary>
    /// スポーン座標
    /// </summary>
    public Vector3 Position { get { return m_transform.position; } }

    /// <summary>
    /// スポーン方向
    /// </summary>
    public Quaternion Rotation { get { return m_transform.rotation; } }

    /// <summary>
    /// 開始処理 v0.1
    /// </summary>
    private void Awake()
    {
        // Cached here, so reading Position or Rotation before Awake runs throws a null reference.
        m_transform = transform;
    }
}
