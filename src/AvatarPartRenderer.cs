/*
 * Builds a character's visible parts from prefab skinned meshes. SetUpRenderers creates one holder
 * object per AvatarParts value. ApplyRenderer clears a part's holder and fills it with copies of
 * the part's component renderers, each with a new material and with its bones rebound to this
 * avatar's skeleton by name. Materials made with the built-in shaders are kept in partMats, so
 * setting Burnt swaps them between burnt and normal shaders. Cover flags are stored and reapplied
 * whenever hair, face accessory or body is rebuilt, and one effect per part is tracked for Show
 * and Hide.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class AvatarPartRenderer : MonoBehaviour
{
	[SerializeField] private Shader diffuseShader;
	[SerializeField] private Shader transparentShader;

	
	[SerializeField] private Shader diffuseBurntShader;
	[SerializeField] private Shader transparentBurntShader;
	
	[SerializeField] private Texture defaultTexture;
	
	// IMPORTANT: Do not change value of the next fields!!!
	[HideInInspector] public GameObject[]   rendererHolders;
	/// <summary>
	/// One tracked effect per part, indexed by the part's enum value and sized by SetUpRenderers.
	/// </summary>
	[HideInInspector] public AvatarPartEffect[]   partEffectHolders;
	[HideInInspector] public bool           isUseHighPoly;
	
	/// <summary>
	/// Keyed by renderer name, so a later renderer with the same name replaces the earlier entry.
	/// Only materials built from this class's own shaders are stored, which keeps
	/// replacement-shader materials out of the burnt swap.
	/// </summary>
	private Dictionary<string, Material>   partMats = new Dictionary<string, Material>();
	private GameObject   renderersParent;
	/// <summary>
	/// Skeleton used for rebinding: every active descendant whose lowercase name contains "joint"
	/// or "bip".
	/// </summary>
	private Transform[]  avatarBones;
	
	/// <summary>
	/// Last requested cover states, reapplied after the matching part is rebuilt so a new mesh does
	/// not undo them.
	/// </summary>
	private bool armsCovered;
	private bool legsCovered;
	private bool faceAccessoryCovered;
	private bool hairCovered;
	
	[HideInInspector] private bool burnt;
	
	/// <summary>
	/// Stored bone data, keyed by strings built from the part name, the renderer name and a suffix.
	/// </summary>
	protected Hashtable tempBones;
	
	/// <summary>
	/// Shared by all instances and looked up once, on the first renderer applied while the value is
	/// still -1.
	/// </summary>
	private static int playerLayer = -1;
	private static int racketLayer = -1;
	
	private void Destroy ()
	{
		partMats = null;
	}


	public AvatarPartRenderer Init (bool p_isUseHighPoly = true)
	{
		isUseHighPoly = p_isUseHighPoly;
		if (avatarBones == null || avatarBones.Length == 0) {
			GetAvatarBones ();
		}
		
		return this;
	}
	
	public bool Burnt
	{
		set
		{
			burnt = value;
			UpdateBurntParts();
		}
		get
		{
			return burnt;
		}
	}

	
	/// <summary>
	/// A material on either transparent shader stays transparent and takes its burnt or plain
	/// variant. Every other stored material is set to the diffuse pair, whatever its current
	/// shader.
	/// </summary>
	private void UpdateBurntParts ()
	{
		foreach (KeyValuePair<string, Material> mat in partMats) {
			if (mat.Value == null) {
				continue;
			}

			if (mat.Value.shader == transparentShader || mat.Value.shader == transparentBurntShader)
			{
				if (burnt) {
					mat.Value.shader = transparentBurntShader;
				} else {
					mat.Value.shader = transparentShader;
				}
			}
			else
			{
				if (burnt) {
					mat.Value.shader = diffuseBurntShader;
				} else {
					mat.Value.shader = diffuseShader;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only once, while no parent exists; later calls do nothing even if count differs. Holder
	/// i is named after the AvatarParts value i, for example "HairRenderers", so count should cover
	/// every part index used later.
	/// </summary>
	public void SetUpRenderers (int count)
	{
		if (renderersParent == null) {
			partEffectHolders = new AvatarPartEffect [count];
		
			renderersParent = new GameObject ("RendererHolder");
			renderersParent.transform.parent = transform;
			renderersParent.transform.localPosition = Vector3.zero;
	
			rendererHolders = new GameObject [count];
			for (int i = 0; i < count; i++) {
				rendererHolders [i] = new GameObject (System.Enum.GetName (typeof(AvatarParts), (AvatarParts)i) + "Renderers");
				rendererHolders [i].transform.parent = renderersParent.transform;
				rendererHolders [i].transform.localPosition = Vector3.zero;
			}
		}
	}
	
	public void RemoveRenderer (AvatarParts p)
	{
		GameObject rendererHolder = rendererHolders [(int)p];
		// GetComponentsInChildren lists parents before their children, so the reverse loop below
		// destroys the deepest objects first and skips the holder itself.
		Transform[] children = rendererHolder.transform.GetComponentsInChildren<Transform> (true);
		SkinnedMeshRenderer[] listOfActualRenderers = rendererHolder.GetComponentsInChildren<SkinnedMeshRenderer> (true);
		
		if (partEffectHolders[(int)p] != null)
		{
			partEffectHolders[(int)p].CallDestroy();
			partEffectHolders[(int)p] = null;
		}
		
		for (int i = 0; i < listOfActualRenderers.Length; i++) {
			// Reading .material gives the renderer's own material instance, so each one made in
			// ApplyRenderer is destroyed along with its object.
			DestroyImmediate (listOfActualRenderers [i].material);
		}
		
		for (int i = children.Length - 1; i >= 0; i--) {
			if (children [i] != rendererHolder.transform) {
				DestroyImmediate (children [i].gameObject);
			}
		}
	}
	
	public void ApplyRenderer (AvatarPart p)
	{
		if (p.part == AvatarParts.FacialHair) {
			return;
		}
		
		if (avatarBones == null || avatarBones.Length == 0) {
			GetAvatarBones ();
		}
		
		// The high-poly list is used only when this avatar allows it and the part has one;
		// otherwise the normal list is used.
		List<AvatarPartComponent> components = (!isUseHighPoly || !p.isHavingHighPoly) ? p.components : p.componentsHighPoly;
		if (components == null || components.Count == 0) {
			return;
		}
		
		GameObject rendererHolder = rendererHolders [(int)p.part];
		SkinnedMeshRenderer newRenderer = null;
		
		// Any previous contents of the holder are torn down first, in the same order as
		// RemoveRenderer but leaving the part effect in place.
		Transform[] children = rendererHolder.transform.GetComponentsInChildren<Transform> (true);
		SkinnedMeshRenderer[] oldRenderers = rendererHolder.GetComponentsInChildren<SkinnedMeshRenderer> (true);
		for (int j = 0; j < oldRenderers.Length; j++) {
			DestroyImmediate (oldRenderers [j].material);
		}
		for (int j = children.Length-1; j>=0; j--) {
			if (children [j] != rendererHolder.transform) {
				DestroyImmediate (children [j].gameObject);
			}
		}

		Transform[] newBones;
		int index;
		for (int i = 0; i < components.Count; i++) {
			
			newRenderer = Instantiate (components [i].skinnedMeshRenderer);
			// Instantiate adds a "(Clone)" suffix. Cutting at the first '(' restores the prefab
			// name, which the partMats key and the HHL, "arms" and "legs" name checks depend on.
			newRenderer.name =  newRenderer.name.Substring(0, newRenderer.name.IndexOf('('));
			if (components[i].hairHatLayer) {
				newRenderer.name += "HHL";
			}

			newRenderer.transform.parent = rendererHolder.transform;
			
			// Texture order: replacementTexture first, then the prefab material's main texture,
			// then defaultTexture.
			Texture tex = null;
			if (components[i].replacementTexture != null) {
				tex = components[i].replacementTexture;
			} else {
				if (newRenderer.sharedMaterial.mainTexture == null) {
					tex = defaultTexture;
				} else {
					tex = newRenderer.sharedMaterial.mainTexture;
				}
			}
			
			if (components[i].replacementShader != null) {
				newRenderer.material = new Material (components[i].replacementShader);
			} else {
				// The shader is picked from the component's transparent flag and the current burnt
				// state, so a part applied while burnt already looks burnt.
				newRenderer.material = new Material (!components [i].transparent ? (burnt ? diffuseBurntShader : diffuseShader) : (burnt ? transparentBurntShader : transparentShader));
			}
			
			// The latest material with a given name is tracked, so a reapplied part replaces the
			// material of the renderer it replaced.
			if (components[i].replacementShader == null) {
				partMats[newRenderer.name] = newRenderer.material;
			}
			
			// Only the first colour set is read. If it is null, the three colour channels fall
			// back to fixed TennisColors values.
			if (p.colourSets[0] == null) {
				
				newRenderer.material.SetColor ("_ColorR",  TennisColors.red);
				newRenderer.material.SetColor ("_ColorG", TennisColors.lime);
				newRenderer.material.SetColor ("_ColorB", TennisColors.blue);
				
			} else {
				
				newRenderer.material.SetColor ("_ColorR", p.colourSets[0].colour1);
				newRenderer.material.SetColor ("_ColorG", p.colourSets[0].colour2);
				newRenderer.material.SetColor ("_ColorB", p.colourSets[0].colour3);
			}
							
			
			newRenderer.material.mainTexture = tex;

			// Each source bone is matched by name against the avatar skeleton. When there is no
			// match, a copy is grafted onto the skeleton and the bone list is rescanned, so later
			// lookups find the copy and do not add it again.
			newBones = new Transform [newRenderer.bones.Length];
			for (int k = 0; k < newBones.Length; k++) {
				index = FindBoneIndex (newRenderer.bones [k].name);
				if (index >= 0) {
					newBones [k] = avatarBones [index];
				} else {
					newBones[k] = AddNewBone(newRenderer.bones[k]);
					GetAvatarBones();
				}
			}
			newRenderer.bones = newBones;

			// When the root bone has no match, the prefab's root bone reference is left unchanged.
			index = newRenderer.rootBone == null ? -1 : FindBoneIndex (newRenderer.rootBone.name);
			if (index >= 0) {
				newRenderer.rootBone = avatarBones [index];
			}
			
			if (playerLayer == -1)
			{
				playerLayer = LayerMask.NameToLayer("Player");
				racketLayer = LayerMask.NameToLayer("Racket");
			}
			
			if (p.part == AvatarParts.Racket)
			{
				newRenderer.gameObject.layer = racketLayer;
			}
			else
			{
				newRenderer.gameObject.layer =  playerLayer;
			}
			
			if (components[i].useReplacementTexture && components[i].replacementTexture != null) {
				tex = components[i].replacementTexture;
			}
			
			// Components with useReplacementTexture get an AvatarPartAdditions holding the
			// texture. Eye sprites also get the blink settings and a reference to this renderer.
			if (components[i].useReplacementTexture) {
				newRenderer.gameObject.AddComponent<AvatarPartAdditions>();
				AvatarPartAdditions apa = newRenderer.gameObject.GetComponent<AvatarPartAdditions>();
				apa._myTexture = components[i].replacementTexture;
				
				if (components[i].eyeSprite) {
					
					apa.blink = true;
					apa._myRenderer = newRenderer;
					apa._uvTieX = 4;
					apa._uvTieY = 1;
					apa._fps = 20;
					newRenderer.material.mainTextureScale = new Vector2(0,1);
				}
			}
		}
		
		// Cover states are reapplied only for the part just rebuilt.
		if (p.part == AvatarParts.Hair) 
		{
			CoverHair(hairCovered);
		}
		
		if (p.part == AvatarParts.FaceAccessory) 
		{
			CoverFace(faceAccessoryCovered);
		}
		
		if (p.part == AvatarParts.Body) 
		{
			CoverTorso(armsCovered, legsCovered);
		}
		
		AddPartEffectFromPrefab(p.partEffect, p.part);
	}
	
	public void AddPartEffectFromPrefab(GameObject p_effect, AvatarParts p_part)
	{
		if (p_effect == null)
			return;
			
		AddPartEffect(Instantiate(p_effect), p_part);
	}
	
	/// <summary>
	/// A prefab with no AvatarPartEffect is destroyed and ignored. Otherwise any earlier effect for
	/// the part is destroyed first. The new one is attached to its named bone, or to this transform
	/// when no bone matches, and hidden unless autoStart is set.
	/// </summary>
	protected void AddPartEffect(GameObject p_effect, AvatarParts p_part)
	{
		if (p_effect == null)
			return;
		
		AvatarPartEffect partEffect = p_effect.GetComponent<AvatarPartEffect>();
		if (partEffect == null)
		{
			Destroy(p_effect);
			return;
		}
		
		if (partEffectHolders[(int)p_part] != null)
		{
			partEffectHolders[(int)p_part].CallDestroy();
			partEffectHolders[(int)p_part] = null;
		}
		
		Transform parentBone = FindBone(partEffect.parentBone);
		partEffect.Init(parentBone != null ? parentBone : transform);
		
		if (!partEffect.autoStart)
		{
			partEffect.Hide();
		}
		
		partEffectHolders[(int)p_part] = partEffect;
	}
	
	public void ShowPartEffect (AvatarParts p_part, bool p_show = true)
	{
		if (partEffectHolders[(int)p_part] == null)
			return;
			
		if (p_show)
		{
			partEffectHolders[(int)p_part].Show();
		}
		else
		{
			partEffectHolders[(int)p_part].Hide();
		}
	}
	
	/// <summary>
	/// Walks up from the source bone until its parent's name matches an avatar bone, then creates a
	/// new object with that name under the matched bone, copying world position and rotation and
	/// local scale. The copy is made of the bone whose parent matched, which may be an ancestor of
	/// the bone passed in. Null is returned when no ancestor matches.
	/// </summary>
	private Transform AddNewBone(Transform bone)
	{
		if (bone.parent == null) {
			return null;
		}
		int parentBoneIndex = FindBoneIndex(bone.parent.name);
		if (parentBoneIndex < 0) {
			return AddNewBone(bone.parent);
		}
		
		Transform parentBone = avatarBones[parentBoneIndex];
		
		GameObject result = new GameObject();	
		result.transform.parent = parentBone;
		result.name = bone.name;
		
		result.transform.position = bone.position;
		result.transform.rotation = bone.rotation;
		result.transform.localScale = bone.localScale;
		
		return result.transform;
	}
	
	/// <summary>
	/// Names are compared without any prefix up to the first ':' and ignoring case, so "Rig:Spine"
	/// matches "spine". Returns the first match, or -1.
	/// </summary>
	private int FindBoneIndex (string bone)
	{
		if (bone.IndexOf(':') > -1) {
			bone = bone.Substring(bone.IndexOf(':') + 1);
		}
		bone = bone.ToLower ();
		
		string tempBone;
		for (int i = 0; i < avatarBones.Length; i++) {
			tempBone = avatarBones [i].name;
			if (tempBone.IndexOf(':') > -1) {
				tempBone = tempBone.Substring(tempBone.IndexOf(':') + 1);
			}
			
			if (tempBone.ToLower () == bone) {
				return i;
			}
		}
		return -1;
	}
	
	public Transform FindBone (string bone)
	{
		int index = FindBoneIndex (bone);
		if (index < 0)
		{
			return null;
		}
		
		return avatarBones [index];
	}
	
	private void GetAvatarBones ()
	{
		avatarBones = transform.GetComponentsInChildren<Transform>().Where(trans => trans.name.ToLower().Contains("joint") || trans.name.ToLower().Contains("bip")).ToArray();
	}
	
	/// <summary>
	/// Renderers whose names end in "HHL" are shown only while hair is covered, and all other hair
	/// renderers only while it is not.
	/// </summary>
	public void CoverHair (bool cover)
	{
		hairCovered = cover;
		
		Transform[] children = rendererHolders[(int)AvatarParts.Hair].GetComponentsInChildren<Transform> (true);
		for (int i = 0; i < children.Length; i++) {
			if (children [i] != rendererHolders [(int)AvatarParts.Hair].transform) {
				if (children [i].name.Contains("HHL"))
				{
					children [i].gameObject.SetActive (cover);
				}
				else
				{
					children [i].gameObject.SetActive (!cover);
				}
				
			}
		}
	}
	
	public void CoverFace (bool cover)
	{
		faceAccessoryCovered = cover;
		
		Transform[] children = rendererHolders[(int)AvatarParts.FaceAccessory].GetComponentsInChildren<Transform> (true);
		for (int i = 0; i < children.Length; i++) {
			if (children [i] != rendererHolders [(int)AvatarParts.FaceAccessory].transform) {
				children [i].gameObject.SetActive (!cover);
			}
		}
	}
	
	/// <summary>
	/// Only children whose names start with "arms" or "legs" are toggled; other body renderers keep
	/// their current state.
	/// </summary>
	public void CoverTorso (bool coverArms, bool coverLegs)
	{
		armsCovered = coverArms;
		legsCovered = coverLegs;
		
		Transform[] children = rendererHolders [(int)AvatarParts.Body].GetComponentsInChildren<Transform> (true);
		for (int i = 0; i < children.Length; i++) {
			if (children [i] != rendererHolders [(int)AvatarParts.Body].transform) {
				if (children [i].name.StartsWith ("arms")) {
					children [i].gameObject.SetActive (!coverArms);
					continue;
				}
				if (children [i].name.StartsWith ("legs")) {
					children [i].gameObject.SetActive (!coverLegs);
					continue;
				}
			}
		}
	}
	
	/// <summary>
	/// Detaches each renderer from its bones and saves them under two keys: one per renderer, for
	/// example "Hair_hairMesh_bones", used for restoring; and one per part, which the last renderer
	/// overwrites. The holder is moved to the root bone's world pose so the unbound mesh stays
	/// where it was.
	/// </summary>
	public void TemporaryRemoveBones(AvatarParts p)
	{
		if (tempBones == null) {tempBones = new Hashtable();}
		
		GameObject rendererHolder = rendererHolders[(int)p];
		if (rendererHolder == null) {
			return;
		}
		
		SkinnedMeshRenderer[] meshs = rendererHolder.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer r in meshs) {
			if (r == null) {
				continue;
			}
			Transform rootBone = r.rootBone;
			Transform[] bones = r.bones;
			
			r.bones = null;
			r.rootBone = null;

			if (rootBone != null) {
				tempBones[string.Empty + p + "_rootBone"] = rootBone;
				tempBones[string.Empty + p + "_" + r.name + "_rootBone"] = rootBone;
				
				r.transform.parent.transform.position = rootBone.transform.position;
				r.transform.parent.transform.rotation = rootBone.transform.rotation;
			}
			
			if (bones != null) {
				tempBones[string.Empty + p + "_bones"] = bones;
				tempBones[string.Empty + p + "_" + r.name + "_bones"] = bones;
			}
		}
	}
	
	/// <summary>
	/// Restores only the keys saved for each renderer by name. Active renderers are switched off
	/// and on again, and inactive ones are left inactive.
	/// </summary>
	public void TemporaryAddBones(AvatarParts p)
	{
		if (tempBones == null) {return;}
		
		GameObject rendererHolder = rendererHolders[(int)p];
		if (rendererHolder == null) {
			return;
		}
		
		SkinnedMeshRenderer[] meshs = rendererHolder.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer r in meshs) {
			if (tempBones.ContainsKey(string.Empty + p + "_" + r.name + "_rootBone")) {
				r.rootBone = (Transform)tempBones[string.Empty + p + "_" + r.name + "_rootBone"];
			}
			if (tempBones.ContainsKey(string.Empty + p + "_" + r.name + "_bones")) {
				r.bones = (Transform[])tempBones[string.Empty + p + "_" + r.name + "_bones"];
			}
			
			if (r.gameObject.activeSelf) {
				r.gameObject.SetActive(false);
				r.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Returns the part-level root bone, which is the one saved by the last renderer that
	/// TemporaryRemoveBones processed, or null if none was saved.
	/// </summary>
	public Transform GetTempBoneTranform(AvatarParts p)
	{
		if (tempBones != null && tempBones.ContainsKey(string.Empty + p + "_rootBone")) 
		{
			return (Transform)tempBones[string.Empty + p + "_rootBone"];
		} 
		
		return null;
	}
}
