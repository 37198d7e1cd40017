using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Erstellt aus einer TK2dTileMap einen Sprite-Batcher mit MeshColliders.
/// --
/// Nicht vergessen Speichern. Alte Objekte werden entfernt, wenn eine neue TK2DTileMap gefunden wird.
/// </summary>
public class NoTileMap : MonoBehaviour
{
	/// <summary>
	/// Mesh Collider Info um sich zu merken was alles gespeichert werden soll. Jeder MeshCollider wird gespeichert.
	/// </summary>
	[System.Serializable]
	public class MeshColliderInfo
	{
		/// <summary>
		/// Das Game-Object, an dem der MeshCollider übergeben wurde.
		/// </summary>
		public GameObject 				mGameObject;
		
		/// <summary>
		/// Die physikalische Materialdaten.
		/// </summary>
		public PhysicMaterial 			mMaterial;
		
		/// <summary>
		/// Die Dreiecke dieses Mesh Colliders.
		/// </summary>
		public int[]					mTriangles;
		
		/// <summary>
		/// Die Punkte dieses Mesh Colliders.
		/// </summary>
		public Vector3[] 				mVerts;
		
		/// <summary>
		/// Die Normalen dieses Mesh Colliders.
		/// </summary>
		public Vector3[] 				mNormals;
		
		/// <summary>
		/// Standart-Konstruktor. Die Parameter werden sofort als lokale Variablen gespeichert.
		/// </summary>
		public MeshColliderInfo(GameObject inGameObject, MeshCollider inMeshCollider)
		{
			mGameObject 				= inGameObject;
			mMaterial					= inMeshCollider.sharedMaterial;
			mTriangles					= inMeshCollider.sharedMesh.triangles;
			mVerts						= inMeshCollider.sharedMesh.vertices;
			mNormals					= inMeshCollider.sharedMesh.normals;
		}
	}
	
	
	/// <summary>
	/// Alle gespeicherten Mesh Colliders. Wird als lokales Objekt im Editor gespeichert.
	/// </summary>
	[SerializeField]
	private List<MeshColliderInfo> 	mMeshColliderInfos;
	
	/// <summary>
	/// Awake wird aufgerufen sobald das Game-Object erstellt wird. Vor Start().
	/// </summary>
	private void Awake ()
	{
		BuildMeshColliders();
	}
	
	/// <summary>
	/// Die Tilemap ist serialisiert und die Daten für die Colliders sind vorhanden. Hier werden die MeshCollider erzeugt.
	/// </summary>
	private void BuildMeshColliders()
	{
		for(int i=0; i<mMeshColliderInfos.Count; i++)
		{
			MeshCollider temp 						= mMeshColliderInfos[i].mGameObject.GetComponent<MeshCollider>();
		
			if(temp == null)
			{
				temp 								= mMeshColliderInfos[i].mGameObject.AddComponent<MeshCollider>();
			}
			
			if(temp.sharedMesh != null)
			{
				DestroyImmediate(temp.sharedMesh);
			}
		
			//Sofort die Daten rein geben.
			temp.sharedMesh							= new Mesh();
			temp.sharedMesh.vertices 				= mMeshColliderInfos[i].mVerts;
			temp.sharedMesh.triangles 				= mMeshColliderInfos[i].mTriangles;
			temp.sharedMesh.normals 				= mMeshColliderInfos[i].mNormals;
			temp.material 							= mMeshColliderInfos[i].mMaterial;
			temp.sharedMesh.RecalculateBounds();
			temp.sharedMesh.RecalculateNormals();
			temp.sharedMesh.Optimize();
			temp.enabled 							= false;
			temp.enabled 							= true;
		}
	}
	
	/// <summary>
	/// Die "SpriteBatcher" werden erstellt. Mesh Collider werden ausgelesen. Das gesamte wird als 
	/// eigenständiges Game-Object gespeichert. Dieses kann im Editor abgespeichert werden.
	/// </summary>
	public void Save()
	{
		//Suche TileMap
		tk2dTileMap tiledMap					= (tk2dTileMap)FindObjectOfType(typeof(tk2dTileMap));
		
		if(tiledMap == null)
		{
			Debug.LogWarning("NoTileMap: No TileMap found");
			
			return;	
		}
		
		Transform finalTransform				= transform;
		finalTransform.position					= tiledMap.transform.position;
		GameObject tempGameObject				= null;
		
		//Lösche Kindobjekte.
		for(int i=transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
		  
		//Erstelle Zwischenobjekt für alle TilePrefabs
		GameObject tileGameObject			= new GameObject("Prefabs");
		tileGameObject.transform.parent 	= finalTransform;
		
		for(int i=0; i<tiledMap.TilePrefabsList.Count; i++)
  		{
			tk2dTileMap.TilemapPrefabInstance temp		= tiledMap.TilePrefabsList[i];
		
			tempGameObject								= Instantiate(temp.instance) as GameObject;
			tempGameObject.transform.position			= temp.instance.transform.position;
			tempGameObject.transform.rotation			= temp.instance.transform.rotation;
			tempGameObject.transform.parent 			= tileGameObject.transform;
	
			tempGameObject.name							= temp.instance.name;
			int index 									= 0;
			
			//Tk2d hängt immer einen Zusatz hinter den Namen. Hier wird nun "gekürzt".
			for(int j=0; j<tempGameObject.name.Length; j++)
			{
				if(tempGameObject.name[j] == ' ')
				{
					index							= j;
					break;
				}
			}
			
			if(index != 0)
			{
				tempGameObject.name 				= tempGameObject.name.Remove(index, (tempGameObject.name.Length - index));
			}
			
			tk2dRuntime.TileMap.TileInfo currentTileInfo 		= tiledMap.GetTileInfoForTileId(tiledMap.GetTile(temp.x, temp.y, temp.layer));
  		}
		
		
		mMeshColliderInfos					= new List<MeshColliderInfo>();
		Transform passTransform				= null;
		
		for(int i=0; i < tiledMap.Layers.Length; i++)
		{
			//Layer ohne Mesh-Generierung überspringen
			if(!tiledMap.data.Layers[i].skipMeshGeneration)
			{
				int tileCount				= 0;
				
				for(int sx=0; sx < tiledMap.width; ++sx)
				{
	      			for (int sy = 0; sy < tiledMap.height; ++sy)
					{
	        			if (tiledMap.GetTile(sx, sy, i) != -1)
						{
		          			tileCount++;
						}
	      			}
	   			}
				
				if(tileCount > 0)
				{
					//Erstelle Root-Objekt
					tempGameObject			= new GameObject(tiledMap.Layers[i].gameObject.name);
					Vector3 position		= tiledMap.transform.position;
					
					tempGameObject.transform.position	= tiledMap.Layers[i].gameObject.transform.position;
					tempGameObject.transform.parent		= finalTransform;
					
					//Erstelle "Prefab"
					tk2dStaticSpriteBatcher	mesh		= tempGameObject.AddComponent<tk2dStaticSpriteBatcher>();
					mesh.batchedSprites					= new tk2dBatchedSprite[tileCount];
					tileCount							= 0;
				
					//Erstelle Sprite-Batcher
					for(int x = 0; x < tiledMap.width; x++)
					{
	      				for(int y = 0; y < tiledMap.height; y++)
						{
							int tile					= tiledMap.GetTile(x, y, i);
	        				
							if(tile != -1)
							{
			  					tk2dBatchedSprite tileBatchedSprite 	= new tk2dBatchedSprite();
			          			tileBatchedSprite.spriteCollection 		= tiledMap.SpriteCollectionInst;
			          			tileBatchedSprite.spriteId 				= tile;
			  		  			position								= tiledMap.GetTilePosition(x, y);
			          			tileBatchedSprite.relativeMatrix.SetTRS(position, Quaternion.identity, Vector3.one);
			  		  			mesh.batchedSprites[tileCount] 			= tileBatchedSprite;
			  		  			tileCount++;
							}
	      				}
	   				}
		
					bool ge						= tiledMap.data.Layers[i].generateCollider;
					mesh.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
					mesh.Build();
					
					//Rekonstruiere die Mesh-Collider im Sprite-Batcher
					if(ge)
					{	
						//Durchlaufe alle Kindobjekte des Layers.
						for (int c = 0; c < tiledMap.Layers[i].gameObject.transform.childCount; c++)
						{	
				    		passTransform				= tiledMap.Layers[i].gameObject.transform.GetChild(c);
				    
				    		if(passTransform.gameObject.GetComponent<MeshCollider>() != null)
							{
				    		    tempGameObject				= new GameObject("Col");
				    		    tempGameObject.transform.parent		= mesh.transform;
								tempGameObject.transform.position	=  passTransform.transform.position;
				    		    mMeshColliderInfos.Add(new MeshColliderInfo(tempGameObject, passTransform.GetComponent<MeshCollider>()));
				    		}
						}
					}
				}
			}
		}
	}
}
