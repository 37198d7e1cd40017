// Stand-in for 2D Toolkit's tile map (tk2dTileMap, tk2dTileMapData, tk2dRuntime.TileMap): not the toolkit's code, only the members the scripts call, answered from plain fields.
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	public class TileInfo
	{
	}

	public class LayerInfo
	{
		public bool generateCollider;
		public bool skipMeshGeneration;
	}

	public class Layer
	{
		public GameObject gameObject;
		// Tile ids, row by row: tiles[y * map width + x]; -1 is empty.
		public int[] tiles;
	}
}

public class tk2dTileMapData
{
	public Vector3 tileSize = Vector3.one;
	public Vector3 tileOrigin;
	// Indexed by tile (sprite) id.
	public tk2dRuntime.TileMap.TileInfo[] tileInfo;
	public tk2dRuntime.TileMap.LayerInfo[] Layers;
}

public class tk2dTileMap : MonoBehaviour
{
	public class TilemapPrefabInstance
	{
		public int x, y, layer;
		public GameObject instance;
	}

	public int width = 128;
	public int height = 128;
	public tk2dTileMapData data = new tk2dTileMapData();
	public tk2dRuntime.TileMap.Layer[] Layers = new tk2dRuntime.TileMap.Layer[0];
	public List<TilemapPrefabInstance> TilePrefabsList = new List<TilemapPrefabInstance>();
	public tk2dSpriteCollectionData spriteCollection;

	public tk2dSpriteCollectionData SpriteCollectionInst { get { return spriteCollection; } }

	public int GetTile(int x, int y, int layer)
	{
		if (Layers == null || layer < 0 || layer >= Layers.Length || Layers[layer] == null) return -1;
		if (x < 0 || x >= width || y < 0 || y >= height) return -1;
		int[] tiles = Layers[layer].tiles;
		int index = y * width + x;
		if (tiles == null || index >= tiles.Length) return -1;
		int raw = tiles[index];
		// The toolkit keeps flip/rotation flags in the top byte of a stored tile.
		return raw == -1 ? -1 : raw & 0x00ffffff;
	}

	public tk2dRuntime.TileMap.TileInfo GetTileInfoForTileId(int tileId)
	{
		tk2dRuntime.TileMap.TileInfo[] infos = data != null ? data.tileInfo : null;
		if (infos == null || tileId < 0 || tileId >= infos.Length) return null;
		return infos[tileId];
	}

	// World position of the tile's corner.
	public Vector3 GetTilePosition(int tileX, int tileY)
	{
		Vector3 size = data != null ? data.tileSize : Vector3.one;
		Vector3 origin = data != null ? data.tileOrigin : Vector3.zero;
		Vector3 local = new Vector3(tileX * size.x + origin.x, tileY * size.y + origin.y, 0);
		return transform.TransformPoint(local);
	}
}
