/*
 * Builds a VirualDom tree that mirrors a GameObject hierarchy depth-first, giving each node the
 * object's name, path, Show state and a fresh Guid ID. GenGameObjectTree turns such a tree back
 * into new objects named with a leading underscore.
 */
using System;
using UnityEngine;

public class ReactManager
{
	GameObject goTree;
	VirualDom root;

	public ReactManager(GameObject goTree){
		this.goTree = goTree;
		root = parseGameObjectTree (goTree);
	}

	VirualDom parseGameObjectTree(GameObject go){
		VirualDom vd = new VirualDom ();
		vd.Name = go.name;
		vd.Path = go.GetPath ();
		vd.State = VirualDomState.Show;
		vd.ID = Guid.NewGuid ().ToString ();

		for (var i = 0; i < go.transform.childCount; i++) {
			vd.AddChild(parseGameObjectTree(go.transform.GetChild(i).gameObject));
		}

		return vd;
	}

	GameObject GenGameObjectTree(VirualDom vd){
		var go = new GameObject ();

		go.name = "_" + vd.Name;

		vd.GetChildren ().ForEach (e => {
			var childGo = GenGameObjectTree(e);
			childGo.transform.parent = go.transform;
		});

		return go;
	}
}
