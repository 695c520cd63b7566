// Stand-in for the packed-sprite plugin (PackedSprite, UVAnimation, SPRITE_FRAME): a flat quad with named animations, drawn as state only.
using UnityEngine;

/// <summary>One frame of an animation: its rectangle in the texture, in 0..1 units.</summary>
public class SPRITE_FRAME
{
	public Rect uvs;

	public SPRITE_FRAME(Rect uvs)
	{
		this.uvs = uvs;
	}
}

/// <summary>A named sequence of frames.</summary>
public class UVAnimation
{
	public string name;
	public SPRITE_FRAME[] frames;

	public UVAnimation(string name, params Rect[] frameUvs)
	{
		this.name = name;
		frames = System.Array.ConvertAll(frameUvs, uvs => new SPRITE_FRAME(uvs));
	}

	public SPRITE_FRAME GetFrame(int index)
	{
		return frames[index];
	}
}

/// <summary>
/// A sprite quad whose state lives in its Renderer: spriteSize (width, height), spriteName (the
/// animation playing), enabled (not hidden), material colour and spriteCamera, so the Renderer's
/// bounds and the screen listing follow it.
/// </summary>
public class PackedSprite : MonoBehaviour
{
	public UVAnimation[] animations = new UVAnimation[0];
	public bool pixelPerfect;
	public bool autoResize;

	Renderer Quad
	{
		get
		{
			if (!renderer) gameObject.AddComponent<Renderer>();
			return renderer;
		}
	}

	public float width
	{
		get { return Quad.spriteSize.x; }
		set { SetSize(value, height); }
	}

	public float height
	{
		get { return Quad.spriteSize.y; }
		set { SetSize(width, value); }
	}

	void Awake()
	{
		if (Quad.spriteName == null)
			Quad.spriteName = animations.Length > 0 ? animations[0].name : gameObject.name;
	}

	public UVAnimation GetAnim(string name)
	{
		foreach (UVAnimation anim in animations)
			if (anim.name == name) return anim;
		Debug.Log("PackedSprite " + gameObject.name + " has no animation " + name);
		return null;
	}

	/// <summary>Shows the named animation; with pixelPerfect or autoResize the quad takes the size
	/// of its first frame in texture pixels.</summary>
	public void PlayAnim(string name)
	{
		UVAnimation anim = GetAnim(name);
		if (anim == null) return;
		Quad.spriteName = name;
		Texture texture = Quad.material.mainTexture;
		if ((pixelPerfect || autoResize) && texture)
		{
			Rect uvs = anim.GetFrame(0).uvs;
			SetSize(uvs.width * texture.width, uvs.height * texture.height);
		}
	}

	public void SetSize(float width, float height)
	{
		Quad.spriteSize = new Vector2(width, height);
	}

	public void Hide(bool hide)
	{
		Quad.enabled = !hide;
	}

	public void SetColor(Color color)
	{
		Quad.material.color = color;
	}

	public void SetCamera(Camera camera)
	{
		Quad.spriteCamera = camera;
	}
}
