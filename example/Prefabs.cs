using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The prefabs that the scripts' public fields hold: templates outside the scene, with the
/// components, colliders, layers, tags and named children the scripts use. Art is blank.
/// </summary>
public static class Prefabs
{
	static GameObject Child(string name, GameObject parent, float x, float y, string tag = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		if(tag != null) go.tag = tag;
		return go;
	}

	static SpriteRenderer Sprite(string name, GameObject parent, float x, float y, string tag = null)
	{
		return Child(name, parent, x, y, tag).AddComponent<SpriteRenderer>();
	}

	/// <summary>A soldier: body, feet and block checks, rank and health marks, and the contact points of its kind.</summary>
	public static GameObject Soldier<T>(string name) where T : Soldier
	{
		GameObject go = EngineHost.Prefab(name);
		go.AddComponent<Animator>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<AudioSource>();
		BoxCollider2D body = go.AddComponent<BoxCollider2D>();
		body.size = new Vector2(0.8f, 1.8f);
		body.offset = new Vector2(0, 0.9f);
		go.AddComponent<NetworkIdentity>();
		go.AddComponent<NetworkAnimator>();
		T soldier = go.AddComponent<T>();

		GameObject torso = Child("torso", go, 0, 1);
		torso.AddComponent<SpriteRenderer>();
		Sprite("coat", torso, 0, 0, "FactionColour");
		Sprite("scarf", torso, 0, 0.4f, "FactionColour2");
		Child("gloveF", torso, 0.5f, 0.3f);
		Child("breath", torso, 0.3f, 0.6f);
		Child(typeof(T) == typeof(Builder) ? "shovelContact" : "bootContact", go, 0.6f, 0.1f);
		Child("groundCheck_fg", go, 0, 0);
		Child("groundCheck_bg", go, 0, 0);
		Child("Hotspot", go, 0, 0.33f);
		Child("blockCheck1", go, 1.2f, 0.5f);
		Child("blockCheck2", go, 1.2f, 1.5f);
		soldier.rankGO = Sprite("Rank", go, 0, 2.4f).gameObject;
		soldier.healthGO = Child("Health", go, 0, 2.1f);
		for(int i = 0; i < 5; i++) Sprite("Heart" + i, soldier.healthGO, i * 0.25f, 0);
		return go;
	}
}
