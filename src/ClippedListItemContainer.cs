/*
 * Swaps the materials of each TextMesh and exPlane under a list item for clipping-shader copies,
 * then gives those copies the owning ClippedScrollList's viewable area and world-to-local matrix.
 * Setup runs from Awake and OnEnable, and again from UpdateMaterialProperties or UpdateClipping
 * while the parent list is still unknown. It only goes ahead once GetScrollList returns a
 * ClippedScrollList. Created materials are pooled, so renderers with the same texture and shader
 * name reuse one material. UpdateClipping rebuilds every material from the current children and
 * destroys the previous set afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClippedListItemContainer : UIListItemContainer
{
    private const string SHADER_FOR_EX2D = "AlienShooter-EX/GUI/Clipping For Sprite(ex2D)";
    private const string SHADER_FOR_TEXTMESH = "AlienShooter-EX/GUI/Clipping For TextMesh";
    private const string SHADER_FOR_BLINK = "AlienShooter-EX/GUI/Clipping For Sprite blink effect(ex2D)";

    private bool m_appliedClipping = false;

    /// <summary>
    /// Set once AddClippingTarget has run. InitializeClipping resets it while the texture table is
    /// empty, so an item whose first pass found no textured renderer retries on the next call.
    /// </summary>
    private bool m_initClipping = false;
    private ClippedScrollList m_clippedScrollList = null;
    /// <summary>
    /// Items sharing a texture and shader share one clip material, so each distinct pair gets only
    /// one new material.
    /// </summary>
    private Dictionary<Texture2D, Material> m_textureToClipMaterialTable = new Dictionary<Texture2D, Material>();
    /// <summary>
    /// Every clip material this item created. UpdateMaterialProperties pushes clip values to each
    /// entry, and UpdateClipping destroys them all on rebuild.
    /// </summary>
    private List<Material> m_clipMaterialList = new List<Material>();

    protected override void Awake()
    {
        base.Awake();

        InitializeClipping();
	}

    public override void OnEnable()
    {
        base.OnEnable();

        InitializeClipping();
    }

    public void UpdateMaterialProperties()
    {
        // With no list found yet, it tries setup instead. Setup ends in AddClippingTarget, which
        // calls back here, so the values are still pushed once the list is found.
        if (null == m_clippedScrollList)
        {
            InitializeClipping();
            return;
        }

        // The rectangle spans from the list's local origin to viewableArea, paired with the list's
        // world-to-local matrix; e.g. a viewable area of (300, 200) gives (0, 0, 300, 200).
        Vector4 clipRect = new Vector4(0.0f, 0.0f, m_clippedScrollList.viewableArea.x, m_clippedScrollList.viewableArea.y);
        foreach (Material mat in m_clipMaterialList)
        {
            mat.SetVector("_ClipRect", clipRect);
            mat.SetMatrix("_ClipMatrix", m_clippedScrollList.transform.worldToLocalMatrix);
        }
    }

    protected void AddClipMaterial(Texture2D txt, Material mat)
    {
        // The table is keyed by texture only, so when a second shader is used for the same texture
        // it keeps the first material, while the list still records both.
        if (!m_textureToClipMaterialTable.ContainsKey(txt))
        {
            m_textureToClipMaterialTable.Add(txt, mat);
        }

        if (m_clipMaterialList.IndexOf(mat) == -1)
        {
            m_clipMaterialList.Add(mat);
        }
    }

    protected void ApplyClipMaterial(Renderer renderer, string shaderName)
    {
        if (null != renderer && null != renderer.sharedMaterial)
        {
            Texture2D oldTexture = renderer.sharedMaterial.mainTexture as Texture2D;
            // A renderer whose material has no Texture2D main texture keeps its material and is
            // not clipped.
            if (null != oldTexture)
            {
                // Reuse is found by scanning the list on both texture and shader name, not through
                // the table.
                Material clipMaterial = m_clipMaterialList.Find(mat => mat.mainTexture == oldTexture && mat.shader.name == shaderName);
                if (null == clipMaterial)
                {
                    clipMaterial = new Material(Shader.Find(shaderName));
                    clipMaterial.mainTexture = oldTexture;
                    // The renderer's current material properties are copied onto the clip-shader
                    // material so its shared values carry over.
                    clipMaterial.CopyPropertiesFromMaterial(renderer.sharedMaterial);
                    renderer.sharedMaterial = clipMaterial;

                    AddClipMaterial(oldTexture, clipMaterial);
                }
                else
                {
                    renderer.sharedMaterial = clipMaterial;
                }
            }
        }
    }

    protected void InitializeClipping()
    {
        // GetScrollList is queried again on each call until a ClippedScrollList turns up; a plain
        // UIScrollList leaves the reference null and clipping off.
        if (null == m_clippedScrollList && null != GetScrollList())
        {
            if (GetScrollList() is ClippedScrollList)
            {
                m_clippedScrollList = GetScrollList() as ClippedScrollList;
            }        
        }
        
        if (null != m_clippedScrollList)
        {
            if (m_textureToClipMaterialTable.Count == 0)
            {
                m_initClipping = false;
            }
            
            if (!m_initClipping)
            {
                m_initClipping = true;
                AddClippingTarget(gameObject);
            }
        }
    }

    public void UpdateClipping()
    {
        if (null == m_clippedScrollList)
        {
            InitializeClipping();
        }
        else
        {
            // The old materials are set aside before the clear because renderers still point at
            // them, and ApplyClipMaterial copies their properties into fresh materials. Only after
            // that are they destroyed.
            List<Material> oldClipMaterials = new List<Material>(m_clipMaterialList);
            m_textureToClipMaterialTable.Clear();
            m_clipMaterialList.Clear();
            // Marked as initialized so a later InitializeClipping does not run a second pass over
            // the children.
            m_initClipping = true;
            AddClippingTarget(gameObject);
            foreach (Material oldMat in oldClipMaterials)
            {
                Destroy(oldMat);
            }
        }
    }

    protected void AddClippingTarget(GameObject go)
    {
        // Passing true includes inactive children, so hidden parts of the item get clip materials
        // before they appear.
        TextMesh[] tmArray = go.GetComponentsInChildren<TextMesh>(true);
        foreach (TextMesh tm in tmArray)
        {
            ApplyClipMaterial(tm.renderer, SHADER_FOR_TEXTMESH);
        }

        exPlane[] exArray = go.GetComponentsInChildren<exPlane>(true);
        foreach (exPlane ex in exArray)
        {
            // Sprites with a ClippedBlinkEffectHelper get the blink variant of the clip shader;
            // all other exPlanes get the plain sprite one.
            ClippedBlinkEffectHelper blinkEffectHelper = ex.GetComponent<ClippedBlinkEffectHelper>();
            if (null != blinkEffectHelper)
            {
                ApplyClipMaterial(ex.renderer, SHADER_FOR_BLINK);
            }
            else
            {
                ApplyClipMaterial(ex.renderer, SHADER_FOR_EX2D);
            }
        }

        // Newly created materials start without clip values, so they are pushed here right away.
        UpdateMaterialProperties();
    }
}
