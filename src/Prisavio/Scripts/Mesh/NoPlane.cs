/*
 * Builds a flat grid mesh on the XZ plane with mColums by mRows vertices spaced mSize apart. The
 * build happens once, guarded by mIsBuilt, either from Create or in Awake or Start depending on
 * mIsBuildOnAwake. Vertices are stored column by column (index = column * mRows + row), an order
 * that GetVertIndex, GetColumnX and SetUVScale all depend on. The verts and uvs setters push new
 * arrays straight into the mesh.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Mesh/NoPlane")]

public class NoPlane : MonoBehaviour
{
	public enum TriangleDir
	{
		kLeftRight,
		kRightLeft
	};
	
	public bool mIsBuildOnAwake = false;
	public int mColums = 0;
	public int mRows = 0;
	public float mSize = 1.0f;
	public TriangleDir mDir;
	
	bool mIsBuilt = false; 
	
	Color[] mColors; 
	MeshFilter mMeshFilter;
	Mesh mMesh;
	Vector2[] mUVs;
	Vector3[] mVerts;
	
	public Mesh mesh
	{
		get
		{
			return mMesh;
		}
	}
	
	public MeshFilter meshFilter
	{
		get
		{
			return mMeshFilter;
		}
	}
	
	public MeshRenderer meshRenderer
	{
		get
		{
			return GetComponent< MeshRenderer >();
		}
	}
	
	public Vector2[] uvs
	{
		get
		{
			return mUVs;
		}
		set
		{
			mUVs = value;
			mMesh.uv = value;
		}
	}
	
	public Vector3[] verts
	{
		get
		{
			return mVerts;
		}
		set
		{
			mVerts = value;
			mMesh.vertices = mVerts;
		}
	}
	
	/// <summary>
	/// AddComponent has already run Awake with mIsBuildOnAwake false, so nothing is built there.
	/// InitMesh then uses the fields set here and sets mIsBuilt, so Start does not rebuild.
	/// </summary>
	public static NoPlane Create( string inName, int inColumns, int inRows, float inQuadSize, TriangleDir inTriangleDir )
	{
		GameObject obj = new GameObject( inName );
		NoPlane plane = obj.AddComponent< NoPlane >();
		
		plane.mColums = inColumns;
		plane.mRows = inRows;
		plane.mSize = inQuadSize;
		plane.mDir = inTriangleDir;
		
		plane.InitMesh();
		
		plane.gameObject.name = inName;
		return plane;
	}
	
	void Awake()
	{
		if ( mIsBuildOnAwake && !mIsBuilt )
			InitMesh();
	}
	
	void Start()
	{
		if ( !mIsBuildOnAwake && !mIsBuilt )
		{
			InitMesh();
		}
	}
	
	/// <summary>
	/// Reads the first vertex of the column, whose x is inColumnIndex * mSize until verts is
	/// replaced.
	/// </summary>
	public float GetColumnX( int inColumnIndex )
	{
		return mVerts[ inColumnIndex * mRows ].x;
	}
	
	public static int GetVertIndex( int inColumn, int inRow, int inRowCount )
	{
		return inColumn * inRowCount + inRow;
	}

	private void InitMesh()
	{
		mIsBuilt = true;
		
		if ( gameObject.GetComponent< MeshRenderer >() == null )
		{
			gameObject.AddComponent< MeshRenderer >();
		}
		
		if ( gameObject.GetComponent< MeshFilter >() == null )
		{
			mMeshFilter = gameObject.AddComponent< MeshFilter >();
		}
		else
		{
			mMeshFilter = gameObject.GetComponent< MeshFilter >();
		}
		
		mMesh = new Mesh();
		
		mMeshFilter.mesh = mMesh;
		
		// Counts below two are raised to two so the grid always has at least one quad; a 0-by-0
		// plane becomes a single 2x2-vertex quad.
		if ( mColums < 2 )
		{
			mColums = 2;
		}
		
		if ( mRows < 2 )
		{
			mRows = 2;
		}
		
		Vector3[] vertices = new Vector3[ mColums * mRows ];

		for ( int X = 0; X < mColums; X++ )
		{
			for ( int Y = 0; Y < mRows; Y++ )
			{
      			vertices[ X * mRows + Y ] 
					= new Vector3( X * mSize, 0, Y * mSize );
			}
		}

		mMesh.vertices = vertices;
		mVerts = vertices;

		int[] triangles = new int[ ( mColums - 1 ) * ( mRows - 1 ) * 6 ];
		
		int vLT, vRT, vLB, vRB, tmpB1, tmpB2;
					
		int triangleIndex = 0;
		for ( int X = 0; X < mColums - 1; X++ )
		{
			for ( int Y = 0; Y < mRows - 1; Y++ )
			{				
				// With mRows = 3 at X=0, Y=0: vLB=0, vRB=1, vLT=vRT=3, tmpB2=4. kLeftRight emits
				// 0,1,3 and 3,1,4, while kRightLeft emits 0,1,4 and 4,3,0, so the quad's diagonal
				// differs between the two.
				vLB = X * mRows + Y;
				vRB = vLB + 1;
				vLT = ( X + 1 ) * mRows + Y;
				vRT = vLT;
				tmpB1 = vRB;
				tmpB2 = vLT + 1;
				
				switch ( mDir )
				{
				case TriangleDir.kLeftRight:
					triangles[ triangleIndex ] 		= vLB;
					triangles[ triangleIndex + 1 ] 	= vRB;
					triangles[ triangleIndex + 2 ] 	= vLT;
					
					triangles[ triangleIndex + 3 ] 	= vRT;
					triangles[ triangleIndex + 4 ] 	= tmpB1;
					triangles[ triangleIndex + 5 ] 	= tmpB2;
					break;
					
				case TriangleDir.kRightLeft:
					triangles[ triangleIndex ] 		= vLB;
					triangles[ triangleIndex + 1 ] 	= vRB;
					triangles[ triangleIndex + 2 ] 	= tmpB2;
					
					triangles[ triangleIndex + 3 ] 	= tmpB2;
					triangles[ triangleIndex + 4 ] 	= vRT;
					triangles[ triangleIndex + 5 ] 	= vLB;
					break;
				}
				
				triangleIndex += 6;
			}
		}
		
		mMesh.triangles = triangles;
		
		// At scale 1, u runs from 0 to mColums-1, giving one UV unit per quad.
		SetUVScale( 1f, 1f );
		
		Vector3[] normals = new Vector3[ mColums * mRows ];
		for ( int i = 0; i < normals.Length; i++ )
		{
			normals[ i ] = new Vector3( 0, 1, 0 );
		}
		
		mColors = new Color[ mVerts.Length ];
		
		for ( int i = 0; i < mColors.Length; i++ )
		{
			mColors[ i ] = Color.black;
		}
		
		mMesh.colors = mColors;
		mMesh.normals = normals;
		
		// Replaces the hand-filled upward normals with ones computed from the triangles.
		mMesh.RecalculateNormals();
		mMesh.Optimize();
	}
	
	/// <summary>
	/// Stretches UVs to 0..1; with 5 columns the u step is 0.25, giving 0, 0.25, 0.5, 0.75, 1.
	/// </summary>
	public void SetUVScaleOneToOne()
	{
		SetUVScale( 1f / ( mColums - 1 ), 1f / ( mRows - 1 ) );
	}
	
	/// <summary>
	/// Needs mMesh to exist, so it can only run after InitMesh.
	/// </summary>
	public void SetUVScale( float inXScale, float inYScale )
	{
		Vector2[] uv = new Vector2[ mColums * mRows ];
		
		int index;
		
		for ( int X = 0; X < mColums; X++ )
		{
			for ( int Y = 0; Y < mRows; Y++ )
			{
				index = X * mRows + Y;
				
				uv[ index ] = new Vector2( X * inXScale, Y * inYScale );
			}
		}

		mMesh.uv = uv;
		mUVs = uv;
	}
}
