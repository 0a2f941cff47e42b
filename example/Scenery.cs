using UnityEngine;

/// <summary>Scenery the scenes share: blank trees whose parts are drawn in order.</summary>
public static class Scenery
{
	public static GameObject Tree(float x, float y)
	{
		GameObject tree = Scenes.Thing("Tree", x, y);
		tree.AddComponent<Tree>();
		GameObject trunk = Scenes.Thing("Trunk", 0, 0, tree.transform);
		trunk.AddComponent<SpriteRenderer>().sortingOrder = 0;
		GameObject branches = Scenes.Thing("Branches", 0, 1.5f, tree.transform);
		branches.AddComponent<SpriteRenderer>().sortingOrder = 1;
		Scenes.Thing("Snow", 0, 0.5f, branches.transform).AddComponent<SpriteRenderer>().sortingOrder = 2;
		return tree;
	}
}
