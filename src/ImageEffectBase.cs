/*
 * Base for camera image effects. It disables itself if image effects or the assigned shader are
 * unsupported, and it creates a hidden material from the shader on first use.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
[AddComponentMenu ("")]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	private Material m_Material;
	
	protected virtual void Start()
	{
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		
		if (!shader || !shader.isSupported)
			enabled = false;
	}
	
	protected Material material
	{
		get {
			// OnDisable destroys the material, so the next access after re-enabling builds a fresh
			// one.
			if (m_Material == null) {
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}
	
	protected virtual void OnDisable()
	{
			if (m_Material)
				DestroyImmediate(m_Material);
	}
}
