/*
 * Sets the background quad's UVs on Awake to a square around zero, sized by x scale, e.g. scale
 * 100 gives -3.5 to 3.5.
 */
using UnityEngine;

public class MapBgCtr : MonoBehaviour
{
    public MeshFilter mf;

    private void Awake()
    {
        //UI bg resize
        Vector2[] uvs = mf.mesh.uv;
        float bound = transform.localScale.x * 0.035f;
        uvs[0] = new Vector2(-bound, -bound);
        uvs[1] = new Vector2(bound, -bound);
        uvs[2] = new Vector2(-bound, bound);
        uvs[3] = new Vector2(bound, bound);
        mf.mesh.uv = uvs;
    }

    public void SetupMe()
    {
    }
}
