// Replacement for the third-party sprite batcher (SpriteManager and Sprite) that the scripts build
// on: every sprite is a quad in one shared mesh, kept in the vertex, UV, colour and triangle
// arrays that LinkedSpriteManager pushes to the mesh before the camera renders. Written from its
// callers, with only the members they use.
using System.Collections;
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
	public Material material;
	public Mesh mesh = new Mesh();
	public ArrayList activeBlocks = new ArrayList();
	public ArrayList activeBillboards = new ArrayList();

	protected internal Vector3[] vertices = new Vector3[0];
	protected internal Vector2[] UVs = new Vector2[0];
	protected internal Color[] colors = new Color[0];
	protected int[] triIndices = new int[0];

	protected internal bool vertCountChanged;
	protected internal bool uvsChanged;
	protected internal bool colorsChanged;
	protected bool updateBounds;
	protected bool autoUpdateBounds;

	/// <summary>
	/// Adds a quad of width x height world units centred on the client's position, showing the
	/// sheet cell whose lower-left pixel and size are given.
	/// </summary>
	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
	{
		int first = vertices.Length;
		System.Array.Resize(ref vertices, first + 4);
		System.Array.Resize(ref UVs, first + 4);
		System.Array.Resize(ref colors, first + 4);
		int triangle = triIndices.Length;
		System.Array.Resize(ref triIndices, triangle + 6);
		int[] corners = { 0, 2, 1, 0, 3, 2 };
		for (int i = 0; i < corners.Length; i++)
		{
			triIndices[triangle + i] = first + corners[i];
		}

		Sprite sprite = new Sprite(this, client.transform, first, width, height);
		sprite.uvDimensions = PixelCoordToUVCoord(pixelWidth, pixelHeight);
		sprite.lowerLeftUV = PixelCoordToUVCoord(leftPixelX, bottomPixelY);
		sprite.SetColor(new Color(1, 1, 1, 1));
		sprite.Transform();
		(billboarded ? activeBillboards : activeBlocks).Add(sprite);
		vertCountChanged = true;
		return sprite;
	}

	public Vector2 PixelCoordToUVCoord(int x, int y)
	{
		return new Vector2(x / (float)material.mainTexture.width, y / (float)material.mainTexture.height);
	}
}

public class Sprite
{
	private Vector2 mLowerLeftUV;
	private bool mHidden;

	public SpriteManager manager;
	public Transform clientTransform;
	public Vector2 uvDimensions;
	// Vertex indices of the corners: upper-left, lower-left, lower-right, upper-right.
	public int mv1, mv2, mv3, mv4;
	// Corner offsets from the client's position.
	public Vector3 v1, v2, v3, v4;

	public Sprite(SpriteManager manager, Transform client, int firstVertex, float width, float height)
	{
		this.manager = manager;
		clientTransform = client;
		mv1 = firstVertex;
		mv2 = firstVertex + 1;
		mv3 = firstVertex + 2;
		mv4 = firstVertex + 3;
		v1 = new Vector3(-width / 2, height / 2, 0);
		v2 = new Vector3(-width / 2, -height / 2, 0);
		v3 = new Vector3(width / 2, -height / 2, 0);
		v4 = new Vector3(width / 2, height / 2, 0);
	}

	public Vector2 lowerLeftUV
	{
		get { return mLowerLeftUV; }
		set
		{
			mLowerLeftUV = value;
			Vector2[] uvs = manager.UVs;
			uvs[mv1] = new Vector2(value.x, value.y + uvDimensions.y);
			uvs[mv2] = value;
			uvs[mv3] = new Vector2(value.x + uvDimensions.x, value.y);
			uvs[mv4] = new Vector2(value.x + uvDimensions.x, value.y + uvDimensions.y);
			manager.uvsChanged = true;
		}
	}

	/// <summary>
	/// A hidden sprite's quad is collapsed to a point, so it covers nothing.
	/// </summary>
	public bool hidden
	{
		get { return mHidden; }
		set
		{
			mHidden = value;
			Transform();
		}
	}

	/// <summary>
	/// Recomputes the quad from the client's position.
	/// </summary>
	public void Transform()
	{
		Vector3[] vertices = manager.vertices;
		Vector3 position = clientTransform.position;
		vertices[mv1] = mHidden ? Vector3.zero : position + v1;
		vertices[mv2] = mHidden ? Vector3.zero : position + v2;
		vertices[mv3] = mHidden ? Vector3.zero : position + v3;
		vertices[mv4] = mHidden ? Vector3.zero : position + v4;
	}

	public void SetColor(Color color)
	{
		Color[] colors = manager.colors;
		colors[mv1] = color;
		colors[mv2] = color;
		colors[mv3] = color;
		colors[mv4] = color;
		manager.colorsChanged = true;
	}
}
