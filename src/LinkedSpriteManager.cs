/*
 * PreRender rebuilds the shared sprite mesh. It moves the vertices of every active sprite, turns
 * billboards toward the main camera, and then pushes only the arrays whose change flags are set.
 * While GameLogic.IsComic is true, the whole update is skipped and the mesh keeps its previous
 * state.
 */
using UnityEngine;

public class LinkedSpriteManager : SpriteManager
{
    private void TransformSprites()
    {
        for (int i = 0; i < activeBlocks.Count; i++)
        {
            ((Sprite)activeBlocks[i]).Transform();
        }
        if (activeBillboards.Count > 0)
        {
            // Each billboard corner offset is rotated into camera space and added to the sprite's
            // world position, so the quad keeps facing the camera.
            Transform cam = Camera.main.transform;
            for (int j = 0; j < activeBillboards.Count; j++)
            {
                Sprite s = (Sprite)activeBillboards[j];
                Vector3 pos = s.clientTransform.position;
                vertices[s.mv1] = pos + cam.TransformDirection(s.v1);
                vertices[s.mv2] = pos + cam.TransformDirection(s.v2);
                vertices[s.mv3] = pos + cam.TransformDirection(s.v3);
                vertices[s.mv4] = pos + cam.TransformDirection(s.v4);
            }
        }
    }
	public void PreRender()
	{
        if (GameLogic.IsComic)
            return;
		TransformSprites();
        mesh.vertices = vertices;
        if (vertCountChanged)
        {
            mesh.uv = UVs;
            mesh.colors = colors;
            mesh.triangles = triIndices;
            vertCountChanged = false;
            uvsChanged = false;
            colorsChanged = false;
        }
        else {
            if (uvsChanged) {
                mesh.uv = UVs;
                uvsChanged = false;
            }
            if (colorsChanged) {
                colorsChanged = false;
                mesh.colors = colors;
            }
            // Don't recalculate bounds all the time, they change very rarely
            if (updateBounds || autoUpdateBounds)
            {
                mesh.RecalculateBounds();
                updateBounds = false;
            }
        }
    }
	
	void Update()
	{
	}
}
