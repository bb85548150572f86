public class GF {
    /// <summary>
    /// Calls are removed, argument evaluation included, unless TRACE_ON is defined where the call
    /// is compiled.
    /// </summary>
    [System.Diagnostics.Conditional("TRACE_ON")]
    public static void Log( bool condition, object message ) {
        if( condition )UnityEngine.Debug.Log( message );
    }
}
public class DebugMesh{
	/// <summary>
	/// Calls, argument evaluation included, are compiled out unless USE_DEBUG_MESH is defined.
	/// </summary>
	[System.Diagnostics.Conditional("USE_DEBUG_MESH")]
	public void	CreateMesh( UnityEngine.GameObject rootObject, UnityEngine.Rect rect, UnityEngine.Color color, float z = 0 ){
		UnityEngine.MeshFilter   filter   = rootObject.AddComponent<UnityEngine.MeshFilter>();
		UnityEngine.MeshRenderer renderer = rootObject.AddComponent<UnityEngine.MeshRenderer>();
		filter.mesh = CreatePlaneMesh( rect, z );
		renderer.material  = CreateStandardMaterial( color );
	}
	private static UnityEngine.Mesh CreatePlaneMesh( UnityEngine.Rect rect, float z ) {
		UnityEngine.Mesh mesh = new UnityEngine.Mesh();
		// The back quad repeats the front positions in mirrored order, so its triangles wind the
		// other way and the rect shows from both sides.
		mesh.vertices = new UnityEngine.Vector3[]
		{   
			// 表
			new UnityEngine.Vector3( rect.xMin, rect.yMin, z ),
			new UnityEngine.Vector3( rect.xMax, rect.yMin, z ),
			new UnityEngine.Vector3( rect.xMax, rect.yMax, z ),
			new UnityEngine.Vector3( rect.xMin, rect.yMax, z ),
			// 裏
			new UnityEngine.Vector3( rect.xMax, rect.yMin, z ),
			new UnityEngine.Vector3( rect.xMin, rect.yMin, z ),
			new UnityEngine.Vector3( rect.xMin, rect.yMax, z ),
			new UnityEngine.Vector3( rect.xMax, rect.yMax, z ),
		};
		mesh.uv = new UnityEngine.Vector2[]
		{
			// 表
			new UnityEngine.Vector2( 0, 0 ),
			new UnityEngine.Vector2( 1, 0 ),
			new UnityEngine.Vector2( 1, 1 ),
			new UnityEngine.Vector2( 0, 1 ),
			// 裏
			new UnityEngine.Vector2( 0, 0 ),
			new UnityEngine.Vector2( 1, 0 ),
			new UnityEngine.Vector2( 1, 1 ),
			new UnityEngine.Vector2( 0, 1 ),
		};
		mesh.triangles = new int[]
		{
			0, 1, 2, 0, 2, 3, // 表
			4, 5, 6, 4, 6, 7, // 裏
		};
		// Faces share no vertices, so each side gets its own normal.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		return mesh;
	}
	private static UnityEngine.Material CreateStandardMaterial( UnityEngine.Color color ) {
		// Shader.Find returns a shader only if "Standard" is included in the build.
		return new	UnityEngine.Material( UnityEngine.Shader.Find( "Standard" )) {
			color = color
		};
	}
}
class DebugParam : UnityEngine.MonoBehaviour {
    private static DebugParam instance;

    [UnityEngine.SerializeField]
    public bool isDisableAnimatorObjectUpdate = false;
    
    public void Awake(){
    }
    
    public static bool IsDisableAnimatorObjectUpdate{ get{
		return false;
    }}
}
