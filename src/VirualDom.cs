/*
 * One node of a virtual scene tree, holding a show or hide state, a dirty flag, a property bag and
 * an ordered child list; Dirty, Hide and Show return the node so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class VirualDom {
	public string ID;
	public string Name;
	public string Path;
	public VirualDomState State;
	public Boolean IsDirty;
	Dictionary<string, System.Object> props = new Dictionary<string, object>();
	List<VirualDom> children = new List<VirualDom>();

	public void AddChild(VirualDom vd){
		children.Add (vd);
	}

	public void RemoveChild(VirualDom vd){
		children.Remove (vd);
	}

	public List<VirualDom> GetChildren(){
		return children;
	}

	/// <summary>
	/// Throws KeyNotFoundException for a missing key and InvalidCastException when the stored value
	/// is not a T.
	/// </summary>
	public T GetProp<T>(string key){
		return (T)props [key];
	}

	/// <summary>
	/// Stores the caller's dictionary itself, replacing the whole bag rather than merging into it.
	/// </summary>
	public void SetProp(Dictionary<string, System.Object> props){
		this.props = props;
	}

	public VirualDom GetChild(string name){
		// Returns the first child with that name and throws InvalidOperationException when none
		// matches.
		return children.Where (e => e.Name == name).First ();
	}

	public VirualDom Dirty(){
		IsDirty = true;
		return this;
	}

	public VirualDom Hide(){
		State = VirualDomState.Hide;
		return this;
	}

	public VirualDom Show(){
		State = VirualDomState.Show;
		return this;
	}
}
